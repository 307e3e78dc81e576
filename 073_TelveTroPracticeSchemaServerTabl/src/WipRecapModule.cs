/*
 * Answers read requests for the Wip_Recap table by running one aggregate SQL query over
 * dbo.Client_Date_Cache, which yields a single row of totals between two dates. Get validates the
 * request and reads the client key, family flag and both dates from the key pairs. It then picks
 * one helper: filter criteria first, then a family or single client key, else all clients. Each
 * helper fills the placeholders in _queryBase by plain text replacement and runs the text through
 * DataService.QueryTables.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;

using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class WipRecapModule : ServerTableModuleBase
	{
		#region Constants
		//to be string-replaced by date values
		private const string _whereClausePalceholder = "***where clause here***";
		/// <summary>
		/// The date placeholders look like SQL parameters but are replaced in the text by quoted
		/// yyyy-MM-dd literals, so no parameter values travel with the query.
		/// </summary>
		private const string _upperDatePlaceholder = "@upper_date";
		/// <summary>
		/// Rows dated before the lower date roll into beginning_balance, and rows from the lower
		/// date up to, but not including, the upper date fill the period columns. Example:
		/// beginning 100, produced 50, nonprogress 20, progress 10, adjustment 5 gives ending 100 +
		/// 50 - (20 + 10 - 5) = 125, with the bill columns shown as -20 and -10.
		/// </summary>
		private const string _lowerDatePlaceholder = "@lower_date";

		//Query Parts
		private const string _queryBase =
		@"set transaction isolation level repeatable read
									select
										beginning_balance
										, produced
										, -nonprogress_bill_amount as nonprogress_bill_amount
										, adjustment as adjustment
										, -progress_bill_amount as progress_bill_amount
										, (beginning_balance
											+ produced
											- (nonprogress_bill_amount
											+ progress_bill_amount
											- adjustment
											)) as ending_balance
									from
										(
										select
											sum(case when CDC.entry_date < @lower_date then 
												CDC.produced - (CDC.nonprogress_bill_amount + CDC.progress_bill_amount - CDC.adjustment) else 0.00 end) as beginning_balance
											, sum(case when CDC.entry_date >= @lower_date then CDC.produced else 0.00 end) as produced
											, sum(case when CDC.entry_date >= @lower_date then CDC.nonprogress_bill_amount else 0.00 end) as nonprogress_bill_amount
											, sum(case when CDC.entry_date >= @lower_date then CDC.adjustment else 0.00 end) as adjustment
											, sum(case when CDC.entry_date >= @lower_date then CDC.progress_bill_amount else 0.00 end) as progress_bill_amount
										from
											dbo.Client_Date_Cache as CDC
										where
											CDC.entry_date < @upper_date
										***where clause here***
										) as X";
		#endregion Constants

		public WipRecapModule(DataSet data, ServerTableModuleContext context) :
			base(new WipRecap(data, context.DataService), context)
		{
			
		}

		public override DataSet Get(DbTransaction transaction,
									string primaryTable,
									RelatedTableInfo[] relatedTables,
									FilterConfigurationDataSet filterCriteria,
									int filterId,
									NameValuePair[] keys)
		{
			// string.Equals here is ordinal and case-sensitive, so only the exact
			// WipRecapEntity._TableName passes.
			if (string.IsNullOrEmpty(primaryTable) || !primaryTable.Equals(WipRecapEntity._TableName))
			{
				throw new ArgumentException("Primary table must be Wip_Recap");
			}

			if (relatedTables != null && relatedTables.Length != 0)
			{
				throw new ArgumentException("Related tables are not supported. 'relatedTables' must be null.");
			}

			bool clientKeys = false;
			int clientKeyPK = int.MinValue;
			bool familyDataCheck = false;
			bool includeFamily = false;
			bool lowerDateProvided = false;
			// These defaults never reach a query, because both dates must arrive in keys or the
			// check below throws.
			DateTime lowerDateValue = new DateTime(1900,1,1);
			bool upperDateProvided = false;
			DateTime upperDateValue = new DateTime(2079,1,1);

			// Pairs with other names are ignored, and a later pair with the same name overwrites
			// an earlier one. A null or wrongly typed value makes the unboxing cast throw.
			foreach (NameValuePair pair in keys)
			{
				if (pair.Name == WipRecapEntity.Parameters.ClientKey)
				{
					clientKeyPK = (int)pair.Value;
					clientKeys = true;
				}
				else if (pair.Name == WipRecapEntity.Parameters.IncludeClientFamilyData)
				{
					includeFamily = (bool)pair.Value;
					familyDataCheck = true;
				}
				else if (pair.Name == WipRecapEntity.Parameters.LowerDate)
				{
					lowerDateValue = (DateTime)pair.Value;
					lowerDateProvided = true;
				}
				else if (pair.Name == WipRecapEntity.Parameters.UpperDate)
				{
					upperDateValue = (DateTime)pair.Value;
					upperDateProvided = true;
				}
			}

			if (!lowerDateProvided || !upperDateProvided)
			{
				throw new ArgumentException("Lower date and upper date must be specified.");
			}

			//Determine what type of query to run
			if (keys == null || keys.Length == 0)
			{
				//if adhoc, add the filter criteria
				if (filterCriteria == null)
				{
					return GetAll(lowerDateValue, upperDateValue);
				}
			}

			// When filter criteria are present they take precedence, and any client key pair is
			// ignored.
			if (filterCriteria != null)
			{
				return GetByFilter(lowerDateValue, upperDateValue, filterCriteria, filterId);
			}

			if (clientKeys)
			{
				// The family query runs only when IncludeClientFamilyData is supplied and true; if
				// it is absent or false, the single-client query runs.
				if (familyDataCheck)
				{
					if (includeFamily)
					{
						return GetByClientFamily(lowerDateValue, upperDateValue, clientKeyPK);
					}
				}
				return GetByClientKey(lowerDateValue, upperDateValue, clientKeyPK);
			}
			
			return GetAll(lowerDateValue, upperDateValue);
		}

		#region Query Helpers
		/// <summary>
		/// Each date is formatted as yyyy-MM-dd with the invariant culture and wrapped in single
		/// quotes, so any time of day is dropped. Every occurrence of each placeholder is replaced,
		/// and the where-clause placeholder is left for the caller.
		/// </summary>
		private string ReplaceDatePlaceholders(string queryBase, DateTime lowerDate, DateTime upperDate)
		{
			return _queryBase.Replace(_lowerDatePlaceholder, StringFormatter.Format("'{0}'", lowerDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
				.Replace(_upperDatePlaceholder, StringFormatter.Format("'{0}'", upperDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
		}

		private DataSet GetAll(DateTime lowerDate, DateTime upperDate)
		{
			// Replacing the where-clause placeholder with a space leaves only the upper-date
			// condition, so rows for every client are summed.
			QueryReference queryReference = new QueryReference(ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate).Replace(_whereClausePalceholder, " "));
			DataSet results = DataService.QueryTables(new[] { WipRecapEntity._TableName }, new Expression[] { queryReference });
			return results;
		}

		private DataSet GetByClientKey(DateTime lowerDate, DateTime upperDate, int clientKey)
		{
			// Example: client key 42 appends " and CDC.client_KEY = 42 " after the upper-date
			// condition.
			string query = ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate).Replace(
				_whereClausePalceholder,
				StringFormatter.Format(" and CDC.client_KEY = {0} ", clientKey.ToString(CultureInfo.InvariantCulture)));
			QueryReference queryReference = new QueryReference(query);

			DataSet results = DataService.QueryTables(new[] { WipRecapEntity._TableName }, new Expression[] { queryReference });
			return results;
		}

		private DataSet GetByClientFamily(DateTime lowerDate, DateTime upperDate, int clientKey)
		{
			// Sums every cache row whose principal__client_KEY, rather than client_KEY, equals the
			// given key.
			string query = ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate).Replace(
				_whereClausePalceholder,
				StringFormatter.Format(" and CDC.principal__client_KEY = {0} ", clientKey.ToString(CultureInfo.InvariantCulture)));
			QueryReference queryReference = new QueryReference(query);

			DataSet results = DataService.QueryTables(new[] { WipRecapEntity._TableName }, new Expression[] { queryReference });
			return results;
		}

		private DataSet GetByFilter(DateTime lowerDate, DateTime upperDate, FilterConfigurationDataSet filterCriteria, int filterId)
		{
			// The ad hoc query text is embedded unchanged as the subquery of an in (...) list on
			// CDC.client_KEY, so it has to select a single column of client keys.
			var filterQuery = Gateway.BuildAdHocQuery(Context.DataService, filterCriteria, filterId);
			var query = ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate);
			query = query.Replace(
				_whereClausePalceholder,
				StringFormatter.Format(" and CDC.client_KEY in ({0}) ", filterQuery));
			QueryReference queryReference = new QueryReference(query);

			DataSet results = DataService.QueryTables(new[] { WipRecapEntity._TableName }, new Expression[] { queryReference });

			return results;
		}
		#endregion Query Helpers
	}
}
