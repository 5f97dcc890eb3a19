namespace FarPoint.Win
{
	/// <summary>
	/// Window messages the input text box handles or sends.
	/// </summary>
	internal enum Msg
	{
		WM_MOUSEACTIVATE = 0x0021,
		WM_KEYDOWN = 0x0100,
		WM_KEYUP = 0x0101,
		WM_CHAR = 0x0102,
		WM_MOUSEMOVE = 0x0200,
		WM_LBUTTONDOWN = 0x0201,
		WM_LBUTTONUP = 0x0202,
		WM_IME_NOTIFY = 0x0282,
		WM_CUT = 0x0300,
		WM_COPY = 0x0301,
		WM_PASTE = 0x0302,
		WM_CLEAR = 0x0303,
		WM_UNDO = 0x0304
	}
}
