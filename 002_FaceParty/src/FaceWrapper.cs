/*
 * Mutable holder giving a single detected face object a reference container.
 */
using FaceParty.Common;


namespace FaceParty
{
    public class FaceWrapper
    {
        public Face Face
        {
            get;
            set;
        }
    }
}
