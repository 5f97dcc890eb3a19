using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type offered by a plug-in assembly to the cell type dialog and the context menu.
    /// </summary>
    public interface IPluginCellTypeSetting
    {
        /// <summary>Gets or sets the cell type the setting edits.</summary>
        ICellType CellType { get; set; }
        /// <summary>Gets the control that edits the settings of the cell type.</summary>
        Control CellTypeSettingControl { get; }
        /// <summary>Gets a property of the plug-in by name (for example "DisplayName").</summary>
        object GetProperty(string name);
    }
}
