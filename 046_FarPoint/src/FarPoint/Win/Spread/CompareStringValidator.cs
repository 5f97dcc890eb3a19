/*
 * Checks an edit by turning the edited value into text with the current culture and comparing it
 * with a stored string under one of five operators. The comparison is culture-sensitive and can
 * ignore case. Settings travel two ways: binary serialization writes every field with a version
 * number, while XML serialization writes only settings that differ from their defaults and reads
 * back whichever elements appear. Validate returns its result and also stores it on the context.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Accepts the edited text when it compares with <see cref="CompareString"/> as
    /// <see cref="Operator"/> says (equal, not equal, contains, starts with, ends with). An empty
    /// edit is compared as empty text.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public class CompareStringValidator : BaseDataValidator
    {
        /// <summary>
        /// Version number stored with the binary data; the deserializing constructor reads it back
        /// before the fields.
        /// </summary>
        private const int SaveVersion = 1;

        /// <summary>
        /// These starting values match the DefaultValue attributes and the settings Serialize
        /// leaves out, so an element missing from the XML reads back as the same setting.
        /// </summary>
        private CompareStringValidatorOperator compareOperator = CompareStringValidatorOperator.Equals;
        private string compareString = string.Empty;
        private bool ignoreCase;

        public CompareStringValidator()
        {
        }

        /// <summary>
        /// Assigns through the property setters, so a null compareString is stored as empty text.
        /// </summary>
        public CompareStringValidator(CompareStringValidatorOperator compareOperator, string compareString, bool ignoreCase)
        {
            Operator = compareOperator;
            CompareString = compareString;
            IgnoreCase = ignoreCase;
        }

        public CompareStringValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Each key read here must match the name GetObjectData writes, or GetValue throws for
            // the missing entry.
            int version = info.GetInt32("CompareStringValidator_saveVersion");
            this.compareOperator = (CompareStringValidatorOperator)info.GetValue("_operator", typeof(CompareStringValidatorOperator));
            this.compareString = info.GetString("_compareString");
            this.ignoreCase = info.GetBoolean("_ignoreCase");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data goes first; the keys below are added to the same SerializationInfo.
            base.GetObjectData(info, context);
            info.AddValue("CompareStringValidator_saveVersion", SaveVersion);
            info.AddValue("_operator", this.compareOperator);
            info.AddValue("_compareString", this.compareString);
            info.AddValue("_ignoreCase", this.ignoreCase);
        }

        /// <summary>How the edited text is compared with <see cref="CompareString"/>.</summary>
        [DefaultValue(CompareStringValidatorOperator.Equals)]
        public CompareStringValidatorOperator Operator
        {
            get { return this.compareOperator; }
            set { this.compareOperator = value; }
        }

        /// <summary>The text the edited text is compared with; null is taken as empty.</summary>
        [DefaultValue("")]
        public string CompareString
        {
            get { return this.compareString; }
            set { this.compareString = value ?? string.Empty; }
        }

        /// <summary>Whether letters compare regardless of case.</summary>
        [DefaultValue(false)]
        public bool IgnoreCase
        {
            get { return this.ignoreCase; }
            set { this.ignoreCase = value; }
        }

        protected internal override bool Validate(ValidateActionContext context)
        {
            object edited = context.EditedValue;
            // Null and DBNull become empty text; any other value is formatted with the current
            // culture, so 12.5 becomes "12,5" under a culture that uses a comma for decimals.
            string text = (edited == null || edited == DBNull.Value) ? string.Empty : Convert.ToString(edited, CultureInfo.CurrentCulture);
            StringComparison comparison = this.ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            bool result;
            // Equals and any value outside the enum fall to the default branch.
            switch (this.compareOperator)
            {
                case CompareStringValidatorOperator.NotEquals:
                    result = !string.Equals(text, this.compareString, comparison);
                    break;
                case CompareStringValidatorOperator.Contains:
                    // An empty CompareString is found at index 0 of any text, so Contains accepts
                    // every edit; StartsWith and EndsWith likewise return true, while Equals then
                    // accepts only an empty edit.
                    result = text.IndexOf(this.compareString, comparison) >= 0;
                    break;
                case CompareStringValidatorOperator.StartsWith:
                    result = text.StartsWith(this.compareString, comparison);
                    break;
                case CompareStringValidatorOperator.EndsWith:
                    result = text.EndsWith(this.compareString, comparison);
                    break;
                default:
                    result = string.Equals(text, this.compareString, comparison);
                    break;
            }
            // Stored on the context as well, for code that reads the outcome from there.
            context.valid = result;
            return result;
        }

        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Settings left at their defaults are not written; Deserialize keeps the defaults.
            if (this.compareOperator != CompareStringValidatorOperator.Equals)
                Serializer.SerializeEnum(this.compareOperator, "Operator", w);
            if (this.compareString.Length != 0)
                w.WriteElementString("CompareString", this.compareString);
            if (this.ignoreCase)
                w.WriteElementString("IgnoreCase", XmlConvert.ToString(this.ignoreCase));
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            // An empty element has no children to read, so the defaults stay.
            if (r.IsEmptyElement)
                return true;
            // Holds the name of the most recent start tag, so a text node is assigned to the
            // setting it belongs to.
            string element = null;
            // Reads until the reader has no more nodes, not just up to this validator's end tag.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        element = r.Name;
                        break;
                    case XmlNodeType.Text:
                        if (element == "Operator")
                            this.compareOperator = (CompareStringValidatorOperator)Serializer.DeserializeEnumValue(r.Value, typeof(CompareStringValidatorOperator));
                        else if (element == "CompareString")
                            this.compareString = r.Value;
                        else if (element == "IgnoreCase")
                            this.ignoreCase = XmlConvert.ToBoolean(r.Value.ToLowerInvariant());
                        break;
                    case XmlNodeType.EndElement:
                        // Cleared so that text after a child's end tag is not taken for that
                        // child's value.
                        element = null;
                        break;
                }
            }
            return true;
        }
    }
}
