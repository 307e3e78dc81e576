/*
 * Holds two raw SQL queries that report produced, invoiced and collected totals for the five most
 * recent calendar-year ranges, and exposes each one as a named MobileCsTableQuery. One query
 * totals across the whole firm and the other totals per active client. Both rank the ranges from
 * Financial_Summary_Date_Range_View by upper_date descending, so rank 1 becomes the ytd columns
 * and ranks 2 to 5 become py1 to py4. Both read the Client_Date_Cache rows whose entry_date falls
 * in [lower_date, upper_date).
 */
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeMobileCs.Support
{
	/// <summary>
	/// Ranks beyond 5 are never selected, so older ranges are ignored. Because rank() gives tied
	/// upper_date values the same number and skips the next one, a tie merges two ranges into one
	/// set of columns and leaves a later year number empty.
	/// </summary>
	[MeansImplicitUse]
	[SuppressMessage(
		"Microsoft.Maintainability",
		"CA1506:AvoidExcessiveClassCoupling",
		Justification = "Generated code."
	)]
	public static class FinancialSummaryQueries
	{
		/// <summary>
		/// Returns exactly one row, because there is no group by. Each *_upper_date is the range's
		/// exclusive upper_date minus one day, which makes it the last day the range includes. For
		/// example, an upper_date on the first of a month reports the last day of the previous
		/// month. The left outer join keeps a range that has no cache rows. Its entry_date is then
		/// null, the case falls to 0.00, and that range's totals are zero, not missing. If no range
		/// has a given rank, its max is null, so that upper date is null.
		/// </summary>
		private const string _queryByFirm = @"
	select
		dateadd(day, -1, max(case when X.year_number = 1 then X.upper_date else null end)) as ytd_upper_date
		, dateadd(day, -1, max(case when X.year_number = 2 then X.upper_date else null end)) as py1_upper_date
		, dateadd(day, -1, max(case when X.year_number = 3 then X.upper_date else null end)) as py2_upper_date
		, dateadd(day, -1, max(case when X.year_number = 4 then X.upper_date else null end)) as py3_upper_date
		, dateadd(day, -1, max(case when X.year_number = 5 then X.upper_date else null end)) as py4_upper_date

		, sum(case when X.year_number = 1 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as ytd_total_produced
		, sum(case when X.year_number = 1 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as ytd_total_invoiced
		, sum(case when X.year_number = 1 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as ytd_total_collected

		, sum(case when X.year_number = 2 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py1_total_produced
		, sum(case when X.year_number = 2 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py1_total_invoiced
		, sum(case when X.year_number = 2 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py1_total_collected

		, sum(case when X.year_number = 3 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py2_total_produced
		, sum(case when X.year_number = 3 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py2_total_invoiced
		, sum(case when X.year_number = 3 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py2_total_collected

		, sum(case when X.year_number = 4 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py3_total_produced
		, sum(case when X.year_number = 4 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py3_total_invoiced
		, sum(case when X.year_number = 4 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py3_total_collected

		, sum(case when X.year_number = 5 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py4_total_produced
		, sum(case when X.year_number = 5 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py4_total_invoiced
		, sum(case when X.year_number = 5 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py4_total_collected
	from
		(
			select 
				lower_date
				, upper_date
				, rank() over (order by upper_date desc) as year_number
			from 
				dbo.Financial_Summary_Date_Range_View 
			where			
				range_description = 'calendar year'
		) as X
	left outer join	
		dbo.Client_Date_Cache as CDC 
	on
		CDC.entry_date >= X.lower_date
	and
		CDC.entry_date < X.upper_date
";
		/// <summary>
		/// Subquery D computes the five end dates once and cross joins them onto every row of A, so
		/// each client row carries the same dates. Here a missing rank falls back to the literal in
		/// the else branch minus one day, never null. In A, the union adds a zero-amount row for
		/// every client in every range, placed at lower_date so it lands inside that range's join
		/// window. As a result, a client with no cache activity still gets a row with 0.00 totals.
		/// The join to Client and the date_left filter then drop clients who have left, and the
		/// grouping gives one row per client_id.
		/// </summary>
		private const string _queryByClient = @"
select 
		A.client_id,
		D.ytd_upper_date,
		D.py1_upper_date,
		D.py2_upper_date,
		D.py3_upper_date,
		D.py4_upper_date,
		A.ytd_total_produced,
		A.ytd_total_invoiced,
		A.ytd_total_collected,
		A.py1_total_produced,
		A.py1_total_invoiced,
		A.py1_total_collected,
		A.py2_total_produced,
		A.py2_total_invoiced,
		A.py2_total_collected,
		A.py3_total_produced,
		A.py3_total_invoiced,
		A.py3_total_collected,
		A.py4_total_produced,
		A.py4_total_invoiced,
		A.py4_total_collected
from		
(			
	select	
		 dateadd(day, -1, max(case when X.year_number = 1 then X.upper_date else '1900-01-01' end)) as ytd_upper_date
		, dateadd(day, -1, max(case when X.year_number = 2 then X.upper_date else '1900-01-01' end)) as py1_upper_date
		, dateadd(day, -1, max(case when X.year_number = 3 then X.upper_date else '1900-01-01' end)) as py2_upper_date
		, dateadd(day, -1, max(case when X.year_number = 4 then X.upper_date else '1900-01-01' end)) as py3_upper_date
		, dateadd(day, -1, max(case when X.year_number = 5 then X.upper_date else '1900-01-01' end)) as py4_upper_date
	from
		(
			select 
				lower_date
				, upper_date
				, rank() over (order by upper_date desc) as year_number
			from 
				dbo.Financial_Summary_Date_Range_View 
			where			
				range_description = 'calendar year'
		) as X
) as D
cross join
(
	select
		CL.client_id
		, sum(case when X.year_number = 1 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as ytd_total_produced
		, sum(case when X.year_number = 1 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as ytd_total_invoiced
		, sum(case when X.year_number = 1 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as ytd_total_collected

		, sum(case when X.year_number = 2 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py1_total_produced
		, sum(case when X.year_number = 2 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py1_total_invoiced
		, sum(case when X.year_number = 2 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py1_total_collected

		, sum(case when X.year_number = 3 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py2_total_produced
		, sum(case when X.year_number = 3 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py2_total_invoiced
		, sum(case when X.year_number = 3 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py2_total_collected

		, sum(case when X.year_number = 4 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py3_total_produced
		, sum(case when X.year_number = 4 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py3_total_invoiced
		, sum(case when X.year_number = 4 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py3_total_collected

		, sum(case when X.year_number = 5 and entry_date >= X.lower_date and entry_date < X.upper_date then produced else 0.00 end) as py4_total_produced
		, sum(case when X.year_number = 5 and entry_date >= X.lower_date and entry_date < X.upper_date then invoiced else 0.00 end) as py4_total_invoiced
		, sum(case when X.year_number = 5 and entry_date >= X.lower_date and entry_date < X.upper_date then collected else 0.00 end) as py4_total_collected
	from
		(
			select 
				lower_date
				, upper_date
				, rank() over (order by upper_date desc) as year_number
			from 
				dbo.Financial_Summary_Date_Range_View 
			where			
				range_description = 'calendar year'
		) as X
	join	
		(
			select
				CDC.client_KEY
				, entry_date
				, produced
				, invoiced
				, collected
			from
				dbo.Client_Date_Cache as CDC
		
		union

			select
				C.client_KEY
				, X.lower_date as entry_date
				, 0.00 as produced
				, 0.00 as invoiced
				, 0.00 as collected
			from
				dbo.Client as C
			cross join
				(
					select 
						lower_date
						, upper_date
						, rank() over (order by upper_date desc) as year_number
					from 
						dbo.Financial_Summary_Date_Range_View 
					where			
						range_description = 'calendar year'
				) as X
		) as CDC
	on
		CDC.entry_date >= X.lower_date
	and
		CDC.entry_date < X.upper_date		
	join 
		dbo.Client CL 
	on 
		CL.client_KEY = CDC.client_KEY
	where
		CL.date_left is null--active clients only 
	group by
		CL.client_id
) as A
";
		/// <summary>
		/// Has columns: client_id, five date range end columns and fifteen total columns.
		/// </summary>
		public static MobileCsTableQuery FiveYearHistoryByClient()
		{
			// Wraps the per-client SQL under the result name ClientFiveYearHistory. This gives one
			// row per active client, with columns in the order listed in _queryByClient's select.
			return new MobileCsTableQuery("ClientFiveYearHistory",
				new QueryReference(_queryByClient)
			);
		}

		/// <summary>
		/// Has five date range end columns and fifteen total columns.
		/// </summary>
		public static MobileCsTableQuery FiveYearHistoryByFirm()
		{
			// Wraps the firm-wide SQL under the result name FiveYearHistory. This gives a single
			// row with the five end dates followed by the fifteen totals.
			return new MobileCsTableQuery("FiveYearHistory",
				new QueryReference(_queryByFirm)
			);
		}
	}
}
