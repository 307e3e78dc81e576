/*
 * Brings the portal's client-to-portal-user mappings in line with each practice client's billing
 * contact. The interactive entry points build a restriction over client keys and run the sync
 * under a modal busy indicator. If errors come back, a task dialog offers retry, a view of the
 * errors, or cancel, and the loop repeats while retry is chosen. The async entry point queues the
 * same work on a background queue that all async calls share. The core sync queries clients with
 * their billing contact's portal user and compares the portal's mappings to that one user,
 * removing extras and adding the missing one. Problems are collected into an ErrorData table, and
 * null means nothing failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration.Portal
{
  public static class OnlineBillPayOperation
  {
    /// <summary>
    /// Created on the first async call and reused by every later async call.
    /// </summary>
    private static BackgroundTaskQueue _taskQueue;

    #region UpdateClientAndPortalMapping
    public static ErrorData UpdateClientAndPortalMapping(IDataService dataService, Form parentForm, IEnumerable<DataRow> invoiceRows)
    {
      // The restriction is an In over the client_KEY value of each invoice row, so only those
      // clients are synchronized.
      var clientsToCheckMappingRestriction = Fields.ClientKey.In(invoiceRows.Select(invoiceRow => new Expression(invoiceRow.Field<int>("client_KEY"))));
      return UpdateClientAndPortalMapping(dataService, parentForm, clientsToCheckMappingRestriction);
    }

    private static ErrorData UpdateClientAndPortalMapping(IDataService dataService, Form parentForm, Expression clientsToCheckMappingRestriction)
    {
      // Without the practice portal license no mapping is attempted, and returning null is the
      // same result as a clean sync.
      if (!dataService.License.IsPracticePortal)
        return null;

      ErrorData errorData = null;

      // See if there are any mappings to create.
      using (var portalPermissionUpdater = new PermissionPortalOperation {DataService = dataService})
      {
        // Each pass reruns the whole sync with the same updater; the loop ends when a pass returns
        // no errors or the prompt returns Cancel.
        do
        {
          ThreadTools.CallWithModalBusyIndicator(
            (reportProgress) =>
            {
              // Only in-progress events that carry a percentage reach the busy indicator; an event
              // with Success set marks completion and is skipped.
              portalPermissionUpdater.StatusChanged += (sender, e) =>
              {
                if (e.Success.HasValue)
                  return; //The operation is complete.
                if (e.PercentComplete.HasValue)
                  reportProgress(e.PercentComplete.Value, e.Message);
              };
              // forceRemoveMap is false here, so a client's billing contact portal user stays
              // mapped.
              errorData = UpdateClientAndPortalMapping(dataService, portalPermissionUpdater, clientsToCheckMappingRestriction, false);
            }, portalPermissionUpdater.CancelAsync, parentForm);
        } while (errorData != null && UpdateErrorPrompt(parentForm, errorData) == DialogResult.Retry);
      }

      return errorData;
    }

    public static void UpdateClientAndPortalMappingAsync(IDataService dataService, Expression clientsToCheckMappingRestriction, bool forceRemoveMap)
    {
      _taskQueue ??= new BackgroundTaskQueue();
      _taskQueue.EnqueueSkippableFunction(() => UpdateClientAndPortalMapping(dataService, clientsToCheckMappingRestriction, forceRemoveMap), errorData =>
      {
      });
    }

    /// <summary>
    /// Non-interactive variant that owns its own updater and disposes it once the sync returns.
    /// </summary>
    public static ErrorData UpdateClientAndPortalMapping(IDataService dataService, Expression clientsToCheckMappingRestriction, bool forceRemoveMap)
    {
      using (var portalPermissionUpdater = new PermissionPortalOperation {DataService = dataService})
        return UpdateClientAndPortalMapping(dataService, portalPermissionUpdater, clientsToCheckMappingRestriction, forceRemoveMap);
    }

    /// <summary>
    /// The six error columns match the argument order of every AddError call below: client ID,
    /// description, billing contact, login, action and exception message.
    /// </summary>
    private static ErrorData UpdateClientAndPortalMapping(IDataService dataService, PermissionPortalOperation portalPermissionUpdater, Expression clientsToCheckMappingRestriction, bool forceRemoveMap)
    {
      var clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
      var culture = Formatter.CurrentUICulture;
      var errorData = new ErrorData(clientTerm.Plural, new[]
        {
          new ErrorDataColumn(StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_ID, DesktopEntityExtensions.GetCaption(culture, "Client"))),
          new ErrorDataColumn(DesktopEntityExtensions.GetCaption(culture, "Client", "description")),
          new ErrorDataColumn(DesktopEntityExtensions.GetCaption(culture, "Client", "billing__contact_KEY")), 
          new ErrorDataColumn(DesktopEntityExtensions.GetCaption(culture, "Portal_User", PortalUserEntity.Login)), 
          new ErrorDataColumn(IntegrationStrings.OnlineBillPayOperation_Action), 
          new ErrorDataColumn(IntegrationStrings.OnlineBillPayOperation_Exception)
        });

      // A null restriction returns null before any query runs, which callers cannot tell apart
      // from success.
      if (clientsToCheckMappingRestriction is null)
        return null;

      // Contact's key is renamed to BillingContactKey so the first join matches each client to its
      // billing contact, bringing in file_as and the portal user key; the second join adds that
      // portal user's login and end date.
      var clientsToCheckMapping = Entities.Client.
        Restrict(clientsToCheckMappingRestriction).
        DropAllBut(Fields.ClientKey,
          Fields.ClientGuid,
          Fields.ClientId,
          Fields.Description,
          Fields.BillingContactKey).
        Join(
          Entities.Contact.
            Rename(new[] {Fields.ContactKey, Fields.BillingContactKey}).
            DropAllBut(Fields.BillingContactKey, Fields.FileAs, Fields.PortalUserKey),
          Fields.BillingContactKey).
        Join(
          Entities.PortalUser.
            DropAllBut(Fields.PortalUserKey, Fields.Login, Fields.EndDate),
          Fields.PortalUserKey).
        DropAllBut(Fields.ClientKey,
          Fields.ClientGuid,
          Fields.ClientId,
          Fields.Description,
          Fields.PortalUserKey,
          Fields.FileAs,
          Fields.Login,
          Fields.EndDate);

      // NOTE: It's imperative that we order by portal user key descending.  This will
      //  ensure that any existing portal user associated with the client will be
      //  processed before we attempt to process any unmapped portal logins.
      var clientsToCheckDataTable = dataService.QueryTable
        ("Client", clientsToCheckMapping, new OrderingListElement[]
          {
            Fields.ClientKey,
            Expression.Descending(Fields.PortalUserKey)
          });

      // Each row is one client together with its billing contact's portal user, if there is one.
      foreach (var clientRow in clientsToCheckDataTable.Rows.OfType<DataRow>())
      {
        var practiceClientId = clientRow.Field<string>("client_id");
        var practiceGalsaVelscription = clientRow.Field<string>("description");
        var billingContact = clientRow.Field<string>("file_as");
        var login = clientRow.Field<string>(PortalUserEntity.Login);
        // A set end date marks the portal user as deleted, so an error is recorded and the client
        // is skipped without any portal call.
        if (!clientRow.IsNull(PortalUserEntity.EndDate))
        {
          errorData.AddError(practiceClientId, practiceGalsaVelscription, billingContact, login, IntegrationStrings.OnlineBillPayOperation_ValidatePortal, IntegrationStrings.OnlineBillPayOperation_PortalHasBeenDeleted);
          continue;
        }
        // The portal's client id comes back in Tag; anything that is not an int is treated as a
        // failed call.
        var result = portalPermissionUpdater.CreateOrUpdateClient(practiceClientId, practiceGalsaVelscription, clientRow.Field<Guid>("client_guid"));
        var clientPortalId = result.Tag as int?;
        if (clientPortalId == null)
        {
          // CheckResults returns true only on success or a Conflict response, so a conflict is
          // logged and the next client is tried, while any other failure stops the loop and keeps
          // the errors gathered so far.
          if (CheckResults(errorData, practiceClientId, practiceGalsaVelscription, billingContact, login, StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_UpdateGalsaVelscription, clientTerm.Singular), result))
            continue;
          else
            break;
        }

        var practicePortalUserKey = clientRow.Field<int?>("portal_user_KEY");
        // The desired set is the billing contact's portal user, or empty when forceRemoveMap is
        // set or the contact has no portal user; an empty set removes every mapping the portal
        // holds for the client.
        var practicePortalUserKeys = !forceRemoveMap && practicePortalUserKey != null
          ? new[] {practicePortalUserKey.Value}
          : new int[0];
        var clientPortalIdInt = clientPortalId.Value;
        result = portalPermissionUpdater.GetUsersForClient(clientPortalIdInt);
        var portalUserIds = result.Tag as IEnumerable<int>;
        if (portalUserIds == null)
        {
          if (CheckResults(errorData, practiceClientId, practiceGalsaVelscription, billingContact, login, StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_GetClientMappings, clientTerm.Singular), result))
            continue;
          else
            break;
        }
        // Example: portal mappings {5, 7} with desired {7} removes 5 and adds nothing; portal {}
        // with desired {9} adds 9 only.
        var portalUserIdsToRemove = portalUserIds.Except(practicePortalUserKeys);
        var portalUserIdsToAdd = practicePortalUserKeys.Except(portalUserIds);

        // Removals run before additions; a non-conflict failure returns at once with the rows
        // recorded so far, leaving later clients unprocessed.
        foreach (var portalUserId in portalUserIdsToRemove)
        {
          result = portalPermissionUpdater.RemovePortalToClientMapping(portalUserId, clientPortalIdInt);
          if (!CheckResults(errorData, practiceClientId, practiceGalsaVelscription, billingContact, login, StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_RemoveClientMapping, clientTerm.Singular), result))
            return errorData;
        }

        foreach (var portalUserId in portalUserIdsToAdd)
        {
          result = portalPermissionUpdater.AddPortalToClientMapping(portalUserId, clientPortalIdInt);
          if (!CheckResults(errorData, practiceClientId, practiceGalsaVelscription, billingContact, login, StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_AddClientMapping, clientTerm.Singular), result))
            return errorData;
        }
      }

      // An empty error table turns into null, so callers treat null as success.
      if (errorData.ErrorTable.Rows.Count <= 0) //If nothing went wrong we'll just return nothing.
        errorData = null;
      return errorData;
    }

    /// <summary>
    /// Any result whose Success is not true, whether false or null, adds an error row; the method
    /// returns false only when the response code is not Conflict, so a 409 is recorded but does not
    /// stop the sync.
    /// </summary>
    private static bool CheckResults(ErrorData errorData, string practiceClientId, string practiceGalsaVelscription, string billingContact, string login, string operation, PortalOperationStatusChangedEventArgs resultArg)
    {
      if (resultArg.Success != true)
      {
        errorData.AddError(practiceClientId, practiceGalsaVelscription, billingContact, login, operation, PortalOperationBase.GetMessage(resultArg));
        if (resultArg.ResponseCode != HttpStatusCode.Conflict)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Returns Cancel only for the cancel button; any other result key, including one that matches
    /// no button, falls through to Retry.
    /// </summary>
    private static DialogResult UpdateErrorPrompt(Form parentForm, ErrorData errorData)
    {
      // Show a Dialog letting the user that some portal users are broken and know how to access the error data.
      using(var dialog = new VistaStyleTaskDialog())
      {
        // Since we are using this dialog on both Pro and Desktop we need up find out which version we should use.
        var fileTransferProductName = BrandManager.GetString("NetClient_CS");
        dialog.Text = BrandManager.GetProductName();
        dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Default);
        dialog.InstructionText = StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_InvoiceMappingOutOfDate, fileTransferProductName);
        dialog.DetailText = StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_SynchronizationIncomplete, fileTransferProductName);
        dialog.PromptText = IntegrationStrings.OnlineBillPayOperation_WhatWouldYouLikeToDo;
        var taskButtons = new List<VistaStyleTaskDialog.TaskButton>
        {
          new("retry") {Text = IntegrationStrings.OnlineBillPayOperation_RetryTheMappingOperation},
          new("see errors") {Text = StringFormatter.Format(IntegrationStrings.OnlineBillPayOperation_SeeListOfAffectedPortalsAndClients, fileTransferProductName)},
          new("cancel") {Text = IntegrationStrings.OnlineBillPayOperation_CancelPrinting}
        };
        dialog.TaskButtons = taskButtons.ToArray();
        // The dialog reopens after each look at the error list, so the user must finally pick
        // retry or cancel.
        while (true)
        {
          dialog.ShowDialog(parentForm);
          if(dialog.TaskButtonResultKey != "see errors")
          {
            if (dialog.TaskButtonResultKey == "cancel")
              return DialogResult.Cancel;
            
            // If it not the see errors button then it must be the retry button.
            break;
          }
            
          // Shows the collected error rows, then the loop shows the task dialog again.
          ErrorData.HandleError(parentForm, errorData);
        }
        // At this point the retry button has been pressed.
      }

      return DialogResult.Retry;
    }
    #endregion UpdateClientAndPortalMapping
  }
}
