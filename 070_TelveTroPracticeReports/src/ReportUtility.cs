/*
 * Gathers static helpers shared by the report code: culture- and brand-aware display strings, a
 * registry read of the designer ruler units, keyboard modifier checks, report description lookup,
 * resource sets, branded message boxes, stack-trace matching, ActiveReports text box helpers, XML
 * serialization, named thread start-up and a one-section report generator. Most helpers resolve
 * text against Formatter.CurrentUICulture, so their output follows the UI culture at the moment of
 * the call. The members keep no mutable state. The two stack-trace checks share
 * StackTraceFirstFunction, and the copy description builds on the plain translated description.
 */
using System.Data;
using BrandManager = TelveTro.Common.BrandManager;
using Formatter = TelveTro.Common.Formatter;
using GlossaryTerms = TelveTro.Common.Glossary.GlossaryTerms;
using InvariantCulture = TelveTro.Common.InvariantCulture;
using ReportBatchManager = TelveTro.PracticeSchema.Reports.Variables.Data.ReportBatchManager;
using ResourceManagers = TelveTro.PracticeSchema.Resources.ResourceManagers;
using StringOrdinal = TelveTro.Common.StringOrdinal;

namespace TelveTro.Practice.Reports
{
    /// <summary>
    /// Report Utility Class.
    /// </summary>
    public static class ReportUtility
    {
        #region Constants

        /// <summary>
        /// Subfolder under HKEY_CURRENT_USER\Software from which DesignerRulerUnitsRegistryValue
        /// reads the ruler setting.
        /// </summary>
        public const string GrapeCity_ActiveReports6_Folder = "GrapeCity\\ActiveReports 6";

        #endregion Constants

        #region Declarations

        /// <summary>
        /// Whether the current brand id is DPM
        /// </summary>
        public static readonly bool IsDigitaPracticeManagement = BrandManager.BrandId == "DPM";

        #endregion Declarations

        #region Properties

        /// <summary>
        /// Each of these three properties fetches a localized word in the current UI culture and
        /// wraps it in round parentheses on every read.
        /// </summary>
        public static string AngleBrackets_NextAvailable { get { return "(" + TelveTro.PracticeSchema.Resources.Reports.VariableStrings.DataOutput_NextAvailable(Formatter.CurrentUICulture) + ")"; } }

        public static string AngleBrackets_None { get { return "(" + TelveTro.PracticeSchema.Resources.Reports.VariableStrings.DataOutput_None(Formatter.CurrentUICulture) + ")"; } }

        public static string AngleBrackets_Unknown { get { return "(" + TelveTro.PracticeSchema.Resources.Reports.VariableStrings.DataOutput_Unknown(Formatter.CurrentUICulture) + ")"; } }

        /// <summary>
        /// Brand strings are looked up by key on each read, so they track the current UI culture.
        /// </summary>
        public static string BrandFileCabinet { get { return BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture); } }

        public static string BrandGoFileRoom { get { return BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture); } }

        public static string BrandDraleRen { get { return BrandManager.GetString("DraleRen", Formatter.CurrentUICulture); } }

        public static string BrandNetClient { get { return BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture); } }

        /// <summary>
        /// Gets the name of the product in the current brand
        /// </summary>
        public static string BrandProductName { get { return BrandManager.GetProductName(Formatter.CurrentUICulture); } }

        /// <summary>
        /// Maps the stored RulerUnits value to display units, or null when it cannot be read as an
        /// int.
        /// </summary>
        public static DataDynamics.ActiveReports.Viewer.DisplayUnits? DesignerRulerUnitsRegistryValue
        {
            get
            {
                // With a null default, a missing key or value gives null, and the cast turns any
                // non-integer value into null as well.
                int? rulerUnitsRegistryValue = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\" + GrapeCity_ActiveReports6_Folder, "RulerUnits", null) as int?;
                if (rulerUnitsRegistryValue != null)
                    return rulerUnitsRegistryValue == 0 ? DataDynamics.ActiveReports.Viewer.DisplayUnits.Classic : DataDynamics.ActiveReports.Viewer.DisplayUnits.Metric;
                return null;
            }
        }

        /// <summary>
        /// Returns true if pressing the control key otherwise false.
        /// </summary>
        /// <value><c>true</c> if [press control key]; otherwise, <c>false</c>.</value>
        public static bool PressingTheControlKey
        {
            // Masks the modifier state as it is when the property is read, so it is true even if
            // other modifiers are also held.
            get { return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0; }
        }

        /// <summary>
        /// Returns true if pressing the shift key otherwise false.
        /// </summary>
        /// <value><c>true</c> if [press shift key]; otherwise, <c>false</c>.</value>
        public static bool PressingTheShiftKey
        {
            get { return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0; }
        }

        #endregion Properties

        #region Methods

        public static ReportBatchManager CreateReportBatchManager()
        {
            // The lambda defers the lookup, so the manager gets whatever authorization is current
            // each time it invokes it, not a value captured here.
            System.Func<TelveTro.Common.Security.AuthorizationToken> restoreAuthInfo = () => TelveTro.PracticeSchema.ServiceManager.TryGetCurrentAuthorization;
            return new ReportBatchManager(restoreAuthInfo);
        }

        /// <summary>
        /// Gets the description of the report, translated.  If longer than the description column allows, truncates
        /// </summary>
        /// <param name="formatRow"></param>
        /// <returns></returns>
        public static string GetTranslatedDescriptionForCopy(System.Data.DataRow formatRow)
        {
            // Field<int?> gives null for a DBNull key, which sends the row down the translation
            // branch.
            int? parentReportKey = formatRow.Field<int?>("parent__report_definition_KEY");

            if (parentReportKey != null)
            {
                // Rows with a parent report keep their stored description as is: no translation
                // and no length check.
                string parentDescription = (string)formatRow["description"];
                return parentDescription;
            }
            else
            {
                string translatedName = GetTranslatedDescription(formatRow);
                int maxLength = TelveTro.PracticeSchema.TableModules.ReportDefinition.DescriptionColumnDescriptor.MaxLength;
                // Truncates so that the copy fits the description column; with a MaxLength of 50,
                // a 60-character translation keeps its first 50 characters.
                if (translatedName.Length > maxLength)
                    translatedName = translatedName.Substring(0, maxLength);
                return translatedName;
            }
        }

        /// <summary>
        /// Gets the description of the report, translated
        /// </summary>
        /// <param name="formatRow"></param>
        /// <returns></returns>
        public static string GetTranslatedDescription(System.Data.DataRow formatRow)
        {
            string description = TelveTro.PracticeSchema.TableModules.ReportDefinition.GetDescription(formatRow, Formatter.CurrentUICulture);

            // The description is read in the UI culture first and then passed through the glossary
            // translation.
            string translatedDescription = GlossaryTerms.Instance.Translate(description, null, null);

            return translatedDescription;
        }

        public static string GetLayoutStringResource(string resourceName)
        {
            string layoutText = TelveTro.PracticeSchema.Reports.Variables.PracticeFormula.GetLayoutStringResource(resourceName, Formatter.CurrentUICulture);

            return layoutText;
        }

        public static System.Resources.ResourceSet GetResourceSet(string baseName, System.Globalization.CultureInfo languageInfo = null)
        {
            var manager = ResourceManagers.GetManager(baseName);

            // A null languageInfo falls back to the current UI culture; the set is created if
            // needed and parent cultures are tried when the culture has no resources of its own.
            System.Resources.ResourceSet resourceSet = manager.GetResourceSet(languageInfo ?? Formatter.CurrentUICulture, true, true);
            return resourceSet;
        }

        #region MessageBoxes

        internal static void ShowWarningMessageBox(System.Windows.Forms.IWin32Window owner, string text)
        {
            // All message boxes below use the brand product name as their caption.
            System.Windows.Forms.MessageBox.Show(owner, text, BrandProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }

        public static void ShowErrorMessageBox(System.Windows.Forms.IWin32Window owner, string text)
        {
            System.Windows.Forms.MessageBox.Show(owner, text, BrandProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        public static void ShowExclamationMessageBox(System.Windows.Forms.IWin32Window owner, string text)
        {
            System.Windows.Forms.MessageBox.Show(owner, text, BrandProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        public static void ShowInformationMessageBox(System.Windows.Forms.IWin32Window owner, string text)
        {
            System.Windows.Forms.MessageBox.Show(owner, text, BrandProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        public static bool ShowQuestionMessageBox(System.Windows.Forms.IWin32Window owner, string text, bool defaultYes = false)
        {
            // defaultYes makes Yes (Button1) the default button; otherwise No (Button2) is the
            // default.
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(owner,
                                                                                          text,
                                                                                          BrandProductName,
                                                                                          System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                                          System.Windows.Forms.MessageBoxIcon.Question,
                                                                                          defaultYes ? System.Windows.Forms.MessageBoxDefaultButton.Button1 : System.Windows.Forms.MessageBoxDefaultButton.Button2);
            // Any result other than Yes, including a dismissed box, counts as false.
            return result == System.Windows.Forms.DialogResult.Yes;
        }

        #endregion MessageBoxes

        /// <summary>
        /// Gets a value indicating whether the stack trace of a exception contains a specific method.  This is used in lieu of
        /// trying to break into the debugger.
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="compare"> name of method to see if the exception occurred inside of.  must be in format:
        /// "Namespace.ClassName.MethodName()"</param>
        /// <returns>Returns true if the given function caused the exception</returns>
        public static bool StackTraceContains(System.Exception exception, string compare, bool onlySearchFirstFunction = false)
        {
            // This call also rejects a compare string that contains the stack-frame prefix, and it
            // yields null when there is no stack trace, for example for an exception that was
            // never thrown.
            string firstFunction = StackTraceFirstFunction(exception, compare);
            if (firstFunction == null) return false;

            // Searches only the first frame, or the whole trace, for the compare text.
            return StringOrdinal.Contains(onlySearchFirstFunction ? firstFunction : exception.StackTrace, compare);
        }

        /// <summary>
        /// Gets a value indicating whether the first function of the stack trace of a exception is a specific method.  This is used in lieu of
        /// trying to break into the debugger.
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="compare"> name of method to see if the exception occurred inside of.  must be in format:
        /// "Namespace.ClassName.MethodName()"</param>
        /// <returns>Returns true if the given function caused the exception</returns>
        public static bool StackTraceStartsWith(System.Exception exception, string compare)
        {
            string firstFunction = StackTraceFirstFunction(exception, compare);
            if (firstFunction == null) return false;

            // The first frame text ends at its first closing parenthesis, so for the trace "   at
            // A.B.C()" then "   at A.B.D()" it is "   at A.B.C()", which ends with "A.B.C()" and
            // so gives true.
            return StringOrdinal.EndsWith(firstFunction, compare);
        }


        /// <summary>
        /// Gets the first function
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="compare"></param>
        /// <returns></returns>
        private static string StackTraceFirstFunction(System.Exception exception, string compare)
        {
            const string wrong = "   at ";
            // A compare string containing the frame prefix "   at " throws
            // InvalidOperationException instead of being matched.
            if (StringOrdinal.Contains(compare, wrong))
                throw new System.InvalidOperationException();

            if (exception.StackTrace == null)
                return null;

            // Cuts the trace after its first ")"; if there is none, IndexOf gives -1 and the
            // result is an empty string.
            string firstFunction = exception.StackTrace.Substring(0, StringOrdinal.IndexOf(exception.StackTrace, ")") + 1);
            return firstFunction;
        }

        public static DataDynamics.ActiveReports.TextBox CreateTextBox()
        {
            DataDynamics.ActiveReports.TextBox textBox = new DataDynamics.ActiveReports.TextBox();
            // Starts the new box with empty text.
            textBox.Text = string.Empty;
            return textBox;
        }

        public static DataDynamics.ActiveReports.TextBox GetTextBoxFromSection(DataDynamics.ActiveReports.Section arSection, string controlName)
        {
            // Returns null for a null section, when no control has the name, or when the first
            // control with that name is not a TextBox.
            if (arSection == null) return null;

            foreach (DataDynamics.ActiveReports.ARControl control in arSection.Controls)
            {
                if (control.Name == controlName) return control as DataDynamics.ActiveReports.TextBox;
            }

            return null;
        }

        /// <summary> Serializes to XML (object to XML) </summary>
        public static string Serialize<T> (T theObject)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            // The stream is rewound after writing, because otherwise the XmlDocument would start
            // loading at its end.
            serializer.Serialize(memoryStream, theObject);
            memoryStream.Position = 0;
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            xDoc.Load(memoryStream);
            // The XML goes back out as one string through the document's OuterXml.
            string xml = xDoc.OuterXml;
            return xml;
        }

        /// <summary> Deserializes from XML (XML to an object) </summary>
        public static T Deserialize<T>(string xmlSource)
        {
            // The text is encoded as UTF-16 bytes before the serializer reads it from the stream.
            byte[] byteArray = System.Text.Encoding.Unicode.GetBytes(xmlSource);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(byteArray);
            memoryStream.Position = 0;
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            return(T)serializer.Deserialize(memoryStream);
        }

        internal static System.Threading.Thread StartThread(string threadName, int? threadNumber, System.Threading.ThreadStart threadStart)
        {
            // Without a given number, a random non-negative int is used, so names stay
            // distinguishable; ("Loader", 3) gives "Loader : 3".
            threadNumber = threadNumber ?? new System.Random().Next();
            string name = InvariantCulture.Format("{0} : {1}", threadName, threadNumber);
            System.Threading.Thread thread = new System.Threading.Thread(threadStart) {
                Name = name
            };
            // The thread is already running when it is returned to the caller.
            thread.Start();
            return thread;
        }

        #region StatusReports

        internal static DataDynamics.ActiveReports.ActiveReport GenerateSimpleReport(string documentName, DataDynamics.ActiveReports.ARControl arControl = null, System.EventHandler afterPrint = null)
        {
            TelveTro.Practice.Reports.Custom.BrandedReport report = new Custom.BrandedReport();
            // The report gets a single Detail section inserted at the front of its sections.
            DataDynamics.ActiveReports.Section detailSection = report.Sections.Insert(0, DataDynamics.ActiveReports.SectionType.Detail, "Detail");
            if (arControl != null)
            {
                detailSection.Controls.Add(arControl);
                // Sizes the section to the control's bottom edge; a control with Top 0.5 and
                // Height 1 gives a height of 1.5.
                detailSection.Height = arControl.Top + arControl.Height;
            }
            if (afterPrint != null)
            {
                // The handler is attached before Generate so that it runs during the generation
                // below.
                detailSection.AfterPrint += afterPrint;
            }

            report.Generate(documentName, false);
            return report;
        }


        #endregion StatusReports

        #endregion Methods
    }
}
