/*
 * Defines a touch strip for cell editing: the constructor passes the spread to the base strip,
 * then creates cut, paste and copy-cells buttons bound to this strip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// セル編集用のTouchStrip
    /// </summary>
    [ToolboxItem(false)]
    public class CellTouchStrip : SpreadTouchStrip
    {

        /// <summary>
        /// CellTouchStrip クラスの新しいインスタンスを初期化します。
        /// </summary>
        public CellTouchStrip(RalraNo spread)
            : base(spread)
        {
            // ボタン定義
            TouchStripButton firstButton = new CutButton(this);
            TouchStripButton secondButton = new PasteButton(this);
            TouchStripButton thirdButton = new CopyCellsButton(this);

            // The array order sets the order in which the buttons appear.
            this.Items.AddRange(new ToolStripItem[] { firstButton, secondButton, thirdButton });

        }
    }
}
