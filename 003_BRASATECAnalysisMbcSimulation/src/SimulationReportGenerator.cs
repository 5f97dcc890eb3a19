/*
 * Writes the independent-variable section of a simulation report into a report grid: a bold
 * heading, then one label/value row for each scenario variable that is either not available or has
 * a numeric value. A variable's position is used both to index scenarioOption.Variables and to ask
 * variableInfo for its label and type, so both must list the variables in the same order.
 */
using System;
using System.Globalization;

using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Shared.ReportGrid.Abstractions;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mbc.Simulation
{
    class SimulationReportGenerator
    {
        public static void FormatMenu(ScenarioOption scenarioOption, IReportGrid reportGrid, int precision, IVariableInfo variableInfo, CultureInfo cultureInfo)
        {
            reportGrid.Write("Independent Variable Specification:", ReportGridContentType.Text, alignment: ReportGridAlignment.Left, cellStyle: ReportGridCellStyles.Bold, fontStyle: ReportGridFontStyles.Bold);
            reportGrid.LineFeed();

            // Each variable takes the first matching case. A formula aborts the report with
            // NotSupportedException, leaving earlier rows already written. A not-available
            // variable prints N/A. A numeric value prints with the given precision unless the
            // variable is a dependent. Anything else, such as a text value or a dependent
            // variable, writes no row.
            for (int i = 0; i < scenarioOption.Variables.Length; i++)
            {
                if (scenarioOption.Variables[i].IsFormula)
                    throw new NotSupportedException();
                else if (scenarioOption.Variables[i].IsNotAvailable )
                {
                    reportGrid.Write(variableInfo.GetVariableLabel(i), ReportGridContentType.Text, alignment: ReportGridAlignment.Right, cellStyle: ReportGridCellStyles.Bold, fontStyle: ReportGridFontStyles.Regular);
                    reportGrid.Write("N/A", ReportGridContentType.Text, alignment: ReportGridAlignment.Left, cellStyle: ReportGridCellStyles.Normal);
                    reportGrid.LineFeed();
                }
                else if (scenarioOption.Variables[i].Value.IsNumber(cultureInfo) && variableInfo.GetVariableType(i) != MbcVariableType.Dependent)
                {
                    reportGrid.Write(variableInfo.GetVariableLabel(i), ReportGridContentType.Text, alignment: ReportGridAlignment.Right, cellStyle: ReportGridCellStyles.Bold, fontStyle: ReportGridFontStyles.Regular);
                    reportGrid.Write(scenarioOption.Variables[i].Value, ReportGridContentType.Text, precision, alignment: ReportGridAlignment.Left, cellStyle: ReportGridCellStyles.Normal);
                    reportGrid.LineFeed();
                }
            }
        }
    }
}
