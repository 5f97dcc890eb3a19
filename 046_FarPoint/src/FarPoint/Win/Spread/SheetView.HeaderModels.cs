/*
 * Property setters that install the data, style and axis models for a sheet's row header, column
 * header, column footer and main row and column axes, keeping each field mirrored in
 * documentModels. The header and footer data and style setters follow one path: detach the sheet's
 * handler from the current model, then copy the incoming model into the existing worksheet-bound
 * Sub* instance, wrap a Sub* model from another worksheet in a new one bound to this worksheet, or
 * store the incoming model as is; then reattach the handler and fire a property-changed
 * notification. The data-model setters also compare old and new header or footer sizes and raise
 * add or remove events. Installing a non-Sub* header data model calls a Reset*HeaderModels helper,
 * which swaps worksheet-bound style, span and axis models for standalone defaults.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
		#region Properties

		#region Data Model

		/// <summary>
		/// Row header cell data; its ColumnCount is the number of row header columns, and the
		/// setter turns changes to that count into add or remove column notifications.
		/// </summary>
		internal ISheetDataModel RowHeaderDataModel
		{
			get
			{
				return rowHeaderDataModel;
			}
			set
			{
				// A null value is not rejected here, unlike the column header and footer setters:
				// it becomes a fresh default model with one row per data row and a single column.
				if (value == null)
				{
					value = new DefaultSheetDataModel(this.dataModel.RowCount, 1);
				}

				// Both counts are taken before the swap, so the difference raised below compares
				// the model in place before the call with the incoming one.
				int newCount = value.ColumnCount;
				int oldCount = rowHeaderDataModel.ColumnCount;
				// The handler is detached here and reattached after the branches, so it ends up on
				// whichever instance the field holds at the end, whether the old one or a new one.
				rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);

				SubDefaultSheetDataModel newModel = value as SubDefaultSheetDataModel;
				SubDefaultSheetDataModel oldModel = rowHeaderDataModel as SubDefaultSheetDataModel;
				// Outside deserialization, when both models are worksheet-bound Sub* models, the
				// incoming contents are copied into the existing instance and the field keeps its
				// reference. During deserialization this branch is skipped, and a same-worksheet
				// model is stored directly by the last branch.
				if (!deserializing && oldModel != null && newModel != null)
				{
					oldModel.CopyFrom(newModel);
				}
				else if (newModel != null && newModel._worksheet != worksheet)
				{
					// Reached when the incoming Sub* model belongs to another worksheet: its
					// contents are copied into an instance bound to this worksheet instead of
					// sharing the foreign one.
					if (oldModel != null)
					{
						oldModel.CopyFrom(newModel);
					}
					else
					{
						// A new worksheet-bound model, sized from the worksheet's row count and
						// row header column count, receives the copy and becomes both the field
						// and its documentModels mirror.
						oldModel = new SubDefaultSheetDataModel(worksheet.RowCount, worksheet.RowHeader.ColumnCount, worksheet, Side.Side2);
						oldModel.CopyFrom(newModel);
						rowHeaderDataModel = documentModels.RowHeaderDataModel2 = oldModel;
					}
				}
				else
				{
					// Any other model, including a Sub* model of this worksheet during
					// deserialization, is stored as is.
					rowHeaderDataModel = documentModels.RowHeaderDataModel2 = value;

					// A model not bound to the worksheet makes the worksheet-bound header style,
					// span and axis models stale, so they are replaced. This runs after the
					// assignment because ResetRowHeaderModels reads the new column count through
					// RowHeaderDataModel.
					if (!(value is SubDefaultSheetDataModel))
					{
						ResetRowHeaderModels();
					}
				}

				rowHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				// Size notifications are skipped during full deserialization but still raised
				// while a section is deserialized. Example: going from 1 to 3 columns calls
				// OnAddRowHeaderColumns(1, 2); going from 3 to 1 calls OnRemoveRowHeaderColumns(1,
				// 2), starting at the first removed index.
				if (!deserializing || isDeserializingSection)
				{
					if (newCount > oldCount)
					{
						OnAddRowHeaderColumns(oldCount, newCount - oldCount);
					}
					else if (newCount < oldCount)
					{
						this.OnRemoveRowHeaderColumns(newCount, oldCount - newCount);
					}
				}

				FirePropertyChanged("RowHeaderDataModel");
			}
		}

		/// <summary>
		/// Column header cell data; the header size here is the model's RowCount, and the setter
		/// mirrors the row header setter with rows in place of columns.
		/// </summary>
		internal ISheetDataModel ColumnHeaderDataModel
		{
			get
			{
				return this.columnHeaderDataModel;
			}
			set
			{
				// Unlike RowHeaderDataModel, null is rejected instead of being replaced with a
				// default.
				if (value == null)
				{
					throw new ArgumentNullException("ColumnHeaderDataModel");
				}

				int newCount = value.RowCount;
				int oldCount = columnHeaderDataModel.RowCount;
				this.columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);

				SubDefaultSheetDataModel newModel = value as SubDefaultSheetDataModel;
				SubDefaultSheetDataModel oldModel = columnHeaderDataModel as SubDefaultSheetDataModel;
				if (!deserializing && newModel != null && oldModel != null)
				{
					oldModel.CopyFrom(newModel);
				}
				else if (newModel != null && newModel._worksheet != worksheet)
				{
					if (oldModel != null)
					{
						oldModel.CopyFrom(newModel);
					}
					else
					{
						// The worksheet-bound replacement takes the worksheet's column header row
						// count and column count and is created with Side.Side0, where the row
						// header uses Side.Side2.
						oldModel = new SubDefaultSheetDataModel(worksheet.ColumnHeader.RowCount, worksheet.ColumnCount, worksheet, Side.Side0);
						oldModel.CopyFrom(newModel);
						this.columnHeaderDataModel = this.documentModels.ColumnHeaderDataModel2 = oldModel;
					}
				}
				else
				{
					this.columnHeaderDataModel = this.documentModels.ColumnHeaderDataModel2 = value;
					if (!(value is SubDefaultSheetDataModel))
					{
						ResetColumnHeaderModels();
					}

				}

				this.columnHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				// Example: replacing a 2-row header with a 1-row model calls
				// OnRemoveColumnHeaderRows(1, 1).
				if (!deserializing || isDeserializingSection)
				{
					if (newCount > oldCount)
					{
						OnAddColumnHeaderRows(oldCount, newCount - oldCount);
					}
					else if (newCount < oldCount)
					{
						OnRemoveColumnHeaderRows(newCount, oldCount - newCount);
					}
				}

				FirePropertyChanged("ColumnHeaderDataModel");
			}
		}

		/// <summary>
		/// Replaces any column header style, span or axis model that is tied to the worksheet with
		/// a standalone default sized to the current header. Models of other types are left
		/// untouched.
		/// </summary>
		private void ResetColumnHeaderModels()
		{
			int columnCount = ColumnCount;

			if (this.columnHeaderStyleModel is SubDefaultSheetStyleModel)
			{
				// Each replacement detaches the sheet's handler from the outgoing model and
				// attaches it to the new one, so the discarded model no longer calls into the
				// sheet.
				this.columnHeaderStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
				documentModels.ColumnHeaderStyleModel2 = this.columnHeaderStyleModel = new DefaultSheetStyleModel(ColumnHeaderRowCount, columnCount);
				// The new style model gets the sheet's column header direct style at (-1, -1) and
				// is bound before its handler is attached.
				this.columnHeaderStyleModel.SetDirectInfo(-1, -1, ColumnHeaderDirectStyle);
				BindColumnHeaderStyle();
				this.columnHeaderStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
			}

			// The GetType comparison matches DefaultSheetSpanModel exactly, so subclasses are
			// kept; an exact DefaultSheetSpanModel is replaced only when its Sheet is set.
			if (this.columnHeaderSpanModel is SubDefaultSheetSpanModel || (this.columnHeaderSpanModel != null && this.columnHeaderSpanModel.GetType() == typeof(DefaultSheetSpanModel) && ((DefaultSheetSpanModel)this.columnHeaderSpanModel).Sheet != null))
			{
				this.columnHeaderSpanModel.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
				documentModels.ColumnHeaderSpanModel2 = this.columnHeaderSpanModel = new DefaultSheetSpanModel();
				this.columnHeaderSpanModel.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
			}

			// No Changed handler is moved for the axis; only the field and its documentModels
			// mirror are replaced, with a vertical axis of ColumnHeaderRowCount entries.
			if (this.columnHeaderAxisModel is SubWorksheetAxisModel)
			{
				columnHeaderAxisModel = new DefaultSheetAxisModel(ColumnHeaderRowCount, SheetAxisOrientation.Vertical, new ColumnHeaderRowAxisParent());
				documentModels.ColumnHeaderRowAxisModel2 = columnHeaderAxisModel;
			}
		}

		/// <summary>
		/// Row header counterpart of ResetColumnHeaderModels, called from the RowHeaderDataModel
		/// setter after the new data model is stored.
		/// </summary>
		private void ResetRowHeaderModels()
		{
			int rowCount = RowCount;

			if (this.rowHeaderStyleModel is SubDefaultSheetStyleModel)
			{
				this.rowHeaderStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
				// Sized from the sheet's row count and the newly stored row header data model's
				// ColumnCount; for example, after installing a 3-column model on a 100-row sheet,
				// the style model is 100 by 3.
				documentModels.RowHeaderStyleModel2 = this.rowHeaderStyleModel = new DefaultSheetStyleModel(rowCount, RowHeaderDataModel.ColumnCount);
				this.rowHeaderStyleModel.SetDirectInfo(-1, -1, RowHeaderDirectStyle);
				BindRowHeaderStyle();
				this.rowHeaderStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
			}

			if (this.rowHeaderSpanModel is SubDefaultSheetSpanModel || (this.rowHeaderSpanModel != null && this.rowHeaderSpanModel.GetType() == typeof(DefaultSheetSpanModel) && ((DefaultSheetSpanModel)this.rowHeaderSpanModel).Sheet != null))
			{
				this.rowHeaderSpanModel.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
				documentModels.RowHeaderSpanModel2 = this.rowHeaderSpanModel = new DefaultSheetSpanModel();
				this.rowHeaderSpanModel.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
			}

			if (this.rowHeaderAxisModel is SubWorksheetAxisModel)
			{
				// The row header axis is horizontal, with one entry per row header column.
				this.rowHeaderAxisModel = new DefaultSheetAxisModel(RowHeaderColumnCount, SheetAxisOrientation.Horizontal, new RowHeaderColumnAxisParent());
				documentModels.RowHeaderColumnAxisModel2 = rowHeaderAxisModel;
			}
		}

		/// <summary>
		/// Column footer cell data, held in ColumnFooterDataModel2 and mirrored in
		/// documentModels.ColumnFooterDataModel3. When the result is an AggregationDataModel, it is
		/// wired to the footer, the sheet's data source and the worksheet before handlers are
		/// reattached.
		/// </summary>
		internal ISheetDataModel ColumnFooterDataModel
		{
			get
			{
				return ColumnFooterDataModel2;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ColumnFooterDataModel");
				}

				int newCount = value.RowCount;
				int oldCount = this.ColumnFooterDataModel2.RowCount;
				this.ColumnFooterDataModel2.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				// An outgoing AggregationDataModel is disposed internally as soon as its handler
				// is removed, before the branches decide which instance the field keeps.
				if (this.ColumnFooterDataModel2 is AggregationDataModel)
				{
					((AggregationDataModel)this.ColumnFooterDataModel2).DisposeInternal();
				}

				SubDefaultSheetDataModel newModel = value as SubDefaultSheetDataModel;
				SubDefaultSheetDataModel oldModel = ColumnFooterDataModel2 as SubDefaultSheetDataModel;
				if (!deserializing && oldModel != null && newModel != null)
				{
					oldModel.CopyFrom(newModel);
				}
				else if (newModel != null && newModel._worksheet != worksheet)
				{
					if (oldModel != null)
					{
						oldModel.CopyFrom(newModel);
					}
					else
					{
						// A worksheet-bound footer model created here starts with a single row.
						oldModel = new SubDefaultSheetDataModel(1, worksheet.ColumnCount, worksheet, Side.Side1);
						oldModel.CopyFrom(newModel);
						ColumnFooterDataModel2 = documentModels.ColumnFooterDataModel3 = oldModel;
					}
				}
				else
				{
					ColumnFooterDataModel2 = documentModels.ColumnFooterDataModel3 = value;
				}
				
				// The steps below act on the model the field holds after the branches, which is
				// not necessarily value.
				var model = ColumnFooterDataModel2 as AggregationDataModel;
				if (model != null)
				{
					model.Holder = this.ColumnFooter;
				}

				if (model != null)
				{
					// With grouping active, the footer aggregates over the group model's
					// TargetModel; otherwise it aggregates over the sheet's data model directly.
					var groupModel = this.dataModel as GroupDataModel;
					if (groupModel != null)
					{
						model.SwapSourceModel(groupModel.TargetModel, true);
					}
					else
					{
						model.SwapSourceModel(this.dataModel, true);
					}
				}

				// The footer sheet is attached only when AreSameSheet reports that the model's
				// footerSheet is not this worksheet, so a model already attached here skips the
				// call.
				if (model != null && !WorksheetFactory.AreSameSheet(model.footerSheet, worksheet))
				{
					model.AttachFooterSheet(worksheet, Enablement.Enabled, true);
				}

				this.ColumnFooterDataModel2.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				// Footer row changes follow the same rule as the header setters; for example,
				// replacing 1 row with 2 calls OnAddColumnFooterRows(1, 1).
				if (!deserializing || isDeserializingSection)
				{
					if (newCount > oldCount)
					{
						OnAddColumnFooterRows(oldCount, newCount - oldCount);
					}
					else if (newCount < oldCount)
					{
						this.OnRemoveColumnFooterRows(newCount, oldCount - newCount);
					}
				}

				FirePropertyChanged("ColumnFooterDataModel");
			}
		}

		/// <summary>
		/// Row header style model. The setter fixes the parent chain of the incoming model,
		/// installs it or copies it into the worksheet-bound instance, and fills in named styles if
		/// the model has none. It then fixes the parent chain again on whatever the field holds,
		/// binds the style and reattaches the handler.
		/// </summary>
		internal ISheetStyleModel RowHeaderStyleModel
		{
			get
			{
				return this.rowHeaderStyleModel;
			}
			set
			{
				// Parent fix-up: a model with no parent gets a RowHeaderStyleParent, but only when
				// RalraNo is null or has a Skin. A model whose parent also supports parents is
				// walked to the end of that chain, and a missing parent there becomes
				// DefaultParent; for example, value.Parent = A with A.Parent null sets A.Parent to
				// DefaultParent.
				if (value is IParentStyleModelSupport)
				{
					var style = (value as IParentStyleModelSupport);
					if (style.Parent == null)
					{
						if (this.RalraNo == null || this.RalraNo.Skin != null)
						{
							style.Parent = new RowHeaderStyleParent();
						}
					}
					else
					{
						IParentStyleModelSupport last = style.Parent as IParentStyleModelSupport;
						if (last != null)
						{
							while (last != null)
							{
								// style advances to each link, so after the loop it is the last
								// model in the chain that supports parents; a parent that does not
								// support parents ends the walk with no change.
								last = (style = last).Parent as IParentStyleModelSupport;
							}

							if (style.Parent == null)
							{
								style.Parent = new DefaultParent();
							}
						}
					}
				}

				this.rowHeaderStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
				// Here newModel holds the current field and oldModel the incoming value, the
				// reverse of the data model setters; CopyFrom still copies from the incoming model
				// into the existing one.
				SubDefaultSheetStyleModel newModel = this.rowHeaderStyleModel as SubDefaultSheetStyleModel;
				SubDefaultSheetStyleModel oldModel = value as SubDefaultSheetStyleModel;
				if (!deserializing && newModel != null && oldModel != null)
				{
					newModel.CopyFrom(oldModel);
				}
				else if (oldModel != null && oldModel._worksheet != worksheet)
				{
					if (newModel != null)
					{
						newModel.CopyFrom(oldModel);
					}
					else
					{
						newModel = new SubDefaultSheetStyleModel(worksheet, Side.Side2);
						newModel.CopyFrom(oldModel);
						rowHeaderStyleModel = documentModels.RowHeaderStyleModel2 = newModel;
					}
				}
				else
				{
					rowHeaderStyleModel = documentModels.RowHeaderStyleModel2 = value;
				}

				// Named styles are given only to a model whose collection is null or empty, so a
				// model that arrives with its own named styles keeps them.
				if (NamedStyles != null)
				{
					if (this.rowHeaderStyleModel is INamedStyleSupport && this.namedStyles != null)
					{
						INamedStyleSupport ns = (INamedStyleSupport)this.rowHeaderStyleModel;
						NamedStyleCollection nsc = ns.NamedStyles;
						if (nsc == null || nsc.Count == 0)
						{
							ns.NamedStyles = NamedStyles;
						}
					}
				}

				// The fix-up is repeated on the field because a copy branch can leave the field
				// holding a different instance than value, whose parent chain the first pass never
				// touched.
				if (this.rowHeaderStyleModel is IParentStyleModelSupport)
				{
					var style = (this.rowHeaderStyleModel as IParentStyleModelSupport);
					if (style.Parent == null)
					{
						if (this.RalraNo == null || this.RalraNo.Skin != null)
						{
							style.Parent = new RowHeaderStyleParent();
						}
					}
					else
					{
						IParentStyleModelSupport last = style.Parent as IParentStyleModelSupport;
						if (last != null)
						{
							while (last != null)
							{
								last = (style = last).Parent as IParentStyleModelSupport;
							}

							if (style.Parent == null)
							{
								style.Parent = new DefaultParent();
							}
						}
					}
				}

				// Binding and all setup above run while OnStyleModelChanged is detached; the
				// handler is attached only afterwards.
				BindRowHeaderStyle();
				this.rowHeaderStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

				FirePropertyChanged("RowHeaderStyleModel");
			}
		}
		
		/// <summary>
		/// Column header counterpart of RowHeaderStyleModel, using ColumnHeaderStyleParent and
		/// Side.Side0.
		/// </summary>
		internal ISheetStyleModel ColumnHeaderStyleModel
		{
			get
			{
				return columnHeaderStyleModel;
			}
			set
			{
				if (value is IParentStyleModelSupport)
				{
					IParentStyleModelSupport style = (value as IParentStyleModelSupport);
					if (style.Parent == null)
					{
						if (this.RalraNo == null || this.RalraNo.Skin != null)
						{
							style.Parent = new ColumnHeaderStyleParent();
						}
					}
					else
					{
						IParentStyleModelSupport last = style.Parent as IParentStyleModelSupport;
						if (last != null)
						{
							while (last != null)
							{
								last = (style = last).Parent as IParentStyleModelSupport;
							}

							if (style.Parent == null)
							{
								style.Parent = new DefaultParent();
							}
						}
					}
				}

				this.columnHeaderStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
				SubDefaultSheetStyleModel newModel = this.columnHeaderStyleModel as SubDefaultSheetStyleModel;
				SubDefaultSheetStyleModel oldModel = value as SubDefaultSheetStyleModel;
				if (!deserializing && newModel != null && oldModel != null)
				{
					newModel.CopyFrom(oldModel);
				}
				else if (oldModel != null && oldModel._worksheet != worksheet)
				{
					if (newModel != null)
					{
						newModel.CopyFrom(oldModel);
					}
					else
					{
						newModel = new SubDefaultSheetStyleModel(worksheet, Side.Side0);
						newModel.CopyFrom(oldModel);
						columnHeaderStyleModel = documentModels.ColumnHeaderStyleModel2 = newModel;
					}
				}
				else
				{
					columnHeaderStyleModel = documentModels.ColumnHeaderStyleModel2 = value;
				}

				if (NamedStyles != null)
				{
					// The type check reads the property, which returns the columnHeaderStyleModel
					// field that was just assigned.
					if (ColumnHeaderStyleModel is INamedStyleSupport && this.namedStyles != null)
					{
						INamedStyleSupport ns = (INamedStyleSupport)ColumnHeaderStyleModel;
						NamedStyleCollection nsc = ns.NamedStyles;
						if (nsc == null || nsc.Count == 0)
						{
							ns.NamedStyles = NamedStyles;
						}
					}
				}

				if (this.columnHeaderStyleModel is IParentStyleModelSupport)
				{
					IParentStyleModelSupport style = (this.columnHeaderStyleModel as IParentStyleModelSupport);
					if (style.Parent == null)
					{
						if (this.RalraNo == null || this.RalraNo.Skin != null)
						{
							style.Parent = new ColumnHeaderStyleParent();
						}
					}
					else
					{
						IParentStyleModelSupport last = style.Parent as IParentStyleModelSupport;
						if (last != null)
						{
							while (last != null)
							{
								last = (style = last).Parent as IParentStyleModelSupport;
							}

							if (style.Parent == null)
							{
								style.Parent = new DefaultParent();
							}
						}
					}
				}

				BindColumnHeaderStyle();
				this.columnHeaderStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

				FirePropertyChanged("ColumnHeaderStyleModel");
			}
		}

		/// <summary>
		/// Column footer counterpart of RowHeaderStyleModel, using ColumnFooterStyleParent and
		/// Side.Side1.
		/// </summary>
		internal ISheetStyleModel ColumnFooterStyleModel
		{
			get
			{
				return this.columnFooterStyleModel;
			}
			set
			{
				if (value is IParentStyleModelSupport)
				{
					IParentStyleModelSupport style = (value as IParentStyleModelSupport);
					if (style.Parent == null)
					{
						if (this.RalraNo == null || this.RalraNo.Skin != null)
						{
							style.Parent = new ColumnFooterStyleParent();
						}
					}
					else
					{
						IParentStyleModelSupport last = style.Parent as IParentStyleModelSupport;
						if (last != null)
						{
							while (last != null)
							{
								last = (style = last).Parent as IParentStyleModelSupport;
							}

							if (style.Parent == null)
							{
								style.Parent = new DefaultParent();
							}
						}
					}
				}

				columnFooterStyleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
				SubDefaultSheetStyleModel newModel = this.columnFooterStyleModel as SubDefaultSheetStyleModel;
				SubDefaultSheetStyleModel oldModel = value as SubDefaultSheetStyleModel;
				if (!deserializing && newModel != null && oldModel != null)
				{
					newModel.CopyFrom(oldModel);
				}
				else if (oldModel != null && oldModel._worksheet != worksheet)
				{
					if (newModel != null)
					{
						newModel.CopyFrom(oldModel);
					}
					else
					{
						newModel = new SubDefaultSheetStyleModel(worksheet, Side.Side1);
						newModel.CopyFrom(oldModel);
						columnFooterStyleModel = documentModels.ColumnFooterStyleModel2 = newModel;
					}
				}
				else
				{
					columnFooterStyleModel = documentModels.ColumnFooterStyleModel2 = value;
				}

				if (NamedStyles != null)
				{
					if (this.columnFooterStyleModel is INamedStyleSupport && this.namedStyles != null)
					{
						INamedStyleSupport ns = (INamedStyleSupport)this.columnFooterStyleModel;
						NamedStyleCollection nsc = ns.NamedStyles;
						if (nsc == null || nsc.Count == 0)
						{
							ns.NamedStyles = NamedStyles;
						}
					}
				}

				if (this.columnFooterStyleModel is IParentStyleModelSupport)
				{
					IParentStyleModelSupport style = (this.columnFooterStyleModel as IParentStyleModelSupport);
					if (style.Parent == null)
					{
						if (this.RalraNo == null || this.RalraNo.Skin != null)
						{
							style.Parent = new ColumnFooterStyleParent();
						}
					}
					else
					{
						IParentStyleModelSupport last = style.Parent as IParentStyleModelSupport;
						if (last != null)
						{
							while (last != null)
							{
								last = (style = last).Parent as IParentStyleModelSupport;
							}

							if (style.Parent == null)
							{
								style.Parent = new DefaultParent();
							}
						}
					}
				}

				// BindColumnFooterStyle runs on the final field, after both parent fix-ups, before
				// the handler is reattached.
				BindColumnFooterStyle();
				this.columnFooterStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

				FirePropertyChanged("ColumnFooterStyleModel");
			}
		}
		#endregion

		#region Axis Model

		/// <summary>
		/// Main row axis. Instead of the Sub* copy pattern, an existing WorksheetAxisModel absorbs
		/// the incoming model by copying or through AttachModel, and the field is replaced only
		/// when that does not happen.
		/// </summary>
		internal ISheetAxisModel RowAxisModel
		{
			get
			{
				return this.rowAxisModel;
			}
			set
			{
				// A default axis model without a parent is given a RowAxisModel2 parent before it
				// is installed.
				if (value is DefaultSheetAxisModel && ((DefaultSheetAxisModel)value).Parent == null)
				{
					((DefaultSheetAxisModel)value).Parent = new RowAxisModel2();
				}
				// Both the Changed handler and, if supported, the Changing handler are removed
				// first and re-added after the branches on the final instance.
				this.rowAxisModel.Changed -= new SheetAxisModelEventHandler(OnSheetRowAxisModelChanged);
				if (this.rowAxisModel is INotifySheetAxisModelChanging)
				{
					((INotifySheetAxisModelChanging)this.rowAxisModel).Changing -= new SheetAxisModelChangingEventHandler(HandleRowAxisModelChanging);
				}
				WorksheetAxisModel newAxisModel = value as WorksheetAxisModel;
				WorksheetAxisModel oldAxisModel = this.rowAxisModel as WorksheetAxisModel;
				// Unlike the header setters, this copy is not skipped during deserialization.
				if (newAxisModel != null && oldAxisModel != null)
				{
					oldAxisModel.CopyFrom(newAxisModel);
				}
				else if (oldAxisModel != null)
				{
					// AttachModel receives the deserializing flag; if it returns false, the
					// incoming model replaces the worksheet axis in the field and in
					// documentModels.
					if (!oldAxisModel.AttachModel(value, deserializing))
					{
						this.rowAxisModel = documentModels.RowAxisModel2 = value;
					}

				}
				else if (!(value is WorksheetAxisModel))
				{
					// When the field is not a WorksheetAxisModel, a non-worksheet value replaces
					// it; a WorksheetAxisModel value matches no branch, and the field keeps its
					// current model.
					this.rowAxisModel = documentModels.RowAxisModel2 = value;
				}
				if (this.rowAxisModel is INotifySheetAxisModelChanging)
				{
					((INotifySheetAxisModelChanging)this.rowAxisModel).Changing += new SheetAxisModelChangingEventHandler(HandleRowAxisModelChanging);
				}
				this.rowAxisModel.Changed += new SheetAxisModelEventHandler(OnSheetRowAxisModelChanged);
				// RaiseChanged is called on every assignment, in addition to the property-changed
				// notification.
				RaiseChanged();
				FirePropertyChanged("RowAxisModel");
			}
		}

		/// <summary>
		/// Column axis counterpart of RowAxisModel, using a ColumnAxisModel2 parent and the column
		/// axis Changed and Changing handlers.
		/// </summary>
		internal ISheetAxisModel ColumnAxisModel
		{
			get
			{
				return this.columnAxisModel;
			}
			set
			{
				if (value is DefaultSheetAxisModel && ((DefaultSheetAxisModel)value).Parent == null)
				{
					((DefaultSheetAxisModel)value).Parent = new ColumnAxisModel2();
				}
				this.columnAxisModel.Changed -= new SheetAxisModelEventHandler(OnSheetColumnAxisModelChanged);
				if (this.columnAxisModel is INotifySheetAxisModelChanging)
				{
					((INotifySheetAxisModelChanging)this.columnAxisModel).Changing -= new SheetAxisModelChangingEventHandler(HandleColumnAxisModelChanging);
				}
				// As for the row axis, the field changes only if AttachModel returns false.
				if (value is WorksheetAxisModel && this.columnAxisModel is WorksheetAxisModel)
				{
					((WorksheetAxisModel)this.columnAxisModel).CopyFrom(value as WorksheetAxisModel);
				}
				else if (this.columnAxisModel is WorksheetAxisModel)
				{
					if (!((WorksheetAxisModel)this.columnAxisModel).AttachModel(value, deserializing))
					{
						this.columnAxisModel = documentModels.ColumnAxisModel2 = value;
					}
				}
				else if (!(value is WorksheetAxisModel))
				{
					this.columnAxisModel = documentModels.ColumnAxisModel2 = value;
				}
				if (this.columnAxisModel is INotifySheetAxisModelChanging)
				{
					((INotifySheetAxisModelChanging)this.columnAxisModel).Changing += new SheetAxisModelChangingEventHandler(HandleColumnAxisModelChanging);
				}
				this.columnAxisModel.Changed += new SheetAxisModelEventHandler(OnSheetColumnAxisModelChanged);
				RaiseChanged();
				FirePropertyChanged("ColumnAxisModel");
			}
		}
		
		/// <summary>
		/// Row header column axis. Unlike the data and style setters, this setter moves no event
		/// handlers; it only sets the parent, the field and its documentModels mirror.
		/// </summary>
		internal ISheetAxisModel RowHeaderColumnAxisModel
		{
			get
			{
				return this.rowHeaderAxisModel;
			}
			set
			{
				SubWorksheetAxisModel oldModel = this.rowHeaderAxisModel as SubWorksheetAxisModel;
				SubWorksheetAxisModel newModel = value as SubWorksheetAxisModel;
				// A parent is supplied only to default models that are not Sub* models; a Sub*
				// model is left to the copy branches.
				if (newModel == null)
				{
					if (value is DefaultSheetAxisModel && ((DefaultSheetAxisModel)value).Parent == null)
					{
						((DefaultSheetAxisModel)value).Parent = new RowHeaderColumnAxisParent();
					}
				}
				if (!deserializing && oldModel != null && newModel != null)
				{
					oldModel.CopyFrom(newModel);
				}
				else if (newModel != null && newModel.worksheet != worksheet)
				{
					if (oldModel != null)
					{
						oldModel.CopyFrom(newModel);
					}
					else
					{
						// The new worksheet-bound axis is sized from the worksheet's row header
						// column count and receives the copy before it becomes the field.
						oldModel = new SubWorksheetAxisModel(worksheet.RowHeader.ColumnCount, null, worksheet, Side.Side2);
						oldModel.CopyFrom(newModel);
						this.rowHeaderAxisModel = documentModels.RowHeaderColumnAxisModel2 = oldModel;
					}
				}
				else
				{
					this.rowHeaderAxisModel = documentModels.RowHeaderColumnAxisModel2 = value;
				}
				FirePropertyChanged("RowHeaderColumnAxisModel");
			}
		}
		
		/// <summary>
		/// Column header row axis, built like the row header column axis but with
		/// ColumnHeaderRowAxisParent and Side.Side0.
		/// </summary>
		internal ISheetAxisModel ColumnHeaderRowAxisModel
		{
			get
			{
				return this.columnHeaderAxisModel;
			}
			set
			{
				SubWorksheetAxisModel oldModel = this.columnHeaderAxisModel as SubWorksheetAxisModel;
				SubWorksheetAxisModel newModel = value as SubWorksheetAxisModel;
				if (newModel == null)
				{
					if (value is DefaultSheetAxisModel && ((DefaultSheetAxisModel)value).Parent == null)
					{
						((DefaultSheetAxisModel)value).Parent = new ColumnHeaderRowAxisParent();
					}
				}
				if (!deserializing && oldModel != null && newModel != null)
				{
					oldModel.CopyFrom(newModel);
				}
				else if (newModel != null && newModel.worksheet != worksheet)
				{
					if (oldModel != null)
					{
						oldModel.CopyFrom(newModel);
					}
					else
					{
						// Sized from the worksheet's column header row count.
						oldModel = new SubWorksheetAxisModel(worksheet.ColumnHeader.RowCount, null, worksheet, Side.Side0);
						oldModel.CopyFrom(newModel);
						this.columnHeaderAxisModel = documentModels.ColumnHeaderRowAxisModel2 = oldModel;
					}
				}
				else
				{
					this.columnHeaderAxisModel = documentModels.ColumnHeaderRowAxisModel2 = value;
				}
				FirePropertyChanged("ColumnHeaderRowAxisModel");
			}
		}

		/// <summary>
		/// Column footer row axis; a worksheet-bound model created here starts with one entry and
		/// uses Side.Side1.
		/// </summary>
		internal ISheetAxisModel ColumnFooterRowAxisModel
		{
			get
			{
				return this.columnFooterAxisModel;
			}
			set
			{
				SubWorksheetAxisModel oldModel = this.columnFooterAxisModel as SubWorksheetAxisModel;
				SubWorksheetAxisModel newModel = value as SubWorksheetAxisModel;
				if (newModel == null)
				{
					if (value is DefaultSheetAxisModel && ((DefaultSheetAxisModel)value).Parent == null)
					{
						((DefaultSheetAxisModel)value).Parent = new ColumnFooterRowAxisParent();
					}
				}
				if (!deserializing && oldModel != null && newModel != null)
				{
					oldModel.CopyFrom(newModel);
				}
				else if (newModel != null && newModel.worksheet != worksheet)
				{
					if (oldModel != null)
					{
						oldModel.CopyFrom(newModel);
					}
					else
					{
						oldModel = new SubWorksheetAxisModel(1, null, worksheet, Side.Side1);
						oldModel.CopyFrom(newModel);
						this.columnFooterAxisModel = documentModels.ColumnFooterRowAxisModel2 = oldModel;
					}
				}
				else
				{
					// Any other value, including null or a Sub* model of this worksheet during
					// deserialization, is stored directly.
					this.columnFooterAxisModel = documentModels.ColumnFooterRowAxisModel2 = value;
				}
				FirePropertyChanged("ColumnFooterRowAxisModel");
			}
		}
		#endregion
		#endregion
	}
}
