/*
 * Hosts a page-based designer inside an embedded browser control and connects it to the
 * design-time services of the component model. Initialize builds the command, designer and script
 * managers on a lazily created root Node and then wires the browser events. Each completed page
 * load records the document and the client element under the root, hooks script callbacks and
 * mouse moves, loads the DesignerManager and recomputes the current commands. Client callbacks
 * bracket their work with the _inCallback and _updating flags and end by resyncing the selection
 * and raising ClientUpdate. A nested service object answers designer-host, change, state and
 * property-glyph requests, forwarding a few of them to the host found on the external component's
 * site.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace FarPoint.Web.Spread.Design4
{

    /// <summary>
    /// Acts as its own ISite and IServiceProvider, so components sited on it resolve designer
    /// services through the GetService method below. The Browser property must be assigned before
    /// Initialize runs, because Initialize reads the browser's version and hooks its events.
    /// </summary>
    internal sealed class WebBasedDesigner : Component, IWebBasedDesigner, ISite, IServiceProvider
    {
        /// <summary>
        /// Starts with an empty delegate, so raising the event needs no null check even when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler<ClientUpdateEventArgs> ClientUpdate = delegate { };

        /// <summary>
        /// Created in Initialize; until then GetService hands out null for the four service
        /// interfaces it maps to this field.
        /// </summary>
        private WebBasedDesignerService _service;
        private Node _root;
        /// <summary>
        /// Replaced on every PrepareCommands call; if DesignerManager.PrepareCommands throws, it
        /// keeps its previous value.
        /// </summary>
        private Node _currentCommands;
        private FpWebBrowser _browser;
        private DesignerManager _designerManager;
        private ICommandManager _commandManager;
        private ScriptManager _scriptManager;
        /// <summary>
        /// True between the client callback start and stop events; while it is set, mouse moves do
        /// not recompute commands.
        /// </summary>
        private bool _inCallback;
        /// <summary>
        /// Set while selection is being refreshed after a load or a callback, so other code can
        /// tell that these changes come from a resync.
        /// </summary>
        private bool _updating;

        [Browsable(false)]
        public Node Root
        {
            get
            {
                // The root is built on first access, so every manager and the nested service share
                // one Node tree created with this designer as its owner.
                if (_root == null)
                {
                    _root = Node.CreateValue("root", null, this);
                }
                return _root;
            }
        }

        [Browsable(false)]
        public Node CurrentCommands
        {
            get { return _currentCommands; }
        }

        [Browsable(false)]
        public DesignerManager DesignerManager
        {
            get { return _designerManager; }
        }

        [Browsable(false)]
        public ICommandManager CommandManager
        {
            get { return _commandManager; }
        }

        [Browsable(false)]
        public ScriptManager ScriptManager
        {
            get { return _scriptManager; }
        }

        [Browsable(false)]
        public bool Updating
        {
            get { return _updating; }
        }

        public bool Initialize()
        {
            // All three managers get the same root, and each is constructed before any of them is
            // initialized, so every Initialize call can already see its siblings' construction.
            _commandManager = new CommandManager(this.Root);
            _designerManager = new DesignerManager(this.Root);
            _scriptManager = new ScriptManager(this.Root);

            _commandManager.Initialize();
            _designerManager.Initialize();
            _scriptManager.Initialize();

            // The service is created before the version check, so GetService works even when
            // Initialize returns false.
            _service = new WebBasedDesignerService(Root);

            // The check runs after the managers are built, but an early return here leaves the
            // browser events unhooked, and the designer never loads a page.
            if (_browser.Version.Major < 7)  // IE 7
            {
                MessageBox.Show("SpreadDesigner requires IE 7 or above to run, but your IE version is " + _browser.Version, "Spread Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Removing the handler before adding it keeps a repeated Initialize call from
            // subscribing twice and running each handler twice per event.
            _browser.Navigating -= this.Browser_Navigating;
            _browser.Navigating += this.Browser_Navigating;

            _browser.DocumentCompleted -= this.Browser_DocumentCompleted;
            _browser.DocumentCompleted += this.Browser_DocumentCompleted;
            return true;
        }

        public void LoadService()
        {
            // Must be called after Initialize, since _service is null before then.
            _service.Load();
        }

        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Runs only when the browser is navigating to the URL of the document it already
            // shows, as in a reload. The old document's mouse handler is detached and the designer
            // manager unloaded before the new document replaces it.
            if (_browser.Document != null && e.Url == _browser.Document.Url)
            {
                _browser.Document.MouseMove -= Document_MouseMove;

                _designerManager.Unload();
            }
        }

        private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Completion events for frames carry their own URL; only the event for the top-level
            // page passes this test.
            if (_browser.Document == null || e.Url != _browser.Url)
            {
                return;
            }

            // The document is stored under the root so that other code reading the "Document"
            // entry sees the current page.
            Util.CreateNode(_root, "Document", _browser.Document);

            RalraNo spread = Util.GetSpread(_root);
            HtmlElement spreadElem = _browser.Document.GetElementById(spread.ClientID);
            // The rest of the client setup depends on whether the rendered page contains an
            // element whose id equals the control's ClientID.
            bool useClient = spreadElem != null;
            if (useClient)
            {
                Util.CreateNode(_root, "ClientSpread", spreadElem);

                // Prepare script manager.
                _browser.ObjectForScripting = this.ScriptManager.WindowExternal;
                // The hookEvents script is given the client id; the handlers hooked below then
                // receive its callback start and stop notifications through the scripting object
                // set just above.
                _browser.Document.InvokeScript("hookEvents", new object[] { spread.ClientID });

                _scriptManager.WindowExternal.PreClientCallbackStart -= this.ScriptManager_ClientCallBackStart;
                _scriptManager.WindowExternal.PreClientCallbackStart += this.ScriptManager_ClientCallBackStart;

                _scriptManager.WindowExternal.PreClientCallbackStopped -= this.ScriptManager_ClientCallBackStopped;
                _scriptManager.WindowExternal.PreClientCallbackStopped += this.ScriptManager_ClientCallBackStopped;

                _browser.Document.MouseMove -= Document_MouseMove;
                _browser.Document.MouseMove += Document_MouseMove;
            }
            // Reads the "Page" entry from the root and casts it, so that entry must already hold a
            // System.Web.UI.Page before any page load completes.
            _designerManager.Load((System.Web.UI.Page)_root["Page"].Value, _browser.Document);
            if (useClient)
            {
                try
                {
                    // Keeps _updating set while the selection is read back and every command is
                    // notified; the finally block clears it even if one of these calls throws.
                    _updating = true;
                    this.RefreshClientSelection();
                    this._commandManager.Execute("NotifyAllCommands");
                }
                finally
                {
                    _updating = false;
                }

                this.PrepareCommands(spreadElem);
            }

            // Raised with IsPostBack false and the loaded page's absolute URL as Context, which
            // separates it from the callback path, which passes true and the command.
            this.ClientUpdate(this, new ClientUpdateEventArgs(false, e.Url.AbsoluteUri));

            this.PrepareCommands(spreadElem);
        }

        private void Document_MouseMove(object sender, HtmlElementEventArgs e)
        {
            // Element lookups during a client callback are skipped, so commands are not rebuilt
            // while the page is changing under the script.
            if (_inCallback)
            {
                return;
            }

            HtmlElement elem = e.ToElement;
            if (elem == null)
            {
                // When the event names no target element, the element under the mouse is found by
                // hit-testing the client coordinates instead.
                elem = this._browser.Document.GetElementFromPoint(e.ClientMousePosition);
            }

            this.PrepareCommands(elem);
        }

        private void PrepareCommands(HtmlElement element)
        {
            try
            {
                // A null element can reach here from the load path when the page has no client
                // element for the control.
                _currentCommands = _designerManager.PrepareCommands(element);
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message box instead of propagating into the browser's
                // event dispatch, and the old command set is kept.
                MessageBox.Show(ex.ToString());
            }
        }

        private void ScriptManager_ClientCallBackStart(object sender, ClientCallBackEventArgs e)
        {
            // Both flags are raised together; the stop handler clears _inCallback at once but does
            // its refresh work only if _updating is still set.
            _inCallback = true;
            _updating = true;
        }

        private void ScriptManager_ClientCallBackStopped(object sender, ClientCallBackEventArgs e)
        {
            _inCallback = false;
            // If something cleared _updating between start and stop, for example a page load
            // finishing in between, the stop does nothing more and ClientUpdate is not raised.
            if (!_updating)
            {
                return;
            }
            try
            {
                this.RefreshClientSelection();

                // Update UI.
                RalraNo spread = Util.GetSpread(_root);
                // Commands are rebuilt against the whole control element, not the element under
                // the mouse, because mouse moves were ignored during the callback.
                HtmlElement spreadElem = _browser.Document.GetElementById(spread.ClientID);

                PrepareCommands(spreadElem);
            }
            finally
            {
                _updating = false;
            }

            // Raised after the finally block, so subscribers see _updating already false and
            // Context set to the command that ran the callback.
            this.ClientUpdate(this, new ClientUpdateEventArgs(true, e.Command));
        }

        private void RefreshClientSelection()
        {
            // Without a loaded document there is nothing to query, and the script manager keeps
            // its last selection.
            if (_browser.Document != null)
            {
                RalraNo spread = Util.GetSpread(_root);

                // Refresh selected range
                string selection = (string)_browser.Document.InvokeScript("getSelection", new object[] { spread.ClientID});
                var range = Range.Parse(selection);
                _scriptManager.WindowExternal.OnSelectionChanged(range.SpreadID, range.Type, range.ClientRow, range.ClientCol, range.RowCount, range.ColCount, range.Row, range.Col);

                // Refresh active cell
                selection = (string)_browser.Document.InvokeScript("getActiveCell", new object[] { spread.ClientID });
                range = Range.Parse(selection);
                _scriptManager.WindowExternal.OnActiveCellChanged(range.SpreadID, range.SpreadID, range.ClientRow, range.ClientCol, range.Row, range.Col);
            }
        }

        [Browsable(false)]
        public IServer Server
        {
            get { return FpDesignWebServer.Instance; }
        }

        public FpWebBrowser Browser
        {
            get { return _browser; }
            // Setting the browser also gives it a back-reference to this designer, so the browser
            // can reach the designer too.
            set
            {
                _browser = value;
                _browser.Designer = this;
            }
        }

        #region ISite

        System.ComponentModel.IComponent ISite.Component
        {
            get { return this; }
        }

        IContainer ISite.Container
        {
            // Container and DesignMode come from the Component base, so they reflect how this
            // designer itself was sited.
            get { return this.Container; }
        }

        bool ISite.DesignMode
        {
            get { return DesignMode; }
        }

        string ISite.Name
        {
            get { return "WebBasedDesigner"; }
            // The site name is fixed; renaming it throws NotSupportedException.
            set { throw new NotSupportedException(); }
        }

        #endregion ISite

        #region IServiceProvider Members

        /// <summary>
        /// Requests for the designer type return this object; four service interfaces all map to
        /// the one nested service instance, and any other type gets null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(WebBasedDesigner))
            {
                return this;
            }

            if (serviceType == typeof(IComponentDesignerStateService))
            {
                return _service;
            }

            if (serviceType == typeof(IComponentChangeService))
            {
                return _service;
            }

            if (serviceType == typeof(IPropertyValueUIService))
            {
                return _service;
            }

            if (serviceType == typeof(IDesignerHost))
            {
                return _service;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// One object implements every designer interface that is requested, but only state,
        /// component change and property glyphs carry real logic. Most IDesignerHost and
        /// IServiceContainer members return null, false or nothing, and the root component members
        /// are forwarded to the host found by Load.
        /// </summary>
        class WebBasedDesignerService : IComponentDesignerStateService, IComponentChangeService, IPropertyValueUIService, IDesignerHost, IServiceContainer
        {
            /// <summary>
            /// Holds only ComponentChanged subscribers, under ComponentChangedKey; the other change
            /// events accept handlers without storing them.
            /// </summary>
            private EventHandlerList _evList = new EventHandlerList();

            internal static object ComponentChangedKey;

            private readonly Node _root;

            private System.ComponentModel.Design.IDesignerHost _host;

            /// <summary>
            /// The key and the glyph array are static, so every service instance shares one lock
            /// image and one tooltip loaded from the resources once per type.
            /// </summary>
            static WebBasedDesignerService()
            {
                ComponentChangedKey = new object();
                ResourceManager resMan = new ResourceManager("FarPoint.Web.Spread.Design4.Description", typeof(DesignerForm).Assembly);
                s_valueUI = new PropertyValueUIItem[] { new PropertyValueUIItem(((System.Drawing.Image)(resMan.GetObject("lock"))), new PropertyValueUIItemInvokeHandler(Handler), resMan.GetString("Designer.ShadowPropertyTooltip")) };
            }

            public WebBasedDesignerService(Node root)
            {
                _root = root;
            }

            public void Load()
            {
                // Load looks up the control under the "ExternalSpread" entry. If that entry is
                // missing or has no site, _host stays null, the root component members return null
                // and no service request is forwarded.
                RalraNo spread = Util.GetValue<RalraNo>(_root, "ExternalSpread");
                if (spread != null && spread.Site != null)
                {
                    _host = spread.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
                }
            }

            private static readonly PropertyValueUIItem[] s_valueUI;

            private static void Handler(ITypeDescriptorContext context, System.ComponentModel.PropertyDescriptor descriptor, PropertyValueUIItem invokedItem)
            {
            }

            #region IComponentDesignerStateService Members

            object IComponentDesignerStateService.GetState(System.ComponentModel.IComponent component, string key)
            {
                // Only the app-path key gets a special answer: the project path of the control, or
                // the protocol handler's base URL when that path is null. Every other key returns
                // the shared root Node.
                if (key == "SpreadDesigner_AppPath")
                {
                    return (Util.GetProjectPath(Util.GetSpread(_root)) ?? FpDesignProtocolHandler.BaseUrl);
                }
                return _root;
            }

            void IComponentDesignerStateService.SetState(System.ComponentModel.IComponent component, string key, object value)
            {
                // Keys other than "InSheetsEditor" are ignored; that flag is stored under the
                // root, and the control is refreshed with post data only when the flag turns true.
                if (key == "InSheetsEditor")
                {
                    bool inSheetsEditor = Convert.ToBoolean(value);
                    Util.CreateNode(_root, key, inSheetsEditor);
                    if (inSheetsEditor)
                    {
                        // Update the Spread control in sheets editor when the flag was switched to true.
                        Util.UpdateSpread(_root, UpdateFlag.OnlyPostData);
                    }
                }
            }

            #endregion

            #region IComponentChangeService Members

            event ComponentEventHandler IComponentChangeService.ComponentAdded { add { } remove { } }

            event ComponentEventHandler IComponentChangeService.ComponentAdding { add { } remove { } }

            event ComponentChangedEventHandler IComponentChangeService.ComponentChanged
            {
                add { _evList.AddHandler(ComponentChangedKey, value); }
                remove { _evList.RemoveHandler(ComponentChangedKey, value); }
            }

            event ComponentChangingEventHandler IComponentChangeService.ComponentChanging { add { } remove { } }

            event ComponentEventHandler IComponentChangeService.ComponentRemoved { add { } remove { } }

            event ComponentEventHandler IComponentChangeService.ComponentRemoving { add { } remove { } }

            event ComponentRenameEventHandler IComponentChangeService.ComponentRename { add { } remove { } }

            /// <summary>
            /// Counts EnableAjaxCall flips in three states: null, false after the first change and
            /// true after the second.
            /// </summary>
            private bool? _updateTrigger;
            void IComponentChangeService.OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
            {
                var descriptor = member as PropertyFilter.FpDesignPropertyDescriptor;
                // A change made through a redirecting descriptor marks the root "Dirty" whatever
                // the component is.
                if (descriptor != null && descriptor.RedirectTarget)
                {
                    Util.CreateNode(_root, "Dirty", true);
                }

                if (member != null && component is RalraNo && member.Name == "EnableAjaxCall" && (bool)oldValue != (bool)newValue)
                {
                    // Trace: the first real flip moves null to false and does no refresh; the
                    // second moves false to true, and the block below resets it to null and
                    // refreshes, so the control reloads on every second flip.
                    if (!_updateTrigger.HasValue)
                    {
                        _updateTrigger = false;
                    }
                    else if (_updateTrigger == false)
                    {
                        _updateTrigger = true;
                    }
                }

                if (member != null && component is RalraNo)
                {
                    if (member.Name == "EnableAjaxCall")
                    {
                        if ((bool)oldValue != (bool)newValue && _updateTrigger == true)
                        {
                            _updateTrigger = null;
                            // The refresh needs the sheets-editor flag, so it is set to true just
                            // for the call and then set back to false when it was off before.
                            bool inSheetsEditor = Util.GetValue<bool>(_root, "InSheetsEditor");
                            if (!inSheetsEditor)
                            {
                                Util.CreateNode(_root, "InSheetsEditor", true);
                            }
                            Util.UpdateSpread(_root, UpdateFlag.DisablePostData);
                            if (!inSheetsEditor)
                            {
                                Util.CreateNode(_root, "InSheetsEditor", false);
                            }
                        }
                    }
                    else if (member.Name == "Sheets")
                    {
                        // Any Sheets change refreshes the control at once, without post data.
                        Util.UpdateSpread(_root, UpdateFlag.DisablePostData);
                    }
                }
                if (component is TagCloudCellType && member != null && member.Name == "TagCloudItems")
                {
                    var items = ((System.ComponentModel.PropertyDescriptor)member).GetValue(component) as System.Collections.ICollection;
                    // Refreshes only when the changed collection is the same instance recorded in
                    // OnComponentChanging, whether it grew or shrank. Only then are
                    // ComponentChanged subscribers told.
                    if (Object.ReferenceEquals(_changingTagCloudItems, items) && _changingTagCloudItemsCount >= 0)
                    {
                        Util.UpdateSpread(_root, UpdateFlag.DisablePostData);
                        // Subscribers are told only on this tag cloud path; other changes handled
                        // here do not reach ComponentChanged handlers.
                        ComponentChangedEventHandler eh = (ComponentChangedEventHandler)this._evList[ComponentChangedKey];

                        if (eh != null)
                        {
                            eh(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
                        }
                    }
                }
            }

            private System.Collections.ICollection _changingTagCloudItems;
            /// <summary>
            /// Starts at -1, so a change notice with no prior OnComponentChanging call for tag
            /// cloud items never passes the count test.
            /// </summary>
            private int _changingTagCloudItemsCount = -1;
            void IComponentChangeService.OnComponentChanging(object component, MemberDescriptor member)
            {
                if (component is TagCloudCellType && member != null && member.Name == "TagCloudItems")
                {
                    // Records the collection instance and its count before the edit, and
                    // OnComponentChanged compares against them.
                    _changingTagCloudItems = ((System.ComponentModel.PropertyDescriptor)member).GetValue(component) as System.Collections.ICollection;
                    _changingTagCloudItemsCount = _changingTagCloudItems.Count;
                }
            }

            #endregion

            #region IPropertyValueUIService Members

            event EventHandler IPropertyValueUIService.PropertyUIValueItemsChanged { add { } remove { } }

            void IPropertyValueUIService.AddPropertyValueUIHandler(PropertyValueUIHandler newHandler) { }

            void IPropertyValueUIService.RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler) { }

            PropertyValueUIItem[] IPropertyValueUIService.GetPropertyUIValueItems(ITypeDescriptorContext context, System.ComponentModel.PropertyDescriptor propDesc)
            {
                PropertyFilter.FpDesignPropertyDescriptor descriptor = propDesc as PropertyFilter.FpDesignPropertyDescriptor;
                if (descriptor == null)
                {
                    // When the property grid passes some other descriptor, the one registered for
                    // the same property name on the component's type is looked up instead.
                    descriptor = System.ComponentModel.TypeDescriptor.GetProperties(propDesc.ComponentType)[propDesc.Name] as PropertyFilter.FpDesignPropertyDescriptor;
                }
                if (descriptor != null)
                {
                    // Redirecting properties always get the shared lock glyph, even if their
                    // descriptor also has an icon.
                    if (descriptor.RedirectTarget)
                    {
                        return s_valueUI;
                    }

                    System.Drawing.Image img = descriptor.Icon;
                    if (img != null)
                    {
                        // A new array is built per call, pairing the descriptor's own icon with
                        // its tooltip; properties with neither a redirect nor an icon get null and
                        // show no glyph.
                        return new PropertyValueUIItem[] { new PropertyValueUIItem(descriptor.Icon, new PropertyValueUIItemInvokeHandler(Handler), descriptor.Tooltip) };
                    }
                }
                return null;
            }

            void IPropertyValueUIService.NotifyPropertyValueUIItemsChanged() { }

            #endregion

            #region IDesignerHost Members

            void System.ComponentModel.Design.IDesignerHost.Activate()
            {
            }

            event EventHandler System.ComponentModel.Design.IDesignerHost.Activated { add { } remove { } }

            IContainer System.ComponentModel.Design.IDesignerHost.Container
            {
                get { return null; }
            }

            System.ComponentModel.IComponent System.ComponentModel.Design.IDesignerHost.CreateComponent(Type componentClass, string name)
            {
                return null;
            }

            System.ComponentModel.IComponent System.ComponentModel.Design.IDesignerHost.CreateComponent(Type componentClass)
            {
                return null;
            }

            DesignerTransaction System.ComponentModel.Design.IDesignerHost.CreateTransaction(string description)
            {
                return null;
            }

            DesignerTransaction System.ComponentModel.Design.IDesignerHost.CreateTransaction()
            {
                return null;
            }

            event EventHandler System.ComponentModel.Design.IDesignerHost.Deactivated { add { } remove { } }

            void System.ComponentModel.Design.IDesignerHost.DestroyComponent(System.ComponentModel.IComponent component)
            {
            }

            System.ComponentModel.Design.IDesigner System.ComponentModel.Design.IDesignerHost.GetDesigner(System.ComponentModel.IComponent component)
            {
                return null;
            }

            Type System.ComponentModel.Design.IDesignerHost.GetType(string typeName)
            {
                return null;
            }

            bool System.ComponentModel.Design.IDesignerHost.InTransaction
            {
                get { return false; }
            }

            event EventHandler System.ComponentModel.Design.IDesignerHost.LoadComplete { add { } remove { } }

            bool System.ComponentModel.Design.IDesignerHost.Loading
            {
                get { return false; }
            }

            System.ComponentModel.IComponent System.ComponentModel.Design.IDesignerHost.RootComponent
            {
                get
                {
                    // Without a host from Load, the root component and its class name come back
                    // null.
                    if (_host != null)
                    {
                        return _host.RootComponent;
                    }

                    return null;
                }
            }

            string System.ComponentModel.Design.IDesignerHost.RootComponentClassName
            {
                get
                {
                    if (_host != null)
                    {
                        return _host.RootComponentClassName;
                    }
                    return null;
                }
            }

            event DesignerTransactionCloseEventHandler System.ComponentModel.Design.IDesignerHost.TransactionClosed { add { } remove { } }

            event DesignerTransactionCloseEventHandler System.ComponentModel.Design.IDesignerHost.TransactionClosing { add { } remove { } }

            string System.ComponentModel.Design.IDesignerHost.TransactionDescription
            {
                get { return String.Empty; }
            }

            event EventHandler System.ComponentModel.Design.IDesignerHost.TransactionOpened { add { } remove { } }

            event EventHandler System.ComponentModel.Design.IDesignerHost.TransactionOpening { add { } remove { } }

            #endregion

            #region IServiceContainer Members

            void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
            {
            }

            void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
            {
            }

            void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
            {
            }

            void IServiceContainer.AddService(Type serviceType, object serviceInstance)
            {
            }

            void IServiceContainer.RemoveService(Type serviceType, bool promote)
            {
            }

            void IServiceContainer.RemoveService(Type serviceType)
            {
            }

            #endregion

            #region IServiceProvider Members

            object IServiceProvider.GetService(Type serviceType)
            {
                // Any interface or base type this object implements, including object, returns the
                // service itself, so the lookup in the outer GetService and lookups made here
                // agree.
                if (serviceType.IsAssignableFrom(this.GetType()))
                {
                    return this;
                }
                if (_host != null)
                {
                    // Only the web forms builder UI service and types whose assembly-qualified
                    // name contains the namespace text checked here go to the real host; all other
                    // requests get null.
                    if (serviceType == typeof(System.Web.UI.Design.IWebFormsBuilderUIService) || serviceType.AssemblyQualifiedName.Contains("Microsoft.VisualStudio"))
                    {
                        return _host.GetService(serviceType);
                    }
                }
                return null;
            }

            #endregion
        }
    }

    /// <summary>
    /// Carries the result of a client refresh. IsPostBack is true after a client callback, with the
    /// command as Context, and false after a page load, with its URL.
    /// </summary>
    internal class ClientUpdateEventArgs : EventArgs
    {
        private readonly bool _isPostBack;
        private readonly string _context;

        public bool IsPostBack
        {
            get { return _isPostBack; }
        }

        public string Context
        {
            get { return _context; }
        }

        public ClientUpdateEventArgs(bool isPostBack, string context)
        {
            _isPostBack = isPostBack;
            _context = context;
        }
    }
}
