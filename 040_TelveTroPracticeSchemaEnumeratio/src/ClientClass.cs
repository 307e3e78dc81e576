namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Class of client record. The stored values start at 1.
    /// </summary>
    public enum ClientClass
    {
        Client = 1,
        Administrative = 2,
        Prospect = 3,
        Incidents = Administrative,
        Lob = Administrative,
        New = Client,
    }
}
