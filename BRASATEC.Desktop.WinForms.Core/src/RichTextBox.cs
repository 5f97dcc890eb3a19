namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A rich text box that also tells when typing has paused: TextChangedIdle is raised once the
    /// text has not changed for a moment, so a listener can store it without doing so per key.
    /// </summary>
    public class RichTextBox : System.Windows.Forms.RichTextBox
    {
        private readonly Timer _idleTimer = new Timer { Interval = 500 };

        public event EventHandler TextChangedIdle;

        public RichTextBox()
        {
            _idleTimer.Tick += (o, e) =>
            {
                _idleTimer.Stop();
                TextChangedIdle?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// The text as rich text; setting null or empty clears the box, as no text is kept yet
        /// for a new document.
        /// </summary>
        public new string Rtf
        {
            get { return base.Rtf; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Clear();
                }
                else
                {
                    base.Rtf = value;
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            _idleTimer.Stop();
            _idleTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _idleTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
