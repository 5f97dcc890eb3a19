/// <summary>
/// Callback delegate that takes a sender and an _eu argument and returns nothing.
/// </summary>
internal delegate void EventDispatch(object sender, _eu e);
