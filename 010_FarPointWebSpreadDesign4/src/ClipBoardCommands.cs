/*
 * Cell, row and column clipboard commands, each class registered under three command names, that
 * act only on the client-side spread. Each one fetches it through Util.GetClientSpread(Root) and
 * calls a member on it by name with InvokeMember.
 */
using System.Windows.Forms;
using System.Web.UI.WebControls;
using HtmlHelper = System.Web.UI.HtmlTextWriter;
namespace FarPoint.Web.Spread.Design4
{
    [CommandAttribute("Column.Copy", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.Copy", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.Copy", NotifyTargetChangedToManager = true)]
    class CopyCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            // The client spread's Copy member works on its own current selection, so no range or
            // parameter is passed.
            Util.GetClientSpread(Root).InvokeMember("Copy");
        }
    }

    [CommandAttribute("Column.Cut", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.Cut", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Cell.Cut", NotifyTargetChangedToManager = true)]
    class CutCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            // Cut is carried out by invoking the client spread's Clear member; nothing here copies
            // the selection first.
            Util.GetClientSpread(Root).InvokeMember("Clear");
        }
    }

    [CommandAttribute("Cell.Paste", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Column.Paste", NotifyTargetChangedToManager = true)]
    [CommandAttribute("Row.Paste", NotifyTargetChangedToManager = true)]
    class PasteCommand : Command
    {
        public override void Execute(params object[] parameter)
        {
            // Paste goes to the client spread's Paste member, again with no arguments.
            Util.GetClientSpread(Root).InvokeMember("Paste");
        }
    }
}
