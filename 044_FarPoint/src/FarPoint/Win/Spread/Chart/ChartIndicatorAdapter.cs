/*
 * Builds one chart-wide description of the data, category and series-name ranges of a SpreadChart
 * from the ranges of its single series, and tests whether those ranges can be merged.
 * CollectIndicators walks every plot area, wraps each series (or each child of a composite series)
 * in a SeriesIndicatorAdapter, builds its indicator and drops unusable ones. CreateIndicator,
 * CanCombine and HasRangesOutsideSheet all start from that list. CreateIndicator keeps its result
 * in m_cacheInd. CombineData, GetCategory and GetSeriesName read that cache when it is set, and
 * otherwise build a temporary indicator and clear it after the call.
 */
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Encapsulates Chart Indicator creation methods.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class ChartIndicatorAdapter : IIndicatorProvider
    {

        /// <summary>
        /// Keeps the chart for every later call; a null chart throws ArgumentNullException here, so
        /// m_chart itself is never null afterwards.
        /// </summary>
        public ChartIndicatorAdapter(SpreadChart chart)
        {
            if (chart == null)
            {
                throw new ArgumentNullException("chart");
            }
            m_chart = chart;
        }

        SpreadChart m_chart;
        /// <summary>
        /// Last indicator built by CreateIndicator. While it is set, CombineData, GetCategory and
        /// GetSeriesName answer from it instead of rebuilding, so it must be cleared with
        /// DestoryIndicator before they can reflect later changes to the chart.
        /// </summary>
        ChartIndicator m_cacheInd;

        /// <summary>
        /// Shorthand for CollectIndicators with isSegment false, which is the form every caller in
        /// this class uses.
        /// </summary>
        internal void CollectSeriesIndicators(SpreadChart c, out List<SeriesIndicatorAdapter> adapters, out List<IIndicator> ret)
        {
            CollectIndicators(c, out adapters, out ret, false);
        }

        /// <summary>
        /// Fills adapters and ret as parallel lists with one entry per usable series, so ret[i] is
        /// always the indicator built by adapters[i].
        /// </summary>
        internal void CollectIndicators(SpreadChart c, out List<SeriesIndicatorAdapter> adapters, out List<IIndicator> ret, bool isSegment)
        {
            adapters = new List<SeriesIndicatorAdapter>();
            foreach (FarPoint.Win.Chart.PlotArea pa in m_chart.Model.PlotAreas)
            {
                foreach (FarPoint.Win.Chart.Series series in pa.Series)
                {
                    // A composite series contributes one adapter per child series and none for
                    // itself.
                    if (series is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        FarPoint.Win.Chart.ICompositeSeries cps = (FarPoint.Win.Chart.ICompositeSeries)series;
                        foreach (FarPoint.Win.Chart.Series s in cps.Series)
                        {
                            adapters.Add(new SeriesIndicatorAdapter(s));
                        }
                        continue;
                    }
                    adapters.Add(new SeriesIndicatorAdapter(series));
                }
            }

            ret = new List<IIndicator>();
            foreach (SeriesIndicatorAdapter a in adapters)
            {
                // BuildIndicator returns null for a series whose indicator is not valid; the loop
                // below removes those nulls.
                ret.Add(a.BuildIndicator(isSegment));
            }

            bool ignoreItem = false;
            // Walking backwards lets RemoveAt drop entries without shifting the indexes that are
            // still to be visited.
            for (int i = ret.Count - 1; i >= 0; i--)
            {
                ignoreItem = false;
                if (ret[i] == null)
                {
                    ignoreItem = true;
                }
                else if (m_chart.GetSeries(i) is FarPoint.Win.Chart.XYZSurfaceSeries)
                {
                    // For a surface series looked up at the same index, the item is dropped when
                    // any data slot has no cell range while the matching value has a DataSource
                    // that is not a SeriesDataField.
                    FarPoint.Win.Chart.XYZSurfaceSeries s = (FarPoint.Win.Chart.XYZSurfaceSeries)m_chart.GetSeries(i);

                    for (int j = 0, cnt = ret[i].Data.Length; j < cnt; j++)
                    {
                        SheetCellRange r = ret[i].Data[j];
                        if (r == null)
                        {
                            //check unbound data
                            if (s.Values[j].DataSource != null && !(s.Values[j].DataSource is SeriesDataField))
                            {
                                ignoreItem = true;
                                break;
                            }
                        }
                    }
                }


                // Both lists lose the same index, so they stay parallel.
                if (ignoreItem)
                {
                    ret.RemoveAt(i);
                    adapters.RemoveAt(i);
                }
            }

        }

        /// <summary>
        /// Reports whether any indicator's category, series name or data range belongs to a sheet
        /// view other than sheet; null ranges are skipped. The inner break only leaves the data
        /// loop, so the flag is tested again to leave the outer loop.
        /// </summary>
        internal bool HasRangesOutsideSheet(SheetView sheet)
        {
            List<SeriesIndicatorAdapter> adapters = null;
            List<IIndicator> indicators = null;
            CollectSeriesIndicators(m_chart, out adapters, out indicators);

            bool sheetView = false;

            foreach (IIndicator ind in indicators)
            {
                if (ind.Category != null && ((SheetCellRange)ind.Category).SheetView != sheet)
                {
                    sheetView = true;
                    break;
                }

                if (ind.SeriesName != null && ((SheetCellRange)ind.SeriesName).SheetView != sheet)
                {
                    sheetView = true;
                    break;
                }

                foreach (SheetCellRange r in ind.Data)
                {
                    if (r != null && r.SheetView != sheet)
                    {
                        sheetView = true;
                        break;
                    }
                }
                if (sheetView)
                {
                    break;
                }
            }

            // The per-series indicators were built only for this check and are released before
            // returning.
            foreach (SeriesIndicatorAdapter a in adapters)
            {
                a.DestoryIndicator();
            }

            return sheetView;
        }

        #region IIndicatorProvider メンバ

        /// <summary>
        /// Rebuilds the cached chart indicator from three parts: the category of the first series,
        /// a series-name range sized over each series' values and combined across series, and the
        /// data of all adapters combined into one range. Returns null when no series yields an
        /// indicator, or when the first series has a name but no data ranges. The result stays in
        /// m_cacheInd.
        /// </summary>
        public IIndicator CreateIndicator()
        {
            DestoryIndicator();
            m_cacheInd = new ChartIndicator(m_chart);

            List<SeriesIndicatorAdapter> adapters = null;
            List<IIndicator> ret = null;

            CollectSeriesIndicators(m_chart, out adapters, out ret);
            if (ret.Count == 0)
            {
                return null;
            }

            // Only the first series' category is used; CanCombine requires every other series to
            // carry the same one.
            if (ret[0].Category != null)
            {
                m_cacheInd.Category = ((SheetCellRange)ret[0].Category).Clone();
            }
            if (ret[0].SeriesName != null)
            {
                var chart = SpreadChartExtension.Instance;
                SheetCellRange sn = ((SheetCellRange)ret[0].SeriesName).Clone();
                if (ret[0].Data.Length == 0)
                {
                    return null;
                }

                // sameColumn is true when the series name sits in the column of the first data
                // range, e.g. name at column 3 and data at column 3; the name is then sized across
                // columns, otherwise down rows. A null first data range counts as not the same
                // column.
                bool sameColumn = ((SheetCellRange)ret[0].Data[0]) != null ? sn.ToReference().Column == ((SheetCellRange)ret[0].Data[0]).ToReference().Column : false;
                var seriesType = m_chart.GetSeries(0).GetType();
                var hasCategoryTitle = chart.HasCategoryNames(seriesType);
                if (sameColumn)
                {
                    // A Column of -1 is resolved with ToReference before ColumnCount is assigned.
                    if (sn.Column == -1)
                    {
                        sn = sn.ToReference();
                    }
                    // A surface series spans one cell per entry of its Values. Other types take
                    // the count GetDataRowCount gives for the series type, one fewer when
                    // HasCategoryNames is false, e.g. 4 becomes 3.
                    if (typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(seriesType))
                    {
                        sn.ColumnCount = ((FarPoint.Win.Chart.XYZSurfaceSeries)m_chart.GetSeries(0)).Values.Count;
                    }
                    else
                    {
                        sn.ColumnCount = chart.GetDataRowCount(seriesType);
                        if (!hasCategoryTitle) sn.ColumnCount--;
                    }
                }
                else
                {
                    // Same sizing as above, applied to rows when the name is not in the data's
                    // column.
                    if (sn.Row == -1)
                    {
                        sn = sn.ToReference();
                    }
                    if (typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(seriesType))
                    {
                        sn.RowCount = ((FarPoint.Win.Chart.XYZSurfaceSeries)m_chart.GetSeries(0)).Values.Count;
                    }
                    else
                    {
                        sn.RowCount = chart.GetDataRowCount(seriesType);
                        if (!hasCategoryTitle) sn.RowCount--;
                    }
                }
                // Each further series' name gets the same sizing from its own type and is merged
                // into sn. A series without a name, or a Combine that yields null, leaves the
                // combined series name null.
                for (int i = 1, cnt = ret.Count; i < cnt; i++)
                {
                    var series = m_chart.GetSeries(i);
                    var type = series.GetType();
                    hasCategoryTitle = chart.HasCategoryNames(type);
                    SheetCellRange r = ((SheetCellRange)ret[i].SeriesName);
                    if (r == null)
                    {
                        sn = null;
                    }
                    else if (sameColumn)
                    {
                        if (r.Column == -1)
                        {
                            r = r.ToReference();
                        }
                        if (typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(type))
                        {
                            r.ColumnCount = ((FarPoint.Win.Chart.XYZSurfaceSeries)series).Values.Count;
                        }
                        else
                        {
                            r.ColumnCount = chart.GetDataRowCount(type);
                            if (!hasCategoryTitle) r.ColumnCount--;
                        }
                    }
                    else
                    {
                        if (r.Row == -1)
                        {
                            r = r.ToReference();
                        }
                        if (typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(type))
                        {                        
                            r.RowCount = ((FarPoint.Win.Chart.XYZSurfaceSeries)series).Values.Count;
                        }
                        else
                        {
                            r.RowCount = chart.GetDataRowCount(type);
                            if (!hasCategoryTitle) r.RowCount--;
                        }
                    }
                    if (sn == null)
                    {
                        break;
                    }
                    sn = sn.Combine((SheetCellRange)r);
                }
                m_cacheInd.SeriesName = (SheetCellRange)sn;
            }
            SheetCellRange ret1 = null;
            // Works because BuildIndicator has just run for each adapter. The running range merges
            // every adapter's own combined data in order, and the loop stops with Data null once
            // that range becomes null.
            ret1 = ((SheetCellRange)adapters[0].CombineData());
            for (int i = 1, cnt = adapters.Count; i < cnt; i++)
            {
                if (ret1 == null)
                {
                    break;
                }
                ret1 = ret1.Combine((SheetCellRange)adapters[i].CombineData());
            }
            m_cacheInd.Data = ret1;
            // Resizes the series name to the data block's span in the same direction, e.g. data
            // with RowCount 12 gives the name RowCount 12. A span of -1 also sets the start index
            // to -1.
            if (m_cacheInd.SeriesName != null && ret1 != null)
            {
                var sameColumn = ((SheetCellRange)ret[0].Data[0]) != null ? ((SheetCellRange)m_cacheInd.SeriesName).ToReference().Column == ((SheetCellRange)ret[0].Data[0]).ToReference().Column : false;
                if (sameColumn)
                {
                    m_cacheInd.SeriesName.ColumnCount = ret1.ColumnCount;
                    if (m_cacheInd.SeriesName.ColumnCount == -1)
                    {
                        m_cacheInd.SeriesName.Column = -1;
                    }
                }
                else
                {
                    m_cacheInd.SeriesName.RowCount = ret1.RowCount;
                    if (m_cacheInd.SeriesName.RowCount == -1)
                    {
                        m_cacheInd.SeriesName.Row = -1;
                    }
                }
            }

            // Releases the per-series indicators; m_cacheInd is kept as the cache.
            foreach (SeriesIndicatorAdapter a in adapters)
            {
                a.DestoryIndicator();
            }

            return m_cacheInd;
        }

        /// <summary>
        /// True only when four conditions hold. Every series of the model must produce an
        /// indicator, and each must pass its own SeriesIndicatorAdapter.CanCombine. All ranges must
        /// share one sheet view and one category. The combined data blocks must sit edge to edge in
        /// the given direction, in series order.
        /// </summary>
        public bool CanCombine(bool vertical)
        {
            if (m_chart.Model == null)
            {
                return false;
            }

            List<SeriesIndicatorAdapter> adapters = null;
            List<IIndicator> ret = null;
            CollectSeriesIndicators(m_chart, out adapters, out ret);
            // A count mismatch means CollectIndicators dropped some series, so a merged range
            // would not cover the whole chart.
            if (adapters.Count == 0 || adapters.Count != SpreadChartExtension.Instance.GetSeriesCount(m_chart.Model))
            {
                return false;
            }


            var main = ret[0];
            IIndicator chInd = null;

            if (!((SeriesIndicatorAdapter)adapters[0]).CanCombine(vertical))
            {
                return false;
            }

            var data = ret[0].Data;

            // A trailing null data slot in the first series is accepted only when it is the only
            // series.
            if (data[data.Length - 1] == null && adapters.Count > 1)
            {
                return false;
            }

            SheetCellRange org = ((SheetCellRange)main.SeriesName);
            SheetCellRange d = ((SheetCellRange)adapters[0].CombineData());

            
            SheetCellRange tempD = null;
            var org2 = ((SheetCellRange)d).Clone();
            // The first series' category and name must be on the sheet of its combined data.
            if (this.IndicatorHasSheetViewDifference(org2.SheetView, main))
            {
                return false;
            }
            List<SheetCellRange> d2 = new List<SheetCellRange>();
            d2.Add(org2);



            for (int i = 1; i < adapters.Count; i++)
            {
                if (!((SeriesIndicatorAdapter)adapters[i]).CanCombine(vertical))
                {
                    return false;
                }

                data = ret[0].Data;
                if (data[data.Length - 1] == null && i != adapters.Count - 1)
                {
                    return false;
                }

                tempD = ((SheetCellRange)((SeriesIndicatorAdapter)adapters[i]).CombineData());
                d2.Add(tempD);
                chInd = ((IIndicator)ret[i]);
                if (tempD.SheetView != org2.SheetView)
                {
                    return false;
                }
                if (this.IndicatorHasSheetViewDifference(org2.SheetView, chInd))
                {
                    return false;
                }

                // Every series must carry the same category as the first.
                if (main.Category != chInd.Category)
                {
                    return false;
                }

                // Vertical case: a series name must be a single-row range on the data's first row
                // that ends at or before the data's first column. Names must be present on all
                // series or on none.
                if (vertical)
                {
                    if (chInd.SeriesName != null)
                    {
                        if (main.SeriesName == null)
                        {
                            return false;
                        }
                        if (((SheetCellRange)chInd.SeriesName).Row != ((SheetCellRange)tempD).Row ||
                            ((SheetCellRange)chInd.SeriesName).RowCount != 1)
                        {
                            return false;
                        }
                        if (((SheetCellRange)chInd.SeriesName).Column + ((SheetCellRange)chInd.SeriesName).ColumnCount >
                            ((SheetCellRange)tempD).Column)
                        {
                            return false;
                        }
                    }
                    else if (main.SeriesName != null)
                    {
                        return false;
                    }
                }
                else
                {
                    // Horizontal mirror: the name is a single-column range in the data's first
                    // column that ends at or above the data's first row.
                    if (chInd.SeriesName != null)
                    {
                        if (main.SeriesName == null)
                        {
                            return false;
                        }
                        if (((SheetCellRange)chInd.SeriesName).Column != ((SheetCellRange)tempD).Column ||
                            ((SheetCellRange)chInd.SeriesName).ColumnCount != 1)
                        {
                            return false;
                        }
                        if (((SheetCellRange)chInd.SeriesName).Row + ((SheetCellRange)chInd.SeriesName).RowCount >
                            ((SheetCellRange)tempD).Row)
                        {
                            return false;
                        }
                    }
                    else if (main.SeriesName != null)
                    {
                        return false;
                    }
                }
                // Each series' data must match the previous block's position and size across the
                // direction and start right after it. E.g. in the vertical case, a previous block
                // at Row 2 with RowCount 5 requires the next to start at Row 7.
                if (vertical)
                {
                    if (((SheetCellRange)tempD).Column != ((SheetCellRange)d).Column ||
                        ((SheetCellRange)tempD).ColumnCount != ((SheetCellRange)d).ColumnCount)
                    {
                        return false;
                    }
                    if (((SheetCellRange)d).Row + ((SheetCellRange)d).RowCount != ((SheetCellRange)tempD).Row)
                    {
                        return false;
                    }
                }
                else
                {
                    if (((SheetCellRange)tempD).Row != ((SheetCellRange)d).Row ||
                        ((SheetCellRange)tempD).RowCount != ((SheetCellRange)d).RowCount)
                    {
                        return false;
                    }
                    if (((SheetCellRange)d).Column + ((SheetCellRange)d).ColumnCount != ((SheetCellRange)tempD).Column)
                    {
                        return false;
                    }
                }
                // The next series is compared with this one.
                d = tempD;
            }
            foreach (SeriesIndicatorAdapter a in adapters)
            {
                a.DestoryIndicator();
            }

            return true;
        }

        /// <summary>
        /// Checks only the category and series name against ws; the caller compares data ranges
        /// separately.
        /// </summary>
        private bool IndicatorHasSheetViewDifference(SheetView ws, IIndicator ind)
        {
            if (ind.Category != null && ((SheetCellRange)ind.Category).SheetView != ws)
            {
                return true;
            }

            if (ind.SeriesName != null && ((SheetCellRange)ind.SeriesName).SheetView != ws)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the cached indicator so the next CombineData, GetCategory or GetSeriesName call
        /// rebuilds it.
        /// </summary>
        public void DestoryIndicator()
        {
            if (m_cacheInd != null)
            {
                m_cacheInd = null;
            }
        }

        /// <summary>
        /// Returns the combined data of the cached indicator, or of a temporary one built for this
        /// call and cleared afterwards. Null when CreateIndicator yields nothing.
        /// </summary>
        public SheetCellRange CombineData()
        {
            bool cached = (m_cacheInd != null);
            if (!cached)
            {
                m_cacheInd = (ChartIndicator)CreateIndicator();
            }

            if (m_cacheInd == null)
            {
                return null;
            }
            var sr = ((SheetCellRange)m_cacheInd.Data);

            if (!cached)
            {
                DestoryIndicator();
                m_cacheInd = null;
            }

            return sr;
        }

        /// <summary>
        /// Same caching rule as CombineData, returning the first series' category.
        /// </summary>
        public SheetCellRange GetCategory()
        {
            bool cached = (m_cacheInd != null);
            if (!cached)
            {
                m_cacheInd = (ChartIndicator)CreateIndicator();
            }

            if (m_cacheInd == null)
            {
                return null;
            }
            var sr = ((SheetCellRange)m_cacheInd.Category);

            if (!cached)
            {
                DestoryIndicator();
                m_cacheInd = null;
            }

            return sr;
        }

        /// <summary>
        /// Same caching rule, returning the series name combined across all series.
        /// </summary>
        public SheetCellRange GetSeriesName()
        {
            bool cached = (m_cacheInd != null);
            if (!cached)
            {
                m_cacheInd = (ChartIndicator)CreateIndicator();
            }

            if (m_cacheInd == null)
            {
                return null;
            }
            var sr = ((SheetCellRange)m_cacheInd.SeriesName);

            if (!cached)
            {
                DestoryIndicator();
                m_cacheInd = null;
            }

            return sr;
        }

        #endregion
    }
}
