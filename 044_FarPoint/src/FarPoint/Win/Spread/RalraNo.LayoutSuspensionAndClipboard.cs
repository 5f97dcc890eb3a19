/*
 * Part of the spreadsheet control: it raises auto-filter and data-column events, keeps the inner
 * spread view's layout suspension in step with the base control, and routes window messages for
 * focus, IME, context menus, touch and selection. Each layout call updates spreadView first and
 * then calls the base Control version. Handle creation resumes layout and attaches the clipboard
 * listener only when a clipboard handler is subscribed. Editor controls are cached by editor type
 * in propertyBag so they can be reused. Printing runs one page per OnPrintPage call, which places
 * the header and footer rectangles, draws the page through PrintSheetPage, and uses
 * FindNextPrintSheet to walk printSheetOrder to the next sheet that has pages.
 */
using System;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Touch;
using GrapeCity.Common;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Win;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
  public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
  {
    /// <summary>
    /// Raised by RaiseAutoFilteredColumn with the sheet, the column and the filter text;
    /// subscribers are kept in autoFilteredColumnHandler.
    /// </summary>
    [FpDescription("RalraNo.AutoFilteredColumn")]
    public event AutoFilteredColumnEventHandler AutoFilteredColumn
    {
      // Lock-free add: reads the current delegate, builds the combined chain, and stores it only
      // if no other thread changed the field in the meantime; otherwise it retries with the value
      // CompareExchange returned.
      add
      {
        AutoFilteredColumnEventHandler filteredColumnEventHandler = this.autoFilteredColumnHandler;
        AutoFilteredColumnEventHandler comparand;
        do
        {
          comparand = filteredColumnEventHandler;
          filteredColumnEventHandler = Interlocked.CompareExchange<AutoFilteredColumnEventHandler>(ref this.autoFilteredColumnHandler, (AutoFilteredColumnEventHandler) Delegate.Combine((Delegate) comparand, (Delegate) value), comparand);
        }
        while (filteredColumnEventHandler != comparand);
      }
      // Same retry loop as add, but with Delegate.Remove; removing a handler that was never added
      // leaves the chain as it was.
      remove
      {
        AutoFilteredColumnEventHandler filteredColumnEventHandler = this.autoFilteredColumnHandler;
        AutoFilteredColumnEventHandler comparand;
        do
        {
          comparand = filteredColumnEventHandler;
          filteredColumnEventHandler = Interlocked.CompareExchange<AutoFilteredColumnEventHandler>(ref this.autoFilteredColumnHandler, (AutoFilteredColumnEventHandler) Delegate.Remove((Delegate) comparand, (Delegate) value), comparand);
        }
        while (filteredColumnEventHandler != comparand);
      }
    }

    /// <summary>
    /// Does nothing when no handler is attached; an override must call this base method or
    /// subscribers are not notified.
    /// </summary>
    protected virtual void OnAutoFilteredColumn(AutoFilteredColumnEventArgs e)
    {
      if (this.autoFilteredColumnHandler == null)
        return;
      this.autoFilteredColumnHandler((object) this, e);
    }

    /// <summary>
    /// Internal entry point that builds the event args and goes through the virtual
    /// OnAutoFilteredColumn, so derived classes see the event.
    /// </summary>
    internal void RaiseAutoFilteredColumn(SheetView sheetView, int column, string filterText)
    {
      AutoFilteredColumnEventArgs e = new AutoFilteredColumnEventArgs(sheetView, column, filterText);
      this.OnAutoFilteredColumn(e);
    }

    /// <summary>
    /// Uses the same lock-free accessor pattern as AutoFilteredColumn, over
    /// dataColumnConfigureHandler.
    /// </summary>
    [FpDescription("RalraNo.DataColumnConfigure")]
    public event DataColumnConfigureEventHandler DataColumnConfigure
    {
      add
      {
        DataColumnConfigureEventHandler columnConfigureEventHandler = this.dataColumnConfigureHandler;
        DataColumnConfigureEventHandler comparand;
        do
        {
          comparand = columnConfigureEventHandler;
          columnConfigureEventHandler = Interlocked.CompareExchange<DataColumnConfigureEventHandler>(ref this.dataColumnConfigureHandler, (DataColumnConfigureEventHandler) Delegate.Combine((Delegate) comparand, (Delegate) value), comparand);
        }
        while (columnConfigureEventHandler != comparand);
      }
      remove
      {
        DataColumnConfigureEventHandler columnConfigureEventHandler = this.dataColumnConfigureHandler;
        DataColumnConfigureEventHandler comparand;
        do
        {
          comparand = columnConfigureEventHandler;
          columnConfigureEventHandler = Interlocked.CompareExchange<DataColumnConfigureEventHandler>(ref this.dataColumnConfigureHandler, (DataColumnConfigureEventHandler) Delegate.Remove((Delegate) comparand, (Delegate) value), comparand);
        }
        while (columnConfigureEventHandler != comparand);
      }
    }

    protected virtual void OnDataColumnConfigure(
      DataColumnConfigureEventArgs e)
    {
      if (this.dataColumnConfigureHandler == null)
        return;
      this.dataColumnConfigureHandler((object) this, e);
    }

    /// <summary>
    /// Wraps the sheet and column in event args and dispatches through the virtual On method.
    /// </summary>
    internal void RaiseDataColumnConfigure(SheetView sheetView, int column)
    {
      DataColumnConfigureEventArgs e = new DataColumnConfigureEventArgs(sheetView, column);
      this.OnDataColumnConfigure(e);
    }

    /// <summary>
    /// Reports only the inner view's flag, which SuspendLayout sets and ResumeLayout clears through
    /// ResetLayoutSuspension; the base Control's own suspension is not consulted.
    /// </summary>
    [Browsable(false)]
    public bool IsLayoutSuspended
    {
      get
      {
        return this.spreadView.LayoutSuspended;
      }
    }

    /// <summary>
    /// Flags the inner view before suspending the base control; each call must be balanced by a
    /// ResumeLayout.
    /// </summary>
    public void SuspendLayout()
    {
      this.spreadView.LayoutSuspended = true;
      base.SuspendLayout();
    }

    /// <summary>
    /// Resets all of the inner view's layouts before the base layout pass, so the base pass runs
    /// after the inner view is reset.
    /// </summary>
    public void PerformLayout()
    {
      this.spreadView.ResetAllLayouts(false);
      base.PerformLayout();
    }

    /// <summary>
    /// Unlike the parameterless overload, this one does not reset the inner view's layouts; it only
    /// forwards to the base.
    /// </summary>
    public void PerformLayout(Control affectedControl, string affectedProperty)
    {
      base.PerformLayout(affectedControl, affectedProperty);
    }

    public void ResumeLayout()
    {
      this.ResumeLayout(true);
    }

    /// <summary>
    /// isDataBound is true only while the resume runs, and the finally block sets it back to false
    /// even if a step throws. The layout reset and the formula text box refresh are skipped when
    /// performLayout is false or while the control has touch focus.
    /// </summary>
    public void ResumeLayout(bool performLayout)
    {
      try
      {
        this.isDataBound = true;
        // Clears the inner view's suspension before any layout runs, so IsLayoutSuspended reads
        // false from here on.
        this.spreadView.ResetLayoutSuspension();
        if (performLayout && !this.hasTouchFocus)
          this.spreadView.ResetAllLayouts(false);
        base.ResumeLayout(performLayout);
        // Returns early when no formula text box refresh applies; the finally block still runs.
        if (!performLayout || this.hasTouchFocus || this.spreadView.FormulaTextBox == null)
          return;
        this.spreadView.RefreshFormulaTextBox(false);
      }
      finally
      {
        this.isDataBound = false;
      }
    }

    /// <summary>
    /// Creates the notifier at most once and only on an STA thread; if a notifier already exists or
    /// the thread is in another apartment, it returns without doing anything. Reading Handle
    /// creates the window handle if it does not exist yet.
    /// </summary>
    internal void AttachClipboardListener()
    {
      if (this.clipboardNotifier != null || Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
        return;
      this.clipboardNotifier = new ClipboardChangeNotifier();
      // The notifier is bound to this control's window before Install, and the changed event is
      // wired last.
      this.clipboardNotifier.AssignHandle(this.Handle);
      this.clipboardNotifier.Install();
      this.clipboardNotifier.ClipboardChanged += new EventHandler (this.OnClipboardStateChanged);
    }

    /// <summary>
    /// With keepIfHandled true, the listener stays while a clipboard-changed handler is still
    /// subscribed, and nothing happens when no notifier exists. Otherwise it unhooks, disposes and
    /// clears the notifier, so AttachClipboardListener can create a new one.
    /// </summary>
    internal void DetachClipboardListener(bool keepIfHandled = false)
    {
      if (keepIfHandled && this.clipboardChangedHandler != null || this.clipboardNotifier == null)
        return;
      this.clipboardNotifier.ClipboardChanged -= new EventHandler (this.OnClipboardStateChanged);
      this.clipboardNotifier.Dispose();
      this.clipboardNotifier = (ClipboardChangeNotifier) null;
    }

    /// <summary>
    /// Once the window exists, it attaches the clipboard listener only if someone has subscribed,
    /// then resumes layout with a full pass and applies the automatic IME mode.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      if (this.clipboardChangedHandler != null)
        this.AttachClipboardListener();
      this.ResumeLayout();
      this.spreadView.SetAutoImeMode();
    }

    /// <summary>
    /// Returning false keeps the base control from scaling child controls when the container
    /// scales.
    /// </summary>
    protected override bool ScaleChildren
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Lets other internal code raise LostFocus on this control.
    /// </summary>
    internal void RaiseLostFocus()
    {
      this.OnLostFocus(EventArgs.Empty);
    }

    /// <summary>
    /// Looks up the cached control by the editor's runtime type; it returns null when the cache has
    /// not been created or has no entry for that type.
    /// </summary>
    internal Control GetReusableEditor(IReuseEditorControl editor)
    {
      if (this.propertyBag == null)
        return (Control) null;
      Type type = editor.GetType();
      return this.propertyBag.Contains((object) type) ? (Control) this.propertyBag[(object) type] : (Control) null;
    }

    /// <summary>
    /// Creates the cache on first use. Hashtable.Add throws if an editor of the same type is
    /// already registered, so unregister the old one before registering again.
    /// </summary>
    internal void RegisterReusableEditor(IReuseEditorControl editor, Control control)
    {
      if (this.propertyBag == null)
        this.propertyBag = new Hashtable();
      Type type = editor.GetType();
      this.propertyBag.Add((object) type, (object) control);
    }

    /// <summary>
    /// Removes the entry for the editor's type; it has no effect when the cache or the entry is
    /// missing.
    /// </summary>
    internal void UnregisterReusableEditor(IReuseEditorControl editor)
    {
      if (this.propertyBag == null)
        return;
      Type type = editor.GetType();
      this.propertyBag.Remove((object) type);
    }

    [TypeConverter(typeof (FpImageConverter))]
    [System.ComponentModel.Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public override Image BackgroundImage
    {
      get
      {
        return base.BackgroundImage;
      }
      set
      {
        // Metafile images are converted to a bitmap before they are stored; every other image goes
        // to the base unchanged.
        Image image = value;
        if (image is Metafile)
          image = ButtonCellType.CopyMetafileToBitmap(image);
        base.BackgroundImage = image;
      }
    }

    /// <summary>
    /// IsTouchDevice is true only when the tracker reports the Touch device type.
    /// </summary>
    private void OnTouchDeviceChanged(object sender, EventArgs e)
    {
      this.IsTouchDevice = this.touchTracker.DeviceType == MessageDeviceType.Touch;
    }

    /// <summary>
    /// For message 258, when the character is not an input character for this control, input
    /// suspension on the inner view is lifted before the normal preprocessing runs.
    /// </summary>
    public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
    {
      if (msg.Msg == 258 && !this.IsInputChar((char) (int) msg.WParam))
        this.spreadView.IsInputSuspended = false;
      return base.PreProcessMessage(ref msg);
    }

    /// <summary>
    /// Each message first clears the deferred-focus flag. When there is no active sheet or its
    /// calculation is suspended, the touch processor may consume the message completely. Most
    /// switch cases fall through to base.WndProc; some return early after setting the result or
    /// reposting the message. ObjectDisposedException is swallowed, and any other exception is
    /// wrapped in one with a localized message.
    /// </summary>
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      this.isDeferredFocus = false;
      SheetView activeSheet = this.ActiveSheet;
      if ((activeSheet == null || activeSheet.IsCalculationSuspended) && this.touchProcessor != null && this.touchProcessor.PreProcessWndProc(ref m))
        return;
      try
      {
        switch (m.Msg)
        {
          case 33:
            // Records mouse activation only when the control did not already have focus.
            if (this.Focused)
              break;
            this.activatedByMouse = true;
            break;
          case 81:
            // For Japanese input while focused, it restores the saved sentence mode and writes the
            // base IME mode back unless that mode is NoControl, Inherit or Disable. The saved
            // state is cleared once the effective mode is not Disable. The automatic IME mode is
            // applied in every case.
            if (this.IsHandleCreated && this.Focused && this.imeSentenceState != default(ImeSentenceMode) && "jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
            {
              ImeMode imeModeBase = base.ImeModeBase;
              this.CurrentSentenceMode = this.imeSentenceState;
              if (imeModeBase != ImeMode.NoControl && imeModeBase != ImeMode.Inherit && imeModeBase != ImeMode.Disable)
                base.ImeModeBase = imeModeBase;
              if (this.GetEffectiveImeMode() != ImeMode.Disable)
                this.imeSentenceState = default(ImeSentenceMode);
            }
            this.spreadView.SetAutoImeMode();
            break;
          case 85:
            // Stops any selection in progress unless the control holds both focus and mouse
            // capture.
            if (this.ContainsFocus && this.Capture)
              break;
            this.GetSelectingView()?.StopAllSelecting();
            break;
          case 123:
            // While a modeless form is open, default processing runs and that form is reactivated,
            // and no menu is shown.
            if (this.spreadView.IsModelessFormShowing)
            {
              m.Result = System.IntPtr.Zero;
              this.DefWndProc(ref m);
              this.spreadView.FindModelessForm(null)?.Activate();
              return;
            }
            // Over a chart element the message is swallowed; a mouse event is forwarded only when
            // the chart is not already interacting and isRegistered is set.
            if (this.windowlessElement != null && this.IsSpreadChart(this.windowlessElement))
            {
              if (!this.IsChartInteracting(this.windowlessElement) && RalraNo.isRegistered)
                this.ForwardChartMouseEvent(this.windowlessElement, null);
              m.Result = System.IntPtr.Zero;
              return;
            }
            this.spreadView.ResetMouseState();
            // The custom menu path runs only when BeforeRightClick has subscribers or the menu is
            // a SpreadContextMenuStrip; otherwise control drops to the ContextMenu branch below.
            bool hasHandlers = this.HasBeforeRightClickHandlers();
            ContextMenuStrip menuStrip = this.ContextMenuStrip;
            if (hasHandlers || menuStrip is SpreadContextMenuStrip)
            {
              ContextMenuStrip targetMenu = menuStrip;
              Point clientLocation = this.PointToClient(Control.MousePosition);
              MouseEventArgs e = new MouseEventArgs(Control.MouseButtons, 1, clientLocation.X, clientLocation.Y, 0);
              // menuType comes from the area under the cursor; None skips the custom menu path
              // entirely.
              ContextMenuType menuType = this.spreadView.GetContextMenuType(clientLocation.X, clientLocation.Y);
              if (menuType != ContextMenuType.None)
              {
                // A SpreadContextMenuStrip can veto the click through HandleMouseDown, which ends
                // processing with a zero result.
                if (menuStrip is SpreadContextMenuStrip && !SpreadContextMenuStrip.HandleMouseDown(this, menuType, e))
                {
                  m.Result = System.IntPtr.Zero;
                  return;
                }
                if (hasHandlers)
                {
                  // Handlers may replace the menu or the menu type; a null menu or Cancel
                  // suppresses the menu.
                  BeforeRightClickEventArgs rightClickArgs = this.RaiseBeforeRightClick(this, e, menuStrip, menuType);
                  if (rightClickArgs != null)
                  {
                    targetMenu = rightClickArgs.ContextMenuStrip;
                    menuType = rightClickArgs.ContextMenuType;
                    if (targetMenu == null || rightClickArgs.Cancel)
                    {
                      m.Result = System.IntPtr.Zero;
                      return;
                    }
                  }
                }
                if (targetMenu is SpreadContextMenuStrip)
                {
                  SpreadContextMenuStrip spreadMenu = targetMenu as SpreadContextMenuStrip;
                  if (spreadMenu != null)
                  {
                    // Items are regenerated when the strip is empty or was built for another menu
                    // type, and item states are refreshed before every show.
                    if (spreadMenu.Items.Count == 0 || !spreadMenu.IsCurrentMenuType(menuType))
                      spreadMenu.GenerateMenuItems((Control) this, menuType, false);
                    spreadMenu.UpdateItemStates();
                    targetMenu = (ContextMenuStrip) spreadMenu;
                  }
                  // A generated menu with no items is not shown.
                  if (targetMenu == null || targetMenu.Items.Count == 0)
                  {
                    m.Result = System.IntPtr.Zero;
                    return;
                  }
                }
                if (targetMenu != null)
                {
                  // Shows the menu at the click point and returns without calling base.WndProc.
                  this.spreadView.ShowContextMenuAt(targetMenu, e);
                  m.Result = System.IntPtr.Zero;
                  return;
                }
              }
            }
            // Fallback ContextMenu path, taken only when isRegistered is set. The flag is cleared
            // whether or not a sheet is active, so each setting allows one show.
            if (RalraNo.isRegistered && this.ContextMenu != null)
            {
              if (this.ActiveSheet != null)
              {
                SpreadView activeView = this.ActiveView;
                // Clamps the anchor cell into the active viewport: max(viewport top, active row),
                // then min(viewport bottom, that). With top 10 and bottom 30, active row 5 gives
                // 10 and active row 40 gives 30; columns work the same way.
                int firstRow = Math.Max(activeView.GetViewportTopRow(activeView.GetActiveRowViewportIndex()), this.ActiveSheet.ActiveRowIndex);
                int row = Math.Min(activeView.GetViewportBottomRow(activeView.GetActiveRowViewportIndex()), firstRow);
                int firstColumn = Math.Max(activeView.GetViewportLeftColumn(activeView.GetActiveColumnViewportIndex()), this.ActiveSheet.ActiveColumnIndex);
                int column = Math.Min(activeView.GetViewportRightColumn(activeView.GetActiveColumnViewportIndex()), firstColumn);
                Rectangle rectangle;
                // If the cell rectangle cannot be computed, any exception falls back to the
                // rectangle of cell 0,0.
                try
                {
                  rectangle = activeView.GetCellRectangle(activeView.GetActiveRowViewportIndex(), activeView.GetActiveColumnViewportIndex(), row, column);
                }
                catch
                {
                  rectangle = activeView.GetCellRectangle(activeView.GetActiveRowViewportIndex(), activeView.GetActiveColumnViewportIndex(), 0, 0);
                }
                RalraNo.isRegistered = false;
                // The menu opens at the bottom-right corner of the anchor cell.
                this.ContextMenu.Show((Control) this, new Point(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height));
                return;
              }
              RalraNo.isRegistered = false;
              break;
            }
            break;
          case 256:
            // For key-down with WParam 229, it takes the scan code from bits 16–23 of LParam; an
            // LParam of 0x003A0001 gives 58, which is an excluded code. A cell edit is started so
            // the composition goes into the cell only when the code is not excluded, the IME is
            // not off and no edit is active.
            if ((int) m.WParam == 229 && this.IsNonEditingKey((int) m.LParam >> 16 & (int) byte.MaxValue) && spreadImeHelper.GetImeMode(this.Handle) != ImeMode.Off && !this.EditMode)
            {
              SpreadView workbook = this.spreadView.GetActiveWorkbook();
              workbook.BeginCellEdit(null, workbook.IsFormulaEditing3(), ref m, null, false, false);
              break;
            }
            break;
          case 269:
          case 270:
          case 271:
          case 646:
            // When a touch strip is present, these messages get only default processing.
            if (this.touchStrip != null)
            {
              this.DefWndProc(ref m);
              return;
            }
            Control editingControl = this.EditingControl;
            // If the editing control holds focus, the message is reposted to the deepest active
            // control under the form's active control, or to the editor itself, and is not
            // processed here.
            if (editingControl != null && editingControl.ContainsFocus)
            {
              Form form = editingControl.FindForm();
              if (form != null)
              {
                Control activeControl = form.ActiveControl;
                Control receiver = activeControl;
                if (activeControl != null && (object) receiver != (object) editingControl)
                  editingControl = this.spreadView.GetDeepestActiveControl(receiver);
              }
              SpreadView.PostMessage(editingControl.Handle, (uint) m.Msg, (int) m.WParam, (int) m.LParam);
              return;
            }
            // Otherwise message 646 marks focus as deferred; the flag was cleared at the start of
            // WndProc.
            if (m.Msg == 646)
              this.isDeferredFocus = true;
            break;
          case 282:
            // On Windows 8 or later, it reads the notification structure from LParam and registers
            // a single entry whose Block field is 1 only when the target window is this control.
            if (OsVersionChecks.IsWindows8OrLater)
            {
              NativeMethods.NativeWindowInfo notifyInfo = (NativeMethods.NativeWindowInfo) Marshal.PtrToStructure(m.LParam, typeof (NativeMethods.NativeWindowInfo));
              NativeMethods.NativeDataEntry[] configs = new NativeMethods.NativeDataEntry[1];
              configs[0] = default (NativeMethods.NativeDataEntry);
              configs[0].Id = 0U;
              configs[0].Want = 0U;
              configs[0].Block = notifyInfo.TargetWindow == this.Handle ? 1U : 0U;
              NativeMethods.RegisterClipboardFormat(this.Handle, 0U, (uint) configs.Length, configs, (uint) Marshal.SizeOf(typeof (NativeMethods.NativeDataEntry)));
            }
            break;
          case 517:
            // Message 517 always stops any selection in progress.
            this.GetSelectingView()?.StopAllSelecting();
            break;
          case 528:
            // Updates the workbook's panel state only when WParam is 513.
            if (m.WParam.ToInt32() == 513)
            {
              this.spreadView.GetActiveWorkbook().UpdatePanelState(true);
              break;
            }
            break;
          default:
            // When the tablet input panel opens and AutoScrollWhenKeyboardShowing is on, it
            // scrolls the active view to the cursor.
            if (m.Msg == TabletInputPanel.TabletInputPanelOpeningMessageId && this.AutoScrollWhenKeyboardShowing)
              this.spreadView.GetActiveWorkbook().AutoScrollToCursor();
            break;
        }
        base.WndProc(ref m);
      }
      catch (ObjectDisposedException)
      {
      }
      catch (Exception ex)
      {
        // The wrapper keeps the original exception as InnerException.
        throw new Exception(SpreadResources.Strings.GetString("RalraNo.ExceptionHandledInRalraNo.WndProc"), ex);
      }
    }

    /// <summary>
    /// Returns false for the seven listed scan codes and true for every other value; WndProc uses
    /// it to decide whether key code 229 starts a cell edit.
    /// </summary>
    private bool IsNonEditingKey(int scanCode)
    {
      switch (scanCode)
      {
        case 41:
        case 58:
        case 112:
        case 121:
        case 123:
        case 241:
        case 242:
          return false;
        default:
          return true;
      }
    }

    /// <summary>
    /// Does nothing when bypassProtection is set. When the control is visible, edit overflow is
    /// allowed, and this control is the form's active control or the active control of a form that
    /// is itself the active control, edit mode is turned on.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      if (this.bypassProtection)
        return;
      if (this.Visible && this.spreadView.EffectiveAllowEditOverflow && this.TopLevelControl != null && this.TopLevelControl is Form && (((Form) this.TopLevelControl).ActiveControl == this || ((Form) this.TopLevelControl).ActiveControl is Form && ((Form) ((Form) this.TopLevelControl).ActiveControl).ActiveControl == this))
        this.EditMode = true;
      // The IME mode is applied only when the control is visible and either ImeMode is explicit or
      // a sentence mode other than the default or Auto is set.
      if (!this.Visible || (this.ImeMode == ImeMode.Inherit || this.ImeMode == ImeMode.NoControl) && (this.defaultImeSentenceMode == default(ImeSentenceMode) || this.defaultImeSentenceMode == ImeSentenceMode.Auto))
        return;
      this.spreadView.SetAutoImeMode();
    }

    /// <summary>
    /// Only a cancelled validation affects the inner view: it is flagged as cancelled and, if edit
    /// overflow is allowed, put back into edit mode.
    /// </summary>
    protected override void OnValidating(CancelEventArgs e)
    {
      base.OnValidating(e);
      if (!e.Cancel)
        return;
      this.spreadView.IsCancelled = true;
      if (!this.spreadView.EffectiveAllowEditOverflow)
        return;
      this.spreadView.EditMode = true;
    }

    /// <summary>
    /// Lets internal code run validation through the overridable handlers.
    /// </summary>
    internal void RaiseValidating(CancelEventArgs e)
    {
      this.OnValidating(e);
    }

    internal void RaiseValidated(EventArgs e)
    {
      this.OnValidated(e);
    }

    protected override void OnClientSizeChanged(EventArgs e)
    {
      base.OnClientSizeChanged(e);
      this.GetContainerSizeHint()?.UpdateLayout(false);
    }

    public bool ShouldSerializeGroupBarText()
    {
      return this.spreadView.ShouldSerializeGroupBarText();
    }

    /// <summary>
    /// The getter reads GroupBarTextInternal, but the setter writes the public GroupBarText of the
    /// inner view.
    /// </summary>
    [Category("Appearance")]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string GroupBarText
    {
      get
      {
        return this.spreadView.GroupBarTextInternal;
      }
      set
      {
        this.spreadView.GroupBarText = value;
      }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    [FpDescription("RalraNo.AllowUndo")]
    public bool AllowUndo
    {
      get
      {
        return this.spreadView.AllowUndo;
      }
      set
      {
        this.spreadView.AllowUndo = value;
      }
    }

    /// <summary>
    /// Hidden from the designer and not serialized; the setter replaces the inner view's undo
    /// manager.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public UndoManager UndoManager
    {
      get
      {
        return this.spreadView.UndoManager;
      }
      set
      {
        this.spreadView.UndoManager = value;
      }
    }

    [Category("Behavior")]
    [FpDescription("RalraNo.AllowSheetMove")]
    public bool AllowSheetMove
    {
      get
      {
        return this.spreadView.AllowSheetMove;
      }
      set
      {
        this.spreadView.AllowSheetMove = value;
      }
    }

    /// <summary>
    /// Serializes only when the value differs from the default in effect. Under legacy
    /// PropertyDefaults the default is false, so only true is written; otherwise the default is
    /// true, so only false is written.
    /// </summary>
    private bool ShouldSerializeAllowSheetMove()
    {
      if ((this.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != LegacyBehaviors.None)
        return this.AllowSheetMove;
      return !this.AllowSheetMove;
    }

    /// <summary>
    /// Delegates to the inner view, passing the sheet, row and column indices of the variable cell
    /// and of the formula cell.
    /// </summary>
    public bool GoalSeek(int variableSheet, int variableRow, int variableColumn, int formulaSheet, int formulaRow, int formulaColumn, double desiredResult)
    {
      return this.spreadView.GoalSeek(variableSheet, variableRow, variableColumn, formulaSheet, formulaRow, formulaColumn, desiredResult);
    }

    /// <summary>
    /// Print callback, called once per page. A printSheetIndex of -1 ends the job. currentPageIndex
    /// is checked against the layout cache's PageStart and PageEnd, and a negative PageEnd means
    /// there is no upper limit.
    /// </summary>
    private void OnPrintPage(object sender, PrintPageEventArgs2 e)
    {
      if (this.printSheetIndex == -1)
      {
        e.HasMorePages = false;
      }
      else
      {
        SheetView worksheetView = this.Sheets[this.printSheetIndex];
        int pageStart = this.LayoutCache.PrintInfo.PageStart;
        int pageEnd = this.LayoutCache.PrintInfo.PageEnd;
        // An index below PageStart jumps to it: with PageStart 3 and currentPageIndex -1, the
        // index becomes 2, then 3 after the increment.
        if (this.currentPageIndex < 0 || this.currentPageIndex < pageStart)
          this.currentPageIndex = pageStart - 1;
        ++this.currentPageIndex;
        // On a sheet's first page, notes are pending only if they print at the end and
        // pageStartCache is positive.
        if (this.isNewSheetPage)
          this.hasPendingNotes = worksheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd && worksheetView.PrintInfo.pageStartCache > 0;
        // A grid page is printed while the sheet still has pages and the index is within PageEnd;
        // otherwise pending end notes are painted, and their result sets whether any notes remain.
        if (worksheetView.PrintInfo.pageNumber < worksheetView.PrintInfo.printState.PageCount && (pageEnd < 0 || this.currentPageIndex <= pageEnd))
        {
          // The page measure at pageNumber gives the vertical offset used to place the header
          // rectangle, and the footer Y is set equal to it. PDF export always uses the standard
          // rectangles; otherwise first-page or even-page rectangles are chosen when the page
          // setup asks for them. pageNumber is zero-based, so index 1 is the second, even page.
          List<float> floatList = this.GetPageMeasures(worksheetView, false, false);
          if (floatList != null)
          {
            bool flag = this.IsPdfExport;
            Worksheet worksheet = worksheetView.Worksheet;
            if (flag)
            {
              worksheetView.PrintInfo.headerRect.Y = worksheetView.PrintInfo.titleRect.Y + worksheetView.PrintInfo.titleRect.Height + floatList[worksheetView.PrintInfo.pageNumber] - worksheetView.PrintInfo.headerRect.Height + worksheetView.PrintInfo.printOffsetRow2;
              worksheetView.PrintInfo.footerRect.Y = worksheetView.PrintInfo.headerRect.Y;
            }
            else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && worksheetView.PrintInfo.pageNumber == 0)
            {
              worksheetView.PrintInfo.firstPageHeaderRect.Y = worksheetView.PrintInfo.firstPageTitleRect.Y + worksheetView.PrintInfo.firstPageTitleRect.Height + floatList[worksheetView.PrintInfo.pageNumber] - worksheetView.PrintInfo.firstPageHeaderRect.Height + worksheetView.PrintInfo.printOffsetRow2;
              worksheetView.PrintInfo.firstPageFooterRect.Y = worksheetView.PrintInfo.firstPageHeaderRect.Y;
            }
            else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && worksheetView.PrintInfo.pageNumber % 2 == 1)
            {
              worksheetView.PrintInfo.evenPageHeaderRect.Y = worksheetView.PrintInfo.evenPageTitleRect.Y + worksheetView.PrintInfo.evenPageTitleRect.Height + floatList[worksheetView.PrintInfo.pageNumber] - worksheetView.PrintInfo.evenPageHeaderRect.Height + worksheetView.PrintInfo.printOffsetRow2;
              worksheetView.PrintInfo.evenPageFooterRect.Y = worksheetView.PrintInfo.evenPageHeaderRect.Y;
            }
            else
            {
              worksheetView.PrintInfo.headerRect.Y = worksheetView.PrintInfo.titleRect.Y + worksheetView.PrintInfo.titleRect.Height + floatList[worksheetView.PrintInfo.pageNumber] - worksheetView.PrintInfo.headerRect.Height + worksheetView.PrintInfo.printOffsetRow2;
              worksheetView.PrintInfo.footerRect.Y = worksheetView.PrintInfo.headerRect.Y;
            }
          }
          this.PrintSheetPage(e.Graphics, worksheetView, e.PageSettings.Landscape);
        }
        else if (worksheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd && this.hasPendingNotes)
          this.hasPendingNotes = this.PaintSheetPage(DrawingHelper.MeasureGraphics, worksheetView, false, e.Graphics);
        // After each page, handlers can cancel the job through cancelPrint.
        this.RaisePrintAbort(this.ActiveView, ref this.cancelPrint);
        this.isNewSheetPage = false;
        // Cancelling or reaching PageEnd ends the job and clears any pending abort request.
        if (this.cancelPrint || pageEnd >= 0 && this.currentPageIndex >= pageEnd)
        {
          e.HasMorePages = false;
          if (!this.IsAbortRequested)
            return;
          this.IsAbortRequested = false;
        }
        else
        {
          // More pages follow on the same sheet unless only the current page is printed; pending
          // end notes also keep the job going.
          if (worksheetView.PrintInfo.pageNumber < worksheetView.PrintInfo.printState.PageCount && worksheetView.PrintInfo.PrintType != PrintType.CurrentPage)
          {
            e.HasMorePages = true;
            return;
          }
          if (worksheetView.PrintInfo.PrintNotes == PrintNotes.AtEnd && this.hasPendingNotes && !this.cancelPrint)
          {
            e.HasMorePages = true;
            return;
          }
          int nextSheetIndex;
          // Moving to the next sheet resets its print caches and page number. It also copies its
          // landscape flag from the layout cache, its margins, and its paper size when
          // Features.ExcelCompatiblePrinting is on, into the job's default page settings for the
          // next page.
          if (!this.FindNextPrintSheet(this.currentPrintSheet, ref this.PrintSheetIndex, out nextSheetIndex))
          {
            e.HasMorePages = false;
            if (!this.IsAbortRequested)
              return;
            this.IsAbortRequested = false;
          }
          else
          {
            this.isNewSheetPage = true;
            this.printSheetIndex = nextSheetIndex;
            e.HasMorePages = true;
            worksheetView = this.Sheets[this.printSheetIndex];
            worksheetView.ClearPrintCaches();
            worksheetView.PrintInfo.pageNumber = 0;
            PdfPrintJob printJob = (PdfPrintJob) sender;
            EditCommitAction pageSettings = printJob.DefaultPageSettings;
            pageSettings.Landscape = this.LayoutCache.GetSheetVisible(this.PrintSheetIndex);
            PrintInfo printInfo = worksheetView.PrintInfo;
            PrintMargin margin = printInfo.Margin;
            pageSettings.Margins.Top = margin.Top;
            pageSettings.Margins.Left = margin.Left;
            pageSettings.Margins.Bottom = margin.Bottom;
            pageSettings.Margins.Right = margin.Right;
            if (this.Features.ExcelCompatiblePrinting)
              pageSettings.PaperSize = printInfo.PaperSize;
          }
        }
      }
    }

    /// <summary>
    /// Advances orderIndex through printSheetOrder, skipping sheets with no pages. The ref keeps
    /// the new position even on a false return, which comes with -1 once orderIndex reaches
    /// sheetCount - 1. For example, with order [2,0,1], orderIndex 0 and sheetCount 3, it checks
    /// sheet 0 and then sheet 1.
    /// </summary>
    private bool FindNextPrintSheet(int sheetCount, ref int orderIndex, out int sheetIndex)
    {
      while (orderIndex < sheetCount - 1)
      {
        ++orderIndex;
        sheetIndex = this.printSheetOrder[orderIndex];
        SheetView sheet = this.Sheets[sheetIndex];
        if (sheet.PrintInfo.printState.PageCount > 0)
          return true;
      }
      sheetIndex = -1;
      return false;
    }

    /// <summary>
    /// Prints one grid page of the sheet onto the PDF graphics and then increments pageNumber, so
    /// each call uses up one entry of printState.
    /// </summary>
    private void PrintSheetPage(FarPoint.PDF.PdfGraphics graphics, SheetView sheet, bool landscape)
    {
      bool scaleHeaderFooter = this.Features.ExcelCompatiblePrinting && sheet.PrintInfo.ScaleWithDocHeaderFooter;
      graphics._b = sheet.PrintInfo.PdfQualityMode == System.Drawing.Drawing2D.QualityMode.High;
      // The range starts at the page's model start row and column; its row and column counts are
      // differences of view indices plus one, so hidden rows and columns between them are not
      // counted.
      CellRange pageRange = new CellRange(sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].StartRow, sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].StartColumn, sheet.GetViewRowFromModelRow(sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].EndRow) - sheet.GetViewRowFromModelRow(sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].StartRow) + 1, sheet.GetViewColumnFromModelColumn(sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].EndColumn) - sheet.GetViewColumnFromModelColumn(sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].StartColumn) + 1);
      bool isPdfExport = this.IsPdfExport;
      Worksheet worksheet = sheet.Worksheet;
      int skipWorksheetCount = this.CountPrintPages(null);
      GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup = this.GetPageSetup(sheet.Worksheet, sheet.PrintInfo.printCountCache + sheet.PrintInfo.pageNumber);
      // The header is drawn here only when the PrintHeaderFooterArea handlers did not report
      // handling it. Its scale is 1 unless scaling with the document is enabled under compatible
      // printing; in that case it is the print scale when non-zero, otherwise the effective zoom.
      if (!this.RaisePrintHeaderFooterArea(this.ActiveView, DrawingHelper.MeasureGraphics, true, new System.Drawing.Rectangle(SpreadView.ToPixels(sheet.PrintInfo.rowHeaderRect.X), SpreadView.ToPixels(sheet.PrintInfo.rowHeaderRect.Y), SpreadView.ToPixels(sheet.PrintInfo.rowHeaderRect.Width), sheet.PrintInfo.headerHeight), sheet.PrintInfo.pageNumber + 1, pageRange))
      {
        string str = sheet.PrintInfo.GetHeaderFooterText(pageSetup, true);
        RectangleF bounds = this.GetFooterBounds(sheet, sheet.PrintInfo.printCountCache + sheet.PrintInfo.pageNumber);
        if (isPdfExport)
        {
          this.DrawHeaderFooterToPdf(graphics, (GrapeCity.Spreadsheet.Printing.PageSetup) pageSetup, bounds, this.Font, sheet.PrintInfo.printCountCache + sheet.PrintInfo.pageNumber + sheet.PrintInfo.FirstPageNumber, skipWorksheetCount, scaleHeaderFooter ? (this.printScale != 0.0f ? this.printScale : sheet.PrintInfo.EffectiveZoomFactor) : 1f, sheet.Worksheet, true);
        }
        else
        {
          float scale = scaleHeaderFooter ? (this.printScale != 0.0f ? this.printScale : sheet.PrintInfo.EffectiveZoomFactor) : 1f;
          this.PrintHeaderFooterPage(DrawingHelper.MeasureGraphics, sheet, str, bounds, scale, false, graphics, skipWorksheetCount);
        }
      }
      // Same steps for the footer area, with false passed as the header flag.
      if (!this.RaisePrintHeaderFooterArea(this.ActiveView, DrawingHelper.MeasureGraphics, false, new System.Drawing.Rectangle(SpreadView.ToPixels(sheet.PrintInfo.colFooterRect.X), SpreadView.ToPixels(sheet.PrintInfo.colFooterRect.Y), SpreadView.ToPixels(sheet.PrintInfo.colFooterRect.Width), sheet.PrintInfo.footerHeight), sheet.PrintInfo.pageNumber + 1, pageRange))
      {
        string str = sheet.PrintInfo.GetHeaderFooterText(pageSetup, false);
        RectangleF bounds = this.GetHeaderBounds(sheet, sheet.PrintInfo.printCountCache + sheet.PrintInfo.pageNumber);
        if (isPdfExport)
        {
          this.DrawHeaderFooterToPdf(graphics, (GrapeCity.Spreadsheet.Printing.PageSetup) pageSetup, bounds, this.Font, sheet.PrintInfo.printCountCache + sheet.PrintInfo.pageNumber + sheet.PrintInfo.FirstPageNumber, skipWorksheetCount, scaleHeaderFooter ? (this.printScale != 0.0f ? this.printScale : sheet.PrintInfo.EffectiveZoomFactor) : 1f, sheet.Worksheet, false);
        }
        else
        {
          float scale = scaleHeaderFooter ? (this.printScale != 0.0f ? this.printScale : sheet.PrintInfo.EffectiveZoomFactor) : 1f;
          this.PrintHeaderFooterPage(DrawingHelper.MeasureGraphics, sheet, str, bounds, scale, false, graphics, skipWorksheetCount);
        }
      }
      // Centering offsets are half of the free space, converted to pixels. For example, a column
      // header rectangle 600 wide and a page 500 wide give 50 before conversion. The vertical
      // offset uses the same title-rectangle variant that OnPrintPage uses to place the header.
      int offsetX = 0;
      int offsetY = 0;
      if (sheet.PrintInfo.Centering == Centering.Both || sheet.PrintInfo.Centering == Centering.Horizontal)
        offsetX = SpreadView.ToPixels((sheet.PrintInfo.subtitleRect.Width + sheet.PrintInfo.columnHeaderRect.Width + sheet.PrintInfo.printOffsetCol2 - (sheet.PrintInfo.subtitleRect.Width + sheet.PrintInfo.printOffsetCol2 + sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Width)) / 2f);
      if (sheet.PrintInfo.Centering == Centering.Both || sheet.PrintInfo.Centering == Centering.Vertical)
      {
        if (isPdfExport)
          offsetY = SpreadView.ToPixels((sheet.PrintInfo.titleRect.Height + sheet.PrintInfo.columnHeaderRect.Height + sheet.PrintInfo.printOffsetRow2 - (sheet.PrintInfo.titleRect.Height + sheet.PrintInfo.printOffsetRow2 + sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Height)) / 2f);
        else if (worksheet.PageSetup.DifferentFirstPageHeaderFooter && sheet.PrintInfo.pageNumber == 0)
          offsetY = SpreadView.ToPixels((sheet.PrintInfo.firstPageTitleRect.Height + sheet.PrintInfo.firstPageColumnHeaderRect.Height + sheet.PrintInfo.printOffsetRow2 - (sheet.PrintInfo.firstPageTitleRect.Height + sheet.PrintInfo.printOffsetRow2 + sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Height)) / 2f);
        else if (worksheet.PageSetup.OddAndEvenPagesHeaderFooter && sheet.PrintInfo.pageNumber % 2 == 1)
          offsetY = SpreadView.ToPixels((sheet.PrintInfo.evenPageTitleRect.Height + sheet.PrintInfo.evenPageColumnHeaderRect.Height + sheet.PrintInfo.printOffsetRow2 - (sheet.PrintInfo.evenPageTitleRect.Height + sheet.PrintInfo.printOffsetRow2 + sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Height)) / 2f);
        else
          offsetY = SpreadView.ToPixels((sheet.PrintInfo.titleRect.Height + sheet.PrintInfo.columnHeaderRect.Height + sheet.PrintInfo.printOffsetRow2 - (sheet.PrintInfo.titleRect.Height + sheet.PrintInfo.printOffsetRow2 + sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Height)) / 2f);
      }
      // The grid rectangle starts at the column header's X and the Y from GetFooterRectangle for
      // this page, both shifted by the centering offsets, and has the page's width and height.
      int top = (int) this.GetFooterRectangle(sheet, sheet.PrintInfo.pageNumber, false).Y + offsetY;
      System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle((int) sheet.PrintInfo.columnHeaderRect.X + offsetX, top, (int) sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Width, (int) sheet.PrintInfo.printState[sheet.PrintInfo.pageNumber].Height);
      this.PrintSheetToPdf(sheet, graphics, rectangle);
      // After the sheet content, the inner view paints its own part of the page on the same
      // graphics.
      this.spreadView.PaintPrintPage(DrawingHelper.MeasureGraphics, sheet, null, graphics);
      // OnPrintPage relies on this increment to tell when the sheet's last page has been printed.
      ++sheet.PrintInfo.pageNumber;
    }
  }
}
