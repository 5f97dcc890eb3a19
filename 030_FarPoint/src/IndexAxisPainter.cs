/*
 * Places and draws the labels and the title of an index axis in a 3D XY plot, with one label per
 * mapper point, named after the series at that index. GetAxisPlacement works out the wall edge,
 * the push direction and the wall-width shifts from the axis Location and the back-facing check.
 * GetMetrics turns these into a display anchor for PaintLabels, while PaintRotatedTitle repeats
 * the placement with the title offset.
 */
using System.Drawing;
using FarPoint.Win.Chart;

internal class IndexAxisPainter : AxisPainterBase
{
	private CoordinateMapper3D mapper;
	private XYPlotArea plotArea;

	internal IndexAxisPainter(IndexAxis axis, CoordinateMapper3D mapper, ChartStyleResolver resolver, XYPlotArea area, bool flag)
		: base(axis, resolver, flag)
	{
		this.mapper = mapper;
		this.plotArea = area;
	}

	/// <summary>
	/// Returns the same anchor as the full overload but drops the wall position.
	/// </summary>
	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
	{
		double position = 0d;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY, out position);
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double position)
	{
		position = 0d;
		IndexAxis indexAxis = this.UseSolidFill as IndexAxis;
		bool near = indexAxis.Location == AxisLocation.Near;
		double wallPosition, verticalPosition;
		float offsetX, offsetY;
		this.GetAxisPlacement(indexAxis, near, out wallPosition, out verticalPosition, out alignY, out offsetX, out offsetY);
		position = wallPosition;
		float align = near ? 0f : 1f;
		x = this.mapper.ToDisplayX(wallPosition, false) + offsetX;
		// alignY still holds the push direction here (-1 near, +1 far), so labels move by
		// (RulerOffset + LabelOffset) scaled by FontScale. It is replaced with the alignment just
		// below.
		y = this.mapper.ToPixels(verticalPosition, false) + offsetY + ((LabelTextRenderer)this).FontScale * alignY * (indexAxis.RulerOffset + indexAxis.LabelOffset);
		z = 0f;
		alignX = 0.5f;
		alignY = align;
	}

	public override void PaintLabels(float scale)
	{
		base.PaintLabels(scale);
		IndexAxis indexAxis = this.UseSolidFill as IndexAxis;
		float x, y, z, alignX, alignY;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY);
		// Only the depth coordinate z changes per point; x and y stay at the axis anchor.
		foreach (double point in this.mapper.Points)
		{
			z = this.mapper.ToDisplayY(point);
			// The point is truncated to a series index: 2.0 picks Series[2], while a negative
			// value or one past the last series gives an empty label.
			int index = (int)point;
			string text = 0 <= index && index < this.plotArea.Series.Count
				? ChartHelpers.GetXYSeriesNameForAxis(indexAxis, (XYSeries)this.plotArea.Series[index])
				: string.Empty;
			RectangleF rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
			this.DrawLabel(rect, text, this.mapper.Bounds, -1);
		}
	}

	public override void PaintRotatedTitle(float scale)
	{
		base.PaintRotatedTitle(scale);
		IndexAxis indexAxis = this.UseSolidFill as IndexAxis;
		bool near = indexAxis.Location == AxisLocation.Near;
		double wallPosition, verticalPosition;
		float direction, offsetX, offsetY;
		this.GetAxisPlacement(indexAxis, near, out wallPosition, out verticalPosition, out direction, out offsetX, out offsetY);
		float align = near ? 0f : 1f;
		float x = this.mapper.ToDisplayX(wallPosition, false) + offsetX;
		float y = this.mapper.ToPixels(verticalPosition, false) + offsetY + ((LabelTextRenderer)this).FontScale * direction * (indexAxis.RulerOffset + indexAxis.TitleOffset);
		// The title sits at the middle of the depth range.
		float z = this.mapper.ToDisplayY(0.5, false);
		string title = indexAxis.Title;
		RectangleF rect = this.MeasureTextIfHandle(x, y, z, title, 0.5f, align);
		this.DrawTitleText(rect, title, this.mapper.Bounds);
	}

	private void GetAxisPlacement(IndexAxis indexAxis, bool near, out double wallPosition, out double verticalPosition, out float direction, out float offsetX, out float offsetY)
	{
		Wall sideWall = this.plotArea.SideWall;
		Wall bottomWall = this.plotArea.BottomWall;
		bool backFacing = ChartRenderer2.IsXYRotationBackFacing(this.plotArea);
		// A near axis uses wall position 0 and a far axis uses 1, swapped when back-facing; a near
		// axis seen from behind therefore goes to 1.
		wallPosition = near ? (backFacing ? 1d : 0d) : (backFacing ? 0d : 1d);
		verticalPosition = near ? 0d : 1d;
		direction = near ? -1f : 1f;
		// Only a far axis shifts sideways, by the side wall width, with the sign set by
		// back-facing. Only a near axis drops by the bottom wall width. A hidden wall adds no
		// shift.
		offsetX = near ? 0f : (sideWall.Visible ? (backFacing ? -1f : 1f) * sideWall.Width : 0f);
		offsetY = near ? (bottomWall.Visible ? -bottomWall.Width : 0f) : 0f;
	}
}
