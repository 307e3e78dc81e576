/*
 * Provides a read-only portal-user picker: a search text box whose dropdown grid and
 * auto-completer both query the Portal_User table. Before the dropdown opens or auto-complete
 * starts, portal users are refreshed from the web service at most once per focus entry, tracked by
 * _needPortalsRefresh and reset in OnEnter. The optional ContactCardViewModel drives the query,
 * the system filter and which of the OnlineBillPay and MobileCS columns are shown. Grid layout and
 * per-row handlers fill the type image and a computed Expires column from each row's hidden date
 * columns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration.Portal;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Setup
{
    public sealed class PortalUserSearchTextBox : SearchUltraTextEditor
    {
        /// <summary>
        /// Shared by the search text's image list and by the per-row type cell, so both map portal
        /// user types to the same images.
        /// </summary>
        private readonly PortalUserImages _portalUserImages = new PortalUserImages();
        private ContactCardViewModel _contactCardViewModel;
        /// <summary>
        /// True means the next dropdown or auto-complete triggers a web service update; it starts
        /// true so the first use refreshes.
        /// </summary>
        private bool _needPortalsRefresh = true;
        /// <summary>
        /// Passed to the group-by separator effect on the GroupOrder column, formatting group
        /// headers through the presenter's data filter.
        /// </summary>
        private readonly UltraTextEditor _groupByColumnTextEditor = new UltraTextEditor{DataFilter = new PortalUserPresenter.PortalDataFilter()};

        /// <summary>	
        /// Create a new portal user search text box.	
        /// </summary>	
        public PortalUserSearchTextBox()
        {
            InitializerInformation = new DropDownSearchFilterIntializer
            {
                Entity = PortalUserEntity.Instance,
                MinimumSize = new Size(750, 300),
                ShortcutFilterControlInitializer = () => new ShowExpiredPortalsShortcutFilterControl("ShowExpiredPortalsShortcutFilterControl")
            };
            // Must follow the InitializerInformation assignment, because it clears and refills
            // that object's Columns.
            BuildColumnDescriptors();

            var autoCompleter = new DataAutoCompleter("Portal_User", PortalUserEntity.PortalUserKey,
                new[]
                {
                    PortalUserEntity.EmailAddress.ColumnName,
                    PortalUserEntity.Login.ColumnName,
                    PortalUserEntity.PortalUserTypeKey.ColumnName,
                    "PortalUserTypeWithExpired"
                });
            // Typing also triggers the once-per-focus portal refresh, not only opening the
            // dropdown.
            autoCompleter.BeforeAutoCompleteStart += dataAutoCompleter_BeforeAutoCompleteStart;
            SearchTextParent.AutoCompleter = autoCompleter;
            SearchTextParent.TableName = "Portal_User";
            SearchTextParent.ChildKeyMember = PortalUserEntity.PortalUserKey;
            SearchTextParent.ChildIdMember = PortalUserEntity.Login;
            SearchTextParent.ChildDescriptionMember = PortalUserEntity.EmailAddress;
            SearchTextParent.ChildImageIndexMember = "PortalUserTypeWithExpired";

            // Typed text cannot be longer than the email column allows.
            DefaultMaxLength = PortalUserEntity.EmailAddress.Precision;
            OnTheFlyStrings = new PortalUserOnTheFlyStrings();

            // The picker only selects existing portal users, so add, edit and delete are all
            // disabled.
            AllowAdd = false;
            AllowEdit = false;
            AllowDelete = false;

            InitializeLayout += PortalUserSearchTextBox_InitializeLayout;
            InitializeRowPaged += PortalUserSearchTextBox_InitializeRowPaged;

            SearchTextParent.Images = _portalUserImages.TypeToImageDictionary;
            FinishConstructorInitialization();

            // With no view model yet, RebuildExpression builds the query from null and clears
            // SystemFilter.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // We don't want to try this in design view.
                RebuildExpression();
            }
        }

        /// <summary>
        /// Called from the constructor and from PerformTranslation, so labels follow the current UI
        /// culture; clearing first keeps repeat calls from duplicating columns. Width 0 columns
        /// carry ExpirationDate, EndDate and GroupOrder as data for the row handler and grouping
        /// without showing them.
        /// </summary>
        private void BuildColumnDescriptors()
        {
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new[]
            {
                new GridColumnDescriptor(PortalUserEntity.PortalUserKey) {IsKeyValue = true},
                new GridColumnDescriptor(new DataColumnDescriptor("PortalUserTypeWithExpired", SqlDbType.Int, 10, 0, DBNull.Value))
                {
                    Label = string.Empty,
                    Width = 1
                },
                new GridColumnDescriptor(PortalUserEntity.Login)
                {
                    Label = SetupStrings.PortalUserView_LoginColumnHeader,
                    Width = 8
                },
                new GridColumnDescriptor(PortalUserEntity.FirstName)
                {
                    Label = SetupStrings.PortalUserView_FirstNameColumnHeader,
                    Width = 4
                },
                new GridColumnDescriptor(PortalUserEntity.LastName)
                {
                    Label = SetupStrings.PortalUserView_LastNameColumnHeader,
                    Width = 4
                },
                new GridColumnDescriptor(PortalUserEntity.EmailAddress)
                {
                    Label = SetupStrings.PortalUserView_EmailAddressColumnHeader,
                    Width = 8
                },
                new GridColumnDescriptor(new DataColumnDescriptor("OnlineBillPay", SqlDbType.Bit, 1, 0, false))
                {
                    Label = SetupStrings.PortalUserView_OnlineBillPayColumnHeader.Format(BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)),
                    Width = 5
                },
                new GridColumnDescriptor(new DataColumnDescriptor("MobileCS", SqlDbType.Bit, 1, 0, false))
                {
                    Label = BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture),
                    Width = 4
                },
                new GridColumnDescriptor(PortalUserEntity.ExpirationDate)
                {
                    Width = 0
                },
                new GridColumnDescriptor(PortalUserEntity.EndDate)
                {
                    Width = 0
                },
                new GridColumnDescriptor(new DataColumnDescriptor("GroupOrder", SqlDbType.Int, 1, 1, string.Empty))
                {
                    Label = string.Empty,
                    Width = 0,
                    RequiredSortColumn = true
                }
            });
        }

        /// <summary>
        /// The setter does nothing when the same instance is assigned. Otherwise it rebuilds the
        /// query and, if the dropdown grid already exists, updates column visibility on its first
        /// band; before the grid exists, InitializeLayout applies it instead.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContactCardViewModel ContactCardViewModel
        {
            get { return _contactCardViewModel; }
            set
            {
                if (_contactCardViewModel != value)
                {
                    _contactCardViewModel = value;
                    RebuildExpression();
                    if (SearchEditorWithText != null && SearchEditorWithText.UltraGrid != null)
                    {
                        UltraGrid grid = SearchEditorWithText.UltraGrid;
                        BandsCollection bands = grid.DisplayLayout.Bands;
                        if (bands != null && bands.Count > 0)
                        {
                            UpdateColumns(bands[0]);
                        }
                    }
                }
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Each new focus allows one more web service refresh.
            _needPortalsRefresh = true;
        }

        protected override void OnBeforeEditorButtonDropDown(BeforeEditorButtonDropDownEventArgs e)
        {
            base.OnBeforeEditorButtonDropDown(e);
            // A read-only box never refreshes. After a refresh, the dropdown is redisplayed with
            // the current Key so the updated rows appear.
            if (!ReadOnly && RefreshPortalsFromWebService())
            {
                // Get the updates displayed in the dropdown.
                UpdateAfterOnTheFlyEvent(null, Key);
            }
        }

        private void RebuildExpression()
        {
            // The query and the staff/client restriction both come from the presenter; a null view
            // model removes the system filter.
            SearchTextParent.CustomExpression = PortalUserPresenter.BuildQuery(null, _contactCardViewModel);
            SystemFilter = _contactCardViewModel == null ? null : PortalUserPresenter.GetStaffClientRestriction(_contactCardViewModel);
        }

        /// <summary>
        /// Returns true only when it actually ran an update. The flag is cleared before the call,
        /// so if DoPortalUpdate throws, no retry happens until the control is entered again.
        /// </summary>
        private bool RefreshPortalsFromWebService()
        {
            if (_needPortalsRefresh)
            {
                _needPortalsRefresh = false;
                PortalUserPortalOperation.DoPortalUpdate(FindForm(), ServiceManager.CurrentDataService, portalUserUpdater => portalUserUpdater.Update(true));
                return true;
            }
            return false;
        }

        private void PortalUserSearchTextBox_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Rows are grouped with separators on the hidden GroupOrder column, which the
            // descriptors mark as a required sort column.
            GridEffects.ApplyGroupBySectionSeparatorsEffect(e.Layout, "GroupOrder", _groupByColumnTextEditor, false);
            e.Layout.Override.BorderStyleCell = UIElementBorderStyle.None;
            e.Layout.Override.BorderStyleRow = UIElementBorderStyle.None;
            // We're going to assume there is only one band.
            UltraGridBand band = e.Layout.Bands[0];

            // The type column only shows its image, so its text is made transparent.
            GridEffects.ApplyTransparentTextEffect(band, "PortalUserTypeWithExpired");
            UpdateColumns(band);
            // The unbound Expires column is added only once, in case layout initialization runs
            // again. Its values are filled per row in PortalUserSearchTextBox_InitializeRowPaged.
            if (!band.Columns.Exists("Expires"))
            {
                UltraGridColumn expireColumn = band.Columns.Add("Expires", SetupStrings.PortalUserView_ExpiresColumnHeader);
                expireColumn.DataType = typeof (string);
                expireColumn.Width = 125;
                expireColumn.SortIndicator = SortIndicator.Descending;
            }

            GridEffects.ApplyBooleanCheckImageColumnEffect(band);
        }

        /// <summary>
        /// Hides OnlineBillPay unless the firm setting is enabled and the contact type, if any,
        /// supports NetClient. MobileCS shows with no view model, otherwise only when the contact
        /// type supports NetStaff. Example: no view model and OnlineBillPayEnabled false gives
        /// OnlineBillPay hidden and MobileCS shown.
        /// </summary>
        private void UpdateColumns(UltraGridBand band)
        {
            // A band with no columns yet has nothing to hide.
            if (band.Columns.Count <= 0)
            {
                return;
            }

            bool needSelectNetClient = FirmSettings.Instance.OnlineBillPayEnabled;
            bool needSelectMobileCS;
            bool needSelectNetClientConcrete;

            if (_contactCardViewModel == null)
            {
                needSelectMobileCS = true;
                needSelectNetClientConcrete = needSelectNetClient;
            }
            else
            {
                ContactType contactType = _contactCardViewModel.ContactType;
                needSelectMobileCS = contactType.SupportsNetStaff();
                needSelectNetClientConcrete = contactType.SupportsNetClient() && needSelectNetClient;
            }

            UltraGridColumn onlineBillPayColumn = band.Columns["OnlineBillPay"];
            onlineBillPayColumn.Hidden = !needSelectNetClientConcrete;

            UltraGridColumn mobileCSColumn = band.Columns["MobileCS"];
            mobileCSColumn.Hidden = !needSelectMobileCS;
        }

        /// <summary>
        /// Fills each row's type image and its Expires text, using the nullable dates read from the
        /// bound DataRow.
        /// </summary>
        private void PortalUserSearchTextBox_InitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
        {
            PortalUserView.InitializePortalUserTypeCell(e.Row.Cells["PortalUserTypeWithExpired"], _portalUserImages);
            e.Row.Cells["Expires"].Value = PortalUserViewModel.GetExpiresText(e.DataRow.Field<DateTime?>(PortalUserEntity.ExpirationDate),
                e.DataRow.Field<DateTime?>(PortalUserEntity.EndDate));
        }

        private void dataAutoCompleter_BeforeAutoCompleteStart(object sender, EventArgs e)
        {
            // The return value is ignored, so no redisplay is forced here as it is for the
            // dropdown.
            RefreshPortalsFromWebService();
        }

        public override void PerformTranslation()
        {
            // Rebuilds the descriptors so their labels use the new culture.
            BuildColumnDescriptors();
            // The expression is rebuilt only with no view model, or when the view model's rows
            // validate.
            if (_contactCardViewModel == null || _contactCardViewModel.ValidateRows())
            {
                RebuildExpression();
            }
            base.PerformTranslation();
        }
    }
}
