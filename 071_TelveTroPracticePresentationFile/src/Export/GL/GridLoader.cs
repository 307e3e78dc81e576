using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
	public class GridLoader :
		GridLoaderBase<LoadGLEntryArgument, LoadGridResult<GridRow>, GridRow>
	{
		#region Protected Functions
		/// <summary>
		/// Adds one preview row per kept entry and stops without reporting when cancellation is
		/// pending. Progress is the percentage of kept entries shown so far.
		/// </summary>
		protected override void DoWork(LoadGLEntryArgument argument)
		{
			if (argument == null)
			{
				throw new ArgumentNullException("argument");
			}

			if (!argument.StartDate.HasValue)
			{
				throw new ArgumentException(
					FileStrings.GridLoader_NullStartDateException,
					"argument");
			}

			if (!argument.EndDate.HasValue)
			{
				throw new ArgumentException(
					FileStrings.GridLoader_NullEndDateException,
					"argument");
			}

			IExportGLEntryService service = argument.Service;
			service.LoadEntries(argument.StartDate.Value, argument.EndDate.Value);

			ExportGLEntryOptionsInfo options = service.FindOptions();
			IEnumerable<GLEntryExportType> types =
				service.FindEntryTypesByMethod(options.AccountingMethod);

			// Counts the entries that are kept for display, so the percentage ends at 100.
			int totalCount = types.Sum(t =>
			{
				var list = new List<GLEntry>(service.FindEntries(t));
				RemoveUneededEntries(list);
				return list.Count;
			});
			int currentCount = 0;

			foreach (GLEntryExportType type in types)
			{
				var entryList = new List<GLEntry>(service.FindEntries(type));

				// Do not show entries where
				// - No Account was found
				// - No Debit AND Credit amounts
				// Unless all entries for this Entry Type are empty
				RemoveUneededEntries(entryList);

				foreach (GLEntry entry in entryList)
				{
					if (CancellationIsPending())
					{
						return;
					}

					var row = new GridRow(type);
					// The description is looked up by the loop's export type, while the exporter
					// looks it up by entry.Type.
					row.Description = service.FindEntryDescription(type);
					row.Account = entry.Account;
					row.CreditAmount = entry.CreditAmount;
					row.DebitAmount = entry.DebitAmount;

					if (string.IsNullOrEmpty(row.Account))
					{
						row.Account = Strings.GLEntryExportGridLoader_Unspecified;
					}

					currentCount++;
					ReportProgress(
						(int)(currentCount * 100m / totalCount),
						new LoadGridResult<GridRow>(
							argument.Grid, row));
				}
			}
		}

		/// <summary>
		/// Within one list, an empty entry is removed only when some non-empty entry has the same
		/// Type. A type whose entries are all empty keeps them all.
		/// </summary>
		private static void RemoveUneededEntries(ICollection<GLEntry> entries)
		{
			var deleteList = new List<GLEntry>();
			var displayTypes = new Dictionary<GLEntryExportType, object>();

			foreach (GLEntry entry in entries)
			{
				if (EntryIsEmpty(entry))
				{
					continue;
				}
				// The dictionary serves as a set, so its values are never read.
				displayTypes[entry.Type] = null;
			}

			foreach (GLEntry entry in entries)
			{
				if (EntryIsEmpty(entry) && displayTypes.ContainsKey(entry.Type))
				{
					deleteList.Add(entry);
				}
			}

			foreach (GLEntry entry in deleteList)
			{
				entries.Remove(entry);
			}
		}

		/// <summary>
		/// An entry counts as empty only when the account is missing and neither amount is set. An
		/// entry with an account but no amounts is kept.
		/// </summary>
		private static bool EntryIsEmpty(GLEntry entry)
		{
			return
				(string.IsNullOrEmpty(entry.Account)) &&
				(!entry.CreditAmount.HasValue) &&
				(!entry.DebitAmount.HasValue);
		}
		#endregion
	}
}
