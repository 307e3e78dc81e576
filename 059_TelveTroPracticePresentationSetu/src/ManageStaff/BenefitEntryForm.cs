// Missing project class, written from its callers (StaffBenefitEntryPresenter, StaffSetupControl.ContextMenusAndBenefitsGrid,
// 053 BenefitsPortlet): the dialog that hosts BenefitEntryView (the benefit entries grid) with OK and
// Cancel; the view's events and properties are passed through for the presenter.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff
{
    /// <summary>
    /// Hosts one BenefitEntryView and implements IBenefitEntryView by passing every event and
    /// property straight to it, so the form holds no grid state of its own; only OK and Cancel
    /// belong to the form.
    /// </summary>
    public class BenefitEntryForm : JalsaLiaForm, IBenefitEntryView
    {
        /// <summary>
        /// The view is created with the form and never replaced, so handlers attached through the
        /// forwarded events stay on it for the form's whole life.
        /// </summary>
        private readonly BenefitEntryView _view = new BenefitEntryView { Dock = DockStyle.Fill, Name = "_benefitEntryView" };
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        private readonly Button _cancelButton = new Button { AutoSize = true };
        private readonly Button _okButton = new Button { AutoSize = true };

        public BenefitEntryForm()
        {
            Name = "BenefitEntryForm";
            Width = 720;
            Height = 460;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // With right-to-left flow the first control sits at the right, so Cancel appears
            // rightmost and OK to its left.
            _buttonPanel.Controls.AddRange(new Control[] { _cancelButton, _okButton });
            Controls.Add(_view);
            Controls.Add(_buttonPanel);
            // Escape clicks Cancel, which raises CancelButtonClicked. No AcceptButton is set, so
            // Enter is not bound to OK.
            CancelButton = _cancelButton;
            // OK has no DialogResult, so clicking it only raises OkButtonClicked, and closing the
            // form after OK is up to the subscriber.
            _okButton.Click += (s, e) => OkButtonClicked?.Invoke(this, EventArgs.Empty);
            _cancelButton.Click += (s, e) => CancelButtonClicked?.Invoke(this, EventArgs.Empty);
            // Translation runs at the end of the constructor, after the buttons and view are in
            // place, so the form shows translated text before it is first displayed.
            PerformTranslation();
        }

        public event EventHandler OkButtonClicked;
        public event EventHandler CancelButtonClicked;

        /// <summary>
        /// Each forwarded event adds and removes the handler on the inner view itself. The form
        /// never raises these events, so a subscriber is reached exactly as the view raises them.
        /// </summary>
        public event EventHandler<EventArgs> LoadView { add => _view.LoadView += value; remove => _view.LoadView -= value; }
        public event EventHandler<EventArgs> BenefitSelectionTypeChanged { add => _view.BenefitSelectionTypeChanged += value; remove => _view.BenefitSelectionTypeChanged -= value; }
        public event EventHandler<AddingNewEventArgs> AddingNewEntry { add => _view.AddingNewEntry += value; remove => _view.AddingNewEntry -= value; }
        public event EventHandler<ModelEventArgs> CancelEntryUpdate { add => _view.CancelEntryUpdate += value; remove => _view.CancelEntryUpdate -= value; }
        public event EventHandler<BeforeRowsDeletedEventArgs> RowsDeleting { add => _view.RowsDeleting += value; remove => _view.RowsDeleting -= value; }
        public event EventHandler<ModelEventArgs> RowUpdated { add => _view.RowUpdated += value; remove => _view.RowUpdated -= value; }
        public event EventHandler<ModelEventArgs<StaffBenefitEntryModel>> RowUpdating { add => _view.RowUpdating += value; remove => _view.RowUpdating -= value; }
        public event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout { add => _view.InitializeGridLayout += value; remove => _view.InitializeGridLayout -= value; }
        public event EventHandler<InitializeRowEventArgs> InitializeRow { add => _view.InitializeRow += value; remove => _view.InitializeRow -= value; }

        /// <summary>
        /// These properties read and write the view directly; setting one on the form is the same
        /// as setting it on the view.
        /// </summary>
        public ModelList<StaffBenefitEntryModel> BenefitEntryDataSource { get => _view.BenefitEntryDataSource; set => _view.BenefitEntryDataSource = value; }
        public bool AllowAddNew { get => _view.AllowAddNew; set => _view.AllowAddNew = value; }
        public BenefitSelectionType BenefitSelectionType { get => _view.BenefitSelectionType; set => _view.BenefitSelectionType = value; }
        public string DialogText { get => _view.DialogText; set => _view.DialogText = value; }
        public BenefitEntryType? BenefitEntryTypeFilter { get => _view.BenefitEntryTypeFilter; set => _view.BenefitEntryTypeFilter = value; }
        public bool RowSelectorsHidden { get => _view.RowSelectorsHidden; set => _view.RowSelectorsHidden = value; }

        /// <summary>
        /// Refreshes the inner view's grid; the form adds nothing.
        /// </summary>
        public void RefreshGrid() => _view.RefreshGrid();

        /// <summary>
        /// Sets only the button texts and lets the view translate itself; the form's caption is not
        /// set here.
        /// </summary>
        public override void PerformTranslation()
        {
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            _view.PerformTranslation();
        }
    }
}
