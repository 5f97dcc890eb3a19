/*
 * Exposes a spreadsheet sheet's appearance settings (alternating rows, headers, footer, default
 * styles, zoom) and writes the sheet out as XML. The Set*Style methods share one pattern: they
 * decide whether style mode is on, unhook and detach the old style object, wrap the new one in a
 * SheetNamedStyle, re-hook the change handler, and optionally store the style in the matching
 * style model at (-1, -1). Zoom setters pass through to a Parent sheet when there is one, and
 * otherwise check a range and apply the value to the worksheet. Serialization builds a snapshot of
 * property values in bufferSlots via InitPropArray and then writes it out. The Settings, Styles,
 * Presentation, Drawing and Data sections are written in that order.
 */
using System;

using System.Data;

using System.Collections;

using System.Drawing;

using System.Reflection;

using System.ComponentModel;

using System.ComponentModel.Design.Serialization;

using System.ComponentModel.Design;

using System.Drawing.Design;

using System.Windows.Forms;

using System.Xml;

using System.Resources;

using System.IO;

using System.Globalization;

using System.Runtime.Serialization;

using System.Collections.Generic;

using FarPoint.Win.Spread.Design;

using FarPoint.Win.Spread.Model;


using FarPoint.Win.Spread.CellType;

using Microsoft.Win32;

using GrapeCity.Spreadsheet.Win;

using GrapeCity.Spreadsheet;


using System.Runtime.CompilerServices;



namespace FarPoint.Win.Spread

{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,

		ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport,

		ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor

	{

        /// <summary>

		/// This property sets alternating rows and columns appearance in cells.

		/// </summary>

		[

			Category("Appearance"), 

			Editor(typeof(AlternatingRowCollectionEditor), typeof(UITypeEditor)),

			TypeConverter(typeof(ExpandableObjectConverter)),

			FpDescription("SheetView.AlternatingRows")

		]

		public AlternatingRows AlternatingRows {

			// Created on first read with all four constructor flags false; later reads return the
			// same instance, so settings made on it persist.
			get {

                if (alternatingRowsCollection == null)

                    alternatingRowsCollection = new AlternatingRows(this, false, false, false, false);

				return alternatingRowsCollection;

			}

		}



        /// <summary>

		/// Gets whether the alternating rows should be serialized.

		/// <seealso cref="AlternatingRows">AlternatingRows</seealso>

		/// </summary>

		protected bool ShouldSerializeAlternatingRows()

		{

            // The designer serializes alternating rows only while isRowDirty is false;
            // ShouldSerializeDefaultStyle checks the same flag.
            return !isRowDirty;

		}



        /// <summary>

		/// This object provides access to the <see cref="ColumnHeader">ColumnHeader</see>, which is the header area for the column or columns of the spreadsheet.

		/// </summary>

		[

			Category("Appearance"), 

			FpDescription("SheetView.ColumnHeader"),

			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),

			NotifyParentProperty(true),

			RefreshProperties(RefreshProperties.Repaint)

		]

		public ColumnHeader ColumnHeader 

		{

			get {

                // Column header, column footer and row header objects are each created on first
                // read and cached in their field, so every caller shares one instance per sheet.
                if (columnHeader == null)

                    columnHeader = new ColumnHeader(this);

                return columnHeader;

			}

		}

        /// <summary>

        /// This object provides access to the <see cref="ColumnFooter">ColumnFooter</see>, which is the footer area for the column or columns of the spreadsheet.

        /// </summary>

        [

            Category("Appearance"),

            FpDescription("SheetView.ColumnFooter"),

            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),

            NotifyParentProperty(true),

            RefreshProperties(RefreshProperties.Repaint)

        ]

        public ColumnFooter ColumnFooter

        {

            get {

                if (columnFooterCollection == null)

                    columnFooterCollection = new ColumnFooter(this);

                return columnFooterCollection;

            }

        }

        /// <summary>

		/// This object provides access to the <see cref="RowHeader">RowHeader</see>, which is the header area for the row or rows of the spreadsheet.

		/// </summary>

		[

			Category("Appearance"), 

			FpDescription("SheetView.RowHeader"),

			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),

			NotifyParentProperty(true),

			RefreshProperties(RefreshProperties.Repaint)

		]

		public RowHeader RowHeader 

		{

			get {

                if (rowHeaderCollection == null)

                    rowHeaderCollection = new RowHeader(this);

                return rowHeaderCollection;

			}

		}

        /// <summary>

        /// The StyleInfo of the SheetView and its child objects.

        /// </summary>

		[

			Category("Appearance"), 

			FpDescription("SheetView.DefaultStyle"),

			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),

			NotifyParentProperty(true),

			RefreshProperties(RefreshProperties.Repaint)

		]

		public StyleInfo DefaultStyle

		{

			get

			{

				// Returns the SheetNamedStyle wrapper built by SetDefaultStyle, not the object
				// that was assigned, so reference comparison with the assigned value fails.
				return painterCache;

			}

			set

			{

                // The public setter raises the change event but passes forcePersistWorksheet as
                // false, so the style reaches styleModel only when style mode is on.
                SetDefaultStyle(true, value, false);

			}

		}

        /// <summary>
        /// Unlike DefaultStyle, the setter forces the value into styleModel even when style mode is
        /// off.
        /// </summary>
        internal StyleInfo DefaultStyleInternal

        {

            get { return painterCache; }

            set { SetDefaultStyle(true, value, true); }

        }



        /// <summary>
        /// With raiseChangeEvent false, the style is written straight to the worksheet at (-1, -1)
        /// and no PropertyChanged is raised; with it true, persistence and notification follow the
        /// style-mode test below.
        /// </summary>
        internal void SetDefaultStyle(bool raiseChangeEvent, StyleInfo si, bool forcePersistWorksheet)

        {

            RalraNo spread = GetFirstOwner();



            // Style mode is on when the owning RalraNo lacks the LegacyBehaviors.Style flag. With
            // no owner, the workbook's IsFlattenStyles decides instead, and without a worksheet or
            // workbook the answer is false. The same test is repeated in each Set*Style method, so
            // keep all copies in step.
            bool is_use_Styles = (!(spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 : worksheet != null && worksheet.p_f != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.p_f).Styles.IsFlattenStyles : false));

            // Example: with style mode off and forcePersistWorksheet false, nothing is written to
            // styleModel; if either is true, it is written.
            bool is_persist_to_worksheet = forcePersistWorksheet || is_use_Styles;



            if (is_use_Styles)

            {

                // The handler is removed and the source detached before painterCache is replaced,
                // so the discarded style stops driving OnStyleModelChanged2.
                painterCache.Changed -= new EventHandler(OnStyleModelChanged2);

                painterCache.DetachSourceStyle();

            }



            // A NamedStyle keeps its name in the wrapper, any other StyleInfo gets a null name,
            // and null falls back to a style whose parent is the data-area default name.
            if (si != null)

            {

                if (si is NamedStyle)

                    painterCache = new SheetNamedStyle(this, ((NamedStyle)si).Name, si.Parent, si);

                else

                    painterCache = new SheetNamedStyle(this, null, si.Parent, si);

            }

            else

                painterCache = new SheetNamedStyle(this, null, SheetView.DataAreaDefaultName);



            // The handler is attached only in style mode, which matches the removal above; outside
            // style mode no handler is attached here.
            if (is_use_Styles)

                painterCache.Changed += new EventHandler(OnStyleModelChanged2);



            if (raiseChangeEvent)

            {

                // Row and column -1 address the sheet-wide default entry of the style model.
                if (is_persist_to_worksheet)

                    styleModel.SetDirectInfo(-1, -1, si);



                // PropertyChanged for DefaultStyle is raised only in style mode, even when the
                // value was persisted through forcePersistWorksheet.
                if (is_use_Styles)

                    RaisePropertyChanged(nameof(DefaultStyle));

            }

            else

            {

                ((GrapeCity.Spreadsheet.Worksheet)worksheet).SetStyleInfo(-1, -1, (BaseStyleInfo)si);

            }

        }

        /// <summary>

        /// Gets whether the <see cref="StyleInfo">StyleInfo</see> settings of the <see cref="SheetView">SheetView</see> should be serialized.

        /// <seealso cref="StyleInfo">StyleInfo</seealso>

        /// </summary>

        protected bool ShouldSerializeDefaultStyle()

		{

			// Nothing is serialized while rows are dirty or when a named default style is set,
			// since the name already identifies the style.
			if (isRowDirty || DefaultStyleName != string.Empty)

				return false;

			// The copy has its Parent cleared so that IsEmpty tests only the properties set
			// directly on the style.
			StyleInfo si = new StyleInfo(DefaultStyle);

			string parent = si.Parent;

			si.Parent = null;

			// Serialize if any property is set, or if the parent differs from the data-area
			// default name. Example: a style with no properties and parent equal to
			// DataAreaDefaultName returns false.
			return !si.IsEmpty || (!string.IsNullOrEmpty(parent) && !parent.Equals(SheetView.DataAreaDefaultName));

		}



        /// <summary>
        /// This follows the same pattern as SetDefaultStyle but never raises PropertyChanged. A
        /// null style falls back to the skin column header style name.
        /// </summary>
        internal void SetColumnHeaderStyle(StyleInfo si, bool forcePersistWorksheet)

		{

            RalraNo spread = GetFirstOwner();

            bool is_use_Styles = (!(spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 : worksheet != null && worksheet.p_f != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.p_f).Styles.IsFlattenStyles : false));

            bool is_persist_to_worksheet = forcePersistWorksheet || is_use_Styles;



            if (is_use_Styles)

			{

                columnHeaderDefaultStyle.Changed -= new EventHandler(OnColumnHeaderStyleChanged);

                columnHeaderDefaultStyle.DetachSourceStyle();

            }



            if (si != null)

            {

                if (si is NamedStyle)

                    columnHeaderDefaultStyle = new SheetNamedStyle(this, ((NamedStyle)si).Name, si.Parent, si);

                else

                    columnHeaderDefaultStyle = new SheetNamedStyle(this, null, si.Parent, si);

            }

            else

                columnHeaderDefaultStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnHeaderStyle.Name);



            if (is_use_Styles)

                columnHeaderDefaultStyle.Changed += new EventHandler(OnColumnHeaderStyleChanged);



            // Persistence goes to columnHeaderStyleModel at (-1, -1), separate from the data-area
            // styleModel.
            if (is_persist_to_worksheet)

                columnHeaderStyleModel.SetDirectInfo(-1, -1, si);

        }

        /// <summary>
        /// Assigning through this property always forces persistence into the column header style
        /// model.
        /// </summary>
        internal StyleInfo ColumnHeaderDefault

        {

            get { return columnHeaderDefaultStyle; }

            set { SetColumnHeaderStyle(value, true); }

        }



        /// <summary>
        /// Assigning through this property always forces persistence into the column footer style
        /// model.
        /// </summary>
        internal StyleInfo ColumnFooterDefault

        {

            get { return columnFooterDefaultStyle; }

            set { SetColumnFooterStyle(value, true); }

        }



        /// <summary>
        /// Here the old footer style is unhooked and detached whatever the style mode, and a null
        /// style falls back to the skin column footer style name.
        /// </summary>
        internal void SetColumnFooterStyle(StyleInfo si, bool forcePersistWorksheet)

        {

            RalraNo spread = GetFirstOwner();

            bool is_use_Styles = (!(spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 : worksheet != null && worksheet.p_f != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.p_f).Styles.IsFlattenStyles : false));

            bool is_persist_to_worksheet = forcePersistWorksheet || is_use_Styles;



            columnFooterDefaultStyle.Changed -= new EventHandler(OnColumnFooterStyleChanged);

            columnFooterDefaultStyle.DetachSourceStyle();



            if (si != null)

            {

                if (si is NamedStyle)

                    columnFooterDefaultStyle = new SheetNamedStyle(this, ((NamedStyle)si).Name, si.Parent, si);

                else

                    columnFooterDefaultStyle = new SheetNamedStyle(this, null, si.Parent, si);

            }

            else

                columnFooterDefaultStyle = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnFooterStyle.Name);



            if (is_use_Styles)

                columnFooterDefaultStyle.Changed += new EventHandler(OnColumnFooterStyleChanged);



            if (is_persist_to_worksheet)

                columnFooterStyleModel.SetDirectInfo(-1, -1, si);

        }



        /// <summary>
        /// The row header default style is held in primaryPainter; assigning it forces persistence
        /// into rowHeaderStyleModel.
        /// </summary>
        internal StyleInfo RowHeaderDefault

        {

            get { return primaryPainter; }

            set { SetRowHeaderStyle(value, true); }

        }



        internal void SetRowHeaderStyle(StyleInfo si, bool forcePersistWorksheet)

		{

            RalraNo spread = GetFirstOwner();

            bool is_use_Styles = (!(spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 : worksheet != null && worksheet.p_f != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.p_f).Styles.IsFlattenStyles : false));

            bool is_persist_to_worksheet = forcePersistWorksheet || is_use_Styles;



            if (is_use_Styles)

            {

                primaryPainter.Changed -= new EventHandler(OnRowHeaderStyleChanged);

            }



            // Detaching happens in either mode, while the handler removal above happens only in
            // style mode.
            primaryPainter.DetachSourceStyle();



            if (si != null)

            {

                // Null falls back to the skin row header style name; otherwise the wrapping
                // matches the other Set*Style methods.
                if (si is NamedStyle)

                    primaryPainter = new SheetNamedStyle(this, ((NamedStyle)si).Name, si.Parent, si);

                else

                    primaryPainter = new SheetNamedStyle(this, null, si.Parent, si);

            }

            else

                primaryPainter = new SheetNamedStyle(this, null, DefaultStyleCollection.SkinRowHeaderStyle.Name);



            if (is_use_Styles)

                primaryPainter.Changed += new EventHandler(OnRowHeaderStyleChanged);



            if (is_persist_to_worksheet)

                rowHeaderStyleModel.SetDirectInfo(-1, -1, si);

		}



        /// <summary>

        /// The style name for cell formatting.

        /// </summary>

        [

            Category("Appearance"),

			FpDescription("SheetView.DefaultStyleName"),

            TypeConverter(typeof(StyleNameConverter)),

			NotifyParentProperty(true),

			RefreshProperties(RefreshProperties.Repaint),

            DefaultValue("")

        ]

        public string DefaultStyleName

        {

            get

            {

				// When styleModel does not support named styles, the name reads as an empty
				// string.
				return styleModel is FarPoint.Win.Spread.Model.INamedStyleSupport ? ((INamedStyleSupport)styleModel).GetDirectName(-1, -1) : string.Empty;

            }

            set

            {

                if (styleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)

				{

					((INamedStyleSupport)styleModel).SetDirectName(-1, -1, value);

				}

				// PropertyChanged is raised even when styleModel cannot store the name and the
				// assignment had no effect.
				RaisePropertyChanged(nameof(DefaultStyleName));

            }

        }

        /// <summary>

		/// Gets or sets the factor used to scale the spreadsheet.

		/// </summary>

		[

			Category("Appearance"),

			DefaultValue(1.0f),

			FpDescription("SheetView.ZoomFactor")

		]

        public float ZoomFactor

		{

			get

			{

                // With a Parent, zoom is read from and written to the Parent, so the sheet's own
                // worksheet zoom is not used.
                if (Parent != null)

                    return Parent.ZoomFactor;

                else

                    return worksheet.ZoomFactor;

			}

			set

			{

                if (Parent != null)

                    Parent.ZoomFactor = value;

                else

                {

                    // The allowed range is from the current minZoomFactor up to 4. Example: with
                    // minZoomFactor 0.1, a value of 0.05 or 4.5 throws.
                    if ((value < minZoomFactor) ||

                        (value > 4f))

                        throw new System.ArgumentOutOfRangeException();



                    // Work is done when the value changes, or when zoom-to-fit is on even if the
                    // value is the same.
                    if (((GrapeCity.Spreadsheet.Worksheet)worksheet).View.ZoomToFit || value != worksheet.ZoomFactor)

                    {

                        RalraNo s = RalraNo;



                        if (spreadViews.Count > 0)

                        {

                            foreach (SpreadView spreadView in spreadViews)

                            {

                                // Each view must leave cell editing and filter-bar editing first;
                                // if any view refuses, the setter returns and the zoom stays
                                // unchanged.
                                if (spreadView.EditMode &&

                                    !spreadView.StopCellEditing())

                                    return;

                                if (spreadView.FilterBarEditMode &&

                                    !spreadView.StopFilterBarEditing())

                                    return;

                            }



                            if (s != null)

                            {

                                // Pending shape work is closed before zooming: unsaved text edits
                                // end first, then formula edits, and otherwise an editing chart
                                // shape is cleared. This runs only when at least one view exists
                                // and an owner is present.
                                SheetDrawingController drawing = s._shapeRenderer;



                                if (drawing.IsDirty)

                                    drawing.EndTextEdit(s.ActiveView, false);

                                else if (drawing.IsFormulaEditing)

                                    drawing.EndFormulaEdit(s.ActiveView, false);

                                else if (drawing.CanStartChartEdit)

                                    drawing.ClearEditingShape();

                            }

                        }

                        // The zoom is applied only after every view has agreed to stop editing.
                        worksheet.ZoomFactor = value;

                    }

                }

			}

		}



        /// <summary>

        /// Gets or sets the minimum value used for zooming the spreadsheet.

        /// </summary>

        [

            DefaultValue(0.1f),

            Category("Behavior"),

            FpDescription("SheetView.MinZoomFactor")

        ]

        public float MinZoomFactor

        {

            get

            {

                // With a Parent, this returns and sets the Parent's MinZoomFactor.
                if (Parent != null)

                    return Parent.MinZoomFactor;

                else

                    return minZoomFactor;

            }

            set

            {

                if (Parent != null)

                    Parent.MinZoomFactor = value;

                else if (minZoomFactor != value)

                {

                    // The minimum must lie in [0.1, 4]; the check runs only when the value
                    // actually changes.
                    if (value < 0.1f || value > 4f)

                        throw new ArgumentOutOfRangeException("MinZoomFactor", value, SpreadResources.Strings.GetString("SheetView.MinZoomFactorOutOfRange"));

                    // The field is set before ZoomFactor is raised, so the ZoomFactor range check
                    // already uses the new minimum.
                    minZoomFactor = value;

                    // Raise the current zoom to the new minimum when needed. Example: zoom 0.5 and
                    // MinZoomFactor set to 0.75 gives zoom 0.75.
                    if (ZoomFactor < value)

                        ZoomFactor = value;

                    FirePropertyChanged("MinZoomFactor");

                    // Keeps the serialization snapshot in bufferSlots in step with the new
                    // minimum.
                    UpdatePropArray("MinZoomFactor", MinZoomFactor);

                }

            }

        }



		internal float ScaleDimensionX

		{

			get 

			{

                if (Parent != null)

                    return Parent.ScaleDimensionX;

                else

                {

                    RalraNo parent = GetFirstOwner();

                    // With no worksheet the base zoom is 1.
                    float zoomValue = (worksheet == null) ? 1 : worksheet.ZoomFactor;



                    // In accessibility scale mode the owner's scale factor multiplies the zoom.
                    // Example: zoom 1.5 and ScaleFactor 1.25 give 1.875; other modes return 1.5.
                    if (parent != null && parent.SpreadScaleMode == SpreadScaleMode.ScaleToAccessibility)

                    {

                        return zoomValue * parent.ScaleFactor;

                    }

                    return zoomValue;

                }

			}

		}

		

        /// <summary>

        /// Initializes the properties that need to be serialized.

        /// </summary>

        protected void InitPropArray()

		{

			// Each entry records category, property title and the current value, so the array is a
			// snapshot taken when this method runs. Categories are not grouped; GroupFooterVisible
			// and the later Appearance entries interleave with other categories.
			PropertyEntry[] propArray = new PropertyEntry[] {

                // Appearance

                new PropertyEntry("Appearance", "StartingRowNumber", StartingRowNumber),

                new PropertyEntry("Appearance", "StartingColumnNumber", StartingColumnNumber),

                new PropertyEntry("Appearance", "RowHeaderAutoText", RowHeaderAutoText),

                new PropertyEntry("Appearance", "RowHeaderColumnCount", RowHeaderColumnCount),

                new PropertyEntry("Appearance", "RowHeaderAutoTextIndex", RowHeaderAutoTextIndex),

                new PropertyEntry("Appearance", "ColumnHeaderAutoText", ColumnHeaderAutoText),

                new PropertyEntry("Appearance", "ColumnHeaderRowCount", ColumnHeaderRowCount),

                new PropertyEntry("Appearance", "ColumnHeaderAutoFilterIndex", ColumnHeaderAutoFilterIndex),

                new PropertyEntry("Appearance", "ColumnHeaderAutoSortIndex", ColumnHeaderAutoSortIndex),

                new PropertyEntry("Appearance", "ColumnHeaderAutoTextIndex", ColumnHeaderAutoTextIndex),

                new PropertyEntry("Appearance", "RowHeaderVisible", RowHeaderVisible),

                new PropertyEntry("Appearance", "ColumnHeaderVisible", ColumnHeaderVisible),

                new PropertyEntry("Appearance", "ColumnFooterVisible", ColumnFooterVisible),

                new PropertyEntry("Appearance", "ColumnFooterRowCount", ColumnFooterRowCount),

                new PropertyEntry("Appearance", "GrayAreaBackColor", GrayAreaBackColor),

                new PropertyEntry("Appearance", "SelectionBackColor", SelectionBackColor),

                new PropertyEntry("Appearance", "SelectionForeColor", SelectionForeColor),

                new PropertyEntry("Appearance", "SelectionStyle", SelectionStyle),

                new PropertyEntry("Appearance", "LockBackColor", LockBackColor),

                new PropertyEntry("Appearance", "LockForeColor", LockForeColor),

                new PropertyEntry("Appearance", "ZoomFactor", ZoomFactor),

                new PropertyEntry("Appearance", "MinZoomFactor", minZoomFactor),

                new PropertyEntry("Appearance", "AllowTableCorner", AllowTableCorner),

                new PropertyEntry("Appearance", "View", View),

                new PropertyEntry("Appearance", "GroupBarInfo", GroupBarInfo, true),

                new PropertyEntry("Appearance", "GroupBarBackColor", GroupBarBackColor),

                new PropertyEntry("Appearance", "GroupBarVisible", GroupBarVisible),

                new PropertyEntry("Appearance", "DisplayZero", DisplayZero),

                new PropertyEntry("Appearance", "VisualStyles", VisualStyles),	

                new PropertyEntry("Appearance", "RangeGroupBackgroundColor", RangeGroupBackgroundColor),	

                new PropertyEntry("Appearance", "RangeGroupButtonStyle", RangeGroupButtonStyle),														

				new PropertyEntry("Appearance", "NullBackColor", NullBackColor),

                new PropertyEntry("Appearance", "NullForeColor", NullForeColor),

                new PropertyEntry("Appearance", "NullFont", NullFont),

                new PropertyEntry("Appearance", "LockFont", LockFont),

                new PropertyEntry("Appearance", "SelectionFont", SelectionFont),

                // Behavior

                new PropertyEntry("Behavior", "AutoUpdateNotes", AutoUpdateNotes),

                new PropertyEntry("Behavior", "DataAutoCellTypes", DataAutoCellTypes),

                new PropertyEntry("Behavior", "DataAutoHeadings", DataAutoHeadings),

                new PropertyEntry("Behavior", "DataAutoSizeColumns", DataAutoSizeColumns),

                new PropertyEntry("Behavior", "DataAllowAddNew", DataAllowAddNew),

                new PropertyEntry("Behavior", "OperationMode", OperationMode),

                new PropertyEntry("Behavior", "Protect", Protect),

                new PropertyEntry("Behavior", "RestrictColumns", RestrictColumns),

                new PropertyEntry("Behavior", "RestrictRows", RestrictRows),

                new PropertyEntry("Behavior", "SelectionPolicy", SelectionPolicy),

                new PropertyEntry("Behavior", "SelectionUnit", SelectionUnit),

                new PropertyEntry("Behavior", "Visible", Visible),

                new PropertyEntry("Behavior", "AllowNoteEdit", AllowNoteEdit),

                new PropertyEntry("Behavior", "AllowGroup", AllowGroup),

                new PropertyEntry("Behavior", "GroupMaximumLevel", GroupMaximumLevel),

                new PropertyEntry("Behavior", "Expandable", Expandable),

                new PropertyEntry("Behavior", "AutoSortFrozenRows", AutoSortFrozenRows),

                new PropertyEntry("Behavior", "AutoSortTrailingFrozenRows", AutoSortTrailingFrozenRows),

                new PropertyEntry("Appearance", "GroupFooterVisible", GroupFooterVisible),

                new PropertyEntry("Behavior", "GroupingPolicy", GroupingPolicy),

                // Layout

                new PropertyEntry("Layout", "ColumnCount", ColumnCount),

                new PropertyEntry("Layout", "RowCount", RowCount),

                new PropertyEntry("Layout", "FrozenRowCount", FrozenRowCount),

                new PropertyEntry("Layout", "FrozenColumnCount", FrozenColumnCount),

                new PropertyEntry("Layout", "AutoFilterMode", AutoFilterMode),

                new PropertyEntry("Layout", "EnhancedFilterSortingMode", EnhancedFilterSortingMode, false),

                new PropertyEntry("Layout", "FrozenTrailingRowCount", FrozenTrailingRowCount),

                new PropertyEntry("Layout", "FrozenTrailingColumnCount", FrozenTrailingColumnCount),

                new PropertyEntry("Layout", "ActiveColumnIndex", ActiveColumnIndex),

                new PropertyEntry("Layout", "ActiveRowIndex", ActiveRowIndex),

                new PropertyEntry("Layout", "GroupBarHeight", GroupBarHeight),

                new PropertyEntry("Layout", "GroupVerticalIndent", GroupVerticalIndent),

                new PropertyEntry("Appearance", "ScrollingContentInfo", ScrollingContentInfo, true),

                new PropertyEntry("Appearance", "PreviewRowInfo", PreviewRowInfo, true),

                new PropertyEntry("Appearance", "ShowRowSelector", ShowRowSelector, false),

				new PropertyEntry("Appearance", "RowHeaderSelectorIndex", RowHeaderSelectorIndex, false),

				new PropertyEntry("Appearance", "BackgroundImage", BackgroundImage, false),

				new PropertyEntry("Appearance", "BackgroundImageLayout", BackgroundImageLayout, false),

				new PropertyEntry("Appearance", "ShowEditingRowSelector", ShowEditingRowSelector, false),

				new PropertyEntry("Appearance", "EnableDiagonalLine", EnableDiagonalLine),

                new PropertyEntry("Appearance", "AutoSortEnhancedContextMenu", AutoSortEnhancedContextMenu),

                new PropertyEntry("Appearance", "AutoSortEnhancedMode", AutoSortEnhancedMode),

                new PropertyEntry("Appearance", "FrozenTrailingStickToEdge",  anchorCell)

			};

			

			// The snapshot replaces any earlier array; ISerializeSettings.Serialize calls this
			// method before writing.
			bufferSlots = propArray;

		}



        /// <summary>

        /// Updates a property in the serialized property array.

        /// </summary>

        protected internal void UpdatePropArray(string propertyName, object propertyToUpdate)

		{

			// Without Models there is nothing to record yet, so the update is dropped.
			if (Models == null)

				return;

			// If no snapshot exists, a full one is taken, and it already holds the new value
			// because it reads current properties.
			if (bufferSlots == null)

				InitPropArray();

			else

			{

				int num = bufferSlots.GetLength(0);

				for (int i = 0; i < num; i++)

				{

                    // Entries are matched by Title, the property name; the first match is replaced
                    // and the method returns. Names not in the array are ignored.
                    if (bufferSlots[i].Title.Equals(propertyName))

					{

						// The replacement keeps the category from the old entry.
						bufferSlots[i] = new PropertyEntry(bufferSlots[i].Name, bufferSlots[i].Title, propertyToUpdate);

						return;

					}

				}

			}
        }



        bool ISerializeSupport3.Serialize3(XmlTextWriter stream)

        {

			// Settings go straight to the output, but Presentation is first rendered into a memory
			// buffer.
			Serializer.SerializeSettings(this, "Settings", stream);

            System.IO.MemoryStream tmpStream = new System.IO.MemoryStream();

            System.Xml.XmlTextWriter tmpWriter = new System.Xml.XmlTextWriter(tmpStream, System.Text.Encoding.UTF8);



            // savedStyles collects the styles met while Presentation is written, ordered by
            // StyleInfoComparer.
            SortedList<StyleInfo, NamedStyle> savedStyles = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());

            Serializer.SerializePresentation(this, "Presentation", tmpWriter, SheetStreamHelper.CreateNameTable(NamedStyles), savedStyles);



            // The collected styles are merged with NamedStyles, and the Styles section is written
            // only when the result is non-empty.
            NamedStyleCollection includeStyles = SheetStreamHelper.MergeStyles(savedStyles, NamedStyles);

            if (includeStyles != null && includeStyles.Count > 0)

                Serializer.SerializeStyles2(this, "Styles", stream, includeStyles);



            // The buffered Presentation is copied after Styles, so the output order is Settings,
            // Styles, Presentation, Drawing, Data even though Presentation was produced first.
            SheetStreamHelper.CopyStream(tmpWriter, stream);

            

			Serializer.SerializeDrawing(this, "Drawing", stream);

			Serializer.SerializeData(this, "Data", stream);



			return true; 

		}



		/// <summary>

		/// Serializes the settings, styles, presentation, drawing and data.

		/// </summary>

		/// <param name="a"></param>

		/// <returns></returns>

        bool ISerializeSupport.Serialize(XmlTextWriter a)

		{

			// The older format writes sections in the same order, but Styles covers NamedStyles
			// only and is skipped when there are none.
			Serializer.SerializeSettings(this, "Settings", a);



			if (NamedStyles != null && NamedStyles.Count > 0)

				Serializer.SerializeStyles(this, "Styles", a);

			

			Serializer.SerializePresentation(this, "Presentation", a);

			Serializer.SerializeDrawing(this, "Drawing", a);

			Serializer.SerializeData(this, "Data", a);



			return true; 

		}



        internal void RefreshSelectionHandler()

        {

            RalraNo s = GetFirstOwner();

            if (s == null)

                return;



            // Nothing is done when no RalraNo owns the sheet.
            if (shapesContainer != null)

                shapesContainer.m_er(isCellBusy);

        }



        internal void ReloadSparklineFormulas()

        {

            RalraNo s = GetFirstOwner();

            if (s == null)

                return;



            if (sparklineContainer != null)

            {

                // In design mode formulas are reloaded under R1C1 reference style, and the
                // previous style is restored afterwards.
                FarPoint.Win.Spread.Model.ReferenceStyle orgReferenceStyle = ReferenceStyle;

                if (DesignMode)

                    ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;



                // A container that can reload itself does so in one call; otherwise each group
                // that supports cell ranges reloads with the owner and this sheet, and other
                // groups are skipped.
                if (sparklineContainer is IFormulaReloader)

                    ((IFormulaReloader)sparklineContainer).ReloadFormula();

                else

                    foreach (ISparklineGroup group in sparklineContainer)

                        if (group is ISheetCellRangeSupport)

                            ((ISheetCellRangeSupport)group).ReLoadFormula(s, this);



                if (DesignMode)

                    ReferenceStyle = orgReferenceStyle;

            }

        }



        /// <summary>

        /// Serializes the settings.

        /// </summary>

        /// <param name="a"></param>

        /// <returns></returns>

        bool ISerializeSettings.Serialize(XmlTextWriter a)

		{

			int num;

			string lastCategory = null;



			// initialize the properties array.

			InitPropArray();

			num = bufferSlots.GetLength(0);



			// save other thing

			if (SheetName != null && SheetName.Length > 0)

				Serializer.SerializeString(SheetName, "SheetName", a);



			// Tab color and frozen-line color are written only when defined, and frozen-line
			// thickness only when it is not 1, using invariant culture.
			if (!((GrapeCity.Spreadsheet.Worksheet)worksheet).TabColor.IsNoDefinedColor())

				Serializer.SerializeColor(((GrapeCity.Spreadsheet.Worksheet)worksheet).TabColor.ToDrawingColor((GrapeCity.Spreadsheet.Workbook)worksheet.p_f), "tabColor", a);



            if (!((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineColor.IsNoDefinedColor())

                Serializer.SerializeColor(((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineColor.ToDrawingColor((GrapeCity.Spreadsheet.Workbook)worksheet.p_f), "frozenLineColor", a);

            if (((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineThickness != 1)

                a.WriteElementString("frozenLineThickness", ((GrapeCity.Spreadsheet.Worksheet)worksheet).Options.FrozenLineThickness.ToString(CultureInfo.InvariantCulture));



			Serializer.SerializeObject(titleInfo, "TitleInfo", a, Assembly.GetExecutingAssembly());

            // PrintInfo writes its own content inside a PrintInfo element that this method opens
            // and closes.
            if (ShouldSerializePrintInfo())

            {

                a.WriteStartElement("PrintInfo");

                ((ISerializeSupport)this.PrintInfo).Serialize(a);

                a.WriteEndElement();

            }



			// others.

			a.WriteStartElement("Categories");

			// One element is opened per run of equal category names. Example: Behavior,
			// Appearance, Behavior opens three elements, so a category name can appear more than
			// once in the XML.
			lastCategory = bufferSlots[0].Name;

			a.WriteStartElement(lastCategory);

			for (int i = 0; i < num; i++)

			{

				if (!bufferSlots[i].Name.Equals(lastCategory))

				{

					a.WriteEndElement();

					lastCategory = bufferSlots[i].Name;

					a.WriteStartElement(lastCategory);

				}

                // Enabled entries go through WriteSerializedProperty. Otherwise fonts are always
                // written, images only when they differ from their default, and other values by
                // the test below.
                if (bufferSlots[i].IsEnabled)

                {

                    WriteSerializedProperty(a, bufferSlots[i].Title, bufferSlots[i].Value);

                }

                else if(bufferSlots[i].Value is Font )

				{

                    Serializer.SerializeFont((Font)bufferSlots[i].Value, bufferSlots[i].Title, a);

				}

                else if (bufferSlots[i].Value is Image)

                {

                    if (!Serializer.IsDefaultValue(this, bufferSlots[i].Title, bufferSlots[i].Value))

                        Serializer.SerializeImage((Image)bufferSlots[i].Value, bufferSlots[i].Title, a);

                }

                else if (bufferSlots[i].Title == "Protect" || !Serializer.IsDefaultValue(this, bufferSlots[i].Title, bufferSlots[i].Value))

				{

					// Protect is always written and other values only when they differ from their
					// default; strings use SerializeString and everything else
					// SerializePropertyValue.
					if (bufferSlots[i].Value is string)

                        Serializer.SerializeString((string)bufferSlots[i].Value, bufferSlots[i].Title, a);

					else

                        a.WriteElementString(bufferSlots[i].Title, SerializePropertyValue(bufferSlots[i].Value));

				}

			}

			// This closes the last category element; Categories itself stays open until
			// Miscellaneous has been written.
			a.WriteEndElement();



            bool has_miscellaneous = false;

            // Miscellaneous is opened only when Tag can be serialized, so no empty element is
            // written.
            if (Serializer.CanSerializeObject(Tag))

            {

                if (!has_miscellaneous)

                {

                    a.WriteStartElement("Miscellaneous");

                    has_miscellaneous = true;

                }

                Serializer.SerializeObject(Tag, "Tag", a, Assembly.GetExecutingAssembly());

            }

            if (has_miscellaneous)

                a.WriteEndElement();



            // This closes the Categories element.
            a.WriteEndElement();



			if (SelectionModel != null)

				Serializer.SerializeObject(SelectionModel, "SelectionModel", a, Assembly.GetExecutingAssembly());



			if (InternalShouldSerializeAutoSortColumns())

			{

				a.WriteStartElement("AutoSortColumns");

				int i;

				for (i = 0; i < ColumnCount; i++)

				{

					bool value1;

					// Per column, a missing or non-bool allowAutoSort value means false and a
					// missing or non-bool columnIndexBackup value means true.
					object sortPropValue = allowAutoSort[i];

					if (sortPropValue is bool)

						value1 = (bool)sortPropValue;

					else

						value1 = false;



					object showPropValue = columnIndexBackup[i];

					bool value2;

					if (showPropValue is bool)

						value2 = (bool)showPropValue;

					else

						value2 = true;

					// A Column element is written only when it differs from those defaults.
					// Example: column 3 with sorting allowed and the indicator shown gives
					// index="3" allowAutoSort="true".
					if (value1 || !value2)

					{

						a.WriteStartElement("Column");

					    a.WriteAttributeString("index", 

						    i.ToString(CultureInfo.InvariantCulture));

						if (value1)

							a.WriteAttributeString("allowAutoSort", "true");

						if (!value2)

							a.WriteAttributeString("showSortIndicator", "false");

						a.WriteEndElement();

					}

				}

				a.WriteEndElement();

			}



            // The row filter writes its own XML, and only when one exists.
            if (HasRowFilter())

            {

                rowFilter.Serialize(a);

            }



			return true;

		}



        /// <summary>

        /// Serializes the given named styles and the sparklines.

        /// </summary>

        /// <param name="a"></param>

        /// <returns></returns>

        bool ISerializeStyles2.Serialize2(XmlTextWriter a, object includeStyles)

        {

            // Only a NamedStyleCollection is written; any other object passed in is ignored, while
            // sparklines are still written.
            NamedStyleCollection nsc = includeStyles as NamedStyleCollection;

            if (nsc != null)

                Serializer.SerializeObject(nsc, "NamedStyles", a, Assembly.GetExecutingAssembly());



            // Sparklines are written only when the container exists and is not empty.
            if (sparklineContainer != null && sparklineContainer.IsEmpty == false)

				Serializer.SerializeObject(sparklineContainer, "Sparklines", a);



			return true;

		}



        /// <summary>

        /// Serializes the named styles and the sparklines.

        /// </summary>

        /// <param name="a"></param>

        /// <returns></returns>

        bool ISerializeStyles.Serialize(XmlTextWriter a)

		{

			// Unlike Serialize2, this writes the sheet's own NamedStyles whenever the collection
			// exists, even if it is empty.
			NamedStyleCollection styleCol = NamedStyles;

            if (styleCol != null)

            {

				Serializer.SerializeObject(styleCol, "NamedStyles", a, Assembly.GetExecutingAssembly());

			}

			

			if (sparklineContainer != null && sparklineContainer.IsEmpty == false)

				Serializer.SerializeObject(sparklineContainer, "Sparklines", a);



			return true;

		}



        /// <summary>

		/// Serializes the data.

		/// </summary>

		/// <param name="a"></param>

		/// <returns></returns>

        bool ISerializeData.Serialize(XmlTextWriter a)

		{

            // When bound with an active cell, each view first ends the pending data-row edit on
            // the active row so the written data includes it.
            if (spreadViews != null && ActiveCell != null && DataSource != null)

            {

                foreach (SpreadView sv in spreadViews)

                    sv.EndDataRowEdit(this, ActiveRowIndex, false);

            }

            // Data models are written as separate elements for the data area, row header, column
            // header, column footer and sheet corner.
            Serializer.SerializeObject(DataModel, "DataArea", a, Assembly.GetExecutingAssembly());

			Serializer.SerializeObject(RowHeaderDataModel, "RowHeader", a, Assembly.GetExecutingAssembly());

            Serializer.SerializeObject(ColumnHeaderDataModel, "ColumnHeader", a, Assembly.GetExecutingAssembly());

            Serializer.SerializeObject(ColumnFooterDataModel, "ColumnFooter", a, Assembly.GetExecutingAssembly());

            if (ShouldSerializeDefaultGroupFooter())

                Serializer.SerializeObject(groupFooters, "DefaultGroupFooter", a, Assembly.GetExecutingAssembly());



            // ignoreCreateWorksheet is set only for the duration of the range-group serialization
            // and then cleared.
            if (this.rangeGroupModel is WorkSheetRangeGroupModel)

                ((WorkSheetRangeGroupModel)RangeGroupModel).ignoreCreateWorksheet = true;



            Serializer.SerializeObject(RangeGroupModel, "RangeGroupModel", a, Assembly.GetExecutingAssembly());

            if (this.rangeGroupModel is WorkSheetRangeGroupModel)

                ((WorkSheetRangeGroupModel)RangeGroupModel).ignoreCreateWorksheet = false;

            Serializer.SerializeObject(SheetCornerDataModel, "SheetCornerDataModel", a, Assembly.GetExecutingAssembly());



            SerializeTableViews(a);



            GrapeCity.Spreadsheet.AutoFilter autoFilter = ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;

            if (autoFilter != null)

            {

                // The sort info is written only when an AutoFilter exists and its range row is -1.
                if (autoFilter.Range.Row == -1)

                {

                    Serializer.SerializeObject(EnhancedSortInfo, "SortInfo", a, Assembly.GetExecutingAssembly());

                }

            }



            // Validation rules are written last, and only when a manager exists.
            DataValidationManager dataValidationManager = ValidationsInternal;



            if (dataValidationManager != null)

                dataValidationManager.Seialize(a);



			return true; 

		}

    }//class

}
