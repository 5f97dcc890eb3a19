using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  public partial class Designer
  {
    private System.ComponentModel.IContainer components;
    private RallaTec _designChart;
    private RepeatToolStripButton _toolStripButtonElevationUp;
    private RepeatToolStripButton _toolStripButtonElevationDown;
    private RepeatToolStripButton _toolStripButtonTurnUpLeftPos;
    private RepeatToolStripButton _toolStripButtonTurnUpRightPos;
    private ToolStripSeparator _toolStripSeparatorDataPoints;
    private ToolStripButton _toolStripButtonEditDataPoints;
    private ToolStrip _toolStrip;
    private Panel _panel1;
    private Button _btnApply;
    private Button _btnOK;
    private Button _btnCancel;
    private SplitContainer _splitContainer1;
    private NoEraseTreeView _treeView;
    private SplitContainer _splitContainer2;
    private PropertyGrid _propertyGrid1;
    private ToolStripSplitButton _toolStripSplitButtonChartView;
    private ToolStripMenuItem _toolStripMenuItem2D;
    private ToolStripMenuItem _toolStripMenuItem3D;
    private ToolStripSplitButton _toolStripSplitButtonAdd;
    private ToolStripSeparator _toolStripSeparator3;
    private ToolStripSeparator _toolStripSeparator4;
    private ToolStripButton _toolStripButtonDelete;
    private ToolStripButton _toolStripButtonMoveDown;
    private ToolStripButton _toolStripButtonMoveUp;
    private ToolStripSeparator _toolStripSeparator3D;
    private ToolStripButton _toolStripButtonSave;
    private ToolStripSeparator _toolStripSeparator1;
    private ToolStripButton _toolStripButtonOpen;
    private ImageList _imageList1;
    private ImageList _imageList2;
    private ImageList _defaultImageList;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      if (_toolStripButtonElevationUp != null)
      {
        _toolStripButtonElevationUp.Dispose();
      }
      if (_toolStripButtonElevationDown != null)
      {
        _toolStripButtonElevationDown.Dispose();
      }
      if (_toolStripButtonTurnUpLeftPos != null)
      {
        _toolStripButtonTurnUpLeftPos.Dispose();
      }
      if (_toolStripButtonTurnUpRightPos != null)
      {
        _toolStripButtonTurnUpRightPos.Dispose();
      }
      if (_toolStripSeparatorDataPoints != null)
      {
        _toolStripSeparatorDataPoints.Dispose();
      }
      if (_toolStripButtonEditDataPoints != null)
      {
        _toolStripButtonEditDataPoints.Dispose();
      }
      _imageListHolder.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this._splitContainer2 = new SplitContainer();
      this._propertyGrid1 = new PropertyGrid();
      this._splitContainer1 = new SplitContainer();
      this._defaultImageList = new ImageList(this.components);
      this._toolStrip = new ToolStrip();
      this._toolStripButtonOpen = new ToolStripButton();
      this._toolStripButtonSave = new ToolStripButton();
      this._toolStripSeparator1 = new ToolStripSeparator();
      this._toolStripSplitButtonChartView = new ToolStripSplitButton();
      this._toolStripMenuItem2D = new ToolStripMenuItem();
      this._toolStripMenuItem3D = new ToolStripMenuItem();
      this._toolStripSeparator3 = new ToolStripSeparator();
      this._toolStripSplitButtonAdd = new ToolStripSplitButton();
      this._toolStripButtonDelete = new ToolStripButton();
      this._toolStripSeparator4 = new ToolStripSeparator();
      this._toolStripButtonMoveDown = new ToolStripButton();
      this._toolStripButtonMoveUp = new ToolStripButton();
      this._toolStripSeparator3D = new ToolStripSeparator();
      this._panel1 = new Panel();
      this._btnApply = new Button();
      this._btnOK = new Button();
      this._btnCancel = new Button();
      this._imageList1 = new ImageList(this.components);
      this._imageList2 = new ImageList(this.components);
      this._treeView = new NoEraseTreeView();
      this._splitContainer2.Panel2.SuspendLayout();
      this._splitContainer2.SuspendLayout();
      this._splitContainer1.Panel1.SuspendLayout();
      this._splitContainer1.Panel2.SuspendLayout();
      this._splitContainer1.SuspendLayout();
      this._toolStrip.SuspendLayout();
      this._panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _splitContainer2
      // 
      this._splitContainer2.Dock = DockStyle.Fill;
      this._splitContainer2.Location = new Point(0, 0);
      this._splitContainer2.Name = "splitContainer2";
      this._splitContainer2.Panel1.BackColor = Color.LightGray;
      this._splitContainer2.Panel1.Margin = new Padding(5);
      this._splitContainer2.Panel1.Padding = new Padding(3);
      this._splitContainer2.Panel2.Controls.Add(this._propertyGrid1);
      this._splitContainer2.Size = new Size(588, 456);
      this._splitContainer2.SplitterDistance = 379;
      this._splitContainer2.TabIndex = 0;
      this._splitContainer2.TabStop = false;
      // 
      // _propertyGrid1
      // 
      this._propertyGrid1.Dock = DockStyle.Fill;
      this._propertyGrid1.Location = new Point(0, 0);
      this._propertyGrid1.Name = "propertyGrid";
      this._propertyGrid1.Size = new Size(205, 456);
      this._propertyGrid1.TabIndex = 0;
      this._propertyGrid1.PropertyValueChanged += new PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
      // 
      // _splitContainer1
      // 
      this._splitContainer1.Dock = DockStyle.Fill;
      this._splitContainer1.Location = new Point(0, 0);
      this._splitContainer1.Name = "splitContainer1";
      this._splitContainer1.Panel1.Controls.Add(this._treeView);
      this._splitContainer1.Panel2.Controls.Add(this._splitContainer2);
      this._splitContainer1.Size = new Size(775, 456);
      this._splitContainer1.SplitterDistance = 183;
      this._splitContainer1.TabIndex = 0;
      this._splitContainer1.TabStop = false;
      // 
      // _toolStrip
      // 
      this._toolStrip.Items.AddRange(new ToolStripItem[] {
        this._toolStripButtonOpen,
        this._toolStripButtonSave,
        this._toolStripSeparator1,
        this._toolStripSplitButtonChartView,
        this._toolStripSeparator3,
        this._toolStripSplitButtonAdd,
        this._toolStripButtonDelete,
        this._toolStripSeparator4,
        this._toolStripButtonMoveDown,
        this._toolStripButtonMoveUp,
        this._toolStripSeparator3D});
      this._toolStrip.Location = new Point(0, 0);
      this._toolStrip.Name = "toolStrip";
      this._toolStrip.Size = new Size(776, 25);
      this._toolStrip.TabIndex = 0;
      this._toolStrip.Text = "toolStrip1";
      // 
      // _toolStripButtonOpen
      // 
      this._toolStripButtonOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripButtonOpen.ImageTransparentColor = Color.Magenta;
      this._toolStripButtonOpen.Name = "toolStripButtonOpen";
      this._toolStripButtonOpen.Size = new Size(23, 22);
      this._toolStripButtonOpen.Text = "Open Chart Model";
      this._toolStripButtonOpen.Click += new System.EventHandler(this.OpenButton_Click);
      // 
      // _toolStripButtonSave
      // 
      this._toolStripButtonSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripButtonSave.ImageTransparentColor = Color.Magenta;
      this._toolStripButtonSave.Name = "toolStripButtonSave";
      this._toolStripButtonSave.Size = new Size(23, 22);
      this._toolStripButtonSave.Text = "Save Chart Model";
      this._toolStripButtonSave.Click += new System.EventHandler(this.SaveButton_Click);
      // 
      // _toolStripSeparator1
      // 
      this._toolStripSeparator1.Name = "toolStripSeparator1";
      this._toolStripSeparator1.Size = new Size(6, 25);
      // 
      // _toolStripSplitButtonChartView
      // 
      this._toolStripSplitButtonChartView.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripSplitButtonChartView.DropDownItems.AddRange(new ToolStripItem[] {
        this._toolStripMenuItem2D,
        this._toolStripMenuItem3D});
      this._toolStripSplitButtonChartView.ImageTransparentColor = Color.Magenta;
      this._toolStripSplitButtonChartView.Name = "toolStripSplitButtonChartView";
      this._toolStripSplitButtonChartView.Size = new Size(32, 22);
      this._toolStripSplitButtonChartView.Text = "Choose Chart View Type";
      this._toolStripSplitButtonChartView.ButtonClick += new System.EventHandler(this.ChartViewButton_ButtonClick);
      // 
      // _toolStripMenuItem2D
      // 
      this._toolStripMenuItem2D.Name = "viewToolStripMenuItem2D";
      this._toolStripMenuItem2D.Size = new Size(112, 22);
      this._toolStripMenuItem2D.Text = "2D View";
      this._toolStripMenuItem2D.Click += new System.EventHandler(this.View2DMenuItem_Click);
      // 
      // _toolStripMenuItem3D
      // 
      this._toolStripMenuItem3D.ImageTransparentColor = Color.Magenta;
      this._toolStripMenuItem3D.Name = "viewToolStripMenuItem3D";
      this._toolStripMenuItem3D.Size = new Size(112, 22);
      this._toolStripMenuItem3D.Text = "3D View";
      this._toolStripMenuItem3D.Click += new System.EventHandler(this.View3DMenuItem_Click);
      // 
      // _toolStripSeparator3
      // 
      this._toolStripSeparator3.Name = "toolStripSeparator3";
      this._toolStripSeparator3.Size = new Size(6, 25);
      // 
      // _toolStripSplitButtonAdd
      // 
      this._toolStripSplitButtonAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripSplitButtonAdd.Enabled = false;
      this._toolStripSplitButtonAdd.ImageTransparentColor = Color.Magenta;
      this._toolStripSplitButtonAdd.Name = "toolStripSplitButtonAdd";
      this._toolStripSplitButtonAdd.Size = new Size(32, 22);
      this._toolStripSplitButtonAdd.Text = "Add Items";
      this._toolStripSplitButtonAdd.ButtonClick += new System.EventHandler(this.AddButton_ButtonClick);
      // 
      // _toolStripButtonDelete
      // 
      this._toolStripButtonDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripButtonDelete.Enabled = false;
      this._toolStripButtonDelete.ImageTransparentColor = Color.Magenta;
      this._toolStripButtonDelete.Name = "toolStripButtonDelete";
      this._toolStripButtonDelete.Size = new Size(23, 22);
      this._toolStripButtonDelete.Text = "Remove Item";
      this._toolStripButtonDelete.Click += new System.EventHandler(this.DeleteButton_Click);
      // 
      // _toolStripSeparator4
      // 
      this._toolStripSeparator4.Name = "toolStripSeparator4";
      this._toolStripSeparator4.Size = new Size(6, 25);
      // 
      // _toolStripButtonMoveDown
      // 
      this._toolStripButtonMoveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripButtonMoveDown.Enabled = false;
      this._toolStripButtonMoveDown.ImageTransparentColor = Color.Magenta;
      this._toolStripButtonMoveDown.Name = "toolStripButtonMoveDown";
      this._toolStripButtonMoveDown.Size = new Size(23, 22);
      this._toolStripButtonMoveDown.Text = "Move Down";
      this._toolStripButtonMoveDown.Click += new System.EventHandler(this.MoveDownButton_Click);
      // 
      // _toolStripButtonMoveUp
      // 
      this._toolStripButtonMoveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this._toolStripButtonMoveUp.Enabled = false;
      this._toolStripButtonMoveUp.ImageTransparentColor = Color.Magenta;
      this._toolStripButtonMoveUp.Name = "toolStripButtonMoveUp";
      this._toolStripButtonMoveUp.Size = new Size(23, 22);
      this._toolStripButtonMoveUp.Text = "Move Up";
      this._toolStripButtonMoveUp.Click += new System.EventHandler(this.MoveUpButton_Click);
      // 
      // _toolStripSeparator3D
      // 
      this._toolStripSeparator3D.Name = "toolStripSeparator3D";
      this._toolStripSeparator3D.Size = new Size(6, 25);
      // 
      // _panel1
      // 
      this._panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
        | AnchorStyles.Left)
        | AnchorStyles.Right)));
      this._panel1.Controls.Add(this._splitContainer1);
      this._panel1.Location = new Point(1, 28);
      this._panel1.Name = "panel1";
      this._panel1.Size = new Size(775, 456);
      this._panel1.TabIndex = 1;
      // 
      // _btnApply
      // 
      this._btnApply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this._btnApply.AutoSize = true;
      this._btnApply.Enabled = false;
      this._btnApply.Location = new Point(689, 492);
      this._btnApply.Name = "btnApply";
      this._btnApply.Size = new Size(75, 25);
      this._btnApply.TabIndex = 4;
      this._btnApply.Text = "&Apply";
      this._btnApply.UseVisualStyleBackColor = true;
      this._btnApply.Click += new System.EventHandler(this.BtnApply_Click);
      // 
      // _btnOK
      // 
      this._btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this._btnOK.AutoSize = true;
      this._btnOK.Location = new Point(527, 492);
      this._btnOK.Name = "btnOK";
      this._btnOK.Size = new Size(75, 25);
      this._btnOK.TabIndex = 2;
      this._btnOK.Text = "&OK";
      this._btnOK.UseVisualStyleBackColor = true;
      this._btnOK.Click += new System.EventHandler(this.BtnOK_Click);
      // 
      // _btnCancel
      // 
      this._btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this._btnCancel.AutoSize = true;
      this._btnCancel.DialogResult = DialogResult.Cancel;
      this._btnCancel.Location = new Point(608, 492);
      this._btnCancel.Name = "btnCancel";
      this._btnCancel.Size = new Size(75, 25);
      this._btnCancel.TabIndex = 3;
      this._btnCancel.Text = "&Cancel";
      this._btnCancel.UseVisualStyleBackColor = true;
      this._btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
      // 
      // _treeView
      // 
      this._treeView.Dock = DockStyle.Fill;
      this._treeView.HideSelection = false;
      this._treeView.ImageIndex = 0;
      this._treeView.ImageList = this._defaultImageList;
      this._treeView.Location = new Point(0, 0);
      this._treeView.Name = "treeView";
      this._treeView.SelectedImageIndex = 0;
      this._treeView.Size = new Size(183, 456);
      this._treeView.TabIndex = 0;
      this._treeView.AfterSelect += new TreeViewEventHandler(this.TreeView_AfterSelect);
      this._treeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.TreeView_NodeMouseClick);
      this._treeView.KeyDown += new KeyEventHandler(this.TreeView_KeyDown);
      // 
      // Designer
      // 
      this.AcceptButton = this._btnOK;
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.CancelButton = this._btnCancel;
      this.ClientSize = new Size(776, 529);
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._btnOK);
      this.Controls.Add(this._btnApply);
      this.Controls.Add(this._panel1);
      this.Controls.Add(this._toolStrip);
      this.Name = "Designer";
      this.SizeGripStyle = SizeGripStyle.Show;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Spread Chart Designer";
      this.Load += new System.EventHandler(this.OnFormLoad);
      this.FormClosed += new FormClosedEventHandler(this.Designer_FormClosed);
      this.FormClosing += new FormClosingEventHandler(this.Designer_FormClosing);
      this._splitContainer2.Panel2.ResumeLayout(false);
      this._splitContainer2.ResumeLayout(false);
      this._splitContainer1.Panel1.ResumeLayout(false);
      this._splitContainer1.Panel2.ResumeLayout(false);
      this._splitContainer1.ResumeLayout(false);
      this._toolStrip.ResumeLayout(false);
      this._toolStrip.PerformLayout();
      this._panel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
