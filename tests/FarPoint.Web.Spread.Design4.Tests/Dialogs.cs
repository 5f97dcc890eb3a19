using System;
using System.Linq;
using System.Windows.Forms;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FarPoint.Web.Spread.Design4.Tests
{
    /// <summary>
    /// Runs an action that shows a modal dialog and closes the dialog once it is up.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// The type name of the first modal form shown while the action runs, or null. The form is handed to use
        /// where given (which closes it), else closed.
        /// </summary>
        public static string ShownBy(Action show, Action<Form> use = null)
        {
            string shown = null;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                    if (modal != null)
                    {
                        timer.Stop();
                        shown = shown ?? modal.GetType().Name;
                        if (use != null) use(modal); else modal.Close();
                    }
                };
                timer.Start();
                show();
            }
            return shown;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }
    }
}
