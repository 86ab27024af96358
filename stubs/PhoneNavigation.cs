// Stand-in for the phone's page navigation (System.Windows.Navigation, Microsoft.Phone.Controls):
// the frame creates the page that a Uri's .xaml names, from the running app's assembly, and keeps
// the pages to go back to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(Uri uri)
        {
            QueryString = new Dictionary<string, string>();
            string[] parts = uri.OriginalString.Split('?');
            if (parts.Length < 2)
                return;
            foreach (string pair in parts[1].Split('&'))
            {
                string[] keyValue = pair.Split('=');
                QueryString[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : "";
            }
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    /// <summary>A page's way to its frame.</summary>
    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public event EventHandler<NavigationEventArgs> Navigated
        {
            add { frame.Navigated += value; }
            remove { frame.Navigated -= value; }
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        internal Uri uri;

        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        private bool navigating;
        private Uri pending;

        public PhoneApplicationPage Content { get; private set; }
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// The page is created and shown before this returns, unlike the phone, where Navigate only
        /// starts a navigation that completes later on the UI thread.
        /// </summary>
        public bool Navigate(Uri source)
        {
            lock (Dispatcher.UIThread)
            {
                // As on the phone, a navigation asked for while a page is being shown comes after it.
                if (navigating)
                {
                    pending = source;
                    return true;
                }
                // Only the Uri's file name counts: the folder is ignored and a page class of that
                // name is looked up in the app's assembly, the last match winning. The phone
                // instead loads the XAML at the Uri's path.
                string name = Path.GetFileNameWithoutExtension(source.OriginalString.Split('?')[0]);
                Type type = null;
                foreach (Type candidate in Application.Current.GetType().Assembly.GetTypes())
                    if (candidate.Name == name && typeof(PhoneApplicationPage).IsAssignableFrom(candidate))
                        type = candidate;
                if (type == null)
                {
                    if (NavigationFailed != null)
                        NavigationFailed(this, new NavigationFailedEventArgs(source));
                    return false;
                }
                var page = (PhoneApplicationPage)Activator.CreateInstance(type);
                page.uri = source;
                page.NavigationService = new NavigationService(this);
                page.NavigationContext = new NavigationContext(source);
                if (Content != null)
                    backStack.Push(Content);
                Show(page, NavigationMode.New);
                return true;
            }
        }

        /// <summary>The Back key: the previous page again; the page that is left unloads.</summary>
        public void GoBack()
        {
            lock (Dispatcher.UIThread)
            {
                PhoneApplicationPage left = Content;
                Show(backStack.Pop(), NavigationMode.Back);
                left.OnUnloaded();
            }
        }

        /// <summary>The page that started a chooser task is shown again when the task completes.</summary>
        internal void ReturnFromTask()
        {
            lock (Dispatcher.UIThread)
                Show(Content, NavigationMode.Back);
        }

        private void Show(PhoneApplicationPage page, NavigationMode mode)
        {
            if (Content != null && Content != page)
                Content.OnNavigatedFrom(new NavigationEventArgs(page.uri, mode));
            Content = page;
            navigating = true;
            try
            {
                page.OnNavigatedTo(new NavigationEventArgs(page.uri, mode));
            }
            finally
            {
                navigating = false;
            }
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs(page.uri, mode));
            if (pending != null)
            {
                Uri next = pending;
                pending = null;
                Navigate(next);
            }
        }
    }

    /// <summary>
    /// Only DefaultItem is kept, unlike the phone's Panorama, an items control with Items and
    /// Title; this one holds no items.
    /// </summary>
    public class Panorama : FrameworkElement
    {
        public object DefaultItem { get; set; }
    }

    public class PanoramaItem : ContentControl { }
}
