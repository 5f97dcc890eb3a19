/*
 * Event data for a cell value that failed to commit, giving the view, row and column it came from.
 * The Cancel flag from CancelEventArgs and InvalidFormula are its only writable values, and
 * InvalidFormula starts as false.
 */
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public sealed class CellValueCommitErrorArgs : CancelEventArgs
    {
        private SpreadView view;

        private int row;

        private int column;

        private bool invalidFormula;

        public CellValueCommitErrorArgs(SpreadView view, int row, int column)
        {
            this.view = view;
            this.row = row;
            this.column = column;
        }

        public SpreadView View
        {
            get
            {
                return this.view;
            }
        }

        public int Row
        {
            get
            {
                return this.row;
            }
        }

        public int Column
        {
            get
            {
                return this.column;
            }
        }

        public bool InvalidFormula
        {
            get
            {
                return this.invalidFormula;
            }
            set
            {
                this.invalidFormula = value;
            }
        }
    }
}
