/*
 * Describes the Interaction_Client data for reading only: columns come from
 * Interaction_Client_View, PersistChanges answers false and the primary key name is empty. Each of
 * the four columns passes AllowNull.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;
using TelveTro.Common;

namespace TelveTro.PracticeSchema
{
#region Entity Class
	[global::System.CLSCompliant(false)]
	public class InteractionClientEntity : EntityBase
	{
		private static readonly InteractionClientEntity _instance = new InteractionClientEntity();
		public const string _TableName = "Interaction_Client";
		private InteractionClientEntity() {}
		public static InteractionClientEntity Instance { get { return _instance; } }
		#region ColumnDescriptors
		/// <summary>
		/// GalsaVelscription maps to client__description, a 30-character text column with the
		/// Latin1_General_CI_AS collation.
		/// </summary>
		public static readonly DataColumnDescriptor GalsaVelscription = new DataColumnDescriptor("client__description", SqlDbType.NVarChar, 30, ((byte)(0)), "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.AllowNull);
		public static readonly DataColumnDescriptor ClientKey = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, ((byte)(0)), null, DBNull.Value, DataColumnDescriptorOptions.AllowNull);
		public static readonly DataColumnDescriptor EntryDateUtc = new DataColumnDescriptor("entry_date_utc", SqlDbType.DateTime, 23, ((byte)(3)), null, DBNull.Value, DataColumnDescriptorOptions.AllowNull);
		public static readonly DataColumnDescriptor InteractionKey = new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, ((byte)(0)), null, DBNull.Value, DataColumnDescriptorOptions.AllowNull);
		#endregion

		#region Properties
		public override string TableName { get { return _TableName; } }
		/// <summary>
		/// Returns an empty string instead of a column name, so none of the four columns is offered
		/// as the key.
		/// </summary>
		public override string PrimaryKeyName { get { return string.Empty; } }
		public override string ReadSource { get { return "Interaction_Client_View"; } }
		#pragma warning disable 675
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// The list order is description, client key, entry date and interaction key;
					// it is built once and then reused.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
					GalsaVelscription,
					ClientKey,
					EntryDateUtc,
					InteractionKey}
												);
				}
				return _columnDescriptors;
			}
		}
		#pragma warning restore 675
		public override bool PersistChanges
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Answers false rather than null, as the association entity does.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
#endregion
}
