using System;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;
using TelveTro.Common.Log;
using TelveTro.Common.Office;
using TelveTro.Common.Office.Word;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    /// <summary>
    /// Wraps Word through WordApplication and turns document changes and closes into timer stop
    /// events.
    /// </summary>
    public class WordExternalProcess : ExternalProcessBase
    {
        private WordApplication _wordProcess;


        #region ExternalProcessBase Methods
		/// <summary>
		/// Always returns true; a failed Word open is only logged, and Opened is not raised then.
		/// </summary>
		public override bool Open()
		{
			// Overridden so that processes work properly when "Start" is
			// in edit mode (the sales call might be triggered while we
			// are editing the task, so the OnTagEventProccessing will
			// never get called.  We move it here since the job here is to
			// prepare the ssapp to be used and if this function is called
			// we will always need it to be initialized....
			if (!OnApplicationOpening())
			{
                // Instantiate new Word wrapper class
			    _wordProcess = new WordApplication();

                // Open the Word process
			    if (_wordProcess.Open(Path))
			    {
			        // Handlers are attached only after a successful open, so a failed open raises
			        // no timer events.
			        _wordProcess.BeforeDocumentClose += WordProcessBeforeDocumentClose;
                    _wordProcess.Quit += WordProcessQuit;
                    _wordProcess.DocumentChange += WordProcessStopTimerEvent;

					// Store the user's logged in name
					WindowsIdentity id = WindowsIdentity.GetCurrent();
					if (id != null)
					{
						UserName = id.Name;
					}

				    OnOpened();
			    }
			    else
			    {
			        Logger.Warning(new Exception("There was a problem opening the Word document."));
			    }
			}

		    return true;
		}

		public override string AppPath
        {
            get
            {
                // An empty path is returned when Office is not licensed.
                if (OfficeUtil.OfficeLicensed())
                {
                    return WordApplication.GetExecutablePath();
                }

                return string.Empty;
            }
        }

		public override bool ValidatePath()
        {
            // An empty path counts as valid, as do existing files and web addresses.
            if (Path.Length == 0 || File.Exists(Path) || ExternalProcessFactory.IsWebAddress(Path))
            {
                return true;
            }

            return false;
        }
		#endregion

        #region Helper Methods
        private void WordProcessStopTimerEvent(object sender, EventArgs e)
        {
            OnStopTimerEvent(e);
        }

        /// <summary>
        /// Closing a document stops the timer but never cancels the close.
        /// </summary>
        private void WordProcessBeforeDocumentClose(object sender, CancelEventArgs e)
        {
            OnStopTimerEvent(EventArgs.Empty);
        }

        private void WordProcessQuit(object sender, EventArgs e)
        {
            OnClosed();
        }
        #endregion
    }
}
