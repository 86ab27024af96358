/*
 * Finds faces in an image and fits a landmark shape to each one, returning them in the input
 * image's coordinates. A shared instance is built once on a thread-pool thread, started by the
 * static constructor, and is exposed through Current. DetectFace shrinks large images and converts
 * them to grayscale. It then runs the detector, aligns each detected rectangle and scales the
 * results back by the inverse of the shrink ratio. It also adds five estimated forehead points per
 * face.
 */
using System;
using System.Collections.Generic;
using Microsoft.FaceSdk.Alignment;
using Microsoft.FaceSdk.Common;
using Microsoft.FaceSdk.Detection;
using Microsoft.FaceSdk.Image;
using Microsoft.FaceSdk.Common.Extension;
using System.Threading;

namespace FaceParty.Common
{
    public class FaceFinder
    {
        #region Variable defination
        /// <summary>
        /// An image whose width or height exceeds this is scaled down before detection; smaller
        /// images are used as they are.
        /// </summary>
        private const int MaxImageDimension = 600;
        /// <summary>
        /// Passed to the detector as the smallest face size; the largest is the full grayscale
        /// image size.
        /// </summary>
        private const int MinFaceSize = 48;
        private const float DetectorStep = 0.11f;
        private IFaceDetector _detector;
        private IFaceAlignmentor _alignmentor;
        private static FaceFinder current;
        public static readonly object SyncRoot;
        #endregion

        #region Constructor & Initializers
        /// <summary>
        /// Runs once before the type is first used and only queues Create, so Current stays null
        /// until that work item has finished building the detector and alignmentor.
        /// </summary>
        static FaceFinder()
        {
            SyncRoot = new object();
            ThreadPool.QueueUserWorkItem(new WaitCallback(Create));
        }

        private FaceFinder()
        {
            Initialize();
        }

        /// <summary>
        /// Safelty create singleton instance.
        /// </summary>
        private static void Create(Object obj)
        {
            // The unlocked check skips taking the lock once an instance exists; the second check
            // under SyncRoot keeps a thread that waited on the lock from building another
            // instance.
            if (Current == null)
            {
                lock (SyncRoot)
                {
                    if (Current == null)
                    {
                        Current = new FaceFinder();
                    }
                }
            }
        }
        #endregion

        #region Face detection
        /// <summary>
        /// Detect faces and align shape of all faces in an image
        /// </summary>
        /// <param name="image">Input grayscale or color image.</param>
        /// <returns>List of face detected.</returns>
        public Face[] DetectFace(Image<byte> image)
        {
            if (image == null)
                throw new ArgumentNullException("image", "Invalid parameter.");

            // Only grayscale or ARGB channel counts are accepted; any other count throws before
            // any work is done.
            if (image.Channels != Color.GrayChannels && image.Channels != Color.ArgbChannels)
                throw new InvalidOperationException("Color image required.");

            // Scale down the image if oversize.
            Image<byte> resizedImage = image;
            // Stays 1 when no scaling happens, which makes invScale 1 and leaves coordinates
            // unchanged.
            float ratio = 1f;
            if (resizedImage.Width > MaxImageDimension || resizedImage.Height > MaxImageDimension)
            {
                resizedImage = CropScale.ScaleImage(image, MaxImageDimension, out ratio);
            }

            // Convert the image to grayscale.
            ImageGray gray = new ImageGray(resizedImage);

            // Detect faces.
            var faceRects = this._detector.Detect(
                gray,
                new Microsoft.FaceSdk.Common.Size(MinFaceSize, MinFaceSize),
                gray.Size,
                DetectorStep,
                true,
                null,
                resizedImage);
            var faces = new List<Face>(faceRects.Length);

            // Align the faces.
            var invScale = 1 / ratio;
            // With ratio 0.5, invScale is 2, so a shape point at (100, 50) in the resized image
            // maps to (200, 100) in the original.
            foreach (var faceRect in faceRects)
            {
                var shape = _alignmentor.Align(gray, faceRect.Rect);
                // Faces whose alignment returns null are dropped, so the result can hold fewer
                // faces than faceRects.
                if (shape != null)
                {
                    // Update shape points back to original image coordinates.
                    shape.UpdateEach(p => p * invScale);
                    // Forehead is computed after the shape has been rescaled, so its points are
                    // already in original-image coordinates.
                    faces.Add(new Face
                        {
                            Shape = shape,
                            Region = (Rectangle)(faceRect.Rect * invScale),
                            Forehead = InterpolateForehead(shape)
                        });
                }
            }

            return faces.ToArray();
        }

        /// <summary>
        /// Needs a shape of at least 87 points, or indexing throws; returns five points ordered
        /// from index 0 to 4.
        /// </summary>
        public static PointF[] InterpolateForehead(IList<PointF> faceShape)
        {
            PointF[] forehead = new PointF[5];
            // Reflects point 57 through the midpoint of points 36 and 47: with 36=(0,0),
            // 47=(10,0), 57=(5,8) this gives (5,-8).
            forehead[2] = faceShape[36] + faceShape[47] - faceShape[57];
            // Extends point 68 away from 69 by half their distance: 68=(10,0) and 69=(14,0) give
            // (8,0).
            forehead[0] = faceShape[68] - (faceShape[69] - faceShape[68]) / 2.0f;
            forehead[4] = faceShape[86] - (faceShape[85] - faceShape[86]) / 2.0f;
            PointF f = (forehead[0] + forehead[4]) / 2.0f;
            PointF f1 = (forehead[0] + forehead[2]) / 2.0f;
            PointF f3 = (forehead[2] + forehead[4]) / 2.0f;
            // Pushes the midpoint of points 0 and 2 away from f, the midpoint of points 0 and 4,
            // by half the gap between them.
            forehead[1] = f1 - (f - f1) / 2.0f;
            forehead[3] = f3 - (f - f3) / 2.0f;
            return forehead;
        }
        #endregion

        #region Get instance
        public static FaceFinder Current
        {
            get
            {
                return current;
            }
            private set
            {
                current = value;
            }
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Initialize system.
        /// </summary>
        private void Initialize()
        {
            //  create face detector and face alignmentor
            this._detector = FaceDetectorFactory.Create(FaceDetectionType.Hybrid);
            this._alignmentor = FaceAlignmentorFactory.Create(FaceAlignmentType.VestibularShwannoma);
        }
        #endregion
    }
}
