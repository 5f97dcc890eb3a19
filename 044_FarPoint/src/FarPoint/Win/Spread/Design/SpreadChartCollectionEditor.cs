/*
 * Edits a sheet's SpreadChart collection at design time on top of the standard CollectionEditor.
 * EditValue snapshots the charts, opens a designer transaction when a host is found (or else
 * serializes the sheet), and quiets the collection while the base dialog runs. CreateNewItemTypes
 * offers one pseudo-Type per series kind, and CreateInstance turns the chosen one into a named,
 * sited SpreadChart with that series. The OK and Cancel buttons set the cancelled flag, and after
 * the dialog closes EditValue commits or rolls back and syncs the sheet's drawing container.
 * GetEditorForm is a second entry point: it installs a custom context through reflection, and
 * form_FormClosing later restores the snapshot on Cancel and unhooks the name-validation and
 * component-removal handlers.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Spread.Design
{
  /// <summary>
  /// Used by the designer of the FarPoint.Win.Spread control to edit a collection of SpreadChart objects.
  /// </summary>
  class SpreadChartCollectionEditor : System.ComponentModel.Design.CollectionEditor
  {
    #region member variable
    /// <summary>
    /// Cache of the series-kind pseudo-types; it is built on the first CreateNewItemTypes call and
    /// the same array is returned after that.
    /// </summary>
    private Type[] newItemTypes;
    /// <summary>
    /// Charts built by CreateInstance, created lazily on the first new chart. DestroyInstance, the
    /// ComponentRemoved handler and form_FormClosing remove from it, and the name validator
    /// searches it for duplicate names.
    /// </summary>
    private List<SpreadChart> newInstances;
    /// <summary>
    /// Designer transaction that EditValue opens when it finds a host; it is committed on OK and
    /// cancelled otherwise.
    /// </summary>
    private DesignerTransaction transaction;
    /// <summary>
    /// Sheet XML captured by EditValue when no designer host is available; a cancelled session
    /// reloads the sheet from it.
    /// </summary>
    private string xml;
    /// <summary>
    /// Collection passed to the most recent EditValue call; DestroyInstance removes discarded new
    /// charts from it.
    /// </summary>
    private SpreadChartCollection value;
    /// <summary>
    /// Snapshot of sheetView.Charts taken in GetEditorForm. On Cancel, form_FormClosing refills
    /// Charts from it, and its charts are unhooked from NameChanging when the form closes.
    /// </summary>
    private List<SpreadChart> originalInstances;
    /// <summary>
    /// Starts true, and EditValue resets it to true each session, so any close other than the OK
    /// button counts as a cancel; only okButton_Click clears it.
    /// </summary>
    private bool cancelled = true;
    #endregion

    /// <summary>
    /// Passes the edited collection type to the base editor, which uses it to resolve the item
    /// type.
    /// </summary>
    public SpreadChartCollectionEditor(Type type) : base(type)
    {
    }

    /// <summary>
    /// Builds the editor form for callers that cannot go through EditValue. The base class's
    /// private currentContext field is set by reflection, so this.Context yields the sheet and
    /// host. If that field is not found, no context is installed and ComponentRemoved is never
    /// subscribed. The caller shows the form, and closing it runs form_FormClosing.
    /// </summary>
    public System.Windows.Forms.Form GetEditorForm(SheetView sheetView, IDesignerHost host)
    {
      //appropriate editors are invoked from an array and series node,
      //since context information can't be gathered from the node click,
      //the SpreadChartCollectionEditor is passed to those outside points from the designer.
      FieldInfo ctxField = this.GetType().BaseType.GetField("currentContext", BindingFlags.Instance | BindingFlags.NonPublic);
      // Stays null when the base class has no currentContext field, leaving Context as the base
      // editor sets it.
      RallaTecCollectionTypeDescriptorContext ctx = null;
      if (ctxField != null)
      {
        ctx = new RallaTecCollectionTypeDescriptorContext(sheetView, host);
        IComponentChangeService svc = (IComponentChangeService)ctx.DesignerHost.GetService(typeof(IComponentChangeService));

        if (svc != null)
        {
          // Charts deleted elsewhere in the designer are dropped from the sheet and from
          // newInstances while this form is open; form_FormClosing unsubscribes.
          svc.ComponentRemoved += new ComponentEventHandler(componentChangeSerivce_ComponentRemoved);
        }
        // After this, CreateInstance, the name validator and the ComponentRemoved handler all read
        // the sheet and host from this context.
        ctxField.SetValue(this, ctx);
      }

      // Goes through the override below, so the property grid help and the OK/Cancel hooks are in
      // place before the form is used.
      CollectionForm editorForm = CreateCollectionForm();
      editorForm.FormClosing += new FormClosingEventHandler(form_FormClosing);
      // The form loads its item list from the sheet's live Charts collection.
      editorForm.EditValue = sheetView.Charts;

      // save initial Charts collection and add a temporary notification event
      this.originalInstances = new List<SpreadChart>();
      // Copies references only, so later adds and removes on Charts do not change this snapshot.
      this.originalInstances.AddRange(sheetView.Charts);
      // Hooks name validation on the ElementWindowless shapes of the sheet's drawing container for
      // as long as the form is open.
      this.AttachElementWindowlessNameChanging(sheetView);

      return editorForm;
    }

    /// <summary>
    /// The base does the destruction. A chart created during this session is also forgotten and
    /// removed from the edited collection, so a discarded new chart is not left in it. Charts that
    /// existed before the session get only the base behaviour.
    /// </summary>
    protected override void DestroyInstance(object instance)
    {
      base.DestroyInstance(instance);

      if (this.newInstances != null)
      {
        SpreadChart chart = (SpreadChart)instance;
        if (this.newInstances.Contains(chart))
        {
          this.newInstances.Remove(chart);

          //internal change is synchronous.
          if (this.Context != null && this.Context.Instance is SheetView)
          {
            SheetView sheetView = (SheetView)this.Context.Instance;
            // value is assigned only by EditValue, so on the GetEditorForm path it is null unless
            // EditValue has run earlier.
            if (this.value != null && this.value.Contains(chart))
            {
              this.value.Remove(chart);
            }
          }
        }
      }
    }

    protected override void CancelChanges()
    {
      base.CancelChanges();
    }

    // 
    // Event handling procedures to register and unregister from NameChanging events
    //
    private void AttachElementWindowlessNameChanging(SheetView sheetView)
    {
      // Only ElementWindowless shapes are hooked; other objects in the container never reach the
      // validator.
      foreach (object shape in sheetView.DrawingContainer.ContainedObjects)
      {
        if (shape is ElementWindowless)
        {
          ((ElementWindowless)shape).NameChanging += SpreadChartCollectionEditor_NameChanging;
        }
      }
    }

    /// <summary>
    /// Undoes the attach and also unhooks every chart in the snapshot and in the current Charts.
    /// This covers charts that CreateInstance hooked and that are still in the collection. Removing
    /// a handler that was never added is a no-op for .NET events.
    /// </summary>
    private void DetachElementWindowlessNameChanging(SheetView sheetView)
    {
      foreach (object shape in sheetView.DrawingContainer.ContainedObjects)
      {
        if (shape is ElementWindowless)
        {
          ((ElementWindowless)shape).NameChanging -= SpreadChartCollectionEditor_NameChanging;
        }
      }

      if (this.originalInstances != null)
      {
        foreach (SpreadChart spreadChart in this.originalInstances)
        {
          spreadChart.NameChanging -= SpreadChartCollectionEditor_NameChanging;
        }
      }

      foreach (SpreadChart spreadChart in sheetView.Charts)
      {
        spreadChart.NameChanging -= SpreadChartCollectionEditor_NameChanging;
      }
    }

    //
    // Validating logic
    //
    private void SpreadChartCollectionEditor_NameChanging(object sender, NameChangingEventArgs e)
    {
      // The sheet comes from the custom context when GetEditorForm installed one; otherwise
      // Context.Instance is cast, and the cast throws if the instance is not a SheetView.
      SheetView sheetView = null;

      if (this.Context is RallaTecCollectionTypeDescriptorContext)
      {
        RallaTecCollectionTypeDescriptorContext ctx = (RallaTecCollectionTypeDescriptorContext)this.Context;
        sheetView = ctx.SheetView;
      }
      else
      {
        sheetView = (SheetView)this.Context.Instance;
      }

      // Validate the opposite value
      bool anyErrors = false;

      // An empty or null name is rejected before any lookup.
      if (string.IsNullOrEmpty(e.NewName))
      {
        anyErrors = true;
      }
      else
      {
        // Lookup order is drawing-container shapes, then the Charts collection by name, then
        // charts created in this session that may not be in either yet; the first hit wins.
        object found = sheetView.DrawingContainer.ContainedObjects.Find(e.NewName);

        if (found == null)
        {
          found = sheetView.Charts[e.NewName];
        }

        // New charts are searched by exact Name equality, which is case-sensitive.
        if (found == null && this.newInstances != null)
        {
          foreach (SpreadChart item in this.newInstances)
          {
            if (item.Name == e.NewName)
            {
              found = item;
              break;
            }
          }
        }

        // Check for a match
        anyErrors = found != null && found != sender;
      }

      // Return the old value
      if (anyErrors)
      {
        // The message comes from the shape-properties resources when that manager is available,
        // with built-in fallback strings otherwise.
        ResourceManager rm = null;
        rm = SpreadResourceManagers.ShapePropsStringsManager;

        string errMsg = "";
        if (string.IsNullOrEmpty(e.NewName))
        {
          errMsg = rm == null ? "Shape names cannot be null or empty string." : rm.GetString("Shape.NonNullNames");
        }
        else
        {
          errMsg = rm == null ? ExceptionStrings.RalraNo_DuplicatedShapeName : rm.GetString("Shape.UniqueNames");
        }

        // Throwing is the only way this handler refuses the new name; the parameter name reported
        // is "Name".
        throw new ArgumentException(errMsg, "Name");
      }
    }

    /// <summary>
    /// Adjusts the base dialog: the first PropertyGrid found gets its help pane and toolbar. The
    /// buttons are located by the control names "cancelButton" and "okButton". If the OK button is
    /// not found, cancelled is never cleared and every session is treated as cancelled.
    /// </summary>
    protected override CollectionForm CreateCollectionForm()
    {
      CollectionForm editorForm = base.CreateCollectionForm();

      /* Allow design time propertyGrid help */
      PropertyGrid pg = (PropertyGrid)this.FindControl(editorForm.Controls, typeof(PropertyGrid), null);
      if (pg != null)
      {
        pg.HelpVisible = true;
        pg.ToolbarVisible = true;
      }

      Button cancelBtn = (Button)this.FindControl(editorForm.Controls, typeof(Button), "cancelButton");
      if (cancelBtn != null)
      {
        cancelBtn.Click += new EventHandler(cancelButton_Click);
      }

      Button okBtn = (Button)this.FindControl(editorForm.Controls, typeof(Button), "okButton");
      if (okBtn != null)
      {
        okBtn.Click += new EventHandler(okButton_Click);
      }
      return editorForm;
    }

    /// <summary>
    /// EditValue reads this flag after base.EditValue returns, and only this handler sets it to
    /// false.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
      cancelled = false;
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      cancelled = true;
    }

    /// <summary>
    /// Checks all direct children first, matching the exact type or a subclass and, when name is
    /// non-null, the exact control name. Only if none matches does it recurse into each child in
    /// order, returning the first hit. Example: a Button named "okButton" inside a layout panel is
    /// not among the form's direct children, so it is found by the recursive pass into that panel.
    /// </summary>
    private Control FindControl(Control.ControlCollection controls, Type type, string name)
    {
      Control ctrl = null;

      foreach (Control child in controls)
      {
        if (child.GetType().Equals(type) || child.GetType().IsSubclassOf(type))
        {
          if (name == null || child.Name.Equals(name))
          {
            ctrl = child;
            break;
          }
        }
      }

      // Recursion stops at controls with no children, and null is returned when nothing matches
      // anywhere.
      if (ctrl == null && controls.Count > 0)
      {
        foreach (Control subc in controls)
        {
          // Search recursively to be sure to find it
          ctrl = this.FindControl(subc.Controls, type, name);

          if (ctrl != null)
          {
            break;
          }
        }
      }

      return ctrl;
    }

    /// <summary>
    /// The cast assumes the custom context, which holds because this handler is only subscribed in
    /// GetEditorForm after that context is installed. A removed chart is taken out of the sheet's
    /// Charts and out of newInstances.
    /// </summary>
    void componentChangeSerivce_ComponentRemoved(object sender, ComponentEventArgs e)
    {
      if (e.Component is SpreadChart)
      {
        RallaTecCollectionTypeDescriptorContext ctx = (RallaTecCollectionTypeDescriptorContext)this.Context;
        ctx.SheetView.Charts.Remove((SpreadChart)e.Component);
        if (this.newInstances != null)
        {
          this.newInstances.Remove((SpreadChart)e.Component);
        }
      }
    }

    void form_FormClosing(object sender, FormClosingEventArgs e)
    {
      CollectionForm editor = (CollectionForm)sender;

      // CollectionForm.Context is not public, so it is read through reflection. The cast assumes
      // GetEditorForm installed an RallaTecCollectionTypeDescriptorContext; any other context type
      // makes this cast throw.
      PropertyInfo pInfo = (typeof(CollectionForm)).GetProperty("Context", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
      RallaTecCollectionTypeDescriptorContext ctx = (RallaTecCollectionTypeDescriptorContext)pInfo.GetValue(editor, null);

      // Remove the temporary validating event
      DetachElementWindowlessNameChanging(ctx.SheetView);

      // On Cancel, each chart in newInstances, walked from last to first, is removed from Charts
      // and destroyed through the designer host. Charts is then cleared and refilled from the
      // snapshot taken in GetEditorForm.
      if (editor.DialogResult == DialogResult.Cancel)
      {
        if (this.newInstances != null)
        {
          for (int x = this.newInstances.Count - 1; x >= 0; x--)
          {
            SpreadChart spreadChart = this.newInstances[x];
            ctx.SheetView.Charts.RemoveAt(x);
            ctx.DesignerHost.DestroyComponent(spreadChart);
          }
        }

        ctx.SheetView.Charts.Clear();
        ctx.SheetView.Charts.AddRange(this.originalInstances.ToArray());
      }

      if (ctx != null)
      {
        IComponentChangeService svc = (IComponentChangeService)ctx.DesignerHost.GetService(typeof(IComponentChangeService));

        if (svc != null)
        {
          // A fresh delegate over the same target and method unsubscribes the one added in
          // GetEditorForm, because delegate equality compares target and method.
          svc.ComponentRemoved -= new ComponentEventHandler(componentChangeSerivce_ComponentRemoved);
        }
      }
    }

    /// <summary>
    /// A sited chart is listed by its designer component name (for example
    /// "&lt;site&gt;_SpreadChart3"), and an unsited one by its chart Name (for example
    /// "SpreadChart3"). Anything else gets the base text.
    /// </summary>
    protected override string GetDisplayText(object value)
    {
      if (value is SpreadChart)
      {
        SpreadChart chart = (SpreadChart)value;

        if (chart.Site != null)
        {
          return chart.Site.Name;
        }
        else
        {
          return chart.Name;
        }
      }

      return base.GetDisplayText(value);
    }

    /// <summary>
    /// Lets several charts be selected in the list at once so the property grid can edit them
    /// together.
    /// </summary>
    protected override bool CanSelectMultipleInstances()
    {
      return true;
    }

    /// <summary>
    /// Returns 34 pseudo-types. The base editor offers them as the choices on its Add button,
    /// labelled by each type's Name and in array order. Adding a series kind takes a SeriesType
    /// subclass, an entry here and a matching branch in CreateInstance.
    /// </summary>
    protected override Type[] CreateNewItemTypes()
    {
      if (this.newItemTypes == null)
      {
        this.newItemTypes = new Type[] {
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

      return this.newItemTypes;
    }

    /// <summary>
    /// Stands in for a Type only as a tag: the editor reads Name, and CreateInstance tests the
    /// instance with is. Every other reflection member throws, and so does Name unless a subclass
    /// overrides it, so each subclass must supply Name.
    /// </summary>
    internal abstract class SeriesType : Type
    {
      public override System.Reflection.Assembly Assembly
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }

      public override string AssemblyQualifiedName
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }

      public override Type BaseType
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }

      public override string FullName
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }

      public override Guid GUID
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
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

      public override object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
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
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }

      public override string Namespace
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }

      public override Type UnderlyingSystemType
      {
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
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
        get { throw new Exception(ExceptionStrings.RalraNo_NotImplemented); }
      }
    }

    /// <summary>
    /// The Name text is only the label shown to the user. CreateInstance matches on the class
    /// rather than this string, so relabelling does not affect which series is created.
    /// </summary>
    private class AreaSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Area"; }
      }
    }

    private class BarSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Bar"; }
      }
    }

    private class CandlestickSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Candle Stick"; }
      }
    }

    private class ClusteredBarSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Clustered Bar"; }
      }
    }

    private class HighLowAreaSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "High Low Area"; }
      }
    }

    private class HighLowBarSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "High Low Bar"; }
      }
    }

    private class HighLowCloseSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "High Low Close"; }
      }
    }

    private class LineSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Line"; }
      }
    }

    private class OpenHighLowCloseSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Open High Low Close"; }
      }
    }

    private class PieSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Pie"; }
      }
    }

    private class SunburstSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Sunburst"; }
      }
    }

    private class TreemapSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Treemap"; }
      }
    }

    private class HistogramSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Histogram"; }
      }
    }

    private class ParetoSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Pareto"; }
      }
    }

    private class FunnelSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Funnel"; }
      }
    }

    private class WaterFallSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "WaterFall"; }
      }
    }

    private class BoxWhiskerSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "BoxWhisker"; }
      }
    }

    private class PointSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Point"; }
      }
    }

    private class PolarAreaSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Polar Area"; }
      }
    }

    private class PolarLineSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Polar Line"; }
      }
    }

    private class PolarPointSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Polar Point"; }
      }
    }

    private class RadarAreaSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Radar Area"; }
      }
    }

    private class RadarLineSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Radar Line"; }
      }
    }

    private class RadarPointSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Radar Point"; }
      }
    }

    private class XYLineSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "XY Line"; }
      }
    }

    private class XYPointSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "XY Point"; }
      }
    }

    private class XYZLineSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "XYZ Line"; }
      }
    }

    private class XYZPointSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "XYZ Point"; }
      }
    }

    private class XYZSurfaceSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "XYZ Surface"; }
      }
    }

    private class StackedAreaSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Stacked Area"; }
      }
    }

    private class StackedBarSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Stacked Bar"; }
      }
    }

    private class StackedLineSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Stacked Line"; }
      }
    }

    private class StackedPointSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "Stacked Point"; }
      }
    }

    private class XYBubbleSeriesType : SeriesType
    {
      public override string Name
      {
        get { return "XY Bubble"; }
      }
    }

    /// <summary>
    /// SpreadChart is the item type the base editor reports for the collection; the series choice
    /// comes from CreateNewItemTypes instead.
    /// </summary>
    protected override Type CreateCollectionItemType()
    {
      return typeof(SpreadChart);
    }

    /// <summary>
    /// Maps the chosen pseudo-type to a series class, builds a chart for it, names it uniquely,
    /// ties it to the sheet and records it in newInstances. XYZ Surface is the only kind that also
    /// switches the chart to a 3D view.
    /// </summary>
    protected override object CreateInstance(Type itemType)
    {
      bool is3d = false;
      Type chartType;

      if (itemType is AreaSeriesType)
      {
        chartType = typeof(AreaSeries);
      }
      else if (itemType is BarSeriesType)
      {
        chartType = typeof(BarSeries);
      }
      else if (itemType is CandlestickSeriesType)
      {
        chartType = typeof(CandlestickSeries);
      }
      else if (itemType is ClusteredBarSeriesType)
      {
        chartType = typeof(ClusteredBarSeries);
      }
      else if (itemType is HighLowAreaSeriesType)
      {
        chartType = typeof(HighLowAreaSeries);
      }
      else if (itemType is HighLowBarSeriesType)
      {
        chartType = typeof(HighLowBarSeries);
      }
      else if (itemType is HighLowCloseSeriesType)
      {
        chartType = typeof(HighLowCloseSeries);
      }
      else if (itemType is LineSeriesType)
      {
        chartType = typeof(LineSeries);
      }
      else if (itemType is OpenHighLowCloseSeriesType)
      {
        chartType = typeof(OpenHighLowCloseSeries);
      }
      else if (itemType is PieSeriesType)
      {
        chartType = typeof(PieSeries);
      }
      else if (itemType is PointSeriesType)
      {
        chartType = typeof(PointSeries);
      }
      else if (itemType is PolarAreaSeriesType)
      {
        chartType = typeof(PolarAreaSeries);
      }
      else if (itemType is PolarLineSeriesType)
      {
        chartType = typeof(PolarLineSeries);
      }
      else if (itemType is PolarPointSeriesType)
      {
        chartType = typeof(PolarPointSeries);
      }
      else if (itemType is RadarAreaSeriesType)
      {
        chartType = typeof(RadarAreaSeries);
      }
      else if (itemType is RadarLineSeriesType)
      {
        chartType = typeof(RadarLineSeries);
      }
      else if (itemType is RadarPointSeriesType)
      {
        chartType = typeof(RadarPointSeries);
      }
      else if (itemType is StackedAreaSeriesType)
      {
        chartType = typeof(StackedAreaSeries);
      }
      else if (itemType is StackedBarSeriesType)
      {
        chartType = typeof(StackedBarSeries);
      }
      else if (itemType is StackedLineSeriesType)
      {
        chartType = typeof(StackedLineSeries);
      }
      else if (itemType is StackedPointSeriesType)
      {
        chartType = typeof(StackedPointSeries);
      }
      else if (itemType is XYBubbleSeriesType)
      {
        chartType = typeof(XYBubbleSeries);
      }
      else if (itemType is XYLineSeriesType)
      {
        chartType = typeof(XYLineSeries);
      }
      else if (itemType is XYPointSeriesType)
      {
        chartType = typeof(XYPointSeries);
      }
      else if (itemType is XYZLineSeriesType)
      {
        chartType = typeof(XYZLineSeries);
      }
      else if (itemType is XYZPointSeriesType)
      {
        chartType = typeof(XYZPointSeries);
      }
      else if (itemType is SunburstSeriesType)
      {
        chartType = typeof(SunburstSeries);
      }
      else if (itemType is TreemapSeriesType)
      {
        chartType = typeof(TreemapSeries);
      }
      else if (itemType is HistogramSeriesType)
      {
        chartType = typeof(HistogramSeries);
      }
      else if (itemType is ParetoSeriesType)
      {
        chartType = typeof(ParetoSeries);
      }
      else if (itemType is FunnelSeriesType)
      {
        chartType = typeof(FunnelSeries);
      }
      else if (itemType is WaterFallSeriesType)
      {
        chartType = typeof(WaterfallSeries);
      }
      else if (itemType is BoxWhiskerSeriesType)
      {
        chartType = typeof(BoxWhiskerSeries);
      }
      else if (itemType is XYZSurfaceSeriesType)
      {
        chartType = typeof(XYZSurfaceSeries);
        is3d = true;
      }
      else
      {
        // Any Type that is not one of the 34 pseudo-types, including typeof(SpreadChart), ends
        // here.
        throw new ArgumentOutOfRangeException("chartType");
      }

      SheetView sheetView = null;
      IDesignerHost host = null;

      if (this.Context is RallaTecCollectionTypeDescriptorContext)
      {
        RallaTecCollectionTypeDescriptorContext ctx = (RallaTecCollectionTypeDescriptorContext)this.Context;
        sheetView = ctx.SheetView;
        host = ctx.DesignerHost;
      }
      else
      {
        // With the standard context, the host is looked up from the editor's services first and
        // then, in design mode, from the sheet's site.
        sheetView = (SheetView)this.Context.Instance;
        host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
        if (host == null && sheetView.Site != null && sheetView.Site.DesignMode)
        {
          host = (IDesignerHost)sheetView.Site.GetService(typeof(IDesignerHost));
        }
      }

      // create a suitable chart that doesn't require serialization beyond this type reference
      string chartName = null;
      // Without a host or a name-creation service the loop below is skipped, and both names stay
      // null.
      INameCreationService nameCreationService = host == null ? null : (INameCreationService)host.GetService(typeof(INameCreationService));
      string componentName = null;
      if (nameCreationService != null)
      {
        string name = sheetView.Site != null ? sheetView.Site.Name + "_SpreadChart" : "SpreadChart";
        int x = 0;
        // The search starts at 1 and counts up until the designer accepts the component name and
        // no shape on the sheet already has "SpreadChart" plus the same number. Example: if
        // SpreadChart1 and SpreadChart2 exist, x ends at 3, giving componentName
        // "<site>_SpreadChart3" and chartName "SpreadChart3". When the sheet has no Site, name is
        // "SpreadChart", so componentName equals chartName.
        do
        {
          x++;
          componentName = name + x.ToString();
          chartName = "SpreadChart" + x.ToString();
        }
        while (!nameCreationService.IsValidName(componentName) || sheetView.DrawingContainer.ContainedObjects.Find(chartName) != null);
      }

      // With a host, the chart is created as a designer component under componentName; without one
      // it is a plain instance that no designer knows about.
      SpreadChart spreadChart = host != null ? (SpreadChart)host.CreateComponent(typeof(SpreadChart), componentName) : new SpreadChart();
      // The series instance is built by the shared extension from the resolved series class.
      spreadChart.SetLastModifiedSeries(SpreadChartExtension.Instance.CreateSeries(chartType));
      if (is3d)
      {
        spreadChart.ViewType = ChartViewType.View3D;
      }

      SpreadChartExtension.Instance.CreateDefaultLegendArea(spreadChart);

      if (this.newInstances == null)
      {
        this.newInstances = new List<SpreadChart>();
      }

      // Recorded so that Cancel handling, DestroyInstance and the duplicate-name check can find
      // it.
      this.newInstances.Add(spreadChart);

      // The change-notification service comes from the editor's own services. The size, location,
      // name and sheet assignments below are bracketed by changing/changed calls when the service
      // is present.
      IComponentChangeService comp = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
      if (comp != null)
      {
        comp.OnComponentChanging(spreadChart, null);
      }

      // Every new chart starts 495 by 305 pixels at the top-left of the sheet's drawing area.
      spreadChart.Size = new Size(495, 305);
      spreadChart.Location = Point.Empty;

      // Fallback naming for when the name-creation loop did not run.
      if (string.IsNullOrEmpty(chartName))
      {
        chartName = SpreadChartExtension.Instance.GetAvailableChartName(sheetView);
      }

      spreadChart.Name = chartName;

      //setting the SheetView property marks the chart as being pre-loaded
      spreadChart.SetSheetView(sheetView);

      if (comp != null)
      {
        comp.OnComponentChanged(spreadChart, null, null, null);
      }

      // Charts created here are validated by the same handler as the existing shapes.
      // They are unhooked again when the editor closes.
      spreadChart.NameChanging += this.SpreadChartCollectionEditor_NameChanging;

      return spreadChart;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      IDesignerHost designerHost = provider != null ? (IDesignerHost)provider.GetService(typeof(IDesignerHost)) : null;
      if (designerHost == null)
      {
        designerHost = (IDesignerHost)this.GetService(typeof(IDesignerHost));
      }

      // The value is cast directly to SpreadChartCollection, and its Owner supplies the sheet used
      // throughout the rest of this method.
      SpreadChartCollection charts = (SpreadChartCollection)value;

      if (designerHost == null && charts.Owner != null && charts.Owner != null)
      {
        SheetView sheetView = charts.Owner;
        if (sheetView.Site != null && sheetView.Site.DesignMode)
        {
          designerHost = (IDesignerHost)sheetView.Site.GetService(typeof(IDesignerHost));
        }
      }

      this.value = charts;

      // Local snapshot used on OK to drop charts removed during the session from the drawing
      // container.
      List<SpreadChart> originalCharts = new List<SpreadChart>();

      foreach (SpreadChart item in charts)
      {
        originalCharts.Add(item);
      }

      if (designerHost != null)
      {
        // Groups every change made in the dialog so that cancelling the transaction rolls them
        // back as one unit.
        this.transaction = designerHost.CreateTransaction("edit_ChartCollection");
      }
      else
      {
        //selection might have not been serialized by the Form, grab the xml.
        this.xml = Spread.Serializer.GetObjectXml(charts.Owner, "root");
      }

      // Reset per session so that only a click on OK during this dialog marks it accepted.
      cancelled = true;
      // The incoming InternalChange value is restored after the dialog.
      bool ic = charts.InternalChange;
      charts.InternalChange = true;
      Dictionary<string, ContextMenuStrip> menus = null;
      foreach (SpreadChart item in charts)
      {
        // Raised on every existing chart while the dialog is open, and again around
        // transaction.Cancel, then lowered each time.
        item.IgnoreDestroyInDesignMode = true;
        if (transaction == null)
        {
          if (menus == null)
          {
            menus = new Dictionary<string, ContextMenuStrip>();
          }
          // Context menus are saved only in the no-transaction case, keyed by chart Name, so the
          // names must be distinct for Add to succeed.
          menus.Add(item.Name, item.ContextMenuStrip);
        }
      }

      //prevent invalidation for each series object created to a visual disable called in Invalidate
      charts.InternalChange = true;
      // Shows the dialog and returns when it closes; cancelled then tells which way it closed.
      object result = base.EditValue(context, provider, value);
      // Unhooks the validator that CreateInstance attached to each new chart.
      if (this.newInstances != null)
      {
        foreach (SpreadChart item in this.newInstances)
        {
          item.NameChanging -= SpreadChartCollectionEditor_NameChanging;
        }
      }
      charts.InternalChange = false;
      foreach (SpreadChart item in charts)
      {
        item.IgnoreDestroyInDesignMode = false;
      }

      charts.InternalChange = ic;
      if (transaction != null)
      {
        // On cancel, the rollback runs with the flag raised on every chart in the collection.
        if (cancelled)
        {
          foreach (SpreadChart item in charts)
          {
            item.IgnoreDestroyInDesignMode = true;
          }
          transaction.Cancel();
          foreach (SpreadChart item in charts)
          {
            item.IgnoreDestroyInDesignMode = false;
          }
        }
        else
        {
          // After commit, any chart in the collection that is missing from the drawing container
          // is added to it. The shapes update and parent refresh run once, and only if something
          // was added.
          transaction.Commit();
          bool added = false;
          foreach (SpreadChart item in charts)
          {
            if (!charts.Owner.DrawingContainer.ContainedObjects.Contains(item))
            {
              charts.Owner.DrawingContainer.ContainedObjects.Add(item);
              added = true;
            }
          }
          if (added)
          {
            charts.Owner.DrawingContainer.UpdateShapesCollection(null);
            if (charts.Owner.DrawingContainer.Parent != null)
            {
              charts.Owner.DrawingContainer.Parent.Refresh();
            }
          }
        }
      }
      else if (cancelled)
      {
        // Without a host, a cancelled session resets the sheet, reloads the XML captured before
        // the dialog and reloads formulas.
        charts.Owner.Reset();
        Spread.Serializer.SetObjectXml(charts.Owner, this.xml, "root");
        charts.Owner.LoadFormulas(false);
      }

      if (cancelled)
      {
        // After a cancel, any chart in the collection with no sheet reference is tied back to the
        // owner sheet.
        foreach (SpreadChart item in charts)
        {
          if (item.GetSheetView() == null)
          {
            item.SetSheetView(charts.Owner);
          }
        }
        foreach (SpreadChart item in charts.Owner.Charts)
        {
          // Only on the no-transaction path: a saved context menu of a design-mode chart is put
          // back into the designer container if the container does not already hold it.
          if (transaction == null && menus != null && menus.ContainsKey(item.Name) && item.ContextMenuStrip != null && item.DesignMode)
          {
            IDesignerHost itemHost = (IDesignerHost)item.Site.GetService(typeof(IDesignerHost));
            if (itemHost != null)
            {
              // The container's components are copied into a list so that membership can be tested
              // with Contains.
              IComponent[] items = new IComponent[itemHost.Container.Components.Count];
              itemHost.Container.Components.CopyTo(items, 0);
              List<IComponent> collection = new List<IComponent>();
              collection.AddRange(items);

              if (!collection.Contains(item.ContextMenuStrip))
              {
                itemHost.Container.Add(item.ContextMenuStrip);
              }
            }
          }
        }
      }
      else
      {
        // On OK, saved context menus are reattached by name and charts missing from the drawing
        // container are added through AddShape. With a transaction, the commit branch above has
        // already inserted them, so toadd is only non-empty on the no-host path.
        List<SpreadChart> toadd = new List<SpreadChart>();
        foreach (SpreadChart item in charts)
        {
          if (menus != null && menus.ContainsKey(item.Name))
          {
            item.ContextMenuStrip = menus[item.Name];
          }
          if (!charts.Owner.DrawingContainer.ContainedObjects.Contains(item))
          {
            toadd.Add(item);
          }
        }
        if (toadd.Count > 0)
        {
          foreach (SpreadChart item in toadd)
          {
            charts.Owner.DrawingContainer.AddShape(item);
          }
        }
        // Example: if the session started with charts A and B, the user removed B and added C,
        // then C was added above and B is removed from the container here.
        if (originalCharts.Count > 0)
        {
          foreach (SpreadChart item in originalCharts)
          {
            if (!charts.Contains(item) && charts.Owner.DrawingContainer.ContainedObjects.Contains(item))
            {
              charts.Owner.DrawingContainer.ContainedObjects.Remove(item);
            }
          }
        }
      }

      //workaround: when chart property is null and user checks 'Visible' property,
      //            the view does not invalidate and was left containing a shape without a picture.
      SheetView sheet = (SheetView)context.Instance;
      if (sheet != null)
      {
        // Every view that shows the sheet is invalidated, whether or not the dialog was accepted.
        foreach (SpreadView view in sheet.ContainingViews)
        {
          view.Invalidate();
        }
        if (!cancelled)
        {
          // Runs only for an accepted edit, and is skipped when the member is null.
          sheet.RalraNo?.InternalRefreshStretchedRowCol();
        }
      }

      return result;
    }

    /// <summary>
    /// Minimal context over a sheet and a host. Instance and SheetView both return the sheet, and
    /// Container comes from the sheet's site or is null. The change hooks approve every change and
    /// do nothing, and GetService forwards every request to the host.
    /// </summary>
    private class RallaTecCollectionTypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
    {
      SheetView sheetView;
      IDesignerHost host;
      public RallaTecCollectionTypeDescriptorContext(SheetView sheetView, IDesignerHost host)
      {
        this.sheetView = sheetView;
        this.host = host;
      }

      public IDesignerHost DesignerHost
      {
        get
        {
          return this.host;
        }
      }

      public IContainer Container
      {
        get
        {
          if (this.sheetView != null)
          {
            ISite s = this.sheetView.Site;
            if (s != null)
            {
              return s.Container;
            }
          }
          return null;
        }
      }

      public object Instance
      {
        get { return this.sheetView; }
      }

      public SheetView SheetView
      {
        get { return this.sheetView; }
      }

      public void OnComponentChanged()
      {
      }

      public bool OnComponentChanging()
      {
        return true;
      }

      public PropertyDescriptor PropertyDescriptor
      {
        get
        {
          // Looked up by name on each access; TypeDescriptor returns null if the sheet has no
          // property named "Charts".
          return TypeDescriptor.GetProperties(this.sheetView)["Charts"];
        }
      }

      public object GetService(Type serviceType)
      {
        return this.host.GetService(serviceType);
      }
    }
  }
}
