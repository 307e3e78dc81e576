/*
 * Binds a set of address editors to one address at a time for a contact held in a DataSet, and
 * writes edits back into that DataSet. A host sets Datasource, attaches an external picker button
 * with SetPicker, then sets ContactKey; InitializeData then loads the row whose address type key
 * equals the picker position plus one. Each editor's Validating event copies its text into the
 * matching Contact_Address column, adding a row if none exists yet, and then reloads the control.
 * The _intializing flag keeps the reload from echoing back through the Validating handlers or the
 * public ValueChanged event. The primary and mailing check boxes write the current position into
 * the contact row, and the picker's context menu marks which positions are in use.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.States;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ContactAddressControl : UserControl
    {
        /// <summary>
        /// Column MaxLength values are applied after any layout change, so they cover both layouts;
        /// only the alternate layout also limits the third address line.
        /// </summary>
        public ContactAddressControl()
        {
            this.InitializeComponent();

            // The Garrirel edition swaps state for a third address line and rebuilds the table
            // layout. This must follow InitializeComponent, since it moves controls that the
            // designer has already placed.
            if (ServiceManager.IsDigita)
            {
                this.InitializeComponentsForGarrirelBranding();
            }

            this._addressOneUltraTextEditor.MaxLength = ContactAddress.Address1ColumnDescriptor.MaxLength;
            this._addressTwoUltraTextEditor.MaxLength = ContactAddress.Address2ColumnDescriptor.MaxLength;
            this._cityCustomFieldview.MaxLength = ContactAddress.CityColumnDescriptor.MaxLength;
            this._stateComboBox.MaxLength = ContactAddress.StateAbbreviationColumnDescriptor.MaxLength;
            this._zipCustomFieldview.MaxLength = ContactAddress.PostalCodeColumnDescriptor.MaxLength;
            this._countyCustomFieldview.MaxLength = ContactAddress.CountyColumnDescriptor.MaxLength;
            this._countryCustomFieldview.MaxLength = ContactAddress.CountryColumnDescriptor.MaxLength;

            // The directions link is shown only when the brand id matches this literal; in every
            // other case it is hidden, whatever the address holds.
            var csBrand = BrandManager.BrandId == "CS";

            // Hide the direction button unless CS brand as functionality doesn't work elsewhere.
            this._directionsLinkLabel.Visible = csBrand;
        }

        /// <summary>
        /// Hides the state combo and its label, shows the third address line, and re-adds every
        /// control so the rows below it move down by one: city and zip go from row 2 to 3, county
        /// and country from 3 to 4, the check boxes from 4 to 5 and the link from 5 to 6.
        /// </summary>
        private void InitializeComponentsForGarrirelBranding()
        {
            // Repeats the constructor's check, so calling this method in any other case leaves the
            // designer layout as it is.
            if (!ServiceManager.IsDigita)
            {
                return;
            }

            this._stateComboBox.Visible = false;
            this._stateUltraLabel.Visible = false;
            this._addressThreeUltraTextEditor.Visible = true;
            this._addressThreeUltraTextEditor.MaxLength = ContactAddress.Address3ColumnDescriptor.MaxLength;

            // Reset the layout
            this._tableLayoutPanel1.Controls.Clear();

            // Every control must be re-added after the Clear above; a control left out here would
            // no longer be a child of the table and would not show.
            this._tableLayoutPanel1.Controls.Add( this._cityCustomFieldview, 0, 3 );
            this._tableLayoutPanel1.Controls.Add( this._zipCustomFieldview, 6, 3 );
            this._tableLayoutPanel1.Controls.Add( this._flowLayoutPanel1, 0, 5 );
            this._tableLayoutPanel1.Controls.Add( this._addressOneUltraTextEditor, 0, 0 );
            this._tableLayoutPanel1.Controls.Add( this._countyCustomFieldview, 0, 4 );
            this._tableLayoutPanel1.Controls.Add( this._stateComboBox, 4, 2 );
            this._tableLayoutPanel1.Controls.Add( this._countryCustomFieldview, 4, 4 );
            this._tableLayoutPanel1.Controls.Add( this._addressTwoUltraTextEditor, 0, 1 );
            this._tableLayoutPanel1.Controls.Add( this._addressThreeUltraTextEditor, 0, 2 );
            this._tableLayoutPanel1.Controls.Add( this._countryUltraLabel, 2, 4 );
            this._tableLayoutPanel1.Controls.Add( this._stateUltraLabel, 2, 3 );
            this._tableLayoutPanel1.Controls.Add( this._zipUltraLabel5, 5, 3 );
            this._tableLayoutPanel1.Controls.Add( this._directionsLinkLabel, 0, 6 );
        }

        #region Events

        /// <summary>
        /// Raised through Control_ValueChanged with the sender of the original edit, not with this
        /// control, and never while data is being loaded.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Setting this only checks that the required tables are present; no data is shown until
        /// ContactKey is set or RefreshData is called.
        /// </summary>
        public DataSet Datasource
        {
            get { return this._datasource; }
            set
            {
                this._datasource = value;
                this.ValidateDatasource();
            }
        }

        /// <summary>
        /// The setter loads data at once, so Datasource and the picker must already be in place;
        /// with a null Datasource the load returns early and only the directions link state is
        /// updated.
        /// </summary>
        public int ContactKey
        {
            get { return this._contactKey; }
            set
            {
                this._contactKey = value;
                this.InitializeData( this._contactKey, null );
            }
        }

        /// <summary>
        /// Turns the editors read-only rather than disabling them, and also decides whether a
        /// picker change writes the position back to the contact row.
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set
            {
                this._enabled = value;
                this.SetEnabled();
            }
        }

        /// <summary>
        /// Asks the error provider whether any control in this one still shows an error set by
        /// RaiseErrorNotification.
        /// </summary>
        public bool HasErrors
        {
            get { return this._contactErrorProvider.CheckForErrors( this ); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reloads the editors from the DataSet for the current key, reading the display position
        /// again from the contact row's address_position.
        /// </summary>
        public void RefreshData()
        {
            this.InitializeData( this.ContactKey, null );
        }

        /// <summary>
        /// Sets list names, check box text and labels from the current UI culture, then applies the
        /// same captions to the columns of the Contact_Address table in the passed DataSet, which
        /// must contain that table.
        /// </summary>
        public void PerformTranslation( DataSet dataSet )
        {
            CultureInfo culture = Formatter.CurrentUICulture;

            this._cityCustomFieldview.ListDisplayName = DesktopEntityExtensions.GetCaption( culture, "Contact_Address", ContactAddressEntity.City );
            this._countyCustomFieldview.ListDisplayName = DesktopEntityExtensions.GetCaption( culture, "Contact_Address", ContactAddressEntity.County );
            this._countryCustomFieldview.ListDisplayName = DesktopEntityExtensions.GetCaption( culture, "Contact_Address", ContactAddressEntity.Country );
            this._zipCustomFieldview.ListDisplayName = BrandManager.GetString( "Zip_Code", culture );

            this._directionsLinkLabel.Text = Strings.ContactSetup_GetDirectionsCheckLinkLabel;

            this._mailingAddressUltraCheckEditor.Text = Strings.ContactSetup_MailingAddressCheckBoxLabel;
            this._primaryAddressUltraCheckEditor.Text = Strings.ContactSetup_PrimaryAddressCheckBoxLabel;
            this._zipUltraLabel5.Text = DesktopEntityExtensions.GetCaption( culture, "Contact_Address", ContactAddressEntity.PostalCode );
            this._countryUltraLabel.Text = DesktopEntityExtensions.GetCaption( culture, "Contact_Address", ContactAddressEntity.Country );
            this._stateUltraLabel.Text = DesktopEntityExtensions.GetCaption( culture, "Contact_Address", ContactAddressEntity.StateAbbreviation );

            // An indexer lookup on a missing table name gives null here, which SetCaptions then
            // receives.
            var dataTable = dataSet.Tables["Contact_Address"];

            DesktopEntityExtensions.SetCaptions( culture, dataTable, ContactAddressEntity.Instance );
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each check box stays disabled once it is checked, because a position can only be made
        /// primary or mailing by checking another position, never by unchecking the current one.
        /// </summary>
        private void SetEnabled()
        {
            bool readOnly = !this._enabled;
            this._addressOneUltraTextEditor.ReadOnly = readOnly;
            this._addressTwoUltraTextEditor.ReadOnly = readOnly;
            this._addressThreeUltraTextEditor.ReadOnly = readOnly;
            this._cityCustomFieldview.ReadOnly = readOnly;
            this._stateComboBox.ReadOnly = readOnly;
            this._zipCustomFieldview.ReadOnly = readOnly;
            this._countyCustomFieldview.ReadOnly = readOnly;
            this._countryCustomFieldview.ReadOnly = readOnly;

            // keep the primary checkbox always enabled unless it's being checked
            this._primaryAddressUltraCheckEditor.Enabled = this._enabled && !this._primaryAddressUltraCheckEditor.Checked;

            // keep the mailing checkbox always enabled unless it's being checked
            this._mailingAddressUltraCheckEditor.Enabled = this._enabled && !this._mailingAddressUltraCheckEditor.Checked;

            // Becoming editable pushes the picker's current position into the contact row and
            // reloads; turning read-only leaves the data alone.
            if ( !readOnly )
            {
                this.UpdateAddressPosition();
            }
        }

        /// <summary>
        /// A null displayOrder means the position comes from the contact row; a non-null one,
        /// passed by UpdateAddressPosition in read-only mode, is used as it is. The _intializing
        /// flag is set while the editors are filled, so their change events are swallowed.
        /// </summary>
        private void InitializeData( int contactKey, int[] displayOrder )
        {
            // Clears the flag here as well, so that a load with no DataSet cannot leave edits
            // blocked.
            if ( this._datasource == null )
            {
                this.UpdateDirectionsLinkState();
                this._intializing = false;
                return;
            }


            // Rows.Find needs a primary key on the Contact table; the result is kept in
            // _contactRow for the check box handlers.
            this._contactRow = this._datasource.Tables["Contact"].Rows.Find( contactKey );
            if ( displayOrder == null )
            {
                if ( this._contactRow != null )
                {
                    // display order comes from the contact
                    string sStringToIntArray = (string)this._contactRow["address_position"];
                    // Only the first entry of _displayOrder is read below, so for a stored value
                    // of "2;" the picker moves to index 1 and the address with type key 2 is
                    // shown.
                    StringTools.StringToIntArray( sStringToIntArray, ";", this._displayOrder );
                }
                else
                {
                    this._picker.Index = 0;
                }
            }

            // Set before the picker index changes, because moving the picker raises its
            // TextChanged, which would otherwise call UpdateAddressPosition again in the middle of
            // this load.
            this._intializing = true;
            // Positions are 1-based and picker indexes 0-based: position 3 selects index 2.
            this._picker.Index = this._displayOrder[0] - 1;
            DataRow addressDataRow = this.GetRowByAddressType( this._displayOrder[0] );

            if ( addressDataRow == null )
            {
                this._addressOneUltraTextEditor.Text = string.Empty;
                this._addressTwoUltraTextEditor.Text = string.Empty;
                this._addressThreeUltraTextEditor.Text = string.Empty;
                this._cityCustomFieldview.Text = string.Empty;
                this._stateComboBox.Text = string.Empty;
                this._zipCustomFieldview.Text = string.Empty;
                this._countyCustomFieldview.Text = string.Empty;
                this._countryCustomFieldview.Text = string.Empty;

                // With no address row, the check boxes follow the contact row's primary and
                // mailing keys, compared against the current position.
                if ( String.IsNullOrEmpty( this._picker.Text ) || this._contactRow == null )
                {
                    // uncheck if null - value was most likely from a database null field
                    // or if no contact record
                    this._primaryAddressUltraCheckEditor.Checked = false;
                    this._mailingAddressUltraCheckEditor.Checked = false;
                }
                else
                {
                    // For index 0 this is position 1; the stored keys are boxed ints, so Equals is
                    // true only for an int value of 1, and a DBNull key always gives false.
                    int currentAddressPosition = this._picker.Index + 1;
                    this._primaryAddressUltraCheckEditor.Checked = this._contactRow["primary__contact_address_type_KEY"].Equals( currentAddressPosition );
                    this._primaryAddressUltraCheckEditor.Enabled = this._enabled && !this._primaryAddressUltraCheckEditor.Checked; // we can't uncheck this, only change it.
                    this._mailingAddressUltraCheckEditor.Checked = this._contactRow["mailing__contact_address_type_KEY"].Equals( currentAddressPosition );
                    this._mailingAddressUltraCheckEditor.Enabled = this._enabled && !this._mailingAddressUltraCheckEditor.Checked; // we can't uncheck this, only change it.
                }
            }
            else
            {
                // Each column is cast to string, so these columns are expected to hold strings and
                // not DBNull for any loaded row.
                this._addressOneUltraTextEditor.Text = (string)addressDataRow[ContactAddressEntity.Address1];
                this._addressTwoUltraTextEditor.Text = (string)addressDataRow[ContactAddressEntity.Address2];
                this._addressThreeUltraTextEditor.Text = (string)addressDataRow[ContactAddressEntity.Address3];
                this._cityCustomFieldview.Text = (string)addressDataRow[ContactAddressEntity.City];
                this._stateComboBox.Text = (string)addressDataRow[ContactAddressEntity.StateAbbreviation];
                this._zipCustomFieldview.Text = (string)addressDataRow[ContactAddressEntity.PostalCode];
                this._countyCustomFieldview.Text = (string)addressDataRow[ContactAddressEntity.County];
                this._countryCustomFieldview.Text = (string)addressDataRow[ContactAddressEntity.Country];

                this._primaryAddressUltraCheckEditor.Checked = addressDataRow[ContactAddressEntity.ContactAddressTypeKey].Equals( this._contactRow["primary__contact_address_type_KEY"] );
                this._primaryAddressUltraCheckEditor.Enabled = this._enabled && !this._primaryAddressUltraCheckEditor.Checked; // we can't uncheck this, only change it.
                this._mailingAddressUltraCheckEditor.Checked = addressDataRow[ContactAddressEntity.ContactAddressTypeKey].Equals( this._contactRow["mailing__contact_address_type_KEY"] );
                this._mailingAddressUltraCheckEditor.Enabled = this._enabled && !this._mailingAddressUltraCheckEditor.Checked; // we can't uncheck this, only change it.
            }

            // Refreshes the error icons from the row's column errors; a null row clears them all.
            this.RaiseErrorNotification( addressDataRow );

            // The picker shows its text in bold whenever the shown position is the contact's
            // primary address, so the font tracks every load.
            if ( this._primaryAddressUltraCheckEditor.Checked )
            {
                this._picker.Font = new System.Drawing.Font( this._picker.Font, System.Drawing.FontStyle.Bold );
            }
            else
            {
                this._picker.Font = new System.Drawing.Font( this._picker.Font, System.Drawing.FontStyle.Regular );
            }

            this.UpdateDirectionsLinkState();
            this._intializing = false;
        }

        /// <summary>
        ///     Search for a Contact_address record based on the contact that
        ///     is associated with this control, and the specified addressType.
        /// </summary>
        private DataRow GetRowByAddressType( int addressTypeKey )
        {
            // Filters the address rows down to the current contact, then scans them for the first
            // one whose type key matches; no match returns null.
            DataRow[] addressRows = this.Datasource.Tables["Contact_Address"].Select( String.Format( new DataSetExpressionFormatter(), "{0:@} = {1}", ContactAddressEntity.ContactKey, this.ContactKey ) );

            foreach ( DataRow dataRow in addressRows )
            {
                if ( (int)dataRow[ContactAddressEntity.ContactAddressTypeKey] == addressTypeKey )
                {
                    return dataRow;
                }
            }

            return null;
        }

        /// <summary>
        /// A null DataSet is accepted here; a DataSet lacking any one of the three named tables
        /// throws.
        /// </summary>
        private void ValidateDatasource()
        {
            if ( this._datasource == null )
            {
                return;
            }

            if ( !this._datasource.Tables.Contains( "Contact" ) ||
                 !this._datasource.Tables.Contains( "Contact_Address" ) ||
                 !this._datasource.Tables.Contains( "Contact_Address_Type" ) )
            {
                throw new Exception( "The datasource does not contain one of the required table for the display." );
            }
        }

        /// <summary>
        /// Maps each Contact_Address column name to its editor and copies that column's error text
        /// onto it; columns without a matching editor are ignored.
        /// </summary>
        private void RaiseErrorNotification( DataRow addressDataRow )
        {
            string errorString = string.Empty;

            //	Loop through all columns and update the corresponding error
            foreach ( DataColumn dataColumn in this._datasource.Tables["Contact_Address"].Columns )
            {
                // errorString stays empty when no row exists, which clears every mapped error
                // icon.
                if ( addressDataRow != null )
                {
                    errorString = addressDataRow.GetColumnError( dataColumn );
                }

                if ( dataColumn.ColumnName == ContactAddressEntity.Address1 )
                {
                    this._contactErrorProvider.SetError( this._addressOneUltraTextEditor, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.Address2 )
                {
                    this._contactErrorProvider.SetError( this._addressTwoUltraTextEditor, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.Address3 )
                {
                    this._contactErrorProvider.SetError( this._addressThreeUltraTextEditor, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.City )
                {
                    this._contactErrorProvider.SetError( this._cityCustomFieldview, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.StateAbbreviation )
                {
                    this._contactErrorProvider.SetError( this._stateComboBox, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.PostalCode )
                {
                    this._contactErrorProvider.SetError( this._zipCustomFieldview, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.County )
                {
                    this._contactErrorProvider.SetError( this._countyCustomFieldview, errorString );
                }
                else if ( dataColumn.ColumnName == ContactAddressEntity.Country )
                {
                    this._contactErrorProvider.SetError( this._countryCustomFieldview, errorString );
                }
                else if ( dataColumn.ColumnName == "primary__contact_address_type_KEY" )
                {
                    // indicator is next to the checkbox
                    this._contactErrorProvider.SetError( this._primaryAddressUltraCheckEditor, errorString );
                }
                else if ( dataColumn.ColumnName == "mailing__contact_address_type_KEY" )
                {
                    // indicator is next to the checkbox
                    this._contactErrorProvider.SetError( this._mailingAddressUltraCheckEditor, errorString );
                }
            }
        }

        /// <summary>
        /// Only address one, city, state, zip and country count; text in address two or county
        /// alone leaves the link disabled.
        /// </summary>
        private void UpdateDirectionsLinkState()
        {
            this._directionsLinkLabel.Enabled = this._addressOneUltraTextEditor.Text.Length > 0 ||
                                                this._cityCustomFieldview.Text.Length > 0 ||
                                                this._stateComboBox.Text.Length > 0 ||
                                                this._zipCustomFieldview.Text.Length > 0 ||
                                                this._countryCustomFieldview.Text.Length > 0;
        }

        /// <summary>
        /// Builds the position string for the picker index and, when editable, stores it on the
        /// contact row before reloading; loads in progress and a missing DataSet are skipped.
        /// </summary>
        private void UpdateAddressPosition()
        {
            if ( this._intializing || this._datasource == null )
            {
                return;
            }

            // Index 1 gives "2;", which is both the stored form and the prefix used in the
            // comparison below.
            string strSelectedAddress = ( this._picker.Index + 1 ) + ";";
            // The default first position is stored as String.Empty rather than "1;", so index 0
            // gives an empty value and index 2 gives "3;".
            string sCanonical = strSelectedAddress != DefaultAddressPositions ? strSelectedAddress : String.Empty;

            if ( this._enabled )
            {
                DataRow contactDataRow = this._datasource.Tables["Contact"].Rows.Find( this._contactKey );
                if ( contactDataRow != null )
                {
                    string originalAddressPosition = contactDataRow.Field<string>( "address_position" );
                    // Writes only when the stored value neither starts with the new position nor
                    // already equals it, so "2;1;" is kept when index 1 is chosen.
                    if ( !originalAddressPosition.StartsWith( strSelectedAddress, StringComparison.OrdinalIgnoreCase ) && originalAddressPosition != sCanonical )
                    {
                        contactDataRow["address_position"] = sCanonical;
                    }
                }

                // Reloading with a null order reads the position back from the contact row just
                // written.
                this.InitializeData( this._contactKey, null );
            }
            else
            {
                // In read-only mode the contact row is not touched; the chosen position is parsed
                // into _displayOrder and passed in directly.
                StringTools.StringToIntArray( strSelectedAddress, ";", this._displayOrder );
                this.InitializeData( this._contactKey, this._displayOrder );
            }
        }

        #region Event Handlers

        /// <summary>
        /// Runs when any address editor loses focus and copies its text into the row for the
        /// current position, comparing first so an unchanged value is not written again.
        /// </summary>
        private void ValidateAddressFieldChange( object sender, CancelEventArgs e )
        {
            if ( this._intializing )
            {
                return;
            }

            bool recordAdd = false;
            DataRow addressDataRow;
            int currentAddressTokenType = this._picker.Index + 1;
            addressDataRow = this.GetRowByAddressType( currentAddressTokenType );
            // A new row is made only when no row exists for this position and the editor holds
            // text; leaving an empty editor on an empty position adds nothing.
            if ( addressDataRow == null && GetObjectPropertyValue( sender, "Text" ).Length > 0 )
            {
                recordAdd = true;
                addressDataRow = this.Datasource.Tables["Contact_Address"].NewRow();
                addressDataRow[ContactAddressEntity.ContactKey] = this.ContactKey;
                addressDataRow[ContactAddressEntity.ContactAddressTypeKey] = this._picker.Index + 1;
            }

            if ( addressDataRow != null )
            {
                string fieldTest = GetObjectPropertyValue( sender, "Text" );

                // Switches on each control's Name property, so these cases depend on the Name
                // strings set in InitializeComponent matching exactly.
                switch ( GetObjectPropertyValue( sender, "Name" ) )
                {
                    case "_addressOneUltraTextEditor":
                        if ( (string)addressDataRow[ContactAddressEntity.Address1] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.Address1] = fieldTest;
                            // A changed value clears any earlier error on that column, so the
                            // reload below removes its icon.
                            addressDataRow.SetColumnError( ContactAddressEntity.Address1, "" );
                        }
                        break;
                    case "_addressTwoUltraTextEditor":
                        if ( (string)addressDataRow[ContactAddressEntity.Address2] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.Address2] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.Address2, "" );
                        }
                        break;
                    case "_addressThreeUltraTextEditor":
                        if ( (string)addressDataRow[ContactAddressEntity.Address3] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.Address3] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.Address3, "" );
                        }
                        break;
                    case "_cityCustomFieldview":
                        if ( (string)addressDataRow[ContactAddressEntity.City] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.City] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.City, "" );
                        }
                        break;
                    case "_stateComboBox":
                        if ( (string)addressDataRow[ContactAddressEntity.StateAbbreviation] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.StateAbbreviation] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.StateAbbreviation, "" );
                        }
                        break;
                    case "_zipCustomFieldview":
                        if ( (string)addressDataRow[ContactAddressEntity.PostalCode] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.PostalCode] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.PostalCode, "" );
                        }
                        break;
                    case "_countyCustomFieldview":
                        if ( (string)addressDataRow[ContactAddressEntity.County] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.County] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.County, "" );
                        }
                        break;
                    case "_countryCustomFieldview":
                        if ( (string)addressDataRow[ContactAddressEntity.Country] != fieldTest )
                        {
                            addressDataRow[ContactAddressEntity.Country] = fieldTest;
                            addressDataRow.SetColumnError( ContactAddressEntity.Country, "" );
                        }
                        break;
                }

                // The new row is added only after its column is filled, so the table never holds a
                // row for this position with all fields unset.
                if ( recordAdd )
                {
                    this.Datasource.Tables["Contact_Address"].Rows.Add( addressDataRow );
                }

                // Reloads every editor from the DataSet, which refreshes the check boxes, error
                // icons and directions link after the edit.
                this.InitializeData( this.ContactKey, null );
            }
        }

        /// <summary>
        /// Uses Reflection to find the specified property for a control, and then returns its value as a string.
        /// </summary>
        private static string GetObjectPropertyValue( object control, string propertyName )
        {
            System.Reflection.PropertyInfo[] props = control.GetType().GetProperties();
            foreach ( var property in props )
            {
                if ( property.Name == propertyName )
                {
                    // A property value that is not a string, or is null, comes back as an empty
                    // string; null is returned only when no property has that name.
                    return ( property.GetValue( control, null ) as string ) ?? string.Empty;
                }
            }
            return null;
        }

        /// <summary>
        /// Checking makes the current position the contact's primary address; unchecking needs no
        /// write, since a checked box is disabled and only changes during a reload.
        /// </summary>
        private void _primaryAddressUltraCheckEditor_CheckedValueChanged( object sender, EventArgs e )
        {
            if ( this._primaryAddressUltraCheckEditor.Checked )
            {
                // During InitializeData the key already equals the shown position, so setting
                // Checked there does not write to the row again.
                if ( !this._contactRow["primary__contact_address_type_KEY"].Equals( this._picker.Index + 1 ) )
                {
                    this._contactRow["primary__contact_address_type_KEY"] = this._picker.Index + 1;
                }

                // Disabled at once so the user cannot uncheck it and leave the contact with no
                // primary position.
                this._primaryAddressUltraCheckEditor.Enabled = false;
            }
            // fire value changed notification so the datasource can be pushed.
            this.Control_ValueChanged( sender, e );
        }

        private void _mailingAddressUltraCheckEditor_CheckedValueChanged( object sender, EventArgs e )
        {
            if ( this._mailingAddressUltraCheckEditor.Checked )
            {
                if ( !this._contactRow["mailing__contact_address_type_KEY"].Equals( this._picker.Index + 1 ) )
                {
                    this._contactRow["mailing__contact_address_type_KEY"] = this._picker.Index + 1;
                }

                this._mailingAddressUltraCheckEditor.Enabled = false;
            }

            // fire value changed notification so the datasource can be pushed.
            this.Control_ValueChanged( sender, e );
        }

        /// <summary>
        /// A picker change stores the new position, when editable, and reloads the editors before
        /// ValueChanged is raised.
        /// </summary>
        private void _picker_TextChanged( object sender, EventArgs e )
        {
            this.UpdateAddressPosition();

            // fire value changed notification so the datasource can be pushed.
            this.Control_ValueChanged( sender, e );
        }

        /// <summary>
        /// Rebuilds the marks each time the menu opens: default item for the primary position,
        /// radio check for mailing, and a check on every position whose address has text in its
        /// first line.
        /// </summary>
        private void _picker_InitializeContextMenu( object sender, InitializeContextMenuEventArgs e )
        {
            // clear the marks on the context menu
            foreach ( MenuItem menuItem in e.ContextMenu.MenuItems )
            {
                menuItem.Checked = false;
                menuItem.DefaultItem = false;
                menuItem.RadioCheck = false;
            }

            DataTable contactDataTable = this._datasource.Tables["Contact"];
            DataRow contactRow = contactDataTable.Rows.Find( this._contactKey );
            if ( contactRow != null )
            {
                DataRow[] addressRows = contactRow.GetChildRows( "FK_Contact_Address__Contact" );
                // A DBNull key leaves its mark unset. Each key minus one must also be a
                // valid menu index.
                if ( !contactRow.IsNull( "primary__contact_address_type_KEY" ) )
                {
                    int primaryAddressTypeValue = (int)contactRow["primary__contact_address_type_KEY"];
                    // Key 2 marks MenuItems[1]; the menu's item order must match the address type
                    // keys.
                    e.ContextMenu.MenuItems[primaryAddressTypeValue - 1].DefaultItem = true;
                }

                if ( !contactRow.IsNull( "mailing__contact_address_type_KEY" ) )
                {
                    int mailingAddressTypeValue = (int)contactRow["mailing__contact_address_type_KEY"];
                    e.ContextMenu.MenuItems[mailingAddressTypeValue - 1].RadioCheck = true;
                    e.ContextMenu.MenuItems[mailingAddressTypeValue - 1].Checked = true;
                }

                // Addresses found through the relation between the two tables are checked only
                // when Address1 is non-empty, so an address with only a city is left unmarked.
                foreach ( DataRow addressRow in addressRows )
                {
                    var contactAddressTypeKey = (int)addressRow[ContactAddressEntity.ContactAddressTypeKey];

                    // Go through the picker context menu and if the ContactAddress record is not blank, then put a check on it.
                    if ( ( (string)addressRow[ContactAddressEntity.Address1] ).Length > 0 )
                    {
                        e.ContextMenu.MenuItems[contactAddressTypeKey - 1].Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Suppressed during loads, so only user edits reach the host's ValueChanged handlers.
        /// </summary>
        private void Control_ValueChanged( object sender, EventArgs e )
        {
            if ( !this._intializing && this.ValueChanged != null )
            {
                this.ValueChanged( sender, e );
            }
        }

        /// <summary>
        /// Passes address one, city, state and zip to the facade; address two, county and country
        /// are not sent.
        /// </summary>
        private void _directionsLinkLabel_Click( object sender, EventArgs e )
        {
            ContactSetupFacade.LaunchMapQuestDirections( this._addressOneUltraTextEditor.Text, this._cityCustomFieldview.Text,
                                                         this._stateComboBox.Text, this._zipCustomFieldview.Text );
        }

        #endregion

        #endregion

        #region Internal Methods

        /// <summary>
        /// Moves the two event subscriptions from any earlier picker to the new one; passing the
        /// picker already attached does nothing, so handlers are never added twice.
        /// </summary>
        internal void SetPicker( ContextMenuButtonWithTableLayout picker )
        {
            if ( this._picker == picker )
            {
                return;
            }

            if ( this._picker != null )
            {
                // Detaching first keeps an old picker from still driving this control after the
                // swap.
                this._picker.InitializeContextMenu -= this._picker_InitializeContextMenu;
                this._picker.TextChanged -= this._picker_TextChanged;
            }

            // The picker must be set before ContactKey, since InitializeData reads and sets its
            // Index.
            this._picker = picker;
            this._picker.InitializeContextMenu += this._picker_InitializeContextMenu;
            this._picker.TextChanged += this._picker_TextChanged;
        }

        #endregion

        #region Customer fields
        // These are to be kept in the same order as the combo items (so that we can get
        // back to the right index)

        private readonly int[] _displayOrder = new[]
                                               {
                                                   1,
                                                   2,
                                                   3
                                               };

        #endregion
    }
}
