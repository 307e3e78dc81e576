/*
 * Portal user kinds 1 to 3, each with one alias, e.g. NetProspect equals TemporaryNetClient.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum PortalUserType
    {
        NetStaff = 1,
        MobileCS = NetStaff,
        NetClient = 2,
        NetClientCSPortal = NetClient,
        TemporaryNetClient = 3,
        NetProspect = TemporaryNetClient,
    }
}
