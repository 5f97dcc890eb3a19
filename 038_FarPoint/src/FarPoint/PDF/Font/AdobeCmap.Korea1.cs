namespace FarPoint.PDF.Font
{
    /// <summary>
    /// Adobe CMap file.
    /// </summary>
    public partial class AdobeCmap 
    {
        internal partial class AdobeCmapDefaults3 : AdobeCmapBase
        {
            internal AdobeCmapDefaults3() : base("")
            {
            }
        }
    }
}
