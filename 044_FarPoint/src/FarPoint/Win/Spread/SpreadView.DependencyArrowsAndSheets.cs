/*
 * Resets the view to its defaults, keeps track of which sheet view is active, holds the precedent
 * and dependent arrow lists, sizes the view, and scrolls sheet tabs, shapes and touch selections
 * into view. Sheet activation runs from the ActiveSheetIndex setter through TryActivateSheet and
 * then UpdateActiveSheetState. TryActivateSheet stops or keeps editing, detaches the outgoing
 * sheet and sets strOperate, which UpdateActiveSheetState later reads. UpdateActiveSheetState
 * copies the frozen counts and active cell of the new sheet into cached fields and reattaches it.
 * Most lookups go through GetSheetView, which prefers pendingSheet and otherwise falls back to the
 * nearest visible sheet around activeSheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
  public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
  {
    /// <summary>
    /// Returns the view to default settings. resetSheets decides what happens to the sheet list,
    /// applyInputMaps decides whether input maps are reapplied, and fullReset limits some flag
    /// resets and whether the first sheet is kept. Editing is cancelled and the sheet view is
    /// detached before any cached state is cleared. AttachSheetView runs again near the end, and
    /// ResetLayout runs last so that layout is computed from the reset values.
    /// </summary>
    internal void ResetViewState(bool resetSheets, bool applyInputMaps, bool fullReset = true)
    {
      // keepEditingOnCancel stays true while the reset runs and is set back to false just before
      // AttachSheetView near the end.
      this.accessKey = '\0';
      keepEditingOnCancel = true;
      ActiveFormula = null;
      HideChartIndicator();
      // The assignment is repeated for as long as the property still reads back true.
      while (IsModelessFormShowing)
      {
        IsModelessFormShowing = false;
      }
      IsUICopySelecting = 0;
      // Only the first sheet's modeless forms are closed here. The count check keeps an empty
      // collection from being indexed.
      if (Sheets.Count > 0)
      {
        Sheets[0].CloseModelessForms();
      }
      // Pending edits are cancelled, not committed, so no cell value changes during the reset.
      if (EditMode)
        CancelCellEditing();
      if (FilterBarEditMode)
        CancelFilterBarEditing();
      ResetDragState();
      // The active sheet is detached before its cached frozen counts and active cell are zeroed.
      // It is attached again after all the defaults are in place.
      DetachSheetView();
      frozenRowCount = 0;
      frozenColumnCount = 0;
      frozenTrailingRowCount = 0;
      frozenTrailingColumnCount = 0;
      focusedItem = null;
      focusedElement = null;
      cachedActiveRow = 0;
      cachedActiveColumn = 0;
      ExtraProperties.Clear();
      LastHitCell = RowCol.Both;
      ResetEditingState(true, true, true);
      // activeSheet can be out of range at this point, so the drawing viewport and the note panes
      // are reset only for an index that exists.
      if (activeSheet > -1 && activeSheet < Sheets.Count)
      {
        Sheets[activeSheet].DrawingContainer.ResetViewport(this, 0, 0, false, false);
        Sheets[activeSheet].NotesContainer.RowPane = 0;
        Sheets[activeSheet].NotesContainer.ColumnPane = 0;
      }
      TitleInfo.Reset(false);

      SheetView newSheetView;
      int sheetCount = sheetViews.Count;
      bool disableRichClipboard, useExcelShortcuts;
      // Sheets are removed in three cases. The first is when sheets are not being reset. The
      // second is a full reset with more than one sheet, where the first sheet is kept. The third
      // is a partial reset with any sheets at all. Example: resetSheets=true, fullReset=true and 3
      // sheets gives startIndex 1, so sheets 1 and 2 go and sheet 0 stays. With only 1 sheet the
      // block is skipped.
      if (!resetSheets || (fullReset && sheetCount > 1 || !fullReset && sheetCount > 0))
      {
        // The loop works on a snapshot because removal changes sheetViews. Each index is looked up
        // again because positions shift after every removal.
        SheetView[] oldSheets = new SheetView[sheetCount];
        sheetViews.CopyTo(oldSheets, 0);
        int startIndex = resetSheets & fullReset ? 1 : 0;
        for (int i = startIndex; i < oldSheets.Length; i++)
        {
          // Sheets for which MessageHelper.IsInherited returns true are left in the collection.
          if (!MessageHelper.IsInherited(oldSheets[i]))
          {
            int index = sheetViews.IndexOf(oldSheets[i]);
            sheetViews.RemoveSheetAt(index, false, true, false);
          }
        }
      }
      // The active index is forced to 0 whether or not any sheets were removed.
      activeSheet = 0;
      if (resetSheets)
      {
        if (sheetViews.Count > 0)
        {
          // If the kept first sheet's worksheet belongs to a workbook other than the control's, a
          // new worksheet with the same name is created in the control's workbook and bound to the
          // sheet. The object casts make this a reference comparison.
          SpreadWorksheetAdapter worksheet = sheetViews[0].Worksheet;
          worksheet = (object)worksheet.SpreadBook != (object)spreadControl.Workbook
            ? WorksheetFactory.CreateWorksheetInBook(spreadControl.Workbook, sheetViews[0].SheetName)
            : worksheet;
          sheetViews[0].SetSheetModel(worksheet);
        }
        else
        {
          // With no sheets left, a new sheet is created from the control's named styles and
          // inserted at index 0, so the view always ends with at least one sheet.
          newSheetView = spreadControl.CreateSheetView(spreadControl.NamedStyles);
          Sheets.InsertSheet(0, newSheetView, true);
          newSheetView.ApplyLegacyBehaviors(spreadControl.LegacyBehaviors, true);
          newSheetView.isPrinting = true;
        }
      }
      ScrollOffset = 0;
      InterfaceRenderer2 = null;
      this.selectionRenderer = null;
      HorizontalScrollBar = new SpreadHScrollBar();
      VerticalScrollBar = new SpreadVScrollBar();
      VerticalScrollbarMode = VerticalScrollMode.Normal;
      HorizontalScrollbarMode = HorizontalScrollMode.Normal;
      HorizontalScrollBar.VisualStyles = Owner == null ? VisualStyles.Auto : Owner.VisualStyles;
      VerticalScrollBar.VisualStyles = Owner == null ? VisualStyles.Auto : Owner.VisualStyles;
      backgroundImage2 = null;
      defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
      ErrorIconRenderer2 = new DefaultErrorIconRenderer();
      StopPaintTimer();
      CellFocusRenderer = new DefaultFocusIndicatorRenderer(2);
      focusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
      HorizontalScrollPolicy = ScrollBarPolicy.Always;
      VerticalScrollPolicy = ScrollBarPolicy.Always;
      ScrollTrackPolicy = ScrollBarTrackPolicy.Off;
      ScrollTipMode = ScrollTipPolicy.Off;
      IsHorizontalSplit = true;
      this.IsVerticalSplit = true;
      this.tabStripPlacement = TabStripPlacement.WithHorizontalScrollBar;
      TabStripVisibility = TabStripPolicy.AsNeeded;
      this.tabStripRatio = 0.5;
      if (spreadControl != null)
      {
        ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio = 0.5;
      }
      if (applyInputMaps)
      {
        ApplyInputMaps(true);
      }
      pendingInputMap = null;
      // Rich clipboard support is turned off when there is no control or when the feature is
      // disabled. Excel shortcuts need both a control and its setting, and both flags decide which
      // built-in action map is created.
      disableRichClipboard = spreadControl == null || !spreadControl.Features.RichClipboard;
      useExcelShortcuts = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
      ActionBindings = CreateBuiltInActionMap(useExcelShortcuts, disableRichClipboard);
      DragFillMode = DragFillMode.ControlCopy;
      CustomFillSeries.Reset();
      IsAutoFitEnabled = false;
      cellSpanPolicy = CellSpanSelectionPolicy.Default;
      // These flags are reset only on a full reset. A partial reset leaves them as they are.
      if (fullReset)
      {
        IsCellEditing = false;
        this.LeftSplitBoxPolicy = SplitBoxPolicy.Always;
        LeftSplitBoxAlignment = SplitBoxAlignment.Leading;
        RightSplitBoxPolicy = SplitBoxPolicy.Always;
        RightSplitBoxAlignment = SplitBoxAlignment.Leading;
        SetAllowCellOverflow(false);
        scaleMode = ScaleMode.None;
        IsPainting = IsNoteVisible = false;
        this.IsLayoutPending = this.IsDragFilling2 = false;
        IsSkinApplied = true;
        IsShiftAnchored = IsBoxDragging = false;
        this.IsHeaderHidden = true;
        IsRecalculating = false;
        IsScrolling = false;
      }
      applyImeSettings = true;
      this.IsFormulaEditing = false;
      IsSelectingCells = false;
      IsFillDragActive = true;
      SkinRenderer = null;
      this.IsResizing = false;
      IsPrinting = true;
      if (borderCollapseMode == BorderCollapse.Separate)
      {
        borderCollapseMode = BorderCollapse.Separate;
      }
      this.ButtonDrawMode2 = ButtonDrawModes.Always;
      IsMouseCaptured = true;
      ClipboardMode = ClipboardOptions.AllHeaders;
      IsClipboardBusy = false;
      IsOverlayVisible = false;
      IsDraggingSelection = true;
      IsKeyboardSelecting = true;
      SelectionBlockMode = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
      IsTouchEnabled = false;
      IsAnimating = false;
      PreferredColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
      PreferredRowOptions = PreferredSizeRowOptions.ExcludeSpans;
      defaultVisualStyles = VisualStyles.Auto;
      RowSplitIndex = ColumnSplitIndex = -1;
      ActiveFocusRenderer = DefaultFocusRenderer;
      // Each cached scaled bitmap manager is disposed before the dictionary is cleared, so its
      // resources are released and not just dropped.
      foreach (KeyValuePair<int, FarPoint.Win.DPISupporting.MultiScalingBitmapManager> entry in scaledBitmapCache)
      {
        entry.Value.Dispose();
      }
      scaledBitmapCache.Clear();
      FocusedRowIndex = insertMarkerCount = 1;
      IsDragFillActive = false;
      // The undo manager is dropped only for a view that has no parent view.
      if (parentView == null)
      {
        undoManager = null;
      }
      IsDirtyLayout = false;
      this.IsTabNavigating = false;
      TextTipMode = TextTipPolicy.Off;
      TipDelay = 500;
      this.TipStyle.Font = Control.DefaultFont;
      this.TipStyle.BackColor = SystemColors.Info;
      this.TipStyle.ForeColor = SystemColors.InfoText;
      IsHandlingEvent = true;
      this.ScrollOffsetX = ScrollOffsetY = -1;
      ViewportWidth = 1;
      this.ViewportHeight = 1;
      if (inkHost != null)
      {
        HideInkNotation();
      }
      spreadControl.BorderStyle = BorderStyle.Fixed3D;
      // The control-level reset is told whether this is a full reset, so it can match the scope
      // used here.
      spreadControl.ResetSpreadState(fullReset);
      if (Skin != null)
      {
        Skin = null;
      }
      AllowRowDrag = false;
      AllowColumnDrag = false;
      // Registers this view as the active view of the root workbook before the sheet view is
      // reattached.
      GetRootWorkbook().activeSpreadView = this;
      keepEditingOnCancel = false;
      AttachSheetView();
      MinColumnIndex = -1;
      // The shared calculation engine is reset to A1 references and automatic calculation only
      // when the workbook set holds exactly one workbook. With more workbooks, the engine settings
      // are left alone.
      if (Owner.Workbook.WorkbookSet.Workbooks.Count == 1)
      {
        Owner.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
        Owner.Workbook.WorkbookSet.CalculationEngine.Calculation = GrapeCity.Spreadsheet.Calculation.Automatic;
      }
      ResetLayout();
    }

    #region Properties

    ///<summary>
    ///公式栏
    ///</summary>
    internal FormulaTextBox FormulaTextBox
    {
      get { return formulaTextBox; }
      // If DrawingHelper still points at the outgoing text box, it is cleared so that it does not
      // keep using a replaced control. A new, non-null box is filled at once from the current
      // sheet's active cell. Assigning null skips that refresh.
      set
      {
        if (DrawingHelper == formulaTextBox)
        {
          DrawingHelper = null;
        }
        formulaTextBox = value;
        var currentSheetView = GetSheetView();
        if (currentSheetView != null && formulaTextBox != null)
        {
          UpdateFormulaEditor(currentSheetView.ActiveRowIndex, currentSheetView.ActiveColumnIndex, true);
        }
      }
    }

    /// <summary>
    /// 名称框
    /// </summary>
    internal NameBox NameTextBox
    {
      get { return nameBoxControl; }
      set { nameBoxControl = value; }
    }
    /// <summary>
    /// Assigns the same list instances to the other view, so arrows added or removed through either
    /// view show up in both.
    /// </summary>
    internal void CopyDependencyLists(SpreadView view)
    {
      view.DeferredInvalidations = DeferredInvalidations;
      view.DeferredRefreshItems = DeferredRefreshItems;
    }

    /// <summary>
    /// Builds an arrow keyed by a Point (X = column, Y = row) and the sheet name. An arrow that
    /// ArrayList.Contains already finds (Equals comparison) is ignored. A new arrow triggers a
    /// visual-change notice and a repaint.
    /// </summary>
    void AddDependencyArrow(SheetView sheet, int row, int column, System.Collections.ArrayList dependents)
    {
      if (sheet == null) return;
      if (dependents == null) return;
      DependencyArrow sheetCell = new DependencyArrow(new Point(column, row), sheet.SheetName);
      if (!dependents.Contains(sheetCell))
      {
        dependents.Add(sheetCell);
        // The flag is true only for DeferredRefreshItems, the list that ShowDependents fills.
        // DeferredInvalidations holds precedents.
        NotifyDependencyVisualChange(sheet, row, column, dependents == DeferredRefreshItems);
        Invalidate();
      }
    }

    /// <summary>
    /// Reports the area covered by a cell's dependents or precedents to the calculation engine.
    /// This happens only when the enhanced shape engine is on, the engine is tracking visual
    /// changes, and the sheet is the current one. The rectangle is the bounding box of the cell and
    /// every returned point. Example: cell row 5, column 2 with points (X=4, Y=1) and (X=0, Y=9)
    /// gives rows 1 to 9 and columns 0 to 4.
    /// </summary>
    void NotifyDependencyVisualChange(SheetView sheet, int row, int column, bool isDependent)
    {
      if (spreadControl != null && spreadControl.Features.EnhancedShapeEngine
          && spreadControl.Workbook.WorkbookSet.CalculationEngine.IsTrackingVisualChange()
          && sheet == GetSheetView())
      {
        List<Point> points = isDependent ? sheet.Worksheet.GetDependentPoints(row, column)
            : sheet.Worksheet.GetPrecedentPoints(row, column);
        GrapeCity.Spreadsheet.CalculationEngine engine = Owner.Workbook.WorkbookSet.CalculationEngine;
        // When there are no related points, no notice is sent, even for the cell itself.
        if (points.Count > 0)
        {
          int srow = row;
          int erow = row;
          int scol = column;
          int ecol = column;
          foreach (Point ipoint in points)
          {
            srow = Math.Min(srow, ipoint.Y);
            erow = Math.Max(erow, ipoint.Y);
            scol = Math.Min(scol, ipoint.X);
            ecol = Math.Max(ecol, ipoint.X);
          }
          engine.NotifyVisualChanged(sheet.Worksheet, srow, scol, erow, ecol);
        }
      }
    }

    /// <summary>
    /// Mirrors AddDependencyArrow. The notice and repaint happen only when a matching arrow was
    /// actually in the list.
    /// </summary>
    void RemoveDependencyArrow(SheetView sheet, int row, int column, System.Collections.ArrayList dependents)
    {
      if (sheet == null) return;
      if (dependents == null) return;
      DependencyArrow sheetCell = new DependencyArrow(new Point(column, row), sheet.SheetName);

      if (dependents.Contains(sheetCell))
      {
        dependents.Remove(sheetCell);
        NotifyDependencyVisualChange(sheet, row, column, dependents == DeferredRefreshItems);
        Invalidate();
      }
    }

    /// <summary>
    /// Removes every arrow whose sheet name matches. The walk runs from the end so that RemoveAt
    /// does not shift entries that have not been checked yet. The sheet notice and repaint happen
    /// even when nothing matched.
    /// </summary>
    void RemoveDependencyArrowsForSheet(SheetView sheet, System.Collections.ArrayList dependents)
    {
      if (sheet == null) return;
      if (dependents == null) return;
      for (int i = dependents.Count - 1; i > -1; i--)
      {
        DependencyArrow dependSheetCell = dependents[i] as DependencyArrow;
        if (dependSheetCell.text == sheet.SheetName)
        {
          dependents.RemoveAt(i);
        }
      }

      sheet.NotifyVisualChanged(-1, -1, -1, -1);
      Invalidate();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ShowPrecedents(int sheetIndex, int row, int column)
    {
      if (DeferredInvalidations == null)
        DeferredInvalidations = new System.Collections.ArrayList();

      AddDependencyArrow(Sheets[sheetIndex], row, column, DeferredInvalidations);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ShowDependents(int sheetIndex, int row, int column)
    {
      if (DeferredRefreshItems == null)
        DeferredRefreshItems = new System.Collections.ArrayList();

      AddDependencyArrow(Sheets[sheetIndex], row, column, DeferredRefreshItems);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void HidePrecedents(int sheetIndex, int row, int column)
    {
      if (DeferredInvalidations != null)
      {
        RemoveDependencyArrow(Sheets[sheetIndex], row, column
             , DeferredInvalidations);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void HideDependents(int sheetIndex, int row, int column)
    {
      if (DeferredRefreshItems != null)
      {
        RemoveDependencyArrow(Sheets[sheetIndex], row, column
                   , DeferredRefreshItems);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void HidePrecedents(int sheetIndex)
    {
      if (DeferredInvalidations != null)
      {
        RemoveDependencyArrowsForSheet(Sheets[sheetIndex], DeferredInvalidations);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void HideDependents(int sheetIndex)
    {
      if (DeferredRefreshItems != null)
      {
        RemoveDependencyArrowsForSheet(Sheets[sheetIndex], DeferredRefreshItems);
      }
    }

    /// <summary>
    /// Gets the bounds of a <see cref="SpreadView"/> component.
    /// </summary>
    /// <value>The bounds of the <see cref="SpreadView"/>.</value>
    public Rectangle Bounds
    {
      get { return clientBounds; }
    }

    /// <summary>
    /// Stores the client rectangle and reflows the layout. Shapes over a frozen trailing area are
    /// captured before ResetLayout and refreshed after it. The drag-fill controller is offset by
    /// the control's border width: 2 for Fixed3D, 1 for FixedSingle and 0 otherwise. Example: x=10
    /// with Fixed3D puts it at x=12.
    /// </summary>
    internal void SetViewBounds(int x, int y, int width, int height)
    {
      // The status bar height is taken off only when the owner shows the status bar, the view has
      // no parent, and IsSheetViewMissing returns true.
      if (Owner != null && Owner.StatusBarVisible && Parent == null && IsSheetViewMissing())
        height -= Owner.StatusBar2.Height;
      clientBounds = new Rectangle(x, y, width, height);
      int oldUpdateCount = PaintGeneration;

      SpreadShapesContainer oldDrawingRoot = null;
      List<PSShape> TrailingDrawingObjects = null;
      SheetView activeSheetView = GetSheetView();
      if (activeSheetView != null)
      {
        // Shapes are captured only when the active sheet freezes trailing rows or columns.
        bool FreezeTrailingRowCol = activeSheetView.FrozenTrailingColumnCount > 0
                  || activeSheetView.FrozenTrailingRowCount > 0;
        if (FreezeTrailingRowCol && ActiveSheetIndex != -1 && Sheets != null && Sheets.Count > 0)
        {
          oldDrawingRoot = activeSheetView.DrawingContainer;
          TrailingDrawingObjects = oldDrawingRoot.GetShapesOverFrozenArea();
        }
      }

      // ResetLayout runs with PaintGeneration at zero, and the caller's value is put back right
      // after.
      PaintGeneration = 0;
      ResetLayout();
      PaintGeneration = oldUpdateCount;

      int bordersize = (spreadControl.BorderStyle == BorderStyle.Fixed3D) ? 2
          : (spreadControl.BorderStyle == BorderStyle.FixedSingle) ? 1 : 0;

      dragFillController?.SetBounds(new Rectangle(x + bordersize, y + bordersize, width, height));

      if (oldDrawingRoot != null)
      {
        oldDrawingRoot.RefreshShapes(TrailingDrawingObjects, false);
        TrailingDrawingObjects.Clear();
      }
    }

    /// <summary>
    /// Gets the collection of sheets within the <see cref="SpreadView"/> component.
    /// </summary>
    /// <value>An array of <see cref="SheetView"/> objects that represents the <see cref="SpreadView"/> collection.</value>
    /// <example>
    /// <code>
    /// this.spreadView1.Sheets.Add(new SheetView());
    /// </code>
    /// </example>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public SheetViewCollection Sheets
    {
      get { return sheetViews; }
    }

    /// <summary>
    /// Gets a reference to the currently active <see cref="SheetView"/>.
    /// </summary>
    /// <value>A reference to the <see cref="SheetView"/> object.</value>
    /// <example>
    /// <code>
    /// SheetView sheetView = this.spreadView1.ActiveSheet;
    /// </code>
    /// </example>
    public SheetView GetSheetView()
    {
      SheetView sheetView = pendingSheet;
      if (sheetView != null) return sheetView;
      sheetView = GetFirstVisibleSheetView(activeSheet);
      if (sheetView != null) return sheetView;
      return FindVisibleSheetViewBackward(activeSheet);
    }

    /// <summary>
    /// The range check uses activeSheet rather than index. Callers in this class pass activeSheet,
    /// so the two agree.
    /// </summary>
    private SheetView GetFirstVisibleSheetView(int index)
    {
      int count = sheetViews.Count;
      if (0 <= activeSheet && activeSheet < count)
      {
        return FindVisibleSheetViewForward(index);
      }
      else
      {
        return null;
      }
    }

    internal SheetView FindVisibleSheetViewForward(int index)
    {
      for (int i = index; i < sheetViews.Count; i++)
      {
        SheetView sheetView = sheetViews[i];
        if (IsSheetVisible(sheetView))
        {
          return sheetView;
        }
      }
      return null;
    }

    private SheetView FindVisibleSheetViewBackward(int index)
    {
      if (0 <= activeSheet && activeSheet < sheetViews.Count)
      {
        for (int i = index; i >= 0; i--)
        {
          SheetView sheetView = sheetViews[i];
          if (IsSheetVisible(sheetView))
          {
            return sheetView;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Has a side effect: when activeSheet is past the end, it is clamped to the last sheet through
    /// the ActiveSheetIndex setter, which runs a full activation. The return value is null for any
    /// index outside the collection.
    /// </summary>
    private SheetView GetSheetViewAt(int index)
    {
      if (activeSheet >= sheetViews.Count && sheetViews.Count > 0)
        ActiveSheetIndex = sheetViews.Count - 1;
      if (index >= 0 && index < sheetViews.Count)
      {
        return sheetViews[index];
      }
      return null;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the parent of this <see cref="SpreadView"/>.
    /// </summary>
    /// <value>The <see cref="RalraNo"/> object that is the parent of this <see cref="SpreadView"/> component.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RalraNo Owner
    {
      get { return spreadControl; }
    }

    /// <summary>
    /// Commits, rather than cancels, any cell or filter-bar edit and detaches the scroll bars
    /// before the owner changes. The sheet collection and this view get the same owner. With a null
    /// owner nothing is reattached.
    /// </summary>
    internal void SetOwner(RalraNo owner)
    {
      if (EditMode)
        StopCellEditing();
      if (FilterBarEditMode)
        StopFilterBarEditing();
      DetachHorizontalScrollBars();
      DetachVerticalScrollBars();

      this.sheetViews.Owner = this.spreadControl = owner;
      if (spreadControl != null)
      {
        this.bindingContext = spreadControl.BindingContext;
        AttachSheetView();
        ResetHorizontalScrollBars();
        ResetVerticalScrollBars();
        Invalidate();
      }
    }

    /// <summary>
    /// Gets or sets the index of currently active <see cref="SheetView"/> within the <see cref="SpreadView"/> component.
    /// </summary>
    /// <value>The index of the <see cref="SheetView"/> that is currently active.</value>
    /// <returns>Index of the <see cref="SheetView"/> that is currently active.</returns>
    /// <example>
    /// <code>
    /// this.spreadView1.ActiveSheetIndex = 1;
    /// </code>
    /// </example>
    [DefaultValue(0)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ActiveSheetIndex
    {
      // Returns the index of a visible sheet rather than the raw field. It searches forward from
      // activeSheet, and if that fails it searches backward from the last sheet. Example:
      // visibility [T, F, T, F] with activeSheet 3 gives 2. It returns -1 when activeSheet is out
      // of range or when no sheet is visible.
      get
      {
        if (0 <= activeSheet && activeSheet < sheetViews.Count)
        {
          int nextIndex = activeSheet;
          while (nextIndex < sheetViews.Count && !IsSheetVisible(sheetViews[nextIndex]))
          {
            nextIndex++;
          }
          if (nextIndex >= sheetViews.Count)
          {
            nextIndex = sheetViews.Count - 1;
            while (nextIndex >= 0 && !IsSheetVisible(sheetViews[nextIndex]))
            {
              nextIndex--;
            }
          }
          return nextIndex;
        }
        else
        {
          return -1;
        }
      }
      set
      {
        SetActiveSheetIndexInternal(value, false);
      }
    }
    #endregion
    /// <summary>
    /// TryActivateSheet may change the index through its ref parameter, for example during group
    /// handling. The adjusted value is stored before the new sheet's state is applied.
    /// </summary>
    private void SetActiveSheetIndexInternal(int value, bool force)
    {
      int newValue = value;
      if (TryActivateSheet(ref newValue, true, force))
      {
        activeSheet = newValue;
        UpdateActiveSheetState(true, true);
      }
    }

    /// <summary>
    /// A target before ScrollOffset becomes the left tab directly. For a target after it, the space
    /// the visible tabs span is measured, excluding a trailing new-sheet tab. Tab widths are then
    /// subtracted backward from the target until the next tab no longer fits, and the tab after
    /// that becomes the left tab. A target equal to ScrollOffset changes nothing.
    /// </summary>
    internal void ScrollSheetTabsTo(int value)
    {
      if (value < ScrollOffset)
      {
        LeftTab = value;
      }
      else if (value > ScrollOffset)
      {
        SheetViewCollection curList = sheetViews;
        int listCount = curList.Count;
        TabStripLayout vr = GetColumnHeaderPane();
        if (vr.ItemBoundsCount == 0) return;
        int lastViewable = vr.ItemBoundsCount - 1;

        TabItemBounds r = vr.GetItemBounds(lastViewable);
        if (r == null) return;

        // shiftInc is half the last tab's height. It stands in for the slanted overlap between
        // tabs in each width sum below.
        int shiftInc = r.Height / 2;
        int used;
        // The last bound can belong to the extra tab that follows the real sheets. It is dropped,
        // and the span is taken up to its left edge (or its right edge in right-to-left layout).
        if (r.Index == listCount) // if the index is the new tab
        {
          lastViewable--;
          TabItemBounds fRect = vr.GetItemBounds(0);
          used = IsRightToLeft()
              ? (fRect.X + fRect.Width) - (r.X + r.Width) : r.X - fRect.X;
          r = lastViewable >= 0 ? vr.GetItemBounds(lastViewable) : null;
        }
        else
        {
          TabItemBounds fRect = vr.GetItemBounds(0);
          used = IsRightToLeft()
              ? fRect.X + fRect.Width - 1 - r.X : r.X + r.Width - 1 - fRect.X;
        }
        // When no space is used, there is nothing to measure against and the target simply becomes
        // the left tab.
        if (used == 0)
        {
          LeftTab = value;
          return;
        }

        if (r != null && r.Index <= value)
        {
          bool toNewSheetIndex = true;
          bool IsActiveSheetIndex = r.Index == value;
          if (IsActiveSheetIndex)
          {
            // When the target is the last visible tab and its measured width already fits in its
            // current bounds, no scrolling is needed.
            int newWidth = MeasureSheetTabWidth(value) + (shiftInc * 2) + 6;
            if (newWidth - r.Width <= 0)
            {
              toNewSheetIndex = false;
            }
            else
            {
              used -= newWidth;
            }
          }
          if (r.Index < value)
          {
            used -= shiftInc;
          }
          if (toNewSheetIndex)
          {
            // Example: used=300, the target is 7, the last tab shown is 4, and each measured tab
            // is 80 wide, with shiftInc 10. used drops to 290. Tabs 7, 6 and 5 fit (each needs 90)
            // and leave 50, tab 4 does not fit, so LeftTab becomes 5.
            int tabIndex = IsActiveSheetIndex ? value - 1 : value;
            while (tabIndex >= ScrollOffset)
            {
              int tabWidth;
              if (tabIndex >= lastViewable)
              {
                tabWidth = IsSheetVisible(curList[tabIndex]) ? MeasureSheetTabWidth(tabIndex) + shiftInc + 6 : 0;
              }
              else
              {
                TabItemBounds rect = vr.GetItemBounds(tabIndex);
                tabWidth = rect == null ? 0 : rect.Width - shiftInc;
              }
              if (used >= tabWidth + shiftInc)
              {
                used -= tabWidth;
                tabIndex--;
              }
              else
              {
                LeftTab = System.Math.Min(tabIndex + 1, value);
                return;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns false without changing anything when touch focus is held, when the index is
    /// unchanged (unless force is set), or when the index is out of range. strOperate is reset on
    /// every call that gets past the touch check. It ends up true only when a formula edit on a
    /// selected drawing object is carried across the switch.
    /// </summary>
    internal bool TryActivateSheet(ref int value, bool keepSelectionInGroup = false, bool force = false)
    {
      if (spreadControl.hasTouchFocus)
        return false;
      bool canChange = (force || activeSheet != value) && 0 <= value && value < sheetViews.Count;
      strOperate = false;
      if (canChange)
      {
        bool active;
        IFormulaEditor2 editor = ActiveCellEditor;
        SheetDrawingController drawingController;
        SheetView outView;
        // The editor is kept alive across the switch only when the formula editor's caret is at
        // the end and one of two things holds: cell edit mode is on, or exactly one drawing object
        // is selected while the shape renderer is editing its formula.
        if (editor != null && editor.IsCaretAtEnd)
        {
          if (EditMode)
          {
            active = true;
          }
          else
          {
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = this.editingSheetView == null
              ? ((GrapeCity.Spreadsheet.Worksheet)GetSheetView().Worksheet).Drawing
              : ((GrapeCity.Spreadsheet.Worksheet)this.editingSheetView.Worksheet).Drawing;
            if (!drawing.ContainsSelectedDrawingObjects || drawing.SelectedDrawingObjectCount > 1 || !spreadControl._shapeRenderer.IsFormulaEditing)
            {
              active = false;
            }
            else
            {
              active = true;
              strOperate = true;
            }
          }
        }
        else
        {
          active = false;
        }

        // A cell edit that is not carried over must stop successfully, or the switch is refused.
        // Filter-bar editing must always stop.
        if (!active && !StopCellEditing())
          return false;

        if (!StopFilterBarEditing())
        {
          return false;
        }

        if (keepSelectionInGroup)
        {
          // AtSheetChangingInGroup may redirect the index through ref or cancel the switch. The
          // redirected index is range-checked again.
          if (Owner.AtSheetChangingInGroup(ref value))
          {
            return false;
          }

          if (value < 0 || value >= this.Sheets.Count)
          {
            return false;
          }
        }
        ResetDragState();
        DetachSheetView();

        if (spreadControl.Features.EnhancedShapeEngine)
          HideChartIndicator();

        drawingController = spreadControl._shapeRenderer;
        outView = GetSheetView();
        // The outgoing sheet's drawing state is updated before the index changes, because
        // GetSheetView still returns the old sheet here.
        if (outView != null)
          drawingController.UpdateDrawingState(this, outView.Worksheet, active, false);

        if (active)
        {
          if (EditMode && ActiveCellEditor != null)
            ActiveCellEditor.IsHighlighted = false;

          // EditingSheetViewIndex remembers the sheet where the carried edit began. Example:
          // editing on sheet 0 and switching to 2 records 0 and hides the editor. Switching on to
          // 1 keeps 0 and the editor stays hidden. Switching back to 0 clears the marker to -1 and
          // shows the editor again.
          if (EditingSheetViewIndex == -1)
          {
            EditingSheetViewIndex = activeSheet;
            SetEditorVisible(false);
          }
          else
          {
            if (EditingSheetViewIndex == value)
              EditingSheetViewIndex = -1;

            SetEditorVisible(EditingSheetViewIndex == -1);
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Applies the newly active sheet to the view. It selects its tab in the workbook, keeps a
    /// carried formula edit or a modeless form in step with it, copies its frozen counts and active
    /// cell into cached fields, and sets whether the formula box is read-only. It then reattaches
    /// the sheet, optionally reflows layout and scroll bars, and syncs grouped sheet views.
    /// </summary>
    internal void UpdateActiveSheetState(bool useHandleCreated, bool keepSelectionInGroup = true)
    {
      this.commentPopup?.DispatchMessage();
      bottomPanel?.DispatchMessage();

      SheetView currentSheetView = GetSheetView();
      // A sheet view that has no owning control is handled as if no sheet were active.
      if (currentSheetView != null && currentSheetView.RalraNo == null)
        currentSheetView = null;
      if (currentSheetView != null)
      {
        GrapeCity.Spreadsheet.Workbook workbook = currentSheetView.Worksheet.SpreadBook;

        if (!workbook.Sheets[ActiveSheetIndex].View.TabSelected)
          workbook.Sheets[new int[] { ActiveSheetIndex }].Select(true);

        IFormulaEditor2 editor = ActiveCellEditor;
        // A carried-over edit is attached to the new sheet, so that references picked while
        // editing point at that sheet.
        if (editor != null && (EditMode || strOperate) && editor.IsCaretAtEnd && !IsStoppingEdit)
        {
          editor.AttachView(spreadControl.Sheets[activeSheet]);
        }
        else if (IsModelessFormShowing)
        {
          Form tempForm = FindModelessFormBase();

          ModelessFormBase mdfForm = tempForm as ModelessFormBase;
          if (mdfForm != null)
          {
            mdfForm.ClearSelectionInSheets(spreadControl);
            ModelessTextBox mdfTB = mdfForm.ActiveTextBox;
            if (mdfTB != null)
            {
              if (!mdfForm.CompactMode)
                mdfForm.SetSelection(mdfTB.Text.Trim(new char[] { '=' }), GetSheetView(), spreadControl, false);
              mdfTB.TextBox.ReferenceRange = RangeReference.Empty;
            }
          }
          else
          {
            ModelessForm mdForm = (tempForm = FindModelessForm(null)) as ModelessForm;
            if (mdForm != null)
            {
              mdForm.ClearCellRefImage();
              if (mdForm.TextBoxItem != null && !mdForm.IsInCompactMode)
              {
                mdForm.SetSelection(mdForm.TextBoxItem.Text.Trim(new char[] { '=' }));
              }
            }
          }
        }
        this.frozenRowCount = currentSheetView.FrozenRowCount;
        this.frozenColumnCount = currentSheetView.FrozenColumnCount;
        this.frozenTrailingRowCount = currentSheetView.FrozenTrailingRowCount;
        this.frozenTrailingColumnCount = currentSheetView.FrozenTrailingColumnCount;
        cachedActiveRow = currentSheetView.ActiveRowIndex;
        cachedActiveColumn = currentSheetView.ActiveColumnIndex;
        if (this.formulaTextBox != null)
        {
          // The formula box starts read-only when the sheet's effective mode is ReadOnly and no
          // edit is being carried across sheets.
          bool oldReadOnly = currentSheetView.EffectiveOperationMode == OperationMode.ReadOnly && EditingSheetViewIndex == -1;

          GrapeCity.Spreadsheet.Worksheet worksheet = currentSheetView.Worksheet;
          GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing = worksheet.Drawing;
          //存在绘图对象(新的或者是旧的)
          if (!spreadControl._shapeRenderer.IsFormulaEditing
            && !oldReadOnly && worksheetDrawing.ContainsSelectedDrawingObjects)
          {
            if (worksheetDrawing.SelectedDrawingObjectCount > 1)
            {
              oldReadOnly = true;
            }
            else
            {
              GrapeCity.Spreadsheet.Drawing.Shape selectedDrawingObject = worksheet.Drawing.SelectedDrawingObjects[0];
              // Steps down through group shapes while exactly one child is selected, so the check
              // below applies to the innermost selected shape. Several selected objects make the
              // box read-only. A single object leaves it editable only if that shape supports
              // formulas.
              while (selectedDrawingObject is GrapeCity.Spreadsheet.Drawing.GroupShape && Owner
                    ._shapeRenderer.HasSelectedGroupItem((GrapeCity.Spreadsheet.Drawing.GroupShape)selectedDrawingObject)
                    && ((GrapeCity.Spreadsheet.Drawing.GroupShape)selectedDrawingObject).GetSelectedChilds().Length == 1)
              {
                selectedDrawingObject = ((GrapeCity.Spreadsheet.Drawing.GroupShape)selectedDrawingObject).GetSelectedChilds()[0];
              }

              if (selectedDrawingObject.IsSupportedFormula())
              {
                oldReadOnly = false;
              }
              else
              {
                oldReadOnly = true;
              }
            }
          }

          this.formulaTextBox.ReadOnly = oldReadOnly;
        }
      }
      else
      {
        // With no usable sheet, the formula box becomes editable and every cached frozen count and
        // active cell goes back to zero.
        if (this.formulaTextBox != null)
        {
          this.formulaTextBox.ReadOnly = false;
        }
        frozenRowCount = 0;
        frozenColumnCount = 0;
        frozenTrailingRowCount = 0;
        frozenTrailingColumnCount = 0;
        cachedActiveRow = 0;
        cachedActiveColumn = 0;
      }
      AttachSheetView();
      if (useHandleCreated)
      {
        ResetLayout();
        UpdateScrollBars(false, false, true);
        UpdateScrollBars2(false, false, true);
      }

      if (currentSheetView != null && (!EditMode) && (!this.strOperate) && this.formulaTextBox != null)
      {
        // The cached formula cell is set to -1 so that RefreshFormulaTextBox does not match a
        // previously shown cell.
        this.formulaRowIndex = this.formulaColumnIndex = -1;
        this.RefreshFormulaTextBox(false);
      }
      RenderContext.RefreshItems();
      // Cell editing starts automatically when the owner reports IsInitialized2 as false, edit
      // overflow is allowed, no edit is running, and this is the active workbook view.
      if (!Owner.IsInitialized2 && EffectiveAllowEditOverflow &&
        (!EditMode) && this == GetActiveWorkbook())
      {
        StartCellEditing(null, false);
      }
      if (currentSheetView != null)
      {
        currentSheetView.DrawingContainer.RefreshAllShapes(false);
        if (!EditMode && spreadControl.Features.EnhancedShapeEngine)
        {
          GetSpreadChartForWorksheet(currentSheetView.Worksheet);
        }
      }
      HoverCellRow = this.HoverCellColumn = -1;

      Owner.UpdatesheetViewsInGroup(keepSelectionInGroup);
    }

    /// <summary>
    /// Activates the chart of the worksheet's single selected shape and returns it. The shape is
    /// expected to be a graphic frame whose graphic object is a chart linked to a SpreadChart. With
    /// no single selected shape, the chart indicator is hidden and null is returned.
    /// </summary>
    internal FarPoint.Win.Spread.Chart.SpreadChart GetSpreadChartForWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
    {
      GrapeCity.Spreadsheet.Drawing.Shape sh = SpreadWinUIManager.GetSingleSelectedShape(worksheet, false);
      if (sh != null)
      {
        GrapeCity.Spreadsheet.Charts.ChartObject chartObject = (GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)sh).GraphicObject;
        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = (FarPoint.Win.Spread.Chart.SpreadChart)chartObject.AssociatedObject;
        spreadControl.ActivateChart(this, spreadChart);
        return spreadChart;
      }
      HideChartIndicator();
      return null;
    }

    #region BehaviorProperties

    /// <summary>
    /// Gets or sets the horizontal scroll bar display policy for the <see cref="SpreadView"/>.
    /// </summary>
    /// <value>
    /// A value from the <see cref="ScrollBarPolicy"/> enumeration that specifies when the horizontal scroll bar is displayed in the control:
    /// <list type="bullet">
    /// <item><description>Always</description></item>
    /// <item><description>AsNeeded</description></item>
    /// <item><description>Never</description></item>
    /// </list>
    /// </value>
    /// <example>
    /// <code>
    /// this.spreadView1.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
    /// </code>
    /// </example>
    [DefaultValue(ScrollBarPolicy.Always)]
    public ScrollBarPolicy HorizontalScrollBarPolicy
    {
      get { return HorizontalScrollPolicy; }
      // Changes take effect only when the value differs. The workbook's display flag is true for
      // Always and AsNeeded and false only for Never, and the layout is then reflowed.
      set
      {
        if (HorizontalScrollPolicy != value)
        {
          HorizontalScrollPolicy = value;
          if (spreadControl != null)
            spreadControl.Workbook.SetDisplayHorizontalScrollBar(value != ScrollBarPolicy.Never);

          ResetLayout();
        }
      }
    }

    /// <summary>
    /// Gets or sets the vertical scroll bar display policy for the <see cref="SpreadView"/>.
    /// </summary>
    /// <value>
    /// A value from the <see cref="ScrollBarPolicy"/> enumeration that specifies when the vertical scroll bar is displayed in the control:
    /// <list type="bullet">
    /// <item><description>Always</description></item>
    /// <item><description>AsNeeded</description></item>
    /// <item><description>Never</description></item>
    /// </list>
    /// </value>
    /// <example>
    /// <code>
    /// this.spreadView1.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
    /// </code>
    /// </example>
    [DefaultValue(ScrollBarPolicy.Always)]
    public ScrollBarPolicy VerticalScrollBarPolicy
    {
      get { return VerticalScrollPolicy; }
      // Same pattern as the horizontal policy: the workbook flag is false only for Never, and
      // layout is reset only on an actual change.
      set
      {
        if (VerticalScrollPolicy != value)
        {
          VerticalScrollPolicy = value;
          if (spreadControl != null)
            spreadControl.Workbook.SetDisplayVerticalScrollBar(value != ScrollBarPolicy.Never);
          ResetLayout();
        }
      }
    }

    #endregion

    /// <summary>
    /// Scrolls the active pane so that a shape's anchor range is visible. A pane index of -1
    /// becomes 0, and an index equal to the layout's count is pulled back by one. For a cell note,
    /// a range widened to include the comment's cell is scrolled first. Example: a note anchored at
    /// rows 10 to 14 and columns 3 to 5 for a comment at row 8, column 2 first shows rows 8 to 14
    /// and columns 2 to 5.
    /// </summary>
    internal void ScrollShapeIntoView(GrapeCity.Spreadsheet.Drawing.Shape shape)
    {
      int rowPane = GetActiveRowPane();
      int columnPane = GetActiveColumnPane();
      GridLayout layout = GetRowHeaderPane(true);
      if (rowPane == -1)
      {
        rowPane = 0;
      }
      else if (rowPane == layout.ColumnCount)
      {
        rowPane = layout.ColumnCount - 1;
      }
      if (columnPane == -1)
      {
        columnPane = 0;
      }
      else if (columnPane == layout.RowCount)
      {
        columnPane = layout.RowCount - 1;
      }
      GrapeCity.Spreadsheet.Drawing.AnchorPoint from, to;
      GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.UnionAnchorPoints(new GrapeCity.Spreadsheet.Drawing.Shape[] { shape }, out from, out to);
      GrapeCity.Spreadsheet.Drawing.CellNote note = shape as GrapeCity.Spreadsheet.Drawing.CellNote;
      if (note != null)
      {
        int noteRow = note.Comment.Row;
        int noteColumn = note.Comment.Column;
        GrapeCity.Spreadsheet.Drawing.AnchorPoint noteFrom = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(Math.Min(from.Row, noteRow), 0d, Math.Min(from.Column, noteColumn), 0d);
        GrapeCity.Spreadsheet.Drawing.AnchorPoint noteTo = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(Math.Max(to.Row, noteRow), 0d, Math.Max(to.Column, noteColumn), 0d);
        ScrollAnchorRangeIntoView(noteFrom, noteTo, rowPane, columnPane);
      }
      ScrollAnchorRangeIntoView(from, to, rowPane, columnPane);
    }

    /// <summary>
    /// The first pass brings the range's start into view when it lies at or before the top row or
    /// left column. Otherwise, when the range extends to or past the far edge, it brings the
    /// range's end into view. A second pass then checks whether that move pushed the start out of
    /// view and scrolls back to it, so the start wins when the range is larger than the viewport.
    /// </summary>
    internal void ScrollAnchorRangeIntoView(GrapeCity.Spreadsheet.Drawing.AnchorPoint from, GrapeCity.Spreadsheet.Drawing.AnchorPoint to, int rowPane, int columnPane)
    {
      int leftColumn = GetViewportLeftColumn(columnPane);
      int rightColumn = GetViewportRightColumn(columnPane);
      int topRow = GetViewportTopRow(rowPane);
      int bottomRow = GetViewportBottomRow(rowPane);
      int targetRow = topRow;
      int targetColumn = leftColumn;
      bool needsSecondPass = false;
      if (from.Row <= topRow)
      {
        targetRow = from.Row;
      }
      else if (to.Row >= bottomRow)
      {
        targetRow = to.Row;
        needsSecondPass = true;
      }
      if (from.Column <= leftColumn)
      {
        targetColumn = from.Column;
      }
      else if (to.Column >= rightColumn)
      {
        targetColumn = to.Column;
        needsSecondPass = true;
      }
      if (targetColumn != leftColumn || targetRow != topRow)
      {
        ShowCell(rowPane, columnPane, targetRow, targetColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
      }
      // Example: the viewport shows rows 0 to 19 and the range is rows 15 to 40. Showing row 40
      // moves the top past 15, so the second pass shows row 15 again.
      if (needsSecondPass)
      {
        topRow = GetViewportTopRow(rowPane);
        leftColumn = GetViewportLeftColumn(columnPane);
        targetRow = topRow;
        targetColumn = leftColumn;
        if (from.Row <= topRow)
        {
          targetRow = from.Row;
        }
        if (from.Column <= leftColumn)
        {
          targetColumn = from.Column;
        }
        if (targetColumn != leftColumn || targetRow != topRow)
        {
          ShowCell(rowPane, columnPane, targetRow, targetColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }
      }
    }

    private void ScrollToActiveCell(int rowPane, int columnPane)
    {
      SheetView sheetView = GetSheetView();
      if (sheetView != null)
      {
        ScrollToRowAndColumn(rowPane, columnPane, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
      }
    }

    /// <summary>
    /// Sets the row pane and the column pane separately, each with a zero pixel offset, so the cell
    /// lands at the pane's leading edge.
    /// </summary>
    private void ScrollToRowAndColumn(int rowPane, int columnPane, int row, int column)
    {
      SetViewportCore(rowPane, row, 0, false, true, false);
      SetViewportPositionInternal(columnPane, column, 0, false, true, false);
    }

    /// <summary>
    /// Converts a touch scroll position into a cell index and offset along one axis and moves the
    /// viewport there. It returns early when there is no sheet, or when there is no formula box,
    /// edit overflow is off and editing cannot be stopped. Negative panes become 0, the position is
    /// capped at the last scrollable position, and a non-positive index is set to 0.
    /// </summary>
    private void ScrollTouchSelectionIntoView(int rowPane, int columnPane, int position, bool vertical, bool snap)
    {
      SheetView sheetView = GetSheetView();
      if (sheetView == null)
        return;
      if (formulaTextBox == null && !EffectiveAllowEditOverflow && !StopCellEditing())
        return;
      rowPane = Math.Max(0, rowPane);
      columnPane = Math.Max(0, columnPane);
      int offset;
      bool oldGripperPainted = touchSelectionGripperShouldBePainted;
      // Gripper painting is suppressed while the viewport moves and restored to its previous value
      // afterwards.
      touchSelectionGripperShouldBePainted = false;
      if (IsTouchStatus)
      {
        GetActiveWorkbook().UpdateSelectionBorders();
      }
      if (vertical)
      {
        int limit = GetVerticalScrollRow(rowPane, true);
        if (position > limit)
          position = limit;
        int index = contentVerticalLayoutEngine.GetIndexAndOffsetSnapped(position, out offset, snap);
        if (index > 0)
          SetViewportColumnCore(rowPane, index, offset, true);
        else
          SetViewportColumnCore(rowPane, 0, offset, true);
      }
      else
      {
        int limit = GetHorizontalScrollColumn(columnPane, true);
        if (position > limit)
          position = limit;
        int index = contentHorizonLayoutEngine.GetIndexAndOffsetSnapped(position, out offset, snap);
        if (index > 0)
          SetViewportPositionInternal(columnPane, index, offset, true, true, false);
        else
          SetViewportPositionInternal(columnPane, 0, offset, true, true, false);
      }
      touchSelectionGripperShouldBePainted = oldGripperPainted;
    }

    /// <summary>
    /// Created on first read and attached to the current sheet. When no sheet exists it stays null,
    /// so a later read tries again. Assigning a different engine detaches the old one first, and
    /// assigning the same instance does nothing.
    /// </summary>
    private LayoutEngine contentHorizonLayoutEngine
    {
      get
      {
        if (horizontalLayoutEngine == null)
        {
          SheetView sheetView = GetSheetView();
          if (sheetView != null)
          {
            horizontalLayoutEngine = new LayoutEngine(AxisOrientation.On, true);
            horizontalLayoutEngine.Attach(sheetView);
          }
        }
        return horizontalLayoutEngine;
      }
      set
      {
        if (horizontalLayoutEngine != value)
        {
          if (horizontalLayoutEngine != null)
            horizontalLayoutEngine.Detach();
          horizontalLayoutEngine = value;
        }
      }
    }
  }
}
