using TelveTro.Common;
using TelveTro.Practice.DataImport;
using TelveTro.PracticeSchema;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PCS
{
    /// <summary>
    /// ImportCommand Command to update the data in a firm's database from an XML file
    /// </summary>
    internal class ImportCommand : CommandBase, ICommand
    {

        public ImportCommand()
            : base("import", PCSStrings.ImportCommand_Description)
        {
        }

        void Usage()
        {
            Console.WriteLine(Description);
            Console.WriteLine(
                StringFormatter.Format(PCSStrings.ImportCommand_Usage,
                Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                "-catalog",
                "-staffid",
                "-password",
                "-file",
                "-server",
                "-v",
                Name));
        }

        /// <summary>
        /// Exit code when the command failed
        /// </summary>
        const int ExitFailure = 2;
        /// <summary>
        /// Exit code when the command ran successfully
        /// </summary>
        const int ExitSuccess = 0;
        /// <summary>
        /// Exit code when the command was canceled or stopped due to errors
        /// </summary>
        const int ExitWarnings = 1;


        /// <summary>
        /// Processes XML data
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public int Execute(System.Collections.Generic.IEnumerable<string> args)
        {
            // Validate Command line
            var commandParameters = new ImportCommandParameters(args);

            if (commandParameters.Help)
            {
                Usage();
                return ExitWarnings;
            }

            // Read XML
            string xmlToProcess = File.ReadAllText(commandParameters.path);
            
            // Validate file action is required - if none, don't even login!
            if (string.IsNullOrEmpty(xmlToProcess))
            {
                if (commandParameters.verbose)
                {
                    Console.WriteLine(PCSStrings.ImportCommand_NoXmlFound, commandParameters.path);
                }
                return ExitSuccess;
            }
            // Set up services
            IDataService dataService = null;
            // Any exception from logon, processing or logoff comes up through Execute; when
            // processing throws, the teardown below does not run.
            Execute(() =>
            {
                dataService = TelveTro.Practice.DataImport.PracticeCS.SetupServices(Program.ProductName, null,
                    commandParameters.server, commandParameters.catalog, commandParameters.staffId, commandParameters.password);
            }, commandParameters.verbose, PCSStrings.ImportCommand_LoggingOn);

            // Setup XML Processor
            String error = null;
            var requestProcessor = new RequestProcessor(dataService);

            // Invoke updates
            Execute(() =>
            {
                // A null or empty return means success; any other text is the error message
                // reported below.
                error = requestProcessor.ProcessRequest(xmlToProcess, true);
            }, commandParameters.verbose, PCSStrings.ImportCommand_ProcessingFile);
            int returnValue;
            if (!string.IsNullOrEmpty(error))
            {
                if (commandParameters.verbose)
                {
                   // Detailed row errors come from the data set the processor last updated, and
                   // they are printed only in verbose mode.
                   foreach (var message in DataSetTools.GetErrors(requestProcessor.LastUpdatedDataSet))
                    {
                       Console.WriteLine(message.TrimEnd());
                    }
                   Console.WriteLine();
                }
                Console.WriteLine(PCSStrings.ImportCommand_Failed, error);
                returnValue = ExitWarnings;
            }
            else
            {
                if (commandParameters.verbose)
                {
                    Console.WriteLine(PCSStrings.ImportCommand_Succeeded);
                }
                returnValue = ExitSuccess;
            }

            // Log off from the instance of sql server and the specific catalog
            Execute(() =>
            {
                PracticeCS.TearDownServices(dataService);
            }, commandParameters.verbose, PCSStrings.ImportCommand_LoggingOff);

            return returnValue;
        }

        /// <summary>
        /// Runs an action and, in verbose mode only, writes a label before it and its elapsed
        /// milliseconds after it; exceptions from the action pass straight through.
        /// </summary>
        private static void Execute(Action action, bool verbose, string message)
        {
            if (verbose)
                Console.Write(message);
            Stopwatch sw = Stopwatch.StartNew();
            action();
            sw.Stop();
            if (verbose)
                Console.WriteLine(PCSStrings.ImportCommand_Duration, sw.ElapsedMilliseconds);
        }
    }
}
