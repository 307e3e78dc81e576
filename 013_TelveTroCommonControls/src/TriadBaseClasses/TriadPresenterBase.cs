/*
 * Opens a setup work item in a SetupDialog and wraps the call in edit state change events. Before
 * showing, it publishes a change that disables fields and ends the current edit. It then shows the
 * dialog through MainMenuController. The finally block publishes a change that re-enables fields,
 * even if showing the dialog throws.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupDialog;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace TelveTro.Common.Controls.TriadBaseClasses
{
    public class TriadPresenterBase
    {
        [EventPublication("End current edit", PublicationScope.WorkItem)]
        public event EventHandler CabItemDetailEndCurrentEdit;

        [EventPublication("Edit state change", PublicationScope.WorkItem)]
        public event EventHandler<EditStateChangeEventArgs> CabEditStateChange;
        
        /// <summary>
        /// Same as the three-argument overload with a fixed-size dialog.
        /// </summary>
        public DialogResult ShowDialog<TWorkItem>(WorkItem workItem, Control view) where TWorkItem : SetupViewWorkItemBase, new()
        {
            return this.ShowDialog<TWorkItem>(workItem, view, false);
        }

        public DialogResult ShowDialog<TWorkItem>(WorkItem workItem, Control view, Boolean resizable) where TWorkItem : SetupViewWorkItemBase, new()
        {
            try
            {
                //cause the save to occur
                var temp = CabEditStateChange;
                if (temp != null)
                {
                    // Asks subscribers to save before the dialog opens. A null work item, or a
                    // missing or non-Boolean perpetual edit mode entry, counts as false.
                    temp(this, new EditStateChangeEventArgs((workItem?.State["topic://SearchResultsControl/perpetualeditmode"] as Boolean?).GetValueOrDefault(), EditStateChangeOptions.DisableFields, false));
                }

                this.EndCurrentEdit();

                // The third argument is true when no work item was given.
                return MainMenuController.ShowDialog<TWorkItem, SetupDialog.SetupDialog>(workItem, view, workItem == null, resizable);
            }
            finally
            {
                //the edit save should have gone through, toggle it back.
                var temp = CabEditStateChange;
                if (temp != null)
                {
                    // Uses the same perpetual edit mode lookup as before the dialog, with fields
                    // enabled.
                    temp(this, new EditStateChangeEventArgs((workItem?.State["topic://SearchResultsControl/perpetualeditmode"] as Boolean?).GetValueOrDefault(), EditStateChangeOptions.EnableFields, false));
                }
            }
        }

        /// <summary>
        /// Publishes "End current edit"; with no subscriber nothing happens.
        /// </summary>
        private void EndCurrentEdit()
        {
            var temp = this.CabItemDetailEndCurrentEdit;

            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }
    }
}
