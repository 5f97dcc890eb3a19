/*
 * Adds a string constant to the nested Japan1 CMap partial class.
 */
namespace FarPoint.PDF.Font
{
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapJapan1 : AdobeCmapBase
        {
            public const string DefaultValue = "";
        }
    }
}
