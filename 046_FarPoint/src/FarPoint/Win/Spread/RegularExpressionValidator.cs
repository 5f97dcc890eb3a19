/*
 * Checks edited cell text against a regular expression held in one field, which the Expression
 * property, binary serialization and XML serialization all read and write. Validate turns the
 * edited value into text with the current culture, matches it, and stores the outcome in the
 * context as well as returning it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Accepts the edited text when it matches <see cref="Expression"/>. An empty expression
    /// accepts any text; an empty edit is matched as empty text.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public class RegularExpressionValidator : BaseDataValidator
    {
        private const int SaveVersion = 1;

        private string expression = string.Empty;

        public RegularExpressionValidator()
        {
        }

        public RegularExpressionValidator(string expression)
        {
            Expression = expression;
        }

        public RegularExpressionValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("RegularExpressionValidator_saveVersion");
            this.expression = info.GetString("_expression");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The version is saved under the same key the serialization constructor reads back.
            info.AddValue("RegularExpressionValidator_saveVersion", SaveVersion);
            info.AddValue("_expression", this.expression);
        }

        /// <summary>The regular expression the edited text must match; null is taken as empty.</summary>
        [DefaultValue("")]
        public string Expression
        {
            get { return this.expression; }
            set { this.expression = value ?? string.Empty; }
        }

        protected internal override bool Validate(ValidateActionContext context)
        {
            object edited = context.EditedValue;
            // Null and DBNull both become empty text, so with pattern ^\d+$ an empty edit fails.
            string text = (edited == null || edited == DBNull.Value) ? string.Empty : Convert.ToString(edited, CultureInfo.CurrentCulture);
            // Regex.IsMatch finds a match anywhere in the text unless the pattern is anchored:
            // "abc1" passes the pattern \d.
            bool result = this.expression.Length == 0 || Regex.IsMatch(text, this.expression);
            context.valid = result;
            return result;
        }

        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // An empty pattern writes no element, so reading it back leaves the field at its
            // current value, which is empty on a new instance.
            if (this.expression.Length != 0)
                w.WriteElementString("Expression", this.expression);
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            // An empty element has no children, so there is no Expression to read.
            if (r.IsEmptyElement)
                return true;
            string element = null;
            // Tracks the name of the element last opened, so only text directly inside an
            // Expression element sets the pattern.
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                    element = r.Name;
                else if (r.NodeType == XmlNodeType.Text && element == "Expression")
                    this.expression = r.Value;
                else if (r.NodeType == XmlNodeType.EndElement)
                    element = null;
            }
            return true;
        }
    }
}
