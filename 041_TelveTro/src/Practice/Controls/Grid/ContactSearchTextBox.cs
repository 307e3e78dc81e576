using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using FieldReference = TelveTro.Common.DataService.FieldReference;

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// Springboard ultratextbox for the contact table
	/// </summary>
	/// <remarks>
	/// <para>
	/// Creates the spring board drop down to query and retrieve the contact table. Further documentation in the implemented base class 
	/// <see cref="SearchUltraTextEditor"/>
	/// </para>
	/// </remarks>
	public class ContactSearchTextBox : SearchUltraTextEditor
	{
		#region Class Variables

		/// <summary>
		/// Static, so it is shared by all contact boxes and read only in the constructor; register
		/// it before any box is constructed.
		/// </summary>
		private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;
		private int[] _filterByAdditonalContactKeyArray;
		private bool _filterByContactEditMultipleOfficeSecurity;
		private int? _filterByChildrenOfKey;
		private Privilege _filterByContactOfficeAssociationPrivilege;
		private Tuple<Privilege, Privilege, Privilege> _filterByNoOfficePrivileges;
		private bool _filterByContactViewMultipleOfficeSecurity;

		#endregion
		#region Constructors

		/// <summary>
		/// Default constructor that provides the initialization to the base class
		/// </summary>
		public ContactSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer { Entity = ContactEntity.Instance, Columns = new List<GridColumnDescriptor>(Columns) };

			SearchTextParent.AutoCompleter = new ContactAutoCompleter();
			SearchTextParent.TableName = "Contact";
			SearchTextParent.ChildKeyMember = "contact_KEY";
			SearchTextParent.ChildIdMember = "file_as";
			SearchTextParent.ChildDescriptionMember = "company";
			// contact_type_KEY picks the row image from Images. Types not in the dictionary get no
			// icon.
			SearchTextParent.ChildImageIndexMember = "contact_type_KEY";
			SearchTextParent.Images = new Dictionary<int, Image>
				{
					{(int) ContactType.Office, ContactTypeImage.GetContactTypeImage(ContactType.Office)},
					{(int) ContactType.Client, ContactTypeImage.GetContactTypeImage(ContactType.Client)},
					{(int) ContactType.Staff, ContactTypeImage.GetContactTypeImage(ContactType.Staff)},
					{(int) ContactType.Standalone, ContactTypeImage.GetContactTypeImage(ContactType.Standalone)}
				};
			OnTheFlyStrings = new ContactOnTheFlyStrings();

			// Handle create new contact on the fly
			if (CreateOnTheFlyScreenDelegate == null)
			{
				CreateScreenDelegate = null;
			}
			else
			{
				CreateScreenDelegate = CreateContactOnTheFly;
			}
			DefaultMaxLength = PracticeSchema.ContactEntity.DescriptionColumnDescriptor.Precision;

			var authorization = ServiceManager.TryGetCurrentAuthorization;
			if (authorization != null)
			{
				AllowAdd = authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Contact_Standalone_Edit);
				// Any one of the four edit privileges enables editing. Add needs the standalone
				// edit privilege specifically.
				AllowEdit = authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Contact_Office_Edit)
				            || authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Contact_Staff_Edit)
				            || authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Contact_Client_Edit)
				            || authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Contact_Standalone_Edit);

				// Delete follows edit, so a user who can edit any kind of contact can also delete.
				AllowDelete = AllowEdit;
			}

			// Setup type of column icon
			InitializeLayout += ContactSearchTextBox_InitializeLayout;

			// Add type of icon formatting
			InitializeRowPaged += ContactSearchTextBox_InitializeRowPaged;

			FinishConstructorInitialization();
		}

		/// <summary>
		/// Virtual so a subclass can change the columns. A new array per call lets
		/// PerformTranslation rebuild them with current captions.
		/// </summary>
		protected virtual IEnumerable<GridColumnDescriptor> Columns
		{
			get
			{
				return new[]
					       {
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ContactEntity.ContactKeyColumnDescriptor)
							       {
								       IsKeyValue = true
							       },
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ContactEntity.ContactTypeKeyColumnDescriptor)
							       {
								       Label = String.Empty,
								       Width = 0
							       },
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ContactEntity.ContactTypeDescriptionColumnDescriptor)
							       {
								       Label = ControlStrings.ContactSearchTextBox_TypeColumnHeader
							       },
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ContactEntity.FileAsColumnDescriptor)
							       {
								       Label = ControlStrings.ContactSearchTextBox_FileAsColumnHeader,
								       Width = 4
							       },
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ContactEntity.CompanyColumnDescriptor)
							       {
								       Label = ControlStrings.ContactSearchTextBox_CompanyColumnHeader,
								       Width = 4
							       }
					       };
			}
		}

		public override void PerformTranslation()
		{
			// Clear first so repeated translation does not stack duplicate columns.
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(Columns);

			base.PerformTranslation();
		}
		#endregion
		#region Properties

		/// <summary>
		/// The delegate to run to create a new screen of this type on the fly from this textbox
		/// </summary>
		static public OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get { return _createOnTheFlyScreenDelegate; }
			set { _createOnTheFlyScreenDelegate = value; }
		}

		/// <summary>
		/// Restricts the contacts returned to only the specified additional contact keys
		/// </summary>
		[DefaultValue(null)]
		public int[] FilterByAdditionalContactKeyArray
		{
			get { return _filterByAdditonalContactKeyArray; }
			// There is no change check here, unlike the other setters: every assignment rebuilds
			// the filter, even the same array.
			set
			{
				_filterByAdditonalContactKeyArray = value;
				RebuildSystemFilter();
			}
		}

		/// <summary>
		/// Restricts the contacts returned to the specified contact and its child contacts
		/// </summary>
		[DefaultValue(null)]
		public int? FilterByChildrenOfKey
		{
			get
			{
				return _filterByChildrenOfKey;
			}
			set
			{
				if (_filterByChildrenOfKey != value)
				{
					_filterByChildrenOfKey = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Restricts the contacts returned to only those who are somehow associated with the offices the user has access to with the specified privilege
		/// <para>
		/// Example:  All employee contacts are associated with the office their ParentStaff has an association to.  If the passed privilege extensions are:
		/// "MOSS", "MOSO", only employee contacts for who the user has multiple office access will be returned
		/// </para>
		/// </summary>
		[DefaultValue(null)]
		public Privilege FilterByContactOfficeAssociationPrivilege
		{
			get { return _filterByContactOfficeAssociationPrivilege; }
			set
			{
				if (_filterByContactOfficeAssociationPrivilege != value)
				{
					_filterByContactOfficeAssociationPrivilege = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// A tuple containing the privileges to apply to the query when calling this methods as if either the extension 0 or extension 1 was set
		/// <para>
		/// This allows the user to select a view privilege, and if they do not have access to the office they can select an edit privilege instead if they have it
		/// </para>
		/// </summary>
		[DefaultValue(null)]
		public Tuple<Privilege, Privilege, Privilege> FilterByContactNoOfficePrivileges
		{
			get { return _filterByNoOfficePrivileges; }
			set
			{
				// Equals is used because Tuple compares its items. A new tuple holding the same
				// privileges therefore does not trigger a rebuild.
				if (!Equals(_filterByNoOfficePrivileges, value))
				{
					_filterByNoOfficePrivileges = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Marks whether to restrict contacts to those associated with the user's offices
		/// </summary>
		[DefaultValue(false)]
		public virtual bool FilterByContactViewMultipleOfficeSecurity
		{
			get
			{
				return _filterByContactViewMultipleOfficeSecurity;
			}
			set
			{
				if (_filterByContactViewMultipleOfficeSecurity != value)
				{
					_filterByContactViewMultipleOfficeSecurity = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Marks whether to restrict contacts to those associated with the user's office, and whether the privilege allows also separately controlling by client engagement
		/// </summary>
		[DefaultValue(false)]
		public virtual bool FilterByContactEditMultipleOfficeSecurity
		{
			get
			{
				return _filterByContactEditMultipleOfficeSecurity;
			}
			set
			{
				if (_filterByContactEditMultipleOfficeSecurity != value)
				{
					_filterByContactEditMultipleOfficeSecurity = value;
					RebuildSystemFilter();
				}
			}
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Expects the band to hold a column named contact_type__description; the indexer throws
		/// when it is absent.
		/// </summary>
		public static void SetupTypeIconColumn(UltraGridBand band)
		{
			var contactTypeColumn = band.Columns["contact_type__description"];
			contactTypeColumn.CellActivation = Activation.NoEdit;
			contactTypeColumn.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
			// The cell stays read-only and its icon is drawn centered at full opacity.
			contactTypeColumn.CellAppearance.ForegroundAlpha = Infragistics.Win.Alpha.Opaque;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Restricts the contacts to those that are not inactive
		/// <para>Applies the additional key, children and office security restrictions that are set</para>
		/// </summary>
		protected virtual void RebuildSystemFilter()
		{
			// Rebuild filter
			Expression filter = Fields.ContactStatusKey != ContactStatus.Inactive;

			if (_filterByAdditonalContactKeyArray != null && _filterByAdditonalContactKeyArray.Length > 0)
			{
				Expression inKeyExpression = null;

				// The keys are ORed together. For example, {3, 8} gives contact_KEY == 3 OR
				// contact_KEY == 8, which is then ANDed onto the status filter.
				foreach (int contactKey in _filterByAdditonalContactKeyArray)
				{
					inKeyExpression = Expression.Or(inKeyExpression,
						new FieldReference("contact_KEY") == contactKey);
				}

				if (!ReferenceEquals(inKeyExpression, null))
				{
					filter = Expression.And(filter, inKeyExpression);
				}
			}

			if (_filterByChildrenOfKey.HasValue)
			{
				// The result holds the parent itself unless its type is Other, plus every child
				// linked to it through AdditionalContact.
				filter &= ((Fields.ContactTypeKey != ContactType.Standalone & Fields.ContactKey == _filterByChildrenOfKey.Value)
					| Fields.ContactKey.In(Entities.AdditionalContact
						.Restrict(Fields.ParentContactKey == _filterByChildrenOfKey.Value)
						.DropAllBut(Fields.ChildContactKey)));
			}

			if (_filterByNoOfficePrivileges != null)
			{
				// Item1, Item2 and Item3 are passed in tuple order, so the order of the tuple's
				// items decides which privilege goes in which slot.
				var restriction = Contact.OfficeSecurityRestriction(ServiceManager.CurrentDataService.Authorization,
					_filterByNoOfficePrivileges.Item1, _filterByNoOfficePrivileges.Item2, _filterByNoOfficePrivileges.Item3, Fields.ContactKey);
				filter &= restriction;
			}

			if (_filterByContactViewMultipleOfficeSecurity)
			{
				filter &= Contact.GetMultipleOfficeViewRestriction(ServiceManager.CurrentDataService);
			}

			// The view and edit restrictions can both be on; they are ANDed, so a contact must
			// pass both.
			if (_filterByContactEditMultipleOfficeSecurity)
			{
				filter &= Contact.GetMultipleOfficeEditRestriction(ServiceManager.CurrentDataService);
			}

			SystemFilter = filter;
		}

		private void ContactSearchTextBox_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			InitializeLayoutOnDropDown(e);
		}

		private void ContactSearchTextBox_InitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
		{
			InitializeRowPagedOnDropDown(e);
		}

		protected virtual void InitializeRowPagedOnDropDown(SearchResultsControl.InitializeRowPagedEventArgs e)
		{
			// Passes the description column name so row icons are applied to the same column
			// SetupTypeIconColumn formats.
			ContactMultipleSelectionScreen.InitializeRowPaged(e, "contact_type__description");
		}

		protected virtual void InitializeLayoutOnDropDown(InitializeLayoutEventArgs e)
		{
			// Only the first band is set up; the dropdown is expected to have a single band.
			SetupTypeIconColumn(e.Layout.Bands[0]);
		}

		private Control CreateContactOnTheFly(object selectedPrimaryKey)
		{
			// Create new contact with the UI and return it
			return CreateOnTheFlyScreenDelegate(this);
		}

		#endregion
	}
}
