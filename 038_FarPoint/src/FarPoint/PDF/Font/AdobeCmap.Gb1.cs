/*
 * Declares an internal nested CMap class deriving from AdobeCmapBase, constructed without
 * arguments.
 */
namespace FarPoint.PDF.Font {
	public partial class AdobeCmap {
		internal partial class AdobeCmapGb1 : FarPoint.PDF.Font.AdobeCmap.AdobeCmapBase {
			internal AdobeCmapGb1() : base("") {}
		}
	}
}
