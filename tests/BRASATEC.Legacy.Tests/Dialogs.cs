using System.Linq;
using System.Windows.Forms;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRASATEC.Legacy.Tests
{
    /// <summary>
    /// Reaches a dialog's controls by their designer names.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Searches all descendants. Throws unless exactly one control has the name, and the cast
        /// throws on a type mismatch.
        /// </summary>
        public static T Find<T>(Control root, string strName) where T : Control
        {
            return (T)root.Controls.Find(strName, true).Single();
        }

        public static void ClickBegin(Form form)
        {
            // Begin is a status strip item, so it is clicked through the strip's Items.
            Find<StatusStrip>(form, "status").Items["toolStripLabelBegin"].PerformClick();
        }
    }
}
