namespace TelveTro.PracticeSchema {
    using System.Collections.Generic;
    using System.Security.Cryptography;
	
    using JetBrains.Annotations;
	using TelveTro.Common;
	using TelveTro.Common.Model;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Settings;
	using TelveTro.Common.Security;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.Resources;
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("BuildPrivilegeCodeSnippet", "V0")]
	public class Privileges : TelveTro.Common.Security.PrivilegesBase {

        public static void Initialize() {
            if (PrivilegesBase.CreatePrivilegesBase != null) {
                return;
            }
            PrivilegesBase.CreatePrivilegesBase = () => new Privileges();
            PrivilegesBase.CreatePrivilegesBaseAllOrNone = (bool all) => new Privileges(all);
            PrivilegesBase.CreatePrivilegesBaseFromExisting = (string existing) => new Privileges(existing);
            
            InitializeStaticPrivileges(_applicationStaticPrivileges);
            
            InitializeCommonPrivileges();
        }

		public Privileges() : base() {}
		public Privileges(bool all) : base(all) { }
		public Privileges(string privilegeList) : base(privilegeList) {}

		public override int MaxNumberOfStaticRoles { 
			get {
				return 1024;
			}
		}
		
		private static void InitializeCommonPrivileges() {
			CommonPrivilegeSupport.Add(CommonPrivilege.Setup_CustPort_Add, CSP_Data_CustPort_Add);
            CommonPrivilegeSupport.Add(CommonPrivilege.Setup_CustPort_Edit, CSP_Data_CustPort_Edit);
            CommonPrivilegeSupport.Add(CommonPrivilege.Setup_CustPort_Delete, CSP_Data_CustPort_Delete);
            CommonPrivilegeSupport.Add(CommonPrivilege.Setup_CustPort_View, CSP_Data_CustPort_View);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_FirmNews, CSP_View_HomeDash_CustPort_FirmNews);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_RSSNews, CSP_View_HomeDash_CustPort_RSSNews);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_WebPage, CSP_View_HomeDash_CustPort_WebPage);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_WebBrowser, CSP_View_HomeDash_WebBrowser);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_Arne2, CSP_View_HomeDash_Arnie2);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_CSHomePage, CSP_View_HomeDash_CSHomePage);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_KnowBase, CSP_View_HomeDash_KnowBase);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_PPC, CSP_View_HomeDash_PPC);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_RIACheck, CSP_View_HomeDash_RIACheck);
            CommonPrivilegeSupport.Add(CommonPrivilege.View_HomeDash_TTAHead, CSP_View_HomeDash_TTAHead);
		}
		
		#region Static Privileges
		
		public static readonly Privilege CSP = new Privilege(0, "CSP");
		public static readonly Privilege CSP_Setup = new Privilege(1, "CSP_Setup");
		public static readonly Privilege CSP_Setup_Firm = new Privilege(2, "CSP_Setup_Firm");
		public static readonly Privilege CSP_Setup_Validation = new Privilege(3, "CSP_Setup_Validation");
		public static readonly Privilege CSP_Data_Client_Billing = new Privilege(4, "CSP_Data_Client_Billing");
		public static readonly Privilege CSP_Setup_Templates = new Privilege(5, "CSP_Setup_Templates");
		public static readonly Privilege CSP_Setup_Security = new Privilege(6, "CSP_Setup_Security");
		public static readonly Privilege CSP_Setup_RecurBill = new Privilege(7, "CSP_Setup_RecurBill");
		public static readonly Privilege CSP_Setup_Clients = new Privilege(8, "CSP_Setup_Clients");
		public static readonly Privilege CSP_Setup_Staff = new Privilege(9, "CSP_Setup_Staff");
		public static readonly Privilege CSP_Data_Staff_Main = new Privilege(10, "CSP_Data_Staff_Main");
		public static readonly Privilege CSP_Data_Staff_Main_View = new Privilege(11, "CSP_Data_Staff_Main_View");
		public static readonly Privilege CSP_Data_Staff_Main_Edit = new Privilege(12, "CSP_Data_Staff_Main_Edit");
		public static readonly Privilege CSP_Data_Contact_Staff = new Privilege(13, "CSP_Data_Contact_Staff");
		public static readonly Privilege CSP_Data_Contact_Staff_View = new Privilege(14, "CSP_Data_Contact_Staff_View");
		public static readonly Privilege CSP_Data_Contact_Staff_Edit = new Privilege(15, "CSP_Data_Contact_Staff_Edit");
		public static readonly Privilege CSP_Data_Staff_Rates = new Privilege(16, "CSP_Data_Staff_Rates");
		public static readonly Privilege CSP_Data_Staff_Rates_View = new Privilege(17, "CSP_Data_Staff_Rates_View");
		public static readonly Privilege CSP_Data_Staff_Rates_Edit = new Privilege(18, "CSP_Data_Staff_Rates_Edit");
		public static readonly Privilege CSP_Data_Staff_Security = new Privilege(19, "CSP_Data_Staff_Security");
		public static readonly Privilege CSP_Data_Staff_Security_View = new Privilege(20, "CSP_Data_Staff_Security_View");
		public static readonly Privilege CSP_Data_Staff_Security_Edit = new Privilege(21, "CSP_Data_Staff_Security_Edit");
		public static readonly Privilege CSP_Data_Staff_Memo = new Privilege(22, "CSP_Data_Staff_Memo");
		public static readonly Privilege CSP_Data_Staff_Memo_View = new Privilege(23, "CSP_Data_Staff_Memo_View");
		public static readonly Privilege CSP_Data_Staff_Memo_Edit = new Privilege(24, "CSP_Data_Staff_Memo_Edit");
		public static readonly Privilege CSP_Data_Staff_View_Others_MOSS = new Privilege(25, "CSP_Data_Staff_View_Others_MOSS");
		public static readonly Privilege CSP_Data_Staff_View_Others = new Privilege(26, "CSP_Data_Staff_View_Others");
		public static readonly Privilege CSP_Data_Staff_Edit_Others = new Privilege(27, "CSP_Data_Staff_Edit_Others");
		public static readonly Privilege CSP_Data_Staff_Add_MOSS = new Privilege(28, "CSP_Data_Staff_Add_MOSS");
		public static readonly Privilege CSP_Data_Staff_Delete_MOSS = new Privilege(29, "CSP_Data_Staff_Delete_MOSS");
		public static readonly Privilege CSP_Data_Staff_Edit_Others_MOSS = new Privilege(30, "CSP_Data_Staff_Edit_Others_MOSS");
		public static readonly Privilege CSP_Data_Staff_View_Others_MOSO = new Privilege(31, "CSP_Data_Staff_View_Others_MOSO");
		public static readonly Privilege CSP_Data_Staff_Edit_Others_MOSO = new Privilege(32, "CSP_Data_Staff_Edit_Others_MOSO");
		public static readonly Privilege CSP_Data_Staff_Add_MOSO = new Privilege(33, "CSP_Data_Staff_Add_MOSO");
		public static readonly Privilege CSP_Data_Staff_Delete_MOSO = new Privilege(34, "CSP_Data_Staff_Delete_MOSO");
		public static readonly Privilege CSP_Setup_Activities = new Privilege(35, "CSP_Setup_Activities");
		public static readonly Privilege CSP_Data_Activity_View = new Privilege(36, "CSP_Data_Activity_View");
		public static readonly Privilege CSP_Data_Activity_Add = new Privilege(37, "CSP_Data_Activity_Add");
		public static readonly Privilege CSP_Data_Activity_Edit = new Privilege(38, "CSP_Data_Activity_Edit");
		public static readonly Privilege CSP_Data_Activity_Delete = new Privilege(39, "CSP_Data_Activity_Delete");
		public static readonly Privilege CSP_Setup_UserPref = new Privilege(40, "CSP_Setup_UserPref");
		public static readonly Privilege CSP_Data_UserPref_System = new Privilege(41, "CSP_Data_UserPref_System");
		public static readonly Privilege CSP_Data_UserPref_EnterTE = new Privilege(42, "CSP_Data_UserPref_EnterTE");
		public static readonly Privilege CSP_Data_UserPref_Receipt = new Privilege(43, "CSP_Data_UserPref_Receipt");
		public static readonly Privilege CSP_Data_UserPref_Billing = new Privilege(44, "CSP_Data_UserPref_Billing");
		public static readonly Privilege CSP_Actions = new Privilege(45, "CSP_Actions");
		public static readonly Privilege CSP_Actions_Receipts = new Privilege(46, "CSP_Actions_Receipts");
		public static readonly Privilege CSP_Actions_Assess = new Privilege(47, "CSP_Actions_Assess");
		public static readonly Privilege CSP_Actions_Billing = new Privilege(48, "CSP_Actions_Billing");
		public static readonly Privilege CSP_File_PrintInv = new Privilege(49, "CSP_File_PrintInv");
		public static readonly Privilege CSP_File_PrintRep = new Privilege(50, "CSP_File_PrintRep");
		public static readonly Privilege CSP_Actions_EditPeriod = new Privilege(51, "CSP_Actions_EditPeriod");
		public static readonly Privilege CSP_Tools = new Privilege(52, "CSP_Tools");
		public static readonly Privilege CSP_File = new Privilege(53, "CSP_File");
		public static readonly Privilege CSP_Setup_Offices = new Privilege(54, "CSP_Setup_Offices");
		public static readonly Privilege CSP_Data_Office_View = new Privilege(55, "CSP_Data_Office_View");
		public static readonly Privilege CSP_Data_Office_Add = new Privilege(56, "CSP_Data_Office_Add");
		public static readonly Privilege CSP_Data_Office_Edit = new Privilege(57, "CSP_Data_Office_Edit");
		public static readonly Privilege CSP_Data_Office_Delete = new Privilege(58, "CSP_Data_Office_Delete");
		public static readonly Privilege CSP_Setup_BillRates = new Privilege(59, "CSP_Setup_BillRates");
		public static readonly Privilege CSP_Setup_Groupings = new Privilege(60, "CSP_Setup_Groupings");
		public static readonly Privilege CSP_Setup_ServCharge = new Privilege(61, "CSP_Setup_ServCharge");
		public static readonly Privilege CSP_Setup_CustFields = new Privilege(62, "CSP_Setup_CustFields");
		public static readonly Privilege CSP_Setup_Taxes = new Privilege(63, "CSP_Setup_Taxes");
		public static readonly Privilege CSP_Setup_BankAcc = new Privilege(64, "CSP_Setup_BankAcc");
		public static readonly Privilege CSP_Setup_Templates_TempEngage = new Privilege(65, "CSP_Setup_Templates_TempEngage");
		public static readonly Privilege CSP_Data_Staff_CustFields = new Privilege(66, "CSP_Data_Staff_CustFields");
		public static readonly Privilege CSP_Data_Staff_CustFields_View = new Privilege(67, "CSP_Data_Staff_CustFields_View");
		public static readonly Privilege CSP_Data_Staff_CustFields_Edit = new Privilege(68, "CSP_Data_Staff_CustFields_Edit");
		public static readonly Privilege CSP_Data_Client_Add = new Privilege(69, "CSP_Data_Client_Add");
		public static readonly Privilege CSP_Data_GalsaVellete = new Privilege(70, "CSP_Data_GalsaVellete");
		public static readonly Privilege CSP_Data_Client_Main = new Privilege(71, "CSP_Data_Client_Main");
		public static readonly Privilege CSP_Data_Client_Main_View = new Privilege(72, "CSP_Data_Client_Main_View");
		public static readonly Privilege CSP_Data_Client_Main_Edit = new Privilege(73, "CSP_Data_Client_Main_Edit");
		public static readonly Privilege CSP_Data_Client_Memo = new Privilege(74, "CSP_Data_Client_Memo");
		public static readonly Privilege CSP_Data_Client_Memo_View = new Privilege(75, "CSP_Data_Client_Memo_View");
		public static readonly Privilege CSP_Data_Client_Memo_Edit = new Privilege(76, "CSP_Data_Client_Memo_Edit");
		public static readonly Privilege CSP_Data_Contact_Client = new Privilege(77, "CSP_Data_Contact_Client");
		public static readonly Privilege CSP_Data_Client_Billing_View = new Privilege(78, "CSP_Data_Client_Billing_View");
		public static readonly Privilege CSP_Data_Client_Billing_Edit = new Privilege(79, "CSP_Data_Client_Billing_Edit");
		public static readonly Privilege CSP_Data_Client_Engagement = new Privilege(80, "CSP_Data_Client_Engagement");
		public static readonly Privilege CSP_Data_Client_Engagement_View = new Privilege(81, "CSP_Data_Client_Engagement_View");
		public static readonly Privilege CSP_Data_Client_Engagement_Edit = new Privilege(82, "CSP_Data_Client_Engagement_Edit");
		public static readonly Privilege CSP_Data_Client_CustFields = new Privilege(83, "CSP_Data_Client_CustFields");
		public static readonly Privilege CSP_Data_Client_CustFields_View = new Privilege(84, "CSP_Data_Client_CustFields_View");
		public static readonly Privilege CSP_Data_Client_CustFields_Edit = new Privilege(85, "CSP_Data_Client_CustFields_Edit");
		public static readonly Privilege CSP_Actions_TEEntry = new Privilege(86, "CSP_Actions_TEEntry");
		public static readonly Privilege CSP_Data_TEEntry_EnterTE = new Privilege(87, "CSP_Data_TEEntry_EnterTE");
		public static readonly Privilege CSP_Data_TEEntry_EnterTE_ForSelf = new Privilege(88, "CSP_Data_TEEntry_EnterTE_ForSelf");
		public static readonly Privilege CSP_Data_TEEntry_EnterTE_ForOthers = new Privilege(89, "CSP_Data_TEEntry_EnterTE_ForOthers");
		public static readonly Privilege CSP_Data_TEEntry_OverideRat = new Privilege(90, "CSP_Data_TEEntry_OverideRat");
		public static readonly Privilege CSP_Data_TEEntry_EditPrior = new Privilege(91, "CSP_Data_TEEntry_EditPrior");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_ApproveTE = new Privilege(92, "CSP_Data_TEEntry_ApprovPost_ApproveTE");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_PostTE = new Privilege(93, "CSP_Data_TEEntry_ApprovPost_PostTE");
		public static readonly Privilege CSP_Data_TEEntry_WIPAmount_View = new Privilege(94, "CSP_Data_TEEntry_WIPAmount_View");
		public static readonly Privilege CSP_Data_Billing_Bill = new Privilege(95, "CSP_Data_Billing_Bill");
		public static readonly Privilege CSP_Data_Billing_Invoice = new Privilege(96, "CSP_Data_Billing_Invoice");
		public static readonly Privilege CSP_Data_Billing_ApprovPost_Approve = new Privilege(97, "CSP_Data_Billing_ApprovPost_Approve");
		public static readonly Privilege CSP_Data_Billing_ApprovPost_Post = new Privilege(98, "CSP_Data_Billing_ApprovPost_Post");
		public static readonly Privilege CSP_Data_Contact_Client_View = new Privilege(99, "CSP_Data_Contact_Client_View");
		public static readonly Privilege CSP_Data_Contact_Client_Edit = new Privilege(100, "CSP_Data_Contact_Client_Edit");
		public static readonly Privilege CSP_Setup_StdText = new Privilege(101, "CSP_Setup_StdText");
		public static readonly Privilege CSP_Data_Firm_View = new Privilege(102, "CSP_Data_Firm_View");
		public static readonly Privilege CSP_Data_Firm_Edit = new Privilege(103, "CSP_Data_Firm_Edit");
		public static readonly Privilege CSP_Data_Receipt_Enter = new Privilege(104, "CSP_Data_Receipt_Enter");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost_Approve = new Privilege(105, "CSP_Data_Receipt_ApprovPost_Approve");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost_Post = new Privilege(106, "CSP_Data_Receipt_ApprovPost_Post");
		public static readonly Privilege CSP_File_New_Firm = new Privilege(107, "CSP_File_New_Firm");
		public static readonly Privilege CSP_File_Import = new Privilege(108, "CSP_File_Import");
		public static readonly Privilege CSP_File_Import_Formats = new Privilege(109, "CSP_File_Import_Formats");
		public static readonly Privilege CSP_File_Export = new Privilege(110, "CSP_File_Export");
		public static readonly Privilege CSP_File_Export_GLToCSA = new Privilege(111, "CSP_File_Export_GLToCSA");
		public static readonly Privilege CSP_File_Export_Contacts = new Privilege(112, "CSP_File_Export_Contacts");
		public static readonly Privilege CSP_File_Export_Invoices = new Privilege(113, "CSP_File_Export_Invoices");
		public static readonly Privilege CSP_File_Backup = new Privilege(114, "CSP_File_Backup");
		public static readonly Privilege CSP_File_Restore = new Privilege(115, "CSP_File_Restore");
		public static readonly Privilege CSP_View = new Privilege(116, "CSP_View");
		public static readonly Privilege CSP_View_FirmDash = new Privilege(117, "CSP_View_FirmDash");
		public static readonly Privilege CSP_View_FirmDash_WIPRecap = new Privilege(118, "CSP_View_FirmDash_WIPRecap");
		public static readonly Privilege CSP_View_FirmDash_ARRecap = new Privilege(119, "CSP_View_FirmDash_ARRecap");
		public static readonly Privilege CSP_View_FirmDash_BillSumm = new Privilege(120, "CSP_View_FirmDash_BillSumm");
		public static readonly Privilege CSP_View_FirmDash_Solutions = new Privilege(121, "CSP_View_FirmDash_Solutions");
		public static readonly Privilege CSP_View_FirmDash_History5 = new Privilege(122, "CSP_View_FirmDash_History5");
		public static readonly Privilege CSP_View_FirmDash_Agings = new Privilege(123, "CSP_View_FirmDash_Agings");
		public static readonly Privilege CSP_View_FirmDash_KeyTotals = new Privilege(124, "CSP_View_FirmDash_KeyTotals");
		public static readonly Privilege CSP_View_FirmDash_StaffSumm = new Privilege(125, "CSP_View_FirmDash_StaffSumm");
		public static readonly Privilege CSP_View_FirmDash_FileCab = new Privilege(126, "CSP_View_FirmDash_FileCab");
		public static readonly Privilege CSP_View_StaffDash = new Privilege(127, "CSP_View_StaffDash");
		public static readonly Privilege CSP_View_StaffDash_Mail = new Privilege(128, "CSP_View_StaffDash_Mail");
		public static readonly Privilege CSP_View_StaffDash_Calendar = new Privilege(129, "CSP_View_StaffDash_Calendar");
		public static readonly Privilege CSP_View_StaffDash_Tasks = new Privilege(130, "CSP_View_StaffDash_Tasks");
		public static readonly Privilege CSP_View_StaffDash_IOStatus = new Privilege(131, "CSP_View_StaffDash_IOStatus");
		public static readonly Privilege CSP_View_StaffDash_FileCab = new Privilege(132, "CSP_View_StaffDash_FileCab");
		public static readonly Privilege CSP_View_StaffDash_TimeRecap = new Privilege(133, "CSP_View_StaffDash_TimeRecap");
		public static readonly Privilege CSP_View_StaffDash_TimeByAct = new Privilege(134, "CSP_View_StaffDash_TimeByAct");
		public static readonly Privilege CSP_View_ClientDash = new Privilege(135, "CSP_View_ClientDash");
		public static readonly Privilege CSP_View_ClientDash_ClientInfo = new Privilege(136, "CSP_View_ClientDash_ClientInfo");
		public static readonly Privilege CSP_View_ClientDash_FileCab = new Privilege(137, "CSP_View_ClientDash_FileCab");
		public static readonly Privilege CSP_View_ClientDash_Solutions = new Privilege(138, "CSP_View_ClientDash_Solutions");
		public static readonly Privilege CSP_View_ClientDash_History5 = new Privilege(139, "CSP_View_ClientDash_History5");
		public static readonly Privilege CSP_View_ClientDash_Emails = new Privilege(140, "CSP_View_ClientDash_Emails");
		public static readonly Privilege CSP_View_ClientDash_WIPRecap = new Privilege(141, "CSP_View_ClientDash_WIPRecap");
		public static readonly Privilege CSP_View_ClientDash_ARRecap = new Privilege(142, "CSP_View_ClientDash_ARRecap");
		public static readonly Privilege CSP_View_ClientDash_BillSumm = new Privilege(143, "CSP_View_ClientDash_BillSumm");
		public static readonly Privilege CSP_Setup_CustFormat = new Privilege(144, "CSP_Setup_CustFormat");
		public static readonly Privilege CSP_Data_CustFormat_Invoices = new Privilege(145, "CSP_Data_CustFormat_Invoices");
		public static readonly Privilege CSP_Data_CustFormat_Statements = new Privilege(146, "CSP_Data_CustFormat_Statements");
		public static readonly Privilege CSP_Data_CustFormat_Reports = new Privilege(147, "CSP_Data_CustFormat_Reports");
		public static readonly Privilege CSP_Setup_SysConfig = new Privilege(148, "CSP_Setup_SysConfig");
		public static readonly Privilege CSP_File_ZENLELIXConnect = new Privilege(149, "CSP_File_ZENLELIXConnect");
		public static readonly Privilege CSP_View_ClientDash_KeyTotals = new Privilege(150, "CSP_View_ClientDash_KeyTotals");
		public static readonly Privilege CSP_View_ClientDash_Agings = new Privilege(151, "CSP_View_ClientDash_Agings");
		public static readonly Privilege CSP_View_InOutBoard = new Privilege(152, "CSP_View_InOutBoard");
		public static readonly Privilege CSP_File_Delete = new Privilege(153, "CSP_File_Delete");
		public static readonly Privilege CSP_File_Rename = new Privilege(154, "CSP_File_Rename");
		public static readonly Privilege CSP_View_StaffDash_Solutions = new Privilege(155, "CSP_View_StaffDash_Solutions");
		public static readonly Privilege CSP_View_FirmDash_PeriodHist = new Privilege(156, "CSP_View_FirmDash_PeriodHist");
		public static readonly Privilege CSP_View_StaffDash_DailyTime = new Privilege(157, "CSP_View_StaffDash_DailyTime");
		public static readonly Privilege CSP_View_ClientDash_AROpenItem = new Privilege(158, "CSP_View_ClientDash_AROpenItem");
		public static readonly Privilege CSP_File_Import_UTClients = new Privilege(159, "CSP_File_Import_UTClients");
		public static readonly Privilege CSP_File_Import_Data = new Privilege(160, "CSP_File_Import_Data");
		public static readonly Privilege CSP_Setup_Tracking = new Privilege(161, "CSP_Setup_Tracking");
		public static readonly Privilege CSP_Setup_Templates_TempProj = new Privilege(162, "CSP_Setup_Templates_TempProj");
		public static readonly Privilege CSP_Actions_ManageProj = new Privilege(163, "CSP_Actions_ManageProj");
		public static readonly Privilege CSP_Data_TEEntry_WIPAmount_Edit = new Privilege(164, "CSP_Data_TEEntry_WIPAmount_Edit");
		public static readonly Privilege CSP_Data_SchItem_Project = new Privilege(165, "CSP_Data_SchItem_Project");
		public static readonly Privilege CSP_Data_SchItem_Project_View = new Privilege(166, "CSP_Data_SchItem_Project_View");
		public static readonly Privilege CSP_Data_SchItem_Project_Edit = new Privilege(167, "CSP_Data_SchItem_Project_Edit");
		public static readonly Privilege CSP_View_StaffDash_Notify = new Privilege(168, "CSP_View_StaffDash_Notify");
		public static readonly Privilege CSP_View_StaffDash_Project = new Privilege(169, "CSP_View_StaffDash_Project");
		public static readonly Privilege CSP_View_StaffDash_ProjTask = new Privilege(170, "CSP_View_StaffDash_ProjTask");
		public static readonly Privilege CSP_View_ClientDash_Project = new Privilege(171, "CSP_View_ClientDash_Project");
		public static readonly Privilege CSP_Data_SchItem_Project_AccBudget = new Privilege(173, "CSP_Data_SchItem_Project_AccBudget");
		public static readonly Privilege CSP_View_ClientDash_PeriodHist = new Privilege(174, "CSP_View_ClientDash_PeriodHist");
		public static readonly Privilege CSP_File_Export_ContactExp = new Privilege(175, "CSP_File_Export_ContactExp");
		public static readonly Privilege CSP_Setup_Retention = new Privilege(176, "CSP_Setup_Retention");
		public static readonly Privilege CSP_Setup_Retention_Referral = new Privilege(177, "CSP_Setup_Retention_Referral");
		public static readonly Privilege CSP_Setup_Retention_WonReason = new Privilege(178, "CSP_Setup_Retention_WonReason");
		public static readonly Privilege CSP_Setup_Retention_LostReason = new Privilege(179, "CSP_Setup_Retention_LostReason");
		public static readonly Privilege CSP_Setup_Retention_LostTo = new Privilege(180, "CSP_Setup_Retention_LostTo");
		public static readonly Privilege CSP_Actions_ManClients = new Privilege(181, "CSP_Actions_ManClients");
		public static readonly Privilege CSP_File_Import_CustFormat = new Privilege(182, "CSP_File_Import_CustFormat");
		public static readonly Privilege CSP_View_StaffDash_Interact = new Privilege(183, "CSP_View_StaffDash_Interact");
		public static readonly Privilege CSP_View_StaffDash_PhoneMess = new Privilege(184, "CSP_View_StaffDash_PhoneMess");
		public static readonly Privilege CSP_View_ClientDash_Interact = new Privilege(185, "CSP_View_ClientDash_Interact");
		public static readonly Privilege CSP_Data_Interact = new Privilege(186, "CSP_Data_Interact");
		public static readonly Privilege CSP_Data_Interact_View = new Privilege(187, "CSP_Data_Interact_View");
		public static readonly Privilege CSP_Data_Interact_Add = new Privilege(188, "CSP_Data_Interact_Add");
		public static readonly Privilege CSP_Data_Interact_Edit = new Privilege(189, "CSP_Data_Interact_Edit");
		public static readonly Privilege CSP_Data_Interact_Delete = new Privilege(190, "CSP_Data_Interact_Delete");
		public static readonly Privilege CSP_Setup_SysConfig_FileLoc = new Privilege(191, "CSP_Setup_SysConfig_FileLoc");
		public static readonly Privilege CSP_Setup_SysConfig_Outlook = new Privilege(192, "CSP_Setup_SysConfig_Outlook");
		public static readonly Privilege CSP_Setup_SysConfig_Outlook_PublicFold = new Privilege(193, "CSP_Setup_SysConfig_Outlook_PublicFold");
		public static readonly Privilege CSP_Setup_SysConfig_Outlook_ContactSyn = new Privilege(194, "CSP_Setup_SysConfig_Outlook_ContactSyn");
		public static readonly Privilege CSP_File_PrintLabel = new Privilege(195, "CSP_File_PrintLabel");
		public static readonly Privilege CSP_Data_StaffLoc_Update_ForSelf = new Privilege(196, "CSP_Data_StaffLoc_Update_ForSelf");
		public static readonly Privilege CSP_Data_StaffLoc_Update_ForOthers = new Privilege(197, "CSP_Data_StaffLoc_Update_ForOthers");
		public static readonly Privilege CSP_Data_Assess_Assess = new Privilege(198, "CSP_Data_Assess_Assess");
		public static readonly Privilege CSP_Data_Assess_EditAmount = new Privilege(199, "CSP_Data_Assess_EditAmount");
		public static readonly Privilege CSP_File_Export_Client = new Privilege(200, "CSP_File_Export_Client");
		public static readonly Privilege CSP_File_Export_Staff = new Privilege(201, "CSP_File_Export_Staff");
		public static readonly Privilege CSP_View_HomeDash = new Privilege(202, "CSP_View_HomeDash");
		public static readonly Privilege CSP_View_HomeDash_Arnie2 = new Privilege(203, "CSP_View_HomeDash_Arnie2");
		public static readonly Privilege CSP_View_HomeDash_CSHomePage = new Privilege(204, "CSP_View_HomeDash_CSHomePage");
		public static readonly Privilege CSP_View_HomeDash_CustPort_RSSNews = new Privilege(205, "CSP_View_HomeDash_CustPort_RSSNews");
		public static readonly Privilege CSP_View_HomeDash_FileExp = new Privilege(206, "CSP_View_HomeDash_FileExp");
		public static readonly Privilege CSP_View_HomeDash_FileLoc = new Privilege(207, "CSP_View_HomeDash_FileLoc");
		public static readonly Privilege CSP_View_HomeDash_CustPort_FirmNews = new Privilege(208, "CSP_View_HomeDash_CustPort_FirmNews");
		public static readonly Privilege CSP_View_HomeDash_KnowBase = new Privilege(209, "CSP_View_HomeDash_KnowBase");
		public static readonly Privilege CSP_View_HomeDash_PCSNews = new Privilege(210, "CSP_View_HomeDash_PCSNews");
		public static readonly Privilege CSP_View_HomeDash_GoFileRoom = new Privilege(211, "CSP_View_HomeDash_GoFileRoom");
		public static readonly Privilege CSP_View_HomeDash_Resources = new Privilege(212, "CSP_View_HomeDash_Resources");
		public static readonly Privilege CSP_View_HomeDash_Suggestion = new Privilege(213, "CSP_View_HomeDash_Suggestion");
		public static readonly Privilege CSP_View_HomeDash_SystemInfo = new Privilege(214, "CSP_View_HomeDash_SystemInfo");
		public static readonly Privilege CSP_View_HomeDash_WebBrowser = new Privilege(215, "CSP_View_HomeDash_WebBrowser");
		public static readonly Privilege CSP_View_HomeDash_CustPort_WebPage = new Privilege(216, "CSP_View_HomeDash_CustPort_WebPage");
		public static readonly Privilege CSP_Setup_CustPort = new Privilege(235, "CSP_Setup_CustPort");
		public static readonly Privilege CSP_Data_CustPort_View = new Privilege(236, "CSP_Data_CustPort_View");
		public static readonly Privilege CSP_Data_CustPort_Add = new Privilege(237, "CSP_Data_CustPort_Add");
		public static readonly Privilege CSP_Data_CustPort_Edit = new Privilege(238, "CSP_Data_CustPort_Edit");
		public static readonly Privilege CSP_Data_CustPort_Delete = new Privilege(239, "CSP_Data_CustPort_Delete");
		public static readonly Privilege CSP_View_HomeDash_PPC = new Privilege(240, "CSP_View_HomeDash_PPC");
		public static readonly Privilege CSP_View_HomeDash_RIACheck = new Privilege(241, "CSP_View_HomeDash_RIACheck");
		public static readonly Privilege CSP_View_HomeDash_TTAHead = new Privilege(242, "CSP_View_HomeDash_TTAHead");
		public static readonly Privilege CSP_File_Export_CustFormat = new Privilege(244, "CSP_File_Export_CustFormat");
		public static readonly Privilege CSP_View_FirmDash_GFRDocs = new Privilege(245, "CSP_View_FirmDash_GFRDocs");
		public static readonly Privilege CSP_View_StaffDash_GFRDocs = new Privilege(246, "CSP_View_StaffDash_GFRDocs");
		public static readonly Privilege CSP_View_ClientDash_GFRDocs = new Privilege(247, "CSP_View_ClientDash_GFRDocs");
		public static readonly Privilege CSP_Data_CustFormat_LabLetters = new Privilege(248, "CSP_Data_CustFormat_LabLetters");
		public static readonly Privilege CSP_Setup_SysConfig_GoFileRoom = new Privilege(249, "CSP_Setup_SysConfig_GoFileRoom");
		public static readonly Privilege CSP_Setup_SysConfig_GoFileRoom_LoginCred = new Privilege(250, "CSP_Setup_SysConfig_GoFileRoom_LoginCred");
		public static readonly Privilege CSP_Setup_SysConfig_GoFileRoom_IndexMap = new Privilege(251, "CSP_Setup_SysConfig_GoFileRoom_IndexMap");
		public static readonly Privilege CSP_View_ClientDash_PriorInv = new Privilege(252, "CSP_View_ClientDash_PriorInv");
		public static readonly Privilege CSP_View_ClientDash_WIPDetail = new Privilege(253, "CSP_View_ClientDash_WIPDetail");
		public static readonly Privilege CSP_View_HomeDash_PCSConnect = new Privilege(254, "CSP_View_HomeDash_PCSConnect");
		public static readonly Privilege CSP_View_HomeDash_PCSConnect_General = new Privilege(255, "CSP_View_HomeDash_PCSConnect_General");
		public static readonly Privilege CSP_View_HomeDash_PCSConnect_Purchase = new Privilege(256, "CSP_View_HomeDash_PCSConnect_Purchase");
		public static readonly Privilege CSP_Setup_CPECourse_Sponsors = new Privilege(257, "CSP_Setup_CPECourse_Sponsors");
		public static readonly Privilege CSP_Actions_TEEntry_Integrated = new Privilege(258, "CSP_Actions_TEEntry_Integrated");
		public static readonly Privilege CSP_File_New = new Privilege(259, "CSP_File_New");
		public static readonly Privilege CSP_File_New_RemEntry = new Privilege(260, "CSP_File_New_RemEntry");
		public static readonly Privilege CSP_File_Import_RemEntry = new Privilege(261, "CSP_File_Import_RemEntry");
		public static readonly Privilege CSP_File_Export_RemEntry = new Privilege(262, "CSP_File_Export_RemEntry");
		public static readonly Privilege CSP_Setup_SysConfig_RemEntry = new Privilege(263, "CSP_Setup_SysConfig_RemEntry");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime = new Privilege(264, "CSP_Data_Staff_Benefits_CompTime");
		public static readonly Privilege CSP_Actions_ManStaff = new Privilege(265, "CSP_Actions_ManStaff");
		public static readonly Privilege CSP_View_StaffDash_Benefits = new Privilege(266, "CSP_View_StaffDash_Benefits");
		public static readonly Privilege CSP_Data_Staff_Benefits = new Privilege(267, "CSP_Data_Staff_Benefits");
		public static readonly Privilege CSP_Data_Staff_Benefits_View = new Privilege(268, "CSP_Data_Staff_Benefits_View");
		public static readonly Privilege CSP_Data_Staff_Benefits_Adjust = new Privilege(269, "CSP_Data_Staff_Benefits_Adjust");
		public static readonly Privilege CSP_Data_Staff_Targets = new Privilege(270, "CSP_Data_Staff_Targets");
		public static readonly Privilege CSP_Data_Staff_Targets_View = new Privilege(271, "CSP_Data_Staff_Targets_View");
		public static readonly Privilege CSP_Data_Staff_Targets_Edit = new Privilege(272, "CSP_Data_Staff_Targets_Edit");
		public static readonly Privilege CSP_Data_Staff_SkillSet = new Privilege(273, "CSP_Data_Staff_SkillSet");
		public static readonly Privilege CSP_Data_Staff_SkillSet_View = new Privilege(274, "CSP_Data_Staff_SkillSet_View");
		public static readonly Privilege CSP_Data_Staff_SkillSet_Edit = new Privilege(275, "CSP_Data_Staff_SkillSet_Edit");
		public static readonly Privilege CSP_Setup_SkillArea = new Privilege(276, "CSP_Setup_SkillArea");
		public static readonly Privilege CSP_Setup_SkillRate = new Privilege(277, "CSP_Setup_SkillRate");
		public static readonly Privilege CSP_View_HomeDash_CustPort_ReportView = new Privilege(278, "CSP_View_HomeDash_CustPort_ReportView");
		public static readonly Privilege CSP_View_FirmDash_StaffTarg = new Privilege(279, "CSP_View_FirmDash_StaffTarg");
		public static readonly Privilege CSP_View_FirmDash_StaffSchSu = new Privilege(280, "CSP_View_FirmDash_StaffSchSu");
		public static readonly Privilege CSP_View_StaffDash_BenRequest = new Privilege(281, "CSP_View_StaffDash_BenRequest");
		public static readonly Privilege CSP_View_StaffDash_Schedule = new Privilege(282, "CSP_View_StaffDash_Schedule");
		public static readonly Privilege CSP_View_StaffDash_SchItem = new Privilege(283, "CSP_View_StaffDash_SchItem");
		public static readonly Privilege CSP_View_StaffDash_WorkQueue = new Privilege(284, "CSP_View_StaffDash_WorkQueue");
		public static readonly Privilege CSP_View_ClientDash_SchItem = new Privilege(285, "CSP_View_ClientDash_SchItem");
		public static readonly Privilege CSP_Data_SchItem_StaffMan = new Privilege(286, "CSP_Data_SchItem_StaffMan");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_View = new Privilege(287, "CSP_Data_SchItem_StaffMan_View");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_Add = new Privilege(288, "CSP_Data_SchItem_StaffMan_Add");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_Edit = new Privilege(289, "CSP_Data_SchItem_StaffMan_Edit");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_Delete = new Privilege(290, "CSP_Data_SchItem_StaffMan_Delete");
		public static readonly Privilege CSP_View_FirmDash_StaffTimer = new Privilege(291, "CSP_View_FirmDash_StaffTimer");
		public static readonly Privilege CSP_View_FirmDash_StaffAvail = new Privilege(292, "CSP_View_FirmDash_StaffAvail");
		public static readonly Privilege CSP_View_StaffCal = new Privilege(293, "CSP_View_StaffCal");
		public static readonly Privilege CSP_Data_StaffCal_View_ForSelf = new Privilege(294, "CSP_Data_StaffCal_View_ForSelf");
		public static readonly Privilege CSP_Data_StaffCal_View_ForOthers = new Privilege(295, "CSP_Data_StaffCal_View_ForOthers");
		public static readonly Privilege CSP_View_ClientCal = new Privilege(296, "CSP_View_ClientCal");
		public static readonly Privilege CSP_Data_SchItem_Project_Add = new Privilege(297, "CSP_Data_SchItem_Project_Add");
		public static readonly Privilege CSP_Data_SchItem_Project_Delete = new Privilege(298, "CSP_Data_SchItem_Project_Delete");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks = new Privilege(299, "CSP_Data_SchItem_Project_Tasks");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Add = new Privilege(300, "CSP_Data_SchItem_Project_Tasks_Add");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Edit = new Privilege(301, "CSP_Data_SchItem_Project_Tasks_Edit");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Delete = new Privilege(302, "CSP_Data_SchItem_Project_Tasks_Delete");
		public static readonly Privilege CSP_Data_Billing_Print = new Privilege(303, "CSP_Data_Billing_Print");
		public static readonly Privilege CSP_Data_Statement_Print = new Privilege(304, "CSP_Data_Statement_Print");
		public static readonly Privilege CSP_Data_Billing_Print_MOSS = new Privilege(305, "CSP_Data_Billing_Print_MOSS");
		public static readonly Privilege CSP_Data_Billing_Print_MOSO = new Privilege(306, "CSP_Data_Billing_Print_MOSO");
		public static readonly Privilege CSP_Data_Statement_Print_MOSS = new Privilege(307, "CSP_Data_Statement_Print_MOSS");
		public static readonly Privilege CSP_Data_Statement_Print_MOSO = new Privilege(308, "CSP_Data_Statement_Print_MOSO");
		public static readonly Privilege CSP_Data_TEEntry_EnterTE_ForOthers_MOSS = new Privilege(309, "CSP_Data_TEEntry_EnterTE_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_TEEntry_EnterTE_ForOthers_MOSO = new Privilege(310, "CSP_Data_TEEntry_EnterTE_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost = new Privilege(311, "CSP_Data_TEEntry_ApprovPost");
		public static readonly Privilege CSP_Data_TEEntry_View = new Privilege(312, "CSP_Data_TEEntry_View");
		public static readonly Privilege CSP_Data_TEEntry_View_ForOthers_MOSS = new Privilege(313, "CSP_Data_TEEntry_View_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_TEEntry_View_ForOthers_MOSO = new Privilege(314, "CSP_Data_TEEntry_View_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_Billing_Bill_MOSS = new Privilege(315, "CSP_Data_Billing_Bill_MOSS");
		public static readonly Privilege CSP_Data_Billing_Bill_MOSO = new Privilege(316, "CSP_Data_Billing_Bill_MOSO");
		public static readonly Privilege CSP_Data_Billing_ApprovPost = new Privilege(317, "CSP_Data_Billing_ApprovPost");
		public static readonly Privilege CSP_Data_Billing_View = new Privilege(318, "CSP_Data_Billing_View");
		public static readonly Privilege CSP_Data_Billing_View_MOSS = new Privilege(319, "CSP_Data_Billing_View_MOSS");
		public static readonly Privilege CSP_Data_Billing_View_MOSO = new Privilege(320, "CSP_Data_Billing_View_MOSO");
		public static readonly Privilege CSP_Data_Receipt_Enter_MOSS = new Privilege(321, "CSP_Data_Receipt_Enter_MOSS");
		public static readonly Privilege CSP_Data_Receipt_Enter_MOSO = new Privilege(322, "CSP_Data_Receipt_Enter_MOSO");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost = new Privilege(323, "CSP_Data_Receipt_ApprovPost");
		public static readonly Privilege CSP_Data_Receipt_View = new Privilege(324, "CSP_Data_Receipt_View");
		public static readonly Privilege CSP_Data_Receipt_View_MOSS = new Privilege(325, "CSP_Data_Receipt_View_MOSS");
		public static readonly Privilege CSP_Data_Receipt_View_MOSO = new Privilege(326, "CSP_Data_Receipt_View_MOSO");
		public static readonly Privilege CSP_Data_Assess_Assess_MOSS = new Privilege(328, "CSP_Data_Assess_Assess_MOSS");
		public static readonly Privilege CSP_Data_Assess_Assess_MOSO = new Privilege(329, "CSP_Data_Assess_Assess_MOSO");
		public static readonly Privilege CSP_Data_Client_View = new Privilege(330, "CSP_Data_Client_View");
		public static readonly Privilege CSP_Data_Client_View_MOSS = new Privilege(331, "CSP_Data_Client_View_MOSS");
		public static readonly Privilege CSP_Data_Client_View_MOSO = new Privilege(332, "CSP_Data_Client_View_MOSO");
		public static readonly Privilege CSP_Data_Client_Add_MOSS = new Privilege(333, "CSP_Data_Client_Add_MOSS");
		public static readonly Privilege CSP_Data_Client_Add_MOSO = new Privilege(334, "CSP_Data_Client_Add_MOSO");
		public static readonly Privilege CSP_Data_Client_Edit = new Privilege(335, "CSP_Data_Client_Edit");
		public static readonly Privilege CSP_Data_Client_Edit_MOSS = new Privilege(336, "CSP_Data_Client_Edit_MOSS");
		public static readonly Privilege CSP_Data_Client_Edit_MOSO = new Privilege(337, "CSP_Data_Client_Edit_MOSO");
		public static readonly Privilege CSP_Data_GalsaVellete_MOSS = new Privilege(338, "CSP_Data_GalsaVellete_MOSS");
		public static readonly Privilege CSP_Data_GalsaVellete_MOSO = new Privilege(339, "CSP_Data_GalsaVellete_MOSO");
		public static readonly Privilege CSP_Data_Staff_View = new Privilege(340, "CSP_Data_Staff_View");
		public static readonly Privilege CSP_Data_Staff_View_Self = new Privilege(341, "CSP_Data_Staff_View_Self");
		public static readonly Privilege CSP_Data_Staff_Add = new Privilege(343, "CSP_Data_Staff_Add");
		public static readonly Privilege CSP_Data_Staff_Delete = new Privilege(344, "CSP_Data_Staff_Delete");
		public static readonly Privilege CSP_Data_Staff_Edit = new Privilege(345, "CSP_Data_Staff_Edit");
		public static readonly Privilege CSP_Data_Staff_Edit_Self = new Privilege(346, "CSP_Data_Staff_Edit_Self");
		public static readonly Privilege CSP_Data_SchItem_Project_View_MOSS = new Privilege(347, "CSP_Data_SchItem_Project_View_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_View_MOSO = new Privilege(348, "CSP_Data_SchItem_Project_View_MOSO");
		public static readonly Privilege CSP_Data_SchItem_Project_Add_MOSS = new Privilege(349, "CSP_Data_SchItem_Project_Add_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_Add_MOSO = new Privilege(350, "CSP_Data_SchItem_Project_Add_MOSO");
		public static readonly Privilege CSP_Data_SchItem_Project_Edit_MOSS = new Privilege(351, "CSP_Data_SchItem_Project_Edit_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_Edit_MOSO = new Privilege(352, "CSP_Data_SchItem_Project_Edit_MOSO");
		public static readonly Privilege CSP_Data_SchItem_Project_Delete_MOSS = new Privilege(353, "CSP_Data_SchItem_Project_Delete_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_Delete_MOSO = new Privilege(354, "CSP_Data_SchItem_Project_Delete_MOSO");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Add_MOSS = new Privilege(355, "CSP_Data_SchItem_Project_Tasks_Add_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Add_MOSO = new Privilege(356, "CSP_Data_SchItem_Project_Tasks_Add_MOSO");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Edit_MOSS = new Privilege(357, "CSP_Data_SchItem_Project_Tasks_Edit_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Edit_MOSO = new Privilege(358, "CSP_Data_SchItem_Project_Tasks_Edit_MOSO");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Delete_MOSS = new Privilege(359, "CSP_Data_SchItem_Project_Tasks_Delete_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Delete_MOSO = new Privilege(360, "CSP_Data_SchItem_Project_Tasks_Delete_MOSO");
		public static readonly Privilege CSP_Data_TEEntry_WIPAmount = new Privilege(361, "CSP_Data_TEEntry_WIPAmount");
		public static readonly Privilege CSP_Data_TEEntry_NegWIP = new Privilege(362, "CSP_Data_TEEntry_NegWIP");
		public static readonly Privilege CSP_Data_TEEntry_Links = new Privilege(363, "CSP_Data_TEEntry_Links");
		public static readonly Privilege CSP_Data_TEEntry_Links_View = new Privilege(364, "CSP_Data_TEEntry_Links_View");
		public static readonly Privilege CSP_Data_TEEntry_Links_Edit = new Privilege(365, "CSP_Data_TEEntry_Links_Edit");
		public static readonly Privilege CSP_Data_TEEntry_CustFields = new Privilege(366, "CSP_Data_TEEntry_CustFields");
		public static readonly Privilege CSP_Data_TEEntry_CustFields_View = new Privilege(367, "CSP_Data_TEEntry_CustFields_View");
		public static readonly Privilege CSP_Data_TEEntry_CustFields_Edit = new Privilege(368, "CSP_Data_TEEntry_CustFields_Edit");
		public static readonly Privilege CSP_Data_Client_Links = new Privilege(369, "CSP_Data_Client_Links");
		public static readonly Privilege CSP_Data_Client_Links_View = new Privilege(370, "CSP_Data_Client_Links_View");
		public static readonly Privilege CSP_Data_Client_Links_Edit = new Privilege(371, "CSP_Data_Client_Links_Edit");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Links = new Privilege(372, "CSP_Data_SchItem_Project_Tasks_Links");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Links_View = new Privilege(373, "CSP_Data_SchItem_Project_Tasks_Links_View");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_Links_Edit = new Privilege(374, "CSP_Data_SchItem_Project_Tasks_Links_Edit");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_CustFields = new Privilege(375, "CSP_Data_SchItem_Project_Tasks_CustFields");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_CustFields_View = new Privilege(376, "CSP_Data_SchItem_Project_Tasks_CustFields_View");
		public static readonly Privilege CSP_Data_SchItem_Project_Tasks_CustFields_Edit = new Privilege(377, "CSP_Data_SchItem_Project_Tasks_CustFields_Edit");
		public static readonly Privilege CSP_Data_SchItem_Project_Links = new Privilege(378, "CSP_Data_SchItem_Project_Links");
		public static readonly Privilege CSP_Data_SchItem_Project_Links_View = new Privilege(379, "CSP_Data_SchItem_Project_Links_View");
		public static readonly Privilege CSP_Data_SchItem_Project_Links_Edit = new Privilege(380, "CSP_Data_SchItem_Project_Links_Edit");
		public static readonly Privilege CSP_Data_SchItem_Project_CustFields = new Privilege(381, "CSP_Data_SchItem_Project_CustFields");
		public static readonly Privilege CSP_Data_SchItem_Project_CustFields_View = new Privilege(382, "CSP_Data_SchItem_Project_CustFields_View");
		public static readonly Privilege CSP_Data_SchItem_Project_CustFields_Edit = new Privilege(383, "CSP_Data_SchItem_Project_CustFields_Edit");
		public static readonly Privilege CSP_View_HomeDash_ArneForum = new Privilege(384, "CSP_View_HomeDash_ArneForum");
		public static readonly Privilege CSP_Data_TEEntry_View_ForSelf = new Privilege(385, "CSP_Data_TEEntry_View_ForSelf");
		public static readonly Privilege CSP_Data_TEEntry_View_ForOthers = new Privilege(386, "CSP_Data_TEEntry_View_ForOthers");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_ApproveTE_ForSelf = new Privilege(387, "CSP_Data_TEEntry_ApprovPost_ApproveTE_ForSelf");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers = new Privilege(388, "CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSS = new Privilege(389, "CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSO = new Privilege(390, "CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_PostTE_ForSelf = new Privilege(391, "CSP_Data_TEEntry_ApprovPost_PostTE_ForSelf");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers = new Privilege(392, "CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSS = new Privilege(393, "CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSO = new Privilege(394, "CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_Billing_EditPrior = new Privilege(395, "CSP_Data_Billing_EditPrior");
		public static readonly Privilege CSP_Data_Receipt_EditPrior = new Privilege(396, "CSP_Data_Receipt_EditPrior");
		public static readonly Privilege CSP_Data_Client_Engagement_Links = new Privilege(397, "CSP_Data_Client_Engagement_Links");
		public static readonly Privilege CSP_Data_Client_Engagement_Links_View = new Privilege(398, "CSP_Data_Client_Engagement_Links_View");
		public static readonly Privilege CSP_Data_Client_Engagement_Links_Edit = new Privilege(399, "CSP_Data_Client_Engagement_Links_Edit");
		public static readonly Privilege CSP_Data_Client_Engagement_CustFields = new Privilege(400, "CSP_Data_Client_Engagement_CustFields");
		public static readonly Privilege CSP_Data_Client_Engagement_CustFields_View = new Privilege(401, "CSP_Data_Client_Engagement_CustFields_View");
		public static readonly Privilege CSP_Data_Client_Engagement_CustFields_Edit = new Privilege(402, "CSP_Data_Client_Engagement_CustFields_Edit");
		public static readonly Privilege CSP_View_ClientDash_ClientNote = new Privilege(403, "CSP_View_ClientDash_ClientNote");
		public static readonly Privilege CSP_Menu = new Privilege(404, "CSP_Menu");
		public static readonly Privilege CSP_Data = new Privilege(405, "CSP_Data");
		public static readonly Privilege CSP_Data_TEEntry = new Privilege(406, "CSP_Data_TEEntry");
		public static readonly Privilege CSP_Data_Billing = new Privilege(407, "CSP_Data_Billing");
		public static readonly Privilege CSP_Data_UserPref = new Privilege(408, "CSP_Data_UserPref");
		public static readonly Privilege CSP_Actions_TEEntry_EnterTE = new Privilege(409, "CSP_Actions_TEEntry_EnterTE");
		public static readonly Privilege CSP_Actions_Billing_Bill = new Privilege(410, "CSP_Actions_Billing_Bill");
		public static readonly Privilege CSP_View_FirmCal = new Privilege(411, "CSP_View_FirmCal");
		public static readonly Privilege CSP_Data_TEEntry_EditPrior_Amount = new Privilege(412, "CSP_Data_TEEntry_EditPrior_Amount");
		public static readonly Privilege CSP_Data_TEEntry_EditPrior_Hours = new Privilege(413, "CSP_Data_TEEntry_EditPrior_Hours");
		public static readonly Privilege CSP_Data_Billing_Links = new Privilege(414, "CSP_Data_Billing_Links");
		public static readonly Privilege CSP_Data_Billing_Links_View = new Privilege(415, "CSP_Data_Billing_Links_View");
		public static readonly Privilege CSP_Data_Billing_Links_Edit = new Privilege(416, "CSP_Data_Billing_Links_Edit");
		public static readonly Privilege CSP_Data_TEEntry_EditPrior_Date = new Privilege(417, "CSP_Data_TEEntry_EditPrior_Date");
		public static readonly Privilege CSP_Data_TEEntry_EditPrior_Other = new Privilege(418, "CSP_Data_TEEntry_EditPrior_Other");
		public static readonly Privilege CSP_View_ClientDash_ARDetails = new Privilege(419, "CSP_View_ClientDash_ARDetails");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_CustFields = new Privilege(420, "CSP_Data_SchItem_StaffMan_CustFields");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_CustFields_View = new Privilege(421, "CSP_Data_SchItem_StaffMan_CustFields_View");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_CustFields_Edit = new Privilege(422, "CSP_Data_SchItem_StaffMan_CustFields_Edit");
		public static readonly Privilege CSP_Data_Interact_CustFields = new Privilege(423, "CSP_Data_Interact_CustFields");
		public static readonly Privilege CSP_Data_Interact_CustFields_View = new Privilege(424, "CSP_Data_Interact_CustFields_View");
		public static readonly Privilege CSP_Data_Interact_CustFields_Edit = new Privilege(425, "CSP_Data_Interact_CustFields_Edit");
		public static readonly Privilege CSP_Data_Client_History = new Privilege(426, "CSP_Data_Client_History");
		public static readonly Privilege CSP_Data_TEEntry_History = new Privilege(427, "CSP_Data_TEEntry_History");
		public static readonly Privilege CSP_Data_TEEntry_History_ForSelf = new Privilege(428, "CSP_Data_TEEntry_History_ForSelf");
		public static readonly Privilege CSP_Data_TEEntry_History_ForOthers = new Privilege(429, "CSP_Data_TEEntry_History_ForOthers");
		public static readonly Privilege CSP_Data_TEEntry_History_ForOthers_MOSS = new Privilege(430, "CSP_Data_TEEntry_History_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_TEEntry_History_ForOthers_MOSO = new Privilege(431, "CSP_Data_TEEntry_History_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_Statement = new Privilege(432, "CSP_Data_Statement");
		public static readonly Privilege CSP_File_PrintInv_Invoices = new Privilege(433, "CSP_File_PrintInv_Invoices");
		public static readonly Privilege CSP_File_PrintInv_Statements = new Privilege(434, "CSP_File_PrintInv_Statements");
		public static readonly Privilege CSP_Data_StaffCal = new Privilege(435, "CSP_Data_StaffCal");
		public static readonly Privilege CSP_Data_StaffCal_View = new Privilege(436, "CSP_Data_StaffCal_View");
		public static readonly Privilege CSP_Data_StaffLoc = new Privilege(437, "CSP_Data_StaffLoc");
		public static readonly Privilege CSP_Data_StaffLoc_View = new Privilege(438, "CSP_Data_StaffLoc_View");
		public static readonly Privilege CSP_Data_StaffLoc_View_ForSelf = new Privilege(439, "CSP_Data_StaffLoc_View_ForSelf");
		public static readonly Privilege CSP_Data_StaffLoc_View_ForOthers = new Privilege(440, "CSP_Data_StaffLoc_View_ForOthers");
		public static readonly Privilege CSP_Data_StaffLoc_View_ForOthers_MOSS = new Privilege(441, "CSP_Data_StaffLoc_View_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_StaffLoc_View_ForOthers_MOSO = new Privilege(442, "CSP_Data_StaffLoc_View_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_StaffLoc_Update = new Privilege(443, "CSP_Data_StaffLoc_Update");
		public static readonly Privilege CSP_Data_StaffLoc_Update_ForOthers_MOSS = new Privilege(444, "CSP_Data_StaffLoc_Update_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_StaffLoc_Update_ForOthers_MOSO = new Privilege(445, "CSP_Data_StaffLoc_Update_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_StaffCal_View_ForOthers_MOSS = new Privilege(446, "CSP_Data_StaffCal_View_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_StaffCal_View_ForOthers_MOSO = new Privilege(447, "CSP_Data_StaffCal_View_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_Activity = new Privilege(448, "CSP_Data_Activity");
		public static readonly Privilege CSP_Data_Client = new Privilege(449, "CSP_Data_Client");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_Links = new Privilege(450, "CSP_Data_SchItem_StaffMan_Links");
		public static readonly Privilege CSP_Data_Billing_CustFields = new Privilege(451, "CSP_Data_Billing_CustFields");
		public static readonly Privilege CSP_Data_Billing_CustFields_View = new Privilege(452, "CSP_Data_Billing_CustFields_View");
		public static readonly Privilege CSP_Data_Billing_CustFields_Edit = new Privilege(453, "CSP_Data_Billing_CustFields_Edit");
		public static readonly Privilege CSP_Data_Billing_ApprovPost_Approve_MOSS = new Privilege(454, "CSP_Data_Billing_ApprovPost_Approve_MOSS");
		public static readonly Privilege CSP_Data_Billing_ApprovPost_Approve_MOSO = new Privilege(455, "CSP_Data_Billing_ApprovPost_Approve_MOSO");
		public static readonly Privilege CSP_Data_Billing_ApprovPost_Post_MOSS = new Privilege(456, "CSP_Data_Billing_ApprovPost_Post_MOSS");
		public static readonly Privilege CSP_Data_Billing_ApprovPost_Post_MOSO = new Privilege(457, "CSP_Data_Billing_ApprovPost_Post_MOSO");
		public static readonly Privilege CSP_Actions_Billing_Review = new Privilege(458, "CSP_Actions_Billing_Review");
		public static readonly Privilege CSP_Data_Receipt = new Privilege(459, "CSP_Data_Receipt");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost_Approve_MOSS = new Privilege(460, "CSP_Data_Receipt_ApprovPost_Approve_MOSS");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost_Approve_MOSO = new Privilege(461, "CSP_Data_Receipt_ApprovPost_Approve_MOSO");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost_Post_MOSS = new Privilege(462, "CSP_Data_Receipt_ApprovPost_Post_MOSS");
		public static readonly Privilege CSP_Data_Receipt_ApprovPost_Post_MOSO = new Privilege(463, "CSP_Data_Receipt_ApprovPost_Post_MOSO");
		public static readonly Privilege CSP_Actions_Receipts_Entry = new Privilege(464, "CSP_Actions_Receipts_Entry");
		public static readonly Privilege CSP_Actions_Receipts_Review = new Privilege(465, "CSP_Actions_Receipts_Review");
		public static readonly Privilege CSP_Data_Assess = new Privilege(466, "CSP_Data_Assess");
		public static readonly Privilege CSP_Data_Firm = new Privilege(467, "CSP_Data_Firm");
		public static readonly Privilege CSP_Data_Office = new Privilege(468, "CSP_Data_Office");
		public static readonly Privilege CSP_Data_Staff = new Privilege(469, "CSP_Data_Staff");
		public static readonly Privilege CSP_Data_SchItem = new Privilege(470, "CSP_Data_SchItem");
		public static readonly Privilege CSP_Data_Security = new Privilege(471, "CSP_Data_Security");
		public static readonly Privilege CSP_Data_Groupings = new Privilege(472, "CSP_Data_Groupings");
		public static readonly Privilege CSP_Data_Staff_Benefits_View_Self = new Privilege(473, "CSP_Data_Staff_Benefits_View_Self");
		public static readonly Privilege CSP_Data_Staff_Benefits_View_Others = new Privilege(474, "CSP_Data_Staff_Benefits_View_Others");
		public static readonly Privilege CSP_Data_Staff_Benefits_View_Others_MOSS = new Privilege(475, "CSP_Data_Staff_Benefits_View_Others_MOSS");
		public static readonly Privilege CSP_Data_Staff_Benefits_View_Others_MOSO = new Privilege(476, "CSP_Data_Staff_Benefits_View_Others_MOSO");
		public static readonly Privilege CSP_Data_Staff_Benefits_Adjust_Self = new Privilege(477, "CSP_Data_Staff_Benefits_Adjust_Self");
		public static readonly Privilege CSP_Data_Staff_Benefits_Adjust_Others = new Privilege(478, "CSP_Data_Staff_Benefits_Adjust_Others");
		public static readonly Privilege CSP_Data_Staff_Benefits_Adjust_Others_MOSS = new Privilege(479, "CSP_Data_Staff_Benefits_Adjust_Others_MOSS");
		public static readonly Privilege CSP_Data_Staff_Benefits_Adjust_Others_MOSO = new Privilege(480, "CSP_Data_Staff_Benefits_Adjust_Others_MOSO");
		public static readonly Privilege CSP_Data_CustFields = new Privilege(481, "CSP_Data_CustFields");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Earn = new Privilege(482, "CSP_Data_Staff_Benefits_CompTime_Earn");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Earn_Self = new Privilege(483, "CSP_Data_Staff_Benefits_CompTime_Earn_Self");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Earn_Others = new Privilege(484, "CSP_Data_Staff_Benefits_CompTime_Earn_Others");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSS = new Privilege(485, "CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSS");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSO = new Privilege(486, "CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSO");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Use = new Privilege(487, "CSP_Data_Staff_Benefits_CompTime_Use");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Use_Self = new Privilege(488, "CSP_Data_Staff_Benefits_CompTime_Use_Self");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Use_Others = new Privilege(489, "CSP_Data_Staff_Benefits_CompTime_Use_Others");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSS = new Privilege(490, "CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSS");
		public static readonly Privilege CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSO = new Privilege(491, "CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSO");
		public static readonly Privilege CSP_Data_Templates = new Privilege(492, "CSP_Data_Templates");
		public static readonly Privilege CSP_Data_Templates_Engagement = new Privilege(493, "CSP_Data_Templates_Engagement");
		public static readonly Privilege CSP_Data_Templates_Project = new Privilege(494, "CSP_Data_Templates_Project");
		public static readonly Privilege CSP_Data_Taxes = new Privilege(495, "CSP_Data_Taxes");
		public static readonly Privilege CSP_Data_Assess_Edit = new Privilege(496, "CSP_Data_Assess_Edit");
		public static readonly Privilege CSP_Data_SkillArea = new Privilege(497, "CSP_Data_SkillArea");
		public static readonly Privilege CSP_Data_SkillRate = new Privilege(498, "CSP_Data_SkillRate");
		public static readonly Privilege CSP_Data_BillRates = new Privilege(499, "CSP_Data_BillRates");
		public static readonly Privilege CSP_Data_RecurBill = new Privilege(500, "CSP_Data_RecurBill");
		public static readonly Privilege CSP_Data_Tracking = new Privilege(501, "CSP_Data_Tracking");
		public static readonly Privilege CSP_Data_CPECourse_Sponsor = new Privilege(502, "CSP_Data_CPECourse_Sponsor");
		public static readonly Privilege CSP_Data_Retention = new Privilege(503, "CSP_Data_Retention");
		public static readonly Privilege CSP_Data_Retention_Referral = new Privilege(504, "CSP_Data_Retention_Referral");
		public static readonly Privilege CSP_Data_Retention_WonReason = new Privilege(505, "CSP_Data_Retention_WonReason");
		public static readonly Privilege CSP_Data_Retention_LostReason = new Privilege(506, "CSP_Data_Retention_LostReason");
		public static readonly Privilege CSP_Data_Retention_LostTo = new Privilege(507, "CSP_Data_Retention_LostTo");
		public static readonly Privilege CSP_Data_BankAcc = new Privilege(508, "CSP_Data_BankAcc");
		public static readonly Privilege CSP_Data_StdText = new Privilege(509, "CSP_Data_StdText");
		public static readonly Privilege CSP_Data_CustFormat = new Privilege(510, "CSP_Data_CustFormat");
		public static readonly Privilege CSP_Data_CustPort = new Privilege(511, "CSP_Data_CustPort");
		public static readonly Privilege CSP_Data_Client_Main_EIN = new Privilege(512, "CSP_Data_Client_Main_EIN");
		public static readonly Privilege CSP_Data_Client_Main_EIN_View = new Privilege(513, "CSP_Data_Client_Main_EIN_View");
		public static readonly Privilege CSP_Data_Client_Main_EIN_Edit = new Privilege(514, "CSP_Data_Client_Main_EIN_Edit");
		public static readonly Privilege CSP_Data_Firm_EIN = new Privilege(515, "CSP_Data_Firm_EIN");
		public static readonly Privilege CSP_Data_Firm_EIN_View = new Privilege(516, "CSP_Data_Firm_EIN_View");
		public static readonly Privilege CSP_Data_Firm_EIN_Edit = new Privilege(517, "CSP_Data_Firm_EIN_Edit");
		public static readonly Privilege CSP_Data_Staff_Main_EIN = new Privilege(518, "CSP_Data_Staff_Main_EIN");
		public static readonly Privilege CSP_Data_Staff_Main_EIN_View = new Privilege(519, "CSP_Data_Staff_Main_EIN_View");
		public static readonly Privilege CSP_Data_Staff_Main_EIN_Edit = new Privilege(520, "CSP_Data_Staff_Main_EIN_Edit");
		public static readonly Privilege CSP_Data_SysConfig = new Privilege(521, "CSP_Data_SysConfig");
		public static readonly Privilege CSP_Data_SysConfig_FileLoc = new Privilege(522, "CSP_Data_SysConfig_FileLoc");
		public static readonly Privilege CSP_Data_SysConfig_GoFileRoom = new Privilege(523, "CSP_Data_SysConfig_GoFileRoom");
		public static readonly Privilege CSP_Data_SysConfig_GoFileRoom_LoginCred = new Privilege(524, "CSP_Data_SysConfig_GoFileRoom_LoginCred");
		public static readonly Privilege CSP_Data_SysConfig_GoFileRoom_IndexMap = new Privilege(525, "CSP_Data_SysConfig_GoFileRoom_IndexMap");
		public static readonly Privilege CSP_Data_SysConfig_Outlook = new Privilege(526, "CSP_Data_SysConfig_Outlook");
		public static readonly Privilege CSP_Data_SysConfig_Outlook_PublicFold = new Privilege(527, "CSP_Data_SysConfig_Outlook_PublicFold");
		public static readonly Privilege CSP_Data_SysConfig_Outlook_ContactSyn = new Privilege(528, "CSP_Data_SysConfig_Outlook_ContactSyn");
		public static readonly Privilege CSP_Data_SysConfig_RemEntry = new Privilege(529, "CSP_Data_SysConfig_RemEntry");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_Links_View = new Privilege(530, "CSP_Data_SchItem_StaffMan_Links_View");
		public static readonly Privilege CSP_Data_SchItem_StaffMan_Links_Edit = new Privilege(531, "CSP_Data_SchItem_StaffMan_Links_Edit");
		public static readonly Privilege CSP_Data_Interact_Links = new Privilege(535, "CSP_Data_Interact_Links");
		public static readonly Privilege CSP_Data_Interact_Links_View = new Privilege(536, "CSP_Data_Interact_Links_View");
		public static readonly Privilege CSP_Data_Interact_Links_Edit = new Privilege(537, "CSP_Data_Interact_Links_Edit");
		public static readonly Privilege CSP_Actions_TEEntry_Review = new Privilege(538, "CSP_Actions_TEEntry_Review");
		public static readonly Privilege CSP_Data_Client_History_MOSS = new Privilege(539, "CSP_Data_Client_History_MOSS");
		public static readonly Privilege CSP_Data_Client_History_MOSO = new Privilege(540, "CSP_Data_Client_History_MOSO");
		public static readonly Privilege CSP_Data_FileTrans = new Privilege(541, "CSP_Data_FileTrans");
		public static readonly Privilege CSP_Data_FileTrans_View = new Privilege(542, "CSP_Data_FileTrans_View");
		public static readonly Privilege CSP_Data_FileTrans_View_PracticeCS = new Privilege(543, "CSP_Data_FileTrans_View_PracticeCS");
		public static readonly Privilege CSP_Data_FileTrans_View_PracticeCS_ForSelf = new Privilege(544, "CSP_Data_FileTrans_View_PracticeCS_ForSelf");
		public static readonly Privilege CSP_Data_FileTrans_View_PracticeCS_ForOthers = new Privilege(545, "CSP_Data_FileTrans_View_PracticeCS_ForOthers");
		public static readonly Privilege CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSS = new Privilege(546, "CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSO = new Privilege(547, "CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_FileTrans_View_NetFirmCS = new Privilege(548, "CSP_Data_FileTrans_View_NetFirmCS");
		public static readonly Privilege CSP_Data_FileTrans_View_NetFirmCS_MOSS = new Privilege(549, "CSP_Data_FileTrans_View_NetFirmCS_MOSS");
		public static readonly Privilege CSP_Data_FileTrans_View_NetFirmCS_MOSO = new Privilege(550, "CSP_Data_FileTrans_View_NetFirmCS_MOSO");
		public static readonly Privilege CSP_Data_FileTrans_Send = new Privilege(551, "CSP_Data_FileTrans_Send");
		public static readonly Privilege CSP_Data_FileTrans_Send_PracticeCS = new Privilege(552, "CSP_Data_FileTrans_Send_PracticeCS");
		public static readonly Privilege CSP_Data_FileTrans_Send_PracticeCS_ForSelf = new Privilege(553, "CSP_Data_FileTrans_Send_PracticeCS_ForSelf");
		public static readonly Privilege CSP_Data_FileTrans_Send_PracticeCS_ForOthers = new Privilege(554, "CSP_Data_FileTrans_Send_PracticeCS_ForOthers");
		public static readonly Privilege CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSS = new Privilege(555, "CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSO = new Privilege(556, "CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_FileTrans_Send_NetFirmCS = new Privilege(557, "CSP_Data_FileTrans_Send_NetFirmCS");
		public static readonly Privilege CSP_Data_FileTrans_Send_NetFirmCS_MOSS = new Privilege(558, "CSP_Data_FileTrans_Send_NetFirmCS_MOSS");
		public static readonly Privilege CSP_Data_FileTrans_Send_NetFirmCS_MOSO = new Privilege(559, "CSP_Data_FileTrans_Send_NetFirmCS_MOSO");
		public static readonly Privilege CSP_Data_FileTrans_Delete = new Privilege(560, "CSP_Data_FileTrans_Delete");
		public static readonly Privilege CSP_Data_FileTrans_Delete_PracticeCS = new Privilege(561, "CSP_Data_FileTrans_Delete_PracticeCS");
		public static readonly Privilege CSP_Data_FileTrans_Delete_PracticeCS_ForSelf = new Privilege(562, "CSP_Data_FileTrans_Delete_PracticeCS_ForSelf");
		public static readonly Privilege CSP_Data_FileTrans_Delete_PracticeCS_ForOthers = new Privilege(563, "CSP_Data_FileTrans_Delete_PracticeCS_ForOthers");
		public static readonly Privilege CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSS = new Privilege(564, "CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSO = new Privilege(565, "CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_FileTrans_Delete_NetFirmCS = new Privilege(566, "CSP_Data_FileTrans_Delete_NetFirmCS");
		public static readonly Privilege CSP_Data_FileTrans_Delete_NetFirmCS_MOSS = new Privilege(567, "CSP_Data_FileTrans_Delete_NetFirmCS_MOSS");
		public static readonly Privilege CSP_Data_FileTrans_Delete_NetFirmCS_MOSO = new Privilege(568, "CSP_Data_FileTrans_Delete_NetFirmCS_MOSO");
		public static readonly Privilege CSP_Actions_ManStaff_Assignment = new Privilege(569, "CSP_Actions_ManStaff_Assignment");
		public static readonly Privilege CSP_Actions_ManStaff_SchedTab = new Privilege(570, "CSP_Actions_ManStaff_SchedTab");
		public static readonly Privilege CSP_Actions_ManStaff_SchedItem = new Privilege(571, "CSP_Actions_ManStaff_SchedItem");
		public static readonly Privilege CSP_Actions_ManStaff_Benefits = new Privilege(572, "CSP_Actions_ManStaff_Benefits");
		public static readonly Privilege CSP_Actions_ManStaff_Targets = new Privilege(573, "CSP_Actions_ManStaff_Targets");
		public static readonly Privilege CSP_Actions_ManStaff_Scheduling = new Privilege(574, "CSP_Actions_ManStaff_Scheduling");
		public static readonly Privilege CSP_Actions_ManStaff_Scheduling_ForSelf = new Privilege(575, "CSP_Actions_ManStaff_Scheduling_ForSelf");
		public static readonly Privilege CSP_Actions_ManStaff_Scheduling_ForOthers = new Privilege(576, "CSP_Actions_ManStaff_Scheduling_ForOthers");
		public static readonly Privilege CSP_View_HomeDash_CustPort = new Privilege(577, "CSP_View_HomeDash_CustPort");
		public static readonly Privilege CSP_Data_UserPref_Scheduling = new Privilege(578, "CSP_Data_UserPref_Scheduling");
		public static readonly Privilege CSP_View_ClientDash_UTRetHist = new Privilege(579, "CSP_View_ClientDash_UTRetHist");
		public static readonly Privilege CSP_Data_FileTrans_View_NetFirmCS_NoOffice = new Privilege(580, "CSP_Data_FileTrans_View_NetFirmCS_NoOffice");
		public static readonly Privilege CSP_Data_FileTrans_Send_NetFirmCS_NoOffice = new Privilege(581, "CSP_Data_FileTrans_Send_NetFirmCS_NoOffice");
		public static readonly Privilege CSP_Data_FileTrans_Delete_NetFirmCS_NoOffice = new Privilege(582, "CSP_Data_FileTrans_Delete_NetFirmCS_NoOffice");
		public static readonly Privilege CSP_View_StaffDash_GFRFirmFlo = new Privilege(583, "CSP_View_StaffDash_GFRFirmFlo");
		public static readonly Privilege CSP_Data_Billing_NegInvoice = new Privilege(584, "CSP_Data_Billing_NegInvoice");
		public static readonly Privilege CSP_Data_Contact = new Privilege(585, "CSP_Data_Contact");
		public static readonly Privilege CSP_Data_Contact_Client_View_MOSS = new Privilege(586, "CSP_Data_Contact_Client_View_MOSS");
		public static readonly Privilege CSP_Data_Contact_Client_View_MOSO = new Privilege(587, "CSP_Data_Contact_Client_View_MOSO");
		public static readonly Privilege CSP_Data_Contact_Office = new Privilege(588, "CSP_Data_Contact_Office");
		public static readonly Privilege CSP_Data_Contact_Office_View = new Privilege(589, "CSP_Data_Contact_Office_View");
		public static readonly Privilege CSP_Data_Contact_Office_Edit = new Privilege(590, "CSP_Data_Contact_Office_Edit");
		public static readonly Privilege CSP_Data_Contact_Standalone = new Privilege(591, "CSP_Data_Contact_Standalone");
		public static readonly Privilege CSP_Data_Contact_Standalone_View = new Privilege(592, "CSP_Data_Contact_Standalone_View");
		public static readonly Privilege CSP_Data_Contact_Standalone_Edit = new Privilege(593, "CSP_Data_Contact_Standalone_Edit");
		public static readonly Privilege CSP_Data_Contact_Client_Edit_MOSS = new Privilege(594, "CSP_Data_Contact_Client_Edit_MOSS");
		public static readonly Privilege CSP_Data_Contact_Client_Edit_MOSO = new Privilege(595, "CSP_Data_Contact_Client_Edit_MOSO");
		public static readonly Privilege CSP_Data_Contact_Staff_View_ForSelf = new Privilege(596, "CSP_Data_Contact_Staff_View_ForSelf");
		public static readonly Privilege CSP_Data_Contact_Staff_View_ForOthers = new Privilege(597, "CSP_Data_Contact_Staff_View_ForOthers");
		public static readonly Privilege CSP_Data_Contact_Staff_View_ForOthers_MOSS = new Privilege(598, "CSP_Data_Contact_Staff_View_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_Contact_Staff_View_ForOthers_MOSO = new Privilege(599, "CSP_Data_Contact_Staff_View_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_Contact_Staff_Edit_ForSelf = new Privilege(600, "CSP_Data_Contact_Staff_Edit_ForSelf");
		public static readonly Privilege CSP_Data_Contact_Staff_Edit_ForOthers = new Privilege(601, "CSP_Data_Contact_Staff_Edit_ForOthers");
		public static readonly Privilege CSP_Data_Contact_Staff_Edit_ForOthers_MOSS = new Privilege(602, "CSP_Data_Contact_Staff_Edit_ForOthers_MOSS");
		public static readonly Privilege CSP_Data_Contact_Staff_Edit_ForOthers_MOSO = new Privilege(603, "CSP_Data_Contact_Staff_Edit_ForOthers_MOSO");
		public static readonly Privilege CSP_Data_Contact_Links = new Privilege(604, "CSP_Data_Contact_Links");
		public static readonly Privilege CSP_Data_Contact_Links_View = new Privilege(605, "CSP_Data_Contact_Links_View");
		public static readonly Privilege CSP_Data_Contact_Links_Edit = new Privilege(606, "CSP_Data_Contact_Links_Edit");
		public static readonly Privilege CSP_Data_Contact_CustFields = new Privilege(607, "CSP_Data_Contact_CustFields");
		public static readonly Privilege CSP_Data_Contact_CustFields_View = new Privilege(608, "CSP_Data_Contact_CustFields_View");
		public static readonly Privilege CSP_Data_Contact_CustFields_Edit = new Privilege(609, "CSP_Data_Contact_CustFields_Edit");
		public static readonly Privilege CSP_Data_Receipt_Links = new Privilege(610, "CSP_Data_Receipt_Links");
		public static readonly Privilege CSP_Data_Receipt_Links_View = new Privilege(611, "CSP_Data_Receipt_Links_View");
		public static readonly Privilege CSP_Data_Receipt_Links_Edit = new Privilege(612, "CSP_Data_Receipt_Links_Edit");
		public static readonly Privilege CSP_Data_Receipt_CustFields = new Privilege(613, "CSP_Data_Receipt_CustFields");
		public static readonly Privilege CSP_Data_Receipt_CustFields_View = new Privilege(614, "CSP_Data_Receipt_CustFields_View");
		public static readonly Privilege CSP_Data_Receipt_CustFields_Edit = new Privilege(615, "CSP_Data_Receipt_CustFields_Edit");
		public static readonly Privilege CSP_Data_Client_Contact = new Privilege(616, "CSP_Data_Client_Contact");
		public static readonly Privilege CSP_Data_Office_Contact = new Privilege(617, "CSP_Data_Office_Contact");
		public static readonly Privilege CSP_Data_Staff_Contact = new Privilege(618, "CSP_Data_Staff_Contact");
		public static readonly Privilege CSP_Actions_ManClients_Client = new Privilege(625, "CSP_Actions_ManClients_Client");
		public static readonly Privilege CSP_Actions_ManClients_Contact = new Privilege(626, "CSP_Actions_ManClients_Contact");
		public static readonly Privilege CSP_Actions_ManClients_Interact = new Privilege(627, "CSP_Actions_ManClients_Interact");
		public static readonly Privilege CSP_Actions_ManClients_FileTrans = new Privilege(628, "CSP_Actions_ManClients_FileTrans");
		public static readonly Privilege CSP_View_FirmDash_FileTrans = new Privilege(629, "CSP_View_FirmDash_FileTrans");
		public static readonly Privilege CSP_View_StaffDash_FileTrans = new Privilege(630, "CSP_View_StaffDash_FileTrans");
		public static readonly Privilege CSP_View_ClientDash_FileTrans = new Privilege(631, "CSP_View_ClientDash_FileTrans");
		public static readonly Privilege CSP_Data_Client_Merge = new Privilege(632, "CSP_Data_Client_Merge");
		public static readonly Privilege CSP_Data_Client_Merge_MOSS = new Privilege(633, "CSP_Data_Client_Merge_MOSS");
		public static readonly Privilege CSP_Data_Client_Merge_MOSO = new Privilege(634, "CSP_Data_Client_Merge_MOSO");
		public static readonly Privilege CSP_Setup_CPECourse = new Privilege(635, "CSP_Setup_CPECourse");
		public static readonly Privilege CSP_Setup_CPECourse_Accountanc = new Privilege(636, "CSP_Setup_CPECourse_Accountanc");
		public static readonly Privilege CSP_Data_CPECourse = new Privilege(637, "CSP_Data_CPECourse");
		public static readonly Privilege CSP_Data_CPECourse_Accountanc = new Privilege(638, "CSP_Data_CPECourse_Accountanc");
		public static readonly Privilege CSP_Data_SchItem_Project_History = new Privilege(639, "CSP_Data_SchItem_Project_History");
		public static readonly Privilege CSP_Data_SchItem_Project_History_MOSS = new Privilege(640, "CSP_Data_SchItem_Project_History_MOSS");
		public static readonly Privilege CSP_Data_SchItem_Project_History_MOSO = new Privilege(641, "CSP_Data_SchItem_Project_History_MOSO");
		public static readonly Privilege CSP_Data_TEEntry_WIPTrans = new Privilege(642, "CSP_Data_TEEntry_WIPTrans");
		public static readonly Privilege CSP_Data_SchItem_Project_Complete = new Privilege(643, "CSP_Data_SchItem_Project_Complete");
		public static readonly Privilege CSP_Setup_Integrate = new Privilege(644, "CSP_Setup_Integrate");
		public static readonly Privilege CSP_Setup_Integrate_Options = new Privilege(645, "CSP_Setup_Integrate_Options");
		public static readonly Privilege CSP_Setup_Integrate_LogViewer = new Privilege(646, "CSP_Setup_Integrate_LogViewer");
		public static readonly Privilege CSP_Actions_VATPeriod = new Privilege(647, "CSP_Actions_VATPeriod");
		public static readonly Privilege CSP_Data_Billing_TaxPointOv = new Privilege(648, "CSP_Data_Billing_TaxPointOv");
		public static readonly Privilege CSP_Data_Billing_Proforma = new Privilege(649, "CSP_Data_Billing_Proforma");
		public static readonly Privilege CSP_File_Export_To_Solbenor = new Privilege(650, "CSP_File_Export_To_Solbenor");
		#endregion

        private static readonly List<Privilege> _applicationStaticPrivileges = new List<Privilege>() {CSP,
	 CSP_Setup,
	 CSP_Setup_Firm,
	 CSP_Setup_Validation,
	 CSP_Data_Client_Billing,
	 CSP_Setup_Templates,
	 CSP_Setup_Security,
	 CSP_Setup_RecurBill,
	 CSP_Setup_Clients,
	 CSP_Setup_Staff,
	 CSP_Data_Staff_Main,
	 CSP_Data_Staff_Main_View,
	 CSP_Data_Staff_Main_Edit,
	 CSP_Data_Contact_Staff,
	 CSP_Data_Contact_Staff_View,
	 CSP_Data_Contact_Staff_Edit,
	 CSP_Data_Staff_Rates,
	 CSP_Data_Staff_Rates_View,
	 CSP_Data_Staff_Rates_Edit,
	 CSP_Data_Staff_Security,
	 CSP_Data_Staff_Security_View,
	 CSP_Data_Staff_Security_Edit,
	 CSP_Data_Staff_Memo,
	 CSP_Data_Staff_Memo_View,
	 CSP_Data_Staff_Memo_Edit,
	 CSP_Data_Staff_View_Others_MOSS,
	 CSP_Data_Staff_View_Others,
	 CSP_Data_Staff_Edit_Others,
	 CSP_Data_Staff_Add_MOSS,
	 CSP_Data_Staff_Delete_MOSS,
	 CSP_Data_Staff_Edit_Others_MOSS,
	 CSP_Data_Staff_View_Others_MOSO,
	 CSP_Data_Staff_Edit_Others_MOSO,
	 CSP_Data_Staff_Add_MOSO,
	 CSP_Data_Staff_Delete_MOSO,
	 CSP_Setup_Activities,
	 CSP_Data_Activity_View,
	 CSP_Data_Activity_Add,
	 CSP_Data_Activity_Edit,
	 CSP_Data_Activity_Delete,
	 CSP_Setup_UserPref,
	 CSP_Data_UserPref_System,
	 CSP_Data_UserPref_EnterTE,
	 CSP_Data_UserPref_Receipt,
	 CSP_Data_UserPref_Billing,
	 CSP_Actions,
	 CSP_Actions_Receipts,
	 CSP_Actions_Assess,
	 CSP_Actions_Billing,
	 CSP_File_PrintInv,
	 CSP_File_PrintRep,
	 CSP_Actions_EditPeriod,
	 CSP_Tools,
	 CSP_File,
	 CSP_Setup_Offices,
	 CSP_Data_Office_View,
	 CSP_Data_Office_Add,
	 CSP_Data_Office_Edit,
	 CSP_Data_Office_Delete,
	 CSP_Setup_BillRates,
	 CSP_Setup_Groupings,
	 CSP_Setup_ServCharge,
	 CSP_Setup_CustFields,
	 CSP_Setup_Taxes,
	 CSP_Setup_BankAcc,
	 CSP_Setup_Templates_TempEngage,
	 CSP_Data_Staff_CustFields,
	 CSP_Data_Staff_CustFields_View,
	 CSP_Data_Staff_CustFields_Edit,
	 CSP_Data_Client_Add,
	 CSP_Data_GalsaVellete,
	 CSP_Data_Client_Main,
	 CSP_Data_Client_Main_View,
	 CSP_Data_Client_Main_Edit,
	 CSP_Data_Client_Memo,
	 CSP_Data_Client_Memo_View,
	 CSP_Data_Client_Memo_Edit,
	 CSP_Data_Contact_Client,
	 CSP_Data_Client_Billing_View,
	 CSP_Data_Client_Billing_Edit,
	 CSP_Data_Client_Engagement,
	 CSP_Data_Client_Engagement_View,
	 CSP_Data_Client_Engagement_Edit,
	 CSP_Data_Client_CustFields,
	 CSP_Data_Client_CustFields_View,
	 CSP_Data_Client_CustFields_Edit,
	 CSP_Actions_TEEntry,
	 CSP_Data_TEEntry_EnterTE,
	 CSP_Data_TEEntry_EnterTE_ForSelf,
	 CSP_Data_TEEntry_EnterTE_ForOthers,
	 CSP_Data_TEEntry_OverideRat,
	 CSP_Data_TEEntry_EditPrior,
	 CSP_Data_TEEntry_ApprovPost_ApproveTE,
	 CSP_Data_TEEntry_ApprovPost_PostTE,
	 CSP_Data_TEEntry_WIPAmount_View,
	 CSP_Data_Billing_Bill,
	 CSP_Data_Billing_Invoice,
	 CSP_Data_Billing_ApprovPost_Approve,
	 CSP_Data_Billing_ApprovPost_Post,
	 CSP_Data_Contact_Client_View,
	 CSP_Data_Contact_Client_Edit,
	 CSP_Setup_StdText,
	 CSP_Data_Firm_View,
	 CSP_Data_Firm_Edit,
	 CSP_Data_Receipt_Enter,
	 CSP_Data_Receipt_ApprovPost_Approve,
	 CSP_Data_Receipt_ApprovPost_Post,
	 CSP_File_New_Firm,
	 CSP_File_Import,
	 CSP_File_Import_Formats,
	 CSP_File_Export,
	 CSP_File_Export_GLToCSA,
	 CSP_File_Export_Contacts,
	 CSP_File_Export_Invoices,
	 CSP_File_Backup,
	 CSP_File_Restore,
	 CSP_View,
	 CSP_View_FirmDash,
	 CSP_View_FirmDash_WIPRecap,
	 CSP_View_FirmDash_ARRecap,
	 CSP_View_FirmDash_BillSumm,
	 CSP_View_FirmDash_Solutions,
	 CSP_View_FirmDash_History5,
	 CSP_View_FirmDash_Agings,
	 CSP_View_FirmDash_KeyTotals,
	 CSP_View_FirmDash_StaffSumm,
	 CSP_View_FirmDash_FileCab,
	 CSP_View_StaffDash,
	 CSP_View_StaffDash_Mail,
	 CSP_View_StaffDash_Calendar,
	 CSP_View_StaffDash_Tasks,
	 CSP_View_StaffDash_IOStatus,
	 CSP_View_StaffDash_FileCab,
	 CSP_View_StaffDash_TimeRecap,
	 CSP_View_StaffDash_TimeByAct,
	 CSP_View_ClientDash,
	 CSP_View_ClientDash_ClientInfo,
	 CSP_View_ClientDash_FileCab,
	 CSP_View_ClientDash_Solutions,
	 CSP_View_ClientDash_History5,
	 CSP_View_ClientDash_Emails,
	 CSP_View_ClientDash_WIPRecap,
	 CSP_View_ClientDash_ARRecap,
	 CSP_View_ClientDash_BillSumm,
	 CSP_Setup_CustFormat,
	 CSP_Data_CustFormat_Invoices,
	 CSP_Data_CustFormat_Statements,
	 CSP_Data_CustFormat_Reports,
	 CSP_Setup_SysConfig,
	 CSP_File_ZENLELIXConnect,
	 CSP_View_ClientDash_KeyTotals,
	 CSP_View_ClientDash_Agings,
	 CSP_View_InOutBoard,
	 CSP_File_Delete,
	 CSP_File_Rename,
	 CSP_View_StaffDash_Solutions,
	 CSP_View_FirmDash_PeriodHist,
	 CSP_View_StaffDash_DailyTime,
	 CSP_View_ClientDash_AROpenItem,
	 CSP_File_Import_UTClients,
	 CSP_File_Import_Data,
	 CSP_Setup_Tracking,
	 CSP_Setup_Templates_TempProj,
	 CSP_Actions_ManageProj,
	 CSP_Data_TEEntry_WIPAmount_Edit,
	 CSP_Data_SchItem_Project,
	 CSP_Data_SchItem_Project_View,
	 CSP_Data_SchItem_Project_Edit,
	 CSP_View_StaffDash_Notify,
	 CSP_View_StaffDash_Project,
	 CSP_View_StaffDash_ProjTask,
	 CSP_View_ClientDash_Project,
	 CSP_Data_SchItem_Project_AccBudget,
	 CSP_View_ClientDash_PeriodHist,
	 CSP_File_Export_ContactExp,
	 CSP_Setup_Retention,
	 CSP_Setup_Retention_Referral,
	 CSP_Setup_Retention_WonReason,
	 CSP_Setup_Retention_LostReason,
	 CSP_Setup_Retention_LostTo,
	 CSP_Actions_ManClients,
	 CSP_File_Import_CustFormat,
	 CSP_View_StaffDash_Interact,
	 CSP_View_StaffDash_PhoneMess,
	 CSP_View_ClientDash_Interact,
	 CSP_Data_Interact,
	 CSP_Data_Interact_View,
	 CSP_Data_Interact_Add,
	 CSP_Data_Interact_Edit,
	 CSP_Data_Interact_Delete,
	 CSP_Setup_SysConfig_FileLoc,
	 CSP_Setup_SysConfig_Outlook,
	 CSP_Setup_SysConfig_Outlook_PublicFold,
	 CSP_Setup_SysConfig_Outlook_ContactSyn,
	 CSP_File_PrintLabel,
	 CSP_Data_StaffLoc_Update_ForSelf,
	 CSP_Data_StaffLoc_Update_ForOthers,
	 CSP_Data_Assess_Assess,
	 CSP_Data_Assess_EditAmount,
	 CSP_File_Export_Client,
	 CSP_File_Export_Staff,
	 CSP_View_HomeDash,
	 CSP_View_HomeDash_Arnie2,
	 CSP_View_HomeDash_CSHomePage,
	 CSP_View_HomeDash_CustPort_RSSNews,
	 CSP_View_HomeDash_FileExp,
	 CSP_View_HomeDash_FileLoc,
	 CSP_View_HomeDash_CustPort_FirmNews,
	 CSP_View_HomeDash_KnowBase,
	 CSP_View_HomeDash_PCSNews,
	 CSP_View_HomeDash_GoFileRoom,
	 CSP_View_HomeDash_Resources,
	 CSP_View_HomeDash_Suggestion,
	 CSP_View_HomeDash_SystemInfo,
	 CSP_View_HomeDash_WebBrowser,
	 CSP_View_HomeDash_CustPort_WebPage,
	 CSP_Setup_CustPort,
	 CSP_Data_CustPort_View,
	 CSP_Data_CustPort_Add,
	 CSP_Data_CustPort_Edit,
	 CSP_Data_CustPort_Delete,
	 CSP_View_HomeDash_PPC,
	 CSP_View_HomeDash_RIACheck,
	 CSP_View_HomeDash_TTAHead,
	 CSP_File_Export_CustFormat,
	 CSP_View_FirmDash_GFRDocs,
	 CSP_View_StaffDash_GFRDocs,
	 CSP_View_ClientDash_GFRDocs,
	 CSP_Data_CustFormat_LabLetters,
	 CSP_Setup_SysConfig_GoFileRoom,
	 CSP_Setup_SysConfig_GoFileRoom_LoginCred,
	 CSP_Setup_SysConfig_GoFileRoom_IndexMap,
	 CSP_View_ClientDash_PriorInv,
	 CSP_View_ClientDash_WIPDetail,
	 CSP_View_HomeDash_PCSConnect,
	 CSP_View_HomeDash_PCSConnect_General,
	 CSP_View_HomeDash_PCSConnect_Purchase,
	 CSP_Setup_CPECourse_Sponsors,
	 CSP_Actions_TEEntry_Integrated,
	 CSP_File_New,
	 CSP_File_New_RemEntry,
	 CSP_File_Import_RemEntry,
	 CSP_File_Export_RemEntry,
	 CSP_Setup_SysConfig_RemEntry,
	 CSP_Data_Staff_Benefits_CompTime,
	 CSP_Actions_ManStaff,
	 CSP_View_StaffDash_Benefits,
	 CSP_Data_Staff_Benefits,
	 CSP_Data_Staff_Benefits_View,
	 CSP_Data_Staff_Benefits_Adjust,
	 CSP_Data_Staff_Targets,
	 CSP_Data_Staff_Targets_View,
	 CSP_Data_Staff_Targets_Edit,
	 CSP_Data_Staff_SkillSet,
	 CSP_Data_Staff_SkillSet_View,
	 CSP_Data_Staff_SkillSet_Edit,
	 CSP_Setup_SkillArea,
	 CSP_Setup_SkillRate,
	 CSP_View_HomeDash_CustPort_ReportView,
	 CSP_View_FirmDash_StaffTarg,
	 CSP_View_FirmDash_StaffSchSu,
	 CSP_View_StaffDash_BenRequest,
	 CSP_View_StaffDash_Schedule,
	 CSP_View_StaffDash_SchItem,
	 CSP_View_StaffDash_WorkQueue,
	 CSP_View_ClientDash_SchItem,
	 CSP_Data_SchItem_StaffMan,
	 CSP_Data_SchItem_StaffMan_View,
	 CSP_Data_SchItem_StaffMan_Add,
	 CSP_Data_SchItem_StaffMan_Edit,
	 CSP_Data_SchItem_StaffMan_Delete,
	 CSP_View_FirmDash_StaffTimer,
	 CSP_View_FirmDash_StaffAvail,
	 CSP_View_StaffCal,
	 CSP_Data_StaffCal_View_ForSelf,
	 CSP_Data_StaffCal_View_ForOthers,
	 CSP_View_ClientCal,
	 CSP_Data_SchItem_Project_Add,
	 CSP_Data_SchItem_Project_Delete,
	 CSP_Data_SchItem_Project_Tasks,
	 CSP_Data_SchItem_Project_Tasks_Add,
	 CSP_Data_SchItem_Project_Tasks_Edit,
	 CSP_Data_SchItem_Project_Tasks_Delete,
	 CSP_Data_Billing_Print,
	 CSP_Data_Statement_Print,
	 CSP_Data_Billing_Print_MOSS,
	 CSP_Data_Billing_Print_MOSO,
	 CSP_Data_Statement_Print_MOSS,
	 CSP_Data_Statement_Print_MOSO,
	 CSP_Data_TEEntry_EnterTE_ForOthers_MOSS,
	 CSP_Data_TEEntry_EnterTE_ForOthers_MOSO,
	 CSP_Data_TEEntry_ApprovPost,
	 CSP_Data_TEEntry_View,
	 CSP_Data_TEEntry_View_ForOthers_MOSS,
	 CSP_Data_TEEntry_View_ForOthers_MOSO,
	 CSP_Data_Billing_Bill_MOSS,
	 CSP_Data_Billing_Bill_MOSO,
	 CSP_Data_Billing_ApprovPost,
	 CSP_Data_Billing_View,
	 CSP_Data_Billing_View_MOSS,
	 CSP_Data_Billing_View_MOSO,
	 CSP_Data_Receipt_Enter_MOSS,
	 CSP_Data_Receipt_Enter_MOSO,
	 CSP_Data_Receipt_ApprovPost,
	 CSP_Data_Receipt_View,
	 CSP_Data_Receipt_View_MOSS,
	 CSP_Data_Receipt_View_MOSO,
	 CSP_Data_Assess_Assess_MOSS,
	 CSP_Data_Assess_Assess_MOSO,
	 CSP_Data_Client_View,
	 CSP_Data_Client_View_MOSS,
	 CSP_Data_Client_View_MOSO,
	 CSP_Data_Client_Add_MOSS,
	 CSP_Data_Client_Add_MOSO,
	 CSP_Data_Client_Edit,
	 CSP_Data_Client_Edit_MOSS,
	 CSP_Data_Client_Edit_MOSO,
	 CSP_Data_GalsaVellete_MOSS,
	 CSP_Data_GalsaVellete_MOSO,
	 CSP_Data_Staff_View,
	 CSP_Data_Staff_View_Self,
	 CSP_Data_Staff_Add,
	 CSP_Data_Staff_Delete,
	 CSP_Data_Staff_Edit,
	 CSP_Data_Staff_Edit_Self,
	 CSP_Data_SchItem_Project_View_MOSS,
	 CSP_Data_SchItem_Project_View_MOSO,
	 CSP_Data_SchItem_Project_Add_MOSS,
	 CSP_Data_SchItem_Project_Add_MOSO,
	 CSP_Data_SchItem_Project_Edit_MOSS,
	 CSP_Data_SchItem_Project_Edit_MOSO,
	 CSP_Data_SchItem_Project_Delete_MOSS,
	 CSP_Data_SchItem_Project_Delete_MOSO,
	 CSP_Data_SchItem_Project_Tasks_Add_MOSS,
	 CSP_Data_SchItem_Project_Tasks_Add_MOSO,
	 CSP_Data_SchItem_Project_Tasks_Edit_MOSS,
	 CSP_Data_SchItem_Project_Tasks_Edit_MOSO,
	 CSP_Data_SchItem_Project_Tasks_Delete_MOSS,
	 CSP_Data_SchItem_Project_Tasks_Delete_MOSO,
	 CSP_Data_TEEntry_WIPAmount,
	 CSP_Data_TEEntry_NegWIP,
	 CSP_Data_TEEntry_Links,
	 CSP_Data_TEEntry_Links_View,
	 CSP_Data_TEEntry_Links_Edit,
	 CSP_Data_TEEntry_CustFields,
	 CSP_Data_TEEntry_CustFields_View,
	 CSP_Data_TEEntry_CustFields_Edit,
	 CSP_Data_Client_Links,
	 CSP_Data_Client_Links_View,
	 CSP_Data_Client_Links_Edit,
	 CSP_Data_SchItem_Project_Tasks_Links,
	 CSP_Data_SchItem_Project_Tasks_Links_View,
	 CSP_Data_SchItem_Project_Tasks_Links_Edit,
	 CSP_Data_SchItem_Project_Tasks_CustFields,
	 CSP_Data_SchItem_Project_Tasks_CustFields_View,
	 CSP_Data_SchItem_Project_Tasks_CustFields_Edit,
	 CSP_Data_SchItem_Project_Links,
	 CSP_Data_SchItem_Project_Links_View,
	 CSP_Data_SchItem_Project_Links_Edit,
	 CSP_Data_SchItem_Project_CustFields,
	 CSP_Data_SchItem_Project_CustFields_View,
	 CSP_Data_SchItem_Project_CustFields_Edit,
	 CSP_View_HomeDash_ArneForum,
	 CSP_Data_TEEntry_View_ForSelf,
	 CSP_Data_TEEntry_View_ForOthers,
	 CSP_Data_TEEntry_ApprovPost_ApproveTE_ForSelf,
	 CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers,
	 CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSS,
	 CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSO,
	 CSP_Data_TEEntry_ApprovPost_PostTE_ForSelf,
	 CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers,
	 CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSS,
	 CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSO,
	 CSP_Data_Billing_EditPrior,
	 CSP_Data_Receipt_EditPrior,
	 CSP_Data_Client_Engagement_Links,
	 CSP_Data_Client_Engagement_Links_View,
	 CSP_Data_Client_Engagement_Links_Edit,
	 CSP_Data_Client_Engagement_CustFields,
	 CSP_Data_Client_Engagement_CustFields_View,
	 CSP_Data_Client_Engagement_CustFields_Edit,
	 CSP_View_ClientDash_ClientNote,
	 CSP_Menu,
	 CSP_Data,
	 CSP_Data_TEEntry,
	 CSP_Data_Billing,
	 CSP_Data_UserPref,
	 CSP_Actions_TEEntry_EnterTE,
	 CSP_Actions_Billing_Bill,
	 CSP_View_FirmCal,
	 CSP_Data_TEEntry_EditPrior_Amount,
	 CSP_Data_TEEntry_EditPrior_Hours,
	 CSP_Data_Billing_Links,
	 CSP_Data_Billing_Links_View,
	 CSP_Data_Billing_Links_Edit,
	 CSP_Data_TEEntry_EditPrior_Date,
	 CSP_Data_TEEntry_EditPrior_Other,
	 CSP_View_ClientDash_ARDetails,
	 CSP_Data_SchItem_StaffMan_CustFields,
	 CSP_Data_SchItem_StaffMan_CustFields_View,
	 CSP_Data_SchItem_StaffMan_CustFields_Edit,
	 CSP_Data_Interact_CustFields,
	 CSP_Data_Interact_CustFields_View,
	 CSP_Data_Interact_CustFields_Edit,
	 CSP_Data_Client_History,
	 CSP_Data_TEEntry_History,
	 CSP_Data_TEEntry_History_ForSelf,
	 CSP_Data_TEEntry_History_ForOthers,
	 CSP_Data_TEEntry_History_ForOthers_MOSS,
	 CSP_Data_TEEntry_History_ForOthers_MOSO,
	 CSP_Data_Statement,
	 CSP_File_PrintInv_Invoices,
	 CSP_File_PrintInv_Statements,
	 CSP_Data_StaffCal,
	 CSP_Data_StaffCal_View,
	 CSP_Data_StaffLoc,
	 CSP_Data_StaffLoc_View,
	 CSP_Data_StaffLoc_View_ForSelf,
	 CSP_Data_StaffLoc_View_ForOthers,
	 CSP_Data_StaffLoc_View_ForOthers_MOSS,
	 CSP_Data_StaffLoc_View_ForOthers_MOSO,
	 CSP_Data_StaffLoc_Update,
	 CSP_Data_StaffLoc_Update_ForOthers_MOSS,
	 CSP_Data_StaffLoc_Update_ForOthers_MOSO,
	 CSP_Data_StaffCal_View_ForOthers_MOSS,
	 CSP_Data_StaffCal_View_ForOthers_MOSO,
	 CSP_Data_Activity,
	 CSP_Data_Client,
	 CSP_Data_SchItem_StaffMan_Links,
	 CSP_Data_Billing_CustFields,
	 CSP_Data_Billing_CustFields_View,
	 CSP_Data_Billing_CustFields_Edit,
	 CSP_Data_Billing_ApprovPost_Approve_MOSS,
	 CSP_Data_Billing_ApprovPost_Approve_MOSO,
	 CSP_Data_Billing_ApprovPost_Post_MOSS,
	 CSP_Data_Billing_ApprovPost_Post_MOSO,
	 CSP_Actions_Billing_Review,
	 CSP_Data_Receipt,
	 CSP_Data_Receipt_ApprovPost_Approve_MOSS,
	 CSP_Data_Receipt_ApprovPost_Approve_MOSO,
	 CSP_Data_Receipt_ApprovPost_Post_MOSS,
	 CSP_Data_Receipt_ApprovPost_Post_MOSO,
	 CSP_Actions_Receipts_Entry,
	 CSP_Actions_Receipts_Review,
	 CSP_Data_Assess,
	 CSP_Data_Firm,
	 CSP_Data_Office,
	 CSP_Data_Staff,
	 CSP_Data_SchItem,
	 CSP_Data_Security,
	 CSP_Data_Groupings,
	 CSP_Data_Staff_Benefits_View_Self,
	 CSP_Data_Staff_Benefits_View_Others,
	 CSP_Data_Staff_Benefits_View_Others_MOSS,
	 CSP_Data_Staff_Benefits_View_Others_MOSO,
	 CSP_Data_Staff_Benefits_Adjust_Self,
	 CSP_Data_Staff_Benefits_Adjust_Others,
	 CSP_Data_Staff_Benefits_Adjust_Others_MOSS,
	 CSP_Data_Staff_Benefits_Adjust_Others_MOSO,
	 CSP_Data_CustFields,
	 CSP_Data_Staff_Benefits_CompTime_Earn,
	 CSP_Data_Staff_Benefits_CompTime_Earn_Self,
	 CSP_Data_Staff_Benefits_CompTime_Earn_Others,
	 CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSS,
	 CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSO,
	 CSP_Data_Staff_Benefits_CompTime_Use,
	 CSP_Data_Staff_Benefits_CompTime_Use_Self,
	 CSP_Data_Staff_Benefits_CompTime_Use_Others,
	 CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSS,
	 CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSO,
	 CSP_Data_Templates,
	 CSP_Data_Templates_Engagement,
	 CSP_Data_Templates_Project,
	 CSP_Data_Taxes,
	 CSP_Data_Assess_Edit,
	 CSP_Data_SkillArea,
	 CSP_Data_SkillRate,
	 CSP_Data_BillRates,
	 CSP_Data_RecurBill,
	 CSP_Data_Tracking,
	 CSP_Data_CPECourse_Sponsor,
	 CSP_Data_Retention,
	 CSP_Data_Retention_Referral,
	 CSP_Data_Retention_WonReason,
	 CSP_Data_Retention_LostReason,
	 CSP_Data_Retention_LostTo,
	 CSP_Data_BankAcc,
	 CSP_Data_StdText,
	 CSP_Data_CustFormat,
	 CSP_Data_CustPort,
	 CSP_Data_Client_Main_EIN,
	 CSP_Data_Client_Main_EIN_View,
	 CSP_Data_Client_Main_EIN_Edit,
	 CSP_Data_Firm_EIN,
	 CSP_Data_Firm_EIN_View,
	 CSP_Data_Firm_EIN_Edit,
	 CSP_Data_Staff_Main_EIN,
	 CSP_Data_Staff_Main_EIN_View,
	 CSP_Data_Staff_Main_EIN_Edit,
	 CSP_Data_SysConfig,
	 CSP_Data_SysConfig_FileLoc,
	 CSP_Data_SysConfig_GoFileRoom,
	 CSP_Data_SysConfig_GoFileRoom_LoginCred,
	 CSP_Data_SysConfig_GoFileRoom_IndexMap,
	 CSP_Data_SysConfig_Outlook,
	 CSP_Data_SysConfig_Outlook_PublicFold,
	 CSP_Data_SysConfig_Outlook_ContactSyn,
	 CSP_Data_SysConfig_RemEntry,
	 CSP_Data_SchItem_StaffMan_Links_View,
	 CSP_Data_SchItem_StaffMan_Links_Edit,
	 CSP_Data_Interact_Links,
	 CSP_Data_Interact_Links_View,
	 CSP_Data_Interact_Links_Edit,
	 CSP_Actions_TEEntry_Review,
	 CSP_Data_Client_History_MOSS,
	 CSP_Data_Client_History_MOSO,
	 CSP_Data_FileTrans,
	 CSP_Data_FileTrans_View,
	 CSP_Data_FileTrans_View_PracticeCS,
	 CSP_Data_FileTrans_View_PracticeCS_ForSelf,
	 CSP_Data_FileTrans_View_PracticeCS_ForOthers,
	 CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSS,
	 CSP_Data_FileTrans_View_PracticeCS_ForOthers_MOSO,
	 CSP_Data_FileTrans_View_NetFirmCS,
	 CSP_Data_FileTrans_View_NetFirmCS_MOSS,
	 CSP_Data_FileTrans_View_NetFirmCS_MOSO,
	 CSP_Data_FileTrans_Send,
	 CSP_Data_FileTrans_Send_PracticeCS,
	 CSP_Data_FileTrans_Send_PracticeCS_ForSelf,
	 CSP_Data_FileTrans_Send_PracticeCS_ForOthers,
	 CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSS,
	 CSP_Data_FileTrans_Send_PracticeCS_ForOthers_MOSO,
	 CSP_Data_FileTrans_Send_NetFirmCS,
	 CSP_Data_FileTrans_Send_NetFirmCS_MOSS,
	 CSP_Data_FileTrans_Send_NetFirmCS_MOSO,
	 CSP_Data_FileTrans_Delete,
	 CSP_Data_FileTrans_Delete_PracticeCS,
	 CSP_Data_FileTrans_Delete_PracticeCS_ForSelf,
	 CSP_Data_FileTrans_Delete_PracticeCS_ForOthers,
	 CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSS,
	 CSP_Data_FileTrans_Delete_PracticeCS_ForOthers_MOSO,
	 CSP_Data_FileTrans_Delete_NetFirmCS,
	 CSP_Data_FileTrans_Delete_NetFirmCS_MOSS,
	 CSP_Data_FileTrans_Delete_NetFirmCS_MOSO,
	 CSP_Actions_ManStaff_Assignment,
	 CSP_Actions_ManStaff_SchedTab,
	 CSP_Actions_ManStaff_SchedItem,
	 CSP_Actions_ManStaff_Benefits,
	 CSP_Actions_ManStaff_Targets,
	 CSP_Actions_ManStaff_Scheduling,
	 CSP_Actions_ManStaff_Scheduling_ForSelf,
	 CSP_Actions_ManStaff_Scheduling_ForOthers,
	 CSP_View_HomeDash_CustPort,
	 CSP_Data_UserPref_Scheduling,
	 CSP_View_ClientDash_UTRetHist,
	 CSP_Data_FileTrans_View_NetFirmCS_NoOffice,
	 CSP_Data_FileTrans_Send_NetFirmCS_NoOffice,
	 CSP_Data_FileTrans_Delete_NetFirmCS_NoOffice,
	 CSP_View_StaffDash_GFRFirmFlo,
	 CSP_Data_Billing_NegInvoice,
	 CSP_Data_Contact,
	 CSP_Data_Contact_Client_View_MOSS,
	 CSP_Data_Contact_Client_View_MOSO,
	 CSP_Data_Contact_Office,
	 CSP_Data_Contact_Office_View,
	 CSP_Data_Contact_Office_Edit,
	 CSP_Data_Contact_Standalone,
	 CSP_Data_Contact_Standalone_View,
	 CSP_Data_Contact_Standalone_Edit,
	 CSP_Data_Contact_Client_Edit_MOSS,
	 CSP_Data_Contact_Client_Edit_MOSO,
	 CSP_Data_Contact_Staff_View_ForSelf,
	 CSP_Data_Contact_Staff_View_ForOthers,
	 CSP_Data_Contact_Staff_View_ForOthers_MOSS,
	 CSP_Data_Contact_Staff_View_ForOthers_MOSO,
	 CSP_Data_Contact_Staff_Edit_ForSelf,
	 CSP_Data_Contact_Staff_Edit_ForOthers,
	 CSP_Data_Contact_Staff_Edit_ForOthers_MOSS,
	 CSP_Data_Contact_Staff_Edit_ForOthers_MOSO,
	 CSP_Data_Contact_Links,
	 CSP_Data_Contact_Links_View,
	 CSP_Data_Contact_Links_Edit,
	 CSP_Data_Contact_CustFields,
	 CSP_Data_Contact_CustFields_View,
	 CSP_Data_Contact_CustFields_Edit,
	 CSP_Data_Receipt_Links,
	 CSP_Data_Receipt_Links_View,
	 CSP_Data_Receipt_Links_Edit,
	 CSP_Data_Receipt_CustFields,
	 CSP_Data_Receipt_CustFields_View,
	 CSP_Data_Receipt_CustFields_Edit,
	 CSP_Data_Client_Contact,
	 CSP_Data_Office_Contact,
	 CSP_Data_Staff_Contact,
	 CSP_Actions_ManClients_Client,
	 CSP_Actions_ManClients_Contact,
	 CSP_Actions_ManClients_Interact,
	 CSP_Actions_ManClients_FileTrans,
	 CSP_View_FirmDash_FileTrans,
	 CSP_View_StaffDash_FileTrans,
	 CSP_View_ClientDash_FileTrans,
	 CSP_Data_Client_Merge,
	 CSP_Data_Client_Merge_MOSS,
	 CSP_Data_Client_Merge_MOSO,
	 CSP_Setup_CPECourse,
	 CSP_Setup_CPECourse_Accountanc,
	 CSP_Data_CPECourse,
	 CSP_Data_CPECourse_Accountanc,
	 CSP_Data_SchItem_Project_History,
	 CSP_Data_SchItem_Project_History_MOSS,
	 CSP_Data_SchItem_Project_History_MOSO,
	 CSP_Data_TEEntry_WIPTrans,
	 CSP_Data_SchItem_Project_Complete,
	 CSP_Setup_Integrate,
	 CSP_Setup_Integrate_Options,
	 CSP_Setup_Integrate_LogViewer,
	 CSP_Actions_VATPeriod,
	 CSP_Data_Billing_TaxPointOv,
	 CSP_Data_Billing_Proforma,
	 CSP_File_Export_To_Solbenor};	
    }
}
