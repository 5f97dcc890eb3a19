/*
 * Adds a per-index label formatter lookup to the numeric data source contract.
 */
namespace FarPoint.Win.Chart
{
    public interface IChartSupportDataSourceFormater: IChartSupportDataSource
    {
        ILabelFormatter GetFormatter(int index);
    }
}
