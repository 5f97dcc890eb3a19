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
	/// A rule that colors cells that have an error value (#DIV/0!, #REF!, etc.).
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ErrorConditionalFormattingRule.ErrorRuleConverter))]
	public class ErrorConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
		{
			// Unlike the other rules here, an error check depends only on the cell itself, so
			// editing one cell need not invalidate the rest of the range.
			get { return false; }
		}

		internal ErrorConditionalFormattingRule()
		{
			updating++;
			IsError = true;
			updating--;
		}

		internal ErrorConditionalFormattingRule(bool isError, bool createCommonRule)
		{
			// Without createCommonRule, no classic rule is made and isError is not applied.
			if (createCommonRule)
			{
				classicRule = NativeGcCfRule();

				updating++;
				IsError = isError;
				updating--;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="isError">if set to <c>true</c> use error rule.</param>
		public ErrorConditionalFormattingRule(bool isError)
		{
			updating++;
			IsError = isError;
			updating--;
		}

		private ErrorConditionalFormattingRule(ErrorConditionalFormattingRule source)
			: base(source)
		{
			updating++;
			IsError = source.IsError;
			updating--;
		}

		protected ErrorConditionalFormattingRule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			int num = info.GetInt32("ErrorConditionalFormattingRuleSaveVersion");
			updating++;
			IsError = info.GetBoolean("IsError");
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
			info.AddValue("ErrorConditionalFormattingRuleSaveVersion", 0);
			info.AddValue("IsError", IsError);
		}

		protected override bool IsValid(int row, int column, object value)
		{
			CustomRuleUseLogicCommon = true;
			return true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is error.
		/// </summary>
		/// <value>Returns <c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsError
		{
			get
			{
				// The flag lives in the classic rule type; any type other than ContainsErrors
				// reads as false.
				return classicRule.RuleType == ClassicCfRuleType.ContainsErrors;
			}
			set
			{
				bool old = IsError;
				if (old != value)
				{
					classicRule.SetRuleType(value ? ClassicCfRuleType.ContainsErrors : ClassicCfRuleType.NotContainsErrors);
					OnPropertyChanged("IsError");
				}
			}
		}

		internal override void WriteXmlAttributes(System.Xml.XmlTextWriter writer)
		{
			// Only a false value is written, since true is the default restored on read.
			if (!IsError)
			{
				writer.WriteAttributeString("isError", bool.FalseString);
			}
			base.WriteXmlAttributes(writer);
		}

		internal override void ReadXmlAttribute(System.Xml.XmlNodeReader reader)
		{
			string nName = reader.Name;
			if (nName == "isError")
			{
				this.IsError = bool.Parse(reader.Value);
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
			return new ErrorConditionalFormattingRule(this);
		}

		string IDisplayTextProvider.DisplayText
		{
			get
			{
				if (IsError)
				{
					return global::SpreadResources.ResourceStrings2.GetString("ErrorConditionalFormattingRule.ErrorName");
				}
				return global::SpreadResources.ResourceStrings2.GetString("ErrorConditionalFormattingRule.NotErrorName");
			}
		}

		internal override bool AllowsTextValues()
		{
			return true;
		}

		internal override bool IsExactType()
		{
			return GetType() == typeof(ErrorConditionalFormattingRule);
		}

		internal override ClassicCfRuleType ClassicRuleType
		{
			get { return ClassicCfRuleType.ContainsErrors; }
		}

		internal override ClassicRuleWrapper CreateClassicRule()
		{
			ClassicRuleWrapper rule = base.CreateClassicRule();
			// A fresh classic rule is created as not-contains-errors, and the parameterless
			// constructor then flips it to ContainsErrors, so IsError reads true by default, which
			// matches the DefaultValue.
			rule.SetRuleType(GrapeCity.Spreadsheet.ClassicCfRuleType.NotContainsErrors);
			return rule;
		}

		class ErrorRuleConverter : InstanceDescriptorTypeConverter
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
					ErrorConditionalFormattingRule obj = (ErrorConditionalFormattingRule)value;
					// The designer uses the public one-argument constructor, passing the current
					// IsError.
					return new InstanceDescriptor(obj.GetType().GetConstructor(new Type[] { typeof(bool) }), new object[] { obj.IsError }, false);
				}
				return base.ConvertTo(context, culture, value, toType);
			}
		}
	}
}
