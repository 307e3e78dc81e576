/*
 * Holds the identity and type flags shared by the Digita email, phone and address models; each
 * subclass's CopyTo calls this CopyTo first, then copies its own fields.
 */
using System;

namespace TelveTro.Practice.Integration.Digita
{
    public abstract class DigitaContactDataModel
    {
        public string ContactId { get; set; }
        public DateTime DateModified { get; set; }
        public bool IsHome { get; set; }
        public bool IsBusiness { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsBilling { get; set; }

        /// <inheritdoc />
        protected DigitaContactDataModel() { }

        /// <summary>
        /// Copies ContactId and the four Is flags onto model; DateModified is not among the values
        /// copied.
        /// </summary>
        protected void CopyTo(DigitaContactDataModel model)
        {
            model.ContactId = ContactId;
            model.IsHome = IsHome;
            model.IsBusiness = IsBusiness;
            model.IsPrimary = IsPrimary;
            model.IsBilling = IsBilling;
        }
    }
}
