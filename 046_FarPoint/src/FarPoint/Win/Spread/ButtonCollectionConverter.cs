using System;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design;
using System.Globalization;

namespace FarPoint.Win.Spread
{
	/// <summary>Designer type converter to set FpScrollBarButton</summary> 
	internal class ButtonCollectionConverter : TypeConverter
	{
		#region Converting Instances

		/// <summary>Gets a value indicating whether this converter can convert an object to the given destination type using the context.</summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
		/// <param name="destinationType">A System.Type that represents the type to convert the value to.</param>
		/// <returns>true if this converter can perform the conversion otherwise, false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType.Equals(typeof(string)))
			{
				return true;
			}
			return base.CanConvertFrom(context, destinationType);
		}


		/// <summary>Converts the given object to the type of this converter, using the specified context and culture information.</summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string val = value as string;
			if (val == null)
			{
				return FpScrollBarButtonCollection.Empty;
			}
			if (val == string.Empty)
			{
				return FpScrollBarButtonCollection.Empty;
			}

			// Names are matched exactly with no trimming. For example, "BackwardLineButton,
			// ForwardLineButton" keeps only the first button because the second name starts with a
			// space.
			string[] names = val.Split(',');
			if (names == null || names.Length < 1)
			{
				return FpScrollBarButtonCollection.Empty;
			}
			FpScrollBarButtonCollection values = new FpScrollBarButtonCollection();
			// Button order follows the text. Duplicate names add duplicate buttons, and unknown
			// names are skipped without error.
			foreach (string name in names)
			{
				if (name == "BackwardLineButton")
				{
					values.Add(new FpScrollBarButtonBackwardLine());
				}
				else if (name == "ForwardLineButton")
				{
					values.Add(new FpScrollBarButtonForwardLine());
				}
				else if (name == "BackwardPageButton")
				{
					values.Add(new FpScrollBarButtonBackwardPage());
				}
				else if (name == "ForwardPageButton")
				{
					values.Add(new FpScrollBarButtonForwardPage());
				}
				else if (name == "BackwardHomeButton")
				{
					values.Add(new FpScrollBarButtonBackwardHome());
				}
				else if (name == "ForwardEndButton")
				{
					values.Add(new FpScrollBarButtonForwardEnd());
				}
				else if (name == "ThumbTrack")
				{
					// "ThumbTrack" is the name that maps to the combined thumb.
					values.Add(new FpScrollBarComboThumb());
				}
			}
			return values;
		}

		/// <summary>
		/// Produces the comma-separated form that ConvertFrom reads. Only buttons whose ToString is
		/// one of the names recognised there survive a round trip.
		/// </summary>
		private static string GetValueAsString(FpScrollBarButtonCollection col)
		{
			// ConvertFrom does not recognise "(none)" as a name, so reading it back gives an empty
			// collection rather than null.
			if (col == null)
				return "(none)";
			ArrayList list = new ArrayList();
			foreach (FpScrollBarButton b in col)
			{
				list.Add(b.ToString());
			}

			return string.Join(",", list.ToArray(typeof(string)) as string[]);
		}

		/// <summary>Gets a value indicating whether this converter can convert an object in the given source type to the type of System.ComponentModel.TypeConverter using the specified context.</summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
		/// <param name="type">A System.Type that represents the type you want to convert to.</param>
		/// <returns>true for a string or an instance descriptor; otherwise, the result of the base converter.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, System.Type type)
		{
			if (type.Equals(typeof(string)) || type.Equals(typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)))
			{
				return true;
			}
			return base.CanConvertTo(context, type);
		}

		/// <summary>Converts the given value object to the specified destination type using the arguments.</summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a formatting context.</param>
		/// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <param name="type">The System.Type to convert the value parameter to.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
		{
			if (type == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is FpScrollBarButtonCollection)
			{
				// Generated code passes the joined names to the collection's string constructor.
				// isComplete is true, so that call alone recreates the collection.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(string) }), new object[] { GetValueAsString((FpScrollBarButtonCollection)value) }, true);
			}
			else if (type == typeof(string) && value is FpScrollBarButtonCollection)
			{
				return GetValueAsString(value as FpScrollBarButtonCollection);
			}
			return base.ConvertTo(context, culture, value, type);
		}
		#endregion
	}
}
