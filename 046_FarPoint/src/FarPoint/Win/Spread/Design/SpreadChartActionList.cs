/*
 * Supplies the design-time smart-tag panel for a SpreadChart. GetSortedActionItems builds the list
 * of panel items once, using display strings loaded by the static constructor. Its method items
 * call OnChangeChartType, which shows an insert-chart dialog and hands the result to
 * ApplyNewChartType, and OnChartDesigner. Its property items read and write ViewType and
 * ContextMenuStrip. Chart changes are wrapped in FireComponentChanging and FireComponentChanged,
 * or go through a property descriptor, so the host's change service sees them. The class is also
 * its own IWindowsFormsEditorService and sends dialogs to the IUIService of the spread's site.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread.Design
{
    internal class SpreadChartActionList : DesignerActionList, IWindowsFormsEditorService, IServiceProvider
    {
        /// <summary>
        /// Set from the chart's sheet view at construction and null when the chart has none;
        /// SetChartModel and ShowDialog read it and expect it to be set.
        /// </summary>
        private RalraNo spread;
        private FarPoint.Win.Spread.Chart.SpreadChart chart;

        /// <summary>
        /// Loaded once by the static constructor and shared by every instance; they are the
        /// captions, descriptions and category headers of the panel.
        /// </summary>
        private static readonly string changeChartType;
        private static readonly string chartDesigner;
        private static readonly string chartViewType;
        private static readonly string changeChartTypeDescription;
        private static readonly string chartDesignerDescription;
        private static readonly string chartViewTypeDescription;
        private static readonly string chartContextMenuStrip;
        private static readonly string chartContextMenuStripDescription;
        private static readonly string alreadyUsingSpreadChartContextMenu;
        private static readonly string createContextMenuCaption;
        private static readonly string alreadyHasSpreadChartContextMenu;
        private static readonly string appearanceCategory;
        private static readonly string behaviorCategory;

        #region Constructor
        static SpreadChartActionList()
        {
            var manager = RalraNoResource.Description;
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
        /// Passing the chart to the base ties the list to that component, and base GetService calls
        /// resolve against it.
        /// </summary>
        public SpreadChartActionList(FarPoint.Win.Spread.Chart.SpreadChart chart)
            : base(chart)
        {
            this.chart = chart;
            this.spread = this.chart.GetSheetView() == null ? null : this.chart.GetSheetView().RalraNo;

        }
        #endregion Constructor

        #region ActionList
        /// <summary>
        /// Drops both references; any member that reads chart after this throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            spread = null;
            chart = null;
        }
        /// <summary>
        /// Built on the first GetSortedActionItems call and then reused, so the panel's item set is
        /// fixed after that.
        /// </summary>
        DesignerActionItemCollection items;
        /// <summary>
        /// Shows View2D as "2D" and View3D as "3D" in the panel's drop-down instead of the raw enum
        /// names.
        /// </summary>
        [TypeConverter(typeof(EnumFriendlyConverter))]
        [EnumFriendly(EnumValue = "View2D", DisplayName = "2D")]
        [EnumFriendly(EnumValue = "View3D", DisplayName = "3D")]
        public ChartViewType ViewType
        {
            get
            {
                return chart.ViewType;
            }
            set
            {
                // The change goes through the property descriptor so that the designer records it.
                // InvalidateChart(true) then reads the data again and redraws the chart in the new view.
                ChangeProperty("ViewType", value);
                chart.InvalidateChart(true);
            }
        }

        [TypeConverter(typeof(SpreadChartContextMenuStripTypeConverter))]
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return chart.ContextMenuStrip;
            }
            set
            {
                // Assigning the current strip again raises no change notifications and adds no
                // undo entry.
                if (chart.ContextMenuStrip != value)
                {
                    // A null property name gives a null descriptor, which reports a change to the
                    // component as a whole.
                    FireComponentChanging(null);
                    chart.ContextMenuStrip = value;
                    // Runs after the assignment so the helper sees the new strip on the chart.
                    SpreadChartDesigner.ClearUnusedSpreadChartContextMenuStrip(chart, true);
                    FireComponentChanged(null);
                }
            }
        }

        /// <summary>
        /// Looks the property up by name on the chart instance; an unknown name leaves prop null
        /// and the call does nothing.
        /// </summary>
        private void ChangeProperty(string propertyName, object value)
        {
            System.ComponentModel.PropertyDescriptor prop = TypeDescriptor.GetProperties(chart)[propertyName];
            if (prop != null)
            {
                prop.SetValue(chart, value);

            }
        }
        private void OnChartDesigner()
        {
            chart.ShowChartDesigner();
        }
        /// <summary>
        /// Invoked by name from the DesignerActionMethodItem in GetSortedActionItems, so renaming
        /// it means changing that string too.
        /// </summary>
        private void OnChangeChartType()
        {
            using (Form insertChartDlg = new FarPoint.Win.Chart.Design.InsertChart())
            {
                insertChartDlg.Shown += new EventHandler(insertChartDlg_Shown);
                insertChartDlg.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.InsertChartDialog.Title.ChangeChartType");
                insertChartDlg.HelpButton = false;

                DialogResult result;

                // Prefers the host's IUIService so the dialog is shown by the designer; an unsited
                // chart falls back to a plain modal ShowDialog.
                IUIService uiService = null;
                if (chart.Site != null)
                {
                    uiService = (IUIService)chart.Site.GetService(typeof(IUIService));
                }
                if (uiService != null)
                {
                    result = uiService.ShowDialog(insertChartDlg);
                }
                else
                {
                    result = insertChartDlg.ShowDialog();
                }

                // Any result other than OK leaves the chart untouched. ApplyNewChartType runs
                // inside the using block because it reads the dialog before the dialog is
                // disposed.
                if (result == DialogResult.OK)
                {
                    ApplyNewChartType(insertChartDlg);
                }
            }
        }

        /// <summary>
        /// Reads the dialog's ViewType and Model through reflection by name and type; if either
        /// property is missing, GetProperty returns null and the call throws.
        /// </summary>
        private void ApplyNewChartType(Form insertChartDlg)
        {
            Type type = insertChartDlg.GetType();
            ChartViewType viewType = (ChartViewType)type.GetProperty("ViewType", typeof(ChartViewType)).GetValue(insertChartDlg, null);
            ChartModel model = (ChartModel)type.GetProperty("Model", typeof(ChartModel)).GetValue(insertChartDlg, null);
            // Taken from the dialog's model before the type change, so the model needs at least
            // one plot area with at least one series.
            Series oldLastModifiedSeries = model.PlotAreas[0].Series[0];
            FireComponentChanging(null);
            SpreadChartExtension.Instance.ChangeChartType(chart, model, false);
            chart.SetLastModifiedSeries(oldLastModifiedSeries);
            // The view is set only when it differs. The panel is then refreshed so its ViewType
            // item shows the new value.
            if (chart.ViewType != viewType)
            {
                chart.ViewType = viewType;
                DesignerActionUIService dsUISvc = base.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                if (dsUISvc != null)
                {
                    dsUISvc.Refresh(chart);
                }
            }

            // Closes the change opened by FireComponentChanging above, so the type change, series
            // and view form one reported change.
            FireComponentChanged(null);
        }


        /// <summary>
        /// Unsubscribes itself so it runs only on the first Shown. If the parent RalraNo still
        /// holds mouse capture, it releases it so the dialog gets mouse input.
        /// </summary>
        private void insertChartDlg_Shown(object sender, EventArgs e)
        {
            Form insertChartDlg = (Form)sender;
            insertChartDlg.Shown -= new EventHandler(insertChartDlg_Shown);
            if (chart.Parent is RalraNo)
            {
                RalraNo spread = (RalraNo)chart.Parent;
                if (spread.Capture)
                {
                    spread.Capture = false;
                }
            }
        }
        /// <summary>
        /// Sets the model before the view type. If the chart is the active windowless object, the
        /// indicator is hidden and shown again so it is drawn for the new model.
        /// </summary>
        private void SetChartModel(ChartViewType viewType, ChartModel model)
        {
            chart.Model = model;
            chart.ViewType = viewType;
            if (spread.ActiveWindowlessObject == chart)
            {
                spread.GetRootWorkbook().HideChartIndicator();
                spread.GetRootWorkbook().ShowChartIndicator(chart);
            }
            FireComponentChange("Model");
            chart.Refresh();
        }
        /// <summary>
        /// Raises changing and changed back to back after the change is made, with null old and new
        /// values.
        /// </summary>
        void FireComponentChange(string propertyName)
        {
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (changeService != null)
            {
                PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
                changeService.OnComponentChanging(chart, prop);
                changeService.OnComponentChanged(chart, prop, null, null);
            }
        }
        void FireComponentChanging(string propertyName)
        {
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (changeService != null)
            {
                // A null or empty name gives a null descriptor, meaning the whole component is
                // about to change.
                PropertyDescriptor prop = string.IsNullOrEmpty(propertyName) ? null : System.ComponentModel.TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
                changeService.OnComponentChanging(chart, prop);
            }
        }

        void FireComponentChanged(string propertyName)
        {
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (changeService != null)
            {
                PropertyDescriptor prop = string.IsNullOrEmpty(propertyName) ? null : System.ComponentModel.TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
                // The old value is always null; the new value is the property's current value, or
                // null when no property is named.
                changeService.OnComponentChanged(chart, prop, null, prop == null ? null : prop.GetValue(chart));
            }
        }

        /// <summary>
        /// Items show in the order they are added. The "Appearance" and "Behavior" category strings
        /// tie each item to its header. The method and property name strings must match members of
        /// this class. The final true also offers each method item as a designer verb.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            if (items == null)
            {
                items = new DesignerActionItemCollection();
                DesignerActionHeaderItem appearance = new DesignerActionHeaderItem(appearanceCategory, "Appearance");

                items.Add(appearance);
                DesignerActionMethodItem methodChangeChartType = new DesignerActionMethodItem(this, "OnChangeChartType", changeChartType, "Appearance", changeChartTypeDescription, true);
                items.Add(methodChangeChartType);
                DesignerActionMethodItem methodChartDesigner = new DesignerActionMethodItem(this, "OnChartDesigner", chartDesigner, "Appearance", chartDesignerDescription, true);
                items.Add(methodChartDesigner);
                DesignerActionPropertyItem viewType = new DesignerActionPropertyItem("ViewType", chartViewType, "Appearance", chartViewTypeDescription);
                items.Add(viewType);
                DesignerActionHeaderItem behavior = new DesignerActionHeaderItem(behaviorCategory, "Behavior");

                items.Add(behavior);

                var contextMenuStrip = new DesignerActionPropertyItem("ContextMenuStrip", chartContextMenuStrip, "Behavior", chartContextMenuStripDescription);
                items.Add(contextMenuStrip);
            }

            return items;
        }

        internal void OnCreateContextMenu()
        {
            // If the chart already uses a SpreadChartContextMenuStrip, the user is asked first; No
            // stops, and Yes goes on to create another.
            if (chart.ContextMenuStrip is SpreadChartContextMenuStrip &&
                    MessageBox.Show(alreadyUsingSpreadChartContextMenu, createContextMenuCaption, MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(SpreadChart))["ContextMenuStrip"];

            IDesignerHost host;
            System.ComponentModel.Design.Serialization.INameCreationService creationService;

            // Looks for the first SpreadChartContextMenuStrip in the chart's container. If one
            // exists, Yes reuses it, No creates a new one and Cancel stops.
            if (!(chart.ContextMenuStrip is SpreadChartContextMenuStrip))
            {
                SpreadChartContextMenuStrip selectedChartContextMenu = null;
                foreach (IComponent component in chart.Site.Container.Components)
                {
                    if (component is SpreadChartContextMenuStrip)
                    {
                        selectedChartContextMenu = (SpreadChartContextMenuStrip)component;
                        break;
                    }
                }

                if (selectedChartContextMenu != null)
                {
                    DialogResult result = MessageBox.Show(alreadyHasSpreadChartContextMenu, createContextMenuCaption, MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    if (result == DialogResult.Yes)
                    {
                        // Assigned through the property so the change notifications and the
                        // unused-strip cleanup run.
                        ContextMenuStrip = selectedChartContextMenu;
                        return;
                    }
                }
            }

            host = (IDesignerHost)GetService(typeof(IDesignerHost));
            creationService = (System.ComponentModel.Design.Serialization.INameCreationService)GetService(typeof(System.ComponentModel.Design.Serialization.INameCreationService));
            string name = null;
            if (creationService != null)
            {
                // Numbering starts at 1. For a chart sited as "spreadChart1", the first name tried
                // is "spreadChart1_SpreadChartContextMenuStrip1", then the suffix goes up until
                // IsValidName accepts one.
                int i = 0;
                do
                {
                    i++;
                    name = chart.Site.Name + "_SpreadChartContextMenuStrip" + i.ToString();
                } while (!creationService.IsValidName(name));
            }
            // Component creation and assignment share one designer transaction, so they undo as a
            // single step. Any exception cancels the transaction and is not rethrown.
            DesignerTransaction tx = host.CreateTransaction("Create New Chart Context Menu Strip");
            try
            {
                SpreadChartContextMenuStrip contextMenuStrip = (SpreadChartContextMenuStrip)host.CreateComponent(typeof(SpreadChartContextMenuStrip), name);
                ContextMenuStrip = contextMenuStrip;
                tx.Commit();
            }
            catch
            {
                tx.Cancel();
            }
        }
        #endregion ActionList

        #region IServiceProvider
        /// <summary>
        /// Returns this for IWindowsFormsEditorService, so editors that get it from this provider
        /// show dialogs through ShowDialog below. Other services come from the base lookup.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }
            return base.GetService(serviceType);
        }
        #endregion

        #region IWindowsFormsEditorService
        /// <summary>
        /// Both drop-down members are empty, so an editor that uses drop-down UI through this
        /// service shows nothing.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {

        }
        void IWindowsFormsEditorService.DropDownControl(Control control)
        {

        }
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // Needs spread, its Site and an IUIService from that site all to be present; otherwise
            // the call throws.
            IUIService service = spread.Site.GetService(typeof(IUIService)) as IUIService;
            return service.ShowDialog(dialog);
        }
        #endregion

    }
}
