using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Some common operations on the schema metadata provided by the DataService.
	/// </summary>
	public static class SchemaMetadataExtensions
	{
		/// <summary>
		/// Gets the table descriptor for the specified table.
		/// </summary>
		/// <exception cref="KeyNotFoundException">If no table exists with the specified name.</exception>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableName">The name of the table to look up.</param>
		/// <returns>The descriptor.</returns>
		public static TableDescriptor GetTableDescriptor(this ISchemaMetadata metadata, string tableName)
		{
			TableDescriptor descriptor;
			if (!metadata.TryGetTableDescriptor(tableName, out descriptor))
				throw new KeyNotFoundException(Translate.DeveloperInfo("No descriptor found for table " + tableName));
			return descriptor;
		}

		/// <summary>
		/// Gets the foreign key constraint with the specified name.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="constraintName">Name of the constraint.</param>
		/// <returns>The constraint information.</returns>
		/// <exception cref="ArgumentOutOfRangeException">If there is no constraint by that name.</exception>
		public static ForeignKeyConstraint GetForeignKeyConstraintByName(this ISchemaMetadata metadata, string constraintName)
		{
			ForeignKeyConstraint constraint;
			if (metadata.TryGetForeignKeyConstraintByName(constraintName, out constraint))
				return constraint;
			throw new ArgumentOutOfRangeException("constraintName", Translate.DeveloperInfo("Unknown constraint " + constraintName));
		}

		/// <summary>
		/// Gets the ordered parameter names of a procedure's parameters.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="procedureName">Name of the procedure.</param>
		/// <returns>The parameters, or <c>null</c>.</returns>
		private static IList<string> GetProcedureParameterNames(this ISchemaMetadata metadata, string procedureName)
		{
			ProcedureDescriptor descriptor;
			return metadata.TryGetProcedureDescriptor(procedureName, out descriptor) ? descriptor.ParameterNames : null;
		}

		/// <summary>
		/// Gets the parameters to the specified table's delete sproc.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableName">The name of the table to look up.</param>
		/// <returns>The names of the sproc's parameters, in order of
		/// appearance in the method declaration.</returns>
		public static IList<string> GetDeleteSprocInfo(this ISchemaMetadata metadata, string tableName)
		{
			// All sproc lookups below rely on the "dp_<table>_<suffix>" naming convention and
			// return null, not an empty list, when no such procedure exists.
			return metadata.GetProcedureParameterNames("dp_" + tableName + "_del");
		}

		/// <summary>
		/// Gets the parameters to the specified table's get sproc.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableName">The name of the table to look up.</param>
		/// <returns>The names of the sproc's parameters, in order of
		/// appearance in the method declaration.</returns>
		public static IList<string> GetGetSprocInfo(this ISchemaMetadata metadata, string tableName)
		{
			return metadata.GetProcedureParameterNames("dp_" + tableName + "_get");
		}

		/// <summary>
		/// Gets the parameters to the specified table's insert sproc.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableName">The name of the table to look up.</param>
		/// <returns>The names of the sproc's parameters, in order of
		/// appearance in the method declaration.</returns>
		public static IList<string> GetInsertSprocInfo(this ISchemaMetadata metadata, string tableName)
		{
			return metadata.GetProcedureParameterNames("dp_" + tableName + "_ins");
		}

		/// <summary>
		/// Gets the parameters to the specified table's update sproc.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableName">The name of the table to look up.</param>
		/// <returns>The names of the sproc's parameters, in order of
		/// appearance in the method declaration.</returns>
		public static IList<string> GetUpdateSprocInfo(this ISchemaMetadata metadata, string tableName)
		{
			return metadata.GetProcedureParameterNames("dp_" + tableName + "_upd");
		}

		/// <summary>
		/// Gets the columns present in the specified usage view.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableName">The name of the table to look up.</param>
		/// <returns>The names of the columns present in the view, in order of
		/// appearance in the SELECT statement.</returns>
		public static IList<string> GetUsageViewInfo(this ISchemaMetadata metadata, string tableName)
		{
			return metadata.GetProcedureParameterNames("dp_" + tableName + "_usage");
		}

		/// <summary>
		/// Sorts a collection of entities so that their foreign keys would stay
		/// intact if inserted in the specified order.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="entities">The entities.</param>
		/// <returns>The same entities, sorted.</returns>
		/// <remarks>The sort is stable with regard to unrelated entities.</remarks>
		public static IList<IEntity> SortEntities(this ISchemaMetadata metadata, ICollection<IEntity> entities)
		{
			// First, determine what order the tables need to be loaded in. This is determined by their foreign key relationships.
			var depths = CalculateDepths(metadata, entities.Select(entity => entity.TableName).Distinct().ToArray());
			// Sorting a copy leaves the caller's collection untouched.
			var orderedEntities = new List<IEntity>(entities);
			orderedEntities.Sort((x, y) =>
				{
					// Every entity's TableName must be among the names passed to CalculateDepths,
					// which holds because both come from the same entities.
					int result = depths[x.TableName].CompareTo(depths[y.TableName]);
					if (result == 0)
						result = string.Compare(x.TableName, y.TableName, StringComparison.InvariantCulture);
					return result;
				});

			return orderedEntities;
		}

		/// <summary>
		/// Sorts a collection of table names so that their tables' foreign keys
		/// would stay intact if inserted in the specified order.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableNames">The table names.</param>
		/// <returns>The same tables, sorted</returns>
		/// <remarks>The sort is stable with regard to unrelated tables.</remarks>
		public static IEnumerable<string> SortTableNames(this ISchemaMetadata metadata, ICollection<string> tableNames)
		{
			// First, determine what order the tables need to be loaded in. This is determined by their foreign key relationships.
			var depths = CalculateDepths(metadata, tableNames.Distinct().ToArray());
			// Duplicate names are collapsed into the single dictionary entry for each table.
			var orderedTableNames = new List<string>(depths.Keys);
			orderedTableNames.Sort((x, y) =>
				{
					int result = depths[x].CompareTo(depths[y]);
					if (result == 0)
						result = string.Compare(x, y, StringComparison.InvariantCulture);
					return result;
				});
			return orderedTableNames;
		}

		/// <summary>
		/// Calculates the depths of tables based on the foreign key constraints.
		/// </summary>
		/// <remarks>
		/// The tables with the most downstream relationships are considered "greater".  They
		/// must be loaded after the others.
		/// </remarks>
		/// <param name="metadata">The metadata.</param>
		/// <param name="tableNames">The names of the tables to consider.</param>
		/// <returns>A dictionary mapping table names to their depths.  Depth is 1 or greater.</returns>
		private static Dictionary<string, int> CalculateDepths(ISchemaMetadata metadata, ICollection<string> tableNames)
		{
			var depths = new Dictionary<string, int>();
			// Dictionary.Add throws on a duplicate name, so SortEntities and SortTableNames pass
			// each table name only once.
			foreach (var tableName in tableNames)
				depths.Add(tableName, 0);
			// Seeding every table at 0 first lets the recursion ignore referenced tables outside
			// the set; only tables in tableNames ever get a depth.
			foreach (var tableName in tableNames)
				SetDepthRecursively(metadata, tableName, depths, 1);

			return depths;
		}

		private static void SetDepthRecursively(ISchemaMetadata metadata, string name, IDictionary<string, int> depths, int proposedDepth)
		{
			int existingDepth;
			// Tables outside the requested set are not tracked and do not pass depth on to their
			// dependents.
			if (!depths.TryGetValue(name, out existingDepth))
				return;
			// A table only deepens: revisiting with a smaller or equal proposal stops the walk,
			// keeping its longest path. For example, A referenced by B, and B by C, gives depths
			// 1, 2 and 3.
			if (existingDepth >= proposedDepth)
				return;
			// A negative depth marks a table still on the current recursion path, so reaching it
			// again means a foreign key cycle.
			if (existingDepth < 0)
				throw new InvalidOperationException("Infinite recursion at table " + name + " while examining foreign key relationships.");

			// The negative sign is the "in progress" marker checked above; it is overwritten with
			// the positive depth once all dependents are done.
			depths[name] = -proposedDepth;

			foreach (var constraint in metadata.GetForeignKeyConstraintsOf(name))
			{
				// Self-references are skipped so a table referencing itself is not reported as a
				// cycle.
				if (constraint.ForeignKeyTableName == name)
					continue;

				// Each referencing table must load after this one, so it is pushed at least one
				// level deeper.
				SetDepthRecursively(metadata, constraint.ForeignKeyTableName, depths, proposedDepth + 1);
			}

			depths[name] = proposedDepth;
		}

		/// <summary>
		/// Gets a string representing all of the in-memory configuration.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		/// <returns>The description.</returns>
		public static string DumpContents(ISchemaMetadata metadata)
		{
			StringBuilder contents = new StringBuilder();
			foreach (var table in metadata.AllTableDescriptors)
			{
				contents.AppendLine();
				contents.AppendFormat("{0} : {1}", table.Name, table.Type);
				foreach (var column in table.Columns)
				{
					// Looking the column up again by name gives the keyed collection's entry for
					// that name rather than the enumerated one.
					var originalColumn = table.Columns[column.Name];
					contents.AppendLine();
					contents.AppendFormat("  {0,-60} {1} {2}",
					                      column.Name,
					                      originalColumn.Immutable ? "RO" : "RW",
					                      originalColumn.ValueOnAdd);
				}
				contents.AppendLine();
			}

			contents.AppendLine();

			foreach (var procedure in metadata.AllProcedures)
			{
				contents.AppendLine();
				contents.AppendFormat("Stored Procedure: {0}({1})", procedure.Name, string.Join(", ", procedure.ParameterNames));
			}

			contents.AppendLine();

			return contents.ToString();
		}

		/// <summary>
		/// Looks for DataConstraintTestScheduler methods in the specified assemblies, and
		/// constructs an IDataConstraintTestScheduler based on each.
		/// </summary>
		/// <param name="constraintAssemblies">Assemblies to search.</param>
		/// <returns>An enumeration of scheduler objects.</returns>
		/// <exception cref="InvalidOperationException">If the assemblies contain schedulers with colliding names.</exception>
		public static IEnumerable<IDataConstraintTestScheduler> LoadConstraintTestSchedulers(IEnumerable<Assembly> constraintAssemblies)
		{
			var names = new HashSet<string>();
			foreach (var assembly in constraintAssemblies)
			{
				foreach (var t in assembly.GetTypes())
				{
					// Only types marked with ContainsConstraintSchedulersAttribute are scanned;
					// inherited attributes are not considered.
					if (t.GetCustomAttributes(typeof(ContainsConstraintSchedulersAttribute), false).Length == 0)
						continue;

					// Instance methods are excluded because the scheduler is invoked with a null
					// target.
					foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic))
					{
						var changeTargets =
							m.GetCustomAttributes(typeof(MayScheduleChangesToAttribute), false)
							 .Cast<MayScheduleChangesToAttribute>()
							 .Select(a => a.EntityName)
							 .Distinct()
							 .ToArray();

						// Tests cover explicit SchedulesTestOf entities plus every change target
						// not flagged WriteOnly, since a target that is also read must be tested
						// too.
						var tests =
							m.GetCustomAttributes(typeof(SchedulesTestOfAttribute), false)
							 .Cast<SchedulesTestOfAttribute>()
							 .Select(a => a.EntityName)
							 .Concat(
								 m.GetCustomAttributes(typeof(MayScheduleChangesToAttribute), false)
								  .Cast<MayScheduleChangesToAttribute>()
								  .Where(a => !a.WriteOnly)
								  .Select(a => a.EntityName))
							 .Distinct()
							 .ToArray();

						// Methods with neither attribute are ordinary helpers and are not
						// schedulers.
						if (!changeTargets.Any() && !tests.Any())
							continue;

						System.Diagnostics.Trace.Assert(m.DeclaringType != null);

						// A DisplayName attribute overrides the default "Type.Method" name, so two
						// methods can collide through matching display names.
						string name = GetDisplayNameAttributeValue(m) ?? (m.DeclaringType.Name + "." + m.Name);
						string description = GetDescriptionAttributeValue(m) ?? string.Empty;
						var result = new ConstraintTestSchedulerFromMethod(
							name,
							description,
							tests,
							changeTargets,
							m);

						// The check runs before yield, so schedulers already returned stay
						// returned when a later duplicate throws; enumerating twice starts with a
						// fresh name set.
						if (names.Contains(name))
							throw new InvalidOperationException("Duplicate data constraint test scheduler name: " + name);
						names.Add(name);

						yield return result;
					}
				}
			}
		}

		/// <summary>
		/// An IDataConstraintTestScheduler wrapper for a Common Business Logic method.
		/// </summary>
		private sealed class ConstraintTestSchedulerFromMethod : IDataConstraintTestScheduler
		{
			private readonly MethodInfo _method;

			/// <summary>
			/// Initializes a new instance of the <see cref="ConstraintTestSchedulerFromMethod"/> class.
			/// </summary>
			/// <param name="name">The constraint scheduler's name.</param>
			/// <param name="description">The constraint scheduler's description.</param>
			/// <param name="referencedEntities">The referenced entities.</param>
			/// <param name="modifiedEntities">The modified entities.</param>
			/// <param name="method">The method.</param>
			public ConstraintTestSchedulerFromMethod(string name, string description, IEnumerable<string> referencedEntities, IEnumerable<string> modifiedEntities, MethodInfo method)
			{
				Name = name;
				Description = description;
				// Copying into arrays fixes the targets at construction, independent of the
				// caller's sequences.
				TestTargets = referencedEntities.ToArray();
				ChangeTargets = modifiedEntities.ToArray();
				_method = method;
			}

			/// <summary>
			/// Gets the name.
			/// </summary>
			/// <value>The name.</value>
			public string Name { get; private set; }

			/// <summary>
			/// Gets the description.
			/// </summary>
			/// <value>The description.</value>
			public string Description { get; private set; }

			/// <summary>
			/// Gets a list of tables for which constraint tests are scheduled.
			/// </summary>
			/// <value>The test targets.</value>
			public ICollection<string> TestTargets { get; private set; }

			/// <summary>
			/// Gets a list of tables that may be modified by the constraint tests.
			/// </summary>
			/// <value>The change targets.</value>
			public ICollection<string> ChangeTargets { get; private set; }

			/// <summary>
			/// Invokes the constraint scheduler method.
			/// </summary>
			/// <param name="context">The context.</param>
			/// <param name="changes">The changes to examine.</param>
			public void ScheduleDataConstraintTest(CommonRequestContext context, DataSet changes)
			{
				try
				{
					// The method must be static and take exactly a context and a DataSet in that
					// order; any other signature fails at invocation.
					_method.Invoke(null, new object[]
						{
							context,
							changes
						});
				}
				catch (TargetInvocationException ex)
				{
					// Rethrowing the inner exception hides the reflection wrapper, so callers see
					// the scheduler's own exception type; its original stack trace is kept first.
					var inner = ex.InnerException;
					ReflectionTools.PreserveStackTrace(inner);
					throw inner;
				}
			}
		}

		/// <summary>
		/// Gets the description attribute value from a MemberInfo object.
		/// </summary>
		/// <param name="info">The member info.</param>
		/// <returns>The attribute value, or a null reference if a description attribute was not specified for the info.</returns>
		[CanBeNull]
		private static string GetDescriptionAttributeValue([NotNull] MemberInfo info)
		{
			var descriptionAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(info, typeof(DescriptionAttribute));
			return descriptionAttribute != null ? descriptionAttribute.Description : null;
		}

		/// <summary>
		/// Gets the display name attribute value from a MemberInfo object.
		/// </summary>
		/// <param name="info">The member info.</param>
		/// <returns>The attribute value, or a null reference if a display name attribute was not specified for the info.</returns>
		[CanBeNull]
		private static string GetDisplayNameAttributeValue([NotNull] MemberInfo info)
		{
			var displayNameAttribute = (DisplayNameAttribute)Attribute.GetCustomAttribute(info, typeof(DisplayNameAttribute));
			return displayNameAttribute != null ? displayNameAttribute.DisplayName : null;
		}
	}
}
