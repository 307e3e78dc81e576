namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Provides a simple indicator for whether or not we're working within the Dev Studio so that properties
    /// can be set appropriately.
    /// </summary>
    public class DesignEnvironment
    {
        /// <summary>
        /// Defaults to true, so code that never sets the flag behaves as if running inside Visual
        /// Studio. It is static and therefore shared process-wide.
        /// </summary>
        private static bool _inDevStudio = true;

        /// <summary>
        /// Gets or sets a flag indicating whether or not we're in a Visual Studio environment.
        /// The State Machine Designer is assuming that as long as this is called from within a DesignMode=true
        /// environment, we're working from within the Visual Studio powered designer. If it's called from any other
        /// place, we're using the stand-alone designer. If that's not the case, turning this setting off will cause
        /// additional problems when a UC is refreshed within the Visual Studio environment.
        /// </summary>
        public static bool InDevStudio
        {
            get { return _inDevStudio; }
            set { _inDevStudio = value; }
        }
    }
}
