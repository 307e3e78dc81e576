/*
 * Defines a grid view for staff benefit entries. The presenter supplies a ModelList of
 * StaffBenefitEntryModel and controls whether adding is allowed, whether row selectors are hidden,
 * and an optional entry-type filter. It then reacts to grid events for layout, row initialization,
 * adds, updates, cancelled edits and deletions.
 */
using System;
using System.ComponentModel;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff
{
    public interface IBenefitEntryView
    {
        event EventHandler<EventArgs> LoadView;
        event EventHandler<EventArgs> BenefitSelectionTypeChanged;

        /// <summary>
        /// AddingNewEventArgs lets a handler supply the new row object through its NewObject
        /// property.
        /// </summary>
        event EventHandler<AddingNewEventArgs> AddingNewEntry;

        event EventHandler<ModelEventArgs> CancelEntryUpdate;

        /// <summary>
        /// Handlers can stop the deletion through the Cancel property of the Infragistics event
        /// arguments.
        /// </summary>
        event EventHandler<BeforeRowsDeletedEventArgs> RowsDeleting;

        event EventHandler<ModelEventArgs> RowUpdated;

        event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout;

        event EventHandler<InitializeRowEventArgs> InitializeRow;
        ModelList<StaffBenefitEntryModel> BenefitEntryDataSource { get; set; }
        bool AllowAddNew { get; set; }
        BenefitSelectionType BenefitSelectionType { get; set; }
        string DialogText { get; set; }

        void RefreshGrid();
        BenefitEntryType? BenefitEntryTypeFilter { get; set; }
        bool RowSelectorsHidden { get; set; }
    }
}
