using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
    /// <summary>
    /// Table Tracking_Description.
    /// </summary>
    public class TrackingDescription : DescriptionTableModule {
        /// <summary>
        /// The User defined start index.
        /// </summary>
        private const int UserDefinedStartIndex = 1001;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingDescription"/> type.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="dataService">
        /// The data service.
        /// </param>
        public TrackingDescription(
            DataSet data,
            IDataService dataService)
            : base(
                  data,
                  "Tracking_Description",
                  dataService) {
        }

        /// <inheritdoc />
        public override bool DataValidation(DataRow row) {
            // Only changed rows of system entries are flagged; an unchanged system row passes, and
            // new rows have no original key so they never count as system-defined.
            if ((row.RowState != DataRowState.Unchanged) && IsSystemDefinedRow(row)) {
                row.RowError = PracticeSchemaStrings.TrackingDescription_ChangeError(DataService.LanguageProvider.Language);
            }

            // Base validation runs even after an error is set, so its own errors can be added; the
            // result is read from the row's error state rather than the base return value.
            base.DataValidation(row);

            return !row.HasErrors;
        }

        /// <summary>
        /// Determines if a row is system defined.
        /// </summary>
        /// <param name="row">System defined row check.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool IsSystemDefinedRow(DataRow row) {
            if (row.HasVersion(DataRowVersion.Original)) {
                // The original key is used, so changing the key of a built-in row cannot move it
                // into the user-defined range.
                var key = (int)row[TrackingDescriptionEntity.TrackingDescriptionKey, DataRowVersion.Original];

                // Keys 0 through 1000 are system-defined; 1001 and above, or negative keys, are
                // user-defined.
                return (key < UserDefinedStartIndex) && key >= 0;
            }

            return false;
        }
    }
}
