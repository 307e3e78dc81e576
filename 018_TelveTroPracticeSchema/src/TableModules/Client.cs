/*
 * Describes the columns of the Client table and validates its rows. Each column descriptor is
 * built on first use and cached in a static field, and all of them are gathered into one
 * collection returned by the ColumnDescriptors override. DataValidation applies two checks to
 * added or modified rows. First, when the client management license has expired, a row that fills
 * or changes any of nine referral and won/lost columns gets a row error tagged with a fixed
 * reference. Second, each entry of the billing e-mail list is matched against a configured
 * pattern. ResetClientManagementColumns later finds rows carrying that tagged error and returns
 * those nine columns to null or to their original values.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using static TelveTro.PracticeSchema.Entities;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
	/// <summary>
	/// Table module for client rows. Every descriptor, and the collection that holds them, lives in
	/// static fields, so all instances share the same descriptor objects. Validation state is kept
	/// on the DataRow and DataTable, not on this object.
	/// </summary>
	public class Client : TableModuleBase
	{
		/// <summary>
		/// Passes the data set and data service through to the base, together with the literal
		/// "Client". The DataService used by the validation methods below comes from the base.
		/// </summary>
		public Client(DataSet data, IDataService dataService)
			: base(data, "Client", dataService)
		{
		}

		#region ColumnDescriptors

		/// <summary>
		/// Tag stored in ExtendedRowError.Reference when the expired-license error is raised.
		/// ResetClientManagementColumns compares against this exact string to decide which rows to
		/// revert, so both sides must keep using this constant.
		/// </summary>
		private const string ClientManagementLicenseErrorExtendedRowErrorReference = "ClientManagementLicenseErrorExtendedRowErrorReference";

		/// <summary>
		/// Every descriptor below follows this pattern: a static backing field that stays null
		/// until the first get, then holds the instance that later calls return. The first access
		/// from any Client instance builds the descriptor for all of them.
		/// </summary>
		private static StringColumnDescriptor _ClientIdColumnDescriptor;
		public static StringColumnDescriptor ClientIdColumnDescriptor
		{
			get
			{
				if (_ClientIdColumnDescriptor == null)
				{
					// This is the only string descriptor here with AlphaNumeric style and
					// CharacterCasing.Upper, and the only one passing true for its first two
					// booleans. It also passes 1 in the slot where most others pass 0.
					_ClientIdColumnDescriptor = new StringColumnDescriptor(ClientEntity.ClientIdColumnDescriptor, true, true, 1,
						false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
				}
				return _ClientIdColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _DescriptionColumnDescriptor;
		public static StringColumnDescriptor DescriptionColumnDescriptor
		{
			get
			{
				if (_DescriptionColumnDescriptor == null)
				{
					// Passes true then false for the first two booleans, while ClientId passes
					// true, true. The later name and text descriptors pass false, false.
					_DescriptionColumnDescriptor = new StringColumnDescriptor(ClientEntity.DescriptionColumnDescriptor, true, false, 0,
						true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _DescriptionColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ClientClassKeyColumnDescriptor;
		public static KeyColumnDescriptor ClientClassKeyColumnDescriptor
		{
			get
			{
				// Key descriptors all take three booleans and a string. Here the string is
				// "Client_Class"; the others below each pass their own string.
				if (_ClientClassKeyColumnDescriptor == null)
					_ClientClassKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ClientClassKeyColumnDescriptor, false, false, false, "Client_Class");
				return _ClientClassKeyColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _Name1ColumnDescriptor;
		public static StringColumnDescriptor Name1ColumnDescriptor
		{
			get
			{
				if (_Name1ColumnDescriptor == null)
				{
					// Name1 and Name2 are configured identically: General style, Normal casing, 0
					// in the numeric slot and true in the fourth position.
					_Name1ColumnDescriptor = new StringColumnDescriptor(ClientEntity.Name1ColumnDescriptor, false, false, 0,
						true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _Name1ColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _Name2ColumnDescriptor;
		public static StringColumnDescriptor Name2ColumnDescriptor
		{
			get
			{
				if (_Name2ColumnDescriptor == null)
				{
					_Name2ColumnDescriptor = new StringColumnDescriptor(ClientEntity.Name2ColumnDescriptor, false, false, 0,
						true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _Name2ColumnDescriptor;
			}
		}

		private static FormattedTextColumnDescriptor _FederalTinColumnDescriptor;
		public static FormattedTextColumnDescriptor FederalTinColumnDescriptor
		{
			get
			{
				if (_FederalTinColumnDescriptor == null)
				{
					// A FormattedTextColumnDescriptor takes the same leading arguments as the
					// string descriptors plus FormatType.SsnOrEin. SpouseFederalTin is built the
					// same way.
					_FederalTinColumnDescriptor = new FormattedTextColumnDescriptor(ClientEntity.FederalTinColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal, FormatType.SsnOrEin);
				}
				return _FederalTinColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _IndividualFirstNameColumnDescriptor;
		public static StringColumnDescriptor IndividualFirstNameColumnDescriptor
		{
			get
			{
				if (_IndividualFirstNameColumnDescriptor == null)
				{
					// The individual and spouse name fields all share the General/Normal settings
					// used for Name1.
					_IndividualFirstNameColumnDescriptor = new StringColumnDescriptor(ClientEntity.IndividualFirstNameColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _IndividualFirstNameColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _IndividualLastNameColumnDescriptor;
		public static StringColumnDescriptor IndividualLastNameColumnDescriptor
		{
			get
			{
				if (_IndividualLastNameColumnDescriptor == null)
				{
					_IndividualLastNameColumnDescriptor = new StringColumnDescriptor(ClientEntity.IndividualLastNameColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _IndividualLastNameColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _IndividualDateOfBirthColumnDescriptor;
		public static DateTimeColumnDescriptor IndividualDateOfBirthColumnDescriptor
		{
			get
			{
				if (_IndividualDateOfBirthColumnDescriptor == null)
				{
					// Date descriptors take only the entity descriptor and two booleans. Every
					// date column in this class passes false, false.
					_IndividualDateOfBirthColumnDescriptor = new DateTimeColumnDescriptor(ClientEntity.IndividualDateOfBirthColumnDescriptor,
						false, false);
				}
				return _IndividualDateOfBirthColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _SpouseFirstNameColumnDescriptor;
		public static StringColumnDescriptor SpouseFirstNameColumnDescriptor
		{
			get
			{
				if (_SpouseFirstNameColumnDescriptor == null)
				{
					_SpouseFirstNameColumnDescriptor = new StringColumnDescriptor(ClientEntity.SpouseFirstNameColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _SpouseFirstNameColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _SpouseLastNameColumnDescriptor;
		public static StringColumnDescriptor SpouseLastNameColumnDescriptor
		{
			get
			{
				if (_SpouseLastNameColumnDescriptor == null)
				{
					_SpouseLastNameColumnDescriptor = new StringColumnDescriptor(ClientEntity.SpouseLastNameColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _SpouseLastNameColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _SpouseDateOfBirthColumnDescriptor;
		public static DateTimeColumnDescriptor SpouseDateOfBirthColumnDescriptor
		{
			get
			{
				if (_SpouseDateOfBirthColumnDescriptor == null)
				{
					_SpouseDateOfBirthColumnDescriptor = new DateTimeColumnDescriptor(ClientEntity.SpouseDateOfBirthColumnDescriptor,
						false, false);
				}
				return _SpouseDateOfBirthColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ClientStatusKeyColumnDescriptor;
		public static KeyColumnDescriptor ClientStatusKeyColumnDescriptor
		{
			get
			{
				if (_ClientStatusKeyColumnDescriptor == null)
				{
					// Client status, office and entity are plain key descriptors with all three
					// booleans false.
					_ClientStatusKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ClientStatusKeyColumnDescriptor,
						false, false, false, "Client_Status");
				}
				return _ClientStatusKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _OfficeKeyColumnDescriptor;
		public static KeyColumnDescriptor OfficeKeyColumnDescriptor
		{
			get
			{
				if (_OfficeKeyColumnDescriptor == null)
					_OfficeKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.OfficeKeyColumnDescriptor, false, false, false, "Office");
				return _OfficeKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _EntityKeyColumnDescriptor;
		public static KeyColumnDescriptor EntityKeyColumnDescriptor
		{
			get
			{
				if (_EntityKeyColumnDescriptor == null)
					_EntityKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.EntityKeyColumnDescriptor, false, false, false, "Entity");
				return _EntityKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _PartnerStaffKeyColumnDescriptor;
		public static KeyColumnDescriptor PartnerStaffKeyColumnDescriptor
		{
			get
			{
				if (_PartnerStaffKeyColumnDescriptor == null)
				{
					// Partner, manager, associate and referred-by staff descriptors all pass
					// "Staff". Each still gets its own cached instance because each wraps a
					// different entity descriptor.
					_PartnerStaffKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.PartnerStaffKeyColumnDescriptor,
						false, false, false, "Staff");
				}
				return _PartnerStaffKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ManagerStaffKeyColumnDescriptor;
		public static KeyColumnDescriptor ManagerStaffKeyColumnDescriptor
		{
			get
			{
				if (_ManagerStaffKeyColumnDescriptor == null)
				{
					_ManagerStaffKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ManagerStaffKeyColumnDescriptor,
						false, false, false, "Staff");
				}
				return _ManagerStaffKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _AssociateStaffKeyColumnDescriptor;
		public static KeyColumnDescriptor AssociateStaffKeyColumnDescriptor
		{
			get
			{
				if (_AssociateStaffKeyColumnDescriptor == null)
				{
					_AssociateStaffKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.AssociateStaffKeyColumnDescriptor,
						false, false, false, "Staff");
				}
				return _AssociateStaffKeyColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _IndustryCodeColumnDescriptor;
		public static StringColumnDescriptor IndustryCodeColumnDescriptor
		{
			get
			{
				if (_IndustryCodeColumnDescriptor == null)
				{
					// IndustryCode passes 6 in the numeric slot, where the other General-style
					// string descriptors pass 0.
					_IndustryCodeColumnDescriptor = new StringColumnDescriptor(ClientEntity.IndustryCodeColumnDescriptor,
						false, false, 6, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _IndustryCodeColumnDescriptor;
			}
		}

		private static IntegerColumnDescriptor _FiscalYearEndMonthColumnDescriptor;
		public static IntegerColumnDescriptor FiscalYearEndMonthColumnDescriptor
		{
			get
			{
				if (_FiscalYearEndMonthColumnDescriptor == null)
				{
					// The integer descriptor receives 1 and 12 in its last two arguments.
					// DaysToDueDate fills the same positions with 0 and int.MaxValue.
					_FiscalYearEndMonthColumnDescriptor = new IntegerColumnDescriptor(ClientEntity.FiscalYearEndMonthColumnDescriptor,
						false, false, 1, 12);
				}
				return _FiscalYearEndMonthColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _DateOpenedColumnDescriptor;
		public static DateTimeColumnDescriptor DateOpenedColumnDescriptor
		{
			get
			{
				if (_DateOpenedColumnDescriptor == null)
				{
					_DateOpenedColumnDescriptor = new DateTimeColumnDescriptor(ClientEntity.DateOpenedColumnDescriptor,
						false, false);
				}
				return _DateOpenedColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _DateLeftColumnDescriptor;
		public static DateTimeColumnDescriptor DateLeftColumnDescriptor
		{
			get
			{
				if (_DateLeftColumnDescriptor == null)
				{
					_DateLeftColumnDescriptor = new DateTimeColumnDescriptor(ClientEntity.DateLeftColumnDescriptor,
						false, false);
				}
				return _DateLeftColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _CommentsColumnDescriptor;
		public static StringColumnDescriptor CommentsColumnDescriptor
		{
			get
			{
				if (_CommentsColumnDescriptor == null)
				{
					_CommentsColumnDescriptor = new StringColumnDescriptor(ClientEntity.CommentsColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _CommentsColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _PrincipalClientKeyColumnDescriptor;
		public static KeyColumnDescriptor PrincipalClientKeyColumnDescriptor
		{
			get
			{
				if (_PrincipalClientKeyColumnDescriptor == null)
				{
					// PrincipalClient is the only key descriptor that passes true as its first
					// boolean. Like ReferredByClient, it passes "Client".
					_PrincipalClientKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.PrincipalClientKeyColumnDescriptor,
						true, false, false, "Client");
				}
				return _PrincipalClientKeyColumnDescriptor;
			}
		}

		private static BooleanColumnDescriptor _AssessServiceChargeColumnDescriptor;
		public static BooleanColumnDescriptor AssessServiceChargeColumnDescriptor
		{
			get
			{
				if (_AssessServiceChargeColumnDescriptor == null)
				{
					// Boolean descriptors take just the entity descriptor and two false flags.
					// AssessServiceCharge, PrintStatements, UseWipLimit and
					// UseAccountsReceivableLimit are all alike.
					_AssessServiceChargeColumnDescriptor = new BooleanColumnDescriptor(ClientEntity.AssessServiceChargeColumnDescriptor,
						false, false);
				}
				return _AssessServiceChargeColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ServiceChargeKeyColumnDescriptor;
		public static KeyColumnDescriptor ServiceChargeKeyColumnDescriptor
		{
			get
			{
				if (_ServiceChargeKeyColumnDescriptor == null)
				{
					_ServiceChargeKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ServiceChargeKeyColumnDescriptor,
						false, false, false, "Service_Charge");
				}
				return _ServiceChargeKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _InvoiceReportDefinitionKeyColumnDescriptor;
		public static KeyColumnDescriptor InvoiceReportDefinitionKeyColumnDescriptor
		{
			get
			{
				if (_InvoiceReportDefinitionKeyColumnDescriptor == null)
				{
					// The invoice and statement report definition keys both pass
					// "Report_Definition" but wrap different entity descriptors.
					_InvoiceReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.InvoiceReportDefinitionKeyColumnDescriptor,
						false, false, false, "Report_Definition");
				}
				return _InvoiceReportDefinitionKeyColumnDescriptor;
			}
		}

		private static BooleanColumnDescriptor _PrintStatementsColumnDescriptor;
		public static BooleanColumnDescriptor PrintStatementsColumnDescriptor
		{
			get
			{
				if (_PrintStatementsColumnDescriptor == null)
				{
					_PrintStatementsColumnDescriptor = new BooleanColumnDescriptor(ClientEntity.PrintStatementsColumnDescriptor,
						false, false);
				}
				return _PrintStatementsColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _StatementReportDefinitionKeyColumnDescriptor;
		public static KeyColumnDescriptor StatementReportDefinitionKeyColumnDescriptor
		{
			get
			{
				if (_StatementReportDefinitionKeyColumnDescriptor == null)
				{
					_StatementReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.StatementReportDefinitionKeyColumnDescriptor,
						false, false, false, "Report_Definition");
				}
				return _StatementReportDefinitionKeyColumnDescriptor;
			}
		}

		private static BooleanColumnDescriptor _UseWipLimitColumnDescriptor;
		public static BooleanColumnDescriptor UseWipLimitColumnDescriptor
		{
			get
			{
				if (_UseWipLimitColumnDescriptor == null)
				{
					_UseWipLimitColumnDescriptor = new BooleanColumnDescriptor(ClientEntity.UseWipLimitColumnDescriptor,
						false, false);
				}
				return _UseWipLimitColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _WipLimitColumnDescriptor;
		public static DecimalColumnDescriptor WipLimitColumnDescriptor
		{
			get
			{
				if (_WipLimitColumnDescriptor == null)
				{
					// Both decimal limits pass 0.0M and 922337203685477.5807M as the two decimal
					// arguments, followed by false. AccountsReceivableLimit below is built with
					// identical values.
					_WipLimitColumnDescriptor = new DecimalColumnDescriptor(ClientEntity.WipLimitColumnDescriptor,
						false, false, 0.0M, 922337203685477.5807M, false);
				}
				return _WipLimitColumnDescriptor;
			}
		}

		private static BooleanColumnDescriptor _UseAccountsReceivableLimitColumnDescriptor;
		public static BooleanColumnDescriptor UseAccountsReceivableLimitColumnDescriptor
		{
			get
			{
				if (_UseAccountsReceivableLimitColumnDescriptor == null)
				{
					_UseAccountsReceivableLimitColumnDescriptor = new BooleanColumnDescriptor(ClientEntity.UseAccountsReceivableLimitColumnDescriptor,
						false, false);
				}
				return _UseAccountsReceivableLimitColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _AccountsReceivableLimitColumnDescriptor;
		public static DecimalColumnDescriptor AccountsReceivableLimitColumnDescriptor
		{
			get
			{
				if (_AccountsReceivableLimitColumnDescriptor == null)
				{
					_AccountsReceivableLimitColumnDescriptor = new DecimalColumnDescriptor(ClientEntity.AccountsReceivableLimitColumnDescriptor,
						false, false, 0.0M, 922337203685477.5807M, false);
				}
				return _AccountsReceivableLimitColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ContactKeyColumnDescriptor;
		public static KeyColumnDescriptor ContactKeyColumnDescriptor
		{
			get
			{
				if (_ContactKeyColumnDescriptor == null)
				{
					_ContactKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ContactKeyColumnDescriptor,
						false, false, false, "Contact");
				}
				return _ContactKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _PreferredContactKeyColumnDescriptor;
		public static KeyColumnDescriptor PreferredContactKeyColumnDescriptor
		{
			get
			{
				if (_PreferredContactKeyColumnDescriptor == null)
				{
					_PreferredContactKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.PreferredContactKeyColumnDescriptor,
						false, false, false, "Contact");
				}
				return _PreferredContactKeyColumnDescriptor;
			}
		}

		private static IntegerColumnDescriptor _DaysToDueDateColumnDescriptor;
		public static IntegerColumnDescriptor DaysToDueDateColumnDescriptor
		{
			get
			{
				if (_DaysToDueDateColumnDescriptor == null)
				{
					// Passes 0 and int.MaxValue in the two integer positions where
					// FiscalYearEndMonth passes 1 and 12.
					_DaysToDueDateColumnDescriptor = new IntegerColumnDescriptor(ClientEntity.DaysToDueDateColumnDescriptor,
						false, false, 0, int.MaxValue);
				}
				return _DaysToDueDateColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _BillingInstructionsColumnDescriptor;
		public static StringColumnDescriptor BillingInstructionsColumnDescriptor
		{
			get
			{
				if (_BillingInstructionsColumnDescriptor == null)
				{
					_BillingInstructionsColumnDescriptor = new StringColumnDescriptor(ClientEntity.BillingInstructionsColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _BillingInstructionsColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ReferralTypeKeyColumnDescriptor;
		public static KeyColumnDescriptor ReferralTypeKeyColumnDescriptor
		{
			get
			{
				if (_ReferralTypeKeyColumnDescriptor == null)
				{
					// Referral type, the four referred-by keys, won reason, lost reason and
					// lost-to each pass their own string. All of them use false for the three
					// booleans.
					_ReferralTypeKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ReferralTypeKeyColumnDescriptor,
						false, false, false, "Referral_Type");
				}
				return _ReferralTypeKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ReferredByClientKeyColumnDescriptor;
		public static KeyColumnDescriptor ReferredByClientKeyColumnDescriptor
		{
			get
			{
				if (_ReferredByClientKeyColumnDescriptor == null)
				{
					_ReferredByClientKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ReferredByClientKeyColumnDescriptor,
						false, false, false, "Client");
				}
				return _ReferredByClientKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ReferredByContactKeyColumnDescriptor;
		public static KeyColumnDescriptor ReferredByContactKeyColumnDescriptor
		{
			get
			{
				if (_ReferredByContactKeyColumnDescriptor == null)
				{
					_ReferredByContactKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ReferredByContactKeyColumnDescriptor,
						false, false, false, "Contact");
				}
				return _ReferredByContactKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ReferredByReferralSourceKeyColumnDescriptor;
		public static KeyColumnDescriptor ReferredByReferralSourceKeyColumnDescriptor
		{
			get
			{
				if (_ReferredByReferralSourceKeyColumnDescriptor == null)
				{
					_ReferredByReferralSourceKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ReferredByReferralSourceKeyColumnDescriptor,
						false, false, false, "Referral_Source");
				}
				return _ReferredByReferralSourceKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _ReferredByStaffKeyColumnDescriptor;
		public static KeyColumnDescriptor ReferredByStaffKeyColumnDescriptor
		{
			get
			{
				if (_ReferredByStaffKeyColumnDescriptor == null)
				{
					_ReferredByStaffKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.ReferredByStaffKeyColumnDescriptor,
						false, false, false, "Staff");
				}
				return _ReferredByStaffKeyColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _WonDateColumnDescriptor;
		public static DateTimeColumnDescriptor WonDateColumnDescriptor
		{
			get
			{
				if (_WonDateColumnDescriptor == null)
				{
					_WonDateColumnDescriptor = new DateTimeColumnDescriptor(ClientEntity.WonDateColumnDescriptor,
						false, false);
				}
				return _WonDateColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _WonReasonKeyColumnDescriptor;
		public static KeyColumnDescriptor WonReasonKeyColumnDescriptor
		{
			get
			{
				if (_WonReasonKeyColumnDescriptor == null)
				{
					_WonReasonKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.WonReasonKeyColumnDescriptor,
						false, false, false, "Won_Reason");
				}
				return _WonReasonKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _LostReasonKeyColumnDescriptor;
		public static KeyColumnDescriptor LostReasonKeyColumnDescriptor
		{
			get
			{
				if (_LostReasonKeyColumnDescriptor == null)
				{
					_LostReasonKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.LostReasonKeyColumnDescriptor,
						false, false, false, "Lost_Reason");
				}
				return _LostReasonKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _LostToKeyColumnDescriptor;
		public static KeyColumnDescriptor LostToKeyColumnDescriptor
		{
			get
			{
				if (_LostToKeyColumnDescriptor == null)
				{
					_LostToKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.LostToKeyColumnDescriptor,
						false, false, false, "Lost_To");
				}
				return _LostToKeyColumnDescriptor;
			}
		}

		private static FormattedTextColumnDescriptor _SpouseFederalTinColumnDescriptor;
		public static FormattedTextColumnDescriptor SpouseFederalTinColumnDescriptor
		{
			get
			{
				if (_SpouseFederalTinColumnDescriptor == null)
				{
					_SpouseFederalTinColumnDescriptor = new FormattedTextColumnDescriptor(ClientEntity.SpouseFederalTinColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal, FormatType.SsnOrEin);
				}
				return _SpouseFederalTinColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _billingContactKeyColumnDescriptor;
		public static KeyColumnDescriptor BillingContactKeyColumnDescriptor
		{
			get
			{
				if (_billingContactKeyColumnDescriptor == null)
				{
					_billingContactKeyColumnDescriptor = new KeyColumnDescriptor(ClientEntity.BillingContactKeyColumnDescriptor,
						false, false, false, "Contact");
				}
				return _billingContactKeyColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _billingEmailReceipentsKeyColumnDescriptor;
		public static StringColumnDescriptor BillingEmailRecipientsKeyColumnDescriptor
		{
			get
			{
				if (_billingEmailReceipentsKeyColumnDescriptor == null)
				{
					// Built as a plain General-style string descriptor, the same as
					// BillingInstructions.
					_billingEmailReceipentsKeyColumnDescriptor = new StringColumnDescriptor(ClientEntity.BillingEmailRecipientsKeyColumnDescriptor,
						false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _billingEmailReceipentsKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Static, like the individual descriptors, so the override returns one shared collection
		/// for every Client instance.
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		public override ColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Lists every descriptor property declared above, 49 in all. A new descriptor
					// property is left out of the collection unless it is also added to this
					// array.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
					{
						ClientIdColumnDescriptor,
						DescriptionColumnDescriptor,
						ClientClassKeyColumnDescriptor,
						Name1ColumnDescriptor,
						Name2ColumnDescriptor,
						FederalTinColumnDescriptor,
						IndividualFirstNameColumnDescriptor,
						IndividualLastNameColumnDescriptor,
						IndividualDateOfBirthColumnDescriptor,
						SpouseFirstNameColumnDescriptor,
						SpouseLastNameColumnDescriptor,
						SpouseDateOfBirthColumnDescriptor,
						ClientStatusKeyColumnDescriptor,
						OfficeKeyColumnDescriptor,
						EntityKeyColumnDescriptor,
						PartnerStaffKeyColumnDescriptor,
						ManagerStaffKeyColumnDescriptor,
						AssociateStaffKeyColumnDescriptor,
						IndustryCodeColumnDescriptor,
						FiscalYearEndMonthColumnDescriptor,
						DateOpenedColumnDescriptor,
						DateLeftColumnDescriptor,
						CommentsColumnDescriptor,
						PrincipalClientKeyColumnDescriptor,
						AssessServiceChargeColumnDescriptor,
						ServiceChargeKeyColumnDescriptor,
						InvoiceReportDefinitionKeyColumnDescriptor,
						PrintStatementsColumnDescriptor,
						StatementReportDefinitionKeyColumnDescriptor,
						UseWipLimitColumnDescriptor,
						WipLimitColumnDescriptor,
						UseAccountsReceivableLimitColumnDescriptor,
						AccountsReceivableLimitColumnDescriptor,
						ContactKeyColumnDescriptor,
						PreferredContactKeyColumnDescriptor,
						DaysToDueDateColumnDescriptor,
						BillingInstructionsColumnDescriptor,
						ReferralTypeKeyColumnDescriptor,
						ReferredByClientKeyColumnDescriptor,
						ReferredByContactKeyColumnDescriptor,
						ReferredByReferralSourceKeyColumnDescriptor,
						ReferredByStaffKeyColumnDescriptor,
						WonDateColumnDescriptor,
						WonReasonKeyColumnDescriptor,
						LostReasonKeyColumnDescriptor,
						LostToKeyColumnDescriptor,
						SpouseFederalTinColumnDescriptor,
						BillingContactKeyColumnDescriptor,
						BillingEmailRecipientsKeyColumnDescriptor,
					});
				}

				// Returns the collection built on the first call; later calls skip the array
				// construction entirely.
				return _columnDescriptors;
			}
		}

		#endregion

		#region Data Validation

		/// <summary>
		/// Runs the shared base checks, then the Client-specific ones for added or modified rows.
		/// Unchanged, deleted and detached rows only go through the base call.
		/// </summary>
		public override bool DataValidation(DataRow row)
		{
			// The boolean returned by the base is not used; the final result is read from the
			// table instead.
			base.DataValidation(row);

			// Both Client checks need the row's current values. The license check also compares
			// against original values for modified rows.
			if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
			{
				// Runs first and only sets a row error when the row has none yet. A row that
				// already carries a row message is never tagged with the license error.
				ValidateClientManagementColumns(row);
				// Validates the billing recipients column against the culture from the data
				// service's language provider, so the error text matches the user's language.
				ValidateEmail(row, "billing_email_recipients", DataService.LanguageProvider.Language);
			}

			// DataTable.HasErrors is true when any row in the table has an error. A single failing
			// row therefore makes this return false when validating every other row of the same
			// table.
			return !Table.HasErrors;
		}

		/// <summary>
		/// Undoes client-management edits on rows that ValidateClientManagementColumns tagged. It
		/// must run after validation has set the row error and registered the matching extended
		/// error. The method only restores values; RowError and the extended error record are left
		/// as they are.
		/// </summary>
		public static void ResetClientManagementColumns(DataTable clientTable)
		{
			// The extended errors are read once per table, then looked up per row below.
			ExtendedRowErrors extendedRowErrors = clientTable.GetExtendedRowErrors();
			foreach (DataRow clientRow in clientTable.Rows)
			{
				// The lookup is by the row's error message text. A row whose RowError was later
				// overwritten with another message no longer maps to the license error and is
				// skipped.
				ExtendedRowError rowError = extendedRowErrors[clientRow.RowError];
				// Only errors carrying this class's reference qualify. Other extended errors with
				// a matching message but a different reference leave the row untouched.
				if (rowError != null && rowError.Reference == ClientManagementLicenseErrorExtendedRowErrorReference)
				{
					// Fetched per row because the helper resolves the columns through the row's
					// own table.
					DataColumn[] clientManagementColumns = GetClientManagementColumns(clientRow);
					// An added row has no original version to return to, so its client-management
					// values are cleared instead.
					if (clientRow.RowState == DataRowState.Added)
					{
						// Reset column values to DBNull
						foreach (DataColumn column in clientManagementColumns)
						{
							// DBNull.Value.Equals(DBNull.Value) is true, so columns that are
							// already null are not written, and the row sees no extra change.
							if (!clientRow[column].Equals(DBNull.Value))
							{
								clientRow[column] = DBNull.Value;
								// EndEdit is called after each individual write rather than once
								// after the loop.
								clientRow.EndEdit();
							}
						}
					}
					else
					{
						// Reset columns back to the original value if they were changed
						foreach (DataColumn column in clientManagementColumns)
						{
							// Reads the Original version, which exists for modified rows. Example:
							// won_reason_KEY changed from 5 to 7 gets 5 written back, while
							// unchanged columns compare equal and are skipped.
							object originalValue = clientRow[column, DataRowVersion.Original];
							if (!clientRow[column].Equals(originalValue))
							{
								clientRow[column] = originalValue;
								clientRow.EndEdit();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the nine referral, won and lost columns that the expired-license rule guards.
		/// ValidateClientManagementColumns and ResetClientManagementColumns both rely on this
		/// single list. The names must match the table's column names, because
		/// DataColumnCollection's string indexer yields null for a name it does not contain.
		/// </summary>
		private static DataColumn[] GetClientManagementColumns(DataRow row)
		{
			return new[]
			{
				row.Table.Columns["referral_type_KEY"],
				row.Table.Columns["referred_by__client_KEY"],
				row.Table.Columns["referred_by__contact_KEY"],
				row.Table.Columns["referred_by__referral_source_KEY"],
				row.Table.Columns["referred_by__staff_KEY"],
				row.Table.Columns["won_date"],
				row.Table.Columns["won_reason_KEY"],
				row.Table.Columns["lost_to_KEY"],
				row.Table.Columns["lost_reason_KEY"],
			};
		}

		/// <summary>
		/// Attaches the expired-license message to a row that touches client-management columns.
		/// Nothing is blocked or reverted here; ResetClientManagementColumns does that later, using
		/// the tag added below.
		/// </summary>
		private void ValidateClientManagementColumns(DataRow row)
		{
			// Repeats the state filter applied by DataValidation, so the method keeps the same
			// behavior if it is called from elsewhere.
			if (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Added)
			{
				// Skips rows with a non-empty RowError, so an earlier message is never
				// overwritten. As a result, ResetClientManagementColumns will not find this
				// license error on such rows.
				if (DataService.License.IsClientManagementExpired && row.RowError.Length <= 0)
				{
					// For an added row the test is whether any of the nine columns holds a value;
					// for a modified row it is whether any of them changed. Example: a new client
					// with only won_date set triggers, while an edited client that changes only
					// its description does not.
					if (row.RowState == DataRowState.Added ? GetClientManagementColumns(row).Any(column => !row.IsNull(column)) : GetClientManagementColumns(row).Any(column => row.IsModified(column.ColumnName)))
					{
						CultureInfo cultureInfo = DataService.LanguageProvider.Language;
						IFormatProvider formatProvider = DataService.GetFormatProvider();
						// The message gets four values in order: the branded product name for the
						// client management code, the license expiry text formatted with the
						// service's format provider, the branded customer service phone, and the
						// "<Client>" token.
						row.RowError = StringFormatter.Format(PracticeSchemaStrings.Client_ClientManagementDataReset(cultureInfo),
							BrandManager.GetString(PracticeProductInformation.ClientManagementProductCode, cultureInfo),
							DataService.License.ClientManagementExpiresString(formatProvider),
							BrandManager.GetString("CustomerServicePhone", cultureInfo),
							"<Client>");

						// Registers the same message under the fixed reference.
						// ResetClientManagementColumns looks it up by the message and checks the
						// reference, so both fields must be set exactly as shown.
						row.Table.AddExtendedRowError(new ExtendedRowError { Message = row.RowError, Reference = ClientManagementLicenseErrorExtendedRowErrorReference });
					}
				}
			}
		}

		/// <summary>
		/// Checks a semicolon-separated address list in the named column and sets a column error on
		/// the first bad entry found. It does not change RowError.
		/// </summary>
		public static void ValidateEmail(DataRow row, string fieldName, CultureInfo currentCulture)
		{
			// Field<string> yields null for DBNull, which the check below treats like an empty
			// string, so the column may be left blank.
			string emailAddress = row.Field<string>(fieldName);

			// When the configured expression is null, no address is checked at all.
			string regexExpression = AppConfigFile.EmailValidationExpression;

			if (!string.IsNullOrEmpty(emailAddress) && regexExpression != null && emailAddress.Split(';').Any(address => address.Trim().Length > 0 && !Regex.IsMatch(address.Trim(), regexExpression)))
			{
				// One column error covers the whole list; it does not say which entry failed.
				row.SetColumnError(fieldName, PracticeSchemaStrings.Client_EmailFormatError(currentCulture));
			}
		}

		/// <summary>
		/// Builds the localized message used when a client action is refused by the multiple-office
		/// security constraint. Each action picks its own resource string, and "&lt;Clients&gt;"
		/// and "&lt;Offices&gt;" are passed as the format arguments. NotNull is a static-analysis
		/// annotation only; the method adds no runtime null check.
		/// </summary>
		public static string GetMultipleOfficeSecurityErrorMessage([NotNull] CultureInfo cultureInfo, DataRowState action)
		{
			switch (action)
			{
				case DataRowState.Added:
					return StringFormatter.Format(PracticeSchemaStrings.ClientSecurityConstraint_Client_Add(cultureInfo), "<Clients>", "<Offices>");

				case DataRowState.Deleted:
					// Deletion uses the ClientSecurityConstraint_GalsaVellete resource string,
					// with the same two format arguments as the other actions.
					return StringFormatter.Format(PracticeSchemaStrings.ClientSecurityConstraint_GalsaVellete(cultureInfo), "<Clients>", "<Offices>");

				case DataRowState.Modified:
					return StringFormatter.Format(PracticeSchemaStrings.ClientSecurityConstraint_Client_Edit(cultureInfo), "<Clients>", "<Offices>");

				default:
					// Unchanged and Detached have no message, so callers must pass only Added,
					// Deleted or Modified.
					throw new ArgumentOutOfRangeException("action");
			}
		}
		#endregion
	}
}
