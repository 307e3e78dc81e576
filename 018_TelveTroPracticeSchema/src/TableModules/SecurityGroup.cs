/*
 * Validates security groups, whose PrivilegeData string holds one '0' or '1' per privilege,
 * indexed by privilege key. DataValidation marks any change to the Administrator group, then calls
 * IsSecurityDependencyValid. That check confirms every enabled privilege has its parent enabled
 * and each dependency listed in the PrivilegeDependency table is met. On the first added or
 * modified row, it loads the privilege and dependency tables in one query and keeps them for the
 * life of the instance. CreatePath relies on that cache to turn a failing privilege into a
 * readable path.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using SecurityGroupEnum = TelveTro.PracticeSchema.Enumerations.SecurityGroup;

namespace TelveTro.PracticeSchema.TableModules
{
    public class SecurityGroup :
        TableModuleBase
    {
        /// <summary>
        /// Cached privilege and dependency tables, filled together on first need and never
        /// reloaded, so this instance does not see later edits to privilege definitions.
        /// </summary>
        private DataTable _privilegeTable;
        private DataTable _dependencyTable;

        #region Static Methods

        /// <summary>
        /// Builds the localized message for editing or deleting the Administrator group, passing
        /// "&lt;Staff&gt;" as its format argument.
        /// </summary>
        public static string GetAdministratorGroupEdit(CultureInfo language)
        {
            return
                StringFormatter.Format(
                    PracticeSchemaStrings.SecurityGroup_AdministratorSecurityGroupChangeOrDeleteError(
                        language), "<Staff>");
        }

        #endregion

        #region Column Descriptors

        private static StringColumnDescriptor _descriptionColumnDescriptor;
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_descriptionColumnDescriptor == null)
                {
                    _descriptionColumnDescriptor = new StringColumnDescriptor(
                        SecurityGroupEntity.Description,
                        true,
                        true,
                        1,
                        false,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal);
                }
                return _descriptionColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _privilegeStringColumnDescriptor;
        public static StringColumnDescriptor PrivilegeStringColumnDescriptor
        {
            get
            {
                if (_privilegeStringColumnDescriptor == null)
                {
                    _privilegeStringColumnDescriptor = new StringColumnDescriptor(
                        SecurityGroupEntity.PrivilegeData,
                        true,
                        false,
                        0,
                        false,
                        StringColumnDescriptor.Style.Numeric,
                        CharacterCasing.Normal);
                }
                return _privilegeStringColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                        {
                            DescriptionColumnDescriptor,
                            PrivilegeStringColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        #region Construction & Destruction

        public SecurityGroup(DataSet data, IDataService dataService) :
            base(data, Entities.SecurityGroup.Name, dataService)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the key from the Original version. An added row, which has none, is never treated
        /// as Administrator, while a modified or deleted one is judged by the key it was loaded
        /// with.
        /// </summary>
        public bool IsAdministratorSecurityGroup(DataRow row)
        {
            if (row.HasVersion(DataRowVersion.Original))
            {
                return
                    row.Field<SecurityGroupEnum>(SecurityGroupEntity.SecurityGroupKey,
                        DataRowVersion.Original)
                    == SecurityGroupEnum.Administrator;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when the row is valid or is neither added nor modified;
        /// otherwise it returns the path of the first privilege whose requirement is broken.
        /// PrivilegeData must be long enough to index every privilege key that is read, or
        /// Substring throws.
        /// </summary>
        public string IsSecurityDependencyValid(DataRow data)
        {
            if (data.RowState == DataRowState.Added || data.RowState == DataRowState.Modified)
            {
                if (_privilegeTable == null)
                {
                    DataSet ds = DataService.QueryTables(new[] {
                        new TableQuery(Entities.Privilege.Name, Entities.Privilege.Name),
                        new TableQuery(Entities.PrivilegeDependency.Name, Entities.PrivilegeDependency.Name) });
                    _privilegeTable = ds.Tables[Entities.Privilege.Name];
                    // A primary key on PrivilegeKey lets CreatePath use Rows.Find.
                    _privilegeTable.PrimaryKey = new[]
                    {_privilegeTable.Columns[PrivilegeEntity.PrivilegeKey]};
                    _dependencyTable = ds.Tables[Entities.PrivilegeDependency.Name];
                }

                string privilege_data = (string) data[SecurityGroupEntity.PrivilegeData];
                // Parent rule: a privilege is enabled but its parent is not. With data "0101",
                // privilege 3 under parent 2 fails, since position 3 is '1' and position 2 is '0'.
                // Only the first failure is returned.
                foreach (int privilege_key in
                    _privilegeTable.Rows.Cast<DataRow>()
                        .Select(dr => new
                                          {
                                              dr,
                                              privilegeKey =
                            (int)dr[PrivilegeEntity.PrivilegeKey]
                                          })
                        .Where(a => String.Compare(privilege_data.Substring(a.privilegeKey, 1), "1",
                            StringComparison.Ordinal) == 0)
                        .Where(a => String.Compare(privilege_data.Substring((int)a.dr[PrivilegeEntity.ParentPrivilegeKey], 1), "1",
                            StringComparison.Ordinal) != 0)
                        .Select(a => a.privilegeKey))
                {
                    return CreatePath(privilege_key);
                }
                // Dependency rule, applied only where the dependent privilege is enabled. The
                // required privilege is looked up by key, and rows[0] assumes it exists.
                foreach (DataRow dependency in _dependencyTable.Rows)
                {
                    int privilege_key = (int) dependency[PrivilegeDependencyEntity.PrivilegeKey];
                    int dependent_privilege_key =
                        (int) dependency[PrivilegeDependencyEntity.DependentPrivilegeKey];
                    if (String.Compare(privilege_data.Substring(dependent_privilege_key, 1), "1",
                        StringComparison.Ordinal) == 0)
                    {
                        DataSetExpressionFormatter formatter = new DataSetExpressionFormatter();
                        DataRow[] rows = _privilegeTable.Select(
                            String.Format(formatter, "{0:@} = {1}", PrivilegeEntity.PrivilegeKey,
                                privilege_key));
                        // A non-leaf requirement needs at least one enabled child, ignoring
                        // children that themselves depend on it. If privilege 10 has children 11
                        // and 12 and a dependency row links 10 to 12, only child 11 counts, so
                        // with 11 off the dependent fails.
                        if (rows[0][PrivilegeEntity.Leaf].ToString() == "0")
                        {
                            if (
                                _privilegeTable.Select(String.Format(formatter, "{0:@} = {1}",
                                    PrivilegeEntity.ParentPrivilegeKey, privilege_key)).Where(
                                        privilege =>
                                        _dependencyTable.Select(
                                            String.Format(formatter, "{0:@} = {1} AND {2:@} = {3}",
                                                PrivilegeDependencyEntity.PrivilegeKey,
                                                privilege[PrivilegeEntity.ParentPrivilegeKey],
                                                PrivilegeDependencyEntity.DependentPrivilegeKey,
                                                privilege[PrivilegeEntity.PrivilegeKey])).Length == 0)
                                .Count(privilege =>
                                    String.Compare(
                                        privilege_data.Substring(
                                            (int) privilege[PrivilegeEntity.PrivilegeKey],
                                            1), "1", StringComparison.Ordinal) == 0) == 0)
                            {
                                return CreatePath(dependent_privilege_key);
                            }
                        }
                        else
                        {
                            // A leaf requirement must be enabled itself: for dependency 10 to 25,
                            // with position 25 '1' and position 10 '0', the path for 25 is
                            // returned.
                            if (String.Compare(privilege_data.Substring(privilege_key, 1), "1", StringComparison.Ordinal) != 0)
                            {
                                return CreatePath(dependent_privilege_key);
                            }
                        }
                    }
                }
            }
            return String.Empty;
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Walks parents upward, pushing each description, until it reaches the privilege at
        /// Privileges.CSP.Position, whose own description is left out. A stack enumerates the
        /// last-pushed item first, so the join reads from the top ancestor down, for example
        /// "Patients / Edit" for Edit under Patients. An unknown key returns a localized
        /// unknown-privilege text instead.
        /// </summary>
        private string CreatePath(int privilegeKey)
        {
            var current_paths = new System.Collections.Generic.Stack<string>();
            DataRow row = _privilegeTable.Rows.Find(privilegeKey);
            if (row == null)
            {
                return PracticeSchemaStrings.SecurityGroup_UnknownPrivilege(DataService.LanguageProvider.Language);
            }
            do
            {
                current_paths.Push(row.Field<string>(PrivilegeEntity.Description));
                row = _privilegeTable.Rows.Find(row[PrivilegeEntity.ParentPrivilegeKey]);
            }
            while (row.Field<int>(PrivilegeEntity.PrivilegeKey) != Privileges.CSP.Position);

            return String.Join(" / ", current_paths);
        }

        #endregion

        #region TableModuleBase Overrides

        /// <summary>
        /// Unchanged rows skip the Administrator check, whose error goes on the whole row. A broken
        /// privilege requirement goes on the PrivilegeData column with the path inserted. Base
        /// validation follows, and true means no step left an error.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            if (row.RowState != DataRowState.Unchanged)
            {
                if (IsAdministratorSecurityGroup(row))
                {
                    row.RowError = GetAdministratorGroupEdit(DataService.LanguageProvider.Language);
                }
            }
            string missing_dependency_path = IsSecurityDependencyValid(row);
            if (!String.IsNullOrEmpty(missing_dependency_path))
            {
                row.SetColumnError(SecurityGroupEntity.PrivilegeData,
                    StringFormatter.Format(
                        PracticeSchemaStrings.SecurityGroup_RequiredPrivilegeNotEnabledError(
                            DataService.LanguageProvider.Language), missing_dependency_path));
            }
            base.DataValidation(row);
            return !row.HasErrors;
        }

        #endregion
    }
}
