using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.Portal
{
  /// <summary>
  /// Portal file and folder transfers built as asynchronous step chains on the shared WebClient.
  /// Each completion handler either aborts the chain or moves on to the next step.
  /// </summary>
  public sealed class FileAndFolderPortalOperation : PortalOperationBase
  {
    public FileAndFolderPortalOperation()
    {
      // These handlers serve every operation of this instance, so only one transfer may be in
      // flight per instance.
      WebClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
      WebClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
      WebClient.UploadProgressChanged += WebClient_UploadProgressChanged;
      WebClient.UploadStringCompleted += WebClient_UploadStringCompleted;
    }

    private void WebClient_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
    {
      if (e.Error is not null)
      {
        AbortOperation(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_OperationFailed, Exception = e.Error, Tag = e.UserState});
        return;
      }

      OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_OperationComplete, Tag = e.UserState});
      InvokeNextStepAsync();
    }

    /// <summary>
    /// Upload progress is raised for both resend and delete, but it always shows the delete
    /// message.
    /// </summary>
    private void WebClient_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
    {
      OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_DeletingFileTransfer, Tag = e.UserState});
    }

    private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      if (e.Error is not null)
      {
        AbortOperation(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_FileDownloadFailed, Exception = e.Error, Tag = e.UserState});
        return;
      }

      OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_DownloadFileComplete, Tag = e.UserState});
      InvokeNextStepAsync();
    }

    private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      // Context is null until a download operation sets it.
      var message = Context is null ? IntegrationStrings.FileAndFolderPortalOperation_DownloadingFileNoName : StringFormatter.Format(IntegrationStrings.FileAndFolderPortalOperation_DownloadingFile, Context.DestinationFileName);
      OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = message, PercentComplete = e.ProgressPercentage, Tag = e.UserState});
    }

    #region Private Property Access
    private FileAndFolderPortalOperationContext Context { get; set; }
    #endregion Private Property Access

    /// <summary>
    ///   Asynchronously download a file, useful if you are not using the GetFilesPortalOperation class.
    /// </summary>
    /// <param name="staffKey">The staff that is downloading the file.</param>
    /// <param name="portalUserKey">The user that will be downloading the file.</param>
    /// <param name="fileTransferFileKey">The file transfer file unique identifier.</param>
    /// <param name="destination">Where to put the file transfer file. <see cref="Uri.IsFile"/> must return true.</param>
    public void DownloadFileAsync(int staffKey, int portalUserKey, int fileTransferFileKey, Uri destination)
    {
      Context = new FileAndFolderPortalOperationContext
                {
                  ActionDescription = IntegrationStrings.FileAndFolderPortalOperation_CouldNotDownloadFile,
                  FileTransferFileId = fileTransferFileKey,
                  Destination = destination,
                  PortalUserKey = portalUserKey
                };
      StaffKey = staffKey;
      // A single download is one step and then a success notice tagged with the context.
      BeginAsync(new Action(PortalDownloadFile),
        () => OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_FileDownloaded, Success = true, Tag = Context}));
    }

    /// <summary>
    /// Asynchronously downloads a group of files from the portal.
    /// </summary>
    /// <param name="staffKey">The staff that is downloading the files.</param>
    /// <param name="fileContexts">See <see cref="FileAndFolderPortalOperationContext"/>.</param>
    public void DownloadFilesAsync(int staffKey, [NotNull] IEnumerable<FileAndFolderPortalOperationContext> fileContexts)
    {
      StaffKey = staffKey;
      // Two steps per file: first set Context, then download. The order matters because
      // PortalDownloadFile reads Context. An empty sequence only reports success.
      var actions = from context in fileContexts
                    from action in new Action[] {() => PrepareDownloadFile(context), PortalDownloadFile}
                    select action;

      BeginAsync(actions.Concat(new[] {new Action(() => OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = IntegrationStrings.FileAndFolderPortalOperation_FilesDownloaded, Success = true}))}).ToArray());
    }

    private void PrepareDownloadFile([NotNull]FileAndFolderPortalOperationContext file)
    {
      // Context changes per file, so progress messages and the download tag follow the current
      // file.
      Context = file;
      OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = StringFormatter.Format(IntegrationStrings.FileAndFolderPortalOperation_DownloadingFile, file.DestinationFileName)});
      InvokeNextStepAsync();
    }

    private void PortalDownloadFile()
    {
      // Set the initial state.
      OnStatusChanged(new PortalOperationStatusChangedEventArgs {Message = StringFormatter.Format(IntegrationStrings.FileAndFolderPortalOperation_DownloadingFile, Context.DestinationFileName)});

      // Path.Combine joins the base and the relative path; the id is formatted invariantly so it
      // is always plain digits.
      var url = Path.Combine(UriBase, StringFormatter.Format("rest/easy_file_upload/v2/files/{0}/", Context.FileTransferFileId.ToString(System.Globalization.CultureInfo.InvariantCulture)));

      // When credentials cannot be set, the step returns without starting a request and no
      // completion event follows from this step.
      if (!SetWebClientCredential(WebClient.Headers)) return;
      try
      {
        // The file path is taken from LocalPath, so the destination must be a file URI. The
        // context is passed as user state and comes back as the Tag in the handlers.
        WebClient.DownloadFileAsync(new Uri(url), Context.Destination.LocalPath, Context);
      }
      catch (WebException ex)
      {
        AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_FileTransferDownloadError, Exception = ex, Tag = Context });
      }
    }

    /// <summary>
    /// Begin an asynchronous resend of a file message notification to the specified portal user.
    /// </summary>
    /// <param name="fileTransferKey">The File Transfer folder key const int actual key </param>
    public void ResendFileNotificationEmailAsync(int staffKey, int portalUserKey, int fileTransferKey)
    {
      Context = new FileAndFolderPortalOperationContext
      {
        ActionDescription = IntegrationStrings.FileAndFolderPortalOperation_CouldNotResendNotification,
        FileTransferId = fileTransferKey,
        PortalUserKey = portalUserKey
      };
      StaffKey = staffKey;
      // Unlike the other operations, the final step ends the operation through EndOperation rather
      // than only raising a status.
      BeginAsync(
        ResendFileNotificationEmail,
        () => EndOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_NotificationMessageEmailResent, Success = true, Tag = Context })
        );
    }

    private void ResendFileNotificationEmail()
    {
      // Set the initial state.
      OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_ResendingNotificationMessage });

      // Create the url to call.
      var url = StringFormatter.Format(UriBase + @"rest/easy_file_upload/v2/folders/{0}/resend-message", Context.FileTransferId.ToString(System.Globalization.CultureInfo.InvariantCulture));

      if (!SetWebClientCredential(WebClient.Headers)) return;

      // Tell the server what format would like the response back in.
      WebClient.Headers[HttpRequestHeader.Accept] = @"application/xml";

      // Tell the server the reason for the call.
      try
      {
        // Empty PUT body; completion is handled by WebClient_UploadStringCompleted.
        WebClient.UploadStringAsync(new Uri(url), @"PUT", string.Empty, Context);
      }
      catch (WebException ex)
      {
        AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_ResendNotificationEmaiError, Exception = ex, Tag = Context });
      }
    }

    /// <summary>
    /// Asynchronously delete a folder from easy file upload.
    /// </summary>
    /// <param name="staffKey">The staff key that is responsible for this action.</param>
    /// <param name="portalUserKey">The specific portal user to delete the folder for.</param>
    /// <param name="fileTransferKey">The file transfer key.</param>
    public void DeleteFolderAsync(int staffKey, int portalUserKey, int fileTransferKey)
    {
      Context = new FileAndFolderPortalOperationContext
      {
        ActionDescription = IntegrationStrings.FileAndFolderPortalOperation_CouldNotDeleteFolder,
        FileTransferId = fileTransferKey,
        PortalUserKey = portalUserKey
      };
      StaffKey = staffKey;
      BeginAsync(new Action(PortalDeleteFolder), () => OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_FileTransferDeleted, Success = true, Tag = Context }));
    }

    private void PortalDeleteFolder()
    {
      // Set the initial state.
      OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_DeletingFileTransfer });

      // Create the url to call.
      var url = StringFormatter.Format(UriBase + @"rest/easy_file_upload/v2/folders/{0}", Context.FileTransferId.ToString(System.Globalization.CultureInfo.InvariantCulture));

      if (!SetWebClientCredential(WebClient.Headers)) return;

      // Tell the server what format would like the response back in.
      WebClient.Headers[HttpRequestHeader.Accept] = @"application/xml";

      // Tell the server the reason for the call.
      try
      {
        // Deletion is sent as an empty-body DELETE through UploadString so the same completion
        // handler applies.
        WebClient.UploadStringAsync(new Uri(url), @"DELETE", string.Empty, Context);
      }
      catch (WebException ex)
      {
        AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.FileAndFolderPortalOperation_DeleteFileTransfer, Exception = ex, Tag = Context });
      }
    }

  }
}
