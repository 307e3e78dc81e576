/*
 * Holds what an on-the-fly action on a drop-down needs and runs it in two steps. PerformAction
 * asks OnTheFlyStarter to add, edit or delete against the "FilterID" key, and UpdateCurrentValue
 * then refreshes DownList from TableName. For Add, the starter's result is kept in
 * LastSelectedItem and, when it is an int, mapped to an item ID used to select the new entry. None
 * matches no case, so neither step does anything. Every input is a settable property that the
 * caller fills in before these calls.
 */
using TelveTro.Common.Controls.Grid;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Filters {
    /// <summary>
    /// Used when for an on the fly drop down list, it performs the on-the-fly operation.
    /// </summary>
    public class FilterOnTheFlyHelper {
        public OnTheFlyStarter OnTheFlyStarter {
            get;
            set;
        }

        public object ItemValue {
            get;
            set;
        }

        public object LastSelectedItem {
            get;
            set;
        }

        public Action ActionToTake {
            get;
            set;
        }

        public string TableName {
            get;
            set;
        }

        public CommonDropDownList DownList {
            get;
            set;
        }

        public bool HideNotAvailablePrompt {
            get;
            set;
        }

        public void PerformAction(System.Windows.Forms.Control c) {
            switch (ActionToTake) {
                case Action.Add:
                    // A null or non-string ItemValue is passed as an empty string for the new
                    // item's text.
                    LastSelectedItem = OnTheFlyStarter.AddOnTheFly(
                        c, "FilterID", (ItemValue as string) ?? string.Empty);
                    break;
                case Action.Edit:
                    OnTheFlyStarter.EditOnTheFly(
                        c, "FilterID", ItemValue);
                    break;
                case Action.Delete:
                    OnTheFlyStarter.DeleteOnTheFly(
                        c, "FilterID", ItemValue);
                    break;
            }
        }

        public void UpdateCurrentValue() {
            switch (ActionToTake) {
                case Action.Add:
                    int itemId = 0;
                    // When LastSelectedItem is not an int, itemId stays 0 for the update.
                    if (LastSelectedItem is int) {
                        itemId = SingleFilterControl.GetItemIDFromFilterID(DownList, (int)LastSelectedItem);
                    }
                    CommonDropDownList.UpdateCurrentValue(
                        DownList, TableName,
                        DownList.DisplayMember, (ItemValue as string) ?? string.Empty,
                        itemId);
                    break;
                // Edit and Delete only reload the list from TableName without choosing a specific
                // item.
                case Action.Edit:
                    CommonDropDownList.UpdateCurrentValue(
                        DownList, TableName);
                    break;
                case Action.Delete:
                    CommonDropDownList.UpdateCurrentValue(
                        DownList, TableName);
                    break;
            }
        }

        public enum Action {
            Add,
            Edit,
            Delete,
            None,
        }
    }
}
