/*
 * Wraps a REST users endpoint so callers can list, read, create and update users and trigger
 * registration emails. The constructor fixes a path segment for the user type, and most methods
 * append it to ServiceUri. Each method follows the same steps: build the Uri, call BuildRequest,
 * set the HTTP method, then call SendRequest, which returns the status code and gives back the
 * response text. An unexpected status becomes a RestServiceException that carries the request, the
 * status and the response text. A successful response is parsed with
 * WebServicesUser.UserListFromXml.
 */
using System;
using System.Collections.Generic;
using System.Net;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    /// <summary>
    /// Manage user object with the webservices.
    /// </summary>
    public class UserRestService : RestServiceBase
    {
        /// <summary>
        /// The segment chosen here is stored once and reused by every call except
        /// SendRegistrationEmail, so one instance serves only one user type.
        /// </summary>
        public UserRestService(UserType userType, [NotNull] string webServiceUrl, [NotNull] string applicationLogin, [NotNull] string password, int firmId) : base(webServiceUrl, applicationLogin, password, firmId)
        {
            switch (userType)
            {
                case UserType.NetClient:
                    _userTypeServiceSegment = "netclient/";
                    break;
                case UserType.NetStaff:
                    _userTypeServiceSegment = "netstaff/";
                    break;
                // Reached only by a value outside the two enum members, such as (UserType)5, so
                // construction fails early and no request can go to an undefined path.
                default:
                    throw new ArgumentException($"Unsupported user type {userType}");
            }
        }

        /// <summary>
        /// The relative part ends with a slash, so later relative Uris are appended under "users/"
        /// instead of replacing its last segment.
        /// </summary>
        [NotNull]
        public override Uri ServiceUri => new Uri(this.ServerUri, "PortalService/rest/users/");

        public enum UserType
        {
            NetClient,
            NetStaff
        }

        [NotNull]
        protected string UserTypeServiceSegment => _userTypeServiceSegment;

        /// <summary>
        /// Holds "netclient/" or "netstaff/". The trailing slash lets the paths below append an id
        /// or "active/" directly.
        /// </summary>
        private readonly string _userTypeServiceSegment;

        /// <summary>
        /// Returns a list of all users regardless of activation
        /// </summary>
        [NotNull]
        public ICollection<WebServicesUser> GetFullUserList()
        {
            // For a NetClient service this resolves to ".../PortalService/rest/users/netclient/".
            var uri = new Uri(this.ServiceUri, this.UserTypeServiceSegment);
            HttpWebRequest request = BuildRequest(uri);

            request.Method = HttpMethod.Get;
            // Any status other than 200 is treated as failure, and the response text is passed
            // into the exception message.
            HttpStatusCode statusCode = SendRequest(request, out var responseXml);
            if (statusCode != HttpStatusCode.OK)
            {
                throw new RestServiceException("Error getting user list.", request, statusCode, responseXml);
            }

            var retVal = WebServicesUser.UserListFromXml(responseXml);
            return retVal;
        }

        /// <summary>
        /// Returns a list of users ordered by most recently activated that are activated within the specified date (activation date)
        /// </summary>
        /// <param name="modifiedAfterDateString">A fully qualified or date only string representing the date range restriction</param>
        [NotNull]
        public ICollection<WebServicesUser> GetActiveUserList([CanBeNull] string modifiedAfterDateString)
        {
            // For NetStaff this gives ".../users/netstaff/active/".
            var uri = new Uri(this.ServiceUri, $"{this.UserTypeServiceSegment}active/");
            // With a null or empty argument no "from" query is added, so the unfiltered active
            // list is requested.
            if (!string.IsNullOrEmpty(modifiedAfterDateString))
            {
                var dateOnlyString = ExtractDatePortionFromFullDate(modifiedAfterDateString);
                Dictionary<string, string> httpParameters = new Dictionary<string, string>
                {
                    { HttpParameter.From, dateOnlyString }
                };
                // The date is sent as a query parameter under the "from" key, after
                // ExtractDatePortionFromFullDate has processed the caller's string.
                uri = AddQueryParameters(uri, httpParameters);
            }

            HttpWebRequest request = BuildRequest(uri);

            request.Method = HttpMethod.Get;
            HttpStatusCode statusCode = SendRequest(request, out var responseXml);
            if (statusCode != HttpStatusCode.OK)
            {
                throw new RestServiceException("Error getting active user list", request, statusCode, responseXml);
            }

            var retVal = WebServicesUser.UserListFromXml(responseXml);
            return retVal;
        }


        /// <summary>
        /// Get specific user
        /// </summary>
        public WebServicesUser GetUser([NotNull] string emsUserId)
        {
            // Rejects an empty id up front; otherwise the Uri would resolve to the bare type
            // segment, which is the full-list path.
            if (string.IsNullOrEmpty(emsUserId)) { throw new ArgumentException(nameof(emsUserId)); }

            // For an id of "42" and NetStaff this gives ".../users/netstaff/42".
            var uri = new Uri(this.ServiceUri, $"{this.UserTypeServiceSegment}{emsUserId}");
            HttpWebRequest request = BuildRequest(uri);

            request.Method = HttpMethod.Get;
            HttpStatusCode statusCode = SendRequest(request, out var responseXml);
            if (statusCode != HttpStatusCode.OK)
            {
                throw new RestServiceException("Error getting NetClient user data", request, statusCode, responseXml);
            }

            // The response is parsed as a user list, and RemoveFirst takes one user from it.
            var user = RemoveFirst(WebServicesUser.UserListFromXml(responseXml));
            return user;
        }

        /// <summary>
        /// Update and return user
        /// </summary>
        public WebServicesUser UpdateUser([NotNull] WebServicesUser user)
        {
            // Zero is taken to mean the user has no server id. Checking it here stops a PUT to
            // ".../netclient/0".
            if (user.EmsUserId == 0) { throw new ArgumentException("user parameter has no EMS user ID"); }

            var uri = new Uri(this.ServiceUri, this.UserTypeServiceSegment + user.EmsUserId);
            HttpWebRequest request = BuildRequest(uri);

            request.Method = HttpMethod.Put;

            // Only non-empty fields are sent. An empty field is left out of the form, not sent as
            // blank.
            Dictionary<string, string> httpParameters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(user.FirstName))
            {
                httpParameters.Add(HttpParameter.FirstName, user.FirstName);
            }

            // Empty string produces a 400
            if (!string.IsNullOrEmpty(user.LastName))
            {
                httpParameters.Add(HttpParameter.LastName, user.LastName);
            }

            // No empty string to process, and don't update to bad email
            if (!string.IsNullOrEmpty(user.Email))
            {
                httpParameters.Add(HttpParameter.Email, user.Email);
            }

            // The parameters are written as form data on the PUT request before it is sent.
            AddFormParameters(request, httpParameters);

            HttpStatusCode statusCode = SendRequest(request, out var responseXml);
            if (statusCode != HttpStatusCode.OK)
            {
                // We know that webservice returns a 200 instead of a NoContent
                string explanationText;
                // Only 409 and 403 get an explanatory suffix. Any other failing status keeps the
                // base message, plus the status and response text added by the exception.
                switch (statusCode)
                {
                    case HttpStatusCode.Conflict:
                        explanationText = "  The data had the wrong format.";
                        break;
                    case HttpStatusCode.Forbidden:
                        explanationText = "  Unauthorized.";
                        break;
                    default:
                        explanationText = string.Empty;
                        break;
                }

                throw new RestServiceException("Error updating user." + explanationText, request, statusCode, responseXml);
            }

            var updatedUser = RemoveFirst(WebServicesUser.UserListFromXml(responseXml));
            return updatedUser;
        }

        /// <summary>
        /// Create and return user
        /// </summary>
        public WebServicesUser CreateUser([NotNull] WebServicesUser user)
        {
            // Email is required before any request is built. A user without one fails locally and
            // makes no network call.
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            if (string.IsNullOrEmpty(user.Email)) { throw new ArgumentNullException(nameof(user), "No Email specified"); }

            var uri = new Uri(this.ServiceUri, this.UserTypeServiceSegment);
            HttpWebRequest request = BuildRequest(uri);

            request.Method = HttpMethod.Post;

            Dictionary<string, string> httpParameters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(user.FirstName))
            {
                httpParameters.Add(HttpParameter.FirstName, user.FirstName);
            }

            if (!string.IsNullOrEmpty(user.LastName))
            {
                httpParameters.Add(HttpParameter.LastName, user.LastName);
            }

            if (!string.IsNullOrEmpty(user.Email))
            {
                httpParameters.Add(HttpParameter.Email, user.Email);
            }

            AddFormParameters(request, httpParameters);
            HttpStatusCode statusCode = SendRequest(request, out var responseXml);
            // Creation succeeds only on 201 Created. A 200 here still throws, unlike UpdateUser,
            // which expects 200.
            if (statusCode != HttpStatusCode.Created)
            {
                string explanationText;
                switch (statusCode)
                {
                    case HttpStatusCode.Conflict:
                        explanationText = "  The data had the wrong format.";
                        break;
                    case HttpStatusCode.Forbidden:
                        explanationText = "  Unauthorized.";
                        break;
                    default:
                        explanationText = string.Empty;
                        break;
                }

                throw new RestServiceException("Error creating user." + explanationText, request, statusCode, responseXml);
            }

            var newUser = RemoveFirst(WebServicesUser.UserListFromXml(responseXml));
            return newUser;
        }

        /// <summary>
        /// Sends a registration email to EmsUserId.
        /// </summary>
        /// <param name="emsUserId">The EMS user id.</param>
        /// <returns>True for a successfully sent email.  False when the user is already registered.</returns>
        /// <exception cref="RestServiceException">When webservice call fails on something other than the already registered qualifier.</exception>
        public bool SendRegistrationEmail(int emsUserId)
        {
            // This path does not use the user-type segment: id 42 gives
            // ".../users/registration/42" for both NetClient and NetStaff.
            var uri = new Uri(this.ServiceUri, $"registration/{emsUserId}");
            HttpWebRequest request = BuildRequest(uri);

            request.Method = HttpMethod.Put;
            HttpStatusCode statusCode = SendRequest(request, out var responseXml);
            // 200 means the email was sent and 409 returns false. Every other status throws, so
            // callers must handle both the false result and the exception.
            if (statusCode == HttpStatusCode.OK)
            {
                return true;
            }

            if (statusCode == HttpStatusCode.Conflict)
            {
                return false;
            }

            throw new RestServiceException("Error sending registration email.", request, statusCode, responseXml);
        }

        /// <summary>
        /// The keys used for the form and query parameters sent to the users endpoint.
        /// </summary>
        private static class HttpParameter
        {
            public static string Email => "email";

            public static string FirstName => "firstName";

            public static string LastName => "lastName";

            public static string From => "from";
        }
    }
}
