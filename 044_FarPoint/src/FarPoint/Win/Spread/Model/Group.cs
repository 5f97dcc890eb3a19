namespace FarPoint.Win.Spread.Model
{
    using System;
    using System.Collections;
    using System.Xml;

    /// <summary>
    /// Represents a group of rows.
    /// </summary>
    [Serializable]
    public class Group : ICanSerializeXml, ISerializeSupport
    {
        /// <summary>
        /// -1 until a column is given; Deserialize keeps the current value when no column element
        /// is present.
        /// </summary>
        private int m_column = -1;
        private string m_text = string.Empty;
        private ArrayList m_rows = new ArrayList();
        private Group m_parent;
        private GroupDataModel m_dataModel;
        private bool m_expanded = true;
        private bool m_ascending = true;
        private int m_width;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.Group"/> class.
        /// </summary>
        public Group()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.Group"/> class.
        /// </summary>
        /// <param name="target">The GroupDataModel for the group.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="column">The column.</param>
        /// <param name="ascending">A value indicating whether the data is sorted in ascending order.</param>
        public Group(GroupDataModel target, Group parent, int column, bool ascending) : this(target, parent, null, column, ascending)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.Group"/> class.
        /// </summary>
        /// <param name="target">The GroupDataModel for the group.</param>
        /// <param name="parent">The parent group.</param>
        /// <param name="text">The text associated with the group.</param>
        /// <param name="column">The column.</param>
        /// <param name="ascending">A value indicating whether the data is sorted in ascending order.</param>
        public Group(GroupDataModel target, Group parent, string text, int column, bool ascending)
        {
            this.m_parent = parent;
            this.m_text = text;
            this.m_column = column;
            this.m_dataModel = target;
            this.m_ascending = ascending;

            // A child group adds itself to its parent's Rows, so Rows can hold both row entries
            // and nested groups.
            if (parent != null)
                parent.Rows.Add(this);
        }

        /// <summary>
        /// Gets or sets the text of the parent group.
        /// </summary>
        public string Text
        {
            get
            {
                return this.m_text;
            }
            set
            {
                this.m_text = value;
                // Throws when the group was made with the parameterless constructor, because
                // Target is null until a GroupDataModel is given.
                this.Target.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.CellsUpdated);				
            }
        }

        /// <summary>
        /// Gets a collection of the rows in the group.
        /// </summary>
        public ArrayList Rows
        {
            get
            {
                return this.m_rows;
            }
        }

        /// <summary>
        /// Gets the parent of this group.
        /// </summary>
        public Group Parent
        {
            get
            {
                return this.m_parent;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rows of this group are expanded.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return this.m_expanded;
            }
            set
            {
                this.m_expanded = value;
                // Reported as a model update rather than a cell update, since expanding or
                // collapsing changes which rows are visible.
                this.Target.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Gets the column on witch the group is based.
        /// </summary>
        public int Column
        {
            get
            {
                return this.m_column;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the data is sorted in ascending order.
        /// </summary>
        public bool Ascending
        {
            get
            {
                return this.m_ascending;
            }
        }

        internal int Width
        {
            get
            {
                return this.m_width;
            }
            set
            {
                this.m_width = value;
            }
        }

        /// <summary>
        /// Gets the target GroupDataModel fo this group.
        /// </summary>
        public GroupDataModel Target
        {
            get
            {
                return this.m_dataModel;
            }
        }

        /// <summary>
        /// Gets or sets the group footer.
        /// </summary>
        public GroupFooter GroupFooter
        {
            get
            {
                return this.m_groupFooter;
            }
            set
            {
                // The old footer is unhooked and detached before the new one is stored, so it
                // stops sending changes to this group.
                if (this.m_groupFooter != null)
                {
                    this.m_dataModel.UnhookFooter(this.m_groupFooter);
                    this.m_groupFooter.DetachDataModel();
                }
                this.m_groupFooter = value;
                if (this.m_groupFooter != null)
                {
                    // Attach comes before HookFooter so the footer already points at this group
                    // when the data model sees it.
                    this.m_groupFooter.AttachToGroup(this);
                    this.m_dataModel.HookFooter(this.m_groupFooter);
                }
            }
        }

        private GroupFooter m_groupFooter;

        /// <summary>
        /// Number of ancestors: a top-level group returns 0, and a grandchild returns 2.
        /// </summary>
        internal int GetDepth()
        {
            Group group = this;
            int num = 0;
            while (group.m_parent != null)
            {
                num++;
                group = group.m_parent;
            }
            return num;
        }

        /// <summary>
        /// Gets whether the group can be serialized to XML.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }


        #region XMLSerialization

        #region ICanSerializeXml Members

        /// <summary>
        /// Serializes this object.
        /// </summary>
        /// <param name="w">An XML writer.</param>
        /// <returns>Returns true if the group is serialized; otherwise, returns false.</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Booleans are written only when true, and the element's presence alone means true;
            // Deserialize resets both flags to false and sets them when it meets the element.
            if (this.m_ascending)
                Serializer.SerializeObject(this.m_ascending, "ascending", w);
            Serializer.SerializeObject(this.m_column, "column", w);
            if (this.m_expanded)
                Serializer.SerializeObject(this.m_expanded, "expanded", w);
            Serializer.SerializeObject(this.m_groupFooter, "groupFooter", w);
            Serializer.SerializeObject(this.m_rows, "rows", w);
            Serializer.SerializeObject(this.m_text, "text", w);
            Serializer.SerializeObject(this.m_width, "width", w);
            return true;
        }

        /// <summary>
        /// Reads the group from an XML file. 
        /// </summary>
        /// <param name="r">A pointer to the read value.</param>
        /// <returns>Returns true if the group was deserialized; otherwise, returns false.</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            if (((XmlReader) r).IsEmptyElement)
                return true;
            // Starts from false and null so that absent elements read back as false and null,
            // which matches how Serialize leaves them out.
            this.m_ascending = false;
            this.m_expanded = false;
            this.m_text = null;
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            // When false, the next pass skips Read() because the nested deserializer has already
            // moved the reader past its element.
            bool flag4 = true;
            int depth = ((XmlReader) r).Depth;
            while (true)
            {
                if (flag4)
                {
                    if (!((XmlReader) r).Read())
                        break;
                }
                else
                {
                    flag4 = true;
                }
                switch (((XmlReader) r).NodeType)
                {
                    case XmlNodeType.Element:
                        if (((XmlReader) r).Name.Equals("ascending"))
                        {
                            this.m_ascending = true;
                            continue;
                        }
                        if (((XmlReader) r).Name.Equals("expanded"))
                        {
                            this.m_expanded = true;
                            continue;
                        }
                        if (((XmlReader) r).Name.Equals("groupFooter"))
                        {
                            this.m_groupFooter = (GroupFooter) Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GroupFooter));
                            flag4 = false;
                            continue;
                        }
                        if (((XmlReader) r).Name.Equals("rows"))
                        {
                            this.m_rows = (ArrayList) Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ArrayList));
                            flag4 = false;
                            continue;
                        }
                        if (((XmlReader) r).Name.Equals("column"))
                        {
                            flag = true;
                            continue;
                        }
                        if (((XmlReader) r).Name.Equals("text"))
                        {
                            flag2 = true;
                            continue;
                        }
                        if (!((XmlReader) r).Name.Equals("width"))
                            continue;
                        flag3 = true;
                        continue;

                    case XmlNodeType.Text:
                        // Text is routed by whichever of column, text or width is open; each flag
                        // is cleared at its end element so later text is not taken for it.
                        if (flag)
                        {
                            // Throws FormatException on text that is not an integer.
                            this.m_column = XmlConvert.ToInt32(((XmlReader) r).Value);
                            continue;
                        }
                        if (flag2)
                        {
                            this.m_text = ((XmlReader) r).Value;
                            continue;
                        }
                        if (!flag3)
                            continue;
                        this.m_width = XmlConvert.ToInt32(((XmlReader) r).Value);
                        continue;

                    case XmlNodeType.EndElement:
                        if (((XmlReader) r).Depth == depth)
                        {
                            return true;
                        }
                        if (((XmlReader) r).Name.Equals("column"))
                        {
                            flag = false;
                        }
                        else if (((XmlReader) r).Name.Equals("text"))
                        {
                            flag2 = false;
                        }
                        else if (((XmlReader) r).Name.Equals("width"))
                        {
                            flag3 = false;
                        }
                        continue;

                    default:
                        continue;
                }
            }
            return true;
        }

        internal void ApplyToWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            if (this.GroupFooter != null)
                this.GroupFooter.ApplyToWorksheet(worksheet);
        }
        #endregion
        #endregion
    }
}
