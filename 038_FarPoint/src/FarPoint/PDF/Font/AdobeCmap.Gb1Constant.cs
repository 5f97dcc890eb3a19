/*
 * Adds a string constant to the nested AdobeCmapGb1 class through a partial declaration.
 */
using System.Runtime.CompilerServices;


namespace FarPoint.PDF.Font {
    public partial class AdobeCmap {
        internal partial class AdobeCmapGb1 : AdobeCmapBase {
            /// <summary>
            /// Being const, it can appear in switch labels and attribute arguments.
            /// </summary>
            public const string EmptyValue = "";
        }
    }
}
