/*
 * Carries one plot area together with two double arrays and an int array that AngleGuidePainter
 * passes to GluInterop.GluProjectSafe; the arrays stay null until they are assigned.
 */
using FarPoint.Win.Chart;


internal class PlotAreaMetrics
{
	private double[] xValues;
	private double[] yValues;
	private int[] indices;
	private PlotArea area;

	public PlotAreaMetrics(PlotArea area)
	{
		this.area = area;
	}

	public PlotArea Area
	{
		get
		{
			return this.area;
		}
	}

	public double[] XValues
	{
		get
		{
			return this.xValues;
		}
		set
		{
			this.xValues = value;
		}
	}

	public double[] YValues
	{
		get
		{
			return this.yValues;
		}
		set
		{
			this.yValues = value;
		}
	}

	public int[] Indices
	{
		get
		{
			return this.indices;
		}
		set
		{
			this.indices = value;
		}
	}
}
