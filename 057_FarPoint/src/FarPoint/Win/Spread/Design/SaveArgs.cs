/*
 * Three event-argument classes carry a handler's answer back to the designer component, which
 * raises them for the ribbon's Open, Save/SaveAs and Print commands. Each has a Cancel flag that
 * the designer copies into the ribbon command's Handled flag, and PrintArgs also reports how
 * printing was requested.
 */
using System;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Summary description for RalraNoDesignerPrintSaveAndOpenArgs.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SaveArgs : EventArgs
    {

        #region constructor

        public SaveArgs()
        {
        }

        #endregion

        #region properties
        private bool _cancel;
        /// <summary>
        /// Defaults to false, so the command goes ahead unless some handler sets it to true.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
        #endregion

    }

    public class OpenArgs : EventArgs
    {

        #region constructor

        public OpenArgs()
        {
        }

        #endregion

        #region properties
        private bool _cancel;
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
        #endregion        
    }

    public class PrintArgs : EventArgs
    {

        #region constructor

        public PrintArgs()
        {
        }

        #endregion

        #region properties
        private bool _cancel;
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        private PrintOption _printOption;
        /// <summary>
        /// The designer sets this to Pdf when the active sheet's PrintInfo.PrintToPdf is true and
        /// to Dialog otherwise; the protected internal setter leaves it read-only to handlers
        /// outside the assembly unless they derive from this class.
        /// </summary>
        public PrintOption PrintOption
        {
            get { return _printOption; }
            protected internal set { _printOption = value; }
        }
        #endregion
    }
}
