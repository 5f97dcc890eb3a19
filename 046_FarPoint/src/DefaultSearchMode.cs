/// <summary>
/// The status (NTSTATUS) a native call of the system library returns; 0 is success, any other value
/// a failure.
/// </summary>
internal enum DefaultSearchMode
{
}
