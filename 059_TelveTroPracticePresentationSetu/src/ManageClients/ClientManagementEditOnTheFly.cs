using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    /// <summary>
    /// Opens an interaction from a list: for editing when the user may edit interactions and the
    /// client management licence has not expired, otherwise read-only.
    /// </summary>
    public static class ClientManagementEditOnTheFly
    {
        /// <summary>
        /// An e-mail is opened in Outlook; the other types open their own interaction screen.
        /// </summary>
        public static void ShowInteraction(IWin32Window owner, InteractionType interactionType, object interactionKey)
        {
            if (interactionType == InteractionType.Email)
            {
                if (interactionKey is int)
                {
                    InteractionSetupScreen.EditEmail(owner, (int)interactionKey);
                }

                return;
            }

            if (ClientManagementPermissions.HasInteractionEditPermission() &&
                !ServiceManager.CurrentDataService.License.IsClientManagementExpired)
            {
                var starter = new OnTheFlyStarter(false, InteractionSetupScreen.GetInteractionScreenType(interactionType));
                starter.EditOnTheFly(owner, InteractionEntity.InteractionKey.ColumnName, interactionKey);
            }
            else
            {
                InteractionSetupScreen.ViewOnTheFly(owner, interactionType, InteractionEntity.InteractionKey.ColumnName, interactionKey);
            }
        }

        /// <summary>
        /// Shows the interaction of a grid row that carries the interaction type and key columns.
        /// Rows that are not data rows are ignored.
        /// </summary>
        public static void ShowInteractionWithPermission(IWin32Window owner, UltraGridRow row)
        {
            if (row == null || !row.IsDataRow)
            {
                return;
            }

            ShowInteraction(owner,
                (InteractionType)row.Cells[InteractionEntity.InteractionTypeKey.ColumnName].Value,
                row.Cells[InteractionEntity.InteractionKey.ColumnName].Value);
        }

        /// <summary>
        /// Shows the interaction of the grid's active row; nothing happens without one.
        /// </summary>
        public static void ShowInteractionActiveRow(IWin32Window owner, UltraGridBase grid)
        {
            ShowInteractionWithPermission(owner, grid.ActiveRow);
        }

        /// <summary>
        /// Opens a contact for editing. The contact screen itself shows an error and closes when
        /// the user may not view the contact.
        /// </summary>
        public static void ShowContact(IWin32Window owner, object contactKey)
        {
            var starter = new OnTheFlyStarter(typeof(ContactOnTheFlyScreen));
            starter.EditOnTheFly(owner, "contact_KEY", contactKey);
        }
    }
}
