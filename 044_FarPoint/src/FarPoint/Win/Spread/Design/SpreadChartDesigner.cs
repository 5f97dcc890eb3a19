/*
 * Keeps a chart component consistent with the rest of the form at design time. It ties the chart
 * to its sheet, its context menu strip and the designer's menu commands. Initialize caches the
 * designer services and subscribes to component, selection and transaction events, and most of the
 * logic runs inside those handlers. Renaming a chart can rename its context menu strip. A chart
 * with no sheet is either re-attached to a sheet or destroyed when the last transaction commits.
 * Context menu strips that nothing references are destroyed, and Copy, Paste and Cut are disabled
 * while the chart is the primary selection and restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.Design;
using System.ComponentModel.Design.Serialization;
using System.Text.RegularExpressions;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Designer attached to a SpreadChart; the services it caches in Initialize are shared by all
    /// the event handlers below.
    /// </summary>
    internal class SpreadChartDesigner : ComponentDesigner 
    {
        /// <summary>
        /// Adds the chart's context menu strip to the base associated components, so the designer
        /// handles the strip together with the chart; charts without a strip return the base
        /// collection unchanged.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                FarPoint.Win.Spread.Chart.SpreadChart chart=Component as FarPoint.Win.Spread.Chart.SpreadChart;
                if(chart!=null && chart.ContextMenuStrip!=null)
                {
                    // A new list is built because the base collection is only read here, never
                    // changed.
                    ArrayList list=new ArrayList();
                    list.AddRange (base.AssociatedComponents);
                    list.Add(chart.ContextMenuStrip);
                    return list;
                }
                return base.AssociatedComponents;
            }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The action list is created on the first read only; the count check keeps later
                // reads from adding a second SpreadChartActionList.
                if (base.ActionLists.Count == 0)
                {
                    base.ActionLists.Add(new SpreadChartActionList(Component as FarPoint.Win.Spread.Chart.SpreadChart));
                }
                return base.ActionLists; 
            }
        }
        
        /// <summary>
        /// Caches the services and subscribes handlers; the matching unsubscriptions happen in
        /// designerHost_TransactionClosing once Component is null, so both places must list the
        /// same handlers.
        /// </summary>
        public override void  Initialize(IComponent component)
        {
            base.Initialize(component);
            componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
            commandService = (IMenuCommandService)GetService(typeof(IMenuCommandService));

            // Each service may be absent from the site, so every subscription is guarded by its
            // own null check.
            if (componentChangeService != null)  
            {  
                componentChangeService.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);  
                componentChangeService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                componentChangeService.ComponentAdding += new ComponentEventHandler(componentChangeService_ComponentAdding);
                componentChangeService.ComponentAdded += new ComponentEventHandler(componentChangeService_ComponentAdded);                
                componentChangeService.ComponentChanging += new ComponentChangingEventHandler(componentChangeService_ComponentChanging);  
                componentChangeService.ComponentChanged += new ComponentChangedEventHandler(componentChangeService_ComponentChanged);  
                componentChangeService.ComponentRename += new ComponentRenameEventHandler(componentChangeService_ComponentRename);

                
            }

            if (selectionService != null)
            {
                selectionService.SelectionChanged += new EventHandler(OnSelectionChanged);
            }

            if (designerHost != null)
            {
                designerHost.TransactionClosing += new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing);
            }
        }

        /// <summary>
        /// Reacts only to renames of this designer's own chart. Inside a transaction the old name
        /// is stored and the strip rename waits until the transaction closes; outside one the
        /// rename is handled at once.
        /// </summary>
        private void componentChangeService_ComponentRename(object sender, ComponentRenameEventArgs e)
        {
            if (e.Component == Component)
            {
                FarPoint.Win.Spread.Chart.SpreadChart chart = Component as FarPoint.Win.Spread.Chart.SpreadChart;
                if (chart!=null)
                {
                    IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

                    if (host != null && host.InTransaction)
                    {
                        // The old name is stored even when no handler is attached, because
                        // host_TransactionClosed reads it later from this field.
                        oldComponentName = e.OldName;
                        // For these four transaction descriptions no handler is attached, so
                        // renames made by those bulk operations never prompt about the strip.
                        if (host.TransactionDescription != "RenameSheetViews"
                            && host.TransactionDescription != "RenameSpreadCharts"
                            && host.TransactionDescription != "wizardRestorSpread"
                            && host.TransactionDescription != "SpreadDesigner_Applying")
                            host.TransactionClosed += new DesignerTransactionCloseEventHandler(host_TransactionClosed);
                    }
                    else
                    {
                        // With a null sender the handler finds no host to unsubscribe from and
                        // opens no transaction, so the strip rename runs without one.
                        host_TransactionClosed(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when all of these hold: the chart sits on a sheet, its strip is a
        /// SpreadChartContextMenuStrip, no undo is running, the chart is sited in a container, and
        /// the loop finds no other chart or Control using the same strip. A shared strip is
        /// therefore never renamed after one chart.
        /// </summary>
        public static bool CanChangeContextMenuName(FarPoint.Win.Spread.Chart.SpreadChart chart, UndoEngine undoEngine)
        {
            if (chart.GetSheetView() != null && chart.ContextMenuStrip is FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip)
            {
                // A null undo engine counts as "no undo in progress".
                if (undoEngine==null || !undoEngine.UndoInProgress)
                {
                    if (chart.Site != null && chart.Site.Container != null)
                    {
                        bool found = false;
                        foreach (IComponent comp in chart.Site.Container.Components)
                        {
                            // The chart itself is skipped in this branch, so only other charts
                            // holding the same strip set found.
                            if (comp is FarPoint.Win.Spread.Chart.SpreadChart  && comp!=chart)
                            {
                                if (((FarPoint.Win.Spread.Chart.SpreadChart)comp).ContextMenuStrip != chart.ContextMenuStrip)
                                    continue;
                                found = true;
                                break;
                            }
                            else if (comp is Control  && ((Control)comp).ContextMenuStrip == chart.ContextMenuStrip)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Callers must pass a chart whose ContextMenuStrip and Site are non-null, because both are
        /// dereferenced without checks.
        /// </summary>
        public static void ChangeContextMenuName(FarPoint.Win.Spread.Chart.SpreadChart chart, string oldChartName, INameCreationService ncs)
        {
            // Example: with old chart name "chart1", a strip named "Chart1_Menu" matches because
            // of IgnoreCase, the group "name" is "Menu", and a chart now named "chartA" gives the
            // new name "chartA_Menu". The pattern has no anchors, so a match anywhere in the
            // strip's name counts.
            Regex regex = new Regex(oldChartName + @"_(?<name>.+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (chart.ContextMenuStrip.Site != null)
            {
                Match match = regex.Match(chart.ContextMenuStrip.Site.Name);
                if (match.Success)
                {
                    string newName = chart.Site.Name + "_" + match.Groups["name"].Value;
                    // When the naming service rejects the derived name, a fresh generated name
                    // replaces it, so the suffix is lost.
                    if (ncs != null && !ncs.IsValidName(newName))
                    {
                        newName = ncs.CreateName(chart.Site.Container, typeof(FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip));
                    }
                    chart.ContextMenuStrip.Site.Name = newName;
                }
            }
        }

        /// <summary>
        /// Runs once per rename: it unsubscribes itself first, then asks the user before renaming
        /// the strip to match the chart's new name.
        /// </summary>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            IDesignerHost host=sender as IDesignerHost ;
            if (host != null)
            {
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(host_TransactionClosed);
            }
            // The chart may already be gone by the time the transaction closes, so there is
            // nothing to rename.
            if (Component == null)
            {
                return;
            }
            FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)Component;
            if (CanChangeContextMenuName(chart, (UndoEngine)GetService(typeof(UndoEngine))))
            {
                if (chart.ContextMenuStrip == null || chart.ContextMenuStrip.Site == null)
                    return;
               
                // Uses oldComponentName stored by componentChangeService_ComponentRename; the
                // matching and naming follow the same steps as ChangeContextMenuName.
                Regex regex = new Regex(oldComponentName + @"_(?<name>.+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Match match = regex.Match(chart.ContextMenuStrip.Site.Name);
                if (match.Success)
                {
                    string result = FarPoint.Win.Spread.DesignTime.Description.SpreadChartDesigner_QueryRenameContextMenuStrip;
                    string title = FarPoint.Win.Spread.DesignTime.Description.SpreadChartDesigner_RenameContextMenuStrip;
                    // The strip is renamed only when the user answers Yes; No leaves its old name
                    // in place.
                    if (System.Windows.Forms.MessageBox.Show(result, title, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        DesignerTransaction transaction = null;
                        try
                        {
                            if (host != null)
                            {
                                // The description "RenameSpreadCharts" is one that
                                // componentChangeService_ComponentRename ignores, so this inner
                                // rename does not set off another prompt.
                                transaction = host.CreateTransaction("RenameSpreadCharts");
                            }

                            INameCreationService ncs = (INameCreationService)GetService(typeof(INameCreationService));

                            string newName = chart.Site.Name + "_" + match.Groups["name"].Value;
                            if (ncs != null && !ncs.IsValidName(newName))
                            {
                                newName = ncs.CreateName(chart.Site.Container, typeof(FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip));
                            }
                            chart.ContextMenuStrip.Site.Name = newName;

                            if (transaction != null)
                            {
                                transaction.Commit();
                            }
                        }
                        catch
                        {
                            // Any failure during the rename cancels the transaction, and the
                            // exception goes no further.
                            if (transaction != null)
                            {
                                transaction.Cancel();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the outermost transaction commits. A chart left without a sheet is kept
        /// if a SheetView named by its SheetName still lists it, and is destroyed otherwise.
        /// Afterwards, if the designer's component is null, every subscription made in Initialize
        /// is removed.
        /// </summary>
        private void designerHost_TransactionClosing(object sender, DesignerTransactionCloseEventArgs e)
        {
            if (e.LastTransaction && e.TransactionCommitted)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                // Nothing is destroyed while the designer host is loading.
                if ( host!=null && !host.Loading && Component is FarPoint.Win.Spread.Chart.SpreadChart)
                {
                    FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)Component;
                    if (chart.GetSheetView() == null)
                    {
                        // IgnoreDestroyInDesignMode lets a sheetless chart survive the commit.
                        if (!chart.IgnoreDestroyInDesignMode)
                        {
                            foreach (IComponent comp in chart.Site.Container.Components)
                            {
                                if (comp is SheetView && comp.Site.Name == chart.SheetName)
                                {
                                    SheetView sheetView = (SheetView)comp;
                                    // The early return also skips the unsubscription block below,
                                    // so the handlers stay attached.
                                    if (sheetView.Charts.Contains(chart))
                                        return;
                                }
                            }

                            // The handler is detached before the chart is destroyed, so it is not
                            // entered again for any transaction that destroying the chart may
                            // open.
                            host.TransactionClosing -= new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing);
                            IComponentChangeService componentChangeService;

                            componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                            SheetView sheetView0 = chart.GetSheetView();
                            // The changing and changed notifications are raised before
                            // DestroyComponent so that listeners record the chart as modified
                            // first.
                            componentChangeService.OnComponentChanging(chart, null);
                            componentChangeService.OnComponentChanged(chart, null, null, null);
                            host.DestroyComponent(chart);
                        }
                    }
                }
                // Component is checked again here because destroying the chart above can leave it
                // null.
                if (Component == null)
                {
                    if (componentChangeService != null)
                    {
                        componentChangeService.ComponentRemoving -= new ComponentEventHandler(componentChangeService_ComponentRemoving);
                        componentChangeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                        componentChangeService.ComponentAdding -= new ComponentEventHandler(componentChangeService_ComponentAdding);
                        componentChangeService.ComponentAdded -= new ComponentEventHandler(componentChangeService_ComponentAdded);
                        componentChangeService.ComponentChanging -= new ComponentChangingEventHandler(componentChangeService_ComponentChanging);
                        componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(componentChangeService_ComponentChanged);
                        componentChangeService.ComponentRename -= new ComponentRenameEventHandler(componentChangeService_ComponentRename);
                    }

                    if (selectionService != null)
                    {
                        selectionService.SelectionChanged -= new EventHandler(OnSelectionChanged);
                    }

                    if (host != null)
                    {
                        host.TransactionClosing -= new DesignerTransactionCloseEventHandler(designerHost_TransactionClosing);
                    }
                }
            }
        }

        /// <summary>
        /// Handles two cases. A chart whose SheetName changed is added to the named sheet. A change
        /// to DataSource on a RalraNo destroys charts that have no sheet and prunes sheetless
        /// charts from every sheet's Charts list.
        /// </summary>
        private void componentChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Component is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                FarPoint.Win.Spread.Chart.SpreadChart chart=(FarPoint.Win.Spread.Chart.SpreadChart)e.Component;
                if ((e.Member != null && e.Member.Name == "SheetName"))
                {
                    // The sheet is looked up by component name in the container, so SheetName must
                    // match a SheetView's site name.
                    SheetView sheetView = (SheetView)chart.Site.Container.Components[chart.SheetName];
                    // The chart is added only if the sheet's Charts list lacks it and the
                    // DrawingContainer holds no object with the chart's name, which prevents
                    // duplicate entries.
                    if (sheetView != null && sheetView.Charts.IndexOf (chart) == -1 &&
                         sheetView.DrawingContainer.ContainedObjects.Find(chart.Name) == null)
                        sheetView.Charts.Add(chart);
                }
            }
            else if (e.Component is RalraNo && e.Member != null && e.Member.Name == "DataSource")
            {
                RalraNo spread=(RalraNo)e.Component;
                if (spread.Site!=null && spread.Site.Container is IDesignerHost)
                {
                    // The components are copied into an array first because DestroyComponent
                    // removes items from the container while the loop is still running.
                    int count = spread.Site.Container.Components.Count;
                    IComponent[] components = new IComponent[count];
                    spread.Site.Container.Components.CopyTo(components, 0);
                    IDesignerHost host =(IDesignerHost)spread.Site.Container;
                    for (int i = 0; i < count; i++)
                    {
                        if (components[i] is FarPoint.Win.Spread.Chart.SpreadChart)
                        {
                            FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)components[i];
                            if (chart.GetSheetView() == null)
                            {
                                host.DestroyComponent(chart);
                            }
                        }
                        else if (components[i] is SheetView)
                        {
                            SheetView sheetView = (SheetView)components[i];
                            // Walks backwards so that RemoveInternal does not shift the indices
                            // still to be visited; for example, with three charts, removing index
                            // 2 leaves indices 0 and 1 unchanged.
                            for (int j = sheetView.Charts.Count - 1; j >= 0; j--)
                            {
                                FarPoint.Win.Spread.Chart.SpreadChart chart = sheetView.Charts[j];
                                if (chart.GetSheetView() == null)
                                {
                                    sheetView.Charts.RemoveInternal(chart);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void componentChangeService_ComponentChanging(object sender, ComponentChangingEventArgs e)
        {
            
        }

        /// <summary>
        /// When a SheetView is added, every sheetless chart whose SheetName equals the new sheet's
        /// site name is attached to it, using the same duplicate checks as the SheetName case
        /// above.
        /// </summary>
        private void componentChangeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
            if (e.Component is SheetView)
            {
                SheetView sheetView = (SheetView)e.Component;
                if (sheetView.Site != null)
                {
                    foreach (IComponent comp in sheetView.Site.Container.Components)
                    {
                        if (comp is FarPoint.Win.Spread.Chart.SpreadChart)
                        {
                            FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)comp;
                            if (chart.GetSheetView() == null && !string.IsNullOrEmpty(chart.SheetName) 
                                && chart.SheetName.Equals(sheetView.Site.Name)
                                && sheetView != null && sheetView.Charts.IndexOf(chart) == -1
                                && sheetView.DrawingContainer.ContainedObjects.Find(chart.Name) == null)
                            {
                                sheetView.Charts.Add(chart);
                            }
                        }
                    }
                }
            }
        }

        private void componentChangeService_ComponentAdding(object sender, ComponentEventArgs e)
        {
            
        }

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            
        }

        /// <summary>
        /// Makes the chart's sheet the active sheet when this chart is the only selection. It also
        /// disables Copy, Paste and Cut while the chart is the primary selection and re-enables
        /// them when it is not.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)Component;
            // A chart's Parent is taken to be the RalraNo only while the chart is on a sheet;
            // otherwise nothing is activated.
            RalraNo spread = (chart == null || chart.GetSheetView() == null) ? null : (RalraNo)chart.Parent;

            
            ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
            if (selectionService != null && spread != null)
            {
                // The active sheet is set only when it differs from the chart's sheet, so
                // selecting a chart on the active sheet changes nothing.
                if (selectionService.SelectionCount == 1
                    && selectionService.GetComponentSelected(chart)
                    && chart.GetSheetView() != null
                    && chart.GetSheetView() != spread.ActiveSheet)
                    spread.ActiveSheet = chart.GetSheetView();
            }
            if (commandService != null)
            {
                // The list of commands to disable is built once and reused on later selection
                // changes.
                if (disableCommands == null)
                {
                    disableCommands = new List<CommandID>();
                    disableCommands.Add(StandardCommands.Copy);
                    disableCommands.Add(StandardCommands.Paste);
                    disableCommands.Add(StandardCommands.Cut);
                }

                if (selectionService.PrimarySelection == Component)
                    RemoveDisableMenuCommands(commandService);
                else
                    RestoreDisableMenuCommands(commandService);
            }
        }

        /// <summary>
        /// When a chart is removed, it is taken out of its sheet's Charts list and strips left
        /// unused are destroyed. When this chart's own strip is removed, the chart's
        /// ContextMenuStrip property is cleared.
        /// </summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            if (e.Component is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)e.Component;
                SheetView sheetView = chart.GetSheetView();
                // The flag doubles as a re-entrancy guard: if it is already set, the sheet is in
                // the middle of its own removal and the list is left alone.
                if (sheetView != null && !sheetView.IgnoreRemoveChartFromSheetView)
                {
                    // The previous flag value is restored after the removal rather than hard-set
                    // to false.
                    bool oldValue = sheetView.IgnoreRemoveChartFromSheetView;
                    sheetView.IgnoreRemoveChartFromSheetView = true;
                    sheetView.Charts.Remove(chart);
                    sheetView.IgnoreRemoveChartFromSheetView = oldValue;
                }
                // Passing true makes the removed chart's own reference count as a user, so its
                // strip is not destroyed here.
                ClearUnusedSpreadChartContextMenuStrip(chart, true);
            }
            else if (e.Component is ContextMenuStrip && Component != null)
            {
                FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)Component;
                if (chart.ContextMenuStrip == e.Component)
                {
                    // Clearing the property between the changing and changed notifications, with
                    // the removed strip as the old value, lets the designer record the change.
                    PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(FarPoint.Win.Spread.Chart.SpreadChart))["ContextMenuStrip"];
                    IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                    changeService.OnComponentChanging(chart, descriptor);
                    chart.ContextMenuStrip = null;
                    changeService.OnComponentChanged(chart, descriptor, e.Component, null);
                }
            }
        }

        /// <summary>
        /// Destroys every SpreadChartContextMenuStrip in the host container that no Control and no
        /// counted chart references. Example: strips A and B, and only this chart references A.
        /// With includeCurrentChart false, both A and B are destroyed; with true, only B is
        /// destroyed.
        /// </summary>
        internal static void ClearUnusedSpreadChartContextMenuStrip(FarPoint.Win.Spread.Chart.SpreadChart chart, bool includeCurrentChart)
        {
            if (chart.DesignMode)
            {
                IDesignerHost host = (IDesignerHost)chart.Site.GetService(typeof(IDesignerHost));
                if (host == null)
                    return;
                // Inside the transaction that creates a new strip, the current chart's reference
                // always counts, so the strip being assigned is kept.
                if (host.InTransaction && host.TransactionDescription=="Create New Chart Context Menu Strip")
                {
                    includeCurrentChart = true;
                }
                // find all tips
                List<IComponent> components = new List<IComponent>();
                List<FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip> tips = new List<FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip>();
                foreach (IComponent comp in host.Container.Components)
                {
                    if (comp is FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip)
                    {
                        tips.Add((FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip)comp);
                    }
                    else if (comp is Control || comp is FarPoint.Win.Spread.Chart.SpreadChart)
                    {
                        components.Add(comp);
                    }
                }

                // Each strip is checked against the whole collected component list and destroyed
                // as soon as no user is found.
                for (int i = tips.Count - 1; i >=0; i--)
                {
                    bool canRemove = true;
                    foreach (IComponent comp in components)
                    {
                        if ((comp is Control && ((Control)comp).ContextMenuStrip == tips[i])
                            || (comp is FarPoint.Win.Spread.Chart.SpreadChart && (includeCurrentChart || comp != chart) && ((FarPoint.Win.Spread.Chart.SpreadChart)comp).ContextMenuStrip == tips[i]))
                        {
                            canRemove = false;
                            break;
                        }
                    }
                    if (canRemove)
                    {
                        host.DestroyComponent(tips[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Chart name from before a rename, written by componentChangeService_ComponentRename and
        /// read later by host_TransactionClosed.
        /// </summary>
        private string oldComponentName;

        #region disable some menu commands when spread chart designer is editing
        private List<CommandID> disableCommands;
        private IComponentChangeService componentChangeService;
        private ISelectionService selectionService;
        private IDesignerHost designerHost;

        private IMenuCommandService commandService;
        /// <summary>
        /// Commands this designer disabled itself; only these are re-enabled on restore.
        /// </summary>
        private List<MenuCommand> removedCommands;

        /// <summary>
        /// Disables each listed command that exists and is enabled, and records it. Commands that
        /// were already disabled are not recorded, so a second call before a restore adds no
        /// duplicates and never re-enables commands disabled elsewhere.
        /// </summary>
        private void RemoveDisableMenuCommands(IMenuCommandService commandService)
        {
            if(commandService==null || this.disableCommands==null || this.disableCommands.Count==0)
                return;
            
            MenuCommand command=null;

            // The lock uses the static SyncRoot shared across charts, so command toggling by
            // different chart designers does not interleave.
            lock (FarPoint.Win.Spread.Chart.SpreadChart.SyncRoot)
            {
                foreach (CommandID ci in this.disableCommands)
                {
                    if(this.removedCommands==null)
                        removedCommands=new List<MenuCommand>();

                    try
                    {
                        command=commandService.FindCommand(ci);
                        if (command != null && command.Enabled == true)
                        {
                            command.Enabled = false;
                            removedCommands.Add(command);
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Re-enables the recorded commands in order and empties the list, so a repeated call does
        /// nothing until the next RemoveDisableMenuCommands.
        /// </summary>
        private void RestoreDisableMenuCommands(IMenuCommandService commandService)
        {
            if (commandService != null && this.removedCommands != null && this.removedCommands.Count > 0)
            {
                lock (FarPoint.Win.Spread.Chart.SpreadChart.SyncRoot)
                {
                    while (this.removedCommands.Count > 0)
                    {
                        this.removedCommands[0].Enabled = true;
                        this.removedCommands.RemoveAt(0);
                    }
                }
            }
        }
        #endregion
    }
}
