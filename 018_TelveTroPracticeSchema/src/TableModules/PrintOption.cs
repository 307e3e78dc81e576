/*
 * Table module for Print_Option rows, each carrying a Staff key, a set of on/off destination flags
 * (printer, labels, letters, FCS, Gofileroom, DraleRen, file, email, online bill pay) and the
 * settings columns for those destinations. Each column has a lazily created static descriptor, and
 * ColumnDescriptors gathers all of them into one cached collection that every instance shares.
 * DataValidation runs the base checks first and then adds column errors when the printer or FCS
 * flag is on but its printer name or data location is blank.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.TableModules
{
    public class PrintOption : TableModuleBase
    {
        /// <summary>
        /// Binds this module to the Print_Option table; the descriptors below are static, so
        /// constructing an instance creates none of them.
        /// </summary>
        public PrintOption(DataSet data, IDataService dataService)
            : base(data, "Print_Option", dataService)
        {
        }

        #region ColumnDescriptor STUFF
        /// <summary>
        /// Every descriptor here follows one pattern: a static field that stays null until its
        /// getter first runs, then holds the instance returned from then on. StaffKey is the only
        /// key descriptor built with true, true where the other key descriptors pass false, false;
        /// it names the Staff table.
        /// </summary>
        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        public static KeyColumnDescriptor StaffKeyColumnDescriptor
        {
            get
            {
                if (_StaffKeyColumnDescriptor == null)
                    _StaffKeyColumnDescriptor = new KeyColumnDescriptor(PrintOptionEntity.StaffKey, true, true, false, "Staff");
                return _StaffKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// OutputToPrinter is one of the two flags DataValidation reads; when it is true the
        /// PrinterName column must hold non-blank text.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToPrinterColumnDescriptor;
        public static BooleanColumnDescriptor OutputToPrinterColumnDescriptor
        {
            get
            {
                if (_OutputToPrinterColumnDescriptor == null)
                    _OutputToPrinterColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToPrinter, false, false);
                return _OutputToPrinterColumnDescriptor;
            }
        }

        /// <summary>
        /// The labels flag pairs by name with LabelPrinterName and LabelReportDefinitionKey further
        /// down; DataValidation does not check those when this flag is on.
        /// </summary>
        private static BooleanColumnDescriptor _OutputLabelsToPrinterColumnDescriptor;
        public static BooleanColumnDescriptor OutputLabelsToPrinterColumnDescriptor
        {
            get
            {
                if (_OutputLabelsToPrinterColumnDescriptor == null)
                    _OutputLabelsToPrinterColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputLabelsToPrinter, false, false);
                return _OutputLabelsToPrinterColumnDescriptor;
            }
        }

        /// <summary>
        /// Letters have a report definition key below but no printer name descriptor of their own.
        /// </summary>
        private static BooleanColumnDescriptor _OutputLettersToPrinterColumnDescriptor;
        public static BooleanColumnDescriptor OutputLettersToPrinterColumnDescriptor
        {
            get
            {
                if (_OutputLettersToPrinterColumnDescriptor == null)
                    _OutputLettersToPrinterColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputLettersToPrinter, false, false);
                return _OutputLettersToPrinterColumnDescriptor;
            }
        }

        /// <summary>
        /// OutputToFcs is the other flag DataValidation reads, paired with FcsDataLocation; the
        /// remaining FCS settings are not checked by this module.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToFcsColumnDescriptor;
        public static BooleanColumnDescriptor OutputToFcsColumnDescriptor
        {
            get
            {
                if (_OutputToFcsColumnDescriptor == null)
                    _OutputToFcsColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToFcs, false, false);
                return _OutputToFcsColumnDescriptor;
            }
        }

        /// <summary>
        /// Gofileroom's only further setting is GofileroomOutputType.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToGofileroomColumnDescriptor;
        public static BooleanColumnDescriptor OutputToGofileroomColumnDescriptor
        {
            get
            {
                if (_OutputToGofileroomColumnDescriptor == null)
                    _OutputToGofileroomColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToGofileroom, false, false);
                return _OutputToGofileroomColumnDescriptor;
            }
        }

        /// <summary>
        /// DraleRen settings are output type, firm data, client key and file-by type; FCS instead
        /// has a data location and a staff key and no output type.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToDraleRenColumnDescriptor;
        public static BooleanColumnDescriptor OutputToDraleRenColumnDescriptor
        {
            get
            {
                if (_OutputToDraleRenColumnDescriptor == null)
                    _OutputToDraleRenColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToDraleRen, false, false);
                return _OutputToDraleRenColumnDescriptor;
            }
        }

        /// <summary>
        /// File output pairs with FileOutputType and FileDestination; a blank destination is not
        /// rejected by DataValidation.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToFileColumnDescriptor;
        public static BooleanColumnDescriptor OutputToFileColumnDescriptor
        {
            get
            {
                if (_OutputToFileColumnDescriptor == null)
                    _OutputToFileColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToFile, false, false);
                return _OutputToFileColumnDescriptor;
            }
        }

        /// <summary>
        /// Email output pairs with EmailOutputType, EmailSaveDrafts and EmailRecipients.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToEmailColumnDescriptor;
        public static BooleanColumnDescriptor OutputToEmailColumnDescriptor
        {
            get
            {
                if (_OutputToEmailColumnDescriptor == null)
                    _OutputToEmailColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToEmail, false, false);
                return _OutputToEmailColumnDescriptor;
            }
        }

        /// <summary>
        /// No settings descriptor accompanies this flag.
        /// </summary>
        private static BooleanColumnDescriptor _OutputToOnlineBillPayColumnDescriptor;
        public static BooleanColumnDescriptor OutputToOnlineBillPayColumnDescriptor
        {
            get
            {
                if (_OutputToOnlineBillPayColumnDescriptor == null)
                    _OutputToOnlineBillPayColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.OutputToOnlineBillPay, false, false);
                return _OutputToOnlineBillPayColumnDescriptor;
            }
        }

        /// <summary>
        /// Every free-text column here (both printer names, FCS data location, file destination,
        /// email recipients) passes the same arguments: false, false, 0, true, general style,
        /// normal casing.
        /// </summary>
        private static StringColumnDescriptor _PrinterNameColumnDescriptor;
        public static StringColumnDescriptor PrinterNameColumnDescriptor
        {
            get
            {
                if (_PrinterNameColumnDescriptor == null)
                    _PrinterNameColumnDescriptor = new StringColumnDescriptor(PrintOptionEntity.PrinterName, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                return _PrinterNameColumnDescriptor;
            }
        }

        /// <summary>
        /// Copies take the range 1 to int.MaxValue; unlike the output-type and file-by descriptors,
        /// its second argument is false.
        /// </summary>
        private static IntegerColumnDescriptor _NumberOfCopiesColumnDescriptor;
        public static IntegerColumnDescriptor NumberOfCopiesColumnDescriptor
        {
            get
            {
                if (_NumberOfCopiesColumnDescriptor == null)
                    _NumberOfCopiesColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.NumberOfCopies, false, false, 1, int.MaxValue);
                return _NumberOfCopiesColumnDescriptor;
            }
        }

        /// <summary>
        /// Collate is an independent flag; nothing in this module ties it to NumberOfCopies.
        /// </summary>
        private static BooleanColumnDescriptor _CollateCopiesColumnDescriptor;
        public static BooleanColumnDescriptor CollateCopiesColumnDescriptor
        {
            get
            {
                if (_CollateCopiesColumnDescriptor == null)
                    _CollateCopiesColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.CollateCopies, false, false);
                return _CollateCopiesColumnDescriptor;
            }
        }

        /// <summary>
        /// A separate column from PrinterName and, unlike it, never checked by DataValidation.
        /// </summary>
        private static StringColumnDescriptor _LabelPrinterNameColumnDescriptor;
        public static StringColumnDescriptor LabelPrinterNameColumnDescriptor
        {
            get
            {
                if (_LabelPrinterNameColumnDescriptor == null)
                    _LabelPrinterNameColumnDescriptor = new StringColumnDescriptor(PrintOptionEntity.LabelPrinterName, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                return _LabelPrinterNameColumnDescriptor;
            }
        }

        /// <summary>
        /// Label and letter report definition keys both name Report_Definition but are separate
        /// descriptors over separate columns.
        /// </summary>
        private static KeyColumnDescriptor _LabelReportDefinitionKeyColumnDescriptor;
        public static KeyColumnDescriptor LabelReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_LabelReportDefinitionKeyColumnDescriptor == null)
                    _LabelReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(PrintOptionEntity.LabelReportDefinitionKey, false, false, false, "Report_Definition");
                return _LabelReportDefinitionKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _LetterReportDefinitionKeyColumnDescriptor;
        public static KeyColumnDescriptor LetterReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_LetterReportDefinitionKeyColumnDescriptor == null)
                    _LetterReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(PrintOptionEntity.LetterReportDefinitionKey, false, false, false, "Report_Definition");
                return _LetterReportDefinitionKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// DataValidation requires this to be non-blank only while OutputToFcs is true.
        /// </summary>
        private static StringColumnDescriptor _FcsDataLocationColumnDescriptor;
        public static StringColumnDescriptor FcsDataLocationColumnDescriptor
        {
            get
            {
                if (_FcsDataLocationColumnDescriptor == null)
                    _FcsDataLocationColumnDescriptor = new StringColumnDescriptor(PrintOptionEntity.FcsDataLocation, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                return _FcsDataLocationColumnDescriptor;
            }
        }

        /// <summary>
        /// FCS and DraleRen each carry their own firm-data flag with identical descriptor
        /// arguments.
        /// </summary>
        private static BooleanColumnDescriptor _FcsFirmDataColumnDescriptor;
        public static BooleanColumnDescriptor FcsFirmDataColumnDescriptor
        {
            get
            {
                if (_FcsFirmDataColumnDescriptor == null)
                    _FcsFirmDataColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.FcsFirmData, false, false);
                return _FcsFirmDataColumnDescriptor;
            }
        }

        /// <summary>
        /// Names Staff like StaffKey, but with false, false where StaffKey passes true, true.
        /// </summary>
        private static KeyColumnDescriptor _FcsStaffKeyColumnDescriptor;
        public static KeyColumnDescriptor FcsStaffKeyColumnDescriptor
        {
            get
            {
                if (_FcsStaffKeyColumnDescriptor == null)
                    _FcsStaffKeyColumnDescriptor = new KeyColumnDescriptor(PrintOptionEntity.FcsStaffKey, false, false, false, "Staff");
                return _FcsStaffKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// FcsClientKey and DraleRenClientKey both name the Client table with the same arguments.
        /// </summary>
        private static KeyColumnDescriptor _FcsClientKeyColumnDescriptor;
        public static KeyColumnDescriptor FcsClientKeyColumnDescriptor
        {
            get
            {
                if (_FcsClientKeyColumnDescriptor == null)
                    _FcsClientKeyColumnDescriptor = new KeyColumnDescriptor(PrintOptionEntity.FcsClientKey, false, false, false, "Client");
                return _FcsClientKeyColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _FcsFileByTypeColumnDescriptor;
        public static IntegerColumnDescriptor FcsFileByTypeColumnDescriptor
        {
            get
            {
                // File-by type accepts 1 to 3, matching the range for the DraleRen file-by
                // type.
                if (_FcsFileByTypeColumnDescriptor == null)
                    _FcsFileByTypeColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.FcsFileByType, true, false, 1, 3);
                return _FcsFileByTypeColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _GofileroomOutputTypeColumnDescriptor;
        public static IntegerColumnDescriptor GofileroomOutputTypeColumnDescriptor
        {
            get
            {
                // Gofileroom, DraleRen, file and email output types all take the 1 to 6 range with
                // the same boolean arguments.
                if (_GofileroomOutputTypeColumnDescriptor == null)
                    _GofileroomOutputTypeColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.GofileroomOutputType, true, false, 1, 6);
                return _GofileroomOutputTypeColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _DraleRenOutputTypeColumnDescriptor;
        public static IntegerColumnDescriptor DraleRenOutputTypeColumnDescriptor
        {
            get
            {
                if (_DraleRenOutputTypeColumnDescriptor == null)
                    _DraleRenOutputTypeColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.DraleRenOutputType, true, false, 1, 6);
                return _DraleRenOutputTypeColumnDescriptor;
            }
        }

        private static BooleanColumnDescriptor _DraleRenFirmDataColumnDescriptor;
        public static BooleanColumnDescriptor DraleRenFirmDataColumnDescriptor
        {
            get
            {
                if (_DraleRenFirmDataColumnDescriptor == null)
                    _DraleRenFirmDataColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.DraleRenFirmData, false, false);
                return _DraleRenFirmDataColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _DraleRenClientKeyColumnDescriptor;
        public static KeyColumnDescriptor DraleRenClientKeyColumnDescriptor
        {
            get
            {
                if (_DraleRenClientKeyColumnDescriptor == null)
                    _DraleRenClientKeyColumnDescriptor = new KeyColumnDescriptor(PrintOptionEntity.DraleRenClientKey, false, false, false, "Client");
                return _DraleRenClientKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Mirrors FcsFileByType exactly, descriptor arguments included.
        /// </summary>
        private static IntegerColumnDescriptor _DraleRenFileByTypeColumnDescriptor;
        public static IntegerColumnDescriptor DraleRenFileByTypeColumnDescriptor
        {
            get
            {
                if (_DraleRenFileByTypeColumnDescriptor == null)
                    _DraleRenFileByTypeColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.DraleRenFileByType, true, false, 1, 3);
                return _DraleRenFileByTypeColumnDescriptor;
            }
        }

        /// <summary>
        /// Paired by name with OutputToFile and FileDestination; DataValidation reads none of the
        /// three.
        /// </summary>
        private static IntegerColumnDescriptor _FileOutputTypeColumnDescriptor;
        public static IntegerColumnDescriptor FileOutputTypeColumnDescriptor
        {
            get
            {
                if (_FileOutputTypeColumnDescriptor == null)
                    _FileOutputTypeColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.FileOutputType, true, false, 1, 6);
                return _FileOutputTypeColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _FileDestinationColumnDescriptor;
        public static StringColumnDescriptor FileDestinationColumnDescriptor
        {
            get
            {
                if (_FileDestinationColumnDescriptor == null)
                    _FileDestinationColumnDescriptor = new StringColumnDescriptor(PrintOptionEntity.FileDestination, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                return _FileDestinationColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _EmailOutputTypeColumnDescriptor;
        public static IntegerColumnDescriptor EmailOutputTypeColumnDescriptor
        {
            get
            {
                if (_EmailOutputTypeColumnDescriptor == null)
                    _EmailOutputTypeColumnDescriptor = new IntegerColumnDescriptor(PrintOptionEntity.EmailOutputType, true, false, 1, 6);
                return _EmailOutputTypeColumnDescriptor;
            }
        }

        /// <summary>
        /// EmailSaveDrafts is a plain flag built with the same false, false arguments as the output
        /// flags.
        /// </summary>
        private static BooleanColumnDescriptor _EmailSaveDraftsColumnDescriptor;
        public static BooleanColumnDescriptor EmailSaveDraftsColumnDescriptor
        {
            get
            {
                if (_EmailSaveDraftsColumnDescriptor == null)
                    _EmailSaveDraftsColumnDescriptor = new BooleanColumnDescriptor(PrintOptionEntity.EmailSaveDrafts, false, false);
                return _EmailSaveDraftsColumnDescriptor;
            }
        }

        /// <summary>
        /// Recipients are held as one free-text string; this module applies no format or emptiness
        /// check to it, even when OutputToEmail is true.
        /// </summary>
        private static StringColumnDescriptor _EmailRecipientsColumnDescriptor;
        public static StringColumnDescriptor EmailRecipientsColumnDescriptor
        {
            get
            {
                if (_EmailRecipientsColumnDescriptor == null)
                    _EmailRecipientsColumnDescriptor = new StringColumnDescriptor(PrintOptionEntity.EmailRecipients, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                return _EmailRecipientsColumnDescriptor;
            }
        }

        /// <summary>
        /// Cached collection of all 31 descriptors: the Staff key and output flags first, then
        /// printer, label and letter settings, then the FCS, Gofileroom, DraleRen, file and email
        /// settings.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Reading each property here creates any descriptor not yet built, and because
                // each property caches its own instance, the collection and the individual
                // properties return the same objects.
                if (_columnDescriptors == null)
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] 
                    { 
                        StaffKeyColumnDescriptor,
                        OutputToPrinterColumnDescriptor,
                        OutputLabelsToPrinterColumnDescriptor,
                        OutputLettersToPrinterColumnDescriptor,
                        OutputToFcsColumnDescriptor,
                        OutputToGofileroomColumnDescriptor,
                        OutputToDraleRenColumnDescriptor,
                        OutputToFileColumnDescriptor,
                        OutputToEmailColumnDescriptor,
                        OutputToOnlineBillPayColumnDescriptor,
                        PrinterNameColumnDescriptor,
                        NumberOfCopiesColumnDescriptor,
                        CollateCopiesColumnDescriptor,
                        LabelPrinterNameColumnDescriptor,
                        LabelReportDefinitionKeyColumnDescriptor,
                        LetterReportDefinitionKeyColumnDescriptor,
                        FcsDataLocationColumnDescriptor,
                        FcsFirmDataColumnDescriptor,
                        FcsStaffKeyColumnDescriptor,
                        FcsClientKeyColumnDescriptor,
                        FcsFileByTypeColumnDescriptor,
                        GofileroomOutputTypeColumnDescriptor,
                        DraleRenOutputTypeColumnDescriptor,
                        DraleRenFirmDataColumnDescriptor,
                        DraleRenClientKeyColumnDescriptor,
                        DraleRenFileByTypeColumnDescriptor,
                        FileOutputTypeColumnDescriptor,
                        FileDestinationColumnDescriptor,
                        EmailOutputTypeColumnDescriptor,
                        EmailSaveDraftsColumnDescriptor,
                        EmailRecipientsColumnDescriptor
                    });
                return _columnDescriptors;
            }
        }
        #endregion

        /// <summary>
        /// Column errors are added on top of whatever the base validation set, and both checks
        /// below run whatever the base result was.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            bool errors = base.DataValidation(row);

            // if output to printer, then need printer name
            var outputToPrinter = (bool)row[PrintOptionEntity.OutputToPrinter];
            // The flag and text columns are cast directly, so each must hold a non-DBNull value of
            // the right type or the cast throws InvalidCastException.
            string printerName = (string)row[PrintOptionEntity.PrinterName];
            // Trim makes whitespace-only text count as blank: OutputToPrinter true with
            // PrinterName "   " trims to length 0 and sets an error on PrinterName, its message
            // formatted with that column's caption.
            if (outputToPrinter && printerName.Trim().Length <= 0)
                row.SetColumnError(PrintOptionEntity.PrinterName, StringFormatter.Format(PracticeSchemaStrings.PrintOption_PrintDestinationNotCompleted(DataService.LanguageProvider.Language), row.Table.Columns[PrintOptionEntity.PrinterName].Caption));

            // if output to FCS, then need data location
            var outputToFcs = (bool)row[PrintOptionEntity.OutputToFcs];
            var dataLocation = (string)row[PrintOptionEntity.FcsDataLocation];
            // Same test for FCS: with OutputToFcs false, an empty FcsDataLocation is accepted.
            if (outputToFcs && dataLocation.Trim().Length <= 0)
                row.SetColumnError(PrintOptionEntity.FcsDataLocation, StringFormatter.Format(PracticeSchemaStrings.PrintOption_PrintDestinationNotCompleted(DataService.LanguageProvider.Language), row.Table.Columns[PrintOptionEntity.FcsDataLocation].Caption));

            // SetColumnError makes row.HasErrors true, so the result is true if the base call
            // returned true or the row now carries any error, including one set before this method
            // ran.
            return errors || row.HasErrors;
        }
    }
}
