namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Extension of an <see cref="IServerTableModule"/> that provides support for queued commands, typically schema manipulation and data initialization commands.
	/// </summary>
	public interface IQueuingServerTableModule : IServerTableModule
	{
		/// <summary>
		/// Gets a value indicating whether a desired sql operation is pending.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has queued jobs; otherwise, <c>false</c>.
		/// </value>
		bool HasQueuedJobs { get; }

		/// <summary>
		/// Processes the queued jobs and returns <c>True</c> if any work was performed; otherwise returns <c>False</c>.
		/// </summary>
		/// <returns><c>True</c> if any work was performed; otherwise returns <c>False</c>.</returns>
		bool ProcessQueuedJobs();
	}
}
