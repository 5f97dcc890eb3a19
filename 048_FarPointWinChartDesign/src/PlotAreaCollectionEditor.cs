/*
 * Collection editor that offers eight plot-area types for new items and allows one selection at a
 * time, showing names in the base editor's short form.
 */
using System;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    public class PlotAreaCollectionEditor : GeneralCollectionEditor
    {
        private Type[] m_Coll;

        public PlotAreaCollectionEditor(Type type)
            :
            base(type)
        {
            // The first entry, YPlotArea, is what the Add button creates by default.
            m_Coll = new Type[] {
            typeof(YPlotArea), 
            typeof(XYPlotArea), 
            typeof(XYZPlotArea), 
            typeof(PiePlotArea), 
            typeof(TreemapPlotArea), 
            typeof(PolarPlotArea), 
            typeof(RadarPlotArea), 
            typeof(SunburstPlotArea) };
        }

        protected override Type[] CreateNewItemTypes()
        {
            return m_Coll;
        }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }
    }
}
