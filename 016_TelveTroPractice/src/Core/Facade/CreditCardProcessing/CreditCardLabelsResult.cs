/*
 * Adapts a labels web service result to ILabelResult for stored cards. Labels converts each entry
 * through CreateLabel, which parses the expiry strings, maps the card type code and builds the
 * display text. It then appends a SwipeLabel, so the list holds at least one item even when no
 * cards are stored.
 */
namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using TelveTro.Common;
    using TelveTro.Common.Log;
    using TelveTro.Common.WebService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    //NOTE: The reason this is an interface is that the credit card and bank account labels results are really close to the same except different web service code gen objects
    //      The interface was created to reduce duplicated code
    internal class CreditCardLabelsResult : ILabelResult
    {
        private readonly labels _labels;

        public CreditCardLabelsResult(labels labels)
        {
            _labels = labels;
        }

        public int ReturnCode
        {
            get { return _labels.returnCode; }
        }

        public string ReturnDescription
        {
        get { return _labels.returnDescription; }
        }

        public IEnumerable<Label> Labels
        {
            get
            {
                var labels = new List<Label>();
                
                if (_labels.label != null)
                {
                    foreach (label label in _labels.label)
                    {
                        labels.Add(CreateLabel(label));
                    }
                }

                // SwipeLabel must be added last, so it appears at the bottom, after the cards.
                labels.Add(new SwipeLabel());
            
                return labels;
            }
        }

        private static Label CreateLabel(label label)
        {
            CreditCardType cardType = CreditCardType.Unknown;
            // An unparsable month is logged and later replaced by 1, while the raw string is still
            // used in the description.
            int? month = Formatter.ParseInteger(label.expirationMonth, CultureInfo.InvariantCulture);
            if (!month.HasValue)
            {
                Logger.Error("CreditCardLabelsResult.CreateLabel failed to parse label.expirationMonth. Default is set to 1. Actual value: " + label.expirationMonth);
            }
            // The year gets the same handling, with 99 as its fallback.
            int? year = Formatter.ParseInteger(label.expirationYear, CultureInfo.InvariantCulture);
            if (!year.HasValue)
            {
                Logger.Error("CreditCardLabelsResult.CreateLabel failed to parse label.expirationYear. Default is set to 99. Actual value: " + label.expirationYear);
            }

            // Matching is case-insensitive, so "visa" and "Visa" both give Visa; any other code
            // leaves the type as Unknown.
            switch (label.cardType.ToUpperInvariant())
            {
                case "MC":
                    cardType = CreditCardType.MasterCard;
                    break;
                case "VISA":
                    cardType = CreditCardType.Visa;
                    break;
                case "AMEX":
                    cardType = CreditCardType.AmericanExpress;
                    break;
                case "DISCOVER":
                    cardType = CreditCardType.Discover;
                    break;
                default:
                    break;
            }

            int id = label.id;
            // The description uses the raw expiry strings: autoLabel 1234, month 07 and year 25
            // give 1234...07\25, with a single backslash because the literal escapes it.
            string description = StringFormatter.Format("{0}...{1}\\{2}", label.autoLabel, label.expirationMonth, label.expirationYear);
            // A missing cardholder name falls back to a resource string, so the label never
            // carries a null name.
            string cardHolderName = label.cardHolder.name ?? FacadeStrings.CreditCard_CardHolderName_EmptyValue;

            // Fallbacks apply only to the numeric fields: a month of "xx" becomes 1 here but stays
            // "xx" in the description.
            return new CreditCardLabel(id, description, cardHolderName, month ?? 01, year ?? 99, cardType);
        }
    }
}
