using System;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Names the kind of plot area a series type is drawn in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class PlotAreaAttribute : Attribute
    {
        private readonly Type plotAreaType;

        public PlotAreaAttribute(Type plotAreaType)
        {
            this.plotAreaType = plotAreaType;
        }

        /// <summary>The plot area type.</summary>
        public Type PlotAreaType
        {
            get { return this.plotAreaType; }
        }
    }
}
