/*
 * Lets a user edit many contacts at once. It builds the editable field items, previews the
 * selected contacts in a grid, keeps the grid columns in step with the chosen update controls, and
 * writes the entered values to each contact. The public LoadGridData narrows the selected keys to
 * those the user may edit, stores them in _contactKeys and fills _dataSet for the preview. The
 * View setter wires the grid and update-control events. ProcessUpdates confirms with the user,
 * then UpdateContacts runs under a modal busy indicator: it loads each contact into a cloned
 * dataset, applies the values, validates and saves it, and marks failed rows in _dataSet.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Presenter for the multiple-update view. The grid preview and error marks live in _dataSet,
	/// while each update is saved through a separate per-contact dataset.
	/// </summary>
	public class EditMultipleContactsPresenter : EditMultiplesBasePresenter, IMultipleUpdatePresenter
	{
		#region Constructors
		/// <summary>
		/// Builds the fixed field items: six plain text columns, four dropdowns that pick which
		/// address, email or phone type is primary or mailing, then the typed items. The enum
		/// values passed in are the type each dropdown or edit control starts on.
		/// </summary>
		public EditMultipleContactsPresenter()
		{
			CultureInfo uiCulture = TelveTro.Common.Formatter.CurrentUICulture;
			_fieldItems = new List<FieldItem>
			{
				new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "name"),
					"Name", TableInfo.Contact.Name, ContactEntity.NameColumnDescriptor.Precision, false),
				new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "title"),
					"Title", TableInfo.Contact.Name, ContactEntity.TitleColumnDescriptor.Precision, false),
				new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "company"),
					"Company", TableInfo.Contact.Name, ContactEntity.CompanyColumnDescriptor.Precision, false),
				new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "salutation"),
					"Salutation", TableInfo.Contact.Name, ContactEntity.SalutationColumnDescriptor.Precision, false),
				new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "file_as"),
					"FileAs", TableInfo.Contact.Name, ContactEntity.FileAsColumnDescriptor.Precision, false),
				new TextFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "url"),
					"Website", TableInfo.Contact.Name, ContactEntity.UrlColumnDescriptor.Precision, false),
				new DelegateFieldItem(SetupStrings.EditMultipleContactsPresenter_PrimaryAddressFieldItem,
					"PrimaryAddressType", TableInfo.Contact.Name,
					() => { return DelegateFieldItem.CreateContactAddressEmailPhoneTypeDropDown(TableInfo.ContactAddressType.Name, (int) Enumerations.ContactAddressType.Business); }
					),
				new DelegateFieldItem(SetupStrings.EditMultipleContactsPresenter_MailingAddressFieldItem,
					"MailingAddressType", TableInfo.Contact.Name,
					() => { return DelegateFieldItem.CreateContactAddressEmailPhoneTypeDropDown(TableInfo.ContactAddressType.Name, (int) Enumerations.ContactAddressType.Business); }
				),
				new DelegateFieldItem(SetupStrings.EditMultipleContactsPresenter_PrimaryEmailAddressFieldItem,
					"PrimaryEmailType", TableInfo.Contact.Name,
					() => { return DelegateFieldItem.CreateContactAddressEmailPhoneTypeDropDown(TableInfo.ContactEmailType.Name, (int) Enumerations.ContactEmailType.Email); }
				),
				new DelegateFieldItem(SetupStrings.EditMultipleContactsPresenter_PrimaryPhoneNumberFieldItem,
					"PrimaryPhoneType", TableInfo.Contact.Name,
					() => { return DelegateFieldItem.CreateContactAddressEmailPhoneTypeDropDown(TableInfo.ContactPhoneType.Name, (int) Enumerations.ContactPhoneType.Business); }
				)
			};
			
			// These add, in this order, two phone items, seven address items and two email items.
			// Each one gets UpdateGridColumnVisibility as a callback, so changing its type in the
			// edit control re-shows the matching grid column.
			_fieldItems.AddRange(GetPhoneFieldItems(TableInfo.ContactPhoneType.Name, (int)Enumerations.ContactPhoneType.Business));
			_fieldItems.AddRange(GetAddressFieldItems(TableInfo.ContactAddressType.Name, (int)Enumerations.ContactAddressType.Business));
			_fieldItems.AddRange(GetEmailFieldItems(TableInfo.ContactEmailType.Name, (int)Enumerations.ContactEmailType.Email));

			// The Client glossary term; its Plural and Singular forms go into captions, prompts
			// and error messages.
			_contactTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the view.
		/// </summary>
		/// <value>The view.</value>
		public IMultipleUpdateView View {
			get { return _view; }
			// Handlers are attached only when a different, non-null view is assigned. Assigning
			// the same view again does nothing, so it is not subscribed twice.
			set {
				if (_view != value) {
					_view = value;

					if (_view != null) {
						_view.AllowRemove = false; //No ability to remove listed contacts
						_view.PreviewGrid.InitializeLayout += this.PreviewGrid_InitializeLayout;
						_view.UpdateControl.ControlAdded += this.UpdateControl_Changed;
						_view.UpdateControl.ControlRemoved += this.UpdateControl_Changed;
						_view.UpdateControl.UpdateControlSelectionChanged += this.UpdateControl_Changed;

						_view.Caption = StringFormatter.Format(SetupStrings.EditMultipleContactsPresenter_EditSelectedContactTitle, _contactTerm.Plural);
						_view.GridLabelText = StringFormatter.Format(SetupStrings.EditMultipleContactsPresenter_SelectedContactsGridLabelText, _contactTerm.Plural);
					}
				}
			}
		}

		/// <summary>
		/// Adding, removing or reselecting an update control each re-run the column visibility so
		/// the grid shows only the fields being edited.
		/// </summary>
		private void UpdateControl_Changed(object sender, EventArgs e) 
		{
			UpdateGridColumnVisibility();
		}

		/// <summary>
		/// Changes the column settings for the grid. This includes hiding
		/// columns that have no controls to change them.
		/// </summary>
		private void UpdateGridColumnVisibility() 
		{
			// Before any data is bound, the grid has no band layout to adjust.
			if(_view.PreviewGrid.DataSource != null) 
			{
				ShowHideColumns(_view.PreviewGrid);
			}
		}

		/// <summary>
		/// Runs when the grid builds its layout. It gives one flat band, no add-new row, and row
		/// selection on click with no cell selection. It then adds the custom field columns from
		/// _dataSet and applies the visibility rules.
		/// </summary>
		private void PreviewGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			UltraGrid grid = ( UltraGrid ) sender;
			if ( grid.DataSource == null )
			{
				return;
			}
			grid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
			grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;

			SetupCustomFieldGridColumns(_dataSet, grid.DisplayLayout.Bands[0]);

            ShowHideColumns(grid);
		}

        /// <summary>
        /// Hides every column, then shows FileAs first and one column per selected update control,
        /// in control order. For a typed control the field's column name is filled with the
        /// selected type, so "Phone{0}Extension" with type 2 picks "Phone2Extension". Its header
        /// then takes two lines: display name, newline, type text.
        /// </summary>
        private void ShowHideColumns(UltraGridBase grid)
        {
            UltraGridBand band = grid.DisplayLayout.Bands[0];
            band.ColHeaderLines = 1;

            //Hide all fields
            foreach (UltraGridColumn column in band.Columns) column.Hidden = true;

            // Counts the positions handed out, so the visible order is FileAs, then the controls
            // in their own order.
            int visiblePosition = 0;

            //Always display first column
            UltraGridColumn fileAsColumn = band.Columns["FileAs"];
            fileAsColumn.Hidden = false;
            fileAsColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableInfo.Contact.Name, "file_as");
            fileAsColumn.Header.VisiblePosition = visiblePosition++;//first item in the grid

            //Only display those fields with controls in the multiple update control
            foreach (MultipleUpdateFieldControl control in _view.UpdateControl.SelectedUpdateControls)
            {
                // Controls with no edit control, or whose Tag is not a FieldItem, get no column.
                if (control.EditControl == null) continue;

                FieldItem fieldItem = control.EditControl.Tag as FieldItem;
                if (fieldItem == null) continue;

                UltraGridColumn column;

                ContactEditMultipleControl contactEditMultipleControl = control.EditControl as ContactEditMultipleControl;

                if (contactEditMultipleControl != null)
                {
                    column = band.Columns[String.Format(CultureInfo.InvariantCulture, fieldItem.ColumnName, contactEditMultipleControl.SelectedType)];
                    band.ColHeaderLines = 2;
                    column.Header.Caption = fieldItem.DisplayName + Environment.NewLine + contactEditMultipleControl.SelectedTypeText;
                }
                else
                {
                    column = band.Columns[fieldItem.ColumnName];
                    column.Header.Caption = fieldItem.DisplayName;
                }
                
                // Only the first control that reveals a column sets its position. A column picked
                // by two controls keeps its earlier place, but its caption comes from the later
                // control.
                if (column.Hidden)
                {
                    column.Hidden = false;
                    column.Header.VisiblePosition = visiblePosition++;
                }
            }
        }
		#endregion

		#region Methods
		/// <summary>
		/// Items for a phone number and its extension. Their column names hold {0} for the phone
		/// type chosen in the edit control, so each type maps to its own ContactModel property.
		/// </summary>
		private IEnumerable<FieldItem> GetPhoneFieldItems(string entityTableName, int defaultValue)
		{
			// Being an iterator, this builds its items only when the constructor's AddRange
			// enumerates it.
			CultureInfo uiCulture = TelveTro.Common.Formatter.CurrentUICulture;
			yield return new ContactFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.ContactPhone.Name, "phone"),
				"Phone{0}", TableInfo.Contact.Name, ContactPhoneEntity.Phone.Precision, entityTableName, defaultValue, UpdateGridColumnVisibility);
			yield return new ContactFieldItem(SetupStrings.EditMultipleContactsPresenter_PhoneExtensionFieldItem,
				"Phone{0}Extension", TableInfo.Contact.Name, ContactPhoneEntity.Extension.Precision, entityTableName, defaultValue, UpdateGridColumnVisibility);
		}

		/// <summary>
		/// Items for each part of an address of the type chosen in the edit control.
		/// </summary>
		private IEnumerable<FieldItem> GetAddressFieldItems(string entityTableName, int defaultValue)
		{
			CultureInfo uiCulture = TelveTro.Common.Formatter.CurrentUICulture;
			// Each pair joins the suffix appended to "Address{0}" with the entity column that
			// gives the caption and the length limit. For example, "City" becomes
			// "Address{0}City", with the selected address type filled in later.
			var parts = new[]
			{
				Tuple.Create("Line1", ContactAddressEntity.Address1),
				Tuple.Create("Line2", ContactAddressEntity.Address2),
				Tuple.Create("City", ContactAddressEntity.City),
				Tuple.Create("State", ContactAddressEntity.StateAbbreviation),
				Tuple.Create("Zip", ContactAddressEntity.PostalCode),
				Tuple.Create("County", ContactAddressEntity.County),
				Tuple.Create("Country", ContactAddressEntity.Country)
			};
			foreach (var part in parts)
			{
				yield return new ContactFieldItem(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.ContactAddress.Name, part.Item2.ColumnName),
					"Address{0}" + part.Item1, TableInfo.Contact.Name, part.Item2.Precision, entityTableName, defaultValue, UpdateGridColumnVisibility);
			}
		}

		/// <summary>
		/// Items for an e-mail address and its display name.
		/// </summary>
		private IEnumerable<FieldItem> GetEmailFieldItems(string entityTableName, int defaultValue)
		{
			yield return new ContactFieldItem(SetupStrings.EditMultipleContactsPresenter_EmailAddressFieldItem,
				"Email{0}", TableInfo.Contact.Name, ContactEmailEntity.Email.Precision, entityTableName, defaultValue, UpdateGridColumnVisibility);
			yield return new ContactFieldItem(SetupStrings.EditMultipleContactsPresenter_EmailDisplayAsFieldItem,
				"Email{0}DisplayAs", TableInfo.Contact.Name, ContactEmailEntity.DisplayAs.Precision, entityTableName, defaultValue, UpdateGridColumnVisibility);
		}

		/// <summary>
		/// Processes the updates.
		/// </summary>
		public void ProcessUpdates()
		{
			// Does nothing when the view returns no values. Only a Yes to the confirmation starts
			// the update. The busy state is ended in the finally block even if an update throws.
			bool contactUpdated = false;
			Hashtable newValues = _view.FieldUpdateValues;
			if (newValues == null)
			{
				return;
			}
			// Show Confirmation
			var contactPlural = _contactTerm.Plural;
			if (_view.DisplayUpdateConfirmation(StringFormatter.Format(
				SetupStrings.EditMultipleContactsPresenter_ConfirmPrompt, contactPlural)) == DialogResult.Yes)
			{
				try
				{
					_view.BeginBusyState();
					
					// Clear Errors
					PrepareDataForUpdates();

					// UpdatingContacts
					Form parentForm = _view.UpdateControl.FindForm();
					contactUpdated = UpdateContactsWithProgress(parentForm, _contactKeys, newValues);

					// On any failure, the row errors set by UpdateContacts are captured before the
					// grid reload. They are written back afterward, matched by table name and row
					// key; rows no longer found are skipped.
					if (!contactUpdated)
					{
						//Load the data and merge it with dataset row data to maintain edited data in the dataset that wasn't saved.
						IDictionary<DataSetTools.TableRowColumnTrio, string> errors = DataSetTools.GetErrors(_dataSet, "Contact", false);

						LoadGridData(ServiceManager.CurrentDataService);

						if (errors != null)
						{
							foreach (var errorKeyValue in errors)
							{
								DataRow errorRow = _dataSet.Tables[errorKeyValue.Key.TableName].Rows.Find(errorKeyValue.Key.RowKey);

								if(errorRow != null)
								{
									errorRow.RowError = errorKeyValue.Value;
								}
							}
						}

						//This forces the grid to update.  Since the rows aren't marked as dirty, the grid doesn't know the row
						//has changed and needs to be updated.  Forcing the refresh on the grid.
						_view.PreviewGrid.Refresh();
						_view.PreviewGrid.Invalidate();
					}
				}
				finally
				{
					_view.EndBusyState();
				}
			}
			// Closing happens outside the try, so the busy state has already ended; the form stays
			// open when any contact failed.
			if (contactUpdated)
			{
				_view.CloseForm(DialogResult.OK);
			}
		}

		/// <summary>
		/// AcceptChanges leaves the preview rows unchanged, and ClearErrors drops marks from an
		/// earlier run, so only this run's failures show afterward.
		/// </summary>
		private void PrepareDataForUpdates()
		{
			// Clear any existing errors
			_dataSet.AcceptChanges();
			_dataSet.ClearErrors();
		}
		
		/// <summary>
		/// Runs UpdateContacts inside a modal busy indicator. The cancel callback sets the event
		/// that the loop polls between contacts, and errorData comes back through the closure.
		/// ProcessUpdates treats the HandleError result as success.
		/// </summary>
		private bool UpdateContactsWithProgress(Form parentForm, IEnumerable<int> contactKeys, Hashtable newValues)
		{
			ErrorData errorData = null;

			using (var cancelRequested = new ManualResetEvent(false))
			{
				ThreadTools.CallWithModalBusyIndicator(
					reportProgress =>
					{
						errorData = UpdateContacts(reportProgress, cancelRequested, contactKeys, newValues);
					},
					() => cancelRequested.Set(),
					parentForm, null);
			}
			return ErrorData.HandleError(parentForm, errorData);
		}

		/// <summary>
		/// Reports per-contact failures in three columns: FileAs, name and message. It clones
		/// _dataSet's schema, adds custom field and value tables, and queries the contact custom
		/// field definitions once. Each key is then loaded alone, updated, validated, saved and
		/// cleared before the next.
		/// </summary>
		private ErrorData UpdateContacts(ReportProgress reportProgress, ManualResetEvent cancelRequested,
			IEnumerable<int> contactKeys, Hashtable newValues)
		{
			var uiCulture = TelveTro.Common.Formatter.CurrentUICulture;
			var glossaryTerms = GlossaryTerms.Instance;
			var contactTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Client);
			ErrorData errorData = new ErrorData(contactTerm.Plural,
				new ErrorDataColumn(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "file_as")),
				new ErrorDataColumn(DesktopEntityExtensions.GetCaption(uiCulture, TableInfo.Contact.Name, "name")),
				new ErrorDataColumn(SetupStrings.EditMultipleTaskPresenter_ExceptionErrorColumnHeader));
			IDataService dataService = ServiceManager.CurrentDataService;
			DataSet contactDataSet = _dataSet.Clone();
			CustomFieldEntity.Instance.FillSchema(contactDataSet, false);
			CustomValueEntity.Instance.FillSchema(contactDataSet, false);

			// load all custom fields
			DataTable customFieldTable = dataService.QueryTable(TableInfo.CustomField.Name,
				Entities.CustomField.Restrict(
					Fields.TableInformationKey == TableInfo.Contact.TableInformationKey).DropAllBut(
						FieldReference.FromDataTable(contactDataSet.Tables[TableInfo.CustomField.Name])));

			// ExpectedCount is the number of keys. ProcessedCount grows only for keys whose row is
			// found, so a key with no row is skipped with no error and no progress step.
			errorData.ExpectedCount = contactKeys.Count();
			errorData.ProcessedCount = 0;
			bool canceled = false;

			DesktopEntityExtensions.SetCaptions(uiCulture, contactDataSet, ContactEntity.Instance);

			foreach (int contactKey in contactKeys)
			{
				LoadContacts(dataService, contactDataSet, Fields.ContactKey == contactKey);
				contactDataSet.Merge(customFieldTable);

				DataRow row = contactDataSet.Tables[TableInfo.Contact.Name].Rows.Find(contactKey);
				if (row != null)
				{
					ContactModel contactModel = new ContactModel {DataSourceRow = row};
					string currentContactName = contactModel.FileAs;
					if (string.IsNullOrEmpty(errorData.FirstId))
					{
						errorData.FirstId = currentContactName;
					}
					errorData.LastId = currentContactName;
					errorData.ProcessedCount++;
					errorData.ReportProgress(reportProgress);

					//finish up
					string errorMessage = null;

					// WaitOne(0) polls without blocking. A contact reached after cancel is counted
					// but not changed; it is recorded with the cancel message and the loop stops,
					// so later contacts are neither changed nor listed.
					if (cancelRequested.WaitOne(0))
					{
						errorMessage = SetupStrings.EditMultipleTaskPresenter_UserCanceledErrorMessage;
						canceled = true;
					}
					else
					{
						UpdateRowValues(dataService, newValues, contactModel);

						// Starting from the local set means validation errors left on
						// contactDataSet are reported by the same HasErrors check when the save is
						// skipped.
						DataSet updatedData = contactDataSet;

						if (ContactSetupFacade.Validate(dataService, contactDataSet) && !contactDataSet.HasErrors)
						{
							updatedData = dataService.Update(contactDataSet);
						}
						if (updatedData.HasErrors)
						{
							errorMessage = updatedData.GetFirstError();
						}
					}
					if (!string.IsNullOrEmpty(errorMessage))
					{
						errorData.AddError(contactModel.FileAs, contactModel.Name,
							glossaryTerms.Translate(errorMessage));

						// Marks the preview row with a generic message using the singular term, so
						// the grid shows which contacts failed.
						DataRow errorRow = _dataSet.Tables["Contact"].Rows.Find(contactKey);
						if (errorRow != null)
						{
							errorRow.RowError = StringFormatter.Format(
							 SetupStrings.EditMultipleContactsPresenter_GenericErrorMessage, contactTerm.Singular);
						}
						errorData.ReportProgress(reportProgress);
					}
					if (canceled) break;

					// Clear empties the rows but keeps the schema, which is why the custom field
					// table is merged again for each contact.
					contactDataSet.Clear();
				}
			}

			// Returning null tells the caller nothing failed.
			if (errorData.ErrorTable.Rows.Count <= 0) errorData = null;

			return errorData;
		}

		/// <summary>
		/// Each key of newValues is a column name. A custom field column goes to
		/// UpdateCustomValues, and the contact's custom values are queried and merged once, on the
		/// first such key. Any other key is set by reflection on the ContactModel property of that
		/// exact name, such as "Phone2Extension" produced by the typed field items.
		/// </summary>
		private static void UpdateRowValues(IDataService dataService, IDictionary newValues, ContactModel contactModel)
		{
			bool isCustomFieldLoaded = false;
			foreach (string columnName in newValues.Keys)
			{
				object newValue = newValues[columnName];

				if (ModelBaseWithCustomFields.IsCustomFieldColumn(columnName))
				{
					if (!isCustomFieldLoaded)
					{
						// load all custom fields
						isCustomFieldLoaded = true;
						DataSet dataSet = contactModel.DataSourceRow.Table.DataSet;
						dataSet.Merge(dataService.QueryTable(TableInfo.CustomValue.Name,
							Entities.CustomValue.Restrict(Fields.RowKey == contactModel.ContactKey
							& Fields.TableInformationKey == TableInfo.Contact.TableInformationKey).DropAllBut(
								FieldReference.FromDataTable(dataSet.Tables[TableInfo.CustomValue.Name]))));
					}
					UpdateCustomValues(dataService, columnName, contactModel, newValue);
				}
				else
				{
					//Update model
					contactModel.GetType().GetProperty(columnName).SetValue(contactModel, newValue, null);
				}
			}
		}
		#endregion

		#region IMultipleUpdatePresenter Members
		/// <summary>
		/// Removing items is not supported for contacts.
		/// </summary>
		/// <param name="item"></param>
		public void RemoveItem(object item)
		{
			// Always throws; the View setter sets AllowRemove to false, so the view offers no
			// remove action.
			throw new NotSupportedException("This functionality has been disabled.");
		}
		#endregion

		#region Fields
		private IMultipleUpdateView _view;
		/// <summary>
		/// Set only by the public LoadGridData, to the keys that passed the edit restriction;
		/// ProcessUpdates updates all of them.
		/// </summary>
		private IList<int> _contactKeys;
		private readonly List<FieldItem> _fieldItems;
		private readonly GlossaryTerm _contactTerm;
		/// <summary>
		/// Created on the first load and reused afterward. It holds the preview rows and the row
		/// errors shown in the grid.
		/// </summary>
		private DataSet _dataSet;
		#endregion

		#region IMultipleUpdatePresenter Members


		public ReadOnlyCollection<FieldItem> FieldItems
		{
			// Wraps the same list in a new read-only view on each call. Custom field items are not
			// included; InitializeFieldItems adds them.
			get { return new ReadOnlyCollection<FieldItem>(_fieldItems); }
		}

		/// <summary>
		/// When no office edit restriction applies, all selected keys are kept. Otherwise only keys
		/// passing it are kept. The cast to object makes the null check a reference comparison,
		/// bypassing any == overload on Expression. For example, with 10 selected and 7 passing, a
		/// Yes/No prompt appears: No returns false, Yes keeps the 7. With 0 passing, an information
		/// box shows and false is returned.
		/// </summary>
		public bool LoadGridData(IWin32Window owner, IDataService dataService, IEnumerable<int> contactKeys)
		{
			DataTable selectedRows = contactKeys.ToDataTable();
			Expression restriction = TelveTro.PracticeSchema.TableModules.Contact.GetMultipleOfficeEditRestriction(dataService);
			DataTable contactRows = (object)restriction == null ? selectedRows :
				dataService.QueryTable(Entities.Contact.Restrict(
					Fields.ContactKey.In(new Expression(selectedRows))).Restrict(
					restriction).DropAllBut(Fields.ContactKey));

			if (contactRows.Rows.Count == 0)
			{
				string message = StringFormatter.Format(SetupStrings.EditMultipleContactsPresenter_InsufficientEditContactPrivileges,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural);
				MessageBox.Show(owner, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			if (selectedRows.Rows.Count != contactRows.Rows.Count)
			{
				string message = StringFormatter.Format(SetupStrings.EditMultipleContactsPresenter_InsufficientEditContactPrivilegesForSomeConfirmPrompt,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural);
				if (MessageBox.Show(owner, GlossaryTerms.Instance.Translate(message), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Information)
					!= DialogResult.Yes)
				{
					return false;
				}
			}
			// The key is read from the first column of whichever table was kept.
			_contactKeys = contactRows.Rows.Cast<DataRow>().Select(r => r.Field<int>(0)).ToList();

			LoadGridData(dataService);

			return true;
		}

		/// <summary>
		/// Sets the count label with a pluralized resource string and binds the contact models.
		/// BeginUpdate and EndUpdate suspend grid painting while it rebinds.
		/// </summary>
		private void LoadGridData(IDataService dataService)
		{
			_view.PreviewGrid.BeginUpdate();
			string rightLabelText = StringFormatter.Format(
				Pluralizer.Pluralize(SetupStrings.ResourceManager, _contactKeys.Count, "EditMultipleContactsPresenter_RightTextLabel", Formatter.CurrentUICulture), 
				Formatter.FormatInteger(_contactKeys.Count, Formatter.CurrentCulture, true), _contactTerm.Plural);

			_view.RightLabelText = rightLabelText;

			_view.PreviewDataSource = LoadContactModels(dataService);
			int resultLimit = FirmSettings.Instance.ResultLimit;
			// The warning compares the total key count with the firm result limit. For example,
			// 1500 keys with a limit of 1000 shows the warning, with the limit in its text.
			if(_contactKeys.Count > resultLimit)
			{
				_view.SetResultLimitWarningText(
					StringFormatter.Format(Pluralizer.Pluralize(SetupStrings.ResourceManager, resultLimit,
					"EditMultipleContactsPresenter_ResultLimitWarningText", Formatter.CurrentUICulture),
					Formatter.FormatInteger(resultLimit, Formatter.CurrentCulture, true), _contactTerm.Plural), rightLabelText);
			}
			_view.PreviewGrid.EndUpdate();
		}

		/// <summary>
		/// On first use, creates _dataSet with invariant locale and the contact, address, phone and
		/// email schemas; later calls merge into the same set. Only the first 1000 keys are loaded
		/// for the preview, whatever the result limit. Custom field data is joined on contact_KEY,
		/// and each Contact row is wrapped in a ContactModel.
		/// </summary>
		private CustomValuesModelList<ContactModel> LoadContactModels(IDataService dataService)
		{
			if (_dataSet == null)
			{
				_dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
				ContactEntity.Instance.FillSchema(_dataSet, false);
				ContactAddressEntity.Instance.FillSchema(_dataSet, false);
				ContactPhoneEntity.Instance.FillSchema(_dataSet, false);
				ContactEmailEntity.Instance.FillSchema(_dataSet, false);
			}
			DataTable keys = new DataTable {Locale = CultureInfo.InvariantCulture};
			keys.Columns.Add("key", typeof(int));
			foreach (int contactKey in _contactKeys.Take(1000))
			{
				keys.Rows.Add(contactKey);
			}
			LoadContacts(dataService, _dataSet, Fields.ContactKey.In(new Expression(keys)));

			EditMultiplesBasePresenter.PopulateCustomFieldData(dataService, _dataSet, TableInfo.Contact.Name,
				"contact_KEY");

			CustomValuesModelList<ContactModel> carrierModels = new CustomValuesModelList<ContactModel>(_dataSet.Tables[TableInfo.CustomField.Name],
				TableInfo.Contact.Name);
			foreach (DataRow row in _dataSet.Tables[TableInfo.Contact.Name].Rows)
			{
				carrierModels.Add(new ContactModel { DataSourceRow = row });
			}
			return carrierModels;
		}

		/// <summary>
		/// Runs four queries with the same contact restriction, each trimmed to the columns of the
		/// matching table in the target dataset so the merge fits its schema. They are sent in one
		/// QueryTables call. The preview uses it with a key list, the update loop with a single
		/// key.
		/// </summary>
		private static void LoadContacts(IDataService dataService, DataSet dataSet, Expression contactRestriction)
		{
			Expression primaryQuery = Entities.Contact.Restrict(contactRestriction)
				.DropAllBut(FieldReference.FromDataTable(dataSet.Tables[
					TableInfo.Contact.Name]));
			Expression addressQuery = Entities.ContactAddress.Restrict(contactRestriction)
				.DropAllBut(FieldReference.FromDataTable(dataSet.Tables[
					TableInfo.ContactAddress.Name]));
			Expression emailQuery = Entities.ContactEmail.Restrict(contactRestriction)
				.DropAllBut(FieldReference.FromDataTable(dataSet.Tables[
					TableInfo.ContactEmail.Name]));
			Expression phoneQuery = Entities.ContactPhone.Restrict(contactRestriction)
				.DropAllBut(FieldReference.FromDataTable(dataSet.Tables[
					TableInfo.ContactPhone.Name]));
			dataSet.Merge(dataService.QueryTables(
				new TableQuery(TableInfo.Contact.Name, primaryQuery),
				new TableQuery(TableInfo.ContactAddress.Name, addressQuery),
				new TableQuery(TableInfo.ContactEmail.Name, emailQuery),
				new TableQuery(TableInfo.ContactPhone.Name, phoneQuery)));
		}

		/// <summary>
		/// Passes the fixed items plus the custom field items built from _dataSet, gated by the
		/// contact custom field edit privilege. _dataSet is only filled by LoadContactModels.
		/// </summary>
		public void InitializeFieldItems()
		{
			_view.SetFieldItems(_fieldItems.Concat(
				EditMultiplesBasePresenter.InitCustomFieldItems(_dataSet, TableInfo.Contact.Name,
					Privileges.CSP_Data_Contact_CustFields_Edit)).ToList(), null);
		}

		#endregion
	}
}
