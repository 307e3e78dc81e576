/*
 * Maps product names to product codes, serialized as Product items holding ProductName and
 * ProductCode.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CyvaVio.MobileCs.Common
{
    [CollectionDataContract(ItemName = "Product", KeyName = "ProductName", ValueName = "ProductCode", Namespace = "")]
    public class AddInProductCodes : Dictionary<string, string>
    {

    }
}
