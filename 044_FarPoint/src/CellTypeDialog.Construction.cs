/*
 * Finds the one cell type shared by the active sheet's selection and loads it into this dialog,
 * together with a kind code and, for plugin types, a matching plugin setting. LoadCellType first
 * reads the shared type through GetSelectedCellType, which normalizes each selection with
 * NormalizeRange/ResolveSpannedRange. It then maps the type's ToString text to a ToolAction with
 * ParseCellTypeKind and, for the plugin kind, picks a setting from the lazily loaded
 * pluginSettings list, which FindPluginSetting also reads. The designer region adds null-display
 * and other editors to tab pages, group boxes and controls that must already be constructed before
 * InitializeComponent2 runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;


internal partial class CellTypeDialog : System.Windows.Forms.Form
{
    #region CellTypeDialog
    #region Fields
    /// <summary>
    /// Chains to the two-argument constructor with both arguments null, so the dialog starts with
    /// no spread control and no cell type.
    /// </summary>
    public CellTypeDialog() : this((RalraNo)null, (ICellType)null)
    {
        // Runs only after the chained constructor body has finished, so Resources is set last,
        // from the named resource set in this class's assembly.
        Resources = new System.Resources.ResourceManager("FarPoint.Win.Spread.CellTypeV3", typeof(CellTypeDialog).Assembly);
    }

    /// <summary>
    /// Loads the dialog for a cell type. cellType picks the kind, while the type read from the
    /// current selection is the instance that is handed on to SetCurrentCellType.
    /// </summary>
    public void LoadCellType(ICellType cellType)
    {
        // Read first, because it is needed both for the plugin match and for the final
        // SetCurrentCellType call. It is null when the selection mixes cell types.
        ICellType selectedCellType = GetSelectedCellType();
        // The plugin list is loaded once and reused on later calls. If the load returns null, it
        // is tried again on the next call, and plugin lookups find nothing.
        if (this.pluginSettings == null)
        {
            this.pluginSettings = RalraNo.LoadInputManPluginCellType();
        }
        // A null cellType keeps Action5, which is the same kind that "GeneralCellType" and every
        // unrecognized name map to.
        ToolAction kind = ToolAction.Action5;
        if (cellType != null)
        {
            // The kind comes from the text ToString returns, not from the runtime type. A type
            // whose ToString does not match one of the switch labels falls back to Action5.
            kind = ParseCellTypeKind(cellType.ToString());
        }
        IPluginCellTypeSetting setting = null;
        // Action21 is produced only by the Gc* names, so cellType is non-null inside this block.
        if (kind == ToolAction.Action21)
        {
            if (this.pluginSettings != null)
            {
                for (int i = 0; i < this.pluginSettings.Count; i++)
                {
                    IPluginCellTypeSetting candidate = (IPluginCellTypeSetting)this.pluginSettings[i];
                    string displayName = Convert.ToString(candidate.GetProperty("DisplayName"));
                    // A substring match on the display name, so the first setting in list order
                    // whose DisplayName occurs anywhere in the type's text wins.
                    if (cellType.ToString().IndexOf(displayName) >= 0)
                    {
                        setting = candidate;
                        break;
                    }
                }
            }
            // Even when a setting is found by name, it is bound to the selected instance only if
            // the selection's own type also resolves to a plugin setting.
            if (selectedCellType != null)
            {
                IPluginCellTypeSetting match = FindPluginSetting(selectedCellType);
                // The two settings must have the same runtime type full name. Otherwise the found
                // setting keeps its own CellType and the selected instance is not edited through
                // it.
                if (setting != null && match != null && setting.GetType().FullName.Equals(match.GetType().FullName))
                {
                    // The cast requires the selected type to derive from BaseCellType. If it does
                    // not, an InvalidCastException is raised here.
                    setting.CellType = (BaseCellType)selectedCellType;
                }
            }
        }
        // The list, the chosen setting (possibly null) and the kind are stored in this order
        // before the current cell type is applied.
        PluginList = this.pluginSettings;
        PluginSetting = setting;
        ActiveCellTypeKind = kind;
        // The active cell's value goes along so the dialog can show it. With no active cell, the
        // value passed is null.
        if (this.spread.ActiveSheet.ActiveCell != null)
        {
            SetCurrentCellType(selectedCellType, this.spread.ActiveSheet.ActiveCell.Value);
            return;
        }
        SetCurrentCellType(selectedCellType, null);
    }

    /// <summary>
    /// An exact, case-sensitive match on the type name. For example, "TextCellType" gives Action17
    /// and "SliderCellType" gives Action16. All seven Gc* names share Action21, and any other text,
    /// including a null string, keeps the Action5 default.
    /// </summary>
    private ToolAction ParseCellTypeKind(string typeName)
    {
        ToolAction kind = ToolAction.Action5;
        switch (typeName)
        {
            case "GeneralCellType":
                kind = ToolAction.Action5;
                break;
            case "TextCellType":
                kind = ToolAction.Action17;
                break;
            case "NumberCellType":
                kind = ToolAction.Action11;
                break;
            case "PercentCellType":
                kind = ToolAction.Action12;
                break;
            case "CurrencyCellType":
                kind = ToolAction.Action3;
                break;
            case "RegularExpressionCellType":
                kind = ToolAction.Action14;
                break;
            case "ButtonCellType":
                kind = ToolAction.Action0;
                break;
            case "CheckBoxCellType":
                kind = ToolAction.Action1;
                break;
            case "MultiOptionCellType":
                kind = ToolAction.Action10;
                break;
            case "ComboBoxCellType":
                kind = ToolAction.Action2;
                break;
            case "MultiColumnComboBoxCellType":
                kind = ToolAction.Action20;
                break;
            case "ListBoxCellType":
                kind = ToolAction.Action19;
                break;
            case "RichTextCellType":
                kind = ToolAction.Action15;
                break;
            case "DateTimeCellType":
                kind = ToolAction.Action4;
                break;
            case "ImageCellType":
                kind = ToolAction.Action7;
                break;
            case "ProgressCellType":
                kind = ToolAction.Action13;
                break;
            case "SliderCellType":
                kind = ToolAction.Action16;
                break;
            case "MaskCellType":
                kind = ToolAction.Action9;
                break;
            case "HyperLinkCellType":
                kind = ToolAction.Action6;
                break;
            case "GcMaskCellType":
            case "GcNumberCellType":
            case "GcTextBoxCellType":
            case "GcCharMaskCellType":
            case "GcComboBoxCellType":
            case "GcDateTimeCellType":
            case "GcTimeSpanCellType":
                kind = ToolAction.Action21;
                break;
        }
        return kind;
    }

    /// <summary>
    /// Returns the single cell type instance common to every selected range, or null as soon as two
    /// differ. Instances are compared by reference, so two equal-looking but separate objects count
    /// as different. The result carries across ranges, so two selections with different types also
    /// yield null.
    /// </summary>
    public ICellType GetSelectedCellType()
    {
        RalraNo spreadControl = this.spread;
        ICellType result = null;
        // SelectionCount is converted explicitly. Zero or fewer selections falls through to the
        // active cell.
        int selectionCount = Convert.ToInt32(this.spread.ActiveSheet.SelectionCount);
        if (selectionCount > 0)
        {
            for (int s = 0; s < selectionCount; s++)
            {
                CellRange range = spreadControl.ActiveSheet.GetSelection(s);
                // Normalizing first turns a range that lies inside one merged span into its single
                // anchor cell. Without the Style legacy flag, a whole-sheet range becomes an
                // all-rows range across every column.
                range = NormalizeRange(spreadControl, range, false, false);
                // A range that is still the whole sheet after normalizing happens only with the
                // Style legacy flag set. It takes the sheet default style's type and overwrites
                // any earlier result without comparing.
                if (range.Column == -1 && range.Row == -1)
                {
                    result = spreadControl.ActiveSheet.DefaultStyle.CellType;
                }
                else if (range.Column == -1)
                {
                    // An entire-row selection compares row-level cell types only, not the types of
                    // the individual cells in those rows.
                    for (int r = 0; r < range.RowCount; r++)
                    {
                        ICellType cellType = spreadControl.ActiveSheet.Rows[r + range.Row].CellType;
                        // A null result is replaced by the next value, so leading nulls are
                        // skipped. For example, row types [null, A, A] return A, while [A, null]
                        // returns null.
                        if (result == null)
                        {
                            result = cellType;
                        }
                        else if (cellType == null || !object.ReferenceEquals(result, cellType))
                        {
                            return null;
                        }
                    }
                }
                else if (range.Row == -1)
                {
                    // An entire-column selection likewise compares column-level cell types.
                    for (int c = 0; c < range.ColumnCount; c++)
                    {
                        ICellType cellType = spreadControl.ActiveSheet.Columns[c + range.Column].CellType;
                        if (result == null)
                        {
                            result = cellType;
                        }
                        else if (cellType == null || !object.ReferenceEquals(result, cellType))
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    // An ordinary block is scanned row by row across every column. Its first
                    // differing or null cell after a type is found ends the search.
                    for (int r = 0; r < range.RowCount; r++)
                    {
                        for (int c = 0; c < range.ColumnCount; c++)
                        {
                            ICellType cellType = spreadControl.ActiveSheet.Cells[r + range.Row, c + range.Column].CellType;
                            if (result == null)
                            {
                                result = cellType;
                            }
                            else if (cellType == null || !object.ReferenceEquals(result, cellType))
                            {
                                return null;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // With no selection, the result is the active cell's own cell type, which may be null.
            result = spreadControl.ActiveSheet.Cells[spreadControl.ActiveSheet.ActiveRowIndex, spreadControl.ActiveSheet.ActiveColumnIndex].CellType;
        }
        return result;
    }

    /// <summary>
    /// Finds the plugin setting whose current CellType has exactly the same runtime type full name
    /// as the argument. The first match in list order wins, and the result is null when the list is
    /// null or nothing matches.
    /// </summary>
    private IPluginCellTypeSetting FindPluginSetting(object cellType)
    {
        if (this.pluginSettings != null)
        {
            for (int i = 0; i < this.pluginSettings.Count; i++)
            {
                object pluginCellType = ((IPluginCellTypeSetting)this.pluginSettings[i]).CellType;
                Type pluginType = pluginCellType.GetType();
                if (pluginType.FullName.Equals(cellType.GetType().FullName))
                {
                    return (IPluginCellTypeSetting)this.pluginSettings[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only reorders the arguments for ResolveSpannedRange, with the same defaults.
    /// </summary>
    internal static CellRange NormalizeRange(RalraNo spreadControl, CellRange range, bool keepSpans = false, bool ignoreSheetRange = false)
    {
        return ResolveSpannedRange(range, spreadControl, keepSpans, ignoreSheetRange);
    }

    /// <summary>
    /// Adjusts a selection range for merged cells. The range comes back unchanged unless it starts
    /// on a spanned anchor cell and fits inside that span.
    /// </summary>
    internal static CellRange ResolveSpannedRange(CellRange range, RalraNo spreadControl, bool keepSpans = false, bool ignoreSheetRange = false)
    {
        // A null range passes through as null, so callers must handle null.
        if ((object)range == null)
        {
            return null;
        }
        // The whole-sheet marker (-1, -1) becomes rows -1 over columns 0..ColumnCount-1, unless
        // the caller asks to ignore sheet ranges or the control has the Style legacy behavior.
        if (range.Row == -1 && range.Column == -1 && !ignoreSheetRange && (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
        {
            range = new CellRange(-1, 0, -1, spreadControl.ActiveSheet.ColumnCount);
        }
        int row = range.Row;
        int column = range.Column;
        int rowCount = range.RowCount;
        int columnCount = range.ColumnCount;
        // Ranges that are entire rows or entire columns, including the one just built, are
        // returned before any cell lookup.
        if (row == -1 || column == -1)
        {
            return range;
        }
        // An anchor outside the sheet's bounds is returned as-is, so Cells is never indexed beyond
        // the sheet.
        if (row >= spreadControl.ActiveSheet.RowCount || column >= spreadControl.ActiveSheet.ColumnCount)
        {
            return range;
        }
        // The span is read from the range's top-left cell only. A range that starts elsewhere
        // inside a span is not adjusted.
        int rowSpan = spreadControl.ActiveSheet.Cells[row, column].RowSpan;
        int columnSpan = spreadControl.ActiveSheet.Cells[row, column].ColumnSpan;
        if (rowSpan == 1 && columnSpan == 1)
        {
            return range;
        }
        if (!keepSpans)
        {
            // Collapses to the anchor cell when the selection does not extend past the span. For
            // example, with an anchor at (2,3) spanning 2 rows by 3 columns, range (2,3,2,3)
            // becomes (2,3,1,1), while (2,3,4,3) is returned unchanged.
            if (rowCount <= rowSpan && columnCount <= columnSpan)
            {
                return new CellRange(row, column, 1, 1);
            }
            return range;
        }
        // With keepSpans set, spanned ranges are returned unchanged.
        return range;
    }
    #endregion

    #region Designer
    /// <summary>
    /// Disposes the designer container only when called with disposing true; the base class always
    /// runs afterwards.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if (components != null)
                components.Dispose();
        }
        base.Dispose( disposing );
    }
    // 初始化控件
    private void InitializeComponent2()
    {
        // Creates the new controls. Tab pages, tab controls and the older controls moved further
        // down are not created here and must already exist.
        this.GroupBox35 = new System.Windows.Forms.GroupBox();
        this.Label288 = new System.Windows.Forms.Label();
        this.TextBox44 = new System.Windows.Forms.TextBox();
        this.Label289 = new System.Windows.Forms.Label();
        this.TextBox45 = new System.Windows.Forms.TextBox();
        this.Label290 = new System.Windows.Forms.Label();
        this.textNullText = new System.Windows.Forms.TextBox();
        this.GroupBox36 = new System.Windows.Forms.GroupBox();
        this.TextBox47 = new System.Windows.Forms.TextBox();
        this.Label291 = new System.Windows.Forms.Label();
        this.GroupBox37 = new System.Windows.Forms.GroupBox();
        this.TextBox48 = new System.Windows.Forms.TextBox();
        this.Label292 = new System.Windows.Forms.Label();
        this.TextBox49 = new System.Windows.Forms.TextBox();
        this.Label293 = new System.Windows.Forms.Label();
        this.TextBox50 = new System.Windows.Forms.TextBox();
        this.Label294 = new System.Windows.Forms.Label();
        this.TextBox51 = new System.Windows.Forms.TextBox();
        this.Label295 = new System.Windows.Forms.Label();
        this.GroupBox38 = new System.Windows.Forms.GroupBox();
        this.TextBox52 = new System.Windows.Forms.TextBox();
        this.Label296 = new System.Windows.Forms.Label();
        this.Label297 = new System.Windows.Forms.Label();
        this.ComboBox92 = new System.Windows.Forms.ComboBox();
        this.Label298 = new System.Windows.Forms.Label();
        this.ComboBox93 = new System.Windows.Forms.ComboBox();
        this.Label299 = new System.Windows.Forms.Label();
        this.ComboBox94 = new System.Windows.Forms.ComboBox();
        this.CheckBox80 = new System.Windows.Forms.CheckBox();

        // Placed on TabPage56 at a fixed position, with AutoSize set, so the given Size is
        // recalculated from the text.
        this.CheckBox80.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.CheckBox80.Location = new System.Drawing.Point(270, 180);
        // Each control gets a Name of the form ct_<prefix>_<setting>, and these prefixes group the
        // controls by the tab page or group box they sit in.
        this.CheckBox80.Name = "ct_dtm_SimpleEdit";
        this.CheckBox80.Size = new System.Drawing.Size(86, 22);
        this.CheckBox80.AutoSize = true;
        this.CheckBox80.TabIndex = 41;
        // An ampersand in Text marks the next letter as the mnemonic key.
        this.CheckBox80.Text = "Simple&Edit";
        this.CheckBox80.BackColor = System.Drawing.Color.WhiteSmoke;

        this.Label299.Location = new System.Drawing.Point(16, 320);
        this.Label299.Name = "ct_chk_FocusRectangleLabel";
        this.Label299.AutoSize = true;
        this.Label299.TabIndex = 10;
        this.Label299.Text = "Focus&Rectang:";

        // DropDownList limits the combos to picking existing items. No items are added here, so
        // they stay empty until filled.
        this.ComboBox94.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.ComboBox94.ItemHeight = 13;
        this.ComboBox94.Location = new System.Drawing.Point(184, 320);
        this.ComboBox94.Name = "ct_chk_FocusRectangle";
        this.ComboBox94.Size = new System.Drawing.Size(160, 21);
        this.ComboBox94.TabIndex = 11;

        this.Label297.Location = new System.Drawing.Point(9, 120);
        this.Label297.Name = "ct_dtm_SelectionModeLabel";
        this.Label297.Size = new System.Drawing.Size(155, 23);
        this.Label297.TabIndex = 10;
        this.Label297.Text = "&SelectionMode:";

        this.ComboBox92.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.ComboBox92.ItemHeight = 13;
        this.ComboBox92.Location = new System.Drawing.Point(195, 120);
        this.ComboBox92.Name = "ct_lbx_SelectionMode";
        this.ComboBox92.Size = new System.Drawing.Size(160, 21);
        this.ComboBox92.TabIndex = 11;

        this.Label298.Location = new System.Drawing.Point(18, 370);
        this.Label298.Name = "ct_hlk_StringTrimLabel";
        this.Label298.AutoSize = true;
        this.Label298.Size = new System.Drawing.Size(80, 23);
        this.Label298.TabIndex = 10;
        this.Label298.Text = "&StringTrim:";

        this.ComboBox93.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.ComboBox93.ItemHeight = 13;
        this.ComboBox93.Location = new System.Drawing.Point(178, 370);
        this.ComboBox93.Name = "ct_hlk_StringTrim";
        this.ComboBox93.Size = new System.Drawing.Size(250, 21);
        this.ComboBox93.TabIndex = 11;

        // These four pairs are attached to their pages before layout is suspended below, so each
        // Add may trigger layout immediately.
        this.TabPage64.Controls.Add(this.Label297);
        this.TabPage64.Controls.Add(this.ComboBox92);
        this.GeneralPage.Controls.Add(this.Label298);
        this.GeneralPage.Controls.Add(this.ComboBox93);
        this.TabPage46.Controls.Add(this.Label299);
        this.TabPage46.Controls.Add(this.ComboBox94);
        this.TabPage56.Controls.Add(this.CheckBox80);

        // Layout is suspended on the four new group boxes and the form while sizes and positions
        // change, and is resumed in the same order at the end.
        this.GroupBox35.SuspendLayout();
        this.GroupBox36.SuspendLayout();
        this.GroupBox37.SuspendLayout();
        this.GroupBox38.SuspendLayout();
        this.SuspendLayout();

        // Resizes existing tab controls. The new positions further down, such as y 360 to 370,
        // depend on this extra height.
        this.TabControl13.Size = new System.Drawing.Size(520, 400);
        this.TabControl8.Size = new System.Drawing.Size(536, 369);

        // Each null-display editor goes onto the page for its cell kind, either directly or
        // wrapped in a group box.
        this.TabPage57.Controls.Add(this.GroupBox35);
        this.TabPage38.Controls.Add(this.Label289);
        this.TabPage38.Controls.Add(this.TextBox45);
        this.TabPage45.Controls.Add(this.Label290);
        this.TabPage45.Controls.Add(this.textNullText);
        this.TabPage35.Controls.Add(this.GroupBox36);
        this.TabPage31.Controls.Add(this.GroupBox37);
        this.BarPage.Controls.Add(this.TextBox49);
        this.BarPage.Controls.Add(this.Label293);
        this.MaskPage.Controls.Add(this.TextBox50);
        this.MaskPage.Controls.Add(this.Label294);
        this.TabPage51.Controls.Add(this.TextBox51);
        this.TabPage51.Controls.Add(this.Label295);
        this.TabPage27.Controls.Add(this.GroupBox38);

        // Controls inside a group box use coordinates relative to the box, so Label288 at (20,20)
        // sits 20 pixels inside GroupBox35.
        this.GroupBox35.Controls.Add(this.TextBox44);
        this.GroupBox35.Controls.Add(this.Label288);
        this.GroupBox35.Location = new System.Drawing.Point(8, 218);
        this.GroupBox35.Name = "ct_dtm_GBNullDisplay";
        this.GroupBox35.Size = new System.Drawing.Size(393, 50);
        this.GroupBox35.TabIndex = 2;
        this.GroupBox35.TabStop = false;
        this.GroupBox35.Text = "NullDisplay";

        this.Label288.Location = new System.Drawing.Point(20, 20);
        this.Label288.Name = "ct_dtm_NullDisplayLabel";
        this.Label288.Size = new System.Drawing.Size(155, 23);
        this.Label288.TabIndex = 0;
        this.Label288.Text = "&NullDisplay:";

        this.TextBox44.Location = new System.Drawing.Point(183, 19);
        this.TextBox44.Name = "ct_dtm_NullDisplayText";
        this.TextBox44.Size = new System.Drawing.Size(200, 20);
        this.TextBox44.TabIndex = 1;
        // Null-display boxes start empty.
        this.TextBox44.Text = "";

        this.Label289.Location = new System.Drawing.Point(20, 305);
        this.Label289.Name = "ct_gnl_NullDisplayLabel";
        this.Label289.Size = new System.Drawing.Size(130, 20);
        this.Label289.TabIndex = 14;
        this.Label289.Text = "&NullDisplay:";

        this.TextBox45.Location = new System.Drawing.Point(168, 305);
        this.TextBox45.Name = "ct_gnl_NullDisplayText";
        this.TextBox45.Size = new System.Drawing.Size(176, 20);
        this.TextBox45.TabIndex = 14;
        this.TextBox45.Text = "";

        this.Label290.Location = new System.Drawing.Point(16, 240);
        this.Label290.Name = "ct_txt_NullDisplayLabel";
        this.Label290.Size = new System.Drawing.Size(192, 20);
        this.Label290.TabIndex = 14;
        this.Label290.Text = "&NullDisplay:";

        this.textNullText.Location = new System.Drawing.Point(216, 240);
        this.textNullText.Name = "ct_txt_NullDisplayText";
        this.textNullText.Size = new System.Drawing.Size(261, 20);
        this.textNullText.TabIndex = 15;
        this.textNullText.Text = "";

        this.GroupBox36.Controls.Add(this.TextBox47);
        this.GroupBox36.Controls.Add(this.Label291);
        this.GroupBox36.Location = new System.Drawing.Point(8, 197);
        this.GroupBox36.Name = "ct_cny_GBNullDisplay";
        this.GroupBox36.Size = new System.Drawing.Size(430, 50);
        this.GroupBox36.TabIndex = 1;
        this.GroupBox36.TabStop = false;
        this.GroupBox36.Text = "NullDisplay";

        this.TextBox47.Location = new System.Drawing.Point(178, 19);
        this.TextBox47.Name = "ct_cny_NullDisplayText";
        this.TextBox47.Size = new System.Drawing.Size(234, 20);
        this.TextBox47.TabIndex = 1;
        this.TextBox47.Text = "";

        this.Label291.Location = new System.Drawing.Point(20, 20);
        this.Label291.Name = "ct_cny_NullDisplayLabel";
        this.Label291.Size = new System.Drawing.Size(155, 23);
        this.Label291.TabIndex = 0;
        this.Label291.Text = "Null&Display:";

        this.GroupBox37.Controls.Add(this.TextBox48);
        this.GroupBox37.Controls.Add(this.Label292);
        this.GroupBox37.Location = new System.Drawing.Point(8, 171);
        this.GroupBox37.Name = "ct_num_GBNullDisplay";
        this.GroupBox37.Size = new System.Drawing.Size(412, 50);
        this.GroupBox37.TabIndex = 4;
        this.GroupBox37.TabStop = false;
        this.GroupBox37.Text = "NullDisplay";

        this.TextBox48.Location = new System.Drawing.Point(178, 19);
        this.TextBox48.Name = "ct_num_NullDisplayText";
        this.TextBox48.Size = new System.Drawing.Size(224, 20);
        this.TextBox48.TabIndex = 4;
        this.TextBox48.Text = "";

        this.Label292.Location = new System.Drawing.Point(18, 20);
        this.Label292.Name = "ct_num_NullDisplayLabel";
        this.Label292.Size = new System.Drawing.Size(155, 23);
        this.Label292.TabIndex = 0;
        this.Label292.Text = "Null&Display:";

        this.TextBox49.Location = new System.Drawing.Point(188, 320);
        this.TextBox49.Name = "ct_regex_NullDisplayText";
        this.TextBox49.Size = new System.Drawing.Size(217, 20);
        this.TextBox49.TabIndex = 15;
        this.TextBox49.Text = "";

        this.Label293.Location = new System.Drawing.Point(23, 323);
        this.Label293.Name = "ct_regex_NullDisplayLabel";
        this.Label293.Size = new System.Drawing.Size(155, 23);
        this.Label293.TabIndex = 14;
        this.Label293.Text = "&NullDisplay:";

        // Existing controls are only moved or resized here, which makes room for the null-display
        // row added below them.
        this.TextBox5.Location = new System.Drawing.Point(149, 19);
        this.TextBox5.Size = new System.Drawing.Size(331, 109);
        this.Label20.Location = new System.Drawing.Point(18, 19);
        this.CheckBox8.Location = new System.Drawing.Point(18, 142);
        this.ComboBox8.Location = new System.Drawing.Point(205, 225);
        this.Label21.Location = new System.Drawing.Point(18, 225);
        this.CheckBox9.Location = new System.Drawing.Point(18, 179);
        this.ComboBox9.Location = new System.Drawing.Point(205, 315);
        this.Label22.Location = new System.Drawing.Point(18, 315);
        this.NumericUpDown4.Location = new System.Drawing.Point(205, 270);
        this.Label28.Location = new System.Drawing.Point(18, 270);

        this.TextBox50.Location = new System.Drawing.Point(205, 360);
        this.TextBox50.Name = "ct_lbl_NullDisplayText";
        this.TextBox50.Size = new System.Drawing.Size(280, 20);
        this.TextBox50.TabIndex = 11;
        this.TextBox50.Text = "";

        this.Label294.Location = new System.Drawing.Point(18, 360);
        this.Label294.Name = "ct_lbl_NullDisplayLabel";
        this.Label294.Size = new System.Drawing.Size(155, 23);
        this.Label294.TabIndex = 10;
        this.Label294.Text = "&NullDisplay:";

        // Only this null-display box sets AcceptsReturn; it is not made multiline here.
        this.TextBox51.AcceptsReturn = true;
        this.TextBox51.Location = new System.Drawing.Point(165, 333);
        this.TextBox51.Name = "ct_msk_NullDisplayText";
        this.TextBox51.Size = new System.Drawing.Size(164, 20);
        this.TextBox51.TabIndex = 15;
        this.TextBox51.Text = "";

        this.Label295.Location = new System.Drawing.Point(24, 336);
        this.Label295.Name = "ct_msk_NullDisplayLabel";
        this.Label295.Size = new System.Drawing.Size(155, 23);
        this.Label295.TabIndex = 14;
        this.Label295.Text = "&NullDisplay:";

        this.GroupBox38.Controls.Add(this.TextBox52);
        this.GroupBox38.Controls.Add(this.Label296);
        this.GroupBox38.Location = new System.Drawing.Point(16, 228);
        this.GroupBox38.Name = "ct_pct_GBNullDisplay";
        this.GroupBox38.Size = new System.Drawing.Size(411, 50);
        this.GroupBox38.TabIndex = 1;
        this.GroupBox38.TabStop = false;
        this.GroupBox38.Text = "NullDisplay";

        this.TextBox52.Location = new System.Drawing.Point(178, 19);
        this.TextBox52.Name = "ct_pct_NullDisplayText";
        this.TextBox52.Size = new System.Drawing.Size(224, 20);
        this.TextBox52.TabIndex = 1;
        this.TextBox52.Text = "";

        this.Label296.Location = new System.Drawing.Point(18, 20);
        this.Label296.Name = "ct_pct_NullDisplayLabel";
        this.Label296.Size = new System.Drawing.Size(155, 23);
        this.Label296.TabIndex = 0;
        this.Label296.Text = "Null&Display:";

        // Each box is resumed without an immediate layout, then PerformLayout applies the pending
        // changes once.
        this.GroupBox35.ResumeLayout(false);
        this.GroupBox35.PerformLayout();
        this.GroupBox36.ResumeLayout(false);
        this.GroupBox36.PerformLayout();
        this.GroupBox37.ResumeLayout(false);
        this.GroupBox37.PerformLayout();
        this.GroupBox38.ResumeLayout(false);
        this.GroupBox38.PerformLayout();
        // The form resumes without forcing a layout pass; its layout is applied on the next layout
        // event.
        this.ResumeLayout(false);
    }
    #endregion
    #endregion
}
