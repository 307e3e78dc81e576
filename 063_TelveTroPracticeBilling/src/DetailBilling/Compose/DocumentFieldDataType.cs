/*
 * Declares two enums: the data type of a composed document field and the kind of document section.
 */
namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public enum DocumentFieldDataType
    {
        None,
        Text,
        Number,
        Date
    }

    public enum DocumentSectionType
    {
        Header,
        Detail,
        Footer,
        Group
    }
}
