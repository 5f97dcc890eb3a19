/// <summary>
/// Seven numbered stages, Stage0 through Stage6, valued 0 through 6.
/// </summary>
internal enum Stage
{
    Stage0,
    Stage1,
    Stage2,
    Stage3,
    Stage4,
    Stage5,
    Stage6
}
