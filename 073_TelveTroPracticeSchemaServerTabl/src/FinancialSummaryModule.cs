/*
 * Produces the Financial_Summary table from one SQL template that sums produced, adjusted,
 * invoiced and collected amounts from dbo.Client_Date_Cache into the date ranges of
 * dbo.Financial_Summary_Date_Range_View. Get checks the request and then picks a helper based on
 * the names found in keys. The helpers differ only in the where clause they put in place of the
 * placeholder inside the cache subquery. Each helper runs its query through
 * DataService.QueryTables, which fills the Financial_Summary table of the returned DataSet.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.License;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;

using TelveTro.PracticeSchema.Enumerations;
using reportVariables = TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Financial_Summary.
	/// </summary>
	class FinancialSummaryModule : ServerTableModuleBase
	{
		/// <summary>
		/// Marks the spot inside the cache subquery, just after its from clause, where each helper
		/// puts either a blank or a complete where clause.
		/// </summary>
		private const string _whereClausePalceholder = "***where clause here***";
		/// <summary>
		/// The left outer join keeps every selected range row even when no cache rows match, and
		/// the coalesces then give 0.00. A cache row falls in a range when lower_date &lt;=
		/// entry_date &lt; upper_date. realized_amount is 100 * nonprogress / (nonprogress -
		/// adjustment), and nullif plus coalesce turn a zero divisor into 0.00: nonprogress 900 and
		/// adjustment -100 give 100 * 900 / 1000 = 90.
		/// </summary>
		private const string _queryBase = @"
						set transaction isolation level repeatable read
			select
				X.lower_date
				, X.upper_date
				, sum(coalesce(CDC.produced,0.00)) as produced_amount
				, sum(coalesce(CDC.adjustment,0.00)) as adjusted_amount
				, sum(coalesce(CDC.invoiced,0.00)) as invoiced_amount
				, sum(coalesce(CDC.collected,0.00)) as collected_amount
                , coalesce(100 *(
                                  sum(coalesce(CDC.nonprogress_bill_amount,0.00)) 
                                  / 
                                nullif(
                                       (sum(coalesce(CDC.nonprogress_bill_amount,0.00)) 
                                     - sum(coalesce(CDC.adjustment,0.00)))
                                       ,0.00) 
                                )
                            ,
                            0.00)
                                    as realized_amount
                , X.range_description
			from
				dbo.Financial_Summary_Date_Range_View as X
			left outer join
				(
					select 
						* 
					from 
						dbo.Client_Date_Cache
						***where clause here***
				) as CDC
				
			on
				CDC.entry_date >= X.lower_date
			and
				CDC.entry_date < X.upper_date
			where
				X.range_description = 'period'
			or
				X.range_description = 'today'
			or
				X.range_description = 'calendar year'
			or
				X.range_description = 'current year to period'						
			or
				X.range_description = 'prior year to period'						
			group by
				X.lower_date
				, X.upper_date	
				, X.range_description
			order by
				X.upper_date desc


		";

		/// <summary>
		/// Initializes a new instance of the <see cref="FinancialSummaryModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public FinancialSummaryModule(DataSet data, ServerTableModuleContext context) : base(new FinancialSummary(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Gets the specified primary and related tables.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		/// <param name="primaryTable">The primary table.</param>
		/// <param name="relatedTables">The related tables.</param>
		/// <param name="filterCriteria">The filter criteria.</param>
		/// <param name="filterId">The filter id.</param>
		/// <param name="keys">The keys.</param>
		/// <returns></returns>
		public override DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
		{
			// String.Equals here is ordinal and case-sensitive, so only the exact table name
			// passes.
			if (string.IsNullOrEmpty(primaryTable) || !primaryTable.Equals("Financial_Summary"))
			{
				throw new ArgumentException("Primary table must be Financial_Summary");
			}
			else if (relatedTables != null && relatedTables.Length > 0)
			{
				throw new ArgumentException("Related tables are not supported. 'relatedTables' must be null.");
			}
			else if (keys == null || keys.Length == 0)
			{
				// With an empty keys array and a non-null filterCriteria, execution falls through;
				// every Array.Find below then yields null, and the call ends in GetAll.
				if (filterCriteria == null)
				{
					return this.GetAll();
				}
			}

			// Only the pair's name is checked, not its value, and this match wins over any Client
			// Key pair; names are compared case-sensitively.
			NameValuePair useFilter = Array.Find(keys, (NameValuePair match) => match.Name.Equals("Use Client Filter"));
			if (useFilter != null)
			{
				return this.GetByFilter(filterCriteria, filterId);
			}

			NameValuePair clientKeyValuePair = Array.Find(keys, (NameValuePair match) => match.Name.Equals("Client Key"));
			if (clientKeyValuePair != null)
			{
				// This is an unboxing cast, so the pair's Value must hold an int or the cast
				// throws InvalidCastException.
				int clientKey = (int)clientKeyValuePair.Value;

				NameValuePair includeClientFamily = Array.Find(keys, (NameValuePair match) => match.Name.Equals("Include Client Family"));
				if (includeClientFamily != null)
				{
					bool doInclude = (bool)includeClientFamily.Value;
					// A false or missing family flag falls back to the single-client query.
					if (doInclude)
					{
						return this.GetByClientFamily(clientKey);
					}
				}

				return this.GetByClientKey(clientKey);
			}

			return this.GetAll();
		}

		private DataSet GetAll()
		{
			// A blank in place of the placeholder leaves the subquery reading every cache row.
			QueryReference query = new QueryReference(_queryBase.Replace(_whereClausePalceholder, " "));
			DataSet result = this.DataService.QueryTables(new string[] { FinancialSummaryEntity._TableName }, new Expression[] { query });
			return result;
		}

		private DataSet GetByClientKey(int clientKey)
		{
			// Invariant formatting keeps the key a plain digit string, so key 42 yields " where
			// client_KEY = 42 ".
			string whereAndQuery = _queryBase.Replace(_whereClausePalceholder, " where client_KEY = {0} ".Format(clientKey.ToString(CultureInfo.InvariantCulture)));
			QueryReference query = new QueryReference(whereAndQuery);
			DataSet result = this.DataService.QueryTables(new string[] { FinancialSummaryEntity._TableName }, new Expression[] { query });
			return result;
		}

		private DataSet GetByClientFamily(int clientKey)
		{
			// Works like GetByClientKey but matches on principal__client_KEY, so every cache row
			// whose principal__client_KEY equals the key is summed.
			string whereAndQuery = _queryBase.Replace(_whereClausePalceholder, " where principal__client_KEY = {0} ".Format(clientKey.ToString(CultureInfo.InvariantCulture)));
			QueryReference query = new QueryReference(whereAndQuery);
			DataSet result = this.DataService.QueryTables(new string[] { FinancialSummaryEntity._TableName }, new Expression[] { query });
			return result;
		}

		private DataSet GetByFilter(FilterConfigurationDataSet filterCriteria, int filterId)
		{
			// The ad hoc query text goes inside client_KEY in (...), so only cache rows whose
			// client key it yields are summed.
			string adHockQuery = this.Gateway.BuildAdHocQuery(this.Context.DataService, filterCriteria, filterId);
			string whereAndQuery = _queryBase.Replace(_whereClausePalceholder, " where client_KEY in ({0}) ".Format(adHockQuery));

			QueryReference query = new QueryReference(whereAndQuery);
			DataSet result = this.DataService.QueryTables(new string[] { FinancialSummaryEntity._TableName }, new Expression[] { query });
			return result;
		}
	}
}
