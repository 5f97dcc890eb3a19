/*
 * Base for sheet-level chart blocks that hold the sheet's two indexes and its sheet type, which
 * RecordWrapper children read through their parent. Two constructors pass a record list to the
 * base for parsing from position 0. The other two build an empty block for writing.
 * GetAllStructures flattens the block's tree of child items back into a flat list of structures.
 */
using System.Collections.Generic;

namespace FarPoint.Excel
{
    internal abstract class SheetBlock : ChartRecordBase
    {
        short _firstIndex;
        short _secondIndex;
        ChartSheetType _sheetType;

        /// <summary>
        /// The parent passed to the base is null in every overload, so the block is always the root
        /// of its tree. Parsing of the list starts at position 0.
        /// </summary>
        protected SheetBlock(short oBJECTLINKROW, short oBJECTLINKCOL, ChartSheetType oChartSheetType, List<IBiff8Structure> list, bool isMSOFound)
            : base(null, list, 0, isMSOFound)
        {
            this._firstIndex = oBJECTLINKROW;
            this._secondIndex = oBJECTLINKCOL;
            this._sheetType = oChartSheetType;
        }

        protected SheetBlock(short oBJECTLINKROW, short oBJECTLINKCOL, ChartSheetType oChartSheetType, List<IBiff8Structure> list)
            : base(null, list, 0)
        {
            this._firstIndex = oBJECTLINKROW;
            this._secondIndex = oBJECTLINKCOL;
            this._sheetType = oChartSheetType;
        }

        protected SheetBlock(short oBJECTLINKROW, short oBJECTLINKCOL, ChartSheetType oChartSheetType, JalneFenChartWriter writer)
            : base(null)
        {
            this._firstIndex = oBJECTLINKROW;
            this._secondIndex = oBJECTLINKCOL;
            this._sheetType = oChartSheetType;
        }

        protected SheetBlock(short oBJECTLINKROW, short oBJECTLINKCOL, ChartSheetType oChartSheetType, JalneFenChartWriter writer, bool isMSOFound)
            : base(null)
        {
            this._firstIndex = oBJECTLINKROW;
            this._secondIndex = oBJECTLINKCOL;
            this._sheetType = oChartSheetType;
            // Only this writer overload sets hasDrawingRecords itself; the first reading overload
            // passes isMSOFound to the base instead.
            this.hasDrawingRecords = isMSOFound;
        }

        #region Properties

        public override short FirstIndex
        {
            get
            {
                return this._firstIndex;
            }
        }

        public override short SecondIndex
        {
            get
            {
                return this._secondIndex;
            }
        }

        public override ChartSheetType SheetType
        {
            get
            {
                return this._sheetType;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The walk starts at this block, so the result holds only the structures of its
        /// descendants, never the block itself.
        /// </summary>
        public List<IBiff8Structure> GetAllStructures()
        {
            return CollectStructures(this);
        }

        /// <summary>
        /// Walks depth-first in child order: containers are expanded in place and leaves add their
        /// structure. Example: children [record A, container holding B and C, record D] yield [A,
        /// B, C, D]. A child that is neither a container nor a record item throws
        /// InvalidCastException. An empty container adds nothing.
        /// </summary>
        protected List<IBiff8Structure> CollectStructures(ChartContainer container)
        {
            List<IBiff8Structure> _list = new List<IBiff8Structure>();
            for (int i = 0; i < container.Children.Count; i++)
            {
                if (container.Children[i] is ChartContainer)
                {
                    ChartContainer _child = container.Children[i] as ChartContainer;
                    _list.AddRange(this.CollectStructures(_child));
                }
                else if (container.Children[i] is ChartRecordItem)
                {
                    ChartRecordItem _simple = container.Children[i] as ChartRecordItem;
                    _list.Add(_simple.Structure);
                }
                else
                {
                    throw new System.InvalidCastException();
                }
            }

            return _list;
        }
        #endregion
    }
}
