/*
 * Exposes a settable Spread property of type RalraNo.
 */
using FarPoint.Win.Spread;

internal interface ISpreadHost
{
    RalraNo Spread { get; set; }
}
