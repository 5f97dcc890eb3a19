using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the methods that are used to map a row index.
    /// </summary>
    public interface IMapper
    {
        /// <summary>
        /// Get index of the specified view.
        /// </summary>
        /// <param name="row">Index of the view</param>
        /// <returns>Index of model.</returns>
        int GetIndex(int row);
        /// <summary>
        /// Return the model index that is mapped from the target index.
        /// </summary>
        /// <param name="row">Index of the target (View, Sheet, ...)</param>
        /// <returns>Mapped model index</returns>
        int GetModelIndexFromTargetIndex(int row);
        /// <summary>
        /// Updates mapped index when the model(Source of the mapping) is modified.
        /// </summary>
        event MapperUpdatingEventHandler MapperUpdating;
    }
}
