/*
 * Extends the base view for scheduled benefits. It holds staff and benefit selections, each able
 * to filter the other's list, plus an optional status, approval text and a reminder period. It
 * raises change events for staff, benefit and status.
 */
using System;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduledBenefitView : IScheduleItemBaseView
    {
        ScheduledBenefitModel DataSource { get; set; }
        object StaffKey { get; }
        object BenefitKey { get; }
        object FilterBenefitsByStaffKey { get; set; }
        object FilterStaffByBenefitKey { get; set; }
        int? BenefitStatus { get; }

        void SetApprovalInformation(string value);
        event EventHandler<EventArgs> OnStaffChanged;
        event EventHandler<EventArgs> OnBenefitChanged;
        event EventHandler<EventArgs> OnStatusChanged;

        long ReminderPeriod { get; }
    }
}
