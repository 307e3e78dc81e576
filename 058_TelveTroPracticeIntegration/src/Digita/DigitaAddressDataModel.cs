using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// A data model representing a Digita Contacts address.
    /// </summary>
    public class DigitaAddressDataModel : DigitaContactDataModel
    {
        /// <summary>
        /// The setter is private, so the collection can be swapped only through CopyTo.
        /// </summary>
        public Collection<string> AddressLines { get; private set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        public string Display { get; set; }

        /// <inheritdoc />
        public DigitaAddressDataModel()
        {
            // AddressLines starts empty and is never null, so callers can read its count without a
            // null check.
            AddressLines = new Collection<string>();
        }

        protected void CopyTo(DigitaAddressDataModel model)
        {
            base.CopyTo(model);
            // The lines are duplicated into a new collection, so adding a line to a copy does not
            // change the original.
            model.AddressLines = new Collection<string>(new List<string>(AddressLines));
            model.Town = Town;
            model.County = County;
            model.Postcode = Postcode;
            model.Country = Country;
            model.Display = Display;
        }

        /// <summary>
        /// Creates a copy of this data model.
        /// </summary>
        /// <returns>A copy of this data model</returns>
        public DigitaAddressDataModel Copy()
        {
            var model = new DigitaAddressDataModel();
            CopyTo(model);
            return model;
        }

        /// <summary>
        /// Returns the display text when set, otherwise the default string representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // When Display is blank this falls back to Object.ToString, which gives the type name.
            if (!string.IsNullOrWhiteSpace(Display))
                return Display;
            return base.ToString();
        }
    }
}
