using System;
using System.Data.SqlClient;
using System.Globalization;

namespace zenvovia
{
    public partial class ftemplateio
    {
        /// <summary>
        /// Writes a template-store attribute only when its stored value differs (compared as
        /// invariant text); returns whether it was written.
        /// </summary>
        private bool set_attribute_if_changed(string name, object value)
        {
            object current = null;
            get_attribute(name, ref current);
            if (current != null && string.Equals(Convert.ToString(current, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.Ordinal))
                return false;

            // The write procedure is named after its reader, dp_Folder_attributes_get.
            AsyncSqlCommand cmd = this.sqlproc("dp_Folder_attributes_ins_upd");
            add_in_param<String>(cmd, "@name", name);
            add_in_param<object>(cmd, "@value", value);
            cmd.ExecuteNonQuery();
            return true;
        }
    }
}
