using System;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Common.Controls {
    // Context menus
    public delegate void InitializeContextMenuEventHandler(object sender, InitializeContextMenuEventArgs e);

    /// <summary>
    /// Control interface for on the fly instances.
    /// </summary>
    public interface IOnTheFlyControl {
        /// <summary>
        /// Raised when the add/edit dialog is closed.
        /// </summary>
        event EventHandler Close;

        /// <summary>
        /// Raised when the data within the add/edit dialog changes.
        /// </summary>
        event EventHandler TextChanged;

        /// <summary>
        /// Performs the save operation on the current data within the add/edit dialog.
        /// </summary>
        /// <param name="showConfirmationPrompt">Shows a confirmation prompt asking the
        /// user to confirm the save operation.</param>
        /// <returns>True if the save operation completed successfully, otherwise false.</returns>
        bool Save(bool showConfirmationPrompt);

        /// <summary>
        /// When guid and row id is not provided in ControlClass instance,
        /// this function adds the new item the 
        /// </summary>
        bool AddItem(string newItem);

        /// <summary>
        /// Load the criteria for the search instance.
        /// </summary>
        bool LoadItem(string primaryKeyColumn, int primaryKey);

        /// <summary>
        /// Performs the delete operation on the current data within the list view.
        /// </summary>
        /// <param name="showConfirmationPrompt">Shows a confirmation prompt asking the
        /// user to confirm the delete operation.</param>
        /// <returns>True if the delete operation completed successfully, otherwise false.</returns>
        bool Delete(bool showConfirmationPrompt);

        /// <summary>
        /// Performs the editing operation on the current data within the add/edit dialog.
        /// </summary>
        bool Edit();

        /// <summary>
        /// Gets the current value of the selected item in the list view.
        /// </summary>
        /// <param name="columnName">Column within the list view to retrieve the value from.</param>
        /// <returns>The currently selected value for a specified column.</returns>
        object GetCurrentValueFromList(string columnName);

        /// <summary>
        /// Passes in an IAddOnTheFlyData instance.
        /// </summary>
        /// <param name="addDataProvider">A IAddOnTheFlyData instance.</param>
        /// <returns>True when setting the information for the on the fly instance was successful,
        /// otherwise false.</returns>
        bool SetData(IAddOnTheFlyData addDataProvider);
        
        /// <summary>
        /// Gets the Form of the object.
        /// </summary>
        Form FindForm();

        /// <summary>
        /// Dispose for object
        /// </summary>
        void Dispose();

        /// <summary>
        /// Move the list pane to a new position.
        /// </summary>
        /// <param name="newPosition">Position to move to.</param>
        /// <param name="bForceResize">Force the new size.</param>
        void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize);

        /// <summary>
        /// Gets or sets whether the done button within the dialog people made
        /// visible.
        /// </summary>
        bool DoneButtonVisible {
            // ISetupView declares the same DoneButtonVisible and Text members, so one class can
            // satisfy both contracts.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IOnTheFlyControl's display text.
        /// </summary>
        string Text {
            // Text, TextChanged, FindForm and Dispose match public Control members, so a
            // UserControl implementing this interface satisfies them with inherited members.
            get;
            set;
        }

        /// <summary>
        /// Gets whether the current control is considered dirty.
        /// </summary>
        bool IsDirty {
            // Read-only. The implementer tracks the dirty state, and callers only read it, for
            // example before deciding to call Save.
            get;
        }

        /// <summary>
        /// Gets whether the IOnTheFlyControl has a list.
        /// </summary>
        bool HasList {
            // Callers can test this before using list members such as Delete,
            // GetCurrentValueFromList or DockListPaneAtNewPosition.
            get;
        }
    }

    /// <summary>
    /// Provides an interface for an instance that supports retrieving error provider objects.
    /// </summary>
    public interface IProvidesErrorProvider {
        /// <summary>
        /// Gets a reference to an error provider object.
        /// </summary>
        ErrorProvider ErrorProvider { get; }
    }

    /// <summary>
    /// Used when the on the fly dialog will be shown.
    /// </summary>
    public interface IAddOnTheFlyData {
        /// <summary>
        /// Gets the information that makes up the data instance.
        /// </summary>
        /// <param name="data">Reference to the class needing the data.</param>
        /// <returns>True when the request to fill the data object instance succeeded,
        /// otherwise false.</returns>
        bool GetData(object data);
    }

    /// <summary>
    /// Provides a way to ask for the list of permissions for the form.
    /// </summary>
    public interface IUserPrivilegeProvider {
        /// <summary>
        /// Gets or sets the privileges.
        /// </summary>
        PrivilegesBase UserPrivileges {
            // The setter lets privileges be replaced after creation.
            // IUserPrivilegeConsumer.ApplyPrivileges takes the same PrivilegesBase type.
            get;
            set;
        }
    }

    /// <summary>
    /// Provides a way to set the permissions for the new form.
    /// </summary>
    public interface IUserPrivilegeConsumer {
        /// <summary>
        /// Sets the privileges for the form.
        /// </summary>
        /// <param name="privileges">Privileges.</param>
        void ApplyPrivileges(PrivilegesBase privileges);
    }
}
