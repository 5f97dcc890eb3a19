/*
 * Inherits GeneralCollectionEditor as is, so entries display short type names.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    class LegendAreaCollectionEditor : GeneralCollectionEditor
    {
        public LegendAreaCollectionEditor(Type type) : base(type)
        {
        }
    }
}
