using GrapeCity.Spreadsheet;
using System;
using System.Xml;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a single item to use in a multi-values filter.
	/// </summary>
	[Serializable]
	public class FilterItemValue : ISerializeSupport, ISerializable, IEquatable<FilterItemValue>
	{
		internal DateTime dateValue;
		internal string stringValue;
		internal DateTimeGroupingType groupingType;
		internal ValueType valueType;

		/// <summary>
		/// The numeric values are kept in binary data, so they must not change.
		/// </summary>
		internal enum ValueType
		{
			DateTime = 0,
			String = 1,
		}

		/// <summary>
		/// Gets the value of this instance.
		/// </summary>
		public object Value
		{
			get
			{
				switch (valueType)
				{
					case ValueType.DateTime:
						return this.dateValue;
					case ValueType.String:
						return this.stringValue;
				}
				return null;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterItemValue"/> class with the specified date/time value.
		/// </summary>
		/// <param name="value"></param>
		public FilterItemValue(DateTime value): this(value, value.TimeOfDay.TotalSeconds == 0 ? (DateTimeGroupingType.Year | DateTimeGroupingType.Month | DateTimeGroupingType.Day) : (DateTimeGroupingType.Year | DateTimeGroupingType.Month | DateTimeGroupingType.Day | DateTimeGroupingType.Hour | DateTimeGroupingType.Minute | DateTimeGroupingType.Second))
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterItemValue"/> class with the specified date/time value and date/time grouping type.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="dateTimeGroupingType"></param>
		public FilterItemValue(DateTime value, DateTimeGroupingType dateTimeGroupingType)
		{
			this.dateValue = value;
			this.groupingType = dateTimeGroupingType;
			this.valueType = ValueType.DateTime;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterItemValue"/> class with the specified string value.
		/// </summary>
		/// <param name="value"></param>
		/// <exception cref="NullReferenceException"></exception>
		public FilterItemValue(String value)
		{
			// Empty text is rejected too, with NullReferenceException rather than an argument
			// exception.
			if (string.IsNullOrEmpty(value))
			{
				throw new NullReferenceException();
			}
			this.stringValue = value;
			this.valueType = ValueType.String;
		}

		internal FilterItemValue()
		{ }

		#region for framework

		/// <summary>
		/// Returns a value indicating whether this instance is the same as the specified Object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is FilterItemValue)
			{
				FilterItemValue other = obj as FilterItemValue;
				if (other.valueType == this.valueType)
				{
					switch (this.valueType)
					{
						case ValueType.DateTime:
							// Dates must match in both grouping and exact value. Two values with
							// the same day but different times differ even when grouped by day.
							return this.groupingType.Equals(other.groupingType) && this.dateValue == other.dateValue;
						case ValueType.String:
							return this.stringValue.Equals(other.stringValue);
					}
				}
			}
			return false;

		}

		internal DateGroupItem ToDateGroupItem()
		{
            return new DateGroupItem(FilterHelpers.ToDateTimeGrouping(groupingType), dateValue.Year, dateValue.Month, dateValue.Day, dateValue.Hour, dateValue.Minute, dateValue.Second);
        }

        bool IEquatable<FilterItemValue>.Equals(FilterItemValue other)
        {
			return this.Equals(other);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
		{
			// The hash covers the same fields that Equals compares, so equal items hash alike.
			switch (this.valueType)
			{
				case ValueType.DateTime:
					return this.dateValue.GetHashCode() ^ this.groupingType.GetHashCode();
				case ValueType.String:
					return this.stringValue == null ? 0 : this.stringValue.GetHashCode();
			}
			return 0;
		}

		/// <summary>
		/// Serialization of XmlTextWriter. ONLY USE FOR FRAMEWORK.
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteStartElement("ValueFilterItem");
			Serializer.SerializeEnum(this.valueType, "type", w);
			switch (this.valueType)
			{
				case ValueType.DateTime:
					w.WriteElementString("dValue", Serializer.SerializeDateValue(this.dateValue));
					Serializer.SerializeEnum(this.groupingType, "dateTimeGroupingType", w);
					break;
				case ValueType.String:
					w.WriteElementString("sValue", this.stringValue);
					break;
			}
			w.WriteEndElement();
			return true;
		}
		
		/// <summary>
		/// Deserialization of XmlNodeReader. ONLY USE FOR FRAMEWORK.
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		public bool Deserialize(XmlNodeReader r)
		{
			// The first pass does not read, because the reader already sits on the ValueFilterItem
			// element.
			bool read = false;
			bool isTypeEle = false;
			bool isDateValueElement = false;
			bool isDatTimeGroupingEle = false;
			bool isStringValueElement = false;
			while (true)
			{
				if (read)
				{
					if (!r.Read())
						break;
				}
				else
					read = true;

				switch (r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if (r.Name.Equals("type"))
						{
							isTypeEle = true;
						}
						else if (r.Name.Equals("dValue"))
						{
							isDateValueElement = true;
						}
						else if (r.Name.Equals("dateTimeGroupingType"))
						{
							isDatTimeGroupingEle = true;
						}
						else if (r.Name.Equals("sValue"))
						{
							isStringValueElement = true;
						}
						break;

					case XmlNodeType.Text:
						if (isTypeEle)
						{
							// The type must be read before the value, since each element is kept
							// only in its own field.
							this.valueType = (ValueType)Serializer.DeserializeEnumValue(r.Value, typeof(ValueType));
						}
						if (isDateValueElement)
						{
							this.dateValue = Serializer.DeserializeDateValue(r.Value);
						} 
						else if (isDatTimeGroupingEle)
						{
							this.groupingType = (DateTimeGroupingType)Serializer.DeserializeEnumValue(r.Value, typeof(DateTimeGroupingType));
						}
						if (isStringValueElement)
						{
							stringValue = r.Value;
						}

						break;
					case System.Xml.XmlNodeType.EndElement:
						if (r.Name.Equals("ValueFilterItem"))
						{
							return true;
						} 
						else if(isTypeEle && r.Name.Equals("type"))
						{
							isTypeEle = false;
						}
						else if (isDateValueElement && r.Name.Equals("dValue"))
						{
							isDateValueElement = false;
						}
						else if (isDatTimeGroupingEle && r.Name.Equals("dateTimeGroupingType"))
						{
							isDatTimeGroupingEle = false;
						}
						else if (isStringValueElement)
						{
							// The flag is cleared only at the closing sValue tag, so that
							// element's text keeps being taken until then.
							if(r.Name.Equals("sValue"))
								isStringValueElement = false;
						}
						break;
				}
			}
			return false;
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("type", this.valueType, typeof(ValueType));
			if (this.valueType == ValueType.DateTime)
			{
				info.AddValue("value", this.dateValue);
			} 
			else 
			{
				info.AddValue("value", this.stringValue);
			}
			// Grouping is stored for string items too, and holds its default value for them.
			info.AddValue("grouptype", this.groupingType, typeof(DateTimeGroupingType));
		}

		private FilterItemValue(SerializationInfo info, StreamingContext context)
		{
			object value = null;
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry m = enumerator.Current;
				switch (m.Name)
				{
					case "type":
						// Entries may arrive in any order, so the value is held until the type is
						// known.
						this.valueType = (ValueType)m.Value;
						break;
					case "value":
						value = m.Value;
						break;
					case "grouptype":
						this.groupingType = (DateTimeGroupingType)m.Value;
						break;
				}
			}
			if (value != null)
			{
				if (this.valueType == ValueType.DateTime)
				{
					this.dateValue = (DateTime)value;
				}
				else
				{ 
					this.stringValue = value.ToString(); 
				}
			}
		}
		#endregion
	}
}
