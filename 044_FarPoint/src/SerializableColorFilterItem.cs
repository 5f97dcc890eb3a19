/*
 * Keeps the spreadsheet rows in one column whose shown cell back color, or text (fore) color when
 * includeAlternateColor is set, matches a chosen color. If the chosen color is empty, it keeps
 * rows whose color is also empty. The Color setter caches the ARGB value and an emptiness flag,
 * and every comparison in Filter reads those cached values. All Filter overloads lead to the
 * four-argument version. That version uses a sparse fast path when the optimized style and
 * conditional-formatting interfaces are present, and otherwise composes a style for every row.
 * CollectConditionalRows supplies the rows touched by conditional formatting to the fast path, and
 * Serialize and Deserialize round-trip the settings as a nested ColorFilterItem XML element.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Binary serialization skips the NonSerialized fields, so they come back with default values and
/// no field initializer runs; for that reason Filter recreates styleInfo when it is null.
/// </summary>
[Serializable()]
internal class SerializableColorFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
{
    private Color color = Color.Empty;

    /// <summary>
    /// When true, rows are compared on ForeColor instead of BackColor. The same flag is written as
    /// "filterTextColor" and exposed through HasWorksheetData.
    /// </summary>
    private bool includeAlternateColor;
    private bool displayAtTopOfList;
    /// <summary>
    /// Rows are compared by ToArgb rather than Color equality. A named color and the same color
    /// built from ARGB values then match, because Color.Equals also compares names.
    /// </summary>
    private int colorArgb;
    /// <summary>
    /// When true, a row matches only if its compared color is empty, and the ARGB value is not
    /// used.
    /// </summary>
    [NonSerialized] private bool empty;


    /// <summary>
    /// Equality requires a ColorFilterItem that base.Equals accepts, with the same color and the
    /// same text-color flag.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is ColorFilterItem) || !base.Equals(obj))
            return false;
        ColorFilterItem item = (ColorFilterItem)obj;
        return (Object.Equals(this.color, item.Color)
            && this.includeAlternateColor == item.FilterTextColor);
    }

    /// <summary>
    /// Only base state goes into the hash, so items that differ only in color or flag can share a
    /// hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// After the base part is read, a small state machine scans forward. flag2 means the reader is
    /// inside ColorFilterItem, and flag3, flag4 and flag6 mark which child element's text is being
    /// read. The loop ends at the ColorFilterItem end tag or at the end of input, and the result is
    /// whatever base.Deserialize returned.
    /// </summary>
    public override bool Deserialize(XmlNodeReader xmlNodeReader)
    {
        bool result = base.Deserialize(xmlNodeReader);
        if (result)
        {
            // A self-closing element has no children to read, so the fields keep their current
            // values.
            if (xmlNodeReader.IsEmptyElement)
                return true;

            bool flag = true;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            while (!flag7)
            {
                // flag is set to true on every pass, so each pass reads exactly one more node.
                if (flag && !xmlNodeReader.Read())
                    break;
                flag = true;
                switch (xmlNodeReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (xmlNodeReader.Name.Equals("ColorFilterItem"))
                        {
                            flag2 = true;
                        }
                        else if (flag2 && xmlNodeReader.Name.Equals("displayAtTopOfList"))
                        {
                            flag3 = true;
                        }
                        else if (flag2 && xmlNodeReader.Name.Equals("filterTextColor"))
                        {
                            flag4 = true;
                        }
                        else if (flag2 && xmlNodeReader.Name.Equals("includeAlternateColor"))
                        {
                            flag5 = true;
                        }
                        else if (flag2 && xmlNodeReader.Name.Equals("color"))
                        {
                            flag6 = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (flag3)
                        {
                            // Serialize writes bool.ToString output such as "True", and
                            // XmlConvert.ToBoolean accepts only lowercase "true" or "false" (or
                            // 1/0), so the text is lowercased first.
                            this.displayAtTopOfList = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (flag4)
                        {
                            this.includeAlternateColor = XmlConvert.ToBoolean(xmlNodeReader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (flag6)
                        {
                            // Assigning through the property keeps the cached ARGB and the empty
                            // flag consistent with the new color.
                            this.Color = Serializer.DeserializeColorValue(xmlNodeReader.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (flag3 && xmlNodeReader.Name.Equals("displayAtTopOfList"))
                        {
                            flag3 = false;
                        }
                        else if (flag4 && xmlNodeReader.Name.Equals("filterTextColor"))
                        {
                            flag4 = false;
                        }
                        else if (flag5 && xmlNodeReader.Name.Equals("includeAlternateColor"))
                        {
                            flag5 = false;
                        }
                        else if (flag6 && xmlNodeReader.Name.Equals("color"))
                        {
                            flag6 = false;
                        }
                        else if (flag2 && xmlNodeReader.Name.Equals("ColorFilterItem"))
                        {
                            flag2 = false;
                            // Reaching the ColorFilterItem end tag stops the scan, leaving the
                            // reader on that end element for the caller.
                            flag7 = true;
                        }
                        break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The element names written here must match the names Deserialize looks for.
    /// includeAlternateColor is stored under "filterTextColor".
    /// </summary>
    public override bool Serialize(XmlTextWriter xmlTextWriter)
    {
        bool result = base.Serialize(xmlTextWriter);
        if (result)
        {
            xmlTextWriter.WriteStartElement("ColorFilterItem");
            xmlTextWriter.WriteElementString("displayAtTopOfList", this.displayAtTopOfList.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlTextWriter.WriteElementString("filterTextColor", this.includeAlternateColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeColor(this.color, "color", xmlTextWriter);
            xmlTextWriter.WriteEndElement();
        }

        return result;
    }

    public override string DisplayName
    {
        get
        {
            return LocalizedStrings.GetString("DisplayName.ColorFilter");
        }
    }

    public override bool DisplayAtTopOfList
    {
        get
        {
            return displayAtTopOfList;
        }
        set
        {
            displayAtTopOfList = value;
        }
    }

    /// <summary>
    /// Scratch style reused for every row of the slow path and Reset before each use, so no
    /// StyleInfo is allocated per row.
    /// </summary>
    [NonSerialized] private StyleInfo styleInfo = new StyleInfo();
    /// <summary>
    /// The -1 values stand for "whole column": the first row and the last row.
    /// </summary>
    public override int[] Filter(int col)
    {
        return ((IIntFilter3)this).Filter(col, -1, -1);
    }

    int[] IIntFilter3.Filter(int col, int startRow, int endRow)
    {
        return ((IIntFilter4)this).Filter(col, startRow, endRow, false);
    }

    /// <summary>
    /// Returns the view-row indexes that match, or null when there is no owner sheet, the range is
    /// empty, or nothing matches. For example, with RowCount 10 and arguments (-1, -1), the range
    /// becomes rows 0 to 9.
    /// </summary>
    int[] IIntFilter4.Filter(int col, int startRow, int endRow, bool groupBand)
    {
        if (this.OwnerSheet == null)
            return null;

        if (startRow < 0)
            startRow = 0;
        if (endRow < 0)
            endRow = this.OwnerSheet.RowCount - 1;
        if (endRow < 0 || endRow < startRow)
            return null;

        // NextNonEmptyRow returns the next styled row after the row it is given, so the search
        // starts one row before startRow. endRow_1 is an exclusive bound and also the "no more
        // rows" marker.
        int startRow_1 = startRow - 1;
        int endRow_1 = endRow + 1;
        ISheetStyleModel styleModel = this.OwnerSheet.StyleModel;
        // A group band ignores alternating-row styles entirely.
        int altRowCount = groupBand ? 0 : styleModel.AltRowCount;
        bool m_fill = false;
        bool[] m_fillAlt = null;
        bool hasDifferentAltRowFill = false;
        bool hasColumnColor = false;
        // A column-level style that sets the compared color decides the default match for unstyled
        // rows, and alternating-row styles are then not consulted.
        StyleInfo info = styleModel.GetDirectInfo(-1, col, null);
        if (info != null)
        {
            Color color = (this.includeAlternateColor) ? info.ForeColor : info.BackColor;
            if (!color.IsEmpty)
            {
                Color clr = this.includeAlternateColor ? info.ForeColor : info.BackColor;
                // The color here is never empty, so an empty target gives false and a non-empty
                // target needs equal ARGB values.
                m_fill = (empty && clr.IsEmpty) || (!empty && clr.ToArgb() == colorArgb);
                info = this.OwnerSheet.GetStyleInfo(-1, -1);
                hasColumnColor = true;
            }
        }
        // With no column color, the sheet default style gives the baseline match.
        if (!hasColumnColor)
        {
            info = this.OwnerSheet.GetStyleInfo(-1, -1);
            Color cBackColor = (this.includeAlternateColor) ? info.ForeColor : info.BackColor;
            m_fill = (empty && cBackColor.IsEmpty) || (!empty && cBackColor.ToArgb() == colorArgb);
            // Each alternating-row index gets its own default, and an index with no color inherits
            // the sheet default. For example, with altRowCount 2, no color on index 0, red on
            // index 1, a red target and a white sheet default, m_fillAlt becomes [false, true].
            if (altRowCount > 0 && !groupBand)
            {
                m_fillAlt = new bool[altRowCount];
                for (int i = 0; i < altRowCount; i++)
                {
                    info = styleModel.GetDirectAltRowInfo(i, null);
                    if (info != null)
                    {
                        Color c = this.includeAlternateColor ? info.ForeColor : info.BackColor;
                        if (c.IsEmpty)
                            m_fillAlt[i] = m_fill;
                        else
                            m_fillAlt[i] = (c.ToArgb() == colorArgb);
                    }
                    else
                        m_fillAlt[i] = m_fill;
                }
                // If every alternating index agrees, the values collapse into m_fill so the row
                // loops can skip the modulo lookup.
                bool m_fillAtFirstAltRow = m_fillAlt[0];
                for (int i = 1; i < altRowCount; i++)
                {
                    if (m_fillAlt[i] != m_fillAtFirstAltRow)
                    {
                        hasDifferentAltRowFill = true;
                        break;
                    }
                }
                if (!hasDifferentAltRowFill)
                    m_fill = m_fillAtFirstAltRow;
            }
        }

        bool hasMappedRow = this.OwnerSheet.HasMappedRow;
        IOptimizedFilterStyleModel optimizedModel = styleModel as IOptimizedFilterStyleModel;
        // Grouped data models skip conditional formatting entirely.
        IConditionalFormattingModel cfModel = (this.OwnerSheet.DataModel is IGroupSupport) ? null : this.OwnerSheet.ConditionalFormatting;
        IOptimizedFilterConditionalFormattingModel optimizedCFModel = cfModel as IOptimizedFilterConditionalFormattingModel;
        List<int> result = new List<int>();

        // Fast path: only rows with a direct cell or row style, and rows forced by conditional
        // formatting, are evaluated one by one. Every other row takes the precomputed default.
        if (optimizedModel != null && optimizedCFModel != null && optimizedModel.IsConditionalFormatEmpty)
        {
            bool includeCellLocked = optimizedModel.IncludeCellLocked;
            // IncludeCellLocked is cleared for the duration of the scan and restored to its saved
            // value afterwards.
            optimizedModel.IncludeCellLocked = false;
            // There are two cursors. The first tracks the next row with a cell-level style in this
            // column; the second tracks the next row with a row-level style. A result of -1
            // becomes the endRow_1 marker.
            int emptyForeColorRow = optimizedModel.NextNonEmptyRow(startRow_1, col, this.includeAlternateColor);
            if (emptyForeColorRow == -1)
                emptyForeColorRow = endRow_1;
            int emptyBackColorRow = optimizedModel.NextNonEmptyRow(startRow_1, this.includeAlternateColor);
            if (emptyBackColorRow == -1)
                emptyBackColorRow = endRow_1;
            List<int> forceIncludeRows;
            ulong[] forceIncludeRowMap;
            // The flag arguments select ForeColor rows in text mode and BackColor rows otherwise.
            // The results are sorted rows, plus a bitmap whose bit n tells whether entry n matched
            // the color.
            CollectConditionalRows(this.OwnerSheet, optimizedCFModel, this.OwnerSheet.GetViewColumnFromModelColumn(col), this.includeAlternateColor, !this.includeAlternateColor, false, this.color, ConditionalFormattingIcon.None, out forceIncludeRows, out forceIncludeRowMap, startRow, endRow, groupBand);
            bool hasForceIncludeRows = forceIncludeRows != null;
            bool returnEarly = false;

            // pos indexes both forceIncludeRows and the bit in forceIncludeRowMap. For example,
            // pos 70 reads bit 6 of word 1.
            int nextForceIncludeRow = hasForceIncludeRows ? forceIncludeRows[0] : 0;
            int pos = 0;
            int count = hasForceIncludeRows ? forceIncludeRows.Count : 0;
            int viewRow = -1;
            StyleInfo cfInfo = null;
            int i = startRow;
            for (; i < endRow_1; i++)
            {
                viewRow = hasMappedRow ? this.OwnerSheet.GetViewRowFromModelRow(i) : i;
                bool forcedRow = false;
                if (hasForceIncludeRows)
                {
                    // For a forced row, its bitmap bit alone decides inclusion, and its ordinary
                    // style is not tested.
                    if (i == nextForceIncludeRow)
                    {
                        if ((forceIncludeRowMap[(pos >> 6)] & ((ulong)1 << (pos & 63))) != 0)
                            result.Add(viewRow);
                        forcedRow = true;
                    }
                    else if (i > nextForceIncludeRow)
                    {
                        // Once the loop has passed the cursor, a binary search finds the row
                        // again. A negative result is the complement of the insertion index, which
                        // gives the next forced row or shows that none remain.
                        pos = forceIncludeRows.BinarySearch(i);
                        if (pos >= 0)
                        {
                            // current is a forced include row
                            if ((forceIncludeRowMap[(pos >> 6)] & ((ulong)1 << (pos & 63))) != 0)
                                result.Add(viewRow);
                            forcedRow = true;
                        }
                        else
                        {
                            pos = ~pos;
                            if (pos < count)
                                nextForceIncludeRow = forceIncludeRows[pos];
                            else
                                hasForceIncludeRows = false;
                        }
                    }
                }
                bool advanceFore;
                bool advanceBack;
                // A forced row that coincides with a style cursor still advances that cursor, so
                // the cursor does not stall.
                if (forcedRow)
                {
                    advanceFore = i == emptyForeColorRow;
                    advanceBack = i == emptyBackColorRow;
                }
                else if (i == emptyForeColorRow)
                {
                    // A cell-styled row has its composite color checked with the same match rule
                    // used for defaults.
                    cfInfo = styleModel.GetDirectInfo(i, col, null);
                    Color c = (this.includeAlternateColor) ? optimizedModel.GetCompositeForeColor(cfInfo) : optimizedModel.GetCompositeBackColor(cfInfo);
                    if ((empty && c.IsEmpty) || (!empty && c.ToArgb() == colorArgb))
                        result.Add(viewRow);
                    advanceFore = true;
                    advanceBack = i == emptyBackColorRow;
                }
                else if (i == emptyBackColorRow)
                {
                    cfInfo = styleModel.GetDirectInfo(i, -1, null);
                    Color c = (this.includeAlternateColor) ? optimizedModel.GetCompositeForeColor(cfInfo) : optimizedModel.GetCompositeBackColor(cfInfo);
                    if ((empty && c.IsEmpty) || (!empty && c.ToArgb() == colorArgb))
                        result.Add(viewRow);
                    advanceFore = false;
                    advanceBack = true;
                }
                else
                {
                    // A row with no direct style and no forcing takes the default, chosen by
                    // alternating index only when the indexes differ.
                    if (hasDifferentAltRowFill && !groupBand)
                    {
                        if (!m_fillAlt[viewRow % altRowCount])
                            continue;
                    }
                    else if (!m_fill)
                        continue;

                    result.Add(viewRow);
                    continue;
                }
                // When both cursors are past the range, no styled rows remain. The loop breaks,
                // and i is bumped because break skips the for-increment.
                if (advanceFore)
                {
                    emptyForeColorRow = optimizedModel.NextNonEmptyRow(emptyForeColorRow, col, this.includeAlternateColor);
                    if (emptyForeColorRow == -1 || emptyForeColorRow >= endRow_1)
                    {
                        emptyForeColorRow = endRow_1;
                        if (emptyBackColorRow == endRow_1)
                        {
                            returnEarly = true;
                            i++;
                            break;
                        }
                    }
                }
                if (advanceBack)
                {
                    emptyBackColorRow = optimizedModel.NextNonEmptyRow(emptyBackColorRow, this.includeAlternateColor);
                    if (emptyBackColorRow == -1 || emptyBackColorRow >= endRow_1)
                    {
                        emptyBackColorRow = endRow_1;
                        if (emptyForeColorRow == endRow_1)
                        {
                            returnEarly = true;
                            i++;
                            break;
                        }
                    }
                }
            }
            // The remaining rows carry no direct styles, so only forced rows and defaults are left
            // to apply.
            if (returnEarly)
            {
                if (forceIncludeRows != null)
                {
                    pos = forceIncludeRows.BinarySearch(i);
                    if (pos < 0)
                    {
                        pos = ~pos;
                    }
                    count = forceIncludeRows.Count;
                    if (pos < count)
                    {
                        nextForceIncludeRow = forceIncludeRows[pos];
                        int pri = i;
                        // Walks forward from i through the last forced row. Forced rows use their
                        // bitmap bit and the rows between them use the default. After this loop, i
                        // continues just past the last forced row.
                        while (true)
                        {
                            viewRow = hasMappedRow ? this.OwnerSheet.GetViewRowFromModelRow(pri) : pri;

                            if (pri == nextForceIncludeRow)
                            {
                                if ((forceIncludeRowMap[(pos >> 6)] & ((ulong)1 << (pos & 63))) != 0)
                                    result.Add(viewRow);
                                pri++;
                                pos++;
                                if (pos >= count)
                                    break; // but rest rows are not forced include
                                nextForceIncludeRow = forceIncludeRows[pos];
                                continue;
                            }
                            if (hasDifferentAltRowFill && !groupBand)
                            {
                                if (m_fillAlt[viewRow % altRowCount])
                                    result.Add(viewRow);
                            }
                            else if (m_fill)
                                result.Add(viewRow);
                            pri++;
                        }

                        i = forceIncludeRows[count - 1] + 1;
                    }
                }

                // Rows after the last forced row all take the default.
                if (hasDifferentAltRowFill && !groupBand)
                {
                    for (; i < endRow_1; i++)
                    {
                        viewRow = hasMappedRow ? this.OwnerSheet.GetViewRowFromModelRow(i) : i;
                        if (m_fillAlt[viewRow % altRowCount])
                            result.Add(viewRow);
                    }
                }
                else if (m_fill)
                {
                    for (; i < endRow_1; i++)
                    {
                        result.Add(this.OwnerSheet.GetViewRowFromModelRow(i));
                    }
                }
            }
            // Restores the caller's IncludeCellLocked setting.
            optimizedModel.IncludeCellLocked = includeCellLocked;
        }
        else
        {
            // Slow path: composes the full style of every row and applies any old-style
            // conditional formats itself.
            bool hasOptimizedModel = optimizedModel != null;

            bool hasCFModel = false;
            if (cfModel != null)
            {
                if (cfModel.Count > 0)
                    hasCFModel = true;
            }

            int modelCol = this.OwnerSheet.GetViewColumnFromModelColumn(col);
            int viewRow;
            ISheetDataModel dataModel = this.OwnerSheet.DataModel;

            IConditionalFormatSupport formatSupport = this.OwnerSheet.StyleModel as IConditionalFormatSupport;
            // Old-style conditional formats are applied only when the style model is a
            // DefaultSheetStyleModel that reports having them.
            bool hasOldStyleConditionalFormatting = formatSupport != null
                && this.OwnerSheet.StyleModel is FarPoint.Win.Spread.Model.DefaultSheetStyleModel
                && ((FarPoint.Win.Spread.Model.DefaultSheetStyleModel)this.OwnerSheet.StyleModel).HaveOldConditionalFormat();

            if (this.styleInfo == null)
                this.styleInfo = new StyleInfo();
            for (int i = startRow; i < endRow_1; i++)
            {
                viewRow = hasMappedRow ? this.OwnerSheet.GetViewRowFromModelRow(i) : i;
                this.styleInfo.Reset();
                if (hasOptimizedModel)
                {
                    // An IStyleCompositor receives alternating index 0 plus the groupBand flag.
                    // Other models receive viewRow modulo altRowCount.
                    if (optimizedModel is IStyleCompositor)
                        this.styleInfo = ((IStyleCompositor)optimizedModel).GetCompositeInfo(i, col, 0, this.styleInfo, groupBand);
                    else
                        this.styleInfo = optimizedModel.GetCompositeInfo(i, col, altRowCount > 0 ? viewRow % altRowCount : 0, this.styleInfo);
                }
                else
                {
                    this.styleInfo = styleModel.GetCompositeInfo(i, col, altRowCount > 0 ? viewRow % altRowCount : 0, this.styleInfo);
                }

                object value;
                // The cell value is read only when a conditional format may need it.
                if (hasCFModel || hasOldStyleConditionalFormatting)
                    value = dataModel.GetValue(i, col);
                else
                    value = null;


                if (hasOldStyleConditionalFormatting)
                {
                    // A matching old-style format overrides only the colors it explicitly sets.
                    NamedStyle style = formatSupport.GetValidConditionalFormat(i, col, value, dataModel);
                    if (style != null)
                    {
                        if (style.IsBackColorSet())
                            styleInfo.BackColor = style.BackColor;
                        if (style.IsForeColorSet())
                            styleInfo.ForeColor = style.ForeColor;
                    }
                }

                if (hasCFModel)
                {
                    ConditionalFormattingUtils.TryMaskPasswordValue(ref value, styleInfo.Renderer);
                }

                Color c = (includeAlternateColor) ? styleInfo.ForeColor : styleInfo.BackColor;
                // An empty target matches only empty colors. Otherwise the ARGB values must be
                // equal.
                if (empty)
                {
                    if (c.IsEmpty)
                        result.Add(viewRow);
                }
                else if ((empty && c.IsEmpty) || (!empty && c.ToArgb() == colorArgb))
                    result.Add(viewRow);
            }
        }
        // With mapped rows, ascending model rows can produce view rows out of order, so the result
        // is sorted before it is returned.
        if (result.Count > 0)
        {
            int[] cols = result.ToArray();
            if (this.OwnerSheet.HasMappedRow)
                Array.Sort(cols);
            return cols;
        }
        return null;
    }

    /// <summary>
    /// Orders the paired entries by model row, held in Low.
    /// </summary>
    private static int Comparison(LongIntUnion x, LongIntUnion y)
    {
        return x.Low - y.Low;
    }

    /// <summary>
    /// Collects the rows in this column that have conditional-formatting rules and a non-empty
    /// composed color of the requested kind. The rows come out in ascending model order, and map
    /// has one bit per entry marking an ARGB match with rangeColor. Both outputs are null when
    /// nothing qualifies.
    /// </summary>
    internal static void CollectConditionalRows(FarPoint.Win.Spread.SheetView collection, IOptimizedFilterConditionalFormattingModel optimizedCFModel, int col, bool includeRangeColor, bool includeDataBar, bool includeIconSet, Color rangeColor, ConditionalFormattingIcon icon, out List<int> resultRows, out ulong[] map, int startRow, int endRow, bool groupBand)
    {
        List<int> rulesContainingCell = null;
        // The extended interface can search a row range directly. Otherwise the search covers rows
        // up to and including endRow.
        if (optimizedCFModel is IOptimizedFilterConditionalFormattingModel1)
        {
            rulesContainingCell = ((IOptimizedFilterConditionalFormattingModel1)optimizedCFModel).FindIntersection(col, startRow, endRow);
        }
        else
        {
            rulesContainingCell = optimizedCFModel.FindIntersection(col, endRow + 1);
        }
        if (rulesContainingCell == null)
        {
            resultRows = null;
            map = null;
            return;
        }

        ISheetDataModel dataModel = collection.DataModel;
        int modelCol = collection.GetModelColumnFromViewColumn(col);
        object value;
        IConditionalFormattingModel cfMode = collection.DataModel is IGroupSupport ? null : collection.ConditionalFormatting;
        ISheetStyleModel styleModel = collection.StyleModel;
        IOptimizedFilterStyleModel optimizedModel = styleModel as IOptimizedFilterStyleModel;
        bool hasOptimizedModel = optimizedModel != null;
        int altRowCount = groupBand ? 0 : styleModel.AltRowCount;
        int count = rulesContainingCell.Count;
        IList<int> modelRows;
        int k;
        // Pairs each model row (Low) with its original row (High) and sorts by model row, then
        // writes both lists back in that order. For example, rows 0 and 1 mapping to model rows 7
        // and 2 become model rows [2, 7] and rows [1, 0].
        if (collection.HasMappedRow)
        {
            LongIntUnion[] posInfos = new LongIntUnion[count];
            for (int i = 0; i < count; i++)
            {
                posInfos[i] = new LongIntUnion(collection.GetModelRowFromViewRow(rulesContainingCell[i]));
                posInfos[i].High = rulesContainingCell[i];
            }
            Array.Sort(posInfos, Comparison);
            modelRows = new int[count];
            for (int i = 0; i < count; i++)
            {
                rulesContainingCell[i] = posInfos[i].High;
                modelRows[i] = posInfos[i].Low;
            }
        }
        else
        {
            modelRows = rulesContainingCell;
        }
        // map starts with 16 words, which is 1024 bits, and k is its capacity in bits. When
        // resultRows reaches k entries, map doubles: at entry 1024, map grows to 32 words and k to
        // 2048.
        map = new ulong[16];
        k = 1024;
        resultRows = new List<int>();
        int targetArgb = rangeColor.ToArgb();
        bool hasRangeColor = !rangeColor.IsEmpty;

        // fill map.
        if (cfMode != null)
        {
            for (int i = 0; i < count; i++)
            {
                // Rows with no applicable rules are skipped and stay out of the result.
                IConditionalFormattingRule[] cfRules = cfMode.FindRules(rulesContainingCell[i], col);
                if (cfRules == null || cfRules.Length == 0) continue;
                StyleInfo info = new StyleInfo();
                int viewRow = modelRows[i];
                if (hasOptimizedModel)
                {
                    if (optimizedModel is IStyleCompositor)
                        ((IStyleCompositor)optimizedModel).GetCompositeInfo(viewRow, modelCol, 0, info, groupBand);
                    else
                        optimizedModel.GetCompositeInfo(viewRow, modelCol, altRowCount > 0 ? rulesContainingCell[i] % altRowCount : 0, info);
                }
                else
                {
                    styleModel.GetCompositeInfo(viewRow, modelCol, altRowCount > 0 ? rulesContainingCell[i] % altRowCount : 0, info);
                }
                value = dataModel.GetValue(viewRow, modelCol);
                ConditionalFormattingUtils.TryMaskPasswordValue(ref value, info.Renderer);
                IPrePaintConditionalFormattingRule[] prePaintRules;
                IPrePaintTextConditionalFormattingRule[] prePaintTextRules;
                ConditionalFormattingUtils.SplitPrePaintRules(true, includeIconSet, cfRules, out prePaintRules, out prePaintTextRules);
                PrePaintConditionalFormattingRule newRule = new PrePaintConditionalFormattingRule(prePaintRules);
                PrePaintTextConditionalFormattingRule newTextRule = new PrePaintTextConditionalFormattingRule(prePaintTextRules);
                // In text-color mode, only cells whose composed ForeColor is not empty are
                // recorded. Cells with an empty color are left out, so Filter evaluates them
                // through its normal path.
                if (includeRangeColor)
                {
                    if (!info.ForeColor.IsEmpty)
                    {
                        if (hasRangeColor && info.ForeColor.ToArgb() == targetArgb)
                        {
                            int z = resultRows.Count;
                            if (z >= k)
                            {
                                Array.Resize(ref map, map.Length * 2);
                                k = map.Length << 6;
                            }
                            // The bit index equals the entry's position in resultRows, which is
                            // how Filter reads it back through pos.
                            map[z >> 6] |= (ulong)1 << (z & 63);
                        }
                        else
                        {
                            if (resultRows.Count >= k)
                            {
                                Array.Resize(ref map, map.Length * 2);
                                k = map.Length << 6;
                            }
                        }
                        resultRows.Add(viewRow);
                    }
                }
                else if (includeDataBar)
                {
                    // In back-color mode, the composed BackColor decides inclusion and the match
                    // bit in the same way.
                    if (!info.BackColor.IsEmpty)
                    {
                        if (hasRangeColor && info.BackColor.ToArgb() == targetArgb)
                        {
                            int z = resultRows.Count;
                            if (z >= k)
                            {
                                Array.Resize(ref map, map.Length * 2);
                                k = map.Length << 6;
                            }
                            map[z >> 6] |= (ulong)1 << (z & 63);
                        }
                        else
                        {
                            if (resultRows.Count >= k)
                            {
                                Array.Resize(ref map, map.Length * 2);
                                k = map.Length << 6;
                            }
                        }
                        resultRows.Add(viewRow);
                    }
                }
            }
        }

        // An empty collection becomes null, which Filter treats as "no forced rows".
        if (resultRows.Count == 0)
        {
            resultRows = null;
            map = null;
        }
    }

    /// <summary>
    /// This item is offered in the drop-down for every column, whatever the visible blanks.
    /// </summary>
    public override bool ShowInDropDown(int column, int[] visibleBlanks)
    {
        return true;
    }

    /// <summary>
    /// The label text depends on whether font color or cell color is being filtered.
    /// </summary>
    public string Label
    {
        get
        {
            if (includeAlternateColor)
                return LocalizedStrings.GetString("ColorFilter.byFontLabel");
            return LocalizedStrings.GetString("ColorFilter.byCellLabel");
        }
    }


    /// <summary>
    /// An empty color is exposed as an empty string. Assigning any non-Color value clears the
    /// filter color.
    /// </summary>
    public object ObjectValue
    {
        get
        {
            if (this.color.IsEmpty)
                return String.Empty;
            return this.color;
        }
        set
        {
            if (value is Color)
                this.Color = (Color)value;
            else
                this.Color = Color.Empty;
        }
    }

    public bool IsObjectValueEditable
    {
        get { return false; }
    }


    /// <summary>
    /// The copy is built as a ColorFilterItem carrying the same text-color flag and color.
    /// </summary>
    public object Clone()
    {
        return new ColorFilterItem(includeAlternateColor, color);
    }

    /// <summary>
    /// Reads and writes the same flag that selects ForeColor over BackColor.
    /// </summary>
    public bool HasWorksheetData
    {
        get
        {
            return this.includeAlternateColor;
        }
        set
        {

            this.includeAlternateColor = value;
        }
    }

    /// <summary>
    /// Always assign through this setter, because the Filter methods read only the cached ARGB
    /// value and the empty flag.
    /// </summary>
    public Color Color
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
            colorArgb = this.color.ToArgb();
            this.empty = color.IsEmpty;
        }
    }

    private SerializableColorFilterItem()
    {
    }

    /// <summary>
    /// Passing Color.Empty creates an item that keeps rows whose compared color is empty.
    /// </summary>
    public SerializableColorFilterItem(bool filterTextColor, Color color)
    {
        this.includeAlternateColor = filterTextColor;
        this.Color = color;
    }

    /// <summary>
    /// Marks this as a special filter item.
    /// </summary>
    internal override bool IsSpecialItem()
    {
        return true;
    }
}
