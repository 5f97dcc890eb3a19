using System;          // for InvalidCastException
using System.Reflection;      // for ConstructorInfo
using System.Collections;     // for ICollection
using System.ComponentModel;  // for TypeConverter,  ExpandableObjectConverter & ComponentResourceManager
using System.Globalization;   // for CultureInfo
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread.Chart {
  using System;

  /// <summary>
  /// Sets the chart data.
  /// </summary>
  [Serializable]
  [System.ComponentModel.TypeConverter(typeof(ChartDataSettingConverter))]
  public class ChartDataSetting : System.ComponentModel.INotifyPropertyChanged {

    private bool notANumberAsZero;
    private bool showHiddenData;

    /// <summary>
    /// Represents the empty cells within the spreadsheet (treat empty cells as zeros or blanks).
    /// </summary>
    [System.ComponentModel.DefaultValue(EmptyValueStyle.Zero)]
    [FpDescription("ChartDataSetting.EmptyValueStyle")]
    public EmptyValueStyle EmptyValueStyle {
      get { return emptyValueStyle; }
      set {
        // Equal values return early, so neither PropertyChanging nor PropertyChanged is raised for
        // a no-op set.
        if (emptyValueStyle != value) {
          // PropertyChanging fires before the field is written, so handlers still read the old
          // value and get the new one from the event args.
          OnPropertyChanging(new Model.PropertyChangingEventArgs("EmptyValueStyle", value));
          emptyValueStyle = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EmptyValueStyle"));
        }
      }
    }

    private EmptyValueStyle emptyValueStyle = EmptyValueStyle.Zero;

    /// <summary>
    /// Represents the state of showing hidden rows or columns within the spreadsheet.<br/>
    /// True means show hidden rows and columns.<br/>
    /// False means hidden.
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    [FpDescription("ChartDataSetting.ShowHiddenData")]
    public bool ShowHiddenData {
      get { return showHiddenData; }
      set {
        if (showHiddenData != value) {
          OnPropertyChanging(new Model.PropertyChangingEventArgs("ShowHiddenData", value));
          showHiddenData = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ShowHiddenData"));
        }
      }
    }

    /// <summary>
    /// Represents the setting that a cell contains non-number values in a chart, which can be represented as a 0.
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    [FpDescription("ChartDataSetting.NotNumberValueStyle")]
    public bool NotANumberAsZero {
      get { return notANumberAsZero; }
      set {
        if (value != notANumberAsZero) {
          OnPropertyChanging(new Model.PropertyChangingEventArgs("NotANumberAsZero", value));
          notANumberAsZero = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("NotANumberAsZero"));
        }
      }
    }

    /// <summary>
    /// Creates a default instance of the ChartDataSetting class.
    /// </summary>
    public ChartDataSetting()
      : this( EmptyValueStyle.Zero, false ) {
      // The chained constructor does not set this field; it is reset here to keep the default
      // false.
      notANumberAsZero = false;
    }

    /// <summary>
    /// Creates an instance of the ChartDataSetting class.
    /// </summary>
    /// <param name="emptyValueStyle">Represents the empty cells within the spreadsheet (treat empty cells as zeros or blanks).</param>
    /// <param name="showHiddenData">Represents the state of showing hidden rows or columns within the spreadsheet.True means show hidden rows and columns. False means hidden.</param>
    public ChartDataSetting( EmptyValueStyle emptyValueStyle, bool showHiddenData ) {
      this.showHiddenData = showHiddenData;
      this.emptyValueStyle = emptyValueStyle;
    }

    /// <summary>
    /// Creates an instance of the ChartDataSetting class.
    /// </summary>
    /// <param name="emptyValueStyle">Represents the empty cells within the spreadsheet (treat empty cells as zeros or blanks).</param>
    /// <param name="showHiddenData">Represents the state of showing hidden rows or columns within the spreadsheet.True means show hidden rows and columns. False means hidden.</param>
    /// <param name="notNumberAsZero">Represents the setting that a cell contains non-number values in a chart, which can be represented as a 0.</param>
    public ChartDataSetting( EmptyValueStyle emptyValueStyle, bool showHiddenData, bool notNumberAsZero )
      : this( emptyValueStyle, showHiddenData ) {
      // Runs after the two-argument constructor has set the other two fields.
      this.notANumberAsZero = notNumberAsZero;
    }

    #region INotifyPropertyChanged Members

    //Make PropertyChanged serializable or implements custom serialization
    [field: NonSerialized]
    /// <summary>
    /// Notifies clients that property has changed.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="e">A System.ComponentModel.PropertyChangedEventArgs that contains the event data.</param>
    protected virtual void OnPropertyChanged( System.ComponentModel.PropertyChangedEventArgs e ) {
      // Reading the delegate twice is not atomic; a handler removed between the check and the call
      // can still be invoked.
      if (PropertyChanged != null) {
        PropertyChanged( this, e );
      }
    }

    #endregion

    #region INotifyPropertyChanging Members

    //Make PropertyChanging serializable or implements custom serialization
    [field: NonSerialized]
    /// <summary>
    /// Notifies clients that property is going to change.
    /// </summary>
    public event Model.PropertyChangingEventHandler PropertyChanging;

    /// <summary>
    /// Raises the PropertyChanging event.
    /// </summary>
    /// <param name="e">A PropertyChangingEventArgs that contains the event data.</param>
    protected virtual void OnPropertyChanging( Model.PropertyChangingEventArgs e ) {
      if (PropertyChanging != null) {
        PropertyChanging( this, e );
      }
    }

    #endregion
  }
}

/// <summary>
/// Converts a ChartDataSetting to and from text such as "Zero, Hide hidden data, Not a number as
/// zero", and to an InstanceDescriptor for designer code generation.
/// </summary>
internal class ChartDataSettingConverter : System.ComponentModel.ExpandableObjectConverter {

    /// <summary>
    /// These two texts are matched case-insensitively in ConvertFrom; changing either breaks
    /// parsing of strings saved with the old text.
    /// </summary>
    private const string NotNumberAsEmptyValueStyleText = "Not number as empty value style";
    private const string NotANumberAsZeroText = "Not a number as zero";
		
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType ) {
      if (destinationType == typeof( string ) || destinationType == typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor )) {
        return true;
      }
      return base.CanConvertTo( context, destinationType );
    }
    public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType ) {
      if (destinationType == typeof( string )) {
        FarPoint.Win.Spread.Chart.ChartDataSetting dataSetting = (ChartDataSetting)value;
        // The enum name comes first, so the text round-trips through Enum.Parse in ConvertFrom.
        return string.Concat(dataSetting.EmptyValueStyle, ", ", dataSetting.ShowHiddenData ? "Show hidden data" : "Hide hidden data", ", " + (dataSetting.NotANumberAsZero ? NotANumberAsZeroText : NotNumberAsEmptyValueStyleText));
      }
      // CreateInstance returns null for any type other than InstanceDescriptor, which falls
      // through to the base converter.
      object result = CreateInstance( destinationType, value );
      if (result != null) {
        return result;
      }

      return base.ConvertTo( context, culture, value, destinationType );
    }

		private static object CreateInstance(Type destinationType, object value)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				FarPoint.Win.Spread.Chart.ChartDataSetting data = (FarPoint.Win.Spread.Chart.ChartDataSetting)value;
				// Looks up the three-argument constructor so generated code keeps
				// NotANumberAsZero; the final true marks the arguments as a complete description.
				ConstructorInfo info = typeof(FarPoint.Win.Spread.Chart.ChartDataSetting).GetConstructor(new Type[] { typeof(FarPoint.Win.Spread.Chart.EmptyValueStyle), typeof(bool), typeof(bool) });
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(info, new object[] { data.EmptyValueStyle, data.ShowHiddenData, data.NotANumberAsZero }, true);
			}
			return null;
		}

        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) {
      if (sourceType == typeof( string ) || sourceType == typeof( System.ComponentModel.Design.Serialization.InstanceDescriptor )) {
        return true;
      }
      return base.CanConvertFrom( context, sourceType );
    }

    public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value ) {
      if (value is string) {
        string text = (string)value;
        // Values containing commas would break this split, so no part of the format may contain a
        // comma.
        string[] words = text.Split( new char[] { ',' } );

        int length = words.Length;
        // Two parts are accepted so that text without the not-a-number part still parses;
        // NotANumberAsZero then defaults to false.
        if (length < 2 || length > 3) {
          ThrowInvalidStringException();
        }

        for (int i = 0; i < length; i++) {
          words[i] = words[i].Trim();
        }

      // Enum.Parse is case-sensitive here and throws ArgumentException, not InvalidCastException,
      // for an unknown name.
      EmptyValueStyle emptyValueStyle = (EmptyValueStyle)Enum.Parse( typeof( EmptyValueStyle ), words[0] );
      // Anything other than the show or hide text is rejected rather than read as hidden.
      bool showHiddenData = words[1].Equals( "Show hidden data", StringComparison.OrdinalIgnoreCase );
      if (!showHiddenData) {
        bool hideHiddenData = words[1].Equals("Hide hidden data", StringComparison.OrdinalIgnoreCase);
        if (hideHiddenData) {
          showHiddenData = false;
        } else {
          ThrowInvalidStringException();
        }
      }
        bool notANumberAsZero = false;
        if (length == 3) {
        notANumberAsZero = words[2].Equals( NotANumberAsZeroText, StringComparison.OrdinalIgnoreCase );
          // The third part must be one of the two known texts; any other text throws.
          if (!notANumberAsZero && !words[2].Equals( NotNumberAsEmptyValueStyleText, StringComparison.OrdinalIgnoreCase )) {
            ThrowInvalidStringException();
          }
        }

        return new FarPoint.Win.Spread.Chart.ChartDataSetting( emptyValueStyle, showHiddenData, notANumberAsZero );
      }
      return base.ConvertFrom( context, culture, value );
    }

    /// <summary>
    /// All format errors surface as InvalidCastException with a localized message.
    /// </summary>
    private void ThrowInvalidStringException() {
      throw new InvalidCastException( SpreadResources.ResourceStrings2.GetString( "RalraNo.StringToChartDataSetting" ) );
    }

}
