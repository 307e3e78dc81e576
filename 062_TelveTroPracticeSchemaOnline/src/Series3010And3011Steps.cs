/*
 * Holds the schema update steps of the DatabaseUpdater for series 3010 and 3011, and every step
 * works through the one SqlCommand it is handed. The 3010 step calls
 * WhiteSpaceConstraintTools.Trim on a long list of dbo tables, each with the column names given
 * for it. The 3011 steps run embedded SQL batches behind a HasBeenInStep check, add charts and
 * report definitions, and convert the local dates in the temporary table #CalendarDates to UTC.
 * The conversion uses the time zone named in dbo.Database_Property, records that zone in
 * dbo.Time_Zone, and leaves its key on the command as @time_zone_KEY. Because the helpers
 * overwrite CommandText and clear Parameters on the shared command, a caller must not expect
 * either to survive a helper call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Globalization;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.SchemaUpdateTools;
using System.Diagnostics;
using System.Diagnostics.Eventing;
using System.Diagnostics.Eventing.Reader;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// Provides methods for updating the database.
	/// </summary>
	public partial class DatabaseUpdater
	{
		private static partial class Series3010
		{
			/// <summary>
			/// Makes one WhiteSpaceConstraintTools.Trim call per table, in alphabetical order of
			/// table name, and all of them use the same command. Each call passes the schema name
			/// and the columns for that table. Covering another table or column means adding a call
			/// here or extending that table's array.
			/// </summary>
			private static void UpdateTo104(SqlCommand command)
			{
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Active_Filter", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Activity", new[] { "activity_id", "description", "gl_account" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Activity_Category", new[] { "activity_category_id", "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Address", new[] { "address_1", "address_2", "city", "country", "county", "postal_code", "state_abbreviation" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Bank_Account", new[] { "bank_account_id", "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Billing_Rate_Type", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Client", new[] { "client_id", "description", "federal_tin", "individual_first_name", "individual_last_name", "industry_code", "name_1", "name_2", "spouse_federal_tin", "spouse_first_name", "spouse_last_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Client_Shortcut", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Client_Shortcut_Group", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Contact", new[] { "company", "file_as", "name", "salutation", "title", "url" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Contact_Address", new[] { "address_1", "address_2", "city", "country", "county", "postal_code", "state_abbreviation" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Contact_Category", new[] { "contact_category_id", "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Contact_Email", new[] { "email" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Contact_Phone", new[] { "extension", "phone" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Field", new[] { "description", "owner_table_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Fieldview", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Fieldview_Type", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Formula", new[] { "description", "owner_table_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Grouping", new[] { "custom_grouping_id", "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Portlet", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Custom_Value", new[] { "custom_value" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Dashboard_Layout", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Dashboard_Layout_Type", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Database_Property", new[] { "property_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Datasharing_Path", new[] { "target" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Department", new[] { "department_id", "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Education_Course", new[] { "instructor", "location" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Education_Sponsor", new[] { "description", "education_sponsor_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Email_Address", new[] { "email_address" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Engagement", new[] { "description", "gl_account" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Engagement_Template", new[] { "description", "engagement_template_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Engagement_Type", new[] { "description", "engagement_type_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Entity", new[] { "description", "entity_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Filter", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Filter_Base_Type", new[] { "description", "filter_column" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Filter_Line_Type", new[] { "description", "lookup_list_name", "lookup_value_member" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Filter_Type", new[] { "description", "list_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Firm", new[] { "federal_tin", "firm_alias", "invoice_email_subject", "name_1", "name_2", "statement_email_subject", "this_data_path" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Firm_Shortcut", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Firm_Shortcut_Group", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "GL_Entry_Export_Option", new[] { "accounts_receivable_gl_account", "credit_memos_gl_account", "debit_memos_gl_account", "progress_bill_gl_account", "receipts_gl_account", "service_charges_gl_account", "tax_gl_account", "time_expense_gl_account", "write_off_gl_account" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Integration_Custom_Value", new[] { "custom_field_description", "custom_value" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Interaction", new[] { "subject" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Interaction_Email_Address", new[] { "email_address_field" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Interaction_Phone_Number", new[] { "extension", "phone_number" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Last_Table_Modification", new[] { "action", "name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Ledger_Entry", new[] { "reference" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Link", new[] { "create_machine_name", "description", "target" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Link_Group", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Lost_Reason", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Lost_To", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Observed_Holiday", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Office", new[] { "description", "office_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Project_Template", new[] { "description", "project_template_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Project_Template_Definition", new[] { "description", "project_template_definition_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Recurring_Bill", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Referral_Source", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Report_Definition", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Report_Profile", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Schedule_Item", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Schedule_Item_Assignment_List_Cache", new[] { "assigned_staff_id_list", "assigned_staff_list" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Security_Group", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Service_Charge", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff", new[] { "certification_number", "description", "first_name", "last_name", "middle_name", "social_security_number", "staff_id", "user_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff_Level", new[] { "description", "staff_level_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff_Locator_Status", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff_Shortcut", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff_Shortcut_Group", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff_Skill_Area", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Staff_Skill_Rating", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Standard_Text", new[] { "standard_text_id" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Tax_Area", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Taxing_Authority", new[] { "description", "gl_account" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Term", new[] { "description", "plural", "plural_default", "plural_token", "singular", "singular_default", "singular_token" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Tracking_Description", new[] { "description" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "User_Session_Pattern", new[] { "user_name" });
				WhiteSpaceConstraintTools.Trim(command, "dbo", "Won_Reason", new[] { "description" });
			}
		}

		private static partial class Series3011
		{
			/// <summary>
			/// Runs the embedded script ServicePacks.V3010_0.171.sql only when HasBeenInStep
			/// returns false for the 3010-series names "3010.0.171" and "3010.0.170". The script
			/// version comes from series 3010 even though this step belongs to series 3011.
			/// </summary>
			private static void UpdateTo165(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3010.0.171", "3010.0.170"))
				{
					ExecuteBatch(command, "ServicePacks.V3010_0.171.sql");
				}
			}

			/// <summary>
			/// Follows the same guarded pattern as UpdateTo165, this time with the 3010.0.172
			/// script and the step names 172 and 171.
			/// </summary>
			private static void UpdateTo173(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3010.0.172", "3010.0.171"))
				{
					ExecuteBatch(command, "ServicePacks.V3010_0.172.sql");
				}
			}

			/// <summary>
			/// Fills calendar_date_utc in #CalendarDates by converting each local calendar_date to
			/// UTC, then records the conversion time zone and leaves its key on the command. The
			/// temporary table must already exist on this command's connection, because the cloned
			/// commands share that connection.
			/// </summary>
			private static void UpdateTo176(SqlCommand command)
			{
				// The zone is resolved once, before the loop, so every row is converted with the
				// same TimeZoneInfo. This call also sets CommandType to Text on the shared
				// command, and the clones below copy that setting.
				var timeZoneInfo = GetConversionTimeZone(command);

				// Two clones are needed so that the reader query and the prepared update each keep
				// their own text and parameters while command stays free for the steps that
				// follow.
				using (var readerCommand = command.Clone())
				using (var updateCommand = command.Clone())
				{
					// The batch takes at most 2000 rows whose UTC value is still NULL. Each update
					// fills that column, so converted rows drop out of the next batch and the loop
					// moves forward without any offset.
					readerCommand.CommandText = "SELECT TOP 2000 calendar_date FROM #CalendarDates WHERE calendar_date_utc IS NULL;";
					// The match is on calendar_date, so if the same local date appears more than
					// once, one execution updates all of those rows.
					updateCommand.CommandText = "UPDATE #CalendarDates SET calendar_date_utc = @utc WHERE calendar_date = @local;";
					var localParameter = updateCommand.Parameters.Add("@local", SqlDbType.DateTime);
					var utcParameter = updateCommand.Parameters.Add("@utc", SqlDbType.DateTime);
					// Prepare needs the parameter types to be declared, so both DateTime
					// parameters are added before it is called. After that, the loop only changes
					// their values.
					updateCommand.Prepare();

					var table = new DataTable { Locale = CultureInfo.InvariantCulture };
					var column = new DataColumn("calendar_date", typeof(DateTime));
					// Unspecified mode leaves the loaded values with DateTimeKind.Unspecified.
					// ConvertTimeToUtc then reads them as times in timeZoneInfo; a Local kind
					// combined with a different zone would throw an ArgumentException.
					column.DateTimeMode = DataSetDateTime.Unspecified;
					table.Columns.Add(column);

					do
					{
						// The table is cleared first so that the row count tested at the end of
						// the loop counts only the current batch.
						table.Clear();
						table.Load(readerCommand.ExecuteReader());

						foreach (DataRow dataRow in table.Rows)
						{
							var local = (DateTime) dataRow[0];
							// The offset that applies on that date is used, daylight saving time
							// included. For example, a local 09:00 in a zone that is at -05:00 on
							// that day becomes 14:00. A local time that does not exist in the zone
							// makes this call throw an ArgumentException.
							var utc = TimeZoneInfo.ConvertTimeToUtc(local, timeZoneInfo);
							localParameter.Value = local;
							utcParameter.Value = utc;
							updateCommand.ExecuteNonQuery();
						}
					} while (table.Rows.Count > 0);
				}

				// The key is looked up or created only after all dates are converted, so it always
				// belongs to the zone that was used for the conversion.
				var timeZoneKey = GetFromDatabaseOrAdd(command, timeZoneInfo);

				// GetFromDatabaseOrAdd has already cleared the parameters. This adds
				// @time_zone_KEY back with the key as an input value, and it is the only parameter
				// the command carries when the step returns.
				command.Parameters.Clear();
				command.Parameters.Add(new SqlParameter("@time_zone_KEY", SqlDbType.SmallInt)).Value = timeZoneKey;
			}

			private static short GetFromDatabaseOrAdd(SqlCommand command, TimeZoneInfo timeZoneInfo)
			{
				command.CommandText = "SET @time_zone_KEY = NULL;\r\nSELECT @time_zone_KEY = time_zone_KEY FROM dbo.Time_Zone WHERE time_zone_identifier = @time_zone_identifier;\r\nIF (@time_zone_KEY IS NULL)\r\nBEGIN\r\n\tEXECUTE dbo.COMMON_dp_Allocate_Unique_Identifiers N'Time_Zone', 1, @time_zone_KEY OUTPUT;\r\n\t\r\n\tINSERT INTO dbo.Time_Zone (time_zone_KEY, time_zone_identifier, time_zone_base_utc_offset)\r\n\tVALUES (@time_zone_KEY, @time_zone_identifier, @time_zone_base_utc_offset);\r\nEND";
				command.Parameters.Add(new SqlParameter("@time_zone_identifier", SqlDbType.NVarChar, 200)).Value = timeZoneInfo.Id;
				// The base offset is stored in whole minutes and ignores daylight saving time, so
				// a zone with a base offset of -05:00 is stored as -300.
				command.Parameters.Add(new SqlParameter("@time_zone_base_utc_offset", SqlDbType.Int)).Value = timeZoneInfo.BaseUtcOffset.TotalMinutes;
				var timeZoneKeyParameter = command.Parameters.Add(new SqlParameter("@time_zone_KEY", SqlDbType.SmallInt));
				timeZoneKeyParameter.Direction = ParameterDirection.Output;
				command.ExecuteNonQuery();
				// The parameters are cleared before the value is read. The parameter object still
				// holds its output value after it leaves the collection, so the read still works.
				command.Parameters.Clear();
				return (short) timeZoneKeyParameter.Value;
			}

			/// <summary>
			/// Returns the system time zone whose Id matches the 'Conversion Majority Time Zone Id'
			/// property. It falls back to the local zone of the machine running the update when no
			/// such value is found.
			/// </summary>
			private static TimeZoneInfo GetConversionTimeZone(SqlCommand command)
			{
				// The type is set explicitly because the shared command may have been left in a
				// different mode by an earlier step.
				command.CommandType = CommandType.Text;
				command.CommandText =
					"select property_value from dbo.Database_Property where property_name = 'Conversion Majority Time Zone Id'";
				// ExecuteScalar returns null when there is no row and DBNull when the value is
				// NULL, and the as cast turns both cases into null.
				string timeZoneId = command.ExecuteScalar() as string;

				if (timeZoneId != null)
				{
					// First throws an InvalidOperationException when the stored Id matches none of
					// the zones registered on this machine.
					return TimeZoneInfo.GetSystemTimeZones().First(tz => tz.Id == timeZoneId);
				}
				else
				{
					return TimeZoneInfo.Local;
				}
			}

			/// <summary>
			/// Adds thirteen standard charts. Each call passes an owner table name, a chart title
			/// and the name of an XML chart definition, and all of them pass the same version
			/// string.
			/// </summary>
			private static void UpdateTo208(SqlCommand command)
			{
				AddStandardChart(command, "Accounts_Receivable_Detail", "Ending Balance", "AccountsReceivableDetail_EndingBalance.xml", "2011.1.0.1");
				AddStandardChart(command, "Billing_Decision", "Total Billed", "BillingDecision_TotalBilled.xml", "2011.1.0.1");
				AddStandardChart(command, "Billing_Decision_Collection", "Total Collected", "BillingDecisionCollection_TotalCollected.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "A/R Aging - Bar", "Client_ARAging_Bar.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "A/R Aging - Pie", "Client_ARAging_Pie.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "A/R Collected Amount", "Client_ARCollectedAmount.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "A/R Ending Balance", "Client_AREndingBalance.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "Key Totals", "Client_KeyTotals.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "Total Exposure", "Client_TotalExposure.xml", "2011.1.0.1");
				AddStandardChart(command, "Client", "WIP Aging - Pie", "Client_WIPAging_Pie.xml", "2011.1.0.1");
				AddStandardChart(command, "Production_And_Billing_Posted", "Billable Amount", "ProductionAndBillingPosted_BillableAmount.xml", "2011.1.0.1");
				AddStandardChart(command, "Production_And_Billing_Posted", "WIP Aging - Bar", "ProductionAndBillingPosted_WIPAging_Bar.xml", "2011.1.0.1");
				AddStandardChart(command, "Production_And_Billing_Posted", "WIP Ending Balance", "ProductionAndBillingPosted_WIPEndingBalance.xml", "2011.1.0.1");
			}

			/// <summary>
			/// Adds two PracticeManagement report definitions for ReportKey.ScheduleItem. Each call
			/// passes a title, which may contain tokens in angle brackets, a report name, two Guids
			/// and the code "PRSM".
			/// </summary>
			private static void UpdateTo214(SqlCommand command)
			{
				AddReportDefinitionVersion2(command, ProductKey.PracticeManagement, ReportKey.ScheduleItem, "<ScheduleItem> Detail", "ScheduleItemDetail", new Guid("52458EFE-2978-4348-9956-F9572EF97379"), new Guid("0E2A7EF8-6065-414D-A0B2-5799D8F8EFC5"), "PRSM");
				AddReportDefinitionVersion2(command, ProductKey.PracticeManagement, ReportKey.ScheduleItem, "<Staff> <Assigned> Summary", "StaffScheduleSummary", new Guid("4EAA31BE-E5B8-4394-8A9A-4D12CEE87C00"), new Guid("70AEFC95-4223-4083-8116-2B0188F03997"), "PRSM");
			}

			/// <summary>
			/// Follows the same pattern as UpdateTo214, except that Guid.Empty is passed where
			/// UpdateTo214 passes its second Guid.
			/// </summary>
			private static void UpdateTo223(SqlCommand command)
			{
				AddReportDefinitionVersion2(command, ProductKey.PracticeManagement, ReportKey.ScheduleItem, "Calendar Listing", "CalendarList", new Guid("73AD8E09-92C2-4F35-B5B4-1A2361B5A65D"), Guid.Empty, "PRSM");
				AddReportDefinitionVersion2(command, ProductKey.PracticeManagement, ReportKey.ScheduleItem, "<Staff> Capacity Analysis", "StaffCapacityAnalysis", new Guid("3FA80C36-96BF-41B7-9263-09F81F4C506C"), Guid.Empty, "PRSM");
			}
		}
	}
}
