using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Implemented by models whose items carry a declared type that callers can read and replace.
    /// </summary>
    public interface IItemTypeSupport
    {
        /// <summary>
        /// Specifies the type of the item.
        /// </summary>
        Type ItemType { get; set; }
    }
}
