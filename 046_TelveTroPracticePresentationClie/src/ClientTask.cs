/*
 * Builds data sets of clients and their contacts for client management, running every query on a
 * clone of the injected data service. The empty source and GetClients both load custom field
 * definitions for the Client and Contact tables and wrap them in one query reference per table.
 * They then query a Client table and a Contact table that holds no rows, and link the two through
 * client_KEY. PopulateContactsForClient later merges one client's contacts into such a data set,
 * using the contact reference returned with it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.ClientManagement {
	internal class ClientTask {
		[NotNull]
		private readonly IDataService _dataService;

		/// <summary>
		/// A null service throws here, so _dataService is never null for the object's lifetime; the
		/// query members clone it rather than using it directly.
		/// </summary>
		public ClientTask([NotNull] IDataService service) {
			if (service == null) {
				throw new ArgumentNullException("service");
			}
			_dataService = service;
		}

		internal IDataService DataService {
			get {
				return _dataService;
			}
		}

		private static Expression ClientBaseExpression {
			get { return ClientViewInfo.ViewExpression; }
		}

		private static Expression ClientContactBaseExpression {
			get {
				// Contact view left-joined to portal users on PortalUserKey. Login is rewritten
				// first: when RegistrationDate is null but RegistrationSentDate is set, it becomes
				// the unregistered text followed by the login in parentheses, for example "text
				// (jdoe)"; otherwise the login is kept. Only the key and four user fields survive,
				// and the four get a "portal_user__" prefix so they stay apart from the contact
				// view's own field names.
				return ClientContactViewInfo.ViewExpression.LeftJoin(
																							Entities.PortalUser
																								.Redefine(
																													Fields.Login,
																													Expression.IfThenElse(
																														Fields.RegistrationDate
																															.IsNull() &
																														Fields.
																															RegistrationSentDate
																															.IsNotNull(),
																														Expression.Constant(
																																Strings
																																	.
																																	ClientView_UnregisteredPortalLoginText +
																																" (" +
																																Fields.Login +
																																")"), Fields.
																																				Login
																															)
																									  )
																								.DropAllBut(
																													Fields.PortalUserKey,
																													Fields.Login,
																													Fields.FirstName,
																													Fields.LastName,
																													Fields.EmailAddress)
																								.Rename(Fields.Login,
																												new FieldReference("portal_user__" + Fields.Login.Name),
																												Fields.FirstName,
																												new FieldReference("portal_user__" + Fields.FirstName.Name),
																												Fields.LastName,
																												new FieldReference("portal_user__" + Fields.LastName.Name),
																												Fields.EmailAddress,
																												new FieldReference("portal_user__" + Fields.EmailAddress.Name)),
																							Fields.PortalUserKey
																			);

			}


		}


		[NotNull]
		public Tuple<DataSet, CustomFieldValueQueryReference, CustomFieldValueQueryReference> EmptyClientDataSource {
			get {
				ICommonDataService dataService = _dataService.Clone();
				// One query loads the definitions for both tables; the rows are split by
				// TableInformationKey below.
				DataTable customFields = dataService.QueryTable("Custom_Field", Entities.CustomField
					.Restrict(Fields.TableInformationKey.In(TableInfo.Client.TableInformationKey,
						TableInfo.Contact.TableInformationKey)), null);
				var language = dataService.LanguageProvider.Language;

				// Every definition maps to false here, whereas GetClients sets each flag from
				// visibleCustomFieldKeys.
				var clientCustomFieldInfo = new CustomFieldValueQueryReference(TableInfo.Client, Fields.ClientKey,
					customFields.AsEnumerable()
						.Where(r => r.Field<int>(CustomFieldEntity.TableInformationKey) == TableInfo.Client.TableInformationKey)
						.ToDictionary(r => r, r => false), Privileges.CSP_Data_Client_CustFields_View,
					dataService.Authorization, language);
				var contactCustomFieldInfo = new CustomFieldValueQueryReference(TableInfo.Contact, Fields.ContactKey,
					customFields.AsEnumerable()
						.Where(r => r.Field<int>(CustomFieldEntity.TableInformationKey) == TableInfo.Contact.TableInformationKey)
						.ToDictionary(r => r, r => false), Privileges.CSP_Data_Contact_CustFields_View,
					dataService.Authorization, language);

				// Expression Client/Contact same, excepted that do not return any row
				var dataSet = dataService.QueryTables(new TableQuery("Client",
					ClientBaseExpression.LeftJoinCustomFieldValues(clientCustomFieldInfo, Fields.ClientKey)
						.Restrict(false)),
					new TableQuery("Contact",
						ClientContactBaseExpression.LeftJoinCustomFieldValues(contactCustomFieldInfo,
							Fields.ContactKey).Restrict(false)));

				// Links Client.client_KEY as parent to Contact.client_KEY as child. Both result
				// tables must expose a client_KEY column, or this call fails.
				dataSet.Relations.Add(dataSet.Tables["Client"].Columns["client_KEY"],
					dataSet.Tables["Contact"].Columns["client_KEY"]);

				return Tuple.Create(dataSet, clientCustomFieldInfo, contactCustomFieldInfo);
			}
		}

		/// <summary>
		/// Returns clients matching the filter, at most resultLimit of them, plus the two custom
		/// field references that later contact loads need.
		/// </summary>
		public Tuple<DataSet, CustomFieldValueQueryReference, CustomFieldValueQueryReference> GetClients(ApplyFilterEventArgs args,
			int resultLimit, IEnumerable<SortElement> sortedElements, IEnumerable<int> visibleCustomFieldKeys) {
			ICommonDataService dataService = _dataService.Clone();
			DataTable customFields = dataService.QueryTable("Custom_Field", Entities.CustomField
				.Restrict(Fields.TableInformationKey.In(TableInfo.Client.TableInformationKey,
					TableInfo.Contact.TableInformationKey)), null);
			var language = dataService.LanguageProvider.Language;

			var clientCustomFieldInfo = new CustomFieldValueQueryReference(TableInfo.Client, Fields.ClientKey,
				customFields.AsEnumerable()
					.Where(r => r.Field<int>(CustomFieldEntity.TableInformationKey) == TableInfo.Client.TableInformationKey)
					.ToDictionary(r => r, r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
				Privileges.CSP_Data_Client_CustFields_View, dataService.Authorization, language);
			var contactCustomFieldInfo = new CustomFieldValueQueryReference(TableInfo.Contact, Fields.ContactKey,
				customFields.AsEnumerable()
					.Where(r => r.Field<int>(CustomFieldEntity.TableInformationKey) == TableInfo.Contact.TableInformationKey)
					.ToDictionary(r => r,
						r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
				Privileges.CSP_Data_Contact_CustFields_View, dataService.Authorization, language);

			// Office security and the search filter from args narrow the rows before custom field
			// columns are joined. Limit comes last, so the cap of resultLimit rows and the
			// ordering from sortedElements apply to the joined result.
			Expression clientQuery =
				ClientBaseExpression.Restrict(Staff.OfficeSecurityClientRestriction(dataService))
					.Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.ClientKey, args))
					.LeftJoinCustomFieldValues(clientCustomFieldInfo, Fields.ClientKey)
					.Limit(resultLimit, sortedElements.ToOrderingListElements());


			// Contacts are not returned here, only their structure
			var dataSet = dataService.QueryTables(new TableQuery("Client", clientQuery),
				new TableQuery("Contact",
					ClientContactBaseExpression.Restrict(false)
						.LeftJoinCustomFieldValues(contactCustomFieldInfo, Fields.ContactKey)));

			// Same parent–child link as in the empty source, so contacts merged later attach to
			// their client rows.
			dataSet.Relations.Add(dataSet.Tables["Client"].Columns["client_KEY"],
				dataSet.Tables["Contact"].Columns["client_KEY"]);

			return Tuple.Create(dataSet, clientCustomFieldInfo, contactCustomFieldInfo);
		}

		/// <summary>
		/// Pass the contact reference returned alongside dataSet, so the merged rows carry the same
		/// custom field columns as its empty Contact table.
		/// </summary>
		public void PopulateContactsForClient(DataSet dataSet, CustomFieldValueQueryReference contactCustomFieldInfo,
			int clientKey) {
			IDataService dataService = _dataService.Clone();
			// Besides the client key, rows are limited by the multiple-office view restriction.
			// The resulting table is named "Contact", so Merge puts its rows into the data set's
			// existing Contact table.
			dataSet.Merge(dataService.QueryTable("Contact", ClientContactBaseExpression
				.Restrict(Fields.ClientKey == clientKey & Contact.GetMultipleOfficeViewRestriction(dataService))
				.LeftJoinCustomFieldValues(contactCustomFieldInfo, Fields.ContactKey))
				);
		}
	}
}
