using System;
using System.Security.Principal;
using TelveTro.Common;
using TelveTro.Common.Log;
using Microsoft.Win32;
using ApplicationException = System.ApplicationException;
using ComponentModel = System.ComponentModel.Win32Exception;
using Task = System.Threading.Tasks.Task;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
	/// <summary>
	/// Implements the <see cref="IExternalProcess"/> and <see cref="ITelveTroProcess"/> interfaces for 
	/// communication between TelveTro Accounting and the Practice application.
	/// </summary>
	public class CSAExternalProcess : ExternalProcessBase, ITelveTroProcess, IIntegrationApplicationProcess
	{
		#region Construction

		private const string INTEGRATION_APPLICATION_NAME = "CSA";

		public CSAExternalProcess(){}

		public CSAExternalProcess(string clientId)
		{
			ClientId = clientId;
		}

		#endregion Construction

		#region Properties

		private string _clientId = string.Empty;

		public string ClientId
		{
			get { return _clientId; }
			set { _clientId = value; }
		}

		/// <summary>
		/// <see cref="INTEGRATION_APPLICATION_NAME"/>.
		/// </summary>
		public string IntegrationApplicationName => GetIntegrationApplicationName();

		#endregion Properties

		#region Methods

		/// <summary>
		/// Opens TelveTro Accounting.
		/// </summary>
		/// <returns>false if the user cancels opening of the solution.</returns>
		public override bool Open()
		{
			bool processStarted = false;
			if(!OnApplicationOpening())
			{
				if(Path.Length > 0)
				{
					// Try to be smart and place the information for the process we want to start on
					// the command line when opening TelveTro Accounting.
					if(ClientId.Length > 0)
						applicationProcess.StartInfo.Arguments = StringFormatter.Format( "/clientId:{0}", ClientId );

					try
					{
						processStarted = applicationProcess.Start();
					}
					catch(ComponentModel ex)
					{
						var productName = BrandManager.GetProductName( Formatter.CurrentUICulture );
						System.Windows.Forms.MessageBox.Show(
								StringFormatter.Format( PresentationStrings.ExternalProcessBase_FailedToOpenPrompt, @"TelveTro Accounting", ex.Message ),
								productName, System.Windows.Forms.MessageBoxButtons.OK,
								System.Windows.Forms.MessageBoxIcon.Exclamation );
						return false;
					}
				}
				// An empty path leaves the process unstarted and ends in the exception below.
				if(!processStarted)
				{
					throw new ApplicationException( @"There was a problem trying to open the TelveTro Accounting." );
				}

				// The exit handler and the Windows user name are set only after a successful
				// start.
				applicationProcess.Exited += ApplicationProcessExited;
				var identity = WindowsIdentity.GetCurrent();
				if(identity != null)
					UserName = identity.Name;

				BringToFront( "TelveTro Accounting" );
				OnOpened();
			}
			return processStarted;
		}

		/// <summary>
		/// Should be the absolute path to run TelveTro Accounting.
		/// </summary>
		public override string Path
		{
			get
			{
				// The registry lookup runs only while the path is empty; any failure or missing
				// key leaves it empty, so the next read tries again.
				if(base.Path.Length == 0)
				{
					try
					{
						using(var key =
							Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CSA.EXE" ))
						{
							if(key != null)
							{
								// The registry Path value is a folder; the executable name is
								// appended to it.
								if(key.GetValue( "Path" ) is string path)
									base.Path = System.IO.Path.Combine( path, @"CSAAPP.EXE" );
								else
									base.Path = string.Empty;
							}
							else
							{
								base.Path = string.Empty;
							}
						}
					}
					catch
					{
						base.Path = string.Empty;
					}
				}
				return base.Path;
			}
		}

		/// <summary>
		/// This is the same path as Path so other utilities could use it to attempt to check for the 
		/// legit existence of the solution that should be at this path.
		/// </summary>
		public override string AppPath
		{
			get { return Path; }
		}

		public override bool ValidatePath()
		{
			return !string.IsNullOrEmpty( AppPath );
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
		}

		#endregion Methods

		private static string GetIntegrationApplicationName()
        {
            return INTEGRATION_APPLICATION_NAME;
        }
    }
}
