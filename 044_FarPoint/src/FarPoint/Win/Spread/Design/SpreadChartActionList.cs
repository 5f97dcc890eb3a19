/*
 * Provides the designer smart-tag panel for a spread chart. It offers an Appearance group (change
 * chart type, open the chart designer, switch the view type) and a Behavior group (pick or create
 * the chart's context menu strip). Property edits either go through the chart's PropertyDescriptor
 * or are wrapped between the IComponentChangeService changing and changed notifications, so the
 * designer can record undo and mark the document dirty. Changing the chart type shows an
 * insert-chart dialog and reads its result by reflection. The list also serves as its own
 * IWindowsFormsEditorService, so editors opened from the panel show dialogs through the host's
 * IUIService.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using System;
using System.Text;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design
{
    internal class SpreadChartActionList : DesignerActionList, IWindowsFormsEditorService, IServiceProvider
    {
        /// <summary>
        /// Taken from the chart's sheet view in the constructor, and null when the chart has no
        /// sheet view. SetChartModel and the editor-service ShowDialog read it without a null
        /// check, so both need it set.
        /// </summary>
        private RalraNo spread;

        private SpreadChart chart;

        /// <summary>
        /// Localized captions, descriptions and prompts, loaded once by the static constructor and
        /// only read afterwards.
        /// </summary>
        static readonly string changeChartType;
        static readonly string chartDesigner;
        static readonly string chartViewType;
        static readonly string changeChartTypeDescription;
        static readonly string chartDesignerDescription;
        static readonly string chartViewTypeDescription;
        // For Context Menu Strip
        static readonly string chartContextMenuStrip;
        static readonly string chartContextMenuStripDescription;

        static readonly string alreadyUsingSpreadChartContextMenu;
        static readonly string createContextMenuCaption;
        static readonly string alreadyHasSpreadChartContextMenu;
        static readonly string appearanceCategory;
        static readonly string behaviorCategory;

        /// <summary>
        /// After this runs, any member that reads chart throws, so the list must not be used again.
        /// </summary>
        public void Dispose()
        {
            this.spread = null;
            this.chart = null;
        }

        /// <summary>
        /// Each string is looked up by key in the description resource manager; GetString returns
        /// null for a missing key, which leaves that caption null.
        /// </summary>
        static SpreadChartActionList()
        {
            System.Resources.ResourceManager manager;

            manager = global::SpreadResourceManagers.DescriptionManager;
            changeChartType = manager.GetString("SpreadChartActionList.ChangeChartType");
            changeChartTypeDescription = manager.GetString("SpreadChartActionList.ChangeChartTypeDescription");
            chartDesigner = manager.GetString("SpreadChartActionList.ChartDesigner");
            chartDesignerDescription = manager.GetString("SpreadChartActionList.ChartDesignerDescription");
            chartViewType = manager.GetString("SpreadChartActionList.ChartViewType");
            chartViewTypeDescription = manager.GetString("SpreadChartActionList.ChartViewTypeDescription");
            chartContextMenuStrip = manager.GetString("SpreadChartActionList.ContextMenuStrip");
            chartContextMenuStripDescription = manager.GetString("SpreadChartActionList.ContextMenuStripDescription");
            alreadyUsingSpreadChartContextMenu = manager.GetString("SpreadChartActionList.CreateContextMenu.AlreadyUsingSpreadChartContextMenu");
            createContextMenuCaption = manager.GetString("SpreadChartActionList.CreateContextMenu.Caption");
            alreadyHasSpreadChartContextMenu = manager.GetString("SpreadChartActionList.CreateContextMenu.AlreadyHasSpreadChartContextMenu");
            appearanceCategory = manager.GetString("SpreadChartActionList.AppearanceCategory");
            behaviorCategory = manager.GetString("SpreadChartActionList.BehaviorCategory");
        }

        /// <summary>
        /// Passing the chart to the base makes it the list's Component, so GetService and
        /// Component.Site resolve through the chart's site.
        /// </summary>
        public SpreadChartActionList(SpreadChart chart) : base(chart)
        {
            this.chart = chart;
            this.spread = (this.chart.GetSheetView() == null) ? null : this.chart.GetSheetView().RalraNo;
        }

        /// <summary>
        /// Built on the first GetSortedActionItems call and reused after that, so later calls
        /// return the same items.
        /// </summary>
        private DesignerActionItemCollection items;
        /// <summary>
        /// EnumFriendlyConverter uses these attributes to show View2D and View3D in the panel as 2D
        /// and 3D.
        /// </summary>
        [TypeConverter(typeof(EnumFriendlyConverter))]
        [EnumFriendly(EnumValue = "View2D", DisplayName = "2D")]
        [EnumFriendly(EnumValue = "View3D", DisplayName = "3D")]
        public ChartViewType ViewType
        {
            get
            {
                return this.chart.ViewType;
            }
            set
            {
                // Setting the value through the PropertyDescriptor, not chart.ViewType, lets the
                // designer see the change; Refresh(true) then redraws the chart with the new view.
                this.ChangeProperty("ViewType", value);
                this.chart.Refresh(true);
            }

        }

        [TypeConverter(typeof(SpreadChartContextMenuStripTypeConverter))]
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return this.chart.ContextMenuStrip;
            }
            set
            {
                // Assigning the same strip again raises no change notifications.
                if (this.chart.ContextMenuStrip != value)
                {
                    // A null member means the whole component changed. The cleanup call sits
                    // inside the bracket, so whatever it alters is recorded as part of the same
                    // change.
                    this.FireComponentChanging(null);
                    this.chart.ContextMenuStrip = value;
                    SpreadChartDesigner.ClearUnusedSpreadChartContextMenuStrip(this.chart, true);
                    this.FireComponentChanged(null);
                }
            }
        }

        /// <summary>
        /// The PropertyDescriptorCollection indexer returns null for an unknown name, so a
        /// misspelled property name is ignored without error.
        /// </summary>
        private void ChangeProperty(string propertyName, object value)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(this.chart)[propertyName];
            if (property != null)
            {
                property.SetValue(this.chart, value); // fires the change property when the Component is assigned to a SerializationContext

            }
        }

        private void OnChartDesigner()
        {
            this.chart.ShowChartDesigner();
        }

        private void OnChangeChartType()
        {
            // The using block disposes the dialog once its result has been read. The Shown handler
            // is attached before the dialog is shown so that it fires on first display.
            using (Form insertChartDlg = new FarPoint.Win.Chart.Design.InsertChart())
            {
                insertChartDlg.Shown += insertChartDlg_Shown;
                insertChartDlg.Text = global::SpreadResources.DialogManager.GetString("RalraNo.InsertChartDialog.Title.ChangeChartType");
                insertChartDlg.HelpButton = false;

                DialogResult result;
                IUIService service = null;
                // The host's IUIService is preferred so the dialog is shown by the design
                // environment. With no site or no service, a plain modal ShowDialog is used.
                if (this.Component.Site != null)
                {
                    service = this.Component.Site.GetService(typeof(IUIService)) as IUIService;
                }
                if (service != null)
                {
                    result = service.ShowDialog(insertChartDlg);
                }
                else
                {
                    result = insertChartDlg.ShowDialog();
                }

                // Any result other than OK, such as Cancel or closing the dialog, leaves the chart
                // unchanged.
                if (result == DialogResult.OK)
                {
                    ApplyNewChartType(insertChartDlg);
                }
            }
        }

        /// <summary>
        /// The dialog is only known as a Form here, so it must expose public properties named
        /// ViewType and Model of exactly these types for the reflection reads to work.
        /// </summary>
        private void ApplyNewChartType(Form insertChartDlg)
        {
         
            Type type = insertChartDlg.GetType();
            ChartViewType viewType3D = (ChartViewType)type.GetProperty("ViewType", typeof(ChartViewType)).GetValue(insertChartDlg, null);
            ChartModel model = (ChartModel)type.GetProperty("Model", typeof(ChartModel)).GetValue(insertChartDlg, null);

            // The new model needs at least one plot area holding at least one series, or this
            // index lookup throws.
            Series lastSeries = model.PlotAreas[0].Series[0]; // don't use the Chart.GetLastModifiedSeries, it is not yet updated with the new model.

            // The changing call here and the changed call at the end bracket the model swap, the
            // last-series update and the view change as one designer change.
            FireComponentChanging(null);
            FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.ChangeChartType(this.chart, model, false); // Do not retain the Appearance here to match Excel

            this.chart.SetLastModifiedSeries(lastSeries);
            // ViewType is assigned straight on the chart, not through this list's ViewType
            // property, so the smart-tag panel is refreshed explicitly to show the new value.
            if (this.chart.ViewType != viewType3D)
            {
                this.chart.ViewType = viewType3D;

                DesignerActionUIService svc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                if (svc != null)
                {
                    svc.Refresh(this.chart); // not call by ViewType change of the DesignerActionList.
                }
            }

            FireComponentChanged(null);
        }

        /// <summary>
        /// The handler removes itself, so it runs once per dialog. If the chart's parent is a
        /// RalraNo that holds mouse capture, the capture is released so mouse input reaches the
        /// dialog.
        /// </summary>
        void insertChartDlg_Shown(object sender, EventArgs e)
        {
            Form dlg = (Form)sender;
            dlg.Shown -= insertChartDlg_Shown;

            if (this.chart.Parent is RalraNo)
            {
                RalraNo spread = (RalraNo)this.chart.Parent;
                if (spread.Capture)
                {
                    spread.Capture = false;
                }
            }
        }

        /// <summary>
        /// When the chart is the active windowless object, its indicator is hidden and shown again
        /// so it matches the new model. The designer is then notified of a Model change and the
        /// chart is redrawn.
        /// </summary>
        private void SetChartModel(ChartViewType viewType, ChartModel model)
        {
            chart.Model = model;
            chart.ViewType = viewType;
            if (this.spread.ActiveWindowlessObject == this.chart)
            {
                this.spread.GetRootWorkbook().HideChartIndicator();
                this.spread.GetRootWorkbook().ShowChartIndicator(chart);
            }
            this.FireComponentChange("Model");
            chart.Refresh();
        }

        /// <summary>
        /// Raises changing and changed back to back after the value has already been set, passing
        /// null for both old and new values.
        /// </summary>
        private void FireComponentChange(string propertyName)
        {
            IComponentChangeService service = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (service != null)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
                service.OnComponentChanging(chart, property);
                service.OnComponentChanged(chart, property, null, null); // fires a dirty event within the page.
            }
        }

        /// <summary>
        /// A null or empty name yields a null member, which tells the service the whole component
        /// is changing.
        /// </summary>
        private void FireComponentChanging(string propertyName)
        {
            IComponentChangeService service = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (service != null)
            {
                PropertyDescriptor property = string.IsNullOrEmpty(propertyName) ? null : TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
                service.OnComponentChanging(chart, property);
            }
        }

        /// <summary>
        /// For a named property, the current value is passed as the new value; with no name, both
        /// the member and the value are null.
        /// </summary>
        private void FireComponentChanged(string propertyName)
        {
            IComponentChangeService service = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (service != null)
            {
                PropertyDescriptor property = string.IsNullOrEmpty(propertyName) ? null : TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
                service.OnComponentChanged(chart, property, null, property == null ? null : property.GetValue(chart));
            }
        }

        /// <summary>
        /// Method items are bound by name to OnChangeChartType and OnChartDesigner through
        /// reflection on this list, and property items to ViewType and ContextMenuStrip, so
        /// renaming any of these breaks the panel. The final true on the method items also exposes
        /// them as designer verbs.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (items == null)
            {
                items = new DesignerActionItemCollection();

                // Header for Appearance ----------------
                DesignerActionHeaderItem appearanceProperty = new DesignerActionHeaderItem(appearanceCategory, "Appearance");
                items.Add(appearanceProperty);

                DesignerActionMethodItem changeChartTypeMethod = new DesignerActionMethodItem(this, "OnChangeChartType", changeChartType, "Appearance", changeChartTypeDescription, true);
                items.Add(changeChartTypeMethod);

                DesignerActionMethodItem chartMethod = new DesignerActionMethodItem(this, "OnChartDesigner", chartDesigner, "Appearance", chartDesignerDescription, true);
                items.Add(chartMethod);

                DesignerActionPropertyItem viewXmlProperty = new DesignerActionPropertyItem("ViewType", chartViewType, "Appearance", chartViewTypeDescription);
                items.Add(viewXmlProperty);



                // Header for Behavior ---------------
                DesignerActionHeaderItem headerItem = new DesignerActionHeaderItem(behaviorCategory, "Behavior");
                items.Add(headerItem);

                viewXmlProperty = new DesignerActionPropertyItem("ContextMenuStrip", chartContextMenuStrip, "Behavior", chartContextMenuStripDescription);
                items.Add(viewXmlProperty);

            }

            return items;
        }

        /// <summary>
        /// If the chart already uses a SpreadChartContextMenuStrip, the user is asked first and No
        /// stops. Otherwise an existing strip in the container can be reused (Yes), the action
        /// stopped (Cancel), or a new strip created (No). Creation runs in a designer transaction,
        /// and any exception cancels it.
        /// </summary>
        internal void OnCreateContextMenu()
        {
            if ((this.chart.ContextMenuStrip is SpreadChartContextMenuStrip) &&
                    MessageBox.Show(alreadyUsingSpreadChartContextMenu,
                        createContextMenuCaption,
                        MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(typeof(SpreadChart))["ContextMenuStrip"];

            if (!(this.chart.ContextMenuStrip is SpreadChartContextMenuStrip))
            {
                SpreadChartContextMenuStrip contextMenuStrip = null;
                // Only the first SpreadChartContextMenuStrip found in the container is offered for
                // reuse.
                foreach (System.ComponentModel.IComponent component in this.chart.Site.Container.Components)
                {
                    if (component is SpreadChartContextMenuStrip)
                    {
                        contextMenuStrip = (SpreadChartContextMenuStrip)component;
                        break;
                    }
                }

                if (contextMenuStrip != null)
                {
                    DialogResult dialogResult = MessageBox.Show(alreadyHasSpreadChartContextMenu,
                        createContextMenuCaption,
                        MessageBoxButtons.YesNoCancel);
                    if (dialogResult == DialogResult.Cancel)
                    {
                        return;
                    }
                    if (dialogResult == DialogResult.Yes)
                    {
                        this.ContextMenuStrip = contextMenuStrip;
                        return;
                    }
                }
            }

            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

            #region Generate the component name
            System.ComponentModel.Design.Serialization.INameCreationService nameCreationService =
                (System.ComponentModel.Design.Serialization.INameCreationService)
                GetService(typeof(System.ComponentModel.Design.Serialization.INameCreationService));
            string name = null;
            // The counter starts at 1 and increases until IsValidName accepts the name. For a
            // chart sited as "chart1" whose first candidate is rejected, the result is
            // "chart1_SpreadChartContextMenuStrip2". Without the service, name stays null when
            // passed to CreateComponent.
            if (nameCreationService != null)
            {
                int index = 0;
                do
                {
                    index++;
                    name = this.chart.Site.Name + "_SpreadChartContextMenuStrip" + index.ToString();
                } while (!nameCreationService.IsValidName(name));
            }
            #endregion

            DesignerTransaction dt = host.CreateTransaction("Create New Chart Context Menu Strip");
            try
            {
                SpreadChartContextMenuStrip contextMenuStrip = (SpreadChartContextMenuStrip)host.CreateComponent(typeof(SpreadChartContextMenuStrip), name);
               
                this.ContextMenuStrip = contextMenuStrip;

                dt.Commit();
            }
            catch
            {
                dt.Cancel();
            }
        }

        #region IServiceProvider Members

        /// <summary>
        /// Requests for IWindowsFormsEditorService get this list, so type editors opened from the
        /// panel call back into it. Every other service type is forwarded to the base GetService,
        /// which resolves through the chart.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }
            else
            {
                return this.GetService(serviceType);
            }
        }

        #endregion

        #region IWindowsFormsEditorService Members

        /// <summary>
        /// Drop-down requests do nothing, so only dialog-style editors show any UI through this
        /// service.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
        }

        /// <summary>
        /// Dialogs are shown through the IUIService of the spread's site, so this needs spread to
        /// be set and sited, and that service to be present.
        /// </summary>
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            IUIService uiSvr = spread.Site.GetService(typeof(IUIService)) as IUIService;
            return uiSvr.ShowDialog(dialog);
        }

        #endregion
    }
}
