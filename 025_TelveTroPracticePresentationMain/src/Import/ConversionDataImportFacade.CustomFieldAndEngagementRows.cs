/*
 * Copies rows from a staging "global" dataset into the practice database. The staging rows cover
 * client principal links, custom field definitions, list groupings, custom values, simple
 * description lookups, engagements and engagement templates. Each method reads one staging row,
 * turns legacy ids into database keys through _keys, loads or creates the matching target row,
 * fills it and saves it through Update, DataCage or the data service. Most methods catch
 * exceptions and append them to the staging row's RowError instead of rethrowing. The engagement
 * methods share a ReaderWriterLockSlim that guards the staging row, and ImportCustomValueRow only
 * stages its row in a batch set that the caller owns.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Main.Import
{
	/// <summary>
	///     Imports the tables and automatically maintains the mapping between
	///     the legacy client keys (which are tracked in the global data table)
	///     and the actual keys that are used in the client database.
	/// </summary>
	internal partial class ConversionDataImportFacade : AsyncOperation
	{
		/// <summary>
		/// Sets a client's principal key, and does nothing when principal_client_id is null. If
		/// bill_principal is "Y", the key points at the principal client; otherwise it points at
		/// the client itself. For example, client C2 with principal C1 gets C1's key for "Y" and
		/// C2's own key for "N".
		/// </summary>
		private void ImportClientPrincipalRow(DataRow globalRow)
		{
			if (globalRow.IsNull(@global.Client.Columns.principal_client_id))
			{
				return;
			}

			// A null client_id is passed to the cage as an empty string, so it finds no client and
			// reaches the not-found branch below.
			var client = new DataCage(_dataService, "Client", "client_id",
				globalRow, Coalesce(globalRow[@global.Client.Columns.client_id], string.Empty));
			if (client.Row.RowState == DataRowState.Detached)
			{
				// Did not find a client with that id.
				globalRow.RowError += MainStrings.ConversionDataImportFacade_ClientNotFound;
				return;
			}

			// This compares the boxed column value with Equals, so DBNull, "y" or any other value
			// take the else branch.
			if (globalRow[@global.Client.Columns.bill_principal].Equals("Y"))
			{
				client.Row["principal__client_KEY"] = _keys.FindKey("Client", "client_id",
					globalRow[@global.Client.Columns.principal_client_id]);
			}
			else
			{
				client.Row["principal__client_KEY"] = _keys.FindKey("Client", "client_id",
					globalRow[@global.Client.Columns.client_id]);
			}

			client.Update();
		}

		/// <summary>
		/// Creates or updates a custom field definition, matched by description within one owning
		/// table type, and records the resulting key on the staging row.
		/// </summary>
		private void ImportCustomFieldRow(DataRow globalRow)
		{
			try
			{
				var desc = ((string)Coalesce(
					globalRow[@global.CustomField.Columns.description], string.Empty));
				// Only fields for the staging row's table type are loaded, so the same description
				// under another type counts as a separate field.
				var customFieldSet = _dataService.Get("Custom_Field", null,
					NameValuePair.Build(CustomFieldEntity.TableInformationKey,
						TableInfo.ForName(globalRow[@global.CustomField.Columns.type].ToString()).TableInformationKey));
				var customFieldTable = customFieldSet.Tables["Custom_Field"];
				// A new detached row is the default target and is kept unless the loop below finds
				// a field with the same description.
				var customFieldRow = customFieldTable.NewRow();

				// Check if we already have the field. Needs to be a linear search
				// on description.
				foreach (DataRow row in customFieldTable.Rows)
				{
					if (row[CustomFieldEntity.Description].Equals(desc))
					{
						// Clone copies only the schema, and Merge adds the matched row with its
						// unchanged state. The set then holds just that row, so Rows[0] is the
						// match and the Detached check below skips key allocation for it.
						var tempSet = customFieldSet.Clone();
						tempSet.Merge(new[] { row });
						customFieldSet = tempSet;
						customFieldTable = customFieldSet.Tables["Custom_Field"];
						customFieldRow = customFieldTable.Rows[0];
						break;
					}
				}

				var fieldTypeName = globalRow[@global.CustomField.Columns.type] as string;
				var tableInfoKey = TableInfo.ForName(fieldTypeName).TableInformationKey;

				// When the staging row has no sort, the next number after the highest existing
				// sort for this table type is used. For example, existing sorts 1, 2 and 5 give 6.
				// A query result that is not an int, such as when no fields exist yet, gives 1.
				var sort = globalRow.Field<int?>(@global.CustomField.Columns.sort);
				if (sort == null)
				{
					var alias = new FieldReference("LastSortNumber");
					var expr = Entities.CustomField.Restrict(Fields.TableInformationKey == tableInfoKey)
						.DropAllBut(Fields.Sort).SummarizeBy(alias.DefinedAs(Expression.Max(Fields.Sort)));
					var lastSort = _dataService.QueryScalar(expr) as int?;
					sort = lastSort.HasValue ? lastSort + 1 : 1;
				}

				// The field type is resolved by looking up its description in Custom_Field_Type
				// through _keys.
				customFieldRow[CustomFieldEntity.CustomFieldTypeKey] =
					_keys.FindKey("Custom_Field_Type", CustomFieldTypeEntity.Description,
						globalRow[@global.CustomField.Columns.field_type]);

				customFieldRow[CustomFieldEntity.Description] = desc;
				customFieldRow[CustomFieldEntity.Length] = CoalesceToDefault(
					globalRow, @global.CustomField.Columns.length);
				customFieldRow[CustomFieldEntity.TableInformationKey] = tableInfoKey;
				customFieldRow[CustomFieldEntity.Sort] = sort;

				// Only a brand-new row gets a freshly allocated key and is added to the table. A
				// matched field keeps its existing key.
				if (customFieldRow.RowState == DataRowState.Detached)
				{
					customFieldRow[CustomFieldEntity.CustomFieldKey] =
						_dataService.AllocateUniqueIdentifier(CustomFieldEntity.Instance);
					customFieldTable.Rows.Add(customFieldRow);
				}
				customFieldSet = Update(_dataService, globalRow, customFieldSet);

				// On success, the key from the first row of the saved set's first table is written
				// back to custom_field_KEY. Otherwise an error message is appended.
				if (customFieldSet.HasErrors == false)
				{
					globalRow[@global.CustomField.Columns.custom_field_KEY]
						= customFieldSet.Tables[0].Rows[0][CustomFieldEntity.CustomFieldKey];
				}
				else
				{
					globalRow.RowError += StringFormatter.Format(
						MainStrings.ConversionDataImportFacade_ExpectedOneRowError,
						Environment.NewLine);
				}
			}
			catch (Exception ex)
			{
				// ex is concatenated whole, so the message and the stack trace follow any earlier
				// errors on a new line.
				globalRow.RowError = globalRow.RowError + Environment.NewLine + ex;
			}
		}

		/// <summary>
		/// Makes sure that a list entry with the staging list_id exists under the named custom
		/// field, then sets its description. If the field is missing, it is created as a List field
		/// first.
		/// </summary>
		private void ImportCustomGroupingRow(DataRow globalRow)
		{
			try
			{
				var type = globalRow[@global.CustomGrouping.Columns.type].ToString();
				var fieldDesc = globalRow[@global.CustomGrouping.Columns.description].ToString();
				var id = Coalesce(globalRow[@global.CustomGrouping.Columns.list_id],
					string.Empty).ToString();
				var desc = Coalesce(
					globalRow[@global.CustomGrouping.Columns.list_description],
					string.Empty).ToString();
				var errors = string.Empty;

				var tableInfo = TableInfo.ForName(type);
				var customFieldRow = FindCustomFieldRow(tableInfo, fieldDesc);
				if (customFieldRow == null)
				{
					// This will not happen in normal use because the user
					// will have gotten a verify failure. But to be safe
					// catch failures here.
					globalRow.RowError = StringFormatter.Format(
						MainStrings.ConversionDataImportFacade_CustomFieldNotFound,
						type, fieldDesc);

					// Try to create the custom field.
					var dataSet = CustomFieldEntity.Instance.GetEmpty();
					var dataTable = dataSet.Tables["Custom_Field"];
					var dataRow = dataTable.NewRow();
					dataRow[CustomFieldEntity.TableInformationKey] = tableInfo.TableInformationKey;
					dataRow[CustomFieldEntity.CustomFieldTypeKey] = (int)CustomFieldType.List;
					// A created field gets List type and sort 1000, whatever sorts already exist.
					dataRow[CustomFieldEntity.Sort] = 1000;
					dataRow[CustomFieldEntity.Description] = fieldDesc;
					dataRow[CustomFieldEntity.CustomFieldKey] =
						_dataService.AllocateUniqueIdentifier(CustomFieldEntity.Instance);
					dataTable.Rows.Add(dataRow);
					dataSet = _dataService.Update(dataSet);
					if (dataSet.HasErrors)
					{
						// We give up.
						return;
					}
					// We were successful
					errors = StringFormatter.Format(
						MainStrings.ConversionDataImportFacade_ListTypeCustomFieldCreated, type, fieldDesc);
					// The custom field table is reloaded from LoadCustomFields before the second
					// search, because the new field was saved after the earlier load.
					customFieldTable = LoadCustomFields();
					customFieldRow = FindCustomFieldRow(tableInfo, fieldDesc);
				}

				// The type key is cast directly to the enum. Any non-List field is rejected, and
				// its message replaces RowError.
				var customFieldType = (CustomFieldType)customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
				if (customFieldType != CustomFieldType.List)
				{
					globalRow.RowError = StringFormatter.Format(
						MainStrings.ConversionDataImportFacade_CustomFieldNotListTypeCustomGroupingsNotSupported,
						type, fieldDesc);
					return;
				}

				var fieldKey = customFieldRow[CustomFieldEntity.CustomFieldKey];

				// So at this point we have a valid custom field of type List.
				// We want to make sure a valid value exists for the value.
				var groupSet = _dataService.Get("Custom_Grouping", null,
					NameValuePair.Build(CustomGroupingEntity.CustomFieldKey, fieldKey));
				var groupTable = groupSet.Tables["Custom_Grouping"];
				DataRow groupingRow = null;
				foreach (DataRow row in groupTable.Rows)
				{
					if (row[CustomGroupingEntity.CustomGroupingId]
						.Equals(id))
					{
						groupingRow = row;
						break;
					}
				}

				// If we didn't find the entry in the table, we need to add it.
				if (groupingRow == null)
				{
					// Only a new grouping gets a fresh key. Both new and existing rows then have
					// their field key, id and description overwritten.
					groupingRow = groupTable.NewRow();
					groupingRow[CustomGroupingEntity.CustomGroupingKey] =
						_dataService.AllocateUniqueIdentifier(CustomGroupingEntity.Instance);
				}

				// Now set all the important properties.
				groupingRow[CustomGroupingEntity.CustomFieldKey] = fieldKey;
				groupingRow[CustomGroupingEntity.CustomGroupingId] = id;
				groupingRow[CustomGroupingEntity.Description] = desc;
				if (groupingRow.RowState == DataRowState.Detached)
				{
					groupTable.Rows.Add(groupingRow);
				}

				// One last update to save the schema information.
				groupSet = Update(_dataService, globalRow, groupSet);

				// errors is non-empty only when the field was just created. The "created" warning
				// is then appended after the not-found message set earlier.
				if (errors.Length > 0)
				{
					// Append the warning about the field having to be created.
					globalRow.RowError += errors;
				}
			}
			catch (Exception ex)
			{
				globalRow.RowError = globalRow.RowError +
				                     Environment.NewLine + ex;
			}
		}

		/// <summary>
		/// Stages one custom value for the owner row rowKey into batchUpdateSet without saving it.
		/// It returns the value key, or null when the field is missing or an exception occurs. The
		/// raw value is translated according to the field's type before it is stored.
		/// </summary>
		private int? ImportCustomValueRow(DataSet batchUpdateSet, DataRow globalRow, string ownerTableName, int rowKey)
		{
			int? customFieldValueKey = null;
			try
			{
				var tableInfo = TableInfo.ForName(ownerTableName);
				var fieldDesc = globalRow[@global.CustomValue.Columns.description].ToString();
				var customFieldRow = FindCustomFieldRow(tableInfo, fieldDesc);
				if (customFieldRow == null)
				{
					// This will never happen in normal use because the 
					// verify will fail. But to be safe we guard against
					// it here.
					globalRow.RowError = globalRow.RowError +
					                     Environment.NewLine +
					                     MainStrings.ConversionDataImportFacade_InvalidCustomFieldSpecified;
					return null;
				}

				var customFieldKey = customFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey);

				// The value is HTML-decoded first, and a null value becomes an empty string.
				var value = HttpUtility.HtmlDecode(Coalesce(globalRow[@global.CustomValue.Columns.value], "").ToString());

				// Translate various keys
				switch ((CustomFieldType)customFieldRow[CustomFieldEntity.CustomFieldTypeKey])
				{
					// Staff values hold a staff id and are replaced by the staff key, written as
					// text.
					case CustomFieldType.Staff:
						value = _keys.FindKey("Staff", "staff_id", value).ToString();
						break;
					// List values hold a grouping id and are replaced by that grouping's key, so
					// ImportCustomGroupingRow must have created the grouping beforehand.
					case CustomFieldType.List:
						var customGroupingRow = FindCustomGroupingRow(customFieldKey, value);
						value = customGroupingRow[CustomGroupingEntity.CustomGroupingKey].ToString();
						break;
					// Field types with no case here, such as text, keep the decoded value
					// unchanged.
					case CustomFieldType.Date:
						// Here we try to convert the date into the universal time
						// format, which keeps most values intelligible if someone
						// tries to read them directly from SQL.
						// If the date has a time component, it will still be lost.
						DateTime result;
						if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
						{
							// The "u" format writes the parsed value as "yyyy-MM-dd HH:mm:ssZ",
							// parsed with the invariant culture.
							value = result.ToString("u", CultureInfo.InvariantCulture);
						}
						else
						{
							// A value that cannot be parsed keeps its raw text. Only a non-empty
							// value records an error, so empty dates pass silently.
							if (!string.IsNullOrEmpty(value))
							{
								globalRow.RowError = globalRow.RowError +
								                     Environment.NewLine +
								                     StringFormatter.Format(
									                     MainStrings.ConversionDataImportFacade_CustomFieldDateParseError,
									                     value);
							}
						}
						break;
				}

				// Check if it exists already, if it doesn't we need to fake it so
				// that the Find method will find it if there are multiple rows
				// in the import for a product.

				var valueTable = batchUpdateSet.Tables["Custom_Value"];
				var tableInfoKey = tableInfo.TableInformationKey;
				// Rows.Find needs the batch Custom_Value table to have a primary key on field key,
				// table key and row key, which the caller must set up. A row already staged for
				// the same field and owner is reused, so later import rows overwrite its value.
				var customValueRow = valueTable.Rows.Find(
					new object[] { customFieldKey, tableInfoKey, rowKey });

				if (customValueRow == null)
				{
					customValueRow = valueTable.NewRow();

					customValueRow[CustomValueEntity.CustomFieldKey] = customFieldKey;
					customValueRow[CustomValueEntity.RowKey] = rowKey;
					customValueRow[CustomValueEntity.TableInformationKey] = tableInfoKey;
				}

				// Retrieve the existing value, if any.
				var customValueSet = _dataService.Get("Custom_Value", null,
					NameValuePair.Build(
						CustomValueEntity.TableInformationKey, tableInfo.TableInformationKey,
						CustomValueEntity.RowKey, rowKey));

				var customValueTable = customValueSet.Tables["Custom_Value"];
				var customValueColumns = customValueTable.Columns;
				// The primary key is set on the fetched table here so Find can be used on it the
				// same way as on the batch table.
				customValueTable.PrimaryKey = new[]
				{
					customValueColumns[CustomValueEntity.CustomFieldKey],
					customValueColumns[CustomValueEntity.TableInformationKey],
					customValueColumns[CustomValueEntity.RowKey]
				};
				var existsCustomValueRow = customValueTable.Rows.Find(
					new object[] { customFieldKey, tableInfoKey, rowKey });
				// For a stored value, the existing key and value are copied in so the staged row
				// stands for that database record.
				if (existsCustomValueRow != null)
				{
					customValueRow[CustomValueEntity.CustomValueKey] =
						existsCustomValueRow[CustomValueEntity.CustomValueKey];
					customValueRow[CustomValueEntity.CustomValue] = existsCustomValueRow[CustomValueEntity.CustomValue];
				}
				else
				{
					customValueRow[CustomValueEntity.CustomValueKey] =
						_dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
				}

				if (customValueRow.RowState == DataRowState.Detached)
				{
					valueTable.Rows.Add(customValueRow);
				}

				// AcceptChanges marks the row Unchanged, and the assignment below then makes it
				// Modified. This way the batch save updates the existing record instead of
				// inserting a second row with the same key.
				if (existsCustomValueRow != null)
				{
					customValueRow.AcceptChanges();
				}

				customValueRow[CustomValueEntity.CustomValue] = value;

				customFieldValueKey = customValueRow.Field<int>(CustomValueEntity.CustomValueKey);
			}
			catch (Exception ex)
			{
				globalRow.RowError = globalRow.RowError +
				                     Environment.NewLine + ex;
			}
			return customFieldValueKey;
		}

		/// <summary>
		/// Loads through DataCage the row of tableName whose columnName matches description, writes
		/// description into that column only when it differs, and saves it.
		/// </summary>
		private void ImportDescriptionRow(string tableName, string columnName, string description, DataRow globalRow)
		{
			try
			{
				var dataCage = new DataCage(_dataService, tableName, columnName,
					globalRow, description);
				if (!dataCage.Row[columnName].Equals(description))
				{
					dataCage.Row[columnName] = description;
				}
				dataCage.Update();
			}
			catch (Exception ex)
			{
				globalRow.RowError = globalRow.RowError +
				                     Environment.NewLine + ex;
			}
		}

		/// <summary>
		/// Creates or updates the engagement for one template and client pair. The staging row is
		/// shared with other threads, so its values are copied under a read lock and later writes
		/// to it happen under the write lock or through lock-aware helpers. Key lookups are started
		/// with BeginFindKey so several can overlap, then collected with EndFindKey as each value
		/// is needed.
		/// </summary>
		private void ImportEngagementRow(DataRow globalRow, System.Threading.ReaderWriterLockSlim globalRowLock)
		{
			try
			{
				object engagementId, clientId, engagementTypeId, engagementStatus, officeId,
					billerStaffId, reviewerStaffId, managerStaffId, rateType,
					billingRateType, description, longDescription, fixedRate,
					markupFactor, recurringBillDescription, taxAreaId,
					recurringBillMethod, recurringBillAmount, recurringBillStaffId,
					recurringBillActivityId, glAccount, surchargeAmount,
					surchargeMethod;

				// Need to hold the read lock as briefly as possible to avoid
				// contention.
				try
				{
					// Every value is copied to a local here, so all later lookups and the database
					// work run without holding the lock.
					globalRowLock.EnterReadLock();

					engagementId = globalRow[@global.Engagement.Columns.engagement_id.ColumnName];
					clientId = globalRow[@global.Engagement.Columns.client_id.ColumnName];
					engagementTypeId =
						globalRow[@global.Engagement.Columns.engagement_type_id.ColumnName];
					engagementStatus =
						globalRow[@global.Engagement.Columns.engagement_status.ColumnName];
					officeId =
						globalRow[@global.Engagement.Columns.office_id.ColumnName];
					billerStaffId =
						globalRow[@global.Engagement.Columns.biller__staff_id.ColumnName];
					reviewerStaffId =
						globalRow[@global.Engagement.Columns.reviewer__staff_id.ColumnName];
					managerStaffId =
						globalRow[@global.Engagement.Columns.manager__staff_id.ColumnName];
					rateType =
						globalRow[@global.Engagement.Columns.rate_type.ColumnName];
					billingRateType =
						globalRow[@global.Engagement.Columns.billing_rate_type.ColumnName];
					description =
						globalRow[@global.Engagement.Columns.description.ColumnName];
					longDescription =
						globalRow[@global.Engagement.Columns.long_description.ColumnName];
					fixedRate =
						globalRow[@global.Engagement.Columns.fixed_rate.ColumnName];
					markupFactor =
						globalRow[@global.Engagement.Columns.markup_factor.ColumnName];
					recurringBillDescription =
						globalRow[@global.Engagement.Columns.recurring_bill_description.ColumnName];
					taxAreaId =
						globalRow[@global.Engagement.Columns.tax_area_id.ColumnName];
					recurringBillMethod =
						globalRow[@global.Engagement.Columns.recurring_bill_method.ColumnName];
					recurringBillAmount =
						globalRow[@global.Engagement.Columns.recurring_bill_amount.ColumnName];
					recurringBillStaffId =
						globalRow[@global.Engagement.Columns.recurring_bill__staff_id.ColumnName];
					recurringBillActivityId =
						globalRow[@global.Engagement.Columns.recurring_bill__activity_id.ColumnName];
					glAccount =
						globalRow[@global.Engagement.Columns.gl_account.ColumnName];
					surchargeAmount =
						globalRow[@global.Engagement.Columns.surcharge_amount.ColumnName];
					surchargeMethod =
						globalRow[@global.Engagement.Columns.engagement_surcharge_method.ColumnName];
				}
				finally
				{
					globalRowLock.ExitReadLock();
				}

				// The template and client lookups are finished first, because the query for
				// existing engagements needs both keys.
				var engTempAsyncBeginKeyResult = _keys.BeginFindKey(
					"Engagement_Template",
					EngagementTemplateEntity.EngagementTemplateId, engagementId);
				var clientAsyncBeginKeyResult = _keys.BeginFindKey("Client",
					"client_id", clientId);
				var clientKey = _keys.EndFindKey(clientAsyncBeginKeyResult);
				var engagementTemplateKey = _keys.EndFindKey(engTempAsyncBeginKeyResult)
				                              as int?;

				// These lookups are started before the rate type parsing and the engagement query,
				// so they can run in the meantime. Each one is collected when its column is
				// filled.
				var engTypeAsyncBeginKeyResult = _keys
					.BeginFindKey("Engagement_Type",
						EngagementTypeEntity.EngagementTypeId, engagementTypeId);
				var officeAsyncBeginKeyResult = _keys.BeginFindKey(
					"Office", OfficeEntity.OfficeId, officeId);
				var billerStaffAsyncBeginKeyResult = _keys.BeginFindKey("Staff",
					"staff_id", billerStaffId);
				var reviewerStaffAsyncBeginKeyResult = _keys.BeginFindKey("Staff",
					"staff_id", reviewerStaffId);
				var managerStaffAsyncBeginKeyResult = _keys.BeginFindKey("Staff",
					"staff_id", managerStaffId);

				// A null rate type becomes "NoRate", spaces are removed and the name is parsed
				// without regard to case, so "No Rate" becomes "NoRate". A failed parse leaves the
				// enum's default (value 0).
				var rateTypeCleanedUp = (string)Coalesce(rateType, "NoRate");
				rateTypeCleanedUp = rateTypeCleanedUp.Replace(" ", string.Empty);
				RateType rateTypeParsed;
				Enum.TryParse(rateTypeCleanedUp, true, out rateTypeParsed);

				var rateTypeAsyncBeginKeyResult = _keys.BeginFindKey(
					"Billing_Rate_Type",
					BillingRateTypeEntity.Description, billingRateType);

				// Get existing records for template / client pair
				var adapter = _dataService.Clone();
				var engagementRows = PracticeSchema.TableModules.Engagement.GetByTemplateAndClient(adapter,
					engagementTemplateKey ?? -1, clientKey as int?);
				var batchUpdateSet = engagementRows.DataSet;

				// A detached new row is the default and is replaced by the first engagement that
				// matches the template and client.
				var insertRow = engagementRows.NewRow();
				foreach (DataRow row in engagementRows.Rows)
				{
					if (row[EngagementEntity.EngagementTemplateKey]
						    .Equals(engagementTemplateKey)
						&& row[EngagementEntity.ClientKey]
							    .Equals(clientKey))
					{
						insertRow = row;
						break;
					}
				}
				if (insertRow.RowState == DataRowState.Detached)
				{
					insertRow[EngagementEntity.EngagementKey] = adapter.AllocateUniqueIdentifier(EngagementEntity.Instance);
				}

				insertRow[EngagementEntity.ClientKey] = clientKey;
				insertRow[EngagementEntity.EngagementTemplateKey] = engagementTemplateKey;

				// A missing description gets a placeholder text, and a missing long description
				// becomes empty.
				insertRow[EngagementEntity.Description] =
					Coalesce(description, MainStrings.ConversionDataImportFacade_MissingValue);
				insertRow[EngagementEntity.LongDescription] = Coalesce(longDescription, string.Empty);

				insertRow[EngagementEntity.EngagementTypeKey] =
					_keys.EndFindKey(engTypeAsyncBeginKeyResult);

				EngagementStatus engStatus;
				// A null status means "Active". A value that cannot be parsed leaves the enum's
				// default (value 0).
				Enum.TryParse((string)Coalesce(engagementStatus, "Active"), true, out engStatus);
				insertRow[EngagementEntity.EngagementStatusKey] = (int)engStatus;

				insertRow[EngagementEntity.OfficeKey] =
					_keys.EndFindKey(officeAsyncBeginKeyResult);
				insertRow[EngagementEntity.BillerStaffKey] =
					_keys.EndFindKey(billerStaffAsyncBeginKeyResult);
				insertRow[EngagementEntity.ReviewerStaffKey] =
					_keys.EndFindKey(reviewerStaffAsyncBeginKeyResult);
				insertRow[EngagementEntity.ManagerStaffKey] =
					_keys.EndFindKey(managerStaffAsyncBeginKeyResult);
				insertRow[EngagementEntity.RateTypeKey] = (int)rateTypeParsed;
				insertRow[EngagementEntity.BillingRateTypeKey] =
					_keys.EndFindKey(rateTypeAsyncBeginKeyResult);
				// Missing numbers get defaults: fixed rate 0.00, markup factor 1.00 and recurring
				// amount 0.00.
				insertRow[EngagementEntity.FixedRate] =
					Coalesce(fixedRate, 0.00m);
				insertRow[EngagementEntity.MarkupFactor] =
					Coalesce(markupFactor, 1.00m);
				// These lookups run one at a time, unlike the overlapping ones above.
				insertRow[EngagementEntity.TaxAreaKey] = _keys.FindKey("Tax_Area", TaxAreaEntity.Description, taxAreaId);
				var recurringBillDescKey = _keys.FindKey("Recurring_Bill", RecurringBillEntity.Description, recurringBillDescription);
				var recurringBillMethodKey = _keys.FindKey("Recurring_Bill_Method", RecurringBillMethodEntity.Description, recurringBillMethod);
				var recurringBillAmt = Coalesce(recurringBillAmount, 0.00m);
				var recurringBillStaffKey = _keys.FindKey("Staff", "staff_id", recurringBillStaffId);
				var recurringBillActivityKey = _keys.FindKey("Activity", ActivityEntity.ActivityId, recurringBillActivityId);
				insertRow[EngagementEntity.RecurringBillKey] = recurringBillDescKey;
				insertRow[EngagementEntity.RecurringBillMethodKey] = recurringBillMethodKey;
				insertRow[EngagementEntity.RecurringBillAmount] = recurringBillAmt;
				insertRow[EngagementEntity.RecurringBillStaffKey] = recurringBillStaffKey;
				insertRow[EngagementEntity.RecurringBillActivityKey] = recurringBillActivityKey;
				// The locals keep the recurring-bill values as they were looked up, before
				// AdjustRecurringBillInformation runs on the row, so they can be compared after
				// the save.
				EngagementControl.AdjustRecurringBillInformation(insertRow);

				insertRow[EngagementEntity.GLAccount] =
					Coalesce(glAccount, string.Empty);
				// A missing surcharge method is looked up as "No surcharge", and a missing
				// surcharge amount becomes 0.00.
				insertRow[EngagementEntity.EngagementSurchargeMethodKey] =
					_keys.FindKey("Engagement_Surcharge_Method",
						EngagementSurchargeMethodEntity.Description,
						Coalesce(surchargeMethod, "No surcharge"));
				insertRow[EngagementEntity.SurchargeAmount] =
					Coalesce(surchargeAmount, 0.00m);

				if (insertRow.RowState == DataRowState.Detached)
				{
					engagementRows.Rows.Add(insertRow);
				}

				// The save goes through the cloned service and receives the lock, because Update
				// may write to the shared staging row.
				batchUpdateSet = Update(adapter, globalRow, batchUpdateSet, globalRowLock);

				if (!batchUpdateSet.HasErrors)
				{
					var columns = @global.Engagement.Columns;
					// After a successful save, each recurring-bill staging column is passed to
					// SetColumnError with both the saved row value and the value as looked up.
					SetColumnError(globalRow,
						columns.recurring_bill_description, insertRow[EngagementEntity.RecurringBillKey],
						recurringBillDescKey, globalRowLock);
					SetColumnError(globalRow,
						columns.recurring_bill_method, insertRow[EngagementEntity.RecurringBillMethodKey],
						recurringBillMethodKey, globalRowLock);
					SetColumnError(globalRow,
						columns.recurring_bill_amount, insertRow[EngagementEntity.RecurringBillAmount],
						recurringBillAmt, globalRowLock);
					SetColumnError(globalRow,
						columns.recurring_bill__staff_id, insertRow[EngagementEntity.RecurringBillStaffKey],
						recurringBillStaffKey, globalRowLock);
					SetColumnError(globalRow,
						columns.recurring_bill__activity_id, insertRow[EngagementEntity.RecurringBillActivityKey],
						recurringBillActivityKey, globalRowLock);
				}
			}
			catch (Exception ex)
			{
				try
				{
					// The write lock is taken because other threads may be reading this staging
					// row.
					globalRowLock.EnterWriteLock();
					globalRow.RowError = globalRow.RowError +
					                     Environment.NewLine + ex;
				}
				finally
				{
					globalRowLock.ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Imports the engagement template's id and description as a grouping row, then imports the
		/// engagement from the same staging row. ImportEngagementRow catches its own exceptions, so
		/// this handler mainly records failures from ImportGroupingRow.
		/// </summary>
		private void ImportEngagementTemplateRow(DataRow globalRow, System.Threading.ReaderWriterLockSlim globalRowLock)
		{
			try
			{
				ImportGroupingRow(globalRow,
					"Engagement_Template", EngagementTemplateEntity.EngagementTemplateId,
					EngagementTemplateEntity.Description,
					@global.EngagementTemplate.Columns.engagement_id.ColumnName,
					@global.EngagementTemplate.Columns.description.ColumnName);

				ImportEngagementRow(globalRow, globalRowLock);
			}
			catch (Exception ex)
			{
				globalRow.RowError = globalRow.RowError +
				                     Environment.NewLine + ex;
			}
		}
	}
}
