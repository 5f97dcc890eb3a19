using System;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace FarPoint.Win
{
	/// <summary>
	/// Swatch control: a checked-button CheckBox shows the color, and checking it opens the color
	/// editor in a drop-down popup. ColorChanged is raised whenever the Color property is assigned,
	/// even to the same value.
	/// </summary>
	[
	ToolboxItem(false),
	DesignTimeVisible(false),
	DefaultProperty("Color"),
	DefaultEvent("ColorChanged")
	]
	public class ColorPicker : Control
	{
		private CheckBox checkBox;
		private bool showColorName = true;
		private bool m_justShowDropDown;
		private DropDownEditorService editor;
		private EventHandler ColorChangedHandler;
		private const string c_defaultColor = "Black"; // The default color used if no color is passed into the constructor

		public event EventHandler ColorChanged
		{
			// Lock-free subscribe: retry the CompareExchange until no other thread replaced the
			// delegate between the read and the swap.
			add
			{
				EventHandler handler = ColorChangedHandler;
				EventHandler prev;
				do
				{
					prev = handler;
					EventHandler newHandler = (EventHandler)System.Delegate.Combine(prev, value);
					handler =
						System.Threading.Interlocked.CompareExchange(ref ColorChangedHandler, newHandler, prev);
				} while (handler != prev);
			}
			// Same retry loop as add, so a concurrent add or remove is never lost.
			remove
			{
				EventHandler handler = ColorChangedHandler;
				EventHandler prev;
				do
				{
					prev = handler;
					EventHandler newHandler = (EventHandler)System.Delegate.Remove(prev, value);
					handler =
						System.Threading.Interlocked.CompareExchange(ref ColorChangedHandler, newHandler, prev);
				} while (handler != prev);
			}
		}
		/// <summary>
		/// The handler field is read twice, so a removal on another thread between the check and
		/// the call could leave null.
		/// </summary>
		protected virtual void OnColorChanged(EventArgs e)
		{
			if (ColorChangedHandler != null) ColorChangedHandler(this, e);
		}

		internal void RaiseColorChanged()
		{
			this.OnColorChanged(EventArgs.Empty);
		}

		/// <summary>
		/// With justShowDropDown the button is hidden and the control is meant to be zero height,
		/// so only ShowDropDown opens the editor.
		/// </summary>
		public ColorPicker(Color c, bool justShowDropDown)
		{
			this.checkBox = new CheckBox();
			this.checkBox.Appearance = Appearance.Button;
			this.checkBox.Dock = DockStyle.Right;
			this.checkBox.TextAlign = ContentAlignment.MiddleCenter;
			this.checkBox.CheckStateChanged += new EventHandler(this.comboClick);
			// The control and its button start at the same 75 by 22 size; the button docks right
			// within it.
			this.Width = this.checkBox.Width = 75;
			this.Height = this.checkBox.Height = 22;
			// SetColor sets the button text before the Height override starts ignoring sets, and
			// raises no ColorChanged during construction.
			this.SetColor(c);
			this.Controls.Add(this.checkBox);
			this.editor = new DropDownEditorService(this);
			if (justShowDropDown)
			{
				this.checkBox.Visible = false;
				// m_justShowDropDown is still false here, so this assignment reaches base.Height;
				// once the flag is set, later Height sets are ignored.
				this.Height = 0;
			}

			m_justShowDropDown = justShowDropDown;
		}

		/// <summary>
		/// The one-argument constructor defaults to drop-down-only mode, with no visible button.
		/// </summary>
		public ColorPicker(Color c) : this (c, true) { }

		public ColorPicker() : this(Color.FromName(ColorPicker.c_defaultColor)) { }

		/// <summary>
		/// Gets or sets the current color.
		/// </summary>
		[
		PropertyKey("ColorPicker.Color"),
		Category("Appearance"),
		DefaultValue(typeof(Color), ColorPicker.c_defaultColor)
		]
		public virtual Color Color
		{
			// The button's BackColor is the only storage for the current color.
			get { return this.checkBox.BackColor; }
			set
			{
				this.SetColor(value);
				RaiseColorChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show the name of the current color as text.
		/// </summary>
		[
		PropertyKey("ColorPicker.ShowColorName"),
		Category("Appearance"),
		DefaultValue(true)
		]
		public virtual bool ShowColorName
		{
			get { return this.showColorName; }
			set
			{
				this.showColorName = value;
				this.SetColor(this.Color);
			}
		}
		
		/// <summary>
		/// The text is the color name for named colors, otherwise RGB, e.g. (255, 128, 0); alpha is
		/// never shown.
		/// </summary>
		protected virtual void SetColor(Color c)
		{
			this.checkBox.BackColor = c;
			this.checkBox.ForeColor = GetBestTextColor(c);

            if (this.showColorName)
            {
                if (c.IsNamedColor)
                    this.checkBox.Text = c.Name;
                else
                    this.checkBox.Text = "(" + c.R.ToString() + ", " + c.G.ToString() + ", " + c.B.ToString() + ")";
            }
            else
                this.checkBox.Text = string.Empty;
		}

		private Color GetBestTextColor(Color backColor)
		{
			// Only black, (0,0,0), or a sum of 1 gets white text; any other color, including
			// (1,0,1), gets black.
			if ((backColor.R + backColor.G + backColor.B) > 1)
				return Color.Black;
			else
				return Color.White;
		}

		/// <summary>
		/// Checking the button opens the editor; the uncheck that ShowDropDown does itself
		/// re-enters here and calls CloseDropDown, which does nothing once the popup is gone.
		/// </summary>
		private void comboClick(object sender, EventArgs e)
		{
			if (checkBox.CheckState == CheckState.Checked)
			{
				this.ShowDropDown();
			}
			else
			{
				this.CloseDropDown();
			}
		}

		/// <summary>
		/// Blocks until the popup closes, because EditValue calls DropDownControl, which pumps
		/// messages until the popup hides.
		/// </summary>
		public void ShowDropDown()
		{
            try
            {
                // ColorEditor is loaded by name through reflection; if the type or method is not
                // found, value stays the current color and is assigned back, still raising
                // ColorChanged.
                Type type = Type.GetType("System.Drawing.Design.ColorEditor, System.Drawing.Design, version=1.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");

                Color color = this.Color;
                object value = color;

                if (type != null)
                {
                    object editorInstance = Activator.CreateInstance(type);
                    MethodInfo methodInfo = type.GetMethod("EditValue", new Type[] { typeof(System.IServiceProvider), typeof(Color) });
                    if (methodInfo != null)
                    {
                        value = methodInfo.Invoke(editorInstance, new object[] { this.editor, color });
                    }
                }

                // If the editor didn't return a value, resort back to the original value.
                if (value != null && this.editor.WasDismissed == false)
                {
                    // Setting Color raises ColorChanged even when the editor returned the same
                    // color.
                    this.Color = (Color)value;
                }

                // Releasing the button here lets the next click open the editor again.
                this.checkBox.CheckState = CheckState.Unchecked;
            }
            catch (Exception)
            {
            }
		}

		public void CloseDropDown()
		{
			this.editor.CloseDropDown();
		}

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Hides Control.Height; in drop-down-only mode any later height assignment is ignored so
		/// the control stays zero height.
		/// </summary>
		public new int Height
		{
			get { return base.Height; }
			set
			{
				if (!this.m_justShowDropDown)
					base.Height = value;
			}
		}

		#region Nested type: ColorDropDownForm

		/// <summary>
		/// Borderless popup form that hosts the editor's control and hides itself on Escape or loss
		/// of focus.
		/// </summary>
		private class ColorDropDownForm : Form
		{
			private bool m_cancelled;
			private bool m_forceclose;

			public ColorDropDownForm()
			{
				// Hide the control as much as possible
				this.FormBorderStyle = FormBorderStyle.None;
				this.ShowInTaskbar = false;
				// KeyPreview lets Escape reach OnKeyDown even while the hosted control has focus.
				this.KeyPreview = true;
				this.StartPosition = FormStartPosition.Manual;

				// Inner panel and control will dock
				// inside the popup
				Panel panel = new Panel();
				panel.BorderStyle = BorderStyle.FixedSingle;
				panel.Dock = DockStyle.Fill;
				this.Controls.Add(panel);
			}

			/// <summary>
			/// True when the popup lost focus without HideDropDown being called first; the setter
			/// ignores assignments.
			/// </summary>
			public bool DismissedByUser
			{
				get { return this.m_cancelled; }
				set { /* Don't allow sets */ }
			}

			//adds a control to an internal panel.
			//Exists because in the any override,
			//this class would be unable to directly
			//modify the base.Controls collection
			public virtual void HostControl(Control c)
			{
				((Panel)this.Controls[0]).Controls.Add(c);
			}

			//forces the closure of this popup
			public void HideDropDown()
			{
				//we want the popup to close
				//not care about the control within!
				this.m_forceclose = true;
				this.Hide();
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				// If the user presses ESC close the popup
				if ((e.Modifiers == Keys.None) && (e.KeyCode == Keys.Escape))
				{
					this.Hide();
				}
			}

			//called when the popup loses focus, closes
			//the popup since it's a toolwindow indicates that
			//that the user has clicked away from the popup,
			//so from a usability perspective, the popup should close.
			protected override void OnDeactivate(EventArgs e)
			{
				//the problem with this, is if
				//the owner was activated due to
				//a button click, we want the popup
				//to close as well, since it's top most.
				//so we need to determine if the owner
				//was activated, and force the close
				//of this popup
				if (!this.m_forceclose)
				{
					// Escape only hides the form; the Deactivate that follows marks it cancelled
					// here.
					this.m_cancelled = true;
				}

				if (Owner != null && Owner.Visible)
				{
					Owner.Activate();
				}
				//this can happen if a nested popup
				//closes, you want it to have the top
				//parent regain focus.
				else if (Owner != null && Owner.Owner != null && Owner.Owner.Visible)
				{
					Owner.Owner.Activate();
				}

				if (Visible)
				{
					this.Hide();
				}
			}
		}
		#endregion

		#region DropDownEditorService class

		/// <summary>
		/// Minimal editor service handed to ColorEditor.EditValue; only IWindowsFormsEditorService
		/// is served and ShowDialog is unsupported.
		/// </summary>
		private class DropDownEditorService : IWindowsFormsEditorService, IServiceProvider
		{
			private ColorPicker _objPicker;
			private ColorDropDownForm _objPopup;
			private bool m_escPressed; // Used to cancel the ColorEditor selection

			public DropDownEditorService(ColorPicker c)
			{
				this._objPicker = c;			
			}
	
            [DllImport("user32.dll", EntryPoint = "MsgWaitForMultipleObjects", SetLastError = true)]
            static extern int MsgWaitForMultipleObjects(int nCount, IntPtr pHandles,
            short bWaitAll, int dwMilliseconds, int dwWakeMask);

            public bool WasDismissed
            {
                get { return m_escPressed; }
            }

			public virtual void CloseDropDown()
			{
				if (this._objPopup != null)
					this._objPopup.HideDropDown();
			}

			/// <summary>
			/// Runs a modal-like loop: shows the popup, waits until it hides, records whether it
			/// was dismissed, then disposes it.
			/// </summary>
			public void DropDownControl(Control c)
			{
				this.m_escPressed = false; // Reset to false;
				this._objPopup = new ColorDropDownForm();
				// Starting from the control's bounds gives the popup the control's size;
				// SetLocation then moves it.
				this._objPopup.Bounds = c.Bounds;
				this._objPopup.HostControl(c);
                Control owner = getTopLevelOwner(_objPicker);

                if (owner != null && owner is Form)
                {
                    _objPopup.Owner = (Form)owner;
                }

                SetLocation();
                _objPopup.Show();
                _objPopup.BringToFront();
                waitForClose();
                // Read before Dispose, since the popup is discarded right after.
                m_escPressed = this._objPopup.DismissedByUser;
                _objPopup.Dispose();
                _objPopup = null;
			}

			public DialogResult ShowDialog(Form f)
			{
				throw new NotSupportedException();
			}

			public object GetService(Type t)
			{
				if (t.Equals(typeof(IWindowsFormsEditorService)))
					return this;

				return null;
			}

			/// <summary>
			/// Message pumping keeps the UI and the editor responsive; Sleep keeps the loop from
			/// spinning a CPU core at full load.
			/// </summary>
			private void waitForClose()
			{
				while (_objPopup.Visible)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(50);
				}
			}

			//this function sets the location of the popup
			private void SetLocation()
			{
				// Location is relative to the parent, so the picker must have a Parent here.
				Point p = _objPicker.Location;

				if (_objPicker.RightToLeft == RightToLeft.Yes)
					p.Offset(_objPicker.Parent.Width - _objPopup.Width, 0);

				Point screenLoc = _objPicker.Parent.PointToScreen(p);

				Rectangle screenBounds = Screen.GetWorkingArea(_objPicker.Parent);

				//ensure that the popup is entirely in the visible area
				if (screenLoc.X < screenBounds.X)
					screenLoc.X = screenBounds.X;
				else if (screenLoc.X + _objPopup.Width >
					screenBounds.Right)
					screenLoc.X = screenBounds.Right - _objPopup.Width;

				// Opens above the picker when it would run past the bottom of the working area,
				// otherwise directly below it.
				if (screenLoc.Y + _objPicker.Height +
					_objPopup.Height > screenBounds.Bottom)
					screenLoc.Offset(0, -_objPopup.Height);
				else
                    screenLoc.Offset(0, _objPicker.Height);

				_objPopup.Location = screenLoc;
			}

			/// <summary>
			/// Walks Parent links to the root; returns c itself when it has no parent.
			/// </summary>
			private Control getTopLevelOwner(Control c)
			{
				//to ensure that we will return a control
				//we will default the top parent to the original
				//control reference
				Control topParent = c;

				while (true)
				{
					if (c.Parent == null)
					{
						//found top parent, break out!
						break;
					}
					else
					{
						//found owner, update ref
						topParent = c.Parent;

						//set ref to next parent.
						c = c.Parent;
					}
				}

				return topParent;
			}
        }
		#endregion
	}
}
