/*
 * A WinForms control for viewing and editing a DateTimeFormatInfo in a property grid. A split
 * button sets what the grid holds: clicking the button itself or choosing "None" clears it, and
 * the other two menu items load a copy of the invariant or the current culture's format. The
 * DateTimeFormat property reads and writes the grid's selected object directly, so callers always
 * get back whatever the grid is editing at that moment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FarPoint.Web.Spread.Design4.Editor
{
    internal class DateTimeFormatEditor : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PropertyGrid pgDateTimeFormat;
        private System.Windows.Forms.ToolStripMenuItem noneToolStripMenuItem;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonReset;
        private System.Windows.Forms.ToolStripMenuItem invariantInfoCultureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem currentCultureToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        public DateTimeFormatEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter uses an "as" cast, so it returns null when the grid holds nothing or holds an
        /// object that is not a DateTimeFormatInfo.
        /// </summary>
        public System.Globalization.DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                return this.pgDateTimeFormat.SelectedObject as System.Globalization.DateTimeFormatInfo;
            }
            set
            {
                this.pgDateTimeFormat.SelectedObject = value;
            }
        }

        /// <summary>
        /// The main part of the split button does the same as the "None" menu item: it leaves the
        /// grid empty.
        /// </summary>
        private void toolStripSplitButtonReset_ButtonClick(object sender, EventArgs e)
        {
            this.pgDateTimeFormat.SelectedObject = null;
        }

        private void noneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.pgDateTimeFormat.SelectedObject = null;
        }

        private void invariantInfoCultureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The clone is writable even though InvariantInfo is read-only, so property edits in
            // the grid can succeed.
            this.pgDateTimeFormat.SelectedObject = System.Globalization.DateTimeFormatInfo.InvariantInfo.Clone() as System.Globalization.DateTimeFormatInfo;
        }

        private void currentCultureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The current culture's format is also cloned, so grid edits change only the copy and
            // never the format the running thread uses.
            this.pgDateTimeFormat.SelectedObject = System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone() as System.Globalization.DateTimeFormatInfo;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeFormatEditor));
            this.pgDateTimeFormat = new System.Windows.Forms.PropertyGrid();
            this.noneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSplitButtonReset = new System.Windows.Forms.ToolStripSplitButton();
            this.invariantInfoCultureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.currentCultureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pgDateTimeFormat
            // 
            this.pgDateTimeFormat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgDateTimeFormat.HelpVisible = false;
            this.pgDateTimeFormat.Location = new System.Drawing.Point(0, 25);
            this.pgDateTimeFormat.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pgDateTimeFormat.Name = "pgDateTimeFormat";
            this.pgDateTimeFormat.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.pgDateTimeFormat.Size = new System.Drawing.Size(333, 258);
            this.pgDateTimeFormat.TabIndex = 1;
            this.pgDateTimeFormat.ToolbarVisible = false;
            // 
            // noneToolStripMenuItem
            // 
            this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            this.noneToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.noneToolStripMenuItem.Text = "None";
            this.noneToolStripMenuItem.Click += new System.EventHandler(this.noneToolStripMenuItem_Click);
            // 
            // toolStripSplitButtonReset
            // 
            this.toolStripSplitButtonReset.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSplitButtonReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripSplitButtonReset.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.noneToolStripMenuItem,
            this.invariantInfoCultureToolStripMenuItem,
            this.currentCultureToolStripMenuItem});
            this.toolStripSplitButtonReset.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButtonReset.Image")));
            this.toolStripSplitButtonReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonReset.Name = "toolStripSplitButtonReset";
            this.toolStripSplitButtonReset.Size = new System.Drawing.Size(61, 22);
            this.toolStripSplitButtonReset.Text = "Reset";
            this.toolStripSplitButtonReset.ButtonClick += new System.EventHandler(this.toolStripSplitButtonReset_ButtonClick);
            // 
            // invariantInfoCultureToolStripMenuItem
            // 
            this.invariantInfoCultureToolStripMenuItem.Name = "invariantInfoCultureToolStripMenuItem";
            this.invariantInfoCultureToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.invariantInfoCultureToolStripMenuItem.Text = "InvariantInfo Culture";
            this.invariantInfoCultureToolStripMenuItem.Click += new System.EventHandler(this.invariantInfoCultureToolStripMenuItem_Click);
            // 
            // currentCultureToolStripMenuItem
            // 
            this.currentCultureToolStripMenuItem.Name = "currentCultureToolStripMenuItem";
            this.currentCultureToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.currentCultureToolStripMenuItem.Text = "Current Culture";
            this.currentCultureToolStripMenuItem.Click += new System.EventHandler(this.currentCultureToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripSeparator1,
            this.toolStripSplitButtonReset});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(333, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(119, 22);
            this.toolStripLabel1.Text = "DateTimeFormat";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // DateTimeFormatEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pgDateTimeFormat);
            this.Controls.Add(this.toolStrip1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "DateTimeFormatEditor";
            this.Size = new System.Drawing.Size(333, 283);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
