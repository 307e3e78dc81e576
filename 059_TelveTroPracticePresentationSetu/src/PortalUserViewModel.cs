/*
 * Wraps one portal user DataRow and exposes its columns as read-only properties for binding.
 * OnlineBillPay and MobileCS report false once the portal is expired. Expiry and deletion both
 * count a date as reached when its whole-day difference from DateTime.Today is zero or less. The
 * static GetExpiresText is shared with the search box, which calls it with dates read straight
 * from grid rows.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public class PortalUserViewModel : SimpleModelBase
    {
        /// <summary>
        /// Every property reads from this row on each access, so later changes to the row are
        /// reflected.
        /// </summary>
        private readonly DataRow _portalUserRow;

        public PortalUserViewModel(DataRow portalUserRow)
        {
            _portalUserRow = portalUserRow;
        }

        [UsedImplicitly]
        public int GroupOrder
        {
            get { return GetValue<int>(_portalUserRow, "GroupOrder"); }
        }

        [UsedImplicitly]
        public int PortalUserKey
        {
            get { return GetValue<int>(_portalUserRow, PortalUserEntity.PortalUserKey); }
        }

        [UsedImplicitly]
        public PortalUserType PortalUserType
        {
            get { return GetValue<PortalUserType>(_portalUserRow, PortalUserEntity.PortalUserTypeKey); }
        }

        [UsedImplicitly]
        public int PortalUserTypeWithExpired
        {
            get { return GetValue<int>(_portalUserRow, "PortalUserTypeWithExpired"); }
        }

        [UsedImplicitly]
        public string Login
        {
            get { return GetValue<string>(_portalUserRow, PortalUserEntity.Login); }
        }

        [UsedImplicitly]
        public string FirstName
        {
            get { return GetValue<string>(_portalUserRow, PortalUserEntity.FirstName); }
        }

        [UsedImplicitly]
        public string LastName
        {
            get { return GetValue<string>(_portalUserRow, PortalUserEntity.LastName); }
        }

        [UsedImplicitly]
        public string EmailAddress
        {
            get { return GetValue<string>(_portalUserRow, PortalUserEntity.EmailAddress); }
        }

        [UsedImplicitly]
        public bool OnlineBillPay
        {
            // An expired portal reports false even if the row's enabled flag is set.
            get { return !IsExpired && GetValue<bool>(_portalUserRow, PortalUserEntity.OnlineBillPayEnabled); }
        }

        [UsedImplicitly]
        public bool MobileCS
        {
            get { return !IsExpired && GetValue<bool>(_portalUserRow, PortalUserEntity.MobilecsEnabled); }
        }

        [UsedImplicitly]
        public string Expires
        {
            get { return GetExpiresText(ExpirationDate, EndDate); }
        }

        /// <summary>
        /// The end date takes precedence: if it is today or earlier, deleted-on text is returned
        /// whatever the expiration date. Example: expiration three days ahead and no end date gives
        /// Days = 3 and the pluralized "expires in 3 days on date" text; an expiration of today
        /// gives Days = 0 and expired-on text; both dates null give an empty string.
        /// </summary>
        public static string GetExpiresText(DateTime? expired, DateTime? endDate)
        {
            if (endDate != null && (endDate.Value - DateTime.Today).Days <= 0)
            {
                return SetupStrings.PortalUserViewModel_PortalDeletedOnText.Format(endDate.Value.ToString("d", Formatter.CurrentCulture));
            }

            if (expired != null)
            {
                TimeSpan timeSpan = expired.Value - DateTime.Today;
                if (timeSpan.Days > 0)
                {
                    return SetupStrings.ResourceManager.Pluralize(timeSpan.Days, "PortalUserViewModel_PortalExpiresInXDaysOnDate", Formatter.CurrentUICulture)
                                      .Format(Formatter.FormatInteger(timeSpan.Days, Formatter.CurrentCulture, true), expired.Value.ToString("d", Formatter.CurrentCulture));
                }
                return SetupStrings.PortalUserViewModel_PortalExpiredOnText.Format(expired.Value.ToString("d", Formatter.CurrentCulture));
            }
            return string.Empty;
        }

        public DateTime? ExpirationDate
        {
            get { return GetValue<DateTime?>(_portalUserRow, PortalUserEntity.ExpirationDate); }
        }

        public bool IsExpired
        {
            get
            {
                DateTime? expirationDate = ExpirationDate;
                // TimeSpan.Days truncates, so an expiration later today still gives 0 and counts
                // as expired.
                return expirationDate != null && (expirationDate.Value - DateTime.Today).Days <= 0;
            }
        }

        public DateTime? EndDate
        {
            get { return GetValue<DateTime?>(_portalUserRow, PortalUserEntity.EndDate); }
        }

        public bool IsDeleted
        {
            get
            {
                DateTime? endDate = EndDate;
                return endDate != null && (endDate.Value - DateTime.Today).Days <= 0;
            }
        }

        public bool IsUnregistered
        {
            // Unregistered means an invitation was sent but there is no registration date yet.
            get { return GetValue<DateTime?>(_portalUserRow, PortalUserEntity.RegistrationDate) == null && GetValue<DateTime?>(_portalUserRow, PortalUserEntity.RegistrationSentDate) != null; }
        }
    }
}
