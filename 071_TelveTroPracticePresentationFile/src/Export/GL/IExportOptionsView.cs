/*
 * Declares the options dialog for GL entry exports: it raises LoadView and SaveOptions, can be
 * shown and hidden, and exposes read-write settings for the accounting method, the bill amount and
 * tax bases, and an account number for each kind of posting, from time and expense through
 * write-offs.
 */
using System;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
    /// <summary>
    /// Interfaces the options for the gl entry exports.
    /// </summary>
    public interface IExportOptionsView
    {
        event EventHandler LoadView;
        event EventHandler SaveOptions;
        void ShowView();
        void HideView();
        /// <summary>
        /// The only read-only property here, so the view alone decides whether the options count as
        /// changed.
        /// </summary>
        bool OptionsModified { get; }
        GLEntryExportAccountingMethod AccountingMethod { get; set; }
        GLEntryExportBillAmountBasis TimeExpenseBasis { get; set; }
        GLEntryExportBillAmountBasis ProgressBillBasis { get; set; }
        GLEntryExportTaxBasis TaxBasis { get; set; }
        string TimeExpenseAccountNumber { get; set; }
        string ProgressBillAccountNumber { get; set; }
        string TaxAccountNumber { get; set; }
        string ReceiptsAccountNumber { get;set;  }
        string UnappliedReceiptsAccountNumber { get;set;  }
        string AccountsReceivableAccountNumber { get;set;  }
        string ServiceChargesAccountNumber { get;set;  }
        string CreditMemosAccountNumber { get;set;  }
        string DebitMemosAccountNumber { get;set;  }
        string WriteOffsAccountNumber { get;set;  }
    }
}
