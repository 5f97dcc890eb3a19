/*
 * A wizard step that shows the spread's horizontal and vertical scroll bar policies and its tab
 * strip policy and placement as four groups of radio buttons, and writes each new choice back to
 * the spread. The constructor builds the controls and swaps in localized text. When the page is
 * shown, CanShow copies the spread's current values into the radios with binit cleared, so the
 * check-change handler ignores those programmatic checks. Afterwards each user selection sets one
 * spread property and asks the host to refresh.
 */
using System;
using System.Resources;
using System.Drawing.Printing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.ComponentModel;
using System.ComponentModel.Design;
using FarPoint.Win.Spread.Design;
using System.Drawing.Design;

[ToolboxItem(false)]
internal partial class ScrollBarTabStripPage : WizardPage
{
	internal System.Windows.Forms.RadioButton VScrollAsNeededRadio;
	internal System.Windows.Forms.RadioButton VScrollNeverRadio;
	internal System.Windows.Forms.RadioButton VScrollAlwaysRadio;
	internal System.Windows.Forms.GroupBox ScrollBarGroup;
	internal System.Windows.Forms.Label VScrollDisplayLabel;
	internal System.Windows.Forms.Label HScrollDisplayLabel;
	internal System.Windows.Forms.GroupBox TabStripGroup;
	internal System.Windows.Forms.Panel HScrollPanel;
	internal System.Windows.Forms.RadioButton HScrollAlwaysRadio;
	internal System.Windows.Forms.RadioButton HScrollAsNeededRadio;
	internal System.Windows.Forms.RadioButton HScrollNeverRadio;
	internal System.Windows.Forms.Panel VScrollPanel;
	internal System.Windows.Forms.Panel TabStripPolicyPanel;
	internal System.Windows.Forms.Panel TabStripLocationPanel;
	internal System.Windows.Forms.RadioButton TabStripBottomRadio;
	internal System.Windows.Forms.RadioButton TabStripTopRadio;
	internal System.Windows.Forms.RadioButton TabStripWithHScrollRadio;
	internal System.Windows.Forms.Label TabStripLocationLabel;
	internal System.Windows.Forms.RadioButton TabStripAsNeededRadio;
	internal System.Windows.Forms.RadioButton TabStripNeverRadio;
	internal System.Windows.Forms.RadioButton TabStripAlwaysRadio;
	internal System.Windows.Forms.Label TabStripDisplayLabel;
	/// <summary>
	/// True means radio checks write to the spread; CanShow drops it to false while LoadFromSpread
	/// sets the radios, so loading does not write values back.
	/// </summary>
	private bool binit=true;
	#region constructor
	public ScrollBarTabStripPage()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		
		// Fallback step name; Add2ResourceManager replaces it when the resource strings are
		// available.
		base.StepName="ScrollBar, TabStrip";
		Add2ResourceManager();
	}
	#endregion
	
	#region load&save
	public override bool CanShow()
	{
		// The finally restores binit even if loading throws; without it, every later click would
		// be ignored.
		try
		{
			this.binit=false;
			LoadFromSpread();
		}
		finally
		{
			this.binit=true;
		}
		return base.CanShow();
	}
	#endregion
	
	#region Add2ResourceManager
	private void Add2ResourceManager()
	{
		// Loads the shared strings on first use; if they are still unavailable, the controls keep
		// their designer text.
		if (common.rm==null)
		{
			common.LoadResourceManagerForStrings();
		}
		if (common.rm!=null)
		{
			VScrollAsNeededRadio.Text=common.rm.GetString("Wizard_rdo_vscroll_AsNeedDisplay");
			VScrollNeverRadio.Text=common.rm.GetString("Wizard_rdo_vscroll_NeverDisplay");
			VScrollAlwaysRadio.Text=common.rm.GetString("Wizard_rdo_vscroll_AlwaysDisplay");
			ScrollBarGroup.Text=common.rm.GetString("Wizard_grp_scrollBar");
			VScrollDisplayLabel.Text=common.rm.GetString("Wizard_lbl_vScroll_display");
			HScrollDisplayLabel.Text=common.rm.GetString("Wizard_lbl_hScroll_display");
			HScrollAsNeededRadio.Text=common.rm.GetString("Wizard_rdo_hscorll_AsNeedDisplay");
			HScrollNeverRadio.Text=common.rm.GetString("Wizard_rdo_hscroll_NeverDisplay");
			HScrollAlwaysRadio.Text=common.rm.GetString("Wizard_rdo_hscroll_AlwaysDisplay");
			TabStripGroup.Text=common.rm.GetString("Wizard_grp_tabStrip");
			TabStripAsNeededRadio.Text=common.rm.GetString("Wizard_rdo_tabStrip_AsNeedDisplay");
			TabStripNeverRadio.Text=common.rm.GetString("Wizard_rdo_tabStrip_NeverDisplay");
			TabStripAlwaysRadio.Text=common.rm.GetString("Wizard_rdo_tabStrip_AlwaysDisplay");
			TabStripDisplayLabel.Text=common.rm.GetString("Wizard_lbl_tabStrip_display");
			TabStripBottomRadio.Text=common.rm.GetString("Wizard_rdo_tabStrip_BottomLocation");
			TabStripTopRadio.Text=common.rm.GetString("Wizard_rdo_tabStrip_TopLocation");
			TabStripWithHScrollRadio.Text=common.rm.GetString("Wizard_rdo_tabStrip_WithHScrollLocation");
			TabStripLocationLabel.Text=common.rm.GetString("Wizard_lbl_tabStrip_location");
			base.StepName = common.rm.GetString("Wizard_StepName_ScrollBarTabStrip");
		}
	}
	#endregion
	#region LoadFromSpread
	private void LoadFromSpread()
	{
		// Spread is null until the page has a host, in which case the radios are left as they are.
		if (this.Spread==null) return;            
		// Each policy value checks the one matching radio; a value that matches no branch leaves
		// that group unchanged.
		if (this.Spread.HorizontalScrollBarPolicy==ScrollBarPolicy.Always)
			this.HScrollAlwaysRadio.Checked=true;
		else if (this.Spread.HorizontalScrollBarPolicy==ScrollBarPolicy.AsNeeded)
			this.HScrollAsNeededRadio.Checked=true;
		else if (this.Spread.HorizontalScrollBarPolicy==ScrollBarPolicy.Never)
			this.HScrollNeverRadio.Checked=true;
		if (this.Spread.VerticalScrollBarPolicy==ScrollBarPolicy.Always)
			this.VScrollAlwaysRadio.Checked=true;
		else if (this.Spread.VerticalScrollBarPolicy==ScrollBarPolicy.AsNeeded)
			this.VScrollAsNeededRadio.Checked=true;
		else if (this.Spread.VerticalScrollBarPolicy==ScrollBarPolicy.Never)
			this.VScrollNeverRadio.Checked=true;
		if (this.Spread.TabStripPlacement==TabStripPlacement.WithHorizontalScrollBar)
			this.TabStripWithHScrollRadio.Checked=true;
		else if (this.Spread.TabStripPlacement==TabStripPlacement.Top)
			this.TabStripTopRadio.Checked=true;
		else if (this.Spread.TabStripPlacement==TabStripPlacement.Bottom)
			this.TabStripBottomRadio.Checked=true;
		if (this.Spread.TabStripPolicy==TabStripPolicy.Always)
		{
			this.TabStripAlwaysRadio.Checked=true;
		}
		else if (this.Spread.TabStripPolicy==TabStripPolicy.Never)
		{
			// While the tab strip policy is Never, the placement radios are disabled; choosing
			// Always or AsNeeded in OnRadioCheckedChanged enables them again.
			this.TabStripNeverRadio.Checked=true;
			this.TabStripWithHScrollRadio.Enabled=false;
			this.TabStripTopRadio.Enabled=false;
			this.TabStripBottomRadio.Enabled=false;
		}
		else if (this.Spread.TabStripPolicy==TabStripPolicy.AsNeeded)
		{
			this.TabStripAsNeededRadio.Checked=true;
		}

	}
	#endregion
	
	#region chk_Event

	/// <summary>
	/// Every radio on the page shares this handler, wired in InitializeComponent.
	/// </summary>
	public void OnRadioCheckedChanged(object sender, System.EventArgs e)
	{
		if (this.binit==false) return;
		if (this.Spread==null) return;
		RadioButton rdo=(RadioButton)sender;
		if (rdo==null) return;
		// Switching radios in one panel fires this twice, e.g. moving from Always to Never raises
		// it for Always (now unchecked, ignored here) and for Never (checked, sets Never), so each
		// click writes once.
		if (rdo.Checked==false) return;
		// Cases match the control Name strings assigned in InitializeComponent, not the field
		// names, so renaming a control there needs the matching case here.
		switch (rdo.Name)
		{
			case "rdo_hscroll_AlwaysDisplay":
				this.Spread.HorizontalScrollBarPolicy=ScrollBarPolicy.Always;
				break;
			case "rdo_hscorll_AsNeedDisplay":
				this.Spread.HorizontalScrollBarPolicy=ScrollBarPolicy.AsNeeded;
				break;
			case "rdo_hscroll_NeverDisplay":
				this.Spread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
				break;
			case "rdo_vscroll_AlwaysDisplay":
				this.Spread.VerticalScrollBarPolicy=ScrollBarPolicy.Always;
				break;
			case "rdo_vscroll_AsNeedDisplay":
				this.Spread.VerticalScrollBarPolicy=ScrollBarPolicy.AsNeeded;
				break;
			case "rdo_vscroll_NeverDisplay":
				this.Spread.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
				break;
			case "rdo_tabStrip_WithHScrollLocation":
				this.Spread.TabStripPlacement = TabStripPlacement.WithHorizontalScrollBar;
				break;
			case "rdo_tabStrip_TopLocation":
				this.Spread.TabStripPlacement = TabStripPlacement.Top;
				break;
			case "rdo_tabStrip_BottomLocation":
				this.Spread.TabStripPlacement = TabStripPlacement.Bottom;
				break;
			case "rdo_tabStrip_AlwaysDisplay":
				this.Spread.TabStripPolicy=TabStripPolicy.Always;
				this.TabStripWithHScrollRadio.Enabled=true;
				this.TabStripTopRadio.Enabled=true;
				this.TabStripBottomRadio.Enabled=true;

				break;
			case "rdo_tabStrip_AsNeedDisplay":
				this.Spread.TabStripPolicy=TabStripPolicy.AsNeeded;
				this.TabStripWithHScrollRadio.Enabled=true;
				this.TabStripTopRadio.Enabled=true;
				this.TabStripBottomRadio.Enabled=true;
				break;
			case "rdo_tabStrip_NeverDisplay":
				this.Spread.TabStripPolicy=TabStripPolicy.Never;						
				this.TabStripWithHScrollRadio.Enabled=false;
				this.TabStripTopRadio.Enabled=false;
				this.TabStripBottomRadio.Enabled=false;
				break;
		}
		// Runs after any accepted check, so the host redraws with the new setting.
		this.Host.RefreshForm();
	}
	#endregion

	/// <summary>
	/// All four section labels route their painting to the shared separator drawing.
	/// </summary>
	public void OnLabelPaint(object sender, PaintEventArgs e)
	{
		common.PaintSeparator(sender, e);
	}
}
