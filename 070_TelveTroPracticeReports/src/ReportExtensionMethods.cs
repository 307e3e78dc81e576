/*
 * Extension helpers for an ActiveReports layout designer, its WinForms dialogs and an Infragistics
 * tree. Report helpers walk every control in every section to check names, count control types and
 * make sure a text box cannot be deleted while another property's formula still refers to it by
 * "{Section.Control}". A formula is kept in a TextBox's Tag and its display text in Text, and the
 * deletion check reads it back from Tag. The dialog-sizing helpers share one DPI percentage,
 * cached in a static field the first time any control asks, to scale pixel constants.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports
{
	public static class ReportExtensionMethods
	{
		internal static bool IsLandscape(this ActiveReport report)
		{
			return report.PageSettings.Orientation == PageOrientation.Landscape;
		}

		internal static float GetPaperHeight(this ActiveReport report)
		{
			// In landscape the paper's height is its PaperWidth. For example, 8.5 by 11 paper
			// gives 8.5, and GetPrintHeight then subtracts margins of 1 and 1 to give 6.5.
			return report.IsLandscape() ? report.PageSettings.PaperWidth : report.PageSettings.PaperHeight;
		}

		public static float GetPrintHeight(this ActiveReport report)
		{
			return report.GetPaperHeight() - report.PageSettings.Margins.Top - report.PageSettings.Margins.Bottom;
		}

		/// <summary>
		/// Walks each section's PrintWhen, then each control's PrintWhen, then each text box's
		/// formula in Tag, and returns the first conflict message or null if none is found. When
		/// the optional callback is given, it is called with each looked-up object and a label
		/// before that object is used.
		/// </summary>
		public static string ValidateSelectedForDeletion(this ActiveReport report, [NotNull] CustomReportLayout customLayout, [NotNull] ReadOnlyCollection<TextBox> arTextBoxSelections, Action<object, string, string> ValidateSelectedForDeletion_IT326250 = null)
		{
			bool isTraced = ValidateSelectedForDeletion_IT326250 != null;
			foreach (Section arSection in report.Sections) {
				ReportSection customSection = customLayout.Sections[arSection.Name];
				if (isTraced) {
					ValidateSelectedForDeletion_IT326250(customSection, "Section", arSection.Name);
				}

				string resultMessage = ValidateTextBoxSelectionsForDeletion(arTextBoxSelections, customSection.PrintWhen, arSection, null, "PrintWhen");
				if (resultMessage != null) {
					return resultMessage;
				}

				if (isTraced) {
					ValidateSelectedForDeletion_IT326250(arSection.Controls, "Section.Controls", null);
					ValidateSelectedForDeletion_IT326250(customSection.Controls, "Section.Controls#2", null);
				}

				foreach (ARControl arControl in arSection.Controls) {
					ReportControl control = customSection.Controls[arControl.Name];
					if (isTraced) {
						ValidateSelectedForDeletion_IT326250(control, "Control", arControl.Name);
					}

					resultMessage = ValidateTextBoxSelectionsForDeletion(arTextBoxSelections, control.PrintWhen, arSection, arControl, "PrintWhen");
					if (resultMessage != null) {
						return resultMessage;
					}

					var arTextBox = arControl as TextBox;
					if (arTextBox != null) {
						if (isTraced) {
							ValidateSelectedForDeletion_IT326250(arTextBox.Tag, "TextBox.OutputValue", null);
						}
						resultMessage = ValidateTextBoxSelectionsForDeletion(arTextBoxSelections, (string) arTextBox.Tag, arSection, arControl, "OutputValue");
						if (resultMessage != null) {
							return resultMessage;
						}
					}
				}
			}
			return null;
		}

		private static string ValidateTextBoxSelectionsForDeletion([NotNull] ReadOnlyCollection<TextBox> arTextBoxSelections, [NotNull] string formulaText, [NotNull] Section arSection, [CanBeNull] ARControl arControl, [NotNull] string propertyName)
		{
			// Only formulas that CustomFormula reports as referencing are searched for tokens. For
			// a selected box Amount in Detail, the token sought is "{Detail.Amount}", and the
			// property path in the message reads "Detail.PrintWhen" when no control is passed.
			if (CustomFormula.ContainsReferencingFormula(formulaText)) {
				foreach (TextBox arTextBox in arTextBoxSelections) {
					string sectionDotControlName = arTextBox.SectionNameDotControlName();
					if (formulaText.Contains("{" + sectionDotControlName + "}")) {
						return StringFormatter.Format(ReportStrings.ErrorFormat_CannotDeleteSelectionReferencedByProperty, sectionDotControlName, arSection.Name + (arControl == null ? string.Empty : "." + arControl.Name) + "." + propertyName);
					}
				}
			}

			return null;
		}

		public static bool ValidateControlName(this ActiveReport report, string controlName)
		{
			// A valid name is non-empty, a language-independent identifier, and unused by any
			// control in any section. The comparison is case-sensitive.
			return !(string.IsNullOrEmpty(controlName) || !CodeGenerator.IsValidLanguageIndependentIdentifier(controlName)) && !report.Controls().Any(c => c.Name == controlName);
		}

		public static int CountControlType(this ActiveReport report, Type controlType)
		{
			// The type must match exactly, so controls of a subclass are not counted.
			return report.Controls().Count(c => c.GetType() == controlType);
		}

		public static bool ContainsControlType(this ActiveReport report, Type controlType)
		{
			return report.Controls().Any(c => c.GetType() == controlType);
		}

		public static string CreateNewControlName(this ActiveReport report, Type type)
		{
			// Takes the third dot-separated segment of the full type name, so
			// "DataDynamics.ActiveReports.TextBox" yields "TextBox". Candidates then run TextBox,
			// TextBox1, TextBox2 and so on until ValidateControlName accepts one.
			string newNameBase = type.ToString().Split('.')[2];
			string newName = newNameBase;

			int i = 1;
			while (!ValidateControlName(report, newName)) {
				newName = newNameBase + InvariantCulture.ToString(i);
				i++;
			}

			return newName;
		}

		/// <summary>
		/// Yields controls lazily, in section order and then control order. It is the single source
		/// for the name and type queries above.
		/// </summary>
		private static IEnumerable<ARControl> Controls(this ActiveReport report)
		{
			foreach (Section section in report.Sections) {
				foreach (ARControl control in section.Controls) {
					yield return control;
				}
			}
		}

		internal static void Generate(this ActiveReport report, string documentName, bool syncDocument = false)
		{
			report.Document.Name = documentName;
			// Clears the printer name before running, and syncDocument is passed straight to Run.
			report.Document.Printer.PrinterName = string.Empty;

			report.Run(syncDocument);
		}

		internal static void SetPrinterPaperKind(this Document document, System.Drawing.Printing.PaperKind paperKind)
		{
			// If the printer rejects the paper kind with an ApplicationException, the call returns
			// silently and the paper kind is left as it was.
			try {
				document.Printer.PaperKind = paperKind;
			}
			catch (ApplicationException) {
				// irrecoverable at this point
			}
		}

		public static Section Section(this ARControl arControl)
		{
			// The control's parent is cast to Section, so a control whose parent is not a Section
			// throws InvalidCastException.
			return (Section) arControl.Parent;
		}

		public static string SectionName(this ARControl arControl)
		{
			return arControl.Section().Name;
		}

		public static string SectionNameDotControlName(this ARControl arControl)
		{
			return StringFormatter.Format("{0}.{1}", arControl.SectionName(), arControl.Name);
		}

		public static Control CreateInstance(this Control control)
		{
			Type type = control.GetType();
			// Asks for a new instance of the control's runtime type through
			// BindingFlags.CreateInstance with no arguments. Any result that is not a Control ends
			// in InvalidOperationException.
			if (ReportExtensionReflectionMethods.InvokeMember(type, control, string.Empty, BindingFlags.CreateInstance, null) is Control newControl)
				return newControl;

			throw new InvalidOperationException();
		}

		private static int dpiPercent;

		private static int DpiPercent(this Control control)
		{
			// Zero means not yet measured. The first control to call this fixes the value for
			// every later caller and every form.
			if (dpiPercent == 0) {
				using (Graphics g = control.CreateGraphics()) {
					// dpiPercent -- is a percentage value derived from graphics.DpiX: 96 (normal) = 100; 120 (large) = 125
					dpiPercent = Convert.ToInt32(g.DpiX / 0.96);
				}
			}
			return dpiPercent;
		}

		private static int AdjustPerDpi(this Control control, int normal)
		{
			// Integer math truncates. At 125 percent, a normal value of 10 becomes 1250 / 100 =
			// 12, and 8 becomes 10.
			return (control.DpiPercent() * normal) / 100;
		}

		public static bool IsNormalDpi(this Control control)
		{
			return control.DpiPercent() == 100;
		}

		internal static void InvokeSafely(this Control control, MethodInvoker method)
		{
			if (!control.IsHandleCreated)
				// The user is no longer waiting for a response...
				return;

			// InvokeRequired implies IsHandleCreated; we never return from the above if IsHandleCreated is false
			control.Invoke(method);
		}

		/// <summary>
		/// Clears rows, relations and extended properties, then disposes the set.
		/// </summary>
		internal static void ClearAndDispose(this DataSet dataSet)
		{
			dataSet.Clear();
			dataSet.Relations.Clear();

			// .Clear() on a table doesn't clear foreign-key constraints? SqlDataAdapter.Fill() will throw an exception if the condition below isn't handled
			if (dataSet.Tables.Count > 0
				&& dataSet.Tables.Cast<DataTable>().Max(dt => dt.Constraints.Cast<Constraint>().Where(c => !(c is UniqueConstraint)).Count()) == 0)
				dataSet.Tables.Clear(); // do not dispose them -- must unsubscribe from Disposed events

			dataSet.ExtendedProperties.Clear(); // does not dispose the contents
			dataSet.Dispose();	// return all the memory now if possible...
		}

		public static string GetReportTypeDescription(this ReportType reportType, Guid? licenseGuid = default)
		{
			return ReportDefinition.GetReportTypeDescription(reportType, Formatter.CurrentUICulture, licenseGuid);
		}

		public static void AdjustWidthPerTableLayoutPanel([NotNull] this Form form, [NotNull] TableLayoutPanel tableLayoutPanel)
		{
			form.AdjustWidthPerTableLayoutPanels(new List<TableLayoutPanel> { tableLayoutPanel }.AsReadOnly());
		}

		/// <summary>
		/// Rows that are AutoSize and hold a control with the expanded minimum size are pinned to
		/// an absolute height while the form width is set. Once the new width is applied, those
		/// rows are returned to AutoSize.
		/// </summary>
		public static void AdjustWidthPerTableLayoutPanels([NotNull] this Form form, [NotNull] ReadOnlyCollection<TableLayoutPanel> tableLayoutPanels)
		{
			int maximumWidth = 0;

			Size minimumSizeExpanded = new Size(0, 24);
			var controlsToAutosize = new Dictionary<Control, TableLayoutPanel>();
			foreach (TableLayoutPanel tableLayoutPanel in tableLayoutPanels) {
				int rowCountExpanded = tableLayoutPanel.RowStyles.Cast<RowStyle>().Count(row => row.SizeType == SizeType.AutoSize);
				if (rowCountExpanded > 0) {
					foreach (Control control in tableLayoutPanel.Controls) {
						int row = tableLayoutPanel.GetRow(control);
						if (tableLayoutPanel.RowStyles[row].SizeType == SizeType.AutoSize) {
							// The expanded marker is a minimum width of 0 together with a height
							// of exactly 24 at normal DPI, or any height above 24 at other DPI
							// settings.
							bool isMinimumSizeExpanded = control.MinimumSize.Width == minimumSizeExpanded.Width && (form.IsNormalDpi() ? control.MinimumSize.Height == minimumSizeExpanded.Height : control.MinimumSize.Height > minimumSizeExpanded.Height);
							if (isMinimumSizeExpanded) {
								tableLayoutPanel.SetRowHeightPerControlHeight(control);
								// Dictionary.Add throws if the same control is recorded twice.
								controlsToAutosize.Add(control, tableLayoutPanel);
							}
						}
					}
				}

				int actualWidth = 0;
				// A panel hosted on a TabPage also needs the tab's DPI-scaled margin and padding
				// included in the width.
				if (tableLayoutPanel.Parent is TabPage tabPage) {
					actualWidth += TabPageMarginHorizontal(tabPage);
					actualWidth += tabPage.Padding.Horizontal;
				}
				actualWidth += tableLayoutPanel.Left;
				actualWidth += tableLayoutPanel.Margin.Horizontal;
				
				// The widest panel wins. For example, a preferred width of 400 with Left 12,
				// margin 6 and a tab total of 16 gives 434.
				maximumWidth = Math.Max(tableLayoutPanel.PreferredSize.Width + actualWidth, maximumWidth);
			}

			// Only the client width changes; the height is kept.
			form.ClientSize = new Size(maximumWidth, form.ClientSize.Height);

			// reset datagrid row height ...
			foreach (var controlToAutosize in controlsToAutosize) {
				Control control = controlToAutosize.Key;
				TableLayoutPanel ownerTableLayoutPanel = controlToAutosize.Value;
				int row = ownerTableLayoutPanel.GetRow(control);
				ownerTableLayoutPanel.RowStyles[row].SizeType = SizeType.AutoSize;
				control.AutoSize = true;
			}
		}

		public static void AdjustFixedDialogDimensionsPerDisplayDevice([NotNull] this Form form, [NotNull] Panel panel, [NotNull] FlowLayoutPanel buttonLayoutPanel, [NotNull] Action centerToParent)
		{
			// prevent oops: system restore; resolution 640 x 480 on a <= 15" display device, iow, always force scrollbar...
			Size? maximumSize = form.GetMaximumSizePerDisplayDevice();
			// Nothing is adjusted unless the form exceeds the screen's working area, but
			// centerToParent is called in every case.
			if (maximumSize != null) {
				panel.AutoScroll = true;
				// Setting AutoScrollMinSize to the panel's current size makes scrollbars appear
				// once the form shrinks below it.
				panel.AutoScrollMinSize = panel.Size;

				int widthScrollbar = SystemInformation.VerticalScrollBarWidth;
				int heightScrollbar = SystemInformation.HorizontalScrollBarHeight;
				// A form that is too tall gains a vertical scrollbar, so it is widened by the
				// bar's width and the button row is padded to match. Otherwise, a form that is too
				// wide gains height for a horizontal bar.
				if (form.Height > maximumSize.Value.Height) {
					// expand panel horizontal scrollbar needed adjust panel...
					Padding padding = buttonLayoutPanel.Padding;
					buttonLayoutPanel.Padding = new Padding(padding.Left, padding.Top, padding.Right + widthScrollbar, padding.Bottom);
					form.Width += widthScrollbar;
				} else if (form.Width > maximumSize.Value.Width) {
					// expand panel vertical scrollbar needed adjust panel...
					form.Height += heightScrollbar;
				}
				// The form is clamped only after these additions, so the scrollbar allowance
				// counts toward the limit.
				form.SetDialogSizePerMaximumSize(maximumSize.Value);

				int width = form.ClientSize.Width;
				// The space left for the panel is the client area minus the button row.
				int height = form.ClientSize.Height - buttonLayoutPanel.Height;
				// A MaximumSize dimension of 0 leaves that dimension unbounded in WinForms. Each
				// branch therefore caps the panel in only one direction.
				if (panel.PreferredSize.Height <= height - heightScrollbar) {
					// horizontal scrollbar not needed; force vertical scrollbar expansion...
					panel.MaximumSize = new Size(0, height);
				}
				else if(panel.PreferredSize.Width <= width - widthScrollbar) {
					// vertical scrollbar not needed; force horizontal scrollbar expansion...
					panel.MaximumSize = new Size(width, 0);
				}
			}
			centerToParent();
		}

		public static void AdjustSizableDialogDimensionsPerDisplayDevice([NotNull] this Form form, [NotNull] Action centerToParent)
		{
			// prevent oops: system restore; resolution 640 x 480 on a <= 15" display device
			Size? maximumSize = form.GetMaximumSizePerDisplayDevice();
			if (maximumSize != null) {
				form.SetDialogSizePerMaximumSize(maximumSize.Value);
			}
			centerToParent();
		}

		private static Size? GetMaximumSizePerDisplayDevice(this Form form)
		{
			Rectangle workingArea = Screen.FromControl(form).WorkingArea;
			// Returns null when the form fits the working area in both directions. Otherwise it
			// returns the working area's size.
			if (form.Height > workingArea.Height || form.Width > workingArea.Width)
				return new Size(workingArea.Width, workingArea.Height);
			return null;
		}

		private static void SetDialogSizePerMaximumSize(this Form form, Size maximumSize)
		{
			// For example, on a 1024 by 768 working area at 125 percent DPI, a FixedDialog border
			// of 12 gives limits of 1012 by 756.
			int fixedDialogBorder = form.FixedDialogBorder();
			int maxWidth = maximumSize.Width - fixedDialogBorder;
			int maxHeight = maximumSize.Height - fixedDialogBorder;
			// MinimumSize is lowered before Size is assigned, because a Form will not shrink below
			// its MinimumSize.
			form.MinimumSize = new Size(Math.Min(form.MinimumSize.Width, maxWidth), Math.Min(form.MinimumSize.Height, maxHeight));
			// explicitly set to false; manual size modifications can cause problems with restoring the dialog...
			form.AutoSize = false;
			form.Size = new Size(Math.Min(form.Width, maxWidth), Math.Min(form.Height, maxHeight));
		}

		// aside: when FormBorderStyle is FixedDialog it is suspected the Client size won't fill, and the dialog won't fit within the screen...
		private static int FixedDialogBorder(this Form form)
		{
			// Only FixedDialog forms reserve a border; all other styles get 0.
			if (form.FormBorderStyle != FormBorderStyle.FixedDialog)
				return 0;
			return form.AdjustPerDpi(10);
		}

		private static int TabPageMarginHorizontal(TabPage tabPage)
		{
			return tabPage.AdjustPerDpi(8);
		}

		public static void SetColumnWidthPerControlWidth([NotNull] this TableLayoutPanel tableLayoutPanel, [NotNull] Control control)
		{
			int column = tableLayoutPanel.GetColumn(control);
			// The column width includes the horizontal margin. A control 100 wide with margins of
			// 3 on each side gives an absolute width of 106.
			tableLayoutPanel.ColumnStyles[column].Width = control.Width + control.Margin.Horizontal;
			tableLayoutPanel.ColumnStyles[column].SizeType = SizeType.Absolute;
		}

		private static void SetRowHeightPerControlHeight([NotNull] this TableLayoutPanel tableLayoutPanel, [NotNull] Control control)
		{
			int row = tableLayoutPanel.GetRow(control);
			// Setting AutoSize to false keeps the control at this height until
			// AdjustWidthPerTableLayoutPanels sets it back to true.
			tableLayoutPanel.RowStyles[row].Height = control.Height + control.Margin.Vertical;
			tableLayoutPanel.RowStyles[row].SizeType = SizeType.Absolute;

			control.AutoSize = false;
		}

		public static bool ValidateSummaryProperties(this TextBox arTextBox, CustomFormulaDataType? dataType)
		{
			string formula = (string) arTextBox.Tag;
			// A formula that references other controls may carry no summary settings at all.
			if (CustomFormula.ContainsReferencingFormula(formula)) {
				return arTextBox.HasNoSummaryProperties();
			}

			// Because && binds tighter than ||, the date test applies only to Date data. String
			// data accepts any summary, and the Count function or the PageCount type is accepted
			// for any data type.
			return arTextBox.HasNoSummaryProperties() || dataType == CustomFormulaDataType.Date && arTextBox.ValidateSummaryFunctionForDate() || dataType == CustomFormulaDataType.String || arTextBox.SummaryFunc == SummaryFunc.Count || arTextBox.SummaryType == SummaryType.PageCount;
		}

		public static bool ValidateSummaryFunctionForDate(this TextBox arTextBox)
		{
			SummaryFunc summaryFunction = arTextBox.SummaryFunc;
			// For dates, Sum is allowed only when the summary type is not a total, while Avg, Min
			// and Max are always allowed.
			return summaryFunction == SummaryFunc.Sum && !arTextBox.SummaryTypeIsTotal() || summaryFunction == SummaryFunc.Avg || summaryFunction == SummaryFunc.Min || summaryFunction == SummaryFunc.Max;
		}

		public static bool SummaryTypeIsTotal(this TextBox arTextBox)
		{
			SummaryType summaryType = arTextBox.SummaryType;
			return summaryType == SummaryType.GrandTotal || summaryType == SummaryType.PageTotal || summaryType == SummaryType.SubTotal;
		}

		public static bool HasNoSummaryProperties(this TextBox arTextBox)
		{
			// "No summary" means the default values, which are exactly what ClearSummaryProperties
			// writes.
			return arTextBox.SummaryFunc == SummaryFunc.Sum && arTextBox.SummaryGroup == null && arTextBox.SummaryRunning == SummaryRunning.None && arTextBox.SummaryType == SummaryType.None;
		}

		public static void CopySummaryProperties(this TextBox arTextBox, TextBox copy)
		{
			// Values flow from the parameter named copy into arTextBox.
			arTextBox.SummaryFunc = copy.SummaryFunc;
			arTextBox.SummaryGroup = copy.SummaryGroup;
			arTextBox.SummaryRunning = copy.SummaryRunning;
			arTextBox.SummaryType = copy.SummaryType;
		}

		public static void ClearSummaryProperties(this TextBox arTextBox)
		{
			arTextBox.SummaryFunc = SummaryFunc.Sum;
			arTextBox.SummaryGroup = null;
			arTextBox.SummaryRunning = SummaryRunning.None;
			arTextBox.SummaryType = SummaryType.None;
		}

		public static bool ClearInvalidSummaryProperties(this TextBox arTextBox, CustomFormulaDataType? dataType)
		{
			// Returns true only when settings were invalid and have been reset to the defaults.
			if (!arTextBox.ValidateSummaryProperties(dataType)) {
				arTextBox.ClearSummaryProperties();
				return true;
			}

			return false;
		}

		public static void SetFormulaAndSyncText(this TextBox arTextBox, string oldFormula, string newFormula, PracticeFormulaEngine formulaEngine)
		{
			// The display text is recomputed from the current text and from both the old and new
			// formulas.
			arTextBox.SetFormula(newFormula, PracticeFormulaUtility.GetTextBoxText(arTextBox.Text, oldFormula, newFormula, formulaEngine));
		}

		public static void SetFormula(this TextBox arTextBox, string formula, PracticeFormulaEngine formulaEngine)
		{
			arTextBox.SetFormula(formula, PracticeFormulaUtility.AbbreviateTextWithFormulas(formula, formulaEngine));
		}

		public static void SetFormula(this TextBox arTextBox, string formula, string text)
		{
			// The formula is stored in Tag, where ValidateSelectedForDeletion and
			// ValidateSummaryProperties read it back.
			arTextBox.Tag = formula;
			arTextBox.Text = text;
		}

		public static void SetOutputFormatType(this TextBox arTextBox, string outputFormatType, CustomReportLayout customLayout)
		{
			// A null or empty type means the default format, and it clears both the layout
			// control's type and the text box mask.
			bool isDefaultOutputFormatType = string.IsNullOrEmpty(outputFormatType);
			ReportControl rc = customLayout.GetReportControl(arTextBox);
			rc.OutputFormatType = isDefaultOutputFormatType ? null : outputFormatType;
			arTextBox.OutputFormat = isDefaultOutputFormatType ? null : OutputFormatManager.GetDefaultOutputFormatMask(outputFormatType);
		}

		internal static void SetKeepTogether(this Section section, bool keepTogether)
		{
			// Only Detail, GroupHeader, GroupFooter and ReportFooter sections are changed; any
			// other section is left alone. The property is written only when its value actually
			// changes.
			if (section is Detail detail) {
				if (detail.KeepTogether != keepTogether) {
					detail.KeepTogether = keepTogether;
				}
			} else if (section is GroupHeader groupHeader) {
				if (groupHeader.KeepTogether != keepTogether) {
					groupHeader.KeepTogether = keepTogether;
				}
			} else if (section is GroupFooter groupFooter) {
				if (groupFooter.KeepTogether != keepTogether) {
					groupFooter.KeepTogether = keepTogether;
				}
			} else if (section is ReportFooter reportFooter) {
				if (reportFooter.KeepTogether != keepTogether) {
					reportFooter.KeepTogether = keepTogether;
				}
			}
		}

		public static bool IsComposableInvoiceSection(this Section section)
		{
			// Sections named InvoiceHeader or InvoiceFooter are excluded even when they are group
			// sections.
			return section.IsDetailOrGroupSection() && !section.IsInvoiceHeaderOrFooter();
		}

		public static bool IsDetailOrGroupSection(this Section section)
		{
			return section.Type == SectionType.Detail || section.IsGroupHeaderOrFooter();
		}

		public static bool IsGroupHeaderOrFooter(this Section section)
		{
			return section.Type == SectionType.GroupHeader || section.Type == SectionType.GroupFooter;
		}

		public static bool IsPageHeaderOrFooter(this Section section)
		{
			return section.Type == SectionType.PageHeader || section.Type == SectionType.PageFooter;
		}

		public static bool IsReportHeaderOrFooter(this Section section)
		{
			return section.Type == SectionType.ReportHeader || section.Type == SectionType.ReportFooter;
		}

		// convenience methods..
		public static bool IsStatementHeaderOrFooter(this Section section)
		{
			return section.Name == "StatementHeader" || section.Name == "StatementFooter";
		}

		public static bool IsInvoiceHeaderOrFooter(this Section section)
		{
			return section.Name == "InvoiceHeader" || section.Name == "InvoiceFooter";
		}

		public static int GroupLevel(this Section section)
		{
			// The name checks for invoice and statement sections run before the group type check,
			// so such a group section is level 1 whatever its name holds.
			if (section.IsReportHeaderOrFooter() || section.IsPageHeaderOrFooter()) {
				return 0;
			}
			if (section.IsInvoiceHeaderOrFooter() || section.IsStatementHeaderOrFooter()) {
				return 1;
			}
			if (!section.IsGroupHeaderOrFooter()) {
				return 0;
			}
			// After removing "Group", "Header" and "Footer", only the first character is read.
			// "GroupHeader2" gives 2, and "GroupHeader12" gives 1.
			return InvariantCulture.ToInt32(section.Name.Replace("Group", string.Empty).Replace("Header", string.Empty).Replace("Footer", string.Empty).Substring(0, 1));
		}

		public static void LoadUltraTreeFromBinary(this UltraTree ultraTree, MemoryStream memoryStream)
		{
			// Rewinding the stream is what lets a stream just written by SaveUltraTreeAsBinary,
			// positioned at its end, be read back.
			memoryStream.Position = 0;
			ultraTree.LoadFromBinary(memoryStream);
		}

		public static MemoryStream SaveUltraTreeAsBinary(this UltraTree ultraTree)
		{
			// The caller owns the returned stream and must dispose it. Its position is left after
			// the written data.
			var memoryStream = new MemoryStream();
			ultraTree.SaveAsBinary(memoryStream);
			return memoryStream;
		}

		public static void SetUltraTreeActiveNode(this UltraTree ultraTree)
		{
			// An empty tree leaves the active node unchanged.
			if (ultraTree.Nodes.Count > 0) {
				ultraTree.SetUltraTreeActiveNode(ultraTree.Nodes[0]);
			}
		}

		public static void SetUltraTreeActiveNode(this UltraTree ultraTree, string nodeKey)
		{
			ultraTree.SetUltraTreeActiveNode(ultraTree.GetNodeByKey(nodeKey));
		}

		public static void SetUltraTreeActiveNode(this UltraTree ultraTree, UltraTreeNode selectedNode)
		{
			// A null node clears the active node and selects nothing.
			ultraTree.ActiveNode = selectedNode;
			if (selectedNode != null) {
				selectedNode.Selected = true;
			}
		}

		public static UltraTreeNode GetUltraTreeNodeFromCursor(this UltraTree ultraTree)
		{
			// Cursor.Position is in screen coordinates, so it is converted to the tree's client
			// coordinates before the hit test.
			return ultraTree.GetNodeFromPoint(ultraTree.PointToClient(Cursor.Position));
		}
	}
}
