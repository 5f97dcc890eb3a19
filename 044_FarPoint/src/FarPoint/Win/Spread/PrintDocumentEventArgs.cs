namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the event data for the PrintAction event.
    /// </summary>
   public class PrintDocumentEventArgs  
   {
       int _sheetIndex;
       PrintDocumentEventType _eventType;
       int _totalPages;
       int _currentPage;
       private System.Drawing.Printing.PrintAction _printAction;
       private bool _cancel;

        /// <summary>
        /// Gets the sheet index for the event.
        /// </summary>
        public int SheetIndex
        {
            get { return _sheetIndex; }
        }  

        /// <summary>
        /// Gets the type of print event.
        /// </summary>
        public PrintDocumentEventType EventType
        {
            get { return _eventType; }
        }

        /// <summary>
        /// Gets the number of pages to print.
        /// </summary>
        public int TotalPage
        {
            get { return _totalPages; }
        }

        /// <summary>
        /// Gets the index of the current page being printed.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
        }

        /// <summary>
        /// Gets the action to take.
        /// </summary>
        public System.Drawing.Printing.PrintAction PrintAction
        {
            get { return _printAction; }
        }

        /// <summary>
        /// Gets or sets whether the action is stopped.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set
            {
                // Once Cancel is true it stays true. A later handler that sets false cannot undo
                // an earlier handler's cancel.
                if (!_cancel)
                    _cancel = value;  
            }
        }

       /// <summary>
       /// Takes the event type explicitly, for callers that know exactly which print event they are
       /// raising.
       /// </summary>
       internal PrintDocumentEventArgs(System.Drawing.Printing.PrintAction printAction, PrintDocumentEventType eventType, int pages, int pageNumber, bool cancel, int sheetIndex)
       {
           this._printAction = printAction;
           this._eventType = eventType;
           this._totalPages = pages;
           this._currentPage = pageNumber;
           this._cancel = cancel;
           this._sheetIndex = sheetIndex;
       }

       /// <summary>
       /// The order of the page arguments differs from the other constructor: the current index
       /// comes before the page count here. The event type is only BeginPrintPage or EndPrintPage,
       /// chosen by isPrintEvent.
       /// </summary>
       internal PrintDocumentEventArgs(System.Drawing.Printing.PrintAction printAction, bool isPrintEvent, int index, int pages, bool cancel, int sheetIndex)
       {
           this._printAction = printAction;
           this._eventType = (isPrintEvent) ? PrintDocumentEventType.BeginPrintPage : PrintDocumentEventType.EndPrintPage;
           this._currentPage = index;
           this._totalPages = pages;
           this._cancel = cancel;
           this._sheetIndex = sheetIndex;
       }
   }    
}
