/*
 * Builds and edits security-group permissions over one in-memory DataSet: fixed privileges come
 * from the Privilege tables, and one extra privilege row is generated for each report category and
 * each report definition under the print-reports privilege. A group's permission string is a run
 * of '0'/'1' flags. The first SecurityGroupEntity.PrivilegeData.Precision characters are stored on
 * the group row, and the tail is read from and written back to Report_Definition_Security_Group
 * rows. Initialize must run first, because OnInitialize sets DataService and calls
 * LoadReportSecurity, which builds the privilege rows that GetPrivilegeData and SetPrivilegeData
 * index into.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Holds the group, report-group, privilege and privilege-dependency tables of one DataSet. The
	/// privilege tables are rebuilt locally on each LoadReportSecurity, while the group tables are
	/// loaded from and saved to the data service.
	/// </summary>
	public class SecurityGroupSetupFacade : SetupFacade
	{
		public delegate void FacadeUpdatedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Static, so a listener hears successful updates from every instance, including the
		/// temporary facade built in CreateReportDefinitionSecurityGroup.
		/// </summary>
		public static event FacadeUpdatedEventHandler FacadeUpdated;

		/// <summary>
		/// Used two ways: as the Privilege key of the parent row for generated report privileges,
		/// and as the character index of that privilege's flag in the group's own permission
		/// string.
		/// </summary>
		private const int PrintReportsPrivilegeKey = 50;

		//Bug 10642: Synthetic column to get the Description of the Privilege
		//that is translated to the current language. This is used in the
		//MSGridBinder control.
		public const string DescriptionGetterColumnName = "DescriptionGetter";

		/// <summary>
		/// The group and report-group tables are the ones that are saved. Both raise
		/// ColumnChangedDirty once OnInitialize has run.
		/// </summary>
		private readonly DataTable _securityGroupTable;
		private readonly DataTable _reportDefinitionsSecurityGroupTable;
		/// <summary>
		/// Privilege rows from the service plus the generated report-category and report rows,
		/// whose keys start at PrivilegeData.Precision.
		/// </summary>
		private readonly DataTable _privilegeTable;
		private readonly DataTable _privilegeDependencyTable;
		/// <summary>
		/// Table module created in OnInitialize, so the administrator checks below need Initialize
		/// to have run first.
		/// </summary>
		private PracticeSchema.TableModules.SecurityGroup _securityGroup;
		/// <summary>
		/// Descriptions, not keys, of categories that have licensed reports; LoadReportSecurity
		/// matches category rows by description text.
		/// </summary>
		private IList<string> _licensedReportCategoryList;

		public SecurityGroupSetupFacade()
		{
			// Schemas are filled before the table fields below are looked up by name, so those
			// lookups return tables rather than null.
			SecurityGroupEntity.Instance.FillSchema(this, false);
			ReportDefinitionSecurityGroupEntity.Instance.FillSchema(this, false);
			PrivilegeEntity.Instance.FillSchema(this, false);
			PrivilegeDependencyEntity.Instance.FillSchema(this, false);
			ReportCategoryEntity.Instance.FillSchema(this, false);
			ReportDefinitionEntity.Instance.FillSchema(this, false);

			_securityGroupTable = Tables["Security_Group"];
			_reportDefinitionsSecurityGroupTable = Tables["Report_Definition_Security_Group"];
			_privilegeTable = Tables["Privilege"];
			// Each Privilege row holds a delegate here rather than a string, so a grid can ask for
			// the description in whatever UI culture is current when it draws.
			_privilegeTable.Columns.Add(DescriptionGetterColumnName, typeof(Func<string>));
			_privilegeDependencyTable = Tables["Privilege_Dependency"];
		}

		public DataTable SecurityGroupTable
		{
			get { return _securityGroupTable; }
		}

		public DataTable PrivilegeTable
		{
			get { return _privilegeTable; }
		}

		public DataTable PrivilegeDependencyTable
		{
			get { return _privilegeDependencyTable; }
		}

		public void Load()
		{
			// RemoveDeletedSecurityGroups runs before Merge because Merge only adds and updates
			// rows. Groups deleted on the server would otherwise stay in the local table.
			DataSet securityGroupDataSet = DataService.Get("Security_Group");
			RemoveDeletedSecurityGroups(_securityGroupTable, securityGroupDataSet.Tables["Security_Group"]);
			Merge(securityGroupDataSet);

			// The report-group table is cleared and fully reloaded rather than merged, so local
			// rows for reports that no longer exist on the server are dropped.
			_reportDefinitionsSecurityGroupTable.Clear();
			securityGroupDataSet = DataService.Get("Report_Definition_Security_Group");
			Merge(securityGroupDataSet);
		}

		public void Load(int primaryKey)
		{
			// Refreshes one group only. The report-group table is then reduced to that group's
			// rows, so GetPrivilegeData gives correct report flags only for that group.
			DataSet securityGroupDataSet = DataService.GetByKey("Security_Group", SecurityGroupEntity.SecurityGroupKey,
			                                                    primaryKey);
			Merge(securityGroupDataSet);

			_reportDefinitionsSecurityGroupTable.Clear();
			securityGroupDataSet = DataService.GetByKey("Report_Definition_Security_Group", ReportDefinitionSecurityGroupEntity.SecurityGroupKey,
			                                                    primaryKey);
			Merge(securityGroupDataSet);
		}

		/// <summary>
		/// Creates new report definition security group entries based on the supplied report definition.
		/// </summary>
		/// <param name="fromReportDefinitionGuid">The report definition from which GUID the new entry will based.</param>
		/// <param name="toReportDefinitionGuid">The report definition to which GUID the new entry will map.</param>
		/// <remarks>This method should only be used by a report designer!</remarks>
		public static void CreateReportDefinitionSecurityGroup(Guid fromReportDefinitionGuid,
			Guid toReportDefinitionGuid)
		{
			// Initialize runs OnInitialize, which loads the report privilege tree and sets
			// DataService before facade.DataService is used below.
			var facade = new SecurityGroupSetupFacade();
			facade.Initialize();

			// Re-query DB for RDSG rows in which:
			// fromReportDefinitionGuid = GUID supplied, RDSG.SecurityGroupKey != 24 (processing)
			// Security_Group_Key is a member of the subquery representing the set of staff security groups for this user

			Expression restrictReportDefinitionByGuid = Fields.ReportDefinitionGuid == fromReportDefinitionGuid;
			// Limits the copy to groups the current staff member belongs to, and the next
			// expression drops the Processing group. Only the caller's own non-processing grants
			// move to the new report.
			Expression restrictKeyToStaffSecurityGroup =
				Fields.SecurityGroupKey.In(
					new TableReference("Staff_Security_Group")
					.Restrict(Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey)
					.DropAllBut(Fields.SecurityGroupKey));
			Expression restrictKeyNotEqualToProcessing = Fields.SecurityGroupKey != PracticeSchema.Enumerations.SecurityGroup.Processing;

			Expression expression =
				new TableReference("Report_Definition_Security_Group")
				.Restrict(restrictReportDefinitionByGuid
					& restrictKeyToStaffSecurityGroup
					& restrictKeyNotEqualToProcessing);

			// Execute - "select * from Report_Definition_Security_Group where Security_Group_Key in (select Security_Group_Key from Staff_Security_Group where Staff_Key = X) and report_definition_GUID = 'xxxxxxxx'"
			DataTable sourceTable = ServiceManager.CurrentDataService.QueryTable(expression);
			// Nothing is fetched or saved when no source rows match.
			if (sourceTable != null && sourceTable.Rows.Count > 0)
			{
				// Re-query output DB, get Security_Group
				DataSet outputDataSet = facade.DataService.Get("Security_Group");
				// Security groups are merged before rows are added, which presumably lets the new
				// report-group rows satisfy the relation to their group.
				facade.Merge(outputDataSet);

				// Add a row to the RDSG table for each of the rows in the source RDSG
				DataTable outputTable = facade.Tables["Report_Definition_Security_Group"];
				foreach (DataRow sourceRow in sourceTable.Rows)
				{
					// Each copy keeps the source group key and swaps in the target GUID. Two
					// source rows for groups 3 and 7 become two target rows for 3 and 7.
					DataRow destRow = outputTable.NewRow();
					destRow[ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid] = toReportDefinitionGuid;
					destRow[ReportDefinitionSecurityGroupEntity.SecurityGroupKey] =
						sourceRow[ReportDefinitionSecurityGroupEntity.SecurityGroupKey];
					outputTable.Rows.Add(destRow);
				}
				// Update saves the new rows and raises FacadeUpdated if the save succeeds.
				facade.Update();
			}
		}

		public void LoadReportSecurity()
		{
			// Constraints are switched off while the related tables are cleared one by one, so
			// relations between them are not checked part-way. Setting the flag back to true
			// checks them again.
			EnforceConstraints = false;
			_privilegeDependencyTable.Clear();
			_privilegeTable.Clear();
			DataTable reportDefinitionTable = Tables["Report_Definition"];
			if (reportDefinitionTable != null)
			{
				reportDefinitionTable.Clear();
			}
			DataTable reportCategoryTable = Tables["Report_Category"];
			if (reportCategoryTable != null)
			{
				reportCategoryTable.Clear();
			}
			DataTable reportDefinitionSecurityGroupTable = Tables["Report_Definition_Security_Group"];
			if (reportDefinitionSecurityGroupTable != null)
			{
				reportDefinitionSecurityGroupTable.Clear();
			}
			EnforceConstraints = true;

			// Privileges are fetched together with their Privilege_Dependency rows, so both tables
			// are refilled from this one call.
			Merge(DataService.Get("Privilege", RelatedTableInfo.BuildArray("Privilege_Dependency")));

			//Set the display of the ReportCategory's to append and prepend '--' if not licensed into each LTC Product.
			//Client if they don't have Client Licensed
			//and
			//Project if they don't have Project Licensed

			//Bug 18402 Need to see ALL Privelege description ,if CS doesn't display corerctly 
			var isCS = BrandManager.BrandId == "CS";
			// privilege is declared inside the loop body, so each row's lambda below captures its
			// own key, not the last one.
			foreach (DataRow dr in _privilegeTable.Rows)
			{
				PracticePrivilege privilege = dr.Field<PracticePrivilege>(PrivilegeEntity.PrivilegeKey);

				//Bug 10863: Remove all CSO related items from Privilege Table for SecurityGroup
				//Updated to now match TP CR # 77assentprivileges to include in Privlige table 1/15/10
				if (!isCS)
				{
					// When the brand id is not "CS", the listed privileges get "--" put in front
					// of their stored Description. The DescriptionGetter column still returns the
					// plain translated text.
					switch (privilege)
					{
                            //Bug 68177: The AssentLink Table Amendments custom field is required to append and 
                            //prepend "--" to the Table Amendments Advanced Search grid item and Main Menu Item for 
                            //users who have not subscribed to AssentLink.

                            //Update to now match the AL Team CR #23 ...
						case PracticePrivilege.AssentPurchaseOrders:
						case PracticePrivilege.AssentLinkTableAmendments:
                        
                            // Xtensions only
						case PracticePrivilege.XtensionCategoryHeaders:
						case PracticePrivilege.XtendedOutput:
						case PracticePrivilege.XtensionsCommunicationLog:
						case PracticePrivilege.TimeClocks:
                        case PracticePrivilege.SpecificationsAndTemplates:
						{
							dr.SetField(PrivilegeEntity.Description, "--" + Formatter.CurrentUICulture.GetTranslatedDescription(dr.Field<PracticePrivilege>(PrivilegeEntity.PrivilegeKey)));
							break;
						}
					}
				}

                // A second brand check adds the same "--" marker to one more privilege. It runs
                // whatever the result of the switch above.
                if (BrandManager.BrandId == "DPM" && privilege == PracticePrivilege.RecordsRepositoryV2)
                {
                    dr.SetField(PrivilegeEntity.Description, "--" + Formatter.CurrentUICulture.GetTranslatedDescription(dr.Field<PracticePrivilege>(PrivilegeEntity.PrivilegeKey)));
                }

				// Bug 10642: create a Description getter that returns a Description
				// which has been translated into the current language.
				dr.SetField(DescriptionGetterColumnName, (Func<string>)(() => Formatter.CurrentUICulture.GetTranslatedDescription(privilege)));
			}

			// Definitions must be loaded before the category loop, which selects each category's
			// reports from this table.
			Merge(DataService.Get("Report_Category"));
			Merge(DataService.Get("Report_Definition", null, NameValuePair.Build("report_definition_guid", Guid.Empty)));
			Merge(DataService.Get("Report_Definition_Privilege_Dependency"));

			// [0] requires a Privilege row with key 50 to exist, or this throws. That row becomes
			// a non-leaf parent, with categories one tree level below it and reports two levels
			// below.
			DataRow reportsPrivilegeRow =
				PrivilegeTable.Select(string.Format(new DataSetExpressionFormatter(), @"{0:@} = {1}",
				                                    PrivilegeEntity.PrivilegeKey, PrintReportsPrivilegeKey))[0];
			reportsPrivilegeRow[PrivilegeEntity.Leaf] = 0;
			int levelCounter = ((int) reportsPrivilegeRow[PrivilegeEntity.TreeLevel]) + 1;
			int reportLevel = levelCounter + 1;

			// Generated sort hierarchies extend this prefix, so the new rows sort under the
			// print-reports row.
			string privilegeHierarchy = (string) reportsPrivilegeRow[PrivilegeEntity.SortHierarchy];

			LoadLicensedCategories();

			GlossaryTerms glossary = GlossaryTerms.Instance;

			DataTable reportCategoryDataTable = Tables["Report_Category"];
			DataTable reportDefinitionDataTable = Tables["Report_Definition"];
			// Category keys start at Precision and report keys start after a block the size of the
			// full category count. With Precision 200 and 3 categories, categories get 200-202 and
			// reports start at 203, even if some categories are skipped.
			int privilegeCounter = SecurityGroupEntity.PrivilegeData.Precision;
			int reportPrivilegeCounter = SecurityGroupEntity.PrivilegeData.Precision + reportCategoryDataTable.Rows.Count;

			foreach (DataRow categoryRow in reportCategoryDataTable.Rows)
			{
				// Categories are matched by description against the licensed list. Only categories
				// with licensed reports, and with at least one child below, get a privilege row.
				if (_licensedReportCategoryList == null || _licensedReportCategoryList.Contains(categoryRow[ReportCategoryEntity.Description].ToString()))
				{
					int reportCategoryKey = categoryRow.Field<int>(ReportCategoryEntity.ReportCategoryKey);
					// Children are top-level reports in this category: report type is
					// ReportDefinition or WebSite, and the parent report key is null or 0.
					string expression = string.Format(new DataSetExpressionFormatter(), @"{0:@} = {1} AND ({2:@} = {3} OR {2:@} = {4}) AND ISNULL({5:@}, 0) = 0",
						 "report_category_KEY", reportCategoryKey,
						 "report_type_KEY", (int)ReportType.ReportDefinition, (int)ReportType.WebSite,
						 "parent__report_definition_KEY");
					DataRow[] children = reportDefinitionDataTable.Select(expression);

					if (children.Length != 0)
					{
						// The counter is appended after "_0000" with invariant culture. Prefix "P"
						// and counter 200 give "P_0000200".
						string categoryHierarchy = privilegeHierarchy + string.Format(CultureInfo.InvariantCulture, "_0000{0}", privilegeCounter);
						string privilegeDescription = categoryRow[ReportCategoryEntity.Description].ToString();

						// "-- " marks categories whose description starts with <Project> or
						// <Client> when that module is not licensed.
						string descriptionPreface = DetermineReportCategoryDescriptionPreface(privilegeDescription);

						//This is not how to do....but heres the DataRow Way
						var dataRow = PrivilegeTable.NewRow();
						dataRow[PrivilegeEntity.PrivilegeKey] = privilegeCounter;
						dataRow[PrivilegeEntity.ParentPrivilegeKey] = reportsPrivilegeRow[PrivilegeEntity.PrivilegeKey];
						dataRow[PrivilegeEntity.Code] = "RepCat" + privilegeCounter;
						dataRow[PrivilegeEntity.Description] = string.Format("{0}{1}",descriptionPreface, categoryRow[ReportCategoryEntity.Description]);
						dataRow[PrivilegeEntity.TreeLevel] = levelCounter;
						dataRow[PrivilegeEntity.Leaf] = 0;
						dataRow[PrivilegeEntity.SortHierarchy] = categoryHierarchy;
						// The getter casts the category key to ReportCategory, so translation
						// follows the current UI culture rather than the stored text.
						dataRow.SetField(DescriptionGetterColumnName, (Func<string>)(() => Formatter.CurrentUICulture.GetTranslatedDescription((ReportCategory)reportCategoryKey)));
						PrivilegeTable.Rows.Add(dataRow);
						privilegeCounter++;

						foreach (DataRow reportDefinitionRow in children)
						{
							//Adds each definition for each category
							DataRow kidRow = PrivilegeTable.NewRow();
							kidRow[PrivilegeEntity.PrivilegeKey] = reportPrivilegeCounter;
							// Report rows point to their category row as parent, and store their
							// GUID in Hierarchy. GetReportDefinitionSecurityGroupPrivilegeData and
							// SetReportDefinitionSecurityGroupPrivilegeData find reports by that
							// GUID.
							kidRow[PrivilegeEntity.ParentPrivilegeKey] = dataRow[PrivilegeEntity.PrivilegeKey];
							kidRow[PrivilegeEntity.Code] = "RepDef" + reportPrivilegeCounter.ToString(CultureInfo.InvariantCulture);
							kidRow[PrivilegeEntity.TreeLevel] = reportLevel;
							kidRow[PrivilegeEntity.Leaf] = 1;
							// Sort order within a category follows the glossary-translated report
							// description after the category prefix.
							kidRow[PrivilegeEntity.SortHierarchy] = categoryHierarchy + "_" +
							                                        GlossaryTerms.Instance.Translate((string) reportDefinitionRow["description"]);
							kidRow[PrivilegeEntity.Hierarchy] = reportDefinitionRow["report_definition_guid"].ToString();

							Func<string> descriptionGetterFunc;
                            // ReportDefinition rows look up their description by GUID on every
                            // call, so they follow the current culture. WebSite rows fix their
                            // prefaced stored description once and only run the glossary
                            // translation on each call.
                            if (reportDefinitionRow.Field<ReportType>("report_type_KEY") == ReportType.ReportDefinition)
							{
								var reportGuid = reportDefinitionRow.Field<System.Guid>("report_definition_guid");
								descriptionGetterFunc =
									() => DeterminePrivilegeDescription(
										descriptionPreface,
										glossary.Translate(Formatter.CurrentUICulture.GetReportDescription(reportGuid)));
							}
							else
							{
								var description = DeterminePrivilegeDescription(descriptionPreface, reportDefinitionRow.Field<string>("description"));
								descriptionGetterFunc =
									() => glossary.Translate(description);
							}
							// Description holds the text as of load time, and the getter column
							// gives the live value.
							kidRow[PrivilegeEntity.Description] = descriptionGetterFunc();
							kidRow.SetField(DescriptionGetterColumnName, descriptionGetterFunc);
							PrivilegeTable.Rows.Add(kidRow);

							// Dependencies are matched on the report's license GUID. Each match
							// adds a Privilege_Dependency row where the report's generated key
							// depends on the listed privilege.
							string dependencyExpression = string.Format(new DataSetExpressionFormatter(),
								 @"{0:@} = {1}",
								 ReportDefinitionPrivilegeDependencyEntity.LicenseReportDefinitionGuid,
								 reportDefinitionRow["license__report_definition_guid"]);

							DataRow[] privilegeDependencies =
							Tables["Report_Definition_Privilege_Dependency"].Select(dependencyExpression);

							foreach (DataRow dependencyRow in privilegeDependencies)
							{
								var reportPrivilege = dependencyRow.Field<int>(ReportDefinitionPrivilegeDependencyEntity.PrivilegeKey);

								DataRow privilegeDependency = PrivilegeDependencyTable.NewRow();

								privilegeDependency[PrivilegeDependencyEntity.PrivilegeKey] = reportPrivilege;
								privilegeDependency[PrivilegeDependencyEntity.DependentPrivilegeKey] = reportPrivilegeCounter;

								PrivilegeDependencyTable.Rows.Add(privilegeDependency);
							}

							reportPrivilegeCounter++;
						}
					}
				}
			}
			// Accepting changes marks the generated rows Unchanged, so they do not show as pending
			// edits. This also relies on the last Privilege row holding the highest report key,
			// which GetReportDefinitionSecurityGroupPrivilegeData reads.
			PrivilegeTable.AcceptChanges();
			PrivilegeDependencyTable.AcceptChanges();
		}

		public bool Delete(int primaryKey)
		{
			return Delete(SecurityGroupEntity.Instance, primaryKey);
		}

		/// <summary>
		/// Report flags are built first because the group section's print-reports flag depends on
		/// them. Any '1' among report flags sets character 50 to '1', and otherwise it is '0'.
		/// </summary>
		public string GetPrivilegeData(DataRow row)
		{
			string reportDefinitionSecurityGroupPrivilegeData =
				this.GetReportDefinitionSecurityGroupPrivilegeData(row);

			bool hasPrintReportsRole =
				reportDefinitionSecurityGroupPrivilegeData.IndexOf('1') >= 0;
			return GetSecurityGroupPrivilegeData(row,
				hasPrintReportsRole) + reportDefinitionSecurityGroupPrivilegeData;
		}
		
		/// <summary>
		/// privilegeData must hold at least Precision characters, or Substring throws. The head is
		/// stored on the row as is, and the tail turns into report-group rows being added or
		/// deleted.
		/// </summary>
		public void SetPrivilegeData(DataRow row, string privilegeData)
		{
			int securityGroupSectionLength =
				SecurityGroupEntity.PrivilegeData.Precision;

			SetSecurityGroupPrivilegeData(row,
				privilegeData.Substring(0, securityGroupSectionLength));
			SetReportDefinitionSecurityGroupPrivilegeData(row,
				privilegeData.Substring(securityGroupSectionLength));
		}

		protected override void OnInitialize()
		{
			// DataService must be set before AddRelations and LoadReportSecurity, which both query
			// through it.
			DataService = ServiceManager.CurrentDataService;

			EntityTools.AddRelations(DataService, this);

			_securityGroup = new PracticeSchema.TableModules.SecurityGroup(this, DataService);
			LoadReportSecurity();

			// Dirty tracking is attached only to the two tables that are saved. Edits to the
			// generated privilege rows do not mark the facade dirty.
			_securityGroupTable.ColumnChanged += ColumnChangedDirty;
			_reportDefinitionsSecurityGroupTable.ColumnChanged += ColumnChangedDirty;

			base.OnInitialize();
		}

		public override bool Update()
		{
			// Listeners are notified only when base.Update reports success.
			bool result = base.Update();

			if (result && FacadeUpdated != null)
			{
				FacadeUpdated(this, EventArgs.Empty);
			}

			return result;
		}

		public override bool Validate(DataSet dataSet)
		{
			// Validation runs on the supplied DataSet through a new table module, not on this
			// facade's own _securityGroup.
			bool result = new PracticeSchema.TableModules.SecurityGroup(dataSet, DataService).DataValidation();

			return result;
		}

		public override bool Save()
		{
			//Bug 26427
			//when record is added, privileges are not blank.
			foreach (DataRow row in this.SecurityGroupTable.Rows)
			{
				// New groups left with a null or empty permission string get the default from
				// Privileges(false) before saving. Existing rows are not touched.
				if (row.RowState == System.Data.DataRowState.Added && (string.IsNullOrEmpty(row.Field<string>(SecurityGroupEntity.PrivilegeData))))
				{
					row[SecurityGroupEntity.PrivilegeData] = new Privileges(false).ToString();
				}
			}

			return base.Save();
		}

		public override bool CanEdit(DataRow row)
		{
			// Edit and delete share one rule: the administrator group is refused, and the row gets
			// a RowError in the current language.
			return CheckForAdministratorSecurityGroup(row);
		}

		public override bool CanDelete(DataRow row)
		{
			return CheckForAdministratorSecurityGroup(row);
		}

		private bool CheckForAdministratorSecurityGroup(DataRow row)
		{
			if (_securityGroup.IsAdministratorSecurityGroup(row))
			{
				row.RowError = PracticeSchema.TableModules.SecurityGroup.GetAdministratorGroupEdit(DataService.LanguageProvider.Language);
				return false;
			}
			return true;
		}

		private static string DetermineReportCategoryDescriptionPreface(string description)
		{
			string descriptionPreface = string.Empty;

			// Both checks use ordinal prefix matching. A description starting with "<Project>"
			// gets "-- " only when project management is unlicensed, and likewise for "<Client>"
			// and client management.
			if (!ServiceManager.CurrentDataService.License.IsProjectManagementEnabled && description.StartsWith(
				"<Project>", StringComparison.Ordinal))
			{
				descriptionPreface = "-- ";
			}

			if (!ServiceManager.CurrentDataService.License.IsClientManagementEnabled && description.StartsWith(
					"<Client>", StringComparison.Ordinal))
			{
				descriptionPreface = "-- ";
			}
			return descriptionPreface;
		}

		private static string DeterminePrivilegeDescription(string descriptionPreface, string reportDefintionDescription)
		{
			// Text is cut to the column's precision only when a preface was added. With limit 50,
			// "-- " plus a 60-character name gives 63 characters, and 13 are removed from index
			// 50.
			if (descriptionPreface.Length > 0)
			{
				var limit = PrivilegeEntity.Description.Precision;
				var descB = new StringBuilder(descriptionPreface + reportDefintionDescription);

				var overlimit = descB.Length - limit;
				if (overlimit > 0)
				{
					descB.Remove(limit, overlimit);
				}

				return descB.ToString();
			}
			else
			{
				return reportDefintionDescription;
			}
		}

		private void LoadLicensedCategories()
		{
			_licensedReportCategoryList = new List<string>();

			var ds = ServiceManager.CurrentDataService;

			var dataSet = InvariantCulture.NewDataSet();

			// Step one collects the category keys of licensed report definitions, skipping nulls
			// and duplicates. Step two fetches those categories' descriptions with one OR of key
			// equalities.
			Expression licensedExpression =
				PracticeSchema.TableModules.ReportDefinition.GetLicensedReportDefinitions(ds).DropAllBut(Fields.ReportCategoryKey);
			dataSet.Merge(ds.QueryTable("Report_Category", licensedExpression));

			List<int> categoryKeyList = new List<int>();

			foreach (DataRow row in dataSet.Tables["Report_Category"].Rows)
			{
				if (row[ReportCategoryEntity.ReportCategoryKey] != DBNull.Value && ! categoryKeyList.Contains((int)row[ReportCategoryEntity.ReportCategoryKey]))
				{
					categoryKeyList.Add((int)row[ReportCategoryEntity.ReportCategoryKey]);
				}
			}

			Expression[] categoryCriteria = new Expression[categoryKeyList.Count];
			int n = 0;

			foreach (int keyItem in categoryKeyList)
			{
				categoryCriteria[n++] = Fields.ReportCategoryKey == keyItem;
			}

			// A single key is used directly instead of being wrapped in Expression.Or.
			Expression categoryExpression = Entities.ReportCategory.DropAllBut(Fields.ReportCategoryKey, Fields.Description).Restrict(categoryCriteria.Length > 1 ? Expression.Or(categoryCriteria) : categoryCriteria[0]);
			DataSet dataSet2 = InvariantCulture.NewDataSet();
			dataSet2.Merge(ds.QueryTable("Report_Category", categoryExpression));

			foreach (DataRow row in dataSet2.Tables["Report_Category"].Rows)
			{
				if (row[ReportCategoryEntity.Description] != DBNull.Value)
				{
					_licensedReportCategoryList.Add(row.Field<string>(ReportCategoryEntity.Description));
				}
			}
		}

		private static string GetSecurityGroupPrivilegeData(DataRow row, bool hasPrintReportsRole)
		{
			// A null or empty stored string is replaced by the default from Privileges(false)
			// before the flag is written.
			string privilegeData = row.Field<string>(SecurityGroupEntity.PrivilegeData);
			if (string.IsNullOrEmpty(privilegeData))
			{
				privilegeData = new Privileges(false).ToString();
			}
			// Working on UTF-8 bytes matches character positions only while the string is
			// single-byte text such as '0'/'1' flags. 48 and 49 are the bytes for '0' and '1'.
			byte[] bytes = Encoding.UTF8.GetBytes(privilegeData);
			byte printReportsByte = 48;
			if (hasPrintReportsRole)
				printReportsByte = 49;
			bytes[PrintReportsPrivilegeKey] = printReportsByte;
			return Encoding.UTF8.GetString(bytes);
		}

		private string GetReportDefinitionSecurityGroupPrivilegeData(DataRow row)
		{
			string reportPrivilegeData;
			// Flag count comes from the last Privilege row's key. With Precision 200 and last key
			// 207, there are 8 flags for keys 200-207. A last key below Precision - 1 is clamped
			// to 0 flags.
			int lastPrivilegeKey =
				(int) PrivilegeTable.Rows[PrivilegeTable.Rows.Count - 1][PrivilegeEntity.PrivilegeKey];
			int reportFlagCount =
				1 + lastPrivilegeKey - SecurityGroupEntity.PrivilegeData.Precision;
			if (reportFlagCount < 0)
				reportFlagCount = 0;
			// The administrator group gets every report flag set, whatever its report-group rows
			// say.
			if (_securityGroup.IsAdministratorSecurityGroup(row))
			{
				reportPrivilegeData = "".PadRight(reportFlagCount, '1');
			}
			else
			{
				reportPrivilegeData = "".PadRight(reportFlagCount, '0');
				byte[] bytes = Encoding.UTF8.GetBytes(reportPrivilegeData);
				foreach (DataRow reportDefinitionSecurityGroupRow in
					_reportDefinitionsSecurityGroupTable.Rows)
				{
					// Each report-group row for this group sets the flag of the matching report
					// privilege and of its parent category. Key 205 with parent 201 sets offsets 5
					// and 1.
					if (reportDefinitionSecurityGroupRow[
							ReportDefinitionSecurityGroupEntity.SecurityGroupKey].Equals(
						row[SecurityGroupEntity.SecurityGroupKey]))
					{
						object reportDefinitionGUID =
							reportDefinitionSecurityGroupRow[
								ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid];

						string privilegeExpression = string.Format(new DataSetExpressionFormatter(), @"{0:@} = {1}",
							PrivilegeEntity.Hierarchy, reportDefinitionGUID);

                        DataRow[] privilegeRows =
							_privilegeTable.Select(privilegeExpression);

						if (privilegeRows.Length != 0)
						{
							int privilageOffset =
								(int) (privilegeRows[0][PrivilegeEntity.PrivilegeKey]) - SecurityGroupEntity.PrivilegeData.Precision;
							bytes[privilageOffset] = 49;
							int parentPrivilege = (int)privilegeRows[0][PrivilegeEntity.ParentPrivilegeKey];
							// The parent's flag is set only if the parent is a generated category
							// with key at least Precision, not the fixed print-reports row.
							if (parentPrivilege >= SecurityGroupEntity.PrivilegeData.Precision)
							{
								privilageOffset = parentPrivilege - SecurityGroupEntity.PrivilegeData.Precision;
								bytes[privilageOffset] = 49;
							}
						}
					}
				}
				reportPrivilegeData = Encoding.UTF8.GetString(bytes);
			}
			return reportPrivilegeData;
		}

		private static void SetSecurityGroupPrivilegeData(DataRow row, string privilegeData)
		{
			row[SecurityGroupEntity.PrivilegeData] = privilegeData;
		}

		private void SetReportDefinitionSecurityGroupPrivilegeData(DataRow row, string privilegeData)
		{
			// Administrator groups are skipped, matching the all-'1' flags they are always given
			// on read.
			if (!_securityGroup.IsAdministratorSecurityGroup(row))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(privilegeData);

				var formatter = new DataSetExpressionFormatter();

				// Offset i maps to privilege key i + Precision. Only rows with a non-empty
				// Hierarchy, which holds a report GUID, change report-group rows. Category flags
				// are read but cause no change.
				for (int privilegeOffset = 0; privilegeOffset < privilegeData.Length; ++privilegeOffset)
				{
					string privilegeExpression = String.Format(formatter, "{0:@} = {1}",
						PrivilegeEntity.PrivilegeKey, privilegeOffset + SecurityGroupEntity.PrivilegeData.Precision);
					DataRow[] privilegeRows = _privilegeTable.Select(privilegeExpression);
					if (privilegeRows.Length != 0)
					{
						string hierarchy = (string)privilegeRows[0][PrivilegeEntity.Hierarchy];
						if (hierarchy.Length > 0)
						{
							object reportDefinitionGUID = new Guid(hierarchy);
							object securityGroupKey = (int)(row[SecurityGroupEntity.SecurityGroupKey]);

							privilegeExpression = string.Format(formatter, "{0:@} = {1} AND {2:@} = {3}",
								ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid, reportDefinitionGUID,
								ReportDefinitionSecurityGroupEntity.SecurityGroupKey, securityGroupKey);

							DataRow[] reportDefinitionSecurityGroupRows =
								_reportDefinitionsSecurityGroupTable.Select(privilegeExpression);

							// A '1' adds a report-group row if none exists. Any other character
							// deletes the first existing match, so repeated calls with the same
							// string change nothing.
							if (bytes[privilegeOffset] == 49)
							{
								if (reportDefinitionSecurityGroupRows.Length == 0)
								{
									DataRow reportDefinitionSecurityGroupRow =
										_reportDefinitionsSecurityGroupTable.NewRow();
									reportDefinitionSecurityGroupRow[
									ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid] = reportDefinitionGUID;
									reportDefinitionSecurityGroupRow[
										ReportDefinitionSecurityGroupEntity.SecurityGroupKey] = securityGroupKey;
									_reportDefinitionsSecurityGroupTable.Rows.Add(reportDefinitionSecurityGroupRow);
								}
							}
							else if (reportDefinitionSecurityGroupRows.Length != 0)
							{
								reportDefinitionSecurityGroupRows[0].Delete();
							}
						}
					}
				}
			}
		}

		private static void RemoveDeletedSecurityGroups(DataTable oldSecurityGroupsTable, DataTable newSecurityGroupsTable)
		{
			var formatter = new DataSetExpressionFormatter();
			// Select() returns an array, so rows can be deleted while the loop runs.
			foreach (DataRow securityGroupRow in oldSecurityGroupsTable.Select())
			{
				if (newSecurityGroupsTable.Select(string.Format(formatter, "{0:@} = {1}",
						SecurityGroupEntity.SecurityGroupKey,
						securityGroupRow[SecurityGroupEntity.SecurityGroupKey])).Length == 0)
				{
					securityGroupRow.Delete();
				}
			}
			// AcceptChanges takes the deleted rows out for good, so they are not sent as deletions
			// on save. It also commits any other pending edits in this table.
			oldSecurityGroupsTable.AcceptChanges();
		}
	}
}
