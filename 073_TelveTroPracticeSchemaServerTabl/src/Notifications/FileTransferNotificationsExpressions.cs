/*
 * Builds data-service query expressions that gather, for a set of file transfers, transfer files
 * or portal users, the readable details a notification needs. Each method filters one table by the
 * given keys, joins staff, contact and client tables, and trims the result to the columns its
 * caller reads. The transfer methods rename ContactKey to a role-specific key (StaffContactKey,
 * ContactContactKey, OfContactKey) before each join, so the same contact table can be joined more
 * than once. They also alias Description columns so that staff and contact descriptions do not
 * collide. The methods share no state and can be called in any order.
 */
using TelveTro.PracticeSchema.Enumerations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TelveTro.PracticeSchema.Server.TableModules.Notifications
{
	/// <summary>
	/// notification event definition
	/// </summary>
	/// <see cref="FileTransferNotifications"/>
	/// <seealso cref="PortalUserNotifications"/>
	/// <seealso cref="ReviewAssignmentNotifications"/>
	/// <seealso cref="TimeAssignmentNotifications"/>
	static class FileTransferNotificationsExpressions
	{
		/// <summary>
		/// Files ready for download notification expression.
		/// </summary>
		public static TelveTro.Common.DataService.Expression FilesReadyForDownloadNotificationExpression(IEnumerable<int> downloadedFileTransferKeys)
		{
			// Filters transfers to the given keys and joins staff on StaffContactKey. Staff
			// Description is aliased to "staff__description" so it stays apart from the contact
			// description added later. The contact join is inner, so a transfer whose staff or
			// contact row is missing yields no row. The "of" contact and the client are
			// left-joined, so ClientKey and the "of" contact columns are null when that contact is
			// absent or is not a client. The final DropAllBut leaves one row per transfer with
			// staff, subject, contact name, client and contact type.
			return Entities.FileTransfer
				.Restrict(Fields.FileTransferKey.In(downloadedFileTransferKeys.Select(x => (TelveTro.Common.DataService.Expression)x)))
				.DropAllBut(Fields.FileTransferKey, Fields.Subject, Fields.StaffContactKey, Fields.ContactContactKey, Fields.OfContactKey)
				.Join(Entities.Staff.Rename(Fields.ContactKey, Fields.StaffContactKey, Fields.Description,
					new TelveTro.Common.DataService.FieldReference("staff__description")), Fields.StaffContactKey)
				.Join(Entities.Contact.Rename(Fields.ContactKey, Fields.ContactContactKey).DropAllBut(Fields.ContactContactKey, Fields.FileAs),
					Fields.ContactContactKey)
				.LeftJoin(Entities.Contact.Rename(Fields.ContactKey, Fields.OfContactKey, Fields.Description,
						new TelveTro.Common.DataService.FieldReference("of_contact__description"))
					.DropAllBut(Fields.OfContactKey, Fields.ContactTypeKey, new TelveTro.Common.DataService.FieldReference("of_contact__description")),
					Fields.OfContactKey)
				.LeftJoin(
					Entities.Client.Rename(Fields.ContactKey, Fields.OfContactKey).DropAllBut(Fields.ClientKey, Fields.OfContactKey),
					Fields.OfContactKey).DropAllBut(Fields.StaffKey, Fields.FileAs, Fields.Subject, Fields.ClientKey, Fields.ContactTypeKey,
					new TelveTro.Common.DataService.FieldReference("staff__description"), new TelveTro.Common.DataService.FieldReference("of_contact__description"));
		}

		/// <summary>
		/// File downloaded notification expression.
		/// </summary>
		public static TelveTro.Common.DataService.Expression FileDownloadedNotificationExpression(IEnumerable<int> downloadedFileTransferKeys)
		{
			// Starts from transfer files rather than transfers, matching the given keys against
			// FileTransferFileKey, so one row comes back per file with its FileName. The parent
			// transfer adds FileTransferTypeKey, which is kept in the output. The staff, contact,
			// "of" contact and client joins then follow the same pattern and nullability as the
			// files-ready expression.
			return Entities.FileTransferFile
				.Restrict(Fields.FileTransferFileKey.In(downloadedFileTransferKeys.Select(x => (TelveTro.Common.DataService.Expression)x)))
				.DropAllBut(Fields.FileTransferKey, Fields.FileName)
				.Join(Entities.FileTransfer.DropAllBut(Fields.FileTransferKey, Fields.Subject, Fields.StaffContactKey, Fields.ContactContactKey,
					Fields.FileTransferTypeKey, Fields.OfContactKey), Fields.FileTransferKey)
				.Join(Entities.Staff.Rename(Fields.ContactKey, Fields.StaffContactKey, Fields.Description,
					new TelveTro.Common.DataService.FieldReference("staff__description")), Fields.StaffContactKey)
				.Join(Entities.Contact.Rename(Fields.ContactKey, Fields.ContactContactKey).DropAllBut(Fields.ContactContactKey, Fields.FileAs),
					Fields.ContactContactKey)
				.LeftJoin(Entities.Contact.Rename(Fields.ContactKey, Fields.OfContactKey, Fields.Description,
						new TelveTro.Common.DataService.FieldReference("of_contact__description"))
					.DropAllBut(Fields.OfContactKey, Fields.ContactTypeKey, new TelveTro.Common.DataService.FieldReference("of_contact__description")),
					Fields.OfContactKey)
				.LeftJoin(
					Entities.Client.Rename(Fields.ContactKey, Fields.OfContactKey).DropAllBut(Fields.ClientKey, Fields.OfContactKey),
					Fields.OfContactKey).DropAllBut(Fields.StaffKey, Fields.FileAs, Fields.FileName, Fields.Subject, Fields.ClientKey, Fields.ContactTypeKey, Fields.FileTransferTypeKey,
					new TelveTro.Common.DataService.FieldReference("staff__description"), new TelveTro.Common.DataService.FieldReference("of_contact__description"));
		}

		/// <summary>
		/// File transfer completed notification expression.
		/// </summary>
		public static TelveTro.Common.DataService.Expression FileTransferCompletedNotificationExpression(IEnumerable<int> completedFileTransferKeys)
		{
			// Uses the same joins as the files-ready expression. Only the final column order
			// differs, so any caller that reads by column name gets the same fields.
			return Entities.FileTransfer
				.Restrict(Fields.FileTransferKey.In(completedFileTransferKeys.Select(x => (TelveTro.Common.DataService.Expression)x)))
				.DropAllBut(Fields.FileTransferKey, Fields.Subject, Fields.StaffContactKey, Fields.ContactContactKey, Fields.OfContactKey)
				.Join(Entities.Staff.Rename(Fields.ContactKey, Fields.StaffContactKey, Fields.Description,
					new TelveTro.Common.DataService.FieldReference("staff__description")), Fields.StaffContactKey)
				.Join(Entities.Contact.Rename(Fields.ContactKey, Fields.ContactContactKey).DropAllBut(Fields.ContactContactKey, Fields.FileAs),
					Fields.ContactContactKey)
				.LeftJoin(Entities.Contact.Rename(Fields.ContactKey, Fields.OfContactKey, Fields.Description,
						new TelveTro.Common.DataService.FieldReference("of_contact__description"))
					.DropAllBut(Fields.OfContactKey, Fields.ContactTypeKey, new TelveTro.Common.DataService.FieldReference("of_contact__description")),
					Fields.OfContactKey)
				.LeftJoin(
					Entities.Client.Rename(Fields.ContactKey, Fields.OfContactKey).DropAllBut(Fields.ClientKey, Fields.OfContactKey),
					Fields.OfContactKey).DropAllBut(Fields.Subject, Fields.FileAs, Fields.ClientKey, Fields.StaffKey, Fields.ContactTypeKey,
					new TelveTro.Common.DataService.FieldReference("staff__description"), new TelveTro.Common.DataService.FieldReference("of_contact__description"));
		}

		/// <summary>
		/// File signed or rejected notification expression.
		/// </summary>
		public static TelveTro.Common.DataService.Expression FileSignedOrRejectedNotificationExpression(IEnumerable<int> fileTransferFileKeys)
		{
			// Joins the "of" contact only for its ContactTypeKey, and joins staff without aliasing
			// its Description. The client's Description is aliased instead, and ManagerStaffKey
			// and PartnerStaffKey are added. The last inner join keeps only files that have an
			// accepted or rejected signature-request event. A file with neither event drops out,
			// and a file with several such events yields one row per event, each carrying its
			// FileTransferEventTypeKey.
			return Entities.FileTransferFile
				.Restrict(Fields.FileTransferFileKey.In(fileTransferFileKeys.Select(x => (TelveTro.Common.DataService.Expression)x)))
				.DropAllBut(Fields.FileTransferFileKey, Fields.FileTransferKey, Fields.FileName, Fields.FileTransferFileSignatureStatusKey)
				.Join(Entities.FileTransfer.DropAllBut(Fields.FileTransferKey, Fields.StaffContactKey, Fields.ContactContactKey, Fields.OfContactKey, Fields.Subject),
					Fields.FileTransferKey)
				.LeftJoin(Entities.Contact.Rename(Fields.ContactKey, Fields.OfContactKey).DropAllBut(Fields.ContactTypeKey, Fields.OfContactKey), Fields.OfContactKey)
				.Join(Entities.Contact.Rename(Fields.ContactKey, Fields.ContactContactKey).DropAllBut(Fields.ContactContactKey, Fields.FileAs),
					Fields.ContactContactKey)
				.Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.Description, Fields.ContactKey).Rename(Fields.ContactKey, Fields.StaffContactKey),
					Fields.StaffContactKey)
				.LeftJoin(
					Entities.Client.DropAllBut(Fields.ClientKey, Fields.ContactKey, Fields.ManagerStaffKey, Fields.PartnerStaffKey, Fields.Description)
								.Rename(Fields.ContactKey, Fields.OfContactKey, Fields.Description,
						new TelveTro.Common.DataService.FieldReference("of__contact_description")), Fields.OfContactKey)
				.Join(Entities.FileTransferEvent.Restrict(
						Fields.FileTransferEventTypeKey == FileTransferEventType.SignatureRequestAccepted | Fields.FileTransferEventTypeKey == FileTransferEventType.SignatureRequestRejected)
					.DropAllBut(Fields.FileTransferFileKey, Fields.FileTransferEventTypeKey), Fields.FileTransferFileKey)
				.DropAllBut(Fields.ClientKey, Fields.PartnerStaffKey, Fields.ManagerStaffKey, Fields.StaffKey, Fields.FileAs, Fields.FileName,
					Fields.Description, Fields.FileTransferFileSignatureStatusKey, Fields.FileTransferEventTypeKey, Fields.Subject, Fields.ContactTypeKey,
					new TelveTro.Common.DataService.FieldReference("of__contact_description"));
		}

		/// <summary>
		/// Client Portal User notification expression.
		/// </summary>
		public static TelveTro.Common.DataService.Expression ClientPortalUserNotificationExpression(IEnumerable<int> portalUserKeys)
		{
			// Matches portal users to the given keys and inner-joins their type and their contact
			// by PortalUserKey. Users lacking either row are dropped. The client is left-joined on
			// ContactKey, so ClientKey is null for contacts that are not clients. No final
			// DropAllBut is applied, so every column kept above is returned; the portal-user
			// recorder reads file_as, PortalUserTypeKey, Login and ClientKey.
			return Entities.PortalUser
				.Restrict(Fields.PortalUserKey.In(portalUserKeys.Select(x => (TelveTro.Common.DataService.Expression)x)))
				.DropAllBut(Fields.PortalUserKey, Fields.PortalUserTypeKey, Fields.Login)
				.Join(Entities.PortalUserType.DropAllBut(Fields.PortalUserTypeKey), Fields.PortalUserTypeKey)
				.Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PortalUserKey, Fields.FileAs), Fields.PortalUserKey)        
				.LeftJoin(Entities.Client.DropAllBut(Fields.ContactKey, Fields.ClientKey), Fields.ContactKey);

		}
	}
}
