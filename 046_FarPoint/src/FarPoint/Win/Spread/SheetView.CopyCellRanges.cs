/*
 * Adds to the partial SheetView class a single stored array of cell ranges, reachable within the
 * assembly through a plain get/set property.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SheetView object that provides access to sheets of data (grid of cells).
	/// </summary>
	public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, System.ICloneable, IRangeGroupSupport, System.IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, System.ComponentModel.ICustomTypeDescriptor
	{
		/// <summary>
		/// Null until assigned; the property passes this same array reference in and out, so
		/// element changes are seen by every holder.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange[] cellRanges;
		internal FarPoint.Win.Spread.Model.CellRange[] CopyCellRanges
		{
			get => this.cellRanges;
			// Stores the value as given, including null or an empty array, without validation.
			set => this.cellRanges = value;
		}
	}
}
