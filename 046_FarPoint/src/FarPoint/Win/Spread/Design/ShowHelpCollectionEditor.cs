/*
 * Customizes the designer's standard collection editor for sheet collections, named styles, group
 * infos and alternating rows, adding a help pane, a toolbar and help links. EditValue drives each
 * edit: it records the active sheet and cell, then opens a designer transaction or, if there is
 * none, serializes the edited state to XML. It then runs the base editor dialog between
 * component-changing and component-changed notifications. CreateCollectionForm, which the base
 * editor calls to build that dialog, looks up the dialog's controls and hooks handlers that track
 * cancelling, keep the list selection in step with the active sheet and lock buttons on protected
 * structures. When the dialog closes, the edit is committed, cancelled or restored from the XML,
 * and sheets that were created or removed during the edit are disposed as needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Per-edit state lives in fields because the base editor calls back into CreateCollectionForm,
    /// CreateInstance and DestroyInstance while EditValue runs. Values set at the start of one
    /// EditValue call are read by those callbacks, by the dialog's event handlers and by
    /// EditValue's own closing steps.
    /// </summary>
    internal class ShowHelpCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// The dialog built by CreateCollectionForm; ShowHelp reads its EditValue and the
        /// replacement OK button sets its DialogResult.
        /// </summary>
        private CollectionForm form;
        /// <summary>
        /// First PropertyGrid found in the dialog, or null; its selection change drives
        /// active-sheet tracking for sheet collections.
        /// </summary>
        private PropertyGrid propertyGrid;
        /// <summary>
        /// First ListBox found in the dialog, i.e. the item list, or null; handlers that use it
        /// check for null first.
        /// </summary>
        private ListBox list;
        /// <summary>
        /// Set only when the context instance is a RalraNo; whether it is null decides between
        /// control-level and sheet-level handling throughout EditValue.
        /// </summary>
        private RalraNo target;
        /// <summary>
        /// Set when the context instance is a SheetView; used for change notifications and for
        /// finding the edited sheet when target is null.
        /// </summary>
        private SheetView sheet;
        /// <summary>
        /// True only when the collection type is AlternatingRows; it hides the add, remove and move
        /// buttons and blocks the Delete key in the list.
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Reset to false before each dialog and set by the cancel button, which a user close also
        /// clicks, so it decides between commit and rollback after the dialog.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Open only for the duration of one EditValue call; it is set back to null once it has
        /// been committed or cancelled.
        /// </summary>
        private DesignerTransaction transaction;
        /// <summary>
        /// XML snapshot of the edited state, taken and used only when no designer transaction could
        /// be created.
        /// </summary>
        private string xml;
        /// <summary>
        /// Saved owner features state, restored before the XML when a sheet-collection edit without
        /// a transaction is cancelled.
        /// </summary>
        private object featuresState;
        /// <summary>
        /// Set when the owner had no sheets at snapshot time; the cancel path then skips resetting
        /// the owner before loading the XML.
        /// </summary>
        private bool isCollectionEmpty = false;
        /// <summary>
        /// Starts at the recorded active sheet index and follows the list selection through
        /// PropertyGrid_SelectedObjectChanged; it is applied to the owner when the user confirms.
        /// </summary>
        private int activeSheetIndex;
        private bool isprotectedStructure = false;
        /// <summary>
        /// Kept so CreateCollectionForm can tell whether it is building the dialog for
        /// AlternatingRows.
        /// </summary>
        private object editValue;
        /// <summary>
        /// Every sheet made by CreateInstance during a sheet-collection edit; after the dialog, the
        /// ones that were not kept are disposed.
        /// </summary>
        private List<SheetView> listAddNewSheetView;

        public ShowHelpCollectionEditor(Type type) : base(type)
        {
        }

        /// <summary>
        /// Checks the direct children first for a control whose type is type or derives from it and
        /// whose Name equals name (any name when name is null). Only if none matches does it
        /// recurse into each child in order, returning the first hit or null. For example, a button
        /// placed inside a layout panel is found on the recursive pass.
        /// </summary>
        private Control FindControl(Control.ControlCollection controls, Type type, string name)
        {
            Control ret = null;

            foreach (Control c in controls)
            {
                if (c.GetType().Equals(type) || c.GetType().IsSubclassOf(type))
                {
                    if (name == null || c.Name.Equals(name))
                    {
                        ret = c;
                        break;
                    }
                }
            }

            if ((ret == null) && (controls.Count > 0))
            {
                foreach (Control c in controls)
                {
                    ret = FindControl(c.Controls, type, name);
                    if (ret != null)
                        break;
                }
            }
            return ret;
        }

        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            // The base form is built first; every lookup below searches its control tree, and
            // missing controls are skipped.
            form = base.CreateCollectionForm();

            // Turns on the description pane and toolbar of the editor's property grid.
            propertyGrid = FindControl(form.Controls, typeof(PropertyGrid), null) as PropertyGrid;
            if (propertyGrid != null)
            {
                propertyGrid.HelpVisible = true;
                propertyGrid.ToolbarVisible = true;
            }

            // Hides the base dialog's add, remove and move buttons by their control names, so the
            // read-only editor allows changes only through the property grid.
            if (readOnly)
            {
                Button addButton = FindControl(form.Controls, typeof(Button), "addButton") as Button;
                if (addButton != null)
                    addButton.Visible = false;

                addButton = FindControl(form.Controls, typeof(Button), "removeButton") as Button;
                if (addButton != null)
                    addButton.Visible = false;

                addButton = FindControl(form.Controls, typeof(Button), "addDownButton") as Button;
                if (addButton != null)
                    addButton.Visible = false;

                addButton = FindControl(form.Controls, typeof(Button), "downButton") as Button;
                if (addButton != null)
                    addButton.Visible = false;
                                
                addButton = FindControl(form.Controls, typeof(Button), "upButton") as Button;
                if (addButton != null)
                    addButton.Visible = false;

            }

            list = FindControl(form.Controls, typeof(ListBox), null) as ListBox;
            
            // Clicking Cancel sets cancelled, which EditValue reads after the dialog to roll back
            // or restore.
            Button cancelButton = FindControl(form.Controls, typeof(Button), "cancelButton") as Button;
            if (cancelButton != null)
                cancelButton.Click += new EventHandler(cancelButton_Click);
            
            Button okButton = FindControl(form.Controls, typeof(Button), "okButton") as Button;

            if (okButton != null)
            {
                if (editValue is AlternatingRows)
                {
                    //For the alternating rows editor a new ok button replaces the standard one,
                    //so that closing with it gives an OK result and the alternating rows get applied.
                    Button newOKBtn = new Button();
                    // The new button joins the same parent and copies the size, text and location
                    // of the hidden button, so it appears in the same place; taking over
                    // AcceptButton keeps Enter bound to it.
                    okButton.Parent.Controls.Add(newOKBtn);
                    newOKBtn.Size = okButton.Size;
                    newOKBtn.Text = okButton.Text;
                    newOKBtn.Location = okButton.Location;
                    newOKBtn.Visible = true;
                    okButton.Visible = false;
                    if (form.AcceptButton == okButton)
                    {
                        form.AcceptButton = newOKBtn;
                    }
                    newOKBtn.Click += new EventHandler(newOKButton_Click);
                }
            }
            
            // A user close is routed through the cancel button so it is handled the same way as a
            // Cancel click.
            form.FormClosing += new FormClosingEventHandler(form_FormClosing);
            form.ControlBox = true;

            if (readOnly)
            {
                //SPR-11377: Read only EditorNoScrollOnF4 Editor
                form.KeyPreview = true;
                // KeyPreview lets the form see keys before the focused list, so form_KeyDown can
                // swallow Delete.
                form.KeyDown += new KeyEventHandler(form_KeyDown);
            }

            // For sheet collections, VisibleChanged keeps the list selection and active sheet in
            // step, and Shown applies structure protection once the dialog is on screen.
            if (this.CollectionType.Equals(typeof(SheetViewCollection)))
            {
                //Need to also synchronize from the Spread to the this editor.
                form.VisibleChanged += new EventHandler(form_VisibleChanged);

                form.Shown += new EventHandler(form_FormLoad);
            }

            return form;
        }

      
        /// <summary>
        /// Removes the click event.
        /// </summary>
        /// <param name="b">The button.</param>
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
        
        private void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing from the title bar or system menu counts as UserClosing; clicking Cancel
            // here sets cancelled, so EditValue cancels the transaction or restores the XML just
            // as for an explicit Cancel.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                form.CancelButton.PerformClick();//so that all our cancel code gets called too before closing.
            }
        }
        
        private void cancelButton_Click(object sender, EventArgs e)
        {
            cancelled = true;
        }

        protected override void DestroyInstance(object instance)
        {
            // After the base destroys the item, a sheet whose data model is a
            // DefaultSheetDataModel drops its shared calculations. Then, in every sheet of each
            // view that contains it, a DefaultSheetStyleModel style model drops the
            // conditional-format calculations it registered under this data model's name.
            base.DestroyInstance(instance);

            //8174
            if (instance is SheetView)
            {
                var data = (instance as SheetView).Models.Data as Spread.Model.DefaultSheetDataModel;
                    if (data != null)
                    {
                        data.UnshareCalculations();
                        foreach (var view in (instance as SheetView).ContainingViews)
                        {
                            foreach (SheetView sheet in view.Sheets)
                            {
                                if (sheet.Models.Style is Spread.Model.DefaultSheetStyleModel)
                                {
                                    (sheet.Models.Style as Spread.Model.DefaultSheetStyleModel).UnshareConditionalFormatCalculations(data.Name, data);
                                }
                            }
                        }
                    }
            }
        }

        void form_KeyDown(object sender, KeyEventArgs e)
        {
            // Only registered for the read-only editor; Delete pressed while the list has focus is
            // marked handled so it removes nothing.
            if (list != null)
            {
                //disable Del key when focus is not in any button, else allow the button for delete operation.
                if (list.Focused)
                {
                    if (e.KeyCode == Keys.Delete)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        
        void form_VisibleChanged(object sender, EventArgs e)
        {
            //Need to also synchronize from the Spread to the this editor.
            if ((target != null) && (list != null))
            {
                if (((Form)sender).Visible)
                {
                    list.ClearSelected();
                    if (list.Items.Count > 0)
                    {
                        if (list.SelectedIndex != target.ActiveSheetIndex)
                        {
                            list.SelectedIndex = target.ActiveSheetIndex;
                        }
                    }       

                    //req 128874 - sync selection in grid to how it is in property grid.
                    propertyGrid.SelectedObjectsChanged += new EventHandler(PropertyGrid_SelectedObjectChanged);
                    //End 128874

                }
                else
                {
                    propertyGrid.SelectedObjectsChanged -= new EventHandler(PropertyGrid_SelectedObjectChanged);
                }

            }
        }
        
        void form_FormLoad(object sender, EventArgs e)
        {
            // Runs on Shown, after the list is filled. It reads protection from target and marks
            // the selected sheet's Visible property read-only accordingly.
            isprotectedStructure = target.IsProtectedStructure;
            
            //SPR-11560: Protected structure - ability to change sheet visibility
            DisableVisiblePropertyOfSheet(this.propertyGrid.SelectedObject, isprotectedStructure);
            //End SPR-11560

            CollectionForm cF = sender as CollectionForm;
            // On a protected structure, add is always disabled, remove when there is at least one
            // sheet, and up/down when there are two or more. For example, with a single sheet, add
            // and remove are disabled and up/down keep whatever state the base dialog gives them.
            if ((cF != null) && ( isprotectedStructure ))
            {
                DisableButton(FindButton(cF, "addButton", true));
                int sheetsCount = list.Items.Count;
                if (sheetsCount > 0)
                {
                    DisableButton(FindButton(cF, "removeButton", true));
                }
                if (sheetsCount > 1)
                {
                    DisableButton(FindButton(cF, "downButton", true));
                    DisableButton(FindButton(cF, "upButton", true));
                }
            }
        }

        private void DisableButton(Button btn)
        {
            // Disables the button and hooks EnabledChanged, so any later re-enabling by the base
            // dialog is undone while the structure stays protected.
            if (btn != null)
            {
                if (btn.Enabled)
                {
                    btn.Enabled = false;
                }
                btn.EnabledChanged += new EventHandler(Btn_EnabledChanged);
            }
        }
        //We checked that we disable "cF" (Colletion editor) buttons, we use the msigen to get bind from same action
        private void Btn_EnabledChanged(object sender, EventArgs e)
        {
            // Setting Enabled to false raises EnabledChanged only when the value actually changes,
            // so this handler runs once per re-enable and does not loop.
            if (isprotectedStructure)
            {
                ((Button)sender).Enabled = false;
            }
        }

        /// <summary>
        /// Matches a button by either its Text or its Name.
        /// </summary>
        private Button FindButton(Control p, string text)
        {
            return FindButton(p, text, false);
        }
        private Button FindButton(Control p, string text, bool findByName)
        {
            if (p != null)
            {
                foreach (Control cc in p.Controls)
                {
                    Button btn = cc as Button;
                    if (btn != null)
                    {
                        // Because && binds tighter than ||, this reads (!findByName && Text
                        // matches) || Name matches, so a matching Name is always accepted and Text
                        // is accepted only when findByName is false.
                        if (!findByName && btn.Text.Equals(text) || btn.Name.Equals(text)) { return btn; }
                    }
                    // Nested levels go through the two-argument overload, so below the first level
                    // a button also matches by its Text.
                    btn = FindButton(cc, text);
                    if (btn != null) { return btn; }
                }
            }
            return null;
        }

        //SPR-11560: Protected structure - ability to change sheet visibility.
        private void DisableVisiblePropertyOfSheet(Object sheet, bool isDisabled)
        {
            // Only SheetView objects are handled; null and other selected objects leave everything
            // unchanged.
            if (sheet == null) { return; }
            if (sheet is SheetView)
            {
                // Looks up the Visible property descriptor on the sheet's runtime type and its
                // ReadOnlyAttribute. It then writes the attribute's private IsReadOnly backing
                // field by reflection, so the property grid shows Visible as read-only while
                // isDisabled is true. If that field is not found, nothing changes.
                PropertyDescriptor prop = TypeDescriptor.GetProperties(sheet.GetType()).Find("Visible", false);
                ReadOnlyAttribute propAtt = (ReadOnlyAttribute)prop.Attributes[typeof(ReadOnlyAttribute)];
                FieldInfo isReadOnly = propAtt.GetType().GetField("<IsReadOnly>k__BackingField", System.Reflection.BindingFlags.NonPublic | BindingFlags.Instance);
                if (isReadOnly != null)
                {
                    isReadOnly.SetValue(propAtt, isDisabled);
                }
            }
        }

        protected override object CreateInstance(Type itemType)
        {
            if (target != null)
            {
                //SPR-15295
                bool isSpreadWrapper = target.GetType().Name.ToLower() == "spreadwrapper";
                // The wrapper check compares the lower-cased runtime type name of target, so only
                // a type named spreadwrapper, in any casing, takes the reflection path.
                if (isSpreadWrapper && itemType.Name == "SheetView")
                {
                    //SpreadWrapper
                    RalraNo fp = target;
                    // The sheet type is fetched by full name from target's own assembly and built
                    // with its NamedStyleCollection constructor, so it shares target's named
                    // styles. Target then applies its default sheet settings, and the sheet's
                    // ResetOverrides method runs.
                    Type sheetType = target.GetType().Assembly.GetType("FarPoint.SpreadWrapper.SheetViewWrapper");
                    ConstructorInfo cons = sheetType.GetConstructor(new Type[] { typeof(NamedStyleCollection) });
                    SheetView newView = cons.Invoke(new object[] { target.NamedStyles }) as SheetView;
                    fp.SetDefaultProperty(newView);
                    MethodInfo actionInfo = sheetType.GetMethod("ResetOverrides");
                    actionInfo.Invoke(newView, null);
                    // Recorded so EditValue can dispose the sheet if the edit is cancelled or the
                    // sheet is removed before OK.
                    listAddNewSheetView.Add(newView);

                    return newView;
                }
                else if (itemType.Name == "SheetView")
                {
                    // Target creates and sets up the sheet itself; it is recorded for the same
                    // clean-up as wrapper sheets.
                    SheetView newView = target.AddNewSheetView(-1, null, -1, -1, true, false);
                    listAddNewSheetView.Add(newView);

                    return newView;
                }
                //End SPR-15295
            }
            // Other item types, and any item when no RalraNo is being edited, are created by the
            // base editor.
            return base.CreateInstance(itemType);
        }

        //SPR-22370 -Start
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider service, object value)
        {
            // Stored before the base editor runs, because CreateCollectionForm, called while the
            // base builds the dialog, checks it for AlternatingRows.
            editValue = value; //SPR-22370
            ISerializeSupport has = null;//"has" is short for desigHelp. the only I know of that'll stick out in a search of a designer file.
            // The value handed back to the designer: the base editor's result, or the original
            // value after an XML restore.
            object dispatchThrough = null;

            if (context != null && context.Instance is RalraNo)
            {
                target = context.Instance as RalraNo;

            }
            if (context != null && context.Instance is SheetView)
            {
                sheet = context.Instance as SheetView;
            }
            // Recomputed on every call, so an editor instance reused for another collection type
            // gets the right mode.
            this.readOnly = this.CollectionType.Equals(typeof(AlternatingRows));

            // Null when no service provider is given or it has no designer host; then no
            // transaction is opened and the XML snapshot path is used.
            IDesignerHost host = service != null ? service.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
            // A value of -1 means nothing was recorded; the cell indexes are restored on cancel
            // only when both were recorded.
            int actionIndex = -1; int activeRowIndex = -1; int activeColumnIndex = -1;
            
            List<SheetView> listSheetViews = new List<SheetView>();
            
            // For sheet collections, the active sheet, its active cell and a copy of the current
            // sheets are recorded before the dialog changes anything. The later OK and cancel
            // steps compare against that copy to find removed and added sheets.
            if (value is SheetViewCollection)
            {
                listAddNewSheetView = new List<SheetView>();
                actionIndex = (value as SheetViewCollection).SpreadView.ActiveSheetIndex;
                activeSheetIndex = actionIndex;
                if (actionIndex >= 0)
                {
                    // The active sheet is read from the owner's Sheets at the recorded index, and
                    // its active row and column are kept for restoring on cancel.
                    SheetView activeSheet = (value as SheetViewCollection).SpreadView.Owner.Sheets[actionIndex];
                    activeRowIndex = activeSheet.ActiveRowIndex;
                    activeColumnIndex = activeSheet.ActiveColumnIndex;
                }
                
                foreach (SheetView view in (SheetViewCollection)value)
                {
                    listSheetViews.Add(view);
                }
            }
            
            if (host != null)
            {
                // The transaction, named "edit_" plus the collection type name (for example
                // edit_GroupInfoCollection), groups all changes made in the dialog into one
                // designer undo unit.
                transaction = host.CreateTransaction("edit_" + this.CollectionType.Name);
            }

            if (transaction == null)
            {
                // if no host is available, we serialize the value so we can restore it if the user cancels.
                if ((value is AlternatingRows))
                {
                    //Serialize AlternatingRows
                    AlternatingRows alternatingRow = (AlternatingRows)value;
                    // Alternating rows belong to a sheet, a column header or a row header. The
                    // whole style model serving that parent is serialized, so a cancelled edit
                    // reloads all of its styles, not only the alternating rows.
                    if (alternatingRow.Parent is SheetView &&
                        (alternatingRow.Parent as SheetView).Models.Style is ISerializeSupport)
                    {
                        has = (ISerializeSupport)(alternatingRow.Parent as SheetView).Models.Style;
                    }
                    else if (alternatingRow.Parent is ColumnHeader &&
                        (alternatingRow.Parent as ColumnHeader).SheetView.Models.ColumnHeaderStyle is ISerializeSupport)
                    {
                        has = (ISerializeSupport)(alternatingRow.Parent as ColumnHeader).SheetView.Models.ColumnHeaderStyle;
                    }
                    else if (alternatingRow.Parent is RowHeader &&
                        (alternatingRow.Parent as RowHeader).SheetView.Models.RowHeaderStyle is ISerializeSupport)
                    {
                        has = (ISerializeSupport)(alternatingRow.Parent as RowHeader).SheetView.Models.RowHeaderStyle;
                    }

                    if (has != null)
                    {
                        // This flag is set on the model before its XML is taken, when the model
                        // supports it.
                        if (has is GrapeCity.Spreadsheet.Win.ISupportIgnoreCreateWorksheetDuringSerialize)
                        {
                            (has as GrapeCity.Spreadsheet.Win.ISupportIgnoreCreateWorksheetDuringSerialize).IgnoreCreateWorksheet = true;
                        }                        
                        xml = Serializer.GetObjectXml(has, "root");
                    }

                }
                else if (value is NamedStyleCollection)
                {
                    // Named styles and group infos serialize themselves as ISerializeSupport.
                    has = (ISerializeSupport)value;
                    xml = Serializer.GetObjectXml(has, "root");
                }
                else if (value is GroupInfoCollection)
                {
                    has = (ISerializeSupport)value;
                    xml = Serializer.GetObjectXml(has, "root");
                }
                else if (value is SheetViewCollection)
                {
                    // Serialize the collection
                    SheetViewCollection svc = (SheetViewCollection)value;
                    
                    if (svc.SpreadView.Owner.Sheets.Count > 0)
                    {
                        //New SpreadWrapper - Fix for incorrect value of SelectionPolicy for wrapped sheets
                        foreach (SheetView sheetToRevert in svc.SpreadView.Owner.Sheets)
                        {
                            // For wrapper sheets, SelectionPolicy is read through the runtime
                            // type's own property and written through SheetView's property, so the
                            // snapshot below carries the wrapper's value.
                            Type type = sheetToRevert.GetType();
                            if (type.Name.ToLower() == "sheetviewwrapper")
                            {
                                Spread.Model.SelectionPolicy selPolicy = Spread.Model.SelectionPolicy.Range;
                                selPolicy = (Spread.Model.SelectionPolicy)type.GetProperty("SelectionPolicy").GetValue(sheetToRevert, null);
                                sheetToRevert.SelectionPolicy = selPolicy;
                            }
                        }
                    }
                    else
                    {
                        // With no sheets there is nothing to reset on cancel; the restore path
                        // uses this flag to skip the owner's Reset.
                        isCollectionEmpty = true;
                    }
                    
                    //save the state of the features.  This is so we can efficiently reset the state later.
                    featuresState = svc.SpreadView.Owner.Features.SaveState();

                    //New SpreadWrapper
                    //we do not want to notify of sync back from wrapper.
                    bool oldIgnoreChangeEvent;
                    PropertyInfo p;
                    // While the owner is serialized, a wrapper owner's change events are
                    // suppressed, and the previous setting is put back right after.
                    bool ignoreChangeEvent = StartIgnoreEventChanged(svc, out oldIgnoreChangeEvent, out p);

                    // The snapshot covers the whole owning control, not just the collection,
                    // because the restore path resets and reloads that owner.
                    xml = Serializer.GetObjectXml(svc.SpreadView.Owner, "root");
                    if (ignoreChangeEvent)
                    {
                        EndIgnoreEventChanged(svc, oldIgnoreChangeEvent, p);
                    }

                    activeSheetIndex = actionIndex;
                }
            }

            // Must be cleared before the dialog opens, since only the cancel click sets it again.
            cancelled = false;

            try
            {
                object designerChangedObj;
                // Change notifications go to the RalraNo when one is being edited, otherwise to
                // the edited sheet.
                if (target != null)
                {
                    designerChangedObj = target;
                }
                else
                {
                    designerChangedObj = sheet;
                }                

                //PRE EDIT Notification
                IComponentChangeService oldSvc = (IComponentChangeService)service.GetService(typeof(IComponentChangeService));                
                if (oldSvc != null)
                {
                    // Tells the designer that the component is about to change before the dialog
                    // runs, paired with the changed notification after it.
                    oldSvc.OnComponentChanging(designerChangedObj, null);
                }                

                //Fix for freeze at colletion editor - In multidocument
                if (value is SheetViewCollection)
                {
                    // ClearInnerListOnly is held true for the whole dialog and restored in the
                    // finally block even if the base editor throws.
                    bool prevVal = (value as SheetViewCollection).ClearInnerListOnly;
                    try
                    {
                        (value as SheetViewCollection).ClearInnerListOnly = true;
                        // The active sheet is set to the recorded index before the dialog opens.
                        // Afterwards, the sheet at the resulting active index is selected in the
                        // workbook view when that index is not negative.
                        target.ActiveSheetIndex = actionIndex;
                        dispatchThrough = base.EditValue(context, service, value);
                        if (target.ActiveSheetIndex >= 0)
                        {
                            target.AsWorkbook().Sheets[target.ActiveSheetIndex].Select(true);
                        }
                    }
                    finally
                    {
                        // If the dialog moved the active sheet, it is put back to the recorded
                        // index; for -1 (no active sheet) the name box is refreshed too. The sheet
                        // chosen in the dialog is applied later from activeSheetIndex, once OK is
                        // known.
                        if (target.ActiveSheetIndex != actionIndex)
                        {
                            target.ActiveSheetIndex = actionIndex;
                            if (actionIndex == -1)
                            {
                                target.RefreshNameBox();
                            }
                        }
                        (value as SheetViewCollection).ClearInnerListOnly = prevVal;
                    }
                }
                else
                {
                    dispatchThrough = base.EditValue(context, service, value);
                }
                //SPR-22370 -End

                //POST EDIT Notification
                if (oldSvc != null)
                {
                    // Sent only when the base editor returns normally; an exception skips it but
                    // still reaches the finally block below.
                    oldSvc.OnComponentChanged(designerChangedObj, null, null, null);
                }
            }
            finally
            {                
                if (transaction != null)
                {
                    // Sheet collections commit or cancel with ClearInnerListOnly held true, and
                    // the previous value is restored in the inner finally block.
                    if (value is SheetViewCollection)
                    {
                        //Index zero invalid in design; Eliminate exception, between "Designer and Wrapper", was adding and removing the same SheetView because it is using the "ResetInnerList"

                        bool prevVal = (value as SheetViewCollection).ClearInnerListOnly;
                        
                        try
                        {
                            (value as SheetViewCollection).ClearInnerListOnly = true;
                            
                            if (cancelled)
                            {
                                // After the rollback, any original sheet missing from the
                                // collection is added back at the end. For example, with originals
                                // [A, B] and B removed in the dialog, B is appended if the
                                // rolled-back collection still lacks it.
                                transaction.Cancel();

                                //Re-add deleted sheets.
                                foreach (SheetView sheet in listSheetViews)
                                {
                                    SheetViewCollection svc = value as SheetViewCollection;
                                    if (!svc.Contains(sheet))
                                    {
                                        svc.Add(sheet);
                                    }
                                }
                            }
                            else
                            {                        
                                // The container is taken before the commit and then scanned for
                                // chart components.
                                IContainer containerObject = this.Context != null ? this.Context.Container : null;                                

                                //8016
                                transaction.Commit();
                                                                
                                //SPR-19309
                                if (containerObject != null)
                                {
                                    // Sited charts whose GetSheetView returns null are destroyed
                                    // through their own designer host, so chart components without
                                    // a sheet do not stay in the container after the commit.
                                    foreach (IComponent component in containerObject.Components)
                                    {
                                        if (component is FarPoint.Win.Spread.Chart.SpreadChart)
                                        {
                                            FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)component;
                                            if (chart.GetSheetView() == null && chart.Site != null)
                                            {
                                                IDesignerHost dHost = (IDesignerHost)chart.Site.GetService(typeof(IDesignerHost));
                                                if (dHost != null)
                                                {
                                                    dHost.DestroyComponent(chart);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            (value as SheetViewCollection).ClearInnerListOnly = prevVal;
                        }
                    }
                    else
                    {
                        //SPR-21280 -Start
                        SpreadView view = null;
                        // For other collection types, the edited sheet is the context's sheet or
                        // target's active sheet. The sheet collection of its first containing view
                        // gets ClearInnerListOnly during the commit or cancel, and the previous
                        // value is restored afterwards.
                        SheetView editedSheet = sheet;
                        if (sheet == null && target != null)
                        {
                            editedSheet = target.ActiveSheet;
                        }
                        if (editedSheet != null)
                        {
                            if (editedSheet.ContainingViews != null && editedSheet.ContainingViews.Length > 0)
                            {
                                view = editedSheet.ContainingViews[0];
                            }
                        }

                        SheetViewCollection svc = null;
                        if (view != null)
                            svc = view.Sheets;

                        bool prevVal = false;
                        if (svc != null)
                        {
                            prevVal = svc.ClearInnerListOnly;
                            svc.ClearInnerListOnly = true;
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
                            if (svc != null)
                            {
                                svc.ClearInnerListOnly = prevVal;
                            }
                        }
                        //SPR-21280  -End
                    }
                    // Cleared so the next EditValue call starts without a transaction.
                    transaction = null;
                }
                else if (cancelled)
                {
                    if ((value is AlternatingRows))
                    {
                        //Deserialize AlternatingRows
                        AlternatingRows alternatingRow = (AlternatingRows)value;
                        // The same style model chosen for the snapshot is found again from the
                        // alternating rows' parent.
                        if (alternatingRow.Parent is SheetView &&
                            (alternatingRow.Parent as SheetView).Models.Style is ISerializeSupport)
                        {
                            has = (ISerializeSupport)(alternatingRow.Parent as SheetView).Models.Style;
                        }
                        else if (alternatingRow.Parent is ColumnHeader &&
                            (alternatingRow.Parent as ColumnHeader).SheetView.Models.ColumnHeaderStyle is ISerializeSupport)
                        {
                            has = (ISerializeSupport)(alternatingRow.Parent as ColumnHeader).SheetView.Models.ColumnHeaderStyle;
                        }
                        else if (alternatingRow.Parent is RowHeader &&
                            (alternatingRow.Parent as RowHeader).SheetView.Models.RowHeaderStyle is ISerializeSupport)
                        {
                            has = (ISerializeSupport)(alternatingRow.Parent as RowHeader).SheetView.Models.RowHeaderStyle;
                        }

                        SheetView view = null;
                        if (alternatingRow.Parent is SheetView)
                        {
                            view = (SheetView)alternatingRow.Parent;
                        }
                        else if (alternatingRow.Parent is ColumnHeader)
                        {
                            view = ((ColumnHeader)alternatingRow.Parent).SheetView;
                        }
                        else if (alternatingRow.Parent is RowHeader)
                        {
                            view = ((RowHeader)alternatingRow.Parent).SheetView;
                        }

                        try
                        {
                            // Layout is suspended on the owner of every view containing the sheet,
                            // and it is resumed in the finally block even if loading the XML
                            // throws.
                            if (view != null)
                            {
                                foreach (SpreadView v in view.ContainingViews)
                                {
                                    v.Owner.SuspendLayout();
                                }
                            }
                            // The model is cleared through IRangeSupport before the snapshot XML
                            // is loaded back into it.
                            if (has is Spread.Model.IRangeSupport)
                            {
                                (has as Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            Serializer.SetObjectXml(has, xml, "root");
                        }
                        finally
                        {
                            if (view != null)
                            {
                                foreach (SpreadView v in view.ContainingViews)
                                {
                                    v.Owner.ResumeLayout();
                                }
                            }
                        }
                    }
                    else if (value is NamedStyleCollection)
                    {
                        // The collection is emptied and refilled from the snapshot, keeping the
                        // same collection instance.
                        has = (ISerializeSupport)value;
                        ((NamedStyleCollection)value).Clear();
                        Serializer.SetObjectXml(has, xml, "root");


                        FarPoint.Win.Spread.SpreadView view = null;

                        SheetView editedSheet = sheet;
                        if (sheet == null && target != null)
                        {
                            editedSheet = target.ActiveSheet;
                        }
                        
                        if (editedSheet != null)
                        {
                            if (editedSheet.ContainingViews != null && editedSheet.ContainingViews.Length > 0)
                            {
                                view = editedSheet.ContainingViews[0];
                            }
                            else
                            {
                                // While setting values directly the style model is not updated since there are no containing views
                                // So apply sheet corner styles explicitly to attach to the style model. Doing this will cause the 
                                // corner fonts to get cloned. Fixes SPR 397298.

                                StyleInfo info = editedSheet.SheetCornerStyle;
                                editedSheet.SheetCornerStyle = info;
                                info = editedSheet.ColumnFooterSheetCornerStyle;
                                editedSheet.ColumnFooterSheetCornerStyle = info;
                            }
                        }
                        
                        // Every sheet in the first containing view has its corner styles
                        // reassigned the same way, and the view is then repainted.
                        if (view != null)
                        {
                            SheetViewCollection svc = view.Sheets;
                            foreach (SheetView myView in svc)
                            {
                                StyleInfo info = myView.SheetCornerStyle;
                                myView.SheetCornerStyle = info;
                                info = myView.ColumnFooterSheetCornerStyle;
                                myView.ColumnFooterSheetCornerStyle = info;
                            }
                            view.Invalidate();
                        }
                    }
                    else if (value is SheetViewCollection)
                    {
                        // Restore the collection
                        SheetViewCollection svc = (SheetViewCollection)value;
                                               
                        Type spreadParent = svc.SpreadView.Owner.GetType();

                        //New SpreadWrapper
                        //we do not want to notify of sync back from wrapper.
                        bool oldIgnoreChangeEvent = false;
                        PropertyInfo p;
                        bool ignoreChangeEvent = StartIgnoreEventChanged(svc, out oldIgnoreChangeEvent, out p);

                        // The owner is reset only if it had sheets at snapshot time, then the
                        // saved features and the XML are loaded on top.
                        if(!this.isCollectionEmpty)
                        {
                            svc.SpreadView.Owner.Reset();
                        }

                        //restore those features that were saved at the beginning of the edit.  Note that the pre-edit
                        //state of these features may be different from their initial state.
                        if (this.featuresState != null) svc.SpreadView.Owner.Features.RestoreState(this.featuresState);

                        // Loads the owner snapshot with a wrapper's change events still
                        // suppressed, so the restore does not sync back while it is half done.
                        Serializer.SetObjectXml(svc.SpreadView.Owner, xml, "root");

                        // Once a wrapper's events are re-enabled, SetOverridesFromBase(false) and
                        // then ResetOverrides are called on the owner by reflection to sync the
                        // wrapper with the restored state.
                        if (ignoreChangeEvent)
                        {
                            EndIgnoreEventChanged(svc, oldIgnoreChangeEvent, p);

                            //sync back
                            MethodInfo memberInfo = spreadParent.GetMethod("SetOverridesFromBase", BindingFlags.Public | BindingFlags.Instance);
                            memberInfo.Invoke(svc.SpreadView.Owner, new object[] { false });
                            memberInfo = spreadParent.GetMethod("ResetOverrides", BindingFlags.Public | BindingFlags.Instance);
                            memberInfo.Invoke(svc.SpreadView.Owner, null);
                        }
                    }
                    else if (value is GroupInfoCollection)
                    {
                        // The snapshot is read into a fresh collection and its groups are copied
                        // into the original, so the instance the designer holds ends up with the
                        // restored groups.
                        GroupInfoCollection rCollection = new GroupInfoCollection();
                        Serializer.SetObjectXml(rCollection, xml, "root");
                        GroupInfoCollection oCollection = (GroupInfoCollection)value;
                        oCollection.Clear();
                        foreach (GroupInfo groupInfo in rCollection)
                        {
                            oCollection.Add(groupInfo);
                        }
                    }

                    // After a restore, the same instance is returned to the designer.
                    dispatchThrough = value;
                }

                //SPR-22370 -Start
                if (value is SheetViewCollection)
                {
                    // On cancel, the recorded active sheet is restored, and its active cell too if
                    // both indexes were recorded. Sheets created in the dialog that are not among
                    // the originals are disposed. For example, with originals [A, B] and a new C
                    // added, C is disposed.
                    if (cancelled)
                    {
                        //restore the old active indexes of the active sheet
                        (value as SheetViewCollection).SpreadView.Owner.ActiveSheetIndex = actionIndex;
                        if (activeRowIndex != -1 && activeColumnIndex != -1)
                        {
                            (value as SheetViewCollection).SpreadView.Owner.ActiveSheet.ActiveRowIndex = activeRowIndex;
                            (value as SheetViewCollection).SpreadView.Owner.ActiveSheet.ActiveColumnIndex = activeColumnIndex;
                        }
                        
                        if (listAddNewSheetView != null)
                        {
                            //remove new sheet that is added
                            foreach (SheetView newSheet in listAddNewSheetView)
                            {
                                if (!listSheetViews.Contains(newSheet))
                                {
                                    newSheet.FireRemovedFromSpread();
                                    newSheet.Dispose();
                                }
                            }
                            listAddNewSheetView.Clear();
                        }
                    }
                    else
                    {
                        // On OK, a change notification is raised only when the sheet chosen in the
                        // dialog differs from the recorded one. For example, starting on sheet 0
                        // and choosing sheet 2 notifies and then makes 2 active.
                        if ((context != null) && (context.Instance != null) && (actionIndex != activeSheetIndex))
                        {
                            context.OnComponentChanged();
                        }

                        (value as SheetViewCollection).SpreadView.Owner.ActiveSheetIndex = activeSheetIndex;

                        SheetViewCollection temp = value as SheetViewCollection;

                        // Original sheets no longer in the collection are disposed. For example,
                        // originals [A, B] edited to [A, C] dispose B only.
                        foreach (SheetView view in listSheetViews)
                        {
                            if (!temp.Contains(view))
                            {
                                view.FireRemovedFromSpread();
                                view.Dispose();
                            }
                        }
                        
                        // Created sheets that were removed again before OK are disposed, checked
                        // against the final collection; the list is then cleared for the next
                        // edit.
                        if (listAddNewSheetView != null)
                        {
                            //defence-at-depth: Instead of checking ctorAssociationHappened, 
                            //search for each sheet in collection
                            foreach (SheetView newSheet in listAddNewSheetView)
                            {
                                if (!temp.Contains(newSheet))
                                {
                                    newSheet.FireRemovedFromSpread();
                                    newSheet.Dispose();
                                }
                            }
                            listAddNewSheetView.Clear();
                        }
                    }
                }
                //SPR-22370 -End
            }

            // After a confirmed edit, the RalraNo being edited, or the one owning the edited
            // sheet, is told that cell data changed.
            if (!cancelled)
            {
                //SPR-9962 & SPR-21280
                if (target != null)
                {
                    target.NotifyCellDataChanged();
                }   
                else
                {
                    SheetView view = context.Instance as SheetView;
                    if (view != null)
                    {
                        if (view.RalraNo != null)
                        {
                            view.RalraNo.NotifyCellDataChanged();
                        }
                    }
                }
            }
            return dispatchThrough;
        }

        /// <summary>
        /// Start Ignore Event Change, note this method MUST be followed by next method: EndIgnoreEventChanged ,
        /// otherwhise changes back from Wrapper will not apply
        /// </summary>
        /// <param name="svc"></param>
        /// <param name="oldIgnoreChangeEvent"></param>
        /// <param name="ignoreChangeEventInfo"></param>
        /// <returns></returns>
        private bool StartIgnoreEventChanged(SheetViewCollection svc, out bool oldIgnoreChangeEvent, out PropertyInfo ignoreChangeEventInfo)
        {
            Type spreadParent = svc.SpreadView.Owner.GetType();
            bool isSpreadWrapper = spreadParent.Name.ToLower() == "spreadwrapper";
            oldIgnoreChangeEvent = false;
            ignoreChangeEventInfo = null;
            // Only a wrapper owner with a public IgnoreChangeEvent property is changed: its
            // current value goes out through oldIgnoreChangeEvent and it is set to true. The
            // return value says whether the owner is a wrapper even when the property is missing;
            // in that case ignoreChangeEventInfo stays null.
            if (isSpreadWrapper)
            {
                ignoreChangeEventInfo = spreadParent.GetProperty("IgnoreChangeEvent", BindingFlags.Instance | BindingFlags.Public);
                if (ignoreChangeEventInfo != null)
                {
                    oldIgnoreChangeEvent = (bool)ignoreChangeEventInfo.GetValue(svc.SpreadView.Owner, null);
                    ignoreChangeEventInfo.SetValue(svc.SpreadView.Owner, true);
                }
            }
            return isSpreadWrapper;
        }
        /// <summary>
        /// A null property info means StartIgnoreEventChanged changed nothing, so there is nothing
        /// to put back.
        /// </summary>
        private void EndIgnoreEventChanged(SheetViewCollection svc, bool oldIgnoreChangeEvent,  PropertyInfo ignoreChangeEventInfo)
        {
            //restore IgnoreChangeEvent value
            if (ignoreChangeEventInfo != null)
            {
                ignoreChangeEventInfo.SetValue(svc.SpreadView.Owner, oldIgnoreChangeEvent);
            }
        }
        /// <summary>
        /// Click handler of the custom "OK" button that replaces the standard OK button
        /// of the alternating rows editor; it closes the editor with an OK result.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newOKButton_Click(object sender, EventArgs e)
        {
            if (form != null)
            {
                // Setting DialogResult on the modal dialog closes it with an OK result.
                form.DialogResult = DialogResult.OK;
            }
        }

        protected override void ShowHelp()
        {
            string helpURL = string.Empty;
            string onlineHelpURL = string.Empty;
            // The resource key is chosen from the type of the edited value. TouchZoomSnapPoints is
            // matched by property display name instead and also gets an online help address. Any
            // other value passes empty strings.
            if (this.form.EditValue is SheetViewCollection)
            {
                helpURL = SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDSheetViewCollectionEditor");
            }
            else if (this.form.EditValue is GroupInfoCollection)
            {
                helpURL = SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDGroupInfos");
            }
            else if (this.form.EditValue is AlternatingRows)
            {
                helpURL = SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDAlternatingRows");
            }
            else if (this.Context.PropertyDescriptor.DisplayName == "TouchZoomSnapPoints")
            {
                onlineHelpURL = SpreadResources.ResourceStrings2.GetString("Spread_Online_Help_Url.TouchZoomSnapPoints");
                helpURL = SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.TouchZoomSnapPoints");
            }
            else if (this.form.EditValue is NamedStyleCollection)
            {
                helpURL = SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDNamedStyleEditor");
            }
            RalraNo.DisplayHelp(this.form, helpURL, null, onlineHelpURL);
        }

        protected override string HelpTopic
        {
            get
            {
                // The help topic is the full type name of the collection's item type.
                return this.CollectionItemType.FullName;
            }
        }

        private void PropertyGrid_SelectedObjectChanged(object sender, EventArgs e)
        {
            // Selecting an item in the list changes the grid's selected object. This copies the
            // list index to target's active sheet and to activeSheetIndex, which EditValue applies
            // on OK; choosing the third item sets both to 2.
            if ((target != null) && (list != null))
            {
                activeSheetIndex = target.ActiveSheetIndex = list.SelectedIndex;
            }
        }
    }

    /// <summary>
    /// Each of these subclasses only passes the collection type to the base constructor, giving a
    /// separate editor type with the same behavior.
    /// </summary>
    internal class SheetCollectionEditor : ShowHelpCollectionEditor
    {
        public SheetCollectionEditor(Type a) : base(a) { }
    }
    internal class TouchZoomSnapPointsEditor : ShowHelpCollectionEditor
    {
        public TouchZoomSnapPointsEditor(Type a) : base(a) { }
    }
    internal class GroupInfoCollectionEditor : ShowHelpCollectionEditor
    {
        public GroupInfoCollectionEditor(Type a) : base(a) { }
    }
    internal class NamedStyleCollectionEditor : ShowHelpCollectionEditor
    {
        public NamedStyleCollectionEditor(Type a) : base(a) { }
    }
    internal class AlternatingRowCollectionEditor : ShowHelpCollectionEditor
    {
        public AlternatingRowCollectionEditor(Type a) : base(a) { }
    }
}
