using System.Runtime.CompilerServices;


namespace FarPoint.PDF.Font {
    public partial class AdobeCmap {
        internal class AdobeCmapDefaults : AdobeCmapBase {
            public const string EmptyValue = "";
        }
    }
}
