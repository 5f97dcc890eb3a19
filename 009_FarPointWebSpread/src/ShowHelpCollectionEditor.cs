using System;
using System.ComponentModel.Design;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Collection editor the property grid opens for the control's collections.
	/// </summary>
	internal class ShowHelpCollectionEditor : CollectionEditor
	{
		public ShowHelpCollectionEditor(Type type) : base(type)
		{
		}
	}
}
