using FarPoint.Win.Spread.CellType;
using System.Runtime.Serialization;
using System.Xml;
using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Renderer for line sparklines; it keeps no state, so one shared instance can serve every
	/// cell.
	/// </summary>
	[Serializable()]
    public class LineSparklineRenderer : ExcelBaseSparkLineRenderer
	{
		/// <summary>
		/// Default size for image.
		/// </summary>
		private const float _defaultSparklineImageSizeInInch = 16;

		/// <summary>
		/// The name of the items node in xml.
		/// </summary>
		private const string _seriesXmlKey = "series";

		#region Constructors and Deserialize

		/// <summary>
		/// Initializes a new instance of the <see cref="LineSparklineRenderer"/> class.
		/// </summary>
		public LineSparklineRenderer()
		{
		}

		/// <summary>
		/// Constructor for ISerializable deserialization
		/// </summary>
		public LineSparklineRenderer(SerializationInfo info, StreamingContext context)
		{
		}

    /// <summary>
    /// Date axis is supported, so the base may place points by date instead of at equal steps.
    /// </summary>
    internal override bool SupportsDateAxis => true;

    /// <summary>
    /// Adds additional information to the <see cref="SerializationInfo"/>.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> that stores serialization data.</param>
    /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// No fields of its own, so only the base state is stored for binary serialization.
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Serializes Spread into an XmlTextWriter.
		/// </summary>
		/// <param name="w">The XmlTextWriter.</param>
		/// <returns>True if succeed.</returns>
		public override bool Serialize(XmlTextWriter w)
		{
			// The name is the only thing saved; any custom settings are dropped, and on load a
			// default line renderer is built from the name alone.
			Serializer.SerializeString("LineSparklineRenderer", "Name", w);
			return true;
		}

		/// <summary>
		/// Deserializes Spread from an XmlNodeReader.
		/// </summary>
		/// <param name="r">The XmlNodeReader.</param>
		/// <returns>True if succeed.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			// Reads nothing from r and always returns true, so loading never fails here.
			return true;
		}

		#endregion

    /// <summary>
    /// Sealed so that the line drawing stays in SparklineHelper; the group data and group range let
    /// sparklines in one group share a scale.
    /// </summary>
    private protected sealed override void PaintData(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle bounds, double[] sparklineData, double minValue, double maxValue, double[] groupData, double groupMinValue, double groupMaxValue, GrapeCity.Spreadsheet.SparklineSetting setting)
    {
      SparklineHelper.PaintLineSparkline(context, bounds, sparklineData, minValue, maxValue, groupData, groupMinValue, groupMaxValue, setting);
    }
  }
}
