/*
 * Produces ledger entry aging totals by running a hand-built SQL query instead of the base filter
 * pipeline. Get puts the user's client filter query and the open date into the query text, then
 * queries the Ledger_Entry_Aging table with it. Without filter criteria it falls back to the base
 * Get.
 */
using System;
using System.Data;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Enumerations;



namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class LedgerEntryAgingModule : ServerTableModuleBase
	{
		private const string _openDatePlaceholder = "@open_date";
		private const string _clientFilterPlaceholder = "***client filter query here***";
		/// <summary>
		/// Sums the posted open amounts of entries dated before the open date. They are grouped by
		/// the earliest type 2 Firm_Date ending on or after each entry's date, and entries with no
		/// such ending date fall into one fixed fallback bucket.
		/// </summary>
		private const string _queryBase = @"
				select 
			coalesce(ending_date, '1990-01-01') as upper_date
			, sum(L.posted_open_amount) as posted_open_amount
		from 
			(
			select
				(select min(fd1.ending_date) from dbo.Firm_Date as fd1 where fd1.firm_date_type_KEY = 2 and fd1.ending_date >= LE.entry_date ) as ending_date
				, posted_open_amount
			from
				dbo.itf_Ledger_Entry_Open_Items_By_Subsidiary('@open_date') as LE
			where
				LE.client_KEY in (***client filter query here***)
			and
				LE.entry_date < '@open_date'
			) as L 
		group by
			ending_date
		";

		public LedgerEntryAgingModule(DataSet data, ServerTableModuleContext context)
			: base(new LedgerEntryAging(data, context.DataService), context)
		{
		}

		//We override this method to replace the client_filter_query_here placeholder immediately before the request is sent
		//This is so that the filter arguments from the user are passed in, but actually aren't used in SQL until here.
		public override DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
		{
			if (filterCriteria == null)
			{
				return base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
			}

			// Stays DateTime.MinValue if no key named open_date is supplied.
			DateTime openDate = DateTime.MinValue;
			foreach (var pair in keys)
			{
				if (pair.Name == "open_date")
				{
					openDate = (DateTime)pair.Value;
					break;
				}
			}

			var clientFilterQuery = Gateway.BuildAdHocQuery(Context.DataService, filterCriteria, filterId);
			var adHocQuery = _queryBase.Replace(_clientFilterPlaceholder, clientFilterQuery);
			// Replace substitutes every occurrence, so both uses of the placeholder get the same
			// yyyy-MM-dd text. The invariant culture keeps the SQL date literal independent of the
			// server's locale.
			adHocQuery = adHocQuery.Replace(_openDatePlaceholder, openDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
			var queryReference = new QueryReference(adHocQuery, new FieldReference[0]);

			var result = DataService.QueryTables(new string[] { "Ledger_Entry_Aging" }, new Expression[] { queryReference });

			return result;
		}
	}
}
