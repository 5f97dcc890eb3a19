/*
 * Three-dimensional counterpart of the polar mapping. Angle and radius are placed in a
 * width×height logical plane centred at (width/2, height/2) with the same formulas as
 * PolarCoordinates, and a third value is mapped through a height axis onto a vertical extent of
 * Elevation units. Nothing here converts to Bounds, so results stay in logical units and Bounds is
 * only stored. Range tests and clamping for all three values go to the three axis objects, which
 * must be assigned before use.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

	internal class PolarCoordinates3D
		
	{
		private DegreeScaleDefaults angleAxis;
		private DefaultPolarStyle radialAxis;
		private AxisScale heightAxis;
		private float width = 1, height = 1;
		/// <summary>
		/// Elevation defaults to 0, so every height maps to 0 until it is set.
		/// </summary>
		private float elevation = 0;
		private float startAngle;
		/// <summary>
		/// Unlike the 2D mapping, this rectangle starts as the default empty rectangle.
		/// </summary>
		private RectangleF bounds;
		
		public DegreeScaleDefaults AngleAxis
			{
				get { return this.angleAxis; }
				set { this.angleAxis = value; }
			}
		
		public DefaultPolarStyle RadialAxis
			{
				get { return this.radialAxis; }
				set { this.radialAxis = value; }
			}
			
			public AxisScale HeightAxis{
				get { return this.heightAxis; }
				set { this.heightAxis = value; }
			}
			
			public float Width
			{
				get { return this.width; }
				set { this.width = value; }
			}
			
			public float Height
			{
				get { return this.height; }
				set { this.height = value; }
			}
			
			public float Elevation
			{
				get { return this.elevation; }
				set { this.elevation = value; }
			}
			
			public RectangleF Bounds
			{
				get { return this.bounds; }
				set { this.bounds = value; }
			}
			
			public float Radius {
				get {
				return Math.Min(this.width, this.height) / 2.0f;
				}
			}
			
			public float StartAngle
			{
				get { return this.startAngle; }
				set { this.startAngle = value; }
			}
			
			/// <summary>
			/// Reports the angle axis's Inverted flag as it stands.
			/// </summary>
			public bool IsAngleClosed {
				get {
				return this.angleAxis.Inverted;
				}
			}
			
			public List<double> AngleMajorTicks {
				get {
				return this.angleAxis.MajorTickValues;
				}
			}
			
			public List<double> AngleMinorTicks {
				get {
				return this.angleAxis.MinorTickValues;
				}
			}
			
			public List<double> RadialMajorTicks {
				get {
				return this.radialAxis.MajorValues;
				}
			}
			
			public List<double> RadialMinorTicks {
				get {
				return this.radialAxis.MinorValues;
				}
			}
			
			public List<double> AngleLabelValues {
				get {
				return this.angleAxis.LabelTickValues;
				}
			}
			
			public List<double> RadialLabelValues {
				get {
				return this.radialAxis.CustomValues;
				}
			}
		
		public bool IsInRange(
			double angle, double radius, double heightValue)
			{
				return this.angleAxis.IsInRange(angle) && this.radialAxis.IsInRange(radius) && this.heightAxis.IsInRange(heightValue);
			}
		/// <summary>
		/// True only when all three ranges overlap their axes; a single axis outside its range is
		/// enough to reject the box.
		/// </summary>
		public bool IsBoxInRange(
			double angleMin, double radiusMin, double heightMin, double angleMax, double radiusMax, double heightMax)
			{
				return this.angleAxis.OverlapsRange(angleMin, angleMax) && this.radialAxis.OverlapsRange(radiusMin, radiusMax) && this.heightAxis.OverlapsRange(heightMin, heightMax);
			}
		public double ScaleAngle(double angle)
			{
				return this.angleAxis.ClampToRange(angle);
			}
		public double ScaleRadius(double radius)
			{
				return this.radialAxis.ClampToRange(radius);
			}
		public double ScaleHeight(double heightValue)
			{
				return this.heightAxis.ClampToRange(heightValue);
			}
		public double AngleToDegrees(double angle)
			{
				return this.ValueToDegrees(angle, true);
			}
		public float GetRadius(double radius)
			{
				return this.ValueToRadiusPixels(radius, true);
			}
		public float GetPointX(double angle, double radius)
			{
				return this.PointToX(angle, radius, true, true);
			}
		public float GetPointY(double angle, double radius)
			{
				return this.PointToY(angle, radius, true, true);
			}
		public float GetHeight(double heightValue)
			{
				return this.ValueToHeightPixels(heightValue, true);
			}
		public double ValueToDegrees(double angle, bool scale)
			{
				if (scale) {
				angle = this.angleAxis.GetRelativePosition(angle);
				}
				// With scale false the angle is a fraction of a turn: 0.5 with StartAngle 30 gives
				// 0.5 × 360 + 30 = 210 degrees.
				return angle * 360.0 + this.startAngle;
			}
		public float ValueToRadiusPixels(double radius, bool scale)
			{
				float max = Math.Min(this.width, this.height) / 2.0f;
			
			if (scale) {
				radius = this.radialAxis.GetRelativePosition(radius);
			}
			
			return max * (float)radius;
			}
		public float PointToX(
			double angle, double radius, bool scaleAngle, bool scaleRadius)
			{
				float x = this.width / 2.0f;
			float size = Math.Min(this.width, this.height) / 2.0f;
			
			if (scaleAngle) {
				// StartAngle is divided by 360 to fit the fraction-of-a-turn scale and is added
				// only when scaleAngle is true.
				angle = this.angleAxis.GetRelativePosition(angle) + this.startAngle / 360.0;
			}
			
			if (scaleRadius) {
				radius = this.radialAxis.GetRelativePosition(radius);
			}
			
			// Angle 0 points along +X, and a fraction of 0.25 gives the largest Y in the plane.
			return x + size * (float)(radius * Math.Cos(angle * 2 * Math.PI));
			}
		public float PointToY(
			double angle, double radius, bool scaleAngle, bool scaleRadius)
			{
				float y = this.height / 2.0f;
			float size = Math.Min(this.width, this.height) / 2.0f;
			
			if (scaleAngle) {
				angle = this.angleAxis.GetRelativePosition(angle) + this.startAngle / 360.0;
			}
			
			if (scaleRadius) {
				radius = this.radialAxis.GetRelativePosition(radius);
			}
			
			return y + size * (float)(radius * Math.Sin(angle * 2 * Math.PI));
			}
		/// <summary>
		/// Example: a relative height of 0.5 with Elevation 40 gives 20. With scale false, the
		/// value is used directly as that fraction.
		/// </summary>
		public float ValueToHeightPixels(double heightValue, bool scale)
			{
				if (scale) {
				heightValue = this.heightAxis.GetRelativePosition(heightValue);
				}
				return (float)(heightValue * this.elevation);
			}
	}
