/*
 * Hosts a setup view that lists and edits the filters of one filter type. The constructor wires
 * the edit sequencer's events, builds a FilterControl as the detail, loads a
 * FilterConfigurationDataSet through a FilterProvider and hands both to the detail. Saves and
 * deletes set Modified, and the dirty state and the dataset's row-deleting event are passed on.
 * The Done button saves without a prompt and raises Close only when the save succeeds. The
 * IOnTheFlyControl members delegate to the edit sequencer so drop-downs can add, load, edit or
 * delete filters through this screen.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.Filters {

    [ZenlelixHelp("Setup\\csh_filtersetupcontrol.htm")]
    public class FilterSetupControl : ApplicationScreenBase, IOnTheFlyControl, ISupportsRefreshFilter {

        #region Fields

        private Setup.SetupView setupView;
        /// <summary>
        /// The FilterTypeID being set up; it also feeds the translated title in PerformTranslation.
        /// </summary>
        private readonly int _filterType;
        private readonly string _filterDescriptionOverride;

        /// <summary>
        /// Filled once at construction, shared with the detail control and disposed with this
        /// control.
        /// </summary>
        private readonly FilterConfigurationDataSet _dataset;
        private readonly FilterProvider _provider;
        /// <summary>
        /// Set true after any save or delete and never cleared here.
        /// </summary>
        private bool _modified;
        private readonly Container components;

        #endregion Fields

        /// <summary>
        /// Creates a new filter setup form.
        /// </summary>
        /// <param name="filterType">The FilterTypeID for which this filter should be set up.</param>
        /// <param name="filterDescriptionOverride">Override for the filter form's title.</param>
        public FilterSetupControl(int filterType, string filterDescriptionOverride = null) {
            InitializeComponent();

            _filterType = filterType;
            _filterDescriptionOverride = filterDescriptionOverride;

            setupView.EditSequencer.Saved += EditSequencer_Saved;
            setupView.EditSequencer.Deleted += EditSequencer_Deleted;

            FilterControl editDetail = new FilterControl(filterType, filterDescriptionOverride);
            _dataset = new FilterConfigurationDataSet();
            _provider = new FilterProvider(CommonServiceManager.CurrentDataService);
            // Filled before SetupFilter so the detail starts with the loaded rows.
            _provider.RefreshFilter(_dataset);

            setupView.SequencerDetail = editDetail;
            editDetail.FilterProvider = _provider;
            editDetail.SetupFilter(_dataset, CommonServiceManager.FilterControlFactory);

            // Deleting filter rows is forwarded to this control's RowDeleting event.
            _dataset.Filter.RowDeleting += FilterSetupControl_RowDeleting;
            setupView.EditSequencer.IsDirtyChanged += EditSequencer_IsDirtyChanged;
        }

        public Control AdoptiveParent { get; set; }

        /// <summary>
        /// Wraps a new setup control, docked to fill, in a plain ApplicationScreenBase that takes
        /// its size and Text.
        /// </summary>
        public static ApplicationScreenBase GetFilterSetupScreen(int filterType, string filterDescriptionOverride = null) {
            FilterSetupControl setupControl = new FilterSetupControl(filterType, filterDescriptionOverride);
            ApplicationScreenBase result = new ApplicationScreenBase();
            setupControl.Dock = DockStyle.Fill;
            result.Size = setupControl.Size;
            result.Controls.Add(setupControl);
            result.Text = setupControl.Text;

            return result;
        }

        private void EditSequencer_IsDirtyChanged(object sender, EventArgs e) {
            // Mirrors the sequencer's dirty state, then reassigns Text to itself so the Text
            // setter runs again after the change.
            SetDirty(setupView.EditSequencer.IsDirty);
            Text = Text;
        }

        private void EditSequencer_Deleted(object sender, EditSequencerEventArgs e) {
            _modified = true;
        }

        private void EditSequencer_Saved(object sender, EditSequencerEventArgs e) {
            _modified = true;
        }

        #region Properties

        /// <summary>
        /// Gets whether the filter control has modified the underlying data.
        /// </summary>
        public bool Modified {
            get { return _modified; }
        }

        #endregion Properties

        protected override void Dispose(bool disposing) {
            if (disposing) {
                _dataset.Dispose();
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Control Methods

        public override void PerformTranslation() {
            base.PerformTranslation();
            // An empty or null override falls back to the translated description of the filter
            // type; the same text goes into the title and the item type name.
            string filterDescription = !string.IsNullOrEmpty(_filterDescriptionOverride)
                                           ? _filterDescriptionOverride
                                           : GlossaryTerms.Instance.Translate(
                                               CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToDescription(
                                                   _filterType), null);
            string title = StringFormatter.Format(ControlStrings.FilterSetupForm_FiltersTitle,
                                                filterDescription);
            Text = title;
            setupView.Text = title;
            setupView.EditSequencer.ItemTypeName = StringFormatter.Format(ControlStrings.FilterSetupForm_FilterItemTypeName,
                                                                       filterDescription);
        }

        protected virtual void OnClose(EventArgs e) {
            // Copied to a local before the null check so an unsubscribe can't null the delegate
            // between check and call.
            var closeHandler = Close;
            if (closeHandler != null)
                closeHandler(this, e);
        }
        #endregion Control Methods

        private void InitializeComponent() {
            this.setupView = new Setup.SetupView();
            this.SuspendLayout();
            // 
            // setupView
            // 
            this.setupView.Dock = DockStyle.Fill;
            this.setupView.DockPadding.Left = 4;
            this.setupView.DockPadding.Right = 4;
            this.setupView.DockPadding.Top = 4;
            this.setupView.Location = new System.Drawing.Point(0, 0);
            this.setupView.Name = "setupView";
            this.setupView.Size = new System.Drawing.Size(800, 446);
            this.setupView.TabIndex = 0;
            this.setupView.Done += new EventHandler(this.setupView_Done);
            // 
            // FilterSetupControl
            // 
            this.ClientSize = new System.Drawing.Size(800, 446);
            this.Controls.Add(this.setupView);
            this.Name = "FilterSetupControl";
            this.ResumeLayout(false);
        }

        #region EditSequencer Methods

        [Category("Data")]
        public event DataRowChangeEventHandler RowDeleting;

        protected virtual void OnRowDeleting(DataRowChangeEventArgs e) {
            if (RowDeleting != null)
                RowDeleting(this, e);
        }

        private void setupView_Done(object sender, EventArgs e) {
            // Saves without a confirmation prompt; if the save fails, Close isn't raised and the
            // screen stays open.
            if (Save(false)) {
                OnClose(EventArgs.Empty);
            }
        }

        private void FilterSetupControl_RowDeleting(object sender, DataRowChangeEventArgs e) {
            OnRowDeleting(e);
        }

        #endregion EditSequencer Methods

        #region IOnTheFlyControl members

        public bool Save(bool showConfirmationPrompt) {
            return setupView.EditSequencer.PerformSave(showConfirmationPrompt);
        }

        public bool AddItem(string newItem) {
            return setupView.EditSequencer.PerformAdd(newItem);
        }

        public bool LoadItem(string primaryKeyColumn, int primaryKey) {
            // Loads the filter by key through the sequencer.
            return setupView.EditSequencer.PerformLoad(primaryKey);
        }

        public bool Delete(bool showConfirmationPrompt) {
            return setupView.EditSequencer.PerformDelete(showConfirmationPrompt);
        }

        public bool Edit() {
            return setupView.EditSequencer.PerformEdit();
        }

        public object GetCurrentValueFromList(string columnName) {
            // Returns the named column of the sequencer list's current row, or DBNull when the
            // current item isn't a DataRowView.
            var detail = setupView.SequencerDetail.SequencerList.Current as System.Data.DataRowView;
            if (detail != null) {
                return detail[columnName];
            }
            return DBNull.Value;
        }

        public bool SetData(IAddOnTheFlyData addDataProvider) {
            // Accepts no add data from callers.
            return false;
        }

        private bool _doneButtonVisible;
        /// <summary>
        /// Only stored by this class.
        /// </summary>
        public bool DoneButtonVisible {
            get { return _doneButtonVisible; }
            set { _doneButtonVisible = value; }
        }

        public bool HasList {
            // Always reports a list.
            get { return true; }
        }

        [Category("Action")]
        public event EventHandler Close;

        Form IOnTheFlyControl.FindForm() {
            return FindForm();
        }

        event EventHandler IOnTheFlyControl.TextChanged {
            add { TextChanged += value; }
            remove { TextChanged -= value; }
        }

        #endregion

        /// <summary>
        /// Loads into a fresh dataset that the detail control receives, leaving the owned dataset
        /// untouched; nothing happens unless the detail is a FilterControl.
        /// </summary>
        public void RefreshFilter() {
            var control = setupView.SequencerDetail as FilterControl;
            if (control != null) {
                var temp = new FilterConfigurationDataSet();
                _provider.RefreshFilter(temp);
                control.RefreshFilter(temp);
            }
        }
    }
}
