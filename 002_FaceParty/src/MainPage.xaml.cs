/*
 * Start page that lists recent photos and starts editing a photo. A photo comes from the phone's
 * chooser, from a picture token in the query string, or from the recent list, and each path hands
 * it to the shared PhotoManager before navigating to the edit page. The page binds the recent list
 * to PhotoManager.Photos and rebinds whenever the manager raises PropertyChanged.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FaceParty.Common;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using UIFramework.Controls;
using UIFramework.Framework;
using UIFramework.Photo;

namespace FaceParty
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Read once when the page is constructed, so App must already have loaded Persistence in
        /// its Launching or Activated handler.
        /// </summary>
        private Persistence persistence = (Application.Current as App).Persistence;

        private Stream chosenPhoto;

        /// <summary>
        /// Static so that another page can set it before navigating back here; OnNavigatedTo reads
        /// it once and clears it.
        /// </summary>
        public static bool IsBackFromFaceDetectionFailed { get; set; }

        public MainPage()
        {
            InitializeComponent();
            InitRecentList();
            IsBackFromFaceDetectionFailed = false;
        }

        /// <summary>
        /// Blocks a second chooser from opening while one is still showing; it is cleared when the
        /// chooser completes.
        /// </summary>
        private bool isChoosing = false;
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (isChoosing)
                return;

            isChoosing = true;
            var task = new PhotoChooserTask();
            task.ShowCamera = true;
            task.Completed += (s, res) =>
            {
                isChoosing = false;
                // A cancel alone just closes quietly; only a cancel that carries an
                // InvalidOperationException shows the duplicate message.
                if (res.TaskResult == TaskResult.Cancel && (res.Error is InvalidOperationException))
                {
                    // user is trying to add an existed photo
                    MessageBox.Show(Localization.Strings.message_duplicate_add);
                    return;
                }
                
                if (res.TaskResult == TaskResult.OK)
                {
                    this.chosenPhoto = res.ChosenPhoto;
                    // Navigation to the editor is not started here but deferred until this page's
                    // next Navigated event, which follows the chooser closing.
                    this.NavigationService.Navigated += NavigationService_Navigated;
                }
            };

            task.Show();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Help.xaml", UriKind.Relative));
        }

        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        void NavigationService_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // The handler removes itself only once a photo is held, so with no photo it stays
            // subscribed and runs again on the next navigation.
            if (this.chosenPhoto != null)
            {
                persistence.PhotoManager.BeginEditNewPhoto(this.chosenPhoto);
                this.NavigationService.Navigated -= NavigationService_Navigated;
                this.NavigationService.Navigate(new Uri(ConstantUrls.EditPage, UriKind.Relative));
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            var pair = NavigationContext.QueryString;
            bool fromSelect = pair.ContainsKey("token");

            if (IsBackFromFaceDetectionFailed)
            {
                IsBackFromFaceDetectionFailed = false;
                // Cleared first so that assigning AddPhotoItem is a change of value even when it
                // was already the default item.
                MainPanorama.DefaultItem = null;
                MainPanorama.DefaultItem = this.AddPhotoItem;
            }

            this.LoadRecentList();

            // Skipping Back navigation stops the same token from reopening the editor when the
            // user returns from it.
            if (fromSelect && e.NavigationMode != System.Windows.Navigation.NavigationMode.Back)
            {
                isChoosing = false;
                var lib = new MediaLibrary();
                Picture pic = lib.GetPictureFromToken(pair["token"]);
                this.chosenPhoto = pic.GetImage();
                persistence.PhotoManager.BeginEditNewPhoto(this.chosenPhoto);
                this.NavigationService.Navigate(new Uri(ConstantUrls.EditPage, UriKind.Relative));                
            }

            base.OnNavigatedTo(e);
        }

        private void LoadRecentList()
        {
            this.RecentList.ItemSource = persistence.PhotoManager.Photos;
            // Removing before adding keeps exactly one subscription, however many times this runs
            // from OnNavigatedTo or from the handler itself.
            persistence.PhotoManager.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(PhotoManager_PropertyChanged);
            persistence.PhotoManager.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PhotoManager_PropertyChanged);
        }

        void PhotoManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.LoadRecentList();
        }

        private void InitRecentList()
        {
            RecentList.Selected += (sender, e) => 
            {
                // Unlike the chooser path, this edits a photo the manager already holds rather
                // than a new stream.
                persistence.PhotoManager.BeginEditPhoto(RecentList.SelectedPhoto);
                this.NavigationService.Navigate(new Uri(ConstantUrls.EditPage, UriKind.Relative));            
            };

            RecentList.Deleted += (sender, e) =>
            {
                persistence.PhotoManager.DeletePhoto(RecentList.DeletePhoto);
            };
        }
    }
}
