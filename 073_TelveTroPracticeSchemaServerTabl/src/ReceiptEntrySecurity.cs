/*
 * Decides which receipt columns the current user may change and checks a saved receipt row against
 * those rights. Rights are built lazily from the user's privileges and cached on the instance.
 * When the firm does not require receipt approval, the approval and posting columns fall back to
 * the edit rights. ValidateSecurity uses GetColumnRights per changed column, then runs office,
 * entry-date and, for one brand, VAT-period checks, and marks failures as row or column errors.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    internal class ReceiptEntrySecurity
    {
        private readonly IDataService _dataService;
        private readonly FirmSettings _firmSettings;

        /// <summary>
        /// These four caches are null until their property is first read. After that, the same
        /// ColumnRights object is reused for the lifetime of this instance.
        /// </summary>
        private ColumnRights _baseColumnRights = null;
        private ColumnRights _editColumnRights = null;
        private ColumnRights _approvalColumnRights = null;
        private ColumnRights _postColumnRights = null;

        public ReceiptEntrySecurity(IDataService dataService, [NotNull] FirmSettings firmSettings)
        {
            if (firmSettings == null)
            {
                throw new ArgumentNullException("firmSettings");
            }
            _dataService = dataService;
            _firmSettings = firmSettings;
        }

        private IDataService DataService
        {
            get
            {
                return _dataService;
            }
        }

        public ColumnRights BaseColumnRights
        {
            get
            {
                if (_baseColumnRights == null)
                {
                    _baseColumnRights = new ColumnRights(Privileges.CSP_Actions_Receipts, Privileges.CSP_Actions_Receipts, DataService.Authorization.Privileges);
                }
                return _baseColumnRights;
            }
        }

        public ColumnRights EditColumnRights
        {
            get
            {
                if (_editColumnRights == null)
                {
                    _editColumnRights = new ColumnRights(Privileges.CSP_Actions_Receipts, Privileges.CSP_Data_Receipt_Enter, DataService.Authorization.Privileges);
                }
                return _editColumnRights;
            }
        }

        /// <summary>
        /// The firm setting is read only when the value is first built. If RequireReceiptApproval
        /// changes later, the cached choice is kept.
        /// </summary>
        private ColumnRights ApprovalColumnRights
        {
            get
            {
                if (_approvalColumnRights == null)
                {
                    if (!_firmSettings.RequireReceiptApproval)
                    {
                        _approvalColumnRights = EditColumnRights;
                    }
                    else
                    {
                        _approvalColumnRights = new ColumnRights(Privileges.CSP_Actions_Receipts, Privileges.CSP_Data_Receipt_ApprovPost_Approve, DataService.Authorization.Privileges);
                    }
                }
                return _approvalColumnRights;
            }
        }

        /// <summary>
        /// This works like ApprovalColumnRights but uses the post privilege. Without required
        /// approval it shares the same EditColumnRights object.
        /// </summary>
        private ColumnRights PostColumnRights
        {
            get
            {
                if (_postColumnRights == null)
                {
                    if (!_firmSettings.RequireReceiptApproval)
                    {
                        _postColumnRights = EditColumnRights;
                    }
                    else
                    {
                        _postColumnRights = new ColumnRights(Privileges.CSP_Actions_Receipts, Privileges.CSP_Data_Receipt_ApprovPost_Post, DataService.Authorization.Privileges);
                    }
                }
                return _postColumnRights;
            }
        }

        /// <summary>
        /// An added row without the receipts role gets a row error right away. Otherwise each
        /// changed column is checked against its rights, and any column error stops further checks.
        /// The remaining checks then add column errors, and the result is true only if the row ends
        /// with no errors.
        /// </summary>
        public virtual bool ValidateSecurity(DataRow row, ServerTableModuleContext context)
        {
            // DataRowState is a flags enum, so the Added bit is tested with a mask.
            if (((row.RowState & DataRowState.Added) == DataRowState.Added) && (!DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Receipts)))
            {
                row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Add(context.DataService.LanguageProvider.Language);
                return false; // skip column-wise checks for insert since they will all be an error  if they modify data
            }
            foreach (DataColumn column in row.Table.Columns)
            {
                // For added rows the current value is compared with the Default version, and for
                // modified rows with the Original version. Any other row state skips the column
                // check.
                if ((row.RowState == DataRowState.Added && !row[column.ColumnName].Equals(row[column.ColumnName, DataRowVersion.Default]))
                    || (row.RowState == DataRowState.Modified && !row[column.ColumnName].Equals(row[column.ColumnName, DataRowVersion.Original])))
                {
                    // A change is allowed if either the column's rights permit it or MergeSecurity
                    // grants merge rights for the column.
                    if (!GetColumnRights(column.ColumnName).CanChange && !MergeSecurity.HasMergeRights(column))
                    {
                        row.SetColumnError(column.ColumnName, ServerStrings.ErrorMessage_SecurityNotGranted_Edit(context.DataService.LanguageProvider.Language));
                    }
                }
            }

            if (row.HasErrors)
            {
                return false;
            }

            // Changes limited to these approval, posting and row-version columns skip the
            // multiple-office check, and so does a table marked with "merge_in_progress".
            var approvalAndPostingColumns = new[] {"approved__staff_KEY", "approved_date", "posted__staff_KEY", "posted_date", "row_version"};
            //Bug #93334 - ensure receipts can only be modified by users with rights to both the original and the new client_KEY
            if ((row.RowState != DataRowState.Unchanged) &&
                (!SecurityTools.OnlyHasApprovalOrPostingChanges(row, approvalAndPostingColumns, LedgerEntryEntity.Instance.ColumnDescriptors)) &&
                (!row.Table.ExtendedProperties.Contains("merge_in_progress")))
            {
                // The most recent client key is used, and the office check is run against that
                // client's office restriction.
                var clientKey = (int) DataSetTools.GetMostRecentValue(row, "client_KEY");

                SecurityTools.MultipleOfficeCheck(DataService, row, Privileges.CSP_Data_Receipt_Enter_MOSS, Privileges.CSP_Data_Receipt_Enter_MOSO, LedgerEntry.GetMultipleOfficeSecurityErrorMessage,
                                                  officeRestriction => Fields.ClientKey.In(Entities.Client.Restrict(officeRestriction).DropAllBut(Fields.ClientKey)), Entities.Client.DropAllBut(Fields.ClientKey, Fields.OfficeKey).Restrict(Fields.ClientKey == clientKey));
            }

            // The entry date check runs on any changed row, even one where only approval or
            // posting columns changed.
            if ((row.RowState != DataRowState.Unchanged) &&
                (!LedgerEntry.ValidateDate(DataService.Authorization.Privileges, _firmSettings, DataSetTools.GetMostRecentValue(row, "entry_date") as DateTime? )))
            {
                row.SetColumnError("entry_date", ServerStrings.ReceiptEntrySecurity_EditSecurityError(DataService.LanguageProvider.Language));
            }

            // The VAT-period check runs only when the brand id is "DPM". It uses the most recent
            // entry date and the tax point override, either of which may be null if it is not a
            // DateTime.
            if ((row.RowState != DataRowState.Unchanged) && 
                (BrandManager.BrandId == "DPM") &&
                (!Invoice.ValidateInvoiceDateAgainstVatPeriod(DataService, DataSetTools.GetMostRecentValue(row, "entry_date") as DateTime?, DataSetTools.GetMostRecentValue(row, "garrirel_tax_point_date_override") as DateTime?)))
            {
                row.SetColumnError("entry_date",
                                   PracticeSchemaStrings.Invoice_TaxPointError_WithinClosedVatPeriod(DataService.LanguageProvider.Language));
            }

            return !row.HasErrors;
        }

        /// <summary>
        /// Column names are matched exactly, including case. Any column not listed here gets
        /// ColumnRights.None, and only the approval and posting columns depend on the firm's
        /// approval setting.
        /// </summary>
        public virtual ColumnRights GetColumnRights(string columnName)
        {
            switch (columnName)
            {
                case "row_version":
                    return BaseColumnRights;
                case "amount":
                case "applied_amount":
                case "open_date":
                case "posted_open_amount":
                case "live_open_amount":
                case "bank_account_KEY":
                case "bank_account__description":
                case "client_KEY":
                case "client__client_id":
                case "client__description":
                case "comments":
                case "control_date":
                case "ledger_entry_type_KEY":
                case "ledger_entry_type__description":
                case "entry_date":
                case "entry_number":
                case "internal_comments":
                case "ledger_entry_KEY":
                case "reference":
                case "submittal_status_KEY":
                case "garrirel_tax_point_date_override":
                case "garrirel_proforma__ledger_entry_KEY":
                case "ledger_entry_has_custom_values":
                case "ledger_entry_has_links":
                    return EditColumnRights;
                case "approved_date":
                case "approved__staff_KEY":
                    return ApprovalColumnRights;
                case "posted_date":
                case "posted__staff_KEY":
                    return PostColumnRights;
                default:
                    return ColumnRights.None;
            }
        }
    }
}
