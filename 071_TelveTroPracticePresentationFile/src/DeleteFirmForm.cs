/*
 * Confirms deletion of the current firm database and shows its name. On OK it runs an optional or
 * required backup, lets FirmDeleting subscribers veto, then asks the security service to delete
 * the data service. The result is OK only after a successful delete and Cancel after a veto. A
 * cancelled required-backup prompt or a backup dialog closed without OK leaves the form open. A
 * DataServiceAdministrationException is shown on the name box instead of closing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File
{
	public partial class DeleteFirmForm
	{
		public DeleteFirmForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Raised just before the delete; a handler that sets Cancel stops it and closes the dialog
		/// with Cancel.
		/// </summary>
		public event CancelEventHandler FirmDeleting;

		protected virtual void OnFirmDeleting(CancelEventArgs e)
		{
			var eventHandler = FirmDeleting;
	        if (eventHandler != null) eventHandler(this, e);
		}

		public override void PerformTranslation()
		{
			var terms = GlossaryTerms.Instance;
			// Singular glossary term for a practice, reused in the name label, the instructions
			// and the title.
			var practiceTerm = terms.GetGlossaryTerm(CustomTerm.Practice).Singular;
			
			_ubtnOK.Text = Strings.OK;
			_ubtnCancel.Text = Strings.Cancel;
			_ulblInstructions.Text = StringFormatter.Format(Strings.DeleteFirmForm_Instructions, practiceTerm);
			_ulblName.Text = practiceTerm;
			Text = StringFormatter.Format(Strings.DeleteFirmForm_DeleteFirm, practiceTerm);
		}
		protected override void OnLoad(EventArgs e)
		{
			var authorization = PracticeSchema.ServiceManager.CurrentAuthorization;
			string firmDatabaseName = authorization.CatalogName;
			// Keeps the text after the last underscore, so "Prefix_Sample" becomes "Sample". With
			// no underscore, LastIndexOf gives -1 and the whole name is kept.
			firmDatabaseName = firmDatabaseName.Substring(firmDatabaseName.LastIndexOf('_') + 1);

			// Disconnected databases are shown through the RemoteEntry format wrapped around the
			// short name.
			if (PracticeSchema.AuthorizationTokenExtensions.IsDisconnectedDatabase(authorization))
			{
				firmDatabaseName = StringFormatter.Format(Strings.DeleteFirmForm_RemoteEntry, firmDatabaseName);
			}

			_utxtedFirmDatabaseName.Text = firmDatabaseName;

			base.OnLoad(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Draws the system hand icon at the top-left corner of the form.
			e.Graphics.DrawIconUnstretched(SystemIcons.Hand, new Rectangle(new Point(8, 8), SystemIcons.Hand.Size));
		}

		private void _ubtnOK_Click(object sender, EventArgs e)
		{
			// Config switch that is false when absent. False makes the backup required; true lets
			// the user answer No and delete without one.
			bool performOptionalBackup = AppConfigFile.GetKeyData("BackupBeforeDeleteDatabaseIsOptional", false) ;
			bool performBackup;

			if (performOptionalBackup)
			{
				performBackup = UserWantsToPerformOptionalBackup();
			}
			else
			{
				performBackup = true;

				// Cancelling the required-backup prompt aborts and leaves the dialog open.
				if (UserWantsToSkipRequiredBackup()) return;
			}

			if (performBackup)
			{
				using (var form = new BackupFirmForm())
				{
					// Any result but OK from the backup dialog aborts the delete.
					if (DialogResult.OK != form.ShowDialog(this))
					{
						return;
					}
				}
			}

			var cancelEventArgs = new CancelEventArgs();

			OnFirmDeleting(cancelEventArgs);

			if (cancelEventArgs.Cancel)
			{
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				try
				{
					// Deletes using the current data service's authorization string; exceptions
					// other than DataServiceAdministrationException propagate from here.
					PracticeSchema.ServiceManager.CurrentSecurityService.DeleteDataService(PracticeSchema.ServiceManager.CurrentDataService.Authorization.AuthorizationString);
					DialogResult = DialogResult.OK;
				}
				catch (DataServiceAdministrationException ex)
				{
					// The translated failure message goes on the error provider and DialogResult
					// stays unset, so the form remains open showing it.
					var messageText = GlossaryTerms.Instance.Translate(ex.GetMessage(Formatter.CurrentUICulture));
					
					_errorProvider1.SetError(_utxtedFirmDatabaseName, messageText);
				}
			}
		}

		private bool UserWantsToPerformOptionalBackup()
		{
			return (DialogResult.Yes == MessageBox.Show(this, Strings.DeleteFirmForm_RequestBackup, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk));
		}

		private bool UserWantsToSkipRequiredBackup()
		{
			return (DialogResult.OK != MessageBox.Show(this, Strings.DeleteFirmForm_BackupRequired, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk));
		}
	}
}
