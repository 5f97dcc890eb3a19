/*
 * Asks whether to expand the selection or continue with the current one before removing
 * duplicates; callers read ExpandSelected after the dialog closes. Captions come from localized
 * resources at construction, and OnShown lines up the description, divider and OK button against
 * the Cancel button's final position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint;

internal class RemoveDuplicatesOptionsDialog : Form
{
    // Fields
    private IContainer components;
    private Label descriptionLabel;
    private Label headerLabel;
    private Label dividerLabel;
    private RadioButton expandRadio;
    private RadioButton keepCurrentRadio;
    private Button okButton;
    private Button cancelButton;

    // Methods
    public RemoveDuplicatesOptionsDialog()
    {
        this.InitializeComponent();
        this.InitText();
    }

    private void InitText()
    {
        MultilingualResourcesManager manager = new MultilingualResourcesManager(typeof(RemoveDuplicatesOptionsDialog));
        this.descriptionLabel.Text = manager.GetString("lbDesc.Text");
        this.headerLabel.Text = manager.GetString("lbHeader.Text");
        this.expandRadio.Text = manager.GetString("rdoExpand.Text");
        this.keepCurrentRadio.Text = manager.GetString("rdoKeepCurrent.Text");
        this.okButton.Text = manager.GetString("btnOK.Text");
        this.Text = manager.GetString("this.Text");
        // The Cancel caption comes from the shared spread resource strings instead of this
        // dialog's own set.
        this.cancelButton.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        int cancelButtonRightMostSide = this.cancelButton.Right;
        // Wraps the description so its right edge stops one pixel short of the Cancel button's
        // right side.
        this.descriptionLabel.MaximumSize = new Size(cancelButtonRightMostSide - this.descriptionLabel.Left - 1, 0);

        // The divider starts 5 pixels after the header text and ends at Cancel's right edge.
        int lbDividerXOffset = this.headerLabel.Right + 5;
        this.dividerLabel.Left = lbDividerXOffset;
        this.dividerLabel.Width = (cancelButtonRightMostSide - lbDividerXOffset) + 1;

        // OK is auto-sized to its localized caption, so it is placed 10 pixels left of Cancel, and
        // Cancel takes its height.
        this.okButton.Left = this.cancelButton.Left - this.okButton.Width - 10;
        this.cancelButton.Height = this.okButton.Height;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.OK;
        base.Close();
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.Cancel;
        base.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.descriptionLabel = new Label();
        this.headerLabel = new Label();
        this.dividerLabel = new Label();
        this.expandRadio = new RadioButton();
        this.keepCurrentRadio = new RadioButton();
        this.okButton = new Button();
        this.cancelButton = new Button();
        base.SuspendLayout();

        // lbDesc
        this.descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.descriptionLabel.AutoSize = true;
        this.descriptionLabel.Location = new Point(3, 9);
        this.descriptionLabel.Name = "lbDesc";
        this.descriptionLabel.Size = new Size(0x21f, 13);
        this.descriptionLabel.TabIndex = 0;
        this.descriptionLabel.Text = "Microsoft Excel found data next to your selection. Because you have not selected this data, it will not be removed.";

        // lbHeader
        this.headerLabel.AutoSize = true;
        this.headerLabel.Location = new Point(3, 0x30);
        this.headerLabel.Name = "lbHeader";
        this.headerLabel.Size = new Size(0x7f, 13);
        this.headerLabel.TabIndex = 1;
        this.headerLabel.Text = "What do you want to do?";

        // lbDivider
        this.dividerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.dividerLabel.BorderStyle = BorderStyle.Fixed3D;
        this.dividerLabel.Location = new Point(0x90, 0x37);
        this.dividerLabel.Name = "lbDivider";
        this.dividerLabel.Size = new Size(220, 1);
        this.dividerLabel.TabIndex = 2;
        this.dividerLabel.Text = "label1";

        // rdoExpand
        this.expandRadio.AutoSize = true;
        this.expandRadio.Checked = true;
        this.expandRadio.Location = new Point(12, 70);
        this.expandRadio.Name = "rdoExpand";
        this.expandRadio.Size = new Size(0x7c, 0x11);
        this.expandRadio.TabIndex = 3;
        this.expandRadio.TabStop = true;
        this.expandRadio.Text = "Expand the selection";
        this.expandRadio.UseVisualStyleBackColor = true;

        // rdoKeepCurrent
        this.keepCurrentRadio.AutoSize = true;
        this.keepCurrentRadio.Location = new Point(12, 0x5d);
        this.keepCurrentRadio.Name = "rdoKeepCurrent";
        this.keepCurrentRadio.Size = new Size(188, 0x11);
        this.keepCurrentRadio.TabIndex = 4;
        this.keepCurrentRadio.Text = "Continue with the current selection";
        this.keepCurrentRadio.UseVisualStyleBackColor = true;

        // btnOK
        this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.okButton.AutoSize = true;
        this.okButton.Location = new Point(0xac, 120);
        this.okButton.Name = "btnOK";
        this.okButton.Size = new Size(0x77, 0x17);
        this.okButton.TabIndex = 5;
        this.okButton.Text = "Remove Duplicates...";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OkButton_Click);

        // btnCancel
        this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(0x129, 120);
        this.cancelButton.Name = "btnCancel";
        this.cancelButton.Size = new Size(0x4b, 0x17);
        this.cancelButton.TabIndex = 6;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelButton_Click);

        // RemoveDuplicatesWarningDialog
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new Size(0x180, 0x9b);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.keepCurrentRadio);
        this.Controls.Add(this.expandRadio);
        this.Controls.Add(this.dividerLabel);
        this.Controls.Add(this.headerLabel);
        this.Controls.Add(this.descriptionLabel);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "RemoveDuplicatesWarningDialog";
        this.ShowIcon = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Remove Duplicates Warning";
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    internal bool ExpandSelected
    {
        // True when expanding is chosen, which is the initial choice.
        get { return this.expandRadio.Checked; }
    }
}
