using Infragistics.Win;

namespace TelveTro.Common.Controls.IUI.MemoryImage {
}
