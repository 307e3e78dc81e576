/*
 * Defines a portal menu view whose clicks arrive as events: create portal, enable invoice
 * printing, enable mobile access, promote to full client, and resend the registration email.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    public interface IPortalMenuView
    {
        event EventHandler CreatePortalClick;

        event EventHandler EnablePrintInvoicesClick;

        event EventHandler EnableMobileCSClick;

        event EventHandler PromoteToFullNetClientCSClick;

        event EventHandler ResendRegistrationEmailClick;

        Form FindForm();

        /// <summary>
        /// Receives the current print-invoice and mobile flags plus a forWhom string.
        /// </summary>
        void Initialize(bool printInvoicesEnabled, bool mobileCSEnabled, string forWhom);
    }
}
