/*
 * Extends AxisScale2 with a settable Minimum defaulting to 1.0 and sets LogBase to 10.0.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

#region ScaleSettings class
internal class ScaleSettings : AxisScale2
{
	double minimum = 1.0;
	public double Minimum
	{
		get
		{
			return this.minimum;
		}
		set
		{
			// Stored unchecked, so zero or negative values are kept.
			this.minimum = value;
		}
	}

	public ScaleSettings()
	{
		this.LogBase = 10.0;
	}
}
#endregion ScaleSettings class
