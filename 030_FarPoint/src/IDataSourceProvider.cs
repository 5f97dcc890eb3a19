/*
 * Exposes a single read-only DataSource object to callers.
 */
#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

interface IDataSourceProvider {
	object DataSource { get; }
}
