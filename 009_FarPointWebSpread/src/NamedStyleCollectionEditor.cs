using System;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Collection editor the property grid opens for the control's named styles.
	/// </summary>
	internal class NamedStyleCollectionEditor : ShowHelpCollectionEditor
	{
		public NamedStyleCollectionEditor(Type type) : base(type)
		{
		}
	}
}
