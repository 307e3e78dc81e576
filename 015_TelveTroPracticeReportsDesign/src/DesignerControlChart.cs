/*
 * Exposes chart appearance settings in the designer by reading and writing them straight through
 * to the wrapped ActiveReports chart control. Setting the chart palette also pushes it down to the
 * chart's series through AdjustSeriesColorPalette. That method either applies one palette to every
 * series or keeps each series' own palette. In both cases only doughnut series end up with a
 * palette, and every other series is set to None.
 */
using System;
using System.ComponentModel;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Chart.Graphics;
namespace TelveTro.Practice.Reports.Design
{
	internal class DesignerControlChart : DesignerControl
	{
		private readonly DataDynamics.ActiveReports.ChartControl _arChart;
		//-----------------------------
		internal DesignerControlChart(DataDynamics.ActiveReports.ChartControl arChart, CustomLayout.ReportControl csChart, LayoutDesigner layoutDesigner)
			: base(arChart, csChart, layoutDesigner)
		{
			_arChart = arChart;
		}
		//-----------------------------
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[DesignCategory("Category_Appearance")]
		[DesignDescription("Description_Appearance_BlackAndWhiteMode_Chart")]
		[DesignDisplayName("DisplayName_BlackAndWhiteMode")]
		public bool BlackAndWhiteMode
		{
			get { return _arChart.BlackAndWhiteMode; }
			set { _arChart.BlackAndWhiteMode = value; }
		}

		[DefaultValue(ColorPalette.Default)]
		[TypeConverter(typeof(ColorPalette))]
		[RefreshProperties(RefreshProperties.All)]
		[DesignCategory("Category_Appearance")]
		[DesignDescription("Description_Appearance_ColorPalette_Chart")]
		[DesignDisplayName("DisplayName_ColorPalette")]
		public ColorPalette ColorPalette
		{
			get { return _arChart.ColorPalette;}
			set 
			{
				_arChart.ColorPalette = value;
                // Runs after the chart palette is assigned, so the series are brought in line with
                // the value just set.
                AdjustSeriesColorPalette(_arChart.Series, value);
			}
		}
		//-----------------------------
		internal static void AdjustSeriesColorPalette(SeriesCollection seriesCollection, ColorPalette? chartPalette = null)
		{
			// A null argument means each series keeps its own palette, and backdrops are left as
			// they are.
			bool useChartPalette = chartPalette != null;
			try
			{
				foreach (Series series in seriesCollection)
				{
					ColorPalette palette = useChartPalette ? (ColorPalette)chartPalette : series.ColorPalette;
					// Clear the series backdrop when the chart palette applies, since a series backdrop overrides the chart's.
					if (series.Backdrop != null && useChartPalette)
					{
						series.Backdrop = null;
					}
					// Only doughnut series keep a palette, so each slice is coloured from it. For
					// example, with chart palette Default, a Doughnut3D series gets Default and a
					// Bar series gets None.
					ColorPalette seriesColorPalette = series.Type == ChartType.Doughnut || series.Type == ChartType.Doughnut3D
                        ? palette // Apply color palette to each pie slice.
                        : ColorPalette.None;
					// Writes only when the value changes, which avoids needless assignments on
					// series that are already correct.
					if (series.ColorPalette != seriesColorPalette)
					{
						series.ColorPalette = seriesColorPalette;
					}
				}
			}
			catch { /* Ignore errors. */	}
		}
	}
}
