/*
 * Modeless sort-options form with an auto-sort check box, a first-key order list, a choice between
 * sorting by grand total or by a column's values, and a summary label. On Load it localizes the
 * captions, fills the first-key list from one resource string, and only then attaches the handlers
 * that enable and disable controls. OK and Cancel close the form through their dialog results.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using FarPoint.Win.Spread;

internal class MoreOptionsForm : FarPoint.Win.Spread.ModelessFormBase
{
    private FarPoint.MultilingualResourcesManager resources;
     
    // Required designer variable.
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.CheckBox chkSort;
    private System.Windows.Forms.ComboBox cboFirstKey;
    private System.Windows.Forms.RadioButton rdValue;
    private System.Windows.Forms.RadioButton rdGrandTotal;
    private System.Windows.Forms.Label lblSummary;
  
    /// <summary>
    /// Range-reference text box for the selected-column value; it is enabled only while rdValue is
    /// checked.
    /// </summary>
    private FarPoint.Win.Spread.ModelessTextBox txtValue;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    private System.Windows.Forms.TableLayoutPanel tblButtons;
    private UnderlinedLabel groupAutoSort;
    private UnderlinedLabel groupFirstKey;
    private UnderlinedLabel groupSortBy;
    private UnderlinedLabel groupSummary;
    private UnderlinedLabel groupBottom;

    public MoreOptionsForm()
    {
        //Windows Fomrs Designer supports
        InitializeComponent();
    }

    private  void LocalizeText()
    {
        this.resources = new FarPoint.MultilingualResourcesManager(typeof(MoreOptionsForm));
        this.btnCancel.Text = ResourceStrings3.GetString("Button.Cancel");
        btnOk.Text = ResourceStrings3.GetString("Button.OK");
        groupAutoSort.Text = resources.GetString("groupAutoSort.Text");
        chkSort.Text = resources.GetString("checkBoxSort.Text");
        groupSortBy.Text = resources.GetString("groupSortBy.Text");
        rdGrandTotal.Text = resources.GetString("radioGrandTotal.Text");
        rdValue.Text = resources.GetString("radioValue.Text");
        groupSummary.Text = resources.GetString("groupSummary.Text");
        lblSummary.Text = resources.GetString("labelSummary.Text");
        // The resource holds all first-key choices in one string split on ';', so "A;B" yields two
        // items.
        string[] firstSortKey = (resources.GetString("coboboxFirstKey.Items")).Split(new char[]{';'});           
        cboFirstKey.DataSource = firstSortKey;
    }
	
	private void OnLoadForm(Object sender,System.EventArgs e)
	{
        // Captions are loaded on Load rather than in the constructor, replacing the designer's
        // default texts before the form is shown.
        LocalizeText();
        chkSort.CheckedChanged += new System.EventHandler(this.OnAutoSortChanged);
		rdValue.CheckedChanged += new System.EventHandler(this.OnSortByChanged);
		rdGrandTotal.CheckedChanged += new System.EventHandler(this.OnSortByChanged);
	}

	private void OnSortByChanged(Object sender,System.EventArgs e)
	{
		txtValue.Enabled = rdValue.Checked;
	}

	private void OnAutoSortChanged(Object sender,System.EventArgs e)
	{
		// Checking auto-sort disables the first-key list and both sort-by radio buttons; clearing
		// it enables them again.
		bool big = !chkSort.Checked;
        cboFirstKey.Enabled = big;
        rdGrandTotal.Enabled = big;
        rdValue.Enabled = big;
	}

	
	protected override void Dispose( bool disposing )
	{
		if( disposing ){
			if(components != null){
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

    /// <summary>
    ///Required method for Designer support - do not modify the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
        this.groupAutoSort = new UnderlinedLabel();
        this.groupFirstKey = new UnderlinedLabel();
        this.groupSortBy = new UnderlinedLabel();
        this.groupSummary = new UnderlinedLabel();
        this.groupBottom = new UnderlinedLabel();
        this.chkSort = new System.Windows.Forms.CheckBox();
        this.cboFirstKey = new System.Windows.Forms.ComboBox();
        this.txtValue = new FarPoint.Win.Spread.ModelessTextBox();
        this.rdValue = new System.Windows.Forms.RadioButton();
        this.rdGrandTotal = new System.Windows.Forms.RadioButton();
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.lblSummary = new System.Windows.Forms.Label();
        tblMain.SuspendLayout();
        tblButtons.SuspendLayout();
        SuspendLayout();
        // 
        // groupAutoSort
        // 
        groupAutoSort.Width = 200;
        groupAutoSort.Text = "AutoSort";
        groupAutoSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        groupAutoSort.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);
        // 
        // groupFirstKey
        // 
        groupFirstKey.Width = 200;
        groupFirstKey.Text = "First key sort order";
        groupFirstKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        groupFirstKey.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);
        // 
        // groupSortBy
        // 
        groupSortBy.Width = 200;
        groupSortBy.Text = "Sort By";
        groupSortBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        groupSortBy.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);
        // 
        // groupSummary
        // 
        groupSummary.Width = 200;
        groupSummary.Text = "Summary";
        groupSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        groupSummary.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);
        // 
        // groupBottom
        // 
        groupBottom.Width = 200;
        groupBottom.Text = "";
        groupBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        groupBottom.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);
        // 
        // checkBoxSort
        // 
        chkSort.AutoSize = true;
        chkSort.Location = new System.Drawing.Point(18, 23);
        chkSort.Name = "chkSort";
        chkSort.Size = new System.Drawing.Size(260, 17);
        chkSort.TabIndex = 0;
        chkSort.Text = "Sort automatically every time the report is updated";
        chkSort.UseVisualStyleBackColor = true;
        chkSort.Margin = new System.Windows.Forms.Padding(12, 0, 3, 3);
        // 
        // coboboxFirstKey
        // 
        cboFirstKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        cboFirstKey.FormattingEnabled = true;
        cboFirstKey.Location = new System.Drawing.Point(18, 19);
        cboFirstKey.Name = "cboFistKey";
        cboFirstKey.Size = new System.Drawing.Size(309, 21);
        cboFirstKey.TabIndex = 0;
        cboFirstKey.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        // 
        // txtValue
        // 
        txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        txtValue.AutoExcludeSheetName = true;
        txtValue.AutoIncludeEqualSign = false;
        txtValue.BackColor = System.Drawing.SystemColors.Window;
        txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        txtValue.Location = new System.Drawing.Point(18, 71);
        txtValue.Name = "txtValue";
        txtValue.PreferModifyRangeReference = true;
        txtValue.SeparatorChar = ',';
        txtValue.Size = new System.Drawing.Size(309, 23);
        txtValue.TabIndex = 2;
        txtValue.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        // 
        // radioValue
        // 
        rdValue.AutoSize = true;
        rdValue.Location = new System.Drawing.Point(18, 48);
        rdValue.Name = "rdValue";
        rdValue.Size = new System.Drawing.Size(151, 17);
        rdValue.TabIndex = 0;
        rdValue.TabStop = true;
        rdValue.Text = "Values in selected column:";
        rdValue.UseVisualStyleBackColor = true;
        rdValue.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        // 
        // radioGrandTotal
        // 
        rdGrandTotal.AutoSize = true;
        rdGrandTotal.Location = new System.Drawing.Point(18, 25);
        rdGrandTotal.Name = "rdGrandTotal";
        rdGrandTotal.Size = new System.Drawing.Size(81, 17);
        rdGrandTotal.TabIndex = 1;
        rdGrandTotal.TabStop = true;
        rdGrandTotal.Text = "Grand Total";
        rdGrandTotal.UseVisualStyleBackColor = true;
        rdGrandTotal.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        // 
        // btnOk
        // 
        btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        btnOk.Location = new System.Drawing.Point(157, 297);
        btnOk.Name = "btnOk";
        btnOk.Margin = new System.Windows.Forms.Padding(3, 3, 3, 3);
        btnOk.MinimumSize = new System.Drawing.Size(75, 25);
        btnOk.Size = new System.Drawing.Size(75, 25);
        btnOk.TabIndex = 3;
        btnOk.Text = "OK";
        btnOk.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Location = new System.Drawing.Point(247, 297);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new System.Drawing.Size(75, 25);
        btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        btnCancel.MinimumSize = new System.Drawing.Size(75, 25);
        btnCancel.TabIndex = 4;
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = true;
        // 
        // label1
        // 
        lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        lblSummary.Location = new System.Drawing.Point(18, 16);
        lblSummary.Name = "label1";
        lblSummary.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        lblSummary.Size = new System.Drawing.Size(309, 49);
        lblSummary.TabIndex = 0;
        lblSummary.Text = "Sort Units Sold in descending order";
        // 
        // tblMain
        // 
        tblMain.Margin = new System.Windows.Forms.Padding(9);
        tblMain.AutoSize = true;
        tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        tblMain.ColumnCount = 1;
        tblMain.ColumnStyles.Add(new ColumnStyle());
        tblMain.Controls.Add(this.groupAutoSort, 0, 0);
        tblMain.Controls.Add(this.chkSort, 0, 1);
        tblMain.Controls.Add(this.groupFirstKey, 0, 2);
        tblMain.Controls.Add(this.cboFirstKey, 0, 3);
        tblMain.Controls.Add(this.groupSortBy, 0, 4);
        tblMain.Controls.Add(this.rdGrandTotal, 0, 5);
        tblMain.Controls.Add(this.rdValue, 0, 6);
        tblMain.Controls.Add(this.txtValue, 0, 7);
        tblMain.Controls.Add(this.groupSummary, 0, 8);
        tblMain.Controls.Add(this.lblSummary, 0, 9);
        tblMain.Controls.Add(this.groupBottom, 0, 11);
        tblMain.Controls.Add(this.tblButtons, 0, 12);
        tblMain.RowCount = 13;
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
        tblMain.RowStyles.Add(new RowStyle());
        // 
        // tblButtons
        // 
        tblButtons.AutoSize = true;
        tblButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        tblButtons.ColumnCount = 3;
        tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tblButtons.ColumnStyles.Add(new ColumnStyle());
        tblButtons.ColumnStyles.Add(new ColumnStyle());
        tblButtons.Controls.Add(this.btnOk, 1, 0);
        tblButtons.Controls.Add(this.btnCancel, 2, 0);
        tblButtons.RowCount = 1;
        tblButtons.RowStyles.Add(new RowStyle());
        // 
        // MoreSortOptions
        // 
        AutoSize = true;
        Padding = new System.Windows.Forms.Padding(6, 6, 6, 3);
		AcceptButton = this.btnOk;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		CancelButton = this.btnCancel;
        ClientSize = new System.Drawing.Size(339, 336);
        Controls.Add(this.tblMain);
		Name = "MoreSortOptions";
        Text = "MoreSortOptions";
		Load += new System.EventHandler(this.OnLoadForm);
        tblMain.ResumeLayout(false);
        tblButtons.ResumeLayout(false);
        ResumeLayout(false);
    }
}
