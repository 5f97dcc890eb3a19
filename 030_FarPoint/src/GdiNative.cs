/*
 * Win32 GDI interop for preparing a device context for OpenGL rendering, plus a few drawing calls.
 * PixelFormatDescriptor mirrors the native PIXELFORMATDESCRIPTOR layout and is passed by pointer
 * or by ref to the pixel-format imports from gdi32.dll. ConfigurePixelFormat fills one with a
 * request and lets ChoosePixelFormat pick the closest format the device supports. It then reads
 * that format's real description back into the same struct and applies it with SetPixelFormat.
 * GetDeviceCaps wraps the native call with a fixed answer when the platform is not Win32NT.
 */
using System;
using System.Runtime.InteropServices;

internal static class GdiNative
{
	/// <summary>
	/// Sequential layout keeps the fields in declaration order with natural alignment, matching the
	/// native structure. That layout is 8 bytes of size, version and flags, then 20 single-byte
	/// fields, then three 4-byte masks from offset 28, giving 40 bytes. Adding, removing or
	/// retyping a field shifts everything after it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct PixelFormatDescriptor
	{
		public ushort Size;         // nSize
		public ushort Version;      // nVersion
		public uint Flags;          // dwFlags
		public byte PixelType;      // iPixelType
		public byte ColorBits;      // cColorBits
		public byte RedBits;        // cRedBits
		public byte RedShift;       // cRedShift
		public byte GreenBits;      // cGreenBits
		public byte GreenShift;     // cGreenShift
		public byte BlueBits;       // cBlueBits
		public byte BlueShift;      // cBlueShift
		public byte AlphaBits;      // cAlphaBits
		public byte AlphaShift;     // cAlphaShift
		public byte AccumBits;      // cAccumBits
		public byte AccumRedBits;   // cAccumRedBits
		public byte AccumGreenBits; // cAccumGreenBits
		public byte AccumBlueBits;  // cAccumBlueBits
		public byte AccumAlphaBits; // cAccumAlphaBits
		public byte DepthBits;      // cDepthBits
		public byte StencilBits;    // cStencilBits
		public byte AuxBuffers;     // cAuxBuffers
		public byte LayerType;      // iLayerType
		public byte Reserved;       // bReserved 
		public uint LayerMask;      // dwLayerMask 
		public uint VisibleMask;    // dwVisibleMask; 
		public uint DamageMask;     // dwDamageMask;

		/// <summary>
		/// Prints every field under its native name, then decodes the pixel type and flag bits into
		/// readable tokens, which is useful for logging what DescribePixelFormat returned.
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("{nSize=");
			sb.Append(Size.ToString());
			sb.Append(",nVersion=");
			sb.Append(Version.ToString());
			sb.Append(",dwFlags=0x");
			// The x4 format pads to at least four hex digits, so the flags set by
			// ConfigurePixelFormat print as 0x0025.
			sb.Append(Flags.ToString("x4"));
			sb.Append(",iPixelType=");
			sb.Append(PixelType.ToString());
			sb.Append(",cColorBits=");
			sb.Append(ColorBits.ToString());
			sb.Append(",cRedBits=");
			sb.Append(RedBits.ToString());
			sb.Append(",cRedShift=");
			sb.Append(RedShift.ToString());
			sb.Append(",cGreenBits=");
			sb.Append(GreenBits.ToString());
			sb.Append(",cGreenShift=");
			sb.Append(GreenShift.ToString());
			sb.Append(",cBlueBits=");
			sb.Append(BlueBits.ToString());
			sb.Append(",cBlueShift=");
			sb.Append(BlueShift.ToString());
			sb.Append(",cAlphaBits=");
			sb.Append(AlphaBits.ToString());
			sb.Append(",cAlphaShift=");
			sb.Append(AlphaShift.ToString());
			sb.Append(",cAccumBits=");
			sb.Append(AccumBits.ToString());
			sb.Append(",cAccumRedBits=");
			sb.Append(AccumRedBits.ToString());
			sb.Append(",cAccumGreenBits=");
			sb.Append(AccumGreenBits.ToString());
			sb.Append(",cAccumBlueBits=");
			sb.Append(AccumBlueBits.ToString());
			sb.Append(",cAccumAlphaBits=");
			sb.Append(AccumAlphaBits.ToString());
			sb.Append(",cDepthBits=");
			sb.Append(DepthBits.ToString());
			sb.Append(",cStencilBits=");
			sb.Append(StencilBits.ToString());
			sb.Append(",cAuxBuffers=");
			sb.Append(AuxBuffers.ToString());
			sb.Append(",iLayerType=");
			sb.Append(LayerType.ToString());
			sb.Append(",bReserved=");
			sb.Append(Reserved.ToString());
			sb.Append(",dwLayerMask=");
			sb.Append(LayerMask.ToString());
			sb.Append(",dwVisibleMask=");
			sb.Append(VisibleMask.ToString());
			sb.Append(",dwDamageMask=");
			sb.Append(DamageMask.ToString());
			// Any pixel type other than 0 is labelled TYPE_COLORINDEX, not only the value 1.
			sb.Append(PixelType == PixelTypeRgba ? ",TYPE_RGBA" : ",TYPE_COLORINDEX");
			// Each set bit adds one token in this fixed order; for flags 0x25 the output ends with
			// ,DOUBLEBUFFER,DRAW_TO_WINDOW,SUPPORT_OPENGL}.
			sb.Append((Flags & DoubleBufferFlag) != 0 ? ",DOUBLEBUFFER" : "");
			sb.Append((Flags & StereoFlag) != 0 ? ",STEREO" : "");
			sb.Append((Flags & DrawToWindowFlag) != 0 ? ",DRAW_TO_WINDOW" : "");
			sb.Append((Flags & DrawToBitmapFlag) != 0 ? ",DRAW_TO_BITMAP" : "");
			sb.Append((Flags & SupportGdiFlag) != 0 ? ",SUPPORT_GDI" : "");
			sb.Append((Flags & SupportOpenGlFlag) != 0 ? ",SUPPORT_OPENGL" : "");
			sb.Append((Flags & GenericFormatFlag) != 0 ? ",GENERIC_FORMAT" : "");
			sb.Append((Flags & NeedPaletteFlag) != 0 ? ",NEED_PALETTE" : "");
			sb.Append((Flags & NeedSystemPaletteFlag) != 0 ? ",NEED_SYSTEM_PALETTE" : "");
			sb.Append((Flags & SwapExchangeFlag) != 0 ? ",SWAP_EXCHANGE" : "");
			sb.Append((Flags & SwapCopyFlag) != 0 ? ",SWAP_COPY" : "");
			sb.Append((Flags & SwapLayerBuffersFlag) != 0 ? ",SWAP_LAYER_BUFFERS" : "");
			sb.Append((Flags & GenericAcceleratedFlag) != 0 ? ",GENERIC_ACCELERATED" : "");
			sb.Append((Flags & SupportDirectDrawFlag) != 0 ? ",SUPPORT_DIRECTDRAW" : "");
			sb.Append("}");
			return sb.ToString();
		}
	}

	public enum PixelStage
	{
		Stage0,
		Stage1,
		Stage2,
		Stage3,
		Stage4,
		Stage5,
		Stage6
	}

	public enum FieldOffset
	{
		Offset0 = 0,
		Offset2 = 2,
		Offset4 = 4,
		Offset6 = 6,
		Offset8 = 8,
		Offset10 = 10,
		Offset12 = 12,
		Offset14 = 14,
		Offset16 = 16,
		Offset18 = 18,
		Offset20 = 20,

		Offset22 = 22,
		Offset24 = 24,
		Offset26 = 26,
		Offset28 = 28,
		Offset30 = 30,
		Offset32 = 32,
		Offset34 = 34,
		Offset36 = 36,
		Offset38 = 38,
		Offset40 = 40,
		Offset42 = 42,
		Offset44 = 44,
		Offset45 = 45,
		Offset88 = 88,
		Offset90 = 90,

		Offset104 = 104,
		Offset106 = 106,
		Offset108 = 108,
		Offset110 = 110,
		Offset111 = 111,
		Offset112 = 112,
		Offset113 = 113,
		Offset114 = 114,
		Offset115 = 115,
		Offset116 = 116,
		Offset117 = 117,
		Offset118 = 118,
		Offset119 = 119,
	}

	private const string Gdi32Library = "gdi32.dll";

	public const uint MainPlane = 0x00000000;
	public const uint OverlayPlane = 0x00000001;
	public const uint PixelTypeRgba = 0x00000000;
	public const uint PixelTypeColorIndex = 0x00000001;
	public const uint AllBitsMask = 0x000000ff;
	/// <summary>
	/// Each flag is a single bit, so flags combine with | and are tested with &amp;, as ToString
	/// and ConfigurePixelFormat do.
	/// </summary>
	public const uint DoubleBufferFlag = 0x00000001;
	public const uint StereoFlag = 0x00000002;
	public const uint DrawToWindowFlag = 0x00000004;
	public const uint DrawToBitmapFlag = 0x00000008;
	public const uint SupportGdiFlag = 0x00000010;
	public const uint SupportOpenGlFlag = 0x00000020;
	public const uint GenericFormatFlag = 0x00000040;
	public const uint NeedPaletteFlag = 0x00000080;
	public const uint NeedSystemPaletteFlag = 0x00000100;
	public const uint SwapExchangeFlag = 0x00000200;
	public const uint SwapCopyFlag = 0x00000400;
	public const uint SwapLayerBuffersFlag = 0x00000800;
	public const uint GenericAcceleratedFlag = 0x00001000;
	public const uint SupportDirectDrawFlag = 0x00002000;
	public const uint ReservedBitsFlag = 0x20000000;
	public const uint ReservedBitsMask = 0x40000000;
	public const uint ReservedBitsAll = 0x80000000;

	public const int DefaultDepth = 32;
	public const int ColorSpaceCode = 2;
	public const int RenderLayerCode = 1;
	public const int TextureUnitCount = 20;
	public const int CapsIndex = 15;
	public const int KeyDownMessage = 256;
	public const int KeyUpMessage = 257;
	public const int ModeCode = 5;

	/// <summary>
	/// The pointer and ref overloads marshal to the same native pointer argument. The pointer forms
	/// need an unsafe context and an address that will not move.
	/// </summary>
	[DllImport(Gdi32Library)]
	public static extern unsafe
	int ChoosePixelFormat(IntPtr hdc, PixelFormatDescriptor* descriptor);

	[DllImport(Gdi32Library)]
	public static extern
	int ChoosePixelFormat(IntPtr hdc, ref PixelFormatDescriptor descriptor);

	[DllImport(Gdi32Library)]
	public static extern int
	DeleteObject(IntPtr handle);

	[DllImport(Gdi32Library)]
	public static extern unsafe
	int DescribePixelFormat(IntPtr hdc, int pixelFormat, uint descriptorSize, PixelFormatDescriptor* descriptor);

	[DllImport(Gdi32Library)]
	public static extern
	int DescribePixelFormat(IntPtr hdc, int pixelFormat, uint descriptorSize, ref PixelFormatDescriptor descriptor);

	[DllImport(Gdi32Library)]
	public static extern int
	GetPixelFormat(IntPtr hdc);

	[DllImport(Gdi32Library)]
	public static extern
	int SetPixelFormat(IntPtr hdc, int pixelFormat, ref PixelFormatDescriptor descriptor);

	[DllImport(Gdi32Library)]
	public static extern unsafe
	int SetPixelFormat(IntPtr hdc, int pixelFormat, PixelFormatDescriptor* descriptor);

	[DllImport(Gdi32Library)]
	public static extern bool
	BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr sourceHdc, int sourceX, int sourceY, int rasterOperation);


	/* Drawing functions. Device Context and Object functions	 */

	[DllImport(Gdi32Library)]
	public static extern IntPtr
	SelectObject(IntPtr hdc, IntPtr handle);

	/* Window and Device Context functions		 */

	[DllImport(Gdi32Library, EntryPoint = "GetDeviceCaps", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
	private static extern int
	NativeGetDeviceCaps(IntPtr hdc, int index);

	/// <summary>
	/// Device capability index of hdc. Where there is no GDI (not Windows) the only device is the
	/// raster display GDI+ draws on, so TECHNOLOGY (2) answers DT_RASDISPLAY (1) and other indexes 0.
	/// </summary>
	public static int GetDeviceCaps(IntPtr hdc, int index)
	{
		// The test is for Win32NT specifically, so any other PlatformID, including the older
		// Win32Windows, takes the fallback and hdc is not used at all.
		if (Environment.OSVersion.Platform != PlatformID.Win32NT)
		{
			return index == 2 ? 1 : 0;
		}
		// SetLastError on the import means a zero result can be followed by
		// Marshal.GetLastWin32Error to read the native error code.
		return NativeGetDeviceCaps(hdc, index);
	}

	/// <summary>
	/// Nothing is returned: the chosen format index and the call results stay in locals. A caller
	/// that needs the format can read it back with GetPixelFormat.
	/// </summary>
	public static unsafe void ConfigurePixelFormat(IntPtr hdc) {
		int pixelFormat = -1;

		PixelFormatDescriptor pfd = new PixelFormatDescriptor();
		pfd = new PixelFormatDescriptor();

		// Marshal.SizeOf gives 40 for this layout, the size of the native structure.
		pfd.Size = (ushort)Marshal.SizeOf(typeof(PixelFormatDescriptor));
		pfd.Version = 1;
		// 0x01 | 0x04 | 0x20 = 0x25: double buffered, drawable to a window, OpenGL capable.
		pfd.Flags = DoubleBufferFlag | DrawToWindowFlag | SupportOpenGlFlag;
		pfd.PixelType = 0; //			RGBA
		// Requests 24 color bits, an 8-bit accumulation buffer and a 16-bit depth buffer. Fields
		// left at zero, such as stencil and alpha bits, ask for none.
		pfd.ColorBits = 24;
		pfd.AccumBits = 8;
		pfd.DepthBits = 16;
		pfd.LayerType = 0;

		// Returns the 1-based index of the closest matching format the device offers, or 0 when
		// none matches. The request is a preference, not a guarantee.
		pixelFormat = GdiNative.ChoosePixelFormat(hdc, &pfd);

		// pfd is a stack local, so its address can be taken without a fixed statement.
		PixelFormatDescriptor* descriptorPointer = &pfd;

		// Overwrites pfd with the description of the chosen format. From here on it holds what the
		// device actually provides, which can differ from the request, for example more depth bits
		// than the 16 asked for.
		int describeResult = GdiNative.DescribePixelFormat(hdc, pixelFormat, (uint)Marshal.SizeOf(typeof(PixelFormatDescriptor)), descriptorPointer);

		// Applies the chosen format to the device context, passing the just-described structure
		// back in.
		int setResult = GdiNative.SetPixelFormat(hdc, pixelFormat, &pfd);
	}
}
