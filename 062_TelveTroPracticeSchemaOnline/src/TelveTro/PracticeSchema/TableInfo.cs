/*
 * Defines a fixed catalogue of database tables, each described by an integer key, a table name and
 * a short default alias, and each exposed as a public static read-only field. The static
 * constructor first builds every entry. It then uses reflection to sweep all public static fields
 * of this type into one read-only list, and indexes that list by name and by key. All returns the
 * list, and ForName and ForKey read the two indexes. EnumViews and ComplexEnumViews return
 * hand-picked subsets of the same shared instances. All state is static and is set once during
 * type initialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Instances cannot be changed from outside because the property setters are private. Equals is
	/// not overridden, so == compares references. That works here because each table has exactly
	/// one shared instance, created in the static constructor.
	/// </summary>
	public class TableInfo
	{
		/// <summary>
		/// Every registered entry, filled by reflection at the end of the static constructor. It is
		/// wrapped read-only so that callers of All cannot add or remove entries.
		/// </summary>
		private static readonly ReadOnlyCollection<TableInfo> _all;
		/// <summary>
		/// Index by Name using the default string comparer, so lookups are ordinal and
		/// case-sensitive: "Staff" matches, but "staff" and "STAFF" do not.
		/// </summary>
		private static readonly Dictionary<string, TableInfo> _byName;
		/// <summary>
		/// Index by TableInformationKey. The keys are sparse (3, 5, 6, 7, 8, 13, ...), so gaps such
		/// as 4 or 9 have no entry.
		/// </summary>
		private static readonly Dictionary<int, TableInfo> _byKey;

		/// <summary>
		/// Runs once, before the first use of any static member, including a plain read such as
		/// TableInfo.Staff. After it finishes, the collections are only read. Any exception thrown
		/// here is rethrown as a TypeInitializationException on every later access to the type, so
		/// a bad entry makes the whole class unusable rather than failing one lookup.
		/// </summary>
		static TableInfo()
		{
			// Each line creates one entry: the key, the table name as stored (with underscores),
			// and the default alias. To add a table, declare a public static readonly field
			// further down and assign it here, above the indexing block. The reflection sweep then
			// registers it with no other change. Its key and name must both differ from every
			// existing entry.
			BillingRateType = new TableInfo(3, "Billing_Rate_Type", "BRT");
			// This field keeps the table's lowercase name, and its alias equals that name.
			dtproperties = new TableInfo(5, "dtproperties", "dtproperties");
			Privilege = new TableInfo(6, "Privilege", "P");
			PrivilegeDependency = new TableInfo(7, "Privilege_Dependency", "PD");
			SecurityGroup = new TableInfo(8, "Security_Group", "SG");
			Staff = new TableInfo(13, "Staff", "S");
			StaffBillingRate = new TableInfo(14, "Staff_Billing_Rate", "SBR");
			StaffLevel = new TableInfo(16, "Staff_Level", "SL");
			StaffRateTable = new TableInfo(17, "Staff_Rate_Table", "SRT");
			StaffSecurityGroup = new TableInfo(18, "Staff_Security_Group", "SSG");
			TableInformation = new TableInfo(19, "Table_Information", "TI");
			Department = new TableInfo(21, "Department", "D");
			Firm = new TableInfo(23, "Firm", "Firm");
			Office = new TableInfo(24, "Office", "O");
			PracticeUser = new TableInfo(25, "Practice_User", "PU");
			StaffStatus = new TableInfo(32, "Staff_Status", "SS");
			UserSession = new TableInfo(36, "User_Session", "US");
			Activity = new TableInfo(38, "Activity", "A");
			ActivityClass = new TableInfo(39, "Activity_Class", "AC");
			ActivityStatus = new TableInfo(40, "Activity_Status", "AST");
			ActivityCategory = new TableInfo(41, "Activity_Category", "AG");
			Filter = new TableInfo(46, "Filter", "F");
			FilterLine = new TableInfo(48, "Filter_Line", "FL");
			FilterLineType = new TableInfo(49, "Filter_Line_Type", "FLT");
			FilterSelect = new TableInfo(53, "Filter_Select", "FS");
			FilterType = new TableInfo(54, "Filter_Type", "FT");
			TaxArea = new TableInfo(56, "Tax_Area", "TA");
			TaxAreaTaxingAuthority = new TableInfo(57, "Tax_Area_Taxing_Authority", "TATA");
			TaxingAuthority = new TableInfo(58, "Taxing_Authority", "TAU");
			TaxingAuthorityType = new TableInfo(59, "Taxing_Authority_Type", "TAT");
			CustomField = new TableInfo(60, "Custom_Field", "CF");
			CustomFieldType = new TableInfo(61, "Custom_Field_Type", "CFT");
			ServiceCharge = new TableInfo(81, "Service_Charge", "SC");
			ServiceChargeType = new TableInfo(82, "Service_Charge_Type", "SCT");
			CustomGrouping = new TableInfo(83, "Custom_Grouping", "CG");
			CustomValue = new TableInfo(84, "Custom_Value", "CV");
			Term = new TableInfo(88, "Term", "Term");
			CustomFieldview = new TableInfo(91, "Custom_Fieldview", "CFV");
			CustomFieldviewType = new TableInfo(92, "Custom_Fieldview_Type", "CFVT");
			Client = new TableInfo(93, "Client", "C");
			ClientClass = new TableInfo(94, "Client_Class", "CC");
			ClientStatus = new TableInfo(95, "Client_Status", "CS");
			Engagement = new TableInfo(96, "Engagement", "CE");
			EngagementStatus = new TableInfo(98, "Engagement_Status", "CES");
			EngagementType = new TableInfo(99, "Engagement_Type", "CET");
			Entity = new TableInfo(100, "Entity", "Entity");
			UserPreference = new TableInfo(101, "User_Preference", "UP");
			Contact = new TableInfo(104, "Contact", "CT");
			ContactAddress = new TableInfo(105, "Contact_Address", "CTA");
			ContactAddressType = new TableInfo(106, "Contact_Address_Type", "CTAT");
			ContactEmail = new TableInfo(107, "Contact_Email", "CTE");
			ContactEmailType = new TableInfo(108, "Contact_Email_Type", "CTET");
			ContactPhone = new TableInfo(109, "Contact_Phone", "CTP");
			ContactPhoneType = new TableInfo(110, "Contact_Phone_Type", "CTPT");
			StandardText = new TableInfo(111, "Standard_Text", "ST");
			EngagementTemplate = new TableInfo(112, "Engagement_Template", "CEP");
			ActivityMethod = new TableInfo(113, "Activity_Method", "AM");
			BillingDecision = new TableInfo(114, "Billing_Decision", "BD");
			Invoice = new TableInfo(115, "Invoice", "I");
			RateType = new TableInfo(117, "Rate_Type", "RT");
			RoundingMethod = new TableInfo(118, "Rounding_Method", "RM");
			SheetEntry = new TableInfo(120, "Sheet_Entry", "SHE");
			TimeStyle = new TableInfo(122, "Time_Style", "TS");
			UserPreferenceDefaultEntryDate = new TableInfo(125, "User_Preference_Default_Entry_Date", "UPDED");
			UserPreferenceDefaultSheetDate = new TableInfo(126, "User_Preference_Default_Sheet_Date", "UPDSD");
			Timer = new TableInfo(128, "Timer", "T");
			FilterBaseType = new TableInfo(129, "Filter_Base_Type", "FBT");
			FilterRangeType = new TableInfo(130, "Filter_Range_Type", "FRT");
			AdditionalContact = new TableInfo(131, "Additional_Contact", "ACT");
			ContactType = new TableInfo(132, "Contact_Type", "CTT");
			ReportDefinition = new TableInfo(133, "Report_Definition", "RD");
			ActiveFilter = new TableInfo(135, "Active_Filter", "AF");
			SheetEntryType = new TableInfo(136, "Sheet_Entry_Type", "SHET");
			ContactCategory = new TableInfo(137, "Contact_Category", "CTC");
			ContactContactCategory = new TableInfo(138, "Contact_Contact_Category", "CTCTC");
			DatabaseProperty = new TableInfo(141, "Database_Property", "DP");
			ActivitySurchargeMethod = new TableInfo(144, "Activity_Surcharge_Method", "ASM");
			EngagementSurchargeMethod = new TableInfo(145, "Engagement_Surcharge_Method", "ESM");
			RecurringBill = new TableInfo(146, "Recurring_Bill", "RB");
			RecurringBillMethod = new TableInfo(147, "Recurring_Bill_Method", "RBM");
			ReportCategory = new TableInfo(148, "Report_Category", "RC");
			BillingDecisionTaxingAuthority = new TableInfo(149, "Billing_Decision_Taxing_Authority", "BDTA");
			ReportProfile = new TableInfo(150, "Report_Profile", "RP");
			ReportProfileReportDefinition = new TableInfo(151, "Report_Profile_Report_Definition", "RPRD");
			StaffLocator = new TableInfo(152, "Staff_Locator", "SLO");
			StaffLocatorStatus = new TableInfo(153, "Staff_Locator_Status", "SLOS");
			PrintOption = new TableInfo(154, "Print_Option", "PO");
			BankAccount = new TableInfo(155, "Bank_Account", "BA");
			FirmDate = new TableInfo(156, "Firm_Date", "FD");
			LedgerEntry = new TableInfo(157, "Ledger_Entry", "LE");
			LedgerEntryApplication = new TableInfo(158, "Ledger_Entry_Application", "LEA");
			LedgerEntryType = new TableInfo(159, "Ledger_Entry_Type", "LET");
			LedgerEntryServiceCharge = new TableInfo(160, "Ledger_Entry_Service_Charge", "LESC");
			UserSessionPattern = new TableInfo(161, "User_Session_Pattern", "USP");
			ClientShortcut = new TableInfo(162, "Client_Shortcut", "CSC");
			BillingMethod = new TableInfo(163, "Billing_Method", "BM");
			ReportType = new TableInfo(164, "Report_Type", "RTP");
			StaffReportDefinition = new TableInfo(165, "Staff_Report_Definition", "SRD");
			ClientStatusEvent = new TableInfo(167, "Client_Status_Event", "CSS");
			FirmShortcut = new TableInfo(168, "Firm_Shortcut", "FSC");
			IntegrationApplication = new TableInfo(169, "Integration_Application", "IA");
			IntegrationInvoice = new TableInfo(170, "Integration_Invoice", "II");
			IntegrationInvoicePriorPayment = new TableInfo(171, "Integration_Invoice_Prior_Payment", "IIPP");
			Priority = new TableInfo(172, "Priority", "PY");
			Project = new TableInfo(173, "Project", "PJ");
			ProjectExtension = new TableInfo(174, "Project_Extension", "PJX");
			ProjectGenerationMethod = new TableInfo(175, "Project_Generation_Method", "PGM");
			ProjectTemplate = new TableInfo(176, "Project_Template", "PT");
			ProjectTemplateEntity = new TableInfo(177, "Project_Template_Entity", "PTE");
			ProjectTemplateExtension = new TableInfo(178, "Project_Template_Extension", "PTX");
			ReportDefinitionSecurityGroup = new TableInfo(179, "Report_Definition_Security_Group", "RDSG");
			StaffGroupingType = new TableInfo(180, "Staff_Grouping_Type", "SGT");
			StaffShortcut = new TableInfo(181, "Staff_Shortcut", "SSC");
			StatusEvent = new TableInfo(182, "Status_Event", "SE");
			StatusEventType = new TableInfo(183, "Status_Event_Type", "SETP");
			TargetDateMethod = new TableInfo(184, "Target_Date_Method", "TDM");
			Task = new TableInfo(185, "Task", "TK");
			TaskTemplate = new TableInfo(186, "Task_Template", "TKT");
			TrackingDescription = new TableInfo(187, "Tracking_Description", "TD");
			UpdateDataChangeLog = new TableInfo(188, "Update_Data_Change_Log", "UDCL");
			UserPreferenceDefaultInvoiceDate = new TableInfo(189, "User_Preference_Default_Invoice_Date", "UPDID");
			EventClassPropertyType = new TableInfo(190, "Event_Class_Property_Type", "ECP");
			EventClassType = new TableInfo(191, "Event_Class_Type", "EC");
			EventType = new TableInfo(192, "Event_Type", "E");
			Feature = new TableInfo(193, "Feature", "Feature");
			MonitoredEvent = new TableInfo(194, "Monitored_Event", "ME");
			MonitoredEventAction = new TableInfo(195, "Monitored_Event_Action", "MEA");
			RecordedEvent = new TableInfo(196, "Recorded_Event", "RE");
			RecordedEventNotification = new TableInfo(197, "Recorded_Event_Notification", "REN");
			AlertLevel = new TableInfo(198, "Alert_Level", "AL");
			DepartmentGroupingType = new TableInfo(199, "Department_Grouping_Type", "DGT");
			ProjectTemplateDefinition = new TableInfo(200, "Project_Template_Definition", "PTD");
			ProjectTemplateDefinitionImported = new TableInfo(201, "Project_Template_Definition_Imported", "PTDI");
			ProjectTemplateDefinitionExtension = new TableInfo(202, "Project_Template_Definition_Extension", "PTDX");
			ScheduleItem = new TableInfo(203, "Schedule_Item", "SI");
			Link = new TableInfo(204, "Link", "L");
			LinkGroup = new TableInfo(205, "Link_Group", "LG");
			ClientStaffGrouping = new TableInfo(206, "Client_Staff_Grouping", "CSG");
			StaffNetstaff = new TableInfo(207, "Staff_Netstaff", "SN");
			Interaction = new TableInfo(208, "Interaction", "N");
			ScheduleEntry = new TableInfo(209, "Schedule_Entry", "SIAE");
			Tag = new TableInfo(210, "Tag", "Tag");
			TaggedItem = new TableInfo(211, "Tagged_Item", "TGI");
			ScheduleItemBudgetRemainingEntry = new TableInfo(212, "Schedule_Item_Budget_Remaining_Entry", "SIBRE");
			TimeZone = new TableInfo(213, "Time_Zone", "TZ");
			AttachmentContent = new TableInfo(214, "Attachment_Content", "ATTC");
			Attachment = new TableInfo(215, "Attachment", "ATT");
			IntegrationSheetEntry = new TableInfo(216, "Integration_Sheet_Entry", "ISE");
			PortalUser = new TableInfo(217, "Portal_User", "POU");
			FileTransfer = new TableInfo(218, "File_Transfer", "FIT");
			FileTransferFile = new TableInfo(219, "File_Transfer_File", "FITF");
			FileTransferEvent = new TableInfo(220, "File_Transfer_Event", "FITE");
			CustomChart = new TableInfo(221, "Custom_Chart", "CMC");
			CalendarCategory = new TableInfo(222, "Calendar_Category", "CALCTGY");
			ClientFinancialData = new TableInfo(223, "Client_Financial_Data", "CLFD");
			ClientFinancialDataDescription = new TableInfo(224, "Client_Financial_Data_Description", "CLFDD");
			AdministrativeActivityType = new TableInfo(225, "Administrative_Activity_Type", "AAT");
			BenefitEntryType = new TableInfo(226, "Benefit_Entry_Type", "BET");
			BenefitType = new TableInfo(227, "Benefit_Type", "BT");
			BudgetGeneration = new TableInfo(228, "Budget_Generation", "BG");
			ClientStaffGroupingType = new TableInfo(229, "Client_Staff_Grouping_Type", "CSGT");
			CreditCardType = new TableInfo(230, "Credit_Card_Type", "CCT");
			CustomChartType = new TableInfo(231, "Custom_Chart_Type", "CHT");
			CustomFormulaDataType = new TableInfo(232, "Custom_Formula_Data_Type", "CFDT");
			CustomPortletType = new TableInfo(233, "Custom_Portlet_Type", "CPT");
			DashboardLayoutType = new TableInfo(234, "Dashboard_Layout_Type", "DLT");
			DatasharingApplication = new TableInfo(235, "Datasharing_Application", "DA");
			EducationAccountancy = new TableInfo(236, "Education_Accountancy", "EA");
			EducationAccountancyCategory = new TableInfo(237, "Education_Accountancy_Category", "EAC");
			EducationAccountancyType = new TableInfo(238, "Education_Accountancy_Type", "EAT");
			EducationDeliveryFormat = new TableInfo(239, "Education_Delivery_Format", "EDF");
			FileTransferEventType = new TableInfo(240, "File_Transfer_Event_Type", "FTET");
			FileTransferFileSignatureStatus = new TableInfo(241, "File_Transfer_File_Signature_Status", "FTFSS");
			FileTransferFileStatus = new TableInfo(242, "File_Transfer_File_Status", "FTFS");
			FileTransferStatus = new TableInfo(243, "File_Transfer_Status", "FTS");
			FileTransferType = new TableInfo(244, "File_Transfer_Type", "FTT");
			FirmDateType = new TableInfo(245, "Firm_Date_Type", "FDT");
			GLEntryExportAccountingMethod = new TableInfo(246, "GL_Entry_Export_Accounting_Method", "GLEEAM");
			GLEntryExportBillAmountBasis = new TableInfo(247, "GL_Entry_Export_Bill_Amount_Basis", "GLEEBAB");
			GLEntryExportTaxBasis = new TableInfo(248, "GL_Entry_Export_Tax_Basis", "GLEETB");
			GLEntryExportType = new TableInfo(249, "GL_Entry_Export_Type", "GLEET");
			HistoryAction = new TableInfo(250, "History_Action", "HA");
			InteractionAssociation = new TableInfo(251, "Interaction_Association", "IC");
			InteractionSubtype = new TableInfo(252, "Interaction_Subtype", "IU");
			InteractionType = new TableInfo(253, "Interaction_Type", "IT");
			InvoiceFormatStorageStyle = new TableInfo(254, "Invoice_Format_Storage_Style", "IFSS");
			LinkType = new TableInfo(255, "Link_Type", "LT");
			MonthInfo = new TableInfo(256, "Month_Info", "MI");
			OfficeGroupingType = new TableInfo(257, "Office_Grouping_Type", "OGT");
			PortalUserType = new TableInfo(258, "Portal_User_Type", "PUT");
			RecurrenceExpirationMethod = new TableInfo(259, "Recurrence_Expiration_Method", "REM");
			RecurrenceGenerationMethod = new TableInfo(260, "Recurrence_Generation_Method", "RGM");
			RecurrenceMethod = new TableInfo(261, "Recurrence_Method", "RH");
			ReferralType = new TableInfo(262, "Referral_Type", "RY");
			ScheduleItemType = new TableInfo(263, "Schedule_Item_Type", "SIT");
			ScheduledBenefitStatus = new TableInfo(264, "Scheduled_Benefit_Status", "SBS");
			ScheduledPhoneCallStatus = new TableInfo(265, "Scheduled_Phone_Call_Status", "SPCS");
			StaffAssignmentMethod = new TableInfo(266, "Staff_Assignment_Method", "SAM");
			SubmittalStatus = new TableInfo(267, "Submittal_Status", "SU");
			UserPreferenceDefaultWipDate = new TableInfo(268, "User_Preference_Default_Wip_Date", "UPDWD");
			UserSessionStatus = new TableInfo(269, "User_Session_Status", "USS");
			SqlErrorMessage = new TableInfo(270, "Sql_Error_Message", "SEM");
			LedgerEntryTypeId = new TableInfo(271, "Ledger_Entry_Type_Id", "LETI");
			ScheduleItemAssignment = new TableInfo(272, "Schedule_Item_Assignment", "SIA");
			ScheduleItemSeries = new TableInfo(273, "Schedule_Item_Series", "SIS");
			ProjectTemplateDefinitionLong = new TableInfo(274, "Project_Template_Definition_Long", "PTDL");
			LedgerEntrySubtype = new TableInfo(275, "Ledger_Entry_Subtype", "LEST");
			DigitaVatPeriod = new TableInfo(276, "Digita_Vat_Period", "DVP");
			{
				// Inside the static constructor, GetCurrentMethod() returns the constructor
				// itself, so DeclaringType is TableInfo. The line yields typeof(TableInfo) without
				// naming the type.
				var type = MethodBase.GetCurrentMethod().DeclaringType;
				// Collects the public static fields whose type is TableInfo or a subclass, and
				// reads each with GetValue(null), since static fields need no instance.
				// BindingFlags.Public excludes the private _all, _byName and _byKey fields.
				// EnumViews and ComplexEnumViews are properties, not fields, so they are not swept
				// in either. Reflection does not promise any field order, so do not rely on All
				// following declaration order. This step must run after every assignment above; a
				// field still null here would make the dictionary key selectors below throw
				// NullReferenceException.
				_all = new ReadOnlyCollection<TableInfo>(type
					.GetFields(BindingFlags.Public | BindingFlags.Static)
					.Where(f => type.IsAssignableFrom(f.FieldType))
					.Select(f => (TableInfo) f.GetValue(null))
					.ToList());
				// ToDictionary throws ArgumentException when two entries share a Name, so a
				// duplicated table name stops type initialization. Example: the entry stored under
				// "Staff_Billing_Rate" is StaffBillingRate, with key 14 and alias "SBR".
				_byName = _all.ToDictionary(info => info.Name);
				// The same rule applies to keys: giving a second entry the key 13 makes this line
				// throw. With the current data, key 13 maps to Staff, whose name is "Staff" and
				// alias is "S".
				_byKey = _all.ToDictionary(info => info.TableInformationKey);
			}
		}
		
		/// <summary>
		/// Returns the same read-only wrapper on every call. Its IList mutators (Add, Remove, Clear
		/// and the indexer setter) throw NotSupportedException.
		/// </summary>
		public static IList<TableInfo> All
		{
			get { return _all; }
		}

		/// <summary>
		/// Expects the stored table name, with underscores and exact case. "Staff_Billing_Rate"
		/// returns StaffBillingRate. The field name "StaffBillingRate" and the lowercase
		/// "staff_billing_rate" both throw KeyNotFoundException, and null throws
		/// ArgumentNullException. A caller that may pass an unknown name must catch the exception
		/// or search All first.
		/// </summary>
		public static TableInfo ForName(string name)
		{
			return _byName[name];
		}
		
		/// <summary>
		/// An unknown key throws KeyNotFoundException instead of returning null. ForKey(3) returns
		/// BillingRateType, while ForKey(4) throws because no entry uses 4.
		/// </summary>
		public static TableInfo ForKey(int key)
		{
			return _byKey[key];
		}
		
		/// <summary>
		/// This constructor is public and does not validate its arguments. Only instances assigned
		/// to the public static fields appear in All, ForName and ForKey. A separately built
		/// instance with identical values is a different object under reference equality, so it
		/// will not match a registered entry.
		/// </summary>
		public TableInfo(int tableInformationKey, string name, string defaultAlias)
		{
			TableInformationKey = tableInformationKey;
			Name = name;
			DefaultAlias = defaultAlias;
		}

		/// <summary>
		/// The integer that _byKey and ForKey use. It must be unique across all entries.
		/// </summary>
		public int TableInformationKey { get; private set; }
		/// <summary>
		/// The table name exactly as passed in, such as "Staff_Billing_Rate", and the value ForName
		/// matches against. It differs from the field name, which drops the underscores.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Not indexed and not checked for uniqueness. For Firm, Term, Entity, Feature, Tag and
		/// dtproperties, the alias equals the table name.
		/// </summary>
		public string DefaultAlias { get; private set; }

		/// <summary>
		/// These fields make up the registry. The reflection sweep picks up every public static
		/// field of type TableInfo, so declaring one here registers it automatically. A field that
		/// is declared but never assigned in the static constructor stays null and breaks the
		/// indexing. Because the fields are readonly, only the static constructor can set them.
		/// </summary>
		public static readonly TableInfo BillingRateType;

		public static readonly TableInfo dtproperties;

		public static readonly TableInfo Privilege;

		public static readonly TableInfo PrivilegeDependency;

		public static readonly TableInfo SecurityGroup;

		public static readonly TableInfo Staff;

		public static readonly TableInfo StaffBillingRate;

		public static readonly TableInfo StaffLevel;

		public static readonly TableInfo StaffRateTable;

		public static readonly TableInfo StaffSecurityGroup;

		public static readonly TableInfo TableInformation;

		public static readonly TableInfo Department;

		public static readonly TableInfo Firm;

		public static readonly TableInfo Office;

		public static readonly TableInfo PracticeUser;

		public static readonly TableInfo StaffStatus;

		public static readonly TableInfo UserSession;

		public static readonly TableInfo Activity;

		public static readonly TableInfo ActivityClass;

		public static readonly TableInfo ActivityStatus;

		public static readonly TableInfo ActivityCategory;

		public static readonly TableInfo Filter;

		public static readonly TableInfo FilterLine;

		public static readonly TableInfo FilterLineType;

		public static readonly TableInfo FilterSelect;

		public static readonly TableInfo FilterType;

		public static readonly TableInfo TaxArea;

		public static readonly TableInfo TaxAreaTaxingAuthority;

		public static readonly TableInfo TaxingAuthority;

		public static readonly TableInfo TaxingAuthorityType;

		public static readonly TableInfo CustomField;

		public static readonly TableInfo CustomFieldType;

		public static readonly TableInfo ServiceCharge;

		public static readonly TableInfo ServiceChargeType;

		public static readonly TableInfo CustomGrouping;

		public static readonly TableInfo CustomValue;

		public static readonly TableInfo Term;

		public static readonly TableInfo CustomFieldview;

		public static readonly TableInfo CustomFieldviewType;

		public static readonly TableInfo Client;

		public static readonly TableInfo ClientClass;

		public static readonly TableInfo ClientStatus;

		public static readonly TableInfo Engagement;

		public static readonly TableInfo EngagementStatus;

		public static readonly TableInfo EngagementType;

		public static readonly TableInfo Entity;

		public static readonly TableInfo UserPreference;

		public static readonly TableInfo Contact;

		public static readonly TableInfo ContactAddress;

		public static readonly TableInfo ContactAddressType;

		public static readonly TableInfo ContactEmail;

		public static readonly TableInfo ContactEmailType;

		public static readonly TableInfo ContactPhone;

		public static readonly TableInfo ContactPhoneType;

		public static readonly TableInfo StandardText;

		public static readonly TableInfo EngagementTemplate;

		public static readonly TableInfo ActivityMethod;

		public static readonly TableInfo BillingDecision;

		public static readonly TableInfo Invoice;

		public static readonly TableInfo RateType;

		public static readonly TableInfo RoundingMethod;

		public static readonly TableInfo SheetEntry;

		public static readonly TableInfo TimeStyle;

		public static readonly TableInfo UserPreferenceDefaultEntryDate;

		public static readonly TableInfo UserPreferenceDefaultSheetDate;

		/// <summary>
		/// Inside this class, the simple name Timer binds to this field, so any type named Timer
		/// used here has to be written fully qualified.
		/// </summary>
		public static readonly TableInfo Timer;

		public static readonly TableInfo FilterBaseType;

		public static readonly TableInfo FilterRangeType;

		public static readonly TableInfo AdditionalContact;

		public static readonly TableInfo ContactType;

		public static readonly TableInfo ReportDefinition;

		public static readonly TableInfo ActiveFilter;

		public static readonly TableInfo SheetEntryType;

		public static readonly TableInfo ContactCategory;

		public static readonly TableInfo ContactContactCategory;

		public static readonly TableInfo DatabaseProperty;

		public static readonly TableInfo ActivitySurchargeMethod;

		public static readonly TableInfo EngagementSurchargeMethod;

		public static readonly TableInfo RecurringBill;

		public static readonly TableInfo RecurringBillMethod;

		public static readonly TableInfo ReportCategory;

		public static readonly TableInfo BillingDecisionTaxingAuthority;

		public static readonly TableInfo ReportProfile;

		public static readonly TableInfo ReportProfileReportDefinition;

		public static readonly TableInfo StaffLocator;

		public static readonly TableInfo StaffLocatorStatus;

		public static readonly TableInfo PrintOption;

		public static readonly TableInfo BankAccount;

		public static readonly TableInfo FirmDate;

		public static readonly TableInfo LedgerEntry;

		public static readonly TableInfo LedgerEntryApplication;

		public static readonly TableInfo LedgerEntryType;

		public static readonly TableInfo LedgerEntryServiceCharge;

		public static readonly TableInfo UserSessionPattern;

		public static readonly TableInfo ClientShortcut;

		public static readonly TableInfo BillingMethod;

		public static readonly TableInfo ReportType;

		public static readonly TableInfo StaffReportDefinition;

		public static readonly TableInfo ClientStatusEvent;

		public static readonly TableInfo FirmShortcut;

		public static readonly TableInfo IntegrationApplication;

		public static readonly TableInfo IntegrationInvoice;

		public static readonly TableInfo IntegrationInvoicePriorPayment;

		public static readonly TableInfo Priority;

		public static readonly TableInfo Project;

		public static readonly TableInfo ProjectExtension;

		public static readonly TableInfo ProjectGenerationMethod;

		public static readonly TableInfo ProjectTemplate;

		public static readonly TableInfo ProjectTemplateEntity;

		public static readonly TableInfo ProjectTemplateExtension;

		public static readonly TableInfo ReportDefinitionSecurityGroup;

		public static readonly TableInfo StaffGroupingType;

		public static readonly TableInfo StaffShortcut;

		public static readonly TableInfo StatusEvent;

		public static readonly TableInfo StatusEventType;

		public static readonly TableInfo TargetDateMethod;

		/// <summary>
		/// Inside this class, the simple name Task binds to this field and not to a type, so task
		/// types used in this class must be written fully qualified.
		/// </summary>
		public static readonly TableInfo Task;

		public static readonly TableInfo TaskTemplate;

		public static readonly TableInfo TrackingDescription;

		public static readonly TableInfo UpdateDataChangeLog;

		public static readonly TableInfo UserPreferenceDefaultInvoiceDate;

		public static readonly TableInfo EventClassPropertyType;

		public static readonly TableInfo EventClassType;

		public static readonly TableInfo EventType;

		public static readonly TableInfo Feature;

		public static readonly TableInfo MonitoredEvent;

		public static readonly TableInfo MonitoredEventAction;

		public static readonly TableInfo RecordedEvent;

		public static readonly TableInfo RecordedEventNotification;

		public static readonly TableInfo AlertLevel;

		public static readonly TableInfo DepartmentGroupingType;

		public static readonly TableInfo ProjectTemplateDefinition;

		public static readonly TableInfo ProjectTemplateDefinitionImported;

		public static readonly TableInfo ProjectTemplateDefinitionExtension;

		public static readonly TableInfo ScheduleItem;

		public static readonly TableInfo Link;

		public static readonly TableInfo LinkGroup;

		public static readonly TableInfo ClientStaffGrouping;

		public static readonly TableInfo StaffNetstaff;

		public static readonly TableInfo Interaction;

		public static readonly TableInfo ScheduleEntry;

		public static readonly TableInfo Tag;

		public static readonly TableInfo TaggedItem;

		public static readonly TableInfo ScheduleItemBudgetRemainingEntry;

		/// <summary>
		/// Inside this class, the simple name TimeZone means this field rather than System.TimeZone
		/// from the imported System namespace. Code added to this class that needs that type must
		/// write System.TimeZone.
		/// </summary>
		public static readonly TableInfo TimeZone;

		public static readonly TableInfo AttachmentContent;

		public static readonly TableInfo Attachment;

		public static readonly TableInfo IntegrationSheetEntry;

		public static readonly TableInfo PortalUser;

		public static readonly TableInfo FileTransfer;

		public static readonly TableInfo FileTransferFile;

		public static readonly TableInfo FileTransferEvent;

		public static readonly TableInfo CustomChart;

		public static readonly TableInfo CalendarCategory;

		public static readonly TableInfo ClientFinancialData;

		public static readonly TableInfo ClientFinancialDataDescription;

		public static readonly TableInfo AdministrativeActivityType;

		public static readonly TableInfo BenefitEntryType;

		public static readonly TableInfo BenefitType;

		public static readonly TableInfo BudgetGeneration;

		public static readonly TableInfo ClientStaffGroupingType;

		public static readonly TableInfo CreditCardType;

		public static readonly TableInfo CustomChartType;

		public static readonly TableInfo CustomFormulaDataType;

		public static readonly TableInfo CustomPortletType;

		public static readonly TableInfo DashboardLayoutType;

		public static readonly TableInfo DatasharingApplication;

		public static readonly TableInfo EducationAccountancy;

		public static readonly TableInfo EducationAccountancyCategory;

		public static readonly TableInfo EducationAccountancyType;

		public static readonly TableInfo EducationDeliveryFormat;

		public static readonly TableInfo FileTransferEventType;

		public static readonly TableInfo FileTransferFileSignatureStatus;

		public static readonly TableInfo FileTransferFileStatus;

		public static readonly TableInfo FileTransferStatus;

		public static readonly TableInfo FileTransferType;

		public static readonly TableInfo FirmDateType;

		public static readonly TableInfo GLEntryExportAccountingMethod;

		public static readonly TableInfo GLEntryExportBillAmountBasis;

		public static readonly TableInfo GLEntryExportTaxBasis;

		public static readonly TableInfo GLEntryExportType;

		public static readonly TableInfo HistoryAction;

		public static readonly TableInfo InteractionAssociation;

		public static readonly TableInfo InteractionSubtype;

		public static readonly TableInfo InteractionType;

		public static readonly TableInfo InvoiceFormatStorageStyle;

		public static readonly TableInfo LinkType;

		public static readonly TableInfo MonthInfo;

		public static readonly TableInfo OfficeGroupingType;

		public static readonly TableInfo PortalUserType;

		public static readonly TableInfo RecurrenceExpirationMethod;

		public static readonly TableInfo RecurrenceGenerationMethod;

		public static readonly TableInfo RecurrenceMethod;

		public static readonly TableInfo ReferralType;

		public static readonly TableInfo ScheduleItemType;

		public static readonly TableInfo ScheduledBenefitStatus;

		public static readonly TableInfo ScheduledPhoneCallStatus;

		public static readonly TableInfo StaffAssignmentMethod;

		public static readonly TableInfo SubmittalStatus;

		public static readonly TableInfo UserPreferenceDefaultWipDate;

		public static readonly TableInfo UserSessionStatus;

		public static readonly TableInfo SqlErrorMessage;

		public static readonly TableInfo LedgerEntryTypeId;

		public static readonly TableInfo ScheduleItemAssignment;

		public static readonly TableInfo ScheduleItemSeries;

		public static readonly TableInfo ProjectTemplateDefinitionLong;

		public static readonly TableInfo LedgerEntrySubtype;

		/// <summary>
		/// This is the last declared entry. New fields can follow it, as long as each one is also
		/// assigned in the static constructor.
		/// </summary>
		public static readonly TableInfo DigitaVatPeriod;

		/// <summary>
		/// Builds a new array on every call. A caller may overwrite elements of its copy by index
		/// without affecting other callers or the static fields. Add and Remove throw
		/// NotSupportedException because arrays have a fixed size. The elements are the same shared
		/// instances held by the fields, so they compare by reference with the members of All and
		/// with the results of ForName and ForKey. The list is kept by hand and ordered by field
		/// name, not by key, so adding a table to the registry does not add it here.
		/// </summary>
		public static IList<TableInfo> EnumViews
		{
			get
			{
				// Reading this property first triggers the static constructor, so every field
				// named below is already assigned and no element is null.
				return new[]
				{
					ActivityClass,
					ActivityMethod,
					ActivityStatus,
					ActivitySurchargeMethod,
					AdministrativeActivityType,
					AlertLevel,
					BenefitEntryType,
					BenefitType,
					BillingMethod,
					BudgetGeneration,
					ClientClass,
					ClientStaffGroupingType,
					ClientStatus,
					ContactAddressType,
					ContactEmailType,
					ContactPhoneType,
					ContactType,
					CustomChartType,
					CustomFieldType,
					CustomFormulaDataType,
					DashboardLayoutType,
					DatasharingApplication,
					EducationDeliveryFormat,
					EngagementStatus,
					EngagementSurchargeMethod,
					EventClassPropertyType,
					EventType,
					FileTransferEventType,
					FileTransferFileSignatureStatus,
					FileTransferFileStatus,
					FileTransferStatus,
					FileTransferType,
					GLEntryExportAccountingMethod,
					GLEntryExportBillAmountBasis,
					GLEntryExportTaxBasis,
					InteractionType,
					InvoiceFormatStorageStyle,
					LinkType,
					OfficeGroupingType,
					PortalUserType,
					RateType,
					RecurringBillMethod,
					ReferralType,
					ReportType,
					RoundingMethod,
					ScheduleItemType,
					ScheduledBenefitStatus,
					ScheduledPhoneCallStatus,
					ServiceChargeType,
					SheetEntryType,
					StaffAssignmentMethod,
					StaffLocatorStatus,
					StaffStatus,
					SubmittalStatus,
					TaxingAuthorityType,
					TimeStyle,
					UserPreferenceDefaultEntryDate,
					UserPreferenceDefaultInvoiceDate,
					UserPreferenceDefaultSheetDate,
					UserPreferenceDefaultWipDate,
					UserSessionStatus,
				};
			}
		}

		/// <summary>
		/// Behaves like EnumViews: a fresh hand-kept array on each call, ordered by field name and
		/// holding the same shared instances. No table appears both in this list and in EnumViews.
		/// </summary>
		public static IList<TableInfo> ComplexEnumViews
		{
			get
			{
				return new[]
				{
					DepartmentGroupingType,
					FirmDateType,
					InteractionAssociation,
					InteractionSubtype,
					LedgerEntrySubtype,
					MonthInfo,
					Priority,
					RecurrenceExpirationMethod,
					RecurrenceGenerationMethod,
					RecurrenceMethod,
					SecurityGroup,
					StaffGroupingType,
					TargetDateMethod,
					TrackingDescription,
				};
			}
		}
	}
}
