/*
 * Holds the extra border settings a FarPoint Spread style carries in a spreadsheet style table: a
 * line type with a thickness, or an arbitrary border object in Data, plus a CachedBorder filled on
 * import or composition. Export writes these as a "border" element with attributes or a child
 * object, and import reads the same shape back, with -1 and the NoLineType sentinel meaning
 * "unset". CloneInternal, CompositeInternal and MergeInternal combine instances per cell:
 * TableBorder data is split by BorderSides into outer and inner sides, and other data is cloned
 * when it is ICloneable. Composite lets the source win, while Merge only fills gaps.
 */
#region Using Directives
using System;
using System.Xml;
using System.Globalization;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.IO.Packaging;
using System.Drawing;
using GrapeCity.IO.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread;

#endregion //Using Directives
internal class BorderExtensionData : SpreadWinBorderExtendData
{
    #region Fields (4)
    private const string FormatVersion = "1";
    /// <summary>
    /// 255 cast to SortOrder2 is the "no line type" sentinel, kept apart from Ascending and
    /// Descending, which this class maps to the "line" and "rounded" border types.
    /// </summary>
    private const int NoLineTypeValue = 255;
    private const SortOrder2 NoLineType = (SortOrder2)NoLineTypeValue;
    public object Data;
    /// <summary>
    /// Set on import when the element names a line type, and by Composite or Merge when the source
    /// has one; IsEmptyInternal and EqualsInternal ignore it.
    /// </summary>
    internal IBorder CachedBorder;
    public SortOrder2 LineType = NoLineType;
    /// <summary>
    /// -1 means no thickness was set; Composite and Merge treat it as "take the other value".
    /// </summary>
    public int Thickness = -1;
    #endregion Fields

    #region Internal Methods (1)

    internal override void ClearCachedInternal()
    {
        this.CachedBorder = null;
    }

    #endregion Internal Methods
    #region Constructors (3)

    /// <summary>
    /// Leaves every field unset, so IsEmptyInternal returns true until something is assigned.
    /// </summary>
    public BorderExtensionData()
    {
    }

    public BorderExtensionData(SortOrder2 type, int thickness)
    {
        LineType = type;
        Thickness = thickness;
    }


    public BorderExtensionData(Object data)
    {
        Data = data;
    }

    #endregion //Constructors
    public override Guid Key { get { return Signatures.BorderExtension; } }

    /// <summary>
    /// XORs the fields, matching the fields EqualsInternal compares. An unset instance with no data
    /// gives 255 ^ -1 = -256.
    /// </summary>
    public override int GetHashCode()
    {
        if (Data == null)
        {
            return (((short)LineType) ^ Thickness);
        }
        else
        {
            return (((short)LineType) ^ Thickness ^ this.Data.GetHashCode());
        }
    }

    #region Public Methods (1)

    public override void Attach(Styles styles)
    {
    }

    public override void Detach(Styles styles)
    {
    }

    public override void ExportExtensionData(System.Xml.XmlWriter writer, ExportContext context, IExtensibleObject<Styles> target, Guid extensionKey)
    {
        // Both export and import act only for the key that Key returns, so other extension keys
        // passing through are ignored.
        if (extensionKey.Equals(Signatures.BorderExtension))
        {
            writer.WriteStartElement("border");
            switch (LineType)
            {
                case SortOrder2.Ascending:
                    writer.WriteAttributeString("type", "line");
                    break;
                case SortOrder2.Descending:
                    writer.WriteAttributeString("type", "rounded");
                    break;
                default:
                    // A child element carries Data only when no line type is set; line and rounded
                    // borders write attributes alone, so their Data is not exported.
                    if (Data != null)
                    {
                        OpenXmlHelper.WriteObject(writer, "data", Data, null);
                    }
                    break;
            }
            // Thickness goes out after the switch but is written only in the line and rounded
            // cases, where no child element has been started, so the attribute still lands on the
            // border element.
            if (LineType == SortOrder2.Ascending || LineType == SortOrder2.Descending)
            {
                writer.WriteAttributeString("thickness", Thickness.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            writer.WriteEndElement();
        }
    }

    public override void ImportExtensionData(System.Xml.XmlReader reader, PackagePart sender, ImportContext context, IExtensibleObject<Styles> target, Guid extensionKey)
    {
        if (extensionKey.Equals(Signatures.BorderExtension))
        {
            // Locals start unset, so missing or unrecognised attributes leave the instance with
            // the sentinel values.
            SortOrder2 bt = NoLineType;
            int t = -1;
            bool empty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "type":
                            switch (reader.Value)
                            {
                                case "line":
                                    bt = SortOrder2.Ascending;
                                    // Inside the do-while, continue jumps to MoveToNextAttribute,
                                    // so it moves on to the next attribute just as break would. An
                                    // unknown type value leaves bt as NoLineType.
                                    continue;
                                case "rounded":
                                    bt = SortOrder2.Descending;
                                    continue;
                            }
                            break;
                        case "thickness":
                            t = int.Parse(reader.Value);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
            // Checked before the attribute walk can disturb it; an empty element has no child
            // object to read.
            if (!empty)
            {
                // Steps from the attributes to the child content. The object goes to Data when no
                // type was given, matching export, and otherwise to CachedBorder. The last Read
                // moves past what ReadObject consumed.
                reader.Read();
                if (bt == NoLineType)
                    Data = OpenXmlHelper.ReadObject(reader);
                else
                    CachedBorder = OpenXmlHelper.ReadObject(reader) as IBorder;
                reader.Read();
            }
            LineType = bt;
            Thickness = t;
        }
    }

    public override bool IsRequiredExport(ExportContext context)
    {
        // An instance that holds only a CachedBorder counts as empty here and is not exported.
        return !IsEmptyInternal();
    }

    public override bool IsRequiredExport(ExportContext context, Guid extensionKey)
    {
        return !IsEmptyInternal();
    }

    #endregion Public Methods

    #region Protected Methods (6)

    /// <summary>
    /// For TableBorder data, each outer side is kept only where sides has that flag; otherwise the
    /// inner divider is used. With sides = Left|Top, Right gets VerticalSide and Bottom gets
    /// HorizontalSide, which fits the top-left cell of a range. CachedBorder is not copied.
    /// </summary>
    public override SpreadWinBorderExtendData CloneInternal(BorderSides sides)
    {
        BorderExtensionData newData = new BorderExtensionData(this.LineType, this.Thickness);
        TableBorder tb = this.Data as TableBorder;
        if (tb != null)
        {
            TableBorder newTb = new TableBorder();
            newTb.LeftSide = ((sides & BorderSides.Left) != 0) ? tb.LeftSide : tb.VerticalSide;
            newTb.RightSide = ((sides & BorderSides.Right) != 0) ? tb.RightSide : tb.VerticalSide;
            newTb.TopSide = ((sides & BorderSides.Top) != 0) ? tb.TopSide : tb.HorizontalSide;
            newTb.BottomSide = ((sides & BorderSides.Bottom) != 0) ? tb.BottomSide : tb.HorizontalSide;
            newTb.VerticalSide = tb.VerticalSide;
            newTb.HorizontalSide = tb.HorizontalSide;
            newData.Data = newTb;
            newData.AllowReuse();
        }
        else
        {
            // Only the non-table branch returns null for an empty instance, so callers must handle
            // a null clone.
            if (IsEmptyInternal())
                return null;
            ICloneable cloneable = this.Data as ICloneable;
            if (cloneable != null)
            {
                newData.Data = cloneable.Clone();
                newData.AllowReuse();
            }
            else
            {
                // Data that cannot be cloned is shared by reference between the original and the
                // copy.
                newData.Data = this.Data;
            }
        }
        return newData;
    }

    public override bool IsEmptyInternal()
    {
        return Thickness == -1 && Data == null && LineType == NoLineType;
    }

    /// <summary>
    /// Overlays source on this instance, with the source winning wherever it has a value. Table
    /// sides are picked with the same outer-or-inner rule as CloneInternal, and a null source side
    /// leaves the existing side in place.
    /// </summary>
    public override void CompositeInternal(SpreadWinBorderExtendData source, BorderSides borderSides)
    {
        BorderExtensionData winBorder = source as BorderExtensionData;
        if (winBorder != null)
        {
            TableBorder sourceTableBorder = winBorder.Data as TableBorder;
            if (sourceTableBorder != null)
            {
                TableBorder thisTableBorder = this.Data as TableBorder;
                if (thisTableBorder == null)
                {
                    thisTableBorder = new TableBorder();
                    this.Data = thisTableBorder;
                }
                ComplexBorderSide border = ((int)borderSides & (int)BorderSides.Left) != 0 ? sourceTableBorder.LeftSide : sourceTableBorder.VerticalSide;
                if (border != null)
                    thisTableBorder.LeftSide = border;
                border = ((int)borderSides & (int)BorderSides.Right) != 0 ? sourceTableBorder.RightSide : sourceTableBorder.VerticalSide;
                if (border != null)
                    thisTableBorder.RightSide = border;
                border = ((int)borderSides & (int)BorderSides.Top) != 0 ? sourceTableBorder.TopSide : sourceTableBorder.HorizontalSide;
                if (border != null)
                    thisTableBorder.TopSide = border;
                border = ((int)borderSides & (int)BorderSides.Bottom) != 0 ? sourceTableBorder.BottomSide : sourceTableBorder.HorizontalSide;
                if (border != null)
                    thisTableBorder.BottomSide = border;
                if (sourceTableBorder.VerticalSide != null)
                    thisTableBorder.VerticalSide = sourceTableBorder.VerticalSide;
                if (sourceTableBorder.HorizontalSide != null)
                    thisTableBorder.HorizontalSide = sourceTableBorder.HorizontalSide;
            }
            else
            {
                // A source CachedBorder is preferred over its Data. When it is taken, this
                // instance's Data is left untouched; when Data is taken, the stale CachedBorder is
                // dropped.
                bool instanceSource = winBorder.CachedBorder != null;
                object data = instanceSource ? (Object)winBorder.CachedBorder : winBorder.Data;
                ICloneable cloneable = data as ICloneable;
                if (cloneable != null)
                {
                    if (instanceSource)
                    {
                        CachedBorder = cloneable.Clone() as IBorder;
                    }
                    else
                    {
                        Data = cloneable.Clone();
                        CachedBorder = null;
                    }
                    AllowReuse();
                }
                else if (instanceSource)
                    CachedBorder = data as IBorder;
                else
                {
                    Data = data;
                    CachedBorder = null;
                }
            }
            // Source thickness and line type override only when set, so an unset source never
            // clears values already here.
            if (winBorder.Thickness != -1)
                Thickness = winBorder.Thickness;
            if ((winBorder.LineType != NoLineType))
                LineType = winBorder.LineType;
        }
    }

    public override void GetBorderLine(BordersIndex index, out GrapeCity.Spreadsheet.Color colorData, out int thickness, out BorderLineStyle lineStyle)
    {
        // Values from an IEnhancedBorder are used only when both the style and the width differ
        // from -1; otherwise the base class supplies the line for that index.
        if (Data is IEnhancedBorder)
        {
            IEnhancedBorder border = this.Data as IEnhancedBorder;
            System.Drawing.Color color;
            int width;
            ComplexBorderSideStyle styleCe;
            border.GetBorderLine(index, out color, out width, out styleCe);
            if ((int)styleCe != -1 && width != -1)
            {
                colorData = color.ToColorData();
                thickness = width;
                lineStyle = DifferentialFormatExtensions.ToBorderLineStyle(styleCe);
                return;
            }
        }
        base.GetBorderLine(index, out colorData, out thickness, out lineStyle);
    }

    public override bool EqualsInternal(SpreadWinBorderExtendData data)
    {
        BorderExtensionData border = data as BorderExtensionData;
        // Data values are compared with Equals, so two distinct Data objects that are equal by
        // value make the instances equal.
        return border != null && border.LineType == this.LineType && border.Thickness == this.Thickness
            && ((this.Data != null && this.Data.Equals(border.Data)) || (this.Data == null && border.Data == null));
    }

    internal override bool ContainsComplexBorder()
    {
        return Data != null && Data is ComplexBorder;
    }

    /// <summary>
    /// Dereferences Data as a ComplexBorder without a check, so it needs ContainsComplexBorder to
    /// be true and all four sides to be present. It keeps an outer side only for cells on that edge
    /// of the span and only when that side is drawn with a nonzero width. For a span of rows 3–4
    /// and columns 5–6, cell (3,6) keeps Top and Right, and Left and Bottom become null. The
    /// diagonal settings are always copied.
    /// </summary>
    internal override SpreadWinBorderExtendData CreateComplexBorderForSpanCells(int row, int column, int rowStart, int colStart, int rowEnd, int colEnd)
    {
        ComplexBorder cb = this.Data as ComplexBorder;
        ComplexBorderSide left_ComplexBorderSide = null;
        ComplexBorderSide top_ComplexBorderSide = null;
        ComplexBorderSide right_ComplexBorderSide = null;
        ComplexBorderSide bottom_ComplexBorderSide = null;

        ComplexBorder cbSpanned = null;

        if (row == rowStart)
        {
            if (cb.Top.Width != 0 && cb.Top.Draw == true)
            {
                top_ComplexBorderSide = cb.Top;
            }
        }

        if (row == rowEnd)
        {
            if (cb.Bottom.Width != 0 && cb.Bottom.Draw == true)
            {
                bottom_ComplexBorderSide = cb.Bottom;
            }
        }

        if (column == colStart)
        {
            if (cb.Left.Width != 0 && cb.Left.Draw == true)
            {
                left_ComplexBorderSide = cb.Left;
            }
        }

        if (column == colEnd)
        {
            if (cb.Right.Width != 0 && cb.Right.Draw == true)
            {
                right_ComplexBorderSide = cb.Right;
            }
        }

        cbSpanned = new ComplexBorder(left_ComplexBorderSide, top_ComplexBorderSide, right_ComplexBorderSide, bottom_ComplexBorderSide, cb.Diagonal, cb.DiagonalUp, cb.DiagonalDown);

        BorderExtensionData bjSpanned = new BorderExtensionData(cbSpanned);

        return bjSpanned;

    }

    /// <summary>
    /// The counterpart of CompositeInternal, with this instance winning: each table side is filled
    /// from source only while it is still null, and non-table data is taken only when Data is null.
    /// </summary>
    public override void MergeInternal(SpreadWinBorderExtendData source, BorderSides borderSides)
    {
        BorderExtensionData winBorder = source as BorderExtensionData;
        if (winBorder != null)
        {
            TableBorder sourceTableBorder = winBorder.Data as TableBorder;
            if (sourceTableBorder != null)
            {
                TableBorder thisTableBorder = this.Data as TableBorder;
                if (thisTableBorder == null)
                {
                    thisTableBorder = new TableBorder();
                    if (this.Data == null)
                        this.Data = thisTableBorder;
                }
                if (thisTableBorder.LeftSide == null)
                    thisTableBorder.LeftSide = ((int)borderSides & (int)BorderSides.Left) != 0 ? sourceTableBorder.LeftSide : sourceTableBorder.VerticalSide;
                if (thisTableBorder.RightSide == null)
                    thisTableBorder.RightSide = ((int)borderSides & (int)BorderSides.Right) != 0 ? sourceTableBorder.RightSide : sourceTableBorder.VerticalSide;
                if (thisTableBorder.TopSide == null)
                    thisTableBorder.TopSide = ((int)borderSides & (int)BorderSides.Top) != 0 ? sourceTableBorder.TopSide : sourceTableBorder.HorizontalSide;
                if (thisTableBorder.BottomSide == null)
                    thisTableBorder.BottomSide = ((int)borderSides & (int)BorderSides.Bottom) != 0 ? sourceTableBorder.BottomSide : sourceTableBorder.HorizontalSide;
                if (thisTableBorder.VerticalSide == null)
                    thisTableBorder.VerticalSide = sourceTableBorder.VerticalSide;
                if (thisTableBorder.HorizontalSide == null)
                    thisTableBorder.HorizontalSide = sourceTableBorder.HorizontalSide;
            }
            else if (this.Data == null)
            {
                bool instanceSource = winBorder.CachedBorder != null;
                object data = instanceSource ? (Object)winBorder.CachedBorder : winBorder.Data;
                ICloneable cloneable = data as ICloneable;
                if (cloneable != null)
                {
                    if (instanceSource)
                    {
                        CachedBorder = cloneable.Clone() as IBorder;
                    }
                    else
                    {
                        Data = cloneable.Clone();
                        CachedBorder = null;
                    }
                    AllowReuse();
                }
                else if (instanceSource)
                    CachedBorder = data as IBorder;
                else
                {
                    Data = data;
                    CachedBorder = null;
                }
            }
            // Source thickness and line type are taken only when this instance has none, so the
            // first value set is kept.
            if (Thickness == -1)
                Thickness = winBorder.Thickness;
            if (LineType == NoLineType)
                LineType = winBorder.LineType;
        }
    }
    #endregion //Protected Methods
}
