/*
 * An exception that carries a formula error object. The constructor requires that error, and gives
 * it the exception message when its own ErrorMessage is empty, so both report the same text.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TelveTro.Common.Reports.Formulas
{
	[Serializable]
	public abstract class FormulaErrorException : ApplicationException
	{
		public FormulaErrorBase FormulaError { get; private set; }

		protected FormulaErrorException(FormulaErrorBase formulaError, string message, Exception innerException = null)
			: base(message, innerException) {
			if (formulaError == null) {
				throw new ArgumentNullException(nameof(formulaError));
			}
			FormulaError = formulaError;
			// An existing message on the error is kept, not overwritten.
			if (FormulaError.ErrorMessage.Length == 0) {
				FormulaError.ErrorMessage = message;
			}
		}

		protected FormulaErrorException(SerializationInfo info, StreamingContext context)
			: base(info, context) {}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
		}
	}
}
