/*
 * Restores a SheetView and all of its child sheets from the object array built when view state was
 * saved. Slot 0 holds an ArrayList that is read strictly in order through one running index, so
 * every read here must match the save side entry for entry. Slots 1 to 3 hold the column and row
 * index arrays and the named styles as XML. Several groups of entries exist only when
 * IsTrackingViewState is true, and each model is either read back or rebuilt according to a
 * boolean flag. The models are then rewired to change handlers, named styles, default styles and
 * their parent sheet.
 */
using System.Web;
using System.Web.UI;
using System.Web.Caching;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls ;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Windows.Forms;
using System.Security.Permissions;
using FarPoint.Excel;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread 
{
	public partial class SheetView : FarPoint.Web.Spread.Model.ISerializeSupport, FarPoint.Web.Spread.Model.ISerializeSettings, FarPoint.Web.Spread.Model.ISerializeStyles, 
							FarPoint.Web.Spread.Model.ISerializeData, FarPoint.Web.Spread.Model.ISerializePresentation
	{
		/// <summary>
		/// Rebuilds the sheet from saved state; a null state leaves the sheet unchanged, and
		/// otherwise state must be an object array with at least four slots.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
		public virtual void LoadViewState(object state)
		{
			if (state == null)
			{
				return;
			}
			object[] statePair = (object[])state;

			// Clears the saved flag so that a later save writes the state again instead of
			// treating it as already written.
			saveStateCalled = false;
			// Every read below advances this single cursor, so adding, removing or reordering a
			// read shifts every later entry and breaks the casts that follow.
			int index = 0;
			ArrayList list = null;

			// The scalar settings are read only when slot 0 is present, but the reads after the
			// column and row indexes also use this list.
			if (statePair[0 ] != null)
			{
				list = (ArrayList)statePair[0];
				// The tracking flag comes first in the list; later blocks are guarded by
				// IsTrackingViewState, so the save side has to write entries under the same
				// condition for the two layouts to match.
				this.trackingViewState = (bool)list[index++];
				this.editRow = (int)list[index++];
				this.activeRow = (int)list[index++];
				this.activeColumn = (int)list[index++];
				this.topRow = (int)list[index++];
				this.startPage = (int)list[index++];
				this.FrozenRowCount = (int)list[index++];
				this.FrozenColumnCount = (int)list[index++];
				this.pageMaxAlign= (bool)list[index++];
				this.sortedColumn = (int)list[index++];
				this.sortedAscending = (bool)list[index++];
				rowState = (SparseArray)list[index++];

				this.backColor = (Color)list[index++];

				this.activeSkin = (SheetSkin)list[index++];

				totalRowCount = (int)list[index++];
				pageIndex = (int)list[index++];

				// A flag entry comes before the data keys, and the keys themselves take up an
				// entry only when the flag is true.
				bool hasDataKeys = (bool)list[index++];
				if (hasDataKeys)
				{
					this.dataKeys = (ArrayList)list[index++];
				}
				
				loadOnDemand = (bool)list[index++];
				initRowCount = (int)list[index++];
				rowIncrement = (int)list[index++];
				lastLoadedRow = (int)list[index++];

				GroupInfos = (GroupInfoCollection) list[index++];
				GroupFooterInfos = (GroupInfoCollection)list[index++];
				columnHeaderAutoFilterIndex = (int)list[index++];
				// The row filter is stored as XML and only when the flag is true; a
				// DefaultRowFilter is given this sheet as a back reference after it is loaded.
				bool hasRowFilter = (bool)list[index++];
				if (hasRowFilter)
				{
					rowFilter = (IRowFilter)Serializer.LoadObjectXml(typeof(IRowFilter), (string)list[index++], "RowFilter");

					if (rowFilter != null && rowFilter is DefaultRowFilter)
					{
						((DefaultRowFilter)rowFilter).SheetView = this;
					}
				}


				// The appearance and behaviour settings below are in the list only when tracking
				// is on; reading them in any other state would misalign every later entry.
				if (this.IsTrackingViewState)
				{
					allowDelete = (bool)list[index++];
					allowInsert = (bool)list[index++];
					allowPage = (bool)list[index++];
					allowSort = (bool)list[index++];
					allowGroup = (bool)list[index++];
					groupBarVisible = (bool)list[index++];
					groupBarBackColor = (Color)list[index++];
					groupBarHeight = (int)list[index++];
					maxGroupingLevel = (int)list[index++];

					allowColumnMove = (bool)list[index++];
					lockBackColor = (Color)list[index++];
					lockForeColor = (Color)list[index++];

					dataID = (string)list[index++];

					allowUserFormulas = (bool)list[index++];
					columnHeader.Height = (int)list[index++];
					columnHeader.Visible = (bool)list[index++];
					columnFooter.Height = (int)list[index++];
					columnFooter.Visible = (bool)list[index++];

					groupFooterVisible = (bool)list[index++];

					this.DefaultColumnWidth = (int)list[index++];
					this.DefaultRowHeight = (int)list[index++];

					headerGrayAreaColor = (Color)list[index++];

					gridLineColor = (Color)list[index++];
					gridLines = (GridLines)list[index++];

					this.messageRowAppearance.SetObjectData((System.Collections.Hashtable)list[index++],true);
					
					this.name = (string)list[index++];
					this.operationMode = (OperationMode)list[index++];
                    autoPostBack = (bool)list[index++];		
					dataAutoCellTypes= (bool)list[index++];
					this.pageSize = (int)list[index++];
                    renderEditors = (bool)list[index++];

					rowHeader.Visible = (bool)list[index++];
					rowHeader.Width = (int)list[index++];

					selectionBackColor = (Color)list[index++];
					selectionBorder.SetObjectData((System.Collections.Hashtable)list[index++]);
					selectionForeColor = (Color)list[index++];
					
					startingRowNumber = (int)list[index++];
					startingColumnNumber = (int)list[index++];

					rowHeader.AutoText = (HeaderAutoText)list[index++];
					columnHeader.AutoText = (HeaderAutoText)list[index++];
					rowHeader.AutoTextIndex = (int)list[index++];
					columnHeader.AutoTextIndex = (int)list[index++];
					
					this.CellSpacing = (int)list[index++];

					this.Protect = (bool)list[index++];
					this.sheetCornerStyle = (NamedStyle)list[index++];

					this.visible = (bool)list[index++];

					this.clickHeaderCellToExpand = (bool)list[index++];
					this.AllowTableCorner = (bool)list[index++];

					this.enableRowEditTemplate = (bool)list[index++];

					this.editRowHeight = (int)list[index++];

					
					this.scrollingContentVisible = (bool)list[index++];
					this.scrollingContentHiddenDelay=(int)list[index++];
					this.scrollingContentColumns = (string)list[index++];
					this.scrollingContentMaxHeight = (int)list[index++];


					this.previewRowVisible= (bool)list[index++];
					this.previewRowColumnIndex= (int)list[index++];	
					// The preview row style follows only when this flag entry is true.
					if ((bool)list[index++])
					{
						this.previewRowStyle = (PreviewRowInfo)list[index++];
					}
				}
			}
			// A missing column index array means none was saved, so the existing array is emptied
			// rather than replaced.
			if (statePair[1 ] != null)
			{
                columnIndexes = (SparseArray)statePair[1];
            }
			else
			{
                columnIndexes.Length = 0;
			}
			if (statePair[2 ] != null)
			{
                rowIndexes = (SparseArray)statePair[2];
			}
			else
			{
                rowIndexes.Length = 0;
			}
			// The named styles are loaded from XML into the existing collection, which is created
			// first if the sheet has none.
			if (statePair[3 ] != null)
			{
                if (this.NamedStyles == null)
                {
                    this.NamedStyles = new NamedStyleCollection();
                }
                Serializer.SetObjectXml(this.NamedStyles, (string)statePair[3 ], "NamedStyles");
			}

			// These two counts are passed as the first and second size arguments for the data area
			// models and axis models rebuilt below.
			int rowHeaderColumnCount = (int)list[index++];
			int columnHeaderRowCount = (int)list[index++];

			// The header, footer, corner and data area models are present only when tracking is on
			// and entries remain after the two counts.
			if (this.IsTrackingViewState && list != null && list.Count > index)
			{
				int new_columnHeaderRowCount;
				int new_rowHeaderColumnCount;
				int columnFooterRowCount;
				// The header row count, the row header column count and the footer row count come
				// first and size any header, footer or corner model that has to be rebuilt.
				new_columnHeaderRowCount = (int)list[index++] ;
				new_rowHeaderColumnCount = (int)list[index++] ;
				columnFooterRowCount = (int)list[index++] ;

				// Each model is preceded by a flag: true means the saved model object follows, and
				// false means a default model of the right size is created.
				bool stored = false;
				stored = (bool)list[index++];
				if (stored)
				{
					this.columnHeaderDataModel = (ISheetDataModel)list[index++];
				}
				else
				{
					this.columnHeaderDataModel = CreateDataModel(new_columnHeaderRowCount, columnHeaderRowCount );
				}

				// Style models carry a second flag when stored: true means an XML string follows,
				// and false means the model object itself follows.
				stored = (bool)list[index++];
				if (stored)
				{
					stored = (bool)list[index++];
					if (stored)
					{
						this.columnHeaderStyleModel = (ISheetStyleModel)Serializer.LoadObjectXml(typeof(ISheetStyleModel), (string)list[index++], "ColumnHeaderStyle");
					}
					else
					{
						this.columnHeaderStyleModel = (ISheetStyleModel)list[index++];
					}
				}
				else
				{
					this.columnHeaderStyleModel = CreateStyleModel(new_columnHeaderRowCount, columnHeaderRowCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.columnHeaderSpanModel = (ISheetSpanModel)list[index++];
				}
				else
				{
					this.columnHeaderSpanModel = CreateSpanModel(new_columnHeaderRowCount,columnHeaderRowCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.columnHeaderRowAxisModel = (ISheetAxisModel)list[index++];
				}
				else
				{
					// When not stored, the header row axis is rebuilt using ColumnHeaderHeight as
					// its default size. One extra entry holds an override, and a negative value
					// keeps the default, so -1 leaves ColumnHeaderHeight while 30 sets 30.
					this.columnHeaderRowAxisModel = CreateRowAxisModel(new_columnHeaderRowCount  );
					this.columnHeaderRowAxisModel.SetSize(-1, ColumnHeaderHeight);
					int rowOneHeight = (int)list[index++] ;
					if (rowOneHeight >= 0)
					{
						this.ColumnHeaderRowAxisModel.SetSize(-1, rowOneHeight);
					}
				}

				stored = false;
				stored = (bool)list[index++];
				if (stored)
				{
					this.columnFooterDataModel = (ISheetDataModel)list[index++];
				}
				else
				{
					this.columnFooterDataModel = CreateDataModel(columnFooterRowCount , columnHeaderRowCount  );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					stored = (bool)list[index++];
					if (stored)
					{
						this.columnFooterStyleModel = (ISheetStyleModel)Serializer.LoadObjectXml(typeof(ISheetStyleModel), (string)list[index++], "ColumnFooterStyle");
					}
					else
					{
						this.columnFooterStyleModel = (ISheetStyleModel)list[index++];
					}
				}
				else
				{
					this.columnFooterStyleModel = CreateStyleModel(columnFooterRowCount, columnHeaderRowCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.columnFooterSpanModel = (ISheetSpanModel)list[index++];
				}
				else
				{
					this.columnFooterSpanModel = CreateSpanModel(columnFooterRowCount ,columnHeaderRowCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.columnFooterRowAxisModel = (ISheetAxisModel)list[index++];
				}
				else
				{
					// The footer row axis follows the same rule as the header row axis, with
					// ColumnFooterHeight as the default and an optional override entry.
					this.columnFooterRowAxisModel = CreateRowAxisModel(columnFooterRowCount  );
					this.columnFooterRowAxisModel.SetSize(-1, ColumnFooterHeight);
					int rowOneHeight = (int)list[index++] ;
					if (rowOneHeight >= 0)
					{
						this.columnFooterRowAxisModel.SetSize(-1, rowOneHeight);
					}
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.rowHeaderDataModel = (ISheetDataModel)list[index++];
				}
				else
				{
					this.rowHeaderDataModel = CreateDataModel(rowHeaderColumnCount, new_rowHeaderColumnCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					stored = (bool)list[index++];
					if (stored)
					{
						this.rowHeaderStyleModel = (ISheetStyleModel)Serializer.LoadObjectXml(typeof(ISheetStyleModel), (string)list[index++], "RowHeaderStyle");
					}
					else
					{
						this.rowHeaderStyleModel = (ISheetStyleModel)list[index++];
					}
				}
				else
				{
					this.rowHeaderStyleModel = CreateStyleModel(rowHeaderColumnCount , new_rowHeaderColumnCount  );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.rowHeaderSpanModel = (ISheetSpanModel)list[index++];
				}
				else
				{
					this.rowHeaderSpanModel = CreateSpanModel(rowHeaderColumnCount ,new_rowHeaderColumnCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.rowHeaderColumnAxisModel = (ISheetAxisModel)list[index++];
				}
				else
				{
					// The row header column axis defaults to RowHeaderWidth, and a non-negative
					// override entry replaces that width.
					this.rowHeaderColumnAxisModel = CreateColumnAxisModel(new_rowHeaderColumnCount );
					this.rowHeaderColumnAxisModel.SetSize(-1, RowHeaderWidth);
					int columnOneWidth = (int)list[index++] ;
					if (columnOneWidth >= 0)
					{
						this.rowHeaderColumnAxisModel.SetSize(-1, columnOneWidth);
					}
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.sheetCornerDataModel = (ISheetDataModel)list[index++];
				}
				else
				{
					this.sheetCornerDataModel = CreateDataModel(new_columnHeaderRowCount , new_rowHeaderColumnCount);
				}

				stored = (bool)list[index++];
				if (stored)
				{
					stored = (bool)list[index++];
					if (stored)
					{
						this.sheetCornerStyleModel = (ISheetStyleModel)Serializer.LoadObjectXml(typeof(ISheetStyleModel), (string)list[index++], "SheetCornerStyle");
					}
					else
					{
						this.sheetCornerStyleModel = (ISheetStyleModel)list[index++];
					}
				}
				else
				{
					this.sheetCornerStyleModel = CreateStyleModel(new_columnHeaderRowCount , new_rowHeaderColumnCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.sheetCornerSpanModel = (ISheetSpanModel)list[index++];
				}
				else
				{
					this.sheetCornerSpanModel = CreateSpanModel(new_columnHeaderRowCount ,new_rowHeaderColumnCount );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.dataModel = (ISheetDataModel)list[index++];

					// A group data model listens to its target model. Its handler is removed
					// before it is added again, so a restored model never ends up with the handler
					// attached twice.
					if (this.dataModel is GroupDataModel)
  					{
  						((GroupDataModel)this.dataModel).TargetModel.Changed -= new SheetDataModelEventHandler(((GroupDataModel)this.dataModel).OnTargetChanged); 
  						((GroupDataModel)this.dataModel).TargetModel.Changed += new SheetDataModelEventHandler(((GroupDataModel)this.dataModel).OnTargetChanged);
					}
				}
				else
				{
					this.dataModel = CreateDataModel(rowHeaderColumnCount , columnHeaderRowCount);
				}

                // Paging support is reached through a non-public method found by reflection.
                // Models without that method are skipped, and the start row is set to PageSize
                // times the page index, so a page size of 10 on page 3 starts at row 30.
                System.Reflection.MethodInfo method = this.dataModel.GetType().GetMethod("GetPagingSupport",
						System.Reflection.BindingFlags.Instance|
						System.Reflection.BindingFlags.NonPublic|
						System.Reflection.BindingFlags.InvokeMethod);
				if (method!=null)
				{
                    DefaultSheetDataModel.IPagingSupport pi = method.Invoke(this.DataModel,new object[0]) as DefaultSheetDataModel.IPagingSupport;
                    if (pi != null)
                    {
                        pi.StartRowIndex = this.PageSize * pageIndex;
                    }
				}

				// A non-empty restored sheet name is pushed into data models that support names.
				if (this.name != null &&  this.name.Length > 0 && this.dataModel is INameSupport)
				{
					((INameSupport)this.dataModel).Name = this.name;
				}

				stored = (bool)list[index++];
				if (stored)
				{
					stored = (bool)list[index++];
					if (stored)
					{
						this.styleModel = (ISheetStyleModel)Serializer.LoadObjectXml(typeof(ISheetStyleModel), (string)list[index++], "DataAreaStyle");
					}
					else
					{
						this.styleModel = (ISheetStyleModel)list[index++];
					}	
				}
				else
				{
					this.styleModel = CreateStyleModel(rowHeaderColumnCount ,columnHeaderRowCount );
				}
			}

			// The data area row and column axes are read only while tracking. When an axis is not
			// stored, one override entry follows, and a negative value keeps the default size.
			if (this.IsTrackingViewState)
			{
				bool stored = false;
				stored = (bool)list[index++];
				if (stored)
				{
					this.rowAxisModel = (ISheetAxisModel)list[index++];
				}
				else
				{
					this.rowAxisModel = CreateRowAxisModel(rowHeaderColumnCount  );
					int rowOneHeight = (int)list[index++] ;
					if (rowOneHeight >= 0)
					{
						this.rowAxisModel.SetSize(-1, rowOneHeight);
					}
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.columnAxisModel = (ISheetAxisModel)list[index++];
				}
				else
				{
					this.columnAxisModel = CreateColumnAxisModel(columnHeaderRowCount  );
					int columnOneWidth = (int)list[index++] ;
					if (columnOneWidth >= 0)
					{
						this.columnAxisModel.SetSize(-1, columnOneWidth);
					}
				}	
			}

			if (this.IsTrackingViewState)
			{
				bool stored = (bool)list[index++];
				if (stored)
				{
					this.spanModel = (ISheetSpanModel)list[index++];
				}
				else
				{
					this.spanModel = CreateSpanModel(rowHeaderColumnCount ,columnHeaderRowCount  );
				}

				stored = (bool)list[index++];
				if (stored)
				{
					this.selectionModel = (ISheetSelectionModel)list[index++];
				}
				else
				{
					this.selectionModel = CreateSelectionModel(rowHeaderColumnCount ,columnHeaderRowCount );
				}

				// Each data model is unhooked and then hooked again, so the handler stays attached
				// exactly once even if a model was already wired before this load.
				this.dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				this.rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				this.columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				this.sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
				this.columnFooterDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);

				if (this.dataModel is IAggregationSupport)
				{
					((IAggregationSupport)this.dataModel).Aggregate -= new AggregateEventHandler(OnAggregate);
				}

				this.dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				this.rowHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				this.columnHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				this.sheetCornerDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				this.columnFooterDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

				if (this.dataModel is IAggregationSupport)
				{
					((IAggregationSupport)this.dataModel).Aggregate += new AggregateEventHandler(OnAggregate);
				}

			}



			// Assigning the restored value through the property runs the setter's logic with that
			// value.
			this.PageSize = pageSize;


			// The child sheet count and the relation names come next, followed by one SheetState
			// entry for each child.
			int sheetCount = (int)list[index++];
			relationNames = (ArrayList)list[index++];
			for (int i=0; i<sheetCount; i++)
			{
				SheetState sheetState = (SheetState)list[index++];
                System.Reflection.Assembly sheetAssembly;
                SheetView childSheet;
				sheetAssembly = null;
				// An empty assembly name means the child sheet type is created from this class's
				// own assembly; otherwise the named assembly is loaded first.
				if (sheetState.assembly == null || sheetState.assembly.Length == 0)
				{ 
					sheetAssembly = this.GetType().Assembly;
				}
				else
				{ 
					sheetAssembly = System.Reflection.Assembly.Load(sheetState.assembly);
				}
				childSheet = (SheetView)sheetAssembly.CreateInstance(sheetState.sheet);
				// Ensures a collection exists once a child is restored, so the named style wiring
				// after the loop runs.
				if (this.namedStyles == null)
					this.namedStyles = new NamedStyleCollection();
                // The child is added and given its parent before its own state is loaded, so the
                // child's load can see that parent. Its data model is then linked to the parent
                // data model when both support child models.
                this.childViews.Add(childSheet);
                childSheet.parentView = this;
                childSheet.LoadViewState(sheetState.state);
                if (this.DataModel is IChildModelSupport && childSheet.DataModel is IChildModelSupport)
                {
                    ((IChildModelSupport)childSheet.DataModel).Parent = (IChildModelSupport)this.DataModel;
                }

			}

			// Only the root sheet follows the active IDs down the tree, setting each level's
			// ChildView to childViews[activeSheetID] and stopping at the first negative ID. A root
			// with ID 1 whose chosen child has ID -1 ends after one step.
			this.activeSheetID = (int)list[index++];
			if (this.Parent == null)
			{
				for (SheetView sheet = this; sheet != null && sheet.activeSheetID >= 0; sheet = sheet.ChildView)
				{
					sheet.ChildView = (SheetView)sheet.childViews[sheet.activeSheetID] as SheetView;
				}
				
			}

			// Every style model that supports named styles is given this sheet's shared
			// collection, so style names resolve against the same set.
			if (this.namedStyles != null)
			{
                if (this.styleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)this.styleModel).NamedStyles = this.namedStyles;
                }
                if (this.rowHeaderStyleModel is INamedStyleSupport)
				{
                    ((INamedStyleSupport)this.rowHeaderStyleModel).NamedStyles = this.namedStyles;
                }
				if (this.columnHeaderStyleModel is INamedStyleSupport) 
				{
                    ((INamedStyleSupport)this.columnHeaderStyleModel).NamedStyles = this.namedStyles;
				}
				if (this.sheetCornerStyleModel is INamedStyleSupport) 
				{
                    ((INamedStyleSupport)this.sheetCornerStyleModel).NamedStyles = this.namedStyles;
				}
				if (this.columnFooterStyleModel is INamedStyleSupport) 
				{
                    ((INamedStyleSupport)this.columnFooterStyleModel).NamedStyles = this.namedStyles;
				}
			}

			//RowHeaderDefault

			StyleInfo info;
			// The sheet-wide entry at (-1, -1) of each style model becomes the matching default
			// style; a null result leaves the current default in place.
			info = this.RowHeaderStyleModel.GetDirectInfo(-1,-1, null);
			if (info != null)
				this.RowHeaderDefault = info;
			//ColumnHeaderDefault
			info = this.ColumnHeaderStyleModel.GetDirectInfo(-1,-1, null);
			if (info != null)
				this.ColumnHeaderDefault = info;
	
			//DefaultStyle
			info = this.styleModel.GetDirectInfo(-1, -1, null);
			if (info != null)
				this.DefaultStyle = info;

			//ColumnFooterDefault
			info = ColumnFooterStyleModel.GetDirectInfo(-1,-1, null);
			if (info != null)
				this.ColumnFooterDefault = info;

			// The trailing entries hold print settings, the selection policy, the gray area cursor
			// and the title, read in this exact order.
			this.PrintInfo.SetObjectData((System.Collections.Hashtable)list[index++]);
			selectionModel.SelectionPolicy = (SelectionPolicy)list[index++];
			this.GrayAreaCursorType=(CursorType)list[index++];
			this.GrayAreaCursorImageUrl=(string)list[index++];
			// The title flag is read before the title data, but the default title style is applied
			// only after that data has been set.
			bool updateTitle = (bool)list[index++];
			this.TitleInfo.SetObjectData((System.Collections.Hashtable)list[index++]);
			if (updateTitle)
				SetDefaultTitleInfoStyle(this.TitleInfo);

			// The row template entry may be null, and in that case the current template is left as
			// it is.
			System.Collections.Hashtable rowTemplate = (System.Collections.Hashtable)list[index++];

			if (rowTemplate != null)
				this.RowTemplate.SetObjectData(rowTemplate);

	        
			// The layout mode is the last entry read from the list.
			this.LayoutMode = (SheetView.LayoutModeType)list[index++];
		}

	}
}
