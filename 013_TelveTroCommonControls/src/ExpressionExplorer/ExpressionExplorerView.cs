/*
 * Builds a C# source file from the configured using lines, a fixed wrapper prefix, the editor text
 * (or just its selection) and a closing suffix, then compiles it in memory and calls the generated
 * MakeExpression with the delegate's data service. The returned Expression is turned into query
 * text for the SQL tab, and Execute also runs it to fill the grid. Compiler errors are mapped back
 * to editor line numbers, and runtime exceptions are listed with their inner exceptions on the
 * Errors tab.
 */
using System;
using System.Data.SqlClient;
using System.CodeDom.Compiler;
using System.Text;
using System.Windows.Forms;

using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.DataService;
using Microsoft.CSharp;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.ExpressionExplorer
{
    public partial class ExpressionExplorerView : SmartUserControl
    {
        public delegate ICommonDataService DataServiceDelegate();

        /// <summary>
        /// The provider options ask the C# provider for the 4.0 compiler rather than its default
        /// version.
        /// </summary>
        readonly CodeDomProvider _provider = new CSharpCodeProvider(new System.Collections.Generic.Dictionary<string, string>() { { "CompilerVersion", "v4.0" } });

        private readonly string[] _referencedAssemblies;
        private readonly string[] _usingStatements;
        private readonly DataServiceDelegate _dataService;

        /// <summary>
        /// The prefix ends inside the method body without a newline, so the user's code lands right
        /// after "return"-ready locals; the injected variables give user code several names for the
        /// same data service.
        /// </summary>
        private readonly string _codePrefix =
@"namespace test {
	class ExpressionExplorerTestClass {
		public static Expression MakeExpression(object theDataService) 
		{
		// These cover common forms of data service variable names used in code.
		// The hope is to cover a number of forms so people can copy/paste
		// their code directly from the application into the expression explorer
		// and then make as few edits as possible so it can work in the explorer.
		var DataService  = (ICommonDataService)theDataService;
		var _dataService = (ICommonDataService)theDataService;
		var dataService  = (ICommonDataService)theDataService;
		int firmKey = (int)DataService.QueryScalar(Entities.Firm.DropAllBut(Fields.FirmKey));
		";

        /// <summary>
        /// Ends the user's return statement and closes the method, class and namespace opened by
        /// the prefix.
        /// </summary>
        private readonly string _codeSuffix = " ;} } }";


        public ExpressionExplorerView(string[] referencedAssemblies, string[] usingStatements, DataServiceDelegate dataService)
        {
            _referencedAssemblies = referencedAssemblies;
            _usingStatements = usingStatements;
            _dataService = dataService;

            InitializeComponent();

            // Set tabs to 2=8, 3=12, 4=16 
            SetTabStop(2);
        }

        private void CompileExpression_Click(object sender, EventArgs evt)
        {
            // Automatically show the SQL since it is the main point of the screen.
            if ((object)CompileExpression() != null) ResultsTabControl.SelectedTab = SqlTabPage;
        }

        private void ExecuteButton_Click(object sender, EventArgs evt)
        {
            QueryResultGridView.DataSource = null;

            // A null result means the compile or expression errors are already on the Errors tab,
            // so nothing is queried.
            var expr = CompileExpression();
            if ((object)expr == null) return;

            try
            {
                // Get all rows to show the user.
                QueryResultGridView.DataSource = _dataService().QueryTable(expr);
                ErrorsTextBox.Text = "No errors.";
                ResultsTabControl.SelectedTab = QueryResultTabPage;
            }
            catch (Exception e)
            {
                // Query failures replace the compile step's "No errors." text.
                ShowExceptions("Query execution errors:", e);
                ResultsTabControl.SelectedTab = ErrorsTabPage;
            }
        }


        static readonly string _nl = Environment.NewLine;

        protected override void OnHelpRequested(HelpEventArgs evt)
        {
            // F1 opens a help page in the default browser and marks the request handled.
            System.Diagnostics.Process.Start("http://devwiki.example/index.pl?Common_Query_Expression_Explorer");
            evt.Handled = true;
            base.OnHelpRequested(evt);
        }

        #region Implementation
        private Expression CompileExpression()
        {
            QueryResultGridView.DataSource = null;
            SqlTextBox.Text = string.Empty;
            ErrorsTextBox.Text = string.Empty;

            var code = ExpressionEditor.Text;

            var sb = new StringBuilder();
            foreach (var us in _usingStatements) sb.AppendLine(us);
            sb.Append(_codePrefix);

            var pre = sb.ToString();

            var offset = CountLines(pre);
            if (ExpressionEditor.SelectionLength > 0)
            {
                code = ExpressionEditor.SelectedText;
                // When only a selection is compiled, lines above the selection are subtracted so
                // errors still point at lines of the whole editor text; a selection starting after
                // 5 newlines gives offset 10.
                offset -= CountLines(ExpressionEditor.Text.Substring(0, ExpressionEditor.SelectionStart));
            }

            var src = pre + code + _codeSuffix;

            var compilerParams = new CompilerParameters { GenerateInMemory = true };
            foreach (var ra in _referencedAssemblies) compilerParams.ReferencedAssemblies.Add(ra);

            var results = _provider.CompileAssemblyFromSource(compilerParams, src);

            if (results.Errors.HasErrors)
            {
                ShowCompilationErrors(results, offset);
                ResultsTabControl.SelectedTab = ErrorsTabPage;
            }
            else
            {
                // These names must match the namespace, class and method declared in _codePrefix.
                var invokeMi = results.CompiledAssembly.GetType("test.ExpressionExplorerTestClass").GetMethod("MakeExpression");

                var errorPrefix = string.Empty;
                // errorPrefix is set before each step so the catch reports whether running the
                // user's code or converting the expression to query text failed.
                try
                {
                    errorPrefix = "Expression code execution errors:";
                    var expr = (Expression)invokeMi.Invoke(null, new object[] { _dataService() });

                    errorPrefix = "Expression compilation errors:";
                    SqlTextBox.Text = _dataService().ExpressionToQueryText(expr);

                    ErrorsTextBox.Text = "No errors.";
                    return expr;
                }
                catch (Exception e)
                {
                    ShowExceptions(errorPrefix, e);
                    ResultsTabControl.SelectedTab = ErrorsTabPage;
                    ErrorsTextBox.Focus();
                }
            }
            return null;
        }

        // Add support to let us force a few screen tab stops to reduce two many spaces being entered.
        private void SetTabStop(int numSpaces)
        {
            // EM_SETTABSTOPS measures tab stops in dialog units, about four per average character,
            // so 2 spaces becomes 8.
            Int32 nPixelSetTab = numSpaces * 4;
            NativeMethods.SendMessage(ExpressionEditor.Handle, NativeMethods.EM_SETTABSTOPS, (IntPtr)1, ref nPixelSetTab);
            ExpressionEditor.Invalidate();
        }

        private void ShowCompilationErrors(CompilerResults compilerResults, int linesOffset)
        {
            ErrorsTextBox.Text = "Compilation errors:" + _nl;
            foreach (CompilerError err in compilerResults.Errors)
            {
                // A line at or before the wrapper (negative after the offset) is reported as
                // "context" instead of a number.
                var line = err.Line - linesOffset;
                ErrorsTextBox.Text += string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1}): {4} {2}: {3}" + _nl,
                    line < 0 ? "context" : line.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Formatter.FormatInteger(err.Column, System.Globalization.CultureInfo.InvariantCulture, true),
                    err.ErrorNumber,
                    err.ErrorText.Replace("\n", _nl),
                    err.IsWarning ? "warning" : "error");
            }
        }

        private void ShowExceptions(string header, Exception e)
        {
            ErrorsTextBox.Text = header + _nl;
            // Walks the inner exception chain, since exceptions thrown by the reflected call
            // arrive wrapped and the useful message is usually inner.
            while (e != null)
            {
                ErrorsTextBox.Text += e.Message.Replace("\n", _nl) + _nl;
                e = e.InnerException;
            }
        }

        /// <summary>
        /// Counts '\n' only, so both "\r\n" and bare "\n" endings count once per line; an empty
        /// string gives 0.
        /// </summary>
        private static int CountLines(string s)
        {
            int lines = 0;

            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\n') lines++;

            return lines;
        }
        #endregion
    }
}
