/*
 * Binds the spreadsheet control to its RalraNoWorkbook and to the SpreadView held in spreadView.
 * SetWorkbook moves the control's custom function resolver from the old formula engine to the new
 * one and copies legacy flags into the workbook's compatibility settings. AttachWorkbook and the
 * sheet factory methods build SheetView objects over worksheets, with protection defaults taken
 * from LegacyBehaviors bits. Most view-level properties read spreadView without a null check, so
 * they need a view in place. Chart helpers handle activation, keys, mouse state and clipboard
 * removal for windowless chart elements, and clipboard notifications go both to ClipboardChanged
 * handlers and to the workbook set's UI manager.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

#nullable disable
namespace FarPoint.Win.Spread
{
  public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, Spread.DrawingSpace.IHostChildControls, Touch.IManipulationEvents, Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
  {
    /// <summary>
    /// Passing the workbook that is already attached does nothing. The old workbook's formula
    /// engine loses this control's resolver, and the name box stops listening to shape changes,
    /// before the new workbook is hooked up.
    /// </summary>
    internal void SetWorkbook(RalraNoWorkbook newWorkbook, bool synchronize = true)
    {
      if (this.workbook != newWorkbook)
      {
        if (this.workbook != null)
        {
          this.workbook.FormulaEngine.RemoveResolver((IFunctionResolver) this.CustomFunctionResolver);
          if (this.FormulaNameBox != null)
            this.FormulaNameBox.UnhookShapeChanged();
        }
        if (newWorkbook != null)
        {
          this.workbook = newWorkbook;
          // A workbook that arrives with its own resolver has that resolver removed from its
          // engine. If that resolver is not this control's, AttachSpread binds the workbook to
          // this control and its current view.
          if (newWorkbook.FunctionResolver != null)
          {
            newWorkbook.FormulaEngine.RemoveResolver((IFunctionResolver) newWorkbook.FunctionResolver);
            if (newWorkbook.FunctionResolver != this.CustomFunctionResolver)
              newWorkbook.AttachSpread(this, this.spreadView);
          }
          // The workbook's own resolver slot is cleared and the control's resolver is added, so
          // function lookups in this engine go through CustomFunctionResolver.
          newWorkbook.FunctionResolver = null;
          newWorkbook.FormulaEngine.AddResolver((IFunctionResolver) this.CustomFunctionResolver);
          // Each compatibility flag is true only when its bit is set in LegacyBehaviors.
          this.workbook.CompatibleFeatures.LegacyProtect = (this.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
          this.workbook.CompatibleFeatures.AutoRowHeight = (this.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) != 0;
        }
        else
        {
          // Passing null clears the sheets before the reference is dropped, and the method then
          // returns at the null check, so no feature sync or name box hook happens.
          this.Sheets.ClearSheets(false);
          this.workbook = newWorkbook;
        }
        if (this.workbook == null)
          return;
        // The synchronize argument is passed through unchanged; the Workbook property setter
        // always passes true.
        this.FeatureSet.Synchronize(synchronize);
        if (this.FormulaNameBox == null)
          return;
        this.FormulaNameBox.HookShapeChanged();
      }
    }

    internal RalraNoWorkbook Workbook
    {
      get => this.workbook;
      set => this.SetWorkbook(value);
    }

    /// <summary>
    /// Copies the Features settings into the workbook's compatibility block. Most flags are
    /// inverted: enabling RichClipboard sets Clipboard to false, and enabling EnhancedShapeEngine
    /// sets ShapeEngine to false. RichTextEdit maps the other way, to true for any mode other than
    /// None.
    /// </summary>
    internal void SyncCompatibleFeatures()
    {
      CompatibleFeatures compatibleFeatures = ((Workbook) this.Workbook).CompatibleFeatures;
      Features features = this.FeatureSet;
      compatibleFeatures.Clipboard = !features.RichClipboard;
      compatibleFeatures.RichText = !features.RichText;
      compatibleFeatures.RichTextEdit = features.RichTextEdit != RichTextEditing.None;
      compatibleFeatures.ShapeEngine = !features.EnhancedShapeEngine;
      compatibleFeatures.ChartEngine = !features.EnhancedChartEngine;
      compatibleFeatures.AutoCreateHyperlink = !features.AutoCreateHyperlink;
      compatibleFeatures.AutoRowHeight = (this.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) != 0;
      compatibleFeatures.LegacyProtect = (this.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
      // Without a view, CellOverflow keeps whatever value it already had.
      if (this.spreadView == null)
        return;
      compatibleFeatures.CellOverflow = !this.spreadView.AllowCellOverflow;
    }

    [Category("Behavior")]
    [FpDescription("RalraNo.DocumentProperties")]
    [Browsable(false)]
    public DocumentProperties DocumentProperties
    {
      // Reads through the base Workbook type, so a workbook must be attached or the member access
      // throws.
      get => ((Workbook) this.Workbook).BuiltinDocumentProperties;
      set => ((Workbook) this.Workbook).BuiltinDocumentProperties = value;
    }

    [Category("Behavior")]
    [DefaultValue(CellSpanSelectionPolicy.Default)]
    [FpDescription("RalraNo.CellSpanSelectionPolicy")]
    public CellSpanSelectionPolicy CellSpanSelectionPolicy
    {
      get => this.spreadView.CellSpanSelectionPolicy;
      set
      {
        // An unchanged value skips the repaint; any change invalidates the whole control.
        if (this.spreadView.CellSpanSelectionPolicy == value)
          return;
        this.spreadView.CellSpanSelectionPolicy = value;
        this.Invalidate();
      }
    }

    internal bool IsInitialized2 => this.isLoading;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(false)]
    internal SpreadView ActiveView
    {
      get => this.spreadView;
      // A null view is ignored. A new view first empties the Controls collection, then is sized to
      // the full client rectangle and given this control as owner.
      set
      {
        if (value == null)
          return;
        this.Controls.Clear();
        this.spreadView = value;
        this.spreadView.SetViewBounds(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
        this.spreadView.SetOwner(this);
      }
    }

    [FpDescription("RalraNo.DragFillDataOnly")]
    [Category("Behavior")]
    [DefaultValue(false)]
    public bool DragFillDataOnly
    {
      get => this.spreadView.DragFillDataOnly;
      set => this.spreadView.DragFillDataOnly = value;
    }

    [FpDescription("RalraNo.DragFillEnhanced")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool EnableDragFillMenu
    {
      get => this.spreadView.EnableDragFillMenu;
      set => this.spreadView.EnableDragFillMenu = value;
    }

    /// <summary>
    /// Delegates to the view's BeginDragFill with fixed arguments.
    /// </summary>
    public void HideDragFillPopup() => this.spreadView.BeginDragFill(false, true);

    /// <summary>
    /// The ExcelSheetContext is created lazily on first read and kept in OptionsCache. Setting null
    /// makes the next read create a fresh one.
    /// </summary>
    internal ExcelSheetContext Core
    {
      get
      {
        if (this.OptionsCache == null)
          this.OptionsCache = new ExcelSheetContext();
        return this.OptionsCache;
      }
      set => this.OptionsCache = value;
    }

    internal bool HasActiveWorkbook => this.isInitialized;

    /// <summary>
    /// True while the activeSheetIndex counter is above zero. The setter adjusts the counter only
    /// when the value changes. Setting true twice from 0 leaves the counter at 1, and one false
    /// brings it back to 0. If the counter is already 3, setting true changes nothing.
    /// </summary>
    private bool IsAbortRequested
    {
      get => this.activeSheetIndex != 0;
      set
      {
        if (this.IsAbortRequested == value)
          return;
        this.AdjustSuspendCount(value);
      }
    }

    /// <summary>
    /// Decrements are clamped, so a counter at 0 stays at 0 instead of going negative.
    /// </summary>
    private void AdjustSuspendCount(bool increment)
    {
      if (increment)
        ++this.activeSheetIndex;
      else
        this.activeSheetIndex = Math.Max(0, this.activeSheetIndex - 1);
    }

    internal bool IsDesignLoaded => this.isClipboardEnabled;

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual SheetView CreateSheetView() => this.NewSheetView();

    /// <summary>
    /// Runs on the control's thread through Invoke. It builds the chart with the true constructor
    /// argument and returns it in args.Result.
    /// </summary>
    private void CreateChartResult(QueryValueEventArgs args)
    {
      args.Result = (object) new Spread.Chart.SpreadChart(true);
    }

    /// <summary>
    /// Off the UI thread, construction is marshalled with Invoke and the chart is read back from
    /// the args object. On the UI thread the parameterless constructor is used, so the two paths
    /// call different constructors.
    /// </summary>
    internal Spread.Chart.SpreadChart CreateChart()
    {
      if (this.InvokeRequired)
      {
        QueryValueEventArgs args = new QueryValueEventArgs((object) null);
        this.Invoke((Delegate) new Action<QueryValueEventArgs>(this.CreateChartResult), (object) args);
        return (Spread.Chart.SpreadChart) args.Result;
      }
      return new Spread.Chart.SpreadChart();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected internal virtual SheetView CreateSheetView(Worksheet worksheet)
    {
      // The as-cast passes null to SheetView when the worksheet is not a SpreadWorksheetAdapter.
      SheetView sheetView = new SheetView((Worksheet) (worksheet as SpreadWorksheetAdapter));
      // Only plain sheets get protection state and auto row height; other worksheet types are
      // returned as built.
      if (worksheet.Type == WorksheetType.Sheet)
      {
        LegacyBehaviors legacyBehaviors = this.LegacyBehaviors;
        // The arguments are: PropertyDefaults set, Style bit clear (note the inversion), Protect
        // set, and 0.
        sheetView.ApplyProtectionState((legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, (legacyBehaviors & LegacyBehaviors.Style) == 0, (legacyBehaviors & LegacyBehaviors.Protect) != 0, 0);
        // Auto row heights are computed only when the AutoRowHeight legacy bit is clear.
        if ((this.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
          sheetView.UpdateAutoRowHeight();
      }
      return sheetView;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected internal virtual SheetView CreateSheetView(NamedStyleCollection nameStyles) => this.NewSheetView();

    /// <summary>
    /// Switches to the new workbook and rebinds every existing SheetView to the worksheet of the
    /// same name in that workbook. Each current sheet name needs a matching sheet in the new book.
    /// Default row filters have their cache reset after the swap.
    /// </summary>
    internal void AttachWorkbook(RalraNoWorkbook newWorkbook)
    {
      this.Workbook = newWorkbook;
      this.Workbook.AttachSpread(this, this.spreadView);
      int count = this.Sheets.Count;
      for (int index = 0; index < count; ++index)
      {
        SheetView sheetView = this.Sheets[index];
        // The lookup is by SheetName, and the cast expects the new book's sheets to be
        // SpreadWorksheetAdapter instances.
        SpreadWorksheetAdapter worksheet = (SpreadWorksheetAdapter) ((Workbook) newWorkbook).Sheets[sheetView.SheetName];
        sheetView.ReplaceWorksheet(worksheet, null, true);
        if (sheetView.RowFilter is DefaultRowFilter rowFilter)
          rowFilter.ResetFilterCache();
      }
      // The control's shared named styles are moved to the new workbook as well.
      this.namedStyles.SetWorkbook(newWorkbook);
    }

    /// <summary>
    /// If either count is -1, the worksheet factory creates a default-sized sheet. AddWorksheet
    /// uses the counts only when both are given, so (100, -1) still gives the default size.
    /// </summary>
    internal SheetView NewSheetView(string sheetName = null, int rowCount = -1, int columnCount = -1, bool shareNamedStyle = true)
    {
      SheetView sheetView = rowCount == -1 || columnCount == -1 ? new SheetView((Worksheet) WorksheetFactory.CreateWorksheetInBook(this.Workbook, sheetName)) : new SheetView((Worksheet) this.Workbook.AddWorksheet(rowCount, columnCount, sheetName));
      LegacyBehaviors legacyBehaviors = this.LegacyBehaviors;
      sheetView.ApplyProtectionState((legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, (legacyBehaviors & LegacyBehaviors.Style) == 0, (legacyBehaviors & LegacyBehaviors.Protect) != 0, 0);
      // With shareNamedStyle, the sheet uses the control's own named style collection instead of a
      // separate one.
      if (shareNamedStyle)
        sheetView.NamedStyles = this.namedStyles;
      return sheetView;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SetDefaultProperty(SheetView sheetView)
    {
      LegacyBehaviors legacyBehaviors = this.LegacyBehaviors;
      sheetView.ApplyProtectionState((legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, (legacyBehaviors & LegacyBehaviors.Style) == 0, (legacyBehaviors & LegacyBehaviors.Protect) != 0, 0);
    }

    public SheetView AddNewSheetView(
      int sheetIndex = -1,
      string sheetName = null,
      int rowCount = -1,
      int columnCount = -1,
      bool shareNamedStyle = true,
      bool replace = false)
    {
      // Valid indexes run from -1 to SheetCount, and -1 means append. With 3 sheets, -1 or 3 adds
      // a fourth sheet at index 3, while 4 or -2 throws.
      if (sheetIndex > this.SheetCount || sheetIndex < -1)
        throw new ArgumentOutOfRangeException(nameof (sheetIndex));
      if (sheetIndex == -1)
        sheetIndex = this.SheetCount;
      // Replacing removes the sheet at that index first. When the index equals SheetCount there is
      // nothing to replace, so the new sheet is simply appended.
      if (replace && sheetIndex < this.SheetCount)
        this.Sheets.RemoveSheetAtInternal(sheetIndex);
      SheetView sheetView = this.NewSheetView(sheetName, rowCount, columnCount, shareNamedStyle);
      // A sheet created without a name has its isPrinting field set before insertion.
      if (sheetName == null)
        sheetView.isPrinting = true;
      this.Sheets.InsertSheet(sheetIndex, sheetView, true);
      // Legacy behaviors are applied after insertion, and the sheet is read back from the
      // collection at that index.
      this.Sheets[sheetIndex].ApplyLegacyBehaviors(this.LegacyBehaviors, true);
      return this.Sheets[sheetIndex];
    }

    private void OnRangeEditing(RalraNo spread, int row, int column)
    {
    }

    private void OnRangeEdited(RalraNo spread, int row, int column)
    {
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [NotifyParentProperty(true)]
    [FpDescription("RalraNo.TitleInfo")]
    [Category("Appearance")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public TitleInfo TitleInfo
    {
      get => this.spreadView.TitleInfo;
      set => this.spreadView.TitleInfo = value;
    }

    [Category("Behavior")]
    [DefaultValue(false)]
    [FpDescription("RalraNo.AllowCellContentFloat")]
    public bool AllowCellContentFloat
    {
      get => this.spreadView.AllowCellContentFloat;
      set => this.spreadView.AllowCellContentFloat = value;
    }

    /// <summary>
    /// Exposes the base DesignMode to internal callers of this control.
    /// </summary>
    protected internal bool DesignMode => base.DesignMode;

    /// <summary>
    /// Lock-free handler list. The current delegate is read and combined with the new one, and
    /// CompareExchange stores the result only if no other thread changed the field in between.
    /// Otherwise the loop retries with the newer value.
    /// </summary>
    private event EventHandler clipboardHandlers
    {
      add
      {
        EventHandler eventHandler1 = this.clipboardChangedHandler;
        EventHandler eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler eventHandler3 = (EventHandler) Delegate.Combine((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.clipboardChangedHandler, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
      // Same compare-and-swap loop as add, using Delegate.Remove.
      remove
      {
        EventHandler eventHandler1 = this.clipboardChangedHandler;
        EventHandler eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler eventHandler3 = (EventHandler) Delegate.Remove((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.clipboardChangedHandler, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
    }

    /// <summary>
    /// Adding a handler starts the clipboard listener only once the window handle exists.
    /// </summary>
    [FpDescription("RalraNo.ClipboardChanged")]
    [Category("Action")]
    public event EventHandler ClipboardChanged
    {
      add
      {
        this.clipboardHandlers += value;
        if (!this.IsHandleCreated)
          return;
        this.AttachClipboardListener();
      }
      remove
      {
        // The listener is detached only after the last handler has been removed.
        this.clipboardHandlers -= value;
        if (this.clipboardChangedHandler != null)
          return;
        this.DetachClipboardListener(false);
      }
    }

    /// <summary>
    /// Raises the public event first. Then, if ShouldRaiseSystemState allows it, a
    /// SystemStateEventArgs with Clipboard set goes to the workbook set's UI manager; a null
    /// manager is skipped by the null-conditional call.
    /// </summary>
    internal void NotifyClipboardChanged()
    {
      this.OnClipboardChanged(EventArgs.Empty);
      if (!this.ShouldRaiseSystemState())
        return;
      SystemStateEventArgs e = new SystemStateEventArgs();
      e.Clipboard = true;
      SpreadWinUIManager spreadWinUiManager = (SpreadWinUIManager) ((WorkbookBase) this.Workbook).WorkbookSet.UIManager;
      spreadWinUiManager?.RaiseStateChanged(e);
    }

    /// <summary>
    /// Override point for clipboard changes; with no subscribers nothing is raised.
    /// </summary>
    protected virtual void OnClipboardChanged(EventArgs e)
    {
      if (this.clipboardChangedHandler == null)
        return;
      this.clipboardChangedHandler((object) this, e);
    }

    /// <summary>
    /// Removes only the first chart from the clipboard info that is found on the sheet, then
    /// returns true. It returns false when none is present. A removed chart that is the active
    /// windowless element is deactivated first.
    /// </summary>
    internal bool RemoveCopiedCharts(SheetView sheetView, Spread.Chart.SpreadChartClipboardInfo clipboardInfo)
    {
      foreach (Spread.Chart.SpreadChart destItem in clipboardInfo.Charts)
      {
        Spread.Chart.SpreadChart element = (Spread.Chart.SpreadChart) sheetView.DrawingContainer.ContainedObjects.Find(destItem.Name);
        if (element != null)
        {
          if (this.windowlessElement == element)
            this.ActiveWindowlessObject = (ElementWindowless) null;
          sheetView.Charts.Remove(element);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Removes every chart named in the clipboard info from the sheet's drawing container, clearing
    /// the active windowless object if it is one of them.
    /// </summary>
    internal void RemoveChartShapes(SheetView sheetView, Spread.Chart.SpreadChartClipboardInfo clipboardInfo)
    {
      foreach (Spread.Chart.SpreadChart destItem in clipboardInfo.Charts)
      {
        Spread.Chart.SpreadChart spreadChart = (Spread.Chart.SpreadChart) sheetView.DrawingContainer.ContainedObjects.Find(destItem.Name);
        if (this.ActiveWindowlessObject == spreadChart)
          this.ActiveWindowlessObject = (ElementWindowless) null;
        sheetView.DrawingContainer.RemoveShape(destItem.Name);
      }
    }

    /// <summary>
    /// After each removal, the shape before the removed one becomes active, wrapping to the last
    /// shape when the removed one was first. For shapes [A,B,C], removing B at index 1 selects A,
    /// and removing A at index 0 selects C. An emptied container clears the active object.
    /// </summary>
    internal void RemoveChartsAndSelectNext(
      SheetView sheetView,
      Spread.Chart.SpreadChartClipboardInfo clipboardInfo,
      Spread.DrawingSpace.SpreadShapesContainer container)
    {
      foreach (Spread.Chart.SpreadChart destItem in clipboardInfo.Charts)
      {
        if (this.windowlessElement is Spread.Chart.SpreadChart && ((Spread.Chart.SpreadChart) this.windowlessElement).Name.Equals(destItem.Name))
          this.ActiveWindowlessObject = (ElementWindowless) null;
        int num = container.ContainedObjects.IndexOf(container.ContainedObjects.Find(destItem.Name));
        container.RemoveShape(destItem.Name);
        this.ActiveWindowlessObject = container.ContainedObjects.Count == 0 ? (ElementWindowless) null : (ElementWindowless) (num == 0 ? container.ContainedObjects[container.ContainedObjects.Count - 1] : container.ContainedObjects[num - 1]);
      }
    }

    internal static bool IsSpreadChart(object element)
    {
      return element != null && element is Spread.Chart.SpreadChart;
    }

    /// <summary>
    /// Objects that are not charts are ignored. A chart loses its tooltip and indicator, and any
    /// open context menu is closed with the AppClicked reason.
    /// </summary>
    internal void DeactivateChart(SpreadView view, object element)
    {
      if (element == null || !(element is Spread.Chart.SpreadChart))
        return;
      Spread.Chart.SpreadChart spreadChart = (Spread.Chart.SpreadChart) element;
      spreadChart.DisableTooltip();
      spreadChart.OnDeactivated();
      view.HideChartIndicator();
      if (spreadChart.ContextMenuStrip == null || !spreadChart.ContextMenuStrip.Visible)
        return;
      spreadChart.ContextMenuStrip.Close(ToolStripDropDownCloseReason.AppClicked);
    }

    /// <summary>
    /// Mirror of DeactivateChart: enables the tooltip, raises activation and shows the view's chart
    /// indicator.
    /// </summary>
    internal void ActivateChart(SpreadView view, object element)
    {
      if (element == null || !(element is Spread.Chart.SpreadChart))
        return;
      Spread.Chart.SpreadChart spreadChart = (Spread.Chart.SpreadChart) element;
      spreadChart.EnableTooltip();
      spreadChart.OnActivated();
      view.ShowChartIndicator(spreadChart);
    }

    /// <summary>
    /// Returns true when the key is consumed for a chart element.
    /// </summary>
    private bool ProcessChartDialogKey(SpreadView view, ElementWindowless element, Keys keyData)
    {
      if (element != null && element is Spread.Chart.SpreadChart)
      {
        // Escape, with or without Shift, cancels a running pointer action when a cancel callback
        // is registered. When the pointer is not busy, the key goes to the chart shape.
        if (keyData == Keys.Escape || keyData == (Keys.Shift | Keys.Escape))
        {
          // A busy pointer with no cancel callback falls through and returns false.
          if (view.IsPointerBusy)
          {
            if (view.CancelPointerAction != null)
            {
              view.CancelPointerAction();
              return true;
            }
          }
          else if (((Spread.Chart.ChartShape) element).ProcessDialogKey(keyData))
            return true;
        }
        else
        {
          // These navigation keys are consumed while the pointer is busy or the chart holds
          // capture. Otherwise they return false and normal handling continues.
          switch (keyData)
          {
            case Keys.Tab:
            case Keys.Shift | Keys.Tab:
            case Keys.Shift | Keys.Home:
            case Keys.Shift | Keys.End:
            case Keys.Shift | Keys.PageUp:
            case Keys.Shift | Keys.PageDown:
            case Keys.Control | Keys.Home:
            case Keys.Control | Keys.End:
            case Keys.Control | Keys.PageUp:
            case Keys.Control | Keys.PageDown:
              Spread.Chart.SpreadChart spreadChart = (Spread.Chart.SpreadChart) element;
              if (view.IsPointerBusy || spreadChart.ChartCaptured)
                return true;
              break;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Locked charts keep their gesture state but still lose their tooltip.
    /// </summary>
    private void ResetChartMouseState(ElementWindowless element)
    {
      if (element == null || !(element is Spread.Chart.SpreadChart))
        return;
      Spread.Chart.SpreadChart spreadChart = (Spread.Chart.SpreadChart) element;
      if (!spreadChart.isLocked)
      {
        // A pending change is cancelled and then ended. Without one, every gesture flag is cleared
        // and capture is released through UpdateCaptureState.
        if (spreadChart.pendingChange != null)
        {
          spreadChart.ChangingCancel();
          ((Spread.Chart.ChartShape) spreadChart).EndChange();
        }
        else
        {
          spreadChart.isDragging = spreadChart.isSelecting = spreadChart.isMoving = spreadChart.isResizing = false;
          if (spreadChart.ChartCaptured)
          {
            spreadChart.ChartCaptured = false;
            spreadChart.UpdateCaptureState(true);
          }
        }
      }
      spreadChart.DisableTooltip();
    }

    /// <summary>
    /// Mouse events are forwarded only to chart elements.
    /// </summary>
    private void ForwardChartMouseEvent(ElementWindowless element, MouseEventArgs e)
    {
      if (element == null || !(element is Spread.Chart.SpreadChart))
        return;
      ((Spread.Chart.SpreadChart) element).ProcessMouseEvent(e);
    }

    /// <summary>
    /// True when any gesture flag is set or the chart holds mouse capture; false for anything that
    /// is not a chart.
    /// </summary>
    private bool IsChartInteracting(ElementWindowless element)
    {
      if (element == null || !(element is Spread.Chart.SpreadChart))
        return false;
      Spread.Chart.SpreadChart spreadChart = (Spread.Chart.SpreadChart) element;
      return spreadChart.isMoving || spreadChart.isResizing || spreadChart.isDragging || spreadChart.isSelecting || spreadChart.ChartCaptured;
    }

    internal void EnableChartTooltip(ElementWindowless element)
    {
      if (element == null || !(element is Spread.Chart.SpreadChart))
        return;
      ((Spread.Chart.SpreadChart) element).EnableTooltip();
    }

    private void OnClipboardStateChanged(object sender, EventArgs e)
    {
      // Raises ClipboardChanged when any of the five format fields checked here is on the
      // clipboard.
      if (RalraNo.IsClipboardFormatAvailable(this._boundsCache) || RalraNo.IsClipboardFormatAvailable(this.clipboardFormat1) || RalraNo.IsClipboardFormatAvailable(this._footerBoundsCache) || RalraNo.IsClipboardFormatAvailable(this.clipboardFormat2) || RalraNo.IsClipboardFormatAvailable(this._headerBoundsCache))
        this.NotifyClipboardChanged();
      // Needs an attached workbook. In cut/copy mode the active view's copy selection is reset;
      // otherwise a clipboard system state event is raised if allowed.
      if (this.workbook.WorkbookSet.CutCopyMode != CutCopyMode.None)
      {
        this.ActiveView.ResetCopySelecting();
      }
      else
      {
        if (!this.ShouldRaiseSystemState())
          return;
        SystemStateEventArgs stateArgs = new SystemStateEventArgs();
        stateArgs.Clipboard = true;
        this.RaiseSystemStateChanged(stateArgs);
      }
    }

    [FpDescription("RalraNo.StatusBarVisible")]
    [DefaultValue(false)]
    [Category("Behavior")]
    public bool StatusBarVisible
    {
      // The value is stored in SheetViewDefaults. The setter writes only on change but always
      // calls UpdateStatusBarVisibility, which returns early when the bar already matches.
      get => this.SheetViewDefaults;
      set
      {
        if (value != this.SheetViewDefaults)
          this.SheetViewDefaults = value;
        this.UpdateStatusBarVisibility();
      }
    }

    /// <summary>
    /// Layout is suspended while the bar is toggled and the view is refitted to the client
    /// rectangle, then the control is repainted.
    /// </summary>
    private void UpdateStatusBarVisibility()
    {
      if (this.StatusBar.Visible == this.StatusBarVisible)
        return;
      this.SuspendLayout();
      this.StatusBar.Visible = this.StatusBarVisible;
      if (this.spreadView != null)
        this.spreadView.SetViewBounds(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
      this.Invalidate();
      this.ResumeLayout();
    }

    internal FpStatusBar StatusBar2
    {
      get => this.statusBar;
      // Replacing the bar unhooks, removes and disposes the old one. The new value must not be
      // null, since its Owner is set at once, and isAdding is set only around Controls.Add.
      set
      {
        if (this.statusBar == value)
          return;
        if (this.statusBar != null)
        {
          this.statusBar.SizeChanged -= new EventHandler(this.OnStatusBarSizeChanged);
          this.Controls.Remove((Control) this.statusBar);
          ((Component) this.statusBar).Dispose();
        }
        this.statusBar = value;
        this.statusBar.Owner = this;
        this.statusBar.isAdding = true;
        this.Controls.Add((Control) this.statusBar);
        this.statusBar.isAdding = false;
        this.statusBar.SizeChanged += new EventHandler(this.OnStatusBarSizeChanged);
      }
    }

    /// <summary>
    /// Refits the view to the client area whenever the status bar changes size.
    /// </summary>
    private void OnStatusBarSizeChanged(object sender, EventArgs e)
    {
      this.SuspendLayout();
      if (this.spreadView != null)
        this.spreadView.SetViewBounds(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
      this.Invalidate();
      this.ResumeLayout();
    }

    [Browsable(false)]
    public IFpStatusBar StatusBar => (IFpStatusBar) this.statusBar;

    /// <summary>
    /// Backed by printRefreshHandler, using the same compare-and-swap loop as the clipboard
    /// handlers.
    /// </summary>
    internal event EventHandler InternalStateChanged
    {
      add
      {
        EventHandler eventHandler1 = this.printRefreshHandler;
        EventHandler eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler eventHandler3 = (EventHandler) Delegate.Combine((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.printRefreshHandler, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
      remove
      {
        EventHandler eventHandler1 = this.printRefreshHandler;
        EventHandler eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler eventHandler3 = (EventHandler) Delegate.Remove((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.printRefreshHandler, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
    }

    /// <summary>
    /// Passes the caller's sender through instead of this control.
    /// </summary>
    internal void RaiseStateChanged(object sender, EventArgs e)
    {
      if (this.printRefreshHandler == null)
        return;
      this.printRefreshHandler(sender, e);
    }

    /// <summary>
    /// Returns the nested activeSpreadView of the main view, not spreadView itself.
    /// </summary>
    internal SpreadView ActiveView2 => this.spreadView.activeSpreadView;

    /// <summary>
    /// The default constructor turns on every legacy behavior through LegacyBehaviors.All.
    /// </summary>
    public RalraNo()
      : this(LegacyBehaviors.All)
    {
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public RalraNo(LegacyBehaviors legacyBehaviors, object resourceData)
      : this(legacyBehaviors)
    {
      this.WorkbookData = resourceData;
    }

    /// <summary>
    /// Chains with the chart engine flag set to false.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RalraNo(
      LegacyBehaviors legacyBehaviors,
      object resourceData,
      bool enhancedShapeEngine)
      : this(legacyBehaviors, resourceData, enhancedShapeEngine, false)
    {
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public RalraNo(
      LegacyBehaviors legacyBehaviors,
      object resourceData,
      bool enhancedShapeEngine,
      bool enhanceChartEngine)
      : this(legacyBehaviors)
    {
      // Both engine flags are set before WorkbookData is assigned.
      this.Features.EnhancedChartEngine = enhanceChartEngine;
      this.Features.EnhancedShapeEngine = enhancedShapeEngine;
      this.WorkbookData = resourceData;
    }
  }
}
