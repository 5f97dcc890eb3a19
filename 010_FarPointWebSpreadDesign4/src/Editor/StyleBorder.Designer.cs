using System;
using System.Windows.Forms;
using FarPoint.Web.Spread.Design4.Editor;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace FarPoint.Web.Spread.Design4.Editor
{
    internal partial class StyleBorder
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleBorder));
            this.fpWebBrowser1 = new FarPoint.Web.Spread.Design4.FpWebBrowser();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelInside = new System.Windows.Forms.Label();
            this.labelOutline = new System.Windows.Forms.Label();
            this.labelNone = new System.Windows.Forms.Label();
            this.buttonInside = new System.Windows.Forms.Button();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.buttonOutline = new System.Windows.Forms.Button();
            this.buttonNone = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.unitEditor1 = new FarPoint.Web.Spread.Design4.Editor.UnitEditor();
            this.label7 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.fpWebBrowser2 = new FarPoint.Web.Spread.Design4.FpWebBrowser();
            this.colorPicker11 = new FarPoint.Web.Spread.Design4.Editor.ColorPicker1();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonCenter = new System.Windows.Forms.CheckBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonRight = new System.Windows.Forms.CheckBox();
            this.buttonLeft = new System.Windows.Forms.CheckBox();
            this.buttonMiddle = new System.Windows.Forms.CheckBox();
            this.buttonBottom = new System.Windows.Forms.CheckBox();
            this.buttonTop = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // fpWebBrowser1
            // 
            this.fpWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpWebBrowser1.Location = new System.Drawing.Point(0, 0);
            this.fpWebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.fpWebBrowser1.Name = "fpWebBrowser1";
            this.fpWebBrowser1.Size = new System.Drawing.Size(121, 121);
            this.fpWebBrowser1.TabIndex = 0;
            this.fpWebBrowser1.TabStop = false;
            this.fpWebBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.fpWebBrowser1);
            this.panel1.Location = new System.Drawing.Point(47, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(125, 125);
            this.panel1.TabIndex = 6;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelInside);
            this.groupBox1.Controls.Add(this.labelOutline);
            this.groupBox1.Controls.Add(this.labelNone);
            this.groupBox1.Controls.Add(this.buttonInside);
            this.groupBox1.Controls.Add(this.buttonOutline);
            this.groupBox1.Controls.Add(this.buttonNone);
            this.groupBox1.Location = new System.Drawing.Point(19, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(188, 89);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Presets";
            // 
            // labelInside
            // 
            this.labelInside.Location = new System.Drawing.Point(134, 66);
            this.labelInside.Name = "labelInside";
            this.labelInside.Size = new System.Drawing.Size(44, 19);
            this.labelInside.TabIndex = 2;
            this.labelInside.Text = "Inside";
            this.labelInside.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelOutline
            // 
            this.labelOutline.Location = new System.Drawing.Point(74, 66);
            this.labelOutline.Name = "labelOutline";
            this.labelOutline.Size = new System.Drawing.Size(44, 19);
            this.labelOutline.TabIndex = 1;
            this.labelOutline.Text = "Outline";
            this.labelOutline.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelNone
            // 
            this.labelNone.Location = new System.Drawing.Point(14, 66);
            this.labelNone.Name = "labelNone";
            this.labelNone.Size = new System.Drawing.Size(44, 19);
            this.labelNone.TabIndex = 0;
            this.labelNone.Text = "None";
            this.labelNone.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonInside
            // 
            this.buttonInside.ImageIndex = 2;
            this.buttonInside.ImageList = this.imageList2;
            this.buttonInside.Location = new System.Drawing.Point(134, 20);
            this.buttonInside.Name = "buttonInside";
            this.buttonInside.Size = new System.Drawing.Size(44, 39);
            this.buttonInside.TabIndex = 2;
            this.buttonInside.UseVisualStyleBackColor = true;
            this.buttonInside.Click += new System.EventHandler(this.buttonInside_Click);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "10.png");
            this.imageList2.Images.SetKeyName(1, "11.png");
            this.imageList2.Images.SetKeyName(2, "12.png");
            // 
            // buttonOutline
            // 
            this.buttonOutline.ImageIndex = 1;
            this.buttonOutline.ImageList = this.imageList2;
            this.buttonOutline.Location = new System.Drawing.Point(74, 20);
            this.buttonOutline.Name = "buttonOutline";
            this.buttonOutline.Size = new System.Drawing.Size(44, 39);
            this.buttonOutline.TabIndex = 1;
            this.buttonOutline.UseVisualStyleBackColor = true;
            this.buttonOutline.Click += new System.EventHandler(this.buttonOutline_Click);
            // 
            // buttonNone
            // 
            this.buttonNone.ImageIndex = 0;
            this.buttonNone.ImageList = this.imageList2;
            this.buttonNone.Location = new System.Drawing.Point(14, 20);
            this.buttonNone.Name = "buttonNone";
            this.buttonNone.Size = new System.Drawing.Size(44, 39);
            this.buttonNone.TabIndex = 0;
            this.buttonNone.UseVisualStyleBackColor = true;
            this.buttonNone.Click += new System.EventHandler(this.buttonNone_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.unitEditor1);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.panel2);
            this.groupBox2.Controls.Add(this.colorPicker11);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(213, 13);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 288);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Line";
            // 
            // unitEditor1
            // 
            this.unitEditor1.ExcludeUnit = new string[] {
        "%",
        "pt",
        "pc",
        "in",
        "mm",
        "cm",
        "em",
        "ex"};
            this.unitEditor1.FallbackValue = "medium";
            this.unitEditor1.IncludeValue = new string[] {
        "thin",
        "medium",
        "thick"};
            this.unitEditor1.Location = new System.Drawing.Point(12, 201);
            this.unitEditor1.Margin = new System.Windows.Forms.Padding(4);
            this.unitEditor1.Name = "unitEditor1";
            this.unitEditor1.Size = new System.Drawing.Size(178, 26);
            this.unitEditor1.TabIndex = 1;
            this.unitEditor1.Value.Value = "medium";
            this.unitEditor1.ValueChanged += new System.EventHandler(this.unitEditor1_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 184);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Width:";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.fpWebBrowser2);
            this.panel2.Location = new System.Drawing.Point(10, 32);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(180, 149);
            this.panel2.TabIndex = 0;
            // 
            // fpWebBrowser2
            // 
            this.fpWebBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fpWebBrowser2.Location = new System.Drawing.Point(0, 0);
            this.fpWebBrowser2.MinimumSize = new System.Drawing.Size(20, 20);
            this.fpWebBrowser2.Name = "fpWebBrowser2";
            this.fpWebBrowser2.Size = new System.Drawing.Size(176, 145);
            this.fpWebBrowser2.TabIndex = 0;
            this.fpWebBrowser2.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser2_DocumentCompleted);
            // 
            // colorPicker11
            // 
            this.colorPicker11.Color = System.Drawing.Color.Black;
            this.colorPicker11.HasValue = true;
            this.colorPicker11.Location = new System.Drawing.Point(10, 249);
            this.colorPicker11.Margin = new System.Windows.Forms.Padding(4);
            this.colorPicker11.Name = "colorPicker11";
            this.colorPicker11.Padding = new System.Windows.Forms.Padding(2);
            this.colorPicker11.Size = new System.Drawing.Size(184, 33);
            this.colorPicker11.TabIndex = 2;
            this.colorPicker11.ColorChanged += new System.EventHandler(this.colorPicker11_ColorChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 230);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Color:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Style:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonCenter);
            this.groupBox3.Controls.Add(this.buttonRight);
            this.groupBox3.Controls.Add(this.buttonLeft);
            this.groupBox3.Controls.Add(this.buttonMiddle);
            this.groupBox3.Controls.Add(this.buttonBottom);
            this.groupBox3.Controls.Add(this.buttonTop);
            this.groupBox3.Controls.Add(this.panel1);
            this.groupBox3.Location = new System.Drawing.Point(20, 108);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(187, 193);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Border";
            // 
            // buttonCenter
            // 
            this.buttonCenter.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonCenter.ImageIndex = 4;
            this.buttonCenter.ImageList = this.imageList1;
            this.buttonCenter.Location = new System.Drawing.Point(98, 154);
            this.buttonCenter.Name = "buttonCenter";
            this.buttonCenter.Size = new System.Drawing.Size(23, 23);
            this.buttonCenter.TabIndex = 4;
            this.buttonCenter.UseVisualStyleBackColor = true;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "4.png");
            this.imageList1.Images.SetKeyName(1, "5.png");
            this.imageList1.Images.SetKeyName(2, "6.png");
            this.imageList1.Images.SetKeyName(3, "7.png");
            this.imageList1.Images.SetKeyName(4, "8.png");
            this.imageList1.Images.SetKeyName(5, "9.png");
            // 
            // buttonRight
            // 
            this.buttonRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonRight.ImageIndex = 5;
            this.buttonRight.ImageList = this.imageList1;
            this.buttonRight.Location = new System.Drawing.Point(149, 154);
            this.buttonRight.Name = "buttonRight";
            this.buttonRight.Size = new System.Drawing.Size(23, 23);
            this.buttonRight.TabIndex = 5;
            this.buttonRight.UseVisualStyleBackColor = true;
            // 
            // buttonLeft
            // 
            this.buttonLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonLeft.ImageIndex = 3;
            this.buttonLeft.ImageList = this.imageList1;
            this.buttonLeft.Location = new System.Drawing.Point(47, 154);
            this.buttonLeft.Name = "buttonLeft";
            this.buttonLeft.Size = new System.Drawing.Size(23, 23);
            this.buttonLeft.TabIndex = 3;
            this.buttonLeft.UseVisualStyleBackColor = true;
            // 
            // buttonMiddle
            // 
            this.buttonMiddle.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonMiddle.ImageIndex = 1;
            this.buttonMiddle.ImageList = this.imageList1;
            this.buttonMiddle.Location = new System.Drawing.Point(18, 73);
            this.buttonMiddle.Name = "buttonMiddle";
            this.buttonMiddle.Size = new System.Drawing.Size(23, 23);
            this.buttonMiddle.TabIndex = 1;
            this.buttonMiddle.UseVisualStyleBackColor = true;
            // 
            // buttonBottom
            // 
            this.buttonBottom.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonBottom.ImageIndex = 2;
            this.buttonBottom.ImageList = this.imageList1;
            this.buttonBottom.Location = new System.Drawing.Point(18, 123);
            this.buttonBottom.Name = "buttonBottom";
            this.buttonBottom.Size = new System.Drawing.Size(23, 23);
            this.buttonBottom.TabIndex = 2;
            this.buttonBottom.UseVisualStyleBackColor = true;
            // 
            // buttonTop
            // 
            this.buttonTop.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonTop.ImageIndex = 0;
            this.buttonTop.ImageList = this.imageList1;
            this.buttonTop.Location = new System.Drawing.Point(18, 23);
            this.buttonTop.Name = "buttonTop";
            this.buttonTop.Size = new System.Drawing.Size(23, 23);
            this.buttonTop.TabIndex = 0;
            this.buttonTop.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(19, 308);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(394, 47);
            this.label3.TabIndex = 3;
            this.label3.Text = "Set the border by using one of the presets or the individual border side buttons " +
                "after choosing a line style and color.";
            // 
            // StyleBorder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "StyleBorder";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(432, 365);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private FpWebBrowser fpWebBrowser1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonInside;
        private System.Windows.Forms.Button buttonOutline;
        private System.Windows.Forms.Button buttonNone;
        private System.Windows.Forms.GroupBox groupBox2;
        private ColorPicker1 colorPicker11;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private UnitEditor unitEditor1;
        private System.Windows.Forms.Label label7;
        private FpWebBrowser fpWebBrowser2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox buttonCenter;
        private System.Windows.Forms.CheckBox buttonRight;
        private System.Windows.Forms.CheckBox buttonLeft;
        private System.Windows.Forms.CheckBox buttonMiddle;
        private System.Windows.Forms.CheckBox buttonBottom;
        private System.Windows.Forms.CheckBox buttonTop;
        private ImageList imageList1;
        private ImageList imageList2;
        private Label labelOutline;
        private Label labelNone;
        private Label labelInside;
        private Label label3;
    }
}
