/*
 * Starts the Accounting CS desktop application as an external process that a timer can be tied to.
 * The install location is read once from the machine's App Paths registry entry and cached in the
 * base Path. Open then starts the process, attaches the Exited handler, records the current
 * Windows user and tries to bring the application window forward before raising OnOpened. ClientId
 * holds no value.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using TelveTro.Common;
using TelveTro.Practice.Presentation.ActiveTimers;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
  public class ACSExternalProcess : ExternalProcessBase, IIntegrationApplicationProcess
  {
    private const string INTEGRATION_APPLICATION_NAME = "ACS";
    public string IntegrationApplicationName { get { return GetIntegrationApplicationName(); } }

    /// <summary>Opens the applicationPath specified in the properties of this class.</summary>
    public override bool Open()
    {
      // When OnApplicationOpening reports true, Open returns success without starting a process or
      // attaching handlers.
      if (OnApplicationOpening())
      {
        return true;
      }

      bool started = false;
      // An empty Path skips Start, so started stays false and the exception below is thrown.
      if (Path.Length > 0)
      {
        try
        {
          started = applicationProcess.Start();
        }
        catch (Win32Exception x)
        {
          // A Win32Exception from Start is shown to the user as a warning, and Open returns false
          // instead of throwing.
          MessageBox.Show(PresentationStrings.ExternalProcessBase_FailedToOpenPrompt.Format(
                            BrandManager.GetString("Accounting_CS", Formatter.CurrentUICulture),
                            x.Message),
                          BrandManager.GetProductName(Formatter.CurrentUICulture),
                          MessageBoxButtons.OK, MessageBoxIcon.Warning);

          return false;
        }
      }
      if (!started)
      {
        throw new ApplicationException("There was a problem trying to open the Accounting CS.");
      }
      // The Exited handler is attached only after a successful start.
      applicationProcess.Exited += ApplicationProcessExited;
      WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
      if (windowsIdentity != null)
      {
        UserName = windowsIdentity.Name;
      }

      // The branded window title is tried first, and the plain product title is the fallback.
      if (!BringToFront(BrandManager.GetString("Accounting_CS", Formatter.CurrentUICulture)))
      {
        BringToFront("Accounting CS");
      }
      OnOpened();

      return true;
    }

    public override string Path
    {
      get
      {
        // The registry is read only while the cached path is empty, so a missing key or a failed
        // read leaves it empty and later reads query again.
        if (base.Path.Length == 0)
        {
          try
          {
            using (RegistryKey regKeyAppPathsIntegrationApp =
              Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AccountingCS.exe"))
            {
              if (regKeyAppPathsIntegrationApp != null)
              {
                string strIntegrationPath = regKeyAppPathsIntegrationApp.GetValue("Path") as string;
                // The registry value names a folder, so "C:\App" becomes
                // "C:\App\AccountingCS.exe".
                if (strIntegrationPath != null)
                  base.Path = System.IO.Path.Combine(strIntegrationPath, @"AccountingCS.exe");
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
            // Any exception from the registry read counts as no install found.
            base.Path = string.Empty;
          }
        }

        return base.Path;
      }
    }

    public override string AppPath
    {
      get { return Path; }
    }

    public override bool ValidatePath()
    {
      // AppPath is Path, so validation can trigger the registry lookup.
      return !string.IsNullOrEmpty(AppPath);
    }

    private static string GetIntegrationApplicationName()
    {
      return INTEGRATION_APPLICATION_NAME;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing); // Call the base class
    }

    public string ClientId
    {
      // The setter discards its value, so ClientId always reads as empty.
      get { return string.Empty; }
      set { }
    }
  }
}
