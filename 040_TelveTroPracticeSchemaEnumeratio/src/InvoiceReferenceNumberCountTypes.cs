/*
 * Bit flags for invoice counts; e.g. Office | Period is 20, and None is zero.
 */
namespace TelveTro.PracticeSchema.Enumerations
    {
    using System;

    [Flags]
    public enum InvoiceReferenceNumberCountTypes
    {
        None = 0,
        Associate = 1,
        FirmYear = 2,
        Office = 4,
        Partner = 8,
        Period = 16,
        CalendarYear = 32
    }
}
