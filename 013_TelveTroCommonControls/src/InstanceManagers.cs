// Missing from the tree: written from this program's calls.
using TelveTro.Common.Services;

namespace TelveTro.Common.Controls
{
    /// <summary>Program-wide instances that the start hands in and the controls read.</summary>
    public static class InstanceManagers
    {
        /// <summary>The shell setup of the running program (its title, icon, log-in events); null until the start sets it.</summary>
        public static ApplicationShellSetupBase ApplicationShellSetupBase { get; set; }
    }
}
