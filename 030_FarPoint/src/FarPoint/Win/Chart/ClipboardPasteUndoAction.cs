/*
 * Records a chart element added by a paste so it can be put into and taken out of a ChartModel.
 * PerformUndoAction adds the stored plot area, label area, legend area or series to its matching
 * collection and selects it on the sender. Undo removes it again and clears the selection. Both
 * work by object reference rather than by index, so SaveUndoState records nothing, and the sender
 * is cast to RallaTec whenever the selection is updated.
 */
#region Using Directives

using System.Windows.Forms;


#endregion



namespace FarPoint.Win.Chart
{
    public class ClipboardPasteUndoAction : UndoAction
    {
        #region Fields

        /// <summary>
        /// Model whose area collections, or whose plot areas' series lists, receive the pasted
        /// element.
        /// </summary>
        protected ChartModel model;
        /// <summary>
        /// Pasted element: a PlotArea, LabelArea, LegendArea or SeriesInfo; any other type makes
        /// both methods return false.
        /// </summary>
        protected object obj;

        #endregion

        #region Constructor

        public ClipboardPasteUndoAction(ChartModel model, object pastingObject)
        {
            this.model = model;
            this.obj = pastingObject;
        }

        #endregion

        #region Properties

        public object PastingObject
        {
            get { return obj; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always succeeds, since adding and removing by reference needs no saved position.
        /// </summary>
        protected override bool SaveUndoState()
        {
            return true;
        }

        public override bool Undo(object sender)
        {
            // Type checks pick the collection the element lives in, mirroring the additions in
            // PerformUndoAction.
            if (model != null && obj != null)
            {
                if (obj is PlotArea)
                {
                    model.PlotAreas.Remove((PlotArea)obj);
                }
                else if (obj is LabelArea)
                {
                    model.LabelAreas.Remove((LabelArea)obj);
                }
                else if (obj is LegendArea)
                {
                    model.LegendAreas.Remove((LegendArea)obj);
                }
                else if (obj is SeriesInfo)
                {
                    // A series that is removed without error returns at once, leaving the
                    // selection as it is; if removal throws, the exception is swallowed and
                    // control falls through to clear the selection and return true.
                    try
                    {
                        SeriesInfo si = (SeriesInfo)obj;
                        if (si.SeriesGroup != null)
                        {
                            // A series inside a group is taken out of the group's child list
                            // rather than out of the plot area's list.
                            ICompositeSeries cs = si.SeriesGroup as ICompositeSeries;
                            cs.Series.Remove(si.Series);
                        }
                        else
                        {
                            si.PlotArea.Series.Remove(si.Series);
                        }
                        return true;
                    }
                    catch
                    {
                    }
                }
                else
                    return false;

                ((RallaTec)sender).SelectedObject = null;

                return true;
            }
            else
                return false;
        }

        public override bool PerformUndoAction(object sender)
        {
            // The element is only added while a model and an element are both present.
            if (SaveUndoState() && model != null && obj != null)
            {
                if (obj is PlotArea)
                {
                    model.PlotAreas.Add((PlotArea)obj);
                }
                else if (obj is LabelArea)
                {
                    model.LabelAreas.Add((LabelArea)obj);
                }
                else if (obj is LegendArea)
                {
                    model.LegendAreas.Add((LegendArea)obj);
                }
                else if (obj is SeriesInfo)
                {
                    try
                    {
                        SeriesInfo si = (SeriesInfo)obj;
                        if (si.SeriesGroup != null)
                        {
                            ICompositeSeries cs = si.SeriesGroup as ICompositeSeries;
                            Series series = si.Series;
                            // A grouped series is added only when its kind fits the group, for
                            // example a BarSeries into a StackedBarSeries; on a mismatch nothing
                            // is added, yet the method still selects the element and returns true.
                            if ((cs is ClusteredBarSeries && series is BarSeries) ||
                                (cs is StackedBarSeries && series is BarSeries) ||
                                (cs is StackedPointSeries && series is PointSeries) ||
                                (cs is StackedLineSeries && series is LineSeries) ||
                                (cs is StackedAreaSeries && series is AreaSeries))
                            {
                                cs.Series.Add(series);
                            }
                        }
                        else
                        {
                            // An ungrouped series must match its plot area's kind, for example an
                            // XYSeries into an XYPlotArea; any other pairing adds nothing and
                            // returns false without changing the selection.
                            if ((si.PlotArea is YPlotArea && si.Series is YSeries) ||
                                (si.PlotArea is XYPlotArea && si.Series is XYSeries) ||
                                (si.PlotArea is XYZPlotArea && si.Series is XYZSeries) ||
                                (si.PlotArea is PiePlotArea && si.Series is PieSeries) ||
                                (si.PlotArea is PolarPlotArea && si.Series is PolarSeries) ||
                                (si.PlotArea is RadarPlotArea && si.Series is RadarSeries))
                            {
                                si.PlotArea.Series.Add(si.Series);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                    return false;

                ((RallaTec)sender).SelectedObject = obj;

                return true;
            }

            return false;
        }

        #endregion
    }
}
