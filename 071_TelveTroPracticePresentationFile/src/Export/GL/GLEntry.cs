/*
 * Holds one general-ledger line. Its export type is fixed when the entry is built, the account
 * starts as an empty string, and the debit and credit amounts are separate nullable values that
 * stay null until set.
 */
namespace TelveTro.Practice.Presentation.File.Export.GL
{
    using TelveTro.PracticeSchema.Enumerations;

    public class GLEntry
    {
        private readonly GLEntryExportType _type;
        private string _account = string.Empty;
        private decimal? _debitAmount;
        private decimal? _creditAmount;

        /// <summary>
        /// The parameterless constructor is open only to subclasses, and it leaves the type at the
        /// enum's default value.
        /// </summary>
        protected GLEntry()
        {
        }

        public GLEntry(GLEntryExportType type)
        {
            _type = type;
        }

        public GLEntryExportType Type
        {
            get { return _type; }
        }

        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public decimal? DebitAmount
        {
            get { return _debitAmount; }
            set { _debitAmount = value; }
        }

        public decimal? CreditAmount
        {
            get { return _creditAmount; }
            set { _creditAmount = value; }
        }
    }
}
