/*
 * Abstract base for series placed on an XY plot area that stores two axis indices choosing which X
 * and Y axis the series uses, both starting at 0. Setters reject negatives and raise OnChanged
 * only on a real change. The error bar helpers forward the direction's integer value to
 * SetErrorBars and GetErrorBars2. The XML members round-trip the two indices as attributes, then
 * hand the rest to the base class.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;



namespace FarPoint.Win.Chart {
    [Serializable, PlotArea(typeof(XYPlotArea))]
    public abstract class XYSeries : Series {
        const int DefaultXAxisId = 0;
        const int DefaultYAxisId = 0;
        int xAxisId;
        int yAxisId;
        protected XYSeries() {
            xAxisId = DefaultXAxisId;
            yAxisId = DefaultYAxisId;
        }
        /// <summary>
        /// Base state is copied by the base constructor first, then the two indices.
        /// </summary>
        protected XYSeries(XYSeries series)
            : base(series) {
            xAxisId = series.xAxisId;
            yAxisId = series.yAxisId;
        }
        /// <summary>
        /// The enum is cast to int to act as the error bar slot, and is also passed through
        /// unchanged.
        /// </summary>
        public ErrorBars SetErrorBarsVisible(ErrorBarDirection direction, bool visible) {
            return SetErrorBars((int)direction, visible, direction);
        }
        public ErrorBars GetErrorBars(ErrorBarDirection direction) {
            return GetErrorBars2((int)direction);
        }
        [ResourceKey("XAxisId")]
        [DefaultValue(DefaultXAxisId)]
        public int XAxisId {
            get {
                return xAxisId;
            }
            set {
                // A negative value throws before assignment, so the old index stays and no change
                // is raised; for example, setting 2 when it is 0 raises one change, and setting 2
                // again raises nothing.
                if (xAxisId != value) {
                    if (value < 0) {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    xAxisId = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }
        [DefaultValue(DefaultYAxisId)
        , ResourceKey("YAxisId")]
        public int YAxisId {
            get {
                return yAxisId;
            }
            set {
                if (yAxisId != value) {
                    if (value < 0) {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    yAxisId = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        #region IXmlSerializable Members

        /// <summary>Returns the XML Serialization schema.</summary>
        /// <returns>Always returns null.</returns>
        public override XmlSchema GetSchema() {
            return null;
        }
        /// <summary>
        /// Converts an XML serialized series into the corresponding object.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
        public override void ReadXml(XmlReader reader) {
            // The attributes are read before base.ReadXml moves the reader on; int.Parse throws if
            // an attribute is missing, because GetAttribute then returns null.
            xAxisId = int.Parse(reader.GetAttribute("XAxisId"));
            yAxisId = int.Parse(reader.GetAttribute("YAxisId"));

            base.ReadXml(reader);
        }

        /// <summary>
        /// Converts a <see cref="Series"/> object that implements <see cref="IXmlSerializable"/>
        /// into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to write to.</param>
        public override void WriteXml(XmlWriter writer) {
            // XmlWriter accepts attributes only before an element's content, so these come ahead
            // of base.WriteXml.
            writer.WriteAttributeString("XAxisId", xAxisId.ToString());
            writer.WriteAttributeString("YAxisId", yAxisId.ToString());

            base.WriteXml(writer);
        }

        #endregion
    }
}
