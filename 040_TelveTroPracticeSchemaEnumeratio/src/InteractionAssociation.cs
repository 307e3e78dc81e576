namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Stored as a byte and starts at 0.
    /// </summary>
    public enum InteractionAssociation : byte
    {
        Contact = 0,
        Staff = 1,
        Originator = 2,
        Of = 3,
        Recipient = Contact,
        Client = Contact,
        SenderRecipient = Staff,
        None = 7,
    }
}
