/*
 * Two design-time type converters. The first shows any object as its ToString text, lets it be
 * recreated in generated code from its parameterless constructor alone, and exposes its
 * sub-properties for expansion. The second maps integers to text: -1 is shown as "Automatic", and
 * both "Automatic" and an empty string read back as -1.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

#pragma warning disable 0729
internal class EmptyConstructorConverter : TypeConverter
{
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string))
			return true;
		return base.CanConvertFrom(context, sourceType);
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
			return true;
		return base.CanConvertTo(context, destinationType);
	}

	//目的の型(ここでは文字列)に変換
	public override object ConvertTo(ITypeDescriptorContext context,
		System.Globalization.CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string))
			return value.ToString();
		if (destinationType == typeof(InstanceDescriptor))
		{
			// Only a public parameterless constructor qualifies, and the descriptor is marked as
			// completely describing the instance. Without such a constructor, the base conversion
			// is used.
			System.Reflection.ConstructorInfo ci = value.GetType().GetConstructor(Type.EmptyTypes);
			if (ci != null)
				return new InstanceDescriptor(ci, null, true);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}

	// プロパティがサポートされているかどうかを返します。
	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		// True を返すと、サブプロパティがツリー構造で更新されます。
		return true;
	}
}
#pragma warning restore 0729


#pragma warning disable 0729
internal class AutomaticInt32Converter : System.ComponentModel.Int32Converter
{
	private const string constrAutomatic = "Automatic";

	// 目的の型に変換する
	public override object ConvertTo(ITypeDescriptorContext context,
		System.Globalization.CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(String))
		{
			// -1 is the Automatic marker; every other number is shown as its plain ToString text,
			// e.g. 12 gives "12".
			if ((int)value == -1)
				return AutomaticInt32Converter.constrAutomatic;
			else
				return value.ToString();
		}

		return base.ConvertTo(context, culture, value, destinationType);
	}
	// 指定された型から変換する
	public override object ConvertFrom(
		ITypeDescriptorContext context,
		System.Globalization.CultureInfo culture,
		object value)
	{
		// Both "Automatic" and an empty string read back as -1. Anything else is parsed as an
		// integer with the current culture, so non-numeric text makes int.Parse throw.
		if (value.ToString() == AutomaticInt32Converter.constrAutomatic ||
			value.ToString() == "")
		{
			return -1;
		}
		else
			return int.Parse(
				value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
	}
}
#pragma warning restore 0729
