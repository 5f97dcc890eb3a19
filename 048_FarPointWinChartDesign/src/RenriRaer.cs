using FarPoint.Win.Chart;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart.Design{

	/// <summary>
	/// Designer for the RallaTec control.
	/// </summary>
    internal class RenriRaer : System.Windows.Forms.Design.ControlDesigner{

      /// <summary>
      /// The component we are designing.
      /// </summary>
      RallaTec chart;

      /// <summary>
      /// Initializes this designer with the component.
      /// </summary>
      /// <param name="component">
      /// The component being initialized.
      /// </param>
      public override void Initialize(IComponent component){
        base.Initialize(component);

        if (component is FarPoint.Win.Chart.RallaTec){
          this.chart = (FarPoint.Win.Chart.RallaTec)component;
        }
      }

      /// <summary>
      /// Called when the component is first created.
      /// </summary>
      /// <param name="defaultValues">new component's defaults.</param>
      public override void InitializeNewComponent(System.Collections.IDictionary defaultValues){
        base.InitializeNewComponent(defaultValues);
        if (this.chart != null){
          NotifyModelChanging();
 				// A new chart starts with a sample bar chart: one title, legend, 3D-tilted plot
 				// area and one series.
 				this.chart.Model = InitChartModel();
          // Raises change events so the designer serializes the new model into form code.
          NotifyModelChanged();
        }
      }

      /// <summary>
      /// Creates the initialized ChartModel.
      /// </summary>
      /// <returns></returns>
      private FarPoint.Win.Chart.ChartModel InitChartModel(){
        FarPoint.Win.Chart.ChartModel model = new ChartModel();

        LabelArea label = new LabelArea();
        label.Text = "Bar Chart";
        // Positions are fractions of the chart size; 0.5, 0.1 centers the title near the top.
        label.LocationInternal = new PointF(0.5f, 0.1f);
        label.AlignmentX = 0.5f;

        LegendArea legend = new LegendArea();
        legend.AlignmentX = 1;
        legend.AlignmentY = 0.5f;
        // With AlignmentX 1 the legend's right edge sits at 98% of the width, vertically centered.
        legend.Location = new PointF(0.98f,0.5f);

        YPlotArea plot = new YPlotArea();
        plot.Rotation = -10f;
        plot.Elevation = 15.0f;
        plot.Location = new PointF(0.2f,0.2f);
        plot.Size = new SizeF(0.6f,0.6f);
        plot.ManualLayout = false;

        BarSeries series = new BarSeries();
        series.SeriesName = "series";
        plot.Series.Add(series);

        model.LabelAreas.Add(label);
        model.LegendAreas.Add(legend);

        model.PlotAreas.Add(plot);

        return model;
      }

      /// <summary>
      /// Shows the ChartDesigner.
      /// </summary>
      internal void ShowChartDesigner(){
        if (this.chart == null)
          return;

        Form designer = LoadChartDesigner();
        
        if (designer != null){
          // Get the apply event
          EventInfo ei = designer.GetType().GetEvent("ApplyButtonClicked");
          // The event is found by reflection because the dialog type is loaded at run time; a
          // missing event makes ei null and this throws.
          ei.AddEventHandler(designer, new EventHandler(this.OnDesignerApplyButtonClicked));
          
          // Clone the model to send to the designer
          FarPoint.Win.Chart.ChartModel model = (FarPoint.Win.Chart.ChartModel)this.chart.Model.Clone();
          // The dialog edits a clone, so cancel leaves the chart's model untouched.
          DesignerProperty.Write(designer, "Model", model);
          DesignerProperty.Write(designer, "ViewType", this.chart.ViewType);

          // Show the dialog
          if (designer.ShowDialog() == DialogResult.OK){
            SetChart(designer);
          }
          
          // Dispose
          designer.Dispose();
        }
      }
      

      /// <summary>
      /// Loads the Chart Designer.
      /// </summary>
      private Form LoadChartDesigner() {
        // Type name looked up in the design assembly that LoadDesignerAssembly loads.
        string strType = "FarPoint.Win.Chart.Design.Designer";
        object obj = null;

        try {
          Assembly loadingAssembly = LoadDesignerAssembly();

          if (loadingAssembly != null) {
            Type t = loadingAssembly.GetType(strType);
            if (t != null)
              obj = Activator.CreateInstance(t);
          }

        }
        catch { return null; }

        // Any load or construction failure yields null, and ShowChartDesigner then does nothing.
        return obj as Form;
      }

      /// <summary>
      /// Load the RunTime Assembly
      /// </summary>
      /// <returns></returns>
      private Assembly LoadDesignerAssembly() {
        Assembly runtimeAssembly = typeof(RallaTec).Assembly;
        AssemblyName assemblyName = runtimeAssembly.GetName();
        string fullName = runtimeAssembly.FullName;

        // A run-time assembly whose name ends in "J" pairs with the matching "J" design assembly.
        string name = assemblyName.Name.EndsWith("J") ? "FarPoint.Win.Chart.DesignJ" : "FarPoint.Win.Chart.Design";

        string version = assemblyName.Version.ToString();
        // Third part of the full name is " Culture=xx"; Substring(9) drops the leading space and
        // "Culture=".
        string cult = fullName.Split(',')[2].Substring(9);

        // The design assembly must share version, culture and key token with the run-time
        // assembly, or Assembly.Load fails.
        byte[] pbtPublicKeyToken = assemblyName.GetPublicKeyToken();

        string pktString = ConvertToHexString(pbtPublicKeyToken);

        string assemblyInfo = "{0}, Version={1}, Culture={2}, PublicKeyToken={3}";
        string asmInfo = string.Format(assemblyInfo, name, version, cult, pktString);

        Assembly loadingAssembly = Assembly.Load(asmInfo);

        return loadingAssembly;
      }

      /// <summary>
      /// Convert to HexString
      /// </summary>
      /// <param name="bytes"></param>
      /// <returns></returns>
      private string ConvertToHexString(byte[] bytes) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (byte b in bytes) {
          string hexString = Convert.ToString(b, 16);
          // Pads single digits, so 0x0A becomes "0a" rather than "a"; the token needs two
          // characters per byte.
          if (hexString.Length < 2) {
            hexString = "0" + hexString;
          }
          sb.Append(hexString);
        }
        return sb.ToString();
      }
      


      /// <summary>
      /// Event handler for the Chart Designer's apply event
      /// </summary>
      private void OnDesignerApplyButtonClicked(object sender, EventArgs e){
        // Apply copies the dialog's model to the chart while the dialog stays open.
        SetChart(sender);
      }
      
      /// <summary>
      /// Shows the Chart Wizard.
      /// </summary>
      internal void ShowChartWizard() {
      }

      /// <summary>
      /// Sets the chart's properties with the chart designer/wizard's chart.
      /// </summary>
      private void SetChart(object wizard_designer) {

        if(this.chart!=null) {
          object obj=DesignerProperty.Read(wizard_designer,"Model");
          object viewType=DesignerProperty.Read(wizard_designer,"ViewType");

          NotifyModelChanging();

          if (obj!=null) {
            // Cloned again so later edits in a still-open dialog do not change the chart.
            this.chart.Model=(FarPoint.Win.Chart.ChartModel)((FarPoint.Win.Chart.ChartModel)obj).Clone();
          }

          if (viewType!=null){
            this.chart.ViewType=(ChartViewType)viewType;
          }

          NotifyModelChanged();
        }
      }

      /// <summary>
      /// Notifies the designer that the chart's model has been changed.
      /// </summary>
      private void NotifyModelChanged() {
        IComponentChangeService changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
        if( changeService != null ) {
          // The descriptor is the chart's Model property; the changing event is raised by
          // NotifyModelChanging before the model is replaced.
          PropertyDescriptor desc = TypeDescriptor.GetProperties(chart)["Model"];
          changeService.OnComponentChanged( chart, desc, null, null );
        }
      }

      /// <summary>
      /// Notifies the designer that the chart's model is about to change.
      /// </summary>
      private void NotifyModelChanging() {
        RaiseComponentChanging( TypeDescriptor.GetProperties(chart)["Model"] );
      }

      /// <summary>
      /// Notifies the designer that the chart's viewType has been changed.
      /// </summary>
      private void NotifyViewTypeChanged() {
        IComponentChangeService changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
        if( changeService != null ) {
          PropertyDescriptor desc = TypeDescriptor.GetProperties(chart)["ViewType"];
          changeService.OnComponentChanged( chart, desc, null, null );
        }
      }

      /// <summary>
      /// Notifies the designer that the chart's viewType is about to change.
      /// </summary>
      private void NotifyViewTypeChanging() {
        RaiseComponentChanging( TypeDescriptor.GetProperties(chart)["ViewType"] );
      }

      /// <summary>
      /// Load template from xml
      /// </summary>
      internal void LoadXML(){
        OpenFileDialog dialog = CreateLoadTemplateDialog();

        if (dialog.ShowDialog() == DialogResult.OK && this.chart != null) {
          this.NotifyModelChanging();
					using (FileStream stream = new FileStream(dialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) {
						XmlTextReader reader = new XmlTextReader(stream);
						// No resolver, so external entities and DTDs in a template file are not
						// fetched.
						reader.XmlResolver = null;
						((IXmlSerializable)this.chart).ReadXml(reader);
						this.chart.Update();
					}
          this.NotifyModelChanged();
        }
      }

      /// <summary>
      /// Save template to xml
      /// </summary>
			internal void SaveXML(){		
				SaveFileDialog dialog = CreateSaveTemplateDialog();

				if (dialog.ShowDialog() == DialogResult.OK && this.chart != null) {
					// Templates are written as UTF-16 text.
					XmlWriter writer = new XmlTextWriter(dialog.FileName,System.Text.Encoding.Unicode);
					((IXmlSerializable)this.chart).WriteXml(writer);
					writer.Flush();
					writer.Close();
				}
			}

      /// <summary>
      /// Create SaveFileDialog
      /// </summary>
      /// <returns>SaveFileDialog</returns>
      internal SaveFileDialog CreateSaveTemplateDialog() {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.Filter = "Xml files (*.xml)|*.xml";
        dialog.Title = "Save ChartModel description file";

        dialog.RestoreDirectory = true;
        return dialog;
      }

      /// <summary>
      /// Create OpenFileDialog
      /// </summary>
      /// <returns>OpenFileDialog</returns>
      protected OpenFileDialog CreateLoadTemplateDialog() {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = "Xml files (*.xml)|*.xml";
        dialog.Multiselect = false;
        dialog.Title = "Load ChartModel description file";
        dialog.RestoreDirectory = true;
        return dialog;
      }

      /// <summary>
      /// Gets/sets the ViewType.
      /// </summary>
      internal ChartViewType ViewType {
        get {            
          if (this.chart  != null) {
            return this.chart.ViewType;
          }
          // With no chart attached, 2D is reported and set requests are ignored.
          return ChartViewType.View2D;
        }

        set {
          if (this.chart  != null) {
            NotifyViewTypeChanging();
            this.chart.ViewType = value;
            NotifyViewTypeChanged();
          }
        }
      }

      public override System.ComponentModel.Design.DesignerActionListCollection ActionLists{
        get{
        DesignerActionListCollection actionLists = new DesignerActionListCollection();
        RenriRaerActionList chartDesignerActionList = new RenriRaerActionList(this);
        actionLists.Add(chartDesignerActionList);
        // Chart actions come first, followed by the base designer's actions.
        actionLists.AddRange(base.ActionLists);
        return actionLists;
        }
      }
    }

    
    /// <summary>
    /// RallaTec ActionList for DesignerVerbs
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public class RenriRaerActionList : DesignerActionList{
      /// <summary>
      /// RenriRaer field
      /// </summary>
      private RenriRaer _renriRaer;

      /// <summary>
      /// RenriRaerActionList Constructor
      /// </summary>
      /// <param name="renriRaer"> associated RenriRaer</param>
      internal RenriRaerActionList(RenriRaer renriRaer)
        : base(renriRaer.Component){
        this._renriRaer = renriRaer;
      }

      /// <summary>
      /// Returns the collection of DesignerActions for this action list
      /// </summary>
      /// <returns>collection of DesignerActions for this action list</returns>
      public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems(){
        DesignerActionItemCollection collection = new DesignerActionItemCollection();

        collection.Add(new DesignerActionPropertyItem("ViewType", DefaultResources.ActionList_ViewType, "Appearance"));
        // The true flag also lists these commands as designer verbs in the context menu.
        collection.Add(new DesignerActionMethodItem(this, "ShowChartDesigner", DefaultResources.ActionList_ShowDesigner, true));
        collection.Add(new DesignerActionMethodItem(this, "LoadXML", DefaultResources.ActionList_LoadXML, true));
        collection.Add(new DesignerActionMethodItem(this, "SaveXML", DefaultResources.ActionList_SaveXML, true));
        
        return collection;
      }

      /// <summary>
      /// Shows the ChartWizard
      /// </summary>
      public void ShowChartWizard(){
        this._renriRaer.ShowChartWizard();
      }

      /// <summary>
      /// Shows the RenriRaer
      /// </summary>
      public void ShowChartDesigner(){
        this._renriRaer.ShowChartDesigner();
      }

      /// <summary>
      /// Loads ChartModel from xml
      /// </summary>
      public void LoadXML(){
        this._renriRaer.LoadXML();
      }

      /// <summary>
      /// Saves ChartModel to xml
      /// </summary>
      public void SaveXML(){
        this._renriRaer.SaveXML();
      }

      /// <summary>
      /// The view type that controls the formatting and rendering characteristics of the chart's plot areas.
      /// </summary>
      public ChartViewType ViewType{
        get{
          return  this._renriRaer.ViewType;
        }

        set{
          this._renriRaer.ViewType = value;
        }
      }
   }
}
