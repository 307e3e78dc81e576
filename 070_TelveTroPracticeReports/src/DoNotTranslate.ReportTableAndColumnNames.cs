namespace TelveTro.Practice.Reports
{
    // The rest of DoNotTranslate: the table and column names of the report tables that the code reads.
    public partial class DoNotTranslate
    {
        /// <summary>Looks up the database name custom_report_layout.</summary>
        public static string DB_ReportDefinitionCustomReportLayoutColumn => ResourceManager.GetString("DB_ReportDefinitionCustomReportLayoutColumn", Culture);

        /// <summary>Looks up the database name default_report_layout.</summary>
        public static string DB_ReportDefinitionDefaultReportLayoutColumn => ResourceManager.GetString("DB_ReportDefinitionDefaultReportLayoutColumn", Culture);

        /// <summary>Looks up the database name description.</summary>
        public static string DB_ReportDefinitionDescriptionColumn => ResourceManager.GetString("DB_ReportDefinitionDescriptionColumn", Culture);

        /// <summary>Looks up the database name report_definition_guid.</summary>
        public static string DB_ReportDefinitionGuidColumn => ResourceManager.GetString("DB_ReportDefinitionGuidColumn", Culture);

        /// <summary>Looks up the database name license__report_definition_guid.</summary>
        public static string DB_ReportDefinitionLicenseReportDefinitionGuidColumn => ResourceManager.GetString("DB_ReportDefinitionLicenseReportDefinitionGuidColumn", Culture);

        /// <summary>Looks up the database name long_description.</summary>
        public static string DB_ReportDefinitionLongDescriptionColumn => ResourceManager.GetString("DB_ReportDefinitionLongDescriptionColumn", Culture);

        /// <summary>Looks up the database name parent__report_definition_KEY.</summary>
        public static string DB_ReportDefinitionParentReportDefinitionKeyColumn => ResourceManager.GetString("DB_ReportDefinitionParentReportDefinitionKeyColumn", Culture);

        /// <summary>Looks up the database name report_category_KEY.</summary>
        public static string DB_ReportDefinitionReportCategoryKeyColumn => ResourceManager.GetString("DB_ReportDefinitionReportCategoryKeyColumn", Culture);

        /// <summary>Looks up the database name report_type_KEY.</summary>
        public static string DB_ReportDefinitionReportTypeKeyColumn => ResourceManager.GetString("DB_ReportDefinitionReportTypeKeyColumn", Culture);

        /// <summary>Looks up the database name Report_Category.</summary>
        public static string Data_ReportCategoryTable => ResourceManager.GetString("Data_ReportCategoryTable", Culture);

        /// <summary>Looks up the database name report_definition_KEY.</summary>
        public static string Data_ReportDefinitionReportDefinitionKeyColumn => ResourceManager.GetString("Data_ReportDefinitionReportDefinitionKeyColumn", Culture);

        /// <summary>Looks up the database name invoice_KEY.</summary>
        public static string Data_ReportRequestInvoiceKeyColumn => ResourceManager.GetString("Data_ReportRequestInvoiceKeyColumn", Culture);

        /// <summary>Looks up the database name report_date.</summary>
        public static string Data_ReportRequestReportDateColumn => ResourceManager.GetString("Data_ReportRequestReportDateColumn", Culture);

        /// <summary>Looks up the database name report_definition_KEY.</summary>
        public static string Data_ReportRequestReportDefinitionKeyColumn => ResourceManager.GetString("Data_ReportRequestReportDefinitionKeyColumn", Culture);

        /// <summary>Looks up the database name report_request_KEY.</summary>
        public static string Data_ReportRequestReportRequestKeyColumn => ResourceManager.GetString("Data_ReportRequestReportRequestKeyColumn", Culture);

        /// <summary>Looks up the database name ReportRequest.</summary>
        public static string Data_ReportRequestReportRequestTable => ResourceManager.GetString("Data_ReportRequestReportRequestTable", Culture);

        /// <summary>Looks up the database name report_title.</summary>
        public static string Data_ReportRequestReportTitleColumn => ResourceManager.GetString("Data_ReportRequestReportTitleColumn", Culture);
    }
}
