using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Resources;
using System.Reflection;

namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// Text box that handles formatted input for the edit controls.
	/// </summary>
	[ToolboxItem(false)]
	public class SEditTextBox : TextBox, IEditorValidator
	{
		#region Constructors

		/// <summary>
		/// initializes an instance of this class
		/// </summary>
		public SEditTextBox()
		{
		}
		#endregion

		#region Events
		/// <summary>
		/// event fired before text is pasted
		/// </summary>
		public event TextPastingEventHandler TextPasting;

		/// <summary>
		/// event fired to allow the user check pasted data
		/// </summary>
		public event PasteValidatorEventHandler PasteEditorValidator;

		/// <summary>
		/// event fired after text is pasted
		/// </summary>
		public event TextPastedEventHandler TextPasted;

		/// <summary>
		/// event fired after text is cut
		/// </summary>
		public event EventHandler TextCut;

		/// <summary>
		/// event fires on User error
		/// </summary>
		protected event UserErrorEventHandler UserError;

		/// <summary>
		/// event fired when focus should advance
		/// </summary>
		protected event AdvanceEventHandler Advance;
		#endregion

		#region Private Data Members
		private ResourceManager _resources = new ResourceManager("FarPoint.Win.Description", typeof(SEditButton).Assembly);
        bool _redrawFlag = true;
		bool _autoAdvance=false;
		internal bool isSettingText=false;
		AcceptsArrowKeys _acceptsArrowKeys = AcceptsArrowKeys.AllArrows;
		string _undoText = "";
        int _undoSelStart = 0;
        int _undoSelLength = 0;
		ISEditFormatter _formatter;
		int _lastKeyDown = 0;
        string _redoText=null;
		int _redoSelStart=0;
        int _redoSelLength = 0;
		#endregion

		#region Public Properties

		/// <summary>
		/// gets or sets the flag to redraw
		/// </summary>
		public bool RedrawFlag
		{
			get{return _redrawFlag;}
			set{_redrawFlag=value;}
		}

		/// <summary>
		/// gets or sets the last key down
		/// </summary>
		public int LastKeyDown
		{
			get{return _lastKeyDown;}
			set{_lastKeyDown=value;}
		}


		/// <summary>
		/// gets or sets the formatter
		/// </summary>
		public virtual ISEditFormatter Formatter
		{
			get{return _formatter;}
			set{_formatter=value;Invalidate();}
		}

		/// <summary>
		/// gets or sets a value indicating whether should advance to the next control automatically
		/// </summary>
		public virtual bool AutoAdvance
		{
			get{return _autoAdvance;}
			set
			{
				_autoAdvance = value;
				if (_autoAdvance)
				{
					AcceptsArrowKeys = Win.SuperEdit.AcceptsArrowKeys.AllArrowsIgnoringMultiline;
				}
				else
				{
					AcceptsArrowKeys = Win.SuperEdit.AcceptsArrowKeys.AllArrows;
				}
			}
		}

		/// <summary>
		/// gets or sets the value in the control
		/// </summary>
		public virtual object Value
		{
			get
			{
				string val=this.Text;
                object newval = null;
                if (_formatter != null)
                { 
                    newval = _formatter.FromFormattedString(val); 
                }
                if (newval == null)
                {
                    newval = val;
                }
                return newval;
			}

			set
			{
				string newText=null;
                if (_formatter != null)
                { 
                    string o = _formatter.ToFormattedString(value); 
                    if (o != null)
                    {
                        newText = o;
                    }
                }
                if (newText == null && value != null)
                {
                    newText = value.ToString();
                }

                //convert 456.0 or 456. to just 456
                if (_formatter != null && _formatter is MaskFormatter)
                {
                    if (((MaskFormatter)_formatter).MaskType == MaskType.Double ||
                        ((MaskFormatter)_formatter).MaskType == MaskType.Percent ||
                        ((MaskFormatter)_formatter).MaskType == MaskType.Currency ||
                        ((MaskFormatter)_formatter).MaskType == MaskType.Decimal ||
                        ((MaskFormatter)_formatter).MaskType == MaskType.Float)
                    {
                        if (newText != null && newText.EndsWith("."))
                        {
                            newText = newText.Remove(newText.Length - 1, 1);
                        }
                    }
                }

                if (this.Text != newText)
				{
					this.Text = newText;
                    Modified = true;
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// process the windows messages
		/// </summary>
		/// <param name="msg">the message to process</param>
		/// <returns>the result</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual IntPtr ProcessSendMessage(ref Message msg)
		{
			base.WndProc(ref msg);
			return msg.Result;
		}

		/// <summary>
		/// gets the current line of text in the control
		/// </summary>
		/// <returns>the current line of text</returns>
		protected internal virtual int GetCurrentLine()
		{
			int val = 0; 
			if (this.Multiline)
			{
			
				//zero-based:
				Message msg = Message.Create(Handle, 0x00C9, new IntPtr(-1), IntPtr.Zero);
				this.ProcessSendMessage(ref msg);
				val= (int)msg.Result;
			}
			return val;
		}

		/// <summary>
		/// gets the number of lines of text in this control
		/// </summary>
		/// <returns>the number of lines</returns>
		public virtual int GetLineCount()
		{
			int retVal = 1;
			if (this.Multiline)
			{
				Message msg = Message.Create(Handle, 0xBA, IntPtr.Zero, IntPtr.Zero);
				this.ProcessSendMessage(ref msg);
				retVal = (int)msg.Result;
			}
			return retVal;
        }

		/// <summary>
		/// gets the length of a specified line of text
		/// </summary>
		/// <param name="lineIndex">the index of the line</param>
		/// <returns>the length of the line</returns>
		public virtual int GetLineLength(int lineIndex)
		{
            int inc = 0;
            if (this.Multiline)
            {
                Message msg1 = Message.Create(Handle, 187, new IntPtr(lineIndex), IntPtr.Zero);
                this.ProcessSendMessage(ref msg1);
                inc = (int)msg1.Result;
            }

            Message msg = Message.Create(Handle, 193, new IntPtr(inc), IntPtr.Zero);
			this.ProcessSendMessage(ref msg);
			return (int)msg.Result;
		}

		/// <summary>
		/// method pushes down a key event
		/// </summary>
		/// <param name="e">the KeyEventArgs of the key</param>
		protected virtual void OnSEditKeyDown(KeyEventArgs e)
		{
			Message msg1 = new Message();
			msg1.HWnd = this.Handle;
            msg1.Msg = 0x0100;
			msg1.WParam = (IntPtr)(int)e.KeyCode;
			msg1.LParam = (IntPtr)(int)e.KeyData;
            ProcessWMKeyDownMsg(ref msg1);
		}
        #endregion

        #region Protected Methods


		/// <summary>
		/// processes key messages
		/// </summary>
		/// <param name="msg">the message</param>
		/// <returns>true if the message is processed by this control</returns>
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode=true), SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
		protected override bool ProcessKeyMessage(ref Message msg)
		{
            if (this.ProcessKeyPreview(ref msg)) { return true; }
            if (msg.Msg == 0x0102) { return this.ProcessWMCharMsg(ref msg); }
            if (msg.Msg == 0x0100) { return this.ProcessWMKeyDownMsg(ref msg); }
            if (msg.Msg == 0x0101) { return this.ProcessWMKeyUpMsg(ref msg); }

            return base.ProcessKeyEventArgs(ref msg);
    	}

		/// <summary>
		/// processes a char message
		/// </summary>
		/// <param name="msg">the message</param>
		/// <returns>returns true if the char is processed by this control</returns>
		protected virtual bool ProcessWMCharMsg(ref Message msg)
		{
			// Backspace's char message is swallowed when a formatter manages input, because
			// OnKeyDownBackOrDelete already edited the text on key down; letting it through would
			// delete a second character.
			int lastKeyDown = this._lastKeyDown; //key last pushed down
			bool control = ((int)ModifierKeys & 0x00020000) == 0x00020000;
			bool alt = ((int)ModifierKeys & 0x00040000) == 0x00040000;
			bool deleteCharMsg =false;
			bool handle = false;
			if (lastKeyDown == 8)
			{//avoid windows auto deletion and handle the msg
				if (this._formatter == null || this._formatter.ManageInput == null)
				{//but if there is no manager, allow windows to do the deletion
					deleteCharMsg = true;
				}
				else
				{
					handle = true;
				}
			}

			if (this.ReadOnly) 
			{
				handle = true;
			}

			if (!handle)
			{
				// Ctrl plus a letter arrives as a control character; if ProcessAlphaNumericSysKey
				// does not claim it, the char is passed on to the base handler unchanged.
				if (control && !alt && lastKeyDown >= 65 && lastKeyDown <= 90)//ctrl & a-z or A-Z
				{
					if (this.ProcessAlphaNumericSysKey(ref msg))
					{
						handle = true;
					}
					else
					{
						deleteCharMsg = true;
					}
				}
			}

			if (handle)
			{
				KeyPressEventArgs ke1 = new KeyPressEventArgs((char)msg.WParam);
				this.OnKeyPress(ke1);
				return true;
			}

			// pass it on to windows
			bool retVal=deleteCharMsg;


			/////////
			if ( (control || alt ) && !retVal)
			{
				retVal = true;
			}
				
			// Exactly one of Ctrl or Alt is down here. The char goes to the base handler only when
			// retVal is true, which it always is at this point, so such chars never reach the
			// formatter.
			if (!(control & alt) && ((control)||alt))
			{
				return (!retVal)||(base.ProcessKeyMessage(ref msg));
			}
      
			/////////
			if (this._formatter == null || this._formatter.ManageInput == null || deleteCharMsg)
			{
				if (lastKeyDown == (int)Keys.Enter && this.Multiline)
				{
					// Enter in multiline inserts a full line break, so its length counts against
					// MaxLength, minus any selected text it replaces.
					if (this.Text.Length + Environment.NewLine.Length - this.SelectionLength > this.MaxLength)
					{
						OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidCharacter, _resources.GetString("UserError.InvalidCellData")));
					}
				}
				else if (lastKeyDown != (int)Keys.Back)
				{
					if (this.SelectionLength == 0)
					{//nothing is selected
						if (this.Text.Length == this.MaxLength)
						{
							OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidCharacter, _resources.GetString("UserError.InvalidCellData")));
						}
					}
				}

				return base.ProcessKeyMessage(ref msg);
			}   
			//////////
			string retText;
			int caretPos;
			char charCode = (char)msg.WParam.ToInt32();
			string oldText = this.Text;
			int selStart = this.SelectionStart;
			int selLength = this.SelectionLength;
			bool deleteSelectedText = false;
			bool inputReturnedValue = false;

			//if a region was selected, delete it
			if (selLength > 0)
			{
				deleteSelectedText = true;
				handle = this._formatter.ManageInput.CharInput(lastKeyDown, charCode, oldText, selStart, selLength, out retText, out caretPos,deleteSelectedText);
				if ((handle && oldText != retText) || (selLength > 1))
				{
					handle = this._formatter.ManageInput.ChangeText(oldText, selStart, selLength, null, out retText, out caretPos, false);
				}
				else
				{
					handle = false;
				}

				if (handle)
				{
					// A single selected char that is not the whole text stays selected, so the
					// typed char replaces it.
					if (selLength == 1 && selLength != oldText.Length)
					{
						//delete things as if there was nothing selected
						deleteSelectedText = true;
					}
					else
					{
						oldText = retText;
						selStart = caretPos;
						selLength = 0;
						deleteSelectedText = false;
					}
				}
			}

			/////////
			string newText = this.AddCharToString(oldText, selStart, selLength, charCode);
			//check to see if anybody wants this char and if so
			//pass it back as input
			if (IsAllowedByParent(newText))
			{
				//do nothing just pass argument
				retText = newText;
				caretPos = selStart + 1;
				inputReturnedValue = true;
			}
			else
			{
				inputReturnedValue = this._formatter.ManageInput.CharInput(lastKeyDown, charCode, oldText, selStart, selLength, out retText, out caretPos,deleteSelectedText);
			}

			if (!inputReturnedValue || retText==null)
			{
				KeyPressEventArgs e1 = new KeyPressEventArgs((char)msg.WParam);
				this.OnKeyPress(e1);
				if (e1.Handled)
				{
					return true;
				}
				else
				{
					bool raiseEvent = true;
					MaskFormatter mf = this._formatter as MaskFormatter;
					if (mf != null)
					{
						// Simple date and time masks take the raw char even when the formatter
						// rejects it, and raise no UserError, so partial entries can still be
						// typed.
						if (mf.MaskType == MaskType.SimpleTime || mf.MaskType == MaskType.SimpleDateTime || mf.MaskType == MaskType.SimpleDate)
						{
							raiseEvent = false;
						}
					}

					if (raiseEvent)
					{
						if (lastKeyDown == (int)Keys.Enter)
						{
							OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidAction, _resources.GetString("UserError.InvalidAction")));
						}
						else
						{
							OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidCharacter, _resources.GetString("UserError.InvalidCellData")));
						}
					}

					if (mf != null && (mf.MaskType == MaskType.SimpleTime || mf.MaskType == MaskType.SimpleDateTime || mf.MaskType == MaskType.SimpleDate))
					{
						retText = newText;
						caretPos = selStart + 1;
					}
					else
					{
						return true;
					}
				}
			}

			//make the changes
			this._redrawFlag = false;
			if (base.ProcessKeyMessage(ref msg))
			{
				return true;
			}
			string oldBaseText = this.Text;

			// isSettingText is saved and restored, not just cleared, so a nested call cannot turn
			// it off early.
			bool old=this.isSettingText;
			this.isSettingText = true;
			SetBaseText(retText);
			this.Select(caretPos, 0);
			this._redrawFlag= true;
			Invalidate();
			this.isSettingText=old;
			// SetBaseText writes base.Text directly, so TextChanged is raised here by hand.
			OnTextChanged(EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// replaces a part of a string with the given value
		/// </summary>
		/// <param name="text">the original text</param>
		/// <param name="start">the start of the replaced part</param>
		/// <param name="length">the length of the replaced part</param>
		/// <param name="insert">the value to insert</param>
		/// <returns>the new text</returns>
		private string AddCharToString(string text, int start, int length, object insert)
		{
			// Works for insertion (length 0) and for deletion (insert null, which Concat treats as
			// empty). Example: "1234", start 1, length 2, "x" gives "1x4".
			return string.Concat(text.Substring(0, start), insert, text.Substring(start + length, text.Length - start - length));
		}

		/// <summary>
		/// asks the parent edit control whether it accepts the text
		/// </summary>
		/// <param name="text">the text to check</param>
		/// <returns>true if the parent accepts the text</returns>
		private bool IsAllowedByParent(string text)
		{
			SuperEditBase parent = this.Parent as SuperEditBase;
			return parent != null && parent.AllowNewText(text);
		}

		/// <summary>
		/// _lastKeyDown is reset on key up so a later WM_CHAR is never matched with a stale key.
		/// </summary>
		protected virtual bool ProcessWMKeyUpMsg(ref Message msg)
		{
			KeyEventArgs ke2 = null;
			int num1 = msg.WParam.ToInt32();
			Keys modifierKeys = ((Keys)num1) | ModifierKeys;
			ke2 = new KeyEventArgs(modifierKeys);
			this.OnKeyUp(ke2);
			this._lastKeyDown = 0;
			return true;
		}
		protected virtual bool ProcessWMKeyDownMsg(ref Message msg)
		{
			bool flag1 = true;
			int num1 = msg.WParam.ToInt32(); //param contains the Key pushed
			// The key code is saved for ProcessWMCharMsg, which reads it to tell Backspace, Enter
			// and Ctrl+letter apart.
			this._lastKeyDown = num1 & 0xffff;
			switch (num1)
			{
				case 8:
				case 46:
					if (this._formatter == null || this._formatter.ManageInput == null)
					{
						flag1 = false;
					}
					else
					{
						if (this._formatter != null && this._formatter.ManageInput != null && this._formatter.ManageInput is MaskFormatter3)
						{
							((MaskFormatter3)(this._formatter.ManageInput)).IsCarryPending = false;
						}
						flag1 = OnKeyDownBackOrDelete(ref msg);
						// The key always counts as handled once a manager exists, even if nothing
						// changed, so the base TextBox never edits the masked text as well.
						flag1 = true;
					}

					int selStart = this.SelectionStart;
					int selLength = this.SelectionLength;
					// The selection is cleared and then set again, which makes the native control
					// re-apply it after the edit.
					Select(0, 0);
					this.SelectionStart = selStart;
					this.SelectionLength = selLength;
					break;
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
				case 40:
					if (this._formatter != null && this._formatter.ManageInput != null && this._formatter.ManageInput is MaskFormatter3)
					{
						((MaskFormatter3)(this._formatter.ManageInput)).IsCarryPending = false;
						// With a MaskFormatter3, Up and Down go to the parent first; a result of 1
						// means the parent took the key, for example to spin the value.
						if (num1 == (int)Keys.Up || (num1 == (int)Keys.Down && this.Parent != null))
						{
							this.Parent.WindowTarget.OnMessage(ref msg);
							if ((int)msg.Result == 1)
							{
								return true;
							}
						}
					}


					//Moving off the end or beginning of the control
					flag1 = OnKeyDownMoveCaret(ref msg);
					int currentLine = GetCurrentLine();
					if (_autoAdvance)
					{
						Control parent = Parent;
						// At the start of the text, or on the first line with Up, focus moves back
						// to the previous control outside the parent. Controls inside the parent
						// are skipped so focus leaves the compound edit control.
						if ( ((num1 == (int)Keys.Left || num1 == (int)Keys.Up) && (this.SelectionStart == 0)) ||
							(num1 == (int)Keys.Up && currentLine == 0))
						{
							OnAdvance(new EventArgs());
							Form parentForm = parent.FindForm();
							if (null != parentForm)
							{
								Control control = parentForm.GetNextControl(parent, false);
								while (null != control && parent != null && parent.Contains(control))
								{
									control = parentForm.GetNextControl(control, false);
								}
								if (null != control)
								{
									// When the target sits inside another SuperEditBase, its
									// parent gets focus instead of the inner text box.
									if (control.Parent != null && control.Parent is SuperEditBase)
									{
										control.Parent.Focus();
									}
									else
									{
										control.Focus();
									}
								}
							}
						}
						else if ( ((num1 == (int)Keys.Right || num1 == (int)Keys.Down) && (this.SelectionStart >= this.Text.Length)) ||
							(num1 == (int)Keys.Down && currentLine == this.GetLineCount() - 1))
						{
							OnAdvance(new EventArgs());
							Form parentForm = parent.FindForm();
							if (null != parentForm)
							{
								Control control = parentForm.GetNextControl(parent, true);
								while (null != control && parent != null && parent.Contains(control))
								{
									control = parentForm.GetNextControl(control, true);
								}
								if (null != control)
								{
									if (control.Parent != null && control.Parent is SuperEditBase)
									{
										control.Parent.Focus();
									}
									else
									{
										control.Focus();
									}
								}
							}
						}
					}
					else
					{
						if ( ((num1 == (int)Keys.Left || num1 == (int)Keys.Up) && (this.SelectionStart == 0 && this.SelectionLength == 0)) ||
							(num1 == (int)Keys.Up && currentLine == 0))
						{
							// With AllArrowsIgnoringMultiline, Up on the first line is not an
							// error.
							if (AcceptsArrowKeys != AcceptsArrowKeys.AllArrowsIgnoringMultiline ||
								num1 != (int)Keys.Up || currentLine != 0)
							{
								OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, _resources.GetString("UserError.InavlidMovement")));
							}
						}
						else if ( ((num1 == (int)Keys.Right || num1 == (int)Keys.Down) && (this.SelectionStart >= this.Text.Length)) ||
							(num1 == (int)Keys.Down && currentLine == this.GetLineCount() - 1))
						{
							// Likewise, Down on the last line is not an error in
							// AllArrowsIgnoringMultiline mode.
							if (AcceptsArrowKeys != AcceptsArrowKeys.AllArrowsIgnoringMultiline ||
								num1 != (int)Keys.Down || currentLine != this.GetLineCount() - 1)
							{
								OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, _resources.GetString("UserError.InvalidMovement")));
							}
						}
					}
					break;
				case 45:
					if (this._formatter != null && this._formatter.ManageInput != null && this._formatter.ManageInput is MaskFormatter3)
					{
						((MaskFormatter3)(this._formatter.ManageInput)).IsCarryPending = false;
					}
					flag1 = this.OnKeyDownInsert();
					break;
				default:
					// Letters, digits and F1 to F12 are checked for Ctrl shortcuts on key down, so
					// the shortcut runs once here.
					if ((num1 >= 65 && num1 <= 90) || (num1 >= 48 && num1 <= 57)
						|| ((num1 >= 112) && num1 <= 123))
					{
						//Alphanumeric key, do here for back compatibility
						flag1 = this.ProcessAlphaNumericSysKey(ref msg);
					}
					break;
			}
			// Keys this control did not handle go to the base TextBox; handled keys still raise
			// KeyDown with the current modifiers.
			if (!flag1)
			{
				flag1 = base.ProcessKeyMessage(ref msg);
			}
			else
			{
				Keys modifierKeys = (Keys)num1;
				modifierKeys |= ModifierKeys;
				KeyEventArgs ke1 = new KeyEventArgs(modifierKeys);
				this.OnKeyDown(ke1);
			}
			return flag1;
		}

		/// <summary>
		/// move the caret for the control
		/// </summary>
		/// <param name="msg">the message</param>
		/// <returns>true if press is handled by the control</returns>
		protected virtual bool OnKeyDownMoveCaret(ref Message msg)
		{
			return false;
		}

		/// <summary>
		/// perform a physical backspace or delete operation on the text
		/// </summary>
		/// <param name="msg">the message causing the operation</param>
		/// <returns>true if the operation is successful</returns>
		protected virtual bool OnKeyDownBackOrDelete(ref Message msg)
		{
			if (this._formatter == null || this._formatter.ManageInput == null)
			{
				return false;
			}

			bool changed = false;
			string newText = null;
			int caretPos = 0;
			bool refreshCaretPos = false;
			int keyCode = msg.WParam.ToInt32();
			
			bool shift = ((int)ModifierKeys & 0x00010000) == 0x00010000;
			bool control = ((int)ModifierKeys & 0x00020000) == 0x00020000;
			bool alt = ((int)ModifierKeys & 0x00040000) == 0x00040000;
			bool isDeleteOperation = (keyCode == (int)Keys.Delete);
			bool isBackOperation  = (keyCode == (int)Keys.Back);

			string oldText = this.Text;
			int selStart = this.SelectionStart;
			int selLength = this.SelectionLength;

			// Ctrl+Backspace, Alt, ReadOnly and Ctrl+Shift are left to default processing.
			if (control &&  isBackOperation)
			{
				return false;
			}

			if (alt || this.ReadOnly)
			{
				return false;
			}
			if (((shift) && (control)))
			{
				return false;
			}
			// On empty text there is nothing to delete, yet the key counts as handled.
			if (oldText == null || oldText.Length == 0)
			{
				return true;
			}
            bool quickExit = false;
            bool caretMoved = false;
			if (selLength == 0)
			{
				// Ctrl+Del deletes from the caret to the end of the text.
				if (isDeleteOperation && control)
				{
					if (selStart < oldText.Length)
					{
						selLength = oldText.Length - selStart;
					}
				}
				else if (isDeleteOperation)
				{
                    if (selStart < oldText.Length)
                    {
                        // If the parent accepts both the current text and the text with one char
                        // removed, the plain deletion is used and the formatter is bypassed.
                        if (IsAllowedByParent(oldText))
                        {
                            string validText1 = this.AddCharToString(oldText, selStart, 1, null);
                            if (IsAllowedByParent(validText1))
                            {
                                quickExit = true;
                                newText = validText1;
                                caretPos = selStart;
                                changed = true;
                            }
                        }
                        if (!quickExit)
                        {
                            selLength = 1;
                        }
                    }
				}
				else if (selStart > 0)
				{
                    if (IsAllowedByParent(oldText))
                    {
                        string validText1 = this.AddCharToString(oldText, selStart - 1, 1, null);
                        if (IsAllowedByParent(validText1))
                        {
                            quickExit = true;
                            newText = validText1;
                            caretPos = selStart - 1;
                            changed = true;
                        }
                    }

                    if (!quickExit)
                    {
                        // Backspace over an editable position removes that char through the
                        // formatter. Over a sign, the sign is stripped. Over a literal, the caret
                        // just moves left one place.
                        if (this._formatter.ManageInput.IsInputAllowedAtPos(oldText, selStart-1))
                        {
                            selStart--;
                            selLength = 1;
                            refreshCaretPos = true;
                            caretMoved = true;
                        }
                        else if (this._formatter.ManageInput.IsNegative(oldText.Substring(selStart-1, ((SelectionLength == 0) ? 1 : SelectionLength))))
                        {
                            if (this._formatter.ManageInput is MaskFormatter3)
                            {
                                SetBaseText(((MaskFormatter3)(this._formatter.ManageInput)).NormalizeSign(oldText, true));
                                SelectionStart = 0;
                                SelectionLength = 0;
                                return true;
                            }
                        }
                        else
                        {
                            this.SelectionStart--;
                            this.SelectionLength = 0;
                            return true;
                        }
                    }
				}
			}
			else if (oldText.Length != this.SelectionLength)
			{
                if (IsAllowedByParent(oldText))
                {
                    string validText1 = this.AddCharToString(oldText, selStart, selLength, null);
                    if (IsAllowedByParent(validText1))
                    {
                        quickExit = true;
                        newText = validText1;
                        caretPos = selStart;
                        changed = true;
                    }
                }
                if (!quickExit && this._formatter.ManageInput.IsNegative(oldText.Substring(SelectionStart, SelectionLength)) && this._formatter.ManageInput is MaskFormatter3)
                {
                    SetBaseText(((MaskFormatter3)(this._formatter.ManageInput)).NormalizeSign(oldText, true));
                    SelectionStart = 0;
                    SelectionLength = 0;
                    return true;
                }
			}

            if (!quickExit)
            {
                // An empty selection at this point means nothing is deletable, for example Delete
                // at the end of the text.
                if (selLength == 0)
                {
                    return true;
                }

                //Shift-Del copies the content to the clipboard
                if (shift && isDeleteOperation)
                {
                    CopyToClipboard();
                }
                changed = this._formatter.ManageInput.ChangeText(oldText, selStart, selLength, null, out newText, out caretPos, true);
            }

			if (changed)
			{
				SetBaseText(newText);
			}
			else
			{
				caretPos = selStart;
			}
            if (refreshCaretPos)
            {
                // If the formatter changed nothing, the caret still steps back one place so
                // Backspace keeps moving left.
                if (!caretMoved && oldText == newText && caretPos > 0 && caretPos == selStart)
                {
                    caretPos--;
                    caretMoved = true;
                }

                // A caret left on a non-input position is moved to the previous input position,
                // but never past where Backspace started.
                if (!this._formatter.ManageInput.IsInputAllowedAtPos(oldText, caretPos))
                {
                    int tempCaretPos = this._formatter.ManageInput.GetNextInputPos(oldText, caretPos, -1);
                    if (tempCaretPos > -1)
                    {
                        caretPos = tempCaretPos;
                        if (this._formatter.ManageInput.GetCaretTypeAtPos(oldText, caretPos) == InputPosType.FixedFldPos)
                        {
                            if (caretPos + 1 <= selStart)
                            {
                                caretPos++;
                            }
                        }
                    }
                    if (caretPos > selStart)
                    {
                        caretPos = selStart;
                    }
                }
                else if (this._formatter.ManageInput is MaskFormatter3 && ((MaskFormatter3)this._formatter.ManageInput).GroupingEnabled == false && (caretMoved == false))
                {
                    caretPos = selStart;
                }

            }


			if (!isDeleteOperation || this._formatter.ManageInput.GetCaretTypeAtPos(oldText, selStart) != InputPosType.LiteralPos)
			{
				//Dont move caret for the Del operation because in this case the caret is
				//at the literal position but still deletes the last char in the literal
				Select(((caretPos>=0)?caretPos:0),0);
			}
			
			return changed;
		}


		/// <summary>
		/// method fires text pasted event
		/// </summary>
		/// <param name="e">the cancel event args</param>
		protected virtual void OnTextPasted(CancelEventArgs e)
		{
			if (TextPasted != null)
			{
				TextPasted(this, e);
			}
		}

		/// <summary>
		/// method fires text pasting event
		/// </summary>
		/// <param name="e">the cancel event args</param>
		protected virtual void OnTextPasting(CancelEventArgs e)
		{
			if (TextPasting != null)
			{
				TextPasting(this, e);
			}
		}

		/// <summary>
		/// method fires the text cut event
		/// </summary>
		/// <param name="e">the event args</param>
		protected virtual void OnTextCut(System.EventArgs e)
		{
			if (TextCut != null)
			{
				TextCut(this, e);
			}
		}

		/// <summary>
		/// method fires the user error event
		/// </summary>
		/// <param name="e">the user error event args</param>
		protected virtual void OnUserError(UserErrorEventArgs e)
		{
			if (UserError != null)
			{
				UserError(this, e);
			}
		}

		/// <summary>
		/// method fires the advance event
		/// </summary>
		/// <param name="e">the event args</param>
		protected virtual void OnAdvance(EventArgs e)
		{
			if (Advance != null)
			{
				Advance(this, e);
			}
		}

		/// <summary>
		/// does the overwrite and insert
		/// </summary>
		/// <returns>if the action was handled</returns>
		protected virtual bool OnKeyDownInsert()
		{
			// Alt+Insert is not handled; Ctrl+Insert copies. Shift+Insert is left to default
			// processing, including in ReadOnly mode.
			if (((int)ModifierKeys & 0x00040000) == 0x00040000)
			{
				return false;
			}
			bool shift = ((int)ModifierKeys & 0x00010000) == 0x00010000;
			bool control = ((int)ModifierKeys & 0x00020000) == 0x00020000;

			
			if ((shift && control)
				|| (this.ReadOnly && !control))
			{
				return false;
			}

			if (control)
			{
				if (this._formatter != null && this._formatter.ManageInput != null)
				{
					return CopyToClipboard();
				}
				Copy();
				return false;
			}
   
			return false;
		}

		/// <summary>
		/// method copies the content of the control to the clipboard
		/// </summary>
		/// <returns>true if the operation is successful</returns>
		protected virtual bool CopyToClipboard()
		{
			int selStart = this.SelectionStart;
			int selLength = this.SelectionLength;
			string textToCopy;

			char passwordChar = this.PasswordChar;
			// With a PasswordChar set, the clipboard gets that char repeated once per selected
			// char, not the hidden text.
			if (passwordChar > (char)0 && selLength > 0)
			{
				//make a string of password chars to place in the clipboard
				textToCopy = new string(passwordChar,selLength);
				Clipboard.SetDataObject(textToCopy, true);
			}
			else
			{//normal copy opertion
				Copy();
			}
			return true;
		}

		/// <summary>
		/// method forces the control to cut content to the clipboard
		/// </summary>
		/// <returns>true if the operation is successful</returns>
		protected virtual bool CutToClipboard()
		{
			string newText = null;
			int caretPos = 0;
			string oldText = this.Text;
			int selStart = this.SelectionStart;
			int selLength = this.SelectionLength;
			bool changed = false;
			
			if (this._formatter != null && this._formatter.ManageInput != null)
			{
				//Copy the whole if empty (Shift+Del) or copy selected text
				changed = CopyToClipboard();
				if (changed)
				{
						//Do the regular "Cut" that will delete the text
						string b = AddCharToString(oldText, selStart, selLength, null);
                        if(IsAllowedByParent(b))
                        {
                        
                            changed = true;
                            newText = b;
                            caretPos = selStart;
                        }
                        else
                        {
                            changed = this._formatter.ManageInput.ChangeText(oldText, selStart, selLength, null, out newText, out caretPos, true);
                        }
						if (changed)
						{     
							SetBaseText(newText);
							Select( ((caretPos<0)?0:caretPos),0);
						}
						OnTextCut(EventArgs.Empty);
				}
				else
				{
					changed = false;
				}
			}
			return changed;
		}
		#endregion


		#region Public Methods		
		/// <summary>
		/// pastes the valid content from the clipboard to the control
		/// </summary>
		/// <returns>true if the operation is successful</returns>
		public virtual bool PasteFromClipboard()
		{
			bool changed=false;
			IDataObject m_ClipboardData = null;
			string txtData=null;

			CancelEventArgs e=new CancelEventArgs(false);
			OnTextPasting(e);
			if (e.Cancel)
			{
				return false;
			}

			// Without an input manager the native paste runs, but the method still returns false.
			if(this._formatter == null || this._formatter.ManageInput == null )
			{
				Paste();
				return false;
			}

			m_ClipboardData = Clipboard.GetDataObject();        	
			// The text formats are tried in a fixed order and the first one present wins; any
			// other clipboard content leaves the text unchanged.
			if (m_ClipboardData.GetDataPresent(DataFormats.StringFormat))
			{
				txtData = (string) m_ClipboardData.GetData(DataFormats.StringFormat);
			}
			else if (m_ClipboardData.GetDataPresent(DataFormats.UnicodeText))
			{
                txtData = (string)m_ClipboardData.GetData(DataFormats.UnicodeText);
			}
			else if(m_ClipboardData.GetDataPresent(DataFormats.OemText)) 
			{
                txtData = (string)m_ClipboardData.GetData(DataFormats.OemText);
			}
			else if(m_ClipboardData.GetDataPresent(DataFormats.Text))
			{
				txtData = (string) m_ClipboardData.GetData(DataFormats.Text);
			}
			
			if(txtData != null)
			{
				int selStart = this.SelectionStart;
				int selLength = this.SelectionLength;
				string oldText = this.Text;
				string newText = null;
				int caretPos = 0;
                MaskFormatter mf = this._formatter as MaskFormatter;
                bool isValid = true;
                string b = AddCharToString(oldText, selStart, selLength, txtData);
                // The parent gets first say. Only numeric masks then let PasteEditorValidator veto
                // the data before the formatter merges it at the selection.
                if (IsAllowedByParent(b))
                {
                    changed = true;
                    newText = b;
                    caretPos = selStart + txtData.Length;
                }
                else
                {
                    
                    if (mf != null)
                    {
                        if (mf.MaskType == MaskType.Currency || mf.MaskType == MaskType.Percent || mf.MaskType == MaskType.Double || mf.MaskType == MaskType.Decimal)
                        {
                            if (this.PasteEditorValidator != null)
                            {
                                IsValidEventArgs isv = new IsValidEventArgs(txtData);
                                this.PasteEditorValidator(this, isv);
                                isValid = isv.IsValid;
                            }
                        }

                    }
                    if (isValid)
                    {
                        changed = this._formatter.ManageInput.ChangeText(oldText, selStart, selLength, txtData, out newText, out caretPos, true);
                    }
                }
				if (changed)
				{
					SetBaseText(newText);
					if (caretPos >= 0)
					{
						Select(caretPos, 0);
					}                    
					OnTextPasted(new CancelEventArgs(false));
				}
				else
				{
					OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidAction, _resources.GetString("UserError.InvalidAction")));
				}
			}
			return changed;
		}

		/// <summary>
		/// method processes alphanumeric system keys
		/// </summary>
		/// <param name="msg">the Message to process</param>
		/// <returns>true if the message is handled</returns>
		protected virtual bool ProcessAlphaNumericSysKey(ref Message msg)
		{
			bool readonly_= this.ReadOnly;
			bool shift = ((int)ModifierKeys & 0x00010000) == 0x00010000;
			bool alt = ((int)ModifierKeys & 0x00040000) == 0x00040000;
			bool control = ((int)ModifierKeys & 0x00020000) == 0x00020000;
			bool handle =false;
			bool fire;

			int keyCode;
			// On a WM_CHAR the shortcut already ran on key down, so fire stays false and only the
			// handled flag is reported.
			if (msg.Msg == 0x0102)
			{
				keyCode = this._lastKeyDown;
				fire = false; 
			}
			else
			{
				keyCode = msg.WParam.ToInt32();
				fire = msg.Msg == 0x0100;
			}

			switch (keyCode)
			{                    
				case 90: //z
					if (!readonly_ && control && !alt && !shift)
					{
						if (this._formatter != null && this._formatter.ManageInput != null)
						{
							if (fire)
							{
								UndoChanges();
							}
						}
						else
						{
							if (fire)
							{
								Undo();
							}
						}
						handle = true;
					}
					break;
				case 67: //c
				{
					if (control && !alt && !shift)
					{
						if (this._formatter != null && this._formatter.ManageInput != null)
						{
							if (fire)
							{
								CopyToClipboard();
							}
						}
						else
						{
							if (fire)
							{
								Copy();
							}
						}
						handle = true;
					}
					break;
				}
				case 86:
				{
					if (!readonly_ && control && !alt && !shift)
					{
						if (this._formatter != null && this._formatter.ManageInput != null)
						{
							if (fire)
							{
								PasteFromClipboard();
							}
						}
						else
						{
							if (fire)
							{
								Paste();
										
								int selStart_= SelectionStart;
								int selLength_ = SelectionLength;
								// The selection is cleared and set again after a native paste, as
								// after delete.
								Select(0, 0);
								this.SelectionStart = selStart_;
								this.SelectionLength = selLength_;

							}
						}
						handle = true;
					}
					break;
				}
				case 88:
				{
					if (!readonly_ && control && !alt && !shift)
					{
						if (this._formatter != null && this._formatter.ManageInput != null)
						{
							if (fire)
							{
								CutToClipboard();
							}
						}
						else
						{
							if (fire)
							{
								Cut();
							}
						}
						handle = true;
					}
					break;
				}
				case 65:
					if (control && !alt && !shift)
					{
						// Ctrl+A select-all is skipped while AutoComplete is on, but the key still
						// counts as handled.
						if (fire && this.AutoCompleteMode == AutoCompleteMode.None)
						{
							SelectAll();
						}
						handle = true;
					}
					break;

			}
			return handle;
		}

		/// <summary>
		/// method handles the lost focus events for the control
		/// </summary>
		/// <param name="e">the event args</param>
		protected override void OnLostFocus(EventArgs e)
		{
            if (this._formatter != null && this._formatter.ManageInput != null && this._formatter.ManageInput is MaskFormatter3)
            {
                ((MaskFormatter3)(this._formatter.ManageInput)).IsCarryPending = false;
            }

            // Hidden controls skip the base LostFocus, so the LostFocus event is not raised while
            // hidden.
            if (Visible)
            {
                base.OnLostFocus(e);
            }
		}

		/// <summary>
		/// override of the event handler on got focus
		/// remembers the contents of the text control
		/// </summary>
		/// <param name="e">the event args</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			// Gaining focus takes a new undo point and drops any redo state.
			this._undoText = Text;
			_undoSelStart = SelectionStart;
			_undoSelLength = SelectionLength;

            ResetRedoText();
        }
		#endregion

		#region Increment/Decrement Methods
		/// <summary>
		/// method increments or decrements the value
		/// </summary>
		/// <param name="incdec">the value to increment or decrement</param>
		/// <param name="decrement">if true method will decrement the value</param>
		/// <param name="wrap">if true, the value will wrap within a number range define by the formatter</param>
		protected virtual bool IncrementDecrementValue(object incdec, bool decrement, bool wrap)
		{
			bool changed = false;
			string newValue;
			int caretPos;
			int incValue = decrement ? -1 : 1;
			if (this._formatter != null && this._formatter.ManageInput != null)
			{
				// Increment works at the end of the selection, and a null amount means a step of
				// plus or minus one.
				int selSt = this.SelectionStart + this.SelectionLength;
				try
				{               
					if (this._formatter.ManageInput.IncrementValue(this.Text, selSt, (incdec == null) ? incValue : incdec, wrap, this._formatter.ManageInput.InitialValue, out newValue, out caretPos))
					{
						SetBaseText(newValue);
						SelectionLength = 0;
						if (caretPos <= 0)
						{
							caretPos = 0;
						}
						this.SelectionStart = caretPos;
						changed = true;
					}
				}
				catch
				{
					//Wrong format
					OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidAction, _resources.GetString("UserError.InvalidAction")));
				}
			}
			return changed;
		}

		/// <summary>
		/// method increments the formatted value
		/// </summary>
		/// <returns>true if the value is incremented</returns>
		public virtual bool Increment(object incValue, bool wrap)
		{
			return IncrementDecrementValue(incValue, false, wrap);
		}

		/// <summary>
		/// method decrements the formatted value
		/// </summary>
		/// <returns>true if the value is incremented</returns>
		public virtual bool Decrement(object decValue, bool wrap)
		{
			return IncrementDecrementValue(decValue, true, wrap);
		}
		#endregion

		#region Input Key Overrides
		/// <summary>
		/// gets or sets the AcceptsArrowKeys flag
		/// </summary>
		public AcceptsArrowKeys AcceptsArrowKeys
		{
			get{return _acceptsArrowKeys;}
			set{_acceptsArrowKeys=value;}
		}

		/// <summary>
		/// IsInputKey override
		/// </summary>
		/// <param name="keyData">the key to test</param>
		/// <returns>true if the Key is a valid input key for this control</returns>
		protected override bool IsInputKey(Keys keyData)
		{
			Keys keys1 = keyData & Keys.KeyCode;
			switch(keys1)
			{
				case Keys.Back :
				case Keys.Home :
				case Keys.End :
				case Keys.Insert :
				case Keys.Delete :
					return true;
				case Keys.Left :
				case Keys.Up :
				case Keys.Right :
				case Keys.Down :
					bool control = ((ModifierKeys & Keys.Control) == Keys.Control);
					bool left = (keys1==Keys.Right || keys1==Keys.Left);
					// Here "left" means horizontal: Left or Right. Vertical arrows are input keys
					// only in multiline, except under AllArrowsIgnoringMultiline, which takes
					// every arrow.
					switch(this._acceptsArrowKeys)
					{
                        case Win.SuperEdit.AcceptsArrowKeys.None: return false;
						case Win.SuperEdit.AcceptsArrowKeys.Arrows: return !control && (Multiline || left);
						case Win.SuperEdit.AcceptsArrowKeys.CtrlArrows: return control && (Multiline || left);
						case Win.SuperEdit.AcceptsArrowKeys.AllArrows: return Multiline || left;
						case Win.SuperEdit.AcceptsArrowKeys.AllArrowsIgnoringMultiline: return true;
					}
					break;
			}
			return base.IsInputKey(keyData);
		}
		/// <summary>
		/// exposes the protected base method
		/// </summary>
		/// <param name="keyData">the key Data</param>
		/// <returns>true is key is input key</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool IsInputKeyBase(Keys keyData)
		{
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// exposes the protected base method
		/// </summary>
		/// <param name="charCode">the char code</param>
		/// <returns>true is key is input key</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool IsInputCharBase(char charCode)
		{
			return base.IsInputChar(charCode);
		}
		#endregion


		#region Text/Caret Positioning Methods
		/// <summary>
		/// gets or sets the text of the control
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					base.Text = value;
					// Assigning Text from outside resets the undo point to the new text, with the
					// caret at its end.
					OnSetText(value);
				}
			}
		}

		/// <summary>
		/// provides an undo
		/// </summary>
		public virtual string UndoText
		{
			get{return _undoText;}
			set{_undoText=value;}
		}
		/// <summary>
		/// gets or sets the undo SelStart member
		/// </summary>
		public virtual int UndoSelStart
		{
            get { return _undoSelStart; }
            set { _undoSelStart = value; }
		}
		/// <summary>
		/// gets or sets the undo SelLength
		/// </summary>
		public virtual int UndoSelLength
		{
            get { return _undoSelLength; }
            set { _undoSelLength = value; }
		}

        /// <summary>
        /// method clears the redo text
        /// </summary>
		protected void ResetRedoText()
		{
            if (this._redoText != null)
            {
                this._redoText = null;
                _redoSelStart = 0;
                _redoSelLength = 0;
            }
		}

		/// <summary>
		/// method handles undo and redo for masked edit
		/// </summary>
        public virtual void UndoChanges()
        {
            // This is a single-level toggle. The first call restores the undo text and keeps the
            // current text as redo; the next call reapplies the redo text, and SetBaseText clears
            // it.
            if (_redoText != null)
            {
                int selStart = _redoSelStart;
                int selLength = _redoSelLength;
                // The redo selection is read before SetBaseText, because SetBaseText calls
                // ResetRedoText and zeroes it.
                SetBaseText(_redoText);
                Select(selStart, selLength);
            }
            else
            {
                string txt = Text;
                int selStart = this.SelectionStart;
                int selLength = this.SelectionLength;

                SetBaseText(_undoText);
                Select(_undoSelStart, _undoSelLength);

                _redoText = txt;
                _redoSelStart = selStart;
                _redoSelLength = selLength;
            }
        }

		/// <summary>
		/// method defines the action to take when text is set
		/// </summary>
		/// <param name="newText">the new text</param>
		protected virtual void OnSetText(string newText)
		{
			this._undoText = newText;
			this._undoSelStart = ((newText == null) ? 0 : newText.Length);
            this._undoSelLength = 0;

			ResetRedoText();
		}

		/// <summary>
		/// internal method sets the text for the control
		/// </summary>
		/// <param name="newText">the new text</param>
		protected virtual void SetBaseText(string newText)
		{
			if (base.Text != newText)
			{
                // Edits from the formatter bypass the Text override, so the undo point is kept;
                // they clear redo and set Modified.
                base.Text = newText;
				Modified = true;
				ResetRedoText();
			}
		}
		#endregion
	        
        /// <summary>
        /// overrides wndproc for handling text events
        /// </summary>
        /// <param name="m"></param>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode=true), SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override void WndProc(ref Message m)
        {
            // WM_CUT goes to the formatter-aware cut first. If that declines, the native cut runs,
            // and then base.WndProc and TextCut run again below.
            if (m.Msg == 0x0300)
            {
                if (this.CutToClipboard())
                {
                    return;
                }
                base.WndProc(ref m);
            }
            // For WM_PASTE, TextPasting can cancel before the native paste and TextPasted follows
            // it.
            if (m.Msg == 0x0302)
            {
                CancelEventArgs e = new CancelEventArgs(false);
                this.OnTextPasting(e);
                if (e.Cancel)
                {
                    return;
                }
            }

            base.WndProc(ref m);

            if (m.Msg == 0x0302)
            {
                this.OnTextPasted(new CancelEventArgs(false));
            }
            if (m.Msg == 0x0300)
            {
                this.OnTextCut(EventArgs.Empty);
            }
        }

    }
}
