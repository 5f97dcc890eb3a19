using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// Shared state and drawing metrics for chart selection grips; subclasses supply hit-testing and
/// painting.
/// </summary>
internal abstract class ChartGripBase
{
	private RallaTec m_parentChart;
	private bool m_isShowGrip;
	private bool m_isDrawCrawsLine;

	protected RectangleF[] gripRectangles;
	protected PointF[] gripPoints;

	protected ChartDragState activeGrip;

	/// <summary>
	/// Grip sizes are in unscaled units, so callers multiply them by ChartScale; at a scale of 1.5
	/// a 7-unit grip covers 10.5 units.
	/// </summary>
	public const float GripWidth = 7;
	public const float GripHeight = 7;
	public const float GripSpacing = 9;
	public const float MarkerSize = 6;
	public const float MarginSmall = 4;

	public const float MarginTiny = 3;

	public static Color FillColor = Color.FromArgb(204, 235, 238);
	public static Color BorderColor = Color.FromArgb(120, 125, 133);
	/// <summary>
	/// Alpha 180 of 255 keeps the shadow and outline partly transparent over the chart.
	/// </summary>
	public static Color ShadowColor = Color.FromArgb(180, 156, 156, 156);
	public static Color OutlineColor = Color.FromArgb(180, System.Drawing.Color.Black);

	/// <summary>
	/// Falls back to a scale of 1 when no chart is attached, so sizes derived from it stay defined.
	/// </summary>
	internal float ChartScale
	{
		get
		{
			if (m_parentChart == null)
			{
				return 1;
			}

			return m_parentChart.ScaleFactor;
		}
	}
	protected RallaTec Chart
	{
		get { return m_parentChart; }
		set { m_parentChart = value; }
	}

	public bool IsActive
	{
		get { return this.m_isShowGrip; }
		set { this.m_isShowGrip = value; }
	}

	public bool IsInteracting
	{
		get { return this.m_isDrawCrawsLine; }
		set { this.m_isDrawCrawsLine = value; }
	}

	public ChartGripBase(RallaTec ownerPlotChart)
	{
		m_parentChart = ownerPlotChart;
	}

	/// <summary>
	/// Tests which grip lies at the given location.
	/// </summary>
	/// <param name="refreshRect">the grip state to test against</param>
	/// <param name="x">location from top - left</param>
	/// <param name="y">location from top - left</param>
	/// <returns>the grip hit at the location</returns>
	public abstract GripHitTest HitTest(ChartDragState refreshRect, float x, float y);

	/// <summary>
	/// Draws the grips.
	/// </summary>
	/// <param name="graphics">graphics object</param>
	/// <param name="state">grip state</param>
	/// <param name="bounds">size of the display area</param>
	/// <remarks>must be implemented in derived classes.</remarks>
	public abstract void Paint(Graphics graphics, ChartDragState state, Rectangle bounds);

	public abstract void Paint(Graphics graphics, ChartDragState state, Rectangle bounds, bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, bool option7, bool option8);
}
