namespace TelveTro.Common {
    using System;
    
    
    /// <summary>
    ///    Strongly-typed and parameterized string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class CommonStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.Common.CommonStrings", typeof(CommonStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to from {0} to {1}.
        /// </summary>
        public static string DateRange_ToFrom(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateRange_ToFrom", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        public static string DateRangeCalculatorBaseExtensions_CustomDateRange(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateRangeCalculatorBaseExtensions_CustomDateRange", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:d} at {0:t} to {1:d} at {1:t}.
        /// </summary>
        public static string DateTimeRange_ToString(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeRange_ToString", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string Logger_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Logger_Error", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A(d) {0}.
        /// </summary>
        public static string CommonTextFormatter_COA(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_COA", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A({0}).
        /// </summary>
        public static string CommonTextFormatter_COAX(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_COAX", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:00-0000000}.
        /// </summary>
        public static string CommonTextFormatter_EIN(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_EIN", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:000-00-0000}.
        /// </summary>
        public static string CommonTextFormatter_SSN(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_SSN", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:000-00-0000}/{0:00-0000000}.
        /// </summary>
        public static string CommonTextFormatter_SSNorEIN(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_SSNorEIN", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (###) ###-####.
        /// </summary>
        public static string CommonTextFormatter_Phone(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_Phone", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (###) ###-####/(###) ###-####.
        /// </summary>
        public static string CommonTextFormatter_PhoneAndFax(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_PhoneAndFax", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ###-####.
        /// </summary>
        public static string CommonTextFormatter_PhoneNoAreaCode(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_PhoneNoAreaCode", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (###) ###-####.
        /// </summary>
        public static string CommonTextFormatter_PhoneWithAreaCode(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_PhoneWithAreaCode", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:00000-0000}.
        /// </summary>
        public static string CommonTextFormatter_ZipCode(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_ZipCode", currentCulture);
        }
        
        public static string CommonTextFormatter_DateMmddyy(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_DateMmddyy", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ##/##/####.
        /// </summary>
        public static string CommonTextFormatter_DateMmddyyyy(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_DateMmddyyyy", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to #########.
        /// </summary>
        public static string CommonTextFormatter_RoutingTransitNumber(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_RoutingTransitNumber", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}:
        ///This Voucher Id is supposed to be 13 characters long, 12 alphanumerics followed by a modulo checksum.
        ///There are only a certain set of characters permitted in the Voucher Id (there may be other restrictions, for example we will have to reject lower-case characters).
        ///Valid Characters: ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789*-+./  (upper case letters, zero through nine, asterisk dash plus dot or period, slash)
        ///
        ///This input string is not valid for a Voucher ID!.
        /// </summary>
        public static string CommonTextFormatter_DirectDepositVoucherId_InvalidCharacters(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_DirectDepositVoucherId_InvalidCharacters", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}:
        ///This Voucher Id is supposed to be 13 characters long, 12 alphanumerics followed by a modulo checksum.
        ///The first 6 characters are supposed to be Alpha.
        ///The second six characters are supposed to be Numeric.
        ///Numbers to modulo check with: 12 (uses the second 6 characters)
        ///
        ///This input string is not valid for a Voucher ID!.
        /// </summary>
        public static string CommonTextFormatter_DirectDepositVoucherId_AlternatingAlphanumerics(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_DirectDepositVoucherId_AlternatingAlphanumerics", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}:
        ///This Voucher Id is supposed to be 13 characters long, 12 alphanumerics followed by a modulo checksum.
        ///The second six characters are supposed to be Numeric (the can be any combination of lead ing zeros and intergers).
        ///Numbers to modulo check with: {1} (uses the second 6 characters)
        ///
        ///This input string is not valid for a Voucher ID!.
        /// </summary>
        public static string CommonTextFormatter_DirectDepositVoucherId_MissingNumericBlock(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_DirectDepositVoucherId_MissingNumericBlock", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}:
        ///This Voucher Id is supposed to be 13 characters long, 12 alphanumerics followed by a modulo checksum.
        ///There are only a certain set of characters permitted in the Voucher Id (there may be other restrictions, for example we will have to reject lower-case characters).
        ///Valid Characters: ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789*-+./  (upper case letters, zero through nine, asterisk dash plus dot or period, slash)
        ///Furthermore, we always put a - in position 7 (index 6, the seventh character), as we found this mollified the Fi [rest of string was truncated]&quot;;.
        /// </summary>
        public static string CommonTextFormatter_DirectDepositVoucherId(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_DirectDepositVoucherId", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Field 1:: {0}
        ///Custom Field 2:: {1}
        ///Custom Field 3:: {2}
        ///Custom Field 4:: {3}
        ///Custom Field 5:: {4}
        ///Custom Field 6:: {5}
        ///Custom Field 7:: {6}
        ///Custom Field 8:: {7}
        ///Custom Field 9:: {8}
        ///Custom Field 10:: {9}
        ///Custom Field 11:: {10}
        ///Custom Field 12:: {11}
        ///Custom Field 13:: {12}
        ///Custom Field 14:: {13}
        ///Custom Field 15:: {14}
        ///Custom Field 16:: {15}
        ///Custom Field 17:: {16}
        ///Custom Field 18:: {17}
        ///Custom Field 19:: {18}
        ///Custom Field 20:: {19}
        ///Custom Field 21:: {20}
        ///Custom Field 22:: {21}
        ///Custom Field 23:: {22}
        ///Custom Field 24:: {23}
        ///Custom Field 25:: {24}
        ///Custom Field 26:: {25}
        ///Custom Field 27:: {26}
        ///Custom Field 28:: {27}
        ///Custom Field 29:: {28}
        ///Custom Fie [rest of string was truncated]&quot;;.
        /// </summary>
        public static string CommonTextFormatter_CustomFieldsDescription(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_CustomFieldsDescription", currentCulture);
        }
        
        public static string CommonTextFormatter_NumericText(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_NumericText", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Table: {0}] {1}.
        /// </summary>
        public static string DataSetTools_GetConcatenatedErrors_TableAndError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataSetTools_GetConcatenatedErrors_TableAndError", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [Table: {0}] [Column: {1}] [Error: {2}].
        /// </summary>
        public static string DataSetTools_GetConcatenatedErrors_TableColumnError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataSetTools_GetConcatenatedErrors_TableColumnError", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to
        ///{0}:
        ///{1}.
        /// </summary>
        public static string DataSetTools_GetErrors_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataSetTools_GetErrors_Error", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Attempting to {0}{1}.
        /// </summary>
        public static string DataSetTools_ErrorAttemptingTo(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataSetTools_ErrorAttemptingTo", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ROWERROR:
        ///{0}.
        /// </summary>
        public static string DataSetTools_AddErrorToAllChangedRows_RowError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataSetTools_AddErrorToAllChangedRows_RowError", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unknown Outlook error occurred..
        /// </summary>
        public static string Mapi_ErrorMessage_Unknown(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_ErrorMessage_Unknown", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are out of memory..
        /// </summary>
        public static string Mapi_Error_0(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_0", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid user specified..
        /// </summary>
        public static string Mapi_Error_1(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_1", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid session information..
        /// </summary>
        public static string Mapi_Error_2(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_2", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation failed.  Default error....
        /// </summary>
        public static string Mapi_Error_3(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_3", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message file was not found.  Invalid file path specified..
        /// </summary>
        public static string Mapi_Error_4(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_4", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recipient specified is invalid.  Technical support has more information if you need it.  Error=5.
        /// </summary>
        public static string Mapi_Error_5(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_5", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid or unsupported recipient type specified.  Recipient type should be To, CC, or BCC..
        /// </summary>
        public static string Mapi_Error_6(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_6", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A message is already displayed or in composition.  Respond to the message before sending a new one..
        /// </summary>
        public static string Mapi_Error_7(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_7", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment specified is invalid..
        /// </summary>
        public static string Mapi_Error_8(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_8", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text length exceeds allowed amount..
        /// </summary>
        public static string Mapi_Error_9(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_9", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property is read-only..
        /// </summary>
        public static string Mapi_Error_10(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_10", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The message has been saved or sent and is now read-only..
        /// </summary>
        public static string Mapi_Error_11(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_11", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unknown Outlook error occurred..
        /// </summary>
        public static string Mapi_Error_12(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_12", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ellipsis may be shown in place of the missing text. Ellipsis is not inserted into the actual property..
        /// </summary>
        public static string Mapi_Error_13(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_13", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetLastError should be called to get the detailed MAPI error code from MAPI or the transport provider..
        /// </summary>
        public static string Mapi_Error_14(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_14", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not get information about the specified session..
        /// </summary>
        public static string Mapi_Error_15(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_15", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The caller is not a valid client of the session..
        /// </summary>
        public static string Mapi_Error_16(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_16", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The session printing information is not available in this session..
        /// </summary>
        public static string Mapi_Error_17(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_17", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too many sessions are being used..
        /// </summary>
        public static string Mapi_Error_18(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_18", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The session was canceled by the user..
        /// </summary>
        public static string Mapi_Error_19(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_19", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The string value is too long for the buffer..
        /// </summary>
        public static string Mapi_Error_20(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_20", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An updated File-Open or File-Save As dialog box must be displayed by calling HrDisplayAddressBook..
        /// </summary>
        public static string Mapi_Error_21(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_21", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property type is not supported or the property value is null..
        /// </summary>
        public static string Mapi_Error_22(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_22", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The recipient was not resolved. The call should be remade with MAPI_DIALOG..
        /// </summary>
        public static string Mapi_Error_23(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_23", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The strEntryID parameter did not point to an address book object..
        /// </summary>
        public static string Mapi_Error_24(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_24", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An empty recipient list was passed..
        /// </summary>
        public static string Mapi_Error_25(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_25", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This property is read-only; the recipient type of the primary identity object cannot be modified..
        /// </summary>
        public static string Mapi_Error_26(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Mapi_Error_26", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 
        ///The number of parameters passed in to String.Format of the message to format exceeds the number of parameters, the best I can tell &apos;{0}&apos; is the invalid Phone type..
        /// </summary>
        public static string PhoneTextFormtImplementor_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("PhoneTextFormtImplementor_Error", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for POD service to allow processing..
        /// </summary>
        public static string PODServiceStatus_DefaultStatusCodeDescription(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("PODServiceStatus_DefaultStatusCodeDescription", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait...
        /// </summary>
        public static string ProgressIndicatorDialog_DefaultMessage(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProgressIndicatorDialog_DefaultMessage", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canceling....
        /// </summary>
        public static string ProgressIndicator_CancelingButtonText(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProgressIndicator_CancelingButtonText", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string ProgressIndicator_CancelButtonText(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProgressIndicator_CancelButtonText", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to on {0:C}, day {1:NN} to {0:C}, day {2:NN} (times in zone &apos;{4:FZ}&apos;).
        /// </summary>
        public static string DateTimeRangeView_MultiDayWithFullDateTimeIncludingTimeZones(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeRangeView_MultiDayWithFullDateTimeIncludingTimeZones", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to on {0:d}, {0:&lt;t} to {1:t} (time zone &apos;{0:FZ}&apos;).
        /// </summary>
        public static string DateTimeRangeView_SingleDateWithTimeRangeIncludingTimeZone(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeRangeView_SingleDateWithTimeRangeIncludingTimeZone", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to on {0:C}, day {1:NN} to {0:C}, day {2:NN}.
        /// </summary>
        public static string DateTimeRangeView_MultiDayWithFullDateTimeIncludingTimeZone(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeRangeView_MultiDayWithFullDateTimeIncludingTimeZone", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating...
        /// </summary>
        public static string DatabaseSchemaUpdater_Updating(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DatabaseSchemaUpdater_Updating", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:F} time zone: &apos;{0:FZ}&apos;.
        /// </summary>
        public static string DateTimeView_ToString(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeView_ToString", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Building Datasharing Information....
        /// </summary>
        public static string DatasharingCreateClientsAsyncOperation_BuildingDatasharingInformation(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DatasharingCreateClientsAsyncOperation_BuildingDatasharingInformation", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preparing Datasharing Locations....
        /// </summary>
        public static string DatasharingDeleteClientsAsyncOperation_PreparingDatasharingLocations(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DatasharingDeleteClientsAsyncOperation_PreparingDatasharingLocations", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;{0}:{1}&gt;.
        /// </summary>
        public static string PathGroup_ToString(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("PathGroup_ToString", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path: {0}
        ///Pattern: {1}.
        /// </summary>
        public static string PathGroup_Description(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("PathGroup_Description", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 
        ///#########################
        ///File Cabinet Error:
        ///{0}.
        /// </summary>
        public static string FileCabinetExport_FileCabinetReportingError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FileCabinetExport_FileCabinetReportingError", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password was too long it must be 1,023 or fewer characters..
        /// </summary>
        public static string MeetsPasswordRequirements_PasswordToLong(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MeetsPasswordRequirements_PasswordToLong", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applied For.
        /// </summary>
        public static string CommonTextFormatter_Applied_For(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_Applied_For", currentCulture);
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SSN is invalid.
        /// </summary>
        public static string CommonTextFormatter_InvalidEIS_SSN(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CommonTextFormatter_InvalidEIS_SSN", currentCulture);
        }
    }
}
