/*
 * Represents one entry of a check-list filter: either a date-time with a grouping level or a
 * non-empty string, tagged by valueType so that only the matching field carries meaning. Equals
 * and GetHashCode use the tag plus the active field, which is what lets the owning collection drop
 * duplicate entries. ToDateGroupItem turns a date entry into the spreadsheet library's
 * DateGroupItem form. An entry round-trips through XML, where Serialize and Deserialize share
 * element names, and through ISerializable, where GetObjectData and the private constructor share
 * the keys "type", "value" and "grouptype".
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using _crp = GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class FilterItemValue : ISerializeSupport ,ISerializable,IEquatable<FilterItemValue>
    {
        /// <summary>
        /// Tells which of dateValue or stringValue holds the entry. DateTime is member 0, so an
        /// instance made by the parameterless constructor starts out as a date entry.
        /// </summary>
        internal enum ValueType
        {
            DateTime,
            String
        }

        internal DateTime dateValue;
        internal string stringValue;
        /// <summary>
        /// Has meaning only for date entries, but GetObjectData writes it for string entries too.
        /// </summary>
        internal DateTimeGroupingType groupingType;
        internal ValueType valueType;

        #region Properties

        public object Value
        {
            get
            {
                // The default branch is reached only by a valueType outside the two declared
                // members. A parameterless-constructed instance therefore reports its default
                // DateTime, not null.
                switch (valueType)
                {
                    case ValueType.DateTime:
                        return this.dateValue;

                    case ValueType.String:
                        return this.stringValue;

                    default :
                        return null;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Picks the grouping from the time part. A value at exactly midnight has TimeOfDay 0
        /// seconds and groups by Day, while one at 14:30:00 has 52200 seconds and groups by Second.
        /// </summary>
        public FilterItemValue(System.DateTime value)
            : this(value, value.TimeOfDay.TotalSeconds == 0 ? DateTimeGroupingType.Day : DateTimeGroupingType.Second)
        {
        }

        public FilterItemValue(System.DateTime value, DateTimeGroupingType dateTimeGroupingType)
        {
            dateValue = value;
            this.groupingType = dateTimeGroupingType; 
            this.valueType = ValueType.DateTime;
        }

        /// <summary>
        /// Null and empty strings are both rejected with NullReferenceException, so a string entry
        /// always has at least one character.
        /// </summary>
        public FilterItemValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new NullReferenceException();
            stringValue = value;
            valueType = ValueType.String;
        }


        /// <summary>
        /// Leaves every field at its default; the collection's Deserialize uses it before filling
        /// the instance from XML.
        /// </summary>
        internal FilterItemValue()
        {
        }


        #endregion

        #region Methods
        public override bool Equals(object obj)
        {
            if (obj is FilterItemValue)
            {
                FilterItemValue value = obj as FilterItemValue;
                // Entries of different kinds never match, so a date and a string never compare
                // equal.
                if (value.valueType == valueType)
                {
                    switch (valueType)
                    {
                        case ValueType.DateTime:
                            // Date entries match only when both the grouping and the full DateTime
                            // agree. The same moment grouped by Day and by Second counts as two
                            // distinct entries.
                            return this.groupingType.Equals(value.groupingType) && this.dateValue == value.dateValue;
                        case ValueType.String:
                            // string.Equals is ordinal and case-sensitive here, so "Apple" and
                            // "apple" are distinct entries.
                            return stringValue.Equals(value.stringValue);
                    }
                }
            }
            return false;
        }

        internal GrapeCity.Spreadsheet.DateGroupItem ToDateGroupItem()
        {
            // Passes the components only down to seconds, so any fraction of a second is not
            // carried into the DateGroupItem.
            GrapeCity.Spreadsheet.DateGroupItem result = new GrapeCity.Spreadsheet.DateGroupItem(FilterConverter.ToDateTimeGrouping(groupingType), this.dateValue.Year,
                this.dateValue.Month, this.dateValue.Day, this.dateValue.Hour, this.dateValue.Minute, this.dateValue.Second);
            return result;
        }

        bool IEquatable<FilterItemValue>.Equals(FilterItemValue other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Hashes the same fields that Equals compares, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            switch (valueType)
            {
                case ValueType.DateTime:
                    return dateValue.GetHashCode() ^ groupingType.GetHashCode();
                case ValueType.String:
                    return stringValue == null ? 0 : stringValue.GetHashCode();
            }
            return 0;
        }

        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // The element names written here are the ones Deserialize matches. The grouping
            // element is written only for date entries.
            w.WriteStartElement("ValueFilterItem");
            Serializer.SerializeEnum(valueType, "type", w);
            switch (valueType)
            {
                case ValueType.DateTime:
                    w.WriteElementString("dValue",Serializer.SerializeDateValue(dateValue));
                    Serializer.SerializeEnum(groupingType,"dateTimeGroupingType", w);
                    break;
                case ValueType.String:
                    w.WriteElementString("sValue", stringValue);
                    break;
            }
            w.WriteEndElement();
            return true;
        }

        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Each flag records that the reader is inside the named child element, so the next
            // Text node is routed to the matching field.
            bool newRead = false,
                typeElement = false,
                dvalElement = false,
                gTypeElement = false,
                sValueElement = false;
            do
            {
                // The first pass handles the node the reader is already on, which is the caller's
                // ValueFilterItem start tag, instead of reading past it.
                if (newRead)
                {
                    if (!r.Read()) break;
                }
                else
                    newRead = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("type"))
                            typeElement = true;
                        else if (r.Name.Equals("dValue"))
                            dvalElement = true;
                        else if (r.Name.Equals("dateTimeGroupingType"))
                            gTypeElement = true;
                        else if (r.Name.Equals("sValue"))
                            sValueElement = true; 
                        break;
                    case System.Xml.XmlNodeType.Text:
                        // Children are matched by name, not position. The type text is handled
                        // independently of the value flags, so a value element that appears before
                        // type still lands in its field.
                        if (typeElement)
                            valueType = (ValueType)(object)Serializer.DeserializeEnumValue(r.Value, typeof(ValueType));
                        if (dvalElement)
                            dateValue = Serializer.DeserializeDateValue(r.Value);
                        else if (gTypeElement)
                            groupingType = (DateTimeGroupingType)(object)Serializer.DeserializeEnumValue(r.Value, typeof(DateTimeGroupingType));
                        if (sValueElement)
                            stringValue = r.Value;
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        // Reaching this entry's own end tag completes it and returns true. If the
                        // input runs out first, the loop breaks and the method returns false.
                        if (r.Name.Equals("ValueFilterItem"))
                            return true;
                        else if (typeElement && r.Name.Equals("type"))
                            typeElement = false;
                        else if (dvalElement && r.Name.Equals("dValue"))
                            dvalElement = false;
                        else if (gTypeElement && r.Name.Equals("dateTimeGroupingType"))
                            gTypeElement = false;
                        else if (sValueElement)
                            if (r.Name.Equals("sValue"))
                                sValueElement = false;
                        break;
                }
            } while (true);
            return false;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // grouptype is written for both kinds of entry so the constructor below can always
            // read it back.
            info.AddValue("type", valueType,typeof(ValueType));
            if (valueType == ValueType.DateTime)
            {
                info.AddValue("value", dateValue);
            }
            else
            {
                info.AddValue("value", stringValue);
            }
            info.AddValue("grouptype", groupingType, typeof(DateTimeGroupingType));
        }

        private FilterItemValue(SerializationInfo info, StreamingContext context)
        {
            object val = null; 
            SerializationInfoEnumerator en = info.GetEnumerator();
            // Entries are read in whatever order they arrive, and value is held aside because the
            // type entry needed to interpret it may come later.
            while (en.MoveNext())
            {
                SerializationEntry entry = en.Current;
                switch (entry.Name)
                {
                    case "type":
                        valueType = (ValueType)entry.Value;
                        break;
                    case "value":
                        val = entry.Value;
                        break;
                    case "grouptype":
                        groupingType = (DateTimeGroupingType)entry.Value;
                        break;
                }
            }
            // If there is no value entry, the active field keeps its default.
            if (val != null)
            {
                if (valueType == ValueType.DateTime)
                    this.dateValue = (DateTime)val;
                else
                    stringValue = val.ToString();
            }
       }
            #endregion
    }
}
