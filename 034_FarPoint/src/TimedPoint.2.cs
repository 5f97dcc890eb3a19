/*
 * Pairs a Point with a timestamp in public mutable fields.
 */
using System.Drawing;

internal class TimedPoint
{
  public long Timestamp;
  public Point Position;

  public TimedPoint(Point position, long timestamp)
  {
    this.Timestamp = timestamp;
    this.Position = position;
  }
}
