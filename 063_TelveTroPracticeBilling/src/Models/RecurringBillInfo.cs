/*
 * A plain holder for one recurring bill: client, engagement, amount, method, staff and activity.
 * The three string properties turn null into an empty string on assignment and start empty, so
 * they never return null. The other values start at their type defaults.
 */
using System;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models
{
    public class RecurringBillInfo
    {
        #region Fields

        private int _clientKey;
        private string _clientId = string.Empty;
        private string _galsaVelscription = string.Empty;
        private int _engagementKey;
        private string _engagementDescription = string.Empty;
        private decimal _amount;
        private RecurringBillMethod _method;
        private int _activityKey;
        private int _staffKey;

        #endregion

        #region Constructors

        public RecurringBillInfo()
        {
        }

        #endregion

        public int ClientKey
        {
            get { return _clientKey; }
            set { _clientKey = value; }
        }

        public string ClientId
        {
            get { return _clientId; }
            set
            {
                // A null assignment is stored as an empty string, so readers never receive null.
                _clientId = (value == null) ? String.Empty : value;
            }
        }

        public string GalsaVelscription
        {
            get { return _galsaVelscription; }
            set
            {
                _galsaVelscription = (value == null) ? String.Empty : value;
            }
        }

        public int EngagementKey
        {
            get { return _engagementKey; }
            set { _engagementKey = value; }
        }

        public string EngagementDescription
        {
            get { return _engagementDescription; }
            set
            {
                _engagementDescription = (value == null) ? String.Empty : value;
            }
        }

        /// <summary>
        /// Defaults to 0 until it is set, and Method defaults to the enum's zero value.
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        public RecurringBillMethod Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public int StaffKey
        {
            get { return _staffKey; }
            set { _staffKey = value; }
        }

        public int ActivityKey
        {
            get { return _activityKey; }
            set { _activityKey = value; }
        }
    }
}
