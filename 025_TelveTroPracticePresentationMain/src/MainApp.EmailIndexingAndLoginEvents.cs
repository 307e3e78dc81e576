/*
 * Routes file import requests that arrive over a copy-data channel to the import manager. Runs
 * shared email indexing on a low-priority background STA thread and reacts to authenticator login
 * events. StartIndexingSharedEmail creates the indexer and its thread, and
 * ReleaseSharedEmailIndexerThread stops and disposes them; the two methods share the
 * _sharedEmailIndexer and _sharedEmailIndexerThread fields. After a successful login, the user's
 * email and names are copied from the dynamic login data into static properties of OpenFirmForm.
 * If reading that data fails, the names are cleared and the user is offered a profile page.
 */
using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Shell;
using TelveTro.Common.Windows.CopyData;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Common.Portlets;
using TelveTro.Practice.Com;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Main
{
	public sealed partial class MainApp : MainForm, IToolBarsProvider
	{
		/// <summary>
		/// Read once when the type is initialised, so it reflects whether the process was started
		/// in a terminal server session.
		/// </summary>
		private static readonly Boolean _terminalServerSession = SystemInformation.TerminalServerSession;

		private static void CopyDataObject_DataReceived(object sender, DataReceivedEventArgs e)
		{
			switch (e.ChannelName)
			{
				// Only this channel is handled, and only when its payload is a FileImportRequest;
				// other payloads and every other channel are ignored.
				case "{3c8231e1-b6f5-41a3-bfa1-45b19924b524}":
					{
						if( e.Data is FileImportRequest request ) 
							Integration.Import.FileImportManager.Instance.AddRequest( request );
					}
					break;

				default:
					break;
			}
		}

		private void StartIndexingSharedEmail()
		{
			try
			{
				_sharedEmailIndexer = new SharedEmailIndexer();
				// The thread runs the indexer's Index method, and as a background thread it does
				// not keep the process alive on exit.
				_sharedEmailIndexerThread = new Thread( _sharedEmailIndexer.Index );
				_sharedEmailIndexerThread.IsBackground = true;
				_sharedEmailIndexerThread.Name = "SharedEmailIndexerThread";
				_sharedEmailIndexerThread.Priority = ThreadPriority.Lowest;

				// The STA apartment must be set before Start; if it cannot be set, the thread is
				// never started, only a warning is logged, and both fields stay set for a later
				// release.
				if( _sharedEmailIndexerThread.TrySetApartmentState( ApartmentState.STA ) )
					_sharedEmailIndexerThread.Start();
				else
					Logger.Warning( "Could not set apartment state of SharedEmailIndexer thread." );
			}
			catch( OutlookComWrapperException exception )
			{
				// An Outlook wrapper failure while creating or starting the indexer is logged and
				// shown to the user, and whatever was created is released.
				Logger.Warning( exception );
				OutlookErrorForm.Show( this, exception );
				ReleaseSharedEmailIndexerThread();
			}
		}

		private void ReleaseSharedEmailIndexerThread()
		{
			// The indexer is signalled first so its loop can end, then the thread gets up to two
			// seconds; Join returns after that timeout even if the thread is still running.
			if( _sharedEmailIndexer != null )
				_sharedEmailIndexer.StopRequested = true;

			if( _sharedEmailIndexerThread != null )
			{
				_sharedEmailIndexerThread.Join( 2000 /*ms*/ );
				_sharedEmailIndexerThread = null;
			}

			// By here the thread should have shut off.
			if( _sharedEmailIndexer != null )
			{
				_sharedEmailIndexer.Dispose();
				_sharedEmailIndexer = null;
			}
		}

		/// <summary>
		/// Handles login events
		/// </summary>
		private class AuthEvents : CyvaVio.Authenticator.Desktop.Events
		{
			public void LoginDialogOpening()
			{
			}

			public void LoginDialogClosed()
			{
				Logger.Verbose( "Authenticator: LoginDialogClosed" );
			}

			public void UPValidatedNoPersist( String username, String password )
			{
			}

			/// <summary>
			/// Always agrees, so the authenticator may terminate the application.
			/// </summary>
			public Boolean CanTerminateApplication()
			{
				return true;
			}

			public void LoginSucceeded( String username, dynamic loginData )
			{
				Logger.Verbose( "Authenticator: LoginSucceeded" );
				ExtractLoginData( loginData );
			}

			public void TerminateApplication()
			{
				Logger.Verbose( "Authenticator: LoginDialogOpening" );
				// Exit is requested first; afterwards any current authorization is logged out and
				// the data service is cleared.
				Application.Exit();

				AuthorizationToken scensToken = ServiceManager.TryGetCurrentAuthorization;
				if ( scensToken != null )
				{
					ServiceManager.CurrentSecurityService.Logout( scensToken.AuthorizationString );
					ServiceManager.CurrentDataService = null;
				}
			}

			public void LoginSucceededWithJWT( String username, dynamic loginData, string jwt )
			{
				Logger.Verbose( "Authenticator: LoginSucceeded" );
				// Handled the same way as LoginSucceeded; the JWT is not used here.
				ExtractLoginData( loginData );
			}

			private static void ExtractLoginData( dynamic loginData )
			{
				// Extract the user's email address from the login data (as the runtime object type is generic) for later use in OpenFirmForm and elsewhere.
				try
				{
					if ( loginData != null )
					{
						// Dynamic member access, so a member missing from the login data throws at
						// run time and is handled by the catch below.
						OpenFirm.OpenFirmForm.LastUserEmailAuthorized = loginData.decodedToken.data.email;
						// Names are copied only when at least one of the stored names is already
						// non-empty.
						if ( OpenFirm.OpenFirmForm.AuthorizedUserFirstName != string.Empty || OpenFirm.OpenFirmForm.AuthorizedUserLastName != string.Empty )
						{
							OpenFirm.OpenFirmForm.AuthorizedUserFirstName = loginData.decodedToken.data.given_name;
							OpenFirm.OpenFirmForm.AuthorizedUserLastName = loginData.decodedToken.data.family_name;
						}
					}
				}
				catch
				{						
					// this catch will occur if the customer has left their user profile info blank.  reset our values
					OpenFirm.OpenFirmForm.AuthorizedUserFirstName = string.Empty;
					OpenFirm.OpenFirmForm.AuthorizedUserLastName = string.Empty;

                    // prompt the user for information
                    CustomMessageBoxManager.OK = "Edit Profile";
                    // Relabels the OK and Cancel buttons of the next message box while the manager
                    // is registered; it is unregistered after the box closes.
                    CustomMessageBoxManager.Cancel = "Close";
                    CustomMessageBoxManager.Register();

					var result = MessageBox.Show(
						MainStrings.AuthenticationCheck_MissingAccountInformationPromptMessage,
						MainStrings.AuthenticationCheck_MissingAccountInformationLabelText,
						MessageBoxButtons.OKCancel,
						MessageBoxIcon.None,
						MessageBoxDefaultButton.Button1
					);

                    if (result == DialogResult.OK)
                    {
                        // The brand id picks which regional profile page opens, and any brand
                        // other than "DT" or "DPM" gets the third one.
                        if (BrandManager.BrandId == "DT")
                        {
                            System.Diagnostics.Process.Start("https://account.example/en-ca/profile");
                        }
                        else if (BrandManager.BrandId == "DPM")
                        {
                            System.Diagnostics.Process.Start("https://account.example/en-gb/profile");
                        }
                        else
                        {
                            System.Diagnostics.Process.Start("https://account.example/en-us/profile");
                        }
                    }

                    CustomMessageBoxManager.Unregister();
                }
			}
		}

		private partial class Tools : ToolBarBuilder<MainApp>
		{
			private static ToolBase StartupWindow( ToolBase tool )
			{
				// Records the tool as a startup window choice and returns it unchanged, so the
				// call can wrap tool creation inline.
				UserPreferences.AvailableStartupWindows.Add( new AvailableStartupWindow( tool ) );

				return tool;
			}

			private GlossaryTerms _glossaryTerms;

			#region IToolBarsProvider Members

			/// <summary>
			/// Tools are configured before toolbars and popup menus, which both draw on the same
			/// Tools collection.
			/// </summary>
			public void Configure( Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager )
			{
				ConfigureTools( ultraToolbarsManager.Tools );
				ConfigureToolbars( ultraToolbarsManager.Toolbars );
				ConfigurePopupMenus( ultraToolbarsManager.Tools );
			}

			#endregion
		}
	}
}
