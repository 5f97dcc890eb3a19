/*
 * Gives one alternating-row style slot a property-grid face. The slot is in the sheet's data area,
 * row header, column header, sheet corner or column footer, as chosen by the flags given at
 * construction. The slot holds no values of its own between calls: each getter refills the shared
 * _altRowStyle buffer from the current style model through LoadStyle, and each setter loads,
 * changes one property and writes the whole buffer back through SaveStyle. For data-area slots on
 * a sheet whose RalraNo is set without the Style legacy flag, several setters write to the
 * worksheet's AlternatingRows styles instead and then raise a style-change notification. IsValid
 * guards most reads and writes by checking the index against the current alternating-row count.
 * The ShouldSerialize and Reset methods follow the designer naming pattern and serialize nothing
 * while a named style is assigned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
	public class AlternatingRow
	{
		/// <summary>
		/// Owning sheet; every lookup of the style model, the worksheet styles, the Parent
		/// collection and the notes container goes through it on each call, so nothing from it is
		/// cached here.
		/// </summary>
		SheetView	_sheet;
		/// <summary>
		/// Zero-based slot position. It is not checked at construction; IsValid is what keeps reads
		/// and writes in range.
		/// </summary>
		int			_index;
		/// <summary>
		/// Area flags, always tested in the order row header, column header, sheet corner, column
		/// footer. The first true one picks the area, and all false means the data area. Equals
		/// compares all four.
		/// </summary>
		bool		_rowHeader;
		bool		_columnHeader;
		bool		_sheetCorner;
		bool		_columnFooter;
		/// <summary>
		/// CellPadding object handed out by the CellPadding getter. It stays subscribed to
		/// PropertyChanged, so edits made on the returned object are written back to the slot.
		/// </summary>
		CellPadding	_cellPaddingUser;
		/// <summary>
		/// Scratch buffer reused by every property. Its contents match the slot only right after
		/// LoadStyle, so any read must follow a load.
		/// </summary>
		StyleInfo	_altRowStyle = new StyleInfo();

		/// <summary>
		/// True when the sheet has no RalraNo, or when RalraNo's LegacyBehaviors include the Style
		/// bit.
		/// </summary>
		bool IsLegacyStyle{get{return (_sheet.RalraNo==null || (_sheet.RalraNo.LegacyBehaviors & LegacyBehaviors.Style)!=0);}}

		/// <summary>
		/// Internal: the owning collection decides the area. If several flags are true, the first
		/// in the order row header, column header, sheet corner, column footer wins everywhere.
		/// </summary>
		internal AlternatingRow(SheetView sheet, int index, bool rowHeader, bool columnHeader, bool sheetCorner, bool columnFooter)
		{
			_sheet = sheet;

			_index = index;

			_rowHeader = rowHeader;
			_columnHeader = columnHeader;
			_sheetCorner = sheetCorner;
			_columnFooter = columnFooter;
		}

		/// <summary>
		/// Only a data-area slot on a non-legacy sheet uses worksheet styles. For example, a
		/// row-header slot gives false whatever RalraNo holds.
		/// </summary>
		bool UsesWorksheetStyles{get{return !(_rowHeader || _columnFooter || _columnHeader || _sheetCorner || IsLegacyStyle);}}

		/// <summary>
		/// Raises a property change named after the area's style model, or RaiseCellChanged with -1
		/// for both arguments for the data area. Does nothing when the index is out of range.
		/// </summary>
		public void Invalidate()
		{
			if(IsValid()){
				if(_rowHeader){
					_sheet.RaisePropertyChanged("RowHeaderStyleModel");
				}else if(_columnHeader){
					_sheet.RaisePropertyChanged("ColumnHeaderStyleModel");
				}else if(_sheetCorner){
					_sheet.RaisePropertyChanged("SheetCornerStyleModel");
				}else if(_columnFooter){
					_sheet.RaisePropertyChanged("ColumnFooterStyleModel");
				}else{
					_sheet.RaiseCellChanged(-1,-1);
				}
			}
		}

		/// <summary>
		/// Read from the sheet on every call, so a style model replaced on the sheet is used from
		/// the next access on.
		/// </summary>
		private FarPoint.Win.Spread.Model.ISheetStyleModel GetStyleModel()
		{
			FarPoint.Win.Spread.Model.ISheetStyleModel styleModel;
			if(_rowHeader){
				styleModel = _sheet.RowHeaderStyleModel;
			}else if(_columnHeader){
				styleModel = _sheet.ColumnHeaderStyleModel;
			}else if(_sheetCorner){
				styleModel = _sheet.SheetCornerStyleModel;
			}else if(_columnFooter){
				styleModel = _sheet.ColumnFooterStyleModel;
			}else{
				styleModel = _sheet.StyleModel;
			}

			return styleModel;
		}

		/// <summary>
		/// In worksheet mode the count comes from the worksheet's AlternatingRows; otherwise it
		/// comes from the model's AltRowCount. A null model still fails the test. Example: a count
		/// of 2 accepts indices 0 and 1 and rejects 2 and -1.
		/// </summary>
		bool IsValid()
		{
			FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();

			int altRowCount = UsesWorksheetStyles ? _sheet.AsWorksheet().Styles.AlternatingRows.Count : ((styleModel == null) ? 0 : styleModel.AltRowCount);
			if (styleModel != null && 0 <= _index && _index < altRowCount)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reset comes first so that properties set directly on a previously loaded slot don't leak
		/// into this one. GetDirectAltRowInfo then fills only the slot's direct values. There is no
		/// IsValid check here.
		/// </summary>
		void LoadStyle()
		{
			FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();

			_altRowStyle.Reset();

			styleModel.GetDirectAltRowInfo(_index, _altRowStyle);
		}

		/// <summary>
		/// Skips the write when the buffer is empty and the slot has no direct info yet, so
		/// resetting or clearing an unset slot does not create an entry. Otherwise the whole buffer
		/// replaces the slot's direct info.
		/// </summary>
		void SaveStyle()
		{
			FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();

			if (_altRowStyle.IsEmpty && styleModel.GetDirectAltRowInfo(_index, null) == null)
			{
				return;
			}

			styleModel.SetDirectAltRowInfo(_index, _altRowStyle);
		}

		[
		Browsable(false)
		]
		public int Index
		{
			get{return _index;}
		}

		[
		Browsable(false)
		]
		public AlternatingRows Parent
		{
			// Returns the AlternatingRows collection of the same area, using the same flag order
			// as GetStyleModel.
			get {
				if (_rowHeader) {
					return _sheet.RowHeader.AlternatingRows;
				} else if(_columnHeader) {
					return _sheet.ColumnHeader.AlternatingRows;
				} else if (_sheetCorner) {
					return _sheet.SheetCorner.AlternatingRows;
				} else if (_columnFooter) {
					return _sheet.ColumnFooter.AlternatingRows;
				}

				return _sheet.AlternatingRows;
			}
		}

		[
		DefaultValue(""),
		FpDescription("AlternatingRow.StyleName"),
		RefreshProperties(RefreshProperties.All),
		TypeConverter(typeof(StyleNameConverter))
		]
		public string StyleName
		{
			// Names are held only by models that implement INamedStyleSupport; any other model, or
			// an out-of-range index, yields an empty string. The ShouldSerialize methods rely on
			// this value.
			get
			{
				FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();

				if (IsValid() && styleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
				{
					return ((FarPoint.Win.Spread.Model.INamedStyleSupport)styleModel).GetDirectAltRowName(_index);
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				// Silently ignored when the index is out of range or the model cannot hold names.
				FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = GetStyleModel();

				if (IsValid() && styleModel is FarPoint.Win.Spread.Model.INamedStyleSupport)
				{
					((FarPoint.Win.Spread.Model.INamedStyleSupport)styleModel).SetDirectAltRowName(_index, value);
				}
			}
		}

		[
		DefaultValue(""),
		FpDescription("AlternatingRow.ParentStyleName"),
		TypeConverter(typeof(ParentStyleNameConverter))
		]
		public string ParentStyleName
		{
			// Like the other getters, when IsValid fails this returns whatever the buffer kept
			// from the last LoadStyle, or a fresh StyleInfo's value if none ran.
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Parent;
			}
			// Load, change, save: SaveStyle writes the whole buffer, so skipping the load would
			// write stale values from an earlier slot or call over the other direct properties.
			set
			{
				if (IsValid())
				{
					LoadStyle();
					_altRowStyle.Parent = value;
					SaveStyle();
				}
			}
		}

		[FpDescription("AlternatingRow.InputScope")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public InputScopeNameValue InputScope
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.InputScope;
			}
			set
			{
				LoadStyle();

				_altRowStyle.InputScope = value;

				SaveStyle();
			}
		}

		[FpDescription("AlternatingRow.ImeSentenceMode")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public ImeSentenceMode ImeSentenceMode
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.ImeSentenceMode;
			}
			set
			{
				LoadStyle();

				_altRowStyle.ImeSentenceMode = value;

				SaveStyle();
			}
		}

		[FpDescription("AlternatingRow.ImeMode")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public System.Windows.Forms.ImeMode ImeMode
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.ImeMode;
			}
			set
			{
				LoadStyle();

				_altRowStyle.ImeMode = value;

				SaveStyle();
			}
		}

		[
		FpDescription("AlternatingRow.BackColor")
		]
		public System.Drawing.Color BackColor
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.BackColor;
			}
			set
			{
				// Out-of-range indices are ignored; the value is written nowhere.
				if (IsValid())
				{
					// Worksheet path: the colour goes only to the worksheet style, then a
					// notification is raised through the style model. The return skips the
					// style-model round trip below.
					if(UsesWorksheetStyles){
						// An empty Color clears the fill with Fill.Empty; any other colour becomes
						// a solid fill built from value.
						GrapeCity.Spreadsheet.Fill background = value.IsEmpty ? GrapeCity.Spreadsheet.Fill.Empty
							: new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0d), value.ToColorData());

						_sheet.AsWorksheet().Styles.AlternatingRows[_index].Interior.ApplyInterior(background);

						Cell.NotifyStyleChanged(GetStyleModel(), false, 1, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.BackColor = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.LockBackColor")
		]
		public System.Drawing.Color LockBackColor
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.LockBackColor;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.LockBackColor = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.LockForeColor")
		]
		public System.Drawing.Color LockForeColor
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.LockForeColor;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.LockForeColor = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.LockFont")
		]
		public System.Drawing.Font LockFont
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.LockFont;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.LockFont = value;

					SaveStyle();
				}
			}
		}


		[
		FpDescription("AlternatingRow.ForeColor")
		]
		public System.Drawing.Color ForeColor
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.ForeColor;
			}
			set
			{
				if (IsValid())
				{
					// Worksheet path sets only the font colour of the worksheet style, leaving the
					// rest of its font alone.
					if(UsesWorksheetStyles){
						_sheet.AsWorksheet().Styles.AlternatingRows[_index].Font.Color = (value).ToColorData();

						Cell.NotifyStyleChanged(GetStyleModel(), false, 2, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.ForeColor = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.Border"),
		RefreshProperties(RefreshProperties.All),
		NotifyParentProperty(true),
		TypeConverter(typeof(FarPoint.Win.BorderConverter))
		]
		public IBorder Border
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Border;
			}
			set
			{
				if (IsValid())
				{
					if(UsesWorksheetStyles){
						// The IBorder is converted to a worksheet border before being applied to
						// the slot.
						GrapeCity.Spreadsheet.Border scBorder = DifferentialFormatExtensions.ToBorder(value);
						_sheet.AsWorksheet().Styles.AlternatingRows[_index].Borders.ApplyBorder(scBorder);

						Cell.NotifyStyleChanged(GetStyleModel(), false, 32, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.Border = value;

					SaveStyle();
				}
			}
		}

		[
		RefreshProperties(RefreshProperties.All),
		FpDescription("AlternatingRow.Font")
		]
		public System.Drawing.Font Font
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Font;
			}
			set
			{
				if (IsValid())
				{
					// A null font clears the worksheet font. Otherwise the colour comes from
					// this.ForeColor, which reads the style model's direct info, not the worksheet
					// style.
					if(UsesWorksheetStyles){
						// SC Font characteristics do not match .NET Font (underline/strikeout, family, etc.), but are a subset so the whole font is applied here.
						GrapeCity.Spreadsheet.Font scFont = (value == null) ? GrapeCity.Spreadsheet.Font.Empty : value.ToSCFont(this.ForeColor.ToColorData());

						_sheet.AsWorksheet().Styles.AlternatingRows[_index].Font.ApplyFont(scFont);

						Cell.NotifyStyleChanged(GetStyleModel(), false, 16, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.Font = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.HorizontalAlignment")
		]
		public CellHorizontalAlignment HorizontalAlignment
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.HorizontalAlignment;
			}
			set
			{
				if (IsValid())
				{
					if(UsesWorksheetStyles){
						// The alignment enum is converted by DifferentialFormatExtensions before
						// being stored on the worksheet style.
						_sheet.AsWorksheet().Styles.AlternatingRows[_index].HorizontalAlignment = DifferentialFormatExtensions.ToHorizontalAlignment(value);

						Cell.NotifyStyleChanged(GetStyleModel(), false, 4, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.HorizontalAlignment = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.VerticalAlignment")
		]
		public CellVerticalAlignment VerticalAlignment
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.VerticalAlignment;
			}
			set
			{
				if (IsValid())
				{
					if(UsesWorksheetStyles){
						// Same pattern as HorizontalAlignment, with its own conversion and
						// notification.
						_sheet.AsWorksheet().Styles.AlternatingRows[_index].VerticalAlignment = DifferentialFormatExtensions.ToVerticalAlignment(value);

						Cell.NotifyStyleChanged(GetStyleModel(), false, 8, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.VerticalAlignment = value;

					SaveStyle();
				}
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public FarPoint.Win.Spread.CellType.IEditor Editor
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Editor;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.Editor = value;

					SaveStyle();
				}
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public FarPoint.Win.Spread.CellType.IRenderer Renderer
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Renderer;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.Renderer = value;

					SaveStyle();
				}
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public FarPoint.Win.Spread.CellType.IFormatter Formatter
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Formatter;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.Formatter = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.Locked")
		]
		public bool Locked
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.Locked;
			}
			set
			{
				if (IsValid())
				{
					if(UsesWorksheetStyles){
						// The Boolean is stored as is on the worksheet style, then the change is
						// notified like the other worksheet writes.
						_sheet.AsWorksheet().Styles.AlternatingRows[_index].Locked = value;

						Cell.NotifyStyleChanged(GetStyleModel(), false, 512, -1, -1, -1, -1, false);

						return;
					}

					LoadStyle();

					_altRowStyle.Locked = value;

					SaveStyle();
				}
			}
		}

		[
		FpDescription("AlternatingRow.CellType"),
		RefreshProperties(RefreshProperties.All),
		NotifyParentProperty(true),
		TypeConverter(typeof(FarPoint.Win.Spread.CellType.DesignTimeCellTypeConverter))
		]
		public FarPoint.Win.Spread.CellType.ICellType CellType
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.CellType;
			}
			set
			{
				if (IsValid())
				{
					LoadStyle();

					_altRowStyle.CellType = value;

					SaveStyle();
				}
			}
		}

		/// <summary>
		/// Determines whether two AlternatingRow objects refer to the same AlternatingRow.
		/// </summary>
		/// <param name="o">The AlternatingRow to test.</param>
		/// <returns>true if the specified object is an AlternatingRow that refers to the same 
		/// AlternatingRow that this AlternatingRow refers to; otherwise false. 
		/// </returns>
		public override bool Equals(object o)
		{
			// Identity, not content: two handles are equal when they point at the same sheet
			// instance, index and area, whatever styles they hold.
			AlternatingRow altRow = o as AlternatingRow;
					
			return (altRow != null)
				&& (_sheet == altRow._sheet)
				&& (this._index == altRow._index)
				&& (this._rowHeader == altRow._rowHeader)
				&& (this._columnHeader == altRow._columnHeader)
				&& (this._sheetCorner == altRow._sheetCorner)
				&& (this._columnFooter == altRow._columnFooter);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Passes through the sheet's collection; StyleName and ParentStyleName values are looked
		/// up among these names by their converters.
		/// </summary>
		internal NamedStyleCollection NamedStyles
		{
			get
			{
				return _sheet.NamedStyles;
			}
		}

		[
		FpDescription("AlternatingRow.NoteIndicatorColor")
		]
		public System.Drawing.Color NoteIndicatorColor
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.NoteIndicatorColor;
			}
			set
			{
				LoadStyle();

				_altRowStyle.NoteIndicatorColor = value;

				SaveStyle();
			}
		}

        [
        FpDescription("AlternatingRow.NoteIndicatorSize"),
		TypeConverter(
			typeof(NoteIndicatorSizeConverter))
	    ]
		public System.Drawing.Size NoteIndicatorSize
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.NoteIndicatorSize;
			}
			set
			{
				// Each dimension must lie in 0 to 9999999 inclusive. For example, (10, -1) throws
				// before anything is loaded or saved.
				System.Drawing.Size size = value;
				if (size.Width < 0 || size.Width > 9999999 
					|| size.Height < 0 || size.Height > 9999999)
				{
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.NoteIndicatorSize.InvalidHeightAndWidth"));
				}

				LoadStyle();

				_altRowStyle.NoteIndicatorSize = value;

				SaveStyle();
			}
		}

		[
		FpDescription("AlternatingRow.NoteIndicatorPosition")
		]
		public NoteIndicatorPosition NoteIndicatorPosition
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}

				return _altRowStyle.NoteIndicatorPosition;
			}
			set
			{
				LoadStyle();

				_altRowStyle.NoteIndicatorPosition = value;

				SaveStyle();

				// Note indicators are drawn by the notes container, so it is repainted after the
				// new position is saved.
				InvalidateNotes();
			}
		}

		/// <summary>
		/// Repaints the notes container's parent only when every link in the chain is non-null and
		/// at least one note object is contained; otherwise it does nothing.
		/// </summary>
		void InvalidateNotes()
		{
			if(_sheet != null && _sheet.NotesContainer != null
				&& _sheet.NotesContainer.ContainedObjects!=null
				&& _sheet.NotesContainer.ContainedObjects.Count>0
				&& _sheet.NotesContainer.Parent!=null){
				_sheet.NotesContainer.Parent.Invalidate();
			}
		}
		
		[
		FpDescription("AlternatingRow.TextIndent")
		]
		public int TextIndent
		{
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}
				return _altRowStyle.TextIndent;
			}
			set
			{
				// Checked before either path, so a negative indent never reaches the worksheet or
				// the model.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}

				// Worksheet path stores the value as the style's IndentLevel.
				if (UsesWorksheetStyles)
				{
					_sheet.AsWorksheet().Styles.AlternatingRows[_index].IndentLevel = value;

					Cell.NotifyStyleChanged(GetStyleModel(), false, 65536, -1, -1, -1, -1, false);
					return;
				}

				LoadStyle();

				_altRowStyle.TextIndent = value;

				SaveStyle();
			}
		}

		[FpDescription("AlternatingRow.CellPadding"),
		NotifyParentProperty(true),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public CellPadding CellPadding
		{
			// Always returns the same cached object, refreshed from the loaded buffer. Because the
			// object is subscribed through OnCellPaddingChanged, changing its fields writes them
			// back through ApplyCellPadding.
			get
			{
				if (IsValid())
				{
					LoadStyle();
				}
                
				if(_cellPaddingUser == null){
					_cellPaddingUser = new CellPadding();
					_cellPaddingUser.PropertyChanged += new PropertyChangedEventHandler(OnCellPaddingChanged);
				}
				_cellPaddingUser.CopyFrom(_altRowStyle.CellPadding, true);
				return _cellPaddingUser;
			}
			set
			{
				if(_cellPaddingUser != value){ // Addresses exchanges and "shared" CellPaddings shared across multiples
					if(_cellPaddingUser!=null){
						_cellPaddingUser.PropertyChanged -= new PropertyChangedEventHandler(OnCellPaddingChanged);
					}
					// A null value is replaced by a new CellPadding, so the field is never null
					// after a set. The new object is then subscribed and applied at once.
					_cellPaddingUser = value ?? new CellPadding();
					_cellPaddingUser.PropertyChanged += new PropertyChangedEventHandler(OnCellPaddingChanged);
					ApplyCellPadding();
				}
			}
		}

		void OnCellPaddingChanged(object obj, PropertyChangedEventArgs e)
		{
			ApplyCellPadding();
		}

		/// <summary>
		/// Copies the user object's values into the freshly loaded buffer and saves. When the index
		/// is out of range, nothing is written.
		/// </summary>
		void ApplyCellPadding()
		{
			if(IsValid()){
				LoadStyle();
				_altRowStyle.CellPadding.CopyFrom(_cellPaddingUser, true);
				SaveStyle();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a row, column, sheet corner, or other unspecified spreadsheet element is available to take the focus.
		/// </summary>
		/// <returns>true if the spreadsheet element can receive the focus; otherwise, false. The default value is true.</returns>
		/// <filterpriority>1</filterpriority>
		[FpDescription("AlternatingRow.CanFocus"),
		Browsable(false)]
		public bool CanFocus {
			get{
				if(IsValid()){
					LoadStyle();
				}
				return _altRowStyle.CanFocus;
			}
			set{
				// Round trip like the other setters; SaveStyle's empty-buffer rule still applies.
				LoadStyle();
				_altRowStyle.CanFocus = value;
				SaveStyle();
			}
		}
		/// <summary>
		/// Gets or sets a whether the tab stop is on.
		/// </summary>
		[FpDescription("AlternatingRow.TabStop")]
		public bool TabStop {
			get {
				if (IsValid()) {
					LoadStyle();
				}
				return _altRowStyle.TabStop;
			}
			set{
				LoadStyle();
				_altRowStyle.TabStop=value;
				SaveStyle();
			}
		}

		#region Serialization

		/// <summary>
		/// Returns false while a style name is assigned, so only the name is serialized. Otherwise
		/// it returns true only for a value set directly on this slot, not one inherited.
		/// </summary>
		private bool ShouldSerializeNoteIndicatorColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
		}

		private bool ShouldSerializeNoteIndicatorSize()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
		}

		private bool ShouldSerializeTextIndent()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.TextIndent);
		}

		private bool ShouldSerializeNoteIndicatorPosition()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
		}

		private bool ShouldSerializeCellPadding()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.CellPadding);
		}

		private bool ShouldSerializeCanFocus()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.CanFocus);
		}

		private bool ShouldSerializeTabStop()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}
			LoadStyle();
			return _altRowStyle.IsPropertySet(SheetStyleProperty.TabStop);
		}

		/// <summary>
		/// Load, clear one direct property, save. If the buffer ends up empty, SaveStyle still
		/// writes it as long as the slot had direct info, which clears the stored value.
		/// </summary>
		public void ResetNoteIndicatorColor()
		{
			LoadStyle();

			_altRowStyle.ResetNoteIndicatorColor();

			SaveStyle();
		}

		public void ResetNoteIndicatorSize()
		{
			LoadStyle();

			_altRowStyle.ResetNoteIndicatorSize();

			SaveStyle();
		}

		public void ResetTextIndent()
		{
			LoadStyle();

			_altRowStyle.ResetTextIndent();

			SaveStyle();
		}

		public void ResetNoteIndicatorPosition()
		{
			LoadStyle();

			_altRowStyle.ResetNoteIndicatorPosition();

			SaveStyle();

			// Repaints notes after the position is cleared, matching the NoteIndicatorPosition
			// setter.
			InvalidateNotes();
		}

		public void ResetCanFocus()
		{
			LoadStyle();

			_altRowStyle.ResetCanFocus();

			SaveStyle();
		}

		public void ResetTabStop()
		{
			LoadStyle();

			_altRowStyle.ResetTabStop();

			SaveStyle();
		}

		private bool ShouldSerializeImeMode()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.ImeMode);
		}

		private bool ShouldSerializeImeSentenceMode()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
		}

		private bool ShouldSerializeInputScope()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.InputScope);
		}

		/// <summary>
		/// With a non-default active skin, the first two slots of a collection whose Parent is this
		/// sheet are compared with the skin's row colours, not with whether the value is set.
		/// Example: index 1 with BackColor equal to skin.OddRowBackColor gives false. Index 0 is
		/// checked against EvenRowBackColor.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			// this is for serializing default skin colors On-Demand
			SheetSkin skin = _sheet.ActiveSkin;
			LoadStyle();
			if(this.Parent.Parent == _sheet && this.Index < 2 && skin != null && !skin.Equals(DefaultSkins.Default))
			{
				if (this.Index == 0)
				{
					return (!_altRowStyle.BackColor.Equals(skin.EvenRowBackColor));
				}
				else 
				{
					return (!_altRowStyle.BackColor.Equals(skin.OddRowBackColor));
				}
			}

			return _altRowStyle.IsPropertySet(SheetStyleProperty.BackColor);
		}

		private bool ShouldSerializeLockBackColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.LockBackColor);
		}

		private bool ShouldSerializeLockForeColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.LockForeColor);
		}

		private bool ShouldSerializeLockFont()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.LockFont);
		}

		private bool ShouldSerializeForeColor()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.ForeColor);
		}

		private bool ShouldSerializeBorder()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.Border);
		}

		private bool ShouldSerializeFont()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.Font);
		}

		private bool ShouldSerializeHorizontalAlignment()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
		}

		private bool ShouldSerializeVerticalAlignment()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.VerticalAlignment);
		}

		private bool ShouldSerializeLocked()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.Locked);
		}

		private bool ShouldSerializeCellType()
		{
			if (StyleName != string.Empty)
			{
				return false;
			}

			LoadStyle();

			return _altRowStyle.IsPropertySet(SheetStyleProperty.CellType);
		}

		/// <summary>
		/// Works through the style-model buffer, and only when the index is in range.
		/// </summary>
		public void ResetBackColor()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetBackColor();

				SaveStyle();
			}
		}

		public void ResetLockBackColor()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetLockBackColor();

				SaveStyle();
			}
		}

		public void ResetLockForeColor()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetLockForeColor();

				SaveStyle();
			}
		}

		public void ResetLockFont()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetLockFont();

				SaveStyle();
			}
		}


		public void ResetForeColor()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetForeColor();

				SaveStyle();
			}
		}

		public void ResetBorder()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetBorder();

				SaveStyle();
			}
		}

		public void ResetFont()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetFont();

				SaveStyle();
			}
		}

		public void ResetHorizontalAlignment()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetHorizontalAlignment();

				SaveStyle();
			}
		}

		public void ResetVerticalAlignment()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetVerticalAlignment();

				SaveStyle();
			}
		}

		public void ResetLocked()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetLocked();

				SaveStyle();
			}
		}

		public void ResetCellType()
		{
			if (IsValid())
			{
				LoadStyle();

				_altRowStyle.ResetCellType();

				SaveStyle();
			}
		}

		/// <summary>
		/// Clears the padding in the buffer; the cached _cellPaddingUser is refreshed from it on
		/// the next CellPadding get.
		/// </summary>
		public void ResetCellPadding()
		{
			LoadStyle();

			_altRowStyle.ResetCellPadding();

			SaveStyle();
		}

		#endregion
	}
}
