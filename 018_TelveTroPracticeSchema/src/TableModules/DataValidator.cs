using System.Data;


namespace TelveTro.PracticeSchema.TableModules
{

    public static class DataValidator
    {
#pragma warning disable SA1649 // File name must match first type name
        /// <summary>
        /// Picks the oldest version a row can supply, for comparing current values against what was
        /// loaded.
        /// </summary>
        public static DataRowVersion EarliestRowVersion(DataRow row)
        {
            /**
             * Row has been added, Default = Current
             * Row hasn't been added but doesn't have original version, just return default
             **/
            if (row.RowState != DataRowState.Added && row.HasVersion(DataRowVersion.Original))
            {
                return DataRowVersion.Original;
            }

            // Also reached for unchanged rows lacking an Original version.
            return DataRowVersion.Default;
        }
    }
#pragma warning restore SA1649 // File name must match first type name
}
