/*
 * Declares a serializable exception type whose constructors only forward message, inner exception
 * or serialization data to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace TelveTro.Practice.Billing.DetailBilling
{
	[Serializable]
	public class ProgressAdjustmentAmountOutOfRangeException : Exception
	{
		public ProgressAdjustmentAmountOutOfRangeException() { }
		public ProgressAdjustmentAmountOutOfRangeException(string message) : base(message) { }
		/// <summary>
		/// Used by binary deserialization to rebuild the exception from stored data.
		/// </summary>
		protected ProgressAdjustmentAmountOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public ProgressAdjustmentAmountOutOfRangeException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
