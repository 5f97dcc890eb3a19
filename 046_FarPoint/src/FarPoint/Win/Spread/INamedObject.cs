using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object known by a name (a data validator, a validate action).
    /// </summary>
    public interface INamedObject
    {
        string Name { get; set; }
    }
}
