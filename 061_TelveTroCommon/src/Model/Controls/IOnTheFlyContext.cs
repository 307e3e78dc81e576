/*
 * Carries an on-the-fly operation's table, key value, new item text, operation kind and entity,
 * plus an extra-data dictionary and id column name that are get-only.
 */
using System.Collections.Generic;
using TelveTro.Common.Constants;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Model.Controls
{
    public interface IOnTheFlyContext
    {
        string TableName { get; set; }
        object KeyValue { get; set; }
        string NewItem { get; set; }
        OnTheFlyOperations OnTheFlyOperation { get; set; }
        IEntity Entity { get; set; }
        Dictionary<string, object> ExtraData { get; }
        string IdColumnName { get; }
    }
}
