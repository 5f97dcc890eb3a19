/// <summary>
/// Running sums of x and y values and of their squares, plus a count, passed on to build error
/// bars.
/// </summary>
internal class ErrorStatistics : ErrorBarHolder
{
	internal double[] Sums;
	internal double[] SquaredSums;
	internal int Count;
	public ErrorStatistics()
	{
		Sums = new double[2];
		SquaredSums = new double[2];
		Count = 0;
	}
	/// <summary>
	/// Index 0 holds x and index 1 holds y. Example: after (2,3) and (4,5), Sums is {6,8},
	/// SquaredSums is {20,34} and Count is 2.
	/// </summary>
	internal void Accumulate(double x, double y)
	{
		Sums[0] += x;
		Sums[1] += y;
		SquaredSums[0] += x * x;
		SquaredSums[1] += y * y;
		Count++;
	}
}
