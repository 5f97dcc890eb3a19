/*
 * An AxisScale whose constructor sets Maximum to 360 once the base constructor has run.
 */
using SD = System.Diagnostics;

internal class DegreeScaleDefaults : AxisScale
{
	public DegreeScaleDefaults() : base() {
		this.Maximum = 360;
	}
}
