using System;

using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// An attribute indicating that a method implementing IDataConstraintTestScheduler
	/// may, depending on its inputs, actually schedule a test (i.e. commit an update).
	/// The scheduler must use this attribute to dynamically claim any possible tests.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	[MeansImplicitUse]
	public sealed class SchedulesTestOfAttribute : Attribute
	{
		/// <summary>
		/// Gets or sets the name of the entity that the test targets.
		/// </summary>
		/// <value>The name of the entity.</value>
		public string EntityName { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SchedulesTestOfAttribute"/> class.
		/// </summary>
		/// <param name="entityName">Name of the entity that the test targets.</param>
		public SchedulesTestOfAttribute(string entityName)
		{
			// AllowMultiple lets one method claim several entities; the loader removes duplicate
			// names.
			EntityName = entityName;
		}
	}
}
