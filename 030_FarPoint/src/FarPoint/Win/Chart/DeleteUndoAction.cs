/*
 * Deletes a chart element from a ChartModel and can put it back at the same position.
 * PerformUndoAction first calls SaveUndoState, which finds the element's index in its collection
 * and stores it in idx; deletion goes ahead only when an index is found. Undo reinserts areas at
 * that stored index and series at the indexes carried by their SeriesInfo. PerformUndoAction must
 * therefore run before Undo: while idx stays -1, Undo does nothing and returns false.
 */
#region Using Directives

using System;
using System.Windows.Forms;


#endregion



namespace FarPoint.Win.Chart
{
    public class DeleteUndoAction : UndoAction
    {
        #region Fields

        protected ChartModel model;
        protected object obj;
        /// <summary>
        /// -1 means no position has been recorded; Undo checks this value before reinserting
        /// anything.
        /// </summary>
        protected int idx = -1;

        #endregion

        #region Constructor

        public DeleteUndoAction(ChartModel model, object selectedObject)
        {
            this.model = model;
            this.obj = selectedObject;
        }

        #endregion

        #region Properties

        public object ObjectDeleted
        {
            get { return obj; }
        }

        public int Index
        {
            get { return idx; }
        }
        #endregion
     
        #region Methods

        /// <summary>
        /// Example: a legend area at position 2 in LegendAreas sets idx to 2 and returns true,
        /// while an area missing from its list gives -1 and false.
        /// </summary>
        protected override bool SaveUndoState()
        {
            if (obj is LabelArea)
            {
                idx = model.LabelAreas.IndexOf(obj as LabelArea);

                if (idx != -1)
                    return true;
            }
            else if (obj is LegendArea)
            {
                idx = model.LegendAreas.IndexOf(obj as LegendArea);

                if (idx != -1)
                    return true;
            }
            else if (obj is PlotArea)
            {
                idx = model.PlotAreas.IndexOf(obj as PlotArea);

                if (idx != -1)
                    return true;
            }
            else if (obj is SeriesInfo)
            {
                SeriesInfo si = (SeriesInfo)obj;
                // A top-level series uses its index in the plot area. A whole composite target or
                // a mix-series group uses the group's index in the plot area. A series inside a
                // group uses its index within that group.
                if (si.SeriesGroup == null)
                    idx = si.SeriesIndex;
                else if (si.TargetObject is ICompositeSeries || si.SeriesGroup is IMixSeries)
                    idx = si.SeriesGroupIndex;
                else
                    idx = si.SeriesIndex;

                if (idx != -1)
                    return true;
            }

            return false;
        }

        public override bool PerformUndoAction(object sender)
        {
            if (SaveUndoState() && model != null && obj != null)
            {
                if (obj is LabelArea)
                {
                    model.LabelAreas.Remove((LabelArea)obj);
                    return true;
                }
                else if (obj is LegendArea)
                {
                    model.LegendAreas.Remove((LegendArea)obj);
                    return true;
                }
                else if (obj is PlotArea)
                {
                    model.PlotAreas.Remove((PlotArea)obj);
                    return true;
                }
                else if (obj is SeriesInfo)
                {
                    SeriesInfo si = (SeriesInfo)obj;
                    if (si.SeriesGroup == null)
                    {
                        // When a single point of a data-hosting series is selected (PointIndex
                        // above -1), the whole series is not deleted and the method returns false.
                        if (si.Series is IChartDataHost && (si.PointIndex > -1))
                            return false;

                        // idx is the position SaveUndoState just recorded, so removal goes by
                        // index.
                        if (idx != -1)
                            si.PlotArea.Series.RemoveAt(idx);
                        else
                            si.PlotArea.Series.Remove(si.Series);

                        return true;
                    }
                    // A selected composite removes the whole group from the plot area's series
                    // list.
                    if (si.TargetObject is ICompositeSeries)
                    {
                        if (idx != -1)
                            si.PlotArea.Series.RemoveAt(idx);
                        else
                            si.PlotArea.Series.Remove(si.TargetObject);

                        return true;
                    }
                    else if (si.SeriesGroup is IMixSeries)
                    {
                        // A histogram bar with no point selected removes the whole mix group,
                        // while a selected point or a histogram line refuses with false. Any other
                        // member of a mix series falls through to the final return true without
                        // removing anything.
                        if (si.Series is HistogramBar)
                        {
                            if (si.PointIndex == -1)
                            {
                                if (idx != -1)
                                    si.PlotArea.Series.RemoveAt(idx);
                                else
                                    si.PlotArea.Series.Remove(si.SeriesGroup);

                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else if (si.Series is HistogramLine)
                            return false;
                    }
                    else
                    {
                        // A series inside a composite group is removed from the group's own child
                        // list at its recorded position.
                        ICompositeSeries cs = si.SeriesGroup as ICompositeSeries;

                        if (idx != -1)
                            cs.Series.RemoveAt(idx);
                        else
                            cs.Series.Remove(si.Series);
                    }

                    return true;
                }
                else
                    return false;
            }

            return false;
        }

        public override bool Undo(object sender)
        {
            // Example: a LabelArea deleted from index 1 is inserted back at index 1 of LabelAreas.
            if (idx != -1)
            {
                if (obj is LabelArea)
                {
                    model.LabelAreas.Insert(idx, (LabelArea)obj);
                }
                else if (obj is LegendArea)
                {
                    model.LegendAreas.Insert(idx, (LegendArea)obj);
                }
                else if (obj is PlotArea)
                {
                    model.PlotAreas.Insert(idx, (PlotArea)obj);
                }
                else if (obj is SeriesInfo)
                {
                    SeriesInfo si = (SeriesInfo)obj;
                    if (si.SeriesGroup == null)
                    {
                        // Ungrouped series return at SeriesIndex in the plot area's list, matching
                        // the index SaveUndoState used.
                        si.PlotArea.Series.Insert(si.SeriesIndex, si.Series);

                        return true;
                    }
                    if (si.TargetObject is ICompositeSeries)
                    {
                        // A whole composite and a mix group are put back at SeriesGroupIndex, the
                        // group's former slot in the plot area.
                        si.PlotArea.Series.Insert(si.SeriesGroupIndex, si.TargetObject);

                        return true;
                    }
                    else if (si.SeriesGroup is IMixSeries)
                    {
                        si.PlotArea.Series.Insert(si.SeriesGroupIndex, si.SeriesGroup);

                        return true;
                    }
                    else
                    {
                        ICompositeSeries cs = si.SeriesGroup as ICompositeSeries;

                        // A member of a composite returns to its SeriesIndex inside the group's
                        // child list.
                        cs.Series.Insert(si.SeriesIndex, si.Series);

                        return true;
                    }
                }
                else
                    return false;

                // Only the three area cases reach this point, after their insertion.
                return true;
            }
            else
                return false;
        }

        #endregion
    }
}
