/*
 * Maps four referral types to table names; any other value returns null, so callers must check for
 * it.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public static class ReferralTypeExtensions
    {
        public static string TableName(this ReferralType referralType)
        {
            // The tests run in order and the first match returns.
            if (referralType == ReferralType.Client) return "Client";
            if (referralType == ReferralType.Contact) return "Contact";
            if (referralType == ReferralType.ReferralSource) return "Referral_Source";
            if (referralType == ReferralType.Staff) return "Staff";

            return null;
        }
    }
}
