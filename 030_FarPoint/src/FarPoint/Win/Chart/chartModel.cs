using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using FarPoint.Win.Chart.Design;
using System.Collections.Generic;
using System.Xml.Schema;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents a chart model control.
    /// </summary>
    /// <example>
    /// <code>
    /// using FarPoint.Win.Chart;
    /// rallaTec.ModelManager.Model = new ChartModel();
    /// </code>
    /// </example>
    [Serializable] [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ChartModel : ICloneable, IXmlSerializable
    {
        private Fill _fill;
        private LabelAreaCollection _labelAreas;
        private LegendAreaCollection _legendAreas;
        private PlotAreaCollection _plotAreas;
        /// <summary>
        /// The plugin list is static, so a plugin added through any model applies to every
        /// ChartModel in the process; adding takes a lock on this list.
        /// </summary>
        private static volatile List<ILabelFormatterPlugin> _labelFormatterPlugin = new List<ILabelFormatterPlugin>();

        /// <summary>
        /// Creates an instance of ChartModel.
        /// </summary>
        public ChartModel()
	        : base()
        {
            this._fill = null;
            this._labelAreas = new LabelAreaCollection();
            this._legendAreas = new LegendAreaCollection();
            this._plotAreas = new PlotAreaCollection();
            this._labelAreas.Changed += new EventHandler(LabelAreaCollection_Changed);
            this._legendAreas.Changed += new EventHandler(LegendAreaCollection_Changed);
            this._plotAreas.Changed += new EventHandler(PlotAreaCollection_Changed);
            // ListChanged is subscribed in addition to Changed so that edits inside a plot area's
            // series collection also reach the model's Changed event.
            this._plotAreas.ListChanged += new ListChangedEventHandler(SeriesCollection_Changed);
        }

        /// <summary>
        /// Creates an instance of ChartModel.
        /// </summary>
        /// <param name="model"> Chart model. </param>
        /// <example>
        /// <code>
        /// using FarPoint.Win.Chart;
        /// ChartModel model = (ChartModel)sourceRallaTec.ModelManager.Model.Clone();
        /// </code>
        /// </example>
        public ChartModel(ChartModel model)
        {
            // The fill reference is shared with the source model rather than duplicated, while
            // each area collection below is rebuilt through its copy constructor.
            this._fill = model._fill;

            // Handlers are attached to the new collections only, so changes in the copy raise
            // Changed on the copy and never on the source model.
            this._labelAreas = new LabelAreaCollection(model._labelAreas);
            this._labelAreas.Changed += new EventHandler(LabelAreaCollection_Changed);
            this._legendAreas = new LegendAreaCollection(model._legendAreas);
            this._legendAreas.Changed += new EventHandler(LegendAreaCollection_Changed);
            this._plotAreas = new PlotAreaCollection(model._plotAreas);
            this._plotAreas.Changed += new EventHandler(PlotAreaCollection_Changed);
            this._plotAreas.ListChanged += new ListChangedEventHandler(SeriesCollection_Changed);
        }

        /// <summary>
        /// Creates a copy of this ChartModel.
        /// </summary>
        /// <returns> New ChartModel instance. </returns>
        /// <example>
        /// <code>
        /// using FarPoint.Win.Chart;
        /// rallaTec.ModelManager.Model = (ChartModel)sourceRallaTec.ModelManager.Model.Clone();
        /// </code>
        /// </example>
        public object Clone()
        {
	        return new ChartModel(this);
        }

        /// <summary>
        /// The background fill of the chart area.
        /// </summary>
        /// <value> A Fill (the default value is null (transparency)). </value>
        [DefaultValue(null)] [ResourceKey("Fill")]
        public Fill Fill
        {
            get
            {
                return this._fill;
            }
            set
            {
                // Assigning the same reference again raises no Changed event; setting null clears
                // the fill, which the property documents as transparent.
                if (this._fill != value)
                {
                    this._fill = value;

                    this.OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The collection of areas designed for displaying the chart label.
        /// </summary>
        /// <value> A LabelAreaCollection. </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("LabelAreas")]
        public LabelAreaCollection LabelAreas
        {
            get
            {
                return this._labelAreas;
            }
        }

        /// <summary>
        /// The collection of areas designed for displaying the chart legend.
        /// </summary>
        /// <value> A LegendAreaCollection. </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("LegendAreas")]
        public LegendAreaCollection LegendAreas
        {
            get
            {
                return this._legendAreas;
            }
        }

        /// <summary>
        /// The collection of areas designed for displaying the series data.
        /// </summary>
        /// <value> A PlotAreaCollection. </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), ResourceKey("PlotAreas")]
        public PlotAreaCollection PlotAreas
        {
            get
            {
                return this._plotAreas;
            }
        }

        /// <summary>
        /// Occurs when the Model change.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>
        /// Overridable method for the Changed event.
        /// </summary>
        /// <param name="e"> EventArgs. </param>
        protected virtual void OnChanged(EventArgs e)
        {
            // Changed has no subscribers until a caller attaches one, so it is checked for null
            // before it is raised.
            if (this.Changed != null)
            {
                this.Changed(this, e);
            }
        }

        /// <summary>
        /// Fires the Changed event when the value of LabelAreaCollection changes.
        /// </summary>
        /// <param name="sender"> The source object of the event. </param>
        /// <param name="e"> EventArgs. </param>
        private void LabelAreaCollection_Changed(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Fires the Changed event when the value of LegendAreaCollection changes.
        /// </summary>
        /// <param name="sender"> The source object of the event. </param>
        /// <param name="e"> EventArgs. </param>
        private void LegendAreaCollection_Changed(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Fires the Changed event when the value of PlotAreaCollection changes.
        /// </summary>
        /// <param name="sender"> The source object of the event. </param>
        /// <param name="e"> EventArgs. </param>
        private void PlotAreaCollection_Changed(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Fires the Changed event when something changes in the SeriesCollection.
        /// </summary>
        /// <param name="sender"> The source object of the event. </param>
        /// <param name="e"> ListChangedEventArgs. </param>
        private void SeriesCollection_Changed(object sender, ListChangedEventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Add label formatter plugin.
        /// </summary>
        /// <param name="plugin"> A plugin implements ILabelFormatterPlugin. </param>
        public static void AddLabelNumberFormatPlugin(ILabelFormatterPlugin plugin)
        {
            // Adding locks the shared list so concurrent registrations do not corrupt it.
            lock (ChartModel._labelFormatterPlugin)
            {
                ChartModel._labelFormatterPlugin.Add(plugin);
            }
        }

        /// <summary>
        /// Callers get the live shared list, not a copy, so anything they enumerate can be changed
        /// by a later AddLabelNumberFormatPlugin call.
        /// </summary>
        internal static List<ILabelFormatterPlugin> LabelFormatterPlugins
        {
            get
            {
                return ChartModel._labelFormatterPlugin;
            }
        }

        /// <summary>
        /// This function is reserved and should not be used.
        /// </summary>
        /// <returns> null. </returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Converts the ChartModel from an XML document.
        /// </summary>
        /// <param name="reader"> A XmlReader to be read. </param>
        public void ReadXml(XmlReader reader)
        {

            // The loop reads until the closing ChartModel element; element names it does not
            // recognize are skipped.
            while (reader.Read())
            {
                if (reader.Name == "LabelAreas")
                {
                    // A fresh collection replaces the current one. The old collection keeps this
                    // model's handlers attached, and the new one is hooked up only after it has
                    // finished reading, so loading raises no Changed events.
                    this._labelAreas = new LabelAreaCollection();
                    ((IXmlSerializable)this._labelAreas).ReadXml(reader);
                    this._labelAreas.Changed += new EventHandler(LabelAreaCollection_Changed);
                }
                else if (reader.Name == "LegendAreas")
                {
                    this._legendAreas = new LegendAreaCollection();
                    ((IXmlSerializable)this._legendAreas).ReadXml(reader);
                    this._legendAreas.Changed += new EventHandler(LegendAreaCollection_Changed);
                }
                else if (reader.Name == "PlotAreas")
                {
                    // Plot areas need both Changed and ListChanged hooked, the same as in the
                    // constructors.
                    this._plotAreas = new PlotAreaCollection();
                    ((IXmlSerializable)this._plotAreas).ReadXml(reader);
                    this._plotAreas.Changed += new EventHandler(PlotAreaCollection_Changed);
                    this._plotAreas.ListChanged += new ListChangedEventHandler(SeriesCollection_Changed);
                }
                else if (reader.Name == "Fill")
                {
                    ChartHelpers.IValueConverter _converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                    // When the Fill element has no Value attribute, GetAttribute returns null, and
                    // null is passed to the converter.
                    this._fill = (Fill)_converter.FromInvariantString(reader.GetAttribute("Value"));
                }
                else if (reader.Name == "ChartModel" && reader.NodeType == XmlNodeType.EndElement)
                {
                    // A matching end tag stops reading so that content after this model is left
                    // for the caller.
                    break;
                }
            }
        }

        /// <summary>
        /// Converts the ChartModel to an XML document.
        /// </summary>
        /// <param name="writer"> A XmlWriter to be written. </param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ChartModel");

            // The Fill element is always written; the Value attribute appears only when a fill is
            // set, and ReadXml reads that attribute back.
            writer.WriteStartElement("Fill");
            if (this._fill != null)
            {
                ChartHelpers.IValueConverter _converter = ChartHelpers.ValueConverters.CreateValueConverter(typeof(Fill));
                writer.WriteAttributeString("Value", _converter.ToInvariantString(this._fill));
            }
            writer.WriteEndElement();

            ((IXmlSerializable)this._labelAreas).WriteXml(writer);
            ((IXmlSerializable)this._legendAreas).WriteXml(writer);
            ((IXmlSerializable)this._plotAreas).WriteXml(writer);

            // The collections write their own elements between the Fill element and this closing
            // tag, in the order label, legend, plot.
            writer.WriteEndElement();
        }
    }
}
