/*
 * A dialog form that hosts a work item's main deck workspace. On load it runs and activates the
 * work item and sizes and titles itself from the active smart part in "_mainDialogDeck". Only
 * after that does it allow population to happen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.SetupView;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.CommonShell
{
    public class WorkItemDialog : JalsaLiaForm
    {
        private readonly WorkItem _workItem;
        private IContainer components = null;
        private CommonDeckWorkspace _mainDialogDeck;

        public WorkItemDialog([ServiceDependency]WorkItem workItem)
        {
            _workItem = workItem;
            InitializeComponent();
        }

        protected WorkItem ParentWorkItem
        {
            get
            {
                return _workItem;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Size and title are read after Run and before Activate, from whatever smart part is
            // active in the deck at that point.
            _workItem.Run();
            ClientSize = GetClientSize();
            Text = GetDialogTitle();

            _workItem.Activate();

            SetupViewWorkItemBase.AllowPopulateToHappen(_workItem, true);
        }

        protected virtual Size GetClientSize()
        {
            // The lookup key must match the deck's Name set in InitializeComponent. With no active
            // Control, the current client size is kept.
            var contextParent = _workItem.Workspaces["_mainDialogDeck"].ActiveSmartPart as Control;
            if (contextParent == null)
                return ClientSize;

            return contextParent.Size;
        }

        protected virtual string GetDialogTitle()
        {
            var contextParent = _workItem.Workspaces["_mainDialogDeck"].ActiveSmartPart as Control;
            if (contextParent == null)
                return string.Empty;

            // The title is the control's Name, not its Text; it is empty when there is no active
            // control.
            return contextParent.Name;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._mainDialogDeck = new CommonDeckWorkspace();
            this.SuspendLayout();
            // 
            // _mainDialogDeck
            // 
            this._mainDialogDeck.CurrentSmartPart = null;
            this._mainDialogDeck.Dock = DockStyle.Fill;
            this._mainDialogDeck.Location = new Point(0, 0);
            this._mainDialogDeck.Name = "_mainDialogDeck";
            this._mainDialogDeck.ResizeToChildControl = true;
            this._mainDialogDeck.Size = new Size(461, 373);
            this._mainDialogDeck.TabIndex = 5;
            this._mainDialogDeck.TabStop = false;
            this._mainDialogDeck.Text = "_mainDialogDeck";
            // 
            // WorkItemDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new Size(461, 373);
            this.Controls.Add(this._mainDialogDeck);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WorkItemDialog";
            this.Text = "WorkItemDialog";
            this.Controls.SetChildIndex(this._mainDialogDeck, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
