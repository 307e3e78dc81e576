/*
 * Search text box for choosing a staff billing rate. Its list is a query of the staff's rate rows
 * united with one constant fixed-rate row. Each of the three filter properties rebuilds that query
 * when changed, and the constructor builds it once so a list exists before any filter is set. Add,
 * edit and delete are turned off and no on-the-fly screen is offered.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Win;

using JetBrains.Annotations;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Controls.Grid
{
	public class StaffBillingRatesSearchTextBox : SearchUltraTextEditor
	{
		private object _filterByStaffKey;
		private bool _filterAllowFixed;
		private object _filterByEffectiveDate;

		public StaffBillingRatesSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = StaffBillingRateEntity.Instance
			};

			BuildColumnDescriptors();

			SearchTextParent.AutoCompleter = new StaffBillingRateAutoCompleter();
			SearchTextParent.TableName = "Staff_Billing_Rate";
			SearchTextParent.ChildKeyMember = (string)StaffBillingRateEntity.StaffBillingRateKey;

			SearchTextParent.ChildDescriptionMember = Fields.BillingRateTypeDescription.Name;
			SearchTextParent.UseDescriptionForDisplayMember = true;

			CreateScreenDelegate = null;
			DefaultMaxLength = BillingRateTypeEntity.Description.Precision;
			OnTheFlyStrings = new StaffBillingRateOnTheFlyStrings();

			// This is an example of how you can prevent the new, add and delete buttons from showing up
			AllowAdd = false;
			AllowEdit = false;
			AllowDelete = false;

			FinishConstructorInitialization();

			RebuildExpression();
		}

		private void BuildColumnDescriptors()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange
			(new[] {
					new GridColumnDescriptor(StaffBillingRateEntity.StaffBillingRateKey) { IsKeyValue = true },
					GridColumnDescriptor.ForString(Fields.BillingRateTypeDescription.Name, () => ControlStrings.StaffBillingRatesSearchTextBox_RateColumnHeader)
			});
		}

		public override void PerformTranslation()
		{
			BuildColumnDescriptors();
			base.PerformTranslation();
		}

		[CanBeNull]
		public object FilterByStaffKey
		{
			get { return _filterByStaffKey; }
			set
			{
				if (_filterByStaffKey != value)
				{
					_filterByStaffKey = value;
					RebuildExpression();
				}
			}
		}

		[CanBeNull]
		public object FilterByEffectiveDate
		{
			get { return _filterByEffectiveDate; }
			set
			{
				if (_filterByEffectiveDate != value)
				{
					_filterByEffectiveDate = value;
					RebuildExpression();
				}
			}
		}

		public bool FilterAllowFixed
		{
			get { return _filterAllowFixed; }
			set
			{
				if (_filterAllowFixed != value)
				{
					_filterAllowFixed = value;
					RebuildExpression();
				}
			}
		}

		private void RebuildExpression()
		{
			Expression linkExp = null;

			// Anything other than a boxed int, including null, filters on staff key -1, so a
			// missing key does not widen the list to every staff member's rates.
			if (_filterByStaffKey is int)
			{
				linkExp &= Fields.StaffRateTableStaffKey == ((int)_filterByStaffKey);
			}
			else linkExp &= Fields.StaffRateTableStaffKey == -1;

			// The effective date condition is added only when a DateTime is set; otherwise rates
			// of every effective date for the staff key remain.
			if (_filterByEffectiveDate is DateTime)
			{
				linkExp &= Fields.StaffRateTableEffectiveDate == ((DateTime)_filterByEffectiveDate);
			}
			// The OR is applied after the AND chain, so the constant row is kept whatever the
			// staff and date. Example: staff 12, a date D and fixed allowed give (staff = 12 AND
			// date = D) OR key = 0.
			if (_filterAllowFixed)
			{
				linkExp |= Fields.StaffBillingRateKey == 0;
			}

			// The constant row has key 0, the translated fixed-rate description, and a null staff
			// key and date, so without the OR above the staff condition does not select it. Its
			// text is given the case-insensitive, accent-sensitive Latin1_General collation.
			SearchTextParent.CustomExpression = Entities.StaffBillingRate.DropAllBut
			(
					Fields.StaffBillingRateKey,
					Fields.BillingRateTypeDescription,
					Fields.StaffRateTableStaffKey,
					Fields.StaffRateTableEffectiveDate
			)
					.Union(
							Expression.Constant(Expression.TrueTable.Extend(Fields.StaffBillingRateKey, 0)
									.Extend(Fields.BillingRateTypeDescription, new Expression(EnumCache.GetTranslatedEnumDescription(RateType.FixedRate)).Collate("Latin1_General_CI_AS"))
									.Extend(Fields.StaffRateTableStaffKey, DBNull.Value)
									.Extend(Fields.StaffRateTableEffectiveDate, DBNull.Value))
					)
					.Restrict(linkExp);
		}
	}
}
