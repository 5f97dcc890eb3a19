/// <summary>
/// Exposes four read-only float margins (left, right, top and bottom) on top of ElementKey.
/// </summary>
internal interface IProjectionAngles : ElementKey
{
    float LeftMargin
    {
        get;
    }

    float RightMargin
    {
        get;
    }

    float TopMargin
    {
        get;
    }

    float BottomMargin
    {
        get;
    }

}
