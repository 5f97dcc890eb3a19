using System;

/// <summary>
/// 行と列を通知するイベント
/// </summary>
internal class CellEventArgs : EventArgs
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="R">行</param>
    /// <param name="G">列</param>
    public CellEventArgs(Int32 R, Int32 G)
    {
        // R is stored as Row and G as Column; the constructor does no range checks.
        this.myShift = R;
        this.myCtrl = G;
    }
    /// <summary>
    /// 行
    /// </summary>
    public Int32 Row
    {
        get { return myShift; }
        set { myShift = value; }
    }

    /// <summary>
    /// 列
    /// </summary>
    public Int32 Column
    {
        get { return myCtrl; }
        set { myCtrl = value; }
    }
    private Int32 myShift;
    private Int32 myCtrl;
}
