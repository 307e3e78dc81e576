/*
 * Internal list of deployment environments, with UNKNOWN at -1 below the numbered ones.
 */
namespace CyvaVio.Authenticator.Desktop
{
    enum EnvironmentEnum
    {
        UNKNOWN = -1,
        PROD = 0,
        QED = 1,
        DEMO = 2,
        CI = 3
    }
}
