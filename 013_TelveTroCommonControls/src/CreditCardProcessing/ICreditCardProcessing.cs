/*
 * Lets implementers expose one read-write Boolean flag named ToggleSubmitButtons.
 */
using System;

namespace TelveTro.Common.Controls.CreditCardProcessing {
   public interface ICreditCardProcessing {
      Boolean ToggleSubmitButtons { get; set; }
   }
}
