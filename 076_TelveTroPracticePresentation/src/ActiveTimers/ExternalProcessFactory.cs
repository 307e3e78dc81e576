// Missing class of this part, written from its callers (ActiveTimerManager, ClientStatusEventSink, SolutionControl,
// WordExternalProcess; 037's TimeAndExpenseBaseView, 059's SolutionControl and ManageProjectPresenter): the list of solution kinds a project/task can start, and the process object for each.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    public static class ExternalProcessFactory
    {
        /// <summary>A solution kind: Key is the stored solution type name, DisplayName what the user sees.</summary>
        public sealed class ExternalProcessItem
        {
            public ExternalProcessItem(string key) { Key = key; }
            public string Key { get; }
            public string DisplayName => Key;
            public override string ToString() => Key;
        }

        private sealed class OtherExternalProcess : ExternalProcessBase { }

        /// <summary>Templates offer the unversioned UltraTax (translated when used), others each UltraTax year;
        /// <paramref name="current"/>, when not listed, is added so a stored value still shows.</summary>
        public static List<ExternalProcessItem> GetExternalProcesses(bool isTemplate, string current)
        {
            var keys = isTemplate ? new List<string> { ExternalProcesses.UTW }
                : Enumerable.Range(5, 21).Reverse().Select(y => StringYear(y) + " " + ExternalProcesses.UTW).ToList();
            keys.AddRange(new[] { ExternalProcesses.DSW, ExternalProcesses.CSA, ExternalProcesses.ACS, ExternalProcesses.WORD, ExternalProcesses.EXCEL, ExternalProcesses.OTHER });
            if (!string.IsNullOrEmpty(current) && !keys.Contains(current))
                keys.Add(current);
            return keys.Select(k => new ExternalProcessItem(k)).ToList();
        }

        private static string StringYear(int y) => (2000 + y).ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>The process for a solution type name; names without their own program open the target file.</summary>
        public static IExternalProcess CreateExternalProcess(string solutionTypeName)
        {
            if (ExternalProcesses.SupportsUserDefinedEvents(solutionTypeName) && solutionTypeName != ExternalProcesses.UTW)
                return new UltraTaxExternalProcess(solutionTypeName.Substring(2, 2));
            switch (solutionTypeName)
            {
                case ExternalProcesses.UTW: return new UltraTaxExternalProcess(ExternalProcesses.TranslateFromTemplate(ExternalProcesses.UTW, null, 0).Substring(2, 2));
                case ExternalProcesses.DSW: return new DepreciationExternalProcess();
                case ExternalProcesses.CSA: return new CSAExternalProcess();
                case ExternalProcesses.ACS: return new ACSExternalProcess();
                case ExternalProcesses.WORD: return new WordExternalProcess();
                default: return new OtherExternalProcess();
            }
        }

        /// <summary>True for a listed solution type name (templates' or years').</summary>
        public static bool IsValidExternalProcess(string solutionTypeName) =>
            GetExternalProcesses(false, null).Concat(GetExternalProcesses(true, null)).Any(i => i.Key == solutionTypeName);

        /// <summary>What the image of <see cref="GetImage"/> stands for: the program for a solution type, the file for Other.</summary>
        public static string GetImageKey(string solutionTypeName, string path) =>
            string.IsNullOrEmpty(solutionTypeName) || ExternalProcesses.IsOther(solutionTypeName) ? path : solutionTypeName;

        /// <summary>The icon of the solution's program (of the file itself for Other), tagged with <see cref="GetImageKey"/>; null when not found.</summary>
        public static Image GetImage(string solutionTypeName, string path)
        {
            string file = path;
            try
            {
                if (!string.IsNullOrEmpty(solutionTypeName) && !ExternalProcesses.IsOther(solutionTypeName))
                    using (var process = CreateExternalProcess(solutionTypeName))
                        file = process.AppPath;
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                    return null;
                using (var icon = Icon.ExtractAssociatedIcon(file))
                {
                    var image = icon.ToBitmap();
                    image.Tag = GetImageKey(solutionTypeName, path);
                    return image;
                }
            }
            catch (Exception)
            {
                return null; // no program installed, or no readable icon
            }
        }

        /// <summary>True for an absolute http, https or ftp address.</summary>
        public static bool IsWebAddress(string path) =>
            Uri.TryCreate(path, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
    }
}
