/*
 * Drives the FaceParty app through the test phone host. Each test starts pages, taps buttons and
 * raises lifecycle events, then checks the page shown, the photos kept by Persistence and isolated
 * storage, and what was written to standard output. The constructor empties isolated storage, and
 * xUnit builds a new instance for each test, so every test starts with no saved photos.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FaceParty;
using FaceParty.Localization;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using UIFramework.Framework;
using UIFramework.Photo;
using Xunit;

namespace Tests
{
    public class FacePartyTests
    {
        /// <summary>An 800x600 photo with one face centred at (300, 260).</summary>
        private static readonly string facePhoto =
            Phone.Png("face.png", 800, 600, (x, y) => Phone.Face(x, y, 300, 260, 90, 120));

        public FacePartyTests()
        {
            Phone.ClearStorage();
        }

        private static App CurrentApp
        {
            get { return (App)Application.Current; }
        }

        private static MainPage StartMainPage()
        {
            return (MainPage)Phone.Start("FaceParty", "/MainPage.xaml").Content;
        }

        /// <summary>
        /// Each list child is a panel of buttons: item picks the row and button picks the button in
        /// it. In these tests, 0 opens the photo and 1 deletes it.
        /// </summary>
        private static void Tap(Panel list, int item, int button)
        {
            ((ButtonBase)((Panel)list.Children[item]).Children[button]).Tap();
        }

        /// <summary>
        /// Fails unless the frame already shows an EditPage, then waits for its state text to read
        /// the success string.
        /// </summary>
        private static EditPage WaitForFaces(PhoneApplicationFrame frame)
        {
            var page = Assert.IsType<EditPage>(frame.Content);
            Phone.WaitUntil(() => page.StateText.Text == Strings.SuccessState);
            return page;
        }

        [Fact]
        public void StartsAtMainPageShowingTheSavedPhotos()
        {
            // The photo is saved before the app starts, so the page can only show it by loading it
            // from storage.
            Persistence saved = Persistence.Load();
            using (Stream photo = File.OpenRead(facePhoto))
                saved.PhotoManager.BeginEditNewPhoto(photo);
            saved.Save();

            MainPage page = StartMainPage();

            Assert.Same(CurrentApp.RootFrame, Application.Current.RootVisual);
            Assert.Equal(saved.PhotoManager.Photos[0].FileName, CurrentApp.Persistence.PhotoManager.Photos[0].FileName);
            Assert.Single(page.RecentList.Children);
            // The exception is thrown from a queued callback, and the test expects its message on
            // standard output before Shown restores the console.
            string shown = Phone.Shown(() => page.Dispatcher.BeginInvoke(() => { throw new InvalidOperationException("lost"); }));
            Assert.Contains("lost", shown);
        }

        [Fact]
        public void RecentPhotosOpenDeleteAndStayAcrossStarts()
        {
            MainPage page = StartMainPage();
            PhotoManager photos = CurrentApp.Persistence.PhotoManager;
            using (Stream photo = File.OpenRead(facePhoto))
                photos.BeginEditNewPhoto(photo);
            // Photos[0] is the newest photo after each add, so older and newer are each read right
            // after their own add.
            PhotoFile older = photos.Photos[0];
            using (Stream photo = File.OpenRead(facePhoto))
                photos.BeginEditNewPhoto(photo);
            PhotoFile newer = photos.Photos[0];
            Assert.Equal(2, page.RecentList.Children.Count);

            // Newest first: the second item is the older photo.
            Tap(page.RecentList, 1, 0);
            Assert.Same(older, photos.EditingPhoto);
            WaitForFaces(CurrentApp.RootFrame);
            CurrentApp.RootFrame.GoBack();

            // Deleting the newer photo must drop it from the list and from Photos, and also delete
            // its file from isolated storage.
            Tap(page.RecentList, 0, 1);
            Assert.Single(page.RecentList.Children);
            Assert.Equal(new[] { older }, photos.Photos);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                Assert.False(store.FileExists(newer.FileName));

            Persistence before = CurrentApp.Persistence;
            // A new Persistence instance after reactivation shows the photos were reloaded from
            // storage, not kept from the old instance.
            PhoneApplicationService.Current.RaiseDeactivated();
            PhoneApplicationService.Current.RaiseActivated();
            Assert.NotSame(before, CurrentApp.Persistence);
            Assert.Equal(older.FileName, Assert.Single(CurrentApp.Persistence.PhotoManager.Photos).FileName);

            PhoneApplicationService.Current.RaiseClosing();
            page = StartMainPage();
            Assert.Single(page.RecentList.Children);
            Assert.Equal(older.FileName, Assert.Single(CurrentApp.Persistence.PhotoManager.Photos).FileName);
        }

        [Fact]
        public void AddedPhotoHasItsFacesMarkedOrGoesBackWhenItHasNone()
        {
            MainPage main = StartMainPage();
            PhoneApplicationFrame frame = CurrentApp.RootFrame;

            Environment.SetEnvironmentVariable("PHONE_PHOTO_CHOOSER", facePhoto);
            main.AddButton.Tap();
            EditPage edit = WaitForFaces(frame);
            var mark = (FrameworkElement)Assert.Single(edit.FaceCanvas.Children);
            // The mark's centre is its translation plus half its size. The scale is 480 / 800 =
            // 0.6, which is smaller than 696 / 600. The photo is then 360 high, so (696 − 360) / 2
            // = 168, and the centre should be near (180, 324).
            var place = (System.Windows.Media.CompositeTransform)mark.RenderTransform;
            // Uniform in 480x696: scale 0.6, the photo 168 below the top.
            Assert.InRange(place.TranslateX + mark.Width / 2, 300 * 0.6 - 3, 300 * 0.6 + 3);
            Assert.InRange(place.TranslateY + mark.Height / 2, 260 * 0.6 + 168 - 3, 260 * 0.6 + 168 + 3);
            frame.GoBack();

            // A flat gray picture has no face. The app must show the no-face message, return to
            // the main page at the add item, and leave the failure flag cleared.
            Environment.SetEnvironmentVariable("PHONE_PHOTO_CHOOSER", Phone.Png("none.png", 400, 300, (x, y) => 128));
            string shown = Phone.Shown(() =>
            {
                main.AddButton.Tap();
                Phone.WaitUntil(() => frame.Content == main);
            });
            Assert.Contains(Strings.noneFaceDetectionState, shown);
            Assert.Same(main.AddPhotoItem, main.MainPanorama.DefaultItem);
            Assert.False(MainPage.IsBackFromFaceDetectionFailed);

            // With no chooser result the main page stays. The count of 2 means the faceless photo
            // was kept as well as the first one.
            Environment.SetEnvironmentVariable("PHONE_PHOTO_CHOOSER", null);
            main.AddButton.Tap();
            Assert.Same(main, frame.Content);
            Assert.Equal(2, CurrentApp.Persistence.PhotoManager.Photos.Count);
        }

        [Fact]
        public void OpensAPictureFromTheLibraryOnce()
        {
            Environment.SetEnvironmentVariable("PHONE_MEDIA_LIBRARY", Path.GetDirectoryName(facePhoto));
            // The token query opens face.png from the library folder straight into the edit page.
            // After going back only one photo must exist, so the token is not acted on again.
            PhoneApplicationFrame frame = Phone.Start("FaceParty", "/MainPage.xaml?token=face.png");

            WaitForFaces(frame);
            frame.GoBack();

            Assert.IsType<MainPage>(frame.Content);
            Assert.Single(CurrentApp.Persistence.PhotoManager.Photos);
        }

        [Fact]
        public void HelpAndAboutPagesOpenAndTheAboutButtonsWork()
        {
            MainPage main = StartMainPage();
            PhoneApplicationFrame frame = CurrentApp.RootFrame;

            main.HelpButton.Tap();
            Assert.IsType<Help>(frame.Content);
            frame.GoBack();
            main.AboutButton.Tap();
            var about = Assert.IsType<About>(frame.Content);

            // Three taps but two lines: the second rate tap must write nothing.
            string[] shown = Phone.Shown(() =>
            {
                about.RateButton.Tap();
                about.RateButton.Tap();
                about.EmailButton.Tap();
            }).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, shown.Length);
            Assert.StartsWith("Marketplace", shown[0]);
            Assert.Equal("E-mail to feedback@mail.example, subject: Face Party Feedback", shown[1]);
        }
    }
}
