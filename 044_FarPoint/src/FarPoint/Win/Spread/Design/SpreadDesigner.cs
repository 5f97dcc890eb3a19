/*
 * Provides the design-time designer for the RalraNo control inside a forms designer host.
 * Initialize subscribes to the host's component-change and selection services, so that removing,
 * renaming and selecting sheets and charts keeps the control's Sheets collection, active sheet
 * index and generated component names in step; Dispose destroys the owned sheets and detaches the
 * same handlers. Designer verbs open a designer form loaded by reflection from a sibling assembly,
 * open a skin editor, or reset the control inside a transaction named "Reset_" plus the site name.
 * The remove handlers look for that transaction name so they raise no change notifications of
 * their own during a reset. Hit testing widens the active chart's bounds so mouse input near the
 * chart reaches the control for moving and resizing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
	/// <summary>
	/// Defines the designer for the RalraNo control.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SpreadDesigner : ControlDesigner
	{
		/// <summary>
		/// Obtained in Initialize; the removing, removed and rename handlers attached there are
		/// detached in Dispose.
		/// </summary>
		IComponentChangeService changeNotificationService;
		/// <summary>
		/// Obtained in Initialize and used by OnSelectionChanged to read the current selection; its
		/// handler is detached in Dispose.
		/// </summary>
		ISelectionService selectionService;

	    /// <summary>
	    /// Snapshot of Sheets taken in designer_Applying and walked in designer_Applied to destroy
	    /// sheets that no view contains after an apply.
	    /// </summary>
	    SheetView[] designerSheets;
	    /// <summary>
	    /// Opened in designer_Applying and committed in designer_Applied; ShowSpreadDesigner
	    /// cancels it if it is still uncommitted when the dialog closes.
	    /// </summary>
	    DesignerTransaction transaction;
	    /// <summary>
	    /// Full identity of an assembly that Initialize asks the type resolution service to
	    /// reference; any failure there is ignored.
	    /// </summary>
	    const string INPUTMAN_ASSEMBLY = "GrapeCity.Win.PluginInputMan, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7";
		const string ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS = @"Switch.System.Windows.Forms.AccessibleObject.NoClientNotifications";

	    /// <summary>
	    /// Set while OnComponentRemoved runs, so removals that the handler triggers itself return
	    /// at once; being internal, it can also be set from elsewhere in the assembly.
	    /// </summary>
	    internal bool ignoreComponentRemoved;
	    /// <summary>
	    /// Reentrancy guard for the removing handler, which raises change notifications that could
	    /// lead back into it.
	    /// </summary>
	    bool ignoreComponentRemoving;

		/// <summary>
		/// Initializes the designer.
		/// </summary>
		/// <param name="component">Specifies the component that is being designed.</param>
		public override void Initialize(IComponent component)
		{
            // base.Initialize must run first because it stores the component that Component and
            // GetService rely on below.
            base.Initialize(component);

            IDesignerHost designHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
            
            if (designHost != null)
            {
                RalraNo spread = Component as RalraNo;
                if (spread != null && spread.Site != null)
                {
                    // Keeps the control's Name equal to the name the designer gave its site.
                    spread.Name = spread.Site.Name;
                }

                // Defaults are applied only when the host is not loading and no
                // RalraNoCodeDomSerializer is available as a service; the variable name treats the
                // latter case as a paste in progress.
                bool isNotPasting = !designHost.Loading && designHost.GetService(typeof(RalraNoCodeDomSerializer)) == null;
                if (isNotPasting)
                {
                    // Only the exact RalraNo type is reset to current defaults. Derived controls
                    // keep the state their constructor set.
                    if (typeof(RalraNo) == spread.GetType())
                    {
                        spread.LegacyBehaviors = LegacyBehaviors.None;
                        spread.Reset();
                    }
                    if (spread.Sheets.Count == 0)
                    {
                        // A control without sheets gets one sheet added, so a newly placed control
                        // shows at least one sheet.
                        spread.AddNewSheetView(-1, null, 500, 500, true, false);
                    }
                }

                // These events fire for every component in the container, not only this control's,
                // so each handler first checks whether the component belongs to this control.
                changeNotificationService = (IComponentChangeService)designHost.GetService(typeof(IComponentChangeService));
                if (changeNotificationService != null)
                {
                    changeNotificationService.ComponentRemoving += ChangeNotificationService_ComponentRemoving;
                    changeNotificationService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                    changeNotificationService.ComponentRename += new ComponentRenameEventHandler(OnComponentRenamed);
                }

                // Selection changes drive the active sheet index and the deactivation of charts in
                // OnSelectionChanged.
                selectionService = (ISelectionService)designHost.GetService(typeof(ISelectionService));
                if (selectionService != null)
                {
                    selectionService.SelectionChanged += new EventHandler(OnSelectionChanged);
                }
            }
            
            // The reference attempt runs even without a designer host; any exception is swallowed
            // so the designer still initializes when the assembly cannot be resolved.
            ITypeResolutionService trs = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
            if (trs != null)
            {
                try
                {
                    trs.ReferenceAssembly(new AssemblyName(INPUTMAN_ASSEMBLY));
                }
                catch
                {
                }
            }            
        }

	    /// <summary>
	    /// Before a SheetView or SpreadChart of this control is removed, raises an unspecific
	    /// change notification so the host marks the control as changed. This happens only when the
	    /// Style legacy flag is clear and no workbook data is being serialized, and it is skipped
	    /// inside a reset transaction or any transaction whose description contains
	    /// "LegacyBehaviors". When the Style flag is set, OnComponentRemoved raises the
	    /// notifications instead.
	    /// </summary>
	    void ChangeNotificationService_ComponentRemoving(object sender, ComponentEventArgs e)
		{
			if (ignoreComponentRemoving)
				return;

			ignoreComponentRemoving = true;

			RalraNo spread = null;
			var sheetView = e.Component as SheetView;
			if (sheetView != null)
			{
				spread = sheetView.RalraNo;
			}
			else
			{
				var spreadChart = e.Component as Chart.SpreadChart;

				if (spreadChart != null)
				{
					// A chart is traced to its control through its sheet view; a chart without a
					// sheet view gives null and is ignored.
					spread = spreadChart.GetSheetView()?.RalraNo;
				}
			}

			if (spread != null)
			{
				var ralraNo = (RalraNo)Component;
				if (spread == ralraNo && !ralraNo.SerializingWorkbookData)
				{
					if ((ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
					{
						var host = (IDesignerHost)GetService(typeof(IDesignerHost));
						// With site name "ralraNo1" this matches the transaction "Reset_ralraNo1"
						// that OnResetControl opens.
						bool isResetTransaction = host != null && host.InTransaction && (host.TransactionDescription == "Reset_" + ((RalraNo)Component).Site.Name || host.TransactionDescription.Contains("LegacyBehaviors"));

						if (!isResetTransaction)
						{
							// SerializingWorkbookData stays true during both notifications, so a
							// removal that fires while they run fails the check above and does not
							// repeat them.
							ralraNo.SerializingWorkbookData = true;
							this.RaiseComponentChanging(null);
							this.RaiseComponentChanged(null, null, null);
							ralraNo.SerializingWorkbookData = false;
						}
					}
				}
			}
			ignoreComponentRemoving = false;
		}

		/// <summary>
		/// Gets the Boolean indicating whether the host is in a designed transaction.
		/// </summary>
		internal bool InTransaction
		{
			get
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				return host != null && host.InTransaction;
			}
		}
        
        /// <summary>
        /// Handles two kinds of removal: a component bound as DataSource clears the binding, and a
        /// sheet of this control is taken out of Sheets, with a neighbouring sheet selected in its
        /// place.
        /// </summary>
        void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            if (ignoreComponentRemoved)
                return;

            ignoreComponentRemoved = true;
            
            RalraNo spread = (RalraNo)Component;
            if (e.Component == spread.DataSource)
            {
                spread.DataSource = null;
            }
            else if (e.Component is SheetView && spread.Sheets.Contains((SheetView)e.Component))
            {
                Component newSelectedComponent = null;
                int index = spread.Sheets.IndexOf((SheetView)e.Component);
                int count = spread.Sheets.Count;
                // The neighbour is captured before removal. Example with three sheets: removing
                // index 2 selects the sheet at index 1, and removing index 0 selects the sheet at
                // index 1. With a single sheet nothing is selected.
                if (count > 1)
                {
                    // select another sheet
                    if (index == count - 1)
                        index = count - 2;
                    else
                        index++;
                    newSelectedComponent = spread.Sheets[index];
                }
                
                // Notifications are raised here only when the Style flag is set and no reset
                // transaction is open; with the flag clear, the removing handler has already
                // raised them.
                bool isNoStyle = ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0);
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                bool isInDesignerTransaction = host != null && host.InTransaction && (host.TransactionDescription == "Reset_" + ((RalraNo)Component).Site.Name);

                if (!isInDesignerTransaction && !isNoStyle)
                {
                    RaiseComponentChanging(TypeDescriptor.GetProperties(spread)["Sheets"]);
                }
                spread.Sheets.Remove(e.Component as SheetView, true);
                if (!isInDesignerTransaction && !isNoStyle)
                {
                    RaiseComponentChanged(TypeDescriptor.GetProperties(spread)["Sheets"], null, null);
                }

                if (newSelectedComponent != null)
                {               
                    ISelectionService selSvc = (ISelectionService)this.GetService(typeof(ISelectionService));
                    if (selSvc != null)
                    {
                        // Selecting the sheet makes OnSelectionChanged set it as the active sheet,
                        // with notifications the undo engine can record.
                        selSvc.SetSelectedComponents(new object[] { newSelectedComponent }, SelectionTypes.Auto);
                    }
                    else
                    {
                        spread.ActiveSheetIndex = index;
                    }
                }
            }
            // The guard is cleared after the work is done, so later, unrelated removals are
            // handled again.
            ignoreComponentRemoved = false;
        }

        /// <summary>
        /// Sheet and chart component names include the control's name, so renaming the control
        /// offers to rename them. Inside an open transaction, the prompt is put off until the
        /// transaction closes.
        /// </summary>
        void OnComponentRenamed(object sender, ComponentRenameEventArgs e)
        {
            if (e.Component == Control)
            {
                IDesignerHost designHost = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (designHost != null && designHost.InTransaction)
                {
                    // The handler removes itself through the sender when it runs, so it fires once
                    // for this transaction.
                    designHost.TransactionClosed += new DesignerTransactionCloseEventHandler(host_TransactionClosed);
                }
                else
                {
                    // A direct call passes a null host, so nothing is unsubscribed and the
                    // renaming runs without a transaction.
                    host_TransactionClosed(null, null);
                }
            }
        }

        /// <summary>
        /// Chooses a prompt by whether any sheet has charts and whether any chart uses a
        /// SpreadChartContextMenuStrip. If the user agrees, renames every sheet and chart inside
        /// one "RenameSheetViews" transaction. No prompt appears while the undo engine is
        /// replaying.
        /// </summary>
        void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            IDesignerHost host = sender as IDesignerHost;
            RalraNo spread = (RalraNo)Control;
            string s = null;
            bool hasCharts = false;
            bool hasChartContextMenu = false;

            // The search stops at the first chart context menu found; charts without one only set
            // hasCharts, and the search goes on.
            foreach (SheetView sheet in spread.Sheets)
            {
                if (sheet.Charts.Count > 0)
                {
                    hasCharts = true;
                    foreach (Chart.SpreadChart c in sheet.Charts)
                    {
                        if (c.ContextMenuStrip is Chart.SpreadChartContextMenuStrip)
                        {
                            hasChartContextMenu = true;
                            break;
                        }
                    }

                    if (hasChartContextMenu)
                    {
                        break;
                    }
                }
            }

            if (hasCharts)
            {
                if (hasChartContextMenu)
                {
                    s = Description.SpreadDesigner_QueryRenameSheetsChartsContextMenuStrips;
                }
                else
                {
                    s = Description.SpreadDesigner_QueryRenameSheetsCharts;
                }
            }
            else
            {
                s = Description.SpreadDesigner_QueryRenameSheets;
            }
                     
            string s2 = Description.SpreadDesigner_RenameSheets;
            if (host != null)
            {
                // Unsubscribing happens before the undo check, so a deferred handler never stays
                // attached even when it returns early.
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(host_TransactionClosed);
            }
            UndoEngine undoEngine = (UndoEngine)GetService(typeof(UndoEngine));
            if (undoEngine != null && undoEngine.UndoInProgress)
            {
                return;
            }
            if (DialogResult.Yes == MessageBox.Show(null, s, s2, MessageBoxButtons.YesNo))
            {
                INameCreationService service = (INameCreationService)GetService(typeof(INameCreationService));
                DesignerTransaction tran = null;
                if (host != null)
                {
                    tran = host.CreateTransaction("RenameSheetViews");
                }
                string controlName = spread.Site != null ? spread.Site.Name : spread.Name;
                foreach (SheetView sheet in spread.Sheets)
                {
                    // Names take the form control_sheet, and charts take sheet_chart. Example:
                    // ralraNo1 with sheet Sheet1 gives ralraNo1_Sheet1. If a name is invalid,
                    // the name service supplies a fresh one.
                    string componentName = controlName + "_" + sheet.SheetName;
                    if (service != null && !service.IsValidName(componentName))
                    {
                        componentName = service.CreateName(spread.Site.Container, typeof(SheetView));
                    }
                    sheet.Site.Name = componentName;

                    foreach (Chart.SpreadChart chart in sheet.Charts)
                    {
                        if (chart.Site != null)
                        {
                            // The old name is captured before the site is renamed, so the chart's
                            // context menu can be matched and renamed from it.
                            var oldName = chart.Site.Name;
                            // A chart named "Chart1" on ralraNo1_Sheet1 becomes
                            // ralraNo1_Sheet1_Chart1, unless the name service rejects it and
                            // supplies a new name.
                            string chartName = componentName + "_" + chart.Name;
                            if (service != null && !service.IsValidName(chartName))
                            {
                                chartName = service.CreateName(spread.Site.Container, typeof(Chart.SpreadChart));
                            }
                            chart.Site.Name = chartName;
                            // DesignName is kept equal to the new site name.
                            chart.DesignName = chartName;
                            if (SpreadChartDesigner.CanChangeContextMenuName(chart, (UndoEngine)GetService(typeof(UndoEngine))))
                            {
                                SpreadChartDesigner.ChangeContextMenuName(chart, oldName, service);
                            }
                        }

                    }

                }

                if (tran != null)
                {
                    tran.Commit();
                }
            }
        }
        
        /// <summary>
        /// Runs three steps on each selection change: it cancels a chart move or resize in
        /// progress, makes a selected sheet of this control the active sheet, and deactivates the
        /// active chart when the selection no longer points at it.
        /// </summary>
        void OnSelectionChanged(object sender, EventArgs e)
        {
            RalraNo spread = (RalraNo)Component;
            if (spread.ActiveWindowlessObject is Chart.SpreadChart)
            {
                var chart = (Chart.SpreadChart)spread.ActiveWindowlessObject;
                if (chart.IsMoving || chart.IsMovingStarted || chart.IsResizing || chart.IsResizingStarted)
                {                    
                    chart.ChangingCancel();
                }
            }

            // The Changing and Changed pair carries the old and new index, so the switch of active
            // sheet can be undone.
            if (selectionService.PrimarySelection is SheetView)
            {
                SheetView sheetView = (SheetView)selectionService.PrimarySelection;
                if (spread.Sheets.Contains(sheetView))
                {
                    int index = spread.Sheets.IndexOf(sheetView);
                    if (spread.ActiveSheetIndex != index)
                    {
                        int activeSheetIndex = spread.ActiveSheetIndex;

                        RaiseComponentChanging(TypeDescriptor.GetProperties(spread)["ActiveSheetIndex"]);
                        spread.ActiveSheetIndex = index;
                        RaiseComponentChanged(TypeDescriptor.GetProperties(spread)["ActiveSheetIndex"], activeSheetIndex, index);
                    }
                }
            }
                        
            // Applies when the selection is empty, holds more than one component, or is not a
            // chart; the chart stays active while the control itself is selected or the primary
            // selection is a Form.
            if (selectionService.SelectionCount == 0 || selectionService.SelectionCount > 1 || !(selectionService.PrimarySelection is Chart.SpreadChart))
            {
                if ((spread.ActiveWindowlessObject is Chart.SpreadChart) && !selectionService.GetComponentSelected(spread))
                {
                    if (!(selectionService.PrimarySelection is Form))
                    {
                        spread.ActiveWindowlessObject = null;
                        // Repaints the control after the active chart is cleared.
                        Control.Invalidate();
                    }
                }                
            }
        }

		[Obsolete("This method has been deprecated. Use InitializeNewComponent instead.  http://go.microsoft.com/fwlink/?linkid=14202")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void OnSetComponentDefaults()
		{
		}

		/// <summary>
		/// Sets the control being designed to its default settings.
		/// </summary>
		/// <param name="defaultValues">Specifies the default values.</param>
		public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
		{
			// Adds nothing to the base behaviour; Initialize already applies the defaults for a
			// newly placed control.
			base.InitializeNewComponent(defaultValues);
		}
        
        /// <summary>
        /// Returns null when there is no host or when the sheet's designer is not a
        /// SheetViewDesigner.
        /// </summary>
        private SheetViewDesigner GetSheetViewDesigner(SheetView sheet)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host!=null)
                return host.GetDesigner(sheet) as SheetViewDesigner;
            return null;
        }

		/// <summary>
		/// Releases unmanaged and managed resources.
		/// </summary>
		/// <param name="disposing">true if releasing managed resources; otherwise false.</param>
		protected override void Dispose(bool disposing)
		{
            // Destroys each sheet that is not inherited through the host, then detaches the
            // handlers from Initialize. The sheets are copied to an array first because
            // DestroyComponent raises ComponentRemoved, and OnComponentRemoved takes the sheet out
            // of Sheets during the loop.
            RalraNo spread = (RalraNo)Component;
            if (disposing)
			{
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null & spread.Sheets.Count > 0)
                {
                    SheetView[] array = new SheetView[spread.Sheets.Count];

                    spread.Sheets.CopyTo(array, 0);
                    foreach (SheetView sheet in array)
                    {
                        if (!DesignUtilities.IsInherited(sheet))
                        {
                            try
                            {
                                host.DestroyComponent(sheet);
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                }
                // Removing works with newly built delegates because delegates to the same method
                // on the same instance compare equal.
                if (changeNotificationService != null)
                {
                    changeNotificationService.ComponentRemoving -= ChangeNotificationService_ComponentRemoving;
                    changeNotificationService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                    changeNotificationService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRenamed);
                }

				if (selectionService != null)
				{
				    selectionService.SelectionChanged -= new EventHandler(OnSelectionChanged);
				}
                GC.SuppressFinalize(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the collection of designer verbs supported by the spread designer.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// A new collection is built on each get. An inherited control gets only the skin
				// editor verb; otherwise the order is designer, reset, then skin editor.
				DesignerVerbCollection verbs = new DesignerVerbCollection();
			    if (!DesignUtilities.IsInherited((RalraNo)Control))
			    {
                    string verbName = "Spread Designer";
                    string verbName2 = "Reset Control";
			        // The literal names above are replaced by the localized strings before use.
			        verbName = Description.SpreadDesigner_SpreadDesigner;
                    verbName2 = Description.SpreadDesigner_Reset;
                    verbs.Add(new DesignerVerb(verbName, new EventHandler(OnSpreadDesigner)));
                    verbs.Add(new DesignerVerb(verbName2, new EventHandler(OnResetControl)));
                }
                string verbSpreadSkin = Description.SpreadDesigner_SpreadSkinEditor;
				verbs.Add(new DesignerVerb(verbSpreadSkin, new EventHandler(OnRalraNoSkin)));
				
                return verbs;
			}
		}

		void OnSpreadDesigner(object sender, EventArgs e)
		{
			ShowSpreadDesigner();
		}

		/// <summary>
		/// Writes two lowercase hex digits per byte, padding single digits with a zero; for
		/// example, the bytes 0x0A and 0xFF give "0aff".
		/// </summary>
		private static string ConvertToHexString(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				string hexVal = Convert.ToString(b, 16);
				if (hexVal.Length < 2)
				{
					hexVal = "0" + hexVal;
				}
				sb.Append(hexVal);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Builds the full display name of the design assembly from the control assembly's version,
		/// culture and public key token, choosing the name by whether the control assembly's name
		/// ends in "J". Assembly.Load throws when the assembly is not found, and the callers catch
		/// that.
		/// </summary>
		private static System.Reflection.Assembly LoadDesignerAssembly()
		{
			System.Reflection.Assembly asm = typeof(RalraNo).Assembly;
			System.Reflection.AssemblyName asmName = asm.GetName();
			string fullName = asm.FullName;
			// J assembly name ends with "J"
			string designAssemblyName = asmName.Name.EndsWith("J") ? "FarPoint.Win.Spread.DesignJ" : "FarPoint.Win.Spread.Design";

            string designAssemblyVersion = asmName.Version.ToString();
			// The third comma-separated part of FullName is " Culture=neutral"; Substring(9) drops
			// the 9 characters " Culture=" and leaves "neutral".
			string designAssemblyCulture = fullName.Split(',')[2].Substring(9);
			byte[] bytes = asmName.GetPublicKeyToken();
			string defaultDesignerAsmPublicKeyToken = ConvertToHexString(bytes);

			// load the design assembly
			string designerAssemblyFullName =  String.Format("{0}, Version={1}, Culture={2}, PublicKeyToken={3}",
				designAssemblyName, designAssemblyVersion, designAssemblyCulture, defaultDesignerAsmPublicKeyToken);

			System.Reflection.Assembly designerAsm = System.Reflection.Assembly.Load(designerAssemblyFullName);
			return designerAsm;
		}
        
		/// <summary>
		/// Reads the project file path from the non-public "_project" field of the type discovery
		/// service and that object's FileName property. Any failure, such as a missing service or
		/// field, gives an empty string.
		/// </summary>
		string GetCurrentProjectFile()
		{
			try
			{
				object service = GetService(typeof(ITypeDiscoveryService));
				FieldInfo info = service.GetType().GetField("_project", BindingFlags.Instance | BindingFlags.NonPublic);
				object o = info.GetValue(service);
				object prop = TypeDescriptor.GetProperties(o)["FileName"].GetValue(o);
				return (prop is string) ? (string)prop : string.Empty;
			}
			catch
			{
				return "";
			}
		}

        /// <summary>
        /// Copies each .dll in the given folder that is not already present into the folder of the
        /// design assembly. Returns without copying when the design assembly cannot be loaded, and
        /// ignores copy errors.
        /// </summary>
        void CopyPluginDllToTempDir(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir == null)
            {
                return;
            }
            FileInfo[] files = dir.GetFiles();
            if (files != null)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    Assembly designerAsm = null;
                    try
                    {
                        designerAsm = LoadDesignerAssembly();
                    }
                    catch
                    {
                    }
                    if (designerAsm == null)
                    {
                        return;
                    }
                    string location = designerAsm.Location;
                    // Keeps only the directory part of the assembly location; without a separator,
                    // the whole location is kept.
                    location = location.LastIndexOf(Path.DirectorySeparatorChar) >= 0 ? location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar)) : location;

                    if (files[i].FullName.EndsWith(".dll"))
                    {
                        if (!File.Exists(location + Path.DirectorySeparatorChar + files[i].Name))
                        {
                            FileStream readStream = null;
                            FileStream writeStream = null;
                            try
                            {
                                readStream = new FileStream(files[i].FullName, FileMode.Open);
                                writeStream = new FileStream(location + Path.DirectorySeparatorChar + files[i].Name, FileMode.Create);

                                // Copy a file.
                                int value;
                                // ReadByte returns -1 at the end of the stream, which ends the
                                // loop; each other value is one byte to write.
                                do
                                {
                                    value = readStream.ReadByte();
                                    if (value != -1)
                                    {
                                        writeStream.WriteByte((byte)value);
                                    }
                                } while (value != -1);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (readStream != null)
                                {
                                    readStream.Close();
                                }
                                if (writeStream != null)
                                {
                                    writeStream.Close();
                                }
                            }
                            continue;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Reads the project file as XML and builds a key from the Configuration and Platform
		/// children of the first PropertyGroup. The first later PropertyGroup whose Condition
		/// contains that key gives the OutputPath; plugin DLLs are copied from there and the design
		/// config file in that folder is loaded. Any failure or missing match returns null.
		/// </summary>
		ConfigXmlDocument GetConfigurationFile()
		{
			ConfigXmlDocument configXmlDocument = new ConfigXmlDocument();
			configXmlDocument.XmlResolver = null;

			try
			{
				string prjFile = GetCurrentProjectFile();
				if (prjFile.Equals(""))
				{
					return null;
				}
				string prePath = "";
				int lastBackslash = prjFile.LastIndexOf("\\");
				// prePath starts as the project's directory; without a backslash after the first
				// character, the whole path is used.
				prePath = lastBackslash > 0 ? prjFile.Substring(0, lastBackslash) : prjFile;
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(prjFile);
				XmlNodeList nodelist = doc.GetElementsByTagName("PropertyGroup");
				if (nodelist == null)
				{
					return null;
				}
				XmlNode node = nodelist[0];
				if (node == null)
				{
					return null;
				}
				string Configuration = "";
				string Platform = "";
				for (int i = 0; i < node.ChildNodes.Count; i++)
				{
					XmlNode xn = node.ChildNodes[i];
					if (xn != null)
					{
						if (xn.Name.Equals("Configuration"))
						{
							Configuration = xn.InnerText;
						}
						else if (xn.Name.Equals("Platform"))
						{
							Platform = xn.InnerText;
						}
					}
				}
				// With Configuration "Debug" and Platform "AnyCPU" the key is "Debug|AnyCPU",
				// found by substring search inside a Condition such as
				// '$(Configuration)|$(Platform)' == 'Debug|AnyCPU'.
				string pathCompare = Configuration + "|" + Platform;
				for (int i = 1; i < nodelist.Count; i++)
				{
					XmlNode xn = nodelist[i];
					if (xn != null)
					{
						XmlAttribute xa = xn.Attributes["Condition"];
						if (xa != null)
						{
							string str = xa.Value;
							if (str != null && str.IndexOf(pathCompare) >= 0)
							{
								XmlNode findxn = xn["OutputPath"];
								// The config file name is appended below with no separator, so
								// this relies on OutputPath ending in a backslash, as in
								// bin\Debug\.
								prePath = prePath + "\\" + findxn.InnerText;
                                CopyPluginDllToTempDir(prePath);
								configXmlDocument.Load(prePath + "FarPoint.Win.Spread.Design.dll.config");
								return configXmlDocument;
							}
						}
					}
				}
				return null;
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// Refuses to run for an inherited control or a control with any inherited sheet. Otherwise
        /// it loads the designer form by reflection, passes it plugin names from the project's
        /// config, and shows it modally. Changing and Changed notifications bracket the dialog, and
        /// the undo engine is disabled for resource-serialized controls.
        /// </summary>
        internal void ShowSpreadDesigner()
        {
            RalraNo spread = (RalraNo)Component;
            UndoEngine ue = null;
            var restoreUndoEngineValue = true;
            
            // The undo engine's previous Enabled value is restored before each early return below
            // and after the dialog.
            if (spread.ShouldSerializeAsResource())
            {
                ue = GetService(typeof(UndoEngine)) as UndoEngine;
                if (ue != null)
                {
                    restoreUndoEngineValue = ue.Enabled;
                    ue.Enabled = false;
                }
            }

            if (DesignUtilities.IsInherited(spread))
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.SpreadDesignerNotAvailableForInheritedControl"));
                if (ue != null)
                    ue.Enabled = restoreUndoEngineValue;
                return;
            }
            foreach (SheetView sheet in spread.Sheets)
            {
                if (DesignUtilities.IsInherited(sheet))
                {
                    MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.SpreadDesignerNotAvailableForControlContainingInheritedSheet"));
                    if (ue != null)
                        ue.Enabled = restoreUndoEngineValue;
                    return;
                }
            }
            // Matched by RaiseComponentChanged in the finally block after the dialog.
            RaiseComponentChanging(null);

            Assembly designerAsm = null;
            
            try
            {
                designerAsm = LoadDesignerAssembly();
            }
            catch (Exception loadError)
            {
                MessageBox.Show(loadError.Message);
            }

            if (designerAsm != null)
            {
                object[] args = new object[] { Component };
                Type t = designerAsm.GetType("FarPoint.Win.Spread.Design.Designer");
                object designer = null;
                // The license context is switched to design time only while the form is created,
                // and the finally block restores it even if the call throws.
                LicenseContext licenseContext = LicenseManager.CurrentContext;
                try
                {
                    LicenseManager.CurrentContext = new DesigntimeLicenseContext();
                    // Calls the public static method SpreadDesigner on the type Designer with the
                    // control as the only argument; its result is used as a Form below.
                    designer = t.GetMethod("SpreadDesigner", BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
                }
                finally
                {
                    LicenseManager.CurrentContext = licenseContext;
                }
                // set PluginAssemblies
                try
                {
                    // Each child of /configuration/Plugins with an AssemblyName attribute adds one
                    // name; the list stays null when there are none. Any error in this step is
                    // ignored and the dialog still opens.
                    ConfigXmlDocument configXmlDocument = this.GetConfigurationFile();
                    if (configXmlDocument != null)
                    {
                        XmlNode node = configXmlDocument.DocumentElement.SelectSingleNode("/configuration/Plugins");
                        ArrayList al = null;
                        if (node != null)
                        {
                            for (int i = 0; i < node.ChildNodes.Count; i++)
                            {
                                XmlNode xn = node.ChildNodes[i];
                                XmlAttribute xa = xn.Attributes["AssemblyName"];
                                if (xa != null)
                                {
                                    string s = xa.Value;
                                    if (al == null)
                                    {
                                        al = new ArrayList();
                                    }
                                    al.Add(s);
                                }
                            }
                        }
                        PropertyInfo prop = t.GetProperty("PluginAssemblyNames");
                        prop.SetValue(designer, al, new object[0]);
                    }
                }
                catch
                {
                }

                // add event handling to make designer sheet block updates to the designer sheet in Apply().
                if (designer is IApplyEvents)
                {
                    ((IApplyEvents)designer).Applying += new EventHandler(designer_Applying);
                    ((IApplyEvents)designer).Applied += new EventHandler(designer_Applied);
                }

                // The dialog is modal, so Applying and Applied fire during this call.
                try
                {
                    ((Form)designer).ShowDialog();
                }
                finally
                {
                    // An apply that opened a transaction in designer_Applying without reaching
                    // designer_Applied leaves it uncommitted, and it is cancelled here.
                    if (transaction != null && !transaction.Committed)
                    {
                        transaction.Cancel();
                    }
                    
                    RaiseComponentChanged(null, null, null);
                    if (designer is IApplyEvents)
                    {
                        ((IApplyEvents)designer).Applying -= new EventHandler(designer_Applying);
                        ((IApplyEvents)designer).Applied -= new EventHandler(designer_Applied);
                    }
                    ((Form)designer).Dispose();
                    designer = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
                if (ue != null)
                {
                    ue.Enabled = restoreUndoEngineValue;
                }
            }
        }

        // copy the designer sheets to 'designerSheets' and create a transaction to 
        // avoid any updates during the designer.
        void designer_Applying(object sender, EventArgs e)
        {
            RalraNo ralraNo = (RalraNo)Component;
            IDesignerHost designHost = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (designHost != null)
            {
                designerSheets = new SheetView[ralraNo.Sheets.Count];
                ralraNo.Sheets.CopyTo(designerSheets, 0);
                // The transaction groups the changes made by one apply; designer_Applied commits
                // it.
                transaction = designHost.CreateTransaction("SpreadDesigner_Applying");
            }
        }
        
        // called when Apply happens for the designer.  For any designer sheets that are backing
        // floating sheets, we need to destroy the designer sheets.        
        void designer_Applied(object sender, EventArgs e)
        {
            // Commits the apply transaction first, then destroys snapshot sheets that are in no
            // view and are not inherited, and sets each snapshot sheet's drawing container parent
            // to the control. Finally it sets Enabled to true on the undo engine, whatever its
            // state was before.
            IDesignerHost designHost = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (transaction!=null)
            {
                transaction.Commit();
            }
            if (designHost != null)
            {
                foreach (SheetView sheet in designerSheets)
                {
                    // A ContainingViews length of zero means that, after the apply, no view shows
                    // the sheet.
                    if (sheet.ContainingViews.Length == 0 && !DesignUtilities.IsInherited(sheet))
                    {
                        designHost.DestroyComponent(sheet);
                    }
                    // fix parent
                    sheet.DrawingContainer.Parent = ((RalraNo)Component);
                }
            }   
            UndoEngine ue = GetService(typeof(UndoEngine)) as UndoEngine;
            if (ue != null)
            {
                ue.Enabled = true;
            }
        }

		/// <summary>
		/// Shows the sheet skins form through the site's IUIService when there is one, otherwise
		/// with a plain ShowDialog. Changing is always raised, but Changed is raised only when the
		/// user confirms with OK.
		/// </summary>
		void OnSheetSkins(object sender, EventArgs e)
		{
			RalraNo spread = (RalraNo)Component;
            SheetSkinsForm f = new SheetSkinsForm((RalraNo)Component);
			RaiseComponentChanging(null);

		    DialogResult result;

            IUIService uiService = null;
			if (Component.Site != null)
			    uiService = (IUIService)Component.Site.GetService(typeof(IUIService));
            if (uiService != null)
                result = uiService.ShowDialog(f);
            else
                result = f.ShowDialog();

			if (DialogResult.OK == result)
			{
				RaiseComponentChanged(null, null, null);
			}
		}

		/// <summary>
		/// Same pattern as OnSheetSkins for the control skin form, which also gets the control's
		/// Site so it can reach designer services.
		/// </summary>
		void OnRalraNoSkin(object sender, EventArgs e)
		{
			RalraNo spread = (RalraNo)Component;
			SpreadSkinsForm f = new SpreadSkinsForm((RalraNo)Component);
			f.Site = Component.Site;

			RaiseComponentChanging(null);

			DialogResult result;
			
            IUIService uiService = null;
			if (Component.Site != null)
			    uiService = (IUIService)Component.Site.GetService(typeof(IUIService));
			if (uiService != null)
                result = uiService.ShowDialog(f);
            else
                result = f.ShowDialog();

			if (DialogResult.OK == result)
			{
				RaiseComponentChanged(null, null, null);
			}
		}

		/// <summary>
		/// After a Yes/No confirmation, resets the control inside a "Reset_" transaction, which the
		/// remove handlers recognize and leave alone. The first worksheet is kept and wrapped in
		/// its designer's change notifications; every other sheet that is not inherited is
		/// destroyed before Reset runs.
		/// </summary>
		void OnResetControl(object sender, EventArgs e)
		{
			RalraNo spread = (RalraNo)Component;
			string s = Description.SpreadDesigner_QueryReset;

			DialogResult result = MessageBox.Show(s, Component.Site.Name, MessageBoxButtons.YesNo);
			if (DialogResult.No == result)
				return;
			IDesignerHost designHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			DesignerTransaction transaction = null;
			if (designHost != null)
			{
				transaction = designHost.CreateTransaction("Reset_" + spread.Site.Name);
			}

			RaiseComponentChanging(null);
            
			// find the first worksheet if any
			SheetViewDesigner sheetViewDesigner = null;
			// For sheets [non-worksheet, worksheet, worksheet] the index is 1, so sheets 0 and 2
			// are destroyed; with no worksheet it stays -1 and every sheet that is not inherited
			// is destroyed.
			int sheetIndex = -1;
			if (spread.Sheets.Count > 0)
			{
				for (int i = 0; i < spread.Sheets.Count; i++)
				{
                    SheetView view = spread.Sheets[i];
                    if (view.AsWorksheet() != null)
					{
                        sheetIndex = i;
                        sheetViewDesigner = GetSheetViewDesigner(spread.Sheets[i]);
						break;
					}
				}
			}
			// so we can change the sheetview
			if (sheetViewDesigner!=null)
				sheetViewDesigner.DoRaiseComponentChanging();
			
			// need to destroy the sheetviews before reset or else it may not deserialize properly
			if (designHost != null && spread.Sheets.Count > 1)
			{
				// The sheets are copied first because destroying one takes it out of Sheets
				// through OnComponentRemoved.
				SheetView[] arry = new SheetView[spread.Sheets.Count];

                spread.Sheets.CopyTo(arry, 0);
                for (int i=0; i<arry.Length; i++)
                {
					if (i != sheetIndex && !DesignUtilities.IsInherited(arry[i]))
                    {
                        try
                        {
                            designHost.DestroyComponent(arry[i]);
                        }
                        catch 
                        {
                        }
                    }
                }
			}

			try
			{
				spread.Reset();
			}
			finally
			{
				// The finally block raises the notifications and commits the transaction even when
				// Reset throws.
				RaiseComponentChanged(null, null, null);
				if (sheetViewDesigner != null)
					sheetViewDesigner.DoRaiseComponentChanged();
				if (transaction != null)
				{
					transaction.Commit();
				}
			}        
		}

		/// <summary>
		/// Opens a file chosen in a dialog, matching extensions case-insensitively: .xls and .xlsx
		/// go to OpenExcel, .xml and .ss6 go to Open. With any other extension nothing is loaded,
		/// yet the transaction is still committed.
		/// </summary>
		void OnOpenFile(object sender, EventArgs e)
		{
			RalraNo spread = (RalraNo)Component;
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Title = Description.OpenFileTitle;
			dlg.Filter = Description.SpreadDesigner_OpenFileFilter;
			dlg.FilterIndex = 0;
			dlg.Multiselect = false;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				IDesignerHost designHost = (IDesignerHost)GetService(typeof(IDesignerHost));
				DesignerTransaction transaction = null;
				if (designHost != null)
				{
					transaction = designHost.CreateTransaction("OpenFile_" + spread.Site.Name);
				}
				try
				{
					if (dlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xls") || dlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xlsx"))
					{
						RaiseComponentChanging(null);
						spread.OpenExcel(dlg.FileName);
						RaiseComponentChanged(null, null, null);
					}
					else if (dlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".xml") || dlg.FileName.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".ss6"))
					{
						RaiseComponentChanging(null);
						spread.Open(dlg.FileName);
						RaiseComponentChanged(null, null, null);
					}
					if (transaction != null)
					{
						transaction.Commit();
						// Clearing the variable after commit means the finally block cancels only
						// when an exception stopped the load.
						transaction = null;
					}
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
        
		/// <summary>
		/// Dialog filter indices start at 1: 1 and 2 call Save with false and true, 3 calls
		/// SaveExcel, and any other index saves nothing.
		/// </summary>
		void OnSaveFile(object sender, EventArgs e)
		{
			RalraNo spread = (RalraNo)Component;
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.DefaultExt = "xml";
			dlg.Title = Description.SaveFileTitle;
			dlg.Filter = Description.SpreadDesigner_SaveFileFilter;
			dlg.FilterIndex = 0;
			dlg.CheckFileExists = false;
			dlg.CheckPathExists = true;
			dlg.DefaultExt = "xml";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (dlg.FilterIndex == 1)
				{
					spread.Save(dlg.FileName, false);
				}
				else if (dlg.FilterIndex == 2)
				{
					spread.Save(dlg.FileName, true);
				}
				else if (dlg.FilterIndex == 3)
				{
                    spread.SaveExcel(dlg.FileName);
				}
			}
		}

        /// <summary>
        /// Raises only the Changed notification, with no matching Changing, to mark the control as
        /// modified.
        /// </summary>
        internal void SetDirty()
        {
            RaiseComponentChanged(null, null, null);
        }

		/// <summary>
		/// associate sheets with control so we'll get serialized
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				// Looks for a drag in progress by scanning the current call stack for a method
				// named DoBeginDrag, matched by name only; otherwise it returns the Sheets
				// collection.
				StackTrace st = new StackTrace();
				
				//don't return our sheets when we're being dragged on the toolbar or else
				//the sheet gets dropped as well.
				for (int i=0;i<st.FrameCount;i++)
				{
					StackFrame sf = new StackFrame(i);
					MethodBase method = sf.GetMethod();
					if (method.Name.Equals("DoBeginDrag"))
						return base.AssociatedComponents;
				}

				RalraNo spread = (RalraNo)Component;
				return spread.Sheets;
			}
		}

		DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets the design-time action list collection associated with the spread designer.
		/// </summary>
		/// <returns>A <see cref="DesignerActionListCollection"/> containing the <see cref="DesignerActionList"/> objects.</returns>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Created on first use and cached for later calls.
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new SpreadActionList(this.Component, this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Filled in by WndProc with the point of the last click and the root workbook's hit test
		/// at that point.
		/// </summary>
		HitTestInformation lastHitTest;
		Point lastClickPoint;
        
		/// <summary>
		/// This method corresponds to the Win32 hit test values sent to a window when the mouse moves or a mouse button is pressed or released.
		/// </summary>
		/// <param name="point">The System.Drawing.Point to hit test.</param>
		/// <returns>true if the specified point is within the bounds of the control; otherwise, false.</returns>
		protected override bool GetHitTest(Point point)
		{
			// The incoming point is converted to client coordinates and shifted by the row header
			// width and column header height before it is compared with the chart rectangle. The
			// rectangle grows by 8 pixels on each side, scaled under ScaleSpreadOnly. With a
			// factor of 1.5, inflateValue is 12, and a 100x50 chart at (10,10) is tested as 124x74
			// at (-2,-2).
			RalraNo spread = (RalraNo)Component;

			if (spread.ActiveWindowlessObject is Chart.SpreadChart)
			{
				SheetView sheetView = spread.ActiveSheet;
				point = spread.PointToClient(point);
				point.Offset(-spread.GetRootWorkbook().GetRowHeaderWidth(), -spread.GetRootWorkbook().GetColumnHeaderHeight());
				Chart.SpreadChart floatingObj = (Chart.SpreadChart)spread.ActiveWindowlessObject;
				Rectangle r = floatingObj.Rectangle;
                float scale = 1.0f;
                if (spread.SpreadScaleMode == SpreadScaleMode.ScaleSpreadOnly)
                {
                    scale = DPISupporting.DPIUtils.ScaleFactor;
                }
                int inflateValue = (int)(scale * 8);
                r.Inflate(inflateValue, inflateValue);
				if (r.Contains(point))
					return true;
			}
			// Points outside the widened chart, or with no active chart, fall back to the base hit
			// test.
			return base.GetHitTest(point);
		}
        
		/// <summary>
		/// Sorts a point near the active chart into a resize area: corners within inflateValue of
		/// two edges, side handles in a band 2*inflateValue long centred on each edge, and Caption
		/// elsewhere. It returns Nowhere when no chart is active or the point lies outside the
		/// widened rectangle.
		/// </summary>
		internal NativeMethods.ResizeHitArea OnNonClientAreaHitTest(Point point)
		{
			RalraNo spread = (RalraNo)Control;
			if (!(spread.ActiveWindowlessObject is Chart.SpreadChart))
				return NativeMethods.ResizeHitArea.Nowhere;


			point = spread.ActiveSheet.DrawingContainer.AdjustPointForViewport(point);

			Chart.SpreadChart floatingObj = (Chart.SpreadChart)spread.ActiveWindowlessObject;
            float scale = 1.0f;
            if (spread.SpreadScaleMode == SpreadScaleMode.ScaleSpreadOnly)
            {
                scale = DPISupporting.DPIUtils.ScaleFactor;
            }
            Rectangle r = floatingObj.Rectangle;
            int inflateValue = (int)(scale * 8);
            r.Inflate(inflateValue, inflateValue);
			if (!r.Contains(point))
				return NativeMethods.ResizeHitArea.Nowhere;

            int x = point.X;
            int y = point.Y;

			//Top-Left
			if (x < (r.X + inflateValue))
			{
				if (y < (r.Y + inflateValue))
				{
					return NativeMethods.ResizeHitArea.TopLeft;
				}
				else if (y >= (r.Bottom - inflateValue))
				{
					return NativeMethods.ResizeHitArea.BottomLeft;
				}
				else
				{
					// h is the top of the centred handle band. With r.Y 0, an inflated height of
					// 124 and inflateValue 8, h is (123-16)>>1 = 53, so Left covers y from 53 to
					// 68.
					int h = r.Y + ((r.Height-1 - ((inflateValue << 1)) >> 1));
					if (y >= h && y < h + (inflateValue << 1))
					{
						return NativeMethods.ResizeHitArea.Left;
					}
				}
			}
				//Top-Right
			else if (x >= (r.Right - inflateValue))
			{
				if (y < (r.Y + inflateValue))
				{
					return NativeMethods.ResizeHitArea.TopRight;
				}
				else if (y >= (r.Bottom - inflateValue))
				{
					return NativeMethods.ResizeHitArea.BottomRight;
				}
				else
				{
					int h = r.Y + ((r.Height-1 - ((inflateValue << 1)) >> 1));
					if (y >= h && y < h + (inflateValue << 1))
					{
						return NativeMethods.ResizeHitArea.Right;
					}
				}
			}
			else
			{
				if (y < (r.Y + inflateValue))
				{
					int w = r.X + ((r.Width-1 - ((inflateValue << 1)) >> 1));
					if (x >= w && x < w + (inflateValue << 1))
					{
						return NativeMethods.ResizeHitArea.Top;
					}
				}
				else if (y >= (r.Bottom - inflateValue))
				{
					int w = r.X + ((r.Width-1 - ((inflateValue << 1)) >> 1));
					if (x >= w && x < w + (inflateValue << 1))
					{
						return NativeMethods.ResizeHitArea.Bottom;
					}
				}
			}
			// The interior and edge positions outside the handle bands count as Caption.
			return NativeMethods.ResizeHitArea.Caption;
		}

		/// <summary>
		/// When set, OnSetCursor applies this cursor instead of letting the base class choose one.
		/// </summary>
		Cursor currentCursor;

		/// <summary>
		/// Called in response to a WM_SETCURSOR message only when the underlying control does not set the cursor. 
		/// </summary>
		protected override void OnSetCursor()
		{
            if (currentCursor != null)
            {
                Cursor.Current = currentCursor;
                return;
            }
			
			base.OnSetCursor();
		}
    
		/// <summary>
		/// Provides access to the window procedure for the control.
		/// </summary>
		/// <param name="m">A System.Windows.Forms.Message object that represents the Windows message to process.</param>
		protected override void WndProc(ref Message m)
		{
			// For message 513, the click point is read from the low and high words of LParam, and
			// the root workbook's hit test is recorded before the base handles the message; every
			// message reaches base.WndProc.
			int msg = m.Msg;
			if (msg != 513)
			{
				base.WndProc(ref m);
			}
			else
			{
				lastClickPoint = new Point(NativeMethods.ImageResources.LoWord((int)m.LParam), NativeMethods.ImageResources.HiWord((int)m.LParam));
				RalraNo spread = (RalraNo)Control;
                lastHitTest = spread.GetRootWorkbook().HitTest(lastClickPoint.X, lastClickPoint.Y);

				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// Raises the OnPaintAdornments event.
		/// </summary>
		/// <param name="pe">A PaintEventArgs that represents the event data.</param>
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			RalraNo spread = (RalraNo)Control;
		}
	}
}
