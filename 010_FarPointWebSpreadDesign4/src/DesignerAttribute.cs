/*
 * Marks a designer class with the name under which DesignerManager registers it.
 */
namespace FarPoint.Web.Spread.Design4
{
	using System;

	sealed class DesignerAttribute : Attribute
	{
		readonly string _name;

		public string Name { get { return _name; } }

		public DesignerAttribute(string name)
		{
			_name = name;
		}
	}
}
