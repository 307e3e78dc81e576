/*
 * Configures a search text box for tracking-description records, with a key column and a captioned
 * description column. Add, edit and delete follow the current user's tracking-data role. The
 * AllowEdit and AllowDelete overrides refuse whenever the key is a system description. Setting
 * FilterOutCompleted rebuilds the SystemFilter. In design mode the constructor returns at once and
 * configures nothing.
 */
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
    public sealed class TrackingDescriptionSearchTextBox : SearchUltraTextEditor {

        private bool _filterOutCompleted;

        #region constructors
        public TrackingDescriptionSearchTextBox() {
            // Returning here skips every later step, including FinishConstructorInitialization, so
            // an instance hosted in a designer stays unconfigured.
            if ( ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this) ) {
                return;
            }
            InitializerInformation = new DropDownSearchFilterIntializer { Entity = TrackingDescriptionEntity.Instance };
            BuildColumnDescriptors();
            SearchTextParent.AutoCompleter = new TrackingDescriptionAutoCompleter();
            SearchTextParent.TableName = "Tracking_Description";
            SearchTextParent.ChildKeyMember = TrackingDescriptionEntity.TrackingDescriptionKey;
            SearchTextParent.ChildDescriptionMember = TrackingDescriptionEntity.Description;
            SearchTextParent.UseDescriptionForDisplayMember = true;
            OnTheFlyStrings = new TrackingDescriptionOnTheFlyStrings();
            CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : _ => CreateOnTheFlyScreenDelegate( this );
            DefaultMaxLength = TrackingDescriptionEntity.Description.Precision;
            // Without a current authorization, the three Allow flags keep whatever the base class
            // sets. With one, all three take the result of the same role check.
            var authorizationToken = ServiceManager.TryGetCurrentAuthorization;
            if ( authorizationToken != null ) {
                var hasAuthentication = authorizationToken.Privileges.HasRole( Privileges.CSP_Data_Tracking );
                AllowAdd = hasAuthentication;
                AllowEdit = hasAuthentication;
                AllowDelete = hasAuthentication;
            }
            FinishConstructorInitialization();
        }
        #endregion


        private void BuildColumnDescriptors() {
            InitializerInformation.Columns.Clear();
            // The description label comes from a getter, so its caption is looked up with the UI
            // culture that is current when the label is read.
            InitializerInformation.Columns.AddRange(        new[] { new GridColumnDescriptor( TrackingDescriptionEntity.TrackingDescriptionKey ) { IsKeyValue = true },
                                                                    new GridColumnDescriptor( TrackingDescriptionEntity.Description ) { LabelGetter = () => DesktopEntityExtensions.GetCaption( Formatter.CurrentUICulture, "Tracking_Description", TrackingDescriptionEntity.Description ) }
                                                                }
                                                               );
        }

        public override void PerformTranslation() {
            BuildColumnDescriptors();
            base.PerformTranslation();
        }
        /// <summary>
        /// This is shared by all instances. The constructor reads it once to decide whether a box
        /// gets a screen delegate at all.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

        [DefaultValue( false )]
        public bool FilterOutCompleted {
            get {
                return _filterOutCompleted;
            }
            set {
                // The filter is rebuilt only on an actual change, so assigning the same value does
                // nothing.
                if ( _filterOutCompleted != value ) {
                    _filterOutCompleted = value;
                    RebuildSystemFilter();
                }
            }
        }

        
        /// <summary>
        /// With the flag off, SystemFilter is set to null, which replaces any earlier filter. With
        /// it on, the filter requires the key to differ from the Completed value.
        /// </summary>
        private void RebuildSystemFilter() {
            Common.DataService.Expression filter = null;
            if ( _filterOutCompleted ) {
                filter &= Common.DataService.Expression.Constant( Fields.TrackingDescriptionKey
                                                                  != PracticeSchema.Enumerations.TrackingDescription.Completed );
            }
            SystemFilter = filter;
        }

        public override bool AllowEdit {
            get {
                // A Key that is not an int, such as null, falls through to the base value. A
                // system description key blocks editing even for users granted the role.
                var id = Key as int?;
                if ( id != null && PracticeSchema.Enumerations.TrackingDescriptionExtensions.IsSystemDescription( id.Value ) ) {
                    return false;
                }
                return base.AllowEdit;
            }
            set => base.AllowEdit = value;
        }


        public override bool AllowDelete {
            get {
                // Deletion follows the same rule as AllowEdit: a system description key returns
                // false whatever the role.
                var id = Key as int?;
                if ( id != null && PracticeSchema.Enumerations.TrackingDescriptionExtensions.IsSystemDescription( id.Value ) ) {
                    return false;
                }
                return base.AllowDelete;
            }
            set => base.AllowDelete = value;
        }
    }
}
