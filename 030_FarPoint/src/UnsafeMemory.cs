/*
 * Reinterprets memory through references without copying: one helper views a value as a read-only
 * span of another element type, and the other offsets a reinterpreted reference by an element
 * index.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

internal sealed class UnsafeMemory
{
    internal static ReadOnlySpan<TTo> CreateReadOnlySpanFromRef<TFrom, TTo>(in TFrom source, int length)
    {
        return MemoryMarshal.CreateReadOnlySpan(
            ref Unsafe.As<TFrom, TTo>(ref Unsafe.AsRef(in source)),
            length);
    }

    internal static ref TTo AddElementRef<TFrom, TTo>(ref TFrom source, int index)
    {
        return ref Unsafe.Add(ref Unsafe.As<TFrom, TTo>(ref source), index);
    }
}
