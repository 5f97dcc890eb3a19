using System;
using System.Text;
using System.Runtime.InteropServices;


namespace FarPoint.Win.Chart
{
	// PixelFormatDescriptor
	// https://msdn.microsoft.com/en-us/library/windows/desktop/dd368826.aspx
	// WinGdi.h
	internal static class GDI
	{
		private const string DLLName = "gdi32.dll";

		// http://pinvoke.net/default.aspx/gdi32/PIXELFORMATDESCRIPTOR.html
		public struct PIXELFORMATDESCRIPTOR
		{
			/// <summary>
			/// Every field is laid out in declaration order with no gaps, so this struct must keep
			/// the exact order and widths of the native descriptor, or ChoosePixelFormat and
			/// DescribePixelFormat would read fields at the wrong offsets.
			/// </summary>
			public ushort nSize;

			public ushort nVersion;

			public uint dwFlags;

			public byte iPixelType;

			public byte cColorBits;

			public byte cRedBits;

			public byte cRedShift;

			public byte cGreenBits;

			public byte cGreenShift;

			public byte cBlueBits;

			public byte cBlueShift;

			public byte cAlphaBits;

			public byte cAlphaShift;

			public byte cAccumBits;

			public byte cAccumRedBits;

			public byte cAccumGreenBits;

			public byte cAccumBlueBits;

			public byte cAccumAlphaBits;

			public byte cDepthBits;

			public byte cStencilBits;

			public byte cAuxBuffers;

			public byte iLayerType;

			public byte bReserved;

			public uint dwLayerMask;

			public uint dwVisibleMask;

			public uint dwDamageMask;

			/// <summary>
			/// Lists the raw fields first and then names each set flag bit, so a dump shows both
			/// the numbers and the decoded capabilities.
			/// </summary>
			public override string ToString()
			{
				StringBuilder ret = new StringBuilder();
            
				ret.Append("{nSize=");
				ret.Append(nSize.ToString());

				ret.Append(",nVersion=");
				ret.Append(nVersion.ToString());

				ret.Append(",dwFlags=0x");
				ret.Append(dwFlags.ToString("x4"));

				ret.Append(",iPixelType=");
				ret.Append(iPixelType.ToString());
				
				ret.Append(",cColorBits=");
				ret.Append(cColorBits.ToString());

				ret.Append(",cRedBits=");
				ret.Append(cRedBits.ToString());

				ret.Append(",cRedShift=");
				ret.Append(cRedShift.ToString());

				ret.Append(",cGreenBits=");
				ret.Append(cGreenBits.ToString());

				ret.Append(",cGreenShift=");
				ret.Append(cGreenShift.ToString());

				ret.Append(",cBlueBits=");
				ret.Append(cBlueBits.ToString());

				ret.Append(",cBlueShift=");
				ret.Append(cBlueShift.ToString());

				ret.Append(",cAlphaBits=");
				ret.Append(cAlphaBits.ToString());

				ret.Append(",cAlphaShift=");
				ret.Append(cAlphaShift.ToString());

				ret.Append(",cAccumBits=");
				ret.Append(cAccumBits.ToString());

				ret.Append(",cAccumRedBits=");
				ret.Append(cAccumRedBits.ToString());

				ret.Append(",cAccumGreenBits=");
				ret.Append(cAccumGreenBits.ToString());

				ret.Append(",cAccumBlueBits=");
				ret.Append(cAccumBlueBits.ToString());

				ret.Append(",cAccumAlphaBits=");
				ret.Append(cAccumAlphaBits.ToString());

				ret.Append(",cDepthBits=");
				ret.Append(cDepthBits.ToString());

				ret.Append(",cStencilBits=");
				ret.Append(cStencilBits.ToString());

				ret.Append(",cAuxBuffers=");
				ret.Append(cAuxBuffers.ToString());

				ret.Append(",iLayerType=");
				ret.Append(iLayerType.ToString());

				ret.Append(",bReserved=");
				ret.Append(bReserved.ToString());

				ret.Append(",dwLayerMask=");
				ret.Append(dwLayerMask.ToString());

				ret.Append(",dwVisibleMask=");
				ret.Append(dwVisibleMask.ToString());

				ret.Append(",dwDamageMask=");
				ret.Append(dwDamageMask.ToString());

				// Any pixel type other than RGBA is shown as color-index, including values outside
				// the two defined constants.
				ret.Append((iPixelType == PFD_TYPE_RGBA ? ",TYPE_RGBA" : ",TYPE_COLORINDEX"));
				ret.Append(((dwFlags & PFD_DOUBLEBUFFER) != 0x00) ? ",DOUBLEBUFFER" : "");
				ret.Append(((dwFlags & PFD_STEREO) != 0x00) ? ",STEREO" : "");
				ret.Append(((dwFlags & PFD_DRAW_TO_WINDOW) != 0x00) ? ",DRAW_TO_WINDOW" : "");
				ret.Append(((dwFlags & PFD_DRAW_TO_BITMAP) != 0x00) ? ",DRAW_TO_BITMAP" : "");
				ret.Append(((dwFlags & PFD_SUPPORT_GDI) != 0x00) ? ",SUPPORT_GDI" : "");
				ret.Append(((dwFlags & PFD_SUPPORT_OPENGL) != 0x00) ? ",SUPPORT_OPENGL" : "");
				ret.Append(((dwFlags & PFD_GENERIC_FORMAT) != 0x00) ? ",GENERIC_FORMAT" : "");
				ret.Append(((dwFlags & PFD_NEED_PALETTE) != 0x00) ? ",NEED_PALETTE" : "");
				ret.Append(((dwFlags & PFD_NEED_SYSTEM_PALETTE) != 0x00) ? ",NEED_SYSTEM_PALETTE" : "");
				ret.Append(((dwFlags & PFD_SWAP_EXCHANGE) != 0x00) ? ",SWAP_EXCHANGE" : "");
				ret.Append(((dwFlags & PFD_SWAP_COPY) != 0x00) ? ",SWAP_COPY" : "");
				ret.Append(((dwFlags & PFD_SWAP_LAYER_BUFFERS) != 0x00) ? ",SWAP_LAYER_BUFFERS" : "");
				ret.Append(((dwFlags & PFD_GENERIC_ACCELERATED) != 0x00) ? ",GENERIC_ACCELERATED" : "");
				ret.Append(((dwFlags & PFD_SUPPORT_DIRECTDRAW) != 0x00) ? ",SUPPORT_DIRECTDRAW" : "");

				ret.Append("}");

								
				return ret.ToString();
			}
		}
		
		public const uint PFD_TYPE_RGBA = 0;
		public const uint PFD_TYPE_COLORINDEX = 1;

		public const uint PFD_MAIN_PLANE = 0;
		public const uint PFD_OVERLAY_PLANE = 1;

		/// <summary>
		/// Layer types go into the byte iLayerType, so this value and the plane constants above
		/// must fit in a byte when cast.
		/// </summary>
		public const uint PFD_UNDERLAY_PLANE = (0xFF);

		
		// pixel format flags
		public const uint PFD_DOUBLEBUFFER = 0x00000001;
		public const uint PFD_STEREO = 0x00000002;
		public const uint PFD_DRAW_TO_WINDOW = 0x00000004;
		public const uint PFD_DRAW_TO_BITMAP = 0x00000008;
		public const uint PFD_SUPPORT_GDI = 0x00000010;
		public const uint PFD_SUPPORT_OPENGL = 0x00000020;
		public const uint PFD_GENERIC_FORMAT = 0x00000040;
		public const uint PFD_NEED_PALETTE = 0x00000080;
		public const uint PFD_NEED_SYSTEM_PALETTE = 0x00000100;
		public const uint PFD_SWAP_EXCHANGE = 0x00000200;
		public const uint PFD_SWAP_COPY = 0x00000400;
		public const uint PFD_SWAP_LAYER_BUFFERS = 0x00000800;
		public const uint PFD_GENERIC_ACCELERATED = 0x00001000;
		public const uint PFD_SUPPORT_DIRECTDRAW = 0x00002000;
	    // flags for use in ChoosePixelFormat only
	    public const uint PFD_DEPTH_DONTCARE = 0x20000000;
	    public const uint PFD_DOUBLEBUFFER_DONTCARE = 0x40000000;
		public const uint PFD_STEREO_DONTCARE = 0x80000000;

		// window messages
		public const int WM_SETCURSOR = 0x0020;
		public const int WM_DESTROY = 0x0002;
		public const int WM_CREATE = 0x0001;
		public const int WM_ERASEBKGND = 0x0014;
		public const int WM_PAINT = 0x000F;
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_KEYUP = 0x0101;
		public const int WM_SIZE = 0x0005;
		
		
		//
		// ChoosePixelFormat
		// https://msdn.microsoft.com/en-us/library/windows/desktop/dd318284.aspx
		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		public static extern unsafe int ChoosePixelFormat(IntPtr hdc, PIXELFORMATDESCRIPTOR* pPfd);
		
		/// <summary>
		/// The ref overloads and the pointer overloads reach the same native entry point; callers
		/// choose whichever suits managed or unsafe code.
		/// </summary>
		[DllImport(DLLName)]
		public static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR pPfd);
				
		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		public static extern int DeleteObject(IntPtr hObject);
		
		//
		// DescribePixelFormat
		// https://msdn.microsoft.com/en-us/library/windows/desktop/dd318286.aspx		
		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		public static extern unsafe int DescribePixelFormat(IntPtr hdc, int iPixelFormat, uint nBytes, PIXELFORMATDESCRIPTOR* pPfd);
		
		[DllImport(DLLName)]
		public static extern int DescribePixelFormat(IntPtr hdc, int iPixelFormat, uint nBytes, ref PIXELFORMATDESCRIPTOR pPfd);


		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		public static extern int GetPixelFormat(IntPtr hDC);

		[DllImport(DLLName)]
		public static extern int SetPixelFormat(IntPtr hdc, int formatIndex, ref PIXELFORMATDESCRIPTOR pPfd);

		[DllImport(DLLName, CallingConvention = CallingConvention.StdCall)]
		public static extern unsafe int SetPixelFormat(IntPtr hdc, int formatIndex, PIXELFORMATDESCRIPTOR* pPfd);


		[DllImport(DLLName)]
		public static extern bool BitBlt(IntPtr hdcDest, // handle to destination DC
		   int nXDest,  // x-coord of destination upper-left corner
		   int nYDest,  // y-coord of destination upper-left corner
		   int nWidth,  // width of destination rectangle
		   int nHeight, // height of destination rectangle
		   IntPtr hdcSrc,   // handle to source DC
		   int nXSrc,   // x-coordinate of source upper-left corner
		   int nYSrc,    // y-coordinate of source upper-left corner
		   int dwRop  // raster operation code
		   );

		[DllImport(DLLName)]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);


		public enum DeviceCap
		{
			/// <summary>
			/// Device driver version
			/// </summary>
			DRIVERVERSION = 0,
			/// <summary>
			/// Device classification
			/// </summary>
			TECHNOLOGY = 2,
			/// <summary>
			/// Horizontal size in millimeters
			/// </summary>
			HORZSIZE = 4,
			/// <summary>
			/// Vertical size in millimeters
			/// </summary>
			VERTSIZE = 6,
			/// <summary>
			/// Horizontal width in pixels
			/// </summary>
			HORZRES = 8,
			/// <summary>
			/// Vertical height in pixels
			/// </summary>
			VERTRES = 10,
			/// <summary>
			/// Number of bits per pixel
			/// </summary>
			BITSPIXEL = 12,
			/// <summary>
			/// Number of planes
			/// </summary>
			PLANES = 14,
			/// <summary>
			/// Number of brushes the device has
			/// </summary>
			NUMBRUSHES = 16,
			/// <summary>
			/// Number of pens the device has
			/// </summary>
			NUMPENS = 18,
			/// <summary>
			/// Number of markers the device has
			/// </summary>
			NUMMARKERS = 20,
			/// <summary>
			/// Number of fonts the device has
			/// </summary>
			NUMFONTS = 22,
			/// <summary>
			/// Number of colors the device supports
			/// </summary>
			NUMCOLORS = 24,
			/// <summary>
			/// Size required for device descriptor
			/// </summary>
			PDEVICESIZE = 26,
			/// <summary>
			/// Curve capabilities
			/// </summary>
			CURVECAPS = 28,
			/// <summary>
			/// Line capabilities
			/// </summary>
			LINECAPS = 30,
			/// <summary>
			/// Polygonal capabilities
			/// </summary>
			POLYGONALCAPS = 32,
			/// <summary>
			/// Text capabilities
			/// </summary>
			TEXTCAPS = 34,
			/// <summary>
			/// Clipping capabilities
			/// </summary>
			CLIPCAPS = 36,
			/// <summary>
			/// Bitblt capabilities
			/// </summary>
			RASTERCAPS = 38,
			/// <summary>
			/// Length of the X leg
			/// </summary>
			ASPECTX = 40,
			/// <summary>
			/// Length of the Y leg
			/// </summary>
			ASPECTY = 42,
			/// <summary>
			/// Length of the hypotenuse
			/// </summary>
			ASPECTXY = 44,
			/// <summary>
			/// Shading and Blending caps
			/// </summary>
			SHADEBLENDCAPS = 45,

			/// <summary>
			/// Logical pixels/inch in X
			/// </summary>
			LOGPIXELSX = 88,
			/// <summary>
			/// Logical pixels/inch in Y
			/// </summary>
			LOGPIXELSY = 90,

			/// <summary>
			/// Number of entries in physical palette
			/// </summary>
			SIZEPALETTE = 104,
			/// <summary>
			/// Number of reserved entries in palette
			/// </summary>
			NUMRESERVED = 106,
			/// <summary>
			/// Actual color resolution
			/// </summary>
			COLORRES = 108,

			// Printing related DeviceCaps. These replace the appropriate Escapes

			/// <summary>
			/// Physical Width in device units
			/// </summary>
			PHYSICALWIDTH = 110,
			/// <summary>
			/// Physical Height in device units
			/// </summary>
			PHYSICALHEIGHT = 111,
			/// <summary>
			/// Physical Printable Area x margin
			/// </summary>
			PHYSICALOFFSETX = 112,
			/// <summary>
			/// Physical Printable Area y margin
			/// </summary>
			PHYSICALOFFSETY = 113,
			/// <summary>
			/// Scaling factor x
			/// </summary>
			SCALINGFACTORX = 114,
			/// <summary>
			/// Scaling factor y
			/// </summary>
			SCALINGFACTORY = 115,

			/// <summary>
			/// Current vertical refresh rate of the display device (for displays only) in Hz
			/// </summary>
			VREFRESH = 116,
			/// <summary>
			/// Vertical height of entire desktop in pixels
			/// </summary>
			DESKTOPVERTRES = 117,
			/// <summary>
			/// Horizontal width of entire desktop in pixels
			/// </summary>
			DESKTOPHORZRES = 118,
			/// <summary>
			/// Preferred blt alignment
			/// </summary>
			BLTALIGNMENT = 119
		}

		public enum DeviceCapTechnology
		{
			/// <summary>
			/// Flatbed plotter.
			/// </summary>
			DT_PLOTTER = 0,
			/// <summary>
			/// Raster display.
			/// </summary>
			DT_RASDISPLAY = 1,
			/// <summary>
			/// Raster printer.
			/// </summary>
			DT_RASPRINTER = 2,
			/// <summary>
			/// Raster camera.
			/// </summary>
			DT_RASCAMERA = 3,
			/// <summary>
			/// Character-stream, PLP.
			/// </summary>
			DT_CHARSTREAM = 4,
			/// <summary>
			/// Metafile, VDM.
			/// </summary>
			DT_METAFILE = 5,
			/// <summary>
			/// Display-file.
			/// </summary>
			DT_DISPFILE = 6
		}

		[DllImport(DLLName, CharSet = CharSet.Auto, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
		public static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

		/// <summary>
		/// Asks for a double-buffered, OpenGL-capable RGBA format with a 24-bit color buffer, an
		/// 8-bit accumulation buffer and a 16-bit depth buffer, then applies the closest match to
		/// the device context. The handle passed in is used as a device context for every call.
		/// </summary>
		public static unsafe void SelectMultiSampling(IntPtr nativeHWND)
		{
			int SelectedFormat = -1;

			PIXELFORMATDESCRIPTOR pfd = new PIXELFORMATDESCRIPTOR();
			pfd = new PIXELFORMATDESCRIPTOR();
			// nSize must hold the marshalled size of the struct, which the native side uses to
			// check the version of the layout it is given.
			pfd.nSize = (ushort)Marshal.SizeOf(typeof(PIXELFORMATDESCRIPTOR));
			pfd.nVersion = 1;
			pfd.dwFlags = PFD_DOUBLEBUFFER | PFD_SUPPORT_OPENGL | PFD_DRAW_TO_WINDOW;
			pfd.iPixelType = (byte)PFD_TYPE_RGBA;
			pfd.cColorBits = 24;//depth
			pfd.cAccumBits = 8;
			pfd.cDepthBits = 16;
			pfd.iLayerType = (byte)PFD_MAIN_PLANE;
			
			// ChoosePixelFormat returns the closest supported format index, or 0 when none
			// matches; that 0 is passed on below unchecked.
			SelectedFormat = GDI.ChoosePixelFormat(nativeHWND, ref pfd);

			PIXELFORMATDESCRIPTOR* pfdx = &pfd;
			// Overwrites pfd with the full description of the chosen format, so SetPixelFormat
			// receives the exact settings of that format and not the request.
			int DLastError = GDI.DescribePixelFormat(nativeHWND, SelectedFormat, (uint)Marshal.SizeOf(typeof(PIXELFORMATDESCRIPTOR)), pfdx);

			// Windows allows the pixel format of a window to be set only once, so a second call on
			// the same device context fails. Both results are ignored.
			int nativePresult = GDI.SetPixelFormat(nativeHWND, SelectedFormat, pfdx);
		}
    }
}
