using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Define the settings for cells inside the sheet model.
    /// </summary>
    public interface INameSupport
    {
        /// <summary>
        /// Specifies a name.
        /// </summary>
        string Name { get; set;}

        /// <summary>
        /// Occurs after the name of the sheet has been changed.
        /// </summary>
        event EventHandler NameChanged;
    }
}
