/*
 * Sequentially laid out struct for native interop, with Unicode character marshaling. Field order
 * defines the native layout, so reordering fields changes it.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
internal struct NativeMessageInfo
{
    public int Field1;
    public int Field2;
    public int Field3;
    public int Field4;
    public int Field5;
    /// <summary>
    /// Name is marshaled inline as 128 UTF-16 characters, which includes the terminating null, so
    /// longer strings are cut short.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x80)]
    public string Name;
    public ushort Field6;
    public ushort Field7;
    /// <summary>
    /// Flags is ushort-backed, so it takes two bytes in the layout.
    /// </summary>
    internal NativeStyleFlags Flags;
    public NativeKind Kind;
    public byte Extra;
}
