using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using Expr = TelveTro.Common.DataService.Expression;

using InitializeRowPagedEventArgs = TelveTro.Common.Controls.SetupView.SearchResultsControl.InitializeRowPagedEventArgs;

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// Drop-down contact search whose results are split into ordered sections by the groupByOrder
	/// column; this class also acts as the data filter that turns a section number into its header
	/// text.
	/// </summary>
	public sealed class ContactGroupedSearchTextBox : ContactSearchTextBox, IEditorDataFilter
	{
		/// <summary>
		/// Section numbers double as the groupByOrder sort value, so sections appear in this
		/// numeric order and custom elements sort among them by their group number.
		/// </summary>
		public const int ClientsContactGroupByKey = 1;
		public const int PrimaryContactGroupByKey = 2;
		public const int AdditionalContactsGroupByKey = 3;
		public const int AllContactsGroupByKey = 4;

		/// <summary>
		/// Must match the name of the hidden column added last in Columns, since
		/// RebuildSystemFilter extends every section with this field and the layout groups on it.
		/// </summary>
		private const String GroupByOrderColumnName = "groupByOrder";

		private readonly UltraTextEditor _groupByColumnTextEditor;
		private Int32? _groupByContactKey;

		// The flat datatable is convenient because we only want to show each
		// section when it is non-empty, and we don't know how many sections
		// there will be.
		private readonly Dictionary<Int32, List<DataRow>> _customElementsData;
		private DataTable _customElementsTable;
		private DataSet _cachedDataSet = null;

		private Boolean _filterByContactViewMultipleOfficeSecurity = false;
		private Boolean _filterByContactEditMultipleOfficeSecurity = false;

		#region Constructor
		public ContactGroupedSearchTextBox()
		{
			_customElementsData = new Dictionary<Int32, List<DataRow>>();

			_groupByColumnTextEditor = new UltraTextEditor { DataFilter = this };
			// Columns is copied into a new list here so PerformTranslation can clear and refill it
			// with freshly translated labels.
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = ContactEntity.Instance,
				MinimumSize = new System.Drawing.Size(300, 200),
				Columns = new List<GridColumnDescriptor>(Columns),
			};

			RebuildSystemFilter();
		}
		#endregion Constructor

		/// <summary>
		/// A new set of descriptors is built on every read, so labels pick up the current
		/// translation; each row is ordered by the hidden groupByOrder column first.
		/// </summary>
		protected override IEnumerable<GridColumnDescriptor> Columns
		{
			get
			{
				return new[]
				{
					new GridColumnDescriptor(ContactEntity.ContactKeyColumnDescriptor)
						{ IsKeyValue = true },
					new GridColumnDescriptor(ContactEntity.ContactTypeKeyColumnDescriptor)
						{ Label = String.Empty, Width = 0 },
					new GridColumnDescriptor(ContactEntity.ContactTypeDescriptionColumnDescriptor)
						{ Label = String.Empty, Width = 1 },
					new GridColumnDescriptor(ContactEntity.FileAsColumnDescriptor)
						{ Label = ControlStrings.ContactGroupedSearchTextBox_FileAsColumnHeader, Width = 4 },
					new GridColumnDescriptor(ContactEntity.CompanyColumnDescriptor)
						{ Label = ControlStrings.ContactGroupedSearchTextBox_CompanyColumnHeader, Width = 4 }, 
					new GridColumnDescriptor(
						new DataColumnDescriptor(GroupByOrderColumnName, SqlDbType.Int, 1, 1, String.Empty)) 
						{ Label = String.Empty, Width = 0, RequiredSortColumn = true }
				};
			}
		}

		#region Public Properties
		/// <summary>
		/// Setting this always rebuilds the search expression, even when the value is unchanged.
		/// </summary>
		[DefaultValue(null)]
		public Int32? GroupByContactKey
		{
			get { return _groupByContactKey; }
			set
			{
				_groupByContactKey = value;
				RebuildSystemFilter();
			}
		}

		/// <summary>
		/// Rows in this data set take precedence over the database when building the client and
		/// additional-contact sections, so uncommitted edits appear in the results.
		/// </summary>
		[DefaultValue(null)]
		public DataSet CachedDataSet
		{
			get { return _cachedDataSet; }
			set
			{
				_cachedDataSet = value;
				if (_cachedDataSet == null)
					return;

				// Both tables are required up front because RebuildSystemFilter indexes them
				// without checking; assigning null turns the cache off instead.
				if (!_cachedDataSet.Tables.Contains(ContactEntity._TableName))
					throw new InvalidOperationException(string.Format("Cached data set must contain {0} table", ContactEntity._TableName));
				if (!_cachedDataSet.Tables.Contains(AdditionalContactEntity._TableName))
					throw new InvalidOperationException(string.Format("Cached data set must contain {0} table", AdditionalContactEntity._TableName));
			}
		}

		// Need to override these just to make the Designer happy - otherwise
		// it won't show the "...Security" in the Property tab
		[DefaultValue(false)]
		public override Boolean FilterByContactViewMultipleOfficeSecurity
		{
			get { return _filterByContactViewMultipleOfficeSecurity; }
			set
			{
				// Rebuilds only on a real change, since each rebuild replaces the whole search
				// expression.
				if (_filterByContactViewMultipleOfficeSecurity != value)
				{
					_filterByContactViewMultipleOfficeSecurity = value;
					RebuildSystemFilter();
				}
			}
		}

		[DefaultValue(false)]
		public override Boolean FilterByContactEditMultipleOfficeSecurity
		{
			get { return _filterByContactEditMultipleOfficeSecurity; }
			set
			{
				if (_filterByContactEditMultipleOfficeSecurity != value)
				{
					_filterByContactEditMultipleOfficeSecurity = value;
					RebuildSystemFilter();
				}
			}
		}
		#endregion Public Properties

		protected override void RebuildSystemFilter()
		{
			// We need to execute the "Group By" SQL on the server
			// so we can easily do the Order By, while still allowing
			// the user to type in a search string for "File As", per 
			// PP#30716.  We can no longer have the search text actually 
			// set the Group By order -  for example, we no longer can 
			// put the Client section in first when they type in "C" 
			// just because there *might be* some contacts who don't 
			// have clients, so just in case, we go to the specific
			// matching contacts and set their groupByOrder to '4'

			// We will use union for each subexpression, and try to
			// avoid ever needing to project away the SQL columns that
			// don't exist in the other sections
			base.RebuildSystemFilter();
			var orderField = new FieldReference(GroupByOrderColumnName);
			Expr result = null;

			// Custom elements
			foreach (var customElement in _customElementsData.Keys)
			{
				foreach (var order in _customElementsData[customElement])
				{
					// Each custom element becomes a one-row table tagged with its own group
					// number, so the same group can hold several rows and a group with no rows
					// adds no section.
					result = PracticeSchema.ExpressionExtensions.UnionIfNotNull(result, FabricateRow(order)
						.Extend(orderField, customElement));
				}
			}

			// these 2 handled the same way so are combined
			if (_groupByContactKey != null)
			{
				// Client section - the one contact
				// Primary Contacts (Additional_Contacts) 
				Expr clientExpression = null;
				Expr primaryContacts = null;

				if (CachedDataSet != null)
				{
					// Get DataRow for Contact
					DataTable contactTable = CachedDataSet.Tables[ContactEntity._TableName];
					// Rows.Find needs a primary key on the contact table; if the client is not in
					// the cache it falls back to a database query below.
					DataRow contactRow = contactTable.Rows.Find(_groupByContactKey.Value);
					if (contactRow != null)
					{
						clientExpression = FabricateRow(contactRow);
					}

					// Get Additional_Contact table from data set
					// PP-12184 removing the OrderByFilenAs field since Additional_contact is already ordered by file_as
					DataTable additionalContactTable =
						CachedDataSet.Tables[AdditionalContactEntity._TableName];

					var childContactKeys = new List<Expr>();
					Expr notDeletedPrimaryContacts = null;
					foreach (DataRow row in additionalContactTable.Rows)
					{
						if (row.RowState != DataRowState.Deleted)
						{
							// The comparison is against a nullable key, but it is known to be
							// non-null inside this branch.
							if (row.Field<Int32>(AdditionalContactEntity.ParentContactKey) == _groupByContactKey)
							{
								Int32 childContactKey = row.Field<Int32>(AdditionalContactEntity.ChildContactKey);
								DataRow childContactRow = contactTable.Rows.Find(childContactKey);
								// Get all deleted and modified data uisng their updated view for contact

								if (childContactRow.RowState == DataRowState.Unchanged)
								{	// No modifications since last db commit
									childContactKeys.Add(new Expr(childContactKey));
								}
								else
								{	// Tag modified ones
									Expr primaryContact = FabricateRow(childContactRow);
									notDeletedPrimaryContacts = (object)notDeletedPrimaryContacts == null ? primaryContact : notDeletedPrimaryContacts.Union(primaryContact);
								}
							}
						}
					}

					// An empty key list would produce an empty IN, so the restriction is built
					// only when at least one unchanged child exists.
					if (childContactKeys.Count > 0)
					{
						primaryContacts = Entities.Contact.Restrict(Fields.ContactKey.In(childContactKeys));
					}

					if ((object)notDeletedPrimaryContacts != null )
					{
						primaryContacts = PracticeSchema.ExpressionExtensions.UnionIfNotNull(primaryContacts, notDeletedPrimaryContacts);
					}
				}

				if ( (object)clientExpression == null )
				{
					clientExpression = Entities.Contact
								.Restrict(Fields.ContactKey == _groupByContactKey.Value);
				}

				// Without cached additional contacts, the children are looked up on the server
				// through the additional-contact link table.
				if ((object)primaryContacts == null)
				{
					primaryContacts = Entities.Contact.Restrict(Fields.ContactKey
												.In(Entities.AdditionalContact
													.Restrict(Fields.ParentContactKey == _groupByContactKey.Value)
													.DropAllBut(Fields.ChildContactKey)));
				}

				// The client row goes in the primary section (2) and its children in section 3;
				// ClientsContactGroupByKey is never assigned here.
				Expr tmp = clientExpression.Extend(orderField, PrimaryContactGroupByKey)
					.Union(primaryContacts.Extend(orderField, AdditionalContactsGroupByKey));

				result = (object)result == null ? tmp : result.Union(tmp);
			}

			// All Contacts
			SearchTextParent.CustomExpression = PracticeSchema.ExpressionExtensions.UnionIfNotNull(result,
				Entities.Contact
					.Restrict(_filterByContactViewMultipleOfficeSecurity ? TableModules.Contact.GetMultipleOfficeViewRestriction(ServiceManager.CurrentDataService) : null)
					.Restrict(_filterByContactEditMultipleOfficeSecurity ? TableModules.Contact.GetMultipleOfficeEditRestriction(ServiceManager.CurrentDataService) : null)
					.Extend(orderField, AllContactsGroupByKey));

		}

		/// <summary>
		/// Builds a single-row expression from the cached values of the grid columns; string values
		/// are given a case-insensitive collation so they compare and union with server columns.
		/// </summary>
		private Expr FabricateRow(DataRow contactRow)
		{
			Expr row = Expr.TrueTable;
			IList<FieldReference> newFields = new List<FieldReference>();
			foreach (GridColumnDescriptor columnDescriptor in InitializerInformation.Columns)
			{
				String name = columnDescriptor.DataColumnDescriptor.ColumnName;
				if (contactRow.Table.Columns.Contains(name))
				{
					newFields.Add(new FieldReference(name));
					Object value = contactRow[name];
					Boolean isStringDataType = columnDescriptor.DataColumnDescriptor.IsStringDataType();
					row = row.Extend(new FieldReference(name), isStringDataType ? new Expr(value).Collate("Latin1_General_CI_AS") : new Expr(value));
				}
			}

			// Left join the table definition to it fill in any missing columns, namely contact_KEY, office_KEY and record_status
			row = row.LeftJoin(Entities.Contact, newFields).Redefine(Fields.ContactStatusKey, 1);

			return row;
		}

		protected override void InitializeLayoutOnDropDown(InitializeLayoutEventArgs e)
		{
			base.InitializeLayoutOnDropDown(e);
			GridEffects.ApplyGroupBySectionSeparatorsEffect(e.Layout, GroupByOrderColumnName, _groupByColumnTextEditor, false);
		}

		protected override void InitializeRowPagedOnDropDown(InitializeRowPagedEventArgs e)
		{
			base.InitializeRowPagedOnDropDown(e);
			// Keys at or below zero are custom elements rather than stored contacts, and they are
			// shown in italics.
			e.Row.Appearance.FontData.Italic =
				(e.DataRow.Field<Int32>("contact_KEY") <= 0) ?
				DefaultableBoolean.True :
				DefaultableBoolean.Default;
		}

		/// <summary>
		/// Adds a custom element.
		/// </summary>
		/// <param name="key">Column key element in the unbound layout.</param>
		/// <param name="name">Description on what this is.</param>
		/// <param name="contactType">The type of contact.</param>
		/// <param name="groupNumber">Group used for ordering the element.</param>
		public void AddCustomElement(Int32 key, String name, ContactType contactType, Int32 groupNumber)
		{
			if (_customElementsTable == null)
			{
				// The invariant locale keeps the table independent of the user's culture.
				_customElementsTable = new DataTable { Locale = System.Globalization.CultureInfo.InvariantCulture };
				_customElementsTable.Columns.Add("contact_KEY", typeof(Int32));
				_customElementsTable.Columns.Add("contact_type_KEY", typeof(ContactType));
				_customElementsTable.Columns.Add("file_as", typeof(String));
			}

			List<DataRow> rowsInGroup;
			if (!_customElementsData.TryGetValue(groupNumber, out rowsInGroup))
			{
				rowsInGroup = new List<DataRow>();
				_customElementsData.Add(groupNumber, rowsInGroup);
			}

			DataRow row = _customElementsTable.NewRow();
			row["contact_KEY"] = key;
			row["file_as"] = name;
			row["contact_type_KEY"] = contactType;
			_customElementsTable.Rows.Add(row);
			rowsInGroup.Add(row);
			// Every call rebuilds the expression, so adding many elements costs one rebuild each.
			RebuildSystemFilter();
		}

		public override void PerformTranslation()
		{
			// The columns are refreshed before the rebuild because FabricateRow reads its column
			// list from InitializerInformation.
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(Columns);
			RebuildSystemFilter();

			base.PerformTranslation();
		}

		#region IEditorDataFilter interface
		public Object Convert(EditorDataFilterConvertArgs conversionArgs)
		{
			if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
			{
				// Only integer group values are replaced with localized section headers built from
				// the glossary terms; other values pass through unchanged.
				Int32? key = conversionArgs.Value as Int32?;
				if (key != null)
				{
					conversionArgs.Handled = true;
					GlossaryTerms terms = GlossaryTerms.Instance;
					switch (key.Value)
					{
						case ClientsContactGroupByKey:
							return StringFormatter.Format(ControlStrings.ContactGroupedSearchTextBox_ClientsContactGroupByText, terms.GetGlossaryTerm(CustomTerm.Client, null, null).Singular, terms.GetGlossaryTerm(CustomTerm.Contact, null, null).Singular);
						case PrimaryContactGroupByKey:
							return StringFormatter.Format(ControlStrings.ContactGroupedSearchTextBox_PrimaryContactGroupByText, terms.GetGlossaryTerm(CustomTerm.Contact, null, null).Singular);
						case AdditionalContactsGroupByKey:
							return StringFormatter.Format(ControlStrings.ContactGroupedSearchTextBox_AdditionalContactsGroupByText, terms.GetGlossaryTerm(CustomTerm.Contact, null, null).Plural);
						case AllContactsGroupByKey:
							return StringFormatter.Format(ControlStrings.ContactGroupedSearchTextBox_AllContactsGroupedByText, terms.GetGlossaryTerm(CustomTerm.Contact, null, null).Plural);
					}
				}
			}

			return conversionArgs.Value;
		}
		#endregion

		protected override void OnKeyChanged(EventArgs e)
		{
			base.OnKeyChanged(e);
			this.Appearance.FontData.Italic =
				(Key as Int32? <= 0) ?
				DefaultableBoolean.True :
				DefaultableBoolean.Default;
		}
	}
}
