/*
 * Makes a spreadsheet cell type for double values: it parses and range-checks edited text, formats
 * values for display, and stores its settings as XML. The minimum, maximum, DecimalDigits and
 * FixedPoint settings are shared by validation, formatting, serialization and the HTML attributes
 * added in ApplyAttributes. Parsing and formatting use the base NumberFormat when it is set;
 * otherwise they use the current thread culture. Serialize writes a closing DoubleCellType element
 * that Deserialize stops at. The constructors build a default error message from the culture or
 * from the range.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
using System.Xml;
using System.Globalization;
using System.Threading;
using FarPoint.CalcEngine;


namespace FarPoint.Web.Spread
{
   [Serializable()]
   public class DoubleCellType : GeneralCellType, FarPoint.Web.Spread.Model.ISerializeSupport, IExpandoSupport 
   {
      /// <summary>
      /// When false, the NumberFormat branch of Format trims trailing zeros. When true, the culture
      /// branch pads decimals up to DecimalDigits.
      /// </summary>
      private bool fixedPoint = false;

      //default constructor
      public DoubleCellType():this(string.Empty)
      {
      }

      /// <summary>
      /// double.MaxValue and double.MinValue mean the range is unbounded. Serialize,
      /// ApplyAttributes and the range constructor each compare against these sentinels.
      /// </summary>
      private double maxValue = double.MaxValue;
      private double minValue = double.MinValue;
      private int decimalDigits = 2;

      public DoubleCellType(string errorMessage) 
      {
         base.AllowWrap = false;
         if (errorMessage == null || errorMessage.Length == 0)
         {
            // The sample number in the message uses the culture's decimal separator, so a culture
            // with a comma separator shows 1234,56.
            System.Globalization.NumberFormatInfo info1 = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
            if (info1 != null)
            {
               
               string str2 = RalraNo.spreadRes.GetString("DoubleCellType.Error");
               string str3 = "1234" + info1.NumberDecimalSeparator + "56";
               errorMessage = string.Format(str2, str3);
            }
            else
            {
               string str4 = RalraNo.spreadRes.GetString("DoubleCellType.Error");
               string str5 = "1234.56";
               errorMessage = string.Format(str4, str5);
            }
         }
         ErrorMessage =  errorMessage;
      }
      public DoubleCellType(double min, double max)
         : this(min, max, null)
      {
      }

      public DoubleCellType(double min, double max, string errorMessage)
      {
         base.AllowWrap = false;
         this.minValue = min;
         this.maxValue = max;
         if  (errorMessage==null || errorMessage.Length==0) 
         {
            // The generic format message is used only when both bounds are left at their
            // sentinels. Any narrower range gets the RangeError text, filled with the bounds
            // formatted in the current culture.
            if (min == double.MinValue && max == double.MaxValue)
            {
               System.Globalization.NumberFormatInfo info1 = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
               if (info1 != null)
               {
                  
                  string str2 = RalraNo.spreadRes.GetString("DoubleCellType.Error");
                  string str3 = "1234" + info1.NumberDecimalSeparator + "56";
                  errorMessage = string.Format(str2, str3);
               }
               else
               {
                  string str4 = RalraNo.spreadRes.GetString("DoubleCellType.Error");
                  string str5 = "1234.56";
                  errorMessage = string.Format(str4, str5);
               }
            }
            else
            {
               string str6 = RalraNo.spreadRes.GetString("RangeError");
               errorMessage = string.Format(str6, MinimumValue.ToString(), MaximumValue.ToString());
            } 
         }
         ErrorMessage = errorMessage;
      }
      
      internal override string GetTagName(string name)
      {
         // Each short name matches one that Deserialize accepts, so XML written in either mode
         // reads back.
         if (shortName)
         {
            if (name == "DecimalDigits")
            {
               return "a";
            }
            else if (name == "MaxValue")
            {
               return "h";
            }
            else if (name == "MinValue")
            {
               return "j";
            }
            else if (name == "FixedPoint")
            {
               return "k";
            }
            else if (name == "DoubleCellType")
            {
               return "t";
            }
         }
         return base.GetTagName (name);         
      }
      public override bool Serialize(XmlTextWriter w)
      {
         // Only values that differ from their defaults are written. Invariant culture keeps the
         // text readable by XmlConvert whatever the server culture is.
         base.Serialize(w);
         if (maxValue != double.MaxValue)
         {
            w.WriteElementString(GetTagName("MaxValue"), maxValue.ToString(CultureInfo.InvariantCulture));
         }
         if (minValue != double.MinValue)
         {
            w.WriteElementString(GetTagName("MinValue"), minValue.ToString(CultureInfo.InvariantCulture));
         }
         if (decimalDigits != 2)
         {
            w.WriteElementString(GetTagName("DecimalDigits"), decimalDigits.ToString(CultureInfo.InvariantCulture));
         }
         if (fixedPoint)
         {
            // The text is lowercased because XmlConvert.ToBoolean accepts "true" but not "True".
            w.WriteElementString(GetTagName("FixedPoint"), fixedPoint.ToString().ToLower());
         }
         // This empty element marks the end of this type's data. Deserialize returns as soon as it
         // reads it.
         w.WriteElementString(GetTagName("DoubleCellType"), "");
         return true;
      }
      /// <summary>
      /// Reads with a small state machine. An opening element sets one flag, the next text node is
      /// stored in the field for the first flag set, and the matching end element clears it.
      /// Settings missing from the XML keep their current values.
      /// </summary>
      public override bool Deserialize(XmlNodeReader r)
      {
         bool maxFlag = false;
         bool minFlag = false;
         bool diaFlag = false;
         bool fixedFlag = false;

         // The same reader goes to base.Deserialize first, so this loop picks up wherever that
         // call leaves the reader.
         base.Deserialize(r);
         while (r.Read())
         {
            switch (r.NodeType)
            {
               case XmlNodeType.Element:
                  if (r.Name.Equals("MaxValue")||r.Name.Equals("h"))
                  {
                     maxFlag = true;
                  }
                  else if (r.Name.Equals("MinValue")||r.Name.Equals("j"))
                  {
                     minFlag = true;
                  }
                  else if(r.Name.Equals("DecimalDigits")||r.Name.Equals("a")) 
                  {
                     diaFlag = true;
                  }
                  else if (r.Name.Equals("FixedPoint")||r.Name.Equals("k"))
                  {
                     fixedFlag = true;
                  }
                  else if (r.Name.Equals("DoubleCellType")||r.Name.Equals("t"))
                  {
                     // If the end marker never appears, the loop runs to the end of the reader and
                     // still returns true.
                     return true;
                  }
                  break;
               case XmlNodeType.Text:
                  if(maxFlag)
                  {
                     maxValue = XmlConvert.ToDouble(r.Value);
                  }
                  else if(minFlag)
                  {
                     minValue = XmlConvert.ToDouble(r.Value);
                  }
                  else if(diaFlag) 
                  {
                     decimalDigits = XmlConvert.ToInt32(r.Value);
                  }
                  else if (fixedFlag)
                  {
                     fixedPoint = XmlConvert.ToBoolean(r.Value);
                  }
                  break;
               case XmlNodeType.EndElement:
                  if(maxFlag&&(r.Name.Equals("MaxValue")||r.Name.Equals("h")))
                  {
                     maxFlag = false;
                  }
                  else if(minFlag&&(r.Name.Equals("MinValue") || r.Name.Equals("j")))
                  {
                     minFlag = false;
                  }
                  else if(diaFlag&&(r.Name.Equals("DecimalDigits")||r.Name.Equals("a")))
                  {
                     diaFlag=false;
                  }
                  else if (fixedFlag&&(r.Name.Equals("FixedPoint")||r.Name.Equals("k")) )
                  {
                     fixedFlag = false;
                  }
                  break;
               case XmlNodeType.Attribute:
                  break;
            }
         }
         return true;
      }
      [DefaultValue(double.MaxValue)]
      [FpDescription("DoubleCellType.MaximumValue")]
      public double MaximumValue
      {
         get
         {
            return maxValue;
         }
         set
         {
            maxValue = value;
         }
      }
      [DefaultValue(double.MinValue)]
      [FpDescription("DoubleCellType.MinimumValue")]
      public double MinimumValue
      {
         get
         {
            return minValue;
         }
         set
         {
            minValue = value;
         }
      }
      /// <summary>
      /// This hides the base property and always reports false. The constructors also set
      /// base.AllowWrap to false.
      /// </summary>
      [Browsable(false)]
      public bool AllowWrap
      {
         get
         {
            return false;
         }
      }
      [Browsable(false)]
      [FpDescription("DoubleCellType.Multiline")]
      public bool Multiline
      {
         get
         {
            return false;
         }
      }
      /// <summary>
      /// No server validator control is supplied. The range check is done in ValidateEditorValue.
      /// </summary>
      public override BaseValidator  GetValidator ()
      {
         return null;
      }

      /// <summary>
      /// Returns null when the value is valid, and ErrorMessage when it is not. Null or empty input
      /// counts as valid. Exceptions other than format and overflow errors reach the caller.
      /// </summary>
      public override string ValidateEditorValue(object value)
      {
         bool isValid = true;
         string actualErrorMessage=null;
         
         if((value!=null) && (value.ToString().Length!=0)) 
         {
            try 
            {
               double number=0;
               NumberFormatInfo info1 = NumberFormat;
               if (info1 == null)
               {
                  // NumberStyles.Any accepts currency symbols, group separators, parentheses and
                  // exponents.
                  number = double.Parse(value.ToString(),NumberStyles.Any);
               }
               else
               {
                  number = double.Parse(value.ToString(),NumberStyles.Any, info1);
               }
               // Both bounds are inclusive. With min 0 and max 10, "10" passes and "10.01" fails.
               // NaN fails because every comparison with it is false.
               isValid = ((MinimumValue <= number) && (number <= MaximumValue));
            } 
            catch (FormatException) 
            {
               isValid = false;
            }
            catch (OverflowException)
            {
               isValid = false;
            }
            if(!isValid)
            {
               actualErrorMessage = this.ErrorMessage;
            }
         }
         return actualErrorMessage;
      }
      /// <summary>
      /// Returns a boxed double, or null for empty text. The range is not checked here, and text
      /// that cannot be parsed throws.
      /// </summary>
      public override object Parse(string s)
      {
         if (s == null || s.Length == 0)
         {
            return null;
         }
         NumberFormatInfo info1 = NumberFormat;
         if (info1 == null)
         {
            return double.Parse(s,NumberStyles.Any);
         }
         return double.Parse(s,NumberStyles.Any, info1);
      }

         
      /// <summary>
      /// Empty values become an empty string. CalcError values are shown as their own text. If
      /// conversion throws, obj.ToString() is returned.
      /// </summary>
      public override string Format(object obj)
      {
         if (obj == null || obj.ToString().Length == 0)
         {
            return string.Empty;
         }
         if ((obj is FarPoint.CalcEngine.CalcError))
         {
            return obj.ToString();
         }
         string text1 = null;
         try
         {
            if (NumberFormat != null)
            {
               // The "N" format takes its digit count from NumberFormat.NumberDecimalDigits, not
               // from DecimalDigits.
               text1 = (Convert.ToDouble(obj).ToString("N", NumberFormat) ?? "");
               if ((!fixedPoint && (text1 != null)) && (text1.Length > 0))
               {
                  int num1 = 0;
                  int num2 = (text1.Length - 1);
                  // The scan starts at the last decimal digit and walks left over zeros, counting
                  // them in num1. With two digits, "1,234.50" gives num2 = 6 and num1 = 1, and the
                  // splice produces "1,234.5".
                  int num3 = text1.IndexOf(NumberFormat.NumberDecimalSeparator);
                  if (num3 >= 0)
                  {
                     num2 = (num3 + NumberFormat.NumberDecimalDigits);
                     while ((num2 > num3) && (text1[num2] == '0'))
                     {
                        num2--;
                        num1++;
                     }
                  }
                  // When every decimal digit was zero, the separator is dropped as well.
                  // "1,234.00" reaches num1 = 2, then num2 = 4 and num1 = 3, which leaves "1,234".
                  // Text without a separator is left unchanged.
                  if ((num1 == NumberFormat.NumberDecimalDigits) && (num1 > 0))
                  {
                     num2--;
                     num1++;
                  }
                  text1 = (text1.Substring(0, (num2 + 1)) + text1.Substring(((num2 + 1) + num1)));
               }
            }
            else
            {
               // Without a NumberFormat, the value is rounded to DecimalDigits and written by the
               // current thread culture, and the fixed-point padding below uses that culture's
               // separator.
               text1 = string.Concat(Round(Convert.ToDouble(obj), DecimalDigits));
               if (fixedPoint)
               {
                  string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                  int num4 = text1.IndexOf(sep);
                  // A whole number gets a separator first, so it can be padded. "12" with 3 digits
                  // becomes "12." with num4 = 2, and then "12.000".
                  if ((num4 < 0) && (DecimalDigits > 0))
                  {
                     text1 += sep;
                     num4 = (text1.Length - sep.Length);
                  }
                  if (num4 >= 0)
                  {
                     // num5 counts the digits after the separator. For "12.5", num5 = 1, so with
                     // DecimalDigits 3 two zeros are added, giving "12.500".
                     int num5 = ((text1.Length - num4) - sep.Length);
                     if (DecimalDigits > num5)
                     {
                        string text2 = string.Empty;
                        for (int num6 = 0; num6 < (DecimalDigits - num5); num6++)
                        {
                           text2 += "0";
                        }
                        text1 += text2;
                     }
                  }
               }
            }
         }
         catch
         {
            text1 = obj.ToString();
         }
         return text1;
      }
        
      [DefaultValue(2)]
      [FpDescription("CellType.DecimalDigits")]
      public int DecimalDigits
      {
         get
         {
            return decimalDigits;
         }
         set
         {
            // Negative values are ignored without an error, so DecimalDigits stays zero or above.
            if (value >= 0)
            {
               decimalDigits = value;
            } 
         }
      }
      [Browsable(false), DefaultValue(false)]
      public bool FixedPoint
      {
         get
         {
            return (fixedPoint);
         }
         set
         {
            fixedPoint = value;
         }
      }

      public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
      {      
         // Right alignment is applied only when the style does not define an alignment itself. The
         // passed style object is changed before base painting.
         if(!style.IsDefined(AppearanceProperty.HorizontalAlign))
         {
            style.HorizontalAlign = HorizontalAlign.Right;
         }         
         return base.PaintCell(id, parent, style, margin, value, upperLevel);        
      }
      #region IExpandoSupport members
      
      void IExpandoSupport.ApplyAttributes(WebControl value)
      {
         ApplyAttributes(value);
      }
      /// <summary>
      /// Writes the cell type, error message, number symbols and any range as HTML attributes on
      /// the given control.
      /// </summary>
      private void ApplyAttributes(WebControl parent)
      {
         parent.Attributes.Add("FpCellType","DoubleCellType");
         parent.Attributes.Add("error", ErrorMessage); 
         NumberFormatInfo info1 = this.NumberFormat;
         if (info1 == null)
         {
            // The current culture fills in for a missing NumberFormat, so the symbol attributes
            // are always written.
            info1 = Thread.CurrentThread.CurrentCulture.NumberFormat;
         }
         // The null-coalescing keeps a null symbol out of Attributes.Add.
         parent.Attributes.Add("decimalchar", info1.NumberDecimalSeparator ?? "");
         parent.Attributes.Add("groupchar", info1.NumberGroupSeparator ?? "");
         parent.Attributes.Add("negsign", info1.NegativeSign ?? "");
         parent.Attributes.Add("possign", info1.PositiveSign ?? "");
         // Both bounds are written together, in invariant culture, when either one differs from
         // its sentinel.
         if (MaximumValue != double.MaxValue || MinimumValue != double.MinValue)
         {
            parent.Attributes.Add("MaximumValue", MaximumValue.ToString(CultureInfo.InvariantCulture));
            parent.Attributes.Add("MinimumValue", MinimumValue.ToString(CultureInfo.InvariantCulture));
         }
      }
      #endregion
      /// <summary>
      /// This only forwards to the base value. It is hidden from the designer and from editor
      /// listings because double cells do not use it.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
      public override DateTimeFormatInfo DateTimeFormat
      {
         get
         {
            return base.DateTimeFormat;
         }
         set
         {
            base.DateTimeFormat = value;
         }
      }
   }
}
