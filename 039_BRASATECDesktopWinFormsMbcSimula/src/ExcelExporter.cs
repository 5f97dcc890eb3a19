/*
 * Exports a choice-probability simulator as an .xlsm workbook built from Template.xlsm, which sits
 * beside the executable. ExportAsync asks for a target file and then writes sheets in a fixed
 * order: Categories, Codes, optionally Demographics and Segments_Weights, then for each dependent
 * variable that has a utility run a DV{n}_Utilities, DV{n}_Model and DV{n}_Shares sheet, and
 * finally the inputs and results on FrontPage. Sheets refer to one another through A1 references
 * built by ToCellRef, so a row or column chosen in one section must match the position another
 * section assumes. ComputeModelCalculationOrder puts each conditioning variable's shares sheet
 * ahead of any sheet that reads it. The two conditional helpers follow dependency chains back to
 * an independent variable for the front page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Analysis.Utilities.Providers.Aggregate.Csv;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Data.XmlSerializers.Core;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Archive;
using BRASATEC.Files.Readers.Csv;
namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
  public class ExcelExporter
  {
    /// <summary>
    /// Exports an MBC Simulation to Excel.
    /// </summary>
    public static async Task ExportAsync(
      IWin32Window wnd,
      string strProjectFolder,
      MBCScenario scenario,
      IEnumerable<int> segmentationvariables,
      IData data,
      IVariableInfo varinfo,
      IUtilityManager utilmgr,
      IDemographicData demographics,
      IProgressMeter progress)
    {
      // Every exit passes through the finally block, which ends the progress meter. That includes
      // cancelling the dialog, a user cancel during export and any thrown error.
      try
      {
        // get the output
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.FileName = "Simulator.xlsm";
        dialog.Filter = "Microsoft Excel (*.xlsm)|*.xlsm";
        dialog.InitialDirectory = strProjectFolder;
        if (dialog.ShowDialog(wnd) == DialogResult.Cancel) return;
        // The timer only wraps the work. Its disposal at the end of this block closes the timing.
        using (TraceTimer stopwatch = new TraceTimer("ChoiceProbabilitySimulator.Simulate", false))
        {
          // read settings
          Dictionary<int, string> utilitysets = new Dictionary<int, string>();
          // One entry is added for every dependent variable, even when no run is chosen. Later
          // loops skip the variables whose entry is null or empty.
          foreach (int dv in varinfo.DependentVariables)
            utilitysets[dv] = scenario.Settings.GetUtilitySet(dv);
          // Stops when no dependent variable has a run. The general catch below turns this into a
          // message box.
          if (utilitysets.Values.All(string.IsNullOrEmpty))
            throw new Exception("No utility runs were selected.");
          int weightvariable = scenario.Settings.RespondentWeightInfo.WeightingVariable;
          int[] segmentationvariablearray = segmentationvariables.ToArray();
          // make sure the output workbook is available
          string strTemplate = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Template.xlsm");
          RalraNo f = new RalraNo();
          f.OpenExcel(strTemplate, ExcelOpenFlags.AllowTraditionalChinese);
          f.EnableCrossSheetReference = true;
          f.AllowCellOverflow = false;
          progress.EnableCancel(true);
          progress.EnableVisualProgress(false);
          progress.Begin();
          // write the categories tab
          SheetView viewcategories = new SheetView();
          viewcategories.SheetName = "Categories";
          viewcategories.Protect = false;
          viewcategories.AutoCalculation = false;
          f.Sheets.Add(viewcategories);
          // Each value is the Categories cell in column D that holds a category's value. A
          // category range for a formula is then dicCategoryRow[v][0] to
          // dicCategoryRow[v][count-1], and it is contiguous because a variable's categories are
          // written on consecutive rows.
          Dictionary<int, Dictionary<int, string>> dicCategoryRow = new Dictionary<int, Dictionary<int, string>>(); // variable, category, cell reference
          int row = 0;
          for (int iv = 0; iv < varinfo.VariableCount; iv++)
          {
            if (varinfo.GetVariableType(iv) == MbcVariableType.Independent)
            {
              dicCategoryRow[iv] = new Dictionary<int, string>();
              for (int c = 0; c < varinfo.GetVariableCategoryCount(iv); c++)
              {
                viewcategories.RowCount = row + 1;
                viewcategories.Cells[row, 0].Value = iv + 1;
                viewcategories.Cells[row, 1].Value = c + 1;
                viewcategories.Cells[row, 2].Value = varinfo.GetVariableCategoryLabel(iv, c);
                viewcategories.Cells[row, 3].Value = varinfo.GetVariableCategoryValue(iv, c);
                // Worked example: row 0 gives ToCellRef(0, 3) = "D1".
                dicCategoryRow[iv][c] = ExcelExporter.ToCellRef(row, 3);
                row++;
              }
            }
          }
          // write the codes tab
          SheetView viewcodes = new SheetView();
          viewcodes.SheetName = "Codes";
          f.Sheets.Insert(1, viewcodes);
          viewcodes.Protect = false;
          viewcodes.AutoCalculation = false;
          // numSegmentationVariables + 1 is the zero-based FrontPage row of the first scenario
          // variable. It matches the layout written near the end: a title row, the option rows,
          // the exponent row, a blank row and a heading. With no demographics that is 3 + 1 = 4.
          // With segmentation and weighting it is 6 + 1 = 7.
          int numSegmentationVariables = 3;
          if (demographics.IsDemographicDataAvailable)
          {
            if (segmentationvariablearray.Length > 0)
              numSegmentationVariables += 2;
            if (weightvariable > 0)
              numSegmentationVariables++;
          }
          // Maps each independent or continuous variable to its Codes row. Model formulas read
          // column C of that row through ToCellRef(row, 2).
          Dictionary<int, int> dicVariableRow = new Dictionary<int, int>();   // variableIdx, rowIdx
          int rowVariable = 0;
          for (int iv = 0; iv < varinfo.VariableCount; iv++)
          {
            if (varinfo.GetVariableType(iv) == MbcVariableType.Independent)
            {
              //write the independent variables...ugh
              dicVariableRow[iv] = rowVariable;
              viewcodes.Cells[rowVariable, 0].Value = varinfo.GetVariableLabel(iv); //variable name
              // Codes column B mirrors the scenario value the user types on FrontPage. The
              // FrontPage scenario block lists the same variables in the same order, so Codes row
              // k lines up with scenario row k.
              viewcodes.Cells[rowVariable, 1].Formula = string.Format("FrontPage!{0}", ExcelExporter.ToCellRef(rowVariable + numSegmentationVariables + 1, 1));
              // Column C turns the entered value into a level code by looking it up in the
              // variable's Categories value range. An entry of "N/A" or "NA" yields NotAvailable()
              // instead.
              viewcodes.Cells[rowVariable, 2].Formula = string.Format("IF(OR({0}=\"N/A\", {0}=\"NA\"),NotAvailable(),ToLevelCode_Range({0}, Categories!{1}:{2}))",
                ExcelExporter.ToCellRef(rowVariable, 1), dicCategoryRow[iv][0], dicCategoryRow[iv][varinfo.GetVariableCategoryCount(iv) - 1]);

              rowVariable++;
            }
            else if (varinfo.GetVariableType(iv) == MbcVariableType.IndependentContinuous)
            {
              //write the independent variables...ugh
              dicVariableRow[iv] = rowVariable;
              viewcodes.Cells[rowVariable, 0].Value = varinfo.GetVariableLabel(iv); //variable name
              viewcodes.Cells[rowVariable, 1].Formula = string.Format("FrontPage!{0}", ExcelExporter.ToCellRef(rowVariable + numSegmentationVariables + 1, 1));
              // A continuous variable needs no lookup, so its code is the entered value itself.
              viewcodes.Cells[rowVariable, 2].Formula = string.Format("{0}", ExcelExporter.ToCellRef(rowVariable, 1));

              rowVariable++;
            }
          }
          // read the list of interviews
          List<string> respondents = new List<string>();
#pragma warning disable 168
          using (IDataFile file = data.OpenDataFile())
          {
            progress.EnableCancel(true);
            progress.EnableVisualProgress(false);
            progress.SetPosition(0, "Reading respondent data...");
            Respondent respondent = null;
            // The order in this list sets the row order of Demographics, Segments_Weights, every
            // utilities sheet and every shares sheet. Later row matching depends on that shared
            // order.
            while (file.ReadNextRespondent(out respondent))
              respondents.Add(respondent.RespondentID);
          }
#pragma warning restore 168
          // write the segmentation variables
          if (demographics.IsDemographicDataAvailable)
          {
            if (segmentationvariablearray.Length > 0 || weightvariable > 0)
            {
              // get demographic data
              demographics.ReadDemographicFile(CancellationToken.None);
              string[] strDemographicRespondentIDs = demographics.RespondentIDs.ToArray();
              // check required respondents
              foreach (string strRespondent in respondents)
              {
                // Every respondent in the data file must have a demographics record. Otherwise the
                // export stops with an error.
                if (!strDemographicRespondentIDs.Contains(strRespondent))
                  throw new Exception(string.Format("The demographics file does not contain demographics for respondent {0}.", strRespondent));
              }
              // write segmentation variables
              SheetView viewsegmentationvariables = new SheetView();
              viewsegmentationvariables.SheetName = "Demographics";
              viewsegmentationvariables.Protect = false;
              viewsegmentationvariables.AutoCalculation = false;
              f.Sheets.Add(viewsegmentationvariables);
              viewsegmentationvariables.RowCount = strDemographicRespondentIDs.Length + 1;
              viewsegmentationvariables.Cells[0, 0].Value = "Respondent";
              string[] labels = demographics.DemographicLabels.ToArray();
              // Demographics columns are: A holds the respondent, B holds the weight when a
              // weighting variable is set, and the segmentation variables follow. The weight is
              // read from labels and values at weightvariable - 1, while each segmentation
              // variable is read at seg.
              int col = 1;
              if (weightvariable > 0)
                viewsegmentationvariables.Cells[0, col++].Value = labels[weightvariable - 1];
              foreach (int seg in segmentationvariablearray)
                viewsegmentationvariables.Cells[0, col++].Value = labels[seg];
              // write segmentation and weights tabs
              SheetView viewsegmentationandweights = new SheetView();
              viewsegmentationandweights.SheetName = "Segments_Weights";
              viewsegmentationandweights.Protect = false;
              viewsegmentationandweights.AutoCalculation = false;
              f.Sheets.Add(viewsegmentationandweights);
              viewsegmentationandweights.RowCount = strDemographicRespondentIDs.Length + 1;
              viewsegmentationandweights.Cells[0, 0].Value = "Respondent";
              viewsegmentationandweights.Cells[0, 1].Value = "Segment";
              viewsegmentationandweights.Cells[0, 2].Value = "Weight";
              viewsegmentationandweights.Cells[0, 3].Value = "Weights_On_Flag";
              viewsegmentationandweights.Cells[0, 4].Value = "Seg*Wt";
              viewsegmentationandweights.Cells[0, 5].Value = "Sum_Wts:";
              // G1 totals column E (segment membership times active weight) from row 2 down.
              // FrontPage shows this total as the sum of respondent weights.
              viewsegmentationandweights.Cells[0, 6].Formula = string.Format("SUM(E2:{0})", ExcelExporter.ToCellRef(viewsegmentationandweights.RowCount, 4));
              viewsegmentationandweights.Cells[0, 7].Value = "RespCount:";
              // I1 counts respondents whose column E is positive. The front-page standard error
              // uses it as n.
              viewsegmentationandweights.Cells[0, 8].Formula = string.Format("COUNTIF(E2:{0}, \"> 0\")", ExcelExporter.ToCellRef(viewsegmentationandweights.RowCount, 4));
              int rowSegmentationAndWeights = 1;
              foreach (string strRespondent in respondents)
              {
                double[] values = null;
                demographics.GetRespondent(strRespondent, out values);
                if (respondents.Contains(strRespondent))
                {
                  viewsegmentationvariables.Cells[rowSegmentationAndWeights, 0].Value = strRespondent;
                  col = 1;
                  if (weightvariable > 0)
                    viewsegmentationvariables.Cells[rowSegmentationAndWeights, col++].Value = values[weightvariable - 1];
                  foreach (int seg in segmentationvariablearray)
                    viewsegmentationvariables.Cells[rowSegmentationAndWeights, col++].Value = values[seg];
                  viewsegmentationandweights.Cells[rowSegmentationAndWeights, 0].Value = strRespondent;
                  if (weightvariable > 0)
                    viewsegmentationandweights.Cells[rowSegmentationAndWeights, 2].Formula = string.Format("Demographics!{0}", ExcelExporter.ToCellRef(rowSegmentationAndWeights, 1));
                  else
                    viewsegmentationandweights.Cells[rowSegmentationAndWeights, 2].Value = 1d;
                  // Column D applies the weight only when the FrontPage weighting cell reads "on".
                  // That cell is B4 when two segmentation rows come before it, and B2 otherwise.
                  viewsegmentationandweights.Cells[rowSegmentationAndWeights, 3].Formula = string.Format("IF(FrontPage!{0}=\"on\",{1},1)", ExcelExporter.ToCellRef(segmentationvariablearray.Length > 0 ? 3 : 1, 1), ExcelExporter.ToCellRef(rowSegmentationAndWeights, 2));
                  if (segmentationvariablearray.Length > 0)
                  {
                    // Column B reads the segment from Demographics. FrontPage!B2 picks the
                    // segmentation variable k, and k = 0 means all respondents are in segment 1.
                    // Example: with a weight column present and k = 1, the address is column 1 + 2
                    // = 3 (C) on this respondent's 1-based row.
                    viewsegmentationandweights.Cells[rowSegmentationAndWeights, 1].Formula = string.Format("IF(FrontPage!{0}=0,1,INDIRECT(CONCATENATE(\"Demographics!\", ADDRESS({1},FrontPage!{0} + {2},3))))", ExcelExporter.ToCellRef(1, 1), rowSegmentationAndWeights + 1, weightvariable > 0 ? 2 : 1);
                    // Column E is column D when no segmentation variable is chosen, when the
                    // segment-to-include cell (B3) is 0, or when the respondent's segment equals
                    // it. Otherwise it is 0.
                    viewsegmentationandweights.Cells[rowSegmentationAndWeights, 4].Formula = string.Format("IF(OR(FrontPage!{0}=0, FrontPage!{1}=0, FrontPage!{1}={2}),1,0)*{3}", ExcelExporter.ToCellRef(1, 1), ExcelExporter.ToCellRef(2, 1), ExcelExporter.ToCellRef(rowSegmentationAndWeights, 1), ExcelExporter.ToCellRef(rowSegmentationAndWeights, 3));
                  }
                  else
                  {
                    viewsegmentationandweights.Cells[rowSegmentationAndWeights, 1].Value = 1;
                    viewsegmentationandweights.Cells[rowSegmentationAndWeights, 4].Formula = string.Format("{0}", ExcelExporter.ToCellRef(rowSegmentationAndWeights, 3));
                  }
                  rowSegmentationAndWeights++;
                }
              }
            }
          }
          // go through dependent variables
          progress.EnableVisualProgress(true);
          // The meter counts one step per key, and the step is taken before the empty-run check.
          // This keeps skipped variables in the count.
          progress.SetParameters(0, utilitysets.Keys.Count, 1);
          progress.SetPosition(0, "");
          // Variables come in dependency order, so a conditioning variable's DV{n}_Shares sheet is
          // already in the workbook when a later variable looks it up by name.
          List<int> nodes = ExcelExporter.ComputeModelCalculationOrder(varinfo, utilitysets.Keys).ToList();
          foreach (int iv in nodes)
          {
            progress.IncrementPosition(string.Format("Adding utilities and model for {0}...", varinfo.GetVariableLabel(iv)));
            if (string.IsNullOrEmpty(utilitysets[iv]))
              continue;
            //Write utilities and categories
            if (!utilmgr.DoesArchiveExist(utilitysets[iv]))
              throw new Exception(string.Format("The utility run {0} does not exist.", utilitysets[iv]));
            // Checked before any sheets are added for this variable.
            UtilityArchiveInfo info = utilmgr.GetArchiveInfo(utilitysets[iv]);
            if (info == null)
              throw new Exception("The utility run does not contain type information.");
            // write utilities sheet
            bool isAggregateLogit = false;
            int numutilities = 0;
            int rowtotal = 0;
            //Write utilities
            SheetView viewutilities = new SheetView();
            viewutilities.SheetName = string.Format("DV{0}_Utilities", iv + 1);
            viewutilities.Protect = false;
            viewutilities.AutoCalculation = false;
            f.Sheets.Add(viewutilities);
            using (BRASATECArchive archive = utilmgr.OpenArchive(utilitysets[iv]))
            {
              string strUtilitiesFile = Path.GetTempFileName();
              // A "Logit" run is aggregate. It produces one row of utilities, with the labels in
              // row 0 and the values in row 1, and no respondent column.
              if (info.Generator == "Logit")
              {
                isAggregateLogit = true;
                // The filter delegate accepts every name.
                archive.ExtractFile(utilmgr.DefaultUtilitiesFile, strUtilitiesFile, delegate (string str) { return true; });
                using (CsvFileReader reader = new CsvFileReader(strUtilitiesFile, true, System.Globalization.CultureInfo.InvariantCulture))
                {
                  string[] labels = reader.ColumnLabels;
                  for (int i = 0; i < labels.Length; i++)
                    viewutilities.Cells[0, i].Value = labels[i];
                  numutilities = labels.Length;
                  rowtotal = 1;
                  viewutilities.RowCount = 2;
                  string[] record = reader.ReadRecord();
                  for (int i = 0; i < record.Length; i++)
                    viewutilities.Cells[1, i].Value = Convert.ToDouble(record[i], System.Globalization.CultureInfo.InvariantCulture);
                }
#pragma warning disable 168
              }
              else
              {
                double[] means = null;
                string strBetasFile = null;
                try
                {
                  // extract mean constrained betas from archive --- always use meanbeta.csv
                  strBetasFile = Path.GetTempFileName();
                  archive.ExtractFile("meanbeta.csv", strBetasFile, delegate (string str) { return true; });
                  // The mean betas fill the utility rows of respondents who are missing from
                  // points.csv. Any failure while extracting or reading them is reported with a
                  // single generic message.
                  means = (await new CsvFileAggregateUtilitiesProvider(strBetasFile, System.Globalization.CultureInfo.InvariantCulture, CancellationToken.None).GetUtilitiesAsync(null)).Utilities;
                  try { File.Delete(strBetasFile); }
                  catch { }
                  strBetasFile = null;
                }
                catch
                {
                  throw new Exception("Could not open the mean constrained betas file.");
                }
                // extract respondent utilities from archive
                archive.ExtractFile("points.csv", strUtilitiesFile, delegate (string str) { return true; });
                using (CsvFileReader reader = new CsvFileReader(strUtilitiesFile, true, System.Globalization.CultureInfo.InvariantCulture))
                {
                  string[] labels = reader.ColumnLabels;
                  for (int i = 0; i < labels.Length; i++)
                    viewutilities.Cells[0, i].Value = labels[i];
                  // In points.csv the first column is the respondent ID and the utilities start at
                  // column index 2. That leaves two columns that are not utilities.
                  numutilities = labels.Length - 2;

                  rowtotal = 1;
                  int rowRespondent = 0;
                  string[] record = reader.ReadRecord();
                  while (record != null && record.Length != 0)
                  {
                    // A respondent in the utility file who is not in the data file stops the
                    // export.
                    if (!respondents.Contains(record[0]))
                      throw new Exception(string.Format("A respondent ({0}) in the utility run was not found in the data file.", record[0]));
                    // The loop only ever moves forward through the respondents list, filling
                    // mean-beta rows until it reaches the record's respondent. points.csv must
                    // therefore list respondents in the data file's order.
                    while (string.Compare(record[0], respondents[rowRespondent]) != 0)
                    {
                      viewutilities.RowCount = rowtotal + 1;
                      viewutilities.Cells[rowtotal, 0].Value = respondents[rowRespondent];
                      for (int i = 0; i < means.Length; i++)
                        viewutilities.Cells[rowtotal, i + 2].Value = means[i];
                      rowtotal++;
                      rowRespondent++;
                    }
                    viewutilities.RowCount = rowtotal + 1;
                    viewutilities.Cells[rowtotal, 0].Value = record[0];
                    for (int i = 1; i < record.Length; i++)
                      viewutilities.Cells[rowtotal, i].Value = Convert.ToDouble(record[i], System.Globalization.CultureInfo.InvariantCulture);
                    rowtotal++;
                    rowRespondent++;
                    record = reader.ReadRecord();
                  }
                  // Data-file respondents after the last record in points.csv also get mean-beta
                  // rows.
                  while (rowRespondent < respondents.Count)
                  {
                    viewutilities.RowCount = rowtotal + 1;
                    viewutilities.Cells[rowtotal, 0].Value = respondents[rowRespondent];
                    for (int i = 0; i < means.Length; i++)
                      viewutilities.Cells[rowtotal, i + 2].Value = means[i];
                    rowtotal++;
                    rowRespondent++;
                  }
                  // rowtotal becomes the count of respondent rows. Example: 3 respondents leave it
                  // at 4 after the loops, so it ends at 3.
                  rowtotal--;
                }
              }
              // Deletion errors on the temp file are ignored.
              try { File.Delete(strUtilitiesFile); }
              catch { }
              strUtilitiesFile = null;
            }
            // check for cancel
            if (progress.CheckForCancel())
              throw new OperationCanceledException();

            //Create the model block sheet and write model block
            IModel model = ExcelExporter.ReadModel(utilmgr, utilitysets[iv]);
            SheetView viewmodel = new SheetView();
            viewmodel.SheetName = string.Format("DV{0}_Model", iv + 1);
            viewmodel.Protect = false;
            viewmodel.AutoCalculation = false;
            f.Sheets.Add(viewmodel);
            //Write each model row
            int numcategories = varinfo.GetVariableCategoryCount(iv);
            int offstate = varinfo.GetVariableCategoryOffstate(iv);
            int column = 0;
            if (model.IncludeAlternativeSpecificConstant)
            {
              // The alternative-specific constant columns come first, with one row per dependent
              // category.
              double[][] code = AlternativeSpecificConstant.Code(numcategories, offstate);
              for (int i = 0; i < numcategories; i++)
                for (int j = 0; j < code.ColumnCount(); j++)
                  viewmodel.Cells[i, j + column].Value = code[i][j];
              column += code.ColumnCount();
            }
            //Model each model term
            for (int i = 0; i < model.NumVariableSpecs; i++)
            {
              if (!model.IsGroup(i))
              {
                //Write single term
                int independentVariable = -1;
                AttributeCodingMethod method = AttributeCodingMethod.Linear;
                int[] dependentCategories = null;
                model.GetVariableSpec(i, ref independentVariable, ref method, ref dependentCategories);
                // Specs that name no independent variable add no columns.
                if (independentVariable == -1)
                  continue;
                switch (method)
                {
                  case AttributeCodingMethod.None:
                    //Nothing for individual intercepts
                    break;
                  case AttributeCodingMethod.PartWorth:
                    {
                      // The coding stored with the run must still fit the variable's current type.
                      // The Linear, LogLinear and Continuous cases below check this in the same
                      // way.
                      if (varinfo.GetVariableType(independentVariable) != MbcVariableType.Independent)
                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(independentVariable)));
                      // no loop necessary
                      int nc = varinfo.GetVariableCategoryCount(independentVariable);
                      for (int iDepCat = 0; iDepCat < numcategories; iDepCat++)
                      {
                        if (iDepCat != offstate)
                        {
                          if (dependentCategories.Contains(iDepCat))
                          {
                            // A variable with nc levels fills nc - 1 columns, with PartWorth(code,
                            // nc, k) for k = 1 to nc - 1. Example: 4 levels use 3 columns.
                            for (int iIndCat = 0; iIndCat < nc - 1; iIndCat++)
                              viewmodel.Cells[iDepCat, iIndCat + column].Formula = string.Format("PartWorth(Codes!{0}, {1}, {2})", ExcelExporter.ToCellRef(dicVariableRow[independentVariable], 2), nc, iIndCat + 1);
                          }
                          else
                          {
                            // Dependent categories the term does not apply to get zeros in this
                            // term's columns.
                            for (int iInsCat = 0; iInsCat < nc - 1; iInsCat++)
                              viewmodel.Cells[iDepCat, iInsCat + column].Value = 0;
                          }
                        }
                      }
                      column += nc - 1;
                    }
                    break;
                  case AttributeCodingMethod.Linear:
                    {
                      if (varinfo.GetVariableType(independentVariable) != MbcVariableType.Independent)
                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(independentVariable)));
                      // no loop necessary
                      for (int iDepCat = 0; iDepCat < numcategories; iDepCat++)
                      {
                        if (iDepCat != offstate)
                        {
                          // One column holds Linear(code, value range) for the categories the term
                          // applies to.
                          if (dependentCategories.Contains(iDepCat))
                            viewmodel.Cells[iDepCat, column].Formula = string.Format("Linear(Codes!{0}, Categories!{1}:{2})", ExcelExporter.ToCellRef(dicVariableRow[independentVariable], 2), dicCategoryRow[independentVariable][0], dicCategoryRow[independentVariable][varinfo.GetVariableCategoryCount(independentVariable) - 1]);
                          else
                            viewmodel.Cells[iDepCat, column].Value = 0;
                        }
                      }
                      column++;
                    }
                    break;
                  case AttributeCodingMethod.LogLinear:
                    {
                      if (varinfo.GetVariableType(independentVariable) != MbcVariableType.Independent)
                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(independentVariable)));
                      // no loop necessary
                      for (int iDepCat = 0; iDepCat < numcategories; iDepCat++)
                      {
                        if (iDepCat != offstate)
                        {
                          if (dependentCategories.Contains(iDepCat))
                            viewmodel.Cells[iDepCat, column].Formula = string.Format("LogLinear(Codes!{0}, Categories!{1}:{2})", ExcelExporter.ToCellRef(dicVariableRow[independentVariable], 2), dicCategoryRow[independentVariable][0], dicCategoryRow[independentVariable][varinfo.GetVariableCategoryCount(independentVariable) - 1]);
                          else
                            viewmodel.Cells[iDepCat, column].Value = 0;
                        }
                      }
                      column++;
                    }
                    break;
                  case AttributeCodingMethod.Continuous:
                    {
                      if (varinfo.GetVariableType(independentVariable) != MbcVariableType.IndependentContinuous)
                        throw new Exception(string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(independentVariable)));
                      // no loop necessary
                      for (int iDepCat = 0; iDepCat < numcategories; iDepCat++)
                      {
                        if (iDepCat != offstate)
                        {
                          if (dependentCategories.Contains(iDepCat))
                            viewmodel.Cells[iDepCat, column].Formula = string.Format("Codes!{0}", ExcelExporter.ToCellRef(dicVariableRow[independentVariable], 2));
                          else
                            viewmodel.Cells[iDepCat, column].Value = 0;
                        }
                      }
                      column++;
                    }
                    break;
                  default:
                    throw new Exception("Invalid coding");
                }
              }
              else
              {
                //Write Group terms
                string strName = "";
                int[] independentVariablesArray = null;
                AttributeCodingMethod method = AttributeCodingMethod.Linear;
                int[] groupIndices = null;
                // For a group spec, groupIndices[g] is the dependent-category row that member g of
                // independentVariablesArray writes to. All members share the term's column or
                // columns.
                model.GetVariableSpec(i, ref strName, ref independentVariablesArray, ref method, ref groupIndices);
                switch (method)
                {
                  case AttributeCodingMethod.None:
                    break;
                  case AttributeCodingMethod.PartWorth:
                    {
                      // Every member of the group is coded with the first member's category count.
                      int nc = varinfo.GetVariableCategoryCount(independentVariablesArray[0]);
                      for (int iGroup = 0; iGroup < independentVariablesArray.Length; iGroup++)
                      {
                        int dc = groupIndices[iGroup];
                        for (int ic2 = 0; ic2 < nc - 1; ic2++)
                          viewmodel.Cells[dc, ic2 + column].Formula = string.Format("PartWorth(Codes!{0}, {1}, {2})", ExcelExporter.ToCellRef(dicVariableRow[independentVariablesArray[iGroup]], 2), nc, ic2 + 1);
                      }
                      column += nc - 1;
                    }
                    break;
                  case AttributeCodingMethod.Linear:
                    {
                      // write once
                      string groupCategoryRanges = string.Empty;
                      foreach (int iv2 in independentVariablesArray)
                      {
                        if (!string.IsNullOrEmpty(groupCategoryRanges))
                          groupCategoryRanges += ",";
                        // Builds a comma-separated list of every member's Categories range. The
                        // list goes unchanged into each member's formula.
                        groupCategoryRanges += string.Format("Categories!{0}:{1}", dicCategoryRow[iv2][0], dicCategoryRow[iv2][varinfo.GetVariableCategoryCount(iv2) - 1]);
                      }
                      for (int iGroup = 0; iGroup < independentVariablesArray.Length; iGroup++)
                      {
                        int iv2 = independentVariablesArray[iGroup];
                        int dc = groupIndices[iGroup];
                        // Each member writes to its own row but to the same column, with its own
                        // code and range plus the full group list.
                        viewmodel.Cells[dc, column].Formula = string.Format("LinearGroup(Codes!{0}, Categories!{1}:{2}, {3})", ExcelExporter.ToCellRef(dicVariableRow[iv2], 2), dicCategoryRow[iv2][0], dicCategoryRow[iv2][varinfo.GetVariableCategoryCount(iv2) - 1], groupCategoryRanges);
                      }
                      column++;
                    }
                    break;
                  case AttributeCodingMethod.LogLinear:
                    {
                      // write once
                      string groupCategoryRanges = string.Empty;
                      foreach (int iv2 in independentVariablesArray)
                      {
                        if (!string.IsNullOrEmpty(groupCategoryRanges))
                          groupCategoryRanges += ",";
                        groupCategoryRanges += string.Format("Categories!{0}:{1}", dicCategoryRow[iv2][0], dicCategoryRow[iv2][varinfo.GetVariableCategoryCount(iv2) - 1]);
                      }
                      for (int iGroup = 0; iGroup < independentVariablesArray.Length; iGroup++)
                      {
                        int iv2 = independentVariablesArray[iGroup];
                        int dc = groupIndices[iGroup];
                        viewmodel.Cells[dc, column].Formula = string.Format("LogLinearGroup(Codes!{0}, Categories!{1}:{2}, {3})", ExcelExporter.ToCellRef(dicVariableRow[iv2], 2), dicCategoryRow[iv2][0], dicCategoryRow[iv2][varinfo.GetVariableCategoryCount(iv2) - 1], groupCategoryRanges);
                      }
                      column++;
                    }
                    break;
                  case AttributeCodingMethod.Continuous:
                    for (int iGroup = 0; iGroup < independentVariablesArray.Length; iGroup++)
                    {
                      int iv2 = independentVariablesArray[iGroup];
                      int dc = groupIndices[iGroup];
                      viewmodel.Cells[dc, column].Formula = string.Format("Codes!{0}", ExcelExporter.ToCellRef(dicVariableRow[iv2], 2));
                    }
                    column++;
                    break;
                  default:
                    throw new Exception("Invalid coding");
                }
              }
            }
            // zero-out the offstate if it exists
            if (offstate >= 0)
            {
              // The offstate row is zeroed across every column written so far, which overrides any
              // formula placed there. A negative offstate means there is none.
              for (int i = 0; i < column; i++)
                viewmodel.Cells[offstate, i].Value = 0;
            }
            // check for cancel
            if (progress.CheckForCancel())
              throw new OperationCanceledException();
            //Write the shares
            SheetView viewshares = new SheetView();
            viewshares.SheetName = string.Format("DV{0}_Shares", iv + 1);
            viewshares.Protect = false;
            viewshares.AutoCalculation = false;
            f.Sheets.Add(viewshares);
            // Aggregate runs get two rows (header and row 1). Individual runs get one row per
            // respondent plus the header.
            viewshares.RowCount = rowtotal + 1;
            //Create offset formula for referencing FrontPage
            int offset = 1;
            if (demographics.IsDemographicDataAvailable)
            {
              if (segmentationvariablearray.Length > 0)
                offset += 2;
              if (weightvariable > 0)
                offset++;
            }
            string strExpFormula = ExcelExporter.ToCellRef(offset, 1);
            if (isAggregateLogit)
            {
              //Aggregate Logit
              for (int i = 0; i < numcategories; i++)
                viewshares.Cells[0, i].Value = string.Format("Share{0}_raw", i + 1);
              for (int i = 0; i < numcategories; i++)
                viewshares.Cells[0, numcategories + i].Value = string.Format("Share{0}_rescaled", i + 1);
              // Raw share = EXP(utilities · model row i × exponent). Row 1 of the utilities is
              // dotted with the category's row of the model sheet over numutilities columns.
              for (int i = 0; i < numcategories; i++)
                viewshares.Cells[1, i].Formula = string.Format("EXP(SUMPRODUCT(DV{0}_Utilities!A2:{1},DV{0}_Model!{2}:{3})*FrontPage!{4})",
                  iv + 1, ExcelExporter.ToCellRef(1, numutilities - 1), ExcelExporter.ToCellRef(i, 0), ExcelExporter.ToCellRef(i, numutilities - 1), strExpFormula);
              //**Aggregate Logit figure out if rescaling iv/iv2...
              bool rescale = false;
              string strDVShareRescale = string.Empty;
              // Is there a dependency?
              if (varinfo.DoesDependencyExist(iv))
              {
                int dv2 = 0;
                int[] categories = null;
                varinfo.GetDependency(iv, ref dv2, ref categories);
                // Rescale only if the condition refers to a dependent variable
                if (varinfo.GetVariableType(dv2) == MbcVariableType.Dependent)
                {
                  rescale = true;
                  string strDV2Sheet = string.Format("DV{0}_Shares", dv2 + 1);
                  SheetView viewshares2 = f.Sheets[strDV2Sheet];
                  // A shares sheet holding individual results has "Respondent" in A1. Otherwise it
                  // is aggregate and keeps its rescaled shares in row 1, from column nc2 onward.
                  if (string.Compare((string)viewshares2.Cells[0, 0].Value, "Respondent") != 0)
                  {
                    List<string> summod = new List<string>();
                    foreach (int cat in categories)
                      summod.Add(string.Format("DV{0}_Shares!{1}", dv2 + 1, ExcelExporter.ToCellRef(1, cat + varinfo.GetVariableCategoryCount(dv2))));
                    strDVShareRescale = string.Join("+", summod);
                  }
                  else
                  {
                    int rowCount2 = viewshares2.RowCount;
                    List<string> summod = new List<string>();
                    foreach (int cat in categories)
                      summod.Add(string.Format("AVERAGE(DV{0}_Shares!{1}:{2})", dv2 + 1, ExcelExporter.ToCellRef(1, cat + varinfo.GetVariableCategoryCount(dv2) + 1), ExcelExporter.ToCellRef(rowCount2 - 1, cat + varinfo.GetVariableCategoryCount(dv2) + 1)));
                    strDVShareRescale = string.Join("+", summod);
                  }
                }
              }
              if (rescale)
              {
                // Rescaled share = raw / sum of raw × the summed parent share of the conditioning
                // categories. Example: raw 2 and 6 with a parent share of 0.4 give 0.1 and 0.3.
                for (int i = 0; i < numcategories; i++)
                  viewshares.Cells[1, numcategories + i].Formula = string.Format("{0}/sum({1}:{2})*({3})",
                    ExcelExporter.ToCellRef(1, i), ExcelExporter.ToCellRef(1, 0), ExcelExporter.ToCellRef(1, numcategories - 1), strDVShareRescale);
              }
              else
              {
                for (int i = 0; i < numcategories; i++)
                  viewshares.Cells[1, numcategories + i].Formula = string.Format("{0}/sum({1}:{2})",
                    ExcelExporter.ToCellRef(1, i), ExcelExporter.ToCellRef(1, 0), ExcelExporter.ToCellRef(1, numcategories - 1));
              }
            }
            else
            {
              //Write shares
              viewshares.Cells[0, 0].Value = "Respondent";
              for (int i = 0; i < numcategories; i++)
                viewshares.Cells[0, i + 1].Value = string.Format("Share{0}_raw", i + 1);
              for (int i = 0; i < numcategories; i++)
                viewshares.Cells[0, numcategories + i + 1].Value = string.Format("Share{0}_rescaled", i + 1);
              if (demographics.IsDemographicDataAvailable)
              {
                if (segmentationvariablearray.Length > 0 || weightvariable > 0)
                {
                  for (int i = 0; i < numcategories; i++)
                    viewshares.Cells[0, numcategories * 2 + i + 1].Value = string.Format("Share{0}_weighted", i + 1);
                  for (int i = 0; i < numcategories; i++)
                    viewshares.Cells[0, numcategories * 3 + i + 1].Value = string.Format("Share{0}_sq_weighted", i + 1);
                }
              }
              // Moves only forward through the Segments_Weights rows while the shares rows are
              // written in the same respondent order.
              int rowSegmentationAndWeights = 1;
              bool rescale = false;
              string strDVShareRescale = string.Empty;
              // Is there a dependency?
              if (varinfo.DoesDependencyExist(iv))
              {
                int dv2 = 0;
                int[] categories = null;
                varinfo.GetDependency(iv, ref dv2, ref categories);
                // Rescale only if the condition refers to a dependent variable
                if (varinfo.GetVariableType(dv2) == MbcVariableType.Dependent)
                {
                  rescale = true;
                  string strDV2Sheet = string.Format("DV{0}_Shares", dv2 + 1);
                  SheetView viewshares2 = f.Sheets[strDV2Sheet];
                  if (string.Compare((string)viewshares2.Cells[0, 0].Value, "Respondent") != 0)
                  {
                    List<string> summod = new List<string>();
                    foreach (int cat in categories)
                      summod.Add(string.Format("DV{0}_Shares!{1}", dv2 + 1, ExcelExporter.ToCellRef(1, cat + varinfo.GetVariableCategoryCount(dv2))));
                    strDVShareRescale = string.Join("+", summod);
                  }
                  else
                  {
                    int rowCount2 = viewshares2.RowCount;
                    // The range runs from column A to the parent's last rescaled column. For a
                    // parent with nc2 categories, its rescaled share of category c is column index
                    // c + nc2 + 2, counted from 1, in the VLOOKUP.
                    string strSharesReference = string.Format("DV{0}_Shares!{1}:{2}", dv2 + 1, ExcelExporter.ToCellRef(1, 0), ExcelExporter.ToCellRef(rowCount2 - 1, varinfo.GetVariableCategoryCount(dv2) * 2));
                    List<string> summod = new List<string>();
                    foreach (int cat in categories)
                      summod.Add(string.Format("VLOOKUP(A{{0}},{0},{1},FALSE)", strSharesReference, cat + varinfo.GetVariableCategoryCount(dv2) + 2));
                    strDVShareRescale = string.Join("+", summod);
                  }
                }
              }
              for (int j = 0; j < rowtotal; j++)
              {
                // Shares rows copy the respondent IDs straight from the utilities sheet, row for
                // row.
                viewshares.Cells[j + 1, 0].Value = viewutilities.Cells[j + 1, 0].Value; //Write respondent ID
                for (int i = 0; i < numcategories; i++)
                {
                  // Each respondent's utilities run from column C for numutilities columns. The
                  // model columns start at A.
                  viewshares.Cells[j + 1, i + 1].Formula = string.Format("EXP(SUMPRODUCT(DV{0}_Utilities!{1}:{2},DV{0}_Model!{3}:{4})*FrontPage!{5})",
                    iv + 1, ExcelExporter.ToCellRef(j + 1, 2), ExcelExporter.ToCellRef(j + 1, numutilities + 1), ExcelExporter.ToCellRef(i, 0), ExcelExporter.ToCellRef(i, numutilities - 1), strExpFormula);
                }
                //Write Rescale
                if (rescale)
                {
                  // For an aggregate parent the text has no placeholder, so formatting leaves it
                  // unchanged.
                  string strDVShareRescaleFormatted = string.Format(strDVShareRescale, j + 2);
                  for (int i = 0; i < numcategories; i++)
                  {
                    viewshares.Cells[j + 1, numcategories + i + 1].Formula = string.Format("{0}/sum({1}:{2})*({3})",
                    ExcelExporter.ToCellRef(j + 1, i + 1), ExcelExporter.ToCellRef(j + 1, 1), ExcelExporter.ToCellRef(j + 1, numcategories), strDVShareRescaleFormatted);
                  }
                }
                else
                {
                  for (int i = 0; i < numcategories; i++)
                  {
                    viewshares.Cells[j + 1, numcategories + i + 1].Formula = string.Format("{0}/sum({1}:{2})",
                      ExcelExporter.ToCellRef(j + 1, i + 1), ExcelExporter.ToCellRef(j + 1, 1), ExcelExporter.ToCellRef(j + 1, numcategories));
                  }
                }
                if (demographics.IsDemographicDataAvailable)
                {
                  //Write Segmentation/Weight
                  if (segmentationvariablearray.Length == 0 && weightvariable <= 0)
                    continue;
                  // Advances to the Segments_Weights row for this respondent. The +1 below
                  // converts it to the 1-based row used in Segments_Weights!E.
                  while (string.Compare((string)viewshares.Cells[j + 1, 0].Value, (string)f.Sheets["Segments_Weights"].Cells[rowSegmentationAndWeights, 0].Value) != 0)
                    rowSegmentationAndWeights++;
                  // Weighted share = rescaled share × column E of Segments_Weights. It is left
                  // blank when the row's rescaled shares sum to zero.
                  for (int i = 0; i < numcategories; i++)
                    viewshares.Cells[j + 1, numcategories * 2 + i + 1].Formula = string.Format("IF(SUM({0}:{1})>0,{2}*Segments_Weights!E{3},\"\")",
                      ExcelExporter.ToCellRef(j + 1, numcategories + 1), ExcelExporter.ToCellRef(j + 1, numcategories * 2), ExcelExporter.ToCellRef(j + 1, numcategories + i + 1), rowSegmentationAndWeights + 1);
                  // The squared-share column feeds the variance term of the front-page standard
                  // error.
                  for (int i = 0; i < numcategories; i++)
                    viewshares.Cells[j + 1, numcategories * 3 + i + 1].Formula = string.Format("IF(SUM({0}:{1})>0,{2}^2*Segments_Weights!E{3},\"\")",
                      ExcelExporter.ToCellRef(j + 1, numcategories + 1), ExcelExporter.ToCellRef(j + 1, numcategories * 2), ExcelExporter.ToCellRef(j + 1, numcategories + i + 1), rowSegmentationAndWeights + 1);
                }
              }
            }
          }
          progress.EnableVisualProgress(false);
          progress.SetPosition(0, "Creating front page and updating cell references, please wait...");
          // write the front page
          SheetView viewfrontpage = f.Sheets["FrontPage"];
          viewfrontpage.Cells[0, 0].Value = "Simulation Options:";
          viewfrontpage.Cells[0, 0].Font = new System.Drawing.Font(f.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
          // row2 walks the option rows: rows 1 and 2 hold the segmentation variable and segment,
          // the next holds weighting, and the last holds the exponent. This layout must match the
          // FrontPage references built earlier.
          int row2 = 1;
          if (demographics.IsDemographicDataAvailable)
          {
            if (segmentationvariablearray.Length > 0)
            {
              viewfrontpage.Cells[row2, 0].Value = "Segmentation Variable (enter # or 0='none'):";
              viewfrontpage.Cells[row2, 1].Value = 0;
              row2++;
              viewfrontpage.Cells[row2, 0].Value = "Segment to Include (enter #):";
              viewfrontpage.Cells[row2, 1].Value = 0;
              row2++;
            }
            if (weightvariable > 0)
            {
              viewfrontpage.Cells[row2, 0].Value = "Weighting (enter 'on' or 'off'):";
              viewfrontpage.Cells[row2, 1].Value = "off";
              row2++;
            }
          }
          viewfrontpage.Cells[row2, 0].Value = "Exponent (Scale Factor):";
          viewfrontpage.Cells[row2, 1].Value = 1;
          viewfrontpage.SetOutlineBorder(new CellRange(1, 1, row2, 1), new LineBorder(System.Drawing.Color.Black, 1, true, true, true, true));
          viewfrontpage.Cells[row2 + 2, 0].Value = "Specify Menu Scenario Here:";
          viewfrontpage.Cells[row2 + 2, 0].Font = new System.Drawing.Font(f.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
          // Maps each scenario variable to its zero-based FrontPage row. It is used for the
          // outline border, the IsOneOf conditions and the final row count.
          Dictionary<int, int> dvlabelmap = new Dictionary<int, int>();
          for (int iv = 0, r = row2 + 3; iv < varinfo.VariableCount; iv++) //Excel uses 1 indexing, so start at next row and set up the variable
          {
            if (varinfo.GetVariableType(iv) == MbcVariableType.Independent)
            {
              viewfrontpage.Cells[r, 0].Value = varinfo.GetVariableLabel(iv);
              // Independent variables start at their first category's value. Continuous ones start
              // at 1.
              viewfrontpage.Cells[r, 1].Value = varinfo.GetVariableCategoryValue(iv, 0);
              dvlabelmap[iv] = r;
              r++;
            }
            else if (varinfo.GetVariableType(iv) == MbcVariableType.IndependentContinuous)
            {
              viewfrontpage.Cells[r, 0].Value = varinfo.GetVariableLabel(iv);
              viewfrontpage.Cells[r, 1].Value = 1;
              dvlabelmap[iv] = r;
              r++;
            }
          }
          viewfrontpage.SetOutlineBorder(new CellRange(dvlabelmap.Values.Min(), 1, dvlabelmap.Values.Count, 1), new LineBorder(System.Drawing.Color.Black, 1, true, true, true, true));
          row2 += 2;
          string iterationstring = string.Empty;
          string sumwtstring = string.Empty;
          viewfrontpage.Cells[row2, 3].Value = "Results Shown Here:";
          viewfrontpage.Cells[row2, 3].Font = new System.Drawing.Font(f.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
          if (demographics.IsDemographicDataAvailable)
          {
            if (segmentationvariablearray.Length > 0 || weightvariable > 0)
            {
              row2++;
              viewfrontpage.Cells[row2, 3].Value = "Respondents Included:";
              viewfrontpage.Cells[row2, 4].Formula = "Segments_Weights!I1";
              // Holds the respondent count, used as n in the weighted standard error.
              iterationstring = ExcelExporter.ToCellRef(row2, 4);
              row2++;
              viewfrontpage.Cells[row2, 3].Value = "Sum of respondent weights:";
              viewfrontpage.Cells[row2, 4].Formula = "Segments_Weights!G1";
              sumwtstring = ExcelExporter.ToCellRef(row2, 4);
            }
          }
          row2++;
          viewfrontpage.Cells[row2, 3].Value = "Dependent Variable";
          viewfrontpage.Cells[row2, 4].Value = "Category";
          viewfrontpage.Cells[row2, 5].Value = "Share";
          viewfrontpage.Cells[row2, 6].Value = "Std Error";
          Dictionary<int, int> independent_conditionals = ExcelExporter.ComputeIndependentConditionals(varinfo);
          progress.EnableVisualProgress(true);
          progress.SetParameters(0, utilitysets.Keys.Count, 1);
          foreach (int dv in utilitysets.Keys)
          {
            progress.IncrementPosition(string.Format("Adding front page results for for {0}...", varinfo.GetVariableLabel(dv)));
            // don't do this for variables with no results
            if (!string.IsNullOrEmpty(utilitysets[dv]))
            {
              SheetView sheetShares = f.Sheets[string.Format("DV{0}_Shares", dv + 1)];
              // The same A1 test as above tells aggregate sheets from individual ones.
              bool isAggregate = string.Compare((string)sheetShares.Cells[0, 0].Value, "Respondent") != 0;
              // handle aggregate tests
              string strPreFormula = string.Empty;
              string strPostFormula = string.Empty;
              // determine if dv is conditional on an IV
              if (independent_conditionals.ContainsKey(dv))
              {
                // Example: for a dependent variable conditional on an independent variable with
                // categories 0 and 3, the values are those categories' values. Share cells show
                // "N/A" unless the scenario entry is one of them.
                IEnumerable<int> independentCategories = ExcelExporter.GetIndependentConditionalCategories(varinfo, dv);
                double[] values = independentCategories.Select(c => varinfo.GetVariableCategoryValue(independent_conditionals[dv], c)).ToArray();
                strPreFormula = string.Format("IF(IsOneOf({0},{1}),", ExcelExporter.ToCellRef(dvlabelmap[independent_conditionals[dv]], 1), string.Join<double>(",", values));
                strPostFormula = ",\"N/A\")";
              }
              //Write aggregates and probabilities
              int categories = varinfo.GetVariableCategoryCount(dv);
              // border
              viewfrontpage.SetOutlineBorder(new CellRange(row2 + 1, 3, categories, 4), new LineBorder(System.Drawing.Color.Black, 1, true, true, true, true));
              for (int i = 0; i < categories; i++)
              {
                row2++;
                viewfrontpage.Cells[row2, 3].Value = varinfo.GetVariableLabel(dv);
                viewfrontpage.Cells[row2, 4].Value = varinfo.GetVariableCategoryLabel(dv, i);
                if (isAggregate)
                {
                  // An aggregate share is the rescaled value in row 1. No standard error is
                  // available.
                  viewfrontpage.Cells[row2, 5].Formula = strPreFormula + string.Format("DV{0}_Shares!{1}", dv + 1, ExcelExporter.ToCellRef(1, categories + i)) + strPostFormula;
                  viewfrontpage.Cells[row2, 6].Value = "N/A";
                  continue;
                }
                if (demographics.IsDemographicDataAvailable)
                {
                  if (segmentationvariablearray.Length > 0 || weightvariable > 0)
                  {
                    // Weighted share = Σ(weighted share) / sum of weights. SE = sqrt((Σ w·s² / W −
                    // (Σ w·s / W)²) / n), where n is the count of included respondents.
                    viewfrontpage.Cells[row2, 5].Formula = strPreFormula + string.Format("SUM(DV{0}_Shares!{1}:{2})/{3}", dv + 1, ExcelExporter.ToCellRef(1, categories * 2 + i + 1), ExcelExporter.ToCellRef(sheetShares.RowCount - 1, categories * 2 + i + 1), sumwtstring) + strPostFormula;
                    viewfrontpage.Cells[row2, 6].Formula = strPreFormula + string.Format("SQRT((SUM(DV{0}_Shares!{3}:{4})/{1}-(SUM(DV{0}_Shares!{5}:{6})/{1})^2)/{2})", dv + 1, sumwtstring, iterationstring, ExcelExporter.ToCellRef(1, categories * 3 + i + 1), ExcelExporter.ToCellRef(sheetShares.RowCount - 1, categories * 3 + i + 1), ExcelExporter.ToCellRef(1, categories * 2 + i + 1), ExcelExporter.ToCellRef(sheetShares.RowCount - 1, categories * 2 + i + 1)) + strPostFormula;
                    continue;
                  }
                }
                viewfrontpage.Cells[row2, 5].Formula = strPreFormula + string.Format("AVERAGE(DV{0}_Shares!{1}:{2})", dv + 1, ExcelExporter.ToCellRef(1, categories + i + 1), ExcelExporter.ToCellRef(sheetShares.RowCount - 1, categories + i + 1)) + strPostFormula;
                // Unweighted SE = sqrt((mean of s² − mean²) / count). Example: shares 0.2 and 0.4
                // give (0.1 − 0.09) / 2 = 0.005, whose square root is about 0.0707.
                viewfrontpage.Cells[row2, 6].Formula = strPreFormula + string.Format("SQRT((SUMSQ(DV{0}_Shares!{1}:{2})/COUNT(DV{0}_Shares!{1}:{2})-(SUM(DV{0}_Shares!{1}:{2})/COUNT(DV{0}_Shares!{1}:{2}))^2)/COUNT(DV{0}_Shares!{1}:{2}))", dv + 1, ExcelExporter.ToCellRef(1, categories + i + 1), ExcelExporter.ToCellRef(sheetShares.RowCount - 1, categories + i + 1)) + strPostFormula;
              }
            }
          }
          // Sized to cover both the scenario block and the results block, plus two rows.
          viewfrontpage.RowCount = Math.Max(dvlabelmap.Values.Max(), row2) + 2;
          viewfrontpage.Columns[0].Width = viewfrontpage.Columns[0].GetPreferredWidth();
          viewfrontpage.Columns[3].Width = viewfrontpage.Columns[3].GetPreferredWidth();
          viewfrontpage.Columns[4].Width = viewfrontpage.Columns[4].GetPreferredWidth();
          f.AllowCellOverflow = true;
          // Save the file
          progress.SetParameters(0, 1, 1); //Make progress work with a 1 increment
          progress.SetPosition(1, "Saving Workbook...");
          f.SaveExcel(dialog.FileName, ExcelSaveFlags.SaveAsViewed | ExcelSaveFlags.UseOOXMLFormat);
          // The offer to open the file appears only when it exists after saving.
          if (File.Exists(dialog.FileName))
          {
            if (MessageBox.Show(wnd, "The file saved successfully.  Would you like to open it?", "Export successful", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
              System.Diagnostics.Process.Start(dialog.FileName);
          }
        } //TraceTimer
      }
      catch (OperationCanceledException)
      {
        // ignore
      }
      catch (Exception e)
      {
        // Every other error, including ones raised inside the helpers, is reported by its message
        // only.
        MessageBox.Show("The following error occurred:\n\n" + e.Message, "Excel Simulator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      finally
      {
        progress.SetPosition(1, "Finished");
        progress.End();
      }
    }

    /// <summary>
    /// Converts a zero-based row and column into an A1 reference. Example: (0, 0) gives "A1" and
    /// (2, 27) gives "AB3".
    /// </summary>
    private static string ToCellRef(int row, int col)
    {
      return string.Format("{0}{1}", GetExcelColumnName(col + 1), (row + 1));
    }

    /// <summary>
    /// Given a 1-indexed column number, return the proper letters.
    /// </summary>
    /// <param name="col">1-indexed column number</param>
    /// <returns></returns>
    private static string GetExcelColumnName(int col)
    {
      // Bijective base 26. Example: 28 gives modulo 1 → "B", then dividend 1 gives "A", so the
      // result is "AB". An input of 0 or less returns an empty string.
      int dividend = col;
      string columnName = String.Empty;
      int modulo;

      while (dividend > 0)
      {
        modulo = (dividend - 1) % 26;
        columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
        dividend = (dividend - modulo) / 26;
      }

      return columnName;
    }

    /// <summary>
    /// Loads the model information out of the utility run.
    /// </summary>
    private static IModel ReadModel(IUtilityManager utilinfo, string strArchive)
    {
      // open archive
      if (!utilinfo.DoesArchiveExist(strArchive))
        throw new Exception(string.Format("The utility run {0} does not exist.", strArchive));
      UtilityArchiveInfo utilarchiveinfo = utilinfo.GetArchiveInfo(strArchive);
      if (utilarchiveinfo == null)
        throw new Exception("The utility run does not contain type information.");
      using (BRASATECArchive archive = utilinfo.OpenArchive(strArchive))
      {
        // read default settings
        return XmlSerializer<Model>.ReadFromString(archive.ExtractFile(utilinfo.DefaultSettingsFile), "");
      }
    }

    /// <summary>
    /// Given the conditionals, produces a list of variables for which dependent variables are conditionally depended on independent variables.
    /// </summary>
    private static Dictionary<int, int> ComputeIndependentConditionals(IVariableInfo varinfo)
    {
      // Only dependent variables whose chain ends at an independent variable get an entry. The
      // value is that root independent variable.
      Dictionary<int, int> d = new Dictionary<int, int>();    // dependent variable -> independent variable
      foreach (int dv in varinfo.DependentVariables)
      {
        // does a dependency exist?
        if (varinfo.DoesDependencyExist(dv))
        {
          // find the earliest independent variable based on the chain
          int v = varinfo.GetDependencyVariable(dv);
          // Follows the dependency links until a variable with no dependency is reached.
          while (varinfo.DoesDependencyExist(v))
            v = varinfo.GetDependencyVariable(v);
          // only use independent variables
          if (varinfo.GetVariableType(v) == MbcVariableType.Independent)
            d[dv] = v;
        }
      }
      return d;
    }

    private static IEnumerable<int> GetIndependentConditionalCategories(IVariableInfo varinfo, int dv)
    {
      if (varinfo.DoesDependencyExist(dv))
      {
        // find the earliest independent variable based on the chain
        int v = varinfo.GetDependencyVariable(dv);
        // Each step replaces the categories, so the result comes from the last link, the one that
        // points at the root. Example: 8 needs 7 with {1} and 7 needs independent 2 with {0, 3},
        // so the result is {0, 3}.
        int[] categories = varinfo.GetDependencyCategories(dv);
        while (varinfo.DoesDependencyExist(v))
        {
          categories = varinfo.GetDependencyCategories(v);
          v = varinfo.GetDependencyVariable(v);
        }
        // only use independent variables
        if (varinfo.GetVariableType(v) == MbcVariableType.Independent)
          return categories;
      }
      throw new Exception("There is no dependency on an independent variable in this dependent variables chain.");
    }

    /// <summary>
    /// Returns an order in which no dependent variable comes before the one it is conditional on.
    /// Variables with no dependency come first, then those that depend on an independent variable,
    /// then rounds of those whose target is already placed. Example: if 7 needs 6 and 6 needs 5,
    /// the order is 5, 6, 7.
    /// </summary>
    private static IEnumerable<int> ComputeModelCalculationOrder(IVariableInfo varinfo, IEnumerable<int> colAvailableVariables)
    {
      // get the list of variables
      List<int> availablevars = colAvailableVariables.ToList();
      // list of variables with dependencies
      List<int> lstVariablesWithDependencies = (from int v in availablevars where varinfo.DoesDependencyExist(v) select v).ToList();
      // computed values
      List<int> lstComputedValues = new List<int>();
      // add variables without dependencies
      lstComputedValues.AddRange(from int v in availablevars where !lstVariablesWithDependencies.Contains(v) select v);
      // add variables which depend on independent variables
      List<int> lstToAdd = new List<int>();
      foreach (int v in lstVariablesWithDependencies)
      {
        int depv = 0;
        int[] depc = null;
        // A dependency that points at an independent variable is satisfied at once, because no
        // shares sheet is needed for it.
        varinfo.GetDependency(v, ref depv, ref depc);
        if (varinfo.GetVariableType(depv) == MbcVariableType.Independent)
          lstToAdd.Add(v);
      }
      lstComputedValues.AddRange(lstToAdd);
      lstVariablesWithDependencies.RemoveAll(delegate (int v) { return lstToAdd.Contains(v); });
      // sort the remaining variables
      while (lstVariablesWithDependencies.Count > 0)
      {
        // find variables that depend on computed values
        lstToAdd.Clear();
        foreach (int v in lstVariablesWithDependencies)
        {
          int depv = 0;
          int[] depc = null;
          varinfo.GetDependency(v, ref depv, ref depc);
          // Every remaining dependency must point at a variable in the input set.
          if (!availablevars.Contains(depv))
            throw new Exception(string.Format("A dependent variable included in the simulation is conditional on a dependent variable not included in the simulation.", v, depv));
          if (lstComputedValues.Contains(depv))
            lstToAdd.Add(v);
        }
        // if there were no changes, we have a cycle
        if (lstToAdd.Count == 0)
          throw new Exception("There is a cycle in the conditional variables.");
        // add to computed value and remove other variables
        lstComputedValues.AddRange(lstToAdd);
        lstVariablesWithDependencies.RemoveAll(delegate (int v) { return lstToAdd.Contains(v); });
      }
      // return the computed values
      return lstComputedValues;
    }
  }
}
