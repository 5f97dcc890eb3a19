using FarPoint.Win.Touch;

/// <summary>
/// Receives the manipulation events a manipulation processor raises, to route them to the
/// listening controls.
/// </summary>
internal interface ITouchMessageFilter
{
	void RaiseManipulationStage(ManipulationEventKind kind, TouchRoutedEventArgs e);
}
