/*
 * Schedules deferred integrity checks on contact data while a set of changes is being saved. Each
 * public method builds a query expression whose rows are rule violations, narrows it to the
 * proposed changes where possible, and registers a closure with the request context. Only when
 * that closure runs is the query sent to the data service; its result goes to a
 * ConstraintViolationQueryDescriptor, which builds and throws a violation with a localized
 * message. The three checks that a contact has its type-specific record share
 * FindContactWithoutTypeSpecificRecords and ScheduleTest. The two portal checks build their own
 * queries and register their own closures.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints;

[ContainsConstraintSchedulers]
internal class ContactConstraints
{
  [SchedulesTestOf("Contact")]
  [SchedulesTestOf("Client")]
  public static void CheckClientContactRequiresClient(
    CommonRequestContext context,
    DataSet changes)
  {
    // Finds Client-type contacts with no Client row. The two relationships both key on ContactKey,
    // so an edit to either the Contact or the Client table can narrow the query to the contacts it
    // touched.
    Expression findContactWithoutContactRecord = ContactConstraints.FindContactWithoutTypeSpecificRecords(ContactType.Client, Entities.Client, Fields.ClientKey);
    ContactConstraints.ScheduleTest(context, changes, findContactWithoutContactRecord, StringFormatter.Format(ServerStrings.ContactConstraints_ClientContactClientRecordError(context.DataService.LanguageProvider.Language), "<Client>", "<Contact>"), new EntityRelationship(Fields.ContactKey, ContactEntity.Instance, null), new EntityRelationship(Fields.ContactKey, ClientEntity.Instance, null));
  }

  [SchedulesTestOf("Contact")]
  [SchedulesTestOf("Office")]
  public static void CheckOfficeContactRequiresOffice(
    CommonRequestContext context,
    DataSet changes)
  {
    // Same pattern as the client check, applied to Office-type contacts and the Office table.
    Expression findContactWithoutContactRecord = ContactConstraints.FindContactWithoutTypeSpecificRecords(ContactType.Office, Entities.Office, Fields.OfficeKey);
    ContactConstraints.ScheduleTest(context, changes, findContactWithoutContactRecord, StringFormatter.Format(ServerStrings.ContactConstraints_MissingOfficeRecordError(context.DataService.LanguageProvider.Language), "<Office>", "<Contact>"), new EntityRelationship(Fields.ContactKey, ContactEntity.Instance, null), new EntityRelationship(Fields.ContactKey, OfficeEntity.Instance, null));
  }

  [SchedulesTestOf("Contact")]
  [SchedulesTestOf("Staff")]
  public static void CheckStaffContactRequiresStaff(
    CommonRequestContext context,
    DataSet changes)
  {
    // Same pattern again, applied to Staff-type contacts and the Staff table.
    Expression findContactWithoutContactRecord = ContactConstraints.FindContactWithoutTypeSpecificRecords(ContactType.Staff, Entities.Staff, Fields.StaffKey);
    ContactConstraints.ScheduleTest(context, changes, findContactWithoutContactRecord, StringFormatter.Format(ServerStrings.ContactConstraints_MissingStaffRecordError(context.DataService.LanguageProvider.Language), "<Staff>", "<Contact>"), new EntityRelationship(Fields.ContactKey, ContactEntity.Instance, null), new EntityRelationship(Fields.ContactKey, StaffEntity.Instance, null));
  }

  [SchedulesTestOf("Contact")]
  public static void PortalUserKeyMustBeUniqueForStaffContacts(
    CommonRequestContext context,
    DataSet changes)
  {
    // The prefix gives the second copy of Contact its own key column name, so the self-join can
    // keep both keys and compare them.
    FieldReference otherContactKey = Fields.ContactKey.Prefix("other_");
    FieldReference contactKey = Fields.ContactKey;
    // The left side holds contacts whose type supports NetStaff and whose portal user is set. The
    // right side holds every contact, with its key renamed. Joining them on PortalUserKey and
    // dropping pairs with equal keys leaves one row per other contact that shares the portal user.
    // For example, staff contact 10 and any contact 11 that both point at portal user 7 produce
    // the row (10, 11).
    Expression expression = ((Expression) Entities.Contact).Restrict(((Expression) Fields.ContactTypeKey).In(((IEnumerable<ContactType>) ContactTypes.ThatSupportNetStaff).Select<ContactType, Expression>((Func<ContactType, Expression>) (type => new Expression((object) type))).ToArray<Expression>()) & ((Expression) Fields.PortalUserKey).IsNotNull()).DropAllBut(contactKey, Fields.PortalUserKey).Join(((Expression) Entities.Contact).DropAllBut(contactKey, Fields.PortalUserKey).Rename(contactKey, otherContactKey), Fields.PortalUserKey).Restrict((Expression) contactKey != (Expression) otherContactKey);
    ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(expression, new EntityRelationship(contactKey, (IEntity) ContactEntity.Instance, (FieldReference) null));
    Expression findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (PortalUserKeyMustBeUniqueForStaffContacts), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\ContactConstraints.cs");
    // When the descriptor returns no query for these changes, no test is registered.
    if ((object)findViolations == null)
      return;
    // The lambda captures findViolations and the descriptor, so the query runs when the context
    // executes its integrity tests, not at scheduling time.
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      DataTable violations = context.DataService.QueryTable(findViolations, 132, nameof (PortalUserKeyMustBeUniqueForStaffContacts), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\ContactConstraints.cs");
      violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, StringFormatter.Format(ServerStrings.ContactConstraints_PortalSingleContactError(context.DataService.LanguageProvider.Language), BrandManager.GetString("NetStaff_CS", context.DataService.LanguageProvider.Language), "<Contact>"));
    }));
  }

  [SchedulesTestOf("Contact")]
  public static void CompatiblePortalCheck(CommonRequestContext context, DataSet changes)
  {
    // Collects the keys of added or modified Contact rows that touched the type or portal-user
    // columns and now have a portal user. Rows whose portal user was cleared are left out, because
    // a contact without a portal user cannot violate this rule.
    DataTable contactKeys = DataSetToolsInPractice.TouchedRows(DataSetToolsInPractice.RowsOfTable(changes, "Contact"), DataRowState.Modified | DataRowState.Added, "contact_type_KEY", "portal_user_KEY").Where<DataRow>((Func<DataRow, bool>) (row => !row.IsNull("portal_user_KEY"))).Select<DataRow, int>((Func<DataRow, int>) (row => row.Field<int>("contact_KEY"))).ToDataTable<int>();
    // With no such rows there is nothing to check, so no test is registered.
    if (contactKeys.Rows.Count <= 0)
      return;
    // In C#, & binds tighter than |, so a row violates the rule when either of two conditions
    // holds. The first is a NetStaff-capable contact type linked to a portal user that is not
    // NetStaff. The second is a NetClient-capable contact type linked to a portal user that is
    // neither NetClient nor TemporaryNetClient.
    Expression violationQuery = ((Expression) Entities.Contact).Restrict(((Expression) Fields.ContactKey).In(new Expression(contactKeys))).DropAllBut(Fields.ContactKey, Fields.ContactTypeKey, Fields.PortalUserKey).Join(((Expression) Entities.PortalUser).DropAllBut(Fields.PortalUserKey, Fields.PortalUserTypeKey), Fields.PortalUserKey).Restrict(((Expression) Fields.ContactTypeKey).In(((IEnumerable<ContactType>) ContactTypes.ThatSupportNetStaff).Select<ContactType, Expression>((Func<ContactType, Expression>) (type => new Expression((object) type))).ToArray<Expression>()) & (Expression) Fields.PortalUserTypeKey != (Expression) (Enum) PortalUserType.NetStaff | ((Expression) Fields.ContactTypeKey).In(((IEnumerable<ContactType>) ContactTypes.ThatSupportNetClient).Select<ContactType, Expression>((Func<ContactType, Expression>) (type => new Expression((object) type))).ToArray<Expression>()) & ((Expression) Fields.PortalUserTypeKey).NotIn((Expression) (Enum) PortalUserType.NetClient, (Expression) (Enum) PortalUserType.TemporaryNetClient));
    ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationQuery, new EntityRelationship(Fields.ContactKey, (IEntity) ContactEntity.Instance, (FieldReference) null));
    // This query is not passed through GetViolationQueryFilteredByProposedChanges, because the key
    // list already limits it to the changed contacts.
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      DataTable violations = context.DataService.QueryTable(violationQuery, 195, nameof (CompatiblePortalCheck), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\ContactConstraints.cs");
      CultureInfo language = context.DataService.LanguageProvider.Language;
      violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, StringFormatter.Format(ServerStrings.ContactConstraints_InvalidPortal(language), "<Contact>", BrandManager.GetString("NetStaff_CS", language), "<Staff>", "<Office>", BrandManager.GetString("NetClient_CS", language), "<Client>"));
    }));
  }

  /// <exception cref="T:System.ArgumentNullException">
  /// <paramref name="context" /> or <paramref name="affectedRelationships" /> are a  <see langword="null" />.</exception>
  private static void ScheduleTest(
    CommonRequestContext context,
    DataSet changes,
    Expression violationQuery,
    string errorMessage,
    params EntityRelationship[] affectedRelationships)
  {
    if (context == null)
      throw new ArgumentNullException(nameof (context));
    if (affectedRelationships == null)
      throw new ArgumentNullException(nameof (affectedRelationships));
    // When the change set already carries errors, the check is skipped rather than queued.
    if (changes != null && changes.HasErrors)
      return;
    ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationQuery, affectedRelationships);
    // The descriptor uses affectedRelationships to restrict violationQuery to rows related to the
    // proposed changes.
    Expression findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof (ScheduleTest), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\ContactConstraints.cs");
    if ((object)findViolations == null)
      return;
    context.AddIntegrityConstraintTest((Action) (() =>
    {
      DataTable violations = context.DataService.QueryTable(findViolations, 244, nameof (ScheduleTest), "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema.Server\\TableModules\\Constraints\\ContactConstraints.cs");
      violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
    }));
  }

  private static Expression FindContactWithoutTypeSpecificRecords(
    ContactType contactType,
    Expression typeSpecificTable,
    FieldReference typeSpecificKeyField)
  {
    // The left join keeps every contact of the given type. The type-specific key is null exactly
    // where no matching record exists. For example, Client contact 42 with no Client row comes
    // back with ClientKey null and is reported.
    Expression contactWithoutContactRecord = Entities.Contact.DropAllBut(Fields.ContactKey, Fields.ContactTypeKey).Restrict(Fields.ContactTypeKey == (Expression)contactType).LeftJoin(typeSpecificTable.DropAllBut(Fields.ContactKey, typeSpecificKeyField), Fields.ContactKey).Restrict(typeSpecificKeyField.IsNull());
    return contactWithoutContactRecord;
  }
}
