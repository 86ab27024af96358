/*
 * Checks that face detection reports faces in the coordinates of the picture passed in, for large
 * colour and small gray pictures alike. It also checks that ImageTransform maps points between
 * image and view for each Stretch mode. Every picture holds a dark Phone.Face ellipse, so the
 * expected face box is roughly the ellipse's bounding box.
 */
using System;
using System.Windows;
using Stretch = System.Windows.Media.Stretch;
using FaceParty;
using FaceParty.Common;
using Microsoft.FaceSdk.Image;
using Xunit;

namespace Tests
{
    public class FaceFinderTests
    {
        /// <summary>
        /// i / channels is the pixel index, so every channel of a pixel gets the same value; its
        /// remainder by width is x and its quotient is y.
        /// </summary>
        private static Image<byte> Picture(int width, int height, int channels, double cx, double cy)
        {
            var image = new Image<byte>(width, height, channels);
            for (int i = 0; i < image.Data.Length; i++)
                image.Data[i] = Phone.Face(i / channels % width, i / channels / width, cx, cy, 100, 130);
            return image;
        }

        [Fact]
        public void FindsFacesInTheOriginalImagesCoordinates()
        {
            Phone.WaitUntil(() => FaceFinder.Current != null);

            // 1200 wide: scaled down by half to look, and mapped back.
            Face face = Assert.Single(FaceFinder.Current.DetectFace(Picture(1200, 800, Color.ArgbChannels, 700, 380)));
            // Radii 100 and 130 around (700, 380) give a box starting at (600, 250), 200 wide and
            // 260 high.
            Assert.InRange(face.Region.X, 596, 604);
            Assert.InRange(face.Region.Y, 246, 254);
            Assert.InRange(face.Region.Width, 196, 206);
            Assert.InRange(face.Region.Height, 256, 266);
            Assert.All(face.Shape, p => Assert.InRange(p.X, face.Region.X - 2, face.Region.X + face.Region.Width + 2));
            Assert.Equal(FaceFinder.InterpolateForehead(face.Shape), face.Forehead);

            face = Assert.Single(FaceFinder.Current.DetectFace(Picture(400, 300, Color.GrayChannels, 200, 150)));
            Assert.InRange(face.Region.X, 99, 101);

            Assert.Throws<ArgumentNullException>(() => FaceFinder.Current.DetectFace(null));
            Assert.Throws<InvalidOperationException>(() => FaceFinder.Current.DetectFace(new Image<byte>(10, 10, 3)));
        }

        [Fact]
        public void ImageTransformMapsBetweenImageAndView()
        {
            // Uniform scales by the smaller ratio 0.5 and centres the 50-high image, so y gains
            // 25: 100 × 0.5 + 25 = 75. UniformToFill scales by 1 and shifts x by −50. Fill scales
            // x by 0.5 and y by 1. None keeps scale 1 but still centres, so image x 0 maps to −50.
            var transform = new ImageTransform { ViewSize = new Size(100, 100), SourceSize = new Size(200, 100) };

            transform.Stretch = Stretch.Uniform;
            Assert.Equal(new[] { 100.0, 75.0 }, new[] { transform.XImageToView(200), transform.YImageToView(100) });
            Assert.Equal(new[] { 100.0, 50.0 }, new[] { transform.XViewToImage(50), transform.YViewToImage(50) });

            transform.Stretch = Stretch.UniformToFill;
            Assert.Equal(new[] { 50.0, 50.0 }, new[] { transform.XImageToView(100), transform.YImageToView(50) });
            Assert.Equal(new[] { 150.0, 100.0 }, new[] { transform.XViewToImage(100), transform.YViewToImage(100) });

            transform.Stretch = Stretch.Fill;
            Assert.Equal(new[] { 50.0, 100.0 }, new[] { transform.XImageToView(100), transform.YImageToView(100) });

            transform.Stretch = Stretch.None;
            Assert.Equal(new[] { -50.0, 0.0 }, new[] { transform.XImageToView(0), transform.YImageToView(0) });
        }
    }
}
