namespace TelveTro.Common
{
    /// <summary>
    /// TimingTrace provides some tracing services to allow us to time parts of our workflow websites.
    /// </summary>
    public class TimingTrace
    {
        /// <summary>
        /// A static field shared by every instance and thread.
        /// </summary>
        public static bool ShowTrace;

        /// <summary>
        /// These methods do nothing, so calling them has no effect.
        /// </summary>
        public void Begin(string traceName, bool showTrace) { }
        public void WriteDetail(string text, object data) { }
        public void End() { }
    }
}
