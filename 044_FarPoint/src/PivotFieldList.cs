/*
 * Provides an owner-drawn list box of PivotFieldItem entries. A left click, or Space or Enter on
 * the current entry, opens a shared context menu of move, remove and settings commands just below
 * that entry. The index of that entry is kept in openedItemIndex, which callers read through
 * OpenedItemIndex to learn which field a menu command is for. The menu's Tag holds the index whose
 * menu is open, so a second click on the same entry closes it. Tab and Shift+Tab move the native
 * current item with LB_SETCURSEL messages instead of leaving the list, and an empty list hands
 * focus straight to the next control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class PivotFieldList : ListBox
{
    internal const uint FocusItemMessage = 0x019E;//LB_SETCURSEL;
    /// <summary>
    /// Index of the entry whose menu was opened last; set to -1 when a click misses every entry or
    /// uses another button.
    /// </summary>
    private int openedItemIndex;
    private ContextMenuStrip itemMenu;
    private RalraNo spread;
    /// <summary>
    /// Entry that Tab and Shift+Tab move through. It is reset to 0 when focus arrives and read
    /// again from the native caret on Space or Enter.
    /// </summary>
    private int focusedIndex = 0;

    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    internal static extern uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

    internal int OpenedItemIndex
    {
        get
        {
            return this.openedItemIndex;
        }
    }

    internal ContextMenuStrip ItemMenu
    {
        get
        {
            return this.itemMenu;
        }
    }

    public PivotFieldList()
    {
        this.InitializeComponent();
        this.InitializeItemMenu();
        this.ResizeRedraw = true;
    }

    /// <summary>
    /// An empty list gives nothing to select, so focus moves on to the next control in the tab
    /// direction given by forward; with no parent form nothing happens.
    /// </summary>
    protected override void Select(bool directed, bool forward)
    {
        if (this.Items.Count == 0)
        {
            Form form1 = this.FindForm();
            if (form1 != null)
                form1.SelectNextControl(this, forward, true, true, true);
        }
        else
            base.Select(directed, forward);
    }

    /// <summary>
    /// Every time focus arrives the first entry is made current. The message is sent after the base
    /// handler has run.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
        this.focusedIndex = 0;
        base.OnGotFocus(e);
        SendMessage(this.Handle, FocusItemMessage, (uint)this.focusedIndex, 0);
    }

    /// <summary>
    /// Tab steps one entry at a time until the last one. With 3 entries, Tab at index 2 falls
    /// through to the base handler so focus can leave the list, and Shift+Tab does the same at
    /// index 0.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Tab && this.focusedIndex < (Items.Count - 1))
        {
            this.focusedIndex++;
            SendMessage(this.Handle, FocusItemMessage, (uint)this.focusedIndex, 0);
            return true;
        }
        else if (keyData == (Keys.Shift | Keys.Tab) && this.focusedIndex > 0)
        {
            this.focusedIndex--;
            SendMessage(this.Handle, FocusItemMessage, (uint)this.focusedIndex, 0);
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// The spread's active skin renderer is applied to the menu, so spread must not be null here.
    /// </summary>
    internal void SetSpread(RalraNo spread)
    {
        this.spread = spread;
        if (this.itemMenu != null)
            this.itemMenu.Renderer = this.spread.ActiveSkin.dhz;
    }

    /// <summary>
    /// Each menu item gets a Name matching its resource key so that code handling the menu can tell
    /// the commands apart. Texts come from this type's resources, and icons come from manifest
    /// resources in the spread assembly.
    /// </summary>
    private void InitializeItemMenu()
    {
        this.itemMenu = new ContextMenuStrip();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(PivotFieldList));
        if (this.spread != null)
            this.itemMenu.Renderer = this.spread.ActiveSkin.dhz;
        this.itemMenu.Items.AddRange(new ToolStripItem[] 
            { 
                new ToolStripMenuItem(resources.GetString("MoveUp"))
                    {
                        Name = "MoveUp"
                    },
                new ToolStripMenuItem(resources.GetString("MoveDown"))
                    {
                        Name = "MoveDown"
                    },
                new ToolStripMenuItem(resources.GetString("MoveToBeginning"))
                    {
                        Name = "MoveToBeginning"
                    },
                 new ToolStripMenuItem(resources.GetString("MoveToEnd"))
                    {
                        Name = "MoveToEnd"
                    },
                new ToolStripSeparator(),
                new ToolStripMenuItem(resources.GetString("MoveToReportFilter"), new System.Drawing.Bitmap(
                typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                    "FarPoint.Win.Spread.SpreadResources.PivotTable.ReportFilter.ico")))
                    {
                        Name = "MoveToReportFilter"
                    },
                new ToolStripMenuItem(resources.GetString("MoveToRowLabels"), new System.Drawing.Bitmap(
                typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                    "FarPoint.Win.Spread.SpreadResources.PivotTable.ColumnLabels.ico")))
                    {
                        Name ="MoveToRowLabels"
                    },
                new ToolStripMenuItem(resources.GetString("MoveToColumnLabels"), new System.Drawing.Bitmap(
                typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                    "FarPoint.Win.Spread.SpreadResources.PivotTable.RowLabels.ico")))
                    {
                        Name = "MoveToColumnLabels"
                    },
                new ToolStripMenuItem(resources.GetString("MoveToValues"), new System.Drawing.Bitmap(
                typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                    "FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico")))
                    {
                        Name = "MoveToValues"
                    },
                new ToolStripSeparator(),
                new ToolStripMenuItem(resources.GetString("RemoveField"), new System.Drawing.Bitmap(
                typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                    "FarPoint.Win.Spread.SpreadResources.PivotTable.RemoveField.ico")))
                    {
                        Name = "RemoveField"
                    },
                new ToolStripSeparator(),
                new ToolStripMenuItem(resources.GetString("FieldSettings"), new System.Drawing.Bitmap(
                typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream(
                    "FarPoint.Win.Spread.SpreadResources.PivotTable.FieldSettings.ico")))
                    {
                        Name = "FieldSettings"
                    }
                    
            });
        // Closing the menu in any way clears the selection and the Tag, so the next click on the
        // same entry opens the menu again instead of closing it.
        this.itemMenu.Closed += new ToolStripDropDownClosedEventHandler(this.ItemMenu_Closed);
    }

    private void ItemMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        this.SelectedItem = null;
        this.SelectedIndex = -1;
        this.itemMenu.Tag = null;
    }

    /// <summary>
    /// Example: a left click on entry 2 shows the menu at the bottom-left of that row and sets Tag
    /// to 2. A second left click on entry 2 finds Tag equal to 2, closes the menu and clears the
    /// selection. A right click, or a click below the last entry, sets openedItemIndex to -1 and
    /// closes the menu.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        int indexFromPoint = IndexFromPoint(e.Location);
        // IndexFromPoint gives -1 when no entry is under the point; the count check also guards
        // the later GetItemRectangle call.
        if (indexFromPoint != -1 && indexFromPoint < this.Items.Count)
        {
            Rectangle itemRectangle = this.GetItemRectangle(indexFromPoint);
            if (e.Button == MouseButtons.Left && itemRectangle.Contains(e.Location))
            {
                this.openedItemIndex = indexFromPoint;
                //if the selected item is clicked again, close the assigned context menu.
                if (this.itemMenu.Tag is int && (int)this.itemMenu.Tag == indexFromPoint)
                {
                    this.itemMenu.Close();
                    this.itemMenu.Tag = null;
                    this.SelectedItem = null;
                    this.SelectedIndex = -1;
                }
                else
                {
                    this.itemMenu.Show(this, new Point(itemRectangle.Left, itemRectangle.Bottom));
                    this.itemMenu.Tag = indexFromPoint;
                }
            }
            else
            {
                this.openedItemIndex = -1;
                this.itemMenu.Close();
                this.SelectedItem = null;
                this.SelectedIndex = -1;
            }
        }
        else
        {
            this.openedItemIndex = -1;
            this.itemMenu.Close();
            this.SelectedItem = null;
            this.SelectedIndex = -1;
        }
        base.OnMouseUp(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
        {
            // Reads the current item of the native list box, which follows arrow keys and clicks.
            this.focusedIndex = (int)SendMessage(this.Handle, 0x019F/*LB_GETCARETINDEX*/, 0, 0);
            // A caret of -1 or past the end opens nothing. When the menu opens, the method returns
            // without calling the base handler, so the key goes no further.
            if (this.focusedIndex != -1 && this.focusedIndex < this.Items.Count)
            {
                this.openedItemIndex = this.focusedIndex;
                Rectangle itemRectangle = this.GetItemRectangle(this.focusedIndex);
                this.itemMenu.Show(this, new Point(itemRectangle.Left, itemRectangle.Bottom));
                return;
            }
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// An index of -1 comes with no item to paint. Otherwise each row is painted by its own entry,
    /// with the list's Margin passed as padding.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (e.Index == -1)
        {
            return;
        }
        PivotFieldItem field1 = (PivotFieldItem)Items[e.Index];
        field1.DrawEntry(e, this.Margin);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    private IContainer components;

    /// <summary>
    /// OwnerDrawVariable routes every row through OnDrawItem, and double buffering paints each
    /// frame off screen before showing it.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.DrawMode = DrawMode.OwnerDrawVariable;
        this.DoubleBuffered = true;
    }
}
