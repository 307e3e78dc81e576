/*
 * Finds a module class by name: underscores are removed from the table name and the result is
 * looked up in this namespace, so Staff_Locator yields StaffLocator. That class is built with the
 * DataSet and data service as constructor arguments, and an unknown name gives null.
 */
using System;
using System.Data;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public static class TableModuleFactory {
		public static TableModuleBase GetModule(string primaryTableName, DataSet data, IDataService dataSvc) {
			string name = StringFormatter.Format("{0}.{1}", typeof(TableModuleFactory).Namespace, primaryTableName.Replace("_", ""));
			var args = new object[] { data, dataSvc };
			return (TableModuleBase)Assembly.GetExecutingAssembly().CreateInstance(name, false, BindingFlags.CreateInstance, null, args, null, null);
		}
	}
}
