// Stand-in for the outside grid-toolkit library's per-namespace resource classes and its assembly names (not served by
// any registry): written from this program's calls. The program finds each resources class by the toolkit's
// assembly-qualified name (the toolkit ships a part per assembly, Infragistics4.<part>.v11.2) and sets custom strings
// on its Customizer. The stand-in holds those parts in two assemblies, so a request for a toolkit assembly name is
// answered with the stand-in assembly that holds that part's namespace. Internal, so the names clash with no project class.
using System;
using System.Linq;
using System.Reflection;
using Infragistics.Shared;

namespace System.Runtime.CompilerServices { internal sealed class ModuleInitializerAttribute : Attribute { } }

namespace Infragistics.Shared
{
    internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); }

    internal static class ToolkitAssemblyNames
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Answer() => AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
        {
            var name = new AssemblyName(e.Name).Name;
            if (!name.StartsWith("Infragistics4.", StringComparison.Ordinal) || !name.EndsWith(".v11.2", StringComparison.Ordinal)) return null;
            var part = "Infragistics" + name.Substring(13, name.Length - 19);
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name.StartsWith("Infragistics.", StringComparison.Ordinal) && a.GetTypes().Any(t => t.Namespace == part));
        };
    }
}
namespace Infragistics.Win { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.Misc { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinDataSource { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinEditors { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
namespace Infragistics.Win.UltraWinStatusBar { internal static class Resources { public static ResourceCustomizer Customizer { get; } = new ResourceCustomizer(); } }
