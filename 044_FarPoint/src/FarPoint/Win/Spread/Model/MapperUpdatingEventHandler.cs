using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines the delegate that is used to handle the MapperUpdating event.
    /// </summary>
    [Serializable]
    public delegate void MapperUpdatingEventHandler(IMapper sender, MapperUpdatingEventArgs e);
}
