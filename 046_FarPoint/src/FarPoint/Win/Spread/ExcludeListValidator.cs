/*
 * Rejects an edited cell value when its text matches any entry of a string list, and persists that
 * list through binary serialization and as XML. Validate walks the candidates and records its
 * verdict on the context as well as returning it. Serialize writes a Candidates element with one c
 * child per entry only when the list is non-empty, and Deserialize rebuilds the array from such
 * elements. Clone gives copies their own array, and the nested designer converter describes an
 * instance as a parameterless construction followed by ordinary property assignment.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Drawing;
using FarPoint.Win;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet;
using DataValidator = GrapeCity.Spreadsheet.DataValidator;
using GrapeCity.CalcEngine;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Validates that the value is not in a specified list of values.
    /// </summary>
    [ToolboxBitmap(typeof(RalraNo), "ExcludeListValidator.png"), Serializable, TypeConverter(typeof(ExcludeListValidator.ExcludeListValidatorConverter)), ToolboxItem(false)]
    public class ExcludeListValidator : BaseDataValidator
    {
        /// <summary>
        /// Backing store for Candidates; it can be null until the getter replaces it with an empty
        /// array or after ResetCandidates clears it, so code reading the field directly must allow
        /// for null.
        /// </summary>
        string[] _candidates;
        #region ISerializable members
        private const int _kcurSerializationVersion = 1;
        /// <summary>
        ///     Populates the serialization data of the validator.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ExcludeListValidator_saveVersion", ExcludeListValidator._kcurSerializationVersion);
            // The key string must match the one read in the deserialization constructor exactly,
            // including its spelling.
            info.AddValue("_canditates", _candidates);
        }

        public ExcludeListValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("ExcludeListValidator_saveVersion");
            // Reads the array back under the same key written by GetObjectData; a list that was
            // null when written comes back null.
            this._candidates = (string[])info.GetValue("_canditates", typeof(String[]));
        }
        #region ISerializable members
        /// <summary>
        ///     Writes the validator settings to XML.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // An empty list writes nothing, and a null list counts as empty here because the
            // Candidates getter turns null into an empty array.
            if (this.ShouldSerializeCandidates())
            {
                w.WriteStartElement("Candidates");
                for (int i = 0; i < this._candidates.Length; i++)
                {
                    w.WriteElementString("c", _candidates[i]);
                }
                w.WriteEndElement();
            }
            return true;
        }


        /// <summary>
        ///     Reads the validator settings from XML.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool _readRequired = true;
            bool _candidateElementFound = false;
            bool _cElementFound = false;
            // A self-closing validator element has no children to read, so the existing list is
            // left untouched.
            if (r.IsEmptyElement)
            {
                return true;
            }
            List<string> candidateList = new List<string>();
            // _readRequired is never cleared in this method, so each pass simply advances with
            // Read and the loop ends when Read returns false.
            while (_readRequired ? r.Read() : !(_readRequired = true))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // The Candidates flag scopes which c elements count, so a c element
                        // outside a Candidates element is ignored.
                        if (r.Name.Equals("Candidates"))
                        {
                            _candidateElementFound = true;
                        }
                        else if (_candidateElementFound)
                        {
                            if (r.Name.Equals("c"))
                            {
                                _cElementFound = true;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        // Each text node inside a c element becomes its own entry, and a
                        // self-closing c produces no text node and adds nothing: <c>a</c><c/>
                        // yields {"a"}.
                        if (_cElementFound)
                        {
                            candidateList.Add(r.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (_candidateElementFound && r.Name.Equals("Candidates"))
                        {
                            _candidateElementFound = false;
                        }
                        else if (_cElementFound)
                        {
                            if (r.Name.Equals("c"))
                            {
                                _cElementFound = false;
                            }
                        }
                        break;
                }
            }
            // Replaces any previous list; if no Candidates element was seen, the result is an
            // empty array.
            this._candidates = candidateList.ToArray();
            return true;
        }
        #endregion
        #endregion ISerializable members
        /// <summary>
        /// Gets or sets the list of strings against which to test the user's entry.
        /// </summary>
        [
        FpDescriptionAttribute("pd:ExcludeListValidator_Candidates"),
        ]
        public string[] Candidates
        {
            get
            {
                // Lazily turns a null list into an empty array so callers can read Length without
                // a null check; the setter still accepts null.
                if (this._candidates == null)
                {
                    this._candidates = new string[0];
                }
                return this._candidates;
            }
            set
            {
                this._candidates = value;
            }
        }

        ///<overloads>
        ///<summary>
        ///Constructs a new instance of the <see cref="ExcludeListValidator"/> class.
        ///</summary>
        ///</overloads>
        ///<summary>
        ///Constructs a new instance of the <see cref="ExcludeListValidator"/> class.
        ///</summary>
        public ExcludeListValidator()
        {
        }

        /// <summary>
        /// Returns a value indicating if the edited value is valid.
        /// </summary>
        /// <param name="context">The validation context holding the edited value.</param>
        /// <returns>True if the value is valid; otherwise, false. </returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            // Starts valid, so a null list, an empty list, or a value matching no entry is
            // accepted.
            bool _valid = true;

            if (this._candidates != null)
            {
                foreach (string _candidate in this._candidates)
                {
                    // A null candidate matches only a null edited value.
                    if (_candidate == null && context.EditedValue == null)
                    {
                        _valid = false;
                        break;
                    }
                    // Non-null values are compared by their ToString text with ordinal,
                    // case-sensitive equality: with candidates {"a", "5"}, an edited "A" is valid,
                    // while an edited integer 5 is rejected because its text is "5".
                    if (context.EditedValue != null && _candidate == context.EditedValue.ToString())
                    {
                        _valid = false;
                        break;
                    }
                }
            }
            // The verdict is stored on the context as well as returned, so callers can read
            // either.
            context.valid = _valid;

            return _valid;
        }

        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            ExcludeListValidator ret = base.Clone(targetConditionalObject, originEngine, targetEngine) as ExcludeListValidator;
            // Reading Candidates first turns a null list into an empty array, so the CopyTo on the
            // next line always has a source array; the clone gets its own array holding the same
            // strings.
            ret._candidates = new string[this.Candidates.Length];
            this._candidates.CopyTo(ret.Candidates, 0);
            return ret;
        }



        class ExcludeListValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ExcludeListValidator v = (ExcludeListValidator)value;
                    // isComplete is false, so generated code calls the parameterless constructor
                    // and then sets the list through the Candidates property.
                    return new InstanceDescriptor(
                        v.GetType().GetConstructor(Type.EmptyTypes),
                        null, false);
                }
                // Any other destination type is handled by the base converter.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #region ShouldSerializeMethods
        /// <summary>
        /// Follows the ShouldSerialize naming pattern that component-model property descriptors
        /// look for; an empty or null list counts as the default and is not persisted.
        /// </summary>
        internal bool ShouldSerializeCandidates()
        {
            return this.Candidates.Length != 0;
        }

        internal void ResetCandidates()
        {
            // Clearing to null is enough because the Candidates getter turns null back into an
            // empty array on the next read.
            this._candidates = null;
        }

        #endregion
    }

}
