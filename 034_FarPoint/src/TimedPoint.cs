/*
 * Holds a point with its timestamp; both fields are public and writable.
 */
using System.Drawing;

internal class TimedPoint
{
    public TimedPoint(Point position, long timestamp)
    {
        this.Timestamp = timestamp;
        this.Position = position;
    }
    public long Timestamp;
    public Point Position;
}
