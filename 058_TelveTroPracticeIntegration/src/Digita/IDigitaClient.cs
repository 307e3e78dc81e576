/*
 * Declares the host-facing side of the Digita integration: starting and stopping it, setting user
 * and product context, showing its options and log dialogs, supplying icons and building status
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Integration.Digita
{
    public interface IDigitaClient
	{
		event EventHandler<EventArgs> IntegrationOptionsChanged;

		Image OutOfDateImage { get; }
		Icon GetIcon(string iconName);

		bool IntegrationEnabled { get; }

		void StartDigita();
		void StopDigita();

		void SetContext(string userName);
		void SetProduct(string productName, Icon productIcon);
		void ShowIntegrationOptions(IWin32Window owner);
		void ShowIntegrationLogViewer(IWin32Window owner);

		string GetStatusText(DigitaEntityStatus status, DigitaEntity entity);
	}
}
