/// <summary>
/// Offers every value of an enum as a standard value except any whose name is "ListItems", so
/// designer dropdowns leave it out.
/// </summary>
internal class FilteredEnumConverter : System.ComponentModel.EnumConverter
{
	public FilteredEnumConverter(System.Type type)
	: base(type)
	{
	}

	public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
	{
		System.ComponentModel.TypeConverter.StandardValuesCollection allValues = base.GetStandardValues(context);
		System.Collections.ArrayList filtered = new System.Collections.ArrayList();
		int count = allValues.Count;
		for (int index = 0; index < count; index++)
		{
			// Matching uses ToString, which is case-sensitive and compares by name.
			if (!allValues[index].ToString().Equals("ListItems"))
			{
				filtered.Add(allValues[index]);
			}
		}
		return new System.ComponentModel.TypeConverter.StandardValuesCollection(filtered);
	}
}
