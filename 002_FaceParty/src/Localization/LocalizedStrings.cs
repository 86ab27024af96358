/*
 * Exposes one shared Strings resource instance through a property so that XAML bindings can reach
 * localized text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace FaceParty.Localization
{
    public class LocalizedStrings
    {
        public Strings LocalizedResources
        {
            get { return localizedresources; }
        }

        /// <summary>
        /// Created once per LocalizedStrings instance and never replaced, so every binding reads
        /// the same object.
        /// </summary>
        private Strings localizedresources = new Strings();
    }
}
