using System.Windows.Forms;

using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;

namespace TelveTro.Common.Controls.IUI {
}
