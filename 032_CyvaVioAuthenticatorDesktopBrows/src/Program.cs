/*
 * Forwards the URL given as the first command-line argument to a local named pipe. A URL that
 * contains the logout callback path goes to the fixed logout pipe with a 2-second connect timeout.
 * Any other URL goes to a pipe named after its state query value, with a 10-second timeout.
 * Failures are appended to a log file beside the executable rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CyvaVio.Authenticator.Desktop.BrowserHandler
{
    public static class Program
    {
        private const string LogoutPipeName = "pipe-csdesktop-logout";
        private const string LogoutPathSubstr = "v1/oidc/logout/callback";
        private static readonly string LogFileName = AppDomain.CurrentDomain.BaseDirectory + "Log.txt";

        public static async Task Main(string[] args)
        {
            if (args.Any())
            {
                try
                {
                    await ProcessCallback(args[0]);
                }
                catch (Exception e)
                {
                    Log(e.Message);
                }
            }
        }

        private static async Task ProcessCallback(string args)
        {
            var name = string.Empty;
            var connectTimeout = 10;

            // The logout check runs first, so a logout URL is routed by its path even if it also
            // carries a state value.
            if (!string.IsNullOrEmpty(args) && args.Contains(LogoutPathSubstr))
            {
                name = LogoutPipeName;
                connectTimeout = 2;
            }
            else
            {
                var state = ExtractState(args);
                if (!string.IsNullOrWhiteSpace(state))
                {
                    name = state;
                }
                else
                {
                    Log("Error: no state on response");
                }
            }

            // An empty name means no state was found, and nothing is sent.
            if (!string.IsNullOrEmpty(name))
            {
                var processor = new CallbackManager(name)
                {
                    ClientConnectTimeoutSeconds = connectTimeout
                };
                await processor.SendMessageAsync(args);
            }
        }

        private static string ExtractState(string args)
        {
            // For "cb?state=ab&code=1" the group captures "ab"; the \b anchor prevents a match
            // inside "xstate=".
            var match = Regex.Match(args, @"\bstate=([^&]*)", RegexOptions.IgnoreCase);
            var groups = match.Groups;
            if (groups.Count <= 1)
            {
                return string.Empty;
            }

            return groups[1].Value;
        }

        private static void Log(string message)
        {
            try
            {
                File.AppendAllText(LogFileName, $"[{DateTime.Now}] {message}{Environment.NewLine}");
            }
            catch (Exception) { }
        }
    }
}
