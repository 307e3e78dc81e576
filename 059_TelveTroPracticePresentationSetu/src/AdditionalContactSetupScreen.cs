/*
 * Lets the user choose which contacts are linked as additional contacts of one parent contact, and
 * writes that choice back into the Additional_Contact table of a shared DataSet. SetDataBinding
 * must run first. It stores the DataSet and parent key, builds the filter of offered contacts, and
 * starts the selection control with the parent's current links read by GetSavedSelected. Selection
 * changes mark the screen dirty except while loading. Save is called from the OK button or by the
 * hosting form; it refetches the chosen contacts and passes them to UpdateSelected, which merges
 * them with the existing link rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Setup screen for managing Additional Contacts
	/// </summary>
	public class AdditionalContactSetupScreen : ContactMultipleSelectionScreen
	{
		#region Private Members
		private bool _readOnly;
		/// <summary>
		/// Set only while OnLoad runs, so selection changes raised during loading do not mark the
		/// screen dirty.
		/// </summary>
		private bool _loading;

		private DataSet _dataSource;
		/// <summary>
		/// Holds the boxed int from SetDataBinding; it is cast back to int where a typed key is
		/// needed.
		/// </summary>
		private object _parentContactKey;
		private IDataService _dataService;
		#endregion Private Members

		#region Construction
		public AdditionalContactSetupScreen()
		{
			_doubleSelectionControl.SelectionChanged += ContactDoubleSelection_SelectionChanged;
		}
		#endregion Construction

		#region Event Handlers
		protected override void CancelButton_Click(object sender, EventArgs e)
		{
			// Marks the screen clean before the base handler runs, so the edited selection is not
			// treated as pending changes.
			SetDirty(false);
			base.CancelButton_Click(sender, e);
		}

		protected override void OkButton_Click(object sender, EventArgs e)
		{
			// Saves without a prompt. The result can be ignored here because a prompt-free Save
			// never returns false.
			Save(false);
			base.OkButton_Click(sender, e);
		}

		private void ContactDoubleSelection_SelectionChanged(object sender, EventArgs e)
		{
			if(!_loading)
			{
				SetDirty(true);
			}
		}
		#endregion

		#region Public Methods and Properties
		[DefaultValue(false), Category("Behavior")]
		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				if(value != _readOnly)
				{
					_readOnly = value;
					_doubleSelectionControl.ReadOnly = value;
				}
			}
		}

		/// <summary>
		/// Saves the Additional Contact list
		/// </summary>
		/// <param name="showConfirmationPrompt">Display "save changes?" prompt if IsDirty.</param>
		/// <returns>false if user canceled, true otherwise</returns>
		public bool Save(bool showConfirmationPrompt)
		{
			// Starts at Yes, so a dirty screen with no prompt is saved directly. With the prompt,
			// No skips the write but still clears the dirty flag and returns true; only Cancel
			// returns false and leaves the dirty state as it was.
			DialogResult result = DialogResult.Yes;
			if(IsDirty)
			{
				if(showConfirmationPrompt)
				{
					result = MessageBox.Show(FindForm(), 
						StringFormatter.Format(SetupStrings.AdditionalContactSetupScreen_SaveChangesPrompt,
						GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contacts).Plural),
						BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				}
				if(result == DialogResult.Cancel)
					return false;
				if(result == DialogResult.Yes)
				{
					// The chosen contacts are read fresh from the data service into a temporary
					// dataset built from the Contact schema, filtered by the selection control's
					// key expression, rather than taken from the bound DataSet.
					DataSet tempDataSet = InvariantCulture.NewDataSet();
					ContactEntity.Instance.FillSchema(tempDataSet, false);
					ICommonDataAdapter contactAdapter = _dataService.CreateDataAdapter(tempDataSet, "Contact");
					contactAdapter.Fill(tempDataSet, Fields.ContactKey.In(_doubleSelectionControl.GetSelectionExpression()));
					DataView dataView = new DataView(tempDataSet.Tables["Contact"]);
					// The view rows are copied into an array because UpdateSelected casts its list
					// to object[].
					DataRowView[] rowViews = new DataRowView[dataView.Count];
					int i = 0;
					foreach(DataRowView rowView in dataView)
					{
						rowViews[i] = rowView;
						++i;
					}
					UpdateSelected(_parentContactKey, rowViews, _dataSource.Tables["Additional_Contact"]);
				}
			}
			SetDirty(false);
			return true;
		}

		#endregion

		#region Static Methods
		public void SetDataBinding(DataSet dataSource, int parentContactKey)
		{
			_dataSource = dataSource;
			_parentContactKey = parentContactKey;

			_dataService = ServiceManager.CurrentDataService;
			// Offers every contact except the parent itself and inactive ones. If the parent row
			// is in the bound Contact table and the user lacks office edit rights on it, a
			// multiple-office edit restriction is added.
			Expression where = Fields.ContactKey != (int)_parentContactKey & Fields.ContactStatusKey != Enumerations.ContactStatus.Inactive;

			DataRow parentContactRow = dataSource.Tables["Contact"].Rows.Find(parentContactKey);
			if (parentContactRow != null && !TableModules.Contact.HasOfficeEditRights(_dataService, parentContactRow))
			{
				where &= TableModules.Contact.GetMultipleOfficeEditRestriction(_dataService); 
			}

			Initialize(_dataService, where, GetSavedSelected());
		}

		/// <summary>
		/// Adds a bind to a table based on the foreign key columns contained after joining with an AdditionalContact table.
		/// </summary>
		public static void UpdateSelected(object parentContactKey, IList selectedList, DataTable destinationTable)
		{
			// The merge below walks both lists in ascending child contact key order: old link rows
			// are selected sorted by ChildContactKey, and the merge relies on ContactComparer
			// ordering by the same key. Example with old keys 3,5,8 and new keys 3,4,8,9: 3
			// matches and both advance; 5 > 4 adds 4; 5 < 8 takes 5 for deletion; 8 matches; old
			// is exhausted, so 9 is added.
			object[] newRowViews = (object[])selectedList;
			Array.Sort(newRowViews, new ContactComparer());
			List<DataRow> newRows = new List<DataRow>(newRowViews.Length);

			DataRow[] oldRows = destinationTable.Select(
				string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
					AdditionalContactEntity.ParentContactKey, parentContactKey),
				AdditionalContactEntity.ChildContactKey);
			int oldIndex = 0;
			int newIndex = 0;
			IDataService dataService = ServiceManager.CurrentDataService;

			while(oldIndex < oldRows.Length || newIndex < newRowViews.Length)
			{
				DataRow dataRow = null;
				DataRow oldRow = null;

				if(oldIndex >= oldRows.Length)
				{
					dataRow = ((DataRowView)newRowViews[newIndex]).Row;
					newIndex++;
				}
				else if(newIndex >= newRowViews.Length)
				{
					oldRow = oldRows[oldIndex];
					oldIndex++;
				}
				else
				{
					int childKey = (int)oldRows[oldIndex][AdditionalContactEntity.ChildContactKey];
					DataRow newRow = ((DataRowView)newRowViews[newIndex]).Row;
					int newChildKey = (int)newRow["contact_KEY"];
					if(childKey == newChildKey)
					{
						oldIndex++;
						newIndex++;
					}
					else if(childKey > newChildKey) // since selected list is sorted by contact key, add any diffs in order
					{
						dataRow = newRow;
						newIndex++;
					}
					else
					{
						oldRow = oldRows[oldIndex];
						oldIndex++;
					}
				}
				if (dataRow != null)
				{
					newRows.Add(dataRow);
				}
				if(oldRow != null)
				{
					// An old link row is deleted only when both contact rows are reached through
					// its two relations, the user may view the first and edit either, and the
					// first is not a newly added row; otherwise the link stays.
					DataRow parentContactRow = oldRow.GetParentRow("FK_Additional_Contact__Contact__child__contact_KEY");
					DataRow childContactRow = oldRow.GetParentRow("FK_Additional_Contact__Contact__parent__contact_KEY");
					if(parentContactRow != null && childContactRow != null && HasViewRole(dataService, parentContactRow))
					{
						if(HasEditRole(dataService, childContactRow) || HasEditRole(dataService, parentContactRow))
						{
							if(parentContactRow.RowState != DataRowState.Added)
							{
								oldRow.Delete();
							}
						}
					}
				}
			}
			if(newRows.Any())
			{
				// Each new contact is first loaded into the bound Contact table, where
				// PreserveChanges keeps current values on a row already present, and then gets a
				// link row; both tables stay in load mode across the loop.
				DataTable contactTable = destinationTable.DataSet.Tables["Contact"];
				contactTable.BeginLoadData();
				destinationTable.BeginLoadData();
				foreach(DataRow row in newRows)
				{
					contactTable.LoadDataRow(row.ItemArray, LoadOption.PreserveChanges);
					DataRow linkRow = destinationTable.NewRow();
					linkRow[AdditionalContactEntity.ParentContactKey] = parentContactKey;
					linkRow[AdditionalContactEntity.ChildContactKey] = row["contact_KEY"];
					destinationTable.Rows.Add(linkRow);
				}
				contactTable.EndLoadData();
				destinationTable.EndLoadData();
			}
		}
		#endregion Static Methods

		#region Protected Methods and Properties
		protected override void OnLoad(EventArgs e)
		{
			// Set inside try/finally so the flag is cleared even if base loading throws.
			_loading = true;
			try
			{
				base.OnLoad(e);
				if(!DesignMode)
				{
					if(ParentForm != null)
					{
						// allow esc and enter to be shortcuts
						ParentForm.AcceptButton = _okButton;
						ParentForm.CancelButton = _cancelButton;
					}
					// Each side of the selection control gets its own context menu instance from
					// the same factory.
					_doubleSelectionControl.LeftContextMenu = CreateContactContextMenuStrip();
					_doubleSelectionControl.RightContextMenu = CreateContactContextMenuStrip();
				}
			}
			finally
			{
				_loading = false;
			}
		}

		protected IEnumerable<int> GetSavedSelected()
		{
			// Only current rows for this parent are enumerated, so deleted links are left out. The
			// iterator is lazy and reads the table when it is enumerated.
			DataView additionalContacts = new DataView(_dataSource.Tables["Additional_Contact"],
				string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AdditionalContactEntity.ParentContactKey, _parentContactKey),
				string.Empty, DataViewRowState.CurrentRows);
			IEnumerator rowEnumerator = additionalContacts.GetEnumerator();
			while(rowEnumerator.MoveNext())
			{
				DataRowView additionalContactRow = rowEnumerator.Current as DataRowView;
				if(additionalContactRow != null)
				{
					yield return (int)additionalContactRow[AdditionalContactEntity.ChildContactKey];
				}
			}
		}
		#endregion Protected Methods and Properties

		#region Private Methods and Properties
		private static TelveTro.Common.Controls.Grid.OnTheFlyContextMenuStrip CreateContactContextMenuStrip()
		{
			TelveTro.Common.Controls.Grid.OnTheFlyContextMenuStrip contextMenu =
				new TelveTro.Common.Controls.Grid.OnTheFlyContextMenuStrip();
			contextMenu.CreateEntryScreenDelegate = delegate(object context)
			{
				return new ContactOnTheFlyScreen();
			};
			contextMenu.KeyMember = "contact_KEY";
			contextMenu.OnTheFlyStrings = new ContactOnTheFlyStrings();
			// Delete permission follows add permission, which depends on the basic edit role for
			// standalone contacts; edit permission depends on the contact data privilege.
			contextMenu.AllowAdd = HasBasicEditRole(ContactType.Standalone);
			contextMenu.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact);
			contextMenu.AllowDelete = contextMenu.AllowAdd;
			return contextMenu;
		}
		#endregion Private Methods and Properties
	}
}
