/*
 * Exception that only carries a message; the input-map loader throws it when XML cannot be loaded.
 */
namespace FarPoint.Win.Spread
{
    using System;

    public class InvalidFileFormatException : Exception
    {
        public InvalidFileFormatException(string message) : base(message)
        {
        }
    }
}
