/*
 * Shows sort options for a report: an automatic-sort check box, a first-key sort order list, a
 * choice between grand total and values in a column, and a summary text. When the form loads,
 * texts come from resources and handlers are attached that keep the dependent controls enabled or
 * disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class MoreSortOptionsDialog : FarPoint.Win.Spread.ModelessFormBase
{
  FarPoint.MultilingualResourcesManager _resources;

  private IContainer components;

  private Button okButton;
  private Button cancelButton;
  private CheckBox autoSortCheckBox;
  private ComboBox firstKeyComboBox;
  private RadioButton valueRadioButton;
  private RadioButton grandTotalRadioButton;
  private Label summaryLabel;
  private ModelessTextBox valueTextBox;
  private TableLayoutPanel mainLayoutPanel;
  private TableLayoutPanel buttonLayoutPanel;

  private UnderlinedLabel autoSortHeader;
  private UnderlinedLabel firstKeyHeader;
  private UnderlinedLabel sortByHeader;
  private UnderlinedLabel summaryHeader;
  private UnderlinedLabel bottomHeader;

  public MoreSortOptionsDialog()
  {
    InitializeComponent();
  }

  private void LoadMuiStrings()
  {
    _resources = new FarPoint.MultilingualResourcesManager(typeof(MoreSortOptionsDialog));

    cancelButton.Text = ResourceStrings3.GetString("Button.Cancel");
    okButton.Text = ResourceStrings3.GetString("Button.OK");

    autoSortHeader.Text = _resources.GetString("groupAutoSort.Text");
    autoSortCheckBox.Text = _resources.GetString("checkBoxSort.Text");

    sortByHeader.Text = _resources.GetString("groupSortBy.Text");
    grandTotalRadioButton.Text = _resources.GetString("radioGrandTotal.Text");
    valueRadioButton.Text = _resources.GetString("radioValue.Text");

    summaryHeader.Text = _resources.GetString("groupSummary.Text");

    summaryLabel.Text = _resources.GetString("labelSummary.Text");

    // The first-key choices are one resource string split on semicolons, one item per part.
    string[] ListValues = _resources.GetString("coboboxFirstKey.Items").Split(';');
    firstKeyComboBox.DataSource = ListValues;
  }

  // Event Handler
  private void OnFormLoad(object a, EventArgs b)
  {
    LoadMuiStrings();

    autoSortCheckBox.CheckedChanged += new EventHandler(OnAutoSortCheckedChanged);
    valueRadioButton.CheckedChanged += new EventHandler(OnSortByCheckedChanged);
    grandTotalRadioButton.CheckedChanged += new EventHandler(OnSortByCheckedChanged);
  }
  
  /// <summary>
  /// Shared by both radio buttons: the value box is usable only while sorting by values is chosen.
  /// </summary>
  private void OnSortByCheckedChanged(object a, EventArgs b)
  {
    valueTextBox.Enabled = valueRadioButton.Checked;
  }

  /// <summary>
  /// Turning automatic sort on disables the first-key list and both sort-by choices; turning it off
  /// enables them again. The value box is left as it is.
  /// </summary>
  private void OnAutoSortCheckedChanged(object a, EventArgs b)
  {
    bool state = !autoSortCheckBox.Checked;
    firstKeyComboBox.Enabled = state;
    grandTotalRadioButton.Enabled = state;
    valueRadioButton.Enabled = state;
  }
  
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose(disposing);

  }

  /// <summary>
  /// Stacks everything in one 13-row column; the empty row 10 takes the spare height, and the last
  /// row holds OK and Cancel, pushed right by a stretching first column.
  /// </summary>
  private void InitializeComponent()
  {
    this.mainLayoutPanel = new TableLayoutPanel();
    this.buttonLayoutPanel = new TableLayoutPanel();

    this.autoSortHeader = new UnderlinedLabel();
    this.firstKeyHeader = new UnderlinedLabel();
    this.sortByHeader = new UnderlinedLabel();
    this.summaryHeader = new UnderlinedLabel();
    this.bottomHeader = new UnderlinedLabel();

    this.autoSortCheckBox = new System.Windows.Forms.CheckBox();

    this.firstKeyComboBox = new System.Windows.Forms.ComboBox();
    this.valueTextBox = new FarPoint.Win.Spread.ModelessTextBox();
    this.valueRadioButton = new System.Windows.Forms.RadioButton();
    this.grandTotalRadioButton = new System.Windows.Forms.RadioButton();
    this.okButton = new System.Windows.Forms.Button();
    this.cancelButton = new System.Windows.Forms.Button();
    this.summaryLabel = new System.Windows.Forms.Label();

    this.mainLayoutPanel.SuspendLayout();
    this.buttonLayoutPanel.SuspendLayout();
    this.SuspendLayout();

    //
    // autoSortHeader
    //
    autoSortHeader.Width = 200;
    autoSortHeader.Text = "AutoSort";
    autoSortHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
    autoSortHeader.Margin = new Padding(1, 3, 3, 1);

    //
    // firstKeyHeader
    //
    firstKeyHeader.Width = 200;
    firstKeyHeader.Text = "First key sort order";
    firstKeyHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
    firstKeyHeader.Margin = new Padding(1, 3, 3, 1);

    //
    // sortByHeader
    //
    sortByHeader.Width = 200;
    sortByHeader.Text = "Sort By";
    sortByHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
    sortByHeader.Margin = new Padding(1, 3, 3, 1);

    //
    // summaryHeader
    //
    summaryHeader.Width = 200;
    summaryHeader.Text = "Summary";
    summaryHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
    summaryHeader.Margin = new Padding(1, 3, 3, 1);

    //
    // bottomHeader
    //
    bottomHeader.Width = 200;
    bottomHeader.Text = "";
    bottomHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
    bottomHeader.Margin = new Padding(1, 3, 3, 1);

    //
    // chkSort
    //
    this.autoSortCheckBox.AutoSize = true;
    this.autoSortCheckBox.Location = new System.Drawing.Point(18, 23);
    this.autoSortCheckBox.Name = "chkSort";
    this.autoSortCheckBox.Size = new System.Drawing.Size(260, 17);
    this.autoSortCheckBox.TabIndex = 0;
    this.autoSortCheckBox.Text = "Sort automatically every time the report is updated";
    this.autoSortCheckBox.UseVisualStyleBackColor = true;
    this.autoSortCheckBox.Margin = new Padding(12, 0, 3, 3);
    // 
    // cboFistKey
    // 
    this.firstKeyComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.firstKeyComboBox.FormattingEnabled = true;
    this.firstKeyComboBox.Location = new System.Drawing.Point(18, 19);
    this.firstKeyComboBox.Name = "cboFistKey";
    this.firstKeyComboBox.Size = new System.Drawing.Size(309, 21);
    this.firstKeyComboBox.TabIndex = 0;
    this.firstKeyComboBox.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
    //
    // txtValue
    // 
    this.valueTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.valueTextBox.AutoExcludeSheetName = true;
    this.valueTextBox.AutoIncludeEqualSign = false;
    this.valueTextBox.BackColor = System.Drawing.SystemColors.Window;
    this.valueTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.valueTextBox.Location = new System.Drawing.Point(18, 71);
    this.valueTextBox.Name = "txtValue";
    this.valueTextBox.PreferModifyRangeReference = true;
    this.valueTextBox.SeparatorChar = ',';
    this.valueTextBox.Size = new System.Drawing.Size(309, 23);
    this.valueTextBox.TabIndex = 2;
    this.valueTextBox.Margin = new Padding(12, 3, 3, 3);
    // 
    // rdValue
    //
    this.valueRadioButton.AutoSize = true;
    this.valueRadioButton.Location = new System.Drawing.Point(18, 48);
    this.valueRadioButton.Name = "rdValue";
    this.valueRadioButton.Size = new System.Drawing.Size(151, 17);
    this.valueRadioButton.TabIndex = 0;
    this.valueRadioButton.TabStop = true;
    this.valueRadioButton.Text = "Values in selected column:";
    this.valueRadioButton.UseVisualStyleBackColor = true;
    this.valueRadioButton.Margin = new Padding(12, 3, 3, 3);
    // 
    // rdGrandTotal
    //
    this.grandTotalRadioButton.AutoSize = true;
    this.grandTotalRadioButton.Location = new System.Drawing.Point(18, 25);
    this.grandTotalRadioButton.Name = "rdGrandTotal";
    this.grandTotalRadioButton.Size = new System.Drawing.Size(81, 17);
    this.grandTotalRadioButton.TabIndex = 1;
    this.grandTotalRadioButton.TabStop = true;
    this.grandTotalRadioButton.Text = "Grand Total";
    this.grandTotalRadioButton.UseVisualStyleBackColor = true;
    this.grandTotalRadioButton.Margin = new Padding(12, 3, 3, 3);
    //
    // btnOk
    //
    this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.okButton.DialogResult = DialogResult.OK;
    this.okButton.Location = new System.Drawing.Point(157, 297);
    this.okButton.Name = "btnOk";
    this.okButton.Margin = new Padding(3, 3, 3, 3);
    this.okButton.MinimumSize = new System.Drawing.Size(75, 25);
    this.okButton.Size = new System.Drawing.Size(75, 25);
    this.okButton.TabIndex = 3;
    this.okButton.Text = "OK";
    this.okButton.UseVisualStyleBackColor = true;
    // 
    // btnCancel
    //
    this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new System.Drawing.Point(247, 297);
    this.cancelButton.Name = "btnCancel";
    this.cancelButton.Size = new System.Drawing.Size(75, 25);
    this.cancelButton.Margin = new Padding(3, 3, 0, 3);
    this.cancelButton.MinimumSize = new System.Drawing.Size(75, 25);
    this.cancelButton.TabIndex = 4;
    this.cancelButton.Text = "Cancel";
    this.cancelButton.UseVisualStyleBackColor = true;
    // 
    // label1
    //
    this.summaryLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.summaryLabel.Location = new System.Drawing.Point(18, 16);
    this.summaryLabel.Name = "label1";
    this.summaryLabel.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
    this.summaryLabel.Size = new System.Drawing.Size(309, 49);
    this.summaryLabel.TabIndex = 0;
    this.summaryLabel.Text = "Sort Units Sold in descending order";

    // 
    // tableLayoutPanelMain
    // 
    this.mainLayoutPanel.Margin = new System.Windows.Forms.Padding(9);
    this.mainLayoutPanel.AutoSize = true;
    this.mainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    this.mainLayoutPanel.ColumnCount = 1;
    this.mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.mainLayoutPanel.Controls.Add(this.autoSortHeader, 0, 0);
    this.mainLayoutPanel.Controls.Add(this.autoSortCheckBox, 0, 1);
    this.mainLayoutPanel.Controls.Add(this.firstKeyHeader, 0, 2);
    this.mainLayoutPanel.Controls.Add(this.firstKeyComboBox, 0, 3);
    this.mainLayoutPanel.Controls.Add(this.sortByHeader, 0, 4);
    this.mainLayoutPanel.Controls.Add(this.grandTotalRadioButton, 0, 5);
    this.mainLayoutPanel.Controls.Add(this.valueRadioButton, 0, 6);
    this.mainLayoutPanel.Controls.Add(this.valueTextBox, 0, 7);
    this.mainLayoutPanel.Controls.Add(this.summaryHeader, 0, 8);
    this.mainLayoutPanel.Controls.Add(this.summaryLabel, 0, 9);
    this.mainLayoutPanel.Controls.Add(this.bottomHeader, 0, 11);
    this.mainLayoutPanel.Controls.Add(this.buttonLayoutPanel, 0, 12);

    this.mainLayoutPanel.RowCount = 13;
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());
    this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
    this.mainLayoutPanel.RowStyles.Add(new RowStyle());


    // tlpflowbutton 
    this.buttonLayoutPanel.AutoSize = true;
    this.buttonLayoutPanel.Dock = DockStyle.Fill;
    this.buttonLayoutPanel.ColumnCount = 3;
    this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
    this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
    this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
    this.buttonLayoutPanel.Controls.Add(this.okButton, 1, 0);
    this.buttonLayoutPanel.Controls.Add(this.cancelButton, 2, 0);
    this.buttonLayoutPanel.RowCount = 1;
    this.buttonLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

    this.AutoSize = true;
    this.Padding = new Padding(6, 6, 6, 3);
    this.AcceptButton = this.okButton;
    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new System.Drawing.Size(339, 336);
    this.Controls.Add(this.mainLayoutPanel);
    this.Name = "MoreSortOptions";
    this.Text = "MoreSortOptions";
    this.Load += new System.EventHandler(this.OnFormLoad);

    this.mainLayoutPanel.ResumeLayout(false);
    this.buttonLayoutPanel.ResumeLayout(false);
    this.ResumeLayout(false);
  }
} // class
