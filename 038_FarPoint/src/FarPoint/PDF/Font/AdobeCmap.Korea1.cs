/*
 * Nests the internal Korea1 CMap class inside AdobeCmap, deriving all its behavior from
 * AdobeCmapBase.
 */
namespace FarPoint.PDF.Font
{
    /// <summary>
    /// Adobe CMap file.
    /// </summary>
    public partial class AdobeCmap 
    {
        internal partial class AdobeCmapKorea1 : AdobeCmapBase
        {
            /// <summary>
            /// Adds no setup of its own beyond the base constructor call.
            /// </summary>
            internal AdobeCmapKorea1() : base("")
            {
            }
        }
    }
}
