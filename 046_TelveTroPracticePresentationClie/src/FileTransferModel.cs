/*
 * Turns file transfer records into bindable view models. GetExpression builds the query: the file
 * transfer joined to its type and status descriptions, three renamed copies of a contact
 * projection, two of a portal user projection, and staff and client tables, all filtered by view
 * privileges. The copies are kept apart by passing them through Prefix with the of__, contact__
 * and staff__ prefixes, and Update reads columns back under those same names. CreateModels runs
 * Update once per row of a result table. GetColumnName works the other way, from a model property
 * name to the result column behind it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using FieldReference = TelveTro.Common.DataService.FieldReference;

namespace TelveTro.Practice.Presentation.ClientManagement
{
	/// <summary>
	/// Holds one file transfer row and the people tied to it. Most properties are plain copies of a
	/// column; the Local, String, Description and Icon properties are computed on every read from a
	/// stored value.
	/// </summary>
	internal class FileTransferModel
	{
		#region Public Static Data

		/// <summary>
		/// Public, unlike the contact and staff prefixes, so code outside this class can also name
		/// of__ columns.
		/// </summary>
		public const string OfPrefix = @"of__";

		private const string ContactPrefix = @"contact__";
		private const string StaffPrefix = @"staff__";

		/// <summary>
		/// Both the type and the status tables have a Description column, so GetExpression renames
		/// each to one of these names before joining. GetColumnName hands out the same names, so a
		/// display column lines up with its query column.
		/// </summary>
		private static readonly FieldReference _statusDescriptionField = new FieldReference(@"File_Transfer_Status" + Fields.Description.Name);
		private static readonly FieldReference _typeDescriptionField = new FieldReference(@"File_Transfer_Type" + Fields.Description.Name);

		#endregion

		/// <summary>
		/// Created empty by the constructor; Update never touches it, so callers must fill it
		/// themselves.
		/// </summary>
		public BindingList<FileTransferFileModel> Files { get; private set; }

		#region File_Transfer

		public int FileTransferKey { get; set; }

		public int FileTransferStatusKey { get; set; }

		public DateTime FileTransferCreateDateUtc { get; set; }

		/// <summary>
		/// Converted on every read using the machine's current time zone; the stored UTC value
		/// never changes.
		/// </summary>
		public DateTime FileTransferCreateDateLocal
		{
			get { return FileTransferCreateDateUtc.ToLocalTime(); }
		}

		public DateTime? CompleteDateUtc { get; set; }
		public DateTime? CompleteDateLocal
		{
			// A null completion date stays null rather than becoming a default DateTime.
			get { return CompleteDateUtc == null ? (DateTime?) null : CompleteDateUtc.Value.ToLocalTime(); }
		}

		public DateTime? ExpirationDateUtc { get; set; }

		public DateTime? ExpirationDateLocal
		{
			get { return ExpirationDateUtc == null ? (DateTime?)null : ExpirationDateUtc.Value.ToLocalTime(); }
		}

		public string Subject { get; set; }
		public string Body { get; set; }
		public int FileCount { get; set; }
		/// <summary>
		/// Only Update sets this, from the total file size column in bytes. Being an int, it can
		/// hold at most int.MaxValue, about 2 GB.
		/// </summary>
		public int TotalSize { get; private set; }

		public string TotalSizeString
		{
			get { return BytesToString(TotalSize); }
		}

		public FileTransferType FileTransferType { get; set; }
		
		/// <summary>
		/// Returns the description text itself, not an image, so whatever shows the icon must map
		/// it from that text.
		/// </summary>
		public string FileTransferTypeIcon
		{
			get { return FileTransferTypeDescription; }
		}

		public string FileTransferTypeDescription
		{
			get { return EnumCache.GetEnumDescription(FileTransferType); }
		}

		public FileTransferStatus FileTransferStatus
		{
			// A plain cast of the stored key, so a key with no matching enum member still gives a
			// value, just an unnamed one.
			get { return (FileTransferStatus)FileTransferStatusKey; }
		}

		public string FileTransferStatusDescription
		{
			get { return EnumCache.GetEnumDescription(FileTransferStatus); }
		}

		#endregion

		#region Staff

		public int StaffKey { get; set; }

		public string StaffDescription { get; set; }

		public string StaffId { get; set; }

		public string StaffIcon
		{
			get
			{
				// Always empty, whatever staff data the model holds.
				return string.Empty;
			}
		}

		#endregion

		#region Contact

		public int ContactKey { get; set; }

		public string ContactFileAs { get; set; }

		public string ContactId { get; set; }

		public ContactType ContactType { get; set; }

		public string ContactTypeDescription { get; set; }

		public string ContactTypeIcon
		{
			get { return ContactTypeDescription; }
		}

		#endregion

		#region OfContact

		/// <summary>
		/// Nullable because Update reads of__contact_KEY as int?, so a row with no of contact
		/// leaves null here rather than throwing.
		/// </summary>
		public int? OfContactKey { get; set; }

		public string OfContactDescription { get; set; }

		public string OfContactId { get; set; }

		public ContactType? OfContactType { get; set; }

		public string OfContactTypeDescription { get; set; }

		public string OfContactTypeIcon
		{
			get { return OfContactTypeDescription; }
		}

		#endregion

		#region Staff_Portal_User

		public int StaffPortalUserKey { get; set; }

		public string StaffPortalFirstName { get; set; }

		public string StaffPortalLastName { get; set; }

		public string StaffPortalEmailAddress { get; set; }

		public string StaffPortalLogin { get; set; }

		#endregion

		#region Client_Portal_User

		public string ContactPortalFirstName { get; set; }

		public string ContactPortalLastName { get; set; }

		public string ContactPortalEmailAddress { get; set; }

		public string ContactPortalLogin { get; set; }

		#endregion

		public FileTransferModel()
		{
			Files = new BindingList<FileTransferFileModel>();
		}

		/// <summary>
		/// Copies only the columns named in columnsInRow, so a table holding a subset of columns
		/// still works; properties whose column is missing keep their current values. Reads typed
		/// as int or DateTime throw if the cell is DBNull, so those columns must be filled whenever
		/// present. It returns this so CreateModels can build and fill a model in one expression.
		/// </summary>
		public FileTransferModel Update(DataRow row, HashSet<string> columnsInRow)
		{
			#region File_Transfer

			if (columnsInRow.Contains(FileTransferEntity.FileTransferKey))
			{
				FileTransferKey = row.Field<int>(FileTransferEntity.FileTransferKey);
			}

			if (columnsInRow.Contains(FileTransferEntity.FileTransferStatusKey))
			{
				FileTransferStatusKey = row.Field<int>(FileTransferEntity.FileTransferStatusKey);
			}

			if (columnsInRow.Contains(FileTransferEntity.Subject))
			{
				Subject = row.Field<string>(FileTransferEntity.Subject);
			}

			if (columnsInRow.Contains(FileTransferEntity.Body))
			{
				Body = row.Field<string>(FileTransferEntity.Body);
			}

			if (columnsInRow.Contains(FileTransferEntity.FileCount))
			{
				FileCount = row.Field<int>(FileTransferEntity.FileCount);
			}

			if ( columnsInRow.Contains(FileTransferEntity.TotalFileSize))
			{
				TotalSize = row.Field<int>(FileTransferEntity.TotalFileSize);
			}

			if (columnsInRow.Contains(FileTransferEntity.FileTransferCreateDateUtc))
			{
				FileTransferCreateDateUtc = row.Field<DateTime>(FileTransferEntity.FileTransferCreateDateUtc);
			}

			if (columnsInRow.Contains(FileTransferEntity.CompleteDateUtc))
			{
				// Read as nullable because an unfinished transfer can have no completion date.
				CompleteDateUtc = row.Field<DateTime?>(FileTransferEntity.CompleteDateUtc);
			}

			if (columnsInRow.Contains(FileTransferEntity.FileTransferTypeKey))
			{
				FileTransferType = (FileTransferType)row.Field<int>(FileTransferEntity.FileTransferTypeKey);
			}

			if (columnsInRow.Contains(FileTransferEntity.ExpirationDateUtc))
			{
				ExpirationDateUtc = row.Field<DateTime?>(FileTransferEntity.ExpirationDateUtc);
			}

			#endregion

			#region Client_Contact

			if (columnsInRow.Contains(FileTransferEntity.ContactContactKey))
			{
				ContactKey = row.Field<int>(FileTransferEntity.ContactContactKey);
			}

			// Literal names here must match what Prefix produces from the contact projection in
			// GetExpression, for example contact__ plus file_as.
			if (columnsInRow.Contains(@"contact__file_as"))
			{
				ContactFileAs = row.Field<string>(@"contact__file_as");
			}

			if (columnsInRow.Contains(@"contact__contact_id"))
			{
				ContactId = row.Field<string>(@"contact__contact_id");
			}

			if (columnsInRow.Contains(@"contact__contact_type_KEY"))
			{
				ContactType = (ContactType)row.Field<int>(@"contact__contact_type_KEY");
			}

			if (columnsInRow.Contains(@"contact__contact_type__description"))
			{
				ContactTypeDescription = row.Field<string>(@"contact__contact_type__description");
			}

			#endregion

			#region Staff_Contact

			if (columnsInRow.Contains(@"staff_KEY"))
			{
				StaffKey = row.Field<int>(@"staff_KEY");
			}

			if (columnsInRow.Contains(@"staff__description"))
			{
				StaffDescription = row.Field<string>(@"staff__description");
			}

			if (columnsInRow.Contains(@"staff__contact_id"))
			{
				StaffId = row.Field<string>(@"staff__contact_id");
			}

			#endregion

			#region Of_Contact

			if ( columnsInRow.Contains(@"of__contact_KEY"))
			{
				OfContactKey = row.Field<int?>(@"of__contact_KEY");
			}

			if (columnsInRow.Contains(@"of__description"))
			{
				OfContactDescription = row.Field<string>(@"of__description");
			}

			if (columnsInRow.Contains(@"of__contact_id"))
			{
				OfContactId = row.Field<string>(@"of__contact_id");
			}

			if ( columnsInRow.Contains(@"of__contact_type_KEY"))
			{
				OfContactType = (ContactType?)row.Field<int?>(@"of__contact_type_KEY");
			}

			if ( columnsInRow.Contains(@"of__contact_type__description"))
			{
				OfContactTypeDescription = row.Field<string>(@"of__contact_type__description");
			}

			#endregion

			#region Client_Portal_User

			// Portal user columns come from the two prefixed portal user projections, so
			// ContactPrefix and StaffPrefix decide which user each value belongs to.
			if (columnsInRow.Contains(ContactPrefix + PortalUserEntity.Login))
			{
				ContactPortalLogin = row.Field<string>(ContactPrefix + PortalUserEntity.Login);
			}

			if (columnsInRow.Contains(ContactPrefix + PortalUserEntity.FirstName))
			{
				ContactPortalFirstName = row.Field<string>(ContactPrefix + PortalUserEntity.FirstName);
			}

			if (columnsInRow.Contains(ContactPrefix + PortalUserEntity.LastName))
			{
				ContactPortalLastName = row.Field<string>(ContactPrefix + PortalUserEntity.LastName);
			}

			if (columnsInRow.Contains(ContactPrefix + PortalUserEntity.EmailAddress))
			{
				ContactPortalEmailAddress = row.Field<string>(ContactPrefix + PortalUserEntity.EmailAddress);
			}

			#endregion

			#region Staff_Portal_User

			if (columnsInRow.Contains(StaffPrefix + PortalUserEntity.PortalUserKey))
			{
				StaffPortalUserKey = row.Field<int>(StaffPrefix + PortalUserEntity.PortalUserKey);
			}

			if (columnsInRow.Contains(StaffPrefix + PortalUserEntity.Login))
			{
				StaffPortalLogin = row.Field<string>(StaffPrefix + PortalUserEntity.Login);
			}

			if (columnsInRow.Contains(StaffPrefix + PortalUserEntity.FirstName))
			{
				StaffPortalFirstName = row.Field<string>(StaffPrefix + PortalUserEntity.FirstName);
			}

			if (columnsInRow.Contains(StaffPrefix + PortalUserEntity.LastName))
			{
				StaffPortalLastName = row.Field<string>(StaffPrefix + PortalUserEntity.LastName);
			}

			if (columnsInRow.Contains(StaffPrefix + PortalUserEntity.EmailAddress))
			{
				StaffPortalEmailAddress = row.Field<string>(StaffPrefix + PortalUserEntity.EmailAddress);
			}

			#endregion

			return this;
		}

		/// <summary>
		/// Maps a model property name to the result column that holds its data, so a computed
		/// property resolves to its source. For example, CompleteDateLocal and CompleteDateUtc both
		/// give the CompleteDateUtc column, and TotalSizeString gives the total file size column,
		/// so an operation on the displayed value acts on the stored one. Names with no case throw
		/// InvalidOperationException; that includes StaffKey, StaffPortalUserKey, OfContactKey,
		/// StaffIcon, FileTransferStatus and Files.
		/// </summary>
		public static string GetColumnName(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(FileTransferKey):
					return FileTransferEntity.FileTransferKey;

				case nameof(FileTransferStatusKey):
					return FileTransferEntity.FileTransferStatusKey;

				case nameof(Subject):
					return FileTransferEntity.Subject;

				case nameof(Body):
					return FileTransferEntity.Body;

				case nameof(FileCount):
					return FileTransferEntity.FileCount;

				case nameof(TotalSize):
				case nameof(TotalSizeString):
					return FileTransferEntity.TotalFileSize;

				case nameof(FileTransferCreateDateUtc):
				case nameof(FileTransferCreateDateLocal):
					return FileTransferEntity.FileTransferCreateDateUtc;

				case nameof(CompleteDateUtc):
				case nameof(CompleteDateLocal):
					return FileTransferEntity.CompleteDateUtc;

				case nameof(FileTransferType):
					return FileTransferEntity.FileTransferTypeKey;

				case nameof(ExpirationDateUtc):
				case nameof(ExpirationDateLocal):
					return FileTransferEntity.ExpirationDateUtc;

				// The icon and the description share one column because the icon getter returns
				// the description text.
				case nameof(FileTransferTypeDescription):
				case nameof(FileTransferTypeIcon):
					return _typeDescriptionField.Name;

				case nameof(FileTransferStatusDescription):
					return _statusDescriptionField.Name;

				case nameof(ContactKey):
					return @"contact__contact_KEY";

				case nameof(ContactFileAs):
					return @"contact__file_as";

				case nameof(ContactId):
					return @"contact__contact_id";

				case nameof(ContactType):
					return @"contact__contact_type_KEY";

				case nameof(ContactTypeDescription):
				case nameof(ContactTypeIcon):
					return @"contact__contact_type__description";

				case nameof(StaffDescription):
					return @"staff__description";

				case nameof(StaffId):
					return @"staff__contact_id";

				case nameof(OfContactDescription):
					return @"of__description";

				case nameof(OfContactId):
					return @"of__contact_id";

				case nameof(OfContactType):
					return @"of__contact_type_KEY";

				case nameof(OfContactTypeDescription):
				case nameof(OfContactTypeIcon):
					return @"of__contact_type__description";

				case nameof(ContactPortalLogin):
					return ContactPrefix + PortalUserEntity.Login;

				case nameof(ContactPortalFirstName):
					return ContactPrefix + PortalUserEntity.FirstName;

				case nameof(ContactPortalLastName):
					return ContactPrefix + PortalUserEntity.LastName;

				case nameof(ContactPortalEmailAddress):
					return ContactPrefix + PortalUserEntity.EmailAddress;

				case nameof(StaffPortalLogin):
					return StaffPrefix + PortalUserEntity.Login;

				case nameof(StaffPortalFirstName):
					return StaffPrefix + PortalUserEntity.FirstName;

				case nameof(StaffPortalLastName):
					return StaffPrefix + PortalUserEntity.LastName;

				case nameof(StaffPortalEmailAddress):
					return StaffPrefix + PortalUserEntity.EmailAddress;

				default:
					throw new InvalidOperationException(@"Unknown FileTransferModel property name: " + propertyName);
			}
		}

		/// <summary>
		/// The set of column names is built once and shared by every row's Update call. The query
		/// is lazy: models are created only when the result is enumerated, and again on each new
		/// enumeration, so the table must be left unchanged until then. An empty table gives an
		/// empty sequence.
		/// </summary>
		public static IEnumerable<FileTransferModel> CreateModels(DataTable fileTransferTable)
		{
			var columnNames = new HashSet<string>(fileTransferTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName));

			return fileTransferTable
				.AsEnumerable()
				.Select(row => new {row, model = new FileTransferModel()})
				.Select(d => d.model.Update(d.row, columnNames));
		}

		/// <summary>
		/// Builds the query whose result columns Update and GetColumnName expect. Changing a
		/// prefix, rename or kept field here changes the column names those methods rely on.
		/// </summary>
		[NotNull]
		public static Expression GetExpression([NotNull] ICommonDataService dataService)
		{
			#region Contact

			// One contact projection trimmed to its identifying and type fields. It is reused
			// three times below under different prefixes, for the of, client and staff roles.
			var contactExpression =
				Entities.Contact
				.DropAllBut(
					Fields.ContactId,
					Fields.Description,
					Fields.FileAs,
					Fields.ContactKey,
					Fields.ContactTypeKey,
					new FieldReference(@"contact_id_sortable"),
					Fields.ContactTypeDescription
				);

			#endregion

			#region Portal_User

			// Portal user projection reused twice below, once under ContactPrefix and once under
			// StaffPrefix.
			var portalUserExpression =
				Entities.PortalUser
				.DropAllBut(
					Fields.Login,
					Fields.FirstName,
					Fields.LastName,
					Fields.EmailAddress,
					Fields.PortalUserTypeKey,
					Fields.PortalUserKey
				);

			#endregion

			#region Main_Expression

			// Type and status are joined on their keys after their Description columns are
			// renamed, so the two names do not clash. Staff is joined after its ContactKey is
			// renamed to StaffContactKey, and Client after its keys are renamed to OfContactKey
			// and OfClientKey, so each joins on the matching file transfer field.
			var file_transfer =
				Entities.FileTransfer
					.Join(Entities.FileTransferType.Rename(Fields.Description, _typeDescriptionField).DropAllBut(_typeDescriptionField, Fields.FileTransferTypeKey), Fields.FileTransferTypeKey)
					.Join(Entities.FileTransferStatus.Rename(Fields.Description, _statusDescriptionField).DropAllBut(_statusDescriptionField, Fields.FileTransferStatusKey), Fields.FileTransferStatusKey)
					
					// Staff and Client Portal User Keys
					// outer join because to a client contact or staff contact
					.LeftJoin(contactExpression.Prefix(string.Empty, OfPrefix), Fields.OfContactKey)
					.LeftJoin(contactExpression.Prefix(string.Empty, ContactPrefix), Fields.ContactContactKey)
					.LeftJoin(contactExpression.Prefix(string.Empty, StaffPrefix), Fields.StaffContactKey)
					.LeftJoin(portalUserExpression.Prefix(string.Empty, ContactPrefix), Fields.ContactPortalUserKey)
					.LeftJoin(portalUserExpression.Prefix(string.Empty, StaffPrefix), Fields.StaffPortalUserKey)
					.LeftJoin(
						Entities.Staff.Rename(Fields.ContactKey, Fields.StaffContactKey).DropAllBut(Fields.StaffKey, Fields.OfficeKey, Fields.StaffContactKey), Fields.StaffContactKey
					)
					.LeftJoin
					(
						Entities.Client
							.Rename(Fields.ContactKey, Fields.OfContactKey)
							.Rename(Fields.ClientKey, TelveTro.PracticeSchema.Fields.OfClientKey)
							.DropAllBut(TelveTro.PracticeSchema.Fields.OfClientKey, Fields.OfContactKey), Fields.OfContactKey
					);

			#endregion

			// The whole expression is passed to FileTransferSetupForm.RestrictByViewPrivileges,
			// and its result is what callers get.
			return FileTransferSetupForm.RestrictByViewPrivileges(dataService, file_transfer);
		}

		/// <summary>
		/// Picks a unit by comparing against 1024 squared and 1024 cubed, then divides in decimal
		/// so fractions survive. Each result is formatted to 2 places with the current culture and
		/// placed into a localized template.
		/// </summary>
		internal static string BytesToString(int fileSize)

		{
			#region Kilobytes
			// Anything under 1,048,576 bytes is shown in kilobytes, including tiny or negative
			// sizes. For example, 512 gives 512 / 1024 = 0.5.
			if (fileSize < (decimal)1024 * 1024)
			{
				return StringFormatter.Format(ClientManagementStrings.FileTransferModel_FileSizeKilobytes, Formatter.FormatNumber(fileSize / ((decimal)1024), Formatter.CurrentCulture, 2));
			}
			#endregion

			#region Megabytes
			// From 1 MiB up to just under 1 GiB the value is shown in megabytes. For example,
			// 1,572,864 / 1,048,576 = 1.5.
			if (fileSize < (decimal)1024 * 1024 * 1024)
			{
				return StringFormatter.Format(ClientManagementStrings.FileTransferModel_FileSizeMegabytes, Formatter.FormatNumber(fileSize / ((decimal)1024 * 1024), Formatter.CurrentCulture, 2));
			}
			#endregion

			#region Gigabytes
			// Reached only from 1,073,741,824 bytes upward. Since fileSize is an int, the largest
			// possible value, 2,147,483,647, comes to just under 2 GB.
			return StringFormatter.Format(ClientManagementStrings.FileTransferModel_FileSizeGigabytes, Formatter.FormatNumber(fileSize / ((decimal)1024 * 1024 * 1024), Formatter.CurrentCulture, 2));
			#endregion
		}
	}
}
