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
	/// A rule that colors the top N numeric values. 
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(TopRankedValuesConditionalFormattingRule.TopRankedRuleConverter))]
	public class TopRankedValuesConditionalFormattingRule : HighlightConditionalFormattingRule, ICloneable, IConditionalFormattingDataRule, IConditionalFormattingRule, INotifyPropertyChanged, IDisplayTextProvider, IConditionalFormattingRuleCellRangeInvalidatingRequest
	{
		bool IConditionalFormattingRuleCellRangeInvalidatingRequest.RequestNeeded
		{
			get { return true; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TopRankedValuesConditionalFormattingRule"/> class.
		/// </summary>
		/// 
		public TopRankedValuesConditionalFormattingRule()
		{
			// The updating counter brackets the default assignments so they are made as initial
			// state rather than as user edits.
			updating++;

			IsDescending = true;
			Rank = 10;

			updating--;
		}

		internal TopRankedValuesConditionalFormattingRule(bool createCommonRule)
		{
			if (createCommonRule)
			{
				classicRule = NativeGcCfRule();

				updating++;

				IsDescending = true;
				Rank = 10;

				updating--;
			}
		}

		private TopRankedValuesConditionalFormattingRule(TopRankedValuesConditionalFormattingRule source)
			: base(source)
		{
			updating++;

			IsDescending = source.IsDescending;
			Rank = source.Rank;
			IsPercent = source.IsPercent;

			updating--;
		}

		protected TopRankedValuesConditionalFormattingRule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			int num = info.GetInt32("TopRankedValuesConditionalFormattingRuleSaveVersion");
			updating++;
			// Both counters are raised together and lowered together; while deserializing is above
			// zero, the Rank and IsPercent setters skip ValidRank.
			deserializing++;
			IsDescending = info.GetBoolean("IsDescending");
			IsPercent = info.GetBoolean("IsPercent");
			Rank = info.GetInt32("Rank");
			updating--;
			deserializing--;
		}

		/// <summary>
		/// Serializes the conditional formatting rule to a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> instance where the conditional formatting rule is serialized.</param>
		/// <param name="context">The streaming context of the current serialization stream.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("TopRankedValuesConditionalFormattingRuleSaveVersion", 0);
			info.AddValue("IsDescending", IsDescending);
			info.AddValue("IsPercent", IsPercent);
			info.AddValue("Rank", Rank);
		}

		protected override bool IsValid(int row, int column, object value)
		{
			// Returning true here defers the real decision to the shared common logic that
			// CustomRuleUseLogicCommon selects.
			CustomRuleUseLogicCommon = true;
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is descending.
		/// </summary>
		/// <value><c>true</c> if this instance is descending; otherwise, <c>false</c>.</value>
		[DefaultValue(true)]
		public bool IsDescending
		{
			// Direction is stored inverted in the classic rule: descending (top) means Bottom is
			// false.
			get { return !classicRule.Bottom; }
			set
			{
				bool old = IsDescending;
				if (old != value)
				{
					classicRule.Bottom = !value;
					OnPropertyChanged("IsDescending");
				}
			}
		}

		/// <summary>
		/// Gets or sets the rank.
		/// </summary>
		/// <value>The rank.</value>
		[DefaultValue(10)]
		public int Rank
		{
			get
			{
				return classicRule.Rank;
			}

			set
			{
				int old = Rank;
				if (old != value)
				{
					if (deserializing <= 0)
					{
						// The check uses the current IsPercent, so when both values change, the
						// order of assignment decides whether an intermediate state throws.
						ValidRank(IsPercent, value);
					}
					classicRule.Rank = value;
					OnPropertyChanged("Rank");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is percent.
		/// </summary>
		/// <value>Returns <c>true</c> if this instance value is percent; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		public bool IsPercent
		{
			get
			{
				return classicRule.IsPercent;
			}

			set
			{
				bool old = IsPercent;
				if (old != value)
				{
					if (deserializing <= 0)
					{
						// The new flag is checked against the existing Rank, so turning on percent
						// while Rank is above 100 throws and leaves IsPercent unchanged.
						ValidRank(value, Rank);
					}
					classicRule.IsPercent = value;
					OnPropertyChanged("IsPercent");
				}
			}
		}


		/// <summary>
		/// Allowed ranks are 1 to 100 when IsPercent is true and 1 to 1000 otherwise. Rank 0 and
		/// negative values are always rejected, so a rank of 150 is valid as a count but throws if
		/// IsPercent is then switched on.
		/// </summary>
		void ValidRank(bool isPercent, int rank)
		{
			if ((isPercent && (rank <= 0 || rank > 100)) ||
				(!isPercent && (rank <= 0 || rank > 1000)))
			{
				string pt = isPercent ? global::SpreadResources.ResourceStrings2.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessagePercent") : global::SpreadResources.ResourceStrings2.GetString("TopRankedValuesConditionalFormattingRule.InvalidVelueMessage");

				throw new ArgumentOutOfRangeException(string.Empty, pt);
			}
		}

		/// <summary>
		/// Only values that differ from the defaults (descending, rank 10, not percent) are
		/// written, so a reader must start from those defaults.
		/// </summary>
		internal override void WriteXmlAttributes(System.Xml.XmlTextWriter writer)
		{
			if (!IsDescending)
			{
				writer.WriteAttributeString("isDescending", bool.FalseString);
			}
			if (Rank != 10)
			{
				writer.WriteAttributeString("rank", Rank.ToString(NumberFormatInfo.InvariantInfo));
			}
			if (IsPercent)
			{
				writer.WriteAttributeString("isPercent", bool.TrueString);
			}
			base.WriteXmlAttributes(writer);
		}

		internal override void ReadXmlAttribute(System.Xml.XmlNodeReader reader)
		{
			switch (reader.Name)
			{
				case "isDescending":
					this.IsDescending = bool.Parse(reader.Value);
					break;

				case "rank":
					// The XML rank goes through the Rank setter with validation active, so an
					// out-of-range value in the file throws, and its check uses whatever IsPercent
					// has been read so far.
					this.Rank = int.Parse(reader.Value, NumberFormatInfo.InvariantInfo);
					break;

				case "isPercent":
					this.IsPercent = bool.Parse(reader.Value);
					break;

				default:
					base.ReadXmlAttribute(reader);
					break;
			}
		}

		internal override bool MaxMinAverageRequires
		{
			get
			{
				return ValuesRequires;
			}
		}

		internal override bool ValuesRequires
		{
			get
			{
				// Every case except "top or bottom 100 percent" needs the cell values; 100 percent
				// selects the whole range, so no ranking is required.
				return !IsPercent || (IsPercent && Rank != 100);
			}
		}

		/// <summary>
		/// Returns a new copy of the conditional formatting rule.
		/// </summary>
		/// <returns>A new copy of the conditional formatting rule.</returns>
		object ICloneable.Clone()
		{
			return new TopRankedValuesConditionalFormattingRule(this);
		}


		string IDisplayTextProvider.DisplayText
		{
			get
			{
				string str = global::SpreadResources.ResourceStrings2.GetString(IsDescending ? "TopRankedValuesConditionalFormattingRule.TopName" : "TopRankedValuesConditionalFormattingRule.BottomName");
				string str2 = IsPercent ? "%" : string.Empty;

				// Example: a bottom rule with rank 5 and IsPercent true shows the localized bottom
				// name, then "5%".
				return str + " " + Rank.ToString() + str2;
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
			return GetType() == typeof(TopRankedValuesConditionalFormattingRule);
		}
		
		internal override ClassicCfRuleType ClassicRuleType
		{
			get { return ClassicCfRuleType.Top10; }
		}

		class TopRankedRuleConverter : InstanceDescriptorTypeConverter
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
					TopRankedValuesConditionalFormattingRule obj = (TopRankedValuesConditionalFormattingRule)value;
					// The designer recreates the rule through the parameterless constructor only,
					// so Rank, IsDescending and IsPercent must come from default values or
					// separate property assignments.
					return new InstanceDescriptor(obj.GetType().GetConstructor(new Type[] { }), new object[] { }, false);
				}
				return base.ConvertTo(context, culture, value, toType);
			}
		}
	}
}
