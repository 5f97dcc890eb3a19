/*
 * Tallies how often dependent-variable categories are chosen across respondents' choice tasks and
 * writes the results to a report grid. Run reads each respondent from the data file and drops
 * those the demographic filter rejects. It weights the rest, and for every included task adds the
 * weight to three sorted dictionaries: single (variable, category) choices, pairs of dependent
 * variables, and, with more than two dependent variables, the whole combination of chosen
 * categories. Keys are VarCatPair arrays compared by content through CompareVarCatPairArray, so a
 * freshly built array finds an existing entry. Cancelling through the progress meter ends Run
 * quietly, while other exceptions propagate after the grid is finished and progress is ended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;

using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.Data.RespondentWeightInfo;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.Licensing.LicenseManager;
using BRASATEC.Desktop.Legacy.Progress;
using BRASATEC.Shared.ReportGrid.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Analysis.Mbc.Counts
{
    /// <summary>
    /// Holds no state; all work happens in the static Run, and the nested types exist only to build
    /// and order dictionary keys.
    /// </summary>
    public class MostFreqCombo
    {
        /// <summary>
        /// Key element pairing a variable index with a category value as read from the task data;
        /// the report subtracts 1 from Category to get the zero-based index that varinfo expects.
        /// </summary>
        private class VarCatPair
        {
            public int Variable { get; set; }
            public int Category { get; set; }

            public VarCatPair( int v, int c ) { Variable = v; Category = c; }
            /// <summary>
            /// Rounds the double to the nearest integer, with midpoints going to the even
            /// neighbour, so a stored 3.0 becomes 3 and 2.6 becomes 3.
            /// </summary>
            public VarCatPair( int v, double c ) { Variable = v; Category = Convert.ToInt32( c ); }
        }

        /// <summary>
        /// Orders pairs by Variable, then by Category, and orders arrays by length first (shorter
        /// sorts lower), then element by element. Returning 0 only for equal content lets
        /// SortedDictionary treat separately built arrays with the same pairs as one key. It also
        /// makes one-way entries iterate grouped by variable, in ascending category order.
        /// </summary>
        private class CompareVarCatPairArray : IComparer<VarCatPair>, IComparer<VarCatPair[]>
        {
            public int Compare( VarCatPair x, VarCatPair y )
            {
                if ( x.Variable < y.Variable ) return -1;
                if ( x.Variable > y.Variable ) return +1;
                if ( x.Category < y.Category ) return -1;
                if ( x.Category > y.Category ) return +1;
                return 0;
            }
            /// <summary>
            /// Example: a one-element key always sorts before any two-element key, and
            /// [(2,1),(5,3)] sorts before [(2,1),(5,4)] because the second pair has the lower
            /// category.
            /// </summary>
            public int Compare( VarCatPair[] x, VarCatPair[] y )
            {
                if ( x.Length < y.Length ) return -1;
                if ( y.Length < x.Length ) return  1;
                for ( int i = 0; i < x.Length; i++ )
                {
                    int nCompare = Compare( x[i], y[i] );
                    if ( nCompare != 0 ) return nCompare;
                }
                return 0;
            }
        }

        // Loops data accumulating probabilities of occurance.
        //
        public static void Run(ILicenseManager licenseManager, IData data, IDemographicData demographics, IVariableInfo varinfo, ITaskListInfo tasklist,
            IRespondentFilterInfo respfilter, IRespondentWeightInfo respweights, int iTopNResults, IReportGrid reportgrid, int precision, IApplicationSettings appsettings, IProgressMeter progress)
        {
            // Set just before BeginWriting, so the finally block calls FinishedWriting only once
            // writing has started, including when a later step throws or is cancelled.
            bool bWroteReportGrid = false;

            try
            {
                progress.EnableCancel( true );
                // The reading phase shows a message per respondent without a visual bar; the bar
                // is turned on later, when each report section knows its item count.
                progress.EnableVisualProgress( false );
                progress.Begin();

                int numVars = varinfo.VariableCount;
                // Dependent variable indices in a fixed order. The pair loops and the two-way
                // report both walk this order, so a pair key's first element is always the earlier
                // variable in this list, which the report lookup relies on.
                List<int> lstDependentIndex = varinfo.DependentVariables.ToList();
                List<int>  lstCategoryCount = varinfo.DependentVariables.Select( v => varinfo.GetVariableCategoryCount( v ) ).ToList();
                int numDependentVars = lstDependentIndex.Count;

                // Summed weights keyed by one pair, by two pairs, and by a variable-length
                // combination respectively; with unit weights they are plain counts.
                var dictOneWayToC = new SortedDictionary<VarCatPair[], double>( new CompareVarCatPairArray() );
                var dictTwoWayToC = new SortedDictionary<VarCatPair[], double>( new CompareVarCatPairArray() );
                var dictComboToC = new SortedDictionary<VarCatPair[], double>( new CompareVarCatPairArray() );

                // Unweighted and weighted totals of included respondents and included tasks; the
                // weighted task total is the denominator of every probability in the report.
                int nCountRespondents = 0;
                double dbWeightRespondents = 0.0;

                int nCountRespondentChoiceTasks = 0;
                double dbWeightRespondentChoiceTasks = 0.0;

                // The using block disposes the data file once reading ends, before the report is
                // written, and also when reading throws.
                using ( IDataFile file = data.OpenDataFile() )
                {
                    if ( demographics.IsDemographicDataAvailable )
                    {
                        // The demographic file is loaded here, before any GetRespondent lookup in
                        // the loop below.
                        demographics.ReadDemographicFile( CancellationToken.None );

                        // Ensure that the respondent filter does not reference any out-of-bounds demographic variables.
                        if ( respfilter != null && respfilter.Enabled && respfilter.FilterVariables.Where( f => f > demographics.DemographicLabels.Count() ).Count() > 0 )
                            throw new Exception( "A respondent filter is defined for a demographic variable that does not exist in the file." );
                    }

                    Respondent respondent = new Respondent();

                    // The limit is read once, and the loop stops as soon as the included count
                    // reaches it, so with a limit of N at most N respondents are tallied.
                    int nLicenseLimit = licenseManager.GetLicenseLimit( ProductCode.MBC, LicenseComponent.Respondents );

                    while ( file.ReadNextRespondent( out respondent ) )
                    {
                        // Respondents default to weight 1.0; filtering and weighting are applied
                        // only when demographic data is available.
                        double weight = 1.0;

                        if ( demographics.IsDemographicDataAvailable )
                        {
                            double[] values; 
                            // A respondent missing from the demographics file stops the whole run
                            // rather than being skipped.
                            if ( !demographics.GetRespondent( respondent.RespondentID, out values ) )
                                throw new Exception( string.Format( "A respondent ({0}) could not be located in the demographics file.", respondent.RespondentID ) );

                            // A null filter includes everyone; rejected respondents are skipped
                            // before they are counted or shown in progress.
                            if ( respfilter != null && !respfilter.IsQualified( values ) )
                                continue;

                            weight = respweights.GetRespondentWeight( values );
                        }

                        nCountRespondents++;
                        dbWeightRespondents += weight;

                        progress.IncrementPosition( string.Format( "Reading respondent {0}...", respondent.RespondentID ) );

                        // The task's position within the respondent's tasks is the number passed
                        // to the task list, so inclusion is decided by index.
                        for ( int task = 0; task < respondent.Tasks.Length; task++ )
                        {
                            if ( !tasklist.GetIncludeTask( task ) ) continue;

                            // Every included task must carry a value for every project variable,
                            // because dependent indices are used directly as positions in this
                            // array.
                            if ( respondent.Tasks[task].Variables.Length != numVars )
                                throw new Exception( "The data file has a different number of variables than the project has defined." );

                            nCountRespondentChoiceTasks++;
                            dbWeightRespondentChoiceTasks += weight;

                            // One-way tally: values equal to double.Epsilon are skipped, and each
                            // remaining dependent value adds the respondent's weight to its
                            // (variable, category) key.
                            foreach ( int dependentVariable in lstDependentIndex )
                                if ( respondent.Tasks[task].Variables[dependentVariable] != double.Epsilon )
                                {
                                    VarCatPair[] key_v_c = new VarCatPair[] { new VarCatPair( dependentVariable, respondent.Tasks[task].Variables[dependentVariable] ) };
                                    if ( dictOneWayToC.ContainsKey( key_v_c ) ) dictOneWayToC[key_v_c] += weight;
                                    else dictOneWayToC[key_v_c] = weight;
                                }

                            // Two-way tally over every unordered pair of dependent variables where
                            // both values are present. With 3 dependent variables this visits list
                            // positions (0,1), (0,2) and (1,2).
                            if ( numDependentVars >= 2 )
                            {
                                for ( int ci = 0; ci < numDependentVars - 1; ci++ )
                                {
                                    if ( respondent.Tasks[task].Variables[lstDependentIndex[ci]] != double.Epsilon )
                                    {
                                        for ( int cj = ci + 1; cj < numDependentVars; cj++ )
                                        {
                                            if ( respondent.Tasks[task].Variables[lstDependentIndex[cj]] != double.Epsilon )
                                            {
                                                VarCatPair[] key_vi_ci_vj_cj = new VarCatPair[]
                                                    {   new VarCatPair( lstDependentIndex[ci], respondent.Tasks[task].Variables[lstDependentIndex[ci]] ),
                                                        new VarCatPair( lstDependentIndex[cj], respondent.Tasks[task].Variables[lstDependentIndex[cj]] ) };
                                                if ( dictTwoWayToC.ContainsKey( key_vi_ci_vj_cj ) ) dictTwoWayToC[key_vi_ci_vj_cj] += weight;
                                                else dictTwoWayToC[key_vi_ci_vj_cj] = weight;
                                            }
                                        }
                                    }
                                }
                            }

                            // Combination tally, only with three or more dependent variables.
                            if ( numDependentVars > 2 )
                            {
                                var lstKey = new List<VarCatPair>();
                                var lstIsOffstate = new List<bool>();
                                foreach ( int dependentVariable in  lstDependentIndex  )
                                    if ( respondent.Tasks[task].Variables[dependentVariable] != double.Epsilon )
                                    {
                                        lstKey.Add( new VarCatPair( dependentVariable, respondent.Tasks[task].Variables[dependentVariable] ) );
                                        // Subtracting 0.9 before rounding turns the stored value
                                        // into a zero-based index: for example, 3.0 - 0.9 = 2.1
                                        // rounds to 2. The pair is marked off-state when that
                                        // index equals what GetVariableCategoryOffstate returns
                                        // for the variable.
                                        lstIsOffstate.Add( Convert.ToInt32( respondent.Tasks[task].Variables[dependentVariable]-0.9 ) == varinfo.GetVariableCategoryOffstate( dependentVariable ) );
                                    }

                                // unless all of the attributes are off, keep only those that are on
                                if ( lstIsOffstate.All( b => b ) == false )
                                    lstKey = lstKey.Where( ( o, i ) => !lstIsOffstate[i] ).ToList();

                                {
                                    // Example: values for three dependent variables where only the
                                    // middle one is at its off-state give a two-pair key made of
                                    // the first and the third. All on an empty list is true, so a
                                    // task with no present dependent values adds an empty key.
                                    var key_combination = lstKey.ToArray();
                                    if ( dictComboToC.ContainsKey( key_combination ) ) dictComboToC[key_combination] += weight;
                                    else dictComboToC[key_combination] = weight;
                                }
                            }
                        }

                        // Cancellation is checked once per respondent, after all its tasks are
                        // tallied; the exception is caught below and ends Run without an error.
                        if ( progress.CheckForCancel() ) throw new OperationCanceledException();

                        // Check to see if the limit has been reached.  This is only applicable when not
                        // unlimited.
                        if ( nCountRespondents >= nLicenseLimit ) break;
                    }
                }

                // Both checks also guard the averages below, which use these counts as
                // denominators.
                if ( nCountRespondents == 0 )
                    throw new Exception( "There were no included respondents.  Please check the respondent filter and the data file." );

                if ( nCountRespondentChoiceTasks == 0 )
                    throw new Exception( "There were no tasks for any respondent.  Please check the task filter and the data file." );

                bWroteReportGrid = true;
                // BeginWriting opens the first tab; AddTab later adds a second tab for
                // combinations.
                reportgrid.BeginWriting( true, "1-Way & 2-Way Combinations" );
                reportgrid.Write( "Menu Combinations Counts Report", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Normal, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                reportgrid.LineFeed( 2 );

                reportgrid.Write( "Respondents Included", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.Write( nCountRespondents, ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );
                reportgrid.Write( "Total Number of Choice Tasks", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.Write( nCountRespondentChoiceTasks, ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );
                reportgrid.Write( "Average Number of Choice Tasks per Respondent", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                // Unweighted average tasks per respondent: for example, 120 included tasks over 10
                // respondents gives 12.
                double dbPortionSet = (double)nCountRespondentChoiceTasks / (double)nCountRespondents;
                reportgrid.Write( dbPortionSet, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );
                reportgrid.Write( "Total Number of Choice Tasks (weighted)", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.Write( dbWeightRespondentChoiceTasks, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );
                reportgrid.Write( "Average Number of Choice Tasks (weighted)", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                // Weighted average, summed task weight divided by summed respondent weight; with
                // all weights at 1.0 it equals the unweighted value.
                dbPortionSet = dbWeightRespondentChoiceTasks / dbWeightRespondents;
                reportgrid.Write( dbPortionSet, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );

                reportgrid.Write( "Tasks Included", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                // Builds a one-based list of included task numbers. For example, with four tasks
                // where the second and fourth are excluded, the builder holds ", 1, 3", and the
                // cell shows "1, 3". If every task is included, the cell reads All instead.
                bool allIncluded = true;
                var sb = new StringBuilder();
                for ( int i = 0; i < tasklist.GetTaskCount(); i++ )
                    if ( tasklist.GetIncludeTask( i ) )
                            sb.AppendFormat(", {0}", i + 1);
                    else allIncluded = false;
                sb.Remove( 0, 2 );
                // Trim the leading ", " off the string.
                if ( !allIncluded )
                    reportgrid.Write( sb.ToString(), ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                else
                    reportgrid.Write( "All", ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );

                reportgrid.Write( "Respondents Weighted by", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                string label = "None";
                // WeightingVariable 0 means no weighting. Any other value is treated as one-based,
                // so it is reduced by 1 to index the demographic labels.
                int weightvar = respweights.WeightingVariable;
                if ( weightvar != 0 ) label = demographics.GetDemographicLabel( weightvar - 1 );
                reportgrid.Write( label, ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );

                reportgrid.Write( "Number of Results to Display", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.Write( iTopNResults, ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );

                reportgrid.Write( "Weighted Respondents", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                reportgrid.Write( dbWeightRespondents, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );

                reportgrid.LineFeed( 2 );

                // 1-way probabilities //

                reportgrid.Write( "One-Way Probabilities of Choice", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                reportgrid.LineFeed( 1 );
                reportgrid.Write( "Dependent Variable", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.TopBorder, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                reportgrid.Write( "Category", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.TopBorder, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                reportgrid.Write( "Probability", ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.TopBorder, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                // Tracks the previous row's variable so its label is written only on the first of
                // its category rows; later rows step past that column instead.
                int lastVar = -1;

                progress.EnableVisualProgress( true );
                progress.SetParameters( 0, dictOneWayToC.Count, 1 );
                progress.SetPosition( 0, "" );

                // Sorted key order groups entries by variable and then by ascending category,
                // which is what makes the lastVar grouping work. Categories never chosen have no
                // entry and so get no row.
                foreach ( var oneWayToC in dictOneWayToC )
                {
                    progress.IncrementPosition( "Generating one-way probabilities report..." );
                    int v = oneWayToC.Key[0].Variable;
                    int c = oneWayToC.Key[0].Category - 1;
                    // Keys are built only from dependent variables, so the test reduces to
                    // skipping categories marked off-state. Category minus 1 converts the stored
                    // value to the zero-based index.
                    if ( !lstDependentIndex.Contains( v ) || !varinfo.GetVariableCategoryOffstate( v, c ) )
                    {
                        if ( v != lastVar )
                        {
                            reportgrid.LineFeed( 1 );
                            reportgrid.Write( varinfo.GetVariableLabel( v ), ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                            lastVar = v;
                        }
                        else reportgrid.NextColumn( 1 );

                        reportgrid.Write( varinfo.GetVariableCategoryLabel( v, c ), ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                        // Percentage of weighted tasks: for example, a category with summed weight
                        // 30 out of 120 weighted tasks shows 25.
                        double dbProbability = (oneWayToC.Value / dbWeightRespondentChoiceTasks) * 100.0;
                        reportgrid.Write( dbProbability, ReportGridContentType.Text, precision, ReportGridAlignment.Right );

                        reportgrid.LineFeed( 1 );

                        if ( progress.CheckForCancel() ) throw new OperationCanceledException();
                    }
                }
                reportgrid.LineFeed( 1 );


                // 2-way probabilities //

                if ( numDependentVars >= 2 )
                {
                    reportgrid.Write( "Two-Way Probabilities of Choice", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                    reportgrid.LineFeed( 1 );

                    // The bar counts pairs of dependent variables, n(n-1)/2 (6 for four
                    // variables), matching one increment per inner iteration.
                    progress.SetParameters( 0, numDependentVars * (numDependentVars - 1) / 2, 1 );
                    progress.SetPosition( 0, "" );
                    for ( int vari = 0; vari < numDependentVars - 1; vari++ )
                    {
                        int viIndex = lstDependentIndex[vari];
                        for ( int varj = vari + 1; varj < numDependentVars; varj++ )
                        {
                            progress.IncrementPosition( "Generating two-way probabilities report..." );

                            int vjIndex = lstDependentIndex[varj];

                            String strVi = varinfo.GetVariableLabel( viIndex );
                            String strVj = varinfo.GetVariableLabel( vjIndex );
                            reportgrid.Write( String.Format( "'{0}' by '{1}'", strVi, strVj ), ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                            reportgrid.LineFeed( 1 );

                            // Leaves the first column empty so the headers for the second
                            // variable's non-off-state categories sit above the probability cells.
                            reportgrid.NextColumn( 1 );
                            for ( int cj = 0; cj < varinfo.GetVariableCategoryCount( vjIndex ); cj++ )
                                if ( !varinfo.GetVariableCategoryOffstate( vjIndex, cj ) )
                                    reportgrid.Write( varinfo.GetVariableCategoryLabel( vjIndex, cj ), ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.TopBorder | ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );

                            reportgrid.LineFeed( 1 );

                            // One row per non-off-state category of the first variable, with one
                            // cell per non-off-state category of the second, so rows and columns
                            // line up with the headers.
                            for ( int ci = 0; ci < varinfo.GetVariableCategoryCount( viIndex ); ci++ )
                            {
                                if ( !varinfo.GetVariableCategoryOffstate( viIndex, ci ) )
                                {
                                    reportgrid.Write( varinfo.GetVariableCategoryLabel( viIndex, ci ), ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.Italic, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                                    for ( int cj = 0; cj < varinfo.GetVariableCategoryCount( vjIndex ); cj++ )
                                        if ( !varinfo.GetVariableCategoryOffstate( vjIndex, cj ) )
                                        {
                                            double dbProbability = 0.0;

                                            // Scans the whole two-way dictionary for the key with
                                            // these variables and zero-based categories. Keys are
                                            // unique, so the query yields one value or none, and a
                                            // pair never chosen together shows 0.
                                            IEnumerable<double> query = from k in dictTwoWayToC
                                                                        where k.Key[0].Variable == viIndex && k.Key[0].Category - 1 == ci
                                                                           && k.Key[1].Variable == vjIndex && k.Key[1].Category - 1 == cj
                                                                        select k.Value;
                                            if ( query.Count() == 1 )
                                                dbProbability = (query.First() / dbWeightRespondentChoiceTasks) * 100;

                                            reportgrid.Write( dbProbability, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                                        }
                                    reportgrid.LineFeed( 1 );
                                }
                            }
                            reportgrid.LineFeed( 1 );
                        }

                        // Cancellation is checked once per first variable, after all of its pairs
                        // are written.
                        if ( progress.CheckForCancel() ) throw new OperationCanceledException();
                    }
                    reportgrid.LineFeed( 1 );
                }


                // Combinations, categories with a 0, 1 or more choice of 3.
                //
                if ( numDependentVars > 2 )
                {
                    // Ranks combinations by summed weight, highest first. Ties are broken by the
                    // array comparer in descending order, which puts longer keys first, then
                    // higher variable and category values. Only the first iTopNResults are kept,
                    // or fewer if there are fewer distinct combinations.
                    var topCombos = dictComboToC.OrderBy( k => k.Key.Length ).OrderByDescending( k => k.Value ).ThenByDescending( k => k.Key, new CompareVarCatPairArray() ).Take( iTopNResults ).ToArray();

                    reportgrid.AddTab( "Most Frequently Chosen Combinations" );
                    reportgrid.Write( "Combination", ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.TopBorder, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                    reportgrid.Write( "Probability", ReportGridContentType.Text, default(int?), ReportGridAlignment.Right, ReportGridCellStyles.TopBorder | ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Bold, default(Color?), default(Color?) );
                    reportgrid.LineFeed( 1 );

                    progress.SetParameters( 0, topCombos.Length, 1 );
                    progress.SetPosition( 0, "" );
                    foreach ( var combo in topCombos )
                    {
                        progress.IncrementPosition( "Generating combinations report..." );

                        // Labels list only the key's non-off-state pairs; a key made entirely of
                        // off-state pairs, which the tally keeps whole, falls back to labelling
                        // every pair.
                        var lstLabels = new List<string>();
                        for ( int i = 0; i < combo.Key.Length; i++ )
                            if ( !varinfo.GetVariableCategoryOffstate( combo.Key[i].Variable, combo.Key[i].Category - 1 ) )
                            {
                                String strVar = varinfo.GetVariableLabel( combo.Key[i].Variable );
                                String strCat = varinfo.GetVariableCategoryLabel( combo.Key[i].Variable, combo.Key[i].Category - 1 );
                                lstLabels.Add( String.Format( "[{0}] {1}", strVar, strCat ) );
                            }
                        if ( lstLabels.Count == 0 )
                            for ( int i = 0; i < combo.Key.Length; i++ )
                            {
                                String strVar = varinfo.GetVariableLabel( combo.Key[i].Variable );
                                String strCat = varinfo.GetVariableCategoryLabel( combo.Key[i].Variable, combo.Key[i].Category - 1 );
                                lstLabels.Add( String.Format( "[{0}] {1}", strVar, strCat ) );
                            }

                        // Each label takes its own row, and the percentage is written only beside
                        // the first, so a combination reads as a block with a single probability.
                        bool bVarListedOnce = false;
                        for ( int i = 0; i < lstLabels.Count; i++ )
                        {
                            reportgrid.Write( lstLabels[i], ReportGridContentType.Text, default(int?), ReportGridAlignment.Left, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                            if ( !bVarListedOnce )
                            {
                                bVarListedOnce = true;
                                // Each included task adds its weight to exactly one combination
                                // key, so the percentages over all keys, not only the ones shown,
                                // sum to 100.
                                double dbProb = (combo.Value / dbWeightRespondentChoiceTasks) * 100.0;
                                reportgrid.Write( dbProb, ReportGridContentType.Text, precision, ReportGridAlignment.Right, ReportGridCellStyles.NoWrap, default(int?), ReportGridFontStyles.Regular, default(Color?), default(Color?) );
                            }
                            reportgrid.LineFeed( 1 );
                        }

                        // spacing between combinations
                        reportgrid.LineFeed( 1 );

                        if ( progress.CheckForCancel() ) throw new OperationCanceledException();
                    }
                    reportgrid.LineFeed( 1 );
                }
            }
            catch ( OperationCanceledException )
            { }
            finally
            {
                // Runs on success, cancellation and error alike; FinishedWriting is skipped when
                // the run stopped before BeginWriting.
                if ( bWroteReportGrid ) reportgrid.FinishedWriting();
                progress.End();
            }
        }

    }
}
