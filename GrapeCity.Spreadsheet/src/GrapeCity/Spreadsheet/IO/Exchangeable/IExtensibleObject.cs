using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    /// <summary>An object of the model hosts may attach extension data to.</summary>
    public interface IExtensibleObject<T>
    {
        /// <summary>The extensions attached, written and read with the object.</summary>
        ICollection<IExtension<T>> Extensions { get; }
    }
}
