using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An initial handler handling the key press event when a cell has the focus.
    /// </summary>
    public class DialogCharEventArgs : EventArgs
    {
        /// <summary>
        /// Handled arrives saying whether the first handler already took the character, and a later
        /// handler can change it.
        /// </summary>
        private char _charCode;
        private bool _handled;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogCharEventArgs"/>class.
        /// </summary>
        /// <param name="charCode">char code.</param>
        /// <param name="handled">Whether the message was handled in the initial handler.</param>
        public DialogCharEventArgs(char charCode, bool handled)
        {
            this._charCode = charCode;
            this._handled = handled;
        }

        /// <summary>
        /// Returns the CharCode attached to the event
        /// </summary>
        public char CharCode
        {
            get
            {
                return _charCode;
            }
        }

        /// <summary>
        /// Gets or sets whether the event is handled in the initial handler and should not perform
        /// the event in the following handler.
        /// </summary>
        public bool Handled
        {
            get
            {
                return _handled;
            }
            set
            {
                _handled = value;
            }
        }
    }


    /// <summary>
    /// An initial handler handling the key press event when a cell has the focus.
    /// </summary>
    public class DialogKeyEventArgs : EventArgs
    {
        /// <summary>
        /// KeyData carries the key code and modifier bits together, and the properties below split
        /// them with the Keys masks.
        /// </summary>
        private Keys _keyData;
        private bool _handled;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogKeyEventArgs"/>class.
        /// </summary>
        /// <param name="keyData">Key data.</param>
        /// <param name="handled">Whether the message is handled in the initial handler.</param>
        public DialogKeyEventArgs(Keys keyData, bool handled)
        {
            this._keyData = keyData;
            this._handled = handled;
        }

        /// <summary>
        /// Returns the KeyData attached to the event
        /// </summary>
        public Keys KeyData
        {
            get
            {
                return _keyData;
            }
        }


        /// <summary>
        /// Returns virtual key code.
        /// </summary>
        public Keys KeyCode
        {
            get
            {
                // Example: Control | Shift | A gives KeyCode A and Modifiers Control | Shift.
                // Control and Shift are true and Alt is false.
                return _keyData & Keys.KeyCode;
            }
        }

        /// <summary>
        /// Returns modifier keys.
        /// </summary>
        public Keys Modifiers
        {
            get
            {
                return _keyData & Keys.Modifiers;
            }
        }

        /// <summary>
        /// Gets a bool value indicating whether the ALT key is pressed.
        /// </summary>
        public bool Alt
        {
            get
            {
                // Masks and compares against the flag itself, so the test holds whatever other key
                // or modifier bits are set.
                return (_keyData & Keys.Alt) == Keys.Alt;
            }
        }

        /// <summary>
        /// Gets a bool value indicating whether the CTRL key is pressed.
        /// </summary>
        public bool Control
        {
            get
            {
                return (_keyData & Keys.Control) == Keys.Control;
            }
        }

        /// <summary>
        /// Gets a bool value indicating whether the SHIFT key is pressed.
        /// </summary>
        public bool Shift
        {
            get
            {
                return (_keyData & Keys.Shift) == Keys.Shift;
            }
        }

        /// <summary>
        /// Gets or sets whether the event is handled in the initial handler and should not perform
        /// the event in the following handler.
        /// </summary>
        public bool Handled
        {
            get
            {
                return _handled;
            }
            set
            {
                _handled = value;
            }
        }
    }

}
