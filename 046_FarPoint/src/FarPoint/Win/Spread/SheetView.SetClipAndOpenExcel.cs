using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread {
	/// <summary>
	/// Represents the sheet structure and style of the spreadsheet
	/// </summary>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor {

		#region public methods

		/// <summary>
		/// Clips values from a specified row and column.
		/// </summary>
		/// <param name="row">The row index where the first paste operation is performed.</param>
		/// <param name="column">The column index where the first paste operation is performed.</param>
		/// <param name="rowCount">The number of rows to copy.</param>
		/// <param name="columnCount">The number of columns to copy.</param>
		/// <param name="value">The string to clip.</param>
		/// <seealso cref="GetClip"/>
		/// <seealso cref="SetClipValue"/>
		public void SetClip(int row, int column, int rowCount, int columnCount, string value) {
			PasteClipRange(row, column, rowCount, columnCount, value, false);
		}

		/// <summary>
		/// A null value does nothing. A count of -1, or a count that runs past the data model's
		/// edge, is cut down to what fits from the start cell. Example: 10 columns with column 7
		/// and count 5 gives 3.
		/// </summary>
		internal void PasteClipRange(int row, int column, int rowCount, int columnCount, string value, bool valuesOnly) {
			if (value == null) {
				return;
			}
			ValidateRange(row, column, rowCount, columnCount);
			if (columnCount == -1 || columnCount > this.dataModel.ColumnCount - column) {
				columnCount = this.dataModel.ColumnCount - column;
			}
			if (rowCount == -1 || rowCount > this.dataModel.RowCount - row) {
				rowCount = this.dataModel.RowCount - row;
			}
			Model.CellRange range = new Model.CellRange(row, column, rowCount, columnCount);
			PasteClipText(value, range, false, false);
		}

		/// <summary>
		/// Clears merged spans over a range. For a single cell, only that cell's own span is
		/// cleared, and nothing happens if the cell is null or not merged. Column footers follow
		/// the column header flag. Header and footer spans are cleared across all their rows or
		/// columns, which is what the -1 arguments mean.
		/// </summary>
		void ClearRangeSpans(CellInfoRange cells, int row, int column, int rowCount, int columnCount, bool columnHeaders, bool rowHeaders, bool rowHeaderOnly, bool columnHeaderOnly) {
			bool columnFooters;
			bool dataSpans;
			bool columnHeaderSpans;
			bool columnFooterSpans;
			bool rowHeaderSpans;
			int spanRows;
			int spanColumns;
			CellInfo first;
			columnFooters = columnHeaders;
			dataSpans = (spanModel is Model.IRangeSupport);
			columnHeaderSpans = (columnHeaderSpanModel is Model.IRangeSupport);
			columnFooterSpans = (columnFooterSpanModel is Model.IRangeSupport);
			rowHeaderSpans = (rowHeaderSpanModel is Model.IRangeSupport);
			// For a 1x1 range the clear size comes from the cell's span, so a selected merge
			// anchor clears its whole merged block.
			if (((rowCount == 1)
							&& (columnCount == 1))) {
				first = cells[0,
						0];
				if ((first != null)) {
					spanRows = first.RowSpan;
					spanColumns = first.ColumnSpan;
					if (((spanRows == 1)
								&& (spanColumns == 1))) {
						return;
					}
				}
				else {
					return;
				}
			}
			else {
				spanRows = rowCount;
				spanColumns = columnCount;
			}
			if (((spanRows != 1)
							|| (spanColumns != 1))) {
				// Data spans are skipped when only a header is being targeted.
				if ((dataSpans && !columnHeaderOnly && !rowHeaderOnly)) {
					(this.spanModel as Model.IRangeSupport).Clear(row,
							column,
							spanRows,
							spanColumns);
				}
				if ((columnHeaders && columnHeaderSpans)) {
					(this.columnHeaderSpanModel as
							Model.IRangeSupport).Clear(-1,
							column,
							-1,
							spanColumns);
				}
				if ((columnFooters && columnFooterSpans)) {
					(this.columnFooterSpanModel as
							Model.IRangeSupport).Clear(-1,
							column,
							-1,
							spanColumns);
				}
				if ((rowHeaders && rowHeaderSpans)) {
					(this.rowHeaderSpanModel as
							Model.IRangeSupport).Clear(row,
							-1,
							spanRows,
							-1);
				}
			}
		}

		/// <summary>
		/// Commits the pending edit on the data row when values were pasted and the data model
		/// supports editable items. A failure is rethrown when rethrowClipboardErrors is set.
		/// Otherwise it is reported to each view, and any view that declines to handle it causes a
		/// throw.
		/// </summary>
		void EndPasteEdits(ClipboardPasteOptions options, int row, int column) {
			if (options == ClipboardPasteOptions.All || options == ClipboardPasteOptions.Values) {
				Model.IEditableObjectSupport editSupport = Models.Data as Model.IEditableObjectSupport;
				if (editSupport != null) {
					try {
						IEditableObject item = editSupport.GetItem(row);
						if (item != null) {
							item.EndEdit();
						}
					}
					catch (Exception ex) {
						string message = SpreadResources.ResourceStrings2.GetString("RalraNo.ClipboardPasteError");
						if (rethrowClipboardErrors) {
							throw new Exception(message, ex);
						}
						foreach (SpreadView view in spreadViews) {
							if (!view.Owner.RaiseErrorWithDefaults(view, false, default(EditError), column, -1, message, ex, false)) {
								throw new Exception(message, ex);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Pastes tab-separated text into the range. A Row of -1 means whole columns: leading lines
		/// fill the column header, the lines after RowCount data lines fill the footer, and the
		/// rest fill the data area. A Column of -1 means whole rows: leading cells of each line
		/// fill the row header. Each paste step swallows its own exceptions, so a failure in one
		/// area does not stop the others.
		/// </summary>
		void PasteClipText(string text, Model.CellRange range, bool asValues, bool repeatToFill) {
			if (text == null || text.Length == 0) {
				return;
			}
			// Line endings are normalized first because the lines are split on "\r\n" below.
			text = Model.SpreadSerializer.NormalizeLineEndings(text);
			Model.CellRange target = range;
			bool allColumns = range.Column == -1;
			bool allRows = range.Row == -1;
			int rowCount = 0;
			int columnCount = 0;
			text = PrepareClipboardText(ClipboardPasteOptions.AsString, text, ref rowCount, ref columnCount);
			// With whole columns, the count covers the data rows, the header rows and the footer
			// rows only while the footer is visible. The count is reduced below as header and
			// footer lines are used up.
			if (target.Row == -1) {
				rowCount = RowCount + this.ColumnHeader.RowCount + (this.ColumnFooter.Visible ? this.ColumnFooter.RowCount : 0);
			}
			else {
				rowCount = target.RowCount;
			}
			if (target.Column == -1) {
				columnCount = ColumnCount + this.RowHeader.ColumnCount;
			}
			else {
				columnCount = target.ColumnCount;
			}
			string[] lines;
			string[] cells;
			StringBuilder builder = new StringBuilder();
			int i;
			int j;
			int headerRowCount = ColumnHeaderRowCount;
			int headerColumnCount = RowHeaderColumnCount;
			int maxCellCount = 0;
			int firstDataLine = 0;
			int startRow = target.Row > -1 ? target.Row : 0;
			int startColumn = target.Column > -1 ? target.Column : 0;
			lines = Model.SpreadSerializer.ReadTextAsTabRows(text, "\r\n", "\t", null);
			int lineCount = lines.Length;
			if (allRows) {
				try {
					int count = Math.Min(lines.Length, headerRowCount);
					for (i = 0; i < count; i++) {
						builder.AppendLine(lines[i]);
					}
					Model.SpreadSerializer.PasteTextToModels(this, 0, startColumn, count, columnCount, repeatToFill, false, true, false, builder.ToString(), "\r\n", "\t", null, false, false, asValues, false, false, false);
					rowCount -= count;
					count = lines.Length;
					builder = new StringBuilder();
					text = null;
					int footerRowCount = ColumnFooterVisible ? this.ColumnFooter.RowCount : 0;
					if (count - headerRowCount > 0) {
						// The data block ends at RowCount lines past the header lines or at the
						// last line, whichever comes first; everything after it goes to the
						// footer. Example: 2 header rows, RowCount 3, 8 lines gives dataEnd 5, and
						// lines 5 to 7 go to the footer.
						int dataEnd = Math.Min(RowCount + headerRowCount, count);
						int footerLines;
						for (int k = dataEnd; k < count; k++) {
							builder.AppendLine(lines[k]);
						}
						// Footer lines are capped at the footer's row count, and lineCount is
						// reduced by that number so the column split below stops before the footer
						// lines. With a hidden footer the count is zero.
						footerLines = Math.Min(footerRowCount, count - dataEnd);
						lineCount -= footerLines;
						text = builder.ToString();
						Model.SpreadSerializer.PasteTextToModels(this, 0, startColumn, footerLines, columnCount, repeatToFill, false, false, true, builder.ToString(), "\r\n", "\t", null, false, false, asValues, false, false, false);
						count = dataEnd;
						rowCount -= footerLines;
						builder = new StringBuilder();
						text = null;
						// The loop below appends line breaks to every data line except the last,
						// which is appended on its own. This keeps a trailing newline from adding
						// an empty row to the paste.
						count--;
						for (i = headerRowCount; i < count; i++) {
							builder.AppendLine(lines[i]);
						}
						if (headerRowCount < count + 1) {
							builder.Append(lines[count]);
						}
						text = builder.ToString();
						// The column split below starts at the first data line, so header lines
						// already pasted into the column header are not pasted again as data.
						firstDataLine = headerRowCount;
					}
					else {
						// When the text has no more lines than the column header has rows,
						// everything has gone to the header and there is no data or footer to
						// paste.
						return;
					}
				}
				catch {
				}
			}
			if (allColumns) {
				try {
					StringBuilder dataBuilder = new StringBuilder();
					builder = new StringBuilder();
					for (i = firstDataLine; i < lineCount; i++) {
						cells = Model.SpreadSerializer.ParseFirstRow(lines[i], "\r\n", "\t", null);
						maxCellCount = Math.Max(maxCellCount, cells.Length);
						// The first headerColumnCount cells of each line go to the row header
						// text, and the remaining cells go to the data text. A line shorter than
						// the header width adds nothing to the data text.
						int end = Math.Min(cells.Length, headerColumnCount);
						int last = end - 1;
						for (j = 0; j < end; j++) {
							builder.Append(cells[j]);
							if (j < last) {
								builder.Append("\t");
							}
						}
						end = cells.Length;
						last = end - 1;
						for (j = Math.Min(cells.Length, headerColumnCount); j < end; j++) {
							dataBuilder.Append(cells[j]);
							if (j < last) {
								dataBuilder.Append("\t");
							}
						}
						// Line breaks go between lines only, so neither text ends with an empty
						// row.
						if (i != lineCount - 1) {
							builder.AppendLine();
							dataBuilder.AppendLine();
						}
					}
					text = dataBuilder.ToString();
				}
				catch {
				}
				try {
					// The row header paste width is the widest parsed line, capped at the row
					// header's column count.
					Model.SpreadSerializer.PasteTextToModels(this, startRow, 0, rowCount, Math.Min(maxCellCount, headerColumnCount), repeatToFill, true, false, false, builder.ToString(), "\r\n", "\t", null, false, false, asValues, false, false, false);
				}
				catch {
				}
			}
			// This runs in every case. When neither whole rows nor whole columns were asked for,
			// the text is the full normalized clipboard text.
			try {
				Model.SpreadSerializer.PasteTextToModels(this, startRow, startColumn, rowCount, columnCount, repeatToFill, false, false, false, text, "\r\n", "\t", null, false, false, asValues, false, false, false);
			}
			catch {
			}
		}

		/// <summary>
		/// Copies the cell values of a specified range of text to a specified range of cells. Repeats the cells values if needed.
		/// </summary>
		/// <param name="row">The row index where the first paste operation is performed.</param>
		/// <param name="column">The column index where the first paste operation is performed.</param>
		/// <param name="rowCount">The number of rows to paste.</param>
		/// <param name="columnCount">The number of columns to paste.</param>
		/// <param name="value">The string to paste.</param>
		/// <seealso cref="GetClip"/>
		public void SetClipValue(int row, int column, int rowCount, int columnCount, string value) {
			if ((!((value != null)))) {
				return;
			}
			ValidateRange(row, column, rowCount, columnCount);
			if (((columnCount == -1)
						|| (columnCount > (this.dataModel.ColumnCount - column)))) {
				columnCount = (this.dataModel.ColumnCount - column);
			}
			if (((rowCount == -1)
						|| (rowCount > (this.dataModel.RowCount - row)))) {
				rowCount = (this.dataModel.RowCount - row);
			}
			Model.CellRange range = new Model.CellRange(row, column, rowCount, columnCount);
			// Unlike SetClip, this pastes values only and repeats the text to fill the range.
			PasteClipText(value, range, true, true);
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets the SheetView models.
		/// </summary>
		/// <value>The SheetView models.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public DocumentModels Models {
			get {
				return documentModels;
			}
			// Every model must be non-null before anything is replaced, so a rejected value leaves
			// the sheet untouched.
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				if (value.ColumnAxis == null) {
					throw new ArgumentNullException("value.ColumnAxis");
				}
				if (value.ColumnHeaderData == null) {
					throw new ArgumentNullException("value.ColumnHeaderData");
				}
				if (value.ColumnFooterData == null) {
					throw new ArgumentNullException("value.ColumnFooterData");
				}
				if (value.ColumnHeaderRowAxis == null) {
					throw new ArgumentNullException("value.ColumnHeaderRowAxis");
				}
				if (value.ColumnFooterRowAxis == null) {
					throw new ArgumentNullException("value.ColumnFooterRowAxis");
				}
				if (value.ColumnHeaderSpan == null) {
					throw new ArgumentNullException("value.ColumnHeaderSpan");
				}
				if (value.ColumnFooterSpan == null) {
					throw new ArgumentNullException("value.ColumnFooterSpan");
				}
				if (value.ColumnHeaderStyle == null) {
					throw new ArgumentNullException("value.ColumnHeaderStyle");
				}
				if (value.ColumnFooterStyle == null) {
					throw new ArgumentNullException("value.ColumnFooterStyle");
				}
				if (value.Data == null) {
					throw new ArgumentNullException("value.Data");
				}
				if (value.RowAxis == null) {
					throw new ArgumentNullException("value.RowAxis");
				}
				if (value.RowHeaderColumnAxis == null) {
					throw new ArgumentNullException("value.RowHeaderColumnAxis");
				}
				if (value.RowHeaderData == null) {
					throw new ArgumentNullException("value.RowHeaderData");
				}
				if (value.RowHeaderSpan == null) {
					throw new ArgumentNullException("value.RowHeaderSpan");
				}
				if (value.RowHeaderStyle == null) {
					throw new ArgumentNullException("value.RowHeaderStyle");
				}
				if (value.Selection == null) {
					throw new ArgumentNullException("value.Selection");
				}
				if (value.Span == null) {
					throw new ArgumentNullException("value.Span");
				}
				if (value.Style == null) {
					throw new ArgumentNullException("value.Style");
				}
				if (value.RangeGroupModel == null) {
					throw new ArgumentNullException("value.RangeGroupModel");
				}
				if (value.SheetCornerData == null) {
					throw new ArgumentNullException("value.SheetCornerData");
				}
				if (value.SheetCornerSpan == null) {
					throw new ArgumentNullException("value.SheetCornerSpan");
				}
				if (value.SheetCornerStyle == null) {
					throw new ArgumentNullException("value.SheetCornerStyle");
				}
				// A corner style without named styles is given this sheet's collection.
				if (value.SheetCornerStyle is Model.INamedStyleSupport && ((Model.INamedStyleSupport)value.SheetCornerStyle).NamedStyles == null) {
					((Model.INamedStyleSupport)value.SheetCornerStyle).NamedStyles = namedStyles;
				}

				// Layout is suspended on each owning control while the models are being swapped,
				// and resumed at the end.
				for (int i = 0; i < spreadViews.Count; i++) {
					SpreadView sheetView = (SpreadView)spreadViews[i];
					if (sheetView.Owner != null) {
						sheetView.Owner.SuspendLayout();
					}
				}

				worksheet.ClearCachedSheetStyle(false);
				ClearConditionalFormatings();

				// The deserializing flag is set while the models are assigned, and it also gates
				// the auto filter reapply further down.
				deserializing = true;
				this.documentModels.Data = value.Data;
				documentModels.ColumnHeaderData = value.ColumnHeaderData;
				documentModels.ColumnFooterData = value.ColumnFooterData;
				documentModels.RowHeaderData = value.RowHeaderData;
				documentModels.ColumnAxis = value.ColumnAxis;
				documentModels.ColumnHeaderRowAxis = value.ColumnHeaderRowAxis;
				documentModels.ColumnFooterRowAxis = value.ColumnFooterRowAxis;
				documentModels.ColumnHeaderSpan = value.ColumnHeaderSpan;
				documentModels.ColumnFooterSpan = value.ColumnFooterSpan;
				documentModels.ColumnHeaderStyle = value.ColumnHeaderStyle;

				if (value.filterBarField != null) {
					documentModels.FilterBar = value.filterBarField;
				}
				else {
					documentModels.FilterBar = new FilterBar(this, this.dataModel.ColumnCount, NamedStyles);
				}

				documentModels.ColumnFooterStyle = value.ColumnFooterStyle;
				documentModels.RowAxis = value.RowAxis;
				documentModels.RowHeaderColumnAxis = value.RowHeaderColumnAxis;
				documentModels.RowHeaderSpan = value.RowHeaderSpan;
				documentModels.RowHeaderStyle = value.RowHeaderStyle;
				documentModels.Span = value.Span;
				// When the data model is a mapper and the style has no mapper yet, the style is
				// wrapped in a group style model, so styles follow the mapped rows.
				Model.IMapper mapper = value.Data as Model.IMapper;
				if ((mapper != null)) {
					Model.IMapperSupport mapperSupport;
					Model.IMapperSupport istyle = value.Style as Model.IMapperSupport;
					mapperSupport = istyle;
					if (((istyle != null)) && ((mapperSupport.Mapper == null)) && ((mapperSupport.Target is Model.ISheetStyleModel))) {
						documentModels.Style = new Model.GroupStyleModel(mapper, (Model.ISheetStyleModel)mapperSupport.Target);
					}
					else {
						documentModels.Style = value.Style;
					}
				}
				else {
					documentModels.Style = value.Style;
				}
				documentModels.Selection = value.Selection;
				documentModels.RangeGroupModel = value.RangeGroupModel;
				documentModels.SheetCornerData = value.SheetCornerData;
				documentModels.SheetCornerSpan = value.SheetCornerSpan;
				Model.ISheetDataModel targetModel;
				if (this.DataModel is Model.IGroupSupport) {
					targetModel = ((Model.IGroupSupport)this.DataModel).TargetModel;
				}
				else {
					targetModel = this.DataModel;
				}
				// Only non-worksheet data models need their axis and style models resized to the
				// new data size. Worksheet models instead reset any header models that are not
				// sub-default models.
				if ((!((targetModel is Model.WorksheetDataModel)))) {
					ResizeAxisAndStyleModels(RowCount, ColumnCount);
				}
				else {
					if ((!((this.ColumnHeaderDataModel is Model.SubDefaultSheetDataModel)))) {
						ResetColumnHeaderModels();
					}
					if ((!((this.rowHeaderDataModel is Model.SubDefaultSheetDataModel)))) {
						ResetRowHeaderModels();
					}
				}

				Model.IParentStyleModelSupport cornerStyleSupport;
				Model.ISheetStyleModel sheetCornerStyleParent = null;
				// The corner style's parent is read before the assignment and put back afterwards,
				// because the assignment may replace it.
				cornerStyleSupport = value.SheetCornerStyle as Model.IParentStyleModelSupport;
				if ((cornerStyleSupport != null)) {
					sheetCornerStyleParent = cornerStyleSupport.Parent;
				}
				documentModels.SheetCornerStyle = value.SheetCornerStyle;
				if ((cornerStyleSupport != null)) {
					cornerStyleSupport.Parent = sheetCornerStyleParent;
					BindCornerStyle();
				}
				if (((documentModels.ColumnHeaderStyle is Model.IParentStyleModelSupport)
							&& (!((((Model.IParentStyleModelSupport)documentModels.ColumnHeaderStyle).Parent is ColumnHeaderStyleParent))))) {
					((Model.IParentStyleModelSupport)documentModels.ColumnHeaderStyle).Parent = new ColumnHeaderStyleParent();
				}

				if (((documentModels.ColumnFooterStyle is Model.IParentStyleModelSupport)
							&& (!((((Model.IParentStyleModelSupport)documentModels.ColumnFooterStyle).Parent is ColumnFooterStyleParent))))) {
					((Model.IParentStyleModelSupport)documentModels.ColumnFooterStyle).Parent = new ColumnFooterStyleParent();
				}
				if (((documentModels.RowHeaderStyle is Model.IParentStyleModelSupport)
							&& (!((((Model.IParentStyleModelSupport)documentModels.RowHeaderStyle).Parent is RowHeaderStyleParent))))) {
					((Model.IParentStyleModelSupport)documentModels.RowHeaderStyle).Parent = new RowHeaderStyleParent();
				}
				if (((deserializing && rowFilter != null))) {
					ApplyAutoFilterChanges(((DefaultRowFilter)rowFilter).SpreadCommonAutoFilter, false, true, -1);
				}
				deserializing = false;
				CachedLinearRangeAxisManager.Invalidate();
				// View index arrays and row state are resized to the new data model dimensions,
				// after the axis cache has been invalidated.
				RowIndexes.Length = RowViewIndexes.Length = RowState.Length = this.dataModel.RowCount;
				ColumnIndexes.Length = ColumnViewIndexes.Length = this.dataModel.ColumnCount;
				if (AllowAutoSort2.Length != this.dataModel.ColumnCount) {
					AllowAutoSort2.Length = this.dataModel.ColumnCount;
				}
				if (ShowIndicator2.Length != this.dataModel.ColumnCount) {
					ShowIndicator2.Length = this.dataModel.ColumnCount;
				}
				SheetCornerStyleInternal = documentModels.SheetCornerStyle3 = value.SheetCornerStyle3;
				FilterBarHeaderStyle = documentModels.FilterBarHeaderStyle3 = value.FilterBarHeaderStyle3;
				ColumnFooterSheetCornerStyle = documentModels.ColumnFooterSheetCornerStyle3 = value.ColumnFooterSheetCornerStyle3;
				ViewportInfo = documentModels.ViewportInfo2 = value.ViewportInfo2;
				if (value.DrawingContainer2 != null) {
					DrawingContainer = value.DrawingContainer2;
					documentModels.DrawingContainer2 = DrawingContainer;
				}
				if (value.NotesContainer2 != null) {
					NotesContainer = value.NotesContainer2;
				}
				if (value.SparklineContainer2 != null) {
					SparklineContainer = value.SparklineContainer2;
				}
				if (dataModel is Model.ISuspendFormulaParsing) {
					((Model.ISuspendFormulaParsing)(dataModel)).SuspendFormulaParsing();
				}
				bool parserHolder = false;
				if (isLoading) {
					SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
					parserHolder = Worksheet.ConditionalFormattingStore.suspendParser;
					Worksheet.ConditionalFormattingStore.suspendParser = true;
				}
				// isLoading is forced to true while conditional formatting is assigned and then
				// restored. When the sheet was already loading, the parser is also held suspended
				// in R1C1 reference style during that step.
				bool tmp = this.isLoading;
				this.isLoading = true;
				this.ConditionalFormatting = value.ConditionalFormattingModel;
				this.isLoading = tmp;
				if (isLoading) {
					Worksheet.ConditionalFormattingStore.suspendParser = parserHolder;
				}
				if (dataModel is Model.ISuspendFormulaParsing) {
					((Model.ISuspendFormulaParsing)(dataModel)).ResumeFormulaParsing();
				}
				RefreshDataModel();
				NotesContainer.SheetView = this;
				DrawingContainer.SheetView = this;
				DrawingContainer.UpdateShapesCollection(null);
				for (int i = 0; i < spreadViews.Count; i++) {
					SpreadView sheetView = (SpreadView)spreadViews[i];
					if (sheetView.Owner != null) {
						DrawingContainer.AttachOwner(sheetView.Owner,
								true,
								true);
						NotesContainer.AttachOwner(sheetView.Owner,
								true,
								true);
						if ((dataValidationNote != null)) {
							dataValidationNote.AttachOwner(sheetView.Owner,
									true,
									true);
						}
						if (ControlContainer != null) {
							ControlContainer.Owner = sheetView.Owner;
						}
						sheetView.Owner.ResumeLayout(true);
					}
				}
				// A sheet that is still loading keeps formula parsing suspended, even though the
				// data model resumed it above.
				if (this.isLoading) {
					this.SuspendFormulaParsing();
				}
			}
		}

		#endregion

		#region ProtectedMethods
		/// <summary>
		/// Opens the Excel file (stream based).
		/// </summary>
		/// <param name="stream">The input stream of Excel file.</param>
		/// <param name="excelSheetName">The sheet name to be opened.</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>This will keep the custom name.</para>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// </remarks>
		public bool OpenExcel(System.IO.Stream stream, string excelSheetName) {
			return OpenExcel(stream, excelSheetName, null);
		}

		/// <summary>
		/// Opens the Excel file (stream based).
		/// </summary>
		/// <param name="stream">The input stream of Excel file.</param>
		/// <param name="excelSheetName">The sheet name to be opened.</param>
		/// <param name="password">Password</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>This will keep the custom name.</para>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// </remarks>
		public bool OpenExcel(System.IO.Stream stream, string excelSheetName, string password) {
			CloseModelessForms();
			bool b = true;
			// A null or empty stream is reported to each view. The exception is thrown only if a
			// view declines it; otherwise the open is still attempted and its failure returns
			// false.
			if (((stream == null) || (stream.Length == 0))) {
				Exception x;
				if ((stream != null)) {
					x = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
				}
				else {
					x = new ArgumentNullException("stream");
				}
				Exception error;
				error = x;
				if (spreadViews != null) {
					foreach (SpreadView e in spreadViews) {
						if (!e.Owner.RaiseErrorWithDefaults(e,
								false,
								default(EditError),
								-1,
								-1,
								error.Message,
								error,
								false)) {
							throw error;
						}
					}
				}
			}
			try {
				if ((excelImporter == null)) {
					excelImporter = new ExcelFileOperations(this);
				}
				else {
					excelImporter.InitializeFileHandler();
				}
				b = excelImporter.OpenWorkbook(null,
						stream,
						-1,
						null,
						-1,
						excelSheetName,
						FarPoint.Excel.ExcelOpenFlags.NoFlagsSet,
						null, password);
				if (b) {
					foreach (SpreadView sp in spreadViews) {
						if (sp.NameTextBox != null) {
							sp.NameTextBox.RefreshNameList();
						}
					}
				}
			}
			catch (ArgumentException) {
				b = false;
			}
			catch (Exception) {
				b = false;
			}
			return b;
		}

		/// <summary>
		/// Opens the Excel file (stream based).
		/// </summary>
		/// <param name="stream">The input stream of Excel file.</param>
		/// <param name="excelSheetIndex">Excel sheet index to be opened.</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// </remarks>
		public bool OpenExcel(System.IO.Stream stream, int excelSheetIndex) {
			return OpenExcel(stream, excelSheetIndex, null);
		}

		/// <summary>
		/// Opens the Excel file (stream based).
		/// </summary>
		/// <param name="stream">The input stream of Excel file.</param>
		/// <param name="excelSheetIndex">Excel sheet index to be opened.</param>
		/// <param name="password">Password</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// </remarks>
		public bool OpenExcel(System.IO.Stream stream, int excelSheetIndex, string password) {
			CloseModelessForms();
			bool b = true;
			if (((stream == null) || (stream.Length == 0))) {
				Exception x;
				if ((stream != null)) {
					x = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.StreamRequired"), "stream");
				}
				else {
					x = new ArgumentNullException("stream");
				}
				Exception error;
				error = x;
				if (spreadViews != null) {
					foreach (SpreadView e in spreadViews) {
						if (!e.Owner.RaiseErrorWithDefaults(e,
								false,
								default(EditError),
								-1,
								-1,
								error.Message,
								error,
								false)) {
							throw error;
						}
					}
				}
			}
			try {
				if ((excelImporter == null)) {
					excelImporter = new ExcelFileOperations(this);
				}
				else {
					excelImporter.InitializeFileHandler();
				}
				b = excelImporter.OpenWorkbook(null,
						stream,
						-1,
						null,
						excelSheetIndex,
						null,
						FarPoint.Excel.ExcelOpenFlags.NoFlagsSet,
						null, password);
				FirePropertyChanged("OpenExcel");
			}
			catch (ArgumentException) {
				b = false;
			}
			catch (Exception) {
				b = false;
			}
			return b;
		}

		/// <summary>
		/// Opens the Excel file (file based).
		/// </summary>
		/// <param name="fileName">The name of the Excel file.</param>
		/// <param name="excelSheetName">The sheet name to be opened.</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>This will keep the custom name.</para>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// </remarks>
		public bool OpenExcel(string fileName, string excelSheetName) {
			return OpenExcel(fileName, excelSheetName, null);
		}

		/// <summary>
		/// Opens the Excel file (file based)
		/// </summary>
		/// <param name="fileName">The name of the Excel file.</param>
		/// <param name="excelSheetName">The sheet name to be opened.</param>
		/// <param name="password">Password</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>This will keep the custom name.</para>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// <para>
		/// If OpenExcel with password succeeded, the password is stored in the SheetView.Workbook.Excel.Password property.
		/// Therfore, when saving the file with the Save method, the password is automatically used if you save a file in xls, xlsx, xlsm, xltx, and xlsb format.
		/// </para>
		/// </remarks>
		public bool OpenExcel(string fileName, string excelSheetName, string password) {
			CloseModelessForms();
			bool b = true;
			if (((fileName == null) || (fileName.Length == 0))) {
				Exception cx;
				cx = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
				if (spreadViews != null) {
					foreach (SpreadView e in spreadViews) {
						if (!e.Owner.RaiseErrorWithDefaults(e,
								false,
								default(EditError),
								-1,
								-1,
								cx.Message,
								cx,
								false)) {
							throw cx;
						}
					}
				}
			}
			Model.ISheetDataModel dm;
			Model.DefaultSheetDataModel dataModel;
			Model.DefaultSheetDataModel.CalcSettings model;
			dm = this.DataModel;
			// For a default data model that is not a worksheet, its calc controller is detached
			// during the import and then reattached with its AutoCalculate setting restored, so a
			// sheet that was not calculating before does not start to.
			dataModel = ((dm != null) && !(dm is Model.WorksheetDataModel)) ?
					dm as Model.DefaultSheetDataModel : null;
			model = null;
			bool c = true;
			if ((dataModel != null)) {
				model = dataModel.CalcController;
				if ((model != null)) {
					c = model.AutoCalculate;
					model.DetachModel(dataModel);
				}
			}
			try {
				if ((excelImporter == null)) {
					excelImporter = new ExcelFileOperations(this);
				}
				else {
					excelImporter.InitializeFileHandler();
				}
				b = excelImporter.OpenWorkbook(fileName,
						null,
						-1,
						null,
						-1,
						excelSheetName,
						FarPoint.Excel.ExcelOpenFlags.NoFlagsSet,
						null, password);
				if (b) {
					foreach (SpreadView sp in spreadViews) {
						if (sp.NameTextBox != null) {
							sp.NameTextBox.RefreshNameList();
						}
					}
				}
			}
			catch (ArgumentException) {
				b = false;
			}
			catch (Exception) {
				b = false;
			}
			if ((model != null)) {
				dataModel.CalcController.DetachModel(dataModel);
				dataModel.CalcSettingsStore = model;
				model.AttachModel(dataModel);
				model.AutoCalculate = c;
			}
			return b;
		}

		/// <summary>
		/// Opens the Excel file (file based).
		/// </summary>
		/// <param name="fileName">The name of the Excel file.</param>
		/// <param name="excelSheetIndex">Excel sheet index to be opened.</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// </remarks>
		public bool OpenExcel(string fileName, int excelSheetIndex) {
			return OpenExcel(fileName, excelSheetIndex, null);
		}

		/// <summary>
		/// Opens the Excel file (file based).
		/// </summary>
		/// <param name="fileName">The name of the Excel file.</param>
		/// <param name="excelSheetIndex">Excel sheet index to be opened.</param>
		/// <param name="password">Password</param>
		/// <returns>true if succeed; otherwise, false.</returns>
		/// <remarks>
		/// <para>If it succeeded, the SheetView designed for this object will be cleared and added.</para>
		/// <para>Chart support is available in FarPoint.Win.Chart.</para>
		/// <para>
		/// If OpenExcel with password succeeded, the password is stored in the SheetView.Workbook.Excel.Password property.
		/// Therfore, when saving the file with the Save method, the password is automatically used if you save a file in xls, xlsx, xlsm, xltx, and xlsb format.
		/// </para>
		/// </remarks>
		public bool OpenExcel(string fileName, int excelSheetIndex, string password) {
			CloseModelessForms();
			bool b = true;
			if (((fileName == null) || (fileName.Length == 0))) {
				Exception cx;
				cx = new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.FileNameRequired"), "fileName");
				if (spreadViews != null) {
					foreach (SpreadView e in spreadViews) {
						if (!e.Owner.RaiseErrorWithDefaults(e,
								false,
								default(EditError),
								-1,
								-1,
								cx.Message,
								cx,
								false)) {
							throw cx;
						}
					}
				}
			}
			try {
				if ((excelImporter == null)) {
					excelImporter = new ExcelFileOperations(this);
				}
				else {
					excelImporter.InitializeFileHandler();
				}
				b = excelImporter.OpenWorkbook(fileName,
						null,
						-1,
						null,
						excelSheetIndex,
						null,
						FarPoint.Excel.ExcelOpenFlags.NoFlagsSet,
						null, password);
				FirePropertyChanged("OpenExcel");
			}
			catch (ArgumentException) {
				b = false;
			}
			catch (Exception) {
				b = false;
			}
			return b;
		}
		#endregion
	}
}
