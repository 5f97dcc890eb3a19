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
	/// A rule that colors cells that are above the average, below the average, and were the average falls.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(AverageConditionalFormattingRule.AverageRuleConverter))]
	public class AverageConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, IConditionalFormattingRule, INotifyPropertyChanged, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
		{
			get { return true; }
		}

		protected override bool IsValid(int row, int column, object value)
		{
			CustomRuleUseLogicCommon = true;
			return true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is above.
		/// </summary>
		/// <value>Returns <c>true</c> if this instance is above; otherwise, <c>false</c> if this instance is below.</value>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsAbove
		{
			get
			{
				return classicRule.AboveAverage;
			}

			set
			{
				bool old = IsAbove;
				if (old != value)
				{
					classicRule.AboveAverage = value;
					OnPropertyChanged("IsAbove");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is incl equals.
		/// </summary>
		/// <value>Returns <c>true</c> if this instance is incl equals; otherwise, <c>false</c> if this instance is not incluseve</value>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsIncludeEquals
		{
			get
			{
				return classicRule.EqualsIncluded;
			}

			set
			{
				bool old = IsIncludeEquals;
				if (old != value)
				{
					classicRule.EqualsIncluded = value;
					OnPropertyChanged("IsIncludeEquals");
				}
			}
		}

		/// <summary>
		/// Gets or sets the standard deviation threshold.
		/// </summary>
		/// <value>The standard deviation threshold.</value>
		[DefaultValue(0)]
		public int StandardDeviation
		{
			get
			{
				return classicRule.StdDev;
			}

			set
			{
				int old = StandardDeviation;
				if( old != value)
				{
					// Only 0 to 3 standard deviations are accepted; 0 means a plain comparison
					// with the average.
					if (value < 0 || value > 3)
					{
						throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.StandardDeviation.Exception"));
					}
					classicRule.StdDev = value;
					OnPropertyChanged("StandardDeviation");
				}
			}
		}

		internal override void WriteXmlAttributes(System.Xml.XmlTextWriter writer)
		{
			// The two flags map to one operator string: above with equals gives ">=", below
			// without equals gives "<".
			writer.WriteAttributeString("avgType", IsAbove ? IsIncludeEquals ? ">=" : ">" : IsIncludeEquals ? "<=" : "<");
			if (StandardDeviation != 0)
			{
				writer.WriteAttributeString("stdDev", StandardDeviation.ToString(NumberFormatInfo.InvariantInfo));
			}
			base.WriteXmlAttributes(writer);
		}

		internal override void ReadXmlAttribute(System.Xml.XmlNodeReader reader)
		{
			string nName = reader.Name;
			switch (nName)
			{
				case "avgType":
					string st = reader.Value;
					switch (st)
					{
						case ">":
							IsAbove = true;
							break;
						case ">=":
							IsAbove = true;
							IsIncludeEquals = true;
							break;
						case "<=":
							IsAbove = false;
							IsIncludeEquals = true;
							break;
						case "<":
							IsAbove = false;
							break;
						default:
							break;
					}
					break;
				case "stdDev":
					this.StandardDeviation = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
					break;
				default:
					base.ReadXmlAttribute(reader);
					break;
			}
		}
		/// <summary>
		/// Serializes the conditional formatting rule to a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance where the conditional formatting rule is serialized.</param>
		/// <param name="context">The streaming context of the current serialization stream.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("AverageConditionalFormattingRuleSaveVersion", 0);
			info.AddValue("IsAbove", IsAbove);
			info.AddValue("IsIncludeEquals", IsIncludeEquals);
			info.AddValue("StandardDeviation", StandardDeviation);
		}

		internal override bool MaxMinAverageRequires
		{
			get
			{
				return true;
			}
		}

		internal override bool ValuesRequires
		{
			get
			{
				return false;
			}
		}

		internal AverageConditionalFormattingRule()
		{
		}

		internal AverageConditionalFormattingRule(bool createCommonRule)
		{
			if (createCommonRule)
			{
				classicRule = NativeGcCfRule();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AverageConditionalFormattingRule"/> class.
		/// </summary>
		/// <param name="isAbove">if set to <c>true</c> choose values that are above average.</param>
		/// <param name="isIncludedEquals">if set to <c>true</c> choose values that are equal to the average.</param>
		public AverageConditionalFormattingRule(bool isAbove, bool isIncludedEquals)
			: this()
		{
			updating++;
			IsAbove = isAbove;
			IsIncludeEquals = isIncludedEquals;
			updating--;
		}

		private AverageConditionalFormattingRule(AverageConditionalFormattingRule source)
			: base(source)
		{
			updating++;
			IsAbove = source.IsAbove;
			IsIncludeEquals = source.IsIncludeEquals;
			StandardDeviation = source.StandardDeviation;
			updating--;
		}

		protected AverageConditionalFormattingRule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			int num = info.GetInt32("AverageConditionalFormattingRuleSaveVersion");
			// The binary form has no deserializing guard here because the StandardDeviation range
			// check does not depend on the other fields.
			updating++;
			IsAbove = info.GetBoolean("IsAbove");
			IsIncludeEquals = info.GetBoolean("IsIncludeEquals");
			StandardDeviation = info.GetInt32("StandardDeviation");
			updating--;
		}

		/// <summary>
		/// Returns a new copy of the conditional formatting rule.
		/// </summary>
		/// <returns>A new copy of the conditional formatting rule.</returns>
		object ICloneable.Clone()
		{
			return new AverageConditionalFormattingRule(this);
		}

		string IDisplayTextProvider.DisplayText
		{
			get
			{
				string text = string.Empty;
				// StandardDeviation cannot be below zero through the setter, so this branch is
				// only defensive.
				if (StandardDeviation < 0)
				{
					text = global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.AboveName");
				}
				else
				{
					switch (StandardDeviation)
					{
						// Equals inclusion affects the text only when no standard deviation is
						// set; for 1 to 3 only the direction is shown.
						case 0:
							if (IsAbove)
							{
								text = IsIncludeEquals
									? global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.AboveEqualName")
									: global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.AboveName");
							}
							else
							{
								text = IsIncludeEquals
									? global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.BelowEqualName")
									: global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.BelowName");
							}
							break;
						case 1:
							text = IsAbove
								? global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.OneStdDevAboveString")
								: global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.OneStdDevBelowString");
							break;
						case 2:
							text = IsAbove
								? global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.TwoStdDevAboveString")
								: global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.TwoStdDevBelowString");
							break;
						// Only 3 reaches this case, since the setter limits the value to 0 through
						// 3.
						default:
							text = IsAbove
								? global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.ThreeStdDevAboveString")
								: global::SpreadResources.ResourceStrings2.GetString("AverageConditionalFormattingRule.ThreeStdDevBelowString");
							break;
					}
				}
				return text;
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
			return GetType() == typeof(AverageConditionalFormattingRule);
		}

		internal override ClassicRuleWrapper CreateClassicRule()
		{
			ClassicRuleWrapper rule = base.CreateClassicRule();
			// A new classic rule starts as an above-average type; direction and the standard
			// deviation then come from its flags.
			rule.SetRuleType(GrapeCity.Spreadsheet.ClassicCfRuleType.AboveAverage);
			return rule;
		}

		internal override ClassicCfRuleType ClassicRuleType
		{
			get { return ClassicCfRuleType.AboveAverage; }
		}

		class AverageRuleConverter : InstanceDescriptorTypeConverter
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
					AverageConditionalFormattingRule obj = (AverageConditionalFormattingRule)value;
					// The designer passes only IsAbove and IsIncludeEquals to the constructor;
					// StandardDeviation must be serialized as a separate property.
					return new InstanceDescriptor(obj.GetType().GetConstructor(new Type[] { typeof(bool), typeof(bool) }), new object[] { obj.IsAbove, obj.IsIncludeEquals }, false);
				}
				return base.ConvertTo(context, culture, value, toType);
			}
		}
	}
}


internal class WildcardFilterCondition : FarPoint.Win.Spread.FilterCondition
{
	public WildcardFilterCondition(FarPoint.Win.Spread.CustomFilterOperatorType op, object value)
	: base(op, value)
	{
	}

	public override object Value
	{
		get
		{
			return base.Value;
		}
		set
		{
			string str = value != null ? value.ToString() : null;
			if (value is char || (value is string && !string.IsNullOrEmpty(str)))
			{
				RawValue = value;
				str = str.ToLower();
				bool flag = (str.IndexOfAny(new char[] { '?', '*' }) >= 0);
				UseDisplayText = WildcardMatcher.IsPattern(str);
				DisplayTextItems = WildcardMatcher.ToFilters(str);
				if (flag && !UseDisplayText)
				{
					if (Operator == FarPoint.Win.Spread.CustomFilterOperatorType.Equal || Operator == FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual)
					{
						this.TextValue = WildcardMatcher.ToText(DisplayTextItems);
					}
					else
					{
						this.TextValue = str;
					}
				}
				else
				{
					this.TextValue = str;
				}
				this.Kind = ValueKind.Text;
				this.UpdateMatcher();
				return;
			}
			else if (value is string && string.IsNullOrEmpty(str))
			{
				this.Kind = ValueKind.Empty;
				this.UpdateMatcher();
				return;
			}
			base.Value = value;
		}
	}

	internal override void HandleUnsupportedValue(object obj)
	{
		this.Kind = ValueKind.Other;
		this.UpdateMatcher();
	}


	internal override bool Matches(object obj)
	{
		if ((obj == null) && this.Kind != ValueKind.Empty)
		{
			return this.OperatorType == FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual;
		}
		if ((this.Kind == ValueKind.Text) && !(obj is string) && !(obj is char))
		{
			return this.OperatorType == FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual;
		}
		return this.Test(obj);
	}

	internal override bool IsDisplayTextEqual(object obj)
	{
		return WildcardMatcher.IsMatch(DisplayTextItems, obj.ToString().ToLower());
	}

	internal override bool IsDisplayTextNotEqual(object obj)
	{
		return !WildcardMatcher.IsMatch(DisplayTextItems, obj.ToString().ToLower());
	}

	internal override bool IsDisplayTextGreater(object obj)
	{
		return this.IsTextGreater(obj);
	}

	internal override bool MatchesAll(object obj)
	{
		return this.IsTextGreaterOrEqual(obj);
	}

	internal override bool MatchesNone(object obj)
	{
		return this.IsTextLess(obj);
	}

	internal override bool IsDisplayTextLessOrEqual(object obj)
	{
		return this.IsTextLessOrEqual(obj);
	}
}
