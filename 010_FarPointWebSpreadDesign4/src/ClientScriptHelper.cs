/*
 * Holds the values that client-side events pass into server code, plus a ScriptManager that hands
 * out one ClientScriptObject built over a root Node. Each event-args class takes its values in its
 * constructor and exposes them through getters. Only ClientEditStoppedEventArgs lets its value be
 * replaced afterwards. ClientSelectionChangedEventArgs can also be made straight from a Range
 * through an implicit conversion.
 */
using System;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Design4 
{
    internal class ScriptManager
    {
        private readonly Node _root;
        private ClientScriptObject _windowExternal;

        public ClientScriptObject WindowExternal
        {
            get
            {
                // The object is created on the first read and reused after that, so every caller
                // of WindowExternal shares one instance, built over the root given to the
                // constructor.
                if (_windowExternal == null)
                {
                    _windowExternal = new ClientScriptObject(_root);
                }
                return _windowExternal;
            }
        }

        public ScriptManager(Node root)
        {
            _root = root;
        }

        public void Initialize()
        {
        }
    }

    internal class ClientSelectionChangedEventArgs : EventArgs
    {
        private readonly Range _range;

        public ClientSelectionChangedEventArgs(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// Lets a Range be passed or returned wherever these args are expected, for example when
        /// raising a selection event with the range itself.
        /// </summary>
        public static implicit operator ClientSelectionChangedEventArgs(Range range)
        {
            return new ClientSelectionChangedEventArgs(range);
        }

        public Range Range
        {
            get { return _range; }
        }
    }

    internal class ClientCallBackEventArgs : EventArgs
    {
        private readonly string _command;
        public string Command {
            get { return _command ; }
        }
             
        public ClientCallBackEventArgs(string command)
        {
            _command = command;
        }
    }

    internal class ClientActiveCellChangedEventArgs : EventArgs
    {
        private readonly string _cmdId;
        private readonly int _row;
        private readonly int _col;
        private readonly int _clientCol;
        private readonly int _clientRow;

        /// <summary>
        /// The arguments come in the order client row, client column, row, column. All four are
        /// ints, so passing them in the wrong order still compiles.
        /// </summary>
        public ClientActiveCellChangedEventArgs(string cmdId, int clientRow, int clientCol, int row, int col)    {
            _cmdId = cmdId;
            _clientRow = clientRow;
            _clientCol = clientCol;
            _row = row;
            _col = col;
        }

        public string CmdId
        {
            get { return _cmdId; }
        }

        public int ClientRow
        {
            get { return _clientRow; }
        }

        public int ClientCol
        {
            get { return _clientCol; }
        }

        public int Row
        {
            get { return _row; }
        }

        public int Col
        {
            get { return _col; }
        }
    }
    
    internal class ClientEditStartEventArgs : EventArgs
    {
        private bool _hasValidator;
        
        public bool HasValidator
        {
            get { return _hasValidator; }
        }

        public ClientEditStartEventArgs(bool hasValidator)
        {
            _hasValidator = hasValidator;
        }
    }

    internal class ClientEditStoppedEventArgs : EventArgs
    {
        private object _cell;

        public object Cell
        {
            get { return _cell; }
            // Unlike the other args classes, the cell can still be set, so code that receives
            // these args can replace it after construction.
            set { _cell = value;  }
        }

        public ClientEditStoppedEventArgs(object cell)
        {
            _cell = cell;
        }
    }
}
