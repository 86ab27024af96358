// Stand-in for what the phone's XAML compiler generates from Help.xaml; keep it in step with that file.
using System.Windows.Controls;

namespace FaceParty
{
    public partial class Help
    {
        internal Grid LayoutRoot;

        public void InitializeComponent()
        {
            LayoutRoot = new Grid();
        }
    }
}
