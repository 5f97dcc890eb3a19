/*
 * Keeps the camera shapes on one owner sheet in step with the cells they picture. Each tracked
 * shape that has a source range adds one to a count for that source sheet. The first count for a
 * sheet hooks that sheet's cell, row, column, span, appearance, note, shape and child-control
 * events, plus its owner's filter and sheet-collection events. The last release unhooks them all.
 * Most of these events lead to InvalidateShapes, which resizes shapes whose captured source meets
 * the changed range and repaints those lying in a visible pane of the owner sheet; between a
 * container's UIChanging and UIChangeComplete events the repaints are queued instead. Row and
 * column insertions and deletions shift or shrink each source range, and a shape whose whole
 * source was deleted is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using CellRange = FarPoint.Win.Spread.Model.CellRange;

/// <summary>
/// Implements the two notify interfaces so it can register with each attached sheet's note
/// collection; note additions and deletions then reach ElementNotify and ElementDeletedNotify.
/// </summary>
internal class CameraShapeManager : IElementNotify, IElementDeletedNotify, IDisposable
{
    /// <summary>
    /// The sheet whose DrawingContainer holds the camera shapes. Shapes are removed from this
    /// container, and only this sheet's visible panes are repainted.
    /// </summary>
    internal SheetView OwnerSheet;
    /// <summary>
    /// Set by UIChanging from either the drawing or the notes container of any attached sheet, and
    /// cleared on UIChangeComplete. While it is true, the handlers that pass it as deferRefresh
    /// queue repaints in pendingShapes instead of repainting at once.
    /// </summary>
    private bool isUIChanging;

    /// <summary>
    /// Calls RefreshLayout on every tracked shape. FinishShapes is its counterpart and clears each
    /// shape's metafile.
    /// </summary>
    internal void PrepareShapes()
    {
        foreach (SpreadCameraShape shape in this.shapes)
        {
            shape.RefreshLayout();
        }
    }

    internal void FinishShapes()
    {
        foreach (SpreadCameraShape shape in this.shapes)
        {
            shape.ClearMetafile();
        }
    }

    /// <summary>
    /// Releases every shape's sheet reference before the collections are cleared.
    /// ReleaseSheetReference unhooks a sheet only when that sheet's count drops to zero, so it
    /// needs the counts to still be present.
    /// </summary>
    private void ResetState()
    {
        this.isUIChanging = false;
        ReleaseAllShapes();
        this.pendingShapes.Clear();
        this.attachedSheets.Clear();
        this.sheetReferenceCounts.Clear();
        this.shapes.Clear();
    }

    /// <summary>
    /// Sums the per-sheet counts, which AddShape raises once for each shape that has a source, and
    /// returns true when more shapes are tracked than are counted. Example: 3 shapes and one sheet
    /// counted 2 gives 3 &gt; 2, so at least one shape has no source. The result is false without
    /// an owner sheet, because there is then no container to remove shapes from.
    /// </summary>
    private bool HasUnlinkedShapes()
    {
        if (this.OwnerSheet == null)
        {
            return false;
        }
        int linkedCount = 0;
        if (this.sheetReferenceCounts.Count > 0)
        {
            foreach (SheetView sheet in this.sheetReferenceCounts.Keys)
            {
                linkedCount += this.sheetReferenceCounts[sheet];
            }
        }
        return this.shapes.Count > 0 && this.shapes.Count > linkedCount;
    }

    /// <summary>
    /// Only shapes with no DataSource are checked. Because &amp; binds tighter than &amp;&amp;,
    /// ApplyFormulaText runs for each such shape whatever applyFormula is. The shape is queued for
    /// removal only when that call returns false and applyFormula is true.
    /// </summary>
    internal void RemoveUnlinkedShapes(bool applyFormula)
    {
        if (HasUnlinkedShapes())
        {
            List<SpreadCameraShape> toRemove = new List<SpreadCameraShape>();
            foreach (SpreadCameraShape shape in this.shapes)
            {
                if (shape.DataSource == null && !shape.ApplyFormulaText(applyFormula) & applyFormula)
                {
                    toRemove.Add(shape);
                }
            }
            // Removal goes through the owner's DrawingContainer by name, after the foreach over
            // shapes has ended. Any change the container makes to this list therefore does not
            // happen during the enumeration, which List<T> would reject.
            foreach (SpreadCameraShape shape in toRemove)
            {
                this.OwnerSheet.DrawingContainer.RemoveShape(shape.Name);
            }
        }
    }

    /// <summary>
    /// Returns the owner of OwnerSheet from GetFirstOwner, or null when there is no owner sheet;
    /// InvalidateShapes then does nothing.
    /// </summary>
    private RalraNo GetSpread()
    {
        if (this.OwnerSheet != null)
        {
            return this.OwnerSheet.GetFirstOwner();
        }
        return null;
    }

    /// <summary>
    /// Adds one to the count for the range's sheet, and hooks that sheet's events first if it is
    /// not yet attached. A null range, or one without a sheet, is ignored, which keeps unlinked
    /// shapes out of the counts.
    /// </summary>
    internal void AddSheetReference(SheetCellRange range)
    {
        if (range != null && range.SheetView != null)
        {
            SheetView sheet = range.SheetView;
            if (!this.attachedSheets.Contains(sheet))
            {
                AttachSheet(sheet);
            }
            if (this.sheetReferenceCounts.ContainsKey(sheet))
            {
                this.sheetReferenceCounts[sheet] = 1 + this.sheetReferenceCounts[sheet];
                return;
            }
            this.sheetReferenceCounts[sheet] = 1;
        }
    }

    /// <summary>
    /// Subscribes every handler that DetachSheet later removes. The two lists must stay in step, or
    /// a handler will outlive the sheet's last reference. The owner-level handlers, for auto filter
    /// and for sheet-collection changes, are added once per owner, tracked in attachedSpreads, even
    /// when several of that owner's sheets are attached.
    /// </summary>
    private void AttachSheet(SheetView sheet)
    {
        sheet.RemovedFromSpread += new ActionHandler(OnSheetRemovedFromSpread);
        sheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
        sheet.PropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetPropertyChanging);
        sheet.CellChanged += new SheetViewEventHandler(OnSheetChanged);
        sheet.ColumnChanged += new SheetViewEventHandler(OnSheetChanged);
        sheet.RowChanged += new SheetViewEventHandler(OnSheetChanged);
        sheet.Changed += new SheetViewEventHandler(OnSheetChanged);
        sheet.CellSpanChanged += new SheetSpanModelEventHandler(OnCellSpanChanged);
        sheet.AppearanceItemsUpdated += new SheetViewEventHandler(OnAppearanceItemsUpdated);
        sheet.DrawingContainer.ShapeAdded += new ObjectChangedEventHandler(OnShapeChanged);
        sheet.DrawingContainer.ShapeRemoved += new ObjectChangedEventHandler(OnShapeChanged);
        sheet.DrawingContainer.InternalShapedChanged += new ObjectChangedEventHandler(OnShapeChanged);
        sheet.DrawingContainer.UIChanging += new EventHandler(OnShapesUIChanging);
        sheet.DrawingContainer.UIChangeComplete += new EventHandler(OnShapesUIChangeComplete);
        sheet.NotesContainer.ContainedObjects.AddNotify((IElementNotify)this);
        sheet.NotesContainer.ContainedObjects.AddDeletedNotify((IElementDeletedNotify)this);
        sheet.NotesContainer.NoteChanged += new ObjectChangedEventHandler(OnNoteChanged);
        sheet.NotesContainer.UIChanging += new EventHandler(OnNotesUIChanging);
        sheet.NotesContainer.UIChangeComplete += new EventHandler(OnNotesUIChangeComplete);
        sheet.ControlContainer.childControlAdded += new ObjectChangedEventHandler(OnChildControlChanged);
        sheet.ControlContainer.childControlRemoved += new ObjectChangedEventHandler(OnChildControlChanged);
        sheet.ControlContainer.childControlChanged += new ObjectChangedEventHandler(OnChildControlChanged);
        sheet.ColumnAdded += new SheetViewEventHandler(OnColumnAdded);
        sheet.ColumnRemoved += new SheetViewEventHandler(OnColumnRemoved);
        sheet.RowAdded += new SheetViewEventHandler(OnRowAdded);
        sheet.RowRemoved += new SheetViewEventHandler(OnRowRemoved);
        RalraNo spread = sheet.GetFirstOwner();
        if (spread != null && !this.attachedSpreads.Contains(spread))
        {
            spread.AutoFilteredColumn += new AutoFilteredColumnEventHandler(OnAutoFilteredColumn);
            this.attachedSpreads.Add(spread);
            spread.Sheets.Changing += new CollectionChangeEventHandler(OnSheetsChanging);
        }
        this.attachedSheets.Add(sheet);
    }

    private void OnNotesUIChanging(object sender, EventArgs e)
    {
        this.isUIChanging = true;
    }

    /// <summary>
    /// Repaints everything queued during the UI change before clearing the flag, so each queued
    /// shape is handled once rather than once per event.
    /// </summary>
    private void OnNotesUIChangeComplete(object sender, EventArgs e)
    {
        FlushPendingRefreshes();
        this.isUIChanging = false;
    }

    /// <summary>
    /// Acts before a data change takes effect. A switch to a data model that supports grouping
    /// detaches the shapes sourced from this sheet. For DataSource or DataMember, a throwaway
    /// DefaultSheetDataModel is filled with the new value and the sheet's current other value, to
    /// test whether the result would have child relations; if so, those shapes are detached too.
    /// InvalidateShape tests the same condition after a change.
    /// </summary>
    private void OnSheetPropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
    {
        if (sender is SheetView)
        {
            if (e.PropertyName.Equals("DataModel") && e.NewValue is IGroupSupport)
            {
                DetachShapes((SheetView)sender, false, true);
                return;
            }
            if (e.PropertyName.Equals("DataSource") || e.PropertyName.Equals("DataMember"))
            {
                SheetView sheet = (SheetView)sender;
                DefaultSheetDataModel model = new DefaultSheetDataModel();
                if (e.PropertyName.Equals("DataSource"))
                {
                    model.DataSource = e.NewValue;
                    model.DataMember = sheet.DataMember;
                }
                else
                {
                    model.DataSource = sheet.DataSource;
                    model.DataMember = (string)e.NewValue;
                }
                if (model.ChildRelationCount > 0)
                {
                    DetachShapes(sheet, false, true);
                }
                // Clears the temporary model's binding before it is dropped.
                model.DataSource = null;
                model.DataMember = null;
                model = null;
            }
        }
    }

    private void OnSheetRemovedFromSpread(object sender, ModelEventArgs e)
    {
        if (sender is SheetView)
        {
            OnSheetRemoved((SheetView)sender);
        }
    }

    /// <summary>
    /// Unlinks shapes from their source. With cacheImage true, only shapes whose source is the
    /// given sheet are unlinked; with it false, every linked shape is unlinked, whatever its sheet.
    /// Each unlinked shape loses its sheet reference and gets a null Formula, with preserveFormula
    /// and shouldCacheImage overridden for that one assignment.
    /// </summary>
    private void DetachShapes(SheetView sheet, bool preserveFormula, bool cacheImage)
    {
        if (this.shapes != null && this.shapes.Count > 0)
        {
            foreach (SpreadCameraShape shape in this.shapes)
            {
                SheetCellRange source = shape.DataSource;
                if (source != null)
                {
                    if ((object)source.SheetView == (object)sheet || !cacheImage)
                    {
                        ReleaseSheetReference(shape.DataSource);
                        bool oldPreserveFormula = shape.preserveFormula;
                        bool oldShouldCacheImage = shape.shouldCacheImage;
                        shape.preserveFormula = preserveFormula;
                        shape.shouldCacheImage = cacheImage;
                        // The finally block restores the shape's own flags even though continue
                        // leaves the try block, so the override lasts only for the Formula reset.
                        try
                        {
                            shape.Formula = null;
                            continue;
                        }
                        finally
                        {
                            shape.preserveFormula = oldPreserveFormula;
                            shape.shouldCacheImage = oldShouldCacheImage;
                        }
                    }
                }
                // A shape without a source keeps its cached image, unless the sheet being detached
                // is the owner sheet itself; then the image is disposed.
                if (source == null && (object)this.OwnerSheet == (object)sheet)
                {
                    shape.DisposeCachedImage();
                }
            }
        }
    }

    /// <summary>
    /// Formulas are preserved in both cases. When another sheet is removed, cacheImage is true, so
    /// only the shapes sourced from it are unlinked and they keep a cached picture. When the owner
    /// sheet is removed, cacheImage is false, so all linked shapes are unlinked and shapes without
    /// a source drop their cached image.
    /// </summary>
    private void OnSheetRemoved(SheetView sheet)
    {
        DetachShapes(sheet, true, !((object)this.OwnerSheet == (object)sheet));
    }

    /// <summary>
    /// Handles removals from the owner's sheet collection, where the element may be one SheetView
    /// or an array of them. Other actions and other element types are ignored.
    /// </summary>
    private void OnSheetsChanging(object sender, CollectionChangeEventArgs e)
    {
        if (sender is SheetViewCollection && e.Action == CollectionChangeAction.Remove)
        {
            List<SheetView> removedSheets = new List<SheetView>();
            if (e.Element is SheetView)
            {
                removedSheets.Add((SheetView)e.Element);
            }
            else if (e.Element is SheetView[])
            {
                removedSheets.AddRange((SheetView[])e.Element);
            }
            foreach (SheetView sheet in removedSheets)
            {
                OnSheetRemoved(sheet);
            }
        }
    }

    /// <summary>
    /// Changes to preview rows or to the row or column index mappings invalidate the whole sheet
    /// with resizing. A background image change invalidates the whole sheet without resizing. The
    /// all -1 range is what each of these sheet-wide calls passes.
    /// </summary>
    private void OnSheetPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
    {
        if (e.PropertyName.StartsWith("PreviewRowInfo"))
        {
            InvalidateShapes(sender, new CellRange(-1, -1, -1, -1), true, false, false);
            return;
        }
        if (e.PropertyName.StartsWith("rowIndexes"))
        {
            InvalidateShapes(sender, new CellRange(-1, -1, -1, -1), true, false, false);
            return;
        }
        if (e.PropertyName.StartsWith("columnIndexes"))
        {
            InvalidateShapes(sender, new CellRange(-1, -1, -1, -1), true, false, false);
            return;
        }
        if (e.PropertyName.Equals("BackgroundImage") || e.PropertyName.Equals("BackgroundImageLayout"))
        {
            InvalidateShapes(sender, new CellRange(-1, -1, -1, -1), false, false, false);
        }
    }

    /// <summary>
    /// Invalidates the updated block with resizing and repaints at once, ignoring isUIChanging.
    /// </summary>
    private void OnAppearanceItemsUpdated(object sender, SheetViewEventArgs e)
    {
        InvalidateShapes(sender, new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount), true, false, false);
    }

    /// <summary>
    /// Span changes also make InvalidateShape refresh the captured source of each affected shape.
    /// </summary>
    private void OnCellSpanChanged(object sender, SheetSpanModelEventArgs e)
    {
        InvalidateShapes(sender, new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount), true, false, true);
    }

    /// <summary>
    /// The owner raises this event, not the sheet, so sender is replaced with the filtered sheet;
    /// otherwise the SheetView check in InvalidateShapes would not pass.
    /// </summary>
    private void OnAutoFilteredColumn(object sender, AutoFilteredColumnEventArgs e)
    {
        if (sender is RalraNo)
        {
            sender = e.Sheet;
            CellRange range = new CellRange(-1, -1, -1, -1);
            InvalidateShapes(sender, range, true, this.isUIChanging, false);
        }
    }

    /// <summary>
    /// Shifts or shrinks each source range on this sheet to follow deleted rows, and removes from
    /// the owner any shape whose source rows are all deleted. Example with source rows 5–9 (Row 5,
    /// RowCount 5): deleting rows 1–2 moves it to Row 3. Deleting rows 3–6 leaves Row 3, RowCount
    /// 3. Deleting rows 7–12 trims it to RowCount 2. Deleting rows 6–7 gives RowCount 3. Deleting
    /// from row 10 onward leaves it unchanged.
    /// </summary>
    private void OnRowRemoved(object sender, SheetViewEventArgs e)
    {
        if (sender is SheetView)
        {
            SheetView sheet = (SheetView)sender;
            List<SpreadCameraShape> toRemove = new List<SpreadCameraShape>();
            foreach (SpreadCameraShape shape in this.shapes)
            {
                SheetCellRange source = shape.DataSource;
                if (source != null && (object)source.SheetView == (object)sheet)
                {
                    CellRange removed = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    CellRange range = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
                    // Only a deletion that starts before the range's end can affect the range.
                    if (removed.Row < range.Row + range.RowCount)
                    {
                        if (removed.Row <= range.Row)
                        {
                            if (removed.Row + removed.RowCount <= range.Row)
                            {
                                range.Row -= removed.RowCount;
                            }
                            else if (removed.Row + removed.RowCount >= range.Row + range.RowCount)
                            {
                                // The deletion covers the whole source, so the shape is marked for
                                // removal.
                                range = null;
                            }
                            else
                            {
                                // The deletion overlaps the top of the range. The surviving rows
                                // start where the deletion began, and only the part of the
                                // deletion inside the range reduces RowCount.
                                range.RowCount -= removed.RowCount - (range.Row - removed.Row);
                                range.Row = removed.Row;
                            }
                        }
                        else if (range.Row + range.RowCount <= removed.Row + removed.RowCount)
                        {
                            // The deletion runs past the range's end, so only the rows above the
                            // deletion are kept.
                            range.RowCount = removed.Row - range.Row;
                        }
                        else
                        {
                            range.RowCount -= removed.RowCount;
                        }
                        if (range == null)
                        {
                            toRemove.Add(shape);
                        }
                        else
                        {
                            shape.DataSource = new SheetCellRange(sheet, range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                }
            }
            // Shapes are removed after the walk over shapes, and only when the owner sheet and its
            // container exist.
            if (this.OwnerSheet != null && (object)this.OwnerSheet.DrawingContainer != null)
            {
                foreach (SpreadCameraShape shape in toRemove)
                {
                    this.OwnerSheet.DrawingContainer.RemoveShape(shape.Name);
                }
            }
        }
    }

    /// <summary>
    /// Rows inserted at or above the source's first row push it down; rows inserted inside it make
    /// it taller; rows inserted below it change nothing. Example with Row 5, RowCount 5: two rows
    /// at 5 give Row 7, two rows at 7 give RowCount 7, and rows inserted at 10 change nothing.
    /// </summary>
    private void OnRowAdded(object sender, SheetViewEventArgs e)
    {
        if (sender is SheetView)
        {
            SheetView sheet = (SheetView)sender;
            foreach (SpreadCameraShape shape in this.shapes)
            {
                SheetCellRange source = shape.DataSource;
                if (source != null && (object)source.SheetView == (object)sheet)
                {
                    CellRange added = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    CellRange range = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
                    if (added.Row < range.Row + range.RowCount)
                    {
                        if (added.Row <= range.Row)
                        {
                            range.Row += added.RowCount;
                        }
                        else
                        {
                            range.RowCount += added.RowCount;
                        }
                        shape.DataSource = new SheetCellRange(sheet, range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Column counterpart of OnRowRemoved, applying the same shift, trim and removal rules to
    /// Column and ColumnCount. Example with columns 2–4 (Column 2, ColumnCount 3): deleting column
    /// 0 gives Column 1, and deleting columns 1–3 leaves Column 1, ColumnCount 1.
    /// </summary>
    private void OnColumnRemoved(object sender, SheetViewEventArgs e)
    {
        if (sender is SheetView)
        {
            SheetView sheet = (SheetView)sender;
            List<SpreadCameraShape> toRemove = new List<SpreadCameraShape>();
            foreach (SpreadCameraShape shape in this.shapes)
            {
                SheetCellRange source = shape.DataSource;
                if (source != null && (object)source.SheetView == (object)sheet)
                {
                    CellRange removed = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    CellRange range = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
                    if (removed.Column < range.Column + range.ColumnCount)
                    {
                        if (removed.Column <= range.Column)
                        {
                            if (removed.Column + removed.ColumnCount <= range.Column)
                            {
                                range.Column -= removed.ColumnCount;
                            }
                            else if (removed.Column + removed.ColumnCount >= range.Column + range.ColumnCount)
                            {
                                range = null;
                            }
                            else
                            {
                                range.ColumnCount -= removed.ColumnCount - (range.Column - removed.Column);
                                range.Column = removed.Column;
                            }
                        }
                        else if (range.Column + range.ColumnCount <= removed.Column + removed.ColumnCount)
                        {
                            range.ColumnCount = removed.Column - range.Column;
                        }
                        else
                        {
                            range.ColumnCount -= removed.ColumnCount;
                        }
                        if (range == null)
                        {
                            toRemove.Add(shape);
                        }
                        else
                        {
                            shape.DataSource = new SheetCellRange(sheet, range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                }
            }
            if (this.OwnerSheet != null && (object)this.OwnerSheet.DrawingContainer != null)
            {
                foreach (SpreadCameraShape shape in toRemove)
                {
                    this.OwnerSheet.DrawingContainer.RemoveShape(shape.Name);
                }
            }
        }
    }

    /// <summary>
    /// Column counterpart of OnRowAdded. Columns inserted at or left of the source shift it right,
    /// and columns inserted inside it widen it.
    /// </summary>
    private void OnColumnAdded(object sender, SheetViewEventArgs e)
    {
        if (sender is SheetView)
        {
            SheetView sheet = (SheetView)sender;
            foreach (SpreadCameraShape shape in this.shapes)
            {
                SheetCellRange source = shape.DataSource;
                if (source != null && (object)source.SheetView == (object)sheet)
                {
                    CellRange added = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    CellRange range = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
                    if (added.Column < range.Column + range.ColumnCount)
                    {
                        if (added.Column <= range.Column)
                        {
                            range.Column += added.ColumnCount;
                        }
                        else
                        {
                            range.ColumnCount += added.ColumnCount;
                        }
                        shape.DataSource = new SheetCellRange(sheet, range.Row, range.Column, range.RowCount, range.ColumnCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A child control was added, removed or changed. Its new and old cell locations are both
    /// invalidated, because shapes picturing either place must be repainted. There is no resize,
    /// and the repaint is deferred while a UI change is in progress.
    /// </summary>
    private void OnChildControlChanged(object sender, ObjectChangedEventArgs e)
    {
        if (sender is SpreadChildControlContainer)
        {
            if (e.NewLocator != null || e.OldLocator != null)
            {
                SpreadChildControlContainer container = (SpreadChildControlContainer)sender;
                CellRange range = e.NewLocator;
                if (range != null)
                {
                    InvalidateShapes(container.SheetView, range, false, this.isUIChanging, false);
                }
                range = e.OldLocator;
                if (range != null)
                {
                    InvalidateShapes(container.SheetView, range, false, this.isUIChanging, false);
                }
            }
        }
    }

    /// <summary>
    /// Notes get the same invalidation of old and new locations as child controls.
    /// </summary>
    private void OnNoteChanged(object sender, ObjectChangedEventArgs e)
    {
        if (!(sender is SpreadNotesContainer))
        {
            return;
        }
        if (e.NewLocator != null || e.OldLocator != null)
        {
            SpreadNotesContainer container = (SpreadNotesContainer)sender;
            CellRange range = e.NewLocator;
            if (range != null)
            {
                InvalidateShapes(container.SheetView, range, false, this.isUIChanging, false);
            }
            range = e.OldLocator;
            if (range != null)
            {
                InvalidateShapes(container.SheetView, range, false, this.isUIChanging, false);
            }
        }
    }

    private void OnShapesUIChangeComplete(object sender, EventArgs e)
    {
        FlushPendingRefreshes();
        this.isUIChanging = false;
    }

    private void OnShapesUIChanging(object sender, EventArgs e)
    {
        this.isUIChanging = true;
    }

    /// <summary>
    /// Drops each shape's sheet reference and clears its Formula. The list itself is left for the
    /// caller to clear.
    /// </summary>
    private void ReleaseAllShapes()
    {
        if (this.shapes != null)
        {
            foreach (SpreadCameraShape shape in this.shapes)
            {
                ReleaseSheetReference(shape.DataSource);
                shape.Formula = null;
            }
        }
    }

    /// <summary>
    /// Lowers the sheet's count and unhooks the sheet when the count reaches zero. DetachSheet also
    /// removes the entry, so a count never goes below zero. Null ranges, ranges without a sheet,
    /// and sheets with no entry are ignored.
    /// </summary>
    internal void ReleaseSheetReference(SheetCellRange range)
    {
        if (range != null && range.SheetView != null)
        {
            SheetView sheet = range.SheetView;
            int count = -1;
            if (this.sheetReferenceCounts.ContainsKey(sheet))
            {
                count = this.sheetReferenceCounts[sheet] - 1;
                this.sheetReferenceCounts[sheet] = count;
                if (count == 0)
                {
                    DetachSheet(sheet);
                }
            }
        }
    }

    /// <summary>
    /// Undoes AttachSheet. Unsubscribing with newly built delegates works because delegates with
    /// the same target and method compare equal. The owner's handlers are removed only when no
    /// remaining attached sheet has the same owner, so the owner's other linked sheets still get
    /// filter and sheet-removal events.
    /// </summary>
    private void DetachSheet(SheetView sheet)
    {
        sheet.RemovedFromSpread -= new ActionHandler(OnSheetRemovedFromSpread);
        sheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
        sheet.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(OnSheetPropertyChanging);
        sheet.CellChanged -= new SheetViewEventHandler(OnSheetChanged);
        sheet.Changed -= new SheetViewEventHandler(OnSheetChanged);
        sheet.ColumnChanged -= new SheetViewEventHandler(OnSheetChanged);
        sheet.RowChanged -= new SheetViewEventHandler(OnSheetChanged);
        sheet.CellSpanChanged -= new SheetSpanModelEventHandler(OnCellSpanChanged);
        sheet.AppearanceItemsUpdated -= new SheetViewEventHandler(OnAppearanceItemsUpdated);
        sheet.DrawingContainer.ShapeAdded -= new ObjectChangedEventHandler(OnShapeChanged);
        sheet.DrawingContainer.ShapeRemoved -= new ObjectChangedEventHandler(OnShapeChanged);
        sheet.DrawingContainer.InternalShapedChanged -= new ObjectChangedEventHandler(OnShapeChanged);
        sheet.DrawingContainer.UIChanging -= new EventHandler(OnShapesUIChanging);
        sheet.DrawingContainer.UIChangeComplete -= new EventHandler(OnShapesUIChangeComplete);
        sheet.NotesContainer.ContainedObjects.RemoveNotify((IElementNotify)this);
        sheet.NotesContainer.ContainedObjects.RemoveDeletedNotify((IElementDeletedNotify)this);
        sheet.NotesContainer.NoteChanged -= new ObjectChangedEventHandler(OnNoteChanged);
        sheet.NotesContainer.UIChanging -= new EventHandler(OnNotesUIChanging);
        sheet.NotesContainer.UIChangeComplete -= new EventHandler(OnNotesUIChangeComplete);
        sheet.ControlContainer.childControlAdded -= new ObjectChangedEventHandler(OnChildControlChanged);
        sheet.ControlContainer.childControlRemoved -= new ObjectChangedEventHandler(OnChildControlChanged);
        sheet.ControlContainer.childControlChanged -= new ObjectChangedEventHandler(OnChildControlChanged);
        sheet.ColumnAdded -= new SheetViewEventHandler(OnColumnAdded);
        sheet.ColumnRemoved -= new SheetViewEventHandler(OnColumnRemoved);
        sheet.RowAdded -= new SheetViewEventHandler(OnRowAdded);
        sheet.RowRemoved -= new SheetViewEventHandler(OnRowRemoved);
        if (this.attachedSheets.Contains(sheet))
        {
            this.attachedSheets.Remove(sheet);
        }
        this.sheetReferenceCounts.Remove(sheet);
        RalraNo spread = sheet.GetFirstOwner();
        if (spread != null)
        {
            bool unused = true;
            foreach (SheetView attached in this.attachedSheets)
            {
                if ((object)attached.GetFirstOwner() == (object)spread)
                {
                    unused = false;
                    break;
                }
            }
            if (unused)
            {
                this.attachedSpreads.Remove(spread);
                spread.AutoFilteredColumn -= new AutoFilteredColumnEventHandler(OnAutoFilteredColumn);
                spread.Sheets.Changing -= new CollectionChangeEventHandler(OnSheetsChanging);
            }
        }
    }

    /// <summary>
    /// Resizes only the shapes that still have a DataSource.
    /// </summary>
    internal void RefreshLinkedShapes()
    {
        foreach (SpreadCameraShape shape in this.shapes)
        {
            if (shape.DataSource != null)
            {
                shape.RefreshSize(true);
            }
        }
    }

    /// <summary>
    /// Walks from the end so that removing the current item does not shift the items still to be
    /// visited; the list is empty afterwards. Remove finds the item at this index because
    /// InvalidateShape never queues a shape twice.
    /// </summary>
    private void FlushPendingRefreshes()
    {
        for (int index = this.pendingShapes.Count - 1; index > -1; index--)
        {
            SpreadCameraShape shape = this.pendingShapes[index];
            this.pendingShapes.Remove(shape);
            RefreshShapeBounds(shape);
        }
    }

    /// <summary>
    /// Repaints the shape's area. At zoom 1 it uses the plain rectangle; otherwise it rounds the
    /// zoomed rectangle's values to whole numbers, so a width of 10.4 becomes 10.
    /// </summary>
    private void RefreshShapeBounds(SpreadCameraShape shape)
    {
        if (shape.ZoomFactor == 1f)
        {
            shape.InvalidateBounds(shape.Rectangle);
            return;
        }
        shape.InvalidateBounds(System.Drawing.Rectangle.Round(shape.ZoomedRectangle));
    }

    /// <summary>
    /// A shape was added, removed or changed in a drawing container. Its new and old anchor ranges
    /// are invalidated, as in the note and control handlers.
    /// </summary>
    private void OnShapeChanged(object sender, ObjectChangedEventArgs e)
    {
        if (!(sender is SpreadShapesContainer))
        {
            return;
        }
        SpreadShapesContainer container = (SpreadShapesContainer)sender;
        if (e.NewLocator != null || e.OldLocator != null)
        {
            CellRange range = e.NewLocator;
            if (range != null)
            {
                InvalidateShapes(container.SheetView, range, false, this.isUIChanging, false);
            }
            range = e.OldLocator;
            if (range != null)
            {
                InvalidateShapes(container.SheetView, range, false, this.isUIChanging, false);
            }
        }
    }

    /// <summary>
    /// Builds one cell range for each viewport pane of the owner sheet; any other sheet gives an
    /// empty list. Pane indices start at -1 when leading rows or columns are frozen, and otherwise
    /// at 0. The loop's upper bound is 2 when trailing rows or columns are frozen, and otherwise 1.
    /// Example: frozen leading rows and frozen trailing columns give row panes -1 and 0 and column
    /// panes 0 and 1, so four ranges.
    /// </summary>
    private List<CellRange> GetVisibleRanges(SpreadView view, SheetView sheet)
    {
        List<CellRange> ranges = new List<CellRange>();
        if ((object)sheet == (object)this.OwnerSheet)
        {
            int firstRowPane = 0;
            int lastRowPane = 1;
            if (sheet.FrozenRowCount > 0)
            {
                firstRowPane = -1;
            }
            if (sheet.FrozenTrailingRowCount > 0)
            {
                lastRowPane = 2;
            }
            int firstColumnPane = 0;
            int lastColumnPane = 1;
            if (sheet.FrozenColumnCount > 0)
            {
                firstColumnPane = -1;
            }
            if (sheet.FrozenTrailingColumnCount > 0)
            {
                lastColumnPane = 2;
            }
            for (int rowPane = firstRowPane; rowPane < lastRowPane; rowPane++)
            {
                int topRow = view.GetViewportTopRow(rowPane);
                int bottomRow = view.GetViewportBottomRow(rowPane);
                for (int columnPane = firstColumnPane; columnPane < lastColumnPane; columnPane++)
                {
                    int leftColumn = view.GetViewportLeftColumn(columnPane);
                    int rightColumn = view.GetViewportRightColumn(columnPane);
                    // A top row of 10 and a bottom row of 29 give RowCount 29 - 10 + 1 = 20;
                    // columns are computed the same way.
                    CellRange range = new CellRange(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
                    ranges.Add(range);
                }
            }
        }
        return ranges;
    }

    /// <summary>
    /// Entry point for the handlers. sender must be a SheetView, the sheet where the change
    /// happened. Nothing happens without an owner, or when the owner's drawing container or this
    /// manager has no shapes. Visible panes are computed once for the active sheet and shared by
    /// all shapes. When the active sheet is not the owner sheet the list is empty, so shapes are
    /// still resized but not repainted.
    /// </summary>
    internal void InvalidateShapes(object sender, CellRange range, bool resize, bool deferRefresh, bool updateSource)
    {
        if (sender is SheetView)
        {
            RalraNo spread = GetSpread();
            if (spread == null)
            {
                return;
            }
            SpreadShapesContainer container = this.OwnerSheet.DrawingContainer;
            if ((object)container != null && container.Count > 0 && this.shapes != null && this.shapes.Count > 0)
            {
                SheetView activeSheet = spread.ActiveSheet;
                SpreadView view = spread.GetRootWorkbook();
                List<CellRange> visibleRanges = GetVisibleRanges(view, activeSheet);
                foreach (SpreadCameraShape shape in this.shapes)
                {
                    InvalidateShape(activeSheet, shape, (SheetView)sender, container, range, visibleRanges, deferRefresh, resize, updateSource);
                }
            }
        }
    }

    /// <summary>
    /// Handles one shape, which must have a captured source on the changed sheet. If that sheet has
    /// child relations or a grouping data model, all shapes sourced from it are unlinked instead.
    /// When the source meets the changed range, the captured source is refreshed if requested and
    /// the size is updated. The shape is then repainted or queued only if its anchor lies in a
    /// visible pane.
    /// </summary>
    private void InvalidateShape(SheetView activeSheet, SpreadCameraShape shape, SheetView sheet, SpreadShapesContainer container, CellRange range, List<CellRange> visibleRanges, bool deferRefresh, bool resize, bool updateSource)
    {
        SheetCellRange source = shape.CapturedSource;
        if (source == null || (object)source.SheetView != (object)sheet)
        {
            return;
        }
        if (source.SheetView.ChildRelationCount > 0 || (object)source.SheetView.DataModel is IGroupSupport)
        {
            DetachShapes(source.SheetView, false, true);
            return;
        }
        CellRange sourceRange = new CellRange(source.Row, source.Column, source.RowCount, source.ColumnCount);
        if (sourceRange.Intersects(range))
        {
            ShapeAnchor anchor = container.GetShapeAnchorById(shape.UniqueIdentifier);
            // The anchor's end minus its start is used as the count, and this block is compared
            // against the visible panes.
            CellRange shapeRange = new CellRange(anchor.Row, anchor.Column, anchor.EndRow - anchor.Row, anchor.EndColumn - anchor.Column);
            if (updateSource)
            {
                shape.UpdateCapturedSource();
            }
            shape.UpdateSizeAndDiagonal(resize, sheet, range.Row, range.Column, range.RowCount, range.ColumnCount);
            if ((object)activeSheet == (object)this.OwnerSheet && visibleRanges.Count > 0)
            {
                foreach (CellRange visible in visibleRanges)
                {
                    if (visible.Intersects(shapeRange))
                    {
                        // While deferring, a shape is queued only once; finding it already queued
                        // ends the loop. Either way, the shape is repainted at most once per call.
                        if (deferRefresh)
                        {
                            if (this.pendingShapes.Contains(shape))
                            {
                                break;
                            }
                            this.pendingShapes.Add(shape);
                            return;
                        }
                        RefreshShapeBounds(shape);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles cell, row, column and sheet changes. A -1 row or column stands for a whole column or
    /// row, which forces a resize and a refresh of the captured source. Otherwise a resize is
    /// forced when the owner allows cell overflow or the block contains merged cells. With overflow
    /// allowed the whole sheet is invalidated, because text may spill outside the changed cells.
    /// Example: e.Row -1 and e.Column 3 make resize and updateSource both true.
    /// </summary>
    private void OnSheetChanged(object sender, SheetViewEventArgs e)
    {
        CellRange range = new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount);
        bool resize = e.Row == -1 || e.Column == -1;
        if (sender is SheetView)
        {
            SheetView sheet = (SheetView)sender;
            RalraNo spread = sheet.GetFirstOwner();
            bool allowOverflow = spread != null ? spread.AllowCellOverflow : false;
            if (!resize)
            {
                resize = allowOverflow || sheet.HasMergedCells(new CellRange(e.Row, e.Column, e.RowCount, e.ColumnCount));
            }
            if (allowOverflow)
            {
                range = new CellRange(-1, -1, -1, -1);
            }
        }
        InvalidateShapes(sender, range, resize, this.isUIChanging, e.Row == -1 || e.Column == -1);
    }

    /// <summary>
    /// Shapes waiting to be repainted until the current UI change completes; it holds no
    /// duplicates.
    /// </summary>
    private List<SpreadCameraShape> pendingShapes = new List<SpreadCameraShape>();
    /// <summary>
    /// Sheets whose events are currently hooked.
    /// </summary>
    private List<SheetView> attachedSheets = new List<SheetView>();
    /// <summary>
    /// Owners whose filter and sheet-collection events are hooked, with one entry per owner.
    /// </summary>
    private List<RalraNo> attachedSpreads = new List<RalraNo>();
    /// <summary>
    /// The number of tracked shapes whose DataSource names each sheet. An entry exists only while
    /// its count is above zero.
    /// </summary>
    private Dictionary<SheetView, int> sheetReferenceCounts = new Dictionary<SheetView, int>();
    /// <summary>
    /// Every camera shape the manager tracks, linked or not.
    /// </summary>
    private List<SpreadCameraShape> shapes = new List<SpreadCameraShape>();

    /// <summary>
    /// Only records the owner sheet. Sheets are hooked later, as shapes with sources are added.
    /// </summary>
    public CameraShapeManager(SheetView sheet)
    {
        this.OwnerSheet = sheet;
    }

    /// <summary>
    /// A note was added to an attached sheet's note collection; its cells are invalidated on its
    /// own sheet.
    /// </summary>
    public void ElementNotify(object sender, object element)
    {
        if (element is CellNote)
        {
            CellNote note = (CellNote)element;
            InvalidateShapes(note.Sheet, note.CellRange, false, this.isUIChanging, false);
        }
    }

    public void ElementDeletedNotify(object sender, object element)
    {
        if (element is CellNote)
        {
            CellNote note = (CellNote)element;
            InvalidateShapes(note.Sheet, note.CellRange, false, this.isUIChanging, false);
        }
    }

    /// <summary>
    /// Releases all references and unhooks the sheets before nulling the collections. No other
    /// member should be called afterwards, because the lists are gone.
    /// </summary>
    public void Dispose()
    {
        ResetState();
        this.pendingShapes = null;
        this.attachedSheets = null;
        this.sheetReferenceCounts = null;
        this.shapes = null;
        this.OwnerSheet = null;
    }

    /// <summary>
    /// A shape that is already tracked is ignored, so its sheet is counted only once.
    /// </summary>
    public void AddShape(SpreadCameraShape shape)
    {
        if (!this.shapes.Contains(shape))
        {
            this.shapes.Add(shape);
            AddSheetReference(shape.DataSource);
        }
    }

    /// <summary>
    /// Stops tracking the shape and releases the reference for its current DataSource, which may
    /// unhook that sheet.
    /// </summary>
    public void RemoveShape(SpreadCameraShape shape)
    {
        if (this.shapes.Contains(shape))
        {
            this.shapes.Remove(shape);
            ReleaseSheetReference(shape.DataSource);
        }
    }
}
