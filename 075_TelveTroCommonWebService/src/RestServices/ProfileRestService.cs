/*
 * Manages portal profiles through the profiles REST endpoint. It lists, creates and updates
 * profiles, adds or removes users, and grants or revokes one application for a user. List, create
 * and update parse the XML reply into WebServicesProfile objects. The user and product methods
 * return true on success and false on 409 Conflict, and throw RestServiceException for any other
 * status. Integer IDs are checked to be positive before any request is made. ProfileTypeString and
 * ApplicationString supply the path and form codes for profile types and applications.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;

using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    public class ProfileRestService : RestServiceBase
    {
        public ProfileRestService(
            [NotNull] string webServiceUrl,
            [NotNull] string applicationLogin,
            [NotNull] string password,
            int firmId
            )
            : base(webServiceUrl, applicationLogin, password, firmId)
        {
        }

        public override Uri ServiceUri
        {
            // The trailing slash makes relative paths such as "users" or "5/users/12" resolve
            // under "profiles/".
            get { return new Uri(ServerUri, "PortalService/rest/profiles/"); }
        }

        public ICollection<WebServicesProfile> GetProfileList()
        {
            // An empty relative path leaves the URI equal to ServiceUri, so the list GET targets
            // the collection root.
            var uri = new Uri(ServiceUri, String.Empty);
            
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Get;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode != HttpStatusCode.OK)
            {
                throw new RestServiceException("Error getting profile list.", request, statusCode, response);
            }

            // The reply is parsed as a Profiles/Profile item list. An empty reply that has no
            // Profile table yields an empty collection.
            return WebServicesProfile.ItemListFromXml(response);
        }

        /// <summary>
        /// Only the name is sent. The Id and Users on the argument are ignored, and the returned
        /// profile is built from the server's reply.
        /// </summary>
        public WebServicesProfile CreateProfile(
            [NotNull] WebServicesProfile profile
            )
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            if (String.IsNullOrEmpty(profile.Name))
            {
                throw new ArgumentNullException("profile", "No name specified");
            }

            var uri = new Uri(ServiceUri, String.Empty);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Post;

            var form = new Dictionary<string, string>();
            form.Add(HttpParameter.ProfileName, profile.Name);

            this.AddFormParameters(request, form);

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode != HttpStatusCode.Created)
            {
                // A Conflict is split by the response text. If the body contains "Profile already
                // exists", the message reports a duplicate name; otherwise it reports a format
                // error.
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ?
                        (response.Contains("Profile already exists") ? "  A profile with that name already exists." : "  The data had the wrong format.") :
                    statusCode == HttpStatusCode.UnsupportedMediaType ? "  Unsupported media." :
                    String.Empty;
                var message = "Error creating profile." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }

            // The created profile comes back as a one-item XML list. RemoveFirst reduces it to
            // that single profile.
            return RemoveFirst(WebServicesProfile.ItemListFromXml(response));
        }

        public WebServicesProfile UpdateProfile(
            [NotNull] WebServicesProfile profile
            )
        {
            // Id must be at least 1, because it forms the URL path segment that selects the
            // profile. Name must be non-empty.
            if (profile.Id <= 0)
            {
                throw new ArgumentException("parameter has no ID");
            }
            if (String.IsNullOrEmpty(profile.Name))
            {
                throw new ArgumentException("parameter has no Name");
            }

            var profileIdString = Convert.ToString(profile.Id);

            // For Id 7, the PUT goes to ".../profiles/7". The same Id is also repeated in the form
            // body with the name.
            var uri = new Uri(ServiceUri, profileIdString);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Put;

            var form = new Dictionary<string, string>();
            form.Add(HttpParameter.ProfileId, Convert.ToString(profile.Id));
            form.Add(HttpParameter.ProfileName, profile.Name);

            this.AddFormParameters(request, form);

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode != HttpStatusCode.OK)
            {
                var messageExtra =
                    statusCode == HttpStatusCode.Conflict ? "  The data had the wrong format." :
                    statusCode == HttpStatusCode.Forbidden ? "  Unauthorized." :
                    String.Empty;
                var message = "Error updating profile." + messageExtra;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
            return RemoveFirst(WebServicesProfile.ItemListFromXml(response));
        }

        /// <summary>
        /// Adds a user to a profile. It returns true on 201 Created and false on 409 Conflict, so
        /// callers can tell a refused add from a failure, which throws.
        /// </summary>
        public bool AddUser(int profileId, int emsUserId)
        {
            // Zero and negative IDs are rejected with the parameter name before any network call.
            if (profileId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(profileId), "profileId");
            }
            if (emsUserId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(emsUserId), "emsUserId");
            }

            // "users" resolves to ".../profiles/users". The profile to join is chosen by the
            // profileid form field, not by the path.
            var path = "users";
            var uri = new Uri(ServiceUri, path);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Post;
            
            var form = new Dictionary<string, string>();

            var profileIdString = Convert.ToString(profileId);
            form.Add(HttpParameter.ProfileId, profileIdString);
            var emsUserIdString = Convert.ToString(emsUserId);
            form.Add(HttpParameter.UserId, emsUserIdString);

            this.AddFormParameters(request, form);

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.Created)
            {
                return true;
            }
            else if (statusCode == HttpStatusCode.Conflict)
            {
                return false;
            }
            else
            {
                var message = "Error adding user " + emsUserIdString + " to profile " + profileIdString;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Removes a user from a profile. Success is 204 NoContent rather than OK. Conflict returns
        /// false, and any other status throws.
        /// </summary>
        public bool RemoveUser(int profileId, int emsUserId)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(profileId), "profileId");
            }
            if (emsUserId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(emsUserId), "emsUserId");
            }

            var profileIdString = Convert.ToString(profileId);
            var emsUserIdString = Convert.ToString(emsUserId);
            // For profileId 5 and user 12, this gives ".../profiles/5/users/12".
            var path = profileIdString + "/users/" + emsUserIdString;
            var uri = new Uri(ServiceUri, path);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Delete;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.NoContent)
            {
                return true;
            }
            else if (statusCode == HttpStatusCode.Conflict)
            {
                return false;
            }
            else
            {
                var message = "Error removing user " + emsUserIdString + " from profile " + profileIdString;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Grants one application to a user within a profile. The request is posted to
        /// ".../profiles/Profile/users", and the profile, user and application code travel as form
        /// fields.
        /// </summary>
        public bool AddProductToUser(int profileId, int emsUserId, ProfileApplication product)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(profileId), "profileId");
            }
            if (emsUserId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(emsUserId), "emsUserId");
            }

            // The path segment is always the code for ProfileType.Profile, whatever kind of
            // profile profileId refers to.
            var profileTypeString = ProfileTypeString.GetCodeString(ProfileType.Profile);
            var path = profileTypeString + "/users";
            var uri = new Uri(ServiceUri, path);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Post;
            
            var form = new Dictionary<string, string>();

            var profileIdString = Convert.ToString(profileId);
            form.Add(HttpParameter.ProfileId, profileIdString);
            var emsUserIdString = Convert.ToString(emsUserId);
            form.Add(HttpParameter.UserId, emsUserIdString);
            // An application with no code string throws KeyNotFoundException here, before the
            // request is sent.
            var applicationString = ApplicationString.GetCodeString(product);
            form.Add(HttpParameter.Application, applicationString);

            this.AddFormParameters(request, form);

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.Created)
            {
                return true;
            }
            else if (statusCode == HttpStatusCode.Conflict)
            {
                return false;
            }
            else
            {
                var message = "Error adding product " + applicationString + " to user " + emsUserIdString + " for profile " + profileIdString;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Revokes one application with a DELETE whose path carries every identifier. It returns
        /// true on NoContent and false on Conflict, and throws otherwise.
        /// </summary>
        public bool RemoveProductFromUser(int profileId, int emsUserId, ProfileApplication product)
        {
            if (profileId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(profileId), "profileId");
            }
            if (emsUserId <= 0)
            {
                throw new ArgumentException("Invalid value " + Convert.ToString(emsUserId), "emsUserId");
            }

            var profileTypeString = ProfileTypeString.GetCodeString(ProfileType.Profile);
            var profileIdString = Convert.ToString(profileId);
            var applicationString = ApplicationString.GetCodeString(product);
            var emsUserIdString = Convert.ToString(emsUserId);
            // For profileId 5, user 12 and Office, the path is
            // ".../profiles/5/Profile/users/12/office".
            var path = profileIdString + "/" + profileTypeString + "/users/" + emsUserIdString + "/" + applicationString;
            var uri = new Uri(ServiceUri, path);
            var request = this.BuildRequest(uri);
            request.Method = HttpMethod.Delete;

            string response;
            var statusCode = SendRequest(request, out response);
            if (statusCode == HttpStatusCode.NoContent)
            {
                return true;
            }
            else if (statusCode == HttpStatusCode.Conflict)
            {
                return false;
            }
            else
            {
                var message = "Error removing product " + applicationString + " from user " + emsUserIdString + " for profile " + profileIdString;
                var details = response;
                throw new RestServiceException(message, request, statusCode, details);
            }
        }

        /// <summary>
        /// Holds the form field names shared by the create, update and user/product methods.
        /// </summary>
        private static class HttpParameter
        {
            public static string ProfileId
            {
                get { return "profileid"; }
            }
            public static string ProfileName
            {
                get { return "profilename"; }
            }
            public static string UserId
            {
                get { return "userid"; }
            }
            public static string Application
            {
                get { return "application"; }
            }
        }
    }
}
