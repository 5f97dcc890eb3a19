/*
 * Lets the user choose a data range and a location range for sparklines on the control's active
 * sheet, or a single date-axis range, and turns the choice into a sparkline command or a sparkline
 * formula. The constructor picks one of four modes from its arguments, and that mode decides what
 * OnShown, through LocationPanelInit and InitText, fills in and hides. Execute either hands a
 * checked formula option to the base form, which calls back into GetParameter and
 * GetFormulaInternal, or runs IsValidFormula and then Accept, which builds and executes a
 * SparklineCommand. Sheet and cell state captured at construction (startSheet, AnchorCell) or at
 * show time (_sheetView, _selectedCell, _selections) is shared by those later steps, and OnClosed
 * uses it to restore the active sheet.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread.UndoRedo;
using OldSpread = FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Collections;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.DataVisualization;
using System.Collections.Generic;
using CalcEngine = FarPoint.CalcEngine;
using FarPoint.Win.Spread;

/// <summary>
/// Modeless dialog built on the formula input form; its main control is the four-row table built by
/// InitializeComponent.
/// </summary>
internal class SparklineFormDialog : InputFormulaForm
{
    /// <summary>
    /// Single sparkline being edited; LocationPanelInit reads it only in EditData mode.
    /// </summary>
    private ExcelSparkline _currentSparkline;
    /// <summary>
    /// Group being edited; when set, GetDatetimeAxis reads the date range from it instead of
    /// scanning the selection.
    /// </summary>
    private ExcelSparklineGroup _currentSparklineGroup;
    /// <summary>
    /// Mode fixed in the constructor and read by every later step to decide what is shown, checked
    /// and executed.
    /// </summary>
    private EditMode2 _status;
    /// <summary>
    /// Location ranges of the edited group, mapped to view coordinates; in EditGroup mode
    /// LocationPanelInit may replace them with one range per cell.
    /// </summary>
    private List<CellRange> _locationRanges;
    /// <summary>
    /// Data ranges gathered from the edited sparkline or group; OnShown only switches sheets when
    /// this holds at least one range.
    /// </summary>
    private List<CellRange> _dataCellRanges;
    /// <summary>
    /// Checked in OnShown's date-axis branch to decide between showing a range and clearing the
    /// selection.
    /// </summary>
    private CellRange _dataCellRange;
    /// <summary>
    /// Sheet selections captured in OnShown before LocationPanelInit, which uses them to prefill
    /// one of the boxes in Create mode.
    /// </summary>
    private CellRange[] _selections;
    /// <summary>
    /// Null unless a constructor that takes a type or a name sets it; both IsValidFormula and
    /// GetParameter compare it against the three sparkline function names.
    /// </summary>
    private string _functionName;

    /// <summary>
    /// Sheet active when the date-axis dialog opened; Accept prefers it over startSheet or the
    /// active sheet.
    /// </summary>
    private SheetView _sheetView;
    private Cell _selectedCell;

    private CellRange[] _locationCellRangeArray;

    /// <summary>
    /// Sparkline kind used by Accept in Create mode; m_Init overrides the Line default only for the
    /// three sparkline function names.
    /// </summary>
    private OldSpread.SparklineType _type = OldSpread.SparklineType.Line;

    /// <summary>
    /// Shared by all instances; int.MinValue on either axis means no position is stored, so OnShown
    /// keeps the default placement.
    /// </summary>
    private static Point _pos = new Point(int.MinValue, int.MinValue);

    /// <summary>
    /// Dialog modes; DateAxis takes precedence over the others, then EditGroup, then EditData, and
    /// Create is the fallback.
    /// </summary>
    private enum EditMode2
    {
        Create,
        EditGroup,
        EditData,
        DateAxis
    }

    /// <summary>
    /// Name the base form uses to build the formula text; null when no type or name was given.
    /// </summary>
    protected override string FunctionName
    {
        get
        {
            return _functionName;
        }
    }

    /// <summary>
    /// Chooses the mode in precedence order date axis, group, single sparkline, create, and records
    /// the start sheet and anchor cell that relative references and OnClosed rely on.
    /// </summary>
    public SparklineFormDialog(RalraNo spread, ExcelSparkline sparkline, ExcelSparklineGroup group, bool isDateAxis)
        : base(spread)
    {
        if (spread == null)
            Close();
        useStartSheetReferenceStyle = true;
        _currentSparkline = sparkline;
        _currentSparklineGroup = group;
        this._dataCellRanges = new List<CellRange>();

        if (isDateAxis)
        {
            this._status = EditMode2.DateAxis;
            // The location box is not used for a date axis, so the panel loses one text-box height
            // right away; LocationPanelInit later sets its final height.
            this.locationPanel.Height -= this.txtLocationRange.Height;
        }
        else
        {
            if (group != null)
            {
                this._status = EditMode2.EditGroup;
                // Works on a copy of the group's ranges, then converts them to the root workbook
                // view's coordinates for the active sheet when that view exists.
                this._locationRanges = group.CopyCellRanges();
                OldSpread.SpreadView sheetView = spread.GetRootWorkbook();

                if(sheetView != null)
                {
                    this._locationRanges = sheetView.GetViewCellRanges(this._locationRanges, spread.ActiveSheet);
                }
            }
            else if (sparkline != null)
            {
                this._status = EditMode2.EditData;
            }
            else
            {
                this._status = EditMode2.Create;
            }
        }

        if (spread != null)
        {
            // Ends in-cell editing before the dialog reads the active sheet and its active cell.
            spread.StopCellEditing();
        }

        this.txtLocationRange.AutoExcludeSheetName = true;
        this.txtDataRange.AutoExcludeSheetName = true;

        // Only Create mode can offer the formula-sparkline option, and only if the cascade
        // function type can be loaded; every edit mode passes false for all three flags.
        if (this._status == EditMode2.Create)
        {
            SetIsFormulaSparklineCheckBox(IsCascadeFunctionPresent, true, false);
        }
        else
        {
            // Data references are written relative in the edit modes but absolute for a date axis.
            this.txtDataRange.FormulaAsRelative = this._status != EditMode2.DateAxis;
            SetIsFormulaSparklineCheckBox(false, false, false);
        }

        if (spread != null)
        {
            // Captured once so that later sheet switches made while picking ranges do not change
            // the sheet that validation and relative references are measured from.
            startSheet = spread.ActiveSheet;
            AnchorCell = startSheet.ActiveCell;
        }
    }

    /// <summary>
    /// Builds the controls and gives the table panel to the base form as its main content.
    /// </summary>
    protected override Control InitializeMainControl()
    {
        InitializeComponent();
        return this.locationPanel;
    }

    public SparklineFormDialog(RalraNo spread)
        : this(spread, null, null, false)
    {
    }

    /// <summary>
    /// Maps the sparkline type to its function name before m_Init; a type outside the three cases
    /// leaves the name null, so m_Init keeps two arguments and the non-sparkline checkbox flags.
    /// </summary>
    public SparklineFormDialog(RalraNo spread, OldSpread.SparklineType type)
        : this(spread, null, null, false)
    {
        switch (type)
        {
            case OldSpread.SparklineType.Column:
                _functionName = "COLUMNSPARKLINE";
                break;
            case OldSpread.SparklineType.Line:
                _functionName = "LINESPARKLINE";
                break;
            case OldSpread.SparklineType.Winloss:
                _functionName = "WINLOSSSPARKLINE";
                break;
            default:
                break;
        }
        this.m_Init();
    }

    /// <summary>
    /// Takes a function name as given; m_Init then derives the type and the argument count from it.
    /// </summary>
    public SparklineFormDialog(RalraNo spread, string name)
        : this(spread, null, null, false)
    {
        _functionName = name;
        this.m_Init();
    }

    /// <summary>
    /// Derives the sparkline type and argument limit from _functionName: the three sparkline
    /// functions allow two arguments, CASCADESPARKLINE allows one, and any other name, null
    /// included, keeps two with the sparkline flag off.
    /// </summary>
    private void m_Init()
    {
        bool isSparklineFunction = false;
        int maxArgs = 2;
        switch (_functionName)
        {
            case "COLUMNSPARKLINE":
                this._type = OldSpread.SparklineType.Column;
                isSparklineFunction = true;
                break;
            case "LINESPARKLINE":
                this._type = OldSpread.SparklineType.Line;
                isSparklineFunction = true;
                break;
            case "WINLOSSSPARKLINE":
                this._type = OldSpread.SparklineType.Winloss;
                isSparklineFunction = true;
                break;
            case "CASCADESPARKLINE":
                maxArgs = 1;
                break;
        }
        this.MaxArgs = maxArgs;
        SetIsFormulaSparklineCheckBox(IsCascadeFunctionPresent, isSparklineFunction, !isSparklineFunction); 
    }

    /// <summary>
    /// Looks the type up by assembly-qualified name with throwOnError false, so a missing type or
    /// assembly yields false instead of an exception.
    /// </summary>
    private bool IsCascadeFunctionPresent
    {
        get
        {
            return Type.GetType("GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CascadeSparklineFunction, GrapeCity.Spreadsheet.DataVisualization", false) != null;
        }
    }

    /// <summary>
    /// Shows the dialog modelessly over the owner and returns at once; the result is handled later
    /// in Execute and OnClosed.
    /// </summary>
    public static Form OpenSparklineForm(Form owner, RalraNo spread, OldSpread.SparklineType type)
    {
        SparklineFormDialog form = new SparklineFormDialog(spread, type);
        form.Show(owner);
        return form;
    }

    /// <summary>
    /// Loads label and title text from the resource strings; OnShown runs it after
    /// LocationPanelInit so the mode is final, and date-axis mode also replaces the data
    /// description.
    /// </summary>
    private void InitText()
    {
        ResourceManager resArray = null;
        resArray = SpreadResources.ResourceStrings2;
        
        lblDataRangeDescription.Text = resArray.GetString("ChooseDataLabel");
        lblLocationDescription.Text = resArray.GetString("ChooseLocationLabel");
        lblDataRange.Text = resArray.GetString("DataRangeLabel");
        lblLocationRange.Text = resArray.GetString("LocationRangeLabel");

        switch(_status)
        {
            case EditMode2.Create:
                this.Text = resArray.GetString("CreateForm_Title");
                break;
            case EditMode2.EditGroup:
                this.Text = resArray.GetString("EditGroupForm_Title");
                break;
            case EditMode2.EditData:
                this.Text = resArray.GetString("EditDataForm_Title");
                break;
            case EditMode2.DateAxis:
                this.Text = resArray.GetString("DateAxisForm_Title");
                lblDataRangeDescription.Text = resArray.GetString("DateAxisLabel");
                break;
        }
    }

    /// <summary>
    /// Parses the location box text as references in the workbook's evaluation context;
    /// IsValidFormula does not call it, but GetParameter and GetFormulaInternal do.
    /// </summary>
    public override GrapeCity.Spreadsheet.Reference[] GetLocationRanges()
    {
        var context = spread.AsWorkbook().WorkbookSet.CalculationEngine.EvaluationContext;
        return GetReferences(context, txtLocationRange.Text);
    }

    /// <summary>
    /// On cancel, returns to the sheet that was active when the dialog opened; on OK, switches to
    /// the sheet named in the location text. Parse errors are swallowed so that closing always
    /// completes.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        if (spread != null)
        {
            OldSpread.SheetView activeSheet = null;
            List<CellRange> crlist = new List<CellRange>();

            if (base.DialogResult != DialogResult.OK)
            {
                // The Contains check keeps the control from switching to a sheet that was removed
                // while the dialog was open.
                if (startSheet != null && spread.Sheets.Contains(startSheet) && startSheet != spread.ActiveSheet)
                {
                    spread.ActiveSheet = startSheet;
                }
            }
            else
            {
                try
                {
                    // Leading and trailing '=' signs are removed because GetExpression takes the
                    // reference text without them.
                    GetExpression(this.txtLocationRange.Text.Trim('='), out activeSheet, crlist, true);
                    if (activeSheet != null && spread.Sheets.Contains(activeSheet) && activeSheet != spread.ActiveSheet)
                    {
                        spread.ActiveSheet = activeSheet;
                    }
                }
                catch (Exception)
                {
                    //nothing
                }
            }

            spread.Invalidate();
        }
        base.OnClosed(e);
    }

    /// <summary>
    /// Prefills the two boxes for the current mode and chooses which one gets focus; it needs
    /// _selections, so OnShown must set that first.
    /// </summary>
    private void LocationPanelInit()
    {
        if (this.modelessTextBoxes == null)
        {
            this.modelessTextBoxes = new List<ModelessTextBox>();
        }
        // Registers the location box with the base form's list of modeless text boxes.
        this.modelessTextBoxes.Add(this.txtLocationRange);

        if (this._status == EditMode2.DateAxis)
        {
            base.ActiveControl = this.txtDataRange;
            // Hides and disables the location controls for a date axis, since only one range is
            // edited.
            this.txtLocationRange.Visible = this.lblLocationDescription.Visible = this.lblLocationRange.Visible = false;
            this.txtLocationRange.Enabled = this.lblLocationDescription.Enabled = this.lblLocationRange.Enabled = false;
            this.locationPanel.RowStyles[2].Height = 0;
            this.locationPanel.RowStyles[3].Height = 0;
            // The panel keeps only the two data rows, for example 29 + 29 plus the panel's
            // vertical margin.
            var height = ((int)(this.locationPanel.RowStyles[0].Height + this.locationPanel.RowStyles[1].Height)) + this.locationPanel.Margin.Vertical;
            this.locationPanel.Height = height;

            // Stored for GetDatetimeAxis and for Accept, which runs the axis command on this
            // sheet.
            _selectedCell = spread.ActiveSheet.ActiveCell;
            _sheetView = spread.ActiveSheet;

            string datetimeAxis = GetDatetimeAxis();

            // The stored axis text has no '=', so one is added to match what the box normally
            // shows; an empty result leaves the box blank.
            if (!string.IsNullOrEmpty(datetimeAxis))
            {
                this.txtDataRange.Text = "=" + datetimeAxis;
                this.txtDataRange.Select();
            }
        }
        else if (this._status == EditMode2.EditGroup)
        {
            // An empty group leaves both boxes blank.
            if (this._currentSparklineGroup.Count > 0)
            {
                Graphics graphics = CreateGraphics();
                int maxWidth = (int)(25f * graphics.DpiX / 96f);
                graphics.Dispose();

                string formula = string.Empty;

                // Sparklines that return no cell range are skipped.
                foreach (ExcelSparkline sparkline in this._currentSparklineGroup)
                {
                    OldSpread.Model.CellRange range = sparkline.GetCellRange();
                    if (range != null)
                    {
                        _dataCellRanges.Add(range);
                    }
                }

                // Several location ranges, or one range spanning more than one row and more than
                // one column, are expanded into single cells in row-major order, so B2:D3 becomes
                // B2, C2, D2, B3, C3, D3; a single row or column is kept whole.
                if (this._locationRanges.Count > 1
                    || (this._locationRanges.Count == 1
                    && this._locationRanges[0].RowCount > 1
                    && this._locationRanges[0].ColumnCount > 1))
                {
                    List<CellRange> locationRanges = new List<CellRange>();

                    foreach (CellRange range in this._locationRanges)
                    {
                        for (int i = range.Row; i < range.Row + range.RowCount; i++)
                        {
                            for (int j = range.Column; j < range.Column + range.ColumnCount; j++)
                            {
                                locationRanges.Add(new CellRange(i, j, 1, 1));
                            }
                        }
                    }

                    // The start sheet is passed only when the box omits sheet names, so references
                    // on that sheet can be written without one.
                    OldSpread.SheetView localStartSheet = this.txtLocationRange.AutoExcludeSheetName?startSheet:null;

                    formula += GetFormula(locationRanges.ToArray(), true, this.txtLocationRange.FormulaAsRelative, localStartSheet);
                    // The expanded list replaces _locationRanges, and OnShown checks its count
                    // later.
                    this._locationRanges = locationRanges;
                }
                else
                {
                    OldSpread.SheetView localStartSheet = this.txtLocationRange.AutoExcludeSheetName ? startSheet : null;

                    formula +=GetFormula(this._locationRanges.ToArray(), true, this.txtLocationRange.FormulaAsRelative, localStartSheet);
                }

                if (!string.IsNullOrEmpty(formula))
                {
                    this.txtLocationRange.Text = "=" + formula;
                }

                // The data box shows the group's source data text as stored.
                this.txtDataRange.Text = ((GrapeCity.Spreadsheet.ISparklineGroup)this._currentSparklineGroup.Group).SourceData;
                base.ActiveControl = this.txtLocationRange;
            }
        }
        else if (this._status == EditMode2.EditData)
        {
            base.ActiveControl = this.txtDataRange;
            this.txtLocationRange.Visible = this.lblLocationDescription.Visible = this.lblLocationRange.Visible = false;
            this.txtLocationRange.Enabled = this.lblLocationDescription.Enabled = this.lblLocationRange.Enabled = false;
            this.locationPanel.RowStyles[2].Height = 0;
            this.locationPanel.RowStyles[3].Height = 0;
            var height = ((int)(this.locationPanel.RowStyles[0].Height + this.locationPanel.RowStyles[1].Height)) + this.locationPanel.Margin.Vertical;
            this.locationPanel.Height = height;

            // The location is the sparkline's own cell, and the data text comes from its formula
            // text with '=' added.
            CellRange dataCellRange = _currentSparkline.GetCellRange();
            if (dataCellRange != null)
            {
                _dataCellRanges.Add(dataCellRange);
            }

            List<CellRange> expRangeList = new List<CellRange>();
            expRangeList.Add(new CellRange(_currentSparkline.Row, _currentSparkline.Column, 1, 1));

            OldSpread.SheetView loclaStartSheet = this.txtLocationRange.AutoExcludeSheetName ? startSheet : null;
            string formula = GetFormula(expRangeList.ToArray(), true, this.txtLocationRange.FormulaAsRelative, loclaStartSheet);
            
            if (!string.IsNullOrEmpty(formula))
            {
                this.txtLocationRange.Text = "=" + formula;
            }

            var _formula = _currentSparkline.GetFormulaText(true, default(bool?));
            if(!string.IsNullOrEmpty(_formula))
            {
                this.txtDataRange.Text ="="+_formula;
            }
        }
        else
        {
            int maxWidth = 25;
            Graphics graphics = CreateGraphics();
            maxWidth = (int)(maxWidth * graphics.DpiX / 96f);
            graphics.Dispose();

            if (_selections != null && _selections.Length != 0)
            {
                CellRange s;

                // A selection counts as a location only if every range is a single row or column
                // and every cell in it has no value; for example, empty F1:F5 fills the location
                // box, while A1:E5 holding values fills the data box.
                bool isValueCell = true;
                bool isSingleRange = true;
                for (int i = 0; i < _selections.Length; i++)
                {
                    s = _selections[i];
                    if (s.RowCount > 1 && s.ColumnCount > 1)
                    {
                        isSingleRange = false;
                        break;
                    }
                }
                for (int i = 0; i < _selections.Length; i++)
                {
                    s = _selections[i];
                    for (int j = s.Column; j < s.Column + s.ColumnCount; j++)
                    {
                        for (int k = s.Row; k < s.Row + s.RowCount; k++)
                        {
                            // Stops at the first cell with a value; both enclosing loops then stop
                            // too.
                            if (spread.ActiveSheet.GetValue(k, j) != null)
                            {
                                isValueCell = false;
                                break;
                            }
                        }
                        if (!isValueCell)
                            break;
                    }
                    if (!isValueCell)
                        break;
                }

                if (!(isValueCell && isSingleRange))
                {

                    OldSpread.SheetView localStartSheet = this.txtDataRange.AutoExcludeSheetName ? startSheet : null;
                    this.txtDataRange.Text = GetFormula(_selections, true, this.txtDataRange.FormulaAsRelative, localStartSheet);
                    base.ActiveControl = this.txtLocationRange;
                }
                else
                {
                    OldSpread.SheetView localStartSheet = this.txtLocationRange.AutoExcludeSheetName ? startSheet : null;
                    this.txtLocationRange.Text = GetFormula(_selections, true, this.txtLocationRange.FormulaAsRelative, localStartSheet);
                    base.ActiveControl = this.txtDataRange;
                }
            }
            else
            {
                // With no selection, the active cell becomes the location and the data box gets
                // focus.
                Cell activeCell = spread.ActiveSheet.ActiveCell;
                OldSpread.SheetView localStartSheet = this.txtLocationRange.AutoExcludeSheetName ? startSheet : null;

                this.txtLocationRange.Text = GetFormula(new CellRange[] { new OldSpread.Model.CellRange(activeCell.Row.Index, activeCell.Column.Index, 1, 1) }, true, this.txtLocationRange.FormulaAsRelative, localStartSheet);
                base.ActiveControl = this.txtDataRange;
            }

            // Clears the sheet selections once they have been copied into a text box.
            ClearSelectionInSheets(spread);
        }
    }

    /// <summary>
    /// With a known group, returns that group's date range. Otherwise it scans every sparkline
    /// inside the sheet selections and returns their shared date range, or null if any one has none
    /// or any two differ.
    /// </summary>
    private string GetDatetimeAxis()
    {
        if (this._currentSparklineGroup != null)
        {
            return GetDatetimeAxis(_currentSparklineGroup.Group);
        }
        
        GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet)_sheetView.AsWorksheet();
        string formula = null;
        string tempFormula = null;
        bool first = true;

        foreach (var range in worksheet.View.GetSelections(false))
        {
            foreach (var item in worksheet.Sparklines.EnumerateNonEmptyItems(range.Row, range.Column, range.Row2, range.Column2))
            {
                tempFormula = GetDatetimeAxis(item.Value.Group);
                if(tempFormula == null)
                {
                    return null;
                }
                if(first)
                {
                    formula = tempFormula;
                    first = false;
                }
                else if(tempFormula != formula)
                {
                    return null;
                }
            }
        }

        return formula;
    }

    /// <summary>
    /// Writes the date range in R1C1 when the engine does not use A1 style, and in A1 relative to
    /// the origin otherwise or when the group has no worksheet; with no date range it returns null.
    /// </summary>
    private string GetDatetimeAxis(GrapeCity.Spreadsheet.SparklineGroup group)
    {
        if (group.DateRange != null)
        {
            if (group.Worksheet != null)
            {
                if (group.Worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle != GrapeCity.Spreadsheet.ReferenceStyle.A1)
                {
                    return group.DateRange.RefersToR1C1;
                }
                else
                {
                    return group.DateRange.GetRefersTo(0, 0);
                }
            }
            else
            {
                return group.DateRange.GetRefersTo(0, 0);
            }
        }

        return null;
    }

    /// <summary>
    /// Restores the stored position, captures the selection, fills the boxes and labels, then moves
    /// the control to the sheet that the focused box refers to.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        if(_pos.X != int.MinValue && _pos.Y != int.MinValue)
        {
            this.Location = _pos;
        }
        // Must come before LocationPanelInit, which reads _selections.
        _selections = spread.ActiveSheet.GetSelections();

        LocationPanelInit();
        InitText();

        base.OnShown(e);

        if (spread != null)
        {
            // Turns on modeless selecting in the active view while the dialog is open.
            spread.ActiveView.IsModelessSelecting = true;
            OldSpread.SheetView activeSheet = null;
            List<CellRange> crlist = new List<CellRange>();

            if (base.ActiveControl == this.txtDataRange)
            {
                if (this._status == EditMode2.DateAxis)
                {
                    GetExpression(this.txtDataRange.Text.Trim('='), out activeSheet, crlist, true);
                    if (_dataCellRange != null)
                    {
                        if (activeSheet != null && spread.Sheets.Contains(activeSheet))
                        {
                            spread.ActiveSheet = activeSheet;
                            ShowSelectedCellRange(activeSheet, _dataCellRange);
                        }
                    }
                    else
                    {
                        ClearSelectionInSheets(spread);
                    }
                }
                else
                {
                    // In Create mode the data box text is not parsed, so activeSheet stays null
                    // and no sheet switch happens.
                    if (this._status != EditMode2.Create)
                        GetExpression(this.txtDataRange.Text.Trim('='), out activeSheet, crlist, true);
                    if (_dataCellRanges != null && _dataCellRanges.Count > 0 && activeSheet != null && spread.Sheets.Contains(activeSheet))
                    {
                        spread.ActiveSheet = activeSheet;
                    }
                }
            }
            else if (base.ActiveControl == this.txtLocationRange)
            {
                // Only an edit that loaded location ranges parses the location box to select the
                // sheet it names.
                if (_locationRanges != null && _locationRanges.Count > 0)
                {
                    GetExpression(this.txtLocationRange.Text.Trim('='), out activeSheet, crlist, true);
                    if (activeSheet != null && spread.Sheets.Contains(activeSheet))
                    {
                        spread.ActiveSheet = activeSheet;
                    }
                }
            }

            base.ActiveControl.Focus();
        }
    }

    /// <summary>
    /// Supplies the formula arguments: index 0 is the data range text, index 1 the orientation
    /// flag. Returns false when the value is empty.
    /// </summary>
    protected override bool GetParameter(int i, out string retValue)
    {
        if (i == 0)
        {
            retValue = GetRangeAsText(this.txtDataRange);
            var locationRangeArray = GetLocationRanges();

            // In R1C1 style the data text is parsed at AnchorCell and written again at the first
            // location cell, so relative offsets are measured from the cell that will hold the
            // formula.
            if(spread.ActiveSheet.ReferenceStyle== OldSpread.Model.ReferenceStyle.R1C1&&locationRangeArray!=null&&locationRangeArray.Length>0)
            {
                var sheetNoName = spread.ActiveSheet.AsWorksheet();
                
                var expr = sheetNoName.ParseFormula(retValue, AnchorCell.Row.Index, AnchorCell.Column.Index, false);
                
                if(expr!=null)
                {
                    var text = sheetNoName.UnparseFormula(expr, AnchorCell.Row.Index, AnchorCell.Column.Index, true);

                    var exprArg = sheetNoName.ParseFormula(text, locationRangeArray[0].Row, locationRangeArray[0].Column, true);

                    retValue = sheetNoName.UnparseFormula(exprArg, locationRangeArray[0].Row, locationRangeArray[0].Column, false);
                }

            }
        }
        else
        {
            // For the three sparkline functions, the flag is "1" when the single data reference is
            // one row spanning several columns (A1:E1) and "0" otherwise (A1:A5 or several
            // references); other functions, or an unchecked option, give an empty value.
            if (cbFmlSparkline.Checked)
            {
                if (FunctionName == "COLUMNSPARKLINE" || _functionName == "LINESPARKLINE" || _functionName == "WINLOSSSPARKLINE")
                {
                    retValue = "0";
                    var context = spread.AsWorkbook().WorkbookSet.CalculationEngine.EvaluationContext;
                    var rranges = GetReferences(context, txtDataRange.Text);
                    
                    if (rranges != null && rranges.Length == 1)
                    {
                        var worksheet = spread.ActiveSheet.AsWorksheet();
                        // Adjusts the reference in place through ref before its row and column
                        // counts are read.
                        worksheet.RefineAccessibleRangeReference(ref rranges[0]);
                        var rrange = rranges[0];
                        
                        if (rrange.RowCount == 1 && rrange.ColumnCount > 1)
                        {
                            retValue = "1";
                        }
                    }
                }
                else
                {
                    retValue = "";
                }
            }
            else
            {
                retValue = "";
            }
        }
        return !string.IsNullOrEmpty(retValue);
    }

    /// <summary>
    /// When there are several location references and as many data references, builds one formula
    /// per location, pairing the i-th data reference with the i-th location and adding the
    /// orientation flag when present. A single location or a count mismatch falls back to the base
    /// form's single formula.
    /// </summary>
    protected override string[] GetFormulaInternal()
    {
        var llist = GetLocationRanges();
        var context = spread.AsWorkbook().WorkbookSet.CalculationEngine.EvaluationContext;
        
        var dlist = GetReferences(context, txtDataRange.Text);
        GetParameter(1, out string parameter);

        if (llist.Length == 1 || dlist.Length != llist.Length)
        {
            return base.GetFormulaInternal();
        }

        // The {0} placeholder takes each data reference; with the flag "1" this gives the pattern
        // NAME({0},1).
        var function = FunctionName + "({0}" + (string.IsNullOrEmpty(parameter) ? "" : "," + parameter) + ")";
        var formulas = new string[llist.Length];
        for (int i = 0; i < llist.Length; i++)
        {
            formulas[i] = string.Format(function, dlist[i]);
        }

        return formulas;
    }

    /// <summary>
    /// A checked formula option goes to the base form's formula path; otherwise the ranges are
    /// checked and turned into a command.
    /// </summary>
    public override void Execute()
    {
        if (cbFmlSparkline.Checked)
        {
            base.Execute();
            return;
        }
        if (IsValidFormula())
        {
            Accept();
        }
    }

    /// <summary>
    /// Returns true when the boxes describe usable ranges; otherwise it shows the invalid-reference
    /// message, focuses the box judged at fault and returns false. Any exception counts as invalid.
    /// </summary>
    public override bool IsValidFormula()
    {
        ResourceManager resArray = null;
        resArray = SpreadResources.ResourceStrings2;

        bool isFocusDataRange = true;

        try
        {
            // With an empty location, focus goes to the data box if it is also empty, otherwise to
            // the location box.
            if (string.IsNullOrEmpty(this.txtLocationRange.Text) && this._status != EditMode2.DateAxis)
            {
                isFocusDataRange = string.IsNullOrEmpty(this.txtDataRange.Text);
                return ShowInvalidReference(isFocusDataRange);
            }
            else if (this._status != EditMode2.DateAxis && string.IsNullOrEmpty(this.txtDataRange.Text))
            {
                isFocusDataRange = string.IsNullOrEmpty(this.txtDataRange.Text);
                return ShowInvalidReference(isFocusDataRange);
            }
            else
            {
                //check the formula contain invalid reference
                if (this._status == EditMode2.DateAxis)
                {
                    // For a date axis, an empty text is accepted (Accept then turns the axis off);
                    // otherwise it must parse to exactly one range.
                    string formulaText = this.txtDataRange.Text.Trim(new char[] { '=', ')', '(' });
                    if (!string.IsNullOrEmpty(formulaText))
                    {
                        List<CellRange> outList = new List<CellRange>();
                        OldSpread.SheetView foundSheet = null;

                        try
                        {
                            GetExpression(formulaText, out foundSheet, outList, true);
                        }
                        catch 
                        {
                            return ShowInvalidReference(isFocusDataRange);
                        }

                        if (outList == null || outList.Count != 1)
                        {
                            return ShowInvalidReference(isFocusDataRange);
                        }
                    }

                    return true;
                }

                ArrayList al = new ArrayList();
                List<CellRange> locationList = new List<CellRange>();
                List<CellRange> dataList = new List<CellRange>();
                OldSpread.SheetView dataSheet = null;
                OldSpread.SheetView locationSheet = null;

                List<CalcEngine.Expression> expressionList = new List<CalcEngine.Expression>();

                try
                {
                    string dataRange = this.txtDataRange.Text.Trim('=');
                    string locationRange = this.txtLocationRange.Text.Trim('=');

                    // ParseReferences fills its list argument; the last parsed item's Source
                    // decides the sheet, and a null Source means the text named no sheet, so the
                    // start sheet or active sheet is assumed.
                    var list = ParseReferences(dataRange, locationList);
                    if(list != null)
                    {
                        var objData = list[list.Count - 1];
                        SpreadWorksheet2 sourceSheet = objData.Source as SpreadWorksheet2;
                        if(sourceSheet != null)
                        {
                            dataSheet = sourceSheet.SheetView;
                        }
                        else if(objData.Source == null)
                        {
                            dataSheet = startSheet ?? spread.ActiveSheet;
                        }
                    }
                    
                    // Ranges parsed from the location text go into dataList here, and the checks
                    // below read them from that list.
                    list = ParseReferences(locationRange, dataList);
                    
                    if(list != null)
                    {
                        var objData = list[list.Count - 1];
                        SpreadWorksheet2 sourceSheet = objData.Source as SpreadWorksheet2;
                        if(sourceSheet != null)
                        {
                            locationSheet = sourceSheet.SheetView;
                        }
                        else if(objData.Source == null)
                        {
                            locationSheet = startSheet ?? spread.ActiveSheet;
                        }
                    }


                    //are not same sheets
                    if (locationSheet != startSheet)
                    {
                        isFocusDataRange = false;
                        return ShowInvalidReference(isFocusDataRange);
                    }
                }
                catch
                {
                    isFocusDataRange = locationList.Count == 0;
                    return ShowInvalidReference(isFocusDataRange);
                }
                // Both texts must have produced at least one range.
                if (locationList.Count == 0 || dataList.Count == 0)
                {
                    isFocusDataRange = locationList.Count == 0;
                    return ShowInvalidReference(isFocusDataRange);
                }

                //data range check
                bool isDataRangeWrongAtCenter = false;
                bool isLocationMoreThanData = false;

                int value = 0;
                // Each range in dataList must be a single row or column; their lengths are summed,
                // so A1:A3 plus B1:D1 gives 3 + 3 = 6.
                foreach (CellRange cellRange in dataList)
                {
                    int cellRangeCol = cellRange.Column == -1 ? locationSheet.ColumnCount : cellRange.ColumnCount;
                    int cellRangeRow = cellRange.RowCount == -1 ? locationSheet.RowCount : cellRange.RowCount;

                    if (!(cellRangeCol == 1 || cellRangeRow == 1))
                    {
                        isDataRangeWrongAtCenter = true;
                        break;
                    }
                    else
                    {
                        value += Math.Max(cellRangeCol, cellRangeRow);
                    }
                }

                // With several entries in locationList, the summed length must equal their count,
                // so three entries need a total of 3.
                if (!isDataRangeWrongAtCenter && locationList.Count != 1)
                {
                    isDataRangeWrongAtCenter = value != locationList.Count;
                }
                else if(!isDataRangeWrongAtCenter)
                {
                    // With one entry, and only for the three sparkline functions, the summed
                    // length must match either its row count or its column count.
                    if (_functionName == "COLUMNSPARKLINE" || _functionName == "LINESPARKLINE" || _functionName == "WINLOSSSPARKLINE")
                    {
                        int expr1CellRangeRow = locationList[0].RowCount == -1 ? dataSheet.RowCount : locationList[0].RowCount;
                        int expr1CellRangeCol = locationList[0].ColumnCount == -1 ? dataSheet.ColumnCount : locationList[0].ColumnCount;

                        isLocationMoreThanData = (value != expr1CellRangeRow && value != expr1CellRangeCol);
                    }
                }

                if (isDataRangeWrongAtCenter)
                {
                    isFocusDataRange = false;
                    return ShowInvalidReference(isFocusDataRange);
                }
                
                if (isLocationMoreThanData)
                {
                    return ShowInvalidReference(isFocusDataRange);
                }
            }
        }
        catch(Exception)
        {
            return ShowInvalidReference(isFocusDataRange);
        }
        return true;
    }

    /// <summary>
    /// Shows the invalid-reference message, focuses the chosen box and always returns false, so
    /// callers can return its result directly.
    /// </summary>
    private bool ShowInvalidReference(bool isFocusDataRange)
    {
        MessageBox.Show(ResourceManager.GetString("InvalidReference"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        
        if (isFocusDataRange)
        {
            txtDataRange.Focus();
        }
        else
        {
            txtLocationRange.Focus();
        }
        return false;
    }

    /// <summary>
    /// Date-axis mode runs an axis command through the undo manager, turning the axis off when the
    /// text is empty. Other modes build a create or modify command from the trimmed texts. A failed
    /// command keeps the dialog open with a message.
    /// </summary>
    private void Accept()
    {
        ResourceManager resArray = null;
        resArray = SpreadResources.ResourceStrings2;

        if (this._status == EditMode2.DateAxis)
        {
            string dataRange = this.txtDataRange.Text.Trim(new char[] { '=', ')', '(' });
            bool isCancel = false;
            if (string.IsNullOrEmpty(dataRange))
            {
                isCancel = true;
            }

            SheetView sv = (_sheetView == null) ? spread.ActiveSheet : _sheetView;
            // The second argument is false when the trimmed text is empty, and the command then
            // receives an empty range text.
            var command = SparklineCommand.ChangeAxisType(sv.AsWorksheet(), !isCancel, dataRange);
            this.spread.UndoManager.Execute(command);
            base.DialogResult = DialogResult.OK;
            ClearSelectionInSheets(spread);
            this.Close();
            return;

        }

        // Uses the date-axis sheet if one was stored, otherwise the sheet active when the dialog
        // opened.
        SheetView activeSheet = (_sheetView == null) ? startSheet : _sheetView;
        // Trim removes '=', '(' and ')' from the ends of the text only, not from inside it.
        string dataRangeText = this.txtDataRange.Text.Trim(new char[] { '=', ')', '(' });
        string locationRangeText = this.txtLocationRange.Text.Trim(new char[] { '=', ')', '(' });

        SparklineCommand command2 = null;
        switch (this._status)
        {
            case EditMode2.Create:
                command2 = SparklineCommand.AddSparklineGroup(activeSheet.Worksheet, ExcelSparklineGroup.ToSparkType(this._type), dataRangeText, locationRangeText);
                break;
            case EditMode2.EditGroup:
                command2 = SparklineCommand.ModifySparklineGroup(activeSheet.Worksheet, dataRangeText, locationRangeText);
                break;
            case EditMode2.EditData:
                command2 = SparklineCommand.ModifyDataSparkline(activeSheet.Worksheet, dataRangeText, locationRangeText);
                break;
        }

        if (command2 != null)
        {
            if (!spread.ActiveView.ExecuteCommand(command2).Success)
            {
                // A failed EditData command reports invalid data; the other modes report an
                // invalid reference.
                System.Windows.Forms.MessageBox.Show(this._status == EditMode2.EditData ? resArray.GetString("InvalidData") : ResourceManager.GetString("InvalidReference"), resArray.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
        }
        ClearSelectionInSheets(spread);
        base.DialogResult = DialogResult.OK;
        this.Close();
    }

    /// <summary>
    /// Builds a new expression of the same reference kind at the given coordinates, keeping its
    /// external source and row and column relative flags; any other expression kind gives null.
    /// </summary>
    private CalcEngine.Expression ChangeExpression(CalcEngine.Expression expr0, int row0, int col0, int row1, int col1)
    {
        CalcEngine.Expression retExpr = null;
        if (expr0 is CalcEngine.ExternalRangeExpression)
        {
            CalcEngine.ExternalRangeExpression expExterRange = (CalcEngine.ExternalRangeExpression)expr0;

            retExpr = new CalcEngine.ExternalRangeExpression(expExterRange.Source, row0, col0, row1, col1, expExterRange.RowRelative, expExterRange.ColumnRelative);
        }
        else if (expr0 is CalcEngine.RangeExpression)
        {
            CalcEngine.RangeExpression expRange = (CalcEngine.RangeExpression)expr0;

            retExpr = new CalcEngine.RangeExpression(row0, col0, row1, col1, expRange.RowRelative, expRange.ColumnRelative);
        }
        else if (expr0 is CalcEngine.CellExpression)
        {
            CalcEngine.CellExpression expCell = (CalcEngine.CellExpression)expr0;

            retExpr = new CalcEngine.CellExpression(row0, col0, expCell.RowRelative, expCell.ColumnRelative);
        }
        else if (expr0 is CalcEngine.ExternalCellExpression)
        {
            CalcEngine.ExternalCellExpression expExterCell = (CalcEngine.ExternalCellExpression)expr0;

            retExpr = new CalcEngine.ExternalCellExpression(expExterCell.Source, row0, col0, expExterCell.RowRelative, expExterCell.ColumnRelative);
        }

        return retExpr;
    }

    /// <summary>
    /// Reads the row and column relative flags from the four reference kinds; any other expression
    /// leaves both false.
    /// </summary>
    private void GetLocationAndError(CalcEngine.Expression expr1, out bool isRowRelative, out bool isColumnRelative)
    {
        isRowRelative = false;
        isColumnRelative = false;

        if (expr1 is CalcEngine.ExternalRangeExpression)
        {
            CalcEngine.ExternalRangeExpression e = (CalcEngine.ExternalRangeExpression)expr1;
            isRowRelative = e.RowRelative;
            isColumnRelative = e.ColumnRelative;
        }
        else if (expr1 is CalcEngine.RangeExpression)
        {
            CalcEngine.RangeExpression e = (CalcEngine.RangeExpression)expr1;
            isRowRelative = e.RowRelative;
            isColumnRelative = e.ColumnRelative;
        }
        else if (expr1 is CalcEngine.CellExpression)
        {
            CalcEngine.CellExpression e = (CalcEngine.CellExpression)expr1;
            isRowRelative = e.RowRelative;
            isColumnRelative = e.ColumnRelative;
        }
        else if (expr1 is CalcEngine.ExternalCellExpression)
        {
            CalcEngine.ExternalCellExpression e = (CalcEngine.ExternalCellExpression)expr1;
            isRowRelative = e.RowRelative;
            isColumnRelative = e.ColumnRelative;
        }
    }

    /// <summary>
    /// Rebuilds a reference of the same kind in which each relative axis stores an offset from the
    /// start, for example row0 = 2, row1 = 5 gives 3, while an absolute axis keeps row1. The range
    /// kinds use deltaRow and deltaColumn as their second corner; the cell kinds ignore them.
    /// </summary>
    private CalcEngine.Expression ChangeExpression(CalcEngine.Expression expr0, int row0, int col0, int row1, int col1, int deltaRow, int deltaColumn, bool isRowRelative, bool isColumnRelative)
    {
        CalcEngine.Expression retExpr = null;

        if (expr0 is CalcEngine.ExternalRangeExpression)
        {
            CalcEngine.ExternalRangeExpression expExterRange = (CalcEngine.ExternalRangeExpression)expr0;
            int originalRow1 = isRowRelative ? row1 - row0 : row1;
            int originalCol1 = isColumnRelative ? col1 - col0 : col1;
            retExpr = new CalcEngine.ExternalRangeExpression(expExterRange.Source, originalRow1, originalCol1, deltaRow, deltaColumn, expExterRange.RowRelative, expExterRange.ColumnRelative);
        }
        else if (expr0 is CalcEngine.RangeExpression)
        {
            CalcEngine.RangeExpression expRange = (CalcEngine.RangeExpression)expr0;
            int originalRow1 = isRowRelative ? row1 - row0 : row1;
            int originalCol1 = isColumnRelative ? col1 - col0 : col1;
            retExpr = new CalcEngine.RangeExpression(originalRow1, originalCol1, deltaRow, deltaColumn, expRange.RowRelative, expRange.ColumnRelative);
        }
        else if (expr0 is CalcEngine.CellExpression)
        {
            CalcEngine.CellExpression expCell = (CalcEngine.CellExpression)expr0;
            int originalRow1 = isRowRelative ? row1 - row0 : row1;
            int originalCol1 = isColumnRelative ? col1 - col0 : col1;
            retExpr = new CalcEngine.CellExpression(originalRow1, originalCol1, expCell.RowRelative, expCell.ColumnRelative);
        }
        else if (expr0 is CalcEngine.ExternalCellExpression)
        {
            CalcEngine.ExternalCellExpression expExterCell = (CalcEngine.ExternalCellExpression)expr0;
            int originalRow1 = isRowRelative ? row1 - row0 : row1;
            int originalCol1 = isColumnRelative ? col1 - col0 : col1;
            retExpr = new CalcEngine.ExternalCellExpression(expExterCell.Source, originalRow1, originalCol1, expExterCell.RowRelative, expExterCell.ColumnRelative);
        }

        return retExpr;
    }

    /// <summary>
    /// Disposes the component container, when present, before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this._components != null))
        {
            this._components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a two-column table (35/65 percent) with four fixed 29-pixel rows: description, label
    /// and box for data in rows 0–1, and the same for location in rows 2–3. Descriptions span both
    /// columns, and LocationPanelInit collapses rows 2 and 3 when the location is hidden.
    /// </summary>
    private void InitializeComponent()
    {
        this.locationPanel = new System.Windows.Forms.TableLayoutPanel();
        this.txtLocationRange = new OldSpread.ModelessTextBox();
        this.lblLocationRange = new Label();
        this.lblLocationDescription = new Label();
        this.lblDataRange = new Label();
        this.lblDataRangeDescription = new Label();
        this.txtDataRange = new OldSpread.ModelessTextBox();
        this.locationPanel.SuspendLayout();
        // 
        // txtLocationRange
        // 
        this.txtLocationRange.AutoExcludeSheetName = true;
        this.txtLocationRange.DisableText = "";
        this.txtLocationRange.FormulaAsRelative = false;
        this.txtLocationRange.IsCompact = false;
        this.txtLocationRange.PreferModifyRangeReference = false;
        this.txtLocationRange.LastText = "";
        this.txtLocationRange.Name = "LocationRangeTextBox";
        this.txtLocationRange.TabIndex = 5;
        this.txtLocationRange.Margin = new Padding(0, 0, 0, 0);
        this.txtLocationRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;

        // 
        // lblLocationRange
        // 
        this.lblLocationRange.Margin = new Padding(5, 0, 0, 0);

        this.lblLocationRange.Name = "lblLocationRange";
        this.lblLocationRange.TabIndex = 4;
        this.lblLocationRange.Text = "&Location Range:";
        this.lblLocationRange.TextAlign = ContentAlignment.MiddleLeft;
        lblLocationRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;

        // lblLocationDescription
        // 
        this.lblLocationDescription.Location = new Point(0, 0);
        this.lblLocationDescription.Name = "lblLocationDescription";
        this.lblLocationDescription.Size = new Size(331, 22);
        this.lblLocationDescription.TabIndex = 3;
        this.lblLocationDescription.Text = "Choose where you want the sparklines to be placed";
        this.lblLocationDescription.TextAlign = ContentAlignment.MiddleLeft;
        this.lblLocationDescription.Dock = DockStyle.Fill;
        this.lblLocationDescription.Margin = new Padding(0, 0, 0, 0);
        // 

        // lblDataRange
        // 
        this.lblDataRange.Margin = new Padding(5, 0, 0, 0);
        this.lblDataRange.Name = "lblDataRange";
        this.lblDataRange.AutoSize = true;
        this.lblDataRange.TabIndex = 1;
        this.lblDataRange.Text = "&Data Range:";
        this.lblDataRange.TextAlign = ContentAlignment.MiddleLeft;
        lblDataRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;

        // 
        // lblDataRangeDescription
        // 
        this.lblDataRangeDescription.Margin = new Padding(0, 0, 0, 0);
        this.lblDataRangeDescription.Location = new Point(0, 0);
        this.lblDataRangeDescription.Name = "lblDataRangeDescription";
        this.lblDataRangeDescription.Size = new Size(328, 18);
        this.lblDataRangeDescription.TabIndex = 0;
        this.lblDataRangeDescription.Text = "Choose the data that you want";
        this.lblDataRangeDescription.TextAlign = ContentAlignment.MiddleLeft;
        this.lblDataRangeDescription.Dock = DockStyle.Fill;
        // 
        // txtDataRange
        //

        this.txtDataRange.AutoExcludeSheetName = true;
        this.txtDataRange.DisableText = "";
        this.txtDataRange.FormulaAsRelative = true;
        this.txtDataRange.IsCompact = false;
        this.txtDataRange.PreferModifyRangeReference = false;
        this.txtDataRange.LastText = "";
        this.txtDataRange.Margin = new Padding(0, 0, 0, 0);
        this.txtDataRange.Name = "DataRangeTextBox";
        this.txtDataRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;

        this.txtDataRange.TabIndex = 2;

        // 
        // locationPanel
        // 
        this.locationPanel.ColumnCount = 2;

        locationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35));

        locationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65));

        this.locationPanel.Controls.Add(this.lblDataRangeDescription, 0, 0);
        this.locationPanel.Controls.Add(this.lblDataRange, 0, 1);
        this.locationPanel.Controls.Add(this.txtDataRange, 1, 1);
        this.locationPanel.Controls.Add(this.lblLocationDescription, 0, 2);
        this.locationPanel.Controls.Add(this.lblLocationRange, 0, 3);
        this.locationPanel.Controls.Add(this.txtLocationRange, 1, 3);
        this.locationPanel.RowCount = 4;

        locationPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29));

        locationPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29));
        locationPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29));
        locationPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29));
        
        this.locationPanel.Size = new System.Drawing.Size(350, 122);
        this.locationPanel.Location = new Point(0, 0);

        this.locationPanel.SetColumnSpan(this.lblDataRangeDescription, 2);
        this.locationPanel.SetColumnSpan(this.lblLocationDescription, 2);
        this.locationPanel.ResumeLayout(false);
    }

    /// <summary>
    /// Container released in Dispose; nothing is added to it in the shown code.
    /// </summary>
    private System.ComponentModel.IContainer _components;
    private System.Windows.Forms.TableLayoutPanel locationPanel;
    private OldSpread.ModelessTextBox txtLocationRange;
    private Label lblLocationRange;
    private Label lblLocationDescription;
    private Label lblDataRangeDescription;
    private Label lblDataRange;
    private OldSpread.ModelessTextBox txtDataRange;
}
