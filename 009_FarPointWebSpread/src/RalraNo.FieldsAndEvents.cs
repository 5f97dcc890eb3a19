using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// The state of the control, its construction, the reading of the client's posted state and
    /// its command events.
    /// </summary>
    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        #region Fields

        /// <summary>
        /// Where the designer serves its scripts.
        /// </summary>
        internal static string FpDesignScriptLocation = "fpdesign:script:";
        /// <summary>
        /// Where images are read from at design time (set by CreateDesignView).
        /// </summary>
        internal static string designUrl;

        private SheetViewCollection sheetViews;
        private NamedStyleCollection namedStyles = new NamedStyleCollection();
        private TabInfo tabInfo;
        private CommandBarInfo commandBarInfo = new CommandBarInfo();
        private PagerInfo pagerInfo = new PagerInfo();
        private HierBarInfo hierBarInfo = new HierBarInfo();
        private TitleInfo title;
        private RalraNoClientEvents clientEvents;
        private PdfExport pdfExporter;
        private ExcelFileOperations excelFile;

        /// <summary>
        /// Browser kind of the request: firefox is set for every browser driven by the script
        /// file, safari as well for the WebKit ones (see IsUpperLevel).
        /// </summary>
        internal bool firefox;
        internal bool safari;

        private Viewport viewport;
        /// <summary>
        /// The client state posted with the request: the changed cells (root/data) and the view
        /// state of the client (active cell, selection, scroll position, sizes).
        /// </summary>
        internal XmlDocument xmlDoc;
        private string cmdID;
        private bool valid = true;
        private Exception cachedException;
        internal SparseMatrix errorMessage;
        private ArrayList dirtyRows;
        private bool deleteNewRow;
        private int scrollTop;
        private int scrollLeft;
        private string activeChildID;
        private string activeSpreadID;
        private RalraNo activeChildSpread;
        private ArrayList childSpreads = new ArrayList();
        private bool hierarchicalView;
        private Hashtable styleBuffer = new Hashtable();
        private Hashtable imgList = new Hashtable();
        private RowEditTemplateContainer rowEditTemplate;
        private ArrayList previewRowTemplates = new ArrayList();
        private object dataSource;
        private string dataMember;
        private bool print;
        private bool inited;
        private bool loadingDataOnly;
        private bool checkHasRendered;
        private bool hasRendered;
        private string _sessionKey;
        private HtmlTextWriter _realWriter;
        internal Page designPage;
        internal string DTEVersion = string.Empty;

        #endregion

        #region Event fields

        private SpreadCommandEventHandler cancelCommand;
        private SpreadCommandEventHandler insertCommand;
        private SpreadCommandEventHandler deleteCommand;
        private SpreadCommandEventHandler editCommand;
        private SpreadCommandEventHandler sortColumnCommand;
        private SpreadCommandEventHandler updateCommand;
        private SpreadCommandEventHandler topRowChanged;
        private SpreadCommandEventHandler activeRowChanged;
        private SpreadCommandEventHandler buttonCommand;
        private CreateButtonEventHandler createButton;
        private CreateChildViewEventHandler childViewCreated;
        private SpreadCommandEventHandler cellClick;
        private SpreadCommandEventHandler rowHeaderClick;
        private SpreadCommandEventHandler columnHeaderClick;
        private SpreadCommandEventHandler errorCommand;
        private EventHandler activeSheetChanged;
        private SheetViewStateEventHandler saveOrLoadSheetState;
        private AggregateEventHandler aggregate;
        private GroupingEventHandler grouping;
        private EventHandler grouped;
        private FetchGroupTextEventHandler fetchGroupText;
        private EventHandler<PrintEventArgs> printHandler;
        private PrintBackgroundEventHandler PrintBackgroundHandler;
        private PrintAbortEventHandler PrintAbortHandler;
        private PrintExternalImageEventHandler PrintExternalImageHandler;

        #endregion

        /// <summary>
        /// A control with no sheets; the sheets come from the page markup or are added in code.
        /// </summary>
        public RalraNo()
        {
            sheetViews = new SheetViewCollection(this);
            tabInfo = new TabInfo(this);
            namedStyles.Changed += new NamedStyleCollectionEventHandler(OnNamedStylesChanged);
        }

        /// <summary>
        /// A control with the given number of empty sheets, as the designer makes its working copies.
        /// </summary>
        public RalraNo(int sheetCount) : this()
        {
            Sheets.Count = sheetCount;
        }

        #region Post data

        /// <summary>
        /// Reads the client state posted in the control's "data" field into xmlDoc and applies
        /// the view part of it (sizes, selection, active cell, scroll position). The changed cells
        /// stay in xmlDoc until a command (or SaveChanges) writes them to the sheet.
        /// </summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (InWebBasedDesigner && DisablePostData)
                return false;
            IsUpperLevel();
            // The client posts the XML URL-encoded, so no markup reaches the request validation.
            string data = postCollection[UniqueID + IdSeparator + "data"];
            if (data == null || data.Length == 0)
                return false;
            data = System.Web.HttpUtility.UrlDecode(data);
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(data);
                if (doc.DocumentElement.SelectSingleNode("//data") == null)
                    doc.DocumentElement.AppendChild(doc.CreateElement("data"));
                xmlDoc = doc;
            }
            catch (XmlException)
            {
                xmlDoc = null;
                return false;
            }
            // The posted edits are checked by a viewport before the control is rendered again.
            if (viewport == null)
                viewport = new Viewport(this, false);
            UpdateView();
            return false;
        }

        /// <summary>
        /// Runs the command posted to the control (stored by RaisePostBackEvent) once every
        /// postback event has been raised.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null)
            {
                Page.PreLoad += new EventHandler(OnPagePreLoad);
                Page.LoadComplete += new EventHandler(OnPageLoadComplete);
            }
        }

        /// <summary>
        /// On the first request the sheets named to a data source control (DataSourceID) are bound
        /// to it before the page's Load, when every control of the page exists; on a postback the
        /// view state does the same.
        /// </summary>
        private void OnPagePreLoad(object sender, EventArgs e)
        {
            if (Page.IsPostBack)
                return;
            foreach (SheetView sheet in Sheets)
            {
                if (string.IsNullOrEmpty(sheet.DataSourceID))
                    continue;
                IDataSource ds = FindControl(this, sheet.DataSourceID) as IDataSource;
                if (ds == null)
                    continue;
                IDataSourceSupport support = sheet.DataModel as IDataSourceSupport;
                ConfigureDynamicData(ds);
                if (support == null && sheet.DataModel is IGroupSupport)
                    support = ((IGroupSupport)sheet.DataModel).TargetModel as IDataSourceSupport;
                if (support != null)
                {
                    MethodInfo mi = support.GetType().GetMethod("GetPagingSupport", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                    if (mi != null)
                        mi.Invoke(support, new object[0]);
                    support.DataSource = ds;
                }
            }
        }

        private void OnPageLoadComplete(object sender, EventArgs e)
        {
            if (cmdID != null)
            {
                string id = cmdID;
                cmdID = null;
                ProcessEvent(id);
                cmdID = id;
            }
        }

        /// <summary>
        /// Writes the changes the client posted into the sheet, raising UpdateCommand and
        /// InsertCommand for the changed and added rows, as an update command would.
        /// </summary>
        public void SaveChanges()
        {
            if (ActiveSheetView == null)
                return;
            OnUpdate(-1);
            if (IsValid)
                ClearXMLData();
        }

        #endregion

        #region Load on demand

        internal bool AllowLoadOnDemand
        {
            get { return ActiveSheetView != null && ActiveSheetView.AllowLoadOnDemand; }
        }

        internal bool IncrementLoad
        {
            get { return ActiveSheetView != null && ActiveSheetView.IncrementLoad; }
            set
            {
                if (ActiveSheetView != null)
                    ActiveSheetView.IncrementLoad = value;
            }
        }

        internal int LastLoadedRow
        {
            get { return ActiveSheetView == null ? 0 : ActiveSheetView.LastLoadedRow; }
            set
            {
                if (ActiveSheetView != null)
                    ActiveSheetView.LastLoadedRow = value;
            }
        }

        internal int LoadInitRowCount
        {
            get { return ActiveSheetView == null ? 0 : ActiveSheetView.LoadInitRowCount; }
        }

        internal int LoadRowIncrement
        {
            get { return ActiveSheetView == null ? 0 : ActiveSheetView.LoadRowIncrement; }
        }

        #endregion

        #region Sheets sharing calculations

        /// <summary>
        /// The first sheet whose data model is a DefaultSheetDataModel.
        /// </summary>
        internal static DefaultSheetDataModel FindDefaultSheetDataModel(SheetViewCollection sheets)
        {
            foreach (SheetView sheet in sheets)
            {
                if (sheet != null && sheet.DataModel is DefaultSheetDataModel)
                    return (DefaultSheetDataModel)sheet.DataModel;
            }
            return null;
        }

        /// <summary>
        /// Lets the model calculate with the calculation controller of shared, so references
        /// between the sheets resolve.
        /// </summary>
        internal static void ShareCalculations(DefaultSheetDataModel shared, ISheetDataModel model)
        {
            DefaultSheetDataModel d = model as DefaultSheetDataModel;
            if (d != null && d != shared && d.CalcController != shared.CalcController)
                d.ShareCalculations(shared);
        }

        internal static void UnshareCalculations(ISheetDataModel model)
        {
            DefaultSheetDataModel d = model as DefaultSheetDataModel;
            if (d != null)
                d.UnshareCalculations();
        }

        /// <summary>
        /// Parses the formulas the sheets loaded as text, once all sheets are there.
        /// </summary>
        internal void LoadFormulas(bool recalculate)
        {
            foreach (SheetView sheet in sheetViews)
            {
                DefaultSheetDataModel d = sheet == null ? null : sheet.DataModel as DefaultSheetDataModel;
                if (d != null)
                    d.LoadFormulas(recalculate);
            }
        }

        #endregion

        /// <summary>
        /// The version of the control, which names the folder of its client files.
        /// </summary>
        internal string GetAssemblyVersion()
        {
            return typeof(RalraNo).Assembly.GetName().Version.ToString();
        }

        #region Events

        [Category("Action"), FpDescription("RalraNo.UpdateCommand")]
        public event SpreadCommandEventHandler UpdateCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { updateCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { updateCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.InsertCommand")]
        public event SpreadCommandEventHandler InsertCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { insertCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { insertCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.DeleteCommand")]
        public event SpreadCommandEventHandler DeleteCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { deleteCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { deleteCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.CancelCommand")]
        public event SpreadCommandEventHandler CancelCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cancelCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cancelCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.EditCommand")]
        public event SpreadCommandEventHandler EditCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { editCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { editCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.SortColumnCommand")]
        public event SpreadCommandEventHandler SortColumnCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { sortColumnCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { sortColumnCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.ButtonCommand")]
        public event SpreadCommandEventHandler ButtonCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { buttonCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { buttonCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.ErrorCommand")]
        public event SpreadCommandEventHandler ErrorCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { errorCommand += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { errorCommand -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.CreateButton")]
        public event CreateButtonEventHandler CreateButton
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { createButton += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { createButton -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.TopRowChanged")]
        public event SpreadCommandEventHandler TopRowChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { topRowChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { topRowChanged -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.ActiveRowChanged")]
        public event SpreadCommandEventHandler ActiveRowChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { activeRowChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { activeRowChanged -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.CellClick")]
        public event SpreadCommandEventHandler CellClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { cellClick += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { cellClick -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.RowHeaderClick")]
        public event SpreadCommandEventHandler RowHeaderClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { rowHeaderClick += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { rowHeaderClick -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.ColumnHeaderClick")]
        public event SpreadCommandEventHandler ColumnHeaderClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { columnHeaderClick += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { columnHeaderClick -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.ChildViewCreated")]
        public event CreateChildViewEventHandler ChildViewCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { childViewCreated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { childViewCreated -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.ActiveSheetChanged")]
        public event EventHandler ActiveSheetChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { activeSheetChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { activeSheetChanged -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.SaveOrLoadSheetState")]
        public event SheetViewStateEventHandler SaveOrLoadSheetState
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { saveOrLoadSheetState += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { saveOrLoadSheetState -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.Grouping")]
        public event GroupingEventHandler Grouping
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { grouping += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { grouping -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.Grouped")]
        public event EventHandler Grouped
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { grouped += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { grouped -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.FetchGroupText")]
        public event FetchGroupTextEventHandler FetchGroupText
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { fetchGroupText += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { fetchGroupText -= value; }
        }

        [Category("Action"), FpDescription("RalraNo.Print")]
        public event EventHandler<PrintEventArgs> Print
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { printHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { printHandler -= value; }
        }

        internal void FireGroupingEvent(GroupingEventArgs e)
        {
            if (grouping != null)
                grouping(this, e);
        }

        internal void FireGroupedEvent(EventArgs e)
        {
            if (grouped != null)
                grouped(this, e);
        }

        internal void FireFetchGroupTextEvent(FetchGroupTextEventArgs e)
        {
            if (fetchGroupText != null)
                fetchGroupText(this, e);
        }

        internal void FirePrintEvent(PrintEventArgs e)
        {
            if (printHandler != null)
                printHandler(this, e);
        }

        #endregion
    
        /// <summary>
        /// Finds the control with the given ID from control outwards: in each naming container
        /// around it in turn, and last in the page.
        /// </summary>
        internal static Control FindControl(Control control, string id)
        {
            if (control == null || string.IsNullOrEmpty(id))
                return null;
            Control found = null;
            Control container = control;
            while (found == null && container != null && container != control.Page)
            {
                container = container.NamingContainer;
                if (container != null)
                    found = container.FindControl(id);
            }
            if (found == null && control.Page != null)
                found = control.Page.FindControl(id);
            return found;
        }

        /// <summary>
        /// The URL of a client file (such as "img/chm.png"): the embedded web resource when the
        /// client files load from the assembly, else the file under the client folder of this
        /// version.
        /// </summary>
        internal static string GetUsefullImgUrl(RalraNo spread, string path)
        {
            if (spread != null && spread.Page != null && spread.LoadFromDll(spread.Page))
                return spread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread." + path.Replace('/', '.'));
            string version = spread != null ? spread.GetAssemblyVersion() : GetVersion();
            return GetFpClientLocation() + "/ralrano/" + version + "/" + path;
        }

        /// <summary>
        /// A dynamic data source reports its validation errors through its Exception event; they
        /// are passed on to the ErrorCommand handlers.
        /// </summary>
        private void ConfigureDynamicData(IDataSource ds)
        {
            System.Web.DynamicData.IDynamicDataSource dynamic = ds as System.Web.DynamicData.IDynamicDataSource;
            if (dynamic == null || dynamicSources.Contains(dynamic))
                return;
            dynamicSources.Add(dynamic);
            dynamic.Exception += delegate(object sender, System.Web.DynamicData.DynamicValidatorEventArgs e)
            {
                RalraNo topSpread = GetTopSpread();
                if (e.Exception != null && topSpread.errorCommand != null)
                    topSpread.errorCommand(topSpread, new SpreadCommandEventArgs(ActiveSheetView, "DataSourceFailed", e.Exception.Message));
            };
        }

        private ArrayList dynamicSources = new ArrayList();

        /// <summary>
        /// The client asks for the next rows of a load-on-demand sheet: the next batch is
        /// measured from the last loaded row when the page state is saved.
        /// </summary>
        protected void OnLoadOnDemand()
        {
            if (AllowLoadOnDemand)
                IncrementLoad = true;
        }
}
}
