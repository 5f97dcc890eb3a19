/*
 * Defines an internal AdobeCmapBase subclass nested in AdobeCmap, with only a parameterless
 * constructor.
 */
namespace FarPoint.PDF.Font
{
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapJapan1 : AdobeCmapBase
        {
            internal AdobeCmapJapan1()
                : base("")
            {
            }
        }
    }
}
