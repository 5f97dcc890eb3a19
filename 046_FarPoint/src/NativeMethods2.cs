using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// The Windows API the grid calls (window messages and styles, device contexts and DIB sections, paint,
/// gestures, input scope, shell icons), the values it passes, and the loaders of its embedded images and
/// cursors.
/// </summary>
internal static class NativeMethods2
{
    /// <summary>The state in the low word of WM_ACTIVATE's wParam.</summary>
    internal enum MouseActivateResult
    {
        Inactive = 0,
        Active = 1,
        ClickActive = 2
    }

    internal enum WindowMessage
    {
        WM_ACTIVATE = 0x0006,
        SetRedraw = 0x000B,
        WM_MOUSEWHEEL = 0x020A
    }

    internal enum WindowLongIndex
    {
        Style = -16
    }

    /// <summary>The system commands of WM_SYSCOMMAND's wParam.</summary>
    internal enum WindowCommand
    {
        Minimum = 0xF020,
        Maximum = 0xF030,
        Restore = 0xF120
    }

    /// <summary>The results of WM_NCHITTEST that the designer gives for the active chart and its frame.</summary>
    internal enum HitZone
    {
        None = 0,
        Scene = 1,
        SceneLeft = 10,
        SceneRight = 11,
        SceneTop = 12,
        SceneTopLeftCorner = 13,
        SceneTopRightCorner = 14,
        SceneBottom = 15,
        SceneBottomLeftCorner = 16,
        SceneBottomRightCorner = 17
    }

    /// <summary>The flags of RedrawWindow.</summary>
    [Flags]
    internal enum WindowFlags : uint
    {
        Invalidate = 0x0001,
        Frame = 0x0400
    }

    /// <summary>The compression of a DIB.</summary>
    internal enum BitmapDefaults : uint
    {
        BI_RGB = 0
    }

    internal enum ComputerIconType
    {
        ThisPC
    }

    internal enum IconSize
    {
        Large,
        Small
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NativePoint
    {
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Size Size
        {
            get { return new Size(this.Right - this.Left, this.Bottom - this.Top); }
        }
    }

    /// <summary>MINMAXINFO of WM_GETMINMAXINFO.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MinMaxInfo
    {
        public NativePoint Reserved;
        public NativePoint MaxSize;
        public NativePoint MaxPosition;
        public NativePoint MinTrackSize;
        public NativePoint MaxTrackSize;
    }

    /// <summary>GESTURENOTIFYSTRUCT of WM_GESTURENOTIFY.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeWindowInfo
    {
        public uint Size;
        public uint Flags;
        public IntPtr Target;
        public short X;
        public short Y;
        public uint InstanceId;
    }

    /// <summary>GESTURECONFIG of SetGestureConfig.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeEntry
    {
        public uint Id;
        public uint Want;
        public uint Block;
    }

    /// <summary>PAINTSTRUCT of BeginPaint.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeDeviceContext
    {
        public IntPtr Hdc;
        public bool Erase;
        public NativeRect Paint;
        public bool Restore;
        public bool IncUpdate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Reserved;
    }

    /// <summary>MARGINS of DwmExtendFrameIntoClientArea.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FrameMargins
    {
        public int Left;
        public int Right;
        public int Top;
        public int Bottom;

        public FrameMargins(int all)
        {
            this.Left = all;
            this.Right = all;
            this.Top = all;
            this.Bottom = all;
        }
    }

    /// <summary>BITMAPINFO (header and one colour entry) of CreateDIBSection; a negative height makes a top-down DIB.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class BitmapInfo
    {
        public int Size = Marshal.SizeOf(typeof(BitmapInfo));
        public int Width;
        public int Height;
        public short Planes = 1;
        public short BitCount;
        public BitmapDefaults Compression;
        public int SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
        public int Colors;

        public BitmapInfo(int width, int height, short bitCount, BitmapDefaults compression)
        {
            this.Width = width;
            this.Height = height;
            this.BitCount = bitCount;
            this.Compression = compression;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct ShellFileInfo
    {
        public IntPtr Icon;
        public int IconIndex;
        public uint Attributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string DisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string TypeName;
    }

    private const uint SHGFI_ICON = 0x000000100;
    private const uint SHGFI_LARGEICON = 0x000000000;
    private const uint SHGFI_SMALLICON = 0x000000001;
    private const uint SHGFI_PIDL = 0x000000008;
    private const int CSIDL_DRIVES = 0x0011;

    [DllImport("user32.dll")]
    internal static extern IntPtr SendMessage(IntPtr hWnd, WindowMessage msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

    /// <summary>For EM_GETOLEINTERFACE: the rich edit's OLE interface comes back as an object.</summary>
    [DllImport("user32.dll")]
    internal static extern int SendMessage(HandleRef hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.IUnknown)] out object lParam);

    [DllImport("user32.dll")]
    internal static extern int GetWindowLong(IntPtr hWnd, WindowLongIndex index);

    [DllImport("user32.dll")]
    internal static extern int SetWindowLong(IntPtr hWnd, WindowLongIndex index, int value);

    [DllImport("user32.dll")]
    internal static extern IntPtr GetWindow(HandleRef hWnd, int command);

    [DllImport("user32.dll")]
    internal static extern IntPtr BeginPaint(IntPtr hWnd, out NativeDeviceContext paint);

    [DllImport("user32.dll")]
    internal static extern bool EndPaint(IntPtr hWnd, ref NativeDeviceContext paint);

    [DllImport("user32.dll")]
    internal static extern bool ShowWindow(IntPtr hWnd, int command);

    [DllImport("user32.dll")]
    internal static extern bool RedrawWindow(IntPtr hWnd, IntPtr update, IntPtr updateRegion, WindowFlags flags);

    [DllImport("user32.dll")]
    internal static extern bool GetCursorPos(ref Point point);

    [DllImport("user32.dll")]
    internal static extern short GetKeyState(int virtualKey);

    [DllImport("user32.dll")]
    internal static extern bool SetGestureConfig(IntPtr hWnd, uint reserved, uint count, [In] NativeEntry[] config, uint size);

    [DllImport("user32.dll")]
    internal static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    internal static extern IntPtr GetWindowDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

    [DllImport("gdi32.dll")]
    internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("gdi32.dll")]
    internal static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

    [DllImport("gdi32.dll")]
    internal static extern IntPtr CreateDIBSection(IntPtr hdc, [In] BitmapInfo info, uint usage, out IntPtr bits, IntPtr section, uint offset);

    [DllImport("gdi32.dll")]
    internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

    [DllImport("gdi32.dll")]
    internal static extern bool DeleteObject(IntPtr obj);

    [DllImport("gdi32.dll")]
    internal static extern bool DeleteDC(IntPtr hdc);

    [DllImport("gdi32.dll")]
    internal static extern bool BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int sourceX, int sourceY, int rop);

    [DllImport("gdi32.dll")]
    internal static extern int SetGraphicsMode(IntPtr hdc, int mode);

    [DllImport("gdi32.dll")]
    internal static extern bool GetWorldTransform(IntPtr hdc, out GraphicsTransform transform);

    [DllImport("gdi32.dll")]
    internal static extern bool SetWorldTransform(IntPtr hdc, ref GraphicsTransform transform);

    [DllImport("gdi32.dll")]
    internal static extern int SetMapMode(IntPtr hdc, int mode);

    [DllImport("gdi32.dll")]
    internal static extern int GetClipRgn(IntPtr hdc, IntPtr region);

    /// <summary>The clip region of the DC copied into a new region; 0 when the DC has none (the region is then freed).</summary>
    internal static int GetClipRgn(IntPtr hdc, ref IntPtr region)
    {
        region = CreateRectRgn(0, 0, 0, 0);
        int result = GetClipRgn(hdc, region);
        if (result <= 0)
        {
            DeleteObject(region);
            region = IntPtr.Zero;
        }
        return result;
    }

    [DllImport("gdi32.dll")]
    private static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

    [DllImport("gdi32.dll")]
    internal static extern int SelectClipRgn(IntPtr hdc, IntPtr region);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

    [DllImport("msctf.dll")]
    internal static extern int SetInputScope(IntPtr hWnd, FarPoint.Win.InputScopeNameValue inputScope);

    [DllImport("shell32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SHGetFileInfo(string path, uint attributes, ref ShellFileInfo info, uint size, uint flags);

    [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
    private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint attributes, ref ShellFileInfo info, uint size, uint flags);

    [DllImport("shell32.dll")]
    private static extern int SHGetSpecialFolderLocation(IntPtr hWnd, int folder, out IntPtr pidl);

    [DllImport("user32.dll")]
    private static extern bool DestroyIcon(IntPtr icon);

    /// <summary>The shell's icon of a file, folder or drive; null when the shell gives none.</summary>
    internal static Icon GetIcon(string path, bool small)
    {
        ShellFileInfo info = new ShellFileInfo();
        SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | (small ? SHGFI_SMALLICON : SHGFI_LARGEICON));
        return TakeIcon(info.Icon);
    }

    /// <summary>The shell's icon of a virtual folder; null when the shell gives none.</summary>
    internal static Icon GetComputerIcon(ComputerIconType type, IconSize size)
    {
        IntPtr pidl;
        if (SHGetSpecialFolderLocation(IntPtr.Zero, CSIDL_DRIVES, out pidl) != 0)
        {
            return null;
        }
        try
        {
            ShellFileInfo info = new ShellFileInfo();
            SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_PIDL | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON));
            return TakeIcon(info.Icon);
        }
        finally
        {
            Marshal.FreeCoTaskMem(pidl);
        }
    }

    /// <summary>A managed copy of the icon handle, which is then destroyed.</summary>
    private static Icon TakeIcon(IntPtr handle)
    {
        if (handle == IntPtr.Zero)
        {
            return null;
        }
        Icon icon = (Icon)Icon.FromHandle(handle).Clone();
        DestroyIcon(handle);
        return icon;
    }

    /// <summary>The images embedded in the grid (FarPoint.Win.Spread.*), and the words packed in message parameters.</summary>
    internal static class ImageResources
    {
        /// <summary>The embedded image of that name under FarPoint.Win.Spread.; scaled to the screen when asked. Null when there is none.</summary>
        public static Bitmap GetBitmap(string name, bool scaled)
        {
            string path = "FarPoint.Win.Spread." + name;
            var assembly = typeof(NativeMethods2).Assembly;
            return scaled
                ? FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(assembly, path, FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor)
                : FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(assembly, path);
        }

        /// <summary>The low word, unsigned.</summary>
        public static int LowWord(IntPtr value)
        {
            return (int)(value.ToInt64() & 0xFFFF);
        }

        /// <summary>The high word, unsigned.</summary>
        public static int HighWord(IntPtr value)
        {
            return (int)((value.ToInt64() >> 16) & 0xFFFF);
        }

        /// <summary>The signed x coordinate packed in the low word of lParam.</summary>
        public static int GetX(int lParam)
        {
            return (short)(lParam & 0xFFFF);
        }

        /// <summary>The signed y coordinate packed in the high word of lParam.</summary>
        public static int GetY(int lParam)
        {
            return (short)((lParam >> 16) & 0xFFFF);
        }
    }

    /// <summary>Cursors read from streams (embedded .cur files).</summary>
    internal static class CursorLoader
    {
        /// <summary>The cursor in the stream; null when there is no stream.</summary>
        public static Cursor LoadFromStream(Stream stream)
        {
            return stream == null ? null : new Cursor(stream);
        }
    }
}
