/*
 * Groups named constants, static handle values and small plain structs for points, rectangles,
 * metrics and packed bytes in one static class. The structs hold public fields with no validation,
 * so callers set and read them directly. The rectangle type stores its four edges rather than an
 * origin and size, and derives width and height from them on each read.
 */
using System.Runtime.InteropServices;

static class NativeConstants
{
    #region Variables & Constants

    public const uint SignBitMask = 0x80000000;
    public const uint FlagEight = 0x8;
    public const int SizeEight = 8;
    public const uint FlagBit19 = 0x80000;
    public const uint FlagBit7 = 0x80;
    public const int ValueThirtyThree = 33;

    public const uint FlagOne = 0x1;
    public const uint FlagTwo = 0x2;
    public const uint FlagFour = 0x4;
    public const uint FlagSixteen = 0x10;

    public const uint BitOne = 0x1;
    public const uint BitTwo = 0x2;
    public const uint BitFour = 0x4;
    public const uint BitEight = 0x8;
    public const uint BitSixteen = 0x10;
    public const uint BitThirtyTwo = 0x20;
    public const uint BitSixtyFour = 0x40;
    public const uint BitOneTwentyEight = 0x80;
    public const uint BitTwoFiftySix = 0x100;
    public const uint BitFiveTwelve = 0x200;
    public const uint BitOneKilo = 0x400;

    public const int IntOne = 1;
    public const int IntTwo = 2;
    public const int IntFour = 4;

    public const byte ByteZero = 0;
    public const byte ByteOne = 1;

    internal const int StatusCodeBase = 581;
    internal const int StatusCodeNext = 582;
    internal const int StatusCodeLast = 583;

    public const uint ModeZero = 0x00;
    public const uint ModeOne = 0x01;
    public const uint ModeFour = 0x04;

    public const int ValueSixFortyTwo = 642;
    public const int ValueEleven = 11;

    /// <summary>
    /// These handle values are static fields, not const, so any code can reassign them, and every
    /// later reader then sees the changed value.
    /// </summary>
    public static nint HandleZero = 0;
    public static nint HandleOne = 1;
    public static nint HandleMinusOne = -1;
    public static nint HandleMinusTwo = -2;

    #endregion //Variables & Constants

    #region Structs

    /// <summary>
    /// Holds a coordinate pair as given, with no conversion or range checks.
    /// </summary>
    public struct NativePoint
    {
        public int Horizontal;
        public int Vertical;

        public NativePoint(int horizontal, int vertical)
        {
            this.Horizontal = horizontal;
            this.Vertical = vertical;
        }
    }

    public struct PointWrapper
    {
        public int PosX;
        public int PosY;

        public PointWrapper(int x, int y)
        {
            this.PosX = x;
            this.PosY = y;
        }

        /// <summary>
        /// Copies X and Y from a System.Drawing.Point by chaining to the two-int constructor.
        /// </summary>
        public PointWrapper(System.Drawing.Point pt) : this(pt.X, pt.Y) { }
    }

    public struct NativeRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public NativeRect(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        /// <summary>
        /// Takes the edges from Rectangle, so Rectangle(10, 20, 30, 40) becomes Left 10, Top 20,
        /// Right 40, Bottom 60, and Width and Height read back as 30 and 40.
        /// </summary>
        public NativeRect(System.Drawing.Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom) { }

        /// <summary>
        /// Shifts both horizontal edges by dx and both vertical edges by dy, so Width and Height
        /// stay unchanged; offsetting (10, 20, 40, 60) by (5, -3) gives (15, 17, 45, 57).
        /// </summary>
        public void Offset(int dx, int dy)
        {
            Left += dx;
            Right += dx;
            Top += dy;
            Bottom += dy;
        }

        /// <summary>
        /// Nothing keeps the edges in order, so this is negative whenever Right is less than Left.
        /// </summary>
        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }
    }

    /// <summary>
    /// Eleven int fields followed by nine byte fields, laid out in declaration order by the default
    /// sequential struct layout.
    /// </summary>
    public struct NativeMetrics
    {
        public int ValueA;
        public int ValueB;
        public int ValueC;
        public int ValueD;
        public int ValueE;
        public int ValueF;
        public int ValueG;
        public int ValueH;
        public int ValueI;
        public int ValueJ;
        public int ValueK;
        public byte ByteA;
        public byte ByteB;
        public byte ByteC;
        public byte ByteD;
        public byte ByteE;
        public byte ByteF;
        public byte ByteG;
        public byte ByteH;
        public byte ByteI;
    }

    /// <summary>
    /// Pack = 1 with sequential layout keeps the four bytes in declaration order with no padding,
    /// so the struct occupies exactly four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PackedBytes
    {
        public byte First;
        public byte Second;
        public byte Third;
        public byte Fourth;
    }

    #endregion //Structs
}
