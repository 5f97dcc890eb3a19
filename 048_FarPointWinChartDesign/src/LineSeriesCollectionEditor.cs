/*
 * Adds nothing to GeneralCollectionEditor; items list by short type name.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    class LineSeriesCollectionEditor : GeneralCollectionEditor
    {
        public LineSeriesCollectionEditor(Type type) : base(type)
        {
        }
    }
}
