/*
 * Fills in the original due date of project extensions before they are saved.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{


	[UsedImplicitly]
	internal class ProjectExtensionModule : ServerTableModuleBase
	{
		public ProjectExtensionModule(DataSet data, ServerTableModuleContext context): base(new ProjectExtension(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Meant to run before the update is sent. For each added or modified row with a null or
		/// DBNull original due date, the current due date is copied into it, so an existing
		/// original date is never overwritten.
		/// </summary>
		public void PerformPreUpdateModifications()
		{
			//** Get all modified and inserted extensions and update the original_due_date column if null
			var rows = Table.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			foreach (var row in rows)
			{
				var originalDueDate = row[(string)ProjectExtensionEntity.OriginalDueDate];
				if (originalDueDate == null || originalDueDate.Equals(DBNull.Value))
				{
					row[(string)ProjectExtensionEntity.OriginalDueDate] = row[(string)ProjectExtensionEntity.DueDate];
				}
			}
		}
	}
}
