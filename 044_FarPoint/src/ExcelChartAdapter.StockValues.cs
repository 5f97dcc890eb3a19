/*
 * Turns cached Excel chart series data (SeriesCache) into FarPoint chart series:
 * open-high-low-close and candlestick stock series, XYZ surface series, bubble series and radar
 * line series. For each collection, a data field is first built from the cached cell reader and
 * formula. When that yields null, the code falls back to literal cached lists or names. Value
 * counts come back as -1 when nothing was assigned, and the stock path feeds the larger of its
 * counts into the category field. The Add*Series methods find a matching plot area in the chart
 * model, build the series and append it, returning true whenever that plot area exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;

using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

#region Reader
partial class ExcelChartAdapter : JalneFenChartReader2
{
    private const int DefaultRowHeight = 20;

    // convert stock series
    private void ApplySeriesData(int Id, short iSheetIndex, SheetView View, YSeries Series, SeriesCache sc)
    {
        // With a null series or null cache the method returns without touching anything, so the
        // series keeps whatever names, values and categories it already had.
        if (Series != null && sc != null)
        {
            string name = null;
            // Only slot 0 of the literal name cache is consulted; a missing key leaves name null,
            // which the IsNullOrEmpty test below treats the same as no name.
            sc.StockSeriesName.TryGetValue(0, out name);

            // series name
            SeriesDataField name_data = BuildStockSeriesName(0, iSheetIndex, View, sc);

            // series name
            if (name_data != null)
            {
                // A name field built from the cached reader and formula takes priority over the
                // literal name.
                Series.SeriesNameDataSource = name_data;
            }
            else if (!string.IsNullOrEmpty(name))
            {
                // The literal name is both stored as plain text and wrapped in a literal field, so
                // both name properties of the series carry it.
                Series.SeriesName = name;
                Series.SeriesNameDataSource = CreateLiteralNameField(iSheetIndex, View, name);
            }

            // value
            int nCount = -1;
            #region 數值資料
            // Id chooses which cache slots feed which price collections. With 1, slot 0 feeds
            // open, high, low and close. With 2, slot 0 feeds open and low and slot 1 feeds high
            // and close. With 3, slot 0 feeds open and low and slot 2 feeds high and close. Any
            // other Id assigns no values and leaves nCount at -1.
            if (Id == 1)
            {
                nCount = ApplyAllOhlcValues(0, iSheetIndex, View, sc, Series);
            }
            else if (Id == 2)
            {
                // open / low
                nCount = ApplyOpenLowValues(0, iSheetIndex, View, sc, Series);

                // high / close
                int count = ApplyHighCloseValues(1, iSheetIndex, View, sc, Series);
                // The larger count wins so the category field spans the longer range; for example
                // counts 5 and 7 give 7, and -1 (nothing assigned) with 7 still gives 7.
                nCount = System.Math.Max(nCount, count);
            }
            else if (Id == 3)
            {
                // open / low
                nCount = ApplyOpenLowValues(0, iSheetIndex, View, sc, Series);

                // high / close
                int count = ApplyHighCloseValues(2, iSheetIndex, View, sc, Series);
                // Same rule as for Id 2: if slot 2 yields no field, its -1 loses to the slot 0
                // count.
                nCount = System.Math.Max(nCount, count);
            }
            #endregion

            // category
            SeriesDataField cate_data = CreateCategoryField(iSheetIndex, View, sc.CategoryReader, sc.CategotyFormula, nCount, SegmentDataType.Text);

            // When no category field could be built from the reader and formula, the cached
            // category text list is used if it has entries; otherwise the categories are left as
            // they were.
            if (cate_data != null)
            {
                Series.CategoryNames.DataSource = cate_data;
            }
            else if (sc.CategoryValueList != null && sc.CategoryValueList.Count > 0)
            {
                Series.CategoryNames.DataSource = CreateCategoryArrayField(iSheetIndex, View, sc.CategoryValueList);
            }
            // pattern
            ApplyStockSeriesPattern(Series, sc);
        }
    }

    /// <summary>
    /// 指定開盤價
    /// </summary>
    private int ApplyOpenValues(YSeries Series, short iSheetIndex, SheetView View, SeriesDataField data, System.Collections.Generic.List<double> f)
    {
        // -1 tells the caller nothing was assigned. A non-null data field wins over the list f;
        // the list is used only when data is null and f has at least one entry.
        int nCount = -1;

        if (data != null)
        {
            // The count is taken before the type check, so a series that is neither
            // OpenHighLowCloseSeries nor CandlestickSeries still reports data.Count while
            // receiving no values.
            nCount = data.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                (Series as OpenHighLowCloseSeries).OpenValues.DataSource = data;
            }
            else if (Series is CandlestickSeries)
            {
                (Series as CandlestickSeries).OpenValues.DataSource = data;
            }
        }
        else if (f != null && f.Count > 0)
        {
            nCount = f.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                // The list is not bound directly; ApplyValueCollection wraps it into an array
                // field first.
                ApplyValueCollection((Series as OpenHighLowCloseSeries).OpenValues, iSheetIndex, View, f);
            }
            else if (Series is CandlestickSeries)
            {
                ApplyValueCollection((Series as CandlestickSeries).OpenValues, iSheetIndex, View, f);
            }
        }

        return nCount;
    }

    /// <summary>
    /// 指定最高價
    /// </summary>
    private int ApplyHighValues(YSeries Series, short iSheetIndex, SheetView View, SeriesDataField data, System.Collections.Generic.List<double> f)
    {
        // Same order as ApplyOpenValues, aimed at the high-price collection: data field first,
        // then a non-empty list, and -1 when neither is usable.
        int nCount = -1;

        if (data != null)
        {
            nCount = data.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                (Series as OpenHighLowCloseSeries).HighValues.DataSource = data;
            }
            else if (Series is CandlestickSeries)
            {
                (Series as CandlestickSeries).HighValues.DataSource = data;
            }
        }
        else if (f != null && f.Count > 0)
        {
            nCount = f.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                ApplyValueCollection((Series as OpenHighLowCloseSeries).HighValues, iSheetIndex, View, f);
            }
            else if (Series is CandlestickSeries)
            {
                ApplyValueCollection((Series as CandlestickSeries).HighValues, iSheetIndex, View, f);
            }
        }

        return nCount;
    }

    /// <summary>
    /// 指定最低價
    /// </summary>
    private int ApplyLowValues(YSeries Series, short iSheetIndex, SheetView View, SeriesDataField data, System.Collections.Generic.List<double> f)
    {
        // Same order as ApplyOpenValues, aimed at the low-price collection; -1 when neither the
        // field nor the list is usable.
        int nCount = -1;

        if (data != null)
        {
            nCount = data.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                (Series as OpenHighLowCloseSeries).LowValues.DataSource = data;
            }
            else if (Series is CandlestickSeries)
            {
                (Series as CandlestickSeries).LowValues.DataSource = data;
            }
        }
        else if (f != null && f.Count > 0)
        {
            nCount = f.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                ApplyValueCollection((Series as OpenHighLowCloseSeries).LowValues, iSheetIndex, View, f);
            }
            else if (Series is CandlestickSeries)
            {
                ApplyValueCollection((Series as CandlestickSeries).LowValues, iSheetIndex, View, f);
            }
        }

        return nCount;
    }

    /// <summary>
    /// 指定收盤價
    /// </summary>
    private int ApplyCloseValues(YSeries Series, short iSheetIndex, SheetView View, SeriesDataField data, System.Collections.Generic.List<double> f)
    {
        // Same order as ApplyOpenValues, aimed at the close-price collection; -1 when neither the
        // field nor the list is usable.
        int nCount = -1;

        if (data != null)
        {
            nCount = data.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                (Series as OpenHighLowCloseSeries).CloseValues.DataSource = data;
            }
            else if (Series is CandlestickSeries)
            {
                (Series as CandlestickSeries).CloseValues.DataSource = data;
            }
        }
        else if (f != null && f.Count > 0)
        {
            nCount = f.Count;

            if (Series is OpenHighLowCloseSeries)
            {
                ApplyValueCollection((Series as OpenHighLowCloseSeries).CloseValues, iSheetIndex, View, f);
            }
            else if (Series is CandlestickSeries)
            {
                ApplyValueCollection((Series as CandlestickSeries).CloseValues, iSheetIndex, View, f);
            }
        }

        return nCount;
    }

    /// <summary>
    /// 轉換股票數列名稱
    /// </summary>
    private SeriesDataField BuildStockSeriesName(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc)
    {
        // Stays null when sc is null, letting the caller fall back to the literal name.
        SeriesDataField data = null;

        if (sc != null)
        {
            string formula = null;
            // Formula and reader are both looked up under the same index; a missing key passes
            // null for that half, and CreateNameDataField receives whatever pair was found.
            sc.StockSeriesNameFormula.TryGetValue(iIndex, out formula);

            BinaryReader reader = null;
            sc.StockSeriesNameReader.TryGetValue(iIndex, out reader);

            data = CreateNameDataField(iSheetIndex, View, reader, formula, SegmentDataType.Text);
        }

        return data;
    }

    /// <summary>
    /// 轉換開盤價
    /// </summary>
    private SeriesDataField BuildOpenStockValue(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc)
    {
        // The four Build*StockValue methods read the same reader and formula slot iIndex and
        // differ only in the factory that turns the pair into a field; each returns null when sc
        // is null.
        SeriesDataField data = null;

        if (sc != null)
        {
            BinaryReader reader = null;
            sc.StockValueReader.TryGetValue(iIndex, out reader);

            string formula = null;
            sc.StockValueFormula.TryGetValue(iIndex, out formula);

            data = CreateOpenField(iSheetIndex, View, reader, formula);
        }

        return data;
    }

    /// <summary>
    /// 轉換最高股價
    /// </summary>
    private SeriesDataField BuildHighStockValue(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc)
    {
        // Same slot lookup as BuildOpenStockValue, with the pair handed to CreateHighField.
        SeriesDataField data = null;

        if (sc != null)
        {
            BinaryReader reader = null;
            sc.StockValueReader.TryGetValue(iIndex, out reader);

            string formula = null;
            sc.StockValueFormula.TryGetValue(iIndex, out formula);

            data = CreateHighField(iSheetIndex, View, reader, formula);
        }

        return data;
    }

    /// <summary>
    /// 轉換最低股價
    /// </summary>
    private SeriesDataField BuildLowStockValue(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc)
    {
        // Same slot lookup as BuildOpenStockValue, with the pair handed to CreateLowField.
        SeriesDataField data = null;

        if (sc != null)
        {
            BinaryReader reader = null;
            sc.StockValueReader.TryGetValue(iIndex, out reader);

            string formula = null;
            sc.StockValueFormula.TryGetValue(iIndex, out formula);

            data = CreateLowField(iSheetIndex, View, reader, formula);
        }

        return data;
    }

    /// <summary>
    /// 轉換收盤價
    /// </summary>
    private SeriesDataField BuildCloseStockValue(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc)
    {
        // Same slot lookup as BuildOpenStockValue, with the pair handed to CreateCloseField.
        SeriesDataField data = null;

        if (sc != null)
        {
            BinaryReader reader = null;
            sc.StockValueReader.TryGetValue(iIndex, out reader);

            string formula = null;
            sc.StockValueFormula.TryGetValue(iIndex, out formula);

            data = CreateCloseField(iSheetIndex, View, reader, formula);
        }

        return data;
    }
    /// <summary>
    /// 設定 開高低收
    /// </summary>
    private int ApplyAllOhlcValues(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc, YSeries Series)
    {
        // One field from BuildStockValueField at iIndex is shared by all four price collections,
        // so all of them point at the same field object. Returns its Count, or -1 when sc or
        // Series is null or no field could be built.
        int nCount = -1;

        if (sc != null && Series != null)
        {
            SeriesDataField data = BuildStockValueField(iIndex, iSheetIndex, View, sc);

            if (data != null)
            {
                nCount = data.Count;

                if (Series is OpenHighLowCloseSeries)
                {
                    (Series as OpenHighLowCloseSeries).OpenValues.DataSource = data;
                    (Series as OpenHighLowCloseSeries).HighValues.DataSource = data;
                    (Series as OpenHighLowCloseSeries).LowValues.DataSource = data;
                    (Series as OpenHighLowCloseSeries).CloseValues.DataSource = data;
                }
                else if (Series is CandlestickSeries)
                {
                    (Series as CandlestickSeries).OpenValues.DataSource = data;
                    (Series as CandlestickSeries).HighValues.DataSource = data;
                    (Series as CandlestickSeries).LowValues.DataSource = data;
                    (Series as CandlestickSeries).CloseValues.DataSource = data;
                }
            }
        }

        return nCount;
    }

    /// <summary>
    /// 設定 開盤價-最低價
    /// </summary>
    private int ApplyOpenLowValues(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc, YSeries Series)
    {
        // Binds the slot's field to the open and low collections only; high and close are left for
        // ApplyHighCloseValues, which ApplySeriesData calls next with a different slot.
        int nCount = -1;

        if (sc != null && Series != null)
        {
            SeriesDataField data = BuildStockValueField(iIndex, iSheetIndex, View, sc);

            if (data != null)
            {
                nCount = data.Count;

                if (Series is OpenHighLowCloseSeries)
                {
                    (Series as OpenHighLowCloseSeries).OpenValues.DataSource = data;
                    (Series as OpenHighLowCloseSeries).LowValues.DataSource = data;
                }
                else if (Series is CandlestickSeries)
                {
                    (Series as CandlestickSeries).OpenValues.DataSource = data;
                    (Series as CandlestickSeries).LowValues.DataSource = data;
                }
            }
        }

        return nCount;
    }

    /// <summary>
    /// 設定 最高價-收盤價
    /// </summary>
    private int ApplyHighCloseValues(int iIndex, short iSheetIndex, SheetView View, SeriesCache sc, YSeries Series)
    {
        // Counterpart of ApplyOpenLowValues for the high and close collections; -1 when nothing
        // was assigned.
        int nCount = -1;

        if (sc != null && Series != null)
        {
            SeriesDataField data = BuildStockValueField(iIndex, iSheetIndex, View, sc);

            if (data != null)
            {
                nCount = data.Count;

                if (Series is OpenHighLowCloseSeries)
                {
                    (Series as OpenHighLowCloseSeries).HighValues.DataSource = data;
                    (Series as OpenHighLowCloseSeries).CloseValues.DataSource = data;
                }
                else if (Series is CandlestickSeries)
                {
                    (Series as CandlestickSeries).HighValues.DataSource = data;
                    (Series as CandlestickSeries).CloseValues.DataSource = data;
                }
            }
        }

        return nCount;
    }

    /// <summary>
    /// Wraps a list of doubles in an array field and binds it to the collection; a null collection,
    /// null list or empty list leaves dc untouched.
    /// </summary>
    private void ApplyValueCollection(DoubleCollection dc, short iSheetIndex, SheetView View, System.Collections.Generic.List<double> f)
    {
        if (dc != null && f != null && f.Count > 0)
        {
            SeriesDataField data = CreateValueArrayField(iSheetIndex, View, f);

            dc.DataSource = data;
        }
    }

    /// <summary>
    /// Counts dictionary entries, not the values inside them: for example 3 cached value lists and
    /// 4 formulas give 4. Either dictionary may be null and then counts as 0.
    /// </summary>
    private int GetMaxItemCount(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<double>> StockValueList, System.Collections.Generic.Dictionary<int, string> StockValueFormula)
    {
        int a = StockValueList != null ? StockValueList.Count : 0;
        int b = StockValueFormula != null ? StockValueFormula.Count : 0;
        return System.Math.Max(a, b);
    }

    /// <summary>
    /// Returns false when the chart, its model or its plot areas are missing or no XYZ plot area is
    /// found. Once one is found it returns true even if CreateSurfaceSeries gave null and nothing
    /// was added; isCommon is not read.
    /// </summary>
    private bool AddSurfaceSeries(short idx_, FarPoint.Win.Spread.SheetView view, FarPoint.Win.Spread.Chart.SpreadChart grape, bool isCommon, SeriesCache seriesCache)
    {
        if (grape != null && grape.Model != null && grape.Model.PlotAreas != null)
        {
            XYZPlotArea pa = FindXYZPlotArea(grape.Model.PlotAreas);

            if (pa != null)
            {
                XYZSurfaceSeries series = CreateSurfaceSeries(idx_, view, seriesCache);

                if (series != null)
                {
                    pa.Series.Add(series);
                }

                return true;
            }
        }

        return false;
    }

    private XYZSurfaceSeries CreateSurfaceSeries(short iSheetIndex, SheetView View, SeriesCache data)
    {
        XYZSurfaceSeries Series = null;

        // A null cache yields a null series, which AddSurfaceSeries then skips adding.
        if (data != null)
        {
            Series = new XYZSurfaceSeries();
            Series.YAxisId = data.YAxisID;

            // 數值資料
            ApplySurfaceValues(iSheetIndex, View, Series, data);

            // pattern
            if (data.SeriesPattern != null)
            {
                // Applied only when a series pattern is cached; values and names are already in
                // place at this point.
                ApplySurfaceFormat(Series, data.SeriesPattern.Border, data.SeriesPattern.Fill);
            }

            // 線框表面
            if (data.SeriesType == SeriesType.SurfaceWireframe)
            {
                // Runs after ApplySurfaceFormat so a wireframe surface ends with NoFill; reversing
                // the two steps would let the pattern fill overwrite it.
                Series.SurfaceFill = new NoFill();
            }
        }

        return Series;
    }

    private void ApplySurfaceValues(short iSheetIndex, SheetView View, XYZSurfaceSeries Series, SeriesCache data)
    {
        if (Series != null && data != null)
        {
            // The loops cover keys 0 to nCount-1, so the cache is read as consecutive keys from 0;
            // a key at or beyond nCount is never read.
            int nCount = GetMaxItemCount(data.StockValueList, data.StockValueFormula);

            //Y
            for (int i = 0; i < nCount; i++)
            {
                // A fresh collection per slot, so each slot becomes its own row of surface values.
                DoubleCollection y = new DoubleCollection();

                // 取Reader
                string formula = null;
                data.StockValueFormula.TryGetValue(i, out formula);

                BinaryReader reader = null;
                data.StockValueReader.TryGetValue(i, out reader);

                // A field from the slot's reader and formula takes priority; the cached list for
                // the same slot is the fallback.
                SeriesDataField value_Y = CreateBasicDataField(iSheetIndex, View, reader, formula);

                if (value_Y != null)
                {
                    y.DataSource = value_Y;
                }
                else
                {
                    System.Collections.Generic.List<double> d = null;

                    if (data.StockValueList.TryGetValue(i, out d) && d != null && d.Count > 0)
                    {
                        value_Y = CreateValueArrayField(iSheetIndex, View, d);

                        y.DataSource = value_Y;
                    }
                }

                // The collection is added even when neither source produced data, keeping
                // Values[i] aligned with cache slot i.
                Series.Values.Add(y);
            }

            // The first slot, in index order, that yields a name wins and the break stops the
            // search; for example, with slot 0 empty and slot 1 holding a formula, slot 1's name
            // is used.
            for (int i = 0; i < nCount; i++)
            {
                // series name
                string formula = null;
                data.StockSeriesNameFormula.TryGetValue(i, out formula);

                BinaryReader reader = null;
                data.StockSeriesNameReader.TryGetValue(i, out reader);

                string value = null;
                data.StockSeriesName.TryGetValue(i, out value);

                // Slots with no literal name, no formula and no reader are skipped without calling
                // CreateNameDataField.
                if (!string.IsNullOrEmpty(value) || !string.IsNullOrEmpty(formula) || reader != null)
                {
                    SeriesDataField series_name = CreateNameDataField(iSheetIndex, View, reader, formula, SegmentDataType.Text);

                    if (series_name != null)
                    {
                        Series.SeriesNameDataSource = series_name;

                        break;
                    }
                    else if (!string.IsNullOrEmpty(value))
                    {
                        // When no field was built but a literal is cached, a literal name field is
                        // used. A slot with only a formula or reader that yields no field lets the
                        // loop go on to the next slot.
                        Series.SeriesNameDataSource = CreateLiteralNameField(iSheetIndex, View, value);

                        break;
                    }
                }
            }
            // If no slot produced a name field, the series-level cached name is applied as plain
            // text.
            if (Series.SeriesNameDataSource == null)
            {
                Series.SeriesName = data.SeriesName;
            }
        }
    }

    private void ApplySurfaceFormat(XYZSurfaceSeries series, BorderLine border, FillInfo fill)
    {
        if (series != null)
        {
            // The cached border and fill replace whatever surface line and fill the series had; a
            // null series is left alone.
            series.SurfaceLine = ToDefaultChartLine(border);
            series.SurfaceFill = CreateFill(fill);
        }
    }

    /// <summary>
    /// Same rule as AddSurfaceSeries but searching for an XY plot area; isCommon is passed on to
    /// CreateBubbleSeries, where it decides whether a default border is supplied.
    /// </summary>
    private bool AddBubbleSeries(short idx_, FarPoint.Win.Spread.SheetView view, FarPoint.Win.Spread.Chart.SpreadChart grape, bool isCommon, SeriesCache seriesCache)
    {
        if (grape != null && grape.Model != null && grape.Model.PlotAreas != null)
        {
            XYPlotArea pa = FindXYPlotArea(grape.Model.PlotAreas);

            if (pa != null)
            {
                XYBubbleSeries series = CreateBubbleSeries(idx_, view, isCommon, seriesCache);

                if (series != null)
                {
                    pa.Series.Add(series);
                }

                return true;
            }
        }

        return false;
    }

    private XYBubbleSeries CreateBubbleSeries(short iSheetIndex, SheetView View, bool isCommon, SeriesCache data)
    {
        XYBubbleSeries Series = null;

        if (data != null)
        {
            Series = new XYBubbleSeries();
            // Axis ids and VaryColors are copied from the cache before any data or formatting is
            // applied.
            Series.XAxisId = data.XAxisID;
            Series.YAxisId = data.YAxisID;
            Series.VaryColors = data.VaryColors;

            // 數列
            ApplyBubbleData(iSheetIndex, View, Series, data);

            // pattern
            if (data.SeriesPattern != null)
            {
                // NegativeVisible mirrors the invert-if-negative flag from the cached pattern.
                Series.NegativeVisible = data.SeriesPattern.FInvertNeg;
                // Bubble size is clamped to at least 0.01 and converted to float; a cached 0 or a
                // negative size becomes 0.01, while 1.5 stays 1.5.
                Series.BubbleSize = (float)System.Math.Max(0.01f, data.SeriesPattern.BubbleSize);
                Series.SizeRepresentsArea = data.SeriesPattern.SizeRepresentArea;
                ApplyBubbleFormat(Series, data.SeriesPattern.Border, data.SeriesPattern.Fill, data.SeriesPattern.FInvertNeg, isCommon);
            }

            // data label
            if (data.ShowCatogryNameOnLabels || data.ShowSeriesNameOnLabels || data.ShowValuesOnLabels || data.ShowBubbleSize)
            {
                // Only reached when at least one label flag is set.
                ApplySeriesLabels(Series, data.ShowValuesOnLabels, data.ShowSeriesNameOnLabels, data.ShowCatogryNameOnLabels, data.LabelSeparator, data.LabelTextDirection, data.LabelTextRotationAngle, data.LabelNumberFormatID, data.LabelNumberFormat);
                // The |= keeps LabelVisible on if ApplySeriesLabels enabled it, and also turns it
                // on when only the bubble-size flag is set; for example, with the three other
                // flags false and ShowBubbleSize true, the labels are visible and show just the
                // size value.
                Series.LabelVisible |= data.ShowBubbleSize;
                Series.LabelContainsSizeValue = data.ShowBubbleSize;
            }

            // individual pattern
            if (data.DataPointPattern != null && data.DataPointPattern.Count > 0)
            {
                // Each entry maps a point index to its pattern; indices need not be consecutive
                // because ApplyBubblePointPattern pads the per-point lists.
                foreach (var v in data.DataPointPattern)
                {
                    ApplyBubblePointPattern(Series, v.Key, v.Value, data.SeriesPattern.FInvertNeg);
                }
            }

            // error bar
            if (data.ErrorBars != null)
            {
                foreach (CT_ErrBars v in data.ErrorBars)
                {
                    // Null entries and entries whose value type is none are skipped.
                    if (v != null && v.errValType.val != ST_ErrValType.none)
                    {
                        FarPoint.Win.Chart.ErrorBarDirection ed = ToErrorBarDirection(v.errDir);

                        // The converted direction is passed to m_a both as an int and as the enum
                        // value; the returned ErrorBars then receives this element's settings
                        // through ApplyErrorBars.
                        ErrorBars eb = Series.m_a((int)ed, true, ed);

                        ApplyErrorBars(eb, v);
                    }
                }
            }
        }

        return Series;
    }

    /// <summary>
    /// All four fields (name, X, Y and size) are built up front from the cached readers and
    /// formulas; each collection then falls back to its literal cached list when its field is null.
    /// </summary>
    private void ApplyBubbleData(short iSheetIndex, SheetView View, XYBubbleSeries Series, SeriesCache data)
    {
        // > series name
        SeriesDataField series_name = CreateNameDataField(iSheetIndex, View, data.SeiresNameReader, data.SeriesNameFormula, SegmentDataType.Text);

        // X values use SegmentDataType.AutoIndex here, whereas the stock and radar category fields
        // use Text.
        SeriesDataField cate_data = CreateCategoryDataField(iSheetIndex, View, data.CategoryReader, data.CategotyFormula, SegmentDataType.AutoIndex);

        SeriesDataField value_data = CreateBasicDataField(iSheetIndex, View, data.ValueReader, data.ValueFormula);

        SeriesDataField bubble_data = CreateBubbleSizeField(iSheetIndex, View, data.BubbleReader, data.BubbleFormula);


        // series name
        if (series_name != null)
        {
            Series.SeriesNameDataSource = series_name;
        }
        // > series name
        else if (data.IsAutoSeries && !string.IsNullOrEmpty(data.SeriesName))
        {
            // For an auto series, a literal name is stored only as plain text; otherwise a literal
            // name field is created instead.
            Series.SeriesName = data.SeriesName;
        }
        else if (!string.IsNullOrEmpty(data.SeriesName))
        {
            Series.SeriesNameDataSource = CreateLiteralNameField(iSheetIndex, View, data.SeriesName);
        }


        // cate data
        if (cate_data != null)
        {
            // X value priority: reference field, then the cached numeric list, then the cached
            // text list; when none of them applies, XValues keeps its existing source.
            Series.XValues.DataSource = cate_data;
        }
        else if (data.CategoryDoubleList.Count > 0)
        {
            Series.XValues.DataSource = CreateNumericCategoryField(iSheetIndex, View, data.CategoryDoubleList, SegmentDataType.AutoIndex);
        }
        else if (data.CategoryValueList != null && data.CategoryValueList.Count > 0)
        {
            Series.XValues.DataSource = CreateStringCategoryField(iSheetIndex, View, data.CategoryValueList, SegmentDataType.AutoIndex);
        }


        // value
        if (value_data != null)
        {
            // Y values come from the reference field first, then from a non-empty ValueList.
            Series.YValues.DataSource = value_data;
        }
        else if (data.ValueList != null && data.ValueList.Count > 0)
        {
            value_data = CreateValueArrayField(iSheetIndex, View, data.ValueList);

            Series.YValues.DataSource = value_data;
        }

        // bubble
        if (bubble_data != null)
        {
            Series.SizeValues.DataSource = bubble_data;
        }
        else if (data.BubbleList != null && data.BubbleList.Count > 0)
        {
            bubble_data = CreateValueArrayField(iSheetIndex, View, data.BubbleList);

            Series.SizeValues.DataSource = bubble_data;
        }
        else if (data.BubbleCount > 0)
        {
            // 預設 0
            System.Collections.Generic.List<double> default_bubble = new System.Collections.Generic.List<double>(data.BubbleCount);

            // With no size field and no size list but a positive BubbleCount, a list of that many
            // zeros is bound; for example BubbleCount 3 gives sizes 0, 0, 0, so every point has a
            // size entry.
            for (int i = 0; i < data.BubbleCount; i++)
            {
                default_bubble.Add(0.0);
            }

            bubble_data = CreateValueArrayField(iSheetIndex, View, default_bubble);

            Series.SizeValues.DataSource = bubble_data;
        }
    }

    private void ApplyBubbleFormat(XYBubbleSeries series, BorderLine borderLine, FillInfo fillInfo, bool isInvertNeg, bool isCommon)
    {
        // When isCommon is set and no border is cached, a default border replaces the null before
        // conversion.
        if (isCommon)
        {
            if (borderLine == null)
            {
                borderLine = CreateDefaultBorder();
            }
        }

        Line l = ToDefaultChartLine(borderLine);
        Fill f = CreateFill(fillInfo);

        if (series != null)
        {
            series.PositiveBorder = l;
            series.PositiveFill = f;

            // The negative border reuses the same Line object as the positive one; the negative
            // fill is not set here.
            if (isInvertNeg)
            {
                series.NegativeBorder = l;
            }
        }
    }

    /// <summary>
    /// p is the point index. Each per-point list is grown so that index p exists: p equal to Count
    /// appends, p below Count replaces, and p above Count pads with null first. For example, with 2
    /// entries and p 5, nulls land at 2, 3 and 4 and the line at 5.
    /// </summary>
    private void ApplyBubblePointPattern(XYBubbleSeries Series, int p, FarPoint.Excel.Pattern p_2, bool isInvertNeg)
    {
        if (Series != null && p_2 != null)
        {
            Line l = ToDefaultChartLine(p_2.Border);

            // A null converted line leaves both border lists untouched.
            if (l != null)
            {
                if (p == Series.PositiveBorders.Count)
                {
                    Series.PositiveBorders.Add(l);
                }
                else if (p < Series.PositiveBorders.Count)
                {
                    Series.PositiveBorders[p] = l;
                }
                else
                {
                    while (Series.PositiveBorders.Count < p)
                    {
                        Series.PositiveBorders.Add(null);
                    }

                    Series.PositiveBorders.Add(l);
                }

                // Negative borders are written only when invert-if-negative is on, using the same
                // append, replace or pad rules.
                if (isInvertNeg)
                {
                    if (p == Series.NegativeBorders.Count)
                    {
                        Series.NegativeBorders.Add(l);
                    }
                    else if (p < Series.NegativeBorders.Count)
                    {
                        Series.NegativeBorders[p] = l;
                    }
                    else
                    {
                        while (Series.NegativeBorders.Count < p)
                        {
                            Series.NegativeBorders.Add(null);
                        }

                        Series.NegativeBorders.Add(l);
                    }
                }
            }

            // Fills go only to the positive list; there is no negative per-point fill here, and a
            // null fill leaves the list untouched.
            Fill f = CreateFill(p_2.Fill);

            if (f != null)
            {
                if (p == Series.PositiveFills.Count)
                {
                    Series.PositiveFills.Add(f);
                }
                else if (p < Series.PositiveFills.Count)
                {
                    Series.PositiveFills[p] = f;
                }
                else
                {
                    while (Series.PositiveFills.Count < p)
                    {
                        Series.PositiveFills.Add(null);
                    }

                    Series.PositiveFills.Add(f);
                }
            }
        }
    }

    /// <summary>
    /// Same rule as AddSurfaceSeries but searching for a radar plot area; isCommon is not read.
    /// </summary>
    private bool AddRadarLineSeries(short idx_, FarPoint.Win.Spread.SheetView view, FarPoint.Win.Spread.Chart.SpreadChart grape, bool isCommon, SeriesCache seriesCache)
    {
        if (grape != null && grape.Model != null && grape.Model.PlotAreas != null)
        {
            RadarPlotArea pa = FindRadarPlotArea(grape.Model.PlotAreas);

            if (pa != null)
            {
                RadarLineSeries series = CreateRadarLineSeries(idx_, view, seriesCache);

                if (series != null)
                {
                    pa.Series.Add(series);
                }

                return true;
            }
        }

        return false;
    }

    private RadarLineSeries CreateRadarLineSeries(short iSheetIndex, SheetView View, SeriesCache data)
    {
        RadarLineSeries Series = null;

        if (data != null)
        {
            Series = new RadarLineSeries();
            Series.YAxisId = data.YAxisID;
            Series.VaryColors = data.VaryColors;
            // CloseContour is set to true for every radar line series built here.
            Series.CloseContour = true;

            // 數列
            ApplyRadarData(iSheetIndex, View, Series, data);

            // pattern
            if (data.SeriesPattern != null)
            {
                // Line format and markers are applied only when a series pattern is cached.
                ApplyRadarFormat(Series, data.SeriesPattern.Border, data.SeriesPattern.Fill);
                ApplySeriesMarkers(Series, data.SeriesPattern.LineMarker, data.SeriesPattern.MarkSize, data.SeriesPattern.MarkerBorder, data.SeriesPattern.MarkerFill);
            }

            // data label
            if (data.ShowCatogryNameOnLabels || data.ShowSeriesNameOnLabels || data.ShowValuesOnLabels)
            {
                ApplySeriesLabels(Series, data.ShowValuesOnLabels, data.ShowSeriesNameOnLabels, data.ShowCatogryNameOnLabels, data.LabelSeparator, data.LabelTextDirection, data.LabelTextRotationAngle, data.LabelNumberFormatID, data.LabelNumberFormat);
            }

            // individual pattern
            if (data.DataPointPattern != null && data.DataPointPattern.Count > 0)
            {
                foreach (var v in data.DataPointPattern)
                {
                    // Each cached point pattern is applied by its point index through
                    // ApplyRadarLinePointPattern.
                    ApplyRadarLinePointPattern(Series, v.Key, v.Value);
                }
            }
        }

        return Series;
    }

    /// <summary>
    /// Name priority matches ApplyBubbleData. The value count, or -1 when no values were bound, is
    /// then passed to the category field so that field can size itself by the value count.
    /// </summary>
    private void ApplyRadarData(short iSheetIndex, SheetView View, RadarLineSeries Series, SeriesCache data)
    {
        if (Series != null && data != null)
        {
            // > series name
            SeriesDataField series_name = CreateNameDataField(iSheetIndex, View, data.SeiresNameReader, data.SeriesNameFormula, SegmentDataType.Text);


            // series name
            if (series_name != null)
            {
                Series.SeriesNameDataSource = series_name;
            }
            // > series name
            else if (data.IsAutoSeries && !string.IsNullOrEmpty(data.SeriesName))
            {
                Series.SeriesName = data.SeriesName;
            }
            else if (!string.IsNullOrEmpty(data.SeriesName))
            {
                Series.SeriesNameDataSource = CreateLiteralNameField(iSheetIndex, View, data.SeriesName);
            }


            // value
            int nCount = -1;
            SeriesDataField value_data = CreateBasicDataField(iSheetIndex, View, data.ValueReader, data.ValueFormula);

            if (value_data != null)
            {
                Series.Values.DataSource = value_data;
                // The count is read from whichever field was bound, so the cached list's field
                // also supplies its count.
                nCount = value_data.Count;
            }
            else if (data.ValueList != null && data.ValueList.Count > 0)
            {
                value_data = CreateValueArrayField(iSheetIndex, View, data.ValueList);

                Series.Values.DataSource = value_data;
                nCount = value_data.Count;
            }


            // category
            SeriesDataField cate_data = CreateCategoryField(iSheetIndex, View, data.CategoryReader, data.CategotyFormula, nCount, SegmentDataType.Text);

            // When no category field was built, the cached category text list is used if it has
            // entries; otherwise CategoryNames keeps its source.
            if (cate_data != null)
            {
                Series.CategoryNames.DataSource = cate_data;
            }
            else if (data.CategoryValueList != null && data.CategoryValueList.Count > 0)
            {
                Series.CategoryNames.DataSource = CreateCategoryArrayField(iSheetIndex, View, data.CategoryValueList);
            }
        }
    }

    private void ApplyRadarFormat(RadarLineSeries series, BorderLine border, FillInfo fill)
    {
        if (series != null)
        {
            // The cached border becomes the line and the cached fill becomes the area fill,
            // replacing any previous values on a non-null series.
            series.LineBorder = ToDefaultChartLine(border);
            series.LineFill = CreateFill(fill);
        }
    }

}
#endregion
#region Writer
partial class ExcelChartAdapter : JalneFenChartWriter2
{

}
#endregion
