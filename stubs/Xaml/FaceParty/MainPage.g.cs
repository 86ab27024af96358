// Stand-in for what the phone's XAML compiler generates from MainPage.xaml; keep it in step with that file.
using Microsoft.Phone.Controls;
using UIFramework.Controls;

namespace FaceParty
{
    public partial class MainPage
    {
        internal Panorama MainPanorama;
        internal PanoramaItem AddPhotoItem;
        internal StateImageButton AddButton;
        internal StateImageButton HelpButton;
        internal StateImageButton AboutButton;
        internal PanoramaItem RecentListItem;
        internal PhotoListPanel RecentList;

        public void InitializeComponent()
        {
            MainPanorama = new Panorama();
            AddPhotoItem = new PanoramaItem();
            AddButton = new StateImageButton();
            AddButton.Click += AddButton_Click;
            HelpButton = new StateImageButton();
            HelpButton.Click += HelpButton_Click;
            AboutButton = new StateImageButton();
            AboutButton.Click += AboutButton_Click;
            RecentListItem = new PanoramaItem();
            RecentList = new PhotoListPanel();
        }
    }
}
