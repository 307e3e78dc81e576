// Stand-in for the outside grid-toolkit library's per-namespace resource classes (not served by any registry): written
// from this program's calls. The program finds each by name (reflection) and sets custom strings on its Customizer;
// internal, so the name clashes with no project class.
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDock { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinExplorerBar { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinSchedule { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinTabbedMdi { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinTabControl { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinToolbars { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinTree { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
