/*
 * Reads chart series data and axis settings from a Spread chart model for an Excel chart reader
 * and writer. The series readers take a series' data source formula and, depending on isFormula,
 * store on a SeriesCache either a BinaryReader over the cell formula bytes from biffWriter or the
 * formula text itself. That text is rewritten through ParseFormulaWithNames when plot flag bit 2
 * or 4 is set. UpdateAxisIds and UpdateRadarAxisIds fill the shared yAxisIds, primaryYAxisId and
 * columnIndex fields, which FindRadarValueAxis fills lazily when primaryYAxisId is -1. The axis
 * queries report whether an axis shows its labels or ruler, and ExcelGetAxisTick depends on
 * plotAreaIndex being set before it is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using FarPoint.Excel;
using CalcEngine = FarPoint.CalcEngine;
using Chart = FarPoint.Win.Chart;
using Model = FarPoint.Win.Spread.Model;

/// <summary>
/// Defines a class to manage chart.
/// </summary>
partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4,
  JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
  #region ReadBubbleSeries. ReadStockSeries

  /// <summary>
  /// Records the bubble sizes of one series in seriesInfo. If the values come from a formula, the
  /// formula goes to ReadBubbleSize as a reader or as text. Any values already held are then
  /// appended to BubbleList. For a SeriesDataSource, dataIndex picks which entry's formula is used,
  /// and an index past the end skips the formula step.
  /// </summary>
  private void ReadBubbleSeries(short sheet, bool isFormula, int dataIndex, Chart.DoubleCollection values, SeriesCache seriesInfo)
  {
    if (values == null) return;

    if (values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
    {
      FarPoint.Win.Spread.Chart.SeriesDataField field = (FarPoint.Win.Spread.Chart.SeriesDataField)values.DataSource;
      string formula = field.Formula;
      if (string.IsNullOrEmpty(formula) == false)
      {
        // ResolveFormula may turn a non-empty formula into an empty one; in that case nothing is
        // recorded for the formula.
        formula = ResolveFormula(sheet, isFormula, formula, field);
        if (string.IsNullOrEmpty(formula) == false)
          ReadBubbleSize(sheet, isFormula, formula, seriesInfo);
      }
    }
    else if (values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataSource)
    {
      FarPoint.Win.Spread.Chart.SeriesDataSource source = (FarPoint.Win.Spread.Chart.SeriesDataSource)values.DataSource;
      if (source.Data != null && dataIndex < source.Data.Count && string.IsNullOrEmpty(source.Data[dataIndex].Formula) == false)
      {
        string formula = ResolveFormula(sheet, isFormula, source.Data[dataIndex].Formula, source.Data[dataIndex]);
        if (string.IsNullOrEmpty(formula) == false)
          ReadBubbleSize(sheet, isFormula, formula, seriesInfo);
      }
    }

    // BubbleList only grows, so BubbleCount is the running total over every call, not the size of
    // this series. Two calls with 3 and 4 values give a count of 7.
    if (values.Count > 0)
    {
      for (int index = 0; index < values.Count; index++)
        seriesInfo.BubbleList.Add(values[index]);
      seriesInfo.BubbleCount = seriesInfo.BubbleList.Count;
    }
  }

  /// <summary>
  /// Like ReadBubbleSeries, but for one stock component such as high, low, open or close, keyed by
  /// seriesIndex. For a SeriesDataSource only the first entry's formula is used.
  /// </summary>
  private void ReadStockSeries(short sheet, bool isFormula, int seriesIndex, Chart.DoubleCollection values, SeriesCache seriesInfo)
  {
    if (values == null) return;

    if (values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
    {
      FarPoint.Win.Spread.Chart.SeriesDataField field = (FarPoint.Win.Spread.Chart.SeriesDataField)values.DataSource;
      string formula = field.Formula;
      if (string.IsNullOrEmpty(formula) == false)
      {
        formula = ResolveFormula(sheet, isFormula, formula, field);
        if (string.IsNullOrEmpty(formula) == false)
          ReadStockValue(sheet, isFormula, seriesIndex, formula, seriesInfo);
      }
    }
    else if (values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataSource)
    {
      FarPoint.Win.Spread.Chart.SeriesDataSource source = (FarPoint.Win.Spread.Chart.SeriesDataSource)values.DataSource;
      if (source.Data != null && source.Data.Count > 0 && string.IsNullOrEmpty(source.Data[0].Formula) == false)
      {
        string formula = ResolveFormula(sheet, isFormula, source.Data[0].Formula, source.Data[0]);
        if (string.IsNullOrEmpty(formula) == false)
          ReadStockValue(sheet, isFormula, seriesIndex, formula, seriesInfo);
      }
    }

    if (values.Count > 0)
    {
      List<double> list = new List<double>();
      for (int index = 0; index < values.Count; index++)
        list.Add(values[index]);
      // The values are keyed by seriesIndex, and a count is kept only when isFormula is true.
      seriesInfo.StockValueList.Add(seriesIndex, list);
      if (isFormula)
        seriesInfo.StockValueCountList.Add(seriesIndex, list.Count);
    }
  }

  #endregion

  #region ReadSeriesName. ReadCategory. ReadValues ...

  /// <summary>
  /// Sets either a reader over the series-name formula (isFormula true) or the formula text. Does
  /// nothing unless plot flag bit 1 is clear.
  /// </summary>
  private void ReadSeriesName(short sheet, bool isFormula, string nameData, SeriesCache seriesInfo)
  {
    if (IsPlotFlagBit1Clear() == false) return;

    if (isFormula)
      seriesInfo.SeiresNameReader = ReadSeriesNameReader(sheet, nameData);
    else
    {
      // With neither header flag set, the text is kept as given. Otherwise it is parsed and
      // unparsed so that references account for custom row or column headers, which can leave null
      // when parsing yields nothing.
      if (HasPlotFlagBit2() == false && HasPlotFlagBit4() == false)
        seriesInfo.SeriesNameFormula = nameData;
      else
        seriesInfo.SeriesNameFormula = UnparseFormula(sheet, nameData);
    }
  }

  /// <summary>
  /// Same as ReadCategoryWithFlag, but the array-constant flag it reports is discarded.
  /// </summary>
  private void ReadCategory(short sheet, bool isFormula, string nameData, SeriesCache seriesInfo)
  {
    bool byRow = false;
    ReadCategoryWithFlag(sheet, isFormula, nameData, seriesInfo, ref byRow);
  }

  /// <summary>
  /// Sets CategoryReader or CategotyFormula in the same way as ReadSeriesName. When a reader is
  /// built, byRow receives ReadRangeReaderChecked's flag, which is true when the formula parsed to
  /// an array constant.
  /// </summary>
  private void ReadCategoryWithFlag(short sheet, bool isFormula, string nameData, SeriesCache seriesInfo, ref bool byRow)
  {
    if (IsPlotFlagBit1Clear() == false) return;

    if (isFormula)
      seriesInfo.CategoryReader = ReadRangeReaderChecked(sheet, nameData, ref byRow);
    else
    {
      if (HasPlotFlagBit2() == false && HasPlotFlagBit4() == false)
        seriesInfo.CategotyFormula = nameData;
      else
        seriesInfo.CategotyFormula = UnparseFormula(sheet, nameData);
    }
  }

  /// <summary>
  /// Same pattern as ReadSeriesName for the series values, stored in ValueReader or ValueFormula.
  /// </summary>
  private void ReadValues(short sheet, bool isFormula, string nameData, SeriesCache seriesInfo)
  {
    if (IsPlotFlagBit1Clear() == false) return;

    if (isFormula)
      seriesInfo.ValueReader = ReadRangeReader(sheet, nameData);
    else
    {
      if (HasPlotFlagBit2() == false && HasPlotFlagBit4() == false)
        seriesInfo.ValueFormula = nameData;
      else
        seriesInfo.ValueFormula = UnparseFormula(sheet, nameData);
    }
  }

  /// <summary>
  /// Same pattern for bubble sizes, stored in BubbleReader or BubbleFormula.
  /// </summary>
  private void ReadBubbleSize(short sheet, bool isFormula, string nameData, SeriesCache seriesInfo)
  {
    if (IsPlotFlagBit1Clear() == false) return;

    if (isFormula)
      seriesInfo.BubbleReader = ReadRangeReader(sheet, nameData);
    else
    {
      if (HasPlotFlagBit2() == false && HasPlotFlagBit4() == false)
        seriesInfo.BubbleFormula = nameData;
      else
        seriesInfo.BubbleFormula = UnparseFormula(sheet, nameData);
    }
  }

  /// <summary>
  /// Same pattern for one stock component; the reader or text is stored at seriesIndex in
  /// StockValueReader or StockValueFormula.
  /// </summary>
  private void ReadStockValue(short sheet, bool isFormula, int seriesIndex, string nameData, SeriesCache seriesInfo)
  {
    if (IsPlotFlagBit1Clear() == false) return;

    if (isFormula)
      seriesInfo.StockValueReader[seriesIndex] = ReadRangeReader(sheet, nameData);
    else
    {
      if (HasPlotFlagBit2() == false && HasPlotFlagBit4() == false)
        seriesInfo.StockValueFormula[seriesIndex] = nameData;
      else
        seriesInfo.StockValueFormula[seriesIndex] = UnparseFormula(sheet, nameData);
    }
  }

  /// <summary>
  /// Parses the name formula against the sheet and encodes it with biffWriter into a reader over
  /// the resulting bytes. A literal string expression gives no reader, and so does a parse that
  /// yields null or no single byte array.
  /// </summary>
  private System.IO.BinaryReader ReadSeriesNameReader(short sheet, string formula)
  {
    System.IO.BinaryReader ret = null;
    if (IsPlotFlagBit1Clear())
    {
      CalcEngine.Expression exp = ParseDataSource(sheet, formula);
      if (exp != null && (exp is CalcEngine.StringExpression) == false)
      {
        byte[] raw = GetCellBytes(biffWriter.ExcelGetCellFormula(sheet, -1, -1, exp));
        if (raw != null && raw.Length > 0)
          ret = new System.IO.BinaryReader(new System.IO.MemoryStream(raw));
      }
    }
    return ret;
  }

  /// <summary>
  /// Wrapper for callers that don't need to know whether the formula was an array constant.
  /// </summary>
  private System.IO.BinaryReader ReadRangeReader(short sheet, string formula)
  {
    bool rawData = false;
    return ReadRangeReaderChecked(sheet, formula, ref rawData);
  }

  /// <summary>
  /// Builds a reader over the encoded formula bytes for a range reference. Error and array-constant
  /// expressions give null. For an array constant, rawData is set to true so the caller can tell it
  /// apart from a failed parse. rawData is left untouched when plot flag bit 1 is set.
  /// </summary>
  private System.IO.BinaryReader ReadRangeReaderChecked(short sheet, string formula, ref bool rawData)
  {
    System.IO.BinaryReader ret = null;
    if (IsPlotFlagBit1Clear())
    {
      CalcEngine.Expression exp = ParseDataSource(sheet, formula);
      if (exp != null && (exp is CalcEngine.ErrorExpression) == false && (exp is CalcEngine.ArrayExpression) == false)
      {
        byte[] raw = GetCellBytes(biffWriter.ExcelGetCellFormula(sheet, -1, -1, exp));
        if (raw != null && raw.Length > 0)
          ret = new System.IO.BinaryReader(new System.IO.MemoryStream(raw));
      }
      // Set even when no reader was built, so a null result with rawData true means "array
      // constant".
      rawData = exp is CalcEngine.ArrayExpression;
    }
    return ret;
  }

  /// <summary>
  /// Accepts biffWriter output only when it holds exactly one element that is a byte array. Any
  /// other shape, such as an empty list or several parts, gives null.
  /// </summary>
  private byte[] GetCellBytes(System.Collections.ArrayList readFormula)
  {
    if (readFormula.Count == 1 && readFormula[0] is byte[])
      return (byte[])readFormula[0];
    return null;
  }

  /// <summary>
  /// Rewrites formula text by parsing it with sheet names and header offsets and unparsing it at
  /// row 0, column 0. Returns null when ParseFormulaWithNames gives null, for example for an empty
  /// formula or a missing sheet view.
  /// </summary>
  private string UnparseFormula(short sheet, string formula)
  {
    FarPoint.CalcEngine.Expression exp = ParseFormulaWithNames(sheet, formula);
    if (exp != null)
    {
      Model.Parser _parser = new Model.Parser();
      return _parser.Unparse(exp, 0, 0, false);
    }
    return null;
  }

  /// <summary>
  /// Parses a chart data source formula with the sheet's calc context, then replaces a name
  /// expression with what it refers to. Returns null when the sheet view is missing or the formula
  /// is empty.
  /// </summary>
  private CalcEngine.Expression ParseDataSource(short sheet, string formula)
  {
    FarPoint.Win.Spread.SheetView model = GetSheetView(sheet);
    CalcEngine.Expression exp = null;
    if (model != null && string.IsNullOrEmpty(formula) == false)
    {
      bool isR1C1 = model.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
      Model.Parser _parser = new Model.Parser();
      _parser.IsExcel12 = true;

      // The parser arguments come from fields of the data model cast to DefaultSheetDataModel.
      var underline = model.DataModel as Model.DefaultSheetDataModel;
      // The first attempt uses the sheet's reference style. If that throws, the opposite style is
      // tried, so "R1C1:R5C1" still parses on an A1 sheet. If both fail, a reference error
      // expression is used, which callers skip because it is an ErrorExpression.
      try
      {
        exp = _parser.ParseChartDataSource(formula, -1, -1, isR1C1, underline.calcContext._j, underline.CalcController._k, underline.CalcController._aa);
      }
      catch
      {
        try
        {
          exp = _parser.ParseChartDataSource(formula, -1, -1, !isR1C1, underline.calcContext._j, underline.CalcController._k, underline.CalcController._aa);
        }
        catch
        {
          exp = new CalcEngine.ErrorExpression(CalcEngine.CalcError.Reference);
        }
      }
      // A name is passed to FormulaSegmentParser.m_b. The fourth argument is true only when the
      // sheet's data model has a scope name of that name.
      if (exp is CalcEngine.NameExpression)
      {
        CalcEngine.NameExpression nameExp = (CalcEngine.NameExpression)exp;
        if (Model.Parser.HasScopeName(model.DataModel, nameExp.Name))
          exp = FormulaSegmentParser.m_b(nameExp, model, underline.calcContext._aa, true, false);
        else
          exp = FormulaSegmentParser.m_b(nameExp, model, underline.calcContext._aa, false, false);
      }
      else if (exp is CalcEngine.ExternalNameExpression)
      {
        // An external name is replaced only when its source supports model-scope custom names.
        // Otherwise the external name expression is returned unchanged.
        CalcEngine.ExternalNameExpression extName = (CalcEngine.ExternalNameExpression)exp;
        Model.IEnhancedCustomNameSupport support = extName.Source as Model.IEnhancedCustomNameSupport;
        if (support != null)
          exp = support.GetModelScopeCustomName(extName.Name);
      }
    }
    return exp;
  }

  /// <summary>
  /// Parses a formula for conversion back to text. It supplies the worksheet models and custom
  /// names the parser needs for sheet-qualified references. When a header flag is set, it also
  /// supplies negative header offsets taken from the sheet the formula names. Returns null when the
  /// sheet view is missing, the formula is empty, or the data model lacks INameSupport.
  /// </summary>
  private CalcEngine.Expression ParseFormulaWithNames(short sheet, string formula)
  {
    FarPoint.Win.Spread.SheetView model = GetSheetView(sheet);
    CalcEngine.Expression exp = null;
    if (model != null && string.IsNullOrEmpty(formula) == false)
    {
      bool isR1C1 = model.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
      Model.Parser _parser = new Model.Parser();
      _parser.IsExcel12 = true;

      // Plot flag bit 2 relates to row headers and bit 4 to column headers, as the offsets set
      // below show.
      if (HasPlotFlagBit2() || HasPlotFlagBit4())
        _parser.ContainCustomRowOrColumnHeaders = true;

      Model.ISheetDataModel dataModel = model.DataModel;
      if (dataModel is Model.INameSupport)
      {
        System.Collections.Hashtable worksheetnames = new System.Collections.Hashtable(), print_worksheetnames = new System.Collections.Hashtable();
        ArrayList worksheetmodels = new ArrayList();
        // With an active sheet index or no Spread, only this sheet's model is offered. Otherwise
        // every sheet of Spread is offered, together with the custom names of this sheet's data
        // model.
        if (activeSheetIndex != -1 || Spread == null)
          worksheetmodels.Add(dataModel);
        else if (dataModel is Model.DefaultSheetDataModel)
        {
          Model.DefaultSheetDataModel underline = (Model.DefaultSheetDataModel)dataModel;
          for (int index = 0; index < Spread.Sheets.Count; index++)
          {
            var _model = Spread.Sheets[index].DataModel;
            worksheetmodels.Add(_model);
          }

          worksheetnames = underline != null ? underline.GetCustomNames() : null;
          print_worksheetnames = underline != null ? underline.GetCustomNames() : null;
        }
        else
          worksheetmodels.Add(dataModel);

        // Finds the first offered sheet whose name appears in the formula followed by "!", either
        // bare or quoted. For "'Q1 Data'!$A$1:$A$5" the sheet named "Q1 Data" matches the quoted
        // form.
        FarPoint.Win.Spread.SheetView containerSheet = null;
        if (Spread != null && _parser.ContainCustomRowOrColumnHeaders)
        {
          for (int index = 0; index < worksheetmodels.Count; index++)
          {
            var model_ = worksheetmodels[index];
            if (model_ is FarPoint.Win.Spread.Model.INameSupport)
            {
              var model_name = (FarPoint.Win.Spread.Model.INameSupport)model_;
              if (string.IsNullOrEmpty(model_name.Name) == false)
              {
                string sheetCellSeprater = model_name.Name + "!";
                string sheetCellSeprater2 = "'" + model_name.Name + "'!";
                if (formula.Contains(sheetCellSeprater) || formula.Contains(sheetCellSeprater2))
                {
                  containerSheet = Spread.Sheets[model_name.Name];
                  break;
                }
              }
            }
          }
        }

        // The header sizes are passed as negative counts. A column header two rows tall with bit 4
        // set gives ColumnHeaderRowCount = -2, and a row header one column wide with bit 2 set
        // gives RowHeaderColumnCount = -1. A clear flag gives 0.
        if (containerSheet != null)
        {
          _parser.ColumnHeaderRowCount = HasPlotFlagBit4() ? -containerSheet.ColumnHeader.RowCount : 0;
          _parser.RowHeaderColumnCount = HasPlotFlagBit2() ? -containerSheet.RowHeader.ColumnCount : 0;
        }

        // Same two-style fallback as ParseDataSource, ending in a reference error expression when
        // both styles fail.
        try
        {
          exp = _parser.ParseChartDataSource(formula, -1, -1, isR1C1, worksheetnames, print_worksheetnames, worksheetmodels);
        }
        catch
        {
          try
          {
            exp = _parser.ParseChartDataSource(formula, -1, -1, !isR1C1, worksheetnames, print_worksheetnames, worksheetmodels);
          }
          catch
          {
            exp = new CalcEngine.ErrorExpression(CalcEngine.CalcError.Reference);
          }
        }
      }
    }
    return exp;
  }

  #endregion

  #region Axis ids. Series data
  /// <summary>
  /// Picks the primary y axis as the lowest axis id and stores the second-lowest in columnIndex. If
  /// the series then point to a different lowest id, that id becomes primary. No axes sets
  /// primaryYAxisId to -1. With a single axis, columnIndex keeps whatever value it had before.
  /// </summary>
  private void UpdateAxisIds(Chart.ValueAxisCollection axes, Chart.SeriesCollection list)
  {
    yAxisIds.Clear();
    if (axes == null || axes.Count == 0)
    {
      primaryYAxisId = -1;
      return;
    }
    else if (axes.Count == 1)
    {
      primaryYAxisId = axes[0].AxisId;
      yAxisIds.Add(primaryYAxisId);
    }
    else
    {
      // Keeps the two smallest ids. For ids 5, 3, 7: y=5, m=3 swap to y=3, m=5, and 7 is below
      // neither. So primary is 3 and columnIndex is 5. yAxisIds keeps every id in axis order,
      // duplicates included.
      int y = axes[0].AxisId;
      int m = axes[1].AxisId;
      yAxisIds.Add(axes[0].AxisId);
      yAxisIds.Add(axes[1].AxisId);
      if (m < y)
      {
        y = m;
        m = axes[0].AxisId;
      }
      for (int index = 2; index < axes.Count; index++)
      {
        int val = axes[index].AxisId;
        yAxisIds.Add(val);
        if (val < y)
        {
          m = y;
          y = val;
        }
        else if (val < m)
          m = val;
      }
      primaryYAxisId = y;
      columnIndex = m;
    }

    if (yAxisIds.Count > 0 && list != null && list.Count > 0)
    {
      // Takes the smallest YAxisId among Y, XY and XYZ series. The starting value is taken only
      // from the series at index 0. If that series is of another type, yAxisOrder stays -1,
      // because Math.Min keeps -1, and nothing below changes.
      int yAxisOrder = -1;
      List<int> seriesyAxisOrder = new List<int>();
      for (int index = 0; index < list.Count; index++)
      {
        var series = list[index];
        if (series is Chart.YSeries)
        {
          seriesyAxisOrder.Add(((Chart.YSeries)series).YAxisId);
          if (index == 0)
            yAxisOrder = ((Chart.YSeries)series).YAxisId;
          else
            yAxisOrder = Math.Min(yAxisOrder, ((Chart.YSeries)series).YAxisId);
        }
        else if (series is Chart.XYSeries)
        {
          seriesyAxisOrder.Add(((Chart.XYSeries)series).YAxisId);
          if (index == 0)
            yAxisOrder = ((Chart.XYSeries)series).YAxisId;
          else
            yAxisOrder = Math.Min(yAxisOrder, ((Chart.XYSeries)series).YAxisId);
        }
        else if (series is Chart.XYZSeries)
        {
          seriesyAxisOrder.Add(((Chart.XYZSeries)series).YAxisId);
          if (index == 0)
            yAxisOrder = ((Chart.XYZSeries)series).YAxisId;
          else
            yAxisOrder = Math.Min(yAxisOrder, ((Chart.XYZSeries)series).YAxisId);
        }
      }

      // Worked case: axes 3 and 5 and every series on axis 5 make 5 the primary. columnIndex 5 is
      // not below 5, so it becomes -1 and no secondary axis is reported. columnIndex is also
      // cleared when no series uses it.
      if (yAxisOrder != -1 && yAxisIds.Contains(yAxisOrder) && yAxisOrder != primaryYAxisId)
      {
        primaryYAxisId = yAxisOrder;
        if (columnIndex >= yAxisOrder || !seriesyAxisOrder.Contains(columnIndex))
          columnIndex = -1;
      }
    }
  }

  /// <summary>
  /// Radar version of UpdateAxisIds with the same lowest and second-lowest rule. Only RadarSeries
  /// are looked at when re-choosing the primary axis from the series.
  /// </summary>
  private void UpdateRadarAxisIds(Chart.RadarValueAxisCollection axes, Chart.SeriesCollection list)
  {
    yAxisIds.Clear();
    if (axes == null || axes.Count == 0)
    {
      primaryYAxisId = -1;
      return;
    }
    else if (axes.Count == 1)
    {
      primaryYAxisId = axes[0].AxisId;
      yAxisIds.Add(axes[0].AxisId);
    }
    else
    {
      int y = axes[0].AxisId;
      int m = axes[1].AxisId;
      yAxisIds.Add(axes[0].AxisId);
      yAxisIds.Add(axes[1].AxisId);
      if (m < y)
      {
        y = m;
        m = axes[0].AxisId;
      }
      for (int index = 2; index < axes.Count; index++)
      {
        int val = axes[index].AxisId;
        yAxisIds.Add(val);
        if (val < y)
        {
          m = y;
          y = val;
        }
        else if (val < m)
          m = val;
      }
      primaryYAxisId = y;
      columnIndex = m;
    }

    if (yAxisIds.Count > 0 && list != null && list.Count > 0)
    {
      int yAxisOrder = -1;
      List<int> seriesyAxisOrder = new List<int>();
      for (int index = 0; index < list.Count; index++)
      {
        var series = list[index];
        if (series is Chart.RadarSeries)
        {
          seriesyAxisOrder.Add(((Chart.RadarSeries)series).YAxisId);
          if (index == 0)
            yAxisOrder = ((Chart.RadarSeries)series).YAxisId;
          else
            yAxisOrder = Math.Min(yAxisOrder, ((Chart.RadarSeries)series).YAxisId);
        }
      }

      if (yAxisOrder != -1 && yAxisIds.Contains(yAxisOrder) && yAxisOrder != primaryYAxisId)
      {
        primaryYAxisId = yAxisOrder;
        if (columnIndex >= yAxisOrder || !seriesyAxisOrder.Contains(columnIndex))
          columnIndex = -1;
      }
    }
  }

  /// <summary>
  /// Replaces categoryIndexes with every value-axis id, in axis order. With null or empty axes the
  /// list is only cleared.
  /// </summary>
  private void CollectValueAxisIds(Chart.ValueAxisCollection axes)
  {
    if (categoryIndexes != null)
      categoryIndexes.Clear();
    if (axes != null && axes.Count > 0)
    {
      foreach (Chart.ValueAxis axis in axes)
        categoryIndexes.Add(axis.AxisId);
    }
  }

  /// <summary>
  /// Tells whether a series has any data. A series with a spreadsheet data source counts if any of
  /// its data fields is non-null. Without one, the series counts if its own value collections hold
  /// values.
  /// </summary>
  private bool HasSeriesData(Chart.Series series)
  {
    FarPoint.Win.Spread.Chart.SeriesDataSource sds = FarPoint.Win.Spread.Chart.SpreadChartExtension.Instance.CreateSeriesDataSource(series, null);
    if (sds == null)
    {
      // For stock series the largest component count is used, so High 0, Low 3 and Close 0 values
      // give 3 and the series counts as having data.
      if (series is Chart.HighLowCloseSeries)
      {
        Chart.HighLowCloseSeries hlcs = (Chart.HighLowCloseSeries)series;
        int count = Math.Max(Math.Max(hlcs.HighValues.Count, hlcs.LowValues.Count), hlcs.CloseValues.Count);
        if (count > 0)
          return true;
      }
      else if (series is Chart.CandlestickSeries)
      {
        Chart.CandlestickSeries cds = (Chart.CandlestickSeries)series;
        int count = Math.Max(Math.Max(cds.HighValues.Count, cds.LowValues.Count), Math.Max(cds.CloseValues.Count, cds.OpenValues.Count));
        if (count > 0)
          return true;
      }
      else if (series is Chart.XYLineSeries)
      {
        Chart.XYLineSeries ls = (Chart.XYLineSeries)series;
        int count = ls.YValues.Count;
        if (count > 0)
          return true;
      }
      else if (series is Chart.XYPointSeries)
      {
        Chart.XYPointSeries ls = (Chart.XYPointSeries)series;
        int count = ls.YValues.Count;
        if (count > 0)
          return true;
      }
      else if (series is Chart.XYBubbleSeries)
      {
        Chart.XYBubbleSeries ls = (Chart.XYBubbleSeries)series;
        int count = ls.YValues.Count;
        if (count > 0)
          return true;
      }
      else if (series is Chart.XYZLineSeries)
      {
        Chart.XYZLineSeries ls = (Chart.XYZLineSeries)series;
        int count = ls.YValues.Count;
        if (count > 0)
          return true;
      }
      else if (series is Chart.XYZPointSeries)
      {
        Chart.XYZPointSeries ls = (Chart.XYZPointSeries)series;
        int count = ls.YValues.Count;
        if (count > 0)
          return true;
      }
      else if (series.Count > 0)
        return true;
      return false;
    }

    // Only the presence of a field object matters here, not whether its formula is empty.
    foreach (FarPoint.Win.Spread.Chart.SeriesDataField data in sds.Data)
    {
      if (data != null)
        return true;
    }
    return false;
  }
  #endregion

  #region JalneFenChartReader8
  /// <summary>
  /// Reports whether the requested axis shows labels or a ruler, looking in the first plot area of
  /// the given kind. It always returns true; isVisible stays false when the chart, plot area or
  /// axis is not found or the area type is not one of the four handled.
  /// </summary>
  public bool ExcelGetAxisVisible(short sheet, int chartModelIndex, PlotAreaType areaType, AxisType axisType, int axisIndex, out bool isVisible)
  {
    isVisible = false;
    var _chart = GetSpreadChart(sheet, chartModelIndex);
    if (_chart != null && _chart.Model.PlotAreas != null && _chart.Model.PlotAreas.Count > 0)
    {
      switch (areaType)
      {
        case PlotAreaType.Combination:
          GetYPlotAxisVisible(_chart.Model.PlotAreas, axisType, axisIndex, out isVisible);
          break;
        case PlotAreaType.XYScatter:
          GetXYAxisVisible(_chart.Model.PlotAreas, axisType, axisIndex, out isVisible);
          break;
        case PlotAreaType.XYZScatter:
          GetXYZAxisVisible(_chart.Model.PlotAreas, axisType, axisIndex, out isVisible);
          break;
        case PlotAreaType.Radar:
          GetRadarAxisVisible(_chart.Model.PlotAreas, axisType, axisIndex, out isVisible);
          break;
      }
    }
    return true;
  }

  /// <summary>
  /// On a category plot the X and Z axes exist only once, so any axisIndex other than 0 reports not
  /// visible. Y2 requests resolve axisIndex through FindValueAxis.
  /// </summary>
  private void GetYPlotAxisVisible(Chart.PlotAreaCollection areas, AxisType axisType, int axisIndex, out bool visible)
  {
    visible = false;
    FarPoint.Win.Chart.YPlotArea yplotarea = FindYPlotArea2(areas);
    if (yplotarea != null)
    {
      if (axisType == AxisType.X && yplotarea.XAxis != null)
      {
        visible = axisIndex == 0 ? (yplotarea.XAxis.LabelVisible || yplotarea.XAxis.RulerVisible) : false;
      }
      else if (axisType == AxisType.Y2 && yplotarea.YAxes != null && yplotarea.YAxes.Count > 0)
      {
        Chart.ValueAxis yaxis = FindValueAxis(yplotarea.YAxes, yplotarea.Series, axisIndex);
        if (yaxis != null)
        {
          visible = yaxis.LabelVisible || yaxis.RulerVisible;
        }
      }
      else if (axisType == AxisType.Z && yplotarea.ZAxis != null)
      {
        visible = axisIndex == 0 ? (yplotarea.ZAxis.LabelVisible || yplotarea.ZAxis.RulerVisible) : false;
      }
    }
  }

  /// <summary>
  /// XY plots hold several X axes, indexed directly by axisIndex; an index past the end falls
  /// through to the remaining checks, which fail for an X request. The single Z axis answers only
  /// axisIndex 0.
  /// </summary>
  private void GetXYAxisVisible(Chart.PlotAreaCollection areas, AxisType axisType, int axisIndex, out bool visible)
  {
    visible = false;
    FarPoint.Win.Chart.XYPlotArea yplotarea = FindXYPlotArea2(areas);
    if (yplotarea != null)
    {
      if (axisType == AxisType.X && yplotarea.XAxes != null && axisIndex < yplotarea.XAxes.Count)
      {
        Chart.ValueAxis xaxis = yplotarea.XAxes[axisIndex];
        if (xaxis != null)
        {
          visible = (xaxis.RulerVisible || xaxis.LabelVisible);
        }
      }
      else if (axisType == AxisType.Y2 && yplotarea.YAxes != null && yplotarea.XAxes.Count > 0)
      {
        Chart.ValueAxis yaxis = FindValueAxis(yplotarea.YAxes, yplotarea.Series, axisIndex);
        if (yaxis != null)
        {
          visible = (yaxis.RulerVisible || yaxis.LabelVisible);
        }
      }
      else if (axisType == AxisType.Z && yplotarea.ZAxis != null)
      {
        visible = axisIndex == 0 ? (yplotarea.ZAxis.LabelVisible || yplotarea.ZAxis.RulerVisible) : false;
      }
    }
  }

  /// <summary>
  /// XYZ plots index both X and Z axes directly. Y2 requests go through FindValueAxis, where
  /// axisIndex 0 means the primary axis.
  /// </summary>
  private void GetXYZAxisVisible(Chart.PlotAreaCollection areas, AxisType axisType, int axisIndex, out bool visible)
  {
    visible = false;
    FarPoint.Win.Chart.XYZPlotArea yplotarea = FindXYZPlotArea2(areas);
    if (yplotarea != null)
    {
      if (axisType == AxisType.X && yplotarea.XAxes != null && axisIndex < yplotarea.XAxes.Count)
      {
        Chart.ValueAxis xaxis = yplotarea.XAxes[axisIndex];
        if (xaxis != null)
        {
          visible = (xaxis.RulerVisible || xaxis.LabelVisible);
        }
      }
      else if (axisType == AxisType.Y2 && yplotarea.YAxes != null && yplotarea.YAxes.Count > 0)
      {
        Chart.ValueAxis yaxis = FindValueAxis(yplotarea.YAxes, yplotarea.Series, axisIndex);
        if (yaxis != null)
        {
          visible = (yaxis.RulerVisible || yaxis.LabelVisible);
        }
      }
      else if (axisType == AxisType.Z && axisIndex < yplotarea.ZAxes.Count)
      {
        FarPoint.Win.Chart.ValueAxis zaxis = yplotarea.ZAxes[axisIndex];
        if (zaxis != null)
          visible = (zaxis.RulerVisible || zaxis.LabelVisible);
      }
    }
  }

  /// <summary>
  /// Radar plots answer X and Y2 requests only; any Z request leaves visible false.
  /// </summary>
  private void GetRadarAxisVisible(Chart.PlotAreaCollection areas, AxisType axisType, int axisIndex, out bool visible)
  {
    visible = false;
    FarPoint.Win.Chart.RadarPlotArea yplotarea = FindRadarPlotArea2(areas);
    if (yplotarea != null)
    {
      if (axisType == AxisType.X && yplotarea.XAxis != null)
      {
        visible = axisIndex == 0 ? (yplotarea.XAxis.LabelVisible || yplotarea.XAxis.RulerVisible) : false;
      }
      else if (axisType == AxisType.Y2 && yplotarea.YAxes != null && yplotarea.YAxes.Count > 0)
      {
        Chart.RadarValueAxis yaxis = FindRadarValueAxis(yplotarea.YAxes, yplotarea.Series, axisIndex);
        if (yaxis != null)
        {
          visible = (yaxis.RulerVisible || yaxis.LabelVisible);
        }
      }
    }
  }

  /// <summary>
  /// Reports an axis's visibility, reversal and label visibility. The defaults are visible, not
  /// reversed and labels shown, and they are kept when nothing matches. The plot area is taken at
  /// plotAreaIndex, so that field must be set first; -1 or an index past the end keeps the
  /// defaults. It always returns true.
  /// </summary>
  public bool ExcelGetAxisTick(short sheet, int chartModelIndex, PlotAreaType areaType, AxisType axisType, int axisIndex, out bool isVisible, out bool isReverse, out bool isLabelVisible)
  {
    isVisible = true;
    isReverse = false;
    isLabelVisible = true;
    var _chart = GetSpreadChart(sheet, chartModelIndex);
    if (_chart != null && _chart.Model.PlotAreas != null && _chart.Model.PlotAreas.Count > 0 && plotAreaIndex != -1 && plotAreaIndex < _chart.Model.PlotAreas.Count)
    {

      switch (areaType)
      {
        case PlotAreaType.Combination:
          // If the area at plotAreaIndex is not of the requested type, the as-cast gives null and
          // the defaults are kept.
          Chart.YPlotArea Yplot = _chart.Model.PlotAreas[plotAreaIndex] as Chart.YPlotArea;
          if (Yplot != null)
          {
            if (axisType == AxisType.X)
              GetAxisVisibility(Yplot.XAxis, ref isVisible, ref isReverse, ref isLabelVisible);
            else if (axisType == AxisType.Y2 && Yplot.YAxes != null && Yplot.YAxes.Count > 0)
            {
              Chart.ValueAxis Yaxis = FindValueAxis(Yplot.YAxes, Yplot.Series, axisIndex);
              GetAxisVisibility(Yaxis, ref isVisible, ref isReverse, ref isLabelVisible);
            }
            else if (axisType == AxisType.Z)
              GetAxisVisibility(Yplot.ZAxis, ref isVisible, ref isReverse, ref isLabelVisible);
          }
          break;
        case PlotAreaType.XYScatter:
          Chart.XYPlotArea xyPlot = _chart.Model.PlotAreas[plotAreaIndex] as Chart.XYPlotArea;
          if (xyPlot != null)
          {
            if (axisType == AxisType.X && xyPlot.XAxes != null && axisIndex < xyPlot.XAxes.Count)
              GetAxisVisibility(xyPlot.XAxes[axisIndex], ref isVisible, ref isReverse, ref isLabelVisible);
            else if (axisType == AxisType.Y2 && xyPlot.YAxes != null && xyPlot.XAxes.Count > 0)
            {
              Chart.ValueAxis Yaxis = FindValueAxis(xyPlot.YAxes, xyPlot.Series, axisIndex);
              GetAxisVisibility(Yaxis, ref isVisible, ref isReverse, ref isLabelVisible);
            }
            else if (axisType == AxisType.Z)
              GetAxisVisibility(xyPlot.ZAxis, ref isVisible, ref isReverse, ref isLabelVisible);
          }
          break;
        case PlotAreaType.XYZScatter:
          Chart.XYZPlotArea xyzPlot = _chart.Model.PlotAreas[plotAreaIndex] as Chart.XYZPlotArea;
          if (xyzPlot != null)
          {
            if (axisType == AxisType.X && xyzPlot.XAxes != null && axisIndex < xyzPlot.XAxes.Count)
              GetAxisVisibility(xyzPlot.XAxes[axisIndex], ref isVisible, ref isReverse, ref isLabelVisible);
            else if (axisType == AxisType.Y2 && xyzPlot.YAxes != null && xyzPlot.YAxes.Count > 0)
            {
              Chart.ValueAxis Yaxis = FindValueAxis(xyzPlot.YAxes, xyzPlot.Series, axisIndex);
              GetAxisVisibility(Yaxis, ref isVisible, ref isReverse, ref isLabelVisible);
            }
            else if (axisType == AxisType.Z && axisIndex < xyzPlot.ZAxes.Count)
              GetAxisVisibility(xyzPlot.ZAxes[axisIndex], ref isVisible, ref isReverse, ref isLabelVisible);
          }
          break;
        case PlotAreaType.Radar:
          Chart.RadarPlotArea Rplot = _chart.Model.PlotAreas[plotAreaIndex] as Chart.RadarPlotArea;
          if (Rplot != null)
          {
            if (axisType == AxisType.X)
              GetAxisVisibility(Rplot.XAxis, ref isVisible, ref isReverse, ref isLabelVisible);
            else if (axisType == AxisType.Y2 && Rplot.YAxes != null && Rplot.YAxes.Count > 0)
            {
              Chart.RadarValueAxis Yaxis = FindRadarValueAxis(Rplot.YAxes, Rplot.Series, axisIndex);
              GetAxisVisibility(Yaxis, ref isVisible, ref isReverse, ref isLabelVisible);
            }
          }
          break;
      }
    }
    return true;
  }

  /// <summary>
  /// Maps axisIndex to a radar axis: 0 means the axis with primaryYAxisId and any other value the
  /// axis with columnIndex. Axis ids 2 and 4 make index 1 return the axis with id 4. Returns null
  /// when no axis has that id, including when columnIndex is -1.
  /// </summary>
  private Chart.RadarValueAxis FindRadarValueAxis(Chart.RadarValueAxisCollection axes, Chart.SeriesCollection list, int axisIndex)
  {
    if (axes == null || axes.Count == 0)
      return null;
    // The ids are worked out on first use only. A later call with other axes reuses them until
    // primaryYAxisId is reset to -1.
    if (primaryYAxisId == -1)
      UpdateRadarAxisIds(axes, list);
    int i = axisIndex == 0 ? primaryYAxisId : columnIndex;
    foreach (Chart.RadarValueAxis axis in axes)
    {
      if (axis.AxisId == i)
        return axis;
    }
    return null;
  }
  #endregion
}
