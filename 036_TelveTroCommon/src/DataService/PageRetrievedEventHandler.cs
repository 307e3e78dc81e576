using System.Data;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Defines a paging event that supplies an array of <see cref="DataRow"/>.
	/// </summary>
	public delegate void PageRetrievedEventHandler( object sender, PagedRetrievedEventArgs e );
}
