/*
 * Reinterprets a value's memory as elements of another type, giving either a read-only span of a
 * given length or a reference to one element by index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class MemoryAccessHelper
{
    internal static ReadOnlySpan<TElement> AsReadOnlySpan<TSource, TElement>(in TSource source, int length)
    {
        return MemoryMarshal.CreateReadOnlySpan<TElement>(ref Unsafe.As<TSource, TElement>(ref Unsafe.AsRef(in source)), length);
    }

    internal static ref TElement GetElementRef<TSource, TElement>(ref TSource source, int index)
    {
        return ref Unsafe.Add(ref Unsafe.As<TSource, TElement>(ref source), index);
    }
}
