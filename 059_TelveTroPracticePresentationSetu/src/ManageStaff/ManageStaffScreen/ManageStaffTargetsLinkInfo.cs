// Missing project class, written from its callers (ManageStaffWorkItem, ManageStaffTargetsPresenter,
// 053 StaffTargetsPortlet): the date range and filters the targets tab opens with.
using System;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class ManageStaffTargetsLinkInfo
    {
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public NamedDateRange NamedDateRange { get; set; }
        public DayOfWeek WeekEndsOn { get; set; }
        public bool UnderTargetBillableHoursOnlyFilter { get; set; }
        public bool UnderTargetWorkHoursOnlyFilter { get; set; }
    }
}
