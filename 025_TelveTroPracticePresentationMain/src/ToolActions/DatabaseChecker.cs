/*
 * Runs the server's database check after the user confirms, and reports a
 * DatabaseFileIntegrityException through ShowErrors. ShowErrors shows a plain error box unless the
 * exception wraps a SqlException. In that case it lists each SqlError in a grid dialog, and the
 * dialog's copy button puts the errors on the clipboard as tab-separated lines.
 * CheckDatabaseInitializeLayout is attached to the grid before binding and shows only five error
 * columns, in a fixed order and with localized captions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    public static class DatabaseChecker
    {
        internal static void CheckDatabase(MainApp mainApp)
        {
            string productName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            DialogResult result =
                MessageBox.Show(mainApp, MainStrings.DatabaseChecker_ConfirmationPrompt, productName,
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            // Cancel, or closing the box, ends the action with nothing sent to the server.
            if (result.Equals(DialogResult.OK))
            {
                mainApp.Refresh();
                IDataService dataService = ServiceManager.CurrentDataService;
                try
                {
                    // The success message is reached only if the operation returns without
                    // throwing.
                    ThreadTools.CallWithModalBusyIndicator(() => dataService.PerformServerOperation(ServerOperation.CheckDatabase));
                    MessageBox.Show(mainApp, MainStrings.DatabaseChecker_SuccessPrompt, productName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (DatabaseFileIntegrityException exception)
                {
                    ShowErrors(mainApp, exception);
                }
            }
        }

        /// <summary>
        /// Takes any exception, but uses only its message and, when present, an inner SqlException.
        /// </summary>
        public static void ShowErrors(IWin32Window mainApp, Exception exception)
        {
            // The prompt gets the product name, the exception message and a newline, which the
            // format string can use to break the text.
            var text = StringFormatter.Format(MainStrings.DatabaseChecker_ErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), exception.Message, Environment.NewLine);
            // The as-cast yields null when there is no inner exception or it is not a
            // SqlException, which selects the plain message box.
            var errors = exception.InnerException as SqlException;
            if (errors == null)
            {
                MessageBox.Show(mainApp, text, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The using block disposes the form once the modal dialog closes.
                using (var form = new GridWithCopyButtonForm(text, false))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.HelpFileName = @"Misc\csh_checkdatabaseform.htm";
                    var grid = form.Grid;
                    // The handler is attached before SetDataBinding below, so it is in place when
                    // the grid lays out the bound list.
                    grid.InitializeLayout += CheckDatabaseInitializeLayout;
                    form.CopyClicked += (a, b) =>
                    {
                        var copyData = new StringBuilder();
                        foreach(SqlError err in errors.Errors)
                        {
                            copyData.AppendLine(string.Format(Formatter.CurrentCulture, "{0}\t{1}\t{2}\t{3}\t{4}", err.Number, err.Class, err.State, err.LineNumber, err.Message));
                        }
                        var toCopy = copyData.ToString();
                        // An empty error collection produces an empty string, and in that case the
                        // clipboard is left unchanged.
                        if (!string.IsNullOrEmpty(toCopy))
                        {
                            ExtensionMethods.CopyDataToClipboard(toCopy);
                        }
                    };
                    // SqlErrorCollection is not generic, so it is copied into a typed list; the
                    // grid then builds its columns from SqlError's public properties.
                    var sqlErrors = new List<SqlError>(errors.Errors.Cast<SqlError>());
                    grid.SetDataBinding(sqlErrors, null);
                    form.ShowDialog(mainApp);
                }
            }
        }

        /// <summary>
        /// Makes the error grid read-only for adding and deleting. It hides every column generated
        /// from SqlError, then unhides the five listed properties in list order with localized
        /// captions.
        /// </summary>
        private static void CheckDatabaseInitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            var layout = e.Layout;
            var overrides = layout.Override;
            overrides.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            overrides.AllowDelete = Infragistics.Win.DefaultableBoolean.False;

            var columns = layout.Bands[0].Columns;
            // The last visible column stretches to fill the remaining grid width.
            layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            foreach (var column in columns)
            {
                column.Hidden = true;
            }
            var visiblePosition = 0;
            foreach (var kvp in new[] { 
                new KeyValuePair<string, string>("Number", MainStrings.DatabaseChecker_ErrorGridNumberColumn), 
                new KeyValuePair<string, string>("Class", MainStrings.DatabaseChecker_ErrorGridClassColumn),
                new KeyValuePair<string, string>("State", MainStrings.DatabaseChecker_ErrorGridStateColumn), 
                new KeyValuePair<string, string>("LineNumber", MainStrings.DatabaseChecker_ErrorGridLineNumberColumn),
                new KeyValuePair<string, string>("Message", MainStrings.DatabaseChecker_ErrorGridMessageColumn) 
            })
            {
                // A missing property name is skipped, so visiblePosition counts only the columns
                // that are actually shown.
                if (columns.Exists(kvp.Key))
                {
                    var column = columns[kvp.Key];
                    column.Hidden = false;
                    column.Header.VisiblePosition = visiblePosition++;
                    column.Header.Caption = kvp.Value;
                }
            }
        }
    }
}
