using System;
using GrapeCity.Spreadsheet;

/// <summary>
/// Turns a failed worksheet action into the exception it names (the grid's API throws where the
/// worksheet model reports).
/// </summary>
internal static class ActionExceptions
{
    /// <summary>Throws the exception of a failed result; a successful result is passed over.</summary>
    public static void ThrowIfFailed<T>(ref ActionResult<T> result)
    {
        if (result == null || result.Success)
            return;
        ThrowException(result.Details, result.GetExceptionType());
    }

    /// <summary>
    /// Throws an exception of the given type (InvalidOperationException when none) with the message
    /// (empty for null); the type needs a constructor taking one string.
    /// </summary>
    public static void ThrowException(string message, Type exceptionType)
    {
        Exception ex = (Exception)Activator.CreateInstance(exceptionType ?? typeof(InvalidOperationException), new object[] { message ?? string.Empty });
        throw ex;
    }
}
