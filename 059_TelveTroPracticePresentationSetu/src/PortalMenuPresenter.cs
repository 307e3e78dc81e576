/*
 * Drives a portal menu for one contact: it wires the menu view's click events to portal
 * operations, and it exposes static helpers that other screens can call to create a portal or
 * change its permissions. Every portal change goes through DoPortalAction. It hands a
 * PermissionPortalOperation to a lambda under a modal busy indicator and turns the StatusChanged
 * reports into an error string. A failure then shows a task dialog whose answer becomes true,
 * false or null. PromptForCreate looks up existing portal users that match the contact by name or
 * email, offers reuse, search or creation, and returns a CreatePortalResult. The instance state is
 * the current PortalUserViewModel: assigning a new one re-registers the menu handlers, because
 * which handlers are attached depends on its type and status, and successful changes raise
 * LoadData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Holds the view, data service and contact for one menu. Dispose removes this instance's
    /// handlers from the view's events.
    /// </summary>
    public class PortalMenuPresenter : IDisposable
    {
        [NotNull]
        private readonly IDataService _dataService;
        [NotNull]
        private readonly IPortalMenuView _menuView;
        [NotNull]
        private readonly ContactCardViewModel _contactCardViewModel;

        /// <summary>
        /// Null until assigned or until a portal is created from the menu. While it is null, only
        /// the create handler is attached, and the view is initialized with false, false and an
        /// empty login.
        /// </summary>
        private PortalUserViewModel _portalUserViewModel;

        /// <summary>
        /// Guards Dispose(bool) so the handlers are removed only once, whether the call comes from
        /// Dispose or from the finalizer.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Raised after a successful create, promote or permission toggle. The toggles and promote
        /// do not refresh _portalUserViewModel themselves, so listeners are expected to reload.
        /// </summary>
        public event EventHandler LoadData;

        public PortalMenuPresenter([NotNull] IDataService dataService,
                                   [NotNull] IPortalMenuView menuView,
                                   [NotNull] ContactCardViewModel contactCardViewModel)
        {
            _dataService = dataService;
            _menuView = menuView;
            _contactCardViewModel = contactCardViewModel;

            // Wires the handlers at once. With no portal user yet, this attaches only the create
            // handler and initializes the view with default values.
            RegisterEvents(_menuView);
        }

        ~PortalMenuPresenter()
        {
            // The finalizer path still unhooks the view events through the shared Dispose(bool).
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            // After an explicit Dispose the finalizer has nothing left to do, so it is skipped.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                UnRegisterEvents(_menuView);

                _disposed = true;
            }
        }

        public ContactCardViewModel ContactCardViewModel
        {
            get { return _contactCardViewModel; }
        }

        public PortalUserViewModel PortalUserViewModel
        {
            get { return _portalUserViewModel; }
            set
            {
                // Only a different reference triggers rewiring. Assigning the same object again,
                // even if its fields changed, keeps the current handlers and menu values.
                if (!ReferenceEquals(_portalUserViewModel, value))
                {
                    _portalUserViewModel = value;
                    // Detaching first keeps RegisterEvents from attaching a second copy of any
                    // handler. The handler set and the menu values are then rebuilt for the new
                    // user.
                    UnRegisterEvents(_menuView);
                    RegisterEvents(_menuView);
                }
            }
        }

        #region Events
        /// <summary>
        /// Removes all five handlers no matter which ones were attached, so it can also run before
        /// any RegisterEvents call.
        /// </summary>
        private void UnRegisterEvents(IPortalMenuView menuView)
        {
            if (menuView != null)
            {
                menuView.CreatePortalClick -= _menuView_CreatePortalClick;
                menuView.EnablePrintInvoicesClick -= _menuView_EnablePrintInvoicesClick;
                menuView.PromoteToFullNetClientCSClick -= menuView_PromoteToFullNetClientCSClick;
                menuView.EnableMobileCSClick -= _menuView_EnableMobileCSClick;
                menuView.ResendRegistrationEmailClick -= menuView_ResendRegistrationEmailClick;
            }
        }

        private void RegisterEvents(IPortalMenuView menuView)
        {
            if (menuView != null)
            {
                // Create is always available, even when a portal user exists or that user is
                // expired or deleted.
                menuView.CreatePortalClick += _menuView_CreatePortalClick;

                // Expired or deleted users get no action handler beyond create. The view is still
                // initialized with their flag values below.
                if (_portalUserViewModel != null &&
                    !_portalUserViewModel.IsExpired &&
                    !_portalUserViewModel.IsDeleted)
                {
                    // Each user type adds at most one extra action, and types not listed add none.
                    // For example, a TemporaryNetClient gets promote but never the bill-pay or
                    // mobile handler.
                    switch (_portalUserViewModel.PortalUserType)
                    {
                        case PortalUserType.NetClient:
                            // Pay bills online
                            if (FirmSettings.Instance.OnlineBillPayEnabled)
                            {
                                menuView.EnablePrintInvoicesClick += _menuView_EnablePrintInvoicesClick;
                            }
                            break;

                        case PortalUserType.TemporaryNetClient:
                            // promote to NetClient
                            menuView.PromoteToFullNetClientCSClick += menuView_PromoteToFullNetClientCSClick;
                            break;

                        // NetStaff mobile access also depends on the current license, which is
                        // read through ServiceManager rather than through _dataService.
                        case PortalUserType.NetStaff:
                            // access to mobile portal
                            if (ServiceManager.CurrentDataService.License.IsPracticePortal)
                            {
                                menuView.EnableMobileCSClick += _menuView_EnableMobileCSClick;
                            }
                            break;
                    }
                    // Resend applies to any active user type that has not finished registration,
                    // in addition to the type-specific action.
                    if (_portalUserViewModel.IsUnregistered)
                    {
                        menuView.ResendRegistrationEmailClick += menuView_ResendRegistrationEmailClick;
                    }
                }

                // Runs even when the view model is null, so the menu always receives initial
                // values.
                InitializeMenuView(menuView);
            }
        }

        /// <summary>
        /// Pushes the portal user's current flag values and login into the view, or false, false
        /// and an empty login when there is no user. The toggle handlers also call it after a
        /// failed or ignored change so that the view shows the unchanged view model again.
        /// </summary>
        private void InitializeMenuView(IPortalMenuView menuView)
        {
            bool onlineBillPay = false;
            bool mobileCS = false;
            string login = string.Empty;

            if (_portalUserViewModel != null)
            {
                onlineBillPay = _portalUserViewModel.OnlineBillPay;
                mobileCS = _portalUserViewModel.MobileCS;
                login = _portalUserViewModel.Login;
            }
            
            menuView.Initialize(onlineBillPay, mobileCS, login);
        }

        private void OnLoadData()
        {
            // Raising the event with no subscribers does nothing.
            LoadData?.Invoke(this, EventArgs.Empty);
        }
        #endregion


        #region Public methods
        /// <summary>
        /// Loads the contact with its address, email and phone rows in one QueryTables call, all
        /// filtered by the same contact key. The view model is built from the first Contact row.
        /// Returns null when no contact row exists for the key.
        /// </summary>
        [CanBeNull]
        public static ContactCardViewModel GetContactCardViewModel(IDataService dataService, int contactKey)
        {
            ContactCardViewModel viewModel = null;

            Expression contactFilter = Fields.ContactKey == contactKey;

            DataSet contactDataSet = dataService.QueryTables(new TableQuery[]
            {
                new TableQuery("Contact", Entities.Contact.Restrict(contactFilter)),
                new TableQuery("Contact_Address", Entities.ContactAddress.Restrict(contactFilter)),
                new TableQuery("Contact_Email", Entities.ContactEmail.Restrict(contactFilter)),
                new TableQuery("Contact_Phone", Entities.ContactPhone.Restrict(contactFilter))
            });

            // Only the Contact table decides the result. The other three tables stay in the same
            // DataSet as the row.
            DataRow contactRow = contactDataSet.Tables["Contact"].AsEnumerable().FirstOrDefault();
            if (contactRow != null)
            {
                viewModel = new ContactCardViewModel(contactRow);
            }

            return viewModel;
        }


        /// <summary>
        /// Grants or revokes online bill pay for a portal user. The source is always UserInitiated,
        /// so the failure dialog offers only OK, which maps to false. The result is therefore true
        /// on success and false otherwise.
        /// </summary>
        public static bool? EnableOnlineBillPay(Form parentForm, 
                                                IDataService dataService, 
                                                ContactCardViewModel contactCardViewModel,
                                                int portalUserKey, bool enable)
        {
            // The brand name is formatted into both failure texts of the chosen branch.
            string netClientName = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);

            bool? success;

            if (enable)
            {
                success = DoPortalAction(parentForm, dataService, 
                                         portalPermissionUpdater => portalPermissionUpdater.GrantOnlineBillPayPermission(portalUserKey),
                                         CreatePortalSource.UserInitiated, contactCardViewModel,
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_EnableOnlineBillPayFail_InstructionText, netClientName),
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_EnableOnlineBillPayFail_DetailTextText, netClientName));
            }
            else
            {
                success = DoPortalAction(parentForm, dataService, 
                                         portalPermissionUpdater => portalPermissionUpdater.RevokeOnlineBillPayPermission(portalUserKey),
                                         CreatePortalSource.UserInitiated, contactCardViewModel,
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_DisableOnlineBillPayFail_InstructionText, netClientName),
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_DisableOnlineBillPayFail_DetailText, netClientName));
            }

            // Only a confirmed change starts the background refresh of portal user data. A false
            // or null result skips it.
            if (success == true)
            {
                PortalUserPortalOperation.BackgroundUpdatePortalUser(dataService);
            }

            return success;
        }

        /// <summary>
        /// Follows the same flow as EnableOnlineBillPay, for mobile access. The Mobile_CS brand
        /// string is fetched separately for each failure text.
        /// </summary>
        public static bool? EnableMobileCS(Form parentForm, 
                                           IDataService dataService, 
                                           ContactCardViewModel contactCardViewModel, int portalUserKey,
                                           bool enable)
        {
            bool? success;

            if (enable)
            {
                success = DoPortalAction(parentForm, dataService, 
                                         portalPermissionUpdater => portalPermissionUpdater.GrantMobileCSPermission(portalUserKey),
                                         CreatePortalSource.UserInitiated, contactCardViewModel,
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_EnableMobileCsFail_InstructionText, BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture)),
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_EnableMobileCsFail_DetailText, BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture)));
            }
            else
            {
                success = DoPortalAction(parentForm, dataService, 
                                         portalPermissionUpdater => portalPermissionUpdater.RevokeMobileCSPermission(portalUserKey),
                                         CreatePortalSource.UserInitiated, contactCardViewModel,
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_DisableMobileCsFail_InstructionText, BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture)),
                                         StringFormatter.Format(SetupStrings.PortalMenuPresenter_DisableMobileCsFail_DetailText, BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture)));
            }
            if (success == true)
            {
                PortalUserPortalOperation.BackgroundUpdatePortalUser(dataService);
            }

            return success;
        }


        /// <summary>
        /// Shows the create dialog for a contact and loops until the user picks an action. Name1 is
        /// used, or Name2 when Name1 is blank, and the chosen name is parsed with the current
        /// culture. The dates only change the instruction text for sources other than
        /// UserInitiated.
        /// </summary>
        public static CreatePortalResult PromptForCreate(Form owner, 
                                                         [NotNull] IDataService dataService,
                                                         CreatePortalSource createPortalSource,
                                                         [NotNull] ContactCardViewModel contactCardViewModel,
                                                         DateTime? existingPortalEndDate = null,
                                                         DateTime? existingPortalExpirationDate = null)
        {
            string contactName = contactCardViewModel.Name1;
            if (string.IsNullOrWhiteSpace(contactName))
            {
                contactName = contactCardViewModel.Name2;
            }
            ContactName parsedContactName = new ContactNameParser().Parse(contactName, Formatter.CurrentCulture);
            string primaryEmailAddress = contactCardViewModel.PrimaryEmailAddress;

            // check to see if we are an exact match, a partial match, or no match
            IList<PortalUserViewModel> potentialMatches;
            // Matching is skipped when both the parsed name and the primary email are empty. The
            // empty list keeps every count at zero, so no match text and no UseExact button
            // appear.
            if (parsedContactName.IsEmpty && string.IsNullOrEmpty(primaryEmailAddress))
            {
                potentialMatches = new List<PortalUserViewModel>();
            }
            else
            {
                // get all partial and exact matches, excluding expired and deleted
                FieldReference groupOrderField = new FieldReference("GroupOrder");
                // Expired and deleted users are excluded. GroupOrder 1 marks an exact match and 2
                // a partial one, and only these two groups are kept.
                Expression portalUserQuery = PortalUserPresenter.BuildQuery(ShowExpiredPortalsShortcutFilterControl.ExcludeExpiredAndDeletedRestriction(), contactCardViewModel);
                Expression restrict = portalUserQuery.Restrict(groupOrderField.In(1, 2));

                // get all matching partial/exact views
                potentialMatches = PortalUserPresenter.GetPortalUserViewModels(dataService, restrict);
            }

            PortalUserViewModel[] exactMatches = FindExactMatches(potentialMatches);
            int matchesCount = potentialMatches.Count;
            int exactMatchesCount = exactMatches.Length;
            // Example: three matches with GroupOrder 1, 2 and 2 give exactMatchesCount 1 and
            // partialMatchCount 2.
            int partialMatchCount = matchesCount - exactMatchesCount;
            
            ContactType contactType = contactCardViewModel.ContactType;

            using (VistaStyleTaskDialog taskDialog = new VistaStyleTaskDialog())
            {
                taskDialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
                taskDialog.BoxIcon = Loader.LoadImage("add", ResourceLoader.ImageTypes.Size256x256);

                var glossarayTerms = GlossaryTerms.Instance;

                // The instruction and detail texts both pass through GlossaryTerms.Translate
                // before they are shown.
                taskDialog.InstructionText = glossarayTerms.Translate(GetCreatePortalInstructionText(
                    createPortalSource, matchesCount, parsedContactName, existingPortalEndDate, existingPortalExpirationDate));
                taskDialog.PromptText = SetupStrings.PortalMenuPresenter_PortalErrorPrompt_PromptText;
                taskDialog.DetailText = glossarayTerms.Translate(GetCreatePortalDetailText(createPortalSource,
                                                     matchesCount, exactMatchesCount, partialMatchCount,
                                                     contactType, parsedContactName, primaryEmailAddress));

                List<VistaStyleTaskDialog.TaskButton> taskButtons = new List<VistaStyleTaskDialog.TaskButton>();
                // UseExact is offered only when there is exactly one exact match, because it
                // returns exactMatches[0]. With two or more exact matches the user has to Search.
                if (exactMatchesCount == 1)
                {
                    taskButtons.Add(new VistaStyleTaskDialog.TaskButton("UseExact")
                    {
                        Image = ResourceLoader.LoadImage("Check"),
                        Text = SetupStrings.PortalMenuPresenter_PromptForCreate_UserPerfectMatchButtonText
                    });
                }
                taskButtons.Add(new VistaStyleTaskDialog.TaskButton("Search")
                {
                    Image = ResourceLoader.LoadImage("Search"),
                    Text = SetupStrings.PortalMenuPresenter_PromptForCreate_SearchButtonText
                });
                // The add buttons depend on the contact type. A type that supports neither
                // NetClient nor NetStaff leaves only Search, plus Save when auto-saving a contact.
                if (ContactTypes.SupportsNetClient(contactType))
                {
                    taskButtons.Add(new VistaStyleTaskDialog.TaskButton("AddNetClient")
                    {
                        Image = ResourceLoader.LoadImage("NetClient"),
                        Text = StringFormatter.Format(SetupStrings.PortalMenuPresenter_PromptForCreate_AddNetClientButtonText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture))
                    });
                    taskButtons.Add(new VistaStyleTaskDialog.TaskButton("AddTemporaryNetClient")
                    {
                        Image = ResourceLoader.LoadImage("NetClientTemporary"),
                        Text = StringFormatter.Format(SetupStrings.PortalMenuPresenter_PromptForCreate_AddTempNetClientButtonText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture))
                    });
                }
                if (ContactTypes.SupportsNetStaff(contactType))
                { 
                    taskButtons.Add(new VistaStyleTaskDialog.TaskButton("AddNetStaff")
                    {
                        Image = ResourceLoader.LoadImage("NetStaff"),
                        Text = StringFormatter.Format(SetupStrings.PortalMenuPresenter_PromptForCreate_AddNetStaffButtonText, BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture))
                    });
                }

                // Save lets an auto-saved contact be saved without a portal. It returns
                // IgnoreFailure true.
                if (createPortalSource == CreatePortalSource.AutoSaveContact)
                {
                    string contactTypeDescription = EnumCache.GetTranslatedEnumDescription(contactType);
                    taskButtons.Add(new VistaStyleTaskDialog.TaskButton("Save")
                    {
                        Image = ResourceLoader.LoadImage("FileSave"),
                        Text = glossarayTerms.Translate(StringFormatter.Format(SetupStrings.PortalMenuPresenter_PortalErrorPrompt_AutoSaveSaveButtonText, contactTypeDescription, glossarayTerms.GetGlossaryTerm(CustomTerm.NetClient).Singular))
                    });
                }

                taskDialog.TaskButtons = taskButtons.ToArray();
                // Cancel is the only common button, so any common-button result ends the loop.
                taskDialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;

                // The loop repeats only when a search started from an auto-saved contact finds
                // nothing. Every other choice returns or breaks out.
                while (true)
                {
                    taskDialog.ShowDialog(owner);
                    
                    VistaStyleTaskDialog.CommonButton? yesNoOrCancel = taskDialog.DialogResult.CommonButtonResult;
                    // A task button counts as pressed only when there is no common-button result
                    // and the key is not empty.
                    if (!yesNoOrCancel.HasValue && !string.IsNullOrEmpty(taskDialog.DialogResult.TaskButtonResultKey))
                    {
                        switch (taskDialog.DialogResult.TaskButtonResultKey)
                        {
                            case "AddNetClient":
                                return CreatePortal(owner, dataService, createPortalSource, PortalUserType.NetClient, contactCardViewModel, parsedContactName);

                            case "AddTemporaryNetClient":
                                return CreatePortal(owner, dataService, createPortalSource, PortalUserType.TemporaryNetClient, contactCardViewModel, parsedContactName);

                            case "AddNetStaff":
                                return CreatePortal(owner, dataService, createPortalSource, PortalUserType.NetStaff, contactCardViewModel, parsedContactName);

                            case "Save":
                                return new CreatePortalResult { IgnoreFailure = true };

                            case "UseExact": // use exact match
                                return new CreatePortalResult { PortalUserKey = exactMatches[0].PortalUserKey };

                            case "Search": // search
                                CreatePortalResult searchResult = SearchPortal(owner, dataService, contactCardViewModel);
                                // Outside auto-save, a search result is returned even when no user
                                // was picked (IgnoreFailure true, no key). During auto-save, an
                                // empty search falls through and reopens the same dialog.
                                if (createPortalSource != CreatePortalSource.AutoSaveContact || searchResult.PortalUserKey != null)
                                {
                                    return searchResult;
                                }
                                // retry this loop
                                break;

                            default:
                                return new CreatePortalResult { IgnoreFailure = false };
                        }
                    }
                    else
                    {
                        // Cancel or closing the dialog leaves the while loop.
                        break;
                    }
                }

                // Reached after Cancel. The result has no key and IgnoreFailure false.
                return new CreatePortalResult { IgnoreFailure = false };
            }
        }

        /// <summary>
        /// Builds the detail text in this order. For automatic sources it adds a needs-portal
        /// paragraph for each portal kind the contact type supports. It adds an already-exists
        /// paragraph when any match was found, then the email and name line, at most one match
        /// notice, and the registration email line when an email exists.
        /// </summary>
        private static string GetCreatePortalDetailText(CreatePortalSource createPortalSource, int matchesCount, int exactMatchesCount, int partialMatchCount,
                                                        ContactType contactType, ContactName contactName, string primaryEmailAddress)
        {
            StringBuilder detailText = new StringBuilder();
            if (createPortalSource != CreatePortalSource.UserInitiated)
            {
                if (ContactTypes.SupportsNetClient(contactType))
                {
                    detailText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_NeedsNetClientPortal, 
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
                    detailText.AppendLine();
                    detailText.AppendLine();
                }
                if (ContactTypes.SupportsNetStaff(contactType))
                {
                    // The NetStaff paragraph uses the same format string as the NetClient one,
                    // with the NetStaff brand name as the second argument.
                    detailText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_NeedsNetClientPortal, 
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular, BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture));
                    detailText.AppendLine();
                    detailText.AppendLine();
                }
            }

            if (matchesCount > 0)
            {
                detailText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_PortalAlreadyExists,
                    EnumCache.GetTranslatedEnumDescription(contactType), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular);
                detailText.AppendLine();
                detailText.AppendLine();
            }

            detailText.AppendFormat(Formatter.CurrentCulture,
                                    SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_EmailNameDetail, primaryEmailAddress, contactName.FirstName, contactName.LastName);

            // Ends the email and name line. The notice below checks exact counts before partial
            // ones, so one exact and three partial matches shows only the single perfect-match
            // line.
            detailText.AppendLine();

            // inform about exact/partial matches only if we are not adding it through search (results are already known/displayed then)
            if (exactMatchesCount == 1)
            {
                detailText.AppendLine();
                detailText.AppendLine(SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_PerfectMatchExists);
            }
            else if (exactMatchesCount > 1)
            {
                detailText.AppendLine();
                detailText.AppendLine(SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_SeveralPerfectMatchesExist);
            }
            else if (partialMatchCount == 1)
            {
                detailText.AppendLine();
                detailText.AppendLine(SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_PartialMatchExists);
            }
            else if (partialMatchCount > 1)
            {
                detailText.AppendLine();
                detailText.AppendLine(SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_SeveralPartialMatchesExist);
            }

            // The registration email line is left out when the contact has no primary email.
            if (!string.IsNullOrEmpty(primaryEmailAddress))
            {
                detailText.AppendLine();
                detailText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateDetailText_RegistrationEmail, primaryEmailAddress);
            }

            return detailText.ToString();
        }

        /// <summary>
        /// For user-initiated requests, picks the generic add text or the named add text. Otherwise
        /// it explains why a portal is needed from the existing end and expiration dates, each
        /// printed as a short date in the current culture. When both dates are present, the
        /// expired-and-deleted text takes the expiration date first and the end date second.
        /// </summary>
        private static string GetCreatePortalInstructionText(CreatePortalSource createPortalSource, int matchesCount, ContactName contactName,
                                                             DateTime? existingPortalEndDate, DateTime? existingPortalExiprationDate)
        {
            StringBuilder instructionText = new StringBuilder();

            // Read once and used by every format except the generic user-initiated text.
            string fullName = contactName.NormalizedFullName;
            if (createPortalSource == CreatePortalSource.UserInitiated)
            {
                if (contactName.IsEmpty)
                {
                    instructionText.Append(SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_AddNewPortal);
                }
                else
                {
                    instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_AddNewPortalForName, fullName);
                }
            }
            else if (existingPortalEndDate != null && existingPortalExiprationDate != null)
            {
                instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_PortalExpiredAndDeleted,
                    fullName, existingPortalExiprationDate.Value.ToString("d", Formatter.CurrentCulture), existingPortalEndDate.Value.ToString("d", Formatter.CurrentCulture));
            }
            else if (existingPortalEndDate != null)
            {
                instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_PortalDeleted,
                    fullName, existingPortalEndDate.Value.ToString("d", Formatter.CurrentCulture));
            }
            else if (existingPortalExiprationDate != null)
            {
                instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_PortalExpired,
                    fullName, existingPortalExiprationDate.Value.ToString("d", Formatter.CurrentCulture));
            }
            else
            {
                instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_NoPortal, fullName);
            }

            // A may-match line follows the main text: one wording for a single match, another for
            // several. Zero matches add nothing.
            if (matchesCount == 1)
            {
                instructionText.AppendLine();
                instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_PortalMayMatch,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular);
                instructionText.AppendLine();
            }
            else if (matchesCount > 1)
            {
                instructionText.AppendLine();
                instructionText.AppendFormat(Formatter.CurrentCulture, SetupStrings.PortalMenuPresenter_PromptForCreateInstructionText_SomePortalsMayMatch,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular);
                instructionText.AppendLine();
            }

            return instructionText.ToString();
        }

        /// <summary>
        /// Exact matches are the rows in GroupOrder 1, kept in the order the query returned them.
        /// </summary>
        private static PortalUserViewModel[] FindExactMatches(IEnumerable<PortalUserViewModel> matches)
        {
            return matches.Where(match => match.GroupOrder == 1).ToArray();
        }

        /// <summary>
        /// Opens the find-portal form. A picked user fills PortalUserKey. Closing without a pick
        /// sets IgnoreFailure true and leaves the key null.
        /// </summary>
        private static CreatePortalResult SearchPortal(Form owner, IDataService dataService, ContactCardViewModel contactCardViewModel)
        {
            CreatePortalResult result = new CreatePortalResult();

            PortalUserViewModel portalUserViewModel = FindPortalForm.ShowForm(owner, dataService, contactCardViewModel);
            if (portalUserViewModel != null)
            {
                result.PortalUserKey = portalUserViewModel.PortalUserKey;
            }
            else
            {
                result.IgnoreFailure = true;
            }

            return result;
        }

        /// <summary>
        /// Creates a portal of the given type for the contact. Without a parsed name or a primary
        /// email it never calls the portal operation and shows the missing-information error
        /// instead. On success it returns the new key from the operation's result tag. On failure
        /// the dialog answer becomes IgnoreFailure or Retry.
        /// </summary>
        private static CreatePortalResult CreatePortal(Form parentForm,
                                                       IDataService dataService,
                                                       CreatePortalSource createPortalSource,
                                                       PortalUserType portalUserType,
                                                       ContactCardViewModel contactCardViewModel,
                                                       ContactName contactName)
        {
            var result = new CreatePortalResult();

            string primaryEmailAddress = contactCardViewModel.PrimaryEmailAddress;

            DialogResult dialogResult;

            if (contactName.IsEmpty || string.IsNullOrEmpty(primaryEmailAddress))
            {
                StringBuilder missingInfo = new StringBuilder();
                if (contactName.IsEmpty)
                {
                    missingInfo.Append(SetupStrings.PortalMenuPresenter_PromptForCreate_NameMissing);
                    // When both the name and the email are missing, a blank line separates the two
                    // messages.
                    if (string.IsNullOrEmpty(primaryEmailAddress))
                    {
                        missingInfo.AppendLine();
                        missingInfo.AppendLine();
                    }
                }
                if (string.IsNullOrEmpty(primaryEmailAddress))
                {
                    missingInfo.Append(SetupStrings.PortalMenuPresenter_PromptForCreate_EmailMissing);
                }

                dialogResult = ShowAddPortalError(parentForm, createPortalSource, contactCardViewModel, contactName, missingInfo.ToString());
            }
            else
            {
                var localContactName = contactName;

                // The creation call receives the user type, the primary email and the parsed first
                // and last names.
                var error = DoPortalAction(parentForm, dataService, 
                                                                 portalPermissionUpdater => portalPermissionUpdater.CreatePortal(portalUserType, primaryEmailAddress, localContactName.FirstName, localContactName.LastName),
                                                                 out object resultTag);
                if (string.IsNullOrEmpty(error))
                {
                    // A tag that is not an int leaves PortalUserKey null even though no error was
                    // reported.
                    result.PortalUserKey = resultTag as int?;
                    return result;
                }

                // This error dialog is always shown as user-initiated, so it offers only OK, and
                // both flags below end up false.
                dialogResult = ShowAddPortalError(parentForm, CreatePortalSource.UserInitiated, contactCardViewModel, contactName, error);
            }

            // In ShowPortalError, Ignore comes from Save and Retry comes from Edit. Every other
            // answer leaves both flags false.
            result.IgnoreFailure = dialogResult == DialogResult.Ignore;
            result.Retry = dialogResult == DialogResult.Retry;
                                                     
            return result;
        }

        /// <summary>
        /// Builds the add-portal instruction text from the portal kind, the contact type
        /// description and the NetClient glossary term. It adds the normalized full name when a
        /// name was parsed, then shows the dialog through ShowPortalError with errorMessage as the
        /// detail.
        /// </summary>
        private static DialogResult ShowAddPortalError(IWin32Window parentForm, CreatePortalSource createPortalSource,
                                                       ContactCardViewModel contactCardViewModel, ContactName contactName, string errorMessage)
        {
            ContactType contactType = contactCardViewModel.ContactType;
            string portalUserType = GetPortalUserTypeFromContactType(contactType);
            string contactTypeDescription = EnumCache.GetTranslatedEnumDescription(contactType);

            string instructionText = contactName.IsEmpty
                ? StringFormatter.Format(SetupStrings.PortalMenuPresenter_AddPortalErrorDialog_InstructionText, portalUserType, contactTypeDescription, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular)
                : StringFormatter.Format(SetupStrings.PortalMenuPresenter_AddPortalErrorDialog_InstructionTextWithName, portalUserType, contactTypeDescription, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular, contactName.NormalizedFullName);

            DialogResult result = ShowPortalError(parentForm, createPortalSource, contactCardViewModel, instructionText, errorMessage);

            return result;
        }

        /// <summary>
        /// NetStaff and Vendor contacts map to the NetStaff brand name. Every other contact type
        /// maps to NetClient.
        /// </summary>
        private static string GetPortalUserTypeFromContactType(ContactType contactType)
        {
            if (contactType == ContactType.NetStaff || contactType == ContactType.Vendor)
            {
                return BrandManager.GetString("NetStaff_CS", Formatter.CurrentUICulture);
            }

            return BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
        }

        /// <summary>
        /// Runs the action and, on error, shows a dialog whose detail puts errorDetails, an
        /// additional-details label and the operation's message on separate lines. Returns true
        /// with no error, null when the dialog answer is Ignore, and false for any other answer.
        /// </summary>
        private static bool? DoPortalAction(Form parentForm, IDataService dataService, Action<PermissionPortalOperation> action, 
                                            CreatePortalSource createPortalSource, ContactCardViewModel contactCardViewModel,
                                            string errorInstructions, string errorDetails)
        {
            string error = DoPortalAction(parentForm, dataService, action);
            if (!string.IsNullOrEmpty(error))
            {
                DialogResult result = ShowPortalError(parentForm, createPortalSource, contactCardViewModel, errorInstructions, errorDetails + Environment.NewLine + SetupStrings.PortalMenuPresenter_PortalErrorPrompt_AdditionalDetails + Environment.NewLine + error);
                if (result == DialogResult.Ignore)
                {
                    return null;
                }
                return false;
            }
            return true;
        }

        private static string DoPortalAction(Form parentForm, IDataService dataService, Action<PermissionPortalOperation> action)
        {
            // Discards the result tag for callers that only need the error string.
            return DoPortalAction(parentForm, dataService, action, out var _);
        }

        /// <summary>
        /// Returns an empty string on success, the operation's message on a reported failure, or
        /// the generic failure text when no Success report arrives.
        /// </summary>
        private static string DoPortalAction(Form parentForm, IDataService dataService, Action<PermissionPortalOperation> action, out object resultTag)
        {
            // Starts as the generic failure text, so an operation that ends without a Success
            // report still counts as failed.
            string error = SetupStrings.PortalMenuPresenter_PortalOperationFailedError;

            using (var portalPermissionUpdater = new PermissionPortalOperation { DataService = dataService })
            {
                // An out parameter cannot be used inside a lambda, so the tag is captured in this
                // local and copied to resultTag after the call.
                object localResultTag = null;

                // The work lambda subscribes to StatusChanged before it starts the action, so
                // early reports are not missed. The operation's CancelAsync is passed as the
                // cancel callback, with parentForm as owner.
                ThreadTools.CallWithModalBusyIndicator(reportProgress =>
                {
                    portalPermissionUpdater.StatusChanged += (sender, e) =>
                    {
                        // A report with Success set decides the outcome, and the last such report
                        // wins. A report without Success but with a percentage is forwarded as
                        // progress together with its message.
                        if (e.Success != null)
                        {
                            if (e.Success == true)
                            {
                                error = string.Empty;
                                localResultTag = e.Tag;
                            }
                            else
                            {
                                error = e.Message;
                            }
                        }
                        else if (e.PercentComplete != null)
                        {
                            reportProgress(e.PercentComplete.Value, e.Message);
                        }
                    };

                    action(portalPermissionUpdater);
                },
                                                                    portalPermissionUpdater.CancelAsync, parentForm);

                resultTag = localResultTag;
            }

            return error;
        }

        /// <summary>
        /// Shows a warning task dialog and maps the answer to a DialogResult. User-initiated errors
        /// get only OK. A file-transfer auto-save offers Edit and Stop, a contact auto-save offers
        /// Stop and Save, and Stop has the initial focus. Any other automatic source gets the
        /// prompt text but no task buttons.
        /// </summary>
        private static DialogResult ShowPortalError(IWin32Window owner,
                                                    CreatePortalSource createPortalSource,
                                                    ContactCardViewModel contactCardViewModel,
                                                    string instructionText,
                                                    string detailText)
        { 
            using (VistaStyleTaskDialog taskDialog = new VistaStyleTaskDialog())
            {
                taskDialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
                taskDialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Size256x256);

                // The type description only feeds the Save button of the contact auto-save case.
                ContactType contactType = contactCardViewModel.ContactType;
                string contactTypeDescription = EnumCache.GetTranslatedEnumDescription(contactType);
                
                taskDialog.InstructionText = instructionText;
                taskDialog.DetailText = detailText;

                if (createPortalSource == CreatePortalSource.UserInitiated)
                {
                    taskDialog.CommonButtons = VistaStyleTaskDialog.CommonButton.OK;
                }
                else
                {
                    taskDialog.PromptText = SetupStrings.PortalMenuPresenter_PortalErrorPrompt_PromptText;

                    List<VistaStyleTaskDialog.TaskButton> taskButtons = new List<VistaStyleTaskDialog.TaskButton>();
                    var glossarayTerms = GlossaryTerms.Instance;
                    if (createPortalSource == CreatePortalSource.AutoSaveFileTransfer)
                    {
                        taskButtons.Add(new VistaStyleTaskDialog.TaskButton("Edit")
                        {
                            Image = ResourceLoader.LoadImage("Contact"),
                            Text = StringFormatter.Format(SetupStrings.PortalMenuPresenter_PortalErrorPrompt_EditButtonText, glossarayTerms.GetGlossaryTerm(CustomTerm.NetClient).Singular)
                        });
                        taskButtons.Add(new VistaStyleTaskDialog.TaskButton("Stop")
                        {
                            Image = ResourceLoader.LoadImage("TimerStop"),
                            Text = StringFormatter.Format(SetupStrings.PortalMenuPresenter_PortalErrorPrompt_StopButtonText, glossarayTerms.GetGlossaryTerm(CustomTerm.NetClient).Singular),
                            InitialFocus = true
                        });
                    }
                    else if (createPortalSource == CreatePortalSource.AutoSaveContact)
                    {
                        taskButtons.Add(new VistaStyleTaskDialog.TaskButton("Stop")
                        {
                            Image = ResourceLoader.LoadImage("TimerStop"),
                            Text = SetupStrings.PortalMenuPresenter_PortalErrorPrompt_AutoSaveStopButtonText,
                            InitialFocus = true
                        });
                        taskButtons.Add(new VistaStyleTaskDialog.TaskButton("Save")
                        {
                            Image = ResourceLoader.LoadImage("FileSave"),
                            Text = StringFormatter.Format(SetupStrings.PortalMenuPresenter_PortalErrorPrompt_AutoSaveSaveButtonText, contactTypeDescription, glossarayTerms.GetGlossaryTerm(CustomTerm.NetClient).Singular)
                        });
                    }

                    taskDialog.TaskButtons = taskButtons.ToArray();
                }

                taskDialog.ShowDialog(owner);

                if (taskDialog.DialogResult.CommonButtonResult == null && !string.IsNullOrEmpty(taskDialog.DialogResult.TaskButtonResultKey))
                {
                    switch (taskDialog.DialogResult.TaskButtonResultKey)
                    {
                        case "Edit":
                            OnTheFlyStarter onTheFlyStarter = new OnTheFlyStarter(typeof(ContactOnTheFlyScreen));
                            // Opens the contact by its key. Retry then tells the caller that the
                            // contact may have been edited.
                            onTheFlyStarter.EditOnTheFly(owner, "contact_KEY", contactCardViewModel.ContactKey);
                            return DialogResult.Retry;

                        case "Stop":
                            return DialogResult.Cancel;

                        case "Save":
                            return DialogResult.Ignore;
                    }
                }
                // OK, closing the dialog or a key not handled above all map to Cancel.
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Offers creation from the menu. When a key comes back, the portal user is reloaded and
        /// LoadData is raised. It assigns the field, not the property, so the attached handlers are
        /// not rebuilt here.
        /// </summary>
        private void _menuView_CreatePortalClick(object sender, EventArgs e)
        {
            CreatePortalResult result = PromptForCreate(_menuView.FindForm(), _dataService, CreatePortalSource.UserInitiated, _contactCardViewModel);
            int? portalUserKey = result.PortalUserKey;
            if (portalUserKey != null)
            {
                _portalUserViewModel = PortalUserPresenter.GetPortalUserViewModel(_dataService, portalUserKey);
                OnLoadData();

                PortalUserPortalOperation.BackgroundUpdatePortalUser(_dataService);
            }
        }

        private void _menuView_EnablePrintInvoicesClick(object sender, EventArgs e)
        {
            // Toggles bill pay to the opposite of the current view model value. This handler is
            // attached only when a portal user was set at registration.
            bool? success = EnableOnlineBillPay(_menuView.FindForm(), _dataService, _contactCardViewModel, _portalUserViewModel.PortalUserKey, !_portalUserViewModel.OnlineBillPay);
            if (success == true)
            {
                OnLoadData();
            }
            else
            {
                // After a failure or an ignored dialog, reinitializes the view from the unchanged
                // view model values.
                InitializeMenuView(_menuView);
            }
        }

        private void menuView_PromoteToFullNetClientCSClick(object sender, EventArgs e)
        {
            Form parentForm = _menuView.FindForm();

            // Promotes the temporary portal. A failure shows a user-initiated dialog with the
            // NetClient brand name in both texts.
            bool? success = DoPortalAction(parentForm, _dataService, 
                                           portalPermissionUpdater => portalPermissionUpdater.PromoteTemporaryPortal(_portalUserViewModel.PortalUserKey),
                                           CreatePortalSource.UserInitiated, _contactCardViewModel,
                                           StringFormatter.Format(SetupStrings.PortalMenuPresenter_PromoteToFullNetClientFailed_InstructionText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)),
                                           StringFormatter.Format(SetupStrings.PortalMenuPresenter_PromoteToFullNextClientFailed_DetailText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)));

            if (success == true)
            {
                OnLoadData();

                PortalUserPortalOperation.BackgroundUpdatePortalUser(_dataService);

                // After success the view is also reinitialized, though _portalUserViewModel is not
                // reloaded in this method.
                InitializeMenuView(_menuView);
            }
        }

        private void _menuView_EnableMobileCSClick(object sender, EventArgs e)
        {
            // Toggles mobile access to the opposite of the current view model value, just as the
            // bill-pay handler does.
            bool? success = EnableMobileCS(_menuView.FindForm(), _dataService, _contactCardViewModel, _portalUserViewModel.PortalUserKey, !_portalUserViewModel.MobileCS);
            if (success == true)
            {
                OnLoadData();
            }
            else
            {
                InitializeMenuView(_menuView);
            }
        }

        private void menuView_ResendRegistrationEmailClick(object sender, EventArgs e)
        {
            Form parentForm = _menuView.FindForm();

            // The result is not used: the failure dialog is the only feedback, and no reload
            // follows a resend.
            DoPortalAction(parentForm, _dataService, 
                                       portalPermissionUpdater => portalPermissionUpdater.ResendRegistration(_portalUserViewModel.PortalUserKey),
                                       CreatePortalSource.UserInitiated, _contactCardViewModel,
                                       SetupStrings.PortalMenuPresenter_ResendRegistrationEmailFailedPrompt_InstructionText, 
                                       SetupStrings.PortalMenuPresenter_ResendRegistrationEmailFailedPrompt_DetailText);
        }
        #endregion
    }
}
