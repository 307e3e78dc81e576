/*
 * Defines the template import screen. It raises load, import and filter events and exposes its
 * filter, grid and feedback view. It also toggles import state and prompts for an engagement
 * template, returning a nullable key.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public interface IProjectTemplateImportView
    {
        event EventHandler LoadData;

        event EventHandler ImportTemplates;

        event EventHandler GridFilterChanged;

        bool AllowImportTemplates { get; set; }

        FilterInfo FilterInfo { get; }

        IGridView Grid { get; }

        IImportFeedbackView ImportFeedbackView { get; }

        bool InImportState { get; set; }

        void ShowInformation(string info);

        int? PromptForEngagementTemplate();
    }
}
