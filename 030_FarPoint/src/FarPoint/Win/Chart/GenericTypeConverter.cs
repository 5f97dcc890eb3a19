/*
 * Type converter that lets design-time code serialization describe any instance of T as a call to
 * T's public parameterless constructor. All other conversions fall back to
 * ExpandableObjectConverter, which shows the object's properties as expandable rows in a property
 * grid.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Chart
{
	/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/GenericTypeConverter_T_.xml&quot;]/Members/Member[@name=&quot;T:FarPoint.Win.Chart.Design.GenericTypeConverter_T_&quot;]"/>
	public class GenericTypeConverter<T>: ExpandableObjectConverter
	{
		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/GenericTypeConverter_T_.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.Design.GenericTypeConverter_T_.#ctor&quot;]"/>
		public GenericTypeConverter() : base()
		{
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/GenericTypeConverter_T_.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.Design.GenericTypeConverter_T_.CanConvertTo(System.ComponentModel.ITypeDescriptorContext,System.Type)&quot;]"/>
		public override bool CanConvertTo(ITypeDescriptorContext context, global::System.Type destinationType)
		{
			// Claiming InstanceDescriptor support is what lets the code serializer ask ConvertTo
			// for a constructor description.
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/GenericTypeConverter_T_.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.Design.GenericTypeConverter_T_.ConvertTo(System.ComponentModel.ITypeDescriptorContext,System.Globalization.CultureInfo,System.Object,System.Type)&quot;]"/>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, global::System.Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				// value is ignored: every instance becomes new T() with no arguments. The false
				// isComplete flag tells the serializer it must still write the object's property
				// values separately.
				ConstructorInfo constructor = typeof(T).GetConstructor(Type.EmptyTypes);
				return new InstanceDescriptor(constructor, new object[0], false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
