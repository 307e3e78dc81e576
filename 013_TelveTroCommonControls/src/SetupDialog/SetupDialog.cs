/*
 * Hosts a setup view work item in a modal dialog and talks to that view through work-item-scoped
 * event broker publications and subscriptions. The constructor requires a SetupViewWorkItemBase
 * parent, marks it as a setup dialog and records whether it is nested under another work item.
 * OnLoad hands the work item either the on-the-fly context or the detail flag. It then publishes
 * events that set the Enter/Cancel and Done buttons by read-only state. On closing, the dialog
 * publishes a save request and stays open if the save fails. Otherwise FinishOnTheFlyEvent writes
 * the new or current value back into the drop-down or search editor that started the on-the-fly
 * edit.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Model.SetupView;
using TelveTro.Common.Controls.SmartControls.Combo;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Controls.SetupDialog
{
    public class SetupDialog : WorkItemDialog
    {
        
        /// <summary>
        /// Published on close; subscribers report success through SaveSucceeded, and a failed save
        /// keeps the dialog open.
        /// </summary>
        [EventPublication("Save request", PublicationScope.WorkItem)]
        public event EventHandler<SaveRequestEventArgs> CabSaveRequest;

        private readonly SetupViewWorkItemBase _parentWorkItem;

        private System.ComponentModel.IContainer components;

        public SetupDialog([ServiceDependency] WorkItem parentWorkItem) : base(parentWorkItem)
        {
            this.InitializeComponent();
            _parentWorkItem = parentWorkItem as SetupViewWorkItemBase;
            if (_parentWorkItem == null)
            {
                throw new ArgumentException("The passed work item must be a SetupViewWorkItemBase", "parentWorkItem");
            }
            _parentWorkItem.IsSetupDialog = true;
            // True when the work item's parent is not the root work item, i.e. the setup view sits
            // under another work item; it is passed on only when no on-the-fly context is set.
            IsDetailWorkItem = (_parentWorkItem.Parent != _parentWorkItem.RootWorkItem);

            //register closing handler that will return datasets to Big D if appropriate
            this.Closing += this.SetupDialog_Closing;
        }

        /// <summary>
        /// Each visibility setting has a set event and a get event; the get events are answered by
        /// subscribers filling the request's Data.
        /// </summary>
        [EventPublication("Set done button visible", PublicationScope.WorkItem)]
        public event EventHandler<DataEventArgs<bool>> CabEnterCancelSetDoneButtonVisible;

        [EventPublication("Get done button visible", PublicationScope.WorkItem)]
        public event EventHandler<DataRequestEventArgs<bool>> CabEnterCancelGetDoneButtonVisible;

        [EventPublication("Set enter/cancel buttons visible", PublicationScope.WorkItem)]
        public event EventHandler<DataEventArgs<bool>> CabEnterCancelSetEnterCancelButtonsVisible;

        [EventPublication("Get enter/cancel buttons visible", PublicationScope.WorkItem)]
        public event EventHandler<DataRequestEventArgs<bool>> CabEnterCancelGetEnterCancelButtonsVisible;

        [EventSubscription("Enter clicked")]
        public void OnEnterClick(object sender, EventArgs e)
        {
            // Enter counts as Done only in single-record view; otherwise this handler does
            // nothing.
            if (_parentWorkItem.IsSingleRecordView)
            {// act as we have pressed done
                this.OnSetupViewDone(sender, e);
            }
        }

        [EventSubscription("Done clicked")]
        public void OnSetupViewDone(object sender, EventArgs e)
        {
            // Close raises Closing, so a Done click still goes through the save request in
            // SetupDialog_Closing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Assigned by the caller before the dialog loads; when set, OnLoad passes it to the work
        /// item and closing updates the originating control.
        /// </summary>
        private OnTheFlyContext _onTheFlyContext;
        public OnTheFlyContext OnTheFlyContext
        {
            get
            {
                return _onTheFlyContext;
            }
            set
            {
                _onTheFlyContext = value;
            }
        }

        /// <summary>
        /// Runs after a successful (or unrequested) save and refreshes the control that started the
        /// on-the-fly edit.
        /// </summary>
        private void FinishOnTheFlyEvent()
        {
            if(_onTheFlyContext != null)
            {
                //Get New Item
                string NewItem = _onTheFlyContext.NewItem;

                //Get DropDownList
                CommonDropDownList oDropDownList = _onTheFlyContext.DropDownList;

                //Get SearchUltraTextEditor
                SearchUltraTextEditor oSearchUltraTextEdit = _onTheFlyContext.SearchUltraTextEditor;

                //If Operation was an Add, the new value should be selected
                if (_onTheFlyContext.OnTheFlyOperation == Constants.OnTheFlyOperations.Add
                    || (_onTheFlyContext.OnTheFlyOperation == Constants.OnTheFlyOperations.Store
                        && _onTheFlyContext.ExtraData.ContainsKey("Operation")
                        && Constants.OnTheFlyOperations.Add.Equals(_onTheFlyContext.ExtraData["Operation"])))
                {
                    // Column that identifies list items: the drop-down's ValueMember, else the
                    // search editor parent's ChildKeyMember; when neither yields a name, nothing
                    // is updated.
                    string ValueMember = null;
                    if (oDropDownList != null)
                        ValueMember = oDropDownList.ValueMember;
                    else if ((oSearchUltraTextEdit != null) && (oSearchUltraTextEdit.SearchTextParent != null))
                        ValueMember = oSearchUltraTextEdit.SearchTextParent.ChildKeyMember;

                    if (string.IsNullOrEmpty(ValueMember))
                        return;

                    // The setup view's current value in that column becomes the new selection,
                    // e.g. the key of the item just added.
                    object currentValue = _parentWorkItem.SetupView.GetCurrentValueFromList(ValueMember);

                    if (oDropDownList != null)
                    {
                        // The drop-down's Tag is read with ToString, so its Tag must be set.
                        DropDownListManagerBase.Instance.UpdateCurrentValue(oDropDownList, oDropDownList.Tag.ToString(), _onTheFlyContext.IdColumnName, NewItem,
                                                                            currentValue);
                    }
                    else
                    {
                        //Update Search Text
                        oSearchUltraTextEdit.UpdateAfterOnTheFlyEvent(NewItem, currentValue);
                    }
                }
                else//Otherwise use same value
                {
                    // For any other operation the control is refreshed and keeps its existing
                    // selection: the drop-down by its Tag, the search editor by its parent's Key.
                    if (oDropDownList != null)
                    {
                        DropDownListManagerBase.Instance.UpdateCurrentValue(oDropDownList, oDropDownList.Tag.ToString());
                    }
                    else if ((oSearchUltraTextEdit != null) && (oSearchUltraTextEdit.SearchTextParent != null))
                    {
                        //Update Search Text
                        oSearchUltraTextEdit.UpdateAfterOnTheFlyEvent(NewItem, oSearchUltraTextEdit.SearchTextParent.Key);
                    }
                }
            }
        }


        public bool IsDetailWorkItem { get; set; }

        /// <summary>
        /// With no subscriber the getter returns false and the setter does nothing; with several
        /// subscribers they share one args object, so the last one to set Data wins.
        /// </summary>
        public Boolean DoneButtonVisible
        {
            get
            {
                if (this.CabEnterCancelGetDoneButtonVisible != null)
                {
                    DataRequestEventArgs<Boolean> args = new DataRequestEventArgs<Boolean>();
                    this.CabEnterCancelGetDoneButtonVisible(this, args);
                    return args.Data;
                }
                return false;
            }
            set
            {
                if (this.CabEnterCancelSetDoneButtonVisible != null)
                {
                    this.CabEnterCancelSetDoneButtonVisible(this, new DataEventArgs<Boolean>(value));
                }
            }
        }

        /// <summary>
        /// Same pattern as DoneButtonVisible, for the Enter and Cancel buttons.
        /// </summary>
        public Boolean EnterCancelButtonsVisible
        {
            get
            {
                if (this.CabEnterCancelGetEnterCancelButtonsVisible != null)
                {
                    DataRequestEventArgs<Boolean> args = new DataRequestEventArgs<Boolean>();
                    this.CabEnterCancelGetEnterCancelButtonsVisible(this, args);
                    return args.Data;
                }
                return false;
            }
            set
            {
                if (this.CabEnterCancelSetEnterCancelButtonsVisible != null)
                {
                    this.CabEnterCancelSetEnterCancelButtonsVisible(this, new DataEventArgs<Boolean>(value));
                }
            }
        }

        protected override System.Drawing.Size GetClientSize()
        {
            // Size comes from the setup view, based on the work item's largest detail item size.
            return _parentWorkItem.SetupView.CalculateDesiredSizeBasedOnDetailItem(_parentWorkItem.LargestDetailItemSize);
        }

        protected override string GetDialogTitle()
        {
            // Without an explicit detail title, the title is built from the work item's plural
            // term.
            if (String.IsNullOrEmpty(_parentWorkItem.DetailDialogTitle))
            {
                return _parentWorkItem.BuildViewTitle(_parentWorkItem.PluralTerm, false);
            }

            return _parentWorkItem.DetailDialogTitle;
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
            this.SuspendLayout();
            // 
            // SetupDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 373);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupDialog";
            this.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.Text = "SetupDialog";
            this.ResumeLayout(false);

        }

        protected override void OnLoad(EventArgs e)
        {
            // These work item settings are made before base.OnLoad runs.
            if (_onTheFlyContext != null)
            {
                _parentWorkItem.OnTheFlyContext = _onTheFlyContext;
            }
            else
            {
                _parentWorkItem.IsDetailWorkItem = IsDetailWorkItem;
            }
            _parentWorkItem.WorkSpaceNameForSetupView = "_mainDialogDeck";
            this.BackColor = Infragistics.Win.Office2003Colors.MainMenuBarGradientLight;
            base.OnLoad(e);
            // A read-only setup view hides Enter/Cancel and shows Done, so the dialog can still be
            // closed with Done.
            this.EnterCancelButtonsVisible = !_parentWorkItem.IsReadOnly;

            if (_parentWorkItem.IsReadOnly)
            {
                this.DoneButtonVisible = true;
            }

        }

        private void SetupDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A close already cancelled by another handler skips the save and the on-the-fly
            // update.
            if(e.Cancel)
            {
                return;
            }

            //ask the NC to return the dataset back to Big D
            if (CabSaveRequest != null)
            {
                // With no subscriber no save is requested and the on-the-fly update still runs.
                SaveRequestEventArgs args = new SaveRequestEventArgs { ShowConfirmationPrompt = true};
                CabSaveRequest(this, args);

                if (!args.SaveSucceeded)
                {
                    // Cancelling keeps the dialog open and skips FinishOnTheFlyEvent, so the
                    // originating control is not updated.
                    e.Cancel = true;
                    return;
                }
            }

            this.FinishOnTheFlyEvent();
        }
    }

}
