/// <summary>A formula binding that can be recalculated and read: Reset recomputes it, GetValue evaluates it.</summary>
internal interface IResettable
{
    void Reset();

    object GetValue();
}
