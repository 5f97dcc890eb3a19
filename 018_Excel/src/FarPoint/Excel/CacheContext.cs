using System.IO;
using static FarPoint.Excel.ZipHelper;

namespace FarPoint.Excel
{
    /// <summary>
    /// The package kept from an Open XML open, so that a save with document caching can carry the
    /// parts it does not write itself.
    /// </summary>
    public static class CacheContext
    {
        /// <summary>
        /// The parts of a package, by part name (slashes either way, leading slash optional).
        /// </summary>
        public class CacheState
        {
            public CacheState(MemoryFolder folder)
            {
                Folder = folder ?? new MemoryFolder();
            }

            public MemoryFolder Folder { get; private set; }

            /// <summary>The VML drawing parts whose notes or pictures were read with document caching on.</summary>
            internal System.Collections.Generic.List<string> VmlDrawingParts = new System.Collections.Generic.List<string>();

            /// <summary>The sheet drawings read with document caching on, by sheet, for a save to write again.</summary>
            internal System.Collections.Generic.Dictionary<short, EntityClassLibrary.DrawingML.CT_Drawing1> Drawings = new System.Collections.Generic.Dictionary<short, EntityClassLibrary.DrawingML.CT_Drawing1>();

            /// <summary>Stores a part, replacing one of the same name.</summary>
            internal bool SetPart(string partName, Stream stream)
            {
                return Folder.CreateMemoryFile(partName, stream);
            }

            /// <summary>The stream of a part, rewound, or null when the package has no such part.</summary>
            internal Stream GetPart(string partName)
            {
                return Folder.GetFile(partName);
            }

            /// <summary>Removes a part.</summary>
            internal bool RemovePart(string partName)
            {
                return Folder.RemoveMemoryFile(partName);
            }
        }
    }
}
