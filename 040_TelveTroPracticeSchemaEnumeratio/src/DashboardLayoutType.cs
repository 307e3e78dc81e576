/*
 * Dashboard layouts numbered 1 to 4: staff, client, firm and home.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum DashboardLayoutType
    {
        Staff = 1,
        Client = 2,
        Firm = 3,
        Home = 4
    }
}
