using System;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// The charts of a sheet. Adding a chart puts it on the sheet (its sheet is set and it joins
    /// the drawing container of the sheet); removing takes it off. The internal forms change the
    /// list only, for callers that already placed the chart (loading, undo, syncing with the
    /// drawing container).
    /// </summary>
    [Serializable]
    [ListBindable(false)]
    public class SpreadChartCollection : CollectionBase
    {
        [NonSerialized]
        private SheetView owner;
        private bool internalChange;
        /// <summary>Set while charts are loaded with their sheet.</summary>
        internal bool isLoading;
        /// <summary>Set while charts of an imported file are attached to the sheet.</summary>
        internal bool m_attaching;
        /// <summary>Set while the drawing container adds a chart it already holds, so the chart is not added to it again.</summary>
        internal bool suppressContainerSync;

        public SpreadChartCollection(SheetView owner)
        {
            this.owner = owner;
        }

        /// <summary>Gets the sheet the charts are on.</summary>
        public SheetView Owner
        {
            get { return this.owner; }
        }

        /// <summary>Gets or sets the sheet the charts are on (after the sheet was copied or loaded).</summary>
        internal SheetView SheetView
        {
            get { return this.owner; }
            set { this.owner = value; }
        }

        /// <summary>Gets or sets whether the list is being changed by the designer (no undo, no container changes).</summary>
        internal bool InternalChange
        {
            get { return this.internalChange; }
            set { this.internalChange = value; }
        }

        public SpreadChart this[int index]
        {
            get { return (SpreadChart)this.List[index]; }
        }

        /// <summary>Gets the chart of the name, or null.</summary>
        public SpreadChart this[string name]
        {
            get
            {
                foreach (SpreadChart chart in this.List)
                {
                    if (chart != null && chart.Name == name)
                    {
                        return chart;
                    }
                }
                return null;
            }
        }

        /// <summary>Puts the chart on the sheet; returns its index (a chart already on the sheet keeps its place).</summary>
        public int Add(SpreadChart chart)
        {
            if (chart == null)
            {
                throw new ArgumentNullException("chart");
            }
            int index = this.List.IndexOf(chart);
            return index >= 0 ? index : this.List.Add(chart);
        }

        public void AddRange(SpreadChart[] charts)
        {
            if (charts == null)
            {
                return;
            }
            foreach (SpreadChart chart in charts)
            {
                this.Add(chart);
            }
        }

        public void Insert(int index, SpreadChart chart)
        {
            if (chart == null)
            {
                throw new ArgumentNullException("chart");
            }
            this.List.Insert(index, chart);
        }

        public void Remove(SpreadChart chart)
        {
            if (chart != null && this.List.Contains(chart))
            {
                this.List.Remove(chart);
            }
        }

        public bool Contains(SpreadChart chart)
        {
            return this.List.Contains(chart);
        }

        /// <summary>Whether a chart of the name is on the sheet.</summary>
        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public int IndexOf(SpreadChart chart)
        {
            return this.List.IndexOf(chart);
        }

        /// <summary>Adds the chart to the list only (it is already placed).</summary>
        internal void AddInternal(SpreadChart chart)
        {
            if (chart != null && !this.InnerList.Contains(chart))
            {
                this.InnerList.Add(chart);
            }
        }

        /// <summary>Adds a new chart to the list, sets its sheet and puts it into the drawing container of the sheet.</summary>
        internal void AddChartInternal(SpreadChart chart)
        {
            this.AddInternal(chart);
            if (chart != null)
            {
                chart.SheetView = this.owner;
                if (this.owner.DrawingContainer != null && !this.owner.DrawingContainer.ContainedObjects.Contains(chart))
                {
                    this.owner.DrawingContainer.AddShapeInternal(chart);
                }
            }
        }

        /// <summary>Removes the chart from the list only.</summary>
        internal void RemoveInternal(SpreadChart chart)
        {
            if (chart != null)
            {
                this.InnerList.Remove(chart);
            }
        }

        /// <summary>Empties the list only.</summary>
        internal void ClearInternal()
        {
            this.InnerList.Clear();
        }

        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is SpreadChart))
            {
                throw new ArgumentException("value");
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            SpreadChart chart = (SpreadChart)value;
            if (this.owner == null || this.internalChange)
            {
                return;
            }
            chart.SheetView = this.owner;
            if (!this.suppressContainerSync && !this.isLoading && !this.m_attaching && this.owner.DrawingContainer != null
                && !this.owner.DrawingContainer.ContainedObjects.Contains(chart))
            {
                this.owner.DrawingContainer.AddShapeInternal(chart);
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            SpreadChart chart = (SpreadChart)value;
            if (this.owner == null || this.internalChange)
            {
                return;
            }
            if (this.owner.DrawingContainer != null && this.owner.DrawingContainer.ContainedObjects.Contains(chart))
            {
                this.owner.DrawingContainer.ContainedObjects.Remove(chart);
            }
        }

        protected override void OnClear()
        {
            if (this.owner != null && !this.internalChange && this.owner.DrawingContainer != null)
            {
                foreach (SpreadChart chart in this.InnerList)
                {
                    if (this.owner.DrawingContainer.ContainedObjects.Contains(chart))
                    {
                        this.owner.DrawingContainer.ContainedObjects.Remove(chart);
                    }
                }
            }
            base.OnClear();
        }
    }
}
