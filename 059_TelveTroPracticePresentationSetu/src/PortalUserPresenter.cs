/*
 * Loads the portal user records that belong with the contact card being edited, shows them in a
 * grid view and keeps that view's selection and result-limit panel up to date. Assigning
 * PortalUserView moves the Load and LoadData event handlers to the new view and binds it to an
 * empty list. Either event leads to Load. Load builds a query from the view's filters, the
 * contact's email addresses and names, and the grid's sort columns, runs it, rebinds the grid and
 * restores the selection. While no portal update message is cached, Load also runs a portal update
 * first. BuildQuery tags each row with a group number, and PortalDataFilter turns that number into
 * a group caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Owns no view of its own: the view is attached later through PortalUserView, and Dispose
    /// detaches its event handlers.
    /// </summary>
    public class PortalUserPresenter : IDisposable
    {
        [NotNull]
        private readonly IDataService _dataService;
        [NotNull]
        private readonly ContactCardViewModel _contactCardViewModel;

        [CanBeNull]
        private PortalUserView _portalUserView;
        private bool _disposed;

        /// <summary>
        /// Message returned by the portal update and cached by Load. While it is null, every Load
        /// runs the update again. An empty string is the only value that hides the out-of-sync
        /// notice.
        /// </summary>
        private string _portalUserUpdateMessage;
        /// <summary>
        /// Group numbers written into the GroupOrder column. GetOrderingList sorts on that column
        /// first, so perfect matches (1) come before partial matches (2) and then every other
        /// portal (3).
        /// </summary>
        private const int PerfectMatchesGroupByKey = 1;
        private const int PartialMatchesGroupByKey = 2;
        private const int AllPortalsGroupByKey = 3;
        /// <summary>
        /// Tags the always-empty branch of the query built when there is no contact;
        /// PortalDataFilter shows this value as empty text.
        /// </summary>
        private const int Unused = 4;

        public PortalUserPresenter([NotNull] IDataService dataService, [NotNull] ContactCardViewModel contactCardViewModel)
        {
            _dataService = dataService;
            _contactCardViewModel = contactCardViewModel;
        }

        /// <summary>
        /// Finalizer path: Dispose(false) only sets the flag, so event handlers are detached only
        /// through an explicit Dispose().
        /// </summary>
        ~PortalUserPresenter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    UnRegisterEvents(_portalUserView);
                }

                _disposed = true;
            }
        }

        public PortalUserView PortalUserView
        {
            get
            {
                return _portalUserView;
            }
            set
            {
                // Reference comparison stops a reassignment of the same view from subscribing its
                // handlers twice. The order of steps matters: detach from the old view, store the
                // new one, bind an empty list, then attach.
                if (!ReferenceEquals(_portalUserView, value))
                {
                    UnRegisterEvents(_portalUserView);
                    _portalUserView = value;
                    OnPortaluserViewChanged();
                    RegisterEvents(_portalUserView);
                }
            }
        }

        /// <summary>
        /// Binds an empty list so a new view starts with no rows until Load runs. The staff flag
        /// follows the contact type. The client flag also needs online bill pay to be enabled for
        /// the firm.
        /// </summary>
        private void OnPortaluserViewChanged()
        {
            if (_portalUserView == null)
            {
                return;
            }

            ContactType contactType = _contactCardViewModel.ContactType;
            _portalUserView.SetDataBinding(
                new BindingList<PortalUserViewModel>(),
                ContactTypes.SupportsNetStaff(contactType),
                ContactTypes.SupportsNetClient(contactType) && FirmSettings.Instance.OnlineBillPayEnabled);
        }

        private void UnRegisterEvents(PortalUserView portalUserView)
        {
            if (portalUserView != null)
            {
                portalUserView.Load -= _portalUserView_Load;
                portalUserView.LoadData -= PortalUserViewLoadData;
            }
        }

        private void RegisterEvents(PortalUserView portalUserView)
        {
            if (portalUserView != null)
            {
                portalUserView.Load += _portalUserView_Load;
                portalUserView.LoadData += PortalUserViewLoadData;
            }
        }

        /// <summary>
        /// Maps grid property names to entity columns for sorting. Computed columns sort by their
        /// source column: PortalUserTypeWithExpired sorts by PortalUserTypeKey. Any other name maps
        /// to null.
        /// </summary>
        [CanBeNull]
        private static string GetColumnName([NotNull] string propertyName)
        {
            switch (propertyName)
            {
                case "PortalUserTypeWithExpired":
                    return PortalUserEntity.PortalUserTypeKey;
                case "Login":
                    return PortalUserEntity.Login;
                case "FirstName":
                    return PortalUserEntity.FirstName;
                case "LastName":
                    return PortalUserEntity.LastName;
                case "EmailAddress":
                    return PortalUserEntity.EmailAddress;
                case "OnlineBillPay":
                    return PortalUserEntity.OnlineBillPayEnabled;
                case "MobileCS":
                    return PortalUserEntity.MobilecsEnabled;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the portal user query for the current firm. When a contact model is given, the
        /// rows are split into ranked match groups.
        /// </summary>
        [NotNull]
        public static Expression BuildQuery(Expression restriction, ContactCardViewModel model)
        {
            var groupOrderField = new FieldReference("GroupOrder");
            // Comparing against tomorrow counts today as expired. For example, with an
            // ExpirationDate of today, today < today+1 is true.
            DateTime tomorrow = DateTime.Today.AddDays(1);
            Expression expired =
                (Fields.ExpirationDate.IsNotNull() & Fields.ExpirationDate < tomorrow) |
                (Fields.EndDate.IsNotNull() & Fields.EndDate < tomorrow);
            // Case takes condition/result pairs, one pair per PortalUserType, mapping each type to
            // its expired image type. The trailing true pair is the fallback that keeps the stored
            // key.
            Expression expiredType = Expression.Case(
                Enum.GetValues(typeof(PortalUserType))
                    .Cast<PortalUserType>()
                    .SelectMany(t => new Expression[]
                                         {
                                             Fields.PortalUserTypeKey == t,
                                             PortalUserImages.TranslateToExpiredType(t),
                                         })
                    .Concat(new Expression[] { true, Fields.PortalUserTypeKey })
                    .ToArray());

            // Keeps only the entity's columns and prefixes Login for users who were sent a
            // registration but never registered. OnlineBillPay and MobileCS read as false once a
            // record has expired. Every branch below reuses this firm-restricted base.
            Expression portalHistoryQuery = Entities.PortalUser
                .DropAllBut(PortalUserEntity.Instance.ColumnsAsFieldReferences(true))
                .Redefine(Fields.Login,
                    Expression.IfThenElse(Fields.RegistrationDate.IsNull() & Fields.RegistrationSentDate.IsNotNull(),
                                          Expression.Constant(SetupStrings.PortalUserPresenter_UnregisteredPortalPrefix + Fields.Login),
                                          Fields.Login))
                .Extend(new FieldReference("PortalUserTypeWithExpired"), Expression.Constant(Expression.IfThenElse(expired, expiredType, Fields.PortalUserTypeKey)))
                .Extend(new FieldReference("OnlineBillPay"), Expression.Constant(!expired & Fields.OnlineBillPayEnabled == true))
                .Extend(new FieldReference("MobileCS"), Expression.Constant(!expired & Fields.MobilecsEnabled == true))
                .Restrict(restriction & Fields.FirmId == PracticeLicenseService.LicenseServiceInstance.FirmId);

            // With no contact, every row falls in group 3. The second branch is restricted to
            // false and adds no rows.
            if (model == null)
            {
                return portalHistoryQuery
                    .Extend(groupOrderField, AllPortalsGroupByKey)
                    .Union(portalHistoryQuery
                        .Restrict(false)
                        .Extend(groupOrderField, Unused));
            }

            string primaryEmail = model.PrimaryEmailAddress;
            IEnumerable<string> allEmails = model.AllEmailAddresses;
            string name1 = model.Name1;
            string name2 = model.Name2;

            // Builds "First Last" and "Last, First" so Name1 matches in either form.
            Expression nameMatch = Expression.Constant(Fields.FirstName + " " + Fields.LastName);
            Expression name2Match = Expression.Constant(Fields.LastName + ", " + Fields.FirstName);
            // A perfect match needs the primary email to match and Name1 to equal one of the two
            // name forms.
            Expression perfectMatch = Fields.EmailAddress == primaryEmail & (nameMatch == name1 | name2Match == name1);
            // Partial matches are rows whose email is any of the contact's addresses, or whose
            // first and last names both occur inside Name1 or Name2. For example, Name1 "Jane
            // Smith" matches FirstName "Jane" and LastName "Smith". The third branch is
            // unrestricted, so group 3 covers every portal in the firm.
            Expression query = portalHistoryQuery
                .Restrict(perfectMatch)
                .Extend(groupOrderField, PerfectMatchesGroupByKey)
                .Union(portalHistoryQuery
                    .Restrict(
                        (Fields.EmailAddress.In(Expression.ToArray(allEmails.ToArray())) |
                         // based on name - force use of like to allow indexes to get used 
                         Expression.Constant(new Expression(name1).Like("%" + Fields.FirstName + "%") &
                                             new Expression(name1).Like("%" + Fields.LastName + "%")) |
                         Expression.Constant(new Expression(name2).Like("%" + Fields.FirstName + "%") &
                                             new Expression(name2).Like("%" + Fields.LastName + "%")))
                        // but not perfectly matched records
                        & !perfectMatch)
                    .Extend(groupOrderField, PartialMatchesGroupByKey))
                .Union(portalHistoryQuery
                    .Extend(groupOrderField, AllPortalsGroupByKey));
            return query;
        }

        /// <summary>
        /// Turns each returned row into a view model. A null table gives an empty array instead of
        /// null.
        /// </summary>
        public static IList<PortalUserViewModel> GetPortalUserViewModels(ICommonDataService dataService, Expression query)
        {
            DataTable portalUserTable = dataService.QueryTable(query);
            if (portalUserTable != null)
            {
                return portalUserTable.Rows.Cast<DataRow>().Select(dataRow => new PortalUserViewModel(dataRow)).ToList();
            }

            return new PortalUserViewModel[0];
        }

        /// <summary>
        /// Runs on the UI thread and does nothing when no view is attached.
        /// </summary>
        private void Load()
        {
            if (_portalUserView == null)
            {
                return;
            }

            int resultLimit = _portalUserView.ResultLimit;
            // The buffer is zero, so the query limit equals the view's ResultLimit.
            const int resultLimitBuffer = 0;

            Expression query = BuildQuery(
                GetRestriction(_portalUserView.ApplyFilterEventArgs) & _portalUserView.ShortcutFilterExpression, _contactCardViewModel)
                .Limit(resultLimit + resultLimitBuffer, GetOrderingList(_portalUserView.SortedColumns));

            _portalUserView.Loading = true;

            IList<PortalUserViewModel> portalUserViewModels = new PortalUserViewModel[0];

            Form parentForm = _portalUserView.FindForm();

            // DoPortalUpdate runs Update(true) and then queries through a cloned data service
            // inside its callback; its return value becomes the cached message. Once a message is
            // cached, later loads only query, under a modal busy indicator.
            if (_portalUserUpdateMessage == null)
            {
                _portalUserUpdateMessage = PortalUserPortalOperation.DoPortalUpdate(
                    parentForm, _dataService,
                    portalUserUpdater =>
                    {
                        portalUserUpdater.Update(true);
                        portalUserViewModels = GetPortalUserViewModels(_dataService.Clone(), query);
                    });
            }
            else
            {
                ThreadTools.CallWithModalBusyIndicator(
                    reportProgress => portalUserViewModels = GetPortalUserViewModels(_dataService.Clone(), query),
                    null,
                    parentForm);
            }

            // The selection is captured before rebinding, because rebinding replaces the rows. The
            // portal is then reselected by its key, and null clears the selection.
            PortalUserViewModel currentlySelectedPortal = _portalUserView.SelectedPortal;

            ContactType contactType = _contactCardViewModel.ContactType;
            _portalUserView.SetDataBinding(
                new BindingList<PortalUserViewModel>(portalUserViewModels),
                ContactTypes.SupportsNetStaff(contactType),
                ContactTypes.SupportsNetClient(contactType) && FirmSettings.Instance.OnlineBillPayEnabled);

            if (currentlySelectedPortal != null)
            {
                _portalUserView.SelectPortal(currentlySelectedPortal.PortalUserKey);
            }
            else
            {
                _portalUserView.SelectPortal(null);
            }
            _portalUserView.Loading = false;

            StringBuilder resultLimitText = new StringBuilder();

            // The out-of-sync text is added unless the cached message is an empty string.
            if (_portalUserUpdateMessage == null || _portalUserUpdateMessage.Length > 0)
                resultLimitText.Append(StringFormatter.Format(SetupStrings.PortalUserPresenter_PortalListNotInSyncResultLimitedMessage, BrandManager.GetString("NetFirm_CS")));

            // A full page means more rows may exist. For example, with a limit of 100 and 100 rows
            // returned, the Get More button is shown.
            bool getMoreVisible = portalUserViewModels.Count >= resultLimit;
            if (getMoreVisible) resultLimitText.Append(Strings.ResultLimitPanelText);

            _portalUserView.ResultLimitText = resultLimitText.ToString();
            _portalUserView.ResultLimitIconToolTip = _portalUserUpdateMessage ?? string.Empty;
            _portalUserView.ShowGetMoreButton = getMoreVisible;
            // The panel is shown only when at least one of the two texts was appended.
            _portalUserView.SetResultLimitVisible(_portalUserView.ResultLimitText.Length > 0);
        }

        [NotNull]
        private Expression GetRestriction([NotNull] ApplyFilterEventArgs applyFilterEventArgs)
        {
            var restriction = FilterTools.BuildSearchFilterRestriction(_dataService, Fields.PortalUserKey, applyFilterEventArgs);

            restriction &= GetStaffClientRestriction(_contactCardViewModel);

            return restriction;
        }

        /// <summary>
        /// A contact type that supports NetStaff is checked first, so it gets only NetStaff users.
        /// Client types get NetClient or NetProspect users. Any other type gets null.
        /// </summary>
        public static Expression GetStaffClientRestriction(ContactCardViewModel contactCardViewModel)
        {
            var contactType = contactCardViewModel.ContactType;
            if (ContactTypes.SupportsNetStaff(contactType))
            {
                return Fields.PortalUserTypeKey == PortalUserType.NetStaff;
            }

            if (ContactTypes.SupportsNetClient(contactType))
            {
                return Fields.PortalUserTypeKey == PortalUserType.NetClient |
                    Fields.PortalUserTypeKey == PortalUserType.NetProspect;
            }

            return null;
        }

        [NotNull, ItemNotNull]
        private static ICollection<OrderingListElement> GetOrderingList(SortedColumnsCollection sortedColumnsCollection)
        {
            var sortElements = sortedColumnsCollection.GetSortElements(GetColumnName, null, PortalUserEntity.PortalUserKey);
            var elements = new List<SortElement>
                {
                    new SortElement("GroupOrder"),
                };
            elements.AddRange(sortElements);
            return elements.ToOrderingListElements();
        }

        private void _portalUserView_Load(object sender, EventArgs e)
        {
            // BeginInvoke queues Load so that it runs after the view's Load event handling has
            // finished, not inside it.
            _portalUserView.BeginInvoke(new MethodInvoker(Load));
        }

        private void PortalUserViewLoadData(object sender, EventArgs e)
        {
            // LoadData, unlike Load, reloads synchronously.
            Load();
        }

        /// <summary>
        /// Looks up a single portal without a contact model, so the row is tagged group 3. It
        /// returns null when the key is null or no row matches.
        /// </summary>
        public static PortalUserViewModel GetPortalUserViewModel([NotNull] ICommonDataService dataService, int? portalUserKey)
        {
            if (portalUserKey != null)
            {
                Expression query = BuildQuery(Fields.PortalUserKey == portalUserKey.Value, null);
                DataTable dataTable = dataService.QueryTable(query);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    return new PortalUserViewModel(dataTable.Rows[0]);
                }
            }

            return null;
        }

        /// <summary>
        /// Load restores the previous selection, and the SelectPortal call afterwards overrides it
        /// with the requested key.
        /// </summary>
        public void RefreshData(int? portalUserKey)
        {
            if (_portalUserView == null)
            {
                return;
            }
            Load();
            _portalUserView.SelectPortal(portalUserKey);
        }

        /// <summary>
        /// Replaces GroupOrder values with group captions when the grid displays them. Values are
        /// converted only from data type to display, and only when they are ints.
        /// </summary>
        internal class PortalDataFilter : IEditorDataFilter
        {
            public object Convert(EditorDataFilterConvertArgs conversionArgs)
            {
                if (conversionArgs.Direction == ConversionDirection.FromDataType)
                {
                    var groupKey = conversionArgs.Value as int?;
                    if (groupKey != null)
                    {
                        // Handled is set before the switch, so an int outside 1–4 is still marked
                        // handled and returned unchanged by the final line.
                        conversionArgs.Handled = true;
                        switch ((int)groupKey)
                        {
                            case PerfectMatchesGroupByKey:
                                return SetupStrings.PortalUserPresenter_PerfectMatchesGroupByText;
                            case PartialMatchesGroupByKey:
                                return SetupStrings.PortalUserPresenter_PartialMatchesGroupByText;
                            case AllPortalsGroupByKey:
                                return SetupStrings.PortalUserPresenter_AllPortalsGroupByText;
                            case Unused:
                                return String.Empty;
                        }
                    }
                }

                return conversionArgs.Value;
            }
        }
    }
}
