/*
 * Declares the flag and kind enums used to format report text boxes, helpers of the nested
 * paper-size utility, and the callback shapes used when visiting controls. The routing sheet
 * helper maps a resized control, by its "Section.Control" name, to the header control, value
 * control and field name beside it. It passes each of these to ShiftAndShrinkAdjacentTextBox and
 * caches the first returned left and width per value control in the caller's dictionary.
 * GetColumnBoundaryInfo moves controls of a multi-column page header or detail into their column,
 * and the rest compute page width and compare margins.
 */
using System;
using System.Collections.Generic;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		#region Enum FormatOption

		/// <summary>
		/// Values are powers of two so options combine, e.g. AlignRight | Underline = 6, and None =
		/// 0 means no option.
		/// </summary>
		[Flags]
		internal enum FormatOption
		{
			None = 0,
			AlignDecimals = 1,
			AlignRight = 2,
			Underline = 4,
			CantGrow = 8,
			Hidden = 16
		}

		#endregion Enum FormatOption

		#region Enum FormatType

		internal enum FormatType
		{
			Date,
			DecPos,
			Decimal,
			Currency,
			Text
		}

		#endregion Enum FormatType

		#region Class PaperSizeUtility

		private partial class PaperSizeUtility
		{
			/// <summary>
			/// A main layout matches group header and project header controls; a subreport matches
			/// only the detail task order control. Any other name leaves the list empty, so the
			/// method changes nothing.
			/// </summary>
			private static void ShiftAndShrinkAdjacentTextBoxesForRoutingSheet(CustomReportLayout customLayout, ARControl control, Dictionary<string, Tuple<float, float>> originalRoutingSheetLeftWidth,
			                                                                  float adjustControlWidth)
			{
				// Each tuple holds the header control name, the adjacent value control name and
				// the field name, in the order read in the loop below.
				List<Tuple<string, string, string>> headerIdDescriptionAdjacentList = new List<Tuple<string, string, string>>();
				string sectionNameDotControlName = ReportExtensionMethods.SectionNameDotControlName(control);


				if (!customLayout.IsSubReport)
				{
					if (sectionNameDotControlName == "GroupHeader1.GroupHeader1_GroupBy")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_GroupBy_", "GroupHeader1_ID", "[Group ID(1)]"));
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_GroupBy_", "GroupHeader1_DescOnly", "[Group Description(1)]"));
					}
					else if (sectionNameDotControlName == "GroupHeader2.GroupHeader2_GroupBy")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_GroupBy_", "GroupHeader2_ID", "[Group ID(2)]"));
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_GroupBy_", "GroupHeader2_DescOnly", "[Group Description(2)]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectNumber_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_ID", "ProjectNumber_Value", "[Project project number(Project)]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectTemplate_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("[Singular Term(Project)]", "ProjectTemplate_Value", "[Description(Project project template(Project))]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectDescription_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_Description", "ProjectDescription_Value", "[Description(Project)]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectDepartment_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("[Singular Term(Staff:Department)]", "ProjectDepartment_Value", "[Department description(Project department(Project))]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectResponsible_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("[Singular Term(Project:Responsible)]", "ProjectResponsible_Value", "[ID(Project responsible  staff(Project))]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectAssigned_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("[Singular Term(Project:Assigned)]", "ProjectAssigned_Value", "[Project assigned staff id list(Project)]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectPriority_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_Priority", "ProjectPriority_Value", "[Description(Project priority(Project))]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectTracking_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_Tracking", "ProjectTracking_Value", "[Description(Project tracking description(Project))]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3A.ProjectNotes_Text")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Formula_Project_Notes", "ProjectNotes_Value", "[Project comments(Project)]"));
					}
					else if (sectionNameDotControlName == "GroupHeader3B.TaskHeader_Order")
					{
						headerIdDescriptionAdjacentList.Add(Tuple.Create("Header_Order", "TaskHeader_Activity", "[Singular Term(Activity)]"));
					}
				}
				else if (sectionNameDotControlName == "Detail.TaskOrder")
				{
					headerIdDescriptionAdjacentList.Add(Tuple.Create("[Task completion order(Task)]", "TaskActivity", "[Description(Task activity(Task))]"));
				}

				string sectionName = ReportExtensionMethods.SectionName(control);
				// Only GroupHeader3A gets extra expansion, 0.0625 for the text and 0.1875 for the
				// value; every other section gets 0.
				float originalTextExpand = sectionName == "GroupHeader3A" ? 0.0625f : 0f;
				float originalValueExpand = sectionName == "GroupHeader3A" ? 0.1875f : 0f;

				foreach (var headerIdDescriptionAdjacent in headerIdDescriptionAdjacentList)
				{
					string headerControlName = headerIdDescriptionAdjacent.Item1;
					string valueControlName = headerIdDescriptionAdjacent.Item2;
					string accessFieldName = headerIdDescriptionAdjacent.Item3;

					Tuple<float, float> leftWidthInfo;
					// The key joins section and value control, e.g.
					// "GroupHeader3A.ProjectNumber_Value".
					string key = sectionName + "." + valueControlName;

					// When the key is absent, leftWidthInfo stays null, so the callee sees that no
					// original left and width are known yet.
					originalRoutingSheetLeftWidth.TryGetValue(key, out leftWidthInfo);
					Tuple<float, float> newLeftWidthInfo = ShiftAndShrinkAdjacentTextBox(customLayout, control.Width, originalTextExpand, originalValueExpand, adjustControlWidth, sectionName, control.Name, headerControlName, valueControlName, accessFieldName, leftWidthInfo);
					
					// Only the first result for a key is stored and existing entries are never
					// replaced, so the original position carries over to later adjustments.
					if (leftWidthInfo == null && newLeftWidthInfo != null)
					{
						originalRoutingSheetLeftWidth.Add(key, newLeftWidthInfo);
					}
				}
			}

			/// <summary>
			/// Unless there are several columns, the section is the page header or detail, and the
			/// control is not the firm control, it returns (0, adjustPrintWidth). Otherwise it
			/// takes the first original column that fully contains the control and returns that
			/// column's current left with a scaled width. A control that spans columns also falls
			/// through to (0, adjustPrintWidth).
			/// </summary>
			private static Tuple<float, float> GetColumnBoundaryInfo(Section section, ARControl control, float adjustPrintWidth, List<Tuple<float, float>> originalColumnBoundaryList, List<Tuple<float, float>> currentColumnBoundaryList)
			{
				int originalColumnCount = originalColumnBoundaryList.Count;

				if (originalColumnCount > 1)
				{
					if ((section is PageHeader || section is Detail) &&
						ReportExtensionMethods.SectionNameDotControlName(control) != "PageHeader.PageHeader_Firm")
					{
						for (int rTColumn = 1; rTColumn <= originalColumnCount; rTColumn++)
						{
							float controlRight = control.Left + control.Width;
							Tuple<float, float> originalColumnBoundary = originalColumnBoundaryList[rTColumn - 1];

							if (originalColumnBoundary.Item1 <= control.Left && controlRight <= originalColumnBoundary.Item2)
							{
								// With 3 columns, a width of 6 and the control in column 2, this
								// gives 6 / 3 * 2 = 4, which is then rounded by FloatRound5.
								adjustPrintWidth = adjustPrintWidth / originalColumnCount * rTColumn;
								float leftPosition = currentColumnBoundaryList[rTColumn - 1].Item1;

								return Tuple.Create(leftPosition, CustomReportLayout.FloatRound5(adjustPrintWidth));
							}
						}
					}
				}

				return Tuple.Create(0f, adjustPrintWidth);
			}

			/// <summary>
			/// Page width is the print width plus the left and right margins.
			/// </summary>
			private static float CalculatePageWidth(ActiveReport activeReport)
			{
				Margins margins = activeReport.PageSettings.Margins;

				return activeReport.PrintWidth + margins.Left + margins.Right;
			}

			/// <summary>
			/// Portrait compares against the paper width, landscape against the paper height. It
			/// returns true only when the rounded difference is negative, that is when the page is
			/// wider than that paper side.
			/// </summary>
			private static bool ShouldHaveCustomPaperKind(ActiveReport activeReport, bool isPortrait, float pageWidth)
			{
				PageSettings pageSettings = activeReport.PageSettings;
				float widthDiff = isPortrait ? pageSettings.PaperWidth - pageWidth : pageSettings.PaperHeight - pageWidth;

				return CustomReportLayout.FloatRound5(widthDiff) < 0;
			}

			/// <summary>
			/// Expands one value into four equal margins so it can be compared side by side.
			/// </summary>
			private static bool MarginsEqual(Margins m1, float margins)
			{
				return MarginsEqual(m1, new Margins(margins, margins, margins, margins));
			}

			private static bool MarginsEqual(Margins m1, Margins m2)
			{
				// Uses exact float equality with no tolerance.
				return m1.Top.Equals(m2.Top) && m1.Bottom.Equals(m2.Bottom) && m1.Left.Equals(m2.Left) && m1.Right.Equals(m2.Right);
			}
		}

		#endregion Class PaperSizeUtility
		
		#region Delegates

		/// <summary>
		/// Callback shapes for visiting every control, every text box or every chart control of a
		/// layout.
		/// </summary>
		private delegate void ForeachControlDelegate(ReportControl csControl, object parameter);

		private delegate void ForeachTextBoxDelegate(TextBox textBox);

		private delegate void ForeachChartControlDelegate(ChartControl chartControl);

		#endregion Delegates
	}
}
