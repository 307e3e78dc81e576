/*
 * Hosts one ClientSetupControl that fills the screen. Exposes that control to the setup framework,
 * to add-on-the-fly callers that need the current contact, and to callers that need the current
 * client's key or id.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("<Clients>", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
	public class ClientSetupScreen : PracticeSetupScreen, IAddOnTheFlyData, ICurrentClientProvider
	{
		private IContainer components = null;
		private ClientSetupControl _clientSetupControl;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
        {
			this._clientSetupControl = new ClientSetupControl();
			this.SuspendLayout();
			this._clientSetupControl.Dock = DockStyle.Fill;
			this._clientSetupControl.Location = new Point(0, 0);
			this._clientSetupControl.Name = "_clientSetupControl";
			this._clientSetupControl.Size = new Size(950, 564);
			this._clientSetupControl.TabIndex = 0;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this._clientSetupControl);
			base.Name = "ClientSetupScreen";
			base.Size = new Size(950, 634);
			this.ResumeLayout(false);
		}

		public ClientSetupScreen()
		{
			this.InitializeComponent();
		}

        #region PracticeSetupScreen Members
        /// <summary>
        /// Returns null because this screen supplies its control through the cached-list variant
        /// below.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return null;
		}

		public override DoubleSetupControlWithCachedList ScreensDoubleSetupControlWithCachedList()
		{
			return this._clientSetupControl;
		}

		protected override ISetupScreenControl SetupScreenControl
		{
			get { return this._clientSetupControl; }
		}
		#endregion

        /// <summary>
        /// Fills the model only when it is an InteractionModel and a current contact exists,
        /// setting both contact keys to that contact. It returns false otherwise.
        /// </summary>
        public bool GetData(object data)
        {
			InteractionModel model = data as InteractionModel;
			if (model != null)
			{
				var contactKey = _clientSetupControl.CurrentContactKey;
				if (contactKey != null)
				{
					model.ContactContactKEY = contactKey.Value;
					model.OfContactKEY = contactKey.Value;
					return true;
				}
			}
	        return false;
        }

		/// <summary>
		/// Null when the setup control is not a ClientSetupControl or there is no current client.
		/// </summary>
		public int? ClientKey
		{
			get
			{
				ClientSetupControl clientSetupControl = SetupScreenControl as ClientSetupControl;
				return clientSetupControl?.CurrentClientKey;
			}
		}

		[CanBeNull]
		public string ClientId
		{
			get
			{
				ClientSetupControl clientSetupControl = SetupScreenControl as ClientSetupControl;
				return clientSetupControl?.CurrentClientId;
			}
		}
	}
}
