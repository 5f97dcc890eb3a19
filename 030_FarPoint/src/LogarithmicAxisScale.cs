/*
 * Axis scale with log base 10 and its own Min starting at 1, which hides the base Min.
 */
#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class LogarithmicAxisScale : AxisScale {
	public new double Min {
		get {
			return this.minimum;
		}
		set {
			this.minimum = value;
		}
	}
	private double minimum = 1;

	public LogarithmicAxisScale() {
		base.LogBase = 10;
	}
}
