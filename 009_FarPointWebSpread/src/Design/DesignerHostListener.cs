using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace FarPoint.Web.Spread.Design
{
	/// <summary>
	/// Waits for the client event property just set to be committed, then has the editor show
	/// the new handler function in the markup view, once.
	/// </summary>
	internal class DesignerHostListener
	{
		private IComponentChangeService changeService;
		private ITypeDescriptorContext context;
		private EnvDTE.DTE dte;
		private ClientEventEditor editor;

		public DesignerHostListener(IDesignerHost host, ITypeDescriptorContext context, EnvDTE.DTE dte, ClientEventEditor editor)
		{
			this.context = context;
			this.dte = dte;
			this.editor = editor;
			changeService = host == null ? null : host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (changeService != null)
				changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			RalraNoClientEvents events = context.Instance as RalraNoClientEvents;
			if (events != null && e.Component != events.Owner && e.Component != events)
				return;
			changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);
			editor.SwitchToHtmlView(dte);
		}
	}
}
