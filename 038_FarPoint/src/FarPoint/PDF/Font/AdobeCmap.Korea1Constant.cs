namespace FarPoint.PDF.Font 
{
    public partial class AdobeCmap
    {
        internal partial class AdobeCmapDefaults3 : AdobeCmap.AdobeCmapBase
        {
            public const string Marker = "";
        }
    }
}
