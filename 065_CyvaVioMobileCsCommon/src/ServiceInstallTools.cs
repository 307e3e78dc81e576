/*
 * Installs or uninstalls the calling assembly as a service through AssemblyInstaller, reports the
 * outcome in a WPF message box, and returns whether it succeeded. Both operations build the
 * installer with GetInstaller, which names the log file after the executable. Installation runs
 * Install then Commit and rolls back on failure using the same state dictionary.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Windows;

namespace CyvaVio.MobileCs.Common
{
    public static class ServiceInstallTools
    {
        private static AssemblyInstaller GetInstaller(string executableFileName)
        {
            // Example: "MyService.exe" gives the argument "/logFile=MyService.log". UseNewContext
            // gives the installer a new install context built from this command line.
            var result = new AssemblyInstaller(executableFileName, null)
            {
                UseNewContext = true,
                CommandLine = new[] { $"/logFile={Path.GetFileNameWithoutExtension(executableFileName)}.log" }
            };

            return result;
        }

        public static bool InstallService()
        {
            // GetCallingAssembly is the assembly of the method that called InstallService. Only
            // its bare file name is kept.
            var executableFileName = Path.GetFileName(Assembly.GetCallingAssembly().Location);

            using (var installer = GetInstaller(executableFileName))
            {
                // Install records its state in this dictionary, and Commit and Rollback read it
                // back, so the same instance must be passed to all three.
                IDictionary state = new Hashtable();
                try
                {
                    installer.Install(state);
                    installer.Commit(state);
                    MessageBox.Show($"{executableFileName} installed succesfully.", executableFileName);
                    return true;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show($"Error installing {executableFileName}, {ex.Message}",
                        executableFileName, MessageBoxButton.OK, MessageBoxImage.Error);
                    installer.Rollback(state);
                    return false;
                }
            }
        }

        public static bool UninstallService()
        {
            var executableFileName = Path.GetFileName(Assembly.GetCallingAssembly().Location);
            try
            {
                // Failures while creating the installer are also caught here and reported as an
                // uninstall error.
                using (var installer = GetInstaller(executableFileName))
                {
                    IDictionary state = new Hashtable();
                    installer.Uninstall(state);
                    MessageBox.Show($"{executableFileName} uninstalled succesfully.", executableFileName);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show($"Error uninstalling {executableFileName}, {ex.Message}",
                    executableFileName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }
    }
}
