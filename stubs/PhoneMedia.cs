// Stand-in for the phone's Silverlight media: colours, brushes, projections, Matrix3D with real 4x4
// arithmetic (row vectors, as in Silverlight), and pictures decoded by the served StbImageSharp.
using System;
using System.IO;
using System.Windows.Media.Media3D;
using Microsoft.Devices;
using StbImageSharp;

namespace System.Windows.Media
{
    public struct Color
    {
        /// <summary>
        /// A, R, G and B can be set only through FromArgb here, unlike Silverlight, where all four
        /// are settable properties.
        /// </summary>
        public byte A { get; private set; }
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class VideoBrush : Brush
    {
        /// <summary>The camera starts once a brush shows it.</summary>
        public void SetSource(PhotoCamera camera)
        {
            camera.OnInitialized();
        }
    }

    public class ImageSource { }

    public class Projection { }

    public class Matrix3DProjection : Projection
    {
        public Matrix3D ProjectionMatrix { get; set; }
    }

    public class Transform { }

    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Rotation { get; set; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
    }
}

namespace System.Windows.Media.Media3D
{
    public struct Matrix3D
    {
        public double M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, OffsetX, OffsetY, OffsetZ, M44;

        public Matrix3D(double m11, double m12, double m13, double m14, double m21, double m22, double m23, double m24,
            double m31, double m32, double m33, double m34, double offsetX, double offsetY, double offsetZ, double m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            OffsetX = offsetX; OffsetY = offsetY; OffsetZ = offsetZ; M44 = m44;
        }

        public static Matrix3D Identity
        {
            get { return new Matrix3D(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); }
        }

        public static Matrix3D operator *(Matrix3D a, Matrix3D b)
        {
            double[] x = a.Values(), y = b.Values(), r = new double[16];
            for (int i = 0; i < 16; i++)
                for (int k = 0; k < 4; k++)
                    r[i] += x[i / 4 * 4 + k] * y[k * 4 + i % 4];
            return new Matrix3D(r[0], r[1], r[2], r[3], r[4], r[5], r[6], r[7],
                r[8], r[9], r[10], r[11], r[12], r[13], r[14], r[15]);
        }

        private double[] Values()
        {
            return new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, OffsetX, OffsetY, OffsetZ, M44 };
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal int[] pixels = new int[0];

        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        /// <summary>Decodes a JPEG or PNG stream into packed ARGB pixels.</summary>
        public void SetSource(Stream streamSource)
        {
            ImageResult image = ImageResult.FromStream(streamSource, ColorComponents.RedGreenBlueAlpha);
            SetSize(image.Width, image.Height);
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = image.Data[i * 4 + 3] << 24 | image.Data[i * 4] << 16 | image.Data[i * 4 + 1] << 8 | image.Data[i * 4 + 2];
        }

        internal void SetSize(int width, int height)
        {
            PixelWidth = width;
            PixelHeight = height;
            pixels = new int[width * height];
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        /// <summary>
        /// The Uri is only stored and no picture is loaded, so PixelWidth and PixelHeight stay 0,
        /// unlike Silverlight, where setting UriSource loads the image.
        /// </summary>
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            SetSize(pixelWidth, pixelHeight);
        }

        public WriteableBitmap(BitmapSource source)
        {
            SetSize(source.PixelWidth, source.PixelHeight);
            source.pixels.CopyTo(pixels, 0);
        }

        public int[] Pixels { get { return pixels; } }
    }
}
