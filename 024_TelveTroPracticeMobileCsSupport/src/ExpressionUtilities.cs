using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeMobileCs.Support
{
	internal static class ExpressionUtilities
	{
		/// <summary>
		/// Naturally inner-joins the common columns, but for unmatched rows in the base the common columns retain
		/// their own values and the other columns are set to the corresponding values of the default expressions.
		/// </summary>
		/// <param name="baseQuery">Base table to join a row to; not modified.</param>
		/// <param name="innerQuery">Table to join from; not modified.</param>
		/// <param name="commonColumns">Join columns.</param>
		/// <param name="defaultColumnExpressions">Keys are columns existing only in the inner query.
		/// Values are set to these when the base query does not contain a matching row.</param>
		internal static Expression LeftJoinWithDefaults(
			this Expression baseQuery,
			Expression innerQuery,
			IEnumerable<FieldReference> commonColumns,
			IDictionary<FieldReference, Expression> defaultColumnExpressions)
		{
			// The marker is true on every inner row and comes out null only where the left join
			// found no match. This tells unmatched rows apart from matched rows whose own columns
			// happen to be null, so a real null is never replaced by a default.
			FieldReference is_present_column = new FieldReference("_is_present_");
			Expression innerTableWithMarker = innerQuery.Extend(is_present_column, true);
			Expression joinedTable = baseQuery.LeftJoin(innerTableWithMarker, commonColumns);
			foreach (var entry in defaultColumnExpressions)
			{
				FieldReference joinColumn = entry.Key;
				Expression defaultValue = entry.Value;
				// Each default is applied only where the marker is null, so matched rows keep
				// their joined values, nulls included. Every key must be a column that comes from
				// the inner query.
				joinedTable = joinedTable.Redefine(joinColumn,
					Expression.IfThenElse(!is_present_column.IsNull(), joinColumn, defaultValue));
			}
			// The marker is a helper column only, so it is removed before the result is returned.
			return joinedTable.Drop(is_present_column);
		}

		/// <summary>
		/// Produces a table that has one or more rows. If base has non-zero rows, the result is the values of that base table.
		/// If the base is zero rows, the resulting table contains the default column expressions.
		/// </summary>
		/// <param name="baseQuery">Left side of join difference.</param>
		/// <param name="defaultColumnExpressions">Keys are columns existing only in the inner query.
		/// Values are set to these when the base query does not contain a matching row.</param>
		internal static Expression AtLeastOneRow(
			this Expression baseQuery,
			IDictionary<FieldReference, Expression> defaultColumnExpressions)
		{
			// TrueTable is taken here as a one-row base, and with no join columns every base row
			// pairs with that row. A non-empty base comes back unchanged apart from the dropped
			// marker. An empty base gives one row made of the defaults.
			return LeftJoinWithDefaults(
				Expression.TrueTable,
				baseQuery,
				Enumerable.Empty<FieldReference>(),
				defaultColumnExpressions);
		}

		internal static Expression AddPrimaryContactPhone(this Expression baseQuery)
		{
			return baseQuery.LeftJoin(
				Entities.ContactPhone.Join(
					Entities.Contact.DropAllBut(
						Fields.ContactKey,
						Fields.PrimaryContactPhoneTypeKey),
					Fields.ContactKey
				).Restrict(Fields.ContactPhoneTypeKey == Fields.PrimaryContactPhoneTypeKey)
				.Rename(Fields.Phone, MobileCsDataSource.PrimaryPhone)
				.Rename(Fields.Extension, MobileCsDataSource.PrimaryPhoneExtension)
				.DropAllBut(Fields.ContactKey, MobileCsDataSource.PrimaryPhone, MobileCsDataSource.PrimaryPhoneExtension),
				Fields.ContactKey
			);
		}

		internal static Expression AddMobileContactPhone(this Expression baseQuery)
		{
			return baseQuery.LeftJoin(
				Entities.ContactPhone.Restrict(Fields.ContactPhoneTypeKey == ContactPhoneType.Mobile)
				.Extend(MobileCsDataSource.MobilePhone, Fields.Phone + " " + Fields.Extension)
				.DropAllBut(Fields.ContactKey, MobileCsDataSource.MobilePhone),
				Fields.ContactKey
			);
		}

		internal static Expression AddPrimaryContactAddress(this Expression baseQuery)
		{
			return baseQuery.LeftJoin(
				Entities.ContactAddress.Join(
					Entities.Contact.DropAllBut(
						Fields.ContactKey,
						Fields.PrimaryContactAddressTypeKey),
					Fields.ContactKey
				).Restrict(Fields.ContactAddressTypeKey == Fields.PrimaryContactAddressTypeKey)
				.DropAllBut(
					Fields.ContactKey,
					Fields.Address1,
					Fields.Address2,
					Fields.City,
					Fields.StateAbbreviation,
					Fields.PostalCode,
					Fields.Country,
					Fields.UpdateDateUtc
				).Rename(Fields.UpdateDateUtc, new FieldReference("address_update_date_utc")),
				Fields.ContactKey
			);
		}

		internal static Expression AddPrimaryContactEmail(this Expression baseQuery)
		{
			return baseQuery.LeftJoin(
				Entities.ContactEmail.Join(
					Entities.Contact.DropAllBut(
						Fields.ContactKey,
						Fields.PrimaryContactEmailTypeKey),
					Fields.ContactKey
				).Restrict(Fields.ContactEmailTypeKey == Fields.PrimaryContactEmailTypeKey)
				.DropAllBut(
					Fields.ContactKey,
					Fields.Email
				),
				Fields.ContactKey
			);
		}

		/// <summary>
		/// Produces a table containing columns label_N and value_N for each period End, N=0..numPeriods-1.
		/// </summary>
		internal static Expression SummarizeAndExtendWithChartPairsToNPeriodEnds(
			ICommonDataService dataService,
			Func<DateTime, Expression> summarizableQuery,
			int numPeriods,
			IEnumerable<FieldReference> summarizeByColumns)
		{
			DateTime[] dates = PeriodEndDates(dataService, numPeriods).ToArray();
			DateTime first_date = dates.Length > 0 ? dates[0] : DateTime.MinValue;
			int actualAmountPairs = 0;

			Expression t;
			if (dates.Length == 0)
			{
				// With no period end dates there are no pairs to build. Joining with FalseTable
				// keeps only the grouping columns, and the loop below adds all the placeholder
				// pairs. The MinValue date is passed only because the query factory needs an
				// argument.
				t = Expression.FalseTable.Join(
					summarizableQuery(first_date).DropAllBut(summarizeByColumns)
				);
			}
			else
			{
				Expression.ColumnDefinition[] chart_pair_defs =
					PeriodColumnPairDefinitions(
						dates,
						dataService.Services.GetInstance<IFormatProvider>())
					.ToArray();
				// Each period yields one label and one value, so halving gives the number of real
				// pairs. The loop then pads from that index up to numPeriods.
				actualAmountPairs = chart_pair_defs.Length / 2;
				t = summarizableQuery(first_date)
					.SummarizeBy(summarizeByColumns, chart_pair_defs);
			}
			// Fewer stored period ends than requested leaves the higher indexes unfilled. Those
			// get the localized not-applicable label and a zero value, so the result always has
			// pairs 0 to numPeriods-1.
			for (int i = actualAmountPairs; i < numPeriods; ++i)
			{
				FieldReference label = new FieldReference("label_" + i);
				FieldReference value = new FieldReference("value_" + i);
				t = t.Extend(label, MobileCsStrings.ResourceManager.GetString("ExpressionUtilities_NotApplicable", dataService.LanguageProvider.Language))
					.Extend(value, 0.00M);

			}
			return t;
		}

		private static IEnumerable<Expression.ColumnDefinition> PeriodColumnPairDefinitions(
			DateTime[] dates, IFormatProvider formatProvider)
		{
			// The dates are newest first. Pair i covers entries after dates[i+1] up to and
			// including dates[i]. For period ends D0 > D1 > D2, value_0 sums entries in (D1, D0]
			// and value_1 sums entries in (D2, D1].
			for (int i = 0; i < dates.Length - 1; ++i)
			{
				DateTime upper_date = dates[i+1];
				DateTime lower_date = dates[i];
				FieldReference labelField = new FieldReference("label_" + i);
				FieldReference valueField = new FieldReference("value_" + i);
				yield return labelField.DefinedAs(lower_date.ToString("d", formatProvider));
				yield return valueField.DefinedAs(
					Expression.Sum(
						Expression.IfThenElse(
							Fields.EntryDate <= lower_date & Fields.EntryDate > upper_date,
							Fields.Amount,
							0.00M
						)
					)
				);
			}
			// The oldest period has no lower bound, so value_N-1 also takes in every earlier
			// entry. With a single date, this pair alone sums everything on or before it.
			yield return new FieldReference("label_" + (dates.Length - 1)).DefinedAs(dates[dates.Length - 1].ToString("d", formatProvider));
			yield return new FieldReference("value_" + (dates.Length - 1)).DefinedAs(
				Expression.Sum(Expression.IfThenElse(Fields.EntryDate <= dates[dates.Length - 1],
					Fields.Amount,
					0.00M
				))
			);
		}

		private static IEnumerable<DateTime> PeriodEndDates(ICommonDataService dataService, int n)
		{
			// Quota keeps the n most recent distribution period ends. The final ordering argument
			// keeps them newest first, which PeriodColumnPairDefinitions relies on.
			return dataService.QueryTable("Date_Ranges",
				Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == FirmDateType.Distribution)
				.Quota(n, Expression.Descending(Fields.EndingDate))
				.DropAllBut(Fields.EndingDate),
				new[] { Expression.Descending(Fields.EndingDate) }
			).AsEnumerable().Select(x => (DateTime) x[Fields.EndingDate.Name]);
		}

		internal static IDictionary<FieldReference, Expression> ChartPairDefaults(
			int numPeriods, System.Globalization.CultureInfo language)
		{
			Dictionary<FieldReference, Expression> defaultColumnExpressions =
				new Dictionary<FieldReference, Expression>();
			// These keys and values match the padding built in
			// SummarizeAndExtendWithChartPairsToNPeriodEnds, so they can serve as defaults for
			// LeftJoinWithDefaults or AtLeastOneRow. With numPeriods of zero the dictionary is
			// empty.
			for (int i = 0; i < numPeriods; ++i)
			{
				defaultColumnExpressions.Add(
					new FieldReference("label_" + i),
					MobileCsStrings.ResourceManager.GetString("ExpressionUtilities_NotApplicable", language)
				);
				defaultColumnExpressions.Add(
					new FieldReference("value_" + i),
					0.00M
				);
			}

			return defaultColumnExpressions;
		}
	}
}
