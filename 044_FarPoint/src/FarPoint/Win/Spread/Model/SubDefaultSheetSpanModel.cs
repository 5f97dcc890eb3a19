/*
 * Answers merged-cell lookups for one side of a sheet by asking the attached worksheet's layout
 * manager, while enumeration hands this model to the base class range enumerator. The worksheet
 * comes from the two-argument constructor or from Attach; serialization writes only the side
 * value, so a deserialized instance needs Attach before Find.
 */
namespace FarPoint.Win.Spread.Model
{
	using System;
	using GrapeCity.Spreadsheet;

	using System.Runtime.Serialization;

	[Serializable]
	internal sealed class SubDefaultSheetSpanModel : DefaultSheetSpanModel
	{
		private Side _modelType;
		private Worksheet _subWorksheet;

		public SubDefaultSheetSpanModel()
		{
		}

		public SubDefaultSheetSpanModel(Side subModelType, Worksheet worksheet) : base(worksheet)
		{
			this._subWorksheet = worksheet;
			this._modelType = subModelType;
		}

		internal override void Attach(Worksheet worksheet)
		{
			this._subWorksheet = worksheet;
			base.Attach(this._subWorksheet);
		}

		public override CellRange Find(int row, int column)
		{
			Reference reference;
			// When the cell is not merged, this returns null rather than a one-cell range.
			if (this._subWorksheet.LayoutManager.FindMergedCell(row, column, out reference))
			{
				return new CellRange(reference);
			}
			return null;
		}

		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new DefaultSheetSpanModel.CellRangeEnumerator(this, -1, -1, -1, -1);
		}

		public override System.Collections.IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
		{
			return new DefaultSheetSpanModel.CellRangeEnumerator(this, row, column, rowCount, columnCount);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// This key must match the one read back in the serialization constructor.
			info.AddValue("_modelType", this._modelType);
		}

		internal SubDefaultSheetSpanModel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this._modelType = (Side)info.GetValue("_modelType", typeof(Side));
		}
	}
}
