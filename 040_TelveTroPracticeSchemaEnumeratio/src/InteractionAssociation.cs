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
        Recipient = 4,
        Client = 5,
        SenderRecipient = 6,
        None = 7,
    }
}
