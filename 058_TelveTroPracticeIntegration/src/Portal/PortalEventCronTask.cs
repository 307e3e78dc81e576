/*
 * Downloads portal events on a self-managed schedule, and only while the task holds an exclusive
 * application lock. The constructor sets the first fire time, and each TaskAction run sets the
 * next one. TaskAction downloads only when some file transfer still lacks a qualifying event. A
 * failed download that carries an HTTP status other than 503 releases the lock and backs off for
 * LockDelaySeconds. Any other outcome waits the larger of DelaySeconds and a delay the operation
 * returns in its status Tag.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using static TelveTro.PracticeSchema.Entities;
using static TelveTro.PracticeSchema.Fields;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.Portal
{
    public class PortalEventCronTask : AppLockCronTask
    {
        private const int SecondsPerMinute = 60;
        private const string TaskName = "PortalEventMonitor";
        private readonly int DelaySeconds;
        private readonly int InitialDelaySeconds;
        private readonly int LockDelaySeconds;

        public PortalEventCronTask([NotNull] IDataService backgroundDataService)
            : base(backgroundDataService, "Download Portal events for ")
        {
            // Each setting is clamped to at least one second, so a configured 0 or negative value
            // becomes 1.
            DelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("PortalEventMonitorMaximumDelaySeconds", 600));
            InitialDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("PortalEventMonitorInitialDelaySeconds", 15));
            LockDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("PortalEventMonitorLockDelaySeconds", 600));
            // The task is parked when it is disabled in config or the license lacks the practice
            // portal or client management.
            var isDelayed = AppConfigFile.GetKeyData("PortalEventMonitorDisable", false) || !ServiceManager.CurrentDataService.License.IsPracticePortal || !ServiceManager.CurrentDataService.License.IsClientManagementEnabled;
            // DateTime.MaxValue is a fire time that is never reached, so a parked task does not
            // run.
            NextFireTime = isDelayed ? DateTime.MaxValue : DateTime.Now.AddSeconds(InitialDelaySeconds);
        }

        /// <summary>
        /// Does nothing, so NextFireTime comes only from the constructor and TaskAction.
        /// </summary>
        public override void ComputeNextFireTime(DateTime baseTime)
        {
            return;
        }

        protected override void TaskAction()
        {
            if (!GetExclusiveAppLock())
            {
                NextFireTime = DateTime.Now.AddSeconds(LockDelaySeconds);
                return;
            }

			// Starts at 0, so when no download runs or the download succeeds, the wait is
			// DelaySeconds.
			int? successDelay = 0;
			if (OpenFileTransfersExist())
			{
                using (var portalOperation = new EventDownloadPortalOperation { DataService = DataService })
                {
                    var status = portalOperation.DownloadEvents();
                    if (status.Success.HasValue && !status.Success.Value)
                    {
                        Logger.Warning(status.Message);
                        if (status.Exception != null)
                        {
                            Logger.Warning(status.Exception);
                        }

                        // A failure with no status code, or with 503, falls through and uses the
                        // Tag delay instead.
                        if (status.ResponseCode.HasValue && status.ResponseCode.Value != System.Net.HttpStatusCode.ServiceUnavailable)
                        {                            
							ReleaseExclusiveAppLock();							
							NextFireTime = DateTime.Now.AddSeconds(LockDelaySeconds);
                            return;                            
                        }
						// This is null unless Tag is a boxed int, and null counts as 0 below.
						successDelay = status.Tag as int?;
                    }
                }
			}
			// With DelaySeconds 600, a Tag of 900 waits 900 seconds, and a Tag of 30 waits 600.
			NextFireTime = DateTime.Now.AddSeconds(Math.Max(DelaySeconds, successDelay.GetValueOrDefault()));
		}

        /// <summary>
        /// True when some file transfer key has no event with a null file key whose type is
        /// FileCreated or FileRequestReady.
        /// </summary>
        private bool OpenFileTransfersExist() => DataService.Exists(Expression.Constant(FileTransfer.DropAllBut(FileTransferKey)
				.Except(FileTransferEvent
						.Restrict(FileTransferFileKey.IsNull())
						.Restrict(FileTransferEventTypeKey.In(PracticeSchema.Enumerations.FileTransferEventType.FileCreated, PracticeSchema.Enumerations.FileTransferEventType.FileRequestReady))
						.DropAllBut(FileTransferKey)
					)
			));
	}
}
