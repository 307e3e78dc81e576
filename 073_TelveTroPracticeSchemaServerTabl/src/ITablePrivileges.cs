/*
 * Describes privileges for one table: its name, the privileges for adding and deleting rows, and a
 * dictionary of per-column privileges keyed by string.
 */
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.TableModules;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface ITablePrivileges
    {
        string TableName { get; }
        Privilege AddPrivilege { get; }
        Privilege DeletePrivilege { get; }
        Dictionary<string, ColumnPrivileges> ColumnPrivileges { get; }
    }
}
