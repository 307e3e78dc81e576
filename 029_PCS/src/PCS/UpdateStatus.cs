/*
 * Two-valued update outcome, with Succeeded stored as zero and Failed as one.
 */
namespace PCS
{
    internal enum UpdateStatus
    {
        Succeeded = 0,
        Failed    = 1
    }
}
