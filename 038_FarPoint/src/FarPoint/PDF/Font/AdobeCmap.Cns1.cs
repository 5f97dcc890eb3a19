namespace FarPoint.PDF.Font
{
	public partial class AdobeCmap
	{
		/// <summary>
		/// The CNS1 (Traditional Chinese) map, built like the other three ordering maps.
		/// </summary>
		internal class AdobeCmapCns1 : AdobeCmapBase
		{
			internal AdobeCmapCns1() : base("")
			{
			}
		}
	}
}
