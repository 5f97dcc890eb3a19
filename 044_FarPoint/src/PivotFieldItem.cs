/*
 * Represents one pivot-table field as an entry in an owner-drawn field list. It copies a field's
 * name, source index, summary function, orientation, number format, calculation, base field and
 * item, and position out of an IPivotField, or takes just an index, orientation and name. It
 * paints itself into a list box row and can turn back into a PivotDataField. Clone copies every
 * value, including selection and placement state, and CompareTo orders entries by display name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;

internal class PivotFieldItem : ICloneable<PivotFieldItem>, IComparable<PivotFieldItem>
{
    private bool isPlaced = false;
    private bool isSelected = false;

    internal string displayName;
    internal int sourceIndex;
    internal ConsolidationFunction summaryFunction;
    internal PivotFieldOrientation orientation;
    internal bool isCalculated = false;
    internal string numberFormat;
    internal PivotFieldCalculation calculation;
    internal int baseItemIndex;//BaseItemIndex
    internal int baseFieldIndex;//BaseFieldIndex
    internal int position;//Position

    public bool IsSelected
    {
        get
        {
            return this.isSelected;
        }
        set
        {
            this.isSelected = value;
        }
    }

    public bool IsPlaced
    {
        get
        {
            return this.isPlaced;
        }
        set
        {
            this.isPlaced = value;
        }
    }

    private PivotFieldItem()
    {
    }

    public PivotFieldItem(IPivotField field)
    {
        this.isSelected = false;
        // A field counts as placed when its orientation is anything but None; only then is its
        // real position kept (see the end of this constructor), otherwise position is -1.
        this.isPlaced = field.Orientation != PivotFieldOrientation.None;
        this.sourceIndex = field.Index;
        this.displayName = string.IsNullOrEmpty(field.Name) ? field.Name : field.Caption;
        this.summaryFunction = field.Function;
        this.isCalculated = field.IsCalculated;
        this.numberFormat = field.NumberFormat;
        this.calculation = field.Calculation;
        this.orientation = field.Orientation;
        // Base field and base item indexes are read only for data fields, and a missing base field
        // or item becomes 0. For other orientations both stay at the int default of 0.
        if (this.orientation == PivotFieldOrientation.Data)
        {
            baseFieldIndex = field.BaseField != null ? field.BaseField.Index : 0;
            baseItemIndex = field.BaseItem != null ? field.BaseItem.Index : 0;
        }
        position = isPlaced ? field.Position : -1;
    }

    /// <summary>
    /// Builds an entry with no IPivotField behind it, so the summary function, number format,
    /// calculation and base indexes keep their defaults, and isPlaced stays false.
    /// </summary>
    public PivotFieldItem(int sourceIndex, PivotFieldOrientation orientation, string displayName)
    {
        this.displayName = displayName;
        this.sourceIndex = sourceIndex;
        this.orientation = orientation;
        this.isCalculated = false;
        position = -1;
    }

    public void DrawEntry(DrawItemEventArgs e, Padding padding)
    {
        Rectangle bounds = e.Bounds;

        //Draw background
        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
            e.Graphics.FillRectangle(Brushes.LightGray, bounds);
            Rectangle borderBounds = bounds;
            // DrawRectangle covers Width + 1 pixels, so shrinking the width by one keeps the right
            // border inside the row.
            borderBounds.Width -= 1;
            e.Graphics.DrawRectangle(Pens.DarkGray, borderBounds);
        }
        else
        {
            // The unselected fill grows one pixel on every side, so the white also covers the rim
            // where a selection border could be drawn.
            bounds.Inflate(1, 1);
            e.Graphics.FillRectangle(Brushes.White, bounds);
        }

        //Draw image
        int textLeft = 0;
        // An index of -2 marks the Values entry, which gets an icon 16 pixels wide at 96 DPI
        // scaled by the DPI factor; a factor of 1.5 gives 24 pixels. The text then starts just
        // right of the icon.
        if (this.sourceIndex == -2) // Value
        {
            int iconSize = (int)Math.Round(16f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
            Image icon = CellEditorModifiedState.LoadIconBitmap(typeof(FarPoint.Win.Spread.RalraNo), "FarPoint.Win.Spread.SpreadResources.PivotTable.Values.ico", iconSize);
            bounds.Inflate(1, 1);
            e.Graphics.DrawImage(icon, e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
            textLeft = e.Bounds.X + icon.Width;
        }

        //Draw string
        string text = this.displayName;
        System.Drawing.StringFormat format = new StringFormat()
        {
            FormatFlags = StringFormatFlags.NoWrap,
            Trimming = StringTrimming.EllipsisCharacter,
            LineAlignment = StringAlignment.Center
        };

        // The text box stops 9 pixels short of the right edge at 96 DPI (13.5 at 144 DPI), leaving
        // room for the drop arrow drawn next. Long names are cut with an ellipsis rather than
        // wrapped.
        e.Graphics.DrawString(text, e.Font, Brushes.Black,
            new RectangleF(textLeft, e.Bounds.Top, e.Bounds.Width - textLeft - 9F * e.Graphics.DpiX / 96F, e.Bounds.Height), format);

        //Draw separator
        SpreadCheckedListBox.DrawDropArrow(e.Graphics, e.Bounds);

        //Draw focus rectangle
        e.DrawFocusRectangle();
    }

    /// <summary>
    /// Creates a data field for the same source index and copies the summary function, name,
    /// calculation, base indexes and position onto it.
    /// </summary>
    internal PivotDataField ToPivotDataField()
    {
        PivotDataField dataField = new PivotDataField(this.sourceIndex);
        dataField.Function = this.summaryFunction;
        dataField.Name = this.displayName;
        dataField.Calculation = this.calculation;
        dataField.BaseItem = this.baseItemIndex;
        dataField.BaseField = baseFieldIndex;
        dataField.Position = this.position;
        return dataField;
    }

    /// <summary>
    /// Uses the private empty constructor so that no IPivotField is needed, then copies every value
    /// so the clone can be edited apart from this entry.
    /// </summary>
    public PivotFieldItem Clone()
    {
        PivotFieldItem clone = new PivotFieldItem();
        clone.displayName = this.displayName;
        clone.sourceIndex = this.sourceIndex;
        clone.summaryFunction = this.summaryFunction;
        clone.isPlaced = this.isPlaced;
        clone.isSelected = this.isSelected;
        clone.isCalculated = this.isCalculated;
        clone.orientation = this.orientation;
        clone.numberFormat = this.numberFormat;
        clone.calculation = this.calculation;
        clone.baseItemIndex = this.baseItemIndex;
        clone.baseFieldIndex = this.baseFieldIndex;
        clone.position = this.position;
        return clone;
    }

    /// <summary>
    /// A null entry sorts before any entry; otherwise the display names are compared with the
    /// culture-sensitive string comparison.
    /// </summary>
    public int CompareTo(PivotFieldItem other)
    {
        if (other == null)
        {
            return 1;
        }
        else
        {
            return this.displayName.CompareTo(other.displayName);
        }
    }
}
