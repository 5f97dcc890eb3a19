using System;
using System.Xml;
using System.Reflection;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
    /// Defines the footer of grouping view.
	/// </summary>
	[Serializable]
    public class GroupFooter : ICanSerializeXml, ISerializeSupport
    {
        Group _group;
        ISheetDataModel _model;
        [NonSerialized]
		private GroupFooterEventHandler changedEvent;

        /// <summary>
        /// Creates a new instances of <see cref="GroupFooter"/>.
        /// </summary>
        public GroupFooter()
        {
        }

        /// <summary>
        /// Gets or sets the data model associated with the instance.
        /// </summary>
        public ISheetDataModel DataModel
        {
            get { return _model; }
            set
            {
                if (_model != null)
                    _model.Changed -= new SheetDataModelEventHandler(m_changed);
                _model = value;
                if (_model != null)
                {
                    // The previous model's handler is removed above, so only one stays subscribed.
                    _model.Changed += new SheetDataModelEventHandler(m_changed);
                }
                // Always raised, even when the model is set to null.
                onChanged(new SheetDataModelEventArgs(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated));
            }
        }

        /// <summary>
        /// Gets an instance of the IGroupFooterStyleSupport implementer that can be used to retrieve 
        /// rendering information about the grouped data.
        /// </summary>
        public IGroupFooterStyleSupport StyleManager
        {
            // Null when the model does not implement the style interface.
            get { return _model as IGroupFooterStyleSupport; }
        }

        /// <summary>
        /// Creates a new instancs of <see cref="GroupFooter"/> with a <see cref="Group"/>.
        /// </summary>
        /// <param name="group"><see cref="Group"/>.</param>
        public GroupFooter(Group group) : this()
        {
            // The group must have a Target: the footer links itself to the group, its own
            // aggregation model and the target model.
            _group = group;
            // The setter on the group also calls AttachGroup and AttachFooter, and the last line
            // attaches the footer to the target again.
            _group.GroupFooter = this;
            _model = new AggregationDataModel(_group);
            ((AggregationDataModel)_model).Holder = this;
            _model.Changed += new SheetDataModelEventHandler(m_changed);
            group.Target.AttachFooter(this);
        }

		private void onChanged(SheetDataModelEventArgs e)
		{
			if (changedEvent != null)
				changedEvent(this, e);
		}
        /// <summary>
        /// Occurs when the groupfooter is changed.
        /// </summary>
        public event GroupFooterEventHandler changed
        {
            // Lock-free add: retries Combine until no other thread has swapped the delegate in
            // between.
            add
            {
                GroupFooterEventHandler prev;
                GroupFooterEventHandler next;
                do
                {
                    prev = this.changedEvent;
                    next = (GroupFooterEventHandler)Delegate.Combine(prev, value);
                } while (prev != System.Threading.Interlocked.CompareExchange<GroupFooterEventHandler>(ref this.changedEvent, next, prev));
            }
            remove
            {
                GroupFooterEventHandler prev;
                GroupFooterEventHandler next;
                do
                {
                    prev = this.changedEvent;
                    next = (GroupFooterEventHandler)Delegate.Remove(prev, value);
                } while (prev != System.Threading.Interlocked.CompareExchange<GroupFooterEventHandler>(ref this.changedEvent, next, prev));
            }
        }

		/// <summary>
		/// Passes model changes on to this footer's own subscribers.
		/// </summary>
		private void m_changed(object sender, SheetDataModelEventArgs e)
		{
			if (changedEvent != null)
			onChanged(e);
		}

        /// <summary>
        /// Unregisters the groupfooter.
        /// </summary>
        internal void DetachModel()
        {
            if (_model != null)
            {
                // Removing a new delegate over the same method removes the earlier subscription.
                _model.Changed -= new SheetDataModelEventHandler(m_changed);
                if (_group != null)
                {
                    AggregationDataModel aggregation = _model as AggregationDataModel;
                    if (aggregation != null)
                    {
                        aggregation.DetachFromGroup();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the group footer registered.
        /// </summary>
        /// <param name="group">Group <see cref="Group"/>.</param>
        internal void AttachGroup(Group group)
        {
            AggregationDataModel aggr = _model as AggregationDataModel;
            if (_group != group)
            {
                _group = group;
            }
            if (aggr != null)
            {
                aggr.AttachToGroup(group);
                // Removing before adding keeps one subscription however many times this is called.
                _model.Changed -= new SheetDataModelEventHandler(m_changed);
                _model.Changed += new SheetDataModelEventHandler(m_changed);
            }
        }

        /// <summary>
        /// Unregisters the group footer and releases its aggregation data model.
        /// </summary>
        internal void ReleaseModel()
        {
            // Detaches before disposing, so the disposed model raises no more events into this
            // footer.
            DetachModel();
            AggregationDataModel aggregation = _model as AggregationDataModel;
            if (aggregation != null)
            {
                aggregation.DisposeInternal();
            }
        }

        /// <summary>
        /// Implements the <see cref="ICanSerializeXml.Serialize"/> member.
        /// </summary>
        /// <param name="w">The <see cref="XmlTextWriter"/> to serialize content.</param>
        /// <returns>True if it can be serialized,false otherwise.</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Writes only the model; the group is set again on load through the injector and
            // AttachGroup.
            Serializer.SerializeObject(_model, "dataModel", w);
            return true;
        }

        /// <summary>
        /// Implements the <see cref="ICanSerializeXml.Deserialize"/> member.
        /// </summary>
        /// <param name="r">The <see cref="XmlNodeReader"/> to read serialized content.</param>
        /// <returns>True if it can be deserialized, false otherwise.</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // An empty element is accepted and leaves the model unchanged.
            if (r.IsEmptyElement)
            {
                return true;
            }
            r.Read();
            // Expects "dataModel" as the first child; any other node fails the load.
            if (r.Name.Equals("dataModel"))
            {
                SpreadWorksheet2 ws = null;
                // The worksheet is taken from the reader context when there is one, otherwise it
                // is null.
                if (r is RalraNoXmlNodeReader)
                {
                    RalraNoXmlNodeReader fpnodereader = r as RalraNoXmlNodeReader;
                    ws = fpnodereader.GetContextData("worksheet") as SpreadWorksheet2;
                }
                _model = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(AggregationDataModel), typeof(ISerializeSupport), Assembly.GetExecutingAssembly(),
                    null, new ColumnFooterDataModelInjector(ws, this, true)) as AggregationDataModel;
                return true;
            }
            return false;
        }

        internal void SetWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            {
                {
                    if (_model is AggregationDataModel)
                        (_model as AggregationDataModel).AttachToWorksheet(worksheet);
                }
            }
        }

        /// <summary>
        /// Gets the group that footer is bound to.
        /// </summary>
        public Group Group
        {
            get { return _group; }
        }

        /// <summary>
        /// Gets whether the footer can be serialized to XML.
        /// </summary>
        public bool CanSerializeXml
        {
            get { return true; }
        }

	}
}
