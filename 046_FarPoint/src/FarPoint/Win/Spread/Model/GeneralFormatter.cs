/*
 * Converts cell values to display text and parses typed text back into values, switching between
 * date handling and number handling. Format sends DateTime, DateTimeOffset and OLE Automation
 * numbers through date patterns in date mode, and sends the built-in numeric types through
 * FormatNumber otherwise. Both use the instance's DateTimeFormatInfo or NumberFormatInfo, or the
 * current culture when those are null. Parse tries hexadecimal, plain, grouped, currency and
 * percent numbers, then date patterns from static tables, then time spans, booleans and calc
 * errors. It reports the format string and provider it inferred through ref parameters. Static
 * pattern tables are built once, and instance settings raise the ILabelFormatter Changed event
 * when they change.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization;

using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Specifies formatting of the value.
	/// </summary>
    [Serializable, TypeConverter(typeof(GeneralFormatterConverter))]
	public class GeneralFormatter : FarPoint.Win.Spread.CellType.IFormatter, ISerializable, ILabelFormatter2, ILabelFormatter, ICloneable
    {
        /// <summary>
        /// Lets design-time code serialization rebuild a formatter through the three-argument
        /// constructor. Only formatString, isDateFormat and chartMode are carried; any
        /// DateTimeFormat or NumberFormat set on the instance is not part of the descriptor.
        /// </summary>
        private class GeneralFormatterConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
                    GeneralFormatter generalFormatter = (GeneralFormatter)value;
                    // The final false marks the descriptor as not a complete description of the
                    // instance, since the provider objects are left out.
                    System.ComponentModel.Design.Serialization.InstanceDescriptor id 
                        = new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                        typeof(GeneralFormatter).GetConstructor(new Type[] { typeof(string), typeof(bool), typeof(bool) }),
                        new object[] { generalFormatter.formatString, generalFormatter.isDateFormat, generalFormatter.chartMode }, false);
                    return id;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

		/// <summary>
		/// Open interval for OLE Automation date numbers, matching the range DateTime.FromOADate
		/// accepts. Every check in this class uses strict comparisons, so a value equal to either
		/// bound is treated as out of range and kept as a number or string.
		/// </summary>
		private const double OADateMin = -657435d;
		private const double OADateMax = 2958466d;

		/// <summary>
		/// Filled once by SetupExcelFormat from the culture chosen by InitializeDateTimeFormat when
		/// it first runs, not from a fixed English culture. Parse tries these patterns before the
		/// per-language table. Null doubles as the "not yet built" flag.
		/// </summary>
		static private string[] gregorianEnFormats = null;
		/// <summary>
		/// Per-language pattern tables returned by InitializeDateTimeFormat and scanned by
		/// ParseDateTimeWithProps. An empty table makes that scan match nothing, so those languages
		/// rely only on gregorianEnFormats and the other fallbacks.
		/// </summary>
		static private string[] englishFormats;
		static private string[] japaneseFormats;
		static private string[] koreaFormats;
		static private string[] hebrewFormats;
		static private string[] thaiFormats;
		static private string[] taiwanFormats;
		static private string[] arabicFormats;
		/// <summary>
		/// Version resource of the system kernel32.dll, or null when the file is absent. Parse
		/// reads its Language text to decide whether a backslash counts as a currency sign.
		/// </summary>
		static private FileVersionInfo osVersionFileVersionInfo;

		private string formatString = string.Empty;
		/// <summary>
		/// Null means the current culture is used wherever a date provider is needed.
		/// </summary>
		private DateTimeFormatInfo dateTimeFormat;		
		private System.Globalization.NumberFormatInfo numberFormat;
		/// <summary>
		/// Selects date handling over number handling. Format and Parse both rewrite it when the
		/// format string is a single character, so it can change after construction.
		/// </summary>
		private bool isDateFormat = false;
		/// <summary>
		/// When set, Format does not switch to JapaneseCalendar for patterns containing gg.
		/// </summary>
		private bool chartMode;
		/// <summary>
		/// Enables an extra exact parse against formatString in Parse. It is neither serialized nor
		/// copied by Clone, so it resets to false on both paths.
		/// </summary>
		internal bool ExactParseEnabled = false;

		static GeneralFormatter()
		{
			// The six leading and three trailing slots are empty strings. They stay in the table,
			// so ParseDateTimeWithProps keeps them as candidates.
			englishFormats = new string[] { "", "", "", "", "", "", "MM/d/yyyy", "MMM d", "MMM d, yyyy", "MMMM d", "MMM-d", "MMMM-d", "MMMM d, yyyy", "MM-d-yy", "MM-d-yyyy", "d-MMM-yyyy", "yy/M/d", "yyyy/M/d", "yy/MM/dd", "yyyy/MM/dd", "", "", "" };
			// Returned for the ja-JP branch of InitializeDateTimeFormat. Entries containing gg
			// make Parse parse again with JapaneseCalendar.
			japaneseFormats = new string[] { "", "", "", "", "", "", "ggyy�NMM��dd��", "ggyy�NMM��dd�� (ddd)", "ggyy�NMM��dd�� dddd", "ggy�NM��d��", "ggy�NM��d�� (ddd)", "ggy�NM��d�� dddd", "gg yy�NMM��dd��", "gg yy�NMM��dd�� (ddd)", "gg yy�NMM��dd�� dddd", "gg y�NM��d��", "gg y�NM��d�� (ddd)", "gg y�NM��d�� dddd", "H:m", "H:mm", "HH:mm", "h:mm tt", "hh:mm tt", "tt h:mm", "tt hh:mm", "HH:mm:ss", "h:mm:ss tt", "hh:mm:ss tt", "tt h:mm:ss", "tt hh:mm:ss", "yyyy/M/d", "yyyy/MM/dd", "yyyy/M/d h:m tt", "yyyy/M/d tt h:m", "yyyy/MM/dd hh:mm tt", "yyyy/MM/dd tt hh:mm", "yyyy/M/d HH:mm", "yyyy/MM/dd HH:mm", "H��mm��", "H��mm��ss�b", "HH��mm��", "HH��mm��ss�b", "tt h��mm��", "tt h��mm��ss�b'", "tt hh��mm��", "tt hh��mm��ss�b", "d/M/yy", "d/M/yyyy", "dd/MM/yy", "dd/MM/yyyy", "", "", "" };
			koreaFormats = new string[0];
			hebrewFormats = new string[0];
			thaiFormats = new string[0];
			taiwanFormats = new string[0];
			arabicFormats = new string[0];
			// Read only once for the whole process; a missing file leaves the field null, and
			// Parse then treats the OS as non-Japanese.
			osVersionFileVersionInfo = File.Exists(Environment.SystemDirectory + "\\kernel32.dll") ? FileVersionInfo.GetVersionInfo(Environment.SystemDirectory + "\\kernel32.dll") : null;
			// Builds gregorianEnFormats from the culture of the thread running the static
			// constructor.
			SetupExcelFormat();
		}

		/// <summary>
		/// Empty format string, numeric mode and null providers, so everything falls back to the
		/// current culture.
		/// </summary>
		public GeneralFormatter()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralFormatter"/> class which provides formatting.
		/// </summary>
		/// <param name="formatString"></param>
		/// <param name="isDateFormat"></param>
		public GeneralFormatter(string formatString, bool isDateFormat)
		{
			// Both providers stay null. A null formatString is accepted and is treated by Format
			// and FormatNumber the same as an empty one.
			this.formatString = formatString;
			this.isDateFormat = isDateFormat;
		}

        /// <summary>
        /// Version number written into every stream. The deserialization constructor reads
        /// chartMode only when the stored version is 1 or higher.
        /// </summary>
        internal const int _saveVersion = 1;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GeneralFormatter(string formatString, bool isDateFormat, bool chartMode)
            : this(formatString, isDateFormat)
        {
            // Used by the design-time converter above, so its three parameters must keep matching
            // the descriptor's argument order.
            this.chartMode = chartMode;
        }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneralFormatter"/> class which provides formatting.
		/// </summary>
		/// <param name="formatString"></param>
		/// <param name="formatInfo"></param>
		public GeneralFormatter(string formatString, IFormatProvider formatInfo)
		{
			this.formatString = formatString;
			// A NumberFormatInfo keeps numeric mode, and a DateTimeFormatInfo switches to date
			// mode. Any other provider, or null, is ignored, and only the format string is kept.
			if (formatInfo is System.Globalization.NumberFormatInfo)
				this.numberFormat = (NumberFormatInfo)formatInfo;
			else if (formatInfo is DateTimeFormatInfo)
			{
				this.dateTimeFormat = (DateTimeFormatInfo)formatInfo;
				this.isDateFormat = true;
			}
			SetupExcelFormat();
		}
#pragma warning disable 67 // disable the unused property warning which is generated while publishing the event
        /// <summary>
        /// Excluded from serialization, and Clone does not copy it, so deserialized and cloned
        /// formatters start with no subscribers.
        /// </summary>
        [NonSerialized]
        private EventHandler changedHandler;
        /// <summary>
        /// Private event that stores handlers in changedHandler; it is exposed only through the
        /// explicit ILabelFormatter.Changed below.
        /// </summary>
        private event EventHandler changed
        {
            add { changedHandler = Delegate.Combine(changedHandler, value) as EventHandler; }
            remove { changedHandler = Delegate.Remove(changedHandler, value) as EventHandler; }
        }
        event EventHandler ILabelFormatter.Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }
#pragma warning restore

        /// <summary>
        /// Raised by SetFormatString and by the DateTimeFormat and NumberFormat setters, and only
        /// when the stored value actually changes.
        /// </summary>
        private void FireChanged()
        {
            if (changedHandler != null)
                changedHandler(this, EventArgs.Empty);
        }

        object ICloneable.Clone()
        {
            // Providers are cloned so that later edits to either formatter's DateTimeFormatInfo or
            // NumberFormatInfo do not affect the other.
            GeneralFormatter generalFormatter = new GeneralFormatter(formatString, isDateFormat, chartMode);
            if (this.dateTimeFormat != null)
                generalFormatter.dateTimeFormat = (DateTimeFormatInfo)this.dateTimeFormat.Clone();
            if (this.numberFormat != null)
                generalFormatter.numberFormat = (NumberFormatInfo)this.numberFormat.Clone();

            return generalFormatter;
        }
		
		/// <summary>
		/// Initializes an instance of the GeneralFormatter by receiving serialization data.
		/// </summary>
		/// <param name="info">A serialization information structure</param>
		/// <param name="context">A streaming context structure.</param>
		protected GeneralFormatter(SerializationInfo info, StreamingContext context)
		{
			// Keys must match those written by GetObjectData. The version is read first because it
			// decides whether chartMode exists in the stream.
			int saveVersion = info.GetInt32("GeneralFormatter_saveVersion");
			formatString = info.GetString("formatString");
			isDateFormat = info.GetBoolean("isDateFormat");

			// Null bytes leave the provider null, which restores the current-culture fallback.
			byte[] bf = (byte[])info.GetValue("dateFormat", typeof(byte[]));
			if (bf != null)
				this.dateTimeFormat = SheetSerializer.DeserializeFromBytes<DateTimeFormatInfo>(bf);

			bf = (byte[])info.GetValue("numberFormat", typeof(byte[]));
			if(bf != null)
				this.numberFormat = SheetSerializer.DeserializeFromBytes<NumberFormatInfo>(bf);

            // Older streams have no chartMode entry, so chartMode keeps its default false for
            // them.
            if (saveVersion >= 1)
            {
                chartMode = info.GetBoolean("chartMode");
            }

			// Has no effect once the static table exists, because SetupExcelFormat checks for null
			// first.
			SetupExcelFormat();
		}

		/// <summary>
		/// Provides serialization data for the GeneralFormatter object.
		/// </summary>
		/// <param name="info">A serialization information structure.</param>
		/// <param name="context">A streaming context structure.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Providers are stored as byte arrays via SheetSerializer; the constructor above turns
			// them back into objects.
			info.AddValue("GeneralFormatter_saveVersion", _saveVersion);
			info.AddValue("formatString", formatString);
			info.AddValue("isDateFormat", isDateFormat);
			info.AddValue("dateFormat", SheetSerializer.SerializeToBytes<DateTimeFormatInfo>(this.dateTimeFormat));
			info.AddValue("numberFormat", SheetSerializer.SerializeToBytes<NumberFormatInfo>(this.numberFormat));
            info.AddValue("chartMode", chartMode);
		}

		/// <summary>
		/// Builds gregorianEnFormats once from all patterns of the standard date and time format
		/// characters, in the order added below. Later calls return at once, so changing cultures
		/// afterwards does not rebuild the table.
		/// </summary>
		private static void SetupExcelFormat()
		{
			if (GeneralFormatter.gregorianEnFormats == null )
			{
				DateTimeFormatInfo dateTimeFormat = null;
				InitializeDateTimeFormat(ref dateTimeFormat);
				if(dateTimeFormat == null)
				{
					return;
				}

				ArrayList list = new ArrayList();
				// The order here sets scan order in ParseDateTimeWithProps: short date, general,
				// full, long date, short time, long time, month-day and year-month patterns.
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('d'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('g'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('G'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('D'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('t'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('T'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('m'));
				list.AddRange(dateTimeFormat.GetAllDateTimePatterns('y'));
				
				// Copies into a typed array because ParseDateTimeWithProps takes string[].
				gregorianEnFormats = new string[list.Count];
				list.CopyTo(gregorianEnFormats);
			}
		}

		/// <summary>
		/// Gets a format string that was passed to the GeneralFormatter(string,bool) constructor.
		/// </summary>
		[FpDescription("GeneralFormatter.FormatString"), Browsable(false)]
		public virtual string FormatString
		{
			get { return formatString; }
		}

		/// <summary>
		/// Gets a value that indicates whether this is a DateFormat.
		/// </summary>
		[Browsable(false)]
		public bool IsDateFormat
		{
			get { return this.isDateFormat; }
		}

        public void SetFormatString(string value, bool isDateFormat)
        {
            // Raises Changed only when the text or the mode differs, so repeating the same
            // settings causes no event.
            if (formatString != value || this.isDateFormat != isDateFormat)
            {
                formatString = value;
                this.isDateFormat = isDateFormat;
                FireChanged();
            }
        }

		/// <summary>
		/// Sets or gets the DateTimeFormat that is controlling formatting.
		/// </summary>
		[FpDescription("GeneralFormatter.DateTimeFormat"), Browsable(false), TypeConverter(typeof(FpExpandableObjectConverter))]
		public virtual DateTimeFormatInfo DateTimeFormat
		{
			get { return this.dateTimeFormat; }
			set
			{
				// The comparison is by reference, so assigning an equal but different
				// DateTimeFormatInfo still raises Changed.
				if (this.dateTimeFormat != value)
				{
					this.dateTimeFormat = value;
					GeneralFormatter.SetupExcelFormat();
                    FireChanged();
				}
			}
		}

		/// <summary>
		/// Sets or gets NumberFormatInfo that is controlling formatting.
		/// </summary>
        [FpDescription("GeneralFormatter.NumberFormat"), Browsable(false), TypeConverter(typeof(FpExpandableObjectConverter))]
		public virtual NumberFormatInfo NumberFormat
		{
			get { return this.numberFormat; }
			set
			{
				// Reference comparison, as in DateTimeFormat; a null NumberFormatInfo restores the
				// current-culture fallback.
				if (this.numberFormat != value)
				{
					this.numberFormat = value;
                    FireChanged();
				}
			}
		}

		internal string FormatValue(object a)
		{
            // Swallows formatting errors by returning the value's ToString.
            return FormatValueSafe(a, false);
		}
        internal string FormatValueSafe(object a, bool forUpdate)
        {
            // Null shows as empty text before any formatting is tried.
            if (a == null)
            {
                return string.Empty;
            }

            try
            {
                // In numeric mode with an explicit NumberFormatInfo, a DateTime is shown as its
                // OLE Automation number and a TimeSpan as its tick count. The tick count is a
                // long, so Format sends it on to FormatNumber.
                if (!IsDateFormat &&
                    (this.NumberFormat != null))
                {
                    if (a is DateTime)
                    {
                        DateTime time = (DateTime)a;
                        return Format(time.ToOADate());
                    }
                    else if (a is TimeSpan)
                    {
                        return Format(((TimeSpan)a).Ticks);
                    }
                }
                return Format(a);
            }
            catch
            {
                // With forUpdate set, the caller receives the exception instead of the raw
                // ToString text.
                if (forUpdate) throw;
                else
                    return a.ToString();
            }
        }

		#region Format
		/// <summary>
		///  Converts the value of a specified object to its text representation using the specified format settings.
		/// </summary>
		/// <param name="obj">An object to format</param>
		/// <returns>A string that
		/// represents the value of the obj parameter formatted according to the formatting
		/// settings described by the this parameter: </returns>
		public string Format(object obj)
		{
			// DICHAR holds single-character standard date formats, and NICHAR holds
			// single-character standard numeric formats.
			string DICHAR = "DdFfGgMmRrsTtUuYy";
			string NICHAR = "CcDdEeFfGgNnXx";
			string returnstring;
			
			DateTimeFormatInfo dateTimeFormat = this.DateTimeFormat;

			// Any value whose ToString is empty also gives empty text, not only null.
			if (obj == null || obj.ToString().Length == 0)
				return string.Empty;
			if (obj is CalcError)
				return obj.ToString();

            // CalcError values from the two engines are shown as their error text, never formatted
            // as numbers.
            if (obj is GrapeCity.CalcEngine.CalcError)
            {
                var calcError = (GrapeCity.CalcEngine.CalcError)obj;
                return GrapeCity.CalcEngine.FormulaEngine.UnparseError(calcError);
            }

			// A one-character format string can rewrite isDateFormat for this and every later
			// call. For example, "N" in date mode becomes numeric because N is not in DICHAR. "T"
			// in numeric mode becomes date because it is not in NICHAR but is in DICHAR. "d",
			// found in both, keeps the mode it already had.
			if (this.formatString != null && this.formatString.Length == 1)
			{
				if (this.isDateFormat || NICHAR.IndexOf(this.formatString) == -1)
				{
					if (DICHAR.IndexOf(this.formatString) == -1)
						this.isDateFormat = false;
					else
						this.isDateFormat = true;

				}
			}
			

			TypeCode tCode = Type.GetTypeCode(obj.GetType());
			bool offset = false;
			
			if (this.isDateFormat
                || (this.numberFormat == null
                    && (tCode == TypeCode.DateTime
                    || tCode == TypeCode.Object
                    && (offset = (obj is DateTimeOffset))))
                )
			{
				if (obj is DateTime)
				{
					DateTime time = (DateTime)obj;
					// The local copy comes from the DateTimeFormat property, so null means no
					// provider was set on the instance.
					if (dateTimeFormat == null)
					{
						try
						{
							// First attempt uses the current culture; only a FormatException leads
							// to the culture-specific retry below.
							returnstring = time.ToString(this.FormatString);
						}
						catch (FormatException)
						{
							// Replaces the local provider with the one picked from the current
							// thread's LCID. The instance field is not changed.
							InitializeDateTimeFormat(ref dateTimeFormat);
							
                            // A pattern with the era specifier gg needs JapaneseCalendar; chart
                            // mode skips this switch.
                            if (!chartMode)
                            {
                                if (this.FormatString.IndexOf("gg") != -1)
                                    dateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
                            }
							try
							{
								// Retries by formatting the OLE Automation number with the same
								// pattern. If that also fails, the default DateTime text is used.
								double value = time.ToOADate();
								returnstring = value.ToString(this.FormatString, dateTimeFormat);
							}
							catch
							{
								returnstring = time.ToString();
							}
						}
					}
					else
					{
						// With an explicit provider, exceptions from a bad pattern are not caught
						// here; FormatValueSafe catches them.
						return (time.ToString(this.FormatString, dateTimeFormat));
					}
				}
				else if (offset)
				{
					// DateTimeOffset is formatted through IFormattable, with the current-culture
					// provider when none is set.
					IFormattable value = (IFormattable)obj;
					if (dateTimeFormat == null)
					{
						try
						{

							returnstring = value.ToString(this.FormatString, DateTimeFormatInfo.CurrentInfo);
						}
						catch
						{
							returnstring = obj.ToString();
						}
					}
					else
					{
						return value.ToString(this.FormatString, dateTimeFormat);
					}
				}
				else
				{
					// In date mode a TimeSpan ignores the format string and uses its default text.
					if (obj is TimeSpan)
					{
						TimeSpan time = (TimeSpan)obj;
						return (time.ToString());
					}
					if (obj is string)
					{
						double dValue;
						string s = (string)obj;
						// Numeric text inside the DateTime range is read as an OLE Automation
						// date. For example, "3.5" becomes a DateTime at 12:00 and is formatted
						// with FormatString. Text that is not numeric or is out of range is
						// returned unchanged.
						if (double.TryParse(s, out dValue))
						{
							if (dValue <= DateTime.MaxValue.ToOADate() && dValue >= DateTime.MinValue.ToOADate())
							{
								DateTime time = DateTime.FromOADate(dValue);
								return time.ToString(FormatString, DateTimeFormat);
							}
							else
							{
								return s;
							}
						}
						else
							return s;
					}

					// Any other value is converted to a double and read as an OLE Automation date.
					// Values that cannot be converted, or that are outside the FromOADate range,
					// fall back to ToString.
					try
					{
						double temp = Convert.ToDouble(obj);
						DateTime time = DateTime.FromOADate(temp);
						returnstring = time.ToString(this.FormatString, dateTimeFormat);
					}
					catch
					{
						returnstring = obj.ToString();
					}
				}
			}
			else
			{
				// Numeric handling: with no NumberFormatInfo set, a clone of the current culture's
				// is used by the DateTime case below. FormatNumber reads the instance property
				// itself.
				NumberFormatInfo numberFormat = this.NumberFormat;
				if (numberFormat == null)
				{
					numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
				}
				// A DateTime in numeric mode is shown as its OLE Automation number with the
				// numeric format.
				if (obj is DateTime)
				{
					DateTime time = (DateTime)obj;
					double value = time.ToOADate();
					try
					{
						returnstring = value.ToString(this.FormatString, numberFormat);
					}
					catch (FormatException)
					{
						// Retries with the integer part when the format string only suits
						// integers, for example "D" or "X". A value of 45000.75 is then formatted
						// as 45000.
						returnstring = ((int)value).ToString(this.FormatString, numberFormat);
					}
				}
				else
				{
					if (obj is TimeSpan)
					{
						TimeSpan time = (TimeSpan)obj;
						if (dateTimeFormat == null)
						{
							InitializeDateTimeFormat(ref dateTimeFormat);
						}
						// TimeSpan uses its default text here too; the provider built just above
						// is not used for it.
						return time.ToString();
					}
					else if ((obj is decimal) || (obj is float)
						|| (obj is double) || (obj is long) || (obj is int)
						|| (obj is short) || (obj is byte))
					{
						// Only decimal, float, double, long, int, short and byte reach
						// FormatNumber. Other types, including the unsigned ones, are shown
						// through ToString.
						return FormatNumber(obj);
					}
					else
					{
						return obj.ToString();
					}
				}

			}
			return returnstring;
		}

		/// <summary>
		/// Number formatting used by Format. It picks the format string and a NumberFormatInfo,
		/// working out decimal digits from the value when neither the instance nor the format
		/// string gives them.
		/// </summary>
		private string FormatNumber(object a)
		{
			double dValue;
			// Read for the grouping rule further down, where the low byte 0x11 is the value
			// InitializeDateTimeFormat maps to ja-JP.
			int lcid = CultureInfo.CurrentCulture.LCID;
			if (this.isDateFormat)
			{
				if (this.formatString.ToUpper().IndexOf("DFGMRSTUY") != -1)
				{
					dValue = Convert.ToDouble(a);
					if (dValue > OADateMin && dValue < OADateMax)
					{
						DateTime d = DateTime.FromOADate(dValue);
						return d.ToString(this.formatString, this.DateTimeFormat);
					}
					else
						return dValue.ToString();
				}
				// Numbers inside the OLE Automation range are shown as dates with formatString.
				// Numbers outside it, or ones that fail to format, are shown with default number
				// text.
				if (a is double || a is float || a is decimal ||
					a is int || a is long || a is short || a is byte)
				{
					dValue = Convert.ToDouble(a);
					if (dValue > OADateMin && dValue < OADateMax)
					{
						try
						{
							DateTime d = DateTime.FromOADate(dValue);
							return d.ToString(this.formatString, this.DateTimeFormat);
						}
						catch
						{
							return dValue.ToString();
						}
					}
					else
						return dValue.ToString();

				}
				else
				{
					return a.ToString();
				}
			}
			else
			{
				string sformat = null;
				NumberFormatInfo nfi = null;
				string strValue = null;
				string NICHAR = "CcDdEeFfGgNnXx";
				// Without a format string, "E" is chosen for a long beyond ±99999999999, or a
				// double at or above 99999999999 or strictly between 0 and 0.000000001. Everything
				// else gets "N". For example, 123456789012L gives "E" and 1234.5 gives "N".
				if (string.IsNullOrEmpty(this.formatString))
				{
					// use exponential format for very large or very small values
					if ((a is long && (((long)a > 99999999999L) ||
						((long)a < -99999999999L))) ||
						(a is double && (((double)a >= 99999999999L) ||
						((double)a < 0.000000001 && (double)a > 0))))
					{
						sformat = "E";
					}
					else
						sformat = "N";
				}
				else
				{
					sformat = (string)(this.formatString.Clone());
				}
				// An explicit NumberFormatInfo is cloned and used as is, so the digit counting
				// below only runs without one.
				if (this.NumberFormat != null)
				{
					nfi = (NumberFormatInfo)(this.NumberFormat.Clone());
				}
				else
				{
					// Digit counting applies only to a single standard numeric character such as
					// "N" or "F". It multiplies by 10 until the value is whole. For 1.25: 12.5
					// then 125, so decimalDigits is 2 and the text keeps both decimals instead of
					// the culture's default count.
					if (sformat.Length == 1 && -1 != NICHAR.IndexOf(sformat[0]))
					{
						int decimalDigits = 0;

						// float, int, short and byte skip counting and keep decimalDigits at 0.
						if (a is decimal)
						{
							decimal dTest = Convert.ToDecimal(a);
							while (System.Math.Ceiling(Convert.ToDouble(dTest)) != Convert.ToDouble(dTest))
							{
								dTest *= 10;
								decimalDigits++;
							}
						}
						else if (a is long)
						{
							long lValue = 0;
							bool fConvert = true;
							try
							{
								lValue = Convert.ToInt64(a);
							}
							catch { fConvert = false; }

							// Counting is skipped for "E", whose output does not depend on
							// NumberDecimalDigits. a is also replaced by a decimal here, which
							// sends the value down the decimal branch below.
							if (fConvert && !sformat.Equals("E"))
							{
								a = lValue;
								decimal dTest = Convert.ToDecimal(a);
								a = dTest;
								while (Decimal.Ceiling(dTest) != dTest)
								{
									dTest *= 10;
									decimalDigits++;
								}

							}
						}
						else if (a is double)
						{
							double doubleValue = 0.0;
							bool fConvert = true;
							try
							{
								doubleValue = Convert.ToDouble(a);
							}
							catch { fConvert = false; }

							if (fConvert && !sformat.Equals("E"))
							{
								a = doubleValue;
								// Values that fit in decimal are counted exactly in decimal.
								// Larger ones are counted in double and stay a double.
								if ((doubleValue >= (double)decimal.MinValue) && (doubleValue <= (double)decimal.MaxValue))
								{
									decimal dTest = Convert.ToDecimal(a);
									a = dTest;
									while (decimal.Ceiling(dTest) != dTest)
									{
										dTest *= 10;
										decimalDigits++;
									}
								}
								else
								{
									// NaN and infinities are outside the decimal range and are
									// shown as the #NUM calc error text instead of a number.
									if (double.IsNaN(doubleValue) ||
										double.IsNegativeInfinity(doubleValue) ||
										double.IsPositiveInfinity(doubleValue))
									{
										return CalcError.Number.ToString();
									}
									while (System.Math.Ceiling(doubleValue) != doubleValue)
									{
										doubleValue *= 10;
										decimalDigits++;
									}
								}
							}
						}
                        // The clone keeps the current culture's separators but takes the computed
                        // decimal count.
                        nfi = (System.Globalization.NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                        nfi.NumberDecimalDigits = decimalDigits;

                        // Unless the format string is exactly "N" or "n", grouping is turned off
                        // with a single group size of 0. The LCID whose low byte is 0x11 keeps the
                        // culture's group sizes. Parse emits "n" and "N" when the typed text
                        // should keep grouping.
                        if (this.formatString == null ||
                            (!this.formatString.Equals("N") &&
                            !this.formatString.Equals("n")))
                        {
                            if ((lcid & 255) != 0x11)
                            {
                                nfi.NumberGroupSizes = new int[1];
                            }
                        }
					}
				}

				// Decimals use "G" when no format was chosen. "X" and "D" need an integer, so
				// values in int range are converted first: 255m with "X" gives "FF". Larger values
				// fall back to ToString.
				if (a is decimal)
				{
					if (sformat == null || sformat.Length == 0)
						strValue = ((decimal)a).ToString("G", nfi);
					else if (sformat.ToUpper(CultureInfo.CurrentCulture) == "X" ||
						sformat.ToUpper(CultureInfo.CurrentCulture) == "D")
					{
						if ((decimal)a >= int.MinValue && (decimal)a <= int.MaxValue)
						{
							int value = Convert.ToInt32(a);
							strValue = value.ToString(sformat, nfi);
						}
						else
							strValue = a.ToString();
					}
					else
						strValue = ((decimal)a).ToString(sformat, nfi);
				}
				else if (a is int || a is short || a is byte)
				{
					// Smaller integer types are widened to int so integer-only formats like "X"
					// and "D" work.
					strValue = Convert.ToInt32(a).ToString(sformat, nfi);
				}
				else
				{
					double value = Convert.ToDouble(a);
					// In date mode, out-of-range values leave strValue null, so null is returned.
					if (this.isDateFormat)
					{
						DateTimeFormatInfo dateTimeFormat = this.DateTimeFormat;
						if (dateTimeFormat == null)
						{
							dateTimeFormat = (DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone();
						}
						if (value > OADateMin && value < OADateMax)
						{
							strValue = DateTime.FromOADate(value).ToString(sformat, dateTimeFormat);
						}
					}
					else
					{
							if (formatString == null
								|| formatString.Length == 0)
							{
								// Without a format string, a double beyond ±9999999999, or
								// non-zero and below 0.000000001 in size, is switched to "E" even
								// when "N" was picked above.
								if (Math.Abs(value) > 9999999999.0 ||
									(value != 0 && Math.Abs(value) < .000000001))
								{
									strValue = value.ToString("E", nfi);
									return strValue;
								}
							}
							// "D" is not valid for double, so "G" is used instead.
							if (sformat.ToUpper(CultureInfo.CurrentCulture) == "D")
							{
								strValue = value.ToString("G", nfi);
							}
							else
							{
								strValue = value.ToString(sformat, nfi);
							}
					}
				}
				return strValue;
			}
		}
        #endregion
		
        #region Parse
		/// <summary>
		/// Converts the specifies string representation of a value to an equivalent value using
		/// the specified format settings
		/// </summary>
		/// <param name="s">A string representation of the corresponding value.</param>
		/// <returns>Returns object that represents the value of the obj parameter formatted according
		/// to the formatting settings described by the this parameter. </returns>
		public object Parse(string s)
		{
			// Convenience form that discards the inferred format string and provider. Passing null
			// for formatInfo lets the full overload fill in a provider.
			IFormatProvider newFormatInfo = null;
			string newFormatString = string.Empty;
			return Parse(s, ref newFormatInfo, ref newFormatString);
		}


		/// <summary>
		/// Checks the digit grouping in number, scanning from the end. Each run of digits that ends
		/// at a non-digit must be exactly the group size, and the decimal separator resets the
		/// count. For "$1,234.50" with size 3, the scan reads 0 and 5, resets at '.', counts 4, 3
		/// and 2, accepts the comma at count 3, then reads 1. "1,23,4" fails at the first comma
		/// with a count of 1. A group size of 0 accepts anything.
		/// </summary>
		internal bool HasValidGrouping(string number, bool isNumber, NumberFormatInfo numberFormat)
		{

			int size = 0;
			string groupSeperator = null;
			string decimalSeperator = null;
			if (isNumber)
			{
				size = numberFormat.NumberGroupSizes[0];
				groupSeperator = numberFormat.NumberGroupSeparator;
				decimalSeperator = numberFormat.NumberDecimalSeparator;
			}
			else
			{
				size = numberFormat.CurrencyGroupSizes[0];
				groupSeperator = numberFormat.CurrencyGroupSeparator;
				decimalSeperator = numberFormat.CurrencyDecimalSeparator;
			}
			if (size > 0)
			{
				int count = 0;
				// The loop stops before index 0, so the first character is never checked. A
				// leading currency sign or a single digit there is accepted.
				for (int i = number.Length - 1; i > 0; i--)
				{
					if (char.IsDigit(number[i]))
						count++;
					else if (count == size)
						count = 0;
					else if (number.Substring(i).StartsWith(decimalSeperator))
					{
						// A match here is at the separator's first character, so the rest of
						// it has already been scanned. The loop's own decrement moves i past it.
						count = 0;
					}
					else
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Tries each candidate pattern in turn and returns the first one whose exact parse of s
		/// succeeds, storing the parsed DateTime in value. Null input tables or a null provider
		/// return null without parsing. A pattern is tried only when it matches s on whether each
		/// of ':', '-' and the date separator appears.
		/// </summary>
		private string ParseDateTimeWithProps(string s, string[] formatStrings, DateTimeFormatInfo dateTimeFormatInfo, ref DateTime value)
		{
			int numFormatStrings = 0;
			string returnFormat = null;
			bool containsTime = false;
			bool containsDash = false;
			bool containsSlashes = false;
			bool seperatorChanged = false;
			string originalSeperator = string.Empty;
			int startIndex = 0;
			int formatIndex = formatStrings != null ? formatStrings.Length - 1 : 0;

			if (dateTimeFormatInfo == null)
				return null;
			if (formatStrings != null)
				numFormatStrings = formatStrings.Length;
			else
				return null;

            var currentCulture = CultureInfo.CurrentCulture;

            // When the provider's date separator differs from the current culture's, the patterns
            // are rewritten to use the provider's separator. This lets them match text typed with
            // it.
            if (!currentCulture.DateTimeFormat.DateSeparator.Equals(dateTimeFormatInfo.DateSeparator))
            {
                seperatorChanged = true;
                originalSeperator = currentCulture.DateTimeFormat.DateSeparator;
            }

            if (dateTimeFormatInfo != null && numFormatStrings > 0)
            {
                // Moves short date, long date, month-day, year-month, short time and long time to
                // the front in that order. Full, sortable and universal sortable patterns move to
                // the end. Remove before insert keeps each pattern only once.
                List<string> listFormatStrings = new List<string>(formatStrings);

                // LongTime
                listFormatStrings.Remove(dateTimeFormatInfo.LongTimePattern);
                listFormatStrings.Insert(0, dateTimeFormatInfo.LongTimePattern);

                // ShortTime
                listFormatStrings.Remove(dateTimeFormatInfo.ShortTimePattern);
                listFormatStrings.Insert(0, dateTimeFormatInfo.ShortTimePattern);

                // YearMonth
                listFormatStrings.Remove(dateTimeFormatInfo.YearMonthPattern);
                listFormatStrings.Insert(0, dateTimeFormatInfo.YearMonthPattern);

                // MonthDay
                listFormatStrings.Remove(dateTimeFormatInfo.MonthDayPattern);
                listFormatStrings.Insert(0, dateTimeFormatInfo.MonthDayPattern);

                // LongDate
                listFormatStrings.Remove(dateTimeFormatInfo.LongDatePattern);
                listFormatStrings.Insert(0, dateTimeFormatInfo.LongDatePattern);

                // ShortDate
                listFormatStrings.Remove(dateTimeFormatInfo.ShortDatePattern);
                listFormatStrings.Insert(0, dateTimeFormatInfo.ShortDatePattern);

                // FullDateTime
                listFormatStrings.Remove(dateTimeFormatInfo.FullDateTimePattern);
                listFormatStrings.Add(dateTimeFormatInfo.FullDateTimePattern);

                // SortableDateTime
                listFormatStrings.Remove(dateTimeFormatInfo.SortableDateTimePattern);
                listFormatStrings.Add(dateTimeFormatInfo.SortableDateTimePattern);

                // UniversalSortableDateTime
                listFormatStrings.Remove(dateTimeFormatInfo.UniversalSortableDateTimePattern);
                listFormatStrings.Add(dateTimeFormatInfo.UniversalSortableDateTimePattern);

                numFormatStrings = listFormatStrings.Count;
                formatIndex = numFormatStrings - 1;
                formatStrings = listFormatStrings.ToArray();

                // Indices of the last three patterns appended above. With the loops before it, the
                // separator rewrite covers every entry.
                int _dateTime = numFormatStrings - 3;
                int time = _dateTime + 1;
                int dateTime = time + 1;

                if (seperatorChanged)
                {
                    formatStrings[0] = formatStrings[0].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[1] = formatStrings[1].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[2] = formatStrings[2].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[3] = formatStrings[3].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[4] = formatStrings[4].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[5] = formatStrings[5].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    for (int i = 6; i < _dateTime; ++i)
                    {
                        formatStrings[i] = formatStrings[i].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    }
                    formatStrings[_dateTime] = formatStrings[_dateTime].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[time] = formatStrings[time].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                    formatStrings[dateTime] = formatStrings[dateTime].Replace(originalSeperator, dateTimeFormatInfo.DateSeparator);
                }
            }

            // Feature flags of the input, compared with each pattern. For example, "12:30" has ':'
            // but no '-' or date separator, so only patterns with ':' and neither of the others
            // are tried.
            containsTime = (s.IndexOf(":") == -1) ? false : true;
            containsDash = (s.IndexOf("-") == -1) ? false : true;
            containsSlashes = (s.IndexOf(dateTimeFormatInfo.DateSeparator.Trim()) == -1) ? false : true;

            // The same styles are used by the exact parses in Parse, so a pattern found here
            // parses the same way there.
            DateTimeStyles dtStyles = DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal;
            // check the format
            for (int x = startIndex; x <= formatIndex; x++)
            {
                string formatString = formatStrings[x];

                bool found = ((formatString.IndexOf(":") == -1) ? false : true) == containsTime;
                if (found)
                {
                    found = ((formatString.IndexOf("-") == -1) ? false : true) == containsDash;
                    if (found)
                    {
                        found = ((formatString.IndexOf(dateTimeFormatInfo.DateSeparator.Trim()) == -1) ? false : true) == containsSlashes;
                    }
                }

                DateTime parsed;
                if (found && DateTime.TryParseExact(s, formatString, dateTimeFormatInfo, dtStyles, out parsed))
                {
                    value = parsed;
                    returnFormat = formatString;
                    break;
                }
            }

            // Parses again with the matched pattern and falls back to a culture parse; value
            // already holds the first result if both fail.
            if (returnFormat != null)
            {
                DateTime result;
                // get the value.
                if (DateTime.TryParseExact(s, returnFormat, dateTimeFormatInfo, dtStyles, out result))
                {
                    value = result;
                }
                else if (DateTime.TryParse(s, dateTimeFormatInfo, DateTimeStyles.None, out result))
                {
                    value = result;
                }
            }

            return returnFormat;
		}

		/// <summary>
		/// Gets the date time format and the date time patterns of the current culture.
		/// </summary>
		/// <param name="dateTimeFormatInfo"></param>
		private static string[] InitializeDateTimeFormat(ref DateTimeFormatInfo dateTimeFormatInfo)
		{
			// Chooses a provider and pattern table from the low byte of the current thread's LCID.
			// Fixed cultures get a matching calendar, and the ja-JP branch keeps the culture's
			// default calendar. For example, any LCID whose low byte is 9 takes the en-US branch
			// with GregorianCalendar.
			CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			int lcid = currentCulture.LCID;
			if ((lcid & 0xff) == 9)
			{
				dateTimeFormatInfo = new CultureInfo("en-US", true).DateTimeFormat;
				dateTimeFormatInfo.Calendar = new GregorianCalendar();
				return englishFormats;
			}
			if ((lcid & 0xff) == 0x11)
			{
				dateTimeFormatInfo = new CultureInfo("ja-JP", true).DateTimeFormat;
				return japaneseFormats;
			}
			if ((lcid & 0xff) == 0x12)
			{
				dateTimeFormatInfo = new CultureInfo("ko-KR", true).DateTimeFormat;
				dateTimeFormatInfo.Calendar = new KoreanCalendar();
				return koreaFormats;
			}
			if ((lcid & 0xff) == 13)
			{
				dateTimeFormatInfo = new CultureInfo("he-IL", true).DateTimeFormat;
				dateTimeFormatInfo.Calendar = new HebrewCalendar();
				return hebrewFormats;
			}
			if ((lcid & 0xff) == 30)
			{
				dateTimeFormatInfo = new CultureInfo("th-TH", true).DateTimeFormat;
				dateTimeFormatInfo.Calendar = new ThaiBuddhistCalendar();
				return thaiFormats;
			}
			// This test uses the whole LCID rather than the low byte, so only that exact LCID gets
			// the zh-TW provider and TaiwanCalendar.
			if (lcid == 0x404)
			{
				dateTimeFormatInfo = new CultureInfo("zh-TW", true).DateTimeFormat;
				dateTimeFormatInfo.Calendar = new TaiwanCalendar();
				return taiwanFormats;
			}
			if ((lcid & 0xff) == 1)
			{
                dateTimeFormatInfo = new CultureInfo("ar-SA", true).DateTimeFormat;
				dateTimeFormatInfo.Calendar = new HijriCalendar();
				return arabicFormats;
			}
			// Other cultures use the current culture's provider, cloned when read-only so callers
			// can change its Calendar. Returning null makes ParseDateTimeWithProps skip the table
			// scan.
			dateTimeFormatInfo = currentCulture.DateTimeFormat;
			if (dateTimeFormatInfo.IsReadOnly)
				dateTimeFormatInfo = ((System.Globalization.CultureInfo)(currentCulture.Clone())).DateTimeFormat;
			return null;
		}

		/// <summary>
		/// Converts the specifies string representation of a value to an equivalent value using
		/// the specified format settings
		/// </summary>
		/// <param name="s">A string representation of the corresponding value.</param>
		/// <param name="formatInfo">A IFormatProvider object.</param>
		/// <param name="formatString">A format string.</param>
		/// <returns>Returns object that represents the value of the obj parameter formatted according
		/// to the formatting settings described by the this parameter. </returns>
		public object Parse(string s, ref IFormatProvider formatInfo, ref string formatString)
		{
			// Tries each interpretation of s in a fixed order and returns the first that works.
			// formatInfo is filled only when the caller passes null, so a provider the caller
			// gives is kept. Most successful paths overwrite formatString with what they inferred
			// ("P", "C", "n", "N", "E", "T", a date pattern or "G").
			bool isBool = false;
			bool isNumber = false;
			bool isFormatString = false;
			bool isInt = false;
            bool isLong = false;
			bool isCurrency = false;
			bool isSign = false;
            bool isDollar = false;
            bool isNegativeParentheses = false;

			DateTimeFormatInfo dateTimeFormatInfo = null;
			NumberFormatInfo numberFormatInfo = null;
			string DICHAR = "DdFfGgMmRrsTtUuYy";
			string srcString = s;

			Thread currentThread = Thread.CurrentThread;
			int lcid = currentThread.CurrentCulture.LCID;

			// A one-character format outside DICHAR leaves date mode for this and later calls, the
			// same rule Format applies.
			if (this.isDateFormat && this.formatString != null && this.formatString.Length == 1 &&
				DICHAR.IndexOf(this.formatString) == -1)
				this.isDateFormat = false;

			// Null and empty input come back unchanged. So does text starting with '=', so
			// formulas stay text and are not read as numbers or dates.
			if (s == null || s.Length == 0)
				return s;

            // retain formulas as strings
            if (s[0] == '=')
            {
                return s;
            }

			// Trimmed text is used from here on, but the fallback at the end returns the original
			// srcString.
			s = s.Trim();
			if (this.FormatString != null && FormatString.Length > 0)
				isFormatString = true;

			// Hexadecimal mode reads each character as a hex digit. For example, "1F" gives
			// 1*16+15 = 31. Any non-hex character, or a running value above Int32.MaxValue such as
			// "80000000", returns the text unchanged.
			if (isFormatString && this.FormatString.ToUpper(CultureInfo.CurrentCulture) == "X")
			{
				double iValue = 0;
				bool success = true;
				for (int i = 0; i < s.Length; ++i)
				{
					try
					{
						int sValue = Convert.ToByte(s[i].ToString(), 16);
						iValue = ((iValue * 16) + sValue);
						if (iValue > Int32.MaxValue)
						{
							success = false;
							break;
						}
					}
					catch
					{
						success = false;
						break;
					}
				}
				if (success)
				{
					try
					{
						return Convert.ToInt32(iValue);
					}
					catch
					{
						return s;
					}
				}
				else
				{
					return s;
				}
			}
			else
			{
				// Each character whose code is in IINumList is replaced by the character at the
				// same index in HHNUM, so the two lists must stay the same length and order.
				int[] IINumList = { 0xff10, 0xff11, 0xff12, 0xff13, 0xff14, 0xff15, 0xff16, 0xff17, 0xff18, 0xff19, 0xff04, 0xffe5, 0xff05, 0xff25, 0xff45, 0xff0b, 0xff0d, 0xff0c, 0xff0e, 0xff0f, 0xff1a, 0x3000, 0xff21, 0xff30, 0xff2d, 0xff41, 0xff50, 0xff4d, 0xff2d, 0xff34, 0xff33, 0xff28, 0x30fb };
				string HHNUM = "0123456789$\\%Ee+-,./: APMapmMTSH/";
				string ss = s;
				int j = s.Length;
                bool isJapaneseOS = false;
                // If the Language text cannot be read, the OS is treated as Japanese and a
                // backslash counts as a currency sign.
                try
                {
                    if (osVersionFileVersionInfo != null && osVersionFileVersionInfo.Language.IndexOf("Japanese", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        isJapaneseOS = true;
                }
                catch
                {
                    isJapaneseOS = true;
                }

                for (int i = 0; i < j; ++i)
				{
					int temp = Convert.ToInt32(ss[i]);
					int index = Array.IndexOf(IINumList, temp);
					if (index != -1)
					{
						// Replace swaps every occurrence at once and keeps the length, so j stays
						// valid and later positions are already converted.
						ss = ss.Replace(ss[i], HHNUM[index]);
					}
					if (!isNumber && char.IsDigit(ss[i]))
						isNumber = true;
					else
					{
						if (!isCurrency && !isDollar)
						{
							if (ss[i] == '\u00a5' || ss[i] == '\\' && isJapaneseOS)
							{
								isCurrency = true;
								continue;
							}
						}
						if (!isCurrency && !isDollar && ss[i] == '$')
						{
							isDollar = true;
						}
					}
				}
				// isSign looks at the whole string and is independent of the order-based flags
				// above.
				if (ss.IndexOf('¥') != -1 ||
					((ss.IndexOf("\\") != -1) & isJapaneseOS))
					isSign = true;
				s = ss;
				j = s.Length;

				// check the type of num
				if (isNumber)
				{
					// Picks cloned providers so later changes to currency symbols, digits and
					// group sizes never touch the instance's own objects.
					if (isFormatString)
					{
						if (this.isDateFormat)
						{
							if (this.DateTimeFormat == null)
							{
								dateTimeFormatInfo = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();
							}
							else
							{
								dateTimeFormatInfo = (DateTimeFormatInfo)this.DateTimeFormat.Clone();
							}
						}
						else
						{
							if (this.NumberFormat == null)
								numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
							else
								numberFormatInfo = (NumberFormatInfo)this.NumberFormat.Clone();
						}
					}
					else if (this.isDateFormat)
					{
						if (this.DateTimeFormat != null)
							dateTimeFormatInfo = (DateTimeFormatInfo)this.DateTimeFormat.Clone();
						else
							dateTimeFormatInfo = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();
					}
					else
					{
						// Parentheses around the text mark a negative value. The flag later sets
						// negative patterns in the inferred provider.
						if ((s.StartsWith("(")) && (s.EndsWith(")")))
						{
							isNegativeParentheses = true; // negate
						}
						if (this.NumberFormat != null)
							numberFormatInfo = (NumberFormatInfo)this.NumberFormat.Clone();
						else
							numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
						if (this.dateTimeFormat != null)
							dateTimeFormatInfo = (System.Globalization.DateTimeFormatInfo)this.DateTimeFormat.Clone();
						else
							dateTimeFormatInfo = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();
					}
					if (!this.isDateFormat)
					{
						if ((!isFormatString) ||
							(isFormatString && !this.isDateFormat))
						{
							string snumber = null;
							double value = 0;
							double ret2 = 0;
							int intvalue = 0;
							bool isPercent = false;
							bool hasGroupSeperator = false;
							bool isExponent = false;
							int decimalPlaces = 0;

							// tempNumberFormatInfo differs only in using '-' as the negative sign.
							// Each parse is tried with the culture provider first and then with
							// this one.
							System.Globalization.NumberStyles flags = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
								NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
								NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint;
							NumberFormatInfo tempNumberFormatInfo = (NumberFormatInfo)(numberFormatInfo.Clone());
							tempNumberFormatInfo.NegativeSign = "-";

							// check percent
							if (s.EndsWith(numberFormatInfo.PercentSymbol))
							{
								// Drops one trailing character, so a percent symbol longer than
								// one character is not fully removed. For example, "12.5%" parses
								// 12.5, stores 0.125 and infers "P".
								snumber = s.Substring(0, s.Length - 1);
								isNumber = double.TryParse(snumber, flags, numberFormatInfo, out value)
									|| double.TryParse(snumber, flags, tempNumberFormatInfo, out value);
								if (!isNumber)
								{
									isNumber = double.TryParse(snumber, flags | System.Globalization.NumberStyles.AllowThousands,
										numberFormatInfo, out value)
										|| double.TryParse(snumber, flags | System.Globalization.NumberStyles.AllowThousands,
										tempNumberFormatInfo, out value);
									if (isNumber)
										hasGroupSeperator = true;
								}
								if (isNumber)
									isPercent = true;
								if (!isPercent)
									return srcString;

								formatString = "P";
								ret2 = value / 100;
							}
							else
							{
								// With no caller provider, the currency symbol is set to the sign
								// actually found in the text. This lets the currency parse accept
								// it even when the culture uses another symbol.
								if (formatInfo == null)
								{
                                    if (isSign && !numberFormatInfo.CurrencySymbol.Equals(@"\"))
                                        numberFormatInfo.CurrencySymbol = @"\";
                                    if (isCurrency && !numberFormatInfo.CurrencySymbol.Equals(@"\"))
                                        numberFormatInfo.CurrencySymbol = @"\";
                                    if (isDollar && !numberFormatInfo.CurrencySymbol.Equals("$"))
                                        numberFormatInfo.CurrencySymbol = "$";
                                }

								// Ungrouped parsing is tried first. The thousands style is
								// accepted only if HasValidGrouping confirms the groups, and
								// hasGroupSeperator then keeps grouping in the inferred format.
								if (isCurrency || isDollar || isSign)
								{
									isNumber = double.TryParse(s, flags | NumberStyles.AllowCurrencySymbol, numberFormatInfo, out ret2)
										|| double.TryParse(s, flags | NumberStyles.AllowCurrencySymbol,
										tempNumberFormatInfo, out ret2);
									if (!isNumber)
									{
										isNumber = double.TryParse(s, flags | NumberStyles.AllowCurrencySymbol |
											NumberStyles.AllowThousands,
											numberFormatInfo, out ret2)
											|| double.TryParse(s, flags | NumberStyles.AllowCurrencySymbol |
											NumberStyles.AllowThousands,
											tempNumberFormatInfo, out ret2);
										if (isNumber)
										{
											if (HasValidGrouping(s, false, numberFormatInfo))
												hasGroupSeperator = true;
											else
												isNumber = false;
										}
									}
								}
								else
								{
									isNumber = double.TryParse(s, flags, numberFormatInfo, out ret2)
										|| double.TryParse(s, flags, tempNumberFormatInfo, out ret2);
									if (!isNumber)
									{
										isNumber = double.TryParse(s, flags | NumberStyles.AllowThousands,
											numberFormatInfo, out ret2)
											|| double.TryParse(s, flags | NumberStyles.AllowThousands,
											tempNumberFormatInfo, out ret2);
										if (isNumber)
										{
											if (HasValidGrouping(s, true, numberFormatInfo))
												hasGroupSeperator = true;
											else
												isNumber = false;
										}
									}
								}
								// Exponent notation is tried only after the plain and grouped
								// forms fail.
								if (!isNumber)
								{
									isNumber = double.TryParse(s, flags | System.Globalization.NumberStyles.AllowExponent,
										numberFormatInfo, out ret2) ||
										double.TryParse(s, flags | System.Globalization.NumberStyles.AllowExponent,
										tempNumberFormatInfo, out ret2);
									if (isNumber)
										isExponent = true;
								}
								if (!isNumber)
								{
									isNumber = double.TryParse(s, flags | NumberStyles.AllowCurrencySymbol,
										numberFormatInfo, out ret2) ||
										double.TryParse(s, flags | NumberStyles.AllowCurrencySymbol,
										tempNumberFormatInfo, out ret2);
								}
							}
							if (isNumber)
							{
								// Magnitudes of 99999999999 or more are marked for "E" unless they
								// are also handled as int or long below.
								if (ret2 >= 99999999999 || ret2 <= -99999999999)
								{
									isExponent = true;
								}
								if (!this.isDateFormat)
								{
									// An integral value in int range gives isInt, and any value
									// outside int but inside long range gives isLong. Only values
									// that are neither get counted decimal places. For example,
									// 3.25 gives 325 after two steps, so decimalPlaces is 2.
									if (ret2 >= int.MinValue && ret2 <= int.MaxValue)
									{
										intvalue = Convert.ToInt32(ret2);
										if (intvalue == ret2)
											isInt = true;
									}
									else if (ret2 >= long.MinValue && ret2 <= long.MaxValue)
										isLong = true;

									if (!isInt && !isLong)
									{
										try
										{
											decimal dTest = Convert.ToDecimal(ret2);
											while ((decimal)System.Math.Ceiling(Convert.ToDouble(dTest)) != dTest)
											{
												dTest *= 10;
												decimalPlaces++;
											}
										}
										catch
										{
											double dTest = ret2;
											while (System.Math.Ceiling(dTest) != dTest)
											{
												dTest *= 10;
												decimalPlaces++;
											}
										}
									}
								}
								else
								{
									try
									{
										if (ret2 > OADateMin && ret2 < OADateMax)
										{
											return DateTime.FromOADate(ret2);
										}
										else
										{
											return null;
										}
									}
									catch
									{
										return null;
									}
								}

								// Text that contains the currency symbol infers "C" with the
								// counted decimals. Trailing zeros in the text are not counted:
								// "$1,234.50" gives one currency decimal digit.
								if (s.IndexOf(numberFormatInfo.CurrencySymbol) != -1)
								{
									formatString = "C";
									if (formatInfo == null)
									{
										numberFormatInfo.CurrencyDecimalDigits = decimalPlaces;
                                        if ((lcid & 0xff) == 0x11)
                                        {
                                            numberFormatInfo.CurrencyGroupSizes = new int[] { 3 };//ja-JP: thousand separator(default 4)
                                        }
                                        else if (hasGroupSeperator)
                                            numberFormatInfo.CurrencyGroupSizes = new int[] { 3 };
										else
											numberFormatInfo.CurrencyGroupSizes = new int[1];
										if (isNegativeParentheses)
										{
											numberFormatInfo.CurrencyNegativePattern = 1;
										}
										formatInfo = numberFormatInfo;
									}
								}
								else if (isPercent)
								{
									// Percent digits are two fewer than those of the stored
									// fraction. For "12.5%", 0.125 has 3 places, so 1 percent
									// digit is used. A whole percentage such as "200%" gets 0
									// digits and returns int 2.
									double floor = Math.Floor(value);
									if (formatInfo == null)
									{
										if (floor == value)
											numberFormatInfo.PercentDecimalDigits = 0;
										else
											numberFormatInfo.PercentDecimalDigits = System.Math.Max(0, decimalPlaces - 2);
                                        if ((lcid & 0xff) == 0x11)
                                        {
                                            numberFormatInfo.PercentGroupSizes = new int[] { 3 };//ja-JP: thousand separator(default 4)
                                        }
										else if (hasGroupSeperator)
											numberFormatInfo.PercentGroupSizes = new int[] { 3 };
										else
											numberFormatInfo.PercentGroupSizes = new int[1];
										if (isNegativeParentheses)
										{
											numberFormatInfo.PercentNegativePattern = 1;
										}
										formatInfo = numberFormatInfo;
									}
									// handle date type % value
									if (this.isDateFormat)
									{
										if (ret2 > OADateMin && ret2 < OADateMax)
											return DateTime.FromOADate(ret2);
										else
											return null;
									}
									else if (isInt)
										return intvalue;
									else
										return ret2;
								}
                                else if (isInt ||
                                    (isLong && ret2 <= 99999999999 && ret2 >= -99999999999))
                                {
                                    // Integers, and longs within ±99999999999, get "n", which
                                    // keeps the culture's grouping in FormatNumber. Larger values
                                    // get "E", and fractions get "N".
                                    formatString = "n";
                                }
                                else if (isExponent)
                                {
                                    formatString = "E";
                                }
                                else
                                {
                                    if ((lcid & 0xff) == 0x11)
                                    {
                                        numberFormatInfo.NumberGroupSizes = new int[] { 3 };//ja-JP: thousand separator(default 4)
                                    }
                                    formatString = "N";
                                }
								// Grouping is kept only when the text had valid group separators,
								// except for the ja-JP LCID, which gets groups of 3.
								if (formatInfo == null)
								{
                                    if ((lcid & 0xff) == 0x11)
                                    {
                                        numberFormatInfo.NumberGroupSizes = new int[] { 3 };//ja-JP: thousand separator(default 4)
                                    }
									else if (hasGroupSeperator)
										numberFormatInfo.NumberGroupSizes = new int[] { 3 };
									else
										numberFormatInfo.NumberGroupSizes = new int[1];
									numberFormatInfo.NumberDecimalDigits = decimalPlaces;
									if (isNegativeParentheses)
									{
										numberFormatInfo.NumberNegativePattern = 0;
									}
									formatInfo = numberFormatInfo;
								}
								if (this.isDateFormat)
								{
									return DateTime.FromOADate(ret2);
								}
								else
								{
									if (formatInfo == null)
									{
										formatInfo = numberFormatInfo;
									}
									// Long-range and fractional values are both returned as the
									// parsed double.
									if (isInt)
										return intvalue;
									else if (isLong)
										return ret2;
									else
										return ret2;
								}
							}
						}
					}

					// try the parse method
					try
					{
						DateTime dValue = new DateTime();
						// With a date format, the text is first parsed exactly with that format. A
						// gg pattern is parsed again with JapaneseCalendar. The caller's
						// formatString and formatInfo are set to the instance's own.
						if (isFormatString && this.isDateFormat)
						{
							try
							{
								if (isFormatString && FormatString != null && FormatString.Length > 0)
								{
									dValue = DateTime.ParseExact(s, FormatString, dateTimeFormatInfo);
									if (FormatString.IndexOf("gg") != -1)
									{
										dateTimeFormatInfo.Calendar = new System.Globalization.JapaneseCalendar();
										dValue = DateTime.ParseExact(s, FormatString, dateTimeFormatInfo);
									}
								}
								else
								{
									dValue = DateTime.Parse(s, dateTimeFormatInfo, (DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal));

									if (FormatString.IndexOf("gg") != -1)
									{
										dateTimeFormatInfo.Calendar = new System.Globalization.JapaneseCalendar();
										dValue = DateTime.Parse(s, dateTimeFormatInfo, (DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal));
									}
								}
								if (this.isDateFormat)
								{
									formatString = this.FormatString;
									formatInfo = this.DateTimeFormat;
									return dValue;
								}
								else
								{
									return dValue.ToOADate();
								}
							}
							catch (ArgumentOutOfRangeException) { }
							catch (ArgumentNullException) { }
							catch (OverflowException) { }
							catch (FormatException) { }
							catch (IndexOutOfRangeException) { }

							// try the current culture
							try
							{
								// If the exact parse throws, a lenient current-culture parse is
								// tried before the table-based attempts.
								return DateTime.Parse(s, CultureInfo.CurrentCulture);
							}
							catch (ArgumentOutOfRangeException) { }
							catch (ArgumentNullException) { }
							catch (OverflowException) { }
							catch (FormatException) { }
							catch (IndexOutOfRangeException) { }
						}
						// try the default format string
						if (ExactParseEnabled)
						{
							// Uses the provider for the current thread's LCID, not the instance's
							// DateTimeFormat.
							DateTime dtResult;
							DateTimeFormatInfo dtfi = null;
							InitializeDateTimeFormat(ref dtfi);
							DateTimeStyles dtStyles = DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal;
							if (DateTime.TryParseExact(s, this.formatString, dtfi, dtStyles, out dtResult))
							{
								dValue = dtResult;
								return dValue;
							}
						}

						// try the format strings in the specific culture
						formatString = ParseDateTimeWithProps(s, gregorianEnFormats, dateTimeFormatInfo, ref dValue);
						// formatString now holds the matched pattern from the shared table. A gg
						// pattern means the text is parsed again with JapaneseCalendar so the era
						// is applied.
						if (formatString != null)
						{
							if (formatString.IndexOf("gg") != -1)
							{
								dateTimeFormatInfo.Calendar = new System.Globalization.JapaneseCalendar();
								dValue = DateTime.ParseExact(s, formatString, dateTimeFormatInfo);
							}
							if (formatInfo == null)
							{
								formatInfo = dateTimeFormatInfo;
							}
							return dValue;
						}

						// try the normal format
						formatString = ParseDateTimeWithProps(s, InitializeDateTimeFormat(ref dateTimeFormatInfo), dateTimeFormatInfo, ref dValue);
						if (formatString != null)
						{
							if (formatString.IndexOf("gg") != -1)
							{
								dateTimeFormatInfo.Calendar = new System.Globalization.JapaneseCalendar();
								dValue = DateTime.ParseExact(s, formatString, dateTimeFormatInfo);
							}
							if (formatInfo == null)
							{
								formatInfo = dateTimeFormatInfo;
							}
							return dValue;
						}
					}
					catch (ArgumentNullException) { }
					catch (OverflowException) { }
					catch (FormatException) { }

					// treat dates as numbers if cell format is a date format
					if (this.isDateFormat)
					{
						// In date mode, text that failed every date parse is read as an OLE
						// Automation number. Otherwise the trimmed text is returned.
						double dateValue;
						if (double.TryParse(s, NumberStyles.Any,
							NumberFormatInfo.CurrentInfo, out dateValue))
						{
							if (dateValue > OADateMin && dateValue < OADateMax)
								return DateTime.FromOADate(dateValue);
							else
								return s;
						}
						return s;
					}

					bool parseSuccess = true;

					isNumber = true;

					// check Number
					for (int k = 0; k < j; ++k)
					{
						// Time parsing is tried only when every character is a digit, whitespace,
						// '.', ':', '-', or the first occurrence of the culture's negative sign.
						if (!char.IsDigit(s[k]) && !char.IsWhiteSpace(s[k])
							&& s[k] != '.' && s[k] != ':' && s[k] != '-')
						{
							if (k != s.IndexOf(NumberFormatInfo.CurrentInfo.NegativeSign))
							{
								parseSuccess = false;
								break;
							}
							else
								k = k + NumberFormatInfo.CurrentInfo.NegativeSign.Length - 1;
						}
					}

					// try the time format
					if (parseSuccess)
					{
						try
						{
							System.TimeSpan dt;
							// With a format string the time span is returned as a DateTime or a
							// tick count to match the mode. Without one, it is returned as a
							// TimeSpan with "T".
							if (TimeSpan.TryParse(s, out dt))
							{
								if (isFormatString)
								{
									if (this.isDateFormat)
										return new DateTime(dt.Ticks);
									else
										return dt.Ticks;
								}
								else
								{
									formatString = "T";
									if (formatInfo == null)
									{
										formatInfo = dateTimeFormatInfo;
									}

									return dt;
								}
							}
						}
						catch (ArgumentNullException) { }
						catch (OverflowException) { }
						catch (FormatException) { }

					}

					{
						TimeSpan tt = new TimeSpan(0);
						// Second chance for hour:minute text that the standard parse rejects,
						// handled by TryParseTimeSpan.
						if (TryParseTimeSpan(s, ref tt))
						{
							if (isFormatString)
							{
								if (this.isDateFormat)
									return new DateTime(tt.Ticks);
								else
									return tt.Ticks;
							}
							else
							{
								return tt;
							}
						}
					}
				}

				bool ret = false;
				isBool = false;
				// "true" and "false" match in any letter case. With a format string they become 1
				// and 0, or a DateTime of 1 or 0 ticks in date mode.
				if (s.ToLower().Equals(bool.TrueString.ToLower()))
				{
					ret = true;
					isBool = true;
				}
				else if (s.ToLower().Equals(bool.FalseString.ToLower()))
				{
					ret = false;
					isBool = true;
				}
				if (isBool)
				{
					if (isFormatString)
					{
						if (this.isDateFormat)
							return new DateTime((ret == true) ? 1 : 0);
						else
							return (ret == true) ? 1 : 0;
					}
					else
						return ret;
				}

				// check Error
				CalcError error;
				// Text such as a calc error name becomes a CalcError value; isBool is reused here
				// as the success flag.
				isBool = CalcError.TryParse(s, out error);
				if (isBool)
					return error;

				// Nothing matched: the untouched original text is returned with the general format
				// "G".
				formatString = "G";
				return srcString;
			}
		}

		/// <summary>
		/// Reports whether any of the patterns parses s exactly, using the same styles as the other
		/// exact parses; the parsed value is discarded.
		/// </summary>
		private bool ParseDateTimeExact(string s, string[] formats, IFormatProvider provider)
		{
			const DateTimeStyles dateTimeStyles = DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AdjustToUniversal;
			DateTime dt;
			return DateTime.TryParseExact(s, formats, provider, dateTimeStyles, out dt);
		}

		/// <summary>
		/// Parses "h:m" or "h:m:s" text made only of digits and colons. Hours above 23 are carried
		/// into days, and minutes or seconds above 59 are rejected. For example, "25:30" gives 1
		/// day, 1 hour and 30 minutes, while "10:75" fails.
		/// </summary>
		internal bool TryParseTimeSpan(string str, ref TimeSpan timespan)
		{
			int i;
			int length;
			bool isNegative = false;
			int seperatorCnt = 0;
			int dayCntIn24Hour = 0;
			int IntegerParsed = 0;
			int[] ary = new int[4];
			int count = 0;
			bool Chkflag = false;

			if (str == null || str.Length == 0)
				return false;
			length = str.Length;

			if (length > 0 && str[0] == '-')
			{
				isNegative = true;
			}

			// Any character other than a digit or ':' ends the parse with false, so spaces, signs
			// and decimals are rejected.
			for (i = 0; i < length; i++)
			{
				if (char.IsDigit(str[i]))
				{
					Int32 v = (Int32)Char.GetNumericValue(str, i);
					IntegerParsed = (IntegerParsed * 10) + v;
					Chkflag = true;
				}
				else if (str[i] == ':')
				{
					// A third ':' is rejected, so ary never receives more than three values.
					if (seperatorCnt == 2)
						return false;
					ary[count++] = IntegerParsed;
					IntegerParsed = 0;
					seperatorCnt++;
				}
				else
				{
					return false;
				}
				// The last character closes the final field; text ending in ':' gets a 0 for it,
				// so "12:" reads as 12:00.
				if (i == (length - 1))
				{
					ary[count++] = IntegerParsed;
					IntegerParsed = 0;
				}
			}
			// At least one separator, two fields and one digit are required, so ":" and plain
			// numbers fail.
			if (seperatorCnt > 0 && count > 1 & Chkflag)
			{

				// With one separator, the fields are hours and minutes, and ary[2] is still 0, so
				// seconds are 0.
				if (seperatorCnt == 1 && count == 2)
				{
					if (ary[0] > 23)
					{
						dayCntIn24Hour = ary[0] / 24;
						ary[0] = ary[0] - (dayCntIn24Hour * 24);
					}
					if (ary[1] > 59)
						return false;
					timespan = new TimeSpan(dayCntIn24Hour, ary[0], ary[1], ary[2], 0);
					if (isNegative)
						timespan.Negate();
					return true;
				}
				else if (seperatorCnt == 2 && count == 3)
				{
					// With two separators the third field is seconds, checked against 59 like the
					// minutes.
					if (ary[0] > 23)
					{
						dayCntIn24Hour = ary[0] / 24;
						ary[0] = ary[0] - (dayCntIn24Hour * 24);
					}
					if (ary[1] > 59 || ary[2] > 59)
						return false;
					timespan = new TimeSpan(dayCntIn24Hour, ary[0], ary[1], ary[2], 0);
					if (isNegative)
						timespan.Negate();
					return true;
				}
				else
					return false;
			}
			return false;
		}
        #endregion
    }
}
