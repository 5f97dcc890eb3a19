/*
 * A NamedStyle tied to a SheetView that can follow a source NamedStyle. When the base style passed
 * in is itself a NamedStyle, it subscribes to that style's Changed event and forwards Workbook
 * reads and DisplayOrder reads and writes to it. On a source change, OnRefChanged copies the
 * source's settings while holding back its own Changed events, then raises Changed once. The
 * ShouldSerialize methods write a property only when it differs from the value implied by the
 * owner sheet's skin or built-in default styles. DetachSourceStyle removes the subscription and
 * drops the owner sheet.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win.Spread;

#region NamedStyle
[Serializable()]
[System.ComponentModel.TypeConverter(typeof(NamedStylePropertyFilterConverter))]
internal class SheetNamedStyle : FarPoint.Win.Spread.NamedStyle, ISerializable
{
    #region field
    /// <summary>
    /// May be null; every use checks it first, and DetachSourceStyle clears it.
    /// </summary>
    internal FarPoint.Win.Spread.SheetView OwnerSheet;
    /// <summary>
    /// Set only by the constructor, and only when the base style passed in is a NamedStyle.
    /// </summary>
    internal FarPoint.Win.Spread.NamedStyle SourceStyle;
    /// <summary>
    /// Stops OnRefChanged from running again while it is copying from the source.
    /// </summary>
    internal bool IsUpdating;
    /// <summary>
    /// While this is false, OnChanged raises nothing, so a copy made with CopyFrom does not raise
    /// an event for each property.
    /// </summary>
    private bool raiseChanged = true;
    #endregion

    #region constructor
    internal SheetNamedStyle(FarPoint.Win.Spread.SheetView sheetView) : this(sheetView, null, null, null) { }
    internal SheetNamedStyle(FarPoint.Win.Spread.SheetView sheetView, string name) : this(sheetView, name, null, null) { }
    internal SheetNamedStyle(FarPoint.Win.Spread.SheetView sheetView, string name, string parent) : this(sheetView, name, parent, null) { }
    internal SheetNamedStyle(FarPoint.Win.Spread.SheetView sheetView, string name, string parent, FarPoint.Win.Spread.StyleInfo baseStyleInfo) : base(name, parent, baseStyleInfo)
    {
        this.OwnerSheet = sheetView;

        // The base constructor already received baseStyleInfo; a subscription is added only when
        // it is a NamedStyle.
        if (baseStyleInfo is FarPoint.Win.Spread.NamedStyle)
        {
            this.SourceStyle = (FarPoint.Win.Spread.NamedStyle)baseStyleInfo;
            SourceStyle.Changed += new EventHandler(OnRefChanged);
        }
    }
    internal override GrapeCity.Spreadsheet.Win.SpreadWorkbook Workbook
    {
        get
        {
            // While a source exists, reads come from it, but the setter below still writes only to
            // the base, so a value set there stays hidden.
            if (SourceStyle != null)
                return SourceStyle.Workbook;
            return base.Workbook;
        }
        set
        {
            base.Workbook = value;
        }
    }
    /// <summary>
    /// Both reads and writes go to the source when there is one, so the two styles share one
    /// display order.
    /// </summary>
    internal override int DisplayOrder
    {
        get
        {
            if (SourceStyle != null)
                return SourceStyle.DisplayOrder;
            return base.DisplayOrder;
        }
        set
        {
            if (SourceStyle != null)
                SourceStyle.DisplayOrder = value;
            else
                base.DisplayOrder = value;
        }
    }
    #endregion

    #region deserialization
    /// <summary>
    /// OwnerSheet and SourceStyle are not restored here, so a deserialized style follows no source
    /// until it is rebuilt.
    /// </summary>
    protected SheetNamedStyle(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
    #endregion

    #region serialization
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
    }
    #endregion

    #region property for setting serialization
    public override string Parent
    {
        get { return base.Parent; }
        set { base.Parent = value; }
    }

    public override System.Drawing.Color BackColor
    {
        get { return base.BackColor; }
        set { base.BackColor = value; }
    }
    public override System.Drawing.Color ForeColor
    {
        get { return base.ForeColor; }
        set { base.ForeColor = value; }
    }
    public override Font Font
    {
        get { return base.Font; }
        set { base.Font = value; }
    }
    public override NoteStyle NoteStyle
    {
        get { return base.NoteStyle; }
        set
        {
            // Notes are refreshed only on a real change, and only when the owner sheet has
            // AutoUpdateNotes on.
            if (base.NoteStyle != value)
            {
                base.NoteStyle = value;
                if (OwnerSheet != null && OwnerSheet.AutoUpdateNotes)
                {
                    OwnerSheet.UpdateNotes(-1, -1);
                }
            }
        }
    }

    /// <summary>
    /// Determine whether property should be serialized.
    /// </summary>
    /// <returns>a value indicating whether to serialize the property</returns>
    private bool ShouldSerializeNoteStyle()
    {
        return IsNoteStyleSet();
    }

    /// <summary>
    /// Determine whether property should be serialized.
    /// </summary>
    /// <returns>a value indicating whether to serialize the property</returns>
    private bool ShouldSerializeLocked()
    {
        return IsLockedSet();
    }

    /// <summary>
    /// Determine whether property should be serialized.
    /// </summary>
    /// <returns>a value indicating whether to serialize the property</returns>
    private bool ShouldSerializeParent()
    {
        // For the sheet's three built-in styles, Parent is written only when it differs from that
        // style's built-in parent name. Any other style writes Parent whenever it is neither null
        // nor empty.
        if (this.OwnerSheet != null && this == OwnerSheet.DefaultStyle) // this style is data area default style model
        {
            return Parent.Equals("DataAreaDefault") == false;
        }
        else if (this.OwnerSheet != null && this == OwnerSheet.FilterBarHeaderStyle) 
        {
            return Parent.Equals("RowHeaderEnhanced") == false;
        }
        else if (this.OwnerSheet != null && this == OwnerSheet.FilterBar.DefaultStyle) 
        {
            return Parent.Equals("FilterBarEnhanced") == false;
        }
        else
        {
            return this.Parent != String.Empty && this.Parent != null;
        }
    }

    /// <summary>
    /// Determine whether property should be serialized.
    /// </summary>
    /// <returns>a value indicating whether to serialize the property</returns>
    private bool ShouldSerializeBackColor()
    {
        // With a skin, the colour is compared with the skin colour for the style's role, and any
        // other style is compared with HeaderBackColor. Without an owner sheet or skin, it is
        // written whenever it is not Color.Empty.
        if (this.OwnerSheet != null && this.OwnerSheet.sheetSkin != null)
        {
            if (this == OwnerSheet.DefaultStyle) // this style is data area default style model
            {
                return this.OwnerSheet.sheetSkin.CellBackColor.Equals(this.BackColor) == false;
            }
            else if (this == OwnerSheet.FilterBarHeaderStyle)
            {
                return this.OwnerSheet.sheetSkin.FilterBarHeaderBackColor.Equals(this.BackColor) == false;
            }
            else if (this == OwnerSheet.FilterBar.DefaultStyle)
            {
                return this.OwnerSheet.sheetSkin.FilterBarBackColor.Equals(this.BackColor) == false;
            }
            else
            {
                return this.OwnerSheet.sheetSkin.HeaderBackColor.Equals(this.BackColor) == false;
            }
        }
        else
        {
            return this.BackColor.Equals(System.Drawing.Color.Empty) == false;
        }
    }
    /// <summary>
    /// Determine whether property should be serialized.
    /// </summary>
    /// <returns>a value indicating whether to serialize the property</returns>
    private bool ShouldSerializeForeColor()
    {
        // Uses the same role-by-role comparison as ShouldSerializeBackColor, but with the skin's
        // foreground colours.
        if (this.OwnerSheet != null && this.OwnerSheet.sheetSkin != null)
        {
            if (this == OwnerSheet.DefaultStyle) // this style is data area default style model
            {
                return this.OwnerSheet.sheetSkin.CellForeColor.Equals(this.ForeColor) == false;
            }
            else if (this == OwnerSheet.FilterBarHeaderStyle)
            {
                return this.OwnerSheet.sheetSkin.FilterBarHeaderForeColor.Equals(this.ForeColor) == false;
            }
            else if (this == OwnerSheet.FilterBar.DefaultStyle)
            {
                return this.OwnerSheet.sheetSkin.FilterBarForeColor.Equals(this.ForeColor) == false;
            }
            else
            {
                return this.OwnerSheet.sheetSkin.HeaderForeColor.Equals(this.ForeColor) == false;
            }
        }
        else
        {
            return this.ForeColor.Equals(System.Drawing.Color.Empty) == false;
        }
    }
    /// <summary>
    /// Determine whether property should be serialized.
    /// </summary>
    /// <returns>a value indicating whether to serialize the property</returns>
    private bool ShouldSerializeFont()
    {
        // When the skin makes header fonts bold, the header and footer defaults compare their font
        // with Control.DefaultFont plus Bold and the font's own style. For example, a bold default
        // font matches and is not written. Every other case writes any font that is not null.
        if (this.OwnerSheet != null && this.OwnerSheet.sheetSkin != null && this.OwnerSheet.sheetSkin.HeaderFontBold == true)
        {
            if (this == OwnerSheet.ColumnHeaderDefault || this == OwnerSheet.RowHeaderDefault || this == OwnerSheet.ColumnFooterDefault)
            {
                Font theFont = this.Font;
                if (theFont == null)
                    return false;
                Font newFont = new Font(System.Windows.Forms.Control.DefaultFont, FontStyle.Bold | theFont.Style);
                return newFont.Equals(theFont) == false;
            }
        }
        return this.Font != null;
    }
    #endregion

    #region method
    /// <summary>
    /// Because Workbook is read through SourceStyle, the copy happens only while the source has no
    /// workbook and the two names match.
    /// </summary>
    private void OnRefChanged(object sender, System.EventArgs e)
    {
        if (IsUpdating == false)
        {
            IsUpdating = true;
            raiseChanged = false;
            if (this.Workbook == null && this.Name == ((FarPoint.Win.Spread.NamedStyle)sender).Name)
            {
                this.CopyFrom((FarPoint.Win.Spread.NamedStyle)sender);
            }
            raiseChanged = true;
            IsUpdating = false;
            // Changed is raised once after the guard is cleared, even when no copy was made.
            OnChanged(EventArgs.Empty);
        }
    }
    protected override void OnChanged(System.EventArgs e)
    {
        if (raiseChanged)
        {
            base.OnChanged(e);
        }
    }
    /// <summary>
    /// Removing a newly created delegate still unsubscribes, because delegates compare equal by
    /// target and method. SourceStyle itself is kept.
    /// </summary>
    internal void DetachSourceStyle()
    {
        if (SourceStyle != null)
        {
            SourceStyle.Changed -= new System.EventHandler(this.OnRefChanged);
        }
        this.OwnerSheet = null;
    }
    /// <summary>
    /// The clone keeps OwnerSheet, Name and Parent. With a source, its base settings come from a
    /// clone of the source rather than from this object's own values.
    /// </summary>
    public override object Clone()
    {
        FarPoint.Win.Spread.StyleInfo si;

        if (SourceStyle != null)
        {
            si = (StyleInfo)SourceStyle.Clone();
        }
        else
        {
            si = new StyleInfo();
            si.CopyFrom(this);
        }
        return new SheetNamedStyle(OwnerSheet, Name, Parent, si);
    }

    #endregion
}
#endregion
