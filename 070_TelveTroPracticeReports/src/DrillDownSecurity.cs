namespace TelveTro.Practice.Reports
{
	using TelveTro.PracticeSchema;

	/// <summary>
	/// Holds a set of permission flags taken once from the current authorization when the object is
	/// built. The setters are private and only the constructor assigns them, so the values never
	/// change afterwards. Code that needs privileges changed since then must create a new instance.
	/// </summary>
	public class DrillDownSecurity
	{
		/// <summary>
		/// Internal, so only code in this assembly can create it. It reads
		/// ServiceManager.CurrentAuthorization at the moment of construction.
		/// </summary>
		internal DrillDownSecurity()
		{
			var p = ServiceManager.CurrentAuthorization.Privileges;

			// Each action flag checks a single privilege with HasRole.
			this.ActionsTimeEntry = p.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE);
			this.ActionsInvoiceBilling = p.HasRole(Privileges.CSP_Actions_Billing_Bill);
			this.ActionsReceiptEntry = p.HasRole(Privileges.CSP_Actions_Receipts_Entry);
			this.ActionsServiceCharge = p.HasRole(Privileges.CSP_Actions_Assess);
			// Each of these data flags passes both its edit and view privileges to one HasAnyRoles
			// call.
			this.DataClient = p.HasAnyRoles(new[] { Privileges.CSP_Data_Contact_Client_Edit, Privileges.CSP_Data_Contact_Client_View });
			this.DataOffice = p.HasAnyRoles(new[] { Privileges.CSP_Data_Contact_Office_Edit, Privileges.CSP_Data_Contact_Office_View });
			this.DataStaff = p.HasAnyRoles(new[] { Privileges.CSP_Data_Contact_Staff_Edit, Privileges.CSP_Data_Contact_Staff_View });
			this.DataInteraction = p.HasAnyRoles(new[] { Privileges.CSP_Data_Interact_Edit, Privileges.CSP_Data_Interact_View });
			// Unlike the neighbouring data flags, this one checks only the view privilege, with
			// HasRole.
			this.DataProjectOrTask = p.HasRole(Privileges.CSP_Data_SchItem_Project_View);
			this.DataScheduleItem = p.HasAnyRoles(new[] { Privileges.CSP_Data_SchItem_StaffMan_Edit, Privileges.CSP_Data_SchItem_StaffMan_View });
			// Each setup flag maps to exactly one setup privilege.
			this.SetupActivities = p.HasRole(Privileges.CSP_Setup_Activities);
			this.SetupClients = p.HasRole(Privileges.CSP_Setup_Clients);
			this.SetupStaff = p.HasRole(Privileges.CSP_Setup_Staff);
			this.SetupGroupings = p.HasRole(Privileges.CSP_Setup_Groupings);
			this.SetupTemplatesEngagement = p.HasRole(Privileges.CSP_Setup_Templates_TempEngage);
			this.SetupTemplatesProject = p.HasRole(Privileges.CSP_Setup_Templates_TempProj);
			this.SetupFirm = p.HasRole(Privileges.CSP_Setup_Firm);
		}

		/// <summary>
		/// Like every flag below, this is assigned only in the constructor.
		/// </summary>
		public bool ActionsTimeEntry { get; private set; }

		public bool ActionsInvoiceBilling { get; private set; }

		public bool ActionsReceiptEntry { get; private set; }

		public bool ActionsServiceCharge { get; private set; }

		public bool DataClient { get; private set; }

		public bool DataOffice { get; private set; }

		public bool DataStaff { get; private set; }

		public bool DataInteraction { get; private set; }

		public bool DataProjectOrTask { get; private set; }

		public bool DataScheduleItem { get; private set; }

		public bool SetupActivities { get; private set; }

		public bool SetupClients { get; private set; }

		public bool SetupStaff { get; private set; }

		public bool SetupGroupings { get; private set; }

		public bool SetupTemplatesEngagement { get; private set; }

		public bool SetupTemplatesProject { get; private set; }

		public bool SetupFirm { get; private set; }
	}
}
