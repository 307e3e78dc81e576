namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Specifies how a column value is handled for an add operation.
	/// </summary>
	/// <remarks>
	///	Values for <see cref="Required"/> columns may not be null when adding entities. <see cref="Optional"/> column values may be null.
	///	<see cref="Disallowed"/> column values will cause an error if non-null when adding entities.
	/// </remarks>
	public enum ColumnValueOnAdd
	{
		/// <summary>
		/// Required values may not be null on add; Disallowed values must be null, or the add
		/// fails.
		/// </summary>
		Required,
		Optional,
		Disallowed
	}
}
