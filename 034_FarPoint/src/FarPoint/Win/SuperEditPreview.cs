using System.ComponentModel;

namespace FarPoint.Win
{
	/// <summary>
	/// This class is used solely to draw the toolbox icon in the Visual Studio 
	/// components toolbox.  It is not meant to be public so we add an attribute.
	/// </summary>
    [ToolboxItem(false)]
	public class SuperEditPreview : SuperEditBase
	{
		public SuperEditPreview():base()
		{
			// Fixed text so the toolbox icon shows a recognisable sample.
			Text = "FarPoint Preview";
		}
	}
}
