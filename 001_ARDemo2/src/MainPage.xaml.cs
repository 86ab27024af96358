/*
 * Shows the camera preview and, every 50 ms, copies the current preview frame into an int array,
 * wraps it as a pixel reader and runs marker detection on it. When a marker is found, Img gets a
 * 3D projection built from the first result so that it is drawn over the marker; otherwise Img is
 * hidden. The camera's Initialized handler creates the detector at the preview size and sets
 * isInitialized, which Detect checks before doing any work.
 */
namespace ARDemo2
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Devices;
    using System.Windows.Threading;
    using SLARToolKit;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Gives the detector read access to the page's preview array; the array is passed in, not
        /// copied, so it reflects whatever the last GetPreviewBufferArgb32 call wrote.
        /// </summary>
        private class camReader : IXrgbReader
        {
            private int[] _buffer;
            private int _height;
            private int _width;

            public camReader(int[] buffer, int width, int height)
            {
                _buffer = buffer;
                Width = width;
                Height = height;
            }
            #region IXrgbReader Members

            public int[] GetAllPixels()
            {
                return _buffer;
            }

            public int GetPixel(int x, int y)
            {
                // Row-major lookup: with a width of 640, pixel (3, 2) is at index 2 * 640 + 3 =
                // 1283.
                return _buffer[y * Width + x];
            }

            /// <summary>
            /// x and y are parallel coordinate arrays; entry i of the result is pixel (x[i], y[i]),
            /// so y must be at least as long as x.
            /// </summary>
            public int[] GetPixels(int[] x, int[] y)
            {
                var pixels = new int[x.Length];
                for (int i = 0; i < x.Length; i++)
                {
                    pixels[i] = GetPixel(x[i], y[i]);
                }
                return pixels;
            }

            public int Height
            {
                get
                {
                    return _height;
                }
                set
                {
                    _height = value;
                }
            }

            public int Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    _width = value;
                }
            }

            #endregion
        }

        DispatcherTimer dt;
        PhotoCamera cam;
        bool isInitialized;
        GenericMarkerDetector arDetector;

        /// <summary>
        /// Reused across timer ticks so that no new array is allocated for each frame.
        /// </summary>
        int[] buffer;
        // Constructor
        public MainPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            cam = new PhotoCamera();
            cam.Initialized += new EventHandler<CameraOperationCompletedEventArgs>(PhotoCameraInitialized);
            // The timer may tick before the camera is ready, and Detect returns early until
            // PhotoCameraInitialized sets this.
            isInitialized = false;

            viewfinderBrush.SetSource(cam);

            dt = new DispatcherTimer();
            dt.Interval = TimeSpan.FromMilliseconds(50);
            dt.Tick += (sender, e1) => Detect();
            dt.Start();

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // OnNavigatedTo makes a new camera and timer on each visit, so release these ones.
            dt.Stop();
            cam.Dispose();
            base.OnNavigatedFrom(e);
        }

        void PhotoCameraInitialized(object sender, CameraOperationCompletedEventArgs e)
        {
            arDetector = new GenericMarkerDetector();
            var myMarker = Marker.LoadFromResource("data/Marker_SLAR_16x16segments_80width.pat", 16, 16, 80);

            // The detector is sized from the same preview resolution that Detect later reads, so
            // the reader's width and height match it.
            arDetector.Initialize((int)cam.PreviewResolution.Width, (int)cam.PreviewResolution.Height, 1, 4000, myMarker);
            isInitialized = true;
        }

        // Called in DispatcherTimer
        private void Detect()
        {
            if (!isInitialized) return;

            int bw = (int)cam.PreviewResolution.Width;
            int bh = (int)cam.PreviewResolution.Height;

            // Reallocated only when the preview size changes; a 640 by 480 preview needs 307200
            // ints.
            if (buffer == null || buffer.Length != bw * bh)
                buffer = new int[bw * bh];
            cam.GetPreviewBufferArgb32(buffer);
            var camImage = new camReader(buffer, bw, bh);

            var results = arDetector.DetectAllMarkers(camImage);

            if (results.HasResults)
            {
                // Moves the point (250, 250) to the origin, so the centre of a 500 by 500 area
                // sits on the marker.
                Matrix3D fitMatrix =
              Matrix3DFactory.CreateTranslation(-0.5 * 500, -0.5 * 500, 0);

                // Halves the size and negates y, flipping the image vertically.
                Matrix3D sizeMatrix = Matrix3DFactory.CreateScale(
                  1 / 2.0,
                 -1 / 2.0,
                  1 / 2.0);

                // The translation is applied first, then the scale, then the detected marker pose.
                Matrix3D local =
                  fitMatrix * sizeMatrix * results[0].Transformation;

                Matrix3D view = Matrix3DFactory.CreateViewportTransformation(
                  bw, bh);

                Matrix3D projection =
                  Matrix3DFactory.CreateViewportProjection(
                  local,
                  Matrix3D.Identity,
                  arDetector.Projection,
                  view);

                Matrix3DProjection projMatrix = new Matrix3DProjection();
                projMatrix.ProjectionMatrix = projection;
                Img.Projection = projMatrix;

                Img.Visibility = Visibility.Visible;
            }
            else
            {
                // No marker in this frame, so the image is hidden until one is detected again.
                Img.Visibility = Visibility.Collapsed;
            }
        }
    }
}
