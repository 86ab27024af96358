/*
 * Maps coordinates between a source image and the view that shows it, following a Stretch mode.
 * Setting SourceSize, ViewSize or Stretch to a new value recomputes a per-axis scale and an origin
 * offset. The conversion methods then apply view = image * scale + origin, or its inverse. Until
 * SourceSize is set, Measure does nothing and both scales stay zero.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace FaceParty
{
	public class ImageTransform
	{
		#region Public Functions

		public double XViewToImage(double x)
		{
			// The division needs a measured scale, which stays zero until a source size has been
			// applied.
			Debug.Assert(ScaleX != 0);
			return (x - OriginX) / ScaleX;
		}

		public double YViewToImage(double y)
		{
			Debug.Assert(ScaleY != 0);
			return (y - OriginY) / ScaleY;
		}

		public double XImageToView(double x)
		{
			return x * ScaleX + OriginX;
		}

		public double YImageToView(double y)
		{
			return y * ScaleY + OriginY;
		}
		#endregion

		#region Public Property

		public double ScaleX { get; protected set; }
		public double ScaleY { get; protected set; }
		public double OriginX { get; protected set; }
		public double OriginY { get; protected set; }

		public Size SourceSize
		{
			get { return sourceSize; }
			set
			{
				// Only a changed value triggers Measure.
				if (sourceSize != value)
				{
					sourceSize = value;
					Measure();
				}
			}
		}

		public Size ViewSize
		{
			get { return viewSize; }
			set
			{
				if (viewSize != value)
				{
					viewSize = value;
					Measure();
				}
			}
		}

		public System.Windows.Media.Stretch Stretch
		{
			get { return stretch; }
			set
			{
				if (stretch != value)
				{
					stretch = value;
					Measure();
				}
			}
		}
		#endregion

		#region Private Functions

		private void Measure()
		{
			// With no source size there is nothing to fit, so the earlier scale and origin are
			// kept.
			if (sourceSize == Size.Empty)
				return;

			switch (Stretch)
			{
				case System.Windows.Media.Stretch.None: // keep original size, centered in view
					ScaleY = ScaleX = 1;
					// The origin is negative when the source is larger than the view, which splits
					// the overflow evenly on both sides.
					OriginX = (ViewSize.Width - SourceSize.Width) / 2;
					OriginY = (ViewSize.Height - SourceSize.Height) / 2;
					break;

				case System.Windows.Media.Stretch.Fill: // fill both x, y without original image ratio
					ScaleX = ViewSize.Width / SourceSize.Width;
					ScaleY = ViewSize.Height / SourceSize.Height;
					OriginY = OriginX = 0;
					break;

				case System.Windows.Media.Stretch.Uniform: // fit min(x, y) with original image ratio
					ScaleX = ViewSize.Width / SourceSize.Width;
					ScaleY = ViewSize.Height / SourceSize.Height;
					
					// With a 480x800 view and a 960x1280 source, the scales are 0.5 and 0.625.
					// Uniform keeps 0.5, giving a 480x640 image with OriginX 0 and OriginY 80.
					double scale = Math.Min(ScaleX, ScaleY); // scale to smaller value
					double ww = scale * SourceSize.Width;
					double hh = scale * SourceSize.Height;

					OriginX = (ViewSize.Width - ww) / 2;
					OriginY = (ViewSize.Height - hh) / 2;

					ScaleX = scale;
					ScaleY = scale;
					break;

				case System.Windows.Media.Stretch.UniformToFill: // fit max(x, y)
					ScaleX = ViewSize.Width / SourceSize.Width;
					ScaleY = ViewSize.Height / SourceSize.Height;
					// With the same sizes, 0.625 wins, giving a 600x800 image with OriginX
					// (480-600)/2 = -60.
					scale = Math.Max(ScaleX, ScaleY); // scale to bigger value
					ww = scale * SourceSize.Width;
					hh = scale * SourceSize.Height;

					OriginX = (ViewSize.Width - ww) / 2;
					// Only the horizontal overflow is centered; any vertical overflow lies past
					// the bottom edge.
					OriginY = 0;

					ScaleX = scale;
					ScaleY = scale;
					break;
			}
		}

		#endregion

		#region Private Variables

		private Size sourceSize = Size.Empty;
		private Size viewSize;
		/// <summary>
		/// None gives a 1:1 scale once a source size is set.
		/// </summary>
		private System.Windows.Media.Stretch stretch = System.Windows.Media.Stretch.None;

		#endregion
	}
}
