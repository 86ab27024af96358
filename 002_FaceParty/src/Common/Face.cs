using Microsoft.FaceSdk.Common;

namespace FaceParty.Common
{
    /// <summary>
    /// Detected face: region plus outline points in original image coordinates.
    /// </summary>
    public class Face
    {
        public Rectangle Region { get; set; }
        /// <summary>
        /// face shape is stored in original image coordinate
        /// </summary>
        public PointF[] Shape { get; set; }

        /// <summary>
        /// face shape is stored in original image coordinate
        /// </summary>
        public PointF[] Forehead { get; set; }



    }
}
