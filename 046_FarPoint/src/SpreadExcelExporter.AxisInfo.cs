/*
 * Collects per-row and per-column layout data for the Excel export from a Spread sheet: size,
 * visibility, outline level, collapse state and style index, plus conditional-format data for one
 * cell. ExcelGetAxisInfo walks a whole sheet axis at once and fills caller-supplied lists.
 * GetAxisEntry answers the same questions for a single row or column, and IsPlainSheetStyle
 * repeats the sheet-default style test used for columns. Both axis methods read shared exporter
 * state (cellData, rowHeights, StyleList, saveFlags, ExportMode and PixelsPerInch), which must be
 * filled before they run, and BuildConditionalFormats turns conditional formats into operator
 * codes, formats and Excel 2007 formula text.
 */
using System;
using System.Collections;
using System.Globalization;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using CalcEngine = FarPoint.CalcEngine;
using Expression = FarPoint.CalcEngine.Expression;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier,
    JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized,
    JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2,
    IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6,
    JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading,
    JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport,
    JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4

{
    #region JalneFenBiffRead methods

    #region JalneFenPropRead
    /// <summary>
    /// Fills the caller's lists with one entry per exported row (horiz true) or column (horiz
    /// false), header entries first and then sheet entries. indexList gets the Excel position,
    /// sizeList the size (rows in twips, columns unconverted), _invisibleList the hidden flag, and
    /// the three outline lists the level, outline-collapse and group-collapse flags.
    /// boundLevelCount returns the largest column index that had its own reason to be written and
    /// stays 0 for rows. The method returns true on every path that completes.
    /// </summary>
    public bool ExcelGetAxisInfo(short sheetIndex, ArrayList indexList, ArrayList sizeList,
        ArrayList _invisibleList, ArrayList styleIndexList, ArrayList styleHasDirectList,
        ArrayList outLineLevel, ArrayList outLineCollapsed, ArrayList bGroupCollapsed,
        bool horiz, ref int boundLevelCount)
    {
        ISheetAxisModel axis = null;
        SheetView v = spreadControl.Sheets[sheetIndex];
        StyleInfo style = null;
        int maxAxis;
        int axisHeaderCount = 0;
        bool hasColumnHeader = IsSaveCompatibilityFlagSet();
        bool hasRowHeader = IsSaveStylesFlagSet();
        int unChangedHeaderHeightRowCount;
        int tcdCount = this.cellData.Count;
        ArrayList arrTcdIndex = new ArrayList();
        int tcdIndex = 0;
        short defaultStyleIndex = -1;
        bool hasDefaultStyle = true;
        int index = 0;
        int i = 0;
        boundLevelCount = 0;
        // Header counts are taken only when IsSaveCompatibilityFlagSet is true (column header
        // rows, for the row axis) or IsSaveStylesFlagSet is true (row header columns, for the
        // column axis). Otherwise axisHeaderCount stays 0 and no header entries are written.
        if (hasColumnHeader && horiz)
        {
            axisHeaderCount = v.ColumnHeader.RowCount;
        }
        else if (hasRowHeader && !horiz)
        {
            axisHeaderCount = v.RowHeader.ColumnCount;
        }

        // maxAxis caps the walk at the row or column limit for the export mode: the Excel 2007
        // limits in Optimized mode and the older limits otherwise. For example, a sheet with more
        // rows than Excel2003MaxRows in a non-optimized export is cut to Excel2003MaxRows rows.
        if (horiz)
        {
            if (this.ExportMode == ExportMode2.Optimized)
                maxAxis = (int)Math.Min(Excel2007MaxRows, v.RowCount);
            else
                maxAxis = (int)Math.Min(Excel2003MaxRows, v.RowCount);
            axis = v.RowAxisModel;
        }
        else
        {
            if (this.ExportMode == ExportMode2.Optimized)
                maxAxis = (int)Math.Min(Excel2007ColumnCount, v.ColumnCount);
            else
                maxAxis = (int)Math.Min(ColumnLimit, v.ColumnCount);
            axis = v.ColumnAxisModel;

            // For columns only, hasDefaultStyle is cleared when the sheet-wide style (-1, -1) is
            // missing, or when it or its named parent sets back color, border, font, fore color,
            // formatter, alignment or locking. In that case no column is skipped at the end of the
            // loop, so every column up to maxAxis gets an entry. Rows always keep hasDefaultStyle
            // true.
            StyleInfo direct = v.StyleModel.GetDirectInfo(-1, -1, null);
            bool hasDefaultParent = true;

            if (direct != null)
            {
                StyleInfo paretn = null;
                if (v.NamedStyles != null)
                    paretn = v.NamedStyles.Find(direct.Parent);

                if (paretn != null)
                {
                    if (paretn.IsPropertySet(SheetStyleProperty.BackColor) ||
                        paretn.IsPropertySet(SheetStyleProperty.Border) ||
                        paretn.IsPropertySet(SheetStyleProperty.Font) ||
                        paretn.IsPropertySet(SheetStyleProperty.ForeColor) ||
                        paretn.IsPropertySet(SheetStyleProperty.Formatter) ||
                        paretn.IsPropertySet(SheetStyleProperty.HorizontalAlignment) ||
                        paretn.IsPropertySet(SheetStyleProperty.VerticalAlignment) ||
                        paretn.IsPropertySet(SheetStyleProperty.Locked))
                    {
                        hasDefaultParent = false;
                    }
                }
            }

            if (direct == null || direct.IsPropertySet(SheetStyleProperty.BackColor) ||
                direct.IsPropertySet(SheetStyleProperty.Border) ||
                direct.IsPropertySet(SheetStyleProperty.Font) ||
                direct.IsPropertySet(SheetStyleProperty.ForeColor) ||
                direct.IsPropertySet(SheetStyleProperty.Formatter) ||
                direct.IsPropertySet(SheetStyleProperty.HorizontalAlignment) ||
                direct.IsPropertySet(SheetStyleProperty.VerticalAlignment) ||
                direct.IsPropertySet(SheetStyleProperty.Locked) || !hasDefaultParent)
            {
                hasDefaultStyle = false;
            }
        }
        // rowHeights holds how many cellData entries belong to each sheet, so summing the counts
        // of the earlier sheets gives this sheet's first entry and index3 its last. For example,
        // counts {3, 5} with sheetIndex 1 give entries 3 through 7.
        int index2 = 0, index3 = 0, startReferIndex;
        for (i = 0; i < sheetIndex; i++)
            index2 += rowHeights[i];
        index3 = index2 + rowHeights[sheetIndex] - 1;
        // Keeps the cellData positions of whole-row entries (Col -1) for rows or whole-column
        // entries (Row -1) for columns. The entry with both set to -1 is the sheet default, and
        // its style becomes defaultStyleIndex, which stays -1 when there is no such entry.
        for (i = index2; i <= index3; i++)
        {
            TriCoordCellData tcd = cellData[i];
            if (horiz && tcd.Col == -1)
            {
                if (tcd.Row != -1)
                {
                    arrTcdIndex.Add(i);
                }
                else
                {
                    defaultStyleIndex = tcd.StyleIndex;
                }
            }
            else if (!horiz && tcd.Row == -1)
            {
                if (tcd.Col != -1)
                {
                    arrTcdIndex.Add(i);
                }
                else
                {
                    defaultStyleIndex = tcd.StyleIndex;
                }
            }
        }
        tcdIndex = arrTcdIndex.Count;
        #region header
        // Header rows (row axis) or header columns (column axis) are written before the sheet's
        // own entries. defAxisSize is the skin's default header size, or -1 when the sheet has no
        // owning spread.
        if ((hasColumnHeader && horiz) || (hasRowHeader && !horiz))
        {
            ISheetAxisModel headerAxis = horiz ? v.ColumnHeaderRowAxisModel : v.RowHeaderColumnAxisModel;
            RalraNo ss = v.GetFirstOwnerSpread();
            int defAxisSize = (ss != null) ? (horiz ? ss.ActiveSkin.DefaultColumnHeaderRowHeight : ss.ActiveSkin.DefaultRowHeaderColumnWidth) : -1;
            for (index = 0; index < axisHeaderCount; index++)
            {
                bool bHasStyle = false;
                // Looks for the first cellData entry that matches this header index. For rows, a
                // match on Row ends the scan with one style index and one direct flag, except
                // style index -2, which records -1 and keeps scanning. For columns the match is on
                // Col, and only the style index is recorded.
                for (i = 0; i < tcdIndex; i++)
                {
                    int current = (int)arrTcdIndex[i];
                    TriCoordCellData tcd = this.cellData[current];
                    if (horiz)
                    {
                        if (tcd.Row != index)
                            continue;

                        short xfIndex = tcd.StyleIndex;
                        bHasStyle = true;
                        if (xfIndex == -2)
                        {
                            styleIndexList.Add((short)-1);
                            styleHasDirectList.Add(false);
                            continue;
                        }
                        // The direct flag is true when there is no sheet-wide style, or when the
                        // header style sets one of the listed properties to a value different from
                        // the sheet-wide value. A style that only repeats the sheet values counts
                        // as not direct.
                        StyleInfo direct = v.StyleModel.GetDirectInfo(-1, -1, null);
                        styleIndexList.Add(xfIndex);
                        style = this.StyleList[xfIndex];
                        if (direct == null ||
                            style.IsPropertySet(SheetStyleProperty.BackColor) && style.BackColor != direct.BackColor ||
                            style.IsPropertySet(SheetStyleProperty.Border) && style.Border != direct.Border ||
                            style.IsPropertySet(SheetStyleProperty.ForeColor) && style.ForeColor != direct.ForeColor ||
                            style.IsPropertySet(SheetStyleProperty.Locked) && style.Locked != direct.Locked ||
                            style.IsPropertySet(SheetStyleProperty.HorizontalAlignment) && style.HorizontalAlignment != direct.HorizontalAlignment ||
                            style.IsPropertySet(SheetStyleProperty.VerticalAlignment) && style.VerticalAlignment != direct.VerticalAlignment ||
                            style.IsPropertySet(SheetStyleProperty.Font) && style.Font != direct.Font)
                        {
                            styleHasDirectList.Add(true);
                            break;
                        }

                        styleHasDirectList.Add(false);
                        break;
                    }
                    if (tcd.Col == index)
                    {
                        bHasStyle = true;
                        styleIndexList.Add(tcd.StyleIndex);
                        break;
                    }
                }

                bool colHeaderVisible;
                if (horiz)
                {
                    colHeaderVisible = v.ColumnHeaderVisible;
                }
                else
                {
                    colHeaderVisible = v.RowHeaderVisible;
                }
                // A header entry is written when the sheet style is not default, the header has
                // its own style, its visibility or size was set explicitly, or the whole header
                // area is hidden. Otherwise nothing is added for this index.
                if (!hasDefaultStyle | bHasStyle || headerAxis.IsPropertySet(index, SheetAxisProperty.Visible)|| (!colHeaderVisible) 
                    || (colHeaderVisible && headerAxis.IsPropertySet(index, SheetAxisProperty.Size)))
                {
                    // When no entry matched, the style is -1 for a default sheet style and the
                    // sheet default's index otherwise.
                    if (!bHasStyle)
                    {
                        if (hasDefaultStyle)
                        {
                            styleIndexList.Add((short)-1);
                        }
                        else
                        {
                            styleIndexList.Add(defaultStyleIndex);
                        }
                    }

                    // Rows and columns read the header size through different SheetView helpers,
                    // and both fall back to defAxisSize.
                    if (horiz)
                        unChangedHeaderHeightRowCount = v.GetAxisSizeOrDefault(headerAxis, index, defAxisSize);
                    else
                        unChangedHeaderHeightRowCount = v.GetSizeOrDefault(headerAxis, index, defAxisSize);
                    indexList.Add(index);
                    // A hidden header, or a hidden header area, is written with invisible set to
                    // true. A zero size is replaced by the axis default at index -1, so the hidden
                    // entry carries the default size instead of 0.
                    if (!headerAxis.GetVisible(index) || (!colHeaderVisible) )
                    {
                        if (unChangedHeaderHeightRowCount == 0)
                        {
                            if (horiz)
                            {
                                unChangedHeaderHeightRowCount = v.GetAxisSizeOrDefault(headerAxis, -1, defAxisSize);
                            }
                            else
                            {
                                unChangedHeaderHeightRowCount = v.GetSizeOrDefault(headerAxis, -1, defAxisSize);
                            }
                        }

                        _invisibleList.Add(true);
                    }
                    else
                    {
                        _invisibleList.Add(false);
                    }
                    // Row heights are converted from pixels to twips (1440 per inch). With
                    // PixelsPerInch 96, 20 pixels give 20 * 1440 / 96 = 300. Convert.ToUInt16
                    // rounds and throws OverflowException above 65535. A negative size, such as
                    // the -1 fallback when no spread owns the sheet, is stored as -1.
                    if (horiz)
                    {
                        if (unChangedHeaderHeightRowCount >= 0)
                        {
                            double value = Convert.ToDouble(unChangedHeaderHeightRowCount,
                                CultureInfo.InvariantCulture);
                            value = value * 1440 / PixelsPerInch;
                            unChangedHeaderHeightRowCount = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            unChangedHeaderHeightRowCount = -1;
                        }
                        sizeList.Add(unChangedHeaderHeightRowCount);
                    }
                    else
                        sizeList.Add(unChangedHeaderHeightRowCount);

                    // Header entries always carry outline level 0 and no collapse state.
                    outLineLevel.Add((byte)0);
                    outLineCollapsed.Add(false);
                    bGroupCollapsed.Add(false);
                }
            }
        }
        #endregion


        index2 = 0; i = 0;
        // Walks view positions 0 to maxAxis - 1. For rows under SaveAsViewed, the body replaces
        // index with the model row, so the increment first restores index from startReferIndex;
        // this also happens on continue. The body reads model data through index, while indexList
        // records the view position plus axisHeaderCount.
        for (index = 0; index < maxAxis; index = startReferIndex, index++)
        {
            bool bHasStyle = false;
            startReferIndex = index;
            if ((this.saveFlags & ExcelSaveFlags.SaveAsViewed) ==
                ExcelSaveFlags.SaveAsViewed)
            {
                if (horiz)
                {
                    index = v.GetModelRowFromViewRow(index);
                }
            }
            // Matches compare against index + axisHeaderCount because cellData numbers rows and
            // columns with the exported header count added. For rows, the direct flag is true
            // whenever the style sets any listed property, unlike the header test, which compares
            // against the sheet style.
            if (tcdIndex > 0)
            {
                if (horiz)
                {
                    index2 = 0;
                    for (; index2 < tcdIndex; index2++)
                    {
                        TriCoordCellData tcd = this.cellData[(int)arrTcdIndex[index2]];

                        if (tcd.Row == index + axisHeaderCount)
                        {
                            bHasStyle = true;
                            short xfIndex = tcd.StyleIndex;
                            styleIndexList.Add(xfIndex);
                            style = this.StyleList[xfIndex];
                            if (style.IsPropertySet(SheetStyleProperty.BackColor) ||
                                style.IsPropertySet(SheetStyleProperty.Border) ||
                                style.IsPropertySet(SheetStyleProperty.ForeColor) ||
                                style.IsPropertySet(SheetStyleProperty.Border)
                                || style.IsPropertySet(SheetStyleProperty.Locked) ||
                                style.IsPropertySet(SheetStyleProperty.HorizontalAlignment) ||
                                style.IsPropertySet(SheetStyleProperty.VerticalAlignment) ||
                                style.IsPropertySet(SheetStyleProperty.Font))
                            {
                                styleHasDirectList.Add(true);
                                break;
                            }
                            styleHasDirectList.Add(false);
                            break;
                        }
                    }
                }
                else
                {
                    index2 = 0;
                    for (; index2 < tcdIndex; index2++)
                    {
                        TriCoordCellData tcd = this.cellData[(int)arrTcdIndex[index2]];
                        if (tcd.Col == index + axisHeaderCount)
                        {
                            bHasStyle = true;
                            styleIndexList.Add(tcd.StyleIndex);
                            break;
                        }
                    }
                }
            }

            bool rowVisible = true;

            // Row visibility works as follows. With SaveAsFiltered and SaveAsViewed, the view
            // position is checked. With SaveAsFiltered alone, the model row must be visible and
            // its view row must not be filtered out. Otherwise only axis visibility counts, which
            // is also the only test for columns.
            if (horiz && (this.saveFlags & ExcelSaveFlags.SaveAsFiltered) == ExcelSaveFlags.SaveAsFiltered)
            {
                if ((this.saveFlags &
                     ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed)
                {
                    if (!v.GetRowVisible(startReferIndex))
                        rowVisible = false;
                }
                else
                {
                    int viewIndex = v.GetViewRowFromModelRow(index);
                    if (!axis.GetVisible(index))
                        rowVisible = false;
                    else if (v.IsRowFilteredOut(viewIndex))
                        rowVisible = false;
                }
            }
            else if (!axis.GetVisible(index))
            {
                rowVisible = false;
            }

            // The outline level comes from the range group model, and a group one level deeper
            // found at index - 1 decides bCollapsed. If that group is not collapsed, its innermost
            // last group is used instead, unless that group's state is None. Both Collapsed and
            // PartCollapsed set bCollapsed.
            byte currentOutLineLevel = v.RangeGroupModel.GetOutLineLevel(horiz, index);
            bool bCollapsed = false;
            RangeGroupInfo group = v.RangeGroupModel.FindGroup(currentOutLineLevel + 1, index - 1, horiz);

            if (group != null && GroupState.Collapsed != group.State)
            {
                RangeGroupInfo tempInfo = group.GetInnermostLastGroup();
                if (GroupState.None != tempInfo.State)
                {
                    group = tempInfo;
                }
            }
            if (group != null)
            {
                bCollapsed = (GroupState.Collapsed == group.State || GroupState.PartCollapsed == group.State);
            }
            // _invisible is the outline-collapsed flag. Rows count when hidden or sized 0, and
            // columns when their width is 0. AutoRowHeight clears it for rows, but a visible
            // outlined row is set again below if its group or any ancestor group is collapsed;
            // that walk only runs when the model implements IRangeGroupModel3.
            bool _invisible = horiz ? !rowVisible || v.RowAxisModel.GetSize(index) == 0 : v.GetColumnWidth(index) == 0;
            if (horiz && ((this.saveFlags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight))
            {
                _invisible = false;
            }

            if ((horiz && currentOutLineLevel > 0) && rowVisible)
            {
                RangeGroupInfo foundGroup = null;
                if (v.RangeGroupModel is IRangeGroupModel3)
                    foundGroup = ((IRangeGroupModel3)v.RangeGroupModel).FindGroupByIndex(currentOutLineLevel, index,
                        horiz);
                while (null != foundGroup)
                {
                    if (GroupState.Collapsed == foundGroup.State)
                    {
                        _invisible = true;
                        break;
                    }
                    foundGroup = foundGroup.Parent;
                }
            }
            bool bOut = false;
            // An entry is needed when it has its own style, outline data, a hidden or collapsed
            // state, or an explicit size.
            if (bHasStyle || currentOutLineLevel != 0 || bCollapsed || _invisible || !rowVisible ||
                axis.IsPropertySet(index, SheetAxisProperty.Size))
            {
                bOut = true;
                if (!horiz && index > boundLevelCount)
                {
                    boundLevelCount = index;
                }
            }

            // Under AutoRowHeight, a row with no other reason to be written is still written when
            // it holds data.
            if (!bOut && horiz &&
                ((this.saveFlags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight))
            {
                bOut = v.HasRowData(index, ((this.saveFlags &
                        ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed));
            }

            // Entries can only be skipped when the sheet style is default. Because bHasStyle
            // always implies bOut, a skipped entry has added nothing to any list, so a recorded
            // style index is never left without its other values.
            if (hasDefaultStyle && !bOut)
            {
                continue;
            }
            // Entries without their own style get -1 with direct false when the sheet style is
            // default, or the sheet default index with direct true otherwise.
            if (!bHasStyle)
            {
                if (hasDefaultStyle)
                {
                    styleIndexList.Add((short)-1);
                    styleHasDirectList.Add(false);
                }
                else
                {
                    styleIndexList.Add(defaultStyleIndex);
                    styleHasDirectList.Add(true);
                }
            }
            // Under AutoRowHeight, rows use the computed preferred height; every other entry uses
            // the axis size.
            if ((this.saveFlags &
                 ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight && horiz)
            {
                unChangedHeaderHeightRowCount = (int)v.ComputePreferredRowHeightFromFlags(index, false, false, false, false, true);
            }
            else
                unChangedHeaderHeightRowCount = axis.GetSize(index);

            // _invisibleList follows visibility and zero row height, not _invisible. A zero size
            // is swapped for the axis default at index -1.
            if (!rowVisible || (horiz && unChangedHeaderHeightRowCount == 0))
            {
                if (unChangedHeaderHeightRowCount == 0)
                {
                    unChangedHeaderHeightRowCount = axis.GetSize(-1);
                }
                _invisibleList.Add(true);
            }
            else
            {
                _invisibleList.Add(false);
            }

            // Row heights become twips as in the header loop, but without the negative-size guard.
            // Column widths stay unconverted.
            if (horiz)
            {
                double value = Convert.ToDouble(unChangedHeaderHeightRowCount, CultureInfo.InvariantCulture);
                value = value * 1440 / PixelsPerInch;
                unChangedHeaderHeightRowCount = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                sizeList.Add(unChangedHeaderHeightRowCount);
            }
            else
                sizeList.Add(unChangedHeaderHeightRowCount);

            // Any exception from these three adds is swallowed, and indexList still gets its
            // entry.
            try
            {
                outLineLevel.Add(currentOutLineLevel);
                outLineCollapsed.Add(_invisible);
                bGroupCollapsed.Add(bCollapsed);
            }
            catch
            {
            }
            indexList.Add(startReferIndex + axisHeaderCount);
        }

        // For columns, when the walk stopped below the column limit for the export mode, one more
        // entry is appended. It has a null index, the default column width, the visible flag, and
        // defaultStyleIndex as its style.
        if (!horiz && maxAxis > 0)//not reaching COLINFO, RECORD
        {
            if (maxAxis < (this.ExportMode == ExportMode2.Optimized ? Excel2007ColumnCount : ColumnLimit))//blank space to fill
            {
                bool addedDefaultStyle = false;
                styleIndexList.Add(defaultStyleIndex);
                unChangedHeaderHeightRowCount = axis.GetSize(-1);
                sizeList.Add(unChangedHeaderHeightRowCount);

                _invisibleList.Add(false);
                indexList.Add(null);

                if (!addedDefaultStyle)
                {
                    styleIndexList.Add((short)-1);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true only when the sheet-wide style (-1, -1) exists and neither it nor its named
    /// parent sets back color, border, font, fore color, formatter, alignment or locking. This is
    /// the same test that sets hasDefaultStyle for columns in ExcelGetAxisInfo. When NamedStyles is
    /// null or the parent is not found, the parent check is skipped.
    /// </summary>
    internal bool IsPlainSheetStyle(SheetView v)
    {
        bool isOld = true;
        StyleInfo direct = v.StyleModel.GetDirectInfo(-1, -1, null);
        bool hasDefaultStyle = true;

        if (direct != null)
        {
            StyleInfo paretn = null;
            if (v.NamedStyles != null)
                paretn = v.NamedStyles.Find(direct.Parent);

            if (paretn != null)
            {
                if (paretn.IsPropertySet(SheetStyleProperty.BackColor) ||
                    paretn.IsPropertySet(SheetStyleProperty.Border) ||
                    paretn.IsPropertySet(SheetStyleProperty.Font) ||
                    paretn.IsPropertySet(SheetStyleProperty.ForeColor) ||
                    paretn.IsPropertySet(SheetStyleProperty.Formatter) ||
                    paretn.IsPropertySet(SheetStyleProperty.HorizontalAlignment) ||
                    paretn.IsPropertySet(SheetStyleProperty.VerticalAlignment) ||
                    paretn.IsPropertySet(SheetStyleProperty.Locked))
                {
                    hasDefaultStyle = false;
                }
            }
        }

        if (direct == null || direct.IsPropertySet(SheetStyleProperty.BackColor) ||
            direct.IsPropertySet(SheetStyleProperty.Border) ||
            direct.IsPropertySet(SheetStyleProperty.Font) ||
            direct.IsPropertySet(SheetStyleProperty.ForeColor) ||
            direct.IsPropertySet(SheetStyleProperty.Formatter) ||
            direct.IsPropertySet(SheetStyleProperty.HorizontalAlignment) ||
            direct.IsPropertySet(SheetStyleProperty.VerticalAlignment) ||
            direct.IsPropertySet(SheetStyleProperty.Locked) || !hasDefaultStyle)
        {
            isOld = false;
        }

        return isOld;
    }

    /// <summary>
    /// Works out the Excel entry for one row (horiz true) or column, at model index i, or at header
    /// index i when outputLineHeader is set. Returns false when nothing needs writing, leaving the
    /// outputs at size -1, not hidden, level 0 and not collapsed. Sizes are in twips for rows and
    /// unconverted for columns. A tcdStyleIndex above -1 marks the entry as having its own style.
    /// </summary>
    internal bool GetAxisEntry(SheetExporter cell, int i, bool horiz, bool outputLineHeader, int tcdStyleIndex, out int xcfSize, out bool zeroHidden, out byte outLineLevel, out bool outLineCollapsed, out bool bGroupCollapsed)
    {
        bool bOutPut = false;

        xcfSize = -1;
        zeroHidden = false;
        outLineLevel = 0;
        bGroupCollapsed = false;
        outLineCollapsed = false;

        ISheetAxisModel axis = null;
        SheetView v = cell.View;
        StyleInfo styleHasDirect = null;

        int headerCount = -1;
        // styleAssigned is always true for rows. For columns it follows cell.HasSpanModel, and
        // when it is false the entry is written regardless of the other checks.
        bool styleAssigned = true;
        if (horiz)
        {
            axis = v.RowAxisModel;
        }
        else
        {
            axis = v.ColumnAxisModel;
            styleAssigned = cell.HasSpanModel;
        }

        headerCount = cell.StyleIndex;
        bool hasStyle = false;
        if (tcdStyleIndex > -1)
        {
            hasStyle = true;
            styleHasDirect = this.StyleList[tcdStyleIndex];
        }

        // The header path uses the same rule as the header loop in ExcelGetAxisInfo, with
        // !styleAssigned in place of a non-default sheet style, and a header that fails the rule
        // returns false. A hidden header swaps a zero size for the axis default. Row sizes become
        // twips, and a negative size is kept as -1.
        if (outputLineHeader)
        {
            ISheetAxisModel headerAxis = horiz ? v.ColumnHeaderRowAxisModel : v.RowHeaderColumnAxisModel;
            RalraNo ss = v.GetFirstOwnerSpread();
            int defAxisSize = (ss != null) ? (horiz ? ss.ActiveSkin.DefaultColumnHeaderRowHeight : ss.ActiveSkin.DefaultRowHeaderColumnWidth) : -1;
            bool colHeaderVisible;
            if (horiz){
                colHeaderVisible = v.ColumnHeaderVisible;
            }
            else
            {
                colHeaderVisible = v.RowHeaderVisible;
            }
            if (!styleAssigned | hasStyle || headerAxis.IsPropertySet(i, SheetAxisProperty.Visible) 
                || !colHeaderVisible 
                ||(colHeaderVisible &&  headerAxis.IsPropertySet(i, SheetAxisProperty.Size)))
            {
                bOutPut = true;
                if (!hasStyle && !styleAssigned)
                    tcdStyleIndex = headerCount;

                if (horiz)
                    xcfSize = v.GetAxisSizeOrDefault(headerAxis, i, defAxisSize);
                else
                    xcfSize = v.GetSizeOrDefault(headerAxis, i, defAxisSize);
                if (!headerAxis.GetVisible(i) || !colHeaderVisible)
                {
                    if (xcfSize == 0)
                    {
                        if (horiz)
                        {
                            xcfSize = v.GetAxisSizeOrDefault(headerAxis, -1, defAxisSize);
                        }
                        else
                        {
                            xcfSize = v.GetSizeOrDefault(headerAxis, -1, defAxisSize);
                        }
                    }

                    zeroHidden = true;
                }
                else
                {
                    zeroHidden = false;
                }
                if (horiz)
                {
                    if (xcfSize >= 0)
                    {
                        double value = Convert.ToDouble(xcfSize, CultureInfo.InvariantCulture);
                        value = value * 1440 / PixelsPerInch;
                        xcfSize = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        xcfSize = -1;
                        outLineCollapsed = false;
                    }
                }
            }
        }
        else
        {
            // Visibility here starts from model index i. For rows with SaveAsFiltered,
            // SaveAsViewed checks the mapped view row; without it, the model row must be visible
            // and not filtered out. SaveAsViewed alone maps rows or columns to view indexes. With
            // neither flag, rows must also not sit in a collapsed range group.
            bool visible = true;
            if (horiz && (this.saveFlags & ExcelSaveFlags.SaveAsFiltered) == ExcelSaveFlags.SaveAsFiltered)
            {
                int viewIndex = v.GetViewRowFromModelRow(i);
                if ((this.saveFlags &
                     ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed)
                    visible = v.GetRowVisible(viewIndex);
                else
                {
                    visible = axis.GetVisible(i) && !v.IsRowFilteredOut(viewIndex);
                }
            }
            else if ((this.saveFlags &
                      ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed)
            {
                if (horiz)
                {
                    int viewindex = v.GetViewRowFromModelRow(i);
                    visible = v.GetRowVisible(viewindex);
                }
                else
                {
                    int viewindex = v.GetViewColumnFromModelColumn(i);
                    visible = v.GetColumnVisible(viewindex);
                }
            }
            else if (horiz)
                visible = axis.GetVisible(i) && !v.RangeGroupModel.IsCollapsed(i, true);
            else
                visible = axis.GetVisible(i);

            // Outline level and group collapse are found as in ExcelGetAxisInfo. A deeper group at
            // i - 1 is looked up, and when it is not collapsed it is replaced by its innermost
            // last group, unless that group's state is None.
            byte versatileLevel = v.RangeGroupModel.GetOutLineLevel(horiz, i);

            bool versatileCollapsed = false;
            RangeGroupInfo group = v.RangeGroupModel.FindGroup(versatileLevel + 1, i - 1, horiz);

            if (group != null && GroupState.Collapsed != group.State)
            {
                RangeGroupInfo tempInfo = group.GetInnermostLastGroup();
                if (GroupState.None != tempInfo.State)
                {
                    group = tempInfo;
                }
            }
            if (group != null)
            {
                versatileCollapsed = (GroupState.Collapsed == group.State || GroupState.PartCollapsed == group.State);
            }
            // outPutInivisible follows the same rules as _invisible in ExcelGetAxisInfo, including
            // the AutoRowHeight reset and the ancestor walk for visible outlined rows.
            bool outPutInivisible = horiz ? !visible || v.RowAxisModel.GetSize(i) == 0 : v.GetColumnWidth(i) == 0;
            if (horiz && ((this.saveFlags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight))
            {
                outPutInivisible = false;
            }

            if ((horiz && versatileLevel > 0) && visible)
            {
                RangeGroupInfo checkGroup = null;
                if (v.RangeGroupModel is IRangeGroupModel3)
                    checkGroup = ((IRangeGroupModel3)v.RangeGroupModel).FindGroupByIndex(versatileLevel, i, horiz);
                while (null != checkGroup)
                {
                    if (GroupState.Collapsed == checkGroup.State)
                    {
                        outPutInivisible = true;
                        break;
                    }
                    checkGroup = checkGroup.Parent;
                }
            }

            // The output conditions match ExcelGetAxisInfo, with two additions: AutoRowHeight rows
            // that hold data, and any column whose cell has no span model.
            if (hasStyle || versatileLevel != 0 || versatileCollapsed || outPutInivisible || !visible ||
                axis.IsPropertySet(i, SheetAxisProperty.Size))
            {
                bOutPut = true;
            }
            if (!bOutPut && horiz &&
                ((this.saveFlags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight))
            {
                bOutPut = v.HasRowData(i, ((this.saveFlags &
                        ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed));
            }
            if (!styleAssigned)
                bOutPut = true;
            if (!bOutPut) return false;

            if (!hasStyle && !styleAssigned)
                tcdStyleIndex = headerCount;

            // Rows under AutoRowHeight use the preferred height; all others use the axis size. A
            // hidden entry with size 0 takes the default at index -1.
            if ((this.saveFlags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight && horiz)
            {
                xcfSize = (int)v.ComputePreferredRowHeightFromFlags(i, false, false, false, false, true);
            }
            else
                xcfSize = axis.GetSize(i);
            if (!visible)
            {
                if (xcfSize == 0)
                {
                    xcfSize = axis.GetSize(-1);
                }
                zeroHidden = true;
            }
            else
            {
                zeroHidden = false;
            }

            // Rows become twips as in ExcelGetAxisInfo, but rounded with Convert.ToInt32, so
            // heights above 65535 twips do not throw here.
            if (horiz)
            {
                double value = Convert.ToDouble(xcfSize, CultureInfo.InvariantCulture);
                value = value * 1440 / PixelsPerInch;
                xcfSize = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }

            // outLineCollapsed carries the hidden-by-outline flag, and bGroupCollapsed carries the
            // group state found above.
            outLineLevel = versatileLevel;
            outLineCollapsed = outPutInivisible;
            bGroupCollapsed = versatileCollapsed;
        }
        return bOutPut;
    }

    /// <summary>
    /// For a non-empty cfArray, appends one list to each of operatorLists (operator codes), formatLists (formats), firstFormulaLists
    /// (first formulas) and secondFormulaLists (second formulas). Each list has one entry per condition, in the
    /// same order. A null or empty array appends nothing. The method always returns true.
    /// </summary>
    private bool BuildConditionalFormats(SheetView sheet, DefaultSheetDataModel sheetData, ConditionalFormat[] cfArray, short cfIndex, int modelRow, int modelColumn, ArrayList columnHeaderRowCounts, ArrayList rowHeaderColumnCounts, ArrayList sheetDataModels, ArrayList operatorLists, ArrayList formatLists, ArrayList firstFormulaLists, ArrayList secondFormulaLists)
    {
        bool isApplied = true;
        ArrayList arrxf = new ArrayList();
        ArrayList arrFormula1 = new ArrayList();
        ArrayList arrFormula2 = new ArrayList();
        ArrayList operatorList = new ArrayList();
        FarPoint.Win.Spread.Model.Parser pr = new FarPoint.Win.Spread.Model.Parser();
        // Formula text is written in Excel 2007 syntax. The header counts taken from columnHeaderRowCounts and rowHeaderColumnCounts at
        // cfIndex shift references past any exported custom headers.
        pr.IsExcel12 = true;
        // ContainCustomRowOrColumnHeaders is set when either header flag is on. Each header count
        // is read only for its own flag, so the matching list must hold an entry at cfIndex
        // whenever that flag is set.
        if (IsSaveCompatibilityFlagSet() || IsSaveStylesFlagSet())
            pr.ContainCustomRowOrColumnHeaders = true;
        if (IsSaveCompatibilityFlagSet())
            pr.ColumnHeaderRowCount = (int)columnHeaderRowCounts[(int)cfIndex];
        if (IsSaveStylesFlagSet())
            pr.RowHeaderColumnCount = (int)rowHeaderColumnCounts[(int)cfIndex];
        if (cfArray != null && cfArray.Length != 0)
        {
            for (int i = 0; i < cfArray.Length; i++)
            {
                FormulaParser context = new FormulaParser((int)cfIndex, modelRow, modelColumn, columnHeaderRowCounts, rowHeaderColumnCounts, sheetDataModels);
                string upm = null;
                Expression expr = null;
                context.ParsedTokens = SharedFormulaIndexes;
                context.SheetIndexes = columnIndexes;
                context.IsArrayContext = this.compatibilityMode;

                // First formula from a stored expression. IsFalse wraps it in NOT, IsEmpty
                // replaces it with ISBLANK of the cell at modelRow, modelColumn, and IsTrue
                // resolves external references. A negative row or column base is clamped to 0 for
                // unparsing.
                if (cfArray[i].FirstConditionExpression != null)
                {
                    expr = cfArray[i].FirstConditionExpression;
                    if (cfArray[i].ComparisonOperator == (ComparisonOperator.IsFalse))
                        expr = new FunctionExpression(new CalcEngine.NotFunctionInfo(), new CalcEngine.Expression[] { cfArray[i].FirstConditionExpression });
                    else if (cfArray[i].ComparisonOperator == (ComparisonOperator.IsEmpty))
                        expr = new FunctionExpression(new CalcEngine.IsBlankFunctionInfo(), new CalcEngine.Expression[] { new CellExpression(modelRow, modelColumn) });
                    else if (cfArray[i].ComparisonOperator == (ComparisonOperator.IsTrue))
                        expr = ResolveExternalReferences(sheet, expr, false);
                    upm = pr.Unparse(expr, modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, false);
                }
                else
                {
                    // First formula from text. The condition is parsed at the clamped position.
                    // For IsTrue or IsFalse, a null parse result becomes the constant TRUE or
                    // FALSE. Otherwise IsFalse wraps the result in NOT and IsTrue resolves
                    // external references.
                    expr = sheetData.ParseFormula(modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, cfArray[i].FirstCondition);
                    if (cfArray[i].ComparisonOperator == ComparisonOperator.IsFalse || cfArray[i].ComparisonOperator == (ComparisonOperator.IsTrue))
                    {
                        if (expr == null)
                            expr = new BooleanExpression(cfArray[i].ComparisonOperator == ComparisonOperator.IsTrue);
                        else if (expr != null && cfArray[i].ComparisonOperator == (ComparisonOperator.IsFalse))
                            expr = new FunctionExpression(new CalcEngine.NotFunctionInfo(), new CalcEngine.Expression[] { expr });
                        else if (cfArray[i].ComparisonOperator == ComparisonOperator.IsTrue && expr != null)
                            expr = ResolveExternalReferences(sheet, expr, false);
                    }
                    else if (cfArray[i].ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        // IsEmpty tests the current cell with ISBLANK. A negative row or column is
                        // clamped to 0 and built with the two extra CellExpression flags.
                        if (modelRow < 0 || modelColumn < 0)
                            expr = new FunctionExpression(new CalcEngine.IsBlankFunctionInfo(), new CalcEngine.Expression[] { new CellExpression(modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, true, true) });
                        else
                            expr = new FunctionExpression(new CalcEngine.IsBlankFunctionInfo(), new CalcEngine.Expression[] { new CellExpression(modelRow, modelColumn) });
                    }
                    // IsEmpty formulas are unparsed against base 0, 0; all others are unparsed
                    // against the clamped cell position.
                    if (cfArray[i].ComparisonOperator == ComparisonOperator.IsEmpty)
                        upm = pr.Unparse(expr, 0, 0, false);
                    else
                        upm = pr.Unparse(expr, modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, false);
                }
                arrFormula1.Add(upm);
                // The second formula comes from LastConditionExpression when it is set, and
                // otherwise from parsing LastCondition at the clamped position. Both are unparsed
                // with the same clamped base.
                if (cfArray[i].LastConditionExpression != null)
                {
                    upm = pr.Unparse(cfArray[i].LastConditionExpression, modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, false);
                }
                else
                {
                    upm = pr.Unparse(sheetData.ParseFormula(modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, cfArray[i].LastCondition), modelRow < 0 ? 0 : modelRow, modelColumn < 0 ? 0 : modelColumn, false);
                }
                arrFormula2.Add(upm);
                // Each condition's style is converted relative to the sheet's default style.
                arrxf.Add(ToExcelFormat(cfArray[i].Style, sheet.DefaultStyle, false, true, false));
                // Operator codes are LessThan 0, LessThanOrEqualTo 1, EqualTo 2, NotEqualTo 3,
                // GreaterThanOrEqualTo 4, GreaterThan 5, Between 6 and NotBetween 7. IsEmpty, and
                // IsTrue or IsFalse with an expression or non-empty text, give 255. IsTrue or
                // IsFalse with no expression and null or empty text give 2. An operator with no
                // case adds no code.
                switch (cfArray[i].ComparisonOperator)
                {
                    case ComparisonOperator.Between:
                        operatorList.Add((byte)6);
                        break;
                    case ComparisonOperator.EqualTo:
                        operatorList.Add((byte)2);
                        break;
                    case ComparisonOperator.GreaterThan:
                        operatorList.Add((byte)5);
                        break;
                    case ComparisonOperator.GreaterThanOrEqualTo:
                        operatorList.Add((byte)4);
                        break;
                    case ComparisonOperator.IsTrue:
                        if (cfArray[i].FirstConditionExpression == null)
                        {
                            if (cfArray[i].FirstCondition == null || cfArray[i].FirstCondition.Length == 0)
                                operatorList.Add((byte)2);
                            else
                                operatorList.Add((byte)255);
                        }
                        else
                            operatorList.Add((byte)255);
                        break;
                    case ComparisonOperator.IsFalse:
                        if (cfArray[i].FirstConditionExpression == null)
                        {
                            if (cfArray[i].FirstCondition == null || cfArray[i].FirstCondition.Length == 0)
                                operatorList.Add((byte)2);
                            else
                                operatorList.Add((byte)255);
                        }
                        else
                            operatorList.Add((byte)255);
                        break;
                    case ComparisonOperator.LessThan:
                        operatorList.Add((byte)0);
                        break;
                    case ComparisonOperator.LessThanOrEqualTo:
                        operatorList.Add((byte)1);
                        break;
                    case ComparisonOperator.NotBetween:
                        operatorList.Add((byte)7);
                        break;
                    case ComparisonOperator.NotEqualTo:
                        operatorList.Add((byte)3);
                        break;
                    case ComparisonOperator.IsEmpty:
                        operatorList.Add((byte)255);
                        break;
                }
            }
            // The four lists are appended together, so the outer lists stay aligned, one group per
            // call that has conditions.
            formatLists.Add(arrxf);
            firstFormulaLists.Add(arrFormula1);
            secondFormulaLists.Add(arrFormula2);
            operatorLists.Add(operatorList);
        }
        return isApplied;
    }
    #endregion

    #endregion
}
