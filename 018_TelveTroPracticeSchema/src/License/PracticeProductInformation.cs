/*
 * Translates product codes between unbranded forms and brand-specific forms chosen by
 * BrandManager.BrandId, and builds a product list from them. The ProductInformation property runs
 * each of the five unbranded codes through CreateProductInfo. CreateProductInfo brands the code
 * with GetProductCodeWithBrand, looks up a display name with the unbranded code, and takes a key
 * from GetLicenseKey using the branded code. GetProductCodeWithoutBrand reverses the branding, so
 * GetProductName can find names for codes of any brand. Nothing is cached, so results follow the
 * brand and UI culture current at each call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.License;

namespace TelveTro.PracticeSchema.License
{
	public static class PracticeProductInformation
	{
		/// <summary>
		/// These unbranded codes serve three roles: they are the fallback when no brand matches,
		/// the keys for names looked up through BrandManager.GetString, and the inputs from which
		/// the branded codes are derived.
		/// </summary>
		private const string PracticeProductCodeWithoutBrand = "PRCS";
		private const string ProjectManagementProductCodeWithoutBrand = "PRPM";
		private const string ClientManagementProductCodeWithoutBrand = "PRCM";
		private const string StaffManagementProductCodeWithoutBrand = "PRSM";
		private const string DraleRenProductCodeWithoutBrand = "DraleRen";

		public const string PracticeDatabasePrefix = "CSP";
		public const string PracticeDisconnectedDatabasePrefix = "CSPD";

		/// <summary>
		/// Each code property is recomputed on every read, so it follows BrandManager.BrandId at
		/// that moment. For example, PracticeProductCode is "DTPRACS" under brand "DT", "UKDPRACS"
		/// under "DPM" and "PRCS" under any other brand.
		/// </summary>
		public static string PracticeProductCode
		{
			get { return PracticeProductInformation.GetProductCodeWithBrand(PracticeProductInformation.PracticeProductCodeWithoutBrand); }
		}

		public static string ProjectManagementProductCode
		{
			get { return PracticeProductInformation.GetProductCodeWithBrand(PracticeProductInformation.ProjectManagementProductCodeWithoutBrand); }
		}

		public static string ClientManagementProductCode
		{
			get { return PracticeProductInformation.GetProductCodeWithBrand(PracticeProductInformation.ClientManagementProductCodeWithoutBrand); }
		}

		public static string StaffManagementProductCode
		{
			get { return PracticeProductInformation.GetProductCodeWithBrand(PracticeProductInformation.StaffManagementProductCodeWithoutBrand); }
		}

		/// <summary>
		/// Unlike the other four codes, this one does not depend on the brand: it is always
		/// "ONPRC".
		/// </summary>
		public static string DraleRenProductCode
		{
			get { return PracticeProductInformation.GetProductCodeWithBrand(PracticeProductInformation.DraleRenProductCodeWithoutBrand); }
		}

		/// <summary>
		/// A new read-only list of five entries is built on every read, in the order practice,
		/// project, client, staff, DraleRen. Brand and UI culture are therefore taken at call time,
		/// and callers cannot add or remove entries.
		/// </summary>
		public static IList<ProductInformation> ProductInformation
		{
			get
			{
				return new ReadOnlyCollection<ProductInformation>(new[]
				                                                  	{
				                                                  		PracticeProductInformation.CreateProductInfo(PracticeProductInformation.PracticeProductCodeWithoutBrand),
				                                                  		PracticeProductInformation.CreateProductInfo(PracticeProductInformation.ProjectManagementProductCodeWithoutBrand),
				                                                  		PracticeProductInformation.CreateProductInfo(PracticeProductInformation.ClientManagementProductCodeWithoutBrand),
				                                                  		PracticeProductInformation.CreateProductInfo(PracticeProductInformation.StaffManagementProductCodeWithoutBrand),
				                                                  		PracticeProductInformation.CreateProductInfo(PracticeProductInformation.DraleRenProductCodeWithoutBrand)
				                                                  	});
			}
		}

		/// <summary>
		/// Any brand variant of a product maps to its unbranded code, so "DTPRASM", "UKDPRASM" and
		/// "PRSM" all give "PRSM". Every code not listed, including "DTPRACS", "UKDPRACS" and null,
		/// falls through to "PRCS".
		/// </summary>
		public static string GetProductCodeWithoutBrand(string productCode)
		{
			switch (productCode)
			{
				case "DTPRAPM":
				case "UKDPRAPM":
				case PracticeProductInformation.ProjectManagementProductCodeWithoutBrand:
					{
						return PracticeProductInformation.ProjectManagementProductCodeWithoutBrand;
					}
				case "DTPRACM":
				case "UKDPRACM":
				case PracticeProductInformation.ClientManagementProductCodeWithoutBrand:
					{
						return PracticeProductInformation.ClientManagementProductCodeWithoutBrand;
					}
				case "DTPRASM":
				case "UKDPRASM":
				case PracticeProductInformation.StaffManagementProductCodeWithoutBrand:
					{
						return PracticeProductInformation.StaffManagementProductCodeWithoutBrand;
					}
				// Only the branded Solbenor code is mapped here; the unbranded Solbenor code falls
				// through to the practice code.
				case "ONPRC":
					{
						return PracticeProductInformation.DraleRenProductCodeWithoutBrand;
					}
			}

			return PracticeProductInformation.PracticeProductCodeWithoutBrand;
		}

		/// <summary>
		/// Accepts branded or unbranded input, so it also converts one brand's code to another's:
		/// "UKDPRACM" under brand "DT" gives "DTPRACM". Codes not listed, including "PRCS" and the
		/// branded practice codes, reach the brand switch at the end.
		/// </summary>
		public static string GetProductCodeWithBrand(string productCode)
		{
			switch (productCode)
			{
				case "DTPRAPM":
				case "UKDPRAPM":
				case PracticeProductInformation.ProjectManagementProductCodeWithoutBrand:
					{
						switch (BrandManager.BrandId)
						{
							case "DT":
								{
									return "DTPRAPM";
								}
							case "DPM":
								{
									return "UKDPRAPM";
								}
						}
						return PracticeProductInformation.ProjectManagementProductCodeWithoutBrand;
					}
				case "DTPRACM":
				case "UKDPRACM":
				case PracticeProductInformation.ClientManagementProductCodeWithoutBrand:
					{
						switch (BrandManager.BrandId)
						{
							case "DT":
								{
									return "DTPRACM";
								}
							case "DPM":
								{
									return "UKDPRACM";
								}
						}
						return PracticeProductInformation.ClientManagementProductCodeWithoutBrand;
					}
				case "DTPRASM":
				case "UKDPRASM":
				case PracticeProductInformation.StaffManagementProductCodeWithoutBrand:
					{
						switch (BrandManager.BrandId)
						{
							case "DT":
								{
									return "DTPRASM";
								}
							case "DPM":
								{
									return "UKDPRASM";
								}
						}
						return PracticeProductInformation.StaffManagementProductCodeWithoutBrand;
					}
				// The Solbenor code gets the same branded code for every brand.
				case PracticeProductInformation.DraleRenProductCodeWithoutBrand:
					{
						return "ONPRC";
					}
			}
			
			switch (BrandManager.BrandId)
			{
				case "DT":
					{
						return "DTPRACS";
					}
				case "DPM":
					{
						return "UKDPRACS";
					}
			}
			return PracticeProductInformation.PracticeProductCodeWithoutBrand;
		}

		/// <summary>
		/// Strips the brand first, so all brand variants of a product share one name entry keyed by
		/// the unbranded code.
		/// </summary>
		public static string GetProductName(string brandedProductCode, CultureInfo currentUICulture)
		{
			return BrandManager.GetString(PracticeProductInformation.GetProductCodeWithoutBrand(brandedProductCode), currentUICulture);
		}

		/// <summary>
		/// The code stored in the entry and used for the key lookup is the branded one, while the
		/// name is looked up with the unbranded code. The fourth argument is true only for the
		/// practice code.
		/// </summary>
		private static ProductInformation CreateProductInfo(string productCode)
		{
			var code = PracticeProductInformation.GetProductCodeWithBrand(productCode);
			return new ProductInformation(code, BrandManager.GetString(productCode, BrandManager.GetSupportedLanguage(CultureInfo.CurrentUICulture.Name, CultureInfo.CurrentUICulture.Name)), PracticeProductInformation.GetLicenseKey(code), productCode == PracticeProductInformation.PracticeProductCodeWithoutBrand, null);
		}

		/// <summary>
		/// Returns a new array on each call, so a caller that changes it does not affect later
		/// results. Codes not listed, such as the unbranded "DraleRen", yield an empty array rather
		/// than null.
		/// </summary>
		private static sbyte[] GetLicenseKey(string productCode)
		{
			switch (productCode)
			{
				case "DTPRAPM":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "DTPRACM":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "DTPRASM":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "DTPRACS":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "UKDPRAPM":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "UKDPRACM":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "UKDPRASM":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "UKDPRACS":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case PracticeProductInformation.ProjectManagementProductCodeWithoutBrand:
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case PracticeProductInformation.ClientManagementProductCodeWithoutBrand:
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case PracticeProductInformation.StaffManagementProductCodeWithoutBrand:
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case "ONPRC":
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
				case PracticeProductInformation.PracticeProductCodeWithoutBrand:
					{
						return new sbyte[] { 0, 0, 0, 0, 0, 0, 0 };
					}
			}
			return new sbyte[0];
		}
	}
}
