/*
 * Declares gdi32 and user32 entry points and the structs used to pass data to them, for code that
 * draws with native GDI on handles taken from GDI+. Struct fields are marshalled sequentially, so
 * each struct's field order is its native layout. Most members are bare extern declarations.
 * DrawText and GetDeviceCaps are managed wrappers that convert arguments or check the platform
 * before calling their private import. The integer constants give names to small groups of mode
 * and style values.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Skips the code-access-security stack walk that would otherwise run on each call into these
/// imports.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal class NativeGdi
{
    /// <summary>
    /// Buffer for the GetObject overload taking ref NativeBitmap. Hatch is pointer-sized, so the
    /// struct's size differs between 32-bit and 64-bit processes.
    /// </summary>
    public struct NativeBitmap
    {
        public int Style;

        public int Color;

        public IntPtr Hatch;
    }

    /// <summary>
    /// CharSet.Auto marshals FaceName as Unicode on Windows NT, which matches the Unicode
    /// CreateFontIndirect and GetObject declarations below.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public struct NativeLogFont
    {
        public int Height;
        public int Width;
        public int Escapement;
        public int Orientation;
        public int Weight;
        public byte Italic;
        public byte Underline;
        public byte StrikeOut;
        public byte CharSet;
        public byte OutPrecision;
        public byte ClipPrecision;
        public byte Quality;
        public byte PitchAndFamily;
        /// <summary>
        /// Marshalled inline as a fixed 32-character buffer, so a longer name is cut short on the
        /// way to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FaceName;

        /// <summary>
        /// Equality across all fourteen fields. FaceName uses string ==, so the match is ordinal
        /// and case-sensitive, and a null FaceName matches only another null.
        /// </summary>
        public bool SameAs(NativeLogFont other)
        {
            return CharSet == other.CharSet && ClipPrecision == other.ClipPrecision && Escapement == other.Escapement && FaceName == other.FaceName && Height == other.Height && Italic == other.Italic && Orientation == other.Orientation && OutPrecision == other.OutPrecision && PitchAndFamily == other.PitchAndFamily && Quality == other.Quality && StrikeOut == other.StrikeOut && Underline == other.Underline && Weight == other.Weight && Width == other.Width;
        }
    }

    public struct NativeDrawState
    {
        public NativeRect First;

        public NativeRect Second;

        public NativeRect Third;

        public IntPtr Handle;
    }

    /// <summary>
    /// Its bool fields marshal as four-byte Win32 BOOLs by default, not as single bytes.
    /// </summary>
    public struct NativeDibSection
    {
        public IntPtr Handle;

        public bool FirstFlag;

        public int FirstValue;

        public int SecondValue;

        public int ThirdValue;

        public int FourthValue;

        public bool SecondFlag;

        public bool ThirdFlag;

        public long FirstLong;

        public long SecondLong;

        public long ThirdLong;

        public long FourthLong;
    }

    public struct NativePoint
    {
        public int X;

        public int Y;

        public NativePoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Holds edges rather than a size, like GDI's RECT. Width and Height are derived from the edges
    /// and go negative when the edges are inverted.
    /// </summary>
    public struct NativeRect
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public NativeRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Right and Bottom come from Rectangle's X+Width and Y+Height, so going through
        /// ToRectangle gives the same rectangle back.
        /// </summary>
        public NativeRect(Rectangle rectangle)
        {
            Left = rectangle.Left;
            Top = rectangle.Top;
            Right = rectangle.Right;
            Bottom = rectangle.Bottom;
        }

        /// <summary>
        /// Shifts all four edges, keeping Width and Height unchanged.
        /// </summary>
        public void Offset(int dx, int dy)
        {
            Left += dx;
            Right += dx;
            Top += dy;
            Bottom += dy;
        }

        /// <summary>
        /// Example: edges (10, 20, 50, 80) give a Rectangle at (10,20) of size 40 by 60.
        /// </summary>
        public static Rectangle ToRectangle(NativeRect rect)
        {
            return new Rectangle
            {
                Location = new Point(rect.Left, rect.Top),
                Width = rect.Width,
                Height = rect.Height
            };
        }
    }

    /// <summary>
    /// Filled through the out and ref parameters of the extent and text-size calls.
    /// </summary>
    public struct NativeSize
    {
        public int Width;

        public int Height;

        public NativeSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// GetTextMetrics below has no CharSet, so the ANSI entry point is bound, and its single-byte
    /// character fields match the byte fields here.
    /// </summary>
    public struct NativeTextMetrics
    {
        public int Height;

        public int Ascent;

        public int Descent;

        public int InternalLeading;

        public int ExternalLeading;

        public int AveCharWidth;

        public int MaxCharWidth;

        public int Weight;

        public int Overhang;

        public int DigitizedAspectX;

        public int DigitizedAspectY;

        public byte FirstChar;

        public byte LastChar;

        public byte DefaultChar;

        public byte BreakChar;

        public byte Italic;

        public byte Underlined;

        public byte StruckOut;

        public byte PitchAndFamily;

        public byte CharSet;
    }

    /// <summary>
    /// Same order and float type as GDI's XFORM, so it can be passed by ref to GetWorldTransform
    /// and SetWorldTransform. A point maps to (x*M11 + y*M21 + Dx, x*M12 + y*M22 + Dy).
    /// </summary>
    public struct NativeMatrix
    {
        public float M11;

        public float M12;

        public float M21;

        public float M22;

        public float Dx;

        public float Dy;

        public NativeMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            Dx = dx;
            Dy = dy;
        }
    }

    /// <summary>
    /// Six-int buffer filled by the GetObject overload taking ref NativeExtentInfo.
    /// </summary>
    public struct NativeExtentInfo
    {
        public int Value1;
        public int Value2;
        public int Value3;
        public int Value4;
        public int Value5;
        public int Value6;
    }

    public const int Unspecified = 0;

    public const int Identity = 1;

    public const int Isotropic = 2;

    public const int Anisotropic = 3;

    public const int Exclude = 4;

    public const int Complement = 5;

    /// <summary>
    /// These are unsigned, unlike the int groups, so they need a cast where an int parameter is
    /// expected, as in SetBkMode.
    /// </summary>
    public const uint Transparent = 1u;

    public const uint Opaque = 2u;

    public const uint Upright = 3u;

    public const uint Bold = 4u;

    public const uint Italic = 5u;

    public const uint Underlined = 6u;

    public const uint Struck = 7u;

    public const uint DefaultCharSet = 8u;

    public const uint Ansi = 9u;

    public const uint Symbol = 10u;

    public const uint Mac = 11u;

    public const uint Shiftjis = 12u;

    public const uint Hangul = 13u;

    public const int Replace = 1;

    public const int Union = 2;

    public const int Xor = 3;

    public const int Intersect = 4;

    public const int Difference = 5;

    /// <summary>
    /// Several style names share a value (Dash and Dot are both 1, Solid and DashDot both 2), so a
    /// value alone does not show which name was meant.
    /// </summary>
    public const int Solid = 2;

    public const int Dash = 1;

    public const int Dot = 1;

    public const int DashDot = 2;

    public const int DashDotDot = 3;

    public const int Null = 4;

    public const int InsideFrame = 5;

    public const int UserStyle = 6;

    public const int Alternate = 7;

    public const int Winding = 8;

    /// <summary>
    /// CharSet.Unicode binds the wide entry point, matching NativeLogFont's Unicode FaceName. The
    /// returned font handle must be freed with DeleteObject.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "CreateFontIndirect", CharSet = CharSet.Unicode)]
    public static extern IntPtr CreateFontIndirect(ref NativeLogFont logFont);

    [DllImport("gdi32.dll", EntryPoint = "CreatePen")]
    public static extern IntPtr CreatePen(int style, int width, int color);

    /// <summary>
    /// GDI refuses to delete an object that is still selected into a DC, so the previous object has
    /// to be selected back first.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
    public static extern bool DeleteObject(IntPtr handle);

    [DllImport("user32.dll", EntryPoint = "DrawIcon")]
    public static extern bool DrawIcon(IntPtr hdc, int x, int y, IntPtr icon);

    [DllImport("gdi32.dll", EntryPoint = "GetGraphicsMode")]
    public static extern int GetGraphicsMode(IntPtr hdc);

    [DllImport("gdi32.dll", EntryPoint = "SetGraphicsMode")]
    public static extern int SetGraphicsMode(IntPtr hdc, int mode);

    [DllImport("gdi32.dll", EntryPoint = "GetWorldTransform")]
    public static extern bool GetWorldTransform(IntPtr hdc, ref NativeMatrix matrix);

    [DllImport("gdi32.dll", EntryPoint = "SetWorldTransform")]
    public static extern bool SetWorldTransform(IntPtr hdc, ref NativeMatrix matrix);

    [DllImport("gdi32.dll", EntryPoint = "GetTextMetrics")]
    public static extern bool GetTextMetrics(IntPtr hdc, ref NativeTextMetrics metrics);

    [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
    public static extern int ReleaseDC(IntPtr window, IntPtr hdc);

    /// <summary>
    /// Returns the previously selected object of the same kind, which callers put back before
    /// freeing their own, as MeasureText does.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr handle);

    [DllImport("Gdi32.dll", EntryPoint = "GetCurrentObject")]
    public static extern IntPtr GetCurrentObject(IntPtr hdc, uint objectType);

    /// <summary>
    /// Mode 1 is TRANSPARENT and 2 is OPAQUE; the call returns the previous mode, or 0 on failure.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SetBkMode")]
    public static extern int SetBkMode(IntPtr hdc, int mode);

    [DllImport("gdi32.dll", EntryPoint = "SetTextColor")]
    public static extern int SetTextColor(IntPtr hdc, int color);

    [DllImport("Gdi32.dll", EntryPoint = "GetTextColor")]
    public static extern int GetTextColor(IntPtr hdc);

    [DllImport("gdi32.dll", EntryPoint = "TextOut", CharSet = CharSet.Unicode)]
    public static extern int TextOut(IntPtr hdc, int x, int y, string text, int length);

    [DllImport("user32.dll", EntryPoint = "DrawText", CharSet = CharSet.Unicode)]
    private static extern int DrawTextNative(IntPtr hDC, string lpString, int nCount, ref NativeRect lpRect, uint uFormat);

    /// <summary>
    /// Converts the managed Rectangle to edge form for the native call and back afterwards, because
    /// DrawText can rewrite the rectangle, for example when it is only asked to compute the size.
    /// An nCount of -1 makes the native call measure a null-terminated string itself.
    /// </summary>
    public static int DrawText(IntPtr hDC, string lpString, int nCount, ref Rectangle lpRect, uint uFormat)
    {
        NativeRect rect = new NativeRect(lpRect);
        int result = DrawTextNative(hDC, lpString, nCount, ref rect, uFormat);
        lpRect = NativeRect.ToRectangle(rect);
        return result;
    }

    /// <summary>
    /// previous is an optional POINT pointer; IntPtr.Zero skips returning the old position.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "MoveToEx")]
    public static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr previous);

    [DllImport("gdi32.dll", EntryPoint = "LineTo")]
    public static extern bool LineTo(IntPtr hdc, int x, int y);

    /// <summary>
    /// The size is in logical units of the DC's current mapping. The [In][Out] attributes marshal
    /// the struct in both directions.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "GetTextExtentPoint32", CharSet = CharSet.Unicode)]
    public static extern bool GetTextExtentPoint32(IntPtr hdc, string text, int length, [In][Out] ref NativeSize size);

    /// <summary>
    /// These overloads bind the one GetObject export to different buffer types. size must be the
    /// byte size of the buffer passed, and the call returns the bytes written, or 0 on failure.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "GetObject")]
    public static extern int GetObject(IntPtr handle, int size, IntPtr buffer);

    [DllImport("gdi32.dll", EntryPoint = "GetObject", CharSet = CharSet.Unicode)]
    public static extern int GetObject(IntPtr handle, int size, ref NativeLogFont buffer);

    [DllImport("gdi32.dll", EntryPoint = "GetObject")]
    public static extern int GetObject(IntPtr handle, int size, ref NativeExtentInfo buffer);

    [DllImport("gdi32.dll", EntryPoint = "GetObject", CharSet = CharSet.Unicode)]
    public static extern int GetObject(IntPtr handle, int size, ref NativeBitmap buffer);

    [DllImport("gdi32.dll", EntryPoint = "GetObject")]
    public static extern int GetObject(IntPtr handle, int size, ref int buffer);

    [DllImport("gdi32.dll", EntryPoint = "ExcludeClipRect")]
    public static extern int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom);

    /// <summary>
    /// Mode sets how region combines with the current clip (1 AND, 2 OR, 3 XOR, 4 DIFF, 5 COPY).
    /// The region is copied, so the caller still owns and frees it.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "ExtSelectClipRgn")]
    public static extern int ExtSelectClipRgn(IntPtr hdc, IntPtr region, int mode);

    [DllImport("gdi32.dll", EntryPoint = "IntersectClipRect")]
    public static extern int IntersectClipRect(IntPtr hdc, int left, int top, int right, int bottom);

    [DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
    public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

    /// <summary>
    /// Pushes the DC state and returns a positive index, or 0 on failure.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SaveDC")]
    public static extern int SaveDC(IntPtr hdc);

    /// <summary>
    /// A positive savedDc restores that level and discards later ones; a negative value counts back
    /// from the current level.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "RestoreDC")]
    public static extern bool RestoreDC(IntPtr hdc, int savedDc);

    [DllImport("gdi32.dll", EntryPoint = "GetMapMode")]
    public static extern int GetMapMode(IntPtr hdc);

    /// <summary>
    /// Extent calls take effect only in the isotropic and anisotropic map modes; previous receives
    /// the old extent.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SetWindowExtEx")]
    public static extern bool SetWindowExtEx(IntPtr hdc, int width, int height, out NativeSize previous);

    [DllImport("gdi32.dll", EntryPoint = "SetViewportExtEx")]
    public static extern bool SetViewportExtEx(IntPtr hdc, int width, int height, out NativeSize previous);

    [DllImport("gdi32.dll", EntryPoint = "GetWindowExtEx")]
    public static extern bool GetWindowExtEx(IntPtr hdc, out NativeSize size);

    [DllImport("gdi32.dll", EntryPoint = "GetViewportExtEx")]
    public static extern bool GetViewportExtEx(IntPtr hdc, out NativeSize size);

    [DllImport("gdi32.dll", EntryPoint = "SetMapMode")]
    public static extern int SetMapMode(IntPtr hdc, int mode);

    [DllImport("gdi32.dll", EntryPoint = "GetWindowOrgEx")]
    public static extern bool GetWindowOrgEx(IntPtr hdc, ref NativePoint origin);

    /// <summary>
    /// previous is an optional POINT pointer, so IntPtr.Zero discards the old origin.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SetWindowOrgEx")]
    public static extern bool SetWindowOrgEx(IntPtr hdc, int x, int y, IntPtr previous);

    /// <summary>
    /// A handle from GetDC is given back with ReleaseDC, not with DeleteObject.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetDC")]
    public static extern IntPtr GetDC(IntPtr window);

    [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
    private static extern int NativeGetDeviceCaps(IntPtr hdc, int index);

    /// <summary>
    /// Device capability index of hdc. Where there is no GDI (not Windows) the only device is the
    /// raster display GDI+ draws on, so TECHNOLOGY (2) answers DT_RASDISPLAY (1) and other
    /// indexes 0.
    /// </summary>
    public static int GetDeviceCaps(IntPtr hdc, int index)
    {
        // Win32NT covers every NT-based Windows. Any other platform value, including the older
        // Win32Windows, takes the fallback.
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        {
            return index == 2 ? 1 : 0;
        }
        return NativeGetDeviceCaps(hdc, index);
    }
}
