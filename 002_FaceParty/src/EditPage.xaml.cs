using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using FaceParty.Common;
using FaceParty.Localization;
using Microsoft.Phone.Controls;
using UIFramework.Photo;

namespace FaceParty
{
    /// <summary>
    /// Finds the faces in the photo that PhotoManager is editing and marks each one over the photo.
    /// </summary>
    public partial class EditPage : PhoneApplicationPage
    {
        private PhotoManager photoManager = (Application.Current as App).Persistence.PhotoManager;

        /// <summary>
        /// Maps the photo's pixels to the view, where the photo is shown with Stretch Uniform.
        /// </summary>
        private ImageTransform transform = new ImageTransform();

        public EditPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            var photo = new BitmapImage();
            using (var stream = photoManager.OpenEditingPhoto())
            {
                photo.SetSource(stream);
            }
            PhotoImage.Source = photo;
            transform.Stretch = Stretch.Uniform;
            transform.ViewSize = new Size(PhotoImage.Width, PhotoImage.Height);
            transform.SourceSize = new Size(photo.PixelWidth, photo.PixelHeight);

            StateText.Text = Strings.DetectingState;
            int[] pixels = new WriteableBitmap(photo).Pixels;
            int width = photo.PixelWidth, height = photo.PixelHeight;
            ThreadPool.QueueUserWorkItem(state => DetectFaces(pixels, width, height));
        }

        /// <summary>
        /// Runs off the UI thread. FaceFinder is created on a pool thread at launch, so this waits
        /// until it exists.
        /// </summary>
        private void DetectFaces(int[] pixels, int width, int height)
        {
            var image = new Microsoft.FaceSdk.Image.Image<byte>(width, height, Microsoft.FaceSdk.Image.Color.ArgbChannels);
            Buffer.BlockCopy(pixels, 0, image.Data, 0, image.Data.Length);
            while (FaceFinder.Current == null)
                Thread.Sleep(50);
            Face[] faces = FaceFinder.Current.DetectFace(image);
            Dispatcher.BeginInvoke(() => ShowFaces(faces));
        }

        private void ShowFaces(Face[] faces)
        {
            if (faces.Length == 0)
            {
                MessageBox.Show(Strings.noneFaceDetectionState, Strings.failDetectionCaption, MessageBoxButton.OK);
                MainPage.IsBackFromFaceDetectionFailed = true;
                NavigationService.GoBack();
                return;
            }

            foreach (Face face in faces)
            {
                MarkFace(new FaceLayout
                {
                    CenterX = face.Region.X + face.Region.Width / 2.0,
                    CenterY = face.Region.Y + face.Region.Height / 2.0,
                    Width = face.Region.Width,
                    Height = face.Region.Height,
                    // In degrees, of the line from one temple (shape point 68) to the other (86).
                    Angle = Math.Atan2(face.Shape[86].Y - face.Shape[68].Y, face.Shape[86].X - face.Shape[68].X) * 180 / Math.PI,
                    Wrapper = new FaceWrapper { Face = face }
                });
            }
            StateText.Text = Strings.SuccessState;
        }

        /// <summary>
        /// A frame around the face, turned by its angle, in the view's coordinates.
        /// </summary>
        private void MarkFace(FaceLayout layout)
        {
            double width = layout.Width * transform.ScaleX;
            double height = layout.Height * transform.ScaleY;
            FaceCanvas.Children.Add(new Rectangle
            {
                Width = width,
                Height = height,
                Stroke = new SolidColorBrush(Constant.MobileAnimationColor),
                StrokeThickness = 3,
                RenderTransform = new CompositeTransform
                {
                    TranslateX = transform.XImageToView(layout.CenterX) - width / 2,
                    TranslateY = transform.YImageToView(layout.CenterY) - height / 2,
                    CenterX = width / 2,
                    CenterY = height / 2,
                    Rotation = layout.Angle
                }
            });
        }
    }
}
