using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A range group model that tells before its groups change.
    /// </summary>
    public interface IRangeGroupModel2
    {
        /// <summary>
        /// Occurs before the groups or their states change.
        /// </summary>
        event RangeGroupModelEventHandler Changing;
    }
}
