/*
 * Provides a design-time collection editor for a sheet's SpreadChart collection, letting the user
 * add charts of a chosen series kind, rename them and delete them, and then either keep or roll
 * back all of those changes. EditValue wraps the base dialog. It snapshots the collection and
 * opens a designer transaction, or serializes the owning sheet to XML when there is no designer
 * host. After the dialog closes it either restores that state or adds the new charts to the
 * sheet's drawing container. CreateInstance builds each new chart from one of the SeriesType
 * marker objects listed by CreateNewItemTypes, records it in newInstances and hooks a NameChanging
 * check that rejects empty or duplicate names. GetEditorForm is a second entry point: it injects a
 * RallaTecCollectionTypeDescriptorContext into the base class by reflection and relies on
 * form_FormClosing to undo work on cancel, while the cancelled flag set by the OK and Cancel
 * handlers steers EditValue's post-dialog path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Reflection;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// in Design Time, opens the CollectionEditor form and handles the event to 
    /// get the current SpreadChartCollection object of the SheetView
    /// and create a new instance of SpreadChart object
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
	internal class SpreadChartCollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
        /// <summary>
        /// Dialog built by the latest CreateCollectionForm call; ShowHelp uses it as the owner of
        /// the help window.
        /// </summary>
        private CollectionForm form;
		/// <summary>
		/// Cached array of SeriesType marker objects for the dialog's Add drop-down; built on the
		/// first CreateNewItemTypes call and reused after that.
		/// </summary>
		private Type[] newItemTypes;
		/// <summary>
		/// Charts made by CreateInstance; used to find name clashes with charts not yet visible in
		/// Charts, to destroy them on cancel in form_FormClosing, and to detach their name handlers
		/// in EditValue. Null until the first chart is created.
		/// </summary>
		private System.Collections.Generic.List<FarPoint.Win.Spread.Chart.SpreadChart> newInstances;
		/// <summary>
		/// Designer transaction opened by EditValue when a designer host is found; committed after
		/// OK, cancelled to undo every designer change otherwise.
		/// </summary>
		private DesignerTransaction transaction;
		/// <summary>
		/// XML snapshot of the owning sheet, taken by EditValue only when no designer host is
		/// available; reloaded into the sheet on cancel.
		/// </summary>
		private string xml;
        /// <summary>
        /// Collection passed to EditValue, kept so DestroyInstance can take newly created charts
        /// back out of it.
        /// </summary>
        private FarPoint.Win.Spread.Chart.SpreadChartCollection value;
        /// <summary>
        /// Charts present when GetEditorForm opened the dialog; form_FormClosing puts exactly these
        /// back on cancel, and DetachElementWindowlessNameChanging unhooks them.
        /// </summary>
        private List<FarPoint.Win.Spread.Chart.SpreadChart> originalInstances;

        // Edit by visual studio smart tag, don't use IUIService.ShowDialog and inherit System.Windows.Forms.Design.CollectionEditor.
        // Thus, the GetEditor method can't be inherited. And we must handle the CollectionForm.EditValue events as the result.
        public Form GetEditorForm(SheetView sheetView, IDesignerHost host)
        {
            #region Update TypeDescriptorContext (add IContainer.Components changed notify)
            // In design-time, the virsion of SpreadChartCollectionEditor will return context in order to get the charts.
            FieldInfo fi = this.GetType().BaseType.GetField("currentContext", BindingFlags.NonPublic | BindingFlags.Instance);
            // The base CollectionEditor keeps its context in a private field named currentContext.
            // Writing our own context into it lets Context, GetService and CreateInstance see this
            // sheet and host even though the dialog is not opened through EditValue. If the field
            // isn't found, no context is injected and no ComponentRemoved handler is attached.
            RallaTecCollectionTypeDescriptorContext context = null;
            if (fi != null)
            {
                context = new RallaTecCollectionTypeDescriptorContext(sheetView, host);

                // Remove deleted components (singleline item) in chart collection.
                IComponentChangeService changeSerivce = context.DesignerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeSerivce != null)
                {
                    // Lets componentChangeSerivce_ComponentRemoved drop a chart from Charts and
                    // newInstances when the designer deletes its component directly;
                    // form_FormClosing detaches it again.
                    changeSerivce.ComponentRemoved += new ComponentEventHandler(componentChangeSerivce_ComponentRemoved);
                }
                fi.SetValue(this, context);
            }
            #endregion

            // Built through the overridden CreateCollectionForm so the grid toolbar, help pane and
            // OK/Cancel handlers are in place; FormClosing is hooked before EditValue is assigned.
            CollectionForm cforms = this.CreateCollectionForm();
            cforms.FormClosing += new FormClosingEventHandler(form_FormClosing);
            // Assigning EditValue loads the sheet's current charts into the dialog's list.
            cforms.EditValue = sheetView.Charts;

            // Copy taken before any edit, so a cancel in form_FormClosing can clear Charts and add
            // exactly these back in their original order.
            originalInstances = new List<FarPoint.Win.Spread.Chart.SpreadChart>();
            originalInstances.AddRange(sheetView.Charts.Cast<FarPoint.Win.Spread.Chart.SpreadChart>());

            // Existing shapes get the same uniqueness check as charts, so a shape cannot be
            // renamed to a chart's name while the dialog is open.
            AttachElementWindowlessNameChanging(sheetView);

            // The caller shows the form; all cleanup happens in form_FormClosing.
            return cforms;
        }

		/// <summary>
		/// Called by the base editor when an item is removed or a new one is discarded. After the
		/// base destroys the instance, a chart that was created in this session is also removed
		/// from newInstances and from the edited collection, so it does not stay in the sheet.
		/// Charts that existed before the session get only the base behaviour.
		/// </summary>
		protected override void DestroyInstance(object instance)
		{
			base.DestroyInstance(instance);
			if (newInstances != null)
			{
				FarPoint.Win.Spread.Chart.SpreadChart item = (FarPoint.Win.Spread.Chart.SpreadChart)instance;
				if (newInstances.Contains(item))
				{
					newInstances.Remove(item);

					// The collection removal runs only when the context's instance is a SheetView,
					// and only if value was set by EditValue and still holds the chart.
					if (this.Context != null && this.Context.Instance is SheetView)
					{
						SheetView sheetView = (SheetView)this.Context.Instance;
						if (value != null && value.Contains(item))
						{
							value.Remove(item);
						}
					}
				}
			}
		}

        //if An ObjectCollectionEditor can't remove the item, pop an exception message box when call the "CancelChanges()" method.
        //The runtime ObjectCollectionEditor is not contradiect, so we override this method to avoid this exception error.
        protected override void CancelChanges()
        {
            base.CancelChanges();
        }

        /// <summary>
        /// Hooks the name check onto each ElementWindowless in the sheet's drawing container; other
        /// contained objects are skipped. Must be paired with DetachElementWindowlessNameChanging,
        /// or the shapes keep this editor alive through the event.
        /// </summary>
        private void AttachElementWindowlessNameChanging(SheetView sheetView)
        {
            // Why need to manually add event for ElementWindowless and SpreadChart?
            // After instance created, SheetView (owner) haven't been set, then the Site and Name cannnot be set, so the event cannot be added in other place.
            // For SpreadChart in SpreadView.Charts, the event will be added when call RalraNoObject.Implicit_ObjectVectorized() after edit the chart collection dialog open.
            foreach (object obj in sheetView.DrawingContainer.ContainedObjects)
            {
                if (obj is FarPoint.Win.ElementWindowless)
                {
                    ((FarPoint.Win.ElementWindowless)obj).NameChanging += new FarPoint.Win.NameChangingEventHandler(SpreadChartCollectionEditor_NameChanging);
                }
            }
        }

        /// <summary>
        /// Unhooks the handler from the same shapes, from the charts captured at open time and from
        /// whatever charts are in Charts now. Removing a delegate that was never added does
        /// nothing, so covering the same chart twice is harmless.
        /// </summary>
        private void DetachElementWindowlessNameChanging(SheetView sheetView)
        {
            // Detach event when form closing. The reason please refer to AttachElementWindowlessNameChanging method.
            foreach (object obj in sheetView.DrawingContainer.ContainedObjects)
            {
                if (obj is FarPoint.Win.ElementWindowless)
                {
                    ((FarPoint.Win.ElementWindowless)obj).NameChanging -= new FarPoint.Win.NameChangingEventHandler(SpreadChartCollectionEditor_NameChanging);
                }
            }

            // originalInstances stays null when the dialog was opened through EditValue rather
            // than GetEditorForm.
            if (originalInstances != null)
            {
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in originalInstances)
                {
                    chart.NameChanging -= new FarPoint.Win.NameChangingEventHandler(SpreadChartCollectionEditor_NameChanging);
                }
            }

            foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sheetView.Charts)
            {
                chart.NameChanging -= new FarPoint.Win.NameChangingEventHandler(SpreadChartCollectionEditor_NameChanging);
            }
        }

        /// <summary>
        /// Validates a proposed name for a shape or chart: it throws ArgumentException to reject
        /// the name and returns normally to accept it.
        /// </summary>
        private void SpreadChartCollectionEditor_NameChanging(object sender, FarPoint.Win.NameChangingEventArgs e)
        {
            SheetView sheetView = null;
            // The sheet comes from the injected context when one is set, otherwise from the
            // context's Instance.
            if (this.Context is RallaTecCollectionTypeDescriptorContext)
            {
                RallaTecCollectionTypeDescriptorContext context = (RallaTecCollectionTypeDescriptorContext)this.Context;
                sheetView = context.SheetView;
            }
            else
            {
                sheetView = (SheetView)this.Context.Instance;
            }

            // The name changing rule here:
            // 1. Can't be null or string.Empty
            // 2. Can't be existed in ContainedObjects
            // 3. Can't be existed in SpreadChart by linq (temporay use while-loop; it's only for .Net 2.0)

            bool cancel = false;
            // A null or empty name is rejected at once, without any lookup.
            if (string.IsNullOrEmpty(e.NewName))
            {
                cancel = true;
            }
            else
            {
                // Searches the drawing container first, then Charts by name, then the charts made
                // this session, stopping at the first match.
                object item = sheetView.DrawingContainer.ContainedObjects.Find(e.NewName);
                if (item == null)
                {
                    item = sheetView.Charts[e.NewName];
                }

                // Information: The "Charts" will be updated after a while not after collection changed.
                // So there will be two same name caharts in design time; once user change the name, one will be removed.
                // In order to avoid that situation, check newInstances again.
                if (item == null && newInstances != null)
                {
                    // New charts can be missing from Charts for a while, so without this scan two
                    // charts could briefly share a name.
                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in newInstances)
                    {
                        if (chart.Name == e.NewName)
                        {
                            item = chart;
                            break;
                        }
                    }
                }

                // A match on the sender itself is not a clash, so setting a name to its current
                // value is allowed. For example, if chart A is named SpreadChart1, renaming A to
                // SpreadChart1 finds A itself and passes, while renaming A to SpreadChart2 when
                // chart B holds that name finds B and is rejected.
                cancel = (item != null && item != sender);
            }

            if (cancel)
            {
                // Uses the localized shape property resources when they load; otherwise a fixed
                // English text for empty names or the ExceptionStrings text for duplicates.
                System.Resources.ResourceManager rm = null;
                rm = RalraNoResource.ShapePropsStrings;

                string errorMessage = "";
                if (string.IsNullOrEmpty(e.NewName))
                {
                    if (rm == null)
                    {
                        errorMessage = "Shape names cannot be null or empty string.";
                    }
                    else
                    {
                        errorMessage = rm.GetString("Shape.NonNullNames");
                    }
                }
                else if (rm == null)
                {
                    errorMessage = ExceptionStrings.RalraNo_DuplicatedShapeName;
                }
                else
                {
                    errorMessage = rm.GetString("Shape.UniqueNames");
                }

                // The parameter name is "Name". The rename fails and the caller, such as the
                // property grid, receives this message.
                throw new System.ArgumentException(errorMessage, "Name");
            }
        }
		/// <summary>
		/// Adjusts the base dialog: it shows the property grid's help pane and toolbar and hooks
		/// the OK and Cancel buttons so that cancelled follows the user's choice. Buttons are found
		/// by their control names "okButton" and "cancelButton"; any control that isn't found is
		/// skipped silently.
		/// </summary>
		protected override CollectionForm CreateCollectionForm()
		{
			// Kept in the form field so ShowHelp can own the help window.
			form = base.CreateCollectionForm();

			PropertyGrid grid = (PropertyGrid)this.FindControl(form.Controls, typeof(PropertyGrid), null);
			if (grid != null)
			{
				grid.HelpVisible = true;
				grid.ToolbarVisible = true;
			}

			Button cancelButton = (Button)this.FindControl(form.Controls, typeof(Button), "cancelButton");
			if (cancelButton != null)
				cancelButton.Click += new EventHandler(this.cancelButton_Click);

			Button okButton = (Button)this.FindControl(form.Controls, typeof(Button), "okButton");
			if (okButton != null)
				okButton.Click += new EventHandler(this.okButton_Click);
			return form;
		}

		/// <summary>
		/// Clears cancelled; EditValue reads it after the dialog closes to choose commit or
		/// rollback.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			cancelled = false;
		}

		/// <summary>
		/// EditValue also sets cancelled to true before the dialog opens, so closing the dialog any
		/// way other than OK counts as a cancel.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			cancelled = true;
		}

		protected override void ShowHelp()
		{
			// Opens this editor's help topic with the dialog as owner.
			RalraNo.DisplayHelp(this.form, "sdspreadcharteditor.html", null, null);
		}

		/// <summary>
		/// Breadth-first at each level: all direct children are checked first, matching the type
		/// exactly or by subclass, and matching Name too when name is non-null. Only if none match
		/// does it recurse into each child in order, returning the first hit, or null if nothing
		/// matches.
		/// </summary>
		private Control FindControl(Control.ControlCollection controls, Type type, string name)
		{
			Control ctrl = null;
			foreach (Control control in controls)
			{
				if (control.GetType().Equals(type) ||
					control.GetType().IsSubclassOf(type))
				{
					if ((name == null) || control.Name.Equals(name))
					{
						ctrl = control;
						break;
					}
				}
			}
			if (ctrl == null && controls.Count > 0)
			{
				foreach (Control ctl in controls)
				{
					ctrl = FindControl(ctl.Controls, type, name);
					if (ctrl != null) break;
				}
			}
			return ctrl;
		}

		/// <summary>
		/// Keeps Charts and newInstances in step when the designer removes a SpreadChart component.
		/// The cast to the injected context holds because GetEditorForm attaches this handler only
		/// after injecting that context.
		/// </summary>
		private void componentChangeSerivce_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			if (e.Component is FarPoint.Win.Spread.Chart.SpreadChart)
			{
				RallaTecCollectionTypeDescriptorContext context = (RallaTecCollectionTypeDescriptorContext)this.Context;
				context.SheetView.Charts.Remove((FarPoint.Win.Spread.Chart.SpreadChart)e.Component);

				if (newInstances != null)
				{
					newInstances.Remove((FarPoint.Win.Spread.Chart.SpreadChart)e.Component);
				}
			}
		}

		/// <summary>
		/// Runs when a dialog from GetEditorForm closes. The dialog's Context is read by reflection
		/// because it is not public on CollectionForm. Name handlers are always detached. On
		/// Cancel, every chart created this session is destroyed and the original chart list is
		/// restored; the ComponentRemoved handler is then unhooked.
		/// </summary>
		private void form_FormClosing(object sender, FormClosingEventArgs e)
		{
			CollectionForm form = (CollectionForm)sender;
			PropertyInfo contextPropInfo = typeof(CollectionForm).GetProperty("Context", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            RallaTecCollectionTypeDescriptorContext context = (RallaTecCollectionTypeDescriptorContext)contextPropInfo.GetValue(form, null);

            DetachElementWindowlessNameChanging(context.SheetView);

            if (form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                if (newInstances != null)
                {
                    // Remove "TypeDescriptorContext.Container.Components"; otherwise the creating shapes will remain; the reserved shape will rename.
                    for (int i = newInstances.Count - 1; i >= 0; i--)
                    {
                        FarPoint.Win.Spread.Chart.SpreadChart item = newInstances[i];
                        context.SheetView.Charts.RemoveAt(i);
                        context.DesignerHost.DestroyComponent(item);
                    }
                }

                // Clearing and refilling restores exactly the charts captured in GetEditorForm,
                // whatever the dialog did to the list.
                context.SheetView.Charts.Clear();
                context.SheetView.Charts.AddRange(originalInstances.ToArray());
            }

			if (context != null)
			{
				// Detaches the handler that GetEditorForm attached.
				IComponentChangeService changeSerivce = context.DesignerHost.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeSerivce != null)
				{
					changeSerivce.ComponentRemoved -= new ComponentEventHandler(componentChangeSerivce_ComponentRemoved);
				}
			}
		}

		/// <summary>
		/// Sited charts show their designer component name, otherwise their chart Name. With a
		/// sited sheet the two differ: for example, a component named sheet1_SpreadChart1 versus
		/// the chart name SpreadChart1.
		/// </summary>
		protected override string GetDisplayText(object value)
		{
			if (value is FarPoint.Win.Spread.Chart.SpreadChart)
			{
				FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)value;
				if (chart.Site != null)
					return chart.Site.Name;
				else
					return chart.Name;
			}
			return base.GetDisplayText(value);
		}
		/// <summary>
		/// Several charts can be selected at once, so the grid edits their common properties
		/// together.
		/// </summary>
		protected override bool CanSelectMultipleInstances()
		{
			return true;
		}

		/// <summary>
		/// Returns one marker Type object per chart kind. The base dialog fills its Add drop-down
		/// from their Name values ("Area", "Bar", and so on) and passes the chosen object to
		/// CreateInstance. The array is built once and cached in newItemTypes.
		/// </summary>
		protected override Type[] CreateNewItemTypes()
		{
			if (newItemTypes == null)
			{
				newItemTypes = new Type[]{
										 new AreaSeriesType(),
										 new BarSeriesType(),
										 new CandlestickSeriesType(), 
										 new ClusteredBarSeriesType(),
										 new HighLowAreaSeriesType(), 
										 new HighLowBarSeriesType(), 
										 new HighLowCloseSeriesType(),
										 new LineSeriesType(),
										 new OpenHighLowCloseSeriesType(),
										 new PieSeriesType(),
										 new PointSeriesType(),
										 new PolarAreaSeriesType(),
										 new PolarLineSeriesType(),
										 new PolarPointSeriesType(),
										 new RadarAreaSeriesType(),
										 new RadarLineSeriesType(),
										 new RadarPointSeriesType(),
										 new StackedAreaSeriesType(),
										 new StackedBarSeriesType(),
										 new StackedLineSeriesType(),
										 new StackedPointSeriesType(),
										 new XYBubbleSeriesType(),
										 new XYLineSeriesType(),
										 new XYPointSeriesType(),
										 new XYZLineSeriesType(),
										 new XYZPointSeriesType(),
										 new XYZSurfaceSeriesType(),
										 new SunburstSeriesType(),
                                         new TreemapSeriesType(),
                                         new HistogramSeriesType(),
                                         new ParetoSeriesType(),
                                         new FunnelSeriesType(),
                                         new WaterFallSeriesType(),
                                         new BoxWhiskerSeriesType()
				};
			}
			return newItemTypes;
		}
		/// <summary>
		/// Declares SpreadChart as the item type of the edited collection.
		/// </summary>
		protected override Type CreateCollectionItemType()
		{
			return typeof(FarPoint.Win.Spread.Chart.SpreadChart);
		}

        /// <summary>
        /// Maps the chosen marker to a series class with is tests. It then creates a designer
        /// component, or a plain SpreadChart when there is no host. The chart gets that series, a
        /// default legend, a context menu when sited in design mode, a 495 x 305 size at the
        /// origin, a unique name and its owning sheet. A marker not listed here throws
        /// ArgumentOutOfRangeException. The chart is recorded in newInstances and hooked for name
        /// checks before it is returned.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            // Only the surface series switches the chart to a 3D view; this flag carries that
            // choice past chart creation.
            bool isSurface = false;
            Type seriesType;
            if (itemType is AreaSeriesType)
                seriesType = typeof(AreaSeries);
            else if (itemType is BarSeriesType)
                seriesType = typeof(BarSeries);
            else if (itemType is CandlestickSeriesType)
                seriesType = typeof(CandlestickSeries);
            else if (itemType is ClusteredBarSeriesType)
                seriesType = typeof(ClusteredBarSeries);
            else if (itemType is HighLowAreaSeriesType)
                seriesType = typeof(HighLowAreaSeries);
            else if (itemType is HighLowBarSeriesType)
                seriesType = typeof(HighLowBarSeries);
            else if (itemType is HighLowCloseSeriesType)
                seriesType = typeof(HighLowCloseSeries);
            else if (itemType is LineSeriesType)
                seriesType = typeof(LineSeries);
            else if (itemType is OpenHighLowCloseSeriesType)
                seriesType = typeof(OpenHighLowCloseSeries);
            else if (itemType is PieSeriesType)
                seriesType = typeof(PieSeries);
            else if (itemType is PointSeriesType)
                seriesType = typeof(PointSeries);
            else if (itemType is PolarAreaSeriesType)
                seriesType = typeof(PolarAreaSeries);
            else if (itemType is PolarLineSeriesType)
                seriesType = typeof(PolarLineSeries);
            else if (itemType is PolarPointSeriesType)
                seriesType = typeof(PolarPointSeries);
            else if (itemType is RadarAreaSeriesType)
                seriesType = typeof(RadarAreaSeries);
            else if (itemType is RadarLineSeriesType)
                seriesType = typeof(RadarLineSeries);
            else if (itemType is RadarPointSeriesType)
                seriesType = typeof(RadarPointSeries);
            else if (itemType is StackedAreaSeriesType)
                seriesType = typeof(StackedAreaSeries);
            else if (itemType is StackedBarSeriesType)
                seriesType = typeof(StackedBarSeries);
            else if (itemType is StackedLineSeriesType)
                seriesType = typeof(StackedLineSeries);
            else if (itemType is StackedPointSeriesType)
                seriesType = typeof(StackedPointSeries);
            else if (itemType is XYBubbleSeriesType)
                seriesType = typeof(XYBubbleSeries);
            else if (itemType is XYLineSeriesType)
                seriesType = typeof(XYLineSeries);
            else if (itemType is XYPointSeriesType)
                seriesType = typeof(XYPointSeries);
            else if (itemType is XYZLineSeriesType)
                seriesType = typeof(XYZLineSeries);
            else if (itemType is XYZPointSeriesType)
                seriesType = typeof(XYZPointSeries);
            else if (itemType is SunburstSeriesType)
                seriesType = typeof(SunburstSeries);
            else if (itemType is TreemapSeriesType)
                seriesType = typeof(TreemapSeries);
            else if (itemType is HistogramSeriesType)
                seriesType = typeof(HistogramSeries);
            else if (itemType is ParetoSeriesType)
                seriesType = typeof(ParetoSeries);
            else if (itemType is FunnelSeriesType)
                seriesType = typeof(FunnelSeries);
            else if (itemType is WaterFallSeriesType)
                seriesType = typeof(WaterfallSeries);
            else if (itemType is BoxWhiskerSeriesType)
                seriesType = typeof(BoxWhiskerSeries);
            else if (itemType is XYZSurfaceSeriesType)
            {
                seriesType = typeof(XYZSurfaceSeries);
                isSurface = true;
            }
            else
                throw new ArgumentOutOfRangeException("chartType");

            // Uses the injected context's sheet and host when GetEditorForm set one. Otherwise the
            // sheet is the context's Instance, and the host comes from the editor's services or,
            // failing that, from the sheet's own design-mode site.
            SheetView sheetView = null;
            IDesignerHost host = null;
            if (this.Context is RallaTecCollectionTypeDescriptorContext)
            {
                RallaTecCollectionTypeDescriptorContext context = (RallaTecCollectionTypeDescriptorContext)this.Context;
                sheetView = context.SheetView;
                host = context.DesignerHost;
            }
            else
            {
                sheetView = (SheetView)this.Context.Instance;
                host = (IDesignerHost)base.GetService(typeof(IDesignerHost));
                if (host == null && sheetView.Site != null && sheetView.Site.DesignMode)
                {
                    host = (IDesignerHost)sheetView.Site.GetService(typeof(IDesignerHost));
                }
            }

            // Find a component name valid for the designer and a chart name not used in the sheet.
            string chartName = null;
            // Without a host or an INameCreationService the probing loop is skipped and
            // componentName stays null.
            INameCreationService nameService = host == null ? null : (INameCreationService)host.GetService(typeof(INameCreationService));
            string componentName = null;
            if (nameService != null)
            {
                // Without a site the prefix is "SpreadChart", so the component name equals the chart
                // name.
                string prefix = sheetView.Site != null ? sheetView.Site.Name + "_SpreadChart" : "SpreadChart";
                // Probes suffixes from 1 upward until the component name is valid for the designer
                // and no shape already uses the chart name. For example, with sheet site name
                // sheet1 and SpreadChart1 taken by a shape, index 1 fails and index 2 gives
                // sheet1_SpreadChart2 and SpreadChart2.
                int index = 0;
                do
                {
                    index++;
                    componentName = prefix + index.ToString();
                    chartName = "SpreadChart" + index.ToString();
                } while (!nameService.IsValidName(componentName) || sheetView.DrawingContainer.ContainedObjects.Find(chartName) != null);
            }

            // With a host the chart is created as a named designer component, which sites it;
            // without one it is a plain object with no site.
            SpreadChart chart = host != null ? (SpreadChart)host.CreateComponent(typeof(SpreadChart), componentName) : new SpreadChart();
            // Gives the chart its first series, of the chosen kind.
            chart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(seriesType));
            if (isSurface)
            {
                chart.ViewType = ChartViewType.View3D;
            }

            // Only sited design-mode charts get a designer-created SpreadChartContextMenuStrip. It
            // is named after the chart's site name with the first valid suffix, for example
            // sheet1_SpreadChart2_SpreadChartContextMenuStrip1.
            if (chart.Site != null && chart.Site.DesignMode)
            {
                string menuName = null;
                if (nameService != null)
                {
                    int menuIndex = 0;
                    do
                    {
                        menuIndex++;
                        menuName = chart.Site.Name + "_SpreadChartContextMenuStrip" + menuIndex.ToString();
                    } while (!nameService.IsValidName(menuName));
                }
                SpreadChartContextMenuStrip menu = (SpreadChartContextMenuStrip)host.CreateComponent(typeof(SpreadChartContextMenuStrip), menuName);
                chart.ContextMenuStrip = menu;
            }

            // Adds the default legend area to the new chart.
            SpreadChartExtension.Instance.CreateDefaultLegendArea(chart);

            // Created lazily on the first chart of the editor's lifetime.
            if (newInstances == null)
            {
                newInstances = new List<SpreadChart>();
            }
            newInstances.Add(chart);

            // Bracketing the size, location, name and sheet assignments with OnComponentChanging
            // and OnComponentChanged reports them to the designer as one change to the chart.
            IComponentChangeService changeService = (IComponentChangeService)base.GetService(typeof(IComponentChangeService));
            if (changeService != null)
            {
                changeService.OnComponentChanging(chart, null);
            }

            chart.Size = new System.Drawing.Size(495, 305);
            chart.Location = System.Drawing.Point.Empty;
            // An empty chartName here means the name service did not run; the sheet then supplies
            // an unused chart name.
            if (string.IsNullOrEmpty(chartName))
            {
                chartName = SpreadChartExtension.Instance.GetAvailableChartName(sheetView);
            }
            chart.Name = chartName;
            chart.SetSheetView(sheetView);

            if (changeService != null)
            {
                changeService.OnComponentChanged(chart, null, null, null);
            }

            // Removed again after the dialog closes, by EditValue or by
            // DetachElementWindowlessNameChanging.
            chart.NameChanging += new FarPoint.Win.NameChangingEventHandler(SpreadChartCollectionEditor_NameChanging);
            return chart;
        }

        /// <summary>
        /// A System.Type subclass used only as a tag. Each subclass names one chart kind for the
        /// Add drop-down and CreateInstance and overrides Name alone. Every other Type member
        /// listed here throws, so these objects only work with code that reads Name or tests them
        /// with is.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        internal abstract class SeriesType : System.Type
        {
            /// <summary>
            /// Each member below throws the same not-implemented exception; concrete subclasses
            /// override Name only.
            /// </summary>
            public override System.Reflection.Assembly Assembly
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override string AssemblyQualifiedName
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override Type BaseType
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override string FullName
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override Guid GUID
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            protected override TypeAttributes GetAttributeFlagsImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override ConstructorInfo GetConstructorImpl(BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override ConstructorInfo[] GetConstructors(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override Type GetElementType()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override EventInfo GetEvent(string name, BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override EventInfo[] GetEvents(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override FieldInfo GetField(string name, BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override FieldInfo[] GetFields(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override Type GetInterface(string name, bool ignoreCase)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override Type[] GetInterfaces()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override MemberInfo[] GetMembers(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override MethodInfo GetMethodImpl(string name, BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override MethodInfo[] GetMethods(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override Type GetNestedType(string name, BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override Type[] GetNestedTypes(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override PropertyInfo[] GetProperties(BindingFlags bindingAttr)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override PropertyInfo GetPropertyImpl(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override bool HasElementTypeImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] namedParameters)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override bool IsArrayImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override bool IsByRefImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override bool IsCOMObjectImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override bool IsPointerImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            protected override bool IsPrimitiveImpl()
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override System.Reflection.Module Module
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override string Namespace
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override Type UnderlyingSystemType
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }

            public override object[] GetCustomAttributes(Type attributeType, bool inherit)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override object[] GetCustomAttributes(bool inherit)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override bool IsDefined(Type attributeType, bool inherit)
            {
                throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
            }

            public override string Name
            {
                get
                {
                    throw new Exception(ExceptionStrings.RalraNo_NotImplemented);
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class AreaSeriesType : SeriesType
        {
            /// <summary>
            /// Label shown in the Add drop-down; CreateInstance maps this marker to AreaSeries.
            /// </summary>
            public override string Name
            {
                get
                {
                    return "Area";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class BarSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Bar";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class CandlestickSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Candle Stick";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class ClusteredBarSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Clustered Bar";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class HighLowAreaSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "High Low Area";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class HighLowBarSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "High Low Bar";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class HighLowCloseSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "High Low Close";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class LineSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Line";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class OpenHighLowCloseSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Open High Low Close";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class PieSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Pie";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class SunburstSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Sunburst";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class TreemapSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Treemap";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class HistogramSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Histogram";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class ParetoSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Pareto";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class FunnelSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Funnel";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class WaterFallSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    // CreateInstance maps this marker to WaterfallSeries.
                    return "WaterFall";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class BoxWhiskerSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "BoxWhisker";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class PointSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Point";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class PolarAreaSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Polar Area";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class PolarLineSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Polar Line";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class PolarPointSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Polar Point";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class RadarAreaSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Radar Area";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class RadarLineSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Radar Line";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class RadarPointSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Radar Point";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class XYLineSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "XY Line";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class XYPointSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "XY Point";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class XYZLineSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "XYZ Line";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class XYZPointSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "XYZ Point";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class XYZSurfaceSeriesType : SeriesType
        {
            /// <summary>
            /// Maps to XYZSurfaceSeries, the only kind for which CreateInstance sets
            /// ChartViewType.View3D.
            /// </summary>
            public override string Name
            {
                get
                {
                    return "XYZ Surface";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class StackedAreaSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Stacked Area";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class StackedBarSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Stacked Bar";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class StackedLineSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Stacked Line";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class StackedPointSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "Stacked Point";
                }
            }
        }

        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class XYBubbleSeriesType : SeriesType
        {
            public override string Name
            {
                get
                {
                    return "XY Bubble";
                }
            }
        }

        /// <summary>
        /// ITypeDescriptorContext injected by GetEditorForm. It exposes the sheet as Instance, the
        /// sheet's Charts property as PropertyDescriptor and the sheet site's container, and it
        /// forwards service requests to the designer host. Change notifications do nothing:
        /// OnComponentChanging always returns true and OnComponentChanged is empty.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
        private class RallaTecCollectionTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            #region Constructor
            public RallaTecCollectionTypeDescriptorContext(SheetView sheetView, IDesignerHost host)
            {
                this.sheetView = sheetView;
                this.host = host;
            }
            #endregion

            private SheetView sheetView;
            private IDesignerHost host;

            public IDesignerHost DesignerHost
            {
                get
                {
                    return host;
                }
            }

            /// <summary>
            /// Null when the sheet is null or has no site.
            /// </summary>
            public System.ComponentModel.IContainer Container
            {
                get
                {
                    if (sheetView != null)
                    {
                        System.ComponentModel.ISite site = sheetView.Site;
                        if (site != null)
                        {
                            return site.Container;
                        }
                    }
                    return null;
                }
            }
            public object Instance
            {
                get 
                {
                    return sheetView;
                }
            }
            public SheetView SheetView
            {
                get
                {
                    return sheetView;
                }
            }
            public void OnComponentChanged()
            {
                ;
            }
            public bool OnComponentChanging()
            {
                return true;
            }
            public PropertyDescriptor PropertyDescriptor
            {
                get
                {
                    // Looked up by property name on every access; yields null if the sheet has no
                    // property called Charts.
                    return TypeDescriptor.GetProperties(sheetView)["Charts"];
                }
            }
            /// <summary>
            /// Every service comes from the designer host, so the host passed to the constructor
            /// must be non-null.
            /// </summary>
            public object GetService(Type serviceType)
            {
                return (host as IServiceProvider).GetService(serviceType);
            }
        }

        /// <summary>
        /// Starts true and is reset to true before each dialog, so only the OK button sets it to
        /// false.
        /// </summary>
        private bool cancelled = true;
		/// <summary>
		/// The base editor receives the type of the collection being edited.
		/// </summary>
		public SpreadChartCollectionEditor(Type type)
            : base(type)
		{

        }

        /// <summary>
        /// Standard entry point. It finds a designer host, saves state (a transaction, or an XML
        /// snapshot of the sheet), runs the base dialog and then either rolls back or adds the
        /// surviving charts to the drawing container. Afterwards it repaints every view of the
        /// sheet.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Host lookup order: the provider, then this editor's own services, then the owning
            // sheet's site when it is in design mode.
            IDesignerHost host = provider != null ? (IDesignerHost)provider.GetService(typeof(IDesignerHost)) : null;
            if (host == null)
                host = (IDesignerHost)base.GetService(typeof(IDesignerHost));
            // value must be a SpreadChartCollection; the cast throws otherwise.
            FarPoint.Win.Spread.Chart.SpreadChartCollection col = (FarPoint.Win.Spread.Chart.SpreadChartCollection)value;
            if ((host == null) && (col.Owner != null))
            {
                SheetView sheet = col.Owner;
                if ((sheet.Site != null) && sheet.Site.DesignMode)
                {
                    host = (IDesignerHost)sheet.Site.GetService(typeof(IDesignerHost));
                }
            }
            this.value = col;

            // Charts present before editing; after OK, any of these no longer in the collection
            // were deleted in the dialog.
            List<SpreadChart> oldItems = new List<SpreadChart>();
            foreach (SpreadChart chart in col)
            {
                oldItems.Add(chart);
            }

            // With a host, every edit goes into one designer transaction. Without one, the whole
            // owning sheet is serialized so a cancel can reload it.
            if (host != null)
            {
                transaction = host.CreateTransaction("edit_ChartCollection");
            }
            else
            {
                xml = FarPoint.Win.Spread.Serializer.GetObjectXml(col.Owner, "root");
            }

            // Makes closing the dialog by any means other than OK count as a cancel.
            cancelled = true;

            // NOTE: Pseudo hypothesis:
            // Since queuing events causes problems later, we refrain from queuing any events fired after we have touched collection.
            // However, it is not easy to detect that unprocessed events are waiting in the middle of the event queue. 
            // We can only check whether events are coming from adding or remove from/to collection.
            // Since it is sufficient to queue events caused by adding, we disable event queuing during add operation.
            // This appears to fix all known issues.

            bool internalChange = col.InternalChange;
            // The earlier value was saved just above and is put back once the dialog is done.
            col.InternalChange = true;

            Dictionary<string, ContextMenuStrip> contextMenuStrips = null;
            foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in col)
            {
                // Held true on every existing chart while the dialog is open and cleared once it
                // closes.
                chart.IgnoreDestroyInDesignMode = true;

                // When user click okButton, maybe delete some chart, then the chart count is not equal to transaction savepoint count, cancel will be failed.
                // Store the ContextMenuStrip; restore when click cancelButton.
                if (transaction == null)
                {
                    if (contextMenuStrips == null)
                    {
                        contextMenuStrips = new Dictionary<string, ContextMenuStrip>();
                    }

                    // Menus are recorded only on the no-transaction path and keyed by chart name;
                    // Dictionary.Add throws if two charts share a name.
                    contextMenuStrips.Add(chart.Name, chart.ContextMenuStrip);
                }
            }

            col.InternalChange = true;
            // Shows the modal dialog; CreateInstance, DestroyInstance, the name check and the
            // button handlers all run during this call.
            object result = base.EditValue(context, provider, value);
            // Unhooks the name check from the charts created in this session.
            if (newInstances != null)
            {
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in newInstances)
                {
                    chart.NameChanging -= new FarPoint.Win.NameChangingEventHandler(SpreadChartCollectionEditor_NameChanging);
                }
            }
            col.InternalChange = false;

            foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in col)
            {
                chart.IgnoreDestroyInDesignMode = false;
            }

            // Restores the flag's value from before the edit.
            col.InternalChange = internalChange;

            // Update the shapes if containing new chart.
            if (transaction != null)
            {
                // IgnoreDestroyInDesignMode is set on each chart in the collection while
                // transaction.Cancel undoes the designer changes, then cleared.
                if (cancelled)
                {
                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in col)
                    {
                        chart.IgnoreDestroyInDesignMode = true;
                    }

                    transaction.Cancel();

                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in col)
                    {
                        chart.IgnoreDestroyInDesignMode = false;
                    }
                }
                else
                {
                    // After commit, each chart in the collection that isn't yet in the drawing
                    // container is added to it. Shapes are rebuilt and the parent control
                    // refreshed only if something was added.
                    transaction.Commit();

                    bool containerChanged = false;
                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in col)
                    {
                        if (!col.Owner.DrawingContainer.ContainedObjects.Contains(chart))
                        {
                            col.Owner.DrawingContainer.ContainedObjects.Add(chart);
                            containerChanged = true;
                        }
                    }

                    if (containerChanged)
                    {
                        col.Owner.DrawingContainer.UpdateShapesCollection(null);
                        if (col.Owner.DrawingContainer.Parent != null)
                        {
                            col.Owner.DrawingContainer.Parent.Refresh();
                        }
                    }
                }
            }
            else if (cancelled)
            {
                // Without a host, a cancel resets the sheet, reloads the XML snapshot into it and
                // then reloads its formulas.
                col.Owner.Reset();
                FarPoint.Win.Spread.Serializer.SetObjectXml(col.Owner, xml, "root");
                col.Owner.LoadFormulas(false);
            }

            if (cancelled)
            {
                // There might be a situation that chart's sheetView is null.
                foreach (SpreadChart chart in col)
                {
                    // Reattaches the owning sheet to any chart left without one after the
                    // rollback.
                    if (chart.GetSheetView() == null)
                    {
                        chart.SetSheetView(col.Owner);
                    }
                }

                // Restore the "ContextMenuStrip and delete from container".
                // This situation will occur when the chart's ContextMenuStrip be update by transaction.Cancel(); a new ContextMenuStrip will be created.
                foreach (SpreadChart chart in col.Owner.Charts)
                {
                    // Because the ContextMenuStrip always null after Cancelling.
                    if (transaction == null && contextMenuStrips != null && contextMenuStrips.ContainsKey(chart.Name) && chart.ContextMenuStrip != null && chart.DesignMode)
                    {
                        // Runs only for design-mode charts whose name was recorded before the
                        // dialog, when no transaction was used. Copies the container's components
                        // into a list to test membership, then adds the chart's menu to the
                        // container if it is absent.
                        IDesignerHost tdcHost = (IDesignerHost)chart.Site.GetService(typeof(IDesignerHost));
                        if (tdcHost != null)
                        {
                            IComponent[] comArray = new IComponent[tdcHost.Container.Components.Count];
                            tdcHost.Container.Components.CopyTo(comArray, 0);
                            List<IComponent> components = new List<IComponent>();
                            components.AddRange(comArray);
                            if (!components.Contains(chart.ContextMenuStrip))
                            {
                                tdcHost.Container.Add(chart.ContextMenuStrip);
                            }
                        }
                    }
                }
            }
            else
            {
                // When cancel button not click, restore the charts' ContextMenuStrip after the value has changed.
                List<SpreadChart> chartsToRemove = new List<SpreadChart>();
                // On OK, each chart whose name was recorded before the dialog gets that menu back.
                // Any chart missing from the drawing container is collected here and added after
                // the loop.
                foreach (SpreadChart chart in col)
                {
                    if (contextMenuStrips != null && contextMenuStrips.ContainsKey(chart.Name))
                    {
                        chart.ContextMenuStrip = contextMenuStrips[chart.Name];
                    }

                    if (!col.Owner.DrawingContainer.ContainedObjects.Contains(chart))
                    {
                        chartsToRemove.Add(chart);
                    }
                }

                if (chartsToRemove.Count > 0)
                {
                    foreach (SpreadChart chart in chartsToRemove)
                    {
                        // AddShape puts each collected chart into the sheet's drawing container.
                        col.Owner.DrawingContainer.AddShape(chart);
                    }
                }

                if (oldItems.Count > 0)
                {
                    #region workaround
                    // Refer to defect 173051. The deleted chart's contextMenu cannot delete from container, lead to memory leak.
                    foreach (SpreadChart chart in oldItems)
                    {
                        // A chart present before the dialog but absent afterwards was deleted in
                        // the dialog, so it is also taken out of the drawing container. For
                        // example, with old items A and B and only A left after OK, B is removed
                        // from ContainedObjects if it is still there.
                        if (!col.Contains(chart))
                        {
                            if (col.Owner.DrawingContainer.ContainedObjects.Contains(chart))
                            {
                                // Hander RaiseComponentEvents for design-time; remove the chart from container.
                                col.Owner.DrawingContainer.ContainedObjects.Remove(chart);
                            }
                        }
                    }
                    #endregion
                }
            }

            // context must be non-null here, and its Instance must be a SheetView or null. Every
            // view containing the sheet is repainted, and after OK the sheet's RalraNo, when set,
            // is told that cell data changed.
            SheetView sh = (SheetView)context.Instance;
            if (sh != null)
            {
                foreach (SpreadView spreadView in sh.ContainingViews)
                {
                    spreadView.Invalidate();
                }

                if (!cancelled && sh.RalraNo != null)
                    sh.RalraNo.NotifyCellDataChanged();
            }

            // Returns what the base editor returned after the dialog closed.
            return result;
        }
	}
}
