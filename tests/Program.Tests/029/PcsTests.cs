/*
 * Checks the PCS command-line tool in two ways. Run starts it under Mono as a separate process and
 * returns its exit code with stdout and stderr joined, which covers the usage text, the timezones
 * listing and the schema files it writes. Parse builds a command's parameter class by reflection
 * from an argument list, and Field reads its public fields, so parsing can be checked without
 * running a command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Program.Tests.P029
{
    public class PcsTests
    {
        /// <summary>Runs PCS.exe in its own Mono process (its Main sets process-wide culture, brand and
        /// resource state) and returns its exit code and output.</summary>
        private static (int ExitCode, string Output) Run(params string[] args)
        {
            // Each argument is wrapped in quotes, so values with spaces such as "Data
            // Source=server" reach the program as one argument.
            var info = new ProcessStartInfo("mono", "\"" + Assembly.Load("PCS").Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // A system language with no region: the brand's language lookup (017 BrandManager) must still find one.
            info.EnvironmentVariables["LANG"] = "C.UTF-8";
            using (var process = Process.Start(info))
            {
                // Standard error is drained asynchronously while standard output is read, so a
                // full error pipe cannot stall the child before it exits.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output + error.Result);
            }
        }

        private static object Parse(string typeName, params string[] args) =>
            Activator.CreateInstance(Assembly.Load("PCS").GetType("PCS." + typeName, true), new object[] { (IEnumerable<string>)args });

        private static T Field<T>(object parameters, string name) => (T)parameters.GetType().GetField(name).GetValue(parameters);

        [Fact]
        public void NoOrUnknownCommandPrintsEveryCommandAndExitsWithOne()
        {
            // "Timezones" differs from the timezones command only by its capital letter, and it is
            // expected to be treated as unknown, like no command at all.
            foreach (var args in new[] { new string[0], new[] { "Timezones" } })
            {
                var (exitCode, output) = Run(args);
                Assert.Equal(1, exitCode);
                Assert.Contains("Commands:", output);
                foreach (var name in new[] { "conversionschema", "convertdb", "copysqldata", "import", "importschema", "schemaversiondiagram", "timezones" })
                    Assert.Contains("pcs " + name, output);
            }
        }

        [Fact]
        public void TimezonesListsTheSystemTimeZones()
        {
            var (exitCode, output) = Run("timezones");
            Assert.Equal(0, exitCode);
            Assert.Contains("TIME ZONE ID", output);
            // The list must include the first zone the test's own runtime reports, which is enough
            // to show the system's zones are listed.
            Assert.Contains(TimeZoneInfo.GetSystemTimeZones().First().Id, output);
        }

        [Fact]
        public void ImportschemaWritesTheImportSchemaIntoTheFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Assert.Equal(0, Run("importschema", "-folder:" + folder).ExitCode);
            // Index 1 is the file's second line, which must begin with the schema element.
            Assert.StartsWith("<schema>", File.ReadAllLines(Path.Combine(folder, "pcs-import-schema.xml"))[1]);
            // Giving -file: where -folder: is expected makes the command fail with exit code 1.
            Assert.Equal(1, Run("importschema", "-file:" + folder).ExitCode);
        }

        [Fact]
        public void ConversionschemaWritesOneSchemaPerTableWithSequencesInsteadOfChoices()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Assert.Equal(0, Run("conversionschema", "-folder:" + folder).ExitCode);
            // The combined schema keeps its xs:choice groups, while the per-table Client.xsd below
            // must use xs:sequence and contain no xs:choice.
            Assert.Contains("xs:choice", File.ReadAllText(Path.Combine(folder, "PracticeCSImport.xsd")));
            string client = File.ReadAllText(Path.Combine(folder, "Client.xsd"));
            Assert.StartsWith("<?xml version=\"1.0\" standalone=\"yes\"?>", client);
            Assert.DoesNotContain("xs:choice", client);
            Assert.Contains("xs:sequence", client);
        }

        [Fact]
        public void ConversionschemaWritesTheCombinedSchemaInTheEncodingItsHeaderNames()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Assert.Equal(0, Run("conversionschema", "-folder:" + folder).ExitCode);
            // XDocument.Load reads the file according to its own XML declaration, so the id
            // attribute reads correctly only if the bytes match the encoding the header names.
            Assert.Equal("PracticeCSImport", System.Xml.Linq.XDocument.Load(Path.Combine(folder, "PracticeCSImport.xsd")).Root.Attribute("id").Value);
        }

        [Fact]
        public void ConvertdbShowsUsageWithoutAConnectionStringAndRejectsABadOne()
        {
            // -shrink without a connection string only prints the usage and exits with 1; a text
            // that is not a valid connection string exits with 2.
            var (exitCode, output) = Run("convertdb", "-shrink");
            Assert.Equal(1, exitCode);
            Assert.Contains("Usage: PCS convertdb", output);

            (exitCode, output) = Run("convertdb", "no connection string");
            Assert.Equal(2, exitCode);
            Assert.Contains("The connection string is not valid.", output);
        }

        [Fact]
        public void ConvertdbArgumentsSetItsOptionsAndOnlyTheLastMayBeTheConnectionString()
        {
            var parameters = Parse("ConvertDatabaseCommandParameters", "-threads:3", "-shrink", "-brandid:DT",
                "-removewildcard:csp[_][0-9]%[_]%", "-addwildcard:a%", "Data Source=server");
            Assert.False(Field<bool>(parameters, "Help"));
            Assert.Equal(3, Field<int>(parameters, "Threadcount"));
            Assert.True(Field<bool>(parameters, "Shrink"));
            Assert.False(Field<bool>(parameters, "Reindex"));
            Assert.Equal("DT", Field<string>(parameters, "BrandId"));
            // -removewildcard adds nothing to Wildcards, which holds only the pattern given by
            // -addwildcard.
            Assert.Equal(new[] { "a%" }, Field<IList<string>>(parameters, "Wildcards"));
            Assert.Equal("Data Source=server", Field<string>(parameters, "ConnectionString"));

            // When the connection string is followed by another option, the parameters fall back
            // to Help.
            Assert.True(Field<bool>(Parse("ConvertDatabaseCommandParameters", "Data Source=server", "-shrink"), "Help"));
        }

        [Fact]
        public void ImportNeedsCatalogStaffAndFile()
        {
            var parameters = Parse("ImportCommandParameters", "-catalog:CSP_1_Firm", "-staffid:ADMIN", "-file:/tmp/in.xml", "-v");
            Assert.False(Field<bool>(parameters, "Help"));
            Assert.Equal("CSP_1_Firm", Field<string>(parameters, "catalog"));
            // A missing -password: option leaves an empty string rather than null.
            Assert.Equal(string.Empty, Field<string>(parameters, "password"));
            Assert.True(Field<bool>(parameters, "verbose"));

            // Leaving out -file: sets Help, and so does the unknown option -x in the next line.
            Assert.True(Field<bool>(Parse("ImportCommandParameters", "-catalog:CSP_1_Firm", "-staffid:ADMIN"), "Help"));
            Assert.True(Field<bool>(Parse("ImportCommandParameters", "-catalog:CSP_1_Firm", "-staffid:ADMIN", "-file:x", "-x"), "Help"));
        }
    }
}
