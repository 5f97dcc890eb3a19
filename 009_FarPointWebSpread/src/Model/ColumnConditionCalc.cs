/*
 * Pairs a column's calculation tracker with a sheet style model in a small value type that exposes
 * both only through getters.
 */
namespace FarPoint.Web.Spread.Model
{
	internal struct ColumnConditionCalc
	{

        private ISheetStyleModel styleModel;
        private ColumnCalc columnCalc;

        public ColumnConditionCalc(ColumnCalc columnCalc, ISheetStyleModel styleModel)
        {
            this.styleModel = styleModel;
            this.columnCalc = columnCalc;
        }

        public ISheetStyleModel StyleModel
        {
            get { return styleModel; }
        }

        public ColumnCalc Column
        {
            get { return columnCalc; }
        }

	}
}
