/*
 * Colours the text of text boxes while it fails a check and shows the reason as a tool tip. Each
 * box gets an entry the first time any accessor touches it. The entry records the box's fore
 * colour and hooks its TextChanged event. Every setter and every text change then runs Check.
 * Check calls the box's handler with the text and switches between the recorded colour and the
 * error colour.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Checks text boxes as they are typed in: each box given a handler shows its text in the
    /// error colour, with the problem as tool tip, while the handler finds one.
    /// </summary>
    [ProvideProperty("Enabled", typeof(TextBox))]
    [ProvideProperty("ErrorColor", typeof(TextBox))]
    public class TextBoxExtender : Component, IExtenderProvider
    {
        private class Entry
        {
            public bool Enabled = true;
            public Color ErrorColor = Color.Red;
            /// <summary>
            /// Fore colour taken when the entry is made and put back whenever the check finds no
            /// problem. A colour set on the box after that is replaced at its next check.
            /// </summary>
            public Color TextColor;
            public TextBoxValidationHandler Handler;
        }

        private readonly Dictionary<Control, Entry> _entries = new Dictionary<Control, Entry>();
        private readonly ToolTip _toolTip = new ToolTip();

        public bool CanExtend(object extendee)
        {
            return extendee is TextBox;
        }

        public bool GetEnabled(Control control)
        {
            return Get(control).Enabled;
        }

        public void SetEnabled(Control control, bool enabled)
        {
            Get(control).Enabled = enabled;
            Check(control);
        }

        public Color GetErrorColor(Control control)
        {
            return Get(control).ErrorColor;
        }

        public void SetErrorColor(Control control, Color color)
        {
            Get(control).ErrorColor = color;
            Check(control);
        }

        public void SetHandler(Control control, TextBoxValidationHandler handler)
        {
            Get(control).Handler = handler;
            Check(control);
        }

        private Entry Get(Control control)
        {
            Entry entry;
            if (!_entries.TryGetValue(control, out entry))
            {
                // An entry is made only when none exists, so TextChanged is hooked once per
                // control.
                entry = new Entry { TextColor = control.ForeColor };
                _entries.Add(control, entry);
                control.TextChanged += (o, e) => Check(control);
            }
            return entry;
        }

        private void Check(Control control)
        {
            Entry entry = Get(control);
            // When checking is disabled or there is no handler, the problem is null, so the
            // recorded colour comes back and the tool tip is cleared.
            string problem = entry.Enabled && entry.Handler != null ? entry.Handler(control.Text) : null;
            // Null and empty both count as no problem.
            control.ForeColor = string.IsNullOrEmpty(problem) ? entry.TextColor : entry.ErrorColor;
            _toolTip.SetToolTip(control, problem ?? string.Empty);
        }
    }
}
