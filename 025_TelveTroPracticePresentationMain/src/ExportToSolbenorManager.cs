/*
 * Launches an external export executable and passes it a sync request over an anonymous pipe.
 * GetValue finds the executable, preferring a configured file that exists over a registry lookup.
 * IsAvailable adds a brand check. Start spawns the process, writes "SYNC", waits for it to be
 * read, then writes one line of connection arguments.
 */
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Server;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.Main
{
    /// <summary>
    /// Manager for the dispatch of sync events to the
    /// PracticeToSolbenor export program.
    /// </summary>
    public class ExportToSolbenorManager
    {
        private const string Path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\PracticeToSolbenor.exe";
        private const string Key = "";

        /// <summary>
        /// Retrieves the location of the PracticeToSolbenor export server
        /// </summary>
        /// <returns>Path to the PracticeToSolbenor executable, or null if
        /// it is not present in the registry.</returns>
        private static string GetValue()
        {
            // The configured path is used only when it is non-empty and names an existing file;
            // otherwise the registry value is used, and a non-string value yields null.
            var path = AppConfigFile.GetKeyData("ExportToSolbenorPath", null);
            
            if(!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                return path;
            }
            
            object value;
            return ComputerInfo.TryGetRegistryKey(Path, Key, out value) ? value as string : null;
        }

        /// <summary>
        /// Determine whether the export tool is available on this machine
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                string brand = BrandManager.BrandId;
                return (brand == "CS" || brand == "DT") && !String.IsNullOrEmpty(GetValue());
            }
        }

        /// <summary>
        /// Start the export tooling automatically.  
        /// </summary>
        public static void Start()
        {
            var path = GetValue();

            // With no executable found, Start returns quietly without telling the caller.
            if(string.IsNullOrEmpty(path)) return;
            
            var process = new Process();
            process.StartInfo.FileName = path;

            // The child gets the pipe's client handle string as its only command-line argument;
            // the handle is inheritable so the spawned process can open it, which needs
            // UseShellExecute false.
            using(var pipeServer = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable))
            {
                process.StartInfo.Arguments = pipeServer.GetClientHandleAsString();
                process.StartInfo.UseShellExecute = false;
                process.Start();
                
                // Dropping the server's copy of the client handle after launch leaves the child as
                // sole owner, so a closed child end shows up as a broken pipe.
                pipeServer.DisposeLocalCopyOfClientHandle();
                try
                {
                    using(var sw = new StreamWriter(pipeServer))
                    {
                        sw.AutoFlush = true;
                        sw.WriteLine("SYNC");
                        // Blocks until the child has read the SYNC line before the arguments are
                        // sent.
                        pipeServer.WaitForPipeDrain();

                        // Arguments go as one "||"-joined line, e.g.
                        // "--ConnectionString||<conn>||--FirmId||42||--Domain||<url>"; the Domain
                        // pair is added only when a URL is configured.
                        StringBuilder connStringArgument = new StringBuilder();
                        connStringArgument.Append("--ConnectionString");
                        connStringArgument.Append("||");
                        AsyncDataService dataService = (AsyncDataService)ServiceManager.CurrentDataService;
                        connStringArgument.Append(dataService.ConnectionString);

                        // The skip-check setting sends the literal "ANY" instead of the license
                        // firm id, which is otherwise formatted with invariant culture.
                        string firmId = AppConfigFile.GetKeyData("ExportToSolbenorSkipFirmIdCheck", false) ? "ANY" : dataService.License.FirmId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        connStringArgument.Append("||");
                        connStringArgument.Append("--FirmId");
                        connStringArgument.Append("||");
                        connStringArgument.Append(firmId);

                        string solbenorUrl = PracticeAppConfigFile.SolbenorWebServiceUrl;
                        if (!String.IsNullOrEmpty(solbenorUrl))
                        {
                            connStringArgument.Append("||");
                            connStringArgument.Append("--Domain");
                            connStringArgument.Append("||");
                            connStringArgument.Append(solbenorUrl);
                        }
                        sw.WriteLine(connStringArgument.ToString());
                    }
                }
                catch (IOException ex)
                {
                    // Pipe IO failures are logged as warnings and not rethrown; other exception
                    // types are not caught here.
                    Logger.Warning(ex);
                }
            }
        }
    }
}
