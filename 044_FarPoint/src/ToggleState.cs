/// <summary>
/// Two-state switch in which Off is zero and the default, and On is one.
/// </summary>
internal enum ToggleState
{
	Off = 0,
	On = 1
}
