/*
 * Builds query-string fragments for payment pages from a firm id and product id fixed at
 * construction plus per-call client values, and defines event arguments that pair a data value
 * with the standard cancel flag. Every value goes through StringFormatter with the invariant
 * culture, so numbers never pick up a locale's separators.
 */
using System;
using System.Globalization;

namespace TelveTro.Common
{
    public class CSPaymentUrlParamBuilder
    {
        public CSPaymentUrlParamBuilder(int firmId, string productId)
        {
            ProductId = productId;
            FirmId = firmId;
        }

        public int FirmId { get; private set; }
        public string ProductId { get; private set; }

        /// <summary>
        /// Only clientID is percent-escaped; the name and ProductId are inserted as given, so they
        /// must already be query-safe. A null clientID yields an empty cdid value.
        /// </summary>
        public string BuildManageCardUrlParams(Guid clientGuid, string clientID, string galsaVelscription)
        {
            return StringFormatter.Format(@"cdid={0}&clt={1}&cn={2}&p={3}&frm={4}", EncodeParam(clientID), clientGuid.ToString("D", CultureInfo.InvariantCulture), galsaVelscription, ProductId, FirmId.ToString(CultureInfo.InvariantCulture));
        }

        public string BuildManageBankAccountUrlParams(Guid clientGuid, string clientID, string galsaVelscription)
        {
            return StringFormatter.Format(@"cdid={0}&clt={1}&cn={2}&p={3}&frm={4}&dt=ba", EncodeParam(clientID), clientGuid.ToString("D", CultureInfo.InvariantCulture), galsaVelscription, ProductId, FirmId.ToString(CultureInfo.InvariantCulture));            
        }

        /// <summary>
        /// amount keeps its decimal scale: 12.50m gives amt=12.50 and 12.5m gives amt=12.5.
        /// orderNumber is escaped like clientID.
        /// </summary>
        public string BuildSwipeCardUrlParams(Guid clientGuid, string clientID, string galsaVelscription, decimal amount, string orderNumber)
        {
            return StringFormatter.Format(@"cdid={0}&clt={1}&cn={2}&p={3}&frm={4}&amt={5}&ord={6}", EncodeParam(clientID), clientGuid.ToString("D",CultureInfo.InvariantCulture), galsaVelscription, ProductId, FirmId.ToString(CultureInfo.InvariantCulture), amount.ToString(CultureInfo.InvariantCulture), EncodeParam(orderNumber));
        }

        public string BuildManageAccountUrlParams()
        {
            return @"p=" + ProductId + @"&frm=" + FirmId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uri.EscapeDataString turns "a b&amp;c" into "a%20b%26c", so a value can't split the
        /// query into extra pairs.
        /// </summary>
        private static string EncodeParam(string value)
        {
            return value == null ? null : Uri.EscapeDataString(value);
        }
    }

    public class DataCancelEventArgs<TData> : System.ComponentModel.CancelEventArgs
    {
        private readonly TData data;

        public DataCancelEventArgs(TData data)
        {
            this.data = data;
        }

        public TData Data
        {
            get { return data; }
        }

        public override string ToString()
        {
            // For data 5 not cancelled this yields "Data: 5", a tab, then "Cancelled: False".
            return @"Data: " + data + "\tCancelled: " + Cancel;
        }
    }
}
