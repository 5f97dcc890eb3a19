/*
 * Keeps the last number that passed validation in a private decimal, shows it in a NumericUpDown
 * with an optional suffix, and undoes typed text that is not accepted. Each edit goes through
 * OnTextBoxTextChanged to SetValue. Accepted text is copied into Value, and other text is replaced
 * by the snapshot taken on the last key press. On validation the suffix is stripped, the text is
 * parsed again, and the display is either restored or given its suffix before Value is synced.
 * Range and whole-number failures raise NumericUpDownExError, while unparsable text raises
 * nothing.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    class NumericUpDownEx : NumericUpDown
    {
        #region [Member Variables]

        /// <summary>
        /// Last value SetValue accepted and the source of all display text built by _GetPrefix; it
        /// stays at -10 until a value is accepted.
        /// </summary>
        decimal _AcceptedValue = -10;

        NumericUpDownExErrorEventHandler NumericUpDownExErrorEvent;

        /// <summary>
        /// Text to restore when an edit is rejected, captured on each key press and after each
        /// accepted change.
        /// </summary>
        string _LastGood;
        TextBox _NumericUpDownTextBox;
        /// <summary>
        /// Caret position and selection saved together with _LastGood, so a revert puts the caret
        /// back where it was.
        /// </summary>
        int _SelectionStart;
        int _SelectionLength;

        #endregion

        public event NumericUpDownExErrorEventHandler NumericUpDownExError
        {
            add
            {
                NumericUpDownExErrorEventHandler handler;
                NumericUpDownExErrorEventHandler oldHandler;
                // Lock-free add that retries until CompareExchange finds the field unchanged, so
                // concurrent subscribers are not lost.
                do
                {
                    oldHandler = NumericUpDownExErrorEvent;
                    NumericUpDownExErrorEventHandler newHandler = (NumericUpDownExErrorEventHandler)System.Delegate.Combine(oldHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<NumericUpDownExErrorEventHandler>(ref NumericUpDownExErrorEvent, newHandler, oldHandler);
                } while (handler != (object)oldHandler);
            }

            remove
            {
                NumericUpDownExErrorEventHandler handler;
                NumericUpDownExErrorEventHandler oldHandler;
                // Same retry loop as add, using Delegate.Remove.
                do
                {
                    oldHandler = NumericUpDownExErrorEvent;
                    NumericUpDownExErrorEventHandler newHandler = (NumericUpDownExErrorEventHandler)System.Delegate.Remove(oldHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<NumericUpDownExErrorEventHandler>(ref NumericUpDownExErrorEvent, newHandler, oldHandler);
                } while (handler != (object)oldHandler);
            }
        }

        void OnNumericUpDownExError(ErrorType value)
        {
            if (null != NumericUpDownExErrorEvent)
            {
                NumericUpDownExErrorEvent(this, new NumericUpDownExErrorEventArgs(value));
            }
        }



        /// <summary>
        /// True while the control writes its own text, so OnTextBoxTextChanged does not parse that
        /// text again.
        /// </summary>
        bool _IsSettingText;
        string _Suffix;
        public string Suffix
        {
            // A null suffix reads as empty, so _StripSuffix and the EndsWith checks work when no
            // suffix was set.
            get { return (_Suffix == null) ? string.Empty : _Suffix; }
            set { 
                _IsSettingText = true;
                _Suffix = value;
                _IsSettingText = false;
            }
        }
        public override string Text
        {
            get { return base.Text; }
            set
            {
                SetValue(value);
                // Saves the flag and restores it afterwards instead of clearing it, so an outer
                // guarded write keeps its guard.
                bool isSettingText = _IsSettingText;
                _IsSettingText = true;
                // Shows _AcceptedValue, not the raw argument, so a value that SetValue rejects leaves the
                // previously accepted number on display.
                base.Text = _GetPrefix + _Suffix;
                _IsSettingText = isSettingText;
            }
        }

        public override void  UpButton()
        {
            base.UpButton();
            AfterIncrementDecrement();
        }
        public override void DownButton()
        {
            base.DownButton();
            AfterIncrementDecrement();
        }
        /// <summary>
        /// Rebuilds the text from _AcceptedValue plus the suffix and selects all of it, so the next
        /// keystroke replaces the whole entry.
        /// </summary>
        void AfterIncrementDecrement()
        {
            _IsSettingText = true;
            base.Text = _GetPrefix + _Suffix;
            NumericUpDownTextBox.SelectAll();
            _IsSettingText = false;
        }

        bool _IsIntegral;
        public bool IsIntegral
        {
            get { return _IsIntegral; }
            set { _IsIntegral = value; }
        }
        /// <summary>
        /// Integral mode casts to int, so 7.0 shows as "7"; otherwise the decimal's own formatting
        /// keeps its scale, so 2.50 shows as "2.50".
        /// </summary>
        string _GetPrefix
        {
            get
            {
                if (_IsIntegral)
                {
                    return (int)_AcceptedValue + "";
                } 
                return _AcceptedValue +"";
            }
        }

        /// <summary>
        /// Removes the suffix once, and only from the end, so "5 px" with suffix " px" becomes "5";
        /// text without the suffix is returned unchanged.
        /// </summary>
        string _StripSuffix(string value)
        {
            if (value.EndsWith(Suffix)) value = value.Substring(0, value.Length - Suffix.Length);

            return value;
        }


        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            string newText = _StripSuffix(this.Text);

            // Rejected text is replaced by the last accepted value with its suffix.
            if (!SetValue(newText))
            {
                _IsSettingText = true;
                base.Text = _GetPrefix +_Suffix;
                _IsSettingText = false;
            }
            else if (!this.Text.EndsWith(Suffix))
            {
                // Accepted text that lacks the suffix gets it appended; in integral mode any
                // trailing non-digit characters are trimmed first, so "12." becomes "12" plus the
                // suffix.
                _IsSettingText = true;
                newText = this.Text;
                if (_IsIntegral)
                {
                    int i = newText.Length - 1;
                    while (i >= 0 && !char.IsDigit(newText[i]))
                    {
                        i--;
                    }
                    newText = newText.Substring(0, i + 1);
                }
                base.Text = newText +_Suffix;
                _IsSettingText = false;
            }
            // Snapshot taken after the text has its final form.
            _LastGood = this.Text;
            // Syncs the base Value with _AcceptedValue only after validation, so Value never holds a
            // rejected entry.
            this.Value = _AcceptedValue;
            base.OnValidating(e);
        }

        protected override void OnTextBoxTextChanged(object source, EventArgs e)
        {
            // Ignores changes the control made itself.
            if (_IsSettingText) return;

            // On acceptance, saves the caret, pushes the value into Value, then writes _LastGood
            // back and restores the caret, so the text stays exactly as the user typed it.
            if (SetValue(this.Text))
            {
                _LastGood = this.Text;
                bool isSettingText = _IsSettingText;
                _IsSettingText = true;
                _SelectionStart = NumericUpDownTextBox.SelectionStart;
                _SelectionLength = NumericUpDownTextBox.SelectionLength;
                this.Value = _AcceptedValue;
                base.Text = _LastGood;
                NumericUpDownTextBox.SelectionStart = _SelectionStart;
                NumericUpDownTextBox.SelectionLength = _SelectionLength;
                _IsSettingText = isSettingText;
                return;
            }


            // Empty text and a lone negative sign are left in place as partial entries; any other
            // rejected text reverts to the pre-keystroke snapshot.
            if (!string.IsNullOrEmpty(this.Text) && this.Text != CultureInfo.CurrentCulture.NumberFormat.NegativeSign)
            {
                _IsSettingText = true;
                base.Text = _LastGood;
                NumericUpDownTextBox.SelectionStart = _SelectionStart;
                NumericUpDownTextBox.SelectionLength = _SelectionLength;
                _IsSettingText = false;
            }
        }

        /// <summary>
        /// Looks up the inner edit box once as the second child control; the result is null if
        /// there are fewer than two children or that child is not a TextBox.
        /// </summary>
        TextBox NumericUpDownTextBox
        {
            get
            {
                if (_NumericUpDownTextBox == null)
                {
                    _NumericUpDownTextBox = this.Controls.Count >= 2 ? Controls[1] as TextBox : null;
                }

                return _NumericUpDownTextBox;
            }
        }
        /// <summary>
        /// Captures text and selection before the key is processed, so a rejected edit can be
        /// rolled back to this state.
        /// </summary>
        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            _LastGood = this.Text;
            _SelectionStart = NumericUpDownTextBox.SelectionStart;
            _SelectionLength = NumericUpDownTextBox.SelectionLength;
            base.OnTextBoxKeyPress(source, e);
        }

        /// <summary>
        /// Parses with the current culture after stripping the suffix and returns true only when
        /// _AcceptedValue was updated. For example, with Minimum 0 and Maximum 100, "150" raises
        /// GreaterThanMaximum and returns false, while unparsable text returns false without
        /// raising an event.
        /// </summary>
        protected bool SetValue(string value)
        {
            bool valueIsSet = false;
            string strippedValue = _StripSuffix(value);
            decimal tmpValue = 0.0m;
            tmpValue =0;
            
            if (decimal.TryParse(strippedValue, out tmpValue))
            {
                // In integral mode, 2.0 passes because it equals its truncation; 2.5 raises
                // MustBeInteger and leaves _AcceptedValue as it was.
                if (!_IsIntegral || tmpValue == Math.Truncate(tmpValue))
                {
                    if (tmpValue < this.Minimum)
                    {
                        OnNumericUpDownExError(ErrorType.LessThanMinimum);
                    }
                    else if (tmpValue > this.Maximum)
                    {
                        OnNumericUpDownExError(ErrorType.GreaterThanMaximum);
                    }
                    else
                    {
                        _AcceptedValue = tmpValue;
                        valueIsSet = true;
                    }
                }
                else
                {
                    OnNumericUpDownExError(ErrorType.MustBeInteger);
                }
            }

            return valueIsSet;
        }
        /// <summary>
        /// Clamps into [Minimum, Maximum]; for example, -5 with Minimum 0 becomes 0.
        /// </summary>
        decimal _EnforceRange(decimal newValue)
        {
            if (newValue < this.Minimum)
            {
                newValue = this.Minimum;
            }
            if (newValue > this.Maximum)
            {
                newValue = this.Maximum;
            }

            return newValue;
        }

        /// <summary>
        /// Tells the handler which rule rejected the entered value.
        /// </summary>
        public class NumericUpDownExErrorEventArgs : EventArgs
        {
            ErrorType _ErrorType;
            public NumericUpDownExErrorEventArgs(ErrorType errorType)
            {
                _ErrorType = errorType;
            }

            public ErrorType ErrorType
            {
                get { return _ErrorType; }
            }
        }

        public delegate void NumericUpDownExErrorEventHandler(object sender, NumericUpDownExErrorEventArgs e);
        /// <summary>
        /// One value for each rejection reason that SetValue reports.
        /// </summary>
        public enum ErrorType
        {
            MustBeInteger, GreaterThanMaximum, LessThanMinimum
        }
    }
}
