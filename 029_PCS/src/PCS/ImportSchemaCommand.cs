/*
 * Writes the import request schema into a folder named on the command line, as an indented UTF-8
 * XML file called pcs-import-schema.xml. Execute accepts only -folder:<path> arguments; an empty
 * list or any other argument prints usage and returns the warnings exit code. The schema content
 * itself comes from RequestProcessor.GenerateSchema writing into the XmlWriter.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PCS
{
    /// <summary>
    /// Command that uses PracticeSchema library to export xml file
    /// </summary>
    class ImportSchemaCommand : CommandBase, ICommand
    {
        public ImportSchemaCommand()
            : base("importschema", PCSStrings.ImportSchemaCommand_Description)
        {
        }

        void Usage()
        {
            Console.WriteLine(Description);
            Console.WriteLine(PCSStrings.ConversionSchemaCommand_Usage,
                Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                FileParameterName,
                Name);
        }

        /// <summary>
        /// Exit code when the command ran successfully
        /// </summary>
        const int ExitSuccess = 0;
        /// <summary>
        /// Exit code when the command was canceled or stopped due to errors
        /// </summary>
        const int ExitWarnings = 1;

        const string FileParameterName = "-folder";
        const string FileParameter = FileParameterName + ":";

        /// <summary>
        /// Holds the last -folder value seen, so with repeated -folder arguments the later one
        /// wins.
        /// </summary>
        private string path;

        public int Execute(System.Collections.Generic.IEnumerable<string> args)
        {
            // With no arguments, path would stay unset, so usage is shown instead.
            if (args.Count() == 0)
            {
                Usage();
                return ExitWarnings;
            }
            foreach (var arg in args)
            {
                // The prefix match is ordinal and case-sensitive, so "-Folder:" falls through to
                // usage.
                if (arg.StartsWith(FileParameter, StringComparison.Ordinal))
                {
                    path = arg.Substring(FileParameter.Length);
                }
                else
                {
                    Usage();
                    return ExitWarnings;
                }
            }
            // For example, -folder:C:\out gives C:\out\pcs-import-schema.xml.
            var schemaXml = Path.Combine(path, "pcs-import-schema.xml");
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;
            // Disposing the writer at the end of the block flushes the schema to the file.
            using (XmlWriter writer = XmlWriter.Create(schemaXml, settings))
            {
                TelveTro.PracticeSchema.RequestProcessor.GenerateSchema(writer);
            };
            return ExitSuccess;
        }
    }
}
