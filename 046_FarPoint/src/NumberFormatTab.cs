using MultilingualResourcesManager = FarPoint.MultilingualResourcesManager;
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;

/// <summary>
/// The Number tab of the Format Cells dialog: a list of format categories, the format code the
/// choice gives (editable for Custom) and a sample of the cell value in that format. Also the
/// shared helper that tells which predefined category a number format belongs to.
/// </summary>
internal class NumberFormatTab : UserControl
{
    // The categories in list order; the predefined ones are shown first in enum order.
    private static readonly string[] CategoryNames = { "General", "Percentage", "Currency", "Comma", "Date", "Time", "Text", "Custom" };
    private const int CustomIndex = 7;

    private readonly FormatCells owner;
    private Workbook workbook;
    private object sampleValue;
    private NumberFormat loadedFormat;
    private bool loading;
    private bool changed;

    private ListBox lstCategory;
    private Label lblCategory;
    private Label lblCode;
    private TextBox txtCode;
    private GroupBox grpSample;
    private Label lblSample;

    public NumberFormatTab(FormatCells owner)
    {
        this.owner = owner;
        InitializeComponent();
    }

    /// <summary>The number format the tab shows now (null when nothing was loaded and nothing chosen).</summary>
    internal NumberFormat SelectedFormat
    {
        get
        {
            string code = txtCode.Text;
            if (string.IsNullOrEmpty(code))
                return loadedFormat;
            int id = BuiltInNumberFormats.GetBuiltInId(code);
            return id >= 0 ? new NumberFormat(id, code) : new NumberFormat(code);
        }
    }

    /// <summary>
    /// Loads a format: <paramref name="value"/> is the value shown as the sample, <paramref name="fromCells"/> tells
    /// whether that value comes from the selected cells (a value of a dialog opened for a format alone is shown as is
    /// too, but an empty cell then shows no sample), <paramref name="initialCategory"/> picks a predefined category
    /// when the format is empty (-1: from the format). Returns whether the format is one of the predefined
    /// categories, given in <paramref name="category"/>.
    /// </summary>
    internal bool LoadFormat(Workbook workbook, object value, NumberFormat numberFormat, bool fromCells, int initialCategory, out PredefinedNumberFormats category)
    {
        this.workbook = workbook;
        this.sampleValue = value;
        bool loadingBefore = loading;
        loading = true;
        try
        {
            if ((numberFormat == null || numberFormat.IsEmpty()) && initialCategory >= 0 && initialCategory < CustomIndex)
                numberFormat = BuiltInNumberFormats.GetPredefinedNumberFormat((PredefinedNumberFormats)initialCategory);
            if (numberFormat == null || numberFormat.IsEmpty())
                numberFormat = NumberFormat.General;
            this.loadedFormat = numberFormat;
            bool predefined = TryGetCategory(numberFormat, out category);
            lstCategory.SelectedIndex = predefined ? (int)category : CustomIndex;
            txtCode.Text = numberFormat.IsGeneral ? "General" : numberFormat.FormatCode;
            txtCode.ReadOnly = predefined;
            lblSample.Visible = fromCells ? value != null : true;
            changed = false;
            UpdateSample();
            return predefined;
        }
        finally
        {
            loading = loadingBefore;
        }
    }

    internal void AttachHandlers()
    {
        DetachHandlers();
        lstCategory.SelectedIndexChanged += OnCategoryChanged;
        txtCode.TextChanged += OnCodeChanged;
    }

    internal void DetachHandlers()
    {
        lstCategory.SelectedIndexChanged -= OnCategoryChanged;
        txtCode.TextChanged -= OnCodeChanged;
    }

    /// <summary>Whether the format code shown can be used (a custom code the formatter cannot read is refused).</summary>
    internal bool IsFormatValid()
    {
        if (!changed)
            return true;
        try
        {
            return SelectedFormat.GetFormatter(workbook, null) != null;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>Whether the user changed the number format since it was loaded.</summary>
    internal bool HasFormatChanged()
    {
        return changed && !Equals(SelectedFormat, loadedFormat);
    }

    /// <summary>Whether the tab changes the cell type of the cells: it offers number formats only, so never.</summary>
    internal bool ChangesCellType()
    {
        return false;
    }

    /// <summary>Writes the chosen number format into <paramref name="style"/> when it changed; no cell type is made.</summary>
    internal bool ApplyTo(Worksheet worksheet, IRange range, ref StyleFormat style, out BaseCellType cellType)
    {
        cellType = null;
        if (!IsFormatValid())
            return false;
        if (HasFormatChanged())
        {
            style.NumberFormat = SelectedFormat;
            style.Applyment |= StyleFormatApplyment.Number;
        }
        return true;
    }

    /// <summary>Brings the code box and the sample up to date with the category shown.</summary>
    internal void RefreshCodeAndSample()
    {
        txtCode.ReadOnly = lstCategory.SelectedIndex != CustomIndex;
        UpdateSample();
    }

    private static bool TryGetCategory(NumberFormat numberFormat, out PredefinedNumberFormats category)
    {
        for (int i = 0; i < CustomIndex; i++)
        {
            PredefinedNumberFormats kind = (PredefinedNumberFormats)i;
            NumberFormat predefined = BuiltInNumberFormats.GetPredefinedNumberFormat(kind);
            if (kind == PredefinedNumberFormats.General ? numberFormat.IsGeneral : string.Equals(predefined.FormatCode, numberFormat.FormatCode, StringComparison.Ordinal))
            {
                category = kind;
                return true;
            }
        }
        category = PredefinedNumberFormats.General;
        return false;
    }

    private void OnCategoryChanged(object sender, EventArgs e)
    {
        if (loading)
            return;
        int index = lstCategory.SelectedIndex;
        loading = true;
        if (index >= 0 && index < CustomIndex)
        {
            NumberFormat format = BuiltInNumberFormats.GetPredefinedNumberFormat((PredefinedNumberFormats)index);
            txtCode.Text = format.IsGeneral ? "General" : format.FormatCode;
        }
        loading = false;
        changed = true;
        RefreshCodeAndSample();
    }

    private void OnCodeChanged(object sender, EventArgs e)
    {
        if (loading)
            return;
        changed = true;
        UpdateSample();
    }

    private void UpdateSample()
    {
        string text = string.Empty;
        if (sampleValue != null)
        {
            try
            {
                GrapeCity.Spreadsheet.IFormatter formatter = SelectedFormat?.GetFormatter(workbook, null);
                FormatResult result = formatter != null ? formatter.Format(sampleValue, FormatOptions.None) : FormatResult.Failed;
                text = result.Success ? result.Text : Convert.ToString(sampleValue);
            }
            catch (Exception)
            {
                text = Convert.ToString(sampleValue);
            }
        }
        lblSample.Text = text;
    }

    private void InitializeComponent()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(FormatCells));
        this.lblCategory = new Label();
        this.lstCategory = new ListBox();
        this.lblCode = new Label();
        this.txtCode = new TextBox();
        this.grpSample = new GroupBox();
        this.lblSample = new Label();
        this.SuspendLayout();
        this.lblCategory.AutoSize = true;
        this.lblCategory.Location = new Point(8, 8);
        this.lblCategory.Name = "lblCategory";
        this.lblCategory.Text = "&Category:";
        resources.ApplyResources(this.lblCategory, "lblCategory");
        this.lstCategory.Location = new Point(8, 28);
        this.lstCategory.Size = new Size(150, 330);
        this.lstCategory.Name = "lstCategory";
        this.lstCategory.IntegralHeight = false;
        this.lstCategory.Items.AddRange(CategoryNames);
        this.grpSample.Location = new Point(170, 28);
        this.grpSample.Size = new Size(340, 52);
        this.grpSample.Name = "grpSample";
        this.grpSample.Text = "Sample";
        resources.ApplyResources(this.grpSample, "grpSample");
        this.lblSample.Location = new Point(8, 20);
        this.lblSample.Size = new Size(320, 24);
        this.lblSample.Name = "lblSample";
        this.grpSample.Controls.Add(this.lblSample);
        this.lblCode.AutoSize = true;
        this.lblCode.Location = new Point(170, 92);
        this.lblCode.Name = "lblCode";
        this.lblCode.Text = "&Type:";
        resources.ApplyResources(this.lblCode, "lblType");
        this.txtCode.Location = new Point(170, 112);
        this.txtCode.Size = new Size(340, 20);
        this.txtCode.Name = "txtCode";
        this.Controls.Add(this.lblCategory);
        this.Controls.Add(this.lstCategory);
        this.Controls.Add(this.grpSample);
        this.Controls.Add(this.lblCode);
        this.Controls.Add(this.txtCode);
        this.Name = "NumberEditorControl";
        this.Size = new Size(518, 371);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
