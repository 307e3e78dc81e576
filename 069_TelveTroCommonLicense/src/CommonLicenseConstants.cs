// Stand-in for the missing TelveTro.Common.License.CommonLicenseConstants: written from this part's calls.
namespace TelveTro.Common.License
{
    public static class CommonLicenseConstants
    {
        /// <summary>A licence's unit or seat count: 0 stands for no limit, any other count is a limit.</summary>
        public enum LicenseType
        {
            Unlimited = 0,
            Limited,
        }
    }
}
