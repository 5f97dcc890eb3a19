/*
 * Checks that the text of a cell edit can be written in a chosen encoding, and saves that encoding
 * name through binary serialization and XML. Validate turns the edited value into text, with null
 * and DBNull becoming empty, and tries to encode it. A character the encoding cannot represent
 * counts as failure, and the result is also stored on the context. A null or empty name falls back
 * to "us-ascii", and the XML form writes the name only when it differs from that default.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Accepts the edited text only when every character can be written in the encoding named by
    /// <see cref="EncodingName"/>. An empty edit is valid.
    /// </summary>
    [Serializable, ToolboxItem(false)]
    public class EncodingValidator : BaseDataValidator
    {
        private const int SaveVersion = 1;
        private const string DefaultEncodingName = "us-ascii";

        private string encodingName = DefaultEncodingName;

        public EncodingValidator()
        {
        }

        public EncodingValidator(string encodingName)
        {
            EncodingName = encodingName;
        }

        public EncodingValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("EncodingValidator_saveVersion");
            // The field is read directly, so the setter's fallback for an empty name is not
            // applied here.
            this.encodingName = info.GetString("_encodingName");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("EncodingValidator_saveVersion", SaveVersion);
            info.AddValue("_encodingName", this.encodingName);
        }

        /// <summary>The web name of the encoding the text must fit (as <see cref="Encoding.GetEncoding(string)"/> takes it).</summary>
        [DefaultValue(DefaultEncodingName)]
        public string EncodingName
        {
            get { return this.encodingName; }
            set { this.encodingName = string.IsNullOrEmpty(value) ? DefaultEncodingName : value; }
        }

        protected internal override bool Validate(ValidateActionContext context)
        {
            object edited = context.EditedValue;
            string text = (edited == null || edited == DBNull.Value) ? string.Empty : Convert.ToString(edited, CultureInfo.CurrentCulture);
            // ExceptionFallback makes GetByteCount throw on the first unmappable character instead
            // of substituting one; for example, "abc" passes under us-ascii but "é" throws.
            Encoding encoding = Encoding.GetEncoding(this.encodingName, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            bool result = true;
            try
            {
                encoding.GetByteCount(text);
            }
            catch (EncoderFallbackException)
            {
                result = false;
            }
            // The result goes to the context as well as the return value, so the caller can read
            // it either way.
            context.valid = result;
            return result;
        }

        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // With the default omitted, reading the XML back leaves whatever name the object
            // already holds.
            if (this.encodingName != DefaultEncodingName)
                w.WriteElementString("EncodingName", this.encodingName);
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            if (r.IsEmptyElement)
                return true;
            string element = null;
            // Remembers the last opened element, and text read inside an EncodingName element
            // replaces the name as written.
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                    element = r.Name;
                else if (r.NodeType == XmlNodeType.Text && element == "EncodingName")
                    this.encodingName = r.Value;
                else if (r.NodeType == XmlNodeType.EndElement)
                    element = null;
            }
            return true;
        }
    }
}
