/*
 * Designer collection editors that customise the standard CollectionEditor dialog and wrap each
 * edit so it can be undone. ShowHelpCollectionEditor builds the dialog and adjusts its help pane,
 * toolbar, buttons and events. Its EditValue then brackets the base edit with component-change
 * notifications and a designer transaction. When no transaction exists, it first serialises the
 * edited object (or the whole owner of a sheet collection) to XML and reloads that XML on cancel.
 * For sheet collections it also records the original and newly created sheets and the active
 * sheet, so that sheets left out of the final collection can be disposed and the active sheet
 * restored or applied. MultipleTypeEditor separately tracks dirty and cancel flags and offers four
 * print-rule item types.
 */
using System;
using System.Collections;
using System.ComponentModel;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win.Spread.Design;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread.Design
{
    internal class ShowHelpCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Dialog built by CreateCollectionForm; ShowHelp and newOKButton_Click read it, so they
        /// rely on the form having been created first.
        /// </summary>
        private CollectionEditor.CollectionForm form;
        /// <summary>
        /// Found by searching the dialog's control tree; it stays null if the dialog holds no
        /// PropertyGrid.
        /// </summary>
        private PropertyGrid propertyGrid;
        /// <summary>
        /// The dialog's item list; its SelectedIndex is treated as a sheet index by
        /// form_VisibleChanged and PropertyGrid_SelectedObjectChanged.
        /// </summary>
        private ListBox list;
        /// <summary>
        /// Assigned in EditValue only when the context instance is a RalraNo; it is not assigned
        /// anywhere else.
        /// </summary>
        private RalraNo target;
        private SheetView sheet;
        /// <summary>
        /// True only when CollectionType is AlternatingRows. CreateCollectionForm reads it to hide
        /// the add, remove and move buttons and to block Delete, so EditValue sets it before
        /// calling base.EditValue.
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Set by the cancel button (also reached through form_FormClosing) and cleared in
        /// EditValue before the dialog opens; it decides between Cancel and Commit, or whether the
        /// XML snapshot is reloaded.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Created from IDesignerHost for each edit and cleared after commit or cancel; while it is
        /// null, the XML snapshot in xml is the only way back.
        /// </summary>
        private DesignerTransaction transaction;
        /// <summary>
        /// Snapshot written under the root element name "root" before editing when there is no
        /// transaction; the cancel path reads it back with the same root name.
        /// </summary>
        private string xml;
        /// <summary>
        /// Owner's Features state saved alongside the XML snapshot and restored before that XML is
        /// reloaded on cancel.
        /// </summary>
        private object featuresState;
        /// <summary>
        /// True when the owner had no sheets at the start of the edit; the cancel path then skips
        /// resetting the owner before reloading.
        /// </summary>
        private bool isCollectionEmpty;

        /// <summary>
        /// Sheet index to make active when the dialog is accepted;
        /// PropertyGrid_SelectedObjectChanged updates it as the user selects items.
        /// </summary>
        private int activeSheetIndex;

        /// <summary>
        /// Copied from target.IsProtectedStructure when the form is shown; Btn_EnabledChanged uses
        /// it to keep disabled buttons disabled.
        /// </summary>
        private bool isprotectedStructure;
        /// <summary>
        /// The value handed to EditValue; CreateCollectionForm checks whether it is an
        /// AlternatingRows to decide whether to replace the OK button.
        /// </summary>
        private object editValue;

        #region Add new sheets in design-time
        /// <summary>
        /// Recreated for each sheet-collection edit and filled by CreateInstance; after the dialog,
        /// entries missing from the relevant collection are disposed and the list is cleared.
        /// </summary>
        private List<SheetView> listAddNewSheetView; //keep the instances added when editing
        #endregion

        /// <summary>
        /// The type argument is the collection type that the base CollectionEditor edits.
        /// </summary>
        public ShowHelpCollectionEditor(Type type)
            : base(type)
        {
        }
        /// <summary>
        /// Returns the first control whose type equals or derives from type and whose Name equals
        /// name (any name when name is null). It checks all direct children first and only then
        /// descends into each child in order, so a shallow match wins over a deeper one. It returns
        /// null when nothing matches.
        /// </summary>
        Control FindControl(Control.ControlCollection controls, Type type, string name)
        {
            Control cntrl = null;
            foreach (Control c in controls)
            {
                if (c.GetType().Equals(type) || (c.GetType().IsSubclassOf(type)))
                {
                    if (name == null || c.Name.Equals(name))
                    {
                        cntrl = c;
                        break;
                    }
                }
            }
            // Recursion runs only when no direct child matched; each child's own collection is
            // searched fully before the next child is tried.
            if ((cntrl == null) && (controls.Count > 0))
            {
                foreach (Control c in controls)
                {
                    cntrl = FindControl(c.Controls, type, name);
                    if (cntrl != null)
                    {
                        break;
                    }
                }
            }
            return cntrl;
        }
        /// <summary>
        /// Builds the standard dialog and then adjusts it by locating controls through their
        /// designer names. It turns on the help pane and toolbar, hides editing buttons in
        /// read-only mode, hooks cancel and close handling, and for sheet collections hooks
        /// visibility and first-show handlers.
        /// </summary>
        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            form = base.CreateCollectionForm();
            // Takes the first PropertyGrid found anywhere in the dialog; the help pane it shows is
            // the area that ShowHelp and HelpTopic serve.
            propertyGrid = (PropertyGrid)FindControl(form.Controls, typeof(PropertyGrid), null);
            if (propertyGrid != null)
            {
                propertyGrid.HelpVisible = true;
                propertyGrid.ToolbarVisible = true;
            }
            // Read-only mode (AlternatingRows) hides every button that can add, remove or reorder
            // items; any button not found by its name is skipped.
            if (readOnly)
            {
                Button btn = (Button)FindControl(form.Controls, typeof(Button), "addButton");
                if (btn != null)
                {
                    btn.Visible = false;
                }
                btn = (Button)FindControl(form.Controls, typeof(Button), "removeButton");
                if (btn != null)
                {
                    btn.Visible = false;
                }
                btn = (Button)FindControl(form.Controls, typeof(Button), "addDownButton");
                if (btn != null)
                {
                    btn.Visible = false;
                }
                btn = (Button)FindControl(form.Controls, typeof(Button), "downButton");
                if (btn != null)
                {
                    btn.Visible = false;
                }
                btn = (Button)FindControl(form.Controls, typeof(Button), "upButton");
                if (btn != null)
                {
                    btn.Visible = false;
                }
            }
            // The first ListBox in the dialog is taken as the item list.
            list = (ListBox)FindControl(form.Controls, typeof(ListBox), null);

            Button cancelBtn = (Button)FindControl(form.Controls, typeof(Button), "cancelButton");

            if (cancelBtn != null)
            {
                // This handler only records the cancel; the dialog's own cancel handling still
                // runs.
                cancelBtn.Click += cancelButton_Click;
            }

            Button okBtn = (Button)FindControl(form.Controls, typeof(Button), "okButton");

            if (okBtn != null)
            {
                // For AlternatingRows a new button with the same size, text and location takes the
                // OK button's place and its AcceptButton role. Its click handler only sets
                // DialogResult.OK, so handlers attached to the original OK button do not run from
                // it.
                if (editValue is AlternatingRows)
                {
                    // Replace the old button with a new one and hide the old one.
                    Button btn = new Button();
                    okBtn.Parent.Controls.Add(btn);
                    btn.Size = okBtn.Size;
                    btn.Text = okBtn.Text;
                    btn.Location = okBtn.Location;
                    btn.Visible = true;
                    okBtn.Visible = false;
                    if (form.AcceptButton == okBtn)
                    {
                        form.AcceptButton = btn;
                    }
                    btn.Click += newOKButton_Click;
                }
            }

            #region the select status must be cleared after cancel
            // Routes a user close (title-bar button or Alt+F4) through the cancel button, so a
            // closed dialog counts as cancelled.
            form.FormClosing += form_FormClosing;
            #endregion

            // Keeps the title-bar close box shown, and closing that way goes through
            // form_FormClosing.
            form.ControlBox = true;

            // KeyPreview lets form_KeyDown see Delete before the focused list does.
            if (readOnly)
            {
                form.KeyPreview = true;
                form.KeyDown += form_KeyDown;
            }

            // Only sheet collections need syncing between the list selection and the active sheet
            // and the protected-structure checks.
            if (CollectionType.Equals(typeof(SheetViewCollection)))
            {
                form.VisibleChanged += new EventHandler(form_VisibleChanged);
                form.Shown += form_FormLoad;
            }
            return form;
        }

        /// <summary>
        /// Reads Control's private static "EventClick" key and the protected Events list through
        /// reflection, then removes whatever handler that list stores under the key for the given
        /// button.
        /// </summary>
        private void RemoveClickEvent(Button b)
        {
            FieldInfo f1 = typeof(Control).GetField("EventClick",
                BindingFlags.Static | BindingFlags.NonPublic);
            object obj = f1.GetValue(b);
            PropertyInfo pi = b.GetType().GetProperty("Events",
                BindingFlags.NonPublic | BindingFlags.Instance);
            EventHandlerList list = (EventHandlerList)pi.GetValue(b, null);
            list.RemoveHandler(obj, list[obj]);
        }

        #region the select status must be cleared after cancel
        /// <summary>
        /// CloseReason.UserClosing covers closes started from the title bar or system menu.
        /// Clicking CancelButton sets cancelled through cancelButton_Click when that button is the
        /// one found as "cancelButton".
        /// </summary>
        private void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {//when user closing the Window, call the Click event of cancel button
                form.CancelButton.PerformClick();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            cancelled = true;
        }
        #endregion

        /// <summary>
        /// After the base removal, a SheetView with a DefaultSheetDataModel stops sharing
        /// calculations. Every sheet in every SpreadView that contains it also drops
        /// conditional-format calculations registered under that model's name.
        /// </summary>
        protected override void DestroyInstance(object instance)
        {
            base.DestroyInstance(instance);
            SheetView view;
            if (instance is SheetView)
            {
                view = instance as SheetView;
                DefaultSheetDataModel model = view.Models.Data as DefaultSheetDataModel;
                if (model != null)
                {
                    model.UnshareCalculations();
                    foreach (SpreadView spreadView in (instance as SheetView).ContainingViews)
                    {
                        System.Collections.IEnumerator sheetViewlistE = spreadView.Sheets.GetEnumerator();
                        while (sheetViewlistE.MoveNext())
                        {
                            SheetView sheet = (SheetView)sheetViewlistE.Current;
                            DefaultSheetStyleModel currentStyle = sheet.Models.Style as DefaultSheetStyleModel;
                            if (currentStyle != null)
                            {
                                currentStyle.UnshareConditionalFormatCalculations(model.Name, model);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Active only in read-only mode; marking Delete as handled while the item list has focus
        /// stops that key from being processed further.
        /// </summary>
        private void form_KeyDown(object sender, KeyEventArgs e)
        {
            if (list != null && list.Focused)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// On show, clears the list selection and selects the target's active sheet, then
        /// subscribes to the grid's selection changes. On hide, it unsubscribes, so each show adds
        /// exactly one subscription. Subscribing after setting the selection means the initial
        /// selection does not reach PropertyGrid_SelectedObjectChanged.
        /// </summary>
        private void form_VisibleChanged(object sender, EventArgs e)
        {
            if (target != null && list != null)
            {
                if (((Form)sender).Visible)
                {
                    list.ClearSelected();
                    // After ClearSelected the index is -1, so this comparison is true unless the
                    // active index is also -1. Example: three sheets with active index 2 selects
                    // the third item.
                    if (list.Items.Count > 0 && list.SelectedIndex != target.ActiveSheetIndex)
                    {
                        list.SelectedIndex = target.ActiveSheetIndex;
                    }
                    propertyGrid.SelectedObjectsChanged += PropertyGrid_SelectedObjectChanged;
                }
                else
                {
                    propertyGrid.SelectedObjectsChanged -= PropertyGrid_SelectedObjectChanged;
                }
            }
        }

        /// <summary>
        /// Runs on Shown. It always updates the Visible property's read-only flag, even when the
        /// structure is not protected, and then disables structure-changing buttons only for a
        /// protected structure.
        /// </summary>
        private void form_FormLoad(object sender, EventArgs e)
        {
            isprotectedStructure = target.IsProtectedStructure;

            DisableVisiblePropertyOfSheet(propertyGrid.SelectedObject, isprotectedStructure);

            CollectionForm form = sender as CollectionForm;
            if (form == null || !(isprotectedStructure)) return;

            #region To enable in ProtectedStructure workbook
            DisableButton(FindButton(form, "addButton", true));

            // Buttons are disabled according to item count. Example: one item disables add and
            // remove but leaves up and down alone; two or more items disable all four.
            int itemscount = list.Items.Count;
            if (itemscount > 0)
            {
                DisableButton(FindButton(form, "removeButton", true));
            }
            if (itemscount > 1)
            {
                DisableButton(FindButton(form, "downButton", true));
                DisableButton(FindButton(form, "upButton", true));
            }
            #endregion
        }

        /// <summary>
        /// Disables the button and hooks EnabledChanged so later attempts by the dialog to
        /// re-enable it are reverted. Each call adds one more subscription to the same button.
        /// </summary>
        private void DisableButton(Button btn)
        {
            if (btn != null)
            {
                if (btn.Enabled)
                {
                    btn.Enabled = false;
                }
                btn.EnabledChanged += Btn_EnabledChanged;
            }
        }

        /// <summary>
        /// Reverses any re-enable while the structure is protected; once protection is off, the
        /// button may be enabled again.
        /// </summary>
        private void Btn_EnabledChanged(object sender, EventArgs e)
        {
            if (isprotectedStructure)
            {
                ((Button)sender).Enabled = false;
            }
        }

        /// <summary>
        /// Searches by the button's Text, with a Name match also accepted.
        /// </summary>
        private Button FindButton(Control p, string text)
        {
            return FindButton(p, text, false);
        }

        /// <summary>
        /// Matches a button whose Name equals text, or whose Text equals text unless findByName is
        /// set. Deeper levels use the two-argument overload, so below the top level Text matches
        /// are accepted too. The search is depth-first and returns the first match or null.
        /// </summary>
        private Button FindButton(Control p, string text, bool findByName)
        {
            if (p != null)
            {
                foreach (Control c in p.Controls)
                {
                    Button btn = c as Button;
                    if (btn != null)
                    {
                        if ((!findByName && btn.Text.Equals(text))
                            || (btn.Name.Equals(text)))
                        {
                            return btn;
                        }
                    }
                    btn = FindButton(c, text);
                    if (btn != null)
                    {
                        return btn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Through reflection, writes the private isReadOnly field of the ReadOnlyAttribute on
        /// SheetView's Visible property, so the property grid shows Visible as editable or
        /// read-only. The attribute comes from the type's property descriptor, not from the sheet
        /// instance.
        /// </summary>
        private void DisableVisiblePropertyOfSheet(object sheet, bool isDisabled)
        {
            if (sheet == null) return;

            if (sheet is SheetView)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(sheet.GetType())["Visible"];
                ReadOnlyAttribute attrib = (ReadOnlyAttribute)property.Attributes[(typeof(ReadOnlyAttribute))];
                FieldInfo prop = attrib.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);

                if (prop != null)
                {
                    prop.SetValue(attrib, isDisabled);
                }
            }
        }

        /// <summary>
        /// When a target exists and the requested item type is named SheetView, builds the sheet
        /// through the target rather than the base editor. Each new sheet is recorded in
        /// listAddNewSheetView so it can be disposed if it does not survive the edit. Every other
        /// case falls back to the base implementation.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            if (target != null)
            {
                #region Add new sheets in design-time
                // The case-insensitive type-name check selects the wrapper path. The wrapper sheet
                // type is loaded by name from the target's own assembly and built with the
                // target's NamedStyles, then given default properties and reset overrides.
                bool isSpreadWrapper = target.GetType().Name.ToLower() == "spreadwrapper";
                if (isSpreadWrapper && itemType.Name == "SheetView")
                {
                    RalraNo fp = target;

                    Type sheetwrapQ = target.GetType().Assembly.GetType("FarPoint.SpreadWrapper.SheetViewWrapper");
                    ConstructorInfo constrInfoS = sheetwrapQ.GetConstructor(new Type[] { typeof(NamedStyleCollection) });

                    SheetView sv = constrInfoS.Invoke(new object[] { target.NamedStyles }) as SheetView;
                    fp.SetDefaultProperty(sv);

                    // Invoke ResetOverrides for SheetView Wrapper              
                    sheetwrapQ.GetMethod("ResetOverrides").Invoke(sv, null);

                    // Keep track of the instance added
                    listAddNewSheetView.Add(sv);

                    return sv;
                }
                if (itemType.Name == "SheetView")
                {
                    // Non-wrapper targets create the sheet through AddNewSheetView with these
                    // fixed arguments.
                    SheetView sv = target.AddNewSheetView(-1, null, -1, -1, true, false);
                    // Keep track of the instance added
                    listAddNewSheetView.Add(sv);

                    return sv;
                }
                #endregion
            }
            return base.CreateInstance(itemType);
        }

        /// <summary>
        /// Orders the whole edit. It captures the target, sheet and original state, snapshots to
        /// XML when there is no transaction, and brackets base.EditValue with change notifications.
        /// In the finally block it commits or cancels the transaction, or reloads the snapshot on
        /// cancel. It then reconciles sheets and the active index, and refreshes the spread only
        /// when the edit was accepted.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider service, object value)
        {
            this.editValue = value;

            // Get the value of the property being changed
            ISerializeSupport serObject = null;
            object retVal = null;

            if (context != null && (context.Instance is RalraNo))
            {
                target = ((RalraNo)context.Instance);
            }
            if (context != null && context.Instance is SheetView)
            {
                sheet = ((SheetView)context.Instance);
            }

            // Set before base.EditValue so CreateCollectionForm sees the correct mode.
            readOnly = CollectionType.Equals(typeof(AlternatingRows));

            IDesignerHost host = service != null
                ? (IDesignerHost)service.GetService(typeof(IDesignerHost))
                : null;

            // -1 means no active sheet or cell was recorded; the cancel path restores the active
            // cell only when both indices are not -1.
            int oldActiveSheet = -1;
            int oldActiveRowIndex = -1;
            int oldActiveColIndex = -1;
            List<SheetView> listExitingSheetViews = new List<SheetView>();

            if (value is SheetViewCollection)
            {
                #region Add new sheets in design-time
                listAddNewSheetView = new List<SheetView>();
                // The original active sheet and its active cell are read from the owner before the
                // dialog can change them.
                oldActiveSheet = ((SheetViewCollection)value).SpreadView.ActiveSheetIndex;
                activeSheetIndex = oldActiveSheet;
                if (oldActiveSheet >= 0)
                {
                    SheetView activeSheet = ((SheetViewCollection)value).SpreadView.Owner.Sheets[oldActiveSheet];
                    oldActiveRowIndex = activeSheet.ActiveRowIndex;
                    oldActiveColIndex = activeSheet.ActiveColumnIndex;
                }
                #endregion
                // Copy of the original members, compared after the dialog to decide which sheets
                // to re-add or dispose.
                foreach (SheetView sv in (SheetViewCollection)value)
                {
                    listExitingSheetViews.Add(sv);
                }
            }

            if (host != null)
            {
                // The transaction name is "edit_" plus the collection type's name, e.g.
                // "edit_SheetViewCollection".
                transaction = host.CreateTransaction("edit_" + CollectionType.Name);
            }

            // Without a transaction, cancel support depends on the XML snapshot taken here; types
            // other than the four handled below get no snapshot.
            if (transaction == null)
            {
                if (value is AlternatingRows)
                {
                    //AlternatingRows
                    AlternatingRows rows = (AlternatingRows)value;
                    // The style model snapshotted depends on the rows' parent: SheetView uses
                    // Style, ColumnHeader uses ColumnHeaderStyle, RowHeader uses RowHeaderStyle.
                    // Any other parent leaves serObject null and nothing is serialised.
                    if (rows.Parent is SheetView && ((SheetView)rows.Parent).Models.Style is ISerializeSupport)
                    {
                        serObject = (ISerializeSupport)((SheetView)rows.Parent).Models.Style;
                    }
                    else if (rows.Parent is ColumnHeader && ((ColumnHeader)rows.Parent).SheetView.Models.ColumnHeaderStyle is ISerializeSupport)
                    {
                        serObject = (ISerializeSupport)((ColumnHeader)rows.Parent).SheetView.Models.ColumnHeaderStyle;
                    }
                    else if (rows.Parent is RowHeader && ((RowHeader)rows.Parent).SheetView.Models.RowHeaderStyle is ISerializeSupport)
                    {
                        serObject = (ISerializeSupport)((RowHeader)rows.Parent).SheetView.Models.RowHeaderStyle;
                    }

                    if (serObject != null)
                    {
                        // IgnoreCreateWorksheet is set on the model before serialising when the
                        // model supports it.
                        if (serObject is ISupportIgnoreCreateWorksheetDuringSerialize)
                        {
                            (serObject as ISupportIgnoreCreateWorksheetDuringSerialize).IgnoreCreateWorksheet = true;
                        }
                        xml = Serializer.GetObjectXml(serObject, "root");
                    }
                }
                else if (value is NamedStyleCollection)
                {
                    //Named Style collection
                    serObject = (ISerializeSupport)value;
                    xml = Serializer.GetObjectXml(serObject, "root");
                }
                else if (value is GroupInfoCollection)
                {
                    serObject = (ISerializeSupport)value;
                    xml = Serializer.GetObjectXml(serObject, "root");
                }
                else if (value is SheetViewCollection)
                {
                    //SheetView
                    SheetViewCollection svc = (SheetViewCollection)value;
                    // An empty owner is recorded so that the cancel path skips Reset before
                    // reloading.
                    if (svc.SpreadView.Owner.Sheets.Count > 0)
                    {
                        foreach (SheetView item in svc.SpreadView.Owner.Sheets)
                        {
                            //console wrapper has changed the SelectionPolicy value to match the spread, but the Serialization library needs actual value.
                            Type sheetType = item.GetType();
                            if (sheetType.Name.ToLower() == "sheetviewwrapper")
                            {
                                SelectionPolicy selectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Range;
                                selectionPolicy = (SelectionPolicy)sheetType.GetProperty("SelectionPolicy").GetValue(item, null);
                                // The value read through reflection replaces the Range placeholder
                                // before it is written back to the sheet.
                                item.SelectionPolicy = selectionPolicy;
                            }

                        }
                    }
                    else
                    {
                        isCollectionEmpty = true;
                    }
                    // Features are saved separately from the XML so the cancel path can restore
                    // them before reloading.
                    featuresState = svc.SpreadView.Owner.Features.SaveState();
                    bool oldIgnoreChangeEvent;
                    PropertyInfo ignoreChangeEventInfo;
                    // For a wrapper owner, change events are suppressed while the owner is
                    // serialised and then restored to their earlier setting.
                    bool isSpreadWrapper = StartIgnoreEventChanged(svc, out oldIgnoreChangeEvent, out ignoreChangeEventInfo);

                    xml = Serializer.GetObjectXml((ISerializeSupport)svc.SpreadView.Owner, "root");
                    if (isSpreadWrapper)
                    {
                        EndIgnoreEventChanged(svc, oldIgnoreChangeEvent, ignoreChangeEventInfo);
                    }

                    activeSheetIndex = oldActiveSheet;
                }
            }

            // Cleared here so a cancel from an earlier edit does not carry over; only the dialog's
            // cancel path sets it again.
            cancelled = false;

            try
            {
                object comp;
                // The component reported as changing is the RalraNo target when one was found,
                // otherwise the edited sheet.
                if (target != null)
                {
                    comp = target;
                }
                else
                {
                    comp = sheet;
                }
                IComponentChangeService service2 = (IComponentChangeService)service.GetService(typeof(IComponentChangeService));
                if (service2 != null)
                {
                    service2.OnComponentChanging(comp, null);
                }

                SheetViewCollection svc2 = value as SheetViewCollection;
                if (svc2 != null)
                {
                    // ClearInnerListOnly is switched on for the length of the base edit and
                    // restored in the finally block, even if the edit throws.
                    bool oldClearInnerListOnly = svc2.ClearInnerListOnly;

                    try
                    {
                        svc2.ClearInnerListOnly = true;
                        // Resets the active sheet to the recorded index before the dialog opens.
                        // Afterwards, a valid active sheet is selected in the workbook view.
                        target.ActiveSheetIndex = oldActiveSheet;
                        retVal = base.EditValue(context, service, value);
                        if (target.ActiveSheetIndex >= 0)
                        {
                            target.AsWorkbook().Sheets[new int[] { target.ActiveSheetIndex }].Select(true);
                        }
                    }
                    finally
                    {
                        // Any active-sheet change made while the dialog was open is undone here.
                        // On OK the later block applies activeSheetIndex, and an original index of
                        // -1 also forces the spread view to repaint.
                        if (target.ActiveSheetIndex != oldActiveSheet)
                        {
                            target.ActiveSheetIndex = oldActiveSheet;

                            #region BugFix.InvaildateSpreadView
                            if (oldActiveSheet == -1)
                            {
                                target.InvalidateSpreadView();
                            }
                            #endregion
                        }

                        svc2.ClearInnerListOnly = oldClearInnerListOnly;
                    }
                }
                else
                {
                    retVal = base.EditValue(context, service, value);
                }

                if (service2 != null)
                {
                    service2.OnComponentChanged(comp, null, null, null);
                }
            }
            finally
            {
                // With a transaction, designer undo carries the changes. ClearInnerListOnly is
                // again held true while the transaction is cancelled or committed.
                if (transaction != null)
                {
                    if (value is SheetViewCollection)
                    {
                        bool oldClearInnerListOnly = ((SheetViewCollection)value).ClearInnerListOnly;

                        try
                        {
                            ((SheetViewCollection)value).ClearInnerListOnly = true;
                            // After Cancel, original sheets missing from the collection are added
                            // back.
                            if (cancelled)
                            {
                                transaction.Cancel();

                                #region Add new sheets in design-time
                                SheetViewCollection svc = value as SheetViewCollection;
                                foreach (SheetView sheet in listExitingSheetViews)
                                {
                                    if (!svc.Contains(sheet))
                                    {
                                        svc.Add(sheet);
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                // The container is read before Commit. After committing, every
                                // sited SpreadChart in it whose GetSheetView() is null is
                                // destroyed through its designer host.
                                IContainer container = (this.Context != null) ? this.Context.Container : null;
                                transaction.Commit();
                                //attemp to intialize the SpreadChart's SheetView after
                                //updating properties from SheetViewCollectionEditor
                                if (container != null)
                                {
                                    foreach (IComponent com in container.Components)
                                    {
                                        if (com is SpreadChart)
                                        {
                                            SpreadChart chart = (SpreadChart)com;
                                            if (chart.GetSheetView() == null && chart.Site != null)
                                            {
                                                IDesignerHost designer = chart.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                                                if (designer != null)
                                                {
                                                    designer.DestroyComponent(chart);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            ((SheetViewCollection)value).ClearInnerListOnly = oldClearInnerListOnly;
                        }
                    }
                    else
                    {
                        // Other collections also hold ClearInnerListOnly true during Cancel or
                        // Commit. The flag is set on the sheet collection of the first SpreadView
                        // containing the edited sheet, or the target's active sheet, when such a
                        // view exists.
                        SpreadView toupdateView = null;
                        SheetView sheetView = sheet;
                        if (sheet == null && target != null)
                        {
                            sheetView = target.ActiveSheet;
                        }

                        if (sheetView != null && sheetView.ContainingViews != null && sheetView.ContainingViews.Length > 0)
                        {
                            toupdateView = sheetView.ContainingViews[0];
                        }

                        SheetViewCollection sheetViews = null;
                        if (toupdateView != null)
                        {
                            sheetViews = toupdateView.Sheets;
                        }

                        bool oldSheetViewClearInnerListOnly = false;
                        if (sheetViews != null)
                        {
                            oldSheetViewClearInnerListOnly = sheetViews.ClearInnerListOnly;
                            sheetViews.ClearInnerListOnly = true;
                        }

                        try
                        {
                            if (cancelled)
                            {
                                transaction.Cancel();
                            }
                            else
                            {
                                transaction.Commit();
                            }
                        }
                        finally
                        {
                            if (sheetViews != null)
                            {
                                sheetViews.ClearInnerListOnly = oldSheetViewClearInnerListOnly;
                            }
                        }
                    }

                    // Cleared so the next EditValue creates a new transaction.
                    transaction = null;
                }
                else if (cancelled)
                {
                    // No transaction and cancelled: the object is rebuilt from the XML snapshot
                    // taken before the dialog opened.
                    if (value is AlternatingRows)
                    {
                        AlternatingRows rows = (AlternatingRows)value;
                        if (rows.Parent is SheetView && ((SheetView)rows.Parent).Models.Style is ISerializeSupport)
                        {
                            serObject = (ISerializeSupport)((SheetView)rows.Parent).Models.Style;
                        }
                        else if (rows.Parent is ColumnHeader && ((ColumnHeader)rows.Parent).SheetView.Models.ColumnHeaderStyle is ISerializeSupport)
                        {
                            serObject = (ISerializeSupport)((ColumnHeader)rows.Parent).SheetView.Models.ColumnHeaderStyle;
                        }
                        else if (rows.Parent is RowHeader && ((RowHeader)rows.Parent).SheetView.Models.RowHeaderStyle is ISerializeSupport)
                        {
                            serObject = (ISerializeSupport)((RowHeader)rows.Parent).SheetView.Models.RowHeaderStyle;
                        }

                        #region suspend layout while restoring AlternatingRows
                        // The sheet owning the rows is found so that layout of every containing
                        // view can be suspended while the style model is cleared and reloaded.
                        SheetView parentsheet = null;
                        if (rows.Parent is SheetView)
                        {
                            parentsheet = (SheetView)rows.Parent;
                        }
                        else if (rows.Parent is ColumnHeader)
                        {
                            parentsheet = ((ColumnHeader)rows.Parent).SheetView;
                        }
                        else if (rows.Parent is RowHeader)
                        {
                            parentsheet = ((RowHeader)rows.Parent).SheetView;
                        }

                        try
                        {
                            if (parentsheet != null)
                            {
                                foreach (SpreadView sv in parentsheet.ContainingViews)
                                {
                                    sv.Owner.SuspendLayout();
                                }
                            }
                            #endregion
                            // A range-capable model is cleared over its whole extent (-1 for all
                            // four bounds) before the snapshot is reloaded.
                            if (serObject is IRangeSupport)
                            {
                                ((IRangeSupport)serObject).Clear(-1, -1, -1, -1);
                            }

                            Serializer.SetObjectXml(serObject, xml, "root");
                        }
                        finally
                        {
                            #region resume layout after restoring AlternatingRows
                            if (parentsheet != null)
                            {
                                foreach (SpreadView sv in parentsheet.ContainingViews)
                                {
                                    sv.Owner.ResumeLayout();
                                }
                            }
                            #endregion
                        }
                    }
                    else if (value is NamedStyleCollection)
                    {
                        //Named Style collection
                        serObject = (ISerializeSupport)value;
                        ((NamedStyleCollection)value).Clear();

                        Serializer.SetObjectXml(serObject, xml, "root");

                        #region refresh corner styles
                        // Each corner style is assigned back to itself so sheets apply it again
                        // against the restored named styles. With a containing view, every sheet
                        // of the first view is refreshed and the view is repainted; otherwise only
                        // the one sheet is refreshed.
                        SpreadView toupdateView = null;
                        SheetView sheetView = sheet;
                        if (sheet == null && target != null)
                        {
                            sheetView = target.ActiveSheet;
                        }

                        if (sheetView != null)
                        {
                            if (sheetView.ContainingViews != null && sheetView.ContainingViews.Length > 0)
                            {
                                toupdateView = sheetView.ContainingViews[0];
                            }
                            else
                            {
                                StyleInfo cornerStyle = sheetView.SheetCornerStyle;
                                sheetView.SheetCornerStyle = cornerStyle;

                                cornerStyle = sheetView.ColumnFooterSheetCornerStyle;
                                sheetView.ColumnFooterSheetCornerStyle = cornerStyle;
                            }
                        }

                        if (toupdateView != null)
                        {
                            SheetViewCollection sheetViews = toupdateView.Sheets;

                            foreach (SheetView sv in sheetViews)
                            {
                                StyleInfo cornerStyle = sv.SheetCornerStyle;
                                sv.SheetCornerStyle = cornerStyle;

                                cornerStyle = sv.ColumnFooterSheetCornerStyle;
                                sv.ColumnFooterSheetCornerStyle = cornerStyle;
                            }

                            toupdateView.Invalidate();
                        }

                        #endregion 
                    }
                    else if (value is SheetViewCollection)
                    {
                        // Sheet collections are restored by reloading the whole owner. Events are
                        // suppressed for a wrapper, Reset runs unless the owner was empty, and
                        // features are restored before the XML. For a wrapper, events are
                        // re-enabled before SetOverridesFromBase(false) and ResetOverrides are
                        // called on the owner.
                        SheetViewCollection svc = (SheetViewCollection)value;
                        Type sptype = svc.SpreadView.Owner.GetType();

                        bool oldIgnoreChangeEvent = false;
                        PropertyInfo ignoreChangeEventInfo = null;

                        bool isSpreadWrapper = StartIgnoreEventChanged(svc, out oldIgnoreChangeEvent, out ignoreChangeEventInfo);
                        if (!isCollectionEmpty)
                        {
                            svc.SpreadView.Owner.Reset();
                        }

                        if (featuresState != null)
                        {
                            svc.SpreadView.Owner.Features.RestoreState(featuresState);
                        }

                        Serializer.SetObjectXml((ISerializeSupport)svc.SpreadView.Owner, xml, "root");

                        if (isSpreadWrapper)
                        {
                            EndIgnoreEventChanged(svc, oldIgnoreChangeEvent, ignoreChangeEventInfo);

                            sptype.GetMethod("SetOverridesFromBase", BindingFlags.Public | BindingFlags.Instance).Invoke(svc.SpreadView.Owner, new object[] { false });
                            sptype.GetMethod("ResetOverrides", BindingFlags.Public | BindingFlags.Instance).Invoke(svc.SpreadView.Owner, null);
                        }
                    }
                    else if (value is GroupInfoCollection)
                    {
                        // Groups are deserialised into a fresh collection and copied into the
                        // edited instance, so references to value stay valid.
                        GroupInfoCollection group = new GroupInfoCollection();
                        Serializer.SetObjectXml((ISerializeSupport)group, xml, "root");

                        GroupInfoCollection groups = (GroupInfoCollection)value;
                        groups.Clear();

                        foreach (GroupInfo g in group)
                        {
                            groups.Add(g);
                        }

                    }

                    // When there is no transaction and the edit was cancelled, the original object
                    // is returned.
                    retVal = value;
                }

                // Reset back the Selected Sheet in Designer on Cancel or Ok OR Update the Designer 
                //with the new sheet as the selected one
                if (value is SheetViewCollection)
                {
                    // Cancel restores the recorded active sheet and, when one was recorded, its
                    // active cell. Sheets created during the dialog that were not original members
                    // are then disposed.
                    if (cancelled)
                    {
                        ((SheetViewCollection)value).SpreadView.Owner.ActiveSheetIndex = oldActiveSheet;

                        #region Add new sheets in design-time
                        if (oldActiveRowIndex != -1 && oldActiveColIndex != -1)
                        {
                            ((SheetViewCollection)value).SpreadView.Owner.ActiveSheet.ActiveRowIndex = oldActiveRowIndex;
                            ((SheetViewCollection)value).SpreadView.Owner.ActiveSheet.ActiveColumnIndex = oldActiveColIndex;
                        }
                        if (listAddNewSheetView != null)
                        {
                            foreach (SheetView sheetview in listAddNewSheetView)
                            {
                                if (!listExitingSheetViews.Contains(sheetview))
                                {
                                    // Removal is announced to the sheet before it is disposed.
                                    sheetview.FireRemovedFromSpread();
                                    sheetview.Dispose();
                                }
                            }
                            listAddNewSheetView.Clear();
                        }
                        #endregion
                    }
                    else
                    {
                        // On OK the designer is told about the change only when the active sheet
                        // moved.
                        if (context != null && context.Instance != null)
                        {
                            if (oldActiveSheet != activeSheetIndex)
                            {
                                context.OnComponentChanged();
                            }
                        }

                        ((SheetViewCollection)value).SpreadView.Owner.ActiveSheetIndex = activeSheetIndex;

                        #region Add new sheets in design-time
                        // Sheets disposed: originals no longer in the collection, and new sheets
                        // that did not stay. Example: start with A and B; add C, delete B, add D
                        // then remove D; on OK, B and D are disposed and C is kept.
                        SheetViewCollection svc = value as SheetViewCollection;
                        foreach (SheetView sheet in listExitingSheetViews)
                        {
                            if (!svc.Contains(sheet))
                            {
                                sheet.FireRemovedFromSpread();
                                sheet.Dispose();
                            }
                        }

                        if (listAddNewSheetView != null)
                        {
                            // dispose the added sheets that are no longer in the collection after editing
                            foreach (SheetView sheetview in listAddNewSheetView)
                            {
                                if (!svc.Contains(sheetview))
                                {
                                    sheetview.FireRemovedFromSpread();
                                    sheetview.Dispose();
                                }
                            }
                            listAddNewSheetView.Clear();
                        }
                        #endregion
                    }
                }
            }

            #region refresh the spread after the editing is accepted
            // Only an accepted edit refreshes the spread, either through the target or through the
            // RalraNo of the sheet being edited.
            if (!cancelled)
            {
                if (target != null)
                {
                    target.RefreshAfterDesignEdit();
                }
                else
                {
                    SheetView sv = context.Instance as SheetView;
                    if (sv != null)
                    {
                        RalraNo spreadView = sv.RalraNo;
                        if (spreadView != null)
                        {
                            spreadView.RefreshAfterDesignEdit();
                        }
                    }
                }
            }
            #endregion
            return retVal;
        }

        /// <summary>
        /// Returns true when the owner's type name is "spreadwrapper" (case-insensitive). For such
        /// an owner it saves the current IgnoreChangeEvent value and sets it to true. If that
        /// property is missing, the returned PropertyInfo is null and nothing is changed.
        /// </summary>
        private bool StartIgnoreEventChanged(SheetViewCollection svc, out bool oldIgnoreChangeEvent, out PropertyInfo ignoreChangeEventInfo)
        {
            Type sptype = svc.SpreadView.Owner.GetType();
            bool isSpreadWrapper = sptype.Name.ToLower() == "spreadwrapper";
            oldIgnoreChangeEvent = false;
            ignoreChangeEventInfo = null;
            if (isSpreadWrapper)
            {
                ignoreChangeEventInfo = sptype.GetProperty("IgnoreChangeEvent", BindingFlags.Public | BindingFlags.Instance);
                if (ignoreChangeEventInfo != null)
                {
                    oldIgnoreChangeEvent = (bool)ignoreChangeEventInfo.GetValue(svc.SpreadView.Owner, null);
                    ignoreChangeEventInfo.SetValue(svc.SpreadView.Owner, true);
                }
            }
            return isSpreadWrapper;
        }

        /// <summary>
        /// Puts back the saved IgnoreChangeEvent value; it does nothing when
        /// StartIgnoreEventChanged found no property.
        /// </summary>
        private void EndIgnoreEventChanged(SheetViewCollection svc, bool oldIgnoreChangeEvent, PropertyInfo ignoreChangeEventInfo)
        {
            if (ignoreChangeEventInfo != null)
            {
                ignoreChangeEventInfo.SetValue(svc.SpreadView.Owner, oldIgnoreChangeEvent);
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog with OK without running the original OK
        /// button's handlers.
        /// </summary>
        private void newOKButton_Click(object sender, EventArgs e)
        {
            form.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Chooses a help-suffix resource key from the edited value's type and passes it to
        /// RalraNo.DisplayHelp. Touch-zoom snap points are recognised by the property display name
        /// and also supply a URL. With no match, both strings stay empty.
        /// </summary>
        protected override void ShowHelp()
        {
            string FilterIndex = string.Empty; ;
            string url = string.Empty;
            if (form.EditValue is SheetViewCollection)
            {
                FilterIndex = SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDSheetViewCollectionEditor");
            }
            else if (form.EditValue is GroupInfoCollection)
            {
                FilterIndex = SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDGroupInfos");
            }
            else if (form.EditValue is AlternatingRows)
            {
                FilterIndex = SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDAlternatingRows");
            }
                #region Snap T2 new feature ITouchZoom
            else if (Context.PropertyDescriptor.DisplayName == "TouchZoomSnapPoints")
            {
                url = SpreadResources.HelpStrings.GetString("Spread_Online_Help_Url.TouchZoomSnapPoints");
                FilterIndex = SpreadResources.HelpStrings.GetString("Help_Url_Suffix.TouchZoomSnapPoints");
            }
            #endregion
            else if (form.EditValue is NamedStyleCollection)
            {
                FilterIndex = SpreadResources.HelpStrings.GetString("Help_Url_Suffix.SDNamedStyleEditor");
            }

            RalraNo.DisplayHelp(form, FilterIndex, null, url);
        }

        /// <summary>
        /// Help topic is the full name of the collection's item type.
        /// </summary>
        protected override string HelpTopic
        {
            get
            {
                return CollectionItemType.FullName;
            }
        }

        /// <summary>
        /// Copies the list selection into the target's active sheet and into activeSheetIndex, so
        /// the designer shows the chosen sheet at once and OK keeps it. With nothing selected the
        /// index is -1.
        /// </summary>
        private void PropertyGrid_SelectedObjectChanged(object sender, EventArgs e)
        {
            if (target != null && list != null)
            {
                activeSheetIndex = target.ActiveSheetIndex = list.SelectedIndex;
            }
        }
    }

    /// <summary>
    /// Adds nothing to ShowHelpCollectionEditor; the type is passed through unchanged.
    /// </summary>
    internal class SheetCollectionEditor : ShowHelpCollectionEditor
    {
        public SheetCollectionEditor(Type a)
            : base(a)
        {
        }
    }

    /// <summary>
    /// Inherits all behaviour; ShowHelp recognises this editor's property by its display name.
    /// </summary>
    internal class TouchZoomSnapPointsEditor : ShowHelpCollectionEditor
    {
        public TouchZoomSnapPointsEditor(Type a)
            : base(a)
        { }
    }

    /// <summary>
    /// Group collections take the snapshot-and-restore path in ShowHelpCollectionEditor.EditValue.
    /// </summary>
    internal class GroupInfoCollectionEditor : ShowHelpCollectionEditor
    {
        public GroupInfoCollectionEditor(Type a)
            : base(a)
        {
        }
    }

    /// <summary>
    /// Named style collections are cleared and reloaded on cancel, and corner styles are refreshed
    /// afterwards.
    /// </summary>
    internal class NamedStyleCollectionEditor : ShowHelpCollectionEditor
    {
        public NamedStyleCollectionEditor(Type a)
            : base(a)
        {
        }
    }

    /// <summary>
    /// AlternatingRows editing runs in read-only mode with the replaced OK button.
    /// </summary>
    internal class AlternatingRowCollectionEditor : ShowHelpCollectionEditor
    {
        public AlternatingRowCollectionEditor(Type a)
            : base(a)
        {
        }
    }

    /// <summary>
    /// Edits a collection whose items can be any of four rule types. For the SmartPrintRules
    /// property of a PrintInfo, it reports a component change after an edit that was marked dirty
    /// and not cancelled.
    /// </summary>
    internal class MultipleTypeEditor : CollectionEditor
    {
        /// <summary>
        /// Set at the start of EditValue and whenever an item is created, destroyed or changes a
        /// property value.
        /// </summary>
        private bool isdirty;
        /// <summary>
        /// Set by CancelChanges and cleared at the end of each EditValue.
        /// </summary>
        private bool canceled;

        public MultipleTypeEditor(Type type)
            : base(type)
        {

        }

        /// <summary>
        /// Shows the grid's help pane and toolbar and marks the editor dirty on any property value
        /// change in the grid.
        /// </summary>
        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm form = base.CreateCollectionForm();
            PropertyGrid b = this.GetPropertyGrid(form);
            if (b != null)
            {
                b.HelpVisible = true;
                b.ToolbarVisible = true;

                b.PropertyValueChanged += MultipleTypeEditor_PropertyValueChanged;
            }

            return form;
        }

        /// <summary>
        /// Runs the base edit first, then decides whether to report the change.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            this.isdirty = true;
            object obj = base.EditValue(context, provider, value);


            if (context != null && context.Instance is PrintInfo && context.PropertyDescriptor.Name == "SmartPrintRules")
            {

                #region SmartPrintRules must also work in the control panel without a sheet
                // The context's runtime type must expose a public Component property, and its
                // value is cast to SheetView.
                SheetView sheetView = (SheetView)context.GetType().GetProperty("Component").GetValue(context, null);

                if (isdirty && !canceled && sheetView != null)
                {
                    context.OnComponentChanged();
                }
                #endregion

            }
            // Reset so a cancel does not carry over into the next edit.
            this.canceled = false;
            return obj;
        }

        private void MultipleTypeEditor_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            this.isdirty = true;
        }

        /// <summary>
        /// Depth-first search that returns the first PropertyGrid found, or null.
        /// </summary>
        private PropertyGrid GetPropertyGrid(Control ctl)
        {
            foreach (Control c in ctl.Controls)
            {
                if (c is PropertyGrid)
                {
                    return (PropertyGrid)c;
                }
                else
                {
                    if (c.Controls.Count > 0)
                    {
                        PropertyGrid r = (PropertyGrid)GetPropertyGrid(c);
                        if (r != null)
                        {
                            return r;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The base undoes the changes first; the flag then stops EditValue from reporting a
        /// component change.
        /// </summary>
        protected override void CancelChanges()
        {
            base.CancelChanges();
            this.canceled = true;

        }

        /// <summary>
        /// Adding an item marks the edit dirty.
        /// </summary>
        protected override object CreateInstance(Type itemType)
        {
            this.isdirty = true;
            return base.CreateInstance(itemType);
        }

        /// <summary>
        /// Removing an item marks the edit dirty.
        /// </summary>
        protected override void DestroyInstance(object instance)
        {
            this.isdirty = true;
            base.DestroyInstance(instance);
        }

        /// <summary>
        /// Unlike ShowHelpCollectionEditor, the help topic here is the collection type's full name.
        /// </summary>
        protected override string HelpTopic
        {
            get
            {
                return CollectionType.FullName;
            }
        }
        /// <summary>
        /// These four types are offered when adding a new item.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            Type[] sp = new Type[4] { typeof(BestFitColumnRule), typeof(LandscapeRule), typeof(ScaleRule), typeof(SmartPaperRule) };
            return sp;
        }
    }

    /// <summary>
    /// Adds nothing to MultipleTypeEditor; the type is passed through unchanged.
    /// </summary>
    internal class SmartPrintRulesCollectionEditor : MultipleTypeEditor
    {
        public SmartPrintRulesCollectionEditor(Type a)
            : base(a)
        {

        }
    }
}
