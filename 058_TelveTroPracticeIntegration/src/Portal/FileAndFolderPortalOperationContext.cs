/*
 * Carries the inputs of one file or folder portal call; DestinationFileName returns the last
 * segment of Destination's original string, or null when no Destination is set.
 */
using System;
using System.IO;

namespace TelveTro.Practice.Integration.Portal
{
  public sealed class FileAndFolderPortalOperationContext
  {
    public string ActionDescription { get; set; }
    public int FileTransferFileId { get; set; }
    public int FileTransferId { get; set; }
    public Uri Destination { get; set; }
    public int PortalUserKey { get; set; }

    public string DestinationFileName
    {
      get
      {
        if (Destination == null)
          return null;
        return Path.GetFileName(Destination.OriginalString);
      }
    }
  }
}
