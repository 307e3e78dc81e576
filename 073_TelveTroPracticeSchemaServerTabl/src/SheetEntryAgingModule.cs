/*
 * Computes sheet entry aging totals for a filtered set of clients. When filter criteria are given,
 * Get reads open_date from the keys, fills the client filter and that date into QueryBase, and
 * runs the resulting query; otherwise it uses the base retrieval.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules {

  [UsedImplicitly]
  class SheetEntryAgingModule : ServerTableModuleBase {
    /// <summary>
    /// The template already quotes each occurrence, so the date is substituted without quotes.
    /// </summary>
    const string OpenDatePlaceholder = "@open_date";
    /// <summary>
    /// Replaced with the ad hoc filter SQL, whose result supplies the allowed client_KEY values.
    /// </summary>
    const string ClientFilterPlaceholder = "***client filter query here***";
    /// <summary>
    /// Sums billable amounts by entry date for entries dated before the open date that are unbilled
    /// or billed on or after it. Each date then rolls into the earliest Firm_Date ending on or
    /// after it, and dates with no such period group under 1990-01-01.
    /// </summary>
    const string QueryBase = @"
		select
			coalesce(ending_date, '1990-01-01') as upper_date
			, sum(posted_open_amount) as posted_open_amount
		from
			(
			select 
				-- Convert our entry date into a period date.
				(select min(fd1.ending_date) from dbo.Firm_Date as fd1 where fd1.firm_date_type_KEY = 2 and fd1.ending_date >= entry_date ) as ending_date
				, posted_open_amount
			from 
				(
					-- Sum all of our sheet entries based on their entry date.
					select
						sheet_entry__entry_date as entry_date
						, sum(sheet_entry__amount) as posted_open_amount
					from
						dbo.Production_And_Billing_Posted_View
					where
						-- Make sure that invoices dated after the current period are ignored
						-- which means we want all unbilled entries plus entries billed after the open_date.
						(
							ledger_entry_KEY is null
						or
							ledger_entry__entry_date >= '@open_date'
						)
					and
						client_KEY in (***client filter query here***)
					and
						-- Limit our sheet entry records to those that have billable activity.
						exists (
							select
								*
							from
								dbo.Activity as A
							where
								A.activity_class_KEY = 1 -- 1 = Billable
							and
								A.activity_KEY = sheet_entry__activity_KEY
						)
					and
						sheet_entry__entry_date < '@open_date'
					group by
						sheet_entry__entry_date

				) as X
			) as Y
		group by 
			ending_date
		";

		public SheetEntryAgingModule(DataSet data, ServerTableModuleContext context)
			: base(new PracticeSchema.TableModules.SheetEntryAging(data, context.DataService), context) { }

		public override DataSet Get(System.Data.Common.DbTransaction transaction, string primaryTable,
																RelatedTableInfo[] relatedTables,
																FilterConfigurationDataSet filterCriteria, int filterId,
							NameValuePair[] keys) {
			// Without filter criteria there is no client filter to inject, so the standard
			// retrieval is used.
			if (filterCriteria == null) {
				return base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
			}

			var openDate = "1900-01-01"; //normally won't hit this line
			// The first key named open_date wins; if none is present, the fallback stays.
			foreach (var key in keys) {
				if (key.Name == "open_date") {
					openDate = (string)key.Value;
					break;
				}
			}
			DateTime parsedOpenDate;
			// Reformatting to yyyy-MM-dd keeps the SQL date literal independent of culture, and
			// text that fails to parse reverts to the fallback.
			if (DateTime.TryParse(openDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedOpenDate)) {
				openDate = parsedOpenDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			else {
				openDate = "1900-01-01";
			}
			var filter = Gateway.BuildAdHocQuery(Context.DataService, filterCriteria, filterId);
			var queryTemplate = QueryBase.Replace(ClientFilterPlaceholder, filter);
			var query = queryTemplate.Replace(OpenDatePlaceholder, openDate);
			var queryRef = new QueryReference(query);

			// The result of the hand-built query is loaded into a table named Sheet_Entry_Aging.
			return DataService.QueryTables(new[] { "Sheet_Entry_Aging" }, new[] { queryRef });
		}

	}


}
