/*
 * Keeps a growing text log of diagnostic messages in a StringBuilder and raises property-change
 * notifications so that bound views refresh. Text is added through AppendText or AddEmptyLines and
 * removed with ClearMessages. DiagnosticMessages returns the whole log as one string.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;

using TelveTro.Common.Models;

namespace TelveTro.Common.Controls.Diagnostics
{
    public class DiagnosticsModel : Models.Model, IDiagnosticsModel
    {
        private StringBuilder _messages = new StringBuilder();

        public override System.Data.DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }
            set
            {
                base.DataSourceRow = value;

                // Listeners are notified by name after the base class stores the row.
                this.NotifyPropertyChanged(new PropertyChangedEventArgs("DataSourceRow"));
            }
        }

        public string DiagnosticMessages
        {
            get
            {
                return _messages.ToString();
            }
        }

        #region IDiagnosticsModel Members

        public void ClearMessages()
        {
            // Removing the full length empties the builder, and the notification then clears any
            // bound text.
            _messages.Remove(0, _messages.Length);

            this.NotifyPropertyChanged(new PropertyChangedEventArgs("DiagnosticMessages"));
        }

        public void AppendText(string value)
        {
            _messages.Append(value);

            this.NotifyPropertyChanged(new PropertyChangedEventArgs("DiagnosticMessages"));
        }


        /// <summary>
        /// Builds all the newlines first and appends them in one call, so only one notification
        /// fires. For example, 2 adds two Environment.NewLine sequences; zero or a negative count
        /// adds an empty string.
        /// </summary>
        public void AddEmptyLines(int numLines)
        {
            StringBuilder lines = new StringBuilder();

            for (int i = 0; i < numLines; i++)
            {
                lines.Append(Environment.NewLine);
            }

            this.AppendText(lines.ToString());
        }
        #endregion
    }
}
