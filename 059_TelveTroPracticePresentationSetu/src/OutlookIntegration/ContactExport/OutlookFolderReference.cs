/*
 * Remembers an Outlook folder by its entry and store IDs, so the folder can be looked up again
 * later instead of being held open. Each read of MapiFolder asks the current Outlook namespace
 * afresh. Exists performs one such lookup and disposes the result.
 */
using System;
using TelveTro.Common.Office.Outlook;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;

public class OutlookFolderReference
{
  [NotNull]
  private readonly string _entryId;

  [NotNull]
  private readonly string _storeId;

  public OutlookFolderReference([NotNull] MAPIFolder folder)
  {
    if (folder == null)
    {
      throw new ArgumentNullException(nameof(folder));
    }

    _entryId = folder.EntryID;
    _storeId = folder.StoreID;
  }

  public OutlookFolderReference([NotNull] string entryId, [NotNull] string storeId)
  {
    _entryId = entryId ?? throw new ArgumentNullException(nameof(entryId));
    _storeId = storeId ?? throw new ArgumentNullException(nameof(storeId));
  }

  [NotNull]
  public string EntryId
  {
    get { return _entryId; }
  }

  [NotNull]
  public string StoreId
  {
    get { return _storeId; }
  }

  [CanBeNull]
  public MAPIFolder MapiFolder
  {
    // Each call does a new lookup, and the caller must dispose the folder it gets back.
    get
    {
      return OutlookManager.Instance.MapiNamespace.GetFolderFromID(EntryId, StoreId);
    }
  }

  public bool Exists()
  {
    using (var folder = MapiFolder)
    {
      return folder != null;
    }
  }
}
