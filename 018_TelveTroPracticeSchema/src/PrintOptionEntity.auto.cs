#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region PrintOptionEntity

	/// <summary>
	/// Encapsulates access to data stored in print option table.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class cannot be instantiated; use the <see cref="PrintOptionEntity.Instance"/> singleton
	/// to access its functionality.
	/// </para>
	/// <para>
	/// Following is a description of the properties and operations for this logical entity:
	/// </para>
	/// <para>
	/// Entity PrintOption, a(n) WITH IDENTITY KEY ACCESS.
	/// </para>
	/// </remarks>
	[global::System.CLSCompliantAttribute( false )]
	public class PrintOptionEntity : EntityBase
	{
		#region Inner Classes
		#endregion

		#region Identifiers

		/// <summary>
		/// Name of the main table for this entity.
		/// </summary>
		public const string _TableName = "Print_Option";

		/// <summary>
		/// Name of relation to Client entity via foreign key Fcs Client Key.
		/// </summary>
		public const string RelationToClientByFcsClientKey = "FK_Print_Option__Client__fcs__client_KEY";

		/// <summary>
		/// Name of relation to Client entity via foreign key DraleRen Client Key.
		/// </summary>
		public const string RelationToClientByDraleRenClientKey = "FK_Print_Option__Client__draleren__client_KEY";

		/// <summary>
		/// Name of relation to Report Definition entity via foreign key Label Report Definition Key.
		/// </summary>
		public const string RelationToReportDefinitionByLabelReportDefinitionKey = "FK_Print_Option__Report_Definition__label__report_definition_KEY";

		/// <summary>
		/// Name of relation to Report Definition entity via foreign key Letter Report Definition Key.
		/// </summary>
		public const string RelationToReportDefinitionByLetterReportDefinitionKey = "FK_Print_Option__Report_Definition__letter__report_definition_KEY";

		/// <summary>
		/// Name of relation to Staff entity via foreign key Fcs Staff Key.
		/// </summary>
		public const string RelationToStaffByFcsStaffKey = "FK_Print_Option__Staff__fcs__staff_KEY";

		/// <summary>
		/// Name of relation to Staff entity via foreign key Staff Key.
		/// </summary>
		public const string RelationToStaff = "FK_Print_Option__Staff";
		#endregion

		#region Fields

		/// <summary>
		/// A reference to a singleton instance of this entity.
		/// </summary>
		private static readonly PrintOptionEntity _instance = new PrintOptionEntity();

		/// <summary>
		/// Built on first read of ColumnDescriptors and reused by every later read. Until then it
		/// is null. No lock guards the check, so two threads reading at once may each build a
		/// collection, and the last one written is kept. Both hold the same static descriptors in
		/// the same order, so either one serves.
		/// </summary>
		private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// True if we have performed sanity checking for this entity.
		/// </summary>
		private static bool _performedSanityCheck;

		/// <summary>
		/// Descriptor for the Print Option Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				PrintOptionKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"print_option_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Update Staff Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				UpdateStaffKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"update__staff_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the Update Date UTC column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				UpdateDateUtc
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"update_date_utc",
						global::System.Data.SqlDbType.DateTime,
						23, 3,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the Staff Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				StaffKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"staff_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output To Printer column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToPrinter
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_printer",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						true,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output To Fcs column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToFcs
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_fcs",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output To File column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToFile
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_file",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output To Email column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToEmail
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_email",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Printer Name column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				PrinterName
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"printer_name",
						global::System.Data.SqlDbType.NVarChar,
						260, 0,
						global::System.String.Intern( "Latin1_General_CI_AS" ),
						"",
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Number Of Copies column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				NumberOfCopies
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"number_of_copies",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						1,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Collate Copies column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				CollateCopies
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"collate_copies",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						true,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Fcs Data Location column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FcsDataLocation
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"fcs_data_location",
						global::System.Data.SqlDbType.NVarChar,
						260, 0,
						global::System.String.Intern( "Latin1_General_CI_AS" ),
						"",
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Fcs Firm Data column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FcsFirmData
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"fcs_firm_data",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						true,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Fcs Staff Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FcsStaffKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"fcs__staff_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the Fcs Client Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FcsClientKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"fcs__client_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the File Output Type column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FileOutputType
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"file_output_type",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the File Destination column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FileDestination
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"file_destination",
						global::System.Data.SqlDbType.NVarChar,
						260, 0,
						global::System.String.Intern( "Latin1_General_CI_AS" ),
						"",
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Email Output Type column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				EmailOutputType
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"email_output_type",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Email Recipients column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				EmailRecipients
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"email_recipients",
						global::System.Data.SqlDbType.NVarChar,
						1073741823, 0,
						global::System.String.Intern( "Latin1_General_CI_AS" ),
						"",
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output Labels To Printer column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputLabelsToPrinter
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_labels_to_printer",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Label Printer Name column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				LabelPrinterName
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"label_printer_name",
						global::System.Data.SqlDbType.NVarChar,
						260, 0,
						global::System.String.Intern( "Latin1_General_CI_AS" ),
						"",
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Label Report Definition Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				LabelReportDefinitionKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"label__report_definition_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the Output To Gofileroom column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToGofileroom
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_gofileroom",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Gofileroom Output Type column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				GofileroomOutputType
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"gofileroom_output_type",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output Letters To Printer column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputLettersToPrinter
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_letters_to_printer",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Letter Report Definition Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				LetterReportDefinitionKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"letter__report_definition_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the Output To Online Bill Pay column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToOnlineBillPay
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_online_bill_pay",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Email Save Drafts column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				EmailSaveDrafts
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"email_save_drafts",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Fcs File By Type column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FcsFileByType
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"fcs_file_by_type",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Fcs Create Link column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FcsCreateLink
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"fcs_create_link",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Gofileroom Create Link column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				GofileroomCreateLink
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"gofileroom_create_link",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the File Create Link column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				FileCreateLink
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"file_create_link",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the Output To DraleRen column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				OutputToDraleRen
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"output_to_draleren",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the DraleRen Output Type column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				DraleRenOutputType
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"draleren_output_type",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the DraleRen Firm Data column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				DraleRenFirmData
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"draleren_firm_data",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						true,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the DraleRen Client Key column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				DraleRenClientKey
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"draleren__client_KEY",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.AutoCreateWithoutDefault);

		/// <summary>
		/// Descriptor for the DraleRen File By Type column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				DraleRenFileByType
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"draleren_file_by_type",
						global::System.Data.SqlDbType.Int,
						10, 0,
						null,
						global::System.DBNull.Value,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

		/// <summary>
		/// Descriptor for the DraleRen Create Link column.
		/// </summary>
		public static readonly TelveTro.Common.DataService.DataColumnDescriptor
				DraleRenCreateLink
				= new TelveTro.Common.DataService.DataColumnDescriptor
						(
						"draleren_create_link",
						global::System.Data.SqlDbType.Bit,
						1, 0,
						null,
						false,
						TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
		#endregion

		#region Logical-Physical Access
		/// <summary>
		/// Gets the singleton instance of this type.
		/// </summary>
		public static PrintOptionEntity Instance
		{
			// Each RelationTo constant is checked against the name DataSetTools.BuildRelationName
			// produces for the same table, column, parent table and parent key. If a column or
			// table is renamed and the constant is not, the first read of Instance throws, rather
			// than a later lookup of a relation by that name failing to find it.
			get
			{
				// The check runs at most once per AppDomain. Nothing locks it, so two threads that
				// read Instance before the flag is set may both run it. That is harmless because
				// it only compares constants.
				if ( false == _performedSanityCheck )
				{
					// The flag is set before the comparisons run. If one of them throws, later
					// reads of Instance skip the check and return the instance. Only the first
					// caller sees the exception.
					_performedSanityCheck = true;

					// An ordinal comparison means a relation name differing only in case counts as
					// a mismatch and throws. Client is referenced twice, through fcs__client_KEY
					// and draleren__client_KEY, so each needs its own distinctly named
					// relation.
					if ( System.String.Compare( RelationToClientByFcsClientKey, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, FcsClientKey.ColumnName, "Client", "client_KEY" ), System.StringComparison.Ordinal ) != 0 )
					{
						// The message is the name of the constant that failed, so the stale
						// identifier can be found directly.
						throw new System.InvalidOperationException( "RelationToClientByFcsClientKey" );
					}

					// This is the second relation to Client. Its name carries the draleren
					// column prefix, so it cannot clash with the fcs relation in the same data
					// set.
					if ( System.String.Compare( RelationToClientByDraleRenClientKey, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, DraleRenClientKey.ColumnName, "Client", "client_KEY" ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToClientByDraleRenClientKey" );
					}

					// Report_Definition is referenced twice, by the label key and the letter key.
					// Each column gets its own relation name built from that column.
					if ( System.String.Compare( RelationToReportDefinitionByLabelReportDefinitionKey, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, LabelReportDefinitionKey.ColumnName, "Report_Definition", "report_definition_KEY" ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToReportDefinitionByLabelReportDefinitionKey" );
					}

					// This is the letter-report counterpart of the label check above. The parent
					// key is report_definition_KEY in both.
					if ( System.String.Compare( RelationToReportDefinitionByLetterReportDefinitionKey, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, LetterReportDefinitionKey.ColumnName, "Report_Definition", "report_definition_KEY" ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToReportDefinitionByLetterReportDefinitionKey" );
					}

					// The plain staff_KEY column produces the short name FK_Print_Option__Staff,
					// with no column suffix. The fcs__staff_KEY column produces the longer name
					// checked next. The expected names show that BuildRelationName adds the column
					// part only when the foreign key column is named differently from the parent
					// key.
					if ( System.String.Compare( RelationToStaff, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, StaffKey.ColumnName, "Staff", "staff_KEY" ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToStaff" );
					}

					// The Staff relations are checked in the order plain key first, then fcs key.
					// AddRelations adds them in the opposite order. Since each is matched by name,
					// the order does not matter.
					if ( System.String.Compare( RelationToStaffByFcsStaffKey, TelveTro.Common.DataSetTools.BuildRelationName( _TableName, FcsStaffKey.ColumnName, "Staff", "staff_KEY" ), System.StringComparison.Ordinal ) != 0 )
					{
						throw new System.InvalidOperationException( "RelationToStaffByFcsStaffKey" );
					}
				}
				// Returned whether or not the check ran on this call. The private constructor has
				// already built the instance during static initialisation.
				return _instance;
			}
		}

		/// <summary>
		/// Private to enforce use of singleton <see cref="Instance"/> property.
		/// </summary>
		private PrintOptionEntity()
			: base()
		{
		}
		#endregion

		#region EntityBase Implementation

		/// <summary>
		/// Use this method to add relations for this entity to the provided data set.
		/// </summary>
		/// <param name="ds">
		/// Data set to which this entity's relations are to be added.
		/// </param>
		public override void AddRelations(global::System.Data.DataSet ds)
		{
			// Six relations are added, one for each foreign key column whose name the Instance
			// getter checks. The Client, Report_Definition and Staff tables must already be in the
			// data set with their key columns. Otherwise the parent side of each relation cannot
			// be resolved.
			TelveTro.Common.DataSetTools.AddRelation( ds, "Client", "client_KEY", PrintOptionEntity._TableName, FcsClientKey.ColumnName );
			// The second Client relation uses the same parent column. It differs only in the child
			// column, so its generated name differs too.
			TelveTro.Common.DataSetTools.AddRelation( ds, "Client", "client_KEY", PrintOptionEntity._TableName, DraleRenClientKey.ColumnName );
			TelveTro.Common.DataSetTools.AddRelation( ds, "Report_Definition", "report_definition_KEY", PrintOptionEntity._TableName, LabelReportDefinitionKey.ColumnName );
			TelveTro.Common.DataSetTools.AddRelation( ds, "Report_Definition", "report_definition_KEY", PrintOptionEntity._TableName, LetterReportDefinitionKey.ColumnName );
			// Staff is both the owner of the row, through staff_KEY, and the target of
			// fcs__staff_KEY. update__staff_KEY also refers to staff by name, but no relation is
			// added for it and the getter does not check one.
			TelveTro.Common.DataSetTools.AddRelation( ds, "Staff", "staff_KEY", PrintOptionEntity._TableName, FcsStaffKey.ColumnName );
			TelveTro.Common.DataSetTools.AddRelation( ds, "Staff", "staff_KEY", PrintOptionEntity._TableName, StaffKey.ColumnName );
		}

		#region Names

		/// <summary>
		/// Gets the name of the primary database table for this entity.
		/// </summary>
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Gets the name of the primary key column for this entity.
		/// </summary>
		public override string PrimaryKeyName { get { return PrintOptionKey.ColumnName; } }

		/// <summary>
		/// Gets the source from which rows should be read.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }
		#endregion

		#region Columns

		/// <summary>
		/// Gets descriptors for columns used by this entity.
		/// </summary>
		public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
		{
			// The order of this array is the order the descriptors are listed for the entity. New
			// columns are appended at the end, after the DraleRen columns.
			get
			{
				// The null test is the only guard, so this array is built lazily on first use and
				// then cached in the static field.
				if ( null == _columnDescriptors )
				{
					// Defaults worth noting: NumberOfCopies defaults to 1, and OutputToPrinter,
					// CollateCopies and both firm-data flags default to true. The other output
					// flags default to false, and string columns default to the empty string.
					// Columns marked AutoCreateWithoutDefault are the staff, client and report
					// keys and the update stamp.
					_columnDescriptors
						= new TelveTro.Common.DataService.DataColumnDescriptorCollection( new TelveTro.Common.DataService.DataColumnDescriptor[]
							{
										PrintOptionKey,
										UpdateStaffKey,
										UpdateDateUtc,
										StaffKey,
										OutputToPrinter,
										OutputToFcs,
										OutputToFile,
										OutputToEmail,
										PrinterName,
										NumberOfCopies,
										CollateCopies,
										FcsDataLocation,
										FcsFirmData,
										FcsStaffKey,
										FcsClientKey,
										FileOutputType,
										FileDestination,
										EmailOutputType,
										EmailRecipients,
										OutputLabelsToPrinter,
										LabelPrinterName,
										LabelReportDefinitionKey,
										OutputToGofileroom,
										GofileroomOutputType,
										OutputLettersToPrinter,
										LetterReportDefinitionKey,
										OutputToOnlineBillPay,
										EmailSaveDrafts,
										FcsFileByType,
										FcsCreateLink,
										GofileroomCreateLink,
										FileCreateLink,
										OutputToDraleRen,
										DraleRenOutputType,
										DraleRenFirmData,
										DraleRenClientKey,
										DraleRenFileByType,
										DraleRenCreateLink} );
				}
				// The same collection instance is returned on every call after the first.
				return _columnDescriptors;
			}
		}
		#endregion

		#region Character Data

		#endregion

		#region Other Properties

		/// <summary>
		/// If <b>false</b>, store modified values but do not persist them to a database.
		/// </summary>
		public override bool PersistChanges { get { return true; } }
		#endregion
		#endregion

	}
	#endregion

}

#pragma warning restore 1591
