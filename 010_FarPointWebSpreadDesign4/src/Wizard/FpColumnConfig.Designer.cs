using System.Web.UI.Design;
using System.Windows.Forms;
using FarPoint.Web.Spread.Model;
namespace FarPoint.Web.Spread.Design4.Wizard
{
    partial class FpColumnConfig
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStripLabel Columns;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton addButton;
        private System.Windows.Forms.ToolStripButton insertButton2;
        private System.Windows.Forms.ToolStripButton removeButton3;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.CheckBox ckbCellTypes;
        private DataGridViewCheckBoxColumn Display;
        private DataGridViewTextBoxColumn ColumnName;
        private DataGridViewComboBoxColumn DataField;
        private DataGridViewComboBoxColumn CellType;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel tslbNote;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FpColumnConfig));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.Columns = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addButton = new System.Windows.Forms.ToolStripButton();
            this.insertButton2 = new System.Windows.Forms.ToolStripButton();
            this.removeButton3 = new System.Windows.Forms.ToolStripButton();
            this.tslbNote = new System.Windows.Forms.ToolStripLabel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Display = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataField = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.CellType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ckbCellTypes = new System.Windows.Forms.CheckBox(); 
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackColor = System.Drawing.Color.White;
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.Columns,
            this.toolStripSeparator1,
            this.addButton,
            this.insertButton2,
            this.removeButton3,this.tslbNote });
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(330, 28);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // Columns
            // 
            this.Columns.Name = "Columns";
            this.Columns.Size = new System.Drawing.Size(47, 25);
            this.Columns.Text = "Columns";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
            // 
            // addButton
            // 
            this.addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addButton.Image = ((System.Drawing.Image)(resources.GetObject("addButton.Image")));
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(23, 25);
            this.addButton.Text = "AddColumn";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // insertButton2
            // 
            this.insertButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.insertButton2.Image = ((System.Drawing.Image)(resources.GetObject("insertButton2.Image")));
            this.insertButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.insertButton2.Name = "insertButton2";
            this.insertButton2.Size = new System.Drawing.Size(23, 25);
            this.insertButton2.Text = "InsertColumn";
            this.insertButton2.Click += new System.EventHandler(this.insertButton2_Click);
            // 
            // removeButton3
            // 
            this.removeButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.removeButton3.Image = ((System.Drawing.Image)(resources.GetObject("removeButton3.Image")));
            this.removeButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeButton3.Name = "removeButton3";
            this.removeButton3.Size = new System.Drawing.Size(23, 25);
            this.removeButton3.Text = "RemoveColumn";
            this.removeButton3.Click += new System.EventHandler(this.removeButton3_Click);
            // 
            // tslbNote
            // 
            this.tslbNote.ActiveLinkColor = System.Drawing.Color.Red;
            this.tslbNote.BackColor = System.Drawing.Color.Yellow;
            this.tslbNote.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.tslbNote.ForeColor = System.Drawing.Color.Red;
            this.tslbNote.Name = "tslbNote";
            this.tslbNote.Size = new System.Drawing.Size(172, 25);
            this.tslbNote.Text = "Note:GroupDataModel is Readonly";
            this.tslbNote.Visible = false;

            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(226, 243, 254);
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F,System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {this.Display,this.ColumnName,this.DataField,this.CellType});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.Location = new System.Drawing.Point(0, 26);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(470, 349);
            this.dataGridView1.StandardTab = true;
            this.dataGridView1.TabIndex = 2;
            // 
            // ckbCellTypes
            // 
            this.ckbCellTypes.BackColor = System.Drawing.Color.White;
            this.ckbCellTypes.Dock = System.Windows.Forms.DockStyle.Right;
            this.ckbCellTypes.Location = new System.Drawing.Point(330, 0);
            this.ckbCellTypes.Name = "ckbCellTypes";
            this.ckbCellTypes.Size = new System.Drawing.Size(140, 26);
            this.ckbCellTypes.TabIndex = 1;
            this.ckbCellTypes.Text = "Auto generate cell types";
            this.ckbCellTypes.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ckbCellTypes.UseVisualStyleBackColor = false;
            this.ckbCellTypes.CheckedChanged += new System.EventHandler(this.ckbCellTypes_CheckedChanged);
            // 
            // Display 
            // 
            this.Display.FillWeight = 50F;
            this.Display.HeaderText = "Visible";
            this.Display.Name = "Display";
            this.Display.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColumnName 
            // 
            this.ColumnName.HeaderText = "ColumnName";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DataField
            // 
            this.DataField.FillWeight = 110F;
            this.DataField.HeaderText = "DataField";
            this.DataField.Name = "DataField";
            this.DataField.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // CellType
            // 
            this.CellType.FillWeight = 110F;
            this.CellType.HeaderText = "CellType";
            this.CellType.Items.AddRange(new object[] {
            "(None)",
            "ButtonCellType",
            "CheckBoxCellType",
            "ComboBoxCellType",
            "CurrencyCellType",
            "DateTimeCellType",
            "DoubleCellType",
            "EmptyCellType",
            "GeneralCellType",
            "HyperLinkCellType",
            "ImageCellType",
            "IntegerCellType",
            "LabelCellType",
            "ListBoxCellType",
            "MultiColumnComboBoxCellType",
            "PercentCellType",
            "RadioButtonListCellType",
            "RegExpCellType",
            "TagCloudCellType",
            "TextCellType"});
            this.CellType.Name = "CellType";
            this.CellType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // FpColumnConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ckbCellTypes);
            this.Controls.Add(this.dataGridView1);
            this.Name = "FpColumnConfig";
            this.Size = new System.Drawing.Size(470, 375);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
