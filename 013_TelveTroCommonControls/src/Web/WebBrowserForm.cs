/*
 * Hosts a WebBrowserControl that fills the form and passes navigation to it. It exposes the
 * control's native COM object and closes the form when the control raises Quit.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// Custom web browser form.
    /// </summary>
    public partial class WebBrowserForm : JalsaLiaForm
    {
        public WebBrowserForm()
        {
            this.InitializeComponent();

            // FromHandle returns null when the process main window is not a managed control, and
            // then the form keeps its default icon.
            var mainForm = Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle) as Form;
            if (mainForm != null)
            {
                this.Icon = mainForm.Icon;
            }
        }

        public object ComApplication
        {
            get { return this._webBrowserControl.ComApplication; }
        }

        public void Navigate(String url)
        {
            this._webBrowserControl.Navigate(url);
        }

        /// <summary>
        /// Quit is raised when the control gets a parent-notify message whose low word reports a
        /// destroyed child window.
        /// </summary>
        private void _webBrowserControl_Quit(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
