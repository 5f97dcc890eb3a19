using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Text.RegularExpressions;
using System.Web.UI.Design;

namespace FarPoint.Web.Spread.Design
{
	/// <summary>
	/// Works on the client script blocks of the page being designed: lists the functions they
	/// define, adds a new block, and shows a new handler in the markup view.
	/// </summary>
	internal class DesignAssistant
	{
		private static readonly Regex functionPattern = new Regex(@"function\s+([A-Za-z_][A-Za-z_0-9]*)\s*\(");
		private ControlDesigner designer;

		public DesignAssistant(ControlDesigner designer)
		{
			this.designer = designer;
		}

		/// <summary>
		/// The designer of the page that holds the control.
		/// </summary>
		private WebFormsRootDesigner Root
		{
			get
			{
				if (designer == null || designer.Component == null || designer.Component.Site == null)
					return null;
				IDesignerHost host = designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host == null || host.RootComponent == null)
					return null;
				return host.GetDesigner(host.RootComponent) as WebFormsRootDesigner;
			}
		}

		/// <summary>
		/// The names of the functions defined in the page's script blocks; wholeHandlers gets
		/// the ids of the blocks as well as the function names.
		/// </summary>
		public ArrayList GetHandlers(ref ArrayList wholeHandlers)
		{
			ArrayList handlers = new ArrayList();
			if (wholeHandlers == null)
				wholeHandlers = new ArrayList();
			WebFormsRootDesigner root = Root;
			if (root == null)
				return handlers;
			ClientScriptItemCollection scripts = root.GetClientScriptsInDocument();
			if (scripts == null)
				return handlers;
			foreach (ClientScriptItem item in scripts)
			{
				if (item.Id != null && item.Id.Length > 0)
					wholeHandlers.Add(item.Id);
				if (item.Text == null)
					continue;
				foreach (Match m in functionPattern.Matches(item.Text))
				{
					handlers.Add(m.Groups[1].Value);
					wholeHandlers.Add(m.Groups[1].Value);
				}
			}
			return handlers;
		}

		/// <summary>
		/// Adds a JavaScript block with the given id to the page.
		/// </summary>
		public void AddScriptBlockToDocument(string script, string id)
		{
			WebFormsRootDesigner root = Root;
			if (root != null)
				root.AddClientScriptToDocument(new ClientScriptItem(script, null, "javascript", "text/javascript", id));
		}

		/// <summary>
		/// Switches the editor to the markup view and selects the comment inside the new
		/// function funcName (its name with the argument list).
		/// </summary>
		public void SwitchToHtmlViewAndSelectFunction(EnvDTE.DTE dte, string funcName, string comment)
		{
			if (dte == null || dte.ActiveDocument == null)
				return;
			dte.ExecuteCommand("View.ViewMarkup", string.Empty);
			EnvDTE.TextSelection selection = dte.ActiveDocument.Selection as EnvDTE.TextSelection;
			if (selection == null)
				return;
			selection.StartOfDocument(false);
			if (selection.FindText("function " + funcName, (int)EnvDTE.vsFindOptions.vsFindOptionsMatchCase))
				selection.FindText(comment, (int)EnvDTE.vsFindOptions.vsFindOptionsMatchCase);
		}
	}
}
