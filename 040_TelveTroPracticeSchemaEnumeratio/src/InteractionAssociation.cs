/*
 * Byte-sized interaction roles 0 to 3 plus None at 7; Contact is the default, and Client and
 * Recipient alias it.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum InteractionAssociation : byte
    {
        Contact = 0,
        Client = Contact,
        Recipient = Contact,
        Staff = 1,
        SenderRecipient = Staff,
        Originator = 2,
        Of = 3,
        None = 7,
    }
}
