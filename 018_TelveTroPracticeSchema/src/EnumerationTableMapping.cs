/*
 * Maps enumeration types to the names of the tables holding their values, and table names back to
 * enum types. The forward dictionary is written out by hand. The reverse one is built from it once
 * during type initialization, keyed by upper-cased name so reverse lookups ignore case. Both
 * lookups return null for a null argument or an unmapped key instead of throwing.
 */
using System;
using System.Collections.Generic;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Both dictionaries are filled during type initialization and only read afterward by the two
    /// lookup methods.
    /// </summary>
    public static class EnumerationTableMapping
    {
        /// <summary>
        /// Table names are listed explicitly instead of derived from type names, because some
        /// differ from the plain underscore form. HistoryActions maps to "History_Action", and
        /// ProjectTemplateDefinitionDescription and ProjectTemplateDefinitionLongDescription map to
        /// "Project_Template_Definition" and "Project_Template_Definition_Long". Keys are Type
        /// objects, so only the exact listed enum types match. "User_Preference_Default_Wip_Date"
        /// here is the same name UserPreferenceDefaultWipDateEntity uses as its table name. A new
        /// enum needs its own entry before either lookup can find it.
        /// </summary>
        private static readonly Dictionary<Type, string> _enumToTableNameMap = new Dictionary<Type, string>
        {
            { typeof(ActivityClass),                            "Activity_Class"                            },
            { typeof(ActivityMethod),                           "Activity_Method"                           },
            { typeof(ActivityStatus),                           "Activity_Status"                           },
            { typeof(ActivitySurchargeMethod),                  "Activity_Surcharge_Method"                 },
            { typeof(AdministrativeActivityType),               "Administrative_Activity_Type"              },
            { typeof(AlertLevel),                               "Alert_Level"                               },
            { typeof(BenefitEntryType),                         "Benefit_Entry_Type"                        },
            { typeof(BenefitType),                              "Benefit_Type"                              },
            { typeof(BillingMethod),                            "Billing_Method"                            },
            { typeof(BudgetGeneration),                         "Budget_Generation"                         },
            { typeof(ClientClass),                              "Client_Class"                              },
            { typeof(ClientStaffGroupingType),                  "Client_Staff_Grouping_Type"                },
            { typeof(ClientStatus),                             "Client_Status"                             },
            { typeof(ContactAddressType),                       "Contact_Address_Type"                      },
            { typeof(ContactEmailType),                         "Contact_Email_Type"                        },
            { typeof(ContactPhoneType),                         "Contact_Phone_Type"                        },
            { typeof(ContactType),                              "Contact_Type"                              },
            { typeof(CreditCardType),                           "Credit_Card_Type"                          },
            { typeof(CustomChartType),                          "Custom_Chart_Type"                         },
            { typeof(CustomFieldType),                          "Custom_Field_Type"                         },
            { typeof(CustomFormulaDataType),                    "Custom_Formula_Data_Type"                  },
            { typeof(DashboardLayoutType),                      "Dashboard_Layout_Type"                     },
            { typeof(DatasharingApplication),                   "Datasharing_Application"                  },
            { typeof(DepartmentGroupingType),                   "Department_Grouping_Type"                  },
            { typeof(EducationDeliveryFormat),                  "Education_Delivery_Format"                 },
            { typeof(EngagementStatus),                         "Engagement_Status"                         },
            { typeof(EngagementSurchargeMethod),                "Engagement_Surcharge_Method"               },
            { typeof(EventClassPropertyType),                   "Event_Class_Property_Type"                 },
            { typeof(EventClassType),                           "Event_Class_Type"                          },
            { typeof(EventType),                                "Event_Type"                                },
            { typeof(FileTransferEventType),                    "File_Transfer_Event_Type"                  },
            { typeof(FileTransferFileSignatureStatus),          "File_Transfer_File_Signature_Status"       },
            { typeof(FileTransferFileStatus),                   "File_Transfer_File_Status"                 },
            { typeof(FileTransferStatus),                       "File_Transfer_Status"                      },
            { typeof(FileTransferType),                         "File_Transfer_Type"                        },
            { typeof(FirmDateType),                             "Firm_Date_Type"                            },
            { typeof(GLEntryExportAccountingMethod),            "GL_Entry_Export_Accounting_Method"         },
            { typeof(GLEntryExportBillAmountBasis),             "GL_Entry_Export_Bill_Amount_Basis"         },
            { typeof(GLEntryExportTaxBasis),                    "GL_Entry_Export_Tax_Basis"                 },
            { typeof(GLEntryExportType),                        "GL_Entry_Export_Type"                      },
            { typeof(HistoryActions),                           "History_Action"                            },
            { typeof(InteractionAssociation),                   "Interaction_Association"                   },
            { typeof(InteractionSubtype),                       "Interaction_Subtype"                       },
            { typeof(InteractionType),                          "Interaction_Type"                          },
            { typeof(InvoiceFormatStorageStyle),                "Invoice_Format_Storage_Style"              },
            { typeof(LedgerEntryType),                          "Ledger_Entry_Type"                         },
            { typeof(LedgerEntryTypeId),                        "Ledger_Entry_Type_Id"                      },
            { typeof(LinkType),                                 "Link_Type"                                 },
            { typeof(OfficeGroupingType),                       "Office_Grouping_Type"                      },
            { typeof(PortalUserType),                           "Portal_User_Type"                          },
            { typeof(Priority),                                 "Priority"                                  },
            { typeof(ProjectTemplateDefinitionDescription),     "Project_Template_Definition"               },
            { typeof(ProjectTemplateDefinitionLongDescription), "Project_Template_Definition_Long"          },
            { typeof(RateType),                                 "Rate_Type"                                 },
            { typeof(RecurrenceExpirationMethod),               "Recurrence_Expiration_Method"              },
            { typeof(RecurrenceGenerationMethod),               "Recurrence_Generation_Method"              },
            { typeof(RecurrenceMethod),                         "Recurrence_Method"                         },
            { typeof(RecurringBillMethod),                      "Recurring_Bill_Method"                     },
            { typeof(ReferralType),                             "Referral_Type"                             },
            { typeof(ReportCategory),                           "Report_Category"                           },
            { typeof(ReportType),                               "Report_Type"                               },
            { typeof(RoundingMethod),                           "Rounding_Method"                           },
            { typeof(ScheduledBenefitStatus),                   "Scheduled_Benefit_Status"                  },
            { typeof(ScheduledPhoneCallStatus),                 "Scheduled_Phone_Call_Status"               },
            { typeof(ScheduleItemType),                         "Schedule_Item_Type"                        },
            { typeof(SecurityGroup),                            "Security_Group"                            },
            { typeof(ServiceChargeType),                        "Service_Charge_Type"                       },
            { typeof(SheetEntryType),                           "Sheet_Entry_Type"                          },
            { typeof(SqlErrorMessage),                          "Sql_Error_Message"                         },
            { typeof(StaffAssignmentMethod),                    "Staff_Assignment_Method"                   },
            { typeof(StaffGroupingType),                        "Staff_Grouping_Type"                       },
            { typeof(StaffLocatorStatus),                       "Staff_Locator_Status"                      },
            { typeof(StaffStatus),                              "Staff_Status"                              },
            { typeof(SubmittalStatus),                          "Submittal_Status"                          },
            { typeof(TargetDateMethod),                         "Target_Date_Method"                        },
            { typeof(TaxingAuthorityType),                      "Taxing_Authority_Type"                     },
            { typeof(TimeStyle),                                "Time_Style"                                },
            { typeof(TrackingDescription),                      "Tracking_Description"                      },
            { typeof(UserPreferenceDefaultEntryDate),           "User_Preference_Default_Entry_Date"        },
            { typeof(UserPreferenceDefaultInvoiceDate),         "User_Preference_Default_Invoice_Date"      },
            { typeof(UserPreferenceDefaultSheetDate),           "User_Preference_Default_Sheet_Date"        },
            { typeof(UserPreferenceDefaultWipDate),             "User_Preference_Default_Wip_Date"          },
            { typeof(UserSessionStatus),                        "User_Session_Status"                       }
        };

        /// <summary>
        /// Static fields initialize in textual order, so this must stay below _enumToTableNameMap.
        /// Placed above it, Populate would receive null and type initialization would fail.
        /// </summary>
        private static readonly Dictionary<string, Type> _tableNameToEnumMap = Populate(_enumToTableNameMap);

        /// <summary>
        /// Inverts the map, turning each table name into an upper-invariant key; for example
        /// "Activity_Class" becomes "ACTIVITY_CLASS", pointing to typeof(ActivityClass).
        /// </summary>
        private static Dictionary<string, Type> Populate(Dictionary<Type, string> etMap)
        {
            var result = new Dictionary<string, Type>();
            foreach (var kvp in etMap) {
                // Add throws on a repeated key. Two enums whose table names differ only by case
                // would therefore make the class's type initialization fail on first use, with a
                // TypeInitializationException.
                result.Add(kvp.Value.ToUpperInvariant(), kvp.Key);
            }
            return result;
        }

        /// <summary>
        /// Exact lookup by Type; for example typeof(HistoryActions) returns "History_Action". A
        /// type not in the map, or null, yields null.
        /// </summary>
        public static string TableNameForEnum(Type enumType)
        {
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (enumType != null) {
                string tableName;
                if (_enumToTableNameMap.TryGetValue(enumType, out tableName)) {
                    return tableName;
                }
            }
            // Reached for null and for every unlisted type; callers must treat null as having no
            // mapping.
            return null;
        }

        /// <summary>
        /// Case-insensitive reverse lookup: "activity_class", "ACTIVITY_CLASS" and "Activity_Class"
        /// all upper-case to the same key and return typeof(ActivityClass). Null or an unlisted
        /// name returns null.
        /// </summary>
        public static Type EnumForTableName(string tableName)
        {
            // Without this check, ToUpperInvariant on a null name would throw
            // NullReferenceException.
            if (tableName != null) {
                Type enumType;
                // ToUpperInvariant matches the casing Populate used. Being culture-independent, it
                // produces the same key whatever the current culture.
                if (_tableNameToEnumMap.TryGetValue(tableName.ToUpperInvariant(), out enumType)) {
                    return enumType;
                }
            }
            return null;
        }
    }
}
