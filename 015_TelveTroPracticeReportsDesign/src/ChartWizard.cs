/*
 * Static entry point for the chart wizard: it forwards form checks to WizardChartManager and
 * prepares the per-user folder under the Documents folder where the graph styles file is kept.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.Reports.Design
{
    public static class ChartWizard
    {
        public const string GraphStylesFilePath = @"GrapeCity\ActiveReports 6\GraphStyles.xml";

        #region Helper Methods
        internal static void CreateGraphStylesFolder()
        {
            string docsDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Same relative folder as GraphStylesFilePath without the file name, so the styles
            // file resolves inside the folder created and access-checked here.
            string graphStylesFilePath = Path.Combine(docsDir, @"GrapeCity\ActiveReports 6");
            DirectoryTools.CreateDirectoryAndVerifyAccess(graphStylesFilePath);
        }
        #endregion Helper Methods

        public static ReadOnlyCollection<Form> OpenForms { get; internal set;     }

        #region Public API
        
        public static bool TestWizardForm([NotNull] ChartControl chartControl, [NotNull] CustomDesigner designer)
        {
            return WizardChartManager.TestWizardForm(chartControl, designer);
        }
        #endregion Public API
    }
}
