namespace FarPoint.PDF.Font
{
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapDefaults2 : AdobeCmapBase
        {
            internal AdobeCmapDefaults2()
                : base("")
            {
            }
        }
    }
}
