namespace FarPoint.Win.Spread.Model
{
    using System;
    using System.Xml;
	using System.Reflection;
	using GrapeCity.Spreadsheet;

    /// <summary>
    /// Summarizes the data for a group of rows.
    /// </summary>
    [Serializable]
    public class GroupFooter : ICanSerializeXml, ISerializeSupport
    {
        private Group m_group;
        private ISheetDataModel m_dataModel;
        [NonSerialized]
        private GroupFooterEventHandler m_GroupFooterChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.GroupFooter"/> class.
        /// </summary>
        public GroupFooter()
        {
        }

        /// <summary>
        /// Gets or sets the SheetDataModel
        /// </summary>
        public ISheetDataModel DataModel
        {
            get
            {
                return this.m_dataModel;
            }
            set
            {
                this.m_dataModel = value;
                if (this.m_dataModel != null)
                {
                    // Subscribes only; the old model's handler is not removed here, so a caller
                    // replacing the model should call DetachDataModel first or both models will
                    // keep notifying.
                    this.m_dataModel.Changed += new SheetDataModelEventHandler(this.OnModelChanged);
                }
                // Raised even when the model is set to null, so listeners always hear of a swap;
                // -1 for every bound means the whole model changed.
                OnChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
            }
        }

        /// <summary>
        /// Returns the active IGroupFooterStyleSupport instance from the store of IGroupFooterStyleSupport instances.
        /// </summary>
        public IGroupFooterStyleSupport StyleManager
        {
            get
            {
                // Null when the data model does not implement IGroupFooterStyleSupport, including
                // when no data model is set.
                return this.m_dataModel as IGroupFooterStyleSupport;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.Model.GroupFooter"/> class.
        /// </summary>
        /// <param name="group">The group.</param>
        public GroupFooter(Group group) : this()
        {
            this.m_group = group;
            // Registering with the group runs the GroupFooter setter, which calls AttachToGroup
            // while m_dataModel is still null, so that call does nothing; the aggregation model is
            // wired up in the lines below instead.
            this.m_group.GroupFooter = this;

            // The footer owns an aggregation model built over this group; Holder links it back so
            // it can reach the footer.
            this.m_dataModel = new AggregationDataModel(m_group);
            ((AggregationDataModel) m_dataModel).Holder = this;
            this.m_dataModel.Changed += new SheetDataModelEventHandler(this.OnModelChanged);
            // Throws if the group has no Target, so a footer can only be built for a group created
            // with a GroupDataModel.
            group.Target.HookFooter(this);
        }

        private void OnChanged(SheetDataModelEventArgs e)
        {
            if (this.m_GroupFooterChanged != null)
                this.m_GroupFooterChanged(this, e);
        }
        
        /// <summary>
        /// Occurs when a change has been made to the group footer data model.
        /// </summary>
        public event GroupFooterEventHandler changed
        {
            add
            {
                GroupFooterEventHandler current = this.m_GroupFooterChanged;
                GroupFooterEventHandler handler;
                // Lock-free add: retries Combine until no other thread has replaced the delegate
                // in between, the same pattern the compiler uses for field-like events.
                do
                {
                    handler = current;
                    GroupFooterEventHandler handler2 = (GroupFooterEventHandler)Delegate.Combine(handler, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.m_GroupFooterChanged, handler2, handler);
                }
                while (current != handler);
            }
            remove
            {
                GroupFooterEventHandler current = this.m_GroupFooterChanged;
                GroupFooterEventHandler handler;
                // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler
                // that was never added leaves the list unchanged.
                do
                {
                    handler = current;
                    GroupFooterEventHandler handler2 = (GroupFooterEventHandler)Delegate.Remove(handler, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.m_GroupFooterChanged, handler2, handler);
                }
                while (current != handler);
            }
        }

        private void OnModelChanged(object sender, SheetDataModelEventArgs e)
        {
            if (this.m_GroupFooterChanged != null)
                OnChanged(e);
        }

        /// <summary>
        /// Unsubscribes first so no change events arrive while the group link is being torn down;
        /// DetachGroup runs only when a group is still set.
        /// </summary>
        internal void DetachDataModel()
        {
            if (m_dataModel != null)
            {
                m_dataModel.Changed -= new SheetDataModelEventHandler(this.OnModelChanged);
                if (m_group != null)
                {
                    AggregationDataModel dataModel = m_dataModel as AggregationDataModel;
                    if (dataModel != null)
                        dataModel.DetachGroup();
                }
            }
        }

        internal void AttachToGroup(Group parent)
        {
            AggregationDataModel dataModel = m_dataModel as AggregationDataModel;            
            // Remembers the new parent even when there is no aggregation model to attach.
            if (m_group != parent)
                m_group = parent;
            if (dataModel != null)
            {
                dataModel.AttachGroup(m_group);
                // Removing before adding keeps exactly one subscription when this is called
                // repeatedly for the same model.
                m_dataModel.Changed -= new SheetDataModelEventHandler(this.OnModelChanged);
                m_dataModel.Changed += new SheetDataModelEventHandler(this.OnModelChanged);
            }
        }

        internal void ResetAggregation()
        {
            // Detach has to come before ReleaseResources so that freeing resources raises no
            // change events through this footer.
            this.DetachDataModel();
            AggregationDataModel dataModel = m_dataModel as AggregationDataModel;
            if (dataModel != null)
            {
                dataModel.ReleaseResources();
            }
        }

        #region XMLSerialization

        #region ICanSerializeXml Members

        /// <summary>
        /// Serializes this object.
        /// </summary>
        /// <param name="w">The XML writer.</param>
        /// <returns>Returns true if the group footer is serialized; otherwise, returns false.</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            Serializer.SerializeObject(this.m_dataModel, "dataModel", w);
            return true;
        }

        /// <summary>
        /// Reads the group footer from an XML file. 
        /// </summary>
        /// <param name="r">A pointer to the read value.</param>
        /// <returns>Returns true if the group footer is deserialized; otherwise, returns false.</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // An empty element means no data model was saved; the current model is kept and the
            // read counts as a success.
            if (((XmlReader) r).IsEmptyElement)
                return true;
            ((XmlReader) r).Read();
            if (((XmlReader) r).Name.Equals("dataModel"))
            {
                SpreadWorksheetAdapter data = null;
                if (r is RalraNoXmlNodeReader)
                {
                    RalraNoXmlNodeReader reader = r as RalraNoXmlNodeReader;
                    // The worksheet comes from the reader's context only when it is an
                    // RalraNoXmlNodeReader; otherwise the injector gets null.
                    data = reader.GetContextData("worksheet") as SpreadWorksheetAdapter;
                }
                // The restored model is not subscribed to Changed here; AttachToGroup subscribes
                // it once the footer is assigned to a group.
                this.m_dataModel = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(AggregationDataModel), typeof(ISerializeSupport), System.Reflection.Assembly.GetExecutingAssembly(), null, new SheetDeserializeInjector(data, this, true)) as AggregationDataModel;
                return true;
            }
            // Returns false when the first child is not dataModel, leaving the reader on that
            // node.
            return false;
        }
        #endregion
        #endregion

        internal void ApplyToWorksheet(Worksheet worksheet)
        {
            if (this.m_dataModel is AggregationDataModel)
                (this.m_dataModel as AggregationDataModel).AttachWorksheet(worksheet);
        }

        /// <summary>
        /// Gets the group that this group footer belongs to.
        /// </summary>
        public Group Group
        {
            get
            {
                return this.m_group;
            }
        }

        /// <summary>
        /// Gets whether the group footer can be serialized to XML.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }
    }
}
