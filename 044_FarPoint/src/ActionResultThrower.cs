/*
 * Turns an action result's details and exception type into a thrown exception built by reflection,
 * using InvalidOperationException when no type is given and an empty message for null.
 */
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

static class ActionResultThrower
{
    public static void ThrowIfFailed<T>(ref ActionResult<T> result)
    {
        ThrowException(result.Details, result.GetExceptionType());
    }

    public static void ThrowException(string message, Type exceptionType)
    {
        Exception ex = (Exception)Activator.CreateInstance
          (exceptionType == null ? typeof(InvalidOperationException) : exceptionType, new object[] { message == null ? "" : message });
        throw ex;
    }
}
