using System;
using System.Collections;
using System.Globalization;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
    public partial class DefaultSheetDataModel
    {
        /// <summary>
        /// The state of a calculation controller, which one or more data models share: the models
        /// attached to it (found by name from references to other sheets), the custom names and
        /// functions, the lists of cells, rows and columns waiting to be adjusted, recalculated or
        /// recalculated on every pass, and the calculation settings.
        /// </summary>
        [Serializable]
        internal partial class CalculationController
        {
            internal ArrayList dataModels = new ArrayList();
            internal Hashtable customFunctions;
            internal Hashtable customNames;
            internal Hashtable undefinedNames;

            internal ReferenceStyle referenceStyle = ReferenceStyle.A1;
            internal bool autoCalculation = true;
            internal bool iteration;
            internal int maximumIterations = 1;
            internal double maximumChange = 0.001;

            internal CellCalc headAdjustCells;
            internal CellCalc tailAdjustCells;
            internal RowCalc headAdjustRows;
            internal RowCalc tailAdjustRows;
            internal ColumnCalc headAdjustColumns;
            internal ColumnCalc tailAdjustColumns;

            internal CellCalc headDirtyCells;
            internal CellCalc tailDirtyCells;
            internal RowCalc headDirtyRows;
            internal RowCalc tailDirtyRows;
            internal ColumnCalc headDirtyColumns;
            internal ColumnCalc tailDirtyColumns;

            internal CellCalc headVolatileCells;
            internal CellCalc tailVolatileCells;

            /// <summary>
            /// Names and functions are looked up without regard to case.
            /// </summary>
            public CalculationController()
            {
                StringComparer comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
                customFunctions = new Hashtable(comparer);
                customNames = new Hashtable(comparer);
                undefinedNames = new Hashtable(comparer);
            }

            /// <summary>
            /// A controller of its own with the settings of source, sharing nothing with it.
            /// </summary>
            public CalculationController(CalculationController source) : this()
            {
                referenceStyle = source.referenceStyle;
                autoCalculation = source.autoCalculation;
                iteration = source.iteration;
                maximumIterations = source.maximumIterations;
                maximumChange = source.maximumChange;
            }

            public ReferenceStyle ReferenceStyle
            {
                get { return referenceStyle; }
                set { referenceStyle = value; }
            }

            /// <summary>
            /// Turning automatic calculation on recalculates what is waiting.
            /// </summary>
            public bool AutoCalculation
            {
                get { return autoCalculation; }
                set
                {
                    bool start = value && !autoCalculation;
                    autoCalculation = value;
                    if (start)
                        Recalculate();
                }
            }

            public bool Iteration
            {
                get { return iteration; }
                set { iteration = value; }
            }

            /// <summary>
            /// Negative counts are refused.
            /// </summary>
            public int MaximumIterations
            {
                get { return maximumIterations; }
                set
                {
                    if (value < 0) throw new ArgumentOutOfRangeException();
                    maximumIterations = value;
                }
            }

            internal void AttachDataModel(DefaultSheetDataModel dataModel)
            {
                if (!dataModels.Contains(dataModel))
                    dataModels.Add(dataModel);
            }

            internal void DetachDataModel(DefaultSheetDataModel dataModel)
            {
                dataModels.Remove(dataModel);
            }

            /// <summary>
            /// The attached model a reference to another sheet points at: the model itself, or
            /// the one whose name matches (without regard to case); null when there is none.
            /// </summary>
            internal DefaultSheetDataModel FindExternalDataModel(object source)
            {
                if (source is DefaultSheetDataModel)
                    return (DefaultSheetDataModel)source;
                string name = source as string;
                if (name == null)
                    return null;
                foreach (DefaultSheetDataModel model in dataModels)
                {
                    if (model.Name != null && string.Compare(model.Name, name, true, CultureInfo.CurrentCulture) == 0)
                        return model;
                }
                return null;
            }
        }
    }
}
