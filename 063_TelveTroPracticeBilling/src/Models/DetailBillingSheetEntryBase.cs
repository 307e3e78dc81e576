/*
 * Exposes the display values of one sheet entry for the billing grid. The derived class supplies
 * the SheetEntry model, and each value is read from it through a Lazy holder that runs its
 * generator on first read and keeps the result. ClearCache clears the holders' Initialized flags
 * so the next read runs the generator again. Property changes reach listeners through
 * OnPropertyChanged, which the derived class calls for its amount properties.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Represents a <see cref="DataRow"/> from the <see cref="SheetsDetailBillingViewEntity"/> entity joined with the 
	/// <see cref="SheetEntryEntity"/> entity on <see name="InvoiceKey"/> and <see name="SheetEntryKey"/> and writes all of 
	/// the values to the Sheet_Entry and Sheets_Detail_Billing_View tables.
	/// </summary>
	public abstract class DetailBillingSheetEntryBase : INotifyPropertyChanged
	{
		/// <summary>
		/// Each holder caches one value read from SheetEntry; its generator is set in the
		/// constructor, and ClearCache decides when it is read again.
		/// </summary>
		private readonly Lazy<string> _clientId;
		private readonly Lazy<string> _galsaVelscription;

		private readonly Lazy<string> _engagementKey;
		private readonly Lazy<string> _engagementTemplateId;
		private readonly Lazy<string> _engagementDescription;

		private readonly Lazy<string> _projectNumber;
		private readonly Lazy<string> _projectTemplateId;
		private readonly Lazy<string> _projectDescription;

		private readonly Lazy<string> _staffId;
		private readonly Lazy<string> _staffDescription;

		private readonly Lazy<string> _activity;
		private readonly Lazy<string> _activityDescription;
		private readonly Lazy<string> _type;
		private readonly Lazy<string> _billingRateDescription;
		private readonly Lazy<string> _unitPriceDescription;

		private readonly Lazy<string> _comment;
		private readonly Lazy<string> _billerNote;

		private readonly Lazy<DateTime?> _currentDate;
		private readonly Lazy<DateTime?> _date;

		/// <summary>
		/// These two flags are read from SheetEntry once and are not reset by ClearCache.
		/// </summary>
		private readonly Lazy<bool> _hasCustomValues;
		private readonly Lazy<bool> _hasLinks;

		/// <summary>
		/// The <see cref="SheetEntryModel"/> model representing the Sheet_Entry table exposed by the <see cref="DetailBillingSheetEntry"/> model.
		/// </summary>
		/// <value>
		/// The <see cref="SheetEntryModel"/> model representing the <see cref="SheetEntryEntity"/> table exposed by the <see cref="DetailBillingSheetEntry"/> model.
		/// </value>
		public abstract SheetEntryModel SheetEntry { get; }

		/// <summary>
		/// The constructor only stores generator delegates and reads nothing, so SheetEntry is
		/// first touched when a property is read, after the derived constructor has set up its
		/// model.
		/// </summary>
		public DetailBillingSheetEntryBase()
		{
			_clientId = new Lazy<string>(() => SheetEntry.Client.ClientId);
			_galsaVelscription = new Lazy<string>(() => SheetEntry.Client.GalsaVelscription);
			// The key is formatted with the invariant culture, so the text does not change with
			// the user's regional settings.
			_engagementKey = new Lazy<string>(() => SheetEntry.Engagement.EngagementKEY.ToString(CultureInfo.InvariantCulture));
			_engagementTemplateId = new Lazy<string>(() => SheetEntry.Engagement.EngagementTemplateId);
			_engagementDescription = new Lazy<string>(() => SheetEntry.Engagement.Description);
			_projectNumber = new Lazy<string>(() => SheetEntry.Project.ProjectNumber.ToString(CultureInfo.InvariantCulture));
			_projectTemplateId = new Lazy<string>(() => SheetEntry.Project.ProjectTemplateId);
			_projectDescription = new Lazy<string>(() => SheetEntry.Project.Description);
			_staffId = new Lazy<string>(() => SheetEntry.Staff.StaffId);
			_staffDescription = new Lazy<string>(() => SheetEntry.Staff.StaffDescription);
			_activity = new Lazy<string>(() => SheetEntry.Activity.ActivityId);
			_activityDescription = new Lazy<string>(() => SheetEntry.Activity.Description);
			_type = new Lazy<string>(() => SheetEntry.Activity.ActivityMethodDescription);
			_comment = new Lazy<string>(() => SheetEntry.Comment);
			_billerNote = new Lazy<string>(() => SheetEntry.BillerNote);
			_currentDate = new Lazy<DateTime?>(() => SheetEntry.Project.CurrentDueDate);
			_date = new Lazy<DateTime?>(() => SheetEntry.EntryDate);
			_hasCustomValues = new Lazy<bool>(() => SheetEntry.SheetEntryHasCustomValues);
			_hasLinks = new Lazy<bool>(() => SheetEntry.SheetEntryHasLinks);

			// Gives a rate description only for time activities that are neither progress bills
			// nor adjustments; every other entry gets an empty string.
			_billingRateDescription = new Lazy<string>(() =>
			{
				var sheetEntry = SheetEntry;
				if (!sheetEntry.IsProgressBill && !sheetEntry.IsAdjustment)
				{
					if (sheetEntry.Activity.ActivityMethod == ActivityMethod.Time)
					{
						string retVal = sheetEntry.StaffBillingRate.BillingRateDescription;
						// An empty or null staff rate description falls back to the translated
						// StaffRate enum description, so time rows never show a blank rate.
						return string.IsNullOrEmpty(retVal) ? EnumCache.GetTranslatedEnumDescription(RateType.StaffRate) : retVal;
					}
				}
				return string.Empty;
			});
			
			// Gives a unit price only for amount activities that are neither progress bills nor
			// adjustments; everything else gets an empty string.
			_unitPriceDescription = new Lazy<string>(() =>
			{
				var sheetEntry = SheetEntry;
				if (!sheetEntry.IsProgressBill && !sheetEntry.IsAdjustment)
				{
					if (sheetEntry.Activity.ActivityMethod == ActivityMethod.Amount)
					{
						// A missing unit price is shown as zero, not left blank.
						decimal actualUnitPrice = sheetEntry.UnitPrice ?? 0;
						// The number of decimals comes from the unit price column's scale and the
						// separators from the current culture, with no currency symbol.
						return Formatter.FormatCurrencyWithoutSymbol(actualUnitPrice, Formatter.CurrentCulture,
							SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
					}
				}
				return string.Empty;
			});
		}

		/// <summary>
		/// Gets the ClientId value for the SheetsDetailBillingView table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the ClientId for this instance's property - may return null when no value exists.
		/// </returns>
		public string ClientId
		{
			get { return _clientId.Value; }
		}

		public string GalsaVelscription
		{
			get { return _galsaVelscription.Value; }
		}
		
		[Browsable(false), Bindable(false)]
		public string EngagementKey
		{
			get { return _engagementKey.Value; }
		}

		public string EngagementTemplateId
		{
			get { return _engagementTemplateId.Value; }
		}

		public string EngagementDescription
		{
			get { return _engagementDescription.Value; }
		}

		[Browsable(false), Bindable(false)]
		public string ProjectNumber
		{
			get { return _projectNumber.Value; }
		}

		public string ProjectTemplateId
		{
			get { return _projectTemplateId.Value; }
		}

		public string ProjectDescription
		{
			get { return _projectDescription.Value; }
		}

		public DateTime? CurrentDueDate
		{
			get { return _currentDate.Value; }
		}

		public string StaffId
		{
			get { return _staffId.Value; }
		}

		public string StaffDescription
		{
			get { return _staffDescription.Value; }
		}

		public string Activity
		{
			get { return _activity.Value; }
		}

		public string ActivityDescription
		{
			get { return _activityDescription.Value; }
		}

		public string Type
		{
			get { return _type.Value; }
		}

		public DateTime? Date
		{
			get { return _date.Value; }
		}
		
		public string BillingRateDescription
		{
			get { return _billingRateDescription.Value; }
		}

		/// <summary>
		/// Returns the formatted unit price text from the cache, not a number.
		/// </summary>
		public string UnitPrice
		{
			get { return _unitPriceDescription.Value; }
		}

		public string Comment
		{
			get { return _comment.Value; }
		}

		public string BillerNote
		{
			get { return _billerNote.Value; }
		}

		/// <summary>
		/// True when either the comment or the biller note has at least one character; both are
		/// read through their cached properties.
		/// </summary>
		public bool HasNotes
		{
			get { return Comment.Length > 0 || BillerNote.Length > 0; }
		}

		public bool HasCustomValues
		{
			get { return _hasCustomValues.Value; }
		}

		public bool HasLinks
		{
			get { return _hasLinks.Value; }
		}

		/// <summary>
		/// Read directly from SheetEntry on every call, so it is never cached or reset.
		/// </summary>
		internal bool IsBillingAdjustment
		{
			get { return SheetEntry.IsAdjustment; }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Nothing happens when no handler is attached; the derived class raises its BillAmount,
		/// Adjustment and Carryover notifications through this method.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}
		#endregion

		/// <summary>
		/// Returns the sheet entry key in invariant form, so key 1234 gives "1234" in every
		/// culture.
		/// </summary>
		public override string ToString()
		{
			return SheetEntry.SheetEntryKEY.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// With amountsOnly, only the unit price text is reset. Engagement key, project number, custom
		/// values and links are never reset here, so they keep their first values.
		/// </summary>
		internal virtual void ClearCache(bool amountsOnly)
		{
			// The unit price text is reset even when amountsOnly is true; the derived class calls
			// this first and then resets its own amount holders.
			_unitPriceDescription.Initialized = false;
			if (amountsOnly) return;
            // A full reset makes client, engagement, project, staff, activity, date, rate and note
            // values reload from SheetEntry on their next read.
            _clientId.Initialized = _galsaVelscription.Initialized = _engagementTemplateId.Initialized =
				_engagementDescription.Initialized = _projectTemplateId.Initialized =
					_projectDescription.Initialized = _staffId.Initialized = _staffDescription.Initialized =
						_activity.Initialized = _activityDescription.Initialized = _type.Initialized = _currentDate.Initialized =
							_date.Initialized = _billingRateDescription.Initialized = _comment.Initialized = _billerNote.Initialized = false;
		}
	}
}
