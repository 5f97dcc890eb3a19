namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    partial class ScenarioForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btSave = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            tableContainer = new System.Windows.Forms.TableLayoutPanel();
            viewScenario = new ScenarioView();
            tableContainer.SuspendLayout();
            SuspendLayout();
            // 
            // btSave
            // 
            btSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btSave.AutoSize = true;
            btSave.Location = new System.Drawing.Point(716, 577);
            btSave.Margin = new System.Windows.Forms.Padding(0, 0, 6, 12);
            btSave.Name = "btSave";
            btSave.Size = new System.Drawing.Size(75, 23);
            btSave.TabIndex = 2;
            btSave.Text = "Save";
            btSave.UseVisualStyleBackColor = true;
            btSave.Click += btSave_Click;
            // 
            // btCancel
            // 
            btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCancel.AutoSize = true;
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.Location = new System.Drawing.Point(797, 577);
            btCancel.Margin = new System.Windows.Forms.Padding(0, 0, 12, 12);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(75, 23);
            btCancel.TabIndex = 3;
            btCancel.Text = "Cancel";
            btCancel.UseVisualStyleBackColor = true;
            // 
            // tableContainer
            // 
            tableContainer.ColumnCount = 2;
            tableContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableContainer.Controls.Add(viewScenario, 0, 0);
            tableContainer.Controls.Add(btSave, 0, 1);
            tableContainer.Controls.Add(btCancel, 1, 1);
            tableContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            tableContainer.Location = new System.Drawing.Point(0, 0);
            tableContainer.Margin = new System.Windows.Forms.Padding(12);
            tableContainer.Name = "tableContainer";
            tableContainer.RowCount = 2;
            tableContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableContainer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableContainer.Size = new System.Drawing.Size(884, 612);
            tableContainer.TabIndex = 6;
            // 
            // viewScenario
            // 
            viewScenario.AutoScroll = true;
            tableContainer.SetColumnSpan(viewScenario, 2);
            viewScenario.Dock = System.Windows.Forms.DockStyle.Fill;
            viewScenario.Location = new System.Drawing.Point(12, 12);
            viewScenario.Margin = new System.Windows.Forms.Padding(12);
            viewScenario.Name = "viewScenario";
            viewScenario.RespFiltersClosed = true;
            viewScenario.RespWeightsClosed = true;
            viewScenario.Size = new System.Drawing.Size(860, 553);
            viewScenario.TabIndex = 4;
            // 
            // ScenarioForm
            // 
            AcceptButton = btSave;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.Window;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(884, 612);
            Controls.Add(tableContainer);
            DoubleBuffered = true;
            MinimizeBox = false;
            Name = "ScenarioForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Scenario Settings";
            tableContainer.ResumeLayout(false);
            tableContainer.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btCancel;
        private ScenarioView viewScenario;
        private System.Windows.Forms.TableLayoutPanel tableContainer;
    }
}
