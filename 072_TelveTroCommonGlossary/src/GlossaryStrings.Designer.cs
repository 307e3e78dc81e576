namespace TelveTro.Common.Glossary {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class GlossaryStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager _temp = new global::System.Resources.ResourceManager("TelveTro.Common.Glossary.GlossaryStrings", typeof(GlossaryStrings).Assembly);
                    resourceMan = _temp;
                }
                return resourceMan;
            }
        }
        
        public static string Firm__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm__ONE", currentCulture);
        }

        public static string Firm__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm__OTHER", currentCulture);
        }

        public static string ServiceTax__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ServiceTax__ONE", currentCulture);
        }

        public static string ServiceTax__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ServiceTax__OTHER", currentCulture);
        }

        public static string SalesTax__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SalesTax__ONE", currentCulture);
        }

        public static string SalesTax__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SalesTax__OTHER", currentCulture);
        }

        public static string ServiceCharge__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ServiceCharge__ONE", currentCulture);
        }

        public static string ServiceCharge__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ServiceCharge__OTHER", currentCulture);
        }

        public static string Benefit__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Benefit__ONE", currentCulture);
        }

        public static string Benefit__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Benefit__OTHER", currentCulture);
        }

        public static string Office__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Office__ONE", currentCulture);
        }

        public static string Office__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Office__OTHER", currentCulture);
        }

        public static string Staff__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Staff__ONE", currentCulture);
        }

        public static string Staff__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Staff__OTHER", currentCulture);
        }

        public static string StaffType__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffType__ONE", currentCulture);
        }

        public static string StaffType__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffType__OTHER", currentCulture);
        }

        public static string Department__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Department__ONE", currentCulture);
        }

        public static string Department__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Department__OTHER", currentCulture);
        }

        public static string Supervisor__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Supervisor__ONE", currentCulture);
        }

        public static string Supervisor__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Supervisor__OTHER", currentCulture);
        }

        public static string Client__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client__ONE", currentCulture);
        }

        public static string Client__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client__OTHER", currentCulture);
        }

        public static string Principal__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Principal__ONE", currentCulture);
        }

        public static string Principal__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Principal__OTHER", currentCulture);
        }

        public static string Partner__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Partner__ONE", currentCulture);
        }

        public static string Partner__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Partner__OTHER", currentCulture);
        }

        public static string Manager__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Manager__ONE", currentCulture);
        }

        public static string Manager__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Manager__OTHER", currentCulture);
        }

        public static string Associate__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Associate__ONE", currentCulture);
        }

        public static string Associate__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Associate__OTHER", currentCulture);
        }

        public static string Entity__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Entity__ONE", currentCulture);
        }

        public static string Entity__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Entity__OTHER", currentCulture);
        }

        public static string IndustryCode__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("IndustryCode__ONE", currentCulture);
        }

        public static string IndustryCode__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("IndustryCode__OTHER", currentCulture);
        }

        public static string Engagement__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Engagement__ONE", currentCulture);
        }

        public static string Engagement__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Engagement__OTHER", currentCulture);
        }

        public static string EngagementType__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementType__ONE", currentCulture);
        }

        public static string EngagementType__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementType__OTHER", currentCulture);
        }

        public static string Activity__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Activity__ONE", currentCulture);
        }

        public static string Activity__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Activity__OTHER", currentCulture);
        }

        public static string ActivityCategory__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityCategory__ONE", currentCulture);
        }

        public static string ActivityCategory__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityCategory__OTHER", currentCulture);
        }

        public static string Expense__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Expense__ONE", currentCulture);
        }

        public static string Expense__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Expense__OTHER", currentCulture);
        }

        public static string ExpenseType__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ExpenseType__ONE", currentCulture);
        }

        public static string ExpenseType__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ExpenseType__OTHER", currentCulture);
        }

        public static string BankAccount__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BankAccount__ONE", currentCulture);
        }

        public static string BankAccount__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BankAccount__OTHER", currentCulture);
        }

        public static string Contact__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Contact__ONE", currentCulture);
        }

        public static string Contact__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Contact__OTHER", currentCulture);
        }

        public static string ContactCategory__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactCategory__ONE", currentCulture);
        }

        public static string ContactCategory__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactCategory__OTHER", currentCulture);
        }

        public static string Interaction__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Interaction__ONE", currentCulture);
        }

        public static string Interaction__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Interaction__OTHER", currentCulture);
        }

        public static string InteractionNote__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionNote__ONE", currentCulture);
        }

        public static string InteractionNote__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionNote__OTHER", currentCulture);
        }

        public static string InteractionPhoneCall__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionPhoneCall__ONE", currentCulture);
        }

        public static string InteractionPhoneCall__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionPhoneCall__OTHER", currentCulture);
        }

        public static string InteractionPhoneMessage__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionPhoneMessage__ONE", currentCulture);
        }

        public static string InteractionPhoneMessage__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionPhoneMessage__OTHER", currentCulture);
        }

        public static string ScheduleItem__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem__ONE", currentCulture);
        }

        public static string ScheduleItem__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem__OTHER", currentCulture);
        }

        public static string ScheduledPhoneCall__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduledPhoneCall__ONE", currentCulture);
        }

        public static string ScheduledPhoneCall__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduledPhoneCall__OTHER", currentCulture);
        }

        public static string ScheduledBenefit__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduledBenefit__ONE", currentCulture);
        }

        public static string ScheduledBenefit__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduledBenefit__OTHER", currentCulture);
        }

        public static string Meeting__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Meeting__ONE", currentCulture);
        }

        public static string Meeting__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Meeting__OTHER", currentCulture);
        }

        public static string ToDo__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ToDo__ONE", currentCulture);
        }

        public static string ToDo__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ToDo__OTHER", currentCulture);
        }

        public static string Project__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project__ONE", currentCulture);
        }

        public static string Project__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project__OTHER", currentCulture);
        }

        public static string ProjectTask__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTask__ONE", currentCulture);

        }

        public static string ProjectResponsible__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectResponsible__ONE", currentCulture);
        }

        public static string ProjectResponsible__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectResponsible__OTHER", currentCulture);
        }

        public static string ProjectAssigned__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectAssigned__ONE", currentCulture);
        }

        public static string ProjectAssigned__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectAssigned__OTHER", currentCulture);
        }

        public static string Employee__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Employee__ONE", currentCulture);
        }

        public static string Employee__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Employee__OTHER", currentCulture);
        }

        public static string CPECourse__ONE(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CPECourse__ONE", currentCulture);
        }

        public static string CPECourse__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CPECourse__OTHER", currentCulture);
        }
        public static string ProjectTask__OTHER(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTask__OTHER", currentCulture);
        }
    }
}
