/// <summary>
/// Tracking modes Mode0 to Mode5, followed by Reserved6 to Reserved9, valued 0 to 9.
/// </summary>
internal enum TrackingMode
{
	Mode0 = 0,
	Mode1 = 1,
	Mode2 = 2,
	Mode3 = 3,
	Mode4 = 4,
	Mode5 = 5,
	Reserved6 = 6,
	Reserved7 = 7,
	Reserved8 = 8,
	Reserved9 = 9
}
