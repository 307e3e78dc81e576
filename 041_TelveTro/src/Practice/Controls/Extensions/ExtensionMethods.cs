/*
 * Extension and helper methods for WinForms and Infragistics controls, plus a set of routines that
 * copy DataSet rows. The grid helpers turn a grid's sorted columns into SortElement values,
 * activate the cell under the cursor on right-click, and run a print preview that shows printer
 * failures in a message box. CopyRow duplicates a DataRow into a cloned DataSet. It merges the
 * ancestor tables through CopyMasterData, gives the row a new key, copies its children through
 * CopyChildRows and CopySourceRow, and then copies its custom values and links. CopyFields,
 * CopyContacts and DeleteExistingAndCopyFromSource instead overwrite an existing destination row
 * and its related rows. Several of the copy routines turn EnforceConstraints off while rows are
 * added and turn it back on at the end, so constraints are checked against the finished set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

using JetBrains.Annotations;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Controls.Extensions
{
  /// <summary>
  /// All members are static. Most are extension methods on control types. The copy routines take
  /// the data service and the DataSets as ordinary parameters.
  /// </summary>
  public static class ExtensionMethods
  {
    #region UltraGrid Extensions
    /// <summary>
    /// Lazily yields sort elements in the grid's sort order, skipping hidden columns unless they
    /// are group-by columns, then appends required columns that were not seen. As an iterator,
    /// nothing runs until it is enumerated. Each enumeration builds the not-found set again.
    /// Example: with translate and table null, sorted columns Name (visible, ascending) and
    /// status_id (descending) and required "Name" yield Name ascending and status_id_sortable
    /// descending. No extra element follows, because Name was removed from the set.
    /// </summary>
    public static IEnumerable<SortElement> GetSortElements(this SortedColumnsCollection sortedColumns, [CanBeNull]Func<string, string> translate, [CanBeNull]DataTable table, [CanBeNull]params string[] requiredSortColumns)
    {
      // Keep track of required sort columns that have not yet been found.
      HashSet<string> requiredColumnsNotFound = requiredSortColumns != null
                                                  ? new HashSet<string>(requiredSortColumns)
                                                  : null;
      // The yielded elements keep the order in which the grid holds its sorted columns.
      foreach (UltraGridColumn column in sortedColumns)
      {
        // If not hidden or is a group-by column,
        if (!column.Hidden || column.IsGroupByColumn)
        {
          // Locate the proper column name to  sort upon.
          string columnName = column.Key;
          // Ignore customer field values.
          if (!TableModules.CustomFieldValueQueryReference.IsCustomFieldValueColumn(columnName) && translate != null)
          {
            // When translate is null, names are used as they are. Custom field value columns
            // always keep their key and are never translated.
            columnName = translate(columnName);
            // This might be hidden columns, for example.  Skip those.
            if (columnName == null)
            {
              continue; // Explicitly continue, otherwise yield won't be reached.
            }
          }
          // Use the "sortable" foreign key to raise NULL's to the top
          // of the drop-down
          if (columnName.EndsWith("_id", StringComparison.Ordinal))
          {
            // For example, customer_id becomes customer_id_sortable. The table check below then
            // looks for the suffixed name, so a table that lacks it drops the column.
            columnName += "_sortable";
          }

          // Check whether the column is found, or a data table is not specified for
          // verification.  (Often desirable as column check may be performed under a
          // different manner.
          if (table == null || table.Columns.Contains(columnName))
          {
            // Do not included a hidden sorted column that is also a required sort column.
            if (requiredColumnsNotFound != null)
            {
              // Removal uses the final name, after translation and the suffix. Required names must
              // be given in that same form to be matched.
              requiredColumnsNotFound.Remove(columnName);
            }
            // Return the sort element and indicate the whether it is descending or not.
            yield return new SortElement(columnName, column.SortIndicator == SortIndicator.Descending);
          }
        }
      }

      // Required columns that were not seen come after all grid columns, in the set's enumeration
      // order, and each one is descending. Duplicate required names collapse into one.
      if (requiredColumnsNotFound != null)
      {
        // Generate a sort element for each required sort column that has not already
        // been included through a visibility test.
        foreach (string columnName in requiredColumnsNotFound)
        {
          yield return new SortElement(columnName, true);
        }
      }
    }
    #endregion // UltraGrid Extensions

    #region General Controls Extensions
    // Note: this method was written with a very low amount of effort to determine if
    // a property is present without user adding a new overload, and no other effort
    // of any significance was spent to make this generic.
    public static void SetEditMode(this Control currentControl, bool isReadOnly)
    {
      // Only direct children are processed here. Recursion happens only into children that are
      // Panels. A Panel is a ScrollableControl, so the panel itself is left enabled while its
      // children are handled.
      foreach (Control control in currentControl.Controls)
      {
        // A public property named ReadOnly is looked up by reflection on the runtime type. When it
        // exists, it is set and Enabled is not touched.
        PropertyInfo propertyInfo = control.GetType().GetProperty("ReadOnly");
        if (propertyInfo != null)
        {
          propertyInfo.SetValue(control, isReadOnly, null);
        }
        // Specifically exclude label type controls (with header label in the event
        // that it inherits from Label) from disabling.
        else if (!(control is HeaderLabel)
          && !(control is Label)
          && !(control is ContainerControl)
          && !(control is ScrollableControl)
          && !(control is Button)
          && !(control is AccessGrid))
        {
          // Controls without a ReadOnly property are disabled when read-only and enabled
          // otherwise. The excluded types are neither enabled nor disabled.
          control.Enabled = !isReadOnly;
        }
        // Recurse
        if (control is Panel)
        {
          SetEditMode(control, isReadOnly);
        }
      }
    }
    #endregion // General Controls Extensions

    #region UltraToolbar Manager
    /// <summary>
    /// Looks up a small and a large image for each tool by the tool's key. When the loader returns
    /// null, the tool keeps the image it already had.
    /// </summary>
    public static void LoadIcons(this UltraToolbarsManager ultraToolbarsManager)
    {
      foreach (ToolBase tool in ultraToolbarsManager.Tools)
      {
        Image imageSmall = Loader.LoadImage(tool.Key, ResourceLoader.ImageTypes.Small);
        if (imageSmall != null)
        {
          tool.SharedProps.AppearancesSmall.Appearance.Image = imageSmall;
        }
        Image imageLarge = Loader.LoadImage(tool.Key, ResourceLoader.ImageTypes.Large);
        if (imageLarge != null)
        {
          tool.SharedProps.AppearancesLarge.Appearance.Image = imageLarge;
        }
      }
    }
    #endregion // UltraToolbar Manager

    #region UltraCombo Extensions
    /// <summary>
    /// Appends value/text pairs to the combo. Any other ValueListItemName adds nothing, and calling
    /// it twice adds the items twice.
    /// </summary>
    public static void AddValueListItems(this UltraComboEditor control, ValueListItemName valueType)
    {
      if (valueType == ValueListItemName.MonthsAsNames)
      {
        // The text follows Formatter.CurrentCulture while the data value stays the month number,
        // e.g. value 1 with the first month's name in that culture.
        DateTimeFormatInfo formatInfo = Formatter.CurrentCulture.DateTimeFormat;
        control.Items.Add(1, formatInfo.GetMonthName(1));
        control.Items.Add(2, formatInfo.GetMonthName(2));
        control.Items.Add(3, formatInfo.GetMonthName(3));
        control.Items.Add(4, formatInfo.GetMonthName(4));
        control.Items.Add(5, formatInfo.GetMonthName(5));
        control.Items.Add(6, formatInfo.GetMonthName(6));
        control.Items.Add(7, formatInfo.GetMonthName(7));
        control.Items.Add(8, formatInfo.GetMonthName(8));
        control.Items.Add(9, formatInfo.GetMonthName(9));
        control.Items.Add(10, formatInfo.GetMonthName(10));
        control.Items.Add(11, formatInfo.GetMonthName(11));
        control.Items.Add(12, formatInfo.GetMonthName(12));
      }
      else if (valueType == ValueListItemName.Days)
      {
        // Adds the values 1 through 31, since 32 is exclusive, whatever the month.
        for (int i = 1; i < 32; i++)
        {
          control.Items.Add(i, i.ToString(Formatter.CurrentCulture));
        }
      }
    }
    #endregion // UltraCombo Extensions

    #region Context Menu Extensions
    /// <summary>
    /// Finds the element under the current mouse position rather than using event arguments. It
    /// must run while the cursor is still over the grid, typically from the right-click handler.
    /// </summary>
    public static void ActivateGridCellOnRightClick(this UltraGrid grid,
                                                    bool showMenu)
    {
      UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(grid.PointToClient(Cursor.Position));
      if (element != null)
      {
        UltraGridCell cell = (UltraGridCell)element.GetContext(typeof(UltraGridCell));
        // Clicks outside any cell, or on a cell in a NoEdit column, only activate the row. Edit
        // mode and the menu are used only for editable cells.
        if (cell == null || cell.Column.CellActivation == Activation.NoEdit)
        {
          UltraGridRow row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
          if (row != null)
          {
            row.Activate();
          }
        }
        else
        {
          cell.Activate();
          // Edit mode is entered first so the cell's editor is active before its context menu is
          // prepared for the cell.
          grid.PerformAction(UltraGridAction.EnterEditMode);
          if (showMenu)
          {
            // The menu is shown only when the resolved editor implements IContextMenu. Otherwise
            // the click just activates the cell and starts editing.
            IContextMenu contextMenu = cell.EditorComponentResolved as IContextMenu;
            if (contextMenu != null)
            {
              contextMenu.PrepareContextMenu(cell);
              // Items are cloned into a separate ContextMenu, so the visibility changes below
              // apply to the clones and not to the editor's own menu items.
              ContextMenu copyMenu = new ContextMenu();
              copyMenu.MenuItems.Add(contextMenu.ContextMenu.MenuItems[0].CloneMenu());
              if (contextMenu.ContextMenu.MenuItems.Count > 0)
              {
                for (int i = 1; i < contextMenu.ContextMenu.MenuItems.Count; i++)
                {
                  copyMenu.MenuItems.Add(contextMenu.ContextMenu.MenuItems[i].CloneMenu());
                  // Item 0 always stays visible. Every later item is hidden while the row is the
                  // unmodified template add-row. Index i matches because item 0 was added first.
                  copyMenu.MenuItems[i].Visible = !cell.Row.IsUnmodifiedTemplateAddRow;
                }
              }
              // Shown at the cursor position converted to grid client coordinates.
              copyMenu.Show(grid, grid.PointToClient(Cursor.Position));
            }
          }
        }
      }
    }
    #endregion // Context Menu Extensions

    #region UltraGrid
    /// <summary>
    /// Print preview of the grid with all row properties, see <see cref="PrintPreviewSafely(UltraGrid, RowPropertyCategories)"/>.
    /// </summary>
    public static void PrintPreviewSafely([NotNull]this UltraGrid grid) => PrintPreviewSafely(grid, RowPropertyCategories.All);

    /// <summary>
    /// Safely provides print preview for <see cref="UltraGrid"/> by containing invalid
    /// printer exceptions and providing a meaningful messagebox to the user when printing
    /// fails from an exception.
    /// </summary>
    /// <param name="grid">The grid to provide print preview access.</param>
    /// <param name="categories">RowPropertyCategories</param>
    public static void PrintPreviewSafely([NotNull]this UltraGrid grid,
                                          RowPropertyCategories categories)
    {
      // Only InvalidPrinterException is caught. Any other exception from the preview reaches the
      // caller.
      try
      {
        grid.PrintPreview(categories);
      }
      catch (InvalidPrinterException exception)
      {
        // A new PrintDocument reads the current printer settings, so the message can name the
        // printer.
        string printerName = new PrintDocument().PrinterSettings.PrinterName;
        string malformedMessage = PrinterError.GetInvalidPrinterMessage(printerName,
                                                   ControlStrings.Error_FailedToPrintTheGrid,
                                                   exception);

        // The grid's form is passed as owner, so the box is shown for that window with the product
        // name as its caption.
        MessageBox.Show(grid.FindForm(),
                        malformedMessage,
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
      }
    }
    #endregion UltraGrid

    public static bool SetClipboardData(this Control editControl, object clipboardData)
    {
      return CopyDataToClipboard(clipboardData);
    }

    public static bool CopyDataToClipboard(object clipboardData)
    {
      // Windows Form Control Type
      bool success = true;
      // SetDataObject is called with copy false, 10 retries and 300 ms between them, so the data
      // is not kept on the clipboard after the application exits. Null data returns true without
      // touching the clipboard.
      try
      {
        // Null-Safe
        if (clipboardData != null)
        {
          // No difference in guard value.  Passing in default values.
          Clipboard.SetDataObject(clipboardData, false, 10, 300);
        }
      }
      catch (ExternalException)
      {
        // Only an ExternalException from the clipboard turns the result into false.
        success = false;
      }
      return success;
    }

    /// <summary>
    /// Builds a new DataSet holding a copy of row as an added row, together with its ancestor
    /// master tables. Depending on the flags, it also copies the row's contact, child rows, custom
    /// values and links. excludeTables is passed on to the master-table merge and the child copy.
    /// </summary>
    public static DataSet CopyRow(IDataService dataService,
                                  DataRow row,
                                  bool copyContacts,
                                  bool copyCustomValues,
                                  bool copyLinks,
                                  IEnumerable<string> excludeTables)
    {
      int? newItemKey = null;
      int? newContactKey = null;

      DataTable sourceTable = row.Table;
      DataSet sourceDataSet = sourceTable.DataSet;
      // Clone copies the schema, relations and constraints but no rows, so every row in the result
      // comes from the merges and imports below.
      DataSet copiedDataSet = sourceDataSet != null
                                ? sourceDataSet.Clone()
                                : new DataSet { Locale = CultureInfo.InvariantCulture };

      // The entity for the row's table supplies the primary key column and the key-numbering rule
      // used below.
      dataService.TryGetEntity(sourceTable.TableName, out IEntity tableEntity);
      // The original key is kept so that custom values and links can be looked up under it after
      // the copy is rekeyed.
      int sourceKey = (int)row[tableEntity.PrimaryKeyName];

      // copy the master data tables
      CopyMasterData(sourceDataSet,
                     copiedDataSet,
                     copyContacts ? ContactEntity.Instance : tableEntity,
                     excludeTables);

      // Constraints stay off until the end, so rows can be imported and rekeyed without
      // intermediate violations throwing. The check runs once when they are turned back on.
      copiedDataSet.EnforceConstraints = false;
      // Copies the parent row and any children
      if (sourceDataSet != null)
      {
        // copy contacts
        if (copyContacts)
        {
          // The contact is copied first, so its new key is available for the copied row's
          // contact_KEY below.
          newContactKey = AddNewContact(dataService,
                                        row,
                                        sourceDataSet,
                                        tableEntity,
                                        copiedDataSet,
                                        "contact_KEY");
        }

        DataTable destinationTable = copiedDataSet.Tables[row.Table.TableName];
        // ImportRow keeps the original values, so Find with the source key locates the copy.
        // SetAdded then marks it as a new row.
        destinationTable.ImportRow(row);
        DataRow destinationRow = destinationTable.Rows.Find(row[tableEntity.PrimaryKeyName]);
        destinationRow.SetAdded();
        // Key numbering: when the override is false, a new id is allocated and written into the
        // row. When it is true or unset, a negative number is computed for newItemKey. Example: if
        // two rows in the destination table already have keys of 0 or below, newItemKey is 0 - 2 -
        // 1 = -3.
        if (tableEntity.PrimaryKeyAutoNumberOverride.HasValue)
        {
          if (!tableEntity.PrimaryKeyAutoNumberOverride.Value)
          {
            newItemKey = dataService.AllocateUniqueIdentifier(tableEntity);
            destinationRow[tableEntity.PrimaryKeyName] = newItemKey;
          }
          else
          {
            newItemKey = 0 - destinationTable.Rows.Cast<DataRow>().Count(r => (int)r[tableEntity.PrimaryKeyName] <= 0) - 1;
          }
        }
        else
        {
          newItemKey = 0 - destinationTable.Rows.Cast<DataRow>().Count(r => (int)r[tableEntity.PrimaryKeyName] <= 0) - 1;
        }

        // The copied row is pointed at the new contact copy rather than the source contact.
        if (copyContacts)
        {
          // Set temporary Primary key in case adding a duplicate row to avoid
          // a constraint error
          destinationRow["contact_KEY"] = newContactKey;
        }

        // copy children
        CopyChildRows(dataService,
                      sourceDataSet,
                      copiedDataSet,
                      tableEntity.TableName,
                      (int)row[tableEntity.PrimaryKeyName],
                      excludeTables,
                      newItemKey.Value);
      }

      // Custom values and links need newItemKey, which is assigned only inside the source DataSet
      // branch above.
      if (copyCustomValues && newItemKey.HasValue)
      {
        //Copy Custom Values
        string tableName = tableEntity.TableName;
        // For template tables, custom fields are looked up under the Project or Task table name.
        if (tableName == "Project_Template")
        {
          tableName = "Project";
        }
        else if (tableName == "Task_Template")
        {
          tableName = "Task";
        }
        CopySourceCustomValues(dataService,
                               sourceDataSet,
                               copiedDataSet,
                               tableName,
                               sourceKey,
                               newItemKey.Value);
      }

      // Links are looked up under the unmapped table name, unlike custom values.
      if (copyLinks && newItemKey.HasValue)
      {
        //Copy Links
        CopyLinks(dataService,
                  sourceDataSet,
                  copiedDataSet,
                  tableEntity.TableName,
                  sourceKey,
                  newItemKey.Value);
      }
      // Turning constraints back on validates the whole copied set. Any violation throws here
      // rather than during the individual adds.
      copiedDataSet.EnforceConstraints = true;

      return copiedDataSet;
    }

    /// <summary>
    /// Imports the contact referenced by row[primaryKeyColumnName] into the copy and marks it
    /// added. It rekeys the contact only when the row table's override is false, then copies the
    /// contact's children. The allocated id is returned whether or not it was written into the
    /// contact row.
    /// </summary>
    private static int? AddNewContact(IDataService dataService,
                                      DataRow row,
                                      DataSet sourceDataSet,
                                      IEntity tableEntity,
                                      DataSet copiedDataSet,
                                      string primaryKeyColumnName)
    {
      // An id is allocated from the data service before the numbering rule is checked.
      int? newContactKey = dataService.AllocateUniqueIdentifier(ContactEntity.Instance);
      DataTable destinationContactsTable = copiedDataSet.Tables["Contact"];
      // The contact is found by the value in the row's key column that the caller names
      // (contact_KEY in CopyRow).
      DataRow contactRow = sourceDataSet.Tables["Contact"]
                                        .Rows.Find(row[primaryKeyColumnName]);

      destinationContactsTable.ImportRow(contactRow);
      DataRow destinatinonRow = destinationContactsTable.Rows.Find(contactRow[primaryKeyColumnName]);
      destinatinonRow.SetAdded();
      // The numbering rule comes from the copied row's entity, not from the contact entity.
      if (tableEntity.PrimaryKeyAutoNumberOverride.HasValue)
      {
        if (!tableEntity.PrimaryKeyAutoNumberOverride.Value)
        {
          destinatinonRow[primaryKeyColumnName] = newContactKey;
        }
      }
      // The contact's children are attached to the new contact key. The copied row's own table is
      // excluded, so rows of that table are not copied again as contact children.
      CopyChildRows(dataService,
                    sourceDataSet,
                    copiedDataSet,
                    "Contact",
                    (int)row["contact_KEY"],
                    new[] { row.Table.TableName },
                    newContactKey.Value);

      return newContactKey;
    }

    /// <summary>
    /// Copies the custom values of entityName's custom fields from the row with oldKey to the row
    /// with newKey. Destination rows that already exist for the same field are reused, and
    /// destination values for fields the source lacks are deleted. Nothing happens when the source
    /// has no Custom_Field table. Otherwise both sets need a Custom_Value table.
    /// </summary>
    public static void CopySourceCustomValues(ICommonDataService dataService,
                                              DataSet source,
                                              DataSet destination,
                                              string entityName,
                                              int oldKey,
                                              int newKey)
    {
      if (source.Tables.Contains("Custom_Field"))
      {
        // Merging the field definitions gives the destination the Custom_Field rows that the
        // copied values refer to.
        destination.Merge(source.Tables["Custom_Field"]);
        // The set holds the keys of the custom fields defined for entityName, matched through its
        // TableInformationKey.
        HashSet<int> customFieldKeys = new HashSet<int>(from r in source.Tables["Custom_Field"].Rows.Cast<DataRow>()
                                                        where r[CustomFieldEntity.TableInformationKey].Equals(TableInfo.ForName(entityName).TableInformationKey)
                                                        select (int)r[CustomFieldEntity.CustomFieldKey]);

        // Source values are matched by field and by RowKey equal to oldKey. Equals compares boxed
        // values, so only an int column value matches oldKey.
        IEnumerable<DataRow> valuesToCopy = from row in source.Tables["Custom_Value"].Rows.Cast<DataRow>()
                                            where customFieldKeys.Contains((int)row[CustomValueEntity.CustomFieldKey]) && row[CustomValueEntity.RowKey].Equals(oldKey)
                                            select row;

        // Existing destination values for newKey, keyed by field. Deleted rows are skipped so they
        // are never reused. ToDictionary throws if two live rows share a field key.
        Dictionary<int, DataRow> currentCustomValues = (from r in destination.Tables["Custom_Value"].Rows.Cast<DataRow>()
                                                        where r.RowState != DataRowState.Deleted
                                                              && customFieldKeys.Contains((int)r[CustomValueEntity.CustomFieldKey])
                                                              && r[CustomValueEntity.RowKey].Equals(newKey)
                                                        select r).ToDictionary(r => r.Field<int>(CustomValueEntity.CustomFieldKey), r => r);
        //Copy relevant custom values
        foreach (DataRow row in valuesToCopy)
        {
          DataRow destinationRow;
          int customFieldKey = row.Field<int>(CustomValueEntity.CustomFieldKey);
          // A reused row is overwritten in place and removed from the dictionary, so only
          // unmatched rows remain for deletion.
          if (currentCustomValues.TryGetValue(customFieldKey, out destinationRow))
          {
            // Remove from currentCustomValues since we are replacing this, a poor person's version of table upsert way, minus the update
            currentCustomValues.Remove(customFieldKey);
          }
          else
          {
            // The new row stays detached until it is added below.
            destinationRow = destination.Tables["Custom_Value"].NewRow();
            // Destination a generated row..., so generate a unique ID
            destinationRow[CustomValueEntity.CustomValueKey] =
              dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
          }
          destinationRow[CustomValueEntity.RowKey] = newKey;
          destinationRow[CustomValueEntity.CustomValue] = row[CustomValueEntity.CustomValue];
          destinationRow[CustomValueEntity.CustomValueAsCheckbox] =
            row[CustomValueEntity.CustomValueAsCheckbox];
          destinationRow[CustomValueEntity.CustomValueAsNumber] =
            row[CustomValueEntity.CustomValueAsNumber];
          destinationRow[CustomValueEntity.CustomFieldKey] = customFieldKey;
          destinationRow[CustomValueEntity.TableInformationKey] =
            row[CustomValueEntity.TableInformationKey];

          // Only newly created rows are Detached. Reused rows already belong to the table.
          if (destinationRow.RowState == DataRowState.Detached)
          {
            destination.Tables["Custom_Value"].Rows.Add(destinationRow);
          }
        }
        // Remove any unmatched custom values
        foreach (KeyValuePair<int, DataRow> unMatchedCustomValueRows in currentCustomValues)
        {
          // Example: the destination has values for fields 7 and 9 and the source has only 7. The
          // row for field 7 is overwritten and the row for field 9 is deleted.
          unMatchedCustomValueRows.Value.Delete();
        }
      }
    }

    /// <summary>
    /// Replaces the link groups of newKey in destination with copies of oldKey's link groups, each
    /// under a fresh key. The links inside each group are copied too, and for interaction links so
    /// are their Interaction_Link rows. Nothing happens when the source has no Link table.
    /// Otherwise the Link_Group, Interaction and Interaction_Link tables are used as well.
    /// </summary>
    public static void CopyLinks(ICommonDataService dataService,
                                 DataSet source,
                                 DataSet destination,
                                 string entityName,
                                 int oldKey,
                                 int newKey)
    {
      if (source.Tables.Contains("Link"))
      {
        // An unknown entity name is reported as InvalidOperationException before any query runs.
        TableInfo tableInfo = TableInfo.ForName(entityName);
        if (tableInfo == null)
        {
          throw new InvalidOperationException(string.Format("Table information not found for {0}.",
                                                            entityName));
        }

        destination.Merge(source.Tables["Interaction"]); //in case we are merging over a ticket

        //Deal with any existing link groups
        destination.Tables["Link_Group"].Rows.Cast<DataRow>()
                   .Where(r => r.RowState != DataRowState.Deleted
                               &&
                               r[LinkGroupEntity.RowKey].Equals(newKey)
                               &&
                               r[LinkGroupEntity.TableInformationKey].Equals(tableInfo.TableInformationKey))
                   .ToList().ForEach(r => r.Delete());

        // Only groups of oldKey for the same table are copied. Groups of other tables that share
        // the key value are left out.
        IEnumerable<DataRow> linkGroupsToCopy = from r in source.Tables["Link_Group"].Rows.Cast<DataRow>()
                                                where r[LinkGroupEntity.RowKey].Equals(oldKey)
                                                && r[LinkGroupEntity.TableInformationKey].Equals(tableInfo.TableInformationKey)
                                                select r;

        foreach (DataRow linkGroupRow in linkGroupsToCopy)
        {
          DataRow destinationRow = destination.Tables["Link_Group"].NewRow();
          // Each copied group gets a new id, and its copied links point to that id rather than to
          // the source group's id.
          int destinationLinkGroupKey = dataService.AllocateUniqueIdentifier(LinkGroupEntity.Instance);
          destinationRow[LinkGroupEntity.LinkGroupKey] = destinationLinkGroupKey;
          destinationRow[LinkGroupEntity.Description] = linkGroupRow[LinkGroupEntity.Description];
          destinationRow[LinkGroupEntity.Sort] = linkGroupRow[LinkGroupEntity.Sort];
          destinationRow[LinkGroupEntity.TableInformationKey] = linkGroupRow[LinkGroupEntity.TableInformationKey];
          destinationRow[LinkGroupEntity.RowKey] = newKey;
          destination.Tables["Link_Group"].Rows.Add(destinationRow);
          // Copies the loop row for the deferred query, which runs when the inner foreach
          // enumerates it.
          DataRow capturedLinkGroupRow = linkGroupRow;
          IEnumerable<DataRow> linksToCopy = from r in source.Tables["Link"].Rows.Cast<DataRow>()
                                             where r[LinkEntity.LinkGroupKey].Equals(capturedLinkGroupRow[LinkGroupEntity.LinkGroupKey])
                                             select r;

          foreach (DataRow linkRow in linksToCopy)
          {
            DataRow destinationLinkRow = destination.Tables["Link"].NewRow();
            // Each link gets a new key. The remaining columns, including the create and update
            // staff keys, are copied as they are.
            destinationLinkRow[LinkEntity.LinkKey] =
              dataService.AllocateUniqueIdentifier(LinkEntity.Instance);
            destinationLinkRow[LinkEntity.LinkGroupKey] = destinationLinkGroupKey;
            destinationLinkRow[LinkEntity.Comment] = linkRow[LinkEntity.Comment];
            destinationLinkRow[LinkEntity.CreateMachineName] = linkRow[LinkEntity.CreateMachineName];
            destinationLinkRow[LinkEntity.Description] = linkRow[LinkEntity.Description];
            destinationLinkRow[LinkEntity.LinkTypeKey] = linkRow[LinkEntity.LinkTypeKey];
            destinationLinkRow[LinkEntity.Sort] = linkRow[LinkEntity.Sort];
            destinationLinkRow[LinkEntity.Target] = linkRow[LinkEntity.Target];
            destinationLinkRow[LinkEntity.CreateStaffKey] = linkRow[LinkEntity.CreateStaffKey];
            destinationLinkRow[LinkEntity.UpdateStaffKey] = linkRow[LinkEntity.UpdateStaffKey];
            destination.Tables["Link"].Rows.Add(destinationLinkRow);

            // Only interaction links have Interaction_Link rows to copy.
            if (linkRow.Field<LinkType>(LinkEntity.LinkTypeKey) == LinkType.Interaction)
            {
              DataRow row = linkRow;
              IEnumerable<DataRow> tickets = from r in source.Tables["Interaction_Link"]
                                                        .Rows.Cast<DataRow>()
                                             where r[InteractionLinkEntity.LinkKey]
                                               .Equals(row[LinkEntity.LinkKey])
                                             select r;
              foreach (DataRow ticket in tickets)
              {
                DataRow destinationTicketRow = destination.Tables["Interaction_Link"]
                                                          .NewRow();
                // The copy uses the new link's key but keeps the same InteractionKey, so the
                // copied link points at the same interactions.
                destinationTicketRow[InteractionLinkEntity.LinkKey] =
                  destinationLinkRow[LinkEntity.LinkKey];
                destinationTicketRow[InteractionLinkEntity.InteractionKey] =
                  ticket[InteractionLinkEntity.InteractionKey];
                destination.Tables["Interaction_Link"].Rows.Add(destinationTicketRow);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// For each relation whose parent is parentTable, copies the child rows of parentKey into
    /// destination through CopySourceRow. Each copy gets a new primary key and has its foreign key
    /// set to newKey. Only the first column of each relation is used. The copy goes one level deep,
    /// because the keys that CopySourceRow returns are not followed further.
    /// </summary>
    public static void CopyChildRows(ICommonDataService dataService,
                                     DataSet sourceDataSet,
                                     DataSet destinationDataSet,
                                     string parentTable,
                                     int parentKey,
                                     IEnumerable<string> excludeTables,
                                     int newKey)
    {
      IEnumerable<Tuple<string, DataColumn[], DataColumn[], string>> relations =
        from relation in sourceDataSet.Relations.Cast<DataRelation>()
        where relation.ParentTable.TableName == parentTable
        select new Tuple<string, DataColumn[], DataColumn[], string>(relation.ChildTable.TableName,
                                                                     relation.ParentColumns,
                                                                     relation.ChildColumns,
                                                                     relation.RelationName);

      foreach (var relation in relations)
      {
        // Children are selected by an expression that compares the relation's first child column
        // with parentKey, using DataSetExpressionFormatter to build the filter text.
        if (!excludeTables.Contains(relation.Item1))
        {
          // Make sure we don't copy the wrong children
          DataRow[] children =
            sourceDataSet.Tables[relation.Item1].Select(
              string.Format(new DataSetExpressionFormatter(),
                            "{0:@} = {1}",
                            relation.Item3[0],
                            parentKey));
          if (children.Length != 0)
          {
            foreach (DataRow child in children)
            {
              // Example: a child of source parent 10 copied with newKey -3 gets a new key of its
              // own and -3 in its parent column.
              CopySourceRow(dataService,
                            child,
                            destinationDataSet.Tables[relation.Item1],
                            relation.Item3[0].ColumnName,
                            newKey);
            }
          }
          // Tables which are referenced but are not parents, as in the case of App_Last_Accessed on Staff
          string columnName = relation.Item2[0].ColumnName;
          // copiedKeys is deferred, so it reads the destination table again for each source row
          // that the next query checks.
          IEnumerable<object> copiedKeys = destinationDataSet.Tables[parentTable].Rows.Cast<DataRow>().Select(s => s[columnName]);
          // Source parent rows other than parentKey whose key is not yet in the destination are
          // merged in unchanged, keeping their original keys and row states.
          DataRow[] nonDependentParents = (from r in sourceDataSet.Tables[parentTable].Rows.Cast<DataRow>()
                                           where !r[columnName].Equals(parentKey) && !copiedKeys.Contains(r[columnName])
                                           select r).ToArray();
          destinationDataSet.Merge(nonDependentParents);
        }
      }
    }

    /// <summary>
    /// Adds a copy of sourceRow to destinationTable with a new primary key and with column
    /// sourcePrimaryKey set to newId, and returns the new key. In the callers shown, that column is
    /// the foreign key to the parent. When no entity is known for the table, nothing is added and
    /// -999999 is returned.
    /// </summary>
    public static int CopySourceRow(ICommonDataService dataService,
                                    DataRow sourceRow,
                                    DataTable destinationTable,
                                    string sourcePrimaryKey,
                                    object newId)
    {
      dataService.TryGetEntity(destinationTable.TableName, out IEntity info);

      int newItemKey = -999999;

      if (info != null)
      {
        string primaryKeyColumnName = info.PrimaryKeyName;
        DataRow destinationRow = destinationTable.NewRow();
        // All values are copied first, then the key and the parent column are overwritten.
        destinationRow.ItemArray = sourceRow.ItemArray;
        if (info.PrimaryKeyAutoNumberOverride.HasValue)
        {
          if (!info.PrimaryKeyAutoNumberOverride.Value)
          {
            destinationRow[primaryKeyColumnName] = dataService.AllocateUniqueIdentifier(info);
          }
          else
          {
            // The provisional key is one below minus the count of live rows with a negative key.
            // Example: live keys 5, -1 and -2 give 0 - 2 - 1 = -3. Deleted rows are skipped
            // because reading their values throws.
            int lowerCount = 0 - destinationTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Count(r => (int)r[primaryKeyColumnName] < 0) - 1;
            destinationTable.Columns[primaryKeyColumnName].ReadOnly = false; // regardless of original state, reset to writable
            destinationRow[primaryKeyColumnName] = lowerCount;
          }
        }
        else
        {
          // clean up columns being deleted
          int lowerCount = 0 - destinationTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Count(r => (int)r[primaryKeyColumnName] < 0) - 1;
          destinationTable.Columns[primaryKeyColumnName].ReadOnly = false; // regardless of original state, reset to writable
          destinationRow[primaryKeyColumnName] = lowerCount;
        }
        // The parent column takes the caller's new parent key. This runs after the key assignment.
        destinationRow[sourcePrimaryKey] = newId;
        // The key is read back from the row, so the return value matches whichever numbering
        // branch ran.
        newItemKey = (int)destinationRow[primaryKeyColumnName];
        destinationTable.Rows.Add(destinationRow);
      }

      return newItemKey;
    }

    /// <summary>
    /// Merges whole source tables that lie no deeper than fromEntity's table in the relation
    /// hierarchy, shallowest first. fromEntity's own table and excludeTables are left out. Example:
    /// tables A (no parents), B (child of A) and C (child of B) with fromEntity C merge A and then
    /// B. Any other table at depth 0 or 1 is merged too, since only depth is compared.
    /// </summary>
    public static void CopyMasterData(DataSet source,
                                      DataSet destination,
                                      IEntity fromEntity,
                                      IEnumerable<string> excludeTables)
    {
      IEnumerable<Tuple<DataTable, int>> tableHierarchy = from t in source.Tables.Cast<DataTable>()
                                                          where !excludeTables.Contains(t.TableName)
                                                          select new Tuple<DataTable, int>(t, FindDepth(t));

      // Max throws InvalidOperationException when fromEntity's table is missing or excluded,
      // because the sequence is then empty.
      int rowTableHierarchalLevel = (from t in tableHierarchy where t.Item1.TableName == fromEntity.TableName select t.Item2).Max();

      // Ordering by depth merges parent tables before their children.
      IEnumerable<DataTable> sortedDataTablesToCopy = from t in tableHierarchy.OrderBy(s => s.Item2)
                                                      where t.Item2 <= rowTableHierarchalLevel
                                                            && t.Item1.TableName != fromEntity.TableName
                                                      select t.Item1;
      foreach (DataTable dataTable in sortedDataTablesToCopy)
      {
        destination.Merge(dataTable);
      }
    }

    /// <summary>
    /// Returns the length of the longest chain of parent relations above the table. It is 0 with no
    /// parents, otherwise 1 plus the deepest parent's depth.
    /// </summary>
    private static int FindDepth(DataTable table)
    {
      var depth = 0;
      if (table.ParentRelations.Cast<DataRelation>().Count() != 0)
      {
        depth = (from r in table.ParentRelations.Cast<DataRelation>()
                 select 1 + FindDepth(r.ParentTable)).Max();
      }
      return depth;
    }

    /// <summary>
    /// Only when newContact is true, overwrites the destination contact's fields with the source
    /// contact's and deletes its phone, address, email and category rows. It then copies the source
    /// contact's children, custom values and links onto destinationContactKey. When newContact is
    /// false, nothing changes.
    /// </summary>
    public static void CopyContacts(ICommonDataService dataService,
                                    DataSet source,
                                    DataSet destination,
                                    int sourceContactKey,
                                    int destinationContactKey,
                                    bool newContact,
                                    bool copyAdditionalContacts)
    {
      if (newContact)
      {
        // These columns identify or classify the destination contact and are never overwritten.
        // Read-only columns are skipped as well.
        string[] excludeFields = { "contact_KEY", "contact_id", "contact_guid", "contact_type_KEY", "file_as" };

        // Both contacts are found by primary key in their own set's Contact table.
        DataRow sourceRow = source.Tables["Contact"].Rows.Find(sourceContactKey);
        DataRow destinationRow = destination.Tables["Contact"].Rows.Find(destinationContactKey);

        //If we don't clear the Fileas... we may have a constraint problem
        destinationRow["file_as"] = string.Empty;

        //Clear Existing Data... and update
        var existingRelations = destination.Tables["Contact_Phone"].Rows.Cast<DataRow>()
         .Concat(destination.Tables["Contact_Address"].Rows.Cast<DataRow>())
         .Concat(destination.Tables["Contact_Email"].Rows.Cast<DataRow>())
         .Concat(destination.Tables["Contact_Contact_Category"].Rows.Cast<DataRow>())
         .Where(r => r.RowState != DataRowState.Deleted && r.Field<int>("contact_KEY") == destinationContactKey)
         .ToList();

        // The old related rows are deleted before the source's rows are copied, so they do not
        // remain beside the copies.
        existingRelations.ForEach(r => r.Delete());

        List<DataColumn> copiableColumns = destination.Tables["Contact"].Columns.Cast<DataColumn>().Where(c => !excludeFields.Contains(c.ColumnName) && !c.ReadOnly).ToList();

        copiableColumns.ForEach(c =>
        {
          destinationRow[c.ColumnName] = sourceRow[c.ColumnName];
        });

        // The destination keeps its own contact type, because contact_type_KEY is excluded above.
        // portal_user_KEY is cleared when the destination type supports net client or net staff
        // but the source type does not.
        ContactType contactType = sourceRow.Field<ContactType>("contact_type_KEY");
        ContactType destinationContactType = destinationRow.Field<ContactType>("contact_type_KEY");
        if ((ContactTypes.SupportsNetClient(destinationContactType)
              && !ContactTypes.SupportsNetClient(contactType))
            || (ContactTypes.SupportsNetStaff(destinationContactType)
                && !ContactTypes.SupportsNetStaff(contactType)))
        {
          destinationRow["portal_user_KEY"] = DBNull.Value;
        }

        // These tables are excluded from the child copy. Additional_Contact is also excluded when
        // copyAdditionalContacts is false.
        IEnumerable<string> entitiesToCopy = new[] { "Contact", "Client" };

        if (!copyAdditionalContacts)
        {
          entitiesToCopy = entitiesToCopy.Concat(new[] { "Additional_Contact" });
        }

        CopyChildRows(dataService, source,
                      destination,
                      "Contact",
                      sourceContactKey,
                      entitiesToCopy,
                      destinationContactKey);

        CopySourceCustomValues(dataService,
                               source,
                               destination,
                               "Contact",
                               sourceContactKey,
                               destinationContactKey);

        CopyLinks(dataService,
                  source,
                  destination,
                  "Contact",
                  sourceContactKey,
                  destinationContactKey);
      }
    }

    /// <summary>
    /// Copies every data-bound field found on page from source to destination, except fields named
    /// in excludeFields. For each UltraGrid, it replaces the destination's rows of the grid's table
    /// with copies from source. excludeFields does not apply to grids.
    /// </summary>
    public static void CopyFields(IDataService dataService,
                                  Control page,
                                  DataRow source,
                                  DataRow destination,
                                  IEnumerable<string> excludeFields)
    {
      IEnumerable<Control> bindableControls = GetBindableControls(page, new List<Control>());

      foreach (Control control in bindableControls)
      {
        if (control is UltraGrid grid)
        {
          string dataMember = grid.DataMember;
          // A relation-path DataMember keeps only the text between "FK_" and the first "__".
          // Example: "Project.FK_Task__Project" becomes "Task".
          if (dataMember.Contains("FK_"))
          {
            int startOfTable = dataMember.IndexOf("FK_", StringComparison.Ordinal);
            int endOfTable = dataMember.IndexOf("__", StringComparison.Ordinal);
            dataMember = dataMember.Substring(startOfTable + 3, endOfTable - (startOfTable + 3));
          }
          // Both rows are read with the source table's primary key name, so the destination row
          // must have a column of that name.
          dataService.TryGetEntity(source.Table.TableName, out IEntity sourceEntity);
          string key = sourceEntity.PrimaryKeyName;
          DeleteExistingAndCopyFromSource(dataService,
                                          dataMember,
                                          source,
                                          key,
                                          (int)source[key],
                                          destination.Table.DataSet,
                                          (int)destination[key]);
        }
        else
        {
          foreach (Binding binding in control.DataBindings)
          {
            string field = binding.BindingMemberInfo.BindingField;
            if (!excludeFields.Contains(field))
            {
              // This is rather hacky, the issue is 2-fold, the copy technique doesn't work, and the selection process doesn't work
              // in the use-case where we have a SaveRequested handler user JObject
              if (((BindingsCollection)control.DataBindings)[0].DataSource is ModelBase)
              {
                // Model-bound values are copied through the model's property. Two new model
                // instances are created with parameterless constructors and pointed at the source
                // and destination rows through DataSourceRow.
                Type modelType = ((BindingsCollection)control.DataBindings)[0].DataSource.GetType();
                object dataSource = Activator.CreateInstance(modelType);
                object destinationSource = Activator.CreateInstance(modelType);
                PropertyInfo sourceRowProperty = modelType.GetProperty("DataSourceRow");
                sourceRowProperty.SetValue(dataSource, source, null);
                sourceRowProperty.SetValue(destinationSource, destination, null);
                PropertyInfo prop = modelType.GetProperty(field);
                prop.SetValue(destinationSource, prop.GetValue(dataSource, null), null);
              }
              else
              {
                // With a plain DataRow binding, the column named by the bound field is copied
                // directly.
                destination[field] = source[field];
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Collects control and all its descendants into controlCollection, then returns the ones that
    /// have data bindings or are UltraGrids. The result is a deferred query over the shared list,
    /// which the recursive calls fill.
    /// </summary>
    private static IEnumerable<Control> GetBindableControls(this Control control, List<Control> controlCollection)
    {
      if (controlCollection == null)
      {
        controlCollection = new List<Control>();
      }
      controlCollection.Add(control);
      if (control.HasChildren)
      {
        // Bubble up children
        IEnumerable<Control> childControls = from c in control.Controls.Cast<Control>()
                                             where c.HasChildren
                                             select c;

        // Children that have children are visited first, each adding itself and its subtree.
        // Childless children are added afterwards, so the list does not follow the order of the
        // Controls collection.
        childControls.ToList()
                     .ForEach(c => GetBindableControls(c, controlCollection));

        controlCollection.AddRange(from c in control.Controls.Cast<Control>()
                                   where !c.HasChildren
                                   select c);
      }

      return (from t in controlCollection
              where t.DataBindings.Count > 0
                    ||
                    t is UltraGrid
              select t);
    }

    /// <summary>
    /// Replaces the destination rows of startWith that belong to destinationKey with copies of the
    /// source rows whose keyName equals sourceKey, then does the same for the children of each
    /// child relation. It returns, per table, a map from source key to new key. It returns null
    /// when the source DataSet has no startWith table.
    /// </summary>
    public static Dictionary<string,
      Dictionary<int, int>> DeleteExistingAndCopyFromSource(IDataService dataService,
                                                            string startWith,
                                                            DataRow sourceRow,
                                                            string keyName,
                                                            int sourceKey,
                                                            DataSet destination,
                                                            int destinationKey,
                                                            IEnumerable<string> excludeTables = null)
    {
      excludeTables = excludeTables ?? Enumerable.Empty<string>();
      var source = sourceRow.Table.DataSet;

      var mapping = new Dictionary<string, Dictionary<int, int>>();

      // Check to see if the relation exists, if not return
      if (!source.Tables.Contains(startWith))
      {
        return null;
      }

      dataService.TryGetEntity(startWith, out IEntity startEntity);

      // Constraints stay off while rows are deleted and added again. Turning them back on at the
      // end validates the result.
      destination.EnforceConstraints = false;

      // Deferred query, evaluated when ReplaceDestinationRows builds its map.
      IEnumerable<DataRow> existingRow = from r in source.Tables[startWith].Rows.Cast<DataRow>()
                                         where r[keyName].Equals(sourceKey)
                                         select r;

      IEnumerable<DataRelation> childRelations = from r in source.Relations.Cast<DataRelation>()
                                                 where r.ParentTable.TableName.Equals(startWith)
                                                       && !excludeTables.Contains(r.ChildTable.TableName)
                                                 select r;

      // delete all child rows
      foreach (var childRelation in childRelations)
      {
        // Select with no filter returns every row, so all rows of each child table in destination
        // are deleted, not only those under destinationKey.
        var rows = destination.Tables[childRelation.ChildTable.TableName].Select();
        foreach (var row in rows)
        {
          row.Delete();
        }
      }

      // parentMapping maps each source key of startWith to the key of its copy in destination.
      Dictionary<int, int> parentMapping = ReplaceDestinationRows(
        dataService,
        startWith,
        destination,
        keyName,
        startEntity.PrimaryKeyName,
        existingRow,
        destinationKey);

      mapping.Add(startEntity.TableName, parentMapping);

      foreach (var childRelation in childRelations)
      {
        string child = childRelation.ChildTable.TableName;
        var parentColumnName = childRelation.ParentColumns[0].ColumnName;

        // Reads the same source rows as existingRow, since the relation's parent table is
        // startWith.
        IEnumerable<DataRow> rowsToBeInserted = from r in source.Tables[childRelation.ParentTable.TableName].Rows.Cast<DataRow>()
                                                where r[keyName].Equals(sourceKey)
                                                select r;
        Dictionary<int, int> childKeyMapping;
        if (!mapping.TryGetValue(child, out childKeyMapping))
        {
          childKeyMapping = new Dictionary<int, int>();
          mapping.Add(child, childKeyMapping);
        }

        foreach (DataRow dataRow in rowsToBeInserted)
        {
          IEnumerable<DataRow> rows = dataRow.GetChildRows(childRelation);

          // Each child copy's foreign key is the new key of its copied parent, looked up by the
          // source parent's key. Example: source parent 10 copied as -3 makes the copies of its
          // children point at -3.
          var map = ReplaceDestinationRows(dataService,
                                           child,
                                           destination,
                                           childRelation.ChildColumns[0].ColumnName,
                                        childRelation.ChildTable.PrimaryKey[0].ColumnName,
                                           rows,
                                           parentMapping[(int)dataRow[parentColumnName]]);
          // Maps from several parents are combined into one map per table. A repeated source key
          // keeps the last value.
          foreach (var pair in map)
          {
            childKeyMapping[pair.Key] = pair.Value;
          }
        }
      }
      destination.EnforceConstraints = true;

      return mapping;
    }

    /// <summary>
    /// Copies each source row into table startWith with parentKeyName set to destinationKey, then
    /// deletes the destination rows that had that value before. It returns a map from each source
    /// primary key to the key of its copy.
    /// </summary>
    private static Dictionary<int, int> ReplaceDestinationRows(IDataService dataService,
                                                               string startWith,
                                                               DataSet destination,
                                                               string parentKeyName,
                                                               string tableKeyName,
                                                               IEnumerable<DataRow> primarySourceRow,
                                                               int destinationKey)
    {
      // These rows are selected before the copies are added, so only the earlier rows are deleted
      // at the end.
      DataRow[] primaryDestinationRows = destination.Tables[startWith].Select(string.Format(new DataSetExpressionFormatter(),
                                                            "{0:@} = {1}",
                                                            parentKeyName,
                                                            destinationKey));

      // ToDictionary runs at once, so every copy is added here. A duplicate source key throws
      // ArgumentException.
      var map = primarySourceRow.ToDictionary(
        dataRow => (int)dataRow[tableKeyName],
        dataRow => CopySourceRow(dataService, dataRow, destination.Tables[startWith], parentKeyName, destinationKey));

      foreach (DataRow row in primaryDestinationRows)
      {
        row.Delete();
      }
      return map;
    }
  }
}
