#region Using directives

using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
#endregion

namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// Wraps a parser chosen by MaskType. The parsed mask is built on first use and dropped
	/// whenever MaskType, MaskChar or FormatString changes. m_rgnSettings holds the regional
	/// settings only while no parsed mask exists; once a mask is parsed, the mask holds them.
	/// </summary>
	public class MaskFormatter : ISEditFormatter
	{
		private IRegionalSettings m_rgnSettings = null;
		private CustomMaskEventHandler _onCustomMask;
		private bool m_ignoreThrowFormatException = false;
		private MaskType m_maskType = MaskType.None;
		private char m_maskChar = '0';
		private string m_formatString = null;
		private MaskFormatterBase m_parsedMask = null;

		/// <summary>
		/// Occurs when Custom mask behavior is defined(PicMask or Date is defined without type) through MaskFormatter 
		/// </summary>
		public event CustomMaskEventHandler CustomMask
		{
			// Retries Combine until CompareExchange finds the same handler the loop started from,
			// so concurrent add and remove calls never lose a subscriber.
			add
			{
				CustomMaskEventHandler handler;
				CustomMaskEventHandler obj2 = _onCustomMask;
				do
				{
					handler = obj2;
					CustomMaskEventHandler handler2 = (CustomMaskEventHandler) System.Delegate.Combine(handler, value);
					obj2 = System.Threading.Interlocked.CompareExchange<CustomMaskEventHandler>(ref this._onCustomMask, handler2, handler);
				}
				while (obj2 != handler);
			}
			remove
			{
				CustomMaskEventHandler handler;
				CustomMaskEventHandler obj2 = this._onCustomMask;
				do
				{
					handler = obj2;
					CustomMaskEventHandler handler2 = (CustomMaskEventHandler) System.Delegate.Remove(handler, value);
					obj2 = System.Threading.Interlocked.CompareExchange<CustomMaskEventHandler>(ref this._onCustomMask, handler2, handler);
				}
				while (obj2 != handler);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MaskFormatter"/> class
		/// </summary>
		public MaskFormatter()
		{
		}

		[Browsable(false)]
		public bool IgnoreThrowFormatException
		{
			set
			{
				m_ignoreThrowFormatException = value;
				if(IsFmtStrParsed)
					m_parsedMask.isModified = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MaskFormatter"/> class
		/// </summary>
		/// <param name="masktype">Initial set of MaksType</param>
		public MaskFormatter(MaskType masktype) 
		{
			// Goes through the setter, so m_parsedMask stays null until the mask is first used.
			this.MaskType = masktype; 
		}

		/// <summary>
		/// Constructor with Masktype and format string
		/// /// This format string must be in IFormatProvider format. For example, "##0.00". 
		/// </summary>
		/// <param name="masktype">Mask type</param>
		/// <param name="formatString">format string</param>
		public MaskFormatter(MaskType masktype, string formatstring) : this(masktype)
		{
			// The setter clears the parsed mask and the parse runs right away, so a bad format
			// string throws FormatException here rather than on first use.
			this.FormatString = formatstring;
			if(formatstring != null)
				ParseFormatString();
		}

		/// <summary>
		/// Gets and sets the IRegionalSettings
		/// </summary>
		public virtual IRegionalSettings RegionSettings
		{
			get
			{
				// After a parse the mask holds the settings and m_rgnSettings has been cleared, so
				// the mask must be asked first.
				if(m_parsedMask != null)
					return m_parsedMask.Regional;

				// Created as a child of the shared default, so values set here stay local while
				// unset values are still looked up in the default.
				if(m_rgnSettings == null)
					m_rgnSettings = new RegionalSettings(RegionalSettings.DefaultSettings);
	
				return m_rgnSettings;
			}

			set
			{
				// Writes go to whichever object currently holds the settings, matching the getter.
				if(m_parsedMask != null)
					m_parsedMask.Regional = value;
				else
					m_rgnSettings = value;
			}
		}

		/// <summary>
		/// Gets the IManageFmtInput
		/// </summary>
		public virtual IManageFmtInput ManageInput
		{
			get
			{
				// Parsing leaves m_parsedMask null when the format string is null or empty, so the
				// result can be null.
				if(!IsFmtStrParsed)
					ParseFormatString();

				if(m_parsedMask != null && m_parsedMask is IManageFmtInput)
					return (IManageFmtInput)m_parsedMask;
				
				return null;
			}
		}

		/// <summary>
		/// Gets and sets the MaskType
		/// </summary>
		public virtual MaskType MaskType
		{
			get
			{
				return m_maskType;
			}
			set
			{
				// The next parse hands m_rgnSettings to the new mask, so settings saved below
				// survive the rebuild.
				m_maskType = value;
				// Preserve the RegionSettings across a change in mask type
				if(m_parsedMask != null && m_parsedMask.HasRegionalSettings)
					m_rgnSettings = m_parsedMask.Regional;
				
				m_parsedMask = null;  // Force reparse of format string
			}
		}

		/// <summary>
		/// Determines whether a number is negative.
		/// </summary>
		/// <param name="text">The text to check.</param>
		/// <returns><b>True</b> if the number is negative; otherwise, <b>False</b>.</returns>
		public bool HasNegativeSign(string text)
		{
			// Requires a parsed mask that implements IManageFmtInput; ManageInput returns null
			// otherwise, and the result is then false.
			IManageFmtInput input = ManageInput;
			return input != null && input.IsNegative(text);
		}


		/// <summary>
		/// Gets the IsFmtStrParsed property because ParseFormatString() must be called first.
		/// </summary>
		protected virtual bool IsFmtStrParsed
		{
			get
			{
				return m_parsedMask != null;
			}
		}

		/// <summary>
		/// Gets and sets the MaskChar
		/// </summary>
		public virtual char MaskChar
		{
			get
			{
				return m_maskChar;
			}

			set
			{
				m_maskChar = value;
				// Preserve the RegionSettings across a change in mask type
				if(m_parsedMask != null && m_parsedMask.HasRegionalSettings)
					m_rgnSettings = m_parsedMask.Regional;
				
				m_parsedMask = null;  // Force reparse of format string
			}
		}

		/// <summary>
		/// Gets and sets the format string.
		/// </summary>
		public virtual string FormatString
		{
			get
			{
				return m_formatString;
			}
			set
			{
				m_formatString = value;
				// Preserve the RegionSettings across a change in mask type
				if(m_parsedMask != null && m_parsedMask.HasRegionalSettings)
					m_rgnSettings = m_parsedMask.Regional;
				
				m_parsedMask = null;  // Force reparse of format string
			}
		}

        /// <summary>
        /// Parses the format string.
        /// </summary>
        /// <returns><b>True</b> if the format string passed in the constructor is not null; otherwise, <b>False</b>.</returns>
        public virtual bool ParseFormatString()
        {
            MaskParserBase mk = null;
            MaskFormatterBase parsed = null;

            // Repeat calls do nothing until a property change clears m_parsedMask.
            if(IsFmtStrParsed)
				return true;

			switch (m_maskType)
			{
				case MaskType.None:
					mk = new NoMaskParser();
					break;
				case MaskType.PicMask:
					mk = new PicMaskParser();
					((PicMaskParser)mk).m_maskChar = this.m_maskChar;
					break;
				case MaskType.Float:
				case MaskType.Double:
				case MaskType.Decimal:
				case MaskType.Integer:
				case MaskType.Currency:
				case MaskType.Percent:
					mk = new MaskParser2();
					break;

				case MaskType.Date:
				case MaskType.Time:
				case MaskType.DateTime:
				case MaskType.SimpleDate:
				case MaskType.SimpleTime:
				case MaskType.SimpleDateTime:
					mk = new MaskParser();
					break;

				default:
					// Any MaskType value not listed above throws, even when no format string is
					// set.
					throw new System.FormatException(FpWinResource.ResourceManager.GetString("FpWin.UnsupportedMaskType"));
			}

			if(mk != null)
			{
				// With a null or empty format string no mask is built but true is still returned;
				// VerifyParsedObject then reports the missing mask.
				if(m_formatString != null && m_formatString.Length !=0)
				{
					parsed = mk.Parse(m_formatString, this.m_maskType);
					// The parser signals a bad format by returning null; Offset gives the position
					// where parsing stopped.
					if(parsed == null)
						throw new System.FormatException("Error in format, starting at char location: " + mk.Offset.ToString());

					m_parsedMask = parsed;
					// Pending settings move into the new mask and the field is cleared, so only
					// one object holds them at a time.
					if(m_rgnSettings != null)
					{	
						m_parsedMask.Regional = m_rgnSettings;
						m_rgnSettings = null;
					}

					// Each parse creates a new mask, so the subscription is made per parse; events
					// are re-raised with this formatter as sender.
					if(m_parsedMask != null && m_parsedMask is MaskFormatter2)
						((MaskFormatter2)m_parsedMask).CustomMask += new CustomMaskEventHandler(OnCustomMask);
				}
			}
					
			return true;

        }

		/// <summary>
		/// Method which called when custom mask occurs.
		/// </summary>
		/// <param name="sender">Object that contains this method.</param>
		/// <param name="e"><see cref="CustomMaskEventArgs"/>CustomMaskEventArgs</param>
		protected virtual void OnCustomMask(object sender, CustomMaskEventArgs e)
		{
			if(_onCustomMask != null)
			{
				_onCustomMask(this, e);
			}
			else
			{
				e.Valid = true; //If no eventhandler, assume valid.
			}
		}

        /// <summary>
		/// Converts the string from formatted string to unformatted string including user input validation.
        /// </summary>
        /// <param name="value">value to convert from formatted string to unformatted string</param>
        /// <returns>An unformatted string</returns>
		public virtual object FromFormattedString(string value)
        {
			return this.FromFormattedString(value,false);
        }

		/// <summary>
		/// Converts the string from formatted string to unformatted string including user input validation.
		/// </summary>
		/// <param name="value">value to convert from formatted string to unformatted string</param>
		/// <returns>An unformatted string</returns>
		[Browsable(false)]
		public object FromFormattedString(string value, bool checkCorrectFormatDateTime)
		{
			// Returns null when no mask could be parsed.
			if(!VerifyParsedObject())
				return null;

            // Only MaskFormatter3 uses the date check flag; other masks ignore it.
            if (m_parsedMask is MaskFormatter3)
            {
                return ((MaskFormatter3)m_parsedMask).ParseValue(value, checkCorrectFormatDateTime);
            } 

            return m_parsedMask.ParseText(value);            
		}
        /// <summary>
        /// Converts a value to a formatted string.
        /// </summary>
        /// <param name="value">value to convert to unformatted string</param>
        /// <returns>An unformatted string</returns>
		public virtual string ToFormattedString(object value)
		{
			if(!VerifyParsedObject())
				return null;

			// Error check for some result from original SuperEdit.  
			if(value is CalcError)
				return null;

			// Convert format value for Percent type
			if(m_maskType == MaskType.Percent && !(value is string))
				value = Convert.ToDouble(value) * 100;

            // By this point a non-string Percent value has been scaled, e.g. 0.25 becomes 25.0.
            // The prompt char is copied in before every format.
            if (m_parsedMask is MaskFormatter2)
				((MaskFormatter2)m_parsedMask).PromptChar = MaskChar;

             return m_parsedMask.FormatValue(value);
        }

        /// <summary>
        /// Converts string from unformatted string to insertable string including User input validation.
        /// </summary>
        /// <param name="value">value to convert from unformatted string to insertable string</param>
        /// <returns>An insertable string</returns>
		public virtual object FromUnformattedString(string value)
        {
			if(!VerifyParsedObject())
				return null;

			if(m_parsedMask is MaskFormatter2)
				((MaskFormatter2)m_parsedMask).PromptChar = MaskChar;

            return m_parsedMask.ParseInput(value);
        }

        /// <summary>
        /// Converts a value to an unformatted string.
        /// </summary>
        /// <param name="value">value to convert to unformatted string</param>
        /// <returns>An unformatted string</returns>
        public virtual string ToUnformattedString(object value)
		{
			// Returns an empty string instead of null, unlike the other conversions.
			if(!VerifyParsedObject())
				return "";

			return m_parsedMask.ValueToText(value);
        }

		/// <summary>
		/// Check if the mask is parsed.
		/// </summary>
		/// <returns>True if parsed or parsed successfully; otherwise false.</returns>
        protected bool VerifyParsedObject()
        {
			// Returns false only when parsing built no mask, i.e. the format string is null or
			// empty.
			if(!IsFmtStrParsed)
				ParseFormatString(); 
            if(m_parsedMask == null)  
				return false; 

            return true; 
        }
	}
}
