/// <summary>
/// A modeless form of the control that can be open while hidden (a range picker folded away while
/// the user selects cells): IsChecked tells that it still counts as open.
/// </summary>
internal interface ICheckable
{
    bool IsChecked { get; }
}
