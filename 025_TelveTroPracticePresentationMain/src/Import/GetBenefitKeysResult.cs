/*
 * Holds two nullable benefit keys and an error text as one result.
 */
namespace TelveTro.Practice.Presentation.Main.Import
{
    internal class GetBenefitKeysResult
    {
        public int? StaffBenefitKey { get; set; }
        public int? BenefitKey { get; set; }
        public string Error { get; set; }
    }
}
