/*
 * Holds a conditional style rule: a named style, a comparison operator, and a first and a last
 * condition, each kept as text or as a parsed Expression. The rule can be saved and restored three
 * ways: through .NET binary serialization (the SerializationInfo constructor and GetObjectData),
 * through XML (the Serialize overloads and Deserialize), and by copying with Clone. When a
 * condition exists only as an Expression, it is turned into text by unparsing it relative to a
 * cell. GetObjectData takes that cell from SetCellRef, while the second Serialize overload takes
 * it as arguments.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents a style to be applied when the value of a cell is within a certain range.
    /// </summary>
    [Serializable]
    public class ConditionalFormat : ICloneable, ISerializable, ISerializeSupport
    {
        NamedStyle style;
        Expression firstConditionExpression;
        Expression lastConditionExpression;
        string firstCondition;
        string lastCondition;
        ComparisonOperator op;
        static int saveVersion;

        /// <summary>
        /// Represent a style to be applied when the value of a cell is within a certain range.
        /// </summary>
        public ConditionalFormat()
        {
        }

        /// <summary>
        /// Represents a style to be applied when the value of a cell is within a certain range.
        /// </summary>
        /// <param name="style">Style to apply.</param>
        public ConditionalFormat(NamedStyle style)
        {
            this.style = style;
        }		

        /// <summary>
        /// Restores only the text forms of the conditions, so a rule saved from expressions comes
        /// back with FirstCondition and LastCondition set and both Expression properties null.
        /// </summary>
        public ConditionalFormat(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("saveVersion");

            style = (NamedStyle)info.GetValue("style", typeof(NamedStyle));
            firstCondition = info.GetString("firstCondition");
            lastCondition = info.GetString("lastCondition");
            op = (ComparisonOperator)info.GetValue("op", typeof(ComparisonOperator));
        }

        /// <summary>
        /// For each condition, the stored text is written if there is one; otherwise the expression
        /// is unparsed relative to the row and column last passed to SetCellRef (both 0 if it was
        /// never called); otherwise null is written.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            string f = firstCondition;
            string l = lastCondition;
            if (f == null && firstConditionExpression != null)            
            {
                f = new Model.Parser().Unparse(firstConditionExpression, row, column, true);
            }
            if (l == null && lastConditionExpression != null)            
            {
               l = new Model.Parser().Unparse(lastConditionExpression, row, column, true);
            }
            info.AddValue("saveVersion", saveVersion);
            info.AddValue("style", style);
            info.AddValue("firstCondition", f);
            info.AddValue("lastCondition", l);
            info.AddValue("op", op);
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
        /// True only after Deserialize filled FirstCondition from a FirstConditionExpression
        /// element. Serialize(w, row, column) uses the same flag to write the text back under that
        /// element name.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool FirstConditionDeserializedFromExpression
        {
            get { return firstConditionFromExpression; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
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
        /// Gets or sets the last condition expression to apply to style to.
        /// </summary>
        public Expression LastConditionExpression
        {
            get { return lastConditionExpression; }
            set { lastConditionExpression = value; }
        }

        /// <summary>
        /// Gets or sets the condition operator to apply to the style.
        /// </summary>
        public ComparisonOperator ComparisonOperator
        {
            get { return op; }
            set { op = value; }
        }

        /// <summary>
        /// Serialize the conditional format.
        /// </summary>
        /// <param name="w">The XmlTextWriter to serialize to.</param>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            w.WriteStartElement("ConditionalFormat");

            w.WriteStartElement("Style");
            style.Serialize(w);
            w.WriteEndElement();

            if (firstCondition != null)
            {
                Serializer.SerializeString(firstCondition, "FirstCondition", w);
            }
            if (lastCondition != null)
            {
                Serializer.SerializeString(lastCondition, "LastCondition", w);
            }
            Serializer.SerializeEnum(op, "Op", w);
 
            w.WriteEndElement();

            return true; 
        }

        /// <summary>
        /// Serialize the conditional format, unparsing the condition expressions relative to the given cell.
        /// </summary>
        /// <param name="w">The XmlTextWriter to serialize to.</param>
        public bool Serialize(System.Xml.XmlTextWriter w, int row, int column)
        {
            // Unlike the overload above, this one also saves expression-only conditions, unparsing
            // them relative to the given row and column.
            w.WriteStartElement("ConditionalFormat");

            w.WriteStartElement("Style");
            style.Serialize(w);
            w.WriteEndElement();

            if (firstCondition != null)
            {
                // Text that was read from a FirstConditionExpression element is written back under
                // the same element name, so a load and save round trip keeps the kind of
                // condition.
                if (firstConditionFromExpression) 
                {
                   w.WriteElementString("FirstConditionExpression", firstCondition);
                }
                else 
                {
                   w.WriteElementString("FirstCondition", firstCondition);
                }
            }
            else if (firstConditionExpression != null)
            {
                Model.Parser p = new Model.Parser();
                string firstExpression = p.Unparse(firstConditionExpression, row, column, true);
                w.WriteElementString("FirstConditionExpression", firstExpression);
            }
            if (lastCondition != null)
            {
                if (lastConditionFromExpression) 
                {
                    w.WriteElementString("LastConditionExpression", lastCondition);
                }
                else 
                {
                    w.WriteElementString("LastCondition", lastCondition);
                }
            }
            else if (lastConditionExpression != null)
            {
                Model.Parser p = new Model.Parser();
                string lastExpression = p.Unparse(this.lastConditionExpression, row, column,true);
                w.WriteElementString("LastConditionExpression", lastExpression);
            }
            Serializer.SerializeEnum(this.op, "Op", w);

            w.WriteEndElement();

            return true; 
        }


        /// <summary>
        /// Deserialize the conditional format.
        /// </summary>
        /// <param name="r">The XmlNodeReader to deserialize from.</param>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // read starts false so the first pass examines the node the reader is already on.
            // After that, each pass calls Read before handling a node.
            bool read = false;

            // Set while the reader is inside an Op element, so that only the Text node inside Op
            // is parsed as the operator.
            bool opFlag = false;
            while(true) 
            {
                if (read)
                {
                    if (!r.Read()) 
                    {
                        break;
                    }
                }
                read = true;

                System.Xml.XmlNodeType nType = r.NodeType;
                switch (nType) 
                {
                    case System.Xml.XmlNodeType.Element:
                        // The nested style is deserialized from the extracted node. read is then
                        // cleared so the next pass looks at the reader's current node without
                        // calling Read again.
                        if (r.Name.Equals("Style"))
                        {
                            style = new NamedStyle();
                            style.Deserialize(Serializer.ExtractNode(r));
                            read = false;
                        }
                        else if (r.Name.Equals("FirstCondition"))
                        {
                            FirstCondition = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("FirstConditionExpression"))
                        {
                            FirstCondition = Serializer.DeserializeString(r);
                            // Records that this text came from an expression element, for
                            // FirstConditionDeserializedFromExpression and for re-serialization.
                            firstConditionFromExpression = true;
                        }
                        else if (r.Name.Equals("LastCondition"))
                        {
                            LastCondition = Serializer.DeserializeString(r);
                        }
                        else if (r.Name.Equals("LastConditionExpression"))
                        {
                            LastCondition = Serializer.DeserializeString(r);
                            // Same as the first-condition case: the text is stored as
                            // LastCondition and its expression origin is flagged.
                            lastConditionFromExpression = true;
                        }
                        else if (r.Name.Equals("Op"))
                        {
                            opFlag = true;
                        }

                        break;					
                    // The closing ConditionalFormat tag ends a successful parse. A closing Op tag
                    // stops later Text nodes from being taken as the operator.
                    case System.Xml.XmlNodeType.EndElement:
                        if (r.Name.Equals("ConditionalFormat"))
                        {
                            return true;
                        }
                        else if (r.Name.Equals("Op"))
                        {
                            opFlag = false;
                        }
                        break;			
                    case System.Xml.XmlNodeType.Text:
                        if (opFlag) 
                        {
                           // Runs for any Text node seen while opFlag is set. With a single text
                           // child, op is assigned once, from that value.
                           op = (ComparisonOperator)Serializer.DeserializeEnumValue(r.Value, typeof(ComparisonOperator));
                        }
                        break;					
				}
			}
            // Reached only when the reader runs out before the closing ConditionalFormat tag.
            // Fields assigned before that point keep their new values.
            return false;
        }

        /// <summary>
        /// Clone the ConditionalFormat.
        /// </summary>
        /// <returns>The Cloned ConditionalFormat</returns>
        public virtual object Clone()
        {
            // Makes a shallow copy: the clone shares the same NamedStyle and Expression instances,
            // so changing the style through one copy affects the other.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Cell reference that GetObjectData uses to unparse expression-only conditions. It is set
        /// through SetCellRef and defaults to 0, 0.
        /// </summary>
        int row;
        int column;
        /// <summary>
        /// Both flags are set only by Deserialize and are copied as they are by Clone.
        /// </summary>
        bool firstConditionFromExpression = false;
        bool lastConditionFromExpression = false;
        /// <summary>
        /// Should be called before binary serialization whenever a condition is held as an
        /// Expression, so the unparsed text is relative to the right cell.
        /// </summary>
        internal void SetCellRef(int row, int column)
        {
            this.row = row;
            this.column = column;
        }
    }
}
