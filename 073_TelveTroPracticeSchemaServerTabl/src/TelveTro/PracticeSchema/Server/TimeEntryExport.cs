/*
 * Writes one XML export file holding the data needed for remote time entry for a chosen set of
 * clients. GetTimeEntryDataByClient first loads the client keys into a temporary table. It then
 * writes an import-info and license section, followed by a data section. Each group of TableQuery
 * objects in that section is trimmed by DropUnnecessaryColumns, adjusted by
 * PerformHacksToSatisfyDatabaseConstraints and streamed row by row through WriteTablesToXml. One
 * HashSet of table names is shared across every WriteTablesToXml call, so each table name gets a
 * single marker element even when several queries feed it. All queries run inside the using blocks
 * of the temporary tables they depend on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TrackingDescription = TelveTro.PracticeSchema.Enumerations.TrackingDescription;

namespace TelveTro.PracticeSchema.Server
{
	public static class TimeEntryExport
	{
		/// <summary>
		/// Root element name that wraps the whole export document.
		/// </summary>
		internal const string RemoteTimeExportTag = "RemoteTimeExport";
		/// <summary>
		/// Element written first, holding the catalog name, database version and license file
		/// entries.
		/// </summary>
		public const string ImportAndLicenseInfoTag = "ImportAndLicenseInfo";
		/// <summary>
		/// Element holding every table marker and record element, written after the import and
		/// license section.
		/// </summary>
		public const string DataTag = "DataSet";

		/// <summary>
		/// Builds the export at exportFile for clientKeys and returns true once the document has
		/// been ended and flushed. There is no catch in this method, so a failing query, file
		/// access or XML write propagates as an exception rather than producing false. The section
		/// order is fixed: import/license info, then client tables, then project tables, then the
		/// shared reference tables.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object.ToString", Justification = "It is the conversion we are performing...")]
		public static bool GetTimeEntryDataByClient(DataService dataService, CommonRequestContext context, int[] clientKeys, string exportFile)
		{
			// Performance information
			DateTime start = DateTime.Now;

			// Shared by every WriteTablesToXml call. Contact, Engagement and Report_Definition are
			// each fed by more than one query, and this set keeps them from getting a second
			// marker element.
			HashSet<string> tablesProcessed = new HashSet<string>();

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;

			using (XmlWriter writer = XmlWriter.Create(exportFile, settings))
			{
				// The client keys become a temporary table with a client_KEY column and ClientKey
				// as primary key. The Client, Contact, Engagement and project queries join or
				// filter against it, so all writing must happen inside this using block, before
				// the table is disposed.
				using (var clientKeysTempTable = dataService.CreateTemporaryTable(new TableQuery("ClientKeys",
					new Expression(DataSetToolsInPractice.ToDataTable("client_KEY", clientKeys)), Array.Empty<OrderingListElement>()),
					new PrimaryKey(Fields.ClientKey)))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement(RemoteTimeExportTag);

					// REMOTE-TIME import and client license information
					writer.WriteStartElement(ImportAndLicenseInfoTag);
					WriteDatabaseImportInfoToXml(writer, dataService);
					WriteLicenseFilesToXml(writer, dataService);
					writer.WriteEndElement();

					// Time entry data
					writer.WriteStartElement(DataTag);

					// First, write out all the client/engagement/contact information
					var clientDataTables = GetClientsByKey(clientKeysTempTable);
					// Client-side tables are written first, which puts Engagement_Type,
					// Report_Definition, Client, Contact and Engagement into tablesProcessed.
					// Later queries for those names append rows without a new marker.
					WriteTablesToXml(dataService.DataAccessProvider, context.CurrentTransaction, writer, clientDataTables, tablesProcessed);

					// Write out project information
					GetProjectsByClient(clientKeysTempTable, dataService,
						queries => WriteTablesToXml(dataService.DataAccessProvider, context.CurrentTransaction, writer, queries, tablesProcessed));

					// Write out task dependency information
					var taskDependencyData = GetProjectTaskDependencies();
					var activityData = GetActivities();
					var staffData = GetStaff();
					var trackingDescriptionData = GetTrackingDescription();
					var engagementTemplateData = GetEngagementTemplates();
					var firmSettingsData = GetFirm();
					var billingRateTypeData = GetBillingRateTypes();
					var officeData = GetOffice();
					var userPreferenceData = GetUserPreferences();
					var standardTextData = GetStandardText();
					var filterData = GetFilters();
					var customFieldData = GetCustomFieldData();
					var timeJournalReportDetail = GetTimeJournalReportDetail();
					// The reference groups are concatenated so they are written in one pass, in
					// the order added. Repeated names reuse markers created earlier: Contact from
					// GetStaff and GetOffice, Engagement from GetEngagementTemplates and
					// Report_Definition from GetTimeJournalReportDetail.
					var allData = new List<TableQuery>();
					allData.AddRange(taskDependencyData);
					allData.AddRange(activityData);
					allData.AddRange(staffData);
					allData.AddRange(trackingDescriptionData);
					allData.AddRange(engagementTemplateData);
					allData.AddRange(firmSettingsData);
					allData.AddRange(billingRateTypeData);
					allData.AddRange(officeData);
					allData.AddRange(userPreferenceData);
					allData.AddRange(standardTextData);
					allData.AddRange(filterData);
					allData.AddRange(customFieldData);
					allData.AddRange(timeJournalReportDetail);
					WriteTablesToXml(dataService.DataAccessProvider, context.CurrentTransaction, writer, allData, tablesProcessed);

					// WriteEndDocument closes the still-open DataSet and RemoteTimeExport
					// elements, so no matching WriteEndElement calls are needed here.
					writer.WriteEndDocument();
					writer.Flush();
				}
			}

			// Performance information
			DateTime finish = DateTime.Now;
			// The elapsed time is split into whole components for the message; for example, a
			// 75-second run gives 0 days, 0 hours, 1 minute and 15 seconds.
			TimeSpan duration = finish.Subtract(start);
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, ServerStrings.TimeEntryExport_Duration(context.DataService.LanguageProvider.Language), duration.Days, duration.Hours, duration.Minutes, duration.Seconds));

			return true;
		}

		/// <summary>
		/// The whole Filter table is exported, with no restriction.
		/// </summary>
		private static TableQuery[] GetFilters()
		{
			var queries = new TableQuery[]{
				new TableQuery("Filter", new TableReference("Filter"))};

			return queries;
		}

		/// <summary>
		/// Builds the client-dependent queries. Engagement_Type is unrestricted. Report_Definition
		/// is limited to top-level definitions (null parent key) of the invoice or statement type.
		/// Client and Engagement rows are joined to the key table. Contact keeps only client-type
		/// contacts whose key appears as ContactKey on one of the selected clients.
		/// </summary>
		private static ICollection<TableQuery> GetClientsByKey(Expression clientKeysTempTable)
		{
			var queries = new List<TableQuery>
			{
				new TableQuery("Engagement_Type", Entities.EngagementType),
				new TableQuery("Report_Definition", Entities.ReportDefinition
					.Restrict(Fields.ReportTypeKey == ReportType.Invoice |
						Fields.ReportTypeKey == ReportType.Statement)
					.Restrict(Fields.ParentReportDefinitionKey.IsNull()))
			};

			queries.Add(new TableQuery("Client", Entities.Client
				.Join(clientKeysTempTable, Fields.ClientKey)));

			queries.Add(new TableQuery("Contact", Entities.Contact
				.Restrict(Fields.ContactTypeKey == ContactType.Client)
				.Restrict(Fields.ContactKey.In(Entities.Client
					.Join(clientKeysTempTable, Fields.ClientKey)
					.DropAllBut(Fields.ContactKey)))));

			queries.Add(new TableQuery("Engagement", Entities.Engagement
				.Join(clientKeysTempTable, Fields.ClientKey)));

			return queries;
		}

		/// <summary>
		/// Columns kept for Client rows by DropUnnecessaryColumns. ContactKey must stay in this
		/// list, because the later Client adjustment derives BillingContactKey and
		/// PreferredContactKey from it.
		/// </summary>
		private static readonly FieldReference[] ClientDataColumnDescriptors =
		{
			Fields.ClientKey,
			Fields.UpdateStaffKey,
			Fields.ClientId,
			Fields.Description,
			Fields.ClientClassKey,
			Fields.Name1,
			Fields.Name2,
			Fields.IndividualFirstName,
			Fields.IndividualLastName,
			Fields.SpouseFirstName,
			Fields.SpouseLastName,
			Fields.ClientStatusKey,
			Fields.IndustryCode,
			Fields.FiscalYearEndMonth,
			Fields.PrincipalClientKey,
			Fields.PrintStatements,
			Fields.UseWipLimit,
			Fields.WipLimit,
			Fields.UseAccountsReceivableLimit,
			Fields.AccountsReceivableLimit,
			Fields.ContactKey,
			Fields.DaysToDueDate,
			Fields.InvoiceReportDefinitionKey,
			Fields.StatementReportDefinitionKey,
			Fields.ClientGuid,
		};

		/// <summary>
		/// Columns kept for every Engagement query, both client engagements and template
		/// engagements. RecurringBillAmount is kept here only to be replaced by a constant
		/// afterwards.
		/// </summary>
		private static readonly FieldReference[] EngagementDataColumnDescriptors =
		{
			Fields.EngagementKey,
			Fields.UpdateStaffKey,
			Fields.ClientKey,
			Fields.EngagementTemplateKey,
			Fields.Description,
			Fields.LongDescription,
			Fields.EngagementTypeKey,
			Fields.EngagementStatusKey,
			Fields.RateTypeKey,
			Fields.BillingRateTypeKey,
			Fields.FixedRate,
			Fields.MarkupFactor,
			Fields.RecurringBillAmount,
			Fields.GLAccount,
			Fields.EngagementSurchargeMethodKey,
			Fields.SurchargeAmount,
		};

		/// <summary>
		/// Only the key and id of each engagement template are exported.
		/// </summary>
		private static readonly FieldReference[] EngagementTemplateColumnDescriptors =
		{
			Fields.EngagementTemplateKey,
			Fields.EngagementTemplateId,
		};

		/// <summary>
		/// Columns kept for Staff rows; every other staff column is dropped before the query runs.
		/// </summary>
		private static readonly FieldReference[] StaffDataColumnDescriptors =
		{
			Fields.StaffKey,
			Fields.UpdateStaffKey,
			Fields.UpdateDateUtc,
			Fields.StaffId,
			Fields.UserName,
			Fields.Description,
			Fields.StaffStatusKey,
			Fields.ContactKey,
		};

		/// <summary>
		/// Columns kept for every Contact query, whatever contact type it selects: client, staff or
		/// firm.
		/// </summary>
		private static readonly FieldReference[] ContactDataColumnDescriptors =
		{
			Fields.ContactKey,
			Fields.UpdateStaffKey,
			Fields.UpdateDateUtc,
			Fields.Name,
			Fields.Company,
			Fields.Title,
			Fields.Salutation,
			Fields.Url,
			Fields.PhonePosition,
			Fields.AddressPosition,
			Fields.EmailPosition,
			Fields.PrimaryContactPhoneTypeKey,
			Fields.PrimaryContactAddressTypeKey,
			Fields.MailingContactAddressTypeKey,
			Fields.ContactTypeKey,
			Fields.FileAs,
			Fields.ContactGuid,
			Fields.PrimaryContactEmailTypeKey
		};

		/// <summary>
		/// Runs each query inside txn and writes its rows under the DataSet element. Each
		/// expression is narrowed by DropUnnecessaryColumns before
		/// PerformHacksToSatisfyDatabaseConstraints runs. That order matters: the Client adjustment
		/// adds BillingContactKey and PreferredContactKey, and DropAllBut with
		/// ClientDataColumnDescriptors would remove them if it ran afterwards.
		/// </summary>
		private static void WriteTablesToXml(IDataAccessProvider dataAccessProvider, System.Data.Common.DbTransaction txn, XmlWriter writer, IEnumerable<TableQuery> tableQueries, HashSet<string> tablesProcessed)
		{
			DataAccessScript script;
			IDataReader reader;

			foreach (TableQuery tableQuery in tableQueries)
			{
				string tableName = tableQuery.TableName;
				Expression query = tableQuery.QueryExpression;

				query = DropUnnecessaryColumns(tableName, query);
				query = PerformHacksToSatisfyDatabaseConstraints(tableName, query);

				// HashSet.Add returns false for a name already seen, so the empty element named
				// after the table is written only for its first query. A table whose query returns
				// no rows still gets this marker.
				if (tablesProcessed.Add(tableName))
				{
					writer.WriteStartElement(tableName);
					writer.WriteEndElement();
				}

				// The schema descriptor's column list decides which reader columns are written, so
				// result columns the table does not define are skipped.
				TableDescriptor tableDescriptor = dataAccessProvider.SchemaMetadata.GetTableDescriptor(tableName);

				script = dataAccessProvider.CreateScript();
				script.ReadQueries(new OrderedQuery(query));
				using (reader = dataAccessProvider.ExecuteScriptReader(script, txn))
				{
					while (reader.Read())
					{
						XmlTableRecord record = new XmlTableRecord(tableName);

						// Read the record
						for (int index = 0; index < reader.FieldCount; index++)
						{
							var fieldName = reader.GetName(index);
							// A column is written only when the descriptor defines it and its name
							// is not one of the three update audit names. These names are compared
							// with string inequality, so the match is exact and case-sensitive.
							if (tableDescriptor.Columns.Contains(fieldName) && (fieldName != "update__staff_KEY" && fieldName != "update_date" && fieldName != "update_date_utc"))
							{
								var fieldValue = reader.GetValue(index);
								record.Add(fieldName, fieldValue);
							}
						}

						// Each row is written as soon as it is read, one record element per row
						// after the table marker; rows are not collected first.
						record.WriteXml(writer);
					}

					// Important. We must call NextResult to set the disconnected state
					// to gauge if any exceptions had occurred during ExecuteReader.
					reader.NextResult();
				}
			}
		}

		/// <summary>
		/// Rewrites columns per table after trimming. For Client, PrincipalClientKey is replaced by
		/// the row's own ClientKey, and BillingContactKey and PreferredContactKey both take
		/// ContactKey's value. For example, ClientKey 12 with ContactKey 40 exports
		/// PrincipalClientKey 12, BillingContactKey 40 and PreferredContactKey 40. For Engagement,
		/// RecurringBillAmount becomes the constant "0". Other tables pass through unchanged.
		/// </summary>
		private static Expression PerformHacksToSatisfyDatabaseConstraints(string tableName, Expression expression)
		{
			switch (tableName)
			{
				case "Client":
					expression = expression.Drop(Fields.PrincipalClientKey)
						.Extend(Fields.PrincipalClientKey, Fields.ClientKey)
						.Extend(Fields.BillingContactKey, Fields.ContactKey)
						.Extend(Fields.PreferredContactKey, Fields.ContactKey);
					break;
				case "Engagement":
					expression = expression.Drop(Fields.RecurringBillAmount)
						.Extend(Fields.RecurringBillAmount, (Expression)"0")
						;
					break;
				default:
					break;
			}

			return expression;
		}

		/// <summary>
		/// Client, Contact, Engagement, Engagement_Template and Staff keep only their listed
		/// descriptor columns. User_Preference and Firm keep everything except the named fields.
		/// Any other table name is returned unchanged.
		/// </summary>
		private static Expression DropUnnecessaryColumns(string tableName, Expression expression)
		{
			switch (tableName)
			{
				case "Client":
					expression = expression.DropAllBut(ClientDataColumnDescriptors);
					break;
				case "Contact":
					expression = expression.DropAllBut(ContactDataColumnDescriptors);
					break;
				case "Engagement":
					expression = expression.DropAllBut(EngagementDataColumnDescriptors);
					break;
				case "Engagement_Template":
					expression = expression.DropAllBut(EngagementTemplateColumnDescriptors);
					break;
				case "Staff":
					expression = expression.DropAllBut(StaffDataColumnDescriptors);
					break;
				case "User_Preference":
					expression = expression.Drop(Fields.FirmDashboardLayout, Fields.HomeDashboardLayout, Fields.StaffDashboardLayout, Fields.ClientDashboardLayout, Fields.EntryRemoteTimeEntryFilterKey,
					Fields.EntryClientKey, Fields.EntryClientHide, Fields.EntryClientSkip);
					break;
				case "Firm":
					expression = expression.Drop(Fields.ServiceChargeKey, Fields.AssessServiceCharge,
						Fields.AccountsReceivableDunning1, Fields.AccountsReceivableDunning2,
						Fields.AccountsReceivableDunning3, Fields.AccountsReceivableDunning4,
						Fields.AccountsReceivableDunning5, Fields.FederalTin);
					break;
				default:
					break;
			}

			return expression;
		}

		private static void WriteDatabaseImportInfoToXml(XmlWriter writer, ICommonDataService dataService)
		{
			// Reads the value stored under the database version property name. The scalar is cast
			// to string, so a non-string value would throw InvalidCastException at this cast.
			string databaseVersion = (string)dataService.QueryScalar(
				Entities.DatabaseProperty
				.Restrict(Fields.PropertyName == "TelveTro Practice Database Version")
				.DropAllBut(Fields.PropertyValue));

			string catalogName = dataService.Authorization.CatalogName;
			// Keeps the text after the last underscore, so "Practice_Main" becomes "Main". A name
			// with no underscore gives LastIndexOf -1, and Substring(0) keeps the whole name.
			catalogName = catalogName.Substring(catalogName.LastIndexOf('_') + 1);

			writer.WriteStartElement("ImportInfoTable");
			writer.WriteElementString("catalog_name", catalogName);
			writer.WriteElementString("database_version", databaseVersion);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Fills a temporary table of schedule item keys in two steps. First it takes every project
		/// whose engagement client is in the key table and whose tracking description is neither
		/// ProjectAdministration nor TimeExpenseEntry. It then adds the tasks belonging to those
		/// projects. The callback is invoked inside the using block, so the queries built on the
		/// table run before it is disposed.
		/// </summary>
		private static void GetProjectsByClient(Expression clientKeysTempTable, ICommonDataService dataService, Action<ICollection<TableQuery>> writeTableToXml)
		{
			var empty = ProjectEntity.Instance.GetEmpty();

			using (var filteredProjects = dataService.CreateTemporaryTable(
				new TableQuery("LoadProjectData", Entities.Project.Restrict(Fields.EngagementClientKey.In(clientKeysTempTable)).Restrict(Fields.TrackingDescriptionKey != TrackingDescription.ProjectAdministration & Fields.TrackingDescriptionKey != TrackingDescription.TimeExpenseEntry).DropAllBut(Fields.ScheduleItemKey)),
				new PrimaryKey(Fields.ScheduleItemKey)))
			{

				// This step must follow the project fill, because the task restriction reads
				// project keys back out of filteredProjects itself.
				filteredProjects.Insert(Entities.Task.Restrict(Fields.ProjectKey.In(Entities.Project
				.Restrict(Fields.ScheduleItemKey.In(filteredProjects))
				.DropAllBut(Fields.ProjectKey))).DropAllBut(Fields.ScheduleItemKey));

				var queries = ProjectModel.RetrieveProjectDataQueries(empty, filteredProjects, null, null);

				writeTableToXml(queries);
			}
		}

		/// <summary>
		/// Department and the project and task templates are exported whole. Schedule_Item_Series
		/// is limited to series referenced by some project template.
		/// </summary>
		private static TableQuery[] GetProjectTaskDependencies()
		{
			var queries = new[] {
				new TableQuery("Department", Entities.Department),
				new TableQuery("Schedule_Item_Series", Entities.ScheduleItemSeries
					.Restrict(Fields.ScheduleItemSeriesKey.In(Entities.ProjectTemplate
						.DropAllBut(Fields.ScheduleItemSeriesKey)))),
				new TableQuery("Project_Template", Entities.ProjectTemplate),
				new TableQuery("Task_Template", Entities.TaskTemplate)
			};
			return queries;
		}

		private static TableQuery[] GetActivities()
		{
			var queries = new[] {
				new TableQuery("Activity_Category", Entities.ActivityCategory),
				new TableQuery("Activity", Entities.Activity)
			};
			return queries;
		}

		private static TableQuery[] GetTrackingDescription()
		{
			var queries = new[] {
				new TableQuery("Tracking_Description", Entities.TrackingDescription.Physical())
			};
			return queries;
		}

		/// <summary>
		/// Staff tables, plus staff-type contacts. These Contact rows are written under the Contact
		/// marker created by the client section.
		/// </summary>
		private static TableQuery[] GetStaff()
		{
			var queries = new[] {
				new TableQuery("Staff", Entities.Staff),
				new TableQuery("Staff_Rate_Table", Entities.StaffRateTable),
				new TableQuery("Staff_Billing_Rate", Entities.StaffBillingRate),
				new TableQuery("Staff_Security_Group", Entities.StaffSecurityGroup),
				new TableQuery("Security_Group", Entities.SecurityGroup.Physical()),
				new TableQuery("Practice_User", Entities.PracticeUser),
				new TableQuery("Contact", Entities.Contact
					.Restrict(Fields.ContactTypeKey == (int)ContactType.Staff))};
			return queries;
		}

		private static TableQuery[] GetFirm()
		{
			var queries = new[] {
				new TableQuery("Firm", Entities.Firm),
				new TableQuery("Firm_Date", Entities.FirmDate),
				new TableQuery("Term", Entities.Term)};
			return queries;
		}

		/// <summary>
		/// Engagements with a null ClientKey are exported alongside the templates, in addition to
		/// the client engagements written earlier. Both pass through the same Engagement column
		/// trimming and RecurringBillAmount replacement.
		/// </summary>
		private static TableQuery[] GetEngagementTemplates()
		{
			var queries = new[] {
				new TableQuery("Engagement_Template", Entities.EngagementTemplate),
				new TableQuery("Engagement", Entities.Engagement.Restrict(Fields.ClientKey.IsNull()))};
			return queries;
		}

		private static TableQuery[] GetBillingRateTypes()
		{
			var queries = new TableQuery[]{
				new TableQuery("Billing_Rate_Type", Entities.BillingRateType)};

			return queries;
		}

		/// <summary>
		/// Custom field columns are limited to fields whose TableInformationKey is the sheet entry
		/// table, the same filter GetCustomFieldData uses.
		/// </summary>
		private static TableQuery[] GetUserPreferences()
		{
			var queries = new TableQuery[]{
				new TableQuery("User_Preference", Entities.UserPreference),
				new TableQuery("User_Preference_Custom_Field_Column", Entities.UserPreferenceCustomFieldColumn
					.Restrict(Fields.CustomFieldKey.In(Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey)
						.DropAllBut(Fields.CustomFieldKey)))),
				new TableQuery("Bank_Account", Entities.BankAccount)};

			return queries;
		}

		/// <summary>
		/// Both queries select by the time/expense journal report definition GUID. These
		/// Report_Definition rows join those written by the client section under one marker.
		/// </summary>
		public static TableQuery[] GetTimeJournalReportDetail()
		{
			var queries = new[] {
				new TableQuery("Report_Definition", Entities.ReportDefinition.Restrict(Fields.ReportDefinitionGuid == PracticeSchema.TableModules.ReportDefinition.TimeExpenseJournalGuid)),
				new TableQuery("Report_Definition_Product", Entities.ReportDefinitionProduct.Restrict(Fields.ReportDefinitionGuid == PracticeSchema.TableModules.ReportDefinition.TimeExpenseJournalGuid))
			};
			return queries;
		}

		/// <summary>
		/// Firm-type contacts are written under the existing Contact marker.
		/// </summary>
		private static TableQuery[] GetOffice()
		{
			var queries = new TableQuery[]{
				new TableQuery("Office", Entities.Office),
				new TableQuery("Contact", Entities.Contact
					.Restrict(Fields.ContactTypeKey == (int)ContactType.Firm))};

			return queries;
		}

		private static TableQuery[] GetStandardText()
		{
			var queries = new TableQuery[]{
				new TableQuery("Standard_Text", Entities.StandardText)};

			return queries;
		}

		/// <summary>
		/// Custom_Grouping uses the same sheet entry custom field subquery as Custom_Field, so
		/// groupings for other tables' fields are left out.
		/// </summary>
		private static TableQuery[] GetCustomFieldData()
		{
			var queries = new[] {
				new TableQuery("Custom_Field", Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey)),
				new TableQuery("Custom_Grouping", Entities.CustomGrouping.Restrict(Fields.CustomFieldKey.In(Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey).DropAllBut(Fields.CustomFieldKey))))
			};
			return queries;
		}

		/// <summary>
		/// Adds one License element for each license directory file matching *NAME.DAT whose name
		/// starts with a loaded product code, ignoring case. Each included file is stored whole as
		/// Base64 text next to its file name.
		/// </summary>
		private static void WriteLicenseFilesToXml(XmlWriter writer, DataService dataService)
		{
			// Export files from the license directory.
			string licenseDirectory = AppConfigFile.LicensePath;
			string[] enmrFiles = Directory.GetFiles(licenseDirectory, "*NAME.DAT");
			var licensedModuleList = dataService.License.LoadedProducts.Values.Select(product => product.ProductCode).ToArray();
			CompareInfo compareInfo = CultureInfo.InvariantCulture.CompareInfo;
			foreach (string file in enmrFiles)
			{
				FileInfo fileInfo = new FileInfo(file);
				// An IndexOf result of 0 means a prefix match. With code "AB", "abNAME.DAT" is
				// included while "XABNAME.DAT" is not, and a file matching no code is skipped.
				bool found = licensedModuleList.Any(productCode => compareInfo.IndexOf(fileInfo.Name, productCode, CompareOptions.IgnoreCase) == 0);

				//Only write ENMRNAME.DAT files for modules to which the remote user has access, so that REMOTE-TIME and TIMSUP.EXE will work.
				if (found)
				{
					writer.WriteStartElement("License");
					using (FileStream stream = File.OpenRead(file))
					{
						writer.WriteElementString("file_name", fileInfo.Name);
						byte[] licenseFile = new byte[stream.Length];
						stream.Read(licenseFile, 0, licenseFile.Length);
						stream.Close();
						writer.WriteElementString("file", Convert.ToBase64String(licenseFile));
					}
					writer.WriteEndElement();
				}
			}
		}
	}
}
