/*
 * Drives status and progress reporting on the main window's status strip for code that may run on
 * any thread: every control change goes through OnWindowThread, which posts it when called from
 * another thread and runs it at once otherwise. A run calls Begin, which clears the cancel flag
 * and shows the bar, then SetParameters, EnableCancel and position updates, and finally End, which
 * hides the bar and the button. The Cancel button sets a flag on the window's thread that
 * CheckForCancel reads from whichever thread polls it.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The status bar of the main window: the message of what the program is doing, the progress
    /// bar and cancel button of a long run, and the result of the project error check. Calls from
    /// other threads are passed to the window's thread.
    /// </summary>
    public class AdvancedStatusStrip : StatusStrip, IAdvancedStatus
    {
        private const string DefaultMessage = "Ready";

        private readonly ToolStripStatusLabel _message = new ToolStripStatusLabel(DefaultMessage) { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly ToolStripProgressBar _progress = new ToolStripProgressBar { Visible = false };
        private readonly ToolStripButton _cancel = new ToolStripButton("Cancel") { Visible = false };
        private readonly ToolStripStatusLabel _errors = new ToolStripStatusLabel(string.Empty);
        /// <summary>
        /// Volatile because the click sets it on the window's thread while a worker thread may be
        /// polling it.
        /// </summary>
        private volatile bool _cancelled;
        /// <summary>
        /// The step IncrementPosition adds; SetParameters replaces it and it stays 1 until then.
        /// </summary>
        private int _increment = 1;

        public AdvancedStatusStrip()
        {
            Items.AddRange(new ToolStripItem[] { _message, _progress, _cancel, _errors });
            _cancel.Click += (o, e) => _cancelled = true;
        }

        /// <summary>
        /// The text the error-check panel shows.
        /// </summary>
        public string ErrorSummary => _errors.Text;

        public string Message => _message.Text;

        public void SetMessage(string message)
        {
            // A null message shows as empty text.
            OnWindowThread(() => _message.Text = message ?? string.Empty);
        }

        public void RestoreDefaultMessage()
        {
            SetMessage(DefaultMessage);
        }

        public void SetShowErrors(ErrorDisplayStatus status, IEnumerable<ErrorQueryResult> errors = null)
        {
            string text;
            switch (status)
            {
                case ErrorDisplayStatus.Working:
                    text = "Checking the project...";
                    break;
                case ErrorDisplayStatus.Current:
                    // Null errors count as none and give "No problems"; two errors and one warning
                    // give "2 error(s), 1 warning(s)". Results of other types are counted in
                    // neither number.
                    List<ErrorQueryResult> list = (errors ?? new ErrorQueryResult[0]).ToList();
                    int errorCount = list.Count(e => e.Type == ErrorQueryResultType.Error);
                    int warningCount = list.Count(e => e.Type == ErrorQueryResultType.Warning);
                    text = errorCount + warningCount == 0 ? "No problems" : string.Format("{0} error(s), {1} warning(s)", errorCount, warningCount);
                    break;
                // Any other status clears the panel.
                default:
                    text = string.Empty;
                    break;
            }
            OnWindowThread(() => _errors.Text = text);
        }

        #region IStatus, IProgressMeter

        public void Begin()
        {
            // The flag is cleared at once rather than posted, so a CheckForCancel right after
            // Begin sees false without waiting for the window's thread.
            _cancelled = false;
            OnWindowThread(() =>
            {
                _progress.Value = _progress.Minimum;
                _progress.Visible = true;
            });
        }

        public void End()
        {
            OnWindowThread(() =>
            {
                _progress.Visible = false;
                _cancel.Visible = false;
            });
        }

        /// <summary>
        /// True once Cancel was clicked during this run. On the window's thread, pending clicks
        /// are handled first, since long runs there keep the window from doing so.
        /// </summary>
        public bool CheckForCancel()
        {
            // Pending messages are processed only on the window's thread and only while Cancel is
            // shown, so a click can reach its handler during a long run there; from another thread
            // the flag is just read.
            if (IsHandleCreated && !InvokeRequired && _cancel.Visible)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            return _cancelled;
        }

        public bool EnableCancel(bool bEnable)
        {
            OnWindowThread(() => _cancel.Visible = bEnable);
            // Always reports success.
            return true;
        }

        public void EnableVisualProgress(bool bEnable)
        {
            OnWindowThread(() => _progress.Visible = bEnable);
        }

        public void SetParameters(int iMin, int iMax, int iIncrement)
        {
            _increment = iIncrement;
            OnWindowThread(() =>
            {
                _progress.Minimum = iMin;
                // Math.Max keeps the maximum from falling below the minimum: SetParameters(10, 5,
                // 1) gives the range 10 to 10.
                _progress.Maximum = Math.Max(iMin, iMax);
                _progress.Value = iMin;
            });
        }

        public void SetPosition(int iPosition, string strMsg)
        {
            OnWindowThread(() =>
            {
                // The position is clamped to the range: with 0 to 100, position 150 shows 100. An
                // empty message keeps the previous text.
                _progress.Value = Math.Max(_progress.Minimum, Math.Min(_progress.Maximum, iPosition));
                if (!string.IsNullOrEmpty(strMsg))
                {
                    _message.Text = strMsg;
                }
            });
        }

        public void IncrementPosition(string strMsg)
        {
            OnWindowThread(() =>
            {
                // The value is capped at the maximum: with 0 to 10 and increment 3, a value of 9
                // becomes 10.
                _progress.Value = Math.Min(_progress.Maximum, _progress.Value + _increment);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    _message.Text = strMsg;
                }
            });
        }

        #endregion

        private void OnWindowThread(Action action)
        {
            // Before the handle exists the action runs at once on the caller's thread. BeginInvoke
            // does not wait, so posted changes are applied later by the window's message loop.
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
