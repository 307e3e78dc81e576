/*
 * Holds a catalogue of named T-SQL check predicates, each paired with an English message, and
 * resolves localized error text for any CheckConstraint from embedded resources. All() lazily
 * yields a fresh CheckConstraint per entry. Most entries are built directly from a name, a
 * predicate over bracketed column names and a message. The rest come from the
 * DateOnlyAndWithinRange, DateTimeWithinRange and MinutesOnlyWithinRange factories, which receive
 * only a name and a two-character string. GetErrorMessage is an extension method that looks up a
 * constraint's ConstraintName in a ResourceManager created once, during type initialization, so no
 * call order is needed before either public method.
 */
namespace TelveTro.PracticeSchema.Online
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;

	/// <summary>
	/// Static, so all state is the one resource manager shared by every caller; the catalogue
	/// itself is rebuilt on each enumeration of All().
	/// </summary>
	public static class CheckConstraints
	{
		/// <summary>
		/// Initialized by the type initializer before any member of the class runs, so
		/// GetErrorMessage never sees a null manager; readonly keeps every caller on the same
		/// instance.
		/// </summary>
		private static readonly System.Resources.ResourceManager
			_resourceManager = CreateResourceManager();

		/// <summary>
		/// Builds the manager from the declaring type's full name and assembly, so resource lookups
		/// use the base name "TelveTro.PracticeSchema.Online.CheckConstraints" in this class's
		/// assembly and its satellite assemblies.
		/// </summary>
		private static ResourceManager CreateResourceManager()
		{
			// GetCurrentMethod returns CreateResourceManager itself, whose DeclaringType is
			// CheckConstraints; renaming or moving the class therefore changes the resource base
			// name, and the embedded resources must follow.
			Type t = MethodBase.GetCurrentMethod().DeclaringType;
			return new ResourceManager(t.FullName, t.Assembly);
		}

		/// <summary>
		/// Returns the localized text stored under the constraint's ConstraintName, resolved
		/// through the usual ResourceManager culture fallback from the given culture toward the
		/// neutral resources; a null culture means the current UI culture. When no entry exists for
		/// the name, GetString returns null rather than throwing. Because this is an extension
		/// method, calling it on a null constraint reaches the ConstraintName access on the next
		/// line and throws NullReferenceException.
		/// </summary>
		public static string GetErrorMessage(
			this CheckConstraint constraint,
			CultureInfo culture)
		{
			return _resourceManager.GetString(constraint.ConstraintName, culture);
		}

		/// <summary>
		/// An iterator: nothing is built until enumeration starts, and each new enumeration runs
		/// this body again and creates new CheckConstraint objects, so callers that need stable
		/// instances must materialize the sequence once. Entries come out in the order written
		/// here.
		/// </summary>
		public static IEnumerable<CheckConstraint> All()
		{
			// Each direct construction passes three strings in order: a name, a T-SQL predicate
			// and a message. Under three-valued logic a NULL on either side makes this equality
			// UNKNOWN rather than false, and a CHECK built from such text lets UNKNOWN rows
			// through. So benefit_KEY 12 requires accruable_benefit_KEY 12, and 13 fails, but
			// NULLs are not caught here.
			yield return (new CheckConstraint(
				"CK_Accruable_Benefit__accruable_benefit_KEY",
				"[accruable_benefit_KEY] = [benefit_KEY]",
				"[accruable_benefit_KEY] must match the value of [benefit_KEY]."));
			// Zero is inside the range: allowance 0 passes and -0.01 fails. A NULL allowance gives
			// UNKNOWN and is not rejected by the predicate.
			yield return (new CheckConstraint(
				"CK_Accruable_Benefit_Allowance_By_Month__allowance",
				"[allowance] >= 0",
				"[allowance] must be greater than or equal to 0."));
			yield return (new CheckConstraint(
				"CK_Accruable_Benefit_Allowance_By_Month__to_month",
				"[to_month] >= 0",
				"[to_month] must be greater than or equal to 0."));
			yield return (new CheckConstraint(
				"CK_Accruable_Benefit_Allowance_By_Staff_Level__allowance",
				"[allowance] >= 0",
				"[allowance] must be greater than or equal to 0."));
			// The surcharge method is free only for activity class 1. Class 1 with method 3
			// passes, class 2 with method 1 passes, and class 2 with method 3 makes both sides
			// false and fails.
			yield return (new CheckConstraint(
				"CK_Activity__activity_surcharge_method_KEY",
				"[activity_class_KEY] = 1 OR [activity_surcharge_method_KEY] = 1",
				"[activity_surcharge_method_KEY] must be [activity_surcharge_method_KEY=1] unless [activity_class_KEY] is [activity_class_KEY=1]."));
			// A two-way pairing: class 3 demands a non-null type, and every other class demands
			// NULL. Class 3 with type NULL makes both branches false and fails; class 4 with type
			// 2 also fails. A NULL activity_class_KEY leaves the first branch UNKNOWN, so such a
			// row is not rejected when the type is NULL.
			yield return (new CheckConstraint(
				"CK_Activity__administrative_activity_type_KEY$class",
				"([administrative_activity_type_KEY] IS NULL AND [activity_class_KEY] <> 3) OR ([administrative_activity_type_KEY] IS NOT NULL AND [activity_class_KEY] = 3)",
				"[administrative_activity_type_KEY] is required if [activity_class_KEY] is [activity_class_KEY=3], otherwise [administrative_activity_type_KEY] must be blank."));
			// Verbatim strings keep their leading newline and tabs, which T-SQL ignores. Type 2
			// requires method 1: type 2 with method 4 makes all three branches false. The IS NULL
			// branch matters because "<> 2" on a NULL type is UNKNOWN; without it a NULL type
			// would still pass, but only as UNKNOWN rather than TRUE.
			yield return (new CheckConstraint(
				"CK_Activity__administrative_activity_type_KEY$method",
				@"
	([activity_method_KEY] = 1 AND [administrative_activity_type_KEY] = 2) 
OR ([administrative_activity_type_KEY] <> 2) 
OR ([administrative_activity_type_KEY] IS NULL)",
				"[activity_method_KEY] must be [activity_method_KEY=1] when [administrative_activity_type_KEY] is [administrative_activity_type_KEY=2]."));
			// NOT(a AND b) is equivalent to "billing rate present or rate type not 2". Rate type 2
			// with billing NULL fails. A NULL rate_type_KEY makes the inner AND UNKNOWN, and NOT
			// UNKNOWN stays UNKNOWN, so such a row passes.
			yield return (new CheckConstraint(
				"CK_Activity__billing_rate_type_KEY",
				"NOT([billing_rate_type_KEY] IS NULL AND [rate_type_KEY] = 2)",
				"[billing_rate_type_KEY] is required when [rate_type_KEY] is [rate_type_KEY=2]."));
			yield return (new CheckConstraint(
				"CK_Additional_Contact__child__contact_KEY",
				"[child__contact_KEY] <> [parent__contact_KEY]",
				"A <Contact> cannot be its own additional <Contact>."));
			// LEN already ignores trailing spaces and LTRIM removes leading ones, so a value made
			// only of spaces measures 0 and fails, while " a" measures 1 and passes.
			yield return (new CheckConstraint(
				"CK_Attachment__attachment_name",
				"LEN(LTRIM([attachment_name])) > 0",
				"[attachment_name] is required."));
			// LEN does not count trailing spaces. A 40-character value followed by padding still
			// measures 40 and passes; 39 characters plus one trailing space measures 39 and fails.
			yield return (new CheckConstraint(
				"CK_Attachment_Content__attachment_content_hash_code",
				"LEN([attachment_content_hash_code]) = 40",
				"[attachment_content_hash_code] must contain 40 characters."));
			// DATALENGTH counts bytes of the stored content, not characters. A 1024-byte blob
			// requires attachment_content_length to be exactly 1024; a NULL on either side is
			// UNKNOWN.
			yield return (new CheckConstraint(
				"CK_Attachment_Content__attachment_content_length",
				"DATALENGTH([attachment_content]) = [attachment_content_length]",
				"The length of the [attachment_content] must match the value of [attachment_content_length]."));
			// A biconditional: key 1 must have type 1, and type 1 is allowed only on key 1. Key 5
			// with type 1 fails, key 1 with type 2 fails, and key 5 with type 2 passes.
			yield return (new CheckConstraint(
				"CK_Benefit__benefit_type_KEY",
				"([benefit_type_KEY] = 1 AND [benefit_KEY] = 1) OR ([benefit_type_KEY] <> 1 AND [benefit_KEY] <> 1)",
				"Only the system-defined record can have [benefit_type_KEY=1]."));
			// Both parts must hold. Traced: use 0 with carryover 0 fails the second part, use 1
			// with carryover 0 passes, use 0 with carryover 3 passes, and carryover -1 fails the
			// first part whatever the flag.
			yield return (new CheckConstraint(
				"CK_Benefit__maximum_carryover",
				"([maximum_carryover] >= 0) AND ([use_maximum_carryover] = 1 OR [maximum_carryover] <> 0)",
				"[maximum_carryover] must be greater than or equal to 0. If [use_maximum_carryover] is not selected then [maximum_carryover] must be greater than 0."));
			yield return (new CheckConstraint(
				"CK_Benefit_Factor__factor",
				"[factor] >= 0",
				"[factor] must be greater than or equal to 0."));
			// Day ranges depend on the month. No year column takes part, so month 2 with day 29
			// always passes. Month 4 with day 31 and month 2 with day 30 match no branch and fail.
			// Month 13 also matches none; the next entry covers the month range on its own.
			yield return (new CheckConstraint(
				"CK_Benefit_Factor__to_day",
				@"
	([to_day] BETWEEN 1 AND 29 AND [to_month] IN (2) )
OR 	([to_day] BETWEEN 1 AND 30 AND [to_month] IN (4, 6, 9, 11) )
OR 	([to_day] BETWEEN 1 AND 31 AND [to_month] IN (1, 3, 5, 7, 8, 10, 12) )",
				"The values of [to_month] and [to_day] do not specify a valid date."));
			// BETWEEN includes both ends: 1 and 12 pass, 0 and 13 fail.
			yield return (new CheckConstraint(
				"CK_Benefit_Factor__to_month",
				"[to_month] BETWEEN 1 AND 12",
				"[to_month] must be between 1 and 12."));
			yield return (new CheckConstraint(
				"CK_Billing_Decision__invoice_KEY",
				"[invoice_KEY] = [ledger_entry_KEY]",
				"[invoice_KEY] must match [ledger_entry_KEY]."));
			// Exact equality with no tolerance, evaluated left to right as parenthesized. For bill
			// 100, discount 10, surcharge 5, sales tax 7.35 and service tax 2: 100 - 10 = 90, + 5
			// = 95, + 7.35 = 102.35, + 2 = 104.35. Invoiced must be 104.35; 104.34 fails.
			yield return (new CheckConstraint(
				"CK_Billing_Decision__invoiced",
				"[invoiced] = (((([bill_amount]-[discount])+[surcharge])+[sales_tax])+[service_tax])",
				"[invoiced] must be the total amount invoiced, including taxes and discounts. This is true even if the entry is non-billable."));
			// Same arithmetic shape as the invoiced check, applied to the collected columns:
			// collected must equal bill_amount_collected - discount_collected +
			// surcharge_collected + sales_tax_collected + service_tax_collected exactly.
			yield return (new CheckConstraint(
				"CK_Billing_Decision_Collection__collected",
				"[collected] = (((([bill_amount_collected]-[discount_collected])+[surcharge_collected])+[sales_tax_collected])+[service_tax_collected])",
				"[collected] is the total amount that this entry collects, including taxes and discounts."));
			// All-or-none over three columns. complexity set with complexity_event_date_utc NULL
			// satisfies neither group, because each group needs all three tests true, so the row
			// fails.
			yield return (new CheckConstraint(
				"CK_Client__complexity",
				@"
	(
		[complexity] IS NULL 
	AND [complexity_event_date_utc] IS NULL 
	AND [complexity_product_year] IS NULL
	) 
OR 
	(
		[complexity] IS NOT NULL 
	AND [complexity_event_date_utc] IS NOT NULL 
	AND [complexity_product_year] IS NOT NULL
	)
",
				"The values of [complexity], [complexity_event_date_utc] and [complexity_product_year] must all be entered or must all be blank."));
			// One-directional. date_left requires status 2, but status 2 with no date_left still
			// passes.
			yield return (new CheckConstraint(
				"CK_Client__date_left",
				"[date_left] IS NULL OR [client_status_KEY] = 2",
				"[client_status_KEY] must be [client_status_KEY=2] when [date_left] is not blank."));
			// Factory entries pass no predicate or message here, only the name and a two-character
			// string. Most pass "< " with a trailing space; the Staff_Benefit effective date, the
			// Staff_Target_Range dates, Valid_Date and two Schedule_Item whole-minute entries pass
			// "<=". Keep each string exactly as written, because the factory receives it verbatim.
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Client__date_left$date_only",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Client__date_opened",
				"< "));
			yield return (new CheckConstraint(
				"CK_Client__service_charge_KEY",
				"NOT([service_charge_KEY] IS NULL AND [assess_service_charge] = 1)",
				"[service_charge_KEY] is required when [assess_service_charge] is selected."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Client_Date_Cache__entry_date",
				"< "));
			// DateTimeWithinRange is the factory used for timestamp-style columns here, and every
			// one of its calls in this list passes "< ".
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_Client_Status_Event__event_date_utc",
				"< "));
			yield return (new CheckConstraint(
				"CK_Contact__contact_KEY",
				"[contact_KEY] > 0",
				"[contact_KEY] must be greater than 0."));
			// NOT applies to the LIKE predicate before AND combines. "Smith; J" fails on the
			// semicolon, and "   " fails because LTRIM leaves an empty string of length 0.
			yield return (new CheckConstraint(
				"CK_Contact__file_as$not_blank_and_no_semicolons",
				"NOT [file_as] LIKE '%;%' AND LEN(LTRIM([file_as])) > 0",
				"[file_as] is required and must not contain semicolons."));
			yield return (new CheckConstraint(
				"CK_Contact_Category__description$not_blank_and_no_semicolons",
				"NOT [description] LIKE '%;%' AND LEN(LTRIM([description])) > 0",
				"[description] is required and must not contain semicolons."));
			// Both present or both empty. Display "Jo" with email '' fails. The '=' comparison
			// pads with trailing spaces, so '  ' counts as equal to '' here. NULLs give UNKNOWN
			// and are not caught.
			yield return (new CheckConstraint(
				"CK_Contact_Email__display_as$not_blank",
				"([display_as] <> '' AND [email] <> '') OR ([display_as] = '' AND [email] = '')",
				"[email] and [display_as] must either both be entered or both be blank."));
			yield return (new CheckConstraint(
				"CK_Credit_Card__expiration_month",
				"[expiration_month] BETWEEN 1 AND 12",
				"[expiration_month] must be between 1 and 12."));
			// Inclusive range, so 1900 and 2099 pass and 2100 fails.
			yield return (new CheckConstraint(
				"CK_Credit_Card__expiration_year",
				"[expiration_year] BETWEEN 1900 AND 2099",
				"[expiration_year] must be between 1900 and 2099."));
			// Works with the next entry as a pair keyed on type 3. For type 3, this one passes
			// outright and the next limits length to 1–25. For any other type, the next passes
			// outright and this one limits length to 1–4000. Type 3 with length 30 fails the next
			// check; type 1 with length 30 passes both.
			yield return (new CheckConstraint(
				"CK_Custom_Field__length$non_number_type",
				"[custom_field_type_KEY] = 3 OR [length] BETWEEN 1 AND 4000",
				"[length] must be between 1 and 4000."));
			yield return (new CheckConstraint(
				"CK_Custom_Field__length$number_type",
				"[custom_field_type_KEY] <> 3 OR [length] BETWEEN 1 AND 25",
				"[length] must be between 1 and 25 when [custom_field_type_KEY] is [custom_field_type_KEY=3]."));
			yield return (new CheckConstraint(
				"CK_Custom_Field__scale",
				"[scale] BETWEEN 0 AND 10",
				"[scale] must be between 0 and 10."));
			yield return (new CheckConstraint(
				"CK_Custom_Field__sort",
				"[sort] > 0",
				"[sort] must be greater than 0."));
			yield return (new CheckConstraint(
				"CK_Custom_Value__custom_value_KEY",
				"[custom_value_KEY] > 0",
				"[custom_value_KEY] must be greater than 0."));
			// Only the property named 'Restricted Access' is limited. The case-sensitive collation
			// makes 'restricted' or 'Unrestricted' fail, while 'RESTRICTED' passes. Every other
			// property name passes regardless of value.
			yield return (new CheckConstraint(
				"CK_Database_Property__property_value",
				@"
	([property_name] = 'Restricted Access' AND [property_value] COLLATE Latin1_General_CS_AS IN ('UNRESTRICTED', 'ADMINISTRATORS', 'RESTRICTED'))
OR
	([property_name] NOT IN ('Restricted Access'))
		",
				"Only certain values are allowed for some properties."));
			yield return (new CheckConstraint(
				"CK_Digit__digit_KEY",
				"[digit_KEY] BETWEEN 0 AND 9",
				"[digit_KEY] must be between 0 and 9."));
			yield return (new CheckConstraint(
				"CK_Education_Credit__credit",
				"[credit] >= 0.00",
				"[credit] must be greater than or equal to zero."));
			// Compares the value with its own lowercase form under a case-sensitive collation.
			// Under a case-insensitive collation "A@x" would equal "a@x" and nothing would fail;
			// here "A@x" fails and "a@x" passes.
			yield return (new CheckConstraint(
				"CK_Email_Address__email_address$must_be_lower_case",
				"[email_address] COLLATE Latin1_General_CS_AS = LOWER([email_address]) COLLATE Latin1_General_CS_AS",
				"[email_address] must be stored in lower case."));
			yield return (new CheckConstraint(
				"CK_Engagement__billing_rate_type_KEY",
				"NOT([billing_rate_type_KEY] IS NULL AND [rate_type_KEY] = 2)",
				"[billing_rate_type_KEY] is required when [rate_type_KEY] is [rate_type_KEY=2]."));
			yield return (new CheckConstraint(
				"CK_Engagement__engagement_KEY",
				"[engagement_KEY] > 0",
				"[engagement_KEY] must be greater than 0."));
			// COALESCE maps a NULL method to 0, which is outside (1, 6), so the second branch
			// decides: activity must be NULL. Without it, "NULL IN (1, 6)" would be UNKNOWN and
			// the whole predicate could end UNKNOWN and let any activity through. Method 6 with
			// activity NULL fails; method 3 with activity 7 fails.
			yield return (new CheckConstraint(
				"CK_Engagement__recurring_bill__activity_KEY",
				@"
	(
		COALESCE([recurring_bill_method_KEY], 0) IN (1, 6)
	AND
		NOT [recurring_bill__activity_KEY] IS NULL
	)
OR
	(
		NOT COALESCE([recurring_bill_method_KEY], 0) IN (1, 6)
	AND
		[recurring_bill__activity_KEY] IS NULL
	)
",
				"[recurring_bill__activity_KEY] is required when [recurring_bill_method_KEY] is [recurring_bill_method_KEY=1] or [recurring_bill_method_KEY=6], otherwise [recurring_bill__activity_KEY] must be blank."));
			// Same pairing as the activity entry above, applied to the staff column: methods 1 and
			// 6 require a staff key, and all others, including NULL coalesced to 0, require NULL.
			yield return (new CheckConstraint(
				"CK_Engagement__recurring_bill__staff_KEY",
				@"
	(
		COALESCE([recurring_bill_method_KEY], 0) IN (1, 6) 
	AND 
		[recurring_bill__staff_KEY] IS NOT NULL 
	)
OR 
	(
		NOT COALESCE([recurring_bill_method_KEY], 0) IN (1, 6) 
	AND 
		[recurring_bill__staff_KEY] IS NULL
	)
",
				"[recurring_bill__staff_KEY] is required when [recurring_bill_method_KEY] is [recurring_bill_method_KEY=1] or [recurring_bill_method_KEY=6], otherwise [recurring_bill__staff_KEY] must be blank."));
			// Here COALESCE defaults to 2, so a NULL method is treated like method 2 and forces
			// amount 0. Method NULL with amount 50 fails, method 2 with amount 0 passes, and
			// method 1 with amount 50 passes through the second branch.
			yield return (new CheckConstraint(
				"CK_Engagement__recurring_bill_amount",
				@"
	(
		COALESCE([recurring_bill_method_KEY], 2) = 2 
	AND
		[recurring_bill_amount] = 0 
	)
OR 
	(
		NOT COALESCE([recurring_bill_method_KEY], 2) = 2 
	)
",
				"[recurring_bill_amount] must be 0 if [recurring_bill_method_KEY] is blank or [recurring_bill_method_KEY=2]."));
			// T-SQL evaluates AND before OR, so without parentheses this reads "(both NULL) OR
			// (both NOT NULL)". Key set with method NULL fails.
			yield return (new CheckConstraint(
				"CK_Engagement__recurring_bill_method_KEY",
				"[recurring_bill_KEY] IS NULL AND [recurring_bill_method_KEY] IS NULL OR [recurring_bill_KEY] IS NOT NULL AND [recurring_bill_method_KEY] IS NOT NULL",
				"[recurring_bill_KEY] and [recurring_bill_method_KEY] must both be entered or must both be blank."));
			yield return (new CheckConstraint(
				"CK_Feed_Portlet__feed_portlet_KEY",
				"[feed_portlet_KEY] = [custom_portlet_KEY]",
				"[feed_portlet_KEY] must match the value of [custom_portlet_KEY]."));
			yield return (new CheckConstraint(
				"CK_Filter__description",
				"[description] <> ''",
				"[description] is required."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm__benefit_year_begin_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm__benefit_year_end_date",
				"< "));
			// Inclusive range 0–2: a value of 3 fails.
			yield return (new CheckConstraint(
				"CK_Firm__currency_decimal_digits",
				"[currency_decimal_digits] BETWEEN 0 AND 2",
				"[currency_decimal_digits] must be between 0 and 2."));
			// LEN ignores trailing spaces, so a symbol made only of spaces measures 0 and fails.
			yield return (new CheckConstraint(
				"CK_Firm__currency_symbol",
				"LEN([currency_symbol]) > 0",
				"[currency_symbol] is required."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm__period_begin_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm__period_end_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Firm__service_charge_KEY",
				"NOT([service_charge_KEY] IS NULL AND [assess_service_charge] = 1)",
				"[service_charge_KEY] is required when [assess_service_charge] is selected."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm__year_begin_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm__year_end_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Firm_Date__ending_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice__approved_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice__billed_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice__due_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice__fiscal_year_end",
				"< "));
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_Integration_Invoice__integration_date_utc",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice__invoice_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice__posted_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Integration_Invoice_Prior_Payment__payment_date",
				"< "));
			// Every literal and the column use the case-sensitive collation, so only the exact
			// spellings pass: "Cc" passes, while "cc" and "CC" fail.
			yield return (new CheckConstraint(
				"CK_Interaction_Email_Address__email_address_field",
				@"[email_address_field] COLLATE Latin1_General_CS_AS IN (
	'From'  COLLATE Latin1_General_CS_AS,
	'Bcc' COLLATE Latin1_General_CS_AS,
	'Cc'  COLLATE Latin1_General_CS_AS,
	'To'  COLLATE Latin1_General_CS_AS)",
				"[email_address_field] must be From, Bcc, Cc or To."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Invoice__billed_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Invoice__due_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Invoice__invoice_KEY",
				"[invoice_KEY] = [ledger_entry_KEY]",
				"[invoice_KEY] must match the value of [ledger_entry_KEY]."));
			// Exactly two allowed literals; any other single value, including an empty string,
			// fails.
			yield return (new CheckConstraint(
				"CK_Last_Table_Modification__action",
				"[action] = 'U' OR [action] = 'D'",
				"[action] must be U for Update or D for Delete."));
			yield return (new CheckConstraint(
				"CK_Ledger_Entry__approved__staff_KEY",
				"[approved_date] IS NULL AND [approved__staff_KEY] IS NULL OR [approved_date] IS NOT NULL AND [approved__staff_KEY] IS NOT NULL",
				"[approved_date] and [approved__staff_KEY] must both be entered or must both be blank."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Ledger_Entry__approved_date",
				"< "));
			// The two branches overlap for type 13. NULL is allowed for types 1, 2 and 13, and
			// non-NULL for every type except 1 and 2, so type 13 accepts either. Type 4 with NULL
			// fails, and type 1 with bank 3 fails.
			yield return (new CheckConstraint(
				"CK_Ledger_Entry__bank_account_KEY",
				"([bank_account_KEY] IS NULL AND [ledger_entry_type_KEY] IN (1, 2, 13)) OR ([bank_account_KEY] IS NOT NULL AND [ledger_entry_type_KEY] NOT IN (1, 2))",
				"[bank_account_KEY] is required unless [ledger_entry_type_KEY] is [ledger_entry_type_KEY=1], [ledger_entry_type_KEY=2] or [ledger_entry_type_KEY=13], and it must be blank for [ledger_entry_type_KEY=1] and [ledger_entry_type_KEY=2]."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Ledger_Entry__control_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Ledger_Entry__entry_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Ledger_Entry__entry_number",
				"[entry_number] >= 0",
				"[entry_number] must be greater than or equal to 0."));
			// Reads as "subtype 2 requires amount 0". Subtype 2 with amount 10 fails, subtype 2
			// with amount 0 passes, and subtype 1 with any amount passes.
			yield return (new CheckConstraint(
				"CK_Ledger_Entry__ledger_entry_subtype_KEY",
				"[ledger_entry_subtype_KEY] <> 2 OR [amount] = 0",
				"[ledger_entry_subtype_KEY] must not be [ledger_entry_subtype_KEY=2] when [amount] is 0."));
			// A whitelist of pairs. Type 1 allows subtypes 1, 2 and 14–18. Each of types 2–12
			// allows exactly the subtype one higher, for example 5 with 6. Type 13 allows 19. Type
			// 5 with subtype 5 matches no pair and fails.
			yield return (new CheckConstraint(
				"CK_Ledger_Entry__ledger_entry_type_KEY",
				"([ledger_entry_type_KEY] = 1 AND [ledger_entry_subtype_KEY] IN (1, 2, 14, 15, 16, 17, 18)) OR ([ledger_entry_type_KEY] = 2 AND [ledger_entry_subtype_KEY] = 3) OR ([ledger_entry_type_KEY] = 3 AND [ledger_entry_subtype_KEY] = 4) OR ([ledger_entry_type_KEY] = 4 AND [ledger_entry_subtype_KEY] = 5) OR ([ledger_entry_type_KEY] = 5 AND [ledger_entry_subtype_KEY] = 6) OR ([ledger_entry_type_KEY] = 6 AND [ledger_entry_subtype_KEY] = 7) OR ([ledger_entry_type_KEY] = 7 AND [ledger_entry_subtype_KEY] = 8) OR ([ledger_entry_type_KEY] = 8 AND [ledger_entry_subtype_KEY] = 9) OR ([ledger_entry_type_KEY] = 9 AND [ledger_entry_subtype_KEY] = 10) OR ([ledger_entry_type_KEY] = 10 AND [ledger_entry_subtype_KEY] = 11) OR ([ledger_entry_type_KEY] = 11 AND [ledger_entry_subtype_KEY] = 12) OR ([ledger_entry_type_KEY] = 12 AND [ledger_entry_subtype_KEY] = 13) OR ([ledger_entry_type_KEY] = 13 AND [ledger_entry_subtype_KEY] = 19)",
				"Unsupported combination of [ledger_entry_type_KEY] and [ledger_entry_subtype_KEY]."));
			// Posting requires approval. With both posted columns NULL the row passes; if either
			// posted column is set, all four of approved date, approved staff, posted date and
			// posted staff must be set. Posted set with approved_date NULL fails.
			yield return (new CheckConstraint(
				"CK_Ledger_Entry__posted__staff_KEY",
				"[posted_date] IS NULL AND [posted__staff_KEY] IS NULL OR [approved__staff_KEY] IS NOT NULL AND [approved_date] IS NOT NULL AND [posted_date] IS NOT NULL AND [posted__staff_KEY] IS NOT NULL",
				"[posted_date] and [posted__staff_KEY] must both be blank or [approved_date], [approved__staff_KEY], [posted_date] and [posted__staff_KEY] must all be entered."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Ledger_Entry__posted_date",
				"< "));
			// A self-application is allowed only with zero amount. from 8 to 8 with 0 passes, and
			// with 25 fails.
			yield return (new CheckConstraint(
				"CK_Ledger_Entry_Application__to__ledger_entry_KEY",
				"[applied_amount] = 0 OR [to__ledger_entry_KEY] <> [from__ledger_entry_KEY]",
				"[to__ledger_entry_KEY] must not be the same value as [from__ledger_entry_KEY] unless [applied_amount] is 0."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Observed_Holiday__holiday_date",
				"< "));
			// Exclusive pairing on type 3. Type 3 without expiration_date fails, and type 2 with
			// an expiration_date fails.
			yield return (new CheckConstraint(
				"CK_Portal_User__portal_user_type_KEY",
				"([expiration_date] IS NOT NULL AND [portal_user_type_KEY] = 3) OR ([expiration_date] IS NULL AND [portal_user_type_KEY] <> 3)",
				"[expiration_date] is required if [portal_user_type_KEY] is [portal_user_type_KEY=3], otherwise [expiration_date] must be blank."));
			// Passes only when the function called with the listed alphanumeric characters and an
			// empty string returns [code] unchanged.
			yield return (new CheckConstraint(
				"CK_Privilege__code",
				"dbo.sf_Replace_Invalid_Characters([code], N'0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ', N'') = [code]",
				"[code] can only contain 0-9a-zA-Z."));
			// AND binds before OR, giving "parent <> self OR (both 0)". Key 0 with parent 0
			// passes, key 5 with parent 5 fails, and key 5 with parent 0 passes.
			yield return (new CheckConstraint(
				"CK_Privilege__parent__privilege_KEY",
				"[parent__privilege_KEY] <> [privilege_KEY] OR [privilege_KEY] = 0 AND [parent__privilege_KEY] = 0",
				"[parent__privilege_KEY] must not be the same value as [privilege_KEY] unless both are zero."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Project__actual_complete_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Project__actual_start_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Project__extension_number",
				"[extension_number] >= 0",
				"[extension_number] must be greater than or equal to 0."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Project__original_due_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Project__project_number",
				"[project_number] >= 0",
				"[project_number] must be greater than or equal to 0."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Project__received_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Project_Extension__due_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Project_Extension__extension_number",
				"[extension_number] >= 0",
				"[extension_number] must be greater than or equal to 0."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Project_Extension__original_due_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Project_Template__project_template_KEY",
				"[project_template_KEY] > 0",
				"[project_template_KEY] must be greater than 0."));
			// Negative values are rejected except exactly -1.00. -1 passes, -0.5 and -2 fail, and
			// 0 passes.
			yield return (new CheckConstraint(
				"CK_Project_Template_Assignment__budgeted_hours",
				"[budgeted_hours] >= 0.00 OR [budgeted_hours] = -1.00",
				"[budgeted_hours] be greater than or equal to zero, or -1.00 (to indicate assignment only without a budget.)"));
			yield return (new CheckConstraint(
				"CK_Project_Template_Extension__extension_number",
				"[extension_number] > 0",
				"[extension_number] must be greater than 0."));
			yield return (new CheckConstraint(
				"CK_Report_Definition__parent__report_definition_KEY",
				"[parent__report_definition_KEY] <> [report_definition_KEY]",
				"A subreport cannot point to itself as the parent report."));
			// Exactly one of the two must be set. The first clause rejects both set, for example
			// report 4 with invoice 9, and the second rejects both NULL.
			yield return (new CheckConstraint(
				"CK_Report_Definition_Update_List__report_definition_KEY",
				"([report_definition_KEY] IS NULL OR [invoice_KEY] IS NULL) AND NOT ([report_definition_KEY] IS NULL AND [invoice_KEY] IS NULL)",
				"Either [report_definition_KEY] or [invoice_KEY] is required."));
			yield return (new CheckConstraint(
				"CK_Report_Image__hash_code",
				"LEN([hash_code]) = 40",
				"[hash_code] must contain 40 characters."));
			// 32 * 24 * 60 = 46080, so 46080 minutes passes and 46081 fails; 0 passes.
			yield return (new CheckConstraint(
				"CK_Schedule_Entry__schedule_entry_duration",
				"[schedule_entry_duration] BETWEEN 0 AND (32 * 24 * 60)",
				"[schedule_entry_duration] must be between 0 minutes and 32 days."));
			// The upper bound is the same row's duration. With duration 60, scheduled 60 passes
			// and 61 fails.
			yield return (new CheckConstraint(
				"CK_Schedule_Entry__schedule_entry_scheduled",
				"[schedule_entry_scheduled] BETWEEN 0 AND [schedule_entry_duration]",
				"[schedule_entry_scheduled] must be between 0 and [schedule_entry_duration]."));
			// Seconds and milliseconds must both be 0, so a start at 09:15:30 fails and 09:15:00
			// passes.
			yield return (new CheckConstraint(
				"CK_Schedule_Entry__schedule_entry_start_utc$minutes_only",
				"DATEPART(second, [schedule_entry_start_utc]) = 0 AND DATEPART(millisecond, [schedule_entry_start_utc]) = 0",
				"[schedule_entry_start_utc] must be whole minutes."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__activity_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] IN (1, 4, 5, 7) AND [activity_KEY] IS NOT NULL)",
				"[activity_KEY] must be blank when [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=4], [schedule_item_type_KEY=5] or [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__approved__staff_KEY",
				"[approved_date] IS NULL AND [approved__staff_KEY] IS NULL OR [approved_date] IS NOT NULL AND [approved__staff_KEY] IS NOT NULL",
				"[approved_date] and [approved__staff_KEY] must both be entered or must both be blank."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__approved__staff_KEY$not_allowed",
				"NOT([approved__staff_KEY] IS NOT NULL AND ([scheduled_benefit_status_KEY] IS NULL OR [scheduled_benefit_status_KEY] <> 2))",
				"[approved__staff_KEY] must be blank unless [scheduled_benefit_status_KEY] is [scheduled_benefit_status_KEY=2]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__approved__staff_KEY$required",
				"NOT([schedule_item_type_KEY] = 4 AND [scheduled_benefit_status_KEY] = 2 AND [approved__staff_KEY] IS NULL)",
				"[approved__staff_KEY] is required when [scheduled_benefit_status_KEY] is [scheduled_benefit_status_KEY=2]."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Schedule_Item__approved_date",
				"< "));
			// Passes when the item is all-day, when the span is at least 1440 minutes (24 * 60),
			// or when hours times 60, rounded to whole minutes, equals the span. For 09:00 to
			// 10:30 the span is 90: hours 1.5 gives 90 and passes, while 1.49 gives 89.4, rounds
			// to 89 and fails. DATEDIFF counts minute boundaries crossed.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__budgeted_hours",
				@"[is_all_day_event] = 1 
OR
	DATEDIFF(MINUTE, [target_start_date_utc], [target_complete_date_exclusive_utc]) >= 1440 
OR 
	ROUND([budgeted_hours]*60.00, 0) = DATEDIFF(MINUTE, [target_start_date_utc], [target_complete_date_exclusive_utc])",
				"[budgeted_hours] must match the duration between [target_start_date_utc] and [target_complete_date_exclusive_utc] unless the duration is at least 24 hours."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__client_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] IN (4, 7) AND [client_KEY] IS NOT NULL)",
				"[client_KEY] must be blank when [schedule_item_type_KEY] is [schedule_item_type_KEY=4] or [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__client_KEY$required",
				"NOT([schedule_item_type_KEY] IN (1, 2) AND [client_KEY] IS NULL)",
				"[client_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=1] or [schedule_item_type_KEY=2]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__cost",
				"[cost] >= 0.00",
				"[cost] must be greater than or equal to zero."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__cost$not_allowed",
				"NOT([schedule_item_type_KEY] <> 7 AND [cost] > 0)",
				"[cost] must be 0 unless [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			// For types 1–3 only hour and minute are tested, so a value at midnight passes;
			// seconds are not part of this expression. Types 4–7 pass whatever the time.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__current_due_date_exclusive_utc",
				@"		
	[schedule_item_type_KEY] NOT IN (1, 2, 3)
OR
	(
		DATEPART(hour, [current_due_date_exclusive_utc]) = 0
	AND
		DATEPART(minute, [current_due_date_exclusive_utc]) = 0
	)
",
				"[current_due_date_exclusive_utc] must be a date only when [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=2] or [schedule_item_type_KEY=3], otherwise whole minutes are allowed."));
			yield return (CheckConstraint.MinutesOnlyWithinRange(
				"CK_Schedule_Item__current_due_date_exclusive_utc$whole_minutes",
				"<="));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__education_delivery_format_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] <> 7 AND [education_delivery_format_KEY] IS NOT NULL)",
				"[education_delivery_format_KEY] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__education_delivery_format_KEY$required",
				"NOT([schedule_item_type_KEY] = 7 AND [education_delivery_format_KEY] IS NULL)",
				"[education_delivery_format_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__education_sponsor_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] <> 7 AND [education_sponsor_KEY] IS NOT NULL)",
				"[education_sponsor_KEY] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__education_sponsor_KEY$required",
				"NOT([schedule_item_type_KEY] = 7 AND [education_sponsor_KEY] IS NULL)",
				"[education_sponsor_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__engagement_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] IN (4, 5, 7) AND [engagement_KEY] IS NOT NULL)",
				"[engagement_KEY] must be blank when [schedule_item_type_KEY] is [schedule_item_type_KEY=4], [schedule_item_type_KEY=5] or [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__engagement_KEY$required",
				"NOT([schedule_item_type_KEY] IN (1, 2) AND [engagement_KEY] IS NULL)",
				"[engagement_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=1] or [schedule_item_type_KEY=2]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__instructor$not_allowed",
				"NOT([schedule_item_type_KEY] <> 7 AND [instructor] <> '')",
				"[instructor] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			// Exhaustive over types 1–7: types 1–3 need is_all_day_event 1, and types 4–7 need 0.
			// A type outside 1–7 matches neither branch and fails.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__is_all_day_event",
				@"
	([schedule_item_type_KEY] IN (1, 2, 3) AND [is_all_day_event] = 1)
OR
	([schedule_item_type_KEY] IN (4, 5, 6, 7) AND [is_all_day_event] = 0)
		",
				"[is_all_day_event] must be checked when [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=2] or [schedule_item_type_KEY=3], otherwise [is_all_day_event] must be unchecked."));
			// is_open must equal a derived bit. The CASE yields 0 when tracking is 998 or 999, or
			// either status is 3, and 1 otherwise. With tracking 5 and both statuses NULL, each
			// WHEN test is UNKNOWN, not true, so the ELSE gives 1 and is_open must be 1. With
			// tracking 998, is_open must be 0.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__is_open",
				@"ISNULL(CONVERT(bit, CASE WHEN
	tracking_description_KEY IN (999, 998)
OR	scheduled_benefit_status_KEY = 3
OR	scheduled_phone_call_status_KEY = 3
THEN 0 ELSE 1 END), 1) = [is_open]",
				"[is_open] can only be false when [tracking_description_KEY] is [tracking_description_KEY=998] or [tracking_description_KEY=999], when [scheduled_benefit_status_KEY] is [scheduled_benefit_status_KEY=3], or when [scheduled_phone_call_status_KEY] is [scheduled_phone_call_status_KEY=3]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__location$not_allowed",
				"NOT([schedule_item_type_KEY] <> 7 AND [location] <> '')",
				"[location] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=7]."));
			// A series is allowed only for types 1, 3, 5 and 6. Type 2 with a series fails.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__schedule_item_series_KEY$series_not_allowed",
				"[schedule_item_series_KEY] IS NULL OR [schedule_item_type_KEY] IN (1, 3, 5, 6)",
				"Only a <ScheduleItem> of type <Project>, <Meeting>, <ScheduledPhoneCall> and <ToDo> may belong to a series."));
			// Pairs with the previous entry: type 1 must have a series, so for type 1 the series
			// column is both allowed and required.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__schedule_item_series_KEY$series_required",
				"NOT([schedule_item_type_KEY] = 1 AND [schedule_item_series_KEY] IS NULL)",
				"A <Project> must belong to a series."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__schedule_item_type_KEY",
				"[schedule_item_type_KEY] BETWEEN 1 AND 7",
				"[schedule_item_type_KEY] must be between 1 and 7."));
			// "NOT IN (4)" with one value is the same test as "<> 4": any non-4 type with a status
			// fails. The next entry requires a status for type 4.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__scheduled_benefit_status_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] NOT IN (4) AND [scheduled_benefit_status_KEY] IS NOT NULL)",
				"[scheduled_benefit_status_KEY] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=4]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__scheduled_benefit_status_KEY$required",
				"NOT([schedule_item_type_KEY] IN (4) AND [scheduled_benefit_status_KEY] IS NULL)",
				"[scheduled_benefit_status_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=4]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__scheduled_phone_call_status_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] NOT IN (5) AND [scheduled_phone_call_status_KEY] IS NOT NULL)",
				"[scheduled_phone_call_status_KEY] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=5]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__scheduled_phone_call_status_KEY$required",
				"NOT([schedule_item_type_KEY] IN (5) AND [scheduled_phone_call_status_KEY] IS NULL)",
				"[scheduled_phone_call_status_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=5]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__staff_qualifications__filter_KEY",
				@"
	[staff_qualifications__filter_KEY] IS NULL
OR
	[schedule_item_type_KEY] IN (1, 2, 3, 5)
",
				"[staff_qualifications__filter_KEY] must be blank unless [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=2], [schedule_item_type_KEY=3] or [schedule_item_type_KEY=5]."));
			// A NULL completion date satisfies the first branch outright. Otherwise it follows the
			// midnight-only rule for types 1–3 used by the due-date entry.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__target_complete_date_exclusive_utc",
				@"
	[target_complete_date_exclusive_utc] IS NULL
OR
	(
		[schedule_item_type_KEY] NOT IN (1, 2, 3)
	OR
		(
			DATEPART(hour, [target_complete_date_exclusive_utc]) = 0
		AND
			DATEPART(minute, [target_complete_date_exclusive_utc]) = 0
		)
	)
",
				"[target_complete_date_exclusive_utc] must be a date only when [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=2] or [schedule_item_type_KEY=3], otherwise whole minutes are allowed."));
			// Equal values pass, allowing a zero-length span. A NULL on either side is UNKNOWN and
			// not rejected.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__target_complete_date_exclusive_utc$conflicts_with_target_start_date_utc",
				"[target_complete_date_exclusive_utc] >= [target_start_date_utc]",
				"[target_complete_date_exclusive_utc] must be on or after [target_start_date_utc]."));
			// Together with the start-date required entry below, types 1 and 2 are the only types
			// that may leave the target dates NULL.
			yield return (new CheckConstraint(
				"CK_Schedule_Item__target_complete_date_exclusive_utc$required",
				"[target_complete_date_exclusive_utc] IS NOT NULL OR [schedule_item_type_KEY] IN (1, 2)",
				"[target_complete_date_exclusive_utc] is required unless [schedule_item_type_KEY] is [schedule_item_type_KEY=1] or [schedule_item_type_KEY=2]."));
			yield return (CheckConstraint.MinutesOnlyWithinRange(
				"CK_Schedule_Item__target_complete_date_exclusive_utc$whole_minutes",
				"<="));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__target_start_date_utc",
				@"
	[target_start_date_utc] IS NULL
OR
	(
		[schedule_item_type_KEY] NOT IN (1, 2, 3)
	OR
		(
			DATEPART(hour, [target_start_date_utc]) = 0
		AND
			DATEPART(minute, [target_start_date_utc]) = 0
		)
	)
",
				"[target_start_date_utc] must be a date only when [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=2] or [schedule_item_type_KEY=3], otherwise whole minutes are allowed."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__target_start_date_utc$required",
				"[target_start_date_utc] IS NOT NULL OR [schedule_item_type_KEY] IN (1, 2)",
				"[target_start_date_utc] is required unless [schedule_item_type_KEY] is [schedule_item_type_KEY=1] or [schedule_item_type_KEY=2]."));
			// Unlike the two earlier whole-minute entries, which pass "<=", this one passes "< ".
			yield return (CheckConstraint.MinutesOnlyWithinRange(
				"CK_Schedule_Item__target_start_date_utc$whole_minutes",
				"< "));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__tracking_description_KEY$not_allowed",
				"NOT([schedule_item_type_KEY] IN (4, 5, 6, 7) AND [tracking_description_KEY] IS NOT NULL)",
				"[tracking_description_KEY] must be blank when [schedule_item_type_KEY] is [schedule_item_type_KEY=4], [schedule_item_type_KEY=5], [schedule_item_type_KEY=6] or [schedule_item_type_KEY=7]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item__tracking_description_KEY$required",
				"NOT([schedule_item_type_KEY] IN (1, 2, 3) AND [tracking_description_KEY] IS NULL)",
				"[tracking_description_KEY] is required when [schedule_item_type_KEY] is [schedule_item_type_KEY=1], [schedule_item_type_KEY=2] or [schedule_item_type_KEY=3]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Assignment__budgeted_hours",
				"[budgeted_hours] >= 0.00 OR [budgeted_hours] = -1.00",
				"[budgeted_hours] must be greater than or equal to zero, or -1.00 to indicate assignment only without a budget."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Assignment__schedule_item_assignment_rank",
				"[schedule_item_assignment_rank] BETWEEN 1 AND 999999999",
				"[schedule_item_assignment_rank] must be between 1 and 999999999."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Schedule_Item_Budget_Remaining_Entry__entry_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Budget_Remaining_Entry__schedule_item_budget_remaining_entry_KEY",
				"[schedule_item_budget_remaining_entry_KEY] >= 0",
				"[schedule_item_budget_remaining_entry_KEY] must be greater than or equal to 0."));
			// Both parts must hold. The upper bound cannot precede the lower one, and the span is
			// capped at 46080 minutes, so exactly 32 days passes and one minute more fails.
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Date_Index__upper_date_utc",
				"[lower_date_utc] <= [upper_date_utc] AND DATEDIFF(MINUTE, [lower_date_utc], [upper_date_utc]) <= (32 * 24 * 60)",
				"The duration of each entry must be between 0 minutes and 32 days."));
			// Method 1000 needs a date; any other method leaves the date free.
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Series__expiration_date_utc",
				@"NOT ([expiration_date_utc] IS NULL AND [recurrence_expiration_method_KEY] = 1000)",
				@"[expiration_date_utc] is required when [recurrence_expiration_method_KEY] is [recurrence_expiration_method_KEY=1000]"));
			// With method 999, 0 or a negative count fails and 1 passes. Other methods allow any
			// count.
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Series__expiration_occurrences",
				@"NOT ([expiration_occurrences] <= 0 AND [recurrence_expiration_method_KEY] = 999)",
				@"[expiration_occurrences] must be greater than zero when [recurrence_expiration_method_KEY] is [recurrence_expiration_method_KEY=999]."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Series__generate_calendar_entries_from_project",
				"[generate_calendar_entries_from_project] = 0 OR ([generate_calendar_entries_from_project] = 1 AND [generate_assigned_from_project] = 1)",
				"[generate_calendar_entries_from_project] can only be selected when [generate_assigned_from_project] is selected."));
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Series__recurrence_expiration_method_KEY",
				"NOT ([recurrence_expiration_method_KEY] = 998 AND [recurrence_generation_method_KEY] = 997)",
				"[recurrence_generation_method_KEY] must not be [recurrence_generation_method_KEY=997] when [recurrence_expiration_method_KEY] is [recurrence_expiration_method_KEY=998]."));
			// An empty rule forces generation method 1000. Because '=' and '<>' pad trailing
			// spaces, a rule of only spaces also counts as empty.
			yield return (new CheckConstraint(
				"CK_Schedule_Item_Series__recurrence_generation_method_KEY",
				"([recurrence_rule] <> '') OR ([recurrence_generation_method_KEY] = 1000)",
				"[recurrence_generation_method_KEY] must be [recurrence_generation_method_KEY=1000] when there isn't a [recurrence_rule] (no recurrence)."));
			// LEN excludes trailing spaces, so the 1024th character must be a non-space for the
			// value to measure 1024.
			yield return (new CheckConstraint(
				"CK_Security_Group__privilege_data",
				"LEN([privilege_data]) = 1024",
				"[privilege_data] must contain 1024 characters."));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__activity_KEY",
				"([activity_KEY] IS NULL AND [activity__activity_class_KEY] IS NULL AND [activity__activity_method_KEY] IS NULL) OR ([activity_KEY] IS NOT NULL AND [activity__activity_class_KEY] IS NOT NULL AND [activity__activity_method_KEY] IS NOT NULL)",
				"[activity_KEY], [activity__activity_class_KEY] and [activity__activity_method_KEY] must all be entered or must all be blank."));
			// All three values must share a sign, and zero fits either branch. Units 2, amount
			// 150, calculated 150 passes. Units -2, amount -150, calculated -150 passes. Units 2
			// with amount -150 fails both branches, and all zeros pass.
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__amount",
				@"
(
	([units] >= 0.00 AND [amount] >= 0.00 AND [calculated_amount] >= 0.00)
OR
	([units] <= 0.00 AND [amount] <= 0.00 AND [calculated_amount] <= 0.00)
)
",
				"[units], [calculated_amount] and [amount] must all have the same sign or or be zero."));
			// Approval fields may be set only when every listed column, from staff and sheet date
			// through amounts, is non-NULL. Approved while unit_price is NULL fails; both approval
			// fields NULL always passes.
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__approved__staff_KEY",
				"[approved_date] IS NULL AND [approved__staff_KEY] IS NULL OR [staff_KEY] IS NOT NULL AND [sheet_date] IS NOT NULL AND [client_KEY] IS NOT NULL AND [engagement_KEY] IS NOT NULL AND [activity_KEY] IS NOT NULL AND [entry_date] IS NOT NULL AND [units] IS NOT NULL AND [unit_cost] IS NOT NULL AND [unit_price] IS NOT NULL AND [amount] IS NOT NULL AND [calculated_amount] IS NOT NULL AND [approved_date] IS NOT NULL AND [approved__staff_KEY] IS NOT NULL",
				"[approved__staff_KEY] must be blank unless the entry is complete and has no running timers."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Sheet_Entry__approved_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__calculated_amount",
				"[calculated_amount] IS NULL AND [amount] IS NULL OR [calculated_amount] IS NOT NULL AND [amount] IS NOT NULL",
				"[amount] and [calculated_amount] must both be entered or must both be blank."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Sheet_Entry__entry_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__posted__staff_KEY",
				"[posted_date] IS NULL AND [posted__staff_KEY] IS NULL OR [approved_date] IS NOT NULL AND [posted_date] IS NOT NULL AND [posted__staff_KEY] IS NOT NULL",
				"[posted_date] and [posted__staff_KEY] must both be blank or [approved_date], [approved__staff_KEY], [posted_date] and [posted__staff_KEY] must all be entered."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Sheet_Entry__posted_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__project__schedule_item_KEY",
				"([project_KEY] IS NULL AND [project__schedule_item_KEY] IS NULL) OR ([project_KEY] IS NOT NULL AND [project__schedule_item_KEY] IS NOT NULL)",
				"[project_KEY] and [project__schedule_item_KEY] must both be entered or must both be blank."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Sheet_Entry__sheet_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__sheet_entry_KEY",
				"[sheet_entry_KEY] > 0",
				"[sheet_entry_KEY] must be greater than zero."));
			// Three overlapping branches. Types 2 and 3 need all three values to be exactly zero.
			// Types 1 and 4–8 may be all non-negative. Types 1 and 5–8 may also be all
			// non-positive. So type 4 with units -1 matches no branch and fails, and type 1
			// accepts either sign.
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__sheet_entry_type_KEY",
				@"(
	(
		[sheet_entry_type_KEY] IN (2, 3)
	AND [amount] = 0.00 
	AND [calculated_amount] = 0.00
	AND [units] = 0.00
	)
OR
	(
		[sheet_entry_type_KEY] IN (1, 4, 5, 6, 7, 8)
	AND [amount] >= 0.00 
	AND [calculated_amount] >= 0.00
	AND [units] >= 0.00
	)
OR
	(
		[sheet_entry_type_KEY] IN (1, 5, 6, 7, 8)
	AND [amount] <= 0.00 
	AND [calculated_amount] <= 0.00
	AND [units] <= 0.00
	)
)",
				"[sheet_entry_type_KEY=2] and [sheet_entry_type_KEY=3] records must have [amount], [calculated_amount] and [units] set to zero since these are only placeholders used by billing. Timer records must have [amount], [calculated_amount] and [units] greater than or equal to zero. All kinds must have [amount] and [units] be the same sign or zero."));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__task__schedule_item_KEY",
				"([task_KEY] IS NULL AND [task__schedule_item_KEY] IS NULL) OR ([task_KEY] IS NOT NULL AND [task__schedule_item_KEY] IS NOT NULL)",
				"[task_KEY] and [task__schedule_item_KEY] must both be entered or must both be blank."));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__task_KEY",
				"[task_KEY] IS NULL OR ([task_KEY] IS NOT NULL AND [project_KEY] IS NOT NULL)",
				"[task_KEY] must be blank unless [project_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__unit_cost",
				"[unit_cost] >= 0.00",
				"[unit_cost] must be greater than or equal to zero."));
			yield return (new CheckConstraint(
				"CK_Sheet_Entry__unit_price",
				"[unit_price] >= 0.00",
				"[unit_price] must be greater than or equal to zero."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff__date_certified",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff__date_education_met",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff__date_exam_passed",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff__date_experience_met",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff__date_hired",
				"< "));
			yield return (new CheckConstraint(
				"CK_Staff__date_left",
				"[date_left] IS NULL OR [staff_status_KEY] = 2",
				"[staff_status_KEY] must be [staff_status_KEY=2] when [date_left] is not blank."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff__date_left$date_only",
				"< "));
			yield return (new CheckConstraint(
				"CK_Staff_Benefit__active",
				"[active] = 0 OR [effective_date] IS NOT NULL",
				"[effective_date] is required when [active]."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Benefit__effective_date",
				"<="));
			yield return (new CheckConstraint(
				"CK_Staff_Benefit__staff_benefit_KEY",
				"[staff_benefit_KEY] > 0",
				"[staff_benefit_KEY] must be greater than zero."));
			// Type 1 accepts any hours. Types 2 and 4 need negative hours, and type 3 needs zero
			// or more. So 0 hours passes for types 1 and 3 only: type 2 with 0 fails.
			yield return (new CheckConstraint(
				"CK_Staff_Benefit_Entry__benefit_entry_type_KEY",
				@"
   ([benefit_entry_type_KEY] = 1)
OR ([benefit_entry_type_KEY] = 2 AND [hours] < 0) 
OR ([benefit_entry_type_KEY] = 3 AND [hours] >= 0) 
OR ([benefit_entry_type_KEY] = 4 AND [hours] < 0)",
				"[hours] must be at least 0 when [benefit_entry_type_KEY] is [benefit_entry_type_KEY=3] and [hours] must be less than 0 when [benefit_entry_type_KEY] is [benefit_entry_type_KEY=2] or [benefit_entry_type_KEY=4]."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Benefit_Entry__entry_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Benefit_Entry__sheet_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Staff_Benefit_Entry__staff_benefit_entry_KEY",
				"[staff_benefit_entry_KEY] > 0",
				"[staff_benefit_entry_KEY] must be greater than zero."));
			yield return (CheckConstraint.MinutesOnlyWithinRange(
				"CK_Staff_Locator__returning_utc",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Rate_Table__effective_date",
				"< "));
			// Stored as a fraction. 0.85 represents 85 percent and passes, while 85 is above
			// 1.0000 and fails.
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__billable_percent",
				"[billable_percent] between 0.0000 and 1.0000",
				"[billable_percent] must be between 0 and 100 percent."));
			// The inclusive end date is kept one day before the exclusive bound. An ending_date on
			// the 31st of a month requires upper_date_exclusive on the 1st of the next.
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__ending_date",
				"DATEADD(day, 1, [ending_date]) = [upper_date_exclusive]",
				"[ending_date] must be one day before [upper_date_exclusive]."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Target_Range__ending_date$no_time_allowed",
				"<="));
			// The range must cover at least one whole day. Lower and upper on the same day fail;
			// upper one day later passes.
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__lower_date_inclusive",
				"DATEADD(day, 1, [lower_date_inclusive]) <= [upper_date_exclusive]",
				"[lower_date_inclusive] must be at least one day before [upper_date_exclusive]."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Target_Range__lower_date_inclusive$no_time_allowed",
				"<="));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_friday",
				"[target_hours_friday] between 0.00 and 24.00",
				"[target_hours_friday] must be between 0 and 24."));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_monday",
				"[target_hours_monday] between 0.00 and 24.00",
				"[target_hours_monday] must be between 0 and 24."));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_saturday",
				"[target_hours_saturday] between 0.00 and 24.00",
				"[target_hours_saturday] must be between 0 and 24."));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_sunday",
				"[target_hours_sunday] between 0.00 and 24.00",
				"[target_hours_sunday] must be between 0 and 24."));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_thursday",
				"[target_hours_thursday] between 0.00 and 24.00",
				"[target_hours_thursday] must be between 0 and 24."));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_tuesday",
				"[target_hours_tuesday] between 0.00 and 24.00",
				"[target_hours_tuesday] must be between 0 and 24."));
			yield return (new CheckConstraint(
				"CK_Staff_Target_Range__target_hours_wednesday",
				"[target_hours_wednesday] between 0.00 and 24.00",
				"[target_hours_wednesday] must be between 0 and 24."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Staff_Target_Range__upper_date_exclusive",
				"<="));
			yield return (new CheckConstraint(
				"CK_Tag__description",
				"NOT [description] LIKE '%;%' AND LEN([description]) > 0",
				"[description] is required and must not contain semicolons."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Task__actual_complete_date",
				"< "));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Task__actual_start_date",
				"< "));
			yield return (new CheckConstraint(
				"CK_Task_Template_Assignment__budgeted_hours",
				@"[budgeted_hours] >= 0.00 OR [budgeted_hours] = -1.00",
				@"[budgeted_hours] must be greater than or equal to zero, or -1.00 (to indicate assignment only without a budget."));
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_Timer__timer_start_utc",
				"< "));
			yield return (new CheckConstraint(
				"CK_Update_Data_Change_Log__user_visible",
				"[user_visible] IN ('Y', 'N')",
				"[user_visible] must be Y or N."));
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_User_Preference__billing__custom_wip_date",
				"< "));
			// Only default key 7 requires a custom date; other keys leave it free.
			yield return (new CheckConstraint(
				"CK_User_Preference__billing__user_preference_default_wip_date_KEY",
				"[billing__user_preference_default_wip_date_KEY] <> 7 OR [billing__custom_wip_date] IS NOT NULL",
				"[billing__custom_wip_date] is required when [billing__user_preference_default_wip_date_KEY] is [user_preference_default_wip_date_KEY=7]."));
			// For each hide/skip pair below, the only rejected combination is hide = 1 with skip =
			// 0. So hide 1 with skip 1 passes, and hide 0 passes with either skip.
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_biller_note_hide",
				"[entry_biller_note_hide] = 0 OR [entry_biller_note_skip] = 1",
				"[entry_biller_note_hide] may only be selected when [entry_biller_note_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_client_hide",
				"[entry_client_hide] = 0 OR [entry_client_skip] = 1",
				"[entry_client_hide] may only be selected when [entry_client_skip] is selected."));
			// For each skip entry of this shape, skip may be 1 only while the matching default
			// column is non-NULL. Skip 1 with a NULL client key fails, and skip 0 always passes.
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_client_skip",
				"[entry__client_KEY] IS NOT NULL OR [entry_client_skip] = 0",
				"[entry_client_skip] may only be selected if [entry__client_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_comment_hide",
				"[entry_comment_hide] = 0 OR [entry_comment_skip] = 1",
				"[entry_comment_hide] may only be selected when [entry_comment_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_custom_fields_hide",
				"[entry_custom_fields_hide] = 0 OR [entry_custom_fields_skip] = 1",
				"[entry_custom_fields_hide] may only be selected when [entry_custom_fields_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_date_hide",
				"[entry_date_hide] = 0 OR [entry_date_skip] = 1",
				"[entry_date_hide] may only be selected when [entry_date_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_date_skip",
				"[entry__user_preference_default_entry_date_KEY] IS NOT NULL OR [entry_date_skip] = 0",
				"[entry_date_skip] may only be selected if [entry__user_preference_default_entry_date_KEY] is entered."));
			// Display and skip cannot both be 1; any other combination passes.
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_display_custom_fields",
				"[entry_display_custom_fields] = 0 OR [entry_custom_fields_skip] = 0",
				"[entry_display_custom_fields] may only be selected if [entry_custom_fields_skip] is not selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_display_education_course_selection",
				"[entry_display_education_course_selection] = 0 OR [entry_education_course_selection_skip] = 0",
				"[entry_display_education_course_selection] may only be selected if [entry_education_course_selection_skip] is not selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_education_course_selection_hide",
				"[entry_education_course_selection_hide] = 0 OR [entry_education_course_selection_skip] = 1",
				"[entry_education_course_selection_hide] may only be selected when [entry_education_course_selection_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_engagement_template_hide",
				"[entry_engagement_template_hide] = 0 OR [entry_engagement_template_skip] = 1",
				"[entry_engagement_template_hide] may only be selected when [entry_engagement_template_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_engagement_template_skip",
				"[entry__engagement_template_KEY] IS NOT NULL OR [entry_engagement_template_skip] = 0",
				"[entry_engagement_template_skip] may only be selected if [entry__engagement_template_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_expense_activity_hide",
				"[entry_expense_activity_hide] = 0 OR [entry_expense_activity_skip] = 1",
				"[entry_expense_activity_hide] may only be selected when [entry_expense_activity_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_expense_activity_skip",
				"[entry_expense__activity_KEY] IS NOT NULL OR [entry_expense_activity_skip] = 0",
				"[entry_expense_activity_skip] may only be selected if [entry_expense__activity_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_expense_rate_hide",
				"[entry_expense_rate_hide] = 0 OR [entry_expense_rate_skip] = 1",
				"[entry_expense_rate_hide] may only be selected when [entry_expense_rate_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_expense_rate_skip",
				"[entry_expense__billing_rate_type_KEY] IS NOT NULL OR [entry_expense_rate_skip] = 0",
				"[entry_expense_rate_skip] may only be selected if [entry_expense__billing_rate_type_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_project_solution_button_hide",
				"[entry_project_solution_button_hide] = 0 OR [entry_project_solution_button_skip] = 1",
				"[entry_project_solution_button_hide] may only be selected when [entry_project_solution_button_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_project_template_hide",
				"[entry_project_template_hide] = 0 OR [entry_project_template_skip] = 1",
				"[entry_project_template_hide] may only be selected when [entry_project_template_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_sheet_date_skip",
				"[entry__user_preference_default_sheet_date_KEY] IS NOT NULL OR [entry_sheet_date_skip] = 0",
				"[entry_sheet_date_skip] may only be selected if [entry__user_preference_default_sheet_date_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_task_hide",
				"[entry_task_hide] = 0 OR [entry_task_skip] = 1",
				"[entry_task_hide] may only be selected when [entry_task_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_task_selection_button_hide",
				"[entry_task_selection_button_hide] = 0 OR [entry_task_selection_button_skip] = 1",
				"[entry_task_selection_button_hide] may only be selected when [entry_task_selection_button_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_task_solution_button_hide",
				"[entry_task_solution_button_hide] = 0 OR [entry_task_solution_button_skip] = 1",
				"[entry_task_solution_button_hide] may only be selected when [entry_task_solution_button_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_time_activity_hide",
				"[entry_time_activity_hide] = 0 OR [entry_time_activity_skip] = 1",
				"[entry_time_activity_hide] may only be selected when [entry_time_activity_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_time_activity_skip",
				"[entry_time__activity_KEY] IS NOT NULL OR [entry_time_activity_skip] = 0",
				"[entry_time_activity_skip] may only be selected if [entry_time__activity_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_time_rate_hide",
				"[entry_time_rate_hide] = 0 OR [entry_time_rate_skip] = 1",
				"[entry_time_rate_hide] may only be selected when [entry_time_rate_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__entry_timer_hide",
				"[entry_timer_hide] = 0 OR [entry_timer_skip] = 1",
				"[entry_timer_hide] may only be selected when [entry_timer_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_adjustment_bank_hide",
				"[receipt_entry_adjustment_bank_hide] = 0 OR [receipt_entry_adjustment_bank_skip] = 1",
				"[receipt_entry_adjustment_bank_hide] may only be selected when [receipt_entry_adjustment_bank_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_adjustment_bank_skip",
				"[receipt_entry_adjustment__bank_account_KEY] IS NOT NULL OR [receipt_entry_adjustment_bank_skip] = 0",
				"[receipt_entry_adjustment_bank_skip] may only be selected if [receipt_entry_adjustment__bank_account_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_bank_hide",
				"[receipt_entry_bank_hide] = 0 OR [receipt_entry_bank_skip] = 1",
				"[receipt_entry_bank_hide] may only be selected when [receipt_entry_bank_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_bank_skip",
				"[receipt_entry__bank_account_KEY] IS NOT NULL OR [receipt_entry_bank_skip] = 0",
				"[receipt_entry_bank_skip] may only be selected if [receipt_entry__bank_account_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_comment_hide",
				"[receipt_entry_comment_hide] = 0 OR [receipt_entry_comment_skip] = 1",
				"[receipt_entry_comment_hide] may only be selected when [receipt_entry_comment_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_custom_fields_hide",
				"[receipt_entry_custom_fields_hide] = 0 OR [receipt_entry_custom_fields_skip] = 1",
				"[receipt_entry_custom_fields_hide] may only be selected when [receipt_entry_custom_fields_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_display_custom_fields",
				"[receipt_entry_display_custom_fields] = 0 OR [receipt_entry_custom_fields_skip] = 0",
				"[receipt_entry_display_custom_fields] may only be selected if [receipt_entry_custom_fields_skip] is not selected."));
			// Same exclusion as the custom-field display entries: display_links 1 with links_skip
			// 1 fails.
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_display_links",
				"[receipt_entry_display_links] = 0 OR [receipt_entry_links_skip] = 0",
				"[receipt_entry_display_links] may only be selected if [receipt_entry_links_skip] is not selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_entry_date_hide",
				"[receipt_entry_entry_date_hide] = 0 OR [receipt_entry_entry_date_skip] = 1",
				"[receipt_entry_entry_date_hide] may only be selected when [receipt_entry_entry_date_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_entry_date_skip",
				"[receipt_entry__user_preference_default_entry_date_KEY] IS NOT NULL OR [receipt_entry_entry_date_skip] = 0",
				"[receipt_entry_entry_date_skip] may only be selected if [receipt_entry__user_preference_default_entry_date_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_invoice_search_hide",
				"[receipt_entry_invoice_search_hide] = 0 OR [receipt_entry_invoice_search_skip] = 1",
				"[receipt_entry_invoice_search_hide] may only be selected when [receipt_entry_invoice_search_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_ledger_entry_type_skip",
				"[receipt_entry__ledger_entry_type_KEY] IS NOT NULL OR [receipt_entry_ledger_entry_type_skip] = 0",
				"[receipt_entry_ledger_entry_type_skip] may only be selected if [receipt_entry__ledger_entry_type_KEY] is entered."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_links_hide",
				"[receipt_entry_links_hide] = 0 OR [receipt_entry_links_skip] = 1",
				"[receipt_entry_links_hide] may only be selected when [receipt_entry_links_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_reference_hide",
				"[receipt_entry_reference_hide] = 0 OR [receipt_entry_reference_skip] = 1",
				"[receipt_entry_reference_hide] may only be selected when [receipt_entry_reference_skip] is selected."));
			yield return (new CheckConstraint(
				"CK_User_Preference__receipt_entry_sheet_date_skip",
				"[receipt_entry__user_preference_default_sheet_date_KEY] IS NOT NULL OR [receipt_entry_sheet_date_skip] = 0",
				"[receipt_entry_sheet_date_skip] may only be selected if [receipt_entry__user_preference_default_sheet_date_KEY] is entered."));
			// Only "until closed" set without desktop alerts fails.
			yield return (new CheckConstraint(
				"CK_User_Preference__show_desktop_notifications_until_closed",
				"[show_desktop_notifications_until_closed] = 0 OR [enable_desktop_alerts_for_notifications] = 1",
				"[show_desktop_notifications_until_closed] cannot be enabled unless [enable_desktop_alerts_for_notifications] is enabled."));
			// The same hide-requires-skip rule as the user preference entries, applied per
			// custom-field column.
			yield return (new CheckConstraint(
				"CK_User_Preference_Custom_Field_Column__hide_column",
				"[hide_column] = 0 OR [skip_column] = 1",
				"[hide_column] may only be selected when [skip_column] is selected."));
			// The four session timestamps each use DateTimeWithinRange with "< ", like the other
			// timestamp entries in this list.
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_User_Session__expiration_date",
				"< "));
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_User_Session__last_access_date",
				"< "));
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_User_Session__login_date",
				"< "));
			yield return (CheckConstraint.DateTimeWithinRange(
				"CK_User_Session__logout_date",
				"< "));
			// One of the few date-only entries that pass "<=" instead of "< ".
			yield return (CheckConstraint.DateOnlyAndWithinRange(
				"CK_Valid_Date__valid_date",
				"<="));
			// Last entry. Enumeration ends after it, so any new constraint must be added as
			// another yield return inside this method to be included in All().
			yield return (new CheckConstraint(
				"CK_Web_Page_Portlet__web_page_portlet_KEY",
				"[web_page_portlet_KEY] = [custom_portlet_KEY]",
				"[web_page_portlet_KEY] must match the value of [custom_portlet_KEY]."));
		}
	}
}
