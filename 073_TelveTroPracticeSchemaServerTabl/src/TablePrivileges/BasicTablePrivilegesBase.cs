/*
 * Base for table privilege sets that apply one privilege pair to every column of an entity. The
 * add and delete privileges cover whole rows, while view and edit are paired into a
 * ColumnPrivileges entry for each of the entity's column descriptors.
 */
using System.Collections.Generic;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
	public abstract class BasicTablePrivilegesBase : ITablePrivileges
	{
		#region ITablePrivileges Members

		public string TableName { get; private set; }

		public Privilege AddPrivilege { get; private set; }

		public Privilege DeletePrivilege { get; private set; }

		public Dictionary<string, ColumnPrivileges> ColumnPrivileges { get; private set; }
		#endregion ITablePrivileges Members

		protected BasicTablePrivilegesBase(IEntity entity, Privilege viewPrivilege, Privilege addPrivilege, Privilege editPrivilege, Privilege deletePrivilege)
		{
			TableName = entity.TableName;
			AddPrivilege = addPrivilege;
			DeletePrivilege = deletePrivilege;
			ColumnPrivileges = BuildColumnPrivileges(entity, viewPrivilege, editPrivilege);
		}

		private static Dictionary<string, ColumnPrivileges> BuildColumnPrivileges(IEntity entity, Privilege viewPrivilege, Privilege editPrivilege)
		{
			var result = new Dictionary<string, ColumnPrivileges>();
			foreach (DataColumnDescriptor column in entity.ColumnDescriptors)
			{
				// Keys are the column descriptors converted to strings, so two descriptors with
				// the same name would make Add throw.
				result.Add(column, new ColumnPrivileges(viewPrivilege, editPrivilege));
			}
			return result;
		}
	}
}
