// Stand-in for the phone's Silverlight: System.Windows and its controls, the members that the apps
// call. It renders nothing; what it does is the host's part that the apps' code needs to run.
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            ApplicationLifetimeObjects = new List<object>();
            Resources = new Dictionary<object, object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public IList<object> ApplicationLifetimeObjects { get; private set; }
        public Dictionary<object, object> Resources { get; private set; }
        public SilverlightHost Host { get; private set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnUnhandledException(Exception exception)
        {
            // Handled is never read here. On the phone, an exception left unhandled ends the app.
            if (UnhandledException != null)
                UnhandledException(this, new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception });
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }

    /// <summary>Writes what the phone would show to standard output.</summary>
    public static class MessageBox
    {
        /// <summary>
        /// Unlike the platform's MessageBox.Show, these overloads show no modal box and return
        /// nothing, where the real ones return the user's MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Console.WriteLine("MessageBox: " + messageBoxText);
        }

        public static void Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("MessageBox [" + caption + "]: " + messageBoxText);
        }
    }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public static Size Empty { get { return new Size(double.NegativeInfinity, double.NegativeInfinity); } }

        public static bool operator ==(Size a, Size b) { return a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Size a, Size b) { return !(a == b); }
        public override bool Equals(object o) { return o is Size && (Size)o == this; }
        public override int GetHashCode() { return Width.GetHashCode() ^ Height.GetHashCode(); }
    }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        private static readonly Dispatcher dispatcher = new Dispatcher();

        public Visibility Visibility { get; set; }
        public Projection Projection { get; set; }
        public Transform RenderTransform { get; set; }
        public Dispatcher Dispatcher { get { return dispatcher; } }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public event RoutedEventHandler Unloaded;

        internal void OnUnloaded()
        {
            if (Unloaded != null)
                Unloaded(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost() { Settings = new Settings(); }
        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new List<UIElement>(); }
        public IList<UIElement> Children { get; private set; }
    }

    public class Grid : Panel { }
    public class Canvas : Panel { }
    public class StackPanel : Panel { }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Button : Primitives.ButtonBase { }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>The stand-in's own member: the user's tap, which the host's part sends.</summary>
        public void Tap()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Imported by the pages and not used: present so that the using resolves.</summary>
    public class Stroke { }
}

namespace System.Windows.Media.Animation
{
    /// <summary>Imported by the pages and not used: present so that the using resolves.</summary>
    public class Storyboard { }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>Held while work of the phone's one UI thread runs, so that it runs one at a time.</summary>
        internal static readonly object UIThread = new object();

        /// <summary>
        /// Runs the work at once, on the calling thread, before returning. The platform's
        /// BeginInvoke instead queues the work for the UI thread and returns at once.
        /// </summary>
        public void BeginInvoke(Action work)
        {
            Run(work);
        }

        /// <summary>Runs work as the UI thread would; what escapes it goes to UnhandledException.</summary>
        internal static void Run(Action work)
        {
            lock (UIThread)
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Application.Current.OnUnhandledException(e);
                }
            }
        }
    }

    public class DispatcherTimer
    {
        private System.Threading.Timer timer;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            timer = new System.Threading.Timer(OnTimer);
            timer.Change(Interval, System.Threading.Timeout.InfiniteTimeSpan);
        }

        /// <summary>As on the phone's one UI thread, no tick comes after Stop.</summary>
        public void Stop()
        {
            // Stop before Start throws NullReferenceException here, because timer is still null.
            // The platform's DispatcherTimer.Stop does nothing in that case.
            lock (Dispatcher.UIThread)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void OnTimer(object state)
        {
            Dispatcher.Run(delegate
            {
                if (timer != null && Tick != null)
                    Tick(this, EventArgs.Empty);
            });
            lock (Dispatcher.UIThread)
                if (timer != null)
                    timer.Change(Interval, System.Threading.Timeout.InfiniteTimeSpan);
        }
    }
}
