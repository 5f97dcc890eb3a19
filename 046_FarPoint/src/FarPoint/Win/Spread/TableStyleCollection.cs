using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The table styles of a control: the custom styles kept (and saved) with the control, by name,
    /// the names of the workbook's built-in table styles, and the style new tables take.
    /// </summary>
    public class TableStyleCollection : ISerializeSupport
    {
        /// <summary>The style new tables take unless another one is set.</summary>
        internal const string DefaultStyleName = "TableStyleMedium2";

        private readonly List<TableStyle> items = new List<TableStyle>();
        private string defaultStyle = DefaultStyleName;

        /// <summary>The workbook whose built-in table styles the collection offers.</summary>
        internal GrapeCity.Spreadsheet.Workbook Owner;

        /// <summary>Raised when a style is added, the collection is cleared or the default style changes.</summary>
        public event TableStyleCollectionChangedEventHandler CollectionChanged;

        public TableStyleCollection(GrapeCity.Spreadsheet.Workbook workbook)
        {
            Owner = workbook;
        }

        /// <summary>The number of custom styles.</summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>The custom style of that name (without case), or null.</summary>
        public TableStyle this[string name]
        {
            get
            {
                foreach (TableStyle style in items)
                {
                    if (string.Equals(style.Name, name, StringComparison.OrdinalIgnoreCase))
                        return style;
                }
                return null;
            }
        }

        /// <summary>The name of the style new tables take.</summary>
        public string DefaultStyle
        {
            get { return defaultStyle; }
            set
            {
                if (defaultStyle == value)
                    return;
                defaultStyle = value;
                OnCollectionChanged(value, TableStyleCollectionChangedType.ItemChanged);
            }
        }

        /// <summary>The names of the built-in table styles of the workbook.</summary>
        public List<string> BuiltInTableStyleName
        {
            get
            {
                var names = new List<string>();
                if (Owner != null)
                {
                    foreach (GrapeCity.Spreadsheet.ITableStyle style in Owner.TableStyles)
                    {
                        var native = style as GrapeCity.Spreadsheet.TableStyle;
                        if (native != null && native.IsBuiltIn && native.IsTableStyle)
                            names.Add(native.Name);
                    }
                }
                return names;
            }
        }

        /// <summary>Adds a custom style; a style of the same name is replaced.</summary>
        public void Add(TableStyle style)
        {
            if (style == null)
                throw new ArgumentNullException("style");
            TableStyle existing = this[style.Name];
            if (existing != null)
                items.Remove(existing);
            items.Add(style);
            OnCollectionChanged(style.Name, existing != null ? TableStyleCollectionChangedType.ItemChanged : TableStyleCollectionChangedType.ItemAdded);
        }

        /// <summary>Removes all custom styles; the default style is set back.</summary>
        public void Clear()
        {
            items.Clear();
            defaultStyle = DefaultStyleName;
            OnCollectionChanged(null, TableStyleCollectionChangedType.Cleared);
        }

        /// <summary>
        /// The style of that name: the custom one, else the workbook's (built-in or read from a file)
        /// as a style bound to it; null when neither has it.
        /// </summary>
        internal TableStyle GetTableStyle(string name, RalraNo spread)
        {
            TableStyle style = this[name];
            if (style != null || string.IsNullOrEmpty(name))
                return style;
            GrapeCity.Spreadsheet.Workbook workbook = spread != null ? spread.Workbook : Owner;
            if (workbook == null)
                return null;
            GrapeCity.Spreadsheet.ITableStyle native = workbook.TableStyles[name];
            return native == null ? null : new TableStyle(native, (SpreadWorkbookImpl)workbook);
        }

        /// <summary>Sets the workbook of a collection read from XML (the reader made it with the one of the control).</summary>
        internal void AttachWorkbook(GrapeCity.Spreadsheet.Workbook workbook)
        {
            Owner = workbook;
        }

        private void OnCollectionChanged(string name, TableStyleCollectionChangedType type)
        {
            TableStyleCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
                handler(this, new TableStyleCollectionChangedEventArgs(name, type));
        }

        #region ISerializeSupport

        public bool Serialize(XmlTextWriter w)
        {
            if (defaultStyle != DefaultStyleName)
                Serializer.SerializeString(defaultStyle, "DefaultStyle", w);
            foreach (TableStyle style in items)
                Serializer.SerializeObject(style, "TableStyle", w, Assembly.GetExecutingAssembly());
            return true;
        }

        public bool Deserialize(XmlNodeReader r)
        {
            // CreateObjectInstanceAndDeserialize leaves the reader on the next node, so the next
            // pass does not read again after a style.
            bool read = true;
            if (r.IsEmptyElement)
                return true;
            while (true)
            {
                if (read && !r.Read())
                    break;
                read = true;
                if (r.NodeType == XmlNodeType.EndElement && r.Name.Equals("TableStyleCollection"))
                    break;
                if (r.NodeType != XmlNodeType.Element)
                    continue;
                if (r.Name.Equals("DefaultStyle"))
                {
                    defaultStyle = Serializer.DeserializeString(r);
                }
                else if (r.Name.Equals("TableStyle"))
                {
                    TableStyle style = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(TableStyle)) as TableStyle;
                    if (style != null)
                        items.Add(style);
                    read = false;
                }
            }
            return true;
        }

        #endregion

        /// <summary>Makes the collection a saved control reads into, for the control's workbook.</summary>
        internal class TableStyleInjector : IDeserializeInjector
        {
            private readonly GrapeCity.Spreadsheet.Workbook workbook;

            public TableStyleInjector(GrapeCity.Spreadsheet.Workbook workbook)
            {
                this.workbook = workbook;
            }

            public object Preprocess(object e)
            {
                return new TableStyleCollection(workbook);
            }
        }
    }
}
