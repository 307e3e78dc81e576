namespace TelveTro.Common.Shell
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of the shell (the main window's title formats), read from ShellStrings.resx.
    /// </summary>
    internal static class ShellStrings
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return _resourceManager ?? (_resourceManager = new ResourceManager("TelveTro.Common.Shell.ShellStrings", typeof(ShellStrings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>Title of two parts: {0} application, {1} screen or extra text.</summary>
        internal static string MainForm_Text_2
        {
            get { return ResourceManager.GetString("MainForm_Text_2", Culture); }
        }

        /// <summary>Title of three parts: {0} application, {1} extra text, {2} screen.</summary>
        internal static string MainForm_Text_3
        {
            get { return ResourceManager.GetString("MainForm_Text_3", Culture); }
        }
    }
}
