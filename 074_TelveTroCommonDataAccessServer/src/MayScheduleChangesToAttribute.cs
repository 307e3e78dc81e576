using System;

using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// An attribute indicating that a method implementing IDataConstraintTestScheduler
	/// may schedule changes to a particular entity.  The scheduler must use this
	/// attribute to dynamically claim any possible changes to any entities.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	[MeansImplicitUse]
	public sealed class MayScheduleChangesToAttribute : Attribute
	{
		/// <summary>
		/// Gets or sets the name of the entity that the test targets.
		/// </summary>
		/// <value>The name of the entity.</value>
		public string EntityName { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="MayScheduleChangesToAttribute"/> class.
		/// </summary>
		/// <param name="entityName">Name of the entity that the test targets.</param>
		public MayScheduleChangesToAttribute(string entityName)
		{
			// Several attributes may name the same entity; the loader removes duplicate names.
			EntityName = entityName;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this constraint test
		/// is <b>only</b> performing inserts and deletes (i.e. not reading
		/// all rows at all) against the entity specified.
		/// </summary>
		/// <value><c>true</c> if the test is insert-only; otherwise, <c>false</c>.</value>
		public bool WriteOnly { get; set; }
	}
}
