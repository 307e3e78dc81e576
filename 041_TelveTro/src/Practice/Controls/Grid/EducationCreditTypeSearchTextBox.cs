/*
 * Accountancy type search box limited to one accountancy, chosen through
 * FilterByEducationAccountancyKey. The type base constructor runs first, including its
 * FinishConstructorInitialization, so this constructor then swaps in a key-and-description column
 * set, wires the maintenance screen from the static delegate, applies the accountancy role to add,
 * edit and delete, and builds the starting filter. The key is the shared state: its setter
 * rebuilds SystemFilter, and the AllowAdd getter consults it.
 */
using System;
using System.ComponentModel;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls.Grid {
    public class EducationCreditTypeSearchTextBox : EducationAccountancyTypeSearchTextBoxBase {

        #region Fields

        /// <summary>
        /// Accountancy the type list is restricted to; null until one is assigned.
        /// </summary>
        private int? _educationAccountancyKey;

        #endregion Fields

        #region Constructors

        public EducationCreditTypeSearchTextBox() {
            InitializerInformation = new DropDownSearchFilterIntializer() {
                Entity = EducationAccountancyTypeEntity.Instance
            };

            BuildColumnDescriptors();

            // Checked once: a box created while the static delegate is null keeps no screen
            // delegate even if it is set later. When set, the lambda ignores its argument and
            // reads the static each call.
            if (CreateOnTheFlyScreenDelegate == null) {
                CreateScreenDelegate = null;
            }
            else {
                CreateScreenDelegate = (builder) => CreateOnTheFlyScreenDelegate(this);
            }

            // No token leaves all three flags false from the base constructor; otherwise one role
            // check sets them alike.
            AuthorizationToken _authorizationToken = ServiceManager.TryGetCurrentAuthorization;
            if (_authorizationToken != null) {
                bool _isAuthorized = _authorizationToken.Privileges.HasRole(Privileges.CSP_Data_CPECourse_Accountanc);
                AllowAdd = _isAuthorized;
                AllowEdit = _isAuthorized;
                AllowDelete = _isAuthorized;
            }

            // With the key still null, this installs the constant false filter.
            RebuildSystemFilter();
        }

        #endregion

        #region Overridable Methods

        private void BuildColumnDescriptors() {
            // Clearing first makes repeated calls from translation replace the two columns instead
            // of adding more.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new GridColumnDescriptor[] {
                new GridColumnDescriptor(EducationAccountancyTypeEntity.EducationAccountancyTypeKey) { IsKeyValue = true },
                new GridColumnDescriptor(EducationAccountancyTypeEntity.Description) {Label = ControlStrings.EducationCreditTypeSearchTextBox_DescriptionColumnHeader},
            });
        }

        public override void PerformTranslation() {
            BuildColumnDescriptors();
            base.PerformTranslation();
        }

        #endregion

        #region Static Methods
        /// <summary>
        /// Delegate function to use to open a full-blown maintenance screen for this text box.  This should be
        /// set up in the application somewhere using the OnTheFlyStrings property.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }
        #endregion

        #region Properties

        [DefaultValue(null)]
        public int? FilterByEducationAccountancyKey {
            get { return _educationAccountancyKey; }
            set {
                // Assigning the same key again skips the rebuild.
                if (_educationAccountancyKey != value) {
                    _educationAccountancyKey = value;
                    RebuildSystemFilter();
                }
            }
        }

        #endregion

        #region Implementation

        private void RebuildSystemFilter() {
            Expression _filter = null;

            // Example: key 12 yields And(null, EducationAccountancyKey == 12); a null key yields
            // constant false rather than a null filter.
            if (_educationAccountancyKey != null) {
                _filter = Expression.And(_filter, Fields.EducationAccountancyKey == _educationAccountancyKey.Value);
            }
            else {
                _filter = (Expression)false;
            }

            SystemFilter = _filter;
        }

        #endregion
        /// <summary>
        /// Gets or sets a value indicating whether records can be added directly from the drop down list
        /// </summary>
        /// <returns>true if records can be added directly from this list, false otherwise.
        /// </returns>
        public override bool AllowAdd {
            // Both the key and the stored role result must allow it; a role grant alone is not
            // enough while the key is null.
            get {
                //Not enough information to add data if no accountancy key
                return _educationAccountancyKey != null && base.AllowAdd;
            }
            set {
                base.AllowAdd = value;
            }
        }
    }
}
