/*
 * Builds and runs one summary query of receivables for a date range and returns it as a one-table
 * data set named Accounts_Receivable_Recap_Portlet_Data. Get checks the request and reads the two
 * dates and the optional client settings from the key list. It then picks one of four private
 * readers. Each reader copies the SQL template, writes both dates into it as quoted day literals,
 * fills the where-clause marker with its own client restriction or a blank, and hands the text to
 * the data service.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules {
	internal class AccountsReceivableRecapPortletDataModule : ServerTableModuleBase {
		/// <summary>
		/// Marker inside the template that each reader replaces with its extra conditions, so every
		/// reader must replace it before the text is run.
		/// </summary>
		private const string _whereClausePalceholder = "***where clause here***";
		private const string _upperDatePlaceholder = "@upper_date";
		private const string _lowerDatePlaceholder = "@lower_date";

		/// <summary>
		/// The inner query sums cache rows before the upper date into two buckets: entries before
		/// the lower date net into beginning_balance, and later ones split into invoice plus three
		/// negated sums, so the outer ending_balance is a plain addition. Example: before the range
		/// 100 invoiced and 40 received gives 60; inside it 50 invoiced and 20 received gives 50
		/// and -20, so the ending balance is 90.
		/// </summary>
		private const string _queryBase = @"set transaction isolation level repeatable read
						select
							beginning_balance
							, invoice
							, ar_received
							, ar_adjustment
							, ar_service_charge
							, (beginning_balance
								+ invoice
								+ ar_received
								+ ar_adjustment
								+ ar_service_charge) as ending_balance
						from
							(
							select
								sum(case when CDC.entry_date < @lower_date then 
									CDC.invoiced - CDC.ar_received - CDC.ar_adjustment - CDC.ar_service_charge else 0.00	end) as beginning_balance
								, sum(case when CDC.entry_date >= @lower_date then CDC.invoiced else 0.00 end) as invoice
								, -sum(case when CDC.entry_date >= @lower_date then CDC.ar_received else 0.00 end) as ar_received
								, -sum(case when CDC.entry_date >= @lower_date then CDC.ar_adjustment else 0.00 end) as ar_adjustment
								, -sum(case when CDC.entry_date >= @lower_date then CDC.ar_service_charge else 0.00 end) as ar_service_charge
							from
								dbo.Client_Date_Cache as CDC
							where
								CDC.entry_date < @upper_date
						***where clause here***
						) as X";

		public AccountsReceivableRecapPortletDataModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.AccountsReceivableRecapPortletData(data, context.DataService), context) { }

		public override DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys) {
			// Only this one table name is accepted, and a non-empty related table list also throws
			// ArgumentException.
			if (string.IsNullOrEmpty(primaryTable) || primaryTable != "Accounts_Receivable_Recap_Portlet_Data") {
				throw new ArgumentException("Primary table must be Accounts_Receivable_Recap_Portlet_Data");
			}

			if (relatedTables != null && relatedTables.Length != 0) {
				throw new ArgumentException("Related tables are not supported. 'relatedTables' must be null.");
			}

			int clientKey = int.MinValue;
			var clientKeySpecified = false;
			var includeFamilyClients = false;
			var includeFamilyClientsSpecified = false;
			var lowerDateSpecified = false;
			// These defaults never reach the query, because the check below throws unless both
			// dates come from the keys.
			var lowerDateValue = new DateTime(1900, 1, 1);
			var upperDateSpecified = false;
			var upperDateValue = new DateTime(2079, 1, 1);

			// Key names match exactly and unknown names are ignored. Each value is unboxed to the
			// type its name implies, so a value of another type throws InvalidCastException, and a
			// later pair with the same name overwrites an earlier one.
			foreach (var pair in keys) {
				if (pair.Name == "Client Key") {
					clientKey = (int)pair.Value;
					clientKeySpecified = true;
				} else if (pair.Name == "Include Client Family") {
					includeFamilyClients = (bool)pair.Value;
					includeFamilyClientsSpecified = true;
				} else if (pair.Name == "lower_date") {
					lowerDateValue = (DateTime)pair.Value;
					lowerDateSpecified = true;
				} else if (pair.Name == "upper_date") {
					upperDateValue = (DateTime)pair.Value;
					upperDateSpecified = true;
				}
			}

			if (!(lowerDateSpecified && upperDateSpecified)) {
				throw new ArgumentException("Lower date and upper date must be specified.");
			}

			if (keys == null || keys.Length == 0) {
				if (filterCriteria == null) {
					return GetAll(lowerDateValue, upperDateValue);
				}
			}

			// A filter wins over any client key. Otherwise a client key with Include Client Family
			// set to true reads by principal client, a client key alone or with the flag false
			// reads that client only, and with neither all rows are summed.
			if (filterCriteria != null) {
				return GetByFilter(lowerDateValue, upperDateValue, filterCriteria, filterId);
			}

			if (clientKeySpecified) {
				if (includeFamilyClientsSpecified) {
					if (includeFamilyClients) {
						return GetByClientFamily(lowerDateValue, upperDateValue, clientKey);
					}
				}
				return GetByClientKey(lowerDateValue, upperDateValue, clientKey);
			}
			return GetAll(lowerDateValue, upperDateValue);
		}

		/// <summary>
		/// Dates are written as yyyy-MM-dd with the invariant culture, so the time of day is
		/// dropped and the text does not depend on the server locale; in the query the lower date
		/// is inclusive and the upper date exclusive.
		/// </summary>
		private string ReplaceDatePlaceholders(string queryBase, DateTime lowerDate, DateTime upperDate) {
			return _queryBase
				.Replace(_lowerDatePlaceholder, StringFormatter.Format("'{0}'", lowerDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
				.Replace(_upperDatePlaceholder, StringFormatter.Format("'{0}'", upperDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
		}

		private DataSet GetAll(DateTime lowerDate, DateTime upperDate) {
			QueryReference query = new QueryReference(ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate).Replace(_whereClausePalceholder, " "));
			var recapData = DataService.QueryTables(new[] { "Accounts_Receivable_Recap_Portlet_Data" }, new Expression[] { query });
			return recapData;
		}

		private DataSet GetByClientKey(DateTime lowerDate, DateTime upperDate, int clientKey) {
			// Limits the sums to cache rows whose client_KEY equals the given key.
			var whereClause = ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate).Replace(_whereClausePalceholder, StringFormatter.Format(" and CDC.client_KEY = {0} ", clientKey.ToString(CultureInfo.InvariantCulture)));
			QueryReference query = new QueryReference(whereClause);
			var recapData = DataService.QueryTables(new[] { "Accounts_Receivable_Recap_Portlet_Data" }, new Expression[] { query });
			return recapData;
		}

		private DataSet GetByClientFamily(DateTime lowerDate, DateTime upperDate, int clientKey) {
			// Limits the sums to cache rows whose principal__client_KEY equals the given key,
			// which takes in every row naming that client as principal.
			var whereClause = ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate).Replace(_whereClausePalceholder, StringFormatter.Format(" and CDC.principal__client_KEY = {0} ", clientKey.ToString(CultureInfo.InvariantCulture)));
			QueryReference query = new QueryReference(whereClause);
			var recapData = DataService.QueryTables(new[] { "Accounts_Receivable_Recap_Portlet_Data" }, new Expression[] { query });
			return recapData;
		}

		private DataSet GetByFilter(DateTime lowerDate, DateTime upperDate, FilterConfigurationDataSet filterCriteria, int filterId) {
			var whereClauseFilter = Gateway.BuildAdHocQuery(Context.DataService, filterCriteria, filterId);

			var whereClause = ReplaceDatePlaceholders(_queryBase, lowerDate, upperDate);
			// The filter text from BuildAdHocQuery sits inside an in list on client_KEY, so it
			// must yield client keys, for example as a subquery selecting them.
			whereClause = whereClause.Replace(_whereClausePalceholder, StringFormatter.Format(" and CDC.client_KEY in ({0}) ", whereClauseFilter));
			QueryReference query = new QueryReference(whereClause);
			var recapData = DataService.QueryTables(new[] { "Accounts_Receivable_Recap_Portlet_Data" }, new Expression[] { query });
			return recapData;
		}
	}
}
