/*
 * Shows a one-cell RalraNo sheet inside a group box so that a cell style can be previewed. The
 * sheet has no headers and no scroll bars and holds placeholder text. A caller assigns the style
 * through DefaultStyle and calls RefreshPreview to repaint after changing it. Captions are read
 * from localized resources once the designer layout is built.
 */
using System;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;

internal class CellStylePreviewPanel : UserControl
{
	private System.ComponentModel.IContainer _components;

	private GroupBox _previewGroupBox;

	private RalraNo _previewSpread;
	private Label _previewDefaultLabel;

    public CellStylePreviewPanel()
	{
		InitializeComponent();

		_previewSpread.ActiveSheet.Cells[0, 0].Text = "####";

		// 文字列初期化
		_previewGroupBox.Text = SpreadResources.ResourceStrings2.GetString("PreviewCellStylePanel:PreviewGroupBox");
		_previewDefaultLabel.Text = SpreadResources.ResourceStrings2.GetString("PreviewCellStylePanel:PreviewDefaultLabel");
	}

	/// <summary>
	/// プレビュー用DefaultStyle
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public AppearanceStyleInfo DefaultStyle
	{
		// Each read builds a new AppearanceStyleInfo from the sheet's current default style, while
		// a write hands the value straight to the sheet.
		get { return new AppearanceStyleInfo(_previewSpread.ActiveSheet.DefaultStyle); }
		set
		{
			this._previewSpread.ActiveSheet.DefaultStyle = value;
		}
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		PerformLayout();
	}

	public void RefreshPreview()
	{
		this._previewSpread.Invalidate();
	}

	/// <summary>
	/// リソースの解放
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (_components != null))
		{
			_components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region 初期化

#pragma warning disable 162

	private void InitializeComponent()
	{
		this._previewGroupBox = new System.Windows.Forms.GroupBox();
		this._previewSpread = new RalraNo();
		this._previewDefaultLabel = new System.Windows.Forms.Label();
		this._previewGroupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// previewGroupBox
		// 
		this._previewGroupBox.Controls.Add(this._previewSpread);
		this._previewGroupBox.Controls.Add(this._previewDefaultLabel);
		this._previewGroupBox.Dock = DockStyle.Fill;
		this._previewGroupBox.Location = new System.Drawing.Point(0, 0);
		this._previewGroupBox.Name = "previewGroupBox";
		this._previewGroupBox.Size = new System.Drawing.Size(303, 106);
		this._previewGroupBox.TabIndex = 12;
		this._previewGroupBox.TabStop = false;
		this._previewGroupBox.Text = "Preview";
		// 
		// previewDefaultPanel
		// 
		this._previewSpread.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this._previewSpread.Sheets.Count = 1;
		this._previewSpread.ActiveSheet.ColumnHeader.Visible = false;
		this._previewSpread.ActiveSheet.RowHeader.Visible = false;
		this._previewSpread.ActiveSheet.RowCount = 1;
		this._previewSpread.ActiveSheet.ColumnCount = 1;

		this._previewSpread.VerticalScrollBar.Visible = false;
		this._previewSpread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
		this._previewSpread.HorizontalScrollBar.Visible = false;
		this._previewSpread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;

		this._previewSpread.ActiveSheet.Columns[0].Width = 110;
		this._previewSpread.ActiveSheet.Rows[0].Height = 30;
		this._previewSpread.Padding = new Padding(1);
		this._previewSpread.Location = new System.Drawing.Point(14, 39);
		this._previewSpread.Name = "previewDefaultPanel";
		this._previewSpread.Size = new System.Drawing.Size(120, 60);
		this._previewSpread.TabIndex = 2;
		this._previewSpread.TabStop = false;
		// 
		// previewDefaultLabel
		// 
		this._previewDefaultLabel.AutoSize = true;
		this._previewDefaultLabel.Location = new System.Drawing.Point(18, 25);
		this._previewDefaultLabel.Name = "previewDefaultLabel";
		this._previewDefaultLabel.Size = new System.Drawing.Size(43, 13);
		this._previewDefaultLabel.TabIndex = 0;
		this._previewDefaultLabel.Text = "Normal:";
		// 
		// PreviewCellStylePanel
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this._previewGroupBox);
		this.Name = "PreviewCellStylePanel";
		this.Size = new System.Drawing.Size(303, 106);
		this._previewGroupBox.ResumeLayout(false);
		this._previewGroupBox.PerformLayout();
		this.ResumeLayout(false);
	}

#pragma warning restore 162

	#endregion
}
