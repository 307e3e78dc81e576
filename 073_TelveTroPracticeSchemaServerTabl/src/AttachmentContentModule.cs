/*
 * Removes duplicate file contents before saving. Each newly added content row gets its byte length
 * and hash recorded, and stored rows with the same pair are fetched. On an exact byte match the
 * stored row is merged in and attachment rows in the data set are pointed at its key. The new row
 * is then dropped.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class AttachmentContentModule : ServerTableModuleBase {
		public AttachmentContentModule(DataSet data, ServerTableModuleContext context) : base(new GenericClientTableModule("Attachment_Content", data, context.DataService), context) {}

		public void PerformPreUpdateModifications() {
			var attachmentContentTable = Table;
			var attachmentTable = Table.DataSet.Tables["Attachment"];

			using (var sha1 = new SHA1CryptoServiceProvider()) {
				// Select returns a snapshot array of added rows, so deleting rows inside the loop
				// does not disturb it. One SHA-1 instance serves all rows and is disposed at the
				// end.
				foreach (var newAttachmentContent in attachmentContentTable.Select(string.Empty, string.Empty, DataViewRowState.Added)) {
					// Without an Attachment table no row can point at this content, so it is
					// deleted. Deleting an added row removes it outright, so nothing is inserted
					// for it.
					if (null == attachmentTable) {
						newAttachmentContent.Delete();
						continue;
					}

					var attachmentContent = newAttachmentContent.Field<byte[]>(AttachmentContentEntity.AttachmentContent);
					var length = attachmentContent.Length;
					var hashCode = ReportImage.GetByteArrayHashCode(sha1, attachmentContent);

					newAttachmentContent[AttachmentContentEntity.AttachmentContentLength] = length;
					newAttachmentContent[AttachmentContentEntity.AttachmentContentHashCode] = hashCode;

					var expression = Entities.AttachmentContent
						.Restrict(Fields.AttachmentContentLength == length & Fields.AttachmentContentHashCode == hashCode)
						.DropAllBut(FieldReference.FromDataTable(attachmentContentTable));

					var existingAttachmentContent = DataService.QueryTable(attachmentContentTable.TableName, expression);
					foreach (DataRow existingRow in existingAttachmentContent.Rows) {
						// Length and hash only narrow the candidates; the full byte comparison
						// decides, and the first exact match ends the search.
						if (existingRow.Field<byte[]>(AttachmentContentEntity.AttachmentContent).SequenceEqual(attachmentContent)) {
							Table.DataSet.Merge(new[] { existingRow });

							// Attachment rows whose current content key equals the new row's key
							// are switched to the stored key before the new row goes, so none is
							// left pointing at a key that is never saved.
							foreach (DataRow attachmentRow in attachmentTable.Rows) {
								var attachmentContentKey = newAttachmentContent[AttachmentContentEntity.AttachmentContentKey];
								if (Equals(attachmentRow.GetMostRecentValue(AttachmentEntity.AttachmentContentKey), attachmentContentKey)) {
									attachmentRow[AttachmentEntity.AttachmentContentKey] = existingRow[AttachmentContentEntity.AttachmentContentKey];
								}
							}

							newAttachmentContent.Delete();
							break;
						}
					}
				}
			}
		}
	}
}
