using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Office.Outlook
{
    ///<summary>
    /// Task APIs.  Provides the ability to view and update User Tasks.  
    ///</summary>
    public static class Tasks
    {
        /// <summary>
        /// Returns a dataset containing all the tasks in the task folder, 
        /// using the specified filter. Columns returned include EntryID and 
        /// StoreID, which can be used when calling <see
        /// cref="OpenTaskItemFromID"/> to display the specified Task.
        /// </summary>
        /// <param name="filter">
        /// Optional restriction to be used to limit the tasks returned.  A null filter 
        /// returns all tasks.  Filter must be formatted appropriately for Outlook to interpret.
        /// </param>
        /// <returns>Returns a dataset of all the Tasks in the task folder, 
        /// using the specified filter.</returns>
        /// <exception cref="OutlookComWrapperException">
        /// OutlookManager not initialized or Outlook Security Settings not properly setup.</exception>
        public static DataSet Get([CanBeNull]string filter)
        {
            return Get(filter, null);
        }

        /// <summary>
        /// Returns a dataset containing all the tasks in the task folder, 
        /// using the specified filter. Columns returned include EntryID and 
        /// StoreID, which can be used when calling <see
        /// cref="OpenTaskItemFromID"/> to display the specified Task.
        /// </summary>
        /// <param name="filter">
        /// Optional restriction to be used to limit the tasks returned.  A null filter 
        /// returns all tasks.  Filter must be formatted appropriately for Outlook to interpret.
        /// </param>
        /// <param name="recipientName">The recipient whose task folder should be returned</param>
        /// <returns>Returns a dataset of all the Tasks in the task folder, 
        /// using the specified filter</returns>
        /// <exception cref="OutlookComWrapperException">
        /// OutlookManager not initialized or Outlook Security Settings not properly setup.</exception>
        public static DataSet Get([CanBeNull]string filter, [CanBeNull]string recipientName)
        {
            // The working directory is saved and restored in finally, because it can change during
            // Outlook calls.
            string currentDirectory = System.Environment.CurrentDirectory;
            try
            {
                DataSet result = GetSchema();
                MAPIFolder folder;
                bool shouldDisposeFolder;

                // A recipient name opens that user's shared task folder, and this code owns it.
                // Without a name, the manager's default folder is used and must not be disposed
                // here.
                if (!string.IsNullOrEmpty(recipientName))
                {
                    NameSpace nameSpace = OutlookManager.InstanceInternal.MapiNamespace;

                    using (Recipient recipient= nameSpace.CreateRecipient(recipientName))
                    {
                        try
                        {
                            shouldDisposeFolder = true;
                            folder = nameSpace.GetSharedDefaultFolder(recipient, OlDefaultFolders.olFolderTasks);
                        }
                        catch (OutlookComWrapperException e)
                        {
                            Logger.Warning(e);
                            // A shared folder that cannot be opened, for example because
                            // permission is missing, yields an empty schema dataset and no
                            // exception.
                            return result;
                        }
                    }
                }
                else
                {
                    // Caller is not responsible for disposing default folder
                    shouldDisposeFolder = false;
                    folder = DefaultFolder;
                }

                if (null == folder)
                {
                    return result;
                }
                // This is the only case where we should disposing the folder
                using (shouldDisposeFolder ? folder : null)
                {
                    string storeID = folder.StoreID;
                    Items taskItems = folder.Items;
                    if (taskItems == null)
                    {
                        return result;
                    }

                    try
                    {
                        // The sort and IncludeRecurrences must be set before Restrict, because the
                        // restricted collection inherits them.
                        taskItems.Sort("[DueDate]", false);
                        taskItems.IncludeRecurrences = true;

                        if (!string.IsNullOrEmpty(filter))
                        {
                            // The unfiltered collection is released once Restrict has produced the
                            // filtered one. The finally block then releases the filtered one.
                            using (Items filteredItems = taskItems)
                            {
                                taskItems = filteredItems.Restrict(filter);
                            }
                        }
                        // One SafeTaskItem is reused for every row. Body is read through it, while
                        // the other fields come from the Outlook item.
                        using (SafeTaskItem safeTaskItem = COMWrapper.CreateInstance<SafeTaskItem>())
                        {
                            object task = taskItems.GetFirst();
                            while (task != null)
                            {
                                // Each item is released once its row is added. An item that is not
                                // a TaskItem is skipped but still released.
                                using (task as IDisposable)
                                {
                                    TaskItem taskItem = task as TaskItem;
                                    if (taskItem != null)
                                    {
                                        safeTaskItem.Item = taskItem;
                                        // The value order must match the column order in
                                        // GetSchema.
                                        result.Tables[0].Rows.Add(
                                            taskItem.Subject,
                                            taskItem.StartDate,
                                            taskItem.DueDate,
                                            taskItem.Status,
                                            safeTaskItem.Body,
                                            taskItem.PercentComplete,
                                            taskItem.EntryID,
                                            storeID);
                                    }
                                }
                                task = taskItems.GetNext();
                            }
                        }
                    }
                    finally
                    {
                        taskItems.Dispose();
                    }
                }
                // Rows become Unchanged, so Update treats later edits as Modified and treats only
                // newly added rows as Added.
                result.AcceptChanges();
                return result;
            }
            finally
            {
                // Outlook javascript API seems to change out directories... compensating here.
                if(!currentDirectory.Equals(System.Environment.CurrentDirectory))
                {
                    System.Environment.CurrentDirectory = currentDirectory;
                }
            }
        }

        public static IEnumerable<TaskItem> Enumerate(string filter, string recipientName)
        {
            string currentDirectory = System.Environment.CurrentDirectory;
            try
            {
                // This is an iterator, so nothing here runs until enumeration begins. The
                // directory is restored and the folder released only when enumeration ends or the
                // enumerator is disposed.
                bool shouldDisposeFolder = !string.IsNullOrEmpty(recipientName);
                MAPIFolder folder = GetMapiTaskFolder(recipientName);
                if (null == folder)
                {
                    yield break;
                }

                using (shouldDisposeFolder ? folder : null)
                {
                    foreach (TaskItem value in Enumerate(filter, folder))
                    {
                        yield return value;
                    }
                }
            }
            finally
            {
                // Outlook javascript API seems to change out directories... compensating here.
                if (!currentDirectory.Equals(System.Environment.CurrentDirectory))
                {
                    System.Environment.CurrentDirectory = currentDirectory;
                }
            }
        }

        /// <summary>
        /// A shared folder returned for a recipient belongs to the caller. The default folder
        /// belongs to the manager. Null is returned when the shared folder cannot be opened.
        /// </summary>
        public static MAPIFolder GetMapiTaskFolder(string recipientName)
        {
            MAPIFolder folder;
            if (!string.IsNullOrEmpty(recipientName))
            {
                NameSpace nameSpace = OutlookManager.InstanceInternal.MapiNamespace;

                try
                {
                    using (Recipient recipient = nameSpace.CreateRecipient(recipientName))
                    {
                        folder = nameSpace.GetSharedDefaultFolder(recipient, OlDefaultFolders.olFolderTasks);
                    }
                }
                catch (OutlookComWrapperException e)
                {
                    Logger.Warning(e);
                    return null;
                }
            }
            else
            {
                folder = DefaultFolder;
            }

            return folder;
        }

        public static IEnumerable<TaskItem> Enumerate(string filter, MAPIFolder folder)
        {
            // Throws when folder is null, which happens when GetMapiTaskFolder failed.
            Items taskItems = folder.Items;
            if (taskItems == null)
            {
                yield break;
            }

            try
            {
                taskItems.Sort("[DueDate]", false);
                taskItems.IncludeRecurrences = true;
                bool shouldDisposeCollection = false;
                if (!string.IsNullOrEmpty(filter))
                {
                    using (Items filteredItems = taskItems)
                    {
                        taskItems = filteredItems.Restrict(filter);
                    }
                    shouldDisposeCollection = true;
                }
                // Released in finally; when there is no filter, disposing here as well would
                // release the same collection twice.
                using (shouldDisposeCollection ? taskItems : null)
                {
                    object task = taskItems.GetFirst();
                    while (task != null)
                    {
                        TaskItem taskItem = task as TaskItem;
                        if (taskItem != null)
                        {
                            // The caller owns every TaskItem yielded and must release it.
                            yield return taskItem;
                        }

                        task = taskItems.GetNext();
                    }
                }
            }
            finally
            {
                taskItems.Dispose();
            }
        }

        ///<summary>
        /// Updates the Outlook store using the given DataRow for changes.
        /// </summary>
        /// <param name="taskRow">DataRow containing 
        /// updates to be applied to the Outlook task store.</param>
        /// <returns>True if update was successful, 
        /// False if cancelled or failed</returns>
        /// <exception cref="OutlookComWrapperException">
        /// OutlookManager not initialized or Outlook Security Settings not properly setup.</exception>
        public static bool Update(DataRow taskRow)
        {
            // Dispatch depends on the row state: Added creates a task, Deleted removes one, and
            // any other state, including Unchanged, rewrites the task.
            if (taskRow.RowState == DataRowState.Added)
            {
                return AddTask(taskRow);
            }

            if (taskRow.RowState == DataRowState.Deleted)
            {
                return RemoveTask(taskRow);
            }

            return UpdateTask(taskRow);
        }
        /// <summary>The Status column of the task table, also the Outlook property that filters use.</summary>
        public const string StatusColumn = "Status";
        /// <summary>Columns of the task table read by callers.</summary>
        public const string SubjectColumn = "Subject";
        public const string StartDateColumn = "StartDate";
        public const string DueDateColumn = "DueDate";
        public const string EntryIdColumn = "EntryID";
        public const string StoreIdColumn = "StoreID";
        /// <summary>
        /// Returns the Task Data Set Schema.
        /// </summary>
        /// <returns>DataSet containing the Task table schema</returns>
        public static DataSet GetSchema()
        {
            DataSet result = new DataSet("Tasks") { Locale = CultureInfo.InvariantCulture };
            DataTable taskTable = result.Tables.Add("Tasks");
            taskTable.Columns.Add("Subject", typeof(string));
            taskTable.Columns.Add("StartDate", typeof(DateTime));
            taskTable.Columns.Add("DueDate", typeof(DateTime));
            taskTable.Columns.Add("Status", typeof(int));
            taskTable.Columns.Add("Body", typeof(string));
            taskTable.Columns.Add("PercentComplete", typeof(double));
            taskTable.Columns.Add("EntryID", typeof(string));
            taskTable.Columns.Add("StoreID", typeof(string));

            return result;
        }
        /// <summary>
        /// Opens a Task Item of the specified entryID and storeID.
        /// </summary>
        /// <param name="entryID">Task entry ID</param>
        /// <param name="storeID">Task store ID</param>
        /// <param name="modalFlag">True to modal the window, False to not</param>
        /// <exception cref="OutlookComWrapperException">
        /// OutlookManager not initialized or Outlook Security Settings not properly setup.</exception>
        public static void OpenTaskItemFromID(string entryID, string storeID, bool modalFlag)
        {
            using (TaskItem taskToDisplay = GetItemFromID(entryID, storeID))
            {
                if (taskToDisplay != null)
                    taskToDisplay.Display(modalFlag);
            }
        }

        /// <summary>
        /// Opens a new Task Item.
        /// </summary>
        /// <exception cref="OutlookComWrapperException">
        /// OutlookManager not initialized or Outlook Security Settings not properly setup.</exception>
        public static void CreateNewItem()
        {
            using (TaskItem task = OutlookManager.InstanceInternal.CreateTaskItem())
            {
                if (task != null)
                    task.Display(false);
            }
        }

        private static bool AddTask(DataRow taskData)
        {
            // DefaultFolder can be null when the tasks folder could not be opened, and then this
            // line throws.
            using (Items items = DefaultFolder.Items)
            {
                if (items != null)
                {
                    using (TaskItem task = (TaskItem)items.Add(OlItemType.olTaskItem))
                    {
                        if (task != null)
                        {
                            WriteToTask(task, taskData);
                            task.Save();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static bool RemoveTask(DataRow taskData)
        {
            using (Items items = DefaultFolder.Items)
            {
                if (items != null)
                {
                    // A deleted row can be read only through its Original version, so the IDs come
                    // from there.
                    using (TaskItem task = GetItemFromID(taskData, DataRowVersion.Original))
                    {
                        if (task != null)
                        {
                            task.Delete();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static MAPIFolder DefaultFolder
        {
            get { return OutlookManager.InstanceInternal.DefaultTaskFolder; }
        }

        private static bool UpdateTask([CanBeNull]DataRow taskData)
        {
            if (taskData == null)
            {
                return false;
            }
            using (Items items = DefaultFolder.Items)
            {
                if (items != null)
                {
                    using (TaskItem task = GetItemFromID(taskData, DataRowVersion.Original))
                    {
                        if (task != null)
                        {
                            WriteToTask(task, taskData);
                            task.Save();
                        }
                        else
                        {
                            // A task that no longer exists is recreated from the row, and the
                            // update still reports success.
                            AddTask(taskData);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <exception cref="OutlookItemMissingException">
        /// </exception>
        private static TaskItem GetItemFromID(string entryID, string storeID)
        {
            if (!string.IsNullOrEmpty(entryID) && !string.IsNullOrEmpty(storeID))
            {
                object item = OutlookManager.InstanceInternal.MapiNamespace.GetItemFromID(entryID, storeID);
                if (item == null)
                {
                    // A null from Outlook raises OutlookItemMissingException. An item that is not
                    // a task returns null after it is released.
                    throw new OutlookItemMissingException();
                }
                TaskItem value = item as TaskItem;
                if (value != null)
                {
                    return value;
                }
                Utilities.DisposeAndNullIfDisposable(ref item);
            }
            return null;
        }

        private static TaskItem GetItemFromID([CanBeNull]DataRow taskRow, DataRowVersion version)
        {
            if (taskRow == null)
            {
                return null;
            }
            DataColumnCollection columns = taskRow.Table.Columns;
            // Rows without ID columns or with null IDs return null, and UpdateTask then adds a new
            // task.
            if (columns.Contains("EntryID") && columns.Contains("StoreID")
                && !taskRow.IsNull(columns["EntryID"], version) && !taskRow.IsNull(columns["StoreID"], version))
            {
                return GetItemFromID(taskRow["EntryID", version].ToString(), taskRow["StoreID", version].ToString());
            }
            return null;
        }

        private static void WriteToTask(TaskItem task, DataRow taskData)
        {
            // Body, EntryID and StoreID are never written back. Null cells leave the task's value
            // unchanged.
            foreach (DataColumn taskColumn in taskData.Table.Columns)
            {
                if (!taskData.IsNull(taskColumn))
                {
                    switch (taskColumn.ColumnName)
                    {
                        case "Subject":
                            task.Subject = (string)taskData[taskColumn];
                            break;
                        case "StartDate":
                            task.StartDate = (DateTime)taskData[taskColumn];
                            break;
                        case "DueDate":
                            task.DueDate = (DateTime)taskData[taskColumn];
                            break;
                        case "Status":
                            task.Status = (OlTaskStatus)taskData[taskColumn];
                            break;
                        case "PercentComplete":
                            // Stored as a double in the dataset but integral in Outlook, so
                            // fractions are cut off: 42.9 becomes 42.
                            task.PercentComplete = (int)(double)taskData[taskColumn];
                            break;
                    }
                }
            }
        }
    }
}
