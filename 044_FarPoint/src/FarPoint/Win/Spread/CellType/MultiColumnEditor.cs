using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using FarPoint.Win.Spread;


namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Represents a cell editor for a multiple column editor.
    /// </summary>
    /// <ThreadSafety Static="True" Instance="False"/>
    /// <remarks>
    ///   <para>Once an editor is attached to a cell, it behaves just like a text box. The following keys and their associated actions are accepted by a TextCellEditor object.</para>
    /// <para>Tip: On rendering, the MultiColumnEditor draws the display text without performing any casting or validation. Ensure the property is set to a valid value before the next paint, Or use the ValueChanged event.</para>
    /// </remarks>
    public class MultiColumnEditor:GeneralEditor
    {
        private bool m_bDisable;
        private bool bButtonDown;

        /// <summary>
        /// Initializes a new instance of the MultiColumnEditor class. 
        /// </summary>
        /// <example>
        /// The following code example shows how to create a custom MultiColumnEditor with multiple columns and apply it to a cell:
        /// <code>
        /// Private Sub SetCellType()
        ///    Dim custombox As MultiColumnEditor = New MultiColumnEditor
        ///    With custombox
        ///       .ColumnHeaderVisible = True
        ///       .ShowColumnHeaderGrayArea = True
        ///       .BackColor = Color.Blue
        ///       .ForeColor = Color.White
        ///       .ColumnHeaderForeColor = Color.Black
        ///       .ColumnHeaderBackColor = Color.FromArgb(192, 192, 255)
        ///       .DropDownColumns.Add(New Column("Col1", 100, "Name"))
        ///       .DropDownColumns.Add(New Column("Col2", 100, "Code"))
        ///       .DropDownColumns.Add(New Column("Col3", 100, "InvoiceDate"))
        ///       .DropDownColumnsWidth = 300
        ///       .DisplayMember = "Name"
        ///       .GetItemsFromDataSource = True
        ///       .DataSource = dataCategories
        ///    End With
        ///    Me.RalraNo1.ActiveSheet.Cells(UC_ROW, UC_COL).CellType = customBox
        /// End Sub
        ///</code>
        /// <code>
        /// <![CDATA[
        /// private void SetCellType()
        /// {
        ///    MultiColumnEditor mcCombo = new MultiColumnEditor();
        ///    
        ///    mcCombo.ColumnHeaderVisible = true;
        ///    mcCombo.ShowColumnHeaderGrayArea = true;
        ///    mcCombo.Locked = false;
        ///    mcCombo.BackColor = Color.Black;
        ///    mcCombo.ForeColor = Color.White;
        ///    mcCombo.ColumnHeaderForeColor = Color.Black;
        ///    mcCombo.ColumnHeaderBackColor = Color.FromArgb(192, 192, 255);
        ///    mcCombo.DropDownColumns.Add(new FarPoint.Win.Spread.CellType.Column("Col1", 100, "Name"));
        ///    mcCombo.DropDownColumns.Add(new FarPoint.Win.Spread.CellType.Column("Col2", 100, "Code"));
        ///    mcCombo.DropDownColumns.Add(new FarPoint.Win.Spread.CellType.Column("Col3", 100, "InvoiceDate"));
        ///    mcCombo.DropDownColumnsWidth = 300;
        ///    mcCombo.DisplayMember = "Name";
        ///    mcCombo.GetItemsFromDataSource = true;
        ///    mcCombo.DataSource = dataCategories;
        ///    this.ralraNo1.ActiveSheet.Cells[0,0].CellType = mcCombo;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        public MultiColumnEditor()
        {
            this.m_bDisable = false;
        }


        /// <summary>
        /// Override to return true if the specified key is a regular input key that the editor should process. Otherwise, false.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // Return is treated as an input key so that it reaches this editor's handling instead
            // of the form's default button.
            if ((keyData & Keys.KeyCode) == Keys.Return)
                return true;
                
            return base.IsInputKey (keyData);
        }

        /// <summary>
        /// Gets a value indicating whether the Range selection grip can be displayed.
        /// </summary>
        public override bool CanShowSelectionGripper
        {
            get
            {
                // The gripper shows only in DropDownList mode and only while the list is closed.
                bool can = base.CanShowSelectionGripper && EditorValue && !IsSubEditorShown;
                return can;
            }
        }

        internal bool EditorValue
        {
            get
            {
                return this.ControlType == ControlType.DropDownList;
            }
        }

        /// <summary>
        /// Processes a dialog box character; only characters typed with the Alt key are handled.
        /// </summary>
        /// <param name="charCode">The character to process.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool ProcessDialogChar(char charCode)
        {
            // Only Alt-modified mnemonics go to dialog processing. Plain characters stay with the
            // editor for typing and searching.
            return (Control.ModifierKeys & Keys.Alt) == Keys.Alt && base.ProcessDialogChar(charCode);
        }
        
        /// <summary>
        /// Processes a dialog box key. 
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to process.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (SubEditor != null)
            {
                ListSubEditor apopup;
                apopup = SubEditor.GetSubEditorControl () as ListSubEditor;
                if (apopup != null && this.IsSubEditorShown)
                {
                    switch (keyData)
                    {
                        case Keys.PageDown:
                        case Keys.PageUp:
                        case Keys.Up:
                        case Keys.Down:
                        {
                            // Arrow and page keys fall through to the base only in these cases:
                            // not a drop-down list, arrow keys disabled, or Alt held, since
                            // Alt+Down and Alt+Up usually toggle the drop-down.
                            if (!this.EditorValue || (this.AcceptsArrowKeys == FarPoint.Win.SuperEdit.AcceptsArrowKeys.None) || ((Control.ModifierKeys & Keys.Alt) == Keys.Alt))
                            {
                                break;
                            }
                            // m_bDisable lets OnSubEditorValueChanged pass the value change from
                            // arrow navigation through to the base, even though the list is not
                            // focused. It must be cleared right after the call.
                            this.m_bDisable = true;
                            apopup.OnArrowKeyDown(keyData);
                            this.m_bDisable = false;
                            // After moving through the list, the whole text is selected again.
                            // Further typing then replaces the value instead of appending to it.
                            this.SelectAll();
                            return true;
                        }
                        
                        // Tab closes the list but still falls through to the base, so focus keeps
                        // moving as normal.
                        case Keys.Tab:
                        {
                            this.ShowSubEditor(false);
                            break;
                        }
                    }
                }
            }
            return base.ProcessDialogKey(keyData);
        }


        /// <summary>
        /// Handles the MouseDown event for the text editor.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnEditMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if ((IsSubEditorShown == false) && EditorValue)
                {
                    // The flag is cleared in finally, so an exception in the base handler cannot
                    // leave ShowSubEditor blocked.
                    this.bButtonDown = true;

                }
                base.OnEditMouseDown(sender, e);
            }
            finally
            {
                this.bButtonDown = false;
            }
        }

		/// <summary>
		/// Intercepts DeleteKey so that if the popup is open and autocomplete is not on, it can set the value to null.
		/// </summary>
		/// <param name="c">An int representing the key.</param>
		/// <returns>True if handled, False if not handled and should be sent as normal edit box input.</returns>
		/// <remarks>
		/// <para>If this method is overridden, the overriding method should call MultiColumnEditor.HandleValidKey.</para>
		/// </remarks>
        public override bool HandleValidKey(int c)
        {
            if (SubEditor != null)
            {
                ListSubEditor apopup;

                apopup = (SubEditor.GetSubEditorControl() as ListSubEditor);
                if (apopup != null)
                {
                    Keys k = (Keys) c;
                    // Back or Delete with the whole non-empty text selected clears the list value.
                    // This rule holds only without autocomplete and in DropDownList mode.
                    if (k == Keys.Back || k == Keys.Delete)
                    {
                        if (this.AutoCompleteMode == AutoCompleteMode.None
                            && EditorValue
                            && !string.IsNullOrEmpty(this.Text)
                            && this.SelectionLength == this.Text.Length)
                        {
                            apopup.SetValue(string.Empty);
                        }
                    }
                }
            }
            // Always false, so the key is still handled as normal text box input after any
            // clearing.
            return false;
        }

        /// <summary>
        /// Shows or hides the sub editor window of MultiColumnEditor.
        /// </summary>
        /// <param name="bShow">True to show the window, false to hide it.</param>
        /// <remarks>Call this method to show or hide the sub editor window of MultiColumnEditor.</remarks>
        public override void ShowSubEditor(bool bShow)
        {
            // On closing or reopening an open list in DropDownList mode without autocomplete, the
            // pending value change is fired here. It is skipped only when the display column
            // matches and the list value is null.
            if (this.IsSubEditorShown && EditorValue)
            {
                if (this.AutoCompleteMode == AutoCompleteMode.None)
                {
                    bool fireEvent = true;
                    ListSubEditor apopup = SubEditor.GetSubEditorControl() as ListSubEditor;
                    if (apopup != null && apopup.GetDisplayColumnIndex() == apopup.SyncCompatibleFeatures())
                    {
                        object obj = apopup.GetValue();
                        if (obj == null)
                        {
                            fireEvent = false;
                        }
                    }
                    
                    if (fireEvent)
                    {
                        base.OnSubEditorValueChanged(this, EventArgs.Empty);
                    }
                }
            }

            // While a mouse-down is in progress, showing or hiding is skipped. The base mouse
            // handling then decides the toggle, and a double toggle is avoided.
            if (!this.bButtonDown)
            {
                base.ShowSubEditor(bShow);
            }
            
            if (bShow && EditorValue 
                && !this.bButtonDown)
            {
                ListSubEditor can = SubEditor.GetSubEditorControl () as ListSubEditor;
                if (can != null)
                {
                    // On opening, the row matching the current text is selected and scrolled into
                    // view.
                    can.SelectMatchingRow(this.Text);
                    can.ShowActiveCell (Win.Spread.VerticalPosition.Nearest, Win.Spread.HorizontalPosition.Nearest);
                }
            }
        }
        
        internal override void OnSubEditorValueChanged(object a_sender, EventArgs a_e)
        {
            // Value changes from the list are held back in DropDownList mode without autocomplete.
            // They pass only while arrow navigation is under way or the list itself has focus.
            // Otherwise the value is committed later, in ShowSubEditor.
            if (!EditorValue || AutoCompleteMode != AutoCompleteMode.None || this.m_bDisable|| a_sender is ListSubEditor && ((ListSubEditor)a_sender).Focused)
            {
                base.OnSubEditorValueChanged(a_sender, a_e);
            }
        }

        /// <summary>
        /// Handles the KeyPress event for the text editor.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyPressEventArgs"/> instance containing the event data.</param>
        protected override void OnEditKeyPress(object sender, KeyPressEventArgs e)
        {
            base.OnEditKeyPress(sender, e);
            if (EditorValue && AutoCompleteMode == AutoCompleteMode.None)
            {
                if (SubEditor != null)
                {
                    char keyChar = e.KeyChar;
                    bool stringVal = char.IsLetterOrDigit(keyChar) || char.IsPunctuation(keyChar) ||
                                     char.IsSeparator(keyChar) || char.IsSymbol(keyChar);

                    ListSubEditor apopup = SubEditor.GetSubEditorControl() as ListSubEditor;
                    if (apopup != null)
                    {
						if (stringVal || Char.IsControl(keyChar))
						{
							// searchText predicts the text after this key is applied, because
							// e.Text does not include it yet. A printable key first removes any
							// selection, then inserts at SelectionStart.
							apopup.searchText = ((this.Text == null)
								? string.Empty
								: this.Text);

							if (!Char.IsControl(e.KeyChar) && e.KeyChar != (char)8
								&& this.SelectionLength != 0)
							{
								apopup.searchText = this.Text.Remove(this.SelectionStart, this.SelectionLength);
							}

							if (Char.IsControl(e.KeyChar) && e.KeyChar == (char)8)
							{
								if (SelectionStart > 0 || SelectionLength > 0)
								{
									// Backspace with no selection removes the one character before
									// the caret. For example, "abc" with the caret at 2 gives
									// "ac". With a selection, the selected range is removed
									// instead.
									int len = (SelectionLength == 0 ? 1
										: SelectionLength);
									int total = (SelectionLength == 0 ? SelectionStart - 1
										: SelectionStart);

									apopup.searchText = this.Text.Remove(total, len);
								}
							}
							if (!Char.IsControl(e.KeyChar))
							{ 
								apopup.searchText = apopup.searchText.Insert(this.SelectionStart, e.KeyChar.ToString());
							}
						}
                        // The search runs even for keys not covered above, so the list can react
                        // to every key press.
                        apopup.ProcessSearchKey(e, EditorValue, IsSubEditorShown);
                        
                    }
                }
            }
        }
 
        /// <summary>
        /// OnKeyDown occurs when a key is pressed while focus is on this editor.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A<see cref="KeyEventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ShowSubEditor(!IsSubEditorShown);
            }
        }


        /// <summary>
        /// Overrides <see cref="T:System.Windows.Forms.Control"/>'s WndProc method.
        /// </summary>
        /// <param name="m">The messages to process.</param>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Enter toggles the drop-down. While it is closed, every other character goes to
                // the drop-down's window target. While it is open, the character is swallowed
                // here, and search typing goes through OnEditKeyPress.
                case (int)Win.Msg.WM_CHAR:
                    if (m.WParam.ToInt32() == Convert.ToInt32(Keys.Enter))
                    {
                        ShowSubEditor(!IsSubEditorShown);
                    }
                    else if (SubEditor != null)
                    {
                        if (!IsSubEditorShown)
                        {
                            SubEditor.GetSubEditorControl().WindowTarget.OnMessage(ref m);
                        }
                    }
                    break;
                
                // The base handler runs first. Focus and full selection are then forced back onto
                // the text box, so a click while the list is open does not leave the caret
                // mid-text.
                case (int)Win.Msg.WM_LBUTTONDOWN:
                    base.WndProc(ref m);
                    if (IsSubEditorShown && EditorValue)
                    {
                        TextboxPriv.Focus();
                        TextboxPriv.SelectAll();
                    }
                    return;
                    
                case (int)Win.Msg.WM_MOUSEWHEEL:
                    // While the list is closed, the wheel goes to the normal text box handling.
                    if (IsSubEditorShown)
                    {
                        int WHEEL = (int) Win.Msg.WM_MOUSEWHEEL;
                        int WPARAM_LBTNDOWN = (int) Win.MouseButtonFlags.MK_LBUTTON;

                        int wWParam;

                        // On 64-bit, WParam is pointer-sized; shifting left then right by 32 keeps
                        // only the low 32 bits, sign-extended, so the packed key flags and wheel
                        // delta survive the cast to int.
                        if (IntPtr.Size == 8)
                            wWParam = (int) ((m.WParam.ToInt64() << 32) >> 32);
                        else
                            wWParam = m.WParam.ToInt32();

                        ListSubEditor apopUp = SubEditor.GetSubEditorControl() as ListSubEditor;
                        //get new delta                        
                        int newdelta = wWParam >> 16;

                        // A new WParam is rebuilt from the delta alone, then the left-button flag
                        // is OR-ed in, so the key state from the original message is dropped.
                        int WPARAM = newdelta << 16;
                        WPARAM = WPARAM | WPARAM_LBTNDOWN;
                        // LParam holds the cursor in screen coordinates with X in the low word and
                        // Y in the high word. The masked X is never negative, so it only reads
                        // correctly for non-negative coordinates.
                        int SPoint = m.LParam.ToInt32();
                        int X = SPoint & 0x0000ffff;
                        int Y = SPoint >> 16;

                        Point mPoint = new Point(X, Y);
                        // The point goes through PointToScreen on this editor and then
                        // PointToClient on the drop-down. The forwarded LParam therefore carries
                        // drop-down client coordinates, packed as (Y << 16) | X.
                        Point cPoint = apopUp.PointToClient(PointToScreen(mPoint));
                        int newY = cPoint.Y;
                        int newX = cPoint.X;

                        //forward the wheel message to the drop-down                        
                        Message wm = System.Windows.Forms.Message.Create(apopUp.Handle, WHEEL, (IntPtr)WPARAM, (IntPtr)(newY << 16 | newX));
                        // The wheel message is delivered straight to the drop-down's window
                        // target, and this editor's own WndProc does not see it. The wheel
                        // therefore scrolls the open list instead of the cell text.
                        apopUp.WindowTarget.OnMessage(ref wm);
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                    return;
            }
			base.WndProc (ref m);
        }
    }
}
