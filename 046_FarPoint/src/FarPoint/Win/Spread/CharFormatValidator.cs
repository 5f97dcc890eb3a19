/*
 * Checks an edited cell value character by character against a set of allowed Unicode categories.
 * The set is the only state, and it can be saved and restored in two ways: binary serialization
 * through SerializationInfo, and XML through Serialize and Deserialize. Validate turns the edited
 * value into text, looks up each character's category in the set, and stores the outcome on the
 * context.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Accepts the edited text only when every character is of one of the Unicode categories in
    /// <see cref="AllowedCategories"/>. No categories accept any text; an empty edit is valid.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public class CharFormatValidator : BaseDataValidator
    {
        private const int SaveVersion = 1;

        private UnicodeCategory[] allowedCategories = new UnicodeCategory[0];

        public CharFormatValidator()
        {
        }

        public CharFormatValidator(params UnicodeCategory[] allowedCategories)
        {
            AllowedCategories = allowedCategories;
        }

        public CharFormatValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("CharFormatValidator_saveVersion");
            this.allowedCategories = (UnicodeCategory[])info.GetValue("_allowedCategories", typeof(UnicodeCategory[]));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CharFormatValidator_saveVersion", SaveVersion);
            info.AddValue("_allowedCategories", this.allowedCategories);
        }

        /// <summary>The Unicode categories the characters of the text may be of; null is taken as none.</summary>
        public UnicodeCategory[] AllowedCategories
        {
            get { return this.allowedCategories; }
            set { this.allowedCategories = value ?? new UnicodeCategory[0]; }
        }

        protected internal override bool Validate(ValidateActionContext context)
        {
            object edited = context.EditedValue;
            // A null or DBNull value becomes empty text, so the loop below never runs and the
            // result stays true.
            string text = (edited == null || edited == DBNull.Value) ? string.Empty : Convert.ToString(edited, CultureInfo.CurrentCulture);
            bool result = true;
            // With no categories the check is skipped and any text passes. For example, with
            // {DecimalDigitNumber}, the text "12a" fails at 'a' (LowercaseLetter), because IndexOf
            // returns -1.
            if (this.allowedCategories.Length != 0)
            {
                foreach (char c in text)
                {
                    if (Array.IndexOf(this.allowedCategories, char.GetUnicodeCategory(c)) < 0)
                    {
                        result = false;
                        break;
                    }
                }
            }
            // The result is written to the context as well as returned.
            context.valid = result;
            return result;
        }

        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Each category is written as its enum name in its own AllowedCategory element, the
            // form Deserialize parses back with Enum.Parse.
            foreach (UnicodeCategory category in this.allowedCategories)
                w.WriteElementString("AllowedCategory", category.ToString());
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            // An empty element keeps the categories that were already set.
            if (r.IsEmptyElement)
                return true;
            var categories = new System.Collections.Generic.List<UnicodeCategory>();
            string element = null;
            // Reads to the end of the reader, parsing only text inside AllowedCategory elements. A
            // name that is not a UnicodeCategory makes Enum.Parse throw.
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                    element = r.Name;
                else if (r.NodeType == XmlNodeType.Text && element == "AllowedCategory")
                    categories.Add((UnicodeCategory)Enum.Parse(typeof(UnicodeCategory), r.Value));
                else if (r.NodeType == XmlNodeType.EndElement)
                    element = null;
            }
            // Replaces the whole set, so categories set before are dropped.
            this.allowedCategories = categories.ToArray();
            return true;
        }
    }
}
