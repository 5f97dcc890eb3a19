using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FillMp3TagFrFname
{
    public partial class FrmMain : Form
    {
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Windows フォーム デザイナーで必要です。
        private System.ComponentModel.IContainer components;

        // メモ: 以下のプロシージャは Windows フォーム デザイナーで必要です。
        // Windows フォーム デザイナーを使用して変更できます。  
        // コード エディターを使って変更しないでください。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer S1 = new FarPoint.Win.Spread.EnhancedFocusIndicatorRenderer();
            FarPoint.Win.Spread.EnhancedScrollBarRenderer S2 = new FarPoint.Win.Spread.EnhancedScrollBarRenderer();
            FarPoint.Win.Spread.EnhancedScrollBarRenderer S3 = new FarPoint.Win.Spread.EnhancedScrollBarRenderer();
            FarPoint.Win.Spread.CellType.CheckBoxCellType S4 = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            FarPoint.Win.Spread.CellType.TextCellType S5 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType S6 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType S7 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType S8 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType S9 = new FarPoint.Win.Spread.CellType.TextCellType();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            BtnFolder = new System.Windows.Forms.Button();
            TxTFolder = new System.Windows.Forms.TextBox();
            BtnDisp = new System.Windows.Forms.Button();
            SprFiles = new FarPoint.Win.Spread.RalraNo();
            SprFiles_Sheet1 = new FarPoint.Win.Spread.SheetView();
            TxtArtist = new System.Windows.Forms.TextBox();
            BtnArtist = new System.Windows.Forms.Button();
            BtnExit = new System.Windows.Forms.Button();
            Label1 = new System.Windows.Forms.Label();
            Label2 = new System.Windows.Forms.Label();
            Label3 = new System.Windows.Forms.Label();
            BtnSet = new System.Windows.Forms.Button();
            BtnCheck = new System.Windows.Forms.Button();
            BtnClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)SprFiles).BeginInit();
            ((System.ComponentModel.ISupportInitialize)SprFiles_Sheet1).BeginInit();
            this.SuspendLayout();
            // 
            // BtnFolder
            // 
            this.BtnFolder.BackColor = Color.FromArgb(255, 255, 192);
            this.BtnFolder.Location = new Point(19, 89);
            this.BtnFolder.Margin = new Padding(4, 4, 4, 4);
            this.BtnFolder.Name = "BtnFolder";
            this.BtnFolder.Size = new Size(100, 36);
            this.BtnFolder.TabIndex = 3;
            this.BtnFolder.Text = "フォルダ選択";
            this.BtnFolder.UseVisualStyleBackColor = false;
            // 
            // TxTFolder
            // 
            this.TxTFolder.BorderStyle = BorderStyle.FixedSingle;
            this.TxTFolder.Location = new Point(126, 97);
            this.TxTFolder.Name = "TxTFolder";
            this.TxTFolder.Size = new Size(625, 22);
            this.TxTFolder.TabIndex = 4;
            // 
            // BtnDisp
            // 
            this.BtnDisp.BackColor = Color.FromArgb(255, 255, 192);
            this.BtnDisp.Location = new Point(758, 89);
            this.BtnDisp.Margin = new Padding(4, 4, 4, 4);
            this.BtnDisp.Name = "BtnDisp";
            this.BtnDisp.Size = new Size(90, 36);
            this.BtnDisp.TabIndex = 5;
            this.BtnDisp.Text = "表示";
            this.BtnDisp.UseVisualStyleBackColor = false;
            // 
            // SprFiles
            // 
            this.SprFiles.AccessibleDescription = "SprFiles, Sheet1, Row 0, Column 0";
            this.SprFiles.AllowDragFill = true;
            this.SprFiles.ClipboardPasteToFill = true;
            this.SprFiles.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.SprFiles.EditModeReplace = true;
            SprFiles.FocusRenderer = S1;
            this.SprFiles.Font = new Font("MS UI Gothic", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.SprFiles.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
            this.SprFiles.HorizontalScrollBar.Name = "";
            SprFiles.HorizontalScrollBar.Renderer = S2;
            this.SprFiles.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            this.SprFiles.Location = new Point(19, 172);
            this.SprFiles.Name = "SprFiles";
            this.SprFiles.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.SprFiles.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Both;
            this.SprFiles.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.SprFiles_Sheet1 });
            this.SprFiles.Size = new Size(1101, 423);
            this.SprFiles.Skin = FarPoint.Win.Spread.DefaultSpreadSkins.Office2007;
            this.SprFiles.TabIndex = 10;
            this.SprFiles.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
            this.SprFiles.VerticalScrollBar.Name = "";
            this.SprFiles.VerticalScrollBar.Renderer = S3;
            // 
            // SprFiles_Sheet1
            // 
            this.SprFiles_Sheet1.Reset();
            this.SprFiles_Sheet1.SheetName = "Sheet1";
            this.SprFiles_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.SprFiles_Sheet1.ColumnCount = 6;
            this.SprFiles_Sheet1.RowCount = 25;
            this.SprFiles_Sheet1.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Default;
            this.SprFiles_Sheet1.ColumnFooter.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.Locked = false;
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnFooterEnhanced";
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.SprFiles_Sheet1.ColumnFooter.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnFooter.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.Locked = false;
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerEnhanced";
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.SprFiles_Sheet1.ColumnFooterSheetCornerStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "対象";
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "ファイル名";
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "設定する曲名";
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "設定するアーティスト";
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 4).Locked = false;
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "現在設定されている曲名";
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 5).Locked = false;
            this.SprFiles_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "同、アーティスト";
            this.SprFiles_Sheet1.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.Locked = false;
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderEnhanced";
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.SprFiles_Sheet1.ColumnHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ColumnHeader.Rows.Get(0).Height = 23f;
            this.SprFiles_Sheet1.Columns.Get(0).CellType = S4;
            this.SprFiles_Sheet1.Columns.Get(0).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.SprFiles_Sheet1.Columns.Get(0).Label = "対象";
            this.SprFiles_Sheet1.Columns.Get(0).Locked = false;
            this.SprFiles_Sheet1.Columns.Get(0).Width = 45f;
            this.SprFiles_Sheet1.Columns.Get(1).BackColor = Color.FromArgb(240, 240, 240);
            S5.ShrinkToFit = true;
            S5.WordWrap = true;
            this.SprFiles_Sheet1.Columns.Get(1).CellType = S5;
            this.SprFiles_Sheet1.Columns.Get(1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.SprFiles_Sheet1.Columns.Get(1).Label = "ファイル名";
            this.SprFiles_Sheet1.Columns.Get(1).Locked = false;
            this.SprFiles_Sheet1.Columns.Get(1).Width = 300f;
            S6.ShrinkToFit = true;
            S6.WordWrap = true;
            this.SprFiles_Sheet1.Columns.Get(2).CellType = S6;
            this.SprFiles_Sheet1.Columns.Get(2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.SprFiles_Sheet1.Columns.Get(2).Label = "設定する曲名";
            this.SprFiles_Sheet1.Columns.Get(2).Locked = false;
            this.SprFiles_Sheet1.Columns.Get(2).Width = 200f;
            S7.ShrinkToFit = true;
            S7.WordWrap = true;
            this.SprFiles_Sheet1.Columns.Get(3).CellType = S7;
            this.SprFiles_Sheet1.Columns.Get(3).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.SprFiles_Sheet1.Columns.Get(3).Label = "設定するアーティスト";
            this.SprFiles_Sheet1.Columns.Get(3).Locked = false;
            this.SprFiles_Sheet1.Columns.Get(3).Width = 150f;
            this.SprFiles_Sheet1.Columns.Get(4).BackColor = Color.FromArgb(240, 240, 240);
            S8.ShrinkToFit = true;
            S8.WordWrap = true;
            this.SprFiles_Sheet1.Columns.Get(4).CellType = S8;
            this.SprFiles_Sheet1.Columns.Get(4).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.SprFiles_Sheet1.Columns.Get(4).Label = "現在設定されている曲名";
            this.SprFiles_Sheet1.Columns.Get(4).Locked = true;
            this.SprFiles_Sheet1.Columns.Get(4).Width = 200f;
            this.SprFiles_Sheet1.Columns.Get(5).BackColor = Color.FromArgb(240, 240, 240);
            S9.ShrinkToFit = true;
            S9.WordWrap = true;
            this.SprFiles_Sheet1.Columns.Get(5).CellType = S9;
            this.SprFiles_Sheet1.Columns.Get(5).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.SprFiles_Sheet1.Columns.Get(5).Label = "同、アーティスト";
            this.SprFiles_Sheet1.Columns.Get(5).Locked = true;
            this.SprFiles_Sheet1.Columns.Get(5).Width = 150f;
            this.SprFiles_Sheet1.DefaultStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.DefaultStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.DefaultStyle.Locked = false;
            this.SprFiles_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.Locked = false;
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarEnhanced";
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.SprFiles_Sheet1.FilterBar.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.FilterBarHeaderStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.FilterBarHeaderStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.FilterBarHeaderStyle.Locked = false;
            this.SprFiles_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderEnhanced";
            this.SprFiles_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.SprFiles_Sheet1.FilterBarHeaderStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.Protect = true;
            this.SprFiles_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.SprFiles_Sheet1.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.Locked = false;
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderEnhanced";
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.SprFiles_Sheet1.RowHeader.DefaultStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.Rows.Get(0).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(1).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(2).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(3).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(4).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(5).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(6).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(7).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(8).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(9).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(10).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(11).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(12).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(13).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(14).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(15).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(16).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(17).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(18).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(19).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(20).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(21).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(22).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(23).Height = 22f;
            this.SprFiles_Sheet1.Rows.Get(24).Height = 22f;
            this.SprFiles_Sheet1.SheetCornerStyle.BackColor = Color.Empty;
            this.SprFiles_Sheet1.SheetCornerStyle.ForeColor = Color.Empty;
            this.SprFiles_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.SprFiles_Sheet1.SheetCornerStyle.Locked = false;
            this.SprFiles_Sheet1.SheetCornerStyle.Parent = "CornerEnhanced";
            this.SprFiles_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.SprFiles_Sheet1.SheetCornerStyle.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.SprFiles_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // TxtArtist
            // 
            this.TxtArtist.BorderStyle = BorderStyle.FixedSingle;
            this.TxtArtist.Location = new Point(600, 141);
            this.TxtArtist.Name = "TxtArtist";
            this.TxtArtist.Size = new Size(151, 22);
            this.TxtArtist.TabIndex = 8;
            // 
            // BtnArtist
            // 
            this.BtnArtist.BackColor = Color.FromArgb(255, 255, 192);
            this.BtnArtist.Location = new Point(758, 133);
            this.BtnArtist.Margin = new Padding(4, 4, 4, 4);
            this.BtnArtist.Name = "BtnArtist";
            this.BtnArtist.Size = new Size(90, 36);
            this.BtnArtist.TabIndex = 9;
            this.BtnArtist.Text = "一括設定";
            this.BtnArtist.UseVisualStyleBackColor = false;
            // 
            // BtnExit
            // 
            this.BtnExit.BackColor = Color.FromArgb(255, 224, 192);
            this.BtnExit.Location = new Point(1030, 19);
            this.BtnExit.Margin = new Padding(4, 4, 4, 4);
            this.BtnExit.Name = "BtnExit";
            this.BtnExit.Size = new Size(90, 46);
            this.BtnExit.TabIndex = 12;
            this.BtnExit.Text = "終了";
            this.BtnExit.UseVisualStyleBackColor = false;
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Font = new Font("MS UI Gothic", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Label1.Location = new Point(16, 15);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(537, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "MP3タグが設定されていないmp3ファイルの曲名タグに、ファイル名（拡張子は除く）を設定するソフトです。";
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Font = new Font("MS UI Gothic", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Label2.Location = new Point(16, 39);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(532, 13);
            this.Label2.TabIndex = 1;
            this.Label2.Text = "「設定するアーティスト」が空の場合、アーティストは現在の内容が保持されます。（つまり、設定しません）";
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.Font = new Font("MS UI Gothic", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Label3.Location = new Point(16, 63);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(473, 13);
            this.Label3.TabIndex = 2;
            this.Label3.Text = "すでにMP3タグが設定されていたら上書きします。また、ファイルの更新日時は更新されます。";
            // 
            // BtnSet
            // 
            this.BtnSet.BackColor = Color.FromArgb(192, 255, 192);
            this.BtnSet.Font = new Font("MS UI Gothic", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.BtnSet.Location = new Point(879, 89);
            this.BtnSet.Margin = new Padding(4, 4, 4, 4);
            this.BtnSet.Name = "BtnSet";
            this.BtnSet.Size = new Size(152, 80);
            this.BtnSet.TabIndex = 11;
            this.BtnSet.Text = "設定実行";
            this.BtnSet.UseVisualStyleBackColor = false;
            // 
            // BtnCheck
            // 
            this.BtnCheck.BackColor = Color.FromArgb(255, 255, 192);
            this.BtnCheck.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.BtnCheck.Location = new Point(52, 143);
            this.BtnCheck.Margin = new Padding(4, 4, 4, 4);
            this.BtnCheck.Name = "BtnCheck";
            this.BtnCheck.Size = new Size(28, 28);
            this.BtnCheck.TabIndex = 6;
            this.BtnCheck.Text = "レ";
            this.BtnCheck.UseVisualStyleBackColor = false;
            // 
            // BtnClear
            // 
            this.BtnClear.BackColor = Color.FromArgb(255, 255, 192);
            this.BtnClear.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.BtnClear.Location = new Point(79, 143);
            this.BtnClear.Margin = new Padding(4, 4, 4, 4);
            this.BtnClear.Name = "BtnClear";
            this.BtnClear.Size = new Size(28, 28);
            this.BtnClear.TabIndex = 7;
            this.BtnClear.Text = "□";
            this.BtnClear.UseVisualStyleBackColor = false;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new SizeF(8f, 15f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1144, 611);
            this.Controls.Add(this.BtnClear);
            this.Controls.Add(this.BtnCheck);
            this.Controls.Add(this.BtnSet);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.BtnExit);
            this.Controls.Add(this.BtnArtist);
            this.Controls.Add(this.TxtArtist);
            this.Controls.Add(this.SprFiles);
            this.Controls.Add(this.BtnDisp);
            this.Controls.Add(this.TxTFolder);
            this.Controls.Add(this.BtnFolder);
            this.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.Text = "ファイル名からMP3タグを設定するソフト v1.00";
            ((System.ComponentModel.ISupportInitialize)SprFiles).EndInit();
            ((System.ComponentModel.ISupportInitialize)SprFiles_Sheet1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal virtual Button BtnFolder
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnFolder;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnFolder_Click;
                if (_BtnFolder != null)
                {
                    _BtnFolder.Click -= eventHandler;
                }

                _BtnFolder = value;
                if (_BtnFolder != null)
                {
                    _BtnFolder.Click += eventHandler;
                }
            }
        }

        private Button _BtnFolder;

        internal virtual TextBox TxTFolder
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _TxTFolder;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler eventHandler = TxTFolder_KeyDown;
                if (_TxTFolder != null)
                {
                    _TxTFolder.KeyDown -= eventHandler;
                }

                _TxTFolder = value;
                if (_TxTFolder != null)
                {
                    _TxTFolder.KeyDown += eventHandler;
                }
            }
        }

        private TextBox _TxTFolder;

        internal virtual Button BtnDisp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnDisp;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnDisp_Click;
                if (_BtnDisp != null)
                {
                    _BtnDisp.Click -= eventHandler;
                }

                _BtnDisp = value;
                if (_BtnDisp != null)
                {
                    _BtnDisp.Click += eventHandler;
                }
            }
        }

        private Button _BtnDisp;

        internal virtual FarPoint.Win.Spread.RalraNo SprFiles
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _SprFiles;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PreviewKeyDownEventHandler eventHandler = SprFiles_PreviewKeyDown;
                EventHandler eventHandler1 = SprFiles_EditModeOn;
                EventHandler eventHandler2 = SprFiles_EditModeOff;
                KeyEventHandler eventHandler3 = SprFiles_KeyDown;
                if (_SprFiles != null)
                {
                    _SprFiles.PreviewKeyDown -= eventHandler;
                    _SprFiles.EditModeOn -= eventHandler1;
                    _SprFiles.EditModeOff -= eventHandler2;
                    _SprFiles.KeyDown -= eventHandler3;
                }

                _SprFiles = value;
                if (_SprFiles != null)
                {
                    _SprFiles.PreviewKeyDown += eventHandler;
                    _SprFiles.EditModeOn += eventHandler1;
                    _SprFiles.EditModeOff += eventHandler2;
                    _SprFiles.KeyDown += eventHandler3;
                }
            }
        }

        private FarPoint.Win.Spread.RalraNo _SprFiles;

        internal virtual FarPoint.Win.Spread.SheetView SprFiles_Sheet1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _SprFiles_Sheet1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _SprFiles_Sheet1 = value;
            }
        }

        private FarPoint.Win.Spread.SheetView _SprFiles_Sheet1;

        internal virtual TextBox TxtArtist
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _TxtArtist;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler eventHandler = TxtArtist_KeyDown;
                if (_TxtArtist != null)
                {
                    _TxtArtist.KeyDown -= eventHandler;
                }

                _TxtArtist = value;
                if (_TxtArtist != null)
                {
                    _TxtArtist.KeyDown += eventHandler;
                }
            }
        }

        private TextBox _TxtArtist;

        internal virtual Button BtnArtist
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnArtist;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnArtist_Click;
                if (_BtnArtist != null)
                {
                    _BtnArtist.Click -= eventHandler;
                }

                _BtnArtist = value;
                if (_BtnArtist != null)
                {
                    _BtnArtist.Click += eventHandler;
                }
            }
        }

        private Button _BtnArtist;

        internal virtual Button BtnExit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnExit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnExit_Click;
                if (_BtnExit != null)
                {
                    _BtnExit.Click -= eventHandler;
                }

                _BtnExit = value;
                if (_BtnExit != null)
                {
                    _BtnExit.Click += eventHandler;
                }
            }
        }

        private Button _BtnExit;

        internal virtual Label Label1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        private Label _Label1;

        internal virtual Label Label2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Label2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        private Label _Label2;

        internal virtual Label Label3
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Label3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label3 = value;
            }
        }

        private Label _Label3;

        internal virtual Button BtnSet
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnSet;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnSet_Click;
                if (_BtnSet != null)
                {
                    _BtnSet.Click -= eventHandler;
                }

                _BtnSet = value;
                if (_BtnSet != null)
                {
                    _BtnSet.Click += eventHandler;
                }
            }
        }

        private Button _BtnSet;

        internal virtual Button BtnCheck
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnCheck;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnCheck_Click;
                if (_BtnCheck != null)
                {
                    _BtnCheck.Click -= eventHandler;
                }

                _BtnCheck = value;
                if (_BtnCheck != null)
                {
                    _BtnCheck.Click += eventHandler;
                }
            }
        }

        private Button _BtnCheck;

        internal virtual Button BtnClear
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _BtnClear;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BtnClear_Click;
                if (_BtnClear != null)
                {
                    _BtnClear.Click -= eventHandler;
                }

                _BtnClear = value;
                if (_BtnClear != null)
                {
                    _BtnClear.Click += eventHandler;
                }
            }
        }

        private Button _BtnClear;
    }
}
