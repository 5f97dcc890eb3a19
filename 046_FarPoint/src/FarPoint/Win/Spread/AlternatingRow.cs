using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides the style for a specific alternating row or column.
    /// </summary>
    public class AlternatingRow
    {
        private SheetView _sheet;
        private int _index;
        private bool rowHeader;
        private bool columnHeader;
        private bool sheetCorner;
        private bool columnFooter;
        private CellPadding _cellPadding;


        private bool IsSpread5ModelCompatibility
        {
            // A sheet with no RalraNo attached is treated as legacy, so such a row is never a
            // leaf and always uses the style model.
            get { return (_sheet.RalraNo == null) || ((_sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None); }
        }


        private StyleInfo _style = new StyleInfo();

        internal AlternatingRow(SheetView sheet, int index, bool rowHeader, bool columnHeader, bool sheetCorner,bool columnFooter)
        {
            _sheet = sheet;
            _index = index;
            this.rowHeader = rowHeader;
            this.columnHeader = columnHeader;
            this.sheetCorner = sheetCorner;
            this.columnFooter = columnFooter;        
        }

        private bool IsLeaf
        {
            // A leaf is a sheet-area alternating row outside legacy style mode. Only leaves write
            // their BackColor, ForeColor, Border, Font, alignment, Locked and TextIndent straight
            // to the worksheet's AlternatingRows styles; all other writes go through the StyleInfo
            // copy and the sheet style model.
            get { return !(rowHeader || columnHeader || sheetCorner || columnFooter) && !IsSpread5ModelCompatibility; }
        }  


        /// <summary>
        /// Invalidates the alternating row properties.
        /// </summary>
        public void Invalidate()
        {
            // Nothing is raised for an index outside the area's alternating-row range.
            if (!IsValid())
            {
                return;
            }
            if (rowHeader)
            {
                _sheet.RaisePropertyChanged("RowHeaderStyleModel");
                return;
            }
            else if (columnHeader)
            {
                _sheet.RaisePropertyChanged("ColumnHeaderStyleModel");
                return;
            }
            else if (sheetCorner)
            {
                _sheet.RaisePropertyChanged("SheetCornerStyleModel");
                return;
            }
            else if (columnFooter)
            {
                _sheet.RaisePropertyChanged("ColumnFooterStyleModel");
                return;
            }
            else
            {
                // (-1, -1) is passed as the cell coordinates for sheet-area changes, where the
                // change is not tied to one cell.
                _sheet.RaiseCellChanged(-1, -1);
                return;
            }
        }

        /// <summary>
        /// The flags are tested in a fixed order, row header, column header, sheet corner, column
        /// footer, and the first match wins. Invalidate and Parent use the same order, so the three
        /// always pick the same area.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetStyleModel GetStyleModel()
        {
            FarPoint.Win.Spread.Model.ISheetStyleModel styleModel;
            if (rowHeader)
            {
                styleModel = _sheet.RowHeaderStyleModel;
            }
            else if (columnHeader)
            {
                styleModel = _sheet.ColumnHeaderStyleModel;
            }
            else if (sheetCorner)
            {
                styleModel = _sheet.SheetCornerStyleModel;
            }
            else if (columnFooter)
            {
                styleModel = _sheet.ColumnFooterStyleModel;
            }
            else
            {
                styleModel = _sheet.StyleModel;
            }
            return styleModel;
        }

        private bool IsValid()
        {
            FarPoint.Win.Spread.Model.ISheetStyleModel sheetStyle = GetStyleModel();
            // Leaves are counted against the worksheet's AlternatingRows collection, and the rest
            // against the style model's AltRowCount. A null style model gives a count of 0, so
            // every index is invalid.
            int altRowCount = IsLeaf ? _sheet.AsWorksheet().Styles.AlternatingRows.Count : (sheetStyle != null) ? sheetStyle.AltRowCount : 0;

            // Valid means a style model exists and 0 <= _index < count. For example, with a count
            // of 2 only indexes 0 and 1 pass, and -1 and 2 fail.
            if ((sheetStyle != null) && (_index >= 0) && (_index < altRowCount))
            {
                return true;
            }
            return false;
        }

        private void GetStyleInfo()
        {
            FarPoint.Win.Spread.Model.ISheetStyleModel sheetStyle = GetStyleModel();
            // _style is one buffer shared by all properties. It is cleared before each read so
            // values from an earlier read never leak into this one.
            _style.Reset();
            // GetStyleInfo has no validity check of its own. Callers that skip IsValid depend on
            // the style model being present and accepting _index.
            sheetStyle.GetDirectAltRowInfo(_index, _style);
        }

        private void SetStyleInfo()
        {
            FarPoint.Win.Spread.Model.ISheetStyleModel sheetStyle = GetStyleModel();
            // When the buffer is empty and the model has no direct entry at this index, the write
            // is skipped. Clearing something that was never set should not create an empty entry
            // in the model.
            if (_style.IsEmpty && sheetStyle.GetDirectAltRowInfo(_index, null) == null)
            {
                return;
            }

            sheetStyle.SetDirectAltRowInfo(_index, _style);
        }

        #region Public properties

        /// <summary>
        /// Gets the logical index of the alternating row as an integer.
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// Gets the alternating row collection.
        /// </summary>
        [Browsable(false)]
        public AlternatingRows Parent
        {
            // The collection is chosen by the same flag order as GetStyleModel.
            get
            {
                if (rowHeader)
                {
                    return _sheet.RowHeader.AlternatingRows;
                }
                else if (columnHeader)
                {
                    return _sheet.ColumnHeader.AlternatingRows;
                }
                else if (sheetCorner)
                {
                    return _sheet.SheetCorner.AlternatingRows;
                }
                else if (columnFooter)
                {
                    return _sheet.ColumnFooter.AlternatingRows;
                }
                else
                {
                    return _sheet.AlternatingRows;
                }
            }
        }

        /// <summary>
        /// Sets the named style for an AlternatingRow object.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("AlternatingRow.StyleName")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(StyleNameConverter))]
        public string StyleName
        {
            get
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel sheetStyle = GetStyleModel();
                // Names are available only when the area's style model supports named styles.
                // Otherwise the getter returns an empty string and the setter does nothing.
                if (IsValid() && (sheetStyle is FarPoint.Win.Spread.Model.INamedStyleSupport))
                {
                    return ((FarPoint.Win.Spread.Model.INamedStyleSupport)sheetStyle).GetDirectAltRowName(_index);
                }
                return string.Empty;
            }
            set
            {
                FarPoint.Win.Spread.Model.ISheetStyleModel sheetStyle = GetStyleModel();
                if (IsValid() && (sheetStyle is FarPoint.Win.Spread.Model.INamedStyleSupport))
                {
                    ((FarPoint.Win.Spread.Model.INamedStyleSupport)sheetStyle).SetDirectAltRowName(_index, value);
                }
            }
        }

        /// <summary>
        /// Sets or gets the parent style for this AlternatingRow.
        /// </summary>
        [DefaultValue("")]
        [FpDescription("AlternatingRow.ParentStyleName")]
        [TypeConverter(typeof(ParentStyleNameConverter))]
        public string ParentStyleName
        {
            get
            {
                // On an invalid index, the value left in the buffer from the last read is
                // returned.
                if (IsValid()) GetStyleInfo(); 
                return _style.Parent; 
            }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo();
                    _style.Parent = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the input scope for a like-styled cell.
        /// </summary>
        [FpDescription("AlternatingRow.InputScope")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public InputScopeNameValue InputScope
        {
            get { if (IsValid()) GetStyleInfo(); return _style.InputScope; }
            set
            {
                // This setter has no IsValid guard, so it reaches the style model with an
                // unchecked index. NoteIndicatorColor, NoteIndicatorSize, NoteIndicatorPosition,
                // CanFocus, TabStop and the non-leaf TextIndent path behave the same way.
                GetStyleInfo();
                _style.InputScope = value;
                SetStyleInfo();
            }
        }


        /// <summary>
        /// Gets or sets the input method editor (IME) sentence mode for a like-styled cell.
        /// </summary>
        [FpDescription("AlternatingRow.ImeSentenceMode")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public ImeSentenceMode ImeSentenceMode
        {
            get { if (IsValid()) GetStyleInfo(); return _style.ImeSentenceMode; }
            set
            {
                GetStyleInfo();
                _style.ImeSentenceMode = value;
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Gets or sets the Input Method Editor (IME) mode of a like-styled cell.
        /// </summary>
        [FpDescription("AlternatingRow.ImeMode")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public ImeMode ImeMode
        {
            get { if (IsValid()) GetStyleInfo(); return _style.ImeMode; }
            set
            {
                GetStyleInfo();
                _style.ImeMode = value;
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Gets or sets the background color of the specified alternating row or column.
        /// </summary>
        [FpDescription("AlternatingRow.BackColor")]
        public Color BackColor
        {
            get
            {
                if (IsValid()) GetStyleInfo(); 
                return _style.BackColor;
            }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        // An empty Color clears the fill. Any other colour becomes a solid pattern
                        // with that colour as the fill colour, and indexed colour 56 is passed as
                        // the pattern colour.
                        GrapeCity.Spreadsheet.Fill fill = value.IsEmpty ? GrapeCity.Spreadsheet.Fill.Empty : new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56), GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value));
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].Interior.ApplyInterior(fill);

                        // Leaf writes bypass SetStyleInfo, so the change is announced here. The
                        // third argument differs per property: 1 back colour, 2 fore colour, 4
                        // horizontal and 8 vertical alignment, 16 font, 32 border, 512 locked,
                        // 65536 indent.
                        Cell.FireStyleChanged(GetStyleModel(), false, 1, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo();
                    _style.BackColor = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the lock background color. This value is used when OperationMode is ReadOnly or new RowLimit/ColumnLimit is reached.
        /// </summary>
        [FpDescription("AlternatingRow.LockBackColor")]
        public Color LockBackColor
        {
            get { if (IsValid()) GetStyleInfo(); return _style.LockBackColor; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.LockBackColor = value;
                    SetStyleInfo();
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the lock foreground color. This value is used when OperationMode is ReadOnly or new RowLimit/ColumnLimit is reached.
        /// </summary>
        [FpDescription("AlternatingRow.LockForeColor")]
        public Color LockForeColor
        {
            get { if (IsValid()) GetStyleInfo(); return _style.LockForeColor; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.LockForeColor = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the lock font. This value is used when OperationMode is ReadOnly or new RowLimit/ColumnLimit is reached.
        /// </summary>
        [FpDescription("AlternatingRow.LockFont")]
        public Font LockFont
        {
            get { if (IsValid()) GetStyleInfo(); return _style.LockFont; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.LockFont = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the specified alternating row or column.
        /// </summary>
        [FpDescription("AlternatingRow.ForeColor")]
        public Color ForeColor
        {
            get { if (IsValid()) GetStyleInfo(); return _style.ForeColor; }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].Font.Color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                        Cell.FireStyleChanged(GetStyleModel(), false, 2, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo(); 
                    _style.ForeColor = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border of the specified alternating row or column.
        /// </summary>
        [FpDescription("AlternatingRow.Border")]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(BorderConverter))]
        public IBorder Border
        {
            get { if (IsValid()) GetStyleInfo(); return _style.Border; }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        GrapeCity.Spreadsheet.Border converted = DifferentialFormatExtensions.ToBorder(value);
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].Borders.ApplyBorder(converted);

                        Cell.FireStyleChanged(GetStyleModel(), false, 32, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo(); 
                    _style.Border = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the font used to display text in the AlternatingRow.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [FpDescription("AlternatingRow.Font")]
        public Font Font
        {
            get { if (IsValid()) GetStyleInfo(); return _style.Font; }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        // The worksheet font carries its own colour, so the current ForeColor is
                        // folded in; applying the font alone would reset the text colour. A null
                        // font applies an empty font.
                        GrapeCity.Spreadsheet.Font converted = value!=null ? GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(value, GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(ForeColor)) : GrapeCity.Spreadsheet.Font.Empty;
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].Font.ApplyFont(converted);

                        Cell.FireStyleChanged(GetStyleModel(), false, 16, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo(); 
                    _style.Font = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the text in the alternating row.
        /// </summary>
        [FpDescription("AlternatingRow.HorizontalAlignment")]
        public CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                if (IsValid())  GetStyleInfo(); 
                return _style.HorizontalAlignment;
            }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].HorizontalAlignment = AlignmentHelper.ToSCHorizontalAlignment(value);
                        Cell.FireStyleChanged(GetStyleModel(), false, 4, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo(); 
                    _style.HorizontalAlignment = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the text in the alternating row.
        /// </summary>
        [FpDescription("AlternatingRow.VerticalAlignment")]
        public CellVerticalAlignment VerticalAlignment
        {
            get { if (IsValid()) GetStyleInfo(); return _style.VerticalAlignment; }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].VerticalAlignment = AlignmentHelper.ToSCVerticalAlignment(value);
                        Cell.FireStyleChanged(GetStyleModel(), false, 8, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo(); 
                    _style.VerticalAlignment = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the editor used to edit cells in the alternating rows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditor Editor
        {
            get { if (IsValid()) GetStyleInfo(); return _style.Editor; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.Editor = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the renderer to use for cells in the alternating row or column.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRenderer Renderer
        {
            get { if (IsValid()) GetStyleInfo(); return _style.Renderer; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.Renderer = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the formatter used for text in the AlternatingRow.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFormatter Formatter
        {
            get { if (IsValid()) GetStyleInfo(); return _style.Formatter; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.Formatter = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the specified alternating row or column can be edited.
        /// </summary>
        [FpDescription("AlternatingRow.Locked")]
        public bool Locked
        {
            get { if (IsValid()) GetStyleInfo(); return _style.Locked; }
            set
            {
                if (IsValid())
                {
                    if (IsLeaf)
                    {
                        _sheet.AsWorksheet().Styles.AlternatingRows[_index].Locked = value;
                        Cell.FireStyleChanged(GetStyleModel(), false, 512, -1, -1, -1, -1, false);
                        return;
                    }
                    GetStyleInfo(); 
                    _style.Locked = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of cell to use for the alternating row.
        /// </summary>
        [FpDescription("AlternatingRow.CellType")]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(DesignTimeCellTypeConverter))]
        public ICellType CellType
        {
            get { if (IsValid()) GetStyleInfo(); return _style.CellType; }
            set
            {
                if (IsValid())
                {
                    GetStyleInfo(); 
                    _style.CellType = value;
                    SetStyleInfo();
                }
            }
        }

        /// <summary>
        /// Determines whether the specified alternating row is equal to the current alternating row.
        /// </summary>
        /// <param name="o">An object representing an alternating row to test for equality.</param>
        /// <returns>True when the alternating row is equal; otherwise false.</returns>
        public override bool Equals(object o)
        {
            if (o is AlternatingRow)
            {
                AlternatingRow altRow = (AlternatingRow)o;
                // Two wrappers are equal when they point to the same sheet, index and area flags,
                // whether or not they are the same object.
                return ((_sheet == altRow._sheet)
                    && (_index == altRow._index)
                    && (rowHeader == altRow.rowHeader)
                    && (columnHeader == altRow.columnHeader)
                    && (sheetCorner == altRow.sheetCorner)
                    && (columnFooter == altRow.columnFooter));
            }
            return false;
        }

        /// <summary>
        /// Calculates the hash code for the alternating row.
        /// </summary>
        /// <returns>The hash code for the alternating row.</returns>
        public override int GetHashCode()
        {
            // This is object identity, so two wrappers that are equal under Equals can still give
            // different hash codes. Avoid using them as hash keys.
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets the collection of named styles.
        /// </summary>
        internal NamedStyleCollection NamedStyles
        {
            get { return _sheet.NamedStyles; }
        }


        /// <summary>
        /// Gets or sets the color of the note indicator for an AlternatingRow object.
        /// </summary>
        /// <value>A Color.The default is the SystemColors.ActiveCaption.</value>
        [FpDescription("AlternatingRow.NoteIndicatorColor")]
        public Color NoteIndicatorColor
        {
            get { if (IsValid()) GetStyleInfo(); return _style.NoteIndicatorColor; }
            set
            {
                GetStyleInfo();
                _style.NoteIndicatorColor = value;
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Gets or sets the size of the note indicator for an AlternatingRow object.
        /// </summary>
        /// <value>A Size. The default is 6,6.</value>
        [FpDescription("AlternatingRow.NoteIndicatorSize")]
        [TypeConverter(typeof(NoteIndicatorSizeConverter))]
        public Size NoteIndicatorSize
        {
            get { if (IsValid()) GetStyleInfo(); return _style.NoteIndicatorSize; }
            set
            {
                // Each dimension must be within 0..9999999 inclusive. For example, (6, 6) passes,
                // while (-1, 6) or (10000000, 0) throws before anything is changed.
                if (value.Width < 0 || value.Width > 9999999 || value.Height < 0 || value.Height > 9999999)
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.NoteIndicatorSize.InvalidHeightAndWidth"));
                GetStyleInfo();
                _style.NoteIndicatorSize = value;
                SetStyleInfo();

            }
        }

        /// <summary>
        /// Gets or sets the size of the note indicator for an AlternatingRow object.
        /// </summary>
        /// <value>A NoteIndicatorPosition. The default is NoteIndicatorPosition.TopRight.</value>
        [FpDescription("AlternatingRow.NoteIndicatorPosition")]
        public NoteIndicatorPosition NoteIndicatorPosition
        {
            get { if (IsValid()) GetStyleInfo(); return _style.NoteIndicatorPosition; }
            set
            {
                GetStyleInfo();
                _style.NoteIndicatorPosition = value;
                SetStyleInfo();
                // Changing the indicator position only repaints the notes container's parent when
                // that container has at least one object; otherwise the call does nothing.
                UpadateNotesContainer();
            }
        }
        private void UpadateNotesContainer()
        {
            if (_sheet != null && _sheet.NotesContainer != null && _sheet.NotesContainer.ContainedObjects != null && _sheet.NotesContainer.ContainedObjects.Count > 0 && _sheet.NotesContainer.Parent != null)
            {
                _sheet.NotesContainer.Parent.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the text indent.
        /// </summary>
        /// <value>An Integer, which indicates the text indent. The default is 0.</value>
        [FpDescription("AlternatingRow.TextIndent")]
        public int TextIndent
        {
            get { if (IsValid()) GetStyleInfo(); return _style.TextIndent; }
            set
            {
                // A negative indent throws before any store is touched, for leaves and non-leaves
                // alike.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                // Unlike the other leaf paths, this branch is not guarded by IsValid, so the
                // worksheet collection is indexed with _index unchecked.
                if (IsLeaf)
                {
                    _sheet.AsWorksheet().Styles.AlternatingRows[_index].IndentLevel = value;
                    Cell.FireStyleChanged(GetStyleModel(), false, 65536, -1, -1, -1, -1, false);
                    return;
                }

                GetStyleInfo();
                _style.TextIndent = value;
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Gets the cell padding for an AlternatingRow object.
        /// </summary>
        /// <value>A CellPadding.</value>
        [FpDescription("AlternatingRow.CellPadding")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        public CellPadding CellPadding
        {
            get
            {
                if (IsValid())
                    GetStyleInfo();

                // One CellPadding instance is created lazily and reused across reads. Its handler
                // is attached once, so edits made on the returned object write back through
                // UpdateStyleInfo.
                if (_cellPadding == null)
                {
                    _cellPadding = new CellPadding();
                    _cellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnCellPaddingPropertyChanged);
                }

                // The stored padding is copied into the cached instance on every read. After a
                // change in the model, the same object therefore shows the new values.
                _cellPadding.CopyFrom(_style.CellPadding, true);

                return _cellPadding;
            }
            set
            {
                // Assigning the instance already held does nothing, so no second handler is
                // attached. Detaching the old handler first stops a replaced object from still
                // writing to this row.
                if (_cellPadding != value)
                {
                    if (_cellPadding != null)
                    {
                        _cellPadding.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnCellPaddingPropertyChanged);
                    }

                    // A null assignment is replaced by a new default CellPadding, so _cellPadding
                    // is never null after a set.
                    _cellPadding = value ?? new CellPadding();

                    _cellPadding.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnCellPaddingPropertyChanged);

                    UpdateStyleInfo();
                }
            }
        }
        /// <summary>
        /// Handles the <see cref="CellPadding.PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnCellPaddingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateStyleInfo();
        }

        private void UpdateStyleInfo()
        {
            if (IsValid())
            {
                GetStyleInfo();
                // The cached padding is copied into the buffer, not stored by reference, so later
                // edits to it reach the model only through its PropertyChanged event.
                _style.CellPadding.CopyFrom(_cellPadding, true);
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this cell can receive notification of mouse events.
        /// </summary>
        /// <value>
        /// <c>true</c> if this cell can receive focus; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        [FpDescription("AlternatingRow.CanFocus")]
        public bool CanFocus
        {
            get { if (IsValid()) GetStyleInfo(); return _style.CanFocus; }
            set
            {
                GetStyleInfo();
                _style.CanFocus = value;
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this cell can receive focus via tab key.
        /// </summary>
        /// <value>
        /// <c>true</c> if this cell can receive focus via tab key; otherwise, <c>false</c>.
        /// </value>
        [FpDescription("AlternatingRow.TabStop")]
        public bool TabStop
        {
            get { if (IsValid()) GetStyleInfo(); return _style.TabStop; }
            set
            {
                GetStyleInfo();
                _style.TabStop = value;
                SetStyleInfo();
            }
        }

        #endregion

        #region Serialization

        private bool ShouldSerializeNoteIndicatorColor()
        {
            // A row with a named style saves only the name. The values themselves come from that
            // named style, so none of them is written out separately.
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
        }

        private bool ShouldSerializeNoteIndicatorSize()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
        }

        private bool ShouldSerializeTextIndent()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.TextIndent);
        }

        private bool ShouldSerializeNoteIndicatorPosition()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
        }

        private bool ShouldSerializeCellPadding()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.CellPadding);
        }

        private bool ShouldSerializeCanFocus()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.CanFocus);
        }

        private bool ShouldSerializeTabStop()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.TabStop);
        }


        /// <summary>
        /// Resets the color of the note indicator to the default color.
        /// </summary>
        public void ResetNoteIndicatorColor()
        {
            GetStyleInfo();
            _style.ResetNoteIndicatorColor();
            SetStyleInfo();
        }

        /// <summary>
        /// Resets the size of the note indicator to the default size.
        /// </summary>
        public void ResetNoteIndicatorSize()
        {
            GetStyleInfo();
            _style.ResetNoteIndicatorSize();
            SetStyleInfo();
        }

        /// <summary>
        /// Resets the text indent to the default value.
        /// </summary>
        public void ResetTextIndent()
        {
            GetStyleInfo();
            _style.ResetTextIndent();
            SetStyleInfo();
        }

        /// <summary>
        /// Resets the position of the note indicator to the default value.
        /// </summary>
        public void ResetNoteIndicatorPosition()
        {
            GetStyleInfo();
            _style.ResetNoteIndicatorPosition();
            SetStyleInfo();
            UpadateNotesContainer();
        }

        /// <summary>
        /// Resets this cell to receive focus get default value.
        /// </summary>
        public void ResetCanFocus()
        {
            GetStyleInfo();
            _style.ResetCanFocus();
            SetStyleInfo();
        }

        /// <summary>
        /// Resets this cell to receive focus via tab key to default value.
        /// </summary>
        public void ResetTabStop()
        {
            GetStyleInfo();
            _style.ResetTabStop();
            SetStyleInfo();
        }

        private bool ShouldSerializeImeMode()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.ImeMode);
        }
        private bool ShouldSerializeImeSentenceMode()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
        }

        private bool ShouldSerializeInputScope()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.InputScope);
        }

        private bool ShouldSerializeBackColor()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }

            SheetSkin skin = _sheet.ActiveSkin;
            GetStyleInfo();

            // The sheet's own first two alternating rows take their back colours from the active
            // skin, index 0 from EvenRowBackColor and index 1 from OddRowBackColor, so they are
            // saved only when they differ from the skin. Header, corner and footer rows, indexes 2
            // and up, and sheets using the default skin or no skin fall back to the set-flag test.
            if (this.Parent.Parent == _sheet && this.Index < 2 && skin != null && !skin.Equals(DefaultSkins.Default))
            {
                if (this.Index == 0)
                {
                    return (_style.BackColor.Equals(skin.EvenRowBackColor) == false);
                }
                else
                {
                    return (_style.BackColor.Equals(skin.OddRowBackColor) == false);
                }
            }
            else
            {
                return _style.IsPropertySet(SheetStyleProperty.BackColor);
            }
        }

        private bool ShouldSerializeLockBackColor()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.LockBackColor);
        }

        private bool ShouldSerializeLockForeColor()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.LockForeColor);
        }

        private bool ShouldSerializeLockFont()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.LockFont);
        }

        private bool ShouldSerializeForeColor()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.ForeColor);
        }

        private bool ShouldSerializeBorder()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.Border);
        }

        private bool ShouldSerializeFont()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.Font);
        }

        private bool ShouldSerializeHorizontalAlignment()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
        }

        private bool ShouldSerializeVerticalAlignment()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.VerticalAlignment);
        }

        private bool ShouldSerializeLocked()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.Locked);
        }

        private bool ShouldSerializeCellType()
        {
            if (StyleName != string.Empty)
            { //If have named style return false
                return false;
            }
            GetStyleInfo();
            return _style.IsPropertySet(SheetStyleProperty.CellType);
        }
        
        /// <summary>
        /// Resets the background color to the default value.
        /// </summary>
        public void ResetBackColor()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetBackColor();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the back color for locking to the default value.
        /// </summary>
        public void ResetLockBackColor()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetLockBackColor();
                SetStyleInfo();
            }
        }

        /// <summary>
        ///  Resets the fore color for locking to the default value.
        /// </summary>
        public void ResetLockForeColor()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetLockForeColor();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the lock font to the default value.
        /// </summary>
        public void ResetLockFont()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetLockFont();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the foreground color to the default value.
        /// </summary>
        public void ResetForeColor()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetForeColor();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the border style to the default value.
        /// </summary>
        public void ResetBorder()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetBorder();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the font to the default value.
        /// </summary>
        public void ResetFont()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetFont();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the horizontal alignment to the default value.
        /// </summary>
        public void ResetHorizontalAlignment()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetHorizontalAlignment();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the vertical alignment to the default value.
        /// </summary>
        public void ResetVerticalAlignment()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetVerticalAlignment();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the locked value to the default value.
        /// </summary>
        public void ResetLocked()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetLocked();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the cell type to the default value.
        /// </summary>
        public void ResetCellType()
        {
            if (IsValid())
            {
                GetStyleInfo(); 
                _style.ResetCellType();
                SetStyleInfo();
            }
        }

        /// <summary>
        /// Resets the cell padding to the default value.
        /// </summary>
        public void ResetCellPadding()
        {
            // This reset has no IsValid guard, unlike the other reset methods below.
            GetStyleInfo();
            _style.ResetCellPadding();
            SetStyleInfo();
        }

        #endregion

    }
}
