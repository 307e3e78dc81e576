/*
 * Describes the Staff table to the schema framework and supplies staff-centred office security
 * helpers. Column descriptors are created lazily in static fields, and ColumnDescriptors gathers
 * them into one collection shared by every Staff instance. CanDelete asks the data service where a
 * staff key is used. The office methods read an authorization token's privileges and office key,
 * either to answer yes or no (HasOfficeRights) or to build query Expressions that callers attach
 * to their own queries; for those builders a null result means no restriction. The
 * ICommonDataService overloads take the token from dataService.Authorization and delegate, and
 * StaffKeysInFilter turns a saved staff filter into an ordered list of staff keys.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    #region using statements

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Schema;
    using TelveTro.Common.Security;
    using TelveTro.Common.TypedDataSets;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.Resources;
    using JetBrains.Annotations;

    #endregion using statements

    /// <summary>
    /// Table: Staff
    /// Type: Security
    /// </summary>
    public class Staff : TableModuleBase
    {
        #region Fields

        /// <summary>
        /// Each descriptor field starts null and is filled on the first read of its matching static
        /// property; after that, every caller gets the same instance.
        /// </summary>
        private static StringColumnDescriptor _StaffIdColumnDescriptor;
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static StringColumnDescriptor _UserNameColumnDescriptor;
        private static StringColumnDescriptor _FirstNameColumnDescriptor;
        private static StringColumnDescriptor _MiddleNameColumnDescriptor;
        private static StringColumnDescriptor _LastNameColumnDescriptor;
        private static FormattedTextColumnDescriptor _SocialSecurityNumberColumnDescriptor;
        private static ByteArrayColumnDescriptor _PhotographColumnDescriptor;
        private static StringColumnDescriptor _CommentsColumnDescriptor;
        private static DateTimeColumnDescriptor _DateHiredColumnDescriptor;
        private static DateTimeColumnDescriptor _DateLeftColumnDescriptor;
        private static DateTimeColumnDescriptor _DateEducationMetColumnDescriptor;
        private static DateTimeColumnDescriptor _DateExamPassedColumnDescriptor;
        private static DateTimeColumnDescriptor _DateExperienceMetColumnDescriptor;
        private static DateTimeColumnDescriptor _DateCertifiedColumnDescriptor;
        private static StringColumnDescriptor _CertificationNumberColumnDescriptor;
        private static KeyColumnDescriptor _StaffStatusKeyColumnDescriptor;
        private static KeyColumnDescriptor _StaffLevelKeyColumnDescriptor;
        private static KeyColumnDescriptor _OfficeKeyColumnDescriptor;
        private static KeyColumnDescriptor _DepartmentKeyColumnDescriptor;
        private static KeyColumnDescriptor _SupervisorStaffKeyColumnDescriptor;
        private static KeyColumnDescriptor _ContactKeyColumnDescriptor;
        /// <summary>
        /// Cached collection of all 22 descriptors. ColumnDescriptors builds it once from the
        /// static properties, so it holds the same instances those properties return.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Staff"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dataService">The data service.</param>
        public Staff(DataSet data, IDataService dataService)
            : base(data, "Staff", dataService)
        {
        }

        #endregion Constructors

        #region Properties

        #region ColumnDescriptors

        #region StaffIdColumnDescriptor

        /// <summary>
        /// StaffId is the only Staff descriptor that uses the AlphaNumeric style with upper casing.
        /// It is also one of two descriptors, with Description, whose first flag after the entity
        /// descriptor is true.
        /// </summary>
        public static StringColumnDescriptor StaffIdColumnDescriptor
        {
            get
            {
                if (_StaffIdColumnDescriptor == null)
                {
                    // Each property wraps the matching StaffEntity descriptor and adds
                    // table-module settings passed positionally. The string columns after
                    // Description all share the same argument pattern.
                    _StaffIdColumnDescriptor = new StringColumnDescriptor(StaffEntity.StaffIdColumnDescriptor, true, true, 1, false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
                }

                return _StaffIdColumnDescriptor;
            }
        }

        #endregion StaffIdColumnDescriptor

        #region DescriptionColumnDescriptor

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // Description has the same first flag set as StaffId, but it uses the General
                    // style and normal casing.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(StaffEntity.DescriptionColumnDescriptor, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _DescriptionColumnDescriptor;
            }
        }

        #endregion DescriptionColumnDescriptor

        #region UserNameColumnDescriptor

        public static StringColumnDescriptor UserNameColumnDescriptor
        {
            get
            {
                if (_UserNameColumnDescriptor == null)
                {
                    // UserName, the three name parts, Comments and CertificationNumber all use
                    // this same pattern of false flags, General style and normal casing.
                    _UserNameColumnDescriptor = new StringColumnDescriptor(StaffEntity.UserNameColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _UserNameColumnDescriptor;
            }
        }

        #endregion UserNameColumnDescriptor

        #region FirstNameColumnDescriptor

        public static StringColumnDescriptor FirstNameColumnDescriptor
        {
            get
            {
                if (_FirstNameColumnDescriptor == null)
                {
                    _FirstNameColumnDescriptor = new StringColumnDescriptor(StaffEntity.FirstNameColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _FirstNameColumnDescriptor;
            }
        }

        #endregion FirstNameColumnDescriptor

        #region MiddleNameColumnDescriptor

        public static StringColumnDescriptor MiddleNameColumnDescriptor
        {
            get
            {
                if (_MiddleNameColumnDescriptor == null)
                {
                    _MiddleNameColumnDescriptor = new StringColumnDescriptor(StaffEntity.MiddleNameColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _MiddleNameColumnDescriptor;
            }
        }

        #endregion MiddleNameColumnDescriptor

        #region LastNameColumnDescriptor

        public static StringColumnDescriptor LastNameColumnDescriptor
        {
            get
            {
                if (_LastNameColumnDescriptor == null)
                {
                    _LastNameColumnDescriptor = new StringColumnDescriptor(StaffEntity.LastNameColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _LastNameColumnDescriptor;
            }
        }

        #endregion LastNameColumnDescriptor

        #region SocialSecurityNumberColumnDescriptor

        public static FormattedTextColumnDescriptor SocialSecurityNumberColumnDescriptor
        {
            get
            {
                if (_SocialSecurityNumberColumnDescriptor == null)
                {
                    // The SSN column uses FormattedTextColumnDescriptor with FormatType.Ssn. Its
                    // other arguments are identical to the plain string columns such as Comments.
                    _SocialSecurityNumberColumnDescriptor = new FormattedTextColumnDescriptor(StaffEntity.SocialSecurityNumberColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal, FormatType.Ssn);
                }

                return _SocialSecurityNumberColumnDescriptor;
            }
        }

        #endregion SocialSecurityNumberColumnDescriptor

        #region PhotographColumnDescriptor

        public static ByteArrayColumnDescriptor PhotographColumnDescriptor
        {
            get
            {
                if (_PhotographColumnDescriptor == null)
                {
                    // The photograph is held as a byte array, and both flags are off.
                    _PhotographColumnDescriptor = new ByteArrayColumnDescriptor(StaffEntity.PhotographColumnDescriptor, false, false);
                }

                return _PhotographColumnDescriptor;
            }
        }

        #endregion PhotographColumnDescriptor

        #region CommentsColumnDescriptor

        public static StringColumnDescriptor CommentsColumnDescriptor
        {
            get
            {
                if (_CommentsColumnDescriptor == null)
                {
                    _CommentsColumnDescriptor = new StringColumnDescriptor(StaffEntity.CommentsColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _CommentsColumnDescriptor;
            }
        }

        #endregion CommentsColumnDescriptor

        #region DateHiredColumnDescriptor

        public static DateTimeColumnDescriptor DateHiredColumnDescriptor
        {
            get
            {
                if (_DateHiredColumnDescriptor == null)
                {
                    // All six date columns share this shape: the entity descriptor plus two false
                    // flags.
                    _DateHiredColumnDescriptor = new DateTimeColumnDescriptor(StaffEntity.DateHiredColumnDescriptor, false, false);
                }

                return _DateHiredColumnDescriptor;
            }
        }

        #endregion DateHiredColumnDescriptor

        #region DateLeftColumnDescriptor

        public static DateTimeColumnDescriptor DateLeftColumnDescriptor
        {
            get
            {
                if (_DateLeftColumnDescriptor == null)
                {
                    _DateLeftColumnDescriptor = new DateTimeColumnDescriptor(StaffEntity.DateLeftColumnDescriptor, false, false);
                }

                return _DateLeftColumnDescriptor;
            }
        }

        #endregion DateLeftColumnDescriptor

        #region DateEducationMetColumnDescriptor

        public static DateTimeColumnDescriptor DateEducationMetColumnDescriptor
        {
            get
            {
                if (_DateEducationMetColumnDescriptor == null)
                {
                    _DateEducationMetColumnDescriptor = new DateTimeColumnDescriptor(StaffEntity.DateEducationMetColumnDescriptor, false, false);
                }

                return _DateEducationMetColumnDescriptor;
            }
        }

        #endregion DateEducationMetColumnDescriptor

        #region DateExamPassedColumnDescriptor

        public static DateTimeColumnDescriptor DateExamPassedColumnDescriptor
        {
            get
            {
                if (_DateExamPassedColumnDescriptor == null)
                {
                    _DateExamPassedColumnDescriptor = new DateTimeColumnDescriptor(StaffEntity.DateExamPassedColumnDescriptor, false, false);
                }

                return _DateExamPassedColumnDescriptor;
            }
        }

        #endregion DateExamPassedColumnDescriptor

        #region DateExperienceMetColumnDescriptor

        public static DateTimeColumnDescriptor DateExperienceMetColumnDescriptor
        {
            get
            {
                if (_DateExperienceMetColumnDescriptor == null)
                {
                    _DateExperienceMetColumnDescriptor = new DateTimeColumnDescriptor(StaffEntity.DateExperienceMetColumnDescriptor, false, false);
                }

                return _DateExperienceMetColumnDescriptor;
            }
        }

        #endregion DateExperienceMetColumnDescriptor

        #region DateCertifiedColumnDescriptor

        public static DateTimeColumnDescriptor DateCertifiedColumnDescriptor
        {
            get
            {
                if (_DateCertifiedColumnDescriptor == null)
                {
                    _DateCertifiedColumnDescriptor = new DateTimeColumnDescriptor(StaffEntity.DateCertifiedColumnDescriptor, false, false);
                }

                return _DateCertifiedColumnDescriptor;
            }
        }

        #endregion DateCertifiedColumnDescriptor

        #region CertificationNumberColumnDescriptor

        public static StringColumnDescriptor CertificationNumberColumnDescriptor
        {
            get
            {
                if (_CertificationNumberColumnDescriptor == null)
                {
                    _CertificationNumberColumnDescriptor = new StringColumnDescriptor(StaffEntity.CertificationNumberColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _CertificationNumberColumnDescriptor;
            }
        }

        #endregion CertificationNumberColumnDescriptor

        #region StaffStatusKeyColumnDescriptor

        public static KeyColumnDescriptor StaffStatusKeyColumnDescriptor
        {
            get
            {
                if (_StaffStatusKeyColumnDescriptor == null)
                {
                    // Key descriptors end with the name of the table the key belongs to, here
                    // Staff_Status. Their three flags are all false for every key column of this
                    // table.
                    _StaffStatusKeyColumnDescriptor = new KeyColumnDescriptor(StaffEntity.StaffStatusKeyColumnDescriptor, false, false, false, "Staff_Status");
                }

                return _StaffStatusKeyColumnDescriptor;
            }
        }

        #endregion StaffStatusKeyColumnDescriptor

        #region StaffLevelKeyColumnDescriptor

        public static KeyColumnDescriptor StaffLevelKeyColumnDescriptor
        {
            get
            {
                if (_StaffLevelKeyColumnDescriptor == null)
                {
                    _StaffLevelKeyColumnDescriptor = new KeyColumnDescriptor(StaffEntity.StaffLevelKeyColumnDescriptor, false, false, false, "Staff_Level");
                }

                return _StaffLevelKeyColumnDescriptor;
            }
        }

        #endregion StaffLevelKeyColumnDescriptor

        #region OfficeKeyColumnDescriptor

        public static KeyColumnDescriptor OfficeKeyColumnDescriptor
        {
            get
            {
                if (_OfficeKeyColumnDescriptor == null)
                {
                    _OfficeKeyColumnDescriptor = new KeyColumnDescriptor(StaffEntity.OfficeKeyColumnDescriptor, false, false, false, "Office");
                }

                return _OfficeKeyColumnDescriptor;
            }
        }

        #endregion OfficeKeyColumnDescriptor

        #region DepartmentKeyColumnDescriptor

        public static KeyColumnDescriptor DepartmentKeyColumnDescriptor
        {
            get
            {
                if (_DepartmentKeyColumnDescriptor == null)
                {
                    _DepartmentKeyColumnDescriptor = new KeyColumnDescriptor(StaffEntity.DepartmentKeyColumnDescriptor, false, false, false, "Department");
                }

                return _DepartmentKeyColumnDescriptor;
            }
        }

        #endregion DepartmentKeyColumnDescriptor

        #region SupervisorStaffKeyColumnDescriptor

        public static KeyColumnDescriptor SupervisorStaffKeyColumnDescriptor
        {
            get
            {
                if (_SupervisorStaffKeyColumnDescriptor == null)
                {
                    // The supervisor key names "Staff" itself, so this column points back into
                    // this same table.
                    _SupervisorStaffKeyColumnDescriptor = new KeyColumnDescriptor(StaffEntity.SupervisorStaffKeyColumnDescriptor, false, false, false, "Staff");
                }

                return _SupervisorStaffKeyColumnDescriptor;
            }
        }

        #endregion SupervisorStaffKeyColumnDescriptor

        #region ContactKeyColumnDescriptor

        public static KeyColumnDescriptor ContactKeyColumnDescriptor
        {
            get
            {
                if (_ContactKeyColumnDescriptor == null)
                {
                    _ContactKeyColumnDescriptor = new KeyColumnDescriptor(StaffEntity.ContactKeyColumnDescriptor, false, false, false, "Contact");
                }

                return _ContactKeyColumnDescriptor;
            }
        }

        #endregion ContactKeyColumnDescriptor

        #region ColumnDescriptors

        /// <summary>
        /// The first call reads every static property, which creates any descriptor not yet built.
        /// The array order becomes the collection's order.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                    {
                        StaffIdColumnDescriptor,
                        DescriptionColumnDescriptor,
                        UserNameColumnDescriptor,
                        FirstNameColumnDescriptor,
                        MiddleNameColumnDescriptor,
                        LastNameColumnDescriptor,
                        SocialSecurityNumberColumnDescriptor,
                        PhotographColumnDescriptor,
                        CommentsColumnDescriptor,
                        DateHiredColumnDescriptor,
                        DateLeftColumnDescriptor,
                        DateEducationMetColumnDescriptor,
                        DateExamPassedColumnDescriptor,
                        DateExperienceMetColumnDescriptor,
                        DateCertifiedColumnDescriptor,
                        CertificationNumberColumnDescriptor,
                        StaffStatusKeyColumnDescriptor,
                        StaffLevelKeyColumnDescriptor,
                        OfficeKeyColumnDescriptor,
                        DepartmentKeyColumnDescriptor,
                        SupervisorStaffKeyColumnDescriptor,
                        ContactKeyColumnDescriptor
                    });
                }

                return _columnDescriptors;
            }
        }

        #endregion ColumnDescriptors

        #endregion ColumnDescriptors

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns false as soon as the usage query reports any use of the key outside the listed
        /// exceptions. Otherwise it returns true.
        /// </summary>
        public override bool CanDelete(int key)
        {
            int primaryKey = key;

            // GetUsage returns a DataSet whose first table must carry usage_table_name and
            // usage_column_name columns, because the filter below reads both.
            DataSet usageDataSet = DataService.GetUsage("Staff", primaryKey);
            // The filter keeps every usage row except those where the column is staff_KEY and the
            // table is one of Practice_User, Staff_Rate_Table, Staff_Security_Group,
            // User_Preference or User_Session. For example, a row (User_Session, staff_KEY) is
            // dropped and does not block deletion. A row from Staff_Rate_Table under a different
            // column, or any row from a table outside the list, is kept and blocks deletion.
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1} OR {2:@} NOT IN ({3}, {4}, {5}, {6}, {7})", "usage_column_name", "staff_KEY", "usage_table_name", "Practice_User", "Staff_Rate_Table", "Staff_Security_Group", "User_Preference", "User_Session");
            // DataTable.Select applies the filter. An empty usage table, or one holding only
            // excepted rows, gives zero matches, so the method returns true.
            if (usageDataSet.Tables[0].Select(filter).Length > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the current staff's office key.
        /// </summary>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <returns>Null if the staff is not tied to a specific office or the office key of the current staff's office.</returns>
        /// <remarks>This method is for scenarios where the data service isn't available.</remarks>
        [CanBeNull]
        public static int? GetCurrentStaffOffice([NotNull] AuthorizationToken authorizationToken)
        {
            // A null token throws rather than yielding null. A null result therefore always means
            // the token itself has no office key.
            if (authorizationToken == null)
            {
                throw new ArgumentNullException("authorizationToken");
            }

            return authorizationToken.OfficeKey;
        }

        /// <summary>
        /// Determines if the supplied authorization token has office rights for the resource.
        /// </summary>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <param name="sameOfficePrivilege">The same office privilege.</param>
        /// <param name="otherOfficePrivilege">The other office privilege.</param>
        /// <param name="officeKeyFunction">The resource's office key.</param>
        /// <returns>True if the staff has rights in the current office or has rights to all offices; otherwise, false.</returns>
        /// <remarks>This method is for scenarios where the data service isn't available.</remarks>
        public static bool HasOfficeRights([NotNull] AuthorizationToken authorizationToken, [NotNull] Privilege sameOfficePrivilege, [NotNull] Privilege otherOfficePrivilege, [NotNull] Func<int?> officeKeyFunction)
        {
            if (authorizationToken == null)
            {
                throw new ArgumentNullException("authorizationToken");
            }

            if (sameOfficePrivilege == null)
            {
                throw new ArgumentNullException("sameOfficePrivilege");
            }

            if (otherOfficePrivilege == null)
            {
                throw new ArgumentNullException("otherOfficePrivilege");
            }

            if (officeKeyFunction == null)
            {
                throw new ArgumentNullException("officeKeyFunction");
            }

            // The other-office privilege short-circuits the check. Its holders get true without
            // HasSameOfficeRights running, so officeKeyFunction is never invoked for them.
            return authorizationToken.Privileges.HasRole(otherOfficePrivilege) || HasSameOfficeRights(authorizationToken, sameOfficePrivilege, officeKeyFunction);
        }

        /// <summary>
        /// Checks run in a fixed order: the same-office privilege first, then the token's office,
        /// then the resource's office. Failing the privilege ends the check with false.
        /// </summary>
        private static bool HasSameOfficeRights([NotNull] AuthorizationToken authorizationToken, [NotNull] Privilege sameOfficePrivilege, [NotNull] Func<int?> officeKeyFunction)
        {
            if (!authorizationToken.Privileges.HasRole(sameOfficePrivilege))
            {
                return false;
            }
            
            // Only reached once the same-office privilege is held. A token with no office then
            // passes without looking at the resource.
            if (!authorizationToken.OfficeKey.HasValue)
            {
                //the staff has rights to everything since there is no office, it is a global policy setting.
                return true;
            }

            // The delegate is invoked only here, after both earlier checks pass. Any lookup it
            // performs is therefore skipped for tokens without the privilege or without an office.
            int? officeKey = officeKeyFunction();
            if (!officeKey.HasValue)
            {
                //the resource has not yet been assigned to an office so everyone has access during the setup phase.
                return true;
            }

            // For example, a token with office 2 and a resource in office 2 gives true, while a
            // resource in office 5 gives false.
            return officeKey.Value == authorizationToken.OfficeKey.Value;
        }

        /// <summary>
        /// Returns a filter for client engagements that are restricted based on the supplied expression.
        /// </summary>
        /// <param name="restriction">The restriction.</param>
        /// <returns>The restriction adjusted with the engagement restriction.</returns>
        [NotNull]
        public static Expression ClientRestriction([NotNull] Expression restriction)
        {
            // Equals is used instead of == because this class uses == on Expressions to build
            // comparison expressions (as in OfficeSecurityRestriction) rather than to compare
            // references.
            if (Equals(restriction, null))
            {
                throw new ArgumentNullException("restriction");
            }

            // The caller's restriction is applied to the Client entity, which is then projected
            // down to ClientKey. The result matches rows whose ClientKey is in that set of client
            // keys.
            Expression engagementRestriction = Fields.ClientKey.In
            (
                Entities.Client.Restrict(restriction).DropAllBut(Fields.ClientKey)
            );

            return engagementRestriction;
        }

        /// <summary>
        /// Gets the current client engagement security restriction.
        /// </summary>
        /// <param name="authorizationToken">The authorization token.</param>
        /// <param name="otherOfficePrivilege">The privilege to check if the current staff can view engagements in other offices.</param>
        /// <param name="officeFieldReference">The office field reference.</param>
        /// <param name="expressionBuilder">An optional delegate to modify the resulting expression.</param>
        /// <returns>The client engagement restriction for the office field.</returns>
        [CanBeNull]
        public static Expression OfficeSecurityRestriction([NotNull] AuthorizationToken authorizationToken, [NotNull] Privilege otherOfficePrivilege, [NotNull] Expression officeFieldReference, [CanBeNull] Func<Expression, Expression> expressionBuilder)
        {
            if (authorizationToken == null)
            {
                throw new ArgumentNullException("authorizationToken");
            }

            if (otherOfficePrivilege == null)
            {
                throw new ArgumentNullException("otherOfficePrivilege");
            }

            // Holders of the other-office privilege get null, which tells callers to add no
            // restriction at all.
            if (authorizationToken.Privileges.HasRole(otherOfficePrivilege))
            {
                //has access to all engagements
                return null;
            }

            int? staffOffice = authorizationToken.OfficeKey;

            // A token without an office key also yields null. Null therefore has two causes: the
            // privilege, or no staff office.
            if (!staffOffice.HasValue)
            {
                //staff doesn't have an associated office so nothing to restrict
                return null;
            }

            // Past both checks, the work is handed to the int overload with the token's office
            // value.
            Expression restriction = OfficeSecurityRestriction(staffOffice.Value, officeFieldReference, expressionBuilder);
            return restriction;
        }
        /// <summary>
        /// Gets the current client engagement security restriction for a staff member's office.
        /// </summary>
        /// <param name="staffOffice">The current office for the staff</param>
        /// <param name="officeFieldReference">The office field reference.</param>
        /// <param name="expressionBuilder">An optional delegate to modify the resulting expression.</param>
        /// <returns>The client engagement restriction for the office field.</returns>
        [CanBeNull]
        public static Expression OfficeSecurityRestriction(int staffOffice, Expression officeFieldReference, Func<Expression, Expression> expressionBuilder)
        {
            // Builds an OR of "office field is null" and "office field equals the staff office".
            // For example, staffOffice 3 matches rows with office 3 or with no office. Rows with
            // no office are always included.
            Expression restriction = officeFieldReference.IsNull() | officeFieldReference == staffOffice;

            // When a builder is given, it receives the office restriction and its return value
            // replaces that restriction. OfficeSecurityClientEngagementRestriction uses this to
            // wrap the restriction in an engagement subquery.
            if (expressionBuilder == null)
            {
                return restriction;
            }

            return expressionBuilder(restriction);
        }

        /// <summary>
        /// Gets an expression for restricting engagements based on office security and client engagement access.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <returns>The expression to restrict client engagements.</returns>
        [CanBeNull]
        public static Expression OfficeSecurityClientEngagementRestriction([NotNull] ICommonDataService dataService)
        {
            // ORs two restrictions: clients whose own office field passes, and clients that have
            // an engagement whose office passes. Both halves check CSP_Data_Client_View_MOSO
            // against the same token, so both are null in the same cases.
            Expression restriction = OfficeSecurityRestriction(dataService, Privileges.CSP_Data_Client_View_MOSO, Fields.OfficeKey, null) |
                     OfficeSecurityRestriction(dataService, Privileges.CSP_Data_Client_View_MOSO, Fields.OfficeKey, officeRestriction => Fields.ClientKey.In(Entities.Engagement.Restrict(officeRestriction).DropAllBut(Fields.ClientKey)));
            return restriction;
        }

        [CanBeNull]
        public static Expression OfficeSecurityClientRestriction([NotNull] ICommonDataService dataService)
        {
            // Only the client's own office field is restricted here, without the engagement
            // alternative.
            Expression restriction = OfficeSecurityRestriction(dataService, Privileges.CSP_Data_Client_View_MOSO, Fields.OfficeKey, null);

            return restriction;
        }

        /// <summary>
        /// Gets the current staff's office key.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <returns>Null if the staff is not tied to a specific office or the office key of the current staff's office.</returns>
        [CanBeNull]
        public static int? GetCurrentStaffOffice([NotNull] ICommonDataService dataService)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            // Delegates to the token overload, which throws ArgumentNullException if
            // dataService.Authorization is null.
            return GetCurrentStaffOffice(dataService.Authorization);
        }

        /// <summary>
        /// Gets the current client engagement security restriction.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="otherOfficePrivilege">The privilege to check if the current staff can view engagements in other offices.</param>
        /// <param name="officeFieldReference">The office field reference.</param>
        /// <param name="expressionBuilder">An optional delegate to modify the resulting expression.</param>
        /// <returns>The client engagement restriction for the office field.</returns>
        [CanBeNull]
        public static Expression OfficeSecurityRestriction([NotNull] ICommonDataService dataService, [NotNull] Privilege otherOfficePrivilege, [NotNull] Expression officeFieldReference, [CanBeNull] Func<Expression, Expression> expressionBuilder)
        {
            // Passes dataService.Authorization to the token overload, which performs the null
            // checks on the token and on otherOfficePrivilege.
            return OfficeSecurityRestriction(dataService.Authorization, otherOfficePrivilege, officeFieldReference, expressionBuilder);
        }

        /// <summary>
        /// Combines the right to see one's own rows (matched through staffKeyField) with
        /// same-office and other-office rights for other staff's rows (matched through
        /// officeKeyField). The result is an Expression, where null means no restriction.
        /// </summary>
        [CanBeNull]
        public static Expression OfficeSecurityForSelfAndOthersRestriction([NotNull] ICommonDataService dataService, [NotNull] Privilege forSelfPrivilege, [NotNull] Expression staffKeyField, [NotNull] Privilege forOthersSameOfficePrivilege, [NotNull] Privilege forOthersOtherOfficePrivilege, [NotNull] Expression officeKeyField, [CanBeNull] Func<Expression, Expression> expressionBuilder = null)
        {
            PrivilegesBase privileges = dataService.Authorization.Privileges;
            bool forSelfPrivilegeHasRole = privileges.HasRole(forSelfPrivilege);
            bool forOthersOtherOfficePrivilegeHasRole = privileges.HasRole(forOthersOtherOfficePrivilege);
            bool forOthersSameOfficePrivilegeHasRole = privileges.HasRole(forOthersSameOfficePrivilege);
            // Holding all three privileges returns null, so the caller adds no restriction.
            if (forSelfPrivilegeHasRole && forOthersOtherOfficePrivilegeHasRole && forOthersSameOfficePrivilegeHasRole)
            {
                return null;
            }

            // Matches rows whose staff key field equals the token's StaffKey. It is used either to
            // include or to exclude the caller's own rows.
            Expression myDataRestriction = staffKeyField == dataService.Authorization.StaffKey;

            // With the same-office-others privilege, the office restriction is built against
            // forOthersOtherOfficePrivilege. It is therefore null when the token holds that
            // privilege or has no office.
            if (forOthersSameOfficePrivilegeHasRole)
            {
                Expression othersRestriction = OfficeSecurityRestriction(dataService, forOthersOtherOfficePrivilege, officeKeyField, expressionBuilder);
                if (!forSelfPrivilegeHasRole)
                {
                    // Without the self privilege, the caller's own rows are cut out of what the
                    // office restriction allows.
                    return othersRestriction & !myDataRestriction;
                }

                return othersRestriction;
            }

            // Reached only without the same-office-others privilege. Without the self privilege as
            // well, the result is false converted to an Expression.
            if (!forSelfPrivilegeHasRole)
            {
                return false;
            }

            // With only the self privilege, the restriction is just the caller's own rows.
            return myDataRestriction;
        }

        /// <summary>
        /// The result is true when editOtherOffice and editSameOffice are both false. It is also
        /// true when only editSameOffice is true, the staff has an office, that office differs from
        /// officeKey, and officeKey has a value or officeKeyIsModified is set. Every other
        /// combination gives false, including any call with editOtherOffice true.
        /// </summary>
        public static bool CheckUpdatePrivileges(int? officeKey, bool officeKeyIsModified, bool editSameOffice, bool editOtherOffice, int? authenticatedStaffsOfficeKey)
        {
            bool allowed = false;
            if (!editOtherOffice)
            {
                if (editSameOffice)
                {
                    if (authenticatedStaffsOfficeKey.HasValue)
                    {
                        // The lifted != on int? treats null and a value as different. So staff
                        // office 2 against officeKey 5 or against null both enter the first
                        // branch, while equal offices give false.
                        if (authenticatedStaffsOfficeKey != officeKey)
                        {
                            // Example: staff office 2 and officeKey null give true only when
                            // officeKeyIsModified is set. With officeKey 5, the result is true
                            // regardless of that flag.
                            allowed = officeKey.HasValue || officeKeyIsModified;
                        }
                        else
                        {
                            allowed = false;
                        }
                    }
                    else
                    {
                        allowed = false;
                    }
                }
                else
                {
                    allowed = true;
                }
            }

            return allowed;
        }

        /// <summary>
        /// Same decision shape as CheckUpdatePrivileges, but without the modified flag.
        /// </summary>
        public static bool CheckDeletePrivileges(int? officeKey, bool deleteSameOffice, bool deleteOtherOffice, int? authenticatedStaffsOfficeKey)
        {
            bool allowed = false;
            if (!deleteOtherOffice)
            {
                if (deleteSameOffice)
                {
                    if (authenticatedStaffsOfficeKey.HasValue)
                    {
                        if (authenticatedStaffsOfficeKey != officeKey)
                        {
                            // With differing offices, a null officeKey gives false here. The
                            // update check would instead allow that case when the key was
                            // modified.
                            allowed = officeKey.HasValue;
                        }
                        else
                        {
                            allowed = false;
                        }
                    }
                    else
                    {
                        allowed = false;
                    }
                }
                else
                {
                    allowed = true;
                }
            }

            return allowed;
        }

        /// <summary>
        /// Adding is decided by exactly the update rules, with the add flags passed in the edit
        /// positions.
        /// </summary>
        public static bool CheckAddPrivileges(int? officeKey, bool officeKeyIsModified, bool addSameOffice, bool addOtherOffice, int? authenticatedStaffsOfficeKey)
        {
            return CheckUpdatePrivileges(officeKey, officeKeyIsModified, addSameOffice, addOtherOffice, authenticatedStaffsOfficeKey);
        }

        /// <summary>
        /// Gets all the staff keys in the specified filter.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="filterId">The filter id.</param>
        /// <returns>The ids of the staff keys.</returns>
        /// <remarks>The service should not be currently running a query.</remarks>
        public static IList<int> StaffKeysInFilter(ICommonDataService dataService, int? filterId)
        {
            // Stays null when no id is given, leaving only the active-status restriction applied
            // below.
            FilterConfigurationDataSet.FilterRow filterRow = null;
            if (filterId.HasValue)
            {
                FilterConfigurationDataSet filterConfiguration = new FilterConfigurationDataSet();
                // The filter configuration is loaded through a cloned service, so the staff query
                // below runs on dataService itself.
                FilterProvider filterProvider = new FilterProvider(dataService.Clone());
                filterProvider.RefreshFilter(filterConfiguration);
                // FindByFilterID returns null when no row has that id. An unknown id therefore
                // falls back to applying no filter rather than throwing.
                filterRow = filterConfiguration.Filter.FindByFilterID(filterId.Value);
            }

            // This overload always limits results to active staff and sorts them by Description.
            return StaffKeysInFilter(dataService, filterRow, Fields.StaffStatusKey == StaffStatus.Active, Fields.Description);
        }

        /// <summary>
        /// Gets all the staff keys in the specified filter.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="filterRow">The filter row.</param>
        /// <param name="additionalStaffRestriction">An additional restriction on the staff.</param>
        /// <param name="order">The order.</param>
        /// <returns>The ids of the staff keys.</returns>
        /// <remarks>The service should not be currently running a query.</remarks>
        public static IList<int> StaffKeysInFilter([NotNull] ICommonDataService dataService, [CanBeNull] FilterConfigurationDataSet.FilterRow filterRow, [CanBeNull] Expression additionalStaffRestriction, [CanBeNull] params OrderingListElement[] order)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            Expression restriction = null;
            if (filterRow != null)
            {
                // A filter whose type lists anything other than Staff is rejected with
                // ArgumentException before any query runs.
                if (filterRow.FilterTypeRow.ListName != "Staff")
                {
                    throw new ArgumentException("Must be a staff filter.", "filterRow");
                }

                // The saved filter becomes an expression that is used as a subquery of staff keys.
                Expression filterExpression = dataService.FilterToExpression(filterRow);

                restriction = Fields.StaffKey.In(filterExpression);
            }

            IEnumerable<FieldReference> fields =new[] {Fields.StaffKey};
            // The order fields are added to the projected fields so that every sort column is part
            // of the query. Each order element's Expression is cast to FieldReference, and that
            // cast throws InvalidCastException for any other kind of expression.
            if (order != null && order.Length > 0)
            {
                fields = fields.Concat(Array.ConvertAll(order, element => (FieldReference)element.Expression));
            }

            // Applies the caller's restriction and the filter restriction to Staff, then keeps
            // only StaffKey plus the sort fields.
            Expression expression = Entities.Staff.Restrict(additionalStaffRestriction).Restrict(restriction).DropAllBut(fields);
            System.Data.DataTable sortedStaffs = dataService.QueryTable("Staff", expression, order);

            // The list is sized to the row count and filled in the order the query returns, so the
            // caller's ordering is preserved.
            List<int> staffKeys = new List<int>(sortedStaffs.Rows.Count);

            foreach (DataRow row in sortedStaffs.Rows)
            {
                // Unboxes staff_KEY to int. A DBNull in that column would throw
                // InvalidCastException.
                staffKeys.Add((int)row["staff_KEY"]);
            }

            return staffKeys;
        }

        /// <summary>
        /// Maps a row state to a localized security message, passing the literal "&lt;Staffs&gt;"
        /// and "&lt;Offices&gt;" as the two format arguments.
        /// </summary>
        public static string GetMultipleOfficeSecurityErrorMessage(CultureInfo cultureInfo, DataRowState action)
        {
            switch (action)
            {
                case DataRowState.Added:
                    return
                        StringFormatter.Format(
                            PracticeSchemaStrings.StaffSecurityConstraint_Staff_Add(cultureInfo), "<Staffs>", "<Offices>");
                case DataRowState.Deleted:
                    return
                        StringFormatter.Format(
                            PracticeSchemaStrings.StaffSecurityConstraint_Staff_Delete(cultureInfo), "<Staffs>", "<Offices>");
                case DataRowState.Modified:
                    return
                        StringFormatter.Format(
                            PracticeSchemaStrings.StaffSecurityConstraint_Staff_Edit(cultureInfo), "<Staffs>", "<Offices>");
                // Unchanged, Detached and any other state throw ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        #endregion Methods
    }
}
