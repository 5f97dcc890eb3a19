using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using FarPoint.Web.Spread.Renderer;
using System.Xml;
using FarPoint.Web.Spread.Model;
using FarPoint.CalcEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Permissions;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Formats value as a currency value
    /// </summary>
    [Serializable]
    public class CurrencyCellType : GeneralCellType, ISerializeSupport, IExpandoSupport
    {
        decimal maxValue = decimal.MaxValue;
        decimal minValue = decimal.MinValue;        
        bool fixedPoint;
        FarPoint.Web.Spread.Renderer.CurrencyFormatter formatter;

        /// <summary>
        /// Initializes a new <see cref="CurrencyCellType" /> class with empty error message.
        /// </summary>
        public CurrencyCellType() : this(string.Empty) { }

        /// <summary>
        /// Initializes a new <see cref="CurrencyCellType" /> class with specified error message.
        /// </summary>
        /// <param name="errorMessage">A string to be assigned as error message to the cell type.</param>
        public CurrencyCellType(string errorMessage)
        {
            base.AllowWrap = false;
            formatter = new FarPoint.Web.Spread.Renderer.CurrencyFormatter();
            // With no message given, a currency example is built from the current culture. With
            // two decimal digits and "," as the separator, the example is "1234,56".
            if (errorMessage == null || errorMessage.Length == 0)
            {
                System.Globalization.NumberFormatInfo nfi = Thread.CurrentThread.CurrentCulture.NumberFormat;
                if (nfi != null)
                {
                    string str = RalraNo.spreadRes.GetString("CurrencyCellType.Error");
                    string format = "1234";
                    if (nfi.CurrencyDecimalDigits > 0)
                    {
                        format = format + nfi.CurrencyDecimalSeparator + "56";
                    }
                    errorMessage = String.Format(str, format);
                }
                else
                {
                    string str = RalraNo.spreadRes.GetString("CurrencyCellType.Error");
                    errorMessage = String.Format(str, "1234.56");
                }
            }
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Initializes a new <see cref="CurrencyCellType"/> class with maximum and minimum values. 
        /// </summary>
        /// <param name="min">A decimal value that specify the minimum value. </param>
        /// <param name="max">A decimal value that specify the maximum value. </param>
        public CurrencyCellType(decimal min, decimal max) : this(min, max, null) { }

        /// <summary>
        /// Initializes a new <see cref="CurrencyCellType"/> class with maximum and minimum values and error message.
        /// </summary>
        /// <param name="min">A decimal value that specify the minimum value. </param>
        /// <param name="max">A decimal value that specify the maximum value. </param>
        /// <param name="errorMessage">A string to be assigned as error message to the cell type.</param>
        public CurrencyCellType(decimal min, decimal max, string errorMessage)
        {
            base.AllowWrap = false;
            minValue = min;
            maxValue = max;
            formatter = new FarPoint.Web.Spread.Renderer.CurrencyFormatter();
            if (errorMessage == null || errorMessage.Length == 0)
            {
                System.Globalization.NumberFormatInfo nfi = Thread.CurrentThread.CurrentCulture.NumberFormat;
                // A range message is used only when the caller set a bound; otherwise it is the
                // same example message the other constructor builds.
                if (min == decimal.MinValue && max == decimal.MaxValue)
                {
                    if (nfi != null)
                    {
                        string str = RalraNo.spreadRes.GetString("CurrencyCellType.Error");
                        string format = "1234";
                        if (nfi.CurrencyDecimalDigits > 0)
                        {
                            format = format + nfi.CurrencyDecimalSeparator + "56";
                        }
                        errorMessage = String.Format(str, format);
                    }
                    else
                    {
                        string str = RalraNo.spreadRes.GetString("CurrencyCellType.Error");
                        errorMessage = String.Format(str, "1234.56");
                    }
                }
                else
                {
                    string str = RalraNo.spreadRes.GetString("RangeError");
                    // The bounds are written with the current culture here, while XML and page
                    // attributes use the invariant culture.
                    errorMessage = String.Format(str, MinimumValue.ToString(), MaximumValue.ToString());
                }
            }
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets or sets the <see cref="NumberFormatInfo"/> that defines the format of currency values.
        /// </summary>
        /// <value>The <see cref="NumberFormatInfo"/> that defines the format of currency values for a particular culture.</value>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Editor(typeof(FarPoint.Web.Spread.Model.NumberFormatEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public override NumberFormatInfo NumberFormat
        {
            get
            {
                return base.NumberFormat;
            }
            set
            {
                // The formatter is updated too, because Format and Parse go through it and not
                // through the base property.
                formatter.NumberFormat = value;
                base.NumberFormat = value;
            }
        }

        internal override string GetTagName(string name)
        {
            if (shortName)
            {
                if (name == "NumberFormat") return "a";                
                if (name == "MaxValue") return "h";
                if (name == "MinValue") return "j";                
                if (name == "FixedPoint") return "k";                
                if (name == "CurrencyCellType") return "t";                                
            }
            return base.GetTagName(name);
        }

        /// <summary>
        /// Serializes this instance to the specified <see cref="XmlTextWriter"/>.
        /// </summary>
        /// <param name="w">The <see cref="XmlTextWriter"/> that receives the output. </param>
        /// <returns><e>true</e> if the object is successfully serialized otherwise<e> false</e></returns>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            if (NumberFormat != null)
            {
                MemoryStream mem = new MemoryStream();

                BinaryFormatter bin = new BinaryFormatter();
                bin.Serialize(mem, NumberFormat);
                byte[] byteArray = mem.ToArray();
                string serializedValue = Convert.ToBase64String(byteArray, 0, byteArray.Length);
                w.WriteElementString(GetTagName("NumberFormat"), serializedValue);
                mem.Close();

            }
            // The invariant culture keeps the decimal point fixed, so the value reads back the
            // same whatever the server culture is.
            if (maxValue != decimal.MaxValue) w.WriteElementString(GetTagName("MaxValue"), maxValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (minValue != decimal.MinValue) w.WriteElementString(GetTagName("MinValue"), minValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Written in lower case because XmlConvert.ToBoolean, used on the way back in, does
            // not accept "True".
            if (fixedPoint) w.WriteElementString(GetTagName("FixedPoint"), fixedPoint.ToString().ToLower());            

            w.WriteElementString(GetTagName("CurrencyCellType"), "");
            return true;
        }

        /// <summary>
        /// Deserializes the  XML stream for this instance of the <see cref="CurrencyCellType" /> class.
        /// </summary>
        /// <param name="r">An <see cref="XmlNodeReader"/> object that contains the XML stream.</param>
        /// <returns><e>true</e> if the object is successfully deserialized otherwise<e> false</e></returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool readMaxValue = false;
            bool readMinValue = false;
            bool readNumberFormat = false;
            bool readFixedPoint = false;
            
            base.Deserialize(r);
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("MaxValue") || r.Name.Equals("h")) { readMaxValue = true; }
                        else if (r.Name.Equals("MinValue") || r.Name.Equals("j")) { readMinValue = true; }
                        else if (r.Name.Equals("FixedPoint") || r.Name.Equals("k")) { readFixedPoint = true; }
                        else if (r.Name.Equals("NumberFormat") || r.Name.Equals("a")) { readNumberFormat = true; }
                        else if (r.Name.Equals("CurrencyCellType") || r.Name.Equals("t")) {  return true; }
                        break;
                    case XmlNodeType.Text:
                        // NumberStyles.Any with the invariant culture reads back the invariant text
                        // written by Serialize, whatever the server culture is.
                        if (readMaxValue) { maxValue = Decimal.Parse(r.Value, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture); }
                        else if (readMinValue) { minValue = Decimal.Parse(r.Value, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);}
                        else if (readFixedPoint) { FixedPoint = XmlConvert.ToBoolean(r.Value);}
                        else if(readNumberFormat)
                        {
                            string st = r.Value;                            
                            BinaryFormatter bn = new BinaryFormatter();
                            // Unlike the date type, a bad or disallowed value here is not caught,
                            // so Deserialize throws.
                            bn.Binder = new GlobalizationSerializationBinder();
                            MemoryStream m = new MemoryStream(Convert.FromBase64String(st));
                            // Set through the property, which also updates the formatter.
                            NumberFormat = (NumberFormatInfo)bn.Deserialize(m);
                            m.Close();
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if ((readMaxValue) && (r.Name.Equals("MaxValue") || r.Name.Equals("h"))) { readMaxValue = false; }
                        else if ((readNumberFormat) && (r.Name.Equals("NumberFormat") || r.Name.Equals("a"))) { readNumberFormat = false; }
                        else if ((readMinValue) && (r.Name.Equals("MinValue") || r.Name.Equals("j"))) { readMinValue = false; }
                        else if ((readFixedPoint) && (r.Name.Equals("FixedPoint") || r.Name.Equals("k"))) { readFixedPoint = false; }                        
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }
            return true;
        }       

        /// <summary>
        /// Gets or sets the maximum value required.
        /// </summary>
        /// <value><see cref="Decimal"/> that specifies the maximum value.</value>
        [FpDescription("CurrencyCellType.MaximumValue")]
        public decimal MaximumValue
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

        /// <summary>
        /// Gets or sets the minimum value required.
        /// </summary>
        /// <value><see cref="Decimal"/> that specifies the minimum value.</value>
        [FpDescription("CurrencyCellType.MinimumValue")]
        public decimal MinimumValue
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
        /// Gets a value indicating whether the cell allows word wrap.
        /// </summary>
        /// <value><e>true</e> if the cell allows word wrap; otherwise <e>false</e>. </value>
        [Browsable(false)]
        public bool AllowWrap
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Gets a valuee indicating that this cell allows word wrap.
        /// </summary>
        /// <value><e>true</e> if the cell allows text wrap; otherwise <e>false</e>. </value>
        [FpDescription("CurrencyCellType.Multiline")]
        [Browsable(false)]
        public bool Multiline
        {
            get { return false; }
        }

        /// <summary>
        /// Returns <see cref="BaseValidator"/> to perform validation on the contents of the cell on the client side.
        /// </summary>
        /// <returns><see cref="BaseValidator"/> object to perform client side validation.</returns>
        public override BaseValidator GetValidator()
        {
            return null;
        }

        /// <summary>
        /// Validates whether the value entered in the editor is valid or not.
        /// </summary>
        /// <param name="value">Value to be validated.</param>
        /// <returns>An error message string if the validation fails.</returns>
        public override string ValidateEditorValue(object value)
        {
            bool valid = true;
            string result = null;
            // A null or empty value always passes validation.
            if (value != null && value.ToString().Length > 0)
            {
                try
                {
                    object obj = null;
                    // The cell's own number format is used when there is one; otherwise the
                    // current culture's.
                    System.Globalization.NumberFormatInfo nfi = NumberFormat;
                    if (nfi == null)
                    {
                        obj = Decimal.Parse(value.ToString(), NumberStyles.Any);
                    }
                    else
                    {
                        obj = Decimal.Parse(value.ToString(), NumberStyles.Any, nfi);
                    }
                    // The value must parse as a decimal and lie within both bounds, endpoints
                    // included. Other exceptions are not caught and go to the caller.
                    valid = obj is decimal;
                    if (valid)
                        valid = MinimumValue <= (decimal)obj && (decimal)obj <= MaximumValue;
                }
                catch (FormatException) { valid = false; }
                catch (OverflowException) { valid = false; }
            }
            if (!valid)
            {
                result = this.ErrorMessage;
            }
            return result;
        }

        /// <summary>
        /// Returns string representation for the given object.
        /// </summary>
        /// <param name="obj">Object to be displayed.</param>
        /// <returns> The string <be>The
        /// <param name="obj"/> string</e></returns>
        public override string Format(object obj)
        {
            try
            {
                // Errors from the calculation engine are shown as their text and are not formatted
                // as money.
                if (obj is CalcError)
                {
                    return obj.ToString();
                }
                return formatter.Format(obj);
            }
            catch
            {
                // If the formatter throws, the raw text of the value is shown, or an empty string
                // for null.
                if (obj != null)
                {
                    return obj.ToString();
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets or sets whether the data in the cell is displayed in fixed point value or not.
        /// </summary>
        [Browsable(false)]
        public bool FixedPoint
        {
            get
            {
                return fixedPoint;
            }
            set
            {
                // Assigns both fields so the formatter always matches the property.
                fixedPoint = formatter.FixedPoint = value;
            }
        }

        /// <summary>
        /// Converts this instance of <see cref="CurrencyCellType"/> class to a <see cref="string"/> value.
        /// </summary>
        /// <param name="s">The <see cref="String"/> to parse. </param>
        /// <returns>An <see cref="Object"/> that is of the <see cref="string"/> type that had been parsed from the string.</returns>
        public override object Parse(string s)
        {
            return formatter.Parse(s);
        }

        /// <summary>
        /// Renders the specified sheet cell
        /// </summary>
        /// <param name="id">The i d.</param>
        /// <param name="parent"> containing the cell.</param>
        /// <param name="style"><see cref="Appearance"/> of the cell to paint.</param>
        /// <param name="value">Value contained in the cell.</param>
        /// <param name="upperLevel">Whether there is any common root between sheets i.e. <e> true </e> in case of sheetset, otherwise <e> false </e> for a single sheet.</param>
        /// <returns><see cref="Control"/> that contains the rendered cell.</returns>
        public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            if (!style.IsDefined(AppearanceProperty.HorizontalAlign))
            {
                style.HorizontalAlign = HorizontalAlign.Right;
            }
            return base.PaintCell(id, parent, style, margin, value, upperLevel);
        }


        /// <summary>
        /// Applies necessary attributes to the element, to enable client side script to be generated.
        /// </summary>
        /// <param name="value">Element to get the attributes.</param>
        void IExpandoSupport.ApplyAttributes(WebControl value)
        {
            ApplyAttributes(value);
        }

        void ApplyAttributes(WebControl parent)
        {
            // These attributes give the page script the separators, signs and bounds it needs to
            // check input on the client.
            parent.Attributes.Add("FpCellType", "CurrencyCellType");
            parent.Attributes.Add("error", this.ErrorMessage);

            
            System.Globalization.NumberFormatInfo nfi = NumberFormat;
            if (nfi == null)
            {
                nfi = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
            }

            if (nfi != null)
            {
                parent.Attributes.Add("decimalchar", (nfi.CurrencyDecimalSeparator == null ? "" : nfi.CurrencyDecimalSeparator));
                parent.Attributes.Add("groupchar", (nfi.CurrencyGroupSeparator == null ? "" : nfi.CurrencyGroupSeparator));
                parent.Attributes.Add("negsign", (nfi.NegativeSign == null ? "" : nfi.NegativeSign));
                parent.Attributes.Add("possign", (nfi.PositiveSign == null ? "" : nfi.PositiveSign));
                if (parent.Page != null && parent.Page.Server != null)
                {
                    // The currency symbol is HTML-encoded, and it is only added when a page with a
                    // server object is present.
                    parent.Attributes.Add("currencychar", (nfi.CurrencySymbol == null ? "" : parent.Page.Server.HtmlEncode(nfi.CurrencySymbol)));
                }
                
                // Both bounds are sent when either one is set. They use the invariant culture so
                // the page script always sees "." as the decimal point.
                if (MaximumValue != decimal.MaxValue || MinimumValue != decimal.MinValue)
                {
                    parent.Attributes.Add("MaximumValue", MaximumValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    parent.Attributes.Add("MinimumValue", MinimumValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Creates editor control to support in-place editing.
        /// </summary>
        /// <param name="id">ID to be assigned to the control.</param>
        /// <param name="parent">Parent of the editor control.</param>
        /// <param name="style">Appearance of the parent <see cref="FarPoint.Web.Spread.Model.Appearance"/>.</param>
        /// <param name="value">Value to be assigned for editing.</param>
        /// <param name="upperLevel">Specifies whether the editor is for sheetset or for sheet.</param>
        /// <returns>Editor control</returns>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            if (value != null)
            {
                // The text is decoded first so that Parse sees plain characters.
                value = HttpUtility.HtmlDecode(value.ToString());
                try
                {
                    try
                    {
                        value = Parse(value.ToString());
                    }
                    catch
                    {
                        // Any parse failure is turned into ArgumentException, so the single catch
                        // below covers every case.
                        throw new ArgumentException();
                    }
                }
                catch (ArgumentException)
                {
                    // Text that does not parse is encoded again and passed to the editor
                    // unchanged; the editor then receives the parsed value or this text.
                    value = HttpUtility.HtmlEncode(value.ToString());
                }
            }
            return base.GetEditorControl(id, parent, style, margin, value, upperLevel);
        }

        /// <summary>
        /// Gets or sets the <see cref="DateTimeFormatInfo"/> that defines the format of currency or percent values. It is <be>not</be> applicable in this class. 
        /// </summary>
        /// <value>The <see cref="DateTimeFormatInfo"/> that defines the format of date or time values for a particular culture.</value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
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
