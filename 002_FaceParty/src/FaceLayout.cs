/*
 * Plain data holder placing one detected face: centre point, rotation angle, size, and the wrapper
 * around the face it belongs to.
 */
using System.Windows;
using FaceParty.Common;
using Microsoft.Xna.Framework;

namespace FaceParty
{
	public class FaceLayout
	{
		public double CenterX
		{
			get; set;
		}

		public double CenterY
		{
			get; set;
		}

		public double Angle
		{
			get; set;
		}

		public double Width
		{
			get; set;
		}

		public double Height
		{
			get; set;
		}

		public FaceWrapper Wrapper
		{
			get; set;
		}
	}
}
