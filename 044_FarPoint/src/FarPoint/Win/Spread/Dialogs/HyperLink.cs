/*
 * Stores one hyperlink's settings on a component: a link string, the LinkArea of text it covers,
 * and a tooltip, each set and returned unchecked.
 */
namespace FarPoint.Win.Spread.Dialogs
{
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Resources;
	using FarPoint.Win.Spread;
	
	/// <summary>
	/// The converter reports no standard values, so no drop-down list of choices is offered for
	/// this type.
	/// </summary>
	[Browsable(false), TypeConverter(typeof(global::NoStandardValuesConverter)), ToolboxItem(false)]
	class HyperLink : Component 
	{		
		//*********************************
		//PROPERTIES
		//*********************************
		string _link;
		LinkArea _linkArea;
		string _linkToolTip;		
		

		public string Link
		{
			get
			{
				return _link;
			}

			set
			{
				_link = value;
			}
		}

		public LinkArea LinkArea
		{
			get
			{
				return _linkArea;
			}

			set
			{
				_linkArea = value;
			}
		}
		
		
		public string LinkToolTip
		{
			get
			{
				return _linkToolTip;
			}

			set
			{
				_linkToolTip = value;
			}
		}

	}
}
