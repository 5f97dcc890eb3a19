#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.Serialization;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// A rule that colors values that are unique in a range.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(UniqueOrDuplicatedConditionalFormattingRule.UniqueOrDuplicatedRuleConverter))]
	public class UniqueOrDuplicatedConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, IConditionalFormattingRule, INotifyPropertyChanged, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
		{
			get { return true; }
		}

		internal UniqueOrDuplicatedConditionalFormattingRule()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UniqueOrDuplicatedConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="isUnique">if set to <c>true</c> is unique.</param>
		/// <param name="createCommonRule">Internal use only.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public UniqueOrDuplicatedConditionalFormattingRule(bool isUnique, bool createCommonRule)
		{
			// When createCommonRule is false, no classic rule is created here and isUnique is
			// ignored; the caller must supply the rule.
			if (createCommonRule)
			{
				base.classicRule = NativeGcCfRule();
				
				updating++;
				IsUnique = isUnique;
				updating--;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="UniqueOrDuplicatedConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="isUnique">if set to <c>true</c> is unique.</param>
		public UniqueOrDuplicatedConditionalFormattingRule(bool isUnique)
		{
			updating++;
			IsUnique = isUnique;
			updating--;
		}

		private UniqueOrDuplicatedConditionalFormattingRule(UniqueOrDuplicatedConditionalFormattingRule source)
			: base(source)
		{
			updating++;
			IsUnique = source.IsUnique;
			updating--;
		}

		protected UniqueOrDuplicatedConditionalFormattingRule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			int num = info.GetInt32("UniqueOrDuplicatedConditionalFormattingRuleSaveVersion");
			updating++;
			IsUnique = info.GetBoolean("IsUnique");
			updating--;
		}

		/// <summary>
		/// Serializes the conditional formatting rule to a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance where the conditional formatting rule is serialized.</param>
		/// <param name="context">The streaming context of the current serialization stream.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("UniqueOrDuplicatedConditionalFormattingRuleSaveVersion", 0);
			info.AddValue("IsUnique", IsUnique);
		}

		protected override bool IsValid(int row, int column, object value)
		{
			CustomRuleUseLogicCommon = true;
			return true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is unique.
		/// </summary>
		/// <value>Returns <c>true</c> if this instance is unique; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsUnique
		{
			get
			{
				// Unique versus duplicate is kept only as the classic rule type, with no separate
				// field; any type other than UniqueValues reads as not unique.
				return classicRule.RuleType == ClassicCfRuleType.UniqueValues;
			}
			set
			{
				bool old = IsUnique;
				if (old != value)
				{
					classicRule.SetRuleType(value ? ClassicCfRuleType.UniqueValues : ClassicCfRuleType.DuplicateValues);
					OnPropertyChanged("IsUnique");
				}
			}
		}

		internal override bool ValuesRequires
		{
			get
			{
				// Both unique and duplicate checks need every value in the range to count how
				// often each value occurs.
				return true;
			}
		}
		internal override void WriteXmlAttributes(System.Xml.XmlTextWriter writer)
		{
			if (IsUnique)
			{
				writer.WriteAttributeString("isUnique", bool.TrueString);
			}
			base.WriteXmlAttributes(writer);
		}

		internal override void ReadXmlAttribute(System.Xml.XmlNodeReader reader)
		{
			string nName = reader.Name;
			if (nName == "isUnique")
			{
				this.IsUnique = bool.Parse(reader.Value);
			}
			else
			{
				base.ReadXmlAttribute(reader);
			}
		}

		/// <summary>
		/// Returns a new copy of the conditional formatting rule.
		/// </summary>
		/// <returns>A new copy of the conditional formatting rule.</returns>
		object ICloneable.Clone()
		{
			return new UniqueOrDuplicatedConditionalFormattingRule(this);
		}

		string IDisplayTextProvider.DisplayText
		{
			get
			{
				if (IsUnique)
				{
					return global::SpreadResources.ResourceStrings2.GetString("UniqueOrDuplicatedConditionalFormattingRule.UniqueName");
				}
				return global::SpreadResources.ResourceStrings2.GetString("UniqueOrDuplicatedConditionalFormattingRule.DuplicateName");
			}
		}
		bool IConditionalFormattingDataRule.MaxMinAverageRequires
		{
			get { return MaxMinAverageRequires; }
		}

		bool IConditionalFormattingDataRule.ValuesRequires
		{
			get { return ValuesRequires; }
		}

		void IConditionalFormattingDataRule.NotifyDataChanged()
		{
		}

		internal override bool AllowsTextValues()
		{
			return true;
		}

		internal override bool IsExactType()
		{
			return GetType() == typeof(UniqueOrDuplicatedConditionalFormattingRule);
		}

		internal override ClassicCfRuleType ClassicRuleType
		{
			get { return ClassicCfRuleType.UniqueValues; }
		}

		internal override ClassicRuleWrapper CreateClassicRule()
		{
			ClassicRuleWrapper rule = base.CreateClassicRule();
			// A fresh classic rule starts as a duplicate-values rule, which matches IsUnique
			// defaulting to false, so the XML writes isUnique only when it is true.
			rule.SetRuleType(GrapeCity.Spreadsheet.ClassicCfRuleType.DuplicateValues);
			return rule;
		}

		class UniqueOrDuplicatedRuleConverter : InstanceDescriptorTypeConverter
		{
			/// <summary>
			/// Converts the given rule to the specified type, using the specified context and culture information.
			/// </summary>
			/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
			/// <param name="culture">The culture to use in the conversion.</param>
			/// <param name="value">The rule to convert.</param>
			/// <param name="toType">A <see cref="T:System.Type" /> that represents the type you wish to convert to.</param>
			/// <returns>An <see cref="T:System.Object" /> that represents the converted value.</returns>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type toType)
			{
				if (toType == typeof(InstanceDescriptor))
				{
					UniqueOrDuplicatedConditionalFormattingRule obj = (UniqueOrDuplicatedConditionalFormattingRule)value;
					// The designer recreates the rule through the public one-argument constructor,
					// passing the current IsUnique.
					return new InstanceDescriptor(obj.GetType().GetConstructor(new Type[] { typeof(bool) }), new object[] { obj.IsUnique }, false);
				}
				return base.ConvertTo(context, culture, value, toType);
			}
		}
	}
}
