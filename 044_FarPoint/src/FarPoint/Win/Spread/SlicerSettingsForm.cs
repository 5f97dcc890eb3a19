/*
 * Dialog that edits a slicer's name, caption, header display, item sort order and cross-filter
 * mode, for one slicer or for several at once. Load lays out the controls around their localized
 * sizes and fills them from the first slicer. The check-changed handlers enable the cross-filter
 * checkboxes as a chain. OK turns the form into one SlicerActionsCommand run through the undo
 * manager, or shows a warning when the name is rejected. In multi-slicer mode the name controls
 * are disabled and no name is sent.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet;
using System.Drawing;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SlicerSettingsForm : Form
  {
    /// <summary>
    /// Slicer whose values fill the form; in multi-slicer mode, the first of the array.
    /// </summary>
    ISlicer _slicer;
    /// <summary>
    /// Non-null only when more than one slicer was passed. Its presence switches the form to
    /// multi-slicer mode, so a one-element array behaves like the single-slicer constructor.
    /// </summary>
    ISlicer[] _slicers;
    /// <summary>
    /// Cast to RalraNoWorkbook to reach the spread control, its undo manager and its message
    /// caption. Also searched for duplicate slicer names.
    /// </summary>
    IWorkbook _wb;
    private System.ComponentModel.IContainer components;

    public SlicerSettingsForm(ISlicer slicer, IWorkbook workbook)
    {
      InitializeComponent();

      _slicer = slicer;
      _wb = workbook;
    }
    public SlicerSettingsForm(ISlicer[] slicers, IWorkbook workbook)
    {
      InitializeComponent();

      _slicer = slicers[0];
      if (slicers.Length > 1)
      {
        _slicers = slicers;
      }
      _wb = workbook;
    }
    /// <summary>
    /// In single mode, returns false and changes nothing when the name is empty or when a different
    /// name already belongs to a slicer in any slicer cache. An unchanged name leaves name null.
    /// </summary>
    private bool AcceptFormValuesToSlicer()
    {
      string name = null;
      string caption = null;
      SlicerCrossFilterType crossFilter;
      bool hideHeader;
      SlicerSort sort;

      if (_slicers == null)
      {
        if (this.txtName.Text == null || this.txtName.Text == "")
        {
          return false;
        }

        if (this.txtName.Text != _slicer.Name)
        {
          var slicerCaches = _wb.SlicerCaches;
          for (int iCache = 0; iCache < slicerCaches.Count; iCache++)
          {
            var cache = slicerCaches[iCache];
            if (cache.Slicers[this.txtName.Text] != null)
            {
              return false;
            }
          }
          name = this.txtName.Text;
        }
      }

      // The first enabled and checked option wins, going from ShowItems through
      // VisuallyIndicateItems to HideItems. Checking HideItems disables the other two, so with all
      // three checked the result is HideItemsWithNoData, matching how Load shows that mode.
      if (this.ckbShowItems.Enabled && ckbShowItems.Checked)
      {
        crossFilter = SlicerCrossFilterType.ShowItemsWithDataAtTheTop;
      }
      else if (this.ckbVisuallyIndicateItems.Enabled && ckbVisuallyIndicateItems.Checked)
      {
        crossFilter = SlicerCrossFilterType.ShowItemsWithNoData;
      }
      else if (ckbHideItems.Checked)
      {
        crossFilter = SlicerCrossFilterType.HideItemsWithNoData;
      }
      else
      {
        crossFilter = SlicerCrossFilterType.None;
      }

      caption = txtCaption.Text;
      // hideHeader receives the display-header checkbox state as it is.
      hideHeader = ckbDisplayHeader.Checked;
      if (radDescending.Checked)
      {
        sort = SlicerSort.DataSourceOrderDescending;
      }
      else
      {
        sort = SlicerSort.DataSourceOrderAscending;
      }

      (_wb as global::RalraNoWorkbook).SpreadControl.ActiveView2.UndoManager.Execute(new SlicerActionsCommand(_slicers == null ? new ISlicer[] { _slicer } : _slicers,
        name, caption, crossFilter, hideHeader, sort));

      return true;
    }

    /// <summary>
    /// Shared no-op click handler wired to several labels and both splitters.
    /// </summary>
    private void lblName_Click(object sender, EventArgs e)
    {

    }

    private void SlicerSettingsForm_Load(object sender, EventArgs e)
    {
      // OffsetX is the left margin and OffsetY the gap between a label and its value, both in
      // pixels.
      int OffsetX = 7;
      int OffsetY = 10;
      int FormWidth = this.ClientRectangle.Width;

      // differWidth measures how far the sort radio buttons' right edges reach past the left edges
      // of the cross-filter checkboxes beside them, taking the larger of the radio overlap and the
      // custom-list overlap. A positive value means they overlap.
      int differWidth = Math.Min(radAscending.Location.X + radAscending.Width - ckbHideItems.Location.X,
        radDescending.Location.X + radDescending.Width - ckbVisuallyIndicateItems.Location.X);
      differWidth = Math.Max(differWidth, ckbUseCustomList.Location.X + ckbUseCustomList.Width - ckbShowItems.Location.X);

      ckbUseCustomList.Visible = false;

      // An overlap moves the three checkboxes right by the overlap plus 10. A gap under 10 moves
      // them by the gap's size plus 10; for example, a gap of 4 (differWidth -4) moves them 14.
      if (differWidth > 0)
      {
        ckbHideItems.Location = new Point(ckbHideItems.Location.X + differWidth + OffsetY, ckbHideItems.Location.Y);
        ckbVisuallyIndicateItems.Location = new Point(ckbVisuallyIndicateItems.Location.X + differWidth + OffsetY, ckbVisuallyIndicateItems.Location.Y);
        ckbShowItems.Location = new Point(ckbShowItems.Location.X + differWidth + OffsetY, ckbShowItems.Location.Y);
      }
      else if (Math.Abs(differWidth) < OffsetY)
      {
        ckbHideItems.Location = new Point(ckbHideItems.Location.X - differWidth + OffsetY, ckbHideItems.Location.Y);
        ckbVisuallyIndicateItems.Location = new Point(ckbVisuallyIndicateItems.Location.X - differWidth + OffsetY, ckbVisuallyIndicateItems.Location.Y);
        ckbShowItems.Location = new Point(ckbShowItems.Location.X - differWidth + OffsetY, ckbShowItems.Location.Y);
      }

      int maxItemsWidth = Math.Max(ckbHideItems.Location.X + ckbHideItems.Width, ckbVisuallyIndicateItems.Location.X + ckbVisuallyIndicateItems.Width);
      maxItemsWidth = Math.Max(maxItemsWidth, ckbShowItems.Location.X + ckbShowItems.Width);
      // Widens the form if the checkboxes now end past the client width; for example, an edge at
      // 300 with a client width of 280 adds 27.
      if (maxItemsWidth > FormWidth)
      {
        Width += maxItemsWidth - FormWidth + OffsetX;
        FormWidth += maxItemsWidth - FormWidth + OffsetX;
      }

      lblCaption.Location = new Point(OffsetX * 2, lblCaption.Location.Y);
      lblName.Location = new Point(OffsetX, lblName.Location.Y);
      lblNameFormula.Location = new Point(OffsetX, lblNameFormula.Location.Y);
      lblItemSorting.Location = new Point(OffsetX, lblItemSorting.Location.Y);
      lblSourceName.Location = new Point(OffsetX, lblSourceName.Location.Y);
      ckbDisplayHeader.Location = new Point(OffsetX * 2, ckbDisplayHeader.Location.Y);
      txtCaption.Location = new Point(OffsetX * 2, txtCaption.Location.Y);

      lblSourceNameValue.Location = new Point(OffsetX + lblSourceName.Width + OffsetY, lblSourceNameValue.Location.Y);
      lblNameFormulaValue.Location = new Point(OffsetX + lblNameFormula.Width + OffsetY, lblNameFormulaValue.Location.Y);
      txtName.Location = new Point(OffsetX + lblName.Width + OffsetY, txtName.Location.Y);

      txtCaption.Location = new Point(OffsetX + lblCaption.Width + OffsetY, txtCaption.Location.Y);

      lblHeader.Location = new Point(OffsetX, lblHeader.Location.Y);
      // The splitters fill the width left after the margins, the section label and the gap.
      spliter1.Width = FormWidth - 2 * OffsetX - lblHeader.Width - OffsetY;
      spliter1.Location = new Point(OffsetX + lblHeader.Width + OffsetY, spliter1.Location.Y);

      lblItemSorting.Location = new Point(OffsetX, lblItemSorting.Location.Y);
      spliter2.Width = FormWidth - 2 * OffsetX - lblItemSorting.Width - OffsetY;
      spliter2.Location = new Point(OffsetX + lblItemSorting.Width + OffsetY, spliter2.Location.Y);

      // Multi-slicer mode disables the name controls and leaves the source and formula values as
      // designed. Caption, name and the other values come from the first slicer either way.
      if (_slicers != null)
      {
        this.lblName.Enabled = false;
        this.txtName.Enabled = false;
        this.lblSourceName.Enabled = false;
        this.lblNameFormula.Enabled = false;
      }
      else
      {
        lblNameFormulaValue.Text = _slicer.SlicerCache.Name;
        this.lblSourceNameValue.Text = _slicer.SlicerCache.SourceName;
      }
      txtCaption.Text = _slicer.Caption;
      txtName.Text = _slicer.Name;
      ckbDisplayHeader.Checked = _slicer.DisplayHeader;

      if (_slicer.SlicerCache.SortItems == SlicerSort.DataSourceOrderDescending)
      {
        radDescending.Checked = true;
      }
      else
      {
        radAscending.Checked = true;
      }

      // Sets the checkbox states for each mode. Setting them fires the CheckedChanged handlers,
      // which set the Enabled states that AcceptFormValuesToSlicer reads.
      switch (_slicer.SlicerCache.CrossFilterType)
      {
        case SlicerCrossFilterType.ShowItemsWithDataAtTheTop:
          ckbShowItems.Checked = true;
          ckbVisuallyIndicateItems.Checked = true;
          ckbHideItems.Checked = false;
          break;
        case SlicerCrossFilterType.ShowItemsWithNoData:
          ckbShowItems.Checked = false;
          ckbVisuallyIndicateItems.Checked = true;
          ckbHideItems.Checked = false;
          break;
        case SlicerCrossFilterType.HideItemsWithNoData:
          ckbShowItems.Checked = true;
          ckbVisuallyIndicateItems.Checked = true;
          ckbHideItems.Checked = true;
          break;
        case SlicerCrossFilterType.None:
          ckbShowItems.Checked = false;
          ckbVisuallyIndicateItems.Checked = false;
          ckbHideItems.Checked = false;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// On rejection the dialog stays open and shows the localized invalid-settings message.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
      if (AcceptFormValuesToSlicer())
      {
        DialogResult = DialogResult.OK;
        Close();
      }
      else
      {
        MessageBox.Show(
          rm.GetString("SlicerSettings.Invalid.Message"),
          (_wb as global::RalraNoWorkbook).SpreadControl.MessageBoxCaption,
          MessageBoxButtons.OK,
          MessageBoxIcon.Exclamation);
      }
    }

    /// <summary>
    /// Checking HideItems disables the other two cross-filter options, and unchecking it re-enables
    /// both.
    /// </summary>
    void ckbHideItems_CheckedChanged(object sender, EventArgs e)
    {
      if (ckbHideItems.Checked)
      {
        ckbVisuallyIndicateItems.Enabled = false;
        ckbShowItems.Enabled = false;
      }
      else
      {
        ckbVisuallyIndicateItems.Enabled = true;
        ckbShowItems.Enabled = true;
      }
    }
    /// <summary>
    /// ShowItems is available only while VisuallyIndicateItems is checked.
    /// </summary>
    void ckbVisuallyIndicateItems_CheckedChanged(object sender, EventArgs e)
    {
      if (ckbVisuallyIndicateItems.Checked)
      {
        ckbShowItems.Enabled = true;
      }
      else
      {
        ckbShowItems.Enabled = false;
      }
    }

    void ckbShowItems_CheckedChanged(object sender, EventArgs e)
    {

    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region UIComponents
    /// <summary>
    /// Resource manager used for the warning message shown by btnOk_Click.
    /// </summary>
    System.ComponentModel.ComponentResourceManager rm = new System.ComponentModel.ComponentResourceManager(typeof(SlicerSettingsForm));

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlicerSettingsForm));
      this.lblSourceName = new System.Windows.Forms.Label();
      this.lblSourceNameValue = new System.Windows.Forms.Label();
      this.lblNameFormula = new System.Windows.Forms.Label();
      this.lblNameFormulaValue = new System.Windows.Forms.Label();
      this.lblName = new System.Windows.Forms.Label();
      this.txtName = new System.Windows.Forms.TextBox();
      this.lblHeader = new System.Windows.Forms.Label();
      this.spliter1 = new System.Windows.Forms.Label();
      this.ckbDisplayHeader = new System.Windows.Forms.CheckBox();
      this.lblCaption = new System.Windows.Forms.Label();
      this.txtCaption = new System.Windows.Forms.TextBox();
      this.lblItemSorting = new System.Windows.Forms.Label();
      this.spliter2 = new System.Windows.Forms.Label();
      this.radAscending = new System.Windows.Forms.RadioButton();
      this.radDescending = new System.Windows.Forms.RadioButton();
      this.ckbUseCustomList = new System.Windows.Forms.CheckBox();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.ckbHideItems = new System.Windows.Forms.CheckBox();
      this.ckbVisuallyIndicateItems = new System.Windows.Forms.CheckBox();
      this.ckbShowItems = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // lblSourceName
      resources.ApplyResources(this.lblSourceName, "lblSourceName");
      this.lblSourceName.Name = "lblSourceName";
      // lblSourceNameValue
      resources.ApplyResources(this.lblSourceNameValue, "lblSourceNameValue");
      this.lblSourceNameValue.Name = "lblSourceNameValue";
      // lblNameFormula
      resources.ApplyResources(this.lblNameFormula, "lblNameFormula");
      this.lblNameFormula.Name = "lblNameFormula";
      // lblNameFormulaValue
      resources.ApplyResources(this.lblNameFormulaValue, "lblNameFormulaValue");
      this.lblNameFormulaValue.Name = "lblNameFormulaValue";
      // lblName
      resources.ApplyResources(this.lblName, "lblName");
      this.lblName.Name = "lblName";
      this.lblName.Click += new System.EventHandler(this.lblName_Click);
      // txtName
      resources.ApplyResources(this.txtName, "txtName");
      this.txtName.Name = "txtName";
      // lblHeader
      resources.ApplyResources(this.lblHeader, "lblHeader");
      this.lblHeader.Name = "lblHeader";
      this.lblHeader.Click += new System.EventHandler(this.lblName_Click);
      // spliter1
      this.spliter1.BackColor = System.Drawing.SystemColors.Control;
      this.spliter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this.spliter1, "spliter1");
      this.spliter1.Name = "spliter1";
      this.spliter1.Click += new System.EventHandler(this.lblName_Click);
      // ckbDisplayHeader
      resources.ApplyResources(this.ckbDisplayHeader, "ckbDisplayHeader");
      this.ckbDisplayHeader.Checked = true;
      this.ckbDisplayHeader.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ckbDisplayHeader.Name = "ckbDisplayHeader";
      this.ckbDisplayHeader.UseVisualStyleBackColor = true;
      // lblCaption
      resources.ApplyResources(this.lblCaption, "lblCaption");
      this.lblCaption.Name = "lblCaption";
      this.lblCaption.Click += new System.EventHandler(this.lblName_Click);
      // txtCaption
      resources.ApplyResources(this.txtCaption, "txtCaption");
      this.txtCaption.Name = "txtCaption";
      // lblItemSorting
      resources.ApplyResources(this.lblItemSorting, "lblItemSorting");
      this.lblItemSorting.Name = "lblItemSorting";
      this.lblItemSorting.Click += new System.EventHandler(this.lblName_Click);
      // spliter2
      this.spliter2.BackColor = System.Drawing.SystemColors.Control;
      this.spliter2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this.spliter2, "spliter2");
      this.spliter2.Name = "spliter2";
      this.spliter2.Click += new System.EventHandler(this.lblName_Click);
      // radAscending
      resources.ApplyResources(this.radAscending, "radAscending");
      this.radAscending.Checked = true;
      this.radAscending.Name = "radAscending";
      this.radAscending.TabStop = true;
      this.radAscending.UseVisualStyleBackColor = true;
      // radDescending
      resources.ApplyResources(this.radDescending, "radDescending");
      this.radDescending.Name = "radDescending";
      this.radDescending.UseVisualStyleBackColor = true;
      // ckbUseCustomList
      resources.ApplyResources(this.ckbUseCustomList, "ckbUseCustomList");
      this.ckbUseCustomList.Checked = true;
      this.ckbUseCustomList.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ckbUseCustomList.Name = "ckbUseCustomList";
      this.ckbUseCustomList.UseVisualStyleBackColor = true;
      // btnCancel
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // btnOk
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.Name = "btnOk";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // ckbHideItems
      resources.ApplyResources(this.ckbHideItems, "ckbHideItems");
      this.ckbHideItems.Name = "ckbHideItems";
      this.ckbHideItems.UseVisualStyleBackColor = true;
      this.ckbHideItems.CheckedChanged += new System.EventHandler(this.ckbHideItems_CheckedChanged);
      // ckbVisuallyIndicateItems
      resources.ApplyResources(this.ckbVisuallyIndicateItems, "ckbVisuallyIndicateItems");
      this.ckbVisuallyIndicateItems.Checked = true;
      this.ckbVisuallyIndicateItems.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ckbVisuallyIndicateItems.Name = "ckbVisuallyIndicateItems";
      this.ckbVisuallyIndicateItems.UseVisualStyleBackColor = true;
      this.ckbVisuallyIndicateItems.CheckedChanged += new System.EventHandler(this.ckbVisuallyIndicateItems_CheckedChanged);
      // ckbShowItems
      resources.ApplyResources(this.ckbShowItems, "ckbShowItems");
      this.ckbShowItems.Checked = true;
      this.ckbShowItems.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ckbShowItems.Name = "ckbShowItems";
      this.ckbShowItems.UseVisualStyleBackColor = true;
      this.ckbShowItems.CheckedChanged += new System.EventHandler(this.ckbShowItems_CheckedChanged);
      // SlicerSettingsForm
      this.AcceptButton = this.btnOk;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.radDescending);
      this.Controls.Add(this.radAscending);
      this.Controls.Add(this.ckbShowItems);
      this.Controls.Add(this.ckbVisuallyIndicateItems);
      this.Controls.Add(this.ckbHideItems);
      this.Controls.Add(this.ckbUseCustomList);
      this.Controls.Add(this.ckbDisplayHeader);
      this.Controls.Add(this.txtCaption);
      this.Controls.Add(this.txtName);
      this.Controls.Add(this.lblNameFormula);
      this.Controls.Add(this.spliter2);
      this.Controls.Add(this.spliter1);
      this.Controls.Add(this.lblCaption);
      this.Controls.Add(this.lblItemSorting);
      this.Controls.Add(this.lblHeader);
      this.Controls.Add(this.lblName);
      this.Controls.Add(this.lblNameFormulaValue);
      this.Controls.Add(this.lblSourceNameValue);
      this.Controls.Add(this.lblSourceName);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SlicerSettingsForm";
      this.ShowIcon = false;
      this.Load += new System.EventHandler(this.SlicerSettingsForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private Label lblSourceName;
    private Label lblSourceNameValue;
    private Label lblNameFormula;
    private Label lblNameFormulaValue;
    private Label lblName;
    private TextBox txtName;
    private Label lblHeader;
    private Label spliter1;
    private CheckBox ckbDisplayHeader;
    private Label lblCaption;
    private TextBox txtCaption;
    private Label lblItemSorting;
    private Label spliter2;
    private RadioButton radAscending;
    private RadioButton radDescending;
    private CheckBox ckbUseCustomList;
    private Button btnCancel;
    private Button btnOk;
    private CheckBox ckbHideItems;
    private CheckBox ckbVisuallyIndicateItems;
    private CheckBox ckbShowItems;
    #endregion
  }
}
