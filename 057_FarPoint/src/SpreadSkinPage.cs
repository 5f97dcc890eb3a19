/*
 * Lets the user choose one of the built-in skins for the hosted spread from a list box. CanShow
 * fills the list from DefaultSpreadSkins and selects the spread's current skin through UpdateUI. A
 * selection change runs OnSkinChanged, which looks up the chosen name and assigns that skin to the
 * spread. The m_bUpdating flag is false while the list is being refilled, so selection events
 * raised by that refill are ignored.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

[ToolboxItem(false)]
internal class SpreadSkinPage : WizardPage
{
	private Container components = null;
	/// <summary>
	/// True lets OnSkinChanged apply the selection; CanShow clears it while UpdateUI rebuilds the
	/// list.
	/// </summary>
	private bool m_bUpdating = true;
	#region Constructor and Initialization 

	public SpreadSkinPage()
	{
		this.InitializeComponent();
		this.StepName = "Spread Skin";
		this.InitTextLables();
	}

	#endregion

	#region implementation WizardPage
	public override bool CanShow()
	{
		try 
		{
			this.m_bUpdating = false;
			this.UpdateUI();
		}
		finally 
		{
			this.m_bUpdating = true;
		}
		return base.CanShow();			
	}
	#endregion

	#region Word Title Text
	private void InitTextLables()
	{
		if (common.rm == null)
			common.LoadResourceManagerForStrings();
		if (common.rm != null)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			this.skinLabel.Text = common.rm.GetString("Wizard_lbl_Spread_Skin");
			this.noteLabel.Text = common.rm.GetString("Wizard_lbl_Skin_Note");
			this.StepName = common.rm.GetString("Wizard_StepName_SpreadSkin");
#pragma warning restore CS0618 // Type or member is obsolete
		}
	}
	#endregion

	#region Private Functions
	private void UpdateUI()
	{
		// The list is rebuilt from the skin collection on each call, replacing the designer's
		// fixed names.
		this.skinListBox.Items.Clear();
		SpreadSkin skin = null;

		foreach (SpreadSkin baseSkin in DefaultSpreadSkins.Skins)
		{
			skin = baseSkin;
			this.skinListBox.Items.Add(skin.Name);
		}
		// With no skin on the spread, the selection is left as it is after the rebuild.
		if (this.Spread.Skin != null)
		{
			skin = DefaultSpreadSkins.Find(this.Spread.Skin.Name);
			if (skin != null)
			{
				this.skinListBox.SelectedItem = this.Spread.Skin.Name;
			}
			else
				this.skinListBox.SelectedIndex = -1;
		}
	}
	#endregion

	#region Event Handler
	public void OnSkinChanged(object sender, EventArgs e)
	{
		if (!this.m_bUpdating)
			return;

		// Uses the selected name to look the skin up again in the built-in collection and assigns
		// that skin to the spread.
		this.Spread.Skin = DefaultSpreadSkins.Find(this.skinListBox.SelectedItem.ToString());
		this.Host.RefreshActiveSpread();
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
		this.skinListBox = new System.Windows.Forms.ListBox();
		this.skinListBox.SelectedIndexChanged += new EventHandler(OnSkinChanged);
		this.skinLabel = new System.Windows.Forms.Label();
		this.noteLabel = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// skinListBox
		// 
		this.skinListBox.FormattingEnabled = true;
		this.skinListBox.Items.AddRange(new object[] {
        "Default",
        "Classic",
        "ArcticSea",
        "Grayscale",
        "Metallic",
        "Midnight",
        "Newspaper",
        "Pastel",
        "Rose",
        "Sandstorm",
        "Seashell",
        "Shamrock",
        "Sunburst"});
		this.skinListBox.Location = new System.Drawing.Point(20, 52);
		this.skinListBox.Name = "lst_Spread_Skin";
		this.skinListBox.Size = new System.Drawing.Size(435, 238);
		this.skinListBox.TabIndex = 1;
		// 
		// skinLabel
		// 
		this.skinLabel.Location = new System.Drawing.Point(20, 20);
		this.skinLabel.Name = "lbl_Spread_Skin";
		this.skinLabel.Size = new System.Drawing.Size(435, 32);
		this.skinLabel.TabIndex = 0;
		this.skinLabel.Text = "&Built-in Spread Skins:";
		this.skinLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// noteLabel
		// 
		this.noteLabel.Location = new System.Drawing.Point(20, 295);
		this.noteLabel.Name = "lbl_Skin_Note";
		this.noteLabel.Size = new System.Drawing.Size(435, 43);
		this.noteLabel.TabIndex = 2;
		this.noteLabel.Text = "Note: Spread includes built-in Spread skins that you can use. You can also create" +
			" and save your own Spread skins.";
		this.noteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// SpreadSkinPage
		// 
		this.Controls.Add(this.noteLabel);
		this.Controls.Add(this.skinLabel);
		this.Controls.Add(this.skinListBox);
		this.Name = "FpSkinConfig";
		this.Size = new System.Drawing.Size(475, 370);
		this.StepName = "Spread Skin";
		this.ResumeLayout(false);

	}
	#endregion

	#region Members
    
	internal System.Windows.Forms.ListBox skinListBox;
	internal System.Windows.Forms.Label skinLabel;
	internal System.Windows.Forms.Label noteLabel;
	#endregion
}
