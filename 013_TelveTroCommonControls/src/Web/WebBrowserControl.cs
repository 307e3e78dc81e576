using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// Custom web browser control.
    /// </summary>
    public class WebBrowserControl : WebBrowser
    {
        /// <summary>
        /// Exposes the native browser object so a new window request can hand it back as the target
        /// of the pop-up.
        /// </summary>
        [Browsable(false)]
        public object ComApplication
        {
            get { return _application;  } 
        }
        
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void CreateSink()
        {
            base.CreateSink();

            // Create extended events and connect them via ConnectionPointCookie instance to the Web Browser interface
            _events = new WebBrowserControlExtendedEvents(this);
            // The cookie connects the extended event sink to the browser so NewWindow3 is
            // received; it must be disconnected before the base sink is detached.
            _cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, _events, typeof(IDWebBrowserEvents2));
        }

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void DetachSink()
        {
            // Disconnect ConnectionPointCookie instance from Web Browser
            if (_cookie != null)
            {
                _cookie.Disconnect();
                // Cleared so a repeated detach does not disconnect twice.
                _cookie = null;
            }

            // Detach sink
            base.DetachSink();
        }

        /// <summary>
        /// The native object is captured before the base class attaches its own interfaces.
        /// </summary>
        protected override void AttachInterfaces(object nativeActiveXObject)
        {
            // Get our ActiveX object
            _application = nativeActiveXObject;

            base.AttachInterfaces(nativeActiveXObject);
        }

        protected override void DetachInterfaces()
        {
            // Detaching interfaces
            _application = null;

            base.DetachInterfaces();
        }

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            // Handle WM_PARENTNOTIFY
            if (m.Msg == 0x210)
            {
                // The low word of WParam carries the child notification; 0x0002 is WM_DESTROY,
                // raised when script closes the window, which is reported as Quit.
                if ((m.WParam.ToInt32() & 0xFFFF) == 0x0002)
                {
                    OnQuit();
                }
            }

            // The message is always passed on, so base handling continues after Quit is raised.
            base.WndProc(ref m);
        }

        protected void OnQuit()
        {
            if (Quit != null)
            {
                Quit(this, EventArgs.Empty);
            }
        }

        public event EventHandler Quit;

        private AxHost.ConnectionPointCookie _cookie;
        private WebBrowserControlExtendedEvents _events;
        private object _application;

        /// <summary>
        /// This custom class provides the events we need
        /// from the web browser for creating extened windows
        /// </summary>
        /// <remarks>
        /// Need to implemenet this class inside the control. If the ComVisible attribute 
        /// is set to true for this class, it will fail.
        /// </remarks>
        class WebBrowserControlExtendedEvents : StandardOleMarshalObject, IDWebBrowserEvents2
        {
            public WebBrowserControlExtendedEvents(WebBrowserControl webBrowserControl)
            {
                _webBrowserControl = webBrowserControl;
            }

            public void BeforeNavigate2(object pDisp,
                                        ref object URL,
                                        ref object flags, 
                                        ref object targetFrameName, 
                                        ref object postData,
                                        ref object headers,
                                        ref bool cancel)
            {
            }

            /// <summary>
            /// The pop-up opens in a new WebBrowserForm; assigning its native object to pDisp makes
            /// the browser load the pop-up there instead of an external window, while cancel stays
            /// false.
            /// </summary>
            public void NewWindow3(ref object pDisp, 
                                   ref bool cancel,
                                   uint flags, 
                                   [In, MarshalAs(UnmanagedType.BStr)] String URLContext,
                                   [In, MarshalAs(UnmanagedType.BStr)] String URL)
            {
                var winForm = new WebBrowserForm();
                winForm.Show();

                pDisp = winForm.ComApplication;
            }
            
            private WebBrowserControl _webBrowserControl;
        }
    }
}
