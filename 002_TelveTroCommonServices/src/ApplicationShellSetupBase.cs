namespace TelveTro.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using TelveTro.Common.License;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.Utility;

    /// <summary>
    /// Manages the process of creating a CompositeUI/WinForms application that consists of
    /// a Shell form and some acompanying presenters.
    /// </summary>
    public class ApplicationShellSetupBase
    {
        /// <summary>
        /// Starts at the default address; an empty value hides the email section of the log file
        /// dialog.
        /// </summary>
        private string _logFileEmail = DefaultLogFileEmail;
        private Type _splashFormType;

        /// <summary>
        /// Gets the default log file email
        /// </summary>
        public static string DefaultLogFileEmail
        {
            // A new string is returned on every read, and the default cannot be changed without
            // replacing this property.
            get { return @"logfiles@vendor.example"; }
        }

        /// <summary>
        /// Occurs when the application has been launched and the licensing screen returns successful.
        /// This is where a custom <see cref="CommandAdapter"/> can be set into the Application.CommandHandler.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> LoginSuccess;

        /// <summary>
        /// Occurs prior to the launching of the application.
        /// </summary>
        public event EventHandler PreApplicationLaunch;

        /// <summary>
        /// Occurs prior to the starting of the application looping.
        /// </summary>
        public event EventHandler PreApplicationRun;

        /// <summary>
        /// Occurs following the launching of the application.
        /// </summary>
        public event EventHandler PostApplicationLaunch;

        /// <summary>
        /// Occurs when the license service is initialized and destroyed.
        /// </summary>
        public event EventHandler InitializeLicenseService;

        /// <summary>
        /// Setting this to an non-blank strings places this title in the browser's  title
        /// </summary>
        public string ApplicationTitle { get; set; }

        /// <summary>
        /// Gets or sets The icon that is placed in the Windows title and the top-left end of the
        /// browser.
        /// </summary>
        public Icon ApplicationIcon { get; set; }

        /// <summary>
        /// Gets or sets a background image to use on the applcation's shell form
        /// </summary>
        /// <value>
        /// The apply background image.
        /// </value>
        public Image ApplcationBackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the login background image.
        /// </summary>
        /// <value>
        /// The login background image.
        /// </value>
        public Image ApplicationLoginBackgroundImage { get; set; }

        /// <summary>
        /// Gets or Sets if the NavigationPane (KX3) should be shown.
        /// </summary>
        public bool ShowNavigationPane { get; set; }

        /// <summary>
        /// Gets or sets the supported products.
        /// </summary>
        /// <value>The supported products.</value>
        public IList<ProductInformation> SupportedProducts { get; set; }

        /// <summary>
        /// Gets or sets the email that shows up in the log file e-mail dialog. If not set to something else it is
        /// set to <see cref="DefaultLogFileEmail"/>. If this is set to blank then the email section will not
        /// show in the user interface.
        /// </summary>
        /// <value>The log file email.</value>
        public string LogFileEmail
        {
            get { return _logFileEmail; }
            set { _logFileEmail = value; }
        }

        /// <summary>
        /// Gets the splash form type.
        /// </summary>
        /// <value>The splash form.</value>
        public Type SplashForm
        {
            get { return _splashFormType; }
            // Only derived setup classes can choose the splash form type; null means none has been
            // set.
            protected set { _splashFormType = value; }
        }

        /// <summary>
        /// Triggers the login success.
        /// </summary>
        /// <param name="firmName">Name of the firm.</param>
        public void TriggerLoginSuccess(string firmName)
        {
            // The trigger methods raise their event synchronously on the calling thread and do
            // nothing when no handler is attached.
            if (LoginSuccess != null)
            {
                // The firm name reaches handlers as the Data of the event args.
                LoginSuccess(this, new DataEventArgs<string>(firmName));
            }
        }

        /// <summary>
        /// Triggers the pre application launch.
        /// </summary>
        public void TriggerPreApplicationLaunch()
        {
            if (PreApplicationLaunch != null)
            {
                PreApplicationLaunch(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Triggers the pre application run.
        /// </summary>
        public void TriggerPreApplicationRun()
        {
            if (PreApplicationRun != null)
            {
                PreApplicationRun(this, new EventArgs());
            }
        }

        /// <summary>
        /// Triggers the post application launch.
        /// </summary>
        public void TriggerPostApplicationLaunch()
        {
            if (PostApplicationLaunch != null)
            {
                PostApplicationLaunch(this, new EventArgs());
            }
        }

        /// <summary>
        /// Triggers the initialize license service.
        /// </summary>
        public void TriggerInitializeLicenseService()
        {
            // Handlers may assign LicenseService.CurrentLicenseService; InitializeLicenseService
            // checks it again afterwards and, if set, uses it instead of building one.
            if (InitializeLicenseService != null)
            {
                InitializeLicenseService(this, new EventArgs());
            }
        }
    }
}
