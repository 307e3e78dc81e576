/*
 * Static handlers for main-window tool actions. Actions that work on a client take it from the
 * current screen when that screen implements ICurrentClientProvider, and otherwise run without
 * one. Privilege and integration checks make some actions do nothing silently.
 */
using System;
using System.Linq;

using JetBrains.Annotations;

using Infragistics.Win.UltraWinToolbars;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Office;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Presentation.View;

// ReSharper disable once CheckNamespace
namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    internal static class SimpleActions
    {
        /// <summary>
        /// Places the form at the top-left corner of the screen that holds it, at the given size,
        /// and makes it Normal. For example, on a monitor whose bounds start at X=1920, a width of
        /// 1024 gives bounds starting at (1920, that screen's Y) and 1024 wide.
        /// </summary>
        internal static void SetFormSize(System.Windows.Forms.Form form, int width, int height)
        {
            System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromControl(form);
            form.Bounds = new System.Drawing.Rectangle(screen.Bounds.X, screen.Bounds.Y, width, height);
            form.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        /// <summary>
        /// Without the view privilege this returns silently. The link info is null when the screen
        /// provides no client or its ClientKey is null, so the dashboard opens without a client.
        /// </summary>
        internal static void ShowClientDashboard([NotNull] MainApp mainApp)
        {
            if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_View_ClientDash))
            {
                return;
            }

            ICurrentClientProvider currentClientProvider = mainApp.CurrentScreen as ICurrentClientProvider;
            ClientDashboardScreenLinkInfo linkInfo = currentClientProvider is {ClientKey: not null}
                ? new ClientDashboardScreenLinkInfo(currentClientProvider.ClientKey.Value)
                : null;
            mainApp.DoLink(typeof(ClientDashboardScreen), linkInfo);
        }

        /// <summary>
        /// The client is passed only when the current screen supplies a non-empty ClientId;
        /// otherwise the file cabinet starts without one.
        /// </summary>
        internal static void LaunchFileCabinet([NotNull] MainApp mainApp)
        {
            if (mainApp.CurrentScreen is ICurrentClientProvider currentClientProvider &&
                !string.IsNullOrEmpty(currentClientProvider.ClientId))
            {
                FileCabinet.LaunchApplicationWithClient(currentClientProvider.ClientId);
            }
            else
            {
                FileCabinet.LaunchApplication();
            }
        }

        /// <summary>
        /// The resource manager's name display follows the tool's checked state, and refreshing the
        /// glossary reapplies terms so the change is seen.
        /// </summary>
        internal static void ShowResourceNames(StateButtonTool tool)
        {
            DecoratingResourceManager.ShowNames = tool.Checked;
            GlossaryTerms.Instance.Refresh();
        }

        /// <summary>
        /// Runs only after the user confirms, with OK as the default button. A null or empty result
        /// means no violations. Otherwise the lines are joined with newlines and translated through
        /// the glossary for display, while Copy puts the untranslated joined text on the clipboard.
        /// </summary>
        internal static void CheckAllDatabaseConstraints([NotNull] MainApp mainApp)
        {
            string productName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            string prompt = StringFormatter.Format(MainStrings.SimpleActions_CheckAllDatabaseConstraintsConfirmationPrompt, productName);
            if (System.Windows.Forms.MessageBox.Show(mainApp, prompt, productName,
                System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk,
                System.Windows.Forms.MessageBoxDefaultButton.Button1).Equals(System.Windows.Forms.DialogResult.OK))
            {
                System.Collections.Generic.ICollection<string> result = null;
                ThreadTools.CallWithModalBusyIndicator(() => result = ServiceManager.CurrentDataService.CheckAllConstraints(true));

                if (result == null || result.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show(mainApp, MainStrings.SimpleActions_CheckAllDatabaseConstraintsSuccessPrompt, productName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    using (GridWithCopyButtonForm resultForm = new GridWithCopyButtonForm(GlossaryTerms.Instance.Translate(string.Join(System.Environment.NewLine, result)), true))
                    {
                        resultForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        resultForm.CopyClicked += (sender, e) => ExtensionMethods.CopyDataToClipboard(string.Join(System.Environment.NewLine, result));
                        resultForm.ShowDialog(mainApp);
                    }
                }
            }
        }

        /// <summary>
        /// Both integration actions do nothing when not running with Garrirel.
        /// </summary>
        internal static void ShowGarrirelIntegrationOptions([NotNull] MainApp mainApp)
        {
            // IsDigita is checked before IDigitaClient is resolved from DigitaServices.
            if (ServiceManager.IsDigita)
            {
                ServiceManager.DigitaServices.GetInstance<Integration.Digita.IDigitaClient>().ShowIntegrationOptions(mainApp);
            }
        }

        /// <summary>
        /// Same check as the options action, then opens the integration log viewer owned by the
        /// main window.
        /// </summary>
        internal static void ShowGarrirelIntegrationLogViewer([NotNull] MainApp mainApp)
        {
            if (ServiceManager.IsDigita)
            {
                ServiceManager.DigitaServices.GetInstance<Integration.Digita.IDigitaClient>().ShowIntegrationLogViewer(mainApp);
            }
        }
    }
}
