/*
 * Shows a pivot-table field list control in a resizable window that can be found among the
 * application's open forms by a fixed name. The constructor stores the spread and pivot table.
 * Loading sets the title and binds the control, and ReLoadData rebinds only when a different table
 * is passed. Showing or hiding the window turns the control's deferred layout updates off. The
 * control's own title is shown only while the form has a parent.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.PivotTables;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Dialogs
{
    public class PivotTableFieldsForm : System.Windows.Forms.Form
    {
        private RalraNo _Spread;
        private const string ID = "FieldListForm";
        private IPivotTable _pvTable;
        private System.ComponentModel.IContainer components;

        public PivotTableFieldsForm(RalraNo spread, IPivotTable pvTable)
        {
            InitializeComponent();
            _pvTable = pvTable;
            _Spread = spread;
            // This is set after InitializeComponent, which assigns the designer name, so
            // FindOpenedForm can match this form by ID.
            this.Name = ID;
        }

        public static Form FindOpenedForm()
        {
            // Returns null when no open form has this name.
            return Application.OpenForms[ID];
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
                   this.pivotTableFieldsControl1.DeferLayoutUpdate = false;
        }

        public void ReLoadData(IPivotTable pvTable)
        {
            // This is a reference comparison, so passing the current table again skips rebinding.
            if (pvTable != _pvTable)
            {
                _pvTable = pvTable;
                this.pivotTableFieldsControl1.SetPivotTable(_Spread, pvTable);
            }
        }

        public bool PivotTableDeferLayoutUpdate
        {
            get
            {
                return this.pivotTableFieldsControl1.DeferLayoutUpdate;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // The title text comes from the control's resources, not the form's.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PivotTableFieldsControl));
            this.Text = resources.GetString("PivotTableFields");
            this.pivotTableFieldsControl1.SetPivotTable(_Spread, _pvTable);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            this.pivotTableFieldsControl1.SetTitleVisible(this.Parent != null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.pivotTableFieldsControl1 = new PivotTableFieldsControl();
            this.SuspendLayout();
            // pivotTableFieldsControl1
            this.pivotTableFieldsControl1.Dock = DockStyle.Fill;
            this.pivotTableFieldsControl1.AutoSize = true;
            this.pivotTableFieldsControl1.Location = new System.Drawing.Point(3, 3);
            this.pivotTableFieldsControl1.Margin = new System.Windows.Forms.Padding(3);
            this.pivotTableFieldsControl1.Name = "pivotTableFieldsControl1";
            this.pivotTableFieldsControl1.Size = new System.Drawing.Size(320, 640);
            this.pivotTableFieldsControl1.TabIndex = 0;
            // PivotTableFieldsForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.ClientSize = new System.Drawing.Size(320, 640);
            this.MinimumSize = new System.Drawing.Size(280, 360);
            this.Controls.Add(this.pivotTableFieldsControl1);
            this.Margin = new System.Windows.Forms.Padding(3);
            this.Name = "PivotTableFieldsForm";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "PivotTableFieldsForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private PivotTableFieldsControl pivotTableFieldsControl1;
    }
}
