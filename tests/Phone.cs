using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using Microsoft.Phone.Controls;
using StbImageWriteSharp;
using Xunit;

// The phone has one Application.Current: the tests start the apps one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the apps as PhoneHost does, and draws the pictures that the tests feed in.</summary>
    internal static class Phone
    {
        private static readonly string folder = Directory.CreateTempSubdirectory("phone-tests").FullName;

        internal static PhoneApplicationFrame Start(string app, string uri)
        {
            return PhoneHost.Program.Start(app, uri);
        }

        internal static void ClearStorage()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.Remove();
        }

        internal static void WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>What the phone shows outside the app (standard output) while action runs.</summary>
        internal static string Shown(Action action)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>Writes a gray PNG of gray(x, y) and returns its path.</summary>
        internal static string Png(string name, int width, int height, Func<int, int, byte> gray)
        {
            var pixels = new byte[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = gray(i % width, i / width);
            string path = Path.Combine(folder, name);
            using (Stream stream = File.Create(path))
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.Grey, stream);
            return path;
        }

        /// <summary>A dark ellipse, the face, on a light background.</summary>
        internal static byte Face(int x, int y, double cx, double cy, double rx, double ry)
        {
            return (byte)(Math.Pow((x - cx) / rx, 2) + Math.Pow((y - cy) / ry, 2) <= 1 ? 40 : 200);
        }
    }
}
