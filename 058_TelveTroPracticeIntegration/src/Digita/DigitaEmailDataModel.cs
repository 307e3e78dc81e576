namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// A data model representing a Digita Contacts email.
    /// </summary>
    public class DigitaEmailDataModel : DigitaContactDataModel
    {
        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        public string Address { get; set; }

        /// <inheritdoc />
        public DigitaEmailDataModel() { }

        protected void CopyTo(DigitaEmailDataModel model)
        {
            // The base fields are copied first, and DateModified is not part of the base copy.
            base.CopyTo(model);
            model.Address = Address;
        }

        /// <summary>
        /// Creates a copy of this data model.
        /// </summary>
        /// <returns>A copy of this data model</returns>
        public DigitaEmailDataModel Copy()
        {
            // This returns a new object, but any fields the base copy skips, such as DateModified,
            // keep their default value.
            var model = new DigitaEmailDataModel();
            CopyTo(model);
            return model;
        }
    }
}
