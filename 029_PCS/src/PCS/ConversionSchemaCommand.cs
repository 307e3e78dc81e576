/*
 * Writes XML schema files for the import data set into the folder given by -folder:, first one
 * combined PracticeCSImport.xsd and then one file per table. Execute checks the arguments and
 * builds the data set from GlobalSchema. Each table's schema is rewritten before it is saved. It
 * returns 0 on success, 1 after printing usage, and 2 when any step throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Presentation.Main.Import;

namespace PCS
{
    internal class ConversionSchemaCommand : CommandBase, ICommand
    {
        private const int ExitFailure = 2;
        private const int ExitSuccess = 0;
        private const int ExitWarnings = 1;

        private const string FileParameterName = "-folder";
        private const string FileParameter = "-folder:";
        private string path;

        public ConversionSchemaCommand()
            : base("conversionschema", PCSStrings.ConversionSchemaCommand_Description)
        {
            // NOOP
        }

        private void Usage()
        {
            Console.WriteLine(Description);
            Console.WriteLine(
                PCSStrings.ConversionSchemaCommand_Usage,
                Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                FileParameterName,
                Name);
        }

        public int Execute(IEnumerable<string> args)
        {
            // No arguments, or any argument other than -folder:, prints usage; with several
            // -folder: arguments the last one wins.
            if (args.Count() == 0)
            {
                Usage();
                return 1;
            }

            foreach (var arg in args)
            {
                if (arg.StartsWith(FileParameter, StringComparison.Ordinal))
                {
                    this.path = arg.Substring(FileParameter.Length);
                }
                else
                {
                    Usage();
                    return 1;
                }
            }

            bool error = false;
            try
            {
                var dataSet = GlobalSchema.CreateDataSet();
                dataSet.DataSetName = "PracticeCSImport";
                // The combined schema is written as UTF-16, while the per-table files below use
                // the File.WriteAllText default of UTF-8.
                File.WriteAllText(Path.Combine(this.path, "PracticeCSImport.xsd"), dataSet.GetXmlSchema(), Encoding.Unicode);

                foreach (DataTable table in dataSet.Tables)
                {
                    string xml;
                    using (var writer = new StringWriter())
                    {
                        table.WriteXmlSchema(writer);
                        xml = writer.ToString();
                    }

                    // An element's name appears in both its opening and closing tags, so two hits
                    // of xs:choice mean one element; a third hit means a second element and
                    // throws.
                    var index = xml.IndexOf("xs:choice", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        index = xml.IndexOf("xs:choice", index + "xs:choice".Length, StringComparison.Ordinal);
                        if (index >= 0)
                        {
                            index = xml.IndexOf("xs:choice", index + "xs:choice".Length, StringComparison.Ordinal);
                            if (index >= 0)
                            {
                                throw new InvalidOperationException(StringFormatter.Format(PCSStrings.ConversionSchemaCommand_ExpectedOnlyOneElement, "xs:choice"));
                            }
                        }
                    }

                    // The choice becomes a sequence, and the utf-16 declaration that StringWriter
                    // produces is swapped for a standalone one, since File.WriteAllText without an
                    // encoding writes UTF-8.
                    File.WriteAllText(Path.Combine(this.path, table.TableName + ".xsd"), xml.Replace("xs:choice", "xs:sequence").Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "<?xml version=\"1.0\" standalone=\"yes\"?>"));
                }
            }
            catch (Exception ex)
            {
                // Any exception is printed and reported as exit code 2; files already written stay
                // in the folder.
                Console.WriteLine(ex);
                error = true;
            }

            if (error)
            {
                return ExitFailure;
            }

            return ExitSuccess;
        }
    }
}
