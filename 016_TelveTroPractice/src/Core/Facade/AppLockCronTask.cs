/*
 * Base for cron tasks that must hold an exclusive application lock, named from a resource root
 * plus the current catalog name. GetExclusiveAppLock reuses a lock that still validates, or else
 * releases it and requests a new one. ReleaseExclusiveAppLock disposes the lock, and cancelling
 * the task releases it before base cancellation.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
  public abstract class AppLockCronTask : CronTaskChime
  {
    private readonly string ResourceNameRoot;

    [NotNull]
    public IDataService DataService { get; private set; }

    private IAppLock _appLock;

    public AppLockCronTask([NotNull] IDataService dataService, [NotNull] string resourceNameRoot)
    {
      if (dataService == null)
        throw new ArgumentNullException("dataService");

      DataService = dataService;
      ResourceNameRoot = resourceNameRoot;
    }

    public override void ComputeNextFireTime(DateTime baseTime)
    {
    }

    public override void CancelTask()
    {
      ReleaseExclusiveAppLock();
      base.CancelTask();
    }

    protected void ReleaseExclusiveAppLock()
    {
      // Disposal errors are swallowed and the field is cleared either way, so a later
      // GetExclusiveAppLock starts fresh.
      var appLock = _appLock;
      if (appLock != null)
      {
        try
        {
          appLock.Dispose();
        }
        catch (Exception)
        {
        }
        _appLock = null;
      }
    }

    protected bool GetExclusiveAppLock()
    {
      var retrySec = PracticeAppConfigFile.AppLockTimeoutMilliseconds;

      // Check if we have a valid lock
      try
      {
        var oldAppLock = _appLock;
        if (oldAppLock != null)
        {
          // Still have a valid lock and comingled with same terminal, no need to get another lock
          if (oldAppLock.Validate())
          {
            return true;
          }
        }
      }
      catch (AppLockException)
      {
      }
      // Reached when there is no lock, the lock failed validation, or validation threw. The stale
      // lock is dropped before a new request.
      ReleaseExclusiveAppLock();

      // Try to get a new lock
      try
      {
        string resourceName = ResourceNameRoot + DataService.Authorization.CatalogName;
        // The configured timeout is passed to the request. A null result and an AppLockException
        // both yield false.
        _appLock = DataService.ObtainAppLock(resourceName, AppLockMode.Exclusive, retrySec);
        if (_appLock != null)
        {
          return true;
        }
      }
      catch (AppLockException)
      {
      }

      return false;
    }
  }
}
