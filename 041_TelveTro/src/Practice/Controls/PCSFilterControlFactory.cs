/*
 * Supplies filter UI for practice lookup lists. Given a list name, it returns a single-value
 * editor or a multiple-selection form, or null for a name it does not handle. Most single-value
 * lookups become TranslatedDescriptionDropDownList controls built and sized by one helper; the
 * exception is a custom value shown as a checkbox. IsContactFilter recognises contact filters and
 * is shared by the form lookup and the display-column lookup, so the two make the same decision.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls.Filters;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Controls
{
	public class PCSFilterControlFactory : IModuleFilterControlFactory
	{
		private readonly string _factoryName;

		public PCSFilterControlFactory(string factoryName)
		{
			this._factoryName = factoryName;
		}

		#region IFilterControlFactory Members

		public string Name
		{
			get { return _factoryName; }
		}

		/// <summary>
		/// List names are matched by exact, case-sensitive string equality.
		/// </summary>
		public IValueControl GetFilterSingleSelectionControl(string lookupListName, string lookupValueMember, string lookupDisplayMember, FilterControlUsage filterControlUsage)
		{
			// The checkbox control is used only when the list is Custom_Value and the value member
			// is the checkbox marker; any other Custom_Value lookup falls through to null.
			if (lookupListName == "Custom_Value" && lookupValueMember == CustomValueEntity.CustomValueAsCheckbox)
			{
				var _control = new CheckedValueControl();
				_control.Width = _control.PreferredWidth;
				_control.Height = 21;

				return _control;
			}
			else if (lookupListName == "Contact_Type")
			{
				// Restricts the drop-down to contact types whose key is no greater than
				// Standalone's integer value.
				string _rowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} <= {1}", ContactTypeEntity.ContactTypeKey, (int)ContactType.Standalone);
				var _lookupDropDownList = CreateTranslatedDescriptionDropDownList("Contact_Type",
					ContactTypeEntity.ContactTypeKey, ContactTypeEntity.Description, _rowFilter);
				return _lookupDropDownList;
			}
			else if (lookupListName == "Interaction_Type")
			{
				var _lookupDropDownList = CreateTranslatedDescriptionDropDownList("Interaction_Type",
					InteractionTypeEntity.InteractionTypeKey, InteractionTypeEntity.Description, string.Empty);
				return _lookupDropDownList;
			}
			else if (lookupListName == "Referral_Type")
			{
				var _lookupDropDownList = CreateTranslatedDescriptionDropDownList("Referral_Type",
					ReferralTypeEntity.ReferralTypeKey, ReferralTypeEntity.Description, string.Empty);
				return _lookupDropDownList;
			}
			else if (lookupListName == "Schedule_Item_Type")
			{
				var _lookupDropDownList = CreateTranslatedDescriptionDropDownList("Schedule_Item_Type",
					ScheduleItemTypeEntity.ScheduleItemTypeKey, ScheduleItemTypeEntity.Description, string.Empty);
				return _lookupDropDownList;
			}
			else if (lookupListName == "Staff_Assignment_Method")
			{
				var _lookupDropDownList = CreateTranslatedDescriptionDropDownList("Staff_Assignment_Method",
					StaffAssignmentMethodEntity.StaffAssignmentMethodKey, StaffAssignmentMethodEntity.Description, string.Empty);
				return _lookupDropDownList;
			}

			return null;
		}

		public IMultipleSelectionForm GetFilterMultipleSelectionForm(string listName, string filterColumn)
		{
			// Tested first, so a filterColumn of contact_KEY yields the contact form even when
			// listName names another list, such as Contact_Type.
			if (IsContactFilter(listName, filterColumn))
			{
				return new ContactMultipleSelectionForm();
			}
			else if (listName == "Contact_Type")
			{
				// Unlike the single-selection drop-down, which uses a key bound, this form offers
				// exactly these four contact types.
				Expression _rowFilter = Fields.ContactTypeKey.In(ContactType.Client, ContactType.Standalone, ContactType.Staff, ContactType.Office);
				return new TranslatedDescriptionMultipleSelectionForm(ContactTypeEntity.Description, _rowFilter);
			}
			else if (listName == "Education_Accountancy_Category")
			{
				return new FilterMultipleSelectionForm(EducationAccountancyCategorySearchTextBox.Columns);
			}
			else if (listName == "Education_Accountancy_Type")
			{
				return new FilterMultipleSelectionForm(EducationAccountancyTypeSearchTextBox.Columns);
			}
			else if (listName == "Engagement")
			{
				// SystemFilter keeps only engagements whose client id is not empty.
				return new FilterMultipleSelectionForm(EngagementClientSearchTextBox.Columns) { 
                    SystemFilter = Fields.ClientClientId != ""
                };
			}
			else if (listName == "Interaction_Type")
			{
				return new TranslatedDescriptionMultipleSelectionForm(InteractionTypeEntity.Description, null);
			}
			else if (listName == "Portal_User_Type")
			{
				return new TranslatedDescriptionMultipleSelectionForm(PortalUserTypeEntity.Description, null);
			}
			else if (listName == "Project")
			{
				return new FilterMultipleSelectionForm(ProjectClientSearchTextBox.Columns);
			}
			else if (listName == "Referral_Type")
			{
				return new TranslatedDescriptionMultipleSelectionForm(ReferralTypeEntity.Description, null);
			}
			else if (listName == "Schedule_Item_Type")
			{
				return new TranslatedDescriptionMultipleSelectionForm(ScheduleItemTypeEntity.Description, null);
			}
			else if (listName == "Staff_Assignment_Method")
			{
				return new TranslatedDescriptionMultipleSelectionForm(StaffAssignmentMethodEntity.Description, null);
			}

			return null;
		}

		public string GetFilterDisplaySelectedColumnName(string listName, string filterColumn)
		{
			if (IsContactFilter(listName, filterColumn))
			{
				// Uses the same contact test as GetFilterMultipleSelectionForm, so selections made
				// in the contact form are displayed by their file_as column.
				return "file_as";
			}
			return null;
		}

		private static bool IsContactFilter(string listName, string filterColumn)
		{
			return filterColumn == "contact_KEY" || listName == "Contact";
		}

		private static TranslatedDescriptionDropDownList CreateTranslatedDescriptionDropDownList(string listName, string valueMember, string displayMemberToTranslate, string rowFilter)
		{
			var _ddl = new TranslatedDescriptionDropDownList(listName, valueMember, displayMemberToTranslate, rowFilter);
			// Text is cleared so that a new list starts with no value; the height of 21 matches
			// the checkbox control built above.
			_ddl.Text = string.Empty;
			_ddl.Width = 100;
			_ddl.Height = 21;

			return _ddl;
		}

		#endregion
	}
}
