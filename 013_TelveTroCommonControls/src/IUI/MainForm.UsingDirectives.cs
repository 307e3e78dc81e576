using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

using TelveTro.Common.Security;

using Microsoft.Practices.CompositeUI.Commands;

using TelveTro.Common.Controls.CommonShell;

namespace TelveTro.Common.Controls.IUI {
}
