/*
 * Supplies the Windows Forms design-time behavior for the RalraNo control. It prepares a newly
 * dropped control, offers designer verbs and smart-tag actions, and uses reflection to launch the
 * designer dialog and wizard from a separately loaded assembly. Initialize subscribes to the
 * host's component-change and selection services, and Dispose detaches the same handlers. Through
 * them, sheet removal, control renames and selection changes flow back into the control's Sheets
 * collection, the site names of its sheets and charts, and ActiveSheetIndex. Dialog edits are
 * wrapped in RaiseComponentChanging/RaiseComponentChanged, often inside a named
 * DesignerTransaction, and the removal handlers test for the "Reset_" transaction name to hold
 * back their own notifications. Left-button clicks are recorded, and the active chart is
 * hit-tested with an enlarged grab margin for moving and resizing it.
 */
namespace FarPoint.Win.Spread.Design
{
    using FarPoint.Win.Spread.DesignTime;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Xml;
    using Microsoft.Win32;

    /// <summary>This class shows the design-time support for the FarPoint Spread designer</summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SpreadDesigner : ControlDesigner
    {
        /// <summary>
        /// Class role: a control designer for RalraNo that opens the full designer, resets the
        /// control and edits skins, keeps sheets and charts in step on remove and rename, and
        /// handles chart hit testing and cursors. Every handler attached in Initialize is detached
        /// again in Dispose.
        /// </summary>
        private IComponentChangeService changeNotificationService;
        /// <summary>
        /// Selection service taken from the host in Initialize. OnSelectionChanged reads it
        /// directly, and Dispose unsubscribes through it, so that handler only runs while this
        /// field is set.
        /// </summary>
        private ISelectionService selectionService;
        /// <summary>
        /// Copy of the control's sheets taken in designer_Applying, before the dialog applies its
        /// changes. designer_Applied walks this copy to find sheet objects that no view holds any
        /// more.
        /// </summary>
        private SheetView[] designerSheets;
        /// <summary>
        /// Transaction opened by designer_Applying and committed by designer_Applied. It stays
        /// assigned after the commit, which is why ShowSpreadDesigner checks Committed before
        /// cancelling it when the dialog closes.
        /// </summary>
        private DesignerTransaction transaction;
        /// <summary>
        /// Full assembly name passed to ITypeResolutionService.ReferenceAssembly in Initialize; any
        /// failure there is swallowed.
        /// </summary>
        private const string INPUTMAN_ASSEMBLY = "GrapeCity.Win.PluginInputMan, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457";
        /// <summary>
        /// AppContext switch name that OnResetControl turns off while its confirmation message box
        /// is open.
        /// </summary>
        private const string ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS = "Switch.System.Windows.Forms.AccessibleObject.NoClientNotifications";
        /// <summary>
        /// Re-entrancy guard for OnComponentRemoved, which removes sheets itself while running. It
        /// is internal, so code elsewhere in the assembly can also silence that handler.
        /// </summary>
        internal bool ignoreComponentRemoved;
        /// <summary>
        /// Re-entrancy guard for ChangeNotificationService_ComponentRemoving, held while that
        /// handler raises its own change notifications.
        /// </summary>
        private bool ignoreComponentRemoving;
        /// <summary>
        /// Built on the first read of ActionLists and reused after that.
        /// </summary>
        private DesignerActionListCollection actionLists;
        /// <summary>
        /// Workbook hit-test result for the most recent left-button press, filled in by WndProc.
        /// </summary>
        private HitTestInformation lastHitTest;
        /// <summary>
        /// Position of the most recent left-button press, unpacked from the message's LParam in
        /// WndProc.
        /// </summary>
        private Point lastClickPoint;
        /// <summary>
        /// Cursor that OnSetCursor shows in place of the default designer cursor whenever this is
        /// not null.
        /// </summary>
        private Cursor currentCursor;

        /// <summary>Performs customized initialization that allows the designer to add event handlers to the control and to get and use services.</summary>
        /// <param name="component">The IComponent being designed</param>
        public override void Initialize(IComponent component)
        {
            // This must run first, because it attaches the component, and GetService below reaches
            // the host's services through the component's site.
            base.Initialize(component);
            IDesignerHost host = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                // The control's Name is kept equal to its site name so both report the same
                // identifier.
                RalraNo control = base.Component as RalraNo;
                if ((control != null) && (control.Site != null))
                {
                    control.Name = control.Site.Name;
                }
                // Runs only for a freshly created control: not while the host is loading existing
                // designer code, and not when a RalraNoCodeDomSerializer is registered as a host
                // service.
                if (!host.Loading && (host.GetService(typeof(RalraNoCodeDomSerializer)) == null))
                {
                    // Only an exact RalraNo is reset to LegacyBehaviors.None and default state; a
                    // derived type keeps whatever its constructor set up.
                    if (typeof(RalraNo) == control.GetType())
                    {
                        control.LegacyBehaviors = LegacyBehaviors.None;
                        control.Reset();
                    }
                    // A new control must start with at least one sheet, so one is added when none
                    // exists after the reset.
                    if (control.Sheets.Count == 0)
                    {
                        control.AddNewSheetView(-1, null, 500, 500, true, false);
                    }
                }
                // Every handler attached here is removed again in Dispose with matching delegates.
                this.changeNotificationService = (IComponentChangeService) host.GetService(typeof(IComponentChangeService));
                if (this.changeNotificationService != null)
                {
                    this.changeNotificationService.ComponentRemoving += new ComponentEventHandler(this.ChangeNotificationService_ComponentRemoving);
                    this.changeNotificationService.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
                    this.changeNotificationService.ComponentRename += new ComponentRenameEventHandler(this.OnComponentRenamed);
                }
                this.selectionService = (ISelectionService) host.GetService(typeof(ISelectionService));
                if (this.selectionService != null)
                {
                    this.selectionService.SelectionChanged += new EventHandler(this.OnSelectionChanged);
                }
            }
            // Asks the type resolution service to reference the assembly named by
            // INPUTMAN_ASSEMBLY. A missing assembly or a throwing service is ignored, so designer
            // start-up continues either way.
            ITypeResolutionService service = (ITypeResolutionService) this.GetService(typeof(ITypeResolutionService));
            if (service != null)
            {
                try
                {
                    service.ReferenceAssembly(new AssemblyName(INPUTMAN_ASSEMBLY));
                }
                catch
                { }
            }
        }

        // This is run when a component is deleted from the form.
        // Cases where things are deleted from a collection are handled by OnComponentRemoved
        /// <summary>Provides notification that the component is about to be destroyed.</summary>
        private void ChangeNotificationService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            // Guard so that a nested ComponentRemoving raised while this handler is running
            // returns at once.
            if (this.ignoreComponentRemoving)
            {
                return;
            }
            this.ignoreComponentRemoving = true;
            RalraNo activeSpread = null;
            // Finds the RalraNo that owns the component being removed: a sheet names it directly,
            // and a chart names it through the sheet it sits on. Any other component leaves
            // activeSpread null, and nothing more happens.
            if (e.Component is SheetView)
            {
                activeSpread = ((SheetView) e.Component).RalraNo;
            }
            else if (e.Component is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                // A chart that is not placed on a sheet yields null here and is ignored.
                SheetView sp = ((FarPoint.Win.Spread.Chart.SpreadChart) e.Component).GetSheetView();
                if (sp != null)
                {
                    activeSpread = sp.RalraNo;
                }
            }
            if (activeSpread != null)
            {
                RalraNo control = (RalraNo) base.Component;
                // Acts only when the removed item belongs to this control, workbook data is not
                // already being serialized, and the Style legacy bit is clear.
                if ((activeSpread == control) && (!control.SerializingWorkbookData && ((control.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)))
                {
                    IDesignerHost host = (IDesignerHost) this.GetService(typeof(IDesignerHost));
                    // Skipped inside this control's "Reset_" transaction (see OnResetControl,
                    // which raises its own whole-component change pair) or any open transaction
                    // whose description mentions LegacyBehaviors.
                    bool flag = (host != null) && host.InTransaction && ((host.TransactionDescription == ("Reset_" + ((RalraNo) base.Component).Site.Name)) || host.TransactionDescription.Contains("LegacyBehaviors"));
                    if (!flag)
                    {
                        // SerializingWorkbookData is set only for the span of one whole-component
                        // changing/changed pair. Listeners reacting to that pair therefore see it
                        // set, and the condition above blocks a second pass while it is.
                        control.SerializingWorkbookData = true;
                        base.RaiseComponentChanging(null);
                        base.RaiseComponentChanged(null, null, null);
                        control.SerializingWorkbookData = false;
                    }
                }
            }
            this.ignoreComponentRemoving = false;
        }

        /// <summary>
        /// True only when a designer host exists and has a transaction open; false when there is no
        /// host.
        /// </summary>
        internal bool InTransaction
        {
            get
            {
                IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
                return ((service != null) && service.InTransaction);
            }
        }

        // This is run when a direct collection member such as a sheet is removed.
        /// <summary>Provides notification that a component has been removed from the container.</summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            // Guard so that a ComponentRemoved raised while this handler is running returns at
            // once instead of re-entering.
            if (this.ignoreComponentRemoved)
            {
                return;
            }
            this.ignoreComponentRemoved = true;
            RalraNo control = (RalraNo) base.Component;
            // A removed component that was the data source is unbound. Sheet handling below
            // applies only to sheets still in this control's collection.
            if (e.Component == control.DataSource)
            {
                control.DataSource = null;
            }
            else if ((e.Component is SheetView) && control.Sheets.Contains((SheetView) e.Component))
            {
                // component stays null when the removed sheet is the only one, so nothing is
                // selected afterwards.
                IComponent component = null;
                int index = control.Sheets.IndexOf((SheetView) e.Component);
                int num2 = control.Sheets.Count;
                // Picks the neighbour to show next: the following sheet, or the previous one when
                // the last sheet goes. With 3 sheets, removing index 2 picks index 1, and removing
                // index 0 picks the sheet at index 1.
                if (num2 > 1)
                {
                    if (index == (num2 - 1))
                    {
                        index = num2 - 2;
                    }
                    else
                    {
                        index++;
                    }
                    component = control.Sheets[index];
                }
                // flag is true when the Style legacy bit is clear. The Sheets change notification
                // is raised only when that bit is set and no "Reset_" transaction for this control
                // is open.
                bool flag = (control.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
                IDesignerHost host = (IDesignerHost) this.GetService(typeof(IDesignerHost));
                bool flag2 = ((host != null) && host.InTransaction) && (host.TransactionDescription == ("Reset_" + ((RalraNo) base.Component).Site.Name));
                if (!flag2 && !flag)
                {
                    base.RaiseComponentChanging(TypeDescriptor.GetProperties(control)["Sheets"]);
                }
                control.Sheets.Remove(e.Component as SheetView, true);
                if (!flag2 && !flag)
                {
                    base.RaiseComponentChanged(TypeDescriptor.GetProperties(control)["Sheets"], null, null);
                }
                if (component != null)
                {
                    // The neighbour sheet is shown by selecting it, which OnSelectionChanged turns
                    // into an ActiveSheetIndex change. Without a selection service, the index is
                    // set directly.
                    ISelectionService service2 = (ISelectionService) this.GetService(typeof(ISelectionService));
                    if (service2 != null)
                    {
                        service2.SetSelectedComponents(new object[] { component }, SelectionTypes.Auto);
                    }
                    else
                    {
                        control.ActiveSheetIndex = index;
                    }
                }
            }
            this.ignoreComponentRemoved = false;
        }

        private void OnComponentRenamed(object sender, ComponentRenameEventArgs e)
        {
            // Only renames of this control matter. Inside a transaction, the sheet renaming waits
            // until the transaction closes, when the new site name is final; otherwise it runs at
            // once.
            if (e.Component == ((ControlDesigner) this).Control)
            {
                IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
                if ((service != null) && service.InTransaction)
                {
                    service.TransactionClosed += new DesignerTransactionCloseEventHandler(this.host_TransactionClosed);
                }
                else
                {
                    // Called directly with null arguments, which host_TransactionClosed reads as
                    // having no host.
                    this.host_TransactionClosed(null, null);
                }
            }
        }

        // This is run after a control is renamed, if applicable (or just after OnComponentRenamed if not being run within a transaction)
        /// <summary>Notifies that a change is complete.</summary>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            // sender is null when the call comes straight from OnComponentRenamed; in that case
            // there is nothing to unsubscribe and no transaction is created.
            IDesignerHost host = sender as IDesignerHost;
            RalraNo control = (RalraNo) base.Control;
            string sMessage = null;
            bool flag = false;
            bool flag2 = false;
            // Scans for charts to choose the question text. The first text mentions charts and
            // their context menu strips and is used when any chart uses a
            // SpreadChartContextMenuStrip. The second mentions charts and is used when charts
            // exist. The third covers sheets only. Both loops stop at the first such menu strip.
            foreach (SheetView sheet in control.Sheets)
            {
                if (0 < sheet.Charts.Count)
                {
                    flag = true;
                    foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sheet.Charts)
                    {
                        if (chart.ContextMenuStrip is FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip)
                        {
                            flag2 = true;
                            break;
                        }
                    }
                    if (flag2)
                    {
                        break;
                    }
                }
            }
            if (flag)
            {
                if (flag2)
                {
                    sMessage = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_QueryRenameSheetsChartsContextMenuStrips;
                }
                else
                {
                    sMessage = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_QueryRenameSheetsCharts;
                }
            }
            else
            {
                sMessage = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_QueryRenameSheets;
            }
            string sCaption = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_RenameSheets;
            if (host != null)
            {
                // Unsubscribes before anything else, so this runs once for this rename and not
                // again when later transactions close.
                host.TransactionClosed -= new DesignerTransactionCloseEventHandler(this.host_TransactionClosed);
            }
            UndoEngine engine = (UndoEngine) this.GetService(typeof(UndoEngine));
            // No question is asked while an undo is running, so undoing a rename does not rename
            // the sheets and charts a second time.
            if ((engine == null) || !engine.UndoInProgress)
            {
                if (DialogResult.Yes == MessageBox.Show(null, sMessage, sCaption, MessageBoxButtons.YesNo))
                {
                    // When available, the name service checks each composed name and supplies a
                    // generated one if it rejects it.
                    INameCreationService service = (INameCreationService) this.GetService(typeof(INameCreationService));
                    DesignerTransaction transaction = null;
                    if (host != null)
                    {
                        // All site renames go into one "RenameSheetViews" transaction so they can
                        // be undone together; without a host they are applied with no transaction.
                        transaction = host.CreateTransaction("RenameSheetViews");
                    }
                    // The prefix is the site name when the control is sited, otherwise its Name
                    // property.
                    string str2 = (control.Site != null) ? control.Site.Name : control.Name;
                    foreach (SheetView view2 in control.Sheets)
                    {
                        // Sheet site names become "<controlName>_<SheetName>", for example
                        // "ralraNo1_Sheet1". When the name is invalid, the name service generates
                        // one instead.
                        string name = str2 + "_" + view2.SheetName;
                        if ((service != null) && !service.IsValidName(name))
                        {
                            name = service.CreateName(control.Site.Container, typeof(SheetView));
                        }
                        view2.Site.Name = name;
                        foreach (FarPoint.Win.Spread.Chart.SpreadChart chart2 in view2.Charts)
                        {
                            if (chart2.Site != null)
                            {
                                // The chart's old site name is kept so its context menu can be
                                // renamed from it afterwards.
                                string str4 = chart2.Site.Name;
                                // Chart names follow the same pattern one level deeper, for
                                // example "ralraNo1_Sheet1_Chart1".
                                string str5 = name + "_" + chart2.Name;
                                if ((service != null) && !service.IsValidName(str5))
                                {
                                    str5 = service.CreateName(control.Site.Container, typeof(FarPoint.Win.Spread.Chart.SpreadChart));
                                }
                                chart2.Site.Name = str5;
                                // DesignName is kept equal to the chart's new site name.
                                chart2.DesignName = str5;
                                // The context menu is renamed only when SpreadChartDesigner allows
                                // it for the current undo engine state.
                                if (SpreadChartDesigner.CanChangeContextMenuName(chart2, (UndoEngine) this.GetService(typeof(UndoEngine))))
                                {
                                    SpreadChartDesigner.ChangeContextMenuName(chart2, str4, service);
                                }
                            }
                        }
                    }
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>Provides notification that the selection changed.</summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            RalraNo control = (RalraNo) base.Component;
            // A chart that is still moving or resizing when the selection changes has that
            // operation cancelled, so it does not carry on under a different selection.
            if (control.ActiveWindowlessObject is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                FarPoint.Win.Spread.Chart.SpreadChart activeWindowlessObject = (FarPoint.Win.Spread.Chart.SpreadChart) control.ActiveWindowlessObject;
                if (activeWindowlessObject.IsMoving || (activeWindowlessObject.IsMovingStarted || (activeWindowlessObject.IsResizing || activeWindowlessObject.IsResizingStarted)))
                {
                    activeWindowlessObject.ChangingCancel();
                }
            }
            // Selecting one of this control's sheets makes it the active sheet. The change is
            // raised with its old and new index so it can be undone.
            if (this.selectionService.PrimarySelection is SheetView)
            {
                SheetView primarySelection = (SheetView) this.selectionService.PrimarySelection;
                // Sheets that belong to other controls are ignored.
                if (control.Sheets.Contains(primarySelection))
                {
                    int index = control.Sheets.IndexOf(primarySelection);
                    // Nothing is raised when the selected sheet is already the active one.
                    if (control.ActiveSheetIndex != index)
                    {
                        int oldValue = control.ActiveSheetIndex;
                        base.RaiseComponentChanging(TypeDescriptor.GetProperties(control)["ActiveSheetIndex"]);
                        control.ActiveSheetIndex = index;
                        base.RaiseComponentChanged(TypeDescriptor.GetProperties(control)["ActiveSheetIndex"], oldValue, index);
                    }
                }
            }
            // When the selection is not exactly one chart, the active chart is dropped and the
            // control repainted. The exceptions are when the control itself is selected or the
            // primary selection is a Form.
            if (((this.selectionService.SelectionCount == 0) || (this.selectionService.SelectionCount > 1)) || !(this.selectionService.PrimarySelection is FarPoint.Win.Spread.Chart.SpreadChart))
            {
                if ((control.ActiveWindowlessObject is FarPoint.Win.Spread.Chart.SpreadChart) && (!this.selectionService.GetComponentSelected(control) && !(this.selectionService.PrimarySelection is Form)))
                {
                    control.ActiveWindowlessObject = null;
                    ((ControlDesigner) this).Control.Invalidate();
                }
            }
        }

        /// <summary>This method has been deprecated. Use InitializeNewComponent instead.  http://go.microsoft.com/fwlink/?linkid=14202</summary>
        [Obsolete("This method has been deprecated. Use InitializeNewComponent instead.  http://go.microsoft.com/fwlink/?linkid=14202"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public override void OnSetComponentDefaults()
        {
        }

        /// <summary>Initializes this designer to operate on the specified component.</summary>
        /// <param name="defaultValues">An IDictionary of name/value pairs that you can use to initialize component properties. The possible properties are defined by the individual designers. This value can be a null reference (Nothing in Visual Basic).</param>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            // Runs when the control is first created on the design surface. The
            // Startup/AutoLaunchDesigner setting, true by default, decides whether the full
            // designer opens right away.
            base.InitializeNewComponent(defaultValues);
            RalraNo component = (RalraNo) base.Component;
            // Convert.ToBoolean accepts both a stored "True"/"False" string and the boolean
            // default.
            if (Convert.ToBoolean(component.GetDesignerSetting("Startup", "AutoLaunchDesigner", true)))
            {
                // The control is invalidated and updated first, so it is painted before the modal
                // dialog opens.
                component.Invalidate();
                component.Update();
                this.ShowSpreadDesigner();
            }
        }

        /// <summary>Releases the resources used by the SpreadDesigner. </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            RalraNo component = (RalraNo) base.Component;
            if (disposing)
            {
                IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
                // Destroys each non-inherited sheet so the sheets leave the container along with
                // the control. The collection is copied first, because destroying a sheet leads
                // OnComponentRemoved to take it out of Sheets while the loop is running.
                if ((service != null) && (component.Sheets.Count > 0))
                {
                    SheetView[] sheetArray = new SheetView[component.Sheets.Count];
                    component.Sheets.CopyTo(sheetArray, 0);
                    foreach (SheetView view in sheetArray)
                    {
                        if (!DesignTimeHelper.IsInherited(view))
                        {
                            try
                            {
                                // A NullReferenceException while destroying one sheet is ignored,
                                // so the rest are still destroyed.
                                service.DestroyComponent(view);
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                }
                // Handlers are removed only after the sheets are destroyed, so the removal
                // handlers still run for those sheets.
                if (this.changeNotificationService != null)
                {
                    this.changeNotificationService.ComponentRemoving -= new ComponentEventHandler(this.ChangeNotificationService_ComponentRemoving);
                    this.changeNotificationService.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
                    this.changeNotificationService.ComponentRename -= new ComponentRenameEventHandler(this.OnComponentRenamed);
                }
                if (this.selectionService != null)
                {
                    this.selectionService.SelectionChanged -= new EventHandler(this.OnSelectionChanged);
                }
                GC.SuppressFinalize(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>Gets the design-time verbs supported by the FarPoint Spread control.</summary>
        /// <value>A list of supported DesignerVerb objects.</value>
        public override DesignerVerbCollection Verbs
        {
            // The designer and Reset verbs are offered only for a control that is not inherited;
            // the skin editor verb is always added. A new collection is built on every read.
            get
            {
                DesignerVerbCollection tbs = new DesignerVerbCollection();
                if (!DesignTimeHelper.IsInherited((RalraNo)this.Control))
                {
                    string text = "Spread Designer";
                    string str2 = "Reset Control";
                    text = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_SpreadDesigner;
                    str2 = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_Reset;
                    tbs.Add(new DesignerVerb(text, new EventHandler(this.OnSpreadDesigner)));
                    tbs.Add(new DesignerVerb(str2, new EventHandler(this.OnResetControl)));
                }
                string str3 = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_SpreadSkinEditor;
                tbs.Add(new DesignerVerb(str3, new EventHandler(this.OnRalraNoSkin)));
                return tbs;
            }
        }

        #region Event Handlers


        /// <summary>Occurs when the Spread Designer verb is clicked</summary>
        private void OnSpreadDesigner(object sender, EventArgs e)
        {
            this.ShowSpreadDesigner();
        }

        #endregion Event Handlers

        /// <summary>
        /// Builds a lowercase hex string with two digits per byte. Single-digit values get a
        /// leading zero, so {0x0A, 0xFF} gives "0aff", and an empty array gives an empty string.
        /// </summary>
        private static string ConvertToHexString(byte[] bytes)
        {
            StringBuilder builder = new StringBuilder();
            foreach (byte num in bytes)
            {
                // Convert.ToString with base 16 gives lowercase digits without padding; for
                // example, 10 becomes "a".
                string str = Convert.ToString(num, 0x10);
                if (str.Length < 2)
                {
                    str = "0" + str;
                }
                builder.Append(str);
            }
            return builder.ToString();
        }

        /// <summary>Loads the correct version of the designer assembly associated with Spread.</summary>
        /// <returns>Returns an Assembly.</returns>
        private static Assembly LoadDesignerAssembly()
        {
            // Builds the designer assembly's full name from this control assembly's identity,
            // reusing its version, culture and public key token.
            Assembly assembly = typeof(RalraNo).Assembly;
            AssemblyName name2 = assembly.GetName();
            string fullName = assembly.FullName;
            // The designer assembly name is chosen by whether the control assembly's simple name
            // ends in "J".
            string str2 = name2.Name.EndsWith("J") ? "FarPoint.Win.Spread.DesignJ" : "FarPoint.Win.Spread.Design";
            string str3 = name2.Version.ToString();
            // The culture is the third comma-separated part of FullName with its nine-character
            // prefix removed, so " Culture=neutral" becomes "neutral".
            string str4 = fullName.Split(new char[] { ',' }, StringSplitOptions.None)[2].Substring(9);
            byte[] publicKeyToken = name2.GetPublicKeyToken();
            // An assembly without a strong name has no token; its name then reads "PublicKeyToken=null".
            string str5 = publicKeyToken.Length == 0 ? "null" : ConvertToHexString(publicKeyToken);
            string assemblyName = string.Format("{0}, Version={1}, Culture={2}, PublicKeyToken={3}", str2, str3, str4, str5);
            // Assembly.Load throws when no assembly matches that name; every caller shown here
            // catches it.
            return Assembly.Load(assemblyName);
        }

        /// <summary>Gets the specified subkey of the HKEY_CURRENT_USER\Software\VB and VBA Program Settings\FarPoint.Win.Spread.Design key</summary>
        internal static object GetDesignerSetting(string category, string key, object defaultIfNotFound)
        {
            // Reads a value from HKEY_CURRENT_USER under the category subkey. The default is
            // returned when key or category is null or empty, or when the subkey does not exist.
            string str = @"Software\VB and VBA Program Settings\FarPoint.Win.Spread.Design\";
            object obj2 = null;
            bool flag = false;
            if (((key != null) && (key.Length != 0)) && (category != null) && (category.Length != 0))
            {
                str = str + category;
                RegistryKey key2 = Registry.CurrentUser.OpenSubKey(str);
                if (key2 != null)
                {
                    obj2 = key2.GetValue(key);
                    // flag marks that the subkey was found. If the value itself is absent,
                    // RegistryKey.GetValue returns null, and null is returned instead of the
                    // default.
                    flag = true;
                    key2.Close();
                }
            }
            if (!flag)
            {
                obj2 = defaultIfNotFound;
            }
            return obj2;
        }

        /// <summary>Sets the specified subkey of the HKEY_CURRENT_USER\Software\VB and VBA Program Settings\FarPoint.Win.Spread.Design key</summary>
        internal static bool SetDesignerSetting(string category, string key, string setting)
        {
            string str = @"Software\VB and VBA Program Settings\FarPoint.Win.Spread.Design\";
            // The subkey is only opened for writing, never created. False is returned only when
            // opening it or writing the value throws; bad arguments or a missing subkey write
            // nothing and still return true.
            if ((((key != null) && (key.Length != 0)) && ((category != null) && (category.Length != 0))) && (setting != null))
            {
                str = str + category;
                RegistryKey key2 = null;
                try
                {
                    key2 = Registry.CurrentUser.OpenSubKey(str, true);
                }
                catch
                {
                    return false;
                }
                if (key2 != null)
                {
                    try
                    {
                        key2.SetValue(key, setting);
                    }
                    catch
                    {
                        key2.Close();
                        return false;
                    }
                    key2.Close();
                }
            }
            return true;
        }

        /// <summary>Auto-launch verb clicked.</summary>
        private void OnAutoLaunchDesigner(object sender, EventArgs e)
        {
            // The verb works as a toggle: the new value is the opposite of its Checked state and
            // is stored as "True" or "False". The check mark changes only after the write
            // succeeds.
            if (sender is DesignerVerb)
            {
                bool flag = !((DesignerVerb) sender).Checked;
                RalraNo component = (RalraNo) base.Component;
                bool flag2 = SetDesignerSetting("Startup", "AutoLaunchDesigner", flag ? "True" : "False");
                if (flag2)
                {
                    ((DesignerVerb) sender).Checked = flag;
                }
                else
                {
                    string caption = "Unable to set Auto-launch preference. You need write access to the registry to change this preference.";
                    caption = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_UnabletoSaveAutoLaunch;
                    MessageBox.Show(caption);
                }
            }
        }

        /// <summary>get the [.csproj] file path </summary>
        private string GetCurrentProjectFile()
        {
            // Reads the project object from the type discovery service's non-public _project field
            // and returns that object's FileName property. Any failure, including a missing
            // service or field, gives an empty string, which GetConfigurationFile tests for.
            try
            {
                object service = this.GetService(typeof(ITypeDiscoveryService));
                FieldInfo info = service.GetType().GetField("_project", BindingFlags.NonPublic | BindingFlags.Instance);
                object obj3 = info.GetValue(service);
                object obj4 = TypeDescriptor.GetProperties(obj3)["FileName"].GetValue(obj3);
                return ((obj4 is string) ? ((string) obj4) : string.Empty);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>copy Designer plugin Dll To TempDir</summary>
        /// <param name="path">A String that indicates target directory.</param>
        private void CopyPluginDllToTempDir(string path)
        {
            // Copies .dll files from the given directory into the folder holding the designer
            // assembly, skipping names already present there. The method returns without copying
            // if the designer assembly cannot be loaded; copy errors are ignored, and both streams
            // are closed in every case.
            DirectoryInfo info = new DirectoryInfo(path);
            if (info != null)
            {
                FileInfo[] files = info.GetFiles();
                if (files != null)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        Assembly assembly = null;
                        try
                        {
                            assembly = LoadDesignerAssembly();
                        }
                        catch
                        {
                        }
                        if (assembly == null)
                        {
                            return;
                        }
                        string location = assembly.Location;
                        // The target folder is the designer assembly's Location up to its last
                        // directory separator.
                        int index = location.LastIndexOf(Path.DirectorySeparatorChar);
                        location = (index >= 0) ? location.Substring(0, index) : location;
                        if (files[i].FullName.EndsWith(".dll") && !File.Exists(location + Path.DirectorySeparatorChar + files[i].Name))
                        {
                            FileStream stream = null;
                            FileStream stream2 = null;
                            try
                            {
                                stream = new FileStream(files[i].FullName, FileMode.Open);
                                stream2 = new FileStream(location + Path.DirectorySeparatorChar + files[i].Name, FileMode.Create);
                                do
                                {
                                    i = stream.ReadByte();
                                    if (i != -1)
                                    {
                                        stream2.WriteByte((byte) i);
                                    }
                                }
                                while (i != -1);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (stream != null)
                                {
                                    stream.Close();
                                }
                                if (stream2 != null)
                                {
                                    stream2.Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>get [Designer Plugindll.config] file path and copy other </summary>
        private ConfigXmlDocument GetConfigurationFile()
        {
            ConfigXmlDocument document = new ConfigXmlDocument();
            // A null XmlResolver means no external DTDs or entities are fetched while either
            // document loads.
            document.XmlResolver = null;
            try
            {
                // Finds the designer configuration file in the project's current output folder.
                // Any missing piece or exception along the way yields null.
                string currentProjectFile = this.GetCurrentProjectFile();
                if (currentProjectFile.Equals(""))
                {
                    return null;
                }
                string path = "";
                int length = currentProjectFile.LastIndexOf(@"\");
                // The project directory is everything before the last backslash; if none is found,
                // the whole path is used.
                path = (length > 0) ? currentProjectFile.Substring(0, length) : currentProjectFile;
                XmlDocument document2 = new XmlDocument();
                document2.XmlResolver = null;
                document2.Load(currentProjectFile);
                XmlNodeList elementsByTagName = document2.GetElementsByTagName("PropertyGroup");
                if (elementsByTagName == null)
                {
                    return null;
                }
                // The first PropertyGroup supplies the default Configuration and Platform; if
                // either element repeats there, the later one wins.
                XmlNode node = elementsByTagName[0];
                if (node == null)
                {
                    return null;
                }
                string str3 = "";
                string str4 = "";
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode node2 = node.ChildNodes[i];
                    if (node2 != null)
                    {
                        if (node2.Name.Equals("Configuration"))
                        {
                            str3 = node2.InnerText;
                        }
                        else if (node2.Name.Equals("Platform"))
                        {
                            str4 = node2.InnerText;
                        }
                    }
                }

                // For Configuration "Debug" and Platform "AnyCPU", the search string is
                // "Debug|AnyCPU".
                string compareConditionStr = str3 + "|" + str4;
                // The search for the matching output group starts at the second PropertyGroup.
                for (int j = 1; j < elementsByTagName.Count; j++)
                {
                    XmlNode node3 = elementsByTagName[j];
                    if (node3 != null)
                    {
                        XmlAttribute attribute = node3.Attributes["Condition"];
                        if (attribute != null)
                        {
                            string innerText = attribute.Value;
                            // A substring test, so "Debug|AnyCPU" matches a Condition such as "
                            // '$(Configuration)|$(Platform)' == 'Debug|AnyCPU' ".
                            if ((innerText != null) && (innerText.IndexOf(compareConditionStr) >= 0))
                            {
                                XmlNode node5 = node3["OutputPath"];
                                // The config file name is appended directly after OutputPath, so
                                // this relies on OutputPath ending in a backslash, as in
                                // bin\Debug\. Plugin DLLs there are copied before the config is
                                // loaded.
                                path = path + @"\" + node5.InnerText;
                                this.CopyPluginDllToTempDir(path);
                                document.Load(path + "FarPoint.Win.Spread.Design.dll.config");
                                return document;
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

        /// <summary>This shows the Spread designer for inside the Visual Studio designer surface.</summary>
        internal void ShowSpreadDesigner()
        {
            UndoEngine service = null;
            bool enabled = true;
            // When the control serializes as a resource, the undo engine is switched off while the
            // dialog runs. Its earlier Enabled value is restored afterwards.
            if (((RalraNo)this.Component).ShouldSerializeAsResource())
            {
                service = this.GetService(typeof(UndoEngine)) as UndoEngine;
                if (service != null)
                {
                    enabled = service.Enabled;
                    service.Enabled = false;
                }
            }
            RalraNo component = (RalraNo) base.Component;
            // The designer refuses an inherited control, or one holding any inherited sheet, after
            // restoring the undo engine.
            if (DesignTimeHelper.IsInherited(component))
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadDesignerNotAvailableForInheritedControl"));
                if (service != null)
                    service.Enabled = enabled;
            }
            else
            {
                foreach (SheetView view in component.Sheets)
                {
                    if (DesignTimeHelper.IsInherited(view))
                    {
                        MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.SpreadDesignerNotAvailableForControlContainingInheritedSheet"));
                        if (service != null)
                            service.Enabled = enabled;
                        return;
                    }
                }
                // The whole control is marked as changing before the dialog opens; the matching
                // changed event is raised in the finally block once it closes.
                base.RaiseComponentChanging(null);
                Assembly assembly = null;
                try
                {
                    assembly = LoadDesignerAssembly();
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
                // If the designer assembly could not be loaded, its error has already been shown
                // and no dialog opens.
                if (assembly != null)
                {
                    object[] args = new object[] {
                    base.Component
                };
                    // The dialog is created by a public static SpreadDesigner method on the
                    // Designer type of the loaded assembly, called with the component as its only
                    // argument.
                    Type type = assembly.GetType("FarPoint.Win.Spread.Design.Designer");
                    object obj2 = null;
                    LicenseContext currentContext = LicenseManager.CurrentContext;
                    try
                    {
                        // The design-time license context is installed only for the call that
                        // creates the dialog. The previous context is restored even if that call
                        // throws.
                        LicenseManager.CurrentContext = new DesigntimeLicenseContext();
                        obj2 = type.GetMethod("SpreadDesigner", BindingFlags.Static | BindingFlags.Public).Invoke(null, args);
                    }
                    finally
                    {
                        LicenseManager.CurrentContext = currentContext;
                    }
                    try
                    {
                        // Plugin assembly names come from the AssemblyName attribute of each child
                        // of /configuration/Plugins. With no Plugins node or no such attributes
                        // the property is set to null, and without a config file it is not set at
                        // all.
                        ConfigXmlDocument configurationFile = this.GetConfigurationFile();
                        if (configurationFile != null)
                        {
                            XmlNode node = configurationFile.DocumentElement.SelectSingleNode(@"/configuration/Plugins");
                            ArrayList value = null;
                            if (node != null)
                            {
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    XmlNode node2 = node.ChildNodes[i];
                                    XmlAttribute attribute = node2.Attributes["AssemblyName"];
                                    if (attribute != null)
                                    {
                                        string item = attribute.Value;
                                        if (value == null)
                                        {
                                            value = new ArrayList();
                                        }
                                        value.Add(item);
                                    }
                                }
                            }
                            // Errors while reading plugins or setting PluginAssemblyNames are
                            // ignored, so the dialog still opens.
                            type.GetProperty("PluginAssemblyNames").SetValue(obj2, value, new object[0]);
                        }
                    }
                    catch
                    {
                    }
                    // The apply events open and commit a transaction around each apply; see
                    // designer_Applying and designer_Applied.
                    if (obj2 is IApplyEvents)
                    {
                        ((IApplyEvents)obj2).Applying += new EventHandler(this.designer_Applying);
                        ((IApplyEvents)obj2).Applied += new EventHandler(this.designer_Applied);
                    }
                    try
                    {
                        ((Form)obj2).ShowDialog();
                    }
                    finally
                    {
                        // A transaction still open from an apply is cancelled, so none stays open
                        // after the dialog closes.
                        if ((this.transaction != null) && !this.transaction.Committed)
                        {
                            this.transaction.Cancel();
                        }
                        base.RaiseComponentChanged(null, null, null);
                        if (obj2 is IApplyEvents)
                        {
                            ((IApplyEvents)obj2).Applying -= new EventHandler(this.designer_Applying);
                            ((IApplyEvents)obj2).Applied -= new EventHandler(this.designer_Applied);
                        }
                        ((Form)obj2).Dispose();
                        obj2 = null;
                        // Collects, runs pending finalizers, then collects again, so objects
                        // released by those finalizers are reclaimed as well.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                    // The undo engine is restored only when it was switched off above.
                    if (service != null)
                    {
                        service.Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>Displays the Spread Wizard for inside the Visual Studio designer surface.</summary>
        internal void ShowSpreadWizard()
        {
            // Passes -1 as the step argument to AttachSpread.
            this.ShowSpreadWizard(-1);
        }

        /// <summary>Displays the Spread Wizard for inside the Visual Studio designer surface.</summary>
        internal void ShowSpreadWizard(int step)
        {
            RalraNo control = (RalraNo)base.Component;
            // Nothing happens at all while a debugger is attached to the process.
            if (!Debugger.IsAttached)
            {
                if (DesignTimeHelper.IsInherited(control))
                {
                    MessageBox.Show("Spread Wizard is not available for inherited controls.");
                }
                else
                {
                    foreach (SheetView view in control.Sheets)
                    {
                        if (DesignTimeHelper.IsInherited(view))
                        {
                            MessageBox.Show("Spread Wizard is not available for controls which contain inherited sheets.");
                            return;
                        }
                    }
                    Assembly assembly = null;
                    try
                    {
                        assembly = LoadDesignerAssembly();
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message);
                    }
                    if (assembly != null)
                    {
                        // Sheets must exist and ActiveSheet must be non-null; the second message
                        // treats a null ActiveSheet as having no visible sheet.
                        if ((control != null) && (control.Sheets.Count <= 0))
                        {
                            MessageBox.Show("There are no sheets in the Spread control. Please add sheets first.",
                                "Wizard", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else if ((control != null) && (control.Sheets.Count > 0) && (control.ActiveSheet == null))
                        {
                            MessageBox.Show("There are no visible sheets in the Spread control. Please set at least one sheet as visible.",
                                "Wizard", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            // AttachSpread's last parameter (a custom UI service) is optional; reflection passes it as missing.
                            object[] args = new object[] {
                            control,
                            step,
                            Type.Missing
                        };
                            try
                            {
                                // The wizard is created by reflection from the Wizard type of the
                                // loaded assembly, and AttachSpread is invoked on the new
                                // instance. Any exception, including a missing type or method, is
                                // shown in a message box.
                                Type type = assembly.GetType("FarPoint.Win.Spread.Design.Wizard.Wizard");
                                MethodInfo method = type.GetMethod("AttachSpread");
                                object obj2 = Activator.CreateInstance(type);
                                method.Invoke(obj2, args);
                            }
                            catch (Exception exception2)
                            {
                                MessageBox.Show(exception2.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the designer dialog starts applying changes. Snapshots the current sheets and
        /// opens the "SpreadDesigner_Applying" transaction; does nothing without a host.
        /// </summary>
        private void designer_Applying(object sender, EventArgs e)
        {
            RalraNo component = (RalraNo) base.Component;
            IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            if (service != null)
            {
                this.designerSheets = new SheetView[component.Sheets.Count];
                component.Sheets.CopyTo(this.designerSheets, 0);
                this.transaction = service.CreateTransaction("SpreadDesigner_Applying");
            }
        }

        /// <summary>
        /// Commits the apply transaction, then destroys each snapshot sheet that no view contains
        /// any more and that is not inherited. Every snapshot sheet's drawing container is parented
        /// back to this control. The undo engine is switched on at the end whatever its earlier
        /// state.
        /// </summary>
        private void designer_Applied(object sender, EventArgs e)
        {
            IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            if (this.transaction != null)
            {
                this.transaction.Commit();
            }
            if (service != null)
            {
                foreach (SheetView view in this.designerSheets)
                {
                    if ((view.ContainingViews.Length == 0) && !DesignTimeHelper.IsInherited(view))
                    {
                        service.DestroyComponent(view);
                    }
                    view.DrawingContainer.Parent = (RalraNo) base.Component;
                }
            }
            UndoEngine engine = this.GetService(typeof(UndoEngine)) as UndoEngine;
            if (engine != null)
            {
                engine.Enabled = true;
            }
        }

        /// <summary>Sheet Skin designer menu button clicked.</summary>
        private void OnSheetSkins(object sender, EventArgs e)
        {
            // The changing event is raised before the dialog opens. The dialog is shown through
            // IUIService when the site provides one, otherwise on its own. The changed event
            // follows only an OK result.
            RalraNo component = (RalraNo) base.Component;
            SheetSkinsForm dialog = new SheetSkinsForm((RalraNo) base.Component);
            base.RaiseComponentChanging(null);
            DialogResult result;
            IUIService service = null;
            if (base.Component.Site != null)
            {
                service = (IUIService) base.Component.Site.GetService(typeof(IUIService));
            }
            if (service != null)
            {
                result = service.ShowDialog(dialog);
            }
            else
            {
                result = dialog.ShowDialog();
            }
            if (DialogResult.OK == result)
            {
                base.RaiseComponentChanged(null, null, null);
            }
        }

        /// <summary>RalraNo Skin designer menu button clicked.</summary>
        private void OnRalraNoSkin(object sender, EventArgs e)
        {
            RalraNo component = (RalraNo) base.Component;
            // Same flow as OnSheetSkins, except that the form's Site is set to the component's
            // site.
            SpreadSkinsForm dialog = new SpreadSkinsForm((RalraNo) base.Component)
            {
                Site = base.Component.Site
            };
            base.RaiseComponentChanging(null);
            DialogResult result;
            IUIService service = null;
            if (base.Component.Site != null)
            {
                service = (IUIService) base.Component.Site.GetService(typeof(IUIService));
            }
            if (service != null)
            {
                result = service.ShowDialog(dialog);
            }
            else
            {
                result = dialog.ShowDialog();
            }
            if (DialogResult.OK == result)
            {
                base.RaiseComponentChanged(null, null, null);
            }
        }

        /// <summary>
        /// Returns null when there is no host or when the sheet's designer is not a
        /// SheetViewDesigner.
        /// </summary>
        private SheetViewDesigner GetSheetViewDesigner(SheetView sheet)
        {
            IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            if (service != null)
            {
                return (service.GetDesigner(sheet) as SheetViewDesigner);
            }
            return null;
        }

        /// <summary>Reset designer menu button clicked.</summary>
        private void OnResetControl(object sender, EventArgs e)
        {
            RalraNo control = (RalraNo) base.Component;
            IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
            DesignerTransaction transaction = null;
            string text = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_QueryReset;
            bool? switch2 = null;
            // While the confirmation box is open, the AppContext switch is turned off if it is
            // unset or true. Afterwards it is turned back on only if it was explicitly true, so an
            // unset switch stays false.
            if (AppContext.TryGetSwitch(ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS, out var isEnabled))
            {
                switch2 = isEnabled;
            }
            if (!switch2.HasValue || switch2.Value)
            {
                AppContext.SetSwitch(ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS, false);
            }
            DialogResult no = MessageBox.Show(text, base.Component.Site.Name, MessageBoxButtons.YesNo);
            if (switch2.HasValue && switch2.Value)
            {
                AppContext.SetSwitch(ACCESSIBLE_OBJECT_NO_CLIENT_NOTIFICATIONS, true);
            }
            // Any answer other than No goes ahead; with YesNo buttons that means Yes.
            if (DialogResult.No != no)
            {
                if (service != null)
                {
                    // The "Reset_" plus site name description is what both removal handlers test
                    // to skip their own notifications during this reset.
                    transaction = service.CreateTransaction("Reset_" + ((RalraNo) base.Component).Site.Name);
                }
                base.RaiseComponentChanging(null);
                SheetViewDesigner sheetViewDesigner = null;
                int designerSheetIdx = -1;
                // The first sheet whose AsWorksheet is not null is kept, and its designer is told
                // it is changing. With 3 sheets where index 1 is the first worksheet, indices 0
                // and 2 are destroyed. If no worksheet is found, the index stays -1.
                if (control.Sheets.Count > 0)
                {
                    for (int i = 0; i < control.Sheets.Count; i++)
                    {
                        SheetView view = control.Sheets[i];
                        if (view.AsWorksheet() != null)
                        {
                            designerSheetIdx = i;
                            sheetViewDesigner = this.GetSheetViewDesigner(control.Sheets[i]);
                            break;
                        }
                    }
                }
                if (sheetViewDesigner != null)
                {
                    sheetViewDesigner.DoRaiseComponentChanging();
                }
                // Other non-inherited sheets are destroyed only when there is more than one sheet;
                // errors while destroying are ignored.
                if ((service != null) && (control.Sheets.Count > 1))
                {
                    SheetView[] sheetArray = new SheetView[control.Sheets.Count];
                    control.Sheets.CopyTo(sheetArray, 0);
                    for (int j = 0; j < sheetArray.Length; j++)
                    {
                        if ((j != designerSheetIdx) && !DesignTimeHelper.IsInherited(sheetArray[j]))
                        {
                            try
                            {
                                service.DestroyComponent(sheetArray[j]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // The changed notifications and the commit run in finally, so they happen even
                // when Reset throws.
                try
                {
                    control.Reset();
                }
                finally
                {
                    base.RaiseComponentChanged(null, null, null);
                    if (sheetViewDesigner != null)
                    {
                        sheetViewDesigner.DoRaiseComponentChanged();
                    }
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>Open file designer menu button clicked.</summary>
        private void OnOpenFile(object sender, EventArgs e)
        {
            // The loader is chosen by extension, ignoring case. .xls and .xlsx go to OpenExcel,
            // and .xml and .ss6 go to Open. Any other extension loads nothing, but the transaction
            // is still committed.
            RalraNo control = (RalraNo) base.Component;
            OpenFileDialog dialog = new OpenFileDialog
            {
                Title = FarPoint.Win.Spread.DesignTime.Description.OpenFileTitle,
                Filter = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_OpenFileFilter,
                FilterIndex = 0,
                Multiselect = false,
                CheckFileExists = true,
                CheckPathExists = true
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                IDesignerHost service = (IDesignerHost) this.GetService(typeof(IDesignerHost));
                DesignerTransaction transaction = null;
                if (service != null)
                {
                    transaction = service.CreateTransaction("OpenFile_" + ((RalraNo) base.Component).Site.Name);
                }
                try
                {
                    if (dialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xls") || dialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xlsx"))
                    {
                        base.RaiseComponentChanging(null);
                        control.OpenExcel(dialog.FileName);
                        base.RaiseComponentChanged(null, null, null);
                    }
                    else if (dialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xml") || dialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".ss6"))
                    {
                        base.RaiseComponentChanging(null);
                        control.Open(dialog.FileName);
                        base.RaiseComponentChanged(null, null, null);
                    }
                    // Committing clears the local, so the finally block cancels only when an
                    // exception skipped the commit.
                    if (transaction != null)
                    {
                        transaction.Commit();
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

        /// <summary>Save file designer menu button clicked.</summary>
        private void OnSaveFile(object sender, EventArgs e)
        {
            RalraNo control = (RalraNo) base.Component;
            SaveFileDialog dialog = new SaveFileDialog
            {
                DefaultExt = "xml",
                Title = FarPoint.Win.Spread.DesignTime.Description.SaveFileTitle,
                Filter = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_SaveFileFilter,
                FilterIndex = 0,
                CheckFileExists = false,
                CheckPathExists = true
            };
            // FilterIndex is one-based: 1 and 2 call Save with false and true, and 3 calls
            // SaveExcel. Any other value saves nothing, and no change event is raised here.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (dialog.FilterIndex == 1)
                {
                    control.Save(dialog.FileName, false);
                }
                else if (dialog.FilterIndex == 2)
                {
                    control.Save(dialog.FileName, true);
                }
                else if (dialog.FilterIndex == 3)
                {
                    control.SaveExcel(dialog.FileName);
                }
            }
        }

        /// <summary>Raises the ComponentChanged event of IComponentChangeService to inform designer about the change</summary>
        internal void SetDirty()
        {
            // Marks the whole component as changed without a matching changing event.
            base.RaiseComponentChanged(null, null, null);
        }

        /// <summary>Gets a list of all of the components associated with this component. </summary>
        /// <value>An ICollection of all of the associated components.</value>
        public override ICollection AssociatedComponents
        {
            get
            {
                // Walks the current call stack. If any frame belongs to a method named
                // DoBeginDrag, the base list is returned, so the sheets are not reported during
                // that drag. Otherwise the Sheets collection is returned as the control's
                // associated components.
                StackTrace trace = new StackTrace();
                for (int i = 0; i < trace.FrameCount; i++)
                {
                    StackFrame frame = new StackFrame(i);
                    if (frame.GetMethod().Name.Equals("DoBeginDrag"))
                    {
                        return base.AssociatedComponents;
                    }
                }
                return ((RalraNo) base.Component).Sheets;
            }
        }

        /// <summary>Gets the DesignerActionList that is associated with this designer. For Speadsheet List</summary>
        /// <value>A DesignerActionListCollection consisting of a SpreadActionList.</value>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // One SpreadActionList, bound to this designer, is created on first access and
                // reused.
                if (this.actionLists == null)
                {
                    this.actionLists = new DesignerActionListCollection();
                    this.actionLists.Add(new SpreadActionList(base.Component, this));
                }
                return this.actionLists;
            }
        }

        /// <summary>Determines whether the specified point is on the control designed by the designer. This hit test is used by the caller to determine which control users intend to double-click.</summary>
        protected override bool GetHitTest(Point point)
        {
            // The point arrives in screen coordinates. It is made client-relative and shifted by
            // the row header width and column header height before being compared with the active
            // chart's rectangle plus grab margin. Returning true sends the mouse to the control.
            RalraNo component = (RalraNo)base.Component;
            if (component.ActiveWindowlessObject is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                SheetView activeSheet = ((RalraNo)base.Component).ActiveSheet;
                point = component.PointToClient(point);
                point.Offset(-component.GetRootWorkbook().GetRowHeaderWidth(), -component.GetRootWorkbook().GetColumnHeaderHeight());
                FarPoint.Win.Spread.Chart.SpreadChart activeWindowlessObject = (FarPoint.Win.Spread.Chart.SpreadChart)component.ActiveWindowlessObject;
                Rectangle rectangle = activeWindowlessObject.Rectangle;
                float scale = 1f;
                if (component.SpreadScaleMode == ScaleMode.ZoomDpiSupport)
                {
                    scale = FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
                }
                // The grab margin is 8 pixels, scaled by DPI in zoom-DPI scale mode. For example, at
                // a scale of 1.5 it is 12 pixels.
                int inflateSize = (int)(scale * 8f);
                rectangle.Inflate(inflateSize, inflateSize);
                if (rectangle.Contains(point))
                {
                    return true;
                }
            }
            return base.GetHitTest(point);
        }

        /// <summary>
        /// Classifies a point against the active chart's rectangle grown by the grab margin. The
        /// result is None without an active chart or outside that rectangle, a corner zone within
        /// the margin of two edges, a side zone on the handle centred on an edge, and Scene
        /// otherwise.
        /// </summary>
        internal NativeMethods2.HitZone OnNonClientAreaHitTest(Point point)
        {
            RalraNo control = (RalraNo)this.Control;
            if (!(control.ActiveWindowlessObject is FarPoint.Win.Spread.Chart.SpreadChart))
            {
                return NativeMethods2.HitZone.None;
            }
            // This path converts the point with the drawing container's AdjustPointForViewport,
            // rather than subtracting header sizes as GetHitTest does.
            point = control.ActiveSheet.DrawingContainer.AdjustPointForViewport(point);
            FarPoint.Win.Spread.Chart.SpreadChart activeWindowlessObject = (FarPoint.Win.Spread.Chart.SpreadChart)control.ActiveWindowlessObject;
            float scale = 1f;
            if (control.SpreadScaleMode == ScaleMode.ZoomDpiSupport)
            {
                scale = FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
            }
            Rectangle rectangle = activeWindowlessObject.Rectangle;
            int inflateSize = (int)(scale * 8f);
            rectangle.Inflate(inflateSize, inflateSize);
            if (!rectangle.Contains(point))
            {
                return NativeMethods2.HitZone.None;
            }
            int x = point.X;
            int y = point.Y;
            if (x < (rectangle.X + inflateSize))
            {
                if (y < (rectangle.Y + inflateSize))
                {
                    return NativeMethods2.HitZone.SceneTopLeftCorner;
                }
                if (y >= (rectangle.Bottom - inflateSize))
                {
                    return NativeMethods2.HitZone.SceneBottomLeftCorner;
                }
                // Each side handle is twice the margin long and centred on its side. At scale 1
                // the margin is 8, so with Y = 0 and Height = 117, top = (116 - 16) >> 1 = 50 and
                // the handle covers y 50 to 65.
                int top = rectangle.Y + (((rectangle.Height - 1) - (inflateSize << 1)) >> 1);
                if ((y >= top) && (y < (top + (inflateSize << 1))))
                {
                    return NativeMethods2.HitZone.SceneLeft;
                }
                return NativeMethods2.HitZone.Scene;
            }
            if (x >= (rectangle.Right - inflateSize))
            {
                if (y < (rectangle.Y + inflateSize))
                {
                    return NativeMethods2.HitZone.SceneTopRightCorner;
                }
                if (y >= (rectangle.Bottom - inflateSize))
                {
                    return NativeMethods2.HitZone.SceneBottomRightCorner;
                }
                int num4 = rectangle.Y + (((rectangle.Height - 1) - (inflateSize << 1)) >> 1);
                if ((y >= num4) && (y < (num4 + (inflateSize << 1))))
                {
                    return NativeMethods2.HitZone.SceneRight;
                }
                return NativeMethods2.HitZone.Scene;
            }
            // Only points between the left and right margins reach here. The top and bottom edges
            // use the same centring with X and Width.
            if (y < (rectangle.Y + inflateSize))
            {
                int num5 = rectangle.X + (((rectangle.Width - 1) - (inflateSize << 1)) >> 1);
                if ((x >= num5) && (x < (num5 + (inflateSize << 1))))
                {
                    return NativeMethods2.HitZone.SceneTop;
                }
                return NativeMethods2.HitZone.Scene;
            }
            if (y >= (rectangle.Bottom - inflateSize))
            {
                int num6 = rectangle.X + (((rectangle.Width - 1) - (inflateSize << 1)) >> 1);
                if ((x >= num6) && (x < (num6 + (inflateSize << 1))))
                {
                    return NativeMethods2.HitZone.SceneBottom;
                }
                return NativeMethods2.HitZone.Scene;
            }
            return NativeMethods2.HitZone.Scene;
        }

        /// <summary>Sets the cursor for the mouse pointer.</summary>
        protected override void OnSetCursor()
        {
            // A stored cursor takes precedence; otherwise the base designer chooses the cursor.
            if (this.currentCursor != null)
            {
                Cursor.Current = this.currentCursor;
            }
            else
            {
                base.OnSetCursor();
            }
        }

        /// <summary>Processes Windows messages.</summary>
        /// <param name="m">The Windows Message to process.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // 513 is WM_LBUTTONDOWN. The click position is unpacked from LParam and hit-tested
                // against the root workbook before the base designer sees the message.
                case 513:
                    this.lastClickPoint = new Point(NativeMethods2.ImageResources.GetX((int)m.LParam), NativeMethods2.ImageResources.GetY((int)m.LParam));
                    var readOnlySpreadGetter = (RalraNo)Control;
                    this.lastHitTest = readOnlySpreadGetter.GetRootWorkbook().HitTest(this.lastClickPoint.X, this.lastClickPoint.Y);
                    break;
                default:
                    break;
            }
            // Every message, left-button or not, is passed on to the base designer.
            base.WndProc(ref m);
        }
      
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            RalraNo readOnlySpreadGetter = (RalraNo)this.Control;
        }

        /// <summary>Initializes a new instance of the SpreadDesigner class.</summary>
        public SpreadDesigner()
        {
        }
    }
}
