using System;
using System.Windows.Forms;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls
{
    /// <summary>
	/// CommonFormSettings exists as a convenience so that you can access defaults without
	/// having to access an instance of a SettingsProvider. It also provides a consistent
	/// way to access settings that have the same value throughout the application, unless
	/// overriden by the user.
	/// </summary>
	public class CommonFormSettings : ICommonFormSettings
	{
		public const string FormNamePrefix = "OnTheFlyForm.";

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static ICommonFormSettings _default;

		/// <summary>
		/// Static constructor to create the singleton instance.
		/// </summary>
		static CommonFormSettings ()
		{
			// The static constructor installs the empty default, so Default is never null from the
			// first access.
			ResetDefault ();
		}

		/// <summary>
		/// Prevent an instance of CommonFormSettings from being constructed from outside.
		/// </summary>
		private CommonFormSettings ()
		{
		}

		/// <summary>
		/// Occurs when the default provider changes.
		/// </summary>
		[System.ComponentModel.Category("Property Changed")]
		public static event EventHandler DefaultChanged;

		/// <summary>
		/// Occurs when the default provider changes.
		/// </summary>
		protected static void OnDefaultChanged (EventArgs e)
		{
			// Static event, so the sender is null.
			if (DefaultChanged != null)
				DefaultChanged (null, e);
		}

		/// <summary>
		/// The default instance of the ICommonFormSettings object.
		/// </summary>
        public static ICommonFormSettings Default
        {
			get { return _default; }
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				// Setting the same instance again does not raise DefaultChanged.
				if (_default != value) {
					_default = value;
					OnDefaultChanged (EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Resets the default settings provider back to the original default instance.
		/// </summary>
		public static void ResetDefault ()
		{
			// Each reset creates a new instance, so DefaultChanged is raised every time.
			Default = new CommonFormSettings ();
		}

        /// <summary>
        /// The built-in default saves nothing, and Restore leaves the form unchanged. Assign
        /// Default to something else to keep form layouts.
        /// </summary>
        public void Save(String propertyName, Form form)
        {
        }

        public void Restore(Form form)
        {
        }
    }
}
