namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// A data model representing a Digita Contacts phone number.
    /// </summary>
    public class DigitaPhoneDataModel : DigitaContactDataModel
    {
        public string Number { get; set; }
        public string Extension { get; set; }
        public string CountryCode { get; set; }
        public bool IsMobile { get; set; }
        public bool IsFax { get; set; }

        /// <inheritdoc />
        public DigitaPhoneDataModel() { }

        /// <summary>
        /// This hides the base CopyTo rather than overriding it, so a call through a base reference
        /// copies only the shared fields.
        /// </summary>
        protected void CopyTo(DigitaPhoneDataModel model)
        {
            base.CopyTo(model);
            model.Number = Number;
            model.Extension = Extension;
            model.CountryCode = CountryCode;
            model.IsMobile = IsMobile;
            model.IsFax = IsFax;
        }

        /// <summary>
        /// Creates a copy of this data model.
        /// </summary>
        /// <returns>A copy of this data model</returns>
        public DigitaPhoneDataModel Copy()
        {
            // The copy gets new string and bool values, so later changes to this model do not
            // change it.
            var model = new DigitaPhoneDataModel();
            CopyTo(model);
            return model;
        }
    }
}
