using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.Spreadsheet.Imaging;

using HexagonFixed = global::ColorHexagon;

namespace FarPoint.Win.Spread.Dialogs
{
    using GrapeCity.Spreadsheet;

    partial class MoreColors
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlPreviewColor = new System.Windows.Forms.Panel();
            this.lblNew = new System.Windows.Forms.Label();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabStandard = new System.Windows.Forms.TabPage();
            this.lblColors = new System.Windows.Forms.Label();
            this.colorHexagon1 = new HexagonFixed();
            this.tabCustom = new System.Windows.Forms.TabPage();
            this.pnlHueSat = new HueSatPanel(this, false);
            this.pnlArrow = new ArrowPanel(this);
            this.lblColors2 = new System.Windows.Forms.Label();
            this.lblColorModel = new System.Windows.Forms.Label();
            this.lblRedHue = new System.Windows.Forms.Label();
            this.lblGreenSat = new System.Windows.Forms.Label();
            this.lblBlueLum = new System.Windows.Forms.Label();
            this.lblHex = new System.Windows.Forms.Label();
            this.cmbColorModel = new System.Windows.Forms.ComboBox();
            this.numRedHue = new System.Windows.Forms.NumericUpDown();
            this.numGreenSat = new System.Windows.Forms.NumericUpDown();
            this.numBlueLum = new System.Windows.Forms.NumericUpDown();
            this.txtHex = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl1.SuspendLayout();
            this.tabStandard.SuspendLayout();
            this.tabCustom.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRedHue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGreenSat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBlueLum)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(470, 6);
            this.btnOK.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 16;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(470, 35);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlPreviewColor
            // 
            this.pnlPreviewColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPreviewColor.BorderStyle = BorderStyle.FixedSingle;
            this.pnlPreviewColor.Location = new System.Drawing.Point(473, 400);
            this.pnlPreviewColor.Name = "pnlPreviewColor";
            this.pnlPreviewColor.Size = new System.Drawing.Size(68, 68);
            this.pnlPreviewColor.Margin = new System.Windows.Forms.Padding(10, 3, 12, 3);
            this.pnlPreviewColor.Paint += new System.Windows.Forms.PaintEventHandler(this.HuePanel_Paint);
            // 
            // lblNew
            // 
            this.lblNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.lblNew.AutoSize = true;
            this.lblNew.Name = "lblNew";
            this.lblNew.Text = "New";
            this.lblNew.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCurrent
            // 
            this.lblCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.lblCurrent.TextAlign = ContentAlignment.MiddleCenter;
            this.lblCurrent.AutoSize = true;
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(68, 17);
            this.lblCurrent.Text = "Current";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabStandard);
            this.tabControl1.Controls.Add(this.tabCustom);
            this.tabControl1.Location = new System.Drawing.Point(6, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(455, 485);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.TabIndex = 5;
            // 
            // tabStandard
            // 
            this.tabStandard.Controls.Add(this.tableLayoutPanel4);
            this.tabStandard.Location = new System.Drawing.Point(4, 24);
            this.tabStandard.Name = "tabStandard";
            this.tabStandard.Padding = new System.Windows.Forms.Padding(3);
            this.tabStandard.Size = new System.Drawing.Size(447, 457);
            this.tabStandard.TabIndex = 0;
            this.tabStandard.Text = "Standard";
            this.tabStandard.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(lblColors, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.colorHexagon1, 0, 1);
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
            // 
            // lblColors
            //
            lblColors.Dock = DockStyle.Left;
            lblColors.TextAlign = ContentAlignment.MiddleLeft;
            this.lblColors.AutoSize = true;
            this.lblColors.Name = "lblColors";
            this.lblColors.TabIndex = 1;
            this.lblColors.Text = "&Colors:";
            // 
            // colorHexagon1
            // 
            this.colorHexagon1.Dock = DockStyle.Fill;
            this.colorHexagon1.Location = new System.Drawing.Point(0, 20);
            this.colorHexagon1.Name = "colorHexagon1";
            this.colorHexagon1.Color = System.Drawing.Color.Empty;
            this.colorHexagon1.Size = new System.Drawing.Size(150, 150);
            this.colorHexagon1.TabIndex = 1;
            this.colorHexagon1.Text = "colorHexagon1";
            this.colorHexagon1.QueryValue += new QueryValueHandler(colorHexagon1_QueryValue);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(lblColors2, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.pnlHueSat, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.pnlArrow, 2, 1);
            this.tableLayoutPanel2.SetColumnSpan(this.pnlHueSat, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblColorModel, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.cmbColorModel, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblRedHue, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.numRedHue, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.lblGreenSat, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.numGreenSat, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.lblBlueLum, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.numBlueLum, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.lblHex, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.txtHex, 1, 6);
            this.tableLayoutPanel2.RowCount = 7;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            // 
            // tabCustom
            // 
            this.tabCustom.Controls.Add(this.tableLayoutPanel2);
            this.tabCustom.Location = new System.Drawing.Point(4, 24);
            this.tabCustom.Name = "tabCustom";
            this.tabCustom.Padding = new System.Windows.Forms.Padding(3);
            this.tabCustom.Size = new System.Drawing.Size(447, 457);
            this.tabCustom.TabIndex = 2;
            this.tabCustom.Text = "Custom";
            this.tabCustom.UseVisualStyleBackColor = true;
            // 
            // pnlArrow
            // 
            this.pnlArrow.Dock = DockStyle.Right;
            this.pnlArrow.Location = new System.Drawing.Point(415, 18);
            this.pnlArrow.Name = "pnlArrow";
            this.pnlArrow.Size = new System.Drawing.Size(25, 304);
            this.pnlArrow.TabIndex = 5;
            // 
            // pnlHueSat
            // 
            this.pnlHueSat.Dock = DockStyle.Fill;
            this.pnlHueSat.Location = new System.Drawing.Point(6, 23);
            this.pnlHueSat.Name = "pnlHueSat";
            this.pnlHueSat.Size = new System.Drawing.Size(398, 294);
            this.pnlHueSat.TabIndex = 4;
            // 
            // lblColors2
            // 
            this.lblColors2.Dock = DockStyle.Left;
            this.lblColors2.AutoSize = true;
            this.lblColors2.Location = new System.Drawing.Point(5, 0);
            this.lblColors2.Name = "lblColors2";
            this.lblColors2.TabIndex = 3;
            this.lblColors2.Text = "&Colors:";
            this.lblColors2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblColorModel
            // 
            this.lblColorModel.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblColorModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblColorModel.AutoSize = true;
            this.lblColorModel.Location = new System.Drawing.Point(6, 326);
            this.lblColorModel.Name = "lblColorModel";
            this.lblColorModel.TabIndex = 6;
            this.lblColorModel.Text = "Color mo&del:";
            // 
            // lblRedHue
            //
            lblRedHue.Dock = DockStyle.Left;
            lblRedHue.TextAlign = ContentAlignment.MiddleLeft;
            this.lblRedHue.AutoSize = true;
            this.lblRedHue.Location = new System.Drawing.Point(6, 351);
            this.lblRedHue.Name = "lblRedHue";
            this.lblRedHue.TabIndex = 8;
            this.lblRedHue.Text = "&Red";
            // 
            // lblGreenSat
            // 
            this.lblGreenSat.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblGreenSat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblGreenSat.AutoSize = true;
            this.lblGreenSat.Location = new System.Drawing.Point(6, 377);
            this.lblGreenSat.Name = "lblGreenSat";
            this.lblGreenSat.TabIndex = 10;
            this.lblGreenSat.Text = "&Green";
            // 
            // lblBlueLum
            // 
            this.lblBlueLum.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblBlueLum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBlueLum.AutoSize = true;
            this.lblBlueLum.Location = new System.Drawing.Point(6, 403);
            this.lblBlueLum.Name = "lblBlueLum";
            this.lblBlueLum.TabIndex = 12;
            this.lblBlueLum.Text = "&Blue";
            // 
            // lblHex
            // 
            this.lblHex.Dock = DockStyle.Left;            
            this.lblHex.TextAlign = ContentAlignment.MiddleLeft;
            this.lblHex.AutoSize = true;
            this.lblHex.Location = new System.Drawing.Point(6, 430);
            this.lblHex.Name = "lblHex";
            this.lblHex.TabIndex = 14;
            this.lblHex.Text = "&Hex:";
            // 
            // cmbColorModel
            // 
            this.cmbColorModel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbColorModel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbColorModel.FormattingEnabled = true;
            this.cmbColorModel.Items.AddRange(new object[] {
            "RGB",
            "HSL"});
            this.cmbColorModel.Location = new System.Drawing.Point(100, 323);
            this.cmbColorModel.Name = "cmbColorModel";
            this.cmbColorModel.Size = new System.Drawing.Size(87, 23);
            this.cmbColorModel.TabIndex = 7;
            this.cmbColorModel.SelectedIndexChanged += new System.EventHandler(this.cmbColorModel_SelectedIndexChanged);
            // 
            // numRedHue
            // 
            this.numRedHue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numRedHue.Location = new System.Drawing.Point(100, 349);
            this.numRedHue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numRedHue.Name = "numRedHue";
            this.numRedHue.Size = new System.Drawing.Size(44, 23);
            this.numRedHue.TabIndex = 9;
            this.numRedHue.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numRedHue.ValueChanged += new System.EventHandler(this.SpinVert_ValueChanged);
            // 
            // numGreenSat
            // 
            this.numGreenSat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numGreenSat.Location = new System.Drawing.Point(100, 375);
            this.numGreenSat.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numGreenSat.Name = "numGreenSat";
            this.numGreenSat.Size = new System.Drawing.Size(44, 23);
            this.numGreenSat.TabIndex = 11;
            this.numGreenSat.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numGreenSat.ValueChanged += new System.EventHandler(this.SpinVert_ValueChanged);
            // 
            // numBlueLum
            // 
            this.numBlueLum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numBlueLum.Location = new System.Drawing.Point(100, 401);
            this.numBlueLum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numBlueLum.Name = "numBlueLum";
            this.numBlueLum.Size = new System.Drawing.Size(44, 23);
            this.numBlueLum.TabIndex = 13;
            this.numBlueLum.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numBlueLum.ValueChanged += new System.EventHandler(this.SpinVert_ValueChanged);
            // 
            // txtHex
            // 
            this.txtHex.Name = "txtHex";
            this.txtHex.Size = new System.Drawing.Size(56, 23);
            this.txtHex.TabIndex = 15;
            this.txtHex.Text = "#000000";
            this.txtHex.Validating += new System.ComponentModel.CancelEventHandler(this.txtHex_Validating);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblNew, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.pnlPreviewColor, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblCurrent, 1, 5);
            this.tableLayoutPanel1.SetRowSpan(this.tabControl1, 6);
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(9);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(325, 360);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimumSize = new Size(325, 360);
            this.Name = "MoreColors";
            this.Text = "Colors";
            this.Load += new System.EventHandler(this.cmbColorModel_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabStandard.ResumeLayout(false);
            this.tabCustom.ResumeLayout(false);
            this.tabCustom.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numRedHue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numGreenSat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBlueLum)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        void colorHexagon1_QueryValue(object sender, QueryValueEventArgs e)
        {
            System.Drawing.Color cl = (System.Drawing.Color)e.Result;
            SetColor(GrapeCity.Spreadsheet.Color.FromArgb(cl.ToArgb()));
        }

        internal Rectangle HexagonRectangle(int index, int cxEdge)
        {
            return colorHexagon1.GetHexagonBounds(index, cxEdge);
        }

        #region Controls

        Button btnOK;
        Button btnCancel;
        Panel pnlPreviewColor;
        Label lblNew;
        Label lblCurrent;

        TabControl tabControl1;
        TabPage tabStandard;
        Label lblColors;
        HexagonFixed colorHexagon1;

        TabPage tabCustom;
        Label lblColors2;
        HueSatPanel pnlHueSat;
        ArrowPanel pnlArrow;
        Label lblColorModel;
        Label lblRedHue;
        Label lblGreenSat;
        Label lblBlueLum;
        Label lblHex;
        ComboBox cmbColorModel;
        TableLayoutPanel tableLayoutPanel2;

        // controls 

        NumericUpDown numRedHue, numGreenSat, numBlueLum;
        TextBox txtHex;
        TableLayoutPanel tableLayoutPanel1;
        TableLayoutPanel tableLayoutPanel4;

        #endregion

        #region Panel Classes

        sealed class ArrowPanel : Panel
        {
            private MoreColors _club;
            private bool _clickedFg;

            public ArrowPanel(MoreColors clubForm)
            {
                _club = clubForm;

                this.SetStyle(ControlStyles.UserPaint |
                   ControlStyles.Selectable | ControlStyles.UserMouse |
                   ControlStyles.AllPaintingInWmPaint |
                  ControlStyles.OptimizedDoubleBuffer,
                  true);

                this.TabStop = true;
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                Invalidate();
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);
                Invalidate();
            }

            void buildHueArrow(Graphics p_g)
            {
                Rectangle bounds = this.ClientRectangle;
                bounds.Inflate(0, -5);
                bounds.Width = 12;
                MoreColors club = (MoreColors)this.FindForm();

                float h = club._h * 360;
                float s = club._s;
                int x = bounds.X;
                int xw = bounds.Right;
                int y = bounds.Y;
                int yh = bounds.Bottom - 1;
                float dy = yh - y;
                for (int yc = y; yc <= yh; yc++)
                {
                    float l;
                    l = 1.0f - (yc - y) / dy;
                    HslColor hslc = new HslColor(h, s, l);
                    Pen p = new Pen(System.Drawing.Color.FromArgb(hslc.ToArgb()));
                    p_g.DrawLine(p, x, yc, xw, yc);
                    p.Dispose();
                }
            }

            protected override void OnPaint(PaintEventArgs pe)
            {
                Graphics g = pe.Graphics;

                buildHueArrow(g);

                // Arrow
                bool focus = this.ContainsFocus;
                int top = _club.SliderTop;
                var arrow = new PointF[] {
                        new PointF(15, top),
                        new PointF(22, top - 5),
                        new PointF(22, top + 5)
                    };
                g.FillPolygon(focus ? Brushes.Black : Brushes.Gray, arrow);
                if (!focus)
                {
                    arrow[1].X--;
                    arrow[1].Y++;
                    arrow[2].X--;
                    arrow[2].Y--;
                    g.DrawPolygon(Pens.Black, arrow);
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                if (_clickedFg)
                    _club.ColorLuminosity = getColorLuminosity(e.Y);
            }

            float getColorLuminosity(int y)
            {
                int sliderTop = _club.HueSatSpan;

                y -= PNL_SLIDERWIDTH;
                y = Math.Min(Math.Max(0, y), sliderTop);

                return 1.0f - (float)y / (float)sliderTop;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Y >= PNL_SLIDERWIDTH && e.Y + PNL_SLIDERWIDTH <= this.Height)
                {
                    _clickedFg = true;

                    // move
                    _club.ColorLuminosity = getColorLuminosity(e.Y);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                _clickedFg = false;
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((keyData & Keys.Alt) == 0)
                {
                    int dinc = 0;
                    switch (keyData & Keys.KeyCode)
                    {
                        case Keys.Left:
                        case Keys.Up:
                            dinc = -1;
                            break;
                        case Keys.Right:
                        case Keys.Down:
                            dinc = 1;
                            break;
                    }

                    if (dinc != 0)
                    {
                        int maxY = this.Height - PNL_SLIDERWIDTH - 1;
                        int lastY = _club.SliderTop + dinc;
                        float oldLum = _club.ColorLuminosity;
                        float newLum = oldLum;
                        while (lastY >= PNL_SLIDERWIDTH && lastY <= maxY && newLum == oldLum)
                        {
                            newLum = _club.QuantizeComponent(getColorLuminosity(lastY));
                            lastY += dinc;
                        }
                        if (newLum != oldLum)
                            _club.ColorLuminosity = newLum;
                        return true;
                    }
                }
                return base.ProcessDialogKey(keyData);
            }
        }

        sealed class HueSatPanel : Panel
        {
            MoreColors _club;
            bool _clickFg;
            /// <summary>
            /// map of the Hue/Saturation axes to separate controls
            /// X=Hue, Y=Saturation
            /// </summary>
            public HueSatPanel(MoreColors clubForm, bool isLocal)
            {
                _club = clubForm;
                _localBox = isLocal;
                this.SetStyle(ControlStyles.UserPaint |
                   ControlStyles.AllPaintingInWmPaint |
                  ControlStyles.OptimizedDoubleBuffer,
                  true);
                this.SetStyle(ControlStyles.Selectable | ControlStyles.UserMouse, true);

                if (!_localBox)
                {
                    // real tab stop
                    this.TabStop = true;

                    var hsLocal = new HueSatPanel(clubForm, true);

                    this.Controls.Add(hsLocal);
                    hsLocal.Dock = DockStyle.Fill;

                }
            }

            bool _localBox;

            protected override void OnPaintBackground(PaintEventArgs pevent)
            {
                // the gradient layer paints its whole surface itself
                if (_localBox)
                {
                    base.OnPaintBackground(pevent);
                }
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                if (_localBox)
                {
                    this.Invalidate();
                    this.Parent.Focus();
                }
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);

                if (_localBox == false)
                    this.Invalidate();
            }

            protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
            {
                base.OnMouseDown(e);
                _clickFg = true;
                UpdateFromMouse(e);
            }

            protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (_clickFg)
                {
                    UpdateFromMouse(e);
                }
            }
            protected override bool ProcessDialogKey(Keys keyData)
            {
                if ((keyData & Keys.Alt) == 0)
                {
                    int dx = 0, dy = 0;
                    switch (keyData & Keys.KeyCode)
                    {
                        case Keys.Up:
                            dy = -1;
                            break;
                        case Keys.Down:
                            dy = 1;
                            break;
                        case Keys.Left:
                            dx = -1;
                            break;
                        case Keys.Right:
                            dx = 1;
                            break;
                    }

                    if (dy != 0)
                    {
                        int h = this.Height - 1;
                        int sx, oy;
                        GetCenterPoint(out sx, out oy);
                        oy += dy;
                        float sat = _club.ColorSaturation;
                        float new_sat = sat;
                        while (oy >= 0 && oy <= h && new_sat == sat)
                        {
                            new_sat = _club.QuantizeComponent(getColorSaturation(oy));
                            oy += dy;
                        }
                        if (new_sat != sat)
                            _club.ColorSaturation = new_sat;
                        return true;
                    }

                    if (dx != 0)
                    {
                        int w = this.Width - 1;
                        int ox, sy;
                        GetCenterPoint(out ox, out sy);
                        ox += dx;
                        float hue = _club.ColorHue;
                        float new_hue = hue;
                        while (ox >= 0 && ox <= w && new_hue == hue)
                        {
                            new_hue = _club.QuantizeComponent(getColorHue(ox));
                            ox += dx;
                        }
                        if (new_hue != hue)
                            _club.ColorHue = new_hue;
                        return true;
                    }
                }
                return base.ProcessDialogKey(keyData);
            }

            float getColorHue(int x)
            {
                int maxWidth = this.Width - 1;

                return (float)Math.Min(Math.Max(x, 0), maxWidth) / (float)maxWidth;
            }

            float getColorSaturation(int y)
            {
                int maxHeight = this.Height - 1;

                return 1.0f - (float)Math.Min(Math.Max(y, 0), maxHeight) / (float)maxHeight;
            }

            void UpdateFromMouse(System.Windows.Forms.MouseEventArgs e)
            {
                float hue = getColorHue(e.X);
                float sat = getColorSaturation(e.Y);

                if (_club.ColorHue != hue || _club.ColorSaturation != sat)
                {
                    _club.ColorHue = hue;
                    _club.ColorSaturation = sat;
                    _club.RefreshControls(true);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                _clickFg = false;
            }


            /// <summary>
            /// Use the Component Model of Hue and Saturations to get the current point
            /// Take into calculation an edge that can be either included or not
            /// depending on how you look at it
            /// </summary>
            /// <param name="nInclineW"></param>
            void GetCenterPoint(out int nInclineW, out int nInclineH)
            {
                Rectangle bounds = this.ClientRectangle;

                nInclineW = (int)Math.Round((_club._h * (bounds.Width - 1)), MidpointRounding.AwayFromZero);
                int h = bounds.Height - 1;
                nInclineH = h - (int)Math.Round(_club._s * h, MidpointRounding.AwayFromZero);
            }

            protected override void OnPaint(PaintEventArgs pe)
            {
                Rectangle bounds = this.ClientRectangle;
                Graphics g = pe.Graphics;

                if (_localBox)
                {
                    // Paint internal circle
                    Brush fBrush = (this.Parent.ContainsFocus ? Brushes.Black : Brushes.White);
                    int x;
                    int y;
                    GetCenterPoint(out x, out y);

                    // Simulate circle at the point with four small bars
                    g.FillRectangle(fBrush, x - 5 - 4, y - 1, 5, 3);// left
                    g.FillRectangle(fBrush, x + 5, y - 1, 5, 3);// right
                    g.FillRectangle(fBrush, x - 1, y - 5 - 4, 3, 5);// top
                    g.FillRectangle(fBrush, x - 1, y + 5 + 0, 3, 5);// bottom
                }
                else
                {
                    int y = bounds.Y;
                    int yh = bounds.Bottom;

                    int x = bounds.X;
                    int xw = bounds.Right - 1;

                    float dx = xw - x;

                    for (int xc = x; xc <= xw; xc++)
                    {
                        float h = (xc - x) * 360 / dx;
                        HslColor hslc =
                            new HslColor(h, 1.0f, 0.5f);

                        HslColor hslc_2 =
                            new HslColor(h, 0.0f, 0.5f);

                        var lBrush =
                            new System.Drawing.Drawing2D.LinearGradientBrush(
                            new Point(xc, y),
                            new Point(xc, yh),
                            System.Drawing.Color.FromArgb(hslc.ToArgb()),
                            System.Drawing.Color.FromArgb(hslc_2.ToArgb()));

                        var linePen = new Pen(lBrush);

                        // finally draw gradient color line
                        g.DrawLine(
                            linePen,
                            xc, y, xc, yh);

                        linePen.Dispose(); lBrush.Dispose();
                    }
                }
            }
        }
        #endregion
    }
}
