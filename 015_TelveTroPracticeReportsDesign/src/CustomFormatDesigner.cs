/*
 * A report layout designer that loads a stored layout from a data row into the designer, saves it
 * back into the row, and keeps its own snapshot of the field selection tree. The owning
 * LayoutDesigner supplies the formula engine and property grid used during loading, and the field
 * selection tree control is saved to and restored from this designer's stream and node key. A
 * glossary change drops that snapshot and asks the owner to rebuild the tree, and disposal
 * unsubscribes from the glossary and clears the loaded layout.
 */
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using DataDynamics.ActiveReports.Design;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using TelveTro.Practice.Reports.CustomLayout;
using JetBrains.Annotations;
using DataDynamics.ActiveReports;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Reports.Design
{
  // ReSharper disable once InconsistentNaming
  // ReSharper disable once ClassNeverInstantiated.Global
  public class CustomFormatDesigner : CustomDesigner
  {
    #region Class Level Variables
    
    private readonly LayoutDesigner _layoutDesigner;    
    /// <summary>
    /// Binary snapshot of the field selection tree, null until SaveFieldSelectionTree runs and
    /// again after a glossary change.
    /// </summary>
    private MemoryStream _fieldSelectionStream;
    private bool _isDisposed;    
    private readonly IDataService _dataService = ServiceManager.CurrentDataService;

    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // CustomFormatDesigner
      // 
      Name = "CustomFormatDesigner";
      ResumeLayout(false);

    }

    protected override void Dispose(bool disposing)
    {
      lock (this)
      {
        // Makes a second Dispose call a no-op, and the lock keeps concurrent callers from both
        // running the cleanup.
        if (_isDisposed) return;
        try
        {
          if (disposing)
          {
            // Unsubscribing from the singleton stops it calling the handler on a disposed
            // designer.
            GlossaryTerms.Instance.GlossaryTermsChanged -= LanguageOrGlossaryTermsChanged;
            CustomLayout.Dispose();
            LoadLayout(null, null, null);
            NewReport();
          }
        }
        finally
        {
          // Placed in finally so that base disposal and the flag still happen when the cleanup
          // above throws.
          base.Dispose(disposing);
          _isDisposed = true;
        }
      }
    }

    private string _fieldSelectionNodeKey = string.Empty;

    #endregion Class Level Variables

    #region Constructors
    
    internal CustomFormatDesigner(LayoutDesigner layoutDesigner)
    {
      InitializeComponent();
      
      _layoutDesigner = layoutDesigner;

      GlossaryTerms.Instance.GlossaryTermsChanged += LanguageOrGlossaryTermsChanged;
    }   

    #endregion Constructors

    #region Accessors

    internal bool IsCurrentLayoutDesigner
    {
      get => this == _layoutDesigner.CurrentDesigner;
    }

    #endregion Accessors

    #region Methods
        
    internal void SetDirty()
    {
      IsDirty = true;
    }

    internal void RefreshPropertyGrid()
    {
      _layoutDesigner.PropertyGrid.Refresh();
    }

    internal void LoadLayout([NotNull] DataRow reportDefinition, [NotNull] ReportGUIPresenter reportPresenter, bool resetDirty = false)
    {
      DefaultGlobalDesignerSettings();
      
      //clear existing content so things don't load twice
      ClearReport();

      // Takes the layout from the row and saves the updated form back into that same row.
      var layout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(reportDefinition, _dataService);
      // When RemoveComposeVariables returns true, resetDirty is turned off, so the designer stays
      // marked dirty after loading.
      if (ReportFormulaUpdater.RemoveComposeVariables(layout, (PracticeReportFormulaEngine)_layoutDesigner.FormulaEngine, false) && resetDirty)
      {
        resetDirty = false;
      }

      // Hands the layout to the inherited overload with the owner's formula engine and property
      // grid, and then the base designer reads the resulting stream.
      LoadLayout(layout, _layoutDesigner.FormulaEngine, _layoutDesigner.PropertyGrid);

      base.LoadReport(CustomLayout.ActiveReportLayoutStream);

      if (resetDirty)
      {
        IsDirty = false;
      }

      // Images are loaded into both the layout's report and the designer's own report object.
      CustomLayout.LoadImages(CustomLayout.Report);
      CustomLayout.LoadImages(base.Report);

      CustomLayout.SetMainReportOptionsForInvoiceSubReport(reportDefinition, reportPresenter);
    }

    internal void SaveLayout([NotNull] DataRow reportDefinition)
    {
      CustomLayout.SaveLayoutIntoDataRow(reportDefinition, true, Report);
    }

    internal void LoadFieldSelectionTree([NotNull] DesignerFieldSelectionTree fieldSelectionTree)
    {
      fieldSelectionTree.LoadLayout(this, _fieldSelectionStream, _fieldSelectionNodeKey);
    }

    internal void SaveFieldSelectionTree([NotNull] DesignerFieldSelectionTree fieldSelectionTree)
    {
      fieldSelectionTree.SaveAsBinary(out _fieldSelectionStream, out _fieldSelectionNodeKey);
    }

    /// <summary>
    /// Because this flag is static, the defaults are considered only on the first load across all
    /// designer instances in the process.
    /// </summary>
    private static bool _defaultGlobalDesignerSettings = true;

    private void DefaultGlobalDesignerSettings()
    {
      if (_defaultGlobalDesignerSettings == false) return;
      _defaultGlobalDesignerSettings = false;

      // Applies only when IsDigita is true and no ruler-unit value is stored in the registry, so
      // that a stored user setting takes precedence.
      if (ServiceManager.IsDigita == false) return;
      if (ReportUtility.DesignerRulerUnitsRegistryValue.HasValue) return;

      GridX = 8;
      GridY = 8;
      DesignUnits = MeasurementUnits.Cm;
    }

    #endregion Methods

    #region Event Handlers   

    //The glossary terms have changed, which means that all reports (including any that are open) will reload their field select trees.
    //We need to clear the field select tree for the open report as it will be recreated the next time the report gets selected
    private void LanguageOrGlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
    {
      // With the stream set to null and the key emptied, the next LoadFieldSelectionTree has no
      // saved state to restore.
      _fieldSelectionStream = null;
      _fieldSelectionNodeKey = string.Empty;
      
      _layoutDesigner.ReloadFieldSelectionTreeForCurrentDesigner(this);
    }

    #endregion Event Handlers
  }
}
