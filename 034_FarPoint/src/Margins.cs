/// <summary>
/// Space kept inside a text layout block: p_a left, p_b top, p_c right, p_d bottom. e is the
/// empty margin.
/// </summary>
internal struct Margins
{
    public int p_a;
    public int p_b;
    public int p_c;
    public int p_d;

    public static readonly Margins e = new Margins();

    public Margins(int left, int top, int right, int bottom)
    {
        p_a = left;
        p_b = top;
        p_c = right;
        p_d = bottom;
    }
}
