/*
 * Tracks one pointer by an ID fixed at construction; the processor sets CurrentPosition only at
 * touch down, keeps the last processed position in PreviousPosition, and holds an unprocessed move
 * in PendingPosition.
 */
using System.Drawing;

internal class TouchContact
{
    public TouchContact(uint id)
    {
        this.ID = id;
    }

    public uint ID
    {
        get
        {
            return this._ID;
        }
        private set
        {
            this._ID = value;
        }
    }

    public Point CurrentPosition
    {
        get
        {
            return this.currentPosition;
        }
        set
        {
            this.currentPosition = value;
        }
    }

    public Point PreviousPosition
    {
        get
        {
            return this.previousPosition;
        }
        set
        {
            this.previousPosition = value;
        }
    }

    /// <summary>
    /// Null means no unprocessed move; with several contacts, processing waits until none is null,
    /// and afterwards each pending value moves to PreviousPosition.
    /// </summary>
    public Point? PendingPosition
    {
        get
        {
            return this.pendingPosition;
        }
        set
        {
            this.pendingPosition = value;
        }
    }

    private uint _ID;
    private Point currentPosition;
    private Point previousPosition;
    private Point? pendingPosition;
}
