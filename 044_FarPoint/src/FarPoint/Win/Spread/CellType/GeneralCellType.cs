/*
 * Provides a general-purpose cell type that turns text into values and values into display text
 * through the shared formatter m_formatter, and edits them in a GeneralEditor. Property setters
 * push format settings into the formatter and mark a bit in m_flags. A separate cached parse
 * format (parseFormatString, parseFormatInfo) is filled by Parse, GetParseFormat or
 * SetParseFormat, and Format borrows it when no display format string is set. State is saved both
 * in binary form (GetObjectData and the protected constructor) and in XML (Serialize and
 * Deserialize). After loading, the flags are set again from the loaded formats.
 */
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread.CellType
{
    [TypeConverter(typeof(RendererTypeConverter))]
    [DesignerSerializer(typeof(GeneralCellTypeCodeDomSerializer), typeof(CodeDomSerializer))]
    [Serializable]
    [FpDescription("GeneralCellType")]
    public class GeneralCellType : EditBaseCellType, IParseFormatSupport, ISerializeSupport, IFormulaEditor, IGeneralFormatSupport, IMultilineSupport, IReuseEditorControl2, IReuseEditorControl, ISpreadWinFormatter
    {
        /// <summary>
        /// Written under "GeneralCellType_saveVersion"; the deserialization constructor reads
        /// bMultiline only from streams whose version is at least 1.
        /// </summary>
        private const int CELLTYPE_SAVEVERSION = 1;
        private bool bMultiline;
        /// <summary>
        /// Cached parse format string. Parse and GetParseFormat refresh it from the formatter,
        /// SetParseFormat replaces it, and Format borrows it when the display format string is
        /// empty.
        /// </summary>
        private string parseFormatString = string.Empty;
        /// <summary>
        /// Cached parse provider, either a NumberFormatInfo or a DateTimeFormatInfo. Its runtime
        /// type also decides whether Format treats a borrowed format string as a date format.
        /// </summary>
        private IFormatProvider parseFormatInfo;

        #region "Constructor"

        public GeneralCellType()
        {
            // Every new instance starts with its own GeneralFormatter, so the format properties
            // below can read and write m_formatter without a null check.
            base.m_formatter = new GeneralFormatter();

            base.m_horizAlign = EnumeratedType.General;
        }

        /// <summary>
        /// Restores the fields written by GetObjectData. The keys read here must match the keys
        /// that GetObjectData adds.
        /// </summary>
        protected GeneralCellType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32("GeneralCellType_saveVersion");
            this.parseFormatString = info.GetString("parseFormatString");
            // A version 0 stream has no "bMultiline" entry, so bMultiline keeps its default of
            // false.
            if (saveVersion >= 1)
            {
                this.bMultiline = info.GetBoolean("bMultiline");
            }
            // parseFormatInfo was stored as a plain IFormatProvider, so it is read as a
            // NumberFormatInfo first and then as a DateTimeFormatInfo. If both reads fail it stays
            // null, and GetParseFormat fills it lazily later.
            try
            {
                parseFormatInfo = (IFormatProvider)info.GetValue("parseFormatInfo", typeof(NumberFormatInfo));
            }
            catch
            {
                try
                {
                    parseFormatInfo = (IFormatProvider)info.GetValue("parseFormatInfo", typeof(DateTimeFormatInfo));
                }
                catch
                {
                }
            }
            // Sets the flag bits again from the formatter and m_negRed as they stand after the
            // base constructor, so HasFormatString and the other flag checks match the loaded
            // state.
            if (m_formatter != null)
            {
                if (m_formatter.NumberFormat != null)
                {
                    setPropSetFlag(FormatFlag.NumberFormat2.ordinal, true);
                }

                if (m_formatter.IsDateFormat)
                {
                    setPropSetFlag(FormatFlag.IsDateFormat2.ordinal, true);
                }

                if (!string.IsNullOrEmpty(m_formatter.FormatString))
                {
                    setPropSetFlag(FormatFlag.FormatString2.ordinal, true);
                }

                if (m_formatter.DateTimeFormat != null)
                {
                    setPropSetFlag(FormatFlag.DateTimeFormat2.ordinal, true);
                }
            }
            if (m_negRed)
            {
                setPropSetFlag(FormatFlag.NegativeRed2.ordinal, m_negRed);
            }
        }

        #endregion

        #region Properties
        /// <include file="CellTypeDocs.xml" path="Element[@name='RichTextCellType']/Member[@name='Multiline']/*" />
        [DefaultValue(false)]
        [FpDescription("RichTextCellType.Multiline")]
        public bool Multiline
        {
            // Reads only the stored field and does not query the editor.
            get
            {
                return this.bMultiline;
            }
            // Also reconfigures a live editor, so toggling Multiline while an editor exists takes
            // effect at once. In that case m_editor must be a GeneralEditor.
            set
            {
                this.bMultiline = value;
                if (this.m_editor != null)
                {
                    ((GeneralEditor)this.m_editor).Multiline = value;
                    ((GeneralEditor)this.m_editor).AcceptsReturn = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets whether negative values should be displayed in red.
        /// </summary>
        [FpDescription("GeneralCellType.NegativeRed"), DefaultValue(false)]
        public bool NegativeRed
        {
            get
            {
                return m_negRed;
            }
            // Keeps the NegativeRed flag bit in step with the value, so setting false clears the
            // bit.
            set
            {
                m_negRed = value;
                setPropSetFlag(FormatFlag.NegativeRed2.ordinal, value);
            }
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='FormatString']/*" />
        [DefaultValue("")]
        [FpDescription("GeneralCellType.FormatString")]
        public virtual string FormatString
        {
            get
            {
                return this.m_formatter.FormatString;
            }
            // The current IsDateFormat is kept. An empty or null string clears the FormatString
            // flag; for example, "" leaves the bit off, while "0.00" turns it on.
            set
            {
                m_formatter.SetFormatString(value, m_formatter.IsDateFormat);
                setPropSetFlag(FormatFlag.FormatString2.ordinal, !string.IsNullOrEmpty(value));
            }
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='IsDateFormat']/*" />
        [DefaultValue(false)]
        [FpDescription("GeneralCellType.IsDateFormat")]
        public bool IsDateFormat
        {
            get
            {
                return this.m_formatter.IsDateFormat;
            }
            // Re-applies the existing format string with the new date mode. The flag takes what
            // the getter reports after the call, not the raw value assigned.
            set
            {
                m_formatter.SetFormatString(m_formatter.FormatString, value);
                setPropSetFlag(FormatFlag.IsDateFormat2.ordinal, IsDateFormat);
            }
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='SetFormatString']/*" />
        public void SetFormatString(string value, bool isDateFormat)
        {
            // Changes both settings in one call but does not update any flag bit, unlike the
            // FormatString and IsDateFormat setters.
            this.m_formatter.SetFormatString(value, isDateFormat);
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='GetParseFormat']/*" />
        public void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
        {
            // Row and column are not used. Each part is filled lazily from the formatter only
            // while it is empty or null. Once set, it keeps its value through later formatter
            // changes until Parse or SetParseFormat replaces it. For example, after FormatString
            // changes from "0.0" to "0.00", this still returns "0.0" unless Parse has run in
            // between.
            if (string.IsNullOrEmpty(parseFormatString) && this.m_formatter != null)
            {
                parseFormatString = this.m_formatter.FormatString;
            }
            // Picks the provider that matches the formatter's current mode: DateTimeFormat in date
            // mode, otherwise NumberFormat.
            if (parseFormatInfo == null && this.m_formatter != null)
            {
                if (m_formatter.IsDateFormat)
                {
                    parseFormatInfo = m_formatter.DateTimeFormat as IFormatProvider;
                }
                else
                {
                    parseFormatInfo = m_formatter.NumberFormat as IFormatProvider;
                }
            }

            formatString = this.parseFormatString;
            info = this.parseFormatInfo;
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='SetParseFormat']/*" />
        public void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
            // Row and column are ignored. The values take effect in Format only while FormatString
            // is empty, and the next Parse call overwrites both.
            this.parseFormatString = formatString;
            this.parseFormatInfo = info;
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='DateTimeFormat']/*" />
        [DefaultValue((string)null)]
        [FpDescription("GeneralCellType.DateTimeFormat")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(DateTimeFormatEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FpExpandableObjectConverter))]
        public virtual DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                return this.m_formatter.DateTimeFormat;
            }
            // A null value clears the DateTimeFormat flag bit; any other value sets it.
            set
            {
                this.m_formatter.DateTimeFormat = value;
                setPropSetFlag(FormatFlag.DateTimeFormat2.ordinal, (value != null));
            }
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='NumberFormat']/*" />
        [DefaultValue((string)null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("GeneralCellType.NumberFormat")]
        [Editor(typeof(NumberFormatEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FpExpandableObjectConverter))]
        public virtual NumberFormatInfo NumberFormat
        {
            get
            {
                return this.m_formatter.NumberFormat;
            }
            // A null value clears the NumberFormat flag bit; any other value sets it.
            set
            {
                this.m_formatter.NumberFormat = value;
                setPropSetFlag(FormatFlag.NumberFormat2.ordinal, (value != null));
            }
        }
        #endregion

        /// <summary>
        /// Returns a copy whose DateTimeFormat and NumberFormat are cloned, so later changes to
        /// either instance's format objects don't reach the other.
        /// </summary>
        public override object Clone()
        {
            GeneralCellType result = (GeneralCellType)base.Clone();

            // If the base hands back this same instance, the format objects are not reassigned;
            // reassigning them would replace this instance's own settings with copies.
            if (result == this)
            {
                return this;
            }

            // A null format falls back to a copy of the current culture's format. As a result the
            // clone always has both formats set, and both matching flag bits are on.
            if (this.DateTimeFormat != null)
            {
                result.DateTimeFormat = (DateTimeFormatInfo)this.DateTimeFormat.Clone();
            }
            else
            {
                result.DateTimeFormat = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            }
            if (this.NumberFormat != null)
            {
                result.NumberFormat = (NumberFormatInfo)NumberFormat.Clone();
            }
            else
            {
                result.NumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            }
            return result;
        }

        #region Functions

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='SetCurrentCulture']/*" />
        override public void SetCurrentCulture(CultureInfo culture)
        {
            // Goes through the property setters, so both flag bits are set. A null culture throws
            // here before anything changes.
            this.DateTimeFormat = culture.DateTimeFormat;
            this.NumberFormat = culture.NumberFormat;
        }

        /// <summary>
        /// Compares the combined flag bits as plain integers. The result is 0 only when both
        /// instances have exactly the same bits set.
        /// </summary>
        internal int CompareFlags(GeneralCellType other)
        {
            int result = this.propSetInt.CompareTo(other.propSetInt);

            return result;
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='Parse(String)']/*" />
        override public object Parse(string s)
        {
            object val = s;

            // A null or empty string parses to null, not to the empty string.
            if (s == null || s.Length == 0)
            {
                return null;
            }

            // Without a formatter, the input string itself is returned unchanged.
            if (this.m_formatter != null)
            {
                // Parse and Format both lock m_formatter, so on one formatter they don't
                // interleave their changes to it and to the cached parse fields.
                lock (this.m_formatter)
                {
                    // Refreshes the cached parse format from the current display settings on every
                    // call. This overwrites any value set through SetParseFormat.
                    parseFormatString = m_formatter.FormatString;
                    if (this.IsDateFormat)
                    {
                        parseFormatInfo = this.DateTimeFormat;
                    }
                    else
                    {
                        parseFormatInfo = NumberFormat;
                    }
                    // The formatter receives the provider and format string by ref and may change
                    // them. Whatever it leaves becomes the new cached parse format.
                    val = this.m_formatter.Parse(s, ref parseFormatInfo, ref parseFormatString);
                }
            }

            return val;
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='Format(T:System.Object)']/*" />
        override public string Format(object obj)
        {
            // s stays null only on the paths that return early.
            string s = null;

            // NullDisplay applies only to null. DBNull falls through to the next check and always
            // gives an empty string.
            if (obj == null && !string.IsNullOrEmpty(this.NullDisplay))
            {
                return this.NullDisplay;
            }

            if (obj == null || obj == System.DBNull.Value)
            {
                return string.Empty;
            }

            // Rich values are reduced to their primitive value before formatting, so the formatter
            // and the error checks see a plain value or a CalcError.
            if (obj is IRichValue)
            {
                IRichValue cv = (IRichValue)obj;
                obj = GrapeCity.CalcEngine.Extensions.GetValue((IReadonlyPrimitiveValue)cv, null, false);
            }

            if (this.m_formatter != null)
            {
                lock (this.m_formatter)
                {
                    try
                    {
                        string prevFormatString = this.m_formatter.FormatString;
                        DateTimeFormatInfo prevDateFormatInfo = this.m_formatter.DateTimeFormat;
                        NumberFormatInfo prevNumberFormatInfo = this.m_formatter.NumberFormat;
                        bool prevIsDateFormat = this.m_formatter.IsDateFormat;

                        // The parse format is borrowed only in number mode, and only while no
                        // display format string is set. An explicit FormatString or date mode
                        // always wins.
                        if (!prevIsDateFormat)
                        {
                            if ((this.m_formatter.FormatString == null) || (this.m_formatter.FormatString.Length == 0))
                            {
                                // The borrowed string counts as a date format exactly when the
                                // cached provider is a DateTimeFormatInfo. For example, after
                                // SetParseFormat(r, c, "0.00", a NumberFormatInfo) with
                                // FormatString empty, a value is formatted with "0.00" in number
                                // mode.
                                this.m_formatter.SetFormatString(parseFormatString, this.parseFormatInfo is DateTimeFormatInfo);
                                if (this.parseFormatInfo is DateTimeFormatInfo)
                                {
                                    this.m_formatter.DateTimeFormat = (DateTimeFormatInfo)this.parseFormatInfo;
                                }
                                else if (this.parseFormatInfo is NumberFormatInfo)
                                {
                                    this.m_formatter.NumberFormat = (NumberFormatInfo)this.parseFormatInfo;
                                }
                            }
                        }

                        try
                        {
                            // The second argument is passed as true; its meaning lies in the
                            // formatter.
                            s = this.m_formatter.FormatSafely(obj, true);
                        }
                        finally
                        {
                            // Restored even if FormatSafely throws, so the formatter does not keep
                            // the borrowed parse format.
                            this.m_formatter.SetFormatString(prevFormatString, prevIsDateFormat);
                            this.m_formatter.DateTimeFormat = prevDateFormatInfo;
                            this.m_formatter.NumberFormat = prevNumberFormatInfo;
                        }
                    }
                    catch
                    {
                        // Any exception from the block above ends up here. A CalcError is shown as
                        // its formula error text through UnparseError, and any other value as its
                        // ToString().
                        if (obj is CalcError)
                        {
                            CalcError err = (CalcError)obj;
                            s = FormulaEngine.UnparseError(err);
                        }
                        else
                        {
                            s = obj.ToString();
                        }
                    }
                }
            }
            else
            {
                // Without a formatter there is no format step, so CalcError values get their error
                // text and everything else uses ToString().
                if (obj is CalcError)
                {
                    CalcError err = (CalcError)obj;
                    return FormulaEngine.UnparseError(err);
                }
                else
                {
                    s = obj.ToString();
                }
            }
            // A single-line cell drops every carriage return and line feed, so "a\r\nb" is shown
            // as "ab". When Multiline is true, line breaks are kept.
            if (!this.Multiline)
            {
                s = s.Replace("\r", "");
                s = s.Replace("\n", "");
            }
            return s;
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='GetObjectData(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)']/*" />
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data goes first. The keys added here are the ones the protected constructor
            // reads back.
            base.GetObjectData(info, context);
            info.AddValue("bMultiline", this.bMultiline);
            info.AddValue("GeneralCellType_saveVersion", CELLTYPE_SAVEVERSION);
            info.AddValue("parseFormatString", parseFormatString);
            info.AddValue("parseFormatInfo", parseFormatInfo);
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='StartEditing(T:System.EventArgs,T:System.Boolean,T:System.Boolean)']/*" />
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            // With no editor created yet there is nothing to set up, so the call does nothing, not
            // even the base behaviour.
            if (this.m_editor == null)
            {
                return;
            }

            this.m_editor.AllowClipboardKeys = autoClipboard;
            // Everything is selected only when selection is asked for and FocusPosition is 0.
            // Every other case is handed to the base implementation.
            if (selectAll && (FocusPosition == 0))
            {
                this.m_editor.EditModeCursorPosition = EditModeCursorPosition.Ctrl;
                this.m_editor.SelectAll();
            }
            else
            {
                base.StartEditing(e, selectAll, autoClipboard);
            }
        }

        #endregion
        #region Serialization

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='Serialize(XmlTextWriter)']/*" />
        override public bool Serialize(XmlTextWriter w)
        {
            // The base elements come first, and Deserialize reads them back through
            // base.Deserialize before its own loop.
            base.Serialize(w);
            // Multiline is always written, even when false. The other settings are written only
            // when they hold a non-default value.
            w.WriteElementString("Multiline", this.bMultiline.ToString(CultureInfo.InvariantCulture));

            if (this.DateTimeFormat != null)
            {
                Serializer.SerializeDateTimeFormatInfo(this.DateTimeFormat, "DateTimeFormatInfo", w);
            }
            if (FormatString != null && FormatString.Length != 0)
            {
                Serializer.SerializeString(FormatString, "FormatString", w);
            }

            if (IsDateFormat)
            {
                w.WriteElementString("IsDateFormat", IsDateFormat.ToString(CultureInfo.InvariantCulture));
            }

            if (NumberFormat != null)
            {
                Serializer.SerializeNumberFormatInfo(NumberFormat, "NumberFormatInfo", w);
            }

            if (m_negRed)
            {
                w.WriteElementString("NegativeRed", m_negRed.ToString(CultureInfo.InvariantCulture));
            }

            return true;
        }

        /// <include file="CellTypeDocs.xml" path="Element[@name='GeneralCellType']/Member[@name='Deserialize(XmlNodeReader)']/*" />
        override public bool Deserialize(XmlNodeReader r)
        {
            // The local flags record which element's text node comes next; the local bMultiline
            // hides the field of the same name. bElementText is never set to true in this method.
            bool success = true;
            bool bElementText = false;
            bool bIsDateFormatINfo = false;
            bool bNumFormatInfo = false;
            bool bISDateFormat = false;
            string val = string.Empty;
            bool bMultiline = false;
            bool negRedVal = false;
            // An empty element holds no content, so nothing is read, not even the base part.
            if (r.IsEmptyElement)
            {
                return true;
            }
            base.Deserialize(r);
            for (; ; )
            {
                // When success is false, the reader already sits on an unread node after
                // ExtractNode, so that node is handled without calling Read again.
                if (success)
                {
                    if (!r.Read()) break;
                }
                else
                {
                    success = true;
                }

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FormatString"))
                        {
                            val = Serializer.DeserializeString(r);
                            // Assigning through the property also updates the formatter and the
                            // FormatString flag bit.
                            this.FormatString = val;
                        }
                        else if (r.Name.Equals("Multiline"))
                        {
                            // Element names such as Multiline only set a marker; their value is
                            // taken from the Text node that follows.
                            bMultiline = true;
                        }
                        else if (r.Name.Equals("IsDateFormat"))
                        {
                            bISDateFormat = true;
                        }
                        else if (r.Name.Equals("DateTimeFormat"))
                        {
                            bIsDateFormatINfo = true;
                        }
                        else if (r.Name.Equals("NumberFormat"))
                        {
                            bNumFormatInfo = true;
                        }
                        else if (r.Name.Equals("DateTimeFormatInfo"))
                        {
                            // ExtractNode takes the whole DateTimeFormatInfo subtree. Setting
                            // success to false makes the loop look at the node after it without
                            // skipping one.
                            object obj = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if (obj is DateTimeFormatInfo)
                            {
                                this.DateTimeFormat = (DateTimeFormatInfo)obj;
                            }
                            success = false;
                        }
                        else if (r.Name.Equals("NumberFormatInfo"))
                        {
                            object obj = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (obj is NumberFormatInfo)
                            {
                                this.NumberFormat = (NumberFormatInfo)obj;
                            }
                            success = false;
                        }
                        else if (r.Name.Equals("NegativeRed"))
                        {
                            negRedVal = true;
                            continue;
                        }
                        break;
                    // The text is given to the first pending marker in this chain. Values go
                    // through the properties, so the formatter, any live editor and the flag bits
                    // are all updated.
                    case XmlNodeType.Text:
                        if (bISDateFormat)
                        {
                            // The text is lower-cased first because XmlConvert.ToBoolean accepts
                            // "true" but not "True", and bool.ToString writes "True".
                            bool bIsDateFormatVal = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            this.IsDateFormat = bIsDateFormatVal;
                        }
                        else if (bIsDateFormatINfo)
                        {
                            object obj = Serializer.DecodeObject(r.Value, null);
                            if (obj is DateTimeFormatInfo)
                            {
                                this.DateTimeFormat = (DateTimeFormatInfo)obj;
                            }
                        }
                        else if (bNumFormatInfo)
                        {
                            object obj = Serializer.DecodeObject(r.Value, null);
                            if (obj is NumberFormatInfo)
                            {
                                this.NumberFormat = (NumberFormatInfo)obj;
                            }
                        }
                        else if (bMultiline)
                        {
                            this.Multiline = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (negRedVal)
                        {
                            this.NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            continue;
                        }
                        break;
                    // Each marker is cleared at its own end tag, so text read later isn't given to
                    // the wrong setting.
                    case XmlNodeType.EndElement:
                        if (bElementText && r.Name.Equals("FormatString"))
                        {
                            bElementText = false;
                        }
                        else if (bISDateFormat && r.Name.Equals("IsDateFormat"))
                        {
                            bISDateFormat = false;
                        }
                        else if (bIsDateFormatINfo && r.Name.Equals("DateTimeFormat"))
                        {
                            bIsDateFormatINfo = false;
                        }
                        else if (bNumFormatInfo && r.Name.Equals("NumberFormat"))
                        {
                            bNumFormatInfo = false;
                        }
                        else if (bMultiline && r.Name.Equals("Multiline"))
                        {
                            bMultiline = false;
                        }
                        else if (negRedVal && r.Name.Equals("NegativeRed"))
                        {
                            // The NegativeRed end tag ends reading at once, so any elements after
                            // it are left for the caller. Otherwise the loop ends when Read
                            // returns false.
                            return true;
                        }
                        break;
                }
            }
            return true;
        }

        #endregion
        #region IReuseEditorControl implementation
        /// <summary>
        /// Gets a boolean value indicating whether the specified control is reusable.
        /// </summary>
        /// <param name="control">The control to test.</param>
        /// <returns>True if the control can be reused.</returns>
        public bool IsReusable(Control control)
        {
            // Accepts any GeneralEditor, including derived types; any other control is not reused.
            return (control is GeneralEditor);
        }

        /// <summary>
        /// Returns the type of editor to use with this cell type.
        /// </summary>
        /// <param name="appearance">The appearance to use to draw the control.</param>
        /// <param name="zoomFactor">The amount to zoom the dimensions of the control.</param>
        /// <returns>A configured control that is used to edit the value of this type of cell.</returns>
        /// <seealso cref="FarPoint.Win.Spread.CellType.EditBaseCellType.IsReusable" />
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            // The base result is cast to GeneralEditor, so the base must create that type. It is
            // stored in m_editor before InitializeEditorControl, which configures m_editor and not
            // its argument.
            this.m_editor = ((GeneralEditor)base.GetEditorControl(appearance, zoomFactor));

            this.InitializeEditorControl(this.m_editor, appearance, zoomFactor);

            return this.m_editor;
        }

        /// <summary>
        /// Gets the editor control associated with a specific cell.
        /// </summary>
        /// <param name="parent">The parent control.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="zoomFactor">The zoom factor to apply.</param>
        /// <returns>The editor control.</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            // When the parent is named "Header_EditForm_OneCell_Spread", the returned
            // GeneralEditor is always made multiline and accepts Return, whatever the Multiline
            // property says.
            var result = GetReusableEditorControl(this, parent, appearance, zoomFactor);
            if ((result != null) && (parent != null) && (parent.Name == "Header_EditForm_OneCell_Spread"))
            {
                if (result is GeneralEditor editor)
                {
                    editor.AcceptsReturn = true;
                    editor.Multiline = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Initializes the specified editor control.
        /// </summary>
        /// <param name="control">The control that will be initialized.</param>
        /// <param name="appearance">The look of the control.</param>
        /// <param name="zoomFactor">The zoom factor to apply to the dimensions of the control.</param>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            // Multiline and AcceptsReturn are applied to m_editor, not to the control passed in.
            // The two are only the same when m_editor already refers to that control, as
            // GetEditorControl arranges.
            base.InitializeEditorControl(control, appearance, zoomFactor);
            this.m_editor.AcceptsReturn = this.m_editor.Multiline = bMultiline;
        }

        #endregion //IReuseEditorControl implementation

        /// <summary>
        /// Clears the editor's dirty state right after the value is loaded, so the loaded value
        /// itself is not counted as a change.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            base.SetEditorValue(value);
            if (m_editor != null)
            {
                ((GeneralEditor)m_editor).SetDirty(false);
            }
        }

        #region Properties


        /// <summary>
        /// Gets if is a formula value.
        /// </summary>
        [Browsable(false)]
        public bool IsFormulaValue
        {
            // Returns false when no editor exists, when reading the editor value throws, or when
            // the value is not a string.
            get
            {
                if (this.m_editor != null)
                {
                    object obj = null;
                    try
                    {
                        obj = GetEditorValue();
                    }
                    catch { }

                    // Only a leading "=" counts. For example, "=SUM(A1)" gives true, but " =1"
                    // with a leading space gives false.
                    if (obj is string && ((string)obj).StartsWith("="))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
        #region ISpreadWinFormatter members

        /// <summary>
        /// Unlike the public GetParseFormat, this reads the current display settings and not the
        /// cached parse fields.
        /// </summary>
        void ISpreadWinFormatter.GetParseFormat(out IFormatProvider info, out string formatString)
        {
            // Returns the date provider in date mode and the number provider otherwise.
            info = this.IsDateFormat ? (IFormatProvider)this.DateTimeFormat : (IFormatProvider)this.NumberFormat;
            formatString = this.FormatString;
        }

        bool ISpreadWinFormatter.IsDateFormat => this.IsDateFormat;
        #endregion
        #region Internal functions

        /// <summary>
        /// Each flag's ordinal is its bit offset within this class's block of five bits. The
        /// offsets run from 0 to 4, and m_flagStart must equal that count so that setPropSetFlag
        /// accepts each of them.
        /// </summary>
        private class FormatFlag
        {
            public static readonly FormatFlag DateTimeFormat2 = new FormatFlag("DateTimeFormat", 0);
            public static readonly FormatFlag FormatString2 = new FormatFlag("FormatString", 1);
            public static readonly FormatFlag IsDateFormat2 = new FormatFlag("IsDateFormat", 2);
            public static readonly FormatFlag NegativeRed2 = new FormatFlag("NegativeRed", 3);
            public static readonly FormatFlag NumberFormat2 = new FormatFlag("NumberFormat", 4);

            private string m_name;
            internal int ordinal = -1;

            private FormatFlag(string name, int bitOffset)
            {
                m_name = name;
                ordinal = bitOffset;
            }
        }

        /// <summary>
        /// The width of this class's flag block. It is used both as the upper bound in
        /// setPropSetFlag and in FlagCount.
        /// </summary>
        private int m_flagStart = 5;
        /// <summary>
        /// Holds only this class's flag bits, already shifted up by base.FlagCount.
        /// </summary>
        private int m_flags;
        /// <summary>
        /// Each Has method tests the same shifted bit that setPropSetFlag writes. For example, with
        /// a base FlagCount of 2, the DateTimeFormat bit is 1 &lt;&lt; 2 (mask 4).
        /// </summary>
        internal bool HasDateTimeFormat()
        {
            if (((m_flags & (1 << (FormatFlag.DateTimeFormat2.ordinal + base.FlagCount)))) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the FormatString bit at offset 1 above the base flags. This bit is set only while
        /// the format string is non-empty.
        /// </summary>
        internal bool HasFormatString()
        {
            if (((m_flags & (1 << (FormatFlag.FormatString2.ordinal + base.FlagCount))))
                != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the IsDateFormat bit at offset 2 above the base flags.
        /// </summary>
        internal bool HasIsDateFormat()
        {
            if (((m_flags & (1 << (FormatFlag.IsDateFormat2.ordinal + base.FlagCount))))
                != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the NegativeRed bit at offset 3 above the base flags.
        /// </summary>
        internal bool HasNegativeRed()
        {
            if (((m_flags & (1 << (FormatFlag.NegativeRed2.ordinal + base.FlagCount))))
                != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the NumberFormat bit at offset 4 above the base flags.
        /// </summary>
        internal bool HasNumberFormat()
        {
            if (((m_flags & (1 << (FormatFlag.NumberFormat2.ordinal + base.FlagCount))))
                != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds this class's five bits to the base count, so a derived class that shifts by
        /// FlagCount places its own bits above these.
        /// </summary>
        internal override int FlagCount
        {
            get
            {
                return base.FlagCount + m_flagStart;
            }
        }

        /// <summary>
        /// Joins the base's bits with this class's shifted bits into one value, which CompareFlags
        /// compares.
        /// </summary>
        internal int propSetInt
        {
            get
            {
                return base.propSetInt | m_flags;
            }
        }

        /// <summary>
        /// Sets or clears a single flag bit in m_flags.
        /// </summary>
        private void setPropSetFlag(int offset, bool flag)
        {
            // Offsets outside 0 to 4 are ignored without an error.
            if (((offset >= 0) && (offset < m_flagStart)))
            {
                // Shifts past the base's bits. For example, with a base FlagCount of 3,
                // NegativeRed (offset 3) maps to bit 6, mask 64.
                int realOffset = offset + base.FlagCount;
                if (flag)
                {
                    m_flags |= (1 << realOffset);
                }
                else
                {
                    m_flags &= ~(1 << realOffset);
                }
            }
        }


        #endregion Internal functions
    }
}
