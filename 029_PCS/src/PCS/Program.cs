using TelveTro.Common;
using TelveTro.PracticeSchema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace PCS
{
    internal static class Program
    {
        private const int ExitWarnings = 1;

        [STAThread]
        private static int Main(string[] args)
        {
            LanguageProvider.AssertOnIncorrectUse = true;

            Console.OutputEncoding = Encoding.UTF8;

            TelveTro.PracticeSchema.ProgramInitializationHelpers.Initialize(
                "TelveTro",
                "Practice CS",
                new[]
                {
                    typeof(TelveTro.Common.CommonStrings),
                    typeof(TelveTro.Common.DataAccess.SqlServer.SqlServerStrings),
                    typeof(TelveTro.Common.DataService.DataServiceStrings),
                    typeof(TelveTro.Practice.Presentation.Main.MainStrings),
                    typeof(PCSStrings)
                },
                Assembly.GetExecutingAssembly(),
                BrandIdToResourceFileMap,
                null);

            Console.WriteLine(PCSStrings.Program_Title, ProductName, System.Windows.Forms.Application.ProductVersion);

            var assemblyCopyrightAttributes = MethodBase.GetCurrentMethod().DeclaringType.Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (assemblyCopyrightAttributes.Length == 1)
            {
                Console.WriteLine(((AssemblyCopyrightAttribute)assemblyCopyrightAttributes[0]).Copyright);
            }

            Console.WriteLine();

            // An empty string stands in for the action when no arguments are given.
            var action = args.FirstOrDefault() ?? string.Empty;

            var commands =
                new List<ICommand>
                    {
                        new ConvertDatabaseCommand(),
                        new ConversionSchemaCommand(),
                        new CopySqlDataCommand(),
                        new ImportCommand(),
                        new ImportSchemaCommand(),
                        new TimeZonesCommand(),
                        new SchemaVersionDiagramCommand()
                    };

            // Names are compared exactly and case-sensitively, so "TimeZones" does not select the
            // timezones command.
            var command = commands.FirstOrDefault(c => c.Name == action);

            if (command != null)
            {
                return command.Execute(args.Skip(1));
            }

            Usage(commands);

            return ExitWarnings;
        }

        /// <summary>
        /// Lists the commands alphabetically. Each name is padded to two columns past the longest
        /// name and followed by its description and a blank line.
        /// </summary>
        private static void Usage(IEnumerable<ICommand> commands)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(PCSStrings.Help_Commands);

            var max = commands.Max(command => command.Name.Length);

            foreach (var command in commands.OrderBy(command => command.Name))
            {
                stringBuilder.AppendLine("pcs " + command.Name.PadRight(max + 2));
                stringBuilder.AppendLine(command.Description);
                stringBuilder.AppendLine();
            }

            Console.Write(stringBuilder);
        }

        /// <summary>
        /// Resolved again on each access from the current thread's UI culture.
        /// </summary>
        public static string ProductName => BrandManager.GetProductName(Thread.CurrentThread.CurrentUICulture);

        /// <summary>
        /// Maps brand ids to the names of the brand-specific string resources passed to
        /// initialization.
        /// </summary>
        public static readonly Dictionary<string, string> BrandIdToResourceFileMap = new Dictionary<string, string>
{
    { "DPM", "PCS.DigitaPMBrandStrings"  },
    { "DT", "PCS.DTPracticeBrandStrings" },
    { "CS", "PCS.PracticeCSBrandStrings"  }
};

    }
}
