using System;
using System.Data;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using JetBrains.Annotations;

using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using FilterEntity = TelveTro.Common.Schema.FilterEntity;
using FilterLineEntity = TelveTro.Common.Schema.FilterLineEntity;
using FilterSelectEntity = TelveTro.Common.Schema.FilterSelectEntity;



namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Filter.
	/// </summary>
	[UsedImplicitly]
	class FilterModule : ServerTableModuleBase
	{
		private NaturalOrderComparer _naturalOrderComparer;

		private NaturalOrderComparer NaturalOrderComparer
		{
			get
			{
				if (_naturalOrderComparer == null)
				{
					// Created lazily, on first comparison, with the data service's format
					// provider, so the service must be available by then.
					_naturalOrderComparer = NaturalOrderComparer.GetInstance(DataService.GetFormatProvider());
				}
				return _naturalOrderComparer;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public FilterModule(DataSet data, ServerTableModuleContext context)
			: base(new Filter(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Validates that the (description, filter type) pair is unique.
		/// </summary>
		/// <returns></returns>
		private bool ValidateDescriptionFilterTypePair(DataRow row)
		{
			object[] keys = new object[] { FilterEntity.FilterTypeKey, row[FilterEntity.FilterTypeKey], FilterEntity.Description, row[FilterEntity.Description] };
			// Reads from the database within the current transaction every row that has the same
			// filter type and description as this row.
			DataSet dset = Gateway.Get(Context.CurrentTransaction, FilterEntity._TableName, null, NameValuePair.Build(keys));

			DataTable filterTable = dset.Tables[FilterEntity._TableName];

			if (filterTable == null)
				return true;


			else
			{

				object key = row[FilterEntity.FilterKey];

				// Any match with a different key is a duplicate; a match with this row's own key
				// is the row itself and is allowed.
				foreach (DataRow filterRow in filterTable.Rows)
				{
					object currentKey = filterRow[FilterEntity.FilterKey];

					if (!object.Equals(key, currentKey))
						return false; // duplicate pair

				}
				return true;
			}

		}

		/// <summary>
		/// Validates the data.
		/// </summary>
		/// <returns>
		/// <c>true</c> if data is valid, <c>false</c> otherwise.
		/// </returns>
		public override bool ValidateData()
		{
			bool success = true;
			foreach (DataRow row in Table.Rows)
			{

				// Deleted rows are only checked for use as a subfilter; the name and line checks
				// run only on rows that are not deleted.
				if (row.RowState == DataRowState.Deleted)
				{
					// This check sets a row error, and a blocked delete makes the return value false.
					ValidateFilterIsNotSubfilter(row);
					if (row.HasErrors)
						success = false;
				}
				else if (!ValidateDescriptionFilterTypePair(row))
				{
					var language = DataService.LanguageProvider.Language;
					row.RowError = DataServiceStrings.ErrorFormat_ColumnMustBeUnique(language).Format(DataServiceStrings.ColumnCaption_FilterName(language));
					success = false;
				}
				else if (!ValidateFilterLineRows(row))
				{
					success = false;
				}
			}

			return success;
		}

		private void ValidateFilterIsNotSubfilter(DataRow filterRow)
		{
			TableReference filterLine = new TableReference("Filter_Line");
			FieldReference subfilterKeyField = new FieldReference(FilterLineEntity.SubfilterFilterKey);
			FieldReference filterKeyField = new FieldReference(FilterLineEntity.FilterKey);
			// Read from the Original version because the current values of a deleted row cannot be
			// read.
			int filterKey = (int)filterRow[FilterEntity.FilterKey, DataRowVersion.Original];
			Expression searchExpression = subfilterKeyField == filterKey;
			Expression referenceExpression = filterLine.Restrict(searchExpression).DropAllBut(filterKeyField);
			// Blocks deleting a filter that a filter line in the database still uses as its
			// subfilter.
			if (Exists(referenceExpression))
			{
				filterRow.RowError = ServerStrings.FilterModule_FilterReferenceError(Context.DataService.LanguageProvider.Language);
			}
		}

		private void ValidateFilterHasAtLeastOneTest(DataRow filterRow)
		{
			TableReference filterLine = new TableReference("Filter_Line");
			FieldReference filterKeyField = new FieldReference(FilterLineEntity.FilterKey);

			// Queued as an integrity test, so it runs against the database after all filter lines
			// in the batch are saved.
			Expression searchExpression = filterKeyField == (int)filterRow[FilterEntity.FilterKey];
			Expression referenceExpression = filterLine.Restrict(searchExpression).DropAllBut(filterKeyField);
			if (!Exists(referenceExpression))
			{
				filterRow.RowError = ServerStrings.FilterModule_FilterMustHaveTestError(Context.DataService.LanguageProvider.Language);
			}
		}

		private void ValidateFilterLineSelection(DataRow filterLineRow)
		{
			TableReference filterSelect = new TableReference("Filter_Select");
			FieldReference filterLineKeyField = new FieldReference(FilterSelectEntity.FilterLineKey);
			FieldReference filterSelectKeyField = new FieldReference(FilterSelectEntity.FilterSelectKey);

			Expression searchExpression = filterLineKeyField == (int)filterLineRow[FilterLineEntity.FilterLineKey];
			Expression referenceExpression = filterSelect.Restrict(searchExpression).DropAllBut(filterSelectKeyField);
			if (!Exists(referenceExpression))
			{
				filterLineRow.RowError = ServerStrings.FilterModule_MissingValueError(Context.DataService.LanguageProvider.Language);
			}
		}

		private bool ValidateFilterLineRows(DataRow filterRow)
		{
			// The key and line table checks below also return false and set a row error when
			// either is missing.
			if (filterRow == null) throw new ArgumentNullException(nameof(filterRow));

			object filterKey = filterRow[FilterEntity.FilterKey];
			DataTable lines = Table.DataSet.Tables[FilterLineEntity._TableName];

			if (lines == null
			|| filterKey == null)
			{
				if (filterKey == null)
				{
					filterRow.RowError = ServerStrings.FilterModule_MissingLineDataFilter_RowKeyNull(Context.DataService.LanguageProvider.Language);
				}
				else
				{
					filterRow.RowError = ServerStrings.FilterModule_MissingLineDataFilter(Context.DataService.LanguageProvider.Language);
				}

				return false;
			}

			// Make sure the filter has at least one test configured, but do so later after all filters have been updated like in deletes.
			Context.AddIntegrityConstraintTest(() => ValidateFilterHasAtLeastOneTest(filterRow));

			// Only the lines for this filter that are present in the data set are checked here;
			// the at-least-one-test check relies on the database instead.
			DataRow[] lineRows = lines.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", FilterLineEntity.FilterKey, filterKey));
			bool success = true;

			foreach (DataRow lineRow in lineRows)
			{
				object rangeTypeKey = lineRow[FilterLineEntity.FilterRangeTypeKey];
				object subfilterKey = lineRow[FilterLineEntity.SubfilterFilterKey];
				string fromValue = lineRow[FilterLineEntity.FromValue] as string;
				string toValue = lineRow[FilterLineEntity.ToValue] as string;

				if (rangeTypeKey is int)
				{
					// Always validate that the value is a proper operator if it exists

					// These operators don't need to have a 'from' value, so we won't check it later to make sure it is set.
					bool needsFromValue = false;
					// An operator stored in the to value decides whether a from value is required.
					if (FilterMethodHelper.IsValueAnOperator(toValue))
					{
						FilterMethod filterMethod = FilterMethodHelper.ConvertFromValueOperator(toValue);

						switch (filterMethod)
						{
							case FilterMethod.IsBlank:
							case FilterMethod.IsNotBlank:
								// These methods take no range values, so setting the flag skips
								// the from/to range checks below.
								needsFromValue = true;
								break;

						}

						// This validates that certain operators have only from and not to values.
						switch (filterMethod)
						{
							case FilterMethod.LessThanEquals:
							case FilterMethod.LessThan:
							case FilterMethod.Is:
							case FilterMethod.GreaterThanEquals:
							case FilterMethod.GreaterThan:
							case FilterMethod.IsNot:
								// Comparison operators need a from value; when one is set, the
								// range checks below are skipped.
								if (!string.IsNullOrEmpty(fromValue))
									needsFromValue = true;
								else
									lineRow.RowError = ServerStrings.FilterModule_ImproperFilterSetup(Context.DataService.LanguageProvider.Language);
								break; // fine as normal
						}
					}
					// If there is a subfilter, then the default setting is 0 and 0, so we don't check it.
					if (!needsFromValue && (fromValue == null || !fromValue.StartsWith("[DynamicValue:", StringComparison.OrdinalIgnoreCase)) && (toValue == null || !toValue.StartsWith("[DynamicOption:", StringComparison.OrdinalIgnoreCase)))
					{
						if ((string.IsNullOrEmpty(fromValue) || string.IsNullOrEmpty(toValue)))
						{
							CultureInfo language = Context.DataService.LanguageProvider.Language;
							// The message says a value is missing when the to value is an
							// operator, and that a range value is missing otherwise.
							lineRow.RowError = FilterMethodHelper.IsValueAnOperator(toValue) ? ServerStrings.FilterModule_MissingValueError(language) : ServerStrings.FilterModule_MissingRangeValueError(language);
						}
						// Validate range not greater/less values.
						else
						{
							// If we can't evaluate the test values, use the Glossary's comparer.
							int compareTestRange;
							try
							{
								DateTime fromDate;
								DateTime toDate;

								// Try to compare as a date first
								if (DateTime.TryParse(fromValue, Context.DataService.GetFormatProvider(), DateTimeStyles.None, out fromDate) &&
									DateTime.TryParse(toValue, Context.DataService.GetFormatProvider(), DateTimeStyles.None, out toDate))
								{
									compareTestRange = fromDate.CompareTo(toDate);
								}
								else
								{
									// If we can't, treat it as a string
									compareTestRange = NaturalOrderComparer.Compare(fromValue, toValue);
								}
							}
							catch (FormatException)
							{
								compareTestRange = NaturalOrderComparer.Compare(fromValue, toValue);
							}

							// Equal from and to values are allowed; only a from value after the to
							// value is an error.
							if (compareTestRange > 0)
							{
								lineRow.RowError = ServerStrings.FilterModule_FromMustBeLessThanToValue(Context.DataService.LanguageProvider.Language);
							}
						}
					}
				}
				else if (rangeTypeKey == DBNull.Value // subfilter or blank value
					&& subfilterKey.GetType() != typeof(int) // not subfilter
					&& string.IsNullOrEmpty(fromValue) && string.IsNullOrEmpty(toValue)) // done because when we allow only the range lookup table, when a filter is set as blank and is being inserted by the subentity.
				{
					// A local copy is captured so the queued check refers to this row.
					var lineRowCopy = lineRow;
					// Validate if at least one filter select is configured during integrity check.
					Context.AddIntegrityConstraintTest(() => ValidateFilterLineSelection(lineRowCopy));
				}
				else if (!(subfilterKey is int))
				{
					// A line with a subfilter is never flagged here.
					if (rangeTypeKey != DBNull.Value
					|| string.IsNullOrEmpty(fromValue))
					{
						if (rangeTypeKey != DBNull.Value
						|| string.IsNullOrEmpty(toValue)
						|| FilterMethodHelper.NeedsFromValue(toValue)) // checks whether the selected method has from value or not, so that user needs to enter both or ignore both. else crashes while running variables.
						{
							lineRow.RowError = ServerStrings.FilterModule_ImproperFilterSetup(Context.DataService.LanguageProvider.Language);
						}
					}
				}

				if (lineRow.HasErrors)
				{
					success = false;
				}
			}
			return success;
		}
	}
}
