/*
 * Wraps one invoice data row for the review grid. Each value is read from a fixed column, and the
 * staff and online-invoice fields can also be written back. Binding code works with the
 * property-name constants: GetDataPropertyName turns them into column names through GetColumnName,
 * and falls back to the base mapping for names the switch does not know, such as Selected.
 * CreateModelList wraps every row of an invoice table. RefreshSheets fills Sheets with the
 * decision rows that share this invoice's key, taken from the same data set as the invoice row.
 */
using System;
using JetBrains.Annotations;
using TelveTro.Practice.Billing.Grid;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Models;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Review
{
	/// <summary>
	/// Represents a row containing information for a single invoice.
	/// </summary>
	public class ReviewInvoiceRow : SelectionRow
	{
		/// <summary>Gets a boolean value indicating whether this row has been "selected".</summary>
		public const string SelectedPropertyName = "Selected";

        /// <summary>Gets the invoice key.</summary>
		public const string InvoiceKeyPropertyName = "InvoiceKey";

		/// <summary>Gets the invoice number.</summary>
		public const string InvoiceNumberPropertyName = "InvoiceNumber";

        /// <summary>Gets the billed client's key.</summary>
        public const string ClientKeyPropertyName = "ClientKey";

		/// <summary>Gets the billed client's id.</summary>
		public const string ClientIdPropertyName = "ClientId";

		/// <summary>Gets the description of the billed client.</summary>
		public const string GalsaVelscriptionPropertyName = "GalsaVelscription";

		/// <summary>Gets the principal client's key.</summary>
		public const string PrincipalClientKeyPropertyName = "PrincipalClientKey";

		/// <summary>
		/// Each constant's value must match its property name exactly, since GetColumnName switches
		/// on these values to find the column.
		/// </summary>
		public const string LedgerSubtypePropertyName = "LedgerSubtype";

		public const string InvoiceDatePropertyName = "InvoiceDate";

		public const string DigitaTaxPointDateOverridePropertyName = "DigitaTaxPointDateOverride";

		public const string DueDatePropertyName = "DueDate";

		public const string HasLinksPropertyName = "HasLinks";

		public const string HasCustomValuesPropertyName = "HasCustomValues";

		/// <summary>Gets a value indicating whether the invoice has a note attached.</summary>
		public const string HasNotePropertyName = "HasNote";

		/// <summary>Gets the invoice note.</summary>
		public const string NotePropertyName = "Note";

		/// <summary>Gets the staff key of the staff that generated the bill.</summary>
		public const string BilledStaffKeyPropertyName = "BilledStaffKey";

		/// <summary>Gets the StaffId of the staff that generated the bill.</summary>
		public const string BilledStaffIdPropertyName = "BilledStaffId";

		/// <summary>Gets the staff key of the staff that approved the invoice.</summary>
		public const string ApprovedStaffKeyPropertyName = "ApprovedStaffKey";

		/// <summary>Gets the StaffId of the staff that approved the invoice.</summary>
		public const string ApprovedStaffIdPropertyName = "ApprovedStaffId";

		/// <summary>Gets the staff key of the staff that posted the invoice.</summary>
		public const string PostedStaffKeyPropertyName = "PostedStaffKey";

		/// <summary>Gets the StaffId of the staff that posted the invoice.</summary>
		public const string PostedStaffIdPropertyName = "PostedStaffId";

		/// <summary>Gets the template key of the invoice.</summary>
		public const string ReportDefinitionKeyPropertyName = "ReportDefinitionKey";

        /// <summary>Gets the total amount of the invoice.</summary>
		public const string TotalAmountPropertyName = "TotalAmount";

        public const string HasOnlineInvoicePropertyName = "HasOnlineInvoice";

        public const string OfficeIdPropertyName = "OfficeId";

		
		/// <summary>
		/// The _sheets initializer runs before this body even though it is declared at the end, so
		/// the handler can be attached here. It supplies a ReviewSheetRow whenever the list is
		/// asked to add a new item.
		/// </summary>
		public ReviewInvoiceRow()
		{
			_sheets.AddingNew +=Sheets_AddingNew;
		}

		public int InvoiceKey
        {
			get { return GetValue_Int("invoice_KEY"); }
		}

		public int InvoiceNumber
        {
			get { return GetValue_Int("invoice_number"); }
		}

		public int ClientKey
        {
			get { return GetValue_Int("client_KEY"); }
		}

		public string ClientId
        {
			get { return GetValue_String("client__client_id", string.Empty); }
		}

		public string GalsaVelscription 
        {
			get { return GetValue_String("client__description", string.Empty); }
		}

		public int PrincipalClientKey 
        {
			get { return GetValue_Int("principal__client_KEY"); }
		}

		/// <summary>
		/// Returns the translated description of the stored subtype key. GetColumnName maps this
		/// property to the raw key column, so binding by column sees the number, not the text.
		/// </summary>
		public string LedgerSubtype 
        {
			get { return EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, (LedgerEntrySubtype)GetValue_Int("ledger_entry_subtype_KEY")); }
		}

		public DateTime InvoiceDate 
        {
			get { return GetValue_DateTime("invoice_date"); }
		}

		/// <summary>
		/// Uses the nullable reader, unlike InvoiceDate and DueDate, so an absent override comes
		/// back as null.
		/// </summary>
		public DateTime? DigitaTaxPointDateOverride
        {
			get { return GetValue_NullableDateTime("digita_tax_point_date_override"); }
		}

		public DateTime DueDate 
        {
			get { return GetValue_DateTime("due_date"); }
		}

		public bool HasLinks
        {
			get { return GetValue_Bool("has_links"); }
		}

		public bool HasCustomValues 
        {
			get { return GetValue_Bool("has_custom_values"); }
		}

		public bool HasNote 
        {
			get { return GetValue_Bool("has_note"); }
		}

		public string Note 
        {
			get { return GetValue_String("comments", string.Empty); }
		}

		public int BilledStaffKey
        {
			get { return GetValue_Int("billed__staff_KEY"); }
		}

		public string BilledStaffId
        {
			get { return GetValue_String("billed_staff_id", string.Empty); }
		}

		/// <summary>
		/// The approved and posted staff properties and HasOnlineInvoice are the only invoice
		/// properties with setters, and they write straight back to their columns in the source
		/// row.
		/// </summary>
		public int? ApprovedStaffKey 
        { 
			get { return GetValue_NullableInt("approved__staff_KEY"); }
			set { SetValue_NullableInt("approved__staff_KEY", value); }
		}

		public string ApprovedStaffId 
        { 
			get { return GetValue_String("approved_staff_id", string.Empty); }
			set { SetValue_String("approved_staff_id", value); }
		}

		public int? PostedStaffKey 
        { 
			get { return GetValue_NullableInt("posted__staff_KEY"); }
			set { SetValue_NullableInt("posted__staff_KEY", value); }
		}

		public string PostedStaffId
        { 
			get { return GetValue_String("posted_staff_id", string.Empty); }
			set { SetValue_String("posted_staff_id", value); }
		}

		public int ReportDefinitionKey
        {
			get { return GetValue_Int("report_definition_KEY"); }
		}

        public decimal TotalAmount
        {
            get { return GetValue_Decimal("amount"); }
        }

        public bool HasOnlineInvoice
        {
            get { return GetValue_Bool("has_online_invoice"); }
            set { SetValue_Bool("has_online_invoice", value); }
        }

        /// <summary>
        /// Has no property-name constant and no case in GetColumnName, so GetDataPropertyName hands
        /// this name to the base mapping.
        /// </summary>
        public Guid OnlineInvoiceGuid
        {
            get { return GetValue_Guid(OnlineInvoiceEntity.OnlineInvoiceGuid, Guid.Empty); }
        }

        /// <summary>
        /// Reads the column named by OfficeEntity.OfficeId, the same name GetColumnName returns for
        /// OfficeIdPropertyName.
        /// </summary>
        public string OfficeId
        {
            get { return GetValue_String(OfficeEntity.OfficeId, string.Empty); }
        }

        /// <summary>
        /// Returns the single list created with the row. RefreshSheets clears and refills it in
        /// place, so anyone holding the reference sees the new contents.
        /// </summary>
        [NotNull]
        public ModelList<ReviewSheetRow> Sheets
        {
            get { return _sheets; }
        }

	    /// <summary>
	    /// Refresh the contents of the sheet collection.
	    /// </summary>
	    public void RefreshSheets()
	    {
		    var sheets = Sheets;
		    sheets.Clear();

		    // Requires the source row's table to belong to a DataSet that holds a Billing_Decision
		    // table. The table indexer gives null for a missing name, and Select would then throw.
		    var billingDecisions = DataSourceRow.Table.DataSet.Tables["Billing_Decision"];
		    // Builds a filter matching invoice_KEY to this row's key. For an invoice with key 42,
		    // only decision rows whose invoice_KEY is 42 are added, in the order Select returns
		    // them.
		    var decisionRows = billingDecisions.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                "invoice_KEY",
				InvoiceKey));
		    // Append each decision row to the existing list.
		    foreach (var row in decisionRows)
		    {
			    // New sheet rows get only the data row; no DataService is set on them, unlike rows
			    // made by CreateModelList.
			    var sheet = new ReviewSheetRow {DataSourceRow = row};
			    sheets.Add(sheet);
		    }
	    }

        #region Accessors

        /// <summary>
        /// A null or empty result from GetColumnName means the name is not one of the invoice
        /// columns listed there, so the base class resolves it instead.
        /// </summary>
        public override string GetDataPropertyName(string propertyName)
        {
            string columnName = GetColumnName(propertyName);
            if (string.IsNullOrEmpty(columnName))
            {
                columnName = base.GetDataPropertyName(propertyName);
            }
            return columnName;
        }

        [CanBeNull]
        public static string GetColumnName([NotNull] string propertyName)
        {
            // Unknown names, including Selected, return null rather than throwing.
            switch (propertyName)
            {
                case InvoiceKeyPropertyName: return "invoice_KEY";
                case InvoiceNumberPropertyName: return "invoice_number";
                case ClientKeyPropertyName: return "client_KEY";
                case ClientIdPropertyName: return "client__client_id";
                case GalsaVelscriptionPropertyName: return "client__description";
                case PrincipalClientKeyPropertyName: return "principal__client_KEY";
                case LedgerSubtypePropertyName: return "ledger_entry_subtype_KEY";
                case InvoiceDatePropertyName : return "invoice_date";
                case DigitaTaxPointDateOverridePropertyName : return "digita_tax_point_date_override";
                case DueDatePropertyName: return "due_date";
                case HasLinksPropertyName: return "has_links";
                case HasCustomValuesPropertyName: return "has_custom_values";
                case HasNotePropertyName: return "has_note";
                case NotePropertyName: return "comments";
                case BilledStaffKeyPropertyName: return "billed__staff_KEY";
                case BilledStaffIdPropertyName: return "billed_staff_id";
                case ApprovedStaffKeyPropertyName: return "approved__staff_KEY";
                case ApprovedStaffIdPropertyName: return "approved_staff_id";
                case PostedStaffKeyPropertyName: return "posted__staff_KEY";
                case PostedStaffIdPropertyName: return "posted_staff_id";
                case ReportDefinitionKeyPropertyName: return "report_definition_KEY";
                case TotalAmountPropertyName : return "amount";
                case HasOnlineInvoicePropertyName : return "has_online_invoice";
                // Uses the OfficeEntity constant so the name matches the column read by OfficeId.
                case OfficeIdPropertyName : return OfficeEntity.OfficeId;
                default : return null;
            }
        }

        #endregion

        #region Model List Logic

        /// <summary>
        /// Each data row gets its own wrapper, and all wrappers share the one data service. An
        /// empty table yields an empty list. Sheets stay empty until RefreshSheets is called on a
        /// row.
        /// </summary>
        public static ModelList<ReviewInvoiceRow> CreateModelList([NotNull] ICommonDataService dataService, [NotNull] System.Data.DataTable invoiceTable)
        {
            var invoiceRows = new ModelList<ReviewInvoiceRow>();
            foreach (System.Data.DataRow invoiceRow in invoiceTable.Rows)
            {
                invoiceRows.Add(
                    new ReviewInvoiceRow { DataSourceRow = invoiceRow, DataService = dataService });
            }
            return invoiceRows;
        }

        /// <summary>
        /// Uses neither sender nor row state; it only hands back a blank ReviewSheetRow with no
        /// data row attached.
        /// </summary>
        private static void Sheets_AddingNew(
			object sender,
			System.ComponentModel.AddingNewEventArgs e)
		{
            e.NewObject = new ReviewSheetRow();
		}

		[NotNull]
		private readonly ModelList<ReviewSheetRow> _sheets = new ModelList<ReviewSheetRow>();
		#endregion
	}
}
