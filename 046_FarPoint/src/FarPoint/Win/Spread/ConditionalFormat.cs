using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a style to be applied when the value of a cell is within a certain range
    /// (the conditional format of the older style model, kept for compatibility).
    /// </summary>
    [Serializable]
    public class ConditionalFormat : ICloneable, ISerializable, ISerializeSupport
    {
        private NamedStyle style;
        [NonSerialized]
        private Expression firstConditionExpression;
        [NonSerialized]
        private Expression lastConditionExpression;
        private string firstCondition;
        private string lastCondition;
        private ComparisonOperator op;
        private const int SaveVersion = 0;

        // The cell, row (column -1) or column (row -1) the format belongs to; PrepareSerialize
        // sets it so that expression conditions are written relative to it.
        [NonSerialized]
        private int row;
        [NonSerialized]
        private int column;
        private bool firstConditionFromExpression;
        private bool lastConditionFromExpression;

        /// <summary>
        /// Creates a conditional format with no style and no condition.
        /// </summary>
        public ConditionalFormat()
        {
        }

        /// <summary>
        /// Creates a conditional format applying the style.
        /// </summary>
        public ConditionalFormat(NamedStyle style)
        {
            this.style = style;
        }

        /// <summary>
        /// Creates a conditional format applying the style when the value compares to the
        /// conditions with the operator.
        /// </summary>
        public ConditionalFormat(string firstCondition, string lastCondition, NamedStyle style, ComparisonOperator op)
        {
            this.firstCondition = firstCondition;
            this.lastCondition = lastCondition;
            this.style = style;
            this.op = op;
        }

        /// <summary>
        /// Creates a conditional format applying the style when the value compares to the
        /// condition expressions with the operator.
        /// </summary>
        public ConditionalFormat(Expression firstCondition, Expression lastCondition, NamedStyle style, ComparisonOperator op)
        {
            this.firstConditionExpression = firstCondition;
            this.lastConditionExpression = lastCondition;
            this.style = style;
            this.op = op;
        }

        /// <summary>
        /// Binary deserialization: the conditions come back as text (the expressions are not
        /// serialized), flagged when they were written from an expression (R1C1 text).
        /// </summary>
        protected ConditionalFormat(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("saveVersion");
            style = (NamedStyle)info.GetValue("style", typeof(NamedStyle));
            firstCondition = info.GetString("firstCondition");
            lastCondition = info.GetString("lastCondition");
            op = (ComparisonOperator)info.GetValue("op", typeof(ComparisonOperator));
            firstConditionFromExpression = info.GetBoolean("firstFromExpression");
            lastConditionFromExpression = info.GetBoolean("lastFromExpression");
        }

        /// <summary>
        /// Writes the conditions as text; a condition set only as an expression is unparsed
        /// in R1C1 form relative to the cell given to PrepareSerialize.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string first = firstCondition;
            string last = lastCondition;
            bool firstFromExpression = firstConditionFromExpression;
            bool lastFromExpression = lastConditionFromExpression;
            if (first == null && firstConditionExpression != null)
            {
                first = new Model.Parser().Unparse(firstConditionExpression, row, column, true);
                firstFromExpression = true;
            }
            if (last == null && lastConditionExpression != null)
            {
                last = new Model.Parser().Unparse(lastConditionExpression, row, column, true);
                lastFromExpression = true;
            }
            info.AddValue("saveVersion", SaveVersion);
            info.AddValue("style", style);
            info.AddValue("firstCondition", first);
            info.AddValue("lastCondition", last);
            info.AddValue("op", op);
            info.AddValue("firstFromExpression", firstFromExpression);
            info.AddValue("lastFromExpression", lastFromExpression);
        }

        /// <summary>
        /// Gets or sets the style to apply.
        /// </summary>
        public NamedStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets the first condition to apply the style to.
        /// </summary>
        public string FirstCondition
        {
            get { return firstCondition; }
            set { firstCondition = value; }
        }

        /// <summary>
        /// Gets or sets the second condition to apply the style to.
        /// </summary>
        public string LastCondition
        {
            get { return lastCondition; }
            set { lastCondition = value; }
        }

        /// <summary>
        /// Gets whether FirstCondition holds the R1C1 text of an expression read back from a save.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool FirstConditionDeserializedFromExpression
        {
            get { return firstConditionFromExpression; }
        }

        /// <summary>
        /// Gets whether LastCondition holds the R1C1 text of an expression read back from a save.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool LastConditionDeserializedFromExpression
        {
            get { return lastConditionFromExpression; }
        }

        /// <summary>
        /// Gets or sets the first condition expression to apply the style to.
        /// </summary>
        public Expression FirstConditionExpression
        {
            get { return firstConditionExpression; }
            set { firstConditionExpression = value; }
        }

        /// <summary>
        /// Gets or sets the last condition expression to apply the style to.
        /// </summary>
        public Expression LastConditionExpression
        {
            get { return lastConditionExpression; }
            set { lastConditionExpression = value; }
        }

        /// <summary>
        /// Gets or sets the comparison operator of the condition.
        /// </summary>
        public ComparisonOperator ComparisonOperator
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// Remembers the cell the format belongs to, for writing expression conditions.
        /// </summary>
        internal void PrepareSerialize(int row, int column)
        {
            this.row = row;
            this.column = column;
        }

        /// <summary>
        /// Serializes the conditional format with its conditions unparsed for the cell it belongs to.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            return Serialize(w, row, column);
        }

        /// <summary>
        /// Serializes the conditional format, expression conditions unparsed in R1C1 form
        /// relative to the given cell (-1: a whole row or column).
        /// </summary>
        public bool Serialize(XmlTextWriter w, int row, int column)
        {
            w.WriteStartElement("ConditionalFormat");
            if (style != null)
            {
                w.WriteStartElement("Style");
                style.Serialize(w);
                w.WriteEndElement();
            }
            if (firstCondition != null)
            {
                w.WriteElementString(firstConditionFromExpression ? "FirstConditionExpression" : "FirstCondition", firstCondition);
            }
            else if (firstConditionExpression != null)
            {
                w.WriteElementString("FirstConditionExpression", new Model.Parser().Unparse(firstConditionExpression, row, column, true));
            }
            if (lastCondition != null)
            {
                w.WriteElementString(lastConditionFromExpression ? "LastConditionExpression" : "LastCondition", lastCondition);
            }
            else if (lastConditionExpression != null)
            {
                w.WriteElementString("LastConditionExpression", new Model.Parser().Unparse(lastConditionExpression, row, column, true));
            }
            Serializer.SerializeEnum(op, "Op", w);
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Deserializes the conditional format from the ConditionalFormat element the reader is on;
        /// returns true at its end tag.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool read = false;
            bool inOp = false;
            while (true)
            {
                if (read && !r.Read())
                    break;
                read = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name == "Style")
                        {
                            style = new NamedStyle();
                            style.Deserialize(Serializer.ExtractNode(r));
                            // ExtractNode left the reader after the Style element.
                            read = false;
                        }
                        else if (r.Name == "FirstCondition")
                        {
                            firstCondition = Serializer.DeserializeString(r);
                            firstConditionFromExpression = false;
                        }
                        else if (r.Name == "FirstConditionExpression")
                        {
                            firstCondition = Serializer.DeserializeString(r);
                            firstConditionFromExpression = true;
                        }
                        else if (r.Name == "LastCondition")
                        {
                            lastCondition = Serializer.DeserializeString(r);
                            lastConditionFromExpression = false;
                        }
                        else if (r.Name == "LastConditionExpression")
                        {
                            lastCondition = Serializer.DeserializeString(r);
                            lastConditionFromExpression = true;
                        }
                        else if (r.Name == "Op")
                        {
                            inOp = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (inOp)
                            op = (ComparisonOperator)Serializer.DeserializeEnumValue(r.Value, typeof(ComparisonOperator));
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name == "ConditionalFormat")
                            return true;
                        if (r.Name == "Op")
                            inOp = false;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a copy sharing the style and the expressions.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
