using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using System.Globalization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.UndoRedo;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


internal abstract class Figure
{
    private bool _showMarkers;
    private Color _lineColor;
    private float _width;

    #region Member variables

    private static Color _defaultLineColor = Color.Black;
    private static int _defaultLineWidth = 1;

    private const string _colorKey = "Color";
    private const string _widthKey = "PenWidth";

    #endregion


    #region Figure data

    public virtual bool ShowHandles
    {
        get { return _showMarkers; }
        set { _showMarkers = value; }
    }

    public Color LineColor
    {
        get { return _lineColor; }
        set { _lineColor = value; }
    }

    public float PenWidth
    {
        get
        {
            return _width;
        }
        set
        {
            _width = value;
        }
    }
    #endregion


    #region Per-figure metadata

    public virtual int HandleCount
    {
        get { return 0; }
    }

    #endregion


    #region Width/height properties

    public static Color DefaultColor
    {
        get { return _defaultLineColor; }
        set { _defaultLineColor = value; }
    }

    public static int DefaultPenWidth
    {
        get { return _defaultLineWidth; }
        set { _defaultLineWidth = value; }
    }

    public virtual void ApplyScale(float val)
    {
    }
    #endregion

    #region Events

    public virtual Point[] GetPoints()
    {
        // Returns an enumeration of all the points that make up the Figure
        return null;
    }

    public virtual Point GetPoint(int index)
    {
        // Return the specified Point from the enumeration of all Points that make
        // up the Figure
        return (Point.Empty);
    }

    public virtual void DrawFigure(Graphics g)
    {
        // Renders the Figure in the provided graphics context
    }

    public virtual Point GetHandleCenter(int index)
    {
        // Returns the point on screen that a handle should occupy
        return new Point(0, 0);
    }

    public virtual Rectangle GetHandleRect(int markerIndex)
    {
        // Returns that bounding box that encloses the specified handle
        Point p;

        p = GetHandleCenter(markerIndex);
        // A 7x7 square centred on the handle point spans from 3 pixels before it to 3 after, e.g.
        // a centre of (10,10) gives X 7 through 13.
        return new Rectangle(p.X - 3, p.Y - 3, 7, 7);
    }

    public virtual void DrawHandles(Graphics g)
    {
        // Renders a series of handles in the provided graphics context. A handle is just
        // a small, filled square that indicates the location of a Point

        SolidBrush brush;
        int i;

        // ShowHandles property dictates whether or not to show them
        if (!ShowHandles)
            return;

        brush = new SolidBrush(Color.Black);
        // Handles are numbered from 1 to HandleCount, not from 0, so subclasses must treat index 1
        // as the first handle.
        for (i = 1; i <= HandleCount; i++)
            g.FillRectangle(brush, GetHandleRect(i));
        // The brush is disposed only after the loop; an exception thrown inside the loop skips
        // this call.
        brush.Dispose();
    }

    public virtual int HitTestHandle(Point mousePoint)
    {
        // Determines if the mousePoint hits any specific part
        // of the Figure
        return (-1);
    }

    protected virtual bool ContainsPoint(Point p)
    {
        // Determines if the mousePoint hits on one of the Points
        // in this Figure
        return false;
    }

    public virtual Cursor GetHandleCursor(int hitTestDetail)
    {
        // Returns the mouse cursor for the part determined by HitTestHandle
        return Cursors.Default;
    }

    public virtual bool IntersectsRect(Rectangle rect)
    {
        return false;
    }

    public virtual void MoveHandleBy(int hitTestCode, int hitTestDetail)
    {
    }

    public virtual void InsertPoint(Point lastMousePosition, int pointDetail)
    {
    }

    public virtual void BeginEdit()
    {
    }

    public virtual void EndEdit()
    {
    }

    public virtual void Serialize(SerializationInfo info, int index)
    {
        // Each key gets the figure's index appended, e.g. "Color3" and "PenWidth3", so several
        // figures can share one SerializationInfo.
        info.AddValue(String.Format(CultureInfo.InvariantCulture, "{0}{1}", _colorKey, index), _lineColor.ToArgb());
        // The width is saved as a float, matching the GetSingle call when loading.
        info.AddValue(String.Format(CultureInfo.InvariantCulture, "{0}{1}", _widthKey, index), _width);
    }

    public virtual void Deserialize(SerializationInfo info, int index)
    {
        // Loading throws if a key for this index is missing, so Serialize and Deserialize must use
        // the same index.
        int intCol = info.GetInt32(String.Format(CultureInfo.InvariantCulture, "{0}{1}", _colorKey, index));

        // The color goes through ToArgb and FromArgb, so the alpha value survives the round trip.
        _lineColor = Color.FromArgb(intCol);
        _width = info.GetSingle(String.Format(CultureInfo.InvariantCulture, "{0}{1}", _widthKey, index));
    }

    protected void ResetToDefaults()
    {
        LineColor = Figure.DefaultColor;
        // The integer default width is widened to float here.
        PenWidth = Figure.DefaultPenWidth;
    }
    #endregion

    #region Utility routines
    public static Rectangle NormalizedRect(int x1, int y1, int x2, int y2)
    {
        int tempCoord;

        // Normalize rectangle definition if necessary
        if (x2 < x1)
        {
            tempCoord = x2;
            x2 = x1;
            x1 = tempCoord;
        }
        if (y2 < y1)
        {
            tempCoord = y2;
            y2 = y1;
            y1 = tempCoord;
        }

        return new Rectangle(x1, y1, x2 - x1, y2 - y1);
    }

    public static Rectangle RectFromPoints(Point p1, Point p2)
    {
        return (NormalizedRect(p1.X, p1.Y, p2.X, p2.Y));
    }

    public static Rectangle NormalizeRect(Rectangle rect)
    {
        // A rectangle with a negative width or height is rebuilt from its two opposite corners so
        // it faces the positive direction.
        return (NormalizedRect(rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height));
    }
    #endregion
}
