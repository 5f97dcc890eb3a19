using System;
using System.Windows.Forms;

namespace SolveDex.Tests
{
    /// <summary>
    /// Acts on a form of type T once the program has opened it (for instance inside a modal ShowDialog), from a
    /// timer on the test's thread.
    /// </summary>
    internal static class FormWatcher
    {
        public static void WhenOpen<T>(Action<T> action) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is T form && form.Visible)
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

        /// <summary>What a window manager does when a window comes up: Xvfb has none, so the test activates it.</summary>
        public static void Activate(Form form)
        {
            typeof(Form).GetMethod("OnActivated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(form, new object[] { EventArgs.Empty });
        }
    }
}
