using BRASATEC.Analysis.LegacyHb;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.WinForms.Application;

namespace BRASATEC.Desktop.WinForms.Mbc.App
{
	/// <summary>
	/// The settings of the choice-study program: those of every desktop program, the HB graph's
	/// plotted series and the optional HB output files.
	/// </summary>
	public interface IMbcApplicationSettings : IWinFormsApplicationSettings, IGraphData, IOptionalOutputFiles
	{
	}
}
