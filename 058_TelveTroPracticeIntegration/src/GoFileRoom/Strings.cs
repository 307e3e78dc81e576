/*
 * Supplies the table and column names, stored keys and format choices for the GoFileRoom
 * index-mapping data, plus two Translate methods that turn stored keys into display labels. Stored
 * keys stay fixed English text such as "[Client Office]" or "Text". Translate matches them
 * case-insensitively and fills localized resource strings with the current glossary terms and
 * brand or product names, so a saved key and its shown label can differ. Arrays such as
 * DateValues, the format lists and PropertyNames gather related constants so they can be
 * enumerated. Most names are static string fields rather than const, so they are read at run time.
 */
using System;
using System.CodeDom.Compiler;
using JetBrains.Annotations;
using System.Data;
using System.Collections.Generic;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// Contains all of the string constants.
    /// </summary>
    [CLSCompliant(false)]
    public static class Strings
    {
        /// <summary>
        /// Table and column names for the drawer list; _TableName names the DataTable and the other
        /// fields name its columns.
        /// </summary>
        public static class DrawerTable
        {
            public static string _TableName = "Drawer";
            public static string Id = "Id";
            public static string Description = "Description";
        }

#pragma warning disable S3574 // "static" fields should not be initialized to "static" values
        /// <summary>
        /// Value-type keys a mapping row can carry, with Description and Id as this table's column
        /// names; Translate turns each key into a display label.
        /// </summary>
        public static class ValueTypeTable
        {
            public static string _TableName = "ValueType";
            public static string Description = "Description";
            public static string Id = "Id";
            /// <summary>
            /// The stored key for static text is "Text", so compare against this field rather than
            /// against the member's name when reading mapping rows.
            /// </summary>
            public static string StaticText = "Text";
            public static string CustomField = "Client Custom Field";
            /// <summary>
            /// An interpolated string with no placeholders, so it holds the same text as a plain
            /// literal.
            /// </summary>
            public static string DynamicValue = $"Practice CS Field";
            public static string GfrList = "GoFileRoom Index List Item";

            /// <summary>
            /// Tests valueType against the four keys in turn with a case-insensitive ordinal
            /// comparison and returns the label for the first match. The custom-field label is
            /// filled with the singular customer glossary term, the dynamic-value label with the
            /// product name for the current UI culture, and the list-item label with the brand
            /// string looked up under "GoFileRoom". Any unmatched key, null included, returns null,
            /// which is why the result is marked CanBeNull. For example, "client custom field"
            /// matches CustomField despite its case and yields MappingTable_Client_Custom_Field
            /// with the customer term inserted.
            /// </summary>
            [CanBeNull]
            public static string Translate([NotNull] string valueType)
            {
                if (StaticText.Equals(valueType, StringComparison.OrdinalIgnoreCase))
                    return IntegrationStrings.MappingTable_Text;
                else if (CustomField.Equals(valueType, StringComparison.OrdinalIgnoreCase))
                    return Common.StringFormatter.Format(IntegrationStrings.MappingTable_Client_Custom_Field, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (DynamicValue.Equals(valueType, StringComparison.OrdinalIgnoreCase))
                    return Common.StringFormatter.Format(IntegrationStrings.MappingTable_Practice_CS_Field, BrandManager.GetProductName(Formatter.CurrentUICulture));
                else if (GfrList.Equals(valueType, StringComparison.OrdinalIgnoreCase))
                    return Common.StringFormatter.Format(IntegrationStrings.MappingTable_GoFileRoom_Index_List_Item, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));

                else return null;
            }
        }

        /// <summary>
        /// Table and column names for the dynamic values, whose stored keys are the bracketed
        /// strings in Values.
        /// </summary>
        public static class DynamicValueTable
        {
            public static string _TableName = "DynamicValue";
            public static string Description = "Description";
            public static string Value = "Value";

            /// <summary>
            /// Walks a chain of case-insensitive comparisons against the bracketed keys and returns
            /// the first match's localized label. Report name and date need no glossary term, firm
            /// keys insert the singular firm term, client keys the singular customer term, and the
            /// staff key the staff term. Industry code, office, partner, associate, manager and
            /// entity insert a second term after the customer term. An unmatched name comes back
            /// unchanged rather than null, so a key with no label is shown as stored. For example,
            /// "[client partner]" returns the Client_Partner resource with the customer and partner
            /// terms.
            /// </summary>
            [NotNull]
            public static string Translate([NotNull] string dynamicValueName)
            {
                // These literals repeat the constants in Values instead of referring to them, so a
                // key renamed there must be renamed here too, or Translate will pass it through
                // untranslated.
                if (@"[Report Name]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return IntegrationStrings.GoFileRoomMappingControl_Report_Name;
                else if (@"[Report Date]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return IntegrationStrings.GoFileRoomMappingControl_Report_Date;
                else if (@"[Firm Current Period End Date]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Firm_Current_Period_End_Date, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
                else if (@"[Firm Current Year End Date]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Firm_Current_Year_End_Date, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
                else if (@"[Firm Name]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Firm_Name, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
                else if (@"[Firm Name 2]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Firm_Name_2, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
                else if (@"[Client ID]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_ID, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Sort]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_GalsaVelscription, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Name 1]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Name_1, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Name 2]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Name_2, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Individual First Name]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Individual_First_Name, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Individual Last Name]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingContro_Client_Individual_Last_Name, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Spouse First Name]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Spouse_First_Name, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Spouse Last Name]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Spouse_Last_Name, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Industry Code]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Industry_Code, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Industry).Singular);
                else if (@"[Client Fiscal Year End Month]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Fiscal_Year_End_Month, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular);
                else if (@"[Client Office]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Office, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
                else if (@"[Client Partner]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Partner, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Partner).Singular);
                else if (@"[Client Associate]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Associate, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Associate).Singular);
                else if (@"[Client Manager]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Manager, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Manager).Singular);
                else if (@"[Client Entity]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Client_Entity, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CompanyCustomer).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EntityType).Singular);
                else if (@"[Current Login Staff ID]".Equals(dynamicValueName, StringComparison.OrdinalIgnoreCase) == true)
                    return Common.StringFormatter.Format(IntegrationStrings.GoFileRoomMappingControl_Current_Login_Staff_ID, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
                else return dynamicValueName;
            }

            /// <summary>
            /// The bracketed keys as stored in mapping rows; they must stay identical to the
            /// literals Translate compares against.
            /// </summary>
            public static class Values
            {
                public const string ReportName = @"[Report Name]";
                public const string ReportDate = @"[Report Date]";
                public const string FirmCurrentPeriodEndDate = @"[Firm Current Period End Date]";
                public const string FirmCurrentYearEndDate = @"[Firm Current Year End Date]";
                public const string FirmName = @"[Firm Name]";
                public const string FirmName2 = @"[Firm Name 2]";
                /// <summary>
                /// This one lacks the verbatim prefix its neighbours use, which changes nothing
                /// because the text has no backslashes.
                /// </summary>
                public const string ClientId = "[Client ID]";
                public const string ClientSort = @"[Client Sort]";
                public const string ClientName1 = @"[Client Name 1]";
                public const string ClientName2 = @"[Client Name 2]";
                public const string IndividualFirstName = @"[Client Individual First Name]";
                public const string IndividualLastName = @"[Client Individual Last Name]";
                public const string SpouseFirstName = @"[Client Spouse First Name]";
                public const string SpouseLastName = @"[Client Spouse Last Name]";
                public const string IndustryCode = @"[Client Industry Code]";
                public const string ClientFiscalYearEndMonth = @"[Client Fiscal Year End Month]";
                public const string ClientOffice = @"[Client Office]";
                public const string ClientPartner = @"[Client Partner]";
                public const string ClientAssociate = @"[Client Associate]";
                public const string ClientManager = @"[Client Manager]";
                public const string ClientEntity = @"[Client Entity]";
                public const string CurrentLoginStaffId = @"[Current Login Staff ID]";

                /// <summary>
                /// The three keys that stand for dates, gathered so callers can test whether a key
                /// belongs to that group.
                /// </summary>
                public static readonly string[] DateValues = new[]
                                                             {
                                                                 ReportDate,
                                                                 FirmCurrentPeriodEndDate,
                                                                 FirmCurrentYearEndDate,
                                                             };
            }
        }

        /// <summary>
        /// Names for the date-time format table; Value is const while _TableName, Format and
        /// Example are static fields, but all of them are read the same way.
        /// </summary>
        public static class PracticeDateTimeValueFormatTable
        {
            public const string Value = "Value";
            public static string _TableName = "PracticeDateTimeValueFormat";
            public static string Format = "Format";
            public static string Example = "Example";

            public static class Values
            {
                /// <summary>
                /// These are .NET custom format strings: M and d print without leading zeros, hh is
                /// a zero-padded 12-hour clock and tt the AM/PM designator, so a time of 14:05:09
                /// prints as 02:05:09 with the culture's PM designator. A "/" prints the current
                /// culture's date separator, which is not always a slash.
                /// </summary>
                public const string TwoDigitYear = @"M/d/yy hh:mm:ss tt";
                public const string FourDigitYear = @"M/d/yyyy hh:mm:ss tt";

                /// <summary>
                /// The two date-time choices, with the two-digit year first.
                /// </summary>
                public static readonly string[] List = new string[]
                                                {
                                                    TwoDigitYear,
                                                    FourDigitYear,
                                                };
            }
        }

        /// <summary>
        /// Names and choices for the date-only format table, laid out like the date-time table
        /// above.
        /// </summary>
        public static class PracticeDateValueFormatTable
        {
            public const string Value = "Value";
            public static string _TableName = "PracticeDateValueFormat";
            public static string Format = "Format";
            public static string Example = "Example";

            public static class Values
            {
                /// <summary>
                /// Month and day are unpadded here, so month 4 and day 5 print as 4/5 or 4-5 before
                /// the year; "/" follows the culture's date separator while "-" is copied
                /// literally.
                /// </summary>
                public const string MsDsYYYY = @"M/d/yyyy";
                public const string MdDdYYYY = @"M-d-yyyy";
                public const string MsDsYY = @"M/d/yy";
                public const string MdDdYY = @"M-d-yy";

                /// <summary>
                /// Month and day are zero-padded here, so the same month 4 and day 5 print as 04/05
                /// or 04-05.
                /// </summary>
                public const string MMsDDsYY = @"MM/dd/yy";
                public const string MMdDDdYY = @"MM-dd-yy";
                public const string MMsDDsYYYY = @"MM/dd/yyyy";
                public const string MMdDDdYYYY = @"MM-dd-yyyy";

                /// <summary>
                /// Year-first orders; yy prints the last two digits of the year and yyyy prints at
                /// least four.
                /// </summary>
                public const string YYsMMsDD = @"yy/MM/dd";
                public const string YYdMMdDD = @"yy-MM-dd";
                public const string YYYYsMMsDD = @"yyyy/MM/dd";
                public const string YYYYdMMdDD = @"yyyy-MM-dd";

                /// <summary>
                /// Day-first orders, which look the same as month-first ones whenever both day and
                /// month are 12 or less, so 04/05 is ambiguous unless the format is known.
                /// </summary>
                public const string DDsMMsYYYY = @"dd/MM/yyyy";
                public const string DDdMMdYYYY = @"dd-MM-yyyy";

                /// <summary>
                /// Month and day with no year.
                /// </summary>
                public const string MMsDD = @"MM/dd";
                public const string MMdDD = @"MM-dd";
                public const string MsD = @"M/d";
                public const string MdD = @"M-d";

                /// <summary>
                /// MMM prints the abbreviated month name of the formatting culture, so the output
                /// changes with the language used to format it.
                /// </summary>
                public const string DDdMMMdYY = @"dd-MMM-yy";

                /// <summary>
                /// Single parts, each at least two letters long, so .NET reads them as custom
                /// formats; a lone "M" or "y" would instead be a standard pattern giving month-day
                /// or year-month text.
                /// </summary>
                public const string YY = @"yy";
                public const string YYYY = @"yyyy";
                public const string MM = @"MM";
                public const string MMM = @"MMM";

                /// <summary>
                /// All 23 date formats, in declaration order and grouped as above.
                /// </summary>
                public static readonly string[] List = new string[]
                                                {
                                                    MsDsYYYY,
                                                    MdDdYYYY,
                                                    MsDsYY,
                                                    MdDdYY,

                                                    MMsDDsYY,
                                                    MMdDDdYY,
                                                    MMsDDsYYYY,
                                                    MMdDDdYYYY,

                                                    YYsMMsDD,
                                                    YYdMMdDD,
                                                    YYYYsMMsDD,
                                                    YYYYdMMdDD,

                                                    DDsMMsYYYY,
                                                    DDdMMdYYYY,

                                                    MMsDD,
                                                    MMdDD,
                                                    MsD,
                                                    MdD,

                                                    DDdMMMdYY,

                                                    YY,
                                                    YYYY,
                                                    MM,
                                                    MMM,
                                                };
            }
        }

        /// <summary>
        /// Table and column names for custom fields; CustomFieldKey and CustomFieldKeyString name
        /// two separate columns.
        /// </summary>
        public static class CustomFieldTable
        {
            public static string _TableName = "CustomField";
            public static string CustomFieldKey = "custom_field_KEY";
            public static string CustomFieldKeyString = "custom_field_KEY_string";
            public static string Description = "description";
        }

        /// <summary>
        /// Document property names; each constant's text differs from its member name, for example
        /// Editable holds "noedit" and SortNumber holds "sort_num", so use the constants rather
        /// than spelling the names out. PropertyNames gathers all 16 in declaration order.
        /// </summary>
        public static class SearchDrawerProperty
        {
            /// <summary>
            /// The names below are constants, so this array holds them although it is declared first.
            /// </summary>
            public static string[] PropertyNames = new string[]
                                                   {
                                                       DocumentType,
                                                       PageCount,
                                                       FileSize,
                                                       DisplayOrder,
                                                       Locked,
                                                       Published,
                                                       Editable,
                                                       Version,
                                                       Archived,
                                                       SortNumber,
                                                       IsLocalFile,
                                                       LastModifiedBy,
                                                       CheckedOutBy,
                                                       CheckedOutById,
                                                       FullTextHeader,
                                                       LocalFilePath,
                                                   };
            public const string DocumentType = "docType";
            public const string PageCount = "pages";
            public const string FileSize = "size";
            public const string DisplayOrder = "displayorder";
            public const string Locked = "locked";
            public const string Published = "published";
            public const string Editable = "noedit";
            public const string Version = "version";
            public const string Archived = "archived";
            public const string SortNumber = "sort_num";
            public const string IsLocalFile = "is_local";
            public const string LastModifiedBy = "last_modified";
            public const string CheckedOutBy = "checked_out";
            public const string CheckedOutById = "checkedout_uid";
            public const string FullTextHeader = "ftheader";
            public const string LocalFilePath = "local_file";
        }

        /// <summary>
        /// Lower-case type names for indexes, one for each kind of value an index can hold.
        /// </summary>
        public static class GfrStrings
        {
            public static class IndexTypes
            {
                public static string String = "string";
                public static string Integer = "integer";
                public static string Date = "date";
                public static string Currency = "currency";
                public static string Float = "float";
                public static string DateTime = "datetime";
                public static string List = "list";
            }
        }

        /// <summary>
        /// Table and column names for the items of a list-type index; ChildListId has the same text
        /// as the MappingTable column, so both tables use that column name.
        /// </summary>
        public static class ListTypeIndexTable
        {
            public const string _TableName = "GfrList";
            public const string Description = "Description";
            public const string Value="Value";
            public const string ChildListId = "ChildListId";
        }

        /// <summary>
        /// Names for the DataSet that holds the index mappings and for its Mapping table and
        /// columns; these are const, unlike most names in this class.
        /// </summary>
        public static class MappingTable
        {
            /// <summary>
            /// DataSetName names the DataSet itself and is separate from the Mapping table's name.
            /// </summary>
            public const string DataSetName = "GoFileRoomIndexMappingData";
            public const string _TableName = "Mapping";
            public const string IndexId = "IndexId";
            public const string ValueType = "ValueType";
            public const string Value = "Value";
            public const string ChildListId = "ChildListId";
            public const string ValueFormat = "ValueFormat";
        }
    }
}
