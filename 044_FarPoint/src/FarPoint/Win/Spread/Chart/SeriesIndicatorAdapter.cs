/*
 * Wraps one chart series and builds a SeriesIndicator describing its data, category and
 * series-name ranges; ChartIndicatorAdapter collects one of these for every series. BuildIndicator
 * must run before CanCombine, CombineData, GetCategory or GetSeriesName, since those read the
 * built indicator in m_ind and return false or null without it. CanCombine checks that the data
 * ranges form one straight, gap-free run of rows or columns with the titles placed before them.
 * CombineData merges those ranges into one.
 */
namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Encapsulates Series Indicator creation methods.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.Browsable(false)]
    public class SeriesIndicatorAdapter : IIndicatorProvider
    {
        /// <summary>
        /// The wrapped series, which every BuildIndicator call reads afresh.
        /// </summary>
        FarPoint.Win.Chart.Series m_s = null;
        /// <summary>
        /// Indicator from the last BuildIndicator call, or null when none was built, the one built
        /// was invalid, or it was released.
        /// </summary>
        SeriesIndicator m_ind = null;

        public SeriesIndicatorAdapter(FarPoint.Win.Chart.Series series)
        {
            m_s = series;
        }

        internal SeriesIndicator Indicator
        {
            get { return m_ind; }
        }

        /// <summary>
        /// Replaces any earlier indicator. An indicator whose IsValidIndicator is false is
        /// discarded, so the caller gets null instead.
        /// </summary>
        internal IIndicator BuildIndicator(bool isSegment)
        {
            DestoryIndicator();
            m_ind = new SeriesIndicator(m_s, isSegment);
            if (!m_ind.IsValidIndicator)
            {
                m_ind = null;
            }
            return m_ind;
        }

        #region IIndicatorProvider メンバ

        /// <summary>
        /// Interface entry that always builds the non-segment form.
        /// </summary>
        public IIndicator CreateIndicator()
        {
            return BuildIndicator(false);
        }

        public void DestoryIndicator()
        {
            if (m_ind != null)
            {
                m_ind = null;
            }
        }

        /// <summary>
        /// Tells whether the series' data ranges form one contiguous block. Vertical means each
        /// range is at most one row and successive ranges run down consecutive rows; horizontal is
        /// the same across columns. In the vertical case the name must sit on the first data row to
        /// its left, and the category above it.
        /// </summary>
        public bool CanCombine(bool vertical)
        {
            if (m_ind == null || m_ind.IsAllNull || !m_ind.IsValidIndicator ||
                (m_ind.Category != null && null == (object)m_ind.Category) ||
                (m_ind.SeriesName != null && null == (object)m_ind.SeriesName) ||
                m_ind.Data == null)
            {
                return false;
            }
            // An empty Data array cannot be combined.
            int length = m_ind.Data.GetLength(0);
            if (length == 0)
            {
                return false;
            }

            // First pass: every non-null range, resolved with ToReference, must span at most one
            // row (vertical) or at most one column (horizontal).
            for (int i = 0; i < length; i++)
            {
                if (m_ind.Data[i] != null && null == (object)m_ind.Data[i])
                {
                    return false;
                }
                SheetCellRange r = (SheetCellRange)m_ind.Data[i];
                if (r != null)
                {
                    r = r.ToReference();
                    if (vertical)
                    {
                        if (r.RowCount > 1)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (r.ColumnCount > 1)
                        {
                            return false;
                        }
                    }
                }
            }
            // The first slot anchors the run, so it must hold a range that is a single row or a
            // single column.
            SheetCellRange r0 = (SheetCellRange)m_ind.Data[0];
            if (r0 == null)
            {
                return false;
            }

            r0 = r0.ToReference();
            if (r0.RowCount != 1 && r0.ColumnCount != 1)
            {
                return false;
            }

            // The series name must share the first data range's row and span at most one row
            // (vertical), or share its column and span at most one column (horizontal).
            if (m_ind.SeriesName != null)
            {
                SheetCellRange snTitle = (SheetCellRange)m_ind.SeriesName;
                snTitle = snTitle.ToReference();
                
                if (vertical)
                {
                    if (snTitle.Row != r0.Row || snTitle.RowCount > 1)
                    {
                        return false;
                    }
                }
                else
                {
                    if (snTitle.Column != r0.Column || snTitle.ColumnCount > 1)
                    {
                        return false;
                    }
                }
            }
            // The category must cover the same columns as the first data range (vertical) or the
            // same rows (horizontal).
            if (m_ind.Category != null)
            {
                SheetCellRange catTitle = (SheetCellRange)m_ind.Category;
                catTitle = catTitle.ToReference();
                if (vertical)
                {
                    if (catTitle.Column != r0.Column || catTitle.ColumnCount != r0.ColumnCount)
                    {
                        return false;
                    }
                }
                else
                {
                    if (catTitle.Row != r0.Row || catTitle.RowCount != r0.RowCount)
                    {
                        return false;
                    }
                }
            }
            // CheckTitleRows also requires both titles to end before the first data range.
            if (!CheckTitleRows(m_ind.SeriesName, m_ind.Category, r0, vertical))
            {
                return false;
            }

            SheetCellRange rn = null;
            // Each later range must keep the first range's column span and sit i rows below it,
            // e.g. r0 at Row 5 means Data[2] must be at Row 7. The titles are rechecked against
            // each range.
            if (vertical)
            {
                for (int i = 1; i < length; i++)
                {
                    rn = (SheetCellRange)m_ind.Data[i];
                    // A null slot ends the run only when all following slots are null too; a null
                    // inside the run fails.
                    if (rn == null)
                    {
                        bool hasData = true;
                        for (int j = i + 1; j < length; j++)
                        {
                            if (m_ind.Data[j] != null)
                            {
                                hasData = false;
                                break;
                            }
                        }
                        if (hasData)
                        {
                            break;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (rn.Column != r0.Column || rn.ColumnCount != r0.ColumnCount)
                    {
                        return false;
                    }
                    if (rn.RowCount != 1 && rn.ColumnCount != 1)
                    {
                        return false;
                    }
                    if (rn.Row != r0.Row + i)
                    {
                        return false;
                    }
                    if (!CheckTitleRows(m_ind.SeriesName, m_ind.Category, rn, true))
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Horizontal mirror: each range keeps the first range's rows and sits i columns to
                // the right of it.
                for (int i = 1; i < length; i++)
                {
                    rn = (SheetCellRange)m_ind.Data[i];
                    if (rn == null)
                    {
                        bool hasData = true;
                        for (int j = i + 1; j < length; j++)
                        {
                            if (m_ind.Data[j] != null)
                            {
                                hasData = false;
                                break;
                            }
                        }
                        if (hasData)
                        {
                            break;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (rn.Row != r0.Row || rn.RowCount != r0.RowCount)
                    {
                        return false;
                    }
                    if (rn.ColumnCount != 1 && rn.RowCount != 1)
                    {
                        return false;
                    }                    
                    if (rn.Column != r0.Column + i)
                    {
                        return false;
                    }
                    if (!CheckTitleRows(m_ind.SeriesName, m_ind.Category, rn, false))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Vertical: the series name must end at or left of data.Column, and the category at or
        /// above data.Row. E.g. a name at Column 1 with ColumnCount 1 and data at Column 2 passes,
        /// since 1 + 1 is not greater than 2. Horizontal swaps rows and columns. A start index of
        /// -1 on the compared axis is rejected.
        /// </summary>
        private bool CheckTitleRows(SheetCellRange seriesName, SheetCellRange category, SheetCellRange data, bool vertical)
        {
            if (vertical)
            {
                if (seriesName != null)
                {
                    if (seriesName.Column == -1 || seriesName.Column + seriesName.ColumnCount > data.Column)
                    {
                        return false;
                    }
                }
                if (category != null && (category.Row == -1 || category.Row + category.RowCount > data.Row))
                {
                    return false;
                }
            }
            else
            {
                if (seriesName != null)
                {
                    if (seriesName.Row == -1 || seriesName.Row + seriesName.RowCount > data.Row)
                    {
                        return false;
                    }
                }
                if (category != null)
                {
                    if (category.Column == -1 || category.Column + category.ColumnCount > data.Column)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Merges the data ranges into one, starting from a clone of the first and ignoring
        /// trailing null slots. Returns null if there is no indicator, IsAllNull is true, the first
        /// slot is empty, a null sits between ranges, or a merge yields null.
        /// </summary>
        public SheetCellRange CombineData()
        {
            if (m_ind == null || m_ind.IsAllNull || m_ind.Data == null)
            {
                return null;
            }
            int length = m_ind.Data.GetLength(0);
            if (length == 0)
            {
                return null;
            }
            if (m_ind.Data[0] == null)
            {
                return null;
            }

            var ret = ((SheetCellRange)m_ind.Data[0]).Clone();
            for (int i = 1; i < length; i++)
            {
                if (m_ind.Data[i] == null)
                {
                    bool hasData = true;
                    for (int j = i + 1; j < length; j++)
                    {
                        if (m_ind.Data[j] != null)
                        {
                            hasData = false;
                            break;
                        }
                    }
                    if (hasData)
                    {
                        break;
                    }
                    else
                    {
                        return null;
                    }
                }
                ret = ret.Combine((SheetCellRange)m_ind.Data[i]);
                if (ret == null) break;
            }
            return ret;
        }

        /// <summary>
        /// Category of the last built indicator, or null when none exists.
        /// </summary>
        public SheetCellRange GetCategory()
        {
            if (m_ind == null)
            {
                return null;
            }
            return (SheetCellRange)m_ind.Category;
        }

        /// <summary>
        /// Series name of the last built indicator, or null when none exists.
        /// </summary>
        public SheetCellRange GetSeriesName()
        {
            if (m_ind == null)
            {
                return null;
            }
            return (SheetCellRange)m_ind.SeriesName;
        }

        #endregion


    }
}
