/*
 * Base search text box for projects. It maps filter properties onto the search grid's system and
 * required filters, and guards edit and delete behind multi-office project privileges. The
 * constructor binds the search parent to the Project table and sets add, edit and delete from
 * three separate project roles. Template and open-only settings feed RebuildSystemFilter. Client,
 * engagement and template-engagement keys feed RebuildRequiredFilter, whose return value tells
 * overriding classes when a client or exact-engagement condition was applied. EditEntry raises
 * EditedProject once a permitted edit has gone through the base editor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Search Text Box for Projects
    /// </summary>
    public class ProjectSearchTextBoxBase : SearchUltraTextEditor
    {
        /// <summary>
        /// Event raised when a project is edited.
        /// </summary>
        public event EditItemEventHandler EditedProject;

        /// <summary>
        /// Static, so one factory serves every project search box.
        /// </summary>
        private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;

        /// <summary>
        /// Nullable ints compare by value, so assigning the same key again does not trigger a
        /// rebuild.
        /// </summary>
        private int? _filterByClientKey;
        private int? _filterByEngagementKey;
        private int? _filterByProjectTemplateKey;
        private bool _filterOpenOnly;
        private int? _filterByEngagementTemplateEngagementKey;

        /// <summary/>
        public ProjectSearchTextBoxBase()
        {
            SearchTextParent.TableName = "Project";
            SearchTextParent.ChildKeyMember = ProjectEntity.ProjectKey;
            SearchTextParent.ChildIdMember = ProjectEntity.ProjectTemplateProjectTemplateId;
            SearchTextParent.ChildDescriptionMember = ProjectEntity.Description;
            OnTheFlyStrings = new ProjectOnTheFlyStrings();
            // The null check runs once, here. The delegate itself reads the static factory when
            // invoked, so a factory registered after construction is never offered by this
            // instance.
            CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : delegate {
                return CreateOnTheFlyScreenDelegate(this);
            };
            DefaultMaxLength = ProjectEntity.Description.Precision;

            var privs = ServiceManager.TryGetCurrentAuthorization;
            if (privs != null) // Authorization is not availible at design time.
            {
                // Add, edit and delete each have their own role here. With no authorization, the
                // flags keep their base defaults.
                var rights = privs.Privileges;
                AllowAdd = rights.HasRole(Privileges.CSP_Data_SchItem_Project_Add);
                AllowEdit = rights.HasRole(Privileges.CSP_Data_SchItem_Project_Edit);
                AllowDelete = rights.HasRole(Privileges.CSP_Data_SchItem_Project_Delete);
            }

            FinishConstructorInitialization();
        }

        /// <summary />
        [UsedImplicitly]
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
        {
            get { return _createOnTheFlyScreenDelegate; }
            set { _createOnTheFlyScreenDelegate = value; }
        }

        /// <summary>
        /// Only allow selection of projects for this client.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(null)]
        public int? FilterByClientKey
        {
            get { return _filterByClientKey; }
            set
            {
                if (_filterByClientKey != value)
                {
                    _filterByClientKey = value;
                    // Changing the client key can change whether the engagement key narrows to an
                    // exact match or widens to template siblings. That is why every key setter
                    // rebuilds the whole required filter.
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Only allow selection of projects for this engagement.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(null)]
        public int? FilterByEngagementKey
        {
            get { return _filterByEngagementKey; }
            set
            {
                if (_filterByEngagementKey != value)
                {
                    _filterByEngagementKey = value;
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Only allow selection of projects for the engagements associated with this engagement template.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(null)]
        public int? FilterByEngagementTemplateEngagementKey
        {
            get { return _filterByEngagementTemplateEngagementKey; }
            set
            {
                if (_filterByEngagementTemplateEngagementKey != value)
                {
                    _filterByEngagementTemplateEngagementKey = value;
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Only allow selection of projects for this projects templated.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(null)]
        public int? FilterByProjectTemplateKey
        {
            get { return _filterByProjectTemplateKey; }
            set
            {
                if (_filterByProjectTemplateKey != value)
                {
                    _filterByProjectTemplateKey = value;
                    // The project template is a system-filter condition, not a required one.
                    RebuildSystemFilter();
                }
            }
        }

        /// <summary>
        /// Only allow selection of open projects.
        /// </summary>
        [UsedImplicitly]
        [DefaultValue(false)]
        public bool FilterOpenOnly
        {
            get { return _filterOpenOnly; }
            set
            {
                if (_filterOpenOnly != value)
                {
                    _filterOpenOnly = value;
                    RebuildSystemFilter();
                }
            }
        }

        private void RebuildSystemFilter()
        {
            Expression systemFilter = null;
            // Each option that is set is ANDed in. With neither set, SystemFilter is assigned
            // null.
            if (_filterByProjectTemplateKey != null)
                systemFilter &= Fields.ProjectTemplateKey == _filterByProjectTemplateKey.Value;
            // Open means the tracking description is neither Completed nor Cancelled.
            if (_filterOpenOnly)
                systemFilter &= Expression.Constant(Fields.TrackingDescriptionKey.NotIn(Enumerations.TrackingDescription.Completed, Enumerations.TrackingDescription.Cancelled));
            SystemFilter = systemFilter;
        }

        /// <summary/>
        /// <returns>True if the filter was modified to enforce multi-office permissions (which may yield a different result set than what the grid's filters might otherwise yield); false otherwise.</returns>
        protected virtual bool RebuildRequiredFilter()
        {
            Expression requiredFilter = null;
            // The flags start from which keys are set and are then adjusted by the engagement key
            // below.
            var appliedByEngagementTemplate = _filterByEngagementTemplateEngagementKey != null;
            var appliedByClient = _filterByClientKey != null;
            var modifiedForMultiOffice = false;

            // With both an engagement and a client key, the client and template conditions are
            // dropped for an exact engagement match, and the result is true. For example,
            // engagement 7 with client 3 gives EngagementKey == 7. With an engagement key but no
            // client, the filter is instead widened to the template-sibling condition below.
            if (_filterByEngagementKey != null)
            {
                if (appliedByClient)
                {
                    appliedByClient = false;
                    appliedByEngagementTemplate = false;
                    requiredFilter &= Fields.EngagementKey == _filterByEngagementKey.Value;
                    modifiedForMultiOffice = true;
                }
                else
                    appliedByEngagementTemplate = true;
            }

            // The client condition matches the client of the project's engagement and also makes
            // the result true.
            if (appliedByClient)
            {
                requiredFilter &= Fields.EngagementClientKey == _filterByClientKey.Value;
                modifiedForMultiOffice = true;
            }

            if (appliedByEngagementTemplate)
            {
                // The template-engagement key wins when both are set: engagement 7 with template
                // engagement 9 uses 9.
                var engagementKey = _filterByEngagementTemplateEngagementKey ?? _filterByEngagementKey;
                // Takes the given engagement's EngagementTemplateKey and joins it to all active
                // engagements on that key, keeping their EngagementKeys. Projects of any active
                // engagement sharing that template match. The given engagement itself matches only
                // if it is active.
                requiredFilter &= Fields.EngagementKey.In(
                    Entities.Engagement.Restrict(Fields.EngagementKey == engagementKey.Value)
                        .DropAllBut(Fields.EngagementTemplateKey)
                        .Join(Entities.Engagement.Restrict(Fields.EngagementStatusKey == Enumerations.EngagementStatus.Active)
                                  .DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey),
                              Fields.EngagementTemplateKey)
                        .DropAllBut(Fields.EngagementKey)
                    );
            }

            RequiredFilter = requiredFilter;
            // The property setters ignore this value; it is only returned for overriding classes.
            return modifiedForMultiOffice;
        }

        /// <inheritdoc />
        protected override void DeleteEntry(object itemValue)
        {
            // The check receives a one-element key list and the delete-specific MOSS and MOSO
            // roles. itemValue must be a boxed int. If the check fails, the user is told and
            // nothing is deleted.
            if (!TableModules.Project.CheckProjectHasMultipleOfficeRole(ServiceManager.CurrentDataService,
                                                                        new List<int> {(int) itemValue},
                                                                        Privileges.
                                                                            CSP_Data_SchItem_Project_Delete_MOSS,
                                                                        Privileges.
                                                                            CSP_Data_SchItem_Project_Delete_MOSO))
            {
                var msg =
                    StringFormatter.Format(ControlStrings.ProjectSearchTextBoxBase_InsufficientDeleteMultiOfficeSecurityPrompt,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientPlural).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementPlural).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectPlural).Plural);
                // Unlike the engagement box, the message is shown without a glossary Translate
                // call. It uses the plural client, engagement and project terms.
                MessageBox.Show(FindForm(), msg, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            base.DeleteEntry(itemValue);
        }

        /// <summary>
        /// Prompts to open an editor on the existing item, but not before ensuring that the current user has the rights to edit it.
        /// </summary>
        /// <param name="itemValue">The key value of the item</param>
        protected override void EditEntry(object itemValue)
        {
            // Same check as delete, but with the view roles. A failure stops before the base
            // editor opens and before EditedProject is raised.
            if (!TableModules.Project.CheckProjectHasMultipleOfficeRole(ServiceManager.CurrentDataService,
                                                                        new List<int> {(int) itemValue},
                                                                        Privileges.
                                                                            CSP_Data_SchItem_Project_View_MOSS,
                                                                        Privileges.
                                                                            CSP_Data_SchItem_Project_View_MOSO))
            {
                var msg =
                    StringFormatter.Format(
                        ControlStrings.ProjectSearchTextBoxBase_InsufficientViewMultiOfficeSecurityPrompt,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientPlural).Plural,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementPlural).Plural,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectPlural).Plural);
                MessageBox.Show(FindForm(), msg, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The base editor runs first, and the event follows once it returns.
            base.EditEntry(itemValue);

            // Copied to a local so that a handler removed between the null test and the call
            // cannot cause a null invocation. It is raised with the item key whenever the rights
            // check passed.
            var saveEvent = EditedProject;
            if (saveEvent != null)
                saveEvent(this, new EditExistingItemEventArgs(itemValue));
        }
    }
}
