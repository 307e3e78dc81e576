/*
 * Base for shortcut group table modules. It fills a row's empty error with the first column error
 * found anywhere in its data set and leaves an existing row error unchanged.
 */
#region

using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema.TableModules;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules;

internal abstract class ShortcutGroupModuleBase : ServerTableModuleBase
{
    protected ShortcutGroupModuleBase(TableModuleBase tableModule, ServerTableModuleContext context) : base(tableModule, context) { }

    public override void ClarifyErrorMessages(DataRow row)
    {
        if (!string.IsNullOrEmpty(row.RowError))
        {
            return;
        }

        row.RowError = DataSetTools.GetFirstColumnError(row.Table.DataSet);
    }
}
