/*
 * Provides the design-time behaviour of the RalraNo control: it renders the control's design view
 * with data taken from a bound data-source control or a DataSource binding, offers per-sheet edit
 * and preview templates and clickable tab regions, and opens designer, auto-format and wizard
 * forms. Those forms are loaded by reflection from a separate design assembly whose version is
 * read from the assembly that holds RalraNo. Data-source lookups go through GetDataSourceFromID,
 * which finds a sibling IDataSource component by its site name, then through that component's
 * designer and a DesignerDataSourceView. ClientEventEditor is a property-grid drop-down that lists
 * existing script handlers for a client event or adds a new JavaScript function block to the page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.Windows.Forms.Design;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Text.RegularExpressions;

using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Web.UI.Design.WebControls;

using Microsoft.Win32;

namespace FarPoint.Web.Spread.Design
{
    /// <summary>
    /// serves as the design-time user-interface (UI) for the Spread ASP.NET server control. This class provides designer behavior associated with the Spread control
    /// </summary>
    /// <include file='../../../../Common/Doc_Comments/doc_comments_designtime.xml' path='doc_comments[@name="SpreadDesigner"]/*'/>
    public class SpreadDesigner : System.Web.UI.Design.ControlDesigner, IDataSourceProvider
    {
        /// <summary>
        /// Simple name of the design assembly; ShowAutoFormat, ShowDesigner2 and ShowWizard combine
        /// it with GetSpreadVersion and publickey into a full assembly name for Assembly.Load.
        /// </summary>
        string designAssembly = "FarPoint.Web.Spread.Design";
        /// <summary>
        /// Public key token placed into the full assembly name that is passed to Assembly.Load.
        /// </summary>
        string publickey = "327c3516b1b18457";
        /// <summary>
        /// Returns the design-time html format.
        /// </summary>
        /// <returns>the html format for creation design view</returns>
        /// <include file='../../../../Common/Doc_Comments/doc_comments_designtime.xml' path='doc_comments[@name="SpreadDesigner_GetDesignTimeHtml"]/*'/>
        public override string  GetDesignTimeHtml()
        {

            // The cast assumes the designer is attached to a RalraNo; any other component type
            // throws InvalidCastException here.
            RalraNo target = (RalraNo)this.Component;

            if (target.Site != null)
            {
                // The EnvDTE version is stored on the control only once, when the control is sited
                // and no version has been recorded yet.
                if (target.DTEVersion == null || target.DTEVersion.Length == 0)
                {


                    EnvDTE._DTE dte = target.Site.GetService(typeof(EnvDTE._DTE)) as EnvDTE._DTE;
                    if (dte != null)
                        target.DTEVersion = dte.Version;
                }

            }
            object ds;
            try
            {
                // The row count asked for matches the active sheet, or 3 when there is no active
                // sheet, so the preview shows as many sample rows as the sheet has.
                ds = this.GetDesignTimeDataSource(target.ActiveSheetView == null ? 3 : target.ActiveSheetView.RowCount);
                target.DataSource = ds;


            }
            catch (InvalidOperationException) {}


            StringWriter sw = new StringWriter();
            HtmlTextWriter tw = new HtmlTextWriter(sw);

            // The rendered markup comes from a separate design-view control built by the
            // component, not from the component itself.
            System.Web.UI.Control c = target.CreateDesignView();
            c.RenderControl(tw);

            return sw.ToString();
        }

        /// <summary>
        /// Gets the collection of design-time action items that are supported by the control associated with the designer.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The verb caption is read from the "SpreadDesigner" resource string in the
                // assembly that holds RalraNo.
                ResourceManager s = new ResourceManager("FarPoint.Web.Spread.Spread", typeof(RalraNo).Assembly);
                string SpreadDesigner = s.GetString("SpreadDesigner");


                // There is exactly one verb, and choosing it opens the designer form through
                // OnSpreadDesigner.
                DesignerVerb[] verbs = {
										   new DesignerVerb(SpreadDesigner, new EventHandler(this.OnSpreadDesigner))
								   };
                return new DesignerVerbCollection(verbs);
            }
        }
        /// <summary>
        /// Gets a group of associated template definitions owned by the control associated with the designer. 
        /// This property allows the designer to selectively override only a single DataBoundControl TemplateDefinition within the TemplateGroup collection.
        /// </summary>

        public override TemplateGroupCollection TemplateGroups
        {
            get
            {
                TemplateGroupCollection groups = base.TemplateGroups;

                RalraNo fps = (RalraNo)this.Component;
                // Template groups are added only when the control has at least one sheet;
                // otherwise only the base groups are returned.
                if (fps != null && (fps.Sheets != null) && fps.Sheets.Count > 0)
                {
                    TemplateGroup group = new TemplateGroup("Editing Template");

                    TemplateDefinition template;
                    for (int i = 0; i < fps.Sheets.Count; i++)
                    {
                        string sn = fps.Sheets[i].SheetName;
                        // A sheet with no name falls back to its index, so an unnamed first sheet
                        // becomes "SheetView-[0]" and a sheet named Orders becomes
                        // "SheetView-[Orders]".
                        sn = (sn == null || sn.Length <= 0) ? i.ToString() : sn;

                        sn = string.Format("SheetView-[{0}]", sn);

                        // Each definition edits the RowEditTemplate property of that SheetView
                        // object, not of the control, so every sheet has its own template.
                        template = new TemplateDefinition(this, sn, fps.Sheets[i], "RowEditTemplate");
                        // Data binding is enabled so the template content can use binding
                        // expressions against the sheet's data.
                        template.SupportsDataBinding = true;

                        group.AddTemplateDefinition(template);
                    }

                    groups.Add(group);

                    // The second group repeats the same naming per sheet, but it edits each
                    // sheet's PreviewRowTemplate property.
                    group = new TemplateGroup("Preview Row Template");
                    for (int i = 0; i < fps.Sheets.Count; i++)
                    {
                        string sn = fps.Sheets[i].SheetName;
                        sn = (sn == null || sn.Length <= 0) ? i.ToString() : sn;

                        sn = string.Format("SheetView-[{0}]", sn);

                        template = new TemplateDefinition(this, sn, fps.Sheets[i], "PreviewRowTemplate");
                        template.SupportsDataBinding = true;

                        group.AddTemplateDefinition(template);
                    }

                    groups.Add(group);
                }

                return groups;
            }
        }
        /// <summary>
        /// Shows options to support verb "AutoFormat dialog" from the sheet skins.
        /// </summary>
        /// <remarks>
        /// This method is invoked by event handler OnSpreadAutoFormat.
        /// This method will cause error occurrence, when only one edit is allowed to active in Visual Studio.
        /// </remarks>
        /// 
        void OnSpreadAutoFormat(Object  sender, EventArgs e)
        {
            ShowAutoFormat();
        }

        internal void ShowAutoFormat()
        {

            // The design assembly is loaded with the same version as the assembly containing
            // RalraNo, so the two stay matched.
            string s = this.designAssembly + ", Version=" + GetSpreadVersion() + ", Culture=neutral, PublicKeyToken=" + this.publickey;
            System.Reflection.Assembly assm = System.Reflection.Assembly.Load(s);
            if (null != assm)
            {
                // The SheetSkinEditor is created through a constructor that takes this designer
                // and the component, in that order.
                object[] paramAutoFormat = { this, this.Component };

                Type t = assm.GetType("FarPoint.Web.Spread.Design4.SheetSkinEditor");
                Form frmAutoFormat = Activator.CreateInstance(t, paramAutoFormat) as Form;
                if (null != frmAutoFormat)
                {
                    try
                    {
                        frmAutoFormat.ShowDialog();
                        // Dispose runs only after the modal dialog closes, because ShowDialog
                        // blocks until then.
                        frmAutoFormat.Dispose();
                    }
                    catch (Exception exc) { throw exc; };
                }
            }

        }
        /// <summary>
        /// Shows RalraNo Designer. 
        /// </summary>
        /// <remarks>
        /// This method is invoked by the designer verb.
        /// This method will cause error occurrence, when only one edit is allowed to active in Visual Studio.
        /// </remarks>

        void OnSpreadDesigner(Object  sender, EventArgs e)
        {
            ShowDesigner();
        }

        /// <summary>
        /// Shows RalraNo Designer. 
        /// </summary>
        internal void ShowDesigner()
        {
            ShowDesigner2();
        }
        /// <summary>
        /// Shows options to support RalraNo Designer 2.0.
        /// </summary>
        internal void ShowDesigner2()
        {
            string s = designAssembly + ", Version=" + GetSpreadVersion() + ", Culture=neutral, PublicKeyToken=" + publickey;
            System.Reflection.Assembly assm = System.Reflection.Assembly.Load(s);
            if (null != assm)
            {

                object[] param = { this, this.Component };

                // DesignerForm is built with its parameterless constructor, and AttachSpread then
                // receives this designer and the component before the form is shown.
                Type t = assm.GetType("FarPoint.Web.Spread.Design4.DesignerForm");
                MethodInfo mtd = t.GetMethod("AttachSpread");

                object designerForm = Activator.CreateInstance(t);
                mtd.Invoke(designerForm, param);

                // The form is shown modally only when the created object is a Form; otherwise
                // AttachSpread is the only call made on it.
                if (designerForm is Form)
                {
                    Form frmDesignerForm = (Form)designerForm;


                    try
                    {
                        frmDesignerForm.ShowDialog();
                        frmDesignerForm.Dispose();
                    }
                    catch (Exception exc) { throw exc; };
                }

            }
        }

        /// <summary>
        /// Shows options to support the event Wizard from the designer.
        /// </summary>
        /// <remarks>
        /// This method will cause error occurrence, when only one edit is allowed to active in Visual Studio.
        /// </remarks>
        /// 

        internal void ShowWizard()
        {
            // A step of -1 is passed as the third AttachSpread argument when no particular wizard
            // step is requested.
            ShowWizard(-1);
        }
        internal void ShowWizard(int step)
        {
            string s = designAssembly + ", Version=" + GetSpreadVersion() + ", Culture=neutral, PublicKeyToken=" + publickey;
            System.Reflection.Assembly assm = System.Reflection.Assembly.Load(s);
            if (null != assm)
            {
                RalraNo spread = this.Component as RalraNo;
                // The wizard needs at least one sheet, so a control with zero sheets gets one
                // added by raising Sheets.Count before the wizard is attached.
                if (spread != null && spread.Sheets.Count <= 0)
                {
                    string msg = "You do not have any sheets defined. Sheets are required for Wizard.\r\n A new sheet will be added now.";
                    DialogResult dr = System.Windows.Forms.MessageBox.Show(msg, "Sheet Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    // The message box shows only an OK button, so the else branch is reached only
                    // if the box returns some other result.
                    if (dr == DialogResult.OK)
                    {
                        spread.Sheets.Count = spread.Sheets.Count + 1;
                    }
                    else
                        return;
                }
                // Unlike the designer form, the wizard's AttachSpread receives the step as a third
                // argument, and this method shows no form of its own.
                object[] param = { this, this.Component, step };

                Type t = assm.GetType("FarPoint.Web.Spread.Design4.Wizard.Wizard");
                MethodInfo mtd = t.GetMethod("AttachSpread");

                object wizard = Activator.CreateInstance(t);
                mtd.Invoke(wizard, param);
            }
        }

        /// <summary>
        /// Gets the collection of lists that are associated with the designer.
        /// </summary>

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The action list collection is built once on first access and the same instance
                // is returned afterwards.
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(
                        new SpreadActionList(this.Component, this));
                }
                return actionLists;
            }
        }
        private DesignerActionListCollection actionLists = null;

        /// <summary>
        /// Called when the schema has been refreshed. 
        /// </summary>
        public void OnSchemaRefreshed()
        {
            Cursor oldCursor = Cursor.Current;
            try
            {
                // The wait cursor is restored in the finally block, so an exception from the
                // transacted change cannot leave it stuck.
                Cursor.Current = Cursors.WaitCursor;

                // Running the callback inside a transacted change groups its edits into one
                // designer transaction named "Schema Refreshed".
                InvokeTransactedChange(this.Component, new TransactedChangeCallback(this.SchemaRefreshedCallback), null, "Schema Refreshed");

                // The design view is regenerated after the transaction so it reflects the new key
                // names.
                UpdateDesignTimeHtml();
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }
        /// <summary>
        /// Fires if the schema was refreshed. 
        /// </summary>
        /// <param name="context">the context.</param>
        /// <returns>true.</returns>
        bool SchemaRefreshedCallback(object context)
        {
            RalraNo sp = this.Component as RalraNo;
            SheetView sv = sp.ActiveSheetView;
            if (sv != null)
            {
                // The schema is taken from the control-level DataSourceID and DataMember, while
                // the condition below tests the active sheet's own DataSourceID.
                IDataSourceViewSchema schema = GetDataSourceSchema();
                if (((sv.DataSourceID != null) && (sv.DataSourceID.Length > 0)) && (schema != null))
                {
                    GetKeys(sv, schema);
                }
                else
                {
                    // Without a sheet data source or a schema, the key names are reset to an empty
                    // array rather than left as they were.
                    sv.DataKeyNames = new string[0];
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the schema associated with the current DataSourceID and dataMember properties.
        /// </summary>
        /// <returns>an object that represents a schema, or null if none can be inferred.</returns>
        public IDataSourceViewSchema GetDataSourceSchema()
        {
            RalraNo sheet = this.Component as RalraNo;
            string id = sheet.DataSourceID;
            string dm = sheet.DataMember;
            return GetDataSourceSchema(id, dm);
        }
        /// <summary>
        /// Returns the schema associated with the specified data source ID and member name.
        /// </summary>
        /// <param name="id">the id of the data source to use.</param>
        /// <param name="dm">the name of a member of the data source to use, or null if none is needed.</param>
        /// <returns>an object that represents the schema of the data source.</returns>
        public IDataSourceViewSchema GetDataSourceSchema(string id, string dm)
        {
            // GetDesignerView may refresh the data source's schema before returning the view.
            DesignerDataSourceView view = GetDesignerView(id, dm);
            if (view != null)
            {
				IComponentDesignerDebugService _ccs;
                try
                {
                    // Reading Schema can throw; the failure is reported through the debug
                    // service's Fail and the method falls through to return null.
                    return view.Schema;
                }
                catch
                {
                    _ccs = (IComponentDesignerDebugService)this.Component.Site.GetService(typeof(IComponentDesignerDebugService));
                    if (_ccs != null)
                    {
                        _ccs.Fail("Can't get schema.");
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns whether the specified type is bindable.
        /// </summary>
        /// <param name="type">a type reference.</param>
        /// <returns>true, if the type is bindable.</returns>
        public bool IsBindableType(Type type)
        {
            // Bindable means a primitive, a closed Nullable<T>, string, DateTime, decimal or Guid;
            // int? passes through IsNullable, while byte[] or a custom class does not.
            return type.IsPrimitive || this.IsNullable(type) ||
                type == typeof(string) ||
                type == typeof(DateTime) ||
                type == typeof(decimal) ||
                type == typeof(Guid);
        }
        private bool IsNullable(Type t)
        {
            // IsGenericTypeDefinition is excluded so only a constructed type such as Nullable<int>
            // matches, not the open Nullable<> itself.
            return (t != null) && t.IsGenericType &&
                !t.IsGenericTypeDefinition && typeof(Nullable<>) == t.GetGenericTypeDefinition();
        }
        void GetKeys(SheetView sv, IDataSourceViewSchema schema)
        {
            if (schema != null)
            {
                IDataSourceFieldSchema[] fields = schema.GetFields();
                // When the schema reports no fields, DataKeyNames is left unchanged; when it has
                // fields but none qualify, it becomes an empty array.
                if ((fields != null) && (fields.Length > 0))
                {
                    ArrayList AList = new ArrayList();
                    for (int i = 0; i < fields.Length; i++)
                    {
                        IDataSourceFieldSchema fieldSchema = fields[i];
                        if (this.IsBindableType(fieldSchema.DataType))
                        {
                            string name = fieldSchema.Name;
                            // Only fields that are both bindable and marked PrimaryKey become key
                            // names, kept in schema field order.
                            if (fieldSchema.PrimaryKey)
                            {
                                AList.Add(name);
                            }
                        }
                    }
                    int Cnt = AList.Count;
                    string[] keyNames = new string[Cnt];
                    AList.CopyTo(keyNames, 0);
                    sv.DataKeyNames = keyNames;
                }
            }
        }

        public object GetDataSourceFromID(string id)
        {
            try
            {
                // A null or empty id returns null without looking at any service.
                if (!string.IsNullOrEmpty(id))
                {
                    IServiceProvider isp = this.Component.Site;
                    IDataEnvironment _ide = (IDataEnvironment)isp.GetService(typeof(IDataEnvironment));
                    // Without an IDataEnvironment service the lookup gives up, even though only
                    // the container is used to find the component.
                    if (_ide == null)
                    {
                        return null;
                    }

                    System.Web.UI.IDataSource _ds = null;
                    ComponentCollection components = this.Component.Site.Container.Components;
                    foreach (IComponent c in components)
                    {
                        // The first component whose site name equals the id and that implements
                        // IDataSource wins; a same-named component of another type is skipped.
                        if (c.Site.Name == id && (c is System.Web.UI.IDataSource))
                        {
                            _ds = c as IDataSource;
                            break;
                        }

                    }

                    return _ds;

                }
            }
            catch { }
            return null;
        }

        #region Design time html for tabbar
        public override string GetDesignTimeHtml(DesignerRegionCollection regions)
        {
            // Regions are added as shiftLeft, then tab0 to tabN-1 for N sheets, then shiftRight;
            // OnClick relies on these exact names.
            regions.Add(new DesignerRegion(this, "shiftLeft"));
            RalraNo fps = this.Component as RalraNo;
            for (int i = 0; i < fps.Sheets.Count; i++)
                regions.Add(new DesignerRegion(this, "tab" + i));
            regions.Add(new DesignerRegion(this, "shiftRight"));
            return GetDesignTimeHtml();
        }
        /// <summary>
        /// Handles clicks on the design-time tab bar: the two shift regions scroll the visible
        /// tabs, and a tab region selects its sheet.
        /// </summary>
        protected override void OnClick(DesignerRegionMouseEventArgs e)
        {
            if (e.Region == null)
                return;

            RalraNo fps = this.Component as RalraNo;

            if (e.Region.Name.Equals("shiftLeft"))
            {
                // Scrolling left subtracts ScrollIncrement and clamps at zero, so FirstVisibleTab
                // 1 with an increment of 3 becomes 0.
                int i = fps.Tab.FirstVisibleTab - fps.Tab.ScrollIncrement;
                if (i < 0)
                    i = 0;
                if (i != fps.Tab.FirstVisibleTab)
                {
                    fps.Tab.FirstVisibleTab = i;
                    // Refresh runs only when the first visible tab actually changed, which avoids
                    // a needless redraw at the edge.
                    this.Refresh();
                }
            }
            else if (e.Region.Name.Equals("shiftRight"))
            {
                int i = fps.Tab.FirstVisibleTab + fps.Tab.ScrollIncrement;
                int numSheets = fps.Sheets.Count;
                // Scrolling right is clamped so the last page stays full: with 6 sheets,
                // VisibleCount 4, FirstVisibleTab 2 and increment 3, the value 5 is cut to 6-4=2,
                // equal to the current value, so nothing changes.
                if (i > (numSheets - fps.Tab.VisibleCount))
                {
                    int j = numSheets - fps.Tab.VisibleCount;
                    // When there are fewer sheets than visible slots, the limit is negative and is
                    // raised to 0.
                    if (j < 0)
                        j = 0;
                    i = j;
                }
                if (i < 0)
                    i = 0;
                if (i != fps.Tab.FirstVisibleTab)
                {
                    fps.Tab.FirstVisibleTab = i;
                    this.Refresh();
                }
            }

            // The shift regions do not start with "tab" and leave here; only names of the form
            // "tab" plus an index reach the parsing below.
            if (e.Region.Name.IndexOf("tab") != 0)
                return;

            // The text after the three-letter "tab" prefix is the sheet index added by
            // GetDesignTimeHtml(regions).
            int tabIndex = int.Parse(e.Region.Name.Substring(3));
            if (tabIndex >= 0 && tabIndex < fps.Sheets.Count)
            {
                // ActiveSheetViewIndex is set through its PropertyDescriptor rather than directly,
                // so the change goes through the designer's property change handling.
                PropertyDescriptor activeSheetViewIndex = TypeDescriptor.GetProperties(fps)["ActiveSheetViewIndex"];
                activeSheetViewIndex.SetValue(fps,  tabIndex );
            }
        }
        #endregion
        #region Utility

        private PropertyDescriptor GetPropertyByName(string propName)
        {
            PropertyDescriptor prop =
            TypeDescriptor.GetProperties(this.Component)[propName] ;
            // Throws ArgumentException, with the property name as the parameter name, when the
            // component has no such property.
            if (prop == null)
                throw new ArgumentException("Property not found!", propName);
            return prop;
        }
        /// <summary>
        /// Refresh the designer
        /// </summary>
        public void Refresh()
        {
            RalraNo fps = (RalraNo)this.Component;


            // EnableAjaxCall is flipped and then restored through its PropertyDescriptor; its
            // value ends up unchanged, but the two sets pass through the designer's change
            // handling and prompt a redraw.
            PropertyDescriptor ajaxEnabledPropertyDescriptor = TypeDescriptor.GetProperties(fps)["EnableAjaxCall"];
            bool bool_ajaxEnabled = (bool)ajaxEnabledPropertyDescriptor.GetValue(fps);
            ajaxEnabledPropertyDescriptor.SetValue(fps,!bool_ajaxEnabled);
            ajaxEnabledPropertyDescriptor.SetValue(fps, bool_ajaxEnabled);
        }
        #endregion


        #region Initialize
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // Initialize assumes the component is sited; a null Site throws here.
            IComponentChangeService _csvc = (IComponentChangeService)component.Site.GetService(typeof(IComponentChangeService));
            if (_csvc != null)
            {
                // to repaint
                _csvc.ComponentChanged += new ComponentChangedEventHandler(this.DoComponentChanged);
            }

            // For ControlDesigner
            SetViewFlags(ViewFlags.TemplateEditing, true);
        }

        /// <summary>
        /// "dispose" overrider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.Component != null && this.Component.Site != null)
            {
                IComponentChangeService _ccs = (IComponentChangeService)this.Component.Site.GetService(typeof(IComponentChangeService));
                if (_ccs != null)
                {
                    // A new delegate for the same instance and method compares equal to the one
                    // added in Initialize, so this removes that subscription.
                    _ccs.ComponentChanged -= new ComponentChangedEventHandler(this.DoComponentChanged);
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// doing component changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ce"></param>
        private void DoComponentChanged(object sender, ComponentChangedEventArgs ce)
        {
            RalraNo gv = this.Component as RalraNo;
            if (gv == null)
            {
                return;
            }
            string id = gv.DataSourceID;
            object o = GetDataSourceFromID(id);

            // The view is redrawn only when the changed component is the data source this control
            // is bound to, such as an edit to that data source control's settings.
            if (ce.Component == o)
            {
                UpdateDesignTimeHtml();
            }
        }
        /// <summary>
        /// Get Spread version.
        /// </summary>
        /// 
        internal static string GetSpreadVersion()
        {
            string ver = string.Empty;
            // FullName has the form "Name, Version=a.b.c.d, Culture=..., PublicKeyToken=...", and
            // the version text is cut out of it.
            string d = typeof(RalraNo).Assembly.FullName;
            int p1 = d.IndexOf("Version=");
            if (p1 > 0)
            {
                int p2 = d.IndexOf(",", p1 + 8);
                if (p2 > 0)
                {
                    ver = d.Substring(p1 + 8, p2 - p1 - 8); ;
                    ver = ver.Trim();
                }
            }
            return ver;
        }

        #endregion

        #region DataSource & DataMember

        /// <summary>
        /// Property-grid DataSource shown in place of the control's own property by
        /// PreFilterProperties; it reports the expression of the DataSource data binding.
        /// </summary>
        public string DataSource
        {
            get
            {
                DataBinding db = DataBindings["DataSource"];
                if (db != null)
                {
                    return db.Expression;
                }
                return string.Empty;
            }
            set
            {
                // A value naming a data source control sets DataSourceID and returns at once, so
                // OnDataSourceChanged is not called on that path.
                object o = GetDataSourceFromID(value);
                if (o != null)
                {
                    RalraNo _gv = (RalraNo)this.Component;
                    _gv.DataSourceID = value;
                    return;
                }
                else
                {
                    // Any other value is kept as a "DataSource" data binding expression, and an
                    // empty value removes the binding.
                    if (value == null || value.Length == 0)
                    {
                        DataBindings.Remove("DataSource");
                    }
                    else
                    {
                        DataBinding db = DataBindings["DataSource"];
                        if (db == null)
                        {
                            db = new DataBinding("DataSource", typeof(object), value);
                        }
                        else
                        {
                            db.Expression = value;
                        }
                        DataBindings.Add(db);
                    }
                }
                OnDataSourceChanged();
            }
        }

        /// <summary>
        ///  
        ///  The data member name for a Spread control. 
        ///  read more..
        ///  
        /// </summary>
        /// <include file='../../../../Common/Doc_Comments/doc_comments_designtime.xml' path='doc_comments[@name="SpreadDesigner_DataMember"]/*'/>

        public string DataMember
        {
            get
            {
                RalraNo _gv = (RalraNo)this.Component;
                return _gv.DataMember;
            }
            set
            {
                RalraNo _gv = (RalraNo)this.Component;
                // DataMember is stored directly on the control; the designer keeps no copy.
                _gv.DataMember = value;

                OnDataSourceChanged();

            }
        }

        /// <summary>
        /// Empty hook called after DataSource or DataMember changes through the designer; derived
        /// designers can override it.
        /// </summary>
        protected virtual void OnDataSourceChanged()
        {
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            // Both "DataSource" and "DataMember" must exist in the dictionary after the base
            // filtering, or the casts below yield null and the Attributes access throws.
            base.PreFilterProperties(properties);

            PropertyDescriptor pd = (PropertyDescriptor)properties["DataSource"];

            System.ComponentModel.AttributeCollection attributes = pd.Attributes;
            Attribute[] newAttributes = new Attribute[attributes.Count + 1];
            attributes.CopyTo(newAttributes, 0);
            // DataSourceConverter is appended to the existing attributes so the property grid
            // offers data source choices for the value.
            newAttributes[attributes.Count] =
                new TypeConverterAttribute(typeof(DataSourceConverter));

            // The replacement descriptor is declared on the designer type, so the grid reads and
            // writes through this designer's DataSource property rather than the control's.
            pd = TypeDescriptor.CreateProperty(this.GetType(), "DataSource", typeof(string),
                                               newAttributes);
            properties["DataSource"] = pd;

            pd = (PropertyDescriptor)properties["DataMember"];

            attributes = pd.Attributes;
            // DataMember keeps its attributes unchanged and is only re-pointed at the designer's
            // DataMember property.
            newAttributes = new Attribute[attributes.Count];
            attributes.CopyTo(newAttributes, 0);

            pd = TypeDescriptor.CreateProperty(this.GetType(), "DataMember", typeof(string),
                                               newAttributes);
            properties["DataMember"] = pd;
        }
        [Obsolete]
        public override bool DesignTimeHtmlRequiresLoadComplete
        {
            get
            {
                if (this.DataSource != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Produces the requested number of rows of generic dummy data, independent of any bound
        /// source.
        /// </summary>
        protected virtual System.Collections.IEnumerable GetSampleDataSource(int row)
        {
            DataTable data = DesignTimeData.CreateDummyDataBoundDataTable();
            return DesignTimeData.GetDesignTimeDataSource(data, row);
        }
        public IDataSourceDesigner GetDataSourceDesigner()
        {
            RalraNo _v = (RalraNo)this.Component;
            string id = _v.DataSourceID;


            return GetDataSourceDesigner(id);
        }
        public IDataSourceDesigner GetDataSourceDesigner(string id)
        {
            try
            {
                IComponent cmp = GetDataSourceFromID(id) as IComponent;
                if (cmp != null)
                {
                    IServiceProvider isp = this.Component.Site;
                    IDesignerHost _idh = isp.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (_idh != null)
                    {
                        // Returns the data source component's designer if it implements
                        // IDataSourceDesigner; an exception anywhere in the lookup gives null.
                        return _idh.GetDesigner(cmp) as IDataSourceDesigner;
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        public DesignerDataSourceView GetDesignerView(string id, string dm)
        {
            IDataSourceDesigner dsd = this.GetDataSourceDesigner(id);
            DesignerDataSourceView dsdView = null;
            if (dsd != null)
            {
                // The schema is refreshed before the view is taken, passing true for the
                // preferSilent argument.
                if (dsd.CanRefreshSchema)
                {
                    dsd.RefreshSchema(true);
                }
                // A null member is treated as the default view name, an empty string.
                if (dm == null)
                    dm = string.Empty;
                dsdView = dsd.GetView(dm);
				// If the named view does not exist, the default view is used instead.
				if (dsdView == null) {
					dsdView = dsd.GetView(string.Empty);
				}
            }
            return dsdView;
        }
        /// <remarks>
        /// This method use DataMember property to get data source name.
        /// Do not use GetDataSourceDesigner().GetType().GetProperty("DataMember").GetValue(value2, null) to get data source name.
        /// </remarks>
        protected System.Collections.IEnumerable GetDesignTimeDataSource(int row)
        {
            RalraNo view = (RalraNo)this.Component;
            string id = view.DataSourceID;


            string dm = view.DataMember;

            // DataSourceID and DataMember are read from the control itself, as the remark above
            // states.
            return GetDesignTimeDataSource(id, dm, row);
        }
        public System.Collections.IEnumerable GetDesignTimeDataSource(string id, string dm, int row)
        {
            bool isSampleData = false;
            IEnumerable data = null;

            DesignerDataSourceView dsdView = this.GetDesignerView(id, dm);
            if (dsdView != null)
            {
                try
                {
                    dsdView.GetDesignTimeData(row, out isSampleData);
                    // GetDesignTimeData asks for the given number of rows and reports through
                    // isSampleData whether real or sample data came back.
                    data = dsdView.GetDesignTimeData(row, out isSampleData);
                }
                catch (Exception e)
                {
                    // A failure is reported through the debug service only when the component is
                    // sited; data stays null in that case.
                    if (this.Component.Site != null)
                    {
                        IComponentDesignerDebugService _cdds =
                            (IComponentDesignerDebugService)this.Component.Site.GetService(
                            typeof(IComponentDesignerDebugService));
                        if (_cdds != null)
                        {
                            _cdds.Fail(e.Message);
                        }
                    }
                }
            }
            else
            {

                // Without a data source control, data falls back to the DataSource binding
                // resolved through IDataSourceProvider, converted to a sample table.
                IEnumerable ie = ((IDataSourceProvider)this).GetResolvedSelectedDataSource(); ;
                if (ie != null)
                {
                    DataTable dt = DesignTimeData.CreateSampleDataTable(ie);
                    data = DesignTimeData.GetDesignTimeDataSource(dt, row);
                }

            }
            if (data != null)
            {
                ICollection IC = data as ICollection;
                // An empty collection is turned into null, while an enumerable that is not an
                // ICollection is returned without a count check.
                if ((IC == null) || (IC.Count > 0))
                {
                    return data;
                }
            }
            return null;
        }



        /// <summary>
        /// added to support the [Design] environment
        /// </summary>
        IEnumerable IDataSourceProvider.GetResolvedSelectedDataSource()
        {
            object dataSource = ((IDataSourceProvider)this).GetSelectedDataSource();
            if (dataSource is DataSet)
            {
                // For a DataSet, the table named by DataMember is used when present, otherwise the
                // first table.
                if ((this.DataMember != null) && (((DataSet)dataSource).Tables[DataMember]) != null)
                {
                    return ((DataSet)dataSource).Tables[DataMember].DefaultView;
                }
                else
                {
                    return ((DataSet)dataSource).Tables[0].DefaultView;
                }
            }
            else if (dataSource is IListSource)
            {
                // IListSource is checked before IList, so a source implementing both is unwrapped
                // through GetList.
                return ((IListSource)dataSource).GetList();
            }
            else if (dataSource is IList)
            {
                return (IList)dataSource;
            }
            else
            {
                return null;
            }
        }

        object IDataSourceProvider.GetSelectedDataSource()
        {
            object dataSource = null;
            string expr = null;

            DataBinding db = DataBindings["DataSource"];

            if (db != null)
            {
                expr = db.Expression;
            }

            // The binding expression is used as a component name in the container, so a binding
            // must name a component directly to resolve.
            if (expr != null)
            {
                ISite site = Component.Site;
                if (site != null)
                {
                    IContainer container = (IContainer)site.GetService(typeof(IContainer));

                    if (container != null)
                    {
                        object c = container.Components[expr];
                        // Only components that are IList or IListSource are accepted; any other
                        // match yields null.
                        if ((c is IList) || (c is IListSource))
                            dataSource = c;
                    }
                }
            }

            return dataSource;
        }
        #endregion
    }

    /// <summary>
    /// Edits a client-side event handler of RalraNo from the designer.
    /// </summary>
    class ClientEventEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Editor service kept in a field so listBox_MouseUp can close the drop-down that EditValue
        /// opened.
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;


        /// <summary>
        /// Name plus argument list of the handler last created, used by SwitchToHtmlView to find
        /// the function.
        /// </summary>
        string funcName = "";
        /// <summary>
        /// Placeholder line written into the body of each generated function and passed to
        /// SwitchToHtmlView.
        /// </summary>
        string comment = "//Add code to handle your event here.";
        private string _controlID = "";
        private string _eventArgs = "";
        private DesignerHostListener designerHostListener;
        private System.Web.UI.Design.ControlDesigner designer;
        private DesignAssistant designAssis;

        protected virtual string ControlID
        {
            get
            {
                return _controlID;
            }
            set
            {
                _controlID = value;
            }
        }
        protected virtual string EventArgs
        {
            get
            {
                return _eventArgs;
            }
            set
            {
                _eventArgs = value;
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            EnvDTE.DTE dte = (EnvDTE.DTE)provider.GetService(typeof(EnvDTE.DTE));

            // The edited instance must be a RalraNoClientEvents; its owner's ID prefixes generated
            // function and script block names.
            this.ControlID = ((RalraNoClientEvents)context.Instance).Owner.ID;
            // The event argument text is wrapped in parentheses to form the parameter list of the
            // generated function.
            this.EventArgs = "(" + ((RalraNoClientEvents)context.Instance).EventArgs + ")";

            IDesignerHost dh = ((IComponent)((RalraNoClientEvents)context.Instance).Owner).Site.GetService(typeof(IDesignerHost))
                as IDesignerHost;

            // The designer host is taken from the owner's site first, then from the provider, then
            // from the context.
            if (dh == null)
                dh = provider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (dh == null)
                dh = context.GetService(typeof(IDesignerHost)) as IDesignerHost;

            designer = (System.Web.UI.Design.ControlDesigner)this.GetDesigner(context, dh);
            designAssis = new DesignAssistant(designer);

            ArrayList wholeHandlers = new ArrayList();
            // GetHandlers returns the handler names offered in the list and fills wholeHandlers
            // through ref; the latter is used below to keep script block names distinct.
            ArrayList handlers = designAssis.GetHandlers(ref wholeHandlers);
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    int i = 0;
                    System.Windows.Forms.ListBox lb = new System.Windows.Forms.ListBox();
                    lb.MultiColumn = false;
                    lb.SelectionMode = SelectionMode.MultiExtended;
                    lb.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    lb.HorizontalScrollbar = true;
                    lb.BeginUpdate();

                    // Item 0 is reserved for adding a new handler, so existing handlers start at
                    // index 1.
                    lb.Items.Add("(Add a new handler for current event)");

                    //Get the handlers in script block in HTML view
                    for (i = 0; i < handlers.Count; i++)
                    {
                        string str = (string)handlers[i];
                        // Empty names and duplicates are skipped, so each handler appears once.
                        if (str != "" && !lb.Items.Contains(str))
                            lb.Items.Add(str);
                    }
                    if (value != null)
                        lb.SelectedItem = value;


                    lb.EndUpdate();
                    lb.MouseUp += new System.Windows.Forms.MouseEventHandler(listBox_MouseUp);
                    // DropDownControl blocks until the drop-down closes, which listBox_MouseUp
                    // triggers on the first mouse release.
                    edSvc.DropDownControl(lb);
                    ClientEventNameForm dlg = new ClientEventNameForm();
                    if (lb.SelectedIndex == 0)
                    {
                        // The suggested name is the control ID, an underscore and the event
                        // property name, made unique against existing handlers.
                        dlg.FunctionName = ControlID + "_" + context.PropertyDescriptor.Name;
                        string _funcName = dlg.FunctionName;
                        this.GetUniqueName(ref _funcName, handlers);
                        dlg.FunctionName = _funcName;

                        edSvc.ShowDialog(dlg);
                        if (dlg.DialogResult == DialogResult.OK)
                        {
                            bool flag = false;
                            // The dialog reopens until the name is a valid identifier and unused,
                            // or the user cancels; because of short-circuiting, an invalid name is
                            // reported without the existence check.
                            while ((flag = IsInvalidName(dlg.FunctionName)) || NameIsExist(dlg.FunctionName, handlers))
                            {
                                string message;
                                if (flag)
                                    message = "The name isn't a qualified method name!";
                                else
                                    message = "The name already exists!";
                                MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                string name = dlg.FunctionName.Trim();
                                // A cleared name falls back to the default ControlID_EventName
                                // suggestion before being made unique.
                                if (name.Length == 0)
                                    name = ControlID + "_" + context.PropertyDescriptor.Name;
                                this.GetUniqueName(ref name, handlers);
                                dlg.FunctionName = name;
                                edSvc.ShowDialog(dlg);
                                if (dlg.DialogResult == DialogResult.Cancel)
                                    return value;
                            }
                            // funcName includes the parameter list, so a name f with argument text
                            // a becomes f(a).
                            funcName = dlg.FunctionName + EventArgs;

                            // The block holds a function declaration with the placeholder comment
                            // as its only body line.
                            string strblock = "\n\t\tfunction " + funcName +
                                        "{\n\t\t\t" + comment + "\n\t\t}\n\t";
                            // Script block names start at ControlID_ScriptN with N equal to the
                            // handler count and count upward until no name in wholeHandlers
                            // matches.
                            Int32 n = handlers.Count;
                            //Script block name start with the control ID
                            string s = ControlID + "_Script" + n;
                            while (NameIsExist(s, wholeHandlers))
                            {
                                n++;
                                s = ControlID + "_Script" + n;
                            }
                            designAssis.AddScriptBlockToDocument(strblock, s);
                            // The listener is kept in a field until SwitchToHtmlView clears it.
                            designerHostListener = new DesignerHostListener(dh, context, dte, this);
                            // The property receives the bare function name, without the parameter
                            // list.
                            value = dlg.FunctionName;
                        }



                    }
                    else if (lb.SelectedIndex > 0)
                        value = (string)lb.Items[lb.SelectedIndex];
                    else
                        return value;



                }


            }


            return value;



        }
        private void listBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (edSvc != null)
                edSvc.CloseDropDown();
        }
        public object GetDesigner(ITypeDescriptorContext context, IDesignerHost host)
        {
            ComponentCollection components = null;
            // Without a context, an instance and a property descriptor there is no owner to search
            // for, so null is returned.
            if (context == null || context.Instance == null || context.PropertyDescriptor == null)
                return null;
            // The context's container is preferred; the host's container is used only when the
            // context has none.
            if (context.Container != null && context.Container.Components != null)
                components = context.Container.Components;
            else if (host != null && host.Container != null && host.Container.Components != null)
                components = host.Container.Components;
            if (components == null)
                return null;

            foreach (IComponent c in components)
            {
                // The owner of the edited client events object is matched among the container's
                // components, and its designer comes from the host.
                if (c.Equals(((RalraNoClientEvents)context.Instance).Owner))
                {
                    if (host != null)
                        return ((System.Web.UI.Design.ControlDesigner)host.GetDesigner(c));
                }

            }
            return null;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Any non-null context gets the drop-down style used by EditValue.
            if (context != null)
                return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }

        public virtual Type Editor
        {
            get
            {
                return typeof(object);
            }
        }

        private bool NameIsExist(string handlerName, ArrayList handlersName)
        {
            // A blank or whitespace-only name counts as existing, so it is always rejected; the
            // match itself uses the untrimmed name and is case-sensitive.
            string s = handlerName.Trim();
            if (s.Length == 0)
                return true;

            //Check function
            for (int i = 0; i < handlersName.Count; i++)
            {
                if (handlerName == (string)handlersName[i])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Makes name unique by incrementing its trailing number until no handler matches; returns
        /// false and leaves name as it is when name is null or empty or handlers is null.
        /// </summary>
        private bool GetUniqueName(ref string name, ArrayList handlers)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            if (handlers == null)
                return false;
            while (NameIsExist(name, handlers))
            {
                string s = name;
                int pos;
                // Scans back past trailing digits, so for "Grid_Click7" pos stops at "k" and the
                // number part is "7", giving "Grid_Click8".
                for (pos = s.Length - 1; pos >= 0; pos--)
                    if (!Char.IsNumber(s, pos))
                        break;
                try
                {
                    Int32 number = Convert.ToInt32(s.Substring(pos + 1));
                    number++;
                    name = s.Substring(0, pos + 1) + number;
                }
                catch
                {
                    // With no trailing digits, converting the empty remainder fails and a "1" is
                    // appended, so "Grid_Click" becomes "Grid_Click1" and later passes increment
                    // that number.
                    name = name + 1;
                }
            }
            return true;
        }

        //Not valid: &#001; 123abc; abc#$;

        internal static bool IsInvalidName(string name)
        {
            // A valid name starts with an ASCII letter or underscore, followed only by ASCII
            // letters, digits or underscores.
            Regex regex = new Regex(@"^[a-zA-Z_][a-zA-Z_0-9]*$");
            return !regex.IsMatch(name);
        }

        public void SwitchToHtmlView(EnvDTE.DTE dte)
        {
            // Uses the name and placeholder comment recorded when the handler was added, then
            // drops the listener.
            designAssis.SwitchToHtmlViewAndSelectFunction(dte, funcName, comment);
            designerHostListener = null;
        }

    }

}
