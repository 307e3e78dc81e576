/*
 * Fills the staff grid in the background: after checking the argument and its service, it walks
 * the service's staff records for the chosen filter, checks for cancellation before each one, and
 * turns each keyed record into a GridRow.
 */
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
	/// <summary>Loads the staff records of the chosen filter into the grid, one row per progress report.</summary>
	public class GridLoader : GridLoaderBase<LoadStaffArgument, LoadGridResult<GridRow>, GridRow>
	{
		protected override void DoWork(LoadStaffArgument argument)
		{
			if (argument == null)
			{
				throw new ArgumentException("argument");
			}
			var service = argument.Service;
			if (service == null)
			{
				throw new ApplicationException(FileStrings.GridLoader_GridNoServiceException);
			}

			foreach (IDataRecord row in service.GetStaffRecords(argument.FilterRow))
			{
				if (CancellationIsPending())
				{
					return;
				}
				// Records with a DBNull staff_KEY are skipped; the other DBNull columns become
				// empty strings through ToString.
				if (!row["staff_KEY"].Equals(DBNull.Value))
				{
					var gridRow = new GridRow();
					gridRow.Key = (int)row["staff_KEY"];
					gridRow.ID = row["staff_id"].ToString();
					gridRow.Sort = row["description"].ToString();
					gridRow.FirstName = row["first_name"].ToString();
					gridRow.LastName = row["last_name"].ToString();
					gridRow.Email = row[(string)ContactEmailEntity.Email].ToString();
					ReportProgress(0, new LoadGridResult<GridRow>(argument.Grid, gridRow));
				}
			}
		}
	}
}
