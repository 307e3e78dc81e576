/*
 * Splits a JWT on dots, base64-decodes the first two segments and deserializes each as a JSON
 * object into header and payload dictionaries. The instance is well formed only when both decode
 * to objects; otherwise it keeps empty dictionaries, its claim getters return null and
 * SynthesizeLoginData returns null. When well formed it exposes the uid and mfa claims and a
 * nested dynamic object carrying the raw token and a copy of the payload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Web.Script.Serialization;

namespace CyvaVio.Authenticator.Desktop.Utilities
{
    /// <summary>
    /// Class to parse the JWT (JSON Web Token) and extract contents
    /// </summary>
    /// <since>7.0.0</since>
    internal class JWTExtractor
    {
        private bool isWellFormed;
        /// <summary>
        /// Set only when parsing succeeds, so it stays null for a malformed token.
        /// </summary>
        private string jwt;
        private Dictionary<string, object> header = new Dictionary<string, object>();
        private Dictionary<string, object> payload = new Dictionary<string, object>();

        public JWTExtractor(string jwt)
        {
            parse(jwt);
            if (IsWellFormed)
            {
                this.jwt = jwt;
            }
        }

        public bool IsWellFormed
        {
            get { return isWellFormed; }
        }


        public IDictionary<string, object> Header
        {
            get { return header; }
        }

        public IDictionary<string, object> Payload
        {
            get { return payload; }
        }


        public string UserName
        {
            get
            {
                object account;
                // Also returns null when the claim exists but is not a string, since as yields
                // null on a type mismatch.
                if (IsWellFormed && Payload.TryGetValue("uid", out account))
                    return account as string;
                else
                    return null;
            }
        }

        public string MFA
        {
            get
            {
                object mfa;
                if (IsWellFormed && Payload.TryGetValue("mfa", out mfa))
                    return mfa as string;
                else
                    return null;
            }
        }

        [SuppressMessage("Code Analysis", "IDE0001"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "it's simple 'dynamic' syntax")]
        public object SynthesizeLoginData()
        {
            if (IsWellFormed)
            {
                // Builds an object shaped as data.token (the raw JWT) and data.decodedToken (an
                // ExpandoObject holding each payload claim), so its members resolve at run time.
                dynamic res = new ExpandoObject();
                res.data = new ExpandoObject();
                res.data.token = jwt;

                IDictionary<string, object> decodedToken = new ExpandoObject();
                foreach (var entry in Payload)
                {
                    decodedToken.Add(entry);
                }
                res.data.decodedToken = decodedToken;
                return res;
            }
            else
            {
                return null;
            }
        }

        private void parse(string jwt)
        {
            isWellFormed = false;
            var parts = jwt.Split('.');
            // A token needs at least two dot-separated segments; segments after the second are not
            // read here. Any decoding or JSON error leaves isWellFormed false and the empty
            // dictionaries in place.
            if (parts.Length >= 2)
            {
                try
                {
                    Dictionary<string, object> h;
                    parsePart(parts[0], out h);
                    Dictionary<string, object> p;
                    parsePart(parts[1], out p);
                    if (h != null && p != null)
                    {
                        header = h;
                        payload = p;
                        isWellFormed = true;
                    }
                }
                catch (Exception)
                {
                    // silently fail
                }
            }

        }

        private void parsePart(string base64EncodedPart, out Dictionary<string, object> d)
        {
            var decoded = CommonHelpers.DecodeBase64(base64EncodedPart);
            var serializer = new JavaScriptSerializer();
            d = serializer.Deserialize<Dictionary<string, object>>(decoded);
        }
    }
}
