/*
 * Specializes the shared time and expense entry grid for expense rows. The base grid drives three
 * overrides here: column setup, which makes unit_price visible; layout, which applies stored grid
 * settings when the first band is Sheet_Entry; and a unit price calculator editor that is built on
 * first use.
 */
namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
  using TelveTro.Common;
  using TelveTro.Practice.Controls;
  using TelveTro.PracticeSchema;
  using TelveTro.PracticeSchema.Settings;
  using Infragistics.Win.UltraWinEditors.UltraWinCalc;
  using Infragistics.Win.UltraWinGrid;

  public class ExpenseEntryGrid : TimeExpenseEntrySmartGridBase
  {
    #region Fields (2) 

    private DropDownCalculator _unitPriceCalculator;
    private System.ComponentModel.IContainer components;

    #endregion Fields 

    #region Constructors (1) 

    public ExpenseEntryGrid()
    {
      InitializeComponent();
    }

    #endregion Constructors 

    #region Methods (2) 

      // Protected Methods (2) 

      protected override void InitializeColumns(ColumnsCollection columns)
      {
        base.InitializeColumns(columns);
        // This runs after the base column setup, so the base setup cannot re-hide the column.
        columns["unit_price"].Hidden = false;
      }

      protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
      {
        // Inside the Visual Studio designer all layout work is skipped, including the base call.
        if (ZenlelixEnvironment.InVisualStudio == false)
        {
          base.OnInitializeLayout(e);

          // Saved settings are applied only when the root band key is "Sheet_Entry". Any other
          // source keeps the base layout.
          if (e.Layout.Bands[0].Key == "Sheet_Entry")
          {
            SetGridSettings(e.Layout, "TimeEntry.ExpenseEntryGrid.1");
          }
        }
      }

    #endregion Methods 

    #region Overrides (1) 

      // Protected Methods (1) 

      protected override DropDownCalculator UnitPriceCalculator
    {
      get
      {
        // The calculator is built once on first access and then reused. It is kept hidden and
        // added to the grid's Controls so it is parented to the grid.
        if (_unitPriceCalculator == null)
        {
          _unitPriceCalculator = new DropDownCalculator();
          _unitPriceCalculator.CalculatorDropDownStyle = CalculatorDropDownStyle.DropDown;
          _unitPriceCalculator.CalculatorShowMemoryButtons = false;
          _unitPriceCalculator.Visible = false;
          // The decimal digits and the formatting filter both take the unit price column's Scale,
          // so the editor shows the same precision as the column.
          _unitPriceCalculator.DecimalDigits = TelveTro.PracticeSchema.SheetEntryEntity.UnitPriceColumnDescriptor.Scale;
          _unitPriceCalculator.DataFilterWithFormatting = new TimeEntryUnitPriceDataFilter(TelveTro.PracticeSchema.SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
          Controls.Add(_unitPriceCalculator);
        }
        return _unitPriceCalculator;
      }
    }

    #endregion Overrides 

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    #endregion

  }
}
