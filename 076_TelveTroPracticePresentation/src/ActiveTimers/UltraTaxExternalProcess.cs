using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Presentation;
using Microsoft.Win32;
using TelveTro.Common.Log;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    /// <summary>
    /// Drives a running UltraTax instance through the COM Running Object Table, opening the process
    /// only when no matching instance is registered there.
    /// </summary>
    public class UltraTaxExternalProcess : ExternalProcessBase, ITelveTroProcess
    {
        #region Attributes
        /// <summary>
        /// Format placeholder takes the two-digit VersionYear, so "24" gives "2024 UltraTax CS".
        /// </summary>
        private const string INTEGRATION_APPLICATION_NAME = "20{0} UltraTax CS";

        private string _clientId;
        private string _versionYear;
  		#endregion

        #region Constructors

        public UltraTaxExternalProcess()
        {
        }

        public UltraTaxExternalProcess(string versionYear)
        {
            VersionYear = versionYear;
        }

        public UltraTaxExternalProcess(string versionYear, string clientId)
        {
            VersionYear = versionYear;
            ClientId = clientId;
        }
        #endregion

        #region OLE32 DLL Functionality
        [DllImport("ole32.dll", EntryPoint = "GetRunningObjectTable")]
        public static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);
        [DllImport("ole32.dll", EntryPoint = "CreateBindCtx")]
        public static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);
        #endregion

	    #region UltraTax Specific Properties
	    /// <summary>
	    /// Only a two-character numeric string is accepted; a null value throws
	    /// NullReferenceException from the Length check rather than ArgumentException.
	    /// </summary>
	    public string VersionYear
	    {
		    get { return _versionYear; }
		    set
		    {
			    // The year feeds the executable name, the App Paths key and the ROT display name,
			    // so a bad value would silently match nothing.
			    if (value.Length != 2 || !StringTools.IsNumeric(value))
			    {
				    throw new ArgumentException("The value of VersionYear must be a 2 character numeric string.");
			    }

			    _versionYear = value;
		    }
	    }

	    public string ClientId
	    {
		    get { return _clientId; }
		    set { _clientId = value; }
	    }

	    public string IntegrationApplicationName
       {
          get { return GetIntegrationApplicationName(); }
       }
        #endregion

        #region ExternalProcessBase Methods
	    /// <summary>
	    /// Returns true both after opening and when an ApplicationOpening handler cancels; failures
	    /// surface as false only when the process cannot start, otherwise as an
	    /// ApplicationException.
	    /// </summary>
	    public override bool Open()
        {
            Logger.Info("UltraTaxExternalProcess.Open(): " + string.Format(CultureInfo.InvariantCulture, "AppPath:'{0}', ClientId:'{1}', IntegrationApplicationName:'{2}', Path:'{3}', VersionYear:'{4}'", this.AppPath ?? "<null>", this.ClientId ?? "<null>", this.IntegrationApplicationName ?? "<null>", this.Path ?? "<null>", this.VersionYear ?? "<null>"));

            bool utwRunning = false;

            // Overridden so that processes work properly when "Start" is
            // in edit mode (the sales call might be triggered while we
            // are editing the task, so the OnTagEventProccessing will
            // never get called.  We move it here since the job here is to
            // prepare the ssapp to be used and if this function is called
            // we will always need it to be initialized....
            if (!OnApplicationOpening())
            {
                // A registered ROT object means UltraTax for this year is already running, so no
                // new process is started.
                object utw = GetUltraTaxROTProcess();

                // If UltraTax is not running, start it
                if (utw == null)
                {
                    // Check to see that we have a path to start from
                    if (this.Path.Length != 0)
                    {
                        // Dynamically start UltraTax and get the object reference
                        try
                        {
                            // Start can return false or throw; both paths below must be handled.
                            utwRunning = applicationProcess.Start();
                            Logger.Info("UltraTaxExternalProcess.Open(): this.applicationProcess.Start(): " + utwRunning.ToString(CultureInfo.InvariantCulture));
                        }
                        catch (Win32Exception w32Ex)
                        {
                            MessageBox.Show(StringFormatter.Format(PresentationStrings.ExternalProcessBase_FailedToOpenPrompt, this.GetIntegrationApplicationName(), w32Ex.Message), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            Logger.Warning(w32Ex);

                            return false;
                        }
                    }

                    // Waits until UltraTax registers its document in the ROT, or until the started
                    // process exits without doing so; Open blocks the UI thread meanwhile.
                    if (utwRunning)
                    {
                        // Loop until we have an object reference or the process is gone.
                        while (utw == null && !applicationProcess.WaitForExit(100))
                        {
                            utw = GetUltraTaxROTProcess();
                        }
                    }

                    // See if we were running and we still dont have an ROT process.  If so, error or exit.
                    if (utw == null)
                    {
                        // Reached when the path is empty, Start returned false, or the process
                        // exited before registering in the ROT.
                        throw new ApplicationException("There was a problem trying to open the Ultra Tax Solution.");
                    }
                }

                // If we were running or are a timer, we need to check if the client is already open or need to open one.
                object currentClientId = null;
                
                // Now see if we need to open the client (this will always work on the server, just need to worry about the client)
                try
                {
                    Logger.Info("UltraTaxExternalProcess.Open(): First CurClientID started...");
                    // CurClientID is invoked late-bound because the COM server is reached only as
                    // an object from the ROT.
                    currentClientId = utw.GetType().InvokeMember("CurClientID", BindingFlags.InvokeMethod, null, utw, null, Formatter.CurrentCulture);
                    Logger.Info("UltraTaxExternalProcess.Open(): First CurClientID returned: " + (currentClientId != null ? currentClientId.ToString() : "<null>"));
                }
                catch (TargetInvocationException tie)
                {
                    Logger.Warning(tie);
                    this.DisplayErrorMessage();
                }
                catch (COMException cex)
                {
                    Logger.Warning(cex);
                    this.DisplayErrorMessage();
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Application failed to invoke the first CurClientID", ex);
                }
                
                // A null client id leaves the current client as is; OpenClient is only called when
                // another client is open.
                if (currentClientId != null
                    && currentClientId.ToString() != this.ClientId)
                {
                    object[] invokeParameters = new object[] { this.ClientId };
                    
                    try
                    {
                        Logger.Info("UltraTaxExternalProcess.Open(): OpenClient started...");
                        // The result is read as bool? because the late-bound call may return
                        // something other than a boolean.
                        bool? utwOpenClient = utw.GetType().InvokeMember("OpenClient", BindingFlags.InvokeMethod, null, utw, invokeParameters, Formatter.CurrentCulture) as bool?;
                        Logger.Info("UltraTaxExternalProcess.Open(): OpenClient complete. Return value: " + (utwOpenClient.HasValue ? utwOpenClient.Value.ToString(CultureInfo.InvariantCulture) : "<null>"));
                    }
                    catch (TargetInvocationException tie)
                    {
                        Logger.Warning(tie);
                        this.DisplayErrorMessage();
                    }
                    catch (COMException cex)
                    {
                        Logger.Warning(cex);
                        this.DisplayErrorMessage();
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Application failed to invoke OpenClient", ex);
                    }
                }

                // Double check to see that client is the correct one
                try
                {
                    Logger.Info("UltraTaxExternalProcess.Open(): Second CurClientID started...");
                    // Read again after OpenClient so a mismatch is logged; a mismatch is only
                    // logged, Open still succeeds.
                    currentClientId = utw.GetType().InvokeMember("CurClientID", BindingFlags.InvokeMethod, null, utw, null, Formatter.CurrentCulture);
                    Logger.Info("UltraTaxExternalProcess.Open(): Second CurClientID returned: " + (currentClientId != null ? currentClientId.ToString() : "<null>"));
                }
                catch (TargetInvocationException tie)
                {
                    Logger.Warning(tie);
                    this.DisplayErrorMessage();
                }
                catch (COMException cex)
                {
                    Logger.Warning(cex);
                    this.DisplayErrorMessage();
                }
                catch(Exception ex)
                {
                    throw new ApplicationException("Application failed to invoke the second CurClientID", ex);
                }
                
                if (currentClientId != null
                    && currentClientId.ToString() != this.ClientId)
                {
                    Logger.Info("UltraTaxExternalProcess.Open(): " + string.Format(CultureInfo.InvariantCulture, "currentClientId; '{0}', this.ClientId: '{1}'", currentClientId, this.ClientId ?? "<null>"));
                    Logger.Warning(new Exception("There was a problem opening the selected client in Ultra Tax."));
                }

                // Set event handler after utw is open
                applicationProcess.Exited += this.ApplicationProcessExited;

                // Store the user's logged in name
                WindowsIdentity id = WindowsIdentity.GetCurrent();
                if (id != null)
                {
                    // GetCurrent may return null, so UserName keeps its prior value in that case.
                    UserName = id.Name;
                }

                // Bring the UltraTax process to the foreground
                BringToFront(StringFormatter.Format("20{0} UltraTax CS ", VersionYear));

                OnOpened();
            }

            return true;
        }

        public override string Path
    	{
            // The path is resolved lazily from the App Paths registry entry and cached in
            // base.Path on first success.
            get
            {

				// Check to see if the path is empty
                if (base.Path.Length == 0)
                {
					// A null VersionYear throws NullReferenceException here, not the
					// ApplicationException.
					if (VersionYear.Length == 0)
					{
						throw new ApplicationException("The VersionYear property of this object must be set in order to retrieve the execution path.");
					}

					// For VersionYear "24" this yields "UTW24.EXE".
					string exe = StringFormatter.Format("UTW{0}.EXE", this.VersionYear);
					string executableKeyPath = StringFormatter.Format(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\{0}", exe);

					try
					{
						using (RegistryKey key = Registry.LocalMachine.OpenSubKey(executableKeyPath))
						{
						    if (key != null)
						    {
						        string utwLocation = key.GetValue("Path") as string;
						        if (utwLocation != null)
						        {
						            // The App Paths "Path" value is the folder, so the executable
						            // name is appended.
						            base.Path = System.IO.Path.Combine(utwLocation, exe);
						        }
						    }
						}
					}
					catch
					{
					    // There is no good reason why we cannot continue normally here so we can possible find the 
					    // path through other means
                        base.Path = string.Empty;
					}
				}

				return base.Path;
	        }
		}

		/// <summary>
		/// AppPath and Path are the same resolved executable path for UltraTax.
		/// </summary>
		public override string AppPath
        {
            get { return Path; }
        }

		public override bool ValidatePath()
        {
            return !string.IsNullOrEmpty(this.AppPath);
        }
		#endregion

        #region Helper Methods
	    protected override void Dispose(bool disposing)
	    {
		    if (disposing)
		    {
			    // Unhooks Exited so the disposed object is not kept alive or called back by the
			    // process.
			    if (applicationProcess != null)
			    {
				    applicationProcess.Exited -= this.ApplicationProcessExited;
			    }
		    }

		    base.Dispose(disposing);
	    }

	    private object GetUltraTaxROTProcess()
        {
            IntPtr nothing = new IntPtr(0);

            IRunningObjectTable rot; //the type of running object
            IEnumMoniker enumMoniker;
            IMoniker[] monikers = new IMoniker[1];

            // The ROT object version, which involves UltraTax -- we depend on this as an exact match to get the object version 
            string validUtwVersion = StringFormatter.Format(".CSIUTW20{0}.Document", this.VersionYear);

            //Get a reference to the Running Object Table
            GetRunningObjectTable(0, out rot);
            rot.EnumRunning(out enumMoniker); //Get enummerator for ROT
            enumMoniker.Reset(); //Reset the enummerator

            string utwName;
            object server = null;
            IBindCtx ctx; // the type of bind context
           
            // Iterate through the ROT to look for UTx
            while(enumMoniker.Next(1, monikers, nothing) == 0 && server == null)
            {
                // Get the name of the ROT object
                CreateBindCtx(0, out ctx);
                monikers[0].GetDisplayName(ctx, null, out utwName);

                // Get CS object
                if(utwName == validUtwVersion)
                {
                    // Retrieve the object from ROT
                    try
                    {
                        // A COMException here is logged and the search continues, so null is
                        // returned if no object can be bound.
                        rot.GetObject(monikers[0], out server);
                    }
                    catch (COMException cex)
                    {
                        Logger.Warning(cex);
                    }
                }
            }

            return server;
        }

    	private string GetIntegrationApplicationName()
    	{
			return StringFormatter.Format(INTEGRATION_APPLICATION_NAME, VersionYear);
    	}

        private void DisplayErrorMessage()
        {
            MessageBox.Show(StringFormatter.Format(PresentationStrings.UltraTaxExternalProcess_FailedToOpenProperlyPrompt, GetIntegrationApplicationName()), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        #endregion
    }
}
