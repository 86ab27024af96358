// Stand-in for the phone's services: the application service and its lifetime (Microsoft.Phone.Shell),
// the tasks (Microsoft.Phone.Tasks), device status, the camera (Microsoft.Devices) and the picture
// library (XNA media). The device's inputs come from the PHONE_* environment settings, read when used;
// what the phone shows outside the app is written to standard output.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    /// <summary>The service that App.xaml declares; the host's part raises its lifetime events.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
        public void RaiseActivated() { if (Activated != null) Activated(this, new ActivatedEventArgs()); }
        public void RaiseDeactivated() { if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs()); }
        public void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public Exception Error { get; internal set; }
        public Stream ChosenPhoto { get; internal set; }
    }

    /// <summary>Returns the image file that PHONE_PHOTO_CHOOSER names; unset, the user cancelled.</summary>
    public class PhotoChooserTask
    {
        public bool ShowCamera { get; set; }
        public event EventHandler<PhotoResult> Completed;

        public void Show()
        {
            string path = Environment.GetEnvironmentVariable("PHONE_PHOTO_CHOOSER");
            var result = string.IsNullOrEmpty(path)
                ? new PhotoResult { TaskResult = TaskResult.Cancel }
                : new PhotoResult { TaskResult = TaskResult.OK, ChosenPhoto = File.OpenRead(path) };
            if (Completed != null)
                Completed(this, result);
            ((PhoneApplicationFrame)Application.Current.RootVisual).ReturnFromTask();
        }
    }

    public class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("Marketplace: rate and review this app");
        }
    }

    public class EmailComposeTask
    {
        public string Subject { get; set; }
        public string To { get; set; }

        public void Show()
        {
            Console.WriteLine("E-mail to " + To + ", subject: " + Subject);
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        public static long ApplicationCurrentMemoryUsage { get { return Environment.WorkingSet; } }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>Imported by App and not used: present so that the using resolves.</summary>
    public class MarketplaceNamespace { }
}

namespace Microsoft.Devices
{
    public class CameraOperationCompletedEventArgs : EventArgs { }

    /// <summary>The preview shows the image file that PHONE_CAMERA_FRAME names; unset, a blank 640x480 frame.</summary>
    public class PhotoCamera : IDisposable
    {
        private static string framePath;
        private static DateTime frameTime;
        private static WriteableBitmap frame;

        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;

        public Size PreviewResolution
        {
            get
            {
                WriteableBitmap preview = Preview();
                return new Size(preview.PixelWidth, preview.PixelHeight);
            }
        }

        public void GetPreviewBufferArgb32(int[] pixelData)
        {
            int[] pixels = Preview().Pixels;
            Array.Copy(pixels, pixelData, Math.Min(pixels.Length, pixelData.Length));
        }

        /// <summary>The stand-in holds no device, so there is nothing to release.</summary>
        public void Dispose() { }

        internal void OnInitialized()
        {
            if (Initialized != null)
                Initialized(this, new CameraOperationCompletedEventArgs());
        }

        /// <summary>The frame is decoded again only when the setting or the file changes.</summary>
        private static WriteableBitmap Preview()
        {
            string path = Environment.GetEnvironmentVariable("PHONE_CAMERA_FRAME");
            if (string.IsNullOrEmpty(path))
                return new WriteableBitmap(640, 480);
            DateTime time = File.GetLastWriteTimeUtc(path);
            if (path != framePath || time != frameTime)
            {
                var image = new BitmapImage();
                using (Stream stream = File.OpenRead(path))
                    image.SetSource(stream);
                frame = new WriteableBitmap(image);
                framePath = path;
                frameTime = time;
            }
            return frame;
        }
    }
}

namespace Microsoft.Xna.Framework
{
    /// <summary>Imported by FaceLayout and not used: present so that the using resolves.</summary>
    public class XnaNamespace { }
}

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>The phone's pictures are the files of the folder that PHONE_MEDIA_LIBRARY names.</summary>
    public class MediaLibrary
    {
        public Picture GetPictureFromToken(string token)
        {
            return new Picture(Path.Combine(Environment.GetEnvironmentVariable("PHONE_MEDIA_LIBRARY") ?? "", token));
        }
    }

    public class Picture
    {
        private readonly string path;

        internal Picture(string path) { this.path = path; }

        public Stream GetImage()
        {
            return File.OpenRead(path);
        }
    }
}
