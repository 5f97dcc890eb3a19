/*
 * Part of the cell type dialog that keeps its controls in step with the user's choices. It picks
 * the shared context menu's item label, forwards preview painting, loads the static resource
 * manager, and disables each paired option control while its checkbox is ticked. When the cell
 * type combo changes, it rebuilds the tab control from the chosen kind's page plus, for most
 * kinds, an extra page. It then reloads the settings, blank for a new kind or from the current
 * cell type and value for the same kind.
 */
using System;                                                  
using System.ComponentModel;
using System.Data;                      
using System.Drawing;
using System.IO.IsolatedStorage;
using System.Text;             

using System.Windows.Forms;
using FarPoint.Win.Spread;
using System.Windows.Forms.VisualStyles;                        
using System.Reflection;

using FarPoint.Win.Spread.Advance.CellTypeSupport;
                      
using FarPoint.Win.Spread.DrawingSpace;                      
                     

#region CellTypeDialog
/// <summary>
/// Dialog form for setting cell types.
/// </summary>
internal partial class CellTypeDialog : System.Windows.Forms.Form
{
	#region auto generated                                                 

	void OnContextMenuOpening(object a, EventArgs b)
	{
		// SourceControl is the control the menu was opened on, so one menu item reads as "Clear"
		// over a picture box and "Reset" everywhere else.
		if (ContextMenuStrip1.SourceControl is PictureBox)
		{
			ToolStripMenuItem1.Text = Resources.GetString("ct_Context_Clear");
		}
		else
		{
			ToolStripMenuItem1.Text = Resources.GetString("ct_Context_Reset");
		}
	}

    void OnPaintPreview(object a, PaintEventArgs b)
    {
        // Preview painting does only the separator drawing.
        PaintSeparator(a, b);
    }

    public static void LoadResources()
    {
        // The manager is static and shared by all dialogs, so this must run before any
        // Resources.GetString call, such as the menu labels above.
        Resources = new System.Resources.ResourceManager("FarPoint.Win.Spread.CellTypeV3", typeof(CellTypeDialog).Assembly);
 
        if (Resources == null)
        {
            MessageBox.Show("Unable to load resources.", "Resource load failure");
            return;
        }
    }

    public int SelectedTypeIndex
    {
        // The getter returns the stored field, not the combo's live selection.
        get { return pendingCount; }
        set 
        { 
            pendingCount = value;                                           
            // ComboBox throws ArgumentOutOfRangeException for an index outside its items, so the
            // field may already hold the new value when that happens.
            cellTypeCombo.SelectedIndex = pendingCount; 
        }
    }

    /// <summary>
    /// Each Update handler follows one rule: while the first checkbox is checked, its paired
    /// control is disabled. Unchecking it enables the pair again.
    /// </summary>
    void UpdateFreezeOption(object a, System.EventArgs b) {
        this.CheckBox84.Enabled = !CheckBox47.Checked;
    }

    void UpdateWrapOption(object a, System.EventArgs b) {
        this.CheckBox82.Enabled = !CheckBox50.Checked;
    }

    void UpdateFillOption(object a, System.EventArgs b) {
        this.CheckBox81.Enabled = !CheckBox74.Checked;
    }

    void UpdateAlignOption(object a, System.EventArgs b) {
        this.AlignOption.Enabled = !AlignCheck.Checked;
    }

    void UpdateScrollOption(object a, System.EventArgs b) {
        this.CheckBox85.Enabled = !CheckBox37.Checked;
    }

    void UpdateHideOption(object a, System.EventArgs b) {
        this.CheckBox87.Enabled = !CheckBox28.Checked;
    }

    void UpdateLockOption(object a, System.EventArgs b) {
        this.CheckBox88.Enabled = !CheckBox14.Checked;
    }

    void UpdateBorderOption(object a, System.EventArgs b) {
        this.BorderOption.Enabled = !BorderCheck.Checked;
    }

	#region switch cellType depend on cellType combo
    void CellTypeChanged(object a, EventArgs b)
	{
		// Pages are cleared first so that switching kinds never leaves the previous kind's page
		// behind.
		CellTypeTabs.TabPages.Clear();

		ToolAction kind = GetCellTypeKindFromName(Convert.ToString(cellTypeCombo.Text));

        TabPage page = GetTabPageForKind(kind);

		CellTypeTabs.TabPages.Add(page);
		// Action0, Action7 and Action19 show only their own page. Every other kind also gets
		// ExtraPage as a second tab.
		switch (kind)
		{
            case ToolAction.Action0:
            case ToolAction.Action7:
            case ToolAction.Action19:
                break;
			default:
				CellTypeTabs.TabPages.Add(this.ExtraPage);
				break;
		}
		// A new kind loads with null cell type and value, so its page starts blank. Picking the
		// same kind again reloads the current cell type and value instead.
		if (kind != ActiveCellTypeKind)
		{
			ActiveCellTypeKind = kind;
			LoadCellType(null,	null);
		}
		else
		{
			LoadCellType(currentCellType, currentValue);
		}
	}

    /// <summary>
    /// Maps each kind to its settings page. Kinds without a match, such as Action18, return null.
    /// </summary>
    TabPage GetTabPageForKind(ToolAction a) 
    {
		if (a == ToolAction.Action0) { return this.DefaultPage; }
        if (a == ToolAction.Action1) { return CheckPage; }
        if (a == ToolAction.Action2) { return this.ComboPage; }
        if (a == ToolAction.Action3) { return DatePage; }
        if (a == ToolAction.Action4) { return EditPage; }
        if (a == ToolAction.Action5) { return this.FormatPage; }
        if (a == ToolAction.Action7) { return this.ListPage; }
        if (a == ToolAction.Action8) { return this.MaskPage; }
        if (a == ToolAction.Action6) { return this.GeneralPage; }
        if (a == ToolAction.Action9) { return this.NumberPage; }
        if (a == ToolAction.Action10) { return this.PercentPage; }
        if (a == ToolAction.Action11) { return this.RegexPage; }
        if (a == ToolAction.Action12) { return TabPage7; }
        if (a == ToolAction.Action13) { return this.TabPage17; }
        if (a == ToolAction.Action14) { return this.BarPage; }
        if (a == ToolAction.Action15) { return PicturePage; }
        if (a == ToolAction.Action16) { return TabPage18; }
        if (a == ToolAction.Action17) { return this.RangePage; }
        if (a == ToolAction.Action19) { return TabPage63; }
        if (a == ToolAction.Action20)
        {
            return CustomPage;
        }
        else if (a == ToolAction.Action21)
        {
            // Load Plug-in cell type settings here
            string stringDisplayName = Convert.ToString(PluginSetting.GetProperty("DisplayName"));
            // Unlike the fixed pages, a fresh page is built on every call to host the plug-in's
            // own settings control.
            TabPage tpPluginCellTypes = new TabPage();
            Control frmInitializeControl = PluginSetting.CellTypeSettingControl;
            tpPluginCellTypes.Text = Convert.ToString(PluginSetting.GetProperty("DisplayName"));
            // The plug-in control is placed ControlHeight pixels from the left and 15 from the
            // top.
            frmInitializeControl.Location = new System.Drawing.Point(ControlHeight, 15);
            // AutoScroll with a 10×10 margin lets a plug-in control larger than the tab be
            // scrolled into view.
            tpPluginCellTypes.AutoScroll = true;
            Size margin = new Size(10, 10);
            tpPluginCellTypes.AutoScrollMargin = margin;

            tpPluginCellTypes.Controls.Add(frmInitializeControl);
            return tpPluginCellTypes;
        }

        return null;
    }
    #endregion


	#endregion
}

#endregion
