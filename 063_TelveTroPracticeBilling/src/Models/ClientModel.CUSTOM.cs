/*
 * Wraps a Client data row as a model, exposing its columns as typed properties, the client's sheet
 * entries, and a check for subsidiary clients. The DataSet constructor takes the first row of a
 * table named Client and leaves the row unset when that table is missing or empty. Setting the row
 * or the client key drops the stored sheet entry reference.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Models
{
	public class ClientModel : ModelBase
	{
		#region Constructors

		/// <summary>
		/// A null row is rejected with ArgumentException rather than ArgumentNullException.
		/// </summary>
		public ClientModel(DataRow dr, ICommonDataService dataService)
			: base(dataService)
		{
			if (dr == null)
				throw new ArgumentException("Parameter: drv cannot be null!");

			DataSourceRow = dr;
		}

		public ClientModel(DataSet ds, ICommonDataService dataService)
			: base(dataService)
		{
			if (ds == null)
				throw new ArgumentException("Parameter: ds cannot be null!");

			if (ds != null && ds.Tables.Contains("Client") && ds.Tables["Client"].Rows.Count > 0)
				DataSourceRow = ds.Tables["Client"].Rows[0];
		}

		public ClientModel()
		{
		}

		#endregion

		#region IModel (overrides)/Accessors: SheetEntries

		private ModelCollection<SheetEntryModel> _sheetEntryModels;

		public ModelCollection<SheetEntryModel> SheetEntries
		{
			get
			{
				// A new collection is built from the Sheet_Entry_Client relation on every read,
				// overwriting the stored field each time.
				_sheetEntryModels = CreateNewModelCollection<SheetEntryModel>("Sheet_Entry_Client", true, true);

				return _sheetEntryModels;
			}
		}

		#endregion

		#region ModelBase (overrides)/Accessors: DataSourceRow (when set, resets internal cache of sheet entries)/Mutators: ClientKey

		public override System.Data.DataRow DataSourceRow
		{
			get
			{
				return base.DataSourceRow;
			}

			set
			{
				_sheetEntryModels = null;
				base.DataSourceRow = value;
			}	
		}

		public int ClientKEY
		{
			get
			{
				return GetValue_Int("client_KEY");
			}

			set
			{
				SetValue_Int("client_KEY", value);
				_sheetEntryModels = null;
			}
		}

		#endregion

		#region Accessors: ClientClassKEY, ClientId, GalsaVelscription, BillingInstructions, DaysToDueDate, Invoice_reportDefinitionKEY, OfficeKEY; Query: HasSubsidiaryClients

		public string ClientId { get { return GetValue_String("client_id"); } set { SetValue_String("client_id", value); } }
		public string GalsaVelscription { get { return GetValue_String("description"); } set { SetValue_String("description", value); } }
		public string BillingInstructions { get { return GetValue_String("billing_instructions"); } set { SetValue_String("billing_instructions", value); } }
		public int DaysToDueDate { get { return GetValue_Int("days_to_due_date"); } set { SetValue_Int("days_to_due_date", value); } }
		public int? Invoice_reportDefinitionKEY { get { return GetValue_NullableInt("invoice__report_definition_KEY"); } set { SetValue_NullableInt("invoice__report_definition_KEY", value); } }
		/// <summary>
		/// ClientClass.Client is passed as the default value for this column.
		/// </summary>
		public PracticeSchema.Enumerations.ClientClass ClientClassKEY { get { return GetValue_Enum<PracticeSchema.Enumerations.ClientClass>("client_class_KEY", PracticeSchema.Enumerations.ClientClass.Client); } set { SetValue_Enum<PracticeSchema.Enumerations.ClientClass>("client_class_KEY", value); } }
		public int? OfficeKEY { get { return GetValue_NullableInt("office_KEY"); } set { SetValue_NullableInt("office_KEY", value); } }

		public bool HasSubsidiaryClients { get { return ClientHasChildren(); } }

		#endregion

		#region Supporting Methods

		/// <summary>
		/// Returns false without querying when there is no row, the row belongs to no table, or the
		/// key is below 1.
		/// </summary>
		private bool ClientHasChildren()
		{
			if (null == this.DataSourceRow) return false;
			if (null == this.DataSourceRow.Table) return false;
			if (this.ClientKEY < 1) return false;

			IDataService dataService = ServiceManager.CurrentDataService;

			// Fetches only the principal-client column of clients whose principal is this client;
			// two or more matching rows count as having children, so a single match returns false.
			Expression e = Entities.Client.DropAllBut(Fields.PrincipalClientKey).Restrict(Fields.PrincipalClientKey == this.ClientKEY);

			DataTable dataTable = dataService.QueryTable(e);
			return dataTable.Rows.Count > 1;

		}

		#endregion

	}
}
