/// <summary>
/// Callback contract declaring NotifyMoved, which receives two integer arguments.
/// </summary>
internal interface ICellMoveListener 
{
	void NotifyMoved(int a, int b);
}
