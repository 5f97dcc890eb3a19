/*
 * Provides the owner-drawn list box that holds pivot fields for one area, and the item type it
 * paints. AreaListBox keeps its own keyboard caret, which Tab and Shift+Tab move through the
 * native list box. It opens one shared context menu for an item on a right-click inside that item,
 * or on Space or Enter. The index of that item is exposed through ItemToRemove, and the menu
 * through FieldMenu. Every entry must be a CheckItem, which holds a copy of a pivot field's
 * settings, draws itself with a trailing drop-down arrow, clones, sorts by name and converts back
 * into a PivotDataField.
 */
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

internal class AreaListBox : ListBox
{
    /// <summary>
    /// Win32 list box message that moves the focus caret to the item whose index is passed as
    /// wParam.
    /// </summary>
    internal const uint SETCARETINDEX = 0x019E;
    /// <summary>
    /// Index of the item the menu was last opened for. A click that is not a right-click inside an
    /// item sets it to -1, and closing the menu leaves it unchanged.
    /// </summary>
    private int itemToRemove;
    /// <summary>
    /// One context menu shared by every item. A right-click stores the item index in its Tag, and
    /// closing the menu clears the Tag.
    /// </summary>
    private ContextMenuStrip menu;
    private RalraNo _RalraNo;
    private IContainer components;

    internal int ItemToRemove
    {
        get
        {
            return this.itemToRemove;
        }
    }

    internal ContextMenuStrip FieldMenu
    {
        get
        {
            return this.menu;
        }
    }

    public AreaListBox()
    {
        InitializeComponent();
        InitializeMenu();
        this.ResizeRedraw = true;
    }

    /// <summary>
    /// An empty list has nothing to land on, so focus moves on to the next control in tab order,
    /// backward when forward is false, instead of stopping here.
    /// </summary>
    protected override void Select(bool directed, bool forward)
    {
        if (this.Items.Count == 0)
        {
            var f = this.FindForm();
            if (f != null)
            {
                f.SelectNextControl(this, forward, true, true, true);
            }
        }
        else
        {
            base.Select(directed, forward);
        }
    }
    /// <summary>
    /// Caret index kept here for Tab; Space and Enter read it back from the native caret.
    /// </summary>
    int itemTofocus;
    protected override void OnGotFocus(EventArgs e)
    {
        // Each time focus arrives, the caret restarts at the first item, so a walk with Tab always
        // begins from the top.
        itemTofocus = 0;
        base.OnGotFocus(e);
        SendMessage(this.Handle, SETCARETINDEX, (uint)itemTofocus, 0);
    }
    /// <summary>
    /// Tab and Shift+Tab move the caret one item and are consumed while a neighbour exists. From
    /// the last item (Tab) or the first (Shift+Tab), the key falls through to base handling. For
    /// example, with three items and the caret on 2, Tab reaches base.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Tab)
        {
            if ((itemTofocus < Items.Count - 1))
            {
                itemTofocus++;
                SendMessage(this.Handle, SETCARETINDEX, (uint)itemTofocus, 0);
                return true;
            }
        }
        else if (keyData == (Keys.Shift | Keys.Tab))
        {
            if (itemTofocus > 0)
            {
                itemTofocus--;
                SendMessage(this.Handle, SETCARETINDEX, (uint)itemTofocus, 0);
                return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern uint SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

    /// <summary>
    /// Must be called after construction: InitializeMenu runs while _RalraNo is still null, so its
    /// skin branch never applies and the renderer is set only here.
    /// </summary>
    internal void InitializeTheme(RalraNo spread)
    {
        this._RalraNo = spread;
        if (this.menu != null)
        {
            this.menu.Renderer = this._RalraNo.ActiveSkin.ContextMenuRenderer;
        }
    }

    private void InitializeMenu()
    {
        this.menu = new ContextMenuStrip();
        // Captions come from this type's localized resources, while each item's Name is a fixed
        // key, so an item can be found independently of the display language.
        ResourceManager resourceManager = new ComponentResourceManager(typeof(AreaListBox));
        if (this._RalraNo != null)
        {
            this.menu.Renderer = this._RalraNo.ActiveSkin.ContextMenuRenderer;
        }

        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveUp")) { Name = "MoveUp" });
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveDown")) { Name = "MoveDown" });
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveToBeginning")) { Name = "MoveToBeginning" });
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveToEnd")) { Name = "MoveToEnd" });

        this.menu.Items.Add(new ToolStripSeparator());
        // Icons are read as manifest resources from the assembly that defines RalraNo.
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveToReportFilter"), new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.ReportFilter.ico"))) { Name = "MoveToReportFilter" });
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveToRowLabels"), new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.ColumnLabels.ico"))) { Name = "MoveToRowLabels" });
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveToColumnLabels"), new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.RowLabels.ico"))) { Name = "MoveToColumnLabels" });
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("MoveToValues"), new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico"))) { Name = "MoveToValues" });

        this.menu.Items.Add(new ToolStripSeparator());
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("RemoveField"), new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.RemoveField.ico"))) { Name = "RemoveField" });
        this.menu.Items.Add(new ToolStripSeparator());
        this.menu.Items.Add(new ToolStripMenuItem(resourceManager.GetString("FieldSettings"), new Bitmap((typeof(RalraNo)).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.PivotTable.FieldSettings.ico"))) { Name = "FieldSettings" });

        // However the menu closes, the selection and the Tag are cleared, so the next right-click
        // on any item opens it again.
        this.menu.Closed += Menu_Closed;
    }

    private void Menu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        this.SelectedItem = null;
        this.SelectedIndex = -1;
        this.menu.Tag = null;
    }

    /// <summary>
    /// A right-click inside an item's rectangle opens the menu below that item, or closes it if the
    /// Tag shows it is already open for the same index. Any other click, including one where
    /// IndexFromPoint finds no item (-1), closes the menu, clears the selection and sets
    /// ItemToRemove to -1.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        var index = this.IndexFromPoint(e.Location);
        if (index != -1 && index < this.Items.Count)
        {
            var box = this.GetItemRectangle(index);
            if (e.Button == MouseButtons.Right && box.Contains(e.Location))
            {
                this.itemToRemove = index;

                if (this.menu.Tag is int)
                {
                    var tag = (int)this.menu.Tag;
                    if (tag == index)
                    {
                        this.menu.Close();
                        this.menu.Tag = null;
                        this.SelectedItem = null;
                        this.SelectedIndex = -1;
                    }
                    else
                    {
                        this.menu.Show(this, box.Left, box.Bottom);
                        this.menu.Tag = index;
                    }

                }
                else
                {
                    this.menu.Show(this, box.Left, box.Bottom);
                    this.menu.Tag = index;
                }
            }
            else
            {
                this.itemToRemove = -1;
                this.menu.Close();
                this.SelectedItem = null;
                this.SelectedIndex = -1;
            }
        }
        else
        {
            this.itemToRemove = -1;
            this.menu.Close();
            this.SelectedItem = null;
            this.SelectedIndex = -1;
        }
        base.OnMouseUp(e);
    }
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Space or Enter opens the menu for the caret item, matching a right-click. The caret
        // follows arrow keys and clicks, so it is read back from the list box first.
        if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)
        {
            itemTofocus = (int)SendMessage(this.Handle, 0x019F/*LB_GETCARETINDEX*/, 0, 0);
            // The uint reply is cast to int, so an all-ones reply becomes -1. An index of -1 or
            // past the end leaves the key to base handling. Otherwise the menu opens below that
            // item and the key is not passed on.
            if (itemTofocus != -1 && itemTofocus < Items.Count)
            {
                itemToRemove = itemTofocus;
                var box = this.GetItemRectangle(itemTofocus);
                this.menu.Show(this, box.Left, box.Bottom);
                return;
            }
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Every item must be a CheckItem, or the cast throws. Index -1 has no item to draw.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (e.Index == -1)
            return;

        var item = (CheckItem)this.Items[e.Index];
        item.Draw(e, this.Margin);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// OwnerDrawVariable routes all painting through OnDrawItem. The components container only
    /// backs Dispose, and nothing is added to it here.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();

        this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        this.DoubleBuffered = true;
    }
}
/// <summary>
/// Keeps values copied from a pivot field at construction, so later changes to the field are not
/// seen until a new item is built.
/// </summary>
internal class CheckItem : ICloneable<CheckItem>, IComparable<CheckItem>
{
    private bool LabelArea;
    private bool IsCalculated;
    internal string Name;
    internal int Index;
    internal ConsolidationFunction Function;
    internal PivotFieldOrientation Orientation;
    internal bool IsCalc;
    internal string NumFormat;
    internal PivotFieldCalculation Calculation;
    internal int BaseItem;
    internal int BaseField;
    internal int Position;
    private CheckItem() { }
    /// <summary>
    /// Reads and writes the private LabelArea flag. It starts false, and Clone copies it.
    /// </summary>
    public bool HasFieldValueFilter
    {
        get
        {
            return this.LabelArea;
        }
        set
        {
            this.LabelArea = value;
        }
    }
    /// <summary>
    /// Reads and writes IsCalculated, which the field constructor sets to true for any field whose
    /// orientation is not Hidden.
    /// </summary>
    public bool Checked
    {
        get
        {
            return this.IsCalculated;
        }
        set
        {
            this.IsCalculated = value;
        }
    }
    /// <summary>
    /// BaseField and BaseItem are read only for Data fields, and each is 0 when the field has none.
    /// Position is -1 for Hidden fields.
    /// </summary>
    public CheckItem(IPivotField fld)
    {
        this.LabelArea = false;
        this.IsCalculated = (fld.Orientation == PivotFieldOrientation.Hidden) ? false : true;
        this.Index = fld.Index;
        this.Name = string.IsNullOrEmpty(fld.Name) ? fld.Name : fld.Caption;
        this.Function = fld.Function;
        this.IsCalc = fld.IsCalculated;
        this.Orientation = fld.Orientation;
        this.NumFormat = fld.NumberFormat;
        this.Calculation = fld.Calculation;

        if (this.Orientation == PivotFieldOrientation.Data)
        {
            this.BaseField = fld.BaseField?.Index ?? 0;
            this.BaseItem = fld.BaseItem?.Index ?? 0;
        }

        this.Position = this.IsCalculated ? fld.Position : -1;
    }
    /// <summary>
    /// Builds an item with no field behind it. Checked and HasFieldValueFilter stay false,
    /// Function, Calculation, BaseField and BaseItem keep their defaults, and NumFormat stays null.
    /// </summary>
    public CheckItem(int index, PivotFieldOrientation loc, string name)
    {
        this.Name = name;
        this.Index = index;
        this.Orientation = loc;
        this.IsCalc = false;
        this.Position = -1;
    }
    public void Draw(DrawItemEventArgs e, Padding margin)
    {
        var bounds = e.Bounds;

        // A selected row gets a light gray fill and a dark gray outline one pixel narrower than
        // the row. DrawRectangle covers Width + 1 pixels, so the full width would spill past the
        // right edge.
        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
            e.Graphics.FillRectangle(Brushes.LightGray, bounds);
            var rectangle = bounds;
            rectangle.Width -= 1;
            e.Graphics.DrawRectangle(Pens.DarkGray, rectangle);
        }
        else
        {
            // An unselected row is filled white on bounds grown by one pixel on each side, so the
            // fill also covers the border around the row.
            bounds.Inflate(1, 1);
            e.Graphics.FillRectangle(Brushes.White, bounds);
        }

        var left = 0;
        // An item whose Index is -2 gets the Values icon at the left, centred vertically, and its
        // text starts right after the icon. The icon size is 16 pixels scaled by DPI and rounded
        // away from zero, so a scale of 1.25 gives 20.
        if (this.Index == -2)
        {
            int imageDim = (int)Math.Round(16.0f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
            var img = EditorState.LoadBitmapFromAssembly(typeof(RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico", imageDim);
            bounds.Inflate(1, 1);

            e.Graphics.DrawImage(img, e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - img.Height) / 2, img.Width, img.Height);
            left = e.Bounds.X + img.Width;
        }

        //Draw text
        var text = this.Name;
        var sf = new StringFormat() { FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center };
        // The text rectangle stops 9 pixels short of the right edge at 96 dpi (13.5 at 144 dpi),
        // which leaves room for the arrow. Long names stay on one line and are cut with an
        // ellipsis.
        e.Graphics.DrawString(text, e.Font, Brushes.Black, new RectangleF(left, e.Bounds.Top, e.Bounds.Width - left - 9.0f * e.Graphics.DpiX / 96.0f, e.Bounds.Height), sf);

        GlyphCheckedListBox.DrawArrowDown(e.Graphics, e.Bounds);
        e.DrawFocusRectangle();
    }
    /// <summary>
    /// Rebuilds a data field from the stored settings, including Position, which is -1 for an item
    /// made from a hidden field.
    /// </summary>
    internal PivotDataField GetPivotDataField()
    {
        PivotDataField dataField = new PivotDataField(this.Index);
        dataField.Function = this.Function;
        dataField.Name = this.Name;
        dataField.Calculation = this.Calculation;
        dataField.BaseItem = this.BaseItem;
        dataField.BaseField = BaseField;
        dataField.Position = this.Position;
        return dataField;
    }
    /// <summary>
    /// Copies each field through the private constructor. Any field added to the class must also be
    /// copied here, or clones lose it.
    /// </summary>
    public CheckItem Clone()
    {
        CheckItem item = new CheckItem();
        item.Name = this.Name;
        item.Index = this.Index;
        item.Function = this.Function;
        item.LabelArea = this.LabelArea;
        item.IsCalculated = this.IsCalculated;
        item.IsCalc = this.IsCalc;
        item.Orientation = this.Orientation;
        item.NumFormat = this.NumFormat;
        item.Calculation = this.Calculation;
        item.BaseItem = this.BaseItem;
        item.BaseField = this.BaseField;
        item.Position = this.Position;
        return item;
    }
    /// <summary>
    /// Orders items by Name using culture-sensitive string comparison, and a null item sorts first.
    /// </summary>
    public int CompareTo(CheckItem item)
    {
        if (item == null)
            return 1;

        return this.Name.CompareTo(item.Name);
    }
}
