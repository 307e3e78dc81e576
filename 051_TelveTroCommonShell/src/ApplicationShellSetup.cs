/*
 * Holds shell startup settings, namely the main window state and which form type serves as splash
 * screen, for the CompositeUI shell to read.
 */
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Common.Shell {
    /// <summary>
    /// Registers this class under its base type, so requests for the base service receive this
    /// subclass.
    /// </summary>
    [Service(typeof(TelveTro.Common.Services.ApplicationShellSetupBase))]
    public class ApplicationShellSetup : TelveTro.Common.Services.ApplicationShellSetupBase {
        #region Window State Property
        /// <summary>
        /// Defaults to FormWindowState.Normal until set.
        /// </summary>
        public System.Windows.Forms.FormWindowState ApplicationWindowState { get; set; }
        /// <summary>
        /// Stores only the form's Type, not an instance; the constraint rejects non-Form types at
        /// compile time.
        /// </summary>
        public void SetSplashForm<TFormType>() where TFormType : System.Windows.Forms.Form {
            this.SplashForm = typeof(TFormType);
        }
        #endregion
    }
}
