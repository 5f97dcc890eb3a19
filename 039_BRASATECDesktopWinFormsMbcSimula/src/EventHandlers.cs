/*
 * Declares an async callback that takes scenario labels, a report grid and a precision, and
 * returns a bool.
 */
using BRASATEC.Shared.ReportGrid.Abstractions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    public delegate Task<bool> SimulationEventHandler(IEnumerable<string> scenariolabels, IReportGrid reportgrid, int precision);
}
