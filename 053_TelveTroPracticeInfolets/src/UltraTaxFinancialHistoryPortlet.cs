/*
 * Loads a client's financial values for a range of tax years and shows one chart per financial
 * description in a scrolling panel. RefreshData queues QueryData on the task queue, and its
 * callback runs CreateDataSource and then CreateCharts. CreateDataSource splits the query rows
 * into one table per description, keyed by year label. CreateCharts reads those tables back
 * through the shared DataSource property and replaces the charts recorded in _charts.
 * LabelRenderer formats axis labels and tooltips as currency or as percentages, depending on a
 * flag set on each table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using JetBrains.Annotations;

using ExpressionFactory = TelveTro.PracticeSchema.Entities;
using DataExpression = TelveTro.Common.DataService.Expression;
using AbsoluteGlossaryString = TelveTro.Practice.Resources.Strings;



namespace TelveTro.Practice.Infolets
{
	[Portlet]
	public class UltraTaxFinancialHistoryPortlet : ClientPortletBase
	{
		private IContainer components;
		private FlowLayoutPanel _flowPanel;
		private Label _disclaimerLabel;

		/// <summary>
		/// Rebuilt on every refresh. It holds one table per description, named after that
		/// description, with a year-label column and a value column.
		/// </summary>
		private  DataSet DataSource {get; set;}

		private readonly BackgroundTaskQueue _taskQueue = new BackgroundTaskQueue();
		/// <summary>
		/// Records only the charts this class added, so a refresh removes those and leaves other
		/// panel controls alone.
		/// </summary>
		private readonly List<UltraChart> _charts = new List<UltraChart>();
		

		public UltraTaxFinancialHistoryPortlet()
		{
			InitializeComponent();
		}

		public static string PortletName
		{
			get
			{
				return AbsoluteGlossaryString.UltraTaxFinancialHistoryPortlet_PortletName;
			}
		}

		#region Base logic
		public override void RefreshData()
		{
			base.RefreshData();
			ThrobberVisible = true;

			_taskQueue.CancelAllTasksAsync();
			// CreateCharts must follow CreateDataSource because it reads DataSource. The throbber
			// is hidden only once the new charts are in the panel.
			_taskQueue.EnqueueSkippableFunction(
				QueryData,
				queryResult =>
				{
					CreateDataSource(queryResult);
					CreateCharts();
					ThrobberVisible = false;
				});
		}

		private void CreateDataSource(DataTable queryResult)
		{
			DataSource = new DataSet { Locale = CultureInfo.InvariantCulture };

			if (queryResult.Rows.Count == 0)
			{
				return;
			}

			// The latest year with a value is the one whose axis label gets the asterisk that the
			// disclaimer label explains.
			var latestYear = queryResult.AsEnumerable().Where(row => !row.IsNull(ClientFinancialDataEntity.FinancialValue))
				.Max(row => row.Field<int>(ClientFinancialDataEntity.TaxYear));

			string lastDescription = string.Empty;
			DataTable thisTable = null;
			foreach (DataRow row in queryResult.AsEnumerable())
			{
				string thisDescription = row.Field<string>(ClientFinancialDataDescriptionEntity.Description);
				bool isPercentage = row.Field<string>(ClientFinancialDataDescriptionEntity.FinancialValueFormat).Contains("Percent");

				// Rows arrive ordered by description key and then year, so each description
				// normally comes as one run, and a change of description starts a new table. The
				// percentage flag comes from the row that creates the table.
				if (thisTable == null || (thisDescription != lastDescription && !DataSource.Tables.Contains(thisDescription)))
				{
					lastDescription = thisDescription;

					thisTable = DataSource.Tables.Add(thisDescription);
					thisTable.Columns.Add(ClientFinancialDataEntity.TaxYear, typeof(string));
					thisTable.Columns.Add(ClientFinancialDataEntity.FinancialValue, ClientFinancialDataEntity.FinancialValue.Type);
					thisTable.PrimaryKey = new[] { thisTable.Columns[ClientFinancialDataEntity.TaxYear] };

					if (isPercentage)
					{
						thisTable.ExtendedProperties.Add("isPercentage", true);
					}
				}

				// The year label is the table's primary key. For example, if 2024 is the latest
				// year, 2024 gives "2024*" and 2023 gives "2023".
				string yearString = row.Field<int>(ClientFinancialDataEntity.TaxYear) == latestYear
					? new DateTime(row.Field<int>(ClientFinancialDataEntity.TaxYear), 1, 1).ToString("yyyy", Formatter.CurrentCulture) + "*"
					: new DateTime(row.Field<int>(ClientFinancialDataEntity.TaxYear), 1, 1).ToString("yyyy", Formatter.CurrentCulture);
				// Percentage values are stored as fractions and scaled here, so 0.125 becomes
				// 12.5. LabelRenderer divides by 100 again before formatting.
				decimal value = isPercentage
					? 100 * row.Field<decimal>(ClientFinancialDataEntity.FinancialValue)
					: row.Field<decimal>(ClientFinancialDataEntity.FinancialValue);
				// A second row for the same year label overwrites the first one's value instead of
				// adding a duplicate key.
				DataRow recordRow = thisTable.Rows.Find(yearString);
				if (recordRow == null)
				{
					thisTable.Rows.Add(yearString, value);
				}
				else
				{
					recordRow.SetField(ClientFinancialDataEntity.FinancialValue, value);
					recordRow.EndEdit();
				}
			}
		}

		private DataTable QueryData()
		{
			// Each DigitKey up to 5 becomes an offset of DigitKey minus 4, so DigitKey 5 gives +1
			// and DigitKey 0 gives -4.
			var offset = new FieldReference("offset");
			var offsets = ExpressionFactory.Digit
				.Restrict(Fields.DigitKey <= 5)
				.Extend(
					offset,
					Fields.DigitKey - 4);

			var topYear = new FieldReference("max_year");
			// The summary has no grouping fields, so it yields the client's highest integration
			// application year as max_year, and each offset added to it gives a TaxYear. The left
			// join keeps year and description pairs with no stored value, and Coalesce turns their
			// missing value into 0.
			var query = offsets
				.Join(ExpressionFactory.ClientFinancialData
					.Join(ExpressionFactory.IntegrationApplication, Fields.IntegrationApplicationKey)
					.Restrict(Fields.ClientKey == ClientKey)
					.SummarizeBy(
						Enumerable.Empty<FieldReference>(),
						topYear.DefinedAs(DataExpression.Max(Fields.IntegrationApplicationYear))))

				.Extend(
					Fields.TaxYear,
					topYear + offset)
				.DropAllBut(Fields.TaxYear)
				.Join(ExpressionFactory.ClientFinancialDataDescription)
				.LeftJoin(ExpressionFactory.ClientFinancialData
					.Restrict(Fields.ClientKey == ClientKey)
					.DropAllBut(Fields.TaxYear, Fields.FinancialValue, Fields.ClientFinancialDataDescriptionKey),
					Fields.TaxYear, Fields.ClientFinancialDataDescriptionKey)
				.Redefine(Fields.FinancialValue, DataExpression.Coalesce(Fields.FinancialValue, 0m));

			// CreateDataSource relies on this order to group rows by description.
			var ordering = new[]
						{
							DataExpression.Ascending(Fields.ClientFinancialDataDescriptionKey),
							DataExpression.Ascending(Fields.TaxYear)
						};
			DataTable rawData = ServiceManager.CurrentDataService.QueryTable("data", query, ordering);
			PreferPercentageDecimalValues(rawData);
			return rawData;
		}

		/// <summary>
		/// When one description has rows in both "Percentage" and "PercentageDecimal" format, the
		/// "Percentage" rows are deleted, so only the decimal form reaches the charts.
		/// </summary>
		private static void PreferPercentageDecimalValues(DataTable table)
		{
			var descriptionFormat = new Dictionary<string, bool[]>();

			foreach (DataRow row in table.AsEnumerable())
			{
				var format = row.Field<string>(ClientFinancialDataDescriptionEntity.FinancialValueFormat);
				var description = row.Field<string>(ClientFinancialDataDescriptionEntity.Description);
				var isPercentage = format == "Percentage";
				var isPercentageDecimal = format == "PercentageDecimal";

				if (isPercentage || isPercentageDecimal)
				{
					// flags[0] records that a "Percentage" row was seen and flags[1] that a
					// "PercentageDecimal" row was seen. Only when both are true are rows removed.
					bool[] flags;
					if (!descriptionFormat.TryGetValue(description, out flags))
					{
						descriptionFormat.Add(description, new[] {isPercentage, isPercentageDecimal});
					}
					else if (isPercentage)
					{
						flags[0] = true;
					}
					else
					{
						flags[1] = true;
					}			
				}
			}

			foreach (var row in descriptionFormat)
			{
				if (row.Value[0] && row.Value[1])
				{
					var rows = table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
						ClientFinancialDataDescriptionEntity.Description, row.Key,
						ClientFinancialDataDescriptionEntity.FinancialValueFormat, "Percentage"));

					foreach (DataRow removingRow in rows)
					{
						removingRow.Delete();
					}
				}
			}

			// Committing the deletions drops the rows from the table. Without this, deleted rows
			// would stay in Rows and reading their fields in CreateDataSource would throw.
			table.AcceptChanges();
		}

		private void CreateCharts()
		{
			// Remove previous charts
			foreach (var chart in _charts)
			{
				_flowPanel.Controls.Remove(chart);
			}
			_charts.Clear();

			foreach (DataTable table in DataSource.Tables)
			{
				// Skips descriptions whose values are all zero, such as those filled entirely by
				// Coalesce.
				DataRow[] nonZeroRows = table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} <> 0", 
					ClientFinancialDataEntity.FinancialValue));
				if (nonZeroRows.Length == 0)
				{
					continue;
				}

				// One renderer answers both the "<custom>" axis label format and the "<TOOLTIP>"
				// tooltip format through these LabelHash keys.
				var renderer = new LabelRenderer { ChartDataSource = table };
				var chart = new UltraChart
				{
					DataSource = table,
					Text = table.TableName,
					EmptyChartText = "No data available",
					LabelHash = new Hashtable
					{
						{"custom", renderer},
						{"TOOLTIP", renderer},
					},
					AcceptsFocus = false
				};

				// A custom skin with six fixed colours.
				chart.ColorModel.ModelStyle = ColorModels.CustomSkin;
				chart.ColorModel.Skin.PEs.Add(new Infragistics.UltraChart.Resources.Appearance.PaintElement(Color.FromArgb(255, 0, 64, 128)));
				chart.ColorModel.Skin.PEs.Add(new Infragistics.UltraChart.Resources.Appearance.PaintElement(Color.FromArgb(255, 192, 128, 0)));
				chart.ColorModel.Skin.PEs.Add(new Infragistics.UltraChart.Resources.Appearance.PaintElement(Color.FromArgb(255, 128, 0, 64)));
				chart.ColorModel.Skin.PEs.Add(new Infragistics.UltraChart.Resources.Appearance.PaintElement(Color.FromArgb(255, 0, 128, 64)));
				chart.ColorModel.Skin.PEs.Add(new Infragistics.UltraChart.Resources.Appearance.PaintElement(Color.FromArgb(255, 64, 0, 128)));
				chart.ColorModel.Skin.PEs.Add(new Infragistics.UltraChart.Resources.Appearance.PaintElement(Color.FromArgb(255, 0, 128, 192)));

				// Clicking a chart moves focus to the panel, as clicking the panel itself does,
				// since the chart is set not to accept focus.
				chart.Click += delegate { _flowPanel.Focus(); };
				chart.TitleTop.Text = table.TableName;
				chart.TitleTop.HorizontalAlign = StringAlignment.Center;
				chart.TitleTop.Font = new Font("Microsoft Sans Serif", 10);
				chart.Tooltips.Format = TooltipStyle.Custom;
				chart.Tooltips.FormatString = "<TOOLTIP>";
				chart.BarChart.NullHandling = NullHandling.DontPlot;
				chart.Data.ZeroAligned = true;

				SetFormat(chart);

				_charts.Add(chart);
				_flowPanel.Controls.Add(chart);
			}
		}

		/// <summary>
		/// Hides the Y axis and all gridlines, and hands X axis labels to the renderer under the
		/// "custom" key.
		/// </summary>
		private static void SetFormat(UltraChart chart)
		{	
			chart.Axis.Y.Visible = false;
			chart.Axis.Y.MajorGridLines.Visible = false;
			chart.Axis.X.MajorGridLines.Visible = false;
			chart.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
			chart.Axis.X.Labels.ItemFormat = AxisItemLabelFormat.Custom;
			chart.Axis.X.Labels.ItemFormatString = "<custom>";
		}

		private class LabelRenderer : IRenderLabel
		{
			[NotNull]
			public DataTable ChartDataSource { get; set; }

			/// <summary>
			/// Tooltip requests return the value formatted as currency, or as a percentage with the
			/// stored value divided by 100. Axis labels also check for a null value and show zero
			/// percentages as blank.
			/// </summary>
			public string ToString(Hashtable context)
			{
				if ("TOOLTIP" == context["RENDER_KEYWORD"] as string)
				{
					if (!ChartDataSource.ExtendedProperties.Contains("isPercentage"))
					{
						return Formatter.FormatCurrency(Convert.ToDecimal(context["DATA_VALUE"], Formatter.CurrentCulture), Formatter.CurrentCulture);
					}

					return Formatter.FormatPercent(Convert.ToDecimal(context["DATA_VALUE"], Formatter.CurrentCulture) / 100m, Formatter.CurrentCulture, 1);
				}

				// DATA_ROW indexes into the chart's table, and column 1 is the value column in the
				// order CreateDataSource adds them.
				if (ChartDataSource.Rows[(int) context["DATA_ROW"]].IsNull(1))
				{
					return "Unknown";
				}

				if (ChartDataSource.ExtendedProperties.Contains("isPercentage"))
				{
					decimal value = Convert.ToDecimal(context["DATA_VALUE"], Formatter.CurrentCulture);
					// A zero percentage gets an empty axis label, while a zero currency value is
					// still formatted.
					if (value == 0)
					{
						return string.Empty;
					}
					// For example, 12.5 is passed as 0.125 with 1 as the last argument.
					return Formatter.FormatPercent(value / 100m, Formatter.CurrentCulture, 1);
				}

				return Formatter.FormatCurrency(Convert.ToDecimal(context["DATA_VALUE"], Formatter.CurrentCulture), Formatter.CurrentCulture);
			}
		}
		#endregion Base logic
		#region PortletDefinition

		/// <summary>
		/// The portlet is offered only when the brand id equals "CS".
		/// </summary>
		public static bool IsAvailable => BrandManager.BrandId == "CS";

		public static Hashtable ContextPrivileges
		{
			get
			{
				// Maps the "Client" context to the privilege needed to view this portlet.
				var privileges = new Hashtable();
				privileges["Client"] = Privileges.CSP_View_ClientDash_UTRetHist;
				return privileges;
			}
		}
		#endregion
		
		private void FlowPanelOnClick(object sender, EventArgs eventArgs)
		{
			_flowPanel.Focus();
		}

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The last SetChildIndex call leaves the panel at index 0 and the label at index 1.
		/// WinForms docks higher indexes first, so the label takes the bottom strip and the panel
		/// fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			_flowPanel = new FlowLayoutPanel();
			_disclaimerLabel = new Label();
			SuspendLayout();
			// 
			// _flowPanel
			// 
			_flowPanel.AutoScroll = true;
			_flowPanel.Dock = DockStyle.Fill;
			_flowPanel.Location = new Point(0, 0);
			_flowPanel.Name = "_flowPanel";
			_flowPanel.Size = new Size(920, 523);
			_flowPanel.TabIndex = 0;
			_flowPanel.Click += FlowPanelOnClick;
			// 
			// _disclaimerLabel
			// 
			_disclaimerLabel.AutoSize = true;
			_disclaimerLabel.Dock = DockStyle.Bottom;
			_disclaimerLabel.Location = new Point(0, 523);
			_disclaimerLabel.Name = "_disclaimerLabel";
			_disclaimerLabel.Size = new Size(347, 13);
			_disclaimerLabel.TabIndex = 0;
			_disclaimerLabel.Text = "* Figures projected using calculated Tax Projection Worksheet amounts.";
			// 
			// UltraTaxFinancialHistoryPortlet
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_flowPanel);
			Controls.Add(_disclaimerLabel);
			Name = "UltraTaxFinancialHistoryPortlet";
			Size = new Size(920, 536);
			Controls.SetChildIndex(_disclaimerLabel, 0);
			Controls.SetChildIndex(_flowPanel, 0);
			ResumeLayout(false);
		}

		#endregion
	}


	#region Prerequisites

	/// <summary>
	/// Takes a tuple of an int, filter arguments and a flag as input, and produces a DataTable as
	/// output.
	/// </summary>
	internal class WorkQueueAsyncOperation : AsyncOperationEx<
		Tuple<int, ApplyFilterEventArgs, bool>,
		DataTable>
	{
		public WorkQueueAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
		}

		protected override void DoWork()
		{
			// Passes the three tuple items to WorkQueueData.Get with the current data service and
			// stores the returned table in Output.
			Output = WorkQueueData.Get(ServiceManager.CurrentDataService, Input.Item1, Input.Item2, Input.Item3);
		}
	}

	#endregion Prerequisites
}
