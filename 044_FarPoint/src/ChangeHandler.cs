/// <summary>
/// Callback delegate that takes a sender and a PaintShapeEventArgs and returns nothing.
/// </summary>
internal delegate void ChangeHandler(object sender, PaintShapeEventArgs e);
