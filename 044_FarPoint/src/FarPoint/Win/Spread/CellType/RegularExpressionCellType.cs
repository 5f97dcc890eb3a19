/*
 * Accepts only text in which a regular expression finds a non-empty match. Format returns the text
 * or null, and IsValid counts a value as valid when Format gives non-null. The pattern string and
 * its compiled Regex are kept in step by the RegularExpression setter and the serialization
 * constructor. A pattern that fails to compile leaves the Regex null, and then every non-null
 * value formats to null. Settings are saved with binary or XML serialization after the base class
 * data, and only GeneralEditor controls are reused for editing.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml;
namespace FarPoint.Win.Spread.CellType
{
    [Serializable]
    [FpDescription("RegularExpressionCellType")]
    public class RegularExpressionCellType : EditBaseCellType, ISerializable, IReuseEditorControl2, IReuseEditorControl
    {
        // Methods
        public override object Clone()
        {
            // When base.Clone hands back this very instance, it is returned unchanged. Otherwise
            // the copy gets its own clone of the background picture.
            RegularExpressionCellType obj = (RegularExpressionCellType)base.Clone();

            if (obj == this) return this;

            if (BackgroundImage != null)
                obj.BackgroundImage = (Picture)BackgroundImage.Clone();

            return obj;
        }

        // Fields
        private const int CURRENT_SERIALIZATION_VERSION = 0;
        /// <summary>
        /// Compiled form of sRe. It is null when the pattern fails to compile, and Format then
        /// rejects every value.
        /// </summary>
        private Regex re;
        /// <summary>
        /// Default pattern. Format treats a match of length zero as no match, so text must be one
        /// or more digits.
        /// </summary>
        private string sRe = @"^\d*$";

        public RegularExpressionCellType()
        {
            re = new Regex(sRe);
        }

        /// <summary>
        /// Loads the pattern after the base class data and compiles it. A pattern that is null or
        /// fails to compile sets re to null instead of throwing.
        /// </summary>
        protected RegularExpressionCellType(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            int saveVersion = info.GetInt32(String.Intern("RegularExpressionCellType_saveVersion"));

            sRe = info.GetString(String.Intern("regEx"));

            try
            {
                re = new Regex(sRe);
            }
            catch
            {
                re = null;
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base class data is written first, in the same order the serialization
            // constructor reads it back.
            base.GetObjectData(info, context);

            info.AddValue(String.Intern("RegularExpressionCellType_saveVersion"), CURRENT_SERIALIZATION_VERSION);

            info.AddValue(String.Intern("regEx"), sRe);
        }

        /// <summary>
        /// Null returns NullDisplay when it has text, and otherwise null. Other values are
        /// unwrapped from rich values, and calculation errors become their error text before
        /// matching. The text is returned only when the match is non-empty. Any part of the text
        /// may match, so with the pattern "\d" the text "a1b" is accepted. Matching uses default
        /// options, so it is case sensitive.
        /// </summary>
        public override string Format(object obj)
        {
            if (obj == null)
            {
                if ((NullDisplay != null) && (NullDisplay.Length > 0))
                    return NullDisplay;
            }
            else
            {
                GrapeCity.CalcEngine.IRichValue iRichValue = obj as GrapeCity.CalcEngine.IRichValue;

                if (iRichValue != null)
                    obj = GrapeCity.CalcEngine.Extensions.GetValue((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)iRichValue, null, false);

                if (obj is GrapeCity.CalcEngine.CalcError)
                {
                    var error = (GrapeCity.CalcEngine.CalcError)obj;
                    obj = GrapeCity.CalcEngine.FormulaEngine.UnparseError(error);
                }

                if ((obj.ToString().Length > 0))
                {
                    // return it if it matches the pattern
                    try
                    {
                        if (re != null)
                        {
                            Match match = re.Match(obj.ToString());

                            if (match.Value.ToString().Length > 0)
                            {
                                return obj.ToString();
                            }
                            else
                                return null;	// return null
                        }
                        else
                            return null;	// return null
                    }
                    catch
                    {
                        // if the value can't be formatted without an exception then return null
                        return null;
                    }
                }
            }
            return null;	// return null
        }

        /// <summary>
        /// Returns the text unchanged, without checking it against the pattern. Empty text returns
        /// null.
        /// </summary>
        public override object Parse(string s)
        {
            if (s == null || s.Length == 0)
                return null;

            return s;
        }

        /// <summary>Regular expressions are case sensitive.</summary>
        [FpDescription("RegularExpressionCellType.RegularExpression"), DefaultValue(null)]
        public string RegularExpression
        {
            get
            {
                return sRe;
            }
            set
            {
                // The pattern is recompiled only when it actually changes. An invalid pattern is
                // still stored in sRe, and so still serialized, while re becomes null.
                if (!string.Equals(sRe, value))
                {
                    sRe = value;
                    try
                    {
                        re = new Regex(sRe);
                    }
                    catch
                    {
                        re = null;
                    }
                }
            }
        }

        /// <summary>
        ///    Gets a value indicating whether the specified value is considered a valid
        ///    value by the control type.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return true;
            }
            // Empty text, text with no match, or a pattern that failed to compile all make Format
            // return null, so such values are invalid.
            if (Format(value) != null)
                return true;
            else
                return false;
        }

        public override void SetEditorValue(object value)
        {
            // Nothing happens until an editor control exists.
            if (editorControl == null)
                return;

            if (value == null || value == DBNull.Value)
            {
                ((Control)editorControl).Text = null;
            }

            ((Control)editorControl).Text = Format(value);
        }

        /// <summary>
        /// The pattern is written only when it is non-empty. When it is omitted, Deserialize leaves
        /// the instance with the pattern it already had.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);

            if (sRe != null && sRe.Length > 0)
            {
                Serializer.SerializeString(sRe, "RegularExpression", w);
            }

            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            bool bRE = false;
            // The base class reads its own settings first. The loop then looks for the pattern
            // element and returns at its closing tag. An empty pattern element is skipped and
            // leaves the pattern unchanged.
            base.Deserialize(r);
            if (!r.IsEmptyElement)
            {
                do
                {
                    if (!r.Read())
                        break;
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (r.Name.Equals("RegularExpression"))
                            {
                                if (!r.IsEmptyElement)
                                {
                                    bRE = true;
                                    RegularExpression = Serializer.DeserializeString(r);
                                }
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (bRE && r.Name.Equals("RegularExpression"))
                            {
                                bRE = false;
                                return true;
                            }
                            break;
                    }
                }
                while (true);
            }
            return true;
        }

        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        /// <summary>
        /// Only a GeneralEditor already in use can be reused for this cell type.
        /// </summary>
        public bool IsReusable(Control control)
        {
            return control is GeneralEditor;
        }

        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return this.GetReusableEditorControl(this, parent, appearance, zoomFactor);
        }
    }
}
