/*
 * Event arguments that carry the data set of changes from an update to event handlers.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Core.Facade
{
  public class UpdatedEventArgs : EventArgs
  {
    private DataSet _changes;

    public UpdatedEventArgs()
    {
    }

    public DataSet Changes
    {
      get
      {
        return _changes;
      }
      set
      {
        _changes = value;
      }
    }
  }
}
