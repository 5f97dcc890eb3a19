/*
 * Wraps one parsed BIFF8 structure as a leaf chart item, so it can sit among a container's
 * children. It stores no indexes of its own: its sheet indexes and sheet type are read from its
 * parent container.
 */
namespace FarPoint.Excel
{
    internal class RecordWrapper : ChartRecordItem, ChartItem
    {
        #region Members

        private ChartContainer _parent;

        private IBiff8Structure _structure;

        #endregion

        #region Ctor

        public RecordWrapper(ChartContainer parent, IBiff8Structure structure)
        {
            this._parent = parent;
            this._structure = structure;
        }

        #endregion

        #region Property

        public IBiff8Structure Structure
        {
            get { return this._structure; }
        }

        /// <summary>
        /// Each of these three properties reads from the parent, so a wrapper built with a null
        /// parent throws NullReferenceException when any of them is read.
        /// </summary>
        public short FirstIndex
        {
            get { return this.Parent.FirstIndex; }
        }

        public short SecondIndex
        {
            get { return this.Parent.SecondIndex; }
        }

        public ChartSheetType SheetType
        {
            get { return this.Parent.SheetType; }
        }

        public ChartItem Parent
        {
            get { return this._parent; }
        }

        #endregion
    }
}
