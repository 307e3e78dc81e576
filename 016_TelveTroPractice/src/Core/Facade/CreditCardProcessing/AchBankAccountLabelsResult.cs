/*
 * Adapts a bankLabels web service result to ILabelResult. The return code and description pass
 * straight through, and each bankLabel becomes an AchBankAccountLabel built from its labelId and
 * autoLabel.
 */
namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System.Collections.Generic;
    using TelveTro.Common.WebService;
    using TelveTro.PracticeSchema;

    internal class AchBankAccountLabelsResult : ILabelResult
    {
        private readonly bankLabels _bankLabels;

        public AchBankAccountLabelsResult(bankLabels bankLabels)
        {
            _bankLabels = bankLabels;
        }

        public int ReturnCode
        {
            get { return _bankLabels.returnCode; }
        }

        public string ReturnDescription
        {
            get { return _bankLabels.returnDescription; }
        }

        public IEnumerable<Label> Labels
        {
            get
            {
                // A fresh list is built on every read, and a null label array yields an empty list
                // rather than null.
                var labels = new List<Label>();

                if (_bankLabels.label != null)
                {
                    foreach (bankLabel label in _bankLabels.label)
                        labels.Add(new AchBankAccountLabel(label.labelId, label.autoLabel));
                }

                return labels;
            }
        }
    }
}
