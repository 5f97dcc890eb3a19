/*
 * A component converter whose only change is reporting that no standard value list exists.
 */
using System;
using System.ComponentModel;

internal class NoStandardValuesConverter : ComponentConverter{
	public NoStandardValuesConverter(Type type) : base(type) {
	}

	public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
		return false;
	}
}
