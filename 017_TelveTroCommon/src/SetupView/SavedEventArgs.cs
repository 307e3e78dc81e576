/*
 * Reports a save's key value and row; UpdateDataRow lets handlers replace the row afterwards.
 */
namespace TelveTro.Common.SetupView;

using System;
using System.Data;

public class SavedEventArgs : EventArgs
{
    public SavedEventArgs(object keyValue, DataRow dataRow)
    {
        KeyValue = keyValue;
        DataRow = dataRow;
    }

    public object KeyValue { get; private set; }
    public DataRow DataRow { get; private set; }

    public void UpdateDataRow(DataRow dataRow)
    {
        DataRow = dataRow;
    }
}
