/*
 * Runs the client query for a filter and turns each record into a GridRow, which is handed back
 * through ReportProgress together with the target grid. A null argument or a missing service
 * throws before any query is made. Cancellation is checked before each record.
 */
#region

using System;
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    [UsedImplicitly]
    public class GridLoader : GridLoaderBase<LoadClientArgument, LoadGridResult<GridRow>, GridRow>
    {

        protected override void DoWork(LoadClientArgument argument)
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

            var data = service.GetClientRecords(argument.FilterRow);
    
            foreach (IDataRecord row in data)
            {
                if(CancellationIsPending())
                {
                    // Rows reported so far stay in the grid, and the remaining records are
                    // dropped.
                    return;
                }

                // Records without a client key are skipped; the cast below expects the key column
                // to hold an int.
                if (!row["client_KEY"].Equals(DBNull.Value))
                {
                    var gridRow = new GridRow();
                    gridRow.Key = (int)row["client_KEY"];
                    gridRow.ID = row["client_id"].ToString();
                    gridRow.Sort = row["description"].ToString(); 
                    gridRow.Name = row["name_1"].ToString();
                    gridRow.FirstName = row["individual_first_name"].ToString();
                    gridRow.LastName = row["individual_last_name"].ToString();
                    gridRow.Email = row[(string)ContactEmailEntity.Email].ToString();

                    // The progress value is always 0; the call only serves to pass each row to the
                    // grid.
                    ReportProgress(0,
                              new LoadGridResult<GridRow>(argument.Grid, gridRow));
                }
            }
        }
    }
}
