namespace TelveTro.Practice.Billing.Recurring
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// An instance of RowModel.
    /// </summary>
    public class RowModel : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Gets ChildRows.
        /// </summary>
        public List<ChildRowModel> ChildRows { get { return this._childRows; } }

        /// <summary>
        /// The selected state of this item.
        /// </summary>
        public bool Selected { get { return this._selected; } set { this._selected = value; } }

        /// <summary>
        /// The engagement ID of this row.
        /// </summary>
        public string ID { get { return this._id; } set { this._id = value; } }

        /// <summary>
        /// Zero when not set, since the field has no initializer.
        /// </summary>
        public int ClientKey
        {
            get { return _clientKey; }
            set { _clientKey = value; }
        }

        /// <summary>
        /// The sortkey for this row record.
        /// </summary>
        public string Sort { get { return this._sort; } set { this._sort = value; } }

        /// <summary>
        /// Key of the principal client; zero when not set, since the field has no initializer.
        /// </summary>
        public int PrincipalClientKey
        {
            get { return _principalClientKey; }
            set { _principalClientKey = value; }
        }

        /// <summary>
        /// Get or sets the Principal client ID of this row.
        /// </summary>
        public string PrincipalClientId { get { return this._principalClientId; } set { this._principalClientId = value; } }

        /// <summary>
        /// The engagement description property of this row.
        /// </summary>
        public string Engagement { get { return this._engagement; } set { this._engagement = value; } }

        /// <summary>
        /// Zero when not set, since the field has no initializer.
        /// </summary>
        public int EngagementKey
        {
            get { return _engagementKey; }
            set { _engagementKey = value; }
        }

        /// <summary>
        /// Gets or sets the office of this row.
        /// </summary>
        public string Office { get { return this._office; } set { this._office = value; } }

        /// <summary>
        /// Gets or sets the partner of this row.
        /// </summary>
        public string Partner { get { return this._partner; } set { this._partner = value; } }

        /// <summary>
        /// The recurring bill description property of this row.
        /// </summary>
        public string RecurringBillDescription { get { return this._recurringBillDescription; } set { this._recurringBillDescription = value; } }

        /// <summary>
        /// The remaining amount for this row.
        /// </summary>
        public decimal WIPAmount { get { return this._wipAmount; } set { this._wipAmount = value; } }

        /// <summary>
        /// The invoice total for this billing method.
        /// </summary>
        public decimal BillAmount { get { return this._billAmount; } set { this._billAmount = value; } }

        /// <summary>
        /// The recurring bill method property of this row.
        /// </summary>
        public int RecurringBillMethod { get { return this._recurringBillMethod; } set { this._recurringBillMethod = value; } }

        /// <summary>
        /// The recurring staff property of this row.
        /// </summary>
        public int RecurringStaffKey { get { return this._recurringStaffKey; } set { this._recurringStaffKey = value; } }

        /// <summary>
        /// The recurring activity property of this row.
        /// </summary>
        public int RecurringActivityKey { get { return this._recurringActivityKey; } set { this._recurringActivityKey = value; } }

        /// <summary>
        /// Gets or sets the date the recurring bill was last generated.
        /// </summary>
        public DateTime? RecurringBillLastGenerateDate { get { return this._recurringBillLastGenerateDate; } set { this._recurringBillLastGenerateDate = value; } }

        /// <summary>
        /// Gets or sets the recurring bill amount.
        /// </summary>
        public decimal RecurringBillAmount { get { return this._recurringBillAmount; } set { this._recurringBillAmount = value; } }
        #endregion

        #region Instance Variables

        /// <summary>
        /// Raised only through NotifyChange, never by the property setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created once and never replaced, so callers add to and clear this same list instead of
        /// assigning a new one.
        /// </summary>
        private readonly List<ChildRowModel> _childRows = new List<ChildRowModel>();

        private bool _selected;

        /// <summary>
        /// String fields start empty rather than null, so an unpopulated row binds and sorts
        /// without null checks.
        /// </summary>
        private string _id = string.Empty;
        private int _clientKey;
        private string _principalClientId = string.Empty;
        private int _principalClientKey;

        private string _sort = string.Empty;
        private string _engagement = string.Empty;
        private int _engagementKey;
        private string _office = string.Empty;
        private string _partner = string.Empty;
        private string _recurringBillDescription = string.Empty;
        private decimal _wipAmount;
        private decimal _billAmount;
        private int _recurringBillMethod;
        private int _recurringStaffKey;
        private int _recurringActivityKey;
        /// <summary>
        /// Null means the recurring bill has never been generated; the grid column for this date is
        /// nullable to match.
        /// </summary>
        private DateTime? _recurringBillLastGenerateDate;
        private decimal _recurringBillAmount;
        #endregion

        /// <summary>
        /// Raises a single change notification named "ID" rather than one per property, so a
        /// listener that reacts to any PropertyChanged event refreshes the whole row. No setter
        /// raises the event itself; callers must invoke this after changing fields for bound
        /// controls to see the new values.
        /// </summary>
        public void NotifyChange()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("ID"));
        }

        /// <summary>
        /// Copies nothing before the null check, so a handler removed on another thread between the
        /// check and the call could still be invoked; this model is meant for the UI thread.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
