/*
 * Wraps an exception raised while calling Outlook and copies the type name, message and COM error
 * code of its innermost inner exception into read-only properties. It can also record the cause in
 * a static slot shared by all instances; the one-argument constructor sets disableOutlook, which
 * records it.
 */
using System;
using System.Runtime.InteropServices;
using TelveTro.Common.Log;
using JetBrains.Annotations;


namespace TelveTro.Common.Office.Outlook
{
	[Serializable]
	public class OutlookComWrapperException : Exception
	{
		#region member variables
		private readonly int _errorCode;
		private readonly string _exceptionFullName;
		private readonly string _outlookMessage;
		private readonly bool _outlookDisabled;
		/// <summary>
		/// Static, so it holds the cause from the most recent instance built with disableOutlook
		/// set; LastExceptionThrown reads it.
		/// </summary>
		private static Exception _lastFatalException;
		private readonly bool _operationCancelled;
		#endregion

		#region ctors
		public OutlookComWrapperException([CanBeNull] Exception innerException)
			: this(innerException, true)
		{	}

		public OutlookComWrapperException([CanBeNull] Exception innerException, bool disableOutlook, bool operationCancelled)
			: base(string.Empty, innerException)
		{
			_operationCancelled = operationCancelled;
			_outlookDisabled = disableOutlook;

			if (disableOutlook && innerException != null)
			{
				_lastFatalException = innerException;
			}

			// Each pass overwrites the fields, so they end up describing the innermost exception.
			// ErrorCode stays 0 unless that innermost exception is a COMException, even if an
			// outer one was.
			while (innerException != null)
			{
				_exceptionFullName = innerException.GetType().FullName;
				_outlookMessage = innerException.Message;
				_errorCode = 0;

				COMException comException = innerException as COMException;
				if (comException != null)
				{
					_errorCode = comException.ErrorCode;
				}

				innerException = innerException.InnerException;
			}
		}

		public OutlookComWrapperException([CanBeNull] Exception innerException, bool disableOutlook)
			: this(innerException, disableOutlook, false)
		{ }
		#endregion

		#region properties
		public static Exception LastExceptionThrown => _lastFatalException;
        public bool OutlookIsDisabled => _outlookDisabled;
        public int ErrorCode => _errorCode;
        public string FullName => _exceptionFullName;
        public string OutlookMessage => _outlookMessage;
        public bool OperationCancelled => _operationCancelled;
        #endregion
    };
}
