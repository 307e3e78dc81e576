namespace TelveTro.Practice.Presentation.AssessServiceCharges
{
    /// <summary>
    /// Link info for the Assess Service Charges Screen.
    /// </summary>
    public class AssessServiceChargesLinkInfo
    {
        #region Public Members

        /// <summary>
        /// Gets or sets the through date.
        /// </summary>
        /// <value>The through date.</value>
        public object ThroughDate
        {
            get { return _throughDate; }
            set
            {
                // The comparison is by reference on object, so two boxed equal dates still count
                // as different and are assigned.
                if ( value != _throughDate )
                {
                    _throughDate = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ledger entry key.
        /// </summary>
        /// <value>The ledger entry key.</value>
        public int LedgerEntryKey
        {
            get { return _ledgerEntryKey; }
            set
            {
                // The default of -1 marks that no ledger entry is chosen, so a key of -1 cannot be
                // told apart from unset.
                if ( value != _ledgerEntryKey )
                {
                    _ledgerEntryKey = value;
                }
            }
        }
        #endregion Public Members

        #region Private Members

        /// <summary>
        /// The through date.
        /// </summary>
        private object _throughDate = System.DBNull.Value;

        /// <summary>
        /// The ledger entry key.
        /// </summary>
        private int _ledgerEntryKey = -1;

        #endregion Private Members
    }
}
