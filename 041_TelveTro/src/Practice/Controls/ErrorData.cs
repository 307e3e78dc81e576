/*
 * Collects per-item failures from a batch run into a DataTable whose columns are fixed at
 * construction. It tracks expected and processed counts and turns that state into progress text or
 * a final error dialog. Callers set the counts and the first and last ids as they go, call
 * AddError for each failure and ReportProgress for status, then pass the object to HandleError,
 * which shows the rows in a grid dialog. The plural term names the kind of item in every message.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
    public class ErrorData
    {
        readonly string _pluralTerm;

        /// <summary>
        /// At least one column is required, and each column's type becomes the DataTable column
        /// type that AddError later enforces. The invariant culture keeps the table's string
        /// comparisons independent of the user's locale.
        /// </summary>
        public ErrorData(string pluralTerm, params ErrorDataColumn[] columns)
        {
            _pluralTerm = pluralTerm;

            if (columns.Length == 0) throw new ArgumentException("There needs to be at least one column specified.");
            ErrorTable = new DataTable("Error") { Locale = CultureInfo.InvariantCulture };
            foreach (ErrorDataColumn column in columns) ErrorTable.Columns.Add(column.ColumnName, column.ColumnType);
        }

        public int ExpectedCount { get; set; }
        public int ProcessedCount { get; set; }
        public string FirstId { get; set; }
        public string LastId { get; set; }

        public DataTable ErrorTable { get; private set; }

        /// <summary>
        /// Takes one value per column, in column order. Each value's runtime type must equal the
        /// column type exactly, so an int passed for a long column throws. The row is added only
        /// after every value passes, so a failed call leaves the table unchanged.
        /// </summary>
        public void AddError(params object[] errors)
        {
            if (errors.Length != ErrorTable.Columns.Count) throw new InvalidOperationException("The number of error strings must match the number of columns");
            DataRow row = ErrorTable.NewRow();
            for (int i = 0; i < errors.Length; i++)
            {
                if (errors[i].GetType() != ErrorTable.Columns[i].DataType) throw new InvalidOperationException(Common.StringFormatter.Format("Argument DataType '{0}' does not match column DataType '{1}'", errors[i].GetType().ToString(), ErrorTable.Columns[i].DataType.ToString()));
                row[i] = errors[i];
            }
            ErrorTable.Rows.Add(row);
        }

        /// <summary>
        /// Picks one of four messages: with or without errors, and with or without a last id. When
        /// there are errors, the resource key is pluralized by the error count, so one error and
        /// several errors read differently.
        /// </summary>
        string FormatProgressMessage()
        {
            if (ErrorTable.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(LastId)) return Common.StringFormatter.Format(Common.Pluralizer.Pluralize(ControlStrings.ResourceManager, ErrorTable.Rows.Count, "ErrorData_Message_ProcessingWithExceptionHasLast", Common.Formatter.CurrentUICulture), Common.Formatter.FormatInteger(ProcessedCount, Common.Formatter.CurrentCulture, true), Common.Formatter.FormatInteger(ExpectedCount, Common.Formatter.CurrentCulture, true), _pluralTerm, Common.Formatter.FormatInteger(ErrorTable.Rows.Count, Common.Formatter.CurrentCulture, true), LastId);
                return Common.StringFormatter.Format(Common.Pluralizer.Pluralize(ControlStrings.ResourceManager, ErrorTable.Rows.Count, "ErrorData_Message_ProcessingWithException", Common.Formatter.CurrentUICulture), Common.Formatter.FormatInteger(ProcessedCount, Common.Formatter.CurrentCulture, true), Common.Formatter.FormatInteger(ExpectedCount, Common.Formatter.CurrentCulture, true), _pluralTerm, Common.Formatter.FormatInteger(ErrorTable.Rows.Count, Common.Formatter.CurrentCulture, true));
            }
            if (!string.IsNullOrEmpty(LastId)) return Common.StringFormatter.Format(ControlStrings.ErrorData_Message_ProcessingHasLast, Common.Formatter.FormatInteger(ProcessedCount, Common.Formatter.CurrentCulture, true), Common.Formatter.FormatInteger(ExpectedCount, Common.Formatter.CurrentCulture, true), _pluralTerm, LastId);
            return Common.StringFormatter.Format(ControlStrings.ErrorData_Message_Processing, Common.Formatter.FormatInteger(ProcessedCount, Common.Formatter.CurrentCulture, true), Common.Formatter.FormatInteger(ExpectedCount, Common.Formatter.CurrentCulture, true), _pluralTerm);
        }

        /// <summary>
        /// A shortcut common function to check if there is an error and handle the rest in a most typical way.
        /// </summary>
        public static bool HandleError(Control parentForm, ErrorData errorData)
        {
            // A null ErrorData means there was no error, so the method returns true and the caller
            // may go on. Otherwise it shows the dialog and returns false.
            if (errorData != null)
            {
                errorData.Show(parentForm);
                return false;
            }

            return true;
        }

        public void ReportProgress(ReportProgress reportProgressDelegate)
        {
            // Uses integer division for the percentage: 7 processed of 20 expected gives 700 / 20
            // = 35. An expected count of zero reports 0 instead of dividing by zero.
            reportProgressDelegate(ExpectedCount != 0 ? (100 * ProcessedCount) / ExpectedCount : 0, FormatProgressMessage());
        }

        void Show(Control parentForm)
        {
            StringBuilder formText = new StringBuilder();
            // The processed summary appears only when a count was expected, and it names the id
            // range only when both ids are set. Two newlines separate it from the error-count
            // line.
            if (ExpectedCount > 0)
            {
                if (!string.IsNullOrEmpty(FirstId) && !string.IsNullOrEmpty(LastId)) formText.Append(Common.StringFormatter.Format(ControlStrings.ErrorData_Message_ProcessedWithFirstAndLast, Common.Formatter.FormatInteger(ProcessedCount, Common.Formatter.CurrentCulture, true), Common.Formatter.FormatInteger(ExpectedCount, Common.Formatter.CurrentCulture, true), _pluralTerm, FirstId, LastId));
                else formText.Append(Common.StringFormatter.Format(ControlStrings.ErrorData_Message_Processed, Common.Formatter.FormatInteger(ProcessedCount, Common.Formatter.CurrentCulture, true), Common.Formatter.FormatInteger(ExpectedCount, Common.Formatter.CurrentCulture, true), _pluralTerm));
                formText.Append(Environment.NewLine);
                formText.Append(Environment.NewLine);
            }
            formText.AppendFormat(Common.Pluralizer.Pluralize(ControlStrings.ResourceManager, ErrorTable.Rows.Count, "ErrorData_Message_Exceptions", Common.Formatter.CurrentUICulture), ErrorTable.Rows.Count);
            MessageGridForm gridForm = new MessageGridForm(formText.ToString(), ErrorTable)
                                       {
                                           Text = (parentForm != null) ? Common.StringFormatter.Format(ControlStrings.ErrorData_TitleWithParentFormText, parentForm.Text) : ControlStrings.ErrorData_TitleWithoutParentFormText
                                       };
            gridForm.GridInitializeLayout += delegate(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
                                             {
                                                 Infragistics.Win.UltraWinGrid.ColumnsCollection columns = e.Layout.Bands[0].Columns;
                                                 // Keeps a 30-pixel margin, gives the last column
                                                 // half of the remaining width and splits the other
                                                 // half evenly. For a grid 630 wide with 4 columns,
                                                 // 600 is usable, the last column gets 300 and the
                                                 // other three get (600 - 300) / 3 = 100 each. With a
                                                 // single column, the split would divide by zero, so
                                                 // that column simply gets the last-column width.
                                                 int newWidth = e.Layout.Grid.Width - 30;
                                                 int lastColumnWidth = newWidth / 2;
                                                 int otherColumnWidths = columns.Count > 1 ? (newWidth - lastColumnWidth) / (columns.Count - 1) : lastColumnWidth;
                                                 foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in columns)
                                                     column.Width = otherColumnWidths;
                                                 // This is set after the loop so it overrides the
                                                 // even width the loop gave the last column.
                                                 columns[columns.Count - 1].Width = lastColumnWidth;
                                             };
            gridForm.ShowDialog(parentForm);
        }
    }

    public class ErrorDataColumn
    {
        public string ColumnName { get; private set; }

        public Type ColumnType { get; private set; }

        /// <summary>
        /// The column defaults to string, so AddError needs a string value for it.
        /// </summary>
        public ErrorDataColumn(string name) : this(name, typeof (string))
        {
        }

        public ErrorDataColumn(string name, Type type)
        {
            ColumnName = name;
            ColumnType = type;
        }
    }
}
