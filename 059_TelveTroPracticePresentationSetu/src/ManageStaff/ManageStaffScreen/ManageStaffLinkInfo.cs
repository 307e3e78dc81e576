// Missing project class, written from its callers (025 MainApp, 053 portlets, ManageStaffWorkItem,
// ManageStaffTargetsPresenter): what a link to the Manage Staff screen opens.
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class ManageStaffLinkInfo
    {
        /// <summary>The tab to open; null (or a tab the user may not view) opens the last used one.</summary>
        public ManageStaffScreenTab? SelectedTab { get; set; }

        /// <summary>Date range and filters for the targets tab; null keeps the tab's own.</summary>
        public ManageStaffTargetsLinkInfo TargetsLinkInfo { get; set; }
    }
}
