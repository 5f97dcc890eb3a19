using System;
using System.ComponentModel;
using FarPoint.Win.Spread.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread
{
	//
	// Summary:
	//     Represents a single worksheet in a spreadsheet.
	public partial class SheetView
    {
		/// <exclude />
		protected bool ShouldSerializePrintInfo()
		{
			// These three checks cover print settings that the attribute scan below does not
			// catch, so any one of them forces serialization on its own.
			if (printInfo.HasNonDefaultMargin() || printInfo.NeedsSmartPrintRulesSerialization() || printInfo.ShouldSerializePaperSize())
				return true;

			// Every PrintInfo property is compared with its DefaultValueAttribute by reflection.
			// Properties without the attribute are skipped, so they never cause serialization
			// here.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(PrintInfo));
			foreach (PropertyDescriptor pd in properties)
			{
				var defaultAttr = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
				object current = pd.GetValue(printInfo);
				if (defaultAttr == null)
					continue;
				// When the default is null, any non-null current value counts as changed.
				// Otherwise Equals compares boxed values, so the attribute value must have the
				// property's exact type: a boxed int 0 does not equal a boxed double 0.0.
				if (defaultAttr.Value == null ? current != null : !defaultAttr.Value.Equals(current))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the style information of the sticky note of the specified cell.
		/// </summary>
		/// <param name="row">The view row index.</param>
		/// <param name="column">The view column index.</param>
		/// <returns>The note style information, or null if the cell has no note.</returns>
		public virtual StickyNoteStyleInfo GetStickyNoteStyleInfo(int row, int column)
		{
			// The note is looked up by model indexes, but the bounds below are read with the view
			// indexes the caller passed.
			int modelRow = GetModelRowFromViewRow(row);
			int modelColumn = GetModelColumnFromViewColumn(column);
			CellNote note = null;
			if (notesContainer != null)
				note = notesContainer.FindNoteAt(modelRow, modelColumn);

			// Null means either the sheet has no notes container or the cell has no note.
			if (note == null)
				return null;

			var info = new StickyNoteStyleInfo();
			Rectangle bounds = GetNoteBounds(row, column);
			info.BackColor = note.BackColor;
			info.ForeColor = note.ForeColor;
			// This is a reference comparison. A font that is the control default is left unset in
			// the info, so applying the info back does not copy it.
			if (note.Font != null && note.Font != Control.DefaultFont)
				info.Font = note.Font;
			if (note.Tag != null)
				info.Tag = note.Tag;
			info.AlphaBlendBackColor = note.AlphaBlendBackColor;
			info.TextWrap = note.TextWrap;
			info.CanMove = note.CanMove;
			info.CanSize = note.CanSize;
			info.Top = bounds.Top;
			info.Left = bounds.Left;
			info.Height = bounds.Height;
			info.Width = bounds.Width;
			info.Gradient = note.Gradient;
			info.Locked = note.Locked;
			info.ShapeOutlineColor = note.ShapeOutlineColor;
			info.ShapeOutlineStyle = note.ShapeOutlineStyle;
			info.ShapeOutlineThickness = note.ShapeOutlineThickness;
			info.AlphaBlendShadowColor = note.AlphaBlendShadowColor;
			info.ShadowColor = note.ShadowColor;
			info.ShadowOffsetX = note.ShadowOffsetX;
			info.ShadowOffsetY = note.ShadowOffsetY;
			info.ShadowDirection = note.ShadowDirection;
			info.AlignHorz = note.AlignHorz;
			info.AlignVert = note.AlignVert;
			info.MarginBottom = note.MarginBottom;
			info.MarginLeft = note.MarginLeft;
			info.MarginRight = note.MarginRight;
			info.MarginTop = note.MarginTop;
			return info;
		}

		/// <summary>
		/// Applies the style information to the sticky note of the specified cell.
		/// </summary>
		/// <param name="row">The view row index.</param>
		/// <param name="column">The view column index.</param>
		/// <param name="info">The note style information to apply.</param>
		public virtual void SetStickyNoteStyleInfo(int row, int column, StickyNoteStyleInfo info)
		{
			int modelRow = GetModelRowFromViewRow(row);
			int modelColumn = GetModelColumnFromViewColumn(column);
			CellNote note = null;
			if (notesContainer != null)
				note = notesContainer.FindNoteAt(modelRow, modelColumn);

			// Nothing is changed when the cell has no note or the info is null.
			if (note == null || info == null)
				return;

			// Redraw stays off while the many properties are set, so the note repaints once at the
			// end and not after each assignment. The caller's previous Redraw value is restored
			// afterwards.
			bool redraw = note.Redraw;
			note.Redraw = false;
			Rectangle oldBounds = GetNoteBounds(row, column);
			// Unlike the other fields, the bounds have no Is...Set check. Whenever they differ
			// from the current bounds they are applied, so an info object should start from
			// GetStickyNoteStyleInfo to keep the note's position and size.
			Rectangle newBounds = new Rectangle(info.Left, info.Top, info.Width, info.Height);
			if (info.IsBackColorSet())
				note.BackColor = info.BackColor;
			if (info.IsForeColorSet())
				note.ForeColor = info.ForeColor;
			if (info.IsFontSet())
				note.Font = info.Font;
			if (info.IsTagSet())
				note.Tag = info.Tag;
			if (info.IsAlphaBlendBackColorSet())
				note.AlphaBlendBackColor = info.AlphaBlendBackColor;
			if (info.IsTextWrapSet())
				note.TextWrap = info.TextWrap;
			if (info.IsCanMoveSet())
				note.CanMove = info.CanMove;
			if (info.IsCanSizeSet())
				note.CanSize = info.CanSize;
			if (!oldBounds.Equals(newBounds))
				SetNoteBounds(row, column, newBounds.Left, newBounds.Top, newBounds.Width, newBounds.Height);
			if (info.IsGradientSet())
				note.Gradient = info.Gradient;
			if (info.IsLockedSet())
				note.Locked = info.Locked;
			if (info.IsShapeOutlineColorSet())
				note.ShapeOutlineColor = info.ShapeOutlineColor;
			if (info.IsShapeOutlineStyleSet())
				note.ShapeOutlineStyle = info.ShapeOutlineStyle;
			if (info.IsShapeOutlineThicknessSet())
				note.ShapeOutlineThickness = info.ShapeOutlineThickness;
			if (info.IsAlphaBlendShadowColorSet())
				note.AlphaBlendShadowColor = info.AlphaBlendShadowColor;
			if (info.IsShadowColorSet())
				note.ShadowColor = info.ShadowColor;
			if (info.IsShadowOffsetXSet())
				note.ShadowOffsetX = info.ShadowOffsetX;
			if (info.IsShadowOffsetYSet())
				note.ShadowOffsetY = info.ShadowOffsetY;
			if (info.IsShadowDirectionSet())
				note.ShadowDirection = info.ShadowDirection;
			if (info.IsAlignHorzSet())
				note.AlignHorz = info.AlignHorz;
			if (info.IsAlignVertSet())
				note.AlignVert = info.AlignVert;
			if (info.IsMarginBottomSet())
				note.MarginBottom = info.MarginBottom;
			if (info.IsMarginLeftSet())
				note.MarginLeft = info.MarginLeft;
			if (info.IsMarginRightSet())
				note.MarginRight = info.MarginRight;
			if (info.IsMarginTopSet())
				note.MarginTop = info.MarginTop;
			note.Redraw = redraw;
			// The update uses the restored flag, so nothing repaints if Redraw was already off
			// before this call.
			note.Update(note.Redraw);
		}

		/// <summary>
		/// Gets or sets whether notes can be edited.
		/// </summary>
		[Category("Behavior")]
		[FpDescription("SheetView.AllowNoteEdit")]
		public bool AllowNoteEdit
		{
			get
			{
				// A sheet without a notes container always reports false.
				return NotesContainer != null && NotesContainer.AllowNoteEdit;
			}
			set
			{
				// Assignments made during deserialization, with no notes container, or with an
				// unchanged value are ignored and raise no notification.
				if (!this.deserializing && NotesContainer != null && NotesContainer.AllowNoteEdit != value)
				{
					NotesContainer.AllowNoteEdit = value;
					this.FirePropertyChanged("AllowNoteEdit");
					this.UpdatePropArray("AllowNoteEdit", AllowNoteEdit);
				}
			}
		}

		internal bool ShouldSerializeAllowNoteEdit()
		{
			return !this.filterBarStyleLocked && NotesContainer != null && !NotesContainer.AllowNoteEdit;
		}

		/// <summary>
		/// Shows all notes as sticky notes or hides them as pop-up notes.
		/// </summary>
		/// <param name="show">true to show the notes as sticky notes; false to use pop-up notes.</param>
		public virtual void ShowNotes(bool show)
		{
			// Only the default data model tracks note extents. With any other model the call does
			// nothing.
			var model = this.dataModel as DefaultSheetDataModel;
			if (model == null)
				return;

			// Every cell in the rectangle from (0,0) to the note row and column counts gets the
			// style, whether or not that cell holds a note.
			int rowCount = model.GetNonEmptyNotesRowCount();
			int columnCount = model.GetNonEmptyNotesColumnCount();
			for (int r = 0; r < rowCount; r++)
			{
				for (int c = 0; c < columnCount; c++)
				{
					this.Cells[r, c].NoteStyle = show ? NoteStyle.StickyNote : NoteStyle.PopupNote;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the sheet is protected.
		/// </summary>
		[Category("Behavior")]
		[FpDescription("SheetView.Protect")]
		public bool Protect
		{
			get
			{
				// Any protection mode other than Unprotected counts as protected.
				return worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None;
			}
			set
			{
				// The first assignment is always applied, even when it matches the current state,
				// so that an explicit value is recorded for serialization. Later assignments apply
				// only on a real change.
				if (!hasProtectOverride || Protect != value)
				{
					hasProtectOverride = true;
					ApplyWorksheetProtection(worksheet, value, true);
				}
			}
		}

		private bool ShouldSerializeProtect()
		{
			return hasProtectOverride;
		}

		private void ApplyWorksheetProtection(SpreadWorksheet sheet, bool protect, bool notify = true)
		{
			if (protect)
			{
				// A sheet that is already protected with default locks is left as it is. Otherwise
				// protection is applied with all locks and no password.
				if (sheet.Locks == GrapeCity.Spreadsheet.WorksheetLocks.All && sheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None)
					return;
				sheet.Protect(GrapeCity.Spreadsheet.WorksheetLocks.All, (string)null);
			}
			else
			{
				// Unprotecting is skipped when the sheet already has no locks and is unprotected.
				if (sheet.Locks == GrapeCity.Spreadsheet.WorksheetLocks.None && sheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.None)
					return;
				sheet.Unprotect((string)null);
			}

			// The early returns above skip this block, so no change notification is sent when
			// nothing changed.
			if (notify)
			{
				this.FirePropertyChanged("Protect");
				this.UpdatePropArray("Protect", Protect);
			}
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void DisableProtect()
		{
			worksheet.DisableProtect();
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void RestoreProtect()
		{
			worksheet.RestoreProtect();
		}

		internal byte[] worksheetPassword
		{
			get
			{
				return GrapeCity.Spreadsheet.Win.WorksheetProtectionExtensions.GetLegacyPassword(worksheet);
			}
		}

		/// <summary>
		/// Gets or sets the reference style used in formulas.
		/// </summary>
		[LocalizedCategory("CategoryCalculation")]
		[DefaultValue(Model.ReferenceStyle.A1)]
		[FpDescription("SheetView.ReferenceStyle")]
		public Model.ReferenceStyle ReferenceStyle
		{
			get
			{
				var sm = this.DataModel as IExpressionSupport;
				// Without IExpressionSupport on the data model, the getter reports A1 and the
				// setter does nothing.
				return sm != null ? sm.ReferenceStyle : Model.ReferenceStyle.A1;
			}
			set
			{
				var sm = this.DataModel as IExpressionSupport;
				if (sm != null)
					sm.ReferenceStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets whether formulas are recalculated automatically.
		/// </summary>
		[LocalizedCategory("CategoryCalculation")]
		[DefaultValue(true)]
		[FpDescription("SheetView.AutoCalculation")]
		public bool AutoCalculation
		{
			get
			{
				var sm = this.DataModel as ICalculationSupport;
				// Without ICalculationSupport this returns false even though the declared default
				// is true, and the setter does nothing.
				return sm != null && sm.AutoCalculation;
			}
			set
			{
				var sm = this.DataModel as ICalculationSupport;
				if (sm != null)
					sm.AutoCalculation = value;
			}
		}

        internal void ClearDirtyFlags()
        {
            if (dataModel is DefaultSheetDataModel) ((DefaultSheetDataModel)dataModel).ClearDirties();
        }

		/// <summary>
		/// Recalculates the formulas that need recalculation.
		/// </summary>
		public void Recalculate()
		{
			// A data model without calculation support makes both recalculation methods do
			// nothing.
			if (dataModel is ICalculationSupport) ((ICalculationSupport)dataModel).Recalculate();
		}

		/// <summary>
		/// Recalculates all formulas.
		/// </summary>
		public void RecalculateAll()
		{
			if (dataModel is ICalculationSupport) ((ICalculationSupport)dataModel).RecalculateAll();
		}

		/// <summary>
		/// Gets or sets whether iterative calculation is enabled.
		/// </summary>
		[LocalizedCategory("CategoryCalculation")]
		[DefaultValue(false)]
		[FpDescription("SheetView.Iteration")]
		public bool Iteration
		{
			get
			{
				var sm = this.DataModel as IIterationSupport;
				return sm != null && sm.Iteration;
			}
			set
			{
				var sm = this.DataModel as IIterationSupport;
				if (sm != null)
					sm.Iteration = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of iterations.
		/// </summary>
		[LocalizedCategory("CategoryCalculation")]
		[DefaultValue(1)]
		[FpDescription("SheetView.MaximumIterations")]
		public int MaximumIterations
		{
			get
			{
				var sm = this.DataModel as IIterationSupport;
				// Without IIterationSupport the getters report false, 1 and 0, and the setters do
				// nothing.
				return sm != null ? sm.MaximumIterations : 1;
			}
			set
			{
				var sm = this.DataModel as IIterationSupport;
				if (sm != null)
					sm.MaximumIterations = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum change between iterations.
		/// </summary>
		[LocalizedCategory("CategoryCalculation")]
		[DefaultValue(0.001)]
		[FpDescription("SheetView.MaximumChange")]
		public double MaximumChange
		{
			get
			{
				var sm = this.DataModel as IIterationSupport;
				return sm != null ? sm.MaximumChange : 0d;
			}
			set
			{
				var sm = this.DataModel as IIterationSupport;
				if (sm != null)
					sm.MaximumChange = value;
			}
		}

		/// <summary>
		/// Gets or sets application-defined data associated with the sheet.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[FpDescription("SheetView.Tag")]
		public object Tag
		{
			get
			{
				return this.Tag2;
			}
			set
			{
				// An empty string assigned while no tag is set is ignored, so the tag stays null
				// instead of becoming "".
				if (this.Tag2 == null && value is string && value.ToString().Length == 0)
					return;
				// Objects are compared by reference, so an equal but separate instance still
				// counts as a change and raises notification.
				if (this.Tag2 != value)
				{
					this.Tag2 = value;
					this.FirePropertyChanged("Tag");
					this.UpdatePropArray("Tag", Tag);
				}
			}
		}

        #region METHOD - private

        void RefreshGroupIndex(int row2)
        {
            // Only group data models map rows this way. A negative index from GetIndex means the
            // row has no underlying data row, so nothing is committed.
            var dataModelForGroup = dataModel as GroupDataModel;

            if (dataModelForGroup != null)
            {
                var index = dataModelForGroup.GetIndex(row2);
                if (index > -1)
                {
                    var control = GetFirstOwnerSpread();
                    if (control != null)
                    {
                        var sv = control.GetRootWorkbook();
                        // The row is committed through the root workbook of the first owning
                        // control. Without an owner control or root workbook, nothing happens.
                        if (sv != null) sv.CommitRowData(this, index, true);
                    }
                }
            }
        }

		#endregion

		#region Named StyleMembers

		/// <summary>
		/// Gets or sets the style applied to the column footer sheet corner.
		/// </summary>
		[Category("Appearance")]
		[FpDescription("SheetView.ColumnFooterSheetCornerStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public StyleInfo ColumnFooterSheetCornerStyle
		{
			get
			{
            	var control = this.GetFirstOwnerSpread();
            	// When an owner control exists, the Style flag of its legacy behaviors decides the
            	// path. Without one, the flattened-styles setting of the owning workbook decides.
            	// On the non-legacy path the backing style is returned directly.
            	if (!((control != null) ? (control.LegacyBehaviors & LegacyBehaviors.Style) == 0 : ((this.worksheet != null && this.worksheet.WorkbookImpl != null) ? ((GrapeCity.Spreadsheet.Workbook)this.worksheet.WorkbookImpl).Styles.IsFlattenStyles : false)))
			    {
			        return ColumnFooterSheetCornerStyle2;
			    }
				// One cached wrapper is reused and reset on each get, so a caller holding an
				// earlier result sees it reset by the next read.
				if (cornerStyleCache == null)
					cornerStyleCache = new SheetNamedStyle(this);
				else
					cornerStyleCache.Reset();

					return cornerStyleCache;
			}
			set
			{
				string name = null;
				string parent = null;

				// A null value falls back to the default column footer corner parent. Only a
				// NamedStyle passes a name along; a plain StyleInfo keeps its own parent.
				if (value != null)
				{
					parent = value.Parent;
					if (value is NamedStyle)
						name = ((NamedStyle)value).Name;
				}
				else
					parent = DefaultStyleCollection.SkinCornerFooterStyle.Name;

				// This public setter passes false as the last flag, while the internal setter
				// below passes true. Both raise the same change notification.
				this.ApplySheetStyle(name, parent, value, false);
				this.FirePropertyChanged("ColumnFooterSheetCornerStyle");
			}
		}

		internal StyleInfo ColumnFooterSheetCornerStyleInternal
		{
			get
			{
				return ColumnFooterSheetCornerStyle2;
			}
			set
			{
				string name = null;
				string parent = null;

				if (value != null)
				{
					parent = value.Parent;
					if (value is NamedStyle)
						name = ((NamedStyle)value).Name;
				}
				else
					parent = DefaultStyleCollection.SkinCornerFooterStyle.Name;

				this.ApplySheetStyle(name, parent, value, true);
				this.FirePropertyChanged("ColumnFooterSheetCornerStyle");
			}
		}

		void OnColumnFooterStyleChanged(object sender, EventArgs e)
		{
			// Changes are copied back only when the backing style has a name and a named-style
			// collection exists.
			if (ColumnFooterSheetCornerStyle2.Name.Length > 0 && this.namedStyles != null)
			{
				var ns = this.namedStyles.Find(ColumnFooterSheetCornerStyle2.Name);

				// isUpdating blocks reentry, since copying into the named style can raise this
				// handler again.
				if (!ColumnFooterSheetCornerStyle2.isUpdating)
				{
					if (ns != null)
					{ 
						ColumnFooterSheetCornerStyle2.isUpdating = true;

						ns.CopyFrom((object)ColumnFooterSheetCornerStyle2);

						ColumnFooterSheetCornerStyle2.isUpdating = false;
					}
					else
					{
						// When the name no longer resolves, the backing style is detached and
						// replaced by a fresh style with the same name and parent.
						ColumnFooterSheetCornerStyle2.DetachSource();
						ColumnFooterSheetCornerStyle2 = new SheetNamedStyle(this, ColumnFooterSheetCornerStyle2.Name, ColumnFooterSheetCornerStyle2.Parent, null);
					}
				}
			}

			this.FirePropertyChanged("ColumnFooterSheetCornerStyle");
		}

		/// <exclude />
		protected bool ShouldSerializeColumnFooterSheetCornerStyle()
		{
			// When a style name is set, the name is serialized instead of the style contents. A
			// locked filter bar style also suppresses serialization.
			if (filterBarStyleLocked || ColumnFooterSheetCornerStyleName != string.Empty)
				return false;
			var sci = new StyleInfo(ColumnFooterSheetCornerStyle);
			string parent = sci.Parent;
			// The parent is cleared on a copy so that IsEmpty reflects only locally set
			// attributes. The style is serialized if it sets anything or its parent is not the
			// default.
			sci.Parent = null;
			return (!sci.IsEmpty || !parent.Equals(DefaultStyleCollection.SkinCornerFooterStyle.Name));
		}       

		/// <summary>
		/// Gets or sets the style applied to the sheet corner.
		/// </summary>
		[Category("Appearance")]
		[FpDescription("SheetView.SheetCornerStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public StyleInfo SheetCornerStyle
		{
			get
			{
				return this.SheetCornerStyle2;
			}
			set
			{
				string name = null;
				string parent = null;

				if (value != null)
				{
					parent = value.Parent;
					if (value is NamedStyle)
						name = ((NamedStyle)value).Name;
				}
				else
					parent = DefaultStyleCollection.SkinCornerStyle.Name;

				this.ApplyCellStyle(name, parent, false, value);
				// The document model copy is refreshed after every assignment so both always hold
				// the same corner style.
				this.documentModels.SheetCornerStyle3 = this.SheetCornerStyle2;
				this.FirePropertyChanged("SheetCornerStyle");
			}
		}

		internal StyleInfo SheetCornerStyleInternal
		{
			get
			{
				return this.SheetCornerStyle2;
			}
			set
			{
				string name = null;
				string parent = null;

				if (value != null)
				{
					parent = value.Parent;
					if (value is NamedStyle)
						name = ((NamedStyle)value).Name;
				}
				else
					parent = DefaultStyleCollection.SkinCornerStyle.Name;

				this.ApplyCellStyle(name, parent, true, value);
				this.documentModels.SheetCornerStyle3 = this.SheetCornerStyle2;
				this.FirePropertyChanged("SheetCornerStyle");
			}
		}

		/// <exclude />
		protected bool ShouldSerializeSheetCornerStyle()
		{
			if (filterBarStyleLocked || SheetCornerStyleName != string.Empty)
				return false;
			var sci = new StyleInfo(SheetCornerStyle);
			var parent = sci.Parent;
			sci.Parent = null;
			
			return (!sci.IsEmpty || !parent.Equals(DefaultStyleCollection.SkinCornerStyle.Name));
		}        

		// Named styles

		/// <summary>
		/// Gets or sets the name of the style applied to the sheet corner.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> that contains the name of the style applied to the sheet corner.
		/// </value>
		[Category("Appearance")]
		[FpDescription("SheetView.SheetCornerStyleName")]
		[TypeConverter(typeof(StyleNameConverter))]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string SheetCornerStyleName
		{
			get 
			{ 
				// Returns null when no corner style is set, even though the declared default is
				// "".
				return SheetCornerStyle2?.Name;
			}
			set
			{
				// A registered name applies that named style, null or "" restores the default, and
				// any other name creates a new empty NamedStyle with that name.
				var ns = this.namedStyles != null ? this.namedStyles.Find(value) : null;
				if (ns != null)
					SheetCornerStyle = ns;
				else
				{
					if (value == "" || value == null) {
						SheetCornerStyle = null;
					} else {
						SheetCornerStyle = new NamedStyle(value);
					}
				}
			}
		}

		// Named Styles
		/// <summary>
		/// Gets or sets the name of the style applied to the column footer sheet corner.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> that contains the name of the style applied to the column footer sheet corner.
		/// </value>
		[Category("Appearance")]
		[FpDescription("SheetView.ColumnFooterSheetCornerStyleName")]
		[TypeConverter(typeof(StyleNameConverter))]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string ColumnFooterSheetCornerStyleName
		{
			get
			{
				return ColumnFooterSheetCornerStyle2?.Name;
			}
			set
			{
				var ns = this.namedStyles != null ? this.namedStyles.Find(value) : null;
				if (ns != null)
					ColumnFooterSheetCornerStyle = ns;
				else
				{
					if (value == "" || value == null) {
						ColumnFooterSheetCornerStyle = null;
					} else {
						ColumnFooterSheetCornerStyle = new NamedStyle(value);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Determines whether columns are automatically created in the control to display all available data.
		/// Default is true.
		/// </summary>
		/// <returns>true if columns are automatically created; otherwise, false.</returns>
		[FpDescription("SheetView.AutoGenerateColumns")]
		[DefaultValue(true)]
		public bool AutoGenerateColumns
		{
			get
			{
				var sm = this.DataModel;
				return (sm is IDataSourceSupport) ? ((IDataSourceSupport)sm).AutoGenerateColumns : false;
			}
			set
			{
				var sm = this.DataModel;
				if (sm is IDataSourceSupport)
					((IDataSourceSupport)sm).AutoGenerateColumns = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the specified column in the spreadsheet is bound to data.
		/// </summary>
		/// <param name="column">The column to check for binding.</param>
		/// <returns>
		/// True if there is data associated with the spreadsheet column.
		/// </returns>
		public bool IsColumnBound(int column)
		{
			var sm = this.DataModel;
			if (sm is IDataSourceSupport)
			{
				int modelColumn = GetModelColumnFromViewColumn(column);
				return ((IDataSourceSupport)sm).IsColumnBound(modelColumn);
			}
			return false;
		}

		/// <summary>
		/// Sets the data column a spreadsheet column is connected to.
		/// </summary>
		/// <param name="column">The spreadsheet column.</param>
		/// <param name="columnName">The data column name to bind to the spreadsheet column.</param>
		public void BindDataColumn(int column, string columnName)
		{
			var sm = this.DataModel;
			if (sm is IDataSourceSupport)
			{
				int modelColumn = GetModelColumnFromViewColumn(column);
				((IDataSourceSupport)sm).SetModelDataColumn(modelColumn, columnName);
			}
		}

		/// <summary>
		/// Returns the view that is associated with the sheet data model.
		/// </summary>
		/// <param name="create">if the view does not exist creates the view.</param>
		/// <returns>the view that is associated with the sheet data model.</returns>
		public DataView GetDataView(bool create)
		{
			var sm = this.DataModel;
			if (sm is IDataSourceSupport)
				return ((IDataSourceSupport)sm).GetDataView(create);
			return null;
		}

		/// <summary>
		/// Inserts the number of rows with the row index.
		/// </summary>
		/// <param name="row">The row index at which to insert the row.</param>
		/// <param name="count"> The number of rows to insert.</param>
		public void AddUnboundRows(int row, int count)
		{
			var sm = this.DataModel;
			if (sm is IUnboundRowSupport)
			{
				((IUnboundRowSupport)sm).AddUnboundRows(row, count);
			}
		}

		/// <summary>
		/// Adds a row if the row does not exist.
		/// </summary>
		/// <param name="row">The row index to check.</param>
		/// <param name="autoFillData">Whether automatically creating data.</param>
		public void AddRowToDataSource(int row, bool autoFillData)
		{
			var sm = this.DataModel;
			if (sm is IUnboundRowSupport)
			{
				int modelRow = GetModelRowFromViewRow(row);
				((IUnboundRowSupport)sm).AddRowToDataSource(modelRow, autoFillData);
			}
		}

		/// <summary>
		/// Returns the value at the row index and column index.
		/// </summary>
		/// <param name="row">The row index is the value at which to insert the row.</param>
		/// <param name="column">Then column index is the value at which to insert the column.</param>
		/// <returns>The value at the row index and column index.</returns>
		public object GetUnboundValue(int row, int column)
		{
			var sm = this.DataModel;
			if (sm is IUnboundRowSupport)
			{
				int modelrow = GetModelRowFromViewRow(row);
				int modelcolumn = GetModelColumnFromViewColumn(column);
				return ((IUnboundRowSupport)sm).GetUnboundValue(modelrow, modelcolumn);
			}
			return null;
		}

		/// <summary>
		/// Returns true if the row index matches the row index that was inserted.
		/// </summary>
		/// <param name="row">The row index to check.</param>
		/// <returns>true if the row index matches the row index that was inserted;
		/// otherwise, false.</returns>
		public bool IsRowBound(int row)
		{
			var sm = this.DataModel;
			if (sm is IUnboundRowSupport)
			{
				int modelrow = GetModelRowFromViewRow(row);
				return ((IUnboundRowSupport)sm).IsRowBound(modelrow);
			}
			return false;
		}

        #region Column Header and Row Header Start Row Number

		/// <summary>
		/// Gets or sets the starting number to use for row numbering.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(1)]
		[FpDescription("SheetView.StartingRowNumber")]
		public int StartingRowNumber
		{
			// The value is stored in ColumnHeaderRowCount2, and notification is raised only on a
			// change.
			get { return this.ColumnHeaderRowCount2; }
			set { 
				if (ColumnHeaderRowCount2 != value)
				{
					this.ColumnHeaderRowCount2 = value;
					this.FirePropertyChanged("StartingRowNumber");
					this.UpdatePropArray("StartingRowNumber", StartingRowNumber);
				}
			}
		}

		/// <summary>
		/// Gets or sets the starting index to use for column numbering.
		/// </summary>
		[FpDescription("SheetView.StartingColumnNumber")]
		[Category("Appearance")]
		[DefaultValue(1)]
		public int StartingColumnNumber
		{
			// The value is stored in RowHeaderColumnCount2, with the same change check.
			get { return this.RowHeaderColumnCount2; }
			set {
				if (this.RowHeaderColumnCount2 != value)
				{
					this.RowHeaderColumnCount2 = value;
					this.FirePropertyChanged("StartingColumnNumber");
					this.UpdatePropArray("StartingColumnNumber", StartingColumnNumber);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="FarPoint.Win.Spread.HeaderAutoText" /> enumeration to use by default
		/// to automatically create row header text values.
		/// </summary>
		[FpDescription("SheetView.RowHeaderAutoText")]
		[DefaultValue(HeaderAutoText.Numbers)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HeaderAutoText RowHeaderAutoText
		{
			get
			{
                return this.RowHeaderAutoText2;
			}
			set 
			{ 
				if (this.RowHeaderAutoText2 != value)
				{
					// Only Blank, Letters and Numbers are accepted. Any other value, including an
					// undefined cast integer, throws before anything is stored.
					switch (value)
					{
						case HeaderAutoText.Blank:
						case HeaderAutoText.Letters:
						case HeaderAutoText.Numbers:
							break;
						default:
							throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(FarPoint.Win.Spread.HeaderAutoText));
					}
                    this.RowHeaderAutoText2 = value;
					this.FirePropertyChanged("RowHeaderAutoText");
					this.UpdatePropArray("RowHeaderAutoText", RowHeaderAutoText);
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of automatically generated text 
		/// values used for column headers.
		/// </summary>
		[Category("Appearance")]
		[FpDescription("SheetView.ColumnHeaderAutoTextIndex")]
		[DefaultValue(-1)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ColumnHeaderAutoTextIndex
		{
			get
			{
				var workbook = ((GrapeCity.Spreadsheet.Worksheet)worksheet).ColumnHeader;
				if (workbook != null)
				{
					return ((AutoTextSettings)workbook).AutoTextIndex;
				}
				return -1;
			}
			set
			{
				var workbook = ((GrapeCity.Spreadsheet.Worksheet)worksheet).ColumnHeader;
				if (workbook != null)
				{
					// During loading the value is stored without a range check or notification,
					// since the header sizes may not be final yet.
					if (isLoading) ((AutoTextSettings)workbook).AutoTextIndex = value;
					else
					{
						// The accepted range is -1 up to the header row count minus one. With 3
						// header rows, -1 to 2 are kept and 3 is silently ignored.
						var max = this.columnHeaderDataModel.RowCount;
						if ((-1 <= value) && (value < max))
						{
							((AutoTextSettings)workbook).AutoTextIndex = value;
							FirePropertyChanged("ColumnHeaderAutoTextIndex");
							this.UpdatePropArray("ColumnHeaderAutoTextIndex", ColumnHeaderAutoTextIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines the number of 
		/// automatically generated text values used for row headers.
		/// </summary>
		[FpDescription("SheetView.RowHeaderAutoTextIndex")]
		[DefaultValue(-1)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowHeaderAutoTextIndex
		{
			get
			{
				return this.RowHeaderAutoTextIndex2;
			}
			set
			{
				// Without a row header data model, assignments are ignored.
				if (this.rowHeaderDataModel != null)
				{
                    if (isLoading) this.RowHeaderAutoTextIndex2 = value;
                    else
                    {
                        // The accepted range is -1 up to the row header column count minus one.
                        // With 2 header columns, -1 to 1 are accepted; other values are dropped
                        // with no notification.
                        var max = this.rowHeaderDataModel.ColumnCount;
                        if ((-1 <= value) && (value < max))
                        {
                            this.RowHeaderAutoTextIndex2 = value;
                            FirePropertyChanged("RowHeaderAutoTextIndex");
                            this.UpdatePropArray("RowHeaderAutoTextIndex", RowHeaderAutoTextIndex);
                        }
                    }
				}
			}
		}

		#endregion
	}
}
