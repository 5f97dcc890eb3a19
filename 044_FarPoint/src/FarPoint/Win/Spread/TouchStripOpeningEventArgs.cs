/*
 * Event data for a touch strip that is about to open: the show point in spread pixel coordinates
 * and the target area; since it derives from CancelEventArgs, a handler can also cancel the
 * opening.
 */
using System.ComponentModel;
using System.Windows.Forms;


namespace FarPoint.Win.Spread
{
	/// <summary>
    /// TouchStripOpeningEventArgs - TouchStrip表示開始時のイベント引数
	/// </summary>
	public class TouchStripOpeningEventArgs : System.ComponentModel.CancelEventArgs
    {
        private int _x;
        private int _y;
        private TouchStripShowingArea _area;
		private bool _keepSelect;

		/// <summary>
        /// TouchStripOpeningEventArgs クラスの新しいインスタンスを初期化します。
		/// </summary>
        /// <param name="x">表示地点のx座標（スプレッド内のピクセル座標）</param>
        /// <param name="y">表示地点のy座標（スプレッド内のピクセル座標）</param>
        /// <param name="area">表示場所の領域</param>
        internal TouchStripOpeningEventArgs(int x, int y, TouchStripShowingArea area)
		{
			// Construction is internal and the X, Y and Area setters are private, so handlers can
			// read these values but not change them.
			this.X = x;
			this.Y = y;
            this.Area = area;
			// Selection is kept by default; KeepSelection is the one value a handler may change
			// besides Cancel.
			this.KeepSelection = true;
		}

        /// <summary>
        /// TouchStripがスプレッドのどこに表示されるか（X座標）を取得します
        /// </summary>
        public int X
        {
            get { return _x; }
            private set { _x = value; }
        }

		/// <summary>
		/// TouchStripがスプレッドのどこに表示されるか（Y座標）を取得します
		/// </summary>
        public int Y
		{
            get { return _y; }
            private set { _y = value; }
		}

		/// <summary>
        /// TouchStripが表示される領域を取得します
		/// </summary>
        public TouchStripShowingArea Area
		{
            get { return _area; }
            private set { _area = value; }
		}


        /// <summary>
        /// TouchStrip表示中においても選択状態を維持するか
        /// </summary>
		public bool KeepSelection
		{
			get { return _keepSelect; }
			set { _keepSelect = value; }
		}
	}
}
