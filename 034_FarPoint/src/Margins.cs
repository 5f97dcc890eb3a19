/// <summary>
/// Space kept inside a text layout block on its Left, Top, Right and Bottom sides. Empty is the
/// empty margin.
/// </summary>
internal struct Margins
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public static readonly Margins Empty = new Margins();

    public Margins(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
}
