using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Controls
{
	/// <summary>
	/// This is an internal class and is actual drop down button. 
	/// This is inherited from Control to support simpler customization and drawing.
	/// </summary>
	[ToolboxItem(false), 
	EditorBrowsable(EditorBrowsableState.Never)]
	public class DropDownButton : Control
	{
		#region Fields (and assumed "constants")
		int m_height;
		bool m_hover;
		ToolStripDropDown m_dropDown;
		bool m_dropDownOnButton = false;
		bool m_showFocusCuesOnDropDown;
		bool m_dropDownDropped = false;
		public event PaintEventHandler PaintValue;
		public event EventHandler DropDownShowing;
		object m_value = null;
		#endregion

		#region Constructor
		internal DropDownButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer  |
				ControlStyles.UserMouse | ControlStyles.Selectable | ControlStyles.UserPaint, true);
		}
		#endregion

		#region Properties
		int FullHeight
		{
			get
			{
				// Measured once and cached; zero means not yet measured, so later Font or Padding
				// changes do not alter the height.
				if (m_height == 0)
				{
					// The sample text holds a descender and a tall glyph so the measured height
					// covers the full line.
					Size s = TextRenderer.MeasureText("j^", Font, 
						new Size(short.MaxValue, (int)(FontHeight * 1.25)), TextFormatFlags.SingleLine);
					// Adds room for the borders and the padding to the text height.
					m_height = s.Height + SystemInformation.BorderSize.Height * 8 + Padding.Size.Height;
				}
				return m_height;
			}
		}

		/// <summary>
		/// Return default size for button.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// Width zero leaves the width to the layout; only the height has a useful default.
				return new Size(0, FullHeight);
			}
		}
		#endregion

		#region ShowFocusCuesOnDropDown
		/// <summary>
		/// Gets or sets a value indicating whether to show focus cues regardless of 
		/// whether the drop-down button has focus.
		/// </summary>
		public bool ShowFocusCuesOnDropDown
		{
			// Focus cues on drop-down apply only when visual styles are in use; otherwise the
			// normal focus rectangle is drawn.
			get { return m_showFocusCuesOnDropDown && Application.RenderWithVisualStyles; }
			set { m_showFocusCuesOnDropDown = value; }
		}
		#endregion

		#region DropDownOnButton (Workaround of old BDropDownButton)
		/// <summary>
		/// Gets or sets a value indicating whether the drop down opens only when the button area is clicked.
		/// </summary>
		public bool DropDownOnButton
		{
			get { return m_dropDownOnButton; }
			set { m_dropDownOnButton = value; }
		}
		#endregion

		#region DropDownDropped
		/// <summary>
		/// gets or sets a value indicating whether drop down when drop down button is clicked.
		/// </summary>
		bool DropDownDropped
		{
			get { return m_dropDownDropped; }
			set { m_dropDownDropped = value; }
		}
		#endregion

		#region Value
		/// <summary>
		/// Gets or sets an object representing value of drop down button.
		/// </summary>
		public object Value
		{
			get {return m_value;}
			set {m_value = value; }
		}
		#endregion

		#region DropDown
		/// <summary>
		/// Return instance of drop down which this drop down button own.
		/// </summary>
		protected virtual ToolStripDropDown CreateDropDown()
		{
			// Overrides may return any ToolStripDropDown; the margins are removed only when it is
			// a ToolStripDropDownMenu.
			return new ContextMenuStripEx();
		}
		/// <summary>
		/// Gets the drop down owned by this button, creating it on first use.
		/// </summary>
		public ToolStripDropDown DropDown
		{
			get
			{
				if (m_dropDown == null)
				{
					ToolStripDropDown dd = CreateDropDown();
					ToolStripDropDownMenu ddm = dd as ToolStripDropDownMenu;
					if (ddm != null)
					{
						ddm.ShowCheckMargin = false;
						ddm.ShowImageMargin = false;
					}
					m_dropDown = dd;
					// The handlers are attached once, when the drop-down is first created.
					m_dropDown.Renderer = ContextMenuSkinRenderer.p_a;
					m_dropDown.Closing += new ToolStripDropDownClosingEventHandler(dropDown_Closing);
					m_dropDown.Closed += new ToolStripDropDownClosedEventHandler(dropDown_Closed);
				}
				return m_dropDown;
			}
		}

		void dropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// Only a click outside the drop-down that lands inside this button's bounds is
			// cancelled, so the following mouse down can close the menu itself rather than close
			// and reopen it.
			switch (e.CloseReason)
			{
				case ToolStripDropDownCloseReason.AppClicked:
					Point p = PointToClient(MousePosition);
					if (p.X >= 0 && p.X < Width && p.Y >= 0 && p.Y < Height)
					{
						e.Cancel = true;
					}
					break;
			}
			// Repaint only on a real close, so the arrow leaves its pressed look; a cancelled
			// close keeps the current state.
			if (!e.Cancel)
			{
				Invalidate();
			}
		}
		private void dropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// Cleared on every close, whatever the reason, so the next mouse down opens the menu
			// again instead of closing it.
			DropDownDropped = false;
		}
		#endregion

		#region Appearance
		/// <summary>
		/// Catch mouse event for drawing hover.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			m_hover = true;
			Invalidate();
			base.OnMouseEnter(e);
		}
		/// <summary>
		/// Catch mouse event for drawing hover.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			m_hover = false;
			Invalidate();
			base.OnMouseLeave(e);
		}
		/// <summary>
		/// Open deop down when user click it.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Nothing opens until DropDown has been read at least once, since that is what creates
			// the menu.
			if (m_dropDown != null)
			{
				// A second click while the menu is open closes it; the Closing handler lets this
				// click through.
				if (DropDownDropped)
				{
					m_dropDown.Close();
				}
				else
				{
					// The arrow area is computed from ClientRectangle, in the same client
					// coordinates as e.X and e.Y.
					if (DropDownOnButton && !m_calendarButtonRect(ClientRectangle).Contains(e.X, e.Y))
						return;
					ShowDropDown();
				}
			}
		}

		/// <summary>
		/// Call this method to open drop down.
		/// </summary>
		public void ShowDropDown()
		{
			// Raised before the menu is shown, so handlers can fill or change its items.
			if (DropDownShowing != null)
			{
				DropDownShowing(this, EventArgs.Empty);
			}
			// Opens directly below the button, aligned with its left edge.
			m_dropDown.Show(this, new Point(0, Height));
			m_dropDown.Focus();
			// Set after Show so the pressed look and the close-on-next-click logic follow the open
			// menu.
			DropDownDropped = true;
			Invalidate();
		}

		#region Process cmd key
		/// <summary>
		/// Process cmd key for to show drop down for down key.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			Keys key = keyData & Keys.KeyCode;
			Keys mod = keyData & (Keys.Shift | Keys.Control | Keys.Alt);
			// Alt+Down and Shift+Alt+Down are left alone; any other Down, including plain and
			// Ctrl+Down, opens the menu.
			if (m_dropDown != null && key == Keys.Down && (mod != Keys.Alt && mod != (Keys.Shift | Keys.Alt)))
			{
				ShowDropDown();
			}
			// The key is still passed on, so showing the menu does not mark it as handled.
			bool f = base.ProcessCmdKey(ref msg, keyData);
			return f;
		}
		#endregion

		/// <summary>
		/// The arrow area is one scroll bar wide, inset by one pixel from the top, bottom and right
		/// edges.
		/// </summary>
		private Rectangle m_calendarButtonRect(Rectangle valueRect)
		{
			int scrollWidth = SystemInformation.VerticalScrollBarWidth;

			int top = valueRect.Y + 1;
			int height = valueRect.Height - 2;

			// The button's rectangle should flush against the right corner.
			return new Rectangle(valueRect.Right - scrollWidth - 1, top, scrollWidth, height);
		}


		/// <summary>
		/// Render this control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = ClientRectangle;

			// compute valueRectangle( rectangle value display)
			int top = r.Y + 1;
			int valueHeight = r.Height - 2;
			int left = r.X + 1;
			Rectangle temp = m_calendarButtonRect(r);
			// The value area runs from just inside the left border up to the arrow area.
			Rectangle valueRect = new Rectangle(left, top, temp.X - left, valueHeight);

			if (Application.RenderWithVisualStyles)
			{
				// Pressed while the menu is open; otherwise hot on hover or when focus cues on
				// drop-down are shown.
				ComboBoxState comboBoxState = DropDownDropped ?
					ComboBoxState.Pressed : ((m_hover || (ShowFocusCuesOnDropDown && ShowFocusCues))
					? ComboBoxState.Hot : ComboBoxState.Normal);

				TextBoxRenderer.DrawTextBox(g, r, System.Windows.Forms.VisualStyles.TextBoxState.Normal);
				OnPaintValue(g, valueRect);
				ComboBoxRenderer.DrawDropDownButton(g, temp, comboBoxState);
			}
			else
			{
                ButtonState buttonState = (DropDownDropped ? ButtonState.Pushed : ButtonState.Normal);
				g.FillRectangle(SystemBrushes.Window, r);
				ControlPaint.DrawBorder(g, r, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
				OnPaintValue(g, valueRect);
				ControlPaint.DrawComboButton(g, temp, buttonState | ButtonState.Flat);
			}

			// Only drawn when the focus-cue-on-drop-down mode is off, so the two cues never show
			// together.
			if (ContainsFocus && ShouldDrawFocusRectangle)
			{
	    		// Shrunk so the focus rectangle does not touch the border.
	    		valueRect.Inflate(-1, -1);
		    	ControlPaint.DrawFocusRectangle(g, valueRect);
			}
		}

		bool ShouldDrawFocusRectangle
		{
			get { return ShowFocusCues && !ShowFocusCuesOnDropDown; }
		}

		/// <summary>
		/// Catch got focus to show focus cue.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (ShouldDrawFocusRectangle)
			{
				Invalidate();
			}
		}
		/// <summary>
		/// Catch lost focus to hide focus cue.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (ShouldDrawFocusRectangle)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Override it to change value's text.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetValueText()
		{
			if (Value != null)
				return Value.ToString();
			else
				return "";
		}

		/// <summary>
		/// Override it to change value display area's shape.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rect"></param>
		protected virtual void OnPaintValue(Graphics g, Rectangle rect)
		{
			if (PaintValue == null)
			{
				string s = GetValueText();
				// An empty or null text draws nothing.
				if (!string.IsNullOrEmpty(s))
				{
					TextRenderer.DrawText(g, s, this.Font, rect, this.ForeColor, 
						TextFormatFlags.HidePrefix | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
				}
			}
			else
			{
				// The custom painter is clipped to the value area and the previous clip is
				// restored afterwards.
				Region old = g.Clip;
				g.IntersectClip(rect);
				PaintValue(this, new PaintEventArgs(g, rect));
				g.Clip = old;
			}
		}

		#endregion
	}
}
