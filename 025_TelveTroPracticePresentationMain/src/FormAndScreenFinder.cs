/*
 * Scans every .dll and .exe in the running executable's folder for classes that derive from
 * JalsaLiaForm or ApplicationScreenBase, or whose names end in Form or Screen. It writes one CSV
 * row per match, plus a log of load failures. Analyze drives the run: after the user confirms,
 * nested Parallel.ForEach loops fill two thread-safe collections. WriteReport and WriteErrors then
 * write files under Application.UserAppDataPath, and DisplayResultsDialog offers to open them or
 * copy their paths. Row order in the report depends on thread scheduling.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Images;
using Loader = TelveTro.Practice.Images.Loader;

namespace TelveTro.Practice.Presentation.Main {
    /// <summary>
    /// Holds what the scan learned about one type. The flags below are computed each time they are
    /// read, so they always follow TypeNamespace, IsForm and IsScreen.
    /// </summary>
    internal class HelpInfo {
        public string TypeName { get; set; }
        public string TypeNamespace { get; set; }
        public bool HasNoZenlelixHelpAttribute { get; set; }
        public bool HelpFileExists { get; set; }
        public Uri HelpFileUri { get; set; }
        public string HelpFileContent { get; set; }
        public string HelpFileUriGetError { get; set; }
        public bool IsForm { get; set; }
        public bool IsScreen { get; set; }
        /// <summary>
        /// True only for types that the scan admitted by their Form or Screen name suffix alone,
        /// because every other type that is neither a form nor a screen is skipped.
        /// </summary>
        public bool SuspectedIncorrectDerivation { get { return !IsForm && !IsScreen; } }
        /// <summary>
        /// Ordinal prefix test: "TelveTro.Common.Controls" gives true, and a type in the global
        /// namespace (null) gives false for both this and InPractice.
        /// </summary>
        public bool InCommon { get { return TypeNamespace != null && TypeNamespace.StartsWith("TelveTro.Common", StringComparison.Ordinal); } }
        public bool InPractice { get { return TypeNamespace != null && TypeNamespace.StartsWith("TelveTro.Practice", StringComparison.Ordinal); } }
        public string HasNoZenlelixHelpAttributeComment { get; set; }
    }

    internal static class FormAndScreenFinder {
        public static void Analyze(IWin32Window owner) {
            try {
                DialogResult result = MessageBox.Show(owner, "Inspect all Screens and Forms and " + "determine if online help is available for each?", BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.No) {
                    return;
                }
                // The cursor is put back in the finally block, or earlier by DisplayErrorMessage.
                Cursor.Current = Cursors.WaitCursor;

                // ReSharper disable AccessToDisposedClosure
                BlockingCollection<string> errors = new BlockingCollection<string>();

                // Many worker threads add to both collections at once; they are read only after
                // both parallel loops have returned.
                BlockingCollection<HelpInfo> helpInfos = new BlockingCollection<HelpInfo>();
                Type jalsaLiaFormType = typeof(JalsaLiaForm);
                Type applicationScreenBaseType = typeof(ApplicationScreenBase);

                // Parallel.ForEach blocks until every outer and inner iteration finishes, so the
                // reports see every add. GetFiles lists only the top folder, not subfolders.
                Parallel.ForEach(Directory.GetFiles(Path.GetDirectoryName(Application.ExecutablePath)), path => {
                    Assembly assembly = null;
                    try {
                        // Other extensions leave assembly null, so the file is skipped below
                        // without an error entry.
                        if (path.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) {
                            assembly = Assembly.LoadFrom(path);
                        }
                    }
                    
                    catch (IOException ex) {
                        // A file that fails to load is logged and then skipped by the null check
                        // below.
                        errors.Add(ex.ToString());
                    }

                    catch (BadImageFormatException ex) {
                        errors.Add(ex.ToString());
                    }

                    catch (SecurityException ex) {
                        errors.Add(ex.ToString());
                    }

                    if (assembly == null) {
                        return;
                    }

                    var types = new List<Type>();
                    try {
                        // If GetTypes throws, AddRange never runs, so the list stays empty and the
                        // assembly yields only a log entry, no rows.
                        types.AddRange(assembly.GetTypes().Where(type => type.IsClass));
                    }

                    catch (ReflectionTypeLoadException ex) {
                        errors.Add(ex.ToString());
                    }

                    Parallel.ForEach(types, type => {
                        var helpInfo = new HelpInfo {
                            TypeName = type.Name, 
                            TypeNamespace = type.Namespace, 
                            IsForm = type.IsSubclassOf(jalsaLiaFormType), 
                            IsScreen = type.IsSubclassOf(applicationScreenBaseType)
                        };

                        // A class named "OrderScreen" that derives from neither base still passes
                        // and is reported with SuspectedIncorrectDerivation true. A class named
                        // "OrderHelper" is dropped here.
                        if (!helpInfo.IsForm && !helpInfo.IsScreen && !type.Name.EndsWith("Screen", StringComparison.OrdinalIgnoreCase) && !type.Name.EndsWith("Form", StringComparison.OrdinalIgnoreCase)) {
                            return;
                        }

                        // Matched by simple class name, so an attribute of that name from another
                        // namespace also counts. If it is not a NoZenlelixHelpAttribute, the cast
                        // yields null and the type is treated as not exempt.
                        var noZenlelixHelp = GetAttributeInstance<NoZenlelixHelpAttribute>(type, "NoZenlelixHelpAttribute");
                        helpInfo.HasNoZenlelixHelpAttribute = noZenlelixHelp != null;
                        if (noZenlelixHelp != null) {
                            helpInfo.HasNoZenlelixHelpAttributeComment = noZenlelixHelp.Reason;
                        }

                        // Called with no argument, so nothing about the current type is passed to
                        // it.
                        ZenlelixHelp.Default.RequestHelpForType();

                        helpInfos.Add(helpInfo);
                    });
                });

                // ReSharper restore AccessToDisposedClosure

                string helpReportPath = WriteReport(helpInfos);
                // Returns null when nothing failed, which also keeps the error buttons out of the
                // results dialog.
                string errorsReportPath = WriteErrors(errors);
                DisplayResultsDialog(owner, helpReportPath, errorsReportPath);
            }

            catch (IOException ex) {
                // These handlers cover the folder listing, report writing, Process.Start
                // (Win32Exception) and Clipboard.SetText (ExternalException,
                // ThreadStateException).
                DisplayErrorMessage(ex, owner);
            }

            catch (UnauthorizedAccessException ex) {
                DisplayErrorMessage(ex, owner);
            }

            catch (NotSupportedException ex) {
                DisplayErrorMessage(ex, owner);
            }

            catch (SecurityException ex) {
                DisplayErrorMessage(ex, owner);
            }

            catch (Win32Exception ex) {
                DisplayErrorMessage(ex, owner);
            }

            catch (ThreadStateException ex) {
                DisplayErrorMessage(ex, owner);
            }

            catch (ExternalException ex) {
                DisplayErrorMessage(ex, owner);
            }

            finally {
                Cursor.Current = Cursors.Default;
            }
        }

        private static void DisplayErrorMessage(Exception ex, IWin32Window owner) {
            // Reset here because the finally block in Analyze runs only after this message box
            // closes.
            Cursor.Current = Cursors.Default;
            MessageBox.Show(owner, "Unexpected error encountered while generating report: " + Environment.NewLine + Environment.NewLine + ex.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Passing false to GetCustomAttributes means only attributes declared on the type itself
        /// count, not ones on its base classes. The first attribute whose simple name matches wins.
        /// </summary>
        private static TAttributeType GetAttributeInstance<TAttributeType>(Type screenOrFormType, string attributeClassName) where TAttributeType : class {
            foreach (var attribute in screenOrFormType.GetCustomAttributes(false)) {
                var attributeType = attribute.GetType();
                if (attributeType.Name == attributeClassName) {
                    return attribute as TAttributeType;
                }
            }

            return null;
        }

        private static string WriteReport(IEnumerable<HelpInfo> helpInfos) {
            // FileMode.Create replaces any report left by an earlier run.
            string path = Path.Combine(Application.UserAppDataPath, "FormAndScreenFinder.Report.csv");
            using (FileStream stream = System.IO.File.Open(path, FileMode.Create, FileAccess.Write)) {
                using (var writer = new StreamWriter(stream)) {
                    // The header has eleven columns, and each row below writes them in the same
                    // order.
                    writer.WriteLine("Name, Help file not found, Help file URI, " + "Type, Has NoZenlelixHelpAttribute, NoZenlelixHelp Reason, Root Namespace, Namespace, " + "Suspected incorrect derivation?, Help File Content, Help File Get Error");
                    foreach (HelpInfo info in helpInfos) {
                        writer.Write(info.TypeName ?? "(missing)");
                        writer.Write(", ");
                        // True only when no help file was found and the type has no exemption
                        // attribute. For example, an exempt type writes False here.
                        writer.Write(!info.HelpFileExists && !info.HasNoZenlelixHelpAttribute);
                        writer.Write(", ");
                        writer.Write(info.HelpFileUri == null ? "(unknown)" : info.HelpFileUri.ToString());
                        writer.Write(", ");
                        // Types that are neither a form nor a screen are labelled Screen here, and
                        // the suspected-derivation column marks them.
                        writer.Write(info.IsForm ? "Form" : "Screen");
                        writer.Write(", ");
                        writer.Write(info.HasNoZenlelixHelpAttribute ? "Yes" : "No");
                        writer.Write(", ");
                        writer.Write(string.IsNullOrWhiteSpace(info.HasNoZenlelixHelpAttributeComment) ? "(not specified)" : info.HasNoZenlelixHelpAttributeComment);
                        writer.Write(", ");
                        // Practice is tested first, so a namespace matching both prefixes reports
                        // Practice.
                        writer.Write(info.InPractice ? "Practice" : info.InCommon ? "Common" : "Other");
                        writer.Write(", ");
                        writer.Write(info.TypeNamespace);
                        writer.Write(", ");
                        writer.Write(info.SuspectedIncorrectDerivation);
                        writer.Write(", ");
                        // Commas are doubled and line breaks turned into spaces, so the content
                        // stays on one row.
                        writer.Write(string.IsNullOrWhiteSpace(info.HelpFileContent) ? "(missing)" : info.HelpFileContent.Replace(",", ",,").Replace(Environment.NewLine, " "));
                        writer.Write(", ");
                        writer.Write(info.HelpFileUriGetError ?? "(none)");
                        writer.WriteLine();
                    }
                }
            }

            return path;
        }

        private static string WriteErrors(IEnumerable<string> errors) {
            string path = Path.Combine(Application.UserAppDataPath, "FormAndScreenFinder.Log.txt");
            // With no errors, no file is written and the method returns null. A log from an
            // earlier run is left as it is.
            if (errors.Any()) {
                System.IO.File.WriteAllLines(path, errors.ToArray(), Encoding.Default);
                return path;
            }

            return null;
        }

        private static void DisplayResultsDialog(IWin32Window owner, string helpReportPath, string errorsReportPath) {
            using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog()) {
                dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
                dialog.BoxIcon = Loader.LoadImage("HelpTopics", TelveTro.Common.ResourceLoader.ImageTypes.Normal);
                dialog.InstructionText = "Analysis of Online Help is complete.";
                var buttons = new List<VistaStyleTaskDialog.TaskButton>();
                buttons.Add(new VistaStyleTaskDialog.TaskButton("LaunchHelp") {
                    Text = "Open Help Report"
                });
                buttons.Add(new VistaStyleTaskDialog.TaskButton("CopyHelpPath") {
                    Text = "Copy Help Report path to the Clipboard"
                });
                // The error buttons exist only with a non-null path, so the branches that use
                // errorsReportPath below never get null.
                if (errorsReportPath != null) {
                    buttons.Add(new VistaStyleTaskDialog.TaskButton("LaunchErrors") {
                        Text = "Open Errors Report"
                    });
                    buttons.Add(new VistaStyleTaskDialog.TaskButton("CopyErrorsPath") {
                        Text = "Copy Errors Report path to the Clipboard"
                    });
                }

                dialog.TaskButtons = buttons.ToArray();
                dialog.ShowDialog(owner);
                if (dialog.TaskButtonResultKey == "LaunchHelp") {
                    // Starting a file path opens it in its associated program. A failure surfaces
                    // as a Win32Exception, which Analyze catches.
                    System.Diagnostics.Process.Start(helpReportPath);
                }
                else if (dialog.TaskButtonResultKey == "LaunchErrors") {
                    System.Diagnostics.Process.Start(errorsReportPath);
                }
                else if (dialog.TaskButtonResultKey == "CopyHelpPath") {
                    // Clipboard access needs an STA thread and a free clipboard. Failures reach
                    // the ThreadStateException and ExternalException handlers in Analyze.
                    Clipboard.SetText(helpReportPath);
                }
                else if (dialog.TaskButtonResultKey == "CopyErrorsPath") {
                    Clipboard.SetText(errorsReportPath);
                }
            }
        }
    }
}
