/*
 * Shows an editable note panel for the dashboard's current client, optionally scoped to a
 * datasharing path group. RefreshData shows the group picker only when more than one model exists,
 * checks the memo-view privilege, and then rebuilds the note editor for the resolved path group.
 * Picking a row in the group grid rebuilds the editor for that group and remembers its key. That
 * key round-trips through State as an invariant-culture integer string, so a restored layout
 * reselects the same group on the next refresh. Note data is pushed back through
 * UpdateClientNoteData when the editor loads and again when focus leaves the portlet.
 */
namespace TelveTro.Practice.Infolets
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.Data;
    using System.Resources;

    using JetBrains.Annotations;

    using TelveTro.Common.Datasharing;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Dashboard;
    using TelveTro.Practice.Presentation.Setup;
    using TelveTro.Practice.Datasharing;
    using TelveTro.PracticeSchema;
    using TelveTro.Practice.Resources;

    [Portlet]
	public class ClientNotesPortlet : ClientPortletBase
	{
        public ClientNotesPortlet()
        {
            InitializeComponent();
        }

        new public static string PortletName { get { return Strings.ClientNotesPortlet_PortletName; } }

        public override void RefreshData()
        {
            base.RefreshData();
            // Materialized once so the count check and the Models assignment use the same list
            // instead of enumerating the source twice.
            var models = PracticeDatasharingService.GetModels(ServiceManager.CurrentDataService).ToList();

            // only display if we have a selection to make.
            if (models.Count > 1)
            {
                _datasharingPathGroupPanel.Visible = true;
                _datasharingPathGroupControl.Models = models;
                // Reapplies the remembered key, which comes from an earlier load, a row selection
                // or a restored State, so the picker keeps its selection after Models is replaced.
                if (_datasharingPathGroupKey.HasValue)
                {
                    _datasharingPathGroupControl.SelectedPathGroupKey = _datasharingPathGroupKey.Value;
                }
            }
            else
            {
                _datasharingPathGroupPanel.Visible = false;
            }

            // With no dashboard, no client mapping or no view privilege, the editor is torn down
            // and the edit panel hidden; the picker visibility chosen above is left as set.
            if (ClientDashboard == null || ClientDashboard.ClientKeyByClientOffice == null || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Memo_View))
            {
                RemoveClientNoteControl();
                _flowLayoutPanel.Visible = false;
                return;
            }

            CreateClientNoteControl(_datasharingPathGroupControl.ResolvePathGroup());
        }

        private void CreateClientNoteControl([NotNull] IPathGroup pathGroup)
        {
            // Every rebuild starts by removing the previous editor, so at most one note control
            // sits in Controls at a time.
            RemoveClientNoteControl();

            _noteControl = ClientNoteControlUtilities.CreateClientNoteControl();

            _noteControl.Dock = DockStyle.Fill;

            var authToken = ServiceManager.CurrentAuthorization;

            var allowUserToEdit = authToken.Privileges.HasRole(Privileges.CSP_Data_Client_Memo_Edit);

            // The button panel is shown only with edit rights; the same flag, inverted, is passed
            // to LoadClient as read-only.
            _flowLayoutPanel.Visible = allowUserToEdit;

            this.Controls.Add(_noteControl);
            // WinForms docks from the highest child index down, so putting the fill-docked editor
            // at index 0 lays it out last, filling whatever the top picker panel and bottom button
            // panel leave.
            this.Controls.SetChildIndex(_noteControl, 0);

            {
                // Restricted to the one client key and narrowed to the five columns read by name
                // below.
                var expression = Entities.Client
                    .Restrict(Fields.ClientKey == ClientKey)
                    .DropAllBut(
                        Fields.ClientId,
                        Fields.FederalTin,
                        Fields.Description,
                        Fields.Comments,
                        Fields.ClientNoteData);

                DataTable results = ServiceManager.CurrentDataService.QueryTable(expression);
                if (results.Rows.Count == 0)
                {
                    // With no client row the editor stays added but empty, and the remembered
                    // group key is not updated.
                    return;
                }

                var row = results.Rows[0];

                // The as-casts yield null for DBNull values instead of throwing.
                var id = row["client_id"] as string;
                var description = row["description"] as string;
                var tin = row["federal_tin"] as string;
                var comments = row["comments"] as string;
                var noteData = row["client_note_data"] as string;

                ClientNoteControlUtilities.LoadClient(_noteControl, !allowUserToEdit, ServiceManager.CurrentDataService, pathGroup, id, description, tin, comments, noteData);

                var datasharingGroupModel = pathGroup as DatasharingGroupModel;
                // Only a DatasharingGroupModel carries a key; any other IPathGroup leaves the
                // remembered key unchanged.
                if (datasharingGroupModel != null)
                {
                    _datasharingPathGroupKey = datasharingGroupModel.PathGroupKey;
                }

                ClientNoteControlUtilities.UpdateClientNoteData(_noteControl, ClientKey);
            }
        }

        private void RemoveClientNoteControl()
        {
            // The Contains check makes this a no-op before the first editor is created.
            if (this.Controls.Contains(_noteControl))
            {
                this.Controls.Remove(_noteControl);
                _noteControl.Dispose();
            };
        }

        public new static bool IsAvailable { get { return true; } }

        public static Hashtable ContextPrivileges
        {
            get
            {
                // A new table is built on each read, mapping the "Client" context to the
                // client-dashboard note privilege.
                var htbl = new Hashtable();
                htbl.Add("Client", Privileges.CSP_View_ClientDash_ClientNote);
                return htbl;
            }
        }

        private ClientNoteManagement.Forms.ClientNoteControl _noteControl;
        private int? _datasharingPathGroupKey;
        private System.ComponentModel.IContainer components;
        private DatasharingPathGroupControl _datasharingPathGroupControl;
        private Panel _datasharingPathGroupPanel;
        private FlowLayoutPanel _flowLayoutPanel;

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            int targetKey = this.ClientKey;

            // -1 stands for no client selected, so no link is attempted.
            if (targetKey != -1)
            {
                if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Memo_View))
                {
                    var screen = TelveTro.Common.Controls.IUI.ScreenContainerPanel.GetMyScreenContainer(this);
                    // Opens the client setup screen on this client with tab index 6 selected.
                    screen.DoLink(typeof(ClientSetupScreen), new SetupLinkInfo { InitialItemKey = targetKey, TabSelectedIndex = 6 });
                }
            }
        }

        private void _datasharingPathGroupControl_RowSelected(object sender, Infragistics.Win.UltraWinGrid.RowSelectedEventArgs e)
        {
            // Returns early when the selection was cleared and no row is supplied.
            if (e.Row == null)
            {
                return;
            }

            var pathGroup = e.Row.ListObject as DatasharingGroupModel;
            if (pathGroup != null)
            {
                _datasharingPathGroupKey = pathGroup.PathGroupKey;
                CreateClientNoteControl(pathGroup);
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // Re-running RefreshData rebuilds the editor so it picks up the new language.
            RefreshData();
        }

        public override string State
        {
            get
            {
                if (_datasharingPathGroupKey == null)
                {
                    // With no remembered group the state is an empty string; parsing that in the
                    // setter clears the key again.
                    return string.Empty;
                }
                return ((int)_datasharingPathGroupKey).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                int tmp;
                // Any text that is not an invariant integer clears the key; for example "12"
                // restores 12, while "abc" leaves null.
                _datasharingPathGroupKey = (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out tmp)) ? (int?)tmp : null;
            }
        }

        private void ClientNotesPortlet_Leave(object sender, EventArgs e)
        {
            if (_noteControl == null)
            {
                return;
            }

            // Pushes the editor's note data for the current client whenever focus leaves the
            // portlet.
            ClientNoteControlUtilities.UpdateClientNoteData(_noteControl, ClientKey);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._datasharingPathGroupControl = new DatasharingPathGroupControl();
            this._datasharingPathGroupPanel = new Panel();
            this._flowLayoutPanel = new FlowLayoutPanel();
            this._datasharingPathGroupPanel.SuspendLayout();
            this._flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _datasharingPathGroupControl
            // 
            this._datasharingPathGroupControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._datasharingPathGroupControl.AutoSize = true;
            this._datasharingPathGroupControl.Location = new Point(3, 3);
            this._datasharingPathGroupControl.Name = "_datasharingPathGroupControl";
            this._datasharingPathGroupControl.Size = new Size(365, 31);
            this._datasharingPathGroupControl.TabIndex = 1;
            this._datasharingPathGroupControl.RowSelected += new Infragistics.Win.UltraWinGrid.RowSelectedEventHandler(this._datasharingPathGroupControl_RowSelected);
            // 
            // _datasharingPathGroupPanel
            // 
            this._datasharingPathGroupPanel.Controls.Add(this._datasharingPathGroupControl);
            this._datasharingPathGroupPanel.Dock = DockStyle.Top;
            this._datasharingPathGroupPanel.Location = new Point(0, 0);
            this._datasharingPathGroupPanel.Name = "_datasharingPathGroupPanel";
            this._datasharingPathGroupPanel.Size = new Size(371, 38);
            this._datasharingPathGroupPanel.TabIndex = 2;
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.AutoSize = true;
            this._flowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanel.Dock = DockStyle.Bottom;
            this._flowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this._flowLayoutPanel.Location = new Point(0, 321);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Size = new Size(371, 29);
            this._flowLayoutPanel.TabIndex = 3;
            this._flowLayoutPanel.Visible = false;
            this._flowLayoutPanel.WrapContents = false;
            // 
            // ClientNotesPortlet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._flowLayoutPanel);
            this.Controls.Add(this._datasharingPathGroupPanel);
            this.Name = "ClientNotesPortlet";
            this.Size = new Size(371, 350);
            this.Leave += new EventHandler(this.ClientNotesPortlet_Leave);
            this.Controls.SetChildIndex(this._datasharingPathGroupPanel, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanel, 0);
            this._datasharingPathGroupPanel.ResumeLayout(false);
            this._datasharingPathGroupPanel.PerformLayout();
            this._flowLayoutPanel.ResumeLayout(false);
            this._flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
