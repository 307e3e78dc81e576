/*
 * Describes Billing_Selection_By_Project_View to the data layer as a singleton with twelve
 * columns. It shares the client columns of the by-client view and adds project key, number, id,
 * description, responsible staff, due and complete dates, and tracking description. The view is
 * read by name, has no primary key name, and is never persisted. The project key descriptor is
 * created lazily by its property, and the others are static readonly fields. All of them are
 * collected once into a cached collection.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class BillingSelectionByProjectViewEntity : EntityBase
		{
		public const string							_TableName									= @"Billing_Selection_By_Project_View"; 	//{{EntityGenerator}}

		public static BillingSelectionByProjectViewEntity Instance => instance;
        public const string				ClientKey										= @"client_KEY";

		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor =
			new DataColumnDescriptor(ClientKey,SqlDbType.Int,10,0,DBNull.Value,false,true);

		public const string				PrincipalClientKey								= @"principal__client_KEY";

		public static readonly DataColumnDescriptor PrincipalClientKeyColumnDescriptor =
			new DataColumnDescriptor(PrincipalClientKey,SqlDbType.Int,10,0,DBNull.Value,false,true);

		public const string				ClientClientId									= @"client__client_id";

		public static readonly DataColumnDescriptor ClientIdColumnDescriptor =
			new DataColumnDescriptor(ClientClientId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				GalsaVelscription								= @"client__description";

		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor =
			new DataColumnDescriptor(GalsaVelscription,SqlDbType.NVarChar,30,0,"",true,true);

		public const string				ProjectProjectKey								= @"project__project_KEY";

		/// <summary>
		/// Stays null until ProjectKeyColumnDescriptor is first read; the property's name drops one
		/// "Project" from this field's name.
		/// </summary>
		private static DataColumnDescriptor _ProjectProjectKeyColumnDescriptor;

		public static DataColumnDescriptor ProjectKeyColumnDescriptor
				{
			get
					{
				// The descriptor is created on the first read and reused afterwards.
				if (_ProjectProjectKeyColumnDescriptor == null)
						{
					_ProjectProjectKeyColumnDescriptor	= new DataColumnDescriptor(ProjectProjectKey,SqlDbType.Int,10,0,DBNull.Value,true,true);
					}
				return _ProjectProjectKeyColumnDescriptor;
				}
			}

		public const string				ProjectProjectNumber							= @"project__project_number";

		/// <summary>
		/// The only integer column here that passes -1 rather than DBNull.Value in the fifth
		/// argument.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectNumberColumnDescriptor =
			new DataColumnDescriptor(ProjectProjectNumber,SqlDbType.Int,10,0,-1,true,true);

		/// <summary>
		/// Unlike the other project columns, this name has no project__ prefix, and its width is 30
		/// rather than 11.
		/// </summary>
		public const string				ProjectId										= @"project_id";

		public static readonly DataColumnDescriptor ProjectIdColumnDescriptor =
			new DataColumnDescriptor(ProjectId,SqlDbType.NVarChar,30,0,"",true,true);

		public const string				ProjectDescription								= @"project__description";

		public static readonly DataColumnDescriptor ProjectDescriptionColumnDescriptor =
			new DataColumnDescriptor(ProjectDescription,SqlDbType.NVarChar,30,0,"",true,true);

		public const string				ProjectResponsibleStaffId						= @"project__responsible__staff_id";

		public static readonly DataColumnDescriptor ProjectResponsibleStaffIdColumnDescriptor =
			new DataColumnDescriptor(ProjectResponsibleStaffId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				ProjectDueDate									= @"project__current_due_date";

		/// <summary>
		/// The two date columns are SmallDateTime with 16 and 0 as the size arguments, and both
		/// pass DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectDueDateColumnDescriptor =
			new DataColumnDescriptor(ProjectDueDate,SqlDbType.SmallDateTime,16,0,DBNull.Value,true,true);

		public const string				ProjectCompleteDate								= @"project__actual_complete_date";

		public static readonly DataColumnDescriptor ProjectCompleteDateColumnDescriptor =
			new DataColumnDescriptor(ProjectCompleteDate,SqlDbType.SmallDateTime,16,0,DBNull.Value,true,true);

		public const string				ProjectTrackingDescription						= @"project__tracking_description__description";

		/// <summary>
		/// The widest column in the view at 250.
		/// </summary>
		public static readonly DataColumnDescriptor ProjectTrackingDescriptionColumnDescriptor =
			new DataColumnDescriptor(ProjectTrackingDescription,SqlDbType.NVarChar,250,0,"",true,true);

		//{{/EntityGenerator}}

		//{{EntityTableData}}
		public override string						TableName									=> _TableName;

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				// Reading ProjectKeyColumnDescriptor here creates it if needed. The array order is
				// the reported column order, and the collection is cached after the first get.
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(new []{ClientKeyColumnDescriptor,PrincipalClientKeyColumnDescriptor,ClientIdColumnDescriptor,GalsaVelscriptionColumnDescriptor,ProjectKeyColumnDescriptor,ProjectNumberColumnDescriptor,ProjectIdColumnDescriptor,ProjectDescriptionColumnDescriptor,ProjectResponsibleStaffIdColumnDescriptor,ProjectDueDateColumnDescriptor,ProjectCompleteDateColumnDescriptor,ProjectTrackingDescriptionColumnDescriptor});
				return _columnDescriptors;
				}
			}
		//{{/EntityTableData}}

		private BillingSelectionByProjectViewEntity()
			{}

		public override string	ReadSource => _TableName;

        public override bool PersistChanges => false;

        private static readonly BillingSelectionByProjectViewEntity instance = new BillingSelectionByProjectViewEntity();
		/// <summary>
		/// The key name is null, as in the other selection views.
		/// </summary>
		public override string						PrimaryKeyName => null;
		}
	}
