/// <summary>
/// Two-valued choice, Start or End, taken by ICellEditor.SetCaretPlacement.
/// </summary>
internal enum CaretPlacement
{
    Start,
    End
}
