using System;
using System.Collections;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
    /// Specifies how to create a Group.
	/// </summary>
	[Serializable]
    public class Group : ICanSerializeXml, ISerializeSupport
    {
        Group _parent;
        int _column = -1;
        string _text = string.Empty;
        ArrayList _rows = new ArrayList();
        bool _expanded = true;
        GroupDataModel _groupDataModel;
        bool _ascending = true;
        int _width;

        /// <summary>
        /// Gets the model this group belongs to.
        /// </summary>
        public GroupDataModel Target
        {
            get { return _groupDataModel; }
        }

        /// <summary>
        /// Only set through the GroupFooter setter, which keeps the footer and data model
        /// registration in step.
        /// </summary>
        private GroupFooter _groupFooter = null;
        
        /// <summary>
        /// Gets or sets the footer of the group.
        /// </summary>
        public GroupFooter GroupFooter
        {
            get { return _groupFooter; }
            set
            {
                // Detaches the old footer from the model before replacing it; this assumes
                // _groupDataModel is not null.
                if (_groupFooter != null)
                {
                    _groupDataModel.DetachFooter(_groupFooter);
                    _groupFooter.DetachModel();
                }
                _groupFooter = value;
                if (_groupFooter != null)
                {
                    _groupFooter.AttachGroup(this);
                    _groupDataModel.AttachFooter(_groupFooter);
                }
            }
        }

        /// <summary>
        /// Returns the group level.
        /// </summary>
        /// <returns>The group level starting from 0.</returns>
        internal int GetDepth()
        {
            // A root group has depth 0; each parent adds 1.
            int index = 0;
            Group g = this;
            while (g._parent != null)
            {
                g = g._parent;
                index++;
            }
            return index;
        }

        /// <summary>
        /// Implements the ICanSerializeXml.Serialize member.
        /// </summary>
        /// <param name="w">The writer to serialize data.</param>
        /// <returns>True if it can serialize the data,false otherwise.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // ascending and expanded are written only when true; on load, a missing element means
            // false.
            if (_ascending)
                Serializer.SerializeObject(_ascending, "ascending", w);
            Serializer.SerializeObject(_column, "column", w);
            if (_expanded)
                Serializer.SerializeObject(_expanded, "expanded", w);
            // The footer is written even when null, as is every other field.
            Serializer.SerializeObject(_groupFooter, "groupFooter", w);
            Serializer.SerializeObject(_rows, "rows", w);
            Serializer.SerializeObject(_text, "text", w);
            Serializer.SerializeObject(_width, "width", w);
            return true;
        }

        /// <summary>
        /// Implements the ICanSerializeXml.Deserialize member.
        /// </summary>
        /// <param name="r">The reader to read serialized data.</param>
        /// <returns>True if it's deserialized,false otherwise.</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
            {
                return true;
            }
            // The defaults are cleared because only the presence of the elements turns them back
            // on.
            _ascending = false;
            _expanded = false;
            // A missing text element leaves the text null, not empty.
            _text = null;
            bool isColumn = false;
            bool isText = false;
            bool isWidth = false;
            bool keep = true;
            // keep is false after nested deserialization, which already moved the reader, so the
            // next node is read without calling Read.
            while (keep ? r.Read() : true)
            {
                keep = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ascending"))
                        {
                            _ascending = true;
                        }
                        else if (r.Name.Equals("expanded"))
                        {
                            _expanded = true;
                        }
                        else if (r.Name.Equals("groupFooter"))
                        {
                            // A loaded footer is assigned directly, skipping AttachGroup and
                            // AttachFooter; it has no group until attached.
                            _groupFooter = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GroupFooter)) as GroupFooter;
                            keep = false;
                        }
                        else if (r.Name.Equals("rows"))
                        {
                            _rows = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ArrayList)) as ArrayList; 
                            keep = false;
                        }
                        else if (r.Name.Equals("column"))
                        {
                            isColumn = true;
                        }
                        else if (r.Name.Equals("text"))
                        {
                            isText = true;
                        }
                        else if (r.Name.Equals("width"))
                        {
                            isWidth = true;
                        }
                        break;
                    // Text belongs to whichever of column, text or width is open; other text is
                    // ignored.
                    case XmlNodeType.Text:
                        if (isColumn)
                        {
                            _column = XmlConvert.ToInt32(r.Value);
                        }
                        else if (isText)
                        {
                            _text = r.Value;
                        }
                        else if (isWidth)
                        {
                            _width = XmlConvert.ToInt32(r.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("column"))
                        {
                            isColumn = false;
                        }
                        else if (r.Name.Equals("text"))
                        {
                            isText = false;
                        }
                        else if (r.Name.Equals("width"))
                        {
                            isWidth = false;
                        }
                        break;
                }
            }
            return true;
        }

        internal void PropagateWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            if (GroupFooter != null)
            {
                GroupFooter.SetWorksheet(worksheet);
            }
        }

        /// <summary>
        /// Creates an instance of Group.
        /// </summary>
        public Group()
        {
        }

        /// <summary>
        /// Creates an instance of group.
        /// </summary>
        /// <param name="target">The GroupDataModel.</param>
        /// <param name="parent">The parent of the group.</param>
        /// <param name="column">The column to sort.</param>
        /// <param name="ascending">If the order is ascending.</param>
        public Group(GroupDataModel target, Group parent, int column, bool ascending) : this(target, parent, null, column, ascending)
        {
        }

        /// <summary>
        /// Creates an instance of group.
        /// </summary>
        /// <param name="target">The GroupDataModel.</param>
        /// <param name="parent">The parent of the group.</param>
        /// <param name="text">The label to display in the header.</param>
        /// <param name="column">The column to sort.</param>
        /// <param name="ascending">If the order is ascending.</param>
        public Group(GroupDataModel target, Group parent, string text, int column, bool ascending)
        {
            _parent = parent;
            _text = text;
            _column = column;
            _groupDataModel = target;
            _ascending = ascending;
            if (parent != null)
            {
                // A child is added to its parent's Rows, so Rows can hold both row data and nested
                // groups.
                parent.Rows.Add(this);
            }
        }

        /// <summary>
        /// Gets or sets the label in the group.
        /// </summary>
        public string Text
        {
            get { return _text; }
            // Assumes a target model exists; groups made with the empty constructor would throw
            // here.
            set { _text = value; _groupDataModel.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.CellsUpdated); }
        }

        /// <summary>
        /// Gets the rows this group has.
        /// </summary>
        public ArrayList Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// Gets the parent of this group.
        /// </summary>
        public Group Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets or sets if the group is expanded.
        /// </summary>
        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; _groupDataModel.RaiseChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated); }
        }

        /// <summary>
        /// Gets the column this group is based on.
        /// </summary>
        public int Column
        {
            get { return _column; }
        }

        /// <summary>
        /// Gets if it is sorted in ascending order.
        /// </summary>
        public bool Ascending
        {
            get { return _ascending; }
        }

        internal int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets whether the group can be serialized to XML.
        /// </summary>
        public bool CanSerializeXml
        {
            get { return true; }
        }

    }
}
