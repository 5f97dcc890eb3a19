using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Touch;

/// <summary>
/// Windows pointer-input (WM_POINTER) calls and structures used by the touch handling, and the
/// helpers that unpack pointer message parameters. Pointer messages only exist on Windows; the
/// device-source query answers Mouse elsewhere, since only the mouse sends input there.
/// </summary>
internal static class NativeTouchMethods
{
	private const int WM_MOUSEMOVE = 0x0200;
	private const int MK_LBUTTON = 0x0001;
	private const uint PointerSignatureMask = 0xFFFFFF00;
	private const uint PointerSignature = 0xFF515700;
	private const uint TouchBit = 0x80;

	/// <summary>
	/// POINTER_INPUT_TYPE values.
	/// </summary>
	internal enum PointerInputKind
	{
		Pointer = 1,
		Touch2 = 2,
		Pen2 = 3,
		Mouse = 4,
		Touchpad = 5
	}

	/// <summary>
	/// POINTER_FLAGS values.
	/// </summary>
	[Flags]
	internal enum PointerFlags
	{
		None = 0,
		New = 0x1,
		InRange = 0x2,
		InContact = 0x4,
		FirstButton = 0x10,
		SecondButton = 0x20,
		ThirdButton = 0x40,
		FourthButton = 0x80,
		FifthButton = 0x100,
		Primary = 0x2000,
		TouchConfidence = 0x4000,
		Canceled = 0x8000,
		Down = 0x10000,
		Update = 0x20000,
		Up = 0x40000,
		Wheel = 0x80000,
		HWheel = 0x100000,
		CaptureChanged = 0x200000
	}

	/// <summary>
	/// PEN_FLAGS values.
	/// </summary>
	[Flags]
	internal enum PenFlags
	{
		None = 0,
		BarrelButton = 0x1,
		Inverted2 = 0x2,
		Eraser = 0x4
	}

	/// <summary>
	/// A POINT: x and y.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PixelLocation
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// A RECT in screen pixels.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ContactBounds
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// POINTER_INFO; pixelLocation is the pixel location.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PointerInfo
	{
		public PointerInputKind pointerType;
		public uint pointerId;
		public uint frameId;
		public PointerFlags _pointerFlags;
		public IntPtr sourceDevice;
		public IntPtr hwndTarget;
		public PixelLocation pixelLocation;
		public PixelLocation himetricLocation;
		public PixelLocation pixelLocationRaw;
		public PixelLocation himetricLocationRaw;
		public uint time;
		public uint historyCount;
		public int inputData;
		public uint keyStates;
		public ulong performanceCount;
		public int buttonChangeType;
	}

	/// <summary>
	/// POINTER_TOUCH_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct TouchInfo
	{
		public PointerInfo pointerInfo;
		public int touchFlags;
		public int touchMask;
		public ContactBounds _rcContact;
		public ContactBounds _rcContactRaw;
		public uint _orientation;
		public uint _pressure;
	}

	/// <summary>
	/// POINTER_PEN_INFO.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PenInfo
	{
		public PointerInfo pointerInfo;
		public PenFlags _pen;
		public int penMask;
		public uint _pressure;
		public uint _rotation;
		public int _tiltX;
		public int _tiltY;
	}

	[DllImport("user32.dll", SetLastError = true)]
	internal static extern bool GetPointerInfo(uint pointerId, out PointerInfo pointerInfo);

	[DllImport("user32.dll", SetLastError = true)]
	internal static extern bool GetPointerType(uint pointerId, out PointerInputKind pointerType);

	[DllImport("user32.dll", SetLastError = true)]
	internal static extern bool GetPointerTouchInfo(uint pointerId, out TouchInfo touchInfo);

	[DllImport("user32.dll", SetLastError = true)]
	internal static extern bool GetPointerPenInfo(uint pointerId, out PenInfo penInfo);

	[DllImport("user32.dll")]
	private static extern IntPtr GetMessageExtraInfo();

	[DllImport("user32.dll")]
	private static extern IntPtr SetCapture(IntPtr hwnd);

	[DllImport("user32.dll")]
	private static extern IntPtr GetCapture();

	[DllImport("user32.dll")]
	private static extern bool ReleaseCapture();

	[DllImport("user32.dll")]
	private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// Which device sent the mouse message being processed: pen and touch input mark the
	/// message's extra information with a signature (and a touch bit).
	/// </summary>
	internal static MessageDeviceType GetMessageDeviceType()
	{
		if (Environment.OSVersion.Platform != PlatformID.Win32NT)
		{
			return MessageDeviceType.Mouse;
		}
		uint extra = (uint)GetMessageExtraInfo().ToInt64();
		if ((extra & PointerSignatureMask) != PointerSignature)
		{
			return MessageDeviceType.Mouse;
		}
		return (extra & TouchBit) != 0 ? MessageDeviceType.Touch : MessageDeviceType.Pen;
	}

	/// <summary>
	/// The low word of a message parameter (the pointer id of a pointer message).
	/// </summary>
	internal static int LOWORD(IntPtr value)
	{
		return (int)(value.ToInt64() & 0xFFFF);
	}

	private static int HIWORD(IntPtr value)
	{
		return (int)((value.ToInt64() >> 16) & 0xFFFF);
	}

	internal static bool IS_POINTER_INCONTACT_WPARAM(IntPtr wParam)
	{
		return (HIWORD(wParam) & (int)PointerFlags.InContact) != 0;
	}

	internal static bool IS_POINTER_INRANGE_WPARAM(IntPtr wParam)
	{
		return (HIWORD(wParam) & (int)PointerFlags.InRange) != 0;
	}

	/// <summary>
	/// Signed x of a packed screen position.
	/// </summary>
	internal static int GET_X_LPARAM(int lParam)
	{
		return (short)(lParam & 0xFFFF);
	}

	/// <summary>
	/// Signed y of a packed screen position.
	/// </summary>
	internal static int GET_Y_LPARAM(int lParam)
	{
		return (short)((lParam >> 16) & 0xFFFF);
	}

	/// <summary>
	/// The screen position packed in lParam, in client coordinates of control.
	/// </summary>
	internal static Point LOPOINT(Control control, IntPtr lParam)
	{
		int packed = MessageParamReader.ToInt32(lParam);
		return ScreenToClient(control, new Point(GET_X_LPARAM(packed), GET_Y_LPARAM(packed)));
	}

	/// <summary>
	/// A screen point in client coordinates of control; with no control it stays as it is.
	/// </summary>
	internal static Point ScreenToClient(Control control, Point point)
	{
		if (control == null || control.IsDisposed)
		{
			return point;
		}
		return control.PointToClient(point);
	}

	internal static Rectangle ScreenToClient(Control control, Rectangle rect)
	{
		if (control == null || control.IsDisposed)
		{
			return rect;
		}
		return control.RectangleToClient(rect);
	}

	/// <summary>
	/// Scale of control's (or the screen's) resolution to 96 dpi on each axis.
	/// </summary>
	internal static PointF GetDpiScale(Control control)
	{
		Graphics g = control != null && control.IsHandleCreated ? control.CreateGraphics() : Graphics.FromHwnd(IntPtr.Zero);
		using (g)
		{
			return new PointF(g.DpiX / 96f, g.DpiY / 96f);
		}
	}

	/// <summary>
	/// Captures the mouse for hwnd.
	/// </summary>
	internal static void SetMouseCapture(IntPtr hwnd)
	{
		SetCapture(hwnd);
	}

	/// <summary>
	/// Ends the mouse capture of hwnd, when it holds it and release is asked for.
	/// </summary>
	internal static void ReleaseMouseCapture(IntPtr hwnd, bool release)
	{
		if (release && GetCapture() == hwnd)
		{
			ReleaseCapture();
		}
	}

	/// <summary>
	/// Posts a mouse move to hwnd at the client position (x, y), with the left button down when
	/// buttonDown is set.
	/// </summary>
	internal static void PostMouseMove(IntPtr hwnd, int x, int y, bool buttonDown)
	{
		int lParam = (y << 16) | (x & 0xFFFF);
		PostMessage(hwnd, WM_MOUSEMOVE, (IntPtr)(buttonDown ? MK_LBUTTON : 0), (IntPtr)lParam);
	}
}
