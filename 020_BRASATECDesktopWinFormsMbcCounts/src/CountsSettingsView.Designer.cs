namespace BRASATEC.Desktop.WinForms.Mbc.Counts
{
    using Data.Core;
    using Desktop.Data.Mbc.Counts;
    using Desktop.Data.Mbc.Core;
    using System.Diagnostics.CodeAnalysis;
    using Core;

    using System;
    using System.CodeDom.Compiler;
    using System.Windows.Forms;
    using System.Drawing;

    partial class CountsSettingsView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.panelReports = new global::BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.rdMostFreqCombo = new global::BRASATEC.Desktop.WinForms.Core.RadioPanel();
            this.numTopNResults = new global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
            this.rdDVEffect = new global::BRASATEC.Desktop.WinForms.Core.RadioPanel();
            this.gridDependentVariables = new global::BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colSelect = new DataGridViewCheckBoxColumn();
            this.colLabel = new DataGridViewTextBoxColumn();
            this.numNonlinearityPValue = new global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
            this.numRelationshipPValue = new global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
            this.rdOneWayFreq = new global::BRASATEC.Desktop.WinForms.Core.RadioPanel();
            this.panelReports.SuspendLayout();
            this.rdMostFreqCombo.SuspendLayout();
            this.rdDVEffect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridDependentVariables)).BeginInit();
            this.SuspendLayout();
            //
            // panelReports
            //
            this.panelReports.BackColor = System.Drawing.SystemColors.Window;
            this.panelReports.Controls.Add(this.rdMostFreqCombo);
            this.panelReports.Controls.Add(this.rdDVEffect);
            this.panelReports.Controls.Add(this.rdOneWayFreq);
            this.panelReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelReports.Location = new System.Drawing.Point(0, 0);
            this.panelReports.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panelReports.Name = "panelReports";
            this.panelReports.ShowClose = false;
            this.panelReports.Size = new System.Drawing.Size(250, 520);
            this.panelReports.TabIndex = 0;
            this.panelReports.TabStop = false;
            this.panelReports.Text = "Reports";
            //
            // rdMostFreqCombo
            //
            this.rdMostFreqCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.rdMostFreqCombo.BackColor = System.Drawing.SystemColors.Window;
            this.rdMostFreqCombo.Controls.Add(this.numTopNResults);
            this.rdMostFreqCombo.Location = new System.Drawing.Point(0, 460);
            this.rdMostFreqCombo.Name = "rdMostFreqCombo";
            this.rdMostFreqCombo.ShowClose = false;
            this.rdMostFreqCombo.Size = new System.Drawing.Size(250, 50);
            this.rdMostFreqCombo.TabIndex = 2;
            this.rdMostFreqCombo.TabStop = false;
            this.rdMostFreqCombo.Text = "Most frequently chosen combinations";
            this.rdMostFreqCombo.HeightChanged += new global::BRASATEC.Desktop.WinForms.Core.HeightChangedHandler(this.rdMostFreqCombo_HeightChanged);
            //
            // numTopNResults
            //
            this.numTopNResults.AllowDecimal = false;
            this.numTopNResults.AllowNegative = false;
            this.numTopNResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.numTopNResults.Default = 10D;
            this.numTopNResults.ErrorColor = System.Drawing.Color.Red;
            this.numTopNResults.Location = new System.Drawing.Point(23, 23);
            this.numTopNResults.Max = 1000D;
            this.numTopNResults.Min = 1D;
            this.numTopNResults.Name = "numTopNResults";
            this.numTopNResults.NumberFieldAlign = global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Left;
            this.numTopNResults.NumberFieldWidth = 40;
            this.numTopNResults.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numTopNResults.Size = new System.Drawing.Size(224, 20);
            this.numTopNResults.TabIndex = 0;
            this.numTopNResults.Text = "Top combinations to display";
            this.numTopNResults.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.numTopNResults.TextColor = System.Drawing.SystemColors.ControlText;
            this.numTopNResults.Value = 10D;
            this.numTopNResults.ValueChanged += new System.EventHandler(this.numTopNResults_ValueChanged);
            //
            // rdDVEffect
            //
            this.rdDVEffect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.rdDVEffect.BackColor = System.Drawing.SystemColors.Window;
            this.rdDVEffect.Controls.Add(this.gridDependentVariables);
            this.rdDVEffect.Controls.Add(this.numNonlinearityPValue);
            this.rdDVEffect.Controls.Add(this.numRelationshipPValue);
            this.rdDVEffect.Location = new System.Drawing.Point(0, 49);
            this.rdDVEffect.Name = "rdDVEffect";
            this.rdDVEffect.ShowClose = false;
            this.rdDVEffect.Size = new System.Drawing.Size(250, 405);
            this.rdDVEffect.TabIndex = 1;
            this.rdDVEffect.TabStop = false;
            this.rdDVEffect.Text = "Effect of variables on choices";
            this.rdDVEffect.HeightChanged += new global::BRASATEC.Desktop.WinForms.Core.HeightChangedHandler(this.rdDVEffect_HeightChanged);
            //
            // gridDependentVariables
            //
            this.gridDependentVariables.AllowUserToAddRows = false;
            this.gridDependentVariables.AllowUserToDeleteRows = false;
            this.gridDependentVariables.AllowUserToResizeRows = false;
            this.gridDependentVariables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gridDependentVariables.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridDependentVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridDependentVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSelect,
            this.colLabel});
            this.gridDependentVariables.GridColor = System.Drawing.SystemColors.Control;
            this.gridDependentVariables.Location = new System.Drawing.Point(23, 23);
            this.gridDependentVariables.Name = "gridDependentVariables";
            this.gridDependentVariables.RowHeadersVisible = false;
            this.gridDependentVariables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridDependentVariables.ShowRowNumbers = false;
            this.gridDependentVariables.Size = new System.Drawing.Size(224, 324);
            this.gridDependentVariables.TabIndex = 4;
            //
            // colSelect
            //
            this.colSelect.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colSelect.HeaderText = "X";
            this.colSelect.Name = "colSelect";
            this.colSelect.Width = 20;
            //
            // colLabel
            //
            this.colLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLabel.HeaderText = "Dependent Variable";
            this.colLabel.Name = "colLabel";
            this.colLabel.ReadOnly = true;
            //
            // numNonlinearityPValue
            //
            this.numNonlinearityPValue.AllowDecimal = true;
            this.numNonlinearityPValue.AllowNegative = false;
            this.numNonlinearityPValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.numNonlinearityPValue.Default = 0.1D;
            this.numNonlinearityPValue.ErrorColor = System.Drawing.Color.Red;
            this.numNonlinearityPValue.Location = new System.Drawing.Point(23, 379);
            this.numNonlinearityPValue.Max = 1D;
            this.numNonlinearityPValue.Min = 0D;
            this.numNonlinearityPValue.Name = "numNonlinearityPValue";
            this.numNonlinearityPValue.NumberFieldAlign = global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Left;
            this.numNonlinearityPValue.NumberFieldWidth = 40;
            this.numNonlinearityPValue.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numNonlinearityPValue.Size = new System.Drawing.Size(224, 20);
            this.numNonlinearityPValue.TabIndex = 3;
            this.numNonlinearityPValue.Text = "Non-linearity p threshold (bolding)";
            this.numNonlinearityPValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.numNonlinearityPValue.TextColor = System.Drawing.SystemColors.ControlText;
            this.numNonlinearityPValue.Value = 0.1D;
            this.numNonlinearityPValue.ValueChanged += new System.EventHandler(this.numNonlinearityPValue_ValueChanged);
            //
            // numRelationshipPValue
            //
            this.numRelationshipPValue.AllowDecimal = true;
            this.numRelationshipPValue.AllowNegative = false;
            this.numRelationshipPValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.numRelationshipPValue.Default = 0.2D;
            this.numRelationshipPValue.ErrorColor = System.Drawing.Color.Red;
            this.numRelationshipPValue.Location = new System.Drawing.Point(23, 353);
            this.numRelationshipPValue.Max = 1D;
            this.numRelationshipPValue.Min = 0D;
            this.numRelationshipPValue.Name = "numRelationshipPValue";
            this.numRelationshipPValue.NumberFieldAlign = global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Left;
            this.numRelationshipPValue.NumberFieldWidth = 40;
            this.numRelationshipPValue.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numRelationshipPValue.Size = new System.Drawing.Size(224, 20);
            this.numRelationshipPValue.TabIndex = 2;
            this.numRelationshipPValue.Text = "Relationship p threshold (bolding)";
            this.numRelationshipPValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.numRelationshipPValue.TextColor = System.Drawing.SystemColors.ControlText;
            this.numRelationshipPValue.Value = 0.2D;
            this.numRelationshipPValue.ValueChanged += new System.EventHandler(this.numRelationshipPValue_ValueChanged);
            //
            // rdOneWayFreq
            //
            this.rdOneWayFreq.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.rdOneWayFreq.BackColor = System.Drawing.SystemColors.Window;
            this.rdOneWayFreq.Checked = true;
            this.rdOneWayFreq.Location = new System.Drawing.Point(0, 23);
            this.rdOneWayFreq.Name = "rdOneWayFreq";
            this.rdOneWayFreq.ShowClose = false;
            this.rdOneWayFreq.Size = new System.Drawing.Size(250, 20);
            this.rdOneWayFreq.TabIndex = 0;
            this.rdOneWayFreq.TabStop = false;
            this.rdOneWayFreq.Text = "Frequencies for all variables";
            //
            // CountsSettingsView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panelReports);
            this.Name = "CountsSettingsView";
            this.Size = new System.Drawing.Size(250, 520);
            this.panelReports.ResumeLayout(false);
            this.rdMostFreqCombo.ResumeLayout(false);
            this.rdDVEffect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridDependentVariables)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private global::BRASATEC.Desktop.WinForms.Core.GroupPanel panelReports;
        private global::BRASATEC.Desktop.WinForms.Core.RadioPanel rdDVEffect;
        private global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numRelationshipPValue;
        private global::BRASATEC.Desktop.WinForms.Core.RadioPanel rdOneWayFreq;
        private global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numNonlinearityPValue;
        private global::BRASATEC.Desktop.WinForms.Core.RadioPanel rdMostFreqCombo;
        private global::BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numTopNResults;
        private global::BRASATEC.Desktop.WinForms.Core.DataGridView gridDependentVariables;
        private DataGridViewCheckBoxColumn colSelect;
        private DataGridViewTextBoxColumn colLabel;
    }
}
