/*
 * Supplies the smart-tag panel for an RalraNo control in the Windows Forms designer. Most of its
 * properties read straight from the component and write through PropertyDescriptors found by
 * GetPropertyByName, so the write goes through the component model. DataSource and Name also wrap
 * their write in a designer transaction. Editor actions look up a property's UITypeEditor and run
 * it with a SpreadEditorContext and the list itself as service provider, so the editor's dialogs
 * come back to ShowDialog here and are shown through the site's IUIService. GetSortedActionItems
 * decides what the panel lists, and AutoShow follows the stored auto-launch setting.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Strings=FarPoint.Win.Spread.DesignTime.RalraNoResource;
using System.Resources;

namespace FarPoint.Win.Spread.Design
{
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SpreadActionList : DesignerActionList, IWindowsFormsEditorService, IServiceProvider
    {
        RalraNo m_SpreadDesigner;
        private SpreadDesigner m_Host;
        ResourceManager m_ResourceManager = Strings.SmartTags;

        #region initialization

        /// <summary>
        /// The designer is kept so that the panel's designer and wizard actions can start them. The
        /// component is cast with "as", so a component that is not an RalraNo leaves the field
        /// null.
        /// </summary>
        internal SpreadActionList(IComponent component, SpreadDesigner designer)
            : base(component)
        {
            this.m_Host = designer; //designer is used to launch SpreadDesigner and SpreadWizard
            this.m_SpreadDesigner = component as RalraNo;
        }

        #region Helper Methods
        // Fetches the PropertyDescriptor for a given property name, assumes the property exists
        PropertyDescriptor GetPropertyByName(String propName)
        {
            return GetPropertyByName(propName, null);
        }
        // Fetches the PropertyDescriptor for a given property name for the given component, assumes the property exists
        PropertyDescriptor GetPropertyByName(String propName, Object component)
        {
            // A null component means the control itself. A name that is not found throws
            // ArgumentException instead of returning null, so every caller can use the result
            // without a check.
            PropertyDescriptor prop;

            if (component == null)
                prop = TypeDescriptor.GetProperties(m_SpreadDesigner)[propName];
            else
                prop = TypeDescriptor.GetProperties(component)[propName];


            if (prop == null)
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_PropertyNotFound, propName); // throw an exception here - this shouldn't happen so we'd like to know if it does.

            return prop;
        }
        #endregion
        #endregion

        #region Drop Down List Properties
        /// <summary>
        /// Borrows the attributes declared on IListSource, including its editor, so this property
        /// is edited with the data source picker.
        /// </summary>
        [
            AttributeProvider(typeof(IListSource))
        ]
        public object DataSource
        {
            get
            {
                return m_SpreadDesigner.DataSource;
            }
            set
            {

                // Both services come from the component's site, so this setter expects the control
                // to be sited in a designer host.
                IDesignerHost designerHost = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                PropertyDescriptor dataSourceProp = GetPropertyByName("DataSource");

                IComponentChangeService changeService = Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                // The transaction groups the control change and the active sheet change into one
                // undoable step.
                DesignerTransaction transaction = designerHost.CreateTransaction("DataGridViewChooseDataSourceTransactionString");
                try
                {
                    // Notify Change Service we are about to change a property.
                    changeService.OnComponentChanging(Component, dataSourceProp);
                    // The active sheet's DataSource is announced as changing as well, so the
                    // designer records both objects in the same step.
                    SheetView activeSheet = m_SpreadDesigner.ActiveSheet;
                    PropertyDescriptor dataProp = null;
                    if (activeSheet != null)
                    {
                        dataProp = GetPropertyByName("DataSource", activeSheet);
                        changeService.OnComponentChanging(activeSheet, dataProp);

                    }

                    //if the protect property is set to true, temporarily set to false,
                    // so that data source can be cleared if the datasource is null.

                    bool protect = activeSheet != null && activeSheet.Protect;
                    // Example: a sheet with Protect true is set to false for the assignment and
                    // then back to true; an unprotected sheet stays false.
                    if (activeSheet != null)
                    {
                        activeSheet.Protect = false;
                    }
                    m_SpreadDesigner.DataSource = value;
                    if (activeSheet != null)
                    {
                        activeSheet.Protect = protect;
                    }
                    // Commit runs before the OnComponentChanged calls. Setting transaction to null
                    // afterwards tells the finally block not to cancel it, while an exception
                    // before this point leaves it open and cancels the whole step.
                    transaction.Commit();
                    transaction = null;

                    if (activeSheet != null)
                    {
                        // Notify change service that we've changed.
                        changeService.OnComponentChanged(activeSheet, dataProp, null, null);
                    }

                    // Notify change service that we've changed.
                    changeService.OnComponentChanged(this.Component, dataSourceProp, null, null);

                }
                finally
                {
                    // If the transaction was not committed we will cancel it.
                    if (transaction != null)
                    {
                        transaction.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Writes through the active sheet's OperationMode descriptor, not the control's, so the
        /// sheet receives the value and the write goes through the component model as the other
        /// setters here do.
        /// </summary>
        void SetOperationMode(OperationMode opMode)
        {
            RalraNo spread1 = (RalraNo)Component;
            SheetView x = spread1.ActiveSheet;
            System.ComponentModel.PropertyDescriptor pd = TypeDescriptor.GetProperties(x)["OperationMode"];
            pd.SetValue(x, opMode);
            

        }
        #region Miscellaneous Properties

        //override of the property is necessary to make sure it propagates to the active sheet when set
        public OperationMode OperationMode
        {
            get
            {
                // Reads from the active sheet, matching where SetOperationMode writes the value.
                return ((RalraNo)Component).ActiveSheet.OperationMode;
            }
            set
            {

                
                SetOperationMode(value);
                
                
            }
        }

        /// <summary>
        /// This and the following simple properties read the control directly but write through
        /// GetPropertyByName, so a misspelled name surfaces as an ArgumentException and the
        /// designer sees the write as a property change.
        /// </summary>
        public bool EditModePermanent
        {
            get
            {
                return ((RalraNo)Component).EditModePermanent;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("EditModePermanent");
                property1.SetValue(spread1, value);
            }
        }

        public bool EditModeReplace
        {
            get
            {
                return ((RalraNo)Component).EditModeReplace;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("EditModeReplace");
                property1.SetValue(spread1, value);
            }
        }
        public bool AllowColumnMove
        {
            get
            {
                return ((RalraNo)Component).AllowColumnMove;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AllowColumnMove");
                property1.SetValue(spread1, value);
            }
        }

        public bool AllowRowMove
        {
            get
            {
                return ((RalraNo)Component).AllowRowMove;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AllowRowMove");
                property1.SetValue(spread1, value);
            }
        }

        public bool AllowUserZoom
        {
            get
            {
                return ((RalraNo)Component).AllowUserZoom;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AllowUserZoom");
                property1.SetValue(spread1, value);
            }

        }
        #endregion

        #region Clipboard Properties
        public bool AutoClipboard
        {
            get
            {
                return ((RalraNo)Component).AutoClipboard;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AutoClipboard");
                property1.SetValue(spread1, value);
            }
        }

        public ClipboardOptions ClipboardOptions
        {
            get
            {
                return ((RalraNo)Component).ClipboardOptions;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("ClipboardOptions");
                property1.SetValue(spread1, value);
            }
        }

        public bool ClipboardPasteToFill
        {
            get
            {
                return ((RalraNo)Component).ClipboardPasteToFill;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("ClipboardPasteToFill");
                property1.SetValue(spread1, value);
            }
        }

        #endregion

        #region Drag properties
        public bool AllowDragDrop
        {
            get
            {
                return ((RalraNo)Component).AllowDragDrop;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AllowDragDrop");
                property1.SetValue(spread1, value);
            }
        }

        public bool AllowDragFill
        {
            get
            {
               
                return ((RalraNo)Component).AllowDragFill;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AllowDragFill");
                property1.SetValue(spread1, value);
                
            }
        }

        #endregion

        #region Some Loosely Sorted Properties

        public bool AllowUserFormulas
        {
            get
            {
               
                return ((RalraNo)Component).AllowUserFormulas;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("AllowUserFormulas");
                property1.SetValue(spread1, value);
                
            }
        }
        #region Name
        /// <summary>
        /// When sited, the site name is the name the designer shows and uses; an unsited control
        /// falls back to its own Name property.
        /// </summary>
        public String Name
        {
            get
            {

                FarPoint.Win.Spread.RalraNo spread = (RalraNo)Component;
                if (spread.Site != null)
                {
                    return spread.Site.Name;
                }
                else
                {
                    return spread.Name;

                }

            }
            set
            {
                // Null or empty names are ignored, so clearing the text in the panel leaves the
                // control's name unchanged.
                if (value != null && value.Length > 0)
                {
                    //Designer host is required to create a transaction.

                    FarPoint.Win.Spread.RalraNo spread = (RalraNo)Component;
                    PropertyDescriptor nameProp = GetPropertyByName("Name");

                    // Unlike DataSource, this setter still works without a designer host; it then
                    // writes the name with no transaction.
                    IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
                    DesignerTransaction transaction = null;
                    if (designerHost != null)
                    {
                        transaction = designerHost.CreateTransaction("RenameRalraNo");
                    }

                    try
                    {
                        // If this write throws, the transaction is still open and the finally
                        // block cancels it.
                        nameProp.SetValue(spread, value);

                        if (transaction != null)
                        {
                            transaction.Commit();
                            transaction = null;
                        }
                    }
                    finally
                    {
                        // If the transaction was not committed we will cancel it.
                        if (transaction != null)
                        {
                            transaction.Cancel();
                        }
                    }
                }

               
            }
        }
        #endregion

        public bool AutoLaunchSpreadDesigner
        {
            get
            {
                
                // Read from the designer's Startup/AutoLaunchDesigner setting and converted to a
                // bool, with true passed along as the fallback.
                return System.Convert.ToBoolean(FarPoint.Win.Spread.Design.SpreadDesigner.GetDesignerSetting(@"Startup", @"AutoLaunchDesigner", true));
               
            }
            set
            {
                Boolean bValue = System.Convert.ToBoolean(FarPoint.Win.Spread.Design.SpreadDesigner.GetDesignerSetting(@"Startup", @"AutoLaunchDesigner", true));

                //Setting the entry.
                Boolean bResult	= FarPoint.Win.Spread.Design.SpreadDesigner.SetDesignerSetting(@"Startup", @"AutoLaunchDesigner", (bValue) ? @"False" : @"True" );

                // SetDesignerSetting returns false when the write fails, and the user then sees
                // the message taken from the Description resources.
                if (!bResult)
                {
                    // Let us inform the user.

                    String szMessage	= "Unable to set Auto-launch preference. You need write access to the registry to change this preference.";
                    szMessage			= FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_UnabletoSaveAutoLaunch;

                    System.Windows.Forms.MessageBox.Show(szMessage);
                }

            }
        }

        public VisualStyles VisualStyles
        {
            get
            {
                return ((RalraNo)Component).VisualStyles;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                
                PropertyDescriptor property1 = GetPropertyByName("VisualStyles");
                property1.SetValue(spread1, value);
                
               

            }
        }

        /// <summary>
        /// Runs the ActiveSkin editor of the active sheet. The context names the sheet, and the
        /// list itself is passed as provider, so the editor's dialog is shown through ShowDialog
        /// below.
        /// </summary>
        public void SheetSkins()
        {
            PropertyDescriptor descriptor1 = GetPropertyByName("ActiveSkin", m_SpreadDesigner.ActiveSheet);
            UITypeEditor editor1 = descriptor1.GetEditor(typeof(UITypeEditor)) as UITypeEditor;

            editor1.EditValue(new SpreadEditorContext(m_SpreadDesigner.ActiveSheet, this, "ActiveSkin"), this, descriptor1.GetValue(m_SpreadDesigner.ActiveSheet));
            
        }

        /// <summary>
        /// Same pattern as SheetSkins, applied to the control's own Skin property.
        /// </summary>
        public void RalraNoSkins()
        {
            PropertyDescriptor descriptor1 = GetPropertyByName("Skin", m_SpreadDesigner);
            UITypeEditor editor1 = descriptor1.GetEditor(typeof(UITypeEditor)) as UITypeEditor;

            editor1.EditValue(new SpreadEditorContext(m_SpreadDesigner, this, "Skin"), this, descriptor1.GetValue(m_SpreadDesigner));

        }

        /// <summary>
        /// The panel is refreshed after ShowSpreadDesigner returns, so it reflects any values
        /// changed in the meantime.
        /// </summary>
        public void SpreadDesigner()
        {
            m_Host.ShowSpreadDesigner();
            RefreshActionUI();
        }

        public void SpreadWizard()
        {
            m_Host.ShowSpreadWizard();
        }

        public void ResourcePortal()
        {
            string key = "v6.0.3503";
            string RegistryPath = null;

            // The install folder comes from the value named by key under this ClassesRoot subkey;
            // without the subkey, a fixed folder under Program Files is used instead.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("FarPoint.Win.Spread\\Common");
            if (regKey != null)
            {
                RegistryPath = (string)regKey.GetValue(key);
            }
            else
            {
                RegistryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\MESCIUS\Spread.NET 19\Common\";
            }

            try
            {
                // GetDirectoryRoot only checks the path: a null value read from the registry
                // throws here. That failure, and any failure to start the program, is swallowed by
                // the empty catch, so the action then does nothing.
                string s = System.IO.Directory.GetDirectoryRoot(RegistryPath);
                System.IO.DirectoryInfo binFolder = new System.IO.DirectoryInfo(RegistryPath);
                // The program is found beside the folder, not inside it: for a folder C:\A\Common\
                // the parent is C:\A, giving C:\A\Resource Portal\... as the start of the path.
                string filepath = binFolder.Parent.FullName + @"\Resource Portal\Windows Forms\.NET 3.5" + @"\FarPoint.Win.ResourcePortal.exe";
                System.Diagnostics.Process.Start(filepath);
            }
            catch
            {
            }
        }

        #endregion
        #endregion

        #region IServiceProvider Overrides

        // Overriding this method allows us to provide access to the SpreadActionList
        // as an edit service.  This way the child verb on the Spread refires the
        // property change service event, so that the spread gets refreshed with the
        // new values
        object IServiceProvider.GetService(Type serviceType)
        {
            // Editors receive this list as their service provider. Handing out the list as
            // IWindowsFormsEditorService routes their dialogs to ShowDialog, and every other
            // request goes to the base lookup through the component's site.
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        #endregion

        #region Lightweight ActionList/ForDesign handling


        public void EditSheets()
        {
            //before we launch this, hide the action list
            DesignerActionUIService actionUIService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (actionUIService != null)
            {
                actionUIService.HideUI(m_SpreadDesigner);
            }

            PropertyDescriptor descriptor1 = GetPropertyByName("Sheets");
            UITypeEditor editor1 = descriptor1.GetEditor(typeof(UITypeEditor)) as UITypeEditor;

            // Unlike the sheet-level editors, the context and the value here are the control
            // itself and its Sheets collection.
            editor1.EditValue(new SpreadEditorContext(Component, this, "Sheets"), this, descriptor1.GetValue(Component));

           
            if (actionUIService != null)
            {
                actionUIService.ShowUI(m_SpreadDesigner);
            }
        }

        public void EditCells()
        {

            PropertyDescriptor descriptor1 = GetPropertyByName("Cells", m_SpreadDesigner.ActiveSheet);
            UITypeEditor editor1 = descriptor1.GetEditor(typeof(UITypeEditor)) as UITypeEditor;

            editor1.EditValue(new SpreadEditorContext(m_SpreadDesigner.ActiveSheet, this, "Cells"), this, descriptor1.GetValue(m_SpreadDesigner.ActiveSheet));


        }

        public void NamedStyles()
        {
            PropertyDescriptor descriptor1 = GetPropertyByName("NamedStyles");
            UITypeEditor editor1 = descriptor1.GetEditor(typeof(UITypeEditor)) as UITypeEditor;

            editor1.EditValue(new SpreadEditorContext(Component, this, "NamedStyles"), this, descriptor1.GetValue(Component));

        }

        /// <summary>
        /// Calls the control's own Reset directly rather than through a property descriptor.
        /// </summary>
        public void Reset()
        {
            RalraNo spread = Component as RalraNo;

                spread.Reset();

        }

        public void Docking()
        {
            // Dock is written through its descriptor, and the panel is then refreshed so it shows
            // the new docking state.
            Dock = DockStyle.Fill;
            DesignerActionUIService actionUIService = base.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (actionUIService != null)
            {
                actionUIService.Refresh(m_SpreadDesigner);
            }
        }

        public void UnDocking()
        {
            Dock = DockStyle.None;
            DesignerActionUIService actionUIService = base.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (actionUIService != null)
            {
                actionUIService.Refresh(m_SpreadDesigner);
            }
            
        }

        /// <summary>
        /// Redraws the panel for the control; without the service, nothing happens.
        /// </summary>
        void RefreshActionUI()
        {
            DesignerActionUIService actionUIService = base.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (actionUIService != null)
            {
                actionUIService.Refresh(m_SpreadDesigner);
            }
        }

       

        #region Misc Properties

        /// <summary>
        /// Private; only Docking and UnDocking set it.
        /// </summary>
        private DockStyle Dock
        {
            get
            {
                return ((RalraNo)Component).Dock;
            }
            set
            {
                RalraNo spread1 = (RalraNo)Component;
                PropertyDescriptor property1 = GetPropertyByName("Dock");
                property1.SetValue(spread1, value);
            }

        }
       
        #endregion

        #region Some Public Stuff

        /// <summary>
        /// The panel opens on its own only when the auto-launch setting is false. Values assigned
        /// to AutoShow are ignored.
        /// </summary>
        public override bool AutoShow
        {
            get
            {
                if (this.AutoLaunchSpreadDesigner)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {

            }

        }

        
        /// <summary>
        /// The panel offers the setup wizard, which nothing else starts.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            // The setup wizard (in the design assembly) is started from here only.
            items.Add(new DesignerActionMethodItem(this, "SpreadWizard", "Setup Wizard..."));

            return items;
        }
        #endregion

        #region IWindowsFormsEditorService Overrides

        /// <summary>
        /// No drop-down is hosted: this member and DropDownControl return without doing anything,
        /// so only modal dialogs are routed, through ShowDialog.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        void IWindowsFormsEditorService.DropDownControl(System.Windows.Forms.Control control)
        {
        }

        System.Windows.Forms.DialogResult IWindowsFormsEditorService.ShowDialog(System.Windows.Forms.Form dialog)
        {
            // The dialog is shown through the IUIService of the control's site, so it is parented
            // to the design environment.
            IUIService uiSvcup = m_SpreadDesigner.Site.GetService(typeof(IUIService)) as IUIService;

            return uiSvcup.ShowDialog(dialog);
        }
        #endregion

        #region SpreadEditorContext handling

        /// <summary>
        /// Tells a UITypeEditor which object and property it edits. The descriptor is looked up by
        /// name on each access and is null when no such property exists.
        /// </summary>
        internal class SpreadEditorContext : ITypeDescriptorContext, IServiceProvider
        {
            IComponent m_component;
            SpreadActionList m_actionlist;
            string m_propertyName;

            public SpreadEditorContext(IComponent component, SpreadActionList list, string propertyName)
            {
                m_component = component;
                m_actionlist = list;
                m_propertyName = propertyName;
            }

            public IContainer Container
            {
                get
                {
                    if (m_component.Site != null)
                    {
                        return m_component.Site.Container;
                    }

                    return null;
                }
            }

            public object Instance
            {
                get
                {
                    return m_component;
                }
            }

            public void OnComponentChanged()
            {
                //not used
            }

            /// <summary>
            /// Always returns true, so editors that ask before changing are always allowed to
            /// proceed; OnComponentChanged sends no notification.
            /// </summary>
            public bool OnComponentChanging()
            {
                return true;
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get
                {
                    PropertyDescriptor descriptor1 = TypeDescriptor.GetProperties(m_component)[m_propertyName];

                    return descriptor1;
                }
            }

            public object GetService(Type serviceType)
            {
                // The editor service comes from the action list. Any other service comes from the
                // component if it is itself a service provider, otherwise the result is null,
                // because the site is not consulted here.
                if (serviceType == typeof(IWindowsFormsEditorService))
                {
                    return m_actionlist;
                }

                if (m_component is IServiceProvider)
                {
                    return ((IServiceProvider)m_component).GetService(serviceType);
                }

                return null;
            }
        }

        #endregion
        #endregion
    }
    
   
    
}
