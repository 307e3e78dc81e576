using System.Collections.Generic;
using System.Data;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Interface for modules that schedule unit constraint tests and apply them to the requesting context.
	/// </summary>
	public interface IDataConstraintTestScheduler
	{
		/// <summary>
		/// A name that uniquely identifies this scheduled test.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// A description of the test(s) scheduled by this constraint tester.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the list of tables for which new tests will be scheduled when changes are made to the primary set of tables.
		/// </summary>
		ICollection<string> TestTargets { get; }

		/// <summary>
		/// Gets the list of tables whose changes trigger new test scheduling operations.
		/// </summary>
		ICollection<string> ChangeTargets { get; }

		/// <summary>
		/// Called whenever an update operation occurs to allow schedulers to submit jobs to evaluate unit
		/// constraints that may be affected by said changes.
		/// </summary>
		/// <param name="context">The current request context.</param>
		/// <param name="changes">The changes to the implicated tables.</param>
		void ScheduleDataConstraintTest(CommonRequestContext context, DataSet changes);
	}
}
