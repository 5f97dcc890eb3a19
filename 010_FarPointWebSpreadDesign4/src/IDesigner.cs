using System.Windows.Forms;
using System.Web.UI;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// General interface of designer.
    /// </summary>
    internal interface IDesigner
    {
        /// <summary>
        /// Load the designer.
        /// </summary>
        /// <param name="page">The page contains the spread control.</param>
        /// <param name="document">Document ready to be load.</param>
        void Load(Page page, HtmlDocument document);

        /// <summary>
        /// Unload the designer.
        /// </summary>
        void Unload();

        /// <summary>
        /// A HTML element was selected, prepare all the commands before html get complete.
        /// </summary>
        /// <param name="elt">An html document object was selected on the current document.</param>
        /// <returns>The root of the target object's commands.</returns>
        Node PrepareCommands(HtmlElement elt);
    }
}
