/*
 * Wraps a detail panel and a bottom strip of Enter, Cancel and Done buttons, re-raising the
 * control's load and each button click as its own events. Save requests go through SaveRecord,
 * which lets subscribers veto the save through a cancel flag. The Done button starts hidden, and
 * the button strip shows only once ShowEnterCancelPane is set to true.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.AppCommon.SimpleView
{
    public partial class SimpleView : BaseView, ISimpleView
    {
        private bool _showEnterCancelPane;

        public SimpleView()
        {
            InitializeComponent();

            // The backing field is still false at this point, so the button strip starts hidden.
            _commitmentPanel.Visible = ShowEnterCancelPane;
            AcceptButton = _simpleEnter;
            CancelButton = _simpleCancel;
        }

        public event EventHandler OnEnter;
        public event EventHandler OnCancel;
        public event EventHandler OnDone;
        public event EventHandler OnLoad;
        public event EventHandler<CancelEventArgs> OnSaveRecord;

        public TelveTro.Common.Controls.SmartControls.UserControl.SmartUserControl SmartPart 
        { 
            get { return this; } 
        }

        public bool ShowEnterCancelPane
        {
            get { return this._showEnterCancelPane; }
            set
            {
                _showEnterCancelPane = value;
                // Visibility is pushed straight to the panel, so the field and the strip stay in
                // step.
                _commitmentPanel.Visible = value;
            }
        }

        public virtual void UpdateViewState(bool bEnable)
        {
            _simpleEnter.Enabled = bEnable;
            _simpleCancel.Enabled = bEnable;
            _simpleDone.Enabled = bEnable;
        }

        protected void SimpleView_Load(object sender, EventArgs e)
        {
            if (OnLoad != null)
                OnLoad(sender, e);
        }

        private void _simpleEnter_Click(object sender, EventArgs e)
        {
            if (OnEnter != null)
                OnEnter(sender, e);
        }

        private void _simpleCancel_Click(object sender, EventArgs e)
        {
            if (OnCancel != null)
                OnCancel(sender, e);
        }

        private void _simpleDone_Click(object sender, EventArgs e)
        {
            if (OnDone != null)
                OnDone(sender, e);
        }

        #region ISaveableView Members

        public bool SaveRecord()
        {
            // With no subscriber, the save counts as succeeded.
            if (OnSaveRecord == null)
            {
                return true;
            }

            CancelEventArgs cEventArgs = new CancelEventArgs(false);            
            OnSaveRecord(this, cEventArgs);

            // A handler that sets Cancel to true makes the save report false, unless a later
            // handler clears it again.
            return !cEventArgs.Cancel;
        }

        #endregion
    }
}
