/*
 * Saves and restores the spread control's state across postbacks and reloads it from XML or Excel
 * files. SaveViewState packs the control state into one object array. The layout is base state,
 * sheet count, tab, command bar, hierarchy bar, pager and named styles in slots 0 to 6, then one
 * SheetState per sheet, then the child-spread tree, images, client events and title info.
 * LoadViewState reads that same layout back. When SaveViewStateToSession is on, the array is
 * serialized into Session and only its key goes into view state. Helpers track load-on-demand
 * rows, rebuild nested child spreads, collect extender script URLs as JSON, build a wait panel and
 * reset properties before a file is opened.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Drawing;
using System.Drawing.Design;
using System.Security;
using System.Security.Permissions;
using System.Collections;
using System.IO;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Web.UI.Design;
using System.Runtime.InteropServices;
using System.Web.UI.HtmlControls;
using System.ComponentModel.Design;
using System.Collections.Generic;

using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    public partial class RalraNo: WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer,
        ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        /// <summary>
        /// Render callback that writes this control to _realWriter and then renders the container's
        /// children again with their output discarded. That second pass runs only when event
        /// validation is on, so the children still execute their render code, where ASP.NET event
        /// validation registrations are made. The writer passed in must wrap a ParserStringWriter,
        /// whose ParseWrites flag is off for the whole method.
        /// </summary>
        private void RenderFormCallback(HtmlTextWriter writer, Control containerControl)
        {
            ParserStringWriter s = writer.InnerWriter as ParserStringWriter;
            // Switched back on at the end of the method, so parsing is suspended only while this
            // callback writes.
            s.ParseWrites = false;


            if (_realWriter != null)
            {
                this.RenderControl(_realWriter);
            }

            if (Page.EnableEventValidation)
            {
                // Stays true only while the discarded render pass below runs, and is cleared once
                // it finishes.
                checkHasRendered = true;
                // Flushing before the filter is swapped sends output that is already buffered
                // through the existing filter and not the suppressed one.
                Page.Response.Flush();
                // The current response filter is wrapped with writes switched off while the
                // children render, and writes are switched back on in the finally block.
                NullStream nullStream = new NullStream(Page.Response.Filter);
                nullStream.AllowWrites = false;
                try
                {
                    Page.Response.Filter = nullStream;
                    // TextWriter.Null drops everything written to it, so the children's markup
                    // goes nowhere.
                    HtmlTextWriter w = new HtmlTextWriter(TextWriter.Null);
                    foreach (Control c in containerControl.Controls)
                    {
                        c.RenderControl(w);
                    }
                }
                finally
                {
                    // A second flush, while writes are still off, pushes out whatever the children
                    // rendered before the filter accepts output again.
                    Page.Response.Flush();
                    nullStream.AllowWrites = true;
                }
                checkHasRendered = false;
            }

            s.ParseWrites = true;
        }

        /// <summary>
        /// Builds a JSON object that lists, for each ASP.NET AJAX extender type aimed at controls
        /// inside this spread, the script URLs that extender needs. It uses reflection into
        /// non-public ScriptManager members found through Page.Items. The result has the shape
        /// {"extenderScripts":{"Type.FullName":["url1","url2"]}}. With no ScriptManager entry, or
        /// no matching extenders, the result is {"extenderScripts":{}}.
        /// </summary>
        private string GetExtendersJSON()
        {
            Dictionary<Type, List<string>> injectedScriptsDictionary = new Dictionary<Type, List<string>>();

            foreach (DictionaryEntry entry in Page.Items)
            {
                Type key = entry.Key as Type;
                // The type is matched by its full name, so the code needs no compile-time
                // reference to the ScriptManager type.
                if (key != null && key.FullName == "System.Web.UI.ScriptManager")
                {
                    object scriptControlManager = key.GetProperty("ScriptControlManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(entry.Value, null);
                    IEnumerable keyedCollection = scriptControlManager.GetType().GetProperty("ExtenderControls", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scriptControlManager, null) as IEnumerable;

                    // Each item is a key/value pair: Key is the extender instance and Value is the
                    // list of controls it targets.
                    foreach (object keyedItem in keyedCollection)
                    {
                        IList controlCollection = keyedItem.GetType().GetProperty("Value").GetValue(keyedItem, null) as IList;
                        bool foundControl = false;
                        foreach (Control ctrl in controlCollection)
                        {
                            // Only targets nested under this control count. With ClientID "Grid1",
                            // "Grid1_c1" matches, but "Grid10" does not, because of the required
                            // underscore.
                            if (ctrl.ClientID.StartsWith(this.ClientID + "_"))
                            {
                                foundControl = true;
                                break;
                            }
                        }
                        if (!foundControl)
                            continue;

                        object manager = keyedItem.GetType().GetProperty("Key").GetValue(keyedItem, null);
                        IEnumerable references = manager.GetType().GetMethod("GetScriptReferences", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null) as IEnumerable;
                        foreach (object reference in references)
                        {
                            string assemblyName = reference.GetType().GetProperty("Assembly").GetValue(reference, null) as string;
                            string name = reference.GetType().GetProperty("Name").GetValue(reference, null) as string;
                            string path = reference.GetType().GetProperty("Path").GetValue(reference, null) as string;
                            // A reference that names an embedded resource gets its URL from
                            // ScriptManager's resource URL method, using the extender type's
                            // assembly. Other references keep their Path.
                            if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(name))
                            {
                                path = key.GetMethod("GetScriptResourceUrl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(entry.Value, new object[] { name, manager.GetType().Assembly }) as string;
                            }

                            List<string> typeScripts;
                            // Scripts are grouped by the extender's runtime type, so several
                            // instances of the same extender share one list.
                            if (!injectedScriptsDictionary.TryGetValue(manager.GetType(), out typeScripts))
                            {
                                typeScripts = new List<string>();
                                injectedScriptsDictionary.Add(manager.GetType(), typeScripts);
                            }
                            // Duplicate paths are dropped, and the first-seen order is kept.
                            if (!typeScripts.Contains(path))
                            {
                                typeScripts.Add(path);
                            }
                        }
                    }
                }
            }

            StringBuilder json = new StringBuilder();
            json.Append("{\"extenderScripts\":{");
            int keyTypeIndex = 0;
            foreach (KeyValuePair<Type, List<string>> kvp in injectedScriptsDictionary)
            {
                // keyTypeIndex++ == 0 tests the old value, so a comma goes before every entry
                // after the first. The same pattern separates the script strings inside each
                // array.
                json.AppendFormat("{0}\"{1}\":[", keyTypeIndex++ == 0 ? "" : ",", kvp.Key.FullName);
                int typeScriptIndex = 0;
                foreach (string script in kvp.Value)
                {
                    json.AppendFormat("{0}\"{1}\"", typeScriptIndex++ == 0 ? "" : ",", script);
                }
                json.Append("]");
            }
            json.Append("}}");
            return json.ToString();
        }

        /// <summary>
        /// Adds a hidden "waitmsg" panel to this control's children. The panel is 120x25 pixels,
        /// absolutely positioned and light yellow, and holds a spinner image followed by the
        /// localized "waitMsg" text. It starts with display:none. Nothing is added at design time.
        /// </summary>
        private void CreateWaitMessage()
        {
            if (this.Site != null && this.Site.DesignMode)
            {
                return;
            }
            SSPanel panel = new SSPanel();
            panel.ID = "waitmsg";
            panel.Attributes.CssStyle.Add("border", "1px solid darkblue");
            panel.Attributes.CssStyle.Add("position", "absolute");
            panel.Width = Unit.Pixel(120);
            panel.Height = Unit.Pixel(25);
            panel.BackColor = Color.LightYellow;
            panel.Attributes.CssStyle.Add("display", "none");
            string url = String.Empty;
            // When LoadFromDll returns true, the spinner comes from the assembly's embedded web
            // resource. Otherwise it comes from a versioned folder under the client-files
            // location, passed through ResolveUrl so an app-relative path becomes a URL the
            // browser can use.
            bool fileInstall = LoadFromDll(Page);
            if (fileInstall)
            {
                url = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.spinner.gif");
            }
            else
            {
                string assemblyVersion = GetAssemblyVersion();
                url = GetFpClientLocation() + "/ralrano/" + assemblyVersion + "/img/spinner.gif";
                url = ResolveUrl(url);
            }

            string waitMsg = spreadRes.GetString("waitMsg");

            string html = "&nbsp;&nbsp;<img vspace=5 align=absmiddle src='" + url + "'/>&nbsp;&nbsp;" + waitMsg;
            LiteralControl text = new LiteralControl(html);
            panel.Controls.Add(text);
            Controls.Add(panel);
        }

        /// <summary>
        /// Reverses SaveViewState. savedState is either the session key string or the object array
        /// itself. Slots are read in the same order they were written: 0 to 6 fixed, then one per
        /// sheet from slot 7, then five trailing slots starting at 7 + sheet count. If the session
        /// no longer holds the stream, or it does not deserialize to an array, the method returns
        /// at once. That early return also skips the LoadInfo form read at the end.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] states = null;

                if (savedState is string)
                {
                    // The key is kept so the next SaveViewState writes back to the same session
                    // entry instead of creating a new one.
                    _sessionKey = savedState as string;
                    MemoryStream ms;
                    ms = Page.Session[_sessionKey] as MemoryStream;
                    if (ms == null)
                        return;


                    // The stream was stored right after Serialize, with its position at the end,
                    // so it has to be rewound before Deserialize can read it.
                    ms.Position = 0;
                    if (ms != null)
                    {
                        ObjectStateFormatter formatter;
                        formatter = new ObjectStateFormatter();
                        states = formatter.Deserialize(ms) as object[];
                    }

                    if (states == null)
                        return;


                }
                else
                    states = savedState as object[];

                if (states[0] != null)
                    base.LoadViewState(states[0]);

                int tabCount = 0;

                if (states[1] != null)
                    tabCount = (int)states[1];
                if (states[2] != null)
                    Tab.SetObjectData((Hashtable)states[2]);
                if (states[3] != null)
                    CommandBar.SetObjectData((Hashtable)states[3]);
                if (states[4] != null)
                    HierBar.SetObjectData((Hashtable)states[4]);
                if (states[5] != null)
                    Pager.SetObjectData((Hashtable)states[5]);
                // Slot 6 holds either XML or the collection itself, depending on which form
                // SaveViewState chose through CanSerializeXml. When it is null, the current named
                // styles are left as they are.
                if (states[6] is string)
                    Serializer.SetObjectXml(NamedStyles, (string)states[6], "NamedStyles");
                else if (states[6] is NamedStyleCollection)
                    namedStyles = (NamedStyleCollection)states[6];


                // The sheet collection is sized first, so indexes 0 to tabCount-1 exist before
                // each slot is applied.
                Sheets.Count = tabCount;

                for (int i = 0; i < tabCount; i++)
                {
                    if (states[i + 7] != null)
                    {
                        SheetState sheetState = (SheetState)states[i + 7];

                        // The sheet is recreated by type name when no sheet exists at this index,
                        // or when its type came from another assembly. An empty assembly name
                        // means this control's own assembly. The old sheet's DesignString is
                        // carried over to the new instance.
                        if (Sheets[i] == null || (sheetState.assembly != null && sheetState.assembly.Length > 0))
                        {
                            Assembly asm = null;

                            if (sheetState.assembly == null || sheetState.assembly.Length == 0)
                            {
                                asm = this.GetType().Assembly;
                            }
                            else
                            {
                                asm = Assembly.Load(sheetState.assembly);
                            }

                            SheetView sheetView = (SheetView)asm.CreateInstance(sheetState.sheet);
                            if (Sheets[i] != null)
                                sheetView.DesignString = Sheets[i].DesignString;
                            Sheets[i] = sheetView;
                        }

                        // Built with false here and with true in SaveViewState. The
                        // saveOrLoadSheetState handler runs only when session storage is off, and
                        // it can set Handled to replace the built-in load.
                        SheetViewStateEventArgs e = new SheetViewStateEventArgs(Sheets[i], i, false);

                        if (!SaveViewStateToSession)
                        {
                            if (saveOrLoadSheetState != null)
                                saveOrLoadSheetState(this, e);
                        }

                        if (e.Handled == false)
                        {
                            if (sheetState.state != null)
                            {
                                // Sheets were saved with their shared named styles detached.
                                // Clearing them before loading keeps them detached until the
                                // shared collection is reattached after formulas load.
                                if (Sheets[i].NamedStyles != null)
                                    Sheets[i].NamedStyles = null;
                                Sheets[i].LoadViewState(sheetState.state);
                            }
                        }

                        // On postback, a sheet with a DataSourceID is rebound to that data source
                        // control. If its data model does not support data sources directly, the
                        // grouped model's TargetModel is used. The non-public GetPagingSupport is
                        // invoked, when present, before DataSource is assigned.
                        if (Page.IsPostBack)
                        {
                            string id = Sheets[i].DataSourceID;
                            if (!string.IsNullOrEmpty(id))
                            {
                                IDataSource ds = FindControl(this, id) as IDataSource;
                                if (ds != null)
                                {
                                    IDataSourceSupport support = Sheets[i].DataModel as IDataSourceSupport;
                                    ConfigureDynamicData(ds);
                                    if (support == null)
                                    {
                                        IGroupSupport gs = (Sheets[i].DataModel as IGroupSupport);
                                        if (gs != null)
                                        {
                                            support = gs.TargetModel as IDataSourceSupport;
                                        }
                                    }
                                    if (support != null)
                                    {
                                        MethodInfo mi = support.GetType().GetMethod("GetPagingSupport",
                                            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                                        if (mi != null)
                                        {
                                            mi.Invoke(support, new object[0]);
                                        }
                                        support.DataSource = ds;
                                    }
                                }
                            }
                        }
                    }
                }

                // Formulas are loaded only after every sheet has its state back.
                LoadFormulas(false);

                // Reverses the detachment done in SaveViewState: any sheet without styles of its
                // own gets the control-level collection again.
                foreach (SheetView sheetView in sheetViews)
                {
                    if (sheetView.NamedStyles == null || sheetView.NamedStyles.Count == 0)
                    {
                        sheetView.NamedStyles = namedStyles;
                    }
                    // Reapplies saved column filters. Each filtered model column is mapped to its
                    // view column before AutoFilterColumn runs. For example, model column 3 shown
                    // at view position 1 is filtered through AutoFilterColumn(1, filter). Filters
                    // are reapplied only when the sheet has rows and columns, but the filter's
                    // event handlers are wired up either way.
                    if (sheetView.RowFilter != null)
                    {
                        if (sheetView.RowCount > 0 && sheetView.ColumnCount > 0)
                        {
                            int[] cols = sheetView.RowFilter.GetFilteredColumnIndexes();
                            sheetView.GetStyleInfo(0, 0);
                            // A child sheet's data model is linked to its parent sheet's data
                            // model before filtering, when both support child models.
                            if (sheetView.Parent != null
                            && sheetView.Parent.DataModel is IChildModelSupport
                            && sheetView.DataModel is IChildModelSupport)
                            {
                                (sheetView.DataModel as IChildModelSupport).Parent = sheetView.Parent.DataModel as IChildModelSupport;
                            }
                            for (int i = 0; i < cols.Length; i++)
                            {
                                int viewidx = sheetView.GetViewColumnFromModelColumn(cols[i]);
                                string filter = sheetView.RowFilter.GetColumnFilterBy(cols[i]);
                                sheetView.AutoFilterColumn(viewidx, filter);
                            }
                        }
                        sheetView.RowFilter.SetupEventHandlers();
                    }
                }


                // The trailing slots are offset by the sheet count. With 2 sheets they are 9
                // (child spreads), 10 (images), 11 (client events), 12 (default-title flag) and 13
                // (title info). Slot 12 is unboxed without a null check.
                if (states[tabCount + 7] != null)
                {
                    ArrayList list = (ArrayList)states[tabCount + 7];
                    LoadChildSpread(list);
                }
                if (states[tabCount + 8] is Hashtable)
                    imgList = (Hashtable)states[tabCount + 8];
                if (states[tabCount + 9] != null)
                    this.ClientEvents.SetObjectData((Hashtable)states[tabCount + 9]);

                bool defaultTitleInfo = (bool)states[tabCount + 10];
                if (states[tabCount + 11] != null)
                    TitleInfo.SetObjectData((Hashtable)states[tabCount + 11]);
                // When the saved flag says the default title style was in use, that style is
                // applied again rather than read from the saved data.
                if (defaultTitleInfo)
                    SetDefaultTitleInfoStyle(TitleInfo);
            }

            // Outside hierarchical view, if the active sheet reported by ActiveSheetView differs
            // from the sheet at ActiveSheetViewIndex, OnChildViewCreated is raised for it.
            if (savedState != null && HierarchicalView == false)
            {
                if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < Sheets.Count)
                {
                    if (Sheets[ActiveSheetViewIndex] != ActiveSheetView)
                    {
                        if (ActiveSheetView != null)
                        {
                            OnChildViewCreated(ActiveSheetView);
                        }
                    }
                }
            }

            // Reads the last loaded row posted back from the LoadInfo field. A value that fails to
            // parse is ignored, and LastLoadedRow keeps its value.
            string backID = this.ClientID + IdSeparator + "LoadInfo";
            string strLen = this.Page.Request.Form[backID];
            try
            {
                if (strLen != null)
                    LastLoadedRow = int.Parse(strLen);
            }
            catch { }
        }

        /// <summary>
        /// Returns the index just past the row where `count` visible rows, counted from `start`,
        /// have been reached. For example, start 0 and count 3 with row 1 hidden counts rows 0, 2
        /// and 3, stops at i = 3 and returns 4. If the visible rows run out first, it returns
        /// RowCount + 1, which SaveViewState clamps. With no active sheet it returns 0.
        /// </summary>
        int GetLastRowIndex(int start, int count)
        {
            SheetView sheet = ActiveSheetView;
            if (sheet == null)
                return 0;
            int i = start;
            int len = 0;
            for (i = start; i < sheet.RowCount; i++)
            {
                if (sheet.GetRowVisible(i))
                    len++;
                if (len == count)
                    break;
            }
            return i + 1;
        }


        [DefaultValue(true)]
        [FpDescription("RalraNo.SaveViewStateToSession")]
        public bool SaveViewStateToSession
        {
            get
            {
                // An unset value reads as true, matching the DefaultValue attribute.
                return (ViewState["SaveViewStateToSession"] == null || (bool)ViewState["SaveViewStateToSession"]);
            }
            set
            {
                ViewState["SaveViewStateToSession"] = value;
            }
        }

        /// <summary>
        /// Builds the state array that LoadViewState reads back, with sheetCount + 12 slots. It
        /// returns the session key instead when session storage is on and the session is enabled.
        /// When printing, nothing is saved.
        /// </summary>
        protected override object SaveViewState()
        {
            if (print)
                return null;
            // Load on demand: the first save (LastLoadedRow 0) counts LoadInitRowCount visible
            // rows from the top row. Outside Firefox, the count starts below the frozen rows.
            // Later saves with IncrementLoad add LoadRowIncrement visible rows. For example, 40
            // rows loaded with an increment of 20, all visible, becomes GetLastRowIndex(40, 20) =
            // 60, then clamped to RowCount.
            if (AllowLoadOnDemand)
            {
                SheetView sheet = ActiveSheetView;
                if (sheet != null)
                {
                    int lastRow = this.LastLoadedRow;
                    if (lastRow == 0)
                    {
                        if (firefox)
                            lastRow = GetLastRowIndex(sheet.TopRow, LoadInitRowCount);
                        else
                            lastRow = GetLastRowIndex(Math.Max(sheet.TopRow, ActiveSheetView.FrozenRowCount), LoadInitRowCount);
                    }
                    else if (IncrementLoad)
                    {
                        lastRow = GetLastRowIndex(lastRow, LoadRowIncrement);
                    }
                    LastLoadedRow = Math.Min(ActiveSheetView.RowCount, lastRow);
                    // The hidden LoadInfo input is created only when none exists yet, and it
                    // carries the row count to the client.
                    Control c = FindControl("LoadInfo");
                    if (c == null)
                    {
                        HtmlInputHidden hidden = new HtmlInputHidden();
                        hidden.ID = "LoadInfo";
                        hidden.Value = LastLoadedRow + "";
                        Controls.Add(hidden);
                    }
                }
            }

            object obj = base.SaveViewState();
            NamedStyleCollection styles = NamedStyles;
            int sheetCount = Sheets.Count;
            // Seven leading slots, one per sheet, and five trailing slots (child spreads, images,
            // client events, default-title flag, title info).
            object[] states = new object[sheetCount + 12];
            states[0] = obj;
            states[1] = sheetCount;
            states[2] = Tab.GetObjectData();
            states[3] = CommandBar.GetObjectData();
            states[4] = HierBar.GetObjectData();
            states[5] = Pager.GetObjectData();
            // Slot 6 stays null when there are no named styles. XML is preferred when the
            // collection can produce it, and the collection object itself is stored otherwise.
            if (styles.Count > 0)
            {
                if (styles.CanSerializeXml)
                {
                    states[6] = Serializer.GetObjectXml(NamedStyles, "NamedStyles");
                }
                else
                {
                    states[6] = NamedStyles;
                }
            }
            // Sheets that share the control-level styles, or have an empty collection, are
            // detached from them while their states are saved. They get the styles back after the
            // child spreads are saved.
            foreach (SheetView sheetView in sheetViews)
            {
                if (sheetView != null)
                {
                    if (sheetView.NamedStyles == styles || (sheetView.NamedStyles != null && sheetView.NamedStyles.Count == 0))
                    {
                        sheetView.NamedStyles = null;
                    }
                }
            }


            for (int i = 0; i < sheetCount; i++)
            {
                SheetState sheetState = new SheetState();
                // The assembly name is recorded only for sheet types defined outside this
                // control's assembly. LoadViewState treats an empty name as this assembly.
                if (Sheets[i].GetType().Assembly != this.GetType().Assembly)
                {
                    sheetState.assembly = Sheets[i].GetType().Assembly.FullName;
                }
                sheetState.sheet = Sheets[i].GetType().FullName;

                SheetViewStateEventArgs se = new SheetViewStateEventArgs(Sheets[i], i, true);

                // The custom save event is raised only when session storage is off. A handler that
                // sets Handled leaves this slot's state null.
                if (!SaveViewStateToSession)
                {
                    if (saveOrLoadSheetState != null)
                    {
                        saveOrLoadSheetState(this, se);
                    }
                }

                if (se.Handled == false)
                    sheetState.state = Sheets[i].SaveViewState();
                states[i + 7] = sheetState;
            }

            states[sheetCount + 7] = SaveChildSpread();

            foreach (SheetView sheetView in sheetViews)
            {
                if (sheetView.NamedStyles == null || sheetView.NamedStyles.Count == 0)
                {
                    sheetView.NamedStyles = styles;
                }
            }


            states[sheetCount + 8] = imgList;
            if (clientEvents != null)
                states[sheetCount + 9] = clientEvents.GetObjectData();
            bool useDefaultTitleInfo = IsDefaultTitleInfoStyle(TitleInfo);
            states[sheetCount + 10] = useDefaultTitleInfo;
            states[sheetCount + 11] = TitleInfo.GetObjectData(useDefaultTitleInfo);

            // The whole array goes into Session as an ObjectStateFormatter stream under a key made
            // of "ralranostate:" and a new GUID. The key is created once and then reused,
            // including the one restored by LoadViewState. If session state is off, the array is
            // returned for normal view state.
            if (SaveViewStateToSession == true && Page.Session.Mode != SessionStateMode.Off)
            {
                if (_sessionKey == null || _sessionKey.Length <= 0)
                    _sessionKey = "ralranostate:" + Guid.NewGuid().ToString();

                MemoryStream ms = new MemoryStream();
                ObjectStateFormatter formatter = new ObjectStateFormatter();
                formatter.Serialize(ms, states);
                Page.Session[_sessionKey] = ms;
                return _sessionKey;
            }
            else
            {
                return states;
            }
        }

        /// <summary>
        /// Produces a nested list: element 0 is the hierarchical-view flag, followed by triples of
        /// child ID, IsNewRow and that child's own nested list. A child ID such as "12_3" means
        /// model row 12 and column 3. The row is converted to a view row and the child view is
        /// looked up there. The child is kept only if its active sheet is still that same view
        /// object.
        /// </summary>
        object SaveChildSpread()
        {
            ArrayList list = new ArrayList();
            list.Add(HierarchicalView);
            if (ActiveSheetView != null)
            {
                for (int i = 0; i < childSpreads.Count; i++)
                {
                    RalraNo spread = (RalraNo)childSpreads[i];
                    string[] ss = spread.ID.Split('_');
                    int rindex = int.Parse(ss[0]);
                    int cindex = int.Parse(ss[1]);
                    rindex = ActiveSheetView.GetViewRowFromModelRow(rindex);
                    var cview = ActiveSheetView.FindChildView(rindex, cindex);
                    if (spread.ActiveSheetView == cview)
                    {
                        list.Add(spread.ID);
                        list.Add(spread.IsNewRow);
                        list.Add(spread.SaveChildSpread());
                    }
                }
            }
            else
            {
                // With no active sheet, every child spread and child control is dropped, and the
                // list holds only the flag.
                childSpreads.Clear();
                Controls.Clear();
            }
            return list;
        }

        /// <summary>
        /// Rebuilds child spreads from the list made by SaveChildSpread, walking it in steps of
        /// three after the flag. Each child has view state turned off and its command bar hidden.
        /// Its sheet is the child view found at the decoded row and column, or a blank SheetView
        /// when none exists. The child is added to Controls and childSpreads before its own subtree
        /// is loaded recursively.
        /// </summary>
        void LoadChildSpread(ArrayList list)
        {
            hierarchicalView = (bool)list[0];
            if (ActiveSheetView == null)
                return;
            for (int i = 1; i < list.Count; i += 3)
            {
                RalraNo spread = new RalraNo();
                spread.EnableViewState = false;
                spread.CommandBar.Visible = false;

                string id = (string)list[i];
                spread.ID = id;
                spread.IsNewRow = (bool)list[i + 1];
                string[] ss = id.Split('_');
                int rindex = int.Parse(ss[0]);
                int cindex = int.Parse(ss[1]);
                rindex = ActiveSheetView.GetViewRowFromModelRow(rindex);
                SheetView cview = ActiveSheetView.FindChildView(rindex, cindex);
                if (cview != null)
                {
                    spread.Sheets.Add(cview);
                }
                else
                {
                    spread.Sheets.Add(new SheetView());
                }

                if (cview != null)
                {
                    // A child view without styles of its own shares this control's named styles,
                    // and so does the child spread.
                    if (cview.NamedStyles == null || cview.NamedStyles.Count == 0)
                    {
                        cview.NamedStyles = NamedStyles;
                        spread.namedStyles = NamedStyles;
                    }
                }

                Controls.Add(spread);
                childSpreads.Add(spread);
                spread.LoadChildSpread((ArrayList)list[i + 2]);
            }
        }

        [DefaultValue(true)]
        [FpDescription("RalraNo.HierarchicalView")]
        public bool HierarchicalView
        {
            get
            {
                return this.hierarchicalView;
            }
            // Setting true detaches the active sheet's child view. On a top-level spread with no
            // parent spread, it also forgets all child spreads.
            set
            {
                this.hierarchicalView = value;
                if (value == true)
                {
                    if (ActiveSheetViewIndex >= 0 && ActiveSheetViewIndex < Sheets.Count)
                    {
                        Sheets[ActiveSheetViewIndex].ChildView = null;
                    }
                    if (GetParentSpread() == null)
                    {
                        childSpreads.Clear();
                    }
                }
            }
        }


        /// <summary>
        /// Children keep no view state of their own, because their state travels in the parent's
        /// SaveChildSpread list.
        /// </summary>
        internal void AddChildSpread(RalraNo child)
        {
            child.EnableViewState = false;
            childSpreads.Add(child);
        }

        internal RalraNo FindChildSpread(string id)
        {
            for (int i = 0; i < childSpreads.Count; i++)
            {
                if (((RalraNo)childSpreads[i]).ID == id)
                    return ((RalraNo)childSpreads[i]);
            }
            return null;
        }
        /// <summary>
        /// Resolves a nested spread by walking down from the top spread. The top spread's UniqueID
        /// is removed, the rest is split on IdSeparator, and each part after the empty first one is
        /// matched against child IDs. For example, with separator '$', "Grid1$5_2$1_0" gives ["",
        /// "5_2", "1_0"]. It returns null if any step finds no child, and the top spread when
        /// nothing follows its ID.
        /// </summary>
        internal RalraNo FindSpreadFromUniqueID(string uniqueID)
        {
            if (uniqueID == null)
                return null;
            RalraNo spread = null;
            RalraNo parent = GetTopSpread();
            string path = uniqueID.Replace(parent.UniqueID, "");
            string[] list = path.Split(IdSeparator);
            if (list.Length == 1)
                return parent;
            for (int i = 1; i < list.Length; i++)
            {
                spread = parent.FindChildSpread(list[i]);
                if (spread == null)
                    break;
                parent = spread;
            }
            return spread;
        }

        internal RalraNo ActiveChildSpread
        {
            get
            {
                // The cached instance is used first. Otherwise it is resolved from the UniqueID
                // that the setter saved in ViewState, which survives postbacks.
                if (activeChildSpread != null)
                    return activeChildSpread;
                if (ViewState["activeChildSpread"] != null)
                {
                    activeChildSpread = FindSpreadFromUniqueID(ViewState["activeChildSpread"] as string);
                }

                return activeChildSpread;
            }
            set
            {
                if (activeChildSpread != value)
                {
                    activeChildSpread = value;
                    if (value != null)
                        ViewState["activeChildSpread"] = value.UniqueID;
                }
            }
        }


        public override short TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        /// <summary>
        /// Returns the control to its defaults. Collections, child controls, toolbars and internal
        /// flags are cleared, and ControlStyle is reset. Every writable public property with a
        /// DefaultValue attribute is then set to that value through reflection, which runs setters
        /// such as HierarchicalView's. Width and Height are saved before and restored after, so the
        /// size survives the reset.
        /// </summary>
        public void Reset()
        {
            namedStyles.Clear();
            sheetViews.Clear();
            childSpreads.Clear();
            Controls.Clear();

            errorMessage = null;
            CommandBar.Reset();
            HierBar.Reset();
            Pager.Reset();
            Tab.Reset();

            ActiveChildSpread = null;
            inited = false;
            this.IsNewRow = false;
            IsValid = true;
            xmlDoc = null;
            activeChildID = null;
            activeSpreadID = null;
            scrollLeft = 0;
            scrollTop = 0;
            ViewState["ActiveSheetViewIndex"] = null;


            Unit w = this.Width;
            Unit h = this.Height;
            ControlStyle.Reset();
            System.Reflection.PropertyInfo[] list = GetType().GetProperties();
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    System.Reflection.PropertyInfo p = list[i];
                    if (p.CanWrite)
                    {
                        object[] ds = p.GetCustomAttributes(typeof(DefaultValueAttribute), false);
                        if (ds != null && ds.Length > 0)
                        {
                            DefaultValueAttribute def = (DefaultValueAttribute)ds[0];
                            p.SetValue(this, def.Value, null);
                        }
                    }
                }
            }
            this.Width = w;
            this.Height = h;

            // The first sheet is replaced with a fresh one bound to the control's named styles.
            if (Sheets.Count > 0)
                Sheets[0] = new SheetView(NamedStyles);
            BorderColor = Color.Black;
            BorderStyle = BorderStyle.Solid;
            BorderWidth = (Unit)1;

            imgList.Clear();
            DragColumnCssClass = null;
            GroupColumnHeaderCssClass = null;
            title = null;
            rowEditTemplate = null;
            clientEvents = null;
            previewRowTemplates = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Opens the file for reading before Reset is called, so a missing or unreadable file
        /// throws while the current content is still intact. It then loads the XML through
        /// SpreadSerializer.
        /// </summary>
        public bool Open(string fileName)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                fs.Close();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            Reset();
            return Model.SpreadSerializer.OpenXml(this, fileName);
        }

        /// <summary>
        /// Loads XML from a stream. A null stream throws ArgumentNullException. Any failure during
        /// loading makes the method return false instead of throwing.
        /// </summary>
        public bool Open(System.IO.Stream stream)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");
            // The named-styles Changed handler is detached while Reset and the load run, and
            // attached again afterwards.
            namedStyles.Changed -= new NamedStyleCollectionEventHandler(OnNamedStylesChanged);
            Reset();
            bool result = true;
            try
            {
                try
                {
                    result = Model.SpreadSerializer.OpenXml(this, stream);
                }
                catch
                {
                    throw new InvalidOperationException();
                }
            }
            catch (InvalidOperationException)
            {
                result = false;
            }
            namedStyles.Changed += new NamedStyleCollectionEventHandler(OnNamedStylesChanged);
            return result;
        }

        #region -------------------------------- Open/Save Excel Filters-----------------------------------------------------------------

        /// <summary>
        /// The file-based overloads pass -1 for an index and null for a name they do not set.
        /// Without a target spread sheet, the whole control is reset before the workbook loads.
        /// </summary>
        public bool OpenExcel(string fileName)
        {
            return OpenExcel(fileName, -1, null, -1, null, null);
        }

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelWarningList warningList)
        {
            return OpenExcel(fileName, -1, null, -1, null, warningList);
        }
        public bool OpenExcel(string fileName, int spreadSheetIndex, string excelSheetName)
        {
            return OpenExcel(fileName, spreadSheetIndex, null, -1, excelSheetName, null);
        }

        public bool OpenExcel(string fileName, string spreadSheetName, string excelSheetName)
        {
            return OpenExcel(fileName, -1, spreadSheetName, -1, excelSheetName, null);
        }

        public bool OpenExcel(string fileName, int spreadSheetIndex, int excelSheetIndex)
        {
            return OpenExcel(fileName, spreadSheetIndex, null, excelSheetIndex, null, null);
        }

        public bool OpenExcel(string fileName, int spreadSheetIndex, int excelSheetIndex, FarPoint.Excel.ExcelWarningList warningList)
        {
            return OpenExcel(fileName, spreadSheetIndex, null, excelSheetIndex, null, warningList);
        }

        /// <summary>
        /// Resets the control only when no spread sheet is targeted by index or name. Loading into
        /// a specific sheet keeps the other sheets. The Excel helper is created on first use and
        /// kept, and this path always uses no open flags.
        /// </summary>
        bool OpenExcel(string fileName, int spreadSheetIndex, string spreadSheetName, int excelSheetIndex, string excelSheetName, FarPoint.Excel.ExcelWarningList warningList)
        {
            bool result = true;

            if (spreadSheetIndex == -1)
            {
                if (spreadSheetName == null || spreadSheetName.Length == 0)
                {
                    Reset();
                }
            }

            FarPoint.Excel.ExcelOpenFlags excelOpenFlags = 0;

            try
            {
                if (excelFile == null)
                    excelFile = new ExcelFileOperations(this);

                result = excelFile.OpenExcel(fileName, null, spreadSheetIndex, spreadSheetName, excelSheetIndex, excelSheetName, excelOpenFlags, warningList);
            }
            catch (Exception e)
            {
                throw e;
            }


            return result;
        }

        /// <summary>
        /// Lists the sheet names in an Excel file without loading it into any control.
        /// </summary>
        public static string[] GetExcelSheetNames(string fileName)
        {
            return ExcelFileOperations.GetExcelSheetNames(fileName);
        }

        /// <summary>
        /// The overloads that take flags call the overload that accepts both a file name and a
        /// stream, passing null for the stream.
        /// </summary>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags excelOpenFlags)
        {
            return OpenExcel(fileName, null, -1, null, -1, null, excelOpenFlags, null);
        }

        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags excelOpenFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return OpenExcel(fileName, null, -1, null, -1, null, excelOpenFlags, warningList);
        }

        public bool OpenExcel(string fileName, int spreadSheetIndex, string excelSheetName, FarPoint.Excel.ExcelOpenFlags excelOpenFlags)
        {
            return OpenExcel(fileName, null, spreadSheetIndex, null, -1, excelSheetName, excelOpenFlags, null);
        }

        public bool OpenExcel(string fileName, string spreadSheetName, string excelSheetName, FarPoint.Excel.ExcelOpenFlags excelOpenFlags)
        {
            return OpenExcel(fileName, null, -1, spreadSheetName, -1, excelSheetName, excelOpenFlags, null);
        }

        public bool OpenExcel(string fileName, int spreadSheetIndex, int excelSheetIndex, FarPoint.Excel.ExcelOpenFlags excelOpenFlags)
        {
            return OpenExcel(fileName, null, spreadSheetIndex, null, excelSheetIndex, null, excelOpenFlags, null);
        }

        public bool OpenExcel(string fileName, int spreadSheetIndex, int excelSheetIndex, FarPoint.Excel.ExcelOpenFlags excelOpenFlags, FarPoint.Excel.ExcelWarningList warningList)
        {
            return OpenExcel(fileName, null, spreadSheetIndex, null, excelSheetIndex, null, excelOpenFlags, warningList);
        }

        /// <summary>
        /// The stream overloads pass a null file name, the same -1/null defaults and no open flags.
        /// </summary>
        public bool OpenExcel(Stream stream)
        {
            return OpenExcel(null, stream, -1, null, -1, null, 0, null);
        }

        public bool OpenExcel(Stream stream, FarPoint.Excel.ExcelWarningList warningList)
        {
            return OpenExcel(null, stream, -1, null, -1, null, 0, warningList);
        }
        public bool OpenExcel(Stream stream, int spreadSheetIndex, string excelSheetName)
        {
            return OpenExcel(null, stream, spreadSheetIndex, null, -1, excelSheetName, 0, null);
        }

        #endregion
    }
}
