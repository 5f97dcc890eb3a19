using System.Runtime.CompilerServices;


namespace FarPoint.PDF.Font {
    public partial class AdobeCmap {
        internal partial class AdobeCmapDefaults : AdobeCmapBase {
            public const string EmptyValue = "";
        }
    }
}
