/*
 * Exposes the report's print width and watermark settings to a property grid and holds the static
 * helpers that the section and control wrappers share. The clamp functions keep typed sizes and
 * positions within fixed or report-derived limits before they reach ActiveReports. GetSection and
 * GetControl turn an ActiveReports section or control into the matching designer wrapper, pairing
 * it by name with its entry in the custom layout. GetSelections turns a type-descriptor context
 * into the array of selected grid objects, and the string constants feed attribute defaults.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
	internal class DesignerLayout
	{
		#region PropertyDescriptor ---------------------------------------------

		#region General

		[DesignCategory("Category_General"), DesignDescription("Description_General_PrintWidth_Layout"), DesignDisplayName("DisplayName_PrintWidth"), TypeConverter(typeof(DesignerFloatMetricConverter))]
		public float PrintWidth
		{
			get { return CustomReportLayout.FloatRound4(_report.PrintWidth); }
			// Print width is held between 2 and 800.
			set { _report.PrintWidth = FloatRound4(value, 2, 800); }
		}

		#endregion

		#region Appearance

		[DefaultValue(null), DesignCategory("Category_Appearance"), DesignDescription("Description_Appearance_Watermark_Layout"), DesignDisplayName("DisplayName_Watermark"), Editor(typeof(ImageEditor), typeof(UITypeEditor)), ParenthesizePropertyName(true)]
		public Image Watermark
		{
			get { return _report.Watermark; }
			set { _report.Watermark = value; }
		}

		[DefaultValue(PictureAlignment.Center), DesignCategory("Category_Appearance"), DesignDescription("Description_Appearance_Alignment_Layout"), DesignDisplayName("DisplayName_Alignment")]
		public PictureAlignment Alignment
		{
			get { return _report.WatermarkAlignment; }
			set { _report.WatermarkAlignment = value; }
		}

		[DesignCategory("Category_Appearance"), DesignDescription("Description_Appearance_PrintOnPages_Layout"), DesignDisplayName("DisplayName_PrintOnPages")]
		public string PrintOnPages
		{
			get { return _report.WatermarkPrintOnPages; }
			set { _report.WatermarkPrintOnPages = value; }
		}

		[DefaultValue(SizeModes.Clip), DesignCategory("Category_Appearance"), DesignDescription("Description_Appearance_SizeMode_Layout"), DesignDisplayName("DisplayName_SizeMode")]
		public SizeModes SizeMode
		{
			get { return _report.WatermarkSizeMode; }
			set { _report.WatermarkSizeMode = value; }
		}

		#endregion

		#endregion

		internal ActiveReport Report
		{
			get { return _report; }
		}

		internal DesignerLayout(ActiveReport report, LayoutDesigner layoutDesigner)
		{
			_report = report;
			_designer = layoutDesigner.CurrentDesigner;
		}

		/// <summary>
		/// Input outside the range returns the bound itself without passing through
		/// CustomReportLayout.FloatRound4, and only values inside the range are rounded. For
		/// example, with min 0 and max 10, -3 gives 0 and 12 gives 10.
		/// </summary>
		internal static float FloatRound4(float round, float min, float max)
		{
			if (round < min)
			{
				return min;
			}

			if (round > max)
			{
				return max;
			}

			return CustomReportLayout.FloatRound4(round);
		}

		internal static float FloatRound4Height(float height, CustomFormatDesigner designer)
		{
			// The upper bound depends on the input: it is 10 when height is at most 10, and
			// otherwise ten times the report's print height. So 8 stays 8, while 40 against a
			// print height of 3 becomes 30.
			return FloatRound4(height, 0, height <= 10 ? 10 : designer.CustomLayout.Report.GetPrintHeight() * 10);
		}

		internal static float FloatRound4LineWeight(float lineWeight)
		{
			return FloatRound4(lineWeight, 0, 1000);
		}

		internal static float FloatRound4Location(float location)
		{
			// Positions may be negative, down to -10000.
			return FloatRound4(location, -10000, 10000);
		}

		/// <summary>
		/// A multi-selection arrives as an object[] in Instance and is used as it is, while a
		/// single object is wrapped in an array. A null context or an empty array gives null, and a
		/// null Instance gives a one-element array holding null.
		/// </summary>
		internal static object[] GetSelections(ITypeDescriptorContext context)
		{
			object[] selections = null;

			if (context != null)
			{
				object instance = context.Instance;
				var args = instance as object[];
				selections = args ?? new object[] { instance };
			}

			return (selections == null || selections.Length == 0) ? null : selections;
		}

		internal static object GetSection(Section arSection, CustomReportLayout customLayout, LayoutDesigner layoutDesigner)
		{
			// The custom-layout section is looked up by the ActiveReports section name before the
			// section type is known.
			ReportSection csSection = customLayout.Sections[arSection.Name];
			var reportHeader = arSection as ReportHeader;
			if (reportHeader != null)
			{
				return new DesignerSectionReportHeader(reportHeader, csSection, layoutDesigner);
			}

			var groupHeader = arSection as GroupHeader;
			if (groupHeader != null)
			{
				return new DesignerSectionGroupHeader(groupHeader, csSection, layoutDesigner);
			}

			var detail = arSection as Detail;
			if (detail != null)
			{
				return new DesignerSectionDetail(detail, csSection, layoutDesigner);
			}

			var groupFooter = arSection as GroupFooter;
			if (groupFooter != null)
			{
				return new DesignerSectionFooterSection(groupFooter, csSection, layoutDesigner);
			}

			var reportFooter = arSection as ReportFooter;
			if (reportFooter != null)
			{
				return new DesignerSectionFooterSection(reportFooter, csSection, layoutDesigner);
			}

			var pageHeader = arSection as PageHeader;
			// Page headers get DesignerSectionPageHeader only outside subreports and only for
			// invoice, statement or letter layouts. Other page headers fall through to the plain
			// page-section wrapper below, as page footers do.
			if (pageHeader != null)
			{
				if (!customLayout.IsSubReport && (ReportDefinition.IsInvoiceOrStatement(customLayout.ReportType) || ReportDefinition.IsLetterLayout(customLayout.LicenseReportDefinitionGuidValue)))
				{
					return new DesignerSectionPageHeader(pageHeader, csSection, layoutDesigner);
				}
			}

			if (pageHeader != null || arSection is PageFooter)
			{
				return new DesignerSectionPageSection(arSection, csSection, layoutDesigner);
			}

			// Section types not tested above yield null.
			return null;
		}

		internal static object GetControl(ARControl arControl, CustomReportLayout customLayout, LayoutDesigner layoutDesigner)
		{
			// Finds the matching ReportControl by section name and control name; without one, no
			// wrapper is made.
			ReportControl csControl = customLayout.Sections[arControl.SectionName()].Controls[arControl.Name];
			if (csControl == null)
			{
				return null;
			}

			// The type tests run in a fixed order and the first match wins; a control type not
			// listed here yields null.
			var chartControl = arControl as ChartControl;
			if (chartControl != null)
			{
				return new DesignerControlChart(chartControl, csControl, layoutDesigner);
			}

			var label = arControl as Label;
			if (label != null)
			{
				return new DesignerControlLabel(label, csControl, layoutDesigner);
			}

			var line = arControl as Line;
			if (line != null)
			{
				return new DesignerControlLine(line, csControl, layoutDesigner);
			}

			var picture = arControl as Picture;
			if (picture != null)
			{
				return new DesignerControlPicture(picture, csControl, layoutDesigner);
			}

			var richTextBox = arControl as RichTextBox;
			if (richTextBox != null)
			{
				return new DesignerControlRichTextBox(richTextBox, csControl, layoutDesigner);
			}

			var shape = arControl as Shape;
			if (shape != null)
			{
				return new DesignerControlShape(shape, csControl, layoutDesigner);
			}

			var subReport = arControl as SubReport;
			if (subReport != null)
			{
				return new DesignerControlSubReport(subReport, csControl, layoutDesigner);
			}

			var textBox = arControl as TextBox;
			if (textBox != null)
			{
				return new DesignerControlTextBox(textBox, csControl, layoutDesigner);
			}

			return null;
		}

		#region Private

		private readonly ActiveReport _report;
		internal readonly CustomFormatDesigner _designer;

		/// <summary>
		/// Colour strings in the form the Color type converter reads, used as DefaultValue text
		/// such as on the section BackColor.
		/// </summary>
		internal const string Color_Black = "255, 0, 0, 0";
		internal const string Color_Transparent = "0, 255, 255, 255";

		internal const string PaddingEx_Empty = "0, 0, 0, 0";

		#endregion
	}
}
