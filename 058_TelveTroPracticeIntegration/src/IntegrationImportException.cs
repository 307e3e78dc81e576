/*
 * Exception type that the import service catches to log an import failure and archive the affected
 * files as invalid.
 */
using System;

namespace TelveTro.Practice.Integration
{
	public class IntegrationImportException : ApplicationException
	{
		public IntegrationImportException()
		{
		}

		public IntegrationImportException(string message) : base(message)
		{
		}

		public IntegrationImportException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
