/*
 * Keeps the active sheet's operation mode of the hosted spread in step with a group of six radio
 * buttons on a wizard page. CanShow copies the sheet's current mode into the radios through
 * UpdateUI. When the user picks a radio, OnModeChanged maps the radio's Name string to an
 * OperationMode, writes it to the active sheet and asks the host to refresh. The shared
 * m_bUpdating flag is false only while CanShow syncs the radios, so the CheckedChanged events
 * raised by that sync do not write back to the sheet.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

[ToolboxItem(false)]
internal class OperationModePage : WizardPage
{
	private Container components = null;

	/// <summary>
	/// True means OnModeChanged may write to the sheet; CanShow turns it off only for the duration
	/// of UpdateUI.
	/// </summary>
	private bool m_bUpdating = true;

	#region Constructor and Initialization 

	public OperationModePage()
	{
		this.InitializeComponent();
		this.StepName = "Operation Mode";
		// Runs after the hard-coded StepName, so a localized step name, when found, replaces it.
		this.InitTextLables();
	}
	#endregion

	public override bool CanShow()
	{
		try 
		{
			// Checking a radio inside UpdateUI raises CheckedChanged; with the flag off,
			// OnModeChanged returns early instead of setting the mode it just read. The finally
			// block restores the flag even if UpdateUI throws.
			this.m_bUpdating = false;
			this.UpdateUI();
		}
		finally 
		{
			this.m_bUpdating = true;
		}
		return base.CanShow();			
	}

	#region Word Title Text
	private void InitTextLables()
	{
		// The resource manager is loaded on first use; if it is still null afterwards, the
		// designer's English texts stay.
		if (common.rm == null)
			common.LoadResourceManagerForStrings();

		if(common.rm != null)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			this.multiSelectRadio.Text = common.rm.GetString("Wizard_rdo_opMode_multiSelect");
			this.singleSelectRadio.Text = common.rm.GetString("Wizard_rdo_opMode_singleSelect");
			this.rowModeRadio.Text = common.rm.GetString("Wizard_rdo_opMode_RowMode");
			this.readOnlyRadio.Text = common.rm.GetString("Wizard_rdo_opMode_readOnly");
			this.normalRadio.Text = common.rm.GetString("Wizard_rdo_opMode_normal");
			this.extendedSelectRadio.Text = common.rm.GetString("Wizard_rdo_opMode_extendedSelect");
			this.StepName = common.rm.GetString("Wizard_StepName_OperationMode");
#pragma warning restore CS0618 // Type or member is obsolete
		}
	}
	#endregion

	#region Private Functions
	private void UpdateUI()
	{
		if (this.Spread == null)
			return;

		// Any mode not listed falls back to the Normal radio, so exactly one radio ends up
		// checked.
		switch(this.Spread.ActiveSheet.OperationMode)
		{
			case OperationMode.Normal:
				this.normalRadio.Checked = true;
				break;
			case OperationMode.ReadOnly:
				this.readOnlyRadio.Checked = true;
				break;
			case OperationMode.RowMode:
				this.rowModeRadio.Checked = true;
				break;
			case OperationMode.SingleSelect:
				this.singleSelectRadio.Checked = true;
				break;
			case OperationMode.MultiSelect:
				this.multiSelectRadio.Checked = true;
				break;
            case OperationMode.ExtendedSelect:
                this.extendedSelectRadio.Checked = true;
                break;
            default:
				this.normalRadio.Checked = true;
				break;
		}
	
	}
	#endregion

	#region Event Handler
	public void OnModeChanged(object sender, EventArgs e)
	{
		// Set false by CanShow while the radios are being synced from the sheet.
		if (!this.m_bUpdating)
			return;

		if (this.Spread == null)
			return;
		RadioButton rdo = null;

		// A direct cast, so a sender that is not a RadioButton throws here rather than yielding
		// null.
		rdo = ((RadioButton)sender);
		// CheckedChanged fires on the radio losing its check as well as the one gaining it; only
		// the newly checked radio is acted on, so each switch writes the mode once.
		if( rdo == null || !rdo.Checked)
			return;

		// These strings must match the Name values set in InitializeComponent; an unmatched name
		// falls to the default and sets Normal.
		switch (rdo.Name)
		{
			case "rdo_opMode_normal":
				this.Spread.ActiveSheet.OperationMode = OperationMode.Normal;
				break;
			case "rdo_opMode_readOnly":
				this.Spread.ActiveSheet.OperationMode = OperationMode.ReadOnly;
				break;
			case "rdo_opMode_RowMode":
				this.Spread.ActiveSheet.OperationMode = OperationMode.RowMode;
				break;
			case "rdo_opMode_singleSelect":
				this.Spread.ActiveSheet.OperationMode = OperationMode.SingleSelect;
				break;
			case "rdo_opMode_multiSelect":
				this.Spread.ActiveSheet.OperationMode = OperationMode.MultiSelect;
				break;
            case "rdo_opMode_extendedSelect":
               this.Spread.ActiveSheet.OperationMode = OperationMode.ExtendedSelect;
               break;
            default:
				this.Spread.ActiveSheet.OperationMode = OperationMode.Normal;
				break;
		}
		// The spread is redrawn before the host refreshes the form status, so the status reflects
		// the new mode.
		this.Host.RefreshActiveSpread();
		this.Host.UpdateFormStatus();
	}
	#endregion

	#region Dispose
	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		if( disposing )
		{
			if(this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#endregion

	#region Component Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
		this.multiSelectRadio = new System.Windows.Forms.RadioButton();
		this.multiSelectRadio.CheckedChanged += new EventHandler(OnModeChanged);
		this.singleSelectRadio = new System.Windows.Forms.RadioButton();
		this.singleSelectRadio.CheckedChanged += new EventHandler(OnModeChanged);
		this.rowModeRadio = new System.Windows.Forms.RadioButton();
		this.rowModeRadio.CheckedChanged += new EventHandler(OnModeChanged);
		this.readOnlyRadio = new System.Windows.Forms.RadioButton();
		this.readOnlyRadio.CheckedChanged += new EventHandler(OnModeChanged);
		this.normalRadio = new System.Windows.Forms.RadioButton();
		this.normalRadio.CheckedChanged += new EventHandler(OnModeChanged);
		this.extendedSelectRadio = new System.Windows.Forms.RadioButton();
		this.extendedSelectRadio.CheckedChanged += new EventHandler(OnModeChanged);
		this.SuspendLayout();
		// 
		// multiSelectRadio
		// 
		this.multiSelectRadio.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.multiSelectRadio.Location = new System.Drawing.Point(20, 203);
		this.multiSelectRadio.Name = "rdo_opMode_multiSelect";
		this.multiSelectRadio.Size = new System.Drawing.Size(435, 35);
		this.multiSelectRadio.TabIndex = 4;
		this.multiSelectRadio.TabStop = true;
		this.multiSelectRadio.Text = "&MultiSelect (Allows the user to select multiple contiguous rows in the spreadshe" +
			"et as one would in a multiple-select list box)";
		this.multiSelectRadio.UseVisualStyleBackColor = true;
		// 
		// singleSelectRadio
		// 
		this.singleSelectRadio.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.singleSelectRadio.Location = new System.Drawing.Point(20, 154);
		this.singleSelectRadio.Name = "rdo_opMode_singleSelect";
		this.singleSelectRadio.Size = new System.Drawing.Size(435, 35);
		this.singleSelectRadio.TabIndex = 3;
		this.singleSelectRadio.TabStop = true;
		this.singleSelectRadio.Text = "&SingleSelect (Allows the user to select single rows in the spreadsheet as one w" +
			"ould in a single-selection list box)";
		this.singleSelectRadio.UseVisualStyleBackColor = true;
		// 
		// rowModeRadio
		// 
		this.rowModeRadio.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.rowModeRadio.Location = new System.Drawing.Point(20, 105);
		this.rowModeRadio.Name = "rdo_opMode_RowMode";
		this.rowModeRadio.Size = new System.Drawing.Size(435, 35);
		this.rowModeRadio.TabIndex = 2;
		this.rowModeRadio.TabStop = true;
		this.rowModeRadio.Text = "R&owMode (Allows the user to select rows in the spreadsheet and edit individual " +
			"cells in rows by double-clicking the cell)";
		this.rowModeRadio.UseVisualStyleBackColor = true;
		// 
		// readOnlyRadio
		// 
		this.readOnlyRadio.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.readOnlyRadio.Location = new System.Drawing.Point(20, 56);
		this.readOnlyRadio.Name = "rdo_opMode_readOnly";
		this.readOnlyRadio.Size = new System.Drawing.Size(435, 35);
		this.readOnlyRadio.TabIndex = 1;
		this.readOnlyRadio.TabStop = true;
		this.readOnlyRadio.Text = "&ReadOnly (Prohibits the user from changing anything on this spreadsheet and shee" +
			"t has no active cell)";
		this.readOnlyRadio.UseVisualStyleBackColor = true;
		// 
		// normalRadio
		// 
		this.normalRadio.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.normalRadio.Checked = true;
		this.normalRadio.Location = new System.Drawing.Point(20, 20);
		this.normalRadio.Name = "rdo_opMode_normal";
		this.normalRadio.Size = new System.Drawing.Size(435, 17);
		this.normalRadio.TabIndex = 0;
		this.normalRadio.TabStop = true;
		this.normalRadio.Text = "Norm&al (Allows default spreadsheet operations)";
		this.normalRadio.UseVisualStyleBackColor = true;
		// 
		// extendedSelectRadio
		// 
		this.extendedSelectRadio.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.extendedSelectRadio.Location = new System.Drawing.Point(20, 252);
		this.extendedSelectRadio.Name = "rdo_opMode_extendedSelect";
		this.extendedSelectRadio.Size = new System.Drawing.Size(435, 35);
		this.extendedSelectRadio.TabIndex = 5;
		this.extendedSelectRadio.TabStop = true;
		this.extendedSelectRadio.Text = "&ExtendedSelect (Allows the user to select multiple discontiguous rows in the spr" +
			"eadsheet as one would in an extended-select list box)";
		this.extendedSelectRadio.UseVisualStyleBackColor = true;
		// 
		// OperationModePage
		// 
		this.Controls.Add(this.multiSelectRadio);
		this.Controls.Add(this.singleSelectRadio);
		this.Controls.Add(this.rowModeRadio);
		this.Controls.Add(this.readOnlyRadio);
		this.Controls.Add(this.normalRadio);
		this.Controls.Add(this.extendedSelectRadio);
		this.Name = "FpOperationModeConfig";
		this.Size = new System.Drawing.Size(475, 370);
		this.StepName = "Operation Mode";
		this.ResumeLayout(false);
	}
	#endregion

	#region Members

	internal System.Windows.Forms.RadioButton multiSelectRadio;
	internal System.Windows.Forms.RadioButton singleSelectRadio;
	internal System.Windows.Forms.RadioButton rowModeRadio;
	internal System.Windows.Forms.RadioButton readOnlyRadio;
	internal System.Windows.Forms.RadioButton normalRadio;
    internal System.Windows.Forms.RadioButton extendedSelectRadio;
	#endregion
}
