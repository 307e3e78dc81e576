using System;
using System.Data;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Dialog that edits the links of one record, held in the given data set (its Link_Group,
    /// Link and Interaction_Link tables). OK keeps the edits in the data set; Cancel leaves the
    /// dialog with DialogResult.Cancel and the caller discards nothing itself.
    /// </summary>
    public class LinksSetupForm : JalsaLiaForm
    {
        private readonly LinksControl _linksControl;
        private readonly Button _okButton;
        private readonly Button _cancelButton;

        public LinksSetupForm(DataSet dataSet, string linkedTableName, int rowKey,
                              Func<int, Expression> getClientIdExpression)
        {
            _linksControl = new LinksControl
                                {
                                    Dock = DockStyle.Fill,
                                    LinkedTableName = linkedTableName,
                                    GetClientIdExpression = getClientIdExpression
                                };
            _okButton = new Button { DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            _cancelButton = new Button { DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };
            var buttonPanel = new FlowLayoutPanel
                                  {
                                      Dock = DockStyle.Bottom,
                                      FlowDirection = FlowDirection.RightToLeft,
                                      AutoSize = true
                                  };
            buttonPanel.Controls.Add(_cancelButton);
            buttonPanel.Controls.Add(_okButton);

            Name = "LinksSetupForm";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(420, 360);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            Controls.Add(_linksControl);
            Controls.Add(buttonPanel);

            _linksControl.SetDataSource(dataSet, rowKey);
        }

        /// <summary>
        /// A read-only dialog shows the links and only closes; nothing is edited.
        /// </summary>
        public bool ReadOnly
        {
            get { return _linksControl.ReadOnly; }
            set
            {
                _linksControl.ReadOnly = value;
                _cancelButton.Visible = !value;
            }
        }

        /// <summary>The small image of a record's links (a grid cell showing that links exist).</summary>
        public static Image LinksImage
        {
            get { return Loader.LoadImage("SetupLinks"); }
        }

        /// <summary>
        /// Shows, read-only and owned by <paramref name="owner"/>, the links of the invoice (its ledger entry)
        /// <paramref name="ledgerEntryKey"/>, read from the database.
        /// </summary>
        public static void ShowLinks(IWin32Window owner, int ledgerEntryKey)
        {
            DataSet linksDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            EntityBase.BuildSchema(linksDataSet, LinksControlData.RequiredEntities);
            LinksControlData.Get(ServiceManager.CurrentDataService, linksDataSet, "Ledger_Entry", ledgerEntryKey);

            using (var form = new LinksSetupForm(linksDataSet, "Ledger_Entry", ledgerEntryKey, null))
            {
                form.ReadOnly = true;
                form.ShowDialog(owner);
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = SetupStrings.LinksSetupForm_Title;
            _okButton.Text = ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = ControlStrings.Dialog_Cancel_Button;
        }
    }
}
