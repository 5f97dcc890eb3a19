/*
 * Forwards the spreadsheet control's public settings to the objects that hold them. Most behavior
 * and appearance properties read and write the same-named member of spreadView, and DataSource and
 * DataMember go through ActiveSheet. The internal model properties reach the sheet that
 * spreadView.GetSheetView() returns. The private ShouldSerialize methods choose between two
 * default values depending on LegacyBehaviors, so the designer only writes out values that differ
 * from the active default. BorderStyle is kept in a field that the CreateParams override reads,
 * and ShowCollectionEditor finds a property's editor through its EditorAttribute and runs it
 * against the matching collection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Reflection;
using System.Security.Permissions;
using System.Security;
using FarPoint.Win.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Spread;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Form;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UI;
using Canvas = FarPoint.Win.Spread.DrawingSpace.Canvas;
using TabControl = FarPoint.Win.Spread.DrawingSpace.TabControl;
using TabPage = FarPoint.Win.Spread.DrawingSpace.TabPage;
using FarPoint.Win.Touch;

namespace FarPoint.Win.Spread 
{
	/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/DOC/*' />
	public partial class RalraNo
		: Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2,
		ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing,
		IWindowlessChildSupport, IHostChildControls, IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer,
		ICustomTypeDescriptor
	{
        #region Overrideable methods
        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Method[@name="ShowCollectionEditor(System.Object, FarPoint.Win.Spread.CollectionEditorOptions)"]/*' />
        public virtual void ShowCollectionEditor(Object collectionOwner, CollectionEditorOptions whichEditor)
        {

            // Each case looks up a property descriptor, reads its EditorAttribute, checks that the
            // editor's base type is UITypeEditor, then creates the editor and calls EditValue. An
            // option value that matches no case falls through the switch and nothing happens. The
            // four cases differ only in the declaring type, the property name, the collection type
            // passed to the editor's constructor, and the cast applied to collectionOwner.
            switch (whichEditor)
            {
                // The Sheets and NamedStyles cases cast collectionOwner to RalraNo. The GroupInfo
                // and AlternatingRow cases cast it to SheetView, so a caller must pass the object
                // that matches the chosen option.
                case CollectionEditorOptions.Sheets:
                    {
                        // The property is looked up on the RalraNo type, not on this instance, so
                        // the attribute comes from the class declaration.
                        PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(RalraNo))["Sheets"];
                        // A missing property or a missing EditorAttribute ends the case silently,
                        // so no editor is shown and no exception is raised.
                        if (prop != null)
                        {
                            // The attribute stores the editor only as type-name strings. Both the
                            // base type and the concrete editor type are resolved by name at run
                            // time with Type.GetType.
                            EditorAttribute attrib = (EditorAttribute)prop.Attributes[typeof(EditorAttribute)];
                            if (attrib != null)
                            {
                                // This guard only opens editors declared against UITypeEditor
                                // itself. An attribute whose base type name resolves to any other
                                // type skips the editor.
                                if (Type.GetType(attrib.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
                                {
                                    // Get a type descriptor for this list
                                    PropertyEditorContext context = new PropertyEditorContext(this, prop);

                                    // Create the appropriate UI Editor ...
                                    UITypeEditor uiEditor = (UITypeEditor)Activator.CreateInstance(System.Type.GetType(attrib.EditorTypeName), new object[] { typeof(SheetViewCollection) });

                                    //... and run the UI Editor, using the type descriptor for context and
                                    // property access
                                    object result = uiEditor.EditValue(context, context, ((RalraNo)collectionOwner).Sheets);
                                }
                            }
                        }
                        break;
                    }
                // Unlike the other cases, this one is reached from the RalraNo level, but the
                // check order and editor construction are the same as in the Sheets case.
                case CollectionEditorOptions.NamedStyles:
                    {
                        // Same lookup as for Sheets, but for the NamedStyles property;
                        // collectionOwner must be an RalraNo here as well, or the cast throws.
                        PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(RalraNo))["NamedStyles"];
                        if (prop != null)
                        {
                            EditorAttribute attrib = (EditorAttribute)prop.Attributes[typeof(EditorAttribute)];
                            if (attrib != null)
                            {
                                if (Type.GetType(attrib.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
                                {
                                    // Get a type descriptor for this list
                                    PropertyEditorContext context = new PropertyEditorContext(this, prop);

                                    // Create the appropriate UI Editor ...
                                    UITypeEditor uiEditor = (UITypeEditor)Activator.CreateInstance(System.Type.GetType(attrib.EditorTypeName), new object[] { typeof(NamedStyleCollection) });

                                    //... and run the UI Editor, using the type descriptor for context and
                                    // property access
                                    object result = uiEditor.EditValue(context, context, ((RalraNo)collectionOwner).NamedStyles);
                                }
                            }
                        }
                        break;
                    }
                // Although the descriptor comes from SheetView, the PropertyEditorContext is still
                // built with this RalraNo as its first argument. Only the edited value comes from
                // collectionOwner.
                case CollectionEditorOptions.GroupInfo:
                    {
                        // For groups the property is taken from SheetView, so collectionOwner must
                        // be a SheetView, not the RalraNo.
                        PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(SheetView))["GroupInfos"];
                        if (prop != null)
                        {
                            EditorAttribute attrib = (EditorAttribute)prop.Attributes[typeof(EditorAttribute)];
                            if (attrib != null)
                            {
                                if (Type.GetType(attrib.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
                                {
                                    // Get a type descriptor for this list
                                    PropertyEditorContext context = new PropertyEditorContext(this, prop);

                                    // Create the appropriate UI Editor ...
                                    UITypeEditor uiEditor = (UITypeEditor)Activator.CreateInstance(System.Type.GetType(attrib.EditorTypeName),
                                        new object[] { typeof(GroupInfoCollection) });

                                    //... and run the UI Editor, using the type descriptor for context and
                                    // property access
                                    object result = uiEditor.EditValue(context, context, ((SheetView)collectionOwner).GroupInfos);
                                }
                            }
                        }
                        break;
                    }
                // Mirrors the GroupInfo case. AlternatingRows is read from the SheetView passed
                // in, and the editor is constructed with typeof(AlternatingRows).
                case CollectionEditorOptions.AlternatingRow:
                    {
                        // The lookup is by the property name "AlternatingRows" on SheetView. If
                        // that property carried no EditorAttribute, this option would do nothing.
                        PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(SheetView))["AlternatingRows"];
                        if (prop != null)
                        {
                            EditorAttribute attrib = (EditorAttribute)prop.Attributes[typeof(EditorAttribute)];
                            if (attrib != null)
                            {
                                if (Type.GetType(attrib.EditorBaseTypeName).Equals(typeof(UITypeEditor)))
                                {
                                    // Get a type descriptor for this list
                                    PropertyEditorContext context = new PropertyEditorContext(this, prop);

                                    // Create the appropriate UI Editor ...
                                    UITypeEditor uiEditor = (UITypeEditor)Activator.CreateInstance(System.Type.GetType(attrib.EditorTypeName),
                                        new object[] { typeof(AlternatingRows) });

                                    //... and run the UI Editor, using the type descriptor for context and
                                    // property access
                                    object result = uiEditor.EditValue(context, context, ((SheetView)collectionOwner).AlternatingRows);
                                }
                            }
                        }
                        break;
                    }
            }
        }

        #endregion

        #region DataModel and ColumnDataModel

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="DataSource"]/*' />
        [Category("Data"), DefaultValue((string)null), RefreshProperties(RefreshProperties.Repaint)]
        [FpDescription("RalraNo.DataSource")]
        [TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            // Data binding is per sheet. The control-level value is just the active sheet's value,
            // and it reads as null when there is no active sheet.
            get
            {
                SheetView sheet = this.ActiveSheet;
                if (sheet != null)
                    return sheet.DataSource;
                return null;
            }
            // Outside design mode, or when sheets already exist, no sheet is created here. If
            // ActiveSheet is then null, the assigned value is dropped without an error.
            set
            {
                // Sheet should be created when DataSource property is set.
                if (Sheets.Count == 0 && this.Site != null && this.Site.DesignMode)
                {
                    // The new sheet is appended to Sheets before the binding is applied, so the
                    // ActiveSheet read below can find it.
                    SheetView sheet = NewSheetView(null, -1, -1, true);
                    sheet.isPrinting = true;
                    Sheets.Add(sheet);
                }
                // The sheet is read again after the possible Add instead of reusing the local
                // above, so the same path handles both a newly created sheet and an existing
                // active one.
                SheetView sheet2 = this.ActiveSheet;
                if (sheet2 != null)
                    sheet2.DataSource = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="DataMember"]/*' />
        [Category("Data"), DefaultValue((string)null)]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            "System.Drawing.Design.UITypeEditor,System.Drawing, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [FpDescription("RalraNo.DataMember")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataMember
        {
            // Like DataSource, this reads the active sheet's DataMember and reads as null when
            // there is no active sheet.
            get
            {
                SheetView sheet = this.ActiveSheet;
                if (sheet != null)
                    return sheet.DataMember;
                return null;
            }
            // Unlike DataSource, this setter never creates a sheet. With no active sheet, the
            // assigned member name is discarded.
            set
            {
                SheetView sheet = this.ActiveSheet;
                if (sheet != null)
                    sheet.DataMember = value;
            }
        }

        /// <summary>
        /// These internal model properties target the sheet reported by spreadView.GetSheetView()
        /// rather than ActiveSheet. Each getter returns null and each setter does nothing when that
        /// call yields no sheet.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel ActiveDataModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.DataModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.DataModel = value;
            }
        }
        /// <summary>
        /// Exposes the row header's data model of the view's current sheet, with the same null
        /// handling as ActiveDataModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel RowHeaderDataModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.RowHeaderDataModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.RowHeaderDataModel = value;
            }
        }
        /// <summary>
        /// Column-header counterpart of RowHeaderDataModel. It reads and replaces the current
        /// sheet's ColumnHeaderDataModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetDataModel ColumnHeaderDataModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.ColumnHeaderDataModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.ColumnHeaderDataModel = value;
            }
        }
        /// <summary>
        /// Despite its general name, this property reads and writes the current sheet's
        /// RowHeaderStyleModel, not a whole-sheet style model.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetStyleModel SheetStyleModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.RowHeaderStyleModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.RowHeaderStyleModel = value;
            }
        }
        /// <summary>
        /// Reads and writes the current sheet's ColumnHeaderStyleModel. It returns null and ignores
        /// assignments when the view has no sheet.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetStyleModel ColumnHeaderStyleModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.ColumnHeaderStyleModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.ColumnHeaderStyleModel = value;
            }
        }
        /// <summary>
        /// Span model for the sheet's data area. The header areas have their own span models in the
        /// two properties that follow.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSpanModel SpanModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.SpanModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.SpanModel = value;
            }
        }
        /// <summary>
        /// Reads and writes the current sheet's RowHeaderSpanModel, with the same null behavior as
        /// the other model wrappers.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSpanModel RowHeaderSpanModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.RowHeaderSpanModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.RowHeaderSpanModel = value;
            }
        }
        /// <summary>
        /// Reads and writes the current sheet's ColumnHeaderSpanModel. Setting it while the view
        /// has no sheet has no effect.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSpanModel ColumnHeaderSpanModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.ColumnHeaderSpanModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.ColumnHeaderSpanModel = value;
            }
        }
        /// <summary>
        /// Row axis model of the sheet's data area, read from and written to the sheet returned by
        /// spreadView.GetSheetView().
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel RowAxisModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.RowAxisModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.RowAxisModel = value;
            }
        }
        /// <summary>
        /// Despite its general name, this property maps to the sheet's ColumnAxisModel. The row
        /// axis is exposed separately by RowAxisModel.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel AxisModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.ColumnAxisModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.ColumnAxisModel = value;
            }
        }
        /// <summary>
        /// Column axis of the row header area. It reads and writes RowHeaderColumnAxisModel on the
        /// view's current sheet.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel RowHeaderColumnAxisModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.RowHeaderColumnAxisModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.RowHeaderColumnAxisModel = value;
            }
        }
        /// <summary>
        /// Row axis of the column header area. It reads and writes ColumnHeaderRowAxisModel on the
        /// view's current sheet.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetAxisModel ColumnHeaderRowAxisModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.ColumnHeaderRowAxisModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.ColumnHeaderRowAxisModel = value;
            }
        }
        /// <summary>
        /// Selection model of the view's current sheet. It is null when there is no sheet, and an
        /// assignment then is lost.
        /// </summary>
        internal FarPoint.Win.Spread.Model.ISheetSelectionModel SelectionModel
        {
            get
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    return sheetView.SelectionModel;
                return null;
            }
            set
            {
                SheetView sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                    sheetView.SelectionModel = value;
            }
        }
        #endregion

        #region Protected and private members

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Method[@name="CreateParams"]/*' />
        protected override CreateParams CreateParams
		{
			// The getter carries both a Demand and a LinkDemand for unmanaged code permission, so
			// callers must hold that permission to read the creation parameters.
			[SecurityPermission(SecurityAction.Demand, UnmanagedCode=true)]
			[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
			get
			{
				// The base parameters are adjusted rather than rebuilt, so every other style bit
				// set by Control is kept.
				CreateParams cp = base.CreateParams;

				// Each case sets at most one of the two border bits and clears the other. Changing
				// between border styles therefore never leaves both bits set. A value outside the
				// three cases returns the base parameters unchanged.
				switch (borderStyleValue)
				{
					// None clears both the 0x00800000 style bit and the 0x200 extended style bit.
					case BorderStyle.None:
						cp.Style &= ~0x00800000;
						cp.ExStyle &= ~0x200;
						break;
					// FixedSingle turns on the 0x00800000 style bit and makes sure the 0x200
					// extended bit is off.
					case BorderStyle.FixedSingle:
						cp.Style |= 0x00800000;
						cp.ExStyle &= ~0x200;
						break;
					// Fixed3D is the reverse of FixedSingle: the style bit is cleared and the
					// extended bit is set.
					case BorderStyle.Fixed3D:
						cp.Style &= ~0x00800000;
						cp.ExStyle |= 0x200;
						break;
				}
				// This value takes effect when the window handle is created or when UpdateStyles
				// re-reads it, as the BorderStyle setter triggers.
				return cp;
			}
		}

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="DefaultSize"]/*' />
        protected override Size DefaultSize
        { 
            // Control uses this size when no explicit size has been set, so a newly placed control
            // starts 200 pixels wide and 100 pixels high.
            get { return new System.Drawing.Size(200, 100); }
        }
        
        #endregion

        #region Wrapper Properties
		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AutoAdvance"]/*' />
		[Category("Behavior")]
		[FpDescription("RalraNo.AutoAdvance")]
        [DefaultValue(false)]
		public bool AutoAdvance
		{
            get
            {
                // Like most of the wrapper properties below, this one keeps no state of its own.
                // The value lives on spreadView, so reading and writing here is the same as using
                // spreadView directly.
                return spreadView.AutoAdvance;
            }
			set
			{
                spreadView.AutoAdvance = value;
			}
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="BorderStyle"]/*' />
        [Category("Appearance")]
        [DefaultValue(BorderStyle.Fixed3D)]
        [FpDescription("RalraNo.BorderStyle")]
        public BorderStyle BorderStyle
        {
            get 
			{ 
				return borderStyleValue; 
			}
            set
            {
                // Assigning the current value returns at once, so neither validation nor a style
                // refresh happens.
                if (borderStyleValue != value)
                {
                    // Only the three listed BorderStyle members are accepted. Any other integer
                    // cast to BorderStyle throws InvalidEnumArgumentException before the field
                    // changes.
                    if (value != BorderStyle.Fixed3D && value != BorderStyle.FixedSingle && 
											value != BorderStyle.None)
                        throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
					// The field is updated before UpdateStyles so that the CreateParams getter
					// sees the new value when the styles are recomputed.
					borderStyleValue = value;
					// UpdateStyles makes Control apply the style bits chosen in CreateParams to
					// the existing window. Without it, a new border would only appear after the
					// handle was recreated.
					UpdateStyles();
                }
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="HorizontalScrollBarPolicy"]/*' />
        [Category("Layout"), DefaultValue(ScrollBarPolicy.Always)]
        [FpDescription("RalraNo.HorizontalScrollBarPolicy")]
        public ScrollBarPolicy HorizontalScrollBarPolicy
        {
            get
            {
                return spreadView.HorizontalScrollBarPolicy;
            }
            set
            {
                spreadView.HorizontalScrollBarPolicy = value;
            }
        }

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowCellOverflow"]/*' />
		[Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.AllowCellOverflow")]
		public bool AllowCellOverflow
		{
			get
			{
                return spreadView.AllowCellOverflow;
			}
			set
			{
				spreadView.AllowCellOverflow = value;
			}
        }

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="SuspendAnimations"]/*' />
		[Category("Behavior"),DefaultValue(false)]
		[FpDescription("RalraNo.SuspendAnimations")]
        public bool SuspendAnimations
        {
            get
            {
                return spreadView.SuspendAnimations;
            }
            set
            {
                spreadView.SuspendAnimations = value;
            }
        }

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ShowCellErrors"]/*' />
        [Browsable(true), Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.ShowCellErrors")]
        public bool ShowCellErrors
        {
            get
            {
                return spreadView.ShowCellErrors;
            }
            set
            {
                spreadView.ShowCellErrors = value;
            }
        }

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ShowOutline"]/*' />
   		[Category("Behavior"), DefaultValue(RowCol.Both)]
   		[FpDescription("RalraNo.ShowOutline")]
        public RowCol ShowOutline
        {
            get
            {
                // The public name ShowOutline maps to spreadView.ActiveRowCol. The RowCol value
                // chooses rows, columns or both, with Both as the default.
                return spreadView.ActiveRowCol;
            }
            set
            {
                spreadView.ActiveRowCol = value;
            }
        }

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ShowRowErrors"]/*' />
		[Browsable(true), Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.ShowRowErrors")]
		public bool ShowRowErrors
		{
			get
			{
                return spreadView.ShowRowErrors;
			}
			set
			{
				spreadView.ShowRowErrors = value;
			}
		}

	    /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowDragDrop"]/*' />
	    [Category("Behavior"), FpDescription("RalraNo.AllowDragDrop")]
	    public bool AllowDragDrop
	    {
	        // AllowDragDrop has no DefaultValue attribute, because its default depends on
	        // LegacyBehaviors. The designer asks ShouldSerializeAllowDragDrop instead.
	        get { return spreadView.AllowDragDrop; }
	        set { spreadView.AllowDragDrop = value; }
	    }

	    /// <summary>
	    /// Decides whether the designer writes AllowDragDrop. With the PropertyDefaults legacy
	    /// flag, the default is false and only true is written. Without it, the default is true and
	    /// only false is written. For example, with the flag cleared and AllowDragDrop true, this
	    /// returns false and nothing is persisted.
	    /// </summary>
	    private bool ShouldSerializeAllowDragDrop()
	    {
	        // A bitwise test, so PropertyDefaults counts as set whenever its bit is present,
	        // whatever other LegacyBehaviors flags are combined with it.
	        if ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
                return this.AllowDragDrop;
	        else
                return !this.AllowDragDrop;
	    }

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowColumnMove"]/*' />
		[Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.AllowColumnMove")]
		public bool AllowColumnMove
		{
			get
			{
                return spreadView.AllowColumnMove;
			}
			set
			{
                spreadView.AllowColumnMove = value;
			}
		}

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowRowMove"]/*' />
		[Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.AllowRowMove")]
		public bool AllowRowMove
		{
			get
			{
                return spreadView.AllowRowMove;
			}
			set
			{
				spreadView.AllowRowMove = value;
			}
		}
		
		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ShowDragBandOnMoving"]/*' />
		[Category("Behavior"), DefaultValue(true)]
		[FpDescription("RalraNo.ShowDragBandOnMoving")]
		public bool ShowDragBandOnMoving
		{
			get
			{
				return spreadView.ShowDragBandOnMoving;
			}
			set
			{
				spreadView.ShowDragBandOnMoving = value;
			}
		}

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowRowMoveDataAllowAddNew"]/*' />
		[Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.AllowRowMoveDataAllowAddNew")]
		public bool AllowRowMoveDataAllowAddNew
		{
			get
			{
				return spreadView.AllowRowMoveDataAllowAddNew;
			}
			set
			{
				spreadView.AllowRowMoveDataAllowAddNew = value;
			}
        }
		
		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowColumnMoveMultiple"]/*' />
		[Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.AllowColumnMoveMultiple")]
		public bool AllowColumnMoveMultiple
		{
			get
			{
				return spreadView.AllowColumnMoveMultiple;
			}
			set
			{
				spreadView.AllowColumnMoveMultiple = value;
			}
        }
        
		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowRowMoveMultiple"]/*' />
		[Category("Behavior"), DefaultValue(false)]
		[FpDescription("RalraNo.AllowRowMoveMultiple")]
		public bool AllowRowMoveMultiple
		{
			get
			{
				return spreadView.AllowRowMoveMultiple;
			}
			set
			{
				spreadView.AllowRowMoveMultiple = value;
			}
        }
              
        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowDragFill"]/*' />
        [Category("Behavior"), FpDescription("RalraNo.AllowDragFill")]
        public bool AllowDragFill
        {
            get
            {
                return spreadView.AllowDragFill;
            }
            set
            {
                spreadView.AllowDragFill = value;
            }
        }

        /// <summary>
        /// Same two-default rule as AllowDragDrop. Under legacy PropertyDefaults, AllowDragFill is
        /// serialized only when true. Otherwise it is serialized only when false.
        /// </summary>
        private bool ShouldSerializeAllowDragFill()
        {
            if ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
                return this.AllowDragFill;
            else
                return !this.AllowDragFill;
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="RangeDragFillMode"]/*' />
        [Category("Behavior"), DefaultValue(DragFillMode.ControlCopy), FpDescription("RalraNo.RangeDragFillMode")]
        public DragFillMode RangeDragFillMode
        {
            get
            {
                return spreadView.RangeDragFillMode;
            }
            set
            {
                // Assigning the same mode is filtered out here, so the spreadView setter only runs
                // on an actual change.
                if (value != spreadView.RangeDragFillMode)
                    spreadView.RangeDragFillMode = value;
            }
        }
        
        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="CustomFillSeriesList"]/*' />
        [Browsable(false), Category("Behavior"), DefaultValue(null), FpDescription("RalraNo.CustomFillSeriesList")]
        public CustomFillSeriesList CustomFillSeriesList
        {
            // Read-only and hidden from the property grid. Callers change the list's contents
            // through the returned object; they cannot replace it.
            get
            {
                return spreadView.CustomFillSeriesList;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowEditOverflow"]/*' />
        [Category("Behavior"), FpDescription("RalraNo.AllowEditOverflow")]
        public bool AllowEditOverflow
        {
            get
            {
                return spreadView.AllowEditOverflow;
            }
            set
            {
                spreadView.AllowEditOverflow = value;
            }
        }

        /// <summary>
        /// AllowEditOverflow follows the same rule. With legacy PropertyDefaults it is persisted
        /// when true, and otherwise when false.
        /// </summary>
        private bool ShouldSerializeAllowEditOverflow()
        {
            if ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
                return this.AllowEditOverflow;
            else
                return !this.AllowEditOverflow;
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="TextTipPolicy"]/*' />
        [Category("Behavior"), DefaultValue(TextTipPolicy.Off), FpDescription("RalraNo.TextTipPolicy")]
        public TextTipPolicy TextTipPolicy
        {
            get
            {
                return spreadView.TextTipPolicy;
            }
            set
            {
                spreadView.TextTipPolicy = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="TextTipDelay"]/*' />
        [Category("Behavior"), DefaultValue(500), FpDescription("RalraNo.TextTipDelay")]
        public int TextTipDelay
        {
            get
            {
                return spreadView.TextTipDelay;
            }
            set
            {
                spreadView.TextTipDelay = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="TextTipAppearance"]/*' />
        [Browsable(false)]
        public TipAppearance TextTipAppearance
        {
            // The getter returns the object held by spreadView, so changes made to it apply
            // directly to the view's text tips.
            get
            {
                return spreadView.TextTipAppearance;
            }
            set
            {
                // The incoming appearance is passed to CopyFrom on the view's existing object
                // rather than stored as a new reference. Callers keep using the same object
                // through the getter.
                spreadView.TextTipAppearance.CopyFrom(value);

                // After copying, a null Font is replaced with Control.DefaultFont, so text tips
                // never end up with no font.
                if (spreadView.TextTipAppearance.Font == null)
                    spreadView.TextTipAppearance.Font = Control.DefaultFont;
            }
        }

        /// <summary>
        /// Serialization is left to spreadView, which decides whether the appearance differs from
        /// its default. This is needed because the property has no DefaultValue attribute.
        /// </summary>
        private bool ShouldSerializeTextTipAppearance()
        {
            return spreadView.ShouldSerializeTextTipAppearance();
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AllowUserFormulas"]/*' />
        [Category("Behavior"), FpDescription("RalraNo.AllowUserFormulas")]
        public bool AllowUserFormulas
        {
            get
            {
                return spreadView.AllowUserFormulas;
            }
            set
            {
                spreadView.AllowUserFormulas = value;
            }
        }

		/// <summary>
		/// Internal alias of spreadView.IsInteractive. It is read-only here and has no
		/// serialization support.
		/// </summary>
		internal bool HasUserFormulas
        {
            get
            {
                return spreadView.IsInteractive;
            }
        }

        /// <summary>
        /// AllowUserFormulas uses the same LegacyBehaviors rule: it is written when true under
        /// legacy PropertyDefaults and when false otherwise.
        /// </summary>
        private bool ShouldSerializeAllowUserFormulas()
        {
            if ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
                return this.AllowUserFormulas;
            else
                return !this.AllowUserFormulas;
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="EnableCrossSheetReference"]/*' />
        [FpDescription("RalraNo.EnableCrossSheetReference")]
        [Category("Behavior"), DefaultValue(true)]
        public bool EnableCrossSheetReference
        {
            get
            {
                return this.crossSheetReferenceEnabled;
            }
            // The flag is stored on the control itself. When sheets already exist, the setter also
            // rewires calculation sharing among their data models. With no sheets, only the flag
            // changes.
            set
            {
                // Setting the current value again returns at once, so sharing is never re-linked
                // or torn down twice.
                if (crossSheetReferenceEnabled != value)
                {
                    crossSheetReferenceEnabled = value;
                    //Share calculations between multiple sheets
                    if (Sheets.Count > 0)
                    {
                        // Enabling picks one DefaultSheetDataModel as the hub and makes every
                        // other DefaultSheetDataModel share calculations with it. Disabling
                        // unshares each one.
                        if (value == true)
                        {
                            // The hub is the data model of the first sheet, in collection order,
                            // whose model is a DefaultSheetDataModel. Sheets with other model
                            // types are skipped and never take part in sharing.
                            FarPoint.Win.Spread.Model.DefaultSheetDataModel sharingSheet = null;
                            // Example: sheets A (custom model), B and C (both
                            // DefaultSheetDataModel). The loop stops at B, and the next loop makes
                            // C share with B.
                            foreach (SheetView sheet in Sheets)
                            {
                                if (sheet.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                                {
                                    sharingSheet = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.DataModel;
                                    break;
                                }
                            }

                            // If no sheet uses a DefaultSheetDataModel, sharingSheet stays null
                            // and enabling only sets the flag.
                            if (sharingSheet != null)
                            {
                                // The hub itself is excluded by the reference comparison, so
                                // ShareCalculations is never called with a model as its own
                                // argument.
                                foreach (SheetView sheet in Sheets)
                                {
                                    // The check is done again here because this loop walks every
                                    // sheet, including those before and after the hub.
                                    if ((sheet.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel) &&
                                        (sheet.DataModel != sharingSheet))
                                    {
                                        ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.DataModel).ShareCalculations(sharingSheet);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Disabling has no hub to find. UnshareCalculations is called on every
                            // DefaultSheetDataModel, the former hub included.
                            foreach (SheetView sheet in Sheets)
                            {
                                if (sheet.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                                {
                                    ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.DataModel).UnshareCalculations();
                                }
                            }
                        }
                    }
                }
            }
        }

	    /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AutoClipboard"]/*' />
	    [Category("Behavior"), DefaultValue(true), FpDescription("RalraNo.AutoClipboard")]
	    public bool AutoClipboard
	    {
	        // AutoClipboard is stored only on spreadView. The getter and setter add no logic.
	        get { return spreadView.AutoClipboard; }
            set
            {
                spreadView.AutoClipboard = value;
            }
	    }

	    /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="BorderCollapse"]/*' />
	    [Category("Appearance"), FpDescription("RalraNo.BorderCollapse")]
	    public BorderCollapse BorderCollapse
	    {
	        // BorderCollapse has no DefaultValue attribute. Its designer default comes from
	        // ShouldSerializeBorderCollapse, which depends on LegacyBehaviors.
	        get { return spreadView.BorderCollapse; }
	        set
	        {
	            spreadView.BorderCollapse = value;
	        }
	    }

	    /// <summary>
	    /// Under legacy PropertyDefaults, the default is Separate, so any other value is written.
	    /// Otherwise the default is Collapse. For example, with the flag cleared, Separate returns
	    /// true and is persisted, while Collapse is omitted.
	    /// </summary>
	    private bool ShouldSerializeBorderCollapse()
		{
			// Both branches compare against a single default value, so any third BorderCollapse
			// value is always serialized.
			if ((LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0)
				return BorderCollapse != FarPoint.Win.Spread.BorderCollapse.Separate;
			else
				return BorderCollapse != FarPoint.Win.Spread.BorderCollapse.Collapse;
		}
	    
		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="VisualStyles"]/*' />
		[Category("Appearance"), DefaultValue(VisualStyles.Off), FpDescription("RalraNo.VisualStyles")]
		public VisualStyles VisualStyles
        {
			get
			{
                return spreadView.VisualStyles;
			}
			set
			{
                spreadView.VisualStyles = value;
			}
		}

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ButtonDrawMode"]/*' />
        [Category("Behavior"), DefaultValue(ButtonDrawModes.Always), FpDescription("RalraNo.ButtonDrawMode")]
        [Editor(typeof(ButtonDrawModeEditor), typeof(UITypeEditor))]
        public ButtonDrawModes ButtonDrawMode
        {
            get
            {
                return spreadView.ButtonDrawMode;
            }
            set
            {
                spreadView.ButtonDrawMode = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="CellNoteIndicatorVisible"]/*' />
        [Category("Behavior"), DefaultValue(true), FpDescription("RalraNo.CellNoteIndicatorVisible")]
        public bool CellNoteIndicatorVisible
        {
            get
            {
                return spreadView.CellNoteIndicatorVisible;
            }
            set
            {
                spreadView.CellNoteIndicatorVisible = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="TabStripInsertTab"]/*' />
        [Category("Appearance"), DefaultValue(false), FpDescription("RalraNo.TabStripInsertTab")]
        public bool TabStripInsertTab
        {
            get
            {
                return spreadView.TabStripInsertTab;
            }
            set
            {
                spreadView.TabStripInsertTab = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ClipboardOptions"]/*' />
        [Category("Behavior"), DefaultValue(ClipboardOptions.AllHeaders), FpDescription("RalraNo.ClipboardOptions")]
        [Editor(typeof(ClipboardOptionsEditor), typeof(UITypeEditor))]
        public ClipboardOptions ClipboardOptions
        {
            get
            {
                return spreadView.ClipboardOptions;
            }
            set
            {
                spreadView.ClipboardOptions = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AutoFitColumnOptions"]/*' />
        [Category("Behavior"), DefaultValue(PreferredSizeColumnOptions.ExcludeSpans), FpDescription("RalraNo.AutofitColumnOptions")]
        [Editor(typeof(AutoFitColumnOptionsEditor), typeof(UITypeEditor))]
        public PreferredSizeColumnOptions AutoFitColumnOptions
        {
            get
            {
                return spreadView.AutoFitColumnOptions;
            }
            set
            {
                spreadView.AutoFitColumnOptions = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="AutoFitRowOptions"]/*' />
        [Category("Behavior"), DefaultValue(PreferredSizeRowOptions.ExcludeSpans), FpDescription("RalraNo.AutofitRowOptions")]
        [Editor(typeof(AutoFitRowOptionsEditor), typeof(UITypeEditor))]
        public PreferredSizeRowOptions AutoFitRowOptions
        {
            get
            {
                return spreadView.AutoFitRowOptions;
            }
            set
            {
                spreadView.AutoFitRowOptions = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="ClipboardPasteToFill"]/*' />
        [Category("Behavior"), DefaultValue(false), FpDescription("RalraNo.ClipboardPasteToFill")]
        public virtual bool ClipboardPasteToFill
        {
            get
            {
                return spreadView.ClipboardPasteToFill;
            }
            set
            {
                spreadView.ClipboardPasteToFill = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="EditModePermanent"]/*' />
        [Category("Behavior"), DefaultValue(false), FpDescription("RalraNo.EditModePermanent")]
        public bool EditModePermanent
        {
            get
            {
                return spreadView.EditModePermanent;
            }
            set
            {
                spreadView.EditModePermanent = value;
            }
        }

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="EditMode"]/*' />
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditMode
        {
            get
            {
                // Edit mode belongs to the active workbook that spreadView returns, not to
                // spreadView itself. Setting it starts or ends editing there.
                return spreadView.GetActiveWorkbook().EditMode;
            }
            set
            {
                spreadView.GetActiveWorkbook().EditMode = value;
            }
		}

        /// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="EditMode2"]/*' />
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EditMode2
		{
			get
			{
				// True when a cell is in edit mode, or when the shape renderer reports unsaved
				// changes or formula editing. This is broader than EditMode, which only reflects
				// cell editing.
				return (EditMode || _shapeRenderer.IsDirty || _shapeRenderer.IsFormulaEditing);
			}
		}

		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Property[@name="EditingControl2"]/*' />
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Control EditingControl2
		{
			get
			{
                // The workbook's editing control takes priority. The shape renderer's EditorBox is
                // returned only when no cell is being edited and the renderer is dirty.
                if (spreadView.GetActiveWorkbook().EditMode)
                    return spreadView.GetActiveWorkbook().EditingControl;
				else if (_shapeRenderer.IsDirty)
					return _shapeRenderer.EditorBox;
                
				// Reached when neither condition holds. This includes the case where the shape
				// renderer is only formula editing, so EditMode2 can be true while this returns
				// null.
				return null;
			}
		}
        #endregion

        #region Methods
		/// <include file='SpreadDoc.xml' path='SpreadClasses/Class[@name="RalraNo"]/Method[@name="StopEditing()"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool StopEditing()
		{
			// The public method passes false to StopEditingInternal and returns its result
			// unchanged.
			return StopEditingInternal(false);
		}
		#endregion

	}
}
