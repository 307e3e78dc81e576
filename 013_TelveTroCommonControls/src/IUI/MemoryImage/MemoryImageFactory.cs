using System.Data.Odbc;

using TelveTro.Common.DataService;

namespace TelveTro.Common.Controls.IUI.MemoryImage {
}
