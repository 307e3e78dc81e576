/*
 * Provides the WPF settings window a host uses to pick a firm and enter staff credentials for the
 * Practice CS data source. The constructor reads the firm id from the license file, fetches that
 * firm's list of data sources from the security service and binds the rows to the firm combo box.
 * Setting Configuration turns XML into a PrcsDatasourceConfiguration that becomes the DataContext,
 * then selects the matching firm row and fills the password box. Firm selection and password edits
 * are written back into that same DataContext object, and Configuration reads it back as XML.
 * Validate checks for a staff id, compares the selected database version with the expected one and
 * tries a real login.
 */
using System;
using System.AddIn;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TelveTro.Common;
using TelveTro.Common.Services;
using TelveTro.PracticeMobileCs.Support;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Online;
using TelveTro.PracticeSchema.Server;
using CyvaVio.MobileCs.AddInViews;
using CyvaVio.MobileCs.Common;

namespace TelveTro.PracticeMobileCs.AddIn
{
	/// <summary>
	/// Interaction logic for AddInConfigurationEditorWindow.xaml
	/// </summary>
	[System.AddIn.AddIn("Practice CS")]
	public partial class AddInConfigurationEditorWindow: ConfigurationWindow
	{
		/// <summary>
		/// Rows carry firm_name, catalog_name, server_name, data_source_ID and current_version; the
		/// private properties below read these from the selected row, and
		/// UpdateFirmSelectionComboAndPassword searches them when a configuration is loaded.
		/// </summary>
		private readonly DataTable _firmListTable;
		/// <summary>
		/// Comes from the license file; it is sent with every login attempt and returned by FirmId.
		/// </summary>
		private readonly int _firmId;

		public AddInConfigurationEditorWindow()
		{
			InitializeComponent();
			DataSession.Initialize();

			LicenseService licenseService = new LicenseService(
				AppConfigFile.LicensePath,
				"DAT",
				PracticeProductInformation.ProductInformation,
				PracticeLicenseData.CreateCommonLicenseData,
				PracticeLicenseData.SelectPrimaryProductCode,
				PracticeLicenseData.RetrieveTrialLicense,
				null);
			// Asks only for the licensed firm, under the "CSP" product prefix.
			DataSet firmInfo = new AsyncSecurityService().GetFirmInfo("CSP", new[] { licenseService.FirmId });

			_firmListTable = firmInfo.Tables["Firm_List"];
			// IListSource.GetList on a DataTable yields a DataView, so the combo items are
			// DataRowView objects, which every SelectedItem cast in this class relies on.
			_firmComboBox.ItemsSource = ((IListSource)_firmListTable).GetList();
			_firmComboBox.DisplayMemberPath = "firm_name";

			_firmId = licenseService.FirmId;
		}

		#region MobileCs overrides

		public override string Configuration
		{
			get
			{
				return PrcsDatasourceConfiguration.SerializeXml(DataContext as PrcsDatasourceConfiguration);
			}
			set
			{
				// Empty or null input gives a blank configuration whose strings are empty rather
				// than null, so the Regex.Escape and server-name comparisons in
				// UpdateFirmSelectionComboAndPassword always get non-null values.
				var configuration = !string.IsNullOrEmpty(value) ? PrcsDatasourceConfiguration.DeserializeXml(value) : new PrcsDatasourceConfiguration { ServerName = "", CatalogName = "", AllowSchemaUpdates = false, StaffId = "", StaffPassword = "" };
				DataContext = configuration;
				// Runs after DataContext is set, using the same object, so a selection made here
				// writes back into the configuration just loaded.
				UpdateFirmSelectionComboAndPassword(DataContext as PrcsDatasourceConfiguration);
			}
		}

		public override int FirmId
		{
			get { return _firmId;}
		}

		public override string NiceName
		{
			get { return BrandManager.GetString("Product_Name", Formatter.CurrentUICulture); }
		}

		public override string ProductCode
		{
			get { return "PRCS"; }
		}

		public override bool Validate()
		{
			return ValidateLoginInformation();
		}

		#endregion

		/// <summary>
		/// A token is requested with the selected data source, licensed firm, catalog, staff id and
		/// password, and is released at once; only whether a token came back matters.
		/// </summary>
		public bool CanLogin()
		{
			if (!IsCorrectDatabaseVersion())
			{
				return false;
			}

			AsyncSecurityService securityClient = new AsyncSecurityService();

			string userToken = securityClient.Login(DataSourceId, _firmId, CatalogName, _userNameTextBox.Text, _passwordTextBox.Password, new LanguageProvider(() => System.Globalization.CultureInfo.CurrentUICulture), System.Globalization.CultureInfo.CurrentCulture);

			if (userToken == null)
			{
				return false;
			}
			else
			{
				securityClient.Logout(userToken);
				return true;
			}
		}

		/// <summary>
		/// Earlier errors are cleared on both bindings first, so messages from a previous run do
		/// not linger; each failed check then marks its own control.
		/// </summary>
		private bool ValidateLoginInformation()
		{
			bool valid = true;

			BindingExpression userNameTextBoxBinding = _userNameTextBox.GetBindingExpression(TextBox.TextProperty);
			BindingExpression firmComboBoxBinding = _firmComboBox.GetBindingExpression(ComboBox.TextProperty);
			if (userNameTextBoxBinding != null)
				Validation.ClearInvalid(userNameTextBoxBinding);
			if (firmComboBoxBinding != null)
				Validation.ClearInvalid(firmComboBoxBinding);

			if (userNameTextBoxBinding != null && string.IsNullOrEmpty(_userNameTextBox.Text))
			{
				ValidationError validationError = new ValidationError(new ExceptionValidationRule(), userNameTextBoxBinding, MobileCsStrings.AddInConfigurationEditorWindow_StaffIDBlank, null);
				Validation.MarkInvalid(userNameTextBoxBinding, validationError);
				valid = false;
			}

			if (!IsCorrectDatabaseVersion())
			{
				if (firmComboBoxBinding != null)
				{
					// The message names the firm, the version it reports and the version this code
					// expects.
					ValidationError validationError = new ValidationError(new ExceptionValidationRule(), firmComboBoxBinding, StringFormatter.Format(MobileCsStrings.AddInConfigurationEditorWindow_DatabaseAccessError, _firmComboBox.Text, DatabaseVersion, Gateway.CorrectDatabaseVersion), null);
					Validation.MarkInvalid(firmComboBoxBinding, validationError);
					valid = false;
				}
			}
			else
			{
				// The login attempt runs on every call where the version matches, including when
				// the staff id is blank.
				if (!CanLogin() && userNameTextBoxBinding != null)
				{
					ValidationError validationError = new ValidationError(new ExceptionValidationRule(), userNameTextBoxBinding, MobileCsStrings.AddInConfigurationEditorWindow_InvalidStaff, null);
					Validation.MarkInvalid(userNameTextBoxBinding, validationError);
					valid = false;
				}
			}

			return valid;
		}

		/// <summary>
		/// With no firm selected, DatabaseVersion is string.Empty.
		/// </summary>
		private bool IsCorrectDatabaseVersion()
		{
			return DatabaseVersion == Gateway.CorrectDatabaseVersion;
		}

		// enable or disable the controls on the form
		public override void EnableControls(bool enable)
		{
			_firmComboBox.IsEnabled = enable;
			_passwordTextBox.IsEnabled = enable;
			_userNameTextBox.IsEnabled = enable;
		}

		/// <summary>
		/// Gives -1 when no firm row is selected.
		/// </summary>
		private int DataSourceId
		{
			get
			{
				var selectedItem = _firmComboBox.SelectedItem as DataRowView;
				return selectedItem != null ? (int)selectedItem["data_source_ID"] : -1;
			}
		}

		private string DatabaseVersion
		{
			get
			{
				var selectedItem = _firmComboBox.SelectedItem as DataRowView;
				return selectedItem != null ? (string)selectedItem["current_version"] : string.Empty;
			}
		}

		private string CatalogName
		{
			get
			{
				var selectedItem = _firmComboBox.SelectedItem as DataRowView;
				return selectedItem != null ? (string)selectedItem["catalog_name"] : string.Empty;
			}
		}

		/// <summary>
		/// Strips the product and number prefix from the chosen row's catalog name and stores the
		/// rest, with the row's server name, in the configuration;
		/// UpdateFirmSelectionComboAndPassword rebuilds the full name with the reverse pattern.
		/// </summary>
		private void FirmComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 1)
			{
				var addedItem = (DataRowView)e.AddedItems[0];
				var firmCatalogName = (string)addedItem["catalog_name"];
				// For "CSP_12_Acme" the group holds "Acme"; a name without the prefix does not
				// match, and the empty group value becomes the CatalogName.
				var databaseNameExpression = new Regex(@"^CSP_[0-9]+_(?<database_name>.*)$");
				var databaseName = databaseNameExpression.Match(firmCatalogName).Groups["database_name"].Value;
				PrcsDatasourceConfiguration currentConfig = (PrcsDatasourceConfiguration)DataContext;
				if (currentConfig != null)
				{
					currentConfig.CatalogName = databaseName;
					currentConfig.ServerName = (string)addedItem["server_name"];
				}
			}
		}

		/// <summary>
		/// PasswordBox.Password cannot be data-bound, so the value is copied into the configuration
		/// by hand.
		/// </summary>
		private void PasswordChanged(object sender, RoutedEventArgs routedEventArgs)
		{
			var configuration = DataContext as PrcsDatasourceConfiguration;
			if (configuration != null)
			{
				configuration.StaffPassword = _passwordTextBox.Password;
				routedEventArgs.Handled = true;
			}
		}

		/// <summary>
		/// Finds rows whose catalog_name is "CSP_", digits, "_" and the stored CatalogName; the
		/// server name must also match only when one is stored. For CatalogName "Acme",
		/// "CSP_7_Acme" matches but "CSP_7_AcmeX" does not. The combo is set only when exactly one
		/// row matches, so zero or several matches leave it unchanged.
		/// </summary>
		private void UpdateFirmSelectionComboAndPassword(PrcsDatasourceConfiguration configuration)
		{
			if (configuration == null)
				return;

			_passwordTextBox.Password = configuration.StaffPassword;

			// Escaping makes characters such as dots in the catalog name match literally.
			var catalogRegEx = new Regex(StringFormatter.Format(@"^CSP_[0-9]+_{0}$", Regex.Escape(configuration.CatalogName)));
			var candidateRows = _firmListTable.Select().Where(candidateRow => catalogRegEx.IsMatch((string) candidateRow["catalog_name"])
			                                                                  && (string.IsNullOrEmpty(configuration.ServerName) || (string) candidateRow["server_name"] == configuration.ServerName));
			if (candidateRows.Count() == 1)
			{
				var firmRow = candidateRows.First();
				// Sets the combo text to firm_name, which is also the combo's display member.
				_firmComboBox.Text = (string)firmRow["firm_name"];
			}
		}

		/// <summary>
		/// Control labels and instructions are filled from localized resources when the window
		/// loads, with the branded product name in the instructions.
		/// </summary>
		private void LoadedHandler(object sender, RoutedEventArgs e)
		{
			instructionsTextBox.Text = StringFormatter.Format(MobileCsAddInStrings.Instructions, BrandManager.GetString("Product_Name", Formatter.CurrentUICulture));
			firmLabel.Content = MobileCsAddInStrings.Firm;
			staffIDLabel.Content = MobileCsAddInStrings.Staff;
			passwordLabel.Content = MobileCsAddInStrings.Password;
		}
	}

}
