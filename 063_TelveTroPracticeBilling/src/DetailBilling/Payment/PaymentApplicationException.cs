/*
 * Exception for payment application errors, with the three usual constructors: none, a message, or
 * a message plus an inner exception.
 */
using System;

namespace TelveTro.Practice.Billing.DetailBilling.Payment {
   public class PaymentApplicationException : Exception {
      public PaymentApplicationException() {
      }

      public PaymentApplicationException(string message)
         : base(message) {
      }

      public PaymentApplicationException(string message, Exception innerException)
         : base(message, innerException) {
      }
   }
}
