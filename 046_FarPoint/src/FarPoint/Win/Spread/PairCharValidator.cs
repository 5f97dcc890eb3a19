/*
 * Checks that configurable pairs of delimiter characters in an edited value are balanced and
 * properly nested. PairChar holds one opening and one closing character, where '\0' means unset,
 * and PairCharValidator keeps a list of them. Validate walks the text with a stack: it pushes each
 * character that belongs to a usable pair, pops when the stack top and the current character form
 * a configured pair, and accepts only when the stack ends empty. Both types persist through binary
 * serialization and XML, with the validator writing each PairChar inside a PairChars element;
 * cloning copies every pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Drawing;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Described two char in one character.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PairChar.PairCharConverter))]
    public class PairChar : ICloneable, ISerializable, ISerializeSupport
    {
        private const int CURRENT_SAVE_VERSION = 1;

        #region Serialization & Clone

        #region Serialization

        #region ISerializable
        /// <summary>
        /// Stores both characters, including '\0' for an unset side, whereas the XML form omits
        /// unset sides.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PairChar_saveVersion", CURRENT_SAVE_VERSION);
            info.AddValue("_left", _left);
            info.AddValue("_right", _right);
        }


        public PairChar(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("PairChar_saveVersion");
            _left = (char)info.GetValue("_left", typeof(char));
            _right = (char)info.GetValue("_right", typeof(char));
        }

        #endregion

        #region Serializable

        /// <summary>
        /// An unset '\0' side writes no element, so Deserialize leaves that side at its current
        /// value, which is '\0' on a new instance.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (_left != default(char))
            {
                w.WriteElementString("Left", _left.ToString(CultureInfo.InvariantCulture));
            }
            if (_right != default(char))
            {
                w.WriteElementString("Right", _right.ToString(CultureInfo.InvariantCulture));
            }
            return true;
        }

        public bool Deserialize(XmlNodeReader r)
        {
            bool read = true;
            bool leftNode = false;
            bool rightNode = false;

            if (r.IsEmptyElement)
            {
                return true;
            }

            // Reads to the end of the reader. The leftNode and rightNode flags route each Text
            // node to the matching field.
            while (read ? r.Read() : true)
            {
                read = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Left"))
                        {
                            leftNode = true;
                        }
                        else if (r.Name.Equals("Right"))
                        {
                            rightNode = true;
                        }

                        break;
                    case XmlNodeType.Text:

                        if (leftNode)
                        {
                            // XmlConvert.ToChar accepts exactly one character and throws
                            // FormatException for anything else, such as "ab".
                            _left = XmlConvert.ToChar(r.Value);
                        }
                        else if (rightNode)
                        {
                            _right = XmlConvert.ToChar(r.Value);
                        }

                        break;
                    case XmlNodeType.EndElement:
                        if (leftNode && r.Name.Equals("Left"))
                        {
                            leftNode = false;
                        }
                        else if (rightNode)
                        {
                            if (r.Name.Equals("Right"))
                                rightNode = false;
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        #endregion

        #region TypeConverter

        private class PairCharConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    PairChar v = (PairChar)value!;
                    // A PairChar is described by its two-character constructor with Left and Right
                    // as arguments, so designer code recreates it from a call like new
                    // PairChar('(', ')').
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(v.GetType().GetConstructor(new Type[] { typeof(char), typeof(char) })!, new char[] { v.Left, v.Right }, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion

        #endregion

        #region Constructors...
        /// <summary>
        /// Initializes a new instance of the <see cref="PairChar"/> class.
        /// </summary>
        public PairChar()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PairChar"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public PairChar(char left, char right)
        {
            this._left = left;
            this._right = right;
        } 
        #endregion

        #region fields
        private char _left;
        private char _right;
        #endregion

        #region Properties

        /// <summary>
        /// A pair with either side set to '\0' is skipped by IsPairChar, so a half-filled entry
        /// never marks a character for the stack.
        /// </summary>
        internal bool IsValid
        {
            get { return _left != '\0' && _right != '\0'; }
        }
        /// <summary>
        /// Gets or sets the right.
        /// </summary>
        /// <value>The right.</value>
        public char Right
        {
            get { return this._right; }
            set
            {
                if (value != this._right)
                {
                    this._right = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>The left.</value>
        public char Left
        {
            get { return this._left; }
            set
            {
                if (value != this._left)
                {
                    this._left = value;
                }
            }
        } 
        #endregion

        #region Methods
        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override string ToString()
        {
            // Example: ('(', ')') gives "()", while ('(', '\0') gives "(" because the unset side
            // is trimmed away.
            string s = Convert.ToString(_left, CultureInfo.CurrentCulture) + Convert.ToString(_right, CultureInfo.CurrentCulture);
            return s.Trim('\0');
        }
        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var pair = obj as PairChar;
            if (pair == null)
            {
                return false;
            }
            // Equality needs both characters to match, so ('(', ')') and (')', '(') differ even
            // though GetHashCode, an XOR of the two, gives them the same hash.
            return this._right == pair._right && this._left == pair._left;
        }

        public override int GetHashCode()
        {
            return this._left.GetHashCode() ^ this._right.GetHashCode();
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Returns a new PairChar, so later edits to the copy leave this one unchanged.
            return new PairChar(Left, Right);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Pair char validator
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(RalraNo), "PairCharValidator.png")]
    [TypeConverter(typeof(PairCharValidator.PairCharValidatorConverter))]
    [ToolboxItem(false)]
    public class PairCharValidator : BaseDataValidator
    {
        /// <summary>
        /// Created on first access through PairChars and replaced by Deserialize. It can be null
        /// until then, and ClearPairChars sets it back to null.
        /// </summary>
        private List<PairChar> _pairChars;
        private const int CURRENT_SAVE_VERSION = 1;

        #region Serialization & Clone

        #region Serialization

        #region ISerializable
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PairCharValidator_saveVersion", CURRENT_SAVE_VERSION);
            // The list is stored as a whole, and each PairChar inside it goes through its own
            // GetObjectData.
            info.AddValue("_pairChars", _pairChars);
        }


        public PairCharValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("PairCharValidator_saveVersion");
            _pairChars = (List<PairChar>)info.GetValue("_pairChars", typeof(List<PairChar>));
        }
        #endregion

        #region Serializable

        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            //PairChars
            if (ShouldSerializePairChars())
            {
                // Written only when the list has entries; each entry is written as a PairChar
                // element through the serializer helper.
                w.WriteStartElement("PairChars");
                for (int i = 0; i < _pairChars.Count; i++)
                {
                    Serializer.SerializeObject(_pairChars[i], "PairChar", w, Assembly.GetExecutingAssembly());
                }
                w.WriteEndElement();
            }
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool read = true;
            bool pairCharsNode = false;
            object obj = null;

            if (r.IsEmptyElement)
            {
                return true;
            }

            // A non-empty element resets the list before reading, so any pairs already held are
            // dropped and only those in the XML remain.
            _pairChars = new List<PairChar>();

            // PairChar elements are taken only while inside PairChars, and one outside it is
            // ignored. After each one, read is cleared so the next pass examines the node the
            // helper left the reader on.
            while (read ? r.Read() : true)
            {
                read = true;
                XmlNodeType nType = r.NodeType;
                switch (nType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("PairChars"))
                        {
                            pairCharsNode = true;
                        }
                        else if (pairCharsNode)
                        {
                            if (r.Name.Equals("PairChar"))
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(PairChar));
                                // A null result adds nothing to the list.
                                if (obj != null)
                                {
                                    _pairChars.Add((PairChar)obj);
                                }
                                read = false;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    case XmlNodeType.EndElement:
                        if (pairCharsNode)
                        {
                            if (r.Name.Equals("PairChars"))
                            {
                                pairCharsNode = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        #endregion

        #endregion

        #region TypeConverter
        private class PairCharValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    PairCharValidator v = (PairCharValidator)value!;
                    // isComplete is false, so the designer builds the validator with new() and
                    // fills PairChars as content, as the property's
                    // DesignerSerializationVisibility.Content asks.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(v.GetType().GetConstructor(Type.EmptyTypes)!, null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets the pair character collection.
        /// </summary>
        /// <value>The pair chars.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("pd:PairCharValidator_PairChars")]
        public List<PairChar> PairChars
        {
            // Never returns null: a missing list is created on demand, which also undoes
            // ClearPairChars.
            get
            {
                if (_pairChars == null)
                {
                    _pairChars = new List<PairChar>();
                }
                return this._pairChars;
            }
        }

        #endregion

        public PairCharValidator()
        {
        }

        #region Methods

        /// <summary>
        /// Validates the cell value.
        /// </summary>
        /// <param name="context">The <see cref="ValidateActionContext"/>.</param>
        /// <returns><c>true</c> if value was valid; otherwise, <c>false</c>. </returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            bool result = false;
            // A null edited value is always valid, since this validator has no NullIsValid
            // setting.
            if (context.EditedValue == null)
            {
                result = true;
                context.valid = result;
                return result;
            }
            // Example with pairs ('(', ')') and ('[', ']'): "a(b[c])" pushes '(' and '[', then ']'
            // pops '[' and ')' pops '(', so the stack ends empty and the value is valid. For "(]",
            // the ']' does not pair with '(' and is pushed too, so the value fails.
            Stack<char> pairCharStack = new Stack<char>();
            // Non-null values are checked through their ToString form, so a number or any other
            // object is scanned as its text.
            string value = context.EditedValue.ToString();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (IsPairChar(c))
                {
                    if (pairCharStack.Count == 0)
                    {
                        pairCharStack.Push(c);
                    }
                    else
                    {
                        Char top = pairCharStack.Peek();
                        // Only the stack top as left and the current character as right can match,
                        // so with pairs () and [] the text ")(" leaves two entries and fails. A
                        // pair whose two sides are the same character, such as a quote mark, pops
                        // on its second occurrence, so "\"a\"" balances.
                        if (IsPair(top, c))
                        {
                            pairCharStack.Pop();
                        }
                        else
                        {
                            pairCharStack.Push(c);
                        }
                    }
                }
            }
            // Empty text, text with no configured characters and an empty pair list all leave the
            // stack empty, so they pass.
            result = pairCharStack.Count == 0;
            context.valid = result;
            return result;
        }

        /// <summary>
        /// Returns true when c is either side of any pair that has both sides set; pairs that fail
        /// IsValid are skipped.
        /// </summary>
        private bool IsPairChar(char c)
        {
            if (PairChars == null)
            {
                return false;
            }
            for (int i = 0; i < PairChars.Count; i++)
            {
                if (PairChars[i].IsValid)
                {
                    if (PairChars[i].Left == c || PairChars[i].Right == c)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the ordered pair (left, right) against every entry, so direction matters and
        /// (')', '(') does not match the pair ('(', ')').
        /// </summary>
        private bool IsPair(char left, char right)
        {
            if (PairChars == null)
            {
                return false;
            }
            for (int i = 0; i < PairChars.Count; i++)
            {
                if (PairChars[i].Left == left && PairChars[i].Right == right)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Appends a fresh copy of each pair to the clone's list, so the two validators do not
        /// share PairChar instances and editing a pair on one leaves the other unchanged.
        /// </summary>
        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            var validator = base.Clone(targetConditionalObject, originEngine, targetEngine) as PairCharValidator;
            foreach (var pairChar in PairChars)
            {
                validator.PairChars.Add(pairChar.Clone() as PairChar);
            }
            return validator;
        }

        /// <summary>
        /// Serialize writes the PairChars element only when this returns true. Reading PairChars
        /// here also creates an empty list if none exists.
        /// </summary>
        internal bool ShouldSerializePairChars()
        {
            return PairChars.Count != 0;
        }

        /// <summary>
        /// Drops the list; the next PairChars access creates a new empty one.
        /// </summary>
        internal void ClearPairChars()
        {
            _pairChars = null;
        }
    }
}
