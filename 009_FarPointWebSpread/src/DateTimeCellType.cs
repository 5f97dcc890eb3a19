using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using System.Xml;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using FarPoint.CalcEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Permissions;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Used to format data as a DateTime.
    /// </summary>
    [Serializable]
    public class DateTimeCellType : GeneralCellType, ISerializeSupport
    {
        string formatString = "d";
        /// <summary>
        /// The default bounds sit one year inside the DateTime limits, taking the month and day of
        /// each limit: max is Dec 31 of year 9998, min is Jan 1 of year 2.
        /// </summary>
        private static DateTime maxDefault = new DateTime(DateTime.MaxValue.Year - 1, DateTime.MaxValue.Month, DateTime.MaxValue.Day);
        private static DateTime minDefault = new DateTime(DateTime.MinValue.Year + 1, DateTime.MinValue.Month, DateTime.MinValue.Day);
        /// <summary>
        /// Cloned so that edits through DateTimeFormat never change the shared format info of the
        /// current culture.
        /// </summary>
        DateTimeFormatInfo dateFormat = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();

        DateTime maxValue = maxDefault;
        DateTime minValue = minDefault;

        /// <summary>
        /// Initializes a new <see cref="DateTimeCellType"/> class with empty error message.
        /// </summary>
        public DateTimeCellType() : this(String.Empty) { }
       
        /// <summary>
        /// Initializes a new <see cref="DateTimeCellType"/> class with given error message.
        /// </summary>
        /// <param name="errorMessage">A string containing error message to assigned. </param>
        public DateTimeCellType(string errorMessage)
        {
            base.AllowWrap = false;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeCellType"/> class with maximum and minimum values.
        /// </summary>
        /// <param name="min">Specifies minimum value. </param>
        /// <param name="max">Specifies maximum value. </param>
        public DateTimeCellType(DateTime min, DateTime max) : this(min, max,null) { }

        /// <summary>
        /// Initializes a new <see cref="DateTimeCellType"/> class with maximum and minimum values and error message.
        /// </summary>
        /// <param name="min">Specifies minimum value. </param>
        /// <param name="max">Specifies maximum value. </param>
        /// <param name="errorMessage">A string containing error message to assigned. </param>
        public DateTimeCellType(DateTime min, DateTime max, string errorMessage)
        {
            base.AllowWrap = false;
            
            minValue = min;
            maxValue = max;
            ErrorMessage = errorMessage;
        }

        internal override string GetTagName(string name)
        {
            if (shortName)
            {
                if (name == "DateTimeFormat") return "a";                
                if (name == "MaxValue") return "h";
                if (name == "MinValue") return "j";                
                if (name == "FormatString") return "k";
                if (name == "DateTimeCellType") return "t";                                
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
            // Base settings are written first, and Deserialize reads them back first, so the two
            // must stay in the same order.
            base.Serialize(w);
            if (FormatString != null && FormatString.Length > 0)
            {
                w.WriteElementString(GetTagName("FormatString"), FormatString);
            }
            if (DateTimeFormat != null)
            {
                // The culture format object is stored as binary, then Base64 text, so it fits
                // inside one XML element.
                MemoryStream mem = new MemoryStream();

                BinaryFormatter bin = new BinaryFormatter();
                bin.Serialize(mem, DateTimeFormat);
                byte[] byteArray = mem.ToArray();
                string serializedValue = Convert.ToBase64String(byteArray, 0, byteArray.Length);
                w.WriteElementString(GetTagName("DateTimeFormat"), serializedValue);
                mem.Close();
            }
                      
            // The bound is written with the current culture's default ToString, and Deserialize
            // reads it with the current culture's DateTime.Parse, so a round trip relies on both
            // running under the same culture.
            if (maxValue != maxDefault) w.WriteElementString(GetTagName("MaxValue"), maxValue.ToString());
            // This compares against DateTime.MinValue rather than minDefault, so the default
            // minimum is always written out.
            if (minValue != DateTime.MinValue) w.WriteElementString(GetTagName("MinValue"), minValue.ToString());

            // This empty element closes the cell type; Deserialize returns when it reaches it.
            w.WriteElementString(GetTagName("DateTimeCellType"),"");
            return true;
        }

        /// <summary>
        /// Deserializes the XML stream for this instance of the <see cref="DateTimeCellType" /> class. 
        /// </summary>
        /// <param name="r">An <see cref="XmlNodeReader"/> object that contains the XML stream.</param>
        /// <returns><e>true</e> if the object is successfully deserialized otherwise<e> false</e></returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            
            bool readFormatString = false;
            bool readMaxValue = false;
            bool readMinValue = false;
            bool readDateTimeFormat = false;

            base.Deserialize(r);
            // Settings are read in a loop until the closing element of the cell type; each flag
            // tracks which element the next text node belongs to.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Both the full tag names and the short names from GetTagName are
                        // accepted, so XML written with either setting can be read back.
                        if (r.Name.Equals("FormatString") || r.Name.Equals("k")){
                            readFormatString = true;
                        } else if (r.Name.Equals("MaxValue") || r.Name.Equals("h")) {
                            readMaxValue = true;
                        } else if (r.Name.Equals("MinValue") || r.Name.Equals("j"))
                        {
                            readMinValue = true;
                        }
                        else if (r.Name.Equals("DateTimeFormat") || r.Name.Equals("a"))
                        {
                            readDateTimeFormat = true;
                        }
                        else if (r.Name.Equals("DateTimeCellType") || r.Name.Equals("t")) {
                            // Returns here so that reading stops at the cell type's own closing
                            // element and the following XML is left to the caller.
                            return true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (readFormatString)
                        {
                            FormatString = r.Value;
                        }
                        else if (readMaxValue) { maxValue = DateTime.Parse(r.Value); }
                        else if (readMinValue) { minValue = DateTime.Parse(r.Value); }
                        else if (readDateTimeFormat)
                        {
                            // A value that cannot be decoded is skipped and the cell keeps its
                            // current DateTimeFormat, so the rest of the settings still load.
                            MemoryStream m = null;
                            try
                            {

                                string sd = r.Value;
                                BinaryFormatter bn = new BinaryFormatter();
                                // The binder limits which types the binary data may produce; any
                                // other type makes Deserialize throw, and that is caught below.
                                bn.Binder = new GlobalizationSerializationBinder();
                                m = new MemoryStream(Convert.FromBase64String(sd));
                                DateTimeFormat = (DateTimeFormatInfo)bn.Deserialize(m);
                                m.Close();
                            }
                            catch
                            {
                                if (m != null) m.Close();
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if ((readFormatString) && (r.Name.Equals("FormatString") || r.Name.Equals("k"))) {
                            readFormatString = false;                            
                        }                                                 
                        else if ((readMaxValue) && (r.Name.Equals("MaxValue") || r.Name.Equals("h"))) { readMaxValue = false; }
                        else if ((readDateTimeFormat) && (r.Name.Equals("DateTimeFormat") || r.Name.Equals("a"))) { readDateTimeFormat = false; }
                        else if ((readMinValue) && (r.Name.Equals("MinValue") || r.Name.Equals("j"))) { readMinValue = false; }                        
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the format string to use when the value is an integer number.
        /// </summary>
        /// <value><see cref="string"/> that specifies the format string to format the value.</value>
        [DefaultValue("d")]
        [FpDescription("DateTimeCellType.FormatString")]
        public override string FormatString
        {
            get
            {
                return formatString;
            }
            set
            {
                formatString = value;
            }

        }

        /// <summary>
        /// Gets or sets the information required to format and display values as text.
        /// </summary>
        /// <value><see cref="DateTimeFormatInfo"/> object that contains information about the format used to display values.</value>
        [FpDescription("DateTimeCellType.DateTimeFormat")]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public override DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                return dateFormat;
            }
            set
            {
                dateFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum allowed date and time value.
        /// </summary>
        /// <value><see cref="DateTime"/> that specifies the maximum value allowed.</value>
        [FpDescription("DateTimeCellType.MaximumValue")]
        public DateTime MaximumValue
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
        /// Gets or sets minimum allowed date and time value.
        /// </summary>
        /// <value><see cref="DateTime"/> that specifies the minimum value allowed.</value>
        [FpDescription("DateTimeCellType.MinimumValue")]
        public DateTime MinimumValue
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
            get { return false; }
        }
        
        /// <summary>
        /// Gets a value indicating that this cell allows word wrap.
        /// </summary>
        /// <value><e>true</e> if the cell allows text wrap; otherwise <e>false</e>. </value>
        [FpDescription("DateTimeCellType.Multiline")]
        [Browsable(false)]
        public bool Multiline
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the error message for display to the end user when a validation error occurs. 
        /// </summary>
        /// <value>The error message string for display to end user.</value>
        [FpDescription("DateTimeCellType.ErrorMessage")]
        public override string ErrorMessage
        {
            get
            {
                string s = base.ErrorMessage;   
                if (s == null || s.Length == 0)
                {
                    // The built-in message depends on the bounds: an example date when neither
                    // bound was changed, otherwise a range message. Either default minimum counts
                    // as unchanged.
                    if ((minValue == DateTime.MinValue || minValue == minDefault) && maxValue == maxDefault)
                    {
                        string str = RalraNo.spreadRes.GetString("DateTimeCellType.Error");
                        // The current date is shown, formatted the same way as cell values, as an
                        // example of valid input.
                        s = String.Format(str, Format(System.DateTime.Now));
                    }
                    else
                    {
                        string str = RalraNo.spreadRes.GetString("RangeError");
                        s = String.Format(str,
                            Format(MinimumValue), Format(MaximumValue));
                    }
                }
                return s;
            }
            set
            {
                base.ErrorMessage= value; 
            }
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
            // A null or empty value always passes validation, so a cell can be cleared.
            if (value != null && value.ToString().Length > 0)
            {
                try
                {
                    // The parsed date must lie within both bounds, endpoints included.
                    DateTime dt = (DateTime)Parse(value.ToString());
                    valid = MinimumValue <= dt && dt <= MaximumValue;
                }
                catch (FormatException) { valid = false; }
                catch (ArgumentException) { valid = false; }//if string does not represent date 
                catch { valid = false; }
            }
            if (!valid)
            {
                result = this.ErrorMessage;
            }
            return result;
        }

        /// <summary>
        /// Converts this instance of <see cref="DateTimeCellType"/> class to a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="s">The <see cref="String"/> to parse. </param>
        /// <returns>An <see cref="Object"/> that is of the <see cref="DateTime"/> type that had been parsed from the string.</returns>
        public override object Parse(string s)
        {
            // An empty input gives null rather than a DateTime.
            if (s == null || s.Length == 0) return null; 
            DateTime dt;
            try
            {                
                if (DateTimeFormat != null)
                {
                    dt = DateTime.Parse(s, DateTimeFormat);
                }
                else
                {
                    dt = DateTime.Parse(s);
                }
            }
            catch
            {
                // A string that is not a date is read as an OLE Automation date number. For
                // example, "2" gives Jan 1, 1900. If the number does not parse either, the
                // exception goes to the caller.
                double d = double.Parse(s);
                dt = DateTime.FromOADate(d);
             }
             return dt;
            }

        /// <summary>
        /// Returns string representation for the given object.
        /// </summary>
        /// <param name="obj">Object to be displayed.</param>
        /// <returns> The string <be>The
        /// <param name="obj"/> string</e></returns>
        public override string Format(object obj)
        {
            if (obj is CalcError)
            {
                return obj.ToString();
            }
            else if (obj is DateTime)
            {
                DateTime dateTime = (DateTime)obj;
                if (DateTimeFormat != null)
                {
                    return dateTime.ToString(FormatString, DateTimeFormat);
                }
                else
                {
                    return dateTime.ToString(FormatString);
                }
            }
            else if (obj is TimeSpan)
            {
                return ((TimeSpan)obj).ToString();
            }
            else if (obj is String && ((string)obj).Length > 0)
            {
                try
                {
                    // A numeric string is shown as an OLE Automation date. Any other text is
                    // returned unchanged by the catches below.
                    double d = double.Parse(obj.ToString());
                    DateTime dt = DateTime.FromOADate(d);
                    if (DateTimeFormat != null)
                    {
                        return dt.ToString(FormatString, DateTimeFormat);
                    }
                    else
                    {
                        return dt.ToString(FormatString);
                    }
                }
                catch (ArgumentException)
                {
                    return (string)obj;
                }
                catch (FormatException)
                {
                    return (string)obj;
                }
                catch (OverflowException)
                {
                    return (string)obj;
                }
            }
            else
            {
                double d = 0;
                try
                {
                    // Other values, including null, are converted to a double and read as an OLE
                    // Automation date; values that cannot be converted throw ArgumentException.
                    d = Convert.ToDouble(obj);
                }
                catch
                {
                    throw new ArgumentException("Cannot convert value to DateTime");
                }
                DateTime dt = DateTime.FromOADate(d);
                if (DateTimeFormat != null)
                {
                    return dt.ToString(FormatString, DateTimeFormat);
                }
                else
                {
                    return dt.ToString(FormatString);
                }
            }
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
            // Marks the cell so the page script can tell its type.
            parent.Attributes.Add("CellType2", "DateTimeCellType");

            if (!style.IsDefined(AppearanceProperty.HorizontalAlign))
            {
                style.HorizontalAlign = HorizontalAlign.Left;
            }
            return base.PaintCell(id, parent, style, margin, value, upperLevel);
        }

        /// <summary>
        /// Gets or sets the <see cref="NumberFormatInfo"/> that defines the format of currency values. It is <be>not</be> applicable in this class.   
        /// </summary>
        /// <value>The <see cref="NumberFormatInfo"/> that specifies the culture specific properties.</value>
        /// <value>The <see cref="NumberFormatInfo"/> that defines the format of currency values for a particular culture.</value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [NotifyParentProperty(true)]
        public override NumberFormatInfo NumberFormat
        {
            get
            {
                return base.NumberFormat;
            }
            set
            {
                base.NumberFormat = value;
            }
        }
    }

    /// <summary>
    /// Restricts binary deserialization of format settings to culture format types of the core library.
    /// </summary>
    internal sealed class GlobalizationSerializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = null;
            if (assemblyName != null && typeName != null &&
                new AssemblyName(assemblyName).Name == typeof(object).Assembly.GetName().Name)
            {
                type = typeof(object).Assembly.GetType(typeName, false);
            }
            // Only types from the core library are allowed: those in System.Globalization,
            // primitive types, and string. Everything else is refused.
            if (type != null && (type.Namespace == "System.Globalization" || type.IsPrimitive || type == typeof(string)))
            {
                return type;
            }
            throw new SerializationException("Type not allowed: " + typeName);
        }
    }
}
