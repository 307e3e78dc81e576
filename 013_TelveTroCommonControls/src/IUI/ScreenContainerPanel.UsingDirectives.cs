using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.AppStyling;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

using TelveTro.Common.Controls.CommonShell;

namespace TelveTro.Common.Controls.IUI {
}
