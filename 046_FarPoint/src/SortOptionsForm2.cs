/*
 * Shows a fixed-size sort options dialog with a case-sensitivity check box above a group box that
 * holds two orientation radio buttons and the OK and Cancel buttons. The constructor builds the
 * controls first and then replaces their designer texts with localized strings. Each button sets
 * DialogResult and closes the form, so the caller reads the choice from the ShowDialog result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

internal class SortOptionsForm2 : Form
{
    #region Private method

    private ResourceManager m_ResourceManager;
    private IContainer components;
    private System.Windows.Forms.CheckBox cbCaseSensitive;
    private System.Windows.Forms.GroupBox grSort;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Button btOk;
    /// <summary>
    /// Starts disabled, while the top-to-bottom button starts checked, so top-to-bottom is the
    /// initial orientation.
    /// </summary>
    private System.Windows.Forms.RadioButton rdSortLef;
    private System.Windows.Forms.RadioButton rdSortTop;

    /// <summary>
    /// Construct the form.
    /// </summary>
    public SortOptionsForm2()
    {
        // Must run before m_SettingResource, which sets Text on the controls created here and
        // would otherwise find null fields.
        m_InitializeComponent();
        //Set string in resource into form
        m_SettingResource();
    }

    /// <summary>
    /// Initialize texts of resource.
    /// </summary>
    private void m_SettingResource()
    {
        // The resource manager is looked up once and kept in the field for later calls.
        if (m_ResourceManager == null)
        {
            m_ResourceManager = SpreadResources.ResourceStrings2;
        }
        this.cbCaseSensitive.Text = m_ResourceManager.GetString("OptionForm.cbCaseSensitive");
        this.rdSortLef.Text = m_ResourceManager.GetString("OptionForm.rdSortLef");
        this.rdSortTop.Text = m_ResourceManager.GetString("OptionForm.rdSortTop");
        this.grSort.Text = m_ResourceManager.GetString("OptionForm.grSort");
        this.Text = m_ResourceManager.GetString("OptionForm.Text");
        this.btCancel.Text = m_ResourceManager.GetString("SortingForm.btCancel");
        this.btOk.Text = m_ResourceManager.GetString("SortingForm.btOk");

    }

    private void m_btOk_Click(object sender, System.EventArgs e)
    {
        // DialogResult is set before Close so that ShowDialog returns this value to the caller.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void m_btCancel_Click(object sender, System.EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if(disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Initialize the component.
    /// </summary>
    private void m_InitializeComponent()
    {
        this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
        this.grSort = new System.Windows.Forms.GroupBox();
        this.btCancel = new System.Windows.Forms.Button();
        this.btOk = new System.Windows.Forms.Button();
        this.rdSortLef = new System.Windows.Forms.RadioButton();
        this.rdSortTop = new System.Windows.Forms.RadioButton();
        this.grSort.SuspendLayout();
        this.SuspendLayout();
        // 
        // cbCaseSensitive
        // 
        this.cbCaseSensitive.AutoSize = true;
        this.cbCaseSensitive.Location = new System.Drawing.Point(11, 11);
        this.cbCaseSensitive.Name = "cbCaseSensitive";
        this.cbCaseSensitive.Size = new System.Drawing.Size(94, 17);
        this.cbCaseSensitive.TabIndex = 0;
        this.cbCaseSensitive.Text = "&Case sensitive";
        this.cbCaseSensitive.UseVisualStyleBackColor = true;
        // 
        // grSort
        // 
        this.grSort.Controls.Add(this.btCancel);
        this.grSort.Controls.Add(this.btOk);
        this.grSort.Controls.Add(this.rdSortLef);
        this.grSort.Controls.Add(this.rdSortTop);
        this.grSort.Location = new System.Drawing.Point(-7, 37);
        this.grSort.Name = "groupBox1";
        this.grSort.Size = new System.Drawing.Size(271, 157);
        this.grSort.TabIndex = 2;
        this.grSort.TabStop = false;
        this.grSort.Text = "   Orientation";
        // 
        // btCancel
        // 
        this.btCancel.Location = new System.Drawing.Point(116, 78);
        this.btCancel.Name = "btCancel";
        this.btCancel.Size = new System.Drawing.Size(75, 23);
        this.btCancel.TabIndex = 3;
        this.btCancel.Text = "Cancel";
        this.btCancel.UseVisualStyleBackColor = true;
        this.btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
        // 
        // btOk
        // 
        this.btOk.Location = new System.Drawing.Point(24, 78);
        this.btOk.Name = "btOk";
        this.btOk.Size = new System.Drawing.Size(75, 23);
        this.btOk.TabIndex = 2;
        this.btOk.Text = "OK";
        this.btOk.UseVisualStyleBackColor = true;
        this.btOk.Click += new System.EventHandler(this.m_btOk_Click);
        // 
        // rbLeftToRight
        // 
        this.rdSortLef.AutoSize = true;
        this.rdSortLef.Enabled = false;
        this.rdSortLef.Location = new System.Drawing.Point(24, 44);
        this.rdSortLef.Name = "rbLeftToRight";
        this.rdSortLef.Size = new System.Drawing.Size(96, 17);
        this.rdSortLef.TabIndex = 1;
        this.rdSortLef.Text = "Sort &left to right";
        this.rdSortLef.UseVisualStyleBackColor = true;
        // 
        // rbTopToBottom
        // 
        this.rdSortTop.AutoSize = true;
        this.rdSortTop.Checked = true;
        this.rdSortTop.Location = new System.Drawing.Point(24, 20);
        this.rdSortTop.Name = "rbTopToBottom";
        this.rdSortTop.Size = new System.Drawing.Size(109, 17);
        this.rdSortTop.TabIndex = 0;
        this.rdSortTop.TabStop = true;
        this.rdSortTop.Text = "Sort &top to bottom";
        this.rdSortTop.UseVisualStyleBackColor = true;
        // 
        // SortOptions
        // 
        this.AcceptButton = this.btOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btCancel;
        this.ClientSize = new System.Drawing.Size(201, 147);
        this.Controls.Add(this.grSort);
        this.Controls.Add(this.cbCaseSensitive);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.HelpButton = true;
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size(217, 186);
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(217, 186);
        this.Name = "SortOptions";
        this.Padding = new System.Windows.Forms.Padding(4);
        this.Text = "Sort Options";
        this.grSort.ResumeLayout(false);
        this.grSort.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    #endregion
}
