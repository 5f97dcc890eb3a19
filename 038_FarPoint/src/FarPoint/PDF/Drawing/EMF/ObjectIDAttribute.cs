using System;

namespace FarPoint.PDF.Drawing.EMF
{
	/// <summary>
	/// Marks the record field that holds the index of the object the record creates in the EMF
	/// object table.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class ObjectIDAttribute : Attribute
	{
	}
}
