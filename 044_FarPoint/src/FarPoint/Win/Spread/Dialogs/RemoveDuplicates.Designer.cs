using System.ComponentModel;
using System.Windows.Forms;
namespace FarPoint.Win.Spread.Dialogs
{
    partial class RemoveDuplicates
    {
        private IContainer components;
        private Label _lbldescription;
        private TableLayoutPanel _tableLayoutPanel1;
        private CheckBox _chkMydata;
        private Button _btnselectAll;
        private Button _btnunselectAll;
        private Button _btnOkay;
        private Button _btnCancel;
        private TableLayoutPanel _tableLayoutPanel2;
        private CheckedColumnList _chkColumns;
        private Label _lblcolumn;
        private TableLayoutPanel _tableLayoutPanel4;
        private TableLayoutPanel _tableLayoutPanel3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._tableLayoutPanel3 = new TableLayoutPanel();
            this._tableLayoutPanel1 = new TableLayoutPanel();
            this._chkMydata = new CheckBox();
            this._btnunselectAll = new Button();
            this._btnselectAll = new Button();
            _btnOkay = new Button();
            _btnCancel = new Button();
            _tableLayoutPanel2 = new TableLayoutPanel();
            this._chkColumns = new CheckedColumnList();
            this._lblcolumn = new Label();
            _lbldescription = new Label();
            this._tableLayoutPanel4 = new TableLayoutPanel();
            this._tableLayoutPanel1.SuspendLayout();
            _tableLayoutPanel2.SuspendLayout();
            this._tableLayoutPanel4.SuspendLayout();
            this._tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.AutoSize = true;
            this._tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel1.Dock = DockStyle.Top;
            this._tableLayoutPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tableLayoutPanel1.ColumnCount = 3;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Controls.Add(this._btnselectAll, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this._btnunselectAll, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this._chkMydata, 2, 0);
            this._tableLayoutPanel1.RowCount = 1;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel1.Name = "tblButtons";
            this._tableLayoutPanel1.TabIndex = 1;
            // 
            // _chkMydata
            // 
            this._chkMydata.Dock = DockStyle.Right;
            this._chkMydata.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._chkMydata.AutoSize = true;
            this._chkMydata.Name = "chkMyDataHeader";
            this._chkMydata.TabIndex = 3;
            this._chkMydata.Text = "My data has headers";
            this._chkMydata.UseVisualStyleBackColor = true;
            // 
            // _btnunselectAll
            // 
            this._btnunselectAll.AutoSize = true;
            this._btnunselectAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnunselectAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnunselectAll.Name = "btUnSelectAll";
            this._btnunselectAll.Size = new System.Drawing.Size(130, 26);
            this._btnunselectAll.TabIndex = 2;
            this._btnunselectAll.Text = "&Unselect All";
            this._btnunselectAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btnunselectAll.UseVisualStyleBackColor = true;
            // 
            // _btnselectAll
            // 
            this._btnselectAll.AutoSize = true;
            this._btnselectAll.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnselectAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnselectAll.Name = "btSelecAll";
            this._btnselectAll.Size = new System.Drawing.Size(100, 26);
            this._btnselectAll.TabIndex = 1;
            this._btnselectAll.Text = "Sekect &All";
            this._btnselectAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._btnselectAll.UseVisualStyleBackColor = true;
            // 
            // _btnOkay
            // 
            _btnOkay.Name = "btOk";
            _btnOkay.Size = new System.Drawing.Size(85, 24);
            _btnOkay.TabIndex = 1;
            _btnOkay.Text = "OK";
            _btnOkay.UseVisualStyleBackColor = true;
            _btnOkay.Click += F_BTCANCEL_Click;
            // 
            // _btnCancel
            // 
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Name = "btCancel";
            _btnCancel.Size = new System.Drawing.Size(85, 24);
            _btnCancel.TabIndex = 2;
            _btnCancel.Text = "Cancel";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanel2
            // 
            _tableLayoutPanel2.AutoSize = true;
            _tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _tableLayoutPanel2.BackColor = System.Drawing.Color.White;
            _tableLayoutPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _tableLayoutPanel2.Name = "tblListItems";
            _tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanel2.ColumnCount = 1;
            _tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanel2.RowCount = 2;
            _tableLayoutPanel2.Controls.Add(this._lblcolumn, 0, 0);
            _tableLayoutPanel2.Controls.Add(this._chkColumns, 0, 1);
            _tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _tableLayoutPanel2.TabIndex = 2;
            // 
            // _chkColumns
            // 
            this._chkColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this._chkColumns.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._chkColumns.CheckOnClick = true;
            this._chkColumns.FormattingEnabled = true;
            this._chkColumns.Name = "chkColumns";
            this._chkColumns.Size = new System.Drawing.Size(200, 102);
            this._chkColumns.HorizontalScrollbar = true;
            this._chkColumns.IntegralHeight = false;
            this._chkColumns.TabIndex = 2;
            // 
            // _lblcolumn
            // 
            this._lblcolumn.AutoSize = true;
            this._lblcolumn.MinimumSize = new System.Drawing.Size(0, 21);
            this._lblcolumn.BackColor = System.Drawing.SystemColors.Window;
            this._lblcolumn.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lblcolumn.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this._lblcolumn.Name = "lblColumn";
            this._lblcolumn.TabIndex = 1;
            this._lblcolumn.Text = "Columns";
            this._lblcolumn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lbldescription
            // 
            _lbldescription.AutoSize = true;
            _lbldescription.Name = "lblDescription";
            _lbldescription.Text = "To delete duplicate values, select one or more columns that contain duplicates.";
            this._tableLayoutPanel4.AutoSize = true;
            this._tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._tableLayoutPanel4.ColumnCount = 3;
            this._tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel4.RowCount = 1;
            this._tableLayoutPanel4.Controls.Add(this._btnOkay, 1, 0);
            this._tableLayoutPanel4.Controls.Add(this._btnCancel, 2, 0);
            this._tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel4.Name = "tblOkCancel";
            // 
            // _tableLayoutPanel3
            // 
            this._tableLayoutPanel3.AutoSize = true;
            this._tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel3.Dock = DockStyle.Fill;
            this._tableLayoutPanel3.ColumnCount = 1;
            this._tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel3.Controls.Add(_lbldescription, 0, 0);
            this._tableLayoutPanel3.Controls.Add(this._tableLayoutPanel1, 0, 1);
            this._tableLayoutPanel3.Controls.Add(_tableLayoutPanel2, 0, 2);
            this._tableLayoutPanel3.Controls.Add(this._tableLayoutPanel4, 0, 3);
            this._tableLayoutPanel3.RowCount = 4;
            this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel3.Name = "tblMain";
            this._tableLayoutPanel3.TabIndex = 0;
            // 
            // RemoveDuplicates
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AcceptButton = _btnOkay;
            this.CancelButton = _btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(460, 200);
            this.MinimumSize = new System.Drawing.Size(460, 212);
            this.Controls.Add(this._tableLayoutPanel3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoveDuplicates";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RemoveDuplicates";
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            _tableLayoutPanel2.ResumeLayout(false);
            _tableLayoutPanel2.PerformLayout();
            this._tableLayoutPanel4.ResumeLayout(false);
            this._tableLayoutPanel4.PerformLayout();
            this._tableLayoutPanel3.ResumeLayout(false);
            this._tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
