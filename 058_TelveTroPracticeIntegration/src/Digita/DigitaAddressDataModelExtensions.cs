using System.Linq;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// Class containing extensions to the <see cref="DigitaAddressDataModel"/> class.
    /// </summary>
    public static class DigitaAddressDataModelExtensions
    {
        /// <summary>
        /// Copies data from the <paramref name="model"/> to the local <paramref name="businessObject"/>.
        /// </summary>
        /// <param name="model">The <see cref="DigitaAddressDataModel"/> to copy from.</param>
        /// <param name="businessObject">The <see cref="AddressBO"/> to copy to.</param>
        public static void CopyToLocalData(this DigitaAddressDataModel model, AddressBO businessObject)
        {
            // Only the first three lines are mapped, so a fourth line and any after it are
            // dropped. For example, four lines put line 4 nowhere.
            businessObject.Address1 = model.AddressLines.FirstOrDefault();
            // When the model has fewer lines, the missing local lines are set to null, which
            // clears any earlier value.
            businessObject.Address2 = model.AddressLines.Count() > 1 ? model.AddressLines[1] : null ;
            businessObject.Address3 = model.AddressLines.Count() > 2 ? model.AddressLines[2] : null ;
            businessObject.City = model.Town;
            businessObject.County = model.County;
            businessObject.Country = model.Country;
            businessObject.PostalCode = model.Postcode;
        }

        /// <summary>
        /// Checks if the Digita model matches that which is found in practice
        /// </summary>
        /// <param name="model">The <see cref="DigitaAddressDataModel"/> to check</param>
        /// <param name="businessObject">The <see cref="AddressBO"/> to check</param>
        /// <returns></returns>
        public static bool IsMatch(this DigitaAddressDataModel model, AddressBO businessObject)
        {
            // Check whether postcode matches
            if (!AddressElementsMatch(businessObject.PostalCode, model.Postcode))
                return false;

            // Check whether country matches
            if (!AddressElementsMatch(businessObject.Country, model.Country))
                return false;

            // Check whether county matches
            if (!AddressElementsMatch(businessObject.County, model.County))
                return false;

            // Check whether city matches
            if (!AddressElementsMatch(businessObject.City, model.Town))
                return false;


            // Check whether address line 1 matches
            if (!AddressElementsMatch(businessObject.Address1, model.AddressLines.FirstOrDefault()))
                return false;

            // Check whether address line 2 matches
            var address2 = model.AddressLines.Count() > 1 ? model.AddressLines[1] : null; 
            // Argument order does not matter, because the match test is symmetric.
            if (!AddressElementsMatch(address2, businessObject.Address2))
                return false;

            // Check whether address line 3 matches
            var address3 = model.AddressLines.Count() > 2 ? model.AddressLines[2]: null;
            if (!AddressElementsMatch(address3, businessObject.Address3))
                return false;


            // All seven fields are compared, so a difference in any one of them means the address
            // is treated as not matching.
            return true;
        }

        private static bool AddressElementsMatch(string element1, string element2)
        {
            // Null, empty and whitespace all count as equal to one another. Other values must
            // match exactly, case included, so "AB1" does not match "ab1" and "x " does not match
            // "x".
            return (element1 == element2 || (string.IsNullOrWhiteSpace(element1) && string.IsNullOrWhiteSpace(element2)));
        }
    }
}
