/*
 * Hosts one docked PivotFieldsControl in a resizable form and hands it the spread and pivot table
 * given to the constructor. The table reaches the control in OnLoad, and again through ReLoadData
 * only when a different table is passed. Visibility changes clear the control's DeferUpdate flag,
 * and a parent, when present, shows the control's title.
 */
namespace FarPoint.Win.Spread.Dialogs
{
    using GrapeCity.Spreadsheet.PivotTables;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

#pragma warning disable 1591
    public class PivotTableFieldsForm : Form
    {
        private RalraNo _spread;
        private IPivotTable _pivotTable;
        private const string FormName = "FieldListForm";
        private IContainer _components;
        private global::PivotFieldsControl pivotTableFieldsControl1;

        public PivotTableFieldsForm(RalraNo spread, IPivotTable pvTable)
        {
            InitializeComponent();
            
            _pivotTable = pvTable;
            _spread = spread;
            // Set after InitializeComponent, which assigns a different Name; in the other order
            // FindOpenedForm could not find this form.
            this.Name = FormName;
        }

        public static Form FindOpenedForm()
        {
            return Application.OpenForms[FormName];
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs on both show and hide, so PivotTableDeferLayoutUpdate reads false right after
            // either.
            pivotTableFieldsControl1.DeferUpdate = false;
        }

        public void ReLoadData(IPivotTable pvTable)
        {
            // Reference comparison: passing the same table again does not call SetPivotTable.
            if (pvTable != _pivotTable)
            {
                _pivotTable = pvTable;
                pivotTableFieldsControl1.SetPivotTable(_spread, pvTable);
            }
        }

        public bool PivotTableDeferLayoutUpdate { get { return pivotTableFieldsControl1.DeferUpdate; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ComponentResourceManager res = new ComponentResourceManager(typeof(global::PivotFieldsControl));
            this.Text = res.GetString("PivotTableFields");

            pivotTableFieldsControl1.SetPivotTable(_spread, _pivotTable);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            pivotTableFieldsControl1.SetTitleVisible(this.Parent != null);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pivotTableFieldsControl1 = new global::PivotFieldsControl();
            this.SuspendLayout();
            // 
            // pivotTableFieldsControl1
            // 
            this.pivotTableFieldsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pivotTableFieldsControl1.AutoSize = true;
            this.pivotTableFieldsControl1.Location = new System.Drawing.Point(3, 3);
            this.pivotTableFieldsControl1.Margin = new System.Windows.Forms.Padding(3);
            this.pivotTableFieldsControl1.Name = "pivotTableFieldsControl1";
            this.pivotTableFieldsControl1.Size = new System.Drawing.Size(320, 640);
            this.pivotTableFieldsControl1.TabIndex = 0;
            // 
            // PivotTableFieldsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.ClientSize = new System.Drawing.Size(320, 640);
            this.MinimumSize = new System.Drawing.Size(280, 360);
            this.Controls.Add(pivotTableFieldsControl1);
            this.Margin = new System.Windows.Forms.Padding(3);
            this.Name = "PivotTableFieldsForm";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "PivotTableFieldsForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
#pragma warning restore 1591
}
