/*
 * Builds the cell-type editor's starting state from the spreadsheet's current selection, and adds
 * a set of extra null-display and option controls to the form's tab pages. LoadCellType drives the
 * flow. It asks GetSelectedCellType for the one cell type shared by everything selected, and maps
 * the given cell type's string name to a SlotIndex through GetCellTypeKind. For the Gc* names it
 * also pairs that type with a plugin setting from the items list, found by display name and by
 * FindPluginSetting. GetSelectedCellType relies on NormalizeCellRange, reached through
 * GetNormalizedRange, to collapse a selection that sits inside a merged span to its anchor cell.
 * The results are stored in ItemList, PluginSetting and CellType before InitializeCellType runs
 * with the active cell's value, while InitializeNewControls creates and places its controls on tab
 * pages that must already exist.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;


using FarPoint.Win.Spread.Model;

using System.Resources;
using System.Drawing.Design;

internal partial class CellTypeEditorForm : System.Windows.Forms.Form
{
    #region Controls

    /// <summary>
    /// The chained two-argument constructor runs first with both arguments null, and only
    /// afterwards is Resources assigned, so nothing done inside that constructor can use Resources
    /// yet.
    /// </summary>
    public CellTypeEditorForm()
        : this(null,null)
    {

        // ResourceManager reads nothing at construction; strings are looked up under this base
        // name in this form's own assembly only when first requested, so a missing resource set
        // surfaces at lookup time rather than here.
        Resources = new ResourceManager("FarPoint.Win.Spread.CellTypeV3", typeof(CellTypeEditorForm).Assembly);
        if (Resources == null)
        {
            MessageBox.Show("Unable to load resources.", "Resource load failure");
            return;
        }
    }

    /// <summary>
    /// Prepares the form to edit celltype against the current selection. The steps run in a fixed
    /// order: read the selection's shared type, load the plugin list once, classify celltype, pick
    /// and possibly update a plugin setting, publish the three properties, and finally call
    /// InitializeCellType. A null celltype is classified as Slot05, the same slot that
    /// GeneralCellType and any unknown name receive.
    /// </summary>
    public void LoadCellType(FarPoint.Win.Spread.CellType.ICellType celltype)
    {
        // Read before anything else changes, so the type found on the sheet, not the argument, is
        // what InitializeCellType receives; it is null when the selected cells do not share one
        // instance.
        FarPoint.Win.Spread.CellType.ICellType selectedType = GetSelectedCellType();
        // items is loaded only on the first call and reused afterwards; it can still be null if
        // the loader returns null, and both the loop below and FindPluginSetting check for that.
        if (items == null)
        {
            items = RalraNo.LoadInputManPluginCellType();
        }

        // Slot05 is kept when celltype is null, so celltype.ToString() is only called on a
        // non-null value, and the Slot21 branch below is only reached with a non-null celltype.
        SlotIndex cellTypeKind = SlotIndex.Slot05;
        if (celltype != null)
            cellTypeKind = GetCellTypeKind(celltype.ToString());

        IPluginCellTypeSetting setting = null;
        // Slot21 comes only from the seven Gc* names in GetCellTypeKind; every other kind leaves
        // setting null.
        if (cellTypeKind == SlotIndex.Slot21)
        {
            if (items != null)
            {
                // Picks the first item whose DisplayName property occurs anywhere in celltype's
                // string. This is a substring test rather than equality, so list order decides
                // between items whose display names overlap.
                for (int i = 0; i <= items.Count - 1; i++)
                {
                    string sDisplayName = Convert.ToString(((IPluginCellTypeSetting)items[i]).GetProperty("DisplayName"));
                    if (celltype.ToString().IndexOf(sDisplayName) >= 0)
                    {
                        setting = (IPluginCellTypeSetting)items[i];
                        break;
                    }
                }
            }

            // When the sheet's selected type is itself a plugin cell type handled by the same
            // setting class as the one matched by name, that setting is given the instance found
            // on the sheet. Example: if the name matched setting S1 and
            // FindPluginSetting(selectedType) returns an object of S1's class, S1.CellType becomes
            // selectedType; if it returns a setting of another class, nothing is assigned.
            if (selectedType != null)
            {
                object cell_type = setting;
                object t_o = FindPluginSetting(selectedType);
                if (t_o != null && cell_type != null)
                {
                    // Setting objects are compared by full type name, not by reference, so two
                    // distinct setting objects of the same class still match.
                    if (cell_type.GetType().FullName.Equals(t_o.GetType().FullName))
                    {
                        // The cast requires selectedType to derive from BaseCellType; any other
                        // ICellType makes this line throw InvalidCastException.
                        setting.CellType = (BaseCellType)selectedType;
                    }
                }
            }
        }
        // These three assignments happen before InitializeCellType, so it runs with ItemList,
        // PluginSetting and CellType already holding this call's values. setting stays null unless
        // a Gc* name matched an item.
        ItemList = items;
        PluginSetting = setting;
        CellType = cellTypeKind;
        // Passes the active cell's Value, or null when the sheet has no active cell, together with
        // the selection's shared type.
        if (spread.ActiveSheet.ActiveCell != null)
        {
            InitializeCellType(selectedType, spread.ActiveSheet.ActiveCell.Value);
        }
        else
        {
            InitializeCellType(selectedType, null);
        }
    }

    /// <summary>
    /// Maps a cell type's string name to a SlotIndex by exact, case-sensitive match. Examples:
    /// "NumberCellType" gives Slot11, and "GcDateTimeCellType" gives Slot21 like the other six Gc*
    /// names. A name that appears nowhere, including a namespace-qualified full type name, falls to
    /// the default and gives Slot05, the same as "GeneralCellType".
    /// </summary>
    private SlotIndex GetCellTypeKind(string celltype)
    {
        SlotIndex r = SlotIndex.Slot05;
        switch (celltype)
        {
            case "GeneralCellType":
                r = SlotIndex.Slot05;
                break;
            case "TextCellType":
                r = SlotIndex.Slot17;
                break;
            case "NumberCellType":
                r = SlotIndex.Slot11;
                break;
            case "PercentCellType":
                r = SlotIndex.Slot12;
                break;
            case "CurrencyCellType":
                r = SlotIndex.Slot03;
                break;
            case "RegularExpressionCellType":
                r = SlotIndex.Slot14;
                break;
            case "BarCodeCellType":
                r = SlotIndex.Slot22;
                break;
            case "ButtonCellType":
                r = SlotIndex.Slot00;
                break;
            case "CheckBoxCellType":
                r = SlotIndex.Slot01;
                break;
            case "MultiOptionCellType":
                r = SlotIndex.Slot10;
                break;
            case "ComboBoxCellType":
                r = SlotIndex.Slot02;
                break;
            case "MultiColumnComboBoxCellType":
                r = SlotIndex.Slot20;
                break;
            case "ListBoxCellType":
                r = SlotIndex.Slot19;
                break;
            case "RichTextCellType":
                r = SlotIndex.Slot15;
                break;
            case "DateTimeCellType":
                r = SlotIndex.Slot04;
                break;
            case "ImageCellType":
                r = SlotIndex.Slot07;
                break;
            case "ColorPickerCellType":
                r = SlotIndex.Slot23;
                break;
            case "ProgressCellType":
                r = SlotIndex.Slot13;
                break;
            case "SliderCellType":
                r = SlotIndex.Slot16;
                break;
            case "MaskCellType":
                r = SlotIndex.Slot09;
                break;
            case "HyperLinkCellType":
                r = SlotIndex.Slot06;
                break;
            // All Gc* names share Slot21; LoadCellType tells them apart afterwards by looking up
            // DisplayName in the plugin items.
            case "GcMaskCellType":
            case "GcNumberCellType":
            case "GcTextBoxCellType":
            case "GcCharMaskCellType":
            case "GcComboBoxCellType":
            case "GcDateTimeCellType":
            case "GcTimeSpanCellType":
                r = SlotIndex.Slot21;
                break;
            default:
                break;
        }
        return r;
    }

    /// <summary>
    /// Returns the one ICellType instance shared by every selected cell, or null when they differ.
    /// Each selection is normalized and then read at the level it covers. That is the sheet's
    /// default style when both row and column are -1, row cell types when only the column is -1,
    /// column cell types when only the row is -1, and each cell otherwise. With no selection, it
    /// returns the active cell's type.
    /// </summary>
    public FarPoint.Win.Spread.CellType.ICellType GetSelectedCellType()
    {
        RalraNo owner = this.spread;

        FarPoint.Win.Spread.CellType.ICellType result = null;
        CellRange cr = null;

        int iSelectionCount = 0;
        int r = 0;
        int iRow = 0;
        int iCol = 0;
        FarPoint.Win.Spread.CellType.ICellType cell_type = null;
        FarPoint.Win.Spread.CellType.ICellType t_cell_type = null;

        // SelectionCount is converted to int for the loop bound; zero selections take the
        // active-cell branch at the end.
        iSelectionCount = Convert.ToInt32(this.spread.ActiveSheet.SelectionCount);
        if (iSelectionCount > 0)
        {
            // cell_type carries across selections, so several selected ranges are accepted only if
            // all of them yield the same instance.
            for (r = 0; r <= iSelectionCount - 1; r++)
            {
                cr = owner.ActiveSheet.GetSelection(r);

                // Checks to see if the cellrange is a single cell
                cr = CellTypeEditorForm.GetNormalizedRange(owner, cr, false, false);

                // With Style legacy behavior off, NormalizeCellRange has already rewritten a
                // whole-sheet range (-1, -1) into row -1 over columns 0 to ColumnCount-1. This
                // branch is therefore reached only when the spread's LegacyBehaviors include
                // Style; otherwise a whole-sheet selection goes through the column branch.
                if (cr.Column == -1 && cr.Row == -1)
                {
                    // The sheet default replaces cell_type outright, without the comparison that
                    // the other branches make against earlier selections.
                    cell_type = owner.ActiveSheet.DefaultStyle.CellType;
                }
                else if (cr.Column == -1)
                {
                    // Each row type is compared with the first non-null one. Rows 2 to 4 all
                    // holding instance A yield A, while A then B, or A then null, ends the search
                    // with null. A null type before the first non-null one is passed over, because
                    // cell_type is still null and simply takes the next value.
                    for (iRow = 0; iRow <= cr.RowCount - 1; iRow++)
                    {
                        t_cell_type = owner.ActiveSheet.Rows[iRow + cr.Row].CellType;
                        if (cell_type == null)
                        {
                            cell_type = t_cell_type;
                        }
                        else
                        {
                            if (t_cell_type == null)
                                return null;

                            // Casting to object forces a reference comparison, so two distinct
                            // cell type objects count as different even if their settings are
                            // equal.
                            if ((object)cell_type != (object)t_cell_type)
                                return null;
                        }
                    }
                }
                else if (cr.Row == -1)
                {
                    // Same rule as the row loop, applied to column-level cell types counted from
                    // cr.Column.
                    for (iCol = 0; iCol <= cr.ColumnCount - 1; iCol++)
                    {
                        t_cell_type = owner.ActiveSheet.Columns[iCol + cr.Column].CellType;
                        if (cell_type == null)
                        {
                            cell_type = t_cell_type;
                        }
                        else
                        {
                            if (t_cell_type == null)
                                return null;

                            if ((object)cell_type != (object)t_cell_type)
                                return null;
                        }
                    }
                }
                else
                {
                    // Walks every cell of the rectangle row by row; a range that normalization
                    // collapsed to its merge anchor reads only that anchor cell.
                    for (iRow = 0; iRow <= cr.RowCount - 1; iRow++)
                    {
                        for (iCol = 0; iCol <= cr.ColumnCount - 1; iCol++)
                        {
                            t_cell_type = owner.ActiveSheet.Cells[iRow + cr.Row, iCol + cr.Column].CellType;
                            if (cell_type == null)
                            {
                                cell_type = t_cell_type;
                            }
                            else
                            {
                                if (t_cell_type == null)
                                    return null;
                                if ((object)cell_type != (object)t_cell_type)
                                    return null;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // With no selection, the active cell's own type becomes the result.
            if (cell_type == null)
            {
                cell_type = owner.ActiveSheet.Cells[owner.ActiveSheet.ActiveRowIndex, owner.ActiveSheet.ActiveColumnIndex].CellType;
            }
        }

        result = cell_type;

        return result;
    }

    /// <summary>
    /// Finds the first item whose CellType has the same full type name as the runtime type of
    /// celltype, so a match depends on class, not instance. It returns null when items is null or
    /// nothing matches.
    /// </summary>
    private IPluginCellTypeSetting FindPluginSetting(object celltype)
    {
        if (items != null)
        {
            int i = 0;
            for (i = 0; i <= items.Count - 1; i++)
            {
                var p = ((IPluginCellTypeSetting)items[i]).CellType;
                Type t = p.GetType();
                if (t.FullName.Equals(celltype.GetType().FullName))
                {
                    return (IPluginCellTypeSetting)items[i];
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Forwards to NormalizeCellRange with the first two arguments swapped; both flags default to
    /// false, which is how GetSelectedCellType calls it.
    /// </summary>
    internal static CellRange GetNormalizedRange(FarPoint.Win.Spread.RalraNo spread, CellRange range, bool treatSingleAsMultiple = false, bool legacyBehaviors = false)
    {
        return CellTypeEditorForm.NormalizeCellRange(range, spread, treatSingleAsMultiple, legacyBehaviors);
    }

    /// <summary>
    /// Adjusts a selection range for the whole-sheet case and for merged spans. A null range
    /// returns null. After the whole-sheet rewrite, a range with a -1 row or column, or whose start
    /// lies past the sheet's last row or column, comes back unchanged. Otherwise the span of the
    /// range's top-left cell decides the result.
    /// </summary>
    internal static CellRange NormalizeCellRange(CellRange range, FarPoint.Win.Spread.RalraNo spread, bool treatSingleAsMultiple = false, bool legacyBehaviors = false)
    {
        if (range == null)
            return null;

        CellRange r = null;
        // A whole-sheet range becomes row -1 over every column from 0, unless the caller's
        // legacyBehaviors flag or the spread's Style legacy flag is set. Example: with 8 columns
        // and no flags, (-1, -1) becomes row -1, column 0, 8 columns, and it then returns at the
        // next check because its row is -1.
        if (range.Row == -1 && range.Column == -1 && legacyBehaviors == false && (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0)
        {
            range = new CellRange(-1, 0, -1, (int)spread.ActiveSheet.ColumnCount);
        }
        int row = range.Row;
        int column = range.Column;
        int rowCount = range.RowCount;
        int columnCount = range.ColumnCount;


        if ((row == -1 | column == -1))
        {
            // No point in checking the spans...bail
            return range;
        }

        // Bounds are checked before Cells[row, column] is read, so the span lookup below only ever
        // uses a start inside the sheet.
        if ((row >= spread.ActiveSheet.RowCount | column >= (int)spread.ActiveSheet.ColumnCount))
        { // The range is not valid...let the other routines handle this
            return range;
        }

        // Only the span stored at the range's top-left cell is read; spans of the other cells in
        // the range are not examined.
        int rowSpan = spread.ActiveSheet.Cells[row, column].RowSpan;
        int columnSpan = spread.ActiveSheet.Cells[row, column].ColumnSpan;
        if (rowSpan == 1 & columnSpan == 1)
        {
            // This cell is not a part of a multi-cell block...
            // Return the unchanged cell range.
            return range;
        }

        // With treatSingleAsMultiple true, any spanned range is returned as given.
        if (treatSingleAsMultiple == false)
        {
            // The supplied cellrange does not include the whole block...change it to the 
            // single cell corresponding to the block's start.
            if (rowCount <= rowSpan & columnCount <= columnSpan)
            {
                // Reached when the range fits inside the span. Example: the cell at (2, 3) spans 2
                // rows and 3 columns. Range (2, 3, 2, 2) fits, since 2 <= 2 and 2 <= 3, so it
                // becomes (2, 3, 1, 1). Range (2, 3, 4, 1) is taller than the span and is returned
                // as given.
                r = new CellRange(row, column, 1, 1);
            }
            else
            {
                // A range that reaches past the span in either direction is kept whole, so
                // GetSelectedCellType still checks every cell it covers.
                r = range;
            }

            return r;
        }
        else
        {
            // The supplied cell range is considered part of a multi-cell block...leave it alone.
            return range;
        }
    }
    #endregion

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The component container is disposed only on an explicit Dispose, not from a finalizer;
        // the base form then releases its own resources and child controls.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    /// <summary>
    /// Creates the extra controls and sets their position, size, name, tab order and caption. It
    /// then attaches them to tab pages and group boxes on the form, which must already exist;
    /// calling it earlier would throw on the first Controls.Add to a missing page. Layout of the
    /// four group boxes is suspended while they are filled and resumed at the end.
    /// </summary>
    private void InitializeNewControls()
    {
        #region New Controls

        this.DateTimeNullGroup = new System.Windows.Forms.GroupBox();
        this.DateTimeNullLabel = new System.Windows.Forms.Label();
        this.DateTimeNullText = new System.Windows.Forms.TextBox();
        this.DeepRangeFirstTextLabel = new System.Windows.Forms.Label();
        this.DeepRangeSecondTextBox = new System.Windows.Forms.TextBox();
        DeepRangeSecondTextLabel = new System.Windows.Forms.Label();
        this.DeepRangeThirdTextBox = new System.Windows.Forms.TextBox();
        this.CurrencyNullGroup = new System.Windows.Forms.GroupBox();
        this.CurrencyNullText = new System.Windows.Forms.TextBox();
        this.CurrencyNullLabel = new System.Windows.Forms.Label();
        this.DeepRangeThirdGroupBox = new System.Windows.Forms.GroupBox();
        this.DeepRangeFifthTextBox = new System.Windows.Forms.TextBox();
        this.DeepRangeFifthTextLabel = new System.Windows.Forms.Label();
        this.DeepRangeFirstCheckBox = new System.Windows.Forms.CheckBox();
        this.DeepRangeTenthComboLabel = new System.Windows.Forms.Label();
        this.DeepRangeEighthCombo = new System.Windows.Forms.ComboBox();
        this.DeepRangeEleventhComboLabel = new System.Windows.Forms.Label();
        this.DeepRangeNinthCombo = new System.Windows.Forms.ComboBox();
        this.DeepRangeSixthTextBox = new System.Windows.Forms.TextBox();
        this.DeepRangeSixthTextLabel = new System.Windows.Forms.Label();
        this.DeepRangeTwelfthComboLabel = new System.Windows.Forms.Label();
        this.DeepRangeTenthCombo = new System.Windows.Forms.ComboBox();
        this.DeepRangeSeventhTextBox = new System.Windows.Forms.TextBox();
        this.DeepRangeSeventhTextLabel = new System.Windows.Forms.Label();
        this.DeepRangeEighthTextBox = new System.Windows.Forms.TextBox();
        this.DeepRangeEighthTextLabel = new System.Windows.Forms.Label();
        this.DeepRangeFourthGroupBox = new System.Windows.Forms.GroupBox();
        this.DeepRangeNinthTextBox = new System.Windows.Forms.TextBox();
        this.DeepRangeNinthTextLabel = new System.Windows.Forms.Label();

        #endregion

        //
        // DeepRangeFirstCheckBox
        //
        this.DeepRangeFirstCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        // AutoSize is set after Size, so the checkbox sizes itself to its text and the 86x22 size
        // does not stay once layout runs.
        this.DeepRangeFirstCheckBox.Location = new System.Drawing.Point(270, 180);
        this.DeepRangeFirstCheckBox.Name = "ct_dtm_SimpleEdit";
        this.DeepRangeFirstCheckBox.Size = new System.Drawing.Size(86, 22);
        this.DeepRangeFirstCheckBox.AutoSize = true;
        this.DeepRangeFirstCheckBox.TabIndex = 41;
        // The ampersand in each Text marks the following letter as the keyboard access key, so
        // "Simple&Edit" is reached with Alt+E.
        this.DeepRangeFirstCheckBox.Text = "Simple&Edit";
        this.DeepRangeFirstCheckBox.BackColor = System.Drawing.Color.WhiteSmoke;

        //
        // DeepRangeTwelfthComboLabel
        //
        this.DeepRangeTwelfthComboLabel.Location = new System.Drawing.Point(16, 320);
        this.DeepRangeTwelfthComboLabel.Name = "ct_chk_FocusRectangleLabel";
        this.DeepRangeTwelfthComboLabel.AutoSize = true;
        this.DeepRangeTwelfthComboLabel.TabIndex = 10;
        this.DeepRangeTwelfthComboLabel.Text = "Focus&Rectang:";
        //
        // DeepRangeTenthCombo
        //
        this.DeepRangeTenthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.DeepRangeTenthCombo.ItemHeight = 13;
        this.DeepRangeTenthCombo.Location = new System.Drawing.Point(184, 320);
        this.DeepRangeTenthCombo.Name = "ct_chk_FocusRectangle";
        this.DeepRangeTenthCombo.Size = new System.Drawing.Size(160, 21);
        this.DeepRangeTenthCombo.TabIndex = 11;
        //
        // DeepRangeTenthComboLabel
        //
        this.DeepRangeTenthComboLabel.Location = new System.Drawing.Point(9, 120);
        this.DeepRangeTenthComboLabel.Name = "ct_dtm_SelectionModeLabel";
        this.DeepRangeTenthComboLabel.Size = new System.Drawing.Size(155, 23);
        this.DeepRangeTenthComboLabel.TabIndex = 10;
        this.DeepRangeTenthComboLabel.Text = "&SelectionMode:";
        //
        // DeepRangeEighthCombo
        //
        this.DeepRangeEighthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.DeepRangeEighthCombo.ItemHeight = 13;
        this.DeepRangeEighthCombo.Location = new System.Drawing.Point(195, 120);
        this.DeepRangeEighthCombo.Name = "ct_lbx_SelectionMode";
        this.DeepRangeEighthCombo.Size = new System.Drawing.Size(160, 21);
        this.DeepRangeEighthCombo.TabIndex = 11;
        //
        // DeepRangeEleventhComboLabel
        //
        this.DeepRangeEleventhComboLabel.Location = new System.Drawing.Point(18, 370);
        this.DeepRangeEleventhComboLabel.Name = "ct_hlk_StringTrimLabel";
        // Size is set after AutoSize here, but with AutoSize on, the label still sizes itself to
        // its text.
        this.DeepRangeEleventhComboLabel.AutoSize = true;
        this.DeepRangeEleventhComboLabel.Size = new System.Drawing.Size(80, 23);
        this.DeepRangeEleventhComboLabel.TabIndex = 10;
        this.DeepRangeEleventhComboLabel.Text = "&StringTrim:";
        //
        // DeepRangeNinthCombo
        //
        this.DeepRangeNinthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.DeepRangeNinthCombo.ItemHeight = 13;
        this.DeepRangeNinthCombo.Location = new System.Drawing.Point(178, 370);
        this.DeepRangeNinthCombo.Name = "ct_hlk_StringTrim";
        this.DeepRangeNinthCombo.Size = new System.Drawing.Size(250, 21);
        this.DeepRangeNinthCombo.TabIndex = 11;

        //
        // FilterRangeEighthTabPage
        //
        this.FilterRangeEighthTabPage.Controls.Add(this.DeepRangeTenthComboLabel);
        this.FilterRangeEighthTabPage.Controls.Add(this.DeepRangeEighthCombo);

        //
        // HyperLinkTab
        //
        this.HyperLinkTab.Controls.Add(this.DeepRangeEleventhComboLabel);
        this.HyperLinkTab.Controls.Add(this.DeepRangeNinthCombo);

        //
        // CheckBoxTab
        //
        this.CheckBoxTab.Controls.Add(this.DeepRangeTwelfthComboLabel);
        this.CheckBoxTab.Controls.Add(this.DeepRangeTenthCombo);

        //
        // ButtonTab
        //
        this.ButtonTab.Controls.Add(this.DeepRangeFirstCheckBox);

        // Layout is suspended on the group boxes before their children are added and resumed at
        // the end of the method, so each box lays out once with all of its children in place.
        this.DateTimeNullGroup.SuspendLayout();
        this.CurrencyNullGroup.SuspendLayout();
        this.DeepRangeThirdGroupBox.SuspendLayout();
        this.DeepRangeFourthGroupBox.SuspendLayout();

        //
        // DateTimeTab
        //
        this.DateTimeTab.Controls.Add(this.DateTimeNullGroup);
        //
        // GeneralTab
        //
        this.GeneralTab.Controls.Add(this.DeepRangeFirstTextLabel);
        this.GeneralTab.Controls.Add(this.DeepRangeSecondTextBox);
        //
        // SortInnerSecondTabPage
        //
        this.SortInnerSecondTabPage.Controls.Add(this.DeepRangeSecondTextLabel);
        this.SortInnerSecondTabPage.Controls.Add(this.DeepRangeThirdTextBox);
        //
        // CurrencyTab
        //
        this.CurrencyTab.Controls.Add(this.CurrencyNullGroup);
        //
        // ListSecondTabPage
        //
        this.ListSecondTabPage.Controls.Add(this.DeepRangeThirdGroupBox);
        //
        // ListPage
        //
        this.ListPage.Controls.Add(this.DeepRangeSixthTextBox);
        this.ListPage.Controls.Add(this.DeepRangeSixthTextLabel);
        //
        // ImagePage
        //
        this.ImagePage.Controls.Add(this.DeepRangeSeventhTextBox);
        this.ImagePage.Controls.Add(this.DeepRangeSeventhTextLabel);
        //
        // MaskTab
        //
        this.MaskTab.Controls.Add(this.DeepRangeEighthTextBox);
        this.MaskTab.Controls.Add(this.DeepRangeEighthTextLabel);
        //
        // DeepSecondTabPage
        //
        this.DeepSecondTabPage.Controls.Add(this.DeepRangeFourthGroupBox);

        //
        // DateTimeNullGroup
        //
        this.DateTimeNullGroup.Controls.Add(this.DateTimeNullText);

        this.DateTimeNullGroup.Controls.Add(this.DateTimeNullLabel);
        // Child coordinates inside the box are relative to the box, so the text box at y 19 sits
        // inside this 50-pixel-tall frame.
        this.DateTimeNullGroup.Location = new System.Drawing.Point(8, 218);
        this.DateTimeNullGroup.Name = "ct_dtm_GBNullDisplay";
        this.DateTimeNullGroup.Size = new System.Drawing.Size(393, 50);
        this.DateTimeNullGroup.TabIndex = 2;
        this.DateTimeNullGroup.TabStop = false;
        this.DateTimeNullGroup.Text = "NullDisplay";
        //
        // DateTimeNullLabel
        //
        this.DateTimeNullLabel.Location = new System.Drawing.Point(Margin, Margin);
        this.DateTimeNullLabel.Name = "ct_dtm_NullDisplayLabel";
        this.DateTimeNullLabel.Size = new System.Drawing.Size(155, 23);
        this.DateTimeNullLabel.TabIndex = 0;
        this.DateTimeNullLabel.Text = "&NullDisplay:";
        //
        // DateTimeNullText
        //
        this.DateTimeNullText.Location = new System.Drawing.Point(183, 19);
        this.DateTimeNullText.Name = "ct_dtm_NullDisplayText";
        this.DateTimeNullText.Size = new System.Drawing.Size(200, 20);
        this.DateTimeNullText.TabIndex = 1;
        this.DateTimeNullText.Text = "";
        //
        // DeepRangeFirstTextLabel
        //
        this.DeepRangeFirstTextLabel.Location = new System.Drawing.Point(Margin, 305);
        this.DeepRangeFirstTextLabel.Name = "ct_gnl_NullDisplayLabel";
        this.DeepRangeFirstTextLabel.Size = new System.Drawing.Size(130, 20);
        this.DeepRangeFirstTextLabel.TabIndex = 14;
        this.DeepRangeFirstTextLabel.Text = "&NullDisplay:";
        //
        // DeepRangeSecondTextBox
        //
        this.DeepRangeSecondTextBox.Location = new System.Drawing.Point(168, 305);
        this.DeepRangeSecondTextBox.Name = "ct_gnl_NullDisplayText";
        this.DeepRangeSecondTextBox.Size = new System.Drawing.Size(176, 20);
        this.DeepRangeSecondTextBox.TabIndex = 14;
        this.DeepRangeSecondTextBox.Text = "";
        //
        // DeepRangeSecondTextLabel
        //
        DeepRangeSecondTextLabel.Location = new System.Drawing.Point(16, 240);
        DeepRangeSecondTextLabel.Name = "ct_txt_NullDisplayLabel";
        DeepRangeSecondTextLabel.Size = new System.Drawing.Size(192, 20);
        DeepRangeSecondTextLabel.TabIndex = 14;
        DeepRangeSecondTextLabel.Text = "&NullDisplay:";
        //
        // DeepRangeThirdTextBox
        //
        DeepRangeThirdTextBox.Location = new System.Drawing.Point(216, 240);
        DeepRangeThirdTextBox.Name = "ct_txt_NullDisplayText";
        DeepRangeThirdTextBox.Size = new System.Drawing.Size(261, 20);
        DeepRangeThirdTextBox.TabIndex = 15;
        DeepRangeThirdTextBox.Text = "";
        //
        // CurrencyNullGroup
        //
        this.CurrencyNullGroup.Controls.Add(this.CurrencyNullText);
        // Same pattern as the date-time box: text box at y 19 and label at (Margin, Margin),
        // inside a 50-pixel-tall frame that is wider here, at 430 pixels.
        this.CurrencyNullGroup.Controls.Add(this.CurrencyNullLabel);
        this.CurrencyNullGroup.Location = new System.Drawing.Point(8, 197);
        this.CurrencyNullGroup.Name = "ct_cny_GBNullDisplay";
        this.CurrencyNullGroup.Size = new System.Drawing.Size(430, 50);
        this.CurrencyNullGroup.TabIndex = 1;
        this.CurrencyNullGroup.TabStop = false;
        this.CurrencyNullGroup.Text = "NullDisplay";
        //
        // CurrencyNullText
        //
        this.CurrencyNullText.Location = new System.Drawing.Point(178, 19);
        this.CurrencyNullText.Name = "ct_cny_NullDisplayText";
        this.CurrencyNullText.Size = new System.Drawing.Size(234, 20);
        this.CurrencyNullText.TabIndex = 1;
        this.CurrencyNullText.Text = "";
        //
        // CurrencyNullLabel
        //
        this.CurrencyNullLabel.Location = new System.Drawing.Point(Margin, Margin);
        this.CurrencyNullLabel.Name = "ct_cny_NullDisplayLabel";
        this.CurrencyNullLabel.Size = new System.Drawing.Size(155, 23);
        this.CurrencyNullLabel.TabIndex = 0;
        this.CurrencyNullLabel.Text = "Null&Display:";
        //
        // DeepRangeThirdGroupBox
        //
        this.DeepRangeThirdGroupBox.Controls.Add(this.DeepRangeFifthTextBox);
        this.DeepRangeThirdGroupBox.Controls.Add(this.DeepRangeFifthTextLabel);
        this.DeepRangeThirdGroupBox.Location = new System.Drawing.Point(8, 171);
        this.DeepRangeThirdGroupBox.Name = "ct_num_GBNullDisplay";
        this.DeepRangeThirdGroupBox.Size = new System.Drawing.Size(412, 50);
        this.DeepRangeThirdGroupBox.TabIndex = 4;
        this.DeepRangeThirdGroupBox.TabStop = false;
        this.DeepRangeThirdGroupBox.Text = "NullDisplay";
        //
        // DeepRangeFifthTextBox
        //
        this.DeepRangeFifthTextBox.Location = new System.Drawing.Point(178, 19);
        this.DeepRangeFifthTextBox.Name = "ct_num_NullDisplayText";
        this.DeepRangeFifthTextBox.Size = new System.Drawing.Size(224, 20);
        this.DeepRangeFifthTextBox.TabIndex = 4;
        this.DeepRangeFifthTextBox.Text = "";
        //
        // DeepRangeFifthTextLabel
        //
        this.DeepRangeFifthTextLabel.Location = new System.Drawing.Point(18, Margin);
        this.DeepRangeFifthTextLabel.Name = "ct_num_NullDisplayLabel";
        this.DeepRangeFifthTextLabel.Size = new System.Drawing.Size(155, 23);
        this.DeepRangeFifthTextLabel.TabIndex = 0;
        this.DeepRangeFifthTextLabel.Text = "Null&Display:";
        //
        // DeepRangeSixthTextBox
        //
        this.DeepRangeSixthTextBox.Location = new System.Drawing.Point(188, 320);
        this.DeepRangeSixthTextBox.Name = "ct_regex_NullDisplayText";
        this.DeepRangeSixthTextBox.Size = new System.Drawing.Size(217, 20);
        this.DeepRangeSixthTextBox.TabIndex = 15;
        this.DeepRangeSixthTextBox.Text = "";
        //
        // DeepRangeSixthTextLabel
        //
        this.DeepRangeSixthTextLabel.Location = new System.Drawing.Point(23, 323);
        this.DeepRangeSixthTextLabel.Name = "ct_regex_NullDisplayLabel";
        this.DeepRangeSixthTextLabel.Size = new System.Drawing.Size(155, 23);
        this.DeepRangeSixthTextLabel.TabIndex = 14;
        this.DeepRangeSixthTextLabel.Text = "&NullDisplay:";
        //
        // OuterTabs
        //
        this.OuterTabs.Size = new System.Drawing.Size(520, 400);
        //
        // ListLastTabControl
        //
        this.ListLastTabControl.Size = new System.Drawing.Size(536, 369);
        //
        // Image page controls
        //
        this.ImageTooltipTextBox.Location = new System.Drawing.Point(149, 19);
        this.ImageTooltipTextBox.Size = new System.Drawing.Size(331, 109);
        this.NumberMinLabel.Location = new System.Drawing.Point(18, 19);
        this.ImageStretchCheckBox.Location = new System.Drawing.Point(18, 142);
        this.FirstComboBox.Location = new System.Drawing.Point(205, 225);
        this.ComboLabel.Location = new System.Drawing.Point(18, 225);
        this.ImageTileCheckBox.Location = new System.Drawing.Point(18, 179);
        this.ImageLayerCombo.Location = new System.Drawing.Point(205, 315);
        this.NumberStepLabel.Location = new System.Drawing.Point(18, 315);
        this.ImageOpacityUpDown.Location = new System.Drawing.Point(205, 270);
        this.ImageOpacityLabel.Location = new System.Drawing.Point(18, 270);
        //
        // DeepRangeSeventhTextBox
        //
        this.DeepRangeSeventhTextBox.Location = new System.Drawing.Point(205, 360);
        this.DeepRangeSeventhTextBox.Name = "ct_lbl_NullDisplayText";
        this.DeepRangeSeventhTextBox.Size = new System.Drawing.Size(280, 20);
        this.DeepRangeSeventhTextBox.TabIndex = 11;
        this.DeepRangeSeventhTextBox.Text = "";
        //
        // DeepRangeSeventhTextLabel
        //
        this.DeepRangeSeventhTextLabel.Location = new System.Drawing.Point(18, 360);
        this.DeepRangeSeventhTextLabel.Name = "ct_lbl_NullDisplayLabel";
        this.DeepRangeSeventhTextLabel.Size = new System.Drawing.Size(155, 23);
        this.DeepRangeSeventhTextLabel.TabIndex = 10;
        this.DeepRangeSeventhTextLabel.Text = "&NullDisplay:";
        //
        // DeepRangeEighthTextBox
        //
        this.DeepRangeEighthTextBox.AcceptsReturn = true;
        // AcceptsReturn is set only on this null-display text box; the others leave it at its
        // default.
        this.DeepRangeEighthTextBox.Location = new System.Drawing.Point(165, 333);
        this.DeepRangeEighthTextBox.Name = "ct_msk_NullDisplayText";
        this.DeepRangeEighthTextBox.Size = new System.Drawing.Size(164, 20);
        this.DeepRangeEighthTextBox.TabIndex = 15;
        this.DeepRangeEighthTextBox.Text = "";
        //
        // DeepRangeEighthTextLabel
        //
        this.DeepRangeEighthTextLabel.Location = new System.Drawing.Point(24, 336);
        this.DeepRangeEighthTextLabel.Name = "ct_msk_NullDisplayLabel";
        this.DeepRangeEighthTextLabel.Size = new System.Drawing.Size(155, 23);
        this.DeepRangeEighthTextLabel.TabIndex = 14;
        this.DeepRangeEighthTextLabel.Text = "&NullDisplay:";
        //
        // DeepRangeFourthGroupBox
        //
        this.DeepRangeFourthGroupBox.Controls.Add(this.DeepRangeNinthTextBox);
        this.DeepRangeFourthGroupBox.Controls.Add(this.DeepRangeNinthTextLabel);
        // The group box sits at (16, 228) on DeepSecondTabPage, and its label and text box use
        // box-relative coordinates like the other null-display groups.
        this.DeepRangeFourthGroupBox.Location = new System.Drawing.Point(16, 228);
        this.DeepRangeFourthGroupBox.Name = "ct_pct_GBNullDisplay";
        this.DeepRangeFourthGroupBox.Size = new System.Drawing.Size(411, 50);
        this.DeepRangeFourthGroupBox.TabIndex = 1;
        this.DeepRangeFourthGroupBox.TabStop = false;
        this.DeepRangeFourthGroupBox.Text = "NullDisplay";
        //
        // DeepRangeNinthTextBox
        //
        this.DeepRangeNinthTextBox.Location = new System.Drawing.Point(178, 19);
        this.DeepRangeNinthTextBox.Name = "ct_pct_NullDisplayText";
        this.DeepRangeNinthTextBox.Size = new System.Drawing.Size(224, 20);
        this.DeepRangeNinthTextBox.TabIndex = 1;
        this.DeepRangeNinthTextBox.Text = "";
        //
        // DeepRangeNinthTextLabel
        //
        this.DeepRangeNinthTextLabel.Location = new System.Drawing.Point(18, Margin);
        this.DeepRangeNinthTextLabel.Name = "ct_pct_NullDisplayLabel";
        this.DeepRangeNinthTextLabel.Size = new System.Drawing.Size(155, 23);
        this.DeepRangeNinthTextLabel.TabIndex = 0;
        this.DeepRangeNinthTextLabel.Text = "Null&Display:";
        // Each group box is resumed without an immediate layout pass, and PerformLayout then
        // applies the children added while layout was suspended.
        this.DateTimeNullGroup.ResumeLayout(false);
        this.DateTimeNullGroup.PerformLayout();
        this.CurrencyNullGroup.ResumeLayout(false);
        this.CurrencyNullGroup.PerformLayout();
        this.DeepRangeThirdGroupBox.ResumeLayout(false);
        this.DeepRangeThirdGroupBox.PerformLayout();
        this.DeepRangeFourthGroupBox.ResumeLayout(false);
        this.DeepRangeFourthGroupBox.PerformLayout();
    }
}
