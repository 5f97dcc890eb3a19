/*
 * Holds three cooperating types for conditional formatting. FormulaConditionalFormattingRule
 * stores its condition as value slot 0 of the classic rule object. It turns text into a stored
 * value when Formula is set and back into text when it is read. When the rule is attached to a
 * worksheet, the top-left cell of its ranges is the base for relative references. SpreadFontStyle
 * is a three-part font setting in which each part may be NotSet; it converts to and from
 * System.Drawing.FontStyle and merges part by part. HighlightConditionalFormattingStyle records
 * which of its five properties apply in a bit mask and projects only those onto a StyleInfo, a
 * font or a differential format.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a ConditionalFormattingRule that formats cells that match a specified criteria.
	/// </summary>
	[Serializable, TypeConverter(typeof(FormulaConditionalFormattingRuleConverter))]
	public class FormulaConditionalFormattingRule : HighlightConditionalFormattingRule, IExpressionConsumer, ICloneable, global::IFormulaAccessor, global::INamedItem, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		/// <summary>
		/// Written by GetObjectData under the key "FormulaConditionalFormattingRuleSaveVersion".
		/// The deserialization constructor reads it back but does not branch on it.
		/// </summary>
		const int FormulaConditionalFormattingRuleSaveVersion = 1;
		string formula;

		/// <summary>
		/// Reports false unconditionally, so this rule type never raises a cell-range invalidation
		/// request through this interface.
		/// </summary>
		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The classic rule object is created only when bCreateRule is true. Otherwise
		/// classicCfRule is left as the base constructor leaves it. The Formula getter dereferences
		/// it, so it must be assigned before Formula is read.
		/// </summary>
		internal FormulaConditionalFormattingRule(bool bCreateRule)
		{
            if (bCreateRule)
            {
                classicCfRule = CreateClassicCfRule();
            }
		}
        /// <summary>
        /// signInitializationSetting is raised only for the duration of the Formula assignment.
        /// setProperties is not raised, so the setter passes the text through UnParseFormula before
        /// storing it.
        /// </summary>
        [Obsolete]
		public FormulaConditionalFormattingRule(string formula, bool suppressCustomName)
            : this()
		{
            signInitializationSetting++;
            this.Formula = formula;
            signInitializationSetting--;
        }
        
        internal FormulaConditionalFormattingRule()
        {
        }

        /// <summary>
        /// The public entry point. It delegates to the obsolete two-argument constructor with
        /// false.
        /// </summary>
        public FormulaConditionalFormattingRule(string formula)                 
            : this(formula, false)
        {
        }

		/// <summary>
		/// Used by ICloneable.Clone. Both counters are raised around the assignment, and
		/// setProperties &gt; 0 makes the setter store rule.Formula as received, skipping
		/// UnParseFormula.
		/// </summary>
		private FormulaConditionalFormattingRule(FormulaConditionalFormattingRule rule) : base(rule)
		{ 
			signInitializationSetting++;
			setProperties++;
			this.Formula = rule.Formula;        
			signInitializationSetting--;
			setProperties--;
		}

		/// <summary>
		/// Provides the serialization constructor for this rule.
		/// </summary>
		/// <param name="info">The serialization information object.</param>
		/// <param name="context">The serialization context.</param>
		protected FormulaConditionalFormattingRule(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads the version key that GetObjectData writes. SerializationInfo.GetInt32 throws
			// when the key is missing, so streams without it cannot be loaded.
			int version = info.GetInt32("FormulaConditionalFormattingRuleSaveVersion");
			signInitializationSetting++;
			// As in the copy constructor, raising setProperties makes the setter store the
			// deserialized text without passing it through UnParseFormula.
			setProperties++;
			this.Formula = info.GetString("Formula");
			signInitializationSetting--;
			setProperties--;
		}


		/// <summary>
		/// Called by serialization to fill the information object.
		/// </summary>
		/// <param name="info">Information object.</param>
		/// <param name="context">Streaming context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data goes first, then the version and the formula text under the keys the
			// deserialization constructor reads.
			base.GetObjectData (info, context);
			info.AddValue("FormulaConditionalFormattingRuleSaveVersion", FormulaConditionalFormattingRuleSaveVersion);
			// Stores the text the getter produces, so a rule whose slot 0 has type None is saved
			// as an empty string.
			info.AddValue("Formula", Formula, typeof(string));
		}

		/// <summary>
		/// Gets or sets the condition of the rule.
		/// </summary>
		/// <value>A string containing the formula. The default value changed to null.</value>
		[DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Formula
		{
			get
			{
                // Slot 0 of the classic rule holds this rule's single condition value.
                GrapeCity.Spreadsheet.CfValue value = classicCfRule.GetValue(0);
                // A value of type None means no formula has been stored, and the getter reports ""
                // rather than null.
                if (value.ValueType != GrapeCity.Spreadsheet.CfValueType.None)
                {
                    var primitive = value.Value;
                    // A value without a primitive is an expression and must be parsed back into
                    // text. When attached, the top-left cell of the ranges and the worksheet are
                    // passed so that relative references print relative to that cell. When
                    // detached, parsing uses no worksheet and base cell (0, 0).
                    if (primitive == null)
                    {
                        if (this.IsAttachedToWorksheet)
                        {
                            int row, column;
                            ((GrapeCity.Spreadsheet.ConditionalFormatting)this.ConditionalFormatting).FindTopLeft(out row, out column);
                            return ParseFormula(value, classicCfRule.GetWorksheet(), row, column);
                        }
                        return ParseFormula(value, null, 0, 0);
                    }
                    // A value that carries a primitive is formatted directly by GetFormulaString,
                    // with no base cell involved.
                    return ConditionalFormattingRule.GetFormulaString(primitive);
                }
                else
                {
                    return "";
                }
            }
			set
			{
				// The current text is read through the getter so the comparison uses the same
				// representation callers see.
				string oldFormula = this.Formula;

				// Proceeds when the text differs, or when the current text is null or empty even
				// if equal. For example, with current "" and value "", the condition is true, so
				// the value is written and PropertyChanged fires anyway.
				if (oldFormula != value || string.IsNullOrEmpty(oldFormula))
				{
					// While setProperties is 0 or below (ordinary callers, XML reading), the text
					// goes through UnParseFormula. The copy and deserialization constructors raise
					// it so already-stored text is kept unchanged.
					var newValue = this.setProperties <= 0 ? UnParseFormula(value) : value;

                    if (this.IsAttachedToWorksheet)
                    {
                        int row, column;
                        ((GrapeCity.Spreadsheet.ConditionalFormatting)this.ConditionalFormatting).FindTopLeft(out row, out column);
                        // The value is built relative to the top-left cell of the ranges. The R1C1
                        // flag comes from the sheet's ReferenceStyle, so the same text can yield
                        // different references depending on that setting.
                        classicCfRule.SetValue(0, ConditionalFormattingUtils.CreateValueFromFormula(newValue, row, column, this.ConditionalFormatting.SheetView.ReferenceStyle == ReferenceStyle.R1C1, this.classicCfRule.GetWorksheet(), null));
                    }
                    else
                    {
                        // Without a worksheet there is no base cell, so the text is wrapped as an
                        // Expression-type value only.
                        classicCfRule.SetValue(0, ConditionalFormattingUtils.CreateFormulaValue(newValue, GrapeCity.Spreadsheet.CfValueType.Expression));
                    }
					// Raised only on the write path, after slot 0 has been replaced.
					this.OnPropertyChanged("Formula");
				}
			}
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool IsValid(int row, int column, object value)
        {
            // Every cell is reported as valid, and CustomRuleUseLogicCommon is set as a side
            // effect.
            this.CustomRuleUseLogicCommon = true;
            return true;
        }

        private bool EvaluateCell(int row, int column)
        {
            // Mirrors IsValid. It returns true and sets CustomRuleUseLogicCommon before Execute
            // checks that flag.
            this.CustomRuleUseLogicCommon = true;
            return true;
        }

        [Obsolete]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override PrePaintResult Execute(int row, int column, object value)
		{
            // EvaluateCell has just set CustomRuleUseLogicCommon to true, so with the flag as it
            // leaves it, the result carries Style with useCommonLogic set.
            if (EvaluateCell(row, column))
            {
                if (!CustomRuleUseLogicCommon)
                {
                    return new PrePaintResult(this.Style, true);
                }
                else
                {
                    var ret = new PrePaintResult(this.Style, true);
                    ret.useCommonLogic = true;
                    return ret;
                }
            }
            else
            {
                // Returns no style and false, meaning the rule did not apply to this cell.
                return new PrePaintResult(null, false);
            }
		}

		internal override void WriteXml(XmlTextWriter xmlw)
		{
			// The formula is written as the "f" attribute ahead of the base attributes; ReadXml
			// recognises the same name.
			xmlw.WriteAttributeString("f", this.Formula);
			base.WriteXml (xmlw);
		}

		internal override void ReadXml(XmlNodeReader xmlr)
		{
			// Called per attribute name. Only "f" is handled here; everything else is passed to
			// the base class.
			string name = xmlr.Name;
			if (name == "f")
			{
				// Goes through the Formula setter with setProperties at its current value,
				// normally 0, so the text is passed through UnParseFormula.
				this.Formula = xmlr.Value;
				return;
			}
			else{
                base.ReadXml(xmlr);
            }
		}

        /// <summary>
        /// This interface reports zero formulas and ignores writes. Formula access for this rule
        /// goes through IFormulaAccessor, which reports one.
        /// </summary>
        int IExpressionConsumer.FormulaCount
        {
            get { return 0; }
        }

        string IExpressionConsumer.GetFormula(int index)
        {
            return null;
        }

        int IExpressionConsumer.GetBaseRow()
        {
            return 0;
        }

        int IExpressionConsumer.GetBaseColumn()
        {
            return 0;
        }

        System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> IExpressionConsumer.GetCellRanges()
        {
            // Exposes the live ranges list of the owning ConditionalFormatting. It does not return
            // a copy.
            return this.ConditionalFormatting.RangesInternal;
        }

        [Obsolete]
        FarPoint.Win.Spread.Model.IObjectExpressionSupport IExpressionConsumer.ObjectExpressionProvider
        {
            get { return null; }
            set { }
        }

        void IExpressionConsumer.SetFormula(int index, string newFormula)
        {
        }

        void IExpressionConsumer.NotifyChanged(int index, FarPoint.Win.Spread.Model.FormulaChangedType type)
        {
        }

        FarPoint.Win.Spread.Model.FormulaRestrictedCondition IExpressionConsumer.GetRestrictions(int index)
        {
            return FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None;
        }

        void IExpressionConsumer.NotifyNotSatisfied(int index, FarPoint.Win.Spread.Model.FormulaRestrictedCondition restrictions)
        {
        }

        /// <summary>
        /// Exactly one formula, at index 0, mapped to the Formula property.
        /// </summary>
        int global::IFormulaAccessor.FormulaCount
        {
            get { return 1; }
        }

        string global::IFormulaAccessor.GetFormula(int index)
        {
            // Any index other than 0 throws ArgumentOutOfRangeException, including negative ones.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return Formula;
        }

        /// <summary>
        /// Writes go through the Formula setter, so the same unparse and attachment rules apply as
        /// for direct assignment.
        /// </summary>
        void global::IFormulaAccessor.SetFormula(int index, string newFormula)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            Formula = newFormula;
        }

        FarPoint.Win.Spread.Model.FormulaRestrictedCondition global::IFormulaAccessor.GetRestrictions()
        {
            // Returns four restriction flags combined with bitwise OR for the single formula.
            return FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult
                | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression
                | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.Table
                | FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression;
        }

        object ICloneable.Clone()
        {
            // Produces a new rule through the copy constructor, so the formula text is carried
            // over without being passed through UnParseFormula.
            return new FormulaConditionalFormattingRule(this);
        }

        string global::INamedItem.ItemName
        {
            get
            {
                // The localized pattern is used as a composite format string with Formula as its
                // only argument.
                string name = global::LocalizedText.Localize("FormulaConditionalFormattingRule.Name");
                return string.Format(name, Formula);
            }
        }

        internal override bool IsTypeJudgeWithFormula()
        {
            // Marks this rule type as one whose type judgement involves a formula.
            return true;
        }

        internal override bool IsTypeJudgeCultureInvariant()
        {
            // True only for this exact class. Derived types return false even though they inherit
            // this override.
            return GetType() == typeof(FormulaConditionalFormattingRule);
        }

        internal override GrapeCity.Spreadsheet.ClassicCfRuleType ClassicRuleType
        {
            get
            {
                // Maps this rule to the classic Expression rule type used by the classic rule
                // object.
                return GrapeCity.Spreadsheet.ClassicCfRuleType.Expression;
            }
        }

        /// <summary>
        /// Lets designers emit code for a rule as a call to the public single-string constructor
        /// with the current formula. isComplete is false, so further properties may be serialized
        /// after construction.
        /// </summary>
        class FormulaConditionalFormattingRuleConverter : global::InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
                Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    FormulaConditionalFormattingRule rule = (FormulaConditionalFormattingRule)value;
                    return new InstanceDescriptor(rule.GetType().GetConstructor(new Type[] { typeof(string) }), new object[] { rule.Formula }, false);
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
	}

	/// <summary>
	/// Specifies the font style.
	/// </summary>
	[Serializable, TypeConverter(typeof(SpreadFontStyleConverter))]
	public sealed class SpreadFontStyle : ISerializable, ICanSerializeXml, ISerializeSupport
	{
		/// <summary>
		/// Each of the three parts is independent, and NotSet means unspecified, so merging can
		/// fill it from another style. Values are fixed at construction except during
		/// deserialization.
		/// </summary>
		RegularBoldItalicFontStyle regularBoldItalic;
		UnderlineFontStyle underline;
		StrikeoutFontStyle strikeout;

		/// <summary>
		/// Leaves all three fields at their enum defaults. Used by code that fills the fields
		/// afterwards.
		/// </summary>
		internal SpreadFontStyle()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpreadFontStyle"/> class.
		/// </summary>
		/// <param name="regularBoldItalic">One of the <b>RegularBoldItalicFontStyle</b> values that specifies regular, bold, or italic text.</param>
		public SpreadFontStyle(RegularBoldItalicFontStyle regularBoldItalic) : this(regularBoldItalic, StrikeoutFontStyle.NotSet, UnderlineFontStyle.NotSet)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpreadFontStyle"/> class.
		/// </summary>
		/// <param name="strikeout">One of the <b>StrikeoutFontStyle</b> values that specifies strikethrough text.</param>
		public SpreadFontStyle(StrikeoutFontStyle strikeout) : this(RegularBoldItalicFontStyle.NotSet, strikeout, UnderlineFontStyle.NotSet)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpreadFontStyle"/> class.
		/// </summary>
		/// <param name="underline">One of the <b>UnderlineFontStyle</b> values that specifies underlined text.</param>
		public SpreadFontStyle(UnderlineFontStyle underline) : this(RegularBoldItalicFontStyle.NotSet, StrikeoutFontStyle.NotSet, underline)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpreadFontStyle"/> class.
		/// </summary>
		/// <param name="regularBoldItalic">One of the <b>RegularBoldItalicFontStyle</b> values that specifies regular, bold, or italic text.</param>
		/// <param name="strikeout">One of the <b>StrikeoutFontStyle</b> values that specifies strikethrough text.</param>
		/// <param name="underline">One of the <b>UnderlineFontStyle</b> values that specifies underlined text.</param>
		public SpreadFontStyle(RegularBoldItalicFontStyle regularBoldItalic, StrikeoutFontStyle strikeout, UnderlineFontStyle underline)
		{
			this.regularBoldItalic = regularBoldItalic;
			this.strikeout = strikeout;
			this.underline = underline;
		}

		/// <summary>
		/// Gets the <see cref="RegularBoldItalicFontStyle"/> value.
		/// </summary>
		/// <value>The <see cref="RegularBoldItalicFontStyle"/> value.</value>
		public RegularBoldItalicFontStyle RegularBoldItalic
		{
			get { return this.regularBoldItalic; }
		}

		/// <summary>
		/// Gets the <see cref="UnderlineFontStyle"/> value.
		/// </summary>
		/// <value>The <see cref="UnderlineFontStyle"/> value.</value>
		public UnderlineFontStyle Underline
		{
			get { return this.underline; }
		}
		
		/// <summary>
		/// Gets the <see cref="StrikeoutFontStyle"/> value.
		/// </summary>
		/// <value>The <see cref="StrikeoutFontStyle"/> value.</value>
		public StrikeoutFontStyle Strikeout
		{
			get { return this.strikeout; }
		}

        /// <summary>
        /// Determines whether <see cref="SpreadFontStyle"/>'s properties are set.
        /// </summary>
        public bool IsFontStyleSet()
        {
            // True when at least one part is specified. A style that is entirely NotSet counts as
            // no font style at all.
            return regularBoldItalic != RegularBoldItalicFontStyle.NotSet ||
                   underline != UnderlineFontStyle.NotSet ||
                   strikeout != StrikeoutFontStyle.NotSet;
        }

		/// <summary>
		/// Determines whether the specified <see cref="SpreadFontStyle"/> is equivalent to the current <see cref="SpreadFontStyle"/>.
		/// </summary>
		/// <param name="obj">Another object to compare to.</param>
		public override bool Equals(object obj)
		{
			// Two styles are equal when all three parts match. Any non-SpreadFontStyle object, or
			// null, compares unequal.
			if ((obj != null) && (obj is SpreadFontStyle))
			{
				SpreadFontStyle right = (SpreadFontStyle) obj;
				return ((this.regularBoldItalic == right.regularBoldItalic) && (this.strikeout == right.strikeout) && (this.underline == right.underline));
			}
			return false;
		}

		#region ISerializable overrides

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only specified parts are written, so an all-NotSet style produces no entries.
			if (this.regularBoldItalic != RegularBoldItalicFontStyle.NotSet)
				info.AddValue("RegularBoldItalic", this.regularBoldItalic, typeof(RegularBoldItalicFontStyle));
			if (this.strikeout != StrikeoutFontStyle.NotSet)
				info.AddValue("Strikeout", this.strikeout, typeof(StrikeoutFontStyle));
			if (this.underline != UnderlineFontStyle.NotSet)
				info.AddValue("Underline", this.underline, typeof(UnderlineFontStyle));
		}

		private SpreadFontStyle(SerializationInfo info, StreamingContext context)
		{
			// Entries are enumerated instead of fetched by name, so absent keys do not throw and
			// leave their field at the enum default. Unknown names are ignored.
			SerializationInfoEnumerator e = info.GetEnumerator();
			while(e.MoveNext())
			{
				SerializationEntry entry = e.Current;
				switch (entry.Name)
				{
					case "RegularBoldItalic":
						this.regularBoldItalic = (RegularBoldItalicFontStyle) entry.Value;
						break;
					case "Strikeout":
						this.strikeout = (StrikeoutFontStyle) entry.Value;
						break;
					case "Underline":
						this.underline = (UnderlineFontStyle) entry.Value;
						break;
				}
			}
		}

		#endregion ISerializable overrides

		#region ICanSerializeXml overrides

		bool ICanSerializeXml.CanSerializeXml
		{
			get
			{
				// Tells the XML serializer that this type writes itself through ISerializeSupport.
				return true;
			}
		}

		bool ISerializeSupport.Serialize(XmlTextWriter xmlw)
		{
			// Writes one attribute per specified part, using the enum member name. When nothing is
			// set, no attributes are written, but the method still returns true.
			if (this.IsFontStyleSet())
			{
				if (this.regularBoldItalic != RegularBoldItalicFontStyle.NotSet)
					xmlw.WriteAttributeString("RegularBoldItalic", this.regularBoldItalic.ToString());

				if (this.strikeout != StrikeoutFontStyle.NotSet)
					xmlw.WriteAttributeString("Strikeout",this.strikeout.ToString());

				if (this.underline != UnderlineFontStyle.NotSet)
					xmlw.WriteAttributeString("Underline", this.underline.ToString());
			}
			return true;
		}

		bool ISerializeSupport.Deserialize(XmlNodeReader xmlr)
		{
			//start from current node (SpreadFontStyle) and move around until the end of thos element node
			if (xmlr.MoveToFirstAttribute())
			{
				do 
				{
					switch(xmlr.Name)
					{
						case "RegularBoldItalic":
							this.regularBoldItalic = (RegularBoldItalicFontStyle) Enum.Parse(typeof(RegularBoldItalicFontStyle), xmlr.Value);
							break;
						case "Strikeout":
							this.strikeout = (StrikeoutFontStyle) Enum.Parse(typeof(StrikeoutFontStyle), xmlr.Value);
							break;
						case "Underline":
							this.underline = (UnderlineFontStyle) Enum.Parse(typeof(UnderlineFontStyle), xmlr.Value);
							break;
					}
				}while(xmlr.MoveToNextAttribute());
				//move back to the current node, and space to the next step in our current element!
				xmlr.MoveToElement();
			}
			return true;
		}
		
		#endregion ICanSerializeXml overrides

		#region Implementation

		/// <summary>
		/// Gets the windows font style.
		/// </summary>
		/// <returns> A <b>FontStyle</b>core's equivalent of the <b>SpreadFontStyle</b></returns>
		public FontStyle GetWindowFontSyle()
		{
			// An all-NotSet style maps to FontStyle.Regular. Otherwise the conversion is done by
			// ToDrawingFontStyle.
			if (IsFontStyleSet())
			{
				return ToDrawingFontStyle(this);
			}
			return FontStyle.Regular;
		}

		#endregion

        /// <summary>
        /// Starts from Regular and ORs in flags. Regular or NotSet for the first part, and None or
        /// NotSet for the other two, add nothing. Example: (BoldItalic, NotSet strikeout,
        /// Underline) becomes Bold | Italic | Underline.
        /// </summary>
        internal static FontStyle ToDrawingFontStyle(SpreadFontStyle spreadFontStyle)
        {
            var fontStyle = FontStyle.Regular;
            if (spreadFontStyle == null || !spreadFontStyle.IsFontStyleSet())
            {
                return fontStyle;
            }
            
            switch (spreadFontStyle.RegularBoldItalic)
            {
                case RegularBoldItalicFontStyle.Bold:
                    fontStyle |= FontStyle.Bold;
                    break;
                case RegularBoldItalicFontStyle.Italic:
                    fontStyle |= FontStyle.Italic;
                    break;
                case RegularBoldItalicFontStyle.BoldItalic:
                    fontStyle |= FontStyle.Bold | FontStyle.Italic;
                    break;
            }

            if (spreadFontStyle.Underline == UnderlineFontStyle.Underline)
            {
                fontStyle |= FontStyle.Underline;
            }

            if (spreadFontStyle.Strikeout == StrikeoutFontStyle.Strikeout)
            {
                fontStyle |= FontStyle.Strikeout;
            }
            return fontStyle;
        }

        /// <summary>
        /// Unset flags map to NotSet, not to Regular or None. Example: Bold | Strikeout becomes
        /// (Bold, Strikeout, underline NotSet), and FontStyle.Regular becomes an all-NotSet style
        /// for which IsFontStyleSet is false.
        /// </summary>
        internal static SpreadFontStyle FromDrawingFontStyle(FontStyle style)
        {
            var regularBoldItalic = RegularBoldItalicFontStyle.NotSet;
            var underline = UnderlineFontStyle.NotSet;
            var strikeout = StrikeoutFontStyle.NotSet;
            if ((style & FontStyle.Bold) == FontStyle.Bold)
            {
                if ((style & FontStyle.Italic) == FontStyle.Italic)
                {
                    regularBoldItalic = RegularBoldItalicFontStyle.BoldItalic;
                }
                else
                {
                    regularBoldItalic = RegularBoldItalicFontStyle.Bold;
                }
            }
            else
            {
                if ((style & FontStyle.Italic) == FontStyle.Italic)
                    regularBoldItalic = RegularBoldItalicFontStyle.Italic;
                else
                    regularBoldItalic = RegularBoldItalicFontStyle.NotSet;
            }
            if ((style & FontStyle.Underline) == FontStyle.Underline)
            {
                underline = UnderlineFontStyle.Underline;
            }
            if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
            {
                strikeout = StrikeoutFontStyle.Strikeout;
            }
            return new SpreadFontStyle(regularBoldItalic, strikeout, underline);
        }

		/// <summary>
		/// Plain merge: style1 wins for every part it specifies, and style2 only fills its NotSet
		/// parts.
		/// </summary>
		internal static SpreadFontStyle Merge(SpreadFontStyle style1, SpreadFontStyle style2)
		{
			return MergeWith(style1, style2, false);
		}

		/// <summary>
		/// Either argument may be null. The result is null when no part ends up specified. Example:
		/// style1 (Bold, NotSet, NotSet) with style2 (Italic, Strikeout, Underline) gives (Bold,
		/// Strikeout, Underline), or (BoldItalic, Strikeout, Underline) when combine is true.
		/// </summary>
		internal static SpreadFontStyle MergeWith(SpreadFontStyle style1, SpreadFontStyle style2, bool combine)
		{
			RegularBoldItalicFontStyle regularBoldItalic = RegularBoldItalicFontStyle.NotSet;
			StrikeoutFontStyle strikeout = StrikeoutFontStyle.NotSet;
			UnderlineFontStyle underline = UnderlineFontStyle.NotSet;
			if (style1 != null)
			{
				regularBoldItalic = style1.RegularBoldItalic;
				strikeout = style1.Strikeout;
				underline = style1.Underline;
			}
			if (style2 != null)
			{
				if (regularBoldItalic == RegularBoldItalicFontStyle.NotSet)
				{
					regularBoldItalic = style2.RegularBoldItalic;
				}
				else if (combine)
				{
					// Reached only when style1 already specifies the first part, so
					// CombineRegularBoldItalicStyle decides how it joins style2's value.
					regularBoldItalic = CombineRegularBoldItalicStyle(regularBoldItalic, style2.RegularBoldItalic);
				}
				// Underline and strikeout are never combined. A specified value in style1 is kept
				// even when combine is true.
				if (underline == UnderlineFontStyle.NotSet)
				{
					underline = style2.Underline;
				}

				if (strikeout == StrikeoutFontStyle.NotSet)
				{
					strikeout = style2.Strikeout;
				}

			}
			SpreadFontStyle ret = new SpreadFontStyle(regularBoldItalic, strikeout, underline);
			return ret.IsFontStyleSet() ? ret : null;
		}

		/// <summary>
		/// NotSet defers to the other side, and BoldItalic on either side wins. Bold with Italic in
		/// either order gives BoldItalic. Otherwise Bold or Italic in style1 is kept. When style1
		/// is Regular, style2 is returned, so Regular with Bold gives Bold.
		/// </summary>
		private static RegularBoldItalicFontStyle CombineRegularBoldItalicStyle(RegularBoldItalicFontStyle style1, RegularBoldItalicFontStyle style2)
		{
			if (style1 == RegularBoldItalicFontStyle.NotSet)
			{
				return style2;
			}

			if (style2 == RegularBoldItalicFontStyle.NotSet)
			{
				return style1;
			}

			if (style1 == RegularBoldItalicFontStyle.BoldItalic || style2 == RegularBoldItalicFontStyle.BoldItalic)
			{
				return RegularBoldItalicFontStyle.BoldItalic;
			}

			if (style1 == RegularBoldItalicFontStyle.Bold)
			{
				if (style2 == RegularBoldItalicFontStyle.Italic)
				{
					return RegularBoldItalicFontStyle.BoldItalic;
				}

				return RegularBoldItalicFontStyle.Bold;
			}

			if (style1 == RegularBoldItalicFontStyle.Italic)
			{
				if (style2 == RegularBoldItalicFontStyle.Bold)
				{
					return RegularBoldItalicFontStyle.BoldItalic;
				}

				return RegularBoldItalicFontStyle.Italic;
			}

			return style2;
		}

		/// <summary>
		/// Designers emit a call to the three-argument constructor with the stored parts.
		/// isComplete is true because those parts are the whole state.
		/// </summary>
		class SpreadFontStyleConverter : global::InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
				Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					SpreadFontStyle style = (SpreadFontStyle)value;
					return new InstanceDescriptor(style.GetType().GetConstructor(new Type[] {typeof(RegularBoldItalicFontStyle), typeof(StrikeoutFontStyle), typeof(UnderlineFontStyle)}), new object[]{style.regularBoldItalic, style.strikeout, style.underline}, true);
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}

	/// <summary>
	/// Represents the style to apply to a cell when the conditions defined by a <see cref="HighlightConditionalFormattingRule"/> are satisfied.
	/// </summary>
	[Serializable]
	public class HighlightConditionalFormattingStyle : ISerializable
	{
		#region Fields

		/// <summary>
		/// One bit per property in usedFields. A set bit means the property is applied by ApplyTo
		/// and written by serialization.
		/// </summary>
		internal const int FontStyleFlag = 0x00000001;
		internal const int ForeColorFlag = 0x00000002;
		internal const int BackColorFlag = 0x00000004;
		internal const int FormatterFlag = 0x00000008;
		internal const int BorderFlag = 0x00000010;

		private const int usedFieldsInitValue = 0x00000000;
		/// <summary>
		/// Clear methods reset both the value and its bit. Set methods store the value and raise
		/// the bit. CopyFrom copies the mask verbatim.
		/// </summary>
		private int usedFields;
		private Color foreColor;
		private Color backColor;
		private SpreadFontStyle fontStyle;
		private FarPoint.Win.Spread.CellType.IFormatter formatter;
		private IBorder border;

		#endregion

		internal StyleInfo ToStyleInfo()
		{
			// Builds a fresh StyleInfo carrying only the properties whose bits are set.
			StyleInfo style = new StyleInfo();
			ApplyTo(style);
			return style;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HighlightConditionalFormattingStyle"/> class.
		/// </summary>
		public HighlightConditionalFormattingStyle()
		{
			this.usedFields = usedFieldsInitValue;
		}

		internal void CopyDefaultsFrom(HighlightConditionalFormattingStyle style)
		{
			// A source with no bits set leaves this style untouched.
			if (style.usedFields == usedFieldsInitValue)
			{
				return;
			}
			
			
			// Each call fills a property only when this style has not set it. Source values that
			// are Color.Empty or null reach the setters as clears, which have no effect on
			// properties that are already unset. The font style is merged part by part instead.
			this.SetDefaultBackColor(style.backColor);
			this.SetDefaultBorder(style.border);
			this.MergeFontStyle(style.fontStyle);
			this.SetDefaultForeColor(style.foreColor);
			this.SetDefaultFormatter(style.formatter);
		}

		internal void ApplyTo(StyleInfo style)
		{
            // Only flagged properties overwrite the target, so unset ones keep whatever the
            // StyleInfo already holds.
            if (this.IsBackColorSet())
			{
                style.BackColor = this.BackColor;
			}
            if (this.IsForeColorSet())
            {
                style.ForeColor = this.ForeColor;
                // ECFForeColorSet is raised together with the color, so consumers can tell an
                // applied conditional fore color from an inherited one.
                style.ECFForeColorSet = true;
            }
            if (this.IsFontStyleSet())
            {
                // The font style is handed over as a SpreadFontStyle in ECFFontStyle, not as a
                // resolved font.
                style.ECFFontStyle = this.fontStyle;
            }
			if (this.IsBorderSet())
			{
				style.Border = this.Border;
			}
			if (this.IsFormatterSet())
			{
				style.Formatter = this.Formatter;
			}
		}

		/// <summary>
		/// Gets the specifications for a font style. 
		/// </summary>
		/// <value>A <b>SpreadFontStyle</b> that specifies a font style.</value>
		public SpreadFontStyle FontStyle
		{
			get { return this.fontStyle; }
			internal set 
			{ 
				// SpreadFontStyle does not overload ==, so this is a reference comparison, and an
				// equal but distinct instance is still assigned.
				if (this.fontStyle != value)
				{
					this.SetFontStyleImpl(value);
				}
			}
		}

		internal void MergeFontStyle(SpreadFontStyle fontStyle)
		{
			// Parts already set here win. Parts that are NotSet are filled from the argument. A
			// null merge result clears the font flag.
			this.FontStyle = SpreadFontStyle.Merge(this.FontStyle, fontStyle);
		}

		/// <summary>
		/// Gets the foreground color of the conditions to format. 
		/// </summary>
		/// <value>A <see cref="System.Drawing.Color"/> that specifies the foreground color (the color of text).</value>
		public Color ForeColor
		{
			get
			{
				return this.foreColor;
			}
			internal set
			{
				// Color.Empty is treated as an unset color: it clears the value and the bit rather
				// than storing Empty as applied.
				if (value.IsEmpty)
				{
					this.ClearForeColor();
					return;
				}
				this.SetForeColorImpl(value);
			}
		}

		/// <summary>
		/// The SetDefault methods only fill unset properties. They never overwrite a value already
		/// applied.
		/// </summary>
		internal void SetDefaultForeColor(Color foreColor)
		{
			if (this.IsForeColorSet())
			{
				return;
			}
			this.ForeColor = foreColor;
		}

		/// <summary>
		/// Gets the background color to be applied to the conditions to format.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Color"/> that specifies the background color.</value>
		public Color BackColor
		{
			get
			{
				return this.backColor;
			}
			internal set
			{
				if (value.IsEmpty)
				{
					this.ClearBackColor();
					return;
				}
				this.SetBackColorImpl(value);
			}
		}

		internal void SetDefaultBackColor(Color backColor)
		{
			if (this.IsBackColorSet())
			{
				return;
			}
			this.BackColor = backColor;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.CellType.IFormatter"/> to be applied to the conditions to format.
		/// </summary>
		/// <value>An <b>IFomatter</b> object to be applied to the conditions to format by this object.</value>
		public FarPoint.Win.Spread.CellType.IFormatter Formatter
		{
			get
			{
				return this.formatter;
			}
			internal set
			{
				// A null formatter clears the property and its bit, so Formatter is never flagged
				// while null through this path.
				if (value == null)
				{
					this.ClearFormatter();
					return;
				}
				this.SetFormatterImpl(value);
			}
		}

		internal void SetDefaultFormatter(FarPoint.Win.Spread.CellType.IFormatter formatter)
		{
			if (this.IsFormatterSet())
			{
				return;
			}
			this.Formatter = formatter;
		}

		/// <summary>
		/// Gets or sets an <see cref="IBorder"/> object that specifies 
		/// the border structure used to draw the borders of the cell.
		/// </summary>
		/// <value>An <see cref="IBorder"/> object.</value>
		public IBorder Border
		{
			get
			{
				return this.border;
			}
			internal set
			{
				if (value == null)
				{
					this.ClearBorder();
					return;
				}
				this.SetBorderImpl(value);
			}
		}

		internal void SetDefaultBorder(IBorder border)
		{
			if (this.IsBorderSet())
			{
				return;
			}
			this.Border = border;
		}

		internal void CopyFrom(HighlightConditionalFormattingStyle style)
		{
			// Shallow copy. The border, formatter and font style instances are shared with the
			// source rather than duplicated.
			this.backColor = style.backColor;
			this.border = style.border;
			this.fontStyle = style.fontStyle;
			this.foreColor = style.foreColor;
			this.formatter = style.formatter;
			this.usedFields = style.usedFields;
		}

		/// <summary>
		/// Every property is either set or cleared from the StyleInfo's own flags, so nothing from
		/// this style's previous state survives. This path bypasses the public setters, so an Empty
		/// color with its StyleInfo flag set stays flagged.
		/// </summary>
		internal void LoadFrom(StyleInfo style)
		{
			if (style.IsBackColorSet())
			{
				this.SetBackColorImpl(style.BackColor);
			}
			else
			{
				this.ClearBackColor();
			}

			if (style.IsBorderSet())
			{
				this.SetBorderImpl(style.Border);
			}
			else
			{
				this.ClearBorder();
			}

			if (style.IsForeColorSet())
			{
				this.SetForeColorImpl(style.ForeColor);
			}
			else
			{
				this.ClearForeColor();
			}

			if (style.IsFormatterSet())
			{
				this.SetFormatterImpl(style.Formatter);
			}
			else
			{
				this.ClearFormatter();
			}

            // The font flag is derived from the contents of ECFFontStyle: null or all-NotSet
            // clears it.
            this.SetFontStyleImpl(style.ECFFontStyle);
		}

		/// <summary>
		/// Determines whether the <see cref="HighlightConditionalFormattingStyle.BackColor"/> property is to be applied.
		/// </summary>
		/// <returns><b>true</b> if the <b>BackColor</b> property is to be applied; otherwise, <b>false</b>.</returns>
		public bool IsBackColorSet()
		{
			return (this.usedFields & BackColorFlag) == BackColorFlag;
		}

		/// <summary>
		/// Determines whether the <see cref="HighlightConditionalFormattingStyle.Border"/> property is to be applied.
		/// </summary>
		/// <returns><b>true</b> if the <b>Border</b> property is to be applied; otherwise, <b>false</b>.</returns>
		public bool IsBorderSet()
		{
			return (this.usedFields & BorderFlag) == BorderFlag;
		}

		/// <summary>
		/// Determines whether the <see cref="HighlightConditionalFormattingStyle.ForeColor"/> property is to be applied.
		/// </summary>
		/// <returns><b>true</b> if the <b>ForeColor</b> property is to be applied; otherwise, <b>false</b>.</returns>
		public bool IsForeColorSet()
		{
			return (this.usedFields & ForeColorFlag) == ForeColorFlag;
		}

		/// <summary>
		/// Determines whether the <see cref="HighlightConditionalFormattingStyle.Formatter"/> property is to be applied.
		/// </summary>
		/// <returns><b>true</b> if the <b>Formatter</b> property is to be applied; otherwise, <b>false</b>.</returns>
		public bool IsFormatterSet()
		{
			return (this.usedFields & FormatterFlag) == FormatterFlag;
		}

		/// <summary>
		/// Determines whether the <see cref="HighlightConditionalFormattingStyle.FontStyle"/> property is to be applied.
		/// </summary>
		/// <returns><b>true</b> if the <b>FontStyle</b> property is to be applied; otherwise, <b>false</b>.</returns>
		public bool IsFontStyleSet()
		{
			return (this.usedFields & FontStyleFlag) == FontStyleFlag;
		}

		#region Detemine font styles

		internal bool IsRegularFont()
		{
            // These checks read fontStyle directly and do not consult the font bit. A null
            // fontStyle yields false.
            return this.fontStyle != null ? this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.Regular : false;
		}

		internal bool IsBoldFont()
		{
			return this.fontStyle != null ? (this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.Bold ||
				this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.BoldItalic) : false;
		}

		internal bool IsItalicFont()
		{
			return this.fontStyle != null ? (this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.Italic ||
				this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.BoldItalic) : false;
		}

		internal bool IsUnderlineFont()
		{
			return this.fontStyle != null ? (this.fontStyle.Underline == UnderlineFontStyle.Underline) : false;
		}

		/// <summary>
		/// Tests for an explicit None, which is distinct from NotSet. ToSpreadFont uses it to write
		/// an explicit no-underline.
		/// </summary>
		internal bool IsNoUnderline()
		{
			return this.fontStyle != null ? (this.fontStyle.Underline == UnderlineFontStyle.None) : false;
		}

		internal bool IsStrikeoutFont()
		{
			return this.fontStyle != null ? (this.fontStyle.Strikeout == StrikeoutFontStyle.Strikeout) : false;
		}

		internal bool IsNoStrikeout()
		{
			return this.fontStyle != null ? (this.fontStyle.Strikeout == StrikeoutFontStyle.None) : false;
		}

		#endregion Detemine font styles

		#region Reset and Set properties 

		internal void ClearBackColor()
		{
			this.backColor = Color.Empty;
			// Clears only this property's bit. The other bits in usedFields are preserved.
			this.usedFields &= ~BackColorFlag;
		}

		private void SetBackColorImpl(Color backColor)
		{
			this.backColor = backColor;
			this.usedFields |= BackColorFlag;
		}

		internal void ClearBorder()
		{
			this.border = null;
			this.usedFields &= ~BorderFlag;
		}

		private void SetBorderImpl(IBorder border)
		{
			this.border = border;
			this.usedFields |= BorderFlag;
		}

		private void SetFontStyleImpl(SpreadFontStyle spreadFontStyle)
		{
			this.fontStyle = spreadFontStyle;
			// The bit follows the contents, so assigning an all-NotSet SpreadFontStyle stores the
			// instance but leaves the property unapplied.
			if (spreadFontStyle != null && spreadFontStyle.IsFontStyleSet())
			{
				this.usedFields |= FontStyleFlag;
			}
			else
			{
				this.usedFields &= ~FontStyleFlag;
			}
		}

		internal void ClearForeColor()
		{
			this.foreColor = Color.Empty;
			this.usedFields &= ~ForeColorFlag;
		}

		private void SetForeColorImpl(Color foreColor)
		{
			this.foreColor = foreColor;
			this.usedFields |= ForeColorFlag;
		}

		internal void ClearFormatter()
		{
			this.formatter = null;
			this.usedFields &= ~FormatterFlag;
		}

		private void SetFormatterImpl(FarPoint.Win.Spread.CellType.IFormatter formatter)
		{
			this.formatter = formatter;
			this.usedFields |= FormatterFlag;
		}

		#endregion Reset and Set properties

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Version 0 is always written first. Only flagged properties follow, so unset ones are
			// absent from the stream.
			info.AddValue("HighlightConditionalFormattingStyleSaveVersion", 0);
			if (this.IsBackColorSet())
			{
				info.AddValue("BackColor", this.backColor, typeof(Color));
			}
			if (this.IsBorderSet())
			{
				info.AddValue("Border", this.border);
			}
			if (this.IsFontStyleSet())
			{
				info.AddValue("FontStyle", this.fontStyle, typeof(SpreadFontStyle));
			}
			if (this.IsForeColorSet())
			{
				info.AddValue("ForeColor", this.foreColor, typeof(Color));
			}
			if (this.IsFormatterSet())
			{
				info.AddValue("Formatter", this.formatter);
			}
		}

		/// <summary>
		/// GetInt32 throws if the version key is missing. The remaining entries are enumerated, so
		/// absent properties simply stay unset.
		/// </summary>
		private HighlightConditionalFormattingStyle(SerializationInfo info, StreamingContext context)
		{
			int version = info.GetInt32("HighlightConditionalFormattingStyleSaveVersion");
			SerializationInfoEnumerator e = info.GetEnumerator();
			while(e.MoveNext())
			{
				SerializationEntry entry = e.Current;
				switch (entry.Name)
				{
					case "BackColor":
						// Goes through the public setters, so a saved Color.Empty or null
						// reference would arrive as a clear instead of a flagged value.
						this.BackColor = (Color) entry.Value;
						break;
					case "Border":
						this.Border = (IBorder) entry.Value;
						break;
					case "FontStyle":
						this.FontStyle = (SpreadFontStyle) entry.Value;
						break;
					case "ForeColor":
						this.ForeColor = (Color) entry.Value;
						break;
					case "Formatter":
						this.Formatter = (FarPoint.Win.Spread.CellType.IFormatter) entry.Value;
						break;
				}
			}
		}

		#endregion

        /// <summary>
        /// Starts from Font.Empty and sets only the attributes the font style specifies. When the
        /// font bit is set through SetFontStyleImpl, fontStyle is non-null, which the strikeout
        /// check relies on.
        /// </summary>
        internal GrapeCity.Spreadsheet.Font ToSpreadFont()
        {
            GrapeCity.Spreadsheet.Font style = GrapeCity.Spreadsheet.Font.Empty;
            if (this.IsFontStyleSet())
            {
                // For Regular, Set is called with Bold and Italic. IsItalicFont and IsBoldFont are
                // then false, so neither property is assigned afterwards.
                if (this.IsRegularFont())
                {
                    style.Set(GrapeCity.Spreadsheet.FontAttributes.Bold | GrapeCity.Spreadsheet.FontAttributes.Italic);
                }
                if (this.IsItalicFont())
                {
                    style.Italic = true;
                }
                if (this.IsBoldFont())
                {
                    style.Bold = true;
                }
                // Underline maps to Single and None to an explicit None. NotSet leaves the font's
                // underline untouched.
                if (this.IsUnderlineFont())
                {
                    style.Underline = GrapeCity.Spreadsheet.UnderlineStyle.Single;
                }
                else if (this.IsNoUnderline())
                {
                    style.Underline = GrapeCity.Spreadsheet.UnderlineStyle.None;
                }
                // NotSet leaves strikethrough untouched. Any other value sets it to true only for
                // Strikeout, so None writes false.
                if (this.fontStyle.Strikeout != StrikeoutFontStyle.NotSet)
                {
                    style.Strikethrough = this.fontStyle.Strikeout == StrikeoutFontStyle.Strikeout;
                }
            }
            if (this.IsForeColorSet())
            {
                // The fore color is applied last, on top of the style bits, producing a new font
                // value that replaces style.
                style = GrapeCity.Spreadsheet.Win.StyleUtils.CreateFontWithColor(ref style, ForeColor.ToColorData());
            }
            return style;
        }

        internal GrapeCity.Spreadsheet.DifferentialFormat ToDifferentialFormat(global::RalraNoWorkbook wb)
        {
            var styles = wb.Styles;

            // A new differential format is created from the workbook's styles and filled only with
            // the flagged properties, except the font.
            var f = styles.CreateDifferentialFormat();
            if (this.IsBackColorSet())
            {
                f.Fill = BackColor.GetFillFromBackColor();
            }
            // The font is assigned even when no font bits or fore color are set, in which case it
            // is the empty font.
            f.Font = ToSpreadFont();
            if (this.IsBorderSet())
            {
                f.Border = global::DifferentialFormatExtensions.ToBorder(this.Border);
            }
            if (this.IsFormatterSet())
            {
                // The formatter is wrapped in extend data rather than converted to a number format
                // string.
                var numberFormat = new global::WinNumberFormatExtendData();
                numberFormat.Formatter = this.Formatter;
                f.SetFormatExtendData(numberFormat);
            }
            return f;
        }
	}
}
