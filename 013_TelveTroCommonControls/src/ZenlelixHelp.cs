/*
 * Opens help pages in a browser through a launcher delegate that can be swapped out. Configure
 * must run before any RequestHelp call, because it sets the base URL and the launcher. Requests
 * either open a given absolute URI or fall back to the base URL. The default LaunchBrowser starts
 * the URI as a process and shows a message box if that fails.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls {
  public class ZenlelixHelp {
    public static ZenlelixHelp Default { get; set; }

    public void Configure([NotNull] Uri baseUrl, [CanBeNull] Action<Uri> launchBrowserMethod = null) {
      BaseUrl = baseUrl;
      // Tests can pass their own delegate here, and without one the static LaunchBrowser is used.
      LaunchBrowserMethod = launchBrowserMethod ?? LaunchBrowser;
    }

    public Uri GetHelpUri() {
      return new UriBuilder(BaseUrl).Uri;
    }

    private Uri BaseUrl { get; set; }

    private Action<Uri> LaunchBrowserMethod { get; set; }

    public void RequestHelp(string relativePathAndFileNameOrAbsoluteUri = "") {
      // Any string that is not a well-formed absolute URI, relative paths included, opens the base
      // help URL instead.
      if (Uri.IsWellFormedUriString(relativePathAndFileNameOrAbsoluteUri, UriKind.Absolute) &&
          !string.IsNullOrEmpty(relativePathAndFileNameOrAbsoluteUri)) {
        LaunchBrowserMethod.Invoke(new Uri(relativePathAndFileNameOrAbsoluteUri));
      } else {
        LaunchBrowserMethod.Invoke(GetHelpUri());
      }
    }

    public void RequestHelp() {
      RequestHelpForType();
    }

    public void RequestHelpForType() {
      LaunchBrowserMethod.Invoke(GetHelpUri());
    }

    public static void LaunchBrowser([NotNull] Uri completeUri) {
      Logger.Info("Help: Launching browser to " + completeUri);

      // Stays true unless Process.Start returns. Only the three caught exception types lead to the
      // prompt, and others propagate.
      var problem = true;
      try {
        if (completeUri.AbsoluteUri != null) {
          Process.Start(Uri.UnescapeDataString(Uri.EscapeDataString(completeUri.AbsoluteUri)));
          problem = false;
        } else {
          Logger.Warning("Complete url is null");
        }
      } catch (ObjectDisposedException ode) {
        Logger.Warning(ode);
      } catch (Win32Exception w32E) {
        Logger.Warning(w32E);
      } catch (FileNotFoundException fnfE) {
        Logger.Warning(fnfE);
      }

      if (problem) {
        MessageBox.Show(ControlStrings.ZenlelixHelp_HelpTopicProblemPrompt,
                        TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture));
      }
    }
  }
}
