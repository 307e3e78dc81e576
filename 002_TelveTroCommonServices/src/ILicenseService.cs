/*
 * Contract for per-firm license handling: a settable firm id and name, license data, and creating,
 * checking and deleting licenses by product code string.
 */
using System.Collections.Generic;
using TelveTro.Common.License;

namespace TelveTro.Common.Services
{
   public interface ILicenseService
   {
      int FirmId { get; set; }
      string FirmName { get; set; }
      int[] GetFirmIds();
      CommonLicenseData GetLicense();
      void CreateTrialLicense(string productCode);
      bool DoesLicenseExist(string productCode);
      void Delete(string productCode);
      IEnumerable<ProductInformation> SupportedProducts { get; }
      ProductInformation GetProductInformation(string productCode);
   }
}
