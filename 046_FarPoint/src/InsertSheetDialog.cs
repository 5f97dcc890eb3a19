/*
 * Lets the user pick between a worksheet and a chart sheet, exposing the choice as
 * SelectedWorksheetType when the dialog ends with OK. The constructor fills the list with two
 * items tagged with their WorksheetType. ScaleControl records the scale factor that OnShown uses
 * to size the icons. OK, Enter, or a left double-click on an item all end in UseSelected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;

internal class InsertSheetDialog : Form {

 internal WorksheetType SelectedWorksheetType;
 private IContainer components = null;
 private Panel panel1;
 private TableLayoutPanel tableLayoutPanel1;
 private Button btnCancel;
 private Button btnOk;
 private ListView buttonList;
 private float _zoomFactor = 1f;
 internal InsertSheetDialog() {
  InitializeComponent();
  this.AcceptButton = btnOk;
  this.CancelButton = btnCancel;
  MultilingualResourcesManager res = new MultilingualResourcesManager(typeof(InsertSheetDialog));
  this.Text = res.GetString("InsertSheetDialog.TitleForm");
  // Image index 0 here and 1 below must match the order the icons are added in OnShown.
  ListViewItem item = new ListViewItem(res.GetString("InsertSheetDialog.ButtonCreateWorksheet.Text"),0);

  item.Tag = WorksheetType.Worksheet;
  buttonList.Items.Add(item);
  item = new ListViewItem(res.GetString("InsertSheetDialog.ButtonCreateChartsheet.Text"), 1);
  item.Tag = WorksheetType.ChartSheet;
  buttonList.Items.Add(item);
  this.btnOk.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.OK");
  this.btnCancel.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");
  Measure();

  // Selecting the first item fires buttonList_Changed, which enables OK, and gives UseSelected an
  // item to read.
  buttonList.Items[0].Selected = true;
 }
 
 private void buttonList_Changed(object sender, EventArgs e) {
  btnOk.Enabled = buttonList.SelectedItems.Count > 0;
 }

 private void Measure() {
  // Gives both buttons the larger one's size as their minimum, so they match: with OK at 80 wide
  // and Cancel at 95, both become at least 95 wide.
  Size maxSize = btnOk.Size.Width > btnCancel.Width ? btnOk.Size : btnCancel.Size;
  btnOk.MinimumSize = maxSize;
  btnCancel.MinimumSize = maxSize;
 }

 protected override void OnShown(EventArgs e) {
  ImageList imageList = new ImageList();
  // Icons scale with the form but never drop below 32 pixels: a factor of 1.5 gives 24, which is
  // raised to 32, while 2.5 gives 40.
  int imgSize = Math.Max(32, (int)Math.Round(16 * this._zoomFactor, MidpointRounding.AwayFromZero));

  imageList.ImageSize = new Size(imgSize, imgSize);
  
  imageList.Images.Add(DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.Resources.Icons.Worksheet.ico", imgSize).ToBitmap());
  imageList.Images.Add(DPIUtils.GetIcon(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.Resources.Icons.Chartsheet.ico", imgSize).ToBitmap());
  buttonList.LargeImageList = imageList;
  base.OnShown(e);
  btnOk.Focus();
 }

 protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
 {
    // Runs during DPI autoscaling before the form is shown, so OnShown sees the factor; without
    // scaling it stays 1.
    _zoomFactor = factor.Width;
    base.ScaleControl(factor, specified);
 }

 private void buttonOK_Click(object sender, EventArgs e) {
  UseSelected();
 }

 private void buttonList_MouseDoubleClick(object sender, MouseEventArgs e) {
  if (e.Button != MouseButtons.Left) {
   return;
  }

  var hitTestInfo = buttonList.HitTest(e.X, e.Y);
  ListViewItem item = hitTestInfo.Item;
  if (item != null) {
   UseSelected();
  }

 }
 /// <summary>
 /// Reads the tag of the first selected item, of which there is at most one since MultiSelect is
 /// off; setting DialogResult then closes the dialog with OK.
 /// </summary>
 private void UseSelected() {
  SelectedWorksheetType = (WorksheetType)buttonList.SelectedItems[0].Tag;
  DialogResult = System.Windows.Forms.DialogResult.OK;
 }
 protected override void Dispose(bool disposing) {
  if (disposing && (components != null)) {
   components.Dispose();
  }
  base.Dispose(disposing);
 }

 private void InitializeComponent() {
  this.tableLayoutPanel1 = new TableLayoutPanel();
  this.btnCancel = new Button();
  this.btnOk = new Button();
  this.buttonList = new System.Windows.Forms.ListView();


  this.tableLayoutPanel1.SuspendLayout();
  this.SuspendLayout();

  this.tableLayoutPanel1.AutoSize = true;
  this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
  this.tableLayoutPanel1.ColumnCount = 2;
  this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
  this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
  this.tableLayoutPanel1.Controls.Add(this.btnCancel, 1, 1);
  this.tableLayoutPanel1.Controls.Add(this.btnOk, 0, 1);
  this.tableLayoutPanel1.Controls.Add(this.buttonList, 0, 0);
  this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
  this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
  this.tableLayoutPanel1.Name = "tableLayoutPanel1";
  this.tableLayoutPanel1.RowCount = 2;
  this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
  this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));  
  this.tableLayoutPanel1.Size = new System.Drawing.Size(264, 144);
  this.tableLayoutPanel1.TabIndex = 0;


  this.btnCancel.AutoSize = true;
  this.btnCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
  this.btnCancel.Anchor = AnchorStyles.Right;
  this.btnCancel.MinimumSize = new Size(80, 24);
  this.btnCancel.Name = "btnCancel";
  this.btnCancel.TabIndex = 1;
  this.btnCancel.Text = "Cancel";
  this.btnCancel.UseVisualStyleBackColor = true;

  this.btnOk.AutoSize = true;
  this.btnOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
  this.btnOk.Anchor = AnchorStyles.Right;
  this.btnOk.MinimumSize = new Size(80, 24);
  this.btnOk.Name = "btnOk";
  this.btnOk.TabIndex = 0;
  this.btnOk.Text = "Ok";
  this.btnOk.UseVisualStyleBackColor = true;
  this.btnOk.Click += new EventHandler(buttonOK_Click);

  this.tableLayoutPanel1.SetColumnSpan(this.buttonList, 2);
  this.buttonList.Dock = System.Windows.Forms.DockStyle.Fill;
  buttonList.HideSelection = false;
  this.buttonList.Name = "buttonList";
  this.buttonList.Size = new System.Drawing.Size(250, 102);
  this.buttonList.TabIndex = 2;
  this.buttonList.UseCompatibleStateImageBehavior = false;
  buttonList.MouseDoubleClick += buttonList_MouseDoubleClick;
  this.buttonList.SelectedIndexChanged += new EventHandler(buttonList_Changed);
  buttonList.MultiSelect = false;
  this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

  this.AutoSize = true;
  this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
  this.ClientSize = new System.Drawing.Size(264, 144);

  this.Controls.Add(tableLayoutPanel1);
  this.FormBorderStyle = FormBorderStyle.FixedSingle;
  this.MaximizeBox = false;
  this.MinimizeBox = false;
  this.Name = "InsertSheetDialog";
  this.ShowIcon = false;
  this.tableLayoutPanel1.ResumeLayout(false);
  this.tableLayoutPanel1.PerformLayout();
  this.ResumeLayout(false);
  this.PerformLayout();
 }
}
