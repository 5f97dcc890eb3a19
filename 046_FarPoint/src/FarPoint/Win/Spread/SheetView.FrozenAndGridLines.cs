using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using System.ComponentModel.Design;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace FarPoint.Win.Spread
{
  /// <summary>
  /// Represents a sheet that allows basic viewing and editing.
  /// </summary>
  public partial class SheetView:
    Component,
    ISerializeSupport,
    ISerializeSettings,
    ISerializeStyles,
    ISerializeData,
    ISerializePresentation2,
    ISerializePresentation,
    ISerializable,
    IDeserializationCallback,
    ISupportInitialize,
    IFilterSupport,
    ISerializeDrawing,
    ICloneable,
    IRangeGroupSupport,
    IDisposable,
    ISerializeSupport3,
    ISerializeStyles2,
    IImportState,
    ICustomTypeDescriptor
  {
    #region Sheet Settings Properties
    /// <summary>
    /// Gets or sets whether the SheetView automatically sets cell types for bound data.
    /// </summary>
    /// <value>The default is true.</value>
    [System.ComponentModel.Category("Data"),
    System.ComponentModel.DefaultValue(true),
    FpDescription("SheetView.DataAutoCellTypes")]
    public bool DataAutoCellTypes
    {
      get { return DataAutoCellTypes2; }
      set
      {
        if (DataAutoCellTypes2 != value)
        {
          DataAutoCellTypes2 = value;
          // columnsReady is cleared before LayoutAllColumns so the layout is rebuilt with the new
          // cell-type rule rather than reused.
          columnsReady = false;
          LayoutAllColumns();
          FirePropertyChanged("DataAutoCellTypes");
          UpdatePropArray("DataAutoCellTypes", DataAutoCellTypes);
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the SheetView will automatically display the data source field names in the row or column header for bound data sources. 
    /// </summary>
    /// <value>If set to true, then row header, column header, or row and column headers will display field names. The default is true.
    /// /// </value>
    [System.ComponentModel.Category("Data"),
    System.ComponentModel.DefaultValue(true),
    FpDescription("SheetView.DataAutoHeadings")]
    public bool DataAutoHeadings
    {
      get { return DataAutoHeadings2; }
      set
      {
        if (DataAutoHeadings2 != value)
        {
          DataAutoHeadings2 = value;
          FirePropertyChanged("DataAutoHeadings");
          UpdatePropArray("DataAutoHeadings", DataAutoHeadings);
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the SheetView should automatically size bound columns when browsing through records with different lengths.
    /// </summary>
    /// <value>If set to true, then bound columns are automatically sized to fit data when stepping through records in the data source. The default is true.
    /// /// </value>
    [System.ComponentModel.Category("Data"),
    System.ComponentModel.DefaultValue(true),
    FpDescription("SheetView.DataAutoSizeColumns")]
    public bool DataAutoSizeColumns
    {
      get { return DataAutoSizeColumns2; }
      set
      {
        if (DataAutoSizeColumns2 != value)
        {
          DataAutoSizeColumns2 = value;
          // The cached column layout is invalidated first so auto-sizing is recomputed under the
          // new setting.
          columnsReady = false;
          LayoutAllColumns();
          FirePropertyChanged("DataAutoSizeColumns");
          UpdatePropArray("DataAutoSizeColumns", DataAutoSizeColumns);
        }
      }
    }

    /// <summary>
    /// Looks up the data source by its saved name in the designer container.
    /// </summary>
    internal void ApplyDataSourceName()
    {
      // This runs only in design mode with a non-empty saved name. A name with no matching
      // component in the container leaves DataSource unchanged.
      if (!string.IsNullOrEmpty(dataSourceName) && DesignMode)
      {
        IComponent component = Site.Container.Components[dataSourceName];
        if (component != null)
          DataSource = component;
      }
    }

    /// <summary>
    /// Gets or sets the data source to which the control is bound to a data source.
    /// </summary>
    /// <value>An object containing data for the SheetView </value>
    [System.ComponentModel.Category("Data")]
    [System.ComponentModel.DefaultValue(null)]
    [FpDescription("SheetView.DataSource")]
    [System.ComponentModel.AttributeProvider(typeof(System.ComponentModel.IListSource))]
    [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    public object DataSource
    {
      get
      {
        if (dataModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
          return ((FarPoint.Win.Spread.Model.IDataSourceSupport)dataModel).DataSource;
        else
          return null;
      }
      set
      {
        // Child sheets are not bound through this setter. The early return also skips the
        // DataMember reset at the end, so a child sheet keeps its DataMember.
        if (!IsWorksheet)
        {
          return;   // we don't serialize bound child sheetviews, so just return if a child sheetview
        }

        // While loading, the value is only stored in designDataSource and the model is left
        // untouched. The null check below still runs, so loading a null DataSource also stores a
        // null DataMember.
        if (isLoading)
        {
          designDataSource = value;
        }
        else if (dataModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
        {
          // Reassigning the same source does nothing, which avoids clearing child views and row
          // state without need.
          if (((FarPoint.Win.Spread.Model.IDataSourceSupport)dataModel).DataSource != value)
          {
            // isMovingRange is forced on while the model rebinds and the previous value is
            // restored afterwards. This keeps an outer move operation's flag intact when the
            // setter is reached from inside one.
            bool savedIsMovingRange = isMovingRange;
            isMovingRange = true;

            ((FarPoint.Win.Spread.Model.IDataSourceSupport)dataModel).DataSource = value;

            isMovingRange = savedIsMovingRange;


            // Child views and row states belong to rows of the previous source, so they are
            // discarded once the new source is in place.
            childViews.Clear();
            RowState.Clear();

            // When there is an unbound new-row slot, or the current one is not bound, the sheet
            // may need a fresh unbound new row at the end. AddUnboundRow is called only when no
            // such row exists yet (index -1), so repeated rebinding does not stack extra rows.
            if (!IsRowBound(UnBoundNewRowIndex) || UnBoundNewRowIndex != -1)
            {
              if (CanAddNew && this.DataAllowAddNewInternal)
              {
                if (UnBoundNewRowIndex == -1)
                  AddUnboundRow(RowCount);


                // In the designer, the change is reported through IComponentChangeService so the
                // designer sees DataSource as modified and serializes the new binding. This is
                // done only when the bound source is itself an IComponent.
                if (this.dataModel is FarPoint.Win.Spread.Model.IDataSourceSupport && DesignMode)
                {
                  IComponent comp = ((FarPoint.Win.Spread.Model.IDataSourceSupport)this.dataModel).DataSource as IComponent;
                  if (comp != null)
                  {
                    IComponentChangeService changeService = (IComponentChangeService)((System.IServiceProvider)Site).GetService(typeof(IComponentChangeService));
                    changeService.OnComponentChanging(this, System.ComponentModel.TypeDescriptor.GetProperties(this)["DataSource"]);
                    changeService.OnComponentChanged(this, System.ComponentModel.TypeDescriptor.GetProperties(this)["DataSource"], null, null);
                  }
                }
              }
            }

            FirePropertyChanged("DataSource");
          }
        }
        else if (!(dataModel is FarPoint.Win.Spread.Model.IGroupSupport))
          throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.IDataSourceSupportDerivedTypeRequired"));

        // Clearing the source also clears the member, so a stale list name is not applied to a
        // later source.
        if (value == null)
          DataMember = null;
      }
    }

    /// <summary>
    /// Gets or sets the list to which the control is bound to a data source.
    /// </summary>
    /// <value>A string containing the sheet name of the data in the Spread control that should be used as the data source. </value>
    [System.ComponentModel.Category("Data"),
    System.ComponentModel.DefaultValue(null),
    System.ComponentModel.Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor,System.Drawing, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
    FpDescription("SheetView.DataMember"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public string DataMember
    {
      get
      {
        if (dataModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
          return ((FarPoint.Win.Spread.Model.IDataSourceSupport)dataModel).DataMember;
        else
          return null;
      }
      set
      {
        // As with DataSource, during loading the member is only recorded and is applied later.
        if (isLoading)
        {
          designDataMember = value;
        }
        else if (dataModel is FarPoint.Win.Spread.Model.IDataSourceSupport)
        {
          // Child views and row state are reset only on a real change, matching the DataSource
          // setter.
          if (((FarPoint.Win.Spread.Model.IDataSourceSupport)dataModel).DataMember != value)
          {
            ((FarPoint.Win.Spread.Model.IDataSourceSupport)dataModel).DataMember = value;
            childViews.Clear();
            RowState.Clear();
            FirePropertyChanged("DataMember");
          }
        }
        else if (!(dataModel is FarPoint.Win.Spread.Model.IGroupSupport))
          throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.IDataSourceSupportDerivedTypeRequired"));
      }
    }
    #endregion
    #region Sheet Layout Properties


    /// <summary>
    /// Gets or sets the number of fixed rows at the top of the worksheet.
    /// </summary>
    /// <value>An integer representing the number of fixed rows at the top of the worksheet. The default is 0 (zero).</value>
    /// <remarks>
    /// Frozen rows remain in view while the sheet is scrolled in either the vertical or horizontal direction. 
    /// Frozen rows are always visible and appear above non-frozen rows.<br/>
    /// See also <seealso cref="FrozenTrailingRowCount"/>.
    /// </remarks>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(0),
    FpDescription("SheetView.FrozenRowCount")]
    public int FrozenRowCount
    {
      get
      {
        GrapeCity.Spreadsheet.WorksheetView view = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View;
        // With FreezePanes off, SplitRow is ignored and the frozen count reads as 0.
        if (!view.FreezePanes) return 0;
        else return view.SplitRow;
      }
      set
      {
        // Negative counts are rejected before the worksheet view is touched.
        if (value < 0)
        {
          throw new System.ArgumentOutOfRangeException();
        }
        // Setting the current value does nothing. Any real change turns FreezePanes on, including
        // a change to 0, so the frozen state is driven by the split values.
        if (value != FrozenRowCount)
        {
          GrapeCity.Spreadsheet.WorksheetView view = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View;
          view.FreezePanes = true;
          view.SplitRow = value;

          // -1 for the column argument makes NotifyFrozenCountChanged take the row branch.
          NotifyFrozenCountChanged(value, -1);
        }
      }
    }

    /// <summary>
    /// Gets or sets the number of fixed columns at the left of the worksheet.
    /// </summary>
    /// <value>An integer representing the number of fixed columns at the left of the worksheet. The default is 0 (zero).</value>
    /// <remarks>
    /// Frozen columns remain in view while the sheet is scrolled in either the vertical or horizontal direction. 
    /// Frozen columns are always visible and appear to the left of non-frozen columns.<br/>
    /// See also <seealso cref="FrozenTrailingColumnCount"/>.
    /// </remarks>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(0),
    FpDescription("SheetView.FrozenColumnCount")]
    public int FrozenColumnCount
    {
      get
      {
        GrapeCity.Spreadsheet.WorksheetView view = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View;
        // With FreezePanes off, the column count reads as 0 whatever SplitColumn holds.
        if (!view.FreezePanes) return 0;
        else return view.SplitColumn;
      }
      set
      {
        if (value < 0)
        {
          throw new System.ArgumentOutOfRangeException();
        }
        if (value != FrozenColumnCount)
        {
          GrapeCity.Spreadsheet.WorksheetView view = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View;
          view.FreezePanes = true;
          view.SplitColumn = value;

          // -1 for the row argument selects the column branch of NotifyFrozenCountChanged.
          NotifyFrozenCountChanged(-1, value);
        }
      }
    }

    /// <summary>
    /// Keeps the layout manager's second pane and the active view's viewport in step. Nothing
    /// happens without an active view, or when scaleViewPort differs from the freeze state.
    /// </summary>
    internal void SyncPaneScrollPosition(bool scaleViewPort)
    {
      SpreadView view = RalraNo?.ActiveView2;
      if (view != null)
      {
        SpreadViewportInfo viewportInfo = view.GetViewportInfo(this);
        // Viewport indices can be negative, so they are clamped to 0 before use as pane positions.
        int paneTopRow = System.Math.Max(viewportInfo.TopRow[0], 0);
        int paneLeftColumn = System.Math.Max(viewportInfo.LeftColumn[0], 0);

        GrapeCity.Spreadsheet.LayoutManager layoutManager = worksheet.Layout;
        bool isFrozen = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.FreezePanes;
        if (scaleViewPort == isFrozen)
        {
          // When frozen and scaling, the pane origin is taken from the viewport's top-left cell.
          if (scaleViewPort)
          {
            layoutManager.SetPaneRow(1, paneTopRow);
            layoutManager.SetPaneColumn(1, paneLeftColumn);
            return;
          }
          // Otherwise the viewport is refreshed only on the axis whose pane start differs from the
          // viewport, so an unchanged axis is not updated.
          int splitRow = layoutManager.GetPaneRow(1);
          int splitColumn = layoutManager.GetPaneColumn(1);
          if (splitRow != paneTopRow)
          {
            view.UpdateRowViewport(this);
          }
          if (splitColumn != paneLeftColumn)
          {
            view.UpdateColumnViewport(this);
          }
        }
      }
    }

    /// <summary>
    /// Exactly one axis is reported per call. A rowValue of 0 or more selects rows; any negative
    /// rowValue selects columns and uses columnValue.
    /// </summary>
    internal void NotifyFrozenCountChanged(int rowValue, int columnValue)
    {
      if (rowValue >= 0)
      {
        // Marking the drawing container as changed lets drawings be repositioned against the new
        // frozen area.
        if (DrawingContainer != null)
          DrawingContainer.HasChanges = true;
        FirePropertyChanged("FrozenRowCount");
        UpdatePropArray("FrozenRowCount", rowValue);
      }
      else
      {
        if (DrawingContainer != null)
          DrawingContainer.HasChanges = true;
        FirePropertyChanged("FrozenColumnCount");
        UpdatePropArray("FrozenColumnCount", columnValue);
      }
    }

    /// <summary>
    /// True when trailing rows stick to the edge, through either Rows or Both.
    /// </summary>
    internal bool IsTrailingRowStickToEdge()
    {
      return (this.FrozenTrailingStickToEdge == RowCol.Rows || this.FrozenTrailingStickToEdge == RowCol.Both);
    }

    internal bool IsTrailingColumnStickToEdge()
    {
      return (this.FrozenTrailingStickToEdge == RowCol.Columns || this.FrozenTrailingStickToEdge == RowCol.Both);
    }

    /// <summary>
    /// Gets or sets the number of rowss from the bottom of sheet.
    /// </summary>
    /// <value>An integer representing the number of frozen trailing rows at the bottom of the sheet.  The default is 0 (zero).</value>
    /// <remarks>Freezes a number of rows relative to the bottom of the sheet. The frozen trailing row count remains in view while the sheet is scrolled in either the vertical or horizontal direction that are always visible and appear below non-frozen rows. 
    /// </remarks>
    /// <version>2.60</version>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(0),
    FpDescription("SheetView.FrozenTrailingRowCount")]
    public int FrozenTrailingRowCount
    {
      get
      {
        // Child sheets always report 0 trailing frozen rows, whatever value is stored.
        if (parentSheet != null) return 0;
        return this.FrozenTrailingRowCount2;
      }
      set
      {
        // The setter has no equality check, so assigning the same count still marks drawings
        // changed and fires the change event.
        if (value < 0)
        {
          throw new System.ArgumentOutOfRangeException();
        }

        this.FrozenTrailingRowCount2 = value;
        if (DrawingContainer != null)
          DrawingContainer.HasChanges = true;
        FirePropertyChanged("FrozenTrailingRowCount");
        // The getter is read back here, so a child sheet records 0 rather than the stored value.
        UpdatePropArray("FrozenTrailingRowCount", this.FrozenTrailingRowCount);
      }
    }

    /// <summary>
    /// Gets or set number of columns from the right of sheet.
    /// </summary>
    /// <value>An integer representing the number of frozen trailing columns on the right of the sheet. The default is 0 (zero).</value>
    /// <remarks>Freezes a number of columns relative to the right side of the sheet. The frozen trailing column count remains in view while the sheet is scrolled in either the vertical or horizontal direction that are always visible and appear to the right of non-frozen columns. 
    /// </remarks>
    /// <version>2.60</version>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(0),
    FpDescription("SheetView.FrozenTrailingColumnCount")]
    public int FrozenTrailingColumnCount
    {
      get
      {
        // Child sheets always report 0 trailing frozen columns.
        if (parentSheet != null) return 0;
        return this.FrozenTrailingColumnCount2;
      }
      set
      {
        if (value < 0)
        {
          throw new System.ArgumentOutOfRangeException();
        }

        // As with rows, the event is raised even when the value does not change.
        FrozenTrailingColumnCount2 = value;
        if (DrawingContainer != null)
          DrawingContainer.HasChanges = true;
        FirePropertyChanged("FrozenTrailingColumnCount");
        UpdatePropArray("FrozenTrailingColumnCount", this.FrozenTrailingColumnCount);
      }
    }

    /// <summary>
    /// first column of trailing frozen area. This column is pinned to the right.
    /// </summary>
    /// <value>Gets first column of trailing frozen area.</value>
    internal int FirstFrozenTrailingColumnIndex
    {
      get
      {
        // Leading frozen columns take priority where the two areas would overlap. With 10 columns,
        // 8 frozen and 3 trailing: max(10-3, min(10,8)) = max(7,8) = 8, so only columns 8 and 9
        // are trailing. Min caps a frozen count above ColumnCount, and a count larger than the
        // sheet falls back to that cap.
        if (this.FrozenTrailingColumnCount > 0)
        {
          return System.Math.Max(this.ColumnCount - this.FrozenTrailingColumnCount,
            System.Math.Min(this.ColumnCount, this.FrozenColumnCount));
        }
        // With no trailing columns, the result is one past the last column, so a range check
        // against it matches no column.
        return this.ColumnCount;
      }
    }

    /// <summary>
    /// Gets whether sheet has frozen trailing column and not all columns are fixed.
    /// </summary>
    /// <value>A Boolean value to true if there is frozen trailing column and not all columns are frozen, false otherwise.</value>
    internal bool HasFrozenTrailingColumn
    {
      get
      {
        // False when every column is already covered by the leading frozen count, even if a
        // trailing count is set.
        return (this.FrozenTrailingColumnCount > 0 && this.ColumnCount > FrozenColumnCount);
      }
    }

    /// <summary>
    /// first row of trailing frozen area, all rows after this row are frozen and contains all frozen trailing rows.
    /// </summary>
    /// <value>Gets first row of trailing frozen area.</value>
    internal int FirstFrozenTrailingRowIndex
    {
      get
      {
        // Same overlap rule as columns. With 20 rows, 18 frozen and 5 trailing: max(15, 18) = 18,
        // giving 2 trailing rows.
        if (this.FrozenTrailingRowCount > 0)
        {
          return System.Math.Max(this.RowCount - this.FrozenTrailingRowCount,
            System.Math.Min(RowCount, FrozenRowCount));
        }
        return this.RowCount; // return last row.
      }

    }

    /// <summary>
    /// Gets whether sheet has frozen trailing rows and not all rows are fixed..
    /// </summary>
    /// <value>A Boolean value to true if there is frozen trailing row and not all row are frozen, false otherwise.</value>
    internal bool HasFrozenTrailingRow
    {
      get
      {
        // False once leading frozen rows cover the whole sheet.
        return (this.FrozenTrailingRowCount > 0 && this.RowCount > this.FrozenRowCount);
      }
    }
    /// <summary>
    /// Gets or sets which axis to append trailing frozen rows and columns to the edge.
    /// </summary>
    /// <value>See <see cref="RowCol"/></value>
    /// <remarks>Enables trailing rows or columns to be sticky to the edge. Default value <see cref="RowCol.Both"/>.</remarks> 
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(typeof(RowCol), "Both"),
    FpDescription("SheetView.FrozenTrailingStickToEdge")]
    public RowCol FrozenTrailingStickToEdge
    {
      get
      {
        return this.frozenTrailingStickToEdge;
      }
      set
      {
        if (this.frozenTrailingStickToEdge != value)
        {
          this.frozenTrailingStickToEdge = value;
          FirePropertyChanged("FrozenTrailingStickToEdge");
          UpdatePropArray("FrozenTrailingStickToEdge", value);
        }
      }
    }


    /// <summary>
    /// Gets or sets the gray area background color.
    /// </summary>
    /// <value>The color of the gray area background. The default is the system Control color.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.GrayAreaBackColor")]
    public Color GrayAreaBackColor
    {
      get
      {
        return GrayAreaBackColor2;
      }
      set
      {
        if (GrayAreaBackColor2 != value)
        {
          GrayAreaBackColor2 = value;
          FirePropertyChanged("GrayAreaBackColor");
          UpdatePropArray("GrayAreaBackColor", GrayAreaBackColor);
        }
      }
    }

    protected bool ShouldSerializeGrayAreaBackColor()
    {
      // Control is treated as the default, so only a different colour is written by the designer.
      return (!GrayAreaBackColor2.Equals(SystemColors.Control));
    }

    /// <summary>
    /// Gets or sets the selection style when the sheet loses focus.
    /// </summary>
    /// <value>The SelectionStyle to use when drawing cell selections when the sheet does not have the focus. The default is SelectionRenderer.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(typeof(SelectionStyles), "SelectionRenderer"),
    FpDescription("SheetView.SelectionStyle")]
    public SelectionStyles SelectionStyle
    {
      get
      {
        return SelectionStyle2;
      }
      set
      {
        if (SelectionStyle2 != value)
        {
          SelectionStyle2 = value;
          FirePropertyChanged("SelectionStyle");
          UpdatePropArray("SelectionStyle", SelectionStyle);
        }
      }
    }

    /// <summary>
    /// Gets or sets if zero values are displayed.
    /// </summary>
    /// <value>true to display zero values in cells, false to hide zero values; the default is true.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(true),
    FpDescription("SheetView.DisplayZero")]
    public bool DisplayZero
    {
      get { return ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayZeros; }
      // No equality check here. Every assignment writes the worksheet view and raises the change
      // event.
      set
      {
        ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayZeros = value;

        FirePropertyChanged("DisplayZero");
        // Reading the property back records the value the worksheet actually holds.
        UpdatePropArray("DisplayZero", DisplayZero);
      }
    }

    /// <summary>
    /// Gets or sets the Font to be used for the null cell area.
    /// </summary>
    /// <value>An object that represents the null cell font.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(null),
    FpDescription("SheetView.NullFont")]
    public Font NullFont
    {
      get { return NullFont2; }
      set
      {
        // This compares font references, so an equal but distinct Font instance counts as a
        // change.
        if (NullFont2 != value)
        {
          NullFont2 = value;
          FirePropertyChanged("NullFont");
          UpdatePropArray("NullFont", NullFont);
        }
      }
    }

    /// <summary>
    /// Gets or sets the Font to be used for the locked cell area.
    /// </summary>
    /// <value>An object that represents the locked cell font.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(null),
    FpDescription("SheetView.LockFont")]
    public Font LockFont
    {
      get { return LockFont2; }
      set
      {
        if (LockFont2 != value)
        {
          LockFont2 = value;
          FirePropertyChanged("LockFont");
          UpdatePropArray("LockFont", LockFont);
        }
      }
    }

    /// <summary>
    /// Gets or sets the Font to be used for the selected cell area.
    /// </summary>
    /// <value>An object that represents the selected cell font.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(null),
    FpDescription("SheetView.SelectionFont")]
    public Font SelectionFont
    {
      get { return SelectionFont2; }
      set
      {
        if (SelectionFont2 != value)
        {
          SelectionFont2 = value;
          FirePropertyChanged("SelectionFont");
          UpdatePropArray("SelectionFont", SelectionFont);
        }
      }
    }

    protected bool ShouldSerializeNullFont()
    {
      // A null font means not set, so only an assigned font is serialized.
      return (NullFont2 != null);
    }
    protected bool ShouldSerializeLockFont()
    {
      return (LockFont2 != null);
    }
    protected bool ShouldSerializeSelectionFont()
    {
      return (SelectionFont2 != null);
    }

    /// <summary>
    /// Gets or sets the background color of the Null cell area.
    /// </summary>
    /// <value>The background Color of the null cell area. The default is The default is the system control color.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(typeof(Color), ""),
    FpDescription("SheetView.NullBackColor")]
    public Color NullBackColor
    {
      get { return NullBackColor2; }
      set
      {
        if (NullBackColor2 != value)
        {
          NullBackColor2 = value;
          FirePropertyChanged("NullBackColor");
          UpdatePropArray("NullBackColor", NullBackColor);
        }
      }
    }

    protected bool ShouldSerializeNullBackColor()
    {
      // Color.Empty is the unset default, matching the DefaultValue of "" above.
      return (!NullBackColor2.Equals(System.Drawing.Color.Empty));
    }

    /// <summary>
    /// Gets or sets the ForeColor of the cell area.
    /// </summary>
    /// <value>The foreground Color of the null cell area. The default is the system ControlText color.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(typeof(Color), ""),
    FpDescription("SheetView.NullForeColor")]
    public Color NullForeColor
    {
      get { return NullForeColor2; }
      set
      {
        if (NullForeColor2 != value)
        {
          NullForeColor2 = value;
          FirePropertyChanged("NullForeColor");
          UpdatePropArray("NullForeColor", NullForeColor);
        }
      }
    }

    protected bool ShouldSerializeNullForeColor()
    {
      return (!NullForeColor2.Equals(System.Drawing.Color.Empty));
    }

    /// <summary>
    /// Gets or sets the background color for selections.
    /// </summary>
    /// <value>The background Color of the selection.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.SelectionBackColor")]
    public Color SelectionBackColor
    {
      get { return SelectionBackColor2; }
      set
      {
        if (SelectionBackColor2 != value)
        {
          SelectionBackColor2 = value;
          FirePropertyChanged("SelectionBackColor");
          UpdatePropArray("SelectionBackColor", SelectionBackColor);
        }
      }
    }

    protected bool ShouldSerializeSelectionBackColor()
    {
      return (!SelectionBackColor2.Equals(System.Drawing.Color.Empty));
    }

    /// <summary>
    /// Gets or sets the foreground color for selections.
    /// </summary>
    /// <value>The foreground Color of the selection.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.SelectionForeColor")]
    public Color SelectionForeColor
    {
      get { return SelectionForeColor2; }
      set
      {
        if (SelectionForeColor2 != value)
        {
          SelectionForeColor2 = value;
          FirePropertyChanged("SelectionForeColor");
          UpdatePropArray("SelectionForeColor", SelectionForeColor);
        }
      }
    }

    protected bool ShouldSerializeSelectionForeColor()
    {
      return (!SelectionForeColor2.Equals(System.Drawing.Color.Empty));
    }

    /// <summary>
    /// Gets or sets the background color of the locked cell.
    /// </summary>
    /// <value>The background Color of the locked cell area. The default is the system control color.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(typeof(Color), ""),
    FpDescription("SheetView.LockBackColor")]
    public Color LockBackColor
    {
      get { return LockBackColor2; }
      set
      {
        if (LockBackColor2 != value)
        {
          LockBackColor2 = value;
          FirePropertyChanged("LockBackColor");
          UpdatePropArray("LockBackColor", LockBackColor);
        }
      }
    }

    /// <summary>
    /// Gets or sets the foreground color of the locked cell.
    /// </summary>
    /// <value>The foreground Color of the locked cell area. The default is the system ControlText color.</value>
    [System.ComponentModel.Category("Appearance"),
    System.ComponentModel.DefaultValue(typeof(Color), ""),
    FpDescription("SheetView.LockForeColor")]
    public Color LockForeColor
    {
      get { return LockForeColor2; }
      set
      {
        if (LockForeColor2 != value)
        {
          LockForeColor2 = value;
          FirePropertyChanged("LockForeColor");
          UpdatePropArray("LockForeColor", LockForeColor);
        }
      }
    }

    /// <summary>
    /// Gets or sets the horizontal GridLine of the column footer sheet corner.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.ColumnFooterSheetCornerHorizontalGridLine"),
    System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public GridLine ColumnFooterSheetCornerHorizontalGridLine
    {
      get { return FooterCornerHorizontalGridLine; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        FooterCornerHorizontalGridLine = value;
        FirePropertyChanged("ColumnFooterSheetCornerHorizontalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the vertical GridLine of the column footer sheet corner.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.ColumnFooterSheetCornerVerticalGridLine"),
    System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public GridLine ColumnFooterSheetCornerVerticalGridLine
    {
      get { return FooterCornerVerticalGridLine; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        FooterCornerVerticalGridLine = value;
        FirePropertyChanged("ColumnFooterSheetCornerVerticalGridLine");
      }
    }

    public bool ShouldSerializeColumnFooterSheetCornerHorizontalGridLine()
    {
      // Corner grid lines default to a Raised line in LightGray with system highlight and shadow
      // colours and width -1. The line is serialized only when some part differs from that
      // default.
      return FooterCornerHorizontalGridLine != null &&
          (FooterCornerHorizontalGridLine.Type != GridLineType.Raised ||
           FooterCornerHorizontalGridLine.Color != System.Drawing.Color.LightGray ||
           FooterCornerHorizontalGridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
           FooterCornerHorizontalGridLine.ShadowColor != System.Drawing.SystemColors.ControlDark ||
           FooterCornerHorizontalGridLine.Width != -1);
    }

    public bool ShouldSerializeColumnFooterSheetCornerVerticalGridLine()
    {
      return FooterCornerVerticalGridLine != null &&
          (FooterCornerVerticalGridLine.Type != GridLineType.Raised ||
           FooterCornerVerticalGridLine.Color != System.Drawing.Color.LightGray ||
           FooterCornerVerticalGridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
           FooterCornerVerticalGridLine.ShadowColor != System.Drawing.SystemColors.ControlDark ||
           FooterCornerVerticalGridLine.Width != -1);
    }


    /// <summary>
    /// Gets or sets the horizontal GridLine of the sheet corner.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.SheetCornerHorizontalGridLine"),
    System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public GridLine SheetCornerHorizontalGridLine
    {
      get { return gridLine; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        gridLine = value;
        FirePropertyChanged("CornerHorizontalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the vertical GridLine of the sheet corner.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.SheetCornerVerticalGridLine"),
    System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public GridLine SheetCornerVerticalGridLine
    {
      get { return CornerVerticalGridLine; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        CornerVerticalGridLine = value;
        FirePropertyChanged("CornerVerticalGridLine");
      }
    }

    public bool ShouldSerializeSheetCornerHorizontalGridLine()
    {
      // The sheet corner uses the same Raised default as the footer corner.
      return gridLine != null &&
          (gridLine.Type != GridLineType.Raised ||
           gridLine.Color != System.Drawing.Color.LightGray ||
           gridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
           gridLine.ShadowColor != System.Drawing.SystemColors.ControlDark ||
           gridLine.Width != -1);
    }

    public bool ShouldSerializeSheetCornerVerticalGridLine()
    {
      return CornerVerticalGridLine != null &&
          (CornerVerticalGridLine.Type != GridLineType.Raised ||
           CornerVerticalGridLine.Color != System.Drawing.Color.LightGray ||
           CornerVerticalGridLine.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
           CornerVerticalGridLine.ShadowColor != System.Drawing.SystemColors.ControlDark ||
           CornerVerticalGridLine.Width != -1);
    }

    /// <summary>
    /// Gets or sets the GridLine that controls row header horizontal grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Browsable(false),
    FpDescription("SheetView.RowHeaderHorizontalGridLine"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLine RowHeaderHorizontalGridLine
    {
      get { return RowHeaderHorizontalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        RowHeaderHorizontalGridLine2 = value;
        FirePropertyChanged("RowHeaderHorizontalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls row header vertical grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Browsable(false),
    FpDescription("SheetView.RowHeaderVerticalGridLine"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLine RowHeaderVerticalGridLine
    {
      get { return RowHeaderVerticalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        RowHeaderVerticalGridLine2 = value;
        FirePropertyChanged("RowHeaderVerticalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls column header horizontal grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Browsable(false),
    FpDescription("SheetView.ColumnHeaderHorizontalGridLine"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLine ColumnHeaderHorizontalGridLine
    {
      get { return ColumnHeaderHorizontalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        ColumnHeaderHorizontalGridLine2 = value;
        FirePropertyChanged("ColumnHeaderHorizontalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls column footer horizontal grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Browsable(false),
    FpDescription("SheetView.ColumnFooterHorizontalGridLine"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLine ColumnFooterHorizontalGridLine
    {
      get { return ColumnFooterHorizontalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        ColumnFooterHorizontalGridLine2 = value;
        FirePropertyChanged("ColumnFooterHorizontalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls column header vertical grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Browsable(false),
    FpDescription("SheetView.ColumnHeaderVerticalGridLine"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLine ColumnHeaderVerticalGridLine
    {
      get { return ColumnHeaderVerticalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        ColumnHeaderVerticalGridLine2 = value;
        FirePropertyChanged("ColumnHeaderVerticalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls column footer vertical grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Browsable(false),
    FpDescription("SheetView.ColumnFooterVerticalGridLine"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridLine ColumnFooterVerticalGridLine
    {
      get { return ColumnFooterVerticalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        ColumnFooterVerticalGridLine2 = value;
        FirePropertyChanged("ColumnFooterVerticalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls horizontal grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.HorizontalGridLine"),
    System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public GridLine HorizontalGridLine
    {
      get { return HorizontalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        HorizontalGridLine2 = value;
        // Assigning a visible, non-empty line turns worksheet grid lines on. Assigning None never
        // turns them off, so DisplayGridlines is only switched on here.
        if (value.Type != GridLineType.None && !((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayGridlines)
        {
          if (!IsGridLineEmpty(value))
            ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayGridlines = true;
        }
        FirePropertyChanged("HorizontalGridLine");
      }
    }

    /// <summary>
    /// Gets or sets the GridLine that controls vertical grid lines.
    /// </summary>
    /// <value>A GridLine.</value>
    [System.ComponentModel.Category("Appearance"),
    FpDescription("SheetView.VerticalGridLine"),
    System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public GridLine VerticalGridLine
    {
      get { return VerticalGridLine2; }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException();
        VerticalGridLine2 = value;
        // Same rule as the horizontal line: grid lines can be switched on here but never off.
        if (value.Type != GridLineType.None && !((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayGridlines)
        {
          if (!IsGridLineEmpty(value))
            ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.DisplayGridlines = true;
        }
        FirePropertyChanged("VerticalGridLine");
      }
    }
    public bool ShouldSerializeHorizontalGridLine()
    {
      // Cell grid lines default to Flat, unlike the corner lines, which default to Raised. Only a
      // line differing from the Flat LightGray default is serialized.
      return HorizontalGridLine2 != null &&
        (HorizontalGridLine2.Type != GridLineType.Flat ||
         HorizontalGridLine2.Color != System.Drawing.Color.LightGray ||
         HorizontalGridLine2.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
         HorizontalGridLine2.ShadowColor != System.Drawing.SystemColors.ControlDark ||
         HorizontalGridLine2.Width != -1);
    }

    public bool ShouldSerializeVerticalGridLine()
    {
      return VerticalGridLine2 != null &&
        (VerticalGridLine2.Type != GridLineType.Flat ||
         VerticalGridLine2.Color != System.Drawing.Color.LightGray ||
         VerticalGridLine2.HighlightColor != System.Drawing.SystemColors.ControlLightLight ||
         VerticalGridLine2.ShadowColor != System.Drawing.SystemColors.ControlDark ||
         VerticalGridLine2.Width != -1);
    }

    public bool ShouldSerializeZoomFactor()
    {
      float val = worksheet.ZoomFactor;

      // A zoom of exactly 1.0 is the default and is not written.
      if (val == 1.0f)
        return false;
      else
        return true;
    }

    public bool ShouldSerializeBackgroundImage()
    {
      if (BackgroundImage == null)
        return false;
      else
        return true;
    }

    public bool ShouldSerializeIsBackgroundImageTiled()
    {
      // Tile is the default layout, so the flag is serialized only for other layouts.
      if (BackgroundLayout == SheetView.ImageLayout.Tile)
        return false;
      return true;
    }
    #endregion
    #region Printing Properties

    /// <summary>
    /// Gets or sets the print settings for the sheet.
    /// </summary>
    /// <value>A PrintInfo object that represents the printer settings for the sheet.</value>
    /// <remarks>This property is used to get or set the default printing information. This property returns a PrintInfo object that can be used to customize your print job. The PrintInfo object consists of the page layout options, formatting options, printer settings, and headers and footers. Users can format a printed document by setting the properties of this print manager.
    /// </remarks>
    [System.ComponentModel.Category("Behavior"),
    FpDescription("SheetView.PrintInfo"),
    System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public PrintInfo PrintInfo
    {
      get { return printInfo; }
      set
      {
        if (printInfo != value)
        {
          // Null is replaced with a fresh PrintInfo, so the property never returns null after
          // assignment.
          if (value == null)
          {
            printInfo = new PrintInfo();
          }
          else
          {
            // A PrintInfo already attached to a sheet is cloned, so two sheets never share one
            // instance through this setter. An unattached instance is taken as is.
            printInfo = (value.sheet != null) ? (PrintInfo)value.Clone() : value;
          }

          if (worksheet != null)
          {
            // Attaching with true pushes this PrintInfo's options to the worksheet.
            printInfo.AttachSheet(worksheet, true);
          }
          FirePropertyChanged("PrintInfo");
        }
      }
    }
    // Internal setter for designer serialization to insure worksheet PI options are not overwritten.

    internal void SetPrintInfoInternal(PrintInfo printInfo)
    {
      // Unlike the public setter, this method neither clones, replaces null nor raises a change
      // event.
      this.printInfo = printInfo;
      if (worksheet != null && printInfo != null)
      {
        // The page setup is applied first, then the sheet is attached with false, so the attach
        // does not overwrite the worksheet options just written.
        printInfo.ApplyToPageSetup(worksheet, true);
        printInfo.AttachSheet(worksheet, false);
      }
    }
    #endregion
  }
}
