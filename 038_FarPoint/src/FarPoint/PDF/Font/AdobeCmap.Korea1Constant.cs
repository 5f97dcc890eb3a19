/*
 * Gives the nested Korea1 CMap class a public string constant, set empty.
 */
namespace FarPoint.PDF.Font 
{
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapKorea1 : AdobeCmap.AdobeCmapBase
        {
            public const string Marker = "";
        }
    }
}
