using System;
using System.Diagnostics;
using System.Globalization;
using System.Web;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Log;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// Opens the filing service's workflow pages: signs in with the stored credentials, builds page addresses
    /// and reads the chosen workflow back from the page.
    /// </summary>
    public static class WorkflowUtilities
    {
        /// <summary>
        /// Item1 tells whether sign-in worked; Item2 is then the query that carries the session to each page,
        /// else the error text.
        /// </summary>
        public static Tuple<bool, string> LogOn()
        {
            var (username, token) = Utilities.GetGFRCredentials();
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(token))
            {
                return new Tuple<bool, string>(false, StringFormatter.Format(IntegrationStrings.Utilities_LoginToGoFileRoomFailed, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)));
            }

            return new Tuple<bool, string>(true, "uid=" + HttpUtility.UrlEncode(username) + "&token=" + HttpUtility.UrlEncode(token));
        }

        /// <summary>
        /// The address of a page of the filing service, carrying the session query from <see cref="LogOn"/>.
        /// </summary>
        public static string FindNavigationUrl(GoFileRoomPageType pageType, string sessionQuery)
        {
            string page;
            switch (pageType)
            {
                case GoFileRoomPageType.MyWork: page = "/CW/MyWork.asp"; break;
                case GoFileRoomPageType.FolderSearch: page = "/CW/FolderSearch.asp"; break;
                case GoFileRoomPageType.WorkflowProperties: page = "/CW/WorkflowProperties.asp"; break;
                case GoFileRoomPageType.FolderPage: page = "/CW/FolderPage.asp"; break;
                default: return AppConfigFile.GoFileRoomUrl;
            }

            return AppConfigFile.GoFileRoomUrl.TrimEnd('/') + page + (string.IsNullOrEmpty(sessionQuery) ? string.Empty : "?" + sessionQuery);
        }

        /// <summary>
        /// Reads the workflow fields from the elements of the page that are named after them.
        /// </summary>
        public static Workflow LoadWorkflowProperties(HtmlDocument document)
        {
            var workflow = new Workflow();
            if (document == null)
            {
                return workflow;
            }

            string Read(string name)
            {
                var element = document.GetElementById(name);
                if (element == null && document.All.GetElementsByName(name) is HtmlElementCollection c && c.Count > 0)
                {
                    element = c[0];
                }

                return element == null ? null : element.GetAttribute("value") is string v && v.Length > 0 ? v : element.InnerText?.Trim();
            }

            int ReadInt(string name) => int.TryParse(Read(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;

            workflow.Identifier.FolderId = Read("FolderId") ?? string.Empty;
            workflow.Identifier.WorkflowId = ReadInt("WorkflowId");
            workflow.Identifier.WorkflowTemplateId = ReadInt("WorkflowTemplateId");
            workflow.Identifier.ServiceTypeId = ReadInt("ServiceTypeId");
            workflow.ServiceType = Read("ServiceType");
            workflow.WorkflowTemplateName = Read("WorkflowTemplateName");
            workflow.WorkflowDescription = Read("WorkflowDescription");
            workflow.ClientName = Read("ClientName");
            workflow.ClientNumber = Read("ClientNumber");
            workflow.EngagementType = Read("EngagementType");
            workflow.Year = Read("Year");
            workflow.PeriodEnd = Read("PeriodEnd");
            workflow.PersonInCharge = Read("PersonInCharge");
            return workflow;
        }

        /// <summary>
        /// The workflow's detail page; null when the identifiers cannot name one or sign-in fails.
        /// </summary>
        public static Uri CreateWorkflowDetailPageUri(WorkflowIdentifier info)
        {
            if (info == null || string.IsNullOrEmpty(info.FolderId) || info.WorkflowId <= 0)
            {
                return null;
            }

            var logOn = LogOn();
            if (!logOn.Item1)
            {
                Logger.Warning(logOn.Item2);
                return null;
            }

            var url = FindNavigationUrl(GoFileRoomPageType.WorkflowProperties, logOn.Item2) + string.Format(CultureInfo.InvariantCulture,
                "&folder_id={0}&workflow_id={1}&workflow_template_id={2}&service_type_id={3}",
                HttpUtility.UrlEncode(info.FolderId), info.WorkflowId, info.WorkflowTemplateId, info.ServiceTypeId);
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri : null;
        }

        /// <summary>
        /// Opens the page in Internet Explorer; where it cannot start, tells the user.
        /// </summary>
        public static void LaunchInternetExplorer(Uri uri, IWin32Window owner)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            try
            {
                Process.Start(new ProcessStartInfo("iexplore.exe", uri.AbsoluteUri) { UseShellExecute = true });
            }
            catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException)
            {
                Logger.Warning(e);
                MessageBox.Show(owner, IntegrationStrings.WorkflowUtilities_OpenGoFileRoomWorkflowInInternetExplorer, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
