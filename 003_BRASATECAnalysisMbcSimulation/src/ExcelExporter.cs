/*
 * Builds a macro-enabled Excel choice simulator from a menu-based-choice scenario and saves it
 * where the user picks. ExportAsync opens a template workbook and adds sheets in a fixed order:
 * category values, per-variable code formulas, optional demographics and segment weights, then,
 * for each dependent variable with a utility run, its utilities, model coding and share formulas,
 * and finally the FrontPage inputs and result formulas. ToCellRef and GetExcelColumnName turn
 * zero-based indices into the A1 references every formula is built from, and ReadModel loads the
 * estimation model from a run's archive. ComputeModelCalculationOrder makes sure a conditional
 * dependent variable is built after the variable it is conditioned on, because its share formulas
 * read that variable's already-built sheet. ComputeIndependentConditionals and
 * GetIndependentConditionalCategories follow dependency chains so front-page results can show
 * "N/A" when the scenario leaves a chain switched off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using BRASATEC.Analysis.Build.Mbc;
using BRASATEC.Analysis.Utilities.Providers.Aggregate.Csv;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Extensions.Core;
using BRASATEC.Files.Archive;
using BRASATEC.Files.Readers.Csv;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    /// <summary>
    /// Holds only static members and keeps no state between calls; everything one export needs
    /// lives in locals of ExportAsync.
    /// </summary>
    public class ExcelExporter
    {
        /// <summary>
        /// Runs the whole export on the caller's thread, since all work except the mean-utilities
        /// read is synchronous and it shows dialogs owned by wnd. segmentationvariables are
        /// zero-based indices into the demographic labels. The weighting variable read from the
        /// scenario is one-based, with 0 meaning none. No exception leaves this method: a cancel
        /// returns silently, any other error is shown in a message box, and the progress meter is
        /// ended in every case.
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
            try
            {
                // The dialog suggests Simulator.xlsm in the project folder. The chosen path is
                // used only when saving at the end.
                var dlgSave = new SaveFileDialog { FileName = "Simulator.xlsm", Filter = "Microsoft Excel (*.xlsm)|*.xlsm", InitialDirectory = strProjectFolder };
                // Cancelling returns before any work is done, but the finally block below still
                // runs and ends the progress meter.
                if (dlgSave.ShowDialog(wnd) == DialogResult.Cancel)
                {
                    return;
                }
                // Times the entire build and save under one trace label.
                using (new TraceTimer("ChoiceProbabilitySimulator.Simulate")) //$NON-NLS-1$
                {
                    // Maps each dependent variable index to the utility run name chosen in the
                    // scenario. An empty name means that variable gets no sheets and no front-page
                    // rows.
                    var dicUtilRuns = new Dictionary<int, string>();
                    foreach (var dv in varinfo.DependentVariables)
                    {
                        dicUtilRuns[dv] = scenario.Settings.GetUtilitySet(dv);
                    }
                    // All() is true for an empty dictionary, so a project with no dependent
                    // variables also ends here, as well as one where every run name is empty.
                    if (dicUtilRuns.Values.All(string.IsNullOrEmpty))
                    {
                        throw new Exception("No utility runs were selected.");
                    }

                    // Weighting variable is one-based (0 = none), which is why every use below
                    // subtracts 1. Segmentation variables are used as zero-based indices.
                    var iWeightingVariable = scenario.Settings.RespondentWeightInfo.WeightingVariable;
                    var aiSegmentationVariables = segmentationvariables.ToArray();
                    // The template is expected next to the executable. It must contain a sheet
                    // named FrontPage, which is looked up by name when the front page is filled.
                    var strTemplateWorkbook = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)!, "Template.xlsm"); //$NON-NLS-1$
                    RalraNo spread = new RalraNo();
                    spread.OpenExcel(strTemplateWorkbook, ExcelOpenFlags.DocumentCaching);
                    // Formulas on almost every sheet refer to other sheets (Codes!, Categories!,
                    // FrontPage!, DVn_...), so cross-sheet references must be on.
                    spread.EnableCrossSheetReference = true;
                    // Overflow stays off while cells are written and is turned back on just before
                    // saving.
                    spread.AllowCellOverflow = false;
                    progress.EnableCancel(true);
                    progress.EnableVisualProgress(false);
                    progress.Begin();

                    // Categories sheet: one row per category of each discrete independent
                    // variable, with columns for the one-based variable number, the one-based
                    // category number, the label and the category value. dicCategoryCellRefs keeps
                    // the A1 reference of each value cell so formulas can name a variable's whole
                    // value range. Example: if variable 0 has 3 categories and variable 2 has 2,
                    // variable 0 uses D1:D3 and variable 2 uses D4:D5.
                    var sheetCategories = new SheetView();
                    sheetCategories.SheetName = "Categories"; //$NON-NLS-1$
                    sheetCategories.Protect = false;
                    sheetCategories.AutoCalculation = false;
                    spread.Sheets.Add(sheetCategories);
                    var dicCategoryCellRefs = new Dictionary<int, Dictionary<int, string>>();
                    int iCategoryRow = 0;
                    for (var v = 0; v < varinfo.VariableCount; v++)
                    {
                        if (varinfo.GetVariableType(v) == MbcVariableType.Independent)
                        {
                            dicCategoryCellRefs[v] = new Dictionary<int, string>();
                            for (var c = 0; c < varinfo.GetVariableCategoryCount(v); c++)
                            {
                                // RowCount grows one row at a time, so the sheet ends exactly at
                                // the last written category.
                                sheetCategories.RowCount = iCategoryRow + 1;
                                sheetCategories.Cells[iCategoryRow, 0].Value = v + 1;
                                sheetCategories.Cells[iCategoryRow, 1].Value = c + 1;
                                sheetCategories.Cells[iCategoryRow, 2].Value = varinfo.GetVariableCategoryLabel(v, c);
                                sheetCategories.Cells[iCategoryRow, 3].Value = varinfo.GetVariableCategoryValue(v, c);
                                // Column index 3 is column D, so category row 4 is recorded as
                                // "D5".
                                dicCategoryCellRefs[v][c] = ToCellRef(iCategoryRow, 3);
                                iCategoryRow++;
                            }
                        }                        
                    }

                    // Codes sheet, placed at sheet position 1. There is one row per independent
                    // variable, discrete or continuous. Column A holds the label, column B mirrors
                    // the scenario input on FrontPage, and column C holds the coded value that the
                    // model formulas read.
                    var sheetCodes = new SheetView();
                    sheetCodes.SheetName = "Codes"; //$NON-NLS-1$
                    spread.Sheets.Insert(1, sheetCodes);
                    sheetCodes.Protect = false;
                    sheetCodes.AutoCalculation = false;
                    // Number of FrontPage rows above the first scenario input, minus one. It is
                    // the title row, the exponent row and a blank row, plus two for the
                    // segmentation rows and one for the weighting row when those exist. It must
                    // match the FrontPage layout built near the end. Example: with no demographics
                    // the first input sits at row index 4 (B5), and iIVRow 0 + 3 + 1 = 4.
                    int iRowsOffset = 3;
                    if (demographics.IsDemographicDataAvailable)
                    {
                        if (aiSegmentationVariables.Length > 0)
                        {
                            iRowsOffset += 2;
                        }
                        if (iWeightingVariable > 0)
                        {
                            iRowsOffset += 1;
                        }
                    }

                    // Records the Codes row of each independent variable. Model formulas point at
                    // column C of that row.
                    var dicIVCodeRow = new Dictionary<int, int>();
                    int iIVRow = 0;
                    for (var v = 0; v < varinfo.VariableCount; v++)
                    {
                        if (varinfo.GetVariableType(v) == MbcVariableType.Independent)
                        {
                            dicIVCodeRow[v] = iIVRow;
                            sheetCodes.Cells[iIVRow, 0].Value = varinfo.GetVariableLabel(v);
                            // Column B copies this variable's FrontPage input. For example, with
                            // no demographics the first independent variable reads FrontPage!B5.
                            sheetCodes.Cells[iIVRow, 1].Formula = $"FrontPage!{ToCellRef(iIVRow + iRowsOffset + 1, 1)}";
                            // Column C yields NotAvailable() when the input is "N/A" or "NA".
                            // Otherwise it passes the input and the variable's Categories value
                            // range (e.g. Categories!D1:D3) to ToLevelCode_Range. Building the
                            // range needs at least one category, because it runs from the first
                            // category's cell to the last one's.
                            sheetCodes.Cells[iIVRow, 2].Formula = $"IF(OR({ToCellRef(iIVRow, 1)}=\"N/A\", {ToCellRef(iIVRow, 1)}=\"NA\"),NotAvailable(),ToLevelCode_Range({ToCellRef(iIVRow, 1)}, Categories!{dicCategoryCellRefs[v][0]}:{dicCategoryCellRefs[v][varinfo.GetVariableCategoryCount(v) - 1]}))";
                            iIVRow++;
                        }
                        else if (varinfo.GetVariableType(v) == MbcVariableType.IndependentContinuous)
                        {
                            dicIVCodeRow[v] = iIVRow;
                            sheetCodes.Cells[iIVRow, 0].Value = varinfo.GetVariableLabel(v);
                            sheetCodes.Cells[iIVRow, 1].Formula = $"FrontPage!{ToCellRef(iIVRow + iRowsOffset + 1, 1)}";
                            // A continuous variable's code is its entered value, passed through
                            // unchanged.
                            sheetCodes.Cells[iIVRow, 2].Formula = ToCellRef(iIVRow, 1);
                            iIVRow++;
                        }
                    }

                    // lstIDs keeps respondent IDs in data-file order. Utility rows, share rows and
                    // segment-weight rows all follow this order, which the cursor-style matching
                    // further down depends on.
                    var lstIDs = new List<string>();
                    // load respondent ids
                    using (var df = data.OpenDataFile())
                    {
                        progress.EnableCancel(true);
                        progress.EnableVisualProgress(false);
                        progress.SetPosition(0, "Reading respondent data...");
                        Respondent? r = null;
                        // Reads until the data file reports no more respondents. Only the IDs are
                        // kept.
                        while (df.ReadNextRespondent(out r))
                        {
                            lstIDs.Add(r.RespondentID);
                        }
                    }

                    // load demographics
                    if (demographics.IsDemographicDataAvailable)
                    {
                        // The demographics file is read only when a segmentation or weighting
                        // variable is actually in use.
                        if ((aiSegmentationVariables.Length > 0) || (iWeightingVariable > 0))
                        {
                            demographics.ReadDemographicFile(CancellationToken.None);
                            var strIDs = demographics.RespondentIDs.ToArray();
                            // Every respondent in the data file must have demographics. The first
                            // one missing stops the export with its ID in the message.
                            foreach (var id in lstIDs)
                            {
                                if (!strIDs.Contains(id))
                                {
                                    throw new Exception(string.Format("The demographics file does not contain demographics for respondent {0}.", id));
                                }
                            }
                            // Demographics sheet: column A holds the respondent ID, then the
                            // weight column if weighting is on, then one column per segmentation
                            // variable in the order given. The segment INDIRECT formula below
                            // relies on this column order.
                            var sheetDemographics = new SheetView();
                            sheetDemographics.SheetName = "Demographics"; //$NON-NLS-1$
                            sheetDemographics.Protect = false;
                            sheetDemographics.AutoCalculation = false;
                            spread.Sheets.Add(sheetDemographics);
                            sheetDemographics.RowCount = strIDs.Length + 1;
                            sheetDemographics.Cells[0, 0].Value = "Respondent";
                            string[] strLabels = demographics.DemographicLabels.ToArray();
                            int iColDem = 1;
                            if (iWeightingVariable > 0)
                            {
                                // The one-based weighting variable is converted to a zero-based
                                // label index.
                                sheetDemographics.Cells[0, iColDem++].Value = strLabels[iWeightingVariable - 1];
                            }
                            foreach (var d in aiSegmentationVariables)
                            {
                                sheetDemographics.Cells[0, iColDem++].Value = strLabels[d];
                            }
                            // Segments_Weights sheet, one row per respondent. Column B is the
                            // segment, C the raw weight, D the weight actually applied (C when
                            // weighting is "on", else 1), and E is D times a 0/1 inclusion flag.
                            // G1 sums column E and I1 counts rows with E above 0. FrontPage shows
                            // both, and they feed the weighted share and standard-error formulas.
                            var sheetSegmentsWeights = new SheetView();
                            sheetSegmentsWeights.SheetName = "Segments_Weights";//$NON-NLS-1$
                            sheetSegmentsWeights.Protect = false;
                            sheetSegmentsWeights.AutoCalculation = false;
                            spread.Sheets.Add(sheetSegmentsWeights);
                            sheetSegmentsWeights.RowCount = strIDs.Length + 1;
                            sheetSegmentsWeights.Cells[0, 0].Value = "Respondent";
                            sheetSegmentsWeights.Cells[0, 1].Value = "Segment";
                            sheetSegmentsWeights.Cells[0, 2].Value = "Weight";
                            sheetSegmentsWeights.Cells[0, 3].Value = "Weights_On_Flag";
                            sheetSegmentsWeights.Cells[0, 4].Value = "Seg*Wt";
                            sheetSegmentsWeights.Cells[0, 5].Value = "Sum_Wts:";
                            // Example: with 100 demographic respondents RowCount is 101, so G1
                            // becomes SUM(E2:E102) and I1 counts over the same range.
                            sheetSegmentsWeights.Cells[0, 6].Formula = $"SUM(E2:{ToCellRef(sheetSegmentsWeights.RowCount, 4)})"; //$NON-NLS-1$
                            sheetSegmentsWeights.Cells[0, 7].Value = "RespCount:";
                            sheetSegmentsWeights.Cells[0, 8].Formula = $"COUNTIF(E2:{ToCellRef(sheetSegmentsWeights.RowCount, 4)}, \"> 0\")"; //$NON-NLS-1$
                            // Data rows start below the header row, in lstIDs order.
                            int iRow = 1;
                            foreach (var id in lstIDs)
                            {
                                double[]? dblDem = null;
                                // Fills dblDem with this respondent's demographic values. They are
                                // indexed the same way as the labels used for the header.
                                demographics.GetRespondent(id, out dblDem);
                                if (lstIDs.Contains(id))
                                {
                                    sheetDemographics.Cells[iRow, 0].Value = id;
                                    iColDem = 1;
                                    if (iWeightingVariable > 0)
                                    {
                                        sheetDemographics.Cells[iRow, iColDem++].Value = dblDem[iWeightingVariable - 1];
                                    }
                                    foreach (var d in aiSegmentationVariables)
                                    {
                                        sheetDemographics.Cells[iRow, iColDem++].Value = dblDem[d];
                                    }

                                    sheetSegmentsWeights.Cells[iRow, 0].Value = id;
                                    if (iWeightingVariable > 0)
                                    {
                                        // Weight is the first column after the ID on Demographics
                                        // (column B), taken from the same row.
                                        sheetSegmentsWeights.Cells[iRow, 2].Formula = $"Demographics!{ToCellRef(iRow, 1)}";
                                    }
                                    else
                                    {
                                        // Without a weighting variable each respondent weighs 1,
                                        // so column D and the sums still work.
                                        sheetSegmentsWeights.Cells[iRow, 2].Value = 1d;
                                    }
                                    // The weighting on/off input is FrontPage B4 when the two
                                    // segmentation rows exist and B2 when they do not, matching
                                    // the front-page layout.
                                    sheetSegmentsWeights.Cells[iRow, 3].Formula = $"IF(FrontPage!{ToCellRef((aiSegmentationVariables.Length > 0) ? (3) : 1, 1)}=\"on\",{ToCellRef(iRow, 2)},1)";
                                    if (aiSegmentationVariables.Length > 0)
                                    {
                                        // FrontPage B2 holds the chosen segmentation variable
                                        // number. If it is 0 every respondent is in segment 1.
                                        // Otherwise the segment is read from Demographics column
                                        // number + 2 when a weight column exists, or number + 1
                                        // when it does not, at this respondent's one-based row.
                                        // Example: choosing 2 with weighting reads column D, the
                                        // second segmentation column after ID and weight.
                                        sheetSegmentsWeights.Cells[iRow, 1].Formula = $"IF(FrontPage!{ToCellRef(1, 1)}=0,1,INDIRECT(CONCATENATE(\"Demographics!\", ADDRESS({iRow + 1},FrontPage!{ToCellRef(1, 1)} + {(iWeightingVariable > 0 ? 2 : 1)},3))))";
                                        // Inclusion flag is 1 when no segmentation variable or
                                        // segment is chosen (B2 or B3 is 0) or when the
                                        // respondent's segment equals B3, and 0 otherwise. The
                                        // flag is multiplied by the applied weight.
                                        sheetSegmentsWeights.Cells[iRow, 4].Formula = $"IF(OR(FrontPage!{ToCellRef(1, 1)}=0, FrontPage!{ToCellRef(2, 1)}=0, FrontPage!{ToCellRef(2, 1)}={ToCellRef(iRow, 1)}),1,0)*{ToCellRef(iRow, 3)}";
                                    }
                                    else
                                    {
                                        // Without segmentation every respondent is in segment 1
                                        // and always included, so E is just the applied weight.
                                        sheetSegmentsWeights.Cells[iRow, 1].Value = 1;
                                        sheetSegmentsWeights.Cells[iRow, 4].Formula = $"{ToCellRef(iRow, 3)}";
                                    }
                                    ++iRow;
                                }
                            }
                        }
                    }

                    // Second phase: one pass per dependent variable, reported on a visible
                    // progress bar.
                    progress.EnableVisualProgress(true);
                    progress.SetParameters(0, dicUtilRuns.Keys.Count, 1);
                    progress.SetPosition(0, ""); //$NON-NLS-1$
                    // Uses the dependency order so a conditional variable's scaling formulas can
                    // look up its parent's DVn_Shares sheet by name. That lookup happens while
                    // this variable's sheets are built, so the parent's sheet must already exist.
                    // Ordering errors (missing parent, cycle) are thrown before any sheet in this
                    // loop is added.
                    foreach (var v in ComputeModelCalculationOrder(varinfo, dicUtilRuns.Keys).ToList()) //$NON-NLS-1$
                    {
                        progress.IncrementPosition(string.Format("Adding utilities and model for {0}...", varinfo.GetVariableLabel(v)));
                        // Variables with no selected run are skipped entirely and get no DVn_
                        // sheets.
                        if (!string.IsNullOrEmpty(dicUtilRuns[v]))
                        {
                            // add new sheet and read in utilities
                            if (!utilmgr.DoesArchiveExist(dicUtilRuns[v]))
                            {
                                throw new Exception(string.Format("The utility run {0} does not exist.", dicUtilRuns[v]));
                            }
                            var archiveinfo = utilmgr.GetArchiveInfo(dicUtilRuns[v]);
                            if (archiveinfo == null)
                            {
                                throw new Exception("The utility run does not contain type information.");
                            }

                            // bLogit marks an aggregate logit run, which has a single utility row
                            // shared by everyone. Other runs have one row per respondent.
                            // iUtilityRows and iUtilityColumns record the size of what was
                            // written, and the share formulas are sized from them.
                            bool bLogit = false;
                            int iUtilityRows = 0;
                            int iUtilityColumns = 0;
                            var sheetUtils = new SheetView();
                            sheetUtils.SheetName = $"DV{v + 1}_Utilities"; //$NON-NLS-1$
                            sheetUtils.Protect = false;
                            sheetUtils.AutoCalculation = false;
                            spread.Sheets.Add(sheetUtils);
                            // write them out
                            using (var archive = utilmgr.OpenArchive(dicUtilRuns[v]))
                            {
                                // One temporary file receives the extracted utilities CSV and is
                                // deleted after use. Deletion failures are ignored.
                                string strUtilFile = Path.GetTempFileName();
                                if (archiveinfo.Generator == "Logit")
                                {
                                    bLogit = true;
                                    archive.ExtractFile(
                                        utilmgr.DefaultUtilitiesFile,
                                        strUtilFile,
                                        _ => { return true; });

                                    // Values are parsed with the invariant culture, so the decimal
                                    // point is always '.'.
                                    using (var rdr = new CsvFileReader(strUtilFile, true, System.Globalization.CultureInfo.InvariantCulture))
                                    {
                                        var strUtilityLabels = rdr.ColumnLabels;
                                        for (var z = 0; z < strUtilityLabels.Length; z++)
                                        {
                                            sheetUtils.Cells[0, z].Value = strUtilityLabels[z];
                                        }
                                        // Logit layout: header in row 1 and the values in row 2.
                                        // Every column counts as a utility.
                                        iUtilityColumns = strUtilityLabels.Length;
                                        iUtilityRows = 1;
                                        sheetUtils.RowCount = 2;
                                        // Only the first record of the logit file is read.
                                        var strUtilityParts = rdr.ReadRecord();
                                        for (var z = 0; z < strUtilityParts.Length; z++)
                                        {
                                            sheetUtils.Cells[1, z].Value = Convert.ToDouble(strUtilityParts[z], (System.Globalization.CultureInfo.InvariantCulture));
                                        }

                                    }

                                }
                                else
                                {
                                    double[]? dblMeanUtils = null;
                                    try
                                    {
                                        var strMeanUtilsFile = Path.GetTempFileName();
                                        archive.ExtractFile(
                                        "meanbeta.csv", //$NON-NLS-1$
                                        strMeanUtilsFile,
                                        _ => { return true; });
                                        var vals = await new CsvFileAggregateUtilitiesProvider(strMeanUtilsFile, System.Globalization.CultureInfo.InvariantCulture, CancellationToken.None).GetUtilitiesAsync();
                                        dblMeanUtils = vals.Utilities;
                                        try
                                        {
                                            File.Delete(strMeanUtilsFile);
                                        }
                                        catch
                                        { }
                                    }
                                    catch
                                    {
                                        // Any failure while extracting or reading the mean file is
                                        // reported with this single message. The original
                                        // exception text is not included.
                                        throw new Exception("Could not open the mean constrained betas file.");
                                    }

                                    

                                    // points.csv holds one row per respondent and reuses the same
                                    // temporary path as the logit branch.
                                    archive.ExtractFile(
                                        "points.csv", //$NON-NLS-1$
                                        strUtilFile,
                                        _ => {
                                            return true; });
                                    using (var rdr = new CsvFileReader(strUtilFile, true, System.Globalization.CultureInfo.InvariantCulture))
                                    {
                                        var strUtilityLabels = rdr.ColumnLabels;
                                        for (var z = 0; z < strUtilityLabels.Length; z++)
                                        {
                                            sheetUtils.Cells[0, z].Value = strUtilityLabels[z];
                                        }
                                        // The first two columns of points.csv are not utilities.
                                        // The share formulas read utilities from column C onward.
                                        iUtilityColumns = strUtilityLabels.Length - 2;
                                        int iRow = 1;
                                        int iRespIndex = 0;
                                        var strUtilityParts = rdr.ReadRecord();
                                        // Stops at end of file, which shows up as a null or empty
                                        // record.
                                        while (strUtilityParts is not null && strUtilityParts.Length > 0)
                                        {
                                            // Every respondent in the utility run must exist in
                                            // the data file.
                                            if (!lstIDs.Contains(strUtilityParts[0]))
                                            {
                                                throw new Exception(string.Format("A respondent ({0}) in the utility run was not found in the data file.", strUtilityParts[0]));
                                            }
                                            // Walks the data-file IDs forward, writing a
                                            // mean-utility row for each respondent skipped, until
                                            // the current ID is reached. This needs points.csv to
                                            // list respondents in data-file order. Example: data
                                            // A,B,C and points A,C give rows A (points), B
                                            // (means), C (points).
                                            while (string.Compare(strUtilityParts[0], lstIDs[iRespIndex]) != 0)
                                            {
                                                // # resp missing utility values for >= 1 respondent
                                                sheetUtils.RowCount = iRow + 1;
                                                sheetUtils.Cells[iRow, 0].Value = lstIDs[iRespIndex];
                                                for (var z = 0; z < dblMeanUtils.Length; z++)
                                                {
                                                    // Mean values start at column C (z + 2), matching
                                                    // where utilities start. Column B stays empty on
                                                    // these rows.
                                                    sheetUtils.Cells[iRow, z + 2].Value = dblMeanUtils[z];
                                                }
                                                iRow++;
                                                iRespIndex++;
                                            }
                                            sheetUtils.RowCount = iRow + 1;
                                            sheetUtils.Cells[iRow, 0].Value = strUtilityParts[0];
                                            for (var z = 1; z < strUtilityParts.Length; z++)
                                            {
                                                // Column B and every utility column are stored as
                                                // numbers, parsed with the invariant culture.
                                                sheetUtils.Cells[iRow, z].Value = Convert.ToDouble(strUtilityParts[z], System.Globalization.CultureInfo.InvariantCulture);
                                            }
                                            iRow++;
                                            iRespIndex++;
                                            strUtilityParts = rdr.ReadRecord();
                                        }
                                        // Data-file respondents after the last points.csv row also
                                        // get mean-utility rows, so the sheet ends up with one row
                                        // per data respondent.
                                        while (iRespIndex < lstIDs.Count)
                                        {
                                            // # resp missing utility values for >= 1 respondent
                                            sheetUtils.RowCount = iRow + 1;
                                            sheetUtils.Cells[iRow, 0].Value = lstIDs[iRespIndex];
                                            for (var z = 0; z < dblMeanUtils.Length; z++)
                                            {
                                                sheetUtils.Cells[iRow, z + 2].Value = dblMeanUtils[z];
                                            }
                                            iRow++;
                                            iRespIndex++;
                                        }
                                        // Number of data rows below the header, which equals
                                        // lstIDs.Count once the gaps are filled.
                                        iUtilityRows = iRow - 1 ;
                                    }
                                }
                                try
                                {
                                    File.Delete(strUtilFile);
                                }
                                catch
                                { }
                            }

                            // Cancel is checked between stages, and the exception lands in the
                            // silent catch at the end.
                            if (progress.CheckForCancel()) { throw new OperationCanceledException(); }

                            // model to sheet-- this is so that model changes don't require re-running the estimations
                            var model = ReadModel(utilmgr, dicUtilRuns[v]);
                            // Model sheet: one row per category of this dependent variable and one
                            // column per coded parameter, in the same column order as the
                            // utilities. SUMPRODUCT of a category's row with a utility row gives
                            // that category's utility.
                            var sheetModel = new SheetView();
                            sheetModel.SheetName = $"DV{v + 1}_Model"; //$NON-NLS-1$
                            sheetModel.Protect = false;
                            sheetModel.AutoCalculation = false;
                            spread.Sheets.Add(sheetModel);
                            var iCatCount = varinfo.GetVariableCategoryCount(v);
                            // Row of the base (off-state) category. It is zeroed after all columns
                            // are written. A negative value means there is no base category.
                            var iOffstate = varinfo.GetVariableCategoryOffstate(v);
                            
                            var iColModel = 0;
                            // Alternative-specific constant columns come first.
                            // AlternativeSpecificConstant.Code returns a matrix with one row per
                            // category, which is copied as values.
                            if (model.IncludeAlternativeSpecificConstant)
                            {
                                var condmatrix = AlternativeSpecificConstant.Code(iCatCount, iOffstate);

                                for (var r = 0; r < iCatCount; r++)
                                {
                                    for (var c = 0; c < condmatrix.ColumnCount(); c++)
                                    {
                                        sheetModel.Cells[r, c + iColModel].Value = condmatrix[r][c];
                                    }
                                }
                                iColModel += condmatrix.ColumnCount();
                            }

                            // Each spec appends columns: part-worth adds (level count − 1)
                            // columns, linear, log-linear and continuous add one, and None or a
                            // spec without a variable adds none.
                            for (var s = 0; s < model.NumVariableSpecs; s++)
                            {
                                if (!model.IsGroup(s))
                                {
                                    int iIndex = -1;
                                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                                    int[]? piCategories = null;
                                    // Fills the independent variable index, its coding and the
                                    // dependent-variable categories the spec applies to. An index
                                    // of −1 means no variable, and that spec is skipped.
                                    model.GetVariableSpec(s, ref iIndex, ref coding, ref piCategories);
                                    if (iIndex == -1)
                                    {
                                        continue;
                                    }
                                    switch (coding)
                                    {
                                        case AttributeCodingMethod.None:
                                            // Specs left out of the model write no columns and are skipped.
                                            continue;
                                        case AttributeCodingMethod.PartWorth:
                                            {
                                                // Part-worth, linear and log-linear coding need a
                                                // discrete independent variable, and continuous
                                                // coding needs a continuous one. A mismatch means
                                                // the variable definitions changed after estimation,
                                                // so the export stops.
                                                if (varinfo.GetVariableType(iIndex) != MbcVariableType.Independent)
                                                {
                                                    throw new Exception(
                                                        string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(iIndex)));
                                                }
                                                int iCount = varinfo.GetVariableCategoryCount(iIndex);
                                                // For each non-base category: if the spec applies to
                                                // it, write one PartWorth column per non-reference
                                                // level, otherwise write zeros. Example: a 4-level
                                                // attribute at Codes row 2 gives PartWorth(Codes!C2,
                                                // 4, 1), (…, 2) and (…, 3).
                                                for (var c = 0; c < iCatCount; c++)
                                                {
                                                    if (c != iOffstate)
                                                    {
                                                        if (piCategories.Contains(c))
                                                        {
                                                            for (var r = 0; r < iCount - 1; r++)
                                                            {
                                                                sheetModel.Cells[c, r + iColModel].Formula = $"PartWorth(Codes!{ToCellRef(dicIVCodeRow[iIndex], 2)}, {iCount}, {r + 1})";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            for (var r = 0; r < iCount - 1; r++)
                                                            {
                                                                sheetModel.Cells[c, r + iColModel].Value = 0;
                                                            }
                                                        }
                                                    }
                                                }
                                                iColModel += iCount - 1;
                                                break;
                                            }
                                        case AttributeCodingMethod.Linear:
                                            {
                                                if (varinfo.GetVariableType(iIndex) != MbcVariableType.Independent)
                                                {
                                                    throw new Exception(
                                                        string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(iIndex)));
                                                }
                                                int iCount = varinfo.GetVariableCategoryCount(iIndex);
                                                for (var c = 0; c < iCatCount; c++)
                                                {
                                                    if (c != iOffstate)
                                                    {
                                                        // write out a single column formula for coding each iv
                                                        if (piCategories.Contains(c))
                                                        {
                                                            // One column passes the coded input and the
                                                            // variable's category value range to Linear.
                                                            // Categories the spec does not apply to get 0.
                                                            sheetModel.Cells[c, iColModel].Formula = $"Linear(Codes!{ToCellRef(dicIVCodeRow[iIndex], 2)}, Categories!{dicCategoryCellRefs[iIndex][0]}:{dicCategoryCellRefs[iIndex][varinfo.GetVariableCategoryCount(iIndex) - 1]})";
                                                        }
                                                        else
                                                        {
                                                            sheetModel.Cells[c, iColModel].Value = 0;
                                                        }
                                                    }
                                                }
                                                iColModel++;
                                                break;
                                            }
                                        case AttributeCodingMethod.LogLinear:
                                            {
                                                if (varinfo.GetVariableType(iIndex) != MbcVariableType.Independent)
                                                {
                                                    throw new Exception(
                                                        string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(iIndex)));
                                                }
                                                int iCount = varinfo.GetVariableCategoryCount(iIndex);
                                                for (var c = 0; c < iCatCount; c++)
                                                {
                                                    if (c != iOffstate)
                                                    {
                                                        // write out a single column formula for coding each iv
                                                        if (piCategories.Contains(c))
                                                        {
                                                            // Same layout as linear coding, but it calls
                                                            // LogLinear.
                                                            sheetModel.Cells[c, iColModel].Formula = $"LogLinear(Codes!{ToCellRef(dicIVCodeRow[iIndex], 2)}, Categories!{dicCategoryCellRefs[iIndex][0]}:{dicCategoryCellRefs[iIndex][varinfo.GetVariableCategoryCount(iIndex) - 1]})";
                                                        }
                                                        else
                                                        {
                                                            sheetModel.Cells[c, iColModel].Value = 0;
                                                        }
                                                    }
                                                }
                                                iColModel++;
                                                break;
                                            }
                                        case AttributeCodingMethod.Continuous:
                                            {
                                                if (varinfo.GetVariableType(iIndex) != MbcVariableType.IndependentContinuous)
                                                {
                                                    throw new Exception(
                                                        string.Format("For the model '{0}', the variable '{1}' type has changed since the estimation run.  Please re-run the estimation and try again.", varinfo.GetVariableLabel(model.DependentVariable), varinfo.GetVariableLabel(iIndex)));
                                                }
                                                for (var c = 0; c < iCatCount; c++)
                                                {
                                                    if (c != iOffstate)
                                                    {
                                                        // write out a single column formula for coding each iv
                                                        if (piCategories.Contains(c))
                                                        {
                                                            // A continuous variable's column reads the coded
                                                            // input directly from Codes column C.
                                                            sheetModel.Cells[c, iColModel].Formula = $"Codes!{ToCellRef(dicIVCodeRow[iIndex], 2)}";
                                                        }
                                                        else
                                                        {
                                                            sheetModel.Cells[c, iColModel].Value = 0;
                                                        }
                                                    }
                                                }
                                                iColModel++;
                                                break;
                                            }
                                        default:
                                            // Any other coding value stops the export.
                                            throw new Exception("Invalid coding");
                                    }
                                }
                                else
                                {
                                    // Group spec: several independent variables share the same
                                    // columns. aiIndex and aiCategories are paired by position,
                                    // and aiCategories[c] is the dependent-variable category row
                                    // that the c-th variable's formula goes into.
                                    string strLabel = string.Empty;
                                    int[]? aiIndex = null;
                                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                                    int[]? aiCategories = null;
                                    model.GetVariableSpec(s, ref strLabel, ref aiIndex, ref coding, ref aiCategories);
                                    switch (coding)
                                    {
                                        case AttributeCodingMethod.None:
                                            break;
                                        case AttributeCodingMethod.PartWorth:
                                            {
                                                // Every grouped variable is given the first
                                                // variable's level count. Each pair writes its count
                                                // − 1 formulas in its own row, and the shared
                                                // columns advance only once.
                                                int iCount = varinfo.GetVariableCategoryCount(aiIndex[0]);
                                                for (var c = 0; c < aiIndex.Length; c++)
                                                {
                                                    int i = aiIndex[c];
                                                    int j = aiCategories[c];
                                                    for (var k = 0; k < iCount - 1; k++)
                                                    {
                                                        sheetModel.Cells[j, k + iColModel].Formula = $"PartWorth(Codes!{ToCellRef(dicIVCodeRow[aiIndex[c]], 2)}, {iCount}, {k + 1})";
                                                    }
                                                }
                                                iColModel += iCount - 1;
                                                break;
                                            }
                                        case AttributeCodingMethod.Linear:
                                            {
                                                // Joins the value range of every grouped variable,
                                                // e.g. "Categories!D1:D3,Categories!D4:D5".
                                                // LinearGroup gets this list along with the
                                                // variable's own code and range.
                                                var strRanges = string.Empty;
                                                foreach (var i in aiIndex)
                                                {
                                                    if (!string.IsNullOrEmpty(strRanges))
                                                    {
                                                        strRanges += ",";
                                                    }
                                                    strRanges += $"Categories!{dicCategoryCellRefs[i][0]}:{dicCategoryCellRefs[i][varinfo.GetVariableCategoryCount(i) - 1]}";
                                                }
                                                for (int ii = 0; ii < aiIndex.Length; ii++)
                                                {
                                                    int i = aiIndex[ii];
                                                    int j = aiCategories[ii];
                                                    sheetModel.Cells[j, iColModel].Formula = $"LinearGroup(Codes!{ToCellRef(dicIVCodeRow[i], 2)}, Categories!{dicCategoryCellRefs[i][0]}:{dicCategoryCellRefs[i][varinfo.GetVariableCategoryCount(i) - 1]}, {strRanges})";
                                                }
                                                iColModel++;
                                                break;
                                            }
                                        case AttributeCodingMethod.LogLinear:
                                            {
                                                // Same range list as the linear group, passed to
                                                // LogLinearGroup.
                                                var strRanges = string.Empty;
                                                foreach (var i in aiIndex)
                                                {
                                                    if (!string.IsNullOrEmpty(strRanges))
                                                    {
                                                        strRanges += ",";
                                                    }
                                                    strRanges += $"Categories!{dicCategoryCellRefs[i][0]}:{dicCategoryCellRefs[i][varinfo.GetVariableCategoryCount(i) - 1]}";
                                                }

                                                for (int ii = 0; ii < aiIndex.Length; ii++)
                                                {
                                                    int i = aiIndex[ii];
                                                    int j = aiCategories[ii];
                                                    sheetModel.Cells[j, iColModel].Formula = $"LogLinearGroup(Codes!{ToCellRef(dicIVCodeRow[i], 2)}, Categories!{dicCategoryCellRefs[i][0]}:{dicCategoryCellRefs[i][varinfo.GetVariableCategoryCount(i) - 1]}, {strRanges})";
                                                }

                                                iColModel++;
                                                break;
                                            }
                                        case AttributeCodingMethod.Continuous:
                                            {
                                                // Each grouped continuous variable's coded input
                                                // goes into its paired row of one shared column.
                                                for (int ii = 0; ii < aiIndex.Length; ii++)
                                                {
                                                    int i = aiIndex[ii];
                                                    int j = aiCategories[ii];
                                                    sheetModel.Cells[j, iColModel].Formula = $"Codes!{ToCellRef(dicIVCodeRow[i], 2)}";
                                                }
                                                iColModel++;
                                                break;
                                            }
                                        default:
                                            throw new Exception("Invalid coding");
                                    }
                                }
                            }

                            // on base state, utilities not required
                            if (iOffstate >= 0)
                            {
                                // The base category's utility is fixed at zero by overwriting
                                // every column written above, including the constant columns and
                                // any formulas in that row.
                                for (var r = 0; r < iColModel; r++)
                                {
                                    sheetModel.Cells[iOffstate, r].Value = 0;
                                }
                            }

                            if (progress.CheckForCancel()) { throw new OperationCanceledException(); }
                            // Shares sheet, holding header row 0 and one row per utility row.
                            var sheetShares = new SheetView();
                            sheetShares.SheetName = $"DV{v + 1}_Shares"; //$NON-NLS-1$
                            sheetShares.Protect = false;
                            sheetShares.AutoCalculation = false;
                            spread.Sheets.Add(sheetShares);
                            sheetShares.RowCount = iUtilityRows + 1;

                            // FrontPage row index of the exponent input: 1, plus 2 for the
                            // segmentation rows and 1 for the weighting row. Example: with both it
                            // is row 4, so formulas use FrontPage!B5. It must match the front-page
                            // layout.
                            int iExponentRow = 1;
                            if (demographics.IsDemographicDataAvailable)
                            {
                                if (aiSegmentationVariables.Length > 0)
                                {
                                    iExponentRow += 2;
                                }
                                if (iWeightingVariable > 0)
                                {
                                    iExponentRow++;
                                }
                            }
                            var strExponentRow = ToCellRef(iExponentRow, 1);

                            // Logit layout: raw shares in columns A onward and rescaled shares
                            // right after, all on row 2, with no respondent column.
                            if (bLogit)
                            {
                                for (var z = 0; z < iCatCount; z++)
                                {
                                    sheetShares.Cells[0, z].Value = string.Format("Share{0}_raw", z + 1); //$NON-NLS-1$
                                }
                                for (var z = 0; z < iCatCount; z++)
                                {
                                    sheetShares.Cells[0, iCatCount + z].Value = string.Format("Share{0}_rescaled", z + 1); //$NON-NLS-1$
                                }
                                for (var z = 0; z < iCatCount; z++)
                                {
                                    // Raw share = EXP(utility × exponent), where the utility pairs
                                    // row 2 of the utilities with the category's model row across
                                    // the same width. Example: 5 utility columns and z = 0 give
                                    // SUMPRODUCT(DV1_Utilities!A2:E2, DV1_Model!A1:E1).
                                    sheetShares.Cells[1, z].Formula = $"EXP(SUMPRODUCT(DV{v + 1}_Utilities!A2:{ToCellRef(1, iUtilityColumns - 1)},DV{v + 1}_Model!{ToCellRef(z, 0)}:{ToCellRef(z, iUtilityColumns - 1)})*FrontPage!{strExponentRow})";
                                }

                                // if dependent on other variables, rescale it here
                                var bDependentShare = false;
                                string strScaleFactor = string.Empty;
                                // When this variable is conditional on another dependent variable,
                                // rescaled shares are multiplied by the sum of the parent's
                                // rescaled shares for the parent categories listed in the
                                // dependency.
                                if (varinfo.DoesDependencyExist(v))
                                {
                                    int iDepVar = 0;
                                    int[]? iDepCat = null;
                                    varinfo.GetDependency(v, ref iDepVar, ref iDepCat);
                                    if (varinfo.GetVariableType(iDepVar) == MbcVariableType.Dependent)
                                    {
                                        bDependentShare = true;
                                        var strDepSharesSheet = $"DV{iDepVar + 1}_Shares"; //$NON-NLS-1$
                                        SheetView sheetDepShares = spread.Sheets[strDepSharesSheet];
                                        // A parent sheet without "Respondent" in A1 is a logit
                                        // sheet, so its rescaled shares sit in row 2 starting at
                                        // column index count. Otherwise each parent category's
                                        // rescaled column (shifted by 1 for the ID column) is
                                        // averaged over respondents.
                                        if (string.Compare((string)sheetDepShares.Cells[0, 0].Value, "Respondent") != 0)
                                        {
                                            List<string> strSum = new List<string>();
                                            foreach (var i in iDepCat)
                                            {
                                                strSum.Add($"{strDepSharesSheet}!{ToCellRef(1, i + varinfo.GetVariableCategoryCount(iDepVar))}");
                                            }
                                            strScaleFactor = string.Join("+", strSum);
                                        }
                                        else
                                        {
                                            // average of respondents
                                            int iUtilsRows = sheetDepShares.RowCount;
                                            List<string> strSum = new List<string>();
                                            foreach (var i in iDepCat)
                                            {
                                                strSum.Add($"AVERAGE({strDepSharesSheet}!{ToCellRef(1, i + varinfo.GetVariableCategoryCount(iDepVar) + 1)}:{ToCellRef(iUtilsRows - 1, i + varinfo.GetVariableCategoryCount(iDepVar) + 1)})");
                                            }
                                            strScaleFactor = string.Join("+", strSum);
                                        }
                                    }
                                }
                                if (bDependentShare)
                                {
                                    for (var z = 0; z < iCatCount; z++)
                                    {
                                        // Rescaled share = raw / sum of raw, times the scale
                                        // factor. Example: raw values 2 and 6 give 0.25 and 0.75,
                                        // and with a parent sum of 0.4 they give 0.1 and 0.3.
                                        sheetShares.Cells[1, iCatCount + z].Formula = $"{ToCellRef(1, z)}/sum({ToCellRef(1, 0)}:{ToCellRef(1, iCatCount - 1)})*({strScaleFactor})";
                                    }
                                }
                                else
                                {
                                    for (var z = 0; z < iCatCount; z++)
                                    {
                                        sheetShares.Cells[1, iCatCount + z].Formula = $"{ToCellRef(1, z)}/sum({ToCellRef(1, 0)}:{ToCellRef(1, iCatCount - 1)})";
                                    }
                                }
                            }
                            else
                            {                                
                                // Per-respondent layout for n categories: A holds the ID, then
                                // raw, rescaled, weighted and squared-weighted blocks of n columns
                                // each. The last two blocks exist only with segmentation or
                                // weighting. Example: n = 3 gives B–D raw, E–G rescaled, H–J
                                // weighted and K–M squared.
                                sheetShares.Cells[0, 0].Value = "Respondent";
                                for (int z = 0; z < iCatCount; z++)
                                {
                                    sheetShares.Cells[0, z + 1].Value = string.Format("Share{0}_raw", z + 1); //$NON-NLS-1$
                                }
                                for (int z = 0; z < iCatCount; z++)
                                {
                                    sheetShares.Cells[0, iCatCount + z + 1].Value = string.Format("Share{0}_rescaled", z + 1); //$NON-NLS-1$
                                }
                                if (demographics.IsDemographicDataAvailable)
                                {
                                    if ((aiSegmentationVariables.Length > 0) || (iWeightingVariable > 0))
                                    {
                                        for (int z = 0; z < iCatCount; z++)
                                        {
                                            sheetShares.Cells[0, (iCatCount * 2) + z + 1].Value = string.Format("Share{0}_weighted", z + 1); //$NON-NLS-1$
                                        }
                                        for (int z = 0; z < iCatCount; z++)
                                        {
                                            sheetShares.Cells[0, (iCatCount * 3) + z + 1].Value = string.Format("Share{0}_sq_weighted", z + 1); //$NON-NLS-1$
                                        }
                                    }
                                }
                                // Cursor into Segments_Weights. It only moves forward, because
                                // both sheets list respondents in data-file order.
                                int iSegWtsRow = 1;
                                var bDependentShare = false;
                                var strScaleFactor = string.Empty;
                                if (varinfo.DoesDependencyExist(v))
                                {
                                    int iDepVar = 0;
                                    int[]? iDepCat = null;
                                    varinfo.GetDependency(v, ref iDepVar, ref iDepCat);
                                    if (varinfo.GetVariableType(iDepVar) == MbcVariableType.Dependent)
                                    {
                                        bDependentShare = true;
                                        var strDepSharesSheet = $"DV{iDepVar + 1}_Shares"; //$NON-NLS-1$
                                        var sheetDepShares = spread.Sheets[strDepSharesSheet];
                                        // A logit parent gives fixed cell references, the same for
                                        // every respondent. A per-respondent parent gives a
                                        // VLOOKUP by this respondent's ID. The doubled braces
                                        // leave a literal {0} in the text, which string.Format
                                        // later fills with the row number.
                                        if (string.Compare((string)sheetDepShares.Cells[0, 0].Value, "Respondent") != 0)
                                        {
                                            List<string> strSum = new List<string>();
                                            foreach (var i in iDepCat)
                                            {
                                                strSum.Add($"{strDepSharesSheet}!{ToCellRef(1, i + varinfo.GetVariableCategoryCount(iDepVar))}");
                                            }
                                            strScaleFactor = string.Join("+", strSum);
                                        }
                                        else
                                        {
                                            var iUtilsRows = sheetDepShares.RowCount;
                                            // The lookup range runs from A2 through the parent's
                                            // last rescaled column. Column index i + count + 2 in
                                            // VLOOKUP is one-based and skips the ID column.
                                            var strRange = $"{strDepSharesSheet}!{ToCellRef(1, 0)}:{ToCellRef(iUtilsRows - 1, varinfo.GetVariableCategoryCount(iDepVar) * 2)}";
                                            List<string> strSum = new List<string>();
                                            foreach (var i in iDepCat)
                                            {
                                                // Example: parent with 3 categories and i = 0 gives
                                                // VLOOKUP(A{0},DV1_Shares!A2:G101,5,FALSE), which is
                                                // column E, the first rescaled share.
                                                strSum.Add($"VLOOKUP(A{{0}},{strRange},{i + varinfo.GetVariableCategoryCount(iDepVar) + 2},FALSE)");
                                            }
                                            strScaleFactor = string.Join("+", strSum);
                                        }
                                    }
                                }
                                for (int r = 0; r < iUtilityRows; r++)
                                {
                                    // Copies the respondent ID from the utilities sheet. VLOOKUP
                                    // scaling and the segment-weight matching both use this cell.
                                    sheetShares.Cells[r + 1, 0].Value = sheetUtils.Cells[r + 1, 0].Value;
                                    for (int z = 0; z < iCatCount; z++)
                                    {
                                        // Utilities are read from column C through column
                                        // iUtilityColumns + 1, the same width as model columns A
                                        // through iUtilityColumns − 1. Example: 5 utilities give
                                        // C..G against A..E.
                                        sheetShares.Cells[r + 1, z + 1].Formula = $"EXP(SUMPRODUCT(DV{v + 1}_Utilities!{ToCellRef(r + 1, 2)}:{ToCellRef(r + 1, iUtilityColumns + 1)},DV{v + 1}_Model!{ToCellRef(z, 0)}:{ToCellRef(z, iUtilityColumns - 1)})*FrontPage!{strExponentRow})";
                                    }
                                    if (bDependentShare)
                                    {
                                        // Fills {0} with r + 2, the one-based sheet row of this
                                        // respondent. A scale factor without a placeholder comes
                                        // back unchanged.
                                        string str = string.Format(strScaleFactor, r + 2);
                                        for (int z = 0; z < iCatCount; z++)
                                        {                                            
                                            sheetShares.Cells[r + 1, iCatCount + z + 1].Formula = $"{ToCellRef(r + 1, z + 1)}/sum({ToCellRef(r + 1, 1)}:{ToCellRef(r + 1, iCatCount)})*({str})";
                                        }
                                    }
                                    else
                                    {
                                        for (var z = 0; z < iCatCount; z++)
                                        {
                                            sheetShares.Cells[r + 1, iCatCount + z + 1].Formula = $"{ToCellRef(r + 1, z + 1)}/sum({ToCellRef(r + 1, 1)}:{ToCellRef(r + 1, iCatCount)})";
                                        }
                                    }
                                    if (demographics.IsDemographicDataAvailable)
                                    {                                        
                                        if ((aiSegmentationVariables.Length > 0) || (iWeightingVariable > 0))
                                        {
                                            // Moves to the Segments_Weights row with the same ID.
                                            // Column E of that row supplies this respondent's
                                            // inclusion-times-weight factor.
                                            while (string.Compare((string)sheetShares.Cells[r + 1, 0].Value, (string)spread.Sheets["Segments_Weights"].Cells[iSegWtsRow, 0].Value) != 0)
                                            {
                                                ++iSegWtsRow;
                                            }
                                            for (var z = 0; z < iCatCount; z++)
                                            {
                                                // Weighted share = rescaled share × E. The cell is
                                                // left as an empty string when the rescaled shares
                                                // sum to zero (e.g. a zero scale factor), so it does
                                                // not enter later SUMs.
                                                sheetShares.Cells[r + 1, iCatCount * 2 + z + 1].Formula = $"IF(SUM({ToCellRef(r + 1, iCatCount + 1)}:{ToCellRef(r + 1, iCatCount * 2)})>0,{ToCellRef(r + 1, iCatCount + z + 1)}*Segments_Weights!E{iSegWtsRow + 1},\"\")";
                                            }
                                            for (var z = 0; z < iCatCount; z++)
                                            {
                                                // Squared rescaled share × E. The front page uses it
                                                // to get the weighted variance behind the standard
                                                // error.
                                                sheetShares.Cells[r + 1, iCatCount * 3 + z + 1].Formula = $"IF(SUM({ToCellRef(r + 1, iCatCount + 1)}:{ToCellRef(r + 1, iCatCount * 2)})>0,{ToCellRef(r + 1, iCatCount + z + 1)}^2*Segments_Weights!E{iSegWtsRow + 1},\"\")";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Final phase: fill the template's FrontPage with option inputs, scenario
                    // inputs and result formulas.
                    progress.EnableVisualProgress(false);
                    progress.SetPosition(0, "Creating front page and updating cell references, please wait...");
                    var sheetFront = spread.Sheets["FrontPage"]; //$NON-NLS-1$
                    sheetFront.Cells[0, 0].Value = "Simulation Options:";
                    sheetFront.Cells[0, 0].Font = new Font(spread.Font, FontStyle.Bold | FontStyle.Italic);
                    // Option rows are written in a fixed order: segmentation variable (B2),
                    // segment (B3), weighting switch, then exponent. Segments_Weights and the
                    // share formulas hard-code these positions through iRowsOffset, the
                    // weighting-cell choice and iExponentRow.
                    int iRowFrontPage = 1;
                    if (demographics.IsDemographicDataAvailable)
                    {
                        if (aiSegmentationVariables.Length > 0)
                        {
                            sheetFront.Cells[iRowFrontPage, 0].Value = "Segmentation Variable (enter # or 0='none'):";
                            sheetFront.Cells[iRowFrontPage, 1].Value = 0;
                            iRowFrontPage++;
                            sheetFront.Cells[iRowFrontPage, 0].Value = "Segment to Include (enter #):";
                            sheetFront.Cells[iRowFrontPage, 1].Value = 0;
                            iRowFrontPage++;
                        }
                        if (iWeightingVariable > 0)
                        {
                            sheetFront.Cells[iRowFrontPage, 0].Value = "Weighting (enter 'on' or 'off'):";
                            sheetFront.Cells[iRowFrontPage, 1].Value = "off";
                            iRowFrontPage++;
                        }
                    }
                    // The exponent starts at 1, leaving the utilities unscaled.
                    sheetFront.Cells[iRowFrontPage, 0].Value = "Exponent (Scale Factor):";
                    sheetFront.Cells[iRowFrontPage, 1].Value = 1;
                    sheetFront.SetOutlineBorder(new CellRange(1, 1, iRowFrontPage, 1), new LineBorder(Color.Black, 1, true, true, true, true));

                    sheetFront.Cells[iRowFrontPage + 2, 0].Value = "Specify Menu Scenario Here:";
                    sheetFront.Cells[iRowFrontPage + 2, 0].Font = new Font(spread.Font, FontStyle.Bold | FontStyle.Italic);
                    // Maps each independent variable to its FrontPage input row, in the same order
                    // as the Codes rows, so Codes column B can point here through iRowsOffset.
                    var dicIVRow = new Dictionary<int, int>();
                    int iIVRowFrontPage = 0;
                    int iRowDepVarFrontPage = iRowFrontPage + 3;
                    for (var v = 0; v < varinfo.VariableCount; v++)
                    {
                        if (varinfo.GetVariableType(v) == MbcVariableType.Independent)
                        {
                            sheetFront.Cells[iRowDepVarFrontPage, 0].Value = varinfo.GetVariableLabel(v);
                            // A discrete variable starts at its first category's value, and a
                            // continuous one starts at 1.
                            sheetFront.Cells[iRowDepVarFrontPage, 1].Value = varinfo.GetVariableCategoryValue(v, 0);
                            dicIVRow[v] = iRowDepVarFrontPage;
                            iRowDepVarFrontPage++;
                        }
                        else if (varinfo.GetVariableType(v) == MbcVariableType.IndependentContinuous)
                        {
                            sheetFront.Cells[iRowDepVarFrontPage, 0].Value = varinfo.GetVariableLabel(v);
                            sheetFront.Cells[iRowDepVarFrontPage, 1].Value = 1;
                            dicIVRow[v] = iRowDepVarFrontPage;
                            iRowDepVarFrontPage++;
                        }
                    }
                    sheetFront.SetOutlineBorder(new CellRange(dicIVRow.Values.Min(), 1, dicIVRow.Values.Count, 1), new LineBorder(Color.Black, 1, true, true, true, true));
                    // Results start in column D, two rows below the exponent row, beside the
                    // scenario inputs.
                    iRowFrontPage += 2;

                    var strRespondentCount = string.Empty;
                    var strSumOfWeights = string.Empty;

                    sheetFront.Cells[iRowFrontPage, 3].Value = "Results Shown Here:";
                    sheetFront.Cells[iRowFrontPage, 3].Font = new Font(spread.Font, FontStyle.Bold | FontStyle.Italic);
                    if (demographics.IsDemographicDataAvailable)
                    {
                        if ((aiSegmentationVariables.Length > 0) || (iWeightingVariable > 0))
                        {
                            iRowFrontPage += 1;
                            sheetFront.Cells[iRowFrontPage, 3].Value = "Respondents Included:";
                            // The cell references are kept so the weighted share and
                            // standard-error formulas can divide by the included count and the sum
                            // of weights.
                            sheetFront.Cells[iRowFrontPage, 4].Formula = "Segments_Weights!I1";
                            strRespondentCount = ToCellRef(iRowFrontPage, 4);
                            iRowFrontPage += 1;
                            sheetFront.Cells[iRowFrontPage, 3].Value = "Sum of respondent weights:";
                            sheetFront.Cells[iRowFrontPage, 4].Formula = "Segments_Weights!G1";
                            strSumOfWeights = ToCellRef(iRowFrontPage, 4);
                        }
                    }

                    iRowFrontPage++;
                    sheetFront.Cells[iRowFrontPage, 3].Value = "Dependent Variable";
                    sheetFront.Cells[iRowFrontPage, 4].Value = "Category";
                    sheetFront.Cells[iRowFrontPage, 5].Value = "Share";
                    sheetFront.Cells[iRowFrontPage, 6].Value = "Std Error";
                    
                    // Dependent variables whose dependency chain ends at a discrete independent
                    // variable, mapped to that variable.
                    var dicIVConditional = ComputeIndependentConditionals(varinfo);

                    progress.EnableVisualProgress(true);
                    progress.SetParameters(0, dicUtilRuns.Keys.Count, 1);
                    // Result rows follow the dictionary's key order, not the calculation order
                    // used to build the sheets.
                    foreach (var v in dicUtilRuns.Keys)
                    {
                        progress.IncrementPosition(string.Format("Adding front page results for for {0}...", varinfo.GetVariableLabel(v)));
                        if (!string.IsNullOrEmpty(dicUtilRuns[v]))
                        {
                            var sheetShares = spread.Sheets[$"DV{v + 1}_Shares"]; //$NON-NLS-1$
                            // True exactly when the shares sheet uses the single-row logit layout,
                            // because per-respondent sheets put "Respondent" in A1.
                            var bDependentShare = string.Compare((string)sheetShares.Cells[0, 0].Value, "Respondent") != 0;
                            var strPreIV = string.Empty;
                            var strPostIV = string.Empty;
                            if (dicIVConditional.ContainsKey(v))
                            {
                                // Wraps each result in a category test. Example: categories with
                                // values 1 and 2 and the controlling input at B6 give
                                // IF(IsOneOf(B6,1,2),<result>,"N/A").
                                var iIV = dicIVConditional[v];
                                var categories = GetIndependentConditionalCategories(varinfo, v).ToArray();
                                var strValues = string.Join(",", categories.Select(c => varinfo.GetVariableCategoryValue(iIV, c)));
                                strPreIV = $"IF(IsOneOf({ToCellRef(dicIVRow[iIV], 1)},{strValues}),";
                                strPostIV = ",\"N/A\")";
                            }
                            var iCatCount = varinfo.GetVariableCategoryCount(v);
                            // Outlines the label and category columns for this variable's block of
                            // rows.
                            sheetFront.SetOutlineBorder(new CellRange(iRowFrontPage + 1, 3, iCatCount, 4), new LineBorder(Color.Black, 1, true, true, true, true));
                            for (var c = 0; c < iCatCount; c++)
                            {
                                iRowFrontPage++;
                                sheetFront.Cells[iRowFrontPage, 3].Value = varinfo.GetVariableLabel(v);
                                sheetFront.Cells[iRowFrontPage, 4].Value = varinfo.GetVariableCategoryLabel(v, c);
                                if (bDependentShare)
                                {
                                    // Logit share is the rescaled cell on row 2. No standard error
                                    // is available from a single row.
                                    sheetFront.Cells[iRowFrontPage, 5].Formula = strPreIV + $"DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c)}" + strPostIV;
                                    sheetFront.Cells[iRowFrontPage, 6].Value = "N/A";
                                }
                                else
                                {
                                    if (demographics.IsDemographicDataAvailable)
                                    {
                                        if ((aiSegmentationVariables.Length > 0) || (iWeightingVariable > 0))
                                        {
                                            // Weighted share = Σ weighted share / Σ weights. The
                                            // standard error is √((Σ squared weighted / W −
                                            // share²) / N), where N is the number of included
                                            // respondents. Example: W = 50, Σ = 20 and Σsq = 10
                                            // give share 0.4 and √((0.2 − 0.16)/N).
                                            sheetFront.Cells[iRowFrontPage, 5].Formula = strPreIV + $"SUM(DV{v + 1}_Shares!{ToCellRef(1, iCatCount * 2 + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount * 2 + c + 1)})/{strSumOfWeights}" + strPostIV;
                                            sheetFront.Cells[iRowFrontPage, 6].Formula = strPreIV + $"SQRT((SUM(DV{v + 1}_Shares!{ToCellRef(1, iCatCount * 3 + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount * 3 + c + 1)})/{strSumOfWeights}-(SUM(DV{v + 1}_Shares!{ToCellRef(1, iCatCount * 2 + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount * 2 + c + 1)})/{strSumOfWeights})^2)/{strRespondentCount})" + strPostIV;
                                            continue;
                                        }
                                    }
                                    // Unweighted results average the rescaled column. The standard
                                    // error is √((SUMSQ/n − mean²)/n), where n counts the numeric
                                    // cells in that column.
                                    sheetFront.Cells[iRowFrontPage, 5].Formula = strPreIV + $"AVERAGE(DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount + c + 1)})" + strPostIV;
                                    sheetFront.Cells[iRowFrontPage, 6].Formula = strPreIV + $"SQRT((SUMSQ(DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount + c + 1)})/COUNT(DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount + c + 1)})-(SUM(DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount + c + 1)})/COUNT(DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount + c + 1)}))^2)/COUNT(DV{v + 1}_Shares!{ToCellRef(1, iCatCount + c + 1)}:{ToCellRef(sheetShares.RowCount - 1, iCatCount + c + 1)}))" + strPostIV;
                                }
                            }
                        }
                    }

                    // Sheet size covers the longer of the input and result blocks, plus two rows.
                    sheetFront.RowCount = Math.Max(dicIVRow.Values.Max(), iRowFrontPage) + 2;
                    sheetFront.Columns[0].Width = sheetFront.Columns[0].GetPreferredWidth();
                    sheetFront.Columns[3].Width = sheetFront.Columns[3].GetPreferredWidth();
                    sheetFront.Columns[4].Width = sheetFront.Columns[4].GetPreferredWidth();
                    spread.AllowCellOverflow = true;
                    progress.SetParameters(0, 1, 1);
                    progress.SetPosition(1, "Saving Workbook...");
                    // Saves in OOXML format and asks Excel not to recalculate formulas when the
                    // file is opened.
                    spread.SaveExcel(dlgSave.FileName, ExcelSaveFlags.NoAutoRecalcFormulaOnOpen | ExcelSaveFlags.UseOOXMLFormat);
                    // The open prompt appears only if the file really exists after saving.
                    if (File.Exists(dlgSave.FileName) && MessageBox.Show(wnd, "The file saved successfully.  Would you like to open it?", "Export successful", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Process.Start(dlgSave.FileName);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancelling from the progress meter ends the export without any message.
                return;
            }
            catch (Exception ex)
            {
                // Only the exception message is shown. For wrapped failures such as the mean-betas
                // read, the inner cause does not appear.
                MessageBox.Show("The following error occurred:\n\n" + ex.Message, "Excel Simulator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            finally
            {
                // Runs on success, cancel and error alike.
                progress.SetPosition(1, "Finished");
                progress.End();
            }
        }

        /// <summary>
        /// Converts zero-based row and column indices to an A1 reference. Example: (0, 0) gives
        /// "A1" and (1, 4) gives "E2".
        /// </summary>
        private static string ToCellRef(int row, int col)
        {
            return $"{GetExcelColumnName(col + 1)}{row + 1}";
        }

        /// <summary>
        /// Converts a one-based column number to letters in base 26 with no zero digit. Example: 28
        /// gives remainder 1 → "B", then (28 − 1) / 26 = 1 gives "A", so "AB". An input of 0 or
        /// less returns an empty string.
        /// </summary>
        private static string GetExcelColumnName(int col)
        {
            int iColNum = col;
            string strColName = string.Empty;
            while (iColNum > 0)
            {
                int iRem = (iColNum - 1) % 26;
                strColName = Convert.ToChar(65 + iRem).ToString() + strColName;
                iColNum = (iColNum - iRem) / 26;
            }
            return strColName;
        }

        /// <summary>
        /// Repeats the archive checks, then deserializes the model XML stored under the manager's
        /// default settings file name.
        /// </summary>
        private static IModel ReadModel(IUtilityManager utilinfo, string strArchive)
        {
            if (!utilinfo.DoesArchiveExist(strArchive))
            {
                throw new Exception(string.Format("The utility run {0} does not exist.", strArchive));
            }
            if (utilinfo.GetArchiveInfo(strArchive) == null)
            {
                throw new Exception("The utility run does not contain type information.");
            }
            // write them out
            using (var archive = utilinfo.OpenArchive(strArchive))
            {
                var strModel = archive.ExtractFile(utilinfo.DefaultSettingsFile);
                return BRASATEC.Data.XmlSerializers.Core.XmlSerializer<Desktop.Data.Mbc.Models.Model>.ReadFromString(strModel, "");
            }
        }

        // determine, for each dependent variable without an independent dependency, what is the independent variable
        // on which it depends indirectly
        private static Dictionary<int, int> ComputeIndependentConditionals(IVariableInfo varinfo)
        {
            // Follows each dependent variable's dependency links to the end of the chain. The
            // variable is recorded only when the chain ends at a discrete independent variable.
            // Example: DV3 → DV2 → IV1 maps DV3 to IV1.
            var dic = new Dictionary<int, int>();
            foreach (var dv in varinfo.DependentVariables)
            {
                if (varinfo.DoesDependencyExist(dv))
                {
                    var iDep = varinfo.GetDependencyVariable(dv);
                    while (varinfo.DoesDependencyExist(iDep))
                    {
                        iDep = varinfo.GetDependencyVariable(iDep);
                    }
                    if (varinfo.GetVariableType(iDep) == MbcVariableType.Independent)
                    {
                        dic[dv] = iDep;
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Returns the categories of the last link in the chain, i.e. the independent variable's
        /// categories that switch the chain on. Example: DV3 depends on DV2 category {0} and DV2
        /// depends on IV1 categories {1,2}, so the result is {1,2}.
        /// </summary>
        private static IEnumerable<int> GetIndependentConditionalCategories(IVariableInfo varinfo, int dv)
        {
            if (varinfo.DoesDependencyExist(dv))
            {
                var iDep = varinfo.GetDependencyVariable(dv);
                var aiCat = varinfo.GetDependencyCategories(dv);
                while (varinfo.DoesDependencyExist(iDep))
                {
                    aiCat = varinfo.GetDependencyCategories(iDep);
                    iDep = varinfo.GetDependencyVariable(iDep);
                }
                if (varinfo.GetVariableType(iDep) == MbcVariableType.Independent)
                {
                    return aiCat;
                }
            }
            // Reached when there is no dependency at all or the chain ends elsewhere. Callers only
            // pass variables found by ComputeIndependentConditionals, so they never hit it.
            throw new Exception("There is no dependency on an independent variable in this dependent variables chain.");
        }

        /// <summary>
        /// Orders dependent variables in layers. First come those with no dependency, then those
        /// conditional directly on a discrete independent variable, then repeatedly those whose
        /// parent is already placed. It throws if a parent is not among the available variables, or
        /// if a pass places nothing, which means a cycle.
        /// </summary>
        private static IEnumerable<int> ComputeModelCalculationOrder(IVariableInfo varinfo, IEnumerable<int> colAvailableVariables)
        {
            var colDepVars = colAvailableVariables.ToList();
            var lstVariablesWithDependencies = colDepVars.Where(v => varinfo.DoesDependencyExist(v)).ToList();
            var lstToCalculate = new List<int>();
            lstToCalculate.AddRange(colDepVars.Where(v => !lstVariablesWithDependencies.Contains(v)));
            var lstToAdd = new List<int>();
            foreach (var v in lstVariablesWithDependencies)
            {
                int iVar = 0;
                int[]? iCat = null;
                varinfo.GetDependency(v, ref iVar, ref iCat);
                if (varinfo.GetVariableType(iVar) == MbcVariableType.Independent)
                {
                    lstToAdd.Add(v);
                }
            }
            lstToCalculate.AddRange(lstToAdd);
            lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));
            while (lstVariablesWithDependencies.Count > 0)
            {
                lstToAdd.Clear();
                foreach (var v in lstVariablesWithDependencies)
                {
                    int iVar = 0;
                    int[]? iCat = null;
                    varinfo.GetDependency(v, ref iVar, ref iCat);
                    // A parent that is neither a discrete independent variable nor among the
                    // available variables, for example a continuous independent one, ends up here
                    // and stops the export.
                    if (!colDepVars.Contains(iVar))
                    {
                        throw new Exception(string.Format("A dependent variable included in the simulation is conditional on a dependent variable not included in the simulation.", v, iVar));
                    }
                    if (lstToCalculate.Contains(iVar))
                    {
                        lstToAdd.Add(v);
                    }
                }
                if (lstToAdd.Count == 0)
                {
                    throw new Exception("There is a cycle in the conditional variables.");
                }
                lstToCalculate.AddRange(lstToAdd);
                lstVariablesWithDependencies.RemoveAll(v => lstToAdd.Contains(v));
            }
            return lstToCalculate;
        }
    }
}
