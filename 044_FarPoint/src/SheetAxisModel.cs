/*
 * Sealed, serializable subclass of WorksheetAxisModel with no members of its own. Its
 * parameterless, serialization and orientation/parent/worksheet constructors each forward directly
 * to the matching base constructor.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

/// <summary>
/// Worksheet Axis Model
/// </summary>
[Serializable]
internal sealed class SheetAxisModel : WorksheetAxisModel
{
	internal SheetAxisModel()
	{
	}

	protected SheetAxisModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}

	internal SheetAxisModel(SheetAxisOrientation orientation, ISheetAxisModel parent, GrapeCity.Spreadsheet.Worksheet worksheet) : base(orientation, parent, worksheet)
	{
	}
}
