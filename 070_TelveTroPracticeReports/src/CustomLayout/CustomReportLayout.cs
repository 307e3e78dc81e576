/*
 * Holds one report layout as an XML-serializable model and keeps it in step with a live
 * ActiveReport: sections, options and source data are serialized as elements and attributes, while
 * the report design travels as UTF-16 XML text in a memory stream. Layouts enter through the
 * Deserialize overloads. These pick a registered report factory, parse either layout XML text or a
 * named manifest resource, then run a CustomReportLayoutUpdater that upgrades the layout and
 * records whether it changed. Setting Report or loading layout text rebinds the ReportSection and
 * ReportControl entries to the live sections and controls by name. Edits made to the live report
 * reach Serialize only after RefreshReportLayout rebuilds the stream. Group and detail-line
 * queries and the minimal formula engine read a lazily built SharedReportOptions, which for
 * invoices, statements and report subreports substitutes fixed or parent-layout settings and
 * derives the summary grouping list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using DataVariables = TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.Practice.Reports.CustomLayout
{
	/// <summary>
	/// Dispose releases the layout stream and any report created or assigned here;
	/// DefaultInvoiceLayout and DefaultStatementLayout build a fresh instance on each access, and
	/// that instance also holds these resources.
	/// </summary>
	public sealed class CustomReportLayout : IDisposable
	{
		#region Private Fields

		private bool _isDisposed;
		/// <summary>
		/// Set only while Dispose runs, so a re-entrant Dispose call made while the stream or
		/// report is being released returns at once.
		/// </summary>
		private bool _isDisposing;
		private ReportSourceData _sourceData;
		private ReportOptions _reportOptions;
		private ReportSectionsCollection _sections;
		private string _version;
		private ReportType _reportType;
		private bool _isSubReport;
		/// <summary>
		/// Text form of the license GUID as serialized; _licenseReportDefinitionGuidValue holds its
		/// parsed value and stays Guid.Empty until non-empty text is assigned.
		/// </summary>
		private string _licenseReportDefinitionGuid;
		private Guid _licenseReportDefinitionGuidValue;
		private ActiveReport _report;
		/// <summary>
		/// UTF-16 bytes of the ActiveReport layout XML. ResetActiveReportLayoutStream replaces it
		/// as a whole and disposes the previous stream.
		/// </summary>
		private MemoryStream _reportLayoutStream;
		/// <summary>
		/// True when the updater changed the layout during Deserialize;
		/// GetUpdatedLayoutAndSaveInRow and GetUpdatedLayoutForReportCopy use it to decide whether
		/// to write the upgraded XML back.
		/// </summary>
		private bool _updatedToCorrectVersionDuringDeserialize;
		/// <summary>
		/// Set by Deserialize and UpdatedLayout; SaveLayoutIntoDataRow with saveImages, LoadImages,
		/// LoadPictureImage and UpdateLayoutForDetailLine2 all use it.
		/// </summary>
		private CustomReportLayoutUpdater _customReportLayoutUpdater;

		/// <summary>
		/// Prefixes of the generic group sections, followed by a suffix such as 1 or 3; invoice
		/// groups use the Group{n}Header form built by GetInvoiceGroupHeaderName instead.
		/// </summary>
		private const string GroupHeaderName = "GroupHeader";
		private const string GroupFooterName = "GroupFooter";

		private SharedReportOptions _mainReportOptions;
		#endregion

		#region Public Constants

		/// <summary>
		/// Evaluated once when the type is initialized, so a later change to
		/// ReportUtility.IsDigitaPracticeManagement does not change this file name.
		/// </summary>
		public static readonly string NewInvoiceLayoutXmlFileName = ReportUtility.IsDigitaPracticeManagement ? "Garrirel_NewInvoice.xml" : "NewInvoice.xml";
		public static readonly string NewStatementLayoutXmlFileName = "NewStatement.xml";

		#endregion Public Constants

		#region Constructors

		/// <summary>
		/// Version starts at "1", matching its DefaultValue, so XmlSerializer leaves the attribute
		/// out of the XML until another value is set.
		/// </summary>
		public CustomReportLayout()
		{
			_sourceData = new ReportSourceData();
			_reportOptions = new ReportOptions();
			_sections = new ReportSectionsCollection();
			_version = "1";
		}

		#endregion Constructors

		#region IDisposable

		public void Dispose()
		{
			if (_isDisposed || _isDisposing)
				return;

			try
			{
				_isDisposing = true;

				// Passing null disposes and drops the stream, after which ActiveReportLayoutStream
				// and ActiveReportLayout can no longer be read.
				ResetActiveReportLayoutStream(null);

				if (_report != null)
					_report.Dispose();
			}
			finally
			{
				// The finally block marks the object disposed even if disposing the report throws,
				// so a second Dispose does nothing.
				_isDisposed = true;
				_isDisposing = false;
			}
		}

		#endregion IDisposable

		#region Public Properties

		public ReportSourceData SourceData
		{
			get { return _sourceData; }
			set { _sourceData = value; }
		}

		public ReportOptions Options
		{
			get { return _reportOptions; }
			set { _reportOptions = value; }
		}

		public ReportSectionsCollection Sections
		{
			get { return _sections; }
			set { _sections = value; }
		}

		[XmlAttribute]
		[DefaultValue("1")]
		public string Version
		{
			get { return _version; }
			set { _version = value; }
		}

		[XmlAttribute]
		public string CultureName { get; set; }


		[XmlAttribute]
		public ReportType ReportType
		{
			get { return _reportType; }
			set { _reportType = value; }
		}


		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsSubReport
		{
			get { return _isSubReport; }
			set { _isSubReport = value; }
		}


		[XmlAttribute]
		public string LicenseReportDefinitionGuid
		{
			get { return _licenseReportDefinitionGuid; }
			set
			{
				// Null or empty text updates the string but leaves the parsed value as it was. Any
				// other text must be in a format the Guid constructor accepts, or a
				// FormatException is thrown during deserialization.
				_licenseReportDefinitionGuid = value;

				if (!string.IsNullOrEmpty(value))
					_licenseReportDefinitionGuidValue = new Guid(value);
			}
		}


		[XmlIgnore]
		public Guid LicenseReportDefinitionGuidValue
		{
			get { return _licenseReportDefinitionGuidValue; }
		}


		[XmlIgnore]
		public ActiveReport Report
		{
			get { return _report; }
			set
			{
				// Assigning a report first captures its current layout into the stream, then binds
				// the section and control model to its sections and controls. Both steps read the
				// report, so the value cannot be null.
				_report = value;
				RefreshReportLayout();
				ConfigureReportSectionAndReportControlReferences();
			}
		}

		#endregion Public Properties

		#region Serialized Properties

		[XmlIgnore]
		public MemoryStream ActiveReportLayoutStream
		{
			get
			{
				// Rewinds on every read so each consumer starts at the first byte; callers share
				// this one stream instance.
				_reportLayoutStream.Position = 0;
				return _reportLayoutStream;
			}
		}


		[XmlText]
		public string ActiveReportLayout
		{
			// "get" converts the _reportLayoutStream to XML text
			get
			{
				// Decoded as UTF-16 because GetLayoutFromActiveReport writes with Encoding.Unicode
				// and the setter encodes the same way. Chart reference GUIDs are stripped before
				// the text is serialized.
				string layout = new string(Encoding.Unicode.GetChars(ActiveReportLayoutStream.ToArray()));
				return CustomChartControl.RemoveReferenceGuidsFromActiveReportLayout(layout);
			}
			// "set" deserializes the XML text into the _reportLayoutStream
			set
			{
				// Order matters. GUIDs are restored in the text before it is loaded, and chart
				// references are then validated against the report that the load created or
				// reused.
				string formulaValues = CustomChartControl.RestoreReferenceGuidsForActiveReportLayout(value);
				LoadActiveReportLayoutStream(new MemoryStream(Encoding.Unicode.GetBytes(formulaValues)));
				CustomChartControl.ValidateChartAreaAndLegendReferences(Report);
			}
		}

		#endregion Serialized Properties

		#region Query Properties

		private SharedReportOptions MainReportOptions
		{
			// Built on first read from this layout's own options.
			// SetMainReportOptionsForInvoiceSubReport overwrites it with options from the parent
			// invoice, so values read before that call come from this layout.
			get
			{
				if (_mainReportOptions == null)
					_mainReportOptions = new SharedReportOptions(this);

				return _mainReportOptions;
			}
		}


		[XmlIgnore]
		public int DetailLineCountResolved
		{
			// Taken from MainReportOptions, not from Options. For invoices and statements it is
			// always 1; for report subreports it comes from the parent layout or a fallback count
			// of 0, 1 or 2.
			get { return MainReportOptions._detailLineCount; }
		}


		[XmlIgnore]
		public bool IsDetailLineBasedOnReportColumns
		{
			get { return Options.DetailLineBasedOn == "Report_Columns"; }
		}


		[XmlIgnore]
		public bool UpdatedToCorrectVersionDuringDeserialize
		{
			get { return _updatedToCorrectVersionDuringDeserialize; }
		}

		#endregion Query Properties

		#region Public Methods

		public UserReportOptions BuildUserOptionsWithDefaultGroups()
		{
			UserReportOptions userOptions = new UserReportOptions();

			// Adds one blank group per configured level; with GroupByCount 0 the options hold no
			// groups.
			for (int group = 1; group <= _reportOptions.GroupByCount; group++)
				userOptions.AddBlankReportGroup();

			return userOptions;
		}


		public UserReportOptions BuildUserOptionsWithPredefinedGroups(bool isCorrectVersionSoAddGroupDefaults)
		{
			UserReportOptions userOptions = new UserReportOptions(isCorrectVersionSoAddGroupDefaults);

			// For each level from 1 to GroupByCount, the first predefined group with that level is
			// added. A level without one gets a blank group only when the flag is set. Example:
			// GroupByCount 3 with predefined groups at levels 1 and 3 gives two groups when the
			// flag is false and three when it is true.
			for (int group = 1; group <= _reportOptions.GroupByCount; group++)
			{
				bool foundPredefinedGroup = false;

				foreach (PredefinedReportGroup predefinedGroup in _reportOptions.PredefinedReportGroups)
				{
					if (predefinedGroup.GroupLevel == group)
					{
						userOptions.AddReportGroup(predefinedGroup.GroupBy, predefinedGroup.SortOn);
						foundPredefinedGroup = true;
						break;
					}
				}

				if (!foundPredefinedGroup && isCorrectVersionSoAddGroupDefaults)
					userOptions.AddBlankReportGroup();
			}

			return userOptions;
		}


		public void AddLayoutOptionsToUserOptions(UserReportOptions userOptions)
		{
			foreach (CustomReportOption customReportOption in _reportOptions.CustomReportOptions)
			{
				var userOption = customReportOption.CreateUserCustomOption();
				userOptions.CustomOptions.Add(userOption);
			}
		}


		internal void RefreshReportLayout()
		{
			// Rebuilds the stream from the live report so a later Serialize reflects edits made to
			// it; Report must be set.
			ResetActiveReportLayoutStream(GetLayoutFromActiveReport(Report));
		}


		public void LoadLayoutIntoActiveReport(ActiveReport report)
		{
			using (XmlReader reader = XmlReader.Create(ActiveReportLayoutStream))
				report.LoadLayout(reader);
		}


		/// <summary>
		/// With saveImages, the updater saves images from the given report, or from Report when
		/// none is given. The stream is then rebuilt from that report before this layout is
		/// serialized into the custom_report_layout column.
		/// </summary>
		public void SaveLayoutIntoDataRow([NotNull] DataRow customFormat, bool saveImages, ActiveReport report = null)
		{
			if (saveImages)
			{
				if (report == null)
				{
					_customReportLayoutUpdater.SaveImages(Report);
					RefreshReportLayout();
				}
				else
				{
					_customReportLayoutUpdater.SaveImages(report);
					// A separate report goes through LoadActiveReportLayoutStream, so its layout
					// is also loaded into this object's own report and the model is rebound to it.
					LoadActiveReportLayoutStream(GetLayoutFromActiveReport(report));
				}
			}

			customFormat["custom_report_layout"] = Serialize(this);
		}


		[CanBeNull]
		public ReportSection GetParentSection([NotNull] ARControl arControl)
		{
			// Footer names are mapped to their header, for example Group2Footer to Group2Header.
			// When that header is a sub-section, its first twelve characters plus A name the main
			// section, so a name such as GroupHeader2B maps to GroupHeader2A.
			string parentSectionName = arControl.Section().Name.Replace("Footer", "Header");

			ReportSection parentSection = Sections[parentSectionName];
			return (parentSection == null || parentSection.SubSectionGroupLevel == 0) ? parentSection : Sections[parentSectionName.Substring(0, 12) + "A"];
		}


		public ReportControl GetReportControl(ARControl arControl)
		{
			Section section = arControl.Parent as Section;
			// Only controls whose parent is a Section are looked up; any other parent gives null.
			return section == null ? null : GetReportControl(section.Name, arControl.Name);
		}


		internal ReportControl GetReportControl(string sectionName, string controlName)
		{
			ReportSection reportSection = Sections[sectionName];
			return reportSection == null ? null : reportSection.Controls[controlName];
		}


		internal Line GetLine(string sectionName, string controlName)
		{
			ReportControl reportControl = GetReportControl(sectionName, controlName);
			// A missing control or one of another type gives null instead of a failed cast.
			return reportControl != null && reportControl.ControlType == ReportControlType.Line ? (Line)reportControl.Control : null;
		}


		internal TextBox GetTextBox(string sectionName, string controlName)
		{
			ReportControl reportControl = GetReportControl(sectionName, controlName);
			return reportControl != null && reportControl.ControlType == ReportControlType.TextBox ? (TextBox)reportControl.Control : null;
		}


		internal TextBox GetTextBoxWithFormula(string sectionName, string controlName, string formulaText)
		{
			TextBox textBox = GetTextBox(sectionName, controlName);
			// Matches only when the Tag, which holds the text box's formula text, equals
			// formulaText exactly (ordinal string equality).
			return textBox != null && (string)textBox.Tag == formulaText ? textBox : null;
		}


		internal TextBox GetTextBoxWithResource(string sectionName, string controlName, [NotNull] string textResource)
		{
			if (textResource == null)
				throw new ArgumentNullException("textResource");

			ReportControl reportControl = GetReportControl(sectionName, controlName);
			return reportControl != null && reportControl.TextResource == textResource ? (TextBox)reportControl.Control : null;
		}


		public ReportSection GetInvoiceGroupHeaderSection(int groupLevel)
		{
			return Sections[GetInvoiceGroupHeaderName(groupLevel)];
		}


		public ReportSection GetInvoiceGroupFooterSection(int groupLevel)
		{
			return Sections[GetInvoiceGroupFooterName(groupLevel)];
		}


		public void RemoveSection(ReportSection reportSection)
		{
			// Null is ignored. The model entry is removed first, then the live section it is bound
			// to, if any.
			if (reportSection != null)
			{
				Sections.Remove(reportSection);

				Section section = reportSection.Section;
				if (section != null)
					Report.Sections.Remove(section);
			}
		}


		/// <summary>
		/// doesn't work with non-contiguous groups
		/// </summary>
		public void InsertInvoiceGroup(int groupLevel, CustomReportLayout defaultInvoice)
		{
			InsertGroup(groupLevel, GetInvoiceGroupHeaderName(groupLevel), GetInvoiceGroupFooterName(groupLevel), defaultInvoice);
		}


		internal void InsertStatementGroup(int groupLevel, string groupHeaderName, string groupFooterName)
		{
			InsertGroup(groupLevel, groupHeaderName, groupFooterName, null);
		}


		/// <summary>
		/// doesn't work with non-contiguous groups
		/// </summary>
		private void InsertGroup(int groupLevel, string groupHeaderName, string groupFooterName, CustomReportLayout defaultInvoice)
		{
			// InsertGroupHF adds a new header and footer pair, which is then found under the names
			// GroupHeader1 and GroupFooter1 and renamed. When defaultInvoice is given, the
			// controls from its matching level are placed in the new sections.
			SectionCollection reportSections = Report.Sections;

			reportSections.InsertGroupHF();

			ReportSection defaultGroupHeader = defaultInvoice == null ? null : defaultInvoice.GetInvoiceGroupHeaderSection(groupLevel);
			ReportSection defaultGroupFooter = defaultInvoice == null ? null : defaultInvoice.GetInvoiceGroupFooterSection(groupLevel);

			BuildGroupSection(reportSections[GroupHeaderName + "1"], groupHeaderName, defaultGroupHeader);
			BuildGroupSection(reportSections[GroupFooterName + "1"], groupFooterName, defaultGroupFooter);

			// GroupByCount becomes this level rather than being incremented; for example,
			// inserting level 2 sets it to 2 whatever it held before.
			Options.GroupByCount = groupLevel;
		}


		public PredefinedReportGroup AddPredefinedReportGroup(int groupLevel, string groupBy)
		{
			var predefinedReportGroup = new PredefinedReportGroup();
			predefinedReportGroup.GroupBy = groupBy;
			predefinedReportGroup.GroupLevel = groupLevel;
			// Appended without checking for an entry at the same level;
			// BuildUserOptionsWithPredefinedGroups uses the first match per level.
			Options.PredefinedReportGroups.Add(predefinedReportGroup);
			return predefinedReportGroup;
		}


		public void SetMainReportOptionsForInvoiceSubReport([NotNull] DataRow reportDefinition, [NotNull] ReportGUIPresenter reportPresenter)
		{
			// Only an invoice subreport takes its shared options from its parent invoice, which is
			// found through the parent__report_definition_KEY column. The parent layout is
			// deserialized just to build those options.
			if (ReportType == ReportType.Invoice && IsSubReport)
			{
				CustomReportLayout mainInvoiceLayout = Deserialize(reportPresenter.GetReportDefinitionRowByKey((int)reportDefinition["parent__report_definition_KEY"]));
				_mainReportOptions = new SharedReportOptions(mainInvoiceLayout);
			}
		}

		public void SetPrintWhenForProjectExtensionNumber(TextBox arTextBox, FormulaEngine formulaEngine)
		{
			// The text box must map to a known section and control, because reportControl is used
			// without a null check.
			ReportControl reportControl = GetReportControl(arTextBox);

			// An existing PrintWhen is kept. Otherwise, a text box holding only a Project
			// extension number formula prints only when the value is above zero: [Project
			// extension number(X)] becomes [Project extension number(X) > 0].
			if (reportControl.PrintWhen.Length == 0)
			{
				string formula = (string)arTextBox.Tag;
				if (StringOrdinal.StartsWith(formula, "[Project extension number(") && PracticeFormulaUtility.IsSingleFormulaWithSingleVariable(formula, formulaEngine))
					reportControl.PrintWhen = formula.Replace(")]", ") > 0]");
			}
		}


		public bool GotDetailLine2()
		{
			return DetailLineCountResolved == 2;
		}


		public bool GotConventionalDetailLine2()
		{
			// Two detail lines count as conventional for every layout except the billing
			// worksheet.
			return GotDetailLine2() && !LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid);
		}


		public bool UseReportDateForActivityFormulas()
		{
			// With no detail line the result is always true; otherwise only the billing worksheet
			// layout uses the report date.
			return DetailLineCountResolved > 0 ? LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid) : true;
		}


		public bool IsMainInvoiceLayout()
		{
			return ReportType == ReportType.Invoice && !IsSubReport;
		}


		public bool IsMainStatementLayout()
		{
			return ReportType == ReportType.Statement && !IsSubReport;
		}


		public bool IsMainReportLayout()
		{
			return ReportDefinition.IsReportLayout(ReportType) && !IsSubReport;
		}


		[XmlIgnore]
		public bool IsOldCalendarizedActivityWithCollectedLibraryReport
		{
			get
			{
				// Matches the client investment analysis activity library layout when it has no
				// DetailBy value and exactly one group.
				return (LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ClientInvestmentAnalysisGuid) &&
				    ReportType == ReportType.ActivityLibrary &&
				    Options.DetailBy.Length == 0 &&
				    Options.GroupByCount == 1);
			}
		}


		internal bool IsBillingWorksheetClientSubReport()
		{
			return LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid) && SourceData.PrimaryTable == "Client";
		}


		public bool IsReportSubReport()
		{
			return ReportDefinition.IsReportLayout(ReportType) && IsSubReport;
		}


		public bool IsLabelLayout()
		{
			return ReportDefinition.IsLabelLayout(ReportType, LicenseReportDefinitionGuidValue);
		}


		/// <summary>
		/// update layout to use new features 
		/// </summary>
		public bool UpdatedLayout(IDataService dataService, string xmlFileName, [CanBeNull] CustomReportLayout parentLayout)
		{
			// Replaces any updater made during Deserialize with one bound to xmlFileName and
			// parentLayout, and returns whether that updater changed the layout.
			using (var updaterInfo = new CustomReportLayoutUpdaterInfo(dataService, xmlFileName, null, null))
			{
				updaterInfo.SetParentLayoutForInternalDesigner(this, xmlFileName, parentLayout);
				_customReportLayoutUpdater = new CustomReportLayoutUpdater(this, updaterInfo);
				return _customReportLayoutUpdater.UpdatedLayout();
			}
		}


		public void UpdateLayoutForDetailLine2(Custom.CustomReport customReport)
		{
			// Adds the second detail-line controls unless automatic handling is switched off,
			// applies output adjustments only when a report is given, then rebuilds the stream so
			// the changes are serialized.
			var updater = new DetailLine2LayoutUpdater(this, _customReportLayoutUpdater);

			if (!Options.DetailLine2TurnOffAutomatic)
				updater.AddLayoutControlsForDetailLine2();

			if (customReport != null)
				updater.MakeOutputAdjustmentsForDetailLine2(customReport);

			RefreshReportLayout();
		}


		public void LoadImages(ActiveReport report)
		{
			_customReportLayoutUpdater.LoadImages(report);
		}


		public string ValidateTextWithFormulas(string rawText, FormulaEngine formulaEngine)
		{
			return PracticeFormulaUtility.ValidateTextWithFormulas(rawText, formulaEngine, SourceData.PrimaryTable, DetailLineCountResolved);
		}


		public static void TestFormulas(IDataService dataService, string xmlFileName, Dictionary<string, string> resourceToText)
		{
			using (var updaterInfo = new CustomReportLayoutUpdaterInfo(dataService, xmlFileName, null, null))
			{
				var layout = Deserialize(xmlFileName, updaterInfo);
				var updater = new CustomReportLayoutUpdater(layout, updaterInfo);
				updater.TestFormulas(resourceToText);
			}
		}


		public static float FloatRound4(float round)
		{
			// Rounds to four decimals in double, with midpoint values away from zero, then casts
			// back to float; for example, 7.0 / 3 gives 2.3333.
			return (float)Math.Round(round, 4, MidpointRounding.AwayFromZero);
		}


		internal static float FloatRound5(float round)
		{
			return (float)Math.Round(round, 5, MidpointRounding.AwayFromZero);
		}

		#endregion Public Methods

		#region Public Internal Static Methods

		/// <summary>
		/// updates layout version 
		/// calling assembly uses the delegate from the PracticeSchema assembly
		/// </summary>
		/// <remarks>
		/// PracticeSchema deliberately does not reference any Reports assemblies
		/// </remarks>
		public static bool GetUpdatedLayoutAndSaveInRowDelegate(DataRow customFormat, IDataService dataService)
		{
			// Deserializes the row's layout and, if the updater upgraded it, writes it back;
			// returns whether the upgrade happened.
			return GetUpdatedLayoutAndSaveInRow(customFormat, dataService).UpdatedToCorrectVersionDuringDeserialize;
		}


		public static string GetQualifiedReportResourceName(Assembly containingAssembly, string customLayoutName)
		{
			string assemblyName = containingAssembly.FullName;

			if (assemblyName == null)
				throw new ArgumentException("containingAssembly.FullName == null");

			// Keeps the simple name before the first comma; an assembly named Sample.Reports with
			// layout DefaultInvoice.xml gives Sample.Reports.DefaultInvoice.xml.
			assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(',', 0));

			return assemblyName + "." + customLayoutName;
		}


		public static CustomReportLayout GetUpdatedLayoutAndSaveInRow(DataRow customFormat, IDataService dataService)
		{
			CustomReportLayout customReportLayout = Deserialize(customFormat, "custom_report_layout", dataService);

			if (customReportLayout.UpdatedToCorrectVersionDuringDeserialize)
			{
				// The row state is recorded so that a row that was unchanged before the rewrite is
				// accepted again, and the upgrade alone does not leave it marked as modified.
				DataRowState initialRowState = customFormat.RowState;
				customFormat["custom_report_layout"] = Serialize(customReportLayout);

				if (initialRowState == DataRowState.Unchanged)
					customFormat.AcceptChanges();
			}

			return customReportLayout;
		}

		#endregion Public Internal Static Methods

		#region Static Methods

		[NotNull]
		public static CustomReportLayout Deserialize(DataRow reportDefinitionRow)
		{
			return Deserialize(reportDefinitionRow, "custom_report_layout", ServiceManager.CurrentDataService);
		}


		[NotNull]
		public static CustomReportLayout Deserialize(string xmlFileName)
		{
			// A bare file name goes to the private overload, which asks each factory whether it
			// can create that layout; the updater info is disposed once the layout is built.
			using (var updaterInfo = new CustomReportLayoutUpdaterInfo(ServiceManager.CurrentDataService, xmlFileName, null, null))
				return Deserialize(xmlFileName, updaterInfo);
		}


		[CanBeNull]
		public static CustomReportLayout Deserialize(string customLayout, CustomReportLayoutUpdaterInfo updaterInfo, Assembly containingAssembly, string subfolderPrefix)
		{
			// A string that looks like an XML file name is looked up as a manifest resource, with
			// subfolderPrefix placed before it. Any other string, or a name with no matching
			// resource, is parsed as layout XML itself.
			Stream stream = StringAppearsToBeAnXmlFileName(customLayout) ? containingAssembly.GetManifestResourceStream(GetQualifiedReportResourceName(containingAssembly, subfolderPrefix + customLayout)) : null;

			var xmlSerializer = new XmlSerializer(typeof(CustomReportLayout));
			CustomReportLayout customReportLayout;

			if (stream == null)
			{
				StringReader stringReader = new StringReader(customLayout);
				customReportLayout = xmlSerializer.Deserialize(stringReader) as CustomReportLayout;
				stringReader.Close();
			}
			else
			{
				stream.Position = 0;
				customReportLayout = xmlSerializer.Deserialize(stream) as CustomReportLayout;
				stream.Close();
			}

			if (customReportLayout != null)
			{
				// In an import-library test run, meeting a standard layout here fails the run.
				if (ReportGeneratorTester.ImportLibraryTest && ReportDefinition.IsStandardLayout(customReportLayout.ReportType))
					throw new InvalidOperationException("ImportLibraryTest() should not encounter any standard layouts.");

				// Every layout read here gets its updater, is upgraded, then has licensing
				// applied, in that order. The upgrade result is kept for
				// UpdatedToCorrectVersionDuringDeserialize.
				customReportLayout._customReportLayoutUpdater = new CustomReportLayoutUpdater(customReportLayout, updaterInfo);
				customReportLayout._updatedToCorrectVersionDuringDeserialize = customReportLayout._customReportLayoutUpdater.UpdatedLayout();
				customReportLayout._customReportLayoutUpdater.HandleLicensing();
			}

			return customReportLayout;
		}


		public static CustomReportLayout DefaultInvoiceLayout
		{
			get { return Deserialize("DefaultInvoice.xml"); }
		}


		public static CustomReportLayout DefaultStatementLayout
		{
			get { return Deserialize("DefaultStatement.xml"); }
		}


		public static string NewInvoiceLayoutForNewFirm
		{
			get
			{
				string inv = NewInvoiceLayoutXmlFileName;
				// Each tuple gives the section, the subreport control name and the GUID it is
				// assigned. An empty list means the new layout must contain no subreport controls.
				var subReports = !ReportUtility.IsDigitaPracticeManagement ? new List<Tuple<string, string, string>>()
				{
					Tuple.Create("InvoiceFooter", "SubReport_Recap", "C7A017E1-EDA4-412C-9441-8177ADBD92D1"), // Invoice Recap
					Tuple.Create("ReportFooter", "SubReport_Aging", "416E16BF-EF96-44A6-A313-F74722940B74")  //-Invoice Aging
				}
				: new List<Tuple<string, string, string>>();

				return SerializeNewLayoutForNewFirm(inv, subReports);
			}
		}


		public static string NewStatementLayoutForNewFirm
		{
			get
			{
				string stat = NewStatementLayoutXmlFileName;
				var subReports = new List<Tuple<string, string, string>>()
				{
					Tuple.Create("Detail", "SubReport_Ledger", "085C85C6-664F-43D2-9105-3858FA6DE92B")  // Statement Ledger
				};

				return SerializeNewLayoutForNewFirm(stat, subReports);
			}
		}


		internal string LayoutDescriptionForDiagnostics { get; set; }


		internal ReadOnlyCollection<PracticeSchema.Reports.Variables.Data.SummaryGrouping> SummaryGroupingList
		{
			get { return MainReportOptions._summaryGroupingList; }
		}


		[NotNull]
		internal DetailLine2Info GetDetailLine2Info([CanBeNull] UserReportOptions userOptions)
		{
			return new DetailLine2Info(GotConventionalDetailLine2(), userOptions);
		}


		[NotNull]
		internal List<Tuple<float, float>> BuildDetailSectionColumnBoundaryList()
		{
			// Lays the detail columns out left to right from 0, each as wide as
			// CalculateDetailSectionColumnPrintWidth and separated by ColumnSpacing. Example:
			// three columns, width 2.3333 and spacing 0.25 give (0, 2.3333), (2.5833, 4.9166) and
			// (5.1666, 7.4999).
			Detail detailInLayout = (Detail)Report.Sections["Detail"];
			float columnWidth = CalculateDetailSectionColumnPrintWidth();

			var boundaryList = new List<Tuple<float, float>>();
			Tuple<float, float> previousColumnBoundary = null;

			for (int index = 0; index < detailInLayout.ColumnCount; index++)
			{
				float columnBegin = previousColumnBoundary == null ? 0 : previousColumnBoundary.Item2 + detailInLayout.ColumnSpacing;

				previousColumnBoundary = Tuple.Create(columnBegin, columnBegin + columnWidth);
				boundaryList.Add(previousColumnBoundary);
			}

			return boundaryList;
		}


		internal float CalculateDetailSectionColumnPrintWidth()
		{
			Detail detailInLayout = (Detail)Report.Sections["Detail"];

			// Spacing sits only between columns, so there are ColumnCount - 1 gaps. Example:
			// PrintWidth 7.5, three columns and spacing 0.25 give (7.5 - 0.5) / 3, which rounds to
			// 2.3333.
			float totalWidth = Report.PrintWidth - (detailInLayout.ColumnSpacing * (detailInLayout.ColumnCount - 1));
			return FloatRound4(totalWidth / detailInLayout.ColumnCount);
		}


		internal void AddTestSorts()
		{
			// Applies only in test-control runs, to main report layouts on the posted production
			// and billing table; it appends three #-prefixed sort formulas to AdditionalSorts.
			if (ReportGeneratorTester.AddTestControls &&
			    IsMainReportLayout() &&
			    SourceData.PrimaryTable == "Production_And_Billing_Posted")
			{
				string newValues = "#[Production And Billing Posted detail line(Production And Billing Posted)]" +
				                   "#[Production And Billing Posted sheet entry KEY(Production And Billing Posted)]" +
				                   "#[Production And Billing Posted ledger entry KEY(Production And Billing Posted)]";

				SourceData.AdditionalSorts += newValues;
			}
		}


		internal void AddTestControls(IDataService dataService, DataRow reportRequest, Custom.CustomReport mainReport)
		{
			if (ReportGeneratorTester.AddTestControls)
			{
				List<string> formulas;

				// Looks first for the shared FormulaDataColumnExpressionTests list, then for a
				// list keyed by the primary table. A subreport with neither returns quietly, while
				// any other layout without a list throws below.
				if (!ReportGeneratorTester.TestFormulaLists.TryGetValue("FormulaDataColumnExpressionTests", out formulas) &&
				    !ReportGeneratorTester.TestFormulaLists.TryGetValue(SourceData.PrimaryTable, out formulas) &&
				    IsSubReport)
				{
					return;
				}

				if (formulas == null)
					throw new InvalidOperationException();

				if (reportRequest != null)
				{
					ReportGeneratorTester.Verify(formulas.Count > 0, ReportGeneratorTester.VerifyCondition.NoTestControls, reportRequest);

					// A label layout returns here only when reportRequest is given; with a null
					// request it goes on to get plain [{0}] text boxes.
					if (IsLabelLayout())
						return;	// cannot have test controls for label layouts
				}

				// The doubled braces survive the first format as a {0} placeholder for each
				// formula. Non-label output is tagged with %% for the billing worksheet client
				// subreport, $$ for other subreports and ## for main reports.
				string formatText = IsLabelLayout() ? "[{0}]" : StringFormatter.Format("[Unit Test Output(\" {0} \", {{0}})]", new[] { IsBillingWorksheetClientSubReport() ? "%%" : IsSubReport ? "$$" : "##" });

				float printWidth = Report.PrintWidth;
				ReportSection groupHeaderInner = Sections["Detail"];

				if (mainReport != null && mainReport.SummarizeDetailGroup)
				{
					// With 222 or more test formulas the summarize-detail-group setting is
					// disabled for the test. The text boxes then go in the innermost group header,
					// or in its matching footer if the header already has controls.
					mainReport.SummarizeDetailGroupDisabledForTest = (formulas.Count >= 222);
					groupHeaderInner = GetGroupHeaderInner();

					if (groupHeaderInner.Controls.Count > 0)
						groupHeaderInner = GetGroupFooterMatch(groupHeaderInner);
				}
				else
					printWidth = CalculateDetailSectionColumnPrintWidth(); 

				using (var updaterInfo = new CustomReportLayoutUpdaterInfo(dataService, string.Empty, null, null))
				{
					var customUpdater = new CustomReportLayoutUpdater(this, updaterInfo);

					foreach (string formula in formulas)
					{
						// grow header to display additional text boxes
						var reportSection = groupHeaderInner;
						float originalHeight = reportSection.Section.Height;
						// Each formula grows the section by 0.1875 and places a full-width text
						// box at the old bottom edge, so boxes stack downward. Names continue from
						// the current count, so a section with 4 controls gets TextBox5 next.
						reportSection.Section.Height += .1875f;

						// A leading [-1 * is removed from the formula before it is formatted, so
						// [-1 * Fee(X)] is treated as [Fee(X)].
						customUpdater.AddTextControl(reportSection, "TextBox" + (reportSection.Controls.Count + 1), string.Empty, "Tahoma", 10, 0, printWidth, originalHeight, .1875f,
							StringFormatter.Format(formatText, PracticeFormulaUtility.StripBrackets(formula.Replace("[-1 * ", "["))), null);
					}
				}

				RefreshReportLayout();
			}
		}


		internal ReportSection GetGroupHeaderInner()
		{
			// The innermost header sits one level below the configured groups; with GroupByCount 2
			// it is GroupHeader3.
			return Sections[GroupHeaderName + (Options.GroupByCount + 1).ToString()];
		}


		internal ReportSection GetGroupFooterMatch(ReportSection groupHeaderSection)
		{
			// Maps a header to its footer by name, for example GroupHeader3 to GroupFooter3.
			return Sections[groupHeaderSection.Name.Replace(GroupHeaderName, GroupFooterName)];
		}


		internal ReportSourceData GetReportSourceDataForLabelLayout(IDataService dataService)
		{
			// Builds a source-data filter that requires at least one detail text box's formula to
			// be non-blank. Non-label layouts give null.
			if (!IsLabelLayout())
				return null;

			AddTestControls(dataService, null, null);

			DataVariables.PracticeReportMinimalEngine formulaEngine = MinimalEngine.Create(this, dataService);
			ReportSourceData label = new ReportSourceData();

			// The additional source data is created in OR mode, so a row passes when any one of
			// the collected is-not-blank filters holds.
			label.CreateAdditionalSourceDataWithUseOr();

			foreach (ARControl arControl in Report.Sections["Detail"].Controls)
			{
				TextBox detailTextBox = arControl as TextBox;

				if (detailTextBox != null)
				{
					SourceDataFilter dataFilter = PracticeFormulaUtility.GetFilterForIsNotBlank((string)detailTextBox.Tag, formulaEngine);

					// A text box whose formula yields no filter makes the whole result null,
					// except in test-control runs, where that text box is skipped.
					if (dataFilter == null)
					{
						if (ReportGeneratorTester.AddTestControls)
							continue;

						return null;
					}

					label.AdditionalSourceData.SourceDataFilters.Add(dataFilter);
				}
			}

			return label;
		}


		internal void InsertGroup(string oldSuffix, string newSuffix)
		{
			SectionCollection reportSections = Report.Sections;

			// The new header goes just after the old header and the new footer just before the old
			// footer, so the new group nests inside the old one; with suffixes 2 and 3,
			// GroupHeader3 follows GroupHeader2 and GroupFooter3 precedes GroupFooter2.
			GroupHeader groupHeader = new GroupHeader { Name = GroupHeaderName + newSuffix, KeepTogether = true };
			reportSections.Insert(reportSections.IndexOf(reportSections[GroupHeaderName + oldSuffix]) + 1, groupHeader);
			AddReportSection(groupHeader);

			GroupFooter groupFooter = new GroupFooter { Name = GroupFooterName + newSuffix, KeepTogether = true };
			reportSections.Insert(reportSections.IndexOf(reportSections[GroupFooterName + oldSuffix]), groupFooter);
			AddReportSection(groupFooter);
		}


		internal void LoadPictureImage(Picture picture, ReportControl reportControl)
		{
			_customReportLayoutUpdater.LoadPictureImage(picture, reportControl);
		}


		[NotNull]
		internal static CustomReportLayout Deserialize(DataRow reportDefinitionRow, string layoutColumn, IDataService dataService)
		{
			string customLayout = (string)reportDefinitionRow[layoutColumn];
			string layoutDescription = ReportUtility.GetTranslatedDescription(reportDefinitionRow);
			DataRow parentRow = null;
			object parentKey = reportDefinitionRow["parent__report_definition_KEY"];

			// The parent row is looked up in the same table by key. If it is not there, a row
			// stored in the data set's GetUpdatedLayoutAndSaveInRow_ParentRow extended property is
			// used instead.
			if (parentKey != DBNull.Value)
			{
				DataRow[] parentRows = reportDefinitionRow.Table.Select(PracticeFormula.FormatSelectEquals("report_definition_KEY", parentKey));

				if (parentRows.Length != 0)
					parentRow = parentRows[0];
				else
					parentRow = reportDefinitionRow.Table.DataSet.ExtendedProperties["GetUpdatedLayoutAndSaveInRow_ParentRow"] as DataRow;
			}

			using (var updaterInfo = new CustomReportLayoutUpdaterInfo(dataService, layoutDescription, layoutColumn, parentRow))
				return Deserialize(customLayout, updaterInfo);
		}

		#endregion Static Methods

		#region Private Methods

		private void ResetActiveReportLayoutStream(MemoryStream memoryStream)
		{
			// The previous stream is closed and disposed before being replaced, so holders of the
			// old instance can no longer read it.
			if (_reportLayoutStream != null)
			{
				_reportLayoutStream.Close();
				_reportLayoutStream.Dispose();
				_reportLayoutStream = null;
			}

			_reportLayoutStream = memoryStream;
		}


		private void LoadActiveReportLayoutStream(MemoryStream memoryStream)
		{
			// The stream is replaced, a report is created if none exists, the new layout is loaded
			// into it, and the model is rebound to the loaded sections and controls.
			ResetActiveReportLayoutStream(memoryStream);

			if (_report == null)
				_report = new ActiveReport();

			LoadLayoutIntoActiveReport(_report);
			ConfigureReportSectionAndReportControlReferences();
		}


		private void ConfigureReportSectionAndReportControlReferences()
		{
			// Binding is by name. Existing model entries get the live section or control, and
			// unknown ones are added. Model entries with no live counterpart are left as they are.
			foreach (Section section in Report.Sections)
			{
				ReportSection reportSection;

				if (_sections.Exists(section.Name))
				{
					reportSection = _sections[section.Name];
					reportSection.Section = section;
				}
				else
					reportSection = AddReportSection(section);

				foreach (ARControl arControl in section.Controls)
				{
					if (reportSection.Controls.Exists(arControl.Name))
					{
						ReportControl reportControl = reportSection.Controls[arControl.Name];
						reportControl.Control = arControl;
					}
					else
					{
						ReportControl reportControl = new ReportControl
						{
							Control = arControl
						};

						reportSection.Controls.Add(reportControl);
					}
				}
			}
		}


		private void BuildGroupSection(Section group, string newSectionName, ReportSection defaultSection)
		{
			// The section is renamed before its model entry is created, so the entry is found
			// under the new name.
			group.Name = newSectionName;
			ReportSection newReportSection = AddReportSection(group);

			if (defaultSection != null)
			{
				foreach (ReportControl reportControl in defaultSection.Controls)
				{
					newReportSection.Controls.Add(reportControl);
					group.Controls.Add(reportControl.Control);
				}
			}
		}


		private ReportSection AddReportSection(Section section)
		{
			ReportSection reportSection = new ReportSection
			{
				Section = section
			};
			// No check is made for an existing entry of the same name.
			_sections.Add(reportSection);
			return reportSection;
		}

		#endregion Private Methods

		#region Private Static Methods

		private static string SerializeNewLayoutForNewFirm(string xmlFileName, List<Tuple<string, string, string>> subReports)
		{
			// A factory is registered when at most one is registered. The layout's subreport
			// control count must equal the list length, or an InvalidOperationException is thrown
			// before any GUID is assigned.
			if (ReportFactories.Factories.Count <= 1)
				ReportFactories.Register(ReportExtensionReflectionMethods.CreatePCSReportClassFactory());

			CustomReportLayout layout = Deserialize(xmlFileName);

			if (layout.Report.CountControlType(typeof(SubReport)) != subReports.Count)
				throw new InvalidOperationException();

			foreach (var tuple in subReports)
				layout.GetReportControl(tuple.Item1, tuple.Item2).SubReportGuid = tuple.Item3;

			return Serialize(layout);
		}


		private static string Serialize(CustomReportLayout customLayout)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(CustomReportLayout));
			MemoryStream memoryStream = new MemoryStream();
			serializer.Serialize(memoryStream, customLayout);

			// The serialized bytes are read back into an XmlDocument, and its OuterXml string is
			// returned.
			memoryStream.Position = 0;
			XmlDocument serializedXml = new XmlDocument();
			serializedXml.Load(memoryStream);

			return serializedXml.OuterXml;
		}


		[NotNull]
		private static CustomReportLayout Deserialize(string customLayout, CustomReportLayoutUpdaterInfo updaterInfo)
		{
			// Deserializing needs at least one registered factory; the error message names the
			// layout through LayoutDescriptionResolved.
			if (ReportFactories.Factories.Count == 0)
				throw new InvalidOperationException(StringFormatter.Format(DoNotTranslate.ErrorFormat_CannotDeserializeLayoutNoFactoriesRegistered, updaterInfo.LayoutDescriptionResolved));

			bool containsCustomLayout = !StringAppearsToBeAnXmlFileName(customLayout);

			CustomReportLayout layout = null;

			foreach (IModuleReportClassFactory factory in ReportFactories.Factories)
			{
				// Layout XML text goes to the first registered factory. A file name goes to the
				// first factory that reports it can create it, and if none can, an exception
				// naming the layout is thrown.
				if (containsCustomLayout || factory.CanCreateCustomReportLayout(customLayout))
				{
					layout = factory.CreateCustomReportLayout(customLayout, updaterInfo);
					break;
				}
			}

			if (layout == null)
				throw new InvalidOperationException(StringFormatter.Format(DoNotTranslate.ErrorFormat_CannotDeserializeLayoutNoFactoriesContainIt, updaterInfo.LayoutDescriptionResolved));

			return layout;
		}


		private static MemoryStream GetLayoutFromActiveReport(ActiveReport report)
		{
			MemoryStream memoryStream = new MemoryStream();
			// Written as UTF-16 to match the Encoding.Unicode decoding in ActiveReportLayout.
			// Disposing the writer flushes all output; the stream is left at its end, and
			// ActiveReportLayoutStream rewinds it.
			XmlWriterSettings writerSettings = new XmlWriterSettings { Encoding = Encoding.Unicode };

			using (XmlWriter writer = XmlWriter.Create(memoryStream, writerSettings))
				report.SaveLayout(writer);

			return memoryStream;
		}


		internal static string GetUpdatedLayoutForReportCopy(DataRow customFormat, IDataService dataService, ReportType copyReportType, string primaryTableForAddCustomLayout)
		{
			bool isAddCustomReport = primaryTableForAddCustomLayout != null;
			// Adding a custom report starts from the default layout column; a plain copy starts
			// from the custom layout column.
			string colName = isAddCustomReport ? "default_report_layout" : "custom_report_layout";
			string layout = (string)customFormat[colName];
			CustomReportLayout customReportLayout = Deserialize(customFormat, colName, dataService);
			bool differentReportType = (copyReportType != customReportLayout.ReportType);
			bool changeToActivityLibraryReportType = isAddCustomReport && (copyReportType == ReportType.ActivityLibrary);
			bool changeToLabelReportType = isAddCustomReport && (copyReportType == ReportType.Mailing);

			// Re-serializes when the layout was upgraded, when the stored value is only a file
			// name (so the copy gets full XML), or when the report type changes. Otherwise the
			// stored text is returned unchanged.
			if ((customReportLayout.UpdatedToCorrectVersionDuringDeserialize || StringAppearsToBeAnXmlFileName(layout)) || differentReportType)
			{
				customReportLayout.ReportType = copyReportType;

				if (changeToActivityLibraryReportType)
					CustomReportLayoutUpdater.RemoveOverlappingControlsForAddCustomReport(customReportLayout, dataService);
				else if (changeToLabelReportType)
					CustomReportLayoutUpdater.ConfigurePrimaryTableForAddCustomMailing(customReportLayout, dataService, primaryTableForAddCustomLayout);

				layout = Serialize(customReportLayout);
			}

			return layout;
		}


		internal static bool StringAppearsToBeAnXmlFileName(string customLayout)
		{
			// Names under 260 characters that end in .xml count as file names; the ordinal check
			// is case-sensitive, so Invoice.xml matches and Invoice.XML does not.
			return customLayout.Length < 260 && customLayout.EndsWith(".xml", StringComparison.Ordinal);	// max. allowable file name length
		}


		private static string GetInvoiceGroupHeaderName(int groupLevel)
		{
			// Level 2 gives Group2Header; the footer name below is built the same way, giving
			// Group2Footer.
			return InvariantCulture.Format("Group{0}Header", groupLevel);
		}


		private static string GetInvoiceGroupFooterName(int groupLevel)
		{
			return InvariantCulture.Format("Group{0}Footer", groupLevel);
		}

		#endregion Private Static Methods

		/// <summary>
		/// Creates or resets a minimal formula engine and feeds it group count, detail-line count,
		/// detail-line basis, summary groupings, filter pairs and subreport state from the layout's
		/// shared options.
		/// </summary>
		public static class MinimalEngine
		{
			internal static DataVariables.PracticeReportMinimalEngine Create(CustomReportLayout customLayout, IDataService dataService)
			{
				var formulaEngine = new DataVariables.PracticeReportMinimalEngine(dataService);
				Adjust(customLayout, formulaEngine);
				return formulaEngine;
			}


			public static void Reset(CustomReportLayout customLayout, DataVariables.PracticeReportMinimalEngine formulaEngine)
			{
				formulaEngine.ResetEngineData();
				Adjust(customLayout, formulaEngine);
			}


			private static void Adjust(CustomReportLayout customLayout, DataVariables.PracticeReportMinimalEngine formulaEngine)
			{
				SharedReportOptions sharedOptions = customLayout.MainReportOptions;
				formulaEngine.Adjust(sharedOptions._groupByCount, sharedOptions._detailLineCount, sharedOptions._detailLineBasedOn);
				formulaEngine.Adjust(sharedOptions._summaryGroupingList, customLayout.SourceData.FilterBasePairs, customLayout.IsSubReport, customLayout.GetDetailLine2Info(null));
			}
		}


		#region Private Class SharedReportOptions

		/// <summary>
		/// The settings are read once in the constructor and never change afterwards. Any layout
		/// the constructor creates itself is disposed before it finishes.
		/// </summary>
		private sealed class SharedReportOptions
		{
			internal readonly int _groupByCount;
			internal readonly int _detailLineCount;
			internal readonly string _detailLineBasedOn;
			internal readonly ReadOnlyCollection<PracticeSchema.Reports.Variables.Data.SummaryGrouping> _summaryGroupingList;


			internal SharedReportOptions(CustomReportLayout customLayout)
			{
				ReportType reportType = customLayout.ReportType;
				Guid licenseReportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;
				// Marks the billing worksheet layout, whose subreport group level is fixed at 3
				// below unless a fallback layout clears it.
				bool gotDetailBillingWorksheetClientSubReport = licenseReportDefinitionGuid.Equals(ReportDefinition.BillingWorksheetGuid);

				bool usedChildLayout = false;
				CustomReportLayout customLayoutToUse = customLayout;

				try
				{
					if (ReportDefinition.IsInvoiceOrStatement(reportType))
					{
						if (reportType == ReportType.Statement && customLayout.IsSubReport)
							customLayoutToUse = GetParentLayoutSafely(() => DefaultStatementLayout) ?? customLayout;

						// Invoices and statements use a temporary layout with the chosen sections
						// and group count, one detail line and no detail-line basis.
						customLayoutToUse = new CustomReportLayout { Sections = customLayoutToUse.Sections, Options = { GroupByCount = customLayoutToUse.Options.GroupByCount, DetailLineCount = 1, DetailLineBasedOn = string.Empty } };
						usedChildLayout = true;
					}
					else if (customLayout.IsReportSubReport())
					{
						// A report subreport takes its settings from the parent report definition
						// found by the license GUID.
						customLayoutToUse = GetParentLayoutSafely(() => Deserialize(ReportGUIPresenter.GetReportDefinitionRowByGuid(licenseReportDefinitionGuid, ServiceManager.CurrentDataService)));

						if (customLayoutToUse == null)
						{
							bool gotDetailLineWithTotals = ReportDefinition.GotDetailLine2_2008_2_0_2(licenseReportDefinitionGuid) || gotDetailBillingWorksheetClientSubReport;
							int detailLineCount = gotDetailLineWithTotals ? 2 : (licenseReportDefinitionGuid.Equals(ReportDefinition.StaffBillingRatesGuid) ? 0 : 1);
							customLayoutToUse = new CustomReportLayout { Options = { GroupByCount = 0, DetailLineCount = detailLineCount, DetailLineBasedOn = string.Empty } };
							usedChildLayout = true;
							gotDetailBillingWorksheetClientSubReport = false;
						}
					}

					_groupByCount = customLayoutToUse.Options.GroupByCount;
					_detailLineCount = customLayoutToUse.Options.DetailLineCount;
					_detailLineBasedOn = customLayoutToUse.Options.DetailLineBasedOn;
					_summaryGroupingList = SummaryGroupingList(customLayoutToUse);
				}
				finally
				{
					if (usedChildLayout)
						customLayoutToUse.Dispose();
				}

				// Non-report layouts mark the Grand Total entry, the billing worksheet marks index
				// 3, and other report layouts mark the last entry. Example: two groups without
				// detail groups give three entries, and index 2 is marked.
				int subReportGroupLevel = !ReportDefinition.IsReportLayout(reportType) ? 0 : (gotDetailBillingWorksheetClientSubReport ? 3 : _summaryGroupingList.Count - 1);
				_summaryGroupingList[subReportGroupLevel].IsSubReportGroupLevel = true;
			}


			private static CustomReportLayout GetParentLayoutSafely(Func<CustomReportLayout> getParentLayout)
			{
				try
				{
					return getParentLayout.Invoke();
				}
				catch (Exception)
				{
					// Failure to load a parent is tolerated only when the Internal Report Designer
					// factory is registered; otherwise the exception propagates.
					if (!ReportFactories.Factories.Cast<IModuleReportClassFactory>().Any(factory => factory.Name == "Internal Report Designer"))
						throw;

					return null;
				}
			}


			private static ReadOnlyCollection<PracticeSchema.Reports.Variables.Data.SummaryGrouping> SummaryGroupingList(CustomReportLayout customLayout)
			{
				List<PracticeSchema.Reports.Variables.Data.SummaryGrouping> results = new List<PracticeSchema.Reports.Variables.Data.SummaryGrouping>();

				// The Grand Total entry is always first, so group level n lands at index n.
				results.Add(new PracticeSchema.Reports.Variables.Data.SummaryGrouping("Grand Total", "[Key(Firm)]", "Firm", "Firm"));

				// Expects one entry per group plus Grand Total, plus one more for each section
				// that uses the detail group.
				int required = customLayout.Options.GroupByCount + 1;
				var reportSectionList = customLayout.Sections.Cast<ReportSection>()
					.Where(reportSection => reportSection.SubSectionGroupLevel == 0 && reportSection.Section.Type == SectionType.GroupHeader && reportSection.Formula.Length > 0)
					.OrderBy(reportSection => reportSection.Section.GroupLevel());

				foreach (ReportSection reportSection in reportSectionList)
				{
					// DoNotSummarize is allowed only together with UseDetailGroup, and a group
					// header at level 0 is rejected.
					if (reportSection.DoNotSummarize && !reportSection.UseDetailGroup)
						throw new InvalidOperationException("invalid setting");

					if (reportSection.Section.GroupLevel() == 0)
						throw new InvalidOperationException("invalid level");

					string description = GetValidBookmarkFormula(reportSection, false, customLayout);
					string id = GetValidBookmarkFormula(reportSection, true, customLayout);

					if (id == null)
						throw new InvalidOperationException("invalid group id");

					string groupFormula = reportSection.Formula;
					// Group formulas must be a group key, detail group key, key, date format or
					// the taxing-authority sort order.
					if (!StringOrdinal.StartsWith(groupFormula, "[Group Key(") &&
						groupFormula != "[Detail Group Key]" &&
						!StringOrdinal.StartsWith(groupFormula, "[Key(") &&
						!StringOrdinal.StartsWith(groupFormula, "[Date Format(") &&
						groupFormula != "[Ledger Entry Taxing Authority Summary detail sort order(Ledger Entry Taxing Authority Summary)]")
					{
						throw new InvalidOperationException("invalid formula");
					}

					// Both naming forms give the same table name: Group1Header becomes Group1 and
					// GroupHeader2 becomes Group2, since anything starting with Group is cut to
					// six characters.
					string groupTableName = reportSection.Name.Replace("Header", string.Empty);	// invoice Group#Header only

					if (StringOrdinal.StartsWith(groupTableName, "Group"))
						groupTableName = groupTableName.Substring(0, 6);

					results.Add(new PracticeSchema.Reports.Variables.Data.SummaryGrouping(groupTableName, groupFormula, id, description));
					required += (reportSection.UseDetailGroup ? 1 : 0);
				}

				// Example: GroupByCount 2 with two qualifying headers, neither using the detail
				// group, gives required 3 and three entries; a missing header fails this check.
				if (results.Count != required)
					throw new InvalidOperationException("invalid count");

				return results.AsReadOnly();
			}


			private static string GetValidBookmarkFormula(ReportSection reportSection, bool getId, CustomReportLayout customLayout)
			{
				string bookmarkFormula = reportSection.BookmarkField;

				// An empty bookmark on a layout without a license GUID falls back to
				// level-numbered formulas, such as [Group ID(2)] or [Group Description(2)]. An
				// empty bookmark with a license GUID gives null.
				if (bookmarkFormula.Length == 0 && customLayout.LicenseReportDefinitionGuid == null)
					return InvariantCulture.Format(getId ? "[Group ID({0})]" : "[Group Description({0})]", reportSection.Section.GroupLevel());

				// ID formulas are returned as they are for the id; for the description, their ID
				// text is swapped for Description text.
				if (StringOrdinal.StartsWith(bookmarkFormula, "[Group ID("))
					return GetBookmarkFormula(bookmarkFormula, getId, "[Group ID(", "[Group Description(");

				if (bookmarkFormula == "[Detail Group ID]")
					return GetBookmarkFormula(bookmarkFormula, getId, "[Detail Group ID]", "[Detail Group Description]");

				if (StringOrdinal.StartsWith(bookmarkFormula, "[ID("))
					return GetBookmarkFormula(bookmarkFormula, getId, "[ID(", "[Description(");

				if (StringOrdinal.StartsWith(bookmarkFormula, "[Ledger Entry Description(") ||
					bookmarkFormula == "[Translate Terms(Description(Interaction interaction type(Interaction)))] - [Date Format(Interaction Entry Date(Interaction), FullShortestDate)]" ||
					bookmarkFormula == "[Invoice Number - Date(Invoice)]" ||
					bookmarkFormula == "[Task task number(Task)]" ||
					bookmarkFormula == "[Ledger Entry Taxing Authority Summary Group Description(Ledger Entry Taxing Authority Summary)]")
				{
					return bookmarkFormula;
				}

				if (bookmarkFormula == "[Billing Worksheet Client ID(Billing Worksheet)]")
				{
					// The billing worksheet client bookmark keeps its ID formula for the id and
					// uses the client description formula for the description.
					if (!getId)
						return "[Billing Worksheet client  description(Billing Worksheet)]";

					return bookmarkFormula;
				}

				// Any other bookmark gives null, which the caller rejects when it is needed as the
				// id.
				return null;
			}


			private static string GetBookmarkFormula(string idFormula, bool getId, string oldText, string newText)
			{
				// For example, [Group ID(2)] stays as it is for the id and becomes [Group
				// Description(2)] for the description.
				return getId ? idFormula : idFormula.Replace(oldText, newText);
			}
		}

		#endregion Private Class SharedReportOptions
	}
}
