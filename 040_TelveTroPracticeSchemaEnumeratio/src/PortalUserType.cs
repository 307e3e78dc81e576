namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Portal user kinds. ContactTypes maps contact types to NetStaff and NetClient.
    /// </summary>
    public enum PortalUserType
    {
        NetStaff = 1,
        NetClient = 2,
        TemporaryNetClient = 3,
        MobileCS = NetStaff,
        NetClientCSPortal = NetClient,
        NetProspect = TemporaryNetClient,
    }
}
