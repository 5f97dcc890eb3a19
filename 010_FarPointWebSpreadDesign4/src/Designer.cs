/*
 * Base class for designers. It holds the shared Root node through which subclasses reach the
 * spread, the selection and the command groups. Loading and unloading are no-ops to override, and
 * each subclass must build its commands in PrepareCommands.
 */
namespace FarPoint.Web.Spread.Design4
{
	using Page = System.Web.UI.Page;
	using HtmlElement = System.Windows.Forms.HtmlElement;
	using HtmlDocument = System.Windows.Forms.HtmlDocument;

	abstract class Designer : IDesigner
	{
		Node _commands;
		Node _root;

		public abstract Node PrepareCommands(HtmlElement elt);

		protected Node Commands
		{
			get
			{
				// The collection is built on first access, so CreateCommandCollection runs once
				// unless it returns null.
				if (_commands == null) { _commands = CreateCommandCollection(); }
				return _commands;
			}
		}

		/// <summary>
		/// DesignerManager sets this right after creating the designer, and subclasses read it in
		/// PrepareCommands.
		/// </summary>
		public Node Root { get { return _root; } set { _root = value; } }

		protected virtual Node CreateCommandCollection()
		{
			return Node.CreateVirtual("commands", null, null);
		}

		public virtual void Load(Page page, HtmlDocument document)
		{
		}

		public virtual void Unload()
		{
		}
	}
}
