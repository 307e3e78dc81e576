/*
 * Command that writes the schema version diagram built by the updater, as text, to
 * SchemaVersionDiagram.dot in a chosen folder, optionally starting from a given version. It
 * accepts -folder:<path> and -startversion:<version>. No arguments, or any other argument, prints
 * usage and returns 1. An exception while building or writing the diagram is printed and returns
 * 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PCS
{
    internal class SchemaVersionDiagramCommand : CommandBase, ICommand
    {
        private const int ExitFailure = 2;
        private const int ExitSuccess = 0;
        private const int ExitWarnings = 1;
        private const string _fileParameter = "-folder:";
        private const string _startVersionParameter = "-startversion:";
        private string path;
        private Version startVersion;

        /// <summary>
        /// The description is empty, so the shared command listing shows a blank description line
        /// for this command.
        /// </summary>
        public SchemaVersionDiagramCommand()
            : base("schemaversiondiagram", string.Empty)
        {
        }

        private void Usage()
        {
            Console.WriteLine(Description);
            Console.WriteLine(
                PCSStrings.SchemaVersionDiagramCommand_Usage,
                Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath),
                Name,
                _fileParameter,
                _startVersionParameter);
        }

        public int Execute(IEnumerable<string> args)
        {
            if (!args.Any())
            {
                Usage();
                return ExitWarnings;
            }

            // Options are matched case-sensitively by prefix, and a later occurrence of an option
            // overwrites an earlier one.
            foreach (var arg in args)
            {
                if (arg.StartsWith(_fileParameter, StringComparison.Ordinal))
                {
                    path = arg.Substring(_fileParameter.Length);
                }
                else if (arg.StartsWith(_startVersionParameter, StringComparison.Ordinal))
                {
                    startVersion = new Version(arg.Substring(_startVersionParameter.Length));
                }
                else
                {
                    Usage();
                    return ExitWarnings;
                }
            }

            // If -startversion was not given, startVersion stays null and is passed to GetDiagram
            // as null.
            var failure = false;

            try
            {
                var text = TelveTro.PracticeSchema.Online.DatabaseUpdater.GetDiagram(startVersion, TelveTro.Common.BrandManager.BrandId);

                File.WriteAllText(Path.Combine(path, "SchemaVersionDiagram.dot"), text);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                failure = true;
            }

            return failure ? ExitFailure : ExitSuccess;
        }
    }
}
