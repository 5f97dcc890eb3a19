/*
 * Manages the settings tabs of a cell-type editor dialog. The selected name in ItemAlignCombo is
 * mapped to a SlotIndex kind, GetTabPage picks the matching tab page, and the tab control is
 * rebuilt from that page plus ExtraPage. The result is then handed to the ApplyCellType overload
 * with either empty or existing values. The class also sets the reset menu text, paints the
 * preview divider, loads resources, mirrors SelectedIndex into the combo, and keeps dependent
 * checkboxes enabled or disabled.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

internal partial class CellTypeEditorForm : Form
{
    /// <summary>
    /// Remembers which tab pages already have a DPI-scaled font, so a page that is shown again is
    /// not scaled a second time.
    /// </summary>
    private readonly HashSet<TabPage> dpiScaledTabPages = new HashSet<TabPage>();
    #region "Methods"

    private void ApplyCellType(object sender, System.EventArgs e)
    {
        // Tabs are cleared first, so only the pages for the current kind stay visible.
        SettingsTabControl.TabPages.Clear();

        SlotIndex style = GetCellTypeKindFromDisplayName(Convert.ToString(ItemAlignCombo.Text));

        System.Windows.Forms.TabPage tab = GetTabPage(style);
        // HashSet.Add returns false for a page already in the set, so each page is scaled at most
        // once. For example, with dpiScaleFactor 1.5, an 8.25pt font becomes 12.375pt.
        if (dpiScaleFactor != 1 && dpiScaledTabPages.Add(tab))
        {
            tab.Font = new Font(tab.Font.FontFamily, tab.Font.Size * dpiScaleFactor);
        }
        SettingsTabControl.TabPages.Add(tab);

        // ExtraPage is added for every kind except Slot00, Slot07, Slot19, Slot22 and Slot23.
        if (style != SlotIndex.Slot00 && style != SlotIndex.Slot07 && style != SlotIndex.Slot19 && style != SlotIndex.Slot22 && style != SlotIndex.Slot23)
            SettingsTabControl.TabPages.Add(this.ExtraPage);

        // When the kind has changed, CellType is updated first and the overload gets null for both
        // the cell type and the value. Reselecting the same kind passes the stored currentCellType
        // and cellValue instead.
        if (style != CellType)
        {
            CellType = style;
            ApplyCellType((ICellType)null, (object)null);
        }
        else
        {
            ApplyCellType(currentCellType, cellValue);
        }
    }

    // returns appropriate tabpage for a given style
    private System.Windows.Forms.TabPage GetTabPage(SlotIndex style)
    {
        if (style == SlotIndex.Slot22)
        {
            return AppearanceTabPage;
        }
        else if (style == SlotIndex.Slot23)
        {
            return FormatTabPage;
        }
        else if (style == SlotIndex.Slot00)
        {
            return GeneralTabPage;
        }
        else if (style == SlotIndex.Slot01)
        {
            return DatePage;
        }
        else if (style == SlotIndex.Slot02)
        {
            return ComboPage;
        }
        else if (style == SlotIndex.Slot03)
        {
            return ButtonPage;
        }
        else if (style == SlotIndex.Slot04)
        {
            return CheckPage;
        }
        else if (style == SlotIndex.Slot05)
        {
            return FormatPage;
        }
        else if (style == SlotIndex.Slot07)
        {
            return HeaderPage;
        }
        else if (style == SlotIndex.Slot08)
        {
            return ImagePage;
        }
        else if (style == SlotIndex.Slot06)
        {
            return HyperLinkTab;
        }
        else if (style == SlotIndex.Slot09)
        {
            return PasswordTabPage;
        }
        else if (style == SlotIndex.Slot10)
        {
            return CheckTabPage;
        }
        else if (style == SlotIndex.Slot11)
        {
            return MaskTabPage;
        }
        else if (style == SlotIndex.Slot12)
        {
            return ComboTabPage;
        }
        else if (style == SlotIndex.Slot13)
        {
            return HotkeyTabPage;
        }
        else if (style == SlotIndex.Slot14)
        {
            return ListPage;
        }
        else if (style == SlotIndex.Slot15)
        {
            return ImageOptionsTabPage;
        }
        else if (style == SlotIndex.Slot16)
        {
            return PicturePage;
        }
        else if (style == SlotIndex.Slot17)
        {
            return ButtonTabPage;
        }
        else if (style == SlotIndex.Slot19)
        {
            return FilterRangeSeventhTabPage;
        }
        else if (style == SlotIndex.Slot20)
        {
            return CustomPage;
        }
        // Slot21 builds a new page on every call. The page hosts PluginSetting's setting control
        // and takes its title from the plugin's DisplayName property.
        if (style == SlotIndex.Slot21)
        {
            string s = Convert.ToString(PluginSetting.GetProperty("DisplayName") );

            TabPage p = new TabPage();
            
            Control ctl = PluginSetting.CellTypeSettingControl;

            p.Text = Convert.ToString(PluginSetting.GetProperty("DisplayName"));
            ctl.Location = new Point(Margin, 15);
            // Auto-scroll with a 10x10 margin lets the hosted control scroll when it is larger
            // than the page.
            p.AutoScroll = true;
            Size s2 = new Size(10, 10);
            p.AutoScrollMargin = s2;
            p.Controls.Add(ctl);
            return p;                
        }

        // Any kind not matched above, such as Slot18, yields null.
        return null;
    }
    #endregion

    private void OnResetMenuOpening(object sender, EventArgs e)
    {
        // The same menu item reads "clear" when the menu opens from a PictureBox and "reset" from
        // any other control.
        if (CellContextMenu.SourceControl is PictureBox)
            ResetMenuItem.Text = Resources.GetString("ct_Context_Clear");
        else
            ResetMenuItem.Text = Resources.GetString("ct_Context_Reset");

    }

    private void OnPaintPreview(object sender, PaintEventArgs e)
    {
        PaintDividerLine(sender, e);
    }
    
    #region controlchecks
	
    /// <summary>
    /// Loads the named resource set from this form's own assembly. Resources must be set this way
    /// before Resources.GetString is used, for example in OnResetMenuOpening.
    /// </summary>
    public static void LoadResources()
    {
        Resources = new System.Resources.ResourceManager("FarPoint.Win.Spread.CellTypeV3", typeof(CellTypeEditorForm).Assembly);
        if (Resources == null)
        {
            MessageBox.Show("Unable to load resources.", "Resource load failure");
            return;
        }
    }
    #endregion

    #region display properties
    /// <summary>
    /// The getter returns the stored field, not the combo's live SelectedIndex. The setter writes
    /// the field and then pushes the value to ItemAlignCombo.
    /// </summary>
    public int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }
        set
        {
            selectedIndex = value;
            ItemAlignCombo.SelectedIndex = selectedIndex;

        }
    }

    #endregion
    #region Check for changes in controls 
    /// <summary>
    /// Each Sync handler disables one dependent checkbox while its partner checkbox is checked, and
    /// enables it again when unchecked.
    /// </summary>
    private void SyncHideEnabled(object sender, EventArgs e)
    {
        DeepRangeFifthCheckBox.Enabled = !HideCheck.Checked;
    }       

    private void SyncResizeEnabled(object sender, EventArgs e)
    {
        DeepRangeThirdCheckBox.Enabled = !ListLastCheckBox.Checked;
    }

    private void SyncAutoEnabled(object sender, EventArgs e)
    {
        AutoOptionBox.Enabled = !DateTimeWordWrapCheckBox.Checked;
    }

    private void SyncScrollEnabled(object sender, EventArgs e)
    {
        DeepRangeSeventhCheckBox.Enabled = !FilterCheckBox.Checked;
    }

    private void SyncNoneEnabled(object sender, EventArgs e)
    {
        DeepRangeSixthCheckBox.Enabled = !ListFilterCheckBox.Checked;
    }

    private void SyncLockEnabled(object sender, EventArgs e)
    {
        DeepRangeEighthCheckBox.Enabled = !DeepOptionCheckBox.Checked;
    }

    private void SyncReadOnlyEnabled(object sender, EventArgs e)
    {
        DeepRangeNinthCheckBox.Enabled = !ExtraFirstCheckBox.Checked;
    }

    private void SyncSortEnabled(object sender, EventArgs e)
    {
        DeepRangeFourthCheckBox.Enabled = !SortCheck.Checked;
    }

    #endregion
}
