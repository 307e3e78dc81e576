/*
 * Defines a feedback view for a template import. It lists pending definitions, applies per-import
 * results and shows a running indicator. It can be reset, shown or hidden, and raises cancel and
 * done events.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    public interface IImportFeedbackView
    {
        string Title { get; set; }
        string Header { get; set; }

        void ShowView();

        void HideView();

        void Reset();

        void UpdateImport(ImportResult result);

        void LoadPendingImports(List<ProjectTemplateDefinition> definitions);

        void IndicateImportRunning(bool running);

        event EventHandler CancelImport;
        event EventHandler Done;
    }
}
