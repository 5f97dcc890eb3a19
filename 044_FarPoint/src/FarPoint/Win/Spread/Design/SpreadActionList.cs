/*
 * Provides the smart-tag panel for a RalraNo control in the Windows Forms designer.
 * GetSortedActionItems builds the panel's entries from the control's current state: visible
 * sheets, the active sheet's type, inheritance, the Style legacy flag and Dock. Each entry binds
 * by member name to a public property or method of this class. Property setters write through
 * PropertyDescriptor.SetValue so the designer receives change notifications. Editor-launching
 * methods pass an EditorContext and this object as service provider, so editors reach
 * IWindowsFormsEditorService here and show dialogs through the host's IUIService; Refresh rebuilds
 * the panel after actions that change what it lists.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Text;
using EXCEP = FarPoint.Win.Spread.DesignTime.ExceptionStrings;
using System.Windows.Forms;
using System.Resources;
using GrapeCity.Spreadsheet;


namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// SpreadActionList
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadActionList : DesignerActionList, IWindowsFormsEditorService, IServiceProvider
    {

        /// <summary>
        /// Set once in the constructor; null when the component is not an RalraNo, and most
        /// members below dereference it without a check.
        /// </summary>
        private RalraNo _spread = null;

        /// <summary>
        /// SpreadDesigner
        /// </summary>
        private SpreadDesigner _designer;
        /// <summary>
        /// m_resourceManager
        /// </summary>
        private ResourceManager m_resourceManager = SpreadResourceManagers.SmartTagsManager;


        /// <summary>
        /// SpreadActionList
        /// </summary>
        /// <param name="component"></param>
        /// <param name="designer"></param>
        internal SpreadActionList(IComponent component, SpreadDesigner designer)
            : base(component)
        {
            // Component, set by the base constructor, and _spread refer to the same object;
            // members below use either one.
            this._designer = designer;
            this._spread = component as RalraNo;
        }
        /// <summary>
        /// Looks the property up on the RalraNo itself.
        /// </summary>
        private PropertyDescriptor GetPropertyByName(string propName)
        {
            return GetPropertyByName(propName, null);
        }

        /// <summary>
        /// Uses TypeDescriptor, so properties are found as the property grid sees them. Looks on
        /// comp, or on _spread when comp is null, and throws ArgumentException carrying propName as
        /// the parameter name when the property is missing, so callers can use the result without a
        /// null check.
        /// </summary>
        private PropertyDescriptor GetPropertyByName(string propName, object comp)
        {
            PropertyDescriptor prop;

            if (comp == null)
            {
                prop = TypeDescriptor.GetProperties(_spread)[propName];
            }
            else
            {
                prop = TypeDescriptor.GetProperties(comp)[propName];
            }
            if (prop == null)
            {
                throw new ArgumentException(EXCEP.RalraNo_PropertyNotFound, propName);
            }
            return prop;
        }

        /// <summary>
        /// Datasource
        /// </summary>
        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get { return _spread.DataSource; }
            set
            {
                // The steps run in a fixed order: open a designer transaction, raise changing for
                // the control and then the active sheet, assign, commit, then raise changed for
                // the sheet and then the control.
                IDesignerHost designerHost = (IDesignerHost)Component.Site.GetService(typeof(IDesignerHost));
                PropertyDescriptor propertyDescriptor = GetPropertyByName("DataSource");

                IComponentChangeService changeService = (IComponentChangeService)Component.Site.GetService(typeof(IComponentChangeService));

                // The transaction groups the control and sheet notifications into one undoable
                // unit.
                DesignerTransaction transaction = designerHost.CreateTransaction("DataGridViewChooseDataSourceTransactionString");
                try
                {

                    // Changing is raised before any value moves, so listeners such as the undo
                    // engine can capture the old state.
                    changeService.OnComponentChanging(Component, propertyDescriptor);

                    SheetView sheet = null;
                    sheet = _spread.ActiveSheet;
                    PropertyDescriptor descriptor = null;
                    if (sheet != null)
                    {
                        // When there is an active sheet, its own DataSource property is announced
                        // as changing as well, so both components are marked modified.
                        descriptor = GetPropertyByName("DataSource", sheet);
                        changeService.OnComponentChanging(sheet, descriptor);
                    }

                    // The earlier Protect value is captured first, the sheet is unprotected only
                    // for the assignment, and the value is then restored; with no active sheet the
                    // flag is false and both steps are skipped.
                    bool protectset = sheet != null && sheet.Protect;
                    if (sheet != null) sheet.Protect = false;
                    _spread.DataSource = value;
                    if (sheet != null) sheet.Protect = protectset;
                    transaction.Commit();
                    // Clearing the reference marks the commit as done, so the finally block
                    // cancels only when an exception is thrown before this point, including from
                    // Commit.
                    transaction = null;
                    if (sheet != null)
                        changeService.OnComponentChanged(sheet, descriptor, null, null);

                    changeService.OnComponentChanged(Component, propertyDescriptor, null, null);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Cancel();
                    }
                }
            }

        }

        private void SetOperationMode(OperationMode value)
        {
            // OperationMode lives on the active sheet, so the sheet's descriptor is used and the
            // sheet, not the control, is reported as changed.
            RalraNo comp = (RalraNo)Component;
            SheetView sheet = comp.ActiveSheet;
            PropertyDescriptor prop = TypeDescriptor.GetProperties(sheet)["OperationMode"];
            prop.SetValue(sheet, value);
        }

        /// <summary>
        /// OperationMode
        /// </summary>
        public OperationMode OperationMode
        {
            // Reads from whichever sheet is active at the moment, so switching sheets changes what
            // the panel shows.
            get { return ((RalraNo)Component).ActiveSheet.OperationMode; }
            set { SetOperationMode(value); }
        }

        /// <summary>
        /// EditModePermanent
        /// </summary>
        public bool EditModePermanent
        {
            get { return ((RalraNo)Component).EditModePermanent; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                // This read-directly, write-through-descriptor pattern repeats for each
                // pass-through property below; the string must match the control's property name
                // exactly, or GetPropertyByName throws ArgumentException.
                PropertyDescriptor prop = GetPropertyByName("EditModePermanent");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        ///  EditModeReplace
        /// </summary>
        public bool EditModeReplace
        {
            get { return ((RalraNo)Component).EditModeReplace; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("EditModeReplace");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AllowColumnMove
        /// </summary>
        public bool AllowColumnMove
        {
            get { return ((RalraNo)Component).AllowColumnMove; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AllowColumnMove");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AllowRowMove
        /// </summary>
        public bool AllowRowMove
        {
            get { return ((RalraNo)Component).AllowRowMove; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AllowRowMove");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AllowUserZoom
        /// </summary>
        public bool AllowUserZoom
        {
            get { return ((RalraNo)Component).AllowUserZoom; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AllowUserZoom");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AutoClipboard
        /// </summary>
        public bool AutoClipboard
        {
            get { return ((RalraNo)Component).AutoClipboard; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AutoClipboard");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// ClipboardOptions
        /// </summary>
        public ClipboardOptions ClipboardOptions
        {
            get { return ((RalraNo)Component).ClipboardOptions; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("ClipboardOptions");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// ClipboardPasteToFill
        /// </summary>
        public bool ClipboardPasteToFill
        {
            get { return ((RalraNo)Component).ClipboardPasteToFill; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("ClipboardPasteToFill");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AllowDragDrop
        /// </summary>
        public bool AllowDragDrop
        {
            get { return ((RalraNo)Component).AllowDragDrop; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AllowDragDrop");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AllowDragFill
        /// </summary>
        public bool AllowDragFill
        {
            get { return ((RalraNo)Component).AllowDragFill; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AllowDragFill");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AllowUserFormulas
        /// </summary>
        public bool AllowUserFormulas
        {
            get { return ((RalraNo)Component).AllowUserFormulas; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("AllowUserFormulas");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // An unsited control has no designer name, so the control's own Name is used as the
            // fallback.
            get
            {
                RalraNo comp = (RalraNo)Component;
                if (comp.Site != null)
                {
                    return comp.Site.Name;
                }
                else
                {
                    return comp.Name;
                }
            }
            set
            {
                // Null or empty input leaves the name unchanged.
                if (value != null && value.Length > 0)
                {
                    RalraNo comp = (RalraNo)Component;
                    PropertyDescriptor prop = GetPropertyByName("Name");
                    // GetService is the action list's own lookup through the component's site;
                    // without a designer host the rename runs outside any transaction.
                    IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                    DesignerTransaction rename = null;
                    if (host != null)
                    {
                        rename = host.CreateTransaction("RenameRalraNo");
                    }
                    // The transaction is committed only after SetValue returns.
                    prop.SetValue(comp, value);
                    if (rename != null) rename.Commit();
                }
            }
        }

        /// <summary>
        /// VisualStyles
        /// </summary>
        public VisualStyles VisualStyles
        {
            get { return ((RalraNo)Component).VisualStyles; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("VisualStyles");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// SheetSkins
        /// </summary>
        public void SheetSkins()
        {
            // Opens the UITypeEditor attached to the active sheet's ActiveSkin property. This
            // object is passed as the service provider so the editor finds
            // IWindowsFormsEditorService, and the current value is the editor's starting point.
            PropertyDescriptor prop = GetPropertyByName("ActiveSkin", _spread.ActiveSheet);
            UITypeEditor editor = prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            EditorContext context = new EditorContext(_spread.ActiveSheet, this, "ActiveSkin");
            editor.EditValue(context, this, prop.GetValue(_spread.ActiveSheet));
        }

        /// <summary>
        /// RalraNoSkins
        /// </summary>
        public void RalraNoSkins()
        {
            // Same flow as SheetSkins, but against the control's own Skin property.
            PropertyDescriptor prop = GetPropertyByName("Skin", _spread);
            UITypeEditor editor = prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            EditorContext context = new EditorContext(_spread, this, "Skin");
            editor.EditValue(context, this, prop.GetValue(_spread));
        }

        /// <summary>
        /// SpreadDesigner
        /// </summary>
        public void SpreadDesigner()
        {
            // Refresh follows so the panel reflects any sheets, docking or other state the
            // designer dialog changed.
            _designer.ShowSpreadDesigner();
            Refresh();

        }

        /// <summary>
        /// Answers IWindowsFormsEditorService with this object, so editors that receive it as
        /// provider reach ShowDialog below. The unqualified GetService call resolves to
        /// DesignerActionList.GetService, not to this explicit implementation, so it does not
        /// recurse.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }

            return GetService(serviceType);
        }
        /// <summary>
        /// EditSheets
        /// </summary>
        public void EditSheets()
        {
            // The panel is hidden while the Sheets editor runs and shown again when it returns;
            // the control itself is the edited instance.
            DesignerActionUIService svc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (svc != null) svc.HideUI(_spread);

            PropertyDescriptor prop = GetPropertyByName("Sheets");
            UITypeEditor editor = prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            EditorContext context = new EditorContext(this.Component, this, "Sheets");
            editor.EditValue(context, this, prop.GetValue(this.Component));
            if (svc != null) svc.ShowUI(_spread);
        }

        /// <summary>
        /// EditCells
        /// </summary>
        public void EditCells()
        {
            // Opens the Cells editor of the active sheet, with the sheet as the context instance.
            PropertyDescriptor prop = GetPropertyByName("Cells", _spread.ActiveSheet);
            UITypeEditor editor = prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            EditorContext context = new EditorContext(_spread.ActiveSheet, this, "Cells");
            editor.EditValue(context, this, prop.GetValue(_spread.ActiveSheet));
        }

        /// <summary>
        /// NamedStyles
        /// </summary>
        public void NamedStyles()
        {
            // Opens the NamedStyles editor with the control as the context instance.
            PropertyDescriptor prop = GetPropertyByName("NamedStyles");
            UITypeEditor editor = prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            EditorContext context = new EditorContext(this.Component, this, "NamedStyles");
            editor.EditValue(context, this, prop.GetValue(this.Component));
        }

        /// <summary>
        /// Reset
        /// </summary>
        public void Reset()
        {
            // Calls the control's Reset directly instead of going through a descriptor.
            RalraNo spread = Component as RalraNo;
            spread.Reset();
        }
        /// <summary>
        /// Docking
        /// </summary>
        public void Docking()
        {
            // Goes through the private Dock setter so the change is announced; Refresh then makes
            // GetSortedActionItems swap this entry for UnDocking.
            this.Dock = DockStyle.Fill;
            Refresh();
        }

        /// <summary>
        /// UnDocking
        /// </summary>
        public void UnDocking()
        {
            // Mirror of Docking; after Refresh the panel offers Docking again.
            this.Dock = DockStyle.None;
            Refresh();
        }

        private void Refresh()
        {
            // With no DesignerActionUIService available, the panel is simply not refreshed.
            DesignerActionUIService designerActionUISvc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (designerActionUISvc != null)
            {
                designerActionUISvc.Refresh(_spread);
            }
        }

        /// <summary>
        /// Private, so only the Docking and UnDocking methods reach it; it follows the same
        /// read-direct, write-through-descriptor pattern.
        /// </summary>
        private DockStyle Dock
        {
            get { return ((RalraNo)Component).Dock; }
            set
            {
                RalraNo comp = (RalraNo)Component;
                PropertyDescriptor prop = GetPropertyByName("Dock");
                prop.SetValue(comp, value);
            }
        }

        /// <summary>
        /// AutoShow
        /// </summary>
        public override bool AutoShow
        {
            // Always true, with a setter that discards input, so the panel opens automatically
            // whatever a caller assigns.
            get
            {
                return true;
            }
            set
            {
                //Nothing
            }
        }

        /// <summary>
        /// GetSortedActionItems
        /// </summary>
        /// <returns></returns>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection thisCollection = new DesignerActionItemCollection();
            // hasSheets ends true only if some sheet is visible. For example, three sheets that
            // are all hidden give false, which hides every sheet-related entry.
            bool hasSheets = _spread.Sheets.Count > 0;
            if (hasSheets)
            {
                hasSheets = false;
                foreach (SheetView v in _spread.Sheets)
                    if (v.Visible)
                    {
                        hasSheets = true;
                        break;
                    }
            }
            bool readOnly = false;
            if (hasSheets)
            {
                // Evaluated only when a visible sheet exists. The active sheet is found by name in
                // the workbook view, and a DataModelView sheet counts as read-only, which hides
                // the data source, behavior and style entries.
                readOnly = _spread.AsWorkbook().Sheets[_spread.ActiveSheet.SheetName].Type == WorksheetType.DataModelView;
            }
            if (hasSheets && !readOnly)
            {
                string setDataText = m_resourceManager.GetString("setDataSource");
                // Property items bind by member name to this class's public properties; the third
                // argument is the category that groups entries in the panel.
                DesignerActionPropertyItem setDataSource = new DesignerActionPropertyItem("DataSource", setDataText, "Data", setDataText);
                setDataSource.RelatedComponent = _spread;
                thisCollection.Add(setDataSource);
            }

            // Inherited controls get no Sheets, Cells or designer-dialog entries, though the
            // behavior toggles still appear.
            bool isInherited = DesignUtilities.IsInherited(_spread);
            if (!isInherited)
            {
                string editSheetsText = m_resourceManager.GetString("editSheets");
                // Method items also bind by name; false keeps them out of the designer verb list.
                thisCollection.Add(new DesignerActionMethodItem(this, "EditSheets", editSheetsText, "Design", editSheetsText, false));
            }

            if (hasSheets && !readOnly)
            {
                if (!isInherited)
                {
                    // Cell editing, like NamedStyles below, is offered only when LegacyBehaviors
                    // includes the Style flag.
                    if ((_spread.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
                    {
                        string editCellsText = m_resourceManager.GetString("editCells");
                        thisCollection.Add(new DesignerActionMethodItem(this, "EditCells", editCellsText, "Design", editCellsText, false));
                    }
                }

                string operationModeText = m_resourceManager.GetString("operationMode");
                thisCollection.Add(new DesignerActionPropertyItem("OperationMode", operationModeText, "Behavior", operationModeText));

                string editModePermanentText = m_resourceManager.GetString("editModePermanent");
                thisCollection.Add(new DesignerActionPropertyItem("EditModePermanent", editModePermanentText, "Behavior", editModePermanentText));

                string editModeReplaceText = m_resourceManager.GetString("editModeReplace");
                thisCollection.Add(new DesignerActionPropertyItem("EditModeReplace", editModeReplaceText, "Behavior", editModeReplaceText));


                string allowColumnMoveText = m_resourceManager.GetString("allowColumnMove");
                thisCollection.Add(new DesignerActionPropertyItem("AllowColumnMove", allowColumnMoveText, "Behavior", allowColumnMoveText));


                string allowRowMoveText = m_resourceManager.GetString("allowRowMove");
                thisCollection.Add(new DesignerActionPropertyItem("AllowRowMove", allowRowMoveText, "Behavior", allowRowMoveText));

                string allowUserZoomText = m_resourceManager.GetString("allowUserZoom");
                thisCollection.Add(new DesignerActionPropertyItem("AllowUserZoom", allowUserZoomText, "Behavior", allowUserZoomText));

                string autoClipboardTxt = m_resourceManager.GetString("autoClipboard");
                // Behavior, Behavior1 and Behavior2 are distinct categories, which splits these
                // toggles into three groups.
                thisCollection.Add(new DesignerActionPropertyItem("AutoClipboard", autoClipboardTxt, "Behavior1", autoClipboardTxt));

                string clipboardOptionsTxt = m_resourceManager.GetString("clipboardOptions");
                thisCollection.Add(new DesignerActionPropertyItem("ClipboardOptions", clipboardOptionsTxt, "Behavior1", clipboardOptionsTxt));

                string allowDragDropTxt = m_resourceManager.GetString("allowDragDrop");
                thisCollection.Add(new DesignerActionPropertyItem("AllowDragDrop", allowDragDropTxt, "Behavior2", allowDragDropTxt));

                string allowDragFillTxt = m_resourceManager.GetString("allowDragFill");
                thisCollection.Add(new DesignerActionPropertyItem("AllowDragFill", allowDragFillTxt, "Behavior2", allowDragFillTxt));

                string allowUserFormulasTxt = m_resourceManager.GetString("allowUserFormulas");
                thisCollection.Add(new DesignerActionPropertyItem("AllowUserFormulas", allowUserFormulasTxt, "Behavior2", allowUserFormulasTxt));

                string visualStylesTxt = m_resourceManager.GetString("visualStyles");
                // VisualStyles and the skin and named-style entries share the autoFormat category.
                thisCollection.Add(new DesignerActionPropertyItem("VisualStyles", visualStylesTxt, "autoFormat", visualStylesTxt));

                string ralraNoSkinsTxt = m_resourceManager.GetString("ralraNoSkins");
                thisCollection.Add(new DesignerActionMethodItem(this, "RalraNoSkins", ralraNoSkinsTxt, "autoFormat", ralraNoSkinsTxt, false));

                if (_spread != null && (_spread.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
                {
                    string namedStylesText = m_resourceManager.GetString("namedStyles");
                    thisCollection.Add(new DesignerActionMethodItem(this, "NamedStyles", namedStylesText, "autoFormat", namedStylesText, false));
                }

            }
            if (!isInherited)
            {
                string spreadDesignerText = m_resourceManager.GetString("openSpreadDesigner");
                thisCollection.Add(new DesignerActionMethodItem(this, "SpreadDesigner", spreadDesignerText, "design1", spreadDesignerText, false));
            }
            // Exactly one docking entry is listed: Dock Fill offers UnDocking, and any other
            // value, such as Top or None, offers Docking.
            if (_spread.Dock != DockStyle.Fill)
            {
                string dockingText = m_resourceManager.GetString("docking");
                thisCollection.Add(new DesignerActionMethodItem(this, "Docking", dockingText, "docking", dockingText, false));
            }
            else
            {
                string unDockingText = m_resourceManager.GetString("undocking");
                thisCollection.Add(new DesignerActionMethodItem(this, "UnDocking", unDockingText, "undocking", unDockingText, false));
            }
            // The (Name) label is a literal, not a resource string, and the entry is listed in
            // every state.
            string nameText = "(Name)";
            thisCollection.Add(new DesignerActionPropertyItem("Name", nameText, "Design", nameText));

            string aboutText = m_resourceManager.GetString("aboutInfo");
            // When About is null the null-conditional yields null, and the text simply ends with
            // the two spaces.
            StringBuilder aboutInfo = new StringBuilder(aboutText + "  " + _spread.About?.ToString());
            thisCollection.Add(new DesignerActionTextItem(aboutInfo.ToString(), "About"));

            return thisCollection;
        }

        /// <summary>
        /// Drop-down requests are ignored, so only modal dialogs show UI through this service.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {
            // Nothing
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
            // Nothing
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // Dialogs are shown through the designer's IUIService, taken from the control's site,
            // which handles their parenting.
            IUIService svc = _spread.Site.GetService(typeof(IUIService)) as IUIService;
            return svc.ShowDialog(dialog);
        }

        /// <summary>
        /// Minimal ITypeDescriptorContext handed to UITypeEditor.EditValue. Instance is the
        /// component being edited and PropertyDescriptor is looked up by name on each access.
        /// Change notifications are no-ops, and OnComponentChanging always permits the edit.
        /// </summary>
        internal class EditorContext : ITypeDescriptorContext, IServiceProvider
        {
            IComponent _component;
            SpreadActionList list;
            string propertyName;

            public EditorContext(IComponent component, SpreadActionList list, string propertyName)
            {
                this._component = component;
                this.list = list;
                this.propertyName = propertyName;
            }

            public IContainer Container
            {
                get
                {
                    // An unsited component has no container, so null is returned.
                    if (_component.Site != null)
                    {
                        return _component.Site.Container;
                    }
                    return null;
                }
            }

            /// <summary>
            /// The instance editors work on: the control for EditSheets, NamedStyles and
            /// RalraNoSkins, otherwise the active sheet.
            /// </summary>
            public object Instance
            {
                get
                {
                    return _component;
                }
            }

            public void OnComponentChanged()
            {
                // Not Needed
            }

            public bool OnComponentChanging()
            {
                return true; //This permits the editors to change
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get
                {
                    // A missing name yields null here rather than an exception.
                    PropertyDescriptor descriptor =
                        TypeDescriptor.GetProperties(_component)[propertyName];
                    return descriptor;
                }
            }
            public object GetService(Type serviceType)
            {
                // Editors asking for IWindowsFormsEditorService get the owning action list; other
                // requests go to the component when it is an IServiceProvider, and otherwise
                // return null.
                if (serviceType == typeof(IWindowsFormsEditorService))
                {
                    return list;
                }
                if (_component is IServiceProvider)
                {
                    return ((IServiceProvider)_component).GetService(serviceType);
                }
                return null;
            }
        }

    }

}
