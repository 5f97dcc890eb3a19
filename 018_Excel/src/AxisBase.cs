internal abstract class AxisBase
{
}
