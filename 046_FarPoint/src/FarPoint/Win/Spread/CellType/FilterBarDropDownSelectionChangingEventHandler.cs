using System;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.CellType
{
    // Taken from 044_FarPoint/src/FarPoint/Win/Spread/EventHandlers.cs (which holds more types that 046 has in files of its own).
    /// <summary>
    /// Represents the method that will handle the event that occurs when the selection of the filter bar drop-down is changing.
    /// </summary>
    public delegate void FilterBarDropDownSelectionChangingEventHandler(object sender, FilterBarDropDownSelectionChangingEventArgs e);
}
