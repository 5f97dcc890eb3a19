/*
 * Sealed, serializable WorksheetDataModel subclass that adds nothing. Its parameterless,
 * serialization and SpreadWorksheetAdapter constructors each pass their arguments straight to the
 * base class.
 */
using System;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

[Serializable]
/// <summary>
/// Worksheet Data Model
/// </summary>
internal sealed class SheetDataModel : WorksheetDataModel
{
	internal SheetDataModel()
	{
	}

	protected SheetDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}

	internal SheetDataModel(SpreadWorksheetAdapter worksheet) : base(worksheet)
	{
	}
}
