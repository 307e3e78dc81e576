/*
 * Wraps one billing-decision row for display under an invoice in the review grid: a sheet entry
 * together with its client, engagement, project, staff and activity details. Most properties read
 * a single column, and text properties pass an empty string as the fallback.
 * BillingRateDescription and UnitPrice are instead worked out from the entry type and the activity
 * method. GetDataPropertyName maps each property-name constant to its column and hands any other
 * name to the base class.
 */
using System;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls;
using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Review
{
	/// <summary>
	/// Instances come from ReviewInvoiceRow.RefreshSheets with a DataSourceRow set, or come blank
	/// from that list's AddingNew handler.
	/// </summary>
	public class ReviewSheetRow : ModelBase
	{
		public int SheetEntryKey 
        {
			get { return GetValue_Int("sheet_entry_KEY"); }
		}

		public const string SheetEntryKeyPropertyName = "SheetEntryKey";

		public int ClientKey 
        {
			get { return GetValue_Int("client_KEY"); }
		}

		public const string ClientKeyPropertyName = "ClientKey";

		public string ClientId 
        {
			get { return GetValue_String("client__client_id", string.Empty); }
		}

		public const string ClientIdPropertyName = "ClientId";

		public string GalsaVelscription 
        {
			get { return GetValue_String("client__description", string.Empty); }
		}

		public const string GalsaVelscriptionPropertyName = "GalsaVelscription";

        public string EngagementTemplateId
        {
            get { return GetValue_String("engagement__engagement_template__engagement_template_id", string.Empty); }
        }

        public const string EngagementTemplateIdPropertyName = "EngagementTemplateId";

		public string EngagementDescription 
        {
			get { return GetValue_String("engagement__description", string.Empty); }
		}

		public const string EngagementDescriptionPropertyName = "EngagementDescription";

		/// <summary>
		/// Read as nullable, so a missing project key gives null instead of a number.
		/// </summary>
		public int? ProjectKey 
        {
			get { return GetValue_NullableInt("project_KEY"); }
		}

		public const string ProjectKeyPropertyName = "ProjectKey";

        public string ProjectTemplateId
        {
	        get { return GetValue_String("project_template__project_template_id", string.Empty); }
        }

        public const string ProjectTemplateIdPropertyName = "ProjectTemplateId";

		public string ProjectDescription 
        {
			get { return GetValue_String("project__description", string.Empty); }
		}

		public const string ProjectDescriptionPropertyName = "ProjectDescription";

		/// <summary>
		/// The column name comes from ProjectEntity.CurrentDueDate, the same constant
		/// GetDataPropertyName returns for this property.
		/// </summary>
		public DateTime? ProjectDueDate {
			get { return GetValue_NullableDateTime(ProjectEntity.CurrentDueDate); }
		}

		public const string ProjectDueDatePropertyName = "ProjectDueDate";

		public string StaffId 
        {
			get { return GetValue_String("staff__staff_id", string.Empty); }
		}

		public const string StaffIdPropertyName = "StaffId";

        public string StaffDescription
        {
	        get { return GetValue_String("staff__description", string.Empty); }
        }

        public const string StaffDescriptionPropertyName = "StaffDescription";

        public string ActivityId 
        {
			get { return GetValue_String("activity__activity_id", string.Empty); }
		}

		public const string ActivityIdPropertyName = "ActivityId";

		public string ActivityDescription 
        {
			get { return GetValue_String("activity__description", string.Empty); }
		}

		public const string ActivityDescriptionPropertyName = "ActivityDescription";

		public DateTime EntryDate 
        {
			get { return GetValue_DateTime("entry_date"); }
		}

		public const string EntryDatePropertyName = "EntryDate";

		public decimal UnitsClosed 
        {
			get { return GetValue_Decimal("units_closed"); }
		}

		public const string UnitsClosedPropertyName = "UnitsClosed";

		public string BillingRateDescription
		{
			get 
            {
				// A missing entry type counts as a time entry and a missing method as billing
				// rate. For example, a time entry with no activity method and no rate type shows
				// the translated NoRate text.
				var entryType = GetValue_Enum<SheetEntryType>("sheet_entry_type_KEY", SheetEntryType.TimeEntry);
				if (entryType == SheetEntryType.MarkUpBase ||
                    entryType == SheetEntryType.Detail)
				{
					return string.Empty;
				}

				var activityMethod = GetValue_Enum<ActivityMethod>("activity__activity_method_KEY", ActivityMethod.BillingRate);
				// Only activities priced by billing rate show a description: the rate type text if
				// there is one, else the NoRate description.
				if (activityMethod == ActivityMethod.BillingRate)
				{
					var rateType = GetValue_String("billing_rate_type__description", string.Empty);
					if (string.IsNullOrEmpty(rateType))
					{
						return EnumCache.GetTranslatedEnumDescription(RateType.NoRate);
					}
					return rateType;
				}
				return string.Empty;
			}
		}

		public const string BillingRateDescriptionPropertyName = "BillingRateDescription";

		public string UnitPrice
		{
			get 
            {
				// Uses the same entry-type check as BillingRateDescription, so markup-base and
				// detail entries show no price.
				var entryType = GetValue_Enum<SheetEntryType>("sheet_entry_type_KEY", SheetEntryType.TimeEntry);
				if (entryType == SheetEntryType.MarkUpBase ||
				    entryType == SheetEntryType.Detail)
				{
					return string.Empty;
				}
				var activityMethod = GetValue_Enum<ActivityMethod>("activity__activity_method_KEY", ActivityMethod.BillingRate);
				// A price appears only for activities priced by amount. It is formatted from
				// unit_price (zero when absent) without a currency symbol, at the unit-price
				// column's scale. Since BillingRateDescription shows text only for the
				// billing-rate method, the two properties never both show text for one entry.
				if (activityMethod == ActivityMethod.Amount)
				{
					return Formatter.FormatCurrencyWithoutSymbol(
						GetValue_Decimal("unit_price", decimal.Zero),
						Formatter.CurrentCulture,
						SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
				}
				return string.Empty;
			}
		}

		public const string UnitPricePropertyName = "UnitPrice";

		public string Comment 
        {
			get { return GetValue_String("comment", string.Empty); }
		}

		public const string CommentPropertyName = "Comment";

		public string BillerNote 
        {
			get { return GetValue_String("biller_note", string.Empty); }
		}

		public const string BillerNotePropertyName = "BillerNote";

		/// <summary>
		/// Gets the calculated entry amount.
		/// </summary>
		public decimal Amount 
        {
			get { return GetValue_Decimal("wip_amount"); }
		}

		public const string AmountPropertyName = "Amount";

		/// <summary>
		/// Gets the bill amount.
		/// </summary>
		public decimal BillAmount 
        {
			get { return GetValue_Decimal("bill_amount"); }
		}

		public const string BillAmountPropertyName = "BillAmount";

		/// <summary>
		/// Gets the sheet adjustment amount.
		/// </summary>
		public decimal AdjustmentAmount 
        {
			get { return GetValue_Decimal("adjustment"); }
		}

		public const string AdjustmentAmountPropertyName = "AdjustmentAmount";

		/// <summary>
		/// Gets the change in bill amount.
		/// </summary>
		public decimal CarryOverAmount 
        {
			get { return GetValue_Decimal("carryover"); }
		}

		/// <summary>
		/// The value must equal the property name CarryOverAmount exactly, even though the
		/// constant's own name spells it Carryover.
		/// </summary>
		public const string CarryoverAmountPropertyName = "CarryOverAmount";

		/// <summary>
		/// Sorting or filtering by a mapped name uses the raw column. BillingRateDescription and
		/// UnitPrice therefore resolve to source columns, not to the computed strings they display.
		/// </summary>
		public override string GetDataPropertyName(string propertyName)
		{
			switch (propertyName)
			{
				case SheetEntryKeyPropertyName : return "sheet_entry_KEY";
				case ClientKeyPropertyName : return "client_KEY";
				case ClientIdPropertyName : return "client__client_id";
				case GalsaVelscriptionPropertyName : return "client__description";
				case EngagementTemplateIdPropertyName : return "engagement__engagement_template__engagement_template_id";
				case EngagementDescriptionPropertyName : return "engagement__description";
				case ProjectKeyPropertyName : return "project_KEY";
				case ProjectTemplateIdPropertyName : return "project_template__project_template_id";
				case ProjectDescriptionPropertyName : return "project__description";
				case ProjectDueDatePropertyName : return ProjectEntity.CurrentDueDate;
				case StaffIdPropertyName :  return "staff__staff_id";
				case StaffDescriptionPropertyName :  return "staff__description";
				case ActivityIdPropertyName : return "activity__activity_id";
				case ActivityDescriptionPropertyName : return "activity__description";
				case EntryDatePropertyName : return "entry_date";
				case CommentPropertyName : return "comment";
				case BillerNotePropertyName: return "biller_note";
				case BillingRateDescriptionPropertyName : return "billing_rate_type__description";
				// Unit price maps to the unit_price column.
				case UnitPricePropertyName : return "unit_price";
				case UnitsClosedPropertyName: return "units_closed";
				case AmountPropertyName: return "wip_amount";
				case BillAmountPropertyName: return "bill_amount";
				case AdjustmentAmountPropertyName: return "adjustment";
				case CarryoverAmountPropertyName: return "carryover";
				// Names not listed here, such as any added property without a case, fall through
				// to the base class mapping.
				default : return base.GetDataPropertyName(propertyName);
			}
		}
	}
}
