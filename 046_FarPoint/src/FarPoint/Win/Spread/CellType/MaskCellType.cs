#region references

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.SuperEdit;
using System.Collections.Specialized;

#endregion

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// CellType for formatting text.
    /// </summary>
    /// <example>
    /// <para>Create a custom CellType object for a specific cell 
    /// (the following code sample requires the following namespaces: <b>FarPoint.Win.Spread</b> and <b>FarPoint.Win.Spread.CellType</b>):</para>
    /// <code lang="CS">
    /// // Reference required assemblies: FarPoint.Win.Spread.dll, FarPoint.Win.Spread.CellType.MaskCellType.dll
    /// // Reference "Using" namespaces:  FarPoint.Win.Spread, FarPoint.Win.Spread.CellType
    /// private void SetCustomMask()
    /// {
    ///     MaskCellType maskCellType2 = new MaskCellType();
    ///     maskCellType2.Mask = "A(AA) LLL";
    ///     maskCellType2.MaskChar = '0';
    ///     maskCellType2.CustomMaskCharacters[0] = "123";   // Name of month cannot contain 1, 2 or 3
    ///     maskCellType2.CustomMaskCharacters[1] = "56789"; // First character of area code cannot be 5 to 9
    ///     ralraNo1.ActiveSheet.Cells[0, 1].CellType = maskCellType2;
    /// }
    /// </code>
    /// </example>
    [Serializable, FpDescription("MaskCellType")]
    public class MaskCellType : EditBaseCellType, ISerializable, IReuseEditorControl2, IReuseEditorControl
    {

        /// <summary>
        /// Clone 
        /// </summary>
        public override object Clone()
        {
            MaskCellType cell = (MaskCellType)base.Clone();
            // When the base clone returns this same instance, there is no separate copy to set up.
            if (cell == this)
                return this;
            if (BackgroundImage != null)
                cell.BackgroundImage = (Picture)BackgroundImage.Clone();
            // The clone gets its own formatter, so changing its mask or mask character does not
            // affect this instance.
            cell.formatter = new MaskFormatter(MaskType.PicMask, pFormatReverse(m_maskFmtString));
            cell.formatter.MaskChar = cell.MaskChar;
            cell.formatter.CustomMask += new CustomMaskEventHandler(OnCustomMaskCharacter);
            return cell;
        }

        #region Fields/Constructors

        private string m_maskFmtString;
        private char m_maskChar = '_';
        private string[] m_customCharDef;
        private const int saveVersion = 2;
        
        /// <summary>Constructor </summary>
        public MaskCellType()
        {
            formatter = new MaskFormatter(MaskType.PicMask, pFormatReverse(m_maskFmtString));
            formatter.MaskChar = m_maskChar;
            this.m_customCharDef = CreateEmptyCustomCharDef();
            formatter.CustomMask += new CustomMaskEventHandler(OnCustomMaskCharacter);
            enumeratedType = EnumeratedType.SavesDefaultValue;
        }

        /// <summary>
        /// Ten slots, one per custom mask position, start out empty, which means every character
        /// is accepted.
        /// </summary>
        private static string[] CreateEmptyCustomCharDef()
        {
            string[] customCharDef = new string[10];
            for (int i = 0; i < 10; i++)
            {
                customCharDef[i] = string.Empty;
            }
            return customCharDef;
        }

        /// <summary>Constructor </summary>
        /// <param name="odt">object to copy</param>
        public MaskCellType(MaskCellType odt) 
        {
            StringTrim = odt.StringTrim;
            this.negativeRed = odt.negativeRed;
            this.spinButton = odt.spinButton;
            TextOrientation = odt.TextOrientation;
            TextRotationAngle = odt.TextRotationAngle;
            this.spinWrap = odt.spinWrap;
            this.spinIntegerIncrement = odt.spinIntegerIncrement;
            this.spinDecimalIncrement = odt.spinDecimalIncrement;
            BackgroundImage = odt.BackgroundImage;
            AcceptsArrowKeys = odt.AcceptsArrowKeys;
            enumeratedType = odt.enumeratedType;

            if (odt.subEditor is ICloneable)
            {
                subEditor = (ISubEditor)((ICloneable) odt.subEditor).Clone();
                ownsSubEditor = false;
            }
            this.useTouchEditor = odt.useTouchEditor;
            this.customEditController = odt.customEditController;
            this.ReadOnly = odt.ReadOnly;
            this.Static  = odt.Static;
            NullDisplay = odt.NullDisplay;
            overflowChar = odt.overflowChar;
            this.AutoCompleteMode = odt.AutoCompleteMode;
            this.AutoCompleteSource = odt.AutoCompleteSource;
            this.AutoCompleteCustomSource = odt.AutoCompleteCustomSource;
            this.EnableSubEditor = odt.EnableSubEditor;
            this.FocusPosition = odt.FocusPosition;
            m_maskFmtString = odt.m_maskFmtString;
            m_maskFmtString = odt.m_maskFmtString;
            m_maskChar = odt.m_maskChar;

            // A new formatter is built for this copy so the two cell types do not share one.
            formatter = new MaskFormatter(MaskType.PicMask, pFormatReverse(m_maskFmtString));
            formatter.MaskChar = m_maskChar;

            // This is set again after the copy, so the result is always SavesDefaultValue whatever
            // the source held.
            enumeratedType = EnumeratedType.SavesDefaultValue;

            this.m_customCharDef = odt.m_customCharDef;
            formatter.CustomMask += new CustomMaskEventHandler(OnCustomMaskCharacter);
        }

        /// <summary>Constructor</summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected MaskCellType(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Data saved before version 1 stored the mask in escaped form, so it gets one more
            // escaping pass here. The formatter below then applies the usual escaping on top of
            // that result.
            int dataVersion = info.GetInt32("MaskCellType_saveVersion");
            m_maskFmtString = info.GetString("maskFmtString");
            if (dataVersion< 1)
            {
                m_maskFmtString = pFormatReverse(m_maskFmtString);
            }
            m_maskChar = info.GetChar("mmaskChar");

            formatter = new MaskFormatter(MaskType.PicMask, pFormatReverse(m_maskFmtString));
            formatter.MaskChar = m_maskChar;

            enumeratedType = EnumeratedType.SavesDefaultValue;
            // The custom character sets are read only for data saved at version 2 or later; older
            // data starts with ten empty sets.
            if (dataVersion>1)
            {
                this.m_customCharDef = (string[])info.GetValue("customMask",typeof(string[]));
            }
            else
            {
                this.m_customCharDef = CreateEmptyCustomCharDef();
            }
            formatter.CustomMask += new CustomMaskEventHandler(OnCustomMaskCharacter);
        }
        #endregion

        #region Serialization

        /// <summary>GetObjectData </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        
            base.GetObjectData (info, context);
            // This version number and the key names below must match what the deserialization
            // constructor reads, or older and newer saved data will not round-trip.
            info.AddValue ("MaskCellType_saveVersion", saveVersion);// = 2 
            info.AddValue("maskFmtString", m_maskFmtString);
            info.AddValue("mmaskChar", m_maskChar);
            info.AddValue("customMask", this.m_customCharDef);
        }

        #endregion

        /// <summary>Retrieves the value from the editor.</summary>
        public override object GetEditorValue()
        {
            object val = base.GetEditorValue();
            if (val!=null)
            {
                // A value made only of mask characters counts as no input. With MaskChar '_',
                // "___" returns null, while "_1_" is trimmed only for this check and comes back
                // unchanged.
                string nullstr = val.ToString().Trim(m_maskChar.ToString().ToCharArray());
                if (nullstr.Length==0)
                    return null;
            }
            return val;
        }

        #region Properties

        /// <summary>Gets or sets the displayed mask in the current cell.</summary>
        /// <value>string</value>
        [DefaultValue(null),FpDescription("MaskCellType.Mask")]
        public string Mask
        {
            get{
                return m_maskFmtString;
            }
            set
            {
                m_maskFmtString = value;
                if (formatter==null){
                    formatter = new MaskFormatter(MaskType.PicMask, pFormatReverse(m_maskFmtString));
                }
                else
                    formatter.FormatString = pFormatReverse(value);

                // An open editor gets the new formatter at once. The visible text is re-masked
                // only when the editor is shown and holds a non-empty value.
                if (editor != null)
                {
                    editor.Formatter = formatter;
                    if (editor.Value != null)
                    {
                        if (!editor.Visible) return;
                        if (editor.Value is string)
                        {
                            if (editor.Value.ToString().Length == 0) return;
                        }
                        editor.RefreshMaskFormat(editor.Value);
                    }
                }
            }
        }

        /// <summary>Gets or sets the character that is used to represent a single character of input in the displayed mask in the current cell.</summary>
        /// <value>char</value>
        [DefaultValue('_'),FpDescription("MaskCellType.MaskChar")]
        public char MaskChar
        {
            get
            {
                return m_maskChar;
            }
            set
            {
                // '\0' is ignored, so the mask character can never become the null character.
                if (value != '\0')
                {
                    m_maskChar = value;
                    if (formatter == null)
                    {
                        formatter = new MaskFormatter(MaskType.PicMask, pFormatReverse(m_maskFmtString));
                    }
                    formatter.MaskChar = value;
                    // This follows the same rule as Mask: the display is refreshed only for a
                    // visible editor with a non-empty value.
                    if (editor != null)
                    {
                        editor.Formatter = formatter;
                        if (editor.Value != null)
                        {
                            if (!editor.Visible) return;
                            if (editor.Value is string)
                            {
                                if (editor.Value.ToString().Length==0) return;
                            }
                            editor.RefreshMaskFormat(editor.Value);
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>Determines whether a value entered by the user is in the correct format for the <see cref="MaskCellType"/>.</summary>
        /// <param name="value">Object</param>
        /// <returns><b>True</b> if <paramref name="value"/> is valid; otherwise, <b>false</b>.</returns>
        public override bool IsValid(object value)
        {
            // Null and DBNull always count as valid, so a cell may be empty.
            if ((value == null) || (value == DBNull.Value))
            {
                return true;
            }
            string val = Format(value);
            string text = value.ToString();
            if ((val != null) && (val.Length != 0))
            {
                return true;
            }
            // An empty formatted result is still valid if the raw text is empty or made up only of
            // the mask character, for example "___" with MaskChar '_'.
            if (((val != null) && (val.Length == 0)) && ((text.Length == 0) || (string.Compare(text, new string(m_maskChar, text.Length)) == 0)))
            {
                return true;
            }
            return false;
        }
        /// <summary>Converts the underlying MaskCellType data to text.</summary>
        /// <param name="obj">Object</param>
        /// <returns>A string value</returns>
        public override string Format(object obj)
        {
            // Callers never get null from this method; a null base result becomes an empty string.
            string input = base.Format(obj);
            if (input == null)
                 return string.Empty;
            return input;
        }

        /// <summary>Serialize</summary>
        /// <param name="w">XmlTextWriter</param>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // The mask is written only when it is non-empty, so reading it back leaves the default
            // null mask in place.
            if (this.m_maskFmtString!=null && this.m_maskFmtString.Length>0)
                Serializer.SerializeString(m_maskFmtString,"Mask",w);
            
            if (this.m_customCharDef != null && this.m_customCharDef.Length > 0)
            {
                w.WriteStartElement("CustomMaskCharacters");
                // Exactly ten entries are always written, one for each slot, including empty ones.
                // This needs the array to hold at least ten elements.
                for (int i = 0; i < 10; i++)
                {
                    Serializer.SerializeString(this.m_customCharDef[i], "CustomMaskCharacter", w);
                }
                w.WriteEndElement();
            }

            // MaskChar must stay the last element written, because Deserialize finishes on its end
            // element.
            Serializer.SerializeString(m_maskChar.ToString(),"MaskChar",w);
            return true;
        }


         #region CustomMask
        /// <summary>
        /// Gets or sets the allowable custom mask characters for the <b>MaskCellType</b> object. 
        /// This array holds 10 values, one for each inputable character in mask string.
        /// For example if the mask string is "AAAA", then this array holds 0,1,2, and 3 and corresponds to each 'A'.
        /// To set the value place the string in the 3 element, for example: CustomMaskCharacters[3]="78" will allow '7' and '8'. 
        /// Adding a tilde to the front of the the string will allow all characters except the characters in the string. 
        /// </summary>
        /// <value>string[]</value>
        /// <example>
        /// <para>Create a custom CellType object for a specific cell 
        /// (the following code sample requires the following namespaces: <b>FarPoint.Win.Spread</b> and <b>FarPoint.Win.Spread.CellType</b>):</para>
        /// <code lang="CS">
        /// // Reference required assemblies: FarPoint.Win.Spread.dll, FarPoint.Win.Spread.CellType.MaskCellType.dll
        /// // Reference "Using" namespaces:  FarPoint.Win.Spread, FarPoint.Win.Spread.CellType
        /// private void SetCustomMask()
        /// {
        ///     MaskCellType maskCellType2 = new MaskCellType();
        ///     maskCellType2.Mask = "A(AA) LLL";
        ///     maskCellType2.MaskChar = '0';
        ///     maskCellType2.CustomMaskCharacters[0] = "123";   // Name of month cannot contain 1, 2 or 3
        ///     maskCellType2.CustomMaskCharacters[1] = "56789"; // First character of area code cannot be 5 to 9
        ///     ralraNo1.ActiveSheet.Cells[0, 1].CellType = maskCellType2;
        /// }
        /// </code>
        /// </example>
        [FpDescription("MaskCellType.CustomMaskCharacters")]
        public virtual string[] CustomMaskCharacters
        {
               get{
                return this.m_customCharDef;}
               set
            {
                // At most ten values are copied into the existing array, and any extras are
                // ignored. A shorter array changes only the first slots and leaves the rest as
                // they were. The array reference held by this object is not replaced.
                Array.Copy(value,this.m_customCharDef,Math.Min(value.Length,10));
            }
        }
        private bool ShouldSerializeCustomMaskCharacters()
        {
            for (int i = 0; i < 10; i++)
            {
                // This follows the designer naming convention: the sets are persisted only when at
                // least one slot is non-empty.
                if (this.m_customCharDef[i] != null && this.m_customCharDef[i]!= String.Empty)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This event gives user a chance to allow or disallow a custom character to be input.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event that occurred.</param>
        protected virtual void OnCustomMaskCharacter(object sender, CustomMaskEventArgs e)
        {
            // CustomMaskIndex selects one of the ten slots. An empty or null set accepts any
            // character. A set starting with '~' lists forbidden characters: "~12" rejects '1' and
            // '2' and accepts anything else. Any other set lists the only allowed characters: "78"
            // accepts only '7' and '8'.
            string s = this.m_customCharDef[e.CustomMaskIndex];
            bool negate = false;
            if (s == null || s == "")
            {
                e.Valid = true;
                return;
            }
            if (s[0]=='~')
                negate = true;
            // The search starts at index 1, so the leading '~' itself is not treated as a
            // forbidden character.
            if ((negate) && (s.IndexOf(e.InputCharacter, 1) == -1))
            {
                e.Valid = true;
                return;                
            }            
            if ((!negate)&&(s.IndexOf(e.InputCharacter, 0) != -1))
            {
                e.Valid = true;
                return;                
            }            
            e.Valid = false;
            return;
        }
        /// <summary>
        /// The stored mask keeps the text as the user wrote it, and this escaped copy is what the
        /// formatter receives. Each J, K, F and &amp; gets a backslash in front, so "AJ&amp;A" is
        /// passed on as "A\J\&amp;A". Every path that builds or updates the formatter goes through
        /// this method, so the formatter never sees these four letters unescaped. A null mask is
        /// returned unchanged.
        /// </summary>
        private string pFormatReverse(string maskFmtString)
        {
            if (maskFmtString != null)
            {
                maskFmtString = maskFmtString.Replace("J", @"\J");
                maskFmtString = maskFmtString.Replace("K", @"\K");
                maskFmtString = maskFmtString.Replace("F", @"\F");
                maskFmtString = maskFmtString.Replace(@"&", @"\&");
            }
            return maskFmtString;
        }        
        #endregion
        /// <summary>Deserializes</summary>
        /// <param name="r">XmlNodeReader</param>
        public override bool Deserialize (XmlNodeReader r)
        { 
            bool bMask = false;
            bool bCustomCharDef = false;
            StringCollection sc = new StringCollection();
            System.Xml.XmlDocument _xmlDoc = new System.Xml.XmlDocument();
            r.MoveToElement();
            // The whole element is read into a node first, so the base class and this method can
            // each walk it with their own reader. The reader passed in has already moved past the
            // element by that point.
            XmlNode node = _xmlDoc.ReadNode (r);
            // Need to call the base class deserialize, but the reader will have already been advanced
            // Create a node reader from the XMLNode and send that to our base class.
            base.Deserialize (new XmlNodeReader (node));
            // Create a new Node reader and continue on with the remainder of the logic.
            r = new XmlNodeReader (node);
            // A self-closing element carries no mask settings, so the base settings alone apply.
            if (r.IsEmptyElement)
                return true;
            while (r.Read()) 
            {
                switch(r.NodeType)  
            	{
				    case (XmlNodeType.Element):
                        if (r.Name.Equals("Mask"))
                        {
                            this.Mask = Serializer.DeserializeString(r);
                        } 
                        else if (r.Name.Equals("MaskChar"))
                        {
                            bMask = true;
                            string mChar = Serializer.DeserializeString(r);
                            if (mChar != null && mChar.Length > 0)
                            {
                                this.MaskChar = mChar[0];
                            }
                        }
                        else if (r.Name.Equals("CustomMaskCharacters"))
                        {                    
                            // Each CustomMaskCharacters block starts a fresh list. Entries are
                            // taken only while inside the block, and missing values become empty
                            // strings.
                            bCustomCharDef = true;
                            sc.Clear();
                        }
                        else if (bCustomCharDef && r.Name.Equals("CustomMaskCharacter"))
                        {
                            string value = Serializer.DeserializeString(r);
                            if (value == null)
                                value = string.Empty;
                            sc.Add(value);
                        }

                        break;
                    case (XmlNodeType.EndElement):
                        if (bCustomCharDef && r.Name.Equals("CustomMaskCharacters")) 
                        {
                            bCustomCharDef = false;
                        }
                        else if (bMask && r.Name.Equals("MaskChar")) 
                        {
                            // The custom character sets are copied only when the MaskChar end
                            // element closes. This relies on Serialize writing MaskChar last,
                            // after CustomMaskCharacters. If MaskChar is missing, the collected
                            // sets are never applied. The sets go into slots from index 0 upward,
                            // and slots with no saved entry keep their current values.
                            sc.CopyTo(this.m_customCharDef,0);
                            return true;
                        }
                        break;
                }
            }
            return true;
        }

        #region IReuseEditorControl2 Members
        /// <summary>
        /// Determines whether the given control can be reused as the editor.
        /// </summary>
        /// <param name="control">Control</param>
        /// <returns><b>True</b> if the control is a <see cref="GeneralEditor"/>; otherwise, <b>false</b>.</returns>
        public bool IsReusable(Control control)
        {
            return control is GeneralEditor;
        }

        /// <summary>
        /// Gets the editor for editing data contained in the cell.
        /// </summary>
        /// <param name="parent">Parent control.</param>
        /// <param name="appearance">Appearance</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <returns>editor control</returns>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
        #endregion
        /// <summary>
        /// Initializes the editor control.
        /// </summary>
        /// <param name="control">Control</param>
        /// <param name="appearance">Appearance</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }
    }
}
