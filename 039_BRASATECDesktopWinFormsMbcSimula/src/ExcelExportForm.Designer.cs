namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    partial class ExcelExportForm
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
            lblUtilities = new System.Windows.Forms.Label();
            viewUtilitySelection = new UtilitySelectionView();
            lblSegmentation = new System.Windows.Forms.Label();
            lstSegmentation = new System.Windows.Forms.CheckedListBox();
            btCreate = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            //
            // lblUtilities
            //
            lblUtilities.AutoSize = true;
            lblUtilities.Location = new System.Drawing.Point(12, 9);
            lblUtilities.Name = "lblUtilities";
            lblUtilities.Text = "Utility runs to simulate:";
            //
            // viewUtilitySelection
            //
            viewUtilitySelection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            viewUtilitySelection.Location = new System.Drawing.Point(12, 28);
            viewUtilitySelection.Name = "viewUtilitySelection";
            viewUtilitySelection.Size = new System.Drawing.Size(460, 160);
            viewUtilitySelection.TabIndex = 0;
            //
            // lblSegmentation
            //
            lblSegmentation.AutoSize = true;
            lblSegmentation.Location = new System.Drawing.Point(12, 198);
            lblSegmentation.Name = "lblSegmentation";
            lblSegmentation.Text = "Segmentation variables:";
            //
            // lstSegmentation
            //
            lstSegmentation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lstSegmentation.CheckOnClick = true;
            lstSegmentation.Location = new System.Drawing.Point(12, 217);
            lstSegmentation.Name = "lstSegmentation";
            lstSegmentation.Size = new System.Drawing.Size(460, 124);
            lstSegmentation.TabIndex = 1;
            //
            // btCreate
            //
            btCreate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCreate.Location = new System.Drawing.Point(316, 352);
            btCreate.Name = "btCreate";
            btCreate.Size = new System.Drawing.Size(75, 23);
            btCreate.TabIndex = 2;
            btCreate.Text = "Create";
            btCreate.UseVisualStyleBackColor = true;
            btCreate.Click += btCreate_Click;
            //
            // btCancel
            //
            btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btCancel.Location = new System.Drawing.Point(397, 352);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(75, 23);
            btCancel.TabIndex = 3;
            btCancel.Text = "Cancel";
            btCancel.UseVisualStyleBackColor = true;
            //
            // ExcelExportForm
            //
            AcceptButton = btCreate;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(484, 387);
            Controls.Add(lblUtilities);
            Controls.Add(viewUtilitySelection);
            Controls.Add(lblSegmentation);
            Controls.Add(lstSegmentation);
            Controls.Add(btCreate);
            Controls.Add(btCancel);
            MinimizeBox = false;
            MaximizeBox = false;
            Name = "ExcelExportForm";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Export Simulator to Excel";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblUtilities;
        private UtilitySelectionView viewUtilitySelection;
        private System.Windows.Forms.Label lblSegmentation;
        private System.Windows.Forms.CheckedListBox lstSegmentation;
        private System.Windows.Forms.Button btCreate;
        private System.Windows.Forms.Button btCancel;
    }
}
