using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
	/// <summary>
	/// Entry object to work with disconnected data only ( imports from excel .tcs files and presents data off nondurable modules tables datavalues removed their relations.
	/// </summary>
	public class DisconnectedExportSheetEntry : TimeEntry_SheetEntryModel
	{
		/// <summary>
		/// What the user chose to do with an imported entry's attachment; kept on the model only
		/// and hidden from binding below.
		/// </summary>
		public enum AttachmentAction
		{
			None,
			SaveToFileCabinet,
			SaveToDisk,
			SaveToGoFileRoom
		}

		private int _integrationSheetEntryKey;
		private DataRow _attachmentRow;

		public DisconnectedExportSheetEntry()
		{
		}

		public DisconnectedExportSheetEntry(DataRow dr, ICommonDataService dataService)
			: base(dr, dataService)
		{
		}

		public bool Selected { get; set; }

		/// <remarks>
		/// Typically identical to the time_and_expense_sheet_entry_KEY, but there are scenarios where either may not exist or may change.
		/// We need it in order to associate an attachment.
		/// We will stop using the come column name and stop using prefix with imports we do in a future version of the integrations.
		/// </remarks>
		public int IntegrationSheetEntryKey
		{
			get { return _integrationSheetEntryKey; }
			set { _integrationSheetEntryKey = value; }
		}

		/// <summary>
		/// Exposes a missing staff billing rate on a Fixed-method activity as 0, so a fixed entry
		/// always shows a value; any other missing rate stays null.
		/// </summary>
		public int? StaffBillingRateKeyOrFixed
		{
			get
			{
				var result = StaffBillingRateKEY;
				if (!result.HasValue &&
				    ActivityView != null &&
				    ActivityView.ActivityMethod == ActivityMethod.Amount)
					return 0;
				return result;
			}
			// Setting 0 stores null, which mirrors the getter: a Fixed entry with no rate reads
			// back as 0.
			set { StaffBillingRateKEY = value == 0 ? null : value; }
		}

		public string IntegrationApplicationDescription
		{
			get
			{
				var integrationApplicationDescription =
					GetValue_String(IntegrationSheetEntryEntity.IntegrationApplicationDescription);
				// Spaces become underscores to form the resource key, so "Some App" is looked up
				// as "Some_App"; with no localized text the raw description is returned.
				var lookupResult = BrandManager.GetString(integrationApplicationDescription.Replace(' ', '_'),
				                                          Formatter.CurrentUICulture);
				return !string.IsNullOrEmpty(lookupResult) ? lookupResult : integrationApplicationDescription;
			}
		}

		public bool HasAttachments
		{
			get { return AttachmentRow != null; }
		}

		/// <summary>
		/// Found by matching the Attachment table's table-information key and row key to
		/// IntegrationSheetEntryKey, not to the sheet entry key.
		/// </summary>
		public DataRow AttachmentRow
		{
			get
			{
				//check cached row to see if it has been deleted or detached. Then look it up.
				if (_attachmentRow == null
				    || _attachmentRow.RowState == DataRowState.Deleted
				    || _attachmentRow.RowState == DataRowState.Detached)
					_attachmentRow = DataSourceRow.Table.DataSet.Tables["Attachment"].Rows.Cast<DataRow>()
					                              .FirstOrDefault(
					                              	row =>
					                              	row.RowState != DataRowState.Deleted
					                              	&&
					                              	row.Field<int>(AttachmentEntity.TableInformationKey) ==
					                              	TableInfo.IntegrationSheetEntry.TableInformationKey
					                              	&& row.Field<int>(AttachmentEntity.RowKey) == _integrationSheetEntryKey
					                              	);
				// The cached row is reused until it is deleted or detached; a row that was null is
				// searched again on every read, so HasAttachments stays current once one is added.
				return _attachmentRow;
			}
		}

		[Browsable(false)]
		[Bindable(false)]
		public AttachmentAction AttachmentUserAction { get; set; }

		[Browsable(false)]
		[Bindable(false)]
		public bool HasCustomFieldTypeMismatch { get; set; }

		[Browsable(false)]
		[Bindable(false)]
		public bool HasCustomFieldDescriptionMismatch { get; set; }
	}
}
