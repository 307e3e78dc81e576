/*
 * Invoice fields for building a reference number: associate, office and partner ids, dates, the
 * invoice number and an optional count.
 */
using System;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface IInvoiceReferenceNumberModel {
        string AssociateId { get; }
        DateTime? DueDate { get; }
        DateTime? InvoiceDate { get; }
        string OfficeId { get; }
        string PartnerId { get; }
        int InvoiceNumber { get; }
        int? InvoiceCount { get; }
    }
}
