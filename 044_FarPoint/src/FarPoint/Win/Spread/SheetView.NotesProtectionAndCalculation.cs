using System;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.XmlSerializers;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using System.Numerics;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region Notes

        /// <summary>
        /// Gets the sticky note style information of the specified cell.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="column">The index of the column.</param>
        /// <returns>The note style information, or null if the cell has no note.</returns>
        public virtual StickyNoteStyleInfo GetStickyNoteStyleInfo(int row, int column)
        {
            // View indices are mapped to model indices because notes are stored against model
            // positions.
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            CellNote note = null;
            if (notesContainer != null)
            {
                note = notesContainer.FindNote(modelRow, modelColumn);
            }
            if (note != null)
            {
                StickyNoteStyleInfo info = new StickyNoteStyleInfo();
                // The bounds come from the view row and column, while the note itself is looked up
                // by model indices. The two can differ when rows or columns are sorted or
                // reordered.
                Rectangle bounds = GetNoteBounds(row, column);
                info.BackColor = note.BackColor;
                info.ForeColor = note.ForeColor;
                // A font that is the same instance as Control.DefaultFont is left out of the info,
                // so the returned info reports the font as unset rather than as an explicit
                // choice.
                if (note.Font != null && !ReferenceEquals(note.Font, Control.DefaultFont))
                {
                    info.Font = note.Font;
                }
                if (note.Tag != null)
                {
                    info.Tag = note.Tag;
                }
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
            // Null means the cell has no note, or no notes container exists yet.
            return null;
        }

        /// <summary>
        /// Sets the sticky note style information of the specified cell.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="column">The index of the column.</param>
        /// <param name="info">The note style information to apply.</param>
        public virtual void SetStickyNoteStyleInfo(int row, int column, StickyNoteStyleInfo info)
        {
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            CellNote note = null;
            if (notesContainer != null)
            {
                note = notesContainer.FindNote(modelRow, modelColumn);
            }
            // Nothing happens when the cell has no note or when info is null. This call never
            // creates a note.
            if (note != null && info != null)
            {
                // Redraw is turned off while the many properties are assigned, so each assignment
                // does not repaint on its own. The saved value is restored afterwards and a single
                // Update follows. Because of this order, an exception thrown partway through
                // leaves Redraw off.
                bool redraw = note.Redraw;
                note.Redraw = false;
                Rectangle bounds = GetNoteBounds(row, column);
                Rectangle newBounds = new Rectangle(info.Left, info.Top, info.Width, info.Height);
                // Only properties that the caller explicitly set on the info object are copied, so
                // a partially filled StickyNoteStyleInfo changes just those fields and keeps the
                // rest of the note as it is.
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
                // Bounds are pushed only when the requested rectangle differs from the current
                // one. A StickyNoteStyleInfo that never set Left, Top, Width or Height yields
                // whatever those properties default to, so an unchanged rectangle is what prevents
                // an unwanted move or resize.
                if (!bounds.Equals(newBounds))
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
                // Update receives the restored Redraw flag, so a note whose drawing was already
                // suspended before this call is not repainted here.
                note.Update(note.Redraw);
            }
        }

        /// <summary>
        /// Gets or sets whether the notes can be edited.
        /// </summary>
        [Category("Behavior")]
        [FpDescription("SheetView.AllowNoteEdit")]
        public bool AllowNoteEdit
        {
            get
            {
                // Reports false whenever no notes container exists, so the getter and setter stay
                // consistent when notes are absent.
                return NotesContainer != null && NotesContainer.AllowNoteEdit;
            }
            set
            {
                // The change is ignored while isFreezing is set, when there is no container, or
                // when the value is already current. That last check avoids duplicate change
                // notifications.
                if (!isFreezing && NotesContainer != null && NotesContainer.AllowNoteEdit != value)
                {
                    NotesContainer.AllowNoteEdit = value;
                    FirePropertyChanged("AllowNoteEdit");
                    UpdatePropArray("AllowNoteEdit", AllowNoteEdit);
                }
            }
        }

        internal bool ShouldSerializeAllowNoteEdit()
        {
            // Returns false when no notes container exists. It persists the value only when editing
            // is turned off, which is the non-default state.
            return !isRowDirty && NotesContainer != null && !NotesContainer.AllowNoteEdit;
        }

        /// <summary>
        /// Shows all notes as sticky notes or as popup notes.
        /// </summary>
        /// <param name="show">True to show the notes as sticky notes; false to show them as popup notes.</param>
        public virtual void ShowNotes(bool show)
        {
            // Only the default data model exposes the extent of the cells that hold notes. With
            // any other model this method does nothing.
            if (dataModel is DefaultSheetDataModel)
            {
                int rowCount = ((DefaultSheetDataModel)dataModel).GetNonEmptyNotesRowCount();
                int columnCount = ((DefaultSheetDataModel)dataModel).GetNonEmptyNotesColumnCount();
                // Every cell inside the note extent is assigned, including cells without a note.
                // The loop indices are passed straight to Cells with no view-to-model mapping.
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < columnCount; c++)
                    {
                        if (show)
                        {
                            this.Cells[r, c].NoteStyle = NoteStyle.StickyNote;
                        }
                        else
                        {
                            this.Cells[r, c].NoteStyle = NoteStyle.PopupNote;
                        }
                    }
                }
            }
        }

        #endregion

        #region LECAY(Lecacy Support Wrapper)

        /// <summary>
        /// Get/Set the sheet protection.
        /// </summary>
        [Category("Behavior")]
        [FpDescription("SheetView.Protect")]
        public bool Protect
        {
            get { return worksheet.ProtectionMode != ProtectionMode.None; }
            set
            {
                // Once isExporting is set, assigning the current protection state again is a
                // no-op. The flag stays set after the first assignment and also drives
                // ShouldSerializeProtect.
                if (isExporting && this.Protect == value)
                    return;

                isExporting = true;
                ApplyProtect(worksheet, value);
            }
        }

        private bool ShouldSerializeProtect()
        {
            return isExporting;
        }

        private void ApplyProtect(SpreadWorksheet sheet, bool protect, bool notify = true)
        {
            if (protect)
            {
                // Protection is skipped when the sheet is already protected with exactly the
                // Selection lock. In any other protected state, Protect is called again with the
                // full lock set.
                if (sheet.Locks == WorksheetLocks.Selection && sheet.ProtectionMode != ProtectionMode.None)
                {
                    return;
                }

                // Protection locks selection, formatting, sorting, and row and column insertion
                // and deletion all together. The null argument means no password is supplied.
                sheet.Protect(WorksheetLocks.Selection | WorksheetLocks.Other | WorksheetLocks.DeletingRows
	                | WorksheetLocks.DeletingColumns | WorksheetLocks.InsertingRows
	                | WorksheetLocks.InsertingColumns | WorksheetLocks.Sorting
	                | WorksheetLocks.Formatting, null);
            }
            else
            {
                // Unprotecting is skipped only when there are no locks and no protection mode.
                // Otherwise UnprotectDirect runs.
                if (sheet.Locks == WorksheetLocks.None && sheet.ProtectionMode == ProtectionMode.None)
                {
                    return;
                }

                sheet.UnprotectDirect();
            }

            // The notify flag lets internal callers change protection without raising
            // PropertyChanged or recording the property.
            if (notify)
            {
                FirePropertyChanged("Protect");
                UpdatePropArray("Protect", Protect);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void DisableProtect()
        {
            worksheet.DisableProtect();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void RestoreProtect()
        {
            worksheet.RestoreProtect();
        }

        /// <summary>
        /// Exposes the worksheet's legacy password bytes as stored. This property does no
        /// conversion.
        /// </summary>
        internal byte[] worksheetPassword
        {
            get
            {
                return worksheet.GetLegacyPassword();
            }
        }

        #endregion

        #region FL(Formula support)

        /// <summary>
        /// Gets or sets the reference style
        /// </summary>
        [FpCategory("CategoryCalculation")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("SheetView.ReferenceStyle")]
        [DefaultValue(FarPoint.Win.Spread.Model.ReferenceStyle.A1)]
        public FarPoint.Win.Spread.Model.ReferenceStyle ReferenceStyle
        {
            get
            {
                // Models without expression support always report A1, and setting the style on
                // them does nothing.
                if (DataModel is IExpressionSupport)
                    return ((IExpressionSupport)DataModel).ReferenceStyle;
                return FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            }
            set
            {
                if (DataModel is IExpressionSupport)
                {
                    ((IExpressionSupport)DataModel).ReferenceStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether automatic calculation is done when the data changes. 
        /// </summary>
        /// <value> If true, then it will automatically perform the calculations 
        /// whenever data is modified, else it can be done manually by calling
        /// Recalculate</value>
        [FpCategory("CategoryCalculation")]
        [FpDescription("SheetView.AutoCalculation")]
        [DefaultValue(true)]
        public bool AutoCalculation
        {
            get
            {
                // False is reported when the model lacks calculation support, even though the
                // declared default is true.
                return (DataModel is ICalculationSupport && ((ICalculationSupport)DataModel).AutoCalculation);
            }
            set
            {
                if (DataModel is ICalculationSupport)
                {
                    ((ICalculationSupport)DataModel).AutoCalculation = value;
                }
            }
        }

        internal void ClearModelDirties()
        {
            // Only the default sheet data model tracks dirty cells to clear.
            if (dataModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)dataModel).ClearDirties();
            }
        }

        /// <summary>
        /// Recalculates only dirty cells
        /// </summary>
        public void Recalculate()
        {
            // Recalculation is a no-op for models without calculation support.
            if (dataModel is ICalculationSupport)
            {
                ((ICalculationSupport)dataModel).Recalculate();
            }
        }

        /// <summary>
        /// Recalculates all the cells
        /// </summary>
        public void RecalculateAll()
        {
            if (dataModel is ICalculationSupport)
            {
                ((ICalculationSupport)dataModel).RecalculateAll();
            }
        }

        /// <summary>
        /// Gets or sets whether calculation is iterated until the change in calculated values is 
        /// either less than 'MaximumChange' or the iteration count equals 'MaximumIterations.' 
        /// </summary>
        /// <value> If false, then even though a cycle is detected, the calculation will not
        /// proceed.</value>
        [FpCategory("CategoryCalculation")]
        [FpDescription("SheetView.Iteration")]
        [DefaultValue(false)]
        public bool Iteration
        {
            get
            {
                return (DataModel is IIterationSupport && ((IIterationSupport)DataModel).Iteration);
            }
            set
            {
                if (DataModel is IIterationSupport)
                {
                    ((IIterationSupport)DataModel).Iteration = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of iterations of the calculation.
        /// </summary>
        [FpCategory("CategoryCalculation")]
        [FpDescription("SheetView.MaximumIterations")]
        [DefaultValue(1)]
        public int MaximumIterations
        {
            get
            {
                if (DataModel is IIterationSupport)
                    return ((IIterationSupport)DataModel).MaximumIterations;
                // One is reported when iteration is unsupported, which matches the declared
                // default.
                return 1;
            }
            set
            {
                if (DataModel is IIterationSupport)
                {
                    ((IIterationSupport)DataModel).MaximumIterations = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum amount the calculated values in a cell can 
        /// change between calculations.
        /// </summary>
        [FpCategory("CategoryCalculation")]
        [FpDescription("SheetView.MaximumChange")]
        [DefaultValue(0.001)]
        public double MaximumChange
        {
            get
            {
                if (DataModel is IIterationSupport)
                    return ((IIterationSupport)DataModel).MaximumChange;
                // Zero is reported when iteration is unsupported, while the declared default is
                // 0.001.
                return 0;
            }
            set
            {
                if (DataModel is IIterationSupport)
                {
                    ((IIterationSupport)DataModel).MaximumChange = value;
                }
            }
        }

        #endregion

        #region Tag

        /// <summary>
        /// Gets or sets user-defined data associated with the object.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [FpDescription("SheetView.Tag")]
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                // While no tag is set, assigning an empty string is ignored, so the tag stays null
                // rather than becoming an empty string.
                if (tag == null && value is string && value.ToString().Length == 0)
                    return;

                // This is a reference comparison on object, so an equal but distinct value, such
                // as a new boxed number, still counts as a change and raises the notification.
                if (tag != value)
                {
                    tag = value;
                    FirePropertyChanged("Tag");
                    UpdatePropArray("Tag", this.Tag);
                }
            }
        }

        #endregion

        private void RefreshGroupRow(int row)
        {
            // Applies only to a grouped data model. GetIndex returns a negative value for rows it
            // cannot map, and those rows are skipped.
            if (dataModel is GroupDataModel)
            {
                int index = ((GroupDataModel)dataModel).GetIndex(row);
                if (index > -1)
                {
                    RalraNo parent = GetFirstOwner();
                    if (parent != null)
                    {
                        SpreadView view = parent.GetRootWorkbook();
                        if (view != null)
                        {
                            // Ends the data-row edit for the mapped index through the root
                            // workbook view. Nothing happens when there is no owner or no root
                            // view.
                            view.EndDataRowEdit(this, index, true);
                        }
                    }
                }
            }
        }

        #region ColumnFooterSheetCornerStyle property

        /// <summary>
        /// Gets or sets the query styles relating to a sheet corner cell region of column footer of sheet view.
        /// QueryStyle indicated rectangle is left side of ColumnFooter.
        /// </summary>
        /// <remarks>
        /// The StyleInfo class is used in two different ways. As a complete style that the spread sheet uses  
        /// when drawing cells, and as a individual style object. When all the property values of the StyleInfo class are 
        /// set, then the StyleInfo class represents an entire cell style. If any property is not explicitly set, then 
        /// the corresponding value is looked up in the Parent's StyleInfo class. In this way, you can set just the 
        /// properties that you need to. Whenever you set a property, that property's value will no longer look to the 
        /// StyleInfo hierarchy for its value.
        /// </remarks>
        [Category("Appearance")]
        [FpDescription("SheetView.ColumnFooterSheetCornerStyle")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public StyleInfo ColumnFooterSheetCornerStyle
        {
            get
            {
                RalraNo s = this.GetFirstOwner();
                // Returns the cached style unless flattened styles apply. With an owning RalraNo,
                // that means its legacy Style behavior is off. Without an owner, the workbook's
                // IsFlattenStyles setting decides, and without a workbook, the cached style is
                // returned.
                if(!(s != null ? !s.LegacyBehaviors.HasFlag(LegacyBehaviors.Style)
                    : worksheet != null && worksheet.SpreadBook != null ? worksheet.SpreadBook.Styles.IsFlattenStyles
                    : false))
                    return cachedCellStyle;

                if (defaultStyleInfo == null)
                {
                    defaultStyleInfo = new SheetNamedStyle(this);
                }
                else
                {
                    // The same SheetNamedStyle instance is reused and reset on each read, so a
                    // reference kept from an earlier read sees the reset.
                    defaultStyleInfo.Reset();
                }
                return defaultStyleInfo;
            }
            set
            {
                string styleName = null;
                string parent = null;

                // A NamedStyle contributes its name. Any other StyleInfo applies only its own
                // values under its own parent.
                if (value != null)
                {
                    parent = value.Parent;
                    if (value is NamedStyle)
                    {
                        styleName = ((NamedStyle)value).Name;
                    }
                }
                else
                {
                    // Null resets the style to the skin's default corner-footer style as its
                    // parent.
                    parent = DefaultStyleCollection.SkinCornerFooterStyle.Name;
                }

                // The final argument distinguishes this public setter (false) from the internal
                // setter (true) that otherwise shares the same logic.
                ApplyCellStyle(styleName, parent, value, false);
                FirePropertyChanged("ColumnFooterSheetCornerStyle");
            }
        }

        internal StyleInfo ColumnFooterSheetCornerStyleInternal
        {
            get
            {
                return cachedCellStyle;
            }
            set
            {
                string styleName = null;
                string parent = null;

                if (value != null)
                {
                    parent = value.Parent;
                    if (value is NamedStyle)
                    {
                        styleName = ((NamedStyle)value).Name;
                    }
                }
                else
                {
                    parent = DefaultStyleCollection.SkinCornerFooterStyle.Name;
                }

                ApplyCellStyle(styleName, parent, value, true);
                FirePropertyChanged("ColumnFooterSheetCornerStyle");
            }
        }

        /// <summary>
        /// Keeps the named style in the collection in step with edits made to the cached corner
        /// style.
        /// </summary>
        void OnCornerStyleChanged(object sender, EventArgs e)
        {
            if (cachedCellStyle.Name.Length > 0 && namedStyles != null)
            {
                NamedStyle ns = namedStyles.Find(cachedCellStyle.Name);
                // IsUpdating guards against re-entry, because copying into the named style can
                // raise this handler again.
                if (!cachedCellStyle.IsUpdating)
                {
                    // When the named style no longer exists in the collection, the cached style is
                    // detached and replaced by a fresh SheetNamedStyle with the same name and
                    // parent.
                    if (ns != null)
                    {
                        cachedCellStyle.IsUpdating = true;
                        ns.CopyFrom(cachedCellStyle);
                        cachedCellStyle.IsUpdating = false;
                    }
                    else
                    {
                        cachedCellStyle.DetachSourceStyle();
                        cachedCellStyle = new SheetNamedStyle(this, cachedCellStyle.Name, cachedCellStyle.Parent, null);
                    }
                }
            }
            // Fires on every change, including when the style has no name or there is no
            // collection.
            FirePropertyChanged("ColumnFooterSheetCornerStyle");
        }

        /// <summary>
        /// Returns true if the ColumnFooterSheetCornerStyle property should be persisted.
        /// </summary>
        /// <returns>true if the property should be persisted. false if not.</returns>
        /// <remarks>
        /// The IDE calls this method to determine if a property should be persisted in the designer.
        /// </remarks>
        protected bool ShouldSerializeColumnFooterSheetCornerStyle()
        {
            // A named style is persisted through the name property instead, so the style content
            // is written only when no name is set.
            if (isRowDirty || (ColumnFooterSheetCornerStyleName != string.Empty))
            {
                return false;
            }
            // The copy is taken with the parent cleared so that IsEmpty tests only the explicitly
            // set values. The style is also persisted when its parent differs from the skin
            // default.
            StyleInfo si = new StyleInfo(ColumnFooterSheetCornerStyle);
            string parent = si.Parent;
            si.Parent = null;
            // This throws when the parent is null, so ColumnFooterSheetCornerStyle is expected to
            // always have a parent here.
            return !si.IsEmpty || !parent.Equals(DefaultStyleCollection.SkinCornerFooterStyle.Name);
        }
        #endregion

        #region SheetCornerStyle property

        /// <summary>
        /// Gets or sets the query styles relating to a sheet corner cell region of sheet view.
        /// QueryStyle indicated rectangle is left side of ColumnHeader.
        /// </summary>
        /// <remarks>
        /// The StyleInfo class is used in two different ways. As a complete style that the spread sheet uses  
        /// when drawing cells, and as a individual style object. When all the property values of the StyleInfo class are 
        /// set, then the StyleInfo class represents an entire cell style. If any property is not explicitly set, then 
        /// the corresponding value is looked up in the Parent's StyleInfo class. In this way, you can set just the 
        /// properties that you need to. Whenever you set a property, that property's value will no longer look to the 
        /// StyleInfo hierarchy for its value.
        /// </remarks>
        [Category("Appearance")]
        [FpDescription("SheetView.SheetCornerStyle")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public StyleInfo SheetCornerStyle
        {
            get
            {
                return footerCellStyle;
            }
            set
            {
                string styleName = null;
                string parent = null;

                if (value != null)
                {
                    parent = value.Parent;
                    if (value is NamedStyle)
                    {
                        styleName = ((NamedStyle)value).Name;
                    }
                }
                else
                {
                    parent = DefaultStyleCollection.SkinCornerStyle.Name;
                }

                // The style is applied first, because the document model then receives
                // footerCellStyle as updated by this call.
                ApplyNamedStyle(styleName, parent, false, value);
                documentModels.SheetCornerStyleInfo = footerCellStyle;
                FirePropertyChanged("SheetCornerStyle");
            }
        }

        internal StyleInfo SheetCornerStyleInternal
        {
            get
            {
                return footerCellStyle;
            }
            set
            {
                string styleName = null;
                string parent = null;

                if (value != null)
                {
                    parent = value.Parent;
                    if (value is NamedStyle)
                    {
                        styleName = ((NamedStyle)value).Name;
                    }
                }
                else
                {
                    parent = DefaultStyleCollection.SkinCornerStyle.Name;
                }

                ApplyNamedStyle(styleName, parent, true, value);
                documentModels.SheetCornerStyleInfo = footerCellStyle;
                FirePropertyChanged("SheetCornerStyle");
            }
        }

        /// <summary>
        /// Returns true if the SheetCornerStyle property should be persisted.
        /// </summary>
        /// <returns>true if the property should be persisted. false if not.</returns>
        /// <remarks>
        /// The IDE calls this method to determine if a property should be persisted in the designer.
        /// </remarks>
        protected bool ShouldSerializeSheetCornerStyle()
        {
            if (isRowDirty || (SheetCornerStyleName != string.Empty))
            {
                return false;
            }
            StyleInfo si = new StyleInfo(SheetCornerStyle);
            string parent = si.Parent;
            si.Parent = null;
            // Mirrors the footer check against the skin corner style. A null parent here would
            // throw in the same way.
            return !si.IsEmpty || !parent.Equals(DefaultStyleCollection.SkinCornerStyle.Name);
        }

        #endregion

        #region SheetCornerStyleName property

        /// <summary>
        /// Gets or sets a query style name of sheet corner cell region of sheet view.
        /// </summary>
        [Category("Appearance")]
        [FpDescription("SheetView.SheetCornerStyleName")]
        [TypeConverter(typeof(StyleNameConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string SheetCornerStyleName
        {
            get
            {
                // Returns null rather than throwing when no corner style has been set.
                return footerCellStyle?.Name;
            }
            set
            {

                // An existing named style wins. Otherwise an empty or null name resets to the
                // default, and any other unknown name creates a new NamedStyle with that name.
                NamedStyle ns = namedStyles != null ? namedStyles.Find(value) : null;
                if (ns != null)
                {
                    SheetCornerStyle = ns;
                    return;
                }

                if (value == null || value.Length == 0)
                {
                    SheetCornerStyle = null;
                    return;
                }

                SheetCornerStyle = new NamedStyle(value);
            }
        }

        /// <summary>
        /// Gets or sets a query style name of ColumnHeader Left cell region of sheet view.
        /// </summary>
        [Category("Appearance")]
        [FpDescription("SheetView.ColumnFooterSheetCornerStyleName")]
        [TypeConverter(typeof(StyleNameConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public string ColumnFooterSheetCornerStyleName
        {
            get
            {
                return cachedCellStyle?.Name;
            }
            set
            {

                // Uses the same lookup order as SheetCornerStyleName: an existing style first,
                // then a reset on empty, then a new NamedStyle.
                NamedStyle ns = namedStyles != null ? namedStyles.Find(value) : null;
                if (ns != null)
                {
                    ColumnFooterSheetCornerStyle = ns;
                    return;
                }

                if (value == null || value.Length == 0)
                {
                    ColumnFooterSheetCornerStyle = null;
                    return;
                }

                ColumnFooterSheetCornerStyle = new NamedStyle(value);
            }
        }
        #endregion

        #region AutoGenerateColumns Data Bind


        /// <summary>
        /// Gets or sets whether the columns are generated automatically for the 
        /// columns in the data source. When true, columns are generated for each 
        /// field in the data source. When false, only the data in AutoGenerated 
        /// columns are displayed.
        /// </summary>
        [FpDescription("SheetView.AutoGenerateColumns")]
        [DefaultValue(true)]
        public bool AutoGenerateColumns
        {
            get
            {
                // Returns false when the data model does not support data sources, so the default
                // of true holds only for models that do.
                ISheetDataModel dataModel = DataModel;
                return (dataModel is IDataSourceSupport && ((IDataSourceSupport)dataModel).AutoGenerateColumns);
            }
            set
            {
                ISheetDataModel dataModel = DataModel;
                if (dataModel is IDataSourceSupport)
                {
                    ((IDataSourceSupport)dataModel).AutoGenerateColumns = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified column is bound to a data source.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <returns><b>True</b> if the specified column is bound to a data source; otherwise, <b>False</b></returns>
        public bool IsColumnBound(int column)
        {
            ISheetDataModel dataModel = DataModel;
            if (dataModel is IDataSourceSupport)
            {
                // The view column is mapped to its model column before the model reports or
                // changes binding.
                int modelColumn = GetModelColumnFromViewColumn(column);
                return ((IDataSourceSupport)dataModel).IsColumnBound(modelColumn);
            }
            return false;
        }

        /// <summary>
        /// Binds the specified column to a data source column.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <param name="columnName">The name for the data column in the data source.</param>
        public void BindDataColumn(int column, string columnName)
        {
            ISheetDataModel dataModel = DataModel;
            if (dataModel is IDataSourceSupport)
            {
                int modelColumn = GetModelColumnFromViewColumn(column);
                ((IDataSourceSupport)dataModel).SetModelDataColumn(modelColumn, columnName);
            }
        }

        /// <summary>
        /// Returns a <b>DataView</b> associated with the worksheet data source.
        /// </summary>
        /// <param name="create"><b>True</b> to create a <b>DataTable</b> and <b>DataView</b>; otherwise, <b>False</b></param>
        /// <returns>A <b>DataView</b> associated with the worksheet data source</returns>
        /// <remarks>
        /// If Create of DataTable is set to true and the DataTable has no data, the DataView is an empty DataView.
        /// </remarks>
        public System.Data.DataView GetDataView(bool create)
        {
            ISheetDataModel dataModel = DataModel;
            if (dataModel is IDataSourceSupport)
            {
                return ((IDataSourceSupport)dataModel).GetDataView(create);
            }
            // Null is returned for a data model without data-source support, whatever the value of
            // create.
            return null;
        }
        #endregion

        #region Unbound Row Support

        /// <summary>
        /// Adds unbound rows to the view.
        /// </summary>
        /// <param name="row">The index of the row where the new row or rows are added.</param>
        /// <param name="count">The number of rows of to add.</param>
        public void AddUnboundRows(int row, int count)
        {
            ISheetDataModel dataModel = DataModel;
            // The row index is passed unmapped here, unlike the other unbound-row calls, which
            // convert view rows to model rows.
            if (dataModel is IUnboundRowSupport)
            {
                ((IUnboundRowSupport)dataModel).AddUnboundRows(row, count);
            }
        }

        /// <summary>
        /// Adds the specified row to a data source.
        /// </summary>
        /// <param name="row">The index of the unbound row.</param>
        /// <param name="autoFillData">True to set the value of a data cell to matching values for the
        /// specified data column; otherwise, false.</param>
        public void AddRowToDataSource(int row, bool autoFillData)
        {
            ISheetDataModel dataModel = DataModel;
            if (dataModel is IUnboundRowSupport)
            {
                // The view row is converted to the model row before the row is pushed to the data
                // source.
                int modelRow = GetModelRowFromViewRow(row);
                ((IUnboundRowSupport)dataModel).AddRowToDataSource(modelRow, autoFillData);
            }
        }

        /// <summary>
        /// Gets the unbound value of the specified cell mapping to the specified data column
        /// </summary>
        /// <param name="row">unbound row index</param>
        /// <param name="column">bound column index</param>
        /// <returns></returns>
        public object GetUnboundValue(int row, int column)
        {
            ISheetDataModel dataModel = DataModel;
            if (dataModel is IUnboundRowSupport)
            {
                int modelRow = GetModelRowFromViewRow(row);
                int modelColumn = GetModelColumnFromViewColumn(column);
                return ((IUnboundRowSupport)dataModel).GetUnboundValue(modelRow, modelColumn);
            }
            // Null is returned both for models without unbound-row support and when the model
            // itself returns null.
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether the row is bound to a data source column.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <returns><b>True</b> if the specified row is bound to a data source column; otherwise, <b>False</b></returns>
        public bool IsRowBound(int row)
        {
            ISheetDataModel dataModel = DataModel;
            if (dataModel is IUnboundRowSupport)
            {
                int modelRow = GetModelRowFromViewRow(row);
                return ((IUnboundRowSupport)dataModel).IsRowBound(modelRow);
            }
            // Returns false for any model without unbound-row support.
            return false;
        }
        #endregion

        #region AutoText Support

        /// <summary>
        /// Gets or sets the number from which the automatic numbering of the row headers will start. 
        /// The value assigned to this property will only be effective if number auto text is set 
        /// for RowHeader.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(1)]
        [FpDescription("SheetView.StartingRowNumber")]
        public int StartingRowNumber
        {
            // The starting number is stored in the field named columnHeaderRows.
            get
            {
                return columnHeaderRows;
            }
            set
            {
                if (columnHeaderRows != value)
                {
                    columnHeaderRows = value;
                    FirePropertyChanged("StartingRowNumber");
                    UpdatePropArray("StartingRowNumber", StartingRowNumber);
                }
            }
        }

        /// <summary>
        /// Gets or sets the number from which the automatic numbering of the column headers 
        /// will start. The value assigned to this property will only be effective if number 
        /// auto text is set for ColumnHeader.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(1)]
        [FpDescription("SheetView.StartingColumnNumber")]
        public int StartingColumnNumber
        {
            get
            {
                // The starting number is stored in the field named rowHeaderColumns.
                return rowHeaderColumns;
            }
            set
            {
                if (rowHeaderColumns != value)
                {
                    rowHeaderColumns = value;
                    FirePropertyChanged("StartingColumnNumber");

                    UpdatePropArray("StartingColumnNumber", StartingColumnNumber);
                }
            }
        }

        #region AutoText Support properties

        /// <summary>
        /// Gets or sets whether the row header displays automatically generated text of blank, letters, 
        /// or numbers and identifies all rows in the sheet.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(HeaderAutoText.Numbers)]
        [FpDescription("SheetView.RowHeaderAutoText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HeaderAutoText RowHeaderAutoText
        {
            get
            {
                return rowHeaderAutoText;
            }
            set
            {
                if (rowHeaderAutoText != value)
                {
                    // Only the three defined HeaderAutoText members are accepted. Any other cast
                    // integer throws InvalidEnumArgumentException before state changes.
                    switch (value)
                    {
                        case HeaderAutoText.Blank:
                        case HeaderAutoText.Letters:
                        case HeaderAutoText.Numbers:
                            break;
                        default:
                            throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(HeaderAutoText));
                    }
                    rowHeaderAutoText = value;
                    FirePropertyChanged("RowHeaderAutoText");
                    UpdatePropArray("RowHeaderAutoText", RowHeaderAutoText);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the column used for to indicate auto text.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(-1)]
        [FpDescription("SheetView.ColumnHeaderAutoTextIndex")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnHeaderAutoTextIndex
        {
            get
            {
                // This is a direct cast, so a column header of another type throws
                // InvalidCastException rather than falling back to -1.
                var ch = (SubWorksheetAdapter)worksheet.ColumnHeader;
                if (ch != null)
                {
                    return ch.AutoTextIndex;
                }

                return -1;
            }
            set
            {
                var ch = (SubWorksheetAdapter)worksheet.ColumnHeader;
                if (ch != null)
                {
                    // During initialization the value is stored without a range check or
                    // notification, because the header row count may not be final yet.
                    if (isInitializing)
                    {
                        ch.AutoTextIndex = value;
                        return;
                    }

                    // The valid range is -1 through RowCount - 1. Out-of-range values are silently
                    // ignored.
                    if ((value >= -1) && (value < columnHeaderModel.RowCount))
                    {
                        ch.AutoTextIndex = value;
                        FirePropertyChanged("ColumnHeaderAutoTextIndex");
                        UpdatePropArray("ColumnHeaderAutoTextIndex", ColumnHeaderAutoTextIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the row used for to indicate auto text.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(-1)]
        [FpDescription("SheetView.RowHeaderAutoTextIndex")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowHeaderAutoTextIndex
        {
            get
            {
                return rowHeaderAutoTextIndex;
            }
            set
            {
                if (rowHeaderModel != null)
                {
                    // During initialization the value is stored without a range check or
                    // notification.
                    if (isInitializing)
                    {
                        rowHeaderAutoTextIndex = value;
                        return;
                    }

                    // The valid range is -1 through ColumnCount - 1 of the row header.
                    // Out-of-range values are ignored, and nothing is stored while rowHeaderModel
                    // is null.
                    if ((value >= -1) && (value < rowHeaderModel.ColumnCount))
                    {
                        rowHeaderAutoTextIndex = value;
                        FirePropertyChanged("RowHeaderAutoTextIndex");
                        UpdatePropArray("RowHeaderAutoTextIndex", RowHeaderAutoTextIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the column header displays automatically generated text of blank, letters, 
        /// or numbers and identifies all columns in the sheet.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(HeaderAutoText.Letters)]
        [FpDescription("SheetView.ColumnHeaderAutoText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HeaderAutoText ColumnHeaderAutoText
        {
            get
            {
                return columnHeaderAutoText;
            }
            set
            {
                if (columnHeaderAutoText != value)
                {
                    switch (value)
                    {
                        case HeaderAutoText.Blank:
                        case HeaderAutoText.Letters:
                        case HeaderAutoText.Numbers:
                            break;
                        default:
                            throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(HeaderAutoText));
                    }
                    columnHeaderAutoText = value;
                    FirePropertyChanged("ColumnHeaderAutoText");
                    UpdatePropArray("ColumnHeaderAutoText", ColumnHeaderAutoText);
                }
            }
        }

        #region Conversion Helper from Num to Letter

        /// <summary>
        /// Converts a 1-based column number into header letters in the same base-26 scheme without
        /// a zero digit. For example, 1 gives "A", 26 gives "Z", 27 gives "AA" and 28 gives "AB".
        /// Zero or a negative index skips the loop and returns an empty string.
        /// </summary>
        internal string GetColumnLetters(int index)
        {
            StringBuilder sb = new StringBuilder();
            while (index > 0)
            {
                // Subtracting one before taking the remainder keeps 26 on "Z" rather than carrying
                // into another letter. For 28, index becomes 27, 27 % 26 = 1 appends 'B', and 27 /
                // 26 leaves 1 for the next pass, which appends 'A'.
                index -= 1;
                // 65 is the character code of 'A', so index % 26 in the range 0..25 maps to
                // 'A'..'Z'.
                sb.Append((char)(65 + (index % 26)));
                index /= 26;
            }
            // Letters are appended from least to most significant, so the builder is reversed in
            // place. For 28 the built "BA" becomes "AB". With an odd length the middle character
            // stays where it is.
            for (int i = 0; i < sb.Length / 2; i++)
            {
                // Swap code letter 
                char a = sb[i];
                sb[i] = sb[sb.Length - i - 1];
                sb[sb.Length - i - 1] = a;
            }
            return sb.ToString();
        }

        #endregion

        #endregion

        #endregion
    }
}
