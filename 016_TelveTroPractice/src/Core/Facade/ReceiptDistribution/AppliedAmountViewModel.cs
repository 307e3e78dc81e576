/*
 * Backs the work of spreading one receipt across the ledger entries it can pay, tracking how much
 * is applied against the receipt amount. The constructor rejects rows whose ledger entry type does
 * not have a normal sign of -1. It then hands the data service and row to an
 * AppliedAmountModelLoader, which supplies the application models, the change state and the model
 * errors. RefreshData loads those models, regroups their details through the SummaryOptions
 * comparer, and hooks each model's AppliedAmountChanged so the AppliedAmount total is announced
 * again. AutoApply fills the unapplied remainder, and Save checks the total before the loader
 * saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;
using System.Data;

namespace TelveTro.Practice.Core.Facade.ReceiptDistribution
{
	public class AppliedAmountViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Passed to the loader only when RefreshData() runs.
		/// </summary>
		bool _includeZeroBalanceItems;
		bool _includeProformas;
		private readonly ICommonDataService _dataService;
		private readonly DataRow _receiptRow;
		/// <summary>
		/// Holds the errors from the last Save. It is cleared at the start of each Save, and Errors
		/// shows it ahead of the loader's errors.
		/// </summary>
		private readonly IList<string> _errors = new List<string>();
		private readonly AppliedAmountModelLoader _modelLoader;

		public AppliedAmountViewModel([NotNull] ICommonDataService dataService, [NotNull] DataRow receiptRow, SummaryOptions summaryOptions)
		{
			if (((LedgerEntryType) receiptRow["ledger_entry_type_KEY"]).NormalSign() != -1)
				throw new InvalidOperationException(Strings.AppliedAmountViewModel_InvalidReceivableTypeException);
			this._dataService = dataService;
			this._receiptRow = receiptRow;
			this._modelLoader = new AppliedAmountModelLoader(dataService, receiptRow);
			this.SummaryOptions = summaryOptions;
			// Subscribed once here, so toggling any option regroups every application's details
			// without reloading data.
			SummaryOptions.OptionChanged += SummaryOptions_OptionChanged;
		}

		public AppliedAmountViewModel([NotNull] ICommonDataService dataService, [NotNull] DataRow receiptRow)
			: this(dataService, receiptRow, new SummaryOptions())
		{
		}
		public event PropertyChangedEventHandler PropertyChanged;

		public SummaryOptions SummaryOptions { get; private set; }

        public BindingList<LedgerEntryApplicationModel> LedgerEntryApplications
		{
			get { return _modelLoader.LedgerEntryApplications; }
		}

		public decimal AppliedAmount
		{
			get
			{
				var appliedAmount = LedgerEntryApplications.Sum(l => l.AppliedAmount);
				return appliedAmount;
			}
		}

		public decimal Amount
		{
			// Negates the stored amount, so a stored -100 yields 100, the figure that
			// AppliedAmount is measured against.
			get { return -1 * (decimal) _receiptRow["amount"]; }
		}

		public bool IncludeZeroBalanceItems
		{
			get { return this._includeZeroBalanceItems; }
			set
			{
				this._includeZeroBalanceItems = value;
				OnPropertyChanged("IncludeZeroBalanceItems");
			}
		}
        
		public bool IncludeProformas
		{
			get { return this._includeProformas; }
			// Unlike IncludeZeroBalanceItems, this raises no PropertyChanged. The value only takes
			// effect on the next RefreshData().
			set { this._includeProformas = value; }
		}

		public int ClientKey
		{
			get { return (int) _receiptRow["client_KEY"]; }
		}

		public string GalsaVelscription
		{
			get { return (string) _receiptRow["client__description"]; }
		}

		public string ReceiptTypeDescription
		{
			get { return EnumerationExtensions.GetDescription(Formatter.CurrentUICulture, (LedgerEntryType) _receiptRow["ledger_entry_type_KEY"]); }
		}

		public string ReceiptTypeCategoryDescription
		{
			get { return DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, ((LedgerEntryType) _receiptRow["ledger_entry_type_KEY"]).GetCategory()); }
		}

		public bool HasChanges
		{
			get { return _modelLoader.HasChanges; }
		}

		public bool HasErrors
		{
			get { return _errors.Count > 0 || _modelLoader.HasErrors; }
		}

		/// <summary>
		/// If there are view model specific errors (e.g. errors prevent the model from being saved), those are returned before the model errors.
		/// </summary>
		public IList<string> Errors
		{
			get { return _errors.Count > 0 ? _errors : _modelLoader.Errors; }
		}

		void SummaryOptions_OptionChanged(object sender, EventArgs e)
		{
			RebuildSummaryModels();
		}

		public void RefreshData()
		{
			RefreshData(IncludeZeroBalanceItems, IncludeProformas);
		}

		void RefreshData(bool includeZeroBalanceItems, bool includeProformas)
		{
			_modelLoader.RefreshData(includeZeroBalanceItems, includeProformas);
			// Summary groups are rebuilt from the freshly loaded details before the change
			// handlers are attached.
			RebuildSummaryModels();
			// A handler is attached after each load, so editing any applied amount raises
			// PropertyChanged for AppliedAmount.
			foreach (var applicationModel in _modelLoader.LedgerEntryApplications)
			{
				applicationModel.AppliedAmountChanged += (sender, events) => { ChildAppliedAmountChanged(); };
			}
		}

		internal void ChildAppliedAmountChanged()
		{
			OnPropertyChanged("AppliedAmount");
		}

		void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
        
		public void AutoApply()
		{
			AutoApply(null, true);
		}

		/// <summary>
		/// Distributes Amount minus AppliedAmount. When firstInvoiceKey matches an entry, that
		/// entry is served first, and the rest goes to the other entries only if applyRemaining is
		/// true. A key that matches nothing falls through to spreading over all entries.
		/// </summary>
		public void AutoApply(int? firstInvoiceKey, bool applyRemaining)
		{
			IEnumerable<LedgerEntryApplicationModel> modelsToApply = LedgerEntryApplications;
			var remainingAmount = Amount - AppliedAmount;
			// When already over-applied there is nothing left to hand out. A remainder of exactly
			// zero still reaches the distributor.
			if (remainingAmount < 0)
				return;

			if (firstInvoiceKey != null)
			{
				// Several models may share the key, and all of them go to the distributor
				// together.
				var models = LedgerEntryApplications.Where(l => l.FromLedgerEntryKey == firstInvoiceKey.Value);

				if (models.Any())
				{
					var firstModel = models.First();

					// Only what is left unapplied is offered to the chosen invoice first, since
					// the distributor adds to amounts already applied.
					AppliedAmountDistributor.AutoApply(models, remainingAmount);

					// Remaining is counted across all invoices. For example, receipt 100 with 40
					// applied in total leaves 60 for the rest.
					remainingAmount = Amount - AppliedAmount;

					// Stops once the chosen invoice has absorbed everything that was left.
					if (remainingAmount <= 0)
						return;
                    
					modelsToApply = LedgerEntryApplications
						.Where(l => l.FromLedgerEntryKey != firstInvoiceKey.Value);
				}
			}
			// With applyRemaining false, only the chosen invoice is filled.
			if (applyRemaining)
				AppliedAmountDistributor.AutoApply(modelsToApply, remainingAmount);
		}

		public void Save()
		{
			_errors.Clear();
			// A positive delta means more is applied than the receipt holds. For example, a
			// receipt of 100 with 120 applied gives 20, which is reported as an error.
			var delta = (AppliedAmount - Amount);

			if (delta > 0)
				_errors.Add(StringFormatter.Format(Strings.AppliedAmountViewModel_InvalidSumError,
					Formatter.FormatCurrency(delta),
					ReceiptTypeCategoryDescription));

			// Under the DPM brand, a negative applied total is also rejected while the receipt is
			// under-applied, using the same message built from delta.
			if (BrandManager.BrandId == "DPM" && delta < 0 && AppliedAmount < 0)
				_errors.Add(StringFormatter.Format(Strings.AppliedAmountViewModel_InvalidSumError,
					Formatter.FormatCurrency(delta),
					ReceiptTypeCategoryDescription));

			// Any error stops the save, and callers read the errors through Errors and HasErrors.
			if (_errors.Count > 0)
				return;
			
			_modelLoader.Save();
		}

		/// <summary>
		/// Groups each application's details into SummaryModels by sorting them with SummaryOptions
		/// and starting a new group wherever two neighbours compare unequal.
		/// </summary>
		void RebuildSummaryModels()
		{
			foreach (var applicationModel in LedgerEntryApplications)
			{
				// Sorting a copy leaves the order of Details itself untouched.
				var detailModels = new List<IDetailModel>(applicationModel.Details);
				detailModels.Sort(SummaryOptions);
				IDetailModel previous = null;
				applicationModel.SummaryModels.Clear();

				SummaryModel currentModel = null;
				foreach (var detailModel in detailModels)
				{
					// Sorting puts equal details next to each other, so comparing with the
					// previous one is enough. For example, details keyed A, B, A sort to A, A, B
					// and form two groups.
					if (previous == null || SummaryOptions.Compare(previous, detailModel) != 0)
					{
						// The group's first detail seeds the SummaryModel, and the next line also
						// adds it to SummaryDetails.
						currentModel = new SummaryModel(applicationModel, detailModel, _dataService.Services.GetInstance<IFormatProvider>());
						applicationModel.SummaryModels.Add(currentModel);
					}
					currentModel.SummaryDetails.Add(detailModel);
					previous = detailModel;
				}
			}
		}
	}
}
