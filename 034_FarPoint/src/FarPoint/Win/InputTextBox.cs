/*
 * Hosts a text box inside a SuperEditBase parent and adds draggable caret grippers to it. The
 * parent decides on keys, characters, the value, user errors and advance. A lazily created
 * CaretTracker reports gripper drags through OnCaretDragStart, OnCaretMoving and OnCaretDragEnd.
 * These turn gripper positions into synthetic WM_LBUTTONDOWN and WM_MOUSEMOVE messages for the
 * native edit control, while the isDragging and isSelecting flags hold back real mouse input.
 * WndProc filters clipboard messages when AllowClipboardKeys is false and redraws the grippers
 * after scrolling, mouse-up and IME composition moves, and OnGotFocus places the caret according
 * to EditModeCursorPosition.
 */
using System;


using Microsoft.Win32;


using System.Runtime.InteropServices;

using System.ComponentModel;

using System.Security.Permissions;

using System.Drawing;

using System.Windows.Forms;



using FarPoint.Win.SuperEdit;



namespace FarPoint.Win

{
	[ToolboxItem(false)]

	public class InputTextBox : SEditTextBox

	{

        /// <summary>
        /// Caret placement mode read by OnGotFocus and exposed through the EditModeCursorPosition
        /// property; it starts at the enum's default value.
        /// </summary>
        EditModeCursorPosition ct;



		/// <summary>
		/// True from OnCaretDragStart until the first OnCaretMoving call whose index differs from
		/// dragStartPosition; that first real move may collapse the selection to the anchor.
		/// </summary>
		private bool dragStarting;

		/// <summary>
		/// Set after OnCaretMoving sends its synthetic button-down and cleared in OnCaretDragEnd;
		/// while set, OnMouseDown skips the base handler, and WM_MOUSEMOVE is dropped if isDragging
		/// is also set.
		/// </summary>
		private bool isSelecting;

		private bool isDragging;

		/// <summary>
		/// Last character index for which a button-down was sent; it skips repeat sends for the
		/// same index, is passed as a hint to GetIndexAtLocation, and -1 forces the next move
		/// through.
		/// </summary>
		private int lastDragPosition;

		/// <summary>
		/// Selection end that stays fixed while a gripper is dragged.
		/// </summary>
		private int anchorPosition;

		/// <summary>
		/// Index of the dragged gripper's end when the drag began; it is -1 until the first drag.
		/// </summary>
		private int dragStartPosition = -1;



		/// <summary>
		/// Handled in WndProc so the grippers follow the text after scrolling or wheel input.
		/// </summary>
		private const int WM_HSCROLL = 276;

		private const int WM_VSCROLL = 277;

		private const int WM_MOUSEWHEEL = 522;



		#region SendMessage

		/// <summary>
		/// Used to inject synthetic mouse messages into the native edit control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]

		[DllImport("user32.dll", CharSet=CharSet.Auto)]

		public static extern  System.IntPtr SendMessage(System.IntPtr hWnd, 

			int Msg, System.IntPtr wParam, System.IntPtr lParam);

		#endregion



		private CaretTracker caretTracker;



		#region caret tracking

		/// <summary>
		/// Created on first use; the parent is passed through an "as" cast, so it is null when the
		/// parent does not implement ISelectionLengthProvider.
		/// </summary>
		CaretTracker Tracker

		{

			get

			{

				if (caretTracker == null)

				{

					caretTracker = new CaretTracker((Parent as ISelectionLengthProvider), new CaretTracker.CaretHandler(OnCaretMoving), new CaretTracker.CaretPointProvider(GetSelectionStartPoint), new CaretTracker.CaretPointProvider(GetSelectionEndPoint), new CaretTracker.CaretHandler(OnCaretDragEnd), new CaretTracker.CaretHandler(OnCaretDragStart));

				}



				return caretTracker;

			}

		}



		/// <summary>
		/// Switches a control style of the text box, such as Selectable, from its owner.
		/// </summary>
		internal void SwitchControlStyle(ControlStyles flag, bool value)
		{
			SetStyle(flag, value);
		}

		internal void RefreshCaret()

		{

			Tracker.UpdateGrippers();

		}

		internal void HideCaret()

		{

			Tracker.HideGrippers();

		}



		/// <summary>
		/// Records which selection end stays fixed. With SelectionStart 3 and SelectionLength 4,
		/// dragging the start gripper gives anchor 7 and dragStartPosition 3, while dragging the
		/// end gripper gives anchor 3 and dragStartPosition 7; with an empty selection both equal
		/// SelectionStart.
		/// </summary>
		void OnCaretDragStart(bool isStart, LocationChangedEventArgs args)

		{

			isDragging = true;

			dragStarting = true;



			// Set the last indicated position

			if (SelectionLength > 0)

			{

				if (isStart == true)

				{

					this.anchorPosition = SelectionStart + SelectionLength;

					this.dragStartPosition = SelectionStart;

				}

				else

				{

				    this.anchorPosition = SelectionStart;

					this.dragStartPosition = SelectionStart + SelectionLength;

				}



			}

			else

			{

				this.anchorPosition = SelectionStart;

				this.dragStartPosition = this.anchorPosition;

			}



		}



		/// <summary>
		/// At this point isSelecting is already false and isDragging is still true, so WndProc
		/// passes the synthetic WM_MOUSEMOVE on to the native control; lParam packs Y into the high
		/// word and X into the low word.
		/// </summary>
		void OnCaretDragEnd(bool isStart, LocationChangedEventArgs args)

		{

			this.isSelecting = false;

			this.Capture = false;



			int index = TextBoxCaretHelper.GetIndexAtLocation(this, args, -1);

			Point location = TextBoxCaretHelper.GetCaretLocation(this, index);

			SendMessage(this.Handle, (int) (Msg.WM_MOUSEMOVE), (IntPtr)5, (IntPtr)((location.Y << 16) | location.X));



			RefreshCaret();

			this.isDragging = false;

		}



		int LastDragPosition

		{

			get { return lastDragPosition; }

			set { lastDragPosition = value; }

		}



		/// <summary>
		/// Maps the gripper location to a character index and sends a button-down there. Nothing
		/// happens while the index still equals the drag's starting index. On the first real move,
		/// if the anchor is on screen, the selection collapses to the anchor and LastDragPosition
		/// is reset so that this move is not skipped.
		/// </summary>
		void OnCaretMoving(bool isStart, LocationChangedEventArgs args)

		{

			int index = TextBoxCaretHelper.GetIndexAtLocation(this, args, LastDragPosition);



			if (dragStarting && index == dragStartPosition)

			{

				return;

			}



			Point anchor = TextBoxCaretHelper.GetCaretLocation(this, this.anchorPosition);

			if (dragStarting && TextBoxCaretHelper.IsPointVisible(this, anchor))

			{



				Select(this.anchorPosition, 0);

				LastDragPosition = -1;

			}



			if (LastDragPosition == index)

			{

				return;

			}



			LastDragPosition = index;

			Point location = TextBoxCaretHelper.GetCaretLocation(this, index);



			int charWidth = TextBoxCaretHelper.MeasureCharWidth(this, GetCharFromPosition(location));

			// A point left of the client area is pushed at least one character width left, and one
			// below it at least one character width below the bottom, so it lies clearly beyond
			// the edge.
			if (location.X < 0)

			{

				location.X = System.Math.Min(-charWidth, location.X);

			}



			if (location.Y > ClientSize.Height)

			{

				location.Y = System.Math.Max(ClientSize.Height + charWidth, location.Y);

			}



			// Aims at the middle of the line. For example, a caret at Y 32 with a 16-pixel font
			// becomes Y 40, and any Y of 0 or less becomes 0.
			location.Y = (location.Y > 0) ? location.Y + ((int)Font.GetHeight()) / 2 : 0;



            int lParam = TextBoxCaretHelper.MakeLParam(location.X, location.Y);



            SendMessage(Handle, (int)Msg.WM_LBUTTONDOWN, (IntPtr)5, (IntPtr)lParam);

			isSelecting = true;

			dragStarting = false;



			RefreshCaret();

		}

		#endregion



		/// <summary>
		/// Keeps the synthetic button-downs of a gripper drag from reaching the base MouseDown
		/// handling.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)

		{

			if (!isSelecting)

				base.OnMouseDown(e);

		}



		private Point GetSelectionStartPoint(out bool visible)

		{

			return GetCaretScreenPoint(SelectionStart, out visible);

		}



		private Point GetSelectionEndPoint(out bool visible)

		{

			return GetCaretScreenPoint(SelectionStart + SelectionLength, out visible);

		}



		/// <summary>
		/// Converts a character index into a gripper point on screen: half a gripper width left of
		/// the caret and one line below it. For example, a client caret at (20,5) with the inflated
		/// client origin at (99,199), a 10-pixel gripper and a 16-pixel line gives caret (119,204)
		/// and gripper point (114,220). visible is true only when a 1-pixel-wide, line-high caret
		/// rectangle fits inside the client area.
		/// </summary>
		private Point GetCaretScreenPoint(int index, out bool visible)

		{



			Point caret = TextBoxCaretHelper.GetCaretLocation(this, index);

			int lineHeight = (int)Font.GetHeight();

			Rectangle clientBounds = this.RectangleToScreen(ClientRectangle);

			clientBounds.Inflate(1, 1);

			Size gripperSize = Tracker.GripperSize;

			caret.X += clientBounds.X;

			caret.Y += clientBounds.Y;

			Point location = new Point(caret.X - gripperSize.Width/2, caret.Y + lineHeight);



			visible = true;

			Rectangle caretBounds = new Rectangle(caret, new Size(1, (int)Font.GetHeight()));



			// Scroll bars shrink the visible area only for multiline boxes.
			if (Multiline)

			{

				if (ScrollBars == ScrollBars.Both)

				{

                    clientBounds.Width -= System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;

                    clientBounds.Height -= System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;

				}

				else if (ScrollBars == ScrollBars.Horizontal)

				{

                    clientBounds.Height -= System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;

				}

				else if (ScrollBars == ScrollBars.Vertical)

				{

                    clientBounds.Width -= System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;

				}

			}



			visible = clientBounds.Contains(caretBounds);



			return location;

	    }



		/// <summary>
		/// While false, which is the default, SetBoundsCore ignores every position and size change,
		/// so the control moves or resizes only after BoundsEnabled is set to true.
		/// </summary>
		bool boundsEnabled = false;

		

		internal bool BoundsEnabled

		{

			get 

			{ 

				return boundsEnabled; 

			}



			set 

			{ 

				boundsEnabled = value; 

			}

		}



        #region message handling
		bool allowClipboardKeys = true;

		[EditorBrowsable(EditorBrowsableState.Never)]

		public bool AllowClipboardKeys

		{

			get 

			{ 

				return allowClipboardKeys; 

			}



			set 

			{ 

				allowClipboardKeys = value; 

			}

		}



		/// <summary>
		/// When clipboard keys are disallowed, Ctrl+C, Ctrl+X, Ctrl+V, Ctrl+Insert, Shift+Insert
		/// and Shift+Delete are reported as processed, so they have no effect.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]

		protected override bool ProcessAlphaNumericSysKey(ref System.Windows.Forms.Message msg)

		{

			if (!AllowClipboardKeys)

			{

				int keyCode = ((int) msg.WParam);



				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)

				{

					switch (keyCode)

					{

						case (int) Keys.C:

						case (int) Keys.X:

						case (int) Keys.V:

						case (int) Keys.Insert:

							return true;

					}

				}



				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)

				{

					if (keyCode == (int) Keys.Insert || keyCode == (int) Keys.Delete)

					{

						return true;

					}

				}

			}



			return base.ProcessAlphaNumericSysKey(ref msg);

		}



		[EditorBrowsable(EditorBrowsableState.Never)]

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)

		{

			if (boundsEnabled)

			{

				base.SetBoundsCore (x, y, width, height, specified);

			}

		}



		/// <summary>
		/// The parent's HandleValidKey decides first; otherwise PageUp and PageDown are not treated
		/// as input keys in a single-line box, and every other key falls back to the base class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]

		protected override bool IsInputKey(Keys keyData)

		{

			int keyCode = (int) keyData;



			if (Parent != null && Parent is SuperEditBase)

			{

				if (((SuperEditBase)Parent).HandleValidKey(keyCode)) // If we handle this key, then return true

					return true;



				// Do the default stuff (just override behavior we don't want)

				if (keyData == Keys.PageUp || keyData == Keys.PageDown)

				{

					if (!Multiline)

						return false;



				}

				return base.IsInputKey(keyData);

			}

			else

				return base.IsInputKey(keyData);



		}



		/// <summary>
		/// The parent's HandleValidCharacter is asked first; only its boolean result is used here,
		/// so any change it makes to keyChar is discarded.
		/// </summary>
		protected override bool IsInputChar(char charCode)

		{

			int keyChar = charCode;



			if (((SuperEditBase)Parent).HandleValidCharacter(ref keyChar))

			{

				return true;

			}



			return base.IsInputChar(charCode);

		}



		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]

		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]

		protected override void WndProc(ref Message m)

		{

			// An ObjectDisposedException raised while handling any message is swallowed, and the
			// message is dropped.
			try

			{

				switch (m.Msg)

				{

					case (int) Msg.WM_CUT:

					case (int) Msg.WM_COPY:

					case (int) Msg.WM_CLEAR:

					case (int) Msg.WM_UNDO:

						if (AllowClipboardKeys)

							base.WndProc (ref m);

						break;

					case (int) Msg.WM_PASTE:

						// With a formatter whose ManageInput is set, pasting goes through
						// PasteFromClipboard instead of the native paste; a ReadOnly box ignores
						// WM_PASTE.
						if (AllowClipboardKeys && !ReadOnly)

						{

							if (this.Formatter == null || this.Formatter.ManageInput == null)

								base.WndProc (ref m);

							else

								this.PasteFromClipboard ();

						}

						break;



					case (int) Msg.WM_MOUSEACTIVATE:

					{

						// A non-selectable box returns result 4 without calling the base handler.
						if (!GetStyle(ControlStyles.Selectable))

						{

							m.Result = (IntPtr)4;

							return;

						}

					}

						break;



					case WM_HSCROLL:

					case WM_VSCROLL:

					case WM_MOUSEWHEEL:

						base.WndProc (ref m);



						// Update the caret grippers.

						RefreshCaret();

						break;



					case (int) Msg.WM_LBUTTONUP:

						base.WndProc (ref m);



						// Update the caret grippers.

						RefreshCaret();

						break;



					case (int) Msg.WM_MOUSEMOVE:

						// Prevent redundant mouse messages.

						if (isSelecting && isDragging)

							return;



						base.WndProc (ref m);

						break;



					case (int) Msg.WM_IME_NOTIFY:

						base.WndProc (ref m);



						// IMN_SETCOMPOSITIONWINDOW

						if ((int) m.WParam == 11)

						{

							if (IsControlVisibleToUser(this))

							{

								RefreshCaret();

							}

							else

							{

								HideCaret();

							}



						}

						break;



					default:

						base.WndProc (ref m);

						break;

				}

			}

			catch(System.ObjectDisposedException)

			{

			}

		}



		[DllImport("user32", CharSet = CharSet.Auto)]

		internal static extern bool IsWindowEnabled(IntPtr hWnd);



		/// <summary>
		/// Invalidates the control and then asks GetUpdateRect whether its update region is
		/// non-empty, so the result is true only when some part of the control is due for
		/// repainting. GetUpdateRect writes its own rectangle into rect1, replacing the copied
		/// bounds.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]

		public static bool IsControlVisibleToUser(Control control)

		{

			control.Invalidate();



			Rectangle rect = control.Bounds;

			RectBounds rect1;

			rect1.Left = rect.Left;

			rect1.Right = rect.Right;

			rect1.Top = rect.Top;

			rect1.Bottom = rect.Bottom;



			return GetUpdateRect(control.Handle, ref rect1, false);

		}



		/// <summary>
		/// Laid out in the field order Left, Top, Right, Bottom for passing by reference to
		/// GetUpdateRect; reordering the fields would break that call.
		/// </summary>
		internal struct RectBounds

		{

			public int Left;

			public int Top;

			public int Right;

			public int Bottom;



			public int Width

			{

				get 

				{ 

					return Right - Left; 

				}

			}



			public int Height

			{

				get 

				{ 

					return Bottom - Top; 

				}

			}

		}



		[DllImport("user32.dll")]

		internal static extern bool GetUpdateRect(IntPtr hWnd, ref RectBounds rect, bool erase);

		[DllImport("user32")]

		internal static extern bool IsWindowVisible(IntPtr hWnd);



		/// <summary>
		/// Redraws the grippers during an ordinary left-button drag selection with the mouse
		/// captured, but not during a gripper drag.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)

		{

			base.OnMouseMove(e);



			if (Capture && !isDragging && !isSelecting && (e.Button & MouseButtons.Left) != 0)

			{

				RefreshCaret();

			}

		}



		[SecurityPermission(SecurityAction.Demand, UnmanagedCode=true)]

		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]

		protected override bool ProcessKeyMessage(ref Message msg)

		{

			// Routes WM_CHAR, WM_KEYDOWN and WM_KEYUP to the virtual SEdit hooks so that
			// subclasses can override each one; all other key messages go to the base class.
			if (msg.Msg == (int) Msg.WM_CHAR)

			{

				return SEditProcessWmCharMsg(ref msg);

			}



			if (msg.Msg == (int) Msg.WM_KEYDOWN)

			{

				return SEditProcessWmKeyDownMsg(ref msg);

			}



			if (msg.Msg == (int) Msg.WM_KEYUP)

			{

				return SEditProcessWmKeyUpMsg(ref msg);

			}



			return base.ProcessKeyMessage(ref msg);

		}



		[EditorBrowsable(EditorBrowsableState.Never)]

		[SecurityPermission(SecurityAction.Demand, UnmanagedCode=true)]

		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]

		protected virtual bool SEditProcessWmKeyUpMsg(ref Message msg)

		{

			// Key preview gets the first chance, and the message stops there if it handles it.
			if (this.ProcessKeyPreview(ref msg))

				return true;



			return base.ProcessWMKeyUpMsg(ref msg);

		}



		[EditorBrowsable(EditorBrowsableState.Never)]

		protected virtual bool SEditProcessWmKeyDownMsg(ref Message msg)

		{



			return	base.ProcessWMKeyDownMsg(ref msg);



		}



		[EditorBrowsable(EditorBrowsableState.Never)]

		protected virtual bool SEditProcessWmCharMsg(ref Message msg)

		{

			// The parent may rewrite the character, and a changed character is written back into
			// WParam before base processing; for example, mapping 'a' to 'A' makes the native
			// control receive 'A'.
			int keyChar = ((int) msg.WParam);



			SuperEditBase editor = Parent as SuperEditBase;



			if (editor != null)

			{

				bool handled;



				if (editor.HandleValidCharacter(ref keyChar, out handled))

				{

					if (keyChar != ((int) msg.WParam))

					{

						msg.WParam = (IntPtr) keyChar;

					}



					// If they want us to process the key, go ahead

					if (handled && (keyChar != 7 || !(this.AcceptsTab)) && (keyChar != 13 || !(this.AcceptsReturn)))

					{

						return true;

					}



					return base.ProcessWMCharMsg(ref msg);

				}



				if (keyChar != ((int) msg.WParam))

				{

					msg.WParam = (IntPtr) keyChar;

				}



				return base.ProcessWMCharMsg(ref msg);

			}

			else

			{

				return base.ProcessWMCharMsg(ref msg);

			}

		}



		#endregion

		/// <summary>
		/// -1 means no position has been recorded; OnLostFocus saves SelectionStart here and the
		/// MouseLocation case of OnGotFocus restores it.
		/// </summary>
		int lastCaretPos = -1;



		public virtual int LastCaretPos

		{

			get { return lastCaretPos; }

			set { lastCaretPos = value; }

		}



		public InputTextBox() : base()

		{

			// The box itself does not take part in validation.
			CausesValidation = false;

			SetStyle(ControlStyles.SupportsTransparentBackColor, true);



		}



		public override object Value

		{

			get

			{

				object obj = base.Value;



				// If there is no Formatter, we must adjust the value to remove

				// free-form parts.

				//

				if (this.Formatter == null || (this.Formatter != null && this.Formatter.ManageInput == null))

				{ 

					if (Parent is SuperEditBase)

					{

						obj = ((SuperEditBase)Parent).GetValueFromFreeFormat ();							

					}

				}



				return obj;

			}

			set

			{

				base.Value = value;

			}

		}



        public virtual EditModeCursorPosition EditModeCursorPosition
        {
            get
            {
                return ct;
            }
            set
            {
                ct = value;
            }
        }



		internal void SetControlStyle(ControlStyles style, bool value)

		{

			SetStyle (style, value);

		}



		/// <summary>
		/// Forwarded to the parent; nothing happens when the parent is not a SuperEditBase.
		/// </summary>
		protected override void OnUserError(UserErrorEventArgs e)

		{

			if (Parent is SuperEditBase)

				((SuperEditBase)Parent).OnUserError (e);

		}



		protected override void OnAdvance(System.EventArgs e)

		{

			if (Parent is SuperEditBase)

				((SuperEditBase)Parent).OnAdvance (e);

		}





		public virtual void SetTextNoUndo(string stringIn)

		{



		}



		protected override void OnLostFocus(EventArgs e)

		{

			// Remember the last position.

			this.lastCaretPos = SelectionStart;



			base.OnLostFocus (e);

		}



		

        protected override void OnTextChanged(EventArgs e)

        {

            // Prevent WM_SETTEXT from updating the caret grippers.

            if (!isSettingText)

            {

                base.OnTextChanged(e);



                // Update the caret grippers.

                RefreshCaret();

            }

        }



		/// <summary>
		/// Painting is skipped unless the box is visible and the parent's Redraw is true; when the
		/// parent is not a SuperEditBase, redraw stays true.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)

		{

			// Don't paint when the redraw flag is off

			//

			bool redraw = true;

			if (Parent is SuperEditBase)

				redraw = ((SuperEditBase)Parent).Redraw;

	

			if (Visible & redraw)

				base.OnPaint (e);



		}



		protected override void OnPaintBackground(PaintEventArgs e)

		{

			// Don't paint when the redraw flag is off

			//

			bool redraw = true;

			if (Parent is SuperEditBase)

				redraw = ((SuperEditBase)Parent).Redraw;

	

			if (Visible & redraw)

				base.OnPaintBackground (e);

		}



		/// <summary>
		/// A non-selectable box skips the base focus handling and the caret placement entirely.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)

		{

			// Bail if this control doesn't want the focus event.

			if (!GetStyle(ControlStyles.Selectable))

				return;



			base.OnGotFocus (e);



			if (Parent != null && Parent is SuperEditBase)

				((SuperEditBase)Parent).Invalidate();



			IManageFmtInput manageInput = this.Formatter != null && this.Formatter.ManageInput != null ? this.Formatter.ManageInput : null;



			switch (ct)

			{



				// The formatter's first input position is clamped to the range 0 to TextLength;
				// without ManageInput the caret goes to 0.
				case EditModeCursorPosition.FirstInputPosition:

					int start_pos = 0;

					if (manageInput != null)

					{

						start_pos = manageInput.GetInitialInputPos(Text);



						// Check position against the length

						int l = this.TextLength;

						if (start_pos > l)

							start_pos = l;

						else if (start_pos < 0)

							start_pos = 0;

					}



					base.Select(start_pos, 0);



					break;



				case EditModeCursorPosition.End:	

					base.Select(TextLength, 0);

					break;



				// Restores the position saved when focus was lost, clamped to the current text.
				// For example, a saved 12 with 5 characters of text puts the caret at 5. With
				// nothing saved, the formatter's first input position is used, or 0 when there is
				// no ManageInput.
				case EditModeCursorPosition.MouseLocation:

					if (lastCaretPos == -1)

					{

						if (manageInput != null)

						{

							// Try to calc the first input point

							lastCaretPos = manageInput.GetInitialInputPos(Text);



							// Check position against the length (of the text)

							if (lastCaretPos > TextLength)

								lastCaretPos = TextLength;

						}

						else

						{

							lastCaretPos = 0;

						}

					}

					else

					{

						// Check position against the length (of the text)

						int l = this.TextLength;

						if (lastCaretPos > l)

							lastCaretPos = l;

					}



					if (lastCaretPos < 0)

						lastCaretPos = 0;



					base.Select(lastCaretPos, 0);



					break;



				case EditModeCursorPosition.SelectAll:

					base.Select(0, TextLength);

					break;



			}



			// Runs for every mode, so the chosen caret position is scrolled into view.
			this.ScrollToCaret();



			// Update the caret grippers.

			RefreshCaret();

		}

	}



}
