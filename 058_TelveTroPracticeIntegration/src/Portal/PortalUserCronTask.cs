/*
 * Runs as a recurring background task that downloads portal user information while holding an
 * exclusive application lock. The constructor reads the delays from the config file and schedules
 * the first run, or pushes it to DateTime.MaxValue when the task is disabled. Each run sets
 * NextFireTime to the delay that fits its outcome: a short wait when the lock is held elsewhere or
 * the download fails, and the longer wait after success.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Integration.Portal
{
  public class PortalUserCronTask : AppLockCronTask
  {
    #region All Consts
    private const int SecondsPerMinute = 60;
    private const string TaskName = @"PortalUserMonitor";
    #endregion All Consts

    #region Constructor
    public PortalUserCronTask([NotNull] IDataService backgroundDataService) :
      base(backgroundDataService, @"Download Portal Users for ")
    {
      // Defaults are 3600 seconds between successful runs, 20 seconds before the first run, and
      // 600 seconds after a lock miss or failure; Math.Max raises any configured value below 1 to
      // 1 second.
      DelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("PortalUserMonitorMaximumDelaySeconds", SecondsPerMinute * SecondsPerMinute));
      InitialDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("PortalUserMonitorInitialDelaySeconds", 20));
      LockDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("PortalUserMonitorLockDelaySeconds", 10 * SecondsPerMinute));

      // Disabled by the config flag or by a missing practice portal license.
      var disabled = AppConfigFile.GetKeyData("PortalUserMonitorDisable", false) || !ServiceManager.CurrentDataService.License.IsPracticePortal;

      NextFireTime = disabled ? DateTime.MaxValue : DateTime.Now.AddSeconds(InitialDelaySeconds);
    }
    #endregion Constructor

    #region Private Property Access
    private readonly int DelaySeconds;
    private readonly int InitialDelaySeconds;
    private readonly int LockDelaySeconds;
    #endregion Private Property Access

    #region Overrides of LifeExtendingCronTask
    /// <summary>
    /// Our task action, download the portal user information.
    /// </summary>
    protected override void TaskAction()
    {
      // If the lock is held elsewhere, nothing is downloaded and the task tries again after
      // LockDelaySeconds.
      if (!GetExclusiveAppLock())
      {
        NextFireTime = DateTime.Now.AddSeconds(LockDelaySeconds);
        return;
      }

      using var portalUserDownloader = new PortalUserPortalOperation {DataService = DataService};
      var result = portalUserDownloader.Update();
      // Success is nullable, so a null result counts as a failure.
      if (result.Success == true)
      {
        // Schedule the next attempt with a delay.
        NextFireTime = DateTime.Now.AddSeconds(DelaySeconds);
      }
      else
      {
        Logger.Warning(result.Message);
        if (result.Exception != null)
          Logger.Warning(result.Exception);
        // The lock is released before the retry is scheduled.
        ReleaseExclusiveAppLock();
        // Reschedule next attempt in ten minutes for failed. 
        NextFireTime = DateTime.Now.AddSeconds(LockDelaySeconds);
      }
    }
    #endregion Overrides of LifeExtendingCronTask
  }
}
