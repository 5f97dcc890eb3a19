namespace FarPoint.PDF.Font {
	public partial class AdobeCmap {
		internal partial class AdobeCmapDefaults : FarPoint.PDF.Font.AdobeCmap.AdobeCmapBase {
			internal AdobeCmapDefaults() : base("") {}
		}
	}
}
