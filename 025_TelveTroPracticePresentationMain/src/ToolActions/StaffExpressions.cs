/*
 * Builds a reusable staff query expression that adds office and department names, contact data,
 * and the contact's primary email and phone.
 */
using TelveTro.Common.DataService;

using TelveTro.PracticeSchema;

// ReSharper disable once CheckNamespace
namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    internal static class StaffExpressions
    {
        /// <summary>
        /// The staff Description is renamed before the joins so the office and department
        /// descriptions, which are renamed too, don't collide. Office, department, email and phone
        /// are left-joined, so staff without them are kept. Email and phone rows match on
        /// ContactKey and on their type key renamed to the contact's primary type field, which
        /// picks only the primary entry.
        /// </summary>
        public static Expression StaffBaseViewExpression =>
            Entities.Staff
                .DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.ContactKey, Fields.OfficeKey, Fields.DepartmentKey,
                    Fields.Description, Fields.DateLeft)
                .Rename(Fields.Description, new FieldReference("staff__description"))
                .LeftJoin(Entities.Office.DropAllBut(Fields.OfficeKey, Fields.Description).Rename(Fields.Description, Fields.OfficeDescription), Fields.OfficeKey)
                .LeftJoin(Entities.Department.DropAllBut(Fields.DepartmentKey, Fields.Description).Rename(Fields.Description, new FieldReference("department__description")), Fields.DepartmentKey)
                .Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PrimaryContactEmailTypeKey, Fields.PrimaryContactPhoneTypeKey), Fields.ContactKey)
                .LeftJoin(Entities.ContactEmail.DropAllBut(Fields.Email, Fields.ContactEmailKey, Fields.ContactKey, Fields.ContactEmailTypeKey).Rename(Fields.ContactEmailTypeKey, Fields.PrimaryContactEmailTypeKey), Fields.ContactKey, Fields.PrimaryContactEmailTypeKey)
                .LeftJoin(Entities.ContactPhone.DropAllBut(Fields.ContactKey, Fields.Phone, Fields.Extension, Fields.ContactPhoneKey, Fields.ContactPhoneTypeKey).Rename(Fields.ContactPhoneTypeKey, Fields.PrimaryContactPhoneTypeKey), Fields.ContactKey, Fields.PrimaryContactPhoneTypeKey);
    }
}
