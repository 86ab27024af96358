/*
 * Exception subclass whose only constructor passes a message to the base exception.
 */
using System;
using System.Windows;

namespace FaceParty.Exception
{
    public class FaceUIException : System.Exception
    {
        public FaceUIException(string message) : base(message) { }
    }


}
