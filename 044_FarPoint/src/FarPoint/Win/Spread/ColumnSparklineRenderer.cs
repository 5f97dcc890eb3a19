using FarPoint.Win.Spread.CellType;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Renderer for column sparklines; all drawing goes through SparklineHelper with the values and
	/// range handed in by the base class.
	/// </summary>
	[Serializable()]
    public class ColumnSparklineRenderer : ExcelBaseSparkLineRenderer
	{
		#region Serialize and Deserialize
		/// <summary>
		/// Constructor for ISerializable deserialization
		/// </summary>
		public ColumnSparklineRenderer(SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="ColumnSparklineRenderer"/> class.
		/// </summary>
		public ColumnSparklineRenderer()
		{
		}

		/// <summary>
		/// Serializes Spread into an XmlTextWriter.
		/// </summary>
		/// <param name="w">The XmlTextWriter.</param>
		/// <returns>True if succeed.</returns>
		public override bool Serialize(XmlTextWriter w)
		{
			// Only the type name is written, so a saved renderer carries no custom settings;
			// loading rebuilds a default instance.
			Serializer.SerializeString("ColumnSparklineRenderer", "Name", w);
			return true;
		}

		/// <summary>
		/// Adds additional information to the <see cref="SerializationInfo"/>.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that stores serialization data.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Deserializes Spread from an XmlNodeReader.
		/// </summary>
		/// <param name="r">The XmlNodeReader.</param>
		/// <returns>True if succeed.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
      // Nothing is read back, matching Serialize, which writes only the name; returning true keeps
      // the load from treating this entry as a failure.
      return true;
		}

		#endregion

    /// <summary>
    /// Sealed so that subclasses cannot change how columns are drawn; minValue and maxValue scale
    /// this sparkline, while the group values cover the whole group.
    /// </summary>
    private protected sealed override void PaintData(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle bounds, double[] sparklineData, double minValue, double maxValue, double[] groupData, double groupMinValue, double groupMaxValue, GrapeCity.Spreadsheet.SparklineSetting setting)
    {
      SparklineHelper.PaintColumnSparkline(context, bounds, sparklineData, minValue, maxValue, groupData, groupMinValue, groupMaxValue, setting);
    }

    /// <summary>
    /// Date axis is supported, so the base may space points by date instead of evenly.
    /// </summary>
    internal override bool SupportsDateAxis => true;

    /// <summary>
    /// Rendering is reported as disabled for this type; the line renderer leaves this unchanged.
    /// </summary>
    private protected override bool IsRenderingEnabled => false;
  }
}
