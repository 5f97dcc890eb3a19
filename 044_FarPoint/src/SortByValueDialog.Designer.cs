using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win;

partial class SortByValueDialog
{
    private System.ComponentModel.IContainer components;

    private TableLayoutPanel _tblMain;
    private TableLayoutPanel _tblButtons;
    private TableLayoutPanel _tblContextItemClicked;
    private TableLayoutPanel _tblSortOptions;
    private UnderlinedLabel _lblLineSortDirection;
    private UnderlinedLabel _lblLineSortOption;
    private RadioButton _rdLeftToRight;
    private RadioButton _rdTopToBottom;
    private RadioButton _rdLargestToSmallest;
    private RadioButton _rdSmallToLargest;
    private Label _lblDescription;
    private UnderlinedLabel _lblSummary;
    private UnderlinedLabel _lblLineEnd;
    private Button _btnCancel;
    private Button _btnOk;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this._tblMain = new TableLayoutPanel();
        this._tblButtons = new TableLayoutPanel();
        this._tblSortOptions = new TableLayoutPanel();
        this._tblContextItemClicked = new TableLayoutPanel();
        this._lblLineSortDirection = new UnderlinedLabel();
        this._lblLineSortOption = new UnderlinedLabel();
        this._rdLeftToRight = new RadioButton();
        this._rdTopToBottom = new RadioButton();
        this._rdLargestToSmallest = new RadioButton();
        this._rdSmallToLargest = new RadioButton();
        this._lblDescription = new Label();
        this._lblLineEnd = new UnderlinedLabel();
        this._lblSummary = new UnderlinedLabel();
        this._btnCancel = new Button();
        this._btnOk = new Button();

        this._tblButtons.SuspendLayout();
        this._tblSortOptions.SuspendLayout();
        this._tblContextItemClicked.SuspendLayout();
        this._tblMain.SuspendLayout();
        this.SuspendLayout();
        this._tblButtons.AutoSize = true;
        this._tblButtons.Dock = DockStyle.Top;
        this._tblButtons.ColumnCount = 3;
        this._tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this._tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        //
        // tblButtons
        //
        this._tblButtons.Controls.Add(this._btnOk, 1, 0);
        this._tblButtons.Controls.Add(this._btnCancel, 2, 0);
        this._tblButtons.Margin = new Padding(0);
        this._tblButtons.Name = "tblButtons";
        this._tblButtons.RowCount = 1;
        this._tblButtons.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this._tblButtons.TabStop = false;
        this._tblMain.SetColumnSpan(this._tblButtons, 2);
        //
        // tblSortOptions
        //
        this._tblSortOptions.Dock = DockStyle.Bottom;
        this._tblSortOptions.AutoSize = true;
        this._tblSortOptions.ColumnCount = 2;
        this._tblSortOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblSortOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblSortOptions.Controls.Add(this._lblLineSortOption, 0, 0);
        this._tblSortOptions.Controls.Add(this._rdSmallToLargest, 0, 1);
        this._tblSortOptions.Controls.Add(this._rdLargestToSmallest, 0, 2);
        this._tblSortOptions.Margin = new Padding(0);
        this._tblSortOptions.Name = "tblSortOptions";
        this._tblSortOptions.RowCount = 3;
        this._tblSortOptions.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this._tblSortOptions.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this._tblSortOptions.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this._tblSortOptions.TabStop = false;
        this._tblSortOptions.SetColumnSpan(this._lblLineSortOption, 2);

        _tblContextItemClicked.Dock = DockStyle.Bottom;
        _tblContextItemClicked.AutoSize = true;
        _tblContextItemClicked.ColumnCount = 1;
        _tblContextItemClicked.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _tblContextItemClicked.Controls.Add(this._lblLineSortDirection, 0, 0);
        _tblContextItemClicked.Controls.Add(this._rdTopToBottom, 0, 1);
        _tblContextItemClicked.Controls.Add(this._rdLeftToRight, 0, 2);
        _tblContextItemClicked.Margin = new Padding(0);
        _tblContextItemClicked.Name = "tblSortOptions";
        _tblContextItemClicked.RowCount = 3;
        _tblContextItemClicked.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        _tblContextItemClicked.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        _tblContextItemClicked.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        _tblContextItemClicked.TabStop = false;
        _tblContextItemClicked.Visible = false;

        //
        // tblMain
        //
        this._tblMain.Dock = DockStyle.Fill;
        this._tblMain.AutoSize = true;
        this._tblMain.ColumnCount = 1;
        this._tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._tblMain.Controls.Add(this._tblSortOptions, 0, 0);
        this._tblMain.Controls.Add(this._lblSummary, 0, 1);
        this._tblMain.Controls.Add(this._lblDescription, 0, 2);
        this._tblMain.Controls.Add(this._lblLineEnd, 0, 3);
        this._tblMain.Controls.Add(this._tblButtons, 0, 4);
        this._tblMain.Margin = new Padding(6);
        this._tblMain.Name = "tblMain";
        this._tblMain.RowCount = 5;
        this._tblMain.RowStyles.Add(new RowStyle());
        this._tblMain.RowStyles.Add(new RowStyle());
        this._tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this._tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this._tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this._tblMain.TabIndex = 0;
        this._tblMain.TabStop = false;

        // 
        // lblLineSortDirection
        // 
        this._lblLineSortDirection.Dock = System.Windows.Forms.DockStyle.Top;
        this._lblLineSortDirection.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        this._lblLineSortDirection.Name = "lblLineSortDirection";
        this._lblLineSortDirection.TabIndex = 1;
        // 
        // lblLineSortOption
        // 
        this._lblLineSortOption.Dock = System.Windows.Forms.DockStyle.Top;
        this._lblLineSortOption.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        this._lblLineSortOption.Name = "lblLineSortOption";
        this._lblLineSortOption.TabIndex = 0;
        // 
        // rdLeftToRight
        // 
        this._rdLeftToRight.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this._rdLeftToRight.AutoSize = true;
        this._rdLeftToRight.Location = new System.Drawing.Point(4, 26);
        this._rdLeftToRight.Name = "rdLeftToRight";
        this._rdLeftToRight.Size = new System.Drawing.Size(83, 17);
        this._rdLeftToRight.TabIndex = 3;
        this._rdLeftToRight.TabStop = true;
        this._rdLeftToRight.Text = "Left to Right";
        this._rdLeftToRight.UseVisualStyleBackColor = true;
        // 
        // rdTopToBottom
        // 
        this._rdTopToBottom.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this._rdTopToBottom.AutoSize = true;
        this._rdTopToBottom.Location = new System.Drawing.Point(4, 3);
        this._rdTopToBottom.Name = "rdTopToBottom";
        this._rdTopToBottom.Size = new System.Drawing.Size(92, 17);
        this._rdTopToBottom.TabIndex = 2;
        this._rdTopToBottom.TabStop = true;
        this._rdTopToBottom.Text = "Top to Bottom";
        this._rdTopToBottom.UseVisualStyleBackColor = true;
        // 
        // rdLargestToSmallest
        // 
        this._rdLargestToSmallest.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this._rdLargestToSmallest.AutoSize = true;
        this._rdLargestToSmallest.Name = "rdLargestToSmallest";
        this._rdLargestToSmallest.TabIndex = 1;
        this._rdLargestToSmallest.TabStop = true;
        this._rdLargestToSmallest.Text = "Largest to Smaollest";
        this._rdLargestToSmallest.UseVisualStyleBackColor = true;
        // 
        // rdSmallToLargest
        // 
        this._rdSmallToLargest.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this._rdSmallToLargest.AutoSize = true;
        this._rdSmallToLargest.Name = "rdSmallToLargest";
        this._rdSmallToLargest.TabIndex = 0;
        this._rdSmallToLargest.TabStop = true;
        this._rdSmallToLargest.Text = "Smallest to Largest";
        this._rdSmallToLargest.UseVisualStyleBackColor = true;
        // 
        // lblDesciption
        // 
        this._lblDescription.Dock = DockStyle.Fill;
        this._lblDescription.Margin = new Padding(9, 0, 0, 0);
        this._lblDescription.Name = "lblDesciption";
        this._lblDescription.TabIndex = 6;
        this._lblDescription.MinimumSize = new Size(282, 63);
        this._lblDescription.Text = "Sort values by sum of cost after discount in ascending order using values in this row:";
        this._tblMain.SetColumnSpan(this._lblDescription, 2);
        // 
        // LineEnd
        // 
        this._lblLineEnd.Dock = System.Windows.Forms.DockStyle.Top;
        this._lblLineEnd.Margin = new Padding(0);
        this._lblLineEnd.Size = new System.Drawing.Size(150, 13);
        this._lblLineEnd.Name = "lblLineEnd";
        this._lblLineEnd.TabIndex = 7;
        this._lblLineEnd.Text = " ";
        this._tblMain.SetColumnSpan(this._lblLineEnd, 2);
        // 
        // lblSummary
        // 
        this._lblSummary.Dock = System.Windows.Forms.DockStyle.Top;
        this._lblSummary.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
        this._lblSummary.Name = "lblSummary";
        this._lblSummary.TabIndex = 5;
        this._lblSummary.Text = "Summary";
        this._tblMain.SetColumnSpan(this._lblSummary, 2);
        // 
        // btnCancel
        // 
        this._btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        this._btnCancel.Name = "btnCancel";
        this._btnCancel.Size = new System.Drawing.Size(80, 25);
        this._btnCancel.TabIndex = 8;
        this._btnCancel.Text = "Cancel";
        this._btnCancel.UseVisualStyleBackColor = true;
        // 
        // btnOk
        // 
        this._btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this._btnOk.Margin = new System.Windows.Forms.Padding(3, 3, 9, 3);
        this._btnOk.Name = "btnOk";
        this._btnOk.Size = new System.Drawing.Size(80, 25);
        this._btnOk.TabIndex = 7;
        this._btnOk.Text = "OK";
        this._btnOk.UseVisualStyleBackColor = true;
        this._btnOk.Click += new System.EventHandler(this.HandleOkClick);
        this.AcceptButton = this._btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this._btnCancel;
        this.Size = new Size(331, 242);
        this.Padding = new Padding(6);
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        // 
        // PivotTableSortByValue
        // 
        this.Controls.Add(this._tblMain);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PivotTableSortByValue";
        this.Text = "PivotTableSortByValue";
        this.Load += new System.EventHandler(this.PivotTableSortByValue_Load);
        this._tblButtons.ResumeLayout(false);
        this._tblSortOptions.ResumeLayout(false);
        this._tblContextItemClicked.ResumeLayout(false);
        this._tblMain.ResumeLayout(false);
        this.ResumeLayout(false);
    }

}
