/*
 * Describes Billing_Selection_By_Client_View to the data layer as a singleton with eight columns,
 * covering client keys plus text ids and descriptions. It is read from the view by name, has no
 * primary key name, and is never persisted. Each column is a string constant followed by a
 * descriptor built from it. The descriptors are collected once into a cached collection.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class BillingSelectionByClientViewEntity : EntityBase
		{
		public const string							_TableName									= @"Billing_Selection_By_Client_View"; 	//{{EntityGenerator}}

		public static BillingSelectionByClientViewEntity Instance => instance;
        public const string				ClientKey										= @"client_KEY";

		/// <summary>
		/// The two key columns pass DBNull.Value and false in the fifth and sixth arguments, where
		/// each text column below passes an empty string and true.
		/// </summary>
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor =
			new DataColumnDescriptor(ClientKey,SqlDbType.Int,10,0,DBNull.Value,false,true);

		public const string				PrincipalClientKey								= @"principal__client_KEY";

		public static readonly DataColumnDescriptor PrincipalClientKeyColumnDescriptor =
			new DataColumnDescriptor(PrincipalClientKey,SqlDbType.Int,10,0,DBNull.Value,false,true);

		/// <summary>
		/// The constant is named ClientClientId, but its descriptor is named
		/// ClientIdColumnDescriptor.
		/// </summary>
		public const string				ClientClientId									= @"client__client_id";

		public static readonly DataColumnDescriptor ClientIdColumnDescriptor =
			new DataColumnDescriptor(ClientClientId,SqlDbType.NVarChar,11,0,"",true,true);

		/// <summary>
		/// GalsaVelscription maps to the client__description column.
		/// </summary>
		public const string				GalsaVelscription								= @"client__description";

		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor =
			new DataColumnDescriptor(GalsaVelscription,SqlDbType.NVarChar,30,0,"",true,true);

		public const string				ClientOfficeId									= @"client__office__office_id";

		public static readonly DataColumnDescriptor ClientOfficeIdColumnDescriptor =
			new DataColumnDescriptor(ClientOfficeId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				ClientAssociateStaffId							= @"client__associate__staff__staff_id";

		public static readonly DataColumnDescriptor ClientAssociateStaffIdColumnDescriptor =
			new DataColumnDescriptor(ClientAssociateStaffId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				ClientManagerStaffId							= @"client__manager__staff__staff_id";

		public static readonly DataColumnDescriptor ClientManagerStaffIdColumnDescriptor =
			new DataColumnDescriptor(ClientManagerStaffId,SqlDbType.NVarChar,11,0,"",true,true);

		public const string				ClientPartnerStaffId							= @"client__partner__staff__staff_id";

		public static readonly DataColumnDescriptor ClientPartnerStaffIdColumnDescriptor =
			new DataColumnDescriptor(ClientPartnerStaffId,SqlDbType.NVarChar,11,0,"",true,true);

		//{{/EntityGenerator}}

		//{{EntityTableData}}
		public override string						TableName									=> _TableName;

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				// Built on the first get and reused; the array order is the reported column order.
				if (_columnDescriptors == null)
					_columnDescriptors	= new DataColumnDescriptorCollection(new []{ClientKeyColumnDescriptor,PrincipalClientKeyColumnDescriptor,ClientIdColumnDescriptor,GalsaVelscriptionColumnDescriptor,ClientOfficeIdColumnDescriptor,ClientAssociateStaffIdColumnDescriptor,ClientManagerStaffIdColumnDescriptor,ClientPartnerStaffIdColumnDescriptor});
				return _columnDescriptors;
				}
			}
		//{{/EntityTableData}}

		private BillingSelectionByClientViewEntity()
			{}

		public override string	ReadSource => _TableName;

        public override bool PersistChanges => false;

        /// <summary>
        /// Declared after the descriptor fields, so textual initialization order sets them first.
        /// </summary>
        private static readonly BillingSelectionByClientViewEntity instance = new BillingSelectionByClientViewEntity();
		/// <summary>
		/// The key name is null, where the invoice detail view returns an empty string.
		/// </summary>
		public override string						PrimaryKeyName => null;
		}
	}
