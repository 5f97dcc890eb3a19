using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace AccountManager.Tests
{
    /// <summary>
    /// Acts on the program's modal windows from a timer on the test's thread: a form of a given type once it is
    /// shown, and every message box (answered Yes, or OK; its text is kept).
    /// </summary>
    internal static class Ui
    {
        private static readonly Type MessageBoxForm = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm");
        private static Timer _messageTimer;

        /// <summary>The texts of the message boxes answered since AnswerMessages.</summary>
        public static List<string> Messages { get; } = new List<string>();

        /// <summary>Answers every message box from now on: Yes to a question when yes is true, else No; OK otherwise.</summary>
        public static void AnswerMessages(bool yes = true)
        {
            Messages.Clear();
            _messageTimer?.Dispose();
            _messageTimer = new Timer { Interval = 50 };
            _messageTimer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (open.GetType() == MessageBoxForm && open.Visible)
                    {
                        Messages.Add((string)MessageBoxForm.GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open));
                        var buttons = (MessageBoxButtons)MessageBoxForm.GetField("msgbox_buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open);
                        open.DialogResult = buttons == MessageBoxButtons.YesNo ? (yes ? DialogResult.Yes : DialogResult.No) : DialogResult.OK;
                    }
                }
            };
            _messageTimer.Start();
        }

        /// <summary>Runs action on a form of type T once it is shown on top (for instance inside a modal ShowDialog).</summary>
        public static void WhenOpen<T>(Action<T> action) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType() != MessageBoxForm).ToArray();
                // the form is acted on once it is the topmost window (a dialog it opens while loading has closed)
                if (forms.Length > 0 && forms[forms.Length - 1] is T form)
                {
                    {
                        timer.Stop();
                        timer.Dispose();
                        action(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Shows a dialog as the main window opens it (no grid handed over) and returns its result.</summary>
        public static DialogResult ShowDialog(BaseForm form)
        {
            form.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
            DialogResult result = form.ShowDialog();
            form.Dispose();
            return result;
        }
    }
}
