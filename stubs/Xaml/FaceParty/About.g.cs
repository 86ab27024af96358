// Stand-in for what the phone's XAML compiler generates from About.xaml; keep it in step with that file.
using System.Windows.Controls;
using FaceParty.Localization;

namespace FaceParty
{
    public partial class About
    {
        internal Grid LayoutRoot;
        internal StackPanel TitlePanel;
        internal Grid ContentPanel;
        internal Button RateButton;
        internal Button EmailButton;

        public void InitializeComponent()
        {
            LayoutRoot = new Grid();
            TitlePanel = new StackPanel();
            ContentPanel = new Grid();
            // Content: what the binding to the LocalizedStrings resource gives.
            RateButton = new Button { Content = Strings.title_rate_and_review };
            RateButton.Click += Rate_Click;
            EmailButton = new Button { Content = Strings.about_page_email };
            EmailButton.Click += emailus_Click;
        }
    }
}
