/*
 * Layout data for drawing a sheet tab strip. TabStripLayout collects rectangles for laid-out tabs
 * (TabItemBounds) and for strip buttons (TabStripButtonLayout), answers hit tests from mouse
 * coordinates, and looks items up by button or by sheet index. TabItemBounds also works out where
 * a tab's 10x10 icon sits inside a rectangle, and how much padding the text needs beside it, from
 * a ContentAlignment. NamedStyleConverter3 expands an object in a property grid without its
 * HoverStyle and ProtectedStyle properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;

#region TabStripButtonLayout class

/// <summary>
/// サイズを表すクラス
/// </summary>
class TabStripButtonLayout
{
    /// <summary>
    /// The button these bounds describe; the parameterless constructor leaves it null, so
    /// FindButton can never match that layout.
    /// </summary>
    private TabStripButton _btn;
    private int _x;
    private int _y;
    private int _w;
    private int _h;
    private bool _visible;

    public TabStripButtonLayout(TabStripButton tsb) : this(tsb, 0, 0, 0, 0) { }
    /// <summary>
    /// No button and zero bounds, but visible.
    /// </summary>
    public TabStripButtonLayout() { this.Visible = true; }

    public TabStripButtonLayout(TabStripButton tsb, int x, int y, int w, int h)
    {
        this._btn = tsb;
        this._x = x;
        this._y = y;
        this._w = w;
        this._h = h;
        this.Visible = true;
    }

    public TabStripButton Button { get { return _btn; } }

    /// <summary>
    /// Changes only the rectangle; Button and Visible are kept.
    /// </summary>
    public void SetBounds(int x, int y, int w, int h)
    {
        this._x = x;
        this._y = y;
        this._w = w;
        this._h = h;
    }

    public int X { get { return _x; } }
    public int Y { get { return _y; } }
    public int Width { get { return _w; } }
    public int Height { get { return _h; } }

    /// <summary>
    /// x, yを含んでいるか
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public bool Contains(int x, int y)
    {
        // The test is half-open: with X = 10 and Width = 20, x from 10 to 29 is inside and 30 is
        // outside, so neighbouring rectangles that share an edge never both match.
        return _x <= x && x < _x + _w &&
                _y <= y && y < _y + _h;
    }

    public bool IntersectsWith(Rectangle rect)
    {
        // A zero or negative size never intersects. Strict comparisons mean that rectangles which
        // only touch at an edge do not intersect: (0, 0, 10, 10) and (10, 0, 5, 5) give false.
        return _w > 0 && _h > 0 &&
                _x < rect.X + rect.Width && rect.X < X + Width && _y < rect.Y + rect.Height && rect.Y < _y + _h;
    }

    /// <summary>
    /// Only stored: neither Contains nor TabStripLayout.HitTestButton checks it.
    /// </summary>
    public bool Visible
    {
        get { return _visible; }
        set { _visible = value; }
    }
}
#endregion

#region TabItemBounds class

/// <summary>
/// 1つのSheetTabのサイズを表すクラス
/// </summary>
class TabItemBounds
{
    /// <summary>
    /// The sheet index of the tab, not its position in the layout list; FindItemBounds matches on
    /// this value.
    /// </summary>
    private int _index;
    private int _x;
    private int _y;
    private int _w;
    private int _h;
    /// <summary>
    /// Static and shared, so changing inset or iconSize changes the result of every later padding
    /// and icon calculation. With the values given, the icon box is 10 + 2 * 2 = 14 pixels.
    /// </summary>
    internal static int inset = 2;
    internal static Size iconSize = new Size(10, 10);

    public TabItemBounds(int index, int x, int y, int w, int h)
    {
        this._index = index;
        this._x = x;
        this._y = y;
        this._w = w;
        this._h = h;
    }

    public int Index { get { return _index; } }
    public int X { get { return _x; } }
    public int Y { get { return _y; } }
    public int Width { get { return _w; } }
    public int Height { get { return _h; } }

    /// <summary>
    /// x,yを含んでいるか
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public bool Contains(int x, int y)
    {
        return _x <= x && x < _x + _w &&
                _y <= y && y < _y + _h;
    }

    public bool IntersectsWith(Rectangle rect)
    {
        return _w > 0 && _h > 0 &&
                _x < rect.X + rect.Width && rect.X < X + Width && _y < rect.Y + rect.Height && rect.Y < _y + _h;
    }

    /// <summary>
    /// Only stored; Contains and IntersectsWith ignore it.
    /// </summary>
    public bool isVisible = true;

    /// <summary>
    /// タイトルのイメージ領域
    /// 上下左右余白2pixs
    /// </summary>
    /// <param name="alignment"></param>
    internal static Padding GetAlignmentPadding(ContentAlignment alignment)
    {
        // size = 10 + 2 * 2 = 14, the icon plus its inset on both sides. TopLeft therefore gives
        // Top = 14 and Left = 14.
        int size = iconSize.Width + inset * 2;

        Padding padding = new Padding(0);
        // MiddleCenter and any value not listed leave the padding at zero.
        switch (alignment)
        {
            case ContentAlignment.TopLeft:
                padding.Top = padding.Left = size;
                break;
            case ContentAlignment.TopCenter:
                padding.Top = size;
                break;
            case ContentAlignment.TopRight:
                padding.Top = padding.Right = size;
                break;

            case ContentAlignment.MiddleLeft:
                padding.Left = size;
                break;
            case ContentAlignment.MiddleRight:
                padding.Right = size;
                break;

            case ContentAlignment.BottomLeft:
                padding.Bottom = padding.Left = size;
                break;
            case ContentAlignment.BottomCenter:
                padding.Bottom = size;
                break;
            case ContentAlignment.BottomRight:
                padding.Bottom = padding.Right = size;
                break;
        }
        return padding;
    }

    internal static RectangleF GetAlignedRectangle(ContentAlignment alignment, RectangleF rect)
    {
        int size = iconSize.Width + inset * 2;

        // A centred alignment gets no icon rectangle at all.
        if (alignment == ContentAlignment.MiddleCenter)
            return RectangleF.Empty;

        FarPoint.Win.VerticalAlignment verticalAlignment = AlignmentHelper.GetVerticalAlignment(alignment);
        FarPoint.Win.HorizontalAlignment horizontalAlignment = AlignmentHelper.GetHorizontalAlignment(alignment);

        // Clamps the box to the rectangle, so a 14-pixel box in an 8-pixel-high rectangle is 8
        // high and, after the inset below, 4 high.
        float width = Math.Min(rect.Width, size);
        float height = Math.Min(rect.Height, size);

        float x;
        switch (horizontalAlignment)
        {
            case FarPoint.Win.HorizontalAlignment.Left:
                x = rect.X;
                break;
            case FarPoint.Win.HorizontalAlignment.Right:
                x = rect.Right - width;
                break;
            default:
                x = rect.X + (rect.Width - width) / 2;
                break;
        }

        float y;
        switch (verticalAlignment)
        {
            case FarPoint.Win.VerticalAlignment.Top:
                y = rect.Y;
                break;
            case FarPoint.Win.VerticalAlignment.Bottom:
                y = rect.Bottom - height;
                break;
            default:
                y = rect.Y + (rect.Height - height) / 2;
                break;
        }

        RectangleF retVal = new RectangleF(x, y, width, height);
        // Inflate(-2, -2) pulls every side in by the inset. For MiddleLeft in (0, 0, 100, 20):
        // width 14, height 14, x = 0, y = (20 - 14) / 2 = 3, which gives (0, 3, 14, 14) and then
        // (2, 5, 10, 10).
        retVal.Inflate(-inset, -inset);

        return retVal;
    }
}
#endregion

#region TabStripLayout class

/// <summary>
/// TabViewの描画時に必要となる情報群
/// </summary>
class TabStripLayout
{
    List<TabItemBounds> _cell;
    List<TabStripButtonLayout> _buts;
    /// <summary>
    /// Only stored; nothing in this class sets or reads it.
    /// </summary>
    private bool _isDirty;
    public TabStripLayout()
    {
        this._cell = new List<TabItemBounds>();
        this._buts = new List<TabStripButtonLayout>();
    }

    public bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }

    /// <summary>
    /// スクロールボタンのサイズ
    /// </summary>
    /// <param name="value"></param>
    public void AddButton(TabStripButtonLayout value)
    {
        this._buts.Add(value);
    }

    /// <summary>
    /// Returns the live list, so changes made by the caller affect later hit tests and lookups.
    /// </summary>
    public List<TabStripButtonLayout> GetButtons()
    {
        return this._buts;
    }

    /// <summary>
    /// 表示されているSheetTabのサイズ
    /// </summary>
    /// <param name="index"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    public void AddItemBounds(int index, int x, int y, int w, int h)
    {
        this._cell.Add(new TabItemBounds(index, x, y, w, h));
    }

    public TabStripButtonLayout FindButton(TabStripButton tsb)
    {
        if (this._buts != null)
        {
            foreach (TabStripButtonLayout btn in this._buts)
            {
                if (btn.Button == tsb)
                    return btn;
            }
        }
        return null;
    }

    /// <summary>
    /// The List indexer throws for an index outside the list.
    /// </summary>
    internal TabStripButtonLayout GetButton(int i)
    {
        return _buts[i];
    }

    /// <summary>
    /// 表示されているSheetTabのサイズ
    /// </summary>
    /// <param name="i"></param>
    public TabItemBounds GetItemBounds(int i)
    {
        return this._cell[i];
    }

    /// <summary>
    /// 表示されているタブの数
    /// </summary>
    public int ItemBoundsCount
    {
        get { return this._cell.Count; }
    }

    /// <summary>
    /// x,yが示す位置にあるSheetButtonを返す
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public TabStripButtonLayout HitTestButton(int x, int y)
    {
        // The first button in insertion order that contains the point wins; Visible is not
        // checked.
        if (this._buts != null)
        {
            foreach (TabStripButtonLayout btn in this._buts)
            {
                if (btn.Contains(x, y))
                {
                    return btn;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// x, yが示す位置にあるSheetTabのサイズを返す
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public TabItemBounds HitTestItem(int x, int y)
    {
        // The loop does not stop at a match, and each later cell that contains the point
        // overwrites index, so the result comes from the last cell in list order that contains the
        // point.
        int index = -1;
        for (int i = 0; i < this._cell.Count; i++)
        {
            TabItemBounds tab = this._cell[i];
            if (tab.Contains(x, y))
            {
                if (i < this._cell.Count - 1)
                {
                    if (this._cell[i + 1].Contains(x, y) && (y > tab.Y + tab.Height / 2))
                    {
                        index = i + 1;
                    }
                    else
                    {
                        index = i;
                        // Returns null when that last containing cell is the second-to-last in the
                        // list and x lies within half the tab height of its right edge. With X =
                        // 100, Width = 60, Height = 20, the limit is 150, so x = 155 gives null.
                        if ((i == this._cell.Count - 2) && (tab.X + tab.Width - (tab.Height / 2) < x))
                            index = -1;
                    }
                }
                else
                {
                    index = i;
                }
            }
        }
        return (index == -1) ? null : this._cell[index];
    }

    /// <summary>
    /// インデックスと一致しているサイズを返します
    /// </summary>
    /// <param name="tsb"></param>
    public TabItemBounds FindItemBounds(int tsb)
    {
        // Matches on the sheet index stored in each bounds, and returns null when that sheet's tab
        // is not in the layout.
        for (int i = 0; i < this._cell.Count; i++)
        {
            TabItemBounds tab = this._cell[i];
            if (tab.Index == tsb)
            {
                return tab;
            }
        }
        return null;
    }
}

#endregion

#region NamedStyleConverter3

/// <summary>
/// HoverStyle と ProtectedStyle を表示しないコンバーター
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
class NamedStyleConverter3 : System.ComponentModel.ExpandableObjectConverter
{
    /// <summary>
    /// GetPropertiesの実行結果のコレクションを実行結果操作します
    /// </summary>
    /// <param name="properties">GetPropertiesの実行結果</param>
    /// <param name="propertyNames">対象外のプロパティ (NULLの場合はコレクションのみ返す)</param>
    /// <returns>操作後のコレクション</returns>
    private System.ComponentModel.PropertyDescriptorCollection RemoveProperty(System.ComponentModel.PropertyDescriptorCollection properties, string[] propertyNames)
    {
        // A null or empty name list returns the original collection unchanged.
        if (propertyNames == null)
        {
            return properties;
        }
        if (propertyNames.Length < 1)
        {
            return properties;
        }

        System.Collections.ArrayList propList = new System.Collections.ArrayList();
        foreach (System.ComponentModel.PropertyDescriptor pd in properties)
        {
            // Array.IndexOf uses the strings' default equality, so names must match exactly,
            // including case.
            if (Array.IndexOf(propertyNames, pd.Name) < 0)
            {
                propList.Add(pd);
            }
        }
        return new System.ComponentModel.PropertyDescriptorCollection(propList.ToArray(typeof(System.ComponentModel.PropertyDescriptor)) as System.ComponentModel.PropertyDescriptor[]);
    }
    public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, System.Attribute[] attrs)
    {
        // The context argument is not used. Properties come from the value itself with the given
        // attribute filter, and the two style properties are then removed by name.
        System.ComponentModel.PropertyDescriptorCollection pdc = System.ComponentModel.TypeDescriptor.GetProperties(value, attrs);
        System.Collections.ArrayList delProperties = new System.Collections.ArrayList();
        delProperties.Add("HoverStyle");
        delProperties.Add("ProtectedStyle");
        return RemoveProperty(pdc, delProperties.ToArray(typeof(string)) as string[]);
    }
}

#endregion
