/*
 * Keeps a group of sparklines that share a type, settings and a renderer, in one of two states.
 * While detached, the group field is null and the items list holds the sparklines. Once
 * ToSparklineGroup runs, the group wraps a worksheet sparkline group, and Count, the indexer and
 * enumeration read from it instead. The indexer caches an ExcelSparkline wrapper in each worksheet
 * sparkline's Tag. Add, Remove, Clear and changes to the settings or renderer raise the matching
 * events. Binary and XML serialization both rebuild the group as a detached one, with its
 * sparklines in the items list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A group of sparklines drawn alike (line, column or win/loss, with shared settings). A group
    /// is detached (its sparklines and settings kept here) until the sheet's container adds it;
    /// it then wraps the worksheet's sparkline group and reads and writes through it.
    /// </summary>
    [Serializable]
    public class ExcelSparklineGroup : ISparklineGroup, ISheetCellRangeSupport, IDisposable
    {
        /// <summary>
        /// The sparklines of a detached group. They are moved into the worksheet group and the list
        /// is emptied when ToSparklineGroup runs with a sheet.
        /// </summary>
        private readonly List<ISparkline> items = new List<ISparkline>();
        private ISparklineSetting setting;
        private SparklineType type;
        private ISparklineRenderer renderer;

        /// <summary>
        /// The worksheet links and the event delegates are marked NonSerialized, so a deserialized
        /// group starts detached and without handlers.
        /// </summary>
        [NonSerialized]
        private GrapeCity.Spreadsheet.Worksheet worksheet;
        [NonSerialized]
        private SparklineStorage storage;
        [NonSerialized]
        private GrapeCity.Spreadsheet.SparklineGroup group;

        [NonSerialized]
        private EventHandler updated;
        [NonSerialized]
        private EventHandler clearItems;
        [NonSerialized]
        private ItemEventHandler itemAdded;
        [NonSerialized]
        private ItemEventHandler itemRemoved;
        [NonSerialized]
        private ItemEventHandler itemUpdated;
        [NonSerialized]
        private ReloadSheetCellRangeEventHandler formulaChanged;

        /// <summary>
        /// Used when no settings are given. It leaves the type at the enum's default value.
        /// </summary>
        private ExcelSparklineGroup()
        {
            setting = new ExcelSparklineSetting();
        }

        /// <summary>
        /// Creates a detached group of the type with the settings.
        /// </summary>
        public ExcelSparklineGroup(ExcelSparklineSetting setting, SparklineType type)
        {
            // A null setting is replaced by a default ExcelSparklineSetting, so Setting is
            // non-null after this constructor.
            this.setting = setting ?? new ExcelSparklineSetting();
            this.type = type;
        }

        /// <summary>
        /// Creates a detached group of the type with the settings, for the sparklines of a worksheet.
        /// </summary>
        internal ExcelSparklineGroup(ExcelSparklineSetting setting, SparklineType type, GrapeCity.Spreadsheet.Worksheet worksheet)
            : this(setting, type)
        {
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Wraps a group of the worksheet's sparklines.
        /// </summary>
        internal ExcelSparklineGroup(SparklineStorage storage, GrapeCity.Spreadsheet.SparklineGroup group)
        {
            // Builds an attached wrapper. The worksheet, type and settings are all read from the
            // existing worksheet group rather than passed in.
            this.storage = storage;
            this.group = group;
            this.worksheet = group.Worksheet;
            this.type = ToSparklineType(group.Type);
            this.setting = new ExcelSparklineSetting(group);
        }

        /// <summary>
        /// Restores the fields GetObjectData wrote. All sparklines go into the items list, so the
        /// restored group is detached.
        /// </summary>
        protected ExcelSparklineGroup(SerializationInfo info, StreamingContext context)
        {
            setting = (ISparklineSetting)info.GetValue("setting", typeof(ISparklineSetting));
            type = (SparklineType)info.GetValue("type", typeof(SparklineType));
            renderer = (ISparklineRenderer)info.GetValue("renderer", typeof(ISparklineRenderer));
            ISparkline[] sparklines = (ISparkline[])info.GetValue("sparklines", typeof(ISparkline[]));
            if (sparklines != null)
                items.AddRange(sparklines);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("setting", setting);
            info.AddValue("type", type);
            info.AddValue("renderer", renderer);
            // Copies through enumeration rather than items, so an attached group also saves its
            // sparklines, as the wrappers returned by the indexer.
            List<ISparkline> sparklines = new List<ISparkline>(this);
            info.AddValue("sparklines", sparklines.ToArray());
        }

        #region group

        /// <summary>
        /// Gets the worksheet's sparkline group the group wraps, or null while it is detached.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup Group
        {
            get { return group; }
        }

        /// <summary>
        /// Gets or sets the sparkline storage of the worksheet the group is in.
        /// </summary>
        internal SparklineStorage Storage
        {
            get { return storage; }
            set { storage = value; }
        }

        /// <summary>
        /// Gets or sets the settings of the group.
        /// </summary>
        public ISparklineSetting Setting
        {
            get { return setting; }
            // An ExcelSparklineSetting is pushed into an attached worksheet group and linked to
            // it. Any other ISparklineSetting is only stored. Updated is raised in every case.
            set
            {
                setting = value;
                ExcelSparklineSetting excelSetting = value as ExcelSparklineSetting;
                if (group != null && excelSetting != null)
                {
                    excelSetting.ApplyToGroup(group);
                    excelSetting.sparklineGroup = group;
                }
                OnUpdated();
            }
        }

        /// <summary>
        /// Gets or sets the renderer that draws the sparklines; by default the one of the group's type.
        /// </summary>
        public ISparklineRenderer Renderer
        {
            get
            {
                // Created lazily from the type: Column gives a column renderer, Winloss a win/loss
                // renderer, and any other value a line renderer. The instance is then kept until
                // it is replaced.
                if (renderer == null)
                {
                    switch (type)
                    {
                        case SparklineType.Column:
                            renderer = new ColumnSparklineRenderer();
                            break;
                        case SparklineType.Winloss:
                            renderer = new WinLossSparklineRenderer();
                            break;
                        default:
                            renderer = new LineSparklineRenderer();
                            break;
                    }
                }
                return renderer;
            }
            set
            {
                renderer = value;
                OnUpdated();
            }
        }

        /// <summary>
        /// Gives the worksheet kind of a sparkline type.
        /// </summary>
        internal static SparkType ToSparkType(SparklineType type)
        {
            // Any type other than Column or Winloss maps to Line, so an unlisted enum value
            // becomes a line sparkline in the worksheet.
            switch (type)
            {
                case SparklineType.Column:
                    return SparkType.Column;
                case SparklineType.Winloss:
                    return SparkType.WinLoss;
                default:
                    return SparkType.Line;
            }
        }

        /// <summary>
        /// Inverse of ToSparkType. For example, SparkType.WinLoss gives SparklineType.Winloss,
        /// which ToSparkType maps back to SparkType.WinLoss.
        /// </summary>
        private static SparklineType ToSparklineType(SparkType type)
        {
            switch (type)
            {
                case SparkType.Column:
                    return SparklineType.Column;
                case SparkType.WinLoss:
                    return SparklineType.Winloss;
                default:
                    return SparklineType.Line;
            }
        }

        /// <summary>
        /// Gives the worksheet's group of this group, making it (with a worksheet sparkline for each
        /// detached sparkline) when the group is detached.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup ToSparklineGroup()
        {
            // Once attached, the same worksheet group is always returned. Repeated calls neither
            // rebuild it nor add sparklines again.
            if (group != null)
                return group;
            // The sheet given at construction takes precedence; otherwise the storage's worksheet
            // is used.
            GrapeCity.Spreadsheet.Worksheet sheet = worksheet ?? (storage != null ? storage.Worksheet : null);
            ExcelSparklineSetting excelSetting = setting as ExcelSparklineSetting ?? new ExcelSparklineSetting();
            group = new GrapeCity.Spreadsheet.SparklineGroup(sheet);
            excelSetting.ApplyToGroup(group);
            excelSetting.sparklineGroup = group;
            group.Type = ToSparkType(type);
            // The Tag links the worksheet group back to this wrapper.
            group.Tag = this;
            if (sheet != null)
            {
                // Only ExcelSparkline items get a worksheet sparkline. Each one is cross-linked
                // both ways: the Tag points to the wrapper, and the wrapper's sparkline field
                // points to the worksheet sparkline.
                foreach (ISparkline item in items)
                {
                    ExcelSparkline sparkline = item as ExcelSparkline;
                    if (sparkline == null)
                        continue;
                    GrapeCity.Spreadsheet.Sparkline added = group.Add(sparkline.Row, sparkline.Column, sparkline.Formula);
                    added.Tag = sparkline;
                    sparkline.sparkline = added;
                }
                // Clearing the list keeps a sparkline from being counted in both places: Count now
                // reads group.Count instead of items.
                items.Clear();
            }
            return group;
        }

        /// <summary>
        /// Gets the single cells the sparklines of the group are drawn in.
        /// </summary>
        internal List<CellRange> CopyCellRanges()
        {
            // Each sparkline occupies exactly one cell. For example, a sparkline at row 3, column
            // 5 gives CellRange(3, 5, 1, 1).
            List<CellRange> ranges = new List<CellRange>();
            foreach (ISparkline sparkline in this)
                ranges.Add(new CellRange(sparkline.Row, sparkline.Column, 1, 1));
            return ranges;
        }

        /// <summary>
        /// Creates a detached group with a copy of the settings and no sparklines.
        /// </summary>
        public ISparklineGroup CloneSetting()
        {
            // Only an ExcelSparklineSetting is copied; any other setting type yields default
            // settings in the copy.
            ExcelSparklineSetting copy = new ExcelSparklineSetting();
            ExcelSparklineSetting excelSetting = setting as ExcelSparklineSetting;
            if (excelSetting != null)
                copy.CopySettings(excelSetting);
            // The clone keeps the worksheet but no group or storage, so it stays detached until it
            // is attached itself.
            ExcelSparklineGroup clone = new ExcelSparklineGroup(copy, type, worksheet);
            // The renderer is shared by reference, not copied. If it is null, each group later
            // creates its own.
            clone.renderer = renderer;
            return clone;
        }

        /// <summary>
        /// Creates a detached copy of the group with copies of its sparklines.
        /// </summary>
        public object Clone()
        {
            // Each sparkline is cloned into the new group's items list, so the copy shares no
            // sparklines with this group.
            ExcelSparklineGroup clone = (ExcelSparklineGroup)CloneSetting();
            foreach (ISparkline sparkline in this)
                clone.items.Add((ISparkline)sparkline.Clone());
            return clone;
        }

        #endregion

        #region sparklines

        /// <summary>
        /// Gets the number of sparklines.
        /// </summary>
        public int Count
        {
            // An attached group counts the worksheet group's sparklines. A detached group counts
            // its items list.
            get { return group != null ? group.Count : items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the sparkline at the index.
        /// </summary>
        public ISparkline this[int index]
        {
            get
            {
                if (group == null)
                    return items[index];
                // A worksheet sparkline that has no wrapper yet gets one here. The wrapper is
                // stored in its Tag, so later reads return the same object.
                GrapeCity.Spreadsheet.Sparkline sparkline = group[index];
                ExcelSparkline wrapper = sparkline.Tag as ExcelSparkline;
                if (wrapper == null)
                {
                    wrapper = new ExcelSparkline(storage, sparkline);
                    sparkline.Tag = wrapper;
                }
                return wrapper;
            }
        }

        /// <summary>
        /// Adds a sparkline; in an attached group it gets a worksheet sparkline at once.
        /// </summary>
        public void Add(ISparkline item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            ExcelSparkline sparkline = item as ExcelSparkline;
            // The sparkline enters the worksheet at once only when the group is attached to a
            // worksheet and the item is an ExcelSparkline. Otherwise it is held in the items list.
            if (group != null && group.Worksheet != null && sparkline != null)
            {
                GrapeCity.Spreadsheet.Sparkline added = group.Add(sparkline.Row, sparkline.Column, sparkline.Formula);
                added.Tag = sparkline;
                sparkline.sparkline = added;
                sparkline.storage = storage;
            }
            else
            {
                items.Add(item);
            }
            // The group forwards each sparkline's Updated event as ItemUpdated, with the sparkline
            // as the item.
            item.Updated += OnItemUpdated;
            if (itemAdded != null)
                itemAdded(this, new ItemEventArgs(item));
        }

        /// <summary>
        /// Removes a sparkline; in an attached group its cell is cleared in the worksheet.
        /// </summary>
        public bool Remove(ISparkline item)
        {
            // Membership is checked first, so an unknown or null item returns false and raises no
            // events.
            if (item == null || !Contains(item))
                return false;
            // If the item is not in the items list, it belongs to the attached worksheet group. It
            // is then removed by clearing its cell in the worksheet storage.
            if (!items.Remove(item) && storage != null)
                storage.Clear(item.Row, item.Column);
            item.Updated -= OnItemUpdated;
            if (itemRemoved != null)
                itemRemoved(this, new ItemEventArgs(item));
            // Removing the last sparkline also raises ClearItems, after ItemRemoved.
            if (Count == 0 && clearItems != null)
                clearItems(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Removes all the sparklines.
        /// </summary>
        public void Clear()
        {
            // The snapshot is taken before anything is cleared, because enumerating an attached
            // group reads the worksheet group that storage.Clear changes.
            List<ISparkline> all = new List<ISparkline>(this);
            items.Clear();
            // Cells are cleared in the worksheet only for an attached group; a detached group just
            // empties its list.
            if (group != null && storage != null)
            {
                foreach (ISparkline sparkline in all)
                    storage.Clear(sparkline.Row, sparkline.Column);
            }
            foreach (ISparkline sparkline in all)
                sparkline.Updated -= OnItemUpdated;
            if (clearItems != null)
                clearItems(this, EventArgs.Empty);
        }

        public bool Contains(ISparkline item)
        {
            foreach (ISparkline sparkline in this)
            {
                // Matches by reference, or by comparing two ExcelSparkline values with ==. The
                // operands are typed as ExcelSparkline, so any == operator that type defines is
                // used.
                if (ReferenceEquals(sparkline, item) || (sparkline is ExcelSparkline && item is ExcelSparkline && (ExcelSparkline)sparkline == (ExcelSparkline)item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// No bounds check is made; the array must have room for Count elements from arrayIndex.
        /// </summary>
        public void CopyTo(ISparkline[] array, int arrayIndex)
        {
            foreach (ISparkline sparkline in this)
                array[arrayIndex++] = sparkline;
        }

        public IEnumerator<ISparkline> GetEnumerator()
        {
            // Count is read once at the start, and each element comes through the indexer, so an
            // attached group yields the cached wrappers.
            for (int i = 0, count = Count; i < count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region events

        /// <summary>
        /// The events use explicit accessors over the NonSerialized delegate fields, so subscribers
        /// are never written by binary serialization.
        /// </summary>
        public event EventHandler Updated
        {
            add { updated += value; }
            remove { updated -= value; }
        }

        public event EventHandler ClearItems
        {
            add { clearItems += value; }
            remove { clearItems -= value; }
        }

        public event ItemEventHandler ItemAdded
        {
            add { itemAdded += value; }
            remove { itemAdded -= value; }
        }

        public event ItemEventHandler ItemRemoved
        {
            add { itemRemoved += value; }
            remove { itemRemoved -= value; }
        }

        public event ItemEventHandler ItemUpdated
        {
            add { itemUpdated += value; }
            remove { itemUpdated -= value; }
        }

        public event ReloadSheetCellRangeEventHandler FormulaChanged
        {
            add { formulaChanged += value; }
            remove { formulaChanged -= value; }
        }

        /// <summary>
        /// Raises ItemUpdated with the updated sparkline as the item and this group as the sender.
        /// </summary>
        private void OnItemUpdated(object sender, EventArgs e)
        {
            if (itemUpdated != null)
                itemUpdated(this, new ItemEventArgs(sender));
        }

        private void OnUpdated()
        {
            if (updated != null)
                updated(this, EventArgs.Empty);
        }

        #endregion

        #region formulas

        /// <summary>
        /// Gets whether a sparkline of the group refers to a cell that no longer exists.
        /// </summary>
        public bool ReferenceError
        {
            get
            {
                // True as soon as one ExcelSparkline reports a reference error. An empty group
                // gives false.
                foreach (ISparkline sparkline in this)
                {
                    ExcelSparkline excel = sparkline as ExcelSparkline;
                    if (excel != null && excel.ReferenceError)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Parses the formulas of the settings and the sparklines again for the sheet.
        /// </summary>
        public void ReLoadFormula(RalraNo spread, SheetView ownerSheetView)
        {
            // The settings' formulas are parsed again before the sparklines' formulas.
            // FormulaChanged is raised only after both steps.
            ExcelSparklineSetting excelSetting = setting as ExcelSparklineSetting;
            if (excelSetting != null)
                excelSetting.ReLoadFormula(spread, ownerSheetView);
            foreach (ISparkline sparkline in this)
            {
                ISheetCellRangeSupport support = sparkline as ISheetCellRangeSupport;
                if (support != null)
                    support.ReLoadFormula(spread, ownerSheetView);
            }
            if (formulaChanged != null)
                formulaChanged(this, new ReloadSheetCellRangeFormulaEventArgs(this));
        }

        #endregion

        #region xml

        /// <summary>
        /// Writes the type, the settings and each sparkline (row, column, formula).
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            // The type is written as an attribute before any child element is started, since
            // attributes must come before element content.
            w.WriteAttributeString("type", type.ToString());
            ISerializeSupport settingSupport = setting as ISerializeSupport;
            if (settingSupport != null)
            {
                w.WriteStartElement("Setting");
                settingSupport.Serialize(w);
                w.WriteEndElement();
            }
            foreach (ISparkline sparkline in this)
            {
                w.WriteStartElement("Sparkline");
                // Each sparkline records its class and assembly names. Deserialize does not read
                // them back; it always creates an ExcelSparkline.
                w.WriteAttributeString("class", sparkline.GetType().FullName);
                w.WriteAttributeString("assembly", sparkline.GetType().Assembly.FullName);
                sparkline.Serialize(w);
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Reads the group from the element the reader is on; the reader is left after it.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // Enum.Parse throws if the attribute holds a name that is not a SparklineType member.
            if (r.MoveToAttribute("type"))
                type = (SparklineType)Enum.Parse(typeof(SparklineType), r.Value);
            // The reader is moved back from the attribute to the element so that ReadNode reads
            // the whole element. This also advances the reader past it.
            r.MoveToElement();
            // ReadNode gives null when there is nothing left to read, and the method then returns
            // false.
            XmlNode node = new XmlDocument().ReadNode(r);
            if (node == null)
                return false;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                if (child.Name == "Setting")
                {
                    ExcelSparklineSetting excelSetting = new ExcelSparklineSetting();
                    excelSetting.Deserialize(new XmlNodeReader(child));
                    // Replaces the current settings with the read ones. This happens once for each
                    // Setting element, so the last one wins.
                    setting = excelSetting;
                }
                else if (child.Name == "Sparkline")
                {
                    ExcelSparkline sparkline = new ExcelSparkline();
                    XmlNodeReader reader = new XmlNodeReader(child);
                    // The new reader starts before the node, so Read positions it on the Sparkline
                    // element before the sparkline reads it.
                    reader.Read();
                    // Read sparklines go into the items list without an Updated subscription, and
                    // a sparkline that fails to deserialize is skipped.
                    if (sparkline.Deserialize(reader))
                        items.Add(sparkline);
                }
            }
            return true;
        }

        #endregion

        public void Dispose()
        {
            // Unsubscribes only from the detached items list; sparklines held by an attached
            // worksheet group are not visited.
            foreach (ISparkline sparkline in items)
                sparkline.Updated -= OnItemUpdated;
        }
    }
}
