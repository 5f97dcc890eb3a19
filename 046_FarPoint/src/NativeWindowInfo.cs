using System.Runtime.InteropServices;

/// <summary>
/// The version information of Windows filled by RtlGetVersion (RTL_OSVERSIONINFOEXW): Left holds the
/// size of the structure (set before the call), Top the major, Right the minor version, Bottom the
/// build number and Category the product type.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct NativeWindowInfo
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public int PlatformId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string ServicePack;
    public ushort ServicePackMajor;
    public ushort ServicePackMinor;
    public ushort SuiteMask;
    public OrdinalKind Category;
    public byte Reserved;
}
