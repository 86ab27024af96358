using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Microsoft.Phone.Controls;
using Xunit;

namespace Tests
{
    public class ARDemo2Tests
    {
        [Fact]
        public void StartsAtMainPageThatBecomesTheRootVisual()
        {
            PhoneApplicationFrame frame = Phone.Start("ARDemo2", "/MainPage.xaml");

            Assert.IsType<ARDemo2.MainPage>(frame.Content);
            Assert.Same(frame, Application.Current.RootVisual);
        }

        [Fact]
        public void OverlayFollowsTheMarkerInTheCameraFrame()
        {
            string[] pattern = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data/Marker_SLAR_16x16segments_80width.pat"))
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Marker("a.png", 200, 180, 0, pattern));
            PhoneApplicationFrame frame = Phone.Start("ARDemo2", "/MainPage.xaml");
            var page = (ARDemo2.MainPage)frame.Content;

            Phone.WaitUntil(() => page.Img.Visibility == Visibility.Visible);
            // The image's centre lands on the marker's centre. The midpoint of its right edge, 250
            // units from the centre, lands 250 pixels to the right, at (450, 180).
            AssertProjects(page, 250, 250, 200, 180);
            AssertProjects(page, 500, 250, 200 + 125 * 2.0, 180);

            // Moved, and turned a quarter clockwise: the image's right edge now points down.
            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Marker("b.png", 450, 300, 1, pattern));
            // The old pose still maps the centre to x = 200, so this waits until a projection
            // built from the moved marker is in place before asserting.
            Phone.WaitUntil(() => Projected(page, 250, 250)[0] > 440);
            AssertProjects(page, 250, 250, 450, 300);
            // After the quarter turn, the right-edge midpoint lies 250 pixels below the centre, at
            // (450, 550), and no longer to its right.
            AssertProjects(page, 500, 250, 450, 300 + 125 * 2.0);

            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Phone.Png("none.png", 640, 480, (x, y) => 255));
            Phone.WaitUntil(() => page.Img.Visibility == Visibility.Collapsed);

            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Marker("a.png", 200, 180, 0, pattern));
            Phone.WaitUntil(() => page.Img.Visibility == Visibility.Visible);
            // Every segment is flipped, so no turn of the pattern can match and the overlay must
            // hide.
            string[] other = Array.ConvertAll(pattern, v => (255 - int.Parse(v)).ToString());
            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Marker("other.png", 200, 180, 0, other));
            Phone.WaitUntil(() => page.Img.Visibility == Visibility.Collapsed);

            // Shown again after another page: only the page shown goes on looking for the marker.
            frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            var left = (ARDemo2.MainPage)frame.Content;
            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Marker("a.png", 200, 180, 0, pattern));
            Phone.WaitUntil(() => left.Img.Visibility == Visibility.Visible);
            frame.GoBack();
            Phone.WaitUntil(() => page.Img.Visibility == Visibility.Visible);
            Environment.SetEnvironmentVariable("PHONE_CAMERA_FRAME", Phone.Png("none.png", 640, 480, (x, y) => 255));
            Phone.WaitUntil(() => page.Img.Visibility == Visibility.Collapsed);
            // If the page that was left were still reading frames, the blank frame would collapse
            // its Img within this pause.
            Thread.Sleep(200);
            Assert.Equal(Visibility.Visible, left.Img.Visibility);
        }

        /// <summary>A 640x480 frame with a 160-pixel marker centred at (cx, cy): its dark frame, and
        /// the 16x16 pattern in its inner half, turned clockwise by quarter turns.</summary>
        private static string Marker(string name, int cx, int cy, int turns, string[] pattern)
        {
            return Phone.Png(name, 640, 480, (x, y) =>
            {
                // Local coordinates 0..159 within the 160-pixel square. The outer 40 pixels on
                // each side form the dark frame, and the inner 80 pixels hold 16 segments of 5
                // pixels each.
                int lx = x - cx + 80, ly = y - cy + 80;
                if (lx < 0 || ly < 0 || lx >= 160 || ly >= 160)
                    return 255;
                if (lx < 40 || ly < 40 || lx >= 120 || ly >= 120)
                    return 0;
                int row = (ly - 40) / 5, column = (lx - 40) / 5;
                for (int t = 0; t < turns; t++)
                {
                    // Each pass maps a drawn cell back to the pattern cell: the new column is the
                    // old row, and the new row is 15 minus the old column. With one turn, the
                    // inner top-right cell (row 0, column 15) reads pattern cell (0, 0), so the
                    // pattern's top left is drawn at the top right, a clockwise quarter turn.
                    int turned = column;
                    column = row;
                    row = 15 - turned;
                }
                return byte.Parse(pattern[row * 16 + column]);
            });
        }

        private static double[] Projected(ARDemo2.MainPage page, double x, double y)
        {
            Matrix3D m = ((Matrix3DProjection)page.Img.Projection).ProjectionMatrix;
            // The point (x, y, 0, 1) is taken as a row vector times the matrix, and then divided
            // by its w to give screen pixels.
            double w = x * m.M14 + y * m.M24 + m.M44;
            return new[] { (x * m.M11 + y * m.M21 + m.OffsetX) / w, (x * m.M12 + y * m.M22 + m.OffsetY) / w };
        }

        private static void AssertProjects(ARDemo2.MainPage page, double x, double y, double expectedX, double expectedY)
        {
            double[] point = Projected(page, x, y);
            Assert.InRange(point[0], expectedX - 3, expectedX + 3);
            Assert.InRange(point[1], expectedY - 3, expectedY + 3);
        }
    }
}
