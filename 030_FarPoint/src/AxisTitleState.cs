/// <summary>
/// Holds an axis's title text direction and rotation angle so they can be edited and then written
/// back to the chart axis. The constructor copies both values from the axis through LoadFromAxis,
/// and ApplyToAxis copies them back. Each method tests the axis against the same six concrete axis
/// types in the same order.
/// </summary>
internal class AxisTitleState : AxisAdapterBase
{
	/// <summary>
	/// Base construction finishes before this body, so LoadFromAxis runs only after the base has
	/// been handed the axis.
	/// </summary>
	public AxisTitleState( FarPoint.Win.Chart.Axis axis ) : base( axis )
	{
        this.LoadFromAxis();
    }

	/// <summary>
	/// The first type test that matches wins, so the branch order decides which cast is used. An
	/// axis of none of the six types leaves Direction and RotationAngle unchanged.
	/// </summary>
	protected override void LoadFromAxis()
	{
		if( Axis is FarPoint.Win.Chart.IndexAxis )//IndexAxis
		{
			// In every branch the title properties are reached through a cast to the matched type.
			FarPoint.Win.Chart.IndexAxis indexAxis = Axis as FarPoint.Win.Chart.IndexAxis;
			Direction = indexAxis.TitleTextDirection;
			RotationAngle = indexAxis.TitleRotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.ValueAxis )//ValueAxis
		{
			FarPoint.Win.Chart.ValueAxis valueAxis = Axis as FarPoint.Win.Chart.ValueAxis;
			Direction = valueAxis.TitleTextDirection;
			RotationAngle = valueAxis.TitleRotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.PolarAngleAxis )//PolarAngleAxis
		{
			FarPoint.Win.Chart.PolarAngleAxis angleAxis = Axis as FarPoint.Win.Chart.PolarAngleAxis;
			Direction = angleAxis.TitleTextDirection;
			RotationAngle = angleAxis.TitleRotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.PolarRadiusAxis )//PolarRadiusAxis
		{
			FarPoint.Win.Chart.PolarRadiusAxis radiusAxis = Axis as FarPoint.Win.Chart.PolarRadiusAxis;
			Direction = radiusAxis.TitleTextDirection;
			RotationAngle = radiusAxis.TitleRotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.RadarValueAxis )//RadarValueAxis
		{
			FarPoint.Win.Chart.RadarValueAxis radarValueAxis = Axis as FarPoint.Win.Chart.RadarValueAxis;
			Direction = radarValueAxis.TitleTextDirection;
			RotationAngle = radarValueAxis.TitleRotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.RadarIndexAxis )//RadarIndexAxis
		{
			FarPoint.Win.Chart.RadarIndexAxis radarIndexAxis = Axis as FarPoint.Win.Chart.RadarIndexAxis;
			Direction = radarIndexAxis.TitleTextDirection;
			RotationAngle = radarIndexAxis.TitleRotationAngle;
		}
	}

	/// <summary>
	/// Uses the same type order as LoadFromAxis, so values go back through the branch they were
	/// read from. For any other axis type nothing is written.
	/// </summary>
	public override void ApplyToAxis()
	{
		if( Axis is FarPoint.Win.Chart.IndexAxis )//IndexAxis
		{
			FarPoint.Win.Chart.IndexAxis indexAxis = Axis as FarPoint.Win.Chart.IndexAxis;
			// Both properties are written together, so a caller who changed only one still writes
			// the other's current value back.
			indexAxis.TitleTextDirection = Direction;
			indexAxis.TitleRotationAngle = RotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.ValueAxis )//ValueAxis
		{
			FarPoint.Win.Chart.ValueAxis valueAxis = Axis as FarPoint.Win.Chart.ValueAxis;
			valueAxis.TitleTextDirection = Direction;
			valueAxis.TitleRotationAngle = RotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.PolarAngleAxis )//PolarAngleAxis
		{
			FarPoint.Win.Chart.PolarAngleAxis angleAxis = Axis as FarPoint.Win.Chart.PolarAngleAxis;
			angleAxis.TitleTextDirection = Direction;
			angleAxis.TitleRotationAngle = RotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.PolarRadiusAxis )//PolarRadiusAxis
		{
			FarPoint.Win.Chart.PolarRadiusAxis radiusAxis = Axis as FarPoint.Win.Chart.PolarRadiusAxis;
			radiusAxis.TitleTextDirection = Direction;
			radiusAxis.TitleRotationAngle = RotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.RadarValueAxis )//RadarValueAxis
		{
			FarPoint.Win.Chart.RadarValueAxis radarValueAxis = Axis as FarPoint.Win.Chart.RadarValueAxis;
			radarValueAxis.TitleTextDirection = Direction;
			radarValueAxis.TitleRotationAngle = RotationAngle;
		}
		else if( Axis is FarPoint.Win.Chart.RadarIndexAxis )//RadarIndexAxis
		{
			FarPoint.Win.Chart.RadarIndexAxis radarIndexAxis = Axis as FarPoint.Win.Chart.RadarIndexAxis;
			radarIndexAxis.TitleTextDirection = Direction;
			radarIndexAxis.TitleRotationAngle = RotationAngle;
		}
	}
}
