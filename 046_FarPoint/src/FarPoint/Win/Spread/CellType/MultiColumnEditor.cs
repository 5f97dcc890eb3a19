namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Display a subset of a one-dimensional array of objects.
    /// </summary>
    public class MultiColumnEditor : GeneralEditor 
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public MultiColumnEditor()
		{
		}

		/// <summary>
		/// Determines whether the specified key is an input key.
		/// </summary>
		/// <param name="keyData">Key</param>
		/// <returns>true if key always require being pre-processed; otherwise, false.</returns>
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
		{
			// Only the key code matters here, so Return combined with a modifier is still treated
			// as an input key.
			System.Windows.Forms.Keys keyCode = keyData & System.Windows.Forms.Keys.KeyCode;
            if (keyCode == System.Windows.Forms.Keys.Return)
				return true;
            // Returning true for Return keeps it from being taken as a dialog key, so it reaches
            // the key and char handlers that open or close the list.
            return base.IsInputKey(keyData);
		}

        /// <summary>
        /// Set only while an arrow or page key is forwarded to the list, so OnSubEditorValueChanged
        /// lets the resulting value change through.
        /// </summary>
        bool navigatingList;
        /// <summary>
        /// Set only for the duration of a mouse down on the edit, so any ShowSubEditor call made
        /// during it skips showing and focusing the list.
        /// </summary>
        bool suppressSubEditor;

        #region Properties

        /// <summary>
        /// Gets a value indicating whether selection gripper can be displayed.
        /// </summary>
        public override bool CanShowSelectionGripper
        {
            // The gripper is shown only in combo box mode and only while the list is closed.
            get { return base.CanShowSelectionGripper && this.CurrentValue && !this.SubEditorActive; }
        }

        internal bool CurrentValue
        {
            get { return this.ControlType == ControlType.ButtonEdit; }
        }
        #endregion

		/// <summary>
		/// Returns true if the character is a dialog key.
		/// </summary>
		/// <param name="charCode">Character.</param>
		/// <returns>true if the character is a dialog key; otherwise, false.</returns>
        /// <exclude/>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override bool ProcessDialogChar(char charCode)
		{
			// only handle dialog characters while the alt key is down
			if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)
				return base.ProcessDialogChar(charCode);

			// Returning false without Alt lets plain characters reach the edit as typed text
			// instead of being used as mnemonics.
			return false;
		}

		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">Key.</param>
        /// <returns>true if key was processed by the control; otherwise, false.</returns>
        /// <exclude/>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            if (this.SubEditor != null)
            {
                AutoSearchSpread o = this.SubEditor.GetSubEditorControl() as AutoSearchSpread;
                if (o != null)
                {
                    // only valid when base.SubEditor is visible
                    if (this.SubEditorActive)
                    {
                        switch (keyData)
                        {
                            case System.Windows.Forms.Keys.PageDown:
                            case System.Windows.Forms.Keys.PageUp:
                            case System.Windows.Forms.Keys.Up:
                            case System.Windows.Forms.Keys.Down:
                                // Alt with an arrow key is left to the base class, which toggles
                                // the list, so only plain arrow and page keys move the list row
                                // here.
                                if (this.CurrentValue && this.AcceptsArrowKeys != SuperEdit.AcceptsArrowKeys.None &&
                                    (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) != System.Windows.Forms.Keys.Alt)
                                {
                                    this.navigatingList = true;
                                    // navigatingList must be set before this call and cleared
                                    // after it; without it the list's value change is dropped by
                                    // OnSubEditorValueChanged, because the list does not have
                                    // focus.
                                    o.ProcessDialogKeyInternal(keyData);
                                    this.navigatingList = false;
                                    // The copied row text is left selected so that the next typed
                                    // character replaces it.
                                    this.SelectAll();
                                    return true;
                                }
                                break;

                            case System.Windows.Forms.Keys.Tab:
                                // Tab closes the list and then falls through to the base class,
                                // which still moves to the next cell.
                                this.ShowSubEditor(false);
                                break;
                        }
                    }
                }
            }
            return base.ProcessDialogKey(keyData);
        }

		/// <summary>
		/// Handles the mouse down event on the embedded edit.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
        /// <exclude/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnEditMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// A click on the edit while the list is closed must not open a list that takes
				// focus away from the edit.
				if (!this.SubEditorActive && this.CurrentValue)
				{
                    // prevent the subeditor displayed at this time from focusing
                    this.suppressSubEditor = true;
				}
				base.OnEditMouseDown(sender, e);
			}
			finally
			{
				// Cleared in finally so that an exception in the base handler cannot leave
				// ShowSubEditor blocked for good.
				this.suppressSubEditor = false;
			}
		}

		/// <summary>
		/// Determines whether the key is valid for the embedded edit control.
		/// </summary>
		/// <param name="c">Keypress value.</param>
		/// <returns>true if the key is accepted for embedded control editing; otherwise, false.</returns>
		public override bool HandleValidKey(int c)
		{
			if (this.SubEditor != null)
			{
				AutoSearchSpread e = this.SubEditor.GetSubEditorControl() as AutoSearchSpread;
				if (e != null)
				{
                    System.Windows.Forms.Keys key = (System.Windows.Forms.Keys)c;
                    // Key codes and character codes share a value for Back, so the int is compared
                    // as Keys.
                    if (key == System.Windows.Forms.Keys.Back || key == System.Windows.Forms.Keys.Delete)//on delete/backspace
					{
                        // When the whole text is selected and deleted, the list selection is
                        // cleared so that no stale row remains matched.
                        if (this.AutoCompleteMode == System.Windows.Forms.AutoCompleteMode.None && this.CurrentValue &&
                            !string.IsNullOrEmpty(this.Text) && this.SelectionLength == this.Text.Length)
						{
							e.SetValue(string.Empty);
						}
					}
				}
			}
			// Always returns false, so the key is never consumed here; the side effect above is
			// the only purpose.
			return false;
		}

		/// <summary>
		/// Shows the editor.
		/// </summary>
		/// <param name="bShow">Visible indicator.</param>
        public override void ShowSubEditor(bool bShow)
		{
            // Before the list is shown or hidden, the selected row's text is pushed to the cell,
            // unless the text and value columns are the same column and no row is selected. In
            // that case pushing would clear the cell.
            if (this.SubEditorActive && this.CurrentValue && this.AutoCompleteMode == System.Windows.Forms.AutoCompleteMode.None)
			{
				bool bAllowAutoComplete = true;
				AutoSearchSpread e = base.SubEditor.GetSubEditorControl() as AutoSearchSpread;
				if (e != null)
				{
					if (e.GetValueDataIndex() == e.GetTextDataIndex())
					{
						object o = e.GetValue();
						if (o == null)
						{
							bAllowAutoComplete = false;
						}
					}
				}
				if (bAllowAutoComplete)
                    base.OnSubEditorValueChanged(this, new System.EventArgs());
			}

			// make sure the subeditor does not get focus
            if (!this.suppressSubEditor)
                base.ShowSubEditor(bShow);

            // On opening, the row matching the current cell text is selected and scrolled into
            // view.
            if (bShow && this.CurrentValue && !this.suppressSubEditor)
            {
                AutoSearchSpread e = this.SubEditor.GetSubEditorControl() as AutoSearchSpread;
                if (e != null)
                {
                    e.SelectFirstMatch(this.Text);
                    e.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
                }
            }
        }

        /// <summary>
        /// In combo box mode without autocomplete, list value changes reach the cell only from
        /// keyboard navigation or while the list has focus. Changes caused by typed search or mouse
        /// hover are dropped.
        /// </summary>
        internal override void OnSubEditorValueChanged(object sender, System.EventArgs e)
		{
            // only fire when it comes from the listbox
			// allow parent to fire the event even though it is always 1-single selection
            // make sure that the event is fired
            // when moving the mouse to the listbox cell that is under
            // mouse at the beginning, and pressing ALT-Up/Down
            // so that auto-complete when off after the ALT-Up/Down
            // changes the combobox selected item
            if (!this.CurrentValue || this.AutoCompleteMode != System.Windows.Forms.AutoCompleteMode.None || 
                this.navigatingList || 
                (sender is AutoSearchSpread && ((AutoSearchSpread)sender).Focused))
			{
				base.OnSubEditorValueChanged(sender, e);
			}
		}

		/// <summary>
		/// Handles the key-press event for the embedded edit control.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
        protected override void OnEditKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The base handler runs first, but the edit text and selection read below have not yet
			// been changed by this character.
			base.OnEditKeyPress(sender, e);
            if (this.CurrentValue && this.AutoCompleteMode == System.Windows.Forms.AutoCompleteMode.None && this.SubEditor != null)
			{
				char c = e.KeyChar;
				bool bAccept = (char.IsLetterOrDigit(c) ||
					char.IsPunctuation(c) ||
					char.IsSeparator(c) ||
					char.IsSymbol(c));

				AutoSearchSpread o = this.SubEditor.GetSubEditorControl() as AutoSearchSpread;
				if (o != null)
				{
					if (bAccept || char.IsControl(c))
					{
						// searchText is rebuilt to hold the text as it will be after this key.
						// Example: text "abcd" with "bc" selected and "x" typed gives "axd".
						o.searchText = this.Text == null ? string.Empty : this.Text;
						if (!char.IsControl(c) && c != 8 && this.SelectionLength != 0)
						{
							o.searchText = this.Text.Remove(this.SelectionStart, this.SelectionLength);
						}
						if (char.IsControl(c) && c == (char)8) // backspace
						{
							if (this.SelectionStart > 0 || this.SelectionLength > 0)
							{
								// Backspace with no selection removes the character before the
								// caret. Example: "abc" with the caret at 2 gives "ac". With a
								// selection, only the selection is removed.
								int removeCount = this.SelectionLength == 0 ? 1 : this.SelectionLength;
								int removeStart = this.SelectionLength == 0 ? this.SelectionStart - 1 : this.SelectionStart;
								o.searchText = this.Text.Remove(removeStart, removeCount);
							}
						}
						if (!char.IsControl(c))
						{
							// Insert uses SelectionStart, which still marks where the selection
							// began, so it is also right after the Remove above.
							o.searchText = o.searchText.Insert(this.SelectionStart, e.KeyChar.ToString());
						}
					}
                    // searchText was just rebuilt, and the list search runs with the value that is
                    // current at this point.
                    o.ApplyTypedKey(e, this.CurrentValue, this.SubEditorActive);
                }
			}
		}

        /// <exclude/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected virtual void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            // MSDN recommend we provide action after showing dropdown combo box
            // because click dropdown button doesn't give any callback.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Return toggles the list, because a click on the drop-down button gives no
                // callback to act on.
                this.ShowSubEditor(!this.SubEditorActive);
            }
		}

        /// <exclude/>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode=true)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
		{
            switch (m.Msg)
            {
                // While the list is closed, typed characters are also forwarded to the list so its
                // auto-search can follow them.
                case 258:// WM_CHAR
                    // Return toggles the list here, so Return never reaches the edit as a
                    // character.
                    if (m.WParam.ToInt32() == 13 )// Return
                    {
                        this.ShowSubEditor(!this.SubEditorActive);
                    }
                    else if (this.SubEditor != null && !this.SubEditorActive)
                        this.SubEditor.GetSubEditorControl().WindowTarget.OnMessage(ref m);
                    break;
                case 0x201:// WM_LBUTTONDOWN
                    base.WndProc(ref m);
                    if (this.SubEditorActive && this.CurrentValue)
                    {
                        // After a click with the list open, focus goes back to the text box with
                        // its text selected, so typing continues in the edit.
                        this.TextboxPriv.Focus();
                        this.TextboxPriv.SelectAll();
                    }
                    return;
                // While the list is open, wheel messages are sent to the list, so the wheel
                // scrolls the list rather than the cell.
                case 0x20A:// WM_MOUSEWHEEL
                    if (this.SubEditorActive)
                    {
                        int Msg = 0x20A;
                        int num = 1;
                        int WParam;
                        // On 64-bit, WParam is first cut to its low 32 bits so the later cast
                        // cannot overflow.
                        if(System.IntPtr.Size == 8)
                            WParam = (int)((long)(m.WParam) << 32 >> 32);
                        else
                            WParam = (int)(m.WParam);

                        AutoSearchSpread o = this.SubEditor.GetSubEditorControl() as AutoSearchSpread;

                        // The high word of WParam holds the signed wheel delta; the short cast
                        // keeps its sign, so -120 stays -120.
                        int wheelDelta = (short)((WParam >> 16));
                        int x = m.LParam.ToInt32() & 0xffff;
                        // The point in LParam is screen based, and it is converted to the list's
                        // client coordinates below.
                        int y = (int)(((long)m.LParam)) >> 16;

                        System.Drawing.Point pt = o.PointToClient(PointToScreen(new System.Drawing.Point(x, y)));


                        // The rebuilt WParam holds the delta in its high word and 1 in its low
                        // word, which replaces the original key state flags.
                        System.Windows.Forms.Message msg = System.Windows.Forms.Message.Create(o.Handle, Msg,
                                             new System.IntPtr((wheelDelta << 16 | num)), new System.IntPtr(pt.Y << 16 | pt.X));

                        o.WindowTarget.OnMessage(ref msg);
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }
	}	// end MultiColumnEditor class
}	// end namespace FarPoint.Win.Spread.CellType
