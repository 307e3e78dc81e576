/*
 * Offers static calls to fetch and register a user name and password. As shown, fetching always
 * hands back null for both, and ReadSignonData returns null.
 */
using System.Data;

namespace TelveTro.Common
{
    public class SingleSignon
    {
        public static void GetCurrentUserInfo(out string user, out string password)
        {
            user = null;
            password = null;
            DataSet ds = ReadSignonData();
        }

        public static void RegisterUserInfo(string user, string password)
        {
            // A null or empty user or password is ignored without reading any data.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                return;
            }

            DataSet ds = ReadSignonData();

        }

        private static DataSet ReadSignonData()
        {
            DataSet ds = null;

            return ds;
        }

        private static void WriteSignonData(DataSet dataset)
        {
        }
    }
}
