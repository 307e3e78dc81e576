/*
 * Base search text box for engagements that turns a few filter properties into query expressions
 * for the search grid. It also controls on-the-fly creation and editing by privileges. The
 * constructor binds the search parent to the Engagement table, then builds the create-screen
 * delegate and both filters from the current field values. Each filter setter stores its value and
 * rebuilds only what depends on it. The client and template-by-client keys refresh the delegate
 * and the required filter, the office key refreshes only the required filter, and the active-only
 * flag refreshes the system filter. Editing is refused with a message when the user lacks office
 * rights for the engagement's client.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Search Text Box for Engagements
    /// </summary>
    public class EngagementSearchTextBoxBase : SearchUltraTextEditor
    {
        /// <summary>
        /// Static, so one factory is shared by every instance. UpdateScreenDelegate only checks it
        /// when it runs, so a factory registered later reaches an existing control on that
        /// control's next client-key change.
        /// </summary>
        private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;

        /// <summary>
        /// Set once by the constructor. When the client key is unset, it decides between all
        /// engagements that have a client (true) and only engagements with no client (false).
        /// </summary>
        private readonly bool _nullIsAllClientEngagements;
        /// <summary>
        /// Typed as object. Only a boxed int counts as set, since every check on these keys uses
        /// "is int".
        /// </summary>
        private object _filterByClientKey;
        private object _filterByOfficeKey;
        private bool _filterActiveOnly;
        private object _filterEngagementTemplatesByClientKey;

        /// <summary/>
        private EngagementSearchTextBoxBase()
        {
        }

        /// <summary/>
        protected EngagementSearchTextBoxBase(bool nullIsAllClientEngagements)
        {
            // Stored before RebuildRequiredFilter runs below, because that method branches on it.
            _nullIsAllClientEngagements = nullIsAllClientEngagements;
            SearchTextParent.AutoCompleter = new EngagementAutoCompleter();
            SearchTextParent.TableName = "Engagement";
            SearchTextParent.ChildKeyMember = EngagementEntity.EngagementKey;
            SearchTextParent.ChildIdMember = EngagementEntity.EngagementTemplateEngagementTemplateId;
            SearchTextParent.ChildDescriptionMember = EngagementEntity.Description;
            OnTheFlyStrings = new EngagementOnTheFlyStrings();
            // All filter fields still hold their defaults here, so the delegate comes out null.
            // The required filter then depends only on the flag: true yields ClientKey IS NOT
            // NULL, false yields ClientKey IS NULL.
            UpdateScreenDelegate();
            RebuildSystemFilter();
            RebuildRequiredFilter();
            DefaultMaxLength = EngagementEntity.Description.Precision;

            var privs = ServiceManager.TryGetCurrentAuthorization;
            if (privs != null) // Authorization is not availible at design time.
            {
                // Add, edit and delete all follow this one engagement-edit role. With no
                // authorization, the three flags keep their base defaults.
                AllowAdd = privs.Privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit);
                AllowEdit = AllowAdd;
                AllowDelete = AllowAdd;
            }

            FinishConstructorInitialization();
        }

        /// <summary>
        /// Prompts to open an editor on the existing item, but not before ensuring that the current user has the rights to edit it.
        /// </summary>
        /// <param name="itemValue">The key value of the item</param>
        protected override void EditEntry(object itemValue)
        {
            var dataService = ServiceManager.CurrentDataService;
            // The office lookup is passed as a lambda, so HasOfficeRights decides whether to run
            // it. The query selects the OfficeKey of the client whose ClientKey matches this
            // engagement's ClientKey. "as int?" turns a null or non-int scalar into null.
            // itemValue must be a boxed int, or the cast throws.
            bool hasMultiOfficeAccess = TableModules.Staff.HasOfficeRights(dataService.Authorization,
                                                                           Privileges.CSP_Data_Client_View_MOSS,
                                                                           Privileges.CSP_Data_Client_View_MOSO,
                                                                           () =>
                                                                           dataService.QueryScalar(
                                                                               Entities.Client.Restrict(Fields.ClientKey.In(
                                                                                Entities.Engagement.Restrict(
                                                                                    Fields.EngagementKey ==
                                                                                    (int) itemValue)
                                                                                    .DropAllBut(Fields.ClientKey)))
                                                                                    .DropAllBut(Fields.OfficeKey)) as
                                                                           int?);
            // On refusal the user gets a message worded with glossary terms and translated, and
            // the base editor is never opened.
            if (!hasMultiOfficeAccess)
            {
                var msg =
                    StringFormatter.Format(ControlStrings.EngagementSearchTextBoxBase_MultiOfficeSecurityErrorPrompt,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementPlural).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectPlural).Plural);
                MessageBox.Show(FindForm(),
                                GlossaryTerms.Instance.Translate(msg),
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            base.EditEntry(itemValue);
        }

        /// <summary/>
        [UsedImplicitly]
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
        {
            get { return _createOnTheFlyScreenDelegate; }
            set { _createOnTheFlyScreenDelegate = value; }
        }

        /// <summary>
        /// Only allow selection of engagements for this client.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(null)]
        public object FilterByClientKey
        {
            get { return _filterByClientKey; }
            set
            {
                // These are boxed values compared by reference, so assigning an equal int again
                // still counts as a change and triggers both rebuilds.
                if (_filterByClientKey != value)
                {
                    _filterByClientKey = value;
                    // Both rebuilds are needed because the create-screen delegate and the required
                    // filter each depend on this key.
                    UpdateScreenDelegate();
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Only allow selection of engagements for this client.  This is useful if you are trying to select an engagement template to copy for a client during engagement creation.
        /// </summary>
        [DefaultValue(null)]
        public object FilterEngagementTemplatesByClientKey
        {
            get { return _filterEngagementTemplatesByClientKey; }
            set
            {
                // Like the client key, this is compared by reference. It changes both whether
                // creation is offered and the client-less branch of the required filter.
                if (_filterEngagementTemplatesByClientKey != value)
                {
                    _filterEngagementTemplatesByClientKey = value;
                    UpdateScreenDelegate();
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Only allow selection of engagements associated with this office.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(null)]
        public object FilterByOfficeKey
        {
            get { return _filterByOfficeKey; }
            set
            {
                if (_filterByOfficeKey != value)
                {
                    _filterByOfficeKey = value;
                    // The office key feeds only the required filter. It has no effect on
                    // on-the-fly creation, so the delegate is not rebuilt.
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Prevent selection of engagements that are not open and active.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(false)]
        public bool FilterActiveOnly
        {
            get { return _filterActiveOnly; }
            set
            {
                if (_filterActiveOnly != value)
                {
                    _filterActiveOnly = value;
                    // Active-only lives in the system filter, kept apart from the required filter
                    // that holds the client and office rules.
                    RebuildSystemFilter();
                }
            }
        }

        private void UpdateScreenDelegate()
        {
            // Creation is offered only when a static factory exists, the client key is an int, and
            // the template-by-client key is not an int. For example, client 5 with no template key
            // enables it. Setting template key 8 as well disables it again.
            if (CreateOnTheFlyScreenDelegate == null
                || !(_filterByClientKey is int)
                || _filterEngagementTemplatesByClientKey is int)
                CreateScreenDelegate = null;
            else
                CreateScreenDelegate = delegate {
                    // The static factory is read at call time and receives this control.
                    return CreateOnTheFlyScreenDelegate(this);
                };
        }

        private void RebuildSystemFilter()
        {
            // Starts empty, and the status condition is ANDed in only when active-only is on.
            // Otherwise SystemFilter is assigned null.
            Expression systemFilter = null;
            if (_filterActiveOnly)
                systemFilter = Expression.And(systemFilter, new FieldReference(EngagementEntity.EngagementStatusKey) == (int) Enumerations.EngagementStatus.Active);
            SystemFilter = systemFilter;
        }

        private void RebuildRequiredFilter()
        {
            Expression requiredFilter = null;
            // Exactly one client condition is chosen. An int client key restricts to that client.
            // Otherwise the constructor flag picks client-bound rows (IS NOT NULL) or client-less
            // rows (IS NULL).
            if (_filterByClientKey is int)
                requiredFilter = Expression.And(requiredFilter, new FieldReference(EngagementEntity.ClientKey) == (int) _filterByClientKey);
            else if (_nullIsAllClientEngagements)
                requiredFilter = Expression.And(requiredFilter, Expression.IsNotNull(new FieldReference(EngagementEntity.ClientKey)));
            else
            {
                requiredFilter = Expression.And(requiredFilter, Expression.IsNull(new FieldReference(EngagementEntity.ClientKey)));
                // Reached only on the client-less branch. It keeps rows whose
                // EngagementTemplateKey appears among the template keys of the given client's
                // engagements. When FilterByClientKey is also an int, this key is ignored.
                if (_filterEngagementTemplatesByClientKey is int)
                    requiredFilter = Expression.And(requiredFilter,
                        Fields.EngagementTemplateKey.In(
                            Entities.Engagement.Restrict(
                                new FieldReference(EngagementEntity.ClientKey) ==
                                (int) _filterEngagementTemplatesByClientKey).DropAllBut(
                                Fields.EngagementTemplateKey)));
            }
            // The office restriction is ANDed on top of whichever client branch ran.
            if (_filterByOfficeKey is int)
                requiredFilter = Expression.And(requiredFilter, TableModules.Staff.OfficeSecurityRestriction((int) _filterByOfficeKey, Fields.OfficeKey, null));
            RequiredFilter = requiredFilter;
        }
    }
}
