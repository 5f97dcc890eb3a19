/*
 * A named style tied to one SheetView that can mirror a source NamedStyle passed in as its style.
 * When it has a source, Book and ID come from that source, and the style follows the source's
 * Changed event: it copies the source over itself when the names match and it has no Book, then
 * raises Changed once. Following the ShouldSerialize convention, the style skips values equal to
 * the sheet's skin defaults. DetachSource drops the event link and the sheet.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;

[Serializable]
[TypeConverter(typeof(NamedStyleConverter))]
internal class SheetNamedStyle : FarPoint.Win.Spread.NamedStyle, System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// Owning sheet. It can be null, because DetachSource clears it, so each member that reads from
    /// it checks it first.
    /// </summary>
    internal FarPoint.Win.Spread.SheetView sheet;
    /// <summary>
    /// Set only when the constructor's style argument is a NamedStyle; Clone copies from it instead
    /// of from this style.
    /// </summary>
    internal FarPoint.Win.Spread.NamedStyle parentStyle;
    internal bool isUpdating;
    /// <summary>
    /// While false, OnChanged raises nothing. The handler clears it during CopyFrom so that
    /// whatever the copy triggers stays silent, then raises Changed once.
    /// </summary>
    private bool raiseChanged = true;

    internal SheetNamedStyle(SheetView sheet) : this(sheet, null, null, null) { }
    internal SheetNamedStyle(SheetView sheet, string name) : this(sheet, name, null, null) { }
    internal SheetNamedStyle(SheetView sheet, string name, string parent) : this(sheet, name, parent, null) { }
    /// <summary>
    /// style also goes to the base. If it is a NamedStyle, this instance subscribes to its Changed
    /// event, and only DetachSource removes that link.
    /// </summary>
    internal SheetNamedStyle(SheetView sheet, string name, string parent, StyleInfo style)
        : base(name, parent, style)
    {
        this.sheet = sheet;

        if (style is FarPoint.Win.Spread.NamedStyle)
        {
            this.parentStyle = (FarPoint.Win.Spread.NamedStyle)style;
            this.parentStyle.Changed += new EventHandler(OnParentStyleChanged);
        }
    }

    internal override GrapeCity.Spreadsheet.Win.SpreadWorkbook Book
    {
        get
        {
            if (this.parentStyle != null)
                return this.parentStyle.Book;
            else
                return base.Book;
        }
        // The setter always writes this style's own base value, but while parentStyle is set the
        // getter reads the source's book instead.
        set { base.Book = value; }
    }

    internal override int ID
    {
        get
        {
            if (this.parentStyle != null)
                return this.parentStyle.ID;
            else
                return base.ID;
        }
        // With a source, the id is written to the source, so the two share one id.
        set
        {
            if (this.parentStyle != null)
                this.parentStyle.ID = value;
            else
                base.ID = value;
        }
    }


    /// <summary>
    /// constructor used for deserialization.
    /// </summary>
    protected SheetNamedStyle(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
    }


    /// <summary>
    /// Used to reference a parent style by name. 
    /// </summary>
    public override string Parent
    {
        get
        {
            return base.Parent;
        }
        set
        {
            base.Parent = value;
        }
    }

    public override System.Drawing.Color BackColor
    {
        get { return base.BackColor; }
        set	{ base.BackColor = value; }
    }

    public override Color ForeColor
    {
        get { return base.ForeColor; }
        set { base.ForeColor = value; }
    }

    public override Font Font
    {
        get	{ return base.Font; }
        set { base.Font = value; }
    }

    public override NoteStyle NoteStyle
    {
        get { return base.NoteStyle; }
        // Notes are refreshed only on a real change, and only when a sheet is attached and
        // AutoUpdateNotes is on.
        set
        {
            if (base.NoteStyle != value)
            {
                base.NoteStyle = value;
                if (this.sheet != null && this.sheet.AutoUpdateNotes) this.sheet.UpdateNotes(-1, -1);
            }
        }
    }

    private bool ShouldSerializeNoteStyle()
    {
        return IsNoteStyleSet();
    }
    private bool ShouldSerializeLocked()
    {
        return IsLockedSet();
    }

    /// <summary>
    /// Used to indicate whether the Parent property should be serialized.
    /// </summary>
    /// <returns></returns>
    private bool ShouldSerializeParent()
    {
        // The sheet's default, filter bar header and filter bar styles each have a built-in parent
        // name, and Parent is written only when it differs from that name. Any other style writes
        // any Parent that is neither null nor empty.
        if ((this.sheet != null) && this == this.sheet.DefaultStyle)
        {
            return !Parent.Equals("DataAreaDefault");
        }
        else
        if ((this.sheet != null) && this == this.sheet.FilterBarHeaderStyle)
        {
            return !Parent.Equals("RowHeaderEnhanced");
        }
        else
        if ((this.sheet != null) && this == this.sheet.FilterBar.DefaultStyle)
        {
            return !Parent.Equals("FilterBarEnhanced");
        }

        return Parent != string.Empty && Parent != null;
    }

    private bool ShouldSerializeBackColor()
    {
        // A skin's color is a default: the cell color for the default style, the filter bar colors
        // for the two filter bar styles, and the header color for any other style. For example, a
        // header style whose color matches HeaderBackColor is skipped. Without a skin, any
        // non-empty color is written.
        if (this.sheet != null && this.sheet.activeSkin != null)
        {
            if (this == this.sheet.DefaultStyle)
            {
                return !this.sheet.activeSkin.CellBackColor.Equals(BackColor);
            }
            else if (this == this.sheet.FilterBarHeaderStyle)
            {
                return !this.sheet.activeSkin.FilterBarHeaderBackColor.Equals(BackColor);
            }
            else if (this == this.sheet.FilterBar.DefaultStyle)
            {
                return !this.sheet.activeSkin.FilterBarBackColor.Equals(BackColor);
            }
            return !this.sheet.activeSkin.HeaderBackColor.Equals(BackColor);
        }
        return !BackColor.Equals(Color.Empty);
    }

    private bool ShouldSerializeForeColor ()
    {
        // Same rule as ShouldSerializeBackColor, using the skin's fore colors.
        if (this.sheet != null && this.sheet.activeSkin != null)
        {
            if (this == this.sheet.DefaultStyle)
            {
                return !this.sheet.activeSkin.CellForeColor.Equals(ForeColor);
            }
            else if (this == this.sheet.FilterBarHeaderStyle)
            {
                return !this.sheet.activeSkin.FilterBarHeaderForeColor.Equals(ForeColor);
            }
            else if (this == this.sheet.FilterBar.DefaultStyle)
            {
                return !this.sheet.activeSkin.FilterBarForeColor.Equals(ForeColor);
            }
            return !this.sheet.activeSkin.HeaderForeColor.Equals(ForeColor);
        }
        return !ForeColor.Equals(Color.Empty);
    }

    private bool ShouldSerializeFont()
    {
        if (this.sheet != null && this.sheet.activeSkin != null)
        {
            // With bold header fonts on, a header or footer font is written only if it differs
            // from a bold version of Control.DefaultFont that keeps the existing style flags. A
            // null font, like elsewhere, is not written.
            if (this.sheet.activeSkin.HeaderFontBold &&
                (this == this.sheet.ColumnHeaderDefault || this == this.sheet.RowHeaderDefault || this == this.sheet.ColumnFooterDefault))
            {
                Font oldfont = Font;
                if (oldfont == null)
                    return false;
                // For example, an italic header font is compared with Control.DefaultFont in
                // Bold|Italic, so a different family or size makes it serializable.
                Font newfont = new Font(Control.DefaultFont, FontStyle.Bold | oldfont.Style);
                return !newfont.Equals(oldfont);
            }
            return (null != Font);
        }
        return (null != Font);
    }

    private void OnParentStyleChanged(object sender, EventArgs e)
    {
        // prevent an exception infinite recursion in copyfrom call
        if (!this.isUpdating)
        {
            this.isUpdating = true;
            this.raiseChanged = false;// clear changed
            // The copy happens only when this style has no Book, its own or its source's, and the
            // sender has the same Name. OnChanged runs either way.
            if (this.Book == null &&
                this.Name == ((NamedStyle)sender).Name)
            {
                this.CopyFrom((NamedStyle)sender);
            }
            this.raiseChanged = true;
            this.isUpdating = false;
            // fire changed
            this.OnChanged(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Raises nothing while raiseChanged is false, that is, during the copy from the source.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        if (this.raiseChanged)
            base.OnChanged(e);
    }

    internal void DetachSource()
    {
        // A new delegate for the same method and target is equal to the one added in the
        // constructor, so this removes it. parentStyle itself is kept, so Book, ID and Clone still
        // read from it.
        if (this.parentStyle != null)
            this.parentStyle.Changed -= new EventHandler(this.OnParentStyleChanged);
        this.sheet = null;
    }

    public override object Clone()
    {
        // With a source, the clone's data is a clone of that source, so the copy gets its own
        // parentStyle only if that clone is a NamedStyle. Without a source, this style's values
        // are copied into a plain StyleInfo.
        StyleInfo sd;
        if (this.parentStyle != null)
            sd = (StyleInfo)this.parentStyle.Clone();
        else
        {
            sd = new StyleInfo();
            sd.CopyFrom(this);
        }
        return new SheetNamedStyle(this.sheet, this.Name, this.Parent, sd);
    }

}
