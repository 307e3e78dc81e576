/*
 * Holds the validation helpers for importing Digita data. Each helper checks one value and records
 * any problem against the source entity in the import exception log. Only CheckLength can change
 * the value it returns; the other helpers only log.
 */
using Digita.Integration.Client.ImportLog;
using Digita.Integration.Common.Xps.DomainModel;
using System;
using TelveTro.Common;
using TelveTro.Practice.Integration;

namespace TelveTro.Practice.Integration.Digita
{
	internal static class ImportExceptionHelpers
	{
		internal static string CheckLength(
			this string value,
			string sourceField,
			int maxLength,
			bool truncate,
			IDomainEntity domainEntity,
			IImportExceptionLog exceptionLog)
		{
			// A value at or under the limit is returned without logging anything.
			if (value.Length <= maxLength)
			{
				return value;
			}

			// Example with maxLength 40 and a 45-character value: with truncate, an information
			// entry is logged and the first 40 characters are returned; without it, a warning is
			// logged and an empty string is returned.
			if (truncate)
			{
				exceptionLog.AddException(Problem.DataTooLong,
										Severity.Information,
										domainEntity,
										sourceField,
										string.Format(Formatter.CurrentCulture, IntegrationStrings.IntegrationImportException_TooLongTruncated, maxLength));
				return value.Substring(0, maxLength);
			}

			exceptionLog.AddException(Problem.DataTooLong,
									Severity.Warning,
									domainEntity,
									sourceField,
									string.Format(Formatter.CurrentCulture, IntegrationStrings.IntegrationImportException_TooLongIgnored, maxLength));
			return string.Empty;
		}

		internal static DateTime? CheckValue(
			this DateTime? value,
			string sourceField,
			IDomainEntity domainEntity,
			IImportExceptionLog exceptionLog)
		{
			// A missing date is only logged; null is still returned to the caller.
			if (!value.HasValue)
			{
				exceptionLog.AddException(Problem.DefaultValueUsed,
										Severity.Information,
										domainEntity,
										sourceField,
										IntegrationStrings.IntegrationImportException_DefaultDateValue);
			}

			return value;
		}

		internal static void CheckIsInactiveIfEndDateExists(
			DateTime? endDateValue,
			string endDateFieldName,
			bool? isActive,
			IDomainEntity domainEntity,
			IImportExceptionLog exceptionLog)
		{
			// DateTime.MaxValue counts as no end date. The warning is logged only when a real end
			// date meets isActive equal to true; a null or false isActive never triggers it.
			bool hasEndDate = endDateValue.HasValue && endDateValue.Value != DateTime.MaxValue;
			if (hasEndDate && isActive.HasValue && isActive.Value)
			{
				exceptionLog.AddException(Problem.InconsistentData,
										Severity.Warning,
										domainEntity,
										endDateFieldName,
										IntegrationStrings.IntegrationImportException_ActiveClientHasEndDate);
			}
		}

		internal static string CheckNotNullOrEmpty(
			this string value,
			string sourceField,
			IDomainEntity domainEntity,
			IImportExceptionLog exceptionLog)
		{
			// A whitespace-only string also counts as missing, but the value is returned
			// unchanged.
			if (string.IsNullOrWhiteSpace(value))
			{
				exceptionLog.AddException(Problem.MissingMandatoryData,
										Severity.Warning,
										domainEntity,
										sourceField,
										IntegrationStrings.IntegrationImportException_MissingMandatoryValue);
			}

			return value;
		}
	}
}
