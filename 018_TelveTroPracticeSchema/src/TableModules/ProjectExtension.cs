/*
 * Describes the columns of the Project_Extension table and checks that, within each project,
 * extension due dates increase with the extension number. Each column descriptor is built on first
 * read of its static property and cached in a static field, so every instance and the static
 * validator share the same objects. ColumnDescriptors gathers them by reading those properties,
 * which builds any not yet created. ValidateDates works only on DataTables passed to it and
 * records problems as column errors on rows of a separate result table, found by the extension
 * key.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Globalization;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.Resources;

    #endregion

    /// <summary>
    ///     Defines the ProjectExtension table.
    /// </summary>
    public class ProjectExtension : TableModuleBase
    {
        #region Fields

        /// <summary>
        /// Static caches behind the descriptor properties below; each stays null until its getter
        /// first runs, and from then on the getter returns that same object.
        /// </summary>
        private static KeyColumnDescriptor _projectKeyColumnDescriptor;
        private static IntegerColumnDescriptor _extensionNumberColumnDescriptor;
        private static DateTimeColumnDescriptor _dueDateColumnDescriptor;
        private static DateTimeColumnDescriptor _originalDueDateColumnDescriptor;

        /// <summary>
        /// Cache for ColumnDescriptors; it is filled by reading the descriptor properties, so each
        /// descriptor exists before the collection does.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        #endregion

        /// <summary>
        ///     Initializes a new instance of the ProjectExtension class.
        /// </summary>
        /// <param name="data">The containing DataSet.</param>
        /// <param name="dataService">The data service.</param>
        public ProjectExtension(DataSet data, IDataService dataService)
            : base(data, "Project_Extension", dataService)
        {}

        #region Properties

        /// <summary>
        ///     Gets the project key column descriptor.
        /// </summary>
        /// <value>The project key column descriptor.</value>
        public static KeyColumnDescriptor ProjectKeyColumnDescriptor
        {
            get
            {
                if (_projectKeyColumnDescriptor == null)
                {
                    _projectKeyColumnDescriptor = new KeyColumnDescriptor(ProjectExtensionEntity.ProjectKey, false, false,
                                                                          false, "Project");
                }
                return _projectKeyColumnDescriptor;
            }
        }

        /// <summary>
        ///     Gets the extension number column descriptor.
        /// </summary>
        /// <value>The extension number column descriptor.</value>
        public static IntegerColumnDescriptor ExtensionNumberColumnDescriptor
        {
            get
            {
                if (_extensionNumberColumnDescriptor == null)
                {
                    // The trailing values here are 0 and Int32.MaxValue, while the template
                    // extension table passes 1 in place of 0 for its extension number column.
                    _extensionNumberColumnDescriptor = new IntegerColumnDescriptor(
                        ProjectExtensionEntity.ExtensionNumber, false, false, 0, Int32.MaxValue);
                }
                return _extensionNumberColumnDescriptor;
            }
        }

        /// <summary>
        ///     Gets the due date column descriptor.
        /// </summary>
        /// <value>The due date column descriptor.</value>
        public static DateTimeColumnDescriptor DueDateColumnDescriptor
        {
            get
            {
                if (_dueDateColumnDescriptor == null)
                {
                    // DueDate passes true as its first flag, while OriginalDueDate below passes
                    // false for both; ValidateDates reads only DueDate.
                    _dueDateColumnDescriptor = new DateTimeColumnDescriptor(ProjectExtensionEntity.DueDate, true, false);
                }
                return _dueDateColumnDescriptor;
            }
        }

        /// <summary>
        ///     Gets the original due date column descriptor.
        /// </summary>
        /// <value>The original due date column descriptor.</value>
        public static DateTimeColumnDescriptor OriginalDueDateColumnDescriptor
        {
            get
            {
                if (_originalDueDateColumnDescriptor == null)
                {
                    _originalDueDateColumnDescriptor = new DateTimeColumnDescriptor(ProjectExtensionEntity.OriginalDueDate,
                                                                                    false,
                                                                                    false);
                }
                return _originalDueDateColumnDescriptor;
            }
        }

        #endregion

        #region ITableModule Members

        /// <summary>
        ///     Gets the <see
        ///      cref="T:TelveTro.Common.DataService.ColumnDescriptorCollection" />
        ///     for this table module.
        /// </summary>
        /// <value>The column descriptors.</value>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The collection receives the descriptors in this order: project key,
                    // extension number, due date, original due date.
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                            {ProjectKeyColumnDescriptor, ExtensionNumberColumnDescriptor, DueDateColumnDescriptor, OriginalDueDateColumnDescriptor});
                }
                return _columnDescriptors;
            }
        }

        #endregion

        /// <summary>
        ///     Validates the dates for project extensions.
        /// </summary>
        /// <param name="projectExtensionTable">
        ///     The project extension table.
        /// </param>
        /// <param name="resultTable">The table which will contain any errors.</param>
        /// <param name="language">The language to use for the message.</param>
        /// <param name="formatProvider">The format provider to use.</param>
        /// <returns>True if the data is valid; otherwise, false.</returns>
        public static bool ValidateDates(DataTable projectExtensionTable, DataTable resultTable,
                                         CultureInfo language, IFormatProvider formatProvider)
        {
            // Select with an empty filter returns the current rows (deleted rows are left out by
            // default), sorted by project key and then extension number. Rows of one project are
            // therefore adjacent and in extension order, which is what lets the loop compare each
            // row only with the one before it.
            DataRow[] extensions = projectExtensionTable.Select(String.Empty,
                                                                (string) ProjectExtensionEntity.ProjectKey + ", " +
                                                                (string) ProjectExtensionEntity.ExtensionNumber);
            // An empty table skips the loop, and a single row has nothing to compare with; in both
            // cases the result depends only on errors already present on the two tables.
            if (extensions.Length > 0)
            {
                DataRow previousExtension = extensions[0];
                // The DataColumn is resolved once from the first row's table; every row comes from
                // projectExtensionTable, so the same column object indexes each of them.
                DataColumn columnDueDate = previousExtension.Table.Columns[ProjectExtensionEntity.DueDate];
                for (int i = 1; i < extensions.Length; ++i)
                {
                    DataRow extension = extensions[i];

                    // Ensure extension due dates are ascending.
                    object previousKeyProject = previousExtension[ProjectExtensionEntity.ProjectKey];
                    object keyProject = extension[ProjectExtensionEntity.ProjectKey];
                    // A change of project key starts a new group, so the first extension of a
                    // project is never compared with the last extension of the one before.
                    // Example: rows sorted as (A,1), (A,2), (B,1) compare A1 with A2 but not A2
                    // with B1.
                    if (previousKeyProject.Equals(keyProject))
                    {
                        object dueDateObject = previousExtension[columnDueDate];
                        object extensionDueDateObject = extension[columnDueDate];

                        // A missing due date is DBNull, which fails the DateTime test, so no error
                        // is raised for that pair. The next pair then has the row without a date
                        // as its predecessor and is skipped as well. Example: A1 dated, A2 empty,
                        // A3 earlier than A1 produces no error.
                        if (dueDateObject is DateTime && extensionDueDateObject is DateTime)
                        {
                            var dueDate = (DateTime) dueDateObject;
                            var extensionDueDate = (DateTime) extensionDueDateObject;

                            // Equal dates also fail, so each extension must be strictly later than
                            // the one before it. If extension 2 is due on or before extension 1's
                            // date, both rows are flagged.
                            if (dueDate >= extensionDueDate) // Due dates are not ascending.
                            {
                                // Rows.Find searches the result table's primary key, so
                                // resultTable must have one that matches extension keys. A row
                                // missing from resultTable is not flagged. The earlier row's
                                // message is formatted with the later row's date.
                                DataRow result =
                                    resultTable.Rows.Find(
                                        previousExtension[ProjectExtensionEntity.ProjectExtensionKey]);
                                if (result != null)
                                {
                                    result.SetColumnError(ProjectExtensionEntity.DueDate,
                                                          StringFormatter.Format(
                                                              PracticeSchemaStrings.ErrorMessage_InvalidExtensionDueDateGreater(
                                                                  language),
                                                              new[] {extensionDueDate.ToString("d", formatProvider)}));
                                }
                                // The later row gets the companion message, built with the earlier
                                // row's date, so each side names the date it clashes with. Both
                                // dates use the short date pattern ("d") of formatProvider, while
                                // language selects the message text.
                                result =
                                    resultTable.Rows.Find(extension[ProjectExtensionEntity.ProjectExtensionKey]);
                                if (result != null)
                                {
                                    result.SetColumnError(ProjectExtensionEntity.DueDate,
                                                          StringFormatter.Format(
                                                              PracticeSchemaStrings.ErrorMessage_InvalidExtensionDueDateLess(
                                                                  language),
                                                              new[] {dueDate.ToString("d", formatProvider)}));
                                }
                            }
                        }
                    }
                    // This moves forward even when the pair was skipped, so each row is only ever
                    // compared with the row just before it in sort order.
                    previousExtension = extension;
                }
            }
            // The result reflects errors on the input table and the errors just written to
            // resultTable.
            return !projectExtensionTable.HasErrors && !resultTable.HasErrors;
        }
    }
}
