/*
 * Builds a CompoundBorder from outer and inner borders, with no face band.
 */
namespace FarPoint.Win {
	/// <summary>
	///		Utility extender
	/// </summary>
	public class CompoundBorderFactory {
		public CompoundBorderFactory() {
		}

		public CompoundBorder CreateCompoundBorder(IBorder outside, IBorder inside) {
			return new CompoundBorder(outside, inside);
		}
	}
}
