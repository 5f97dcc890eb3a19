using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

partial class PageSetupHeaderFooterForm2
{
   private System.ComponentModel.IContainer components;
   private PageSetupHeaderFooterForm _headerFooterForm1;
   private PageSetupHeaderFooterForm _headerFooterForm2;
   private PageSetupHeaderFooterForm _headerFooterForm3;
   private TableLayoutPanel _mainLayout;
   private TabControl _tabControl;
   private TabPage _tabPage1;
   private TabPage _tabPage2;
   private TabPage _tabPage3;
   private TableLayoutPanel _okCancelLayout;
   private Button _cancelButton;
   private Button _okButton;
   private HeaderFooterEditor _headerFooterEditor1;
   private HeaderFooterEditor _headerFooterEditor2;
   private HeaderFooterEditor _headerFooterEditor3;

   #region Metodi generati da Progettazione Windows Form
   protected override void Dispose(bool disposing)
   {
      if (disposing && (components != null))
         components.Dispose();
      base.Dispose(disposing);
   }

   private void InitializeComponent()
   {
      this.components = new System.ComponentModel.Container();

      _headerFooterEditor1 = new HeaderFooterEditor();
      _headerFooterEditor2 = new HeaderFooterEditor();
      _headerFooterEditor3 = new HeaderFooterEditor();

      _headerFooterForm3 = new PageSetupHeaderFooterForm();
      _headerFooterForm1 = new PageSetupHeaderFooterForm();
      _headerFooterForm2 = new PageSetupHeaderFooterForm();

      _mainLayout = new TableLayoutPanel();
      _tabControl = new TabControl();
      _tabPage1 = new TabPage();
      _tabPage2 = new TabPage();
      _tabPage3 = new TabPage();
      _okCancelLayout = new TableLayoutPanel();
      _cancelButton = new Button();
      _okButton = new Button();

      _headerFooterForm3.SuspendLayout();
      _headerFooterForm1.SuspendLayout();
      _headerFooterForm2.SuspendLayout();
      _mainLayout.SuspendLayout();
      _tabControl.SuspendLayout();
      _okCancelLayout.SuspendLayout();
      _headerFooterEditor1.SuspendLayout();
      _headerFooterEditor2.SuspendLayout();
      _headerFooterEditor3.SuspendLayout();
      SuspendLayout();

      _headerFooterEditor1.Size = new Size(642, 300);
      _headerFooterEditor1.Dock = DockStyle.Fill;
      _headerFooterEditor1.Location = new Point(0, 0);
      _headerFooterEditor1.Visible = false;

      _headerFooterEditor2.Size = new Size(642, 300);
      _headerFooterEditor2.Dock = DockStyle.Fill;
      _headerFooterEditor2.Location = new Point(0, 0);
      _headerFooterEditor2.Visible = false;

      _headerFooterEditor3.Size = new Size(642, 300);
      _headerFooterEditor3.Dock = DockStyle.Fill;
      _headerFooterEditor3.Location = new Point(0, 0);
      _headerFooterEditor3.Visible = false;

      _mainLayout.AutoSize = true;
      _mainLayout.ColumnCount = 1;
      _mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      _mainLayout.Controls.Add(_tabControl, 0, 0);
      _mainLayout.Controls.Add(_okCancelLayout, 0, 1);
      _mainLayout.Dock = DockStyle.Fill;
      _mainLayout.Location = new Point(0, 0);
      _mainLayout.Name = "tblMainLayout";
      _mainLayout.RowCount = 2;
      _mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      _mainLayout.RowStyles.Add(new RowStyle());
      _mainLayout.AutoSize = true;
      _mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _mainLayout.TabIndex = 0;

      _tabControl.Controls.Add(_tabPage1);
      _tabControl.Controls.Add(_tabPage2);
      _tabControl.Controls.Add(_tabPage3);
      _tabControl.Dock = DockStyle.Fill;
      _tabControl.Name = "tabControl1";
      _tabControl.SelectedIndex = 0;
      _tabControl.Height = 22;
      _tabControl.TabIndex = 5;
      _tabControl.Padding = new Point(10, 4);
      _tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabSelectedIndexChanged);

      _headerFooterForm3.AutoSize = true;
      _headerFooterForm3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _headerFooterForm3.Dock = DockStyle.Fill;

      _headerFooterForm1.AutoSize = true;
      _headerFooterForm1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _headerFooterForm1.Dock = DockStyle.Fill;

      _headerFooterForm2.AutoSize = true;
      _headerFooterForm2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _headerFooterForm2.Dock = DockStyle.Fill;

      _tabPage1.Location = new Point(4, 22);
      _tabPage1.Name = "tabPage1";
      _tabPage1.Padding = new Padding(3);
      _tabPage1.Size = new Size(616, 0);
      _tabPage1.TabIndex = 0;
      _tabPage1.Text = "tabPage1";
      _tabPage1.UseVisualStyleBackColor = true;
      _tabPage1.Controls.Add(_headerFooterForm1);
      _tabPage1.Controls.Add(_headerFooterEditor1);
      _tabPage1.Leave += new System.EventHandler(this.OnTabPage1Leave);

      _tabPage2.Location = new Point(4, 22);
      _tabPage2.Name = "tabPage2";
      _tabPage2.Padding = new Padding(3);
      _tabPage2.Size = new Size(174, 0);
      _tabPage2.TabIndex = 1;
      _tabPage2.Text = "tabPage2";
      _tabPage2.UseVisualStyleBackColor = true;
      _tabPage2.Controls.Add(_headerFooterForm2);
      _tabPage2.Controls.Add(_headerFooterEditor2);
      _tabPage2.Leave += new System.EventHandler(this.OnTabPage2Leave);

      _tabPage3.Location = new Point(4, 22);
      _tabPage3.Name = "tabPage3";
      _tabPage3.Padding = new Padding(3);
      _tabPage3.Size = new Size(174, 0);
      _tabPage3.TabIndex = 2;
      _tabPage3.Text = "tabPage3";
      _tabPage3.UseVisualStyleBackColor = true;
      _tabPage3.Controls.Add(_headerFooterForm3);
      _tabPage3.Controls.Add(_headerFooterEditor3);
      _tabPage3.Leave += new System.EventHandler(this.OnTabPage3Leave);

      _okCancelLayout.ColumnCount = 3;
      _okCancelLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      _okCancelLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      _okCancelLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      _okCancelLayout.Controls.Add(_cancelButton, 2, 0);
      _okCancelLayout.Controls.Add(_okButton, 1, 0);
      _okCancelLayout.Dock = DockStyle.Fill;
      _okCancelLayout.Name = "tblOkCancel";
      _okCancelLayout.RowCount = 1;
      _okCancelLayout.RowStyles.Add(new RowStyle());
      _okCancelLayout.AutoSize = true;
      _okCancelLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _okCancelLayout.TabIndex = 6;

      _cancelButton.Anchor = AnchorStyles.Right;
      _cancelButton.Name = "btnCancel";
      _cancelButton.Width = 75;
      _cancelButton.TabIndex = 0;
      _cancelButton.Text = "Cancel";
      _cancelButton.UseVisualStyleBackColor = true;

      _okButton.Anchor = AnchorStyles.Right;
      _okButton.Name = "btnOk";
      _okButton.Width = 75;
      _okButton.TabIndex = 1;
      _okButton.Text = "OK";
      _okButton.UseVisualStyleBackColor = true;


      _mainLayout.TabIndex = 0;
      _tabControl.TabIndex = 1;
      _okCancelLayout.TabIndex = 2;
      _okButton.TabIndex = 3;
      _cancelButton.TabIndex = 4;

      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.StartPosition = FormStartPosition.CenterParent;
      this.AcceptButton = this._okButton;
      this.CancelButton = _cancelButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(642, 321);
      this.Controls.Add(_mainLayout);
      this.Name = "PageSetupHeaderFooterForm";
      this.Text = "PageSetupHeaderFooterForm";

      _headerFooterForm3.ResumeLayout(false);
      _headerFooterForm3.PerformLayout();
      _headerFooterForm1.ResumeLayout(false);
      _headerFooterForm1.PerformLayout();
      _headerFooterForm2.ResumeLayout(false);
      _headerFooterForm2.PerformLayout();
      _headerFooterEditor1.ResumeLayout(false);
      _headerFooterEditor1.PerformLayout();
      _headerFooterEditor2.ResumeLayout(false);
      _headerFooterEditor2.PerformLayout();
      _headerFooterEditor3.ResumeLayout(false);
      _headerFooterEditor3.PerformLayout();
      _mainLayout.ResumeLayout(false);
      _mainLayout.PerformLayout();
      _tabControl.ResumeLayout(false);
      _okCancelLayout.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
   }
   #endregion
}
