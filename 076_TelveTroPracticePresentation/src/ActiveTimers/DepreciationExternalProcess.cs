using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using TelveTro.Common;
using TelveTro.Common.Log;
using Microsoft.Win32;
using ApplicationException = System.ApplicationException;
using ComponentModel = System.ComponentModel.Win32Exception;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    /// <summary>
    /// Provides the implementation of the <see cref="IExternalProcess"/> and <see cref="ITelveTroProcess"/>
    /// interfaces for communicating between Depreciation Solution and the Practice application.
    /// </summary>
	public class DepreciationExternalProcess : ExternalProcessBase, ITelveTroProcess, IIntegrationApplicationProcess
	{
		#region Construction

	    private const string INTEGRATION_APPLICATION_NAME = "Fixed Assets CS";

		public DepreciationExternalProcess(){}

		public DepreciationExternalProcess(string clientId)
		{
			ClientId = clientId;
		}

		#endregion Construction

		#region Properties

		private string _clientId;

		public string ClientId
		{
			get { return _clientId; }
			set { _clientId = value; }
		}

		/// <summary>
		/// <see cref="INTEGRATION_APPLICATION_NAME"/>.
		/// </summary>
		public string IntegrationApplicationName => INTEGRATION_APPLICATION_NAME;

		#endregion Properties

		#region Methods

		/// <summary>
		/// Opens Fixed Assets CS, or uses the instance already running, and opens the client in it.
		/// </summary>
		/// <returns>false if the user cancels opening of the solution.</returns>
		public override bool Open()
		{
			bool processOpened = false;
			
			if(!OnApplicationOpening())
			{
				// Find out if the default process has already been started
				var rotObject = GetDepreciationROTProcess();
				if(rotObject == null)
				{
					if(Path.Length > 0)
					{
						try
						{
							processOpened = applicationProcess.Start();
						}
						catch(ComponentModel ex)
						{
							System.Windows.Forms.MessageBox.Show(
									StringFormatter.Format(
										PresentationStrings.ExternalProcessBase_FailedToOpenDefaultPrompt,
										ex.Message ), BrandManager.GetProductName( Formatter.CurrentUICulture ), System.Windows.Forms.MessageBoxButtons.OK,
									System.Windows.Forms.MessageBoxIcon.Exclamation );
							return false;
						}
					}
					// Blocks until the started process registers its document, or until it exits
					// without doing so.
					if(processOpened)
						while(rotObject == null && !applicationProcess.WaitForExit(100))
							rotObject = GetDepreciationROTProcess();
				}
				else
				{
					processOpened = true;
				}
				if(rotObject == null)
				{
					throw new ApplicationException( @"There was a problem trying to open the Fixed Assets CS Solution." );
				}

				// A COM or invocation failure while switching clients is only logged; opening
				// still completes.
				object clientId = null;

				try
				{
					clientId = rotObject.GetType().InvokeMember( "CurClientID",
						BindingFlags.InvokeMethod, null, rotObject, null, Formatter.CurrentCulture );

					// OpenClient is called only when a different client is current; CurClientID is
					// read again afterwards to confirm the switch.
					if(clientId.ToString() != ClientId)
					{
						object[] args = {ClientId};
						rotObject.GetType().InvokeMember( "OpenClient", BindingFlags.InvokeMethod, null, rotObject, args,
							Formatter.CurrentCulture );
					}

					clientId = rotObject.GetType().InvokeMember( "CurClientID",
						BindingFlags.InvokeMethod, null, rotObject, null, Formatter.CurrentCulture );
				}
				catch(TargetInvocationException ex)
				{
					Logger.Warning(ex);
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					Logger.Warning(ex);
				}

				if(clientId == null || clientId.ToString() != ClientId)
				{
					Logger.Warning( new ApplicationException(
							@"There was a problem opening the selected client in Depreciation Solution." ) );
				}

				applicationProcess.Exited += ApplicationProcessExited;
				var identity = WindowsIdentity.GetCurrent();
				if(identity != null)
					UserName = identity.Name;

				BringToFront( "Fixed Assets CS " );
				OnOpened();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Should be the absolute path to run the CS Depreciation Solution.
		/// </summary>
		public override string Path
		{
			get
			{
				if(base.Path.Length == 0)
				{
					string depreciationKeyName =
						StringFormatter.Format( @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\{0}",
							"DSW.EXE" );

					try
					{
						var depExeKey = Registry.LocalMachine.OpenSubKey( depreciationKeyName );
						// Unlike the CSA path, the value is joined with a backslash through string
						// formatting; a null registry value gives a path starting with a
						// backslash.
						if(depExeKey != null)
							base.Path = string.Format(
								CultureInfo.InvariantCulture, @"{0}\{1}", depExeKey.GetValue( "Path" ),
								"DSW.EXE" );
						else
							base.Path = string.Empty;
					}
					catch
					{
						base.Path = string.Empty;
					}
				}
				return base.Path;
			}
		}

		public override bool ValidatePath()
		{
			return !string.IsNullOrEmpty( AppPath );
		}

		/// <summary>
		/// This is the same path as Path so other utilities could use it to attempt to check for the 
		/// legit existence of the solution that should be at this path.
		/// </summary>
		public override string AppPath
		{
			get { return Path; }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Finds the default Depreciation Solution process that has already been started.
		/// </summary>
		/// <returns>Depreciation Solution Running Object Table process.</returns>
		private object GetDepreciationROTProcess()
		{
			object rotObject = null;

			var pFetched = new IntPtr( 0 );
			IRunningObjectTable rot;
			IEnumMoniker monikerEnumerator;
			var monikers = new IMoniker[1];

			GetRunningObjectTable( 0, out rot );
			rot.EnumRunning( out monikerEnumerator );
			monikerEnumerator.Reset();

			// Next returns 0 while a moniker was fetched; the loop also ends once a match has been
			// bound.
			while(monikerEnumerator.Next( 1, monikers, pFetched ) == 0 && rotObject == null)
			{
				IBindCtx bindCtx;
				CreateBindCtx( 0, out bindCtx );
				string displayName;
				monikers[ 0 ].GetDisplayName( bindCtx, null, out displayName );
				if(displayName == @".CSIDSW.Document")
					rot.GetObject( monikers[ 0 ], out rotObject );
			}
			return rotObject;
		}

		#endregion Methods

		[DllImport( @"ole32.dll" )]
		public static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

		[DllImport( @"ole32.dll" )]
		public static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);
    }
}
