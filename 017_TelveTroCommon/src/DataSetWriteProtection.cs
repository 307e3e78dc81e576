using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace TelveTro.Common;

/// <summary>
/// A utility for protecting a DataSet from changes to the structure of its table collection and the content of
/// any of its contained tables.
/// </summary>
/// <remarks>
/// <para>
/// The intended usage is to create a new instance of this class in a using-statement wrapped around a block of code.
/// Within this block, no changes to the structure or content of the table collection are allowed. Any such changes
/// cause an exception. This class checks only registered tables at the time the instance is constructed.
/// </para>
/// <para>
/// This code may be useful for debugging. Perhaps some other process is causing unwanted changes in some critical
/// dataset that you'd like a heads-up about. To use this, simply wrap the suspected code in this class and the
/// exception will be thrown close to the offending code. This may help narrow down the suspect area.
/// </para>
/// </remarks>
public class DataSetWriteProtection : Disposable
{
    /// <summary>
    /// The tables are snapshotted at construction. Tables added later are not watched for row
    /// changes, but adding one is itself blocked.
    /// </summary>
    private readonly DataTableCollection _tables;
    private readonly List<DataTable> _registeredTables;

    public DataSetWriteProtection(DataSet dataSet)
    {
        _tables = dataSet.Tables;
        // ToList copies the list, so Unregister detaches from exactly the tables that Register
        // attached to.
        _registeredTables = _tables.Cast<DataTable>().ToList();
        Register();
    }

    private void Register()
    {
        // CollectionChanging fires before the change, so throwing here prevents the add or remove
        // from happening.
        _tables.CollectionChanging += PreventTablesCollectionChanging;
        foreach (var table in _registeredTables)
        {
            table.RowChanging += PreventRowChanging;
            table.RowDeleting += PreventRowChanging;
            table.TableClearing += PreventTableClearing;
        }
    }

    private void Unregister()
    {
        // Unregister undoes Register handler by handler, so the dataset is left without these
        // handlers once disposed.
        foreach (var table in _registeredTables)
        {
            table.RowChanging -= PreventRowChanging;
            table.RowDeleting -= PreventRowChanging;
            table.TableClearing -= PreventTableClearing;
        }
        _tables.CollectionChanging -= PreventTablesCollectionChanging;
    }

    private static void PreventRowChanging(object sender, DataRowChangeEventArgs e)
    {
        // RowChanging and RowDeleting fire before the row is committed, so the exception aborts the change. Adds,
        // deletes and edits are all blocked.
        var message = e.Action.ToString() + " of rows in table " + e.Row.Table.TableName + " not allowed at this time.";
        throw new InvalidOperationException(message);
    }

    private static void PreventTableClearing(object sender, DataTableClearEventArgs e)
    {
        var message = "Clear of rows in table " + e.TableName + " not allowed at this time.";
        throw new InvalidOperationException(message);
    }

    private static void PreventTablesCollectionChanging(object sender, CollectionChangeEventArgs e)
    {
        var message =
            e.Action.ToString() + " of table " + ((DataTable)e.Element).TableName + " not allowed at this time.";
        throw new InvalidOperationException(message);
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // Handlers are only detached on an explicit Dispose. From the finalizer path, the
            // managed tables may already be gone.
            if (disposing)
                Unregister();
        }
        finally
        {
            // The base Dispose runs even if unregistering throws.
            base.Dispose(disposing);
        }
    }
}
