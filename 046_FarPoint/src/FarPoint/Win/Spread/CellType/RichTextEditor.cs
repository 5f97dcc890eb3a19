/*
 * Implements a rich-text edit control that also renders its contents to bitmaps and opens pop-up
 * sub-editors for colour, font, file loading or a caller-supplied ISubEditor. Clipboard, key and
 * mouse-wheel messages are filtered in WndProc, OnKeyDown and ProcessKeyMessage; arrow keys that
 * would move past the text are turned into UserError events instead of caret moves. The Value
 * property, the context-menu handlers and the sub-editors all set Modified, and that flag decides
 * whether Value returns the live RTF or the last assigned object. ShowSubEditor reads
 * subEditorKind, which the menu handlers set just before the call and reset to None straight after
 * it.
 */
namespace FarPoint.Win.Spread.CellType
{
	using FarPoint.Win;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.SuperEdit;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Resources;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

	[Serializable]
    [ToolboxItem(false)]
    public class RichTextEditor : RichTextBoxWrapper, IInputScopeSupport
    {
        /// <summary>
        /// Public P/Invoke entry points into gdi32 for creating and deleting a memory device
        /// context; no method below calls them.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        public extern static IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public extern static IntPtr DeleteDC(IntPtr hdc);

        /// <summary>
        /// Sub-editor in use. For SubEditorKind.None it is caller-supplied through the SubEditor
        /// property; the other kinds create one inside ShowSubEditor and clear it before returning.
        /// </summary>
        ISubEditor subEditor;
        /// <summary>
        /// True while a sub-editor is open. The mouse, focus and close paths check it to decide
        /// whether to detach and reattach their handlers.
        /// </summary>
        bool subEditorShown = false;
        /// <summary>
        /// Borderless host window for a non-Form sub-editor. It is built in ShowSubEditorForm and
        /// closed and disposed when ShowSubEditor(false) runs.
        /// </summary>
        [NonSerialized]
        Form subEditorForm = null;
        /// <summary>
        /// When false, WndProc drops cut, copy and paste messages, OnKeyDown swallows their
        /// shortcuts, and the public Cut, Copy and Paste methods do nothing.
        /// </summary>
        bool allowClipboard = true;
        ContextMenuStrip contextMenu;
        internal Size cachedSize;
        EventHandler afterFocus;
        /// <summary>
        /// Source for the ExceedLimit messages raised in ProcessKeyMessage. It reads the
        /// "FarPoint.Win.Description" resources from the assembly that contains SEditButton.
        /// </summary>
        ResourceManager resourceManager = new ResourceManager("FarPoint.Win.Description", typeof(SEditButton).Assembly);
        /// <summary>
        /// Object most recently given to the Value setter. Value returns it unchanged while
        /// Modified is false.
        /// </summary>
        object originalValue;
        /// <summary>
        /// Size BitmapPaint renders at, in pixels. It starts as the client size and is reset by
        /// SetRenderDimensions, which removes any scroll-bar space.
        /// </summary>
        int renderWidth = 0;
        int renderHeight = 0;
        int backgroundRenderWidth = 0;
        int backgroundRenderHeight = 0;
        /// <summary>
        /// Chooses the branch ShowSubEditor takes. The menu handlers set it only for the length of
        /// one ShowSubEditor call.
        /// </summary>
        SubEditorKind subEditorKind;
        EventHandler subEditorClosed;
        SubEditorCancelEventHandler subEditorOpening;
        UserErrorEventHandler userError;
        /// <summary>
        /// Application-wide message filter added when a pop-up host form is shown; it closes the
        /// sub-editor when Tab is released with Alt held.
        /// </summary>
        internal TabKeyFilter tabFilter;
        EventHandler visibleChanged;
        EventHandler enter;
        const int EM_LINEFROMCHAR = 201;
        const int EM_LINEINDEX = 187;

        /// <summary>
        /// Raw Win32 SendMessage; GetColumnOffset uses it with EM_LINEINDEX.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr a, int b, int c, int d);

        /// <summary>
        /// Every custom event in this class uses the same lock-free pattern. It reads the delegate,
        /// builds the combined or reduced delegate, and swaps it in with
        /// Interlocked.CompareExchange. If another thread changed the field in between, it retries,
        /// so no subscription is lost.
        /// </summary>
        public event EventHandler AfterFocus
        {
            add
            {
                EventHandler ev1;
                EventHandler ev2 = afterFocus;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref afterFocus, ev1 + value, ev1);
                }
                while (ev2 != ev1);
            }
            remove
            {
                EventHandler ev1;
                EventHandler ev2 = afterFocus;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref afterFocus, ev1 - value, ev1);
                }
                while (ev2 != ev1);
            }
        }

        bool recreateHandleOnParent = true;

        /// <summary>
        /// Creates or recreates the window handle the first time the control gets a non-null
        /// parent, so the native control is built inside that parent. The flag stops later
        /// re-parenting from recreating it again.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if ((recreateHandleOnParent == true) && (Parent != null))
            {
                if (IsHandleCreated)
                    RecreateHandle();
                else
                    CreateHandle();
                recreateHandleOnParent = false;
            }
        }
        /// <summary>
        /// Applies the input scope only when a handle exists; a call made before handle creation
        /// has no effect and is not replayed.
        /// </summary>
        void IInputScopeSupport.InputScope(FarPoint.Win.InputScopeNameValue a)
        {
            if (IsHandleCreated)
                NativeMethods2.SetInputScope(Handle, a);
        }

        public event EventHandler SubEditorClosed
        {
            add
            {
                EventHandler ev1;
                EventHandler ev2 = subEditorClosed;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref subEditorClosed, ev1 + value, ev1);
                }
                while (ev2 != ev1);
            }
            remove
            {
                EventHandler ev1;
                EventHandler ev2 = subEditorClosed;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref subEditorClosed, ev1 - value, ev1);
                }
                while (ev2 != ev1);
            }
        }

        public event SubEditorCancelEventHandler SubEditorOpening
        {
            add
            {
                SubEditorCancelEventHandler ev1;
                SubEditorCancelEventHandler ev2 = subEditorOpening;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref subEditorOpening, ev1 + value, ev1);
                }
                while (ev2 != ev1);
            }
            remove
            {
                SubEditorCancelEventHandler ev1;
                SubEditorCancelEventHandler ev2 = subEditorOpening;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref subEditorOpening, ev1 - value, ev1);
                }
                while (ev2 != ev1);
            }
        }

        [Category("Misc")]
        [FpDescriptionAttribute("RichTextEditor.UserError")]
		public event UserErrorEventHandler UserError
        {
            add
            {
                UserErrorEventHandler ev1;
                UserErrorEventHandler ev2 = userError;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref userError, ev1 + value, ev1);
                }
                while (ev2 != ev1);
            }
            remove
            {
                UserErrorEventHandler ev1;
                UserErrorEventHandler ev2 = userError;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref userError, ev1 - value, ev1);
                }
                while (ev2 != ev1);
            }
        }


        /// <summary>
        /// The parameterless constructor always builds the full context menu.
        /// </summary>
        public RichTextEditor()
            : this(true)
		{

		}
        /// <summary>
        /// Constructs a RichTextEditor. The requiresUI flag is set to true for RichTextBox used as subeditor for RichtextCellType.
        /// </summary>
        /// <param name="requiresUI">Whether additional UI is necessary.</param>
        public RichTextEditor(bool requiresUI)
		{
            // Selection stays highlighted when focus leaves, so the text that the colour and font
            // pickers and the menu commands act on stays visible.
            base.HideSelection = false;
            base.BorderStyle = BorderStyle.None;
            // The initial render size is the client size before any layout. Callers reset it
            // through SetRenderDimensions.
            renderWidth = base.ClientSize.Width;
            renderHeight = base.ClientSize.Height;

            if (requiresUI == true)
            {

                if (contextMenu != null)
                {
                    contextMenu.Opened -= new EventHandler(ContextMenu_Popup);
                    contextMenu.Dispose();
                }


                // Menu layout is fixed by index, and ContextMenu_Popup, AllowClipboard and the
                // align handlers depend on it. Items 0 to 5 are Cut, Copy, Paste, Delete, Select
                // All and Clear All; 6 is a separator; 7 to 9 are Load, Color and Font; 10 is the
                // Style submenu (Bold, Italic, Underline); 11 is the Align submenu (Left, Center,
                // Right).
                contextMenu = new ContextMenuStrip();
                contextMenu.Items.AddRange(new ToolStripItem[] {new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Cut"), null, new EventHandler(Cut_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Copy"), null, new EventHandler(Copy_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Paste"), null, new EventHandler(Paste_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Delete"), null, new EventHandler(Delete_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.SelectAll"), null, new EventHandler(SelectAll_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.ClearAll"), null, new EventHandler(ClearAll_Clicked)),
                    new ToolStripSeparator()
                });

                contextMenu.Items.AddRange(new ToolStripItem[] { new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Load"), null, new EventHandler(LoadFile_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Color"), null, new EventHandler(Color_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Font"), null, new EventHandler(Font_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Style")),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Align"))
                });


                ((ToolStripMenuItem)contextMenu.Items[11]).DropDownItems.AddRange(new ToolStripItem[] { new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Left"),null, new EventHandler(AlignLeft_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Center"),null, new EventHandler(AlignCenter_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Right"),null, new EventHandler(AlignRight_Clicked))
                });

                ((ToolStripMenuItem)contextMenu.Items[10]).DropDownItems.AddRange(new ToolStripItem[] { new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Bold"),null, new EventHandler(Bold_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Italic"),null, new EventHandler(Italic_Clicked)),
                    new ToolStripMenuItem(SpreadResources.ResourceStrings2.GetString("RichTextEditor.Context.Underline"),null, new EventHandler(Underline_Clicked))
                });

                // Opened refreshes the enabled and checked states from the current selection and
                // clipboard each time the menu appears.
                contextMenu.Opened += new EventHandler(ContextMenu_Popup);
                ContextMenuStrip = contextMenu;

            }

		}

        protected virtual void OnSubEditorClosed(EventArgs e)
        {
            if (subEditorClosed != null)
            {
                subEditorClosed(this, e);
            }
        }

        /// <summary>
        /// AfterFocus is raised only after the base focus handling has finished.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            OnAfterFocus(EventArgs.Empty);
        }

        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (afterFocus != null)
            {
                afterFocus(this, e);
            }
        }

        /// <summary>
        /// Raises only this class's own VisibleChanged event with the given arguments; the base
        /// OnVisibleChanged is not called from here.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (visibleChanged != null)
                visibleChanged(this, e);
        }

        /// <summary>
        /// Raises only this class's own Enter event; the base OnEnter is not called from here.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (enter != null)
                enter(this, e);
        }

        /// <summary>
        /// Drops every VisibleChanged and Enter subscriber at once, without the compare-and-swap
        /// loop the accessors use.
        /// </summary>
        internal void ClearHandlers()
        {
            visibleChanged = null;
            enter = null;
        }

        /// <summary>
        /// This event and Enter below hide the inherited events of the same name. Subscribers
        /// through a RichTextEditor reference are stored in this class's fields and raised by the
        /// overrides above.
        /// </summary>
        public event EventHandler VisibleChanged
        {
            add
            {
                EventHandler ev1;
                EventHandler ev2 = visibleChanged;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref visibleChanged, ev1 + value, ev1);
                }
                while (ev2 != ev1);
            }
            remove
            {
                EventHandler ev1;
                EventHandler ev2 = visibleChanged;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref visibleChanged, ev1 - value, ev1);
                }
                while (ev2 != ev1);
            }
        }


        public event EventHandler Enter
        {
            add
            {
                EventHandler ev1;
                EventHandler ev2 = enter;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref enter, ev1 + value, ev1);
                }
                while (ev2 != ev1);
            }
            remove
            {
                EventHandler ev1;
                EventHandler ev2 = enter;
                do
                {
                    ev1 = ev2;
                        ev2 = System.Threading.Interlocked.CompareExchange(ref enter, ev1 - value, ev1);
                }
                while (ev2 != ev1);
            }
        }


        /// <summary>
        /// The handler returns the cancel decision. For a multicast delegate only the last
        /// handler's return value reaches e.Cancel, and the return overwrites any value a handler
        /// set on e.Cancel itself.
        /// </summary>
        protected virtual void OnSubEditorOpening(SubEditorCancelEventArgs e)
        {
            if (subEditorOpening != null)
                e.Cancel = subEditorOpening(this, e);
        }


        /// <summary>
        /// Fired by the sub-editor's CloseUp. It closes the pop-up, returns focus to the text box
        /// and repaints.
        /// </summary>
        private void EditorCloseUp(object a, EventArgs b)
        {
            ShowSubEditor(false);
            Focus();
            Invalidate();
        }

        /// <summary>
        /// Copies the sub-editor's value into Value. Modified must be set after that, because the
        /// Value setter clears it. Any exception from GetValue or from parsing is swallowed and
        /// leaves the text as it was.
        /// </summary>
        private void Editor_ValueChanged(object a, EventArgs b)
        {
            try
            {
                Value = subEditor.GetValue();
                base.Modified = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Raises the UserError event.
        /// </summary>
        /// <param name="e"> A UserErrorEventArgs that contains the event data.</param>
	    protected virtual void OnUserError(UserErrorEventArgs e)
        {
            if (userError != null)
            {
                userError(this, e);
            }
        }

        /// <summary>
        /// In multiline mode a plain Enter reaches the base dialog-key processing as Ctrl+Enter;
        /// all other keys pass through as they are.
        /// </summary>
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            if (Multiline && keyData == Keys.Enter)
            {
                return base.ProcessDialogKey(Keys.Control | keyData);
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Cut already checks AllowClipboard, but Modified is set even when nothing was cut.
        /// </summary>
        public void Cut_Clicked(object sender, EventArgs e)
        {
            Cut();
            Modified = true;
        }

        public void Copy_Clicked(object sender, EventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Copies the current selection in the text box to the Clipboard. 
        /// </summary>
        public void Copy()
        {
            if (allowClipboard)
                base.Copy();
        }

        /// <summary>
        /// Moves the current selection in the text box to the Clipboard.
        /// </summary>
        public void Cut()
        {
            if (allowClipboard)
                base.Cut();
        }

        /// <summary>
        /// Replaces the current selection in the text box with the contents of the Clipboard.
        /// </summary>
        public void Paste()
        {
            if (allowClipboard)
                base.Paste();
        }

        /// <summary>
        /// Replaces the current selection in the text box with the contents of the Clipboard 
        /// in the specified clipboard format.
        /// </summary>
        /// <param name="clipFormat">A DataFormats.Format that represents the format to use.</param>
        public void Paste(DataFormats.Format clipFormat)
        {
            if (allowClipboard)
                base.Paste(clipFormat);

        }

        /// <summary>
        /// Prefers RTF over plain text so pasted formatting is kept. If the clipboard holds neither
        /// format, nothing is pasted and Modified is left alone.
        /// </summary>
        public void Paste_Clicked(object sender, EventArgs e)
        {
            IDataObject iData = Clipboard.GetDataObject();
            if (iData != null)
            {
                if (iData.GetDataPresent(DataFormats.Rtf))
                {
                    Paste(DataFormats.GetFormat(DataFormats.Rtf));
                    Modified = true;
                }
                else if (iData.GetDataPresent(DataFormats.Text))
                {
                    Paste(DataFormats.GetFormat(DataFormats.Text));
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Deleting a selection that covers all the text clears the whole document through Rtf;
        /// otherwise only the selected RTF is removed. With no selection the handler does nothing.
        /// </summary>
        public void Delete_Clicked(object sender, EventArgs e)
        {
            if (this.SelectionLength > 0)
            {
                if (this.SelectionLength == this.TextLength)
                    Rtf = null;
                else
                    SelectedRtf = null;
                Modified = true;
            }
        }

        /// <summary>
        /// Clearing the RTF can reset the zoom, so the zoom factor is saved first and reapplied
        /// after the clear. It is checked again after a refresh in case the repaint changed it.
        /// </summary>
        public void ClearAll_Clicked(object sender, EventArgs e)
        {
            float zoom = ZoomFactor;
            Rtf = null;
            ZoomFactor = zoom;
            Refresh();
            if (ZoomFactor != zoom)
                ZoomFactor = zoom;
            Refresh();
            Modified = true;
        }

        public void SelectAll_Clicked(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Color, Font and LoadFile all follow the same pattern. The kind is set only around the
        /// ShowSubEditor call, so later ShowSubEditor calls fall back to the caller-supplied
        /// sub-editor.
        /// </summary>
        public void Color_Clicked(object sender, EventArgs e)
        {
            subEditorKind = SubEditorKind.Color;
            ShowSubEditor(true);
            subEditorKind = SubEditorKind.None;
        }

        public void Font_Clicked(object sender, EventArgs e)
        {
            subEditorKind = SubEditorKind.Font;
            ShowSubEditor(true);
            subEditorKind = SubEditorKind.None;

        }

        /// <summary>
        /// Applies a fixed 24-point size to the selection.
        /// </summary>
        public void Size_Clicked(object sender, EventArgs e)
        {
            SetSelectionSize(24.0F);
            Modified = true;

        }
        private int ContextMenu
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Disables items 0 to 5, then re-enables each one only when its action would do something.
        /// Paste needs text or RTF on the clipboard; Cut, Copy and Delete need a selection; Select
        /// All needs text that is not already fully selected; Clear All needs non-empty RTF.
        /// </summary>
        public void ContextMenu_Popup(object sender, EventArgs e)
        {
            IDataObject iData = Clipboard.GetDataObject();
            ContextMenuStrip.Items[0].Enabled = false;
            ContextMenuStrip.Items[1].Enabled = false;
            ContextMenuStrip.Items[2].Enabled = false;
            ContextMenuStrip.Items[3].Enabled = false;
            ContextMenuStrip.Items[4].Enabled = false;
            ContextMenuStrip.Items[5].Enabled = false;

            if (iData != null)
            {
                if (iData.GetDataPresent(DataFormats.Text) || iData.GetDataPresent(DataFormats.Rtf))
                {
                    ContextMenuStrip.Items[2].Enabled = true;
                }
            }

            if (this.SelectionLength > 0)
            {
                ContextMenuStrip.Items[0].Enabled = true;
                ContextMenuStrip.Items[1].Enabled = true;
                ContextMenuStrip.Items[3].Enabled = true;
            }

            if (this.Text != null && this.TextLength != 0 && this.TextLength != this.SelectionLength)
            {
                ContextMenuStrip.Items[4].Enabled = true;
            }

            if (this.Rtf != null && this.Rtf.Length != 0)
            {
                ContextMenuStrip.Items[5].Enabled = true;
            }

            // SelectionFont can be null when the selection mixes fonts. In that case all three
            // style items show unchecked.
            if (this.SelectionFont != null)
            {
                Font f = this.SelectionFont;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[10]).DropDownItems[0]).Checked = f.Bold;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[10]).DropDownItems[1]).Checked = f.Italic;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[10]).DropDownItems[2]).Checked = f.Underline;
            }
            else
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[10]).DropDownItems[0]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[10]).DropDownItems[1]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[10]).DropDownItems[2]).Checked = false;
            }

            // Alignment items act as a radio group: all three are cleared, then the one matching
            // SelectionAlignment is checked. Any other alignment value leaves all three cleared.
            HorizontalAlignment align = this.SelectionAlignment;
            ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
            ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
            ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;
            switch (align)
            {
                case HorizontalAlignment.Left:
                    ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = true;
                    break;
                case HorizontalAlignment.Center:
                    ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = true;
                    break;
                case HorizontalAlignment.Right:
                    ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = true;
                    break;

            }


        }

        /// <summary>
        /// The item's check mark, set by ContextMenu_Popup from the selection, gives the current
        /// state. The handler applies the opposite state and then flips the check to match. Bold,
        /// Italic and Underline all work this way.
        /// </summary>
        public void Bold_Clicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mc = (ToolStripMenuItem)sender;
                SetSelectionBold(!mc.Checked);
                Modified = true;
                mc.Checked = !mc.Checked;
            }
        }

        public void Italic_Clicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mc = (ToolStripMenuItem)sender;
                SetSelectionItalic(!mc.Checked);
                Modified = true;
                mc.Checked = !mc.Checked;
            }
        }

        public void Underline_Clicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mc = (ToolStripMenuItem)sender;
                SetSelectionUnderlined(!mc.Checked);
                Modified = true;
                mc.Checked = !mc.Checked;
            }
        }

        /// <summary>
        /// Keeps the Align submenu in step with the new alignment without waiting for the next
        /// Opened event.
        /// </summary>
        public void AlignLeft_Clicked(object sender, EventArgs e)
        {
            if ((sender is ToolStripMenuItem))
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;

                SelectionAlignment = HorizontalAlignment.Left;
                Modified = true;

                ((ToolStripMenuItem)sender).Checked = true;
            }
        }
        public void AlignCenter_Clicked(object sender, EventArgs e)
        {
            if ((sender is ToolStripMenuItem))
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;

                SelectionAlignment = HorizontalAlignment.Center;
                Modified = true;

                ((ToolStripMenuItem)sender).Checked = true;
            }
        }
        public void AlignRight_Clicked(object sender, EventArgs e)
        {
            if ((sender is ToolStripMenuItem))
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
                ((ToolStripMenuItem)((ToolStripMenuItem)ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;

                SelectionAlignment = HorizontalAlignment.Right;
                Modified = true;

                ((ToolStripMenuItem)sender).Checked = true;
            }
        }
        public void LoadFile_Clicked(object sender, EventArgs e)
        {
            subEditorKind = SubEditorKind.LoadFile;
            ShowSubEditor(true);
            subEditorKind = SubEditorKind.None;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Copy, Paste, and Cut functions are allowed.
        /// True allows the copy, paste, and cut functions.False restricts them. The default is true. 
        /// </summary>
        public virtual bool AllowClipboard
        {
            // Changing the flag hides or shows Cut, Copy and Paste (items 0 to 2) rather than
            // disabling them, because ContextMenu_Popup only sets Enabled and never touches
            // Visible.
            get { return allowClipboard; }
            set
            {
                if (allowClipboard != value)
                {
                    allowClipboard = value;
                    if (ContextMenuStrip != null)
                    {
                        ContextMenuStrip.Items[0].Visible = value;
                        ContextMenuStrip.Items[1].Visible = value;
                        ContextMenuStrip.Items[2].Visible = value;
                    }

                }
            }
        }

        /// <summary>
        /// Disables the right click menu
        /// </summary>
        public void DisableContextMenu(bool disable)
        {
            // Re-enabling restores the menu built in the constructor. A control built with
            // requiresUI false has none, so it stays without a menu.
            if (disable)
                this.ContextMenuStrip = null;
            else
                this.ContextMenuStrip = contextMenu;
        }

        /// <summary>
        /// Clicking the text box would move focus away from an open pop-up and fire the lost-focus
        /// handlers that close it. The handlers are detached around the base mouse handling, then
        /// the pop-up is refocused and the handlers reattached.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (subEditorShown && subEditorForm != null)
            {
                if (subEditor != null)
                    subEditor.GetSubEditorControl().LostFocus -= lostEditorFocus;
                subEditorForm.LostFocus -= lostParentFocus;
                foreach (Control c in subEditorForm.Controls)
                    c.LostFocus -= lostParentFocus;
            }
            base.OnMouseDown(e);
            if (subEditorShown && subEditorForm != null)
            {
                if (subEditor != null)
                {
                    subEditor.GetSubEditorControl().Focus();
                    subEditor.GetSubEditorControl().LostFocus += lostEditorFocus;
                }
                subEditorForm.LostFocus += lostParentFocus;
                foreach (Control c in subEditorForm.Controls)
                    c.LostFocus += lostParentFocus;
            }
        }
        internal bool IsSubEditorOpen()
        {
            return subEditorShown;
        }

        /// <summary>
        /// Sets background image render dimensions. By default, dimensions of background picture are equal to Control's width and height.
        /// </summary>
        /// <param name="width">Specifies width.</param>
        /// <param name="height">Specifes height.</param>
        public void SetBackgroundImageRenderDimensions(int width, int height)
        {
            backgroundRenderWidth = width;
            backgroundRenderHeight = height;
        }

        /// <summary>
        /// Sets RenderDimensions of the Control.
        /// </summary>
        /// <param name="width">Specifies width.</param>
        /// <param name="height">Specifes height.</param>
        public void SetRenderDimensions(int width, int height)
        {
            // Only the pair (-1, -1) means "use the current client size"; a single -1 is stored
            // literally.
            if (width == -1 && height == -1)
            {
                 renderWidth=ClientSize.Width;
                renderHeight=ClientSize.Height;
            }
            else
            {
                renderWidth = width;
                renderHeight = height;
            }

            // Scroll-bar space is removed from the render area. For example, 200 by 50 with
            // ScrollBars.Both gives 200 minus the vertical bar width by 50 minus the horizontal
            // bar height.
            if ((ScrollBars == RichTextBoxScrollBars.Horizontal
                || ScrollBars == RichTextBoxScrollBars.ForcedHorizontal
                || ScrollBars == RichTextBoxScrollBars.Both
                || ScrollBars == RichTextBoxScrollBars.ForcedBoth))
            {
				renderHeight -= SystemInformation.HorizontalScrollBarHeight;
			}
            if (ScrollBars == RichTextBoxScrollBars.Vertical
                || ScrollBars == RichTextBoxScrollBars.ForcedVertical
                || ScrollBars == RichTextBoxScrollBars.Both
                || ScrollBars == RichTextBoxScrollBars.ForcedBoth)
            {
                renderWidth -= SystemInformation.VerticalScrollBarWidth;
            }
        }

        /// <summary>
        /// The overloads fill in defaults: no background, the empty rectangle (no clipping) and
        /// zoom 1.
        /// </summary>
        public Bitmap BitmapPaint()
        {
            return BitmapPaint(null, Rectangle.Empty, 1);
        }

        public Bitmap BitmapPaint(Picture imgBackground)
        {
            return BitmapPaint(imgBackground, Rectangle.Empty, 1);
        }

        public Bitmap BitmapPaint(Picture imgBackground, float zoomFactor)
        {
            return BitmapPaint(imgBackground, Rectangle.Empty, zoomFactor);
        }

        public Bitmap BitmapPaint(Picture imgBackground, Rectangle r)
        {
            return BitmapPaint(imgBackground, r, 1);
        }

        public Bitmap BitmapPaint(Picture imgBackground, Rectangle r, float zoomFactor)
		{
			// Renders at the unscaled render size, then stretches the result into a second bitmap.
			// For example, a 100 by 20 render at zoom 1.5 becomes 150 by 30; each side is rounded
			// up and kept at least 1 pixel. The imgBackground argument is not used here.
			int w = renderWidth;
			Rectangle rcDest = new Rectangle(0, 0, Math.Max(1, w), Math.Max(1, renderHeight));
            Rectangle scaledSize = new Rectangle(0, 0, Math.Max(1, (int)Math.Ceiling(w * zoomFactor)), Math.Max(1, (int)Math.Ceiling(renderHeight * zoomFactor)));

			Bitmap bitmap = new Bitmap(rcDest.Width, rcDest.Height);
            Bitmap bitmap2 = new Bitmap(scaledSize.Width, scaledSize.Height);

			if (bitmap != null && bitmap2 != null)
			{
				Graphics g = Graphics.FromImage(bitmap);
                Graphics g1 = Graphics.FromImage(bitmap2);

				if (g != null && g1 != null)
				{
					// clip painting to given rectangle
					if (r != Rectangle.Empty)
						g.SetClip(r);
					SolidBrush b = new SolidBrush(BackColor);
					if (b != null)
					{
						g.FillRectangle(b, rcDest);
						b.Dispose();
					}
					// draw content of Editor into bitmap
					Render(g, rcDest);
                    System.Drawing.Drawing2D.GraphicsState gs = g1.Save();
                    g1.DrawImage(bitmap, scaledSize, 0, 0, rcDest.Width, rcDest.Height, GraphicsUnit.Pixel);
                    g1.Restore(gs);
                }
				// delete no longer used bitmaps
				if (g != null)
					g.Dispose();
                if (g1 != null)
                    g1.Dispose();

            }
            // Only the intermediate bitmap is disposed; the caller owns the returned scaled bitmap
            // and must dispose it.
            if (bitmap != null)
                bitmap.Dispose();

            return bitmap2;
        }

        /// <summary>
        /// Uses the same rounding as BitmapPaint, so it matches the size of the bitmap BitmapPaint
        /// returns for the same zoom.
        /// </summary>
        internal Rectangle GetScaledBounds(float a)
        {

            return new Rectangle(0, 0, Math.Max(1, (int)Math.Ceiling(renderWidth * a)), Math.Max(1, (int)Math.Ceiling(renderHeight * a)));
        }

        internal void PaintScaled(Graphics a, Rectangle b, Rectangle c, float d, ImageAttributes e, bool f, Bitmap g, bool h)
        {
            this.DrawRenderedImage(a, b, c, new Rectangle(0, 0, renderWidth, renderHeight), d, e, f, g, h);
        }

		/// <summary>
		/// While Modified is true the getter returns the live RTF with one trailing NUL character
		/// removed. Otherwise it returns the stored original object, which need not be a string.
		/// </summary>
		public virtual object Value
        {
            get
            {
                if (this.Modified == true)
                {
                    string s;
                    s = Rtf;
                    if (s.EndsWith("\0"))
                        s = s.Substring(0, s.Length - 1);
                    return s;
                }

                return originalValue;
            }
            set
            {
                // The original is stored and Modified cleared before the text is loaded. If the
                // user never edits, the getter hands back exactly what was assigned.
                originalValue = value;
                Modified = false;
                if (value != null)
                {
                    if (value is string)
                    {
                        try
                        {
                            // A string that is not valid RTF makes the Rtf setter throw; it is
                            // then shown as plain text instead.
                            Rtf = (string)value;
                        }
                        catch (Exception)
                        {
                            Text = (string)value;
                        }
                    }
                    else
                    {
                        this.Text = value.ToString();
                        return;
                    }
                }
                else
                {
                    // Null clears the content, but only when there is text, which avoids a
                    // needless reset of an empty control.
                    if (this.Text.Length != 0)
                        Rtf = null;
                }
            }
        }

        internal void RecreateEditorHandle()
        {
            RecreateHandle();
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)] // security review
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)] // security review
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // 0x0300, 0x0301 and 0x0302 are the Win32 WM_CUT, WM_COPY and WM_PASTE messages. They
            // are dropped here so context or programmatic clipboard actions are blocked as well as
            // keystrokes.
            if (allowClipboard == false)
            {
                if (m.Msg == 0x0300 || m.Msg == 0x0301 || m.Msg == 0x0302)
                {
                    return;
                }
            }
            if (m.Msg == 0x020a) // WM_MOUSEWHEEL
            {

                // When the control cannot scroll (single-line, or no scroll bars), the wheel
                // message goes to the parent's window target so the containing control can scroll,
                // and the base never sees it.
                if (!Multiline || (ScrollBars == RichTextBoxScrollBars.None))
                {
                    if ((Parent != null) && (Parent.WindowTarget != null))
                        Parent.WindowTarget.OnMessage(ref m);
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Key filtering order: the IME ProcessKey passes through unhandled, Delete on empty text
        /// is swallowed, clipboard shortcuts are blocked when AllowClipboard is false, and arrow
        /// moves past either end become UserError events. Only keys that pass all checks reach the
        /// base.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Key events are still corrupted on non-en-US Windows IMEs
            // RTEdit won't capture double byte characters that do not show within window corrections.
            if (e.KeyCode == Keys.ProcessKey) return;

            // KeyData equal to Delete means Delete with no modifier, so Shift+Delete still reaches
            // the clipboard check below.
            if (e.KeyCode == Keys.Delete && e.KeyData == Keys.Delete)
            {
                if (this.Text == null || this.Text.Length == 0)
                {
                    e.Handled = true;
                    return;
                }
            }
            // Don't allow copy or any other functions if AllowClipboard is false
            if (this.allowClipboard == false)
            {
                if (((e.KeyCode == Keys.C || e.KeyCode == Keys.Insert) && e.Modifiers == Keys.Control) ||
                    (e.KeyCode == Keys.X && e.Modifiers == Keys.Control) ||
                    (e.KeyCode == Keys.Delete && e.Modifiers == Keys.Shift) ||
                    (e.KeyCode == Keys.V && e.Modifiers == Keys.Control) ||
                    (e.KeyCode == Keys.Insert && e.Modifiers == Keys.Shift))
                {
                    e.Handled = true;
                    return;
                }
            }
            // With right-to-left layout, Left and Right are swapped. Left is refused at the end of
            // the text, Right at the start; Up is refused on the first line, Down at the end or on
            // the last line.
            if (RightToLeft == RightToLeft.Yes)
            {
                if ((e.KeyCode == Keys.Left && this.SelectionStart >= this.Text.Length) ||
                    (e.KeyCode == Keys.Up && this.SelectionStart == 0) ||
                    (e.KeyCode == Keys.Up && GetLineFromCharIndex(this.SelectionStart) == 0))
                {
                    OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, SpreadResources.ResourceStrings2.GetString("EditError.InvalidMovement")));
                    e.Handled = true;
                    return;
                }
                else if ((e.KeyCode == Keys.Right && this.SelectionStart == 0) ||
                    (e.KeyCode == Keys.Down && this.SelectionStart >= this.Text.Length) ||
                    (e.KeyCode == Keys.Down && GetLineFromCharIndex(this.SelectionStart) == this.Lines.Length - 1))
                {
                    OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, SpreadResources.ResourceStrings2.GetString("EditError.InvalidMovement")));
                    e.Handled = true;
                    return;
                }

            }
            else
            {
                // For left-to-right text, Left or Up with the caret at 0, or Up on the first line,
                // is refused only when nothing is selected, so an existing selection can still
                // collapse.
                if (((e.KeyCode == Keys.Left || e.KeyCode == Keys.Up) && this.SelectionStart == 0 && this.SelectionLength == 0) ||
                    (e.KeyCode == Keys.Up && GetLineFromCharIndex(this.SelectionStart) == 0 && this.SelectionLength == 0))
                {
                    OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, "Movement not allowed."));
                    e.Handled = true;
                    return;
                }
                else if ((e.KeyCode == Keys.Right || e.KeyCode == Keys.Down) &&
                    ((this.SelectedText.Length != this.Text.Length) && ((this.SelectionStart >= this.Text.Length)
                    || (this.SelectionStart + this.SelectionLength == this.Text.Length)))
                    || (e.KeyCode == Keys.Down && GetCurrentLineNumber() == GetLineCount() - 1))
                {
                    OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, SpreadResources.ResourceStrings2.GetString("EditError.InvalidMovement")));
                    e.Handled = true;
                    return;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Collapses the selection before the native window goes away, unless the control is being
        /// disposed.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (!IsDisposed)
                SelectionLength = 0;
            base.OnHandleDestroyed(e);

        }


        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            // Next is Page Down and Prior is Page Up. In single-line mode these and Up and Down
            // are not input keys, so they go to dialog-key processing instead of the text box.
            if (keyData == Keys.Next || keyData == Keys.Prior || keyData == Keys.Up || keyData == Keys.Down)
            {
                if (!Multiline)
                    return false;
            }
            Keys key = keyData & Keys.KeyCode;
            // Delete is always claimed as an input key so it reaches OnKeyDown and its empty-text
            // check.
            if (key == Keys.Delete)
                return true;
            return base.IsInputKey(keyData);
        }

        internal int GetColumnOffset(int a)
        {
            return SelectionStart - SendMessage(Handle, EM_LINEINDEX, a, 0);
        }

        internal int GetCurrentLineNumber()
        {
            int ch = GetFirstCharIndexOfCurrentLine();
            return GetLineFromCharIndex(ch);

        }

        /// <summary>
        /// Message 186 is EM_GETLINECOUNT. It is sent straight to base.WndProc, which skips this
        /// class's message filtering. Single-line controls report 1 without asking the window.
        /// </summary>
        internal virtual int GetLineCount()
        {
            int iReturnLineCount = 1;
            if (this.Multiline)
            {
                Message m = Message.Create(this.Handle, 186, IntPtr.Zero, IntPtr.Zero);
                base.WndProc(ref m);
                iReturnLineCount = (int)m.Result;
            }
            return iReturnLineCount;
        }

		/// <summary>
		/// Used by ShowSubEditor only when subEditorKind is None; the other kinds replace and then
		/// clear it.
		/// </summary>
		public ISubEditor SubEditor
        {
            get { return subEditor; }
            set { subEditor = value; }
        }

        internal SubEditorKind SubEditorType
        {
            get
            {
                return subEditorKind;
            }
            set
            {

            }
        }

        /// <summary>
        /// The selection is saved first because opening a picker can move focus or change the
        /// selection. The colour and font branches reselect it before applying their result.
        /// </summary>
        public void ShowSubEditor(bool bShow)
        {
            int currentStart = SelectionStart;
            int currentLength = SelectionLength;

            if (subEditorKind == SubEditorKind.LoadFile)
            {
                subEditor = new FileDialogEditor();
                if (subEditor == null)
                    return;
                Control editor = subEditor.GetSubEditorControl();
                if (editor == null)
                    return;
                // With bShow false, LoadFile, Color and Font only update the shown flag and show
                // nothing.
                subEditorShown = bShow;
                if (bShow)
                {
                    FileDialogEditor l = (FileDialogEditor)subEditor;

                    l.FileDialog.Filter = "RTF files(*.rtf)|*.rtf|All files (*.*)|*.*";
                    // Only one file may be chosen and it must exist. Any load failure, such as a
                    // file that is not valid RTF, becomes a DataNotAllowed UserError instead of an
                    // exception.
                    l.FileDialog.FilterIndex = 0;
                    l.FileDialog.Multiselect = false;
                    l.FileDialog.CheckFileExists = true;
                    l.FileDialog.CheckPathExists = true;
                    l.FileDialog.DefaultExt = "rtf";
                    DialogResult dr = l.FileDialog.ShowDialog(this);
                    if (dr != DialogResult.Cancel)
                    {
                        try
                        {
                            LoadFile(l.FileDialog.FileName);
                            Modified = true;
                        }
                        catch
                        {
                            OnUserError(new UserErrorEventArgs(UserErrorCode.DataNotAllowed, SpreadResources.ResourceStrings2.GetString("EditError.DataNotAllowed")));
                        }
                    }

                    subEditor = null;
                    subEditorShown = false;
                    return;
                }
            }
            else if (subEditorKind == SubEditorKind.Color)
            {
                // The picker starts at the selection colour, or the fore colour if that is empty,
                // or black if both are.
                subEditor = new ColorPickerEditor(SelectionColor != Color.Empty ? SelectionColor : ForeColor != Color.Empty ? ForeColor : Color.Black);
                if (subEditor == null)
                    return;
                Control editor = subEditor.GetSubEditorControl();
                if (editor == null)
                    return;
                subEditorShown = bShow;
                if (bShow)
                {
                    ColorPickerEditor c = (ColorPickerEditor)subEditor;
                    // The picker is added as a child placed at the bottom edge of the text box.
                    // When ShowDropDown returns, the saved selection is reselected, the picker's
                    // Color is applied and the picker is removed again.
                    Controls.Add(c.Picker);
                    c.Location = c.Picker.Location = new Point(0, Height);
                    c.Picker.ShowDropDown();
                    Select(currentStart, currentLength);
                    SelectionColor = c.Picker.Color;
                    Modified = true;
                    Controls.Remove(c.Picker);
                    subEditor = null;
                    subEditorShown = false;
                    return;
                }
            }
            else if (subEditorKind == SubEditorKind.Font)
            {
                // The dialog gets the current selection font and text, plus the selected RTF to
                // preview.
                FontPickerDialog a = new FontPickerDialog(SelectionFont, this.SelectedText);
                a.LoadRtf(SelectedRtf);
                subEditor = a;
                Control editor = subEditor.GetSubEditorControl();
                if (editor == null)
                    return;
                subEditorShown = bShow;
                if (bShow && DialogResult.OK == a.ShowDialog(this))
                {
                    Font x = (Font)a.GetValue();
                    if (x != null)
                    {
                        Select(currentStart, currentLength);
                        Font oldFont = SelectionFont;
                        // Setting the face name first tests whether the selection accepts it. If
                        // SelectionFont then reports another name or null, size and style are
                        // applied first and the name is tried once more.
                        SetSelectionFont(x.Name);
                        Font selectedFont = SelectionFont;
                        if (selectedFont == null || x.Name != selectedFont.Name)
                        {
                            SetSelectionSize(Convert.ToSingle(x.Size));
                            SetSelectionBold(x.Bold);
                            SetSelectionItalic(x.Italic);
                            SetSelectionUnderlined(x.Underline);
                            SetSelectionFont(x.Name);
                            selectedFont = SelectionFont;
                            // If the name still does not match, the old font is put back when
                            // there was one and a message box reports it; Modified stays
                            // unchanged.
                            if (selectedFont == null || x.Name != selectedFont.Name)
                            {
                                if (oldFont != null)
                                    SelectionFont = oldFont;
                                string msg = "Font setting not allowed.";
                                string caption = "RichTextCellType Font Error";
                                msg = SpreadResources.ResourceStrings2.GetString("RichTextCellType.FontNotAllowedMessage");
                                caption = SpreadResources.ResourceStrings2.GetString("RichTextCellType.FontErrorTitle");
                                MessageBox.Show(msg, caption);
                            }
                            else
                            {
                                Modified = true;
                            }
                        }
                        else
                        {
                            SetSelectionSize(Convert.ToSingle(x.Size));
                            SetSelectionBold(x.Bold);
                            SetSelectionItalic(x.Italic);
                            SetSelectionUnderlined(x.Underline);
                            Modified = true;
                        }
                    }
                }
                subEditor = null;
                subEditorShown = false;
                return;
            }
            else if (subEditorKind == SubEditorKind.None)
            {
                // A caller-supplied sub-editor opens only when one is set and the control is
                // editable and enabled.
                if (subEditor == null || ReadOnly || !Enabled)
                    return;
                Control editor = subEditor.GetSubEditorControl();
                if (editor == null)
                    return;
                // SubEditorOpening is raised only on a real transition from closed to open, and a
                // handler can veto it. Closing an editor that is not open returns at once.
                if (bShow && !subEditorShown)
                {
                    SubEditorCancelEventArgs Z = new SubEditorCancelEventArgs();
                    OnSubEditorOpening(Z);
                    if (Z.Cancel)
                        return;
                }
                else if (!bShow && !subEditorShown)
                    return;
                subEditorShown = bShow;
                if (bShow)
                {

                    Rectangle targetRect = RectangleToScreen(ClientRectangle);
                    Rectangle parentFormRect = Parent.RectangleToScreen(Parent.ClientRectangle);

                    subEditor.ValueChanged += new EventHandler(Editor_ValueChanged);
                    subEditor.CloseUp += new EventHandler(EditorCloseUp);
                    if (subEditor is ISubEditorParentInfo)
                        ((ISubEditorParentInfo)subEditor).EditorControl = this;
                    editor.Size = subEditor.GetPreferredSize();
                    // A Form sub-editor is shown modally at the location it asks for, or just
                    // below the text box if that location is empty. The method returns straight
                    // after, without the value push that non-Form editors get.
                    if (editor is Form)
                    {
                        Point pt = subEditor.GetLocation(targetRect);
                        if (pt.IsEmpty)
                            ((Form)editor).SetDesktopLocation(targetRect.X, targetRect.Y + targetRect.Height);
                        else
                            ((Form)editor).SetDesktopLocation(pt.X, pt.Y);

                        ((Form)editor).StartPosition = FormStartPosition.Manual;
                        ((Form)editor).ShowInTaskbar = false;
                        ((Form)editor).ShowDialog(TopLevelControl);
                        editor.BringToFront();

                        return;
                    }

                    // A non-Form editor is hosted in a pop-up window. It receives the current RTF
                    // only when there is text, so an empty control leaves the editor's own
                    // default.
                    ShowSubEditorForm(editor);
                    if (Rtf != null && this.TextLength > 0)
                        subEditor.SetValue(Rtf);
                    return;
                }
                else
                {
                    if (subEditor != null)
                    {
                        // Closing undoes what opening did: it detaches the value and close-up
                        // handlers, and for a hosted editor it unhooks the move, close and mouse
                        // handlers from the grandparent and top-level control. It then closes and
                        // disposes the host form and raises SubEditorClosed.
                        subEditor.ValueChanged -= new EventHandler(Editor_ValueChanged);
                        subEditor.CloseUp -= new EventHandler(EditorCloseUp);
                        if (editor is Form)
                            ((Form)editor).Close();
                        else if (editor.Parent is Form && subEditorForm != null)
                        {
                            if (Parent.Parent is Form)
                            {
                                ((Form)Parent.Parent).Move -= new EventHandler(Editor_Move);
                                ((Form)Parent.Parent).Closing -= new CancelEventHandler(ParentForm_Closing);
                                ((Form)Parent.Parent).MouseDown -= new MouseEventHandler(subEditorForm_MouseDown);
                            }
                            else if (Parent != null && Parent.Parent != null)
                            {
                                Parent.Parent.Move -= new EventHandler(Editor_Move);
                                Parent.Parent.HandleDestroyed -= new EventHandler(Parent_HandleDestroyed);
                                Parent.Parent.MouseDown -= new MouseEventHandler(subEditorForm_MouseDown);
                            }
                            if (TopLevelControl != null)
                            {
                                TopLevelControl.Move -= new EventHandler(Editor_Move);
                                TopLevelControl.MouseDown -= new MouseEventHandler(subEditorForm_MouseDown);
                            }
                            subEditorForm.Controls.Remove(editor);
                            subEditorForm.Close();
                            subEditorForm.Dispose();
                        }
                        OnSubEditorClosed(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a borderless, top-most host window. Moving, clicking or closing the grandparent
        /// or the top-level window closes the pop-up through the handlers hooked here.
        /// </summary>
        private void ShowSubEditorForm(Control a)
        {
            subEditorForm = new Form();
            subEditorForm.FormBorderStyle = FormBorderStyle.None;
            subEditorForm.MaximizeBox = false;
            subEditorForm.MinimizeBox = false;
            subEditorForm.ControlBox = false;
            subEditorForm.AutoScaleMode = AutoScaleMode.None;
            subEditorForm.StartPosition = FormStartPosition.Manual;
            subEditorForm.ShowInTaskbar = false;
            subEditorForm.Font = Font;
            if (Parent.Parent is Form)
            {
                ((Form)Parent.Parent).Move += new EventHandler(Editor_Move);
                ((Form)Parent.Parent).Closing += new CancelEventHandler(ParentForm_Closing);
                ((Form)Parent.Parent).MouseDown += new MouseEventHandler(subEditorForm_MouseDown);
            }
            else if (Parent != null && Parent.Parent != null)
            {
                Parent.Parent.Move += new EventHandler(Editor_Move);
                Parent.Parent.HandleDestroyed += new EventHandler(Parent_HandleDestroyed);
                Parent.Parent.MouseDown += new MouseEventHandler(subEditorForm_MouseDown);
            }
            if (TopLevelControl != null)
            {
                TopLevelControl.Move += new EventHandler(Editor_Move);
                TopLevelControl.MouseDown += new MouseEventHandler(subEditorForm_MouseDown);
            }
            // The window is shown off-screen at -32000 first, so it gets its final size before
            // being moved into view.
            subEditorForm.SetDesktopLocation(-32000, -32000);
            subEditorForm.Size = a.Size;
            subEditorForm.Controls.Add(a);
            a.Location = new Point(0, 0);
            a.Visible = true;
            subEditorForm.TopMost = true;
            subEditorForm.Show();
            if (a != null)
                subEditorForm.Size = new Size(a.Size.Width + 1, a.Size.Height + 1);
            HideSelection = false;
            // All text is selected while the pop-up is open, with the selection kept visible.
            SelectAll();
            Rectangle rect = RectangleToScreen(ClientRectangle);
            Rectangle work = Screen.GetWorkingArea(this);
            subEditorForm.Size = new Size(a.Size.Width + 1, a.Size.Height + 1);
            Point pt = subEditor.GetLocation(rect);
            int x = 0, y = 0;
            // With no location from the sub-editor, the pop-up goes just below the text box. If it
            // would pass the bottom of the working area and fits above, it goes above instead. For
            // example, a box at Y 700 and 20 high with a 150-high editor and a bottom at 800 gives
            // 700+20+151 = 871 > 800, so y = 700-150+1 = 551.
            if (pt.IsEmpty)
            {
                if ((rect.Y + rect.Height + a.Size.Height + 1 > work.Bottom)
                    && (work.Bottom > a.Size.Height + 1))
                    y = rect.Y - a.Size.Height + 1;
                else
                    y = rect.Y + rect.Height;
                x = rect.X - 1;
            }
            else
            {
                x = pt.X;
                y = pt.Y;
            }
            subEditorForm.Location = new Point(x, y);
            // The Tab filter is added to the whole application each time a pop-up host is shown.
            tabFilter = new TabKeyFilter(this);
            Application.AddMessageFilter(tabFilter);
            subEditorForm.BringToFront();
            a.Focus();
            // Focus goes to the editor before the lost-focus handlers are attached, so the focus
            // change made here does not close the pop-up at once.
            a.LostFocus += new EventHandler(lostEditorFocus);
            subEditorForm.LostFocus += new EventHandler(lostParentFocus);
            foreach (Control c in subEditorForm.Controls)
                c.LostFocus += new EventHandler(lostParentFocus);
        }

        /// <summary>
        /// Window move, close, parent handle loss and mouse clicks all close the pop-up, unless
        /// this control is already disposed.
        /// </summary>
        private void subEditorForm_MouseDown(object a, MouseEventArgs b)
        {
            if (!IsDisposed)
            {
                ShowSubEditor(false);

            }
        }

        private void Editor_Move(object a, EventArgs b)
        {
            if (!IsDisposed)
                ShowSubEditor(false);
        }

        private void Parent_HandleDestroyed(object a, System.EventArgs b)
        {
            if (!IsDisposed)
                ShowSubEditor(false);
        }

        private void ParentForm_Closing(object a, CancelEventArgs b)
        {
            if (!IsDisposed)
                ShowSubEditor(false);
        }

        /// <summary>
        /// The handler removes itself. It closes the pop-up only if focus moved outside both this
        /// text box and the editor control, so moving focus between the two keeps it open.
        /// </summary>
        private void lostEditorFocus(object a, EventArgs b)
        {
            if (subEditor != null && subEditor.GetSubEditorControl() != null)
            {
                subEditor.GetSubEditorControl().LostFocus -= new EventHandler(lostEditorFocus);
                if (!ContainsFocus && !subEditor.GetSubEditorControl().ContainsFocus)
                    ShowSubEditor(false);
            }
        }

        private void lostParentFocus(object a, EventArgs b)
        {
            if (!ContainsFocus && subEditor != null && subEditor.GetSubEditorControl() != null && !subEditor.GetSubEditorControl().ContainsFocus)
                ShowSubEditor(false);
        }

        protected override bool ProcessKeyMessage(ref Message m)
        {
            // WM_CHAR (0x0102) with character 13 is Enter in multiline mode. The error fires if
            // the new line would pass MaxLength, counting replaced selected text. For example, 9
            // characters plus a 2-character newline with no selection gives 11 > 10.
            if (m.Msg == 0x0102) // WM_CHAR
            {
                int w = m.WParam.ToInt32();
                int c = w & 0xffff;
                if (c == 13 && Multiline) // carriage return
                {
                    if (base.Text.Length + Environment.NewLine.Length - SelectionLength > MaxLength)
                        OnUserError(new UserErrorEventArgs(UserErrorCode.ExceedLimit, resourceManager.GetString("UserError.InvalidCellData")));
                }
                else if (c != 8 && SelectionLength == 0 && base.Text.Length == MaxLength)
                {
                    OnUserError(new UserErrorEventArgs(UserErrorCode.ExceedLimit, resourceManager.GetString("UserError.InvalidCellData")));
                }
            }
            // The error is only reported; the message still goes to the base, which applies its
            // own MaxLength limit.
            return base.ProcessKeyMessage(ref m);
        }

        internal class TabKeyFilter : IMessageFilter
        {
            public RichTextEditor owner;
            public TabKeyFilter(RichTextEditor a)
            {
                this.owner = a;
            }

            public bool PreFilterMessage(ref Message a)
            {
                // 0x0105 is WM_SYSKEYUP and 0x0009 is VK_TAB, so releasing Tab with Alt held
                // closes the pop-up. Returning false lets every message carry on to its target.
                if (a.Msg == 0x0105)
                {
                    int w = a.WParam.ToInt32();
                    if (w == 0x0009) // WM_SYSKEYUP VK_TAB
                    {
                        owner.ShowSubEditor(false);
                    }
                }
                return false;
            }
        }

        public class SubEditorCancelEventArgs : EventArgs
        {
            private bool cancel = false;
            /// <summary>
            /// Cancel starts false, so the pop-up opens unless a handler returns true.
            /// </summary>
            public SubEditorCancelEventArgs()
            {
                cancel = false;
            }
            // Summary:
            //     Gets or sets a value indicating whether the event should be canceled.
            //
            // Returns:
            //     true if the event should be canceled; otherwise, false.
            public bool Cancel
            {
                get
                {
                    return cancel;
                }
                set
                {
                    cancel = value;
                }
            }
        }
        /// <summary>
        /// Returns the cancel decision; OnSubEditorOpening copies the last handler's result into
        /// e.Cancel.
        /// </summary>
        public delegate bool SubEditorCancelEventHandler(object sender, SubEditorCancelEventArgs e);

        /// <summary>
        /// Selects the ShowSubEditor branch. None uses the caller-supplied SubEditor, and a kind
        /// with no branch there makes ShowSubEditor do nothing.
        /// </summary>
        internal enum SubEditorKind
        {
            None,
            LoadFile,
            Color,
            Font,
            // An auto-complete list; the rich text editor opens none, the cell type checks for it
            // as it does for the other editors.
            AutoComplete
        }

    }
}
