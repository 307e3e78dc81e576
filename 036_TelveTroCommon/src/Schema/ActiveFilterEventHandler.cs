namespace TelveTro.Common.Schema
{
	/// <summary>
	/// Provides a filter configurator selection event.
	/// </summary>
	public delegate void ActiveFilterEventHandler( int filterId );
}
