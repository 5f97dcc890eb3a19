/*
 * Holds an editable array of HyperLink components, which starts empty rather than null.
 */
namespace FarPoint.Win.Spread.Dialogs
{
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Runtime.Remoting;
	using System.Windows.Forms;

	using FarPoint.Win.Spread;

	[Browsable(false), Category("HyperLinkEditor")]
	class HyperlinkEditor
	{
		// Fields
		HyperLink[] _links = new HyperLink[0];
	

		// Properties
		[Category("HyperLinks")]
		public HyperLink[] Links
		{
			get { return _links; }
			// Any array is kept as given, null included.
			set { _links = value; }
		}
	}
}
