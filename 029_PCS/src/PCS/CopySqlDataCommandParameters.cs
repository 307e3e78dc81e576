using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PCS
{
    /// <summary>
    /// Parses the copy command's arguments; Help ends up true when any argument is unknown or any
    /// of the four required values is missing or blank.
    /// </summary>
    class CopySqlDataCommandParameters
    {
        /// <summary>
        /// Name of parameter to specify the data source for SELECT statement
        /// </summary>
        private const string SourceServerParameter = "-sourceServer";
        /// <summary>
        /// Name of parameter to specify the catalog for SELECT statement
        /// </summary>
        private const string SourceCatalogParameter = "-sourceCatalog";
        /// <summary>
        /// Name of parameter to specify the data source for INSERT statement.
        /// This is how you tell the command which database to update.
        /// </summary>
        private const string DestinationServerParameter = "-destinationServer";
        /// <summary>
        /// Name of parameter to specify the catalog target datasource for the INSERT statement
        /// </summary>
        private const string DestinationCatalogParameter = "-destinationCatalog";
        /// <summary>
        /// Bypass command line prompt before data copy
        /// </summary>
        private const string NopromptParameter = "-noprompt";

        public readonly bool Help;

        public string DestinationServer { get; private set; }
        public string DestinationCatalog { get; private set; }

        public string SourceServer { get; private set; }
        public string SourceCatalog { get; private set; }

        public bool Noprompt { get; private set; }

        /// <summary>
        /// Check if argument starts with name and colon, and call setter with value after colon
        /// </summary>
        /// <param name="name">Name of argument, such as "-catalog"</param>
        /// <param name="arg">The Command Line argument, such as "-catalog:101_TestFirm"</param>
        /// <param name="setter">Method that stores value after colon in propert</param>
        /// <returns>True if arg contains the parameter name</returns>
        static bool GetParameterValue(string name, string arg, Action<string> setter)
        {
            // The colon is part of the match, so "-sourceServer" with no colon is not taken as
            // this parameter and is reported as unknown.
            var parameter = name + ":";
            if (arg.StartsWith(parameter, StringComparison.Ordinal))
            {
                // Only the text after the first "name:" prefix is kept, so a value may itself
                // contain colons and semicolons, such as a whole connection string.
                setter(arg.Substring(parameter.Length));
                return true;
            }
            return false;
        }    

        /// <summary>
        /// Write usage to console
        /// </summary>
        public static void Usage(ICommand command)
        {
            Console.WriteLine(command.Description);
            Console.WriteLine(PCSStrings.CopySqlDataCommand_Usage,
                Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                command.Name,
                SourceServerParameter,
                SourceCatalogParameter,
                DestinationServerParameter,
                DestinationCatalogParameter,
                NopromptParameter,
                "\"-sourceServer:Data Source=(local)\\Express2012;Integrated Security=SSPI\" -sourceCatalog:CSP_999_MyData \"-destinationServer:Data Source=(local)\\Express2008R2;Integrated Security=SSPI\" -destinationCatalog:CSP_999_NewFirm"
                );
        }

        public CopySqlDataCommandParameters(IEnumerable<string> args)
        {
            if (args != null)
            {
                foreach (var arg in args)
                {
                    // The first parameter name that matches wins; the if body is empty because
                    // each setter has already stored its value. A repeated parameter keeps its
                    // last value.
                    if (GetParameterValue(SourceServerParameter, arg, value => SourceServer = value)
                        || GetParameterValue(SourceCatalogParameter, arg, value => SourceCatalog = value)
                        || GetParameterValue(DestinationServerParameter, arg, value => DestinationServer = value)
                        || GetParameterValue(DestinationCatalogParameter, arg, value => DestinationCatalog = value))
                    {
                    }
                    else if (arg == NopromptParameter)
                    {
                        Noprompt = true;
                    }
                    else
                    {
                        Console.WriteLine(PCSStrings.UnknownArgument, arg);
                        Help = true;
                    }
                }
            }

            // Missing required values turn on Help, so the caller prints usage instead of running.
            if (!IsValid)
            {
                Help = true;
            }
        }

        /// <summary>
        /// Determine if command is valid; otherwise, print usage and quit
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !(string.IsNullOrWhiteSpace(SourceServer)
                || string.IsNullOrWhiteSpace(SourceCatalog)
                || string.IsNullOrWhiteSpace(DestinationServer)
                || string.IsNullOrWhiteSpace(DestinationCatalog));
            }
        }
    }
}
