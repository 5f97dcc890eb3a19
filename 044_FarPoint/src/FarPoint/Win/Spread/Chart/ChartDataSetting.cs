using System;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using PropertyChangingEventHandler = FarPoint.Win.Spread.Model.PropertyChangingEventHandler;
using PropertyChangingEventArgs = FarPoint.Win.Spread.Model.PropertyChangingEventArgs;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Defines the specific settings used to map Spread's cells values into Chart points.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof (ChartDataSettingConverter))]
	public class ChartDataSetting : INotifyPropertyChanged
	{
		// private fields
		private bool notANumberAsZero = false;
		private bool showHiddenData = false;
		private EmptyValueStyle emptyValue = EmptyValueStyle.Zero;

		/// <summary>
		/// Handlers are not serialized, so a deserialized instance starts with no subscribers.
		/// </summary>
		[NonSerialized]
		private PropertyChangedEventHandler fpPropertyChanged;
		[NonSerialized]
		private PropertyChangingEventHandler fpPropertyChanging;

		// fields properties
		/// <summary>
		/// Gets or sets the EmptyValueStyle of points series.
		/// </summary>
		[DefaultValue(EmptyValueStyle.Zero), FpDescription("ChartDataSetting.EmptyValueStyle")]
		public EmptyValueStyle EmptyValueStyle
		{
			get { return emptyValue; }
			set
			{
				if (emptyValue != value)
				{
					// Changing is raised before the field is written, so handlers still read the
					// old value and get the new one from the event args.
					this.OnPropertyChanging(new PropertyChangingEventArgs("EmptyValueStyle", value));
					emptyValue = value;
					// Both events fire only when the value really differs; assigning the current
					// value raises nothing.
					this.OnPropertyChanged(new PropertyChangedEventArgs("EmptyValueStyle"));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether hidden cells are showed on chart points.
		/// </summary>
		[DefaultValue(false), FpDescription("ChartDataSetting.ShowHiddenData")]
		public bool ShowHiddenData
		{
			get { return showHiddenData; }
			set
			{
				if (showHiddenData != value)
				{
					this.OnPropertyChanging(new PropertyChangingEventArgs("ShowHiddenData", value));
					showHiddenData = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("ShowHiddenData"));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether cells with InvalidNumberValue/ErrorValue as value was replaced to 0 when plot.
		/// </summary>
		[DefaultValue(false), FpDescription("ChartDataSetting.NotNumberValueStyle")]
		public bool NotANumberAsZero
		{
			get { return this.notANumberAsZero; }
			set
			{
				if (value != this.notANumberAsZero)
				{
					this.OnPropertyChanging(new PropertyChangingEventArgs("NotANumberAsZero", value));
					this.notANumberAsZero = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("NotANumberAsZero"));
				}
			}
		}

		/// <summary>
		/// Initialize a new instance of the ChartDataSetting class,  and sets its fields to default value.
		/// </summary>
		public ChartDataSetting()
			: this(EmptyValueStyle.Zero, false)
		{
			// Redundant with the field initializer and the two-argument constructor; the result is
			// EmptyValueStyle.Zero, hidden data not shown, non-numbers not as zero.
			this.notANumberAsZero = false;
		}

		/// <summary>
		/// Initialize a new instance of the ChartDataSetting class with specified field values.
		/// </summary>
		/// <param name="emptyValueStyle">Gets or sets the EmptyValueStyle of points series.</param>
		/// <param name="showHiddenData">Gets or sets whether hidden cells are showed on chart points.</param>
		public ChartDataSetting(EmptyValueStyle emptyValueStyle, bool showHiddenData)
		{
			this.showHiddenData = showHiddenData;
			this.emptyValue = emptyValueStyle;
		}

		/// <summary>
		/// Initialize a new instance of the ChartDataSetting class with specified field values.
		/// </summary>
		/// <param name="emptyValueStyle">Gets or sets the EmptyValueStyle of points series.</param>
		/// <param name="showHiddenData">Gets or sets whether hidden cells are showed on chart points.</param>
		/// <param name="notNumberAsZero">Gets or sets whether cells with InvalidNumberValue/ErrorValue as value was replaced to 0 when plot.</param>
		public ChartDataSetting(EmptyValueStyle emptyValueStyle, bool showHiddenData, bool notNumberAsZero) : this(emptyValueStyle, showHiddenData)
		{
			// The chained constructor runs first, so this only adds the third flag on top of its
			// two settings.
			this.notANumberAsZero = notNumberAsZero;
		}


		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (fpPropertyChanged != null)
			{
				fpPropertyChanged(this, e);
			}
		}

		protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
		{
			if (this.fpPropertyChanging != null)
			{
				this.fpPropertyChanging(this, e);
			}
		}

		/// <summary>
		/// Notify users when properties of the class has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				fpPropertyChanged += value;
			}
			remove
			{
				fpPropertyChanged -= value;
			}
		}

		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				this.fpPropertyChanging += value;
			}
			remove
			{
				this.fpPropertyChanging -= value;
			}
		}


	}
}

/// <summary>
/// Designer converter that writes settings as "Style, Show|Hide hidden data, NaN mode" and reads
/// them back, and emits constructor code through an InstanceDescriptor.
/// </summary>
internal class ChartDataSettingConverter : ExpandableObjectConverter
{
	private const string NotANumberAsEmptyValueStyle = "Not number as empty value style";
	private const string NotANumberAsZeroValues = "Not a number as zero";

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(string) || destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			return true;
		return base.CanConvertTo(context, destinationType);
	}


	public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string))
		{
			ChartDataSetting setting = (ChartDataSetting)value;
			// Example output: "Zero, Hide hidden data, Not number as empty value style".
			// ConvertFrom must accept exactly these phrases, so keep both sides in step.
			return setting.EmptyValueStyle + ", " + (setting.ShowHiddenData ? "Show hidden data": "Hide hidden data") + ", " + (setting.NotANumberAsZero ? NotANumberAsZeroValues :NotANumberAsEmptyValueStyle);
		}
		object result = InternalConvertTo(destinationType, value);
		if (result != null)
		{
			return result;
		}
		else
			return base.ConvertTo(context, culture, value, destinationType);
	}

	private static object InternalConvertTo(Type destinationType, object value)
	{
		if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
		{
			ChartDataSetting setting = (ChartDataSetting)value;
			// The three-argument constructor is chosen so generated code keeps every setting; true
			// marks the descriptor as complete, so no property assignments are emitted after it.
			return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(ChartDataSetting).GetConstructor(new Type[] { typeof(EmptyValueStyle), typeof(bool), typeof(bool) }),
				new object[] { setting.EmptyValueStyle, setting.ShowHiddenData, setting.NotANumberAsZero }, true);

		}
		// Null sends the caller to the base converter.
		return null;
	}

	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType == typeof(string) || sourceType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			return true;

		return base.CanConvertFrom(context, sourceType);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
	{
		if (value is string)
		{
			string str = (string)value;
			string[] parms = str.Split(',');

			int pardCount = parms.Length;
			// Two parts are accepted so the older two-value text still parses; the third part then
			// defaults to false.
			if (pardCount < 2 || pardCount > 3)
			{
				ThrowInvalidCastException();
			}
			parms[0] = parms[0].Trim();
			parms[1] = parms[1].Trim();
			if (pardCount == 3)
				parms[2] = parms[2].Trim();
			// Enum.Parse is case-sensitive here and throws ArgumentException, not
			// InvalidCastException, on an unknown style name.
			EmptyValueStyle emptyValueStyle = (EmptyValueStyle)Enum.Parse(typeof(EmptyValueStyle), parms[0]);

			// The second part must be one of the two fixed phrases, ignoring case; anything else
			// throws.
			bool showHiddenData = parms[1].Equals("Show hidden data", StringComparison.OrdinalIgnoreCase);
			if (!showHiddenData)
			{
				bool hideHiddenData = parms[1].Equals("Hide hidden data", StringComparison.OrdinalIgnoreCase);
				if (hideHiddenData)
					showHiddenData = false;
				else
					ThrowInvalidCastException();
			}
			bool notANumberAsZeroData = false;
			if (pardCount == 3)
			{
				notANumberAsZeroData = parms[2].Equals(NotANumberAsZeroValues, StringComparison.OrdinalIgnoreCase);
				if (!notANumberAsZeroData)
				{
					// The third part is likewise checked against both phrases, so misspelled text
					// is rejected rather than read as false.
					if (!parms[2].Equals(NotANumberAsEmptyValueStyle, StringComparison.OrdinalIgnoreCase))
						ThrowInvalidCastException();
				}
			}

			return new ChartDataSetting(emptyValueStyle, showHiddenData, notANumberAsZeroData);
		}
		return base.ConvertFrom(context, culture, value);
	}

	private void ThrowInvalidCastException()
	{
		throw new InvalidCastException(SpreadResources.Strings.GetString("RalraNo.StringToChartDataSetting"));
	}
}
