/*
 * Finds staff who hold other open, unexpired user sessions and ends chosen sessions. The caller's
 * own session guid is kept so it can be excluded from the list. The authorization string is passed
 * on each KillUserSession call.
 */
using System;
using System.Collections.Generic;
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

// ReSharper disable once CheckNamespace
namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    internal class SendNotificationViewModel
    {
        private readonly Guid _userSessionGuid;
        private readonly string _authorizationString;

        public SendNotificationViewModel(Guid userSessionGuid, string authorizationString)
        {
            _authorizationString = authorizationString;
            _userSessionGuid = userSessionGuid;
        }

        /// <summary>
        /// Returns the rows of LoggedInStaffExpression, queried under the staff table name.
        /// </summary>
        public DataTable GetLoggedInStaffTable()
        {
            return ServiceManager.CurrentDataService.QueryTable(StaffEntity._TableName, LoggedInStaffExpression);
        }

        /// <summary>
        /// Joins the staff base view, on StaffKey, to User_Session_View cut down to its key, guid,
        /// status, expiration, host and last-access columns. It then keeps only sessions that are
        /// not the caller's own, are Open, and expire after the current UTC time.
        /// </summary>
        private Expression LoggedInStaffExpression
        {
            get
            {
                FieldReference sessionStatus = Fields.UserSessionStatusKey;
                FieldReference sessionGuid = new FieldReference("user_session_guid");
                FieldReference hostName = new FieldReference("host_name");
                FieldReference expirationDate = new FieldReference("expiration_date");
                FieldReference lastActivity = new FieldReference("last_access_date");

                Expression loggedInStaff = StaffExpressions.StaffBaseViewExpression.Join(((Expression)
                    new TableReference("User_Session_View")).DropAllBut(Fields.StaffKey, sessionGuid, sessionStatus,
                    expirationDate, hostName, lastActivity), Fields.StaffKey).Restrict(sessionGuid != _userSessionGuid &
                    sessionStatus == UserSessionStatus.Open & expirationDate > DateTime.UtcNow);
                return loggedInStaff;
            }
        }

        /// <summary>
        /// Tries every guid even after a failure and returns only those for which KillUserSession
        /// returned false, so an empty result means every session was ended. Empty input gives an
        /// empty list.
        /// </summary>
        public IEnumerable<Guid> LogoutStaff(IEnumerable<Guid> sessionGuids)
        {
            List<Guid> failed = new List<Guid>();
            foreach (Guid s in sessionGuids)
            {
                bool result = ServiceManager.CurrentSecurityService.KillUserSession(_authorizationString, s);
                if (!result)
                {
                    failed.Add(s);
                }
            }

            return failed;
        }
    }
}
