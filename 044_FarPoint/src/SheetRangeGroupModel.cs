/*
 * Sealed, serializable WorkSheetRangeGroupModel subclass with no added behavior. Each of its three
 * constructors forwards to the base, and only the adapter one is public.
 */
using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// Worksheet Range Group Model
/// </summary>
[Serializable]
internal sealed class SheetRangeGroupModel : WorkSheetRangeGroupModel
{
	internal SheetRangeGroupModel()
	{
	}

	protected SheetRangeGroupModel(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext ctx) : base(si, ctx)
	{
	}

	public SheetRangeGroupModel(SpreadWorksheetAdapter worksheet) : base(worksheet)
	{
	}
}
