/*
 * Interaction kinds 0 to 5; Email is zero and so the default.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum InteractionType
    {
        Email = 0,
        Note = 1,
        PhoneCall = 2,
        PhoneMessage = 3,
        FileTransfer = 4,
        PortalAdministration = 5
    }
}
