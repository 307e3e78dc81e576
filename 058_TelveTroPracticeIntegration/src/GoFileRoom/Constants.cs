/*
 * Holds the GoFileRoom brand name, the default API address and a relative page path, plus the page
 * kinds the integration distinguishes.
 */
namespace TelveTro.Practice.Integration.GoFileRoom
{
    public static class Constants
    {
        public const string BrandName = @"GoFileRoom";
        public const string GetFirmFlowMyWorkUrl = "/CW/GetFirmFlowMyWorkUrl.asp";
        public const string DefaultGoFileRoomApiUrl = @"https://api.gofileroom.com/";
    }

    public enum GoFileRoomPageType
    {
        None,
        MyWork,
        FolderSearch,
        WorkflowProperties,
        FolderPage,
    }
}
