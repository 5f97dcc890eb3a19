/*
 * Validates and displays cell values against a regular expression. The pattern text is kept in
 * regEx and compiled into regex by the constructor, the serialization constructor and the
 * RegularExpression property, and a failed compile leaves regex null. Format returns the value's
 * text only when the compiled pattern finds a non-empty match in it. IsValid and SetEditorValue
 * both rely on that result, so a null from Format means the value is rejected. The pattern is
 * saved in binary serialization under the "regEx" key and in XML as a RegularExpression element,
 * and editing reuses a GeneralEditor obtained through the base cell type.
 */
namespace FarPoint.Win.Spread.CellType
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Resources;
    using System.Windows.Forms;
    using Appearance = FarPoint.Win.Spread.Appearance;
    using System.Windows.Forms.Design;
    using System.Xml;
    using System.Runtime.Serialization;
    using System.Runtime.Versioning;
    using System.Text.RegularExpressions;

	using GrapeCity.CalcEngine;

    [Serializable]
    [FpDescription("RegularExpressionCellType")]
    public class RegularExpressionCellType : EditBaseCellType, ISerializable, IReuseEditorControl2, IReuseEditorControl
	{
		/// <summary>
		/// Clones the cell type.
		/// </summary>
		/// <returns>The cell type's clone.</returns>
		public override object Clone()
		{
            // When the base clone returns this same instance, nothing is copied and this is
            // returned as is. Otherwise the clone gets the Picture returned by
            // BackgroundImage.Clone in place of the source's image object.
            RegularExpressionCellType t = (RegularExpressionCellType)base.Clone();
            if (t == this) return this;
            if (this.BackgroundImage != null)
            { 
				t.BackgroundImage = (Picture)this.BackgroundImage.Clone();
			}
            return t;
		}

        #region C

        #region c

		/// <summary>
		/// Written under the key "RegularExpressionCellType_saveVersion" by GetObjectData and read
		/// back by the serialization constructor.
		/// </summary>
		const int REGEXPCELLTYPESAVEVERSION = 0;
		/// <summary>
		/// Compiled form of regEx. It is null whenever the pattern text could not be compiled, and
		/// then Format rejects every non-empty value.
		/// </summary>
		private Regex regex = null;

        /// <summary>
        /// The default pattern accepts only strings made entirely of digits: "123" matches, while
        /// "12a" does not.
        /// </summary>
        private string regEx = @"^\d*$";
        public RegularExpressionCellType()
            : base()
        {
            this.regex = new Regex(this.regEx);
        }
        #endregion

        #region serialization constructor
        protected RegularExpressionCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys read here must match those written in GetObjectData.
            int saveVersion = info.GetInt32("RegularExpressionCellType_saveVersion");
            this.regEx = info.GetString("regEx");
            // An invalid stored pattern does not stop deserialization; the text stays in regEx and
            // regex becomes null.
            try
            {
                this.regex = new Regex(this.regEx);
            }
            catch
            {
                this.regex = null;
            }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true), System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RegularExpressionCellType_saveVersion", REGEXPCELLTYPESAVEVERSION);
            info.AddValue("regEx", this.regEx);
        }
        #endregion

        #region C
        [ResourceExposure(ResourceScope.None)]
        [ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
        public override string Format(object obj)
        {
            // A null value shows NullDisplay when that is non-empty, and otherwise falls through
            // to null.
            if (obj == null)
            {
                if (this.NullDisplay != null && this.NullDisplay.Length > 0)
                {
                    return this.NullDisplay;
                }
            }
            else
            {
                // Rich values are unwrapped and calc errors are turned into their error text
                // before matching, so an error value is judged by that text.
                if(obj is IRichValue ir)
                    obj = ir.GetObject(null, false);
                if (obj is CalcError)
                {
                    CalcError err = (CalcError)obj;
                    obj = GrapeCity.CalcEngine.FormulaEngine.UnparseError(err);
                }
                // An empty string is never matched and ends as null, so IsValid rejects "".
                if (obj.ToString().Length > 0)
                {
                    try
                    {
                        if (this.regex != null)
                        {
                            Match m = regex.Match(obj.ToString());
                            // A zero-length match counts as failure. With pattern ^\d*$, the input
                            // "abc" yields an empty Match.Value and Format returns null, while
                            // "42" yields "42" and the original text is returned.
                            if (m.Value.ToString().Length > 0)
                            {
                                return obj.ToString();
                            }
                            return null;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch
                    {
                        // Any exception raised while matching is treated as a non-match.
                        return null;
                    }
                }
            }
            return null;
        }

        #endregion 

        public override object Parse(string s)
        {
            // Null or empty editor text parses to null; any other text is stored as the string
            // itself, without checking the pattern.
            if (s == null || s.Length == 0)
            {
                return null;
            }

            return s;
        }

        #region P

        #region RegularExpression
        [DefaultValue(null)]
        [FpDescription("RegularExpressionCellType.RegularExpression")]
        public string RegularExpression
        {
            get
            {
                return this.regEx;
            }
            set
            {
                // The pattern is recompiled only when its text changes, so assigning the same
                // string again keeps the current regex.
                if (!string.Equals(this.regEx, value))
                {
                    this.regEx = value;
                    // A malformed pattern, or null, makes the Regex constructor throw; regEx still
                    // keeps the assigned text and regex becomes null.
                    try
                    {
                        this.regex = new Regex(this.regEx);
                    }
                    catch
                    {
                        this.regex = null;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region i

        /// <summary>
        /// Checks the specified value to see if it is valid for this cell type.
        /// </summary>
        [ResourceExposure(ResourceScope.None)]
        [ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
        public override bool IsValid(object value)
        {
            // Null and DBNull are always valid; any other value is valid exactly when Format
            // returns non-null for it.
            if (value == null || value == DBNull.Value)
            {
                return true;
            }

            string s = this.Format(value);
            if (s != null)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region s
        /// <summary>
        /// Sets the value of the editor.
        /// </summary>
        /// <param name="value">The value to set.</param>
        [ResourceExposure(ResourceScope.None)]
        [ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
        public override void SetEditorValue(object value)
        {
			if (base.editor == null)
			{
				return;
			}

            if (value == null || value == DBNull.Value)
            {
                base.editor.Text = null;
            }

			// Format decides the text, so a value that fails the pattern shows as null text, and a
			// null value shows NullDisplay when it is set.
			base.editor.Text = this.Format(value);
		}
		#endregion

        #region S
        /// <summary>
        /// Serializes this cell type for binding purposes.
        /// </summary>
        /// <param name="w">The XML writer to save the information to.</param>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Null or empty patterns are not written, so when loading, the element is absent and
            // the instance keeps the pattern it already has.
            if ((this.regEx != null) && (this.regEx.Length > 0))
            {
                Serializer.SerializeString(this.regEx, "RegularExpression", w);
            }

            return true;
        }
        #endregion

        #region D

        public override bool Deserialize(XmlNodeReader r)
		{
			bool useDefaultFormat = false;

			base.Deserialize(r);

			// An empty cell type element has no children to read.
			if (r.IsEmptyElement)
			{
				return true;
			}

			// Reads forward until the closing tag of a non-empty RegularExpression element;
			// without one, the loop runs to the end of the reader's input.
			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("RegularExpression") && !r.IsEmptyElement)
						{
						    useDefaultFormat = true;
							// Assigning through the property compiles the pattern as it is set.
							RegularExpression = Serializer.DeserializeString(r);
						}
						break;

					case XmlNodeType.EndElement:
						if (useDefaultFormat && r.Name.Equals("RegularExpression"))
						{
						    useDefaultFormat = false;
							return true;
						}
						break;
				}
			}

			return true;
		}
		#endregion

		#region I

		/// <summary>
		/// Initializes the editor control.
		/// </summary>
		/// <param name="control">The control to initialize.</param>
		/// <param name="appearance">The appearance of the control.</param>
		/// <param name="zoomFactor">The scaling factor.</param>
		[ResourceExposure(ResourceScope.None)]
		[ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
		public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
		{
			base.InitializeEditorControl(control, appearance, zoomFactor);
		}

		#endregion

		#region R

		/// <summary>
        /// Determines whether an interface can be reused for the cell type.
        /// </summary>
        /// <param name="control">The interface to reuse.</param>
        public bool IsReusable(Control control)
        {
            // Only GeneralEditor instances are accepted for reuse.
            return control is GeneralEditor;
        }

        #endregion

        #region g

        /// <summary>
        /// Obtains the input control for this cell type.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="appearance">The appearance settings.</param>
        /// <param name="zoomFactor">The scaling factor.</param>
        public virtual Control GetEditorControl(Control parent, Appearance appearance, float zoomFactor)
        {
            return (BaseCellType.GetReusableEditorControl(this, parent, appearance, zoomFactor));
        }

        #endregion

        #endregion

    }
}
