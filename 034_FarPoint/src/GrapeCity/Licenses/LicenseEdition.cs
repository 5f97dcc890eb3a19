namespace GrapeCity.Licenses
{
	/// <summary>
	/// Edition of a product key as the native key check reports it: _a no edition, _b a key
	/// without a paid edition (trial), _c the professional edition.
	/// </summary>
	internal enum LicenseEdition
	{
		_a,
		_b,
		_c
	}
}
