// Stand-in for SLARToolKit, the marker-tracking library: the members that ARDemo2's MainPage calls.
// The detector finds dark square frames in the reader's pixels whose inside matches the marker's
// pattern in one of four turns, and gives the pose that carries the marker's centre, through the
// pose, Projection and the viewport, to the square's centre in the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Media3D;

namespace SLARToolKit
{
    public interface IXrgbReader
    {
        int[] GetAllPixels();
        int GetPixel(int x, int y);
        int[] GetPixels(int[] x, int[] y);
        int Height { get; set; }
        int Width { get; set; }
    }

    public class Marker
    {
        internal bool[] dark;
        internal int segmentsX, segmentsY;
        internal double width;

        /// <summary>The pattern file, relative to the app: segmentsY lines of segmentsX values, 0 for a
        /// dark segment and 255 for a light one, of the pattern inside the frame's inner half.</summary>
        public static Marker LoadFromResource(string path, int segmentsX, int segmentsY, double width)
        {
            string[] values = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, path))
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var marker = new Marker { dark = new bool[segmentsX * segmentsY], segmentsX = segmentsX, segmentsY = segmentsY, width = width };
            for (int i = 0; i < marker.dark.Length; i++)
                marker.dark[i] = int.Parse(values[i]) < 128;
            return marker;
        }
    }

    public class DetectionResult
    {
        public Matrix3D Transformation { get; internal set; }
    }

    public class DetectionResults : List<DetectionResult>
    {
        public bool HasResults { get { return Count > 0; } }
    }

    public class GenericMarkerDetector
    {
        private const double MinMatch = 0.9;
        private Marker marker;
        private int width, height;
        private double focal;

        public Matrix3D Projection { get; private set; }

        /// <summary>A perspective of 45 degrees up and down, the same focal length in pixels on both axes.</summary>
        public void Initialize(int width, int height, double nearPlane, double farPlane, Marker marker)
        {
            this.width = width;
            this.height = height;
            this.marker = marker;
            focal = height / 2.0 / Math.Tan(Math.PI / 8);
            double depth = farPlane / (nearPlane - farPlane);
            Projection = new Matrix3D(2 * focal / width, 0, 0, 0, 0, 2 * focal / height, 0, 0,
                0, 0, depth, -1, 0, 0, nearPlane * depth, 0);
        }

        public DetectionResults DetectAllMarkers(IXrgbReader reader)
        {
            var results = new DetectionResults();
            int[] pixels = reader.GetAllPixels();
            foreach (int[] blob in Stubs.Blobs.Find(reader.Width, reader.Height, i => IsDark(pixels[i])))
            {
                if (blob.Length < 64)
                    continue;
                double[] x, y;
                Corners(blob, reader.Width, out x, out y);
                int turn = Match(reader, x, y);
                if (turn >= 0)
                    results.Add(new DetectionResult { Transformation = Pose(x, y, turn) });
            }
            return results;
        }

        private static bool IsDark(int argb)
        {
            return ((argb >> 16 & 255) + (argb >> 8 & 255) + (argb & 255)) / 3 < 128;
        }

        /// <summary>The blob's four outer corners, clockwise on the screen: the pixel farthest from its
        /// centre, the one farthest from that, and the farthest on each side of the diagonal between.</summary>
        private static void Corners(int[] blob, int width, out double[] x, out double[] y)
        {
            double cx = 0, cy = 0;
            foreach (int p in blob)
            {
                cx += p % width;
                cy += p / width;
            }
            cx /= blob.Length;
            cy /= blob.Length;
            int a = Farthest(blob, width, (px, py) => (px - cx) * (px - cx) + (py - cy) * (py - cy));
            double ax = a % width, ay = a / width;
            int c = Farthest(blob, width, (px, py) => (px - ax) * (px - ax) + (py - ay) * (py - ay));
            double ex = c % width - ax, ey = c / width - ay;
            int b = Farthest(blob, width, (px, py) => ey * (px - ax) - ex * (py - ay));
            int d = Farthest(blob, width, (px, py) => ex * (py - ay) - ey * (px - ax));
            x = new double[] { a % width, b % width, c % width, d % width };
            y = new double[] { a / width, b / width, c / width, d / width };
        }

        private static int Farthest(int[] blob, int width, Func<double, double, double> distance)
        {
            int best = blob[0];
            double most = double.MinValue;
            foreach (int p in blob)
            {
                double value = distance(p % width, p / width);
                if (value > most)
                {
                    most = value;
                    best = p;
                }
            }
            return best;
        }

        /// <summary>The turn (the corner that is the pattern's top left) whose segments match the
        /// pattern, or -1.</summary>
        private int Match(IXrgbReader reader, double[] x, double[] y)
        {
            int count = marker.segmentsX * marker.segmentsY;
            for (int turn = 0; turn < 4; turn++)
            {
                int matches = 0;
                for (int i = 0; i < count; i++)
                {
                    double u = 0.25 + 0.5 * (i % marker.segmentsX + 0.5) / marker.segmentsX;
                    double v = 0.25 + 0.5 * (i / marker.segmentsX + 0.5) / marker.segmentsY;
                    double px = Bilinear(x, turn, u, v), py = Bilinear(y, turn, u, v);
                    if (IsDark(reader.GetPixel((int)Math.Round(px), (int)Math.Round(py))) == marker.dark[i])
                        matches++;
                }
                if (matches >= MinMatch * count)
                    return turn;
            }
            return -1;
        }

        private static double Bilinear(double[] corner, int turn, double u, double v)
        {
            return (1 - u) * (1 - v) * corner[turn] + u * (1 - v) * corner[(turn + 1) % 4]
                + u * v * corner[(turn + 2) % 4] + (1 - u) * v * corner[(turn + 3) % 4];
        }

        /// <summary>Turned in the screen's plane as the pattern is, at the depth where the marker's
        /// width looks as wide as the square, and moved to where its centre is seen.</summary>
        private Matrix3D Pose(double[] x, double[] y, int turn)
        {
            double side = 0;
            for (int k = 0; k < 4; k++)
                side += Math.Sqrt(Math.Pow(x[(k + 1) % 4] - x[k], 2) + Math.Pow(y[(k + 1) % 4] - y[k], 2)) / 4;
            double z = focal * marker.width / side;
            double mx = (x[0] + x[1] + x[2] + x[3]) / 4, my = (y[0] + y[1] + y[2] + y[3]) / 4;
            double angle = Math.Atan2(y[turn] - y[(turn + 1) % 4], x[(turn + 1) % 4] - x[turn]);
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new Matrix3D(cos, sin, 0, 0, -sin, cos, 0, 0, 0, 0, 1, 0,
                (mx - width / 2.0) * z / focal, (height / 2.0 - my) * z / focal, -z, 1);
        }
    }

    public static class Matrix3DFactory
    {
        public static Matrix3D CreateTranslation(double x, double y, double z)
        {
            return new Matrix3D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1);
        }

        public static Matrix3D CreateScale(double x, double y, double z)
        {
            return new Matrix3D(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1);
        }

        /// <summary>From the projection's -1..1 to pixels, y down.</summary>
        public static Matrix3D CreateViewportTransformation(double width, double height)
        {
            return new Matrix3D(width / 2, 0, 0, 0, 0, -height / 2, 0, 0, 0, 0, 1, 0, width / 2, height / 2, 0, 1);
        }

        public static Matrix3D CreateViewportProjection(Matrix3D world, Matrix3D view, Matrix3D projection, Matrix3D viewport)
        {
            return world * view * projection * viewport;
        }
    }
}
