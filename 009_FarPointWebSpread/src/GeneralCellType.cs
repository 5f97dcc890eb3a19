namespace FarPoint.Web.Spread 
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Text;
	using System.Globalization;
	using System.Runtime.Serialization.Formatters.Binary;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using FarPoint.Web.Spread.Model;
    using FarPoint.Web.Spread.Renderer;

	using IOleDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
    using Encoder = System.Text.Encoder;

	/// <summary>
	/// This class is based on the System.Web.UI.WebControls.TextBox control.  It uses the TextBox Text value 
	/// for editing.  This cell type handles a variety of data types as input and will
	/// convert them to string output to be displayed like double, float, short, int, single, bool, decimal, char, uint,
	/// ushort, ulong, long, sbyte, and byte.
	/// </summary>
    [Serializable()]
    public class GeneralCellType : BaseCellType, IParseFormatSupport, ICSSClassSupport, ISerializeSupport2
    {
        #region fields
        private int size = 10;
        private bool multiline;
        private bool allowWrap = true;
        private string errorMessage = string.Empty;
        private FarPoint.Web.Spread.Model.GeneralFormatter formatter = new GeneralFormatter();
        private string formatString = string.Empty;
        private bool isDateFormat;
        private string parseFormatString = string.Empty;
        private IFormatProvider parseFormatInfo = null;
        /// <summary>
        /// INTERNAL USE ONLY, indicating the serialization should have a short tag name or no
        /// </summary>
        protected bool shortName = false;
        private string cssClass;
        private string backImageUrl;
        #endregion
        #region constructors
	    /// <summary>
	    /// Default constructor
	    /// </summary>
        public GeneralCellType()
        {
            this.isDateFormat = this.formatter.IsDateFormat;
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets or sets the error message when contents entered in a cell fails validation.
        /// </summary>
        [FpDescription("GeneralCellType.ErrorMessage")]
        [DefaultValue("")]
        public virtual string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        /// <summary>
        /// Gets or sets the format string used when formatting values.
        /// </summary>
        [FpDescription("GeneralCellType.FormatString")]
        [DefaultValue("")]
        public virtual string FormatString
        {
            set
            {
                // The current IsDateFormat is passed back in, so setting the format string leaves
                // the date mode unchanged.
                formatter.SetFormatString(value, formatter.IsDateFormat);
            }
            get { return formatter.FormatString; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a source value is treated as a date and time value before formatting. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDateFormat
        {
            set
            {
                // The current format string is passed back in, so changing the date mode leaves
                // the format string unchanged.
                formatter.SetFormatString(formatter.FormatString, value);
            }
            get 
            {
               return formatter.IsDateFormat ; }
        }

        /// <summary>
        /// Gets or sets the date and time formatting for the DataType.DateTime, ShowFormattedValue, and cell types.
        /// You must override the DataType.Parse to use this information in user input.
        /// </summary>
        [FpDescription("GeneralCellType.DateTimeFormat")]
        [DefaultValue(null)]
        [Editor(typeof(FarPoint.Web.Spread.Model.DateTimeFormatEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual DateTimeFormatInfo DateTimeFormat
        {
            set
            { formatter.DateTimeFormat = value; }
            get
            { return formatter.DateTimeFormat; }
        }

        /// <summary>
        /// Gets or sets the number formatting for the DataType.Numeric, ShowFormattedValue, and number cell types.
        /// You must override DataType.Parse to use this information while parsing user input.
        /// </summary>
        [FpDescription("GeneralCellType.NumberFormat")]
        [DefaultValue(null)]
        [Editor(typeof(FarPoint.Web.Spread.Model.NumberFormatEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public virtual NumberFormatInfo NumberFormat
        {
            set
            { formatter.NumberFormat = value; }
            get
            { return formatter.NumberFormat; }
        }
        #endregion

      #region Serialization
      /// <summary>
      /// Serialize2
      /// </summary>
      /// <param name="w">XmlTextWriter</param>
      /// <returns></returns>
      public virtual bool Serialize2(XmlTextWriter w)
      {
          // Serialize takes its tag names from GetTagName, so short tags apply only for the
          // duration of this call; Deserialize accepts both forms.
          shortName = true;
          bool result = Serialize(w);
          shortName = false;
          return result;
      }

      internal virtual string GetTagName(string name)
      {
          // Each short tag must match the alternative name that Deserialize tests for the same
          // element, and the short tags must stay distinct from each other.
          if (shortName)
          {
              if (name == "Size")
                  return "s";
              if (name == "ErrorMsg")
                  return "m";
              if (name == "AllowWrap")
                  return "w";
              if (name == "DateTimeFormatInfo")
                  return "d";
              if (name == "FormatString")
                  return "f";
              if (name == "IsDateFormat")
                  return "i";
              if (name == "NumberFormatInfo")
                  return "n";
              if (name == "Multiline")
                  return "l";
              if (name == "BackImageUrl")
                  return "b";
              if (name == "CssClass")
                  return "c";
              if (name == "GeneralCellType")
                  return "g";
          }
          return name;
      }
      /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="w">XmlTextWriter</param>
        /// <returns></returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // 10 is the field default, so a Size of 10 is not written and Deserialize leaves the
            // default in place.
            if (this.Size != 10)
                w.WriteElementString(GetTagName("Size"), this.Size.ToString(CultureInfo.InvariantCulture));
            if (this.ErrorMessage != null && this.ErrorMessage.Length > 0)
                w.WriteElementString(GetTagName("ErrorMsg"), this.ErrorMessage);
            if (!this.AllowWrap)
                w.WriteElementString(GetTagName("AllowWrap"), this.AllowWrap.ToString());
            // A DateTimeCellType writes neither its DateTimeFormat nor its FormatString and
            // IsDateFormat here.
            if (!(this is DateTimeCellType) && this.DateTimeFormat != null)
                Serializer.SerializeDateTimeFormatInfo(this.DateTimeFormat, GetTagName("DateTimeFormatInfo"), w);
            if (!(this is DateTimeCellType))
            {
                if (this.FormatString != null && this.FormatString.Length > 0)
                    w.WriteElementString(GetTagName("FormatString"), this.FormatString);
                // IsDateFormat is written even when false, for every cell type except
                // DateTimeCellType.
                w.WriteElementString(GetTagName("IsDateFormat"), this.IsDateFormat.ToString());
            }
            if (this.NumberFormat != null)
                Serializer.SerializeNumberFormatInfo(this.NumberFormat, GetTagName("NumberFormatInfo"), w);
            if (this.Multiline)
                w.WriteElementString(GetTagName("Multiline"), this.Multiline.ToString());
            if (this.CssClass != null && this.CssClass.Length > 0)
                w.WriteElementString(GetTagName("CssClass"), this.CssClass);
            string imageUrl = this.BackgroundImageUrlInner;
            if (imageUrl != null && imageUrl.Length > 0)
                w.WriteElementString(GetTagName("BackImageUrl"), imageUrl);           

            // This empty marker must stay the last element written, because Deserialize returns as
            // soon as it meets it.
            w.WriteElementString(GetTagName("GeneralCellType"), "");
            return true;
        }
        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="r">XmlNodeReader</param>
        /// <returns></returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool bSize = false;
            bool bAllowWrap = false;
            bool bMultiLine = false;
            bool bErrorMsg = false;
            bool bDateFormatString = false;
            bool bDateFormat = false;
            bool bDateTimeFormat = false, bNumberFormat = false;
            bool bDateTimeFormatInfo = false, bNumberFormatInfo = false;
            bool backImageUrlNode = false;
            bool bCssClass = false;
            MemoryStream stream = null;
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new FormatInfoBinder();
            bool bRead = true;

            // When bRead is false the loop skips Read once, so the node the reader was left on
            // after ExtractNode is examined instead of being passed over; bRead is reset to true
            // straight away so every later pass reads forward as usual.
            while (!bRead || r.Read())
            {
                bRead = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Size") || r.Name.Equals("s"))
                            bSize = true;
                        else if (r.Name.Equals("ErrorMsg") || r.Name.Equals("m"))
                            bErrorMsg = true;
                        else if (r.Name.Equals("AllowWrap") || r.Name.Equals("w"))
                            bAllowWrap = true;
                        else if (r.Name.Equals("Multiline") || r.Name.Equals("l"))
                            bMultiLine = true;
                        else if (r.Name.Equals("FormatString") || r.Name.Equals("f"))
                        {  
                            // An empty element produces no Text or EndElement node, so the value
                            // is set here; if the flag were raised instead it would never be
                            // cleared and would capture the next text node read.
                            if (r.IsEmptyElement)
                            {
                                this.FormatString = string.Empty;
                            }
                            else
                            {
                                bDateFormatString = true;
                            }
                        }
                        else if (r.Name.Equals("IsDateFormat") || r.Name.Equals("i"))
                            bDateFormat = true;
                        else if (r.Name.Equals("DateTimeFormat"))
                            bDateTimeFormat = true;
                        else if (r.Name.Equals("NumberFormat"))
                            bNumberFormat = true;
                        else if (r.Name.Equals("DateTimeFormatInfo") || r.Name.Equals("d"))
                        {
                            object o = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if (o is DateTimeFormatInfo)
                                this.DateTimeFormat = (DateTimeFormatInfo)o;
                            bRead = false;
                        }
                        else if (r.Name.Equals("NumberFormatInfo") || r.Name.Equals("n"))
                        {
                            object o = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (o is NumberFormatInfo)
                                this.NumberFormat = (NumberFormatInfo)o;
                            bRead = false;
                        }
                        else if (r.Name.Equals("CssClass") || r.Name.Equals("c"))
                            bCssClass = true;
                        else if (r.Name.Equals("BackImageUrl") || r.Name.Equals("b"))
                            backImageUrlNode = true;
                        else if (r.Name.Equals("GeneralCellType") || r.Name.Equals("g"))
                            return true;
                        break;
                    case XmlNodeType.Text:
                        // Only one flag is expected to be set at a time, since each one is cleared
                        // at its own end element; the order of this chain decides which flag wins
                        // if two are ever set together.
                        if (bSize)
                            this.Size = XmlConvert.ToInt32(r.Value);
                        else if (bErrorMsg)
                            this.ErrorMessage = r.Value;
                        else if (bAllowWrap)
                            this.AllowWrap = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (bMultiLine)
                            this.Multiline = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (bDateFormatString)
                            this.FormatString = r.Value;
                        else if (bDateFormat)
                            this.IsDateFormat = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (bDateTimeFormat)
                        {
                            // Any failure while decoding or deserializing, including a type
                            // refused by FormatInfoBinder, is swallowed and leaves DateTimeFormat
                            // unchanged.
                            try
                            {
                                string s = r.Value;
                                stream = new MemoryStream(Convert.FromBase64String(s));
                                this.DateTimeFormat = (DateTimeFormatInfo)bf.Deserialize(stream);
                                stream.Close();
                            }
                            catch
                            {
                                if (stream != null)
                                    stream.Close();
                            }
                        }
                        else if (bNumberFormat)
                        {
                            try
                            {
                                string s = r.Value;
                                stream = new MemoryStream(Convert.FromBase64String(s));
                                this.NumberFormat = (NumberFormatInfo)bf.Deserialize(stream);
                                stream.Close();
                            }
                            catch
                            {
                                if (stream != null)
                                    stream.Close();
                            }
                        }
                        else if (bCssClass)
                            this.CssClass = r.Value;
                        else if (backImageUrlNode)
                            this.BackgroundImageUrlInner= r.Value;
                        break;
                    case XmlNodeType.EndElement:
                        if (bSize && (r.Name.Equals("Size") || r.Name.Equals("s")))
                            bSize = false;
                        else if (bErrorMsg && (r.Name.Equals("ErrorMsg") || r.Name.Equals("m")))
                            bErrorMsg = false;
                        else if (bAllowWrap && (r.Name.Equals("AllowWrap") || r.Name.Equals("w")))
                            bAllowWrap = false;
                        else if (bDateFormatString && (r.Name.Equals("FormatString") || r.Name.Equals("f")))
                            bDateFormatString = false;
                        else if (bDateFormat && (r.Name.Equals("IsDateFormat") || r.Name.Equals("i")))
                            bDateFormat = false;
                        else if (bDateTimeFormat && (r.Name.Equals("DateTimeFormat")))
                            bDateTimeFormat = false;
                        else if (bNumberFormat && (r.Name.Equals("NumberFormat")))
                            bNumberFormat = false;
                        else if (bMultiLine && (r.Name.Equals("Multiline") || r.Name.Equals("l")))
                            bMultiLine = false;
                        else if (bCssClass && (r.Name.Equals("CssClass") || r.Name.Equals("c")))
                            bCssClass = false;
                        else if (backImageUrlNode && (r.Name.Equals("BackImageUrl") || r.Name.Equals("b")))
                            backImageUrlNode = false;
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Restricts binary deserialization of legacy format information to globalization and primitive types.
        /// </summary>
        private sealed class FormatInfoBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Array types are checked by their innermost element type; the only types admitted
            /// come from the core library and are in System.Globalization, primitive, string,
            /// DateTime or decimal. A name that does not resolve yields null and is refused as
            /// well.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                Type check = type;
                while (check != null && check.IsArray)
                    check = check.GetElementType();
                if (check != null && check.Assembly == typeof(object).Assembly &&
                    (check.Namespace == "System.Globalization" || check.IsPrimitive || check == typeof(string) ||
                     check == typeof(DateTime) || check == typeof(decimal)))
                    return type;
                // The exception is caught by the try block around bf.Deserialize in Deserialize,
                // so a refused type only skips that one value.
                throw new System.Runtime.Serialization.SerializationException("Type not allowed: " + typeName);
            }
        }
        #endregion
        #region public methods
        /// <summary>
        /// Returns the cell editor to use when the cell is in edit mode.  This does not include the Spread editor.
        /// </summary>
        /// <param name="id">Id of Editor</param>
        /// <param name="parent">TableCell</param>
        /// <param name="style">Style</param>
        /// <param name="margin">Margin</param>
        /// <param name="value">Cell value</param>
        /// <param name="upperLevel">Boolean</param>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, Object value, bool upperLevel)
        {
            TextBox t = new System.Web.UI.WebControls.TextBox();
            if (id != null) t.ID = id;
            // The parent cell is styled only when upperLevel is false, and without a margin; style
            // must be non-null because it is read below.
            if (!upperLevel) this.ApplyStyleTo(parent, style, null, upperLevel);
            if (style.IsDefined(AppearanceProperty.Font))
                t.Font.CopyFrom(style.Font);
            if (multiline)
                t.TextMode = TextBoxMode.MultiLine;

            // Columns carries Size, while Width stretches the box to the full width of the cell.
            t.Columns = Size;
            t.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            if (value != null) t.Text = value.ToString();
            if (!AllowWrap)
                parent.Wrap = false;
            return t;
        }

        /// <summary>
        /// This method is used to paint a cell when it is not in edit mode.  It takes the value, 
        /// puts &lt;br&gt; tags in place of carriage returns or new lines when multiline and uses CreateContent to display the correct HTML.  If you apply a CSSClass
        /// to your cell type the cell will use the css class you define.
        /// </summary>
        /// <param name="id">Id of cell</param>
        /// <param name="parent">TableCell</param>
        /// <param name="style">Appearance that contains all style for cell</param>
        /// <param name="margin">Inset</param>
        /// <param name="value">Value of cell</param>
        /// <param name="upperLevel">Boolean</param>
        public override Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, Object value, bool upperLevel)
        {
            RalraNo spread = GetSpread(parent);
            // With no RalraNo in the parent chain the cell counts as being in design mode.
            bool inDesign = spread == null || (spread != null && spread.Site != null && spread.Site.DesignMode);

            // Line decorations are removed from the style object passed in, before ApplyStyleTo
            // uses it, so an empty cell shows no stray line left from earlier formatting.
            if (value == null || value.ToString().Length == 0)
            {
                if (style.IsDefined(AppearanceProperty.Font))
                {
                    // if the font has something that would produce a line through it, remove it.
                    // it could be set if a cell was formatted with style, then later cleared
                    // lets make it clean
                    if (style.Font.Overline)
                        style.Font.Overline = false;
                    if (style.Font.Strikeout)
                        style.Font.Strikeout = false;
                    if (style.Font.Underline)
                        style.Font.Underline = false;
                }
            }
            this.ApplyStyleTo(parent, style, margin, upperLevel);
            // Assigned after ApplyStyleTo, so any class set there is replaced by this one.
            if (cssClass != null && cssClass.Length > 0)
                parent.CssClass = cssClass;
            // The nowrap panel is added only in design mode; otherwise the nobr wrapping from
            // CreateContent is the only thing that keeps the text on one line.
            if (!this.AllowWrap && inDesign)
            {
                Panel panel = new Panel();
                Control childControls = CreateContent(parent, style, value, upperLevel);
                panel.Attributes.CssStyle.Add("white-space", "nowrap");
                panel.Controls.Add(childControls);
                return panel;
            }
            return this.CreateContent(parent, style, value, upperLevel);
        }

        /// <summary>
        /// When the cell is not in edit mode, this method converts the individual values to html,
        /// wraps it with nowrap to cause the values to spill over into other cells if there is no space
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="style"></param>
        /// <param name="value"></param>
        /// <param name="upperLevel"></param>
        /// <returns></returns>
        protected virtual Control CreateContent(TableCell parent, Appearance style, Object value, bool upperLevel)
        {
            LiteralControl lit = new LiteralControl();
            if (value == null)
            {
                lit.Text = "&nbsp;";
            }
            else
            {
                if (Multiline)
                {
                    // "\r\n" is replaced before "\n"; in the reverse order "a\r\nb" would become
                    // "a\r<br>b" instead of "a<br>b". A lone "\r" is left as it is.
                    value = value.ToString().Replace("\r\n", "<br>");
                    value = value.ToString().Replace("\n", "<br>");
                }
                else
                {
                    // Without Multiline, line breaks become spaces, so "a\nb" is shown as "a b".
                    value = value.ToString().Replace("\r\n", " ");
                    value = value.ToString().Replace("\n", " ");
                }
                lit.Text = value.ToString();
            }
            // Spaces become non-breaking, so with AllowWrap false "a b" ends up as
            // "<nobr>a&nbsp;b</nobr>".
            if (!AllowWrap)
                lit.Text = lit.Text.Replace(" ", "&nbsp;");
            // This check must come before the nobr tags are added, which would make the text
            // non-empty; an empty value still renders as &nbsp; so the cell keeps its height.
            if (lit.Text.Length == 0)
                lit.Text = "&nbsp;";
            if (!AllowWrap)
                lit.Text = "<nobr>" + lit.Text + "</nobr>";
            return lit;
        }

        // PumpDataReader places spread on cells parent chain, so we can walk
        // the parent list here and look for spread.
        private RalraNo GetSpread(Control c)
        {
            // The walk stops at the Page, so a control outside any RalraNo yields null.
            for (Control t = c; t != null && !(t is System.Web.UI.Page); t = t.Parent)
            {
                if (t is RalraNo)
                    return (RalraNo)t;
            }
            return null;
        }

        #region IFormatSupport Members
        /// <summary>
        /// Handles formatting when binding is used.  When FormatString has a length, the formtter will use.
        /// that, else it formats using the formatter for the various types, numeric, datetime, etc.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override string Format(object obj)
        {
            bool bFormatStringEmpty = false;
            bool bParseFormatUsed = false;
            bool bDateTimeFormatSet = false, bNumberFormatSet =  false;
            // With no FormatString of its own, the cell borrows the provider and format string
            // captured by the last Parse, but only when its own DateTimeFormat or NumberFormat is
            // null; the date check comes first.
            if (FormatString == null || FormatString.Length ==0)
            {
                if (DateTimeFormat == null && parseFormatInfo is DateTimeFormatInfo)
                {
                    this.DateTimeFormat = (DateTimeFormatInfo)parseFormatInfo;
                    bDateTimeFormatSet = true;
                    this.formatter.SetFormatString(this.parseFormatString, true);
                    bFormatStringEmpty = bParseFormatUsed = true;
                }
                else if (NumberFormat == null && parseFormatInfo is NumberFormatInfo)
                {
                    this.NumberFormat = (NumberFormatInfo)parseFormatInfo;
                    bNumberFormatSet = true;
                    this.formatter.SetFormatString(this.parseFormatString, false);
                    bFormatStringEmpty = bParseFormatUsed = true;
                }
            }      
            string t = this.formatter.Format(obj);
            // Undo the borrowing so it does not persist into later formatting or serialization;
            // the format string goes back to null with date mode off, and only a provider set
            // above is cleared.
            if (bFormatStringEmpty)
                this.formatter.SetFormatString(null, false);

            if (bDateTimeFormatSet)
                this.DateTimeFormat = null;
            if (bNumberFormatSet)
                this.NumberFormat = null;

            return t;
        }
        #endregion

        #region IParseSupport Members
        /// <summary>
        /// Override this to parse a string from the user.  If the object isn't what the cell type requires, invalidate.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public override object Parse(string s)
        {     
            if (this.formatter != null)
            {
                // Cleared first so that info from an earlier Parse cannot survive a parse that
                // finds none; the formatter fills both fields by ref.
                this.parseFormatInfo = null;
                this.parseFormatString = null;
                // The result is whatever the formatter returns for s; the captured format is kept
                // for Format and GetParseFormat.
                return this.formatter.Parse(s, ref this.parseFormatInfo, ref this.parseFormatString);
            }
            return s;
        }
        #endregion

        /// <summary>
        /// Gets the parse format information.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        /// <param name="formatString">Format string will get populated.</param>
        /// <param name="info">Information will get populated.</param>
        public void GetParseFormat(int row, int column, ref string formatString, ref  IFormatProvider info)
        {
            // row and column are not used, so every cell sharing this instance shares one parse
            // format.
            formatString = this.parseFormatString;
            info = this.parseFormatInfo;
        }
        /// <summary>
        /// Sets the parse format information.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        /// <param name="formatString">Format string to use while parsing.</param>
        /// <param name="info">Format provider information</param>
        public void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
            this.parseFormatString = formatString;
            this.parseFormatInfo = info;
        }
        #region ICssClassSupport Members

        /// <summary>
        /// Gets or sets the css class to provide to the cell renderer.
        /// </summary>
        [FpDescription("CellType.CssClass")]
        [DefaultValue(null)]
        public string CssClass
        {
            get { return this.cssClass; }
            set { this.cssClass = value; }
        }

        #endregion
        #region size
        /// <summary>
        /// Gets or sets the maximum number of characters that can be entered into the cell.
        /// </summary>
        [FpDescription("GeneralCellType.Size")]
        [DefaultValue(10)]
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                // Zero and negative values are ignored and the previous size is kept.
                if (value > 0)
                    size = value;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether text will wrap at the end of each line.
        /// </summary>
        [DefaultValue(true)]
        [FpDescription("GeneralCellType.AllowWrap")]
        public virtual bool AllowWrap
        {
            get
            { return allowWrap; }
            set
            {
                allowWrap = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating that if the control is to accept one or more lines of text.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("GeneralCellType.Multiline")]
        public virtual bool Multiline
        {
            get
            { return multiline; }
            set
            {
                multiline = value;
            }
        }
        #endregion
        #endregion

        #region IBackgroundBackImageUrlSupport Members
        /// <summary>
        /// Gets or sets the bacground image url.  You can also use the background object of the appearance object.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use Background.BackgroundImageUrl instead")]
        public override string BackgroundImageUrl
        {
            get { return this.backImageUrl; }
            set { this.backImageUrl = value; }
        }

        #endregion
    }
}
