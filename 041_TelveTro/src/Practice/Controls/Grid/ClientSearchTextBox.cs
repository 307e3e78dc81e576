using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using FieldReference = TelveTro.Common.DataService.FieldReference;

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// Springboard search ultratextbox for the client entity
	/// </summary>
	/// <remarks>
	/// <para>
	/// Provides out of the box behaviors designed for the client entity. Behavioral information is in the base classes. 
	/// Additionally this class provides limited security validation. Because security can be applied to clients via offices,
	/// anytime the user picks an existing client, validation is performed to make sure the user has multiple office view rights
	/// </para>
	/// </remarks>
	public class ClientSearchTextBox : SearchUltraTextEditor
	{
		#region Class Variables

		/// <summary>
		/// Static, so one assignment covers every client box; the constructor reads it only once,
		/// so it must be set before any box is created.
		/// </summary>
		private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;
		private Privilege _filterByOtherOfficeSecurityPrivilege;
		private Privilege _filterByOtherOfficeOrEngagementSecurityPrivilege;
		private object _filterByPrincipalClientKey;
		private object _filterAvailableParentsForClientKey;
		private bool _filterActiveOnly;
		private bool _filterByNotLeft;
		private bool? _filterAdministrative;
		private IEnumerable<int> _filterByExcludeClientKeys;

		#endregion
		#region Constructors

		/// <summary>
		/// Default constructor that provides the initialization to the base class
		/// </summary>
		public ClientSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer { Entity = TelveTro.PracticeSchema.ClientEntity.Instance, Columns = new List<GridColumnDescriptor>(Columns) };

			SearchTextParent.AutoCompleter = new ClientAutoCompleter();
			SearchTextParent.TableName = "Client";
			SearchTextParent.ChildKeyMember = "client_KEY";
			SearchTextParent.ChildIdMember = "client_id";
			SearchTextParent.ChildDescriptionMember = "description";
			OnTheFlyStrings = new ClientOnTheFlyStrings();

			// Handle create new client on the fly
			if (CreateOnTheFlyScreenDelegate == null)
			{
				// With no screen delegate registered, creating a client on the fly stays off for
				// this instance, even if the delegate is set later.
				CreateScreenDelegate = null;
			}
			else
			{
				CreateScreenDelegate = CreateClientOnTheFly;
			}
			DefaultMaxLength = PracticeSchema.ClientEntity.DescriptionColumnDescriptor.Precision;

			// Authorization may be missing (for example in the designer), in which case the Allow
			// flags keep their base defaults.
			var authorization = ServiceManager.TryGetCurrentAuthorization;
			if (authorization != null)
			{
				AllowAdd = authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Client_Add);
				// Edit is gated on the view privilege, not an edit privilege; EditEntry then also
				// checks office view rights.
				AllowEdit = authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Client_View);
				AllowDelete = authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_GalsaVellete);
			}

			FinishConstructorInitialization();
		}

		#endregion

		#region Properties

		static private IEnumerable<GridColumnDescriptor> Columns
		{
			get
			{
				// A fresh array on each call lets PerformTranslation rebuild the columns so the
				// LabelGetter captions are read again in the current UI culture.
				return new[]
					       {
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ClientEntity.ClientKeyColumnDescriptor)
							       {
								       IsKeyValue = true
							       },
						       new GridColumnDescriptor(TelveTro.PracticeSchema.ClientEntity.ClientIdColumnDescriptor)
							       {
								       LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client", "client_id"),
								       SortOption = GridColumnSortOption.Normal
							       },

						       new GridColumnDescriptor(TelveTro.PracticeSchema.ClientEntity.DescriptionColumnDescriptor)
							       {
								       LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client", "description"),
								       Width = 2
							       }
					       };
			}
		}

		public override void PerformTranslation()
		{
			// Clear before AddRange, or each translation would append a duplicate set of columns.
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(Columns);

			base.PerformTranslation();
		}

		/// <summary>
		/// The delegate to run to create a new screen of this type on the fly from this textbox
		/// </summary>
		static public OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get { return _createOnTheFlyScreenDelegate; }
			set { _createOnTheFlyScreenDelegate = value; }
		}

		/// <summary>
		/// Filters the dropdown by principal client key
		/// </summary>
		[DefaultValue(null)]
		public object FilterByPrincipalClientKey
		{
			get { return _filterByPrincipalClientKey; }
			set
			{
				// Reference comparison on the boxed object: a new boxed int with the same value
				// still counts as a change and rebuilds the filter.
				if (_filterByPrincipalClientKey != value)
				{
					_filterByPrincipalClientKey = value;
					// The principal and available-parents filters exclude each other; setting one
					// clears the other so only one parent rule reaches the filter.
					_filterAvailableParentsForClientKey = null;

					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Ensures only principal/non-principal clients that aren't this client
		/// <para>
		/// will get returned
		/// </para>
		/// </summary>
		[DefaultValue(null)]
		public object FilterAvailableParentsForClientKey
		{
			get { return _filterAvailableParentsForClientKey; }
			set
			{
				if (_filterAvailableParentsForClientKey != value)
				{
					_filterAvailableParentsForClientKey = value;
					// Clearing the principal key keeps the two parent filters from being combined.
					_filterByPrincipalClientKey = null;

					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Filters the dropdown by active clients only
		/// </summary>
		[DefaultValue(false)]
		public bool FilterActiveOnly
		{
			get { return _filterActiveOnly; }
			set
			{
				if (_filterActiveOnly != value)
				{
					_filterActiveOnly = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Filter clients by no date left
		/// </summary>
		[DefaultValue(false)]
		public bool FilterByNotLeft
		{
			get { return _filterByNotLeft; }
			set
			{
				if (_filterByNotLeft != value)
				{
					_filterByNotLeft = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// If filtering by administrative only clients
		/// </summary>
		[DefaultValue(null)]
		public bool? FilterAdministrative
		{
			get { return _filterAdministrative; }
			set
			{
				if (_filterAdministrative != value)
				{
					_filterAdministrative = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Privilege passed to the OfficeSecurityRestriction
		/// </summary>
		[DefaultValue(null)]
		public Privilege FilterByOtherOfficeSecurityPrivilege
		{
			get { return _filterByOtherOfficeSecurityPrivilege; }
			set
			{
				if (_filterByOtherOfficeSecurityPrivilege != value)
				{
					_filterByOtherOfficeSecurityPrivilege = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Privilege passed to the OfficeSecurityRestriction
		/// </summary>
		[DefaultValue(null)]
		public Privilege FilterByOtherOfficeSecurityPrivilegeOrEngagement
		{
			get { return _filterByOtherOfficeOrEngagementSecurityPrivilege; }
			set
			{
				if (_filterByOtherOfficeOrEngagementSecurityPrivilege != value)
				{
					_filterByOtherOfficeOrEngagementSecurityPrivilege = value;
					RebuildSystemFilter();
				}
			}
		}


		/// <summary>
		/// Client keys to be excluded from the clients list
		/// </summary>
		[DefaultValue(null)]
		public IEnumerable<int> FilterByExcludeClientKeys
		{
			get { return _filterByExcludeClientKeys; }
			set
			{
				if (value != null)
				{
					// The sequence is materialized once so later enumeration in the filter and in
					// the key check sees a fixed set. Because it is a new array, the comparison
					// below always counts a non-null assignment as a change.
					value = value.ToArray();
				}

				if (_filterByExcludeClientKeys != value)
				{
					_filterByExcludeClientKeys = value;

					// Resets the key if it is excluded
					var key = Key as int?;
					// If the current selection is now excluded it is cleared, so the box never
					// shows a client the filter would hide. For example, with Key 12 and
					// exclusions {5, 12}, Key becomes null.
					if (key.HasValue && (null != value && value.Any(clientKey => clientKey == key.Value)))
					{
						Key = null;
					}

					RebuildSystemFilter();
				}
			}
		}

		#endregion

		#region Control Event Handlers

		protected override void EditEntry(object itemValue)
		{
			// Before editing a client, ensure we have correct office view rights to the client entity
			var dataService = ServiceManager.CurrentDataService;

			// The delegate runs the office lookup only when HasOfficeRights needs it. It returns
			// null when the client has no office or no row is found.
			bool hasOfficeRights = Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_Client_View_MOSS, Privileges.CSP_Data_Client_View_MOSO,
				() =>
					{
						// API can only query for one client at a time, however the security check we are doing doesn't care about what client we query for,
						// only the client's office
						var query = Entities.Client
							.Restrict(Fields.ClientKey == (int) itemValue)
							.DropAllBut(Fields.OfficeKey);

						// The cast assumes itemValue is a boxed int; any other key type throws
						// here.
						return dataService.QueryScalar(query) as int?;
					}
				);

			if (!hasOfficeRights)
			{
				var message = StringFormatter.Format(ControlStrings.ClientSearchTextBox_InsufficientMultiOfficeViewPrivilegesPrompt,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Clients).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Offices).Plural);

				// Invalid rights, so just throw up an information message to the user
				MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				// All valid, continue as normal
				base.EditEntry(itemValue);
			}
		}

		#endregion

		#region Private Methods

		private void RebuildSystemFilter()
		{
			// Starting from null relies on Expression.And treating a null operand as absent, so
			// the first condition stands alone.
			Expression filter = null;

			// A non-int key is ignored, so no parent filter is applied at all. The
			// available-parents rule wins when both keys are set.
			if (_filterAvailableParentsForClientKey != null && _filterAvailableParentsForClientKey is int)
			{
				// A principal client is one whose principal key points to itself. The client being
				// edited is excluded so it cannot be its own parent.
				filter = Expression.And(filter, Fields.PrincipalClientKey == Fields.ClientKey);
				filter = Expression.And(filter, Fields.ClientKey != Convert.ToInt32(_filterAvailableParentsForClientKey));
				filter = Expression.And(filter, Expression.IsNull(Fields.DateLeft));
			}
			else if (_filterByPrincipalClientKey != null && _filterByPrincipalClientKey is int)
			{
				filter = Expression.And(filter, Fields.PrincipalClientKey == Convert.ToInt32(_filterByPrincipalClientKey));
				filter = Expression.And(filter, Expression.IsNull(Fields.DateLeft));
			}

			if (_filterActiveOnly)
			{
				filter = Expression.And(filter, Fields.ClientStatusKey == ClientStatus.Active);
			}

			if (_filterByNotLeft)
			{
				// This duplicates the DateLeft check from the parent filters by column name;
				// applying both is harmless.
				filter = Expression.And(filter, Expression.IsNull(new FieldReference("date_left")));
			}

			if (_filterByOtherOfficeSecurityPrivilege != null)
			{
				// The plain office privilege takes precedence; the office-or-engagement
				// restriction is used only when the first privilege is null.
				filter = filter & Staff.OfficeSecurityRestriction(ServiceManager.CurrentDataService, _filterByOtherOfficeSecurityPrivilege, Fields.OfficeKey, null);
			}
			else if (_filterByOtherOfficeOrEngagementSecurityPrivilege != null)
			{
				filter = filter & Staff.OfficeSecurityClientEngagementRestriction(ServiceManager.CurrentDataService);
			}

			if (_filterAdministrative.HasValue)
			{
				if (_filterAdministrative.Value)
				{
					// A null value means administrative and non-administrative clients both stay
					// in the list.
					filter = filter & Fields.ClientClassKey == ClientClass.Administrative;
				}
				else
				{
					filter = filter & Fields.ClientClassKey != ClientClass.Administrative;
				}
			}

			if (_filterByExcludeClientKeys != null)
			{
				// Each key is wrapped as a literal Expression. An empty exclusion set still
				// produces a NotIn with no values.
				filter = filter & Fields.ClientKey.NotIn(_filterByExcludeClientKeys.Select(key => new Expression(key)).ToArray());
			}

			// Assigning replaces the whole previous filter, so every setter must rebuild from all
			// the current fields.
			SystemFilter = filter;
		}

		private Control CreateClientOnTheFly(object selectedPrimaryKey)
		{
			// Create new client with the UI and return it
			return CreateOnTheFlyScreenDelegate(this);
		}

		#endregion
	}
}
