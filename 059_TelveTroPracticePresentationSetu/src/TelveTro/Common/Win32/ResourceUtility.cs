using System;
using System.Reflection;

namespace TelveTro.Common.Win32
{
    /// <summary>
    /// Finds the module files that native resources are read from.
    /// </summary>
    public static class ResourceUtility
    {
        /// <summary>
        /// The file the assembly was loaded from. An assembly loaded from bytes has no file and
        /// is refused.
        /// </summary>
        public static string GetModuleNameFromAssemblyChecked(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            string location = assembly.Location;
            if (string.IsNullOrEmpty(location))
            {
                throw new ArgumentException("The assembly was not loaded from a file.", nameof(assembly));
            }

            return location;
        }
    }
}
