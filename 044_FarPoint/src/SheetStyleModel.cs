/*
 * Sealed, serializable WorksheetStyleModel subclass adding no behavior. Its parameterless,
 * serialization and worksheet/parent/named-styles constructors each forward their arguments
 * unchanged to the base class.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;

/// <summary>
/// Worksheet Style Model
/// </summary>
[Serializable]
internal sealed class SheetStyleModel : WorksheetStyleModel
{
	internal SheetStyleModel()
	{
	}

	protected SheetStyleModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}

	internal SheetStyleModel(SpreadWorksheetAdapter worksheet, ISheetStyleModel parent, NamedStyleCollection namedStyles) : base(worksheet, parent, namedStyles)
	{
	}
}
