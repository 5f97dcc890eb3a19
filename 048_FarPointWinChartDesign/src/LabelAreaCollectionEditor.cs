/*
 * Uses GeneralCollectionEditor unchanged, so items show short chart type names.
 */
using System;

namespace FarPoint.Win.Chart.Design
{
    class LabelAreaCollectionEditor : GeneralCollectionEditor
    {
        public LabelAreaCollectionEditor(Type type) : base(type)
        {
        }
    }
}
