/*
 * Describes one licensed product and finds products by code. The constructor checks its arguments
 * and stores the code upper-cased with the invariant culture. CreateDictionary keys on that stored
 * upper-case form, while FindProduct compares codes ignoring case, so either works with a code
 * given in any case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TelveTro.Common.License
{
    public class ProductInformation
    {
        private readonly string _productCode;
        private readonly string _productName;
        private readonly sbyte[] _licenseKey;
        private readonly bool _isPrimaryProduct;
        private readonly IEnumerable<string> _parentProducts;

        [CLSCompliant(false)]
        public ProductInformation(string productCode, string productName, sbyte[] licenseKey, bool isPrimaryProduct,
            IEnumerable<string> parentProducts)
        {
            // An empty code is rejected too, though reported as ArgumentNullException; an empty
            // product name passes, since only null is checked.
            if (string.IsNullOrEmpty(productCode))
            {
                throw new ArgumentNullException(nameof(productCode));
            }

            if (productName == null)
            {
                throw new ArgumentNullException(nameof(productName));
            }

            if (licenseKey == null)
            {
                throw new ArgumentNullException(nameof(licenseKey));
            }

            _isPrimaryProduct = isPrimaryProduct;
            // Invariant upper-casing gives the same code on any machine culture, e.g. "abc1" is
            // stored as "ABC1".
            _productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            _productName = productName;
            // The caller's array reference is kept as passed, so later changes to it show through
            // LicenseKey.
            _licenseKey = licenseKey;

            // A null parent list becomes an empty list, so ParentProducts is never null.
            _parentProducts = parentProducts == null ? new List<string>() : parentProducts;
        }

        public string ProductCode => _productCode;

        public string ProductName => _productName;

        [CLSCompliant(false)]
        public sbyte[] LicenseKey => _licenseKey;

        public bool IsPrimaryProduct => _isPrimaryProduct;

        public IEnumerable<string> ParentProducts => _parentProducts;

        public static Dictionary<string, ProductInformation> CreateDictionary(IEnumerable<ProductInformation> products)
        {
            var dictionary = new Dictionary<string, ProductInformation>();

            foreach (var product in products)
            {
                // Add throws ArgumentException on a repeated code; since codes are upper-cased,
                // products built with "abc" and "ABC" collide.
                dictionary.Add(product.ProductCode, product);
            }

            return dictionary;
        }

        public static ProductInformation FindProduct(string productCode, IEnumerable<ProductInformation> products)
        {
            ProductInformation retVal = null;

            foreach (var product in products)
            {
                // The first match wins; if no product matches, null is returned.
                if (string.Compare(product.ProductCode, productCode, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    retVal = product;

                    break;
                }
            }

            return retVal;
        }
    }
}
