namespace TelveTro.Common.Office.Outlook {
  using System;
  using JetBrains.Annotations;

  /// <summary>
  /// Defines properties and methods to manager an instance of the Microsoft Outlook object model.
  /// </summary>
  public interface IOutlookManager : IDisposable {
    /// <summary>
    /// Initializes the Outlook manager.
    /// </summary>
    void Initialize();

    /// <summary>
    /// Gets the Outlook name space object.
    /// </summary>
    NameSpace MapiNamespace {get;}

    /// <summary>
    /// Gets the current user's default tasks folder.
    /// </summary>
    [CanBeNull]
    MAPIFolder DefaultTaskFolder {get;}

    /// <summary>
    /// Gets the current user's default calendar folder.
    /// </summary>
    [CanBeNull]
    MAPIFolder DefaultCalendarFolder  {get;}

    /// <summary>
    /// Creates a new item of a specific managed type.
    /// </summary>
    /// <typeparam name="T">The managed type to create.</typeparam>
    /// <returns>An instance of the managed type.</returns>
    T CreateManagedType<T>();

    /// <summary>
    /// Creates a new Outlook item.
    /// </summary>
    /// <param name="itemType">The type of item to create.</param>
    /// <returns>An Outlook item.</returns>
    object CreateItem(OlItemType itemType);

    /// <summary>
    /// Displays the Outlook Inbox folder.
    /// </summary>
    void ShowOutlookInbox();

    /// <summary>
    /// Displays the Outlook Tasks folder.
    /// </summary>
    void ShowOutlookTasks();

    /// <summary>
    /// Displays the Outlook contacts folder.
    /// </summary>
    void ShowOutlookContacts();

    /// <summary>
    /// Displays the Outlook Calendar folder.
    /// </summary>
    void ShowOutlookCalendar();

    /// <summary>
    /// Sends an email
    /// </summary>
    /// <param name="recipientAddress">The email address of the recipient.</param>
    /// <param name="subject">The email subject.</param>
    /// <param name="body">The email body.</param>
    /// <param name="bodyFormat">The format of the body.</param>
    void SendEmail(string recipientAddress, string subject, string body, OlBodyFormat bodyFormat);

    /// <summary>
    /// Gets the current applications version.
    /// </summary>
    string ApplicationVersion {get;}

    /// <summary>
    /// Gets a value indicating whether the recipient is an Exchange user.
    /// </summary>
    /// <param name="recipientName">The recipients name.</param>
    /// <returns>True/False</returns>
    bool IsExchangeUser([NotNull] string recipientName);
    
    /// <summary>
    /// Gets a value indicating whether 2 EntryIDs are equal.
    /// </summary>
    /// <param name="id1">The first EntryID.</param>
    /// <param name="id2">The second EntryID.</param>
    /// <returns>True/False</returns>
    bool CompareEntryIDs(string id1, string id2);
  }
}
