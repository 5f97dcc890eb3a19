using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The UI manager of the grid's workbook sets: the worksheet model's UI manager, keeping the
    /// data changes reported while the grid holds its processing back.
    /// </summary>
    public class SpreadUIManager : UIManager
    {
    }
}
