using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using PortletStrings = TelveTro.Practice.Resources.Strings;
using TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
  /// <summary>
  /// Summary description for PeriodHistoryPortlet.
  /// </summary>
  [Portlet]
  public class PeriodHistoryPortlet : ClientPortletBase
  {
    private readonly List<DateTime> _periodDates = new List<DateTime>();
    private readonly List<Decimal> _produced = new List<Decimal>();
    private readonly List<Decimal> _adjusted = new List<Decimal>();
    private readonly List<Decimal> _invoiced = new List<Decimal>();
    private readonly List<Decimal> _collected = new List<Decimal>();
    private System.ComponentModel.Container components;
    private const int VerticalOffset = 125;
    private const int HorizontalOffset = 80;
    private System.Windows.Forms.Panel _numberPanel;
    private bool _disposed;

    /// <summary>
    /// Perform translation on this visual control.
    /// </summary>
    public override void PerformTranslation()
    {
      base.PerformTranslation();

      // Repaints so that the translated strings drawn in the paint handler take effect.
      this.Refresh();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          // The facade is a shared instance that outlives this control. Detaching here stops it
          // calling handlers on a disposed panel.
          FinancialSummaryByDateFacade.Instance.Completed -= this.Instance_Completed;
          FinancialSummaryByDateFacade.Instance.Cancelled -= this.Instance_Cancelled;
          FinancialSummaryByDateFacade.Instance.Failed -= this.Instance_Failed;

          if (components != null)
            components.Dispose();
        }
        _disposed = true;
      }

      base.Dispose(disposing);
    }

    #region Designer Generated Code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._numberPanel = new Panel();
      this.SuspendLayout();
      //
      // _numberPanel
      //
      this._numberPanel.AutoScroll = true;
      this._numberPanel.BackColor = SystemColors.Window;
      this._numberPanel.Location = new System.Drawing.Point(0, 0);
      this._numberPanel.Name = "_numberPanel";
      this._numberPanel.Size = new System.Drawing.Size(432, 311);
      this._numberPanel.TabIndex = 0;
      this._numberPanel.Paint += this._numberPanel_Paint;
      //
      // PeriodHistoryPortlet
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._numberPanel);
      this.Name = "PeriodHistoryPortlet";
      this.Size = new System.Drawing.Size(588, 431);
      this.ResumeLayout(false);
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Class constructor.
    /// </summary>
    public PeriodHistoryPortlet()
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();

      // These handlers are attached to the shared facade instance, so they are called for every
      // completed request it reports, not only for this portlet's own requests. They must stay
      // paired with the removals in Dispose.
      FinancialSummaryByDateFacade.Instance.Completed += this.Instance_Completed;
      FinancialSummaryByDateFacade.Instance.Cancelled += this.Instance_Cancelled;
      FinancialSummaryByDateFacade.Instance.Failed += this.Instance_Failed;
    }
    #endregion
    #region Methods

    /// <summary>
    /// The name of the portlet (as it will be displayed in the Choose Context dialog).
    /// </summary>
    /// <value>The portlet's name.</value>
    public static string PortletName
    {
      get { return TelveTro.Practice.Resources.Strings.PeriodHistoryPortlet_PortletName; }
    }

    /// <summary>
    /// Req to get the data for the portlet.
    /// </summary>
    public override void RefreshData()
    {
      // Each parameterless refresh gets a fresh request id.
      this.RefreshData(Guid.NewGuid());
    }

    /// <summary>
    /// Req to get the data for the portlet.
    /// </summary>
    public override void RefreshData(Guid requestId)
    {
      if (this.DesignMode)
        return;

      // Called before any other work so that a disposed portlet does not start a new request.
      this.CheckForDisposal();

      if (Dashboard == null)
      {
        Logger.Warning("PeriodHistoryPortlet was asked to RefreshData() in an invalid state.");
        return;
      }

      // The panel is hidden until a Completed, Cancelled or Failed event arrives. Each of those
      // handlers clears the busy indicator.
      this._numberPanel.Visible = false;
      this.ThrobberVisible = true;

      FinancialSummaryByDateFacade.RefreshData(this.Dashboard, ClientKey, requestId);
    }

    #region Events

    /// <summary>
    /// Response to Failed event.
    /// </summary>
    /// <param name="sender">Sending object.</param>
    /// <param name="e">Event arguments.</param>
    private void Instance_Failed(
        object sender,
        ThreadExceptionEventArgs e)
    {
      Logger.Error(e.Exception);
      this.ThrobberVisible = false;
      this._numberPanel.Visible = false;
    }

    /// <summary>
    /// Response to Cancelled event.
    /// </summary>
    /// <param name="sender">Sending object.</param>
    /// <param name="e">Event arguments.</param>
    private void Instance_Cancelled(
        object sender,
        EventArgs e)
    {
      this.ThrobberVisible = false;
      this._numberPanel.Visible = false;
    }

    /// <summary>
    /// Response to Completed event.
    /// </summary>
    /// <param name="sender">Sending object.</param>
    /// <param name="e">Event arguments.</param>
    private void Instance_Completed(
        object sender,
        EventArgs e)
    {
      // The lists are cleared on each completion, so repeated refreshes replace the data rather
      // than add to it.
      this._periodDates.Clear();
      this._produced.Clear();
      this._adjusted.Clear();
      this._invoiced.Clear();
      this._collected.Clear();

      // Only rows whose range description is "period" are kept, sorted newest first. Index 0 is
      // therefore the most recent period, and the first subtotal covers the latest twelve.
      DataRow[] rows = FinancialSummaryByDateFacade.Instance.ResutSet.Tables[0].Select(
        string.Format(new DataSetExpressionFormatter(),
        "{0:@} = {1} ",
        (string)FinancialSummaryEntity.RangeDescription, "period"),
        StringFormatter.Format("{0} DESC", (string)FinancialSummaryEntity.UpperDate));

      foreach (DataRow row in rows)
      {															   
        this._periodDates.Add((DateTime)row[FinancialSummaryEntity.UpperDate]);

        // A null amount is shown and summed as zero, so all five lists stay the same length as
        // _periodDates and share one index per period.
        this._produced.Add(
          row[FinancialSummaryEntity.ProducedAmount] == DBNull.Value ?
          decimal.Zero : (decimal)row[FinancialSummaryEntity.ProducedAmount]);
        this._adjusted.Add(
          row[FinancialSummaryEntity.AdjustedAmount] == DBNull.Value ?
          decimal.Zero : (decimal)row[FinancialSummaryEntity.AdjustedAmount]);
        this._invoiced.Add(
          row[FinancialSummaryEntity.InvoicedAmount] == DBNull.Value ?
          decimal.Zero : (decimal)row[FinancialSummaryEntity.InvoicedAmount]);
        this._collected.Add(
          row[FinancialSummaryEntity.CollectedAmount] == DBNull.Value ?
          decimal.Zero : (decimal)row[FinancialSummaryEntity.CollectedAmount]);
      }

      this.ChangePanelSize();
      this._numberPanel.Refresh();
      this.ThrobberVisible = false;
      this._numberPanel.Visible = true;
    }																

    #endregion
    /// <summary>
    /// Method to total the results for the first 12 months.
    /// </summary>
    /// <param name="results">All 24 months.</param>
    /// <returns>Total for first 12.</returns>
    private static decimal SubTotal1(IList<decimal> results)
    {
      decimal subTotal = default(decimal);
      // Stops at Count, so fewer than twelve periods sum only those present.
      for (int i = 0; i < 12 && i < results.Count; i++)
      {
        subTotal = subTotal + results[i];
      }
      return subTotal;
    }
    /// <summary>
    /// Method to total the results for the second 12 months.
    /// </summary>
    /// <param name="results">All 24 months.</param>
    /// <returns>Total for second 12.</returns>
    private static decimal SubTotal2(IList<decimal> results)
    {
      decimal subTotal = default(decimal);
      // Sums indexes 12 to 23, which is the second band. Any periods beyond 24 are never included
      // in a total. When there are twelve or fewer periods the result is zero.
      for (int i = 12; i < 24 && i < results.Count; i++)
      {
        subTotal = subTotal + results[i];
      }
      return subTotal;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Return whether this portlet is available for display in the Firm and or Client contexts.
    /// </summary>
    public static bool IsAvailable
    {
      get { return true; }
    }

    /// <summary>
    /// Returns a Hashtable of necessary privileges for this portlet.
    /// The key is either Client or Firm, and the value is the privilege
    /// required to view this portlet in that context.
    /// </summary>
    public static Hashtable ContextPrivileges
    {
      get
      {
        // A new table is built on every read, so callers may change it without affecting other
        // callers.
        Hashtable privileges = new Hashtable();
        privileges["Client"] = Privileges.CSP_View_ClientDash_PeriodHist;
        privileges["Firm"] = Privileges.CSP_View_FirmDash_PeriodHist;
        return privileges;
      }
    }

    /// <summary>
    /// Routine to change the size of the panel.
    /// </summary>
    private void ChangePanelSize()
    {
      // No periods collapses the panel to nothing, so that scrolling and paint have no empty area.
      if (this._periodDates.Count == 0)
      {
        this._numberPanel.Size = new Size(0, 0);
      }
      else
      {
        // A second band of height VerticalOffset is added only when there are more than twelve
        // periods. With a second band, the width stays at 14 columns: the label column, a gap, and
        // twelve periods, with the totals column at 14 × 80 = 1120. With five periods the width is
        // (5 + 2) × 80 = 560.
        int height = this._periodDates.Count > 12 ? VerticalOffset * 2 : VerticalOffset;
        int width = this._periodDates.Count > 12 ? HorizontalOffset * 14 : (this._periodDates.Count + 2) * HorizontalOffset;
        this._numberPanel.Size = new Size(width, height);
      }
    }

    /// <summary>
    /// Custom painted rendering for the montly period data display.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Paint event arguments.</param>
    private void _numberPanel_Paint(
      object sender,
      PaintEventArgs e)
    {
      for (int i = 0; i < this._periodDates.Count; i++)
      {
        // Labels are drawn in column 0 at the start of each band of twelve. Period indexes 24 and
        // above get no label column of their own and fall past the second band's subtotal.
        if (i == 0 || i == 12)
        {
          this.DrawPeriodData(e.Graphics, 0, i == 0 ? 0 : VerticalOffset,
                              PortletStrings.PeriodHistoryPortlet_Period_Date,
                              PortletStrings.PeriodHistoryPortlet_Produced,
                              PortletStrings.PeriodHistoryPortlet_Adjusted,
                              PortletStrings.PeriodHistoryPortlet_Invoiced,
                              PortletStrings.PeriodHistoryPortlet_Collected,
                              false);
        }
        DateTime date = this._periodDates[i];
        // The stored upper date is taken as the first day of the following period, so one day is
        // subtracted to show the last day of the period itself.
        date = date.AddDays(-1.0); // remove the first day of next month 
        // Rows after the first twelve go to the second band: x is computed as for a single long
        // row and then shifted left by 960 (12 × HorizontalOffset), so period 12 lands at 2 × 80 =
        // 160, level with period 0 in the band above, while y drops by VerticalOffset.
        this.DrawPeriodData(e.Graphics, i <= 11 ? (i + 2) * HorizontalOffset : (i + 2) * HorizontalOffset - 960, i > 11 ? VerticalOffset : 0,
                            date.ToString("d", Formatter.CurrentCulture),
                            Formatter.FormatCurrencyWithoutSymbol(this._produced[i], Formatter.CurrentCulture),
                            Formatter.FormatCurrencyWithoutSymbol(this._adjusted[i], Formatter.CurrentCulture),
                            Formatter.FormatCurrencyWithoutSymbol(this._invoiced[i], Formatter.CurrentCulture),
                            Formatter.FormatCurrencyWithoutSymbol(this._collected[i], Formatter.CurrentCulture),
                            true);
        if (i == this._periodDates.Count - 1 || i == 11)
        {
          // The totals column sits one column right of the last period in its band. After eleven
          // periods (i = 10) it sits at 13 × 80 = 1040. After eighteen periods (i = 17) it sits at
          // 20 × 80 − 960 = 640 in the second band. With i == 11 the first band always closes with
          // its own totals.
          DrawPeriodData(e.Graphics, i <= 11 ? (i + 3) * HorizontalOffset : (i + 3) * HorizontalOffset - 960, i > 11 ? VerticalOffset : 0,
                         PortletStrings.PeriodHistoryPortlet_Totals,
                         i <= 11 ? Formatter.FormatCurrencyWithoutSymbol(SubTotal1(this._produced), Formatter.CurrentCulture) : Formatter.FormatCurrencyWithoutSymbol(SubTotal2(this._produced), Formatter.CurrentCulture),
                         i <= 11 ? Formatter.FormatCurrencyWithoutSymbol(SubTotal1(this._adjusted), Formatter.CurrentCulture) : Formatter.FormatCurrencyWithoutSymbol(SubTotal2(this._adjusted), Formatter.CurrentCulture),
                         i <= 11 ? Formatter.FormatCurrencyWithoutSymbol(SubTotal1(this._invoiced), Formatter.CurrentCulture) : Formatter.FormatCurrencyWithoutSymbol(SubTotal2(this._invoiced), Formatter.CurrentCulture),
                         i <= 11? Formatter.FormatCurrencyWithoutSymbol(SubTotal1(this._collected), Formatter.CurrentCulture) : Formatter.FormatCurrencyWithoutSymbol(SubTotal2(this._collected), Formatter.CurrentCulture),
                         true);
        }
      }
      // The size is reapplied after each paint, so the panel matches whatever data the lists held
      // when painting.
      ChangePanelSize();
    }

    /// <summary>
    /// Method to render period data to the _numberPanel.
    /// </summary>
    /// <param name="g">Graphics object.</param>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <param name="period">Period label.</param>
    /// <param name="produced">Produced amount.</param>
    /// <param name="adjusted">Adjusted amount.</param>
    /// <param name="invoiced">Invoiced amount.</param>
    /// <param name="collected">Collected amount.</param>
    /// <param name="rightAlign">Indicates whether to right align the value.</param>
    private void DrawPeriodData(System.Drawing.Graphics g, int x, int y, string period, string produced, string adjusted, string invoiced, string collected, bool rightAlign)
    {
      int localY = y;
      using (StringFormat stringFormat = new StringFormat())
      {
        stringFormat.Alignment =
          rightAlign ? StringAlignment.Far : StringAlignment.Near;

        using (Font font = new Font(this.Font, FontStyle.Underline))
        {
          // Each call draws five lines 20 pixels apart, starting 20 below y. The last line sits at
          // y + 100, which stays within the 125-pixel band.
          g.DrawString(period, font, Brushes.Black, x, localY += 20, stringFormat);
        }
        g.DrawString(produced, this.Font, Brushes.Black, x, localY += 20, stringFormat);
        g.DrawString(adjusted, this.Font, Brushes.Black, x, localY += 20, stringFormat);
        g.DrawString(invoiced, this.Font, Brushes.Black, x, localY += 20, stringFormat);
        g.DrawString(collected, this.Font, Brushes.Black, x, localY += 20, stringFormat);
      }
    }

    #endregion
  }
}
