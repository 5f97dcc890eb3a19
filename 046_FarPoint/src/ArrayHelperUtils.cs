using System;

/// <summary>Copies of parts of arrays.</summary>
internal static class ArrayHelperUtils
{
    /// <summary>A new array of the count items of array from start on.</summary>
    internal static T[] Clone<T>(T[] array, int start, int count)
    {
        if (array == null)
            return null;
        T[] result = new T[count];
        Array.Copy(array, start, result, 0, count);
        return result;
    }
}
