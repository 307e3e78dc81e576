/*
 * A composite control that shows one contact card, that contact's relationships and a grid of
 * portal users, laid out in two nested split containers. SetDataBinding must run first: it adds
 * the contact to the list and creates the relationships, portal user and portal menu presenters.
 * The view re-publishes the portal grid's selection and double-click events, so a hosting form
 * subscribes through it. Its own menu presenter tracks the grid selection, and on LoadData the
 * portal user presenter reloads the grid with that presenter's current key. Splitter positions and
 * docking are restored after load and saved on every move, under keys that start with
 * "FindPortal.".
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using Infragistics.Win.Misc;
using Resources = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
    public class FindPortalView : UserControl, ITranslator
    {
        #region presenters
        /// <summary>
        /// The three presenters are created in SetDataBinding and disposed in Dispose.
        /// </summary>
        private ContactRelationshipsPresenter _contactRelationshipsPresenter;
        private PortalUserPresenter _portalUserPresenter;
        private PortalMenuPresenter _portalMenuPresenter;
        #endregion

        #region settings
        /// <summary>
        /// Created when the control loads and used afterwards by the splitter-moved handlers to
        /// save positions.
        /// </summary>
        private CommonSplitContainerSettings _contactSplitContainerSettings;
        private CommonSplitContainerSettings _gridSplitContainerSettings;
        #endregion

        #region UI controls
        private System.ComponentModel.IContainer components = null;

        private OutlookNavPaneHeaderLabel _findPortalHeaderLabel;
        private SplitContainer _gridSplitContainer;
        private SplitContainer _contactSplitContainer;
        private ContactCardListView _contactCardListView;
        private ContactRelationshipsView _contactRelationshipsView;
        private PortalUserView _portalUserView;
        #endregion

        #region constructors
        public FindPortalView()
        {
            InitializeComponent();
            // All child views share this prefix, so their settings and the splitter keys built in
            // OnLoad sit under one "FindPortal." namespace.
            _contactCardListView.ParentSettingsKey = "FindPortal.";
            _contactRelationshipsView.ParentSettingsKey = _contactCardListView.ParentSettingsKey;
            _portalUserView.ParentSettingsKey = _contactCardListView.ParentSettingsKey;
        }
        #endregion

        #region public events
        /// <summary>
        /// Handlers are attached straight to the inner portal user view, so the sender they receive
        /// is that view, not this control.
        /// </summary>
        public event EventHandler SelectedPortalChanged
        {
            add { _portalUserView.SelectedPortalChanged += value; }
            remove { _portalUserView.SelectedPortalChanged -= value; }
        }

        public event EventHandler RowDoubleClick
        {
            add { _portalUserView.RowDoubleClick += value; }
            remove { _portalUserView.RowDoubleClick -= value; }
        }
        #endregion

        #region dispose objects
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                if (_contactRelationshipsPresenter != null)
                    _contactRelationshipsPresenter.Dispose();

                if (_portalUserPresenter != null)
                    _portalUserPresenter.Dispose();

                if (_portalMenuPresenter != null)
                    _portalMenuPresenter.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region public methods
        public void SetDataBinding(IDataService dataService,
            ContactCardViewModel contactCardViewModel)
        {
            // The list holds only the bound contact, which is added and then selected.
            var contactCardView = _contactCardListView.AddRow<ContactCardView>(new ContactCardView(), contactCardViewModel);
            _contactCardListView.ChangeSelection(contactCardView, false);

            _contactRelationshipsPresenter = new ContactRelationshipsPresenter(dataService, contactCardViewModel.ContactRow)
            {
                ContactRelationshipsView = _contactRelationshipsView
            };

            _portalUserPresenter = new PortalUserPresenter(dataService, contactCardViewModel) { PortalUserView = _portalUserView };

            // Only the menu presenter's handler is detached before it is replaced, so LoadData
            // stays hooked once.
            if (_portalMenuPresenter != null)
                _portalMenuPresenter.LoadData -= _portalMenuPresenter_LoadData;

            // Bound to the portal user view, unlike the form's presenter, which drives the menu
            // button.
            _portalMenuPresenter = new PortalMenuPresenter(dataService, _portalUserView, contactCardViewModel);
            _portalMenuPresenter.LoadData += _portalMenuPresenter_LoadData;
        }

        /// <summary>
        /// Relies on SetDataBinding having created the portal user presenter; before that the
        /// presenter is null and the call throws.
        /// </summary>
        public void RefreshData(int? portUserKey)
        {
            _portalUserPresenter.RefreshData(portUserKey);
        }

        public PortalUserViewModel SelectedPortal
        {
            get { return _portalUserView.SelectedPortal; }
        }
        #endregion

        #region base events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (ZenlelixEnvironment.InVisualStudio == false)
            {
                // BeginInvoke queues the restore on the UI thread to run after OnLoad returns,
                // rather than during it.
                BeginInvoke(new MethodInvoker(
                    () =>
                    {
                        // Keys become "FindPortal.Splitter1" for the grid split and
                        // "FindPortal.Splitter2" for the contact split.
                        _gridSplitContainerSettings = new CommonSplitContainerSettings(
                            _contactRelationshipsView.ParentSettingsKey + "Splitter1");
                        RestoreSplitter(_gridSplitContainerSettings, _gridSplitContainer, _gridSplitContainer_SplitterMoved);

                        _contactSplitContainerSettings = new CommonSplitContainerSettings(
                            _contactRelationshipsView.ParentSettingsKey + "Splitter2");
                        RestoreSplitter(_contactSplitContainerSettings, _contactSplitContainer, _contactSplitContainer_SplitterMoved);
                    }));
            }
        }

        private static void RestoreSplitter(ICommonSplitContainerSettings splitContainerSettings,
            SplitContainer splitContainer
            , SplitterEventHandler splitContainerOnSplitterMoved)
        {
            // With nothing saved, the designer layout stays as it is; a saved position of -1 keeps
            // the designer distance but still applies the saved docking.
            var splitterSettings = splitContainerSettings.Restore();
            if (splitterSettings != null)
            {
                if (splitterSettings.SplitPosition != -1)
                    splitContainer.SplitterDistance = splitterSettings.SplitPosition;
                splitContainer.Dock = splitterSettings.DockingPosition;
            }

            // The save handler is attached only after restoring, so the restore does not write
            // back the values it just read.
            splitContainer.SplitterMoved += splitContainerOnSplitterMoved;
        }

        private void _contactSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            _contactSplitContainerSettings.Save(_contactSplitContainer, _contactSplitContainer.Dock);
        }

        private void _gridSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            _gridSplitContainerSettings.Save(_gridSplitContainer, _gridSplitContainer.Dock);
        }

        private void _portalUserView_SelectedPortalChanged(object sender, EventArgs e)
        {
            // The null check covers selection changes that arrive before SetDataBinding has
            // created the presenter.
            if (_portalMenuPresenter != null)
                _portalMenuPresenter.PortalUserViewModel = _portalUserView.SelectedPortal;
        }

        private void _portalMenuPresenter_LoadData(object sender, EventArgs e)
        {
            // Reloads the grid using the key of the user the menu presenter currently holds.
            if (_portalUserPresenter != null)
                _portalUserPresenter.RefreshData(_portalMenuPresenter.PortalUserViewModel.PortalUserKey);
        }
        #endregion

        #region public methods
        public void SetAcceptButton(Form parentForm, UltraButton acceptButton)
        {
            _portalUserView.SetAcceptButton(parentForm, acceptButton);
        }

        public void PerformTranslation()
        {
            _findPortalHeaderLabel.Text = SetupStrings.FindPortalForm_FindPortalText;
        }
        #endregion

        /// <summary>
        /// A header on top; below it a horizontal split with the contact list and relationships
        /// side by side above, and the portal user grid below.
        /// </summary>
        private void InitializeComponent()
        {
            this._findPortalHeaderLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this._gridSplitContainer = new System.Windows.Forms.SplitContainer();
            this._contactSplitContainer = new System.Windows.Forms.SplitContainer();
            this._contactCardListView = new TelveTro.Practice.Presentation.Setup.ContactCardListView();
            this._contactRelationshipsView = new TelveTro.Practice.Presentation.Setup.ContactRelationshipsView();
            this._portalUserView = new TelveTro.Practice.Presentation.Setup.PortalUserView();
            this._gridSplitContainer.Panel1.SuspendLayout();
            this._gridSplitContainer.Panel2.SuspendLayout();
            this._gridSplitContainer.SuspendLayout();
            this._contactSplitContainer.Panel1.SuspendLayout();
            this._contactSplitContainer.Panel2.SuspendLayout();
            this._contactSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _findPortalHeaderLabel
            // 
            this._findPortalHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._findPortalHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._findPortalHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._findPortalHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this._findPortalHeaderLabel.Name = "_findPortalHeaderLabel";
            this._findPortalHeaderLabel.Size = new System.Drawing.Size(874, 26);
            this._findPortalHeaderLabel.TabIndex = 1;
            this._findPortalHeaderLabel.TabStop = false;
            // 
            // _gridSplitContainer
            // 
            this._gridSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridSplitContainer.Location = new System.Drawing.Point(0, 26);
            this._gridSplitContainer.Name = "_gridSplitContainer";
            this._gridSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _gridSplitContainer.Panel1
            // 
            this._gridSplitContainer.Panel1.Controls.Add(this._contactSplitContainer);
            // 
            // _gridSplitContainer.Panel2
            // 
            this._gridSplitContainer.Panel2.Controls.Add(this._portalUserView);
            this._gridSplitContainer.Size = new System.Drawing.Size(874, 485);
            this._gridSplitContainer.SplitterDistance = 214;
            this._gridSplitContainer.TabIndex = 0;
            // 
            // _contactSplitContainer
            // 
            this._contactSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactSplitContainer.Location = new System.Drawing.Point(0, 0);
            this._contactSplitContainer.Name = "_contactSplitContainer";
            // 
            // _contactSplitContainer.Panel1
            // 
            this._contactSplitContainer.Panel1.Controls.Add(this._contactCardListView);
            // 
            // _contactSplitContainer.Panel2
            // 
            this._contactSplitContainer.Panel2.Controls.Add(this._contactRelationshipsView);
            this._contactSplitContainer.Size = new System.Drawing.Size(874, 214);
            this._contactSplitContainer.SplitterDistance = 441;
            this._contactSplitContainer.TabIndex = 3;
            // 
            // _contactCardListView
            // 
            this._contactCardListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactCardListView.Location = new System.Drawing.Point(0, 0);
            this._contactCardListView.Name = "_contactCardListView";
            this._contactCardListView.Size = new System.Drawing.Size(441, 214);
            this._contactCardListView.TabIndex = 2;
            // 
            // _contactRelationshipsView
            // 
            this._contactRelationshipsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactRelationshipsView.Location = new System.Drawing.Point(0, 0);
            this._contactRelationshipsView.Name = "_contactRelationshipsView";
            this._contactRelationshipsView.Size = new System.Drawing.Size(429, 214);
            this._contactRelationshipsView.TabIndex = 4;
            // 
            // _portalUserView
            // 
            this._portalUserView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._portalUserView.Location = new System.Drawing.Point(361, 103);
            this._portalUserView.Name = "_portalUserView";
            this._portalUserView.Size = new System.Drawing.Size(200, 100);
            this._portalUserView.TabIndex = 1;
            this._portalUserView.SelectedPortalChanged += new System.EventHandler(this._portalUserView_SelectedPortalChanged);
            // 
            // FindPortalView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridSplitContainer);
            this.Controls.Add(this._findPortalHeaderLabel);
            this.Name = "FindPortalView";
            this.Size = new System.Drawing.Size(874, 511);
            this._gridSplitContainer.Panel1.ResumeLayout(false);
            this._gridSplitContainer.Panel2.ResumeLayout(false);
            this._gridSplitContainer.ResumeLayout(false);
            this._contactSplitContainer.Panel1.ResumeLayout(false);
            this._contactSplitContainer.Panel2.ResumeLayout(false);
            this._contactSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
