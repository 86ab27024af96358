// Stand-in for the face SDK (Microsoft.FaceSdk.*): the members that FaceFinder and Face call. No served
// package detects and aligns 87 face points, so it is plain but computed from its input: the detector
// finds the blobs of the gray image that stand out from its median gray, sized between the minimum
// and maximum face size; the alignmentor places a fixed 87-point face shape into the rectangle it is
// given.
using System;
using System.Collections.Generic;
using Microsoft.FaceSdk.Common;
using Microsoft.FaceSdk.Image;

namespace Microsoft.FaceSdk.Common
{
    public struct Size
    {
        public Size(int width, int height) : this()
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public struct Rectangle
    {
        public Rectangle(int x, int y, int width, int height) : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public static Rectangle operator *(Rectangle r, float scale)
        {
            return new Rectangle((int)Math.Round(r.X * scale), (int)Math.Round(r.Y * scale),
                (int)Math.Round(r.Width * scale), (int)Math.Round(r.Height * scale));
        }
    }

    public struct PointF
    {
        public PointF(float x, float y) : this()
        {
            X = x;
            Y = y;
        }

        public float X { get; private set; }
        public float Y { get; private set; }

        public static PointF operator +(PointF a, PointF b) { return new PointF(a.X + b.X, a.Y + b.Y); }
        public static PointF operator -(PointF a, PointF b) { return new PointF(a.X - b.X, a.Y - b.Y); }
        public static PointF operator *(PointF p, float f) { return new PointF(p.X * f, p.Y * f); }
        public static PointF operator /(PointF p, float f) { return new PointF(p.X / f, p.Y / f); }
    }
}

namespace Microsoft.FaceSdk.Common.Extension
{
    public static class ArrayExtension
    {
        public static void UpdateEach<T>(this T[] items, Func<T, T> update)
        {
            for (int i = 0; i < items.Length; i++)
                items[i] = update(items[i]);
        }
    }
}

namespace Microsoft.FaceSdk.Image
{
    public static class Color
    {
        public const int GrayChannels = 1;
        public const int ArgbChannels = 4;
    }

    /// <summary>Pixels row by row, Channels bytes each; ARGB pixels in the byte order of a packed int.</summary>
    public class Image<T>
    {
        public Image(int width, int height, int channels)
        {
            Width = width;
            Height = height;
            Channels = channels;
            Data = new T[width * height * channels];
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Channels { get; private set; }
        public T[] Data { get; private set; }
    }

    public class ImageGray : Image<byte>
    {
        /// <summary>Each pixel the mean of its colour channels (alpha left out).</summary>
        public ImageGray(Image<byte> image) : base(image.Width, image.Height, Color.GrayChannels)
        {
            int channels = Math.Min(image.Channels, 3);
            for (int i = 0; i < Data.Length; i++)
            {
                int sum = 0;
                for (int c = 0; c < channels; c++)
                    sum += image.Data[i * image.Channels + c];
                Data[i] = (byte)(sum / channels);
            }
        }

        public Common.Size Size { get { return new Common.Size(Width, Height); } }
    }

    public static class CropScale
    {
        /// <summary>Scales the image so that its longer side is maxDimension; ratio is new size to old.</summary>
        public static Image<byte> ScaleImage(Image<byte> image, int maxDimension, out float ratio)
        {
            ratio = (float)maxDimension / Math.Max(image.Width, image.Height);
            var scaled = new Image<byte>((int)(image.Width * ratio), (int)(image.Height * ratio), image.Channels);
            for (int y = 0; y < scaled.Height; y++)
                for (int x = 0; x < scaled.Width; x++)
                    for (int c = 0; c < image.Channels; c++)
                        scaled.Data[(y * scaled.Width + x) * image.Channels + c] =
                            image.Data[((int)(y / ratio) * image.Width + (int)(x / ratio)) * image.Channels + c];
            return scaled;
        }
    }
}

namespace Microsoft.FaceSdk.Detection
{
    public enum FaceDetectionType { Hybrid }

    public class FaceRect
    {
        public Rectangle Rect { get; internal set; }
    }

    public interface IFaceDetector
    {
        /// <summary>searchArea null: the whole image. The blob detector needs no scale step and finds
        /// no overlapping faces to merge.</summary>
        FaceRect[] Detect(ImageGray image, Size minFaceSize, Size maxFaceSize, float scaleStep,
            bool mergeOverlapping, Rectangle? searchArea, Image<byte> colorImage);
    }

    public static class FaceDetectorFactory
    {
        public static IFaceDetector Create(FaceDetectionType type)
        {
            return new BlobFaceDetector();
        }
    }

    internal class BlobFaceDetector : IFaceDetector
    {
        private const int Contrast = 40;

        public FaceRect[] Detect(ImageGray image, Size minFaceSize, Size maxFaceSize, float scaleStep,
            bool mergeOverlapping, Rectangle? searchArea, Image<byte> colorImage)
        {
            // The image around the faces: its median gray.
            var histogram = new int[256];
            foreach (byte gray in image.Data)
                histogram[gray]++;
            int median = 0, below = histogram[0];
            while (below * 2 < image.Data.Length)
                below += histogram[++median];

            var faces = new List<FaceRect>();
            foreach (int[] blob in Stubs.Blobs.Find(image.Width, image.Height, i => Math.Abs(image.Data[i] - median) > Contrast))
            {
                int left = int.MaxValue, top = int.MaxValue, right = 0, bottom = 0;
                foreach (int p in blob)
                {
                    left = Math.Min(left, p % image.Width);
                    right = Math.Max(right, p % image.Width);
                    top = Math.Min(top, p / image.Width);
                    bottom = Math.Max(bottom, p / image.Width);
                }
                var rect = new Rectangle(left, top, right - left + 1, bottom - top + 1);
                if (rect.Width >= minFaceSize.Width && rect.Height >= minFaceSize.Height
                    && rect.Width <= maxFaceSize.Width && rect.Height <= maxFaceSize.Height)
                    faces.Add(new FaceRect { Rect = rect });
            }
            return faces.ToArray();
        }
    }
}

namespace Microsoft.FaceSdk.Alignment
{
    public enum FaceAlignmentType { VestibularShwannoma }

    public interface IFaceAlignmentor
    {
        PointF[] Align(ImageGray image, Rectangle face);
    }

    public static class FaceAlignmentorFactory
    {
        public static IFaceAlignmentor Create(FaceAlignmentType type)
        {
            return new ShapeAlignmentor();
        }
    }

    internal class ShapeAlignmentor : IFaceAlignmentor
    {
        /// <summary>The face shape in the unit square: 68 to 86 the contour from one temple over the chin
        /// to the other; 36 between the brows; 47 above 57 on the line of the nose; the rest a grid
        /// inside the face.</summary>
        private static readonly PointF[] shape = UnitShape();

        public PointF[] Align(ImageGray image, Rectangle face)
        {
            var points = new PointF[shape.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(face.X + shape[i].X * face.Width, face.Y + shape[i].Y * face.Height);
            return points;
        }

        private static PointF[] UnitShape()
        {
            var unit = new PointF[87];
            for (int i = 0; i < 68; i++)
                unit[i] = new PointF(0.3f + 0.4f * (i % 8) / 7, 0.25f + 0.6f * (i / 8) / 8);
            for (int i = 68; i < 87; i++)
            {
                double angle = Math.PI * (i - 68) / 18;
                unit[i] = new PointF((float)(0.5 - 0.5 * Math.Cos(angle)), (float)(0.35 + 0.65 * Math.Sin(angle)));
            }
            unit[36] = new PointF(0.5f, 0.3f);
            unit[47] = new PointF(0.5f, 0.45f);
            unit[57] = new PointF(0.5f, 0.6f);
            return unit;
        }
    }
}
