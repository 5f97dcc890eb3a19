/*
 * Accepts an edited cell value only when its text matches an entry of a string list, and persists
 * that list through binary serialization and as XML. Validate searches the candidates and records
 * its verdict on the context as well as returning it. Serialize emits a Candidates element with
 * one c child per entry when the list is non-empty, and Deserialize rebuilds the array from such
 * elements while keeping empty entries. Clone gives copies their own array, and the designer
 * converter describes a parameterless construction followed by property assignment.
 */
using FarPoint.Win;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Validates the value against a specified list of values.
    /// </summary>
    [Serializable, ToolboxBitmap(typeof(RalraNo), "IncludeListValidator.png"), ToolboxItem(false), TypeConverter(typeof(IncludeListValidator.IncludeListValidatorConverter))]
    public class IncludeListValidator : BaseDataValidator
    {
        /// <summary>
        /// Backing store for Candidates; it can be null until the getter substitutes an empty
        /// array, which is why Validate checks it for null.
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
            info.AddValue("IncludeListValidator_saveVersion", IncludeListValidator._kcurSerializationVersion);
            // The key must match, spelling included, the one read back in the deserialization
            // constructor.
            info.AddValue("_canditates", _candidates);
        }

        public IncludeListValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("IncludeListValidator_saveVersion");
            // A list that was null when written is restored as null.
            this._candidates = (string[])info.GetValue("_canditates", typeof(String[]));
        }
        #region ISerializable members
        /// <summary>
        ///     Writes the validator settings to XML.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // An empty list is not written; the getter maps null to empty, so null behaves the
            // same.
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
            // A self-closing validator element carries no list, so the current one is kept.
            if (r.IsEmptyElement)
            {
                return true;
            }
            List<string> candidateList = new List<string>();
            // _readRequired stays true in this method, so the loop reads node by node until Read
            // returns false.
            while (_readRequired ? r.Read() : !(_readRequired = true))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Candidates"))
                        {
                            _candidateElementFound = true;
                        }
                        else if (_candidateElementFound)
                        {
                            if (r.Name.Equals("c"))
                            {
                                // A placeholder entry is added as soon as a c element opens, so a
                                // self-closing <c/> still yields an empty string; such an element
                                // gets no EndElement, which is why the flag is set only for
                                // non-empty elements.
                                candidateList.Add(string.Empty);
                                _cElementFound = !r.IsEmptyElement;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        if (_cElementFound)
                        {
                            // Appends to the newest entry instead of adding one, so text split
                            // over several text nodes forms a single candidate: <c>ab</c><c/>
                            // yields {"ab", ""}.
                            candidateList[candidateList.Count - 1] += r.Value;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Closing Candidates ends the scope, so c elements after it are ignored.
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
            // Replaces any previous list; with no Candidates element the result is an empty array.
            this._candidates = candidateList.ToArray();
            return true;
        }
        #endregion
        #endregion ISerializable members
        /// <summary>
        /// Gets or sets the list of strings against which to test the user's entry.
        /// </summary>
        [
        FpDescriptionAttribute("pd:IncludeListValidator_Candidates"),
        ]
        public string[] Candidates
        {
            get
            {
                // Lazily substitutes an empty array for null so callers can read Length safely;
                // the setter still accepts null.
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

        ///<summary>
        ///Constructs a new instance of the <see cref="IncludeListValidator"/> class.
        ///</summary>
        public IncludeListValidator()
        {
        }

        /// <summary>
        /// Returns a value indicating if the edited value is valid.
        /// </summary>
        /// <param name="context">The validation context holding the edited value.</param>
        /// <returns>True if the value is valid; otherwise, false. </returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            // Starts invalid, so a null or empty list rejects every value.
            bool _valid = false;

            if (this._candidates != null)
            {
                foreach (string _candidate in this._candidates)
                {
                    // A null candidate accepts only a null edited value.
                    if (_candidate == null && context.EditedValue == null)
                    {
                        _valid = true;
                        break;
                    }
                    // Matching uses the value's ToString text with ordinal, case-sensitive
                    // equality: with {"Yes", "No"}, "No" passes and "yes" fails, and a boolean
                    // true gives "True", which does not match "true".
                    if (context.EditedValue != null && _candidate == context.EditedValue.ToString())
                    {
                        _valid = true;
                        break;
                    }
                }
            }
            // The verdict is recorded on the context as well as returned.
            context.valid = _valid;

            return _valid;
        }
        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            IncludeListValidator ret = base.Clone(targetConditionalObject, originEngine, targetEngine) as IncludeListValidator;
            // Reading Candidates first replaces a null list with an empty array, so the following
            // CopyTo has a source; the clone gets its own array of the same strings.
            ret._candidates = new string[this.Candidates.Length];
            this._candidates.CopyTo(ret.Candidates, 0);
            return ret;
        }


        class IncludeListValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    IncludeListValidator v = (IncludeListValidator)value;
                    // isComplete is false, so generated code calls the parameterless constructor
                    // and assigns the list through the property afterwards.
                    return new InstanceDescriptor(
                        v.GetType().GetConstructor(Type.EmptyTypes),
                        null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #region ShouldSerializeMethods
        internal bool ShouldSerializeCandidates()
        {
            // An empty or null list is treated as the default and not persisted.
            return this.Candidates.Length != 0;
        }

        internal void ResetCandidates()
        {
            // Null is a valid reset state because the getter turns it back into an empty array.
            this._candidates = null;
        }

        #endregion
    }

}
