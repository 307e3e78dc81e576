using System;
using System.IO;
using System.Text;

namespace TelveTro.Common.Controls.Diagnostics
{
    /// <summary>
    /// TextWriter put on the "diagnostics" trace listener. It rewrites each EventBroker trace line
    /// into the short indented form and appends it to the model. The indent depth lives in this
    /// instance.
    /// </summary>
    class DiagnosticsModelWriter : TextWriter
    {
        private IDiagnosticsModel _model;
        private StringBuilder _indents = new StringBuilder();
      
        public DiagnosticsModelWriter(IDiagnosticsModel model) : base(System.Globalization.CultureInfo.InvariantCulture)
        {
            _model = model;
        }

        public override Encoding Encoding
        {
            get { return UTF8Encoding.Default; }
        }

        public override void Write(char value)
        {
            this.Write(value.ToString());
        }

        public override void Write(string value)
        {
            // Lines that mention the trace source's own name are dropped whole, so they neither
            // reach the model nor change the indent.
            if (value.Contains("Microsoft.Practices.CompositeUI.EventBroker.EventTopic"))
            {
                return;
            }
            // the value is a arguments in StringBuilder that may include line feed tabs, etc.
            // We are going to take that value and knock it down into a simpler format
            // that doesn't have the detail from the trace source listener.
            // Here's an example...

            // EventTopic controller.procedureSetRetrieved Firing -
            //  Host.Controller.Presenters.OrderPresenter (ProcedureSetRetrieved handler)
            // EventTopic controller.procedureSetRetrieved Firing -
            //  Host.Controller.Presenters.TestItemsPresenter (ProcedureSetRetrieved handler)
            // EventTopic controller.procedureSetRetrieved fire completed.
            // EventTopic controller.procedureSetRetrieved fire completed.

            // This is simplified to the following...

            // controller.procedureSetRetrieved FIRED
            //   OrderPresenter.ProcedureSetRetrieved
            //   TestItemsPresenter.ProcedureSetRetrieved
            // controller.procedureSetRetrieved FINISHED


            if (value.EndsWith(Environment.NewLine))
            {
                value = value.Substring(0, value.Length - 2);
            }


            bool isEventFiring = false;

            if (value.StartsWith("Firing "))
            {
                isEventFiring = true;

                // 7 is the length of "Firing ". "Firing EventTopic a.b" becomes "EventTopic a.b"
                // here and "a.b FIRED" below.
                value = value.Substring(7, value.Length - 7);
            }

            bool isEventFinished = false;

            if (value.EndsWith(" fire completed."))
            {
                isEventFinished = true;

                // 16 is the length of " fire completed.".
                value = value.Substring(0, value.Length - 16);
            }

            if (value.StartsWith("EventTopic "))
            {
                // 11 is the length of "EventTopic ".
                value = value.Substring(11, value.Length - 11);
            }

            if (isEventFiring) { value += " FIRED"; }

            if (isEventFinished) { value += " FINISHED"; }

            value += "\r\n";

            // indent if we are an event firing command; outdent when the event finishes.
            if(_indents.Length > 0 & isEventFinished)
            {
                // Outdent comes before the write so FINISHED lines up with its FIRED. The length
                // check keeps an unmatched FINISHED from removing past zero.
                _indents.Remove(0, 1);
            }
            
            this.AppendText(_indents?.ToString() + value);

            if (isEventFiring)
            {
                // Indent comes after the write, so only the handler lines that follow sit one tab
                // deeper.
                _indents.Append("\t");
            }
            
        }

        public override void WriteLine(string value)
        {
            // The added NewLine is stripped again in Write, so a line never ends with a doubled
            // break.
            this.Write(value + Environment.NewLine);
        }

        private void AppendText(string value)
        {
            _model.AppendText(value);
        }
    }
}
