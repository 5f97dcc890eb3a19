/*
 * Internal exception type whose three constructors pass straight to Exception and add no data of
 * their own.
 */
using System;




internal class SpreadException : Exception
{
    public SpreadException()
        : base()
    { }
    public SpreadException(string message)
        : base(message)
    { }
    public SpreadException(string message, Exception innerException)
        : base(message, innerException)
    { }
}
