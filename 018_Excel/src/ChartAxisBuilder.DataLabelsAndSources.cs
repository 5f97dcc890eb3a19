/*
 * Builds the serializable chart-XML objects for one part of a chart export: data-label blocks,
 * radar plots and their series, markers, axis id arrays, per-point formatting and the string or
 * number data sources that series point to. Classic elements come from the DrawingML entity
 * classes and extended ones from DrawingEx. A radar plot is built top-down: AddRadarChart sets the
 * style and axis ids, FillRadarSeries turns each SeriesCache into a series through
 * CreateRadarSeries, and that method in turn calls the marker, label, data-point and source
 * helpers. The only shared inputs are the static supportedProduct setting and the id offsets
 * PrimaryShapeId, SecondaryShapeId and ChartIdOffset, which are read but never written here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Builds a data-label block that lists only the flags passed as true; a false flag produces no
    /// element at all. Items and ItemsElementName are parallel arrays, so entry i of one names
    /// entry i of the other. Every step below therefore appends to both lists together, and the
    /// serialized element order is exactly the order in which the pairs are appended.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DLbls BuildDataLabels(bool showCategoryName, bool showSeriesName, bool showValue, bool showBubbleSize, string separator, FarPoint.Excel.TextVerticalType textDirection, int rotationAngle, string numberFormat)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DLbls ct_DLbls = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DLbls();
        List<object> list = new List<object>();
        List<FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2> list2 = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2>();
        // Goes first so that a number format, when one is given, leads the block. With a null or
        // empty format nothing is appended, and the text-properties pair becomes index 0 of both
        // lists.
        ChartAxisBuilder.AddNumberFormat(list, list2, numberFormat);
        // Text properties are always written, so even a call with every flag false still returns a
        // block holding the txPr element.
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody item = ChartAxisBuilder.CreateRotatedTextBody(textDirection, rotationAngle);
        list.Add(item);
        FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item2 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.txPr;
        list2.Add(item2);
        // A null or empty separator is left out rather than written as an empty element.
        if (!string.IsNullOrEmpty(separator))
        {
            list.Add(separator);
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item3 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.separator;
            list2.Add(item3);
        }
        // Each flag that is set adds a CT_Boolean whose val is true, paired with its element name;
        // the four checks run in a fixed order, and that order is the order in the output.
        if (showCategoryName)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item4 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showCatName;
            list2.Add(item4);
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
            ct_Boolean.val = true;
            list.Add(ct_Boolean);
        }
        if (showSeriesName)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item5 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showSerName;
            list2.Add(item5);
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean2 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
            ct_Boolean2.val = true;
            list.Add(ct_Boolean2);
        }
        if (showValue)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item6 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showVal;
            list2.Add(item6);
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean3 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
            ct_Boolean3.val = true;
            list.Add(ct_Boolean3);
        }
        if (showBubbleSize)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item7 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showBubbleSize;
            list2.Add(item7);
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean4 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
            ct_Boolean4.val = true;
            list.Add(ct_Boolean4);
        }
        // Both arrays come from lists that always grew in step, so their lengths match, which the
        // choice-element pairing relies on.
        ct_DLbls.Items = list.ToArray();
        ct_DLbls.ItemsElementName = list2.ToArray();
        return ct_DLbls;
    }

    /// <summary>
    /// Creates one radar plot for a group of series and appends it to plotItems. Only the first
    /// group (axisIndex 0) is shifted when shiftAxisIds is set: it uses index 10 instead of 0, so
    /// its two axis ids become 10 + PrimaryShapeId and 10 + SecondaryShapeId. Every other index is
    /// passed through as it is.
    /// </summary>
    private static void AddRadarChart(int axisIndex, FarPoint.Excel.SeriesType seriesType, bool shiftAxisIds, List<object> plotItems, List<FarPoint.Excel.SeriesCache> seriesList)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarChart ct_RadarChart = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarChart();
        ct_RadarChart.radarStyle = ChartAxisBuilder.ConvertRadarStyle(seriesType);
        if (shiftAxisIds && axisIndex == 0)
        {
            ct_RadarChart.axId = ChartAxisBuilder.CreateTwoAxisIds(axisIndex + 10);
        }
        else
        {
            ct_RadarChart.axId = ChartAxisBuilder.CreateTwoAxisIds(axisIndex);
        }
        ChartAxisBuilder.FillRadarSeries(ct_RadarChart, seriesList);
        plotItems.Add(ct_RadarChart);
    }

    /// <summary>
    /// Maps the three radar series types to standard, marker and filled. Any other series type
    /// leaves val at its default enum value rather than failing.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarStyle ConvertRadarStyle(FarPoint.Excel.SeriesType seriesType)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarStyle ct_RadarStyle = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarStyle();
        if (seriesType == FarPoint.Excel.SeriesType.Radar)
        {
            ct_RadarStyle.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RadarStyle.standard;
        }
        else if (seriesType == FarPoint.Excel.SeriesType.RadarMaker)
        {
            ct_RadarStyle.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RadarStyle.marker;
        }
        else if (seriesType == FarPoint.Excel.SeriesType.FillRadar)
        {
            ct_RadarStyle.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_RadarStyle.filled;
        }
        return ct_RadarStyle;
    }

    /// <summary>
    /// Fills radarChart.ser from seriesList. A null list leaves ser unassigned, while an empty list
    /// gives an empty array. Null entries and null results from CreateRadarSeries are skipped, so
    /// ser can be shorter than seriesList.
    /// </summary>
    private static void FillRadarSeries(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarChart radarChart, List<FarPoint.Excel.SeriesCache> seriesList)
    {
        // This flag decides where varyColors comes from: when supportedProduct is set and matches
        // the tested product value, only the first series counts; otherwise each series in turn
        // overwrites it.
        bool flag = ChartAxisBuilder.supportedProduct != null && ChartAxisBuilder.supportedProduct.Product == FarPoint.Excel.SupportedProduct.SpreadWin;
        if (seriesList != null)
        {
            List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarSer> list = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarSer>();
            // Reads the first entry directly, before the loop, and this branch runs only when the
            // list has at least one entry.
            if (flag && seriesList.Count > 0)
            {
                radarChart.varyColors = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
                radarChart.varyColors.val = seriesList[0].VaryColors;
            }
            foreach (FarPoint.Excel.SeriesCache seriesCache in seriesList)
            {
                if (seriesCache != null)
                {
                    // Without the product flag, every non-null series replaces varyColors, so the
                    // last non-null series in the list decides the chart-level value. For example,
                    // with series A (true) then B (false), the plot gets false.
                    if (!flag)
                    {
                        radarChart.varyColors = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
                        radarChart.varyColors.val = seriesCache.VaryColors;
                    }
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarSer ct_RadarSer = ChartAxisBuilder.CreateRadarSeries(seriesCache);
                    if (ct_RadarSer != null)
                    {
                        list.Add(ct_RadarSer);
                    }
                }
            }
            radarChart.ser = list.ToArray();
        }
    }

    /// <summary>
    /// Converts one SeriesCache into a radar series. Both idx and order take SeriesIndex, so the
    /// series' order in the file matches its index. A null series gives null, which FillRadarSeries
    /// drops.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarSer CreateRadarSeries(FarPoint.Excel.SeriesCache series)
    {
        if (series == null)
        {
            return null;
        }
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarSer ct_RadarSer = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_RadarSer();
        ct_RadarSer.idx = ChartAxisBuilder.CreateUnsignedInt(series.SeriesIndex);
        ct_RadarSer.order = ChartAxisBuilder.CreateUnsignedInt(series.SeriesIndex);
        // The tx element is written only when there is a name or a name formula; with both empty,
        // the series has no text element.
        if (!string.IsNullOrEmpty(series.SeriesName) || !string.IsNullOrEmpty(series.SeriesNameFormula))
        {
            ct_RadarSer.tx = ChartAxisBuilder.CreateSeriesText(series.SeriesName, series.SeriesNameFormula);
        }
        // A category formula gives a reference with the category values as its cache. Otherwise
        // the values are embedded as literal strings; CreateStringSource returns null for a null
        // or empty list, which leaves cat unset.
        if (!string.IsNullOrEmpty(series.CategotyFormula))
        {
            ct_RadarSer.cat = ChartAxisBuilder.CreateCategoryFormulaSource(series.CategotyFormula, series.CategoryValueList);
        }
        else
        {
            ct_RadarSer.cat = ChartAxisBuilder.CreateStringSource(series.CategoryValueList);
        }
        // The same rule applies to values: a formula produces a reference and no formula produces
        // literal numbers. Both branches pass the series number format through.
        if (!string.IsNullOrEmpty(series.ValueFormula))
        {
            ct_RadarSer.val = ChartAxisBuilder.CreateNumReference(series.ValueFormula, series.ValueList, series.NumberFormat);
        }
        else
        {
            ct_RadarSer.val = ChartAxisBuilder.CreateNumLiteral(series.ValueList, series.NumberFormat);
        }
        ct_RadarSer.spPr = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties();
        ChartAxisBuilder.ApplyPatternFormat(ct_RadarSer.spPr, series.SeriesPattern);
        // Markers apply only to line-style radar types; FillRadar series never get a marker
        // element. CreateMarker returns null for AutoMarker, and in that case the marker shape
        // properties below are skipped.
        if (series.SeriesType == FarPoint.Excel.SeriesType.Radar || series.SeriesType == FarPoint.Excel.SeriesType.RadarMaker)
        {
            ct_RadarSer.marker = ChartAxisBuilder.CreateMarker(series.SeriesPattern.LineMarker, series.SeriesPattern.MarkSize);
            if (ct_RadarSer.marker != null)
            {
                ct_RadarSer.marker.spPr = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties();
                ChartAxisBuilder.ApplyBorderLine(ct_RadarSer.marker.spPr, series.SeriesPattern.MarkerBorder);
                ChartAxisBuilder.ApplyFillToShape(ct_RadarSer.marker.spPr, series.SeriesPattern.MarkerFill);
            }
        }
        // The returned block is null when no label flag is set, including percentage, so the
        // series then carries no dLbls element.
        ct_RadarSer.dLbls = ChartAxisBuilder.CreateDataLabelList(series.ShowCatogryNameOnLabels, series.ShowSeriesNameOnLabels, series.ShowValuesOnLabels, series.LabelSeparator, series.SeriesType, series.LabelTextDirection, series.LabelTextRotationAngle, series.LabelNumberFormat, series.ShowPercentageOnLabels);
        // Per-point overrides are attached only when at least one point has its own pattern;
        // otherwise dPt stays null.
        if (series.DataPointPattern != null && series.DataPointPattern.Count > 0)
        {
            ct_RadarSer.dPt = ChartAxisBuilder.CreateDataPoints(series.DataPointPattern);
        }
        return ct_RadarSer;
    }

    /// <summary>
    /// Maps a marker type to a marker element. AutoMarker returns null so the consumer can fall
    /// back to its automatic marker, while None returns a marker whose symbol is none and which has
    /// no size. Types not listed in the switch keep the default symbol value.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Marker CreateMarker(FarPoint.Excel.MarkerType markerType, int markerSize)
    {
        if (markerType == FarPoint.Excel.MarkerType.AutoMarker)
        {
            return null;
        }
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Marker ct_Marker = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Marker();
        ct_Marker.symbol = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_MarkerStyle();
        // Size is written for every type except None. The byte cast keeps only the low 8 bits in
        // an unchecked context, so a size of 300 becomes 44.
        if (markerType != FarPoint.Excel.MarkerType.None)
        {
            ct_Marker.size = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_MarkerSize();
            ct_Marker.size.val = (byte)markerSize;
        }
        switch (markerType)
        {
            case FarPoint.Excel.MarkerType.None:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.none;
                break;
            case FarPoint.Excel.MarkerType.Square:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.square;
                break;
            case FarPoint.Excel.MarkerType.Diamond_shaped:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.diamond;
                break;
            case FarPoint.Excel.MarkerType.Triangular:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.triangle;
                break;
            case FarPoint.Excel.MarkerType.Square_X:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.x;
                break;
            case FarPoint.Excel.MarkerType.Square_Asterisk:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.star;
                break;
            case FarPoint.Excel.MarkerType.ShortBar:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.dot;
                break;
            case FarPoint.Excel.MarkerType.LongBar:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.dash;
                break;
            case FarPoint.Excel.MarkerType.Circular:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.circle;
                break;
            case FarPoint.Excel.MarkerType.Square_PlusSign:
                ct_Marker.symbol.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_MarkerStyle.plus;
                break;
        }
        return ct_Marker;
    }

    /// <summary>
    /// Returns a single axis id: index plus SecondaryShapeId when secondary is set, otherwise index
    /// plus PrimaryShapeId. This matches the first or second entry that CreateTwoAxisIds produces
    /// for the same index.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt CreateAxisId(int index, bool secondary)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        if (secondary)
        {
            ct_UnsignedInt.val = (uint)(index + ChartAxisBuilder.SecondaryShapeId);
        }
        else
        {
            ct_UnsignedInt.val = (uint)(index + ChartAxisBuilder.PrimaryShapeId);
        }
        return ct_UnsignedInt;
    }

    /// <summary>
    /// Returns three ids in a fixed order (primary, secondary, then the ChartIdOffset one), each
    /// offset from the same index. The order of the array is the order in which the ids are
    /// written.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt[] CreateThreeAxisIds(int index)
    {
        List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt> list = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt>();
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        ct_UnsignedInt.val = (uint)(index + ChartAxisBuilder.PrimaryShapeId);
        list.Add(ct_UnsignedInt);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt2 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        ct_UnsignedInt2.val = (uint)(index + ChartAxisBuilder.SecondaryShapeId);
        list.Add(ct_UnsignedInt2);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt3 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        ct_UnsignedInt3.val = (uint)(index + ChartAxisBuilder.ChartIdOffset);
        list.Add(ct_UnsignedInt3);
        return list.ToArray();
    }

    /// <summary>
    /// Returns the primary and secondary ids for index, in that order. Two groups with different
    /// indexes therefore get different id pairs, which is why AddRadarChart shifts the first group
    /// to 10.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt[] CreateTwoAxisIds(int index)
    {
        List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt> list = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt>();
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        ct_UnsignedInt.val = (uint)(index + ChartAxisBuilder.PrimaryShapeId);
        list.Add(ct_UnsignedInt);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt2 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        ct_UnsignedInt2.val = (uint)(index + ChartAxisBuilder.SecondaryShapeId);
        list.Add(ct_UnsignedInt2);
        return list.ToArray();
    }

    /// <summary>
    /// Builds one data-point override per dictionary entry, in the dictionary's enumeration order,
    /// keyed by point index. A null or empty dictionary gives null rather than an empty array.
    /// Every entry produces an element, even if its pattern carries no fill or border.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DPt[] CreateDataPoints(Dictionary<int, FarPoint.Excel.Pattern> patterns)
    {
        if (patterns != null && patterns.Count > 0)
        {
            bool flag = ChartAxisBuilder.supportedProduct != null && ChartAxisBuilder.supportedProduct.Product == FarPoint.Excel.SupportedProduct.SpreadWin;
            List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DPt> list = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DPt>();
            foreach (KeyValuePair<int, FarPoint.Excel.Pattern> keyValuePair in patterns)
            {
                FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DPt ct_DPt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DPt();
                ct_DPt.idx = ChartAxisBuilder.CreateUnsignedInt(keyValuePair.Key);
                FarPoint.Excel.Pattern value = keyValuePair.Value;
                ct_DPt.spPr = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties();
                // A line pattern that has a border writes only its outline. Any other pattern,
                // including a line pattern without a border, goes through the general pattern
                // formatting.
                if (value.IsLinePattern && value.Border != null)
                {
                    ChartAxisBuilder.ApplyBorderLine(ct_DPt.spPr, value.Border);
                }
                else
                {
                    ChartAxisBuilder.ApplyPatternFormat(ct_DPt.spPr, value);
                }
                // Because AutoMarker is filtered out here, CreateMarker always returns a marker
                // inside this branch. Its shape properties are added only when the pattern has a
                // marker border or a marker fill.
                if (value.LineMarker != FarPoint.Excel.MarkerType.AutoMarker)
                {
                    ct_DPt.marker = ChartAxisBuilder.CreateMarker(value.LineMarker, value.MarkSize);
                    if (ct_DPt.marker != null && (value.MarkerBorder != null || value.MarkerFill != null))
                    {
                        ct_DPt.marker.spPr = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties();
                        ChartAxisBuilder.ApplyBorderLine(ct_DPt.marker.spPr, value.MarkerBorder);
                        ChartAxisBuilder.ApplyFillToShape(ct_DPt.marker.spPr, value.MarkerFill);
                    }
                }
                // With the product flag, invertIfNegative is always written with its actual value,
                // false included. Without it, the element appears only when the value is true.
                if (flag)
                {
                    ct_DPt.invertIfNegative = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
                    ct_DPt.invertIfNegative.val = value.FInvertNeg;
                }
                else if (value.FInvertNeg)
                {
                    ct_DPt.invertIfNegative = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
                    ct_DPt.invertIfNegative.val = true;
                }
                // Explosion is stored as a whole percentage: PieExplode times 100, rounded.
                // Math.Round rounds halves to even, so 0.125 gives 12.5 and then 12. Zero or
                // negative values leave explosion unset.
                if (value.PieExplode > 0f)
                {
                    ct_DPt.explosion = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
                    ct_DPt.explosion.val = (uint)Math.Round((double)(value.PieExplode * 100f));
                }
                list.Add(ct_DPt);
            }
            return list.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Appends a numFmt item and its element name to the caller's parallel lists, or does nothing
    /// for a null or empty format. Setting sourceLinkedSpecified is what makes the serializer write
    /// sourceLinked at all, so the false value is emitted explicitly instead of being omitted.
    /// </summary>
    private static void AddNumberFormat(List<object> items, List<FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2> elementNames, string formatCode)
    {
        if (!string.IsNullOrEmpty(formatCode))
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumFmt ct_NumFmt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumFmt();
            ct_NumFmt.sourceLinkedSpecified = true;
            ct_NumFmt.sourceLinked = false;
            ct_NumFmt.formatCode = formatCode;
            items.Add(ct_NumFmt);
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.numFmt;
            elementNames.Add(item);
        }
    }

    /// <summary>
    /// Builds the extended-schema label block. It returns null when none of the three flags is set,
    /// because unlike the classic builder there is no percentage flag here. Each visibility flag
    /// and its Specified partner are set only when the flag is true, so false flags are left out of
    /// the output rather than written as false.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataLabels CreateExDataLabels(bool showCategoryName, bool showSeriesName, bool showValue, string separator, FarPoint.Excel.SeriesType seriesType, string numberFormat)
    {
        if (!showCategoryName && !showSeriesName && !showValue)
        {
            return null;
        }
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataLabels ct_DataLabels = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataLabels();
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataLabelVisibilities ct_DataLabelVisibilities = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataLabelVisibilities();
        if (showValue)
        {
            ct_DataLabelVisibilities.value = true;
            ct_DataLabelVisibilities.valueSpecified = true;
        }
        if (showCategoryName)
        {
            ct_DataLabelVisibilities.categoryName = true;
            ct_DataLabelVisibilities.categoryNameSpecified = true;
        }
        if (showSeriesName)
        {
            ct_DataLabelVisibilities.seriesName = true;
            ct_DataLabelVisibilities.seriesNameSpecified = true;
        }
        ct_DataLabels.visibility = ct_DataLabelVisibilities;
        // This mirrors AddNumberFormat: sourceLinked is written as false whenever a format code is
        // present.
        if (!string.IsNullOrEmpty(numberFormat))
        {
            ct_DataLabels.numFmt = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_NumberFormat();
            ct_DataLabels.numFmt.sourceLinkedSpecified = true;
            ct_DataLabels.numFmt.sourceLinked = false;
            ct_DataLabels.numFmt.formatCode = numberFormat;
        }
        // The separator is assigned even when it is null or empty, so this block's separator
        // always reflects the argument as given.
        ct_DataLabels.separator = separator;
        return ct_DataLabels;
    }

    /// <summary>
    /// This is the extended-schema version of CreateDataPoints. It adds a point only when its
    /// pattern yields some formatting: a line pattern with a border, or any pattern with a fill or
    /// border. Entries with neither are skipped, so the result can be shorter than the dictionary
    /// or even empty. A null or empty dictionary gives null.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataPoint[] CreateExDataPoints(Dictionary<int, FarPoint.Excel.Pattern> patterns)
    {
        if (patterns != null && patterns.Count > 0)
        {
            List<FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataPoint> list = new List<FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataPoint>();
            foreach (KeyValuePair<int, FarPoint.Excel.Pattern> keyValuePair in patterns)
            {
                FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataPoint ct_DataPoint = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_DataPoint();
                ct_DataPoint.idx = (uint)keyValuePair.Key;
                FarPoint.Excel.Pattern value = keyValuePair.Value;
                ct_DataPoint.spPr = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties();
                if (value.IsLinePattern && value.Border != null)
                {
                    ChartAxisBuilder.ApplyBorderLine(ct_DataPoint.spPr, value.Border);
                    list.Add(ct_DataPoint);
                }
                else if (value.Fill != null || value.Border != null)
                {
                    ChartAxisBuilder.ApplyPatternFormat(ct_DataPoint.spPr, value);
                    list.Add(ct_DataPoint);
                }
            }
            return list.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Builds a classic label block that writes every flag explicitly, false ones included, unlike
    /// BuildDataLabels. It returns null only when category, series name, value and percentage are
    /// all off. The items and names lists stay paired the same way as in BuildDataLabels.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DLbls CreateDataLabelList(bool showCategoryName, bool showSeriesName, bool showValue, string separator, FarPoint.Excel.SeriesType seriesType, FarPoint.Excel.TextVerticalType textDirection, int rotationAngle, string numberFormat, bool showPercentage)
    {
        if (!showCategoryName && !showSeriesName && !showValue && !showPercentage)
        {
            return null;
        }
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DLbls ct_DLbls = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DLbls();
        List<object> list = new List<object>();
        List<FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2> list2 = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2>();
        ChartAxisBuilder.AddNumberFormat(list, list2, numberFormat);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TextBody item = ChartAxisBuilder.CreateRotatedTextBody(textDirection, rotationAngle);
        list.Add(item);
        FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item2 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.txPr;
        list2.Add(item2);
        if (!string.IsNullOrEmpty(separator))
        {
            list.Add(separator);
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item3 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.separator;
            list2.Add(item3);
        }
        // The legend key is always written as false, so labels never show the legend key.
        FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item4 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showLegendKey;
        list2.Add(item4);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
        ct_Boolean.val = false;
        list.Add(ct_Boolean);
        FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item5 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showCatName;
        list2.Add(item5);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean2 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
        ct_Boolean2.val = showCategoryName;
        list.Add(ct_Boolean2);
        FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item6 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showSerName;
        list2.Add(item6);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean3 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
        ct_Boolean3.val = showSeriesName;
        list.Add(ct_Boolean3);
        // For bubble series, the showValue argument is written under the showBubbleSize element
        // name. For every other type it is written as showVal, so exactly one of the two appears
        // per block.
        if (seriesType == FarPoint.Excel.SeriesType.Bubble)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item7 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showBubbleSize;
            list2.Add(item7);
        }
        else
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item8 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showVal;
            list2.Add(item8);
        }
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean4 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
        ct_Boolean4.val = showValue;
        list.Add(ct_Boolean4);
        // Percentage is written last and always present. A block made for percentage alone has
        // false for the other three flags and true here.
        FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2 item9 = FarPoint.Excel.EntityClassLibrary.DrawingML.ItemsChoiceType2.showPercent;
        list2.Add(item9);
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean ct_Boolean5 = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
        ct_Boolean5.val = showPercentage;
        list.Add(ct_Boolean5);
        ct_DLbls.Items = list.ToArray();
        ct_DLbls.ItemsElementName = list2.ToArray();
        return ct_DLbls;
    }

    /// <summary>
    /// The uint cast wraps negative input in an unchecked context, so -1 becomes 4294967295.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt CreateUnsignedInt(int value)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt ct_UnsignedInt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
        ct_UnsignedInt.val = (uint)value;
        return ct_UnsignedInt;
    }

    /// <summary>
    /// A formula takes precedence: it becomes a string reference, and a non-empty name is cached as
    /// its single point. With no formula, the plain name becomes the item. With neither, an empty
    /// CT_SerTx with no item is returned rather than null.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_SerTx CreateSeriesText(string name, string formula)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_SerTx ct_SerTx = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_SerTx();
        if (!string.IsNullOrEmpty(formula))
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef ct_StrRef = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef();
            ct_StrRef.f = formula;
            if (!string.IsNullOrEmpty(name))
            {
                List<string> list = new List<string>();
                list.Add(name);
                ct_StrRef.strCache = ChartAxisBuilder.CreateStringData(list);
            }
            ct_SerTx.Item = ct_StrRef;
        }
        else if (!string.IsNullOrEmpty(name))
        {
            ct_SerTx.Item = name;
        }
        return ct_SerTx;
    }

    /// <summary>
    /// Fills the text data according to which inputs are present. With both, Items holds the
    /// formula followed by the text. With one, it holds just that one, as a typed single-element
    /// array. With neither, Items is left unset, but a CT_Text wrapping empty data is still
    /// returned.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Text CreateTextElement(string text, string formula)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Text ct_Text = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Text();
        FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TextData ct_TextData = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_TextData();
        if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(formula))
        {
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Formula ct_Formula = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Formula();
            ct_Formula.Value = formula;
            ct_TextData.Items = new object[]
            {
                ct_Formula,
                text
            };
        }
        else if (!string.IsNullOrEmpty(formula))
        {
            FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Formula ct_Formula2 = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Formula();
            ct_Formula2.Value = formula;
            ct_TextData.Items = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Formula[]
            {
                ct_Formula2
            };
        }
        else if (!string.IsNullOrEmpty(text))
        {
            ct_TextData.Items = new string[]
            {
                text
            };
        }
        ct_Text.Item = ct_TextData;
        return ct_Text;
    }

    /// <summary>
    /// Returns a formula-only string reference with no cached values, or null for a null or empty
    /// formula.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource CreateCategoryReference(string formula)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource ct_AxDataSource = null;
        if (!string.IsNullOrEmpty(formula))
        {
            ct_AxDataSource = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource();
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef ct_StrRef = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef();
            ct_StrRef.f = formula;
            ct_AxDataSource.Item = ct_StrRef;
        }
        return ct_AxDataSource;
    }

    /// <summary>
    /// Like CreateCategoryReference, but it also caches the given values when there are any. A null
    /// or empty formula returns null even if values exist, which is why CreateRadarSeries uses
    /// literal strings in that case.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource CreateCategoryFormulaSource(string formula, List<string> values)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource ct_AxDataSource = null;
        if (!string.IsNullOrEmpty(formula))
        {
            ct_AxDataSource = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource();
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef ct_StrRef = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrRef();
            ct_StrRef.f = formula;
            if (values != null && values.Count > 0)
            {
                ct_StrRef.strCache = ChartAxisBuilder.CreateStringData(values);
            }
            ct_AxDataSource.Item = ct_StrRef;
        }
        return ct_AxDataSource;
    }

    /// <summary>
    /// Returns null for a null or empty list, so callers leave strCache unset rather than writing
    /// an empty cache. Otherwise ptCount equals the number of points produced.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrData CreateStringData(List<string> values)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrData result = null;
        if (values != null && values.Count > 0)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrData ct_StrData = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrData();
            ct_StrData.ptCount = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
            ct_StrData.ptCount.val = (uint)values.Count;
            ct_StrData.pt = ChartAxisBuilder.CreateStringValues(values);
            result = ct_StrData;
        }
        return result;
    }

    /// <summary>
    /// Wraps a numeric reference as an axis source and attaches a number cache only when there are
    /// values. A null or empty formula returns null whatever the values are.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource CreateNumericSourceRef(string formula, List<double> values, string formatCode)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource ct_AxDataSource = null;
        if (!string.IsNullOrEmpty(formula))
        {
            ct_AxDataSource = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource();
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumRef ct_NumRef = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumRef();
            ct_NumRef.f = formula;
            if (values != null && values.Count > 0)
            {
                ct_NumRef.numCache = ChartAxisBuilder.CreateNumCache(values, formatCode);
            }
            ct_AxDataSource.Item = ct_NumRef;
        }
        return ct_AxDataSource;
    }

    /// <summary>
    /// Embeds the numbers directly, with no formula, and returns null when there are no values to
    /// embed.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource CreateNumericSource(List<double> values, string formatCode)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource ct_AxDataSource = null;
        if (values != null && values.Count > 0)
        {
            ct_AxDataSource = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource();
            ct_AxDataSource.Item = ChartAxisBuilder.CreateNumCache(values, formatCode);
        }
        return ct_AxDataSource;
    }

    /// <summary>
    /// Builds the same point data as CreateStringData but places it directly in an axis source,
    /// with no formula. A null or empty list gives null.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource CreateStringSource(List<string> values)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource ct_AxDataSource = null;
        if (values != null && values.Count > 0)
        {
            ct_AxDataSource = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxDataSource();
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrData ct_StrData = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrData();
            ct_StrData.ptCount = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt();
            ct_StrData.ptCount.val = (uint)values.Count;
            ct_StrData.pt = ChartAxisBuilder.CreateStringValues(values);
            ct_AxDataSource.Item = ct_StrData;
        }
        return ct_AxDataSource;
    }

    /// <summary>
    /// Point indexes are assigned 0, 1, 2 in list order, one per entry, and null strings are kept
    /// as points. A null list yields an empty array because the loop condition checks for null.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrVal[] CreateStringValues(List<string> values)
    {
        List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrVal> list = new List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrVal>();
        for (int i = 0; values != null && i < values.Count; i++)
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrVal ct_StrVal = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_StrVal();
            ct_StrVal.idx = (uint)i;
            ct_StrVal.v = values[i];
            list.Add(ct_StrVal);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns a numeric reference for the formula, or null when the formula is null or empty. A
    /// format code adds a number cache that holds only that format and no points.
    /// </summary>
    private static FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumDataSource CreateNumberSource(string formula, string formatCode)
    {
        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumDataSource result = null;
        if (!string.IsNullOrEmpty(formula))
        {
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumDataSource ct_NumDataSource = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumDataSource();
            FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumRef ct_NumRef = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumRef();
            ct_NumRef.f = formula;
            if (!string.IsNullOrEmpty(formatCode))
            {
                ct_NumRef.numCache = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_NumData();
                ct_NumRef.numCache.formatCode = formatCode;
            }
            ct_NumDataSource.Item = ct_NumRef;
            result = ct_NumDataSource;
        }
        return result;
    }
}
