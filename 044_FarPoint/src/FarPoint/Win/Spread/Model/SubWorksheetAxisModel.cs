/*
 * Axis model for one part of a worksheet: Side0 uses the column header, Side1 the column footer
 * and Side2 the row header. Side2 runs horizontally and the other sides vertically, and Count
 * follows that orientation. Size and resizable lookups fall back from the given index to the index
 * -1 entry, and only resizable lookups then ask the parent model. The side is kept through
 * serialization, so ChangeWorksheet can pick the same part again.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Model
{
	[Serializable]
	internal sealed class SubWorksheetAxisModel : WorksheetAxisModel
	{
        Side _modelType = Side.Side0;

        public SubWorksheetAxisModel()
		{
		}

        public SubWorksheetAxisModel(int count, ISheetAxisModel parentModel, global::SpreadWorksheet2 worksheet, Side subModelType)
            : 
            base((subModelType == Side.Side2 ? SheetAxisOrientation.Horizontal : SheetAxisOrientation.Vertical),
            parentModel, (subModelType == Side.Side1 ? 
              (worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet) :
              (subModelType == Side.Side0 ? (worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet) :
              (worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet)
               )))
        {
            _modelType = subModelType;
        }

        /// <summary>
        /// For example, with no size at index 5 but a size of 20 at -1, the result is 20; with
        /// neither, it is -1. Index -1 itself does not fall back.
        /// </summary>
        public override int GetSize(int index)
        {
            if (worksheetAxisStorage.IsSizeSet(index))
            {
                return worksheetAxisStorage.GetSize(index);
            }
            if (index != -1 && worksheetAxisStorage.IsSizeSet(-1))
            {
                return worksheetAxisStorage.GetSize(-1);
            }
            return -1;
        }

        /// <summary>
        /// The part is chosen from the side on every call; any other side passes null to the base.
        /// </summary>
        internal override void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet , bool needCopyCurrentInfo = false)
        {
            var sheetContainer = worksheet;
            GrapeCity.Spreadsheet.ISpreadsheet sub = null;
            switch (_modelType)
            {
                case Side.Side0:
                    sub = sheetContainer.ColumnHeader ;
                    break;
                case Side.Side1:
                    sub = sheetContainer.ColumnFooter;
                    break;
                case Side.Side2:
                    sub = sheetContainer.RowHeader;
                    break;
            }
            base.ChangeWorksheet(sub as GrapeCity.Spreadsheet.Worksheet, needCopyCurrentInfo);
        }

		public override SheetAxisOrientation Orientation
		{
			get
			{
				return base.Orientation;
			}
			internal set
			{
                orientation = value;
			}
		}

		/// <summary>
		/// A vertical axis counts the part's rows, and any other orientation counts its columns.
		/// </summary>
		public override int Count
		{
			get
			{
                if(orientation == SheetAxisOrientation.Vertical)
				    return worksheet.RowCount;
                return worksheet.ColumnCount;
			}
		}

        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectDataInternal(info, context);
            info.AddValue("_modelType", _modelType);
        }

        internal SubWorksheetAxisModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _modelType = (Side)info.GetValue("_modelType", typeof(Side));
        }

        /// <summary>
        /// Same fallback as GetSize, then the parent's answer, and false when there is no parent.
        /// </summary>
        public override bool GetResizable(int index)
        {
            if (worksheetAxisStorage.IsResizableSet(index))
            {
                return worksheetAxisStorage.GetResizable(index);
            }
            if (index != -1 && worksheetAxisStorage.IsResizableSet(-1))
            {
                return worksheetAxisStorage.GetResizable(-1);
            }

            return parent != null ? parent.GetResizable(index) : false;
        }
    }
}
