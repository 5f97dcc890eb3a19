/*
 * Creates one instance of each class marked with DesignerAttribute and stores them under the
 * Designers node of the shared root. It then forwards load, unload and command preparation to each
 * stored designer. Initialize must run first, since the other calls read that node.
 */
using System;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design4
{
	using System.Web.UI;
	using Action = System.Action;

	class DesignerManager
	{
		public const string DesignersName = "Designers";

		readonly Node _root;

		public DesignerManager(Node root)
		{
			_root = root;
		}

		public void Load(Page page, HtmlDocument document)
		{
			Node.ForEachValue<IDesigner>(_root[DesignersName], designer => designer.Load(page, document));
		}

		public void Unload()
		{
			Node.ForEachValue<IDesigner>(_root[DesignersName], designer => designer.Unload());
		}

		public Node PrepareCommands(HtmlElement elt)
		{
			Node root = Node.CreateVirtual("commands", null, null);
			try
			{
				Node coll = _root[DesignersName];
				Node.ForEachValue<IDesigner>(coll, designer =>
				{
					Node ele = designer.PrepareCommands(elt);
					// Designers with nothing to offer return null and are left out of the combined
					// list.
					if (ele != null) { root.Children.Add(ele); }
				});
			}
			catch (Exception x)
			{
				// A failure from any designer is rewrapped, with the original kept as the inner
				// exception.
				throw new DesignerException(x.Message, x);
			}
			return root;
		}

		void AddDesigner(Node root, string path, Type type)
		{
			IDesigner designer = Activator.CreateInstance(type) as IDesigner;
			Designer d = designer as Designer;
			// Only Designer subclasses receive Root. Other IDesigner types are stored without it.
			if (d != null) d.Root = _root;
			root[path] = Node.CreateValue(designer);
		}

		public void Initialize()
		{
			Node designerRoot = Node.CreateValue(DesignersName, _root, this);
			Util.ActionByAttribute<DesignerAttribute>((type, attr) => AddDesigner(designerRoot, attr.Name, type));
		}
	}
}
