namespace TelveTro.Common
{
    /// <summary>
    /// User-facing message templates for string.Format. Text in angle brackets, such as
    /// &lt;Staff&gt;, is left as it stands here and is not a format argument. Reusing one index, as
    /// {0} does in several templates, repeats the same argument.
    /// </summary>
    public static class ErrorMsg
    {
        // Generic Duplicate Entry Error
        public const string DuplicateId = "{0} '{1}' is already in use.  Please enter a different {0}.";

        // Generic Duplicate Entry Error
        public const string DuplicateIdTableName = @"{0} {1} '{2}' is already in use.  Please enter a different {1}.";

        // Invalid ID field error
        public const string InvalidIdCharacters =
            @"The {0} you entered is not valid. {0} can only include letters and numbers. Please reenter a valid {0}.";

        /// <summary>
        /// Meant to fill the {1} slot of NotLetter, NotNumber and NotLetterNumber. The leading
        /// space is needed because it is appended directly after "letters" or "numbers"; pass an
        /// empty string when there are no extra characters.
        /// </summary>
        public const string InvalidAdditionalCharacters = @" or one of the following characters ""{0}""";
        public const string NotLetter = @"The {0} field you entered is not valid. {0} can only include letters{1}. Please reenter a valid {0}.";
        public const string NotNumber = @"The {0} field you entered is not valid. {0} can only include numbers{1}. Please reenter a valid {0}.";
        public const string NotLetterNumber = @"The {0} field you entered is not valid. {0} can only include numbers and letters{1}. Please reenter a valid {0}.";
        /// <summary>
        /// The "##-#######" pattern describes a two-digit and seven-digit layout, and must agree
        /// with whatever validator uses this message.
        /// </summary>
        public const string NotEIN = @"The {0} field you entered is not valid. {0} must be of the format ##-#######. Please reenter a valid {0}.";
        public const string NotEINSSN = @"The {0} field you entered is not valid. {0} must be of the format ##-####### or ###-##-####. Please reenter a valid {0}.";
        public const string NotSSN = @"The {0} field you entered is not valid. {0} must be of the format ###-##-####. Please reenter a valid {0}.";
        public const string NotPostalCode = @"The {0} field you entered is not valid. {0} can only include letters, numbers, spaces and dashes. Please reenter a valid {0}.";

        // Generic Type Error
        public const string InvalidType = @"The {0} field is of the wrong type. Please enter a {0} of type {1}.";

        // Generic Deletion Error
        public const string InvalidDeletion = @"The {0} {1} cannot be deleted because it is associated with historical data.";

        // Generic Deletion Error
        public const string InvalidDeletion_NoIdentifier = @"The {0} row cannot be deleted because it is associated with historical data.";

        // Generic Delete-Child-Item Error
        public const string InvalidApplicationDeletion = @"Cannot delete applications in the same transaction as the parent entry.";

        // Generic Modification Error
        public const string InvalidAppliedLedgerEntryModify = @"Cannot modify this {0} because it has been applied.";

        // Fails in Activity and LedgerEntry AppliedForCalculator
        public const string InvalidLedgerEntryHasApplicationModify = @"Cannot modify or delete an {0} that has Receipt items applied against its balance.";

        // Not Completed Error
        public const string InvalidNotCompleted = @"The {0} field is not completed. Please enter a {0}.";

        // Too Long Error
        public const string InvalidTooLong = @"The {0} field exceeds maximum length of {1} characters.";

        // Generic InvalidModification error (not allowed to modify old records, etc)
        public const string InvalidModification = @"The {0} cannot be modified because it will affect related records.";

        // Key Does Not Exist Error
        public const string KeyDoesNotExist = @"The selected {0} does not exist.";

        // Parent Row No Longer Exist
        public const string NoLongerExist = @"The parent {0} row no longer exists.";

        // Key Not Valid
        public const string KeyNotValid = @"The selected {0} is not valid because {1}.";

        // Missing Required Data
        public const string MissingRequired = @"{0} is a required field. Please enter a value for {0}.";

        //Boolean Validation
        public const string ValidateBooleanError = "Please enter a boolean value.";

        //Compare Number Validation
        public const string ValidateLowerBoundError = @"Please enter a {0} greater than or equal to {1}.";
        /// <summary>
        /// The bound templates differ in wording: this one says strictly less, while
        /// ValidateLessOrEqualError allows equality.
        /// </summary>
        public const string ValidateBoundError = @"{0} must be less than {1}.";
        public const string ValidateLessOrEqualError = @"The {0} must be less than or equal to the {1}.";
        public const string ValidateRangeError = @"Please enter a {0} between {1} and {2}.";

        // Employee does not have Security to modify records
        public const string TableSecurityNotGranted = @"Accessing {0} permission not granted.";

        //  Employee does not have Security to view records
        public const string ViewSecurityNotGranted = @"Security to view {0} has not been granted.";

        //  Employee does not have Security to insert records
        public const string AddSecurityNotGranted = @"Adding {0} record permission not granted.";

        // Employee does not have Security to delete records
        public const string DeleteSecurityNotGranted = @"Deleting {0} record permission not granted.";

        //  Employee does not have Security to update records
        public const string EditSecurityNotGranted = @"Editing {0} record permission not granted.";

        // Employee does not have Security for a particular field
        public const string FieldEditSecurityNotGranted = @"Editing the {0} field permission is not granted.";

        /// <summary>
        /// Lowercase on purpose: this text is inserted after "To upgrade your license," or "To
        /// renew your license," in the licensing templates.
        /// </summary>
        public const string ContactCustomerService = @"please call 800-555-0100 and select the option to speak to a Customer Service Representative.";
        public const string ContactSalesRep = @"please contact a Sales Representative at 800-555-0199.";

        // Message when user chooses to log off another user.
        public const string UserLimitReached =
            @"The system indicates that another session of {0} is already open on machine {1}. Your Single User license only allows one machine to access the system at a time. To upgrade your license, {2} " +
            "\n\nIf you would like to access the system immediately, machine {1} can be forced to log off. Do you want to log off the machine?";

        //Message shown when the user is logged off because a new machine opened the application.
        public const string UserLimitForcedOut =
            @"Your machine has been logged off by another user. Your Single User license only allows one machine to access the system at a time. To upgrade your license, {0}";

        //Message shown when User tries to add a new employee after exceeding the staff limit (All AdminBiller18 Modules)
        public const string StaffLimitReached =
            @"Your purchased Timekeeper limit has been reached. You cannot {0} unless you set the Status field on an "
            + "Active <Staff> to Inactive. To increase your Timekeeper limit, {1}";

        //Message shown when User tries to add a new time entry after exceeding the staff limit (Time & Expense Only)
        public const string TEStaffLimitReached =
            @"Your purchased Timekeeper limit of {0} has been exceeded. You currently have {1} Active <Staff>. Please set the Status field to Inactive for "
            + "{2} <Staff> in <Staff> Setup or increase your Timekeeper limit. You will not be able to enter Time & Expense entries until this is corrected. To increase your Timekeeper limit, {3}";

        //Shown when Trial user tries to exceed 3 Cloud Connect client limit
        public const string ClientLimitReached =
            @"The Trial license only allows {0} <Clients> in the system. Please delete existing <Clients> before adding additional <Clients>. To upgrade your license {1}";

        // Shown when Trial user tries to exceed timekeeper/staff limit (AdminBiller) or import more than 3 clients (PComp)
        public const string TrialLimitReached =
            @"The Trial license only allows {0} {1} in the system. Please delete existing {1} before adding additional {1}. To upgrade your license {2}";

        #region Licensing

        /// <summary>Message for bad key</summary>
        public const string InvalidLicense = @"Valid {0} licensing information could not be found. A Trial license will be activated.";

        /// <summary>Message for license expiration</summary>
        public const string LicenseExpiryWarning = @"Your license for {0} will expire in {1} day(s). When it expires, you will still be able to access your {0} data but you will not be able to enter new data. To renew your license, {2}";

        /// <summary>Message for license expiration</summary>
        public const string LicenseExpiryError = @"Your license for {0} expired on {1}. You can still access your {0} data but you will not be able to enter new data. To renew your license, {2}";

        /// <summary>Message for license expiration</summary>
        public const string LicenseVersionError = @"You are not licensed for this version of {0}. You can still access your {0} data but you will not be able to enter new data. To renew your license, {1}";

        //Terminal server check
        /// <summary>Message for terminal server</summary>
        public const string TerminalServerNotLicensed = @"The system indicates that you are attempting to open {0} in a Terminal Server environment. "
                                                        + "You are currently using a {1} license, a Server-Based Computing license is required to open {0} "
                                                        + "in a Terminal Server environment. To upgrade your license, {2}";

        #endregion

    #region Import's Progress

        /// <summary>
        /// {0} is the kind of update and {1} the single item it is limited to.
        /// </summary>
        public const string UpdateError = @"{0} updates are only allowed for a single {1}.";

        #endregion

        /// <summary>
        /// Both extension messages take the boundary date as {0}, already formatted by the caller.
        /// </summary>
        public const string InvalidExtensionDueDateLess = @"The date you entered for the current due date is less than or equal to the previous extension date that was setup for this <Project>. If you would like to change the date to be less than {0}, you must change the previous extension first.";
        public const string InvalidExtensionDueDateGreater = @"The date you entered for the current due date is greater than or equal to the next available extension date that was setup for this <Project>. If you would like to change the date to be greater than {0}, you must change the next extension first.";
        public const string InvalidExtensionDueDate = @"Extensions must be setup so that each extension occurs after the previous extensions. Please adjust the extension settings.";

        public const string ItemNotRecurring = @"This {0} is not recurring.";
        public const string SourceInvalid = @"Source {0} is no longer valid.";
        public const string ProjectTemplateTablesNotFound = @"Supporting template tables not found for <Project> template.";
        public const string ItemHasNoActiveClient = @"An active <Client> does not exist for the {0}.";
        public const string ItemHasNoActiveClientEngagement = @"An active <Client> <Engagement> does not exist for the {0}.";
        public const string ItemRecurrenceNotSupported = @"The recurrence settings for this {0} are disabled. Please check your recurrence settings.";
        public const string OccurrencesHaveBeenGenerated = @"All occurrences of this {0} have been generated.  To generate another {0} in this series, please adjust your Recurrence settings to allow for more occurrences.";
        public const string ItemRecurrenceExists = @"The next recurrence of this {0} already exists.";
        public const string ItemUnableToGenerate = @"Unable to generate this {0}.";
        public const string ItemGenerationFailed = @"Generation failed. ";
        public const string ProjectTemplateEntityRecurrenceError = @"<Entities> can only be associated to recurring <Project> templates. You must clear the <Entities> for this <Project> template or change the recurrence.";
    }
}
