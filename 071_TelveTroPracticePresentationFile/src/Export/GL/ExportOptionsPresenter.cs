/*
 * Moves GL export options between a service and a view in both directions. When the view raises
 * LoadView, the presenter reads the stored options from the service and pushes each basis and
 * account number into the view. When the view raises SaveOptions, it builds a new options object
 * from the view's current values and passes it to the service. The view drives both paths through
 * its events, so nothing is loaded or saved until it raises one.
 */
namespace TelveTro.Practice.Presentation.File.Export.GL
{
    using System;

    public class ExportOptionsPresenter
    {
        private readonly IExportGLEntryService _service;
        private readonly IExportOptionsView _view;

        /// <summary>
        /// The handlers are attached here, so the view must be non-null at construction, and each
        /// presenter instance adds its own handler to each event.
        /// </summary>
        public ExportOptionsPresenter(IExportOptionsView view, IExportGLEntryService service)
        {
            _view = view;
            _service = service;

            _view.SaveOptions += View_SaveOptions;
            _view.LoadView += View_LoadView;
        }

        private void Load()
        {
            // Fields are copied one by one, so an options member that is not assigned below never
            // reaches the view.
            var options = _service.FindOptions();

            _view.AccountingMethod = options.AccountingMethod;
            _view.TimeExpenseBasis = options.TimeExpenseBasis;
            _view.ProgressBillBasis = options.ProgressBillBasis;
            _view.TaxBasis = options.TaxBasis;

            _view.TimeExpenseAccountNumber = options.TimeExpenseAccountNumber;
            _view.ProgressBillAccountNumber = options.ProgressBillAccountNumber;
            _view.TaxAccountNumber = options.TaxAccountNumber;
            _view.AccountsReceivableAccountNumber = options.AccountsReceivableAccountNumber;
            _view.CreditMemosAccountNumber = options.CreditMemosAccountNumber;
            _view.DebitMemosAccountNumber = options.DebitMemosAccountNumber;
            _view.ReceiptsAccountNumber = options.ReceiptsAccountNumber;
            _view.UnappliedReceiptsAccountNumber = options.UnappliedReceiptsAccountNumber;
            _view.ServiceChargesAccountNumber = options.ServiceChargesAccountNumber;
            _view.WriteOffsAccountNumber = options.WriteOffsAccountNumber;
        }

        private void Save()
        {
            // A fresh object is filled rather than the one from the last load, so any options
            // member not assigned below goes to the service with whatever value the constructor
            // gives it.
            var options = new ExportGLEntryOptionsInfo();
            options.AccountingMethod = _view.AccountingMethod;
            options.TimeExpenseBasis = _view.TimeExpenseBasis;
            options.ProgressBillBasis = _view.ProgressBillBasis;
            options.TaxBasis = _view.TaxBasis;

            options.TimeExpenseAccountNumber = _view.TimeExpenseAccountNumber;
            options.ProgressBillAccountNumber = _view.ProgressBillAccountNumber;
            options.TaxAccountNumber = _view.TaxAccountNumber;
            options.AccountsReceivableAccountNumber = _view.AccountsReceivableAccountNumber;
            options.CreditMemosAccountNumber = _view.CreditMemosAccountNumber;
            options.DebitMemosAccountNumber = _view.DebitMemosAccountNumber;
            options.ProgressBillAccountNumber = _view.ProgressBillAccountNumber;
            options.ReceiptsAccountNumber = _view.ReceiptsAccountNumber;
            options.UnappliedReceiptsAccountNumber = _view.UnappliedReceiptsAccountNumber;
            options.ServiceChargesAccountNumber = _view.ServiceChargesAccountNumber;
            options.WriteOffsAccountNumber = _view.WriteOffsAccountNumber;

            _service.SaveOptions(options);
        }

        private void View_LoadView(object sender, EventArgs e)
        {
            Load();
        }

        private void View_SaveOptions(object sender, EventArgs e)
        {
            Save();
        }
    }
}
