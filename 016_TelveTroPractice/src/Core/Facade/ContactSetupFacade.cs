/*
 * Loads, validates and edits one contact in a shared data set: its address, phone, email and
 * category rows, the contacts linked to it, and optionally its links and custom values. The
 * constructor adds every table schema the facade needs. OnInitialize then loads the type lookup
 * tables, adds relations and attaches change handlers, and Dispose detaches the same handlers.
 * Row-change events go to the caller's handler only while Load is not running. The static helpers
 * open a map page in the browser and build client restriction expressions from changed contact or
 * client rows.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;


namespace TelveTro.Practice.Core.Facade
{
  public class ContactSetupFacade : FacadeBase
  {
    #region construction

    public ContactSetupFacade(DataSet dataSet, DataColumnChangeEventHandler columnChangedHandler, DataRowChangeEventHandler rowChangedHandler)
      : base(dataSet, columnChangedHandler, rowChangedHandler)
    {
      // Every table must be in the data set before OnInitialize, Load and Dispose look tables up
      // by name; a missing schema would make those lookups return null.
      ContactEntity.Instance.FillSchema(dataSet, false);
      ContactAddressEntity.Instance.FillSchema(dataSet, false);
      ContactPhoneEntity.Instance.FillSchema(dataSet, false);
      ContactEmailEntity.Instance.FillSchema(dataSet, false);
      ContactAddressTypeEntity.Instance.FillSchema(dataSet, false);
      ContactEmailTypeEntity.Instance.FillSchema(dataSet, false);
      ContactPhoneTypeEntity.Instance.FillSchema(dataSet, false);
      ContactContactCategoryEntity.Instance.FillSchema(dataSet, false);
      AdditionalContactEntity.Instance.FillSchema(dataSet, false);
      // Adds whatever tables the links control declares it needs, so a later Load with
      // loadLinksAndCustomValues can fill them.
      EntityBase.BuildSchema(dataSet, TableModules.Models.LinksControlData.RequiredEntities);
      CustomFieldEntity.Instance.FillSchema(dataSet, false);
      CustomValueEntity.Instance.FillSchema(dataSet, false);
    }

    #endregion

    #region static methods :: Contact Methods

    /// <summary>
    /// Takes the first office address found for the signed-in staff member as the starting point.
    /// If that address has text and differs from the destination, it opens directions; otherwise it
    /// opens a map of the destination alone. For example, a staff address of "12 Main St" matched
    /// against a destination of "12 MAIN ST" in the same city, state and postal code compares
    /// equal, so only the map is shown.
    /// </summary>
    public static void LaunchMapQuestDirections(string destinationAddress1, string destinationCity, string destinationStateAbbreviation, string destinationPostalCode)
    {
      var response = ServiceManager.CurrentDataService.Get(
        ContactAddressEntity._TableName,
        null,
        NameValuePair.Build("staff_office_or_main_office__staff_KEY", ServiceManager.CurrentAuthorization.StaffKey));

      DataTable staffContactAddressTable = response.Tables[ContactAddressEntity._TableName];
      DataRow dataRow = null;

      var startingAddress1 = string.Empty;
      var startingCity = string.Empty;
      var startingStateAbbreviation = string.Empty;
      var startingPostalCode = string.Empty;

      if (staffContactAddressTable != null && staffContactAddressTable.Rows.Count > 0)
      {
        dataRow = staffContactAddressTable.Rows[0];

        var address1Field = (string) ContactAddressEntity.Address1;
        var cityField = (string) ContactAddressEntity.City;
        var stateAbbreviationField = (string) ContactAddressEntity.StateAbbreviation;
        var postalCodeField = (string) ContactAddressEntity.PostalCode;

        // A DBNull in any of these columns is treated as an empty string.
        startingAddress1 = dataRow[address1Field] as string ?? string.Empty;
        startingCity = dataRow[cityField] as string ?? string.Empty;
        startingStateAbbreviation = dataRow[stateAbbreviationField] as string ?? string.Empty;
        startingPostalCode = dataRow[postalCodeField] as string ?? string.Empty;
      }

      var compareInfo = Formatter.CurrentCulture.CompareInfo;
      // An address row with all four fields empty is no use as a starting point, so it falls
      // through to the map.
      if (dataRow != null && (startingAddress1.Length != 0 || startingCity.Length != 0 || startingStateAbbreviation.Length != 0 || startingPostalCode.Length != 0))
      {
        // Allow the caller to use the staff address - or launch a map

        if (compareInfo.Compare(startingAddress1, destinationAddress1, CompareOptions.IgnoreCase) != 0 ||
            compareInfo.Compare(startingCity, destinationCity, CompareOptions.IgnoreCase) != 0 ||
            compareInfo.Compare(startingStateAbbreviation, destinationStateAbbreviation, CompareOptions.IgnoreCase) != 0 ||
            compareInfo.Compare(startingPostalCode, destinationPostalCode, CompareOptions.IgnoreCase) != 0)
        {
          LaunchMapQuestDirections(startingAddress1, startingCity, startingStateAbbreviation, startingPostalCode, destinationAddress1, destinationCity, destinationStateAbbreviation, destinationPostalCode);
          return;
        }
      }

      LaunchMapQuestMap(destinationAddress1, destinationCity, destinationStateAbbreviation, destinationPostalCode);
    }

    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    [SuppressMessage("Microsoft.Usage", "CA2358:NormalizeStringsToUppercase")]
    public static void LaunchMapQuestDirections(string startingAddress1, string startingCity, string startingStateAbbreviation, string startingPostalCode, string destinationAddress1, string destinationCity, string destinationStateAbbreviation, string destinationPostalCode)
    {
      // Spaces are encoded as plus signs, so "12 Main St" is sent as "12+Main+St".
      var webSiteAddress = StringFormatter.Format("http://www.mapquest.com/directions/main.adp?go=1+&2a={0}&2c={1}&2s={2}&2z={3}&1a={4}&1c={5}&1s={6}&1z={7}&dir=Get+Directions", 
        HttpUtility.UrlEncode(destinationAddress1), HttpUtility.UrlEncode(destinationCity), HttpUtility.UrlEncode(destinationStateAbbreviation), HttpUtility.UrlEncode(destinationPostalCode),
        HttpUtility.UrlEncode(startingAddress1), HttpUtility.UrlEncode(startingCity), HttpUtility.UrlEncode(startingStateAbbreviation), HttpUtility.UrlEncode(startingPostalCode));
      LaunchBrowser(webSiteAddress);
    }

    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    [SuppressMessage("Microsoft.Usage", "CA2358:NormalizeStringsToUppercase")]
    public static void LaunchMapQuestMap(string address1, string city, string stateAbbreviation, string postalCode)
    {
      // Each field is URL-encoded before it is placed in the query string, so commas or ampersands
      // in an address do not split the parameters.
      var webSiteAddress = StringFormatter.Format("http://www.mapquest.com/maps/map.adp?address={0}&city={1}&state={2}&zipcode={3}&cid=lfmaplink", 
        HttpUtility.UrlEncode(address1), HttpUtility.UrlEncode(city), HttpUtility.UrlEncode(stateAbbreviation), HttpUtility.UrlEncode(postalCode));
      LaunchBrowser(webSiteAddress);
    }

    /// <summary>
    /// Opens the address by starting a process whose file name is the URL, which hands it to the
    /// shell's default browser. A null address does nothing. Any failure is shown to the user in a
    /// message box with the product name as caption and is not rethrown.
    /// </summary>
    public static void LaunchBrowser(string webSite)
    {
      if (webSite != null)
      {
        if (!webSite.StartsWith("http:\\", StringComparison.OrdinalIgnoreCase) && !webSite.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !webSite.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
          webSite = "http://" + webSite;
        }

        var process = new Process();

        try
        {
          // Encode characters that are not valid in URI syntax.

          var escapedURIstring = Uri.EscapeDataString(webSite);
          var iriString = Uri.UnescapeDataString(escapedURIstring);
          process.EnableRaisingEvents = false;
          process.StartInfo.FileName = iriString;
          process.StartInfo.Arguments = string.Empty;
          process.Start();
        }
        catch (Exception ex)
        {
          var errorMessage = StringFormatter.Format(FacadeStrings.ContactSetupFacade_FailedToLaunchWebBrowserError, ex.Message);
          MessageBox.Show(errorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
        }
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// True for the length of Load, so that ContactSetupFacade_RowChanged holds back the row events
    /// the merges raise.
    /// </summary>
    private bool _loading;

    #endregion

    #region Methods

    /// <summary>
    /// Fetches the contact with its address, category, email and phone rows. If
    /// loadAdditionalContacts is set, it also fetches the linked-contact rows that have this
    /// contact as parent. Each result is merged into the shared data set, and preserveChanges
    /// decides whether local edits survive the merge. Rows for this contact that were deleted on
    /// the server are removed locally first.
    /// </summary>
    public void Load(int parentContactKey, bool preserveChanges, bool loadAdditionalContacts = true, bool loadLinksAndCustomValues = false)
    {
      _loading = true;

      var contactDataSet = DataService.GetByKey(ContactEntity._TableName, RelatedTableInfo.BuildArray(
        ContactAddressEntity._TableName, 
        ContactContactCategoryEntity._TableName, 
        ContactEmailEntity._TableName, 
        ContactPhoneEntity._TableName),
        "contact_KEY", parentContactKey);

      DataSet additionalContactDataSet = null;
      if (loadAdditionalContacts)
      {
        additionalContactDataSet = DataService.Get(
        AdditionalContactEntity._TableName, 
        RelatedTableInfo.BuildArray(ContactEntity._TableName),
        NameValuePair.Build((string) AdditionalContactEntity.ParentContactKey, parentContactKey));
      }

      var dataSet = DataSet;

      // The filter limits the pass to category rows of this contact, e.g. "contact_KEY = 42", so
      // category rows of other contacts in the data set are left alone.
      SetupFacade.RemoveDeletedRows(dataSet.Tables["Contact_Contact_Category"], contactDataSet.Tables["Contact_Contact_Category"], (string) ContactContactCategoryEntity.ContactContactCategoryKey, string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ContactContactCategoryEntity.ContactKey, parentContactKey));

      TelveTro.Practice.Core.Facade.ClientSetupFacade.Merge(contactDataSet, dataSet, preserveChanges);

      if (additionalContactDataSet != null)
      {
        // A linked-contact row counts for this contact if the contact is either the parent or the
        // child, hence the OR filter that uses the same key twice.
        SetupFacade.RemoveDeletedRows(dataSet.Tables["Additional_Contact"], additionalContactDataSet.Tables["Additional_Contact"], (string) AdditionalContactEntity.AdditionalContactKey, string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} OR {2:@} = {1}", AdditionalContactEntity.ParentContactKey, parentContactKey, AdditionalContactEntity.ChildContactKey));

        TelveTro.Practice.Core.Facade.ClientSetupFacade.Merge(additionalContactDataSet, dataSet, preserveChanges);
      }

      if (loadLinksAndCustomValues)
      {
        // Update the data set with the current links and custom values.

        TableModules.Models.LinksControlData.Get(DataService, dataSet, ContactEntity._TableName, parentContactKey);
        CustomFieldSetupFacade.PopulateCustomFieldData(DataService, dataSet, ContactEntity._TableName, string.Empty, parentContactKey, true, null);
      }

      _loading = false;
    }

    /// <summary>
    /// Empties the six contact tables and leaves the type lookup tables, links and custom values in
    /// place. The schemas stay, so Load can be called again.
    /// </summary>
    public void ClearData()
    {
      var dataSet = DataSet;

      dataSet.Tables[ContactEntity._TableName].Clear();
      dataSet.Tables[ContactAddressEntity._TableName].Clear();
      dataSet.Tables[ContactPhoneEntity._TableName].Clear();
      dataSet.Tables[ContactEmailEntity._TableName].Clear();
      dataSet.Tables[ContactContactCategoryEntity._TableName].Clear();
      dataSet.Tables[AdditionalContactEntity._TableName].Clear();
    }

    /// <summary>
    /// Only marks the contact row as deleted in the data set. Nothing is sent to the server here.
    /// The view uses CurrentRows so an already deleted row is not found again, and if no row
    /// matches nothing changes; the method returns true in both cases.
    /// </summary>
    public bool Delete(int parentContactKey)
    {
      var dataView = new DataView(DataSet.Tables[ContactEntity._TableName], string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "contact_KEY", parentContactKey), string.Empty, DataViewRowState.CurrentRows);
      if (dataView.Count > 0)
      {
        dataView[0].Delete();
      }

      return true;
    }

    /// <summary>
    /// Checks only added or modified email rows. Null or DBNull addresses are skipped. An empty
    /// address passes, and when no validation expression is configured every checked row has its
    /// error cleared. The result reflects every error on the table, including errors set elsewhere.
    /// </summary>
    public static bool ValidateEmail(DataSet dataSet)
    {
      DataTable dataTable = dataSet.Tables["Contact_Email"];
      if (dataTable != null)
      {
        foreach (DataRow dataRow in dataTable.Rows)
        {
          if (dataRow.RowState == DataRowState.Added || dataRow.RowState == DataRowState.Modified)
          {
            var emailAddress = dataRow[(string) ContactEmailEntity.Email] as string;
            if (emailAddress != null)
            {
              // verify this email address passes the rough test of e-mailness.
              string emailValidationExpression = AppConfigFile.EmailValidationExpression;

              string errorText = string.Empty;

              if (emailValidationExpression != null)
              {
                if (emailAddress.Length > 0 && !Regex.IsMatch(emailAddress, emailValidationExpression))
                {
                  errorText = FacadeStrings.ContactSetupFacade_EmailAddressInvalidFormatError;
                }
              }

              // Setting an empty error text clears any error left by an earlier run, so an address
              // that has been corrected stops being flagged.
              dataRow.SetColumnError((string) ContactEmailEntity.Email, errorText);
            }
          }
        }

        return !dataTable.HasErrors;
      }

      return true;
    }

    public bool Validate(DataSet dataSet)
    {
      return Validate(DataService, dataSet);
    }

    /// <summary>
    /// Each step is written as "check &amp;&amp; result" so every validator still runs after an
    /// earlier one fails, and all row errors get set in a single pass; putting result first would
    /// skip the later checks.
    /// </summary>
    public static bool Validate(IDataService dataService, DataSet dataSet)
    {
      // from most important to least important is the order of the validation

      var result = new Contact(dataSet, dataService).DataValidation();
      result = new ContactAddress(dataSet, dataService).DataValidation() && result;
      result = new ContactPhone(dataSet, dataService).DataValidation() && result;
      // The format check runs before the ContactEmail validator, so its column errors are in place
      // first.
      result = ValidateEmail(dataSet) && result;
      result = new ContactEmail(dataSet, dataService).DataValidation() && result;
      result = new ContactContactCategory(dataSet, dataService).DataValidation() && result;
      result = new AdditionalContact(dataSet, dataService).DataValidation() && result;

      return result;
    }

    /// <summary>
    /// Must detach exactly the handlers OnInitialize attached, including the two RowDeleted
    /// subscriptions; otherwise the tables keep references to this facade.
    /// </summary>
    public void Dispose()
    {
      var dataSet = DataSet;

      dataSet.Tables["Contact"].ColumnChanged -= ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Phone"].ColumnChanged -= ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Address"].ColumnChanged -= ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Email"].ColumnChanged -= ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Contact_Category"].ColumnChanged -= ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Additional_Contact"].ColumnChanged -= ContactSetupFacade_ColumnChangedHandler;

      dataSet.Tables["Contact"].RowChanged -= ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Phone"].RowChanged -= ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Address"].RowChanged -= ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Email"].RowChanged -= ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Contact_Category"].RowChanged -= ContactSetupFacade_RowChanged;
      dataSet.Tables["Additional_Contact"].RowChanged -= ContactSetupFacade_RowChanged;

      dataSet.Tables["Contact_Contact_Category"].RowDeleted -= ContactSetupFacade_RowChanged;
      dataSet.Tables["Additional_Contact"].RowDeleted -= ContactSetupFacade_RowChanged;
    }

    /// <summary>
    /// Returns null when the table is missing or the key is not found. Find needs a primary key on
    /// the table. The key is read with GetMostRecentValue, so a row with a pending key change
    /// yields its newest value.
    /// </summary>
    public static Expression GetClientRestrictionFromContact([CanBeNull] DataTable contactTable, int contactKey)
    {
      if (contactTable != null)
      {
        var billingContactRow = contactTable.Rows.Find(contactKey);
        if (billingContactRow != null && billingContactRow.RowState != DataRowState.Detached)
        {
          var contactKeyValue = DataSetTools.GetMostRecentValue(billingContactRow, "contact_KEY");
          return Fields.BillingContactKey == (int) contactKeyValue;
        }
      }

      return null;
    }

    public static Expression GetClientRestrictionFromChangedContacts([CanBeNull] DataTable contactTable)
    {
      if (contactTable != null)
      {
        // Deleted rows are filtered out first because reading current values from a deleted
        // DataRow throws. The query is lazy: Any and In each enumerate it.
        var contactPortalUserExpressions = contactTable.Rows.Cast<DataRow>().Where(
          contactRow => contactRow.RowState != DataRowState.Deleted && contactRow.IsModified("portal_user_KEY")).Select(
          contactRow => new Expression(contactRow.Field<int>("contact_KEY")));

        if (contactPortalUserExpressions.Any())
        {
          return Fields.BillingContactKey.In(contactPortalUserExpressions);
        }
      }

      return null;
    }

    /// <summary>
    /// Returns a restriction on this client only when its id or description has changed, since
    /// those are the values that need updating in related data; otherwise it returns null.
    /// </summary>
    public static Expression GetClientUpdateRestrictionFromClient([NotNull] DataRow clientRow)
    {
      if (clientRow.RowState != DataRowState.Unchanged)
      {
        if (clientRow.IsModified("client_id") || clientRow.IsModified("description"))
        {
          return Fields.ClientKey == clientRow.Field<int>("client_KEY");
        }
      }

      return null;
    }

    /// <summary>
    /// Returns a restriction on this client only when its billing contact key has changed;
    /// otherwise it returns null.
    /// </summary>
    public static Expression GetClientMappingRestrictionFromClient([NotNull] DataRow clientRow)
    {
      if (clientRow.RowState != DataRowState.Unchanged && clientRow.IsModified("billing__contact_KEY"))
      {
        return Fields.ClientKey == clientRow.Field<int>("client_KEY");
      }

      return null;
    }
    #endregion

    #region event response

    protected override void OnInitialize()
    {
      DataSet dataSet = DataSet;
      // DataService has to be set before Load or Validate uses it.
      DataService = ServiceManager.CurrentDataService;

      dataSet.Merge(DataService.Get("Contact_Phone_Type"));
      dataSet.Merge(DataService.Get("Contact_Address_Type"));
      dataSet.Merge(DataService.Get("Contact_Email_Type"));

      // Relations are added after the lookup tables are merged so the tables they join are
      // present.
      EntityTools.AddRelations(DataService, dataSet);

      dataSet.Tables["Contact"].ColumnChanged += ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Phone"].ColumnChanged += ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Address"].ColumnChanged += ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Email"].ColumnChanged += ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Contact_Contact_Category"].ColumnChanged += ContactSetupFacade_ColumnChangedHandler;
      dataSet.Tables["Additional_Contact"].ColumnChanged += ContactSetupFacade_ColumnChangedHandler;

      dataSet.Tables["Contact"].RowChanged += ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Phone"].RowChanged += ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Address"].RowChanged += ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Email"].RowChanged += ContactSetupFacade_RowChanged;
      dataSet.Tables["Contact_Contact_Category"].RowChanged += ContactSetupFacade_RowChanged;
      dataSet.Tables["Additional_Contact"].RowChanged += ContactSetupFacade_RowChanged;

      // Deletes in the category and linked-contact tables are reported through the same handler,
      // so callers also hear about removed rows in those two tables.
      dataSet.Tables["Contact_Contact_Category"].RowDeleted += ContactSetupFacade_RowChanged;
      dataSet.Tables["Additional_Contact"].RowDeleted += ContactSetupFacade_RowChanged;

      // The base initialization runs last, after the tables are filled and the handlers are
      // attached.
      base.OnInitialize();
    }

    private void ContactSetupFacade_ColumnChangedHandler(object sender, DataColumnChangeEventArgs e)
    {
      // Contact email rows that are added detached are not recognized until refreshed,
      // so changes to the contact key of detached contact emails are ignored.
      if (e.Row.RowState == DataRowState.Detached)
      {
        if (e.Row.Table.TableName == ContactEmailEntity._TableName && e.Column.ColumnName == (string) ContactEmailEntity.ContactKey)
        {
          return;
        }
      }

      // Other column changes go straight to the caller's handler, with no _loading check, so they
      // are still forwarded during Load.
      if (ColumnChangedHandler != null)
      {
        ColumnChangedHandler(sender, e);
      }
    }

    private void ContactSetupFacade_RowChanged(object sender, DataRowChangeEventArgs e)
    {
      // Row events raised while Load is merging are dropped, so the caller is not told about rows
      // that came from the server.
      if (!_loading && RowChangedHandler != null)
      {
        RowChangedHandler(sender, e);
      }
    }

    #endregion
  }
}
