namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the name of an object.
	/// </summary>
	public interface IName
	{
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; }
	}
}
