// Missing class of this part (the base of the *ExternalProcess classes of this folder, which import no
// other namespace for it), written from those subclasses and IExternalProcess.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    /// <summary>
    /// An outside program that a timer follows: started through <see cref="applicationProcess"/>
    /// (whose file is <see cref="Path"/>); raises the opening/opened/closed events and StopTimerEvent.
    /// </summary>
    public abstract class ExternalProcessBase : Component, IExternalProcess
    {
        protected Process applicationProcess = new Process { EnableRaisingEvents = true };
        private string _path = string.Empty;

        public event EventHandler ApplicationOpened;
        public event EventHandler ApplicationClosed;
        public event CancelEventHandler ApplicationClosing;
        public event CancelEventHandler ApplicationOpening;
        public event EventHandler StopTimerEvent;

        /// <summary>The program's file; setting it sets the file the process starts.</summary>
        public virtual string Path
        {
            get => _path;
            set
            {
                _path = value ?? string.Empty;
                applicationProcess.StartInfo.FileName = _path;
            }
        }

        public virtual string AppPath => Path;

        public string ProcessName => string.IsNullOrEmpty(Path) ? string.Empty : System.IO.Path.GetFileNameWithoutExtension(Path);

        /// <summary>The Windows user who started the program.</summary>
        public string UserName { get; protected set; }

        public virtual bool ValidatePath() => System.IO.File.Exists(AppPath);

        public bool Open(string path)
        {
            Path = path;
            return Open();
        }

        /// <summary>Starts the program unless a handler of ApplicationOpening cancels.</summary>
        public virtual bool Open()
        {
            if (OnApplicationOpening())
                return true;
            try
            {
                if (!applicationProcess.Start())
                    return false;
            }
            catch (Win32Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(StringFormatter.Format(PresentationStrings.ExternalProcessBase_FailedToOpenDefaultPrompt, ex.Message),
                    BrandManager.GetProductName(Formatter.CurrentUICulture), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            applicationProcess.Exited += ApplicationProcessExited;
            UserName = System.Security.Principal.WindowsIdentity.GetCurrent()?.Name;
            OnOpened();
            return true;
        }

        /// <summary>Asks the program to close unless a handler of ApplicationClosing cancels.</summary>
        public virtual bool Close()
        {
            var e = new CancelEventArgs();
            ApplicationClosing?.Invoke(this, e);
            if (e.Cancel)
                return false;
            try
            {
                if (!applicationProcess.HasExited)
                    applicationProcess.CloseMainWindow();
            }
            catch (InvalidOperationException)
            {
                // Never started or already gone.
            }
            return true;
        }

        /// <summary>Raises ApplicationOpening; true when a handler cancelled the opening.</summary>
        protected bool OnApplicationOpening()
        {
            var e = new CancelEventArgs();
            ApplicationOpening?.Invoke(this, e);
            return e.Cancel;
        }

        protected void OnOpened() => ApplicationOpened?.Invoke(this, EventArgs.Empty);

        protected void OnClosed() => ApplicationClosed?.Invoke(this, EventArgs.Empty);

        protected void OnStopTimerEvent(EventArgs e) => StopTimerEvent?.Invoke(this, e);

        protected void ApplicationProcessExited(object sender, EventArgs e) => OnClosed();

        /// <summary>Brings the top window with this title to the front; false when none is found.</summary>
        protected bool BringToFront(string windowTitle)
        {
            try
            {
                var handle = FindWindow(null, windowTitle);
                return handle != IntPtr.Zero && SetForegroundWindow(handle);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                applicationProcess.Exited -= ApplicationProcessExited;
                applicationProcess.Dispose();
            }
            base.Dispose(disposing);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
