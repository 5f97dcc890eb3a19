using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using FarPoint.Win.Chart;
using System.IO;
using System.Xml;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// SeriesEditor is a helper class that allows you to modify the properties of a Series beginning in Design mode.
    /// The SeriesEditor provides a user interface (UI) that enables you to edit the SeriesCollection.
    /// </summary>
    public class SeriesEditor : GeneralCollectionEditor
    {
        /// <summary>
        /// The dialog in which a collection of series are displayed
        /// </summary>
        private System.ComponentModel.Design.CollectionEditor.CollectionForm form;

        /// <summary>
        /// The types of seriescollection that are available.
        /// </summary>
        private Type[]  m_Coll;

        /// <summary>
        /// PlotArea that uses the collection of series
        /// </summary>
        private FarPoint.Win.Chart.PlotArea m_Owner;

        /// <summary>
        /// Backup of Series collection
        /// </summary>
        private MemoryStream m_SeriesCopy;

        /// <summary>
        /// Index of selected item
        /// </summary>
        private int[][] indexes = new int[2][];

		/// <summary>
		/// SeriesEditor constructor
		/// </summary>
		/// <param name="type">Series type</param>
        public SeriesEditor(System.Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Gets the types of Series
        /// </summary>
        /// <returns>An array holding the Series types</returns>
        protected override Type[] CreateNewItemTypes()
        {
        	// m_Coll is filled by EditValue according to the owning plot area's type. It stays
        	// null until EditValue has seen a plot-area context.
        	return m_Coll;
        }

        /// <summary>
        /// The type collection editor only accepts an instance of one of the types returned by 
        /// CreateNewItemTypes(). Consequently multiple selections are not supported.
        /// </summary>
        /// <returns>False, only one object at a time can be selected</returns>
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        /// <summary>
        /// Activates the SeriesEditor
        /// </summary>
        /// <param name="context">service for invoking a design modal dialog</param>
        /// <param name="provider">grant access to IWindowsFormEditorService</param>
        /// <param name="value">non-static field value</param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With no context there is no owning plot area, so the series types and the backup
            // owner are not set up.
            if (context == null)
            {
                return base.EditValue(context, provider, value);
            }
            else
            {
                if (context.Instance is FarPoint.Win.Chart.PlotArea)
                {
                    // Checked from the most specific type first. Each plot-area type gets only the
                    // series types it can draw.
                    if (context.Instance is FarPoint.Win.Chart.YPlotArea)
                    {
                        m_Coll = new Type[] {typeof(LineSeries),
                                            typeof(FarPoint.Win.Chart.StackedLineSeries),
                                            typeof(FarPoint.Win.Chart.PointSeries),
                                            typeof(FarPoint.Win.Chart.StackedPointSeries),
                                            typeof(FarPoint.Win.Chart.BarSeries), 
                                            typeof(FarPoint.Win.Chart.ClusteredBarSeries), 
                                            typeof(FarPoint.Win.Chart.StackedBarSeries), 
                                            typeof(FarPoint.Win.Chart.HighLowBarSeries), 
                                            typeof(FarPoint.Win.Chart.HighLowCloseSeries), 
                                            typeof(FarPoint.Win.Chart.OpenHighLowCloseSeries),
                                            typeof(FarPoint.Win.Chart.CandlestickSeries),
                                            typeof(AreaSeries),
                                            typeof(FarPoint.Win.Chart.StackedAreaSeries), 
                                            typeof(FarPoint.Win.Chart.HighLowAreaSeries),
                                            typeof(FarPoint.Win.Chart.ClusteredBoxWhiskerSeries),
                                            typeof(FarPoint.Win.Chart.HistogramSeries),
                                            typeof(FarPoint.Win.Chart.ParetoSeries), 
                                            typeof(FarPoint.Win.Chart.WaterfallSeries),
                                            typeof(FarPoint.Win.Chart.FunnelSeries)};
                    }
                    else if (context.Instance is FarPoint.Win.Chart.XYPlotArea)
                    {
                        m_Coll = new Type[] {typeof(FarPoint.Win.Chart.XYPointSeries), typeof(FarPoint.Win.Chart.XYLineSeries), typeof(FarPoint.Win.Chart.XYBubbleSeries) };
                    }
                    else if (context.Instance is FarPoint.Win.Chart.XYZPlotArea)
                    {
                        m_Coll = new Type[] {typeof(FarPoint.Win.Chart.XYZPointSeries), typeof(FarPoint.Win.Chart.XYZLineSeries), typeof(FarPoint.Win.Chart.XYZSurfaceSeries) };
                    }
                    else if (context.Instance is FarPoint.Win.Chart.PiePlotArea)
                    {
                        m_Coll = new Type[] {typeof(FarPoint.Win.Chart.PieSeries) };
                    }
                    else if (context.Instance is FarPoint.Win.Chart.SunburstPlotArea)
                    {
                        m_Coll = new Type[] {typeof(FarPoint.Win.Chart.SunburstSeries) };
                    }
                    else if (context.Instance is FarPoint.Win.Chart.TreemapPlotArea)
                    {
                        m_Coll = new Type[] {typeof(FarPoint.Win.Chart.TreemapSeries) };
                    }
                    else if (context.Instance is FarPoint.Win.Chart.PolarPlotArea)
                    { m_Coll = new Type[] {typeof(FarPoint.Win.Chart.PolarPointSeries), typeof(FarPoint.Win.Chart.PolarLineSeries), typeof(FarPoint.Win.Chart.PolarAreaSeries) };
                    }
                    else if (context.Instance is FarPoint.Win.Chart.RadarPlotArea)
                    {
                        m_Coll = new Type[] {typeof(FarPoint.Win.Chart.RadarPointSeries), typeof(FarPoint.Win.Chart.RadarLineSeries), typeof(FarPoint.Win.Chart.RadarAreaSeries) };
                    }

                    // The owner is kept so the form's event handlers can back up and restore its
                    // Series.
                    m_Owner = (context.Instance as FarPoint.Win.Chart.PlotArea);
                }

                //the form is the UI that is launched by calling ShowDialog()
                if (form != null)
                {
                    // Once a form exists, a fresh editor instance runs the edit. It builds its own
                    // form, handlers and backup, so a stale form or backup from an earlier session
                    // is never reused.
                    SeriesEditor customUI = new SeriesEditor(base.CollectionType);

                    //don't call the base class since that removes a copy of the current value and conflicts with our efforts to restore series data.
                    return customUI.EditValue(context, provider, value);
                }
            }
            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Called by CreateCollectionForm.  Override this method to change the title of the collection editor dialog.
        /// </summary>
        /// <returns>the form in particular</returns>
    	protected override CollectionForm CreateCollectionForm()
        {
            // The form is kept in a field so form_Closed can read its DialogResult.
            form = base.CreateCollectionForm();
            // The Cancel button is found by its caption text, so it is only hooked when that
            // caption is exactly "Cancel".
            Button b = FindButton(form, "Cancel");
            if (b != null)
            {
                b.Click += new EventHandler(b_Click);
            }

            ListBox lb = FindListBox(form);
            // FindListBox returns the first ListBox found, which is taken to be the series list.
            // If none exists, this line throws.
            lb.SelectedIndexChanged += new EventHandler(lb_SelectedIndexChanged);

            form.Load += new EventHandler(form_Load);
            form.Closed += new EventHandler(form_Closed);

            return form;
        }

        /// <summary>
        /// Restores series collection when dialog is closed via Cancel or X button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void form_Closed(object sender, EventArgs e)
        {
            // Closing with the X button also ends with DialogResult.Cancel, so the series are
            // restored the same way as with the Cancel button.
            if (form != null && form.DialogResult == DialogResult.Cancel)
            {
                b_Click(sender, e);
            }
        }

        /// <summary>
        /// Stores backup of series collection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void form_Load(object sender, EventArgs e)
        {
            // An empty series collection is not backed up, so cancelling leaves m_SeriesCopy null
            // and nothing is restored.
            if ((m_Owner != null) && m_Owner.Series.Count > 0)
            {
                try
                {
                    // The stream grows past 2048 bytes as needed. Any failure while writing is
                    // swallowed, which leaves a partial or missing backup.
                    m_SeriesCopy = new MemoryStream(2048);
                    XmlTextWriter xW = new XmlTextWriter(m_SeriesCopy, System.Text.Encoding.Default);
                    ((System.Xml.Serialization.IXmlSerializable)m_Owner.Series).WriteXml(xW);
                    xW.Flush();
                }
                catch
                {
                   
                }
            }
        }

        /// <summary>
        /// Tracks the selected items and removes series that were deleted from the list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lb_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox lb = sender as ListBox;
            // Keeps the previous and current selection, so a removal can be traced to the item
            // that was selected just before it.
            indexes[1] = indexes[0];
            indexes[0] = new int[lb.SelectedIndices.Count];
            lb.SelectedIndices.CopyTo(indexes[0], 0);

            // When the list has fewer items than the owner has series, the item at the first
            // previously selected index is taken to have been deleted and is removed from the
            // owner. This assumes the list and Series share the same order.
            if (m_Owner.Series.Count > lb.Items.Count && indexes[1].Length != 0)
            {
                m_Owner.Series.Remove(m_Owner.Series[indexes[1][0]]);
            }
        }

        /// <summary>
        /// Goes through all controls on the CollectionForm to find SerieslistBox
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        private ListBox FindListBox(Control container)
        {
            // Depth-first search through nested containers. The first match wins.
            if (container != null)
            {
                foreach (Control control in container.Controls)
                {
                    ListBox listBox = control as ListBox;
                    if (listBox != null)
                    {
                        return (listBox);
                    }
                    listBox = FindListBox(control);
                    if (listBox != null)
                    {
                        return (listBox);
                    }
                }
            }
            return (null);
        }

       /// <summary>
        /// Goes through all controls on the CollectionForm to find buttons
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
       private Button FindButton(Control container, string name)
        {
            // Depth-first search through nested containers. The first button whose text matches
            // exactly wins.
            if (container != null)
            {
                foreach (Control control in container.Controls)
                {
                    Button button = control as Button;
                    if (button != null && button.Text.Equals(name))
                    {
                        return (button);
                    }
                    button = this.FindButton(control, name);
                    if (button != null)
                    {
                        return (button);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Clears and restores the SeriesCollection from backup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void b_Click(object sender, EventArgs e)
        {
            // This can run twice on one cancel, once from the button and once from form_Closed.
            // Each run seeks back to the start, so it restores the same state both times.
            if (m_SeriesCopy != null && m_Owner != null)
            {
                try
                {
                    m_SeriesCopy.Seek(0, System.IO.SeekOrigin.Begin);
                    System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                    // With no XmlResolver, external entities and DTDs are never fetched while
                    // loading the backup.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(m_SeriesCopy);
                    XmlNodeReader xmlReader = new XmlNodeReader(xmlDocument);
                    xmlReader.MoveToContent();

                    // Series are cleared only after the XML has loaded. If loading fails, the
                    // current series stay as they are.
                    m_Owner.Series.Clear();
                    ((System.Xml.Serialization.IXmlSerializable)m_Owner.Series).ReadXml(xmlReader);
                }
                catch 
                {
                }
            }
        }
    }
}
