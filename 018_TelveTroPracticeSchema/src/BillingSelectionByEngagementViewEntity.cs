/*
 * Describes Billing_Selection_By_Engagement_View to the data layer as a singleton with ten
 * columns. It shares the client columns of the by-client view and adds engagement key, template
 * id, description, office and staff ids. The view is read by name, has no primary key name, and is
 * never persisted. Most descriptors are static readonly fields, but the template id descriptor is
 * created lazily by its property. All of them are collected once into a cached collection.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class BillingSelectionByEngagementViewEntity : EntityBase
		{
		public const string							_TableName									= @"Billing_Selection_By_Engagement_View"; 	//{{EntityGenerator}}

		public static BillingSelectionByEngagementViewEntity Instance => instance;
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

		public const string				EngagementKey									= @"engagement_KEY";

		/// <summary>
		/// Unlike the two client keys, the engagement key passes true as the sixth argument.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementKeyColumnDescriptor =
			new DataColumnDescriptor(EngagementKey,SqlDbType.Int,10,0,DBNull.Value,true,true);

		public const string				EngagementEngagementTemplateEngagementTemplateId		= @"engagement__engagement_template__engagement_template_id";

		/// <summary>
		/// Backing field for the lazily created template id descriptor; it stays null until the
		/// property below is first read.
		/// </summary>
		private static DataColumnDescriptor _EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor;

		public static DataColumnDescriptor EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor
				{
			get
					{
				// The descriptor is created on the first read and the same object is returned
				// afterwards.
				if (_EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor == null)
						{
					_EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor	= new DataColumnDescriptor(EngagementEngagementTemplateEngagementTemplateId,SqlDbType.NVarChar,11,0,"",true,true);
					}
				return _EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor;
				}
			}

		public const string				EngagementDescription							= @"engagement__description";

		public static readonly DataColumnDescriptor EngagementDescriptionColumnDescriptor =
			new DataColumnDescriptor(EngagementDescription,SqlDbType.NVarChar,30,0,"",true,true);

		public const string				EngagementOfficeId								= @"engagement__office__office_id";

		public static readonly DataColumnDescriptor EngagementOfficeIdColumnDescriptor =
			new DataColumnDescriptor(EngagementOfficeId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				EngagementBillerStaffId							= @"engagement__biller__staff__staff_id";

		public static readonly DataColumnDescriptor EngagementBillerStaffIdColumnDescriptor =
			new DataColumnDescriptor(EngagementBillerStaffId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				EngagementManagerStaffId						= @"engagement__manager__staff__staff_id";

		public static readonly DataColumnDescriptor EngagementManagerStaffIdColumnDescriptor =
			new DataColumnDescriptor(EngagementManagerStaffId,SqlDbType.NVarChar,11,0,"",true,true);

		//{{/EntityGenerator}}

		//{{EntityTableData}}
		public override string						TableName									=> _TableName;

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				// Reading the template id property here creates that descriptor if nothing has
				// yet. The array order is the reported column order, and the collection is cached
				// after the first get.
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(new []{ClientKeyColumnDescriptor,PrincipalClientKeyColumnDescriptor,ClientIdColumnDescriptor,GalsaVelscriptionColumnDescriptor,EngagementKeyColumnDescriptor,EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor,EngagementDescriptionColumnDescriptor,EngagementOfficeIdColumnDescriptor,EngagementBillerStaffIdColumnDescriptor,EngagementManagerStaffIdColumnDescriptor});
				return _columnDescriptors;
				}
			}
		//{{/EntityTableData}}

		private BillingSelectionByEngagementViewEntity()
			{}

		public override string	ReadSource => _TableName;

        public override bool PersistChanges => false;

        private static readonly BillingSelectionByEngagementViewEntity instance = new BillingSelectionByEngagementViewEntity();
		/// <summary>
		/// The key name is null, as in the other selection views.
		/// </summary>
		public override string						PrimaryKeyName => null;
		}
	}
