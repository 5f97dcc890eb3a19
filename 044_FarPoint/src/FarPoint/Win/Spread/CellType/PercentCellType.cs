/*
 * Shows and edits doubles as percentages, storing them as fractions so that the text "25%" parses
 * to 0.25. The display settings (decimal places, separators, sign, positive and negative patterns,
 * leading zero and range) are kept in fields and pushed into one MaskFormatter. The format-related
 * setters end in SetNewFormat, which rebuilds the mask from GetNewFormat, reapplies the minimum
 * and maximum, and hands the formatter to the open sub-editor. Incoming text goes through Parse,
 * which strips the percent sign and divides by 100, and IsValid checks the result against the
 * inclusive range, except while painting. The editor is an inline number editor or a calculator
 * popup, created lazily before the base builds or initializes the editor control. Settings persist
 * through ISerializable keys and through an XML element stream.
 */
using System;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.SuperEdit;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Displays a number formatted as a percent.
	/// </summary>
	[Serializable, FpDescriptionAttribute( "PercentCellType" )]
	public class PercentCellType : EditBaseCellType, ISerializable, IReuseEditorControl2, IReuseEditorControl
	{
		private const string PercentNotation = " ";
		private const string Point = ".";
		private const string Comma = ",";
		private PercentNegativeFormat mnegativeFormat = PercentNegativeFormat.UseRegional;
		private PercentPositiveFormat mpositiveFormat = PercentPositiveFormat.UseRegional;
		/// <summary>
		/// Written as PercentCellType_saveVersion by GetObjectData. The deserialization constructor
		/// reads the stored negative and positive formats only when the stored version is above 0.
		/// </summary>
		private const int saveVersion = 1;
		/// <summary>
		/// Null means the regional percent sign applies. The PercentSign setter stores an empty
		/// string as null, and GetPercentSignString resolves null to the regional sign.
		/// </summary>
		private string mpercentsign;
		/// <summary>
		/// Fifteen-digit mask for the integer part, used by GetNewFormat when leading zeros are
		/// off. mleadZeroFmtString has the same width in zeros and is used when they are on.
		/// </summary>
		private string mnumberFmtString = "999999999999999";
		private string mleadZeroFmtString = "000000000000000";
		/// <summary>
		/// Default inclusive range used by IsValid and by the formatter's ManageInput. The public
		/// setters accept any value within MinLimit and MaxLimit.
		/// </summary>
		private double minVal = -9.99999999e+6;
		private double maxVal = 9.99999999e+6;
		private bool mshowSeparator;
		/// <summary>
		/// Holds the editor's value as text while PositiveFormat changes, so SetNewFormat reapplies
		/// that value instead of re-reading the editor. It is reset to null right afterwards.
		/// </summary>
		private string maskedText;
		/// <summary>
		/// decChar and sepChar are null when the regional separators apply. Their setters store
		/// empty strings as null.
		/// </summary>
		private string decChar;
		private string sepChar;
		private bool mfixedPoint;
		/// <summary>
		/// -1 means PercentDecimalDigits is taken from the default regional settings. DecimalPlaces
		/// accepts -1 through 16.
		/// </summary>
		private int mdecimalPlaces = -1;
		private LeadingZero leadZero;
		private string calOKText;
		private string calCancelText;

		/// <summary>
		/// Set only while PaintCell runs. IsValid then skips the minimum and maximum check, so
		/// out-of-range values still paint.
		/// </summary>
		private bool isMaxMinValidating;
		/// <summary>
		/// Creates a copy of this cell type.
		/// </summary>
		public override object Clone()
		{
			// The copy starts as the base clone. If that returns this same instance, nothing below
			// runs and the instance itself is returned.
			PercentCellType c = (PercentCellType)base.Clone();

			if ( c == this ) return this;

			if ( BackgroundImage != null )
				c.BackgroundImage = ( Picture )BackgroundImage.Clone();
			// The copy gets its own MaskFormatter built from the current mask, plus a clone of
			// this formatter's regional settings instead of the same reference. SetNewFormat then
			// reapplies the range and mask on the copy.
			c.mMaskFormatter = new MaskFormatter( MaskType.Double, GetNewFormat() );
			if ( mMaskFormatter != null )
				c.mMaskFormatter.RegionSettings = ( IRegionalSettings )(( ICloneable )mMaskFormatter.RegionSettings).Clone();
			c.SetNewFormat();
			
			return c;
		}

		/// <summary>
		/// Tries to bring a value into the allowed range of the cell.
		/// </summary>
		internal override bool CoerceValue( object value, out object result )
		{
			// A valid value passes through unchanged, and that is the only path that returns true.
			// Otherwise the value is read as a number, clamped to the range and handed back
			// through result while the method still returns false. SetEditorValue takes result
			// exactly when the return is false.
			if ( IsValid( value ) )
			{
				result = value;
				return true;
			}
			result = null;
			// Without a sub-editor formatter there is nothing to format with, so result stays
			// null.
			if ( m_subEditor != null && m_subEditor.Formatter != null )
			{
				try
				{
					string text = value is string ? value.ToString() : m_subEditor.Formatter.ToFormattedString( value );
					string percentSign = mMaskFormatter.RegionSettings.PercentSign;
					double number;
					// Only the first occurrence of the sign is removed, and the number is then
					// divided by 100. Example: "150%" becomes "150", then 1.5. Unlike Parse,
					// double.Parse here reads the text with the current culture.
					int signIndex = text.IndexOf( percentSign );
					if ( signIndex != -1 )
					{
						text = text.Remove( signIndex, percentSign.Length );
						number = double.Parse( text ) / 100d;
					}
					else
					{
						number = double.Parse( text );
					}

					// Clamp to the range. With the default maximum of 9.99999999e+6, a number of
					// 2e7 becomes 9.99999999e+6.
					if ( number < minVal )
						result = minVal;
					else if ( number > maxVal )
						result = maxVal;
					else
						result = number;

					// The clamped number is formatted again and read back, because rounding to the
					// shown decimal places can push the displayed value back outside the range.
					string shown = m_subEditor.Formatter.ToFormattedString( result );
					double adjusted;
					signIndex = shown.IndexOf( percentSign );
					if ( signIndex != -1 )
					{
						shown = shown.Remove( signIndex, percentSign.Length );
						adjusted = double.Parse( shown ) / 100d;
					}
					else
					{
						adjusted = double.Parse( shown );
					}

					// When the shown value is out of range, the stored value is rounded at the
					// percent digit count in the direction that keeps it inside. Example: maximum
					// 0.123456 and two percent digits, where 0.123456 is shown as 12.35% and reads
					// back as 0.1235. Scaled by 100 twice it is 1234.56, which truncates to 1234
					// and scales back to 0.1234.
					if ( adjusted < minVal || adjusted > maxVal )
					{
						double displayed = adjusted;
						int digits = m_subEditor.Formatter.RegionSettings.PercentDecimalDigits;
						adjusted = (double)result;
						// A negative digit count scales the other way, dividing instead of
						// multiplying. A factor that is not finite ends the method with false.
						double factor = Math.Pow( 10d, Math.Abs( (double)digits ) );
						if ( double.IsNaN( factor ) || double.IsInfinity( factor ) )
							return false;
						adjusted = digits < 0 ? adjusted / factor : adjusted * factor;
						adjusted *= 100d;
						// Above the maximum, the value rounds down (Floor for negatives, Truncate
						// for positives). Below the minimum, it rounds up (Truncate for negatives,
						// Ceiling for positives).
						if ( displayed > maxVal )
							adjusted = adjusted < 0d ? Math.Floor( adjusted ) : Math.Truncate( adjusted );
						else
							adjusted = adjusted < 0d ? Math.Truncate( adjusted ) : Math.Ceiling( adjusted );
						adjusted /= 100d;
						adjusted = digits < 0 ? adjusted * factor : adjusted / factor;
					}
					result = adjusted;
				}
				catch
				{
					// Any parse or format failure returns false. result keeps whatever was
					// assigned before the failure.
					return false;
				}
				finally
				{
					// Always lowers the formatter's IgnoreThrowFormatException flag, the same flag
					// that Format raises.
					if ( mMaskFormatter != null && mMaskFormatter is MaskFormatter )
						( ( MaskFormatter )mMaskFormatter ).IgnoreThrowFormatException = false;
				}
			}
			return false;
		}

		/// <summary>
		/// Paints the cell without checking the minimum and maximum values.
		/// </summary>
		public override void PaintCell( Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor )
		{
			try
			{
				// The flag is reset in finally. Otherwise an exception while painting would leave
				// range checks off for every later IsValid call.
				isMaxMinValidating = true;
				base.PaintCell( g, r, appearance, value, isSelected, isLocked, zoomFactor );
			}
			finally
			{
				isMaxMinValidating = false;
			}
		}

		/// <summary>
		/// Create a new instance of the PercentCellType class.
		/// </summary>
		public PercentCellType()
		{
			// Calculator button captions come from resources. They reach a CalculatorPopup only
			// when CreateSubEditor builds one.
			calOKText = ResourceHolder.Resources.GetString( "Calculator.OK" ); 
			calCancelText = ResourceHolder.Resources.GetString( "Calculator.Cancel" ); 
			// The formatter starts with the bare digit mask, and the range is set on it before
			// SetNewFormat builds the full percent mask. ApplyPositiveFormat and
			// ApplyNegativeFormat also call SetNewFormat, so the mask is rebuilt three times here.
			mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MinimumValue = minVal;
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MaximumValue = maxVal;
			this.EnumeratedType = EnumeratedType.Percent;
			ApplyPositiveFormat();
			ApplyNegativeFormat();
			SetNewFormat();
		}

		/// <summary>
		/// Create a new instance of the PercentCellType class.
		/// </summary>
		/// <param name="c"></param>
		public PercentCellType( PercentCellType c )
		{
			// Copies the base settings through fields and properties, then the percent settings. A
			// cloneable sub-editor is cloned and marked uninitialized, so it is set up again on
			// first use.
			StringTrim = c.StringTrim;
			base.negred = c.negred;
			base.spin = c.spin;
			TextOrientation = c.TextOrientation;
			TextRotationAngle = c.TextRotationAngle;
			base.wrap = c.wrap;
			base.intg = c.intg;
			base.dec = c.dec;
			BackgroundImage = c.BackgroundImage;
			AcceptsArrowKeys = c.AcceptsArrowKeys;
			EnumeratedType = c.EnumeratedType;
			if ( c.subEditor is ICloneable )
			{
				subEditor = (ISubEditor)((ICloneable)c.subEditor).Clone();
				msubEditorInitialized = false;
			}
			base.mcentralizeEditorControl = c.mcentralizeEditorControl;
			base.FocusIndicatorSize = c.FocusIndicatorSize;
			ReadOnly = c.ReadOnly;
			Static = c.Static;
			calCancelText = c.calCancelText;
			calOKText = c.calOKText;
			NullDisplay = c.NullDisplay;
			passwordChar = c.passwordChar;
			AutoCompleteMode = c.AutoCompleteMode;
			AutoCompleteSource = c.AutoCompleteSource;
			AutoCompleteCustomSource = c.AutoCompleteCustomSource;
			EnableSubEditor = c.EnableSubEditor;
			FocusPosition = c.FocusPosition;
			mnumberFmtString = c.mnumberFmtString;
			mleadZeroFmtString = c.mleadZeroFmtString;
			minVal = c.minVal;
			maxVal = c.maxVal;
			mshowSeparator = c.mshowSeparator;
			decChar = c.decChar;
			sepChar = c.sepChar;
			mfixedPoint = c.mfixedPoint;
			mdecimalPlaces = c.mdecimalPlaces;
			mnegativeFormat = c.mnegativeFormat;
			leadZero = c.leadZero;
			// The formatter is built as Numeric with separators and decimal places from the copied
			// fields. SetNewFormat at the end switches it to Double and installs the generated
			// mask.
			mMaskFormatter = new MaskFormatter( MaskType.Numeric, mnumberFmtString );
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MinimumValue = minVal;
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MaximumValue = maxVal;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.DecimalSeparator = decChar;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.NumberGroupSeparator = sepChar;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentDecimalDigits = GetDecimalPlacesValue();
			maskedText = c.maskedText;
			mpositiveFormat = c.mpositiveFormat;
			// The sign is copied after the formatter exists, so the resolved sign can be written
			// into the formatter's regional settings.
			mpercentsign = c.mpercentsign;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentSign = GetPercentSignString();
			this.EnumeratedType = EnumeratedType.Percent;
			ApplyPositiveFormat();
			ApplyNegativeFormat();
			SetNewFormat();
		}

		/// <summary>
		/// Create a new instance of the PercentCellType class.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected PercentCellType( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// This local shadows the constant and holds the version stored in the stream.
			int saveVersion = info.GetInt32( "PercentCellType_saveVersion" );
			mnumberFmtString = info.GetString( "numberFmtString" );
			mleadZeroFmtString = info.GetString( "leadZeroFmtString" );
			minVal = info.GetDouble( "minVal" );
			maxVal = info.GetDouble( "maxVal" );
			mshowSeparator = info.GetBoolean( "mshowSeparator" );
			decChar = info.GetString( "decimalChar" );
			sepChar = info.GetString( "separatorChar" );
			mfixedPoint = info.GetBoolean( "mfixedPoint" );
			mdecimalPlaces = info.GetInt32( "mdecimalPlaces" );
			// Streams written at version 0 carry no formats, so both formats fall back to
			// PercentAfterWithSpace rather than to the regional default.
			if ( saveVersion > 0 )
			{
				mnegativeFormat = ( PercentNegativeFormat )info.GetValue( "mnegativeFormat", typeof( PercentNegativeFormat ) );
			}
			else
			{
				mnegativeFormat = PercentNegativeFormat.PercentAfterWithSpace;
			}
			leadZero = ( LeadingZero )info.GetValue( "leadZero", typeof( LeadingZero ) );
			// Streams without calculator captions make GetString throw, and the captions then come
			// from resources.
			try
			{
				calOKText = info.GetString( "mcaloktext" );
				calCancelText = info.GetString( "mcalcanceltext" );
			}
			catch //for compatibility with prior version
			{
				calOKText = ResourceHolder.Resources.GetString( "Calculator.OK" ); 
				calCancelText = ResourceHolder.Resources.GetString( "Calculator.Cancel" ); 
			}
			
			// Same formatter setup as the copy constructor. The sign is applied through the
			// PercentSign setter, which stores an empty string as null and regenerates the mask.
			mMaskFormatter = new MaskFormatter( MaskType.Numeric, mnumberFmtString );
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MinimumValue = minVal;
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MaximumValue = maxVal;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.DecimalSeparator = decChar;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.NumberGroupSeparator = sepChar;
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
			( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentDecimalDigits = GetDecimalPlacesValue();

			PercentSign = info.GetString( "mpercentsign" );
			if ( saveVersion > 0 )
			{
				mpositiveFormat = ( PercentPositiveFormat )info.GetValue( "mpositiveFormat", typeof( PercentPositiveFormat ) );
			}
			else
			{
				mpositiveFormat = PercentPositiveFormat.PercentAfterWithSpace;
			}
			this.EnumeratedType = EnumeratedType.Percent;
			ApplyPositiveFormat();
			ApplyNegativeFormat();
			SetNewFormat();
		}

		[SecurityPermissionAttribute( SecurityAction.Demand, SerializationFormatter = true ), SecurityPermissionAttribute( SecurityAction.LinkDemand, SerializationFormatter = true )]
		/// <summary>
		/// Used for the serialization of the cell type.
		/// </summary>
		/// <param name="info">SerializationInfo object for the cell.</param>
		/// <param name="context">StreamingContext object for the cell.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Keys here must match the ones read by the serialization constructor. The version
			// written is saveVersion (1), so readers take the branches that read the stored
			// formats.
			base.GetObjectData( info, context );
			info.AddValue( "PercentCellType_saveVersion", saveVersion );
			info.AddValue( "numberFmtString", mnumberFmtString );
			info.AddValue( "leadZeroFmtString", mleadZeroFmtString );
			info.AddValue( "minVal", minVal );
			info.AddValue( "maxVal", maxVal );
			info.AddValue( "mshowSeparator", mshowSeparator );
			info.AddValue( "decimalChar", decChar );
			info.AddValue( "separatorChar", sepChar );
			info.AddValue( "mfixedPoint", mfixedPoint );
			info.AddValue( "mdecimalPlaces", mdecimalPlaces );
			info.AddValue( "mnegativeFormat", mnegativeFormat );
			info.AddValue( "leadZero", leadZero );
			info.AddValue( "mpercentsign", mpercentsign );
			info.AddValue( "mpositiveFormat", mpositiveFormat );
			info.AddValue( "mcaloktext", calOKText );
			info.AddValue( "mcalcanceltext", calCancelText );
		}

		[EditorBrowsable( EditorBrowsableState.Never )]		
		protected void ApplyNegativeFormat()
		{
			// UseRegional is resolved to the regional pattern number. The enum value is passed as
			// the pattern index, and the mask is then rebuilt.
			int format = ( int )GetNegativeFormatValue();

			if ( mMaskFormatter != null )
				( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentNegativePattern = format;
			SetNewFormat();
		}

		[DefaultValue(PercentNegativeFormat.UseRegional), FpDescriptionAttribute("PercentCellType.NegativeFormat")]
		public PercentNegativeFormat NegativeFormat
		{
			get
			{
				return mnegativeFormat;
			}
			set
			{
				// Only a changed value triggers a rebuild.
				if ( mnegativeFormat != value )
				{
					mnegativeFormat = value;
					ApplyNegativeFormat();
				}
			}
		}

		/// <summary>
		/// Set the button texts inside the percent cell Calculator; 
		/// </summary>
		[FpDescriptionAttribute("PercentCellType.SetCalculatorText"), Browsable(false)]
		public void SetCalculatorText(string okText, string cancelText)
		{
			// The captions are only stored here. A popup that already exists keeps the captions it
			// was built with, because CreateSubEditor passes them only at construction.
			calOKText = okText;
			calCancelText = cancelText;
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		/// <summary>
		/// Get the value of the NegativeFormat.
		/// </summary>
		/// <returns></returns>
		protected PercentNegativeFormat GetNegativeFormatValue()
		{
			// Returns the explicit format. When the setting is UseRegional, the regional
			// PercentNegativePattern is cast to the enum instead.
			if ( mnegativeFormat != PercentNegativeFormat.UseRegional )
			{
				return mnegativeFormat;
			}
			else
			{
				return ( PercentNegativeFormat )SuperEdit.RegionalSettings.DefaultSettings.PercentNegativePattern;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		protected void ApplyPositiveFormat()
		{
			// Same resolution as the negative format, written to PercentPositivePattern before the
			// mask is rebuilt.
			int format = ( int )GetPositiveFormatValue();

			if ( mMaskFormatter != null )
				( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentPositivePattern = format;
			SetNewFormat();
		}

		[DefaultValue(PercentPositiveFormat.UseRegional), FpDescriptionAttribute("PercentCellType.PositiveFormat")]
		public PercentPositiveFormat PositiveFormat
		{
			get
			{
				return mpositiveFormat;
			}
			set
			{
				if ( mpositiveFormat != value ) 
				{
					// While the editor is shown, its value is captured as text so that
					// SetNewFormat, reached through ApplyPositiveFormat, reapplies it under the
					// new pattern. maskedText is cleared afterwards so later rebuilds read the
					// editor directly.
					if ( m_subEditor != null && m_subEditor.Visible )
					{
						maskedText = m_subEditor.Value.ToString();
					}
					mpositiveFormat = value;
					ApplyPositiveFormat();
					maskedText = null;
				}
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		/// <summary>
		/// Get the value of the PositiveFormat.
		/// </summary>
		/// <returns></returns>
		protected PercentPositiveFormat GetPositiveFormatValue()
		{
			if ( mpositiveFormat != PercentPositiveFormat.UseRegional )
			{
				return mpositiveFormat;
			}
			else
			{
				return ( PercentPositiveFormat )SuperEdit.RegionalSettings.DefaultSettings.PercentPositivePattern;
			}
		}

		[DefaultValue((string)null), FpDescriptionAttribute("PercentCellType.PercentSign")]
		public string PercentSign
		{
			get
			{
				return mpercentsign;
			}
			set
			{
				// An empty string means the regional default and is stored as null. The resolved
				// sign goes into the formatter first. ApplyPositiveFormat then rebuilds the mask,
				// and the extra SetNewFormat rebuilds it once more.
				if (value != null && value.Length == 0)
				{
					mpercentsign = null;
				}
				else
				{
					mpercentsign = value;
				}

				if ( mMaskFormatter == null ) 
					mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );

				( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentSign = GetPercentSignString() ;

				ApplyPositiveFormat();
				SetNewFormat();
			}
		}

		/// <summary>
		/// Get the value of the PercentSign.
		/// </summary>
		/// <returns></returns>
		protected string GetPercentSignString()
		{
			// A null sign falls back to the regional percent sign.
			if ( mpercentsign != null )
			{
				return mpercentsign;
			}
			else
			{
				return SuperEdit.RegionalSettings.DefaultSettings.PercentSign;
			}
		}

		[DefaultValue(FarPoint.Win.Spread.CellType.LeadingZero.UseRegional), FpDescriptionAttribute("PercentCellType.LeadingZero")]
		public LeadingZero LeadingZero
		{
			get
			{
				return leadZero;
			}
			set
			{
				// Only a changed value rebuilds the mask. The setting decides whether GetNewFormat
				// uses the zero mask or the nine mask.
				if (leadZero != value)
				{
					leadZero = value;
					SetNewFormat();
				}
			}
		}
		[DefaultValue(1f), FpDescriptionAttribute( "PercentCellType.SpinIntegerIncrement" )]
		public float SpinIntegerIncrement
		{
			get
			{
				return base.intg;
			}
			set
			{
				// Stored in the base field and pushed to the open editor. m_subEditor must be a
				// GeneralEditor for the cast to succeed; this holds for all four spin setters.
				base.intg = value;
				if ( m_subEditor != null )
				{
					( (GeneralEditor)m_subEditor ).IntegerIncrement =  base.intg;
				}
			}
		}
        [DefaultValue(0.1f), FpDescriptionAttribute( "PercentCellType.SpinDecimalIncrement" )]
        public float SpinDecimalIncrement
        {
            get
            {
                return base.dec;
            }
            set
            {
                // Same pattern as SpinIntegerIncrement, for the decimal step.
                base.dec = value;
                if ( m_subEditor != null )
                {
                    ( (GeneralEditor)m_subEditor ).DecimalIncrement = base.dec;
                }
            }
        }

		[DefaultValue(false), FpDescriptionAttribute( "PercentCellType.SpinButton" )]
		public bool SpinButton
		{
			get
			{
				return base.spin;
			}
			set
			{
				// Switches the open editor between spin buttons and no buttons.
				base.spin = value;
				if ( m_subEditor != null )
				{
					( (GeneralEditor)m_subEditor ).ButtonStyle = base.spin ? ButtonStyle.SpinButton : ButtonStyle.No;
				}
			}
		}

		
		[DefaultValue(false), FpDescriptionAttribute( "PercentCellType.SpinWrap" )]
		public bool SpinWrap
		{
			get
			{
				return base.wrap;
			}
			set
			{
				// Tells the open editor whether spinning wraps around.
				base.wrap = value;
				if ( m_subEditor != null )
				{
					( (GeneralEditor)m_subEditor ).ButtonWrap = base.wrap;
				}
			}
		}

		protected string GetNewFormat( )
		{
			string fmt;
			// Leading zeros are on when the setting is Yes, or when its underlying value is 0 and
			// the regional NumberLeadingZero is 1.
			bool zero = (leadZero == FarPoint.Win.Spread.CellType.LeadingZero.Yes ) ||
				((int)leadZero == 0 && SuperEdit.RegionalSettings.DefaultSettings.NumberLeadingZero == 1);
			int n = GetDecimalPlacesValue();
			// The fraction is "." followed by n zeros when FixedPoint is set, or by n nines
			// otherwise. With zero places it is null, which adds nothing to the concatenation.
			string decimalp = n != 0 ? "."+new string(mfixedPoint?'0':'9', n) : null;
			string basef = zero? mleadZeroFmtString : mnumberFmtString ;
			// Only PercentBefore puts the sign first, and every other pattern puts it last.
			// Example: no leading zeros, two places, not fixed, separator shown and PercentAfter
			// give ",999999999999999.99%". PercentBefore gives "%,999999999999999.99".
			if ( mpositiveFormat == PercentPositiveFormat.PercentAfter )
			{
				fmt = (mshowSeparator?","+basef:basef)+decimalp+"%";
			}
			else if ( (int)mpositiveFormat == 0 )
			{
				fmt = (mshowSeparator?","+basef:basef)+decimalp+"%";
			}
			else if( mpositiveFormat == PercentPositiveFormat.PercentBefore )
			{
				fmt = "%"+(mshowSeparator?","+basef:basef)+decimalp;
			}
			else
			{
				fmt = (mshowSeparator?","+basef:basef)+decimalp+"%";
			}
			return fmt;
		}

		/// <summary>
		/// Called when you want to update the display.
		/// </summary>
		protected void SetNewFormat()
		{
			// When a formatter exists, it is switched to Double, given the new mask and reparsed;
			// a newly created one gets only the bare digit mask. The range is reapplied in both
			// cases.
			string fmt = GetNewFormat();
			if ( mMaskFormatter == null )
				mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
			else
			{
				( ( MaskFormatter )mMaskFormatter ).MaskType = MaskType.Double;
				( ( MaskFormatter )mMaskFormatter ).FormatString = fmt;
				( ( MaskFormatter )mMaskFormatter ).ParseFormatString();
			}
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MinimumValue = minVal;
			( ( MaskFormatter )mMaskFormatter ).ManageInput.MaximumValue = maxVal;
			// The open editor gets the formatter, and its current value (or maskedText when set)
			// is applied again so the shown text follows the new mask. An empty string value is
			// left alone. Both conversions use the invariant culture.
			if ( m_subEditor != null )
			{
				((GeneralEditor)m_subEditor).Formatter = (ISubEditorFormatter)((MaskFormatter)mMaskFormatter);
				if ( m_subEditor.Value != null && m_subEditor.Visible )
				{
					if ( (!(m_subEditor.Value is string)) || m_subEditor.Value.ToString().Length != 0 )
					{
						if ( maskedText != null )
						{
							m_subEditor.ApplyMaskValue( Convert.ToDouble( maskedText, CultureInfo.InvariantCulture ) );
						}
						else
						{
							m_subEditor.ApplyMaskValue( Convert.ToDouble( m_subEditor.Value, CultureInfo.InvariantCulture ) );
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the DecimalPlaces value.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected int GetDecimalPlacesValue()
		{
			// -1 falls back to the regional percent digit count. GetNewFormat and the formatter's
			// digit settings use this resolved value.
			if ( mdecimalPlaces != -1 )
			{
				return mdecimalPlaces;
			}
			else
			{
				return SuperEdit.RegionalSettings.DefaultSettings.PercentDecimalDigits;
			}
		}

		/// <summary>
		/// Returns the DecimalSeparator value.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected string GetDecimalSeparatorString()
		{
			// A null decChar falls back to the regional decimal separator.
			if ( decChar != null )
			{
				return decChar;
			}
			else
			{
				return SuperEdit.RegionalSettings.DefaultSettings.DecimalSeparator;
			}
		}

		[DefaultValue((string)null), FpDescriptionAttribute("PercentCellType.DecimalSeparator")]
		public string DecimalSeparator
		{
			get
			{
				return decChar;
			}
			set
			{
				// An empty string restores the regional separator by storing null. The resolved
				// separator is written to the formatter before the mask is rebuilt.
				if (value != null && value.Length == 0)
				{
					decChar = null;
				}
				else
				{
					decChar = value;
				}
                if (mMaskFormatter == null)
					mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
				( ( MaskFormatter )mMaskFormatter ).RegionSettings.DecimalSeparator = GetDecimalSeparatorString();
				SetNewFormat();
			}
		}

		[DefaultValue(-1), FpDescriptionAttribute("PercentCellType.DecimalPlaces")]
		public int DecimalPlaces
		{
			get
			{
				return mdecimalPlaces;
			}
			set
			{
				// Values outside -1 through 16 are ignored without an error. Both the number and
				// the percent digit counts are set from the resolved value.
				if (value >= -1 &&  value <= 16 )
				{
					mdecimalPlaces = value;
					if ( mMaskFormatter == null )
						mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
					( ( MaskFormatter )mMaskFormatter ).RegionSettings.NumberDecimalDigits = GetDecimalPlacesValue();
					( ( MaskFormatter )mMaskFormatter ).RegionSettings.PercentDecimalDigits = GetDecimalPlacesValue();
					SetNewFormat();
				}
			}
		}

		[DefaultValue(false), FpDescriptionAttribute( "PercentCellType.NegativeRed" )]
		public bool NegativeRed
		{
			get
			{
				return negred;
			}
			set
			{
				// Only stored in the base field, with no mask rebuild.
				negred = value;
			}
		}

		[DefaultValue(false), FpDescriptionAttribute("PercentCellType.FixedPoint")]
		public bool FixedPoint
		{
			get
			{
				return mfixedPoint;
			}
			set
			{
				// Changes whether GetNewFormat pads the decimals with 0 (fixed) or with 9.
				if (mfixedPoint != value)
				{
					mfixedPoint = value;
					SetNewFormat();
				}
			}
		}

		/// <summary>
		/// Hard bounds of ±9.99999999999999E+14, checked by the MaximumValue and MinimumValue
		/// setters.
		/// </summary>
		internal static double MaxLimit
        {
            get 
            {
                return 9.99999999999999E+14;
            }
        }
        internal static double MinLimit
        {
            get
            {
                return -9.99999999999999E+14;
            }
        }

        [DefaultValue(9.99999999e+6), FpDescriptionAttribute("PercentCellType.MaximumValue")]
		public double MaximumValue
		{
			get
			{
				return maxVal;
			}
			set
			{
                // An out-of-limit value throws ArgumentOutOfRangeException before any state
                // changes. The new maximum goes to the formatter's input manager, and the open
                // editor's value is reapplied as in SetNewFormat, without rebuilding the mask.
                if (value < MinLimit || value > MaxLimit)
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CellType.ValueOutOfRange"));
				maxVal = value;
				if ( mMaskFormatter == null )
					mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
				( ( MaskFormatter )mMaskFormatter ).ManageInput.MaximumValue = maxVal;
				if ( m_subEditor != null )
				{
					((GeneralEditor)m_subEditor).Formatter = (ISubEditorFormatter)((MaskFormatter)mMaskFormatter);
					if ( m_subEditor.Value != null && m_subEditor.Visible )
					{
						if ( (!(m_subEditor.Value is string)) || m_subEditor.Value.ToString().Length != 0 )
						{
							if ( maskedText != null )
							{
								m_subEditor.ApplyMaskValue( Convert.ToDouble( maskedText, CultureInfo.InvariantCulture ) );
							}
							else
							{
								m_subEditor.ApplyMaskValue( Convert.ToDouble( m_subEditor.Value, CultureInfo.InvariantCulture ) );
							}
						}
					}
				}
			}
		}

		[DefaultValue(-9.99999999e+6), FpDescriptionAttribute("PercentCellType.MinimumValue")]
		public double MinimumValue
		{
			get
			{
				return minVal;
			}
			set
			{
                // Mirrors MaximumValue: the limits are checked first, then the minimum is set on
                // the formatter and the editor's value is reapplied.
                if (value < MinLimit || value > MaxLimit)
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CellType.ValueOutOfRange"));
				minVal = value;
				if ( mMaskFormatter == null )
					mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
				( ( MaskFormatter )mMaskFormatter ).ManageInput.MinimumValue = minVal;
				if ( m_subEditor != null )
				{
					((GeneralEditor)m_subEditor).Formatter = (ISubEditorFormatter)((MaskFormatter)mMaskFormatter);
					if ( m_subEditor.Value != null && m_subEditor.Visible )
					{
						if ( (!(m_subEditor.Value is string)) || m_subEditor.Value.ToString().Length != 0 )
						{
							if ( maskedText != null )
							{
								m_subEditor.ApplyMaskValue( Convert.ToDouble( maskedText, CultureInfo.InvariantCulture ) );
							}
							else
							{
								m_subEditor.ApplyMaskValue( Convert.ToDouble( m_subEditor.Value, CultureInfo.InvariantCulture ) );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the value of the Separator.
		/// </summary>
		/// <returns></returns>
		protected string GetSeparatorCharacter()
		{
			// A null sepChar falls back to the regional group separator.
			if ( sepChar != null )
			{
				return sepChar;
			}
			else
			{
				return SuperEdit.RegionalSettings.DefaultSettings.NumberGroupSeparator;
			}
		}

		[DefaultValue((string)null), FpDescriptionAttribute("PercentCellType.Separator")]
		public string Separator
		{
			get
			{
				return sepChar;
			}
			set
			{
				// An empty string restores the regional separator by storing null. The resolved
				// separator is written to the formatter before the mask is rebuilt.
				if (value != null && value.Length == 0)
				{
					sepChar = null;
				}
				else
				{
					sepChar = value;
				}
				if ( mMaskFormatter == null )
					mMaskFormatter = new MaskFormatter( MaskType.Double, mnumberFmtString );
				(( MaskFormatter )mMaskFormatter ).RegionSettings.NumberGroupSeparator = GetSeparatorCharacter();
				SetNewFormat();
			}
		}

		[DefaultValue(false), FpDescriptionAttribute("PercentCellType.ShowSeparator")]
		public bool ShowSeparator
		{
			get
			{
				return mshowSeparator;
			}
			set
			{
				// Rebuilds the mask on every assignment, changed or not. When the setting is true,
				// GetNewFormat puts a comma before the digit mask.
				mshowSeparator = value;
				SetNewFormat();
			}
		}

		public override object Parse(string s)
		{
            bool result = false;
            double val = 0.0;

            // Reads with the invariant culture and NumberStyles.Any. Text containing the
            // formatter's sign loses its first occurrence and is divided by 100, so "25%" gives
            // 0.25 while "0.25" stays 0.25. Unparsable or out-of-range text gives null, and s must
            // not be null because IndexOf is called on it.
            int idxOfPercent = s.IndexOf(((MaskFormatter)mMaskFormatter).RegionSettings.PercentSign);
            if (idxOfPercent != -1)
            {
                s = s.Remove(idxOfPercent, ((MaskFormatter)mMaskFormatter).RegionSettings.PercentSign.Length);
                result = double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out val);

                if (result == true)
                {
                    val /= 100.0;
                    // An invalid value that had the sign falls through to the final return null.
                    if (IsValid(val))
                        return val;
                }
            }
            else
            {
                result = double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out val);

                if (result == true)
                {
                    if (IsValid(val))
                        return val;
                    else
                        return null;
                }
            }

            return null;
		}

		public override string Format( object obj )
		{
			// Strings are parsed first so percent text reaches the base formatter as a number.
			// Text that Parse rejects becomes null.
			if ( obj != null && obj is string )
			{
				obj = Parse( obj as string );
            }
            try
			{
                // The flag is raised only for the duration of base.Format and lowered in finally,
                // even if formatting throws.
                if (mMaskFormatter != null && mMaskFormatter is MaskFormatter)
                {
                    ((MaskFormatter)mMaskFormatter).IgnoreThrowFormatException = true;
                }
                return base.Format(obj);
            }
			finally
			{
                if (mMaskFormatter != null && mMaskFormatter is MaskFormatter)
                {
                    ((MaskFormatter)mMaskFormatter).IgnoreThrowFormatException = false;
                }
            }
		}

		public override Control GetEditorControl(Appearance appearance, float zoomFactor)
		{
			// The sub-editor must exist before the base builds the editor control.
			CreateSubEditor( appearance );
			return base.GetEditorControl( appearance, zoomFactor );
		}

		private void CreateSubEditor( Appearance appearance )
		{
			// Runs only while subEditor is null and sub-editing is enabled. Centralized editing
			// uses an inline number editor scaled by TouchDropDownScale, with 0 treated as 1.
			// Otherwise a calculator popup is built with the stored captions.
			if ( subEditor == null && EnableSubEditor )
			{
				msubEditorInitialized = true;
				if ( this.mcentralizeEditorControl )
				{
					subEditor = new InlineNumberEditor( appearance.VisualStyles );
					((InlineNumberEditor)subEditor).ScaleFactor =  appearance.TouchDropDownScale == 0 ? 1 : appearance.TouchDropDownScale;
				}
				else
					subEditor = new CalculatorPopup( calOKText, this.calCancelText, appearance.VisualStyles );

				if ( this.mcentralizeEditorControl )
				{
					// The control is scaled by ScaleDimensionX on both axes.
					Control ctrl = subEditor.GetSubEditorControl();
					if ( ctrl != null )
						ctrl.Scale( new SizeF( appearance.ScaleDimensionX , appearance.ScaleDimensionX ) );
				}
			}
		}

		/// <summary>
		/// Gets the control's preferred size.
		/// </summary>
		/// <param name="g">The graphics object.</param>
		/// <param name="size">The size.</param>
		/// <param name="appearance">The appearance.</param>
		/// <param name="value">The value.</param>
		/// <param name="zoomFactor">the zoom factor</param>
		/// <returns></returns>
		public override Size GetPreferredSize( Graphics g, Size size, Appearance appearance, object value, float zoomFactor )
		{
			// When spin buttons are drawn as a secondary button outside a centralized editor,
			// their width is taken off before the base measures and added back afterwards. The
			// height is then at least the arrow height. Widths scale by zoom times 96 over the
			// current DPI, so a 17-pixel scroll bar at zoom 1 and 96 DPI gives 17.
			if ( this.spin && !this.mcentralizeEditorControl && appearance.DrawSecondaryButton )
				size.Width -= (int)( SystemInformation.VerticalScrollBarWidth * zoomFactor * 96f / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width );
			Size s = base.GetPreferredSize( g, size, appearance, value, zoomFactor );
			if ( this.spin && !this.mcentralizeEditorControl && appearance.DrawSecondaryButton )
			{
				s.Width += (int)( SystemInformation.VerticalScrollBarWidth * zoomFactor * 96f / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width );
				s.Height = (int)Math.Max( SystemInformation.VerticalScrollBarArrowHeight * zoomFactor * 96f / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Height, s.Height );
			}
			return s;
		}

		/// <summary>
		/// Gets the value from the editor control to apply to a cell.
		/// </summary>
		/// <returns>Returns the value from the editor.</returns>
		public override object GetEditorValue()
		{
			string s = null;
			object value = null;
			// A null or disposed editor gives null. Without pending changes, the editor's own
			// EditorValue is returned as is. With changes, its text is converted by the formatter,
			// or by Parse when there is no formatter.
			if ( m_subEditor != null && !m_subEditor.IsDisposed )
			{
				if ( m_subEditor.HasPendingChanges() )
				{
					s = m_subEditor.Text;
					if ( s != null && s.Length != 0 )
					{
						if ( m_subEditor.Formatter != null )
						{
							value = m_subEditor.Formatter.FromFormattedString( s );
						}
						else
						{
							value = Parse(s);
                        }
                        // Numeric results are converted to double so the cell receives a single
                        // numeric type.
                        if (value is int || value is double
                            || value is decimal || value is float || value is long || value is byte || value is float)
                            value = Convert.ToDouble(value);
					}
				}
				else
				{
					return m_subEditor.EditorValue;
				}
			}
			// Null, and any value whose text is empty, come back as null.
			if ( value == null ) 
			{
				return null;
			}
			else if ( value.ToString().Length != 0 )
			{
				return value;
			}
			else 
			{
				return null;
			}
		}

		/// <summary>
		/// Sets the value in the editor control.
		/// </summary>
		/// <param name="value">The value to place in the editor.</param>
		public override void SetEditorValue(object value)
		{
			// Nothing is done before the editor exists.
			if ( m_subEditor == null ) 
			{
				return;
			}
            // For an invalid value, CoerceValue always returns false, so its result replaces the
            // value. With a formatter present, this means out-of-range numbers reach the editor
            // clamped and rounded to fit.
            if (!IsValid(value))
            {
                object result = null;
                if (!CoerceValue(value, out result))
                    value = result;
            }

			// EditorValue receives the value before conversion. The text below is built from a
			// double, or from Parse for strings.
			this.m_subEditor.EditorValue = value;
			if ( CalculatorControl.IsNumericValue( value ) )
			{
				value = Convert.ToDouble( value );
			}
			else if ( value is string )
			{
				value = Parse( value.ToString() );
			}
			// Null and DBNull clear the text.
			if ( value == null || value is DBNull )
				m_subEditor.Text = null;

			string s = null;
			if ( m_subEditor.Formatter != null && value != null )
			{
				string ss = null;
				// A formatter failure leaves empty text. Without a formatter, the plain ToString
				// is used.
				try
				{
					ss = m_subEditor.Formatter.ToFormattedString( value );
				}
				catch
				{
					s = string.Empty;
				}
				if ( ss != null )
				{
					s = ss;
				}
			}
			if ( s == null && value != null && m_subEditor.Formatter == null )
			{
				s = value.ToString();
			}
			m_subEditor.Text = s;
		}

		/// <summary>
		/// Serializes the current cell to an XML text writer.
		/// </summary>
		/// <param name="w">The XML text writer to which the cell is serialized.</param>
		/// <returns>Returns a value indicating success.</returns>
		public override bool Serialize(XmlTextWriter w)
		{
			// Writes the base settings first, then one element per setting in the invariant
			// culture. Separators and the sign are written only when non-empty, so an absent
			// element means the regional default. PercentSign comes last, and Deserialize relies
			// on that to stop.
			base.Serialize(w);
			if(decChar != null && decChar.Length > 0)
				Serializer.SerializeString(decChar, "DecimalSeparator", w);
			w.WriteElementString("DecimalPlaces", mdecimalPlaces.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("FixedPoint", mfixedPoint.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(leadZero, "LeadingZero", w);
			w.WriteElementString("MaximumValue", maxVal.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("MinimumValue", minVal.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("NegativeRed", negred.ToString(CultureInfo.InvariantCulture));
			if(sepChar != null && sepChar.Length > 0)
				Serializer.SerializeString(sepChar, "Separator", w);
			w.WriteElementString("ShowSeparator", mshowSeparator.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinButton", spin.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinIntegerIncrement", intg.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("SpinDecimalIncrement", dec.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("SpinWrap", wrap.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(mpositiveFormat, "PositiveFormat", w);
			Serializer.SerializeEnum(mnegativeFormat, "NegativeFormat", w);
			if(mpercentsign != null && mpercentsign.Length > 0)
				Serializer.SerializeString(mpercentsign, "PercentSign", w);
			return true;
		}

		/// <summary>
		/// Deserializes the current cell from an XmlNodeReader object.
		/// </summary>
		/// <param name="r">The XmlTextReader object to use for deserialization.</param>
		/// <returns>Returns a value indicating success.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			// Each flag marks which element's text is being read. An Element node sets the flag,
			// the next Text node applies the value through the public setter, and the EndElement
			// clears it. Setters run their usual checks, so an out-of-limit MaximumValue throws.
			bool decimalPlaces = false;
			bool fixedPoint = false;
			bool leadingZero = false;
			bool maximumValue = false;
			bool minimumValue = false;
			bool negativeFormat = false;
			bool negativeRed = false;
			bool separator = false;
			bool showSeparator = false;
			bool spinButton = false;
			bool spinIntegerIncrement = false;
            bool spinDecimalIncrement = false;
			bool spinWrap = false;
			bool positiveFormat = false;
			bool percentSign = false;
            
			base.Deserialize(r);
			// An empty element has no children to read.
			if (r.IsEmptyElement) return true;

			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						// String settings are read directly through Serializer.DeserializeString
						// rather than in the Text case.
						if (r.Name.Equals("DecimalSeparator"))
							DecimalSeparator = Serializer.DeserializeString(r);
						else if (r.Name.Equals("DecimalPlaces"))
							decimalPlaces = true;
						else if(r.Name.Equals("FixedPoint"))
							fixedPoint = true;
						else if(r.Name.Equals("LeadingZero"))
							leadingZero = true;
						else if(r.Name.Equals("MaximumValue"))
							maximumValue = true;
						else if(r.Name.Equals("MinimumValue"))
							minimumValue = true;
						else if(r.Name.Equals("NegativeFormat"))
							negativeFormat = true;
						else if(r.Name.Equals("NegativeRed"))
							negativeRed = true;
						else if(r.Name.Equals("Separator"))
							Separator = Serializer.DeserializeString(r);
						else if(r.Name.Equals("ShowSeparator"))
							showSeparator = true;
						else if(r.Name.Equals("SpinButton"))
							spinButton = true;
						else if(r.Name.Equals("SpinIntegerIncrement"))
							spinIntegerIncrement = true;
                        else if(r.Name.Equals("SpinDecimalIncrement"))
							spinDecimalIncrement = true;
						else if(r.Name.Equals("SpinWrap"))
							spinWrap = true;
						else if(r.Name.Equals("PositiveFormat"))
							positiveFormat = true;
						else if(r.Name.Equals("PercentSign"))
						{
							// PercentSign is the last element that Serialize writes, and its end
							// element stops reading with true.
							percentSign = true;
							PercentSign = Serializer.DeserializeString(r);
						}
						break;
					case XmlNodeType.Text:
						if(decimalPlaces == true)
							DecimalPlaces = XmlConvert.ToInt32(r.Value);
						else if(fixedPoint == true)
							FixedPoint = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(leadingZero == true)
							LeadingZero = (LeadingZero)(LeadingZero)Serializer.DeserializeEnumValue(r.Value, typeof(LeadingZero));
						else if(maximumValue == true)
							MaximumValue = XmlConvert.ToDouble(r.Value);
						else if(minimumValue == true)
							MinimumValue = XmlConvert.ToDouble(r.Value);
						else if(negativeFormat == true)
							NegativeFormat = (PercentNegativeFormat)(PercentNegativeFormat)Serializer.DeserializeEnumValue(r.Value, typeof(PercentNegativeFormat));
						else if(negativeRed == true)
							NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(showSeparator == true)
							ShowSeparator = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(spinButton == true)
							SpinButton = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(spinIntegerIncrement == true)
							SpinIntegerIncrement = XmlConvert.ToSingle(r.Value);
                        else if (spinDecimalIncrement == true)
                            SpinDecimalIncrement = XmlConvert.ToSingle(r.Value);
						else if(spinWrap == true)
							SpinWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(positiveFormat == true)
							PositiveFormat = (PercentPositiveFormat)(PercentPositiveFormat)Serializer.DeserializeEnumValue(r.Value, typeof(PercentPositiveFormat));
						break;
					case XmlNodeType.EndElement:
						if(decimalPlaces == true && r.Name.Equals("DecimalPlaces"))
							decimalPlaces = false;
						else if(fixedPoint == true && r.Name.Equals("FixedPoint"))
							fixedPoint = false;
						else if(leadingZero == true && r.Name.Equals("LeadingZero"))
							leadingZero = false;
						else if(maximumValue == true && r.Name.Equals("MaximumValue"))
							maximumValue = false;
						else if(minimumValue == true && r.Name.Equals("MinimumValue"))
							minimumValue = false;
						else if(negativeFormat == true && r.Name.Equals("NegativeFormat"))
							negativeFormat = false;
						else if(negativeRed == true && r.Name.Equals("NegativeRed"))
							negativeRed = false;
						else if(showSeparator == true && r.Name.Equals("ShowSeparator"))
							showSeparator = false;
						else if(spinButton == true && r.Name.Equals("SpinButton"))
							spinButton = false;
						else if(spinIntegerIncrement == true && r.Name.Equals("SpinIntegerIncrement"))
							spinIntegerIncrement = false;
                        else if (spinDecimalIncrement == true && r.Name.Equals("SpinDecimalIncrement"))
                            spinDecimalIncrement = false;
						else if(spinWrap == true && r.Name.Equals("SpinWrap"))
							spinWrap = false;
						else if(positiveFormat == true && r.Name.Equals("PositiveFormat"))
							positiveFormat = false;
						else if(percentSign == true && r.Name.Equals("PercentSign"))
							return true;
						break;
				}
			}
			return true;
		}

		public override bool IsValid( object value )
		{
			// Null, DBNull and empty strings count as valid, so a cell may be empty. Non-strings
			// are converted with the invariant culture, and any conversion failure is invalid.
			if ( value == null || value is DBNull || value is string && ((string)value).Length == 0 )
			{
				return true;
			}
			//convert the value to the appropriate form.
            double dtemp;
			if ( !(value is string) )
			{
                try
				{
					dtemp = Convert.ToDouble( value, CultureInfo.InvariantCulture );
				}
				catch
				{
					return false;
				}
			}
            else
            {
                try
                {
                    // Strings go through Parse, which already applies the range through IsValid on
                    // the resulting double and returns null when that fails. Out-of-range text is
                    // therefore rejected here as not a double.
                    object temp = Parse(value as string);
                    if (temp is double)
                    {
                        dtemp = (double)temp;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
			if ( isMaxMinValidating ) //skip MAX_MIN check temporarily
				return true;
			// The range is inclusive. With the defaults, 9.99999999e+6 is valid and 1e7 is not.
			if ( minVal <= dtemp && dtemp <= maxVal )
			{
				return true;
			}
			return false;
		}

		#region IReusableEditorControl2 Members

		public bool IsReusable(Control control)
		{
			// Any GeneralEditor control can be taken over by this cell type.
			return control is GeneralEditor;
		}
		#endregion

		#region IReuseEditorControl Members

		public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
		{
			// Delegates to the shared reuse helper, passing this cell type.
			return GetReusableEditorControl( this, parent, appearance, zoomFactor );
		}

		#endregion

		public override void InitializeEditorControl( Control control, Appearance appearance, float zoomFactor )
		{
			// Makes sure the sub-editor exists before the base initializes a reused control.
			CreateSubEditor( appearance );
			base.InitializeEditorControl( control, appearance, zoomFactor );
		}
	}
}
