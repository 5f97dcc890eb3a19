using System;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    /// <summary>The keys of the extension data the model knows.</summary>
    public static class Signatures
    {
        /// <summary>Border data of a host beside the lines of the styles.</summary>
        public static readonly Guid BorderExtension = new Guid("5c7b3f2e-1d4a-4b8e-9a51-6e2f0c9d8b14");
    }
}
