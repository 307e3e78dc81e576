/*
 * Plain data holder for setting up a file transfer: its type, subject and body text, optional
 * staff and contact keys, and the files to send.
 */
using System;
using System.Collections.Generic;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
  public class FileTransferSetupFormData
  {
    public FileTransferType FileTransferType { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
    /// <summary>
    /// A null value means no key is given; nothing here checks these keys.
    /// </summary>
    public int? StaffKey { get; set; }
    public int? ContactKey { get; set; }
    public int? OfContactKey { get; set; }

    public IEnumerable<Tuple<string, int, bool>> Files { get; set; }
  }
}
