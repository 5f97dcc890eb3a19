/*
 * Connects the sheet to its conditional-formatting model, data validations, drawing shapes, cell
 * notes and row filter. The ConditionalFormatting setter installs a model and subscribes
 * OnConditionalFormattingChanged, which turns model events into cell repaints and re-applies
 * automatic column filters over the affected ranges. Validation calls map view coordinates to
 * model coordinates before asking the DataValidationManager. AddValidation only queues a
 * description while the sheet is initializing; otherwise it creates the validation at once and
 * removes it again if every setting is a default. Shape, note and filter helpers delegate to their
 * containers, and return -1, false, null or Rectangle.Empty when no container is set.
 */
#pragma warning disable 618
#pragma warning disable 1591
#pragma warning disable 169
namespace FarPoint.Win.Spread
{
	public partial class SheetView : System.ComponentModel.Component, FarPoint.Win.Spread.ISerializeSupport, FarPoint.Win.Spread.ISerializeSettings, FarPoint.Win.Spread.ISerializeStyles, FarPoint.Win.Spread.ISerializeData, FarPoint.Win.Spread.ISerializePresentation2, FarPoint.Win.Spread.ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, FarPoint.Win.Spread.IFilterSupport, FarPoint.Win.Spread.ISerializeDrawing, System.ICloneable, FarPoint.Win.Spread.IRangeGroupSupport, System.IDisposable, FarPoint.Win.Spread.ISerializeSupport3, FarPoint.Win.Spread.ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
	{
		/// <summary>
		/// Null is rejected only when the new value differs from the current model. When the value
		/// is a ConditionalFormattingHost it becomes the model itself. Any other implementation is
		/// handed to the sheet's own host through m_a, creating that host first if none exists, and
		/// the host stays the model.
		/// </summary>
		internal IConditionalFormattingModel ConditionalFormatting
		{
			get
			{
				return conditionalFormatting;
			}
			set
			{
				// Assigning the same instance again does nothing: no handler changes and no
				// Changed or PropertyChanged events.
				if (conditionalFormatting != value)
				{
					if (value == null)
					{
						throw new System.ArgumentNullException();
					}
					// Detach from the outgoing model so its later changes no longer repaint this
					// sheet.
					if (conditionalFormatting != null)
						conditionalFormatting.Changed -= new System.EventHandler<ConditionalFormattingModelEventArgs>(OnConditionalFormattingChanged);
					ConditionalFormattingHost host = value as ConditionalFormattingHost;
					if (host != null)
					{
						// The handler is removed first because it is added again below; this keeps
						// a host that was already subscribed from calling the handler twice.
						host.Changed -= new System.EventHandler<ConditionalFormattingModelEventArgs>(OnConditionalFormattingChanged);
						// During initialization the host is attached with the last flag false, and
						// the A1 reference style and LoadExpressionECF are skipped. Otherwise the
						// sheet switches to A1 references before the host becomes current, and
						// expressions are loaded only after it is assigned.
						if (isInitializing)
						{
							host.m_c(this, true, false);
							conditionalFormatting = host;
						}
						else
						{
							host.m_c(this, true, true);
							SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.A1);
							conditionalFormatting = host;
							LoadExpressionECF();
						}
					}
					else
					{
						if (conditionalFormatting == null)
						{
							conditionalFormatting = new ConditionalFormattingHost(this);
						}
						((ConditionalFormattingHost)conditionalFormatting).m_a(value, false);
					}
					// Keep the document models pointing at the same instance this sheet uses.
					if (documentModels != null)
						documentModels.ConditionalFormattingModel = conditionalFormatting;
					// The handler is subscribed after every assignment, so only the final model
					// feeds OnConditionalFormattingChanged.
					conditionalFormatting.Changed += new System.EventHandler<ConditionalFormattingModelEventArgs>(OnConditionalFormattingChanged);
					FireChanged();
					FirePropertyChanged("ConditionalFormatting");
				}
			}
		}
		/// <summary>
		/// Replaces the array through the ref parameter with references clipped to the sheet, in
		/// their original order. A Row of -1 becomes rows 0..RowCount-1, and a Column of -1 becomes
		/// columns 0..ColumnCount-1. A reference is dropped when its original start row or column
		/// is at or past the sheet size. End indices past the sheet are clamped. Example with 10
		/// rows and 5 columns: (2,-1,20,-1) becomes (2,0,9,4), and (12,0,15,3) is dropped.
		/// </summary>
		internal void NormalizeReferences(ref GrapeCity.Spreadsheet.Reference[] references)
		{
			System.Collections.Generic.List<GrapeCity.Spreadsheet.Reference> normalized = new System.Collections.Generic.List<GrapeCity.Spreadsheet.Reference>();
			int rowCount = this.RowCount;
			int columnCount = this.ColumnCount;
			for (int index = 0; index < references.Length; index++)
			{
				int row = references[index].Row;
				int column = references[index].Column;
				int row2 = references[index].Row2;
				int column2 = references[index].Column2;
				if (references[index].Row == -1)
				{
					row = 0;
					row2 = rowCount - 1;
				}
				if (references[index].Column == -1)
				{
					column = 0;
					column2 = columnCount - 1;
				}
				// The original Row and Column are tested, so the -1 markers always pass this
				// check.
				if ((references[index].Row < rowCount) && (references[index].Column < columnCount))
				{
					if (references[index].Column2 >= columnCount)
						column2 = columnCount - 1;
					if (references[index].Row2 >= rowCount)
						row2 = rowCount - 1;
					normalized.Add(new GrapeCity.Spreadsheet.Reference(row, column, row2, column2));
				}
			}
			references = normalized.ToArray();
		}
		/// <summary>
		/// True only when the style model is a WorksheetStyleModel.
		/// </summary>
		internal bool UseSpreadCommonStyle
		{
			get
			{
				return styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel;
			}
		}
		/// <summary>
		/// A WorksheetDataModel can always be saved. A GroupDataModel can be saved only when bit 30
		/// (1073741824) of the flags is set.
		/// </summary>
		internal bool SupportsExcelSave(FarPoint.Excel.ExcelSaveFlags flags)
		{
			return (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel) || (((int)flags & 1073741824) != 0 && dataModel is FarPoint.Win.Spread.Model.GroupDataModel);
		}
		/// <summary>
		/// When the event carries ranges, they are first reduced with GetUncoveredRanges against
		/// the current sheet size. When it carries none, ranges stays null and the
		/// InvalidateCellRanges calls return at once. Each event type chooses its flag set. Added
		/// and removed items repaint with both InvalidateRange and InvalidateRangeWithFlags but
		/// raise no CellChanged. Changed items and structural edits raise CellChanged and
		/// invalidate with flags. Cleared only invalidates with flags.
		/// </summary>
		void OnConditionalFormattingChanged(object sender, ConditionalFormattingModelEventArgs e)
		{
			System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges = null;
			if (e.CellRanges != null)
				ranges = CellRangeListOps.GetUncoveredRanges(e.CellRanges, this.RowCount, this.ColumnCount);
			switch (e.Type)
			{
				case ConditionalFormattingModelEventType.ItemAdded:
				case ConditionalFormattingModelEventType.ItemRemoved:
					InvalidateCellRanges(ranges, false, true, true);
					break;
				case ConditionalFormattingModelEventType.ItemChanged:
					InvalidateCellRanges(ranges, true, true, false);
					break;
				// Effect changes do not repaint cell by cell. Each view clears its diagonal lines
				// and invalidates its whole owner control, and this is repeated for every range.
				case ConditionalFormattingModelEventType.EffectChanged:
					if ((ranges != null) && (ranges.Count > 0))
					{
						foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
						{
							foreach (SpreadView view in this.spreadViews)
							{
								view.ClearDiagonalLines();
								view.Owner.Invalidate();
							}
						}
					}
					break;
				case ConditionalFormattingModelEventType.Cleared:
					InvalidateCellRanges(ranges, false, true, false);
					break;
				case ConditionalFormattingModelEventType.ColumnsAdded:
				case ConditionalFormattingModelEventType.ColumnsRemoved:
				case ConditionalFormattingModelEventType.RowsAdded:
				case ConditionalFormattingModelEventType.RowsRemoved:
				case ConditionalFormattingModelEventType.Swaped:
				case ConditionalFormattingModelEventType.Moved:
				case ConditionalFormattingModelEventType.Copied:
					InvalidateCellRanges(ranges, true, true, false);
					break;
			}
			// The filter step runs after repainting and only for a row filter that is not manual.
			// Within each changed range, every filtered column with a non-empty filterBy string is
			// filtered again with that string. InvalidateRowFilter then runs once for each range
			// in which at least one column was re-filtered.
			if (RowFilter != null)
			{
				if (!(rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)rowFilter).IsManual)
				{
					if (ranges != null)
					{
						foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
						{
							int startColumn;
							int columnCount;
							// A Column of -1 marks a range spanning all columns, so every column
							// of the sheet is scanned.
							if (range.Column == -1)
							{
								startColumn = 0;
								columnCount = this.ColumnCount;
							}
							else
							{
								startColumn = range.Column;
								columnCount = range.ColumnCount;
							}
							bool filtered = false;
							for (int column = startColumn; column < startColumn + columnCount; column++)
							{
								// Filter state is stored per model column, but AutoFilterColumn
								// takes the view column, so both indices are kept.
								int modelColumn = GetModelColumnFromViewColumn(column);
								int viewColumn = column;
								if (RowFilter.IsFiltered(modelColumn))
								{
									string filterBy = RowFilter.GetColumnFilterBy(modelColumn);
									// Ranges whose Row is -1 (whole columns) are never re-filtered
									// here.
									if ((filterBy != null) && (filterBy.Length > 0) && (range.Row != -1 && range.Row != -1))
									{
										AutoFilterColumn(viewColumn, filterBy, 0);
										filtered = true;
									}
								}
							}
							if (filtered)
								InvalidateRowFilter(true, true);
						}
					}
				}
			}
		}
		/// <summary>
		/// Does nothing when the list is null or empty. For each range it raises CellChanged when
		/// raiseCellChanged is set. It then visits every view, calling InvalidateRange before
		/// InvalidateRangeWithFlags when both flags are set. Range coordinates are passed through
		/// unchanged, including any -1 markers.
		/// </summary>
		internal void InvalidateCellRanges(System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> ranges, bool raiseCellChanged, bool invalidateWithFlags, bool invalidateRange)
		{
			if (ranges == null)
				return;
			if (ranges.Count > 0)
			{
				foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
				{
					if (raiseCellChanged)
						RaiseCellChanged(range.Row, range.Column, range.RowCount, range.ColumnCount);
					if (invalidateWithFlags || invalidateRange)
					{
						foreach (SpreadView view in this.spreadViews)
						{
							if (invalidateRange)
								view.InvalidateRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
							if (invalidateWithFlags)
								view.InvalidateRangeWithFlags(range.Row, range.Column, range.RowCount, range.ColumnCount, false, false);
						}
					}
				}
			}
		}
		/// <summary>
		/// The single-cell overloads use a 1x1 range. Overloads without isCombinable pass false.
		/// All of them end in the CellRange[] overload.
		/// </summary>
		public void SetConditionalFormatting(int row, int column, params IConditionalFormattingRule[] rules)
		{
			SetConditionalFormatting(row, column, 1, 1, false, rules);
		}
		public void SetConditionalFormatting(int row, int column, bool isCombinable, params IConditionalFormattingRule[] rules)
		{
			SetConditionalFormatting(row, column, 1, 1, isCombinable, rules);
		}
		public void SetConditionalFormatting(int row, int column, int rowCount, int columnCount, params IConditionalFormattingRule[] rules)
		{
			SetConditionalFormatting(new FarPoint.Win.Spread.Model.CellRange[] { new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount) }, false, rules);
		}
		public void SetConditionalFormatting(int row, int column, int rowCount, int columnCount, bool isCombinable, params IConditionalFormattingRule[] rules)
		{
			SetConditionalFormatting(new FarPoint.Win.Spread.Model.CellRange[] { new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount) }, isCombinable, rules);
		}
		public void SetConditionalFormatting(FarPoint.Win.Spread.Model.CellRange[] cellRanges, params IConditionalFormattingRule[] rules)
		{
			SetConditionalFormatting(cellRanges, false, rules);
		}
		/// <summary>
		/// The same isInitializing value is passed for all three of AddRulesToModel's flags, so the
		/// outcome depends on whether the sheet is inside initialization.
		/// </summary>
		public void SetConditionalFormatting(FarPoint.Win.Spread.Model.CellRange[] cellRanges, bool isCombinable, params IConditionalFormattingRule[] rules)
		{
			ConditionalFormattingUtils.AddRulesToModel(conditionalFormatting, cellRanges, isCombinable, isInitializing, isInitializing, isInitializing, rules);
		}
		/// <summary>
		/// A null array and null entries are skipped. Each remaining ConditionalFormatting is added
		/// to the current model unchanged.
		/// </summary>
		public void SetConditionalFormatting(params ConditionalFormatting[] cfs)
		{
			if (cfs != null)
			{
				foreach (ConditionalFormatting cf in cfs)
				{
					if (cf != null)
						conditionalFormatting.Add(cf);
				}
			}
		}
		/// <summary>
		/// Null when the worksheet's internal validations object is not a DataValidationManager;
		/// callers below check for this before use.
		/// </summary>
		internal DataValidationManager ValidationsInternal
		{
			get
			{
				return Worksheet.DataValidationsInternal as DataValidationManager;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public GrapeCity.Spreadsheet.DataValidations Validations
		{
			get
			{
				return ((GrapeCity.Spreadsheet.Worksheet)this.Worksheet).DataValidations;
			}
		}
		/// <summary>
		/// Returns true without checking anything when there is no manager or it holds no
		/// validations. Row and column are mapped to model indices only when the sheet has mapped
		/// rows or columns. The value is still read with GetValue at the view coordinates.
		/// </summary>
		public bool Validate(int row, int column, bool doAction)
		{
			bool valid = true;
			if ((ValidationsInternal != null) && (ValidationsInternal.Count != 0))
			{
				int modelRow = row;
				int modelColumn = column;
				if (HasMappedRow)
				{
					modelRow = GetModelRowFromViewRow(row);
				}
				if (HasMappedColumn)
				{
					modelColumn = GetModelColumnFromViewColumn(column);
				}
				ValidateActionContext context;
				valid = ValidationsInternal.m_a(modelRow, modelColumn, doAction, ValidateReasons.CellValidating | ValidateReasons.EndEdit | ValidateReasons.CancelEdit, null, GetValue(row, column), out context, (GrapeCity.Spreadsheet.Win.DataValidationEnum)2);
				// Pending results are shown only when doAction is set and views exist. For each
				// view the anchor point is the middle of the cell's bottom edge in the active
				// viewport. For example, a cell rectangle with X 100, Width 60 and Bottom 40 gives
				// the point (130, 40).
				if (doAction && context.pending != null && context.pending.Count > 0 && SpreadViews != null && SpreadViews.Count > 0)
				{
					foreach (SpreadView view in SpreadViews)
					{
						System.Drawing.Rectangle cellRect = view.GetCellRectangle(view.GetActiveRowViewportIndex(), view.GetActiveColumnViewportIndex(), row, column);
						ValidationsInternal.m_d(context.pending, view.Owner, new System.Drawing.Point(cellRect.Right - cellRect.Width / 2, cellRect.Bottom));
					}
				}
				if (doAction)
				{
					// The repaint uses model coordinates for the single validated cell.
					InvalidateViewRegion(modelRow, modelColumn, 1, 1, 0, 0);
				}
			}
			return valid;
		}
		/// <summary>
		/// Validations is cast directly to DataValidationManager, so a different implementation
		/// makes this throw InvalidCastException. The single range is wrapped in a one-element
		/// array.
		/// </summary>
		public void AddValidators(FarPoint.Win.Spread.Model.CellRange cellRange, params BaseDataValidator[] validators)
		{
			DataValidationManager manager = (DataValidationManager)this.Validations;
			manager.m_l(new FarPoint.Win.Spread.Model.CellRange[] { cellRange }, true, validators);
		}
		public void AddValidators(FarPoint.Win.Spread.Model.CellRange[] cellRanges, params BaseDataValidator[] validators)
		{
			DataValidationManager manager = (DataValidationManager)this.Validations;
			manager.m_l(cellRanges, true, validators);
		}
		/// <summary>
		/// Only SelfCreatingDataValidation entries contribute, and only those of their validators
		/// that are BaseDataValidator instances. Null is returned rather than an empty array when
		/// nothing matches.
		/// </summary>
		public BaseDataValidator[] GetValidators(int row, int column, int rowCount, int columnCount)
		{
			DataValidationManager manager = (DataValidationManager)this.Validations;
			System.Collections.Generic.List<GrapeCity.Spreadsheet.DataValidation> validations = manager.Find(row, column, rowCount, columnCount, (GrapeCity.Spreadsheet.Win.DataValidationEnum)1);
			if (validations != null)
			{
				System.Collections.Generic.List<BaseDataValidator> result = new System.Collections.Generic.List<BaseDataValidator>();
				foreach (GrapeCity.Spreadsheet.DataValidation validation in validations)
				{
					SelfCreatingDataValidation selfCreating = validation as SelfCreatingDataValidation;
					if (selfCreating != null)
					{
						GrapeCity.Spreadsheet.DataValidator[] validators = selfCreating.GetDataValidator();
						if (validators != null)
						{
							for (int index = 0; index < validators.Length; index++)
							{
								BaseDataValidator validator = validators[index] as BaseDataValidator;
								if (validator != null)
								{
									result.Add(validator);
								}
							}
						}
					}
				}
				if (result.Count > 0)
				{
					return result.ToArray();
				}
			}
			return null;
		}
		/// <summary>
		/// No-op when there is no manager or it holds no validations.
		/// </summary>
		public void ClearValidators(int row, int column, int rowCount, int columnCount)
		{
			if ((ValidationsInternal != null) && (ValidationsInternal.Count != 0))
			{
				ValidationsInternal.m_k(row, column, rowCount, columnCount, true);
			}
		}
		/// <summary>
		/// While initializing, nothing is created yet. The arguments are packed into a
		/// DataValidationInfo, batchingValidations is set, the info is handed to the manager
		/// through m_o, and null is returned. Outside initialization, the ranges become references
		/// and the validation is created immediately.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public GrapeCity.Spreadsheet.DataValidation AddValidation(FarPoint.Win.Spread.Model.CellRange[] cellRanges, GrapeCity.Spreadsheet.DataValidationType type, GrapeCity.Spreadsheet.DataValidationOperator @operator, GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle, string formula1, string formula2 = null, bool ignoreBlank = true, bool inCellDropdown = true, bool showInput = true, string inputTitle = null, string inputMessage = null, bool showError = true, string errorTitle = null, string errorMessage = null)
		{
			DataValidationManager manager;
			DataValidationInfo info;
			if (isInitializing)
			{
				manager = (DataValidationManager)this.Validations;
				this.batchingValidations = true;
				info = new DataValidationInfo();
				info.a = CellRangeListOps.ToReferenceArray(cellRanges);
				info.f = (int)type;
				info.e = @operator;
				info.g = errorStyle;
				info.c = formula1;
				info.d = formula2;
				info.i = inCellDropdown;
				info.h = ignoreBlank;
				info.k = inputMessage;
				info.j = inputTitle;
				info.n = showError;
				info.o = showInput;
				info.m = errorMessage;
				info.l = errorTitle;
				manager.m_o(info);
				return null;
			}
			GrapeCity.Spreadsheet.Reference[] references = CellRangeListOps.ToReferenceArray(cellRanges);
			return AddDataValidationInternal(references, type, @operator, errorStyle, formula1, formula2, ignoreBlank, inCellDropdown, showInput, inputTitle, inputMessage, showError, errorTitle, errorMessage);
		}
		/// <summary>
		/// Type, operator, error style and both formulas go to AddDataValidation together with the
		/// top-left cell that FindTopLeft reports for the references. The remaining settings are
		/// applied afterwards. When every argument equals its default, the new validation is
		/// removed again by clearing its references and null is returned.
		/// </summary>
		internal GrapeCity.Spreadsheet.DataValidation AddDataValidationInternal(GrapeCity.Spreadsheet.Reference[] references, GrapeCity.Spreadsheet.DataValidationType type, GrapeCity.Spreadsheet.DataValidationOperator @operator, GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle, string formula1, string formula2 = null, bool ignoreBlank = true, bool inCellDropdown = true, bool showInput = true, string inputTitle = null, string inputMessage = null, bool showError = true, string errorTitle = null, string errorMessage = null)
		{
			int topRow;
			int leftColumn;
			GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(references, out topRow, out leftColumn);
			GrapeCity.Spreadsheet.DataValidation validation = ((DataValidationManager)this.Validations).AddDataValidation(topRow, leftColumn, references, type, errorStyle, @operator, true, formula1, formula2);
			if (validation != null)
			{
				if (IsDefaultValidation(type, @operator, errorStyle, formula1, formula2, ignoreBlank, inCellDropdown, showInput, inputTitle, inputMessage, showError, errorTitle, errorMessage))
				{
					((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)this.Validations).Clear(references);
					validation = null;
				}
				else
				{
					validation.IgnoreBlank = ignoreBlank;
					validation.InCellDropdown = inCellDropdown;
					validation.ShowInput = showInput;
					validation.InputTitle = inputTitle;
					validation.InputMessage = inputMessage;
					validation.ShowError = showError;
					validation.ErrorTitle = errorTitle;
					validation.ErrorMessage = errorMessage;
				}
				// Reached only when a validation was created; resets batching to match the
				// initialization state.
				this.batchingValidations = isInitializing;
			}
			return validation;
		}
		/// <summary>
		/// True only for type Any, operator Between, style Stop, null or empty formulas, titles and
		/// messages, and all four booleans true. These match the optional-parameter defaults of
		/// AddValidation.
		/// </summary>
		bool IsDefaultValidation(GrapeCity.Spreadsheet.DataValidationType type, GrapeCity.Spreadsheet.DataValidationOperator @operator, GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle, string formula1, string formula2, bool ignoreBlank, bool inCellDropdown, bool showInput, string inputTitle, string inputMessage, bool showError, string errorTitle, string errorMessage)
		{
			return (((((((((type == GrapeCity.Spreadsheet.DataValidationType.Any && @operator == GrapeCity.Spreadsheet.DataValidationOperator.Between && errorStyle == GrapeCity.Spreadsheet.DataValidationErrorStyle.Stop && string.IsNullOrEmpty(formula1)) && string.IsNullOrEmpty(formula2)) && ignoreBlank) && inCellDropdown) && showInput) && string.IsNullOrEmpty(inputTitle)) && string.IsNullOrEmpty(inputMessage)) && showError) && string.IsNullOrEmpty(errorTitle)) && string.IsNullOrEmpty(errorMessage);
		}
		/// <summary>
		/// Safe to call when no model is set.
		/// </summary>
		public void ClearConditionalFormatings()
		{
			if (conditionalFormatting != null)
				conditionalFormatting.Clear();
		}
		public void ClearConditionalFormating(int row, int column)
		{
			ClearConditionalFormating(row, column, 1, 1);
		}
		/// <summary>
		/// m_g is called only when Find reports at least one formatting in the range. The model is
		/// cast to ConditionalFormattingHost. Coordinates are passed without view-to-model mapping.
		/// </summary>
		public void ClearConditionalFormating(int row, int column, int rowCount, int columnCount)
		{
			ConditionalFormatting[] found = conditionalFormatting.Find(row, column, rowCount, columnCount);
			if ((found != null) && (found.Length != 0))
			{
				((ConditionalFormattingHost)conditionalFormatting).m_g(row, column, rowCount, columnCount);
			}
		}
		/// <summary>
		/// Returns Find's result directly, whatever it is for an empty match. Coordinates are used
		/// as given.
		/// </summary>
		public ConditionalFormatting[] GetConditionalFormatting(int row, int column, int rowCount, int columnCount)
		{
			return conditionalFormatting.Find(row, column, rowCount, columnCount);
		}
		public ConditionalFormatting[] GetConditionalFormatting(int row, int column)
		{
			return conditionalFormatting.Find(row, column, 1, 1);
		}
		/// <summary>
		/// The shape accessors delegate to DrawingContainer. With no container they return false,
		/// -1 or null, or do nothing.
		/// </summary>
		public virtual bool RemoveShape(string name)
		{
			bool removed = false;
			if (DrawingContainer != null)
			{
				removed = DrawingContainer.RemoveShape(name);
			}
			return removed;
		}
		public virtual void ClearShapes()
		{
			if (DrawingContainer != null)
			{
				DrawingContainer.ClearShapes();
			}
		}
		public virtual bool JoinShapes(string destinationShapeName, string sourceShapeName)
		{
			bool joined = false;
			if (DrawingContainer != null)
			{
				joined = DrawingContainer.JoinShapes(destinationShapeName, sourceShapeName);
			}
			return joined;
		}
		public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape)
		{
			int index = -1;
			if (DrawingContainer != null)
			{
				index = DrawingContainer.AddShape(shape);
			}
			return index;
		}
		/// <summary>
		/// The shape's top-left is the sum of the heights of the rows before row and the widths of
		/// the columns before column. When trailing frozen rows exist, the frozen row height is
		/// added once as the loop passes row unfrozenRowCount-1; columns work the same way.
		/// Example: 10 rows with 2 trailing frozen give unfrozenRowCount 8, so placing at row 9
		/// adds GetFrozenRowHeight when r is 7. Only the upper bounds are checked.
		/// </summary>
		public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape, int row, int column)
		{
			int index = -1;
			if (DrawingContainer != null && row < RowCount && column < ColumnCount)
			{
				shape.Top = 0;
				shape.Left = 0;
				int unfrozenRowCount = RowCount - this.frozenTrailingRowCount;
				int unfrozenColumnCount = ColumnCount - this.frozenTrailingColumnCount;
				for (int r = 0; r < row; r++)
				{
					if (this.frozenTrailingRowCount > 0 && r == unfrozenRowCount - 1)
					{
						shape.Top += DrawingContainer.GetFrozenRowHeight();
					}
					shape.Top += GetRowHeight(r);
				}
				for (int c = 0; c < column; c++)
				{
					if (this.frozenTrailingColumnCount > 0 && c == unfrozenColumnCount - 1)
					{
						shape.Left += DrawingContainer.GetFrozenColumnWidth();
					}
					shape.Left += GetColumnWidth(c);
				}
				index = DrawingContainer.AddShape(shape);
			}
			return index;
		}
		/// <summary>
		/// Every index and offset must be non-negative and inside the sheet, or -1 is returned.
		/// When attached, the anchor starts and ends in the same cell with the end offsets one
		/// pixel past the start, and the position comes from the anchor. When not attached, the
		/// anchor uses zero start offsets and the pixel offsets are added to the cell's origin.
		/// </summary>
		public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape, int row, int column, int rowPixelOffset, int columnPixelOffset, bool attachedToCell)
		{
			int index = -1;
			FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer container = DrawingContainer;
			if ((container != null) && 0 <= row && row < RowCount && 0 <= column && column < ColumnCount && 0 <= rowPixelOffset && 0 <= columnPixelOffset)
			{
				shape.Top = 0;
				shape.Left = 0;
				ShapeAnchor anchor = new ShapeAnchor();
				if (attachedToCell)
				{
					anchor.p_a = row;
					anchor.p_c = rowPixelOffset;
					anchor.p_b = column;
					anchor.p_d = columnPixelOffset;
					anchor.p_e = row;
					anchor.p_g = rowPixelOffset + 1;
					anchor.p_f = column;
					anchor.p_h = columnPixelOffset + 1;
					shape.Top = container.GetRangeTop(anchor);
					shape.Left = container.GetRangeLeft(anchor);
				}
				else
				{
					anchor.p_a = row;
					anchor.p_c = 0;
					anchor.p_b = column;
					anchor.p_d = 0;
					anchor.p_e = row;
					anchor.p_g = rowPixelOffset;
					anchor.p_f = column;
					anchor.p_h = columnPixelOffset;
					shape.Top = container.GetRangeTop(anchor) + rowPixelOffset;
					shape.Left = container.GetRangeLeft(anchor) + columnPixelOffset;
				}
				index = DrawingContainer.AddShape(shape);
				// Only attached shapes that move with cells get their bounds cached and the start
				// cell and offsets written into bkd.
				if (attachedToCell && shape.DynamicMove)
				{
					DrawingContainer.CacheShapeBounds(shape);
					shape.bkd.p_a = row;
					shape.bkd.p_c = rowPixelOffset;
					shape.bkd.p_b = column;
					shape.bkd.p_d = columnPixelOffset;
				}
			}
			return index;
		}
		/// <summary>
		/// The range must be ordered. The end cell may not come before the start cell. On the same
		/// row the end row offset must exceed the start one, and the same rule applies to columns.
		/// If any check fails, -1 is returned and the shape is not touched.
		/// </summary>
		public virtual int AddShape(FarPoint.Win.Spread.DrawingSpace.PSShape shape, int fromRow, int fromColumn, int fromRowPixelOffset, int fromColumnPixelOffset, int toRow, int toColumn, int toRowPixelOffset, int toColumnPixelOffset, bool attachedToCell)
		{
			int index = -1;
			FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer container = DrawingContainer;
			if ((DrawingContainer != null) && (0 <= fromRow && fromRow <= toRow && toRow < RowCount && 0 <= fromColumn && fromColumn <= toColumn && toColumn < ColumnCount && 0 <= fromRowPixelOffset && 0 <= toRowPixelOffset))
			{
				if (toRow > fromRow || (toRow == fromRow && toRowPixelOffset > fromRowPixelOffset))
				{
					if (0 <= fromColumnPixelOffset && 0 <= toColumnPixelOffset)
					{
						if (toColumn > fromColumn || (toColumn == fromColumn && toColumnPixelOffset > fromColumnPixelOffset))
						{
							shape.Top = 0;
							shape.Left = 0;
							ShapeAnchor anchor = new ShapeAnchor();
							int left = 0, top = 0, width = 0, height = 0;
							anchor.p_a = fromRow;
							anchor.p_b = fromColumn;
							anchor.p_e = toRow;
							anchor.p_f = toColumn;
							if (attachedToCell)
							{
								anchor.p_c = fromRowPixelOffset;
								anchor.p_d = fromColumnPixelOffset;
								anchor.p_g = toRowPixelOffset;
								anchor.p_h = toColumnPixelOffset;
								top = container.GetRangeTop(anchor);
								left = container.GetRangeLeft(anchor);
								height = container.GetRangeHeight(anchor);
								width = container.GetRangeWidth(anchor);
							}
							else
							{
								// When not attached, a zero-offset anchor gives the cell block's
								// rectangle, and the offsets are then applied. Example: if
								// GetRangeTop returns 20 and GetRangeHeight returns 40, a start
								// offset of 5 and an end offset of 3 give top 25 and height 60 + 3
								// - 25 = 38.
								anchor.p_c = 0;
								anchor.p_d = 0;
								anchor.p_g = 0;
								anchor.p_h = 0;
								int rangeTop = container.GetRangeTop(anchor);
								int rangeLeft = container.GetRangeLeft(anchor);
								int rangeBottom = rangeTop + container.GetRangeHeight(anchor);
								int rangeRight = rangeLeft + container.GetRangeWidth(anchor);
								top = rangeTop + fromRowPixelOffset;
								left = rangeLeft + fromColumnPixelOffset;
								height = rangeBottom + toRowPixelOffset - top;
								width = rangeRight + toColumnPixelOffset - left;
							}
							// Attached shapes that both move and size keep any computed size that
							// is nonzero and take the shape's current size for a zero one. Other
							// shapes use the computed size only when both dimensions are positive;
							// otherwise they keep their current size at the computed position.
							if (attachedToCell && shape.DynamicMove && shape.DynamicSize)
							{
								if (width == 0)
									width = shape.Width;
								if (height == 0)
									height = shape.Height;
								shape.SetBounds(left, top, width, height);
							}
							else if (width > 0 && height > 0)
							{
								shape.SetBounds(left, top, width, height);
							}
							else
							{
								shape.SetBounds(left, top, shape.Width, shape.Height);
							}
							index = DrawingContainer.AddShape(shape);
							// Attached shapes receive a new anchor keyed by their unique
							// identifier, holding all eight cell and offset values. It is stored
							// in bkd before UpdateShapeMove runs.
							if (attachedToCell)
							{
								anchor = new ShapeAnchor(shape.UniqueIdentifier.ToString());
								anchor.p_a = fromRow;
								anchor.p_b = fromColumn;
								anchor.p_c = fromRowPixelOffset;
								anchor.p_d = fromColumnPixelOffset;
								anchor.p_e = toRow;
								anchor.p_f = toColumn;
								anchor.p_g = toRowPixelOffset;
								anchor.p_h = toColumnPixelOffset;
								shape.bkd = anchor;
								DrawingContainer.UpdateShapeMove(shape);
							}
						}
					}
				}
			}
			return index;
		}
		public virtual FarPoint.Win.Spread.DrawingSpace.PSShape GetShape(string name)
		{
			FarPoint.Win.Spread.DrawingSpace.PSShape shape = null;
			if (DrawingContainer != null)
			{
				shape = DrawingContainer.GetShape(name);
			}
			return shape;
		}
		[FarPoint.Win.FpDescription("SheetView.DrawingContainer")][System.ComponentModel.Browsable(false)][System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public virtual FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer DrawingContainer
		{
			get
			{
				return shapesContainer;
			}
			set
			{
				// The outgoing container's SheetView link is cleared before the new container is
				// linked to this sheet.
				if (shapesContainer != null)
					shapesContainer.SheetView = null;
				shapesContainer = value;
				if (shapesContainer != null)
					shapesContainer.SheetView = this;
			}
		}
		/// <summary>
		/// The designer serializes the container only when it holds objects.
		/// </summary>
		internal bool ShouldSerializeDrawingContainer()
		{
			return shapesContainer.ContainedObjects.Count > 0;
		}
		[FarPoint.Win.FpDescription("SheetView.NotesContainer")][System.ComponentModel.Browsable(false)][System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)][System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer NotesContainer
		{
			get
			{
				return notesContainer;
			}
			set
			{
				notesContainer = value;
			}
		}
		/// <summary>
		/// False when there is no notes container or it holds no objects.
		/// </summary>
		internal bool ShouldSerializeNotesContainer()
		{
			if (notesContainer == null)
				return false;
			return notesContainer.ContainedObjects.Count > 0;
		}
		/// <summary>
		/// View coordinates are mapped to model coordinates to find the note. Nothing happens when
		/// there is no container or no note at that cell.
		/// </summary>
		public void SetNoteBounds(int row, int column, int x, int y, int width, int height)
		{
			if (notesContainer != null)
			{
				int modelRow = GetModelRowFromViewRow(row);
				int modelColumn = GetModelColumnFromViewColumn(column);
				FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = notesContainer.FindNote(modelRow, modelColumn);
				if (note != null)
				{
					note.SetBounds(x, y, width, height);
				}
			}
		}
		/// <summary>
		/// Returns Rectangle.Empty when there is no container or no note. Right-to-left mode and
		/// scale come from the first view; with no views the result is left-to-right at scale 1.
		/// </summary>
		public System.Drawing.Rectangle GetNoteBounds(int row, int column)
		{
			System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Empty;
			if (notesContainer != null)
			{
				int modelRow = GetModelRowFromViewRow(row);
				int modelColumn = GetModelColumnFromViewColumn(column);
				FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = notesContainer.FindNote(modelRow, modelColumn);
				bool rightToLeft = false;
				if (this.spreadViews.Count > 0)
				{
					rightToLeft = ((SpreadView)this.spreadViews[0]).IsRightToLeft();
				}
				bounds = CalculateNoteBounds(note, rightToLeft, this.spreadViews.Count > 0 ? ((SpreadView)this.spreadViews[0]).OwnerScaleDimension : 1f);
			}
			return bounds;
		}
		/// <summary>
		/// Bounds are relative to the note's anchor point. The scale is rounded up to an integer
		/// and used as a divisor only in the left-to-right branch. Example: scale 1.25 gives factor
		/// 2, so Left 300 with anchor X 100 yields X (300-100)/2 = 100, using integer division. The
		/// right-to-left branch mirrors X as AnchorPoint.X - Left - Width.
		/// </summary>
		internal static System.Drawing.Rectangle CalculateNoteBounds(FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note, bool rightToLeft, float scale)
		{
			System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Empty;
			if (note != null)
			{
				int scaleFactor = (int)System.Math.Ceiling(scale);
				if (rightToLeft)
				{
					bounds = new System.Drawing.Rectangle(note.AnchorPoint.X - note.Left - note.Width, note.Top - note.AnchorPoint.Y, note.Width, note.Height);
				}
				else
				{
					bounds = new System.Drawing.Rectangle((note.Left - note.AnchorPoint.X) / scaleFactor, (note.Top - note.AnchorPoint.Y) / scaleFactor, note.Width / scaleFactor, note.Height / scaleFactor);
				}
			}
			return bounds;
		}
		/// <summary>
		/// Uses the sheet's own row filter.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void SetFilteredColumn(int column, string filterBy)
		{
			SetFilteredColumn(rowFilter, column, filterBy);
		}
		/// <summary>
		/// A null filter is ignored. The view column is mapped to its model column before the
		/// filter string is stored.
		/// </summary>
		public void SetFilteredColumn(IRowFilter rowFilter, int column, string filterBy)
		{
			if (rowFilter == null)
				return;
			int modelColumn = GetModelColumnFromViewColumn(column);
			rowFilter.SetColumnFilterBy(modelColumn, filterBy);
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ResetFilteredColumn(int column)
		{
			ResetRowFilterColumn(rowFilter, column);
		}
		/// <summary>
		/// Skipped when there is no filter or while filterResetSuppressed is set. A column is reset
		/// by setting its filterBy to null.
		/// </summary>
		internal void ResetRowFilterColumn(IRowFilter filter, int column)
		{
			if (filter == null || this.filterResetSuppressed)
				return;
			int modelColumn = GetModelColumnFromViewColumn(column);
			filter.SetColumnFilterBy(modelColumn, null);
		}
		/// <summary>
		/// Nothing happens without a row filter. Otherwise rowFilter is cast to DefaultRowFilter,
		/// so any other filter type throws InvalidCastException, and its SpreadCommonAutoFilter is
		/// re-applied.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void InvalidateRowFilter(bool clear, bool forceInvalidate)
		{
			if (rowFilter == null)
				return;
			ApplyRowFilter(((DefaultRowFilter)rowFilter).SpreadCommonAutoFilter, clear, forceInvalidate, -1);
		}
	}
}
#pragma warning restore 1591
#pragma warning restore 618
#pragma warning restore 169
