/*
 * A modal dialog for the decimal separator, the thousands separator and the trailing-minus flag.
 * Its three public properties read and write the two editable combo boxes and the checkbox
 * directly, so the caller sets them before showing the dialog and reads them after it closes. The
 * constructor builds the controls, loads localized texts, applies defaults and then lines up the
 * combo boxes. OK adds any typed separator to its list and closes with OK; Cancel closes with
 * Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class NumericSettingsForm : Form
{
  private IContainer components;
  private Label settingsLabel;
  private Label decimalSeparatorLabel;
  private Label thousandsSeparatorLabel;
  private ComboBox decimalSeparatorComboBox;
  private ComboBox thousandsSeparatorComboBox;
  private Label noteLabel;
  private Button resetButton;
  private CheckBox trailingMinusCheckBox;
  private Button okButton;
  private Button cancelButton;

  public string DecimalSeparator
  {
    get
    {
      return this.decimalSeparatorComboBox.Text;
    }
    set
    {
      this.decimalSeparatorComboBox.Text = value;
    }
  }

  public string ThousandsSeparator
  {
    get
    {
      return this.thousandsSeparatorComboBox.Text;
    }
    set
    {
      this.thousandsSeparatorComboBox.Text = value;
    }
  }

  public bool TrailingMinus
  {
    get
    {
      return this.trailingMinusCheckBox.Checked;
    }
    set
    {
      this.trailingMinusCheckBox.Checked = value;
    }
  }

  public NumericSettingsForm()
  {
    this.InitializeComponent();
    this.ApplyResources();
    // Defaults are decimal "." (item 1) and thousands "," (item 0), with trailing minus on; this
    // must run after InitializeComponent has filled the item lists.
    this.OnResetClick(null, EventArgs.Empty);
    int x = this.decimalSeparatorLabel.Right + 10;
    // Both combo boxes share one column 10 px past whichever localized label ends further right;
    // labels ending at 108 and 120 give x = 130.
    int num = System.Math.Max(x, this.thousandsSeparatorLabel.Right + 10);
    this.decimalSeparatorComboBox.Location = new Point(num, this.decimalSeparatorComboBox.Location.Y);
    this.thousandsSeparatorComboBox.Location = new Point(num, this.thousandsSeparatorComboBox.Location.Y);
  }

  protected override void OnShown(EventArgs e)
  {
    base.OnShown(e);
    // Puts the caret in the first field once the dialog is visible.
    this.decimalSeparatorComboBox.Focus();
  }

  private void ApplyResources()
  {
    System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof (NumericSettingsForm));
    this.Text = resourceManager.GetString("Title");
    this.settingsLabel.Text = resourceManager.GetString("Settings");
    this.decimalSeparatorLabel.Text = resourceManager.GetString("DecimalSeparator");
    this.thousandsSeparatorLabel.Text = resourceManager.GetString("ThousandsSeparator");
    this.noteLabel.Text = resourceManager.GetString("Note");
    this.resetButton.Text = resourceManager.GetString("Reset");
    this.trailingMinusCheckBox.Text = resourceManager.GetString("Trailing");
    this.okButton.Text = resourceManager.GetString("Ok");
    this.cancelButton.Text = resourceManager.GetString("Cancel");
    using (Graphics graphics = this.resetButton.CreateGraphics())
    {
      // The button is widened to its measured localized text plus the margin's top and bottom sum,
      // and the checkbox moves to follow it so the two cannot overlap.
      this.resetButton.Width = (int) graphics.MeasureString(this.resetButton.Text, this.resetButton.Font).Width + this.resetButton.Margin.Vertical;
      this.trailingMinusCheckBox.Left = this.resetButton.Right + this.resetButton.Margin.Vertical;
    }
  }

  private void AddDecimalSeparatorItem()
  {
    string text = this.decimalSeparatorComboBox.Text;
    // Text already in the list changes nothing.
    if (this.decimalSeparatorComboBox.Items.Contains(text))
      return;
    // The designer adds two items, so a typed value goes into slot 2, and a later one overwrites
    // that slot; the list never grows past three.
    if (this.decimalSeparatorComboBox.Items.Count > 2)
      this.decimalSeparatorComboBox.Items[2] = text;
    else
      this.decimalSeparatorComboBox.Items.Add(text);
  }

  private void AddThousandsSeparatorItem()
  {
    string text = this.thousandsSeparatorComboBox.Text;
    if (this.thousandsSeparatorComboBox.Items.Contains(text))
      return;
    // Same scheme with four designer items: typed values share slot 4.
    if (this.thousandsSeparatorComboBox.Items.Count > 4)
      this.thousandsSeparatorComboBox.Items[4] = text;
    else
      this.thousandsSeparatorComboBox.Items.Add(text);
  }

  private void OnResetClick(object sender, EventArgs e)
  {
    this.decimalSeparatorComboBox.SelectedIndex = 1;
    this.thousandsSeparatorComboBox.SelectedIndex = 0;
    this.trailingMinusCheckBox.Checked = true;
  }

  private void OnOkClick(object sender, EventArgs e)
  {
    this.AddDecimalSeparatorItem();
    this.AddThousandsSeparatorItem();
    // Typed values are added to the lists before the dialog closes.
    this.DialogResult = DialogResult.OK;
    this.Close();
  }

  private void OnCancelClick(object sender, EventArgs e)
  {
    // The cancel button is also the form's CancelButton, so Esc comes here too.
    this.DialogResult = DialogResult.Cancel;
    this.Close();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    this.settingsLabel = new Label();
    this.decimalSeparatorLabel = new Label();
    this.thousandsSeparatorLabel = new Label();
    this.decimalSeparatorComboBox = new ComboBox();
    this.thousandsSeparatorComboBox = new ComboBox();
    this.noteLabel = new Label();
    this.resetButton = new Button();
    this.trailingMinusCheckBox = new CheckBox();
    this.okButton = new Button();
    this.cancelButton = new Button();
    this.SuspendLayout();
    this.settingsLabel.AutoSize = true;
    this.settingsLabel.Location = new Point(6, 7);
    this.settingsLabel.Name = "label1";
    this.settingsLabel.Size = new Size(196, 13);
    this.settingsLabel.TabIndex = 0;
    this.settingsLabel.Text = "Settings used to recognize numeric data";
    this.decimalSeparatorLabel.AutoSize = true;
    this.decimalSeparatorLabel.Location = new Point(13, 28);
    this.decimalSeparatorLabel.Name = "label2";
    this.decimalSeparatorLabel.Size = new Size(95, 13);
    this.decimalSeparatorLabel.TabIndex = 1;
    this.decimalSeparatorLabel.Text = "&Decimal separator:";
    this.thousandsSeparatorLabel.AutoSize = true;
    this.thousandsSeparatorLabel.Location = new Point(13, 52);
    this.thousandsSeparatorLabel.Name = "label3";
    this.thousandsSeparatorLabel.Size = new Size(107, 13);
    this.thousandsSeparatorLabel.TabIndex = 3;
    this.thousandsSeparatorLabel.Text = "&Thousands separator";
    this.decimalSeparatorComboBox.FormattingEnabled = true;
    this.decimalSeparatorComboBox.Items.AddRange(new object[2]{ ",", "." });
    this.decimalSeparatorComboBox.Location = new Point(129, 24);
    this.decimalSeparatorComboBox.Name = "cmbDecimalSeparator";
    this.decimalSeparatorComboBox.Size = new Size(93, 21);
    this.decimalSeparatorComboBox.TabIndex = 2;
    this.thousandsSeparatorComboBox.FormattingEnabled = true;
    this.thousandsSeparatorComboBox.Items.AddRange(new object[4]{ ",", ".", " ", "'" });
    this.thousandsSeparatorComboBox.Location = new Point(129, 48);
    this.thousandsSeparatorComboBox.Name = "cmbThousansSeparator";
    this.thousandsSeparatorComboBox.Size = new Size(93, 21);
    this.thousandsSeparatorComboBox.TabIndex = 4;
    this.noteLabel.Location = new Point(13, 81);
    this.noteLabel.Name = "label4";
    this.noteLabel.Size = new Size(302, 32);
    this.noteLabel.TabIndex = 0;
    this.noteLabel.Text = "Note: Number will be displayed using the numeric setting specified in the Regional Settings control panel";
    this.resetButton.Location = new Point(16, 117);
    this.resetButton.Name = "btReset";
    this.resetButton.Size = new Size(75, 25);
    this.resetButton.TabIndex = 5;
    this.resetButton.Text = "&Reset";
    this.resetButton.UseVisualStyleBackColor = true;
    this.resetButton.Click += new EventHandler(this.OnResetClick);
    this.trailingMinusCheckBox.AutoSize = true;
    this.trailingMinusCheckBox.Location = new Point(98, 121);
    this.trailingMinusCheckBox.Name = "checkBox1";
    this.trailingMinusCheckBox.Size = new Size(192, 17);
    this.trailingMinusCheckBox.TabIndex = 6;
    this.trailingMinusCheckBox.Text = "Trailing &minus for negative numbers";
    this.trailingMinusCheckBox.UseVisualStyleBackColor = true;
    this.okButton.Location = new Point(160, 145);
    this.okButton.Name = "btOk";
    this.okButton.Size = new Size(80, 25);
    this.okButton.TabIndex = 7;
    this.okButton.Text = "OK";
    this.okButton.UseVisualStyleBackColor = true;
    this.okButton.Click += new EventHandler(this.OnOkClick);
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new Point(248, 145);
    this.cancelButton.Name = "btCancel";
    this.cancelButton.Size = new Size(80, 25);
    this.cancelButton.TabIndex = 8;
    this.cancelButton.Text = "Cancel";
    this.cancelButton.UseVisualStyleBackColor = true;
    this.cancelButton.Click += new EventHandler(this.OnCancelClick);
    this.AcceptButton = this.okButton;
    this.AutoScaleDimensions = new SizeF(96f, 96f);
    this.AutoScaleMode = AutoScaleMode.Dpi;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new Size(334, 175);
    this.Controls.Add(this.cancelButton);
    this.Controls.Add(this.okButton);
    this.Controls.Add(this.trailingMinusCheckBox);
    this.Controls.Add(this.resetButton);
    this.Controls.Add(this.thousandsSeparatorComboBox);
    this.Controls.Add(this.decimalSeparatorComboBox);
    this.Controls.Add(this.thousandsSeparatorLabel);
    this.Controls.Add(this.decimalSeparatorLabel);
    this.Controls.Add(this.noteLabel);
    this.Controls.Add(this.settingsLabel);
    this.FormBorderStyle = FormBorderStyle.FixedSingle;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "AdvancedTextImportSettings";
    this.ShowIcon = false;
    this.StartPosition = FormStartPosition.CenterParent;
    this.Text = "AdvancedTextImportSettings";
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
