/*
 * Runs a dialog where the user picks a data range and a location range for sparklines, in one of
 * four modes: create a group, edit a group's locations, edit one sparkline's data, or set a date
 * axis. The constructor fixes the mode from its arguments. OnShown captures the current
 * selections, fills the text boxes through SetDefaultControlText, sets the title through
 * SetWindowText, then switches to and highlights the sheet a box refers to. Execute either hands
 * off to the base formula path (GetParameter, GetFormulaInternal, FunctionName) when the
 * formula-sparkline checkbox is checked, or validates with IsValidFormula and runs a
 * SparklineCommand through ApplySparkline. OnClosed activates the location's sheet on OK or
 * restores the start sheet otherwise, and the static _mLocation is shared by every instance.
 */
#pragma warning restore CS1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.DataVisualization;

using Cell = FarPoint.Win.Spread.Cell;
using CellRange = FarPoint.Win.Spread.Model.CellRange;
using SparklineType = FarPoint.Win.Spread.SparklineType;
using Expression = GrapeCity.CalcEngine.Expression;

/// <summary>
/// Sparkline range dialog built on InputFormulaForm; it supplies its own layout panel through
/// InitializeMainControl and overrides the parameter, formula, validation and execution hooks of
/// the base form.
/// </summary>
internal class SparklineFormulaForm : InputFormulaForm
{
    #region Fields

    /// <summary>
    /// Sparkline being edited in EditData mode; null in the other constructor paths.
    /// </summary>
    private ExcelSparkline _sparkline;
    /// <summary>
    /// Group whose locations are edited in EditGroup mode; in DateAxis mode a non-null group is
    /// also where GetDataRangeText reads the date range from.
    /// </summary>
    private ExcelSparklineGroup _slgroup;
    /// <summary>
    /// Chosen once in the constructor; it decides the default texts, the title, the validation
    /// branch and which command ApplySparkline builds.
    /// </summary>
    private SparklineDialogMode _formulaType;
    /// <summary>
    /// Cell ranges of the sparklines under edit, filled by SetDefaultTextForSparkline and
    /// SetDefaultTextForGroup; OnShown only switches sheets for the data box when this list is
    /// non-empty.
    /// </summary>
    private List<CellRange> _excludedSparklines;
    /// <summary>
    /// Group locations in EditGroup mode, widened to view ranges in the constructor and later split
    /// into single cells by SetDefaultTextForGroup when there is more than one range or a
    /// two-dimensional one.
    /// </summary>
    private List<CellRange> _newLocationRanges;
    private CellRange _dateAxisRange;
    /// <summary>
    /// Selections of the active sheet captured in OnShown before the defaults are set; only the
    /// Create defaults read it.
    /// </summary>
    private CellRange[] _currentLocationRanges;
    /// <summary>
    /// Function name reported through FunctionName; stays null unless the type or name constructor
    /// sets it.
    /// </summary>
    private string _funcName;
    /// <summary>
    /// Sheet captured while setting up the date-axis defaults; ApplySparkline prefers it over the
    /// start or active sheet.
    /// </summary>
    private SheetView _currSheet;
    /// <summary>
    /// Starts as Line and is changed only by InitHorizontalFormulaForm; ApplySparkline passes it to
    /// AddSparklineGroup in Create mode.
    /// </summary>
    private SparklineType _sparklineType = SparklineType.Line;
    /// <summary>
    /// Static, so one position is shared by all instances; Int32.MinValue in either coordinate
    /// means no saved position and OnShown keeps the default placement.
    /// </summary>
    private static Point _mLocation = new Point(Int32.MinValue, Int32.MinValue);

    private IContainer components;
    private TableLayoutPanel mainLayoutPanel;
    private ModelessTextBox locationRangeTextBox;
    private Label locationRangeLabel;
    private Label locationDescriptionLabel;
    private Label formulaDescriptionLabel;
    private Label dataRangeLabel;
    private ModelessTextBox dataRangeTextBox;

    #endregion

    #region Constructor

    /// <summary>
    /// Mode precedence is dateSparkline first, then a non-null group, then a non-null sparkline,
    /// else Create; passing both a group and a sparkline yields EditGroup.
    /// </summary>
    public SparklineFormulaForm(RalraNo spread, ExcelSparkline sparkline, ExcelSparklineGroup slgroup, bool dateSparkline)
        : base(spread)
    {
        if (spread == null)
            this.Close();

        this.useStartSheetReferenceStyle = true;

        this._sparkline = sparkline;
        this._slgroup = slgroup;

        // Created for every mode so the later Add calls and Count checks never meet a null list.
        this._excludedSparklines = new List<CellRange>();

        if (dateSparkline)
        {
            this._formulaType = SparklineDialogMode.DateAxis;
            // The date-axis dialog has no location row, so the panel is shortened by one text box
            // height up front.
            this.mainLayoutPanel.Height -= this.locationRangeTextBox.Height;
        }
        else if (slgroup != null)
        {
            this._formulaType = SparklineDialogMode.EditGroup;
            // Copies of the group's ranges, widened by the root workbook's ExpandToViewRanges
            // against the active sheet when a root workbook exists.
            this._newLocationRanges = slgroup.GetCellRangeCopies();
            SpreadView wb = spread.GetRootWorkbook();
            if (wb != null)
                this._newLocationRanges = wb.ExpandToViewRanges(this._newLocationRanges, spread.ActiveSheet);
        }
        else if (sparkline != null)
        {
            this._formulaType = SparklineDialogMode.EditData;
        }
        else
        {
            this._formulaType = SparklineDialogMode.Create;
        }

        if (this.spread != null)
        {
            // Commits any cell edit in progress before the dialog starts reading cells and
            // building references.
            this.spread.StopCellEditing();
        }

        this.locationRangeTextBox.AutoExcludeSheetName = true;
        this.dataRangeTextBox.AutoExcludeSheetName = true;

        // Create mode offers the formula-sparkline checkbox according to HasCascadeSparkline;
        // every edit mode passes false for all three arguments.
        if (this._formulaType == SparklineDialogMode.Create)
        {
            SetIsFormulaSparklineCheckBox(HasCascadeSparkline, true, false);
        }
        else
        {
            // Edit modes other than DateAxis make data references relative; the date axis keeps
            // them absolute, and Create keeps the designer default of true.
            this.dataRangeTextBox.FormulaAsRelative = this._formulaType != SparklineDialogMode.DateAxis;
            SetIsFormulaSparklineCheckBox(false, false, false);
        }

        if (spread != null)
        {
            // startSheet is what OnClosed restores on cancel and what IsValidFormula requires the
            // location to be on; the anchor cell is the origin GetParameter re-expresses R1C1 data
            // formulas from.
            this.startSheet = spread.ActiveSheet;
            this._anchorCell = this.startSheet.ActiveCell;
        }
    }

    /// <summary>
    /// The base form calls this to get its content; the controls must be built before the panel is
    /// returned.
    /// </summary>
    protected override Control InitializeMainControl()
    {
        InitializeComponents();
        return this.mainLayoutPanel;
    }

    /// <summary>
    /// Plain Create dialog: no function name is set and InitHorizontalFormulaForm is not called, so
    /// MaxArgs and the sparkline type keep their defaults.
    /// </summary>
    public SparklineFormulaForm(RalraNo spread)
        : this(spread, (ExcelSparkline)null, (ExcelSparklineGroup)null, false)
    {

    }

    /// <summary>
    /// Maps the three chart types to function names; any other type leaves _funcName null, and
    /// InitHorizontalFormulaForm then matches no case, keeping Line and two arguments.
    /// </summary>
    public SparklineFormulaForm(RalraNo spread, SparklineType sparklineType)
        : this(spread, (ExcelSparkline)null, (ExcelSparklineGroup)null, false)
    {
        switch (sparklineType)
        {
            case SparklineType.Column:
                this._funcName = "COLUMNSPARKLINE";
                break;
            case SparklineType.Line:
                this._funcName = "LINESPARKLINE";
                break;
            case SparklineType.Winloss:
                this._funcName = "WINLOSSSPARKLINE";
                break;
            default:
                break;
        }

        InitHorizontalFormulaForm();
    }

    /// <summary>
    /// Accepts any function name; for example "CASCADESPARKLINE" leaves the type at Line and sets
    /// MaxArgs to 1.
    /// </summary>
    public SparklineFormulaForm(RalraNo spread, string functionName)
        : this(spread, (ExcelSparkline)null, (ExcelSparklineGroup)null, false)
    {
        this._funcName = functionName;

        InitHorizontalFormulaForm();
    }

    #endregion

    #region Methods

    /// <summary>
    /// May return null when no type or name constructor ran.
    /// </summary>
    protected override string FunctionName
    {
        get
        {
            return this._funcName;
        }
    }

    /// <summary>
    /// Probes by assembly-qualified name with throwOnError false, so a missing type or assembly
    /// gives false instead of an exception.
    /// </summary>
    private bool HasCascadeSparkline
    {
        get
        {
            return (System.Type.GetType("GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CascadeSparklineFunction, GrapeCity.Spreadsheet.DataVisualization", false) != null);
        }
    }

    /// <summary>
    /// Derives type, argument count and checkbox state from _funcName: "WINLOSSSPARKLINE" gives
    /// Winloss, hasSparkline true and MaxArgs 2, while "CASCADESPARKLINE" gives MaxArgs 1,
    /// hasSparkline false and true for the third checkbox argument.
    /// </summary>
    private void InitHorizontalFormulaForm()
    {
        bool hasSparkline = false;
        int maxArgs = 2;
        switch (this._funcName)
        {
            case "COLUMNSPARKLINE":
                this._sparklineType = SparklineType.Column;
                hasSparkline = true;
                break;
            case "LINESPARKLINE":
                this._sparklineType = SparklineType.Line;
                hasSparkline = true;
                break;
            case "WINLOSSSPARKLINE":
                this._sparklineType = SparklineType.Winloss;
                hasSparkline = true;
                break;
            case "CASCADESPARKLINE":
                maxArgs = 1;
                break;
        }
        this.MaxArgs = maxArgs;
        this.SetIsFormulaSparklineCheckBox(HasCascadeSparkline, hasSparkline, !hasSparkline);
    }

    /// <summary>
    /// Shows the dialog modelessly through Show(owner) and returns at once, so the caller gets the
    /// live form.
    /// </summary>
    public static Form ShowSparklineDialog(Form owner, RalraNo spread, SparklineType sparklineType)
    {
        SparklineFormulaForm form = new SparklineFormulaForm(spread, sparklineType);
        form.Show(owner);
        return form;
    }

    /// <summary>
    /// The four labels are set first and the DateAxis case then overrides the data description, so
    /// the order of these steps matters.
    /// </summary>
    private void SetWindowText()
    {
        ResourceManager rm = SpreadResources.s_importsMgr;

        this.formulaDescriptionLabel.Text = rm.GetString("ChooseDataLabel");
        this.locationDescriptionLabel.Text = rm.GetString("ChooseLocationLabel");
        this.dataRangeLabel.Text = rm.GetString("DataRangeLabel");
        this.locationRangeLabel.Text = rm.GetString("LocationRangeLabel");

        switch (this._formulaType)
        {
            case SparklineDialogMode.Create:
                this.Text = rm.GetString("CreateForm_Title");
                break;
            case SparklineDialogMode.EditGroup:
                this.Text = rm.GetString("EditGroupForm_Title");
                break;
            case SparklineDialogMode.EditData:
                this.Text = rm.GetString("EditDataForm_Title");
                break;
            case SparklineDialogMode.DateAxis:
                this.Text = rm.GetString("DateAxisForm_Title");
                this.formulaDescriptionLabel.Text = rm.GetString("DateAxisLabel");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Parses the location box text in the workbook's evaluation context, so both references and
    /// names resolve as the calculation engine sees them.
    /// </summary>
    public override Reference[] GetLocationRanges()
    {
        IEvaluationContext ctx = spread.AsWorkbook().WorkbookSet.CalculationEngine.EvaluationContext;
        return GetReferences(ctx, this.locationRangeTextBox.Text);
    }

    #endregion

    #region Events

    /// <summary>
    /// On OK the location text is parsed only to learn its sheet, which becomes active; parse
    /// errors are swallowed so closing still completes. Any other result brings back startSheet if
    /// it still belongs to the workbook.
    /// </summary>
    protected override void OnClosed(EventArgs a)
    {
        if (this.spread != null)
        {
            SheetView sheet = null;
            List<CellRange> discardedCellRange = new List<CellRange>();
            if (DialogResult == DialogResult.OK)
            {
                try
                {
                    // Trim removes '=' from both ends only, leaving the reference text inside
                    // intact.
                    GetExpression(this.locationRangeTextBox.Text.Trim(new char[] { '=' }), out sheet, discardedCellRange, true);
                    if (sheet != null && this.spread.Sheets.Contains(sheet) && sheet != this.spread.ActiveSheet)
                    {
                        this.spread.ActiveSheet = sheet;
                    }
                }
                catch (System.Exception)
                {

                }

            }
            else
            {
                if (this.startSheet != null && this.spread.Sheets.Contains(this.startSheet) && this.startSheet != this.spread.ActiveSheet)
                {
                    this.spread.ActiveSheet = this.startSheet;
                }
            }

            // Repaints so any range highlighting drawn while the dialog was open is refreshed.
            spread.Invalidate();
        }

        base.OnClosed(a);
    }
    /// <summary>
    /// Registers the location box in _inputControl, creating the list on first use, then fills
    /// defaults by mode; EditGroup needs a non-empty group and EditData a sparkline, otherwise the
    /// boxes stay empty.
    /// </summary>
    private void SetDefaultControlText()
    {
        if (this._inputControl == null)
            this._inputControl = new List<ModelessTextBox>();
        this._inputControl.Add(this.locationRangeTextBox);

        if (this._formulaType == SparklineDialogMode.EditGroup && this._slgroup != null && this._slgroup.Count > 0)
        {
            SetDefaultTextForGroup();
        }
        else if (this._formulaType == SparklineDialogMode.EditData && this._sparkline != null)
        {
            SetDefaultTextForSparkline();
        }
        else if (this._formulaType == SparklineDialogMode.Create)
        {
            SetDefaultTextForCreateSparklineFormula();
        }
        else if (this._formulaType == SparklineDialogMode.DateAxis)
        {
            SetDefaultTextForDateAxisFormula();
        }
    }

    /// <summary>
    /// Date-axis setup: the location row is hidden and disabled so only the data box takes input,
    /// and it starts focused.
    /// </summary>
    private void SetDefaultTextForDateAxisFormula()
    {
        this.ActiveControl = this.dataRangeTextBox;

        //hide locatoin text box
        this.locationRangeTextBox.Visible = false;
        this.locationDescriptionLabel.Visible = false;
        this.locationRangeLabel.Visible = false;

        this.locationRangeTextBox.Enabled = false;
        this.locationDescriptionLabel.Enabled = false;
        this.locationRangeLabel.Enabled = false;

        // Dock表示有时不是很准确，所以直接设置高度
        this.mainLayoutPanel.RowStyles[2].Height = 0;
        // The panel height becomes rows 0 and 1 plus the panel's vertical margin; with the
        // designer's 29-pixel rows that is 58 plus the margin.
        this.mainLayoutPanel.RowStyles[3].Height = 0;
        int height = (int)(this.mainLayoutPanel.RowStyles[0].Height + this.mainLayoutPanel.RowStyles[1].Height) + this.mainLayoutPanel.Margin.Vertical;
        this.mainLayoutPanel.Height = height;
        // Captured here for ApplySparkline, which issues the axis command against this sheet.
        this._currSheet = spread.ActiveSheet;
        string strFormula;
        //if this sparkline is date axis of a sparklinegroup/sparkline
        strFormula = this.GetDataRangeText();
        // A null or empty result, such as selected sparklines whose date ranges differ, leaves the
        // box empty for the user to fill in.
        if (!string.IsNullOrEmpty(strFormula))
        {
            this.dataRangeTextBox.Text = "=" + strFormula;
            this.dataRangeTextBox.Select();
        }
    }

    /// <summary>
    /// Decides whether the current selection is data or location. bAllSingle turns false only for a
    /// range with both more than one row and more than one column; bAllEmpty turns false at the
    /// first non-null value. For an empty E1:E5 the selection becomes the location and focus goes
    /// to data; A1:D5 holding numbers becomes the data and focus goes to the location.
    /// </summary>
    private void SetDefaultTextForCreateSparklineFormula()
    {
        if (this._currentLocationRanges != null && this._currentLocationRanges.Length > 0)
        {
            bool bAllEmpty = true;
            bool bAllSingle = true;
            for (int i = 0; i < this._currentLocationRanges.Length; i++)
            {
                CellRange range = this._currentLocationRanges[i];
                if (range.RowCount > 1 && range.ColumnCount > 1)
                {
                    bAllSingle = false;
                    break;
                }
            }

            for (int j = 0; j < this._currentLocationRanges.Length; j++)
            {
                CellRange range = this._currentLocationRanges[j];
                // The break below leaves only the row loop; the remaining columns are still walked
                // before the per-range check stops the scan.
                for (int col = range.Column; col < (range.Column + range.ColumnCount); col++)
                    for (int row = range.Row; row < (range.Row + range.RowCount); row++)
                    {
                        if (spread.ActiveSheet.GetValue(row, col) != null)
                        {
                            bAllEmpty = false;
                            break;
                        }
                    }
                if (!bAllEmpty)
                    break;
            }

            if (!(bAllEmpty && bAllSingle))
            {
                this.dataRangeTextBox.Text = GetFormula(this._currentLocationRanges, true, this.dataRangeTextBox.FormulaAsRelative, this.dataRangeTextBox.AutoExcludeSheetName ? this.startSheet : null);
                this.ActiveControl = this.locationRangeTextBox;
            }
            else
            {
                this.locationRangeTextBox.Text = GetFormula(this._currentLocationRanges, true, this.locationRangeTextBox.FormulaAsRelative, this.locationRangeTextBox.AutoExcludeSheetName ? this.startSheet : null);
                this.ActiveControl = this.dataRangeTextBox;
            }
        }
        else
        {
            // With no selection, the active cell becomes a one-by-one location.
            Cell currCell = spread.ActiveSheet.ActiveCell;
            this.locationRangeTextBox.Text = GetFormula(new CellRange[] { new CellRange(currCell.Row.Index, currCell.Column.Index, 1, 1) }, true, this.locationRangeTextBox.FormulaAsRelative, this.locationRangeTextBox.AutoExcludeSheetName ? this.startSheet : null);
            this.ActiveControl = this.dataRangeTextBox;
        }

        // Runs after _currentLocationRanges has been read, so clearing the selections does not
        // lose the prefill.
        ClearSelectionInSheets(spread);
    }

    /// <summary>
    /// EditData setup hides the location row like the date axis, but still fills the hidden
    /// location box with the sparkline's own cell, which IsValidFormula and ApplySparkline read.
    /// </summary>
    private void SetDefaultTextForSparkline()
    {
        {
            this.ActiveControl = this.dataRangeTextBox;

            //hide locatoin text box
            this.locationRangeTextBox.Visible = false;
            this.locationDescriptionLabel.Visible = false;
            this.locationRangeLabel.Visible = false;

            this.locationRangeTextBox.Enabled = false;
            this.locationDescriptionLabel.Enabled = false;
            this.locationRangeLabel.Enabled = false;

            // Dock表示有时不是很准确，所以直接设置高度
            this.mainLayoutPanel.RowStyles[2].Height = 0;
            // Same collapse as the date axis: rows 2 and 3 drop to zero and the panel keeps rows 0
            // and 1 plus its vertical margin.
            this.mainLayoutPanel.RowStyles[3].Height = 0;
            int height = (int)(this.mainLayoutPanel.RowStyles[0].Height + this.mainLayoutPanel.RowStyles[1].Height) + this.mainLayoutPanel.Margin.Vertical;
            this.mainLayoutPanel.Height = height;

            // The sparkline's range goes into _excludedSparklines, which makes OnShown switch to
            // the data's sheet.
            CellRange currRange = this._sparkline.GetCellRange();
            if (currRange != null)
                this._excludedSparklines.Add(currRange);

            List<CellRange> retColumn = new List<CellRange>();
            retColumn.Add(new CellRange(this._sparkline.Row, this._sparkline.Column, 1, 1));
            string locationRange = this.GetFormula(retColumn.ToArray(), true, this.locationRangeTextBox.FormulaAsRelative, this.locationRangeTextBox.AutoExcludeSheetName ? this.startSheet : null);
            if (!string.IsNullOrEmpty(locationRange))
            {
                this.locationRangeTextBox.Text = "=" + locationRange;
            }

            // The current data formula is shown with a leading "=" added.
            string strFormula = this._sparkline.GetFormulaText(true, null);
            if (!string.IsNullOrEmpty(strFormula))
            {
                this.dataRangeTextBox.Text = "=" + strFormula;
            }
        }
    }

    /// <summary>
    /// Group setup: every member's range joins _excludedSparklines, and the locations are shown so
    /// they can be changed.
    /// </summary>
    private void SetDefaultTextForGroup()
    {
        // for sparkline group formula

        foreach (ExcelSparkline tmpSparkline in this._slgroup)
        {
            CellRange range = tmpSparkline.GetCellRange();
            if (range != null)
                this._excludedSparklines.Add(range);
        }

        string sourceData;
        // Several ranges or a single two-dimensional range are split into single cells, row by
        // row; B2:C3 becomes B2, C2, B3, C3, and _newLocationRanges is replaced by that cell list.
        // A single one-row or one-column range is shown as it stands.
        if (this._newLocationRanges.Count > 1 ||
            (this._newLocationRanges.Count == 1 && this._newLocationRanges[0].RowCount > 1 && this._newLocationRanges[0].ColumnCount > 1))
        {
            List<CellRange> retColumn = new List<CellRange>();
            foreach (CellRange currRange in this._newLocationRanges)
            {

                for (int r = currRange.Row; r < (currRange.Row + currRange.RowCount); r++)
                    for (int c = currRange.Column; c < (currRange.Column + currRange.ColumnCount); c++)
                    {
                        retColumn.Add(new CellRange(r, c, 1, 1));
                    }
            }

            sourceData = this.GetFormula(retColumn.ToArray(), true, this.locationRangeTextBox.FormulaAsRelative, this.locationRangeTextBox.AutoExcludeSheetName ? this.startSheet : null);
            this._newLocationRanges = retColumn;
        }
        else
        {
            sourceData = this.GetFormula(this._newLocationRanges.ToArray(), true, this.locationRangeTextBox.FormulaAsRelative, this.locationRangeTextBox.AutoExcludeSheetName ? this.startSheet : null);
        }
        if (!string.IsNullOrEmpty(sourceData))
        {
            this.locationRangeTextBox.Text = "=" + sourceData;
        }

        // The group's source data is shown as stored, with no "=" added, unlike the location box.
        this.dataRangeTextBox.Text = ((ISparklineGroup)this._slgroup.Group).SourceData;
        this.ActiveControl = this.locationRangeTextBox;
    }

    /// <summary>
    /// With a group, its date range is used directly. Otherwise every sparkline inside the
    /// selections of _currSheet is visited, and the text is returned only if all share one date
    /// range; one without a date range, a mismatch, or no sparklines at all gives null. Two
    /// selected sparklines both dated A1:A5 give "A1:A5".
    /// </summary>
    private string GetDataRangeText()
    {
        if (this._slgroup != null)
            return this.GetDateRangeText(this._slgroup.Group);
        else
        {
            IWorksheet sheet = this._currSheet.AsWorksheet();
            string dataRangeText = null;
            string formerResult = null;
            bool first = true;
            foreach (Reference range in sheet.View.GetSelections(false))
            {
                foreach (KeyValuePair<CellReference, Sparkline> kvp in sheet.Sparklines.EnumerateNonEmptyItems(range.Row, range.Column, range.Row2, range.Column2))
                {
                    dataRangeText = this.GetDateRangeText(kvp.Value.Group);
                    if (dataRangeText == null)
                    {
                        return null;
                    }
                    if (first)
                    {
                        formerResult = dataRangeText;
                        first = false;
                    }
                    else if (dataRangeText != formerResult)//不是期望的结果
                    {
                        return null;
                    }
                }
            }
            return dataRangeText;
        }
    }

    /// <summary>
    /// Uses A1 text, anchored at row and column 0, when the group has no worksheet or the engine
    /// uses A1 style, and R1C1 text otherwise; returns null when the group has no date range.
    /// </summary>
    private string GetDateRangeText(SparklineGroup slg)
    {
        if (slg.DateRange != null)
        {
            if (slg.Worksheet == null || slg.Worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1)
            {
                return slg.DateRange.GetRefersTo(0, 0);
            }
            else
                return slg.DateRange.RefersToR1C1;
        }

        return null;
    }

    /// <summary>
    /// Restores the shared position, then captures the selections before SetDefaultControlText
    /// because the Create defaults read and then clear them. Afterwards the sheet matching the
    /// focused box is made active.
    /// </summary>
    protected override void OnShown(EventArgs a)
    {
        if (_mLocation.X != Int32.MinValue && _mLocation.Y != Int32.MinValue)
        {
            this.Location = _mLocation;
        }

        this._currentLocationRanges = this.spread.ActiveSheet.GetSelections();

        SetDefaultControlText();
        SetWindowText();

        base.OnShown(a);

        if (this.spread != null)
        {
            // Turns on modeless selecting on the active view so the sheet can be worked with while
            // the dialog is open.
            this.spread.ActiveView.IsModelessSelecting = true;
            SheetView relatedSheet = null;
            List<CellRange> discardedCellRange = new List<CellRange>();

            if (this.ActiveControl == this.dataRangeTextBox)
            {
                if (this._formulaType == SparklineDialogMode.DateAxis)
                {
                    // The date-axis text is parsed only for its sheet; the switch and highlight
                    // happen only when _dateAxisRange is set, otherwise selections are cleared.
                    GetExpression(this.dataRangeTextBox.Text.Trim(new char[] { '=' }), out relatedSheet, discardedCellRange, true);
                    if (this._dateAxisRange != null)
                    {
                        if (relatedSheet != null && this.spread.Sheets.Contains(relatedSheet))
                        {
                            this.spread.ActiveSheet = relatedSheet;
                            this.ShowSelectedCellRange(relatedSheet, this._dateAxisRange);
                        }
                    }
                    else
                    {
                        ClearSelectionInSheets(spread);
                    }

                }
                else
                {
                    // Create mode skips parsing, so relatedSheet stays null and the active sheet
                    // is not changed.
                    if (this._formulaType != SparklineDialogMode.Create)
                        GetExpression(this.dataRangeTextBox.Text.Trim(new char[] { '=' }), out relatedSheet, discardedCellRange, true);

                    if (this._excludedSparklines != null && this._excludedSparklines.Count > 0 && relatedSheet != null && this.spread.Sheets.Contains(relatedSheet))
                    {
                        this.spread.ActiveSheet = relatedSheet;
                    }
                }
            }
            else if (this.ActiveControl == this.locationRangeTextBox)
            {
                //highlight location range
                if (this._newLocationRanges != null && this._newLocationRanges.Count > 0)
                {
                    GetExpression(this.locationRangeTextBox.Text.Trim(new char[] { '=' }), out relatedSheet, discardedCellRange, true);
                    if (relatedSheet != null && this.spread.Sheets.Contains(relatedSheet))
                    {
                        this.spread.ActiveSheet = relatedSheet;
                    }
                }
            }

            // Focus is set last, after any change of active sheet.
            this.ActiveControl.Focus();
        }
    }

    /// <summary>
    /// Index 0 is the data range text and index 1 is the orientation argument. The result is true
    /// only for non-empty text, so for unchecked or other functions the second parameter reports as
    /// absent.
    /// </summary>
    protected override bool GetParameter(int i, out string s)
    {
        if (i == 0)
        {
            s = GetRangeAsText(this.dataRangeTextBox);
            Reference[] refs = this.GetLocationRanges();
            // In R1C1 style with at least one location, the data formula is parsed and unparsed
            // around the anchor cell, then again around the first location cell, re-expressing it
            // from that location instead of from the anchor.
            if (this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1 && refs != null && refs.Length > 0)
            {
                var ws = this.spread.ActiveSheet.AsWorksheet();
                //relative
                Expression ex = ws.ParseFormula(s, this._anchorCell.Row.Index, this._anchorCell.Column.Index, false, false);
                if (ex != null)
                {
                    string new_s = ws.UnparseFormula(ex, this._anchorCell.Row.Index, this._anchorCell.Column.Index, true);
                    Expression new_ex = ws.ParseFormula(new_s, refs[0].Row, refs[0].Column, true, false);
                    s = ws.UnparseFormula(new_ex, refs[0].Row, refs[0].Column, false);
                }
            }
        }
        else
        {
            if (this.cbFmlSparkline.Checked)
            {
                // For the three chart functions the flag is "0" unless the data resolves to
                // exactly one reference that, after RefineAccessibleRangeReference narrows it, is
                // one row wide and several columns long: A1:E1 gives "1", A1:A5 gives "0".
                if (FunctionName == "COLUMNSPARKLINE" || this._funcName == "LINESPARKLINE" || this._funcName == "WINLOSSSPARKLINE")
                {
                    s = "0";
                    IEvaluationContext ctx = spread.AsWorkbook().WorkbookSet.CalculationEngine.EvaluationContext;
                    Reference[] dataRef = this.GetReferences(ctx, this.dataRangeTextBox.Text);
                    if (dataRef != null && dataRef.Length == 1)
                    {
                        var worksheet = spread.ActiveSheet.AsWorksheet();

                        worksheet.RefineAccessibleRangeReference(ref dataRef[0]);

                        if (dataRef[0].RowCount == 1 && dataRef[0].ColumnCount > 1)
                            s = "1";
                    }
                }
                else
                    s = "";
            }
            else
            {
                s = "";
            }
        }

        return (!string.IsNullOrEmpty(s));
    }

    /// <summary>
    /// With several locations and as many data references, one formula is built per location, each
    /// placing the matching data reference into FunctionName(data,flag); any other count pairing
    /// falls back to the base formula.
    /// </summary>
    protected override string[] GetFormulaInternal()
    {
        Reference[] locRefs = this.GetLocationRanges();
        IEvaluationContext ctx = spread.AsWorkbook().WorkbookSet.CalculationEngine.EvaluationContext;
        Reference[] dataRefs = GetReferences(ctx, this.dataRangeTextBox.Text);
        string third;
        GetParameter(1, out third);

        if (locRefs.Length != 1 && dataRefs.Length == locRefs.Length)
        {
            string baseFormula = this.FunctionName + "({0}," + third + ")";
            string[] results = new string[locRefs.Length];
            for (int i = 0; i < locRefs.Length; i++)
            {
                results[i] = string.Format(baseFormula, dataRefs[i]);
            }
            return results;
        }

        return base.GetFormulaInternal();
    }

    /// <summary>
    /// With the formula checkbox checked the base form's formula path runs and nothing else;
    /// otherwise the ranges are validated and applied as a sparkline object.
    /// </summary>
    public override void Execute()
    {
        if (this.cbFmlSparkline.Checked)
        {
            base.Execute();
            return;
        }

        if (IsValidFormula())
        {
            ApplySparkline();
        }
    }

    /// <summary>
    /// Returns true when the boxes fit together; otherwise shows one message and focuses the box at
    /// fault, the data box when bInvalidReference is true and the location box when false. Every
    /// goto skips the return true below.
    /// </summary>
    public override bool IsValidFormula()
    {
        bool bInvalidReference = true;
        try
        {
            // An empty location outside DateAxis fails; focus goes to data if data is empty too,
            // else to location.
            if (string.IsNullOrEmpty(this.locationRangeTextBox.Text) && this._formulaType != SparklineDialogMode.DateAxis)
            {
                bInvalidReference = string.IsNullOrEmpty(this.dataRangeTextBox.Text);
                goto Invalid;
            }
            if (this._formulaType != SparklineDialogMode.DateAxis &&
                string.IsNullOrEmpty(this.dataRangeTextBox.Text))
            {
                bInvalidReference = string.IsNullOrEmpty(this.dataRangeTextBox.Text);
                goto Invalid;
            }

            // For the date axis an empty text after trimming '=', '(' and ')' is valid and means
            // clearing the axis; a non-empty one must parse to exactly one range.
            if (this._formulaType == SparklineDialogMode.DateAxis)//axis
            {
                string dataRangeFormula = this.dataRangeTextBox.Text.Trim(new char[] { '=', ')', '(' });
                if (!string.IsNullOrEmpty(dataRangeFormula))
                {
                    List<CellRange> discardedCellRange = new List<CellRange>();
                    SheetView relatedSheet = null;
                    try
                    {
                        GetExpression(dataRangeFormula, out relatedSheet, discardedCellRange, true);
                    }
                    catch (Exception)
                    {
                        goto Invalid;
                    }
                    if (discardedCellRange == null)
                    {
                        goto Invalid;
                    }
                    if (discardedCellRange.Count != 1)
                        goto Invalid;
                }
                return true;
            }
            else
            {
                // Data ranges are collected into discardedCellRange and location ranges into
                // normalCellRanges. Each sheet is taken from the last parsed reference's syntax
                // node, or the start or active sheet when that node is null.
                List<CellRange> discardedCellRange = new List<CellRange>();
                List<CellRange> normalCellRanges = new List<CellRange>();
                SheetView relatedSheet = null;
                SheetView locationSheet = null;

                try
                {
                    string strDataFormula = this.dataRangeTextBox.Text.Trim(new char[] { '=' });
                    string strLocationFormula = this.locationRangeTextBox.Text.Trim(new char[] { '=' });

                    List<FormulaReference> types = this.GetFormulaTypes(strDataFormula, discardedCellRange);

                    if (types != null)
                    {
                        FormulaReference type = types[types.Count - 1];
                        SpreadWorksheetAdapter crExp = type._syntaxNode as SpreadWorksheetAdapter;
                        if (crExp != null)
                        {
                            relatedSheet = crExp.ActiveView;
                        }
                        else if (type._syntaxNode == null)
                        {
                            relatedSheet = this.startSheet ?? this.spread.ActiveSheet;
                        }
                    }

                    types = this.GetFormulaTypes(strLocationFormula, normalCellRanges);

                    if (types != null)
                    {
                        FormulaReference type = types[types.Count - 1];
                        SpreadWorksheetAdapter crExp = type._syntaxNode as SpreadWorksheetAdapter;
                        if (crExp != null)
                        {
                            locationSheet = crExp.ActiveView;
                        }
                        else if (type._syntaxNode == null)
                        {
                            locationSheet = this.startSheet ?? this.spread.ActiveSheet;
                        }
                    }

                    // The location has to be on the dialog's start sheet; anything else fails with
                    // the focus on the location box.
                    if (locationSheet != this.startSheet)
                    {
                        bInvalidReference = false;
                        goto Invalid;
                    }
                }
                catch (Exception)
                {
                    // Data is parsed first, so an empty data list means the exception came from
                    // the data text; otherwise the location text failed.
                    bInvalidReference = discardedCellRange.Count == 0;
                    goto Invalid;
                }

                // Both texts must yield at least one range; focus goes to data when its list is
                // empty.
                if (discardedCellRange.Count == 0 || normalCellRanges.Count == 0)
                {
                    bInvalidReference = discardedCellRange.Count == 0;
                    goto Invalid;
                }

                bool bInvalidData = false;
                bool bInvalidDiscard = false;

                int totalLen = 0;

                // Each location range must be a single row or column, and totalLen adds its longer
                // side: E1:E3 plus G1:G2 gives 5.
                foreach (CellRange currRange in normalCellRanges)
                {
                    var tempColumn = (currRange.Column == -1 ? locationSheet.ColumnCount : currRange.ColumnCount);
                    var tempRow = (currRange.RowCount == -1 ? locationSheet.RowCount : currRange.RowCount);

                    //分为二维和取一行一列的情况
                    if (tempColumn != 1 && tempRow != 1)
                    {
                        bInvalidData = true;
                        break;

                    }
                    totalLen += Math.Max(tempColumn, tempRow);

                }

                if (!bInvalidData)
                {
                    //判断多重引用时，总的format是否数据是否相等
                    if (discardedCellRange.Count != 1)
                        bInvalidData = totalLen != discardedCellRange.Count;
                    else if (this._funcName == "COLUMNSPARKLINE" || this._funcName == "LINESPARKLINE" || this._funcName == "WINLOSSSPARKLINE")
                    {
                        int rowCount = discardedCellRange[0].RowCount == -1 ? relatedSheet.RowCount : discardedCellRange[0].RowCount;
                        int columnCount = discardedCellRange[0].ColumnCount == -1 ? relatedSheet.ColumnCount : discardedCellRange[0].ColumnCount;

                        bInvalidDiscard = totalLen != rowCount && totalLen != columnCount;
                    }

                }

                if (bInvalidData)
                {
                    bInvalidReference = false;
                    goto Invalid;
                }

                // A data size that does not match leaves bInvalidReference true, so the data box
                // gets the focus.
                if (bInvalidDiscard)
                {
                    goto Invalid;
                }
            }
        }
        catch (Exception)
        {
            goto Invalid;
        }

        return true;

    Invalid:

        System.Windows.Forms.MessageBox.Show(ResourceManager.GetString("InvalidReference"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        if (bInvalidReference)
            this.dataRangeTextBox.Focus();
        else
            this.locationRangeTextBox.Focus();
        return false;

    }

    /// <summary>
    /// Applies the validated ranges as sparkline objects. A command that fails shows a message and
    /// keeps the dialog open; success clears selections and closes with OK.
    /// </summary>
    private void ApplySparkline()
    {
        ResourceManager rm = SpreadResources.s_importsMgr;

        if (this._formulaType == SparklineDialogMode.DateAxis) // specify formula for date axis
        {
            // Trimming '=', '(' and ')' from both ends turns "=(A1:A5)" into "A1:A5"; empty text
            // turns the command into clearing the date axis.
            string strFormula = this.dataRangeTextBox.Text.Trim(new char[] { '=', ')', '(' });
            bool bIsClear = false;
            if (string.IsNullOrEmpty(strFormula))
            {
                bIsClear = true;
            }
            SheetView relatedSheet = this._currSheet == null ? this.spread.ActiveSheet : this._currSheet;
            SparklineCommand dateAxisCommand = SparklineCommand.ChangeAxisType(relatedSheet.AsWorksheet(), !bIsClear, strFormula);
            // Runs through the owner's UndoManager so the axis change can be undone; this path
            // closes with OK without checking a result.
            this.OwnerSpread.UndoManager.Execute(dateAxisCommand);
            DialogResult = DialogResult.OK;
            ClearSelectionInSheets(spread);
            Close();
            return;
        }

        // DateAxis has already returned, so the switch below covers the three remaining modes on
        // _currSheet or else the start sheet.
        SheetView rs = (this._currSheet == null ? this.startSheet : this._currSheet);

        string dataRange = this.dataRangeTextBox.Text.Trim(new char[] { '=', ')', '(' });
        string locationRange = this.locationRangeTextBox.Text.Trim(new char[] { '=', ')', '(' });
        SparklineCommand command = null;

        switch (this._formulaType)
        {
            case SparklineDialogMode.Create:
                command = SparklineCommand.AddSparklineGroup(rs.Worksheet, ExcelSparklineGroup.ToSparkType(this._sparklineType), dataRange, locationRange);
                break;
            case SparklineDialogMode.EditGroup:
                command = SparklineCommand.ModifySparklineGroup(rs.Worksheet, dataRange, locationRange);
                break;
            case SparklineDialogMode.EditData:
                command = SparklineCommand.ModifyDataSparkline(rs.Worksheet, dataRange, locationRange);
                break;
        }

        if (command != null)
        {
            if (!this.spread.ActiveView.ExecuteCommand(command).Success)
            {
                // EditData failures use the InvalidData message, the other modes InvalidReference.
                System.Windows.Forms.MessageBox.Show(this._formulaType == SparklineDialogMode.EditData ? rm.GetString("InvalidData") : ResourceManager.GetString("InvalidReference"),
                    rm.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
        }
        ClearSelectionInSheets(spread);
        DialogResult = DialogResult.OK;
        Close();
    }

    #endregion

    #region Designer

    /// <summary>
    /// Disposes the components container when present, before the base form's own disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a four-row by two-column grid at 35% and 65%: description labels spanning both
    /// columns in rows 0 and 2, data label and box in row 1, location label and box in row 3. The
    /// date-axis and EditData setups collapse rows 2 and 3 by index, so the row order matters.
    /// Label texts here are defaults that SetWindowText replaces from resources.
    /// </summary>
    private void InitializeComponents()
    {
        this.mainLayoutPanel = new TableLayoutPanel();
        this.locationRangeTextBox = new ModelessTextBox();
        this.locationRangeLabel = new Label();
        this.locationDescriptionLabel = new Label();
        this.dataRangeLabel = new Label();
        this.formulaDescriptionLabel = new Label();
        this.dataRangeTextBox = new ModelessTextBox();
        this.mainLayoutPanel.SuspendLayout();
        //
        // locationRangeTextBox
        //
        this.locationRangeTextBox.AutoExcludeSheetName = true;
        this.locationRangeTextBox.DisableText = "";
        // Location references start absolute, while the data box below starts relative.
        this.locationRangeTextBox.FormulaAsRelative = false;
        this.locationRangeTextBox.IsCompact = false;
        this.locationRangeTextBox.PreferModifyRangeReference = false;
        this.locationRangeTextBox.LastText = "";
        this.locationRangeTextBox.Name = "LocationRangeTextBox";
        this.locationRangeTextBox.TabIndex = 5;
        this.locationRangeTextBox.Margin = Padding.Empty;
        this.locationRangeTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        //
        // locationRangeLabel
        //
        this.locationRangeLabel.Margin = new Padding(5, 0, 0, 0);
        this.locationRangeLabel.Name = "lblLocationRange";
        this.locationRangeLabel.TabIndex = 4;
        this.locationRangeLabel.Text = "&Location Range:";
        this.locationRangeLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.locationRangeLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        //
        // locationDescriptionLabel
        //
        this.locationDescriptionLabel.Location = new Point(0, 0);
        this.locationDescriptionLabel.Name = "lblLocationDescription";
        this.locationDescriptionLabel.Size = new Size(331, 22);
        this.locationDescriptionLabel.TabIndex = 3;
        this.locationDescriptionLabel.Text = "Choose where you want the sparklines to be placed";
        this.locationDescriptionLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.locationDescriptionLabel.Dock = DockStyle.Fill;
        this.locationDescriptionLabel.Margin = Padding.Empty;
        //
        // dataRangeLabel
        //
        this.dataRangeLabel.Margin = new Padding(5, 0, 0, 0);
        this.dataRangeLabel.Name = "lblDataRange";
        this.dataRangeLabel.AutoSize = true;
        this.dataRangeLabel.TabIndex = 1;
        this.dataRangeLabel.Text = "&Data Range:";
        this.dataRangeLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.dataRangeLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        //
        // formulaDescriptionLabel
        //
        this.formulaDescriptionLabel.Margin = Padding.Empty;
        this.formulaDescriptionLabel.Location = new Point(0, 0);
        this.formulaDescriptionLabel.Name = "lblDataRangeDescription";
        this.formulaDescriptionLabel.Size = new Size(328, 18);
        this.formulaDescriptionLabel.TabIndex = 0;
        this.formulaDescriptionLabel.Text = "Choose the data that you want";
        this.formulaDescriptionLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.formulaDescriptionLabel.Dock = DockStyle.Fill;
        //
        // dataRangeTextBox
        //
        this.dataRangeTextBox.AutoExcludeSheetName = true;
        this.dataRangeTextBox.DisableText = "";
        this.dataRangeTextBox.FormulaAsRelative = true;
        this.dataRangeTextBox.IsCompact = false;
        this.dataRangeTextBox.PreferModifyRangeReference = false;
        this.dataRangeTextBox.LastText = "";
        this.dataRangeTextBox.Name = "DataRangeTextBox";
        this.dataRangeTextBox.Margin = Padding.Empty;
        this.dataRangeTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.dataRangeTextBox.TabIndex = 2;
        //
        // mainLayoutPanel
        //
        this.mainLayoutPanel.ColumnCount = 2;
        this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
        this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 65F));
        this.mainLayoutPanel.Controls.Add(this.formulaDescriptionLabel, 0, 0);
        this.mainLayoutPanel.Controls.Add(this.dataRangeLabel, 0, 1);
        this.mainLayoutPanel.Controls.Add(this.dataRangeTextBox, 1, 1);
        this.mainLayoutPanel.Controls.Add(this.locationDescriptionLabel, 0, 2);
        this.mainLayoutPanel.Controls.Add(this.locationRangeLabel, 0, 3);
        this.mainLayoutPanel.Controls.Add(this.locationRangeTextBox, 1, 3);
        this.mainLayoutPanel.RowCount = 4;
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
        this.mainLayoutPanel.Size = new Size(350, 122);
        this.mainLayoutPanel.Location = new Point(0, 0);
        this.mainLayoutPanel.SetColumnSpan(this.formulaDescriptionLabel, 2);
        this.mainLayoutPanel.SetColumnSpan(this.locationDescriptionLabel, 2);
        this.mainLayoutPanel.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// The four dialog modes the constructor chooses from; the mode never changes afterwards.
    /// </summary>
    private enum SparklineDialogMode
    {
        Create,
        EditGroup,
        EditData,
        DateAxis,
    }
}
