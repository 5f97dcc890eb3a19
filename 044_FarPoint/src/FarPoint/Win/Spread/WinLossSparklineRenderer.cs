using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Renderer for win/loss sparklines; it keeps no state and is shared through
	/// SpreadSparklineRenderes.
	/// </summary>
	[Serializable()]
    public class WinLossSparklineRenderer : ExcelBaseSparkLineRenderer
	{
		#region Constructors and Serialization

		/// <summary>
		/// Initializes a new instance of the <see cref="WinLossSparklineRenderer"/> class.
		/// </summary>
		public WinLossSparklineRenderer()
		{
		}
		
		/// <summary>
		/// Constructor for ISerializable deserialization.
		/// </summary>
		public WinLossSparklineRenderer(SerializationInfo info, StreamingContext context)
		{
		}

    /// <summary>
    /// Date axis is supported, so points may be laid out by date.
    /// </summary>
    internal override bool SupportsDateAxis => true;

    /// <summary>
    /// Adds additional information to the <see cref="SerializationInfo"/>.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo"/> that stores serialization data.</param>
    /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// No state of its own, so only the base class data is stored.
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Serializes Spread into an XmlTextWriter.
		/// </summary>
		/// <param name="w">The XmlTextWriter.</param>
		/// <returns>True if succeed.</returns>
		public override bool Serialize(XmlTextWriter w)
		{
			// Only the type name is written; custom settings are not saved, and Deserialize reads
			// nothing back.
			Serializer.SerializeString("WinLossSparklineRenderer", "Name", w);
			// Always true; writing the name is the whole of the save.
			return true;
		}

		/// <summary>
		/// Deserializes Spread from an XmlNodeReader.
		/// </summary>
		/// <param name="r">The XmlNodeReader.</param>
		/// <returns>True if succeed.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			// Always succeeds without reading, since Serialize stores nothing beyond the name.
			return true;
		}

		#endregion

    private protected sealed override void PaintData(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle bounds, double[] sparklineData, double minValue, double maxValue, double[] groupData, double groupMinValue, double groupMaxValue, GrapeCity.Spreadsheet.SparklineSetting setting)
    {
      // Win/loss drawing lives in SparklineHelper; the min and max values are passed on unchanged.
      SparklineHelper.PaintWinLossSparkline(context, bounds, sparklineData, minValue, maxValue, groupData, groupMinValue, groupMaxValue, setting);
    }

    /// <summary>
    /// Reported as disabled, the same as the column renderer.
    /// </summary>
    private protected override bool IsRenderingEnabled => false;
  }
}
