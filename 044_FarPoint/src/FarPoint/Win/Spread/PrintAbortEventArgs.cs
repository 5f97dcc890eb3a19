namespace FarPoint.Win.Spread
{
   using System;

   /// <summary>
   /// Represents the event data for the PrintAbort event. 
   /// </summary>
   public class PrintAbortEventArgs : EventArgs
   {
      private SpreadView _view;
      /// <summary>
      /// Abort has a plain setter, unlike Cancel in PrintDocumentEventArgs. A later handler can
      /// clear an abort set by an earlier one.
      /// </summary>
      private bool _abort;

      /// <summary>
      /// Creates a new instance of the PrintAbortEventArgs class that allows you to abort a print operation. This class is used to provide the parameter for the PrintAbort event in the SpreadView class.
      /// </summary>
      public PrintAbortEventArgs(SpreadView view, bool abort)
      {
         // The view is stored here but no property on this class exposes it.
         this._view = view;
         this._abort = abort;
      }

      /// <summary>
      /// Gets or sets if the print operation is aborted before completion.
      /// </summary>
      /// <value><b>true</b> if the operation is aborted; otherwise, <b>false</b>. The default is <b>false</b>.</value>
      public bool Abort
      {
         get { return this._abort; }
         set { this._abort = value; }
      }
   }
}
