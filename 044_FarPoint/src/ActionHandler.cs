/// <summary>
/// Callback delegate that takes a sender object and a ModelEventArgs and returns nothing.
/// </summary>
internal delegate void ActionHandler(object sender, ModelEventArgs e);
