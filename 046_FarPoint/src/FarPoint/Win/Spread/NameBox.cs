/*
 * Keeps a combo-box name box in step with an attached spreadsheet control and turns what the user
 * types into navigation, renaming or new defined names. Attach stores the spreadsheet, wires
 * spreadsheet, sheet and UI-manager events, and fills the drop-down with the sorted defined names
 * followed by the tables. Selection, active-cell, shape and sheet events all end in
 * SetTextSilently, which shows an A1 or R1C1 address, a matching name, a shape name or a live "R x
 * C" size. When the user presses Enter or picks an item, ApplyNameCore resolves the text as a
 * reference, the row/column shortcut "R"/"C", a shape name or a new defined name. The Win32 edit
 * child is wrapped for text alignment and hover relaying, and flat style repaints the drop-down
 * arrow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using CalcParser = FarPoint.CalcEngine.Parser;
using GcParser = FarPoint.Win.Spread.Model.Parser;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Implements the name box control for the Spread control.
    /// </summary>
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [DesignerAttribute("GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxDesigner, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [LicenseProvider(typeof(GrapeCity.Common.SpreadLicenseProvider))]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(RalraNo), "NameBox.png")]
    [FpDescription("NameBox")]
    public class NameBox : ComboBox
    {
        /// <summary>
        /// The attached spreadsheet control; null until Attach runs and again after Detach, so
        /// handlers that read it assume the box is attached.
        /// </summary>
        private RalraNo _spread;

        /// <summary>
        /// Drop-down items: sorted defined names, then tables, rebuilt by RebuildNameList and also
        /// searched by FindMatchingName to show a name instead of an address.
        /// </summary>
        private List<object> _nameItems;
        /// <summary>
        /// True between OnDropDown and OnDropDownClosed; while set, OnSelectedItemChanged does not
        /// apply the highlighted item.
        /// </summary>
        private bool _droppedDown = false;
        /// <summary>
        /// Raised while the code itself writes Text or SelectedIndex so OnSelectedItemChanged
        /// ignores the resulting SelectedIndexChanged instead of treating it as a user pick.
        /// </summary>
        private bool _updatingText = false;
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsFocus { get { return _is_focus; } }
        /// <summary>
        /// Tracks keyboard focus, set in OnGotFocus and cleared in OnLostFocus, and exposed
        /// read-only through IsFocus.
        /// </summary>
        private bool _is_focus = false;

        //Opt-208143 Name box intelli-sense completion doesn't work
        private bool _fixIntellisense = false;

        /// <summary>
        /// Win32 edit-control alignment style bits; ES_LEFT is zero, so left alignment is the
        /// absence of the center and right bits.
        /// </summary>
        private const int EsCenter = 1;
        private const int EsLeft = 0;
        private const int EsRight = 2;
        private const int GW_CHILD = 5;
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        /// <summary>
        /// Cached style word of the edit child; zero means it has not been read yet, so the
        /// WindowStyle getter fetches it again.
        /// </summary>
        private int _cachedWindowStyle;
        private HoverWindow _nativeWindow;
        /// <summary>
        /// Handle of the combo box's inner edit window, found lazily by EditHandle; reset to zero
        /// whenever alignment or direction changes.
        /// </summary>
        private IntPtr _handle;
        /// <summary>
        /// Last text the box accepted; Escape, focus loss and the deferred restore after a pick put
        /// this back so half-typed input is dropped.
        /// </summary>
        private string _committedText = "";

        /// <summary>
        /// License validation runs unless the calling assembly is the matching design assembly, as
        /// decided by IsDesignAssembly.
        /// </summary>
        public NameBox()
        {
            if (!IsDesignAssembly(Assembly.GetCallingAssembly()))
            {
                GrapeCity.Common.SpreadLicenseProvider.ValidateLicense(this, GetType());
            }
            // Flat style needs user paint because WndProc draws the drop-down arrow itself in that
            // style.
            if (FlatStyle == FlatStyle.Flat)
            {
                SetStyle(ControlStyles.UserPaint, true);
            }
            // Caps typed input at 255 characters.
            MaxLength = 255;
        }

        /// <summary>
        /// Subscribes to the spreadsheet's editing, input, name, table, selection and sheet events,
        /// then to the box's own events and the UI manager; nothing is wired in design mode.
        /// DetachEvents must undo every subscription made here.
        /// </summary>
        internal void AttachEvents()
        {
            if (!DesignMode)
            {
                if (_spread != null)
                {
                    _spread.EditModeOn += new System.EventHandler(OnEditModeOn);
                    _spread.EditModeOff += new System.EventHandler(OnEditModeOff);
                    _spread.KeyUp += new KeyEventHandler(OnSpreadKeyUp);
                    _spread.MouseUp += new MouseEventHandler(OnSpreadMouseUp);
                    _spread.CustomNameChanged += new CustomNameEventHandle(RebuildNameList);
                    _spread.TableChanged += new TableChangedEventHandler(OnTableChanged);
                    _spread.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged);
                    _spread.SelectionChanging += new SelectionChangingEventHandler(OnSelectionChanging);
                    _spread.ActiveSheetChanging += new ActiveSheetChangingEventHandler(OnActiveSheetChanging);
                    _spread.ActiveSheetChanged += new System.EventHandler(OnActiveSheetChanged);
                    _spread.CellClick += new CellClickEventHandler(OnCellClick);

                    // Both calls pass null arguments; RebuildNameList treats a null argument as a
                    // full rebuild and OnTableChanged only forwards to it.
                    RebuildNameList(null, null);//init name list
                    OnTableChanged(null, null);//set table name action
                    // Sheet-level handlers go on the current active sheet only;
                    // OnActiveSheetChanging and OnActiveSheetChanged move them when the active
                    // sheet switches.
                    if (_spread.SheetCount > 0 && _spread.ActiveSheet != null)
                    {
                        _spread.ActiveSheet.ReferenceStyleChanged += new ReferenceStyleEventHandle(OnReferenceStyleChanged);
                        _spread.ActiveSheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
                        UpdateSelectionText(_spread.ActiveSheet.GetSelection(0));
                    }
                }
                SelectedIndexChanged += new EventHandler(OnSelectedItemChanged);
                KeyDown += new KeyEventHandler(OnNameBoxKeyDown);

                HookUIManager();
            }
        }

        /// <summary>
        /// Raised by SetDataSource while DataSource is replaced, so the SelectedIndexChanged that
        /// rebinding raises is not taken as a user pick.
        /// </summary>
        private bool _updatingDataSource = false;
        /// <summary>
        /// Set when the box is showing a provisional size or a Ctrl/header selection; the next
        /// mouse-up or Shift key-up uses it to redraw the final address.
        /// </summary>
        private bool _showIntellisense = false;

        /// <summary>
        /// The box stays disabled for the whole time a cell is being edited, and OnEditModeOff
        /// turns it back on.
        /// </summary>
        private void OnEditModeOff(object sender, EventArgs e)
        {
            Enabled = true;
        }

        private void OnEditModeOn(object sender, EventArgs e)
        {
            Enabled = false;
        }

        /// <summary>
        /// Reports whether any drawing object is selected on the editing sheet. The out shape is
        /// set only when exactly one object (or exactly one selected child of a composite) is
        /// chosen; with several selected it returns true and a null shape, which callers show as
        /// empty text.
        /// </summary>
        private bool TryGetSelectedShape(SpreadView spreadView, out GrapeCity.Spreadsheet.Drawing.Shape selectedShape)
        {
            selectedShape = null;
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing sheetDrawing = _spread.ActiveView.EditingSheetView?.Worksheet.Drawing;
            // Without a drawing layer, or when IsNotPinned returns false, no shape can be selected
            // here.
            if (sheetDrawing == null || !spreadView.IsNotPinned())
                return false;

            // ShapeEditingData.EditingType
            if (sheetDrawing.ShapeEditingData != null
                && sheetDrawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.SelectDrawingObject)
            {
                selectedShape = sheetDrawing.ShapeEditingData.TargetPicture;
                return true;
            }

            GrapeCity.Spreadsheet.Drawing.Shape[] shapes = sheetDrawing.SelectedDrawingObjects;

            if (shapes == null)
                return false;

            if (shapes.Length == 1)
                selectedShape = shapes[0];

            // For a composite shape, one selected child replaces the parent; several selected
            // children clear the out value, while no selected children leave the parent.
            if (selectedShape is GrapeCity.Spreadsheet.Drawing.ICompositeShape compositeShape)
            {
                var childShape = compositeShape.GetSelectedChilds();
                if (childShape != null)
                {
                    if (childShape.Length > 1)
                    {
                        selectedShape = null;
                    }
                    else if (childShape.Length == 1)
                    {
                        selectedShape = childShape[0] as GrapeCity.Spreadsheet.Drawing.Shape;
                    }
                }
            }

            return shapes.Length != 0;
        }

        /// <summary>
        /// Listens to the UI manager: a shape selection shows the shape name, while worksheet
        /// selection, cell comment and sheet activation changes redraw the address from the active
        /// selection; the enabled state is rechecked for every event.
        /// </summary>
        private void OnUIStateChanged(object sender, GrapeCity.Spreadsheet.UI.StateEventArgs e)
        {
            if (e is GrapeCity.Spreadsheet.UI.ShapeStateEventArgs doe)
            {
                // Runs only when the state change is a selection and a shape is still selected; a
                // deselection is left to the other state events.
                if (doe.Selection && TryGetSelectedShape(_spread.ActiveView2, out var currentShape))
                {
                    var name = currentShape == null ? "" : currentShape.Name;
                    SetTextSilently(name);
                }
            }
            else if (e is GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs wse)
            {
                if (wse.Selection)
                    RefreshFromActiveSelection();
            }
            else if (e is GrapeCity.Spreadsheet.UI.CellStateEventArgs cse)
            {
                if (cse.Comment)
                    RefreshFromActiveSelection();
            }
            else if (e.Type == GrapeCity.Spreadsheet.UI.StateType.WorksheetActivation)
            {
                RefreshFromActiveSelection();
            }

            UpdateEnabledState();
        }

        /// <summary>
        /// Reacts to shape changes on the active sheet only. With a shape still selected its name
        /// is shown; otherwise a worksheet redraws the address after an add or selection change,
        /// and a chart sheet shows empty text.
        /// </summary>
        private void OnShapeChanged(object sender, GrapeCity.Spreadsheet.Drawing.ShapeEventArgs e)
        {
            var activeSheet = ((GrapeCity.Spreadsheet.Workbook)_spread.AsWorkbook()).ActiveSheet;
            var iSheet = (GrapeCity.Spreadsheet.ISheet)activeSheet;
            // Events raised by other sheets are ignored because the box describes only the active
            // one.
            if (sender != activeSheet)
                return;

            if (TryGetSelectedShape(_spread.ActiveView2, out var currentShape))
            {
                var name = currentShape == null ? "" : currentShape.Name;
                SetTextSilently(name);
            }
            else
            {
                switch (iSheet.Type)
                {
                    case GrapeCity.Spreadsheet.WorksheetType.Worksheet:
                        if (e.Type == GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Add ||
                            e.Type == GrapeCity.Spreadsheet.Drawing.ShapeChangeType.SelectionChanged)
                            RefreshFromActiveSelection();
                        break;
                    case GrapeCity.Spreadsheet.WorksheetType.ChartSheet:
                        SetTextSilently(string.Empty);
                        break;
                }
            }

            UpdateEnabledState();
        }

        /// <summary>
        /// Rebuilds the address from the first selection range, or from a 1x1 range at the active
        /// cell when there is none, by replaying it through OnSelectionChanged.
        /// </summary>
        private void RefreshFromActiveSelection()
        {
            if (_spread.ActiveSheet != null && _spread.ActiveSheet.ActiveCell != null)
            {
                var r = _spread.ActiveSheet.GetSelection(0);
                if (r == null)
                    r = new CellRange(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex, 1, 1);
                var e = new SelectionChangedEventArgs(_spread.ActiveView, r);
                OnSelectionChanged(_spread, e);
            }
        }

        /// <summary>
        /// Handles the TableChanged event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">The Event state.</param>
        private void OnTableChanged(object sender, TableChangedEventArgs e)
        {
            RebuildNameList(null, null);
        }

        /// <summary>
        /// An active-cell move uses the forced path, so the text comes from the new cell alone and
        /// not from the whole selection model.
        /// </summary>
        private void OnSheetPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (e.PropertyName == "ActiveCell")
            {
                var r = new CellRange(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex, 1, 1);
                var eventArg = new SelectionChangedEventArgs(_spread.ActiveView, r);
                OnSelectionChangedCore(_spread, eventArg, true);
            }
        }

        /// <summary>
        /// Left clicks outside a modeless dialog set _fixIntellisense, which makes
        /// OnSelectionChangedCore treat header clicks as a provisional size display. The corner
        /// cell becomes the all-minus-one range (whole sheet), a column header a whole-column range
        /// and a row header a whole-row range; a plain cell uses the forced 1x1 path.
        /// </summary>
        private void OnCellClick(object sender, CellClickEventArgs b)
        {
            //Opt-208143 Name box intelli-sense completion doesn't work
            //Pass intelli-sense when user clik the cell
            if (!_spread.ActiveView.IsModelessFormShowing && b.Button == MouseButtons.Left)
            {
                //Opt-223896 Some columns are temporarily unable to be hidden
                _fixIntellisense = true;

                if (b.RowHeader && b.ColumnHeader)
                {
                    var r = new CellRange(-1, -1, -1, -1);
                    var e = new SelectionChangedEventArgs(_spread.ActiveView, r);
                    OnSelectionChanged(_spread, e);
                    return;
                }

                if (b.ColumnHeader)
                {
                    var r = new CellRange(-1, b.Column, -1, 1);
                    var e = new SelectionChangedEventArgs(_spread.ActiveView, r);
                    OnSelectionChanged(_spread, e);
                    return;
                }

                if (b.RowHeader)
                {
                    var r = new CellRange(b.Row, -1, 1, -1);
                    var e = new SelectionChangedEventArgs(_spread.ActiveView, r);
                    OnSelectionChanged(_spread, e);
                    return;
                }

                var r2 = new CellRange(b.Row, b.Column, 1, 1);
                var e2 = new SelectionChangedEventArgs(_spread.ActiveView, r2);
                OnSelectionChangedCore(_spread, e2, true);
            }
        }

        /// <summary>
        /// Mouse-up ends the header-click state. If a provisional size was on display and the left
        /// button is no longer down without Ctrl, the final selection address replaces it.
        /// </summary>
        private void OnSpreadMouseUp(object sender, MouseEventArgs e)
        {
            //Opt-208143 Name box intelli-sense completion doesn't work
            //Pass intelli-sense when user clik the cell
            //Opt-223896 Some columns are temporarily unable to be hidden
            _fixIntellisense = false;

            if (_showIntellisense && ModifierKeys != Keys.Control && MouseButtons != MouseButtons.Left)
            {
                var r = _spread.ActiveSheet.GetSelection(0);
                if (r == null)
                    r = new CellRange(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex, 1, 1);
                var e2 = new SelectionChangedEventArgs(_spread.ActiveView, r);
                OnSelectionChanged(_spread, e2);

                //Reset _showIntellisense
                _showIntellisense = false;
            }
        }

        /// <summary>
        /// A Shift key-up after an extended keyboard selection redraws the final address in the
        /// same way as OnSpreadMouseUp.
        /// </summary>
        private void OnSpreadKeyUp(object sender, KeyEventArgs e)
        {
            //Opt-208143 Name box intelli-sense completion doesn't work
            //Pass intelli-sense when user clik the cell
            if (_showIntellisense && MouseButtons != MouseButtons.Left && (e.KeyData & Keys.ShiftKey) == Keys.ShiftKey)
            {
                var r = _spread.ActiveSheet.GetSelection(0);
                if (r == null)
                    r = new CellRange(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex, 1, 1);
                var e2 = new SelectionChangedEventArgs(_spread.ActiveView, r);
                OnSelectionChanged(_spread, e2);
            }
        }

        /// <summary>
        /// Mirrors AttachEvents; sheet-level handlers are removed only from the sheet that is
        /// active now.
        /// </summary>
        internal void DetachEvents()
        {
            if (!DesignMode)
            {
                if (_spread != null)
                {
                    _spread.EditModeOn -= new System.EventHandler(OnEditModeOn);
                    _spread.EditModeOff -= new System.EventHandler(OnEditModeOff);
                    _spread.KeyUp -= new KeyEventHandler(OnSpreadKeyUp);
                    _spread.MouseUp -= new MouseEventHandler(OnSpreadMouseUp);
                    _spread.CustomNameChanged -= new CustomNameEventHandle(RebuildNameList);
                    _spread.TableChanged -= new TableChangedEventHandler(OnTableChanged);
                    _spread.SelectionChanged -= new SelectionChangedEventHandler(OnSelectionChanged);
                    _spread.SelectionChanging -= new SelectionChangingEventHandler(OnSelectionChanging);
                    _spread.ActiveSheetChanging -= new ActiveSheetChangingEventHandler(OnActiveSheetChanging);
                    _spread.ActiveSheetChanged -= new System.EventHandler(OnActiveSheetChanged);
                    if (_spread.ActiveSheet != null)
                    {
                        _spread.ActiveSheet.ReferenceStyleChanged -= new ReferenceStyleEventHandle(OnReferenceStyleChanged);
                    }
                    _spread.CellClick -= new CellClickEventHandler(OnCellClick);
                    if (_spread.ActiveSheet != null)
                    {
                        _spread.ActiveSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
                    }
                }
                SelectedIndexChanged -= new EventHandler(OnSelectedItemChanged);
                KeyDown -= new KeyEventHandler(OnNameBoxKeyDown);

                UnhookUIManager();
            }
        }

        /// <summary>
        /// Disposing detaches from the spreadsheet first, so no event from it reaches a disposed
        /// box.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Detach();
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds formula text for the given ranges: each range is widened over merged cells, made
        /// a single-cell or range expression, and joined with the union operator in order. With an
        /// empty array the active cell is used. The text is unparsed relative to row 0, column 0 in
        /// the sheet's A1 or R1C1 style, with every "$?" sequence removed.
        /// </summary>
        private string GetSelectionFormula(CellRange[] cs)
        {
            FarPoint.CalcEngine.Expression expr = null, expr1 = null;
            if (_spread == null)
                return string.Empty;
            SheetView sheet = _spread.ActiveSheet;
            if (sheet != null)
            {
                Cell activeCell = sheet.ActiveCell;
                ReferenceStyle refStyle = sheet.ReferenceStyle;
                for (int i = 0; i < cs.Length; i++)
                {
                    CellRange range = sheet.ExpandToSpans(cs[i], true);
                    int r = range.Row;
                    int c = range.Column;
                    if (range.RowCount == 1 && range.ColumnCount == 1)
                    {
                        expr1 = new FarPoint.CalcEngine.ExternalCellExpression(sheet.DataModel, r, c, false, false);

                    }
                    else
                    {
                        expr1 = new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel, r, c, range.RowCount, range.ColumnCount, false, false);
                    }

                    if (i == 0)
                    {
                        expr = expr1;
                    }
                    else
                    {
                        expr = new FarPoint.CalcEngine.BinaryOperatorExpression(FarPoint.CalcEngine.BinaryOperatorInfo.UnionOperator, expr, expr1);
                    }
                }
                if (expr == null)
                {
                    CellRange r = new CellRange(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex, 1, 1);
                    r = sheet.ExpandToSpans(r, true);
                    expr = new FarPoint.CalcEngine.ExternalCellExpression(sheet.DataModel, r.Row, r.Column, false, false);
                }
                if (expr != null)
                {
                    GcParser p = GcParser.LocalSupport;
                    bool r1c1 = refStyle == ReferenceStyle.R1C1;
                    int row = 0;
                    int col = 0;
                    return p.Unparse(expr, row, col, r1c1).Replace("$?", string.Empty);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds a shape by name in the sheet's drawing layer, then searches the children of each
        /// top-level group shape recursively; the first match wins.
        /// </summary>
        private bool TryFindShape(SpreadView spreadView, string Name, out GrapeCity.Spreadsheet.Drawing.Shape s)
        {
            if (!spreadView.IsNotPinned())
            {
                s = null;
                return false;
            }

            GrapeCity.Spreadsheet.Worksheet worksheet = _spread.ActiveSheet.Worksheet;
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsd = worksheet.Drawing;
            s = wsd.FindShape(Name, false);
            if (s == null)
            {
                GrapeCity.Spreadsheet.Drawing.IShapes gcShapes = ((GrapeCity.Spreadsheet.IWorksheet)worksheet).Shapes;
                for (int i = 0, n = gcShapes.Count; i < n; i++)
                {
                    if (gcShapes[i] is GrapeCity.Spreadsheet.Drawing.GroupShape shape)
                    {
                        FindChildShape(shape, Name, out s);
                        if (s != null)
                        {
                            return true;
                        }
                    }

                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same search as TryFindShape, but the drawing-layer lookup passes true and the child
        /// search walks any composite shape rather than only groups.
        /// </summary>
        private bool TryFindCompositeShape(SpreadView spreadView, string Name, out GrapeCity.Spreadsheet.Drawing.Shape s)
        {
            if (!spreadView.IsNotPinned())
            {
                s = null;
                return false;
            }

            GrapeCity.Spreadsheet.Worksheet worksheet = _spread.ActiveSheet.Worksheet;
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsd = worksheet.Drawing;
            s = wsd.FindShape(Name, true);
            if (s == null)
            {
                GrapeCity.Spreadsheet.Drawing.IShapes gcShapes = ((GrapeCity.Spreadsheet.IWorksheet)worksheet).Shapes;
                for (int i = 0, n = gcShapes.Count; i < n; i++)
                {
                    if (gcShapes[i] is GrapeCity.Spreadsheet.Drawing.ICompositeShape shape)
                    {
                        FindChildShape(shape, Name, out s);
                        if (s != null)
                        {
                            return true;
                        }
                    }

                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The spreadsheet is repainted and given focus only when ApplyNameCore reports the name
        /// was handled.
        /// </summary>
        private void ApplyName()
        {
            RalraNo activeSpread = _spread;
            if (ApplyNameCore(activeSpread))
            {
                activeSpread.NotifyCellFullUpdate();
                activeSpread.Focus();
            }
        }

        /// <summary>
        /// Resolves the trimmed text in order: slicer-cache name clash, empty text with a shape
        /// selected, a reference or defined name or table, the shortcuts "R" and "C", a chart
        /// child, a shape name, a composite shape, renaming the selected shape, and finally
        /// defining a new name over the current selection. Returns false only when the reference is
        /// blocked or the name belongs to a composite shape.
        /// </summary>
        private bool ApplyNameCore(RalraNo activeSpread)
        {
            GrapeCity.Spreadsheet.Slicers.ISlicerCaches slicerCaches = activeSpread.AsWorkbook().SlicerCaches;
            string Name = Text.Trim();

            // A name already used by a slicer cache is refused with a message; returning true
            // still makes ApplyName focus the spreadsheet.
            if (slicerCaches[Name] != null)
            {
                System.Windows.Forms.MessageBox.Show(SpreadResources.ResourceStrings2.GetString("Exception.CustomName.CanNotBeCreated"), activeSpread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return true;
            }

            SheetView sheetView = activeSpread.ActiveSheet;
            int activeRowViewportIndex = activeSpread.GetActiveRowViewportIndex();
            int activeColumnViewportIndex = activeSpread.GetActiveColumnViewportIndex();
            int activeRow = sheetView.ActiveRowIndex;
            int activeCol = sheetView.ActiveColumnIndex;
            /*backup current status*/

            GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
            GrapeCity.Spreadsheet.Worksheet gcActiveSheet = _spread.ActiveView.EditingSheetView.Worksheet;
            SpreadView spreadView = activeSpread.ActiveView2;
            GrapeCity.Spreadsheet.Drawing.Shape shape2;
            bool flag = TryGetSelectedShape(spreadView, out shape2);
            // Empty text while a shape is selected deselects the shape and scrolls back to the
            // active cell; each axis is scrolled to Nearest if the cell is already in view,
            // otherwise to Top or Left.
            if (flag && Name.Length == 0)
            {
                _spread.AnnotationHandler.ClearShapeSelection(_spread.ActiveView, gcActiveSheet);
                int viewportTopRow = activeSpread.GetViewportTopRow(activeRowViewportIndex);
                int viewportLeftColumn = activeSpread.GetViewportLeftColumn(activeColumnViewportIndex);
                VerticalPosition position = activeSpread.IsCellInView(activeRowViewportIndex, activeColumnViewportIndex, activeRow, viewportLeftColumn) ? VerticalPosition.Nearest : VerticalPosition.Top;
                HorizontalPosition position2 = activeSpread.IsCellInView(activeRowViewportIndex, activeColumnViewportIndex, viewportTopRow, activeCol) ? HorizontalPosition.Nearest : HorizontalPosition.Left;
                activeSpread.ShowCell(0, 0, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, position, position2);
                return true;
            }
            // Edit mode is stopped before any shape work because the comment below says a drawing
            // object cannot be set while editing.
            if (flag && activeSpread.EditMode2 == true)
            {
                //The drawingobject will be failure to set when in editing mode
                activeSpread.StopEditing();
            }

            // check whether defined name/table, sheet name or name box only exist 
            if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetNameBoxReference(worksheet,
                                                                         activeSpread.ActiveSheet.ActiveRowIndex,
                                                                         activeSpread.ActiveSheet.ActiveColumnIndex,
                                                                         Name,
                                                                         out var refs) && refs != null && refs.Length > 0)
            {
                GrapeCity.Spreadsheet.Reference r = refs[0].Range;
                GrapeCity.Spreadsheet.IWorksheet worksheet2 = refs[0].Worksheet;
                GrapeCity.Spreadsheet.Worksheet gcSheet = (GrapeCity.Spreadsheet.Worksheet)worksheet2;

                // The target sheet must be visible, and either the legacy protection behavior is
                // set or the sheet's locks allow selecting locked cells.
                if (worksheet2.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible &&
                    ((activeSpread.LegacyBehaviors & LegacyBehaviors.Protect) != 0 ||
                     (SpreadView.IsSheetUnlockedFor(gcSheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells) &&
                      (SpreadView.IsSheetUnlockedFor(gcSheet, GrapeCity.Spreadsheet.WorksheetLocks.SelectLockedCells) ||
                       !gcSheet.ContainsLockedCell(r.Row, r.Column, r.Row, r.Column)))))
                {
                    if (flag)
                    {
                        _spread.AnnotationHandler.ClearShapeSelection(_spread.ActiveView, gcActiveSheet);
                    }
                    sheetView = activeSpread.ActiveSheet;

                    // A reference on another sheet activates that sheet first, then rechecks for a
                    // selected shape there and deselects it.
                    if (worksheet2 != sheetView.Worksheet)
                    {
                        worksheet2.Activate();
                        sheetView = activeSpread.ActiveSheet;
                        flag = TryGetSelectedShape(spreadView, out shape2);
                        if (flag)
                        {
                            _spread.AnnotationHandler.ClearShapeSelection(_spread.ActiveView, sheetView.Worksheet);
                        }
                    }
                    // reset selection ranges

                    sheetView.ClearSelection();

                    // Whole-row or whole-column references carry -1, so the active cell is clamped
                    // to row or column 0; for row -1, column 3 it becomes row 0, column 3.
                    int row = Math.Max(0, r.Row);
                    int column = Math.Max(0, r.Column);
                    sheetView.Worksheet.View.SetActiveCell(row, column, false, false);
                    activeSpread.ShowCell(0, 0, r.Row, r.Column, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    // Every area of a multi-area reference is added and announced through
                    // NameSelectedChanged one by one.
                    foreach (var reference in refs)
                    {
                        r = reference.Range;
                        sheetView.SelectionModel.AddSelection(r.Row, r.Column, r.RowCount, r.ColumnCount);
                        RaiseNameSelectedChanged(_spread.ActiveView, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                    }
                    UpdateText();
                    return true;
                }

                // A blocked reference leaves the selection unchanged and returns focus to the
                // spreadsheet.
                activeSpread.Focus();
                return false;
            }

            // Case-insensitive "R" selects the entire active row; with the active cell at row 7
            // the selection becomes row 7, columns -1, and the active cell moves to column 0.
            if (string.Compare(Name, "R", true) == 0)
            {
                if (flag)
                {
                    _spread.AnnotationHandler.ClearShapeSelection(_spread.ActiveView, worksheet);
                }
                sheetView.ClearSelection();
                sheetView.SetActiveCell(activeRow, 0);
                sheetView.AddSelection(activeRow, -1, 1, -1);

                activeSpread.ShowCell(
                    activeRowViewportIndex,
                    activeColumnViewportIndex,
                    activeRow,
                    0,
                    VerticalPosition.Nearest,
                    HorizontalPosition.Nearest);
                RaiseNameSelectedChanged(_spread.ActiveView, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                // FP SSNET V2.0 notify inner call of Name Box select row, column
                UpdateText();
            }
            else if (string.Compare(Name, "C", true) == 0)
            {
                if (flag)
                {
                    _spread.AnnotationHandler.ClearShapeSelection(_spread.ActiveView, worksheet);
                }
                sheetView.ClearSelection();
                sheetView.SetActiveCell(0, activeCol);
                sheetView.AddSelection(-1, activeCol, -1, 1);

                activeSpread.ShowCell(
                    activeRowViewportIndex,
                    activeColumnViewportIndex,
                    0,
                    activeCol,
                    VerticalPosition.Nearest,
                    HorizontalPosition.Nearest);
                RaiseNameSelectedChanged(_spread.ActiveView, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                // FP SSNET V2.0 notify inner call of Name Box select row, column
                UpdateText();
            }
            else
            {
                // check group
                GrapeCity.Spreadsheet.Drawing.Shape shape;
                // When the single selected object is a chart frame with a selected child, the text
                // is first looked up among the chart's children.
                if (flag && worksheet.Drawing.SelectedDrawingObjectCount == 1)
                {
                    var so = worksheet.Drawing.SelectedDrawingObjects[0];
                    if (so.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.GraphicFrame)
                    {
                        var graphicFrame = (GrapeCity.Spreadsheet.Drawing.GraphicFrame)so;
                        if (((GrapeCity.Spreadsheet.Drawing.ICompositeShape)graphicFrame).ContainsSelectedChild())
                        {
                            var chart = (GrapeCity.Spreadsheet.Charts.ChartObject)graphicFrame.GraphicObject;
                            FindChildShape(chart, Name, out shape);
                            if (shape != null)
                            {
                                SelectShape(shape);
                                return true;
                            }
                        }
                    }
                }

                if (TryFindShape(spreadView, Name, out shape))
                {
                    SelectShape(shape);
                }
                else if (TryFindCompositeShape(spreadView, Name, out shape))
                {
                    return false;
                }
                else if (flag && shape2 != null)
                {
                    Spread.ActiveView2.UndoManager.Execute(new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(shape2, Name, GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.SetNameAttribute));
                    _committedText = Name;
                }
                else if (!flag && !TryFindShape(spreadView, Name, out shape)) // not groups/shapes
                {
                    // A new defined name covers every selection area; on failure the address text
                    // is restored before the message so the invalid entry is not left in the box.
                    if (GrapeCity.Spreadsheet.UI.UIHelper.AddDefinedName(worksheet, Name.Trim(), GetSelectionReferences()))
                    {
                        sheetView.OnCustomNameChanged(new CustomNameChangedEventArgs(CustomNameChangeAction.Add));
                        UpdateText();
                    }
                    else
                    {
                        UpdateText();
                        string message = SpreadResources.ResourceStrings2.GetString("RalraNo.NameTextBox.NameTextInvalidReferenceOrName");
                        System.Windows.Forms.MessageBox.Show(message, activeSpread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A group that sits inside another group is not selected; the whole selection is cleared
        /// instead. Otherwise everything except the shape is deselected, the shape is selected and
        /// its name is shown.
        /// </summary>
        private void SelectShape(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing wsd = shape.WorksheetDrawing;
            if (shape is GrapeCity.Spreadsheet.Drawing.GroupShape gs && gs.Parent is GrapeCity.Spreadsheet.Drawing.GroupShape)
            {
                wsd.Deselect(null, false, false, true);
                return;
            }

            wsd.Deselect(shape, false, false, true);
            wsd.Select(shape, true, true, false, true, true);
            SetTextSilently(shape.Name);
        }

        /// <summary>
        /// Depth-first, case-insensitive search of a composite shape's children; a child's own name
        /// is tested before its descendants, and s ends null when nothing matches.
        /// </summary>
        private void FindChildShape(GrapeCity.Spreadsheet.Drawing.ICompositeShape cs, string Name, out GrapeCity.Spreadsheet.Drawing.Shape s)
        {
            int n = cs.Count;
            for (int i = 0; i < n; i++)
            {
                var child = cs[i];
                if (string.Compare(child.Name, Name, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    s = (GrapeCity.Spreadsheet.Drawing.Shape)child;
                    return;
                }
                else if (child is GrapeCity.Spreadsheet.Drawing.ICompositeShape compositeShape)
                {
                    FindChildShape(compositeShape, Name, out s);
                    if (s != null)
                        return;
                }
            }
            s = null;
        }

        /// <summary>
        /// Raised after the name box itself changes the selection, once per area added by
        /// ApplyNameCore.
        /// </summary>
        public event SelectionChangedEventHandler NameSelectedChanged;

        protected virtual void OnNameSelectedChanged(SelectionChangedEventArgs e)
        {
            if (NameSelectedChanged != null)
            {
                NameSelectedChanged(this, e);
            }
        }

        private void RaiseNameSelectedChanged(SpreadView View, CellRange range)
        {
            var e = new SelectionChangedEventArgs(View, range);
            OnNameSelectedChanged(e);
        }

        /// <summary>
        /// Writes Text without triggering name application and records it as committed. The flag is
        /// cleared again after the write, so the write must not throw for later picks to be
        /// handled.
        /// </summary>
        private void SetTextSilently(string text)
        {
            _updatingText = true;
            Text = text;
            _committedText = Text;
            _updatingText = false;
        }

        /// <summary>
        /// Turns every selection area into a range reference, or uses the active cell when nothing
        /// is selected. A whole-sheet area (both counts -1) gets explicit rows 0 to RowCount while
        /// its columns stay -1; with 100 rows that is row 0, count 100.
        /// </summary>
        private GrapeCity.Spreadsheet.Reference[] GetSelectionReferences()
        {
            SheetView activeSheet = _spread.ActiveSheet;
            GrapeCity.Spreadsheet.Reference[] refs;
            ISheetSelectionModel m = activeSheet.Models.SelectionModel2;
            int num = m.Count;
            if (num > 0)
            {
                refs = new GrapeCity.Spreadsheet.Reference[num];
                for (int j = 0; j < num; j++)
                {
                    CellRange r = m[j];
                    if (r.RowCount == -1 && r.ColumnCount == -1)
                    {
                        r.Row = 0;
                        r.RowCount = activeSheet.RowCount;
                    }

                    refs[j] = (GrapeCity.Spreadsheet.Reference)r.ToRangeReference();
                }
            }
            else
            {
                CellRange range = new CellRange(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex, 1, 1);
                refs = new GrapeCity.Spreadsheet.Reference[] { (GrapeCity.Spreadsheet.Reference)range.ToRangeReference() };
            }

            return refs;
        }

        /// <summary>
        /// Shows a name that exactly matches the selection, or otherwise the active cell's address
        /// in the sheet's reference style, and commits it.
        /// </summary>
        private void UpdateText()
        {
            // update text
            string name = FindMatchingName(GetSelectionReferences());
            if (name.Length > 0)
            {
                Text = name;
            }
            else
            {
                string sRC = "";
                if (_spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1)
                {
                    sRC = GetA1Name(_spread.ActiveSheet.ActiveColumnIndex + 1, _spread.ActiveSheet.ActiveRowIndex + 1);
                }
                else
                {
                    sRC = GetAxisName("R", _spread.ActiveSheet.ActiveRowIndex + 1) + GetAxisName("C", _spread.ActiveSheet.ActiveColumnIndex + 1);
                }
                // When the address differs from the text, SelectedIndex is cleared first so a
                // previously chosen list item does not stay selected; _updatingText is saved and
                // restored around it so that change is not applied as a pick.
                if (string.Compare(Text, sRC, false) == 0)
                {
                    SetTextSilently(sRC);
                }
                else
                {
                    bool minitemp = _updatingText;
                    _updatingText = true;
                    SelectedIndex = -1;
                    _updatingText = minitemp;
                    SetTextSilently(sRC);
                }
            }

            _committedText = this.Text;
        }

        /// <summary>
        /// A selection with more than one area never maps to a name. A single area returns the
        /// first list item UIHelper matches, either a defined name or a table, and an empty string
        /// when none match.
        /// </summary>
        private string FindMatchingName(GrapeCity.Spreadsheet.Reference[] a)
        {
            if (a.Length > 1)
            {
                return string.Empty;
            }
            GrapeCity.Spreadsheet.Reference r = a[0];
            if (_nameItems != null && _nameItems.Count > 0)
            {
                GrapeCity.Spreadsheet.Worksheet gcActiveSheet = _spread.ActiveSheet.Worksheet;
                int activeRow = _spread.ActiveSheet.ActiveRowIndex;
                int activeCol = _spread.ActiveSheet.ActiveColumnIndex;
                foreach (object obj in _nameItems)
                {
                    if (GrapeCity.Spreadsheet.UI.UIHelper.IsMatchedNameBoxItem(gcActiveSheet, r, obj, activeRow, activeCol))
                    {
                        if (obj is GrapeCity.Spreadsheet.IName name)
                            return name.Name;
                        else
                            return ((GrapeCity.Spreadsheet.ITable)obj).Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Converts one-based column and row numbers to an A1 address in base 26 without a zero
        /// digit. For column 28, row 5: (27 % 26) gives 'B' and 27 / 26 leaves 1, which gives 'A'
        /// inserted before it, so the result is "AB5". A zero input is treated as 1.
        /// </summary>
        private string GetA1Name(int colIndex, int rowIndex)
        {
            StringBuilder sb = new StringBuilder();
            int startIndex = sb.Length;
            colIndex = colIndex == 0 ? colIndex + 1 : colIndex;
            rowIndex = rowIndex == 0 ? rowIndex + 1 : rowIndex;
            while (colIndex > 0)
            {
                sb.Insert(startIndex, (Char)('A' + ((colIndex - 1) % 26)));
                colIndex = (colIndex - 1) / 26;
            }
            return sb.ToString() + rowIndex.ToString();
        }

        /// <summary>
        /// Builds one R1C1 part, such as "R3" or "C12"; zero is shown as 1.
        /// </summary>
        private string GetAxisName(string axis, int i)
        {
            i = i == 0 ? i + 1 : i;
            return axis + i.ToString();
        }

        /// <summary>
        /// Collapses a range that fits inside the span of its top-left cell to that single cell, so
        /// a merged block reads as one address. With a 2x3 span at the anchor, a 2x3 or smaller
        /// range becomes 1x1 and a larger one is returned unchanged. Whole-row or whole-column
        /// ranges, anchors outside the sheet and unspanned anchors pass through as they are.
        /// </summary>
        private CellRange NormalizeSpanRange(CellRange s)
        {
            if (s == null)
            {
                return null;
            }
            CellRange range = null;
            int r = s.Row;
            int c = s.Column;
            int w = s.RowCount;
            int h = s.ColumnCount;
            if (r == -1 | c == -1)
            {
                return s;
            }
            if (r >= _spread.ActiveSheet.RowCount | c >= _spread.ActiveSheet.ColumnCount)
            {
                return s;
            }
            int rs = _spread.ActiveSheet.Cells[r, c].RowSpan;
            int cs = _spread.ActiveSheet.Cells[r, c].ColumnSpan;
            if (rs == 1 & cs == 1)
            {
                return s;
            }
            if (w <= rs & h <= cs)
            {
                range = new CellRange(r, c, 1, 1);
            }
            else
            {
                range = s;
            }
            return range;
        }

        /// <summary>
        /// Lowercase hex of each byte, padded to two digits; the byte 10 gives "0a".
        /// </summary>
        private string ToHexString(byte[] rawValue)
        {
            StringBuilder builder = new StringBuilder();
            foreach (byte num in rawValue)
            {
                string s = Convert.ToString(num, 0x10);
                if (s.Length < 2)
                {
                    s = "0" + s;
                }
                builder.Append(s);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Compares the caller with the design assembly that matches this one: the expected name
        /// (with a "J" suffix variant), the version, the culture field taken from the third
        /// comma-separated part of the full name, and the public key token. Any failure while
        /// reading these returns false.
        /// </summary>
        private bool IsDesignAssembly(Assembly assemb)
        {
            if (assemb == null)
            {
                throw new ArgumentNullException();
            }
            try
            {
                // Get the assembly that contains this control
                Assembly myAssemb = Assembly.GetExecutingAssembly();

                AssemblyName assembName = myAssemb.GetName();
                string name = myAssemb.FullName;
                string a = assembName.Name.EndsWith("J") ? "FarPoint.Win.Spread.DesignJ" : "FarPoint.Win.Spread.Design";
                string innerVersion = assembName.Version.ToString();
                string str4 = name.Split(new char[] { ',' })[2].Substring(9);

                byte[] buffer1 = assembName.GetPublicKeyToken();
                string keyInner = this.ToHexString(buffer1);

                // The calling assembly
                assembName = assemb.GetName();
                name = assemb.FullName;

                string outterName = assembName.Name;
                string outterVersion = assembName.Version.ToString();
                string str9 = name.Split(new char[] { ',' })[2].Substring(9);

                byte[] buffer2 = assembName.GetPublicKeyToken();
                string keyOutter = this.ToHexString(buffer2);

                return a.Equals(outterName) && innerVersion.Equals(outterVersion) && str4.Equals(str9) && keyInner.Equals(keyOutter);
            }
            catch { return false; }
        }
        #region BidiSupport
        /// <summary>
        /// Changing direction drops the cached handle and style so the edit child's style is read
        /// afresh before alignment is reapplied.
        /// </summary>
        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set
            {
                base.RightToLeft = value;
                _cachedWindowStyle = 0;
                _handle = IntPtr.Zero;
                UpdateAlignment();
            }
        }

        /// <summary>
        /// Clears the three alignment bits and sets the one for _textAlign on the edit child;
        /// reading EditHandle first makes sure _handle is valid for the calls below.
        /// </summary>
        private void UpdateAlignment()
        {
            if (EditHandle != IntPtr.Zero)
            {
                int extendedStyle = WindowStyle;

                extendedStyle &= ~EsCenter;
                extendedStyle &= ~EsLeft;
                extendedStyle &= ~EsRight;

                switch (_textAlign)
                {
                    case HorizontalAlignment.Left:
                        extendedStyle |= EsLeft;
                        break;
                    case HorizontalAlignment.Center:
                        extendedStyle |= EsCenter;
                        break;
                    case HorizontalAlignment.Right:
                        extendedStyle |= EsRight;
                        break;
                }

                NativeMethods2.SetWindowLong(_handle, NativeMethods2.WindowLongIndex.Style, extendedStyle);
            }
        }

        private int WindowStyle
        {
            get
            {
                if (_cachedWindowStyle == 0)
                    _cachedWindowStyle = NativeMethods2.GetWindowLong(_handle, NativeMethods2.WindowLongIndex.Style);
                return _cachedWindowStyle;
            }
        }

        internal void OnMouseEnterRelay()
        {
            OnMouseEnter(EventArgs.Empty);
        }

        internal void OnMouseLeaveRelay()
        {
            OnMouseLeave(EventArgs.Empty);
        }

        /// <summary>
        /// Looks up the combo box's first child window, the edit box, on first use and subclasses
        /// it with HoverWindow so its hover and leave messages reach this control.
        /// </summary>
        private IntPtr EditHandle
        {
            get
            {
                if (_handle == IntPtr.Zero)
                {
                    _handle = NativeMethods2.GetWindow(new HandleRef(this, base.Handle), GW_CHILD);
                    _nativeWindow = new HoverWindow(this);
                    _nativeWindow.AssignHandle(_handle);
                }
                return _handle;
            }
        }
        protected override void OnGotFocus(EventArgs e)
        {
            _is_focus = true;

            base.OnGotFocus(e);
            UpdateAlignment();
        }

        /// <summary>
        /// Losing focus discards uncommitted typing by putting back the committed text.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            _is_focus = false;

            base.OnLostFocus(e);
            UpdateAlignment();
            if (this.Text != _committedText)
            {
                SetTextSilently(_committedText);
            }
        }

        [DefaultValue(HorizontalAlignment.Center), FpDescription("ElementContainerControl.AlignText")]
        public HorizontalAlignment TextAlign
        {
            get { return _textAlign; }
            set
            {
                // Clearing the cached handle and style forces the new alignment to be applied to a
                // freshly read style word.
                _textAlign = value;
                _cachedWindowStyle = 0;
                _handle = IntPtr.Zero;
                UpdateAlignment();
                this.SelectedText = ""; // this should just update the control, but RightToLeft doesn't seem to have much work done... so we help it along a little bit here raising paint events

            }
        }
        /// <summary>
        /// Alignment needs the native window, so it is applied again each time the handle is
        /// created.
        /// </summary>
        protected override void CreateHandle()
        {
            base.CreateHandle();
            UpdateAlignment();
        }
        private HorizontalAlignment _textAlign = HorizontalAlignment.Center;
        /// <summary>
        /// In flat style, paint messages fill the client area white and draw a small down arrow in
        /// the drop-down area (mirrored for right-to-left, gray when disabled); base processing
        /// still follows. Other messages may first be taken by the modeless-form filter and then
        /// not reach the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PAINT:
                case WM_NCPAINT:
                    if (this.FlatStyle == FlatStyle.Flat)
                    {
                        // If we are using FlatStyle.Flat we need to draw the button and paint the intersection
                        NativeMethods2.NativeDeviceContext _paint;

                        NativeMethods2.BeginPaint(m.HWnd, out _paint);

                        using (Graphics g = Graphics.FromHdc(_paint.Hdc))
                        {
                            GraphicsState state = g.Save();
                            Rectangle clientRectangle = this.ClientRectangle;
                            // The drop-down area is as wide as a scroll-bar arrow and sits inside
                            // a one-pixel border.
                            int dropDownButtonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
                            Rectangle ddRectangle = new Rectangle(clientRectangle.Location, new Size(clientRectangle.Width - 1, clientRectangle.Height - 1));
                            Rectangle innerBorder = new Rectangle(ddRectangle.X + 1, ddRectangle.Y + 1, ddRectangle.Width - dropDownButtonWidth - 2, ddRectangle.Height - 2);
                            Rectangle dropDownRectangle = new Rectangle(innerBorder.Right + 1, innerBorder.Y, dropDownButtonWidth, innerBorder.Height + 1);
                            if (this.RightToLeft == RightToLeft.Yes)
                                dropDownRectangle.X = clientRectangle.Width - dropDownRectangle.Right;
                            g.FillRectangle(Brushes.White, dropDownRectangle);
                            // Adjust for odd-sized width 
                            Point arrowCenterPoint = new Point(dropDownRectangle.Left + dropDownRectangle.Width / 2, dropDownRectangle.Top + dropDownRectangle.Height / 2);

                            // The arrow center is nudged one pixel for odd widths; with a 17-pixel
                            // area the center is left + 8, moved to left + 9 left-to-right or left
                            // + 7 right-to-left.
                            if (this.RightToLeft == RightToLeft.Yes)
                                arrowCenterPoint.X -= dropDownRectangle.Width % 2;
                            else
                                arrowCenterPoint.X += dropDownRectangle.Width % 2;

                            // draw intersection
                            g.FillRectangle(Brushes.White, clientRectangle);

                            // A five-pixel-wide downward triangle around the center point.
                            Point[] arrow = new Point[3] {
					    new Point(arrowCenterPoint.X - 2, arrowCenterPoint.Y - 1),
                        new Point(arrowCenterPoint.X + 3, arrowCenterPoint.Y - 1),
                        new Point(arrowCenterPoint.X, arrowCenterPoint.Y + 2)
                    };
                            g.IntersectClip(dropDownRectangle);
                            if (this.Enabled)
                                g.FillPolygon(SystemBrushes.ControlText, arrow);
                            else
                                g.FillPolygon(SystemBrushes.ControlDark, arrow);
                            g.Restore(state);
                        }
                        NativeMethods2.EndPaint(m.HWnd, ref _paint);
                    }
                    else
                        break;
                    break;
                default:
                    if (ModelessFormBase.FilterWindowMessage(ref m, _spread))
                        return;
                    break;
            }
            base.WndProc(ref m);
        }

        #endregion
        #region NameBox

        /// <summary>
        /// Removes the per-sheet handlers from the sheet being left; OnActiveSheetChanged adds them
        /// to the new one.
        /// </summary>
        private void OnActiveSheetChanging(object sender, ActiveSheetChangingEventArgs e)
        {
            if (_spread.ActiveSheet != null)
            {
                _spread.ActiveSheet.ReferenceStyleChanged -= new ReferenceStyleEventHandle(OnReferenceStyleChanged);
                _spread.ActiveSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
            }
        }

        private void OnReferenceStyleChanged(object sender, System.EventArgs e)
        {
            if (_spread.ActiveSheet != null)
            {
                UpdateSelectionText(_spread.ActiveSheet.GetSelection(0));
            }
        }

        /// <summary>
        /// Only while the mouse is dragging a range, shows its size: "3C" for three whole columns,
        /// "2R" for two whole rows, or "rows R x cols C" otherwise, where a -1 row or column counts
        /// as the whole sheet's rows or columns.
        /// </summary>
        private void OnSelectionChanging(object sender, SelectionChangingEventArgs b)
        {
            if (!b.Cancel && _spread.GetRootWorkbook().IsRangeSelectingByMouse)
            {
                CellRange c = b.Range;
                c = NormalizeSpanRange(c);
                if ((c.Row == -1 && c.Column != -1) || (c.Column == -1 && c.Row != -1))
                {
                    if (c.Row == -1)
                    {
                        SetTextSilently(string.Format("{0}C", c.ColumnCount.ToString()));
                    }
                    else
                    {
                        SetTextSilently(string.Format("{0}R", c.RowCount.ToString()));
                    }
                    return;
                }
                int iRow = c.Row == -1 ? _spread.ActiveSheet.RowCount : c.RowCount;
                int iCol = c.Column == -1 ? _spread.ActiveSheet.ColumnCount : c.ColumnCount;
                SetTextSilently(string.Format("{0}R x {1}C", iRow.ToString(), iCol.ToString()));
            }
        }

        protected override void OnDropDown(System.EventArgs e)
        {
            base.OnDropDown(e);
            _droppedDown = true;
        }

        protected override void OnDropDownClosed(System.EventArgs e)
        {
            _droppedDown = false;
            base.OnDropDownClosed(e);
        }

        /// <summary>
        /// Handles only user picks: programmatic updates and rebinding are ignored, and so is every
        /// change while the list is open. A pick during formula editing goes into the formula when
        /// it holds only "=", otherwise the name is applied; errors are swallowed.
        /// </summary>
        private void OnSelectedItemChanged(object sender, System.EventArgs e)
        {
            if (!_updatingText && !_updatingDataSource)
            {

                if (SelectedIndex >= 0 || TryGetSelectedShape(_spread.ActiveView2, out var shape))
                {
                    if (!_droppedDown)
                    {
                        try
                        {
                            RalraNo spd = _spread;
                            if (!spd.EditMode)
                            {
                                if (spd.AnnotationHandler.IsFormulaEditing)
                                {
                                    if (spd.FormulaEditor.Text == "=")
                                    {
                                        spd.FormulaEditor.AppendText(Text);
                                    }
                                    spd.FormulaEditor.Focus();
                                }
                                else
                                {
                                    ApplyName();
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // The committed text is restored after the current message has finished,
                        // so the picked item's text does not stay once the pick is handled.
                        BeginInvoke(new DeferredAction(RestoreCommittedText));
                    }
                }
            }
        }

        private delegate void DeferredAction();

        private void RestoreCommittedText()
        {
            SetTextSilently(_committedText);
        }

        internal void RefreshNameList()
        {
            RebuildNameList(null, null);
            UpdateEnabledState();
        }

        /// <summary>
        /// Null names sort first; others use string CompareTo, which is culture-sensitive.
        /// </summary>
        private static int CompareNames(GrapeCity.Spreadsheet.IName x, GrapeCity.Spreadsheet.IName y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    return x.Name.CompareTo(y.Name);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list unless the event only changed a name's comment. Sorted names come
        /// first, then tables in UIHelper's order. The previous text is kept, then replaced with
        /// the shape name, empty text on a chart sheet, or a fresh address when the text resolves
        /// as a reference or differs from the selection's formula.
        /// </summary>
        internal void RebuildNameList(object sender, CustomNameChangedEventArgs b)
        {
            if (_spread.SheetCount > 0 && _spread.ActiveSheet != null)
            {
                if (b == null || b.ActionType != CustomNameChangeAction.SetComment)
                {
                    // remember text before update
                    var s = Text;

                    _nameItems = new List<object>();
                    var namingList = new List<GrapeCity.Spreadsheet.IName>();
                    var tableList = new List<GrapeCity.Spreadsheet.ITable>();
                    if (_spread.ActiveSheet != null)
                    {
                        object[] list = GrapeCity.Spreadsheet.UI.UIHelper.GetNameBoxList(_spread.ActiveSheet.Worksheet);
                        if (list != null)
                        {
                            foreach (object item in list)
                            {
                                // check if supports names
                                if (item is GrapeCity.Spreadsheet.IName n)
                                {
                                    namingList.Add(n);
                                }
                                else
                                {
                                    // Every item that is not a name is cast to a table, so
                                    // UIHelper's list must hold only those two kinds.
                                    GrapeCity.Spreadsheet.ITable table = (GrapeCity.Spreadsheet.ITable)item;
                                    tableList.Add(table);
                                }
                            }

                            if (namingList.Count > 0)
                            {
                                namingList.Sort(CompareNames);

                                foreach (var item in namingList)
                                {
                                    _nameItems.Add(item);
                                }
                            }

                            if (tableList.Count > 0)
                            {
                                _nameItems.AddRange(tableList.ToArray());
                            }
                        }
                    }

                    // update datasource
                    SetDataSource(_nameItems);

                    SetTextSilently(s);

                    // FP SSNET v2.0 change text
                    if (_spread.AsWorkbook().ActiveSheet != null)
                    {
                        if (TryGetSelectedShape(_spread.ActiveView2, out var shape))
                        {
                            SetTextSilently(shape == null ? "" : shape.Name);
                        }
                        else if (_spread.ActiveSheet.IsChartsheet)
                        {
                            SetTextSilently("");
                        }
                        else if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetNameBoxReference((GrapeCity.Spreadsheet.Worksheet)_spread.ActiveSheet.AsWorksheet(),
                                                                                          _spread.ActiveSheet.ActiveRowIndex,
                                                                                          _spread.ActiveSheet.ActiveColumnIndex,
                                                                                          s,
                                                                                          out var refs) || s != GetSelectionFormula(_spread.ActiveSheet.GetSelections()))
                        {
                            UpdateText();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both hooks are skipped when the spreadsheet, workbook, workbook set or UI manager is
        /// missing.
        /// </summary>
        internal void UnhookUIManager()
        {
            GrapeCity.Spreadsheet.UI.UIManager manager = null;
            if (_spread != null && _spread.Workbook != null && _spread.Workbook.WorkbookSet != null)
            {
                if ((manager = _spread.Workbook.WorkbookSet.UIManager) != null)
                {
                    manager.ShapeChanged -= OnShapeChanged;
                    manager.StateChanged -= OnUIStateChanged;
                }
            }
        }

        internal void HookUIManager()
        {
            GrapeCity.Spreadsheet.UI.UIManager manager = null;
            if (_spread != null && _spread.Workbook != null && _spread.Workbook.WorkbookSet != null)
            {
                if ((manager = _spread.Workbook.WorkbookSet.UIManager) != null)
                {
                    manager.ShapeChanged += OnShapeChanged;
                    manager.StateChanged += OnUIStateChanged;
                }
            }
        }

        /// <summary>
        /// An empty list is bound as null, so the drop-down is cleared instead of bound to an empty
        /// list.
        /// </summary>
        private void SetDataSource(List<object> list)
        {
            //Opt-167402 Enter a shape name, and remove the corresponding shape.
            _updatingDataSource = true;
            if (list != null && list.Count == 0)
            {
                list = null;
            }
            DataSource = list;
            _updatingDataSource = false;
        }

        /// <summary>
        /// Refreshes the text from the first selection (or the active cell) and rechecks the
        /// enabled state, for callers outside the event flow.
        /// </summary>
        internal void RefreshSelectionText()
        {
            if (_spread.ActiveSheet != null && _spread.ActiveSheet.ActiveCell != null)
            {
                CellRange range = _spread.ActiveSheet.GetSelection(0);
                if (range == null)
                    range = new CellRange(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex, 1, 1);
                UpdateSelectionText(range);
            }
            UpdateEnabledState();
        }

        private void OnActiveSheetChanged(object sender, System.EventArgs e)
        {
            // Text is cleared before the list is rebuilt, so the old sheet's name or address is
            // not carried over.
            Text = "";

            RebuildNameList(null, null); //HP1204Item1 clean name before change sheet when empty, when changed sheet remember to get name again.

            if (_spread.ActiveSheet != null)
            {
                _spread.ActiveSheet.ReferenceStyleChanged += new ReferenceStyleEventHandle(OnReferenceStyleChanged);
                UpdateSelectionText(_spread.ActiveSheet.GetSelection(0));
                _spread.ActiveSheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
            }
            UpdateEnabledState();
        }

        /// <summary>
        /// Escape restores the committed text and hands focus back to the spreadsheet; Enter
        /// applies the name. With no active sheet every key press is suppressed.
        /// </summary>
        private void OnNameBoxKeyDown(object sender, System.Windows.Forms.KeyEventArgs b)
        {
            if (b.KeyCode == Keys.Escape)
            {
                SetTextSilently(_committedText);
                _spread.Focus();//When press the Esc key after editing the name box, the name box will no loose the focus.
                return;
            }

            if (_spread.ActiveSheet != null)
            {
                if (b.KeyCode == Keys.Enter)
                {
                    ApplyName();
                    return;
                }

            }
            else
            {
                b.SuppressKeyPress = true;
            }
        }

        private void UpdateSelectionText(CellRange r)
        {
            UpdateSelectionTextCore(r, false);
        }

        /// <summary>
        /// A selected shape always wins and shows its name. Otherwise the forced path matches only
        /// the given range, while the normal path matches the whole selection. Without a name the
        /// address is shown only in edit mode (range origin) or when the range holds the active
        /// cell (active cell); else the text stays as it is. The shown text is committed either
        /// way.
        /// </summary>
        private void UpdateSelectionTextCore(CellRange r, bool force)
        {
            if (TryGetSelectedShape(_spread.ActiveView2, out var shape))
            {
                SetTextSilently(shape == null ? "" : shape.Name);
                return;
            }
            r = NormalizeSpanRange(r);
            if (r != null)
            {
                if (force)
                {
                    string candidate = FindMatchingName(new GrapeCity.Spreadsheet.Reference[] { (GrapeCity.Spreadsheet.Reference)r.ToRangeReference() });
                    if (candidate.Length > 0)
                    {
                        SetTextSilently(candidate);
                    }
                    else if (_spread.EditMode || r.Contains(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex))
                    {
                        int row;
                        int col;

                        if (_spread.EditMode)
                        {
                            row = r.Row;
                            col = r.Column;
                        }
                        else
                        {
                            row = _spread.ActiveSheet.ActiveRowIndex;
                            col = _spread.ActiveSheet.ActiveColumnIndex;
                        }
                        if (_spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1)
                        {
                            SetTextSilently(GetA1Name(col + 1, row + 1));
                        }
                        else
                        {
                            SetTextSilently(GetAxisName("R", row + 1) + GetAxisName("C", col + 1));
                        }
                    }
                    _committedText = Text;
                    return;
                }
                else
                {
                    string sName = FindMatchingName(GetSelectionReferences());
                    // update text
                    if (sName.Length > 0)
                    {
                        SetTextSilently(sName);
                    }
                    else if (_spread.EditMode || r.Contains(_spread.ActiveSheet.ActiveRowIndex, _spread.ActiveSheet.ActiveColumnIndex))
                    {
                        int row;
                        int col;
                        if (_spread.EditMode)
                        {
                            row = r.Row;
                            col = r.Column;
                        }
                        else
                        {
                            row = _spread.ActiveSheet.ActiveRowIndex;
                            col = _spread.ActiveSheet.ActiveColumnIndex;
                        }
                        if (_spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1)
                        {
                            SetTextSilently(GetA1Name(col + 1, row + 1));
                        }
                        else
                        {
                            SetTextSilently(GetAxisName("R", row + 1) + GetAxisName("C", col + 1));
                        }
                    }
                }
                _committedText = Text;
            }
        }

        internal void OnSelectionChanged(object sender, SelectionChangedEventArgs b)
        {
            OnSelectionChangedCore(sender, b, false);
        }

        /// <summary>
        /// Ctrl-extended selections, and header clicks after a left click, show the provisional
        /// size through OnSelectionChanging and set _showIntellisense, leaving the final address to
        /// mouse-up or Shift key-up. Otherwise the text is updated and repainted at once.
        /// </summary>
        private void OnSelectionChangedCore(object sender, SelectionChangedEventArgs b, bool force)
        {
            //Opt-208143 Name box intelli-sense completion doesn't work
            //Pass intelli-sense when user clik the cell
            bool flag_fix_intellisense = _fixIntellisense && (b.Range.Row == -1 || b.Range.Column == -1);

            if ((ModifierKeys & Keys.Control) == Keys.Control
                || flag_fix_intellisense)
            {

                var e = new SelectionChangingEventArgs(b.View, b.Range, b.Range.Row, b.Range.Column);
                OnSelectionChanging(_spread, e);

                _showIntellisense = true;

                return;
            }

            CellRange range = b.Range;
            UpdateSelectionTextCore(range, force);
            // Update repaints the box right away so the new text is visible during rapid selection
            // changes.
            this.Update();

            //Opt-208143 Name box intelli-sense completion doesn't work
            //Pass intelli-sense when user clik the cell
            _showIntellisense = flag_fix_intellisense;
        }

        /// <summary>
        /// Enabled only with an attached spreadsheet and active sheet and outside edit mode. On a
        /// chart sheet it also needs a selection, and a single selected chart frame must have a
        /// selected child. Focus moves to the spreadsheet before the box disables itself.
        /// </summary>
        internal void UpdateEnabledState()
        {
            RalraNo spread = _spread;
            bool flag = true;
            if (spread != null && spread.ActiveSheet != null)
            {
                GrapeCity.Spreadsheet.Worksheet ws = _spread.ActiveSheet.Worksheet;
                GrapeCity.Spreadsheet.ISheet iSheet = ws;
                if (iSheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
                {
                    var selection = ws.Drawing.SelectedDrawingObjects;
                    if (selection == null)
                    {
                        flag = false;
                    }
                    else if (selection.Length == 1 && selection[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.GraphicFrame)
                    {
                        flag = ((GrapeCity.Spreadsheet.Drawing.ICompositeShape)selection[0]).ContainsSelectedChild();
                    }
                }
                flag = (!spread.EditMode) && flag;
            }
            else
            {
                flag = false;
            }

            if (Enabled != flag)
            {
                if (!flag && Focused)
                {
                    spread?.Focus();
                }

                Enabled = flag;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the Spread control for the current instance of the NameBox control.
        /// </summary>
        /// <value>A RalraNo object.</value>
        /// <remarks>
        /// <para>This property connects the name box control with the Spread control.</para>
        /// <para>To attach the name box with the Spread 5.0 ADK control, use the <see cref="NameBox.Attach"/> method.</para>
        /// <para>After attaching the name box and the Spread control, access the Spread control through this property.</para>
        /// <note type="caution">If the name box control is acting as a name box for more than one spread, when you switch the client spread control, the name box control will not function correctly. To work around this issue, detach the name box and then attach it again when switching spread controls at run time.</note>
        /// </remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RalraNo Spread
		{
            get { return _spread; }
            set { _spread = value; }
        }

        /// <summary>
        /// Detaches the name box from the Spread 5.0 ADK spread control.
        /// </summary>
        /// <example>
        /// <para>The following example removes the previously referenced spread object from the name box control.</para>
        /// <code lang="CS">nameBox.Detach()</code>
        /// <code lang="VB">nameBox.Detach()</code>
        /// </example>
        public void Detach()
        {
            // The spreadsheet's back-reference is cleared as well, so it can be attached to a name
            // box again later.
            if (_spread is RalraNo spread)
            {
                if (!DesignMode)
                {
                    DetachEvents();
                }

                spread.NameBoxControl = null;
                _spread = null;
                DataSource = null;
            }
        }

        /// <summary>
        /// Associates the name box with a Spread 5.0 ADK spread control.
        /// </summary>
        /// <param name="spread">The spread control to attach to the name box control.</param>
        /// <example>
        /// <para>The following example associates the name box with explicitly declared spread control.</para>
        /// <code lang="CS">nameBox.Attach(ralraNo1);</code>
        /// <code lang="VB">nameBox.Attach(ralraNo1)</code>
        /// </example>
        public void Attach(RalraNo spread)
        {
            // A box can serve one spreadsheet and a spreadsheet one box; a second attach throws.
            if (_spread != null)
            {
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.NameTextBox.NameTextBoxAlreadyAttached"));
            }

            if (spread.NameBoxControl != null)
            {
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.NameTextBox.SpreadCannotBeAttachedTwice"));
            }

            _spread = spread;
            _spread.NameBoxControl = this;

            if (!DesignMode)
            {
                // Events are wired only when the root workbook has no child workbooks; the enabled
                // state is checked either way.
                System.Collections.ArrayList childBooks = spread.GetRootWorkbook().GetChildWorkbooks();
                if (childBooks.Count == 0)
                {
                    AttachEvents();
                }

                UpdateEnabledState();
            }
        }

        /// <summary>
        /// Subclasses the edit child so its hover and leave messages raise the owner's MouseEnter
        /// and MouseLeave.
        /// </summary>
        private class HoverWindow : NativeWindow
        {
            private const int WM_MOUSEHOVER = 0x02A1;
            private const int WM_MOUSELEAVE = 0x02A3;

            private NameBox _owner;

            public HoverWindow(NameBox owner)
            {
                _owner = owner;
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_MOUSELEAVE)
                {
                    _owner.OnMouseLeaveRelay();
                }
                else if (m.Msg == WM_MOUSEHOVER)
                {
                    _owner.OnMouseEnterRelay();
                }
                base.WndProc(ref m);
            }
        }

    }
}
