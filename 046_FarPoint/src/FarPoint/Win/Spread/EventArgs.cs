/*
 * Defines the argument objects that the spreadsheet control passes to handlers for paste,
 * auto-scroll, top-row and left-column changes, block drag-drop and drag-fill, drag-move, cell
 * advance and child-view creation. Most values are set once in a constructor and exposed through
 * read-only properties. The before-the-fact variants add writable members such as Cancel, Handled,
 * Action, DataOnly or MoveContent that a handler may change. The matching completed variants carry
 * the same coordinates without those switches. Blocks are described by begin and end row and
 * column indexes rather than by a rectangle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
   /// <summary>
   /// Holds the state of a paste before it is applied. Handled starts false. TargetObject and
   /// CellRange stay unset until code in this assembly assigns them through their internal setters,
   /// so a handler must allow for them being empty.
   /// </summary>
   public class ClipboardPastingEventArgs : EventArgs
   {
      bool _handled = false;
      object targetObject;
      CellRange _range;
      /// <summary>
      /// Stays Unknown when the parameterless constructor is used; only the one-argument
      /// constructor records a real behavior.
      /// </summary>
      ClipboardBehavior behavior = ClipboardBehavior.Unknown;

      public ClipboardPastingEventArgs()
      {
      }

      /// <summary>
      /// Chains to the parameterless constructor first, then replaces the Unknown default with the
      /// given behavior.
      /// </summary>
      public ClipboardPastingEventArgs(ClipboardBehavior behavior) : this()
      {
         this.behavior = behavior;
      }

      /// <summary>
      /// Gets the clipboard behavior state, which indicates the how to paste the clipboard data to the spread.
      /// </summary>
      public ClipboardBehavior Behavior
      {
         get { return behavior; }
      }

      /// <summary>
      /// Gets or sets if the paste action is Handled.
      /// </summary>
      public bool Handled
      {
         get { return _handled; }
         set { _handled = value; }
      }

      /// <summary>
      /// Gets the target where the paste action is happend.
      /// </summary>
      public object TargetObject
      {
         get { return targetObject; }
         // Handlers can read the target, but only code inside this assembly can assign it.
         internal set { targetObject = value; }
      }

      /// <summary>
      /// Gets the range where the paste action is happend.
      /// </summary>
      public CellRange CellRange
      {
         get { return _range; }
         internal set { _range = value; }
      }
   }

   /// <summary>
   /// Snapshot of a finished paste: the sheet, the paste option used, the affected range and the
   /// clipboard data object. All four are fixed at construction and have no setters.
   /// </summary>
   public class ClipboardPastedEventArgs : EventArgs
   {
      SheetView _sheetView;
      ClipboardPasteOptions _pasteOption;
      CellRange _cellRange;
      IDataObject _dataObject;

      public ClipboardPastedEventArgs(SheetView sheetView, ClipboardPasteOptions pasteOption, CellRange cellRange, IDataObject dataObject)
      {
         _sheetView = sheetView;
         _pasteOption = pasteOption;
         _cellRange = cellRange;
         _dataObject = dataObject;
      }

      public SheetView SheetView
      {
         get { return _sheetView; }
      }

      public ClipboardPasteOptions PasteOption
      {
         get { return _pasteOption; }
      }

      public CellRange CellRange
      {
         get { return _cellRange; }
      }

      public IDataObject DataObject
      {
         get { return _dataObject; }
      }
   }

   /// <summary>
   /// Inherits from CancelEventArgs, so it carries a Cancel flag that starts false and a handler
   /// may set. The other values describe the proposed scroll on both axes at once and are
   /// read-only.
   /// </summary>
   public class SheetAutoScrollingEventArg : CancelEventArgs
   {
      int _topRow;
      int _newTopRow;
      int _rowViewportIndex;
      int _lefColumn;
      int _newLefColumn;
      int _columnViewportIndex;

      /// <summary>
      /// Parameters come in two groups: current top row, new top row and row viewport index, then
      /// current left column, new left column and column viewport index. A vertical scroll from row
      /// 10 to row 13 in viewport 0, with the left column unchanged at 2, would be passed as (10,
      /// 13, 0, 2, 2, 0).
      /// </summary>
      public SheetAutoScrollingEventArg(int topRow, int newTopRow, int rowViewportIndex, int lefColumn, int newLefColumn, int columnViewportIndex)
      {
         _topRow = topRow;
         _newTopRow = newTopRow;
         _rowViewportIndex = rowViewportIndex;
         _lefColumn = lefColumn;
         _newLefColumn = newLefColumn;
         _columnViewportIndex = columnViewportIndex;
      }

      public int TopRow
      {
         get
         {
            return _topRow;
         }
      }

      public int NewTopRow
      {
         get
         {
            return _newTopRow;
         }
      }

      public int LefColumn
      {
         get
         {
            return _lefColumn;
         }
      }

      public int NewLefColumn
      {
         get
         {
            return _newLefColumn;
         }
      }

      public int ColumnViewportIndex
      {
         get
         {
            return _columnViewportIndex;
         }
      }

      public int RowViewportIndex
      {
         get
         {
            return _rowViewportIndex;
         }
      }
   }

   /// <summary>
   /// Records a change of the first visible row in the row viewport given by RowViewportIndex, as
   /// an old and a new row index. All values are read-only.
   /// </summary>
   public class TopChangeEventArgs : EventArgs
   {
      SpreadView _view;
      int _oldTop;
      int _newTop;
      int _rowViewportIndex;

      public TopChangeEventArgs(SpreadView view, int oldTop, int newTop, int rowViewportIndex)
      {
         _view = view;
         _oldTop = oldTop;
         _newTop = newTop;
         _rowViewportIndex = rowViewportIndex;
      }

      public int OldTop
      {
         get
         {
            return _oldTop;
         }
      }

      public int NewTop
      {
         get
         {
            return _newTop;
         }
      }

      public int RowViewportIndex
      {
         get
         {
            return _rowViewportIndex;
         }
      }
   }

   /// <summary>
   /// Column counterpart of TopChangeEventArgs: an old and a new left column for the column
   /// viewport given by ColumnViewportIndex, all read-only.
   /// </summary>
   public class LeftChangeEventArgs : EventArgs
   {
      SpreadView _view;
      int _oldLeft;
      int _newLeft;
      int _columnViewportIndex;

      public LeftChangeEventArgs(SpreadView view, int oldLeft, int newLeft, int columnViewportIndex)
      {
         _view = view;
         _oldLeft = oldLeft;
         _newLeft = newLeft;
         _columnViewportIndex = columnViewportIndex;
      }

      public int OldLeft
      {
         get
         {
            return _oldLeft;
         }
      }

      public int NewLeft
      {
         get
         {
            return _newLeft;
         }
      }

      public int ColumnViewportIndex
      {
         get
         {
            return _columnViewportIndex;
         }
      }
   }

   /// <summary>
   /// Describes a block drag-drop before it is performed: a source block, a destination block and
   /// an Overwrite flag, all read-only. A handler may change Action, Cancel and DataOnly.
   /// </summary>
   public class DragDropBlockEventArgs : EventArgs
   {
      SpreadView _view;
      int _rowBegin;
      int _rowEnd;
      int _columnBegin;
      int _columnEnd;
      int _destRowBegin;
      int _destColumnBegin;
      int _destRowEnd;
      int _destColumnEnd;

      bool _overwrite;
      /// <summary>
      /// The initializer of 1 is replaced by both constructors, which store the caller's value as
      /// given. The 0 to 1 limit applies only when Action is assigned through its setter.
      /// </summary>
      int _action = 1;
      bool _bCancel;
      bool _dataOnly;

      /// <summary>
      /// Arguments alternate row and column for each corner (rowBegin, columnBegin, rowEnd,
      /// columnEnd), which differs from the field order. A source block from row 2, column 5 to row
      /// 4, column 7 is passed as 2, 5, 4, 7, and the destination corners follow the same pattern.
      /// This overload leaves Cancel false.
      /// </summary>
      public DragDropBlockEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd,
                                      int destRowBegin, int destColumnBegin, int destRowEnd, int destColumnEnd, bool overwrite,
                                          int action, bool dataOnly)
      {
         _view = view;
         _rowBegin = rowBegin;
         _rowEnd = rowEnd;
         _columnBegin = columnBegin;
         _columnEnd = columnEnd;
         _destRowBegin = destRowBegin;
         _destRowEnd = destRowEnd;
         _destColumnBegin = destColumnBegin;
         _destColumnEnd = destColumnEnd;
         _overwrite = overwrite;
         _action = action;
         _dataOnly = dataOnly;
      }
      /// <summary>
      /// Same as the other overload, but it also sets the initial Cancel value, so the event can
      /// start out cancelled while a handler can still set it back to false.
      /// </summary>
      public DragDropBlockEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd,
                                      int destRowBegin, int destColumnBegin, int destRowEnd, int destColumnEnd, bool overwrite,
                                          int action, bool dataOnly, bool cancel)
      {
         _view = view;
         _rowBegin = rowBegin;
         _rowEnd = rowEnd;
         _columnBegin = columnBegin;
         _columnEnd = columnEnd;
         _destRowBegin = destRowBegin;
         _destRowEnd = destRowEnd;
         _destColumnBegin = destColumnBegin;
         _destColumnEnd = destColumnEnd;
         _overwrite = overwrite;
         _action = action;
         _dataOnly = dataOnly;
         _bCancel = cancel;
      }

      public int RowBegin
      {
         get { return _rowBegin; }
      }

      public int RowEnd
      {
         get { return _rowEnd; }
      }

      public int ColumnBegin
      {
         get { return _columnBegin; }
      }

      public int ColumnEnd
      {
         get { return _columnEnd; }
      }

      public int DestinationRowBegin
      {
         get { return _destRowBegin; }
      }

      public int DestinationRowEnd
      {
         get { return _destRowEnd; }
      }

      public int DestinationColumnBegin
      {
         get { return _destColumnBegin; }
      }

      public int DestinationColumnEnd
      {
         get { return _destColumnEnd; }
      }

      public bool Overwrite
      {
         get { return _overwrite; }
      }

      public int Action
      {
         get { return _action; }
         set
         {
            // Values outside 0 to 1 are dropped without error: assigning 2 or -1 leaves the
            // previous Action in place.
            if (value >= 0 && value <= 1)
               _action = value;
         }
      }

      public bool Cancel
      {
         get { return _bCancel; }
         set { _bCancel = value; }
      }

      public bool DataOnly
      {
         get { return _dataOnly; }
         set { _dataOnly = value; }
      }
   }

   /// <summary>
   /// Describes a drag-fill before it is performed. The source block, NumberToCopy and Direction
   /// are read-only, while a handler may change DataOnly and Cancel.
   /// </summary>
   public class DragFillBlockEventArgs : EventArgs
   {
      SpreadView _view;
      int _rowBegin;
      int _rowEnd;
      int _columnBegin;
      int _columnEnd;
      int _numToCopy;
      FillDirection _direction;

      bool _dataOnly = true;
      bool _bCancel;

      /// <summary>
      /// Uses the same alternating row and column argument order as DragDropBlockEventArgs. Both
      /// overloads replace the true initializer of DataOnly with the dataOnly argument, and this
      /// one leaves Cancel false.
      /// </summary>
      public DragFillBlockEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd,
                         int columnEnd, int numberToCopy, FillDirection direction, bool dataOnly)
      {
         _view = view;
         _rowBegin = rowBegin;
         _rowEnd = rowEnd;
         _columnBegin = columnBegin;
         _columnEnd = columnEnd;
         _numToCopy = numberToCopy;
         _direction = direction;
         _dataOnly = dataOnly;
      }
      /// <summary>
      /// Adds an initial Cancel value to the other overload.
      /// </summary>
      public DragFillBlockEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd,
                         int columnEnd, int numberToCopy, FillDirection direction, bool dataOnly, bool cancel)
      {
         _view = view;
         _rowBegin = rowBegin;
         _rowEnd = rowEnd;
         _columnBegin = columnBegin;
         _columnEnd = columnEnd;
         _numToCopy = numberToCopy;
         _direction = direction;
         _dataOnly = dataOnly;
         _bCancel = cancel;
      }

      public int RowBegin
      {
         get { return _rowBegin; }
      }

      public int RowEnd
      {
         get { return _rowEnd; }
      }

      public int ColumnBegin
      {
         get { return _columnBegin; }
      }

      public int ColumnEnd
      {
         get { return _columnEnd; }
      }

      public int NumberToCopy
      {
         get { return _numToCopy; }
      }

      public FillDirection Direction
      {
         get { return _direction; }
      }

      public bool DataOnly
      {
         get { return _dataOnly; }
         set { _dataOnly = value; }
      }

      public bool Cancel
      {
         get { return _bCancel; }
         set { _bCancel = value; }
      }
   }

   /// <summary>
   /// Read-only record of a finished drag-drop. It carries the same source, destination, Overwrite,
   /// Action and DataOnly values as DragDropBlockEventArgs but no Cancel. Action is stored as
   /// given, with no 0 to 1 limit.
   /// </summary>
   public class DragDropBlockCompletedEventArgs : EventArgs
   {
      SpreadView _view;
      int _rowBegin;
      int _rowEnd;
      int _columnBegin;
      int _columnEnd;
      int _destRowBegin;
      int _destColumnBegin;
      int _destRowEnd;
      int _destColumnEnd;

      bool _overwrite;
      int _action;

      bool _dataOnly;

      /// <summary>
      /// Arguments follow the same alternating row and column order as DragDropBlockEventArgs.
      /// </summary>
      public DragDropBlockCompletedEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd, int columnEnd,
                                       int destRowBegin, int destColumnBegin, int destRowEnd, int destColumnEnd, bool overwrite,
                                           int action, bool dataOnly)
      {
         _view = view;
         _rowBegin = rowBegin;
         _rowEnd = rowEnd;
         _columnBegin = columnBegin;
         _columnEnd = columnEnd;
         _destRowBegin = destRowBegin;
         _destRowEnd = destRowEnd;
         _destColumnBegin = destColumnBegin;
         _destColumnEnd = destColumnEnd;
         _overwrite = overwrite;
         _action = action;
         _dataOnly = dataOnly;
      }

      public int RowBegin
      {
         get { return _rowBegin; }
      }

      public int RowEnd
      {
         get { return _rowEnd; }
      }

      public int ColumnBegin
      {
         get { return _columnBegin; }
      }

      public int ColumnEnd
      {
         get { return _columnEnd; }
      }

      public int DestinationRowBegin
      {
         get { return _destRowBegin; }
      }

      public int DestinationRowEnd
      {
         get { return _destRowEnd; }
      }

      public int DestinationColumnBegin
      {
         get { return _destColumnBegin; }
      }

      public int DestinationColumnEnd
      {
         get { return _destColumnEnd; }
      }

      public bool Overwrite
      {
         get { return _overwrite; }
      }

      public int Action
      {
         get { return _action; }
      }

      public bool DataOnly
      {
         get { return _dataOnly; }
      }
   }

   /// <summary>
   /// Read-only record of a finished drag-fill, carrying the same block, count, direction and
   /// DataOnly values as DragFillBlockEventArgs without Cancel.
   /// </summary>
   public class DragFillBlockCompletedEventArgs : EventArgs
   {
      SpreadView _view;
      int _rowBegin;
      int _rowEnd;
      int _columnBegin;
      int _columnEnd;
      int _numToCopy;
      FillDirection _direction;

      bool _dataOnly;

      public DragFillBlockCompletedEventArgs(SpreadView view, int rowBegin, int columnBegin, int rowEnd,
                             int columnEnd, int numberToCopy, FillDirection direction, bool dataOnly)
      {
         _view = view;
         _rowBegin = rowBegin;
         _rowEnd = rowEnd;
         _columnBegin = columnBegin;
         _columnEnd = columnEnd;
         _numToCopy = numberToCopy;
         _direction = direction;
         _dataOnly = dataOnly;
      }

      public int RowBegin
      {
         get { return _rowBegin; }
      }

      public int RowEnd
      {
         get { return _rowEnd; }
      }

      public int ColumnBegin
      {
         get { return _columnBegin; }
      }

      public int ColumnEnd
      {
         get { return _columnEnd; }
      }

      public int NumberToCopy
      {
         get { return _numToCopy; }
      }

      public FillDirection Direction
      {
         get { return _direction; }
      }

      public bool DataOnly
      {
         get { return _dataOnly; }
      }
   }

   /// <summary>
   /// Describes a pending drag-move of Count items starting at Index. View, Index and Count are
   /// fixed, while a handler may change MoveContent or set Cancel.
   /// </summary>
   public class DragMoveEventArgs : EventArgs
   {
      SpreadView _view;
      int _index;
      bool _moveContent;
      bool _bCancel;
      int _count;

      /// <summary>
      /// Single-item overload: it chains to the main constructor with a count of 1.
      /// </summary>
      public DragMoveEventArgs(SpreadView view, int index, bool moveContent, bool cancel)
         : this(view, index, 1, moveContent, cancel)
      { }

      public DragMoveEventArgs(SpreadView view, int index, int count, bool moveContent, bool cancel)
      {
         _view = view;
         _index = index;
         _moveContent = moveContent;
         _bCancel = cancel;
         _count = count;
      }

      public SpreadView View { get { return _view; } }

      public int Index { get { return _index; } }

      public int Count { get { return _count; } }

      public bool MoveContent
      {
         get { return _moveContent; }
         set { _moveContent = value; }
      }

      public bool Cancel
      {
         get { return _bCancel; }
         set { _bCancel = value; }
      }
   }

   /// <summary>
   /// Read-only record of a finished drag-move of Count items from FromIndex to ToIndex. It also
   /// serves as the base of DragMoveCompletingEventArgs.
   /// </summary>
   public class DragMoveCompletedEventArgs : EventArgs
   {
      SpreadView _view;
      int _fromIndex;
      int _toIndex;
      int _count;

      public int Count { get { return _count; } }

      /// <summary>
      /// The argument order puts count between the two indexes, so moving two items from index 3 to
      /// index 8 is passed as (view, 3, 2, 8).
      /// </summary>
      public DragMoveCompletedEventArgs(SpreadView view, int fromIndex, int count, int toIndex)
      {
         _view = view;
         _fromIndex = fromIndex;
         _toIndex = toIndex;
         _count = count;
      }

      /// <summary>
      /// Chains with a count of 1, so (view, 3, 8) is equivalent to (view, 3, 1, 8).
      /// </summary>
      public DragMoveCompletedEventArgs(SpreadView view, int fromIndex, int toIndex)
         : this(view, fromIndex, 1, toIndex)
      { }

      public SpreadView View
      {
         get { return _view; }
      }

      public int FromIndex
      {
         get { return _fromIndex; }
      }

      public int ToIndex
      {
         get { return _toIndex; }
      }
   }

   /// <summary>
   /// Adds a writable Cancel flag, which starts false, to the completed-move values, so a handler
   /// can set it while reading the same from, to and count values.
   /// </summary>
   public class DragMoveCompletingEventArgs : DragMoveCompletedEventArgs
   {
      bool _bCancel;

      public bool Cancel
      {
         get { return _bCancel; }
         set { _bCancel = value; }
      }

      /// <summary>
      /// Passes its arguments straight to the base constructor. The three-argument overload below
      /// chains here with a count of 1.
      /// </summary>
      public DragMoveCompletingEventArgs(SpreadView view, int fromIndex, int count, int toIndex)
         : base(view, fromIndex, count, toIndex)
      { }

      public DragMoveCompletingEventArgs(SpreadView view, int fromIndex, int toIndex)
         : this(view, fromIndex, 1, toIndex)
      { }
   }

   /// <summary>
   /// Reports an advance request whose AdvanceNext value is fixed at construction, together with a
   /// Cancel flag that a handler can set.
   /// </summary>
   public class AdvanceEventArgs : EventArgs
   {
      SpreadView _view;
      bool _advance;
      /// <summary>
      /// Cancel starts true, unlike every other Cancel flag in this file, so the event reports
      /// cancelled unless a handler sets it to false.
      /// </summary>
      bool _bCancel = true;

      public AdvanceEventArgs(SpreadView view, bool advanceNext)
      {
         _view = view;
         _advance = advanceNext;
      }

      public bool AdvanceNext
      {
         get { return _advance; }
      }

      public bool Cancel
      {
         get { return _bCancel; }
         set { _bCancel = value; }
      }
   }

   /// <summary>
   /// Delivers the newly created child sheet through the SheetView property. The value is fixed at
   /// construction.
   /// </summary>
   public class ChildViewCreatedEventArgs : EventArgs
   {
      SheetView _child;

      public ChildViewCreatedEventArgs(SheetView sheet)
      {
         _child = sheet;
      }

      public SheetView SheetView
      {
         get { return _child; }
      }
   }
}
