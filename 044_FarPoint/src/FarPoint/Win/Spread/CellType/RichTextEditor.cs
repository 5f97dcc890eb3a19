/*
 * Hosts an editable rich text box used as a cell editor, adding a context menu of clipboard,
 * formatting, file, color and font commands. It also applies keyboard rules that report boundary
 * moves and length overflows through UserError, and renders its content to bitmaps at a zoom. Menu
 * handlers either change the selection directly or set subEditorKind and call ShowSubEditor, which
 * dispatches on that field: the file, color and font kinds build a temporary editor, show it and
 * discard it, while the None kind opens the assigned SubEditor as a dialog or inside a borderless
 * popup form. While a popup is open, focus-loss, parent move, close and mouse-down handlers and a
 * message filter all lead back to ShowSubEditor(false), which unhooks them and raises
 * SubEditorClosed. Value returns the last assigned object until Modified is set, and the live Rtf
 * after that.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.SuperEdit;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Extends RichTextBoxWrapper to create a CellEditor component for use in a CellType.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public class RichTextEditor : RichTextBoxWrapper, IInputScopeSupport
    {
        
        internal Size lastSize = Size.Empty;
        /// <summary>
        /// Borderless host form that ShowPopup creates for sub editors that are not Forms; it is
        /// excluded from serialization and checked by OnMouseDown and by the close branch of
        /// ShowSubEditor.
        /// </summary>
        [NonSerialized]
        private Form popupForm = null;
        /// <summary>
        /// Holds either the caller-assigned SubEditor, used by the None kind, or a temporary file,
        /// color or font editor that ShowSubEditor creates here and then sets back to null. A file,
        /// color or font command therefore replaces whatever SubEditor had been assigned.
        /// </summary>
        private ISubEditor subEditor=null;
        /// <summary>
        /// True while a sub editor is open; ShowSubEditor uses it to skip the opening event on a
        /// second open and to return early when asked to close with nothing open.
        /// </summary>
        private bool subEditorShowing=false;
        private ContextMenuStrip contextMenu;
        private EventHandler afterFocus;
        private object originalValue;
        /// <summary>
        /// When false, the Copy, Cut and Paste methods do nothing, the matching menu items are
        /// hidden, clipboard shortcuts are swallowed in OnKeyDown and three window messages are
        /// dropped in WndProc.
        /// </summary>
        private bool allowClipboard=true;
        /// <summary>
        /// Pixel size used for rendering. It starts as the client size, SetRenderDimensions resets
        /// it, and BitmapPaint, GetScaledBounds and RenderToGraphics read it.
        /// </summary>
        private int renderWidth;
        private int renderHeight;
        private int backgroundWidth;
        private int backgroundHeight;
        /// <summary>
        /// Selects the branch ShowSubEditor takes; the menu handlers set it only for the span of
        /// one ShowSubEditor call and then put it back to None.
        /// </summary>
        private SubEditorKind subEditorKind;
        private EventHandler subEditorClosed;
        private SubEditorCancelEventHandler subEditorOpening;
        private UserErrorEventHandler userError;
        /// <summary>
        /// Installed application-wide by ShowPopup so that message 261 with wParam 9 closes the sub
        /// editor.
        /// </summary>
        internal TabKeyFilter messageFilter;
        private EventHandler visibleChanged;
        private EventHandler enter;
        /// <summary>
        /// Lets OnParentChanged build or rebuild the handle only the first time a non-null parent
        /// is set.
        /// </summary>
        private bool recreateHandlePending = true;
        private const int EM_LINEINDEX = 187;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        
        [DllImport("gdi32.dll")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static extern IntPtr DeleteDC(IntPtr hdc);

        /// <summary>
        /// Used by GetColumnOffset to send EM_LINEINDEX straight to the native window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Occurs after the control gets focus.
        /// </summary>
        public event EventHandler AfterFocus
        {
            // Adds without a lock: the combined delegate is stored only if afterFocus still holds
            // the snapshot it was built from, and otherwise the loop retries with the newer value,
            // so concurrent adds and removes are not lost.
            add
            {
                EventHandler handler = afterFocus;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref afterFocus, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the list unchanged.
            remove
            {
                EventHandler handler = afterFocus;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref afterFocus, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }        

        /// <summary>
        /// Creates a new instance of the RichTextEditor class.
        /// </summary>
        public RichTextEditor()
            : this(true)
        {
        }

        /// <summary>
        /// Recreate the handle after getting the new parent
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Runs once. The first time a parent is set, the handle is recreated if it exists and
            // created otherwise, and clearing the flag stops later reparenting from repeating it.
            // A null parent leaves the flag set, so the work waits for a real parent.
            if (this.recreateHandlePending && this.Parent != null)
            {
                if (this.IsHandleCreated)
                    this.RecreateHandle();
                else
                    this.CreateHandle();
                recreateHandlePending = false;
            }
        }

        void IInputScopeSupport.InputScope(InputScopeNameValue value)
        {
            // The input scope is forwarded only when a native window exists; a request made before
            // the handle is created is dropped, not stored.
            if (this.IsHandleCreated)
            {
                global::NativeMethods.m_p(this.Handle, value);
            }
        }

        /// <summary>
        /// Resource set read by ProcessKeyMessage for the text of its length-overflow UserError
        /// messages.
        /// </summary>
        private ResourceManager descriptionResources = new ResourceManager("FarPoint.Win.Description", typeof(SEditButton).Assembly);
       
        /// <summary>
        /// Creates a new instance of the RichTextEditor class.
        /// </summary>
        /// <param name="requiresUI">True to have a context menu and other UI features.</param>
        public RichTextEditor(bool requiresUI)
        {
            // disable the hide selection by default
            this.HideSelection = false;
            this.BorderStyle = BorderStyle.None;
            // The render size starts as the client size at construction time; SetRenderDimensions
            // changes it later.
            renderWidth = this.ClientSize.Width;
            renderHeight = this.ClientSize.Height;

            // initialize the contextMenu
            if (requiresUI)
            {
                if (contextMenu != null)
                {
                    // remove the event subscription
                    contextMenu.Opened -= new EventHandler(this.ContextMenu_Popup);

                    // dispose the object
                    contextMenu.Dispose();
                }
                
                // The rest of the class addresses menu items by index: 0 Cut, 1 Copy, 2 Paste, 3
                // Delete, 4 Select All, 5 Clear All, 6 separator.
                contextMenu = new ContextMenuStrip();
                contextMenu.Items.AddRange(new ToolStripItem[] {
                         new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Cut"), null, new EventHandler(this.Cut_Clicked)),
                          new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Copy"), null, new EventHandler(this.Copy_Clicked)),
                         new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Paste"), null, new EventHandler(this.Paste_Clicked)),
                         new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Delete"), null, new EventHandler(this.Delete_Clicked)),
                         new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.SelectAll"), null, new EventHandler(this.SelectAll_Clicked)),
                         new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.ClearAll"), null, new EventHandler(this.ClearAll_Clicked)),
                        new ToolStripSeparator()});

                // Indexes continue with 7 Load, 8 Color, 9 Font, 10 Style and 11 Align, so
                // Items[11] receives the Left/Center/Right submenu and Items[10] receives
                // Bold/Italic/Underline. ContextMenu_Popup, the align handlers and AllowClipboard
                // all depend on these positions.
                contextMenu.Items.AddRange(new ToolStripItem[] {
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Load"), null, new EventHandler(this.LoadFile_Clicked)),
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Color"), null, new EventHandler(this.Color_Clicked)),
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Font"), null, new EventHandler(this.Font_Clicked)),
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Style")),
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Align"))});

                ((ToolStripMenuItem)contextMenu.Items[11]).DropDownItems.AddRange(new ToolStripItem[] {
                          new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Left"), null, new EventHandler(this.AlignLeft_Clicked)),
                          new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Center"), null, new EventHandler(this.AlignCenter_Clicked)),
                          new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Right"), null, new EventHandler(this.AlignRight_Clicked))
                });

                ((ToolStripMenuItem)contextMenu.Items[10]).DropDownItems.AddRange(new ToolStripItem[] {
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Bold"), null, new EventHandler(this.Bold_Clicked)),
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Italic"), null, new EventHandler(this.Italic_Clicked)),
                           new ToolStripMenuItem(ResourceHolder.Resources.GetString("RichTextEditor.Context.Underline"), null, new EventHandler(this.Underline_Clicked))});

                // register the event
                contextMenu.Opened += new EventHandler(this.ContextMenu_Popup);
                // The menu is also kept in contextMenu so DisableContextMenu can detach it and
                // later reattach it.
                this.ContextMenuStrip = contextMenu;
            }
        }

        /// <summary>
        /// Occurs after the Subeditor is closed
        /// </summary>
        public event EventHandler SubEditorClosed
        {
            // Same lock-free combine-and-retry loop as AfterFocus, applied to the subEditorClosed
            // field.
            add
            {
                EventHandler handler = subEditorClosed;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref subEditorClosed, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler handler = subEditorClosed;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref subEditorClosed, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Called after the subeditor is closed.
        /// Raises the SubEditorClosed event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSubEditorClosed(EventArgs e)
        {
            if (this.subEditorClosed != null)
            {
                this.subEditorClosed(this, e);
            }
           
        }

     

        /// <summary>
        /// Occurs when the SubEditor is about to open
        /// </summary>
        public event SubEditorCancelEventHandler SubEditorOpening
        {
            // Same compare-and-retry pattern, over subEditorOpening; the handler type returns a
            // bool that OnSubEditorOpening uses as the cancel decision.
            add
            {
                SubEditorCancelEventHandler handler = subEditorOpening;
                SubEditorCancelEventHandler comparand;
                do
                {
                    comparand = handler;
                    SubEditorCancelEventHandler value2 = (SubEditorCancelEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<SubEditorCancelEventHandler>(ref subEditorOpening, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                SubEditorCancelEventHandler handler = subEditorOpening;
                SubEditorCancelEventHandler comparand;
                do
                {
                    comparand = handler;
                    SubEditorCancelEventHandler value2 = (SubEditorCancelEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<SubEditorCancelEventHandler>(ref subEditorOpening, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Occurs when the user makes an error such as enters incorrect data.
        /// </summary>
        [Category("Misc"), FpDescription("RichTextEditor.UserError")]
        public event UserErrorEventHandler UserError
        {
            // Same compare-and-retry pattern, over userError, which OnKeyDown, ProcessKeyMessage
            // and the file branch of ShowSubEditor raise through OnUserError.
            add
            {
                UserErrorEventHandler handler = userError;
                UserErrorEventHandler comparand;
                do
                {
                    comparand = handler;
                    UserErrorEventHandler value2 = (UserErrorEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<UserErrorEventHandler>(ref userError, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                UserErrorEventHandler handler = userError;
                UserErrorEventHandler comparand;
                do
                {
                    comparand = handler;
                    UserErrorEventHandler value2 = (UserErrorEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<UserErrorEventHandler>(ref userError, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Raises the GotFocus event and then the AfterFocus event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // AfterFocus is raised only after the base GotFocus handling has run.
            this.OnAfterFocus(EventArgs.Empty);
        }

        /// <summary>
        /// Called after the control gets focus.
        /// Raises the AfterFocus event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (this.afterFocus != null)
            {
                this.afterFocus(this, e);
            }
        }

        /// <summary>
        /// Raises the VisibleChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Invokes only the handlers stored in this class's visibleChanged field through the
            // new VisibleChanged event; base.OnVisibleChanged is not called from this override.
            if (this.visibleChanged != null)
            {
                this.visibleChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the Enter event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnter(EventArgs e)
        {
            // Invokes only the handlers stored in this class's enter field through the new Enter
            // event; base.OnEnter is not called from this override.
            if (this.enter != null)
            {
                this.enter(this, e);
            }
        }

        internal void ClearEventHandlers()
        {
            // Drops every handler added through the new VisibleChanged and Enter events at once;
            // the other events keep their handlers.
            this.visibleChanged = null;
            this.enter = null;
        }

        /// <summary>
        /// Occurs after the Visible property has changed.
        /// </summary>
        public new event EventHandler VisibleChanged
        {
            // Same compare-and-retry pattern, over the visibleChanged field that this class's
            // OnVisibleChanged raises.
            add
            {
                EventHandler handler = visibleChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref visibleChanged, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler handler = visibleChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref visibleChanged, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }

        /// <summary>
        /// Occurs when control gets focus
        /// </summary>
        public new event EventHandler Enter
        {
            // Same compare-and-retry pattern, over the enter field that this class's OnEnter
            // raises.
            add
            {
                EventHandler handler = enter;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref enter, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
            remove
            {
                EventHandler handler = enter;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref enter, value2, comparand);
                }
                while ((object)handler != (object)comparand);
            }
        }
        
        /// <summary>
        /// Called before the subeditor is shown.
        /// Raises the SubEditorOpening event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSubEditorOpening(SubEditorCancelEventArgs e)
        {
            if (subEditorOpening != null)
            {
                // Each handler's bool return is the cancel decision. With several handlers, the
                // multicast call yields only the last handler's return, which overwrites any
                // Cancel value set earlier.
                e.Cancel = subEditorOpening(this, e);
            }
        }
        
       
        private void SubEditor_CloseUp(object sender, EventArgs e)
        {
            // turn off the SubEditor, to let the subeditor to take this event
            this.ShowSubEditor(false);
            // Focus returns to the editor once the sub editor has closed, and Invalidate repaints
            // it with any new value.
            this.Focus();
			this.Invalidate();
        }
        private void SubEditor_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Assigning Value stores the sub editor's result and clears Modified, so Modified
                // has to be set afterwards for the Value getter to return the live Rtf. Any
                // exception from GetValue or the assignment is swallowed.
                this.Value = this.subEditor.GetValue();
                this.Modified = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called when the user makes an error such as entering incorrect data.
        /// </summary>
        /// <param name="e">The UserErrorEventhandler.</param>
        protected virtual void OnUserError(UserErrorEventArgs e)
        {
            if (this.userError != null)
            {
                this.userError(this, e);
            }
        }

        /// <summary>
        /// Treats the Return key as Ctrl+Return when the control is multiline.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (this.Multiline && (keyData == Keys.Return))
            {
                // In multiline mode a plain Return reaches the base as Ctrl+Return, so the base
                // dialog-key handling never sees a bare Return there; every other key, and Return
                // in single-line mode, passes unchanged.
                return base.ProcessDialogKey(keyData | Keys.Control);
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Called when the user Chooses Cut
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Cut_Clicked(object sender, EventArgs e)
        {
            this.Cut();
            // Marks the content as changed so the Value getter returns the current Rtf instead of
            // the originally assigned value.
            this.Modified = true;
        }

        /// <summary>
        /// Called when the user chooses to copy a selected part of the text.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Copy_Clicked(object sender, EventArgs e)
        {
            this.Copy();
        }

        /// <summary>
        /// Copies the current selection in the RichTextEditor to the clipboard.
        /// </summary>
        public void Copy()
        {
            // These methods hide the base ones rather than override them, so only calls made
            // through a RichTextEditor reference honor AllowClipboard; when it is false they do
            // nothing.
            if (allowClipboard)
                base.Copy();
        }

        /// <summary>
        /// Moves the current selection in the RichTextEditor to the clipboard.
        /// </summary>
        public void Cut()
        {
            if (allowClipboard)
                base.Cut();
        }

        /// <summary>
        /// Pastes the contents of the clipboard in the RichTextEditor.
        /// </summary>
        public void Paste()
        {
            if (allowClipboard)
                base.Paste();
        }

        /// <summary>
        /// Pastes the contents of the clipboard in the RichTextEditor.
        /// </summary>
        /// <param name="clipFormat"></param>
        public void Paste(DataFormats.Format clipFormat)
        {
            if (allowClipboard)
                base.Paste(clipFormat);
        }

        /// <summary>
        /// Called when the user Pastes.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Paste_Clicked(object sender, EventArgs e) 
        {
            // Reads the clipboard once. An empty clipboard does nothing, RTF is chosen over plain
            // text when both are present, and any other format is ignored.
            IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
            if (data==null) return;
            if (data.GetDataPresent(DataFormats.Rtf)) 
            {
                this.Paste(DataFormats.GetFormat(DataFormats.Rtf));
                this.Modified = true;
            }
            else if (data.GetDataPresent(DataFormats.Text)) 
            {
                this.Paste(DataFormats.GetFormat(DataFormats.Text));
                this.Modified = true;
            }
        }

        /// <summary>
        /// Called when the user chooses to delete a selected part of the text.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Delete_Clicked(object sender, EventArgs e)
        {
            if (SelectionLength > 0)
            {
                // When the whole text is selected, clearing Rtf empties the control; otherwise
                // only the selected RTF is replaced. With no selection nothing changes and
                // Modified keeps its value.
                if (SelectionLength == this.TextLength)
                    this.Rtf = null;
                else
                    this.SelectedRtf = null;

                this.Modified = true;
            }
        }

        /// <summary>
        /// Called when the user chooses to clear the text.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void ClearAll_Clicked(object sender, EventArgs e)
        {
            // ZoomFactor is captured before Rtf is cleared and written back afterwards, then
            // compared again after a Refresh and re-applied if it differs, so clearing the content
            // keeps the current zoom.
            float normalFactor = this.ZoomFactor;
            this.Rtf = null;

            this.ZoomFactor = normalFactor;
            this.Refresh();
            if (this.ZoomFactor != normalFactor)
                this.ZoomFactor = normalFactor;

            this.Refresh();
            this.Modified = true;
        }

        /// <summary>
        /// Called when user chooses to select all the text.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void SelectAll_Clicked(object sender, EventArgs e)
        {
            this.SelectAll();
        }
        
        /// <summary>
        /// Called when the user chooses to select color.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Color_Clicked(object sender, EventArgs e) 
        {
            // open the color Dialog, for the text
            this.subEditorKind = SubEditorKind.Color;
            // ShowSubEditor dispatches on subEditorKind, so the kind must be set before the call
            // and reset to None afterwards; later ShowSubEditor calls from focus or parent events
            // then take the assigned-SubEditor path.
            this.ShowSubEditor(true);
            this.subEditorKind = SubEditorKind.None;
        }

        /// <summary>
        /// Called when the user chooses the Font dialog.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Font_Clicked(object sender, EventArgs e) 
        {
            // open the Font Dialog for the specified Font.
            this.subEditorKind = SubEditorKind.Font;
            // Same set, call and reset sequence as Color_Clicked, selecting the font branch.
            this.ShowSubEditor(true);
            this.subEditorKind = SubEditorKind.None;
        }
        
        /// <summary>
        /// Called when the user chooses to alter the size.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Size_Clicked(object sender, EventArgs e) 
        {
            // change the font size, here the Default is 24f
            this.SetSelectionSize(24f);
            this.Modified = true;
        }

        /// <summary>
        /// Called when the ContextMenu Popup.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void ContextMenu_Popup(object sender, EventArgs e)
        {
            // disable the edit contexts here depending on the conditions
            IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();

           
            // Items 0 to 5 (Cut, Copy, Paste, Delete, Select All, Clear All) all start disabled,
            // and each is re-enabled below by its own rule.
            this.ContextMenuStrip.Items[0].Enabled = false;
            this.ContextMenuStrip.Items[1].Enabled = false;
            this.ContextMenuStrip.Items[2].Enabled = false;
            this.ContextMenuStrip.Items[3].Enabled = false;
            this.ContextMenuStrip.Items[4].Enabled = false;
            this.ContextMenuStrip.Items[5].Enabled = false;

            if (data != null)
            {
                // Paste is enabled when the clipboard holds text or RTF, the two formats
                // Paste_Clicked can use.
                if (data.GetDataPresent(DataFormats.Text) || data.GetDataPresent(DataFormats.Rtf))
                {
                    this.ContextMenuStrip.Items[2].Enabled = true;
                }
            }
            // Cut, Copy and Delete need a non-empty selection.
            if (this.SelectionLength > 0)
            {
                this.ContextMenuStrip.Items[0].Enabled = true;
                this.ContextMenuStrip.Items[1].Enabled = true;
                this.ContextMenuStrip.Items[3].Enabled = true;
            }
            // Select All is enabled only when there is text and not all of it is already selected;
            // 5 characters with 5 selected leaves it disabled.
            if (this.Text != null && this.TextLength != 0 && this.TextLength != this.SelectionLength)
            {
                this.ContextMenuStrip.Items[4].Enabled = true;
            }
            if (this.Rtf != null && this.Rtf.Length != 0)
            {
                this.ContextMenuStrip.Items[5].Enabled = true;
            }
           
            // The Style submenu checks mirror the selection font. A null SelectionFont, as
            // RichTextBox returns when a selection spans several fonts, clears all three checks.
            Font selectionFont = this.SelectionFont;
            if (selectionFont != null)
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[10]).DropDownItems[0]).Checked = selectionFont.Bold;
                
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[10]).DropDownItems[1]).Checked = selectionFont.Italic;
                
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[10]).DropDownItems[2]).Checked = selectionFont.Underline;
            }
            else
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[10]).DropDownItems[0]).Checked = false;
                
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[10]).DropDownItems[1]).Checked = false;
                
               ( (ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[10]).DropDownItems[2]).Checked = false;
               
            }

            // All three Align checks are cleared first and then only the one matching
            // SelectionAlignment is checked, so an alignment outside the switch leaves none
            // checked.
            HorizontalAlignment selectionAlignment = this.SelectionAlignment;
            ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
            
            ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
            
            ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;
           
            switch (selectionAlignment)
            {
                 case HorizontalAlignment.Left:
                
                    ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = true;
                    break;
                case HorizontalAlignment.Center:
                    
                    ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = true;
                    break;
                case HorizontalAlignment.Right:
                   
                    ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = true;
                    break;

            }
        }


        /// <summary>
        /// Called when the user chooses to make the text bold.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Bold_Clicked(object sender, EventArgs e) 
        {
            // bold the Text
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;
                // The item's current check state, set from the selection font when the menu
                // opened, decides the new style: a checked Bold turns bold off. The check is
                // flipped afterwards to match the new state.
                this.SetSelectionBold(!mi.Checked);
                Modified = true;
                mi.Checked = !mi.Checked;
            }
        }

        /// <summary>
        /// Called when the user chooses to make the text Italic.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Italic_Clicked(object sender, EventArgs e) 
        {
            // Italify the Text
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;
                // Same toggle rule as Bold_Clicked, applied to italic.
                SetSelectionItalic(!mi.Checked);
                Modified = true;
                mi.Checked = !mi.Checked;
            }
        }

        /// <summary>
        /// Called when the User chooses to underline the text.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void Underline_Clicked(object sender, EventArgs e) 
        {
            // Underline the text
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;
                // Same toggle rule as Bold_Clicked, applied to underline.
                SetSelectionUnderlined(!mi.Checked);
                Modified = true;
                mi.Checked = !mi.Checked;
            }
        }
        
        /// <summary>
        /// Called when the user chooses to align the text to the left.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void AlignLeft_Clicked(object sender, EventArgs e) 
        {
            // change the alignment to left
            if (sender is ToolStripMenuItem)
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
               
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
               
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;
                
                // Only one alignment item stays checked: all three were cleared above, and the
                // sender is checked after the alignment is applied.
                this.SelectionAlignment = HorizontalAlignment.Left;
                Modified = true;
                ((ToolStripMenuItem)sender).Checked = true;
            }
        }

        /// <summary>
        /// Called when the user chooses to align the text to the center.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void AlignCenter_Clicked(object sender, EventArgs e) 
        {
            // change the alignment to center
            if (sender is ToolStripMenuItem)
            {
               
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
                
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
                
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;
                
                // Same clear, apply and check sequence as AlignLeft_Clicked, for center alignment.
                this.SelectionAlignment = HorizontalAlignment.Center;
                Modified = true;
                ((ToolStripMenuItem)sender).Checked = true;
            }
        }

        /// <summary>
        /// Called when the user chooses to align the text to the right.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void AlignRight_Clicked(object sender, EventArgs e) 
        {
            // change the alignment to right
            if (sender is ToolStripMenuItem)
            {
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[0]).Checked = false;
               
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[1]).Checked = false;
                
                ((ToolStripMenuItem)((ToolStripMenuItem)this.ContextMenuStrip.Items[11]).DropDownItems[2]).Checked = false;

                // Same clear, apply and check sequence as AlignLeft_Clicked, for right alignment.
                this.SelectionAlignment = HorizontalAlignment.Right;
                Modified = true;
                ((ToolStripMenuItem)sender).Checked = true;
            }
        }
        
        /// <summary>
        /// Called when the user chooses to load a file.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public void LoadFile_Clicked(object sender, EventArgs e) 
        {
            // Same set, call and reset sequence as Color_Clicked, selecting the file branch.
            this.subEditorKind = SubEditorKind.File;
            this.ShowSubEditor(true);
            this.subEditorKind = SubEditorKind.None;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Clipboard is available for use.
        /// </summary>
        public virtual bool AllowClipboard
        {
            set 
            {
                // Only a real change touches the menu. The Cut, Copy and Paste items are hidden
                // rather than disabled, and nothing is changed when the menu is detached or was
                // never built.
                if (allowClipboard != value) 
                {
                    allowClipboard = value;
                    if (this.ContextMenuStrip != null) 
                    {

                        this.ContextMenuStrip.Items[0].Visible = value; // Cut
                        this.ContextMenuStrip.Items[1].Visible = value; // Copy
                        this.ContextMenuStrip.Items[2].Visible = value; // Paste
                    }
                }
            }
            get 
            {
                return allowClipboard;
            }
        }


        /// <summary>
        /// This is used to disable the context menu
        /// </summary>
        /// <param name="disable">True to disable</param>
        public void DisableContextMenu(bool disable)
        {
            if (disable)
            {
                this.ContextMenuStrip = null;
            }
            else
            {
                // Re-enabling restores the menu kept in contextMenu; for an editor built with
                // requiresUI false that field is null, so no menu appears.
                this.ContextMenuStrip = this.contextMenu;
            }
        }

        /// <summary>
        /// Raises the MouseDown event while keeping an open sub editor focused.
        /// </summary>
        /// <param name="e">The events of arguments.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // While a popup sub editor is open, its LostFocus handlers are detached for the length
            // of the base mouse handling, because clicking here takes focus from the popup and
            // those handlers could close it. Afterwards focus returns to the sub editor control
            // and the handlers are attached again.
            if (this.subEditorShowing && this.popupForm != null)
            {
                if (this.subEditor != null)
                {
                    this.subEditor.GetSubEditorControl().LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                }
                this.popupForm.LostFocus -= new EventHandler(Popup_LostFocus);
                foreach (Control child in this.popupForm.Controls)
                {
                    child.LostFocus -= new EventHandler(Popup_LostFocus);
                }
            }
            base.OnMouseDown(e);
            if (this.subEditorShowing && this.popupForm != null)
            {
                if (this.subEditor != null)
                {
                    this.subEditor.GetSubEditorControl().Focus();
                    this.subEditor.GetSubEditorControl().LostFocus += new EventHandler(SubEditorControl_LostFocus);
                }
                this.popupForm.LostFocus += new EventHandler(Popup_LostFocus);
                foreach (Control child in this.popupForm.Controls)
                {
                    child.LostFocus += new EventHandler(Popup_LostFocus);
                }
            }
        }

        internal bool IsSubEditorShowing()
        {
            return this.subEditorShowing;
        }

        /// <summary>
        /// Sets the size used to render the RichTextEditor.
        /// </summary>
        /// <param name="width">Size in pixels.</param>
        /// <param name="height">Size in pixels.</param>
        public void SetRenderDimensions(int width, int height)
        {
            // Passing -1 for both dimensions means use the current client size; any other pair,
            // including -1 paired with a real value, is taken as given.
            if (width == -1 && height == -1)
            {
                this.renderWidth = this.ClientSize.Width;
                this.renderHeight = this.ClientSize.Height;
            }
            else
            {
                this.renderWidth = width;
                this.renderHeight = height;
            }
            // Horizontal bars reduce the height and vertical bars reduce the width, for both the
            // forced and plain settings. For example, 200 by 50 with Both and a 17-pixel scroll
            // bar metric gives 183 by 33; results can reach zero or below, which BitmapPaint
            // raises to 1.
            if ((this.ScrollBars == RichTextBoxScrollBars.Horizontal) || (this.ScrollBars == RichTextBoxScrollBars.ForcedHorizontal) || (this.ScrollBars == RichTextBoxScrollBars.Both) || (this.ScrollBars == RichTextBoxScrollBars.ForcedBoth))
            {
                this.renderHeight -= SystemInformation.HorizontalScrollBarHeight;
            }
            if ((this.ScrollBars == RichTextBoxScrollBars.Vertical) || (this.ScrollBars == RichTextBoxScrollBars.ForcedVertical) || (this.ScrollBars == RichTextBoxScrollBars.Both) || (this.ScrollBars == RichTextBoxScrollBars.ForcedBoth))
            {
                this.renderWidth -= SystemInformation.VerticalScrollBarWidth;
            }
        }

        /// <summary>
        /// Sets the size used for the scaled background image
        /// </summary>
        /// <param name="width">size in pixels</param>
        /// <param name="height">size in pixels</param>
        public void SetBackgroundImageRenderDimensions(int width, int height)
        {
            this.backgroundWidth = width;
            this.backgroundHeight = height;
        }
        
        /// <summary>
        /// Creates a bitmap representation of the control.
        /// </summary>
        /// <returns>A bitmap.</returns>
        public Bitmap BitmapPaint()
        {
            // The overloads forward to the full form with these defaults: no background,
            // Rectangle.Empty meaning no clip, and zoom 1.
            return BitmapPaint(null, Rectangle.Empty, 1);
        }
        
        /// <summary>
        /// Creates a bitmap representation of the control.
        /// </summary>
        /// <param name="imgBackground">The background.</param>
        /// <returns>A bitmap.</returns>
        public Bitmap BitmapPaint(Picture imgBackground)
        {
            return BitmapPaint(imgBackground, Rectangle.Empty, 1);
        }
        
        /// <summary>
        /// Creates a bitmap representation of the control.
        /// </summary>
        /// <param name="imgBackground">The background.</param>
        /// <param name="zoomFactor">A floating point number that defines the scaling of the control.</param>
        /// <returns>A bitmap.</returns>
        public Bitmap BitmapPaint(Picture imgBackground, float zoomFactor)
        {
             return BitmapPaint(imgBackground, Rectangle.Empty, zoomFactor);
        }
        
        /// <summary>
        /// Creates a bitmap representation of the control.
        /// </summary>
        /// <param name="imgBackground">The background.</param>
        /// <param name="r">The bounds.</param>
        /// <returns>A bitmap.</returns>
        public Bitmap BitmapPaint(Picture imgBackground, Rectangle r)
        {
            return BitmapPaint(imgBackground, r, 1);
        }

        /// <summary>
        /// Creates a bitmap representation of the control.
        /// </summary>
        /// <param name="imgBackground">The background.</param>
        /// <param name="r">The bounds.</param>
        /// <param name="zoomFactor">A floating point number that defines the scaling of the control.</param>
        /// <returns>A bitmap.</returns>
        public Bitmap BitmapPaint(Picture imgBackground, Rectangle r, float zoomFactor)
        {
            // Draws at render size into a temporary bitmap, then stretches it into the returned
            // bitmap scaled by zoomFactor; the caller owns the result and must dispose it. With
            // renderWidth 100, renderHeight 20 and zoom 1.5 the source is 100 by 20 and the result
            // 150 by 30; rounding goes up, so 3 pixels at 1.25 become 4.
            int width = renderWidth; 
            Rectangle clientRect = new Rectangle(0, 0, Math.Max(1, width), Math.Max(1, renderHeight));
            Rectangle destRect = new Rectangle(0, 0, Math.Max(1, (int)Math.Ceiling(width * zoomFactor)), Math.Max(1, (int)Math.Ceiling(renderHeight * zoomFactor)));
            // A zero or negative renderWidth or renderHeight, for example after scroll bar
            // deduction in SetRenderDimensions, is raised to 1 pixel in clientRect above.
            Bitmap tempbmp = new Bitmap(clientRect.Width, clientRect.Height);
            Bitmap retValue = new Bitmap(destRect.Width, destRect.Height);
            if (tempbmp != null && retValue != null)
            {
                Graphics tempg = System.Drawing.Graphics.FromImage(tempbmp);
                Graphics retg = System.Drawing.Graphics.FromImage(retValue);
                if (tempg != null && retg != null)
                {
                    // A non-empty r clips only the drawing into the temporary bitmap, in unscaled
                    // pixels; the scaled copy below is not clipped.
                    if (r != System.Drawing.Rectangle.Empty)
                    {
                        tempg.SetClip(r);
                    }
                    // The temporary bitmap starts fully transparent, so it is filled with
                    // BackColor before Render draws on it.
                    SolidBrush sb = new SolidBrush(this.BackColor);
                    if(sb !=null){
                        tempg.FillRectangle(sb,clientRect);
                        sb.Dispose();
                    }
                    this.Render(tempg, clientRect);
                    System.Drawing.Drawing2D.GraphicsState gs = retg.Save();
                    // The whole source rectangle is stretched into destRect, with the Graphics
                    // state saved before and restored after.
                    retg.DrawImage(tempbmp, destRect, 0, 0, clientRect.Width, clientRect.Height, GraphicsUnit.Pixel);
                    retg.Restore(gs);
                }
                if (tempg != null)
                    tempg.Dispose();
                if (retg != null)
                    retg.Dispose();
            }
            // Only the temporary bitmap is disposed here; retValue goes to the caller.
            if (tempbmp != null)
                tempbmp.Dispose();
            return retValue;
        }
        
        internal Rectangle GetScaledBounds(float zoomFactor)
        {
            // Uses the same round-up and minimum-of-1 rule as BitmapPaint's destRect, so callers
            // get matching bounds; a renderWidth of 0 still yields width 1.
            int newWidth = Math.Max(1, (int)Math.Ceiling(renderWidth * zoomFactor));
            int newHeight = Math.Max(1, (int)Math.Ceiling(renderHeight * zoomFactor));
            return new Rectangle(0, 0, newWidth, newHeight);
        }
        
        internal void RenderToGraphics(Graphics g, Rectangle payload, Rectangle dstRect, float zoom, ImageAttributes imgAttr, bool IsScrolling, Bitmap bmp, bool isPrinting)
        {
            // The source rectangle is always the full render size starting at the origin; the
            // other arguments pass straight to DrawContent.
            DrawContent(g, payload, dstRect, new Rectangle(0, 0, this.renderWidth, this.renderHeight), zoom, imgAttr, IsScrolling, bmp, isPrinting);
        }
        
        /// <summary>
        /// Gets or sets the value of the SubEditor.
        /// </summary>
        public virtual object Value
        {
            get 
            {
                // Until Modified is set, the getter returns the last assigned object unchanged,
                // even if it is not a string. Afterwards it returns the live Rtf with one trailing
                // null character removed when present.
                if (this.Modified) 
                {
                    string text = this.Rtf;
                  
                    if (text.EndsWith("\0"))
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                    return text;
                }
                return this.originalValue;
            }
            set 
            {
                this.originalValue = value;
                // The original is recorded and Modified cleared before the content is loaded, so a
                // later read returns the assigned object rather than the control's Rtf.
                this.Modified = false;

               
               
                if (value != null) 
                {
                    if (value is string) 
                    {
                        // A string is tried as RTF first, and if the control rejects it the same
                        // string is loaded as plain text; non-string values are shown through
                        // ToString.
                        try
                        {
                            this.Rtf = (string)value;
                        }
                        catch (Exception)
                        {
                            this.Text = (string)value;
                        }
                    }
                    else 
                    {
                        this.Text = value.ToString();
                    }
                } 
                else 
                {
                    // Null clears the content, skipping the Rtf reset when the text is already
                    // empty.
                    if (this.Text.Length != 0)
                    {
                        this.Rtf = null;
                    }
                }
            }
        }
        
        internal void RecreateHandleInternal()
        {
            this.RecreateHandle();
        }
        
        #region Protected
        
        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows Message to process.</param>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode=true),
         SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override void WndProc(ref Message m)
        {
            // With AllowClipboard false, messages 0x300, 0x301 and 0x302 are dropped here before
            // the base control sees them.
            if (!this.allowClipboard && (m.Msg == 0x300 || m.Msg == 0x301 || m.Msg == 0x302)) 
            {
                return;
            }
            // Message 0x20a is not processed here when the control is single-line or has no scroll
            // bars. It goes to the parent's window target if there is one and is otherwise
            // discarded.
            if (m.Msg == 0x20a )
            {
                if (!Multiline || ScrollBars == RichTextBoxScrollBars.None)
                {
                    if ((this.Parent != null) && (this.Parent.WindowTarget != null))
                    {
                        this.Parent.WindowTarget.OnMessage(ref m);
                    }
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        /// <param name="e">The events of arguments.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Keys.ProcessKey, which is reported while an input method is composing, skips every
            // check below and goes straight to the base.
            if (e.KeyCode != Keys.ProcessKey)
            {
                // Delete with no modifiers on empty text is swallowed.
                if ((e.KeyCode == Keys.Delete) && (e.Modifiers == Keys.None))
                {
                    if (this.Text == null || this.Text.Length == 0)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                // With AllowClipboard false, Ctrl+C, Ctrl+Insert, Ctrl+X, Shift+Delete, Ctrl+V and
                // Shift+Insert are swallowed. Modifiers must match exactly, so Ctrl+Shift+C is not
                // caught.
                if (!this.allowClipboard)
                {
                    if ((((e.KeyCode == Keys.C) || (e.KeyCode == Keys.Insert)) && (e.Modifiers == Keys.Control)) || ((e.KeyCode == Keys.X) && (e.Modifiers == Keys.Control)) || (((e.KeyCode == Keys.Delete) && (e.Modifiers == Keys.Shift)) || ((e.KeyCode == Keys.V) && (e.Modifiers == Keys.Control))) || ((e.KeyCode == Keys.Insert) && (e.Modifiers == Keys.Shift)))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                // In right-to-left mode the horizontal keys are mirrored. Left at or past the end
                // of the text, or Up at position 0 or on the first line, is reported; so is Right
                // at position 0, or Down at the end or on the last line. The selection length is
                // not considered here.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    if ((((e.KeyCode == Keys.Left) && (this.SelectionStart >= this.Text.Length)) || ((e.KeyCode == Keys.Up) && (this.SelectionStart == 0))) || ((e.KeyCode == Keys.Up) && (this.GetLineFromCharIndex(this.SelectionStart) == 0)))
                    {
                        this.OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, ResourceHolder.Resources.GetString("EditError.InvalidMovement")));
                        e.Handled = true;
                        return;
                    }
                    else if ((((e.KeyCode == Keys.Right) && (this.SelectionStart == 0)) || ((e.KeyCode == Keys.Down) && (this.SelectionStart >= this.Text.Length))) || ((e.KeyCode == Keys.Down) && (this.GetLineFromCharIndex(this.SelectionStart) == (this.Lines.Length - 1))))
                    {
                        this.OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, ResourceHolder.Resources.GetString("EditError.InvalidMovement")));
                        e.Handled = true;
                        return;
                    }
                }
                else if ((((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Up)) && ((this.SelectionStart == 0) && (SelectionLength == 0))) || ((e.KeyCode == Keys.Up) && (this.GetLineFromCharIndex(this.SelectionStart) == 0) && (SelectionLength == 0)))
                {
                    // Left-to-right: Left or Up with the caret at 0 and no selection, or Up on the
                    // first line with no selection, is reported as an invalid movement and never
                    // reaches the base.
                    this.OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, "Movement not allowed."));
                    e.Handled = true;
                    return;
                }
                else if ((((e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Down)) && ((this.SelectedText.Length != this.Text.Length) && ((this.SelectionStart >= this.Text.Length) || ((this.SelectionStart + SelectionLength) == this.Text.Length)))) || ((e.KeyCode == Keys.Down) && (GetCurrentLineIndex() == (GetLineCount() - 1))))
                {
                    // Right or Down is reported when not all text is selected and the caret or the
                    // selection end is at the end of the text; Down on the last line is also
                    // reported. With text abc, caret 3 and no selection, Right raises UserError;
                    // with all of abc selected it does not.
                    this.OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidMovement, ResourceHolder.Resources.GetString("EditError.InvalidMovement")));
                    e.Handled = true;
                    return;
                }
            }
            // Keys that were not swallowed above reach the base handler.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the HandleDestroyed event.
        /// </summary>
        /// <param name="e">The events of arguments.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (!this.IsDisposed)
            {
                // The selection is collapsed while the handle still exists, unless the control is
                // being disposed.
                SelectionLength = 0;
            }
            base.OnHandleDestroyed(e);
        }
        
        /// <summary>
        /// Determines whether a key is an input key or a regular key.
        /// </summary>
        /// <param name="keyData">The Keys value to determine whether it is an input key.</param>
        /// <returns>True if the key is an input key; otherwise, false.</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            //If the control is not multi-line (singleline), the navigation keys are ignored, so if cell editor wants to process them,
            //return false here.
            if (((keyData == Keys.Next) || (keyData == Keys.Prior) || (keyData == Keys.Up) || (keyData == Keys.Down)) && !this.Multiline)
            {
                return false;
            }
            // Delete counts as an input key with any modifiers, since only the key code is
            // compared, so it always reaches OnKeyDown.
            if ((keyData & Keys.KeyCode) == Keys.Delete)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        internal int GetColumnOffset(int paramNum)
        {
            // EM_LINEINDEX returns the index of the first character of line paramNum, so the
            // difference is the caret's column; a caret at 13 on a line starting at 10 gives 3.
            // Reading Handle creates the handle if needed.
            return (this.SelectionStart - SendMessage(this.Handle, EM_LINEINDEX, paramNum, 0));
        }
        
        internal int GetCurrentLineIndex()
        {
            // Finds the caret line's number through the index of that line's first character.
            int index = this.GetFirstCharIndexOfCurrentLine();
            return this.GetLineFromCharIndex(index);
        }
        
        internal virtual int GetLineCount()
        {
            // Single-line controls report 1 without touching the handle.
            int retValue = 1;
            if (this.Multiline)
            {
                // Message 0xba goes through base.WndProc directly, bypassing this class's WndProc
                // override, and its result is taken as the line count.
                Message m = Message.Create(this.Handle, 0xba, IntPtr.Zero, IntPtr.Zero);
                base.WndProc(ref m);
                retValue = (int)m.Result;
            }
            return retValue;
        }

        /// <summary>
        /// Reports a user error when typed input would exceed the maximum length.
        /// </summary>
        /// <param name="m">The Windows Message to process.</param>
        /// <returns>True if the message was processed; otherwise, false.</returns>
        protected override bool ProcessKeyMessage(ref Message m)
        {
            // Only message 0x102 is inspected, and the low 16 bits of wParam are the character
            // code. An error is reported, but the message still goes on to the base afterwards.
            if (m.Msg == 0x102)
            {
                int wParam = m.WParam.ToInt32();
                int charCode = wParam & 0xFFFF;
                if (charCode == 13 && this.Multiline)
                {
                    // In multiline mode, code 13 counts as adding Environment.NewLine after
                    // replacing the selection: with MaxLength 10, 9 characters and no selection, 9
                    // + 2 - 0 = 11 exceeds 10 and UserError is raised.
                    if (this.Text.Length + Environment.NewLine.Length - SelectionLength > this.MaxLength)
                    {
                        this.OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidCharacter, this.descriptionResources.GetString("UserError.InvalidCellData")));
                    }
                }
                else if (charCode != 8 && SelectionLength == 0 && this.Text.Length == this.MaxLength)
                {
                    // Any other character except code 8, typed with no selection into text already
                    // at MaxLength, is reported. A selection means the character would replace it,
                    // so no error is raised.
                    this.OnUserError(new UserErrorEventArgs(UserErrorCode.InvalidCharacter, this.descriptionResources.GetString("UserError.InvalidCellData")));
                }
            }
            return base.ProcessKeyMessage(ref m);
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets or sets the sub editor.
        /// </summary>
        public ISubEditor SubEditor
        {
            get
            {
                return this.subEditor;
            }
            set
            {
                this.subEditor = value;
            }
        }
        /// <summary>
        /// The setter discards its value, so only ShowSubEditor's callers change the kind, through
        /// subEditorKind.
        /// </summary>
        internal SubEditorKind SubEditorType
        {
            get
            {
                return this.subEditorKind;
            }
            set
            {
            }
        }
        
        #endregion
        
        #region Methods
        
        /// <summary>
        /// Shows or hides the sub editor.
        /// </summary>
        /// <param name="bShow">Indicates whether to show the sub editor by setting  bshow true and to close the sub editor by setting bshow False.</param>
        public void ShowSubEditor(bool bShow)
        {
            // The selection is captured on entry because the Color branch reselects it before
            // applying the picked color.
            int startPos = this.SelectionStart;
            int selLength = this.SelectionLength;
            if (subEditorKind == SubEditorKind.File) 
            {
                // create a file open dialog on screen
                subEditor = new FileCellEditor();
                if (subEditor == null) return;
                Control sub = subEditor.GetSubEditorControl();
                if (sub==null) return;
                subEditorShowing=bShow;
                if (bShow) 
                {
                    FileCellEditor ctrl = (FileCellEditor)subEditor;
                    // The dialog offers .rtf files with an all-files fallback and requires the
                    // chosen path and file to exist.
                    ctrl.FileDialog.Filter="RTF files(*.rtf)|*.rtf|All files (*.*)|*.*";
                    ctrl.FileDialog.FilterIndex=0;
                    ctrl.FileDialog.Multiselect=false;
                    ctrl.FileDialog.CheckFileExists=true;
                    ctrl.FileDialog.CheckPathExists=true;
                    ctrl.FileDialog.DefaultExt="rtf";
                    DialogResult dr = ctrl.FileDialog.ShowDialog(this);
                    if (dr != DialogResult.Cancel) 
                    {
                        try 
                        {
                            // LoadFile runs only when the dialog was not cancelled; any load
                            // failure is reported as DataNotAllowed through UserError instead of
                            // propagating.
                            this.LoadFile(ctrl.FileDialog.FileName);
                            this.Modified=true;
                        }
                        catch 
                        {

                            this.OnUserError(new UserErrorEventArgs(UserErrorCode.DataNotAllowed, ResourceHolder.Resources.GetString("EditError.DataNotAllowed")));
                        }
                    }
                    // The temporary file editor is dropped after showing, which leaves no
                    // SubEditor assigned.
                    subEditor = null;
                    subEditorShowing=false;
                }
            }
            else if (subEditorKind == SubEditorKind.Color) 
            {
                // The picker starts from the selection color, falling back to ForeColor and then
                // to black.
                subEditor = new ColorCellEditor((this.SelectionColor != Color.Empty) ? this.SelectionColor : ((this.ForeColor != Color.Empty) ? this.ForeColor : Color.Black));
                if (subEditor == null) return;
                Control sub = subEditor.GetSubEditorControl();
                if (sub==null) return;
                subEditorShowing=bShow;
                if(bShow)
                {
                    ColorCellEditor ctrl= (ColorCellEditor)subEditor;
                    this.Controls.Add(ctrl.Picker);
                    // The picker is added as a child just below the editor (y equals Height), and
                    // after its drop-down the selection captured on entry is restored before the
                    // color is applied; the picker is then removed again.
                    ctrl.Picker.Location = ctrl.Location = new System.Drawing.Point(0, this.Height);
                    ctrl.Picker.ShowDropDown();
                    this.Select(startPos, selLength);
                    this.SelectionColor=ctrl.Picker.Color;
                    this.Modified=true;
                    this.Controls.Remove(ctrl.Picker);
                    subEditor = null;
                    subEditorShowing=false;
                }
            }
            else if (subEditorKind == SubEditorKind.Font) 
            {
                // The dialog starts from the current SelectionFont. A Cancel result leaves the
                // font alone, and a font the control refuses is ignored. Unlike the file and color
                // branches, subEditor is cleared here even when bShow is false.
                subEditor = new FontCellEditor(this.SelectionFont); // present font, no reset
                if (subEditor == null) return;
                Control sub = subEditor.GetSubEditorControl();
                if (sub==null) return;
                subEditorShowing=bShow;
                if (bShow) 
                {
                    FontCellEditor ctrl = (FontCellEditor)subEditor; 
                    DialogResult dr = ctrl.FontDialog.ShowDialog(this);
                    if (dr != DialogResult.Cancel) 
                    {
                        try 
                        {
                            this.SelectionFont=ctrl.FontDialog.Font;
                            this.Modified=true;
                        }
                        catch 
                        {
                        }
                    }
                }
                subEditor=null;
                subEditorShowing=false;
            }
            else if (subEditorKind == SubEditorKind.None)
            {
                // The assigned SubEditor opens only when one is present, the editor is editable
                // and enabled, and the sub editor supplies a control.
                if (subEditor == null || this.ReadOnly || !this.Enabled) return;
                Control sub = subEditor.GetSubEditorControl();
                if (sub==null) return;

                // fire the SubEditorOpening event is calling the SubEditor Open
                if (bShow && !subEditorShowing)
                {
                    SubEditorCancelEventArgs se = new SubEditorCancelEventArgs();
                    this.OnSubEditorOpening(se);
                    if (se.Cancel)
                    {
                        return;
                    }
                }
                else if (!bShow && !subEditorShowing)
                {
                    return;
                }
                // The flag changes before the show or close work, so re-entrant calls made during
                // that work see the new state.
                subEditorShowing = bShow;

                if (bShow) // to open the subEditor
                {
                    Rectangle rEditor=this.RectangleToScreen(this.ClientRectangle);
                    Rectangle rParent = this.Parent.RectangleToScreen(this.Parent.ClientRectangle);
                    // ValueChanged and CloseUp are subscribed here and unsubscribed in the close
                    // branch; an editor that also implements ISubEditorParentInfo is told which
                    // control it serves.
                    subEditor.ValueChanged += new EventHandler(this.SubEditor_ValueChanged);
                    subEditor.CloseUp += new EventHandler(this.SubEditor_CloseUp);
                    if (subEditor is ISubEditorParentInfo)
                        ((ISubEditorParentInfo)subEditor).EditorControl = this;
                    sub.Size = subEditor.GetPreferredSize();
                    // Form sub editors are placed at GetLocation's point, or just below the editor
                    // when that point is empty, and shown modally. The method returns here, so the
                    // popup setup below never applies to them.
                    if (sub is Form)
                    {
                        Point p = subEditor.GetLocation(rEditor);
                        if (p.IsEmpty)
                            ((Form)sub).SetDesktopLocation(rEditor.X, rEditor.Y + rEditor.Height);
                        else
                            ((Form)sub).SetDesktopLocation(p.X, p.Y);
                        ((Form)sub).StartPosition = FormStartPosition.Manual;
                        ((Form)sub).ShowInTaskbar = false;
                        ((Form)sub).ShowDialog(this.TopLevelControl);
                        ((Form)sub).BringToFront();
                        return;
                    }
                    else
                    {
                        // Other controls go into the popup form, then receive the current Rtf when
                        // there is text.
                        this.ShowPopup(sub);
                        if (this.Rtf != null && this.TextLength > 0)
                            this.subEditor.SetValue(this.Rtf);
                    }
                   
                }
                else // to close the subEditor
                {
                    if (subEditor != null)
                    {
                        // Closing unhooks exactly what opening hooked: the value and close-up
                        // events here and, in the popup case, the grandparent and top-level
                        // handlers that ShowPopup attached. The two lists must stay in step.
                        subEditor.ValueChanged -= new EventHandler(this.SubEditor_ValueChanged);
                        subEditor.CloseUp -= new EventHandler(this.SubEditor_CloseUp);
                        if (sub is Form)
                        {
                            ((Form)sub).Close();
                        }
                        else if (this.popupForm != null && sub.Parent is Form)
                        {
                            if (this.Parent.Parent is Form)
                            {
                                ((Form)this.Parent.Parent).Move -= new EventHandler(this.Parent_Move);
                                ((Form)this.Parent.Parent).Closing -= new CancelEventHandler(this.Parent_Closing);
                                ((Form)this.Parent.Parent).MouseDown -= new MouseEventHandler(this.Parent_MouseDown);
                            }
                            else if (this.Parent != null && this.Parent.Parent != null)
                            {
                                this.Parent.Parent.Move -= new EventHandler(this.Parent_Move);
                                this.Parent.Parent.HandleDestroyed -= new EventHandler(this.Parent_HandleDestroyed);
                                this.Parent.Parent.MouseDown -= new MouseEventHandler(this.Parent_MouseDown);
                            }
                            if (this.TopLevelControl != null)
                            {
                                this.TopLevelControl.Move -= new EventHandler(this.Parent_Move);
                                this.TopLevelControl.MouseDown -= new MouseEventHandler(this.Parent_MouseDown);
                            }
                            // The sub control is detached before the popup is closed and disposed,
                            // so disposing the form does not also dispose the sub editor's
                            // control.
                            this.popupForm.Controls.Remove(sub);
                            this.popupForm.Close();
                            this.popupForm.Dispose();
                        }

                        // SubEditorClosed is raised for both Form and popup sub editors.
                        this.OnSubEditorClosed(EventArgs.Empty);
                    }
                }
            }
        }

        private void ShowPopup(Control c)
        {
            {
                // Builds a borderless, topmost host form with no taskbar entry, the editor's font
                // and no autoscaling, so the sub control keeps its own size.
                this.popupForm = new Form();
                this.popupForm.FormBorderStyle = FormBorderStyle.None;
                this.popupForm.MaximizeBox = false;
                this.popupForm.MinimizeBox = false;
                this.popupForm.ControlBox = false;
                this.popupForm.AutoScaleMode = AutoScaleMode.None;
                this.popupForm.StartPosition = FormStartPosition.Manual;
                this.popupForm.ShowInTaskbar = false;
                this.popupForm.Font = this.Font;
               
                // Moving, closing or clicking the grandparent or the top-level control closes the
                // popup through the Parent_* handlers. When Parent.Parent is not a Form,
                // HandleDestroyed is watched instead of Closing.
                if (this.Parent.Parent is Form)
                {
                    ((Form)this.Parent.Parent).Move += new EventHandler(this.Parent_Move);
                    ((Form)this.Parent.Parent).Closing += new CancelEventHandler(this.Parent_Closing);
                    ((Form)this.Parent.Parent).MouseDown += new MouseEventHandler(this.Parent_MouseDown);
                }
                else if (this.Parent != null && this.Parent.Parent != null)
                {
                    this.Parent.Parent.Move += new EventHandler(this.Parent_Move);
                    this.Parent.Parent.HandleDestroyed += new EventHandler(this.Parent_HandleDestroyed);
                    this.Parent.Parent.MouseDown += new MouseEventHandler(this.Parent_MouseDown);
                }

                if (this.TopLevelControl != null)
                {
                    this.TopLevelControl.Move += new EventHandler(this.Parent_Move);
                    this.TopLevelControl.MouseDown += new MouseEventHandler(this.Parent_MouseDown);
                }
                // The form is first shown at a far-off desktop position and only moved to its real
                // location after it is sized one pixel larger than the control.
                this.popupForm.SetDesktopLocation(-32000, -32000);
                this.popupForm.Size = c.Size;
                this.popupForm.Controls.Add(c);
                c.Location = new Point(0, 0);
                c.Visible = true;
                this.popupForm.TopMost = true;
                this.popupForm.Show();
                
                this.popupForm.Size = new Size(c.Size.Width + 1, c.Size.Height + 1);
                // While the popup is open, the editor's selection stays visible and covers all of
                // the text.
                this.HideSelection = false;
                this.SelectAll();
                Rectangle rEditor = this.RectangleToScreen(this.ClientRectangle);
                Rectangle workingArea = Screen.GetWorkingArea(this);
                this.popupForm.Size = new Size(c.Size.Width + 1, c.Size.Height + 1);
                Point location = subEditor.GetLocation(rEditor);
                int x = 0;
                int y = 0;
                // Without a location from the sub editor, the popup goes below the editor unless
                // that would pass the working area's bottom, in which case it goes above. Example:
                // editor Y 700, height 20, control height 100, bottom 768: 700+20+100+1 = 821 >
                // 768, so y = 700-100+1 = 601, and x is one pixel left of the editor.
                if (location.IsEmpty)
                {
                    if (rEditor.Y + rEditor.Height + c.Size.Height + 1 > workingArea.Bottom)
                    {
                        if (workingArea.Bottom > (c.Size.Height + 1))
                            y = (rEditor.Y - c.Size.Height) + 1;
                        else
                            y = (rEditor.Y + rEditor.Height);
                    }
                    else
                        y = (rEditor.Y + rEditor.Height);
                    x = rEditor.X - 1;
                }
                else
                {
                    x = location.X;
                    y = location.Y;
                }
                this.popupForm.Location = new Point(x, y);

                // The filter is installed application-wide so that message 261 with wParam 9
                // closes the sub editor while the popup is open.
                messageFilter = new TabKeyFilter(this);
                Application.AddMessageFilter(messageFilter);

                this.popupForm.BringToFront();
                // Focus moves into the sub control; a loss of focus from it, from the popup form
                // or from any direct child can then close the popup.
                c.Focus();
                c.LostFocus += new EventHandler(SubEditorControl_LostFocus);
                this.popupForm.LostFocus += new EventHandler(Popup_LostFocus);
                foreach (Control child in this.popupForm.Controls)
                {
                    child.LostFocus += new EventHandler(Popup_LostFocus);
                }
            }
        }
        
        #endregion

        #region subEditor related
        private void Parent_MouseDown(object sender, MouseEventArgs e)
        {
            // The Parent_* handlers ignore events that arrive after the editor is disposed and
            // otherwise close the sub editor.
            if (!this.IsDisposed)
                this.ShowSubEditor(false);
        }

        private void Parent_Move(object sender, EventArgs e)
        {
            if (!this.IsDisposed)
                this.ShowSubEditor(false);
        }

        private void Parent_HandleDestroyed(object sender, EventArgs e)
        {
            if (!this.IsDisposed)
                this.ShowSubEditor(false);
        }

        private void Parent_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.IsDisposed)
                this.ShowSubEditor(false);
        }

        private void SubEditorControl_LostFocus(object sender, EventArgs e)
        {
            if (this.subEditor != null && this.subEditor.GetSubEditorControl() != null)
            {
                // Unhooks itself first, so it fires once per hookup (OnMouseDown and ShowPopup
                // attach it again), then closes only if focus has left both the editor and the sub
                // control.
                this.subEditor.GetSubEditorControl().LostFocus -= new EventHandler(SubEditorControl_LostFocus);
                if (!this.ContainsFocus && !(this.subEditor.GetSubEditorControl().ContainsFocus))
                {
                    this.ShowSubEditor(false);
                }
            }
        }

        private void Popup_LostFocus(object sender, EventArgs e)
        {
            // Closes only when neither the editor nor the sub control holds focus, so moving focus
            // back into the editor keeps the popup open.
            if (!this.ContainsFocus && this.subEditor != null && this.subEditor.GetSubEditorControl() != null && !(this.subEditor.GetSubEditorControl().ContainsFocus))
            {
                this.ShowSubEditor(false);
            }
        }
        #endregion

        #region event args
        /// <summary>
        /// Provides data for the SubEditorOpening event, SubEditorEventArgs.
        /// </summary>
        public class SubEditorCancelEventArgs : EventArgs
        {
            /// <summary>
            /// Defaults to false, so the sub editor opens unless a handler's return value says
            /// otherwise.
            /// </summary>
            private bool cancel = false;

            /// <summary>
            /// Gets or sets the value that determines whether or not the sub editor should open.
            /// </summary>
            /// <returns>
            /// True to cancel the action; otherwise, False.
            /// </returns>
            public bool Cancel
            {
                get
                {
                    return this.cancel;
                }
                set
                {
                    this.cancel = value;
                }
            }
        }

        /// <summary>
        /// Represents the method that will handle the SubEditorOpening event of the CellType.
        /// </summary>
        /// <param name="sender">The control that raised the event.</param>
        /// <param name="e">The events of arguments.</param>
        public delegate bool SubEditorCancelEventHandler(object sender, SubEditorCancelEventArgs e);
        #endregion

        internal class TabKeyFilter : IMessageFilter
        {
            public RichTextEditor editor;
            public TabKeyFilter(RichTextEditor editor)
            {
                this.editor = editor;
            }
            public bool PreFilterMessage(ref Message m)
            {
                // Watches for message 261 with wParam 9 and closes the editor's sub editor. It
                // always returns false, so the message is still dispatched normally.
                if (m.Msg == 261)
                {
                    int key = m.WParam.ToInt32();
                    if (key == 9)
                    {
                        this.editor.ShowSubEditor(false);
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Chooses the ShowSubEditor branch: None uses the assigned SubEditor, and File, Color and
        /// Font each build a temporary editor.
        /// </summary>
        internal enum SubEditorKind
        {
            None = 0,
            File = 1,
            Color = 2,
            Font = 3
        }
    }
}
