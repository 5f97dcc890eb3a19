/*
 * Small dialog for typing a custom minimum or maximum for the active sheet's sparkline vertical
 * axis. The constructor shows the given value with one decimal and applies localized resources,
 * then picks the caption from isMaximum. OK parses the text and runs the matching
 * ChangeMaxValueOption or ChangeMinValueOption command, with the CustomValue scale, through the
 * spread's UndoManager.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class SparklineAxisValueDialog : Form
{
    private RalraNo spread;
    private bool isMaximum;
    private FarPoint.MultilingualResourcesManager resources;
    private System.ComponentModel.IContainer components;
    internal Label captionLabel;
    internal TextBox valueTextBox;
    protected Button okButton;
    protected Button cancelButton;

    /// <summary>
    /// A null value is shown as 0.0, and the format rounds to one decimal, so 12.34 shows as
    /// "12.3".
    /// </summary>
    internal SparklineAxisValueDialog(RalraNo spread, bool isMaximum = false, double? value = 0.0d)
    {
        this.spread = spread;
        this.isMaximum = isMaximum;

        InitializeComponent();

        if (!value.HasValue)
        {
            value = 0.0d;
        }
        valueTextBox.Text = string.Format("{0:0.0}", value);

        resources = new FarPoint.MultilingualResourcesManager(typeof(SparklineAxisValueDialog));
        // ApplyResources runs after InitializeComponent so its values replace the designer text;
        // setAxisText then sets the caption last.
        resources.ApplyResources(this, null);

        setAxisText();
    }

    private void setAxisText()
    {
        if (isMaximum)
        {
            captionLabel.Text = resources.GetString("Text_Maximum");
        }
        else
        {
            captionLabel.Text = resources.GetString("Text_Minimum");
        }
    }

    /// <summary>
    /// Text that TryParse rejects under the current culture becomes 0.0. The dialog closes through
    /// okButton's DialogResult.
    /// </summary>
    private void btnOk_Click(object sender, System.EventArgs e)
    {
        double value;
        if (!double.TryParse(valueTextBox.Text, out value))
        {
            value = 0.0;
        }
        GrapeCity.Spreadsheet.Commands.SparklineCommand command;
        if (isMaximum)
        {
            command = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeMaxValueOption(spread.AsWorkbook().ActiveSheet, GrapeCity.Spreadsheet.SparkScale.CustomValue, value);
        }
        else
        {
            command = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeMinValueOption(spread.AsWorkbook().ActiveSheet, GrapeCity.Spreadsheet.SparkScale.CustomValue, value);
        }
        spread.UndoManager.Execute(command);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        okButton = new Button();
        cancelButton = new Button();
        captionLabel = new Label();
        valueTextBox = new TextBox();
        SuspendLayout();
        // 
        // btnOk
        // 
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new System.Drawing.Point(164, 47);
        okButton.Name = "btnOk";
        okButton.Size = new System.Drawing.Size(80, 24);
        okButton.TabIndex = 0;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += btnOk_Click;
        // 
        // btnCancel
        // 
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(250, 47);
        cancelButton.Name = "btnCancel";
        cancelButton.Size = new System.Drawing.Size(80, 24);
        cancelButton.TabIndex = 1;
        cancelButton.Text = "Cancel";
        cancelButton.UseVisualStyleBackColor = true;
        // 
        // Label1
        // 
        captionLabel.AutoSize = true;
        captionLabel.Location = new System.Drawing.Point(12, 15);
        captionLabel.Name = "Label1";
        captionLabel.Size = new System.Drawing.Size(213, 13);
        captionLabel.TabIndex = 2;
        captionLabel.Text = "Enter the minimum value for the vertical axis";
        // 
        // TextBox1
        // 
        valueTextBox.Location = new System.Drawing.Point(250, 12);
        valueTextBox.Name = "TextBox1";
        valueTextBox.Size = new System.Drawing.Size(80, 20);
        valueTextBox.TabIndex = 3;
        valueTextBox.Text = "0.0";
        // 
        // SparklineAxisValueOption
        // 
        AcceptButton = okButton;
        CancelButton = cancelButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(342, 83);
        Controls.Add(valueTextBox);
        Controls.Add(captionLabel);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        KeyPreview = true;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "SparklineAxisValueOption";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Sparkline Vertical Axis Setting";
        ResumeLayout(false);
        PerformLayout();
    }
}
