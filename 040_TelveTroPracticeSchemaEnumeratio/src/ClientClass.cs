/*
 * Client classes 1 to 3; New, Incidents and Lob are aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ClientClass
    {
        Client = 1,
        New = Client,
        Administrative = 2,
        Incidents = Administrative,
        Lob = Administrative,
        Prospect = 3,
    }
}
