/*
 * A general spreadsheet cell type that turns cell values into display text and edited text back
 * into values, handing both jobs to one inner GeneralFormatter under a lock on that formatter.
 * Each format setting (format string, date flag, DateTimeFormatInfo, NumberFormatInfo, negative
 * red) is written through to the formatter or base field, and the setter records in propSet a bit
 * saying whether the setting was given, placed above the base class's bits by adding
 * base.MaxFlagCount. Parse remembers the format string and provider it used in parseFormatString
 * and parseFormatInfo; Format borrows that pair when the formatter has no format string of its
 * own, and GetParseFormat/SetParseFormat read and replace it. The Multiline setting is pushed into
 * the shared editor control whenever one exists and is also applied when an editor is initialized.
 * Settings persist both through binary serialization and through the XML Serialize/Deserialize
 * pair.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.CellType
{
    [Serializable]
    [FpDescription("GeneralCellType")]
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.GeneralCellTypeCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(RendererTypeConverter))]
    public class GeneralCellType : EditBaseCellType, IParseFormatSupport, ISerializeSupport, IFormulaEditor, IGeneralFormatSupport, IMultilineSupport, IReuseEditorControl2, IReuseEditorControl, ISpreadWinFormatter
    {
        // Fields
        private IFormatProvider parseFormatInfo = null;

        /// <summary>
        /// Format string last used for parsing or given by SetParseFormat; Format lends it to the
        /// formatter when the formatter has no format string and is not in date mode.
        /// </summary>
        private string parseFormatString;
        /// <summary>
        /// Number of FormatFlag bits this class owns; set to 5 in both constructors before any
        /// SetFlag call, because SetFlag ignores every index not below it, and MaxFlagCount adds it
        /// to the base count.
        /// </summary>
        private int flagCount;
        private bool multiline;
        /// <summary>
        /// Bits marking which format settings were given; the bit for ordinal i is i +
        /// base.MaxFlagCount, so if base.MaxFlagCount were 3, NegativeRed (ordinal 3) would use bit
        /// 6 and never collide with the base's bits 0 to 2.
        /// </summary>
        private int propSet;
        /// <summary>
        /// Formats and parses the values of the cell with the general number format.
        /// </summary>
        private GeneralFormatter innerFormatter;

        /// <summary>
        /// Named ordinals for the five format-setting bits; the private constructor means the
        /// static fields are the only instances.
        /// </summary>
        private class FormatFlag
        {
            private string name;
            internal int ordinal;

            private FormatFlag(string name, int ordinal)
            {
                this.ordinal = -1;
                this.name = name;
                this.ordinal = ordinal;
            }

            // Fields
            public static readonly FormatFlag DateTimeFormatFlag = new FormatFlag("DateTimeFormat", 0);
            public static readonly FormatFlag FormatStringFlag = new FormatFlag("FormatString", 1);
            public static readonly FormatFlag IsDateFormatFlag = new FormatFlag("IsDateFormat", 2);
            public static readonly FormatFlag NegativeRedFlag = new FormatFlag("NegativeRed", 3);
            public static readonly FormatFlag NumberFormatFlag = new FormatFlag("NumberFormat", 4);
        }

        /// <summary>
        /// The setter sets both Multiline and AcceptsReturn on an existing editor so Enter inserts
        /// a line break; with no editor yet, InitializeEditorControl applies the stored value
        /// later, and Format strips CR and LF while this is false.
        /// </summary>
        [DefaultValue(false)]
        [FpDescription("RichTextCellType.Multiline")]
        public bool Multiline
        {
            get {
                return multiline;
            }
            set
            {
                multiline = value;
                if (base.editor != null)
                {
                    base.editor.Multiline = value;
                    base.editor.AcceptsReturn = value;
                }
            }
        }

        /// <summary>
        /// Gets the general formatter of the cell.
        /// </summary>
        internal GeneralFormatter InnerFormatter
        {
            get { return innerFormatter; }
            set
            {
                // A formatter given whole (by the number format panel): its parts count as set.
                innerFormatter = value ?? new GeneralFormatter();
                // Each bit is set or cleared from the new formatter's own state, so a part the new
                // formatter lacks loses its bit; NegativeRed lives outside the formatter and its
                // bit is left as it was.
                SetFlag(FormatFlag.FormatStringFlag.ordinal, !string.IsNullOrEmpty(innerFormatter.FormatString));
                SetFlag(FormatFlag.IsDateFormatFlag.ordinal, innerFormatter.IsDateFormat);
                SetFlag(FormatFlag.DateTimeFormatFlag.ordinal, innerFormatter.DateTimeFormat != null);
                SetFlag(FormatFlag.NumberFormatFlag.ordinal, innerFormatter.NumberFormat != null);
            }
        }

        /// <summary>
        /// The Has* checks test the same bit position that SetFlag writes: ordinal plus
        /// base.MaxFlagCount.
        /// </summary>
        internal bool HasDateTimeFormat()
        {
            return (propSet & (1 << (FormatFlag.DateTimeFormatFlag.ordinal + base.MaxFlagCount))) != 0;
        }
        internal bool HasFormatString()
        {
            return (propSet & (1 << (FormatFlag.FormatStringFlag.ordinal + base.MaxFlagCount))) != 0;
        }
        internal bool HasDateFormatFlag()
        {
            return (propSet & (1 << (FormatFlag.IsDateFormatFlag.ordinal + base.MaxFlagCount))) != 0;
        }
        internal bool IsNegativeRedSet()
        {
            return (propSet & (1 << (FormatFlag.NegativeRedFlag.ordinal + base.MaxFlagCount))) != 0;
        }
        internal bool HasNumberFormat()
        {
            return (propSet & (1 << (FormatFlag.NumberFormatFlag.ordinal + base.MaxFlagCount))) != 0;
        }


        /// <summary>
        /// An index outside 0..flagCount-1 is ignored without error, leaving propSet unchanged.
        /// </summary>
        private void SetFlag(int index, bool value)
        {
            if (((index >= 0) && (index < flagCount)))
            {

                int bit = (index + base.MaxFlagCount);
                if (value) {
                    propSet |= (1 << bit);
                } else {
                    propSet &= ~(1 << bit);
                }
            }
        }

        /// <summary>
        /// Compares the combined flag integers numerically, so the result reflects which settings
        /// are marked as given, not the values of those settings; two instances with different
        /// format strings but the same bits compare as 0.
        /// </summary>
        internal int CompareFormatTo(GeneralCellType other)
        {
            return propSetInt.CompareTo(other.propSetInt);
        }

        // Properties
        internal override int MaxFlagCount
        {
            get
            {
                // Total bits used by the base and this class, so a subclass that offsets by
                // base.MaxFlagCount places its bits above these five.
                return (base.MaxFlagCount + flagCount);
            }
        }
        /// <summary>
        /// Merges the base flags with this class's bits; they cannot overlap because this class's
        /// bits start at base.MaxFlagCount.
        /// </summary>
        internal int propSetInt
        {
            get
            {
                return (base.propSetInt | propSet);
            }
        }

        // Methods
        public GeneralCellType()
        {
            // flagCount must be set first; a fresh formatter has no settings, so every format bit
            // starts cleared.
            flagCount = 5;
            this.parseFormatString = string.Empty;
            innerFormatter = new GeneralFormatter();
            enumeratedType = EnumeratedType.General;
        }

        /// <summary>
        /// Writes save version 1; the deserializing constructor reads bMultiline only when the
        /// stored version is at least 1, so data with a lower version keeps multiline false.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true), SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("bMultiline", multiline);
            info.AddValue("GeneralCellType_saveVersion", 1);
            info.AddValue("parseFormatString", parseFormatString);
            info.AddValue("parseFormatInfo", parseFormatInfo);
        }

        protected GeneralCellType(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            flagCount = 5;
            this.parseFormatString = string.Empty;
            // The version read here decides below whether bMultiline is present.
            int num = info.GetInt32("GeneralCellType_saveVersion");
            this.parseFormatString = info.GetString("parseFormatString");
            if (num >= 1)
            {
                multiline = info.GetBoolean("bMultiline");
            }
            // The provider is tried first as NumberFormatInfo, then as DateTimeFormatInfo; if both
            // reads throw, parseFormatInfo stays null and GetParseFormat later fills it from the
            // formatter.
            try
            {
                this.parseFormatInfo = (IFormatProvider) info.GetValue("parseFormatInfo", typeof(NumberFormatInfo));
            }
            catch
            {
                try
                {
                    this.parseFormatInfo = (IFormatProvider) info.GetValue("parseFormatInfo", typeof(DateTimeFormatInfo));
                }
                catch
                {
                }
            }
            // propSet is not among the values read here, so the bits are rebuilt from the
            // formatter's state when a formatter is present; only bits for present settings are
            // turned on.
            if (innerFormatter != null)
            {
                if (innerFormatter.NumberFormat != null)
                    SetFlag(FormatFlag.NumberFormatFlag.ordinal, true);

                if (innerFormatter.IsDateFormat)
                    SetFlag(FormatFlag.IsDateFormatFlag.ordinal, true);

                if (!string.IsNullOrEmpty(innerFormatter.FormatString))
                    SetFlag(FormatFlag.FormatStringFlag.ordinal, true);

                if (innerFormatter.DateTimeFormat != null)
                    SetFlag(FormatFlag.DateTimeFormatFlag.ordinal, true);
            }

            // negativeRed is inherited from the base and restored by the base constructor; its bit
            // is mirrored here.
            if (negativeRed)
            {
                SetFlag(FormatFlag.NegativeRedFlag.ordinal, negativeRed);
            }
        }

        /// <summary>
        /// Copies of the format infos are assigned through the clone's setters, which also mark
        /// both format bits as given; when this instance has none, copies of the current culture's
        /// infos are used, so the clone always ends with both set.
        /// </summary>
        public override object Clone()
        {
            GeneralCellType clone = (GeneralCellType) base.Clone();
            // A base clone that is this same instance means there is no separate copy to adjust.
            if (clone == this)
            {
                return this;
            }
            if (DateTimeFormat != null)
            {
                clone.DateTimeFormat = (DateTimeFormatInfo) DateTimeFormat.Clone();
            }
            else
            {
                clone.DateTimeFormat = (DateTimeFormatInfo) CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            }
            if (NumberFormat != null)
            {
                clone.NumberFormat = (NumberFormatInfo) NumberFormat.Clone();
            }
            else
            {
                clone.NumberFormat = (NumberFormatInfo) CultureInfo.CurrentCulture.NumberFormat.Clone();
            }
            return clone;
        }

        /// <summary>
        /// Assigns the culture's own info objects, not copies, and marks both bits as given; a null
        /// culture throws when its DateTimeFormat is read.
        /// </summary>
        public override void SetCurrentCulture(CultureInfo culture)
        {
            DateTimeFormat = culture.DateTimeFormat;
            NumberFormat = culture.NumberFormat;
        }

        /// <summary>
        /// Null or empty text parses to null. With a formatter, the provider is chosen by
        /// IsDateFormat and both format string and provider are passed by ref, so whatever the
        /// formatter leaves in them stays in the parse fields for later Format and GetParseFormat
        /// calls; with no formatter the input string is returned unchanged.
        /// </summary>
        public override object Parse(string s)
        {
            object value = s;

            if ((s == null) || (s.Length == 0))
            {
                return null;
            }

            if (innerFormatter != null)
            {
                // Parse and Format both change state on the shared formatter, so they lock on the
                // same object.
                lock (innerFormatter)
                {
                    this.parseFormatString = innerFormatter.FormatString;
                    if (IsDateFormat)
                        this.parseFormatInfo = DateTimeFormat;
                    else
                            this.parseFormatInfo = NumberFormat;

                    value = this.innerFormatter.Parse(s, ref parseFormatInfo, ref parseFormatString);
                }
            }
            return value;

        }

        /// <summary>
        /// Order matters: NullDisplay wins for null only when non-empty, then null or DBNull gives
        /// an empty string, then rich values are unwrapped before formatting. Formatting failures
        /// fall back to error text or ToString, and single-line cells have line breaks removed.
        /// </summary>
        public override string Format(object obj)
        {
            string text = null;
            if (obj == null && !string.IsNullOrEmpty(NullDisplay))
            {
                return NullDisplay;
            }
            if ((obj == null) || (obj == DBNull.Value))
            {
                return string.Empty;
            }
            var r = obj as IRichValue;
            if (r != null)
                obj = r.GetObject(null, false);
            if (innerFormatter != null)
            {
                lock (innerFormatter)
                {
                    try
                    {
                        string str = innerFormatter.FormatString;
                        DateTimeFormatInfo info = innerFormatter.DateTimeFormat;
                        NumberFormatInfo info2 = innerFormatter.NumberFormat;
                        bool flag = innerFormatter.IsDateFormat;
                        // Only a non-date formatter with no format string borrows the parse pair;
                        // the date flag passed to SetFormatString follows the borrowed provider's
                        // type.
                        if (!flag)
                        {
                            if ((innerFormatter.FormatString == null) || (innerFormatter.FormatString.Length == 0))
                            {
                                innerFormatter.SetFormatString(parseFormatString, parseFormatInfo is DateTimeFormatInfo);
                                if (parseFormatInfo is DateTimeFormatInfo)
                                {
                                    innerFormatter.DateTimeFormat = (DateTimeFormatInfo) parseFormatInfo;
                                }
                                else if (parseFormatInfo is NumberFormatInfo)
                                {
                                    innerFormatter.NumberFormat = (NumberFormatInfo) parseFormatInfo;
                                }
                            }
                        }
                        // The finally restores the saved format string, date flag and both infos
                        // even if formatting throws, so borrowing the parse pair never persists on
                        // the formatter.
                        try
                        {
                            text = innerFormatter.FormatValueSafe(obj, true);
                        }
                        finally
                        {
                            innerFormatter.SetFormatString(str, flag);
                            innerFormatter.DateTimeFormat = info;
                            innerFormatter.NumberFormat = info2;
                        }
                    }
                    catch
                    {
                        // Any formatting failure ends here: a CalcError becomes its error text
                        // from FormulaEngine.UnparseError, anything else its ToString.
                        if (obj is CalcError)
                        {
                            CalcError ce = (CalcError) obj;
                            text = FormulaEngine.UnparseError(ce);
                        }
                        else
                        {
                            text = obj.ToString();
                        }
                    }
                }
            }
            else
            {
                // Without a formatter, errors get their text and other values their ToString.
                if (obj is CalcError)
                {
                    CalcError ce = (CalcError) obj;
                    return FormulaEngine.UnparseError(ce);
                }
                text = obj.ToString();
            }
            // Single-line cells drop CR and LF separately, e.g. "a\r\nb" becomes "ab".
            if (!Multiline)
            {
                text = text.Replace("\r", "");
                text = text.Replace("\n", "");
            }
            return text;
        }

        /// <summary>
        /// With no editor nothing happens, not even the base call. Select-all with an inherited
        /// focus position is handled here by selecting all text; every other case goes to the base.
        /// </summary>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            GeneralEditor gEditor = base.editor;
            if (gEditor == null)
                return;

            gEditor.AllowClipboardKeys = autoClipboard;
            if (selectAll && (FocusPosition == EditorFocusCursorPosition.Inherit))
            {
                gEditor.EditModeCursorPosition = EditModeCursorPosition.SelectAll;
                gEditor.SelectAll();
            }
            else
            {
                base.StartEditing(e, selectAll, autoClipboard);
            }
        }

        // Properties
        [DefaultValue(false)]
        [FpDescription("GeneralCellType.NegativeRed")]
        public bool NegativeRed
        {
            get
            {
                return negativeRed;
            }
            // Stores into the inherited negativeRed field and keeps its bit in step, so false
            // clears the bit.
            set
            {
                negativeRed = value;
                SetFlag(FormatFlag.NegativeRedFlag.ordinal, value);
            }
        }

        // Properties
        [DefaultValue("")]
        [FpDescription("GeneralCellType.FormatString")]
        public virtual string FormatString
        {
            get
            {
                return innerFormatter.FormatString;
            }
            // Keeps the formatter's current date flag; the bit is set only for a non-empty value,
            // so null or "" marks the format string as not given.
            set
            {
                innerFormatter.SetFormatString(value, innerFormatter.IsDateFormat);
                SetFlag(FormatFlag.FormatStringFlag.ordinal, !string.IsNullOrEmpty(value));
            }
        }

        [DefaultValue(false)]
        [FpDescription("GeneralCellType.IsDateFormat")]
        public bool IsDateFormat
        {
            get
            {
                return innerFormatter.IsDateFormat;
            }
            // Re-applies the current format string with the new flag; the bit follows the value
            // read back, so false clears it.
            set
            {
                innerFormatter.SetFormatString(innerFormatter.FormatString, value);
                SetFlag(FormatFlag.IsDateFormatFlag.ordinal, IsDateFormat);
            }
        }
        /// <summary>
        /// Changes the formatter directly without touching propSet, unlike the FormatString and
        /// IsDateFormat setters.
        /// </summary>
        public void SetFormatString(string value, bool isDateFormat)
        {
            innerFormatter.SetFormatString(value, isDateFormat);
        }
        /// <summary>
        /// Row and column are ignored. A missing parse string or provider is filled from the
        /// formatter and cached in the fields, so later format changes do not alter an already
        /// cached pair until Parse or SetParseFormat replaces it.
        /// </summary>
        public void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
        {
            if ((string.IsNullOrEmpty(parseFormatString)) && (innerFormatter != null))
            {
                parseFormatString = innerFormatter.FormatString;
            }
            if ((parseFormatInfo == null) && (innerFormatter != null))
            {
                if (innerFormatter.IsDateFormat)
                    parseFormatInfo = innerFormatter.DateTimeFormat;
                else
                    parseFormatInfo = innerFormatter.NumberFormat;
            }
            formatString = parseFormatString;
            info = parseFormatInfo;
        }

        /// <summary>
        /// Row and column are ignored; a null or empty value stored here is refilled from the
        /// formatter on the next GetParseFormat.
        /// </summary>
        public void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
            parseFormatString = formatString;
            parseFormatInfo = info;
        }

        [FpDescription("GeneralCellType.DateTimeFormat"), DefaultValue(null), TypeConverter(typeof(FpExpandableObjectConverter)), Editor(typeof(DateTimeFormatEditor), typeof(UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                return innerFormatter.DateTimeFormat;
            }
            // A null info clears the DateTimeFormat bit; any non-null value sets it.
            set
            {
                innerFormatter.DateTimeFormat = value;
                SetFlag(FormatFlag.DateTimeFormatFlag.ordinal, value != null);
            }
        }

        [DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(FpExpandableObjectConverter)), Editor(typeof(NumberFormatEditor), typeof(UITypeEditor)), FpDescription("GeneralCellType.NumberFormat")]
        public virtual NumberFormatInfo NumberFormat
        {
            get
            {
                return innerFormatter.NumberFormat;
            }
            // A null info clears the NumberFormat bit; any non-null value sets it.
            set
            {
                innerFormatter.NumberFormat = value;
                SetFlag(FormatFlag.NumberFormatFlag.ordinal, value != null);
            }
        }

        /// <summary>
        /// True only when an editor exists and its value is a string starting with "="; an
        /// exception from GetEditorValue is treated as not a formula.
        /// </summary>
        [Browsable(false)]
        public bool IsFormulaValue
        {
            get
            {
                GeneralEditor editorControl = base.editor;
                if (editorControl != null)
                {
                    object editorValue = null;
                    try
                    {
                        editorValue = GetEditorValue();
                    }
                    catch
                    {
                    }
                    if ((editorValue is string) && ((string) editorValue).StartsWith("="))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Multiline is always written; the other settings are written only when set, non-null or
        /// true, so IsDateFormat false and NegativeRed false leave no element. Element names match
        /// those Deserialize recognizes.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            w.WriteElementString("Multiline", multiline.ToString(CultureInfo.InvariantCulture));
            if (DateTimeFormat != null)
            {
                Serializer.SerializeDateTimeFormatInfo(DateTimeFormat, "DateTimeFormatInfo", w);
            }
            if ((FormatString != null) && (FormatString.Length != 0))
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
            if (negativeRed)
                w.WriteElementString("NegativeRed", negativeRed.ToString(CultureInfo.InvariantCulture));

            return true;
        }

        /// <summary>
        /// flag3 to flag7 record which simple element is open so the following Text node is applied
        /// to the right setting; each is cleared at that element's end tag.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            bool readNext = true;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            bool flag7 = false;
            string elementText = string.Empty;
            // An empty element returns at once, before the base reads anything.
            if (r.IsEmptyElement)
            {
                return true;
            }
            base.Deserialize(r);
            while (true)
            {
                // readNext is false only after ExtractNode, so the loop examines the reader's
                // current node instead of reading past it.
                if (readNext)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                readNext = true;
                switch (r.NodeType)
                {
                    // FormatString is read whole at its start tag; the other simple elements only
                    // mark themselves open and take their value from the next Text node.
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FormatString"))
                        {
                            elementText = Serializer.DeserializeString(r);
                            FormatString = elementText;
                        }
                        else if (r.Name.Equals("Multiline"))
                        {
                            flag6 = true;
                        }
                        else if (r.Name.Equals("IsDateFormat"))
                        {
                            flag5 = true;
                        }
                        else if (r.Name.Equals("DateTimeFormat"))
                        {
                            flag4 = true;
                        }
                        else if (r.Name.Equals("NumberFormat"))
                        {
                            flag3 = true;
                        }
                        else
                        {
                            // The two info elements are read as whole subtrees; a decoded object
                            // of the wrong type is ignored.
                            object obj2;
                            if (r.Name.Equals("DateTimeFormatInfo"))
                            {
                                obj2 = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                                if (obj2 is DateTimeFormatInfo)
                                {
                                    DateTimeFormat = (DateTimeFormatInfo) obj2;
                                }
                                readNext = false;
                            }
                            else if (r.Name.Equals("NumberFormatInfo"))
                            {
                                obj2 = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                                if (obj2 is NumberFormatInfo)
                                {
                                    NumberFormat = (NumberFormatInfo) obj2;
                                }
                                readNext = false;
                            }
                            else if (r.Name.Equals("NegativeRed"))
                            {
                                flag7 = true;
                            }
                        }
                        break;

                    // At most one open flag is acted on per Text node, tested in the order shown.
                    case XmlNodeType.Text:
                        {
                            if (flag5)
                            {
                                // Lower-casing first lets XmlConvert.ToBoolean accept "True", the
                                // text that bool.ToString writes.
                                bool isDateFormat = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                IsDateFormat = isDateFormat;
                            }
                            else if (flag4)
                            {
                                object obj3 = Serializer.DecodeObject(r.Value, null);
                                if (obj3 is DateTimeFormatInfo)
                                {
                                    DateTimeFormat = (DateTimeFormatInfo) obj3;
                                }
                            }
                            else if (flag3)
                            {
                                object obj3 = Serializer.DecodeObject(r.Value, null);
                                if (obj3 is NumberFormatInfo)
                                {
                                    NumberFormat = (NumberFormatInfo) obj3;
                                }
                            }
                            else if (flag6)
                            {
                                Multiline = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (flag7)
                            {
                                NegativeRed = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            break;
                        }
                    // Reading stops at the closing NegativeRed tag; without that element the loop
                    // runs until the reader has no more nodes.
                    case XmlNodeType.EndElement:
                        if (flag5 && r.Name.Equals("IsDateFormat"))
                        {
                            flag5 = false;
                        }
                        else if (flag4 && r.Name.Equals("DateTimeFormat"))
                        {
                            flag4 = false;
                        }
                        else if (flag3 && r.Name.Equals("NumberFormat"))
                        {
                            flag3 = false;
                        }
                        else if (flag6 && r.Name.Equals("Multiline"))
                        {
                            flag6 = false;
                        }
                        else if (flag7 && r.Name.Equals("NegativeRed"))
                        {
                            return true;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Any GeneralEditor counts as reusable, whatever its current settings.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return control is GeneralEditor;
        }

        /// <summary>
        /// The control from the base is cast to GeneralEditor and stored in base.editor before
        /// initialization, because InitializeEditorControl writes to base.editor.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            base.editor = (GeneralEditor) base.GetEditorControl(appearance, zoomFactor);
            InitializeEditorControl(base.editor, appearance, zoomFactor);
            return base.editor;
        }

        /// <summary>
        /// When the parent's Name equals the literal checked below, the reused GeneralEditor is
        /// made multiline and accepts Enter regardless of the Multiline property.
        /// </summary>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            Control control = GetReusableEditorControl(this, parent, appearance, zoomFactor);
            if (control != null && parent != null && parent.Name == "Header_EditForm_OneCell_Spread")
            {
                GeneralEditor editor = control as GeneralEditor;
                if (editor != null)
                {
                    editor.AcceptsReturn = true;
                    editor.Multiline = true;
                }
            }
            return control;
        }

        /// <summary>
        /// Picks the provider from the formatter's current date flag, unlike GetParseFormat, which
        /// returns the cached parse pair.
        /// </summary>
        void ISpreadWinFormatter.GetParseFormat(out IFormatProvider formatProvider, out string formatString)
        {
            formatProvider = this.IsDateFormat ? this.DateTimeFormat : this.NumberFormat;
            formatString = this.FormatString;
        }

        /// <summary>
        /// After base initialization, the stored multiline value is applied to base.editor, the
        /// control GetEditorControl has just stored there.
        /// </summary>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            base.InitializeEditorControl(control, appearance, zoomFactor);
            base.editor.AcceptsReturn = base.editor.Multiline = multiline;
        }

        /// <summary>
        /// Clears the editor's dirty state after the base loads the value, so a freshly loaded
        /// value starts as unchanged.
        /// </summary>
        public override void SetEditorValue(object value)
        {
            base.SetEditorValue(value);
            var editor = base.editor;
            if (editor != null)
            {
                editor.SetDirtyState(false);
            }
        }

        bool ISpreadWinFormatter.IsDateFormat
        {
            get { return this.IsDateFormat; }
        }
    }
}
