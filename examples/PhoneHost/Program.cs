// The host's part: starts one app as the phone does (create App, Launching, navigate to the start
// page), prints the page shown, and on Enter or at the end of input closes the app.
//   dotnet run --project examples/PhoneHost -- ARDemo2|FaceParty [start Uri]
using System;
using System.Reflection;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: PhoneHost ARDemo2|FaceParty [start Uri]");
                return 2;
            }
            PhoneApplicationFrame frame = Start(args[0], args.Length > 1 ? args[1] : "/MainPage.xaml");
            Console.WriteLine("Shown: " + frame.Content.GetType().FullName);
            Console.ReadLine();
            PhoneApplicationService.Current.RaiseClosing();
            return 0;
        }

        /// <summary>Creates the app, raises Launching and navigates its frame to the start page.</summary>
        public static PhoneApplicationFrame Start(string appName, string startUri)
        {
            var app = (Application)Activator.CreateInstance(Assembly.Load(appName).GetType(appName + ".App", true));
            PhoneApplicationService.Current.RaiseLaunching();
            var frame = (PhoneApplicationFrame)app.GetType().GetProperty("RootFrame").GetValue(app, null);
            frame.Navigate(new Uri(startUri, UriKind.Relative));
            return frame;
        }
    }
}
